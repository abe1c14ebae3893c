/*
 * Draws the dialogue layer each frame and applies script writes to flags and variables.
 * scr_name_draw draws the speaker plate and stores the name in slot 0 of now_scr_msg. scr_msg_draw
 * then draws choice buttons, the money line, shop greetings, the typewriter-revealed message lines
 * and the page-wait arrow. It also counts scr_msg_draw_chk down; when the count ends, the page
 * goes to the history through msg_rireki_set and the slots are cleared. scr_flg_set and
 * scr_hensu_set accept a write only inside fixed index ranges, unless scr_unprotect_flg is 1, and
 * they route reserved indices to ride maps, analytics and achievements. scr_eve_move_para_set
 * parses a bracketed number list into the move parameter arrays.
 */
using System;
using System.Text;
using UnityEngine;

public partial class gameSystem
{
    //====================================================================
    //====================================================================
    //     画面メッセージ＆名前表示関数
    //====================================================================
    //====================================================================

    //========================================================
    //     画面名前描画
    //========================================================
    
    private void scr_name_draw(GameLib app)
    {
        int px, py;

        int x = (0 - screen_ofx);
        int y = (480 + screen_ofy - KEY_DIR_SHARP);

        // A name_win_cod of 999 means no name plate is drawn this frame.
        if ( app.name_win_cod != 999 ) {
            // The plate is shown when no effect runs, when mov_next_flg is set, or when the low
            // seven bits of efe_draw_flg are anything but 1, 2 or 3. The 0x80 bit is masked off,
            // so it plays no part here.
            if ( app.efe_draw_flg == 0 || app.mov_next_flg || ((app.efe_draw_flg&0x7f) != 2 &&  (app.efe_draw_flg&0x7f) != 3 && (app.efe_draw_flg&0x7f) != 1) ) {
                // It also waits until pending effect requests are no more than tefe_lock_cnt,
                // unless gamPha equals KEY_DIR_MAX.
                if ( shared_data.effect_req_cnt <= app.tefe_lock_cnt || app.gamPha == KEY_DIR_MAX ) {
                    name_window_draw( app, x, y, 0, 0 );
                    setFont( 0, KEY_DIR_18 );
                    px = x + KEY_DIR_6;
                    py = y + 8;
                    // Indices 0 to 9 have their own name colour; every index from 10 up shares
                    // chr_name_col[10], so index 12 is drawn in the colour of entry 10.
                    if ( app.name_win_idx < 10 ) {
                        __setColor(app, chr_name_col[app.name_win_idx] );
                    }
                    else {
                        __setColor(app, chr_name_col[10] );
                    }
                    setShadowColor( app, 0 );
                    drawString_sub( app, get_chr_name(app,app.name_win_idx), px, py, 8 );
                    // Slot 0 of now_scr_msg later becomes the name part of the history entry.
                    app.now_scr_msg[0] = get_chr_name(app,app.name_win_idx);
                    // A name equal to keep_scr_name is blanked, so the history entry then carries
                    // no name.
                    if ( app.now_scr_msg[0] == app.keep_scr_name ) { app.now_scr_msg[0] = String.Empty; }
                    // Restores the small font that the rest of the frame expects.
                    setFont( 0, KEY_DIR_10 );
                }
            }
        }
    }

    //========================================================
    //     画面メッセージ描画
    //========================================================
    
