/*
 * Runs one input step of the paid shop menu on the shared GameLib state. It reads the key masks
 * joyTrg and joyCnt, plays a cursor or confirm sound, and moves a state machine held in selSys,
 * selGrp, selItm, selAsk, genFlg and genCnt. selSys 0 is the group list. selSys 1 runs the chosen
 * group: a purchase that can be undone (group 0), weapon or seed draws (group 1), yes/no prompts
 * (groups 2, 3 and 5) or a web view (group 4). Draws are made by gatya_play, and later calls
 * remove its effect objects and build result text in code_put_work_str. When a balance or capacity
 * check fails, a dialog with dialogFlg 4 is raised instead of moving on.
 */
using UnityEngine;

public partial class gameSystem {
    private void kakin_chk_ctrl(gameSystem.GameLib app) {
        // decide is this call's confirm flag. It is 1 when a touch lands on the entry that is
        // already selected, and 2 in the group 0 prompts when the back key was pressed. A single
        // later test can then treat a tap and the select key alike.
        int decide = 0;
        // Bit 26 of cptDrw is set on every call. The event draw exit further down is the one place
        // in this method that clears it again.
        app.cptDrw |= 67108864;
        // With the shop flag clear, a regular menu open and no title jump, input belongs to
        // menu_ctrl. The method hands off and returns before touching any shop state.
        if (app.kakin_shop_flg == 0 && app.mnuFlg != 0 && app.title_jump == 0) {
            menu_ctrl(app);
            return;
        }
        // selSys 0 is the group list. The back key, a one-time button gate and then touch or
        // select input are tested in that order, and only the first that applies acts this call.
        if (app.selSys == 0) {
            // How backing out works depends on kakin_shop_flg. At 0 it writes script variables 276
            // and 277; otherwise it sets the flag to 99. not_flip_cnt is set to 1 either way.
            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                snd_req_sub(app, KEY_DIR_8, 1);
                if (app.kakin_shop_flg == 0) {
                    app.scr_hensu[276] = 1;
                    app.scr_hensu[277] = 0;
                } else {
                    app.kakin_shop_flg = 99;
                }
                app.not_flip_cnt = 1;
            } else if (app.sys_save[KEY_DIR_ASTER] == 0) {
                // Until sys_save entry KEY_DIR_ASTER is nonzero, the list ignores all other input.
                // The first key in mask 17408 sets that entry and writes it out with
                // data_idx_save, which opens the gate for later calls.
                if ((app.joyTrg & 17408L) != 0L) {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    app.sys_save[KEY_DIR_ASTER] = 1;
                    data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
                }
            } else {
                // Touch selection runs only when none of the bits in 1225 are set in joyCnt. A
                // first tap on a group moves the cursor and rebuilds the view with
                // kakin_sel_ctrl_init. A second tap on the same group sets decide, so two taps act
                // like the select key.
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 507904L) != 0L) {
                    int grp = get_sc_key_idx(app.joyTrg & 507904L);
                    if (app.selGrp != (int)grp) {
                        app.selGrp = grp;
                        kakin_sel_ctrl_init(app, (int)app.selGrp);
                        snd_req_sub(app, KEY_DIR_7, 1);
                    } else {
                        decide = 1;
                    }
                }
                if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                    // Group 2 opens only while the balance in kakin_hensu slot 0 is below 13000;
                    // at 13000 or more the confirm is swallowed without a sound. Each accepted
                    // group enters selSys 1 with selItm 0 and selAsk 1, and group 1 then overrides
                    // selItm.
                    if (app.selGrp != 2 || sint_get(app, app.kakin_hensu, 0) < 13000) {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.sftKeyChg = 3;
                        app.selSys = 1;
                        app.selItm = 0;
                        app.selAsk = 1;
                        // Group 0 builds its list with shop_menu_make. Group 1 starts on the mode
                        // chooser, selItm 8, with mode 0. Group 4 opens a 900 by 500 web view
                        // centred across screen_width: with a width of 960, x is (960 - 900) / 2 =
                        // 30.
                        if (app.selGrp == 0) {
                            shop_menu_make(app, 9, 0);
                        } else if (app.selGrp == 1) {
                            app.selItm = 8;
                            app.kakin_gatya_mode = 0;
                        } else if (app.selGrp == 4) {
                            int view_w = 900;
                            int view_h = 500;
                            int x = (screen_width - view_w) / 2;
                            int y = KEY_DIR_26;
                            web_view_req("http://www.publisher.example/asct/asct.html", x, y, view_w, view_h);
                        }
                    }
                } else {
                    // Without a confirm this call, sel_ctrl moves the cursor, and its result
                    // becomes the new group after being narrowed to sbyte.
                    app.selGrp = (sbyte)sel_ctrl(app);
                }
            }
        } else if (app.selSys == 1) {
            // Group 0 purchase flow. selItm 0 is the entry prompt, 2 to 4 run select_shop_item,
            // and 1 is a two-way prompt that either returns to the item states or leaves. selItm 5
            // offers to commit or undo, and 6 waits for a key before returning to the list.
            if (app.selGrp == 0) {
                if (app.selItm == 0) {
                    // Backing out of the entry prompt restores the list title in the current
                    // language.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selSys = 0;
                        if (gameSystem.japan) {
                            app.menu_title = "ＳＨＯＰ";
                        } else {
                            app.menu_title = "Shop";
                        }
                    } else if ((app.joyTrg & 17408L) != 0L) {
                        // Entering the item states snapshots the balance into keep_kakin_point and
                        // copies the first 2000 scr_flg entries into mem_flg_btl. These are the
                        // values written back if the purchase is undone in selItm 5.
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selItm = 2;
                        app.selAsk = 0;
                        app.keep_kakin_point = sint_get(app, app.kakin_hensu, 0);
                        int idx = 0;
                        while (idx < 2000) {
                            app.mem_flg_btl[idx] = app.scr_flg[idx];
                            idx++;
                        }
                    }
                } else if (app.selItm == 1) {
                    // selItm 1 is a yes/no prompt on selAsk 0 or 1. The back key sets decide to 2,
                    // which later forces selAsk to 1, so backing out counts as choosing the second
                    // answer.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                        decide = 2;
                    }
                    // Touches use mask 49152. Tapping the answer already highlighted sets decide
                    // to 1; any other tap only moves selAsk and plays the cursor sound.
                    if ((app.joyCnt & 1225L) == 0L && decide == 0 && (app.joyTrg & 49152L) != 0L) {
                        int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                        if (app.selAsk != key_idx) {
                            app.selAsk = key_idx;
                            snd_req_sub(app, KEY_DIR_7, 1);
                        } else {
                            decide = 1;
                        }
                    }
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                        if (decide == 2) {
                            app.selAsk = 1;
                            snd_req_sub(app, KEY_DIR_8, 1);
                        } else {
                            snd_req_sub(app, KEY_DIR_8, 1);
                        }
                        // Answer 0 returns to the item states. For the other answer, the balance
                        // is compared with the snapshot. If it changed, the commit prompt selItm 5
                        // opens with answer 1 preselected. If it did not, the menu goes straight
                        // back to the group list with nothing to undo.
                        if (app.selAsk == 0) {
                            app.selItm = 2;
                            app.sftKeyChg = 3;
                        } else if (app.keep_kakin_point != sint_get(app, app.kakin_hensu, 0)) {
                            app.selItm = 5;
                            app.selAsk = 1;
                            app.sftKeyChg = 3;
                        } else {
                            app.sftKeyChg = 4;
                            app.selSys = 0;
                            if (gameSystem.japan) {
                                app.menu_title = "ＳＨＯＰ";
                            } else {
                                app.menu_title = "Shop";
                            }
                            kakin_sel_ctrl_init(app, (int)app.selGrp);
                        }
                    } else if ((app.joyTrg & 9L) != 0L) {
                        // Keys in mask 9 flip the answer. Because + binds tighter than &, (selAsk
                        // + 1) & 1 turns 0 into 1 and 1 into 0.
                        snd_req_sub(app, KEY_DIR_7, 1);
                        app.selAsk = (int)(app.selAsk + 1 & 1);
                    }
                } else if (app.selItm >= 2 && app.selItm <= 4) {
                    // select_shop_item handles item states 2 through 4 with the same argument 9
                    // that was passed to shop_menu_make when the group opened.
                    select_shop_item(app, 9);
                } else if (app.selItm == 5) {
                    // selItm 5 uses the same yes/no input handling as selItm 1, including the back
                    // key forcing answer 1.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                        decide = 2;
                    }
                    if ((app.joyCnt & 1225L) == 0L && decide == 0 && (app.joyTrg & 49152L) != 0L) {
                        int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                        if (app.selAsk != key_idx) {
                            app.selAsk = key_idx;
                            snd_req_sub(app, KEY_DIR_7, 1);
                        } else {
                            decide = 1;
                        }
                    }
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                        if (decide == 2) {
                            app.selAsk = 1;
                            snd_req_sub(app, KEY_DIR_8, 1);
                        } else {
                            snd_req_sub(app, KEY_DIR_8, 1);
                        }
                        // Answer 0 keeps the purchase and hands over to kakin_menu_save_init with
                        // mode 3. Any other answer undoes it: the balance is written back from
                        // keep_kakin_point, the 2000 flags are copied back from mem_flg_btl, and
                        // have_item_list_reset runs before the closing state selItm 6.
                        if (app.selAsk == 0) {
                            kakin_menu_save_init(app, 3);
                        } else {
                            app.selItm = 6;
                            sint_set(app, app.kakin_hensu, 0, app.keep_kakin_point);
                            int idx = 0;
                            while (idx < 2000) {
                                app.scr_flg[idx] = app.mem_flg_btl[idx];
                                idx++;
                            }
                            have_item_list_reset(app);
                        }
                    } else if ((app.joyTrg & 9L) != 0L) {
                        snd_req_sub(app, KEY_DIR_7, 1);
                        app.selAsk = (int)(app.selAsk + 1 & 1);
                    }
                } else if (app.selItm == 6 && (app.joyTrg & 17664L) != 0L) {
                    // Both sound branches make the same call, so the back key and the other keys
                    // in mask 17664 leave selItm 6 the same way.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                        snd_req_sub(app, KEY_DIR_8, 1);
                    } else {
                        snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    app.sftKeyChg = 4;
                    app.selSys = 0;
                    if (gameSystem.japan) {
                        app.menu_title = "ＳＨＯＰ";
                    } else {
                        app.menu_title = "Shop";
                    }
                    kakin_sel_ctrl_init(app, (int)app.selGrp);
                }
            } else if (app.selGrp == 1) {
                // wep_border splits weapon ids into four tiers for the odds list. Tier 0 is below
                // 88, tier 1 is 88 to 115, tier 2 is 116 to 143 and tier 3 is 144 to 171. An id of
                // 172 or more falls in no tier and is not listed.
                int[] wep_border = new int[] { 88, 116, 144, 172 };
                // selItm 8 chooses kakin_gatya_mode. 0 leads to the weapon draw states below, and
                // any other value leads to the seed draw states further down.
                if (app.selItm == 8) {
                    if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L) {
                        int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                        if ((int)app.kakin_gatya_mode != key_idx) {
                            app.kakin_gatya_mode = (byte)key_idx;
                            snd_req_sub(app, KEY_DIR_7, 1);
                        } else {
                            decide = 1;
                        }
                    }
                    // Back returns to the group list and rebuilds it. Select, or a second tap on
                    // the chosen mode, enters that mode at selItm 0 with selAsk 0.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selSys = 0;
                        if (gameSystem.japan) {
                            app.menu_title = "ＳＨＯＰ";
                        } else {
                            app.menu_title = "Shop";
                        }
                        app.sftKeyChg = 4;
                        kakin_sel_ctrl_init(app, (int)app.selGrp);
                    } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selItm = 0;
                        app.selAsk = 0;
                    } else if ((app.joyCnt & 9L) != 0L) {
                        // This toggle reads joyCnt rather than joyTrg, unlike the mask 9 toggles
                        // in the yes/no prompts.
                        snd_req_sub(app, KEY_DIR_7, 1);
                        app.kakin_gatya_mode = (byte)((int)(app.kakin_gatya_mode + 1) & 1);
                    }
                } else if (app.kakin_gatya_mode == 0) {
                    if (app.selItm == 0) {
                        if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 245760L) != 0L) {
                            int key_idx = get_sc_key_idx(app.joyTrg & 245760L);
                            if (app.selAsk != key_idx) {
                                app.selAsk = key_idx;
                                snd_req_sub(app, KEY_DIR_7, 1);
                            } else {
                                decide = 1;
                            }
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.selItm = 8;
                        } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            if (app.selAsk == 0) {
                                app.kakin_gatya_flg = 1;
                            } else if (app.selAsk == 1) {
                                app.kakin_gatya_flg = 2;
                            } else {
                                app.kakin_gatya_flg = 3;
                            }
                            // Before branching, the current selSys, selGrp and selAsk are copied
                            // into selOpt, selUse and selSubMnu. selSubMnu is what the odds list
                            // writes back into selAsk on back. genFlg, selOdr and
                            // gatya_renzoku_flg are cleared for a fresh draw.
                            app.selOpt = app.selSys;
                            app.selUse = app.selGrp;
                            app.selSubMnu = app.selAsk;
                            app.genFlg = 0;
                            app.selOdr = 0;
                            app.gatya_renzoku_flg = 0;
                            // For the two draw entries the checks run in a fixed order. A full
                            // weapon inventory is tested first. For tickets, at least one of item
                            // 304 is then required; for ACP, a balance of at least
                            // gatya_price_tbl[0]. The first failure shows a dialog and clears
                            // kakin_gatya_flg, and passing every check calls menu_save_init.
                            if (app.selAsk < 2) {
                                if (gameSystem.japan) {
                                    if (get_have_wep_num(app) >= get_now_wep_have_max(app)) {
                                        app.dialogFlg = 4;
                                        app.kakin_gatya_flg = 0;
                                        dialog(app, "武器がいっぱいではこもふ危機一髪ができません！");
                                    } else if (app.kakin_gatya_flg == 1 && get_have_item_num(app, 304, 0) <= 0) {
                                        app.dialogFlg = 4;
                                        app.kakin_gatya_flg = 0;
                                        dialog(app, "はこもふチケットが足りません！");
                                    } else if (app.kakin_gatya_flg == 2 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[0]) {
                                        app.dialogFlg = 4;
                                        app.kakin_gatya_flg = 0;
                                        // diaSubStr carries the price line shown with the main
                                        // dialog text, with the amount formatted by
                                        // get_str_large_num.
                                        app.diaSubStr = string.Format("【武器選抜】１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[0], 1));
                                        dialog(app, "ＡＣＰが足りません！");
                                    } else {
                                        menu_save_init(app);
                                    }
                                } else if (get_have_wep_num(app) >= get_now_wep_have_max(app)) {
                                    app.dialogFlg = 4;
                                    app.kakin_gatya_flg = 0;
                                    dialog(app, "Cannot hold anymore weapons!");
                                } else if (app.kakin_gatya_flg == 1 && get_have_item_num(app, 304, 0) <= 0) {
                                    app.dialogFlg = 4;
                                    app.kakin_gatya_flg = 0;
                                    dialog(app, "Cannot play Box Busters without a ticket!");
                                } else if (app.kakin_gatya_flg == 2 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[0]) {
                                    app.dialogFlg = 4;
                                    app.kakin_gatya_flg = 0;
                                    app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[0], 1));
                                    dialog(app, "Not enough ACP!");
                                } else {
                                    menu_save_init(app);
                                }
                            } else if (app.selAsk == 2) {
                                // selItm 3 only waits for the back key.
                                app.selItm = 3;
                            } else {
                                // Entry 3 builds the odds list. It resets paging and touch state
                                // and clears the first KEY_DIR_2 price counters. It then scans
                                // gatya_item_tbl[selOpt][selOdr] once per tier; here both indexes
                                // are 0, since selOpt is set to 0 just below and selOdr was
                                // cleared above.
                                app.selItm = 4;
                                app.selAsk = 0;
                                app.selOpt = 0;
                                menu_flick_init(app);
                                page_window_touch_init(app);
                                app.itemIdx = 0;
                                app.itemIdxSta = 0;
                                app.have_item_list_max = 0;
                                int idx = 0;
                                while (idx < KEY_DIR_2) {
                                    app.shop_price_list[idx] = 0;
                                    idx++;
                                }
                                // Tier i writes its matching ids starting at offset i * KEY_DIR_6
                                // of have_item_list, and shop_price_list[i * 4 + j] counts how
                                // many ids of row j fell into tier i. For example, an id of 120 in
                                // row 2 lands in tier 2 and adds 1 to shop_price_list[10].
                                int i = 0;
                                while (i < 4) {
                                    int cnt = 0;
                                    int j = 0;
                                    while (j < gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr].Length) {
                                        int k = 0;
                                        while (k < gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][j].Length) {
                                            if ((i == 0 && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][j][k] < wep_border[i]) || (i > 0 && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][j][k] >= wep_border[i - 1] && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][j][k] < wep_border[i])) {
                                                app.have_item_list[(int)app.have_item_list_max + cnt] = (short)gameSystem.gatya_item_tbl[(int)app.selOpt][(int)app.selOdr][j][k];
                                                app.shop_price_list[i * 4 + j] += 1;
                                                cnt++;
                                            }
                                            k++;
                                        }
                                        j++;
                                    }
                                    // The max is set to (i + 1) * KEY_DIR_6 instead of being
                                    // advanced by cnt, so each tier owns a fixed block of slots.
                                    // The next tier therefore starts at the next block boundary.
                                    app.have_item_list_max = (short)((i + 1) * KEY_DIR_6);
                                    i++;
                                }
                            }
                        } else if ((app.joyCnt & 1L) != 0L) {
                            // Bit 1 of joyCnt steps the entry back and bit 8 steps it forward,
                            // wrapping within 0 to 3: stepping back from 0 gives 3, and stepping
                            // forward from 3 gives 0.
                            snd_req_sub(app, KEY_DIR_7, 1);
                            app.selAsk -= 1;
                            if (app.selAsk < 0) {
                                app.selAsk = 3;
                            }
                        } else if ((app.joyCnt & 8L) != 0L) {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            app.selAsk++;
                            if (app.selAsk >= 4) {
                                app.selAsk = 0;
                            }
                        }
                    } else if (app.selItm == 1 || app.selItm == 7) {
                        // selItm 7 is an entry into the draw screen. For ACP draws it picks the
                        // price row selOpt from script variable KEY_DIR_7: 2 when that variable is
                        // at least 210, otherwise 1 when it is at least KEY_DIR_ANA_ALL, otherwise
                        // 0. It then carries on as selItm 1.
                        if (app.selItm == 7) {
                            if (app.kakin_gatya_flg == 2) {
                                app.selOpt = 0;
                                if ((int)app.scr_hensu[KEY_DIR_7] >= 210) {
                                    app.selOpt = 2;
                                } else if ((int)app.scr_hensu[KEY_DIR_7] >= KEY_DIR_ANA_ALL) {
                                    app.selOpt = 1;
                                }
                            }
                            app.selItm = 1;
                        }
                        // With genFlg 0 the draw screen is shown and selOdr picks an entry. genFlg
                        // 1 is the count prompt that opens after the checks pass.
                        if (app.genFlg == 0) {
                            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 245760L) != 0L) {
                                int key_idx = get_sc_key_idx(app.joyTrg & 245760L);
                                if (app.selOdr != (int)key_idx) {
                                    app.selOdr = (int)key_idx;
                                    snd_req_sub(app, KEY_DIR_7, 1);
                                } else {
                                    decide = 1;
                                }
                            }
                            // Back is ignored while gatya_event_flg is set. Under an event, select
                            // is accepted only for selOdr 0 or 1.
                            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L && app.gatya_event_flg == 0) {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                app.selItm = 0;
                                app.kakin_gatya_flg = 0;
                            } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                                if (app.gatya_event_flg == 0 || app.selOdr < 2) {
                                    snd_req_sub(app, KEY_DIR_8, 1);
                                    // The entry-menu checks run again with three differences.
                                    // kakin_gatya_flg is kept on failure, so the screen stays
                                    // open. An event skips the ACP check. The price comes from
                                    // gatya_price_tbl[selOpt]. Passing opens the count prompt with
                                    // selEqu 1 preselected.
                                    if (gameSystem.japan) {
                                        if (get_have_wep_num(app) >= get_now_wep_have_max(app)) {
                                            app.dialogFlg = 4;
                                            dialog(app, "武器が持ちきれません！");
                                        } else if (app.kakin_gatya_flg == 1 && get_have_item_num(app, 304, 0) <= 0) {
                                            app.dialogFlg = 4;
                                            dialog(app, "はこもふチケットが足りません！");
                                        } else if (app.kakin_gatya_flg == 2 && app.gatya_event_flg == 0 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[(int)app.selOpt]) {
                                            app.dialogFlg = 4;
                                            app.diaSubStr = string.Format("【武器選抜】１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[(int)app.selOpt], 1));
                                            dialog(app, "ＡＣＰが足りません！");
                                        } else {
                                            app.genFlg = 1;
                                            app.selEqu = 1;
                                        }
                                    } else if (get_have_wep_num(app) >= get_now_wep_have_max(app)) {
                                        app.dialogFlg = 4;
                                        dialog(app, "Cannot hold anymore weapons!");
                                    } else if (app.kakin_gatya_flg == 1 && get_have_item_num(app, 304, 0) <= 0) {
                                        app.dialogFlg = 4;
                                        dialog(app, "Cannot play Box Busters without a ticket!");
                                    } else if (app.kakin_gatya_flg == 2 && app.gatya_event_flg == 0 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[(int)app.selOpt]) {
                                        app.dialogFlg = 4;
                                        app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[(int)app.selOpt], 1));
                                        dialog(app, "Not enough ACP!");
                                    } else {
                                        app.genFlg = 1;
                                        app.selEqu = 1;
                                    }
                                }
                            } else if (app.kakin_gatya_flg == 2) {
                                // Only ACP draws let bits 1 and 8 of joyCnt move selOdr, wrapping
                                // within 0 to 3.
                                if ((app.joyCnt & 1L) != 0L) {
                                    snd_req_sub(app, KEY_DIR_7, 1);
                                    app.selOdr--;
                                    if (app.selOdr < 0) {
                                        app.selOdr = 3;
                                    }
                                } else if ((app.joyCnt & 8L) != 0L) {
                                    snd_req_sub(app, KEY_DIR_7, 1);
                                    app.selOdr++;
                                    if (app.selOdr >= 4) {
                                        app.selOdr = 0;
                                    }
                                }
                            }
                        } else {
                            // Count prompt. A tap in mask 114688 sets selEqu and confirms at once.
                            // selEqu 0 closes the prompt without drawing, 1 is a single draw and 2
                            // is the repeated draw.
                            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 114688L) != 0L) {
                                app.selEqu = get_sc_key_idx(app.joyTrg & 114688L);
                                decide = 1;
                            }
                            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                app.genFlg = 0;
                            } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                app.genFlg = 0;
                                if ((int)app.selEqu >= 1) {
                                    int ng = 0;
                                    if (app.selEqu == 2) {
                                        // The repeated draw needs room for 11 weapons: holding 95
                                        // with a maximum of 100 gives 95 + 11 = 106 > 100, so it
                                        // is refused. For ACP the balance must also reach
                                        // gatya_10_price_tbl[1]. On refusal, genFlg goes back to 1
                                        // so the prompt stays up.
                                        if (get_have_wep_num(app) + 11 > get_now_wep_have_max(app)) {
                                            app.dialogFlg = 4;
                                            ng = 1;
                                            if (gameSystem.japan) {
                                                dialog(app, "武器が持ちきれません！");
                                            } else {
                                                dialog(app, "Cannot hold anymore weapons!");
                                            }
                                            app.not_flip_cnt = 1;
                                            app.genFlg = 1;
                                        } else if (app.kakin_gatya_flg == 2 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_10_price_tbl[1]) {
                                            app.dialogFlg = 4;
                                            ng = 1;
                                            if (gameSystem.japan) {
                                                app.diaSubStr = string.Format("【武器選抜】１１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_10_price_tbl[1], 1));
                                                dialog(app, "ＡＣＰが足りません！");
                                            } else {
                                                app.diaSubStr = string.Format("{0} ACP is required for 11 turns.", get_str_large_num(app, gameSystem.gatya_10_price_tbl[1], 1));
                                                dialog(app, "Not enough ACP!");
                                            }
                                            app.not_flip_cnt = 1;
                                            app.genFlg = 1;
                                        }
                                    }
                                    // Ticket and event draws call gatya_play at once and go to the
                                    // result state selItm 5. ACP draws first pass through the
                                    // confirmation state selItm 9, with a repeated choice recorded
                                    // in gatya_renzoku_flg.
                                    if (ng == 0) {
                                        if ((int)app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0) {
                                            app.selItm = 5;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // gatya_play's return value is kept in gatya_rare,
                                            // which later picks the effect row. It also writes the
                                            // drawn slot into selUse through the out argument.
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        } else {
                                            app.selItm = 9;
                                            if (app.selEqu == 2) {
                                                app.gatya_renzoku_flg = 1;
                                            }
                                            app.selEqu = 1;
                                        }
                                    }
                                }
                            } else if ((app.joyCnt & 128L) != 0L) {
                                // Bits 128 and 64 of joyCnt step selEqu down and up. The top value
                                // is 1 for ticket or event draws and 2 for ACP draws, so the
                                // repeated draw is offered only for ACP. Stepping below 0 wraps to
                                // the top, and stepping past the top wraps to 0.
                                snd_req_sub(app, KEY_DIR_7, 1);
                                app.selEqu -= 1;
                                if ((int)app.selEqu < 0) {
                                    if ((int)app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0) {
                                        app.selEqu = 1;
                                    } else {
                                        app.selEqu = 2;
                                    }
                                }
                            } else if ((app.joyCnt & 64L) != 0L) {
                                snd_req_sub(app, KEY_DIR_7, 1);
                                app.selEqu += 1;
                                int sel_max;
                                if ((int)app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0) {
                                    sel_max = 1;
                                } else {
                                    sel_max = 2;
                                }
                                if ((int)app.selEqu > sel_max) {
                                    app.selEqu = 0;
                                }
                            }
                        }
                    } else if (app.selItm == 9) {
                        // selItm 9 confirms an ACP draw. selEqu 1 runs gatya_play and moves to the
                        // results. Answer 0 or the back key returns to the count prompt.
                        if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L) {
                            app.selEqu = get_sc_key_idx(app.joyTrg & 49152L);
                            decide = 1;
                        }
                        int back = 0;
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            back = 1;
                        } else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            if (app.selEqu == 1) {
                                app.selItm = 5;
                                app.genCnt = 0;
                                app.selEqu = 0;
                                app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                            } else {
                                back = 1;
                            }
                        } else if ((app.joyCnt & 192L) != 0L) {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            app.selEqu = (int)(app.selEqu + 1 & 1);
                        }
                        // Going back reopens the count prompt with the earlier choice: selEqu 2 if
                        // a repeated draw had been chosen, otherwise 1. The flag is cleared after
                        // being read.
                        if (back != 0) {
                            app.selItm = 1;
                            app.genFlg = 1;
                            app.selEqu = 1;
                            if (app.gatya_renzoku_flg != 0) {
                                app.selEqu = 2;
                            }
                            app.gatya_renzoku_flg = 0;
                        }
                    } else if (app.selItm == 6) {
                        // selItm 6 ends a draw when no room is left. genCnt counts down by one per
                        // call from the value set on entry, and only at 0 does a key in mask 17664
                        // return to the group list.
                        if ((int)app.genCnt > 0) {
                            app.genCnt--;
                        } else if ((app.joyTrg & 17664L) != 0L) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.selSys = 0;
                            app.selItm = 0;
                            app.kakin_gatya_flg = 0;
                            app.genFlg = 0;
                        }
                    } else if (app.selItm == 4) {
                        // The odds list has 6 pages for the tier view (selOdr 0) and 3 for each
                        // other table. menu_flick_chk reports a swipe first. Without one,
                        // page_window_touch_ctrl returns the touched page plus 1, and touching the
                        // page already shown only resets the touch state. Codes 2 and 3 jump to
                        // the first or last page.
                        int page_max = 6;
                        if (app.selOdr != 0) {
                            page_max = 3;
                        }
                        int flick = menu_flick_chk(app, (int)app.itemIdxSta, page_max - 1);
                        if (flick == 0) {
                            flick = page_window_touch_ctrl(app, 480, KEY_DIR_4, KEY_DIR_14, KEY_DIR_22, page_max, (int)app.itemIdxSta);
                            if (flick > 0) {
                                if (flick - 1 != (int)app.itemIdxSta) {
                                    snd_req_sub(app, KEY_DIR_8, 1);
                                    menu_flick_set(app, flick - 1, (int)app.itemIdxSta, 1, 0);
                                } else {
                                    page_window_touch_init(app);
                                }
                            }
                        } else if (flick == 2) {
                            menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                        } else if (flick == 3) {
                            menu_flick_set(app, page_max - 1, (int)app.itemIdxSta, 1, 1);
                        }
                        // Keys are read only when no swipe or page touch happened this call.
                        // selOdr ranges over 0 to 4: 0 is the tier view, and 1 to 4 pick table 0
                        // to 3.
                        if (flick == 0) {
                            int old_odr = (int)app.selOdr;
                            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 507904L) != 0L) {
                                app.selOdr = get_sc_key_idx(app.joyTrg & 507904L);
                            }
                            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                app.selItm = 0;
                                app.kakin_gatya_flg = 0;
                                app.selAsk = app.selSubMnu;
                            } else if ((app.joyCnt & 128L) != 0L || (app.joyTrg & _KEY_DIR_SC_UP) != 0L) {
                                // Up or down starts a page slide by setting menu_pos_spd_x to 1 or
                                // -1. On the first or last page it wraps with menu_flick_set
                                // instead.
                                snd_req_sub(app, KEY_DIR_7, 1);
                                if (app.itemIdxSta > 0) {
                                    app.menu_pos_add_x = 0;
                                    app.menu_pos_spd_x = 1;
                                } else {
                                    menu_flick_set(app, page_max - 1, (int)app.itemIdxSta, 1, 1);
                                }
                            } else if ((app.joyCnt & 64L) != 0L || (app.joyTrg & _KEY_DIR_SC_DN) != 0L) {
                                snd_req_sub(app, KEY_DIR_7, 1);
                                if ((int)app.itemIdxSta < page_max - 1) {
                                    app.menu_pos_add_x = 0;
                                    app.menu_pos_spd_x = -1;
                                } else {
                                    menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                                }
                            } else if ((app.joyCnt & 1L) != 0L) {
                                app.selOdr--;
                                if (app.selOdr < 0) {
                                    app.selOdr = 4;
                                }
                            } else if ((app.joyCnt & 8L) != 0L) {
                                app.selOdr++;
                                if (app.selOdr >= 5) {
                                    app.selOdr = 0;
                                }
                            }
                            // When the table changes, selOpt becomes 1, 2 or 3 from script
                            // variable KEY_DIR_7 for the tables, or 0 for the tier view. The page
                            // is remapped between the 6-page and 3-page layouts: leaving the tier
                            // view from page 5 gives page 2, pages 0 to 3 give page 0, and
                            // returning adds 3.
                            if (old_odr != (int)app.selOdr) {
                                snd_req_sub(app, KEY_DIR_7, 1);
                                int tbl_idx;
                                if (app.selOdr > 0) {
                                    app.selOpt = 1;
                                    if ((int)app.scr_hensu[KEY_DIR_7] >= 210) {
                                        app.selOpt = 3;
                                    } else if ((int)app.scr_hensu[KEY_DIR_7] >= KEY_DIR_ANA_ALL) {
                                        app.selOpt = 2;
                                    }
                                    tbl_idx = (int)(app.selOdr - 1);
                                    if (old_odr == 0) {
                                        if ((int)app.itemIdxSta < 4) {
                                            app.itemIdxSta = 0;
                                        } else {
                                            app.itemIdxSta -= 3;
                                        }
                                    }
                                } else {
                                    app.selOpt = 0;
                                    tbl_idx = 0;
                                    if (app.itemIdxSta > 0) {
                                        app.itemIdxSta += 3;
                                    }
                                }
                                // The list is rebuilt with the same tier scan used when the odds
                                // list opened, now over gatya_item_tbl[selOpt][tbl_idx], and the
                                // swipe and touch state is reset afterwards.
                                app.have_item_list_max = 0;
                                int idx = 0;
                                while (idx < KEY_DIR_2) {
                                    app.shop_price_list[idx] = 0;
                                    idx++;
                                }
                                int i = 0;
                                while (i < 4) {
                                    int cnt = 0;
                                    int j = 0;
                                    while (j < gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx].Length) {
                                        int k = 0;
                                        while (k < gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx][j].Length) {
                                            if ((i == 0 && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx][j][k] < wep_border[i]) || (i > 0 && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx][j][k] >= wep_border[i - 1] && (int)gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx][j][k] < wep_border[i])) {
                                                app.have_item_list[(int)app.have_item_list_max + cnt] = (short)gameSystem.gatya_item_tbl[(int)app.selOpt][tbl_idx][j][k];
                                                app.shop_price_list[i * 4 + j] += 1;
                                                cnt++;
                                            }
                                            k++;
                                        }
                                        j++;
                                    }
                                    app.have_item_list_max = (short)((i + 1) * KEY_DIR_6);
                                    i++;
                                }
                                menu_flick_init(app);
                                page_window_touch_init(app);
                            }
                        }
                        // menu_flick_ctrl runs on every call, including after a swipe, to move the
                        // slide along. A pending jump in menu_flick_jump_idx is applied once and
                        // then reset to -1.
                        int jump = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                        if (jump != 0 && (int)app.menu_flick_jump_idx >= 0) {
                            app.itemIdxSta = app.menu_flick_jump_idx;
                            app.menu_flick_jump_idx = -1;
                        }
                    } else if (app.selItm == 3) {
                        // The back key from selItm 3 returns to the entry menu and clears the draw
                        // kind.
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.selItm = 0;
                            app.kakin_gatya_flg = 0;
                        }
                    } else if (app.selItm == 5) {
                        // selItm 5 shows a draw result in steps held in genCnt. At 0 it waits for
                        // the effect to be dismissed and builds the text, at 1 it waits for a key
                        // to continue, and at 2 it shows the draw-again prompt.
                        if (app.genCnt == 0) {
                            // While req_efe_idx is nonzero an effect is running. A key in mask
                            // 263424 removes it by finding and destroying Unity clones, named with
                            // the (Clone) suffix, for the first six names of the row chosen by
                            // gatya_rare. gatya_rare must be 0 to 3 to index a row. Without an
                            // effect, the step advances immediately.
                            if (req_efe_idx != 0) {
                                if ((app.joyTrg & 263424L) != 0L) {
                                    snd_req_sub(app, KEY_DIR_8, 1);
                                    draw_2d_req_init(app);
                                    string[,] efe_names = new string[,]
                                    {
                                        {
                                            "ef355",
                                            "ef338",
                                            "ef339",
                                            "ef343",
                                            "ef344",
                                            "ef345",
                                            "ef152"
                                        },
                                        {
                                            "ef355",
                                            "ef338",
                                            "ef340",
                                            "ef346",
                                            "ef347",
                                            "ef348",
                                            "ef153"
                                        },
                                        {
                                            "ef355",
                                            "ef338",
                                            "ef341",
                                            "ef349",
                                            "ef350",
                                            "ef351",
                                            "ef154"
                                        },
                                        {
                                            "ef355",
                                            "ef338",
                                            "ef342",
                                            "ef352",
                                            "ef353",
                                            "ef354",
                                            "ef155"
                                        }
                                    };
                                    for (int l = 0; l < 6; l++)
                                    {
                                        GameObject gameObject = GameObject.Find(efe_names[(int)app.gatya_rare, l] + "(Clone)");
                                        if (gameObject != null)
                                        {
                                            global::UnityEngine.Object.Destroy(gameObject);
                                        }
                                    }
                                    // Clearing req_efe_idx keeps the removal from running again,
                                    // and genCnt 1 lets the result text below be built in this
                                    // same call.
                                    req_efe_idx = 0;
                                    app.genCnt = 1;
                                }
                            }
                            else
                            {
                                app.genCnt = 1;
                            }
                            // The result line is built once, when genCnt becomes 1. A repeated
                            // draw reads the packed word at scr_hensu[1700 + selUse]: the low byte
                            // plus 60 is the weapon id and the next byte is the level, so 0x0305
                            // gives id 65 at level 3.
                            if (app.genCnt == 1)
                            {
                                if (app.gatya_renzoku_flg != 0)
                                {
                                    int wep_id = (int)(app.scr_hensu[1700 + app.selUse] & 255) + 60;
                                    int wep_lv = (int)(app.scr_hensu[1700 + app.selUse] >> 8 & 255);
                                    if (gameSystem.japan)
                                    {
                                        app.code_put_work_str[0] = string.Format("{0}を手に入れました！攻撃値{1}", get_wep_name_code(app, wep_id, get_wep_param(app, wep_lv, 1), (int)get_wep_slot_num(app, wep_lv), 0), get_str_large_num(app, get_wep_atk(app, wep_id, wep_lv, 3, 0), 1));
                                    }
                                    else
                                    {
                                        app.code_put_work_str[0] = string.Format("{0} received! ATK {1}", get_wep_name_code(app, wep_id, get_wep_param(app, wep_lv, 1), (int)get_wep_slot_num(app, wep_lv), 0), get_str_large_num(app, get_wep_atk(app, wep_id, wep_lv, 3, 0), 1));
                                    }
                                }
                                else if (gameSystem.japan)
                                {
                                    // A single draw uses generate_data instead: slot 0 is the
                                    // weapon id and slot 2 the slot count. Slot 1 is passed where
                                    // the repeated draw passes get_wep_param, and it is added to
                                    // wep_str_tbl[id - 60] to give the attack shown.
                                    app.code_put_work_str[0] = string.Format("{0}を手に入れました！攻撃値{1}", get_wep_name_code(app, (int)app.generate_data[0], (int)app.generate_data[1], (int)app.generate_data[2], 0), get_str_large_num(app, (int)(app.generate_data[1] + wep_str_tbl[(int)(app.generate_data[0] - 60)]), 1));
                                }
                                else
                                {
                                    app.code_put_work_str[0] = string.Format("{0} received! ATK {1}", get_wep_name_code(app, (int)app.generate_data[0], (int)app.generate_data[1], (int)app.generate_data[2], 0), get_str_large_num(app, (int)(app.generate_data[1] + wep_str_tbl[(int)(app.generate_data[0] - 60)]), 1));
                                }
                            }
                        }
                        else if (app.genCnt == 1)
                        {
                            // On a key in mask 17664, a repeated draw shows its next stored result
                            // while gatya_renzoku_idx is below 11. Rarity and slot come from
                            // renzoku_wep_rare_save and renzoku_wep_idx_save, and the result text
                            // is rebuilt.
                            if ((app.joyTrg & 17664L) != 0L)
                            {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                int next = 0;
                                if (app.gatya_renzoku_flg != 0 && (int)app.gatya_renzoku_idx < 11)
                                {
                                    app.selItm = 5;
                                    app.genFlg = 0;
                                    app.genCnt = 0;
                                    app.selEqu = 0;
                                    app.gatya_rare = app.renzoku_wep_rare_save[(int)app.gatya_renzoku_idx];
                                    app.selUse = app.renzoku_wep_idx_save[(int)app.gatya_renzoku_idx];
                                    draw_2d_req_init(app);
                                    if (gameSystem.japan)
                                    {
                                        // The 2D image is chosen from the language base plus
                                        // gatya_rare and drawn at 480, 320, shifted by the screen
                                        // offsets.
                                        draw_2d_req(app, 5175 + (int)app.gatya_rare, 480 + screen_ofx, 320 + screen_ofy);
                                    }
                                    else
                                    {
                                        draw_2d_req(app, 5188 + (int)app.gatya_rare, 480 + screen_ofx, 320 + screen_ofy);
                                    }
                                    int wep_id = (int)(app.scr_hensu[1700 + app.selUse] & 255) + 60;
                                    int wep_lv = (int)(app.scr_hensu[1700 + app.selUse] >> 8 & 255);
                                    if (gameSystem.japan)
                                    {
                                        app.code_put_work_str[0] = string.Format("{0}を手に入れました！攻撃値{1}", get_wep_name_code(app, wep_id, get_wep_param(app, wep_lv, 1), (int)get_wep_slot_num(app, wep_lv), 0), get_str_large_num(app, get_wep_atk(app, wep_id, wep_lv, 3, 0), 1));
                                    }
                                    else
                                    {
                                        app.code_put_work_str[0] = string.Format("{0} received! ATK {1}", get_wep_name_code(app, wep_id, get_wep_param(app, wep_lv, 1), (int)get_wep_slot_num(app, wep_lv), 0), get_str_large_num(app, get_wep_atk(app, wep_id, wep_lv, 3, 0), 1));
                                    }
                                    next = 1;
                                    // The index is read before this increment, so after the check
                                    // against 11 it points at the result to show next.
                                    app.gatya_renzoku_idx += 1;
                                }
                                // When no stored result remains, an event draw resets all shop and
                                // draw flags and writes script variables 276 and 277 as the list's
                                // back key does. Other draws go to selItm 6 when full, or to the
                                // draw-again prompt with selPos 1 preselected when there is room.
                                if (next == 0)
                                {
                                    if (app.gatya_event_flg != 0)
                                    {
                                        app.selSys = 0;
                                        app.kakin_gatya_flg = 0;
                                        app.kakin_shop_flg = 0;
                                        app.gatya_event_flg = 0;
                                        app.genFlg = 0;
                                        app.scr_hensu[276] = 1;
                                        app.scr_hensu[277] = 0;
                                        // -67108865 equals ~67108864, so this clears exactly the
                                        // bit that is set at the start of every call.
                                        app.cptDrw &= -67108865;
                                        app.not_flip_cnt = 1;
                                    }
                                    else
                                    {
                                        if (get_have_wep_num(app) >= get_now_wep_have_max(app))
                                        {
                                            app.selItm = 6;
                                            app.genFlg = 1;
                                            // genCnt 5 is the countdown used by selItm 6, which
                                            // ignores keys until it reaches 0.
                                            app.genCnt = 5;
                                            app.sftKeyChg = 3;
                                        }
                                        else
                                        {
                                            app.genCnt = 2;
                                            app.selPos = 1;
                                        }
                                        // In this method twitter_req is called only after a single
                                        // draw with gatya_rare of 2 or more, with argument 1 for
                                        // rarity 2 and 2 for rarity 3.
                                        if (app.gatya_renzoku_flg == 0)
                                        {
                                            if (app.gatya_rare >= 2)
                                            {
                                                twitter_req(app, (int)(1 + app.gatya_rare - 2));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Draw-again prompt. A tap in mask 49152 sets selPos and confirms.
                            // selPos 1 draws again; 0 or the back key returns to the draw screen.
                            if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                            {
                                app.selPos = (short)get_sc_key_idx(app.joyTrg & 49152L);
                                decide = 1;
                            }
                            if ((app.joyTrg & 1280L) != 0L || decide != 0)
                            {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                if ((app.joyTrg & _KEY_DIR_SOFT1) == 0L && app.selPos == 1)
                                {
                                    // A repeated run needs room for 11 weapons and a balance of
                                    // gatya_10_price_tbl[1]. A single draw needs a ticket, or
                                    // gatya_price_tbl[selOpt] for ACP. A failure shows a dialog
                                    // and sets not_flip_cnt while keeping the prompt open.
                                    if (app.gatya_renzoku_flg != 0)
                                    {
                                        if (get_have_wep_num(app) + 11 > get_now_wep_have_max(app))
                                        {
                                            if (gameSystem.japan)
                                            {
                                                dialog(app, "武器が持ちきれません！");
                                            }
                                            else
                                            {
                                                dialog(app, "Cannot hold anymore weapons!");
                                            }
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (app.kakin_gatya_flg == 2 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_10_price_tbl[1])
                                        {
                                            if (gameSystem.japan)
                                            {
                                                app.diaSubStr = string.Format("【武器選抜】１１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_10_price_tbl[1], 1));
                                                dialog(app, "ＡＣＰが足りません！");
                                            }
                                            else
                                            {
                                                app.diaSubStr = string.Format("{0} ACP is required for 11 turns.", get_str_large_num(app, gameSystem.gatya_10_price_tbl[1], 1));
                                                dialog(app, "Not enough ACP!");
                                            }
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = 5;
                                            app.genFlg = 0;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // Passing restarts the result steps at genCnt 0 with a
                                            // new gatya_play result.
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                    else if (app.kakin_gatya_flg == 1 && get_have_item_num(app, 304, 0) <= 0)
                                    {
                                        if (gameSystem.japan)
                                        {
                                            dialog(app, "はこもふチケットが足りません！");
                                        }
                                        else
                                        {
                                            dialog(app, "Cannot play Box Busters without a ticket!");
                                        }
                                        app.not_flip_cnt = 1;
                                    }
                                    else if (app.kakin_gatya_flg == 2 && sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[(int)app.selOpt])
                                    {
                                        if (gameSystem.japan)
                                        {
                                            app.diaSubStr = string.Format("【武器選抜】１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[(int)app.selOpt], 1));
                                            dialog(app, "ＡＣＰが足りません！");
                                        }
                                        else
                                        {
                                            app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[(int)app.selOpt], 1));
                                            dialog(app, "Not enough ACP!");
                                        }
                                        app.not_flip_cnt = 1;
                                    }
                                    else
                                    {
                                        app.selItm = 5;
                                        app.genFlg = 0;
                                        app.genCnt = 0;
                                        app.selEqu = 0;
                                        app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                    }
                                }
                                else
                                {
                                    // Leaving the prompt returns to the draw screen and clears
                                    // gatya_renzoku_flg, which ends any repeated run.
                                    app.selItm = 1;
                                    app.sftKeyChg = 3;
                                    app.gatya_renzoku_flg = 0;
                                }
                            }
                            else if ((app.joyCnt & 192L) != 0L)
                            {
                                snd_req_sub(app, KEY_DIR_7, 1);
                                app.selPos = (short)(app.selPos + 1 & 1);
                            }
                        }
                    }
                }
                else if (app.selItm == 0)
                {
                    // Seed mode, selItm 0, has three entries. Entry 0 draws a seed and sets
                    // kakin_gatya_flg to 1, entry 1 opens selItm 3, and entry 2 builds the seed
                    // list in selItm 4; entries 1 and 2 set the flag to 3. Taps use mask 114688
                    // with the same second-tap confirm.
                    if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 114688L) != 0L)
                    {
                        int key_idx = get_sc_key_idx(app.joyTrg & 114688L);
                        if (app.selAsk != key_idx)
                        {
                            app.selAsk = key_idx;
                            snd_req_sub(app, KEY_DIR_7, 1);
                        }
                        else
                        {
                            decide = 1;
                        }
                    }
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selItm = 8;
                    }
                    else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        if (app.selAsk == 0)
                        {
                            app.kakin_gatya_flg = 1;
                        }
                        else
                        {
                            app.kakin_gatya_flg = 3;
                        }
                        app.selOpt = app.selSys;
                        app.selUse = app.selGrp;
                        app.selSubMnu = app.selAsk;
                        app.genFlg = 0;
                        app.selOdr = 0;
                        if (app.selAsk == 0)
                        {
                            // A seed draw is refused at 85 or more seeds, or when the balance is
                            // below gatya_price_tbl[3]. Otherwise menu_save_init runs, as it does
                            // for weapons.
                            if (get_have_seed_max(app) >= 85)
                            {
                                app.dialogFlg = 4;
                                app.kakin_gatya_flg = 0;
                                if (gameSystem.japan)
                                {
                                    dialog(app, "種がいっぱいではこもふの種もみができません！");
                                }
                                else
                                {
                                    dialog(app, "Cannot hold anymore seeds!");
                                }
                            }
                            else if (sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[3])
                            {
                                app.dialogFlg = 4;
                                app.kakin_gatya_flg = 0;
                                if (gameSystem.japan)
                                {
                                    app.diaSubStr = string.Format("はこもふの種もみ１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                    dialog(app, "ＡＣＰが足りません！");
                                }
                                else
                                {
                                    app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                    dialog(app, "Not enough ACP!");
                                }
                            }
                            else
                            {
                                menu_save_init(app);
                            }
                        }
                        else if (app.selAsk == 1)
                        {
                            app.selItm = 3;
                        }
                        else
                        {
                            app.selItm = 4;
                            app.selAsk = 0;
                            app.selOpt = 0;
                            menu_flick_init(app);
                            page_window_touch_init(app);
                            app.itemIdx = 0;
                            app.itemIdxSta = 0;
                            app.have_item_list_max = 0;
                            // The seed list copies each row of gatya_seed_item_tbl into its own
                            // block of KEY_DIR_6 entries and pads the rest with -1. With a block
                            // of 5, a row of two ids becomes id, id, -1, -1, -1.
                            int list_pos = 0;
                            for (int m = 0; m < gameSystem.gatya_seed_item_tbl.Length; m++)
                            {
                                int n = 0;
                                while (n < gameSystem.gatya_seed_item_tbl[m].Length)
                                {
                                    int k = 0;
                                    while (k < gameSystem.gatya_seed_item_tbl[m][n].Length)
                                    {
                                        app.have_item_list[list_pos + k] = (short)gameSystem.gatya_seed_item_tbl[m][n][k];
                                        k++;
                                    }
                                    while (k < KEY_DIR_6)
                                    {
                                        app.have_item_list[list_pos + k] = -1;
                                        k++;
                                    }
                                    // have_item_list_max counts rows rather than ids, and list_pos
                                    // is recomputed from it, so each row starts at rows times the
                                    // block size.
                                    app.have_item_list_max++;
                                    list_pos = (int)(app.have_item_list_max * KEY_DIR_6);
                                    n++;
                                }
                            }
                        }
                    }
                    else if ((app.joyCnt & 1L) != 0L)
                    {
                        // Bits 1 and 8 of joyCnt cycle the entry within 0 to 2.
                        snd_req_sub(app, KEY_DIR_7, 1);
                        app.selAsk -= 1;
                        if (app.selAsk < 0)
                        {
                            app.selAsk = 2;
                        }
                    }
                    else if ((app.joyCnt & 8L) != 0L)
                    {
                        snd_req_sub(app, KEY_DIR_7, 1);
                        app.selAsk++;
                        if (app.selAsk >= 3)
                        {
                            app.selAsk = 0;
                        }
                    }
                }
                else if (app.selItm == 1 || app.selItm == 7)
                {
                    // Entering through selItm 7 resets selOpt to 0. With genFlg 0, select or a tap
                    // in _KEY_DIR_0 rechecks the seed limit and price, and on success opens a
                    // yes/no prompt with selEqu 1.
                    if (app.selItm == 7)
                    {
                        app.selOpt = 0;
                        app.selItm = 1;
                    }
                    if (app.genFlg == 0)
                    {
                        if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & _KEY_DIR_0) != 0L)
                        {
                            decide = 1;
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.selItm = 0;
                            app.kakin_gatya_flg = 0;
                        }
                        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            if (get_have_seed_max(app) >= 85)
                            {
                                app.dialogFlg = 4;
                                if (gameSystem.japan)
                                {
                                    dialog(app, "種が持ちきれません！");
                                }
                                else
                                {
                                    dialog(app, "Cannot hold anymore seeds!");
                                }
                            }
                            else if (sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[3])
                            {
                                app.dialogFlg = 4;
                                if (gameSystem.japan)
                                {
                                    app.diaSubStr = string.Format("はこもふの種もみ１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                    dialog(app, "ＡＣＰが足りません！");
                                }
                                else
                                {
                                    app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                    dialog(app, "Not enough ACP!");
                                }
                            }
                            else
                            {
                                app.genFlg = 1;
                                app.selEqu = 1;
                            }
                        }
                    }
                    else
                    {
                        // In the prompt, selEqu 1 draws through gatya_play and moves to the
                        // results, while 0 only closes the prompt; either way genFlg returns to 0.
                        if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                        {
                            app.selEqu = get_sc_key_idx(app.joyTrg & 49152L);
                            decide = 1;
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.genFlg = 0;
                        }
                        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            if (app.selEqu == 1)
                            {
                                app.selItm = 5;
                                app.genCnt = 0;
                                app.selEqu = 0;
                                app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                            }
                            app.genFlg = 0;
                        }
                        else if ((app.joyCnt & 192L) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            app.selEqu = app.selEqu + 1 & 1;
                        }
                    }
                }
                else if (app.selItm == 6)
                {
                    // This is the same closing wait as the weapon selItm 6, reached here when the
                    // seed limit is hit.
                    if ((int)app.genCnt > 0)
                    {
                        app.genCnt--;
                    }
                    else if ((app.joyTrg & 17664L) != 0L)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selSys = 0;
                        app.selItm = 0;
                        app.kakin_gatya_flg = 0;
                        app.genFlg = 0;
                    }
                }
                else if (app.selItm == 4)
                {
                    // The seed list page count is (rows + 4) / 5 + 1 in integer division, so 12
                    // rows give 16 / 5 + 1 = 4 pages and 0 rows give 1.
                    int page_max = (int)((app.have_item_list_max + 5 - 1) / 5 + 1);
                    int flick = menu_flick_chk(app, (int)app.itemIdxSta, page_max - 1);
                    if (flick == 0)
                    {
                        flick = page_window_touch_ctrl(app, 480, KEY_DIR_4, KEY_DIR_14, KEY_DIR_22, page_max, (int)app.itemIdxSta);
                        if (flick > 0)
                        {
                            if (flick - 1 != (int)app.itemIdxSta)
                            {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                menu_flick_set(app, flick - 1, (int)app.itemIdxSta, 1, 0);
                            }
                            else
                            {
                                page_window_touch_init(app);
                            }
                        }
                    }
                    else if (flick == 2)
                    {
                        menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                    }
                    else if (flick == 3)
                    {
                        menu_flick_set(app, page_max - 1, (int)app.itemIdxSta, 1, 1);
                    }
                    // Paging uses the same swipe, touch and key handling as the weapon odds list,
                    // but there is no table choice. Back restores selAsk from selSubMnu.
                    if (flick == 0)
                    {
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            app.selItm = 0;
                            app.kakin_gatya_flg = 0;
                            app.selAsk = app.selSubMnu;
                        }
                        else if ((app.joyCnt & 128L) != 0L || (app.joyTrg & _KEY_DIR_SC_UP) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            if (app.itemIdxSta > 0)
                            {
                                app.menu_pos_add_x = 0;
                                app.menu_pos_spd_x = 1;
                            }
                            else
                            {
                                menu_flick_set(app, page_max - 1, (int)app.itemIdxSta, 1, 1);
                            }
                        }
                        else if ((app.joyCnt & 64L) != 0L || (app.joyTrg & _KEY_DIR_SC_DN) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            if ((int)app.itemIdxSta < page_max - 1)
                            {
                                app.menu_pos_add_x = 0;
                                app.menu_pos_spd_x = -1;
                            }
                            else
                            {
                                menu_flick_set(app, 0, (int)app.itemIdxSta, 1, 1);
                            }
                        }
                    }
                    // As in the weapon list, the slide runs on every call and a jump target is
                    // taken once and then reset to -1.
                    flick = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                    if (flick != 0 && (int)app.menu_flick_jump_idx >= 0)
                    {
                        app.itemIdxSta = app.menu_flick_jump_idx;
                        app.menu_flick_jump_idx = -1;
                    }
                }
                else if (app.selItm == 3)
                {
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                    {
                        snd_req_sub(app, KEY_DIR_8, 1);
                        app.selItm = 0;
                        app.kakin_gatya_flg = 0;
                    }
                }
                else if (app.selItm == 5)
                {
                    if (app.genCnt == 0)
                    {
                        if (req_efe_idx != 0)
                        {
                            if ((app.joyTrg & 263424L) != 0L)
                            {
                                snd_req_sub(app, KEY_DIR_8, 1);
                                draw_2d_req_init(app);
                                // These effect rows differ from the weapon rows only in their
                                // first two names, and they are removed the same way by rarity.
                                string[,] efe_names = new string[,]
                                {
                                    {
                                        "ef519",
                                        "ef526",
                                        "ef339",
                                        "ef343",
                                        "ef344",
                                        "ef345",
                                        "ef152"
                                    },
                                    {
                                        "ef519",
                                        "ef526",
                                        "ef340",
                                        "ef346",
                                        "ef347",
                                        "ef348",
                                        "ef153"
                                    },
                                    {
                                        "ef519",
                                        "ef526",
                                        "ef341",
                                        "ef349",
                                        "ef350",
                                        "ef351",
                                        "ef154"
                                    },
                                    {
                                        "ef519",
                                        "ef526",
                                        "ef342",
                                        "ef352",
                                        "ef353",
                                        "ef354",
                                        "ef155"
                                    }
                                };
                                for (int l = 0; l < 6; l++)
                                {
                                    GameObject gameObject = GameObject.Find(efe_names[(int)app.gatya_rare, l] + "(Clone)");
                                    if (gameObject != null)
                                    {
                                        global::UnityEngine.Object.Destroy(gameObject);
                                    }
                                }
                                req_efe_idx = 0;
                                app.genCnt = 1;
                            }
                        }
                        else
                        {
                            app.genCnt = 1;
                        }
                        // generate_data[0] holds the number of seeds drawn, and each seed's item
                        // id sits at every second slot from 2: seed 0 at slot 2, seed 1 at slot 4,
                        // seed 2 at slot 6. Names come from item_nam_tbl or e_item_nam_tbl by
                        // language.
                        if (app.genCnt == 1)
                        {
                            for (int idx = 0; idx < (int)app.generate_data[0]; idx++)
                            {
                                if (gameSystem.japan)
                                {
                                    app.code_put_work_str[idx] = gameSystem.item_nam_tbl[(int)app.generate_data[2 + idx * 2]];
                                }
                                else
                                {
                                    app.code_put_work_str[idx] = gameSystem.e_item_nam_tbl[(int)app.generate_data[2 + idx * 2]];
                                }
                            }
                        }
                    }
                    else if (app.genCnt == 1)
                    {
                        // Continuing goes to selItm 6 with a 5-call wait when seeds are at 85 or
                        // more; otherwise it opens the draw-again prompt with selPos 1.
                        if ((app.joyTrg & 17664L) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            if (get_have_seed_max(app) >= 85)
                            {
                                app.selItm = 6;
                                app.genFlg = 1;
                                app.genCnt = 5;
                                app.sftKeyChg = 3;
                            }
                            else
                            {
                                app.genCnt = 2;
                                app.selPos = 1;
                            }
                        }
                    }
                    else
                    {
                        if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                        {
                            app.selPos = (short)get_sc_key_idx(app.joyTrg & 49152L);
                            decide = 1;
                        }
                        if ((app.joyTrg & 1280L) != 0L || decide != 0)
                        {
                            snd_req_sub(app, KEY_DIR_8, 1);
                            // Drawing again checks the balance against gatya_price_tbl[3] before
                            // calling gatya_play. On failure a dialog is raised and the prompt
                            // stays open.
                            if ((app.joyTrg & _KEY_DIR_SOFT1) == 0L && app.selPos == 1)
                            {
                                if (sint_get(app, app.kakin_hensu, 0) < gameSystem.gatya_price_tbl[3])
                                {
                                    if (gameSystem.japan)
                                    {
                                        app.diaSubStr = string.Format("はこもふの種もみ１回で{0}ＡＣＰ必要です。", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                        dialog(app, "ＡＣＰが足りません！");
                                    }
                                    else
                                    {
                                        app.diaSubStr = string.Format("{0} ACP is required for each turn.", get_str_large_num(app, gameSystem.gatya_price_tbl[3], 1));
                                        dialog(app, "Not enough ACP!");
                                    }
                                    app.not_flip_cnt = 1;
                                }
                                else
                                {
                                    app.selItm = 5;
                                    app.genFlg = 0;
                                    app.genCnt = 0;
                                    app.selEqu = 0;
                                    app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                }
                            }
                            else
                            {
                                // Answer 0 or the back key returns to the seed draw screen and
                                // sets sftKeyChg to 3.
                                app.selItm = 1;
                                app.sftKeyChg = 3;
                            }
                        }
                        else if ((app.joyCnt & 192L) != 0L)
                        {
                            snd_req_sub(app, KEY_DIR_7, 1);
                            app.selPos = (short)(app.selPos + 1 & 1);
                        }
                    }
                }
            }
            else if (app.selGrp == 2)
            {
                // Group 2 is a yes/no prompt. Yes calls kakin_menu_save_init with 1, while no or
                // back returns to the group list with sftKeyChg 4. The group can only be opened
                // while the balance is below 13000.
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                {
                    int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                    if (app.selAsk != key_idx)
                    {
                        app.selAsk = key_idx;
                        snd_req_sub(app, KEY_DIR_7, 1);
                    }
                    else
                    {
                        decide = 1;
                    }
                }
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    app.selSys = 0;
                    if (gameSystem.japan)
                    {
                        app.menu_title = "ＳＨＯＰ";
                    }
                    else
                    {
                        app.menu_title = "Shop";
                    }
                    app.sftKeyChg = 4;
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    if (app.selAsk == 0)
                    {
                        kakin_menu_save_init(app, 1);
                    }
                    else
                    {
                        app.selSys = 0;
                        app.sftKeyChg = 4;
                        if (gameSystem.japan)
                        {
                            app.menu_title = "ＳＨＯＰ";
                        }
                        else
                        {
                            app.menu_title = "Shop";
                        }
                    }
                }
                else if ((app.joyTrg & 9L) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_7, 1);
                    app.selAsk = (int)(app.selAsk + 1 & 1);
                }
            }
            else if (app.selGrp == 3)
            {
                // Group 3 works the same way as group 2 but passes 2 to kakin_menu_save_init and
                // has no balance limit on entry.
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                {
                    int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                    if (app.selAsk != key_idx)
                    {
                        app.selAsk = key_idx;
                        snd_req_sub(app, KEY_DIR_7, 1);
                    }
                    else
                    {
                        decide = 1;
                    }
                }
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    app.selSys = 0;
                    app.sftKeyChg = 4;
                    if (gameSystem.japan)
                    {
                        app.menu_title = "ＳＨＯＰ";
                    }
                    else
                    {
                        app.menu_title = "Shop";
                    }
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    if (app.selAsk == 0)
                    {
                        kakin_menu_save_init(app, 2);
                    }
                    else
                    {
                        app.selSys = 0;
                        app.sftKeyChg = 4;
                        if (gameSystem.japan)
                        {
                            app.menu_title = "ＳＨＯＰ";
                        }
                        else
                        {
                            app.menu_title = "Shop";
                        }
                    }
                }
                else if ((app.joyTrg & 9L) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_7, 1);
                    app.selAsk = (int)(app.selAsk + 1 & 1);
                }
            }
            else if (app.selGrp == 4)
            {
                // Group 4 stays in the web view until web_view_ctrl returns nonzero, then goes
                // back to the group list.
                if (web_view_ctrl(app) != 0)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    app.selSys = 0;
                    app.sftKeyChg = 4;
                    if (gameSystem.japan)
                    {
                        app.menu_title = "ＳＨＯＰ";
                    }
                    else
                    {
                        app.menu_title = "Shop";
                    }
                }
            }
            else if (app.selGrp == 5)
            {
                // Group 5's exits depend on title_jump. Without one, script variable 277 equal to
                // 9 is answered by writing 276 and 277; otherwise the group list returns. With a
                // title jump set, the phase and music saved in bk_gamPha and bk_bgm are restored
                // and both soft key states are cleared.
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
                {
                    int key_idx = get_sc_key_idx(app.joyTrg & 49152L);
                    if (app.selAsk != key_idx)
                    {
                        app.selAsk = key_idx;
                        snd_req_sub(app, KEY_DIR_7, 1);
                    }
                    else
                    {
                        decide = 1;
                    }
                }
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_8, 1);
                    if (app.title_jump == 0)
                    {
                        if (app.scr_hensu[277] == 9)
                        {
                            app.scr_hensu[276] = 1;
                            app.scr_hensu[277] = 0;
                        }
                        else
                        {
                            app.selSys = 0;
                            app.sftKeyChg = 4;
                        }
                    }
                    else
                    {
                        app.title_jump = 0;
                        app.gamPha = app.bk_gamPha;
                        bgm_req(app, (int)app.bk_bgm);
                        app.selSys = 0;
                        app.sftKeyChg = 0;
                        app.sftKeyChg2 = 0;
                    }
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || decide != 0)
                {
                    // Yes without a title jump calls kakin_menu_save_init with 0. With a title
                    // jump, it calls review_jump_set and then does the same restore as back.
                    snd_req_sub(app, KEY_DIR_8, 1);
                    if (app.selAsk == 0)
                    {
                        if (app.title_jump == 0)
                        {
                            kakin_menu_save_init(app, 0);
                        }
                        else
                        {
                            review_jump_set(app);
                            app.title_jump = 0;
                            app.gamPha = app.bk_gamPha;
                            bgm_req(app, (int)app.bk_bgm);
                            app.selSys = 0;
                            app.sftKeyChg = 0;
                            app.sftKeyChg2 = 0;
                        }
                    }
                    else if (app.title_jump == 0)
                    {
                        if (app.scr_hensu[277] == 9)
                        {
                            app.scr_hensu[276] = 1;
                            app.scr_hensu[277] = 0;
                        }
                        else
                        {
                            app.selSys = 0;
                            app.sftKeyChg = 4;
                        }
                    }
                    else
                    {
                        app.title_jump = 0;
                        app.gamPha = app.bk_gamPha;
                        bgm_req(app, (int)app.bk_bgm);
                        app.selSys = 0;
                        app.sftKeyChg = 0;
                        app.sftKeyChg2 = 0;
                    }
                }
                else if ((app.joyTrg & 9L) != 0L)
                {
                    snd_req_sub(app, KEY_DIR_7, 1);
                    app.selAsk = (int)(app.selAsk + 1 & 1);
                }
            }
        }
    }
}
