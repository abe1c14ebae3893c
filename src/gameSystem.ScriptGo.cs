/*
 * Prepares engine state for the next script message and holds back controller input while message
 * text is being drawn. next_msg_set clears per-message request flags. When a message wait is
 * pending, it resets the message bits and may tear down the scene's text display, free images and
 * save. scr_go wraps scr_go_sub: several countdowns zero joyTrg and joyCnt, then both are restored
 * after the call, so only scr_go_sub sees the masked input.
 */
using UnityEngine;

public partial class gameSystem
{
    private void next_msg_set(GameLib app, int snd_flg)
    {
        // The previous voice request is kept in scr_voice_req_flg_bk before the voice, bgm and
        // sound requests are all zeroed.
        app.scr_voice_req_flg_bk = app.scr_voice_req_flg;
        app.scr_voice_req_flg = app.scr_bgm_req_flg = app.scr_snd_req_flg = 0;
        app.mes_vib_flg = 0;
        app.mes_gold_flg = 0;
        app.mes_medal_flg = 0;
        app.mes_clear_save_flg = 0;
        app.mes_kakin_point_flg = 0;
        app.bup_not_clr=false;
        // Effect drawing state survives the message change only while mov_next_flg is set.
        if (!app.mov_next_flg)
        {
            app.efe_draw_flg = 0;
            app.efe_draw_key_wait = 0;
        }
        app.msg_null_flg = 1;
        // The reset below runs only when a message wait is pending; otherwise only a positive
        // scr_msg_spd is reset to zero.
        if (app.scr_msg_wait != 0)
        {
            if (app.gamPha == KEY_DIR_SC_DN)
            {
                app.joy_wait = 3L;
            }
            else
            {
                app.not_flip_cnt = 2;
            }
            app.mes_fuki_bit = 0;
            app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_bit =  app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;
            app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;
            app.old_scr_msg_wait = 1;
            scr_msg_clr(app);
            // An scr_msg_idx of -1 is the end-of-text case, where the whole message display is
            // restored.
            if (app.scr_msg_idx == -1)
            {
                // Masking with -9 clears only the bit of value 8 in cptDrw.
                app.cptDrw &= -9;
                if (app.scr_hensu[7] == 0)
                {
                    app.map_rewrite_flg = 1;
                }
                app.name_win_cod = 999;
                bup_set(app, 0, 3);
                app.scr_hensu[0x11e] = 0;
                app.yad_plate_flg = 0;
                app.scr_msg_disp_up_flg = 0;
                app.scr_msg_win_put_flg = 0;
                fukidasi_ctrl(app, 0xfd);
                app.scr_hensu[0x54] = -1;
                app.scr_msg_fuki_cancel_flg = 0;
                app.scr_msg_fuki_pos_x = 0;
                app.scr_flg[110] = 0;
                // The event character's facing goes back to gchr_make_muki only if it is not the
                // player, has neither flag bit 64 nor 128, and its image number lies in 0..41.
                if (app.eve_chr_num != app.plyIdx && (app.gchr_flg[app.eve_chr_num] & 192) == 0 && app.gchr_image_num[app.eve_chr_num] >= 0 && app.gchr_image_num[app.eve_chr_num] <= 41)
                {
                    app.gchr_muki[app.eve_chr_num] = app.gchr_make_muki[app.eve_chr_num];
                }
                if (app.gamPha == 10)
                {
                    app.not_flip_cnt = 3;
                    image_delete(app, 4);
                }
                else if (app.gamPha == KEY_DIR_SC_DN)
                {
                    ctl_img_free(app);
                    // Each image is deleted only when its all_img slot is not -1.
                    if (shared_data.all_img[34] != -1)
                    {
                        image_delete(app, 34);
                    }
                    if (shared_data.all_img[8] != -1)
                    {
                        image_delete(app, 8);
                    }
                }
                // With two or more characters moving, or one moving while move_aft_eve is -1,
                // scr_msg_wait becomes 3 so the wait continues; otherwise scr_flg[13] is cleared.
                if (app.move_chr_cnt > 0 && (app.move_aft_eve == -1 || app.move_chr_cnt > 1))
                {
                        app.scr_msg_wait = 3;
                }
                else
                {
                    if (app.scr_flg[13] != 0)
                    {
                        app.scr_flg[13] = 0;
                    }
                }

                app.scr_unprotect_flg = 0;
                // Masking with -33 clears only the bit of value 32 in sys_window_flg.
                shared_data.sys_window_flg &= -33;
                app.ply_next_pos_wait = 5;
                app.scr_hensu[0x13e] = 0;
                // The mode-3 save runs only when sp_chr_save_chk is nonzero and scr_hensu[0x105]
                // is zero.
                if (sp_chr_save_chk(app) != 0 && 0 == app.scr_hensu[0x105])
                {
                    this.game_q_save_flg = 0L;
                    game_save(app, now_get_game_time(app), 3);
                }
                app.player_walk_end_flg_bk = 0;
                app.player_walk_end_flg = 0;
                // bk_talk_id records the talk_chk result for the player's current position and
                // moving direction.
                app.bk_talk_id = talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 0);
                app.scr_voice_req_flg = 0;
                app.scr_tbox_msg_flg = 0;
            }
            mes_worp_chk(app);
            msg_jmp_chk(app);
            app.scr_now_chk_msg = -1;
            app.tbox_wep_idx = 0;
        }
        else if (app.scr_msg_spd > 0)
        {
            app.scr_msg_spd = 0;
        }
    }

    private void cptDraw_clr(GameLib app,bool bupNotClr)
    {
        // Removes the msgFlg bits and, when bupNotClr is true, sets the SYS_KEY_BUTTON_OFF bits;
        // all other bits are kept.
        app.cptDrw &= ~app.msgFlg;
        if (bupNotClr)
        {
            app.cptDrw |= SYS_KEY_BUTTON_OFF;
        }
    }

    private int scr_go(GameLib app, int mode) {
        // If the previous call drew nothing and this one draws, input is masked for this call and
        // the next two.
        if (app.scr_msg_draw_cnt_old == 0 && app.scr_msg_draw_cnt != 0) {
            app.spc_key_zero_cnt_time = 3;
        }
        int ret;
        long joyTrgBk = app.joyTrg;
        long joyCntBk = app.joyCnt;
        if (app.not_key_zero_cnt_time > 0) {
            app.not_key_zero_cnt_time--;
            // After a call that drew nothing, the remaining not_key_zero_cnt_time is capped at 10.
            if ((app.scr_msg_draw_cnt_old == 0) && (app.not_key_zero_cnt_time > 10)) {
                app.not_key_zero_cnt_time = 10;
            }
        }
        // not_scr_msg_draw_cnt counts consecutive calls without drawing and stops at 2.
        if (app.scr_msg_draw_cnt_old == 0) {
            if (app.not_scr_msg_draw_cnt < 2) {
                app.not_scr_msg_draw_cnt++;
            }
        }
        else {
            app.not_scr_msg_draw_cnt = 0;
        }
        int putCntBk = app.scr_msg_put_cnt;
        // Setting 2 here masks input for this call and the next, since the block below decrements
        // it each call.
        if ((((app.scr_msg_put_cnt <= 0) && (app.not_key_zero_cnt_time == 0)) && (app.not_scr_msg_draw_cnt < 2))) {
            app.key_zero_cnt_time = 2;
        }
        if (((app.key_zero_cnt_time > 0) || ((app.scr_msg_draw_flg_cnt != 0) && (app.scr_msg_draw_flg_cnt_max > 0)))) {
            if (app.scr_msg_draw_flg_cnt_max > 0) {
                app.scr_msg_draw_flg_cnt_max--;
            }
            app.key_zero_cnt_time--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        if ((app.spc_key_zero_cnt_time > 0)) {
            app.spc_key_zero_cnt_time--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        // next_msg_set sets msg_null_flg to 1, which stops this countdown until the flag is
        // cleared again.
        if ((((app.msg_null_flg == 0) && (msg_skip_wait > 0)))) {
            msg_skip_wait--;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
        ret = scr_go_sub(app, mode);
        // When this call fills the message, two more masked calls are added, e.g. 0 becomes 2.
        if ((((putCntBk != app.scr_msg_cnt_max) && (app.scr_msg_put_cnt == app.scr_msg_cnt_max)))) {
            msg_skip_wait = (msg_skip_wait + 2);
        }
        // Setting scr_msg_draw_chk keeps the record step from firing again until the value is
        // reset to 0.
        if ((((app.scr_msg_record == 0) || (putCntBk != app.scr_msg_cnt_max)))) {
            if ((((app.scr_msg_put_cnt != 0) && (app.scr_msg_put_cnt == app.scr_msg_cnt_max)) && (app.scr_msg_draw_chk == 0))) {
                app.scr_msg_record = 1;
                app.scr_msg_draw_chk = 0x3e7;
            }
        }
        app.joyTrg = joyTrgBk;
        app.joyCnt = joyCntBk;
        // Zeroing the count means the next call sees only what was drawn during this one.
        app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt;
        app.scr_msg_draw_cnt = 0;

        return ret;
    }
}
