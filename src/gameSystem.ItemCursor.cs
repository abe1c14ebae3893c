public partial class gameSystem {
    /// <summary>
    /// Passes list_mode 0, so the equip change also updates inventory: weapons move in and out of
    /// the weapon list and other items adjust their per-item counts in scr_flg.
    /// </summary>
    private void item_soubi(GameLib app, int mode, int item_no, int soubi_chr, int ini_soubi, int hp_mode) {
        item_soubi_sub(app, mode, item_no, soubi_chr, ini_soubi, hp_mode, 0);
    }

    private void item_soubi_sub(GameLib app, int mode, int item_no, int soubi_chr, int ini_soubi, int hp_mode,
        int list_mode) {
        int i, j, t;
        // mode picks the equipment slot. soubi_type_tbl maps it to a type index, and item_type_tbl
        // turns that into the item type tested further down.
        int item_type = item_type_tbl[soubi_type_tbl[mode]];
        int wk;
        int old_tukai_tag = 0;
        int[] ace_idx = new int[] { 873, 874 };
        int[] ace_ene = new int[] { 848, 856 };
        // The new slot value comes from one of three sources. A negative ini_soubi uses item_no.
        // If bits 0xF000 are set, the item is first registered in the weapon list, rebuilt from
        // that list's entry and then removed from it. Otherwise ini_soubi is used as it is.
        if (ini_soubi < 0) {
            wk = item_no;
        } else if ((ini_soubi & 0xF000) != 0) {
            i = add_have_wep_item(app, (ini_soubi & 0x0FFF), 0, new short[] {  });
            // Builds a value that keeps the item number in the low 12 bits and moves the entry's
            // high byte up into bits 16-23. For example, 0x1005 with scr_hensu[1700+i] = 0x0300
            // gives 0x30005.
            wk = (app.scr_hensu[1700 + i] & 0xFF00) << 8 | (ini_soubi & 0x0FFF);
            ini_soubi &= 0x0FFF;

            del_have_wep_item(app, i, 1);
        } else {
            wk = ini_soubi;
        }

        // The full value is kept for its upper bits: the tag stored at 1694 and the weapon-list
        // key built below. Only the low 16 bits go into the slot.
        int ini_soubi_org = wk;
        wk &= 0xFFFF;

        // Read before the slot is overwritten, so the list handling at the end can give the old
        // item back.
        int prev_soubi = app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr];
        if (mode == 0) {
            // Only mode 0 keeps a per-character tag at 1694+soubi_chr; it travels with the
            // equipped weapon.
            old_tukai_tag = app.scr_hensu[1694 + soubi_chr];
        }
        // 9999 means unequip: the slot becomes -1 and the tag is cleared.
        if (wk == 9999) {
            app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr] = (short)(-1);
            if (mode == 0) {
                app.scr_hensu[1694 + soubi_chr] = 0;
            }
        } else {
            app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr] = (short)(wk);
            if (mode == 0) {
                app.scr_hensu[1694 + soubi_chr] = (short)((ini_soubi_org >> 16) & 0xFFFF);
            }
        }

        int new_soubi = app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr];
        // Type 4 rebuilds two derived entries per character from the items in slots
        // soubi_idx_tbl[2] and [3]. Each character has three consecutive entries starting at 872.
        // Only the 873 and 874 entries and their 848/856 partners are written here.
        if (item_type == 4) {
            for (i = 0; i < 2; i++) {
                // Both derived entries are reset first, so an item that no longer qualifies leaves
                // nothing behind.
                app.scr_hensu[ace_idx[i] + soubi_chr * 3] = -1;
                app.scr_hensu[ace_ene[i] + soubi_chr] = 0;
            }

            for (j = 0; j < 2; j++) {
                t = app.scr_hensu[soubi_idx_tbl[2 + j] + soubi_chr];
                // 268 and 272 are checked before the 265-271 range, so 268 never takes the
                // single-entry branch. They fill both entries with the two values in 0..2 that
                // differ from entry 872. For example, if entry 872 is 1, 873 gets 0 and 874 gets
                // 2. Both get item_dat_tbl[t][2].
                if (t == 268 || t == 272) {
                    // i restarts at 0 for each such slot, so a second qualifying item overwrites
                    // the first one's entries.
                    i = 0;
                    for (int ii = 0; ii < 3; ii++) {
                        if (app.scr_hensu[872 + soubi_chr * 3] != ii) {
                            app.scr_hensu[ace_idx[i] + soubi_chr * 3] = (short)(ii);
                            app.scr_hensu[ace_ene[i] + soubi_chr] = (short)(item_dat_tbl[t][2]);
                            i++;
                        }
                    }
                } else if (t >= 265 && t <= 271) {
                    // Any other item in range writes only the entry matching its slot j: index
                    // from column 1, value from column 2.
                    app.scr_hensu[ace_ene[j] + soubi_chr] = (short)(item_dat_tbl[t][2]);
                    app.scr_hensu[ace_idx[j] + soubi_chr * 3] = (short)(item_dat_tbl[t][1]);
                }
            }

            ace_soubi_hensu_chk(app);
        }

        // Runs after every slot write, so the stats that all_stat_add computes reflect the new
        // equipment. hp_mode is passed through unchanged.
        all_stat_add(app, soubi_chr, hp_mode);

        if (list_mode == 0) {
            if (mode == 0) { 
                // When equipping from item_no, the matching weapon-list entry is removed. The key
                // puts the tag byte in the high byte and the item's offset from 60 in the low
                // byte. For example, 0x30041 gives 0x0305.
                if (ini_soubi < 0 && wk != 9999) {
                    del_have_wep_item(app, get_have_wep_list_idx(app, (ini_soubi_org >> 8) & 0xFF00 | (wk - 60) & 0xFF),
                        1);
                }

                // An untagged previous weapon (tag 0) is not returned to the list.
                if (prev_soubi >= 0 && old_tukai_tag > 0) {
                    add_have_wep_item(app, (old_tukai_tag & 0xFF) << 16 | prev_soubi, 1, new short[] {  });
                }
            } else {
                // For the other slots, scr_flg[660+item] works as a stock count: the removed item
                // is put back and a newly equipped one is taken out.
                if (prev_soubi >= 0) {
                    app.scr_flg[660 + prev_soubi]++;
                }

                if (ini_soubi < 0 && wk != 9999) {
                    app.scr_flg[660 + wk]--;
                }
            }
        } else if (list_mode == 2) {
            // list_mode 2 leaves the lists alone. It only clears the old tagged weapon's work data
            // through wep_work_clr.
            if (mode == 0) { 
                if (prev_soubi >= 0 && old_tukai_tag > 0) {
                    wep_work_clr(app, old_tukai_tag);
                }
            }
        }
    }

    private int get_soubi_dat(GameLib app, int item_no) {
        int stat = 0;
        // Items 60-171 index wep_str_tbl and items 172-225 index amr_def_tbl, both from zero. For
        // example, item 175 reads amr_def_tbl[3]. Any other number returns 0.
        if (item_no >= 60 && item_no < (60 + 112)) {
            stat = wep_str_tbl[item_no - 60];
        } else if (item_no >= (60 + 112) && item_no < (60 + 112 + 54)) {
            stat = amr_def_tbl[item_no - (60 + 112)];
        }

        return stat;
    }

    private void opt_csr_ctrl(GameLib app, int dsp_max, int max) {
        int[] csr_work = new int[2] {
            app.selOpt - app.selOptSta, // 一時的に画面表示位置0から始まるように変更。
            app.selOptSta - app.selOptSta,
        };

        // Mode 0 with a single column makes item_csr_move_sub wrap at the ends of the list.
        app.item_csr_mode = 0;
        item_csr_move_sub(app, csr_work, dsp_max, max, 1); // 縦1列で動かす

        // Because the work copy's start was rebased to 0, the new start it returns is an offset,
        // and adding it back gives absolute indices.
        app.selOpt = csr_work[0] + app.selOptSta;
        app.selOptSta = csr_work[1] + app.selOptSta;
    }

    private void item_csr_ctrl(GameLib app, int dsp_max, int max, int retu) {
        // item_csr_move_sub edits a two-element array in place: [0] is the cursor index and [1] is
        // the first visible index. The results are copied back afterwards.
        int[] csr_work = new int[2] {
            app.itemIdx,
            app.itemIdxSta,
        };

        if (retu == 1) { // 縦1列
            app.item_csr_mode = 0;
        } else { // 横連続
            app.item_csr_mode = 1;
        }

        item_csr_move_sub(app, csr_work, dsp_max, max, retu);

        app.itemIdx = csr_work[0];
        app.itemIdxSta = csr_work[1];
    }

    private void item_csr_ctrl2(GameLib app, int dsp_max, int max, int retu) {
        // Same as item_csr_ctrl except that grids use mode 2, which stops at the window edges for
        // up and down and flips pages with left and right.
        int[] csr_work = new int[2] {
            app.itemIdx,
            app.itemIdxSta,
        };

        if (retu == 1) { // 縦1列
            app.item_csr_mode = 0;
        } else { // 縦連続
            app.item_csr_mode = 2;
        }

        item_csr_move_sub(app, csr_work, dsp_max, max, retu);

        app.itemIdx = csr_work[0];
        app.itemIdxSta = csr_work[1];
    }

    /// <summary>
    /// Runs the normal move on a copy and commits it only when the window start did not change and
    /// no scroll key was pressed. A start change caused by bit 128 or 64 is turned into a page
    /// slide or a wrap-around flick. In that case csr_start keeps its old value, and csr_idx is
    /// only nudged by one.
    /// </summary>
    private void item_csr_ctrl3(GameLib app, int dsp_max, int max, int retu, ref int csr_idx, ref int csr_start) {
        int[] csr_work = new int[2] {
            csr_idx,
            csr_start,
        };

        if (retu == 1) { // 縦1列
            app.item_csr_mode = 0;
        } else { // 縦連続
            app.item_csr_mode = 2;
        }

        item_csr_move_sub(app, csr_work, dsp_max, max, retu);

        if (csr_start != csr_work[1]) {
            if ((app.joyCnt & 128) != 0) {
                // The page number is start / (dsp_max*retu). For example, dsp_max 4 and retu 3
                // give 12 per page, and with max 30 the last page is 29/12 = 2.
                if (csr_start / (dsp_max * retu) > 0) {
                    app.menu_pos_add_x = 0;
                    app.menu_pos_spd_x = 1;
                    csr_idx++;
                } else {
                    // On the first page, moving back wraps with a flick to the last page. The jump
                    // cursor is set relative to the flick target.
                    menu_flick_set(app, (max - 1) / (dsp_max * retu), csr_idx, dsp_max * retu, 1);
                    app.menu_flick_jump_csr = app.menu_flick_jump_idx + csr_idx + 1;
                }

            } else if ((app.joyCnt & 64) != 0) {
                if (csr_start / (dsp_max * retu) < (max - 1) / (dsp_max * retu)) {
                    app.menu_pos_add_x = 0;
                    app.menu_pos_spd_x = -1;
                    csr_idx--;
                } else {
                    // On the last page, moving forward wraps with a flick to page 0. The jump
                    // cursor keeps the position within the page, less one.
                    menu_flick_set(app, 0, csr_idx, dsp_max * retu, 1);
                    app.menu_flick_jump_csr = csr_idx % (dsp_max * retu) - 1;
                }
            }
        } else if ((app.joyTrg & _KEY_DIR_SC_UP) != 0) {
            // The scroll keys always play the cursor sound, even though neither index is committed
            // here.
            snd_req_sub(app, KEY_DIR_7, 1);
            if (csr_start / (dsp_max * retu) > 0) {
                app.menu_pos_add_x = 0;
                app.menu_pos_spd_x = 1;
            } else {
                menu_flick_set(app, (max - 1) / (dsp_max * retu), csr_idx, dsp_max * retu, 1);
            }

        } else if ((app.joyTrg & _KEY_DIR_SC_DN) != 0) {
            snd_req_sub(app, KEY_DIR_7, 1);
            if (csr_start / (dsp_max * retu) < (max - 1) / (dsp_max * retu)) {
                app.menu_pos_add_x = 0;
                app.menu_pos_spd_x = -1;
            } else {
                menu_flick_set(app, 0, csr_idx, dsp_max * retu, 1);
            }

        } else {
            // Only this branch stores the moved cursor and window start.
            csr_idx = csr_work[0];
            csr_start = csr_work[1];
        }
    }

    /// <summary>
    /// Moves the cursor csr[0] and the window start csr[1] over max items laid out retu per row,
    /// with dsp_max rows visible. It scrolls or wraps according to app.item_csr_mode and plays a
    /// sound when the cursor index changes. The caller must set item_csr_mode first.
    /// </summary>
    private void item_csr_move_sub(GameLib app, int[] csr, int dsp_max, int max, int retu) {
        int i;
        int old_csr = csr[0];
        // An empty list leaves both values alone and makes no sound.
        if (max <= 0) {
            return;
        }

        int max2;
        int joyTrg;
        if (retu == 1) {
            max2 = max;
            joyTrg = (int)app.joyTrg;
        } else {
            // max2 rounds max up to whole rows. For example, max 10 and retu 3 give 12. Grids read
            // the held state for left and right so that holding a key repeats, while a single
            // column reacts only to new presses.
            max2 = (max + (retu - 1)) / retu * retu;
            joyTrg = (int)app.joyCnt;
        }

        // Bit 1 moves back one row (retu items).
        if ((app.joyCnt & 1) != 0) {
            // Mode 2 never scrolls up; a move above the window is undone.
            if (app.item_csr_mode == 2) {
                csr[0] -= retu;
                if (csr[0] < csr[1]) {
                    csr[0] += retu;
                }

            } else {
                csr[0] -= retu;
                if (csr[0] < csr[1]) { 
                    csr[1] -= retu;
                    // Moving before the first row wraps the window to the end: start at max2 minus
                    // one window, or 0 if everything fits.
                    if (csr[1] < 0) { 
                        if (max <= dsp_max * retu) {
                            csr[1] = 0;
                        } else {
                            csr[1] = max2 - dsp_max * retu; 
                        }

                        if (app.item_csr_mode == 0) {
                            csr[0] = max - 1; 
                        } else {
                            // Grid wrap keeps the column on the last row and steps back a row if
                            // that row is too short. For example, max 10, retu 3, dsp_max 2 and
                            // cursor 1: -2+12 = 10, which is 10 or more, so the cursor becomes 7.
                            csr[0] += max2;

                            if (csr[0] >= max) {
                                csr[0] -= retu;
                            }
                        }
                    }
                }
            }
        } else if ((app.joyCnt & 8) != 0) {
            csr[0] += retu;
            if (csr[0] >= csr[1] + dsp_max * retu) { 
                if (app.item_csr_mode == 2) {
                    csr[0] -= retu;
                } else if (max <= dsp_max * retu) {
                    if (csr[0] >= max) {
                        if (app.item_csr_mode == 0) {
                            csr[0] = 0;
                        } else {
                            csr[0] %= retu;
                        }
                    } else {
                        csr[0] %= max; 
                    }
                } else {
                    // Scrolls down one row. Past the last full window, or past the end of the
                    // list, both values go back to the top.
                    csr[1] += retu;
                    if (csr[1] > max2 - dsp_max * retu || csr[0] >= max) {
                        csr[1] = 0;
                        if (app.item_csr_mode == 0) {
                            csr[0] = 0;
                        } else {
                            csr[0] %= retu;
                        }
                    }
                }
            } else {
                // Inside the window, mode 2 stays on the short last row by stepping back, while
                // other modes wrap to the top and reset the window.
                if (app.item_csr_mode == 2) {
                    if (csr[0] >= max) {
                        csr[0] -= retu;
                    }
                } else {
                    if (csr[0] >= max) {
                        if (app.item_csr_mode == 0) {
                            csr[0] = 0;
                        } else {
                            csr[0] %= retu;
                        }
                        csr[1] = 0; 
                    } else {
                        csr[0] %= max;
                    }
                }
            }
        } else if ((joyTrg & 128) != 0) {
            if (retu == 1) {
                // A single column pages up by dsp_max, clamped at 0. The cursor jumps to the new
                // top only when the window actually moved.
                if (max > dsp_max) {
                    i = csr[1];
                    csr[1] -= dsp_max;
                    if (csr[1] < 0) {
                        csr[1] = 0;
                    }

                    if (i != csr[1]) {
                        csr[0] = csr[1];
                    }
                }
            } else if (app.item_csr_mode == 0) {
                csr[0]--;
                if (csr[0] < csr[1]) {
                    csr[1] -= retu;
                    if (csr[1] < 0) {
                        if (max2 <= dsp_max * retu) {
                            csr[1] = 0;
                        } else {
                            csr[1] = max2 - dsp_max * retu;
                        }
                        csr[0] = max - 1;
                    }
                }
            } else if (app.item_csr_mode == 1) {
                // Mode 1 wraps inside the current row. The while loop pulls the cursor back onto
                // the short last row. For example, with retu 3 and max 10, cursor 9 goes to 8,
                // wraps to 11, and is pulled back to 9.
                i = csr[0] / retu;
                csr[0]--;
                if (csr[0] < 0 || csr[0] / retu != i) {
                    csr[0] += retu;
                    while (csr[0] >= max) {
                        csr[0]--;
                    }
                }
            } else {
                i = csr[0] / retu;
                csr[0]--;

                // In mode 2, leaving the row leftward flips to the previous page, to the same
                // row's last column, clamped to max-1.
                if (csr[0] < 0 || csr[0] / retu != i) {
                    csr[0]++;
                    if (max <= dsp_max * retu) {
                        csr[0] += retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else if (csr[1] - dsp_max * retu < 0) {
                        csr[1] = max / (dsp_max * retu) * (dsp_max * retu);
                        if (csr[1] == max) {
                            csr[1] = max - dsp_max * retu;
                            csr[0] += (max - dsp_max * retu) / (dsp_max * retu) * (dsp_max * retu);
                        } else {
                            csr[0] += max / (dsp_max * retu) * (dsp_max * retu);
                        }
                        csr[0] += retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else {
                        csr[1] -= dsp_max * retu;
                        csr[0] -= dsp_max * retu;
                        csr[0] += retu - 1;
                    }
                }
            }
        } else if ((joyTrg & 64) != 0) {
            if (retu == 1) {
                if (max > dsp_max) {
                    i = csr[1];
                    csr[1] += dsp_max;
                    // The single-column window is clamped so it ends at max. For example, max 10,
                    // dsp_max 4 and start 4 give 8, which is pulled back to 6.
                    if (csr[1] + dsp_max > max) {
                        csr[1] -= csr[1] + dsp_max - max;
                    }
                    if (i != csr[1]) {
                        csr[0] = csr[1];
                    }
                }
            } else if (app.item_csr_mode == 0) {
                csr[0]++;
                // Mode 0 moves forward one item, scrolling a row at the window bottom. It wraps to
                // 0 once the window passes the last full position or the cursor passes the end.
                if (csr[0] >= csr[1] + dsp_max * retu) {
                    if (max < dsp_max * retu) {
                        csr[0] %= max;
                    } else {
                        csr[1] += retu;
                        if (csr[1] > max2 - dsp_max * retu) {
                            csr[1] = 0;
                            csr[0] = 0;
                        }
                    }
                } else {
                    if (csr[0] == max) {
                        csr[0] = 0;
                        csr[1] = 0;
                    } else {
                        csr[0] %= max;
                    }
                }
            } else if (app.item_csr_mode == 1) {
                i = csr[0] / retu;
                csr[0]++;
                // Mode 1 wraps to the start of the same row, both past the row end and past the
                // end of the list.
                if (csr[0] / retu != i) {
                    csr[0] -= retu;
                } else {
                    if (csr[0] >= max) {
                        csr[0] = i * retu;
                    }
                }
            } else {
                i = csr[0] / retu;
                csr[0]++;

                // In mode 2, leaving the row rightward flips to the next page, to the same row's
                // first column. From the last page it goes to page 0. For example, with max 30,
                // page 12, cursor 26 and start 24: the cursor becomes 26 % 12 - 2 = 0.
                if (csr[0] / retu != i) {
                    csr[0]--;
                    if (max <= dsp_max * retu) {
                        csr[0] -= retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else {
                        if (csr[1] + dsp_max * retu >= max) {
                            csr[1] = 0;
                            csr[0] %= dsp_max * retu;
                            csr[0] -= retu - 1;
                        } else {
                            csr[1] += dsp_max * retu;
                            csr[0] += dsp_max * retu;
                            csr[0] -= retu - 1;
                            // If the next page has no item in that spot, the cursor goes to the
                            // start of the list's last row.
                            if (csr[0] >= max) {
                                csr[0] = (max - 1) / retu * retu;
                            }
                        }
                    }
                } else {
                    // Past the end of a short last row, the cursor goes back to that row's start.
                    // With several pages it also returns to page 0, keeping the same position
                    // within the page.
                    if (csr[0] >= max) {
                        if (max <= dsp_max * retu) {
                            csr[0] = i * retu;
                        } else {
                            csr[1] = 0;
                            csr[0] = i * retu;
                            csr[0] %= dsp_max * retu;
                        }
                    }
                }
            }
        }

        // Scrolling that leaves the cursor index where it was makes no sound.
        if (old_csr != csr[0]) {
            snd_req_sub(app, KEY_DIR_7, 1);
        }
    }

    private void set_quest_list(GameLib app, int mode) {
        // quest_narabi_tbl gives the display order. Mode 0 covers its first 98 entries, and any
        // other mode covers the rest.
        int quest_start = 0;
        int quest_end = 98;
        if (mode != 0) {
            quest_start = 98;
            quest_end = quest_narabi_tbl.Length;
        }
        int i, j;
        int open_quest = 0;
        // The first pass finds the last position with a nonzero flag. The second pass copies
        // opened quests up to it in table order, into the shared have_item_list.
        for (i = quest_start; i < quest_end; i++) {
            if (app.scr_flg[400 + quest_narabi_tbl[i]] != 0) {
                open_quest = i;
            }
        }

        app.have_item_list_max = 0;
        // If nothing is opened, open_quest stays 0 and the list ends up empty.
        for (i = quest_start; i < open_quest + 1; i++) {
            if (app.scr_flg[400 + quest_narabi_tbl[i]] != 0) {
                app.have_item_list[app.have_item_list_max++] = quest_narabi_tbl[i];
            }
        }
    }

    private short get_quest_num(GameLib app, int flg, int mode) {
        int i;
        short quest_num = 0;
        int quest_start = 0;
        int quest_end = 98;
        if (mode != 0) {
            quest_start = 98;
            quest_end = quest_narabi_tbl.Length;
        }
        for (i = quest_start; i < quest_end; i++) {
            // With flg 0 only flag value 2 is counted; any other flg counts every nonzero flag.
            if (flg == 0) {
                if (app.scr_flg[400 + quest_narabi_tbl[i]] == 2) { 
                    quest_num++;
                }
            } else {
                if (app.scr_flg[400 + quest_narabi_tbl[i]] != 0) { 
                    quest_num++;
                }
            }
        }

        return quest_num;
    }

    /// <summary>
    /// Finds the next list position whose quest flag is exactly 1. vec 0 searches backward from
    /// now_csr-1 and any other vec searches forward from now_csr+1. Either way the search wraps
    /// around the whole list, now_csr included, and returns -1 if there is no match.
    /// </summary>
    private short get_quest_no_end_num(GameLib app, int flg, int now_csr, int vec) {
        short num = -1;
        int i;
        if (vec == 0) {
            for (i = now_csr - 1; i >= 0; i--) {
                if (app.scr_flg[400 + app.have_item_list[i]] == 1) {
                    num = (short)(i);
                    break;
                }
            }
            // i only ends below 0 when the first loop found nothing, because a break leaves i at
            // the match.
            if (i < 0) {
                for (i = app.have_item_list_max - 1; i >= 0; i--) {
                    if (app.scr_flg[400 + app.have_item_list[i]] == 1) {
                        num = (short)(i);
                        break;
                    }
                }
            }
        } else {
            for (i = now_csr + 1; i < app.have_item_list_max; i++) {
                if (app.scr_flg[400 + app.have_item_list[i]] == 1) {
                    num = (short)(i);
                    break;
                }
            }

            if (i >= app.have_item_list_max) {
                for (i = 0; i < app.have_item_list_max; i++) {
                    if (app.scr_flg[400 + app.have_item_list[i]] == 1) {
                        num = (short)(i);
                        break;
                    }
                }
            }
        }

        return num;
    }

    private int get_map_item_num(GameLib app, int map, int pla) {
        int i;

        int ret_num = 0;
        // Adds up the first pla entries of the map's row, so pla 0 gives 0. For example, pla 2
        // gives map_item_max_tbl[map][0] + [1].
        for (i = 0; i < pla; i++) {
            ret_num += map_item_max_tbl[map][i];
        }

        return ret_num;
    }

    private int get_map_item_cnt(GameLib app, int map, int pla) {
        int ret_num = map_item_max_tbl[map][pla];
        return ret_num;
    }

    private int party_dmg(GameLib app, int idx, int dmg) {
        int i, chr, chr_max, sta;
        int ret = 0;

        // Checks the six slots from 269. A negative idx hits every occupied slot; otherwise only
        // the character whose number equals idx is hit.
        for (i = 0; i < 6; i++) {
            chr = app.scr_hensu[269 + i];
            if (chr >= 0) {
                if (idx == chr || idx < 0) {
                    // Characters with bit 14 set at 864+chr are skipped and not counted.
                    if ((app.scr_hensu[864 + chr] & (1 << 14)) == 0) {
                        sta = chr_para_get(app, chr, 8);

                        // The damage is dmg percent of the value chr_para_get returns for
                        // parameter 8, with a minimum of 1. For example, 250 at 10 gives 25, and 5
                        // at 10 gives 0, which is raised to 1.
                        sta = sta * dmg / 100;
                        if (sta == 0) {
                            sta = 1;
                        }

                        sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, sta * -1);

                        // The result is clamped to 1, so this damage never takes the value to
                        // zero. The return value is the number of characters hit.
                        if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) <= 0) {
                            sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, 1);
                        }

                        ret++;
                    }
                }
            }
        }
        return ret;
    }

    private void chr_bskill_gauge_add(GameLib app, int chr, int num) {
        // Only gains are boosted, and only for characters that btl_narabi_idx_get2 finds.
        // soubi_kouka_chk(…, 58) is used as a percentage. For example, 50 with 20 gives 60. Losses
        // apply unchanged.
        if (num > 0) { 
            int up;
            int i = btl_narabi_idx_get2(app, chr);
            if (i != -1) {
                up = soubi_kouka_chk(app, i, 58);
                if (up != 0) {
                    num += (num * up / 100);
                }
            }
        }

        app.scr_hensu[800 + chr] += (short)num;
        // The gauge is clamped to 0..900, the same 900 that bg_gauge_draw treats as full.
        if (app.scr_hensu[800 + chr] > 900) {
            app.scr_hensu[800 + chr] = 900;
        } else if (app.scr_hensu[800 + chr] < 0) {
            app.scr_hensu[800 + chr] = 0;
        }
    }

    private void bg_gauge_draw(GameLib app, long num, long one_gauge_max, int x, int y) {
        long rem, rate;
        // one_size counts completed bars, and rem with rate give the fill of the current bar in
        // percent. For example, num 450 with one_gauge_max 300 gives 1 bar and 50%: a full bar in
        // colour [0] under a half bar in colour [1].
        int one_size = (int)(num / one_gauge_max);

        draw_ptn(app, 221, x, y);

        rem = num % one_gauge_max;
        rate = rem * 100 / one_gauge_max;

        // Any positive remainder shows at least 2%, so a small amount is still visible.
        if (rem > 0 && rate <= 1) {
            rate = 2;
        } else if (one_gauge_max == rem) {
            rate = 100;
        }

        // At 900 the full bar blinks every 10 frames between colour 0 and colour one_size.
        if (num == 900) {
            if ((app.sysTim % 20) < 10) {
                draw_ptn_sub_rgb(app, 222, x + 3, y, 100, 100, 0, bg_gauge_color_tbl[0]);
            } else {
                draw_ptn_sub_rgb(app, 222, x + 3, y, 100, 100, 0, bg_gauge_color_tbl[one_size]);
            }
        } else {
            if (one_size > 0) {
                draw_ptn_sub_rgb(app, 222, x + 3, y, 100, 100, 0, bg_gauge_color_tbl[one_size - 1]);
            }
            draw_ptn_sub_rgb(app, 222, x + 3, y, (int)rate, 100, 0, bg_gauge_color_tbl[one_size]);
        }
    }

    // ステータスゲージ
    private void stat_gage_draw(GameLib app, long num, long num_max, int x, int y, int col) {
        stat_gage_draw_sub(app, num, num_max, x, y, col, 100, 100);
    }

    /// <summary>
    /// Draws the frame, then a fill proportional to num/num_max. b_scale scales both the fill width
    /// and its x offset. If num_max is 0 or less, only the frame is drawn.
    /// </summary>
    private void stat_gage_draw_sub(GameLib app, long num, long num_max, int x, int y, int col,
        int f_scale, int b_scale) {
        long rate;
        int ptn;

        int[,] col_tbl = new int[,] {
            { 217, 253 }, // 水色（HP）
            { 219, 255 }, // 黄色（SP）

            { -1, -1 }, // 敵HP（使ってない）

            { 221, 222 }, // 赤（BP）
            { 264, 265 },
        };

        // 鉄枠
        draw_ptn_sub(app, col_tbl[col, 0], x, y, f_scale, 100, 0);

        // ゲージ長
        if (num_max > 0) {
            if (col != 4) {
                rate = num * b_scale / num_max;
                // A positive value shows at least width 2, and an exact full value uses b_scale so
                // rounding cannot shorten it.
                if (num > 0 && rate <= 1) {
                    rate = 2;
                } else if (num_max == num) {
                    rate = b_scale;
                }
                draw_ptn_sub(app, col_tbl[col, 1], x + 3 * b_scale / 100, y, (int)rate, 100, 0); // ゲージ中身
            } else {
                // Type 4 draws the fill sprite directly, cropping it to rate pixels of its width
                // in all_ptn. Each pattern uses four all_ptn entries: x, y, width and height.
                ptn = col_tbl[col, 1] * 4;
                // The 16.16 fixed-point step keeps the intermediate values small. For example,
                // width 200, num_max 1000 and num 250 give 13107, then 49.
                rate = app.all_ptn[ptn + 2] * 65536 / num_max;
                rate = rate * num / 65536;

                if (num > 0 && rate == 0) {
                    rate = 2;
                } else if (num_max == num) {
                    rate = app.all_ptn[ptn + 2];
                }

                // An empty value draws no fill at all.
                if (num != 0) {
                    SprReq(shared_data.all_img[(int)app.all_idx[(col_tbl[col, 1])]],
                        x, y,
                        app.all_ptn[ptn], app.all_ptn[ptn + 1],
                        (int)rate, app.all_ptn[ptn + 3], 0, 0, 100, 100, 0, -1, 0);
                }
            }
        }
    }

    private void vol_gage_draw(GameLib app, int num, int num_max, int x, int y, int wid) {
        int rate, i;

        int[] level_col = new int[] {
            0xffffb7,
            0xfdc102,
            0xfb6c02,
            0x90000a
        };

        // A white rectangle is drawn with a black one inset inside it. The fill area is then
        // narrowed by 2 and shifted one pixel to match the border.
        __setColor(app, 0xffffff);
        _fillRect(x + 1, y + 1, wid, KEY_DIR_28);
        __setColor(app, 0);
        _fillRect(x + 2 + 1, y + 2 + 1, wid - 4, KEY_DIR_24);
        wid -= 2;
        x++;
        y++;

        // ゲージ長
        if (num_max > 0) {
            // Same fixed-point scaling as the type-4 stat gauge, with a minimum of 2 for any
            // positive value and exactly wid when full.
            rate = wid * 0x10000 / num_max;
            rate = rate * num / 0x10000;
            if (num > 0 && rate == 0) {
                rate = 2;
            } else if (num_max == num) {
                rate = wid;
            }

            if (num != 0) {
                i = 384;
                SprReq(shared_data.all_img[(int)app.all_idx[96]], x, y,
                    app.all_ptn[i], app.all_ptn[i + 1],
                    rate, app.all_ptn[i + 3], 0, 0, 100, 100, 0, -1, 0);
            }

            // Pattern 408 is drawn at the end of the fill, so it follows the value, even when the
            // value is 0.
            draw_ptn(app, 408, x + rate - KEY_DIR_21, y - KEY_DIR_SC_UP);
        }
    }

    private void party_stat_draw(GameLib app, int cur, int _lock, int mode, int key_req, int ofs_y, int ofs_mode) {
        int chr, cur2, sx, sy, c, j, i, ofs_x;
        int ofy = 0;
        int dx = 200;

        int row_max = player_num_get(app);
        int p_y = 544;

        // Returns without drawing in certain menu states, unless show_chr_sel is set.
        if (app.show_chr_sel == 0 && (app.mnuFlg & 532496) != 0) {
            if (app.selMnu == 2 || app.selMnu == 1) {
                return;
            }
        }
        // ofs_mode 0 draws shifted against the screen offset. The key regions add that offset
        // back, so they land in the unshifted position.
        if (ofs_mode == 0) {
            ofs_x = -(0 + screen_ofx);
            ofs_y -= (0 + screen_ofy);
        } else {
            ofs_x = 0;
            ofs_y += 0;
        }
        if ((app.battle_flg && app.mnuFlg == 0)) {
            ofy = screen_ofy;
        } else if ((app.mnuFlg & KEY_DIR_2) != 0 && app.selMnu == KEY_DIR_3) {
            ofy = -100;
        }

        // Centres the panels, which are 200 apart. For example, with 3 players dx is 180, so the
        // panels sit at 180, 380 and 580.
        dx = (int)(380 - (100.0 * (row_max - 1)));
        // Always visits four slots. Modes 0 and 1 skip empty slots, while any other mode draws all
        // four without highlight.
        for (j = 0, i = 4; j < i; j++) {
            chr = app.scr_hensu[269 + j];
            sx = dx + (j * 200) + ofs_x;
            sy = (p_y + ofy) + ofs_y;
            if (mode == 0) {
                if (chr >= 0) {
                    cur2 = 0;
                    c = 100;
                    // The locked slot highlights only when cur points at it. Other slots also
                    // highlight when cur is 99, which selects all of them.
                    if (j == _lock) {
                        if (cur >= 0) {
                            if (j == cur) {
                                cur2 = 1;

                                c = icade_col_par_get();
                            }
                        }
                    } else {
                        if (cur >= 0) {
                            if (j == cur || cur == 99) {
                                cur2 = 1;

                                c = icade_col_par_get();
                            }
                        }
                    }

                    draw_ptn_sub2(app, 251, sx, sy, (int)((0x12ffed * 100 + 0xe666) / 0xffff), 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);

                    ply_stat_one_draw(app, sx, sy, j, 5, cur2);

                    // The locked slot gets an extra window drawn over its panel.
                    if (j == _lock) {
                        window_draw(app, sx, sy, 90, 90, SYS_KEY_BUTTON_ON, 11, 100);
                    }
                    // Registers a 190×90 touch region per slot, keyed from KEY_DIR_13 by slot
                    // number.
                    if (key_req != 0) {
                        if (ofs_mode == 0) {
                            sys_key_req(KEY_DIR_13 + j, sx + screen_ofx, sy + screen_ofy, 190, 90, 1, 2);
                        } else {
                            sys_key_req(KEY_DIR_13 + j, sx, sy, 190, 90, 1, 2);
                        }
                    }
                }
            } else if (mode == 1) {
                cur2 = 0;
                if (chr >= 0) {
                    draw_ptn_sub2(app, 251, sx, sy, (int)((0x12ffed * 100 + 0xe666) / 0xffff), 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);

                    cur2 = 0;
                    if (j == _lock) {
                        if (cur >= 0) {
                            if (j == cur) {
                                cur2 = 1;
                            }
                        }
                    } else {
                        if (cur >= 0) {
                            if (j == cur || cur == 99) {
                                cur2 = 1;
                            }
                        }
                    }

                    ply_stat_one_draw(app, sx, sy, j, 5, cur2);

                    if (j == _lock) {
                        window_draw(app, sx, sy, 90, 90, SYS_KEY_BUTTON_ON, 11, 100);
                    }
                    if (key_req != 0) {
                        if (ofs_mode == 0) {
                            sys_key_req(KEY_DIR_13 + j, sx + screen_ofx, sy + screen_ofy, 190, 90, 1, 2);
                        } else {
                            sys_key_req(KEY_DIR_13 + j, sx, sy, 190, 90, 1, 2);
                        }
                    }
                }
            } else {
                cur2 = 0;
                ply_stat_one_draw(app, sx, sy, j, 5, cur2);
            }
        }
    }

    // 戦闘時の味方ステータスを表示する
    private void ply_stat_one_draw_sub(GameLib app, int xx, int yy, int mode) {
        int _lock, chr, chr_max, i, ptn;
        int up, sx, sy, f, j;

        // Mode 1 is the battle bar: the lock is the head of the action queue. It is dropped while
        // the battle screen offset is moving, or when the queue head is not a player.
        if (mode == 1) {
            _lock = app.btl_act_que_tbl[0];
            if (shared_data.btl_scr_ofs_x != shared_data.btl_scr_ofs_x_sub || app.btl_act_que_tbl[0] >= app.btl_ply_max) {
                _lock = -1;
            }
            chr_max = 4;
        } else {
            _lock = app.selCurPos;
            chr_max = 4;
        }

        if (mode != 1) {
            for (i = 0; i < chr_max; i++) {
                f = 0;
                chr = app.scr_hensu[269 + i];

                // Mode 7 lays the slots out horizontally 234 apart with a backing rectangle behind
                // occupied slots. Mode 2 draws at 0,0. Other modes stack the slots 144 apart, with
                // the highlight on selCurPos.
                if (mode == 7) {
                    sx = xx + i * 234;
                    sy = yy;

                    if (chr != -1) {
                        fillRectRGB(sx, sy, 226, 90, unchecked((int)0xBF000000), 0, 1);
                    }
                } else if (mode == 2) {
                    sx = sy = 0;

                } else {
                    sx = xx;
                    sy = yy + (i * 144);

                    if (chr >= 0) {
                        j = 0;
                        if (i == _lock && mode != 7 && mode != 8) {
                            f = 1;
                        }
                    }
                }
                if (chr >= 0) {
                    ply_stat_one_draw(app, sx, sy, i, mode, f);
                }
            }
        } else {
            // The battle bar draws four slots 210 apart, in two passes over the same positions:
            // mode 1 first, then mode 12 on top.
            for (i = 0; i < chr_max; i++) { 
                f = 0;

                sx = xx + i * 210;
                sy = yy;

                bool sel_flag = false;
                // In phase 6 the highlight follows the target selection. Otherwise it marks the
                // acting player, when act_chr_flg is set.
                if (app.btl_pha == 6) {
                    if (target_set_chk(app, i) != 0) { 
                        sel_flag = true;
                    }
                } else if (i == _lock && i < app.btl_ply_max && app.act_chr_flg) {
                    sel_flag = true; 
                }

                if (sel_flag) {
                    f = 1;
                }

                if (app.scr_hensu[269 + i] >= 0) {
                    ply_stat_one_draw(app, sx, sy, i, mode, f);
                }
            }

            for (i = 0; i < chr_max; i++) {
                f = 0;

                sx = xx + i * 210;
                sy = yy;

                if (app.scr_hensu[269 + i] >= 0) { 
                    bool sel_flag = false;
                    if (app.btl_pha == 6) {
                        if (target_set_chk(app, i) != 0) { 
                            sel_flag = true;
                        }
                    } else if (i == _lock && i < app.btl_ply_max && app.act_chr_flg) {
                        sel_flag = true;
                    }

                    if (sel_flag) {
                        f = 1;
                    }

                    ply_stat_one_draw(app, sx, sy, i, 12, f);
                }
            }
        }

        // The redraw counter only counts down on frames where not_flip_cnt is 0.
        if (app.ply_stat_draw_flg > 0) {
            if (app.not_flip_cnt == 0) {
                app.ply_stat_draw_flg--;
            }
        }
    }
}
