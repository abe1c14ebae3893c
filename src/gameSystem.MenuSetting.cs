/*
 * Draws and runs the option list, the on-screen pad placement editor and the start of the help
 * screen inside the game's menu stack. The option page is drawn fresh each frame: it shows rows
 * taken from the option index table, draws their saved values and volume gauges, and registers
 * touch areas with sys_key_req. menu_option_ret saves the settings and sends analytics before
 * returning to the system menu. The placement editor is spread over init, ctrl, draw and ret.
 * These share general GameLib work fields: selEqu and genCnt hold the pad x/y offset, selAsk the
 * focused button, selItm the pad-move mode and selUse the move acceleration. menu_setting_ret or
 * the title-screen confirm stores the result through key_pos_chg and key_pos_save.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Renders one frame of the option page and registers its touch keys. The page starts at
    /// selOptSta, and each row index i maps through opt_dat_idx to a data slot for its name, its
    /// value strings and its save index. While menu_pos_add_x is nonzero the page is sliding, so
    /// two pages are drawn and the touch keys and the description are left out. A confirmation
    /// window is drawn last, over everything, when selSubMnu is 1.
    /// </summary>
    private void menu_option_draw(GameLib app)
    {
        int y, tcol, x, cnt, x2, y2, i, x3, pages, dp_ls_num, pcnt, jmp_flg, temp, god_x, god_y, x4, num;
        string str;
        // Stays 1 for a still page. It becomes 2 while scrolling, so the page that is leaving and
        // the page that is arriving are both drawn.
        int max_loop = 1;
        // Holds the first option index of the page being drawn. On the second pass it moves by one
        // page in the scroll direction, or jumps to the flick target.
        int selOpt_work = app.selOptSta;
        int god_ofsx = 0;
        int god_ofsy = 0;
        int fineTone_dir = 1;
        snd_on_off_chk(app);
        //項目の数
        x = KEY_DIR_8;
        // (x + 3) / 4 is a ceiling division that gives the page count; with 10 entries it would
        // give 3. The current page comes from the flick target while one is pending, otherwise
        // from selOptSta.
        if (app.menu_flick_jump_idx >= 0)
        {
            page_window_draw(app, 480, 127, KEY_DIR_14, KEY_DIR_22, (x + 4 - 1) / 4, app.menu_flick_jump_idx / 4, 0, 960);
        }
        else
        {
            page_window_draw(app, 480, 127, KEY_DIR_14, KEY_DIR_22, (x + 4 - 1) / 4, app.selOptSta / 4, app.menu_pos_add_x, 960);
        }
        //説明窓を表示
        window_draw(app, 6, 8, 948, 104, 4, 1, 100);
        __setColor(app, (0xffffff));
        setShadowColor(app, (0));
        // The description lines are drawn only while the page is still.
        if (app.menu_pos_add_x == 0)
        {
            // Option 7 opened from the title screen shows a fixed "cannot change" message in place
            // of its description.
            if (app.selOpt == 7 && app.title_jump != 0)
            {
                if (japan)
                {
                    drawString_sub(app, "タイトルでは変更できません。", 480, KEY_DIR_2, 9);
                }
                else
                {
                    drawString_sub(app, "Cannot change from title screen.", 480, KEY_DIR_2, 9);
                }
            }
            else
            {
                // Each data slot owns three consecutive description strings. For example, slot 5
                // reads entries 15, 16 and 17, each on its own line, KEY_DIR_16 apart.
                for (pcnt = 0; pcnt < 3; pcnt++)
                {
                    if (japan)
                    {
                        drawString_sub(app, opt_setumei_tbl[(int)(opt_dat_idx[app.selOpt] * 3 + pcnt)], 480, KEY_DIR_2 + pcnt * KEY_DIR_16, 9);
                    }
                    else
                    {
                        drawString_sub(app, e_opt_setumei_tbl[(int)(opt_dat_idx[app.selOpt] * 3 + pcnt)], 480, KEY_DIR_2 + pcnt * KEY_DIR_16, 9);
                    }
                }
            }
        }
        //BGM再生
        bgm_req(app, app.bk_bgm);
        // The drag area spans the whole screen, shifted by the screen offsets.
        drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
        //スクロール中なら2ページ分描画
        if (app.menu_pos_add_x != 0)
        {
            // req_flush must come before the re-init so that what is already queued is drawn under
            // the old scissor.
            max_loop = 2;
            //２行目以降を描く前に内容物をフラッシュして新たなシザーにする
            req_flush(1);
            //シザーを反映させ、描画オブジェクトとサイズを初期化
            g2d_req_init(layer_zoom[cam_layer], (float)(screen_ofx + god_ofsx), (float)(god_ofsy - screen_ofy), 960f, 640f, 480f, 320f);
            clip_enable_flg = false;
            //描画開始座標をずらす
            god_ofsx -= screen_ofx + 0;
            god_ofsy -= screen_ofy - 0;
        }
        //メニュー文字描画
        for (pages = 0; pages < max_loop; pages++)
        {
            god_x = god_ofsx + app.menu_pos_add_x;
            // A positive slide offset means the current page is moving right, so the second page
            // is the previous one: its index goes down by 4 and it is drawn 960 to the left.
            if (pages != 0 && app.menu_pos_add_x > 0)
            {
                fineTone_dir = -1;
            }
            //前回の改ページ位置から変更箇所を算出
            if (app.menu_flick_jump_idx >= 0 && pages > 0)
            {
                // During a flick jump, the second page drawn is the jump target and not the
                // neighbouring page.
                selOpt_work = app.menu_flick_jump_idx;
            }
            else {
                // Example: selOptSta 4, direction -1 and pages 1 give index 0 for the second page.
                selOpt_work += 4 * pages * fineTone_dir;
            }

            god_x += 960 * (pages * fineTone_dir);

            //Y軸座標
            god_y = god_ofsy;
            //ページ内の項目数
            dp_ls_num = 4;
            // A page that starts at index 0 holds only three rows.
            if (selOpt_work == 0)
            {
                dp_ls_num = 3;
            }
            //最大項目数から算出
            temp = opt_dat_idx.Length;
            //4つで割ることで丸める
            x2 = temp / 4 * 4;
            //ページが上手く割り切れる場合、最後のページだけ項目数が変動しないようにずらす
            if (x2 == temp)
            {
                x2 -= 4;
            }
            //描画開始位置が最終ページなら、残りの項目数にする
            else if (selOpt_work >= x2)
            {
                dp_ls_num = temp % 4;
            }

            //描画プログラム
            for (cnt = 0; cnt < dp_ls_num; cnt++)
            {
                // Every table lookup for the row below uses x3, the data slot, and not i; i itself
                // is only used for selection and for the special rows 0, 1 and 7.
                i = selOpt_work + cnt;
                x3 = opt_dat_idx[i];
                tcol = 3;
                if (app.selOpt == i)
                {
                    if (app.selGrp != 0 || app.title_jump != 0)
                    {
                        tcol = 0;
                    }
                }
                num = 0;
                // Rows 0 to 2 are shifted down by num, and every y below adds it.
                if (i <= 2)
                {
                    num = KEY_DIR_ANA_ALL2;
                }

                //枠の初期値設定
                x4 = 8;
                //枠の初期値をだす
                temp = 0;
                //項目変更
                if (app.menu_pos_add_x == 0)
                {
                    // Touch keys are registered only while no sub-menu is open. Rows 0 and 1 get
                    // their own key ids. A selected row's key covers only the right part of the
                    // row (from x 309, 604 wide), while an unselected row's key spans all 960
                    // pixels.
                    if (app.selSubMnu == 0)
                    {
                        if (i == 0)
                        {
                            if (app.selOpt == i)
                            {
                                sys_key_req(KEY_DIR_ANA_ALL2, 309, 185 + num, 604, KEY_DIR_28, 1, 2);
                            }
                            else {
                                sys_key_req(KEY_DIR_ANA_ALL2, 0, 185 + num, 960, KEY_DIR_28, 1, 2);
                            }
                        }
                        else if (i == 1)
                        {
                            if (app.selOpt == i)
                            {
                                sys_key_req(KEY_DIR_ANA_ALL3, 309, 287 + num, 604, KEY_DIR_28, 1, 2);
                            }
                            else {

                                sys_key_req(KEY_DIR_ANA_ALL3, 0, 287 + num, 960, KEY_DIR_28, 1, 2);
                            }
                        }
                        else {
                            jmp_flg = 0;
                            y = 960;
                            if (app.selOpt == i)
                            {
                                jmp_flg = 443;
                                y = 420;
                            }
                            // The other rows use key id KEY_DIR_2 + cnt. When selected, the key
                            // narrows to the value box at x 443, 420 wide. The row y is 171 + cnt
                            // * 102 + num; for example, cnt 2 gives 375 + num.
                            sys_key_req((KEY_DIR_2 + cnt), jmp_flg, 171 + cnt * 102 + num, y, 70, 1, 2);
                        }
                    }
                    //選択枠
                    if (app.selOpt == i)
                    {
                        // Bit 14 of the frame flags and frame style 4 mark the selected row. With
                        // a sub-menu open, the style falls back to 0 and the brightness stays at
                        // 100.
                        x4 |= (1 << 14);
                        //枠線は 黄色
                        temp = 4;
                        //選択枠の色
                        tcol = 100;
                        if (app.selSubMnu == 0)
                        {
                            tcol = icade_col_par_get();
                        }
                        else {
                            temp = 0;
                        }
                        if (i >= 0 && i <= 1)
                        {
                            // Packs the highlight colour with brightness tcol percent: the low
                            // byte is 255 * tcol / 100, the next two bytes are 128 * tcol / 100
                            // and the top byte is 0x7f. For example, tcol 50 gives 127, 64 and 64.
                            fillRectRGB(god_x + 4, god_y + 171 + (cnt * 102) + num, 948, 70, ((255 * tcol / 100) & 0xff) | (int)((128 * tcol / 100 & 0xff) << 8) | (int)((128 * tcol / 100 & 0xff) << 16) | (0x7f << 24), 0, 1);
                        }
                        else {
                            fillRectRGB(god_x + 4, god_y + 171 + (cnt * 102) + num, 948, 70, ((255 * tcol / 100) & 0xff) | (int)((128 * tcol / 100 & 0xff) << 8) | (int)((128 * tcol / 100 & 0xff) << 16) | (0x7f << 24), 0, 1);
                        }
                    }
                }

                //項目名をだす

                __setColor(app, (0xffffff));
                setShadowColor(app, (0));
                tcol = 100;
                // Option 7 is greyed out and drawn at half brightness when the menu was entered
                // from battle or from the title.
                if (i == 7)
                {
                    if (app.btl_jump != 0 || app.title_jump != 0)
                    {
                        __setColor(app, (0x948f8c));
                        tcol = 50;
                    }
                }
                //枠をだす
                if (i >= 0 && i <= 1)
                {
                    if (japan)
                    {
                        drawString_sub(app, opt_idx_str[x3], god_x + 105, god_y + 197 + cnt * 102 + num, 8);
                    }
                    else {
                        drawString_sub(app, e_opt_idx_str[x3], god_x + 105, god_y + 197 + cnt * 102 + num, 8);
                    }
                }
                else {
                    window_draw(app, god_x + 443, god_y + 171 + cnt * 102 + num, 420, 70, x4, temp, tcol);
                    if (japan)
                    {
                        drawString_sub(app, opt_idx_str[x3], god_x + 105, god_y + 197 + cnt * 102 + num, 8);
                    }
                    else {
                        drawString_sub(app, e_opt_idx_str[x3], god_x + 105, god_y + 197 + cnt * 102 + num, 8);
                    }
                }

                //文字の基本設定
                tcol = 9;
                setShadowColor(app, (0));
                //選択した項目は文字色を黄色に
                if (app.selOpt == i)
                {
                    if (app.selGrp != 0 || app.title_jump != 0)
                    {
                        __setColor(app, (0xffff00));
                    }
                }
                else {
                    __setColor(app, (0xffffff));
                }
                //変更不可状態
                if (i == 7)
                {
                    if (app.btl_jump != 0 || app.title_jump != 0)
                    {
                        __setColor(app, (0x948f8c));
                    }
                }

                //描画
                if (i < 0 || i > 1)
                {
                    // The saved setting chooses which value string is shown. A negative
                    // sys_sav_tbl entry means no save slot, and string 0 is used. A saved value
                    // must stay inside that slot's string array.
                    jmp_flg = 653;
                    pcnt = 194 + 102 * cnt + num;
                    temp = 0;
                    if (sys_sav_tbl[x3] >= 0)
                    {
                        temp = app.sys_save[sys_sav_tbl[x3]];
                    }
                    if (i == 7)
                    {
                        if (app.btl_jump != 0 || app.title_jump != 0)
                        {
                            drawString_sub(app, "－－－", god_x + jmp_flg, god_y + pcnt, tcol);
                            // The locked option 7 shows dashes and skips its value string.
                            continue;
                        }
                    }
                    if (japan)
                    {
                        drawString_sub(app, opt_dat_str[x3][temp], god_x + jmp_flg, god_y + pcnt, tcol);
                    }
                    else {
                        drawString_sub(app, e_opt_dat_str[x3][temp], god_x + jmp_flg, god_y + pcnt, tcol);
                    }
                }

                if (i == 0)
                {
                    // Rows 0 and 1 draw volume gauges from sys_save[2] and sys_save[KEY_DIR_12]
                    // with a maximum of 100. The second gauge sits 102 lower, in line with row 1.
                    vol_gage_draw(app, app.sys_save[2], 100, god_x + 359, god_y + 185 + num, 504);
                }
                if (i == 1)
                {
                    vol_gage_draw(app, app.sys_save[KEY_DIR_12], 100, god_x + 359, god_y + 185 + 102 + num, 504);
                }
            }
        }

        //スクロール後は新たにシザーを取る必要があるのでやり直す
        if (app.menu_pos_add_x != 0)
        {
            //今までのを描画
            req_flush(1);
            //戻す
            g2d_req_init(layer_zoom[cam_layer]);
            // Clipping is turned back on here, after the flush and re-init that end the two-page
            // draw.
            clip_enable_flg = true;
        }

        //上ボタン表示
        draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
        //上スクロールボタン
        sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
        //下ボタン表示
        draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
        //下スクロールボタン
        sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);

        //バージョン番号表示
        __setColor(app, (0xffffff));
        setShadowColor(app, (0));
        str = "";
        // A suffix is added to the version text when shared_data.crack_flg is nonzero.
        if (shared_data.crack_flg != 0)
        {
            str += "a";
        }
        // With selEqu at 0, the version string is shown with a 150-wide tap key. Otherwise a build
        // string is shown with a 306-wide key. Both branches register KEY_DIR_11 over the text.
        if (app.selEqu == 0)
        {
            drawString_sub(app, ver_str + str, KEY_DIR_26, 610, 8);
            sys_key_req(KEY_DIR_11, KEY_DIR_16, 595, 150, KEY_DIR_MENU, 1, 2);		// アイコンタップ移行
        }

        else
        {
            drawString_sub(app, "Build:2016/06/01 16:08", KEY_DIR_26, 610, 8);
            sys_key_req(KEY_DIR_11, KEY_DIR_16, 595, 306, KEY_DIR_MENU, 1, 2);		// アイコンタップ移行
        }

        // Sub-menu 1 dims the screen with a half-alpha black layer and shows a two-answer
        // question. Option 2 uses table entry 8 and every other option uses entry 9. The cursor
        // argument (selAsk + 1) & 1 swaps the index, so selAsk 0 highlights answer 1.
        if (app.selSubMnu != 0)
        {
            if (app.selSubMnu == 1)
            {
                fillRectRGB(0, 0, 960, 640, 0x7f << 24, 0, 1);
                if (japan)
                {
                    if (app.selOpt == 2)
                    {
                        sel_window_draw(app, 8, 205, menu_sel_str_tbl[8], menu_sel_ans_str_tbl[8], 2, (app.selAsk + 1 & 1), KEY_DIR_1, 1);
                    }
                    else {
                        sel_window_draw(app, 8, 205, menu_sel_str_tbl[9], menu_sel_ans_str_tbl[9], 2, (app.selAsk + 1 & 1), KEY_DIR_1, 1);
                    }
                }
                else {
                    if (app.selOpt == 2)
                    {
                        sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[8], e_menu_sel_ans_str_tbl[8], 2, (app.selAsk + 1 & 1), KEY_DIR_1, 1);
                    }
                    else {
                        sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[9], e_menu_sel_ans_str_tbl[9], 2, (app.selAsk + 1 & 1), KEY_DIR_1, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Back action for the option page. If a confirmation sub-menu is open, only that sub-menu is
    /// closed. Otherwise the settings are saved and applied, a difficulty change is reported, and
    /// control goes back to the system menu with the cursor on selSys before kill_menu pops this
    /// page.
    /// </summary>
    private void menu_option_ret(GameLib app)
    {
        if (app.selSubMnu == 0)
        {
            data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);

            analytics_setting(app);
            analytics_option_change_chk_exec(app);
            vib_time_set(app, 99);
            txt_spd_chg(app);
            // scr_flg[140] keeps the last difficulty seen and is updated right after this check,
            // so each change is reported once. Only the low byte is sent.
            if (app.scr_flg[140] != app.sys_save[KEY_DIR_11]) // 難易度がかわったら
            {
                int quest_num = get_story_quest_num(app);
                analytics_gameLV_change(app, app.sys_save[KEY_DIR_11] & 0xff, quest_num, 1);  // 難易度変更
            }
            app.scr_flg[140] = app.sys_save[KEY_DIR_11];

            app.chrMakChk = true;
            app.selMnu = 8;
            sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
            app.sub_cock_draw_cancel_flg = 0;
            if (japan)
            {
                app.menu_title = "SYSTEM";
            }
            else {
                app.menu_title = "System";
            }
            // The shared work fields are reset here, so the next menu does not see stale values;
            // menu_option_draw, for one, checks selEqu.
            app.selGrp = 0;
            app.selOpt = 0;
            app.genCnt = 0;
            app.selEqu = 0;
            kill_menu();
        }
        else {
            app.selSubMnu = 0;
        }
    }

    // setting menu
    private void menu_setting_init(GameLib app)
    {
        // selAsk 0 focuses Confirm and selItm 0 starts in button mode. The pad offset is seeded
        // from the stored display offset. From the title, sub_menu_flg is raised in place of
        // pushing the ctrl/draw/ret trio with add_menu.
        app.selAsk = 0;
        app.genFlg = 0;
        app.selEqu = shared_data.key_disp_ofs[0].ofsX;
        app.genCnt = shared_data.key_disp_ofs[0].ofsY;
        app.selItm = 0;
        app.selUse = 0;
        if (japan)
        {
            app.menu_title = "位置設定";
        }
        else {
            app.menu_title = "Location Settings";
        }
        if (app.title_jump != 0)
        {
            app.sub_menu_flg = 1;
        }
        else {
            add_menu(menu_setting_ctrl, menu_setting_draw, menu_setting_ret);
        }
    }

    /// <summary>
    /// Per-frame input for the placement editor. Taps on the three buttons, dragging, directional
    /// moves and the select key all change the shared work fields. Nothing is stored until Confirm
    /// or the back action commits the result.
    /// </summary>
    private void menu_setting_ctrl(GameLib app)
    {
        int m = 0;
        int key_ofs_x = 44;
        int key_ofs_y = 340;
        int w, h2;
        int tframe, tframe2, get_snd2;
        // Input is handled only when no menu animation is running and the title menu is not
        // ending.
        if (app.menu_act_time == 0 && app.title_menu_end_flg == 0)
        {
            if (app.selGrp != 0 || app.title_jump != 0)
            {
                // Direct taps on the buttons come in as bits 14 to 16 while no move or select key
                // is held. A tap on a different button focuses it and plays a sound when
                // touch_mode is 0, or selects it at once in touch mode. A tap on the focused
                // button sets m, which then acts like the select key.
                if ((app.joyCnt & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0 && (app.joyTrg & ((1L << 14) | (1L << 15) | (1L << 16))) != 0)
                {
                    get_snd2 = get_sc_key_idx(app.joyTrg & ((1L << 14) | (1L << 15) | (1L << 16)));
                    if (get_snd2 != app.selAsk)
                    {
                        app.selAsk = get_snd2;
                        if (touch_mode == 0)
                        {
                            snd_req_sub(app, (KEY_DIR_7), 1);
                        }
                        else {
                            m = 1;
                        }
                    }
                    else {
                        m = 1;
                    }
                }
                //バーチャルパッド選択時はこっち
                if ((app.joy & _KEY_DIR_ANA_ALL2) != 0 || (app.selItm != 0 && (app.joy & DEF_KEY_MOVE) != 0))
                {
                    w = get_sys_image_size(2, 0);
                    h2 = get_sys_image_size(2, 1);
                    if (app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
                    {
                        w = w * KEY_ALL_WORK_IDX / 100;
                        h2 = h2 * KEY_ALL_WORK_IDX / 100;
                    }
                    if ((app.joy & _KEY_DIR_ANA_ALL2) != 0)
                    {
                        // A drag centres the pad on the touch point. For example, a touch at x 200
                        // with width 100 gives selEqu = 200 - 50 - 44 = 106.
                        app.selEqu = shared_data.analog_gage_x_w[1] - w / 2 - key_ofs_x;
                        app.genCnt = shared_data.analog_gage_y_w[1] - h2 / 2 - key_ofs_y - screen_ofy * 2;
                    }
                    else
                    {
                        // Bits 1 and 8 move the pad up and down, and bits 128 and 64 move it left
                        // and right. Each step is 10 + selUse and selUse is capped at 10, so
                        // holding a key speeds the move from 10 up to 20 pixels per frame. Two
                        // keys held in one frame each raise selUse.
                        if ((app.joy & 1L) != 0)
                        {
                            app.genCnt -= 10 + app.selUse;
                            app.selUse++;
                            if (app.selUse > 10)
                            {
                                app.selUse = 10;
                            }
                        }
                        if ((app.joy & 8L) != 0)
                        {
                            app.genCnt += 10 + app.selUse;
                            app.selUse++;
                            if (app.selUse > 10)
                            {
                                app.selUse = 10;
                            }
                        }
                        if ((app.joy & 128L) != 0)
                        {
                            app.selEqu -= 10 + app.selUse;
                            app.selUse++;
                            if (app.selUse > 10)
                            {
                                app.selUse = 10;
                            }
                        }
                        if ((app.joy & 64L) != 0)
                        {
                            app.selEqu += 10 + app.selUse;
                            app.selUse++;
                            if (app.selUse > 10)
                            {
                                app.selUse = 10;
                            }
                        }
                    }
                    //x軸の制御
                    if (key_ofs_x + app.selEqu < 30)
                    {
                        app.selEqu = 30 - key_ofs_x;
                    }
                    else if (key_ofs_x + app.selEqu + w > 480 - 10)
                    {
                        app.selEqu = (480 - 10) - key_ofs_x - w;
                    }
                    //y軸の制御
                    if (key_ofs_y + app.genCnt < 170)
                    {
                        app.genCnt = 170 - key_ofs_y;
                    }
                    else if (key_ofs_y + app.genCnt + h2 > (170 + 440))
                    {
                        app.genCnt = (170 + 440) - key_ofs_y - h2;
                    }
                }
                //操作パッド判定(開始)
                else if (app.selItm == 0 || m == 1)
                {
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || m == 1)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        // Confirm sets genFlg. From the title, the position is applied and saved
                        // right here. Otherwise menu_setting_ret commits it, because genFlg is now
                        // set and selItm is 0.
                        if (app.selAsk == 0)
                        {
                            app.genFlg = 1;
                            if (app.title_jump != 0)
                            {
                                app.genFlg = 0;
                                app.sub_menu_flg = 0;
                                app.selItm = 0;
                                app.selUse = 0;
                                key_pos_chg(app.selEqu, app.genCnt);
                                key_pos_save(app, app.selEqu, app.genCnt);
                            }
                            else {
                                app.selItm = 0;
                                app.selUse = 0;
                                menu_setting_ret(app);
                            }
                        }
                        else if (app.selAsk == 1)
                        {
                            // Redo sets the offset back to 0,0. In the enlarged mode, genCnt is
                            // set so that the scaled pad's bottom edge rests at y 610.
                            app.selEqu = 0;
                            app.genCnt = 0;
                            if (app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
                            {
                                app.genCnt = 170 + 440 - (340 + get_sys_image_size(2, 1) * KEY_ALL_WORK_IDX / 100);
                            }
                        }
                        //10刻み、100を超えたら10に
                        else {
                            // Each press raises the transparency value by 10, and past 100 it
                            // wraps to 10, so it never reaches 0. It is saved at once.
                            app.sys_save[KEY_DIR_30] += 10;
                            if (app.sys_save[KEY_DIR_30] > 100)
                            {
                                app.sys_save[KEY_DIR_30] = 10;
                            }
                            data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
                        }
                    }
                    else if ((app.joyCnt & 128L) != 0)
                    {
                        snd_req_sub(app, (KEY_DIR_7), 1);
                        app.selItm = 1;
                    }
                    else if ((app.joyCnt & (1L | 8L)) != 0)
                    {
                        snd_req_sub(app, (KEY_DIR_7), 1);
                        if ((app.joyCnt & 8L) != 0)
                        {
                            app.selAsk++;
                            if (app.selAsk > 2)
                            {
                                app.selAsk = 0;
                            }
                        }
                        else {
                            app.selAsk--;
                            if (app.selAsk < 0)
                            {
                                app.selAsk = 2;
                            }
                        }
                    }
                }
                //操作パッド移動中にボタンを離すとカウント初期化
                else if ((app.joy & DEF_KEY_MOVE) == 0)
                {
                    // Letting go of every direction resets the acceleration, so the next move
                    // starts again at 10.
                    app.selUse = 0;
                }
            }
        }
        // On the title path, an ending title menu clears the editor state and passes control to
        // menu_option_ctrl. Soft key 1 first leaves move mode; a second press goes back to Option
        // without saving.
        if (app.title_jump != 0 && app.menu_act_time == 0)
        {
            if (app.title_menu_end_flg != 0)
            {
                app.sub_menu_flg = 0;
                app.genFlg = 0;
                app.genCnt = 0;
                menu_option_ctrl(app);
            }
            //ソフトウェアボタン判定
            // change button
            else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
            {
                snd_req_sub(app, KEY_DIR_8, 1);
                if (app.selItm != 0)
                {
                    app.selItm = 0;
                }
                else {
                    app.genFlg = 0;
                    app.genCnt = 0;
                    app.selEqu = 0;
                    app.sub_menu_flg = 0;
                    if (japan)
                    {
                        app.menu_title = "オプション";
                    }
                    else {
                        app.menu_title = "Option";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the placement editor: the allowed box, the pad image at the working offset, the
    /// transparency button, the help text, and the Confirm and Redo buttons with their focus
    /// highlight.
    /// </summary>
    private void menu_setting_draw(GameLib app)
    {
        int x, y, idx, col, come;

        string[] menu_confirm_redo = new string[]{
            "決　定",
            "やりなおし",
        };

        string[] e_menu_confirm_redo = new string[]{
            "Confirm",
            "Redo",
        };

        window_draw(app, 6, 8, 948, 74, 4, 1, 100);
        // The box drawn here matches the clamp range in menu_setting_ctrl, moved left by
        // disp_size_ofs and down by screen_ofy.
        fillRectRGB(30 - disp_size_ofs, 170 + screen_ofy, 440, 440, -855694593, 0, 1);

        // Uses the same base offsets of 44 and 340 as key_ofs_x and key_ofs_y in the control code,
        // so the drawn pad matches the clamped position.
        x = 44 + app.selEqu - disp_size_ofs;
        y = (int)(340 + app.genCnt + screen_ofy);

        //ボタン画像の表示倍率
        come = 100;
        // The scale is 120 percent under the same save condition that enlarges the hit size in the
        // control code.
        if (app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
        {
            come = come * 120 / 100;
        }

        // The pad image is drawn with the transparency setting sys_save[KEY_DIR_30] as its
        // percentage argument, so changes show at once.
        SprReqSub(shared_data.sys_tex_font[2], x, y, -1, -1, -1, -1, 0, 0, come, come, 0, -1, 0, app.sys_save[KEY_DIR_30], 100);
        // The whole box is registered as KEY_DIR_ANA_ALL2, the key the control code reads as a
        // drag.
        sys_key_req(KEY_DIR_ANA_ALL2, 30 - disp_size_ofs, 170 + screen_ofy, 440, 440, 1, 2);
        __setColor(app, (0xffffff));
        setShadowColor(app, (0));
        if (japan)
        {
            drawString_sub(app, "操作パッド、ボタンの透明度設定", 480 + 230, 128, 9);
        }
        else {
            drawString_sub(app, "Gamepad transparency", 480 + 230, 128, 9);
        }

        col = (1 << 4);
        idx = 0;
        __setColor(app, (0xffffff));
        // The highlight shows only when a button has focus, sys_save[KEY_DIR_17] is nonzero and
        // pad-move mode is off.
        if (app.selAsk == 2 && app.sys_save[KEY_DIR_17] != 0 && app.selItm == 0)
        {
            col |= (1 << 14);
            __setColor(app, (0xffff00));
            idx = 4;
        }
        if (japan)
        {
            draw_win_cur_area(app, 614, 163, 208, 70, col, idx, 100, _KEY_DIR_DOWN_R);
            drawString_sub(app, "" + get_str_large_num(app, app.sys_save[KEY_DIR_30], 1) + "%", 614 + 104, 163 + 23, 9);
            __setColor(app, (0xffffff));
            drawString_sub(app, "画面左下の操作パッドをお好みの位置へタップ、もしくはドラッグしてください。", 480, KEY_DIR_2, 9);
            drawString_sub(app, "左の四角いエリア内であればどこでも自由に配置できます。", 480, KEY_DIR_MENU, 9);
        }
        else {
            draw_win_cur_area(app, 614, 163, 208, 70, col, idx, 100, _KEY_DIR_DOWN_R);
            drawString_sub(app, "" + get_str_large_num(app, app.sys_save[KEY_DIR_30], 1) + "%", 614 + 104, 163 + 23, 9);
            __setColor(app, (0xffffff));
            drawString_sub(app, "This can be adjusted as needed by simply tapping or dragging", 480, KEY_DIR_2, 9);
            drawString_sub(app, "anywhere in the specified area on the left.", 480, KEY_DIR_MENU, 9);
        }

        // Draws the Confirm and Redo buttons 110 apart; the last argument, 14 + i, gives each
        // button its own id.
        for (int i = 0; i < 2; i++)
        {
            x = 580 - 16;
            y = 327 + 16 + i * 110;
            col = (1 << 3);
            idx = 0;
            __setColor(app, (0xffffff));
            if (i == app.selAsk && app.sys_save[KEY_DIR_17] != 0 && app.selItm == 0)
            {
                col |= (1 << 14);
                __setColor(app, (0xffff00));
                idx = 4;
            }
            draw_win_cur_area(app, x, y, 310, 70, col, idx, 100, 14 + i);
            if (japan)
            {
                drawString_sub(app, menu_confirm_redo[i], x + 155, y + 23, 9);
            }
            else {
                drawString_sub(app, e_menu_confirm_redo[i], x + 155, y + 23, 9);
            }
        }
    }

    /// <summary>
    /// Back action for the editor. It first leaves pad-move mode. Otherwise it stores the position
    /// only if Confirm set genFlg, resets the work fields, and pops the menu back to Option.
    /// </summary>
    private void menu_setting_ret(GameLib app)
    {
        if (app.selItm != 0)
        {
            app.selItm = 0;
        }
        else {
            if (app.genFlg != 0)
            {
                key_pos_chg(app.selEqu, app.genCnt);
                key_pos_save(app, app.selEqu, app.genCnt);
            }
            if (japan)
            {
                app.menu_title = "オプション";
            }
            else {
                app.menu_title = "Option";
            }
            app.genFlg = 0;
            app.genCnt = 0;
            app.selEqu = 0;
            kill_menu();
        }
    }
    // help menu
    private void menu_help_init(GameLib app)
    {
        // Puts the help screen at its first topic and page and asks for resources to be unloaded.
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.help_idx = (sbyte)(app.help_sub_idx = 0);
        app.help_idx_sta = 0;
        app.selGrp = 3;
        GSYS.res_unload_req_flg = 1;
        // From inside the game, the help menu is pushed and sub_cock_draw_cancel_flg is raised.
        // From the title, the soft key state and game phase are changed instead.
        if (app.title_jump == 0)
        {
            add_menu(menu_help_ctrl, menu_help_draw, menu_help_ret);
            app.sub_cock_draw_cancel_flg = 1;
        }
        else {
            app.sftKeyChg2 = KEY_DIR_17;
            app.gamPha = KEY_DIR_4;
        }
        // The selection cursor starts at help_sub_idx, which was set to 0 just above.
        // help_idx_ana_y at -1 and a zero speed mean no analog scroll is in progress.
        sel_ctrl_sub_init(app, 2, app.help_sub_idx, 10, 2, 1);
        app.sys_menu_pha = 0;
        app.help_idx_ana_y = -1;
        app.help_idx_ana_spd = 0;
        app.genCnt = 0;
        if (japan)
        {
            app.menu_title = "ヘルプ";
        }
        else {
            app.menu_title = "Help";
        }
    }
}
