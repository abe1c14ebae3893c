/*
 * Runs the monster encyclopedia menu: a scrolling list of entries with a 3D preview of the
 * selected monster, a stats or skill panel, and a row of three action buttons. menu_zukan_ctrl
 * handles input each frame and prepares data for menu_zukan_draw through shared GameLib fields:
 * itemIdx and itemIdxSta for the list, selGrp and selAsk for button focus, genCnt as a load
 * countdown, and zukan_emy_skill for the skill list. Changing the selection deletes the old model,
 * loads the new monster's data and skills, and loads its model a few frames later. The location
 * button pushes a map sub-menu that reuses menu_zukan_draw and is removed again by
 * menu_zukan_map_ret.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Per-frame input handler for the encyclopedia menu. While a display effect is running
    /// (efe_draw_flg nonzero), it only advances that effect. Otherwise it moves the list or button
    /// focus, reloads monster data when itemIdx changes, runs the chosen button action, and counts
    /// genCnt down to load the preview model.
    /// </summary>
    private void menu_zukan_ctrl(GameLib app)
    {
        int i;
        int sc_flg = 0;
        int cur_ask_flg = 0;
        long joy;
        short[] ptr;

        // ptr holds the list indexes where each heading section begins; the "Search" button jumps
        // between these positions.
        if (japan)
        {
            ptr = mon_zukan_atama_tbl;
        }
        else
        {
            ptr = e_mon_zukan_atama_tbl;
        }

        // Input is ignored until the effect finishes; the else branch clears efe_draw_flg once bit
        // 128 is set.
        if (app.efe_draw_flg == 0)
        {
            // A trigger in the 0x700000 group, with none of the 0x4c9 bits held, picks a button
            // directly: selAsk is the key index minus 6, and cur_ask_flg forces the button action
            // below to run this frame.
            if ((((app.joyCnt & 0x00000000000004c9)) == 0) &&
                ((app.joyTrg & 0x0000000000700000) != 0))
            {
                app.selAsk = get_sc_key_idx(app.joyTrg & 0x0000000000700000) - 6;
                cur_ask_flg = 1;
            }
            // Zeroing joy while the button row has focus (selGrp nonzero) stops analog input from
            // scrolling the list.
            joy = app.joy;
            if (app.selGrp != 0)
            {
                joy = 0;
            }
            if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
            {
                sc_flg = 1;
            }
            // i keeps the old index so the code can detect a selection change after the movement
            // helpers run.
            i = app.itemIdx;
            // With analog input and no drag in progress, the page start is scrolled and itemIdx
            // keeps the same offset inside the page. For example, with offset 2 and the start
            // moved from 10 to 16, itemIdx becomes 18.
            if (((joy & _KEY_DIR_ANA_ALL3) != 0) &&
                (drag_button_stat_chk(0) == 0))
            {
                int ofs = app.itemIdx - app.itemIdxSta;
                analog_item_start_idx_move(app, 2, 228, 264, 74, 0, app.have_item_list_max, 6, 1, ref app.itemIdxSta);
                app.itemIdx = app.itemIdxSta + ofs;
                drag_button_idx_chk(0, app.itemIdxSta);
            }
            else
            {
                app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, 0, 6, 0);
            }
            // The cursor helper runs only when the list calls left the index unchanged, no drag is
            // active, the list has focus, and neither bit 64 nor bit 128 of joy is set.
            if ((i == app.itemIdx) &&
                (drag_button_stat_chk(0) == 0) &&
                (app.selGrp == 0) &&
                ((app.joy & 192L) == 0))
            {
                item_csr_ctrl(app, 6, app.have_item_list_max, 1);
                drag_button_idx_chk(0, app.itemIdxSta);
            }
            // Selection handling is skipped during a drag, and genCnt is cleared so that no model
            // load starts mid-drag.
            if (drag_button_stat_chk(0) == 0)
            {
                // On a new selection the old model is always deleted. Entries of -1 or below have
                // no monster, so genCnt is set to 0 and no model is loaded.
                if (i != app.itemIdx)
                {
                    zukan_mon_img_del(app, 0);
                    // Loads the monster group into slot 0, waits 5 frames before loading the
                    // model, and sets the odd bit of this monster's bit pair in scr_flg.
                    if (app.have_item_list[app.itemIdx] > -1)
                    {
                        app.now_monster_group_tbl[0] = (short)app.have_item_list[app.itemIdx];
                        monster_set(app, -1);
                        app.genCnt = 5;
                        // The odd bit of the pair, index (id << 1) + 1, is set only when it is
                        // still clear. For id 7 this is bit 15.
                        if (byte_bit_get(app, app.scr_flg, 1331, 100, (app.have_item_list[app.itemIdx] << 1) + 1) == 0)
                        {
                            byte_bit_set(app, app.scr_flg, 1331, 100, (app.have_item_list[app.itemIdx] << 1) + 1, 1);
                        }
                        zukan_skill_list_get(app);
                        // zukan_draw_chg_time decides which panel is drawn: 90 or more shows the
                        // skill list, less shows stats. A new selection keeps the current panel
                        // but restarts any count below 90 from 0.
                        if (app.zukan_draw_chg_time < 90)
                        {
                            app.zukan_draw_chg_time = 0;
                        }
                        else
                        {
                            app.zukan_draw_chg_time = 90;
                        }
                    }
                    else
                    {
                        app.genCnt = 0;
                    }
                }
                else if ((cur_ask_flg != 0) || (app.selGrp != 0) && (sc_flg != 0) && ((app.joyTrg & _KEY_DIR_SELECT) != 0))
                {
                    // Because && binds tighter than ||, this branch runs when cur_ask_flg is set,
                    // or when the button row has focus and the select trigger is pressed. selAsk 0
                    // is "New Search": it scans forward from the entry after the cursor for a
                    // nonzero shop_price_list entry, then wraps to the start.
                    if (app.selAsk == 0)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        sc_flg = 0;
                        for (i = app.itemIdx + 1; i < app.have_item_list_max; i++)
                        {
                            if (app.shop_price_list[i] != 0)
                            {
                                sc_flg = 1;
                                break;
                            }
                        }
                        // The wrap scan stops before itemIdx. If only the current entry qualifies,
                        // or none does, the cursor does not move.
                        if (sc_flg == 0)
                        {
                            for (i = 0; i < app.itemIdx; i++)
                            {
                                if (app.shop_price_list[i] != 0)
                                {
                                    sc_flg = 1;
                                    break;
                                }
                            }
                        }
                        // When a match is found, i is its index. The match becomes both the cursor
                        // and the page start, then receives the same reload steps as a normal
                        // selection change.
                        if (sc_flg != 0)
                        {
                            app.itemIdx = i;
                            app.itemIdxSta = app.itemIdx;
                            // The page start is clamped so a full page of 6 rows stays inside the
                            // list. With 200 entries and a match at 197, the start becomes 194.
                            if (app.itemIdxSta + 6 > app.have_item_list_max)
                            {
                                app.itemIdxSta = app.have_item_list_max - 6;
                            }
                            drag_button_idx_chk(0, app.itemIdxSta);
                            // not_flip_cnt is set to 1 after every programmatic jump; the same
                            // assignment appears in the Search branch and in menu_zukan_map_init.
                            app.not_flip_cnt = 1;
                            zukan_mon_img_del(app, 0);
                            if (app.have_item_list[app.itemIdx] > -1)
                            {
                                app.now_monster_group_tbl[0] = (short)app.have_item_list[app.itemIdx];
                                monster_set(app, -1);
                                app.genCnt = 5;
                                if (byte_bit_get(app, app.scr_flg, 1331, 100, (app.have_item_list[app.itemIdx] << 1) + 1) == 0)
                                {
                                    byte_bit_set(app, app.scr_flg, 1331, 100, (app.have_item_list[app.itemIdx] << 1) + 1, 1);
                                }
                                zukan_skill_list_get(app);
                                if (app.zukan_draw_chg_time < 90)
                                {
                                    app.zukan_draw_chg_time = 0;
                                }
                                else
                                {
                                    app.zukan_draw_chg_time = 90;
                                }
                            }
                        }
                    }
                    else if (app.selAsk == 1)
                    {
                        // selAsk 1 is "Search": it jumps to the next section start after itemIdx
                        // and wraps to the first one.
                        snd_req_sub(app, KEY_DIR_8, 1);
                        zukan_mon_img_del(app, 0);
                        // The last section start is left out of the search when
                        // get_have_item_num(app, 313, 0) returns 0.
                        sc_flg = ptr.Length;
                        if (get_have_item_num(app, 313, 0) == 0)
                        {
                            sc_flg--;
                        }
                        // The search finds the first start greater than itemIdx. For starts 0, 40,
                        // 90 and itemIdx 45, i becomes 2 and the cursor goes to 90; from 95
                        // nothing is greater, so i resets to 0.
                        for (i = 0; i < sc_flg; i++)
                        {
                            if (app.itemIdx < ptr[i])
                            {
                                break;
                            }
                        }
                        if (i == sc_flg)
                        {
                            i = 0;
                        }
                        app.itemIdx = ptr[i];
                        app.itemIdxSta = app.itemIdx;
                        if (app.itemIdxSta + 6 > app.have_item_list_max)
                        {
                            app.itemIdxSta = app.have_item_list_max - 6;
                        }
                        drag_button_idx_chk(0, app.itemIdxSta);
                        app.not_flip_cnt = 1;
                    }
                    else if ((app.have_item_list[app.itemIdx] > -1) &&
                             (byte_bit_get(app, app.scr_flg, 1331, 100, app.have_item_list[app.itemIdx] << 1) != 0) &&
                             (app.monster_dat_tbl[0][5] != -1))
                    {
                        // selAsk 2 is "Location". It only acts when the entry has a monster, the
                        // even bit of its pair is set, and the monster has a location (field 5 is
                        // not -1). zukan_jump_flg stores 1 plus the location's column 2 value from
                        // seisoku_point_tbl, so it is always nonzero, and the map sub-menu is
                        // pushed.
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.zukan_jump_flg = (byte)(1 + seisoku_point_tbl[app.monster_dat_tbl[0][5], 2]);
                        app.genFlg = 0;
                        menu_zukan_map_init(app);
                    }
                }
                else if (app.selGrp == 0)
                {
                    // While the list has focus, trigger 128 moves focus to the button row at
                    // button 2, and trigger 64 moves it there at button 0.
                    if ((app.joyTrg & 128L) != 0)
                    {
                        app.selGrp = 1;
                        app.selAsk = 2;
                        snd_req_sub(app, KEY_DIR_7, 1);
                    }
                    else if ((app.joyTrg & 64L) != 0)
                    {
                        app.selGrp = 1;
                        app.selAsk = 0;
                        snd_req_sub(app, KEY_DIR_7, 1);
                    }
                }
                else if ((app.joyTrg & 128L) != 0)
                {
                    // In the button row, trigger 128 steps selAsk down and returns focus to the
                    // list from button 0.
                    if (app.selAsk == 0)
                    {
                        app.selGrp = 0;
                    }
                    else
                    {
                        app.selAsk--;
                    }
                    snd_req_sub(app, KEY_DIR_7, 1);
                }
                else if ((app.joyTrg & 64L) != 0)
                {
                    // Trigger 64 steps selAsk up and returns focus to the list from button 2.
                    // Together with the step above, selAsk stays within 0 to 2.
                    if (app.selAsk == 2)
                    {
                        app.selGrp = 0;
                    }
                    else
                    {
                        app.selAsk++;
                    }
                    snd_req_sub(app, KEY_DIR_7, 1);
                }
            }
            else
            {
                // Clearing genCnt during a drag cancels any pending model load.
                app.genCnt = 0;
            }
            // genCnt counts frames down. The model is loaded only on the frame it reaches 0, and
            // menu_zukan_draw shows "Now Loading..." until then.
            if (app.genCnt != 0)
            {
                app.genCnt--;
                if (app.genCnt == 0)
                {
                    // Scale depends on the group: 1.4 for group 2, 1.0 for groups 0, 1 and 355,
                    // otherwise 1.5. The x scale is negated, flipping the model horizontally, when
                    // hanten_emy_chk reports nonzero for the low byte of the image number.
                    if (app.now_monster_group_tbl[0] == 2)
                    {
                        zukan_mon_img_get(app, app.monster_dat_tbl[0][0], 0, 1.4f, 1.4f, 1.0f);
                    }
                    else if ((app.now_monster_group_tbl[0] == 0) ||
                             (app.now_monster_group_tbl[0] == 1) ||
                             (app.now_monster_group_tbl[0] == 355))
                    {
                        zukan_mon_img_get(app, app.monster_dat_tbl[0][0], 0, 1.0f, 1.0f, 1.0f);
                    }
                    else if (hanten_emy_chk((app.monster_dat_tbl[0][0] >= 0) ? (app.monster_dat_tbl[0][0] & 0x000000ff) : -1) != 0)
                    {
                        zukan_mon_img_get(app, app.monster_dat_tbl[0][0], 0, -1.5f, 1.5f, 1.0f);
                    }
                    else
                    {
                        zukan_mon_img_get(app, app.monster_dat_tbl[0][0], 0, 1.5f, 1.5f, 1.0f);
                    }
                    // The camera position is read from the row of zukan_mon_cam_tbl indexed by the
                    // low byte of the image number.
                    _cam.x = zukan_mon_cam_tbl[((app.monster_dat_tbl[0][0] >= 0) ? (app.monster_dat_tbl[0][0] & 0x000000ff) : -1), 0];
                    _cam.y = zukan_mon_cam_tbl[((app.monster_dat_tbl[0][0] >= 0) ? (app.monster_dat_tbl[0][0] & 0x000000ff) : -1), 1];
                    // Monsters with bit 16384 in field KEY_DIR_7, or in groups 269 to 274, get an
                    // animation request on the preview object, with an end handler pointing at
                    // another animation.
                    if (((app.monster_dat_tbl[0][KEY_DIR_7] & 16384) != 0) ||
                        ((app.now_monster_group_tbl[0] >= 269) && (app.now_monster_group_tbl[0] < 275)))
                    {
                        btl_obj_animation_req(KEY_DIR_SC_DN, emy_anime_name_tbl[2], 0.0f, 0);
                        obj_ani_end_set(app, KEY_DIR_SC_DN, emy_anime_name_tbl[0]);
                    }
                }
            }
        }
        else
        {
            // Advances the running effect. Once it sets bit 128, the flag is cleared so input is
            // handled again from the next frame.
            disp_efe_ctrl(app);
            if ((app.efe_draw_flg & 128) != 0)
            {
                app.efe_draw_flg = 0;
            }
        }
    }

    /// <summary>
    /// Draws the encyclopedia screen: the 3D preview, the top panel, the entry list, the three
    /// buttons and the scroll bar, and the world map when a location jump is active. Entries of -1
    /// show a number with dashes instead of data; entries below -1 show neither.
    /// </summary>
    private void menu_zukan_draw(GameLib app)
    {
        int i, k, l, y, g;
        int d;
        string mes = string.Empty;
        string[] but_name_tbl = new string[] { "ＮＥＷ検索", "頭出し検索", "出現場所" };
        string[] e_but_name_tbl = new string[] { "New Search", "Search", "Location:" };

        __setColor(app, 0x00ffffff);
        // The 3D view is drawn only after genCnt reaches 0, which is when the control handler has
        // loaded the model.
        if (app.have_item_list[app.itemIdx] > -1)
        {
            if (app.genCnt == 0)
            {
                draw3d_start(0, 0, 960, 640);
                draw3d_camera2(_cam, _rot, app._up, field_of_view);
                if (GSYS.cobj_data_obj[KEY_DIR_SC_DN] != null)
                {
                    g3d_req(GSYS.cobj_data_obj[KEY_DIR_SC_DN]);
                }
                draw3d_end();
            }
            else
            {
                __setColor(app, 0x00ffffff);
                drawStringCenter("Now Loading...", 280, 320);
            }
        }
        window_draw(app, 6, 8, 944, 142, 4, 1, 100);
        __setColor(app, 0x00ffffff);
        setShadowColor(app, 0x00000000);
        // A zukan_draw_chg_time of 90 or more shows the skill list; lower values show the stats
        // panel.
        if (app.zukan_draw_chg_time >= 90)
        {
            if (app.have_item_list[app.itemIdx] >= -1)
            {
                if (japan)
                {
                    drawString_sub(app, "使用スキルリスト", KEY_DIR_8, KEY_DIR_6, 8);
                }
                else
                {
                    drawString_sub(app, "Usable Skill List", KEY_DIR_8, KEY_DIR_6, 8);
                }
                if (app.have_item_list[app.itemIdx] > -1)
                {
                    // Up to 9 skills are laid out in a 3 by 3 grid: column i % 3 is 312 pixels
                    // wide and row i / 3 is KEY_DIR_14 tall. Slot 5, for example, is column 2, row
                    // 1. The "None" text appears only when slot 0 is empty.
                    for (i = 0; i < 9; i++)
                    {
                        if (app.zukan_emy_skill[i] != -1)
                        {
                            if (japan)
                            {
                                drawString_sub(app, skill_name_tbl[app.zukan_emy_skill[i]], KEY_DIR_ANA_ALL + (i % 3) * 312, KEY_DIR_SHARP + (i / 3) * KEY_DIR_14, 8);
                            }
                            else
                            {
                                drawString_sub(app, e_skill_name_tbl[app.zukan_emy_skill[i]], KEY_DIR_ANA_ALL + (i % 3) * 312, KEY_DIR_SHARP + (i / 3) * KEY_DIR_14, 8);
                            }
                            // Each skill's icon pattern depends on the bit at skill id + 1 in
                            // scr_hensu: KEY_DIR_5 is drawn when the bit is clear, KEY_DIR_3 when
                            // it is set.
                            if (sint_bit_get(app, app.scr_hensu, 632, KEY_DIR_1, app.zukan_emy_skill[i] + 1) == 0)
                            {
                                draw_ptn(app, KEY_DIR_5, KEY_DIR_8 + (i % 3) * 312, KEY_DIR_ASTER + (i / 3) * KEY_DIR_14);
                            }
                            else
                            {
                                draw_ptn(app, KEY_DIR_3, KEY_DIR_8 + (i % 3) * 312, KEY_DIR_ASTER + (i / 3) * KEY_DIR_14);
                            }
                        }
                        else if (i == 0)
                        {
                            if (japan)
                            {
                                drawString_sub(app, "な　し", KEY_DIR_ANA_ALL, KEY_DIR_SHARP, 8);
                            }
                            else
                            {
                                drawString_sub(app, "None", KEY_DIR_ANA_ALL, KEY_DIR_SHARP, 8);
                            }
                        }
                    }
                }
                else
                {
                    // Entries of -1 get a dashed line instead of skills.
                    drawString_sub(app, "－－－－－－－－", KEY_DIR_ANA_ALL, KEY_DIR_SHARP, 8);
                }
            }
        }
        else
        {
            // The entry number is drawn for every row at -1 or above, including rows that have no
            // monster data.
            if (app.have_item_list[app.itemIdx] >= -1)
            {
                if (japan)
                {
                    drawString_sub(app, "Ｎｏ．", KEY_DIR_8, KEY_DIR_6, 8);
                }
                else
                {
                    drawString_sub(app, "No. ", KEY_DIR_8, KEY_DIR_6, 8);
                }
                draw_kazu_str_sub(app, zukan_no_get(app, app.itemIdx), 3, 118, KEY_DIR_6, 1, 8, KEY_DIR_2);
            }
            // Full stats are drawn only when the even bit of the monster's pair in scr_flg is set;
            // otherwise the dashed placeholders further below are used.
            if ((app.have_item_list[app.itemIdx] > -1) &&
                (byte_bit_get(app, app.scr_flg, 1331, 100, app.have_item_list[app.itemIdx] << 1) != 0))
            {
                // HP is field 6, times 100 for entries below KEY_DIR_16 and times 10 when bit 1 of
                // field KEY_DIR_7 is set, then scaled by rate_tbl[scr_flg[0x8C]] percent. For base
                // 50, multiplier 100 and rate index 2, this gives 5000 × 150 / 100 = 7500.
                g = app.monster_dat_tbl[0][6];
                if (app.have_item_list[app.itemIdx] < KEY_DIR_16)
                {
                    g *= 100;
                }
                if ((app.monster_dat_tbl[0][KEY_DIR_7] & 1) != 0)
                {
                    g *= 10;
                }
                // scr_flg[0x8C] must be 0 to 3 to index rate_tbl. Index 0 lowers HP to 60 percent.
                int[] rate_tbl = new int[]{ 60, 100, 150, 200 };
                int q = 100;
                q = q * rate_tbl[app.scr_flg[0x8C]] / 100;
                g = g * q / 100;
                // The cap keeps the value within 8 digits. A result of 0 is drawn as the infinity
                // sign.
                if (g > 99999999)
                {
                    g = 99999999;
                }
                if (japan)
                {
                    mes = string.Format("属性：{0}", zukan_zoku_name_tbl[app.monster_dat_tbl[0][KEY_DIR_SC_DN]]);
                    drawString_sub(app, mes, 153, KEY_DIR_6, 8);
                }
                else
                {
                    mes = string.Format("Elemental: {0}", e_zukan_zoku_name_tbl[app.monster_dat_tbl[0][KEY_DIR_SC_DN]]);
                    drawString_sub(app, mes, 141, KEY_DIR_6, 8);
                }
                if (japan)
                {
                    drawString_sub(app, "ＨＰ", 294, KEY_DIR_6, 8);
                }
                else
                {
                    drawString_sub(app, "HP:", 324, KEY_DIR_6, 8);
                }
                if (japan)
                {
                    if (g == 0)
                    {
                        drawString_sub(app, "∞", 439, KEY_DIR_6, 8);
                    }
                    else
                    {
                        draw_kazu_str_sub(app, g, 1, 439, KEY_DIR_6, 1, 8, KEY_DIR_2);
                    }
                }
                else if (g == 0)
                {
                    drawString_sub(app, "∞", 463, KEY_DIR_6, 8);
                }
                else
                {
                    draw_kazu_str_sub(app, g, 1, 469, KEY_DIR_6, 1, 8, KEY_DIR_2);
                }
                // EXP (k) and gold (d) come from fields KEY_DIR_1 - 1 and KEY_DIR_1. The × 100 /
                // 100 leaves them unchanged; bit 2048 multiplies both by 10.
                k = d = 0;
                if ((app.monster_dat_tbl[0][KEY_DIR_7] & 2048) != 0)
                {
                    k = app.monster_dat_tbl[0][KEY_DIR_1 - 1] * 100 / 100 * 10;
                    d += app.monster_dat_tbl[0][KEY_DIR_1] * 100 / 100 * 10;
                }
                else
                {
                    k = app.monster_dat_tbl[0][KEY_DIR_1 - 1] * 100 / 100;
                    d += app.monster_dat_tbl[0][KEY_DIR_1] * 100 / 100;
                }
                // Unlike HP, EXP and gold are unchanged for scr_flg[0x8C] values 0 and 1, raised
                // by half for 2 (80 becomes 120), and doubled for 3.
                if (app.scr_flg[0x8C] == 2)
                {
                    k = k * 150 / 100;
                    d = d * 150 / 100;
                }
                else if (app.scr_flg[0x8C] == 3)
                {
                    k += k;
                    d += d;
                }
                if (japan)
                {
                    drawString_sub(app, "ＥＸＰ", 484, KEY_DIR_6, 8);
                    draw_kazu_str_sub(app, k, 1, 646, KEY_DIR_6, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "ＧＯＬＤ", 688, KEY_DIR_6, 8);
                    draw_kazu_str_sub(app, d, 1, 884, KEY_DIR_6, 1, 8, KEY_DIR_2);
                }
                else
                {
                    drawString_sub(app, "EXP:", 514, KEY_DIR_6, 8);
                    draw_kazu_str_sub(app, k, 1, 676, KEY_DIR_6, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "Gold:", 718, KEY_DIR_6, 8);
                    draw_kazu_str_sub(app, d, 1, 914, KEY_DIR_6, 1, 8, KEY_DIR_2);
                }
                if (japan)
                {
                    drawString_sub(app, "ドロップアイテム", KEY_DIR_10, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "：", 295, KEY_DIR_MOVE, 8);
                }
                else
                {
                    drawString_sub(app, "Drop item:", KEY_DIR_10, KEY_DIR_MOVE, 8);
                    drawString_sub(app, " ", 295, KEY_DIR_MOVE, 8);
                }
                // Fields KEY_DIR_2, KEY_DIR_3 and KEY_DIR_4 hold the normal, rare and ultra-rare
                // drop items. A value of -1 means no item and prints "None" in place of an icon
                // and name.
                if (app.monster_dat_tbl[0][KEY_DIR_2] == -1)
                {
                    if (japan)
                    {
                        drawString_sub(app, "なし", 343, KEY_DIR_MOVE, 8);
                    }
                    else
                    {
                        drawString_sub(app, "None", 343, KEY_DIR_MOVE, 8);
                    }
                }
                else
                {
                    draw_ptn_sub(app, get_item_icon(app.monster_dat_tbl[0][KEY_DIR_2]), 309, KEY_DIR_MENU, KEY_DIR_31, KEY_DIR_31, 0);
                    if (japan)
                    {
                        drawString_sub(app, item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_2]], 343, KEY_DIR_MOVE, 8);
                    }
                    else
                    {
                        drawString_sub(app, e_item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_2]], 343, KEY_DIR_MOVE, 8);
                    }
                }
                if (japan)
                {
                    drawString_sub(app, "レアドロップアイテム", KEY_DIR_10, 81, 8);
                    drawString_sub(app, "：", 295, 81, 8);
                }
                else
                {
                    drawString_sub(app, "Rare drop item:", KEY_DIR_10, 81, 8);
                    drawString_sub(app, " ", 295, 81, 8);
                }
                if (app.monster_dat_tbl[0][KEY_DIR_3] == -1)
                {
                    if (japan)
                    {
                        drawString_sub(app, "なし", 343, 81, 8);
                    }
                    else
                    {
                        drawString_sub(app, "None", 343, 81, 8);
                    }
                }
                else
                {
                    draw_ptn_sub(app, get_item_icon(app.monster_dat_tbl[0][KEY_DIR_3]), 309, 78, KEY_DIR_31, KEY_DIR_31, 0);
                    if (japan)
                    {
                        drawString_sub(app, item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_3]], 343, 81, 8);
                    }
                    else
                    {
                        drawString_sub(app, e_item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_3]], 343, 81, 8);
                    }
                }
                if (japan)
                {
                    drawString_sub(app, "激レアドロップアイテム", KEY_DIR_10, 113, 8);
                    drawString_sub(app, "：", 295, 113, 8);
                }
                else
                {
                    drawString_sub(app, "Ultra rare drop item:", KEY_DIR_10, 113, 8);
                    drawString_sub(app, " ", 295, 113, 8);
                }
                if (app.monster_dat_tbl[0][KEY_DIR_4] == -1)
                {
                    if (japan)
                    {
                        drawString_sub(app, "なし", 343, 113, 8);
                    }
                    else
                    {
                        drawString_sub(app, "None", 343, 113, 8);
                    }
                }
                else
                {
                    draw_ptn_sub(app, get_item_icon(app.monster_dat_tbl[0][KEY_DIR_4]), 309, 110, KEY_DIR_31, KEY_DIR_31, 0);
                    if (japan)
                    {
                        drawString_sub(app, item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_4]], 343, 113, 8);
                    }
                    else
                    {
                        drawString_sub(app, e_item_nam_tbl[app.monster_dat_tbl[0][KEY_DIR_4]], 343, 113, 8);
                    }
                }
                if (japan)
                {
                    drawString_sub(app, "おおよその出現エリア", SYS_KEY_BUTTON_MOVE, KEY_DIR_ANA_ALL2, 9);
                }
                else
                {
                    drawString_sub(app, "General location:", SYS_KEY_BUTTON_MOVE, KEY_DIR_ANA_ALL2, 9);
                }
                if (app.monster_dat_tbl[0][5] != -1)
                {
                    if (japan)
                    {
                        drawString_sub(app, seisoku_point_name[app.monster_dat_tbl[0][5]], SYS_KEY_BUTTON_MOVE, 83, 9);
                    }
                    else
                    {
                        // The English location name is drawn two font sizes smaller. The value
                        // returned by setFont(0, 999) is kept in y and restored afterwards.
                        y = setFont(0, 999);
                        setFont(0, y - 2);
                        drawString_sub(app, e_seisoku_point_name[app.monster_dat_tbl[0][5]], SYS_KEY_BUTTON_MOVE, 83, 9);
                        setFont(0, y);
                    }
                }
                else
                {
                    if (japan)
                    {
                        drawString_sub(app, "不明", SYS_KEY_BUTTON_MOVE, 83, 9);
                    }
                    else
                    {
                        drawString_sub(app, "Unknown", SYS_KEY_BUTTON_MOVE, 83, 9);
                    }
                }
            }
            else if (app.have_item_list[app.itemIdx] >= -1)
            {
                // Placeholder panel for -1 entries and for monsters whose even bit is still clear:
                // labels with dashes in place of values.
                if (japan)
                {
                    drawString_sub(app, "属性：－", 153, KEY_DIR_6, 8);
                    drawString_sub(app, "ＨＰ", 294, KEY_DIR_6, 8);
                    minus_draw_str(app, 439, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "ＥＸＰ", 484, KEY_DIR_6, 8);
                    minus_draw_str(app, 646, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "ＧＯＬＤ", 688, KEY_DIR_6, 8);
                    minus_draw_str(app, 884, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                }
                else
                {
                    drawString_sub(app, "Elemental: －", 153, KEY_DIR_6, 8);
                    drawString_sub(app, "HP:", 294, KEY_DIR_6, 8);
                    minus_draw_str(app, 439, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "EXP:", 484, KEY_DIR_6, 8);
                    minus_draw_str(app, 646, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                    drawString_sub(app, "Gold:", 688, KEY_DIR_6, 8);
                    minus_draw_str(app, 884, KEY_DIR_6, 5, 1, 8, KEY_DIR_2);
                }
                if (japan)
                {
                    drawString_sub(app, "ドロップアイテム", KEY_DIR_10, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "：", 295, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "－－－－－－－－", 343, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "レアドロップアイテム", KEY_DIR_10, 81, 8);
                    drawString_sub(app, "：", 295, 81, 8);
                    drawString_sub(app, "－－－－－－－－", 343, 81, 8);
                    drawString_sub(app, "激レアドロップアイテム", KEY_DIR_10, 113, 8);
                    drawString_sub(app, "：", 295, 113, 8);
                    drawString_sub(app, "－－－－－－－－", 343, 113, 8);
                    drawString_sub(app, "おおよその出現エリア", SYS_KEY_BUTTON_MOVE, KEY_DIR_ANA_ALL2, 9);
                    drawString_sub(app, "－－－－－－－－", SYS_KEY_BUTTON_MOVE, 83, 9);
                }
                else
                {
                    drawString_sub(app, "Drop item:", KEY_DIR_10, KEY_DIR_MOVE, 8);
                    drawString_sub(app, " ", 295, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "---", 343, KEY_DIR_MOVE, 8);
                    drawString_sub(app, "Rare drop item:", KEY_DIR_10, 81, 8);
                    drawString_sub(app, " ", 295, 81, 8);
                    drawString_sub(app, "---", 343, 81, 8);
                    drawString_sub(app, "Ultra-rare drop item:", KEY_DIR_10, 113, 8);
                    drawString_sub(app, " ", 295, 113, 8);
                    drawString_sub(app, "---", 343, 113, 8);
                    drawString_sub(app, "General location:", SYS_KEY_BUTTON_MOVE, KEY_DIR_ANA_ALL2, 9);
                    drawString_sub(app, "---", SYS_KEY_BUTTON_MOVE, 83, 9);
                }
            }
        }
        // The drag area and the item list use the same geometry: 6 rows of 74 pixels, 320 pixels
        // wide.
        drag_area_set(0, 534, 122, 320, 544, 0, KEY_DIR_ANA_ALL, 6, 1, 320, 66, 0, 74);
        // The list is drawn with -1 while it has focus and -2 while the button row has focus.
        i = -1;
        if (app.selGrp != 0)
        {
            i = -2;
        }
        item_list_draw(app, 534, 172, 320, 66, 0, 74,
                       app.have_item_list, app.menu_one_page_data, ref app.itemIdxSta,
                       6, app.have_item_list_max, 1, app.itemIdx, i, 9, -1);
        // Draws the three buttons 170 pixels apart. The focused button is drawn in yellow with l =
        // 4 when sys_save[KEY_DIR_17] is nonzero, and also gets bit 16384 when no map jump is
        // active.
        for (i = 0; i < 3; i++)
        {
            g = 8;
            l = 0;
            y = 100;
            __setColor(app, 0x00ffffff);
            setShadowColor(app, 0x00000000);
            if ((app.selGrp != 0) &&
                (i == app.selAsk) &&
                (app.sys_save[KEY_DIR_17] != 0))
            {
                if (app.zukan_jump_flg == 0)
                {
                    g |= 16384;
                }
                l = 4;
                __setColor(app, 0x00ffff00);
            }
            // The Location button is drawn grey, with y changed from 100 to KEY_DIR_ANA_ALL, when
            // the entry has no monster or no location, matching the conditions that block its
            // action.
            if (i == 2)
            {
                if ((app.have_item_list[app.itemIdx] < 0) ||
                    (app.monster_dat_tbl[0][5] == -1))
                {
                    __setColor(app, 0x00949494);
                    y = KEY_DIR_ANA_ALL;
                }
            }
            draw_win_cur_area(app, 14 + i * 170, 542, 164, 66, g, l, y, ((app.zukan_jump_flg == 0) ? (KEY_DIR_6 + i) : 0));
            if (japan)
            {
                drawString_sub(app, but_name_tbl[i], (14 + i * 170) + 82, 559, 9);
            }
            else
            {
                drawString_sub(app, e_but_name_tbl[i], (14 + i * 170) + 82, 559, 9);
            }
        }
        // Scroll range is entry count minus 5, at least 0, in 74-pixel rows. Position is the page
        // start times 74.
        y = app.have_item_list_max - 5;
        if (y < 0)
        {
            y = 0;
        }
        draw_item_bar_analog(app, 892, 198, 324, y * 74, 74, app.itemIdxSta * 74);
        // zukan_jump_flg is set only by the Location action and cleared by menu_zukan_map_ret, so
        // the map is drawn over the encyclopedia only while the map sub-menu is open.
        if (app.zukan_jump_flg != 0)
        {
            world_map_show(app);
        }
    }

    /// <summary>
    /// Closes the encyclopedia. It clears the load countdown and two flags, deletes the preview
    /// model, resets the parent selection and removes the menu. While an effect is playing it only
    /// sets menu_ret_snd_cancel_flg and leaves the menu open.
    /// </summary>
    private void menu_zukan_ret(GameLib app)
    {
        if (app.efe_draw_flg == 0)
        {
            app.genCnt = 0;
            app.sftKeyChg2 = 0;
            app.sub_cock_draw_cancel_flg = 0;
            zukan_mon_img_del(app, 0);
            sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
            kill_menu();
        }
        else
        {
            menu_ret_snd_cancel_flg = 1;
        }
    }

    /// <summary>
    /// Fills zukan_emy_skill with up to 9 distinct skill ids for the monster in slot 0, using -1
    /// for unused slots. Skills come first from monster_skill_tbl, then from btl_mon_thk_tbl.
    /// sc_flg counts the slots filled so far.
    /// </summary>
    private void zukan_skill_list_get(GameLib app)
    {
        int i, j, k, n, cnt;
        int sc_flg = 0;

        // Every slot is reset first, so monsters without skills show "None".
        for (i = 0; i < 9; i++)
        {
            app.zukan_emy_skill[i] = -1;
        }
        // A field KEY_DIR_5 of 0 means there is no row in btl_mon_thk_tbl, and the list stays
        // empty.
        if (app.monster_dat_tbl[0][KEY_DIR_5] != 0)
        {
            if (japan)
            {
                n = skill_name_tbl.Length;
            }
            else
            {
                n = e_skill_name_tbl.Length;
            }
            // Field KEY_DIR_6 is a 1-based row in monster_skill_tbl; 0 means the monster has no
            // row. Each row has 5 entries.
            j = app.monster_dat_tbl[0][KEY_DIR_6] - 1;
            if (app.monster_dat_tbl[0][KEY_DIR_6] != 0)
            {
                for (i = 0; i < 5; i++)
                {
                    // A skill is kept only if its id is below the name table length and
                    // un_learning_chk returns 0.
                    if ((monster_skill_tbl[j][i] < n) &&
                        (un_learning_chk(monster_skill_tbl[j][i]) == 0))
                    {
                        // Linear duplicate check over the slots filled so far. When the loop runs
                        // to the end (k == sc_flg), the skill is new and gets appended.
                        for (k = 0; k < sc_flg; k++)
                        {
                            if (app.zukan_emy_skill[k] == monster_skill_tbl[j][i])
                            {
                                break;
                            }
                        }
                        if (k == sc_flg)
                        {
                            app.zukan_emy_skill[sc_flg++] = monster_skill_tbl[j][i];
                        }
                    }
                }
            }
            // The btl_mon_thk_tbl row holds 6-wide records starting at index 1 and ends at the
            // first record whose first field is -1. Only records whose third field is 107
            // contribute, and they contribute their fifth field as the skill id.
            for (cnt = 0; ; cnt++)
            {
                if (btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6] != -1)
                {
                    if ((btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6 + 2] == 107) &&
                        (btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6 + 4] < n) &&
                        (un_learning_chk(btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6 + 4]) == 0))
                    {
                        for (k = 0; k < sc_flg; k++)
                        {
                            if (app.zukan_emy_skill[k] == btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6 + 4])
                            {
                                break;
                            }
                        }
                        if (k == sc_flg)
                        {
                            app.zukan_emy_skill[sc_flg++] = btl_mon_thk_tbl[app.monster_dat_tbl[0][KEY_DIR_5]][1 + cnt * 6 + 4];
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
		
    /// <summary>
    /// Converts a list index into the displayed entry number. i ends as the number of section
    /// starts that are at most idx, and one is subtracted per section after the first. With starts
    /// 0, 10, 25 and idx 12, i is 2 and the number is 11.
    /// </summary>
    private int zukan_no_get(GameLib app, int idx)
    {
        int i;

        if (japan)
        {
            for (i = 0; i < mon_zukan_atama_tbl.Length; i++)
            {
                if (mon_zukan_atama_tbl[i] > idx)
                {
                    break;
                }
            }
        }
        else
        {
            for (i = 0; i < e_mon_zukan_atama_tbl.Length; i++)
            {
                if (e_mon_zukan_atama_tbl[i] > idx)
                {
                    break;
                }
            }
        }
        return idx - (i - 1);
    }

    /// <summary>
    /// Loads the monster model into object slot KEY_DIR_SC_DN + idx and applies the given scale,
    /// but only if the object was created.
    /// </summary>
    private void zukan_mon_img_get(GameLib app, int img_no, int idx, float scalex, float scaley, float scalez)
    {
        // The image number packs the model in its low byte and a second value in the next byte. A
        // negative number passes -1 as the model.
        btl_mon_fbx_road(app, ((img_no >= 0) ? (img_no & 0x000000ff) : -1), (((img_no >> 8) & 0x000000ff)), idx, -2);
        if (GSYS.cobj_data_obj[KEY_DIR_SC_DN + idx] != null)
        {
            M_postScale(KEY_DIR_SC_DN + idx, scalex, scaley, scalez);
        }
    }

    /// <summary>
    /// Frees the preview model in slot KEY_DIR_SC_DN + idx and texture 108 + idx, resets the kept
    /// texture names and requests a resource unload. The control handler calls this before every
    /// new model load.
    /// </summary>
    private void zukan_mon_img_del(GameLib app, int idx)
    {
        deleteGameObjectRec(KEY_DIR_SC_DN + idx);
        deleteTexRec(108 + idx);
        keep_read_tex_name_reset();
        GSYS.res_unload_req_flg = 1;
    }

    /// <summary>
    /// Opens the location map as a sub-menu. genCnt is set to 3 frames for menu_zukan_map_ctrl to
    /// count down. The encyclopedia draw function is reused, and it draws the map because
    /// zukan_jump_flg is already nonzero.
    /// </summary>
    private void menu_zukan_map_init(GameLib app)
    {
        world_map_show_init(app);
        app.genCnt = 3;
        app.genFlg = 0;
        app.selOpt = 0;
        app.not_flip_cnt = 1;
        add_menu(menu_zukan_map_ctrl, menu_zukan_draw, menu_zukan_map_ret);
    }

    /// <summary>
    /// Only counts genCnt down to 0; leaving the map is handled by menu_zukan_map_ret.
    /// </summary>
    private void menu_zukan_map_ctrl(GameLib app)
    {
        if (app.genCnt != 0)
        {
            app.genCnt--;
        }
    }

    /// <summary>
    /// Leaves the map: deletes image 1, clears zukan_jump_flg so the map stops being drawn and the
    /// buttons return to normal, then pops back to the encyclopedia.
    /// </summary>
    private void menu_zukan_map_ret(GameLib app)
    {
        image_delete(app, 1);
        app.zukan_jump_flg = 0;
        kill_menu();
    }
}
