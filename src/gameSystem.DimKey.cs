/*
 * Per-frame input handling for a grid of on-screen buttons. icade_key_ctrl first rebuilds
 * check_key_dim_tbl by ordering the active sys_button_key entries row by row. dim_key_move_ctrl
 * then reads the analog stick or the first four pad buttons into direction bits, moves the grid
 * cursor with key repeat, fires the selected button, and merges button bits into the joy, joyAdd
 * and trigger masks of gameLibWork. Touch hits go through sys_key_chk, which first grows each
 * button's rectangle into free space with sys_key_resize. Pad buttons are tied to save slots 102
 * to 108, and icade_joy_data_work_set turns those slots into per-button table rows that
 * icade_joy_data_get reads. tag_typ_flg and dim_key_flg are cleared at the end of every frame, so
 * sys_key_req_num_tag has to set them again before the next one.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    // Handle all button states
    void dim_key_move_ctrl()
    {
        int dim_flg, dim_key_idx;
        long trg;
        long trg_now = 0;
        long new_key = 0;
        int nogpad_flg = 0;
        long gpad_key = 0;
        int gamepad_1p = 0;
        // menu_ok_wait counts down at the start of each frame, and while it is above 0 the menu
        // and escape events below are suppressed. The value 2 set after an event drops to 1 on the
        // next frame, so only that one frame is blocked.
        if (menu_ok_wait > 0) {
            menu_ok_wait--;
        }
        if (sys_key_clr_time > 0) {
            sys_key_clr_time--;
        }
        // The escape and menu flags start each frame false; only icade_joy_data_get raises them
        // again during this call.
        l_code_escape_on = false;
        bool l_code_menu_on = false;
        code_escape_on = false;
        code_menu_on = false;
        int touch2p_flg = 0;

        gameSystem.GameLib gl = gameLibWork;

        // real_ana_key is rebuilt from nothing every frame, and the previous value is kept so
        // newly pressed bits can be found.
        real_ana_key_old = real_ana_key;
        real_ana_key = 0;

        dim_flg = dim_key_flg;

        // trb_button_ret starts each frame at 0; if anything during this call sets it, the
        // direction bits are held back further down.
        trb_button_ret = 0;
        map_trb_button_ret = 0;

        // These are per-frame results: icade_opt_chg_btn at -1 means no reassignment was picked,
        // and icade_joy_mem gathers every bit sent out this frame, which drives icade_btn_on_cnt
        // at the end.
        icade_opt_chg_btn = -1;
        icade_page_over = 0;
        icade_joy_mem = 0;
        int one_point_flg = 0;
        // When kakin_save_flg is set the stick is not read at all, so the axes stay 0 and only pad
        // buttons can give directions.
        if (gl.kakin_save_flg != 0) {
            nogpad_flg = 1;
        }

        float x_axis = 0f;
        float y_axis = 0f;
        int key_deg;
        int axisX = 0;
        int axisY = 0;
        int ax = 0;
        int ay = 0;
        if (nogpad_flg == 0) {
            // Axis readings are scaled by 1000 into integers; while not_game_pad_time is positive
            // the stick counts as centred.
            x_axis = get_ana_key_x() * 1000f;
            y_axis = get_ana_key_y() * 1000f;

            if (not_game_pad_time > 0) {
                x_axis = 0;
                y_axis = 0;
            }

            axisX = ax = (int)x_axis;
            axisY = ay = (int)y_axis;

            // This is the dead zone: ax and ay are magnitudes, and the stick only counts when
            // either one reaches 100. For example, readings of 0.05 and -0.08 give 50 and 80, so
            // both axes are zeroed.
            if (ax < 0) ax *= -1;
            if (ay < 0) ay *= -1;
            if (ax < 100 && ay < 100) {
                x_axis = 0;
                y_axis = 0;
            }
        }

        if (x_axis != 0 || y_axis != 0) {
            if (ax >= 100 || ay >= 100) {
                int sa;
                int mukou_len;

                // one_point_flg lets the stick take priority over the pad buttons, which are
                // skipped for this frame.
                one_point_flg = 1;

                // Each axis is mapped from -1000..1000 to 0..200 around the centre (100,100), so
                // axisX 1000 with axisY 0 gives the point (200,100). The angle is then reversed,
                // offset by SYS_KEY_BUTTON_OFF and wrapped into 0..4095.
                key_deg = search_deg4096(100, 100, (axisX + 1000) / 10, (axisY + 1000) / 10);

                key_deg = 4096 - key_deg;
                key_deg += SYS_KEY_BUTTON_OFF;

                // The 4096 circle is cut into eight sectors: four of 607 give single bits, and
                // four of 417 between them give two adjacent bits, since 4 × 607 + 4 × 417 = 4096.
                // For example, key_deg 700 falls in 607..1023 and gives 72, which is 64 | 8.
                sa = 417;
                mukou_len = 607;

                while (key_deg < 0) { key_deg += 4096; }
                while (4096 <= key_deg) { key_deg -= 4096; }
                if (key_deg < mukou_len) {
                    real_ana_key |= 64;
                } else if (key_deg < mukou_len + sa) {
                    real_ana_key |= 72;
                } else if (key_deg < mukou_len + sa + mukou_len) {
                    real_ana_key |= 8;
                } else if (key_deg < mukou_len + sa + mukou_len + sa) {
                    real_ana_key |= 136;
                } else if (key_deg < mukou_len + sa + mukou_len + sa + mukou_len) {
                    real_ana_key |= 128;
                } else if (key_deg < mukou_len + sa + mukou_len + sa + mukou_len + sa) {
                    real_ana_key |= 129;
                } else if (key_deg < mukou_len + sa + mukou_len + sa + mukou_len + sa + mukou_len) {
                    real_ana_key |= 1;
                } else {
                    real_ana_key |= 65;
                }
            }
        }
        // Pad buttons 0 to 3 give the bits 1, 8, 64 and 128, the same single bits as the stick's
        // wide sectors. Button 4 only sets gamepad_1p, which drives the joyCntPad repeat at the
        // end.
        if (one_point_flg == 0) {
            if (Input_GetButton(0) || Input_GetButtonDown(0)) {
                real_ana_key |= 1;
            }
            if (Input_GetButton(1) || Input_GetButtonDown(1)) {
                real_ana_key |= 8;
            }
            if (Input_GetButton(2) || Input_GetButtonDown(2)) {
                real_ana_key |= 64;
            }
            if (Input_GetButton(3) || Input_GetButtonDown(3)) {
                real_ana_key |= 128;
            }
            if (Input_GetButton(4)) {
                gamepad_1p = 1;
            }
        }

        // Only bits that are set now and were clear last frame become triggers. For example, old 8
        // and now 72 give real_ana_key_trg 64.
        real_ana_key_trg = (real_ana_key & ~real_ana_key_old);

        chk_real_ana_key_trg = (real_ana_key_trg);
        chk_real_ana_key = (real_ana_key);
        chk_real_ana_key_old = (real_ana_key_old);

        // Each of these battle counters ticks down by one per frame and stops at 0.
        if (battle_auto_wait > 0) { battle_auto_wait--; }

        if (battle_auto_trg > 0) { battle_auto_trg--; }
        if (battle_semi_auto_trg > 0) { battle_semi_auto_trg--; }
        if (battle_waza_trg > 0) { battle_waza_trg--; }
        if (battle_auto_cancel > 0) { battle_auto_cancel--; }

        // This is the reassignment pick. With tag bit 4096 set, a fresh cursor press (sys_key_flg
        // 1) from pad button 4 or higher is checked against the cell under the cursor. If that
        // cell's KEY_DIR_SC_DN value equals KEY_DIR_SC_UP, the cell's KEY_DIR_SC_UP value and the
        // button number are stored. sys_key_flg is then cleared, so the press neither fires the
        // cell nor moves the cursor this frame.
        if ((tag_typ_flg & 4096) != 0 &&
            sys_key_flg == 1 &&
            icade_btn_num >= 4)
        {
            dim_key_idx = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
            if (dim_key_idx != -1)
            {
                int pushType = (int)sys_button_key[dim_key_idx, KEY_DIR_SC_DN];

                if (pushType == KEY_DIR_SC_UP)
                {
                    int nextJoyKey = (int)sys_button_key[dim_key_idx, KEY_DIR_SC_UP];

                    icade_opt_chg_num = nextJoyKey;
                    icade_opt_chg_btn = icade_btn_num;
                    sys_key_flg = 0;
                }
            }
        }

        // A sys_menu_csr_select value of 1 is a select press; it moves to state 2 and sets
        // sys_key_clr_time to 2. In grid mode the cell's index is remembered and sys_key_chk
        // presses (action 1) at that button's top-left corner. Otherwise the button's joy bits are
        // posted directly, and they count as triggers only while icade_btn_on_cnt is positive.
        if (sys_menu_csr_select == 1) {
            sys_key_clr_time = 2;

            sys_key_flg = 0;

            sys_menu_csr_select = 2;

            if (dim_flg != 0) {
                sys_menu_csr_select_idx = dim_key_idx = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
                sys_key_chk((int)sys_button_key[dim_key_idx, 0], (int)sys_button_key[dim_key_idx, 1], 1);
            } else {
                trg = icade_joy_data_get(icade_btn_num);
                if (icade_btn_on_cnt > 0) {
                    gameLibWork.joyTrg |= trg;
                    gameLibWork.joyNowTrg |= trg;
                }
                icade_joy_mem |= trg;
            }
            sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
        } else if (sys_menu_csr_select < 0) {
            sys_key_flg = 0;
            sys_menu_csr_select = 0;
            if (dim_flg != 0) {
                sys_key_chk((int)sys_button_key[sys_menu_csr_select_idx, 0], (int)sys_button_key[sys_menu_csr_select_idx, 1], 2);
            }

            sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
        }

        reset_gpad_key = 0;
        // old_gpad_key keeps last frame's pad bits, so presses and releases can be told apart.
        old_gpad_key = new_gpad_key;

        ios_save_scut_flg = 0;
        ios_btag_scut_flg = 0;

        // new_key is gpad_key without 0xC9, that is without the direction bits 1, 8, 64 and 128.
        // trg_now holds the bits of gpad_key that were not held last frame.
        global_joy = new_key = gpad_key;
        new_key &= ~0xC9L;
        global_trg = trg_now = (~(old_gpad_key & gpad_key)) & gpad_key;

        // reset_gpad_key has a 0 for every bit that was held last frame and is not held now.
        // Masking joy and joyAdd with it drops released keys and keeps the rest.
        reset_gpad_key = ~(old_gpad_key & ~new_key);
        new_gpad_key = new_key;

        // This firing step is skipped while _KEY_DIR_SELECT is held. On a new press or a fresh
        // cursor press, the repeat timer restarts and state 1 becomes 2, so each press fires only
        // once.
        if ((gpad_key & _KEY_DIR_SELECT) == 0) {
            if (l_code_menu_on || l_code_escape_on || trg_now != 0 || sys_key_flg == 1) {
                sys_move_key_timer = 0;
                if (sys_key_flg == 1) {
                    sys_key_flg = 2;
                }
                // Besides returning bits, icade_joy_data_get raises code_escape_on or code_menu_on
                // for buttons mapped to -2 or -3. Tag bits 8192, 16384, 32768 and 65536 each
                // withhold one of the bits 64, 128, 8 and 1.
                trg = icade_joy_data_get(icade_btn_num) | trg_now;
                if ((tag_typ_flg & 8192) != 0) trg &= ~64L;
                if ((tag_typ_flg & 16384) != 0) trg &= ~128L;
                if ((tag_typ_flg & 32768) != 0) trg &= ~8L;
                if ((tag_typ_flg & 65536) != 0) trg &= ~1L;

                gameLibWork.joyTrg |= trg;
                gameLibWork.joyAddTrg |= trg;
                gameLibWork.joyNowTrg |= trg;
                icade_joy_mem |= trg;

                btntrg_tag_typ_set();

                // The escape and menu checks have to come before the next icade_joy_data_get call,
                // because that call clears both flags.
                if (menu_ok_wait > 0) {
                    l_code_escape_on = code_escape_on = false;

                    l_code_menu_on = code_menu_on = false;
                }
                if (l_code_escape_on || code_escape_on) {
                    menu_ok_wait = 2;
                    onKeyEventBack(1);
                }
                if (l_code_menu_on || code_menu_on) {
                    menu_ok_wait = 2;
                    onKeyEventMenu();
                }
            }
        }

        // Held bits: KEY_DIR_SC_UP as the button number selects every button, then the direction
        // buttons tagged by the grid and the pad bits are added, and released keys are masked out.
        trg = icade_joy_data_get(KEY_DIR_SC_UP);
        trg |= dim_key_tag_dir_btn_get(1920);
        trg |= new_key;

        trg &= reset_gpad_key;

        // While a touch button result, a two-point touch or the hold-off counter is active, the
        // four direction bits are withheld. The DEF_KEY_MOVE bits are kept in reset_gpad_key, so
        // the masking below leaves those bits in joy and joyAdd as they are.
        if (trb_button_ret != 0 || touch2p_flg != 0 || zoom_up_down_flg_old != 0) {
            trg &= ~64L;
            trg &= ~128L;
            trg &= ~8L;
            trg &= ~1L;

            reset_gpad_key |= DEF_KEY_MOVE;
        }

        // The check above runs before this decrement. A trb_button_ret frame therefore sets 1 and
        // also blocks the next frame, and touch2p_flg sets 2 and blocks two more frames.
        if (zoom_up_down_flg_old > 0)
            zoom_up_down_flg_old--;

        if (touch2p_flg != 0)
            zoom_up_down_flg_old = 2;
        else if (trb_button_ret != 0 && zoom_up_down_flg_old == 0)
            zoom_up_down_flg_old = 1;

        if ((tag_typ_flg & 8192) != 0) trg &= ~64L;
        if ((tag_typ_flg & 16384) != 0) trg &= ~128L;
        if ((tag_typ_flg & 32768) != 0) trg &= ~8L;
        if ((tag_typ_flg & 65536) != 0) trg &= ~1L;

        // The held masks first lose their released bits and then take this frame's held bits.
        gameLibWork.joy         &= reset_gpad_key;
        gameLibWork.joyAdd      &= reset_gpad_key;
        gameLibWork.joy         |= trg;
        gameLibWork.joyAdd      |= trg;

        icade_joy_mem |= trg;

        // This is the cursor key repeat. A move happens at timer 0, the press frame, and again
        // when the timer reaches 8, after which it goes back to 4. Because the timer counts up
        // once per frame, moves land at frames 0, 8, 12, 16 and so on, and each repeat reuses the
        // stored direction.
        if (sys_key_flg != 0) {
            if (sys_move_key_timer == 0 || sys_move_key_timer >= 8) {
                if (sys_move_key_timer >= 8) {
                    sys_move_key_timer = 4;
                    sys_menu_csr_add_x = sys_menu_csr_add_x_old;
                    sys_menu_csr_add_y = sys_menu_csr_add_y_old;

                    btntrg_tag_typ_set();
                } else {
                    sys_menu_csr_add_x_old = sys_menu_csr_add_x;
                    sys_menu_csr_add_y_old = sys_menu_csr_add_y;
                }
                dim_key_csr_move(sys_menu_csr_add_x, sys_menu_csr_add_y);
                sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
            }
        }

        // State 3 returns to idle after the cursor step, and sys_key_wait counts down only while
        // idle.
        if (sys_key_flg == 3) {
            sys_key_flg = 0;
        }

        if (sys_key_flg == 0) {
            if (sys_key_wait > 0) { sys_key_wait--; }
        }

        sys_move_key_timer++;

        // dim_key_flg and tag_typ_flg last one frame, so sys_key_req_num_tag has to set them
        // again. Resetting icade_cur_loop_typ to 0 makes the cursor step left past empty cells.
        dim_key_flg = 0;

        tag_typ_flg = 0;

        icade_cur_snd_ok = 1;
        icade_cur_loop_typ = 0;
        icase_joy_act_clr();

        // Any bit sent this frame sets icade_btn_on_cnt to 99999. Other positive values count down
        // by one per frame without bits, and 99999 itself is left unchanged.
        if (icade_joy_mem != 0) {
            icade_btn_on_cnt = 99999;
        } else if (icade_btn_on_cnt > 0 && icade_btn_on_cnt != 99999) {
            icade_btn_on_cnt--;
        }

        // While zooming, the direction bits in 0xC9 are removed from every output mask.
        if (zoom_down_flg != 0 || zoom_up_flg != 0) {
            global_trg &= ~0xC9L;
            global_joy &= ~0xC9L;
            global_trg &= ~0xC9L;

            gameLibWork.joy &= ~0xC9L;
            gameLibWork.joyAdd &= ~0xC9L;
            gameLibWork.joyTrg &= ~0xC9L;
            gameLibWork.joyAddTrg &= ~0xC9L;

            icade_joy_mem &= ~0xC9L;
        }
        //------------------------------------------------------

        gl.joyCntPad = 0;
        // joyPad is set on every frame that button 4 is held, while joyCntPad pulses with repeat.
        // The counter drops by one each frame; the first press sets it to 10, and whenever it
        // falls below 5 while held it gains 5 and pulses again. Traced out, the pulses land at
        // frames 0, 6, 11, 16 and so on.
        gl.joyPad = 0;

        if (gl.joyCntPadCnt > 0)
            gl.joyCntPadCnt--;

        if (gamepad_1p != 0) {
            if (gl.joyCntPadCnt == 0) {
                gl.joyCntPad = _KEY_DIR_SELECT;
                gl.joyCntPadCnt = 10;
            } else if (gl.joyCntPadCnt < 5) {
                gl.joyCntPadCnt += 5;
                gl.joyCntPad = _KEY_DIR_SELECT;
            }

            gl.joyPad = _KEY_DIR_SELECT;
        }

        st_select_key = 0;
    }

    /// <summary>
    /// Turns the pending cursor delta into a direction, with x checked first: negative x gives 3,
    /// positive x 1, negative y 0, positive y 2, and no delta -1. With tag 2048 the direction is
    /// stored in icade_btn_num_trg. When the matching direction tag is set, that tagged button's
    /// bit is posted as a trigger; dir holds one value, so at most one button fires per call.
    /// </summary>
    void btntrg_tag_typ_set()
    {
        long trg;

        int dir;

        dir = -1;

        if (sys_menu_csr_add_x < 0) dir = 3;
        else if (sys_menu_csr_add_x > 0) dir = 1;
        else if (sys_menu_csr_add_y < 0) dir = 0;
        else if (sys_menu_csr_add_y > 0) dir = 2;

        if ((tag_typ_flg & 2048) != 0) {
            if (dir == 3 || dir == 1 || dir == 0 || dir == 2) {
                icade_btn_num_trg = dir;
            }
        }

        if ((tag_typ_flg & 128) != 0 && dir == 0) {
            trg = dim_key_tag_dir_btn_get(128);
            gameLibWork.joyTrg |= trg;
            gameLibWork.joyAddTrg |= trg;
            gameLibWork.joyNowTrg |= trg;
            icade_joy_mem |= trg;
        } else if ((tag_typ_flg & SYS_KEY_BUTTON_OFF) != 0 && dir == 2) {
            trg = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_OFF);
            gameLibWork.joyTrg |= trg;
            gameLibWork.joyAddTrg |= trg;
            gameLibWork.joyNowTrg |= trg;
            icade_joy_mem |= trg;
        }

        if ((tag_typ_flg & SYS_KEY_BUTTON_MOVE_END) != 0 && dir == 3) {
            trg = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_MOVE_END);
            gameLibWork.joyTrg |= trg;
            gameLibWork.joyAddTrg |= trg;
            gameLibWork.joyNowTrg |= trg;
            icade_joy_mem |= trg;
        } else if ((tag_typ_flg & SYS_KEY_BUTTON_ON) != 0 && dir == 1) {
            trg = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_ON);
            gameLibWork.joyTrg |= trg;
            gameLibWork.joyAddTrg |= trg;
            gameLibWork.joyNowTrg |= trg;
            icade_joy_mem |= trg;
        }
    }


    /// <summary>
    /// Moves the grid cursor by (addx, addy) and does nothing until check_dim_key_get has built a
    /// row. Rows wrap, so going up from row 0 lands on the last row and going down past the last
    /// row lands on row 0. The table is 10 columns wide, and a negative column gets 10 added.
    /// </summary>
    void dim_key_csr_move(int addx, int addy)
    {
        if (check_key_dim_y > 0) {

            if (addx != 0 || addy != 0) {
                int move_x, move_y;
                int old_csr_x = check_dim_key_csr_x;
                int old_csr_y = check_dim_key_csr_y;

                check_dim_key_csr_x += addx;
                check_dim_key_csr_y += addy;

                while (check_dim_key_csr_y < 0) {
                    check_dim_key_csr_y += check_key_dim_y;
                }
                while (check_dim_key_csr_y >= check_key_dim_y) {
                    check_dim_key_csr_y = 0;
                }

                while (check_dim_key_csr_x < 0) { check_dim_key_csr_x += 10; }
                // Empty cells (-1) are skipped. Moving right onto one wraps to column 0 with
                // move_x 1, while moving left, or loop type 0, steps left with move_x -1. For
                // example, with three buttons and the cursor on column 2, addx 1 reaches the
                // padding in column 3 and wraps to column 0.
                move_x = move_y = 0;
                while (
                       check_dim_key_csr_x >= 0 &&
                       check_dim_key_csr_y >= 0 &&
                       check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y] == -1
                       )
                {
                    if (
                       addx > 0) {
                        check_dim_key_csr_x = 0;
                        move_x = 1;
                    } else if (
                              addx < 0 ||
                              icade_cur_loop_typ == 0) {
                        check_dim_key_csr_x--;
                        move_x = -1;
                    }
                    if (icade_cur_loop_typ == 1) {
                        if (addy > 0) {
                            check_dim_key_csr_y = 0;
                            move_y = 1;
                        } else if (
                                  addy < 0) {
                            check_dim_key_csr_y--;
                            move_y = -1;
                        }
                    }
                }

                // The loop stops once x or y goes below 0, and these clamps put the cursor back on
                // column or row 0.
                if (check_dim_key_csr_x < 0) {
                    check_dim_key_csr_x = 0;
                }

                if (check_dim_key_csr_y < 0) {
                    check_dim_key_csr_y = 0;
                }

                int snd = icade_cur_snd_ok;

                // A wrap sends a bit when its tag allows it: move_x 1 with 8192 sends 64, move_x
                // -1 with 16384 sends 128, move_y 1 with 32768 sends 8, and move_y -1 with 65536
                // sends 1. When that happens, the landing cell is stored in icade_page_over_x and
                // icade_page_over_y and the cursor sound is muted.
                if (move_x != 0 || move_y != 0) {
                    long code;

                    code = 0;
                    if (move_x > 0 && (tag_typ_flg & 8192) != 0) {
                        code |= 64;
                    } else if (move_x < 0 && (tag_typ_flg & 16384) != 0) {
                        code |= 128;
                    }
                    if (move_y > 0 && (tag_typ_flg & 32768) != 0) {
                        code |= 8;
                    } else if (move_y < 0 && (tag_typ_flg & 65536) != 0) {
                        code |= 1;
                    }

                    if (code != 0) {
                        gameLibWork.joyTrg |= code;
                        gameLibWork.joyAddTrg |= code;
                        gameLibWork.joyNowTrg |= code;

                        icade_joy_mem |= code;

                        icade_page_over = 1;
                        icade_page_over_x = check_dim_key_csr_x;
                        icade_page_over_y = check_dim_key_csr_y;

                        snd = 0;
                    }
                }

                // Selection and sound happen only in grid mode and only when the cell really
                // changed.
                if (old_csr_x != check_dim_key_csr_x || old_csr_y != check_dim_key_csr_y) {
                    if (dim_key_flg != 0) {
                        icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, snd);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Builds check_key_dim_tbl, indexed [column][row], by taking buttons in raster order from
    /// chk_dim_near_idx. A button starts a new row when its y / 4 is larger than the previous
    /// button's, and the rest of the finished row up to column 9 is set to -1. For example, y
    /// values 40, 41 and 44 give 10, 10 and 11, so the first two share a row. The x and y maxima
    /// end as the widest row and the row count.
    /// </summary>
    void check_dim_key_get()
    {
        int x, y;
        int key_dim_idx;
        int exit_flg = 0;

        check_key_dim_min_idx = -1;
        check_key_dim_x = check_key_dim_y = 0;
        check_key_dim_x_max = check_key_dim_y_max = 0;

        while (exit_flg == 0) {
            key_dim_idx = chk_dim_near_idx(check_key_dim_min_idx);
            if (check_key_dim_min_idx == -1 && key_dim_idx != -1) {
                check_key_dim_sx = 0;
                check_key_dim_sy = 0;
                check_key_dim_min_idx = key_dim_idx;
            } else if (key_dim_idx != -1) {
                y = (int)sys_button_key[key_dim_idx, 1] / 4;
                if (y > check_key_dim_min_y) {
                    for (int tmp = check_key_dim_x; tmp < 10; tmp++) {
                        check_key_dim_tbl[tmp][check_key_dim_y] = -1;
                    }
                    check_key_dim_y++;
                    check_key_dim_y_max = check_key_dim_y;
                    if (check_key_dim_x_max < check_key_dim_x) {
                        check_key_dim_x_max = check_key_dim_x;
                    }
                    check_key_dim_x = 0;
                }

                check_key_dim_min_idx = key_dim_idx;
            } else {
                exit_flg = 1;
            }
            if (exit_flg == 0 && check_key_dim_min_idx != -1) {
                check_key_dim_tbl[check_key_dim_x][check_key_dim_y] = check_key_dim_min_idx;
                check_key_dim_min_x = (int)sys_button_key[check_key_dim_min_idx, 0] / 4;
                check_key_dim_min_y = (int)sys_button_key[check_key_dim_min_idx, 1] / 4;
                check_key_dim_x++;
            }
        }


        // The loop leaves the last row open, so it is closed here; with no buttons both counts
        // stay 0.
        if (check_key_dim_x > 0) {
            for (int tmp = check_key_dim_x; tmp < 10; tmp++) {
                check_key_dim_tbl[tmp][check_key_dim_y] = -1;
            }
            check_key_dim_y++;
            check_key_dim_y_max = check_key_dim_y;
            if (check_key_dim_x_max < check_key_dim_x) {
                check_key_dim_x_max = check_key_dim_x;
            }
        }

        // check_dim_key_csr_num is a pending request to put the cursor on a button number. A
        // negative wait becomes 0 once the grid has cells, and a positive wait delays the search
        // by one frame per call. The first cell in row order with a matching KEY_DIR_SC_UP value
        // wins; with no match or an empty grid the cursor goes to (0,0). The request is then
        // cleared to -1.
        if (check_dim_key_csr_num != -1) {

            if (check_dim_key_csr_num_chg_wait < 0 && check_key_dim_x_max > 0 && check_key_dim_y_max > 0) {
                check_dim_key_csr_num_chg_wait = 0;
            }

            if (check_dim_key_csr_num_chg_wait == 0) {
                if (check_key_dim_x_max > 0 && check_key_dim_y_max > 0) {
                    int csr_x, csr_y;
                    int csr_set_flg = 0;
                    csr_x = csr_y = 0;
                    y = 0;
                    for (; y < check_key_dim_y_max; y++) {
                        x = 0;
                        for (; x < check_key_dim_x_max; x++) {
                            check_key_dim_min_idx = check_key_dim_tbl[x][y];
                            if (check_key_dim_min_idx != -1) {
                                int key_num = (int)sys_button_key[check_key_dim_min_idx, KEY_DIR_SC_UP];
                                if (key_num == check_dim_key_csr_num) {
                                    csr_x = x;
                                    csr_y = y;
                                    csr_set_flg = 1;
                                    break;
                                }
                            }
                        }
                        if (csr_set_flg != 0) {
                            break;
                        }
                    }
                    check_dim_key_csr_x = csr_x;
                    check_dim_key_csr_y = csr_y;
                } else {
                    check_dim_key_csr_x = 0;
                    check_dim_key_csr_y = 0;
                }
                check_dim_key_csr_num = -1;
            } else if (check_dim_key_csr_num_chg_wait > 0) {
                check_dim_key_csr_num_chg_wait--;
            }
        }

    }

    /// <summary>
    /// Returns the active button with the smallest key cy * SYS_KEY_BUTTON_MOVE_END + cx that is
    /// strictly above the key of button idx, with coordinates divided by 4. An idx of -1 starts
    /// from the first button, and -1 is returned when none is left. Only buttons whose column 11 is
    /// 10 or in 14..44 count. Two buttons in the same 4×4 cell share a key, so only the lower index
    /// is ever returned.
    /// </summary>
    int chk_dim_near_idx(int idx)
    {

        int i;
        int key_idx;

        int r;
        int tmp_r;
        int cx, cy;

        r = 9999999;
        cx = cy = 0;
        key_idx = -1;
        if (idx != -1) {
            cx = (int)sys_button_key[idx, 0] / 4;
            cy = (int)sys_button_key[idx, 1] / 4;
            idx = cy * SYS_KEY_BUTTON_MOVE_END + cx;
        }

        for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
            if (sys_button_key[i, KEY_DIR_SC_UP] != -1) {
                int key_num = (int)sys_button_key[i, 11];
                bool kanji_key_flg = key_num == 10 || (key_num >= 14 && key_num <= 44);
                if (kanji_key_flg) {
                    cx = (int)sys_button_key[i, 0] / 4;
                    cy = (int)sys_button_key[i, 1] / 4;
                    tmp_r = cy * SYS_KEY_BUTTON_MOVE_END + cx;
                    if (tmp_r < r && tmp_r > idx) {
                        r = tmp_r;
                        key_idx = i;
                    }
                }
            }
        }

        return key_idx;
    }

    /// <summary>
    /// Rebuilds each active button's hit rectangle (columns 0–3: x, y, width, height) from its base
    /// in columns 4–7. It then makes KEY_DIR_1 passes, each trying to push every side out by one
    /// unit, and a side grows only if the result overlaps no other active button (buttons in state
    /// 5 are ignored). Overlap is strict, so edges may touch: A spanning 0..10 and B starting at 12
    /// lets A grow to 11, then 12, and stop. Earlier buttons grow first in each pass.
    /// </summary>
    void sys_key_resize()
    {
        int x;
        int y;
        int index;

        //-----------------------------
        // 座標補正
        //-----------------------------

        for (x = 0; x < KEY_ALL_WORK_IDX; x++) {
            int key_dim_idx = (int)sys_button_key[x, KEY_DIR_SC_UP];
            if (key_dim_idx != -1) {
                sys_button_key[x, 0] = sys_button_key[x, 4];
                sys_button_key[x, 1] = sys_button_key[x, 5];
                sys_button_key[x, 2] = sys_button_key[x, 6];
                sys_button_key[x, 3] = sys_button_key[x, 7];
            }
        }

        for (y = 0; y < KEY_DIR_1; y++) {
            for (x = 0; x < KEY_ALL_WORK_IDX; x++) {
                int key_dim_idx = (int)sys_button_key[x, KEY_DIR_SC_UP];
                if (key_dim_idx != -1) {
                    for (int y_2 = 0; y_2 < 4; y_2++) {
                        int x1 = (int)sys_button_key[x, 0];
                        int y1 = (int)sys_button_key[x, 1];
                        int x2 = (int)sys_button_key[x, 0] + (int)sys_button_key[x, 2];
                        int y2 = (int)sys_button_key[x, 1] + (int)sys_button_key[x, 3];
                        bool skip = false;
                        switch (y_2) {
                        case 0: x1--; break;
                        case 1: y1--; break;
                        case 2: x2++; break;
                        case 3: y2++; break;
                        }

                        for (index = 0; index < KEY_ALL_WORK_IDX; index++) {
                            int check_pos_key_dim_idx = (int)sys_button_key[index, KEY_DIR_SC_UP];
                            int enable_keystate = (int)sys_button_key[index, KEY_DIR_SC_DN];

                            if (check_pos_key_dim_idx != -1 && x != index && enable_keystate != 5) {
                                int x1_2 = (int)sys_button_key[index, 0];
                                int y1_2 = (int)sys_button_key[index, 1];
                                int x2_2 = (int)sys_button_key[index, 0] + (int)sys_button_key[index, 2];
                                int y2_2 = (int)sys_button_key[index, 1] + (int)sys_button_key[index, 3];

                                if (x1 < x2_2 && x2 > x1_2 && y1 < y2_2 && y2 > y1_2) {
                                    skip = true;
                                    break;
                                }
                            }
                        }

                        if (!skip) {
                            sys_button_key[x, 0] = x1;
                            sys_button_key[x, 1] = y1;
                            sys_button_key[x, 2] = x2 - x1;
                            sys_button_key[x, 3] = y2 - y1;
                        }
                    }
                }
            }
        }

    }

    //-------------------------------------------------------
    // スクリーンタッチ位置でのキーチェック
    //-------------------------------------------------------
    void sys_key_chk(int x, int y, int action)
    {
        // Hit-tests the point (x, y) after sys_key_resize. Action 1 is a press and sets held plus
        // trigger bits, action 3 sets held bits only, action 2 only resizes, and any other action
        // returns at once. A hit on a state-1 button sets the selected number, and a state-5 hit
        // after another button already fired stops the scan. The bit is 1 << column 11; it reaches
        // gameLibWork only while icade_btn_on_cnt is positive, and reaches icade_joy_mem either
        // way.
        int i;
        long key_bit;

        gameSystem.GameLib gl = gameLibWork;

        if (action != 1 &&
            action != 3 &&
            action != 2) {

            return;
        }
        sys_key_resize();
        int in_count = 0;
        for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
            int key_dim_idx = (int)sys_button_key[i, KEY_DIR_SC_UP];
            if (key_dim_idx != -1) {
                // The test is half-open: a point on the right or bottom edge lies outside the
                // button.
                if (x >= sys_button_key[i, 0] && x < sys_button_key[i, 0] + sys_button_key[i, 2] &&
                    y >= sys_button_key[i, 1] && y < sys_button_key[i, 1] + sys_button_key[i, 3]) {

                    if (action == 1 || action == 3) {
                        bool snd_flg = false;

                        int key_state = (int)sys_button_key[i, KEY_DIR_SC_DN];
                        if (key_state == 1) {
                            gl.selNum = shared_data._selNum = key_dim_idx;
                            snd_flg = true;
                        }
                        snd_flg = true;

                        if (in_count > 0 && sys_button_key[i, KEY_DIR_SC_DN] == 5) {
                            break;
                        }

                        //------------
                        // 決定
                        //------------
                        if (snd_flg && icade_not_flip_flg == 0) {
                            key_bit = 1L << (int)sys_button_key[i, 11];

                            if (icade_btn_on_cnt > 0) {
                                gameLibWork.joy       |= key_bit;
                                gameLibWork.joyAdd    |= key_bit;
                                if (action == 1) {
                                    gameLibWork.joyTrg    |= key_bit;
                                    gameLibWork.joyAddTrg |= key_bit;
                                    gameLibWork.joyNowTrg |= key_bit;
                                    shared_data.menu_select_flg = 1;
                                }
                                in_count++;
                            }
                            icade_joy_mem |= key_bit;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each call drops column 14 of every active button by one. At 0 or below, the slot's
    /// KEY_DIR_SC_UP becomes -1, which every loop here treats as an unused slot.
    /// </summary>
    void sys_key_time_chk()
    {
        int i;

        for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
            if (sys_button_key[i, KEY_DIR_SC_UP] != -1) {

                sys_button_key[i, 14] += -1;

                if (sys_button_key[i, 14] <= 0) {
                    sys_button_key[i, KEY_DIR_SC_UP] = -1;
                }
            }
        }

    }

    /// <summary>
    /// Records a button request and its tag. Tag 0 changes no flags, any other tag sets bit (tag
    /// &amp; KEY_DIR_17) in tag_typ_flg, and tag 1 also turns on grid mode. Both flags are cleared
    /// at the end of dim_key_move_ctrl, so they last one frame.
    /// </summary>
    void sys_key_req_num_tag(int num, int tag)
    {
        if (tag != 0) {
            if (tag == 1) {
                dim_key_flg = 1;
            }
            tag_typ_flg |= (1 << (tag & KEY_DIR_17));
        }
        sys_key_req_num = num;
        sys_key_req_tag = tag;
    }

    // Initialize the icade button assignments in the save data
    void icade_btn_data_init() {
        // The seven entries before the -1 sentinel go to save slots 102 through 108, one button
        // number per slot. The tables built by icade_joy_data_work_set read these slots.
        int i;

        // Button mappings
        short[] ary = new short[] { 0x09, 0x0b, 0x04, 0x08, 0x0a, 0x07, 0x05, -1 };

        //    config button
        for (i = 0; ary[i] != -1; i++) {
            gameLibWork.sys_save[102 + i] = (sbyte)ary[i];
        }
    }

    /**
     * Returns true when any button assignment in the save data is still 0.
     */
    bool icade_btn_data_init_chk() {
        // A zero in slot 102 answers at once; otherwise the first zero found in slots 102..108
        // ends the scan.
        bool ret = false;

        if (gameLibWork.sys_save[102] == 0) {
            ret = true;
        } else {
            for (int i = 102; i <= 108; i++) {
                if (gameLibWork.sys_save[i] == 0) {
                    ret = true;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// The grid is rebuilt before input is read, so this frame's cursor moves and cell lookups see
    /// the current buttons.
    /// </summary>
    void icade_key_ctrl() {
        check_dim_key_get();
        dim_key_move_ctrl();
    }

    /// <summary>
    /// Clears every button's pending action; dim_key_move_ctrl calls this each frame, so an action
    /// request lasts one frame.
    /// </summary>
    void icase_joy_act_clr() {
        int i;
        for (i = 0; i < KEY_DIR_SC_UP; i++) {
            icade_joy_act[i] = 0;
        }
    }

    /// <summary>
    /// Maps a key code to a table index and then to a button number, and ignores a code that maps
    /// to -1.
    /// </summary>
    void xplay_btn_act_req(int keyCode, int type) {
        int idx;
        int i;

        idx = icade_key_code_tbl_idx_get(keyCode);

        if (idx != -1) {
            i = icade_key_code_idx_get(idx);
            icase_joy_act_req_set(i, type);
        }
    }

    /// <summary>
    /// Requests an action for the button stored in save slot idx and ignores indexes outside
    /// 102..108.
    /// </summary>
    void icase_joy_act_req(int idx, int type) {
        int i;
        if (idx >= 102 && idx <= 108) {
            i = gameLibWork.sys_save[idx];
            icase_joy_act_req_set(i, type);
        }
    }

    /// <summary>
    /// Only buttons 4 and up that icade_joy_data_work_set marked for action checking accept a
    /// request. type + 1 is stored so that 0 can mean no request; for example, type 0 stores 1,
    /// which picks column 0 of the button's row.
    /// </summary>
    void icase_joy_act_req_set(int idx, int type) {
        if (idx >= 4 && idx < KEY_DIR_SC_UP && icade_joy_act_chk[idx] != 0) {
            icade_joy_act[idx] = (sbyte)(type + 1);
        }
    }

    /// <summary>
    /// Reads the bits for button idx from row icade_joy_data_idx[idx] of icade_joy_tbl. A button
    /// without action checking always gives column 0. The others give column act_num - 1 while an
    /// action is pending and 0 otherwise. icade_joy_data_get treats -2 and -3 as escape and menu.
    /// </summary>
    long icase_joy_act_chk(int idx) {
        int act_num, data_idx;
        long ret = 0;
        data_idx = icade_joy_data_idx[idx];
        if (icade_joy_act_chk[idx] != 0) {
            act_num = icade_joy_act[idx];
            if (act_num > 0) {
                ret = icade_joy_tbl[data_idx][act_num - 1];
            }
        } else {
            ret = icade_joy_tbl[data_idx][0];
        }
        return ret;
    }

    /// <summary>
    /// Buttons 0–3 keep the fixed rows 0–3 and no action check. Each button from 4 upward is looked
    /// up in slots 102..108; its slot offset picks row 4 + offset, and data_idx_seq turns on action
    /// checking for slots 105–108 only. For example, sys_save[105] == 7 gives button 7 row 7 and
    /// action checking. A button found in no slot keeps its earlier values.
    /// </summary>
    void icade_joy_data_work_set() {
        int i;
        int j;
        int k;
        var data_idx_seq = new sbyte[] { 0, 0, 0, 1, 1, 1, 1 };

        icade_joy_data_idx[0] = 0;
        icade_joy_data_idx[1] = 1;
        icade_joy_data_idx[2] = 2;
        icade_joy_data_idx[3] = 3;
        icade_joy_act_chk[0] = 0;
        icade_joy_act_chk[1] = 0;
        icade_joy_act_chk[2] = 0;
        icade_joy_act_chk[3] = 0;
        for (i = 4; i < KEY_DIR_SC_UP; i++) {
            k = -1;
            for (j = 102; j <= 108; j++) {
                if (gameLibWork.sys_save[j] == i) {
                    k = j;
                    break;
                }
            }
            if (k != -1) {
                var index = k - 102;
                icade_joy_data_idx[i] = (sbyte)(4 + index);
                icade_joy_act_chk[i] = data_idx_seq[index];
            }
        }

        icase_joy_act_clr();

    }

    // Collects the joy bits assigned to the given button (all buttons when out of range)
    long icade_joy_data_get(int btnNum) {
        // A number at or above KEY_DIR_SC_UP uses mask 4095 (bits 0–11); any other number uses a
        // single bit, so button 2 gives 4. Only buttons set in icade_button_selected count. The
        // escape and menu flags are reset on every call, even when a negative number or a nonzero
        // icade_not_flip_flg returns 0. Results of -2 and -3 set those flags and are never merged
        // into the bits.
        int i;
        int addbit;

        long ret = 0;

        code_escape_on = code_menu_on = false;

        if (btnNum < 0 || icade_not_flip_flg != 0) {
            return 0;
        }

        if (btnNum >= KEY_DIR_SC_UP) {
            addbit = 4095;
        } else {
            addbit = (1 << btnNum);
        }
        for (i = 0; i < KEY_DIR_SC_UP; i++) {
            if ((addbit & (1 << i)) != 0 && icade_button_selected[i]) {
                long t = icase_joy_act_chk(i);
                if (t == -2) {
                    code_escape_on = true;
                } else if (t == -3) {
                    code_menu_on = true;
                } else if (t != 0) {
                    ret |= t;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the first active slot whose column typ equals dat, or -1 if there is none.
    /// </summary>
    int sys_button_key_idx_get(int typ, int dat) {
        int i;
        int ret = -1;
        for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
            if (sys_button_key[i, KEY_DIR_SC_UP] != -1 && sys_button_key[i, typ] == dat) {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Tag 0, no matching button, or a column 11 of 0 each give 0; otherwise the result is 1
    /// &lt;&lt; column 11.
    /// </summary>
    long dim_key_tag_joy_get(int tag) {
        long ret = 0;

        if (tag != 0) {
            int key_dim_idx = sys_button_key_idx_get(KEY_DIR_SC_DN, tag);
            if (key_dim_idx != -1) {
                int add_bit = (int)sys_button_key[key_dim_idx, 11];
                if (add_bit != 0) {
                    ret = (1L << add_bit);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Collects up to two tagged bits, one for each pair of directions. The first pair checks tag
    /// bit 128 with button 0 selected (tag 7) before SYS_KEY_BUTTON_OFF with button 2 selected (tag
    /// 9). The second pair checks SYS_KEY_BUTTON_MOVE_END with button 3 selected (tag 10) before
    /// SYS_KEY_BUTTON_ON with button 1 selected (tag 8).
    /// </summary>
    long dim_key_tag_dir_btn_get(int tagFlg) {
        long ret = 0;
        int tag = 0;

        if ((tagFlg & 128) != 0 && icade_button_selected[0]) tag = 7;
        else if ((tagFlg & SYS_KEY_BUTTON_OFF) != 0 && icade_button_selected[2]) tag = 9;
        ret |= dim_key_tag_joy_get(tag);

        tag = 0;
        if ((tagFlg & SYS_KEY_BUTTON_MOVE_END) != 0 && icade_button_selected[3]) tag = 10;
        else if ((tagFlg & SYS_KEY_BUTTON_ON) != 0 && icade_button_selected[1]) tag = 8;

        ret |= dim_key_tag_joy_get(tag);

        return ret;
    }

    /**
     * Get button number for grid coordinates, or -1.
     */
    int icade_pos_num_get(int x, int y) {
        // x must be within the 10 columns and y within the built rows of check_key_dim_tbl.
        int key_num = -1;
        int key_dim_idx = check_key_dim_tbl[x][y];

        if (key_dim_idx != -1) {
            key_num = (int)sys_button_key[key_dim_idx, KEY_DIR_SC_UP];
        }

        return key_num;
    }

    /**
     * Selects the button at the given grid coordinates.
     *
     * @param snd - plays the cursor sound when not 0
     */
    void icade_csr_move_num_set(int x, int y, int snd) {
        int num;

        // A negative number leaves the selection unchanged and plays no sound; otherwise gl.selNum
        // and shared_data._selNum both take the number.
        gameSystem.GameLib glp = gameLibWork;
        num = icade_pos_num_get(x, y);
        if (num >= 0) {
            glp.selNum = shared_data._selNum = num;
            if (snd != 0) {
                snd_req_sub(glp, KEY_DIR_7, 1);
            }
        }
    }
}