    private void scr_msg_draw(GameLib app)
    {
        int i,cx,bot,px,sel;

        int add = 0;
        int add2 = 0;

        int x_em = KEY_DIR_11;
        int y = KEY_DIR_10;


        msg_show_flg = 4;
        app.scr_msg_draw_cnt++;
        // scr_keep_msg_line is reset every frame, but the message slots are wiped only while
        // scr_msg_draw_chk is 100 or more. That wipe also removes the name stored by
        // scr_name_draw.
        for ( i = 0; i < 4; ++i ) {
            app.scr_keep_msg_line[i] = 0;
            if ( app.scr_msg_draw_chk >= 100 ) {
                app.now_scr_msg[i] = String.Empty;
                app.save_now_scr_msg[i] = String.Empty;
            }
        }

        int x, kk, cnt, cy, t_wo, b_wo;
        setFont( 0, KEY_DIR_18 );

        // The up flag and user x are backed up because the next block may replace them with the
        // previous page's layout for this frame only; both are restored before drawing.
        sbyte bk_up_flg = app.scr_msg_up_flg;
        int bk_x = app.scr_msg_user_x;
        if ( app.scr_msg_shop_msg_flg == 0 ) {
            if ( app.yad_plate_flg == 0 || app.yad_plate_flg == 2 ) {
                // On the frame the wait drops from 1 to 0 with a message index set, the saved bk_
                // layout is used, so the old lines redraw where they were.
                if ( app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1 ) {
                    app.scr_msg_up_flg = app.bk_scr_msg_up_flg;
                    app.scr_msg_user_x = app.bk_scr_msg_user_x;
                    app.scr_msg_user_y = app.bk_scr_msg_user_y;
                }
            }
        }
        // A raised window shifts the text up: by 10 for a two-entry prompt (uin_cnt_max == 2),
        // otherwise by KEY_DIR_6.
        if ( app.scr_msg_up_flg != 0 ) {
            if ( app.uin_cnt_max == 2 ) {
                y -= 10;
            }
            else {
                y -= KEY_DIR_6;
            }
        }

        cx = 0 + x_em;
        // Despite its name, x is a vertical coordinate from here on. bot keeps the normal
        // first-line baseline while x may be moved by the layout choice below, and cy is the pitch
        // between lines.
        bot = x = ( 480 + screen_ofy + y + add );
        b_wo = cy = KEY_DIR_30;
        px = 0;
        t_wo = 0;

        // A choice prompt (wait 2) starts its rows at 195 when there are two choices
        // (uin_cnt_copy/2 == 2), else at 180, with rows 80 apart. A non-negative user x gives a
        // script-placed position. Text-box mode uses 248 for a single line, else 226, with the
        // small font.
        if ( app.scr_msg_wait == 2 ) {
            if ( (app.uin_cnt_copy/2) == 2 ) {
                x = 195;
            }
            else {
                x = 180;
            }
            cy = 80;
        }
        else if ( app.scr_msg_user_x >= 0 ) {
            cx = 0 + app.scr_msg_user_x;
            x = 480 + screen_ofy + app.scr_msg_user_y;
        }
        else if ( app.scr_tbox_msg_flg != 0 ) {
            if ( app.scr_msg_line == 1 ) {
                x = 248;
            }
            else {
                x = 226;
            }
            setFont( 0, KEY_DIR_10 );
        }

        app.scr_msg_up_flg = bk_up_flg;
        app.scr_msg_user_x = bk_x;
        // Set to 9999 while saved lines are redrawn; the live lines below are numbered from 1.
        app.scr_keep_msg_idx2 = 9999;

        // Choice screen, entered only when the selected entry's uin_posi third value is non-zero.
        if ( (app.scr_msg_wait == 2 && app.uin_posi[app.sel_idx][2] != 0)) {
            if ( app.scr_msg_shop_msg_flg != 0 ) {
                setFont( 0, KEY_DIR_10 );
                // The money line is hidden when scr_hensu[303] is 2. A value of 3 shows the coin
                // count from scr_hensu[255]; any other value shows gold read through sint_get at
                // index 308. Labels use the colour packed from red 255 and green 186, and the
                // figure is drawn in white (0xFFFFFF).
                if ( app.scr_hensu[303] != 2 ) {
                    __setColor(app,(255<<16 | 186<<8));
                    setShadowColor( app, 0);
                    if ( japan ) {
                        if ( app.scr_hensu[303] == 3 ) {
                            drawString_sub( app, "所持コイン", 639, 9, 8 );
                            __setColor(app,16777215);
                            draw_kazu_str_sub(app,app.scr_hensu[255], 1, 842, 9, 1, 8, KEY_DIR_2);
                            __setColor(app,(255<<16 | 186<<8));
                            drawString_sub( app, "枚",865, 9, 8 );
                        }
                        else {
                            drawString_sub( app, "所持金", 639, 9, 8 );
                            __setColor(app,16777215);
                            draw_kazu_str_sub(app,sint_get(app,app.scr_hensu,308), 1, 842, 9, 1, 8, KEY_DIR_2);
                            __setColor(app,(255<<16 | 186<<8) );
                            drawString_sub( app, "ＧＯＬＤ", 863, 9, 8 );
                        }
                    }
                    else {
                        if ( app.scr_hensu[303] == 3 ) {
                            drawString_sub( app, "Coins: ", 639, 9, 8 );
                            __setColor(app,16777215 );
                            draw_kazu_str_sub(app,app.scr_hensu[255], 1, 842, 9, 1, 8, KEY_DIR_2);
                            __setColor(app,(255<<16 | 186<<8) );
                            drawString_sub( app, " ", 865, 9, 8 );
                        }
                        else {
                            drawString_sub( app, "Gold: ", 639, 9, 8 );
                            __setColor(app,16777215 );
                            draw_kazu_str_sub(app,sint_get(app,app.scr_hensu,308), 1, 842, 9, 1, 8, KEY_DIR_2);
                            __setColor(app,(255<<16 | 186<<8) );
                            drawString_sub( app, String.Empty, 863, 9, 8 );
                        }
                    }
                }
                setFont( 0, KEY_DIR_18 );
            }
            else if ( app.yad_plate_flg == 0 ) {
                if ( app.scr_tbox_msg_flg == 0 ) {
                    fillRectGradationRGB((-screen_ofx),(-screen_ofy), screen_width, ( 480 + screen_ofy + screen_ofy ),127,0,KEY_DIR_16,KEY_DIR_16,0);
                }
                else {
                    fillRectGradationRGB((-screen_ofx),(-screen_ofy), screen_width, screen_height,127,0,KEY_DIR_16,KEY_DIR_16,0);
                }
            }
            // A plate always shows gold, whatever scr_hensu[303] holds.
            if ( app.yad_plate_flg != 0 ) {
                __setColor( app, 16777215 );
                setShadowColor( app, 0 );
                setFont( 0, KEY_DIR_10 );
                setShadowColor( app, 0 );
                __setColor(app,(255<<16 | 186<<8));
                if ( japan ) {
                    drawString_sub( app, "所持金", 639, 9, 8 );
                }
                else {
                    drawString_sub( app, "Gold: ", 639, 9, 8 );
                }
                __setColor(app,16777215);
                draw_kazu_str_sub(app,sint_get(app,app.scr_hensu,308), 1, 842, 9, 1, 8, KEY_DIR_2);
                __setColor(app,(255<<16 | 186<<8));
                if ( japan ) {
                    drawString_sub( app, "ＧＯＬＤ", 863, 9, 8 );
                }
                else {
                    drawString_sub( app, String.Empty, 863, 9, 8 );
                }
                setFont( 0, KEY_DIR_18 );
            }
            // Each button starts from USER_KEY_BUTTON_MAX. The selected row gets bit 20 while
            // scr_msg_sel_wait is positive, else bit 14; for example the selected row with wait 0
            // is drawn with cnt | 0x4000.
            for ( i = 0; i < (app.uin_cnt_copy/2); ++i ) {
				cnt = USER_KEY_BUTTON_MAX;
                if ( i == app.sel_idx )
				{
					if ( 0 < app.scr_msg_sel_wait )
					{
						cnt |= (1 << 20);
					}
					else
					{
						cnt |= (1 << 14);
					}
				}
                window_draw(app, -screen_ofx, (x - 10 + i*cy) , screen_width, 54, cnt, 11, 100);
        		// Input regions 14+i, slightly taller than the drawn button, are registered only
        		// while rireki_disp_flg is 0.
        		if ( app.rireki_disp_flg == 0 )
				{
					sys_key_req(14 + i, -screen_ofx, (x - 10 + i * cy) - 4, screen_width, 62, 1, 2);
				}
            }

            // Outside shops and in text mode off, the previous page's lines stay visible above the
            // choices at the normal baseline bot.
            if ( app.scr_msg_shop_msg_flg == 0 ) {
                if ( app.yad_plate_flg == 0 || app.yad_plate_flg == 2 ) {
                    if ( app.scr_tbox_msg_flg == 0 ) {
                        for ( i = 0; i < 3; ++i ) {
                            if ( app.bk_scr_msg[i]!=null  &&  (app.bk_scr_msg[i].Length>0) ) {
                                _code_drawString(app,app.bk_scr_msg[i], 0, 65535, cx, ( bot + i * ( b_wo + t_wo ) ), 0, 65533);
                            }
                        }
                    }
                }
            }

            shared_data.sys_window_flg |= KEY_DIR_18;
        }
        else {
            // Away from choices, bit 1 of sys_window_flg is set every frame except when the wait
            // is 5.
            if (app.scr_msg_wait != 5)
            {
				shared_data.sys_window_flg |= 1;
			}
            if ( app.scr_msg_shop_msg_flg == 0 ) {
                if ( app.yad_plate_flg == 0 || app.yad_plate_flg == 2 ) {
                    // On the frame the wait ends, the voice request flag is swapped with its
                    // backup while the saved lines redraw. It is then restored, and the backup is
                    // cleared so the swap cannot repeat.
                    if ( app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1 ) {
                        cnt = app.scr_voice_req_flg;
                        app.scr_voice_req_flg = app.scr_voice_req_flg_bk;
                        for( i = 0; i < 3; ++i ) {
                            if ( app.bk_scr_msg[i]!=null &&(app.bk_scr_msg[i].Length>0)) {
                                app.cur_msg_len = (short)get_str_width(app.bk_a_msg[i]);
                                // t_wo adds the font's size difference from KEY_DIR_18 to the line
                                // pitch.
                                if ( font_size != KEY_DIR_18 ) {
                                    t_wo = font_size - KEY_DIR_18;
                                }
                                _code_drawString(app,app.bk_scr_msg[i], 0, 65535, cx, ( x + i * ( cy + t_wo ) ), 0, 65533);
                            }
                        }
                        app.scr_voice_req_flg = (short)cnt;
                        app.scr_voice_req_flg_bk = 0;
                    }
                }
            }
        }

        kk = app.scr_msg_put_cnt/KEY_DIR_6;
        cnt = 0;
        app.scr_keep_msg_idx2 = 1;
        int idx_s = 0;
        int idx_s2 = 0;
        for( i = 0; i < 3 && i <= app.scr_msg_line; ++i ) {
            if ( i == 0 || kk > cnt ) {
                idx_s2++;
                x_em = (kk - cnt);
                if ( x_em >= app.scr_msg_cnt[i] ) {
                    x_em = app.scr_msg_cnt[i];
                    idx_s++;
                }
                if ( i == 0 ) {
                    // Shops, plate mode 1, or scr_hensu[277] == 5 prefix the first line with a
                    // greeting from row scr_hensu[250]. The column is 0 for plates, 1 or 2 when
                    // scr_hensu[303] is 0 or 1, and 3 otherwise; the e_ table is used when japan
                    // is false.
                    if (app.scr_msg_shop_msg_flg != 0 || app.yad_plate_flg == 1 || app.scr_hensu[277] == 5 ) {
                        if (app.yad_plate_flg != 0 ) {
                            sel = 0;
                        }
                        else if ( app.scr_hensu[303] == 0 ) {
                            sel = 1;
                        }
                        else if ( app.scr_hensu[303] == 1 ) {
                            sel = 2;
                        }
                        else {
                            sel = 3;
                        }
                        if ( japan ) {
                            _code_drawString(app,shop_sel_msg_tbl[app.scr_hensu[250],sel], 0, 65535, cx, bot, 0, 65535);
                        }
                        else {
                            _code_drawString(app,e_shop_sel_msg_tbl[app.scr_hensu[250],sel], 0, 65535, cx, bot, 0, 65535);
                        }
                    }
                }
                app.cur_msg_len = (short)get_str_width(app.a_msg[i].ToString());
                if ( font_size != KEY_DIR_18 ) {
                    if ( app.scr_msg_wait != 2 ) {
                        t_wo = font_size - KEY_DIR_18;
                    }
                }
                // The last argument x_em limits how many characters of this line are drawn.
                _code_drawString(app,app.scr_msg[i], 0, 65535, (cx + px), ( x + i * ( cy + t_wo ) ), 0, x_em );

                cnt += app.scr_msg_cnt[i];
                kk = app.scr_msg_put_cnt/KEY_DIR_6;
                app.scr_keep_msg_idx2++;
            }
            // Once every character is out, a countdown above 4 is clamped to 4, so the page is
            // committed within four more frames. This happens when the count is below 900 or all
            // visited lines are complete.
            if ( app.scr_msg_put_cnt >= app.scr_msg_cnt_max ) {
                if ( (app.scr_msg_draw_chk >= 0 && app.scr_msg_draw_chk < 900) || idx_s == idx_s2 ) {
                    if ( app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 4 ) {
                        app.scr_msg_draw_chk = 4;
                    }
                }
            }
        }

        // Arrow pattern 281 appears only while waiting for a key with scr_hensu[7] at 0 and the
        // whole page shown. sysTim / 4 % 5 bobs it by 0 to 4 pixels; for example sysTim 22 gives 5
        // % 5 = 0.
        if ( app.scr_msg_wait == 1 && app.scr_hensu[7] == 0 ) {
            if ( app.efe_draw_flg == 0 || ( (app.msg_null_flg == 0 && (app.efe_draw_flg&0x80) != 0 ) || ( (app.efe_draw_flg&0x80) != 0 && app.efe_draw_key_wait == 2 ) ) ) {
                if ( app.mov_next_flg == false ) {
                    if ( app.scr_msg_put_cnt == app.scr_msg_cnt_max ) {
                        if ( app.scr_tbox_msg_flg == 0 ) {
                            draw_ptn(app,281, 
                                    894 + screen_ofx,
									480 + screen_ofy + 104 + add2 - KEY_DIR_SC_UP + app.sysTim / 4 % 5);
                        }
                        else {
                            draw_ptn(app,281,790,328 + app.sysTim / 4 % 5);
                        }
                    }
                }
            }
        }

        mes_chr_make_chk(app);
        // When the countdown reaches 0, the slots are copied to save_now_scr_msg for
        // msg_rireki_set, then both arrays and the flag counters are cleared; a count of 0 means
        // idle.
        if (app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 0 ) {
            app.scr_msg_draw_chk -= 1;
            if ( app.scr_msg_draw_chk == 0 ) {
                for ( i = 0; i < 4; ++i ) {
                    app.save_now_scr_msg[i] = app.now_scr_msg[i];
                }
                msg_rireki_set(app);
                for ( i = 0; i < 4; ++i ) {
                    app.now_scr_msg[i] = String.Empty;
                    app.save_now_scr_msg[i] = String.Empty;
                }
                app.scr_msg_draw_flg_cnt = 0;
                app.scr_msg_draw_flg_cnt_max = 0;
            }
        }
        setFont(0,KEY_DIR_10);
    }

