/*
 * Runs the battle phases on the shared GameLib state: pha_btl_ini3 stages the battle entry (actor
 * slide-ins, camera, memory cleanup, music), pha_btl runs one logic step and draws one battle
 * frame, pha_btl_end_ini and pha_btl_end tear down and restore party data, and pha_btl_game_over
 * draws and drives the retry prompt. Handlers hand off by writing app.gamPha (KEY_DIR_20,
 * KEY_DIR_23, 71), and several flags cross between them. For example, btl_in_voi_req_flg cleared
 * here makes pha_btl play the entry voice once, and the vertical stretch of gobj2d_tbl[1] set on
 * entry is undone in pha_btl_end.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Sets up battle entry. When btl_short_cut_num is below KEY_DIR_2, every actor is placed away
    /// from its resting pose and given a request to return after btl_start_mov_wait frames.
    /// Otherwise the wait is zero and actors are not moved.
    /// </summary>
    private void pha_btl_ini3(GameLib app)
    {
        app.gamPha = KEY_DIR_20;

        if (app.btl_short_cut_num < KEY_DIR_2)
        {
            app.btl_start_mov_wait = 8;

            for (int i = 0; i < app.btl_chr_max; i++)
            {
                Vector3 vector3;
                if (i < app.btl_ply_max)
                {
                    // A party slot reaches its object through scr_hensu[269 + i]. The object is
                    // shifted 5 units toward -x, and its saved original position is passed to
                    // btl_chr_trans_req_set.
                    if (GSYS.cobj_data_obj[0 + app.scr_hensu[269 + i]] != null)
                    {
                        vector3 = GSYS.cobj_data_obj[0 + app.scr_hensu[269 + i]].transform.position;
                        GSYS.cobj_data_obj[0 + app.scr_hensu[269 + i]].transform.position = new Vector3(vector3.x - 5.0f, vector3.y, vector3.z);
                        btl_chr_trans_req_set(app, i, vector3, 20.0f, app.btl_start_mov_wait, 0);
                    }
                }
                else
                {
                    // Certain scr_hensu[317] values lengthen both the camera shake and the start
                    // wait. They are re-checked on every enemy iteration but yield the same result
                    // each time.
                    if (app.scr_hensu[317] == 169)
                    {
                        cam_shake_time2 = 60;
                        app.btl_start_mov_wait = 60;
                    }
                    else if (app.scr_hensu[317] == 176 || app.scr_hensu[317] == 182)
                    {
                        cam_shake_time2 = KEY_ALL_WORK_IDX;
                        app.btl_start_mov_wait = KEY_ALL_WORK_IDX;
                    }

                    // Enemies whose KEY_DIR_7 column has bit 8 clear slide in from +5 on x. The
                    // others grow in from a squashed scale and get effect 0x134 at their position.
                    if ((app.monster_dat_tbl[i - app.btl_ply_max][KEY_DIR_7] & 8) == 0)
                    {
                        if (GSYS.cobj_data_obj[KEY_DIR_SC_DN + i - app.btl_ply_max] != null)
                        {
                            vector3 = GSYS.cobj_data_obj[KEY_DIR_SC_DN + i - app.btl_ply_max].transform.position;
                            GSYS.cobj_data_obj[KEY_DIR_SC_DN + i - app.btl_ply_max].transform.position = new Vector3(vector3.x + 5.0f, vector3.y, vector3.z);
                            btl_chr_trans_req_set(app, i, vector3, 20.0f, app.btl_start_mov_wait, 0);
                        }
                    }
                    else
                    {
                        // For example, a saved scale of (1,1,1) is posted as (0,2,1), and then
                        // (1,1,1) is handed to the scale request as the target.
                        vector3 = new Vector3(app.btl_chr_scale[i, 0], app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2]);
                        app.btl_chr_scale[i, 0] = 0;
                        app.btl_chr_scale[i, 1] = app.btl_chr_scale[i, 1] * 2;
                        M_postScale(KEY_DIR_SC_DN + i - app.btl_ply_max, app.btl_chr_scale[i, 0], app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2]);
                        btl_chr_scale_req_set2(app, i, vector3.x, vector3.y, vector3.z, KEY_DIR_7, 99);

                        // efe_pos_set fills app.efe_pos, which the effect request on the next line
                        // reads.
                        efe_pos_set(app, i, 0);
                        effect_request(0x134, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], i + 1, 99, 1.0f, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
                    }
                }
            }
        }
        else
        {
            app.btl_start_mov_wait = 0;
        }

        // Voice data is loaded only when btl_retry_flg is zero.
        if (app.btl_retry_flg == 0)
        {
            btl_voi_data_set(app, app.scr_hensu[317]);
        }

        // Leaving this false makes pha_btl call voice_req once on its first drawn frame. A set
        // fuiuchi_flg suppresses that call.
        app.btl_in_voi_req_flg = false;
        if (app.fuiuchi_flg)
        {
            app.btl_in_voi_req_flg = true;
        }

        app.btl_gcam_type = -1;
        app._up = new Vector3(0.0f, 1.0f, 0.0f);
        set_3d_camera(app, 0, 0, 0, 0);
        app.btl_start_mov = true;
        app.gcam_angle = 6.0f;
        app.gcam_angle_add = -0.01f;
        app.chr_move_flg = false;
        app.kp_ye_cam = new Vector3(0.0f, 0.0f, 0.0f);
        GSYS.game_btl_flg = true;
        player_move_flg = 0;
        GSYS.btl_release_tex_flg2 = false;
        btl_chr_icade_reset(app);
        // The second collection reclaims objects whose finalizers ran during
        // WaitForPendingFinalizers. All of this happens before the loading screen is drawn and
        // resource unloading is requested.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        draw_now_loading(app, app.sysTim, icade_col_par_get());
        GSYS.res_unload_req_flg = 1;
        app.bk_bgm2 = shared_data.bgm_no;

        // Linear search of btl_bgm_bos_tbl by column 0 for the battle id. If no row matches, the
        // loop leaves j equal to i2 and track 1 is used.
        int i2 = btl_bgm_bos_tbl.GetLength(0);
        int j;
        for (j = 0; j < i2; ++j)
        {
            if (btl_bgm_bos_tbl[j, 0] == app.scr_hensu[317])
                break;
        }
        if (j < i2)
        {
            bgm_req(app, btl_bgm_bos_tbl[j, 1]);
            // The cast to sbyte assumes table tracks fit in -128..127.
            app.keep_bgm_no = (sbyte) btl_bgm_bos_tbl[j, 1];
        }
        else
        {
            bgm_req(app, 1);
            app.keep_bgm_no = 1;
        }
        app.now_loading_type = 0;
        // Stretches the layer vertically to cover both screen_ofy margins. For example, with
        // screen_ofy at 40 the y scale is 1 + 80/640 = 1.125.
        gobj2d_tbl[1].transform.localScale = new Vector3(1f, 1f + screen_ofy * 2 / 640f, 1f);
    }

    /// <summary>
    /// Runs one battle frame: logic first, then 3D scene, effects and HUD. Frames where
    /// game_load_flg is set only clear that flag.
    /// </summary>
    private void pha_btl(GameLib app)
    {
        snd_on_off_chk(app);
        app.cptDrw |= 2;
        // Logic is paused while the KEY_DIR_SC_UP bit of btl_moji_flg is set, unless a retry is
        // active. The loop body runs exactly once.
        if ((app.btl_moji_flg & KEY_DIR_SC_UP) == 0 || app.btl_retry_flg != 0)
        {
            srnd(app);
            int num = 0;
            while (num < 1)
            {
                btl_main(app);
                ++num;
            }
        }
        if (app.game_load_flg != 0)
        {
            app.game_load_flg = 0;
        }
        else
        {
            if (app.gamPha != KEY_DIR_ASTER)
            {
                int color = 100;
                ran_critical_flash_chk(app);
                // Instead of the map, a half-transparent white rectangle is drawn across the full
                // screen including the offsets. req_col2 is saved and restored around it so
                // setColor does not leak, and -513 clears bit 512 of other_flg, so this overlay
                // lasts a single frame.
                if (((int) app.other_flg & SYS_KEY_BUTTON_OFF) != 0 && app.atk_btl_wait == 0)
                {
                    Color color1 = req_col2;
                    req_flush(1);
                    g2d_req_init(1f);
                    setColor(16777215);
                    fillRect_half(-screen_ofx, 0 - screen_ofy, screen_width, 640 + screen_ofy * 2, 70);
                    req_col2 = color1;
                    app.other_flg &= -513;
                    draw3d_start(0, 0, 960, 640);
                    draw3d_camera2(_cam, _rot, app._up, field_of_view);
                }
                else
                {
                    req_flush(1);
                    g2d_req_init(1f);
                    app.chr_move_flg = false;
                    if (app.skl_effect_on)
                    {
                        // With the skill effect on, the light level falls as the timer counts
                        // down. At timer 10 it is (1 - 0)·100 = 100, and at timer 0 it is (1 -
                        // 0.7)·100, about 30.
                        color = (int) ((1.0f - (10 - app.ambient_light_chg_tim) * 0.069999997f) * 100.0f);
                        if (app.ambient_light_chg_tim != 0)
                        {
                            app.ambient_light_chg_tim--;
                        }
                    }
                    else if (app.ambient_light_chg_tim != 0)
                    {
                        // Without the skill effect, the level starts near 30 at timer 10 and rises
                        // toward 100. At timer 0 neither branch changes color, so it stays 100.
                        color = (int) ((0.300000011920929f + (10 - app.ambient_light_chg_tim) * 0.069999997f) * 100.0f);
                        app.ambient_light_chg_tim--;
                    }
                    btl_map_draw(app, 0, color, 0);
                    draw3d_start(0, 0, 960, 640);
                    draw3d_camera2(_cam, _rot, app._up, field_of_view);
                }
                app.chr_move_flg = false;
                // Pending color, alpha, move, rotate and scale requests are applied before
                // btl_char_disp, so this frame draws the updated state.
                btl_chr_color_req_chk(app);
                btl_chr_alpha_req_chk(app);
                btl_chr_trans_req_chk(app);
                btl_chr_rotate_req_chk(app);
                btl_chr_scale_req_chk(app);
                btl_chr_scale_req_chk2(app);
                obj_ani_end_set_chk(app);
                btl_obj_animation_chk(app);
                btl_char_disp(app);
                efe_control();
                draw_req_effect(0, 500);
                draw_req_effect(3, 500);
                btl_map_draw(app, 0, color, 1);
                dam_draw(app);
                // The displayed combo count catches up by at most 2 per frame. For example, going
                // from 3 to 7 takes two frames.
                if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num)
                {
                    ++app.skl_combo_draw_num;
                    if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num)
                        ++app.skl_combo_draw_num;
                }
                if (!app.result_start_flg && !app.btl_end_flg && app.btl_short_cut_num < 16)
                    que_tbl_move_draw(app);
                app.dram_draw_flg = false;
                if (app.btl_jump != 1)
                    btl_cock_draw(app);
            }
            if (app.btl_pha == KEY_DIR_14 && app.btl_retry_flg == 0)
                btl_moji_disp(app);
            cock_disp(app);
            cock_waku_draw(app, 1);
            if (app.btl_pha == KEY_DIR_24)
                btl_chart_draw(app);
            obj_ani_end_chk(app);
            if (app.btl_pha != KEY_DIR_14 && app.btl_retry_flg == 0)
                btl_moji_disp(app);
            // In the KEY_DIR_ASTER phase the screen is blacked out and event work is reset instead
            // of running character pattern and sound checks.
            if (app.gamPha != KEY_DIR_ASTER)
            {
                btl_chr_ptn_chg_chk(app);
                snd_req_chk(app);
                keep_act_tbl_chk(app, 1);
            }
            else if (app.gamPha == KEY_DIR_ASTER)
            {
                __setColor(app, 0);
                _fillRect(0, 0, 960, 640);
                btl_eve_work_init(app);
            }
            game_end_chk(app);
            app.btl_pause_flg = 0;
            // Plays the entry voice once per battle entry, because pha_btl_ini3 cleared the flag.
            if (!app.btl_in_voi_req_flg)
            {
                voice_req(app.btl_in_voi_idx);
                app.btl_in_voi_req_flg = true;
            }
        }
    }

    /// <summary>
    /// Blacks out the screen, ends the battle flag and shows the loading screen before switching to
    /// KEY_DIR_23.
    /// </summary>
    private void pha_btl_end_ini(GameLib app)
    {
        app.gamPha = KEY_DIR_23;
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        GSYS.game_btl_flg = false;
        draw_now_loading(app, app.sysTim, icade_col_par_get());
    }

    /// <summary>
    /// Stops battle audio, restores map music or stops it, frees enemy effect objects, and
    /// normalizes party values before moving to phase 71.
    /// </summary>
    private void pha_btl_end(GameLib app)
    {
        app.sync_time = KEY_DIR_ALL;
        snd_stop(app, 1);
        app.result_start_flg = false;
        app.snow_btl_map_flg = false;
        // When scr_hensu[276] is zero, map input modes and map music are restored. Otherwise the
        // flag is set to 1 and music stops.
        if (app.scr_hensu[276] == 0)
        {
            app.sftKeyChg = 2;
            app.sftKeyChg2 = 0;
            if (world_flg_ride_map_get(app, 0) != 0)
                app.sftKeyChg2 = 5;
            map_bgm_req_set(app);
            app.joy_wait = 6L;
        }
        else
        {
            app.scr_hensu[276] = 1;
            bgm_stop(app);
        }
        // Destroys each enemy effect object and nulls its slot so no stale reference survives into
        // the next battle.
        for (int i = app.btl_ply_max; i < app.btl_chr_max; ++i)
        {
            if (app.btl_efe_obj_id_emy[i - app.btl_ply_max] != null)
            {
                UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy[i - app.btl_ply_max]);
                app.btl_efe_obj_id_emy[i - app.btl_ply_max] = null;
            }
        }
        // For each party member c = scr_hensu[269 + i], the pair 394+c/1115+c is clamped to
        // parameter 8, and scr_hensu[410+c] is clamped to the sum of slots 418+c, 554+c and 730+c.
        for (int i = 0; i < app.btl_ply_max; ++i)
        {
            if (chr_para_get(app, (int) app.scr_hensu[269 + i], 6) > chr_para_get(app, (int) app.scr_hensu[269 + i], 8))
                sint_set2(app, app.scr_hensu, 394 + app.scr_hensu[269 + i], 1115 + app.scr_hensu[269 + i],
                    chr_para_get(app, app.scr_hensu[269 + i], 8));
            if (app.scr_hensu[410 + app.scr_hensu[269 + i]] > app.scr_hensu[418 + app.scr_hensu[269 + i]] +
                app.scr_hensu[554 + app.scr_hensu[269 + i]] + app.scr_hensu[730 + app.scr_hensu[269 + i]])
                app.scr_hensu[410 + app.scr_hensu[269 + i]] = (short) (app.scr_hensu[418 + app.scr_hensu[269 + i]] +
                    app.scr_hensu[554 + app.scr_hensu[269 + i]] + app.scr_hensu[730 + app.scr_hensu[269 + i]]);
            // A pair value at or below zero becomes 1. Otherwise, a nonzero equipment percentage
            // replaces both values with a share of their caps; for example, cap 200 at 50 gives
            // 100, with integer division truncating.
            if (sint_get2(app, app.scr_hensu, 394 + app.scr_hensu[269 + i],
                    1115 + app.scr_hensu[269 + i]) <= 0)
            {
                sint_set2(app, app.scr_hensu, 394 + app.scr_hensu[269 + i],
                    1115 + app.scr_hensu[269 + i], 1);
            }
            else if (soubi_kouka_chk(app, i, KEY_SENSOR_INIT) is var num2 && num2 != 0)
            {
                sint_set2(app, app.scr_hensu, 394 + app.scr_hensu[269 + i], 1115 + app.scr_hensu[269 + i],
                    chr_para_get(app, app.scr_hensu[269 + i], 8) * num2 / 100);
                app.scr_hensu[410 + app.scr_hensu[269 + i]] = (short)((app.scr_hensu[418 + app.scr_hensu[269 + i]] +
                    app.scr_hensu[554 + app.scr_hensu[269 + i]] + app.scr_hensu[730 + app.scr_hensu[269 + i]]) * num2 / 100);
            }
            // Restoring the party order must come last, since every earlier line in the loop
            // indexes through scr_hensu[269 + i].
            app.scr_hensu[269 + i] = app.keep_chr_narabi[i];
        }
        GSYS.res_unload_req_flg = 1;
        btl_chr_img_init(app);
        btl_voi_all_release();
        app.gamPha = 71;
        // genCnt of 5 means a game-over handler running next exceeds 5 on its first increment and
        // opens the prompt at once.
        app.genCnt = 5;
        gobj2d_tbl[1].transform.localScale = new Vector3(1f, 1f, 1f);
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        draw_now_loading(app, app.sysTim, icade_col_par_get());
    }

    private void pha_btl_game_over(GameLib app)
    {
        shared_data.sys_window_flg = KEY_DIR_2;
        snd_on_off_chk(app);
        ++app.genCnt;
        // The prompt opens once genCnt passes 5. q_active then stays 1, so the selection state is
        // reset only once.
        if (app.q_active == 0 && app.genCnt > 5)
        {
            app.q_active = 1;
            app.selAsk = 0;
            app.q_selAsk = 1;
        }
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        req_flush(1);
        g2d_req_init(1f);
        __setColor(app, 16777215);
        setFont(0, KEY_DIR_18);
        if (japan)
        {
            if (app.q_active2 == 0)
                _drawStringWidthCenter("ゲームオーバー", 480, 188 + app.fonty);
            // The shown ACP is slot 0 of kakin_hensu plus btl_shouhi_agp_num.
            _drawStringWidthCenter("現在の所持ＡＣＰ：" + (sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num), 480, 428 + app.fonty);
        }
        else
        {
            if (app.q_active2 == 0)
                _drawStringWidthCenter("Game Over", 480, 188 + app.fonty);
            _drawStringWidthCenter("Current ACP: " + (sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num), 480, 428 + app.fonty);
        }
        setFont(0, KEY_DIR_10);
        // With q_active2 at zero, the heading and the q_select menu are shown. A nonzero q_active2
        // (1 to 3) shows a confirmation for that option with two choices.
        if (app.q_active == 1)
        {
            if (app.q_active2 == 0 || app.efe_draw_flg != 0)
                q_select(app);
            if (app.q_active2 != 0)
            {
                int num1;
                int num2 = 0;
                setFont(0, KEY_DIR_16);
                if (japan)
                {
                    if (app.q_active2 == 1)
                        _drawStringWidthCenter("１００ＡＣＰを消費し、途中から戦闘を再開します。", 480, 188 + app.fonty);
                    else if (app.q_active2 == 2)
                        _drawStringWidthCenter("この戦闘の始めから再挑戦します。", 480, 188 + app.fonty);
                    else if (app.q_active2 == 3)
                        _drawStringWidthCenter("タイトルへ戻ります。", 480, 188 + app.fonty);
                    _drawStringWidthCenter("よろしいですか？", 480, 250 + app.fonty);
                }
                else
                {
                    if (app.q_active2 == 1)
                        _drawStringWidthCenter("Resume battle (Costs 100 ACP)", 480, 188 + app.fonty);
                    else if (app.q_active2 == 2)
                        _drawStringWidthCenter("Retry", 480, 188 + app.fonty);
                    else if (app.q_active2 == 3)
                        _drawStringWidthCenter("Return to title", 480, 188 + app.fonty);
                    _drawStringWidthCenter("Is this okay?", 480, 250 + app.fonty);
                }
                // Draws the two choice rows at y 312 and 374. The row at q_selAsk gets window bit
                // 16384, yellow text, style 4 and outline flag 4.
                for (int index = 0; index < 2; ++index)
                {
                    int window = 8;
                    int style = 0;
                    int no = 1;
                    __setColor(app, 16777215);
                    if (index == app.q_selAsk)
                    {
                        window |= 16384;
                        __setColor(app, 16776960);
                        style = 4;
                        no |= 4;
                        setHutiColor(app, 0);
                    }
                    app.sys_key_req_hosei_flg = 0;
                    draw_win_cur_area(app, 80, 312 + index * 62 - 7, 800, KEY_DIR_MENU, window, style, 100, 14 + index);
                    app.sys_key_req_hosei_flg = 1;
                    if (japan)
                        drawString_sub(app, ask_str2[index], 480, 312 + index * 62, no);
                    else
                        drawString_sub(app, e_ask_str2[index], 480, 312 + index * 62, no);
                }
                setFont(0, KEY_DIR_10);
                // When none of the 1225 bits are held and a 49152 bit triggers, the touched row is
                // selected. Touching the already selected row confirms it (num2 = 1), while
                // touching the other row only moves the cursor (num2 = 2).
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                {
                    num1 = app.q_selAsk;
                    app.q_selAsk = (sbyte) get_sc_key_idx(app.joyTrg & 49152L);
                    if (num1 == app.q_selAsk)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        snd_req_sub(app, KEY_DIR_7, 1);
                        num2 = 2;
                    }
                }
                if (num2 != 2)
                {
                    // Confirmation comes from the select key or a repeat touch. Row 0 starts
                    // effect 14, and row 1 returns to the first menu by clearing q_active2.
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || num2 != 0)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        if (app.q_selAsk == 0)
                            efe_set(app, 14, 5, 0, 0, 0);
                        else
                            app.q_active2 = 0;
                    }
                    else if ((app.joyCnt & 9L) != 0L)
                    {
                        snd_req_sub(app, KEY_DIR_7, 1);
                        // Adding 1 and masking with 1 toggles between rows 0 and 1.
                        app.q_selAsk = (sbyte) (app.q_selAsk + 1 & 1);
                    }
                }
            }
        }
        cock_waku_draw(app, 1);
        // While an effect runs, bit 128 of efe_draw_flg paints black instead of drawing the
        // effect.
        if (app.efe_draw_flg != 0)
        {
            disp_efe_ctrl(app);
            if ((app.efe_draw_flg & 128) != 0)
            {
                __setColor(app, 0);
                _fillRect(0, 0, 960, 640);
            }
            else
                efe_draw(app);
        }
        else if (app.gamPha != KEY_DIR_25)
        {
            __setColor(app, 0);
            _fillRect(0, 0, 960, 640);
            app.scr_flg[59] = 0;
        }
    }

    /// <summary>
    /// item_show_mode 1 draws the item menu, and any other value draws the status/skill menu.
    /// </summary>
    private void btl_skill_item_menu(GameLib app)
    {
        if (app.item_show_mode == 1)
            menu_item_draw(app);
        else
            menu_stat_skill_draw(app);
    }
}
