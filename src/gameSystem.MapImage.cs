/*
 * Loads the fonts and images a map needs in staged calls, turns a map's packed data (chip table,
 * walk attributes, heights, scroll-stop rectangles, warp points) into tables on the GameLib
 * instance, draws map tiles from the loaded sheets, moves the camera and runs a controller
 * settings screen. map_img_set is called repeatedly, with map_img_set_cnt choosing the stage; its
 * map stage runs gctrl_map_png_set, which builds chgWlk. gctrl_map_ptn_tbl_get reads chgWlk to
 * translate raw chips, so it relies on that table being built first. gctrl_map_stop_get fills the
 * stop rectangles, gctrl_map_stop_set turns one of them into the scroll bounds, and both scroll
 * methods clamp the camera to those bounds.
 */
using System;

public partial class gameSystem {

    // 地形テクスチャセット２
    public int map_img_set (GameLib app) {
        // Returns 1 when the stage named by map_img_set_cnt ran and 0 when the count matched no
        // stage; a zero result is forced to 1 on the tenth zero in a row.
        int i;
        int ret = 0;

        // Font stage: loads two font resources and stores their material textures in tex_tbl slots
        // 198 and 199, so the glyph atlases can be drawn like any other texture.
        if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_FONT) {
            for (i = 0; i<2; i++) {
                tex_font_res[i] = (UnityEngine.Font)UnityEngine.Resources.Load("font/ume-tgc5_" + i);
                tex_tbl[198 + i] = (UnityEngine.Texture2D)tex_font_res[i].material.mainTexture;
            }
            ret = 1;

        } else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_JYOU) {
            // Fixed-image stage: the first three sheets come with the pattern tables sys00_ptn,
            // sys01_ptn and sys02_ptn at bases 0, 400 and 410; the last two pass null and -1 in
            // those positions.
            image_ptn_set_name_png(app, "set", KEY_DIR_ANA_ALL3, sys00_ptn, 0, 6, KEY_ALL_WORK_IDX);
            image_ptn_set_name_png(app, "set", KEY_DIR_30, sys01_ptn, 400, 5, KEY_ALL_WORK_IDX);
            image_ptn_set_name_png(app, "set", KEY_DIR_31, sys02_ptn, 410, KEY_DIR_4, KEY_ALL_WORK_IDX);
            image_ptn_set_name_png(app, "set", KEY_DIR_24, null, -1, 9, KEY_ALL_WORK_IDX);
            image_ptn_set_name_png(app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);

            // The extra app_image_load runs only in phase KEY_DIR_SC_DN.
            if (app.gamPha == KEY_DIR_SC_DN) {
                app_image_load();
            }
            menu_bup_img_set(app);
            ret = 1;

        } else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU) {
            // Map stage: loads only in phases KEY_DIR_SC_DN and KEY_DIR_27, but returns 1 in every
            // phase. scr_hensu[299] is passed on as the map number and scr_hensu[300] as the
            // player number. Map numbers at or below zero select font set KEY_DIR_18, and
            // gctrl_map_png_set treats the same range as a looping map.
            if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_27) {
                map_chr_img_set(app, app.scr_hensu[299]);
                if (app.scr_hensu[299] <= 0) {
                    char_font_set(app, KEY_DIR_18);
                } else {
                    char_font_set(app, USER_KEY_BUTTON_MAX);
                }
                gctrl_map_png_set(app, app.scr_hensu[299], app.scr_hensu[300]);
                if (app.gamPha == KEY_DIR_27) {
                    // In phase KEY_DIR_27 a further sheet is loaded, chosen through
                    // world_map_img_tbl indexed by the current world.
                    image_ptn_set_name_png(app, "set", 1, null, -1, world_map_img_tbl[get_now_world(app)], KEY_ALL_WORK_IDX);
                }
            }
            ret = 1;
        }
        // Collecting twice around WaitForPendingFinalizers also reclaims objects released by
        // finalizers. UnloadUnusedAssets then frees Unity assets that are no longer referenced
        // once textures have been replaced. This runs on every call, including one that matched no
        // stage.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        UnityEngine.Resources.UnloadUnusedAssets();

        // reset_cnt counts zero results in a row. Nine zeros come back as 0, the tenth becomes 1
        // and the counter restarts. Any successful stage clears the counter.
        if (ret == 0) {
            app.reset_cnt++;
            if (app.reset_cnt >= 10) {
                app.reset_cnt = 0;
                ret = 1;
            }
        } else {
            app.reset_cnt = 0;
        }
        return ret;
    }

    private int check_free_size(GameLib app, int size) {
        return 1;
    }

    private void clip_display(GameLib app, int x, int y, int wh, int ht) {
        return;
    }

    private void reset_clip_display(GameLib app) {
        return;
    }

    private int file_free_size(GameLib app) {
        return 1;
    }

    private void _paint_err(GameLib app) {
        return;
    }

    // ｉＣａｄｅ操作設定 初期化
    private void icade_config_init(GameLib app) {
        // Setting _selNum to -1 tells icade_config_ctrl that its next frame is the first one, so
        // it rebuilds the cursor from the saved settings.
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.selOption = 0;
        shared_data._selNum = -1;
        icade_active = true;
    }

    // ｉＣａｄｅ操作設定 コントロール
    private void icade_config_ctrl(GameLib app) {
        // Runs once per frame: draws the title and window, reconciles the cursor with the saved
        // values, draws each row, registers touch regions and handles leaving the screen. mode is
        // 1 on the first frame, 2 when the cursor moved, and 0 otherwise.
        shared_data.key_spr_not_draw = 0;

        __setColor(app, 16777215);
        if (japan) {
            drawString_sub(app, "iCade 設定", screen_width / 2, KEY_DIR_10, 1);
        } else {
            drawString_sub(app, "iCade Setting", screen_width / 2, KEY_DIR_10, 1);
        }

        int i, tmp;

        int x = 176;
        int y = 80;
        int win_w = 608;
        int win_h = 240;
        window_draw3(app, x, y, win_w, win_h, 8);

        if (shared_data.menu_select_flg != 0) {
            shared_data.menu_select_flg = 0;
        }

        int j, mode = 0, xx, yy, yy2, xx3, ofsY;
        // First frame: the cursor starts from selOption and is placed before the rows are read.
        if (shared_data._selNum == -1) {
            shared_data._selNum = app.selOption;
            mode = 1;
            check_dem_key_csr_pos_set(shared_data._selNum, -1);
        }
        // Otherwise icade_opt_chk may move _selNum. A difference from the previous selOption
        // counts as a move, which plays a sound and switches to mode 2.
        if (mode == 0) {
            icade_opt_chk(icade_opt_idx_cnt, icade_opt_syssave_idx, icade_opt_typ_tbl);
            if (app.selOption != shared_data._selNum) {
                mode = 2;
                snd_req_sub(app, KEY_DIR_7, 1);
            }
        }
        app.selOption = shared_data._selNum;

        // 選択されている設定位置を求める
        int plyNumSet = 101;
        // Turns the flat index into a row (selOptIdx), that row's sys_save offset from 101
        // (selOpt) and the choice inside the row (selOptNum).
        selOpt_selOptNum_set(app, app.selOption, plyNumSet, icade_opt_idx_cnt, icade_opt_syssave_idx);

        if (mode != 0) {
            int plyOptTyp;
            plyOptTyp = icade_opt_typ_tbl[app.selOptIdx];

            // On the first frame of a type-0 row, the stored value is added to selOption so the
            // cursor lands on the stored choice. Example: the row's sys_save entry holds 1 and
            // selOption is 0, so selOption becomes 1. The position is then recomputed from that
            // index.
            if (mode == 1) {
                switch (plyOptTyp) {
                    case 0:
                        app.selOption += app.sys_save[plyNumSet + app.selOpt];
                        break;
                    case 1:
                        break;
                }
                shared_data._selNum = app.selOption;
                selOpt_selOptNum_set(app, app.selOption, plyNumSet, icade_opt_idx_cnt, icade_opt_syssave_idx);
            } else {
                // After a move on a type-0 row, the choice index is written into sys_save and
                // data_idx_save runs straight away, so every cursor move changes the stored
                // setting. Type-1 rows are not changed here.
                switch (plyOptTyp) {
                    case 0:
                        app.sys_save[plyNumSet + app.selOpt] = (sbyte)app.selOptNum;
                        break;
                    case 1:
                        break;
                }
                data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
            }
            check_dem_key_csr_pos_set(shared_data._selNum, -1);
        }

        // Three rows are drawn, 60 pixels apart, starting at y 112. spr_idx numbers the cells
        // across all rows in the same row-then-choice order that selOpt_selOptNum_set counts.
        int spr_idx = 0, spr_col_fnt = 0, col;
        xx = 208;
        yy = 112;
        ofsY = 60;
        for (i = 0; i < 3; i++) {
            // tmp starts as the row's raw saved value. Type-1 rows use it to pick a key name, and
            // the type-0 branch overwrites it.
            tmp = app.sys_save[(int)icade_opt_syssave_idx[i]];
            col = 16580352;
            __setColor(app, col);
            if (japan) {
                drawString(icade_opt_str[i], xx, yy, -1, 1);
            } else {
                drawString(eng_icade_opt_str[i], xx, yy, -1, 1);
            }

            for (j = 0; j < icade_opt_idx_cnt[i]; j++) {
                yy2 = 100;
                switch (icade_opt_typ_tbl[i]) {
                    case 0: // ○,×
                        // Each choice box is 100 by 60, starts 300 pixels right of the label and
                        // sits 128 pixels after the previous box. Text is centred at xx3.
                        x = xx + 300 + 128 * j;
                        y = yy - KEY_DIR_2;
                        win_w = 100;
                        win_h = 60;
                        xx3 = x + win_w / 2;
                        spr_col_fnt = 11;
                        col = 16777215;
                        __setColor(app, col);
                        // The cell under the cursor takes its colour from icade_fnt_col_get, which
                        // overrides the plain colour set just above.
                        if (check_dim_key_csr_x == j && check_dim_key_csr_y == i) {
                            yy2 = icade_col_par_get();
                            col = icade_fnt_col_get();
                            __setColor(app, col);
                        }
                        tmp = 0;
                        // j 0 is OFF and any other j is ON. The choice that does not match the
                        // stored value (OFF when the value is nonzero, ON when it is zero) is
                        // redrawn in the alternate colour 8421504.
                        if (j == 0) {
                            // OFF
                            if (app.sys_save[(int)icade_opt_syssave_idx[i]] != 0) {
                                tmp = 1;
                                col = 8421504;
                                __setColor(app, col);
                            }
                            drawString_sub(app, "OFF", xx3, yy, 1);
                        } else {
                            if (app.sys_save[(int)icade_opt_syssave_idx[i]] == 0) {
                                tmp = 1;
                                col = 8421504;
                                __setColor(app, col);
                            }
                            drawString_sub(app, "ON", xx3, yy, 1);
                        }
                        break;
                    case 1: // 割当てキー情報取得
                        x = xx + 300;
                        y = yy - KEY_DIR_2;
                        win_w = 228;
                        win_h = 60;
                        xx3 = x + win_w / 2;
                        spr_col_fnt = KEY_DIR_SC_UP;
                        col = 16777215;
                        __setColor(app, col);
                        if (check_dim_key_csr_x == j && check_dim_key_csr_y == i) {
                            col = icade_fnt_col_get();
                            __setColor(app, col);
                        }
                        // Only saved values from 4 to 11 have a label; entries start at tmp - 4,
                        // so value 4 shows entry 0. Other values draw no text, but the box is
                        // still registered.
                        if (tmp >= 4 && tmp <= 11) {
                            if (japan) {
                                drawString_sub(app, icade_opt_btn_str[tmp - 4], xx3, yy, 1);
                            } else {
                                drawString_sub(app, eng_icade_opt_btn_str[tmp - 4], xx3, yy, 1);
                            }
                        }
                        break;
                }
                // Registers the cell as sprite key region 14 + spr_idx with the box's position and
                // size, so each cell can be hit in the same order as the selection index.
                sys_key_req_num_tag(spr_idx, spr_col_fnt);
                sys_key_req(14 + spr_idx, x, y, win_w, win_h, 1, 1);
                spr_idx++;
            }

            yy += ofsY; // カーソルスペース
        }
        // 「もどる」作成
        menu_ckpt_item_draw(app, 0, 8, KEY_DIR_4, 2, 0, 8);

        // 特定ボタンを押して選択画面へ
        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
            // Soft key 1 plays a sound, resets the selection and switches to phase KEY_DIR_3.
            // icade_active is then taken from sys_save[101].
            snd_req_sub(app, KEY_DIR_8, 1);
            app.selOpt = app.selOption = 0;
            app.gamPha = KEY_DIR_3;

            if (app.sys_save[101] != 0) {
                icade_active = true;
            } else {
                icade_active = false;
            }
        }
    }

    // 選択位置から設定項目と値を求める
    private void selOpt_selOptNum_set(GameLib app, int selOption, int bseidx, sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl) {
        // 選択されている設定位置を求める
        int i, tmp, cnt = 0;
        // Subtracts each row's choice count until selOption falls inside a row. Example: counts
        // {2,2,1} and selOption 3 skip row 0 (ans becomes 2), stop at row 1, and give selOptIdx 1
        // and selOptNum 1. The loop has no other end, so selOption must be below the total of all
        // counts.
        int ans = 0;
        for (i = 0; ; i++) {
            cnt = idx_cnt_tbl[i];
            if (selOption < ans + cnt) {
                break;
            }
            ans += cnt;
        }
        tmp = syssave_idx_tbl[i];
        app.selOptIdx = i;
        app.selOpt = tmp - bseidx;
        app.selOptNum = selOption - ans;
    }

    private bool isCracked() {
        return false;
    }

    private void drawImageMap(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        if (idx < 0) {
            return;
        }
        // Culls tiles that are fully off screen. Only the left, top and bottom limits are tested,
        // with y compared against scr_right. When zoom is not 1 or zoom_normal_flg is set, each
        // limit is widened by half a screen.
        int scr_left = -screen_ofx;
        int scr_top = -screen_ofy;
        int scr_right = app.scr_put_dot_size_y;
        if (layer_zoom[1] != 1 || zoom_normal_flg != 0) {
            scr_left = -screen_ofx - screen_width / 2;
            scr_top = -screen_ofy - screen_height / 2;
            scr_right = app.scr_put_dot_size_y + screen_height / 2;
        }
        if (x + szx < scr_left || y + szy < scr_top || y >= scr_right) {
            return;
        }
        int rsr, tmp;
        int w = 0;
        int h = 0;
        int wwork = app.map_haba;
        tmp = idx;
        rsr = KEY_DIR_ANA_ALL;
        // Tiles sit map_haba to a row in 60-pixel cells. Example: with map_haba 8, idx 19 is
        // column 3, row 2, giving a source of (180,120) plus ofsx/ofsy.
        w += tmp % wwork * 60;
        h += tmp / wwork * 60;
        // Draws nothing when the sheet slot is -1. Otherwise the low 15 bits of the slot value are
        // the texture number, and bit 32768 is added when it is passed to spr_req_font_set.
        if (shared_data.all_img[rsr] != -1) {
            shared_data.map_write_texture = shared_data.all_img[rsr] & 32767;
            spr_req_font_set(shared_data.map_write_texture | 32768);
            drawAtPointMapBuff_Write(shared_data.map_write_texture, x, y, w + ofsx, h + ofsy, szx, szy, 1);
        }
    }

    /// <summary>
    /// Mini-map variant: same source lookup, culls without zoom widening and without a -1 check,
    /// and writes at szx / mini_map_zoom. Example: 60 / 4 = 15 pixels. mini_map_zoom must therefore
    /// be nonzero.
    /// </summary>
    private void drawImageMapSml(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        if (idx < 0) {
            return;
        }

        // 画面外に完全に外れたものは描画しない
        if (x + szx < -screen_ofx) {
            return;
        }
        if (y + szy < -screen_ofy) {
            return;
        }
        if (y >= app.scr_put_dot_size_y) {
            return;
        }

        int i, j, k, l, m;
        int tmp = idx;
        i = j = 0;
        k = app.map_haba;
        int rsr = KEY_DIR_ANA_ALL;
        l = i + tmp % k * 60;
        m = j + tmp / k * 60;
        shared_data.map_write_texture = shared_data.all_img[rsr] & 32767;
        spr_req_font_set(shared_data.map_write_texture | 32768);
        drawAtPointMapBuff_WriteScale(shared_data.map_write_texture, x, y, l + ofsx, m + ofsy, szx, szy, szx / app.mini_map_zoom, szy / app.mini_map_zoom, 1);
    }

    /// <summary>
    /// Same culling and cell arithmetic as drawImageMap, but reads from the KEY_DIR_ANA_ALL2 sheet
    /// and draws through SprReq.
    /// </summary>
    private void drawImageMapUP(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        if (idx < 0) {
            return;
        }

        int scr_left = -screen_ofx;
        int scr_top = -screen_ofy;
        int scr_right = app.scr_put_dot_size_y;
        if (layer_zoom[1] != 1 || zoom_normal_flg != 0) {
            scr_left = -screen_ofx - screen_width / 2;
            scr_top = -screen_ofy - screen_height / 2;
            scr_right = app.scr_put_dot_size_y + screen_height / 2;
        }
        if (x + szx < scr_left || y + szy < scr_top || y >= scr_right) {
            return;
        }
        int rsr, tmp;
        int w = 0;
        int h = 0;
        int wwork = app.map_haba;
        tmp = idx;
        rsr = KEY_DIR_ANA_ALL2;
        w += tmp % wwork * 60;
        h += tmp / wwork * 60;
        SprReq(shared_data.all_img[rsr], x, y, w + ofsx, h + ofsy, szx, szy, 0, 0, 100, 100, 0, y, 0);
    }

    private void draw_ptn_zoom(GameLib app, int ptn, int x, int y, int zoom) {
        draw_ptn_sub(app, ptn, x, y, (int)app.all_idx[ptn], zoom);
    }

    private void draw_ptn_sub(GameLib app, int ptn, int x, int y, int img, int zoom) {
        if (shared_data.all_img[img] != -1) {
            // all_ptn holds four values per pattern, and each is divided by zoom / 100. Example:
            // zoom 200 halves a 40-wide rectangle to 20. zoom must be at least 100, because a
            // smaller value makes z zero and the division throws.
            int i = ptn * 4;
            int a, b, c, d;
            int z = zoom / 100;
            a = app.all_ptn[i + 0] / z;
            b = app.all_ptn[i + 1] / z;
            c = app.all_ptn[i + 2] / z;
            d = app.all_ptn[i + 3] / z;
            SprReq(shared_data.all_img[img], x, y, a, b, c, d, 0, 0, zoom, zoom, 0, -1, 0);
        }
    }

    // キャラクタパターン幅(ピクセル)取得
    private int get_chr_ptn_width(GameLib app, int pat) {
        // chr_ptn holds four bytes per pattern: byte 2 is the width and byte 3 the height, each
        // read unsigned and doubled. A stored 30 gives 60 pixels.
        int i = pat * 4;
        int ret = (chr_ptn[i + 2] & 0xff) * 2;
        return ret;
    }

    // キャラクタパターン高さ(ピクセル)取得
    private int get_chr_ptn_height(GameLib app, int pat) {
        int i = pat * 4;
        int ret = (chr_ptn[i + 3] & 0xff) * 2;
        return ret;
    }

    // マップ 表示 インデックス取得
    private int gctrl_map_idx_get(GameLib app, int map_no, int pla_no) {
        // Records are stored per map and per player. The index is the sum of the player counts of
        // all earlier maps (at most KEY_DIR_27 of them) plus pla_no. Example: counts {2,3,1}, map
        // 2, player 1 gives 2 + 3 + 1 = 6.
        int i;
        int ret = 0;

        for (i = 0; i < map_no && i < KEY_DIR_27; i++) {
            ret += map_pla_cnt_tbl[i];
        }
        // プレイヤー番号
        ret += pla_no;

        return ret;
    }

    // マップ  停止ブロック取得
    private void gctrl_map_stop_get(GameLib app, int map_no, int pla_no) {
        // Reads record kind 3: byte 0 is the rectangle count, followed by four 2-byte values per
        // rectangle. gctrl_map_stop_set uses them as left, top, right and bottom, and each is
        // multiplied by 60 to turn cells into pixels.
        int i, j, idx;

        // インデックスを読み出す
        idx = map_data_read(app, 3, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);

        app.map_stop_no = (sbyte)pla_no;
        app.scr_stop_cnt = 0;
        if (idx > 0) {
            app.scr_stop_cnt = app.any_buff[0];

            // 限界値チェック
            if (app.scr_stop_cnt <= KEY_DIR_ANA_ALL) {
                int idx2 = 1;

                for (i = 0; i < app.scr_stop_cnt; ++i)
                    for (j = 0; j < 4; ++j) {
                        app.scr_stop[i][j] = (short)bdat_get(app, app.any_buff, idx2, 2);

                        app.scr_stop[i][j] *= 60;
                        idx2 += 2;
                    }
            }
        }

        // -1 marks that no rectangle has been chosen yet; the two stop_set methods assign it.
        app.scr_stop_idx = -1;
    }

    // マップ 停止ブロック設定
    private void gctrl_map_stop_set_sub(GameLib app, short x, short y) {
        // Finds the first rectangle containing the point, inclusive on the left and top and
        // exclusive on the right and bottom. Scroll bounds are left untouched. When nothing
        // matches the index stays 0, the same value as a hit on the first rectangle.
        short i;
        app.scr_stop_idx = 0;
        for (i = 0; i < app.scr_stop_cnt; ++i)
            if (x >= app.scr_stop[i][0] && x < app.scr_stop[i][2] && y >= app.scr_stop[i][1] && y < app.scr_stop[i][3]) {
                app.scr_stop_idx = i;
                return;
            }
    }

    private void gctrl_map_stop_set(GameLib app, short x, short y) {
        short i;
        // Like gctrl_map_stop_set_sub, but also copies the matched rectangle into the scroll
        // bounds. With no match the bounds become the whole map, for example 40 by 30 cells gives
        // 0..2400 and 0..1800.
        app.scr_stop_idx = 0;
        for (i = 0; i < app.scr_stop_cnt; ++i)
            if (x >= app.scr_stop[i][0] && x < app.scr_stop[i][2] && y >= app.scr_stop[i][1] && y < app.scr_stop[i][3]) {
                app.scr_stop_idx = i;
                app.scr_min_x = app.scr_stop[i][0];
                app.scr_min_y = app.scr_stop[i][1];
                app.scr_max_x = app.scr_stop[i][2];
                app.scr_max_y = app.scr_stop[i][3];
                break;
            }

        if (i >= app.scr_stop_cnt) {
            app.scr_min_x = app.scr_min_y = 0;
            app.scr_max_x = app.map_size_x * 60;
            app.scr_max_y = app.map_size_y * 60;
        }
    }

    // マップ ワープポイント取得
    private void gctrl_map_worp_get(GameLib app, int map_no, int pla_no) {
        int i, j, idx;

        // インデックスを読み出す
        idx = map_data_read(app, 4, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);

        // Reads record kind 4: byte 0 is the warp count, and each warp is 11 bytes.
        // worp_data_get_tbl maps each byte position to a map_worp field, and a negative entry
        // skips that byte. Warps are read only when the count is at most 102.
        app.map_worp_make_flg = 0;
        app.map_worp_cnt = 0;
        if (idx > 0) {
            app.map_worp_cnt = app.any_buff[0];

            // 限界値チェック
            if (app.map_worp_cnt <= 102) {
                int idx2 = 1;
                for (i = 0; i < app.map_worp_cnt; ++i) {
                    for (j = 0; j < 11; ++j) {
                        int tmp = worp_data_get_tbl[j];
                        if (tmp >= 0) {
                            app.map_worp[i][tmp] = app.any_buff[idx2];
                        }
                        ++idx2;
                    }
                }
            }
        }
    }

    // マップ 高さデータ取得
    private void gctrl_map_height_get(GameLib app, int map_no, int pla_no) {
        int i, j, err;
        int size_x = 0;
        int size_y = 0;

        err = 0;
        int try_cnt = 0; // リトライ回数
        // Record kind 6 is retried while the read returns zero, up to KEY_DIR_ANA_ALL attempts. If
        // every attempt fails, the sizes stay 0 and no heights are written.
        while (err == 0 && try_cnt < KEY_DIR_ANA_ALL) {
            // インデックスを読み出す
            err = map_data_read(app, 6, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (err > 0) {
                size_x = app.any_buff[0] & 255;
                size_y = app.any_buff[1] & 255;
            } else {
                try_cnt++;
            }
        }

        int tmp = 0;
        int idx2 = 2;
        int bit = 0;
        int plus;
        // Two 4-bit heights are packed per byte, high nibble first. The nibble counter continues
        // across rows, so with an odd width one byte covers the end of one row and the start of
        // the next. A height of 0 is stored as 14.
        for (j = 0; j < size_y; ++j) {
            for (i = 0; i < size_x; ++i) {
                // 1バイトに2つ分格納されているので、1データごとに1読み飛ばす
                if ((bit & 1) == 0) {
                    tmp = (app.any_buff[idx2++] & 255);
                    plus = (tmp >> 4);
                } else {
                    plus = (tmp & KEY_DIR_1);
                }

                // 後処理
                ++bit;
                if (plus == 0) {
                    plus = 14;
                }
                app.map_dat_height[i][j] = (sbyte)plus;
            }
        }
    }

    // マップ 表示 チップテーブルパターン取得
    private void gctrl_map_ptn_tbl_get(GameLib app, int map_no, int pla_no) {
        int i, j, err;

        err = 0;
        int try_cnt = 0; // リトライ回数
        // Record kind 0, retried as for heights. Width is byte 0 and height is byte 2; chip data
        // starts at byte 4.
        while (err == 0 && try_cnt < KEY_DIR_ANA_ALL) {
            // インデックスを読み出す
            err = map_data_read(app, 0, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (err > 0) {
                app.map_size_x = (short)(app.any_buff[0] & 255);
                app.map_size_y = (short)(app.any_buff[2] & 255);

            } else {
                try_cnt++;
            }
        }

        int dat = 4;
        for (j = 0; j < app.map_size_y; ++j) {
            // Each chip is a little-endian 16-bit value; bytes 0x05 then 0x01 give 261.
            // map_data_put keeps the raw chip. map_data gets it translated through chgWlk, and
            // 65535 is sent to entry 599.
            for (i = 0; i < app.map_size_x; ++i) {
                // 上書きを考慮しない歩行属性データ
                app.map_data_put[i][j] = ((app.any_buff[dat + 1] & 255) << 8) | (app.any_buff[dat + 0] & 255);

                // 上書きを考慮した歩行属性データ
                if (app.map_data_put[i][j] == 65535) {
                    app.map_data[i][j] = app.chgWlk[599];
                } else {
                    app.map_data[i][j] = app.chgWlk[app.map_data_put[i][j]];
                }
                dat += 2;
            }
        }
    }

    // マップ ファイルテーブル インデックス取得
    private int map_file_tbl_idx_get(GameLib app, int map_no, int pla_no) {
        int i, tmp;

        // マップ番号とプレイヤー番号から変換テーブルを検索し、該当がなければマップ番号を使う
        int ret = map_no;
        // The lookup key packs the player number into the low two bits, so map 5 with player 2
        // gives 22. pla_no must be 0 to 3 to avoid colliding with the map bits. The table ends at
        // a -1 key, and with no match the map number itself is used.
        tmp = (map_no << 2) | pla_no;

        for (i = 0; map_file_chg_tbl[i][0] != -1; ++i) {
            if (tmp == map_file_chg_tbl[i][0]) {
                ret = map_file_chg_tbl[i][1];
                break;
            }
        }
        return ret;
    }

    // マップ 表示 作成
    private void gctrl_map_png_set(GameLib app, int map_no, int pla_no) {
        GSYS.route_ctrl_init(1);
        game_q_save_wait = 3L;

        // Map numbers at or below zero make the map loop; gctrl_scroll_map then wraps the player
        // instead of clamping the camera.
        app.scr_loop_flg = 0;
        if (map_no <= 0) {
            app.scr_loop_flg = 1;
        }

        // sys_flag_3gs is cleared while loading and restored at the end, and sys_spc_col_flg is
        // held at 2 until then.
        int flag_3gs = shared_data.sys_flag_3gs;
        shared_data.sys_flag_3gs = 0;
        shared_data.sys_spc_col_flg = 2;
        kumo_stop = 0;
        mini_map_wait = 0;

        // The order in which walk-attribute kinds are given pattern numbers, ending at -1. Earlier
        // kinds get lower numbers.
        int[] wlk_jyunban = new int[]{
            KEY_DIR_9, 0, 2, KEY_DIR_7, 3, 4, 5, 6, 7, 1, KEY_DIR_6, KEY_DIR_8, 8, 9, 10, 11,
            KEY_DIR_SC_UP, KEY_DIR_SC_DN, 14, KEY_DIR_1, KEY_DIR_2, KEY_DIR_3, KEY_DIR_4, KEY_DIR_5, -1
        };

        int j;
        int file_a = map_file_tbl_idx_get(app, map_no, pla_no);
        int file_t = 0;
        int result = 0;
        int work = 0;
        sbyte[] wrk = null;


        app.map_png_num = (sbyte)file_a;

        // Free Image
        Iimage_free(KEY_DIR_ANA_ALL);

        // Column 0 of map_atr_file_table names the attribute file. Its bytes from offset 123
        // become the raw kind of each chip, one byte each, for up to 600 chips or the file's
        // length. If the file is missing, every chgWlk entry stays -1.
        result = file_cash_set(map_atr_file_table[file_a][0]);
        if (result != -1) {
            work = file_cash_size_get(result);
            wrk = file_cash_buff_get(result);
        }

        // 最初に変換テーブルを用意
        app.chgWlkCnt = 0;
        int i;
        for (i = 0; i < 600; ++i) {
            app.atrWlk[i] = 0;
            app.atrWlkCnt[i] = 0;
            app.chgWlk[i] = -1;
            if (result != -1 && i < work - 123) {
                app.chgWlk[app.chgWlkCnt] = (short)(wrk[i + 123] & 255);
                app.chgWlkCnt++;
            }
        }

        int pat = 0;

        // For each kind in order, every chip whose raw value is the kind or kind + KEY_DIR_20 gets
        // the next pattern number. Bit 32768 is ORed in, and 16384 as well for the variant. The
        // marker makes the stored short negative, so a renumbered chip can never match a later
        // kind. atrWlk records the last number and atrWlkCnt the count.
        for (i = 0; wlk_jyunban[i] != -1; ++i) {
            int kind = wlk_jyunban[i];
            int kind2 = kind + KEY_DIR_20;
            int bgn = 0;
            int start = -1;
            // 歩行属性数
            app.atrWlk[kind] = 0;
            app.atrWlkCnt[kind] = 0;
            // マップデータの数だけ
            for (j = 0; j < 600; ++j) {
                if (app.chgWlk[j] == kind || app.chgWlk[j] == kind2) {
                    // The first KEY_DIR_6 chip found after other chips already hold numbers also
                    // sets atrWlk[1], if that entry is still 0.
                    if (kind == KEY_DIR_6 && app.atrWlk[1] == 0 && pat > 0) {
                        app.atrWlk[1] = (short)pat;
                    }
                    if (start == -1) {
                        start = pat;
                    }
                    if (app.chgWlk[j] == kind2) {
                        app.chgWlk[j] = (short)(pat | 32768 | 16384);
                    } else {
                        app.chgWlk[j] = (short)(pat | 32768);
                    }
                    pat++;
                    bgn++;
                }
            }
            if (bgn > 0) {
                // 最後のパターン位置を記録する処理
                switch (kind) {
                    case 23:
                        app.atrWlkStiStart = (short)start;
                        app.atrWlk[kind] = (short)pat;
                        break;

                    case 22:
                        app.atrWlk[kind] = (short)(pat - 1);
                        break;

                    case 20:
                    case 21:
                    case 1:
                        app.atrWlk[kind] = (short)(pat - 1);
                        break;

                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        app.atrWlk[kind] = (short)(pat - 1);
                        break;

                    default:
                        app.atrWlk[kind] = (short)(pat - 1);
                        break;
                }

                app.atrWlkCnt[kind] = (short)bgn;
            } else if (kind == KEY_DIR_8) {
                if (start != -1) {
                    app.atrWlk[kind] = (short)start;
                } else {
                    app.atrWlk[kind] = (short)pat;
                }
            }
        }

        // Kinds with no chips keep 0 and are filled by fallback chains. KEY_DIR_7 takes atrWlk[3]
        // - 1, then atrWlk[7], then 599.
        if (app.atrWlk[KEY_DIR_7] == 0) {
            app.atrWlk[KEY_DIR_7] = (short)(app.atrWlk[3] - 1);
            if (app.atrWlk[KEY_DIR_7] <= 0) {
                app.atrWlk[KEY_DIR_7] = app.atrWlk[7];
                if (app.atrWlk[KEY_DIR_7] == 0) {
                    app.atrWlk[KEY_DIR_7] = 599;
                }
            }
        }

        if (app.atrWlk[KEY_DIR_6] == 0) {
            app.atrWlk[KEY_DIR_6] = app.atrWlk[7];
            if (app.atrWlk[KEY_DIR_6] == 0) {
                app.atrWlk[KEY_DIR_6] = app.atrWlk[KEY_DIR_7];
            }
        }
        if (app.atrWlk[1] == 0) {
            app.atrWlk[1] = app.atrWlk[KEY_DIR_6];
            if (app.atrWlk[1] == 599) {
                app.atrWlk[1] = app.atrWlk[0];
            }
        }
        if (app.atrWlk[2] == 0) {
            app.atrWlk[2] = app.atrWlk[1];
        }

        // Strips the 32768 marker so only the pattern number and any 16384 flag remain. Entries
        // that are -1 also have bit 15 set, so the -1 test keeps them unmatched.
        for (i = 0; i < 600; ++i) {
            if (app.chgWlk[i] != -1 && (app.chgWlk[i] & 32768) != 0) {
                app.chgWlk[i] &= 32767;
            }
        }

        // When the KEY_DIR_SC_UP entry is above the KEY_DIR_1 entry, every zero entry in that
        // range takes the range's largest value.
        if (app.atrWlk[KEY_DIR_SC_UP] > app.atrWlk[KEY_DIR_1]) {
            short x = -1;
            int atr_no;
            for (atr_no = KEY_DIR_SC_UP; atr_no <= KEY_DIR_1; ++atr_no) {
                if (x < app.atrWlk[atr_no]) {
                    x = app.atrWlk[atr_no];
                }
            }
            // 歩行属性なしを埋める
            for (atr_no = KEY_DIR_SC_UP; atr_no <= KEY_DIR_1; ++atr_no) {
                if (app.atrWlk[atr_no] == 0) {
                    app.atrWlk[atr_no] = x;
                }
            }
        }

        // Forward fill from 8 to KEY_DIR_5: a zero entry takes the last nonzero entry before it.
        // The first entry's fallback is atrWlk[KEY_DIR_8] + 1.
        int last = app.atrWlk[KEY_DIR_8] + 1;
        for (j = 8; j <= KEY_DIR_5; j++) {
            if (app.atrWlk[j] == 0) {
                app.atrWlk[j] = (short)last;
            } else {
                last = app.atrWlk[j];
            }
        }

        app.atrCnt_hedge_hit = app.atrWlkCnt[8] + app.atrWlkCnt[9] + app.atrWlkCnt[10] + app.atrWlkCnt[11]; // 属性ｶｳﾝﾄ 壁判定(通常床も)
        app.atrCnt_L_hit = app.atrWlkCnt[KEY_DIR_SC_UP] + app.atrWlkCnt[KEY_DIR_SC_DN] + app.atrWlkCnt[14] + app.atrWlkCnt[KEY_DIR_1]; // 属性ｶｳﾝﾄ L字判定(はしごも)
        app.atrCnt_blk_hit = app.atrWlkCnt[KEY_DIR_2] + app.atrWlkCnt[KEY_DIR_3] + app.atrWlkCnt[KEY_DIR_4] + app.atrWlkCnt[KEY_DIR_5];

        // Columns 2 and 1 of the file table give the sheets for slots KEY_DIR_ANA_ALL2
        // (drawImageMapUP) and KEY_DIR_ANA_ALL (drawImageMap). Slot 57 is cleared and reloaded
        // only when the row has a fourth entry.
        Iimage_free(KEY_DIR_ANA_ALL2);
        image_set_png(app, map_atr_file_table[file_a][2 + file_t], KEY_DIR_ANA_ALL2);

        image_set_png(app, map_atr_file_table[file_a][1 + file_t], KEY_DIR_ANA_ALL);

        image_delete(app, 57);
        if (map_atr_file_table[file_a].Length > 3) {
            image_set_png(app, map_atr_file_table[file_a][3 + file_t], 57);
        }

        // map_haba is the number of tiles per row that the drawImageMap methods assume.
        app.map_haba = KEY_DIR_3;
        shared_data.sys_flag_3gs = flag_3gs;
        shared_data.sys_spc_col_flg = 0;
    }

    // マップ 新スクロール処理
    // ※作業変数としてadd_scr_x、add_scr_yを使用
    private void gctrl_scroll_map(GameLib app, int xpos, int ypos, int sofsx, int sofsy,
                                  int ssizex, int ssizey, int mode) {
        int wx2, wx;

        // Auto-scroll (mode 0 with the KEY_DIR_SC_DN flag set): the camera jumps to view_x/view_y
        // and is clamped only on the side it moved toward. scr_flg[63] turns all clamping off. wx2
        // keeps the old x for the wind-object check.
        if (mode == 0 && app.scr_flg[KEY_DIR_SC_DN] != 0) {
            // オートスクロールの時には視野にあわせてスクロール開始
            wx2 = app.scr_now_x;
            wx = app.view_x - app.scr_now_x;
            if (wx > 0) {
                app.scr_now_x = app.view_x;
                if (app.scr_flg[63] == 0) {
                    if (app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x) {
                        app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                    }
                }
            } else if (wx < 0) {
                app.scr_now_x = app.view_x;
                if (app.scr_flg[63] == 0) {
                    if (app.scr_now_x < app.scr_min_x) {
                        app.scr_now_x = app.scr_min_x;
                    }
                }
            }
            // Ｙ軸
            wx = app.view_y - app.scr_now_y;
            if (wx > 0) {
                app.scr_now_y = app.view_y;
                if (app.scr_flg[63] == 0) {
                    if (app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y) {
                        app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                    }
                }
            } else if (wx < 0) {
                app.scr_now_y = app.view_y;
                if (app.scr_flg[63] == 0) {
                    if (app.scr_now_y < app.scr_min_y) {
                        app.scr_now_y = app.scr_min_y;
                    }
                }
            }
        } else {
            wx2 = app.scr_now_x;
            // プレイヤーの座標を画面中央に配置
            app.scr_now_x = xpos - (app.scr_put_dot_size_x / 2) + KEY_DIR_16;
            app.scr_now_y = ypos - (app.scr_put_dot_size_y / 2) + KEY_DIR_16;

            int plus_x = 0, plus_y = 0;
            int map_size = 600;
            wx = app.gchr_x[app.plyIdx];
            int wy = app.gchr_y[app.plyIdx];
            int ofsX = 0;
            int ofsY = 0;
            // On looping maps, a player within 600 pixels of an edge is moved to the matching spot
            // on the far side. Example: bounds 0..6000 and wx 500 give minus 100 and a new wx of
            // 5300; wx 5500 gives 700. Flags 1/4 (x) and 2/8 (y) are separate bits, so one OR
            // carries both axes.
            if (app.scr_loop_flg != 0) {
                if (wx < (app.scr_min_x + map_size)) {
                    // ワープさせる
                    int minus = app.scr_min_x + map_size - wx;
                    wx = app.scr_max_x - map_size - minus;
                    plus_x = 1;
                } else if (wx > (app.scr_max_x - map_size)) {
                    int sa = wx - (app.scr_max_x - map_size);
                    wx = app.scr_min_x + map_size + sa;
                    plus_x = 4;
                }
            } else if (app.scr_flg[63] == 0) {
                if (app.scr_now_x < app.scr_min_x) {
                    app.scr_now_x = app.scr_min_x;
                } else if (app.scr_now_x + app.scr_put_dot_size_x >= app.scr_max_x) {
                    app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                }
            }
            if (app.scr_loop_flg != 0) {
                if (wy < (app.scr_min_y + map_size)) {
                    int minus = app.scr_min_y + map_size - wy;
                    wy = app.scr_max_y - map_size - minus;
                    plus_y = 2;
                } else if (wy > (app.scr_max_y - map_size)) {
                    int sa = wy - (app.scr_max_y - map_size);
                    wy = app.scr_min_y + map_size + sa;
                    plus_y = 8;
                }
            } else if (app.scr_flg[63] == 0) {
                if (app.scr_now_y < app.scr_min_y) {
                    app.scr_now_y = app.scr_min_y;
                } else if (app.scr_now_y + app.scr_put_dot_size_y >= app.scr_max_y) {
                    app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                }
            }
            // The jump distance is applied to the top objects and, when sys_save[KEY_DIR_14] is 1,
            // to any pending next position, so they move together with the player. When that save
            // entry is 0, route_search_loop is told which edges were crossed.
            if (plus_x != 0 || plus_y != 0) {
                ofsX = ofsY = 0;
                if ((plus_x & 5) != 0) {
                    ofsX = wx - app.gchr_x[app.plyIdx];
                }
                if ((plus_y & 10) != 0) {
                    ofsY = wy - app.gchr_y[app.plyIdx];
                }

                // ワープポイントテーブルデータを加工
                map_top_obj_ofs_add(app, ofsX, ofsY);
                if (app.sys_save[KEY_DIR_14] == 1) {
                    if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
                        ply_next_pos_add(app, ofsX, ofsY);
                    }
                }

                // プレイヤをワープさせる
                gctrl_chara_worp(app, app.plyIdx, (short)wx, (short)wy, app.gchr_muki[app.plyIdx]);

                if (app.sys_save[KEY_DIR_14] == 0) {
                    route_search_loop(app, plus_x | plus_y, map_size);
                }
            }
        }

        // スクロール出来ない場合、中央付近に置く
        int wwork = app.scr_max_x - app.scr_min_x - ssizex;
        int wwork2 = app.scr_max_y - app.scr_min_y - ssizey;
        if (wwork <= 0) {
            wwork = wwork / 2;
            app.scr_now_x = app.scr_min_x + wwork;
        }
        if (wwork2 <= 0) {
            wwork2 = wwork2 / 2;
            app.scr_now_y = app.scr_min_y + wwork2;
        }

        // フィールド上にある走行オブジェクトをスクロールにあわせて移動させる
        if (app.map_top_obj_wind_flg != 0) {
            if (wx2 != app.scr_now_x) {
                map_top_obj_wind_set(app, app.map_top_obj_wind_flg - 1);
            }
        }

        // 前回スクロールが座標指定を行った為にスクロール量の管理バッファを
        // リセットしておきます
        app.add_scr_x_work = 0;
        app.add_scr_y_work = 0;
        if (app.next_sroll_init > 0) {
            app.add_scr_x = app.add_scr_y = 0;
        }
        mini_map_posi = -1; // ミニマップを再作成
        if (mode != 0) {
            app.add_scr_x_work = 0;
            app.add_scr_y_work = 0;
            app.add_scr_x = 0;
            app.add_scr_y = 0;
        }
        app.map_rewrite_flg = 1;
    }

    // マップ スクロール視点対象座標取得
    private void gctrl_scroll_base_pos_get(GameLib app, int xpos, int ypos) {
        // Dead zone of half a cell around the screen centre: the camera moves only by how far the
        // point goes beyond it, then is clamped. Example: with a 60 cell, a point 50 right of
        // centre moves the camera 20. The negative branch adds half a cell back in the same way.
        int wx = xpos - (app.scr_now_x + app.scr_put_dot_size_x / 2);
        if (wx > (app.map_cel_size / 2)) {
            app.scr_now_x += wx - (app.map_cel_size / 2);
            if (app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x) {
                app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
            }
        }
        if (wx < -(app.map_cel_size / 2)) {
            app.scr_now_x += wx - -(app.map_cel_size / 2);
            if (app.scr_now_x < app.scr_min_x) {
                app.scr_now_x = app.scr_min_x;
            }
        }
        // Ｙ軸
        wx = ypos - (app.scr_now_y + app.scr_put_dot_size_y / 2);
        if (wx > (app.map_cel_size / 2)) {
            app.scr_now_y += wx - (app.map_cel_size / 2);
            if (app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y) {
                app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
            }
        }
        if (wx < -(app.map_cel_size / 2)) {
            app.scr_now_y += wx - -(app.map_cel_size / 2);
            if (app.scr_now_y < app.scr_min_y) {
                app.scr_now_y = app.scr_min_y;
            }
        }
    }
}