    //========================================================
    //     画面メッセージコードセット
    //========================================================
    private void scr_msg_code_set(GameLib app)
    {
        // The per-message counters are zeroed first, because the lines are then passed to
        // _code_drawString with 65534, unlike the other callers' end values.
        app.mes_fuki_cnt=0;
        app.mes_flg_cnt = app.mes_hen_cnt = app.mes_befe_cnt = app.item_set_cnt = app.item_clr_cnt = app.top_msg_set_cnt = app.tefe_set_cnt = 0;
        for( int i = 0; i < 3 && i <= app.scr_msg_line; ++i ) {
            app.cur_msg_len = (short)get_str_width(app.a_msg[i].ToString());
            _code_drawString(app,app.scr_msg[i], 0, 65535, app.scr_msg_x, ( app.scr_msg_y + i*app.fontHeight ), 0, 65534);
        }
    }

    //========================================================
    //     ギミックシステムコード関数
    //========================================================

    //スクリプトによって書き換えたフラグの影響を受ける箇所
    private void scr_flg_set( GameLib app, int idx, int data)
    {
        int fmem;
        // Writes outside KEY_DIR_ANA_ALL4..599 and KEY_DIR_13 are ignored unless scr_unprotect_flg
        // is 1.
        if ((idx >= KEY_DIR_ANA_ALL4 && idx <= 599) || idx == KEY_DIR_13 || app.scr_unprotect_flg == 1 )//メインストーリーフラグ
        {
            // fmem keeps the old value as an unsigned byte, for the change test after the write.
            fmem = (app.scr_flg[idx]&0xff);
            app.scr_flg[idx] = (sbyte)data;
            switch (idx)
            {
                // Ride flags map to ride types: 65 is type 3, 54 is type 1 and 58 is type 2.
                // Setting 65 to 1 also sets scr_flg[KEY_DIR_17] to 2.
                case 65://キメラの翼フラグ(フィールドタイプ)
                    world_flg_ride_map_set(app,3,data);
                    if ( data == 1 ) {
                        app.scr_flg[KEY_DIR_17] = 2;
                    }
                    break;
                case 54://スライム馬車フラグ
                    world_flg_ride_map_set(app,1,data);
                    break;
                case 58://空飛ぶ絨毯フラグ
                    world_flg_ride_map_set(app,2,data);
                    break;
                case 62://空飛ぶ絨毯停止
                    // The test reads the value just written, so it fires when 2 is written while
                    // scr_hensu[299] is 0 or less. It then sets the carpet offset to 96 (32*3),
                    // clears flags 62 and 58, sets KEY_DIR_23 to 2 and turns ride type 2 off.
                    if  (app.scr_flg[62] == 2 && app.scr_hensu[299] <= 0 ) {
                        app.air_ship_ofy = (32 * 3);
                        app.scr_flg[62] = 0;
                        app.scr_flg[KEY_DIR_23] = 2;
                        app.scr_flg[58] = 0;
                        world_flg_ride_map_set(app,2,0);
                    }
                    break;
            }
			// Runs for every accepted write, including indices with no case above.
			scr_flg_set_analytics_achivement_chk(app, idx, fmem);
        }
    }

	private void scr_flg_set_analytics_achivement_chk(GameLib app, int idx, int fmem)
	{
		int i;
		// Comparing low bytes means only a real change counts, so rewriting the same value never
		// awards anything.
		int data = (app.scr_flg[idx]&0xff);
        if (data != fmem && idx >= 510 && idx <= 529)
        {
   		    // The trophy is awarded when a flag in 510..529 changes to 2 or 3 and all twenty flags
   		    // in that range are then 2 or 3.
   		    if (data == 2 || data == 3)
   		    {
				bool tmpflg = true;
				for (i = 510; i <= 529; i++)
				{
					if (app.scr_flg[i] != 2 && app.scr_flg[i] != 3)
					{
						tmpflg = false;
						break;
					}
				}
				if (tmpflg != false)
				{
					scr_trophy_set(app, 0, KEY_DIR_1);
				}
   		    }
   		}
	}

    //スクリプトによって書き換えたデータの影響を受ける箇所
    private void scr_hensu_set( GameLib app, int idx, int data)
    {
        // Reserved indices are handled first and never touch scr_hensu. 3998 stores a value and
        // 3999 sends analytics with it, using 1 when it is zero, then clears it. A 3999 of 0 skips
        // the send but still calls analytics_check_point.
        if( idx == 3998 ) {
            code_analytics_value = data;
            return;
        }
        if( idx == 3999 ) {
            if ( data != 0 ) {
                if ( code_analytics_value == 0 ) {
                    code_analytics_value = 1;
                }
                analytics_send_idx(app,data,(long)code_analytics_value);
                code_analytics_value = 0;
            }
            analytics_check_point(app,data);
            return;
        }
        // 3996 stores a trophy number that a later 3997 write uses.
        if ( idx == 3996 ) {
            code_trophy_num = data;
            return;
        }
        if ( idx == 3997 ) {
            scr_trophy_set(app,code_trophy_num,data);
            return;
        }
        if ( idx == 9999 ) {
            app.scr_unprotect_flg = (sbyte)data;
            return;
        }
        // Ordinary writes go to KEY_DIR_4..268 unless unprotected, and are truncated to short.
        if ((idx >= KEY_DIR_4 && idx <= 268) || app.scr_unprotect_flg == 1 )
        {
            app.scr_hensu[idx] = (short)data;
            // sys_save[70] latches to 1 and is saved once, the first time scr_hensu[KEY_DIR_7]
            // reaches KEY_DIR_ALL.
            if ( app.scr_hensu[KEY_DIR_7] >= KEY_DIR_ALL && app.sys_save[70] == 0 ) {
                app.sys_save[70] = 1;
                data_idx_save(app,app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
            }
        }


    }

    //スクリプトによって書き換えたデータの影響を受ける箇所
    private void scr_eve_move_para_set ( GameLib app, string menustr, string cp_str, char cod, int pcnt, int idxcnt, int pmax)
    {
        int num;
        int cnt = 0;

        //地形イベントの呪文
        if (cod == 'V')
        {
            // For 'V', slot 0 holds the command code itself, so parsed values start at slot 1 and
            // pmax grows by one to match.
            app.wk_move_cmd_para[pcnt][idxcnt][cnt] = (short)cod;
            cnt++;
            pmax += 1;
        }

        // The loop ends only when str_end_cod becomes ')'; nothing here changes it or str_num_idx,
        // so both depend on str_num_get.
        for(app.str_num_idx++,app.str_end_cod = '\0';app.str_end_cod != ')';) {
            num = str_num_get(app,menustr,app.str_num_idx,",)");
            // Values past pmax are still read and counted but are not stored.
            if (cnt < pmax ) {

                switch(cod)
                {
                    case 'E':
                        // コピー移動先 - スクロール無し／ 移動先グラ反転
                        if( cnt == 3 && app.wk_move_efe_para[pcnt][0] == KEY_DIR_3 ) {
                            app.wk_move_efe_para[pcnt][5] = (sbyte)((num >> 8) & 0xff);
                            app.wk_move_efe_para[pcnt][6] = (sbyte)((num >> 16) & 0xff);
                        }
                        app.wk_move_efe_para[pcnt][cnt] = (sbyte)num;
                        break;
                    case 'D':   //UP高速コピー
                    case 'F':   //UP先移動
                    case 'U':   //UP
                        app.wk_move_fset_para[pcnt][idxcnt][cnt] = (short)num;
                        break;
                    case 'H':   //DOWN高速コピー
                        app.wk_move_hset_para[pcnt][idxcnt][cnt] = (short)num;
                        break;

                    //---- 以下は独自拡張 ----

                    case 'V':   //コマンド実行
                        // Since slot 0 already holds 'V', only the first parsed value is stored,
                        // in slot 1.
                        if( cnt < 2 ) {
                            app.wk_move_cmd_para[pcnt][idxcnt][cnt] = (short)num;
                        }
                        break;
    			}
            }
            cnt++;
        }

        // Reads the character after ')' from cp_str and steps past it.
        app.str_end_cod = cp_str[app.str_num_idx];
        app.str_num_idx += 1;

        //反映先配列に終端を追加
        switch(cod) {
            case 'D':
                {
                    app.wk_move_fset_para[pcnt][idxcnt][cnt] = 0;
                    break;
                }

            case 'U':
                {
                    app.wk_move_fset_para[pcnt][idxcnt][cnt] = 1;
                    break;
                }
        }
    }

    /// <summary>
    /// Splits base_str with del_com_str: tmp is measured for cur_msg_len and tmp2 is drawn. Bold,
    /// colour (capped at 9) and the centre bit are packed into one style argument. Afterwards it
    /// restores the colour and outline colour in effect before the call, and passes the draw result
    /// back.
    /// </summary>
    int _code_drawString2( GameLib app, string base_str, int x, int y, int col_num, int cen_flg, int bold_num ) {
        
        StringBuilder tmp = new StringBuilder();
        StringBuilder tmp2 = new StringBuilder();
        
        int col = this.shared_data.now_col;
        int hutocol = app.huti_col;


        if( col_num > 9 ) col_num = 9;
        //文字列切り分け
        del_com_str(app, tmp,tmp2,base_str);
        app.cur_msg_len = (short)get_str_width(tmp.ToString());
        int return_int = _code_drawString(app,tmp2.ToString(), 0, 65535, x, y, (bold_num<<KEY_DIR_SC_UP)|(col_num<<8)|(cen_flg&0x1 ), 65535 );

        this.__setColor( app, col );
        this.setHutiColor( app,hutocol);
        return return_int;
    }
}
