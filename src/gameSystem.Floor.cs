public partial class gameSystem {
    /* Functions */
    private int sp_chr_save_chk(GameLib app) {
        // Returns 1 as soon as any live moving floor or any registered lift object sits somewhere
        // other than its stored record, and 0 when everything matches what sp_chr_save last wrote,
        // so a caller can tell whether a fresh save is needed.
        int mcnt, chr, mx, my, c;
        int fcnt = 0;

        // The map and place are read from scr_hensu[299] and [300] here, while sp_chr_save takes
        // them as arguments; both must name the same entry of map_flo_max_tbl for the two methods
        // to agree.
        mx = app.scr_hensu[299];
        my = app.scr_hensu[300];
        mcnt = map_flo_max_tbl[mx][my];

        if (mcnt > 0) {
            // Indices 0 and 1 are skipped; only characters with move type 5 that are alive are
            // treated as floors, and no more than flo_idx_max of them are compared.
            for (chr = 2; chr < app.eveChrCnt; chr++) {
                if (app.gchr_move_type[chr] == 5 && gchr_chk_life(app, chr)) {
                    if (fcnt == app.flo_idx_max) continue;
                    c = app.flo_start_idx + flo_thk_tbl[app.gchr_think_val[chr]][1];
                    // The third slot packs speed into the high byte and direction into the low
                    // byte, e.g. speed 4 and direction 2 give 4 << 8 | 2 = 1026; the cast to short
                    // must match the one used when saving.
                    if (app.scr_hensu[3737 + c] != app.gchr_x[chr] || app.scr_hensu[3738 + c] != app.gchr_y[chr] || app.scr_hensu[3739 + c] != (short)(app.gchr_spd[chr] << 8 | app.gchr_move_muki[chr])) {
                        return 1;
                    }
                    fcnt++;
                }
            }
        }

        // scr_hensu[3736] holds how many lift slots exist; slot c keeps its character number at
        // 3780+c and that character's x, y, image and facing at 3740+c, 3760+c, 3800+c and 3820+c.
        mcnt = app.scr_hensu[3736];
        for (chr = 0; chr < mcnt; chr++) {
            c = chr;
            int fnum = app.scr_hensu[3780 + c];
            // A character number of 0 or below marks an unused slot and is never compared.
            if (fnum > 0) {
                if (app.scr_hensu[3740 + c] != app.gchr_x[fnum] || app.scr_hensu[3760 + c] != app.gchr_y[fnum] || app.scr_hensu[3800 + c] != (short)(app.gchr_image_num[fnum] & 0xff) || app.scr_hensu[3820 + c] != (short)(app.gchr_muki[fnum] & 0xff)) {
                    return 1;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Writes the same records that sp_chr_save_chk reads: packed position, speed and direction for
    /// each live moving floor, then position, image and facing for each lift slot.
    /// </summary>
    private void sp_chr_save(GameLib app, int map, int pla) {
        int mcnt, chr, c;
        int fcnt = 0;

        mcnt = map_flo_max_tbl[map][pla];
        if (mcnt > 0) {
            for (chr = 2; chr < app.eveChrCnt; chr++) {
                if (app.gchr_move_type[chr] == 5 && gchr_chk_life(app, chr)) {
                    // Once flo_idx_max floors have been written the remaining type-5 characters
                    // are passed over rather than ending the loop.
                    if (fcnt == app.flo_idx_max) continue;
                    c = app.flo_start_idx + flo_thk_tbl[app.gchr_think_val[chr]][1];
                    app.scr_hensu[3737 + c] = app.gchr_x[chr];
                    app.scr_hensu[3738 + c] = app.gchr_y[chr];
                    app.scr_hensu[3739 + c] = (short)(app.gchr_spd[chr] << 8 | app.gchr_move_muki[chr]);
                    fcnt++;
                }
            }
        }
        mcnt = app.scr_hensu[3736];
        for (chr = 0; chr < mcnt; chr++) {
            c = chr;
            int fnum = app.scr_hensu[3780 + c];
            if (fnum > 0) {
                app.scr_hensu[3740 + c] = app.gchr_x[fnum];
                app.scr_hensu[3760 + c] = app.gchr_y[fnum];
                // Only the low byte of the image number and of the facing is kept, so values above
                // 255 lose their high bits in the record.
                app.scr_hensu[3800 + c] = (short)(app.gchr_image_num[fnum] & 0xff);
                app.scr_hensu[3820 + c] = (short)(app.gchr_muki[fnum] & 0xff);
            }
        }
    }

    /// <summary>
    /// Refreshes the lift slot records from the live characters: mode 0 rewrites every used slot,
    /// any other mode rewrites only the slot holding character num and stops at the first such
    /// slot.
    /// </summary>
    private void chr_lift_save(GameLib app, int map, int pla, int num, int mode) {
        int cnt, chr, c;
        cnt = app.scr_hensu[3736];
        for (chr = 0; chr < cnt; chr++) {
            c = chr;
            int fnum = app.scr_hensu[3780 + c];
            if (mode == 0) {
                if (fnum > 0) {
                    app.scr_hensu[3740 + c] = app.gchr_x[fnum];
                    app.scr_hensu[3760 + c] = app.gchr_y[fnum];
                    app.scr_hensu[3800 + c] = (short)(app.gchr_image_num[fnum] & 0xff);
                    app.scr_hensu[3820 + c] = (short)(app.gchr_muki[fnum] & 0xff);
                }
            } else {
                if (fnum != 0 && fnum == num) {
                    app.scr_hensu[3740 + c] = app.gchr_x[fnum];
                    app.scr_hensu[3760 + c] = app.gchr_y[fnum];
                    app.scr_hensu[3800 + c] = (short)(app.gchr_image_num[fnum] & 0xff);
                    app.scr_hensu[3820 + c] = (short)(app.gchr_muki[fnum] & 0xff);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Tests whether a box at x, y of sizX by sizY may be occupied: it fails if it overlaps any
    /// other lift slot's stored 60 by 60 square or, when num is not the player, the player's own
    /// box.
    /// </summary>
    private bool lift_suc_chk(GameLib app, int num, int x, int y, int sizX, int sizY) {
        int chr, cnt, cnn;
        int sx, sy, tx, ty, ex, ey;

        sx = x;
        sy = y;
        // The far edge is x + sizX, one unit past the box, and the test is inclusive, so touching
        // counts as a clash: x 120 with sizX 60 gives ex 180, which meets a lift stored at 180
        // (tx2 239).
        ex = sx + sizX;
        ey = sy + sizY;

        for (cnt = app.scr_hensu[3736], chr = 0; chr < cnt; chr++) {
            cnn = chr;
            int fnum = app.scr_hensu[3780 + cnn];
            if (fnum > 0 && fnum != num) {
                tx = app.scr_hensu[3740 + cnn];
                ty = app.scr_hensu[3760 + cnn];
                int tx2 = tx + 59;
                int ty2 = ty + 59;
                if (sx <= tx2 && ex >= tx && sy <= ty2 && ey >= ty) {
                    return false;
                }
            }
        }

        // The player is skipped when it is the mover itself, so a player-driven lift never blocks
        // on its own rider.
        if (num != app.plyIdx) {
            tx = app.gchr_x[app.plyIdx];
            ty = app.gchr_y[app.plyIdx];
            int tx2 = tx + app.gchr_atr_size_x[app.plyIdx] - 1;
            int ty2 = ty + app.gchr_atr_size_y[app.plyIdx] - 1;
            if (sx <= tx2 && ex >= tx && sy <= ty2 && ey >= ty) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Empties the table of fixed floors; a slot number of -1 marks a free slot and kotei_flo_cnt
    /// counts the used ones.
    /// </summary>
    private void kotei_flo_init(GameLib app) {
        app.kotei_flo_cnt = 0;
        for (int n = 0; n < KEY_DIR_2; n++) {
            app.kotei_flo_num[n] = -1;
        }
    }

    /// <summary>
    /// Registers character num as a fixed floor in the first free slot, storing its position and
    /// size in 60-unit cells, e.g. x 240 and width 120 give cell 4 and width 2.
    /// </summary>
    private void kotei_flo_req(GameLib app, int num) {
        int chr;
        int ref_ = -1;
        for (chr = 0; chr < KEY_DIR_2; chr++) {
            if (app.kotei_flo_num[chr] == -1 && ref_ == -1) {
                ref_ = chr;
            } else if (app.kotei_flo_num[chr] == num) {
                ref_ = chr;
                break;
            }
        }
        // When every slot is used and num is absent, ref_ stays -1 and the request is dropped
        // without any signal.
        if (chr == KEY_DIR_2 && ref_ != -1) {
            app.kotei_flo_num[ref_] = (short)num;
            app.kotei_flo_x[ref_] = (short)(app.gchr_x[num] / 60);
            app.kotei_flo_y[ref_] = (short)(app.gchr_y[num] / 60);
            app.kotei_flo_sx[ref_] = (short)(app.gchr_atr_size_x[num] / 60);
            app.kotei_flo_sy[ref_] = (short)(app.gchr_atr_size_y[num] / 60);
            app.kotei_flo_cnt++;
        }
    }

    /// <summary>
    /// Releases the slot held by num; an unknown num changes nothing, and a count that would drop
    /// below zero resets the whole table.
    /// </summary>
    private void kotei_flo_free(GameLib app, int num) {
        int chr;
        int ref_ = -1;
        for (chr = 0; chr < KEY_DIR_2; chr++) {
            if (app.kotei_flo_num[chr] == num) {
                ref_ = chr;
                break;
            }
        }
        if (ref_ != -1) {
            app.kotei_flo_num[ref_] = -1;
            app.kotei_flo_cnt--;
            if (app.kotei_flo_cnt < 0) {
                kotei_flo_init(app);
            }
        }
    }

    /// <summary>
    /// Returns 1 when cell mx, my lies inside any registered fixed floor; ranges are half-open, so
    /// a floor at cell 4 with width 2 covers cells 4 and 5 only.
    /// </summary>
    private int kotei_flo_chk(GameLib app, int mx, int my) {
        int chr, cnt;
        int ret = 0;

        chr = cnt = 0;
        // chr counts only used slots and cnt walks all slots, so the scan stops after
        // kotei_flo_cnt used slots have been checked even if free slots lie between them.
        while (chr < app.kotei_flo_cnt && cnt < KEY_DIR_2) {
            if (app.kotei_flo_num[cnt] != -1) {
                if (mx >= app.kotei_flo_x[cnt] && mx < app.kotei_flo_x[cnt] + app.kotei_flo_sx[cnt] && my >= app.kotei_flo_y[cnt] && my < app.kotei_flo_y[cnt] + app.kotei_flo_sy[cnt]) {
                    ret = 1;
                    break;
                }
                chr++;
            }
            cnt++;
        }

        return ret;
    }

    /// <summary>
    /// Sets up character num as a moving floor from the first flo_thk_tbl row whose key matches
    /// this map and place and whose index equals the next free floor index; without such a row it
    /// is registered as a fixed floor instead.
    /// </summary>
    private void mov_flor_init(GameLib app, int num) {
        int cnt, bns;
        int v0, v1, v2, v3, v4;
        bool exists = false;

        // The key joins the low six bits of the map number with the place, e.g. map 5 and place 1
        // give 5 << 2 | 1 = 21; places above 3 would collide with the next map's keys.
        v3 = (app.scr_hensu[299] & 63) << 2 | app.scr_hensu[300];

        for (cnt = 0; flo_thk_tbl[cnt][0] != -1; cnt++) {
            if (flo_thk_tbl[cnt][0] == v3 && flo_thk_tbl[cnt][1] == app.flo_idx_max) {
                exists = true;
                app.gchr_think_val[num] = (short)cnt;
                app.gchr_think_cnt[num] = (sbyte)flo_thk_tbl[cnt][5];
                // Base speed is twice the table value, and a floor whose gating flag in column 7
                // is not yet set starts with speed 0 until mov_flor_flg_chk releases it.
                app.gchr_bas_spd[num] = (short)(flo_thk_tbl[cnt][6] << 1);
                app.gchr_flg[num] |= 128;
                app.gchr_spd[num] = app.gchr_bas_spd[num];

                if (flo_thk_tbl[cnt][7] != 999 && app.scr_flg[flo_thk_tbl[cnt][7]] == 0) {
                    app.gchr_spd[num] = 0;
                }

                // Bit 0 of column 2 picks the axis; the direction points from the start cell in
                // column 3 toward the end cell in column 4, so start 5 and end 2 on the horizontal
                // axis give direction 2.
                if ((flo_thk_tbl[cnt][2] & 1) == 0) {
                    bns = flo_thk_tbl[cnt][3] > flo_thk_tbl[cnt][4] ? 2 : 0;
                } else {
                    bns = flo_thk_tbl[cnt][3] > flo_thk_tbl[cnt][4] ? 1 : 3;
                }
                app.gchr_move_muki[num] = (sbyte)bns;

                v0 = flo_thk_tbl[cnt][4] * 60;
                v1 = app.flo_start_idx + app.flo_idx_max;
                v2 = app.scr_hensu[3739 + v1] >> 8 & 0xff;

                // With no stored record (x of -1) or a stored speed of 0 the table start position
                // is recorded; otherwise the floor resumes from its saved position and direction,
                // and aims for the start cell instead when it was heading back.
                if (app.scr_hensu[3737 + v1] == -1 || v2 <= 0) {
                    app.scr_hensu[3737 + v1] = app.gchr_object_x[num];
                    app.scr_hensu[3738 + v1] = app.gchr_object_y[num];
                } else {
                    app.gchr_x[num] = app.gchr_object_x[num] = app.scr_hensu[3737 + v1];
                    app.gchr_y[num] = app.gchr_object_y[num] = app.scr_hensu[3738 + v1];
                    app.gchr_move_muki[num] = (sbyte)(app.scr_hensu[3739 + v1] & 0xff);
                    app.gchr_think_cnt[num] = 0;

                    if (bns != app.gchr_move_muki[num]) {
                        v0 = flo_thk_tbl[cnt][3] * 60;
                    }
                }

                // The cell the floor is travelling toward is kept in gchr_bef_x or gchr_bef_y,
                // scaled to 60-unit positions, and mov_flor_think reads it back from there.
                if (flo_thk_tbl[cnt][2] == 0) {
                    app.gchr_bef_x[num] = (short)v0;
                } else {
                    app.gchr_bef_y[num] = (short)v0;
                }

                // Each matched floor claims the next index, so floors on a map must be set up in
                // the order of their column 1 values.
                app.flo_idx_max++;
                break;
            }
        }

        if (!exists) {
            kotei_flo_req(app, num);
        }
    }

    /// <summary>
    /// Starts a floor that was held at speed 0 once its gating flag becomes set, returning 1 only
    /// on the call that restarts it.
    /// </summary>
    private int mov_flor_flg_chk(GameLib app, int num) {
        int ret = 0;
        int cnt = app.gchr_think_val[num];

        if (flo_thk_tbl[cnt][7] != 999 && app.gchr_spd[num] == 0 && app.scr_flg[flo_thk_tbl[cnt][7]] != 0) {
            app.gchr_spd[num] = app.gchr_bas_spd[num];
            ret = 1;
        }

        return ret;
    }

    /// <summary>
    /// Carries every rider standing on floor num along with it by the floor's speed and direction;
    /// with a nonzero mode it only reports 1 when any rider is found and moves nothing.
    /// </summary>
    private int mov_flor_hit_chk(GameLib app, int num, int x, int y, int mode) {
        int chr;
        int atw, sx, sy, ex, ey, sx2;
        sbyte bns;

        bns = app.gchr_move_muki[num];
        sx = app.gchr_x[num] + 59;
        sy = app.gchr_y[num] + 59;

        for (chr = app.eveChrCnt - 1; chr >= 0; chr--) {
            // Other floors, the floor itself, the acting character, the sub character while bit 2
            // of scr_hensu[3700] is clear, and character 0 during its active effect are never
            // carried.
            if (chr != num && chr != app.ply_act_num && app.gchr_move_type[chr] != 5 && !(chr == app.ply_sub_num && (app.scr_hensu[3700] & 2) == 0 || chr == 0 && app.ply_efe_num == 1 && app.ply_efe_cnt > 0)) {
                if (gchr_chk_life(app, chr) && (app.gchr_flg[chr] & KEY_DIR_18) == 0) {
                    ex = app.gchr_x[chr] + KEY_DIR_16;
                    // A rider's reference point is KEY_DIR_16 in from its x and 60 - 60 /
                    // cel_move_cnt down from its y; it must fall inside the floor's 60 by 60 box,
                    // edges included.
                    sx2 = app.gchr_y[chr] + (60 - 60 / cel_move_cnt);

                    if (ex >= app.gchr_x[num] && ex <= sx && sx2 >= app.gchr_y[num] && sx2 <= sy) {
                        if (mode != 0) {
                            return 1;
                        }

                        app.now_mov_flg = 4;
                        // Bit 128 is set on the rider only for the gctrl_gchr_move call and
                        // cleared straight after it.
                        app.gchr_flg[chr] |= 128;

                        if (app.plyIdx == chr) {
                            app.flo_ply_sub_flg = 2;
                        }

                        gctrl_gchr_move(app, chr, bns, app.gchr_spd[num], 4, app.gchr_spd[num], 1);
                        app.gchr_flg[chr] &= ~128;

                        if (chr == 0 && ply_status_chk(app, 0)) {
                            // The acting character is placed on top of character 0, e.g. y 300
                            // with height 60 gives 300 - 59 + 8 = 249, and indices below 2 also
                            // get their 16.16 fixed-point position updated so later moves start
                            // from the new spot.
                            atw = app.gchr_y[chr] - (app.gchr_atr_size_y[app.ply_act_num] - 1) + 8;
                            app.gchr_x[app.ply_act_num] = app.gchr_object_x[app.ply_act_num] = app.gchr_x[chr];
                            app.gchr_y[app.ply_act_num] = app.gchr_object_y[app.ply_act_num] = (short)atw;

                            if (app.ply_act_num < 2) {
                                app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] * 65536;
                                app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] * 65536;
                            }
                        }

                        if (chr == app.ply_sub_num) {
                            app.ply_sub_mov_flg = 1;
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Turns a moving floor around when it reaches or passes its target: it snaps to the target,
    /// swaps to the other end cell, reloads the wait counter and reverses direction with (d + 2)
    /// &amp; 3, so 0 and 2 swap, as do 1 and 3.
    /// </summary>
    private void mov_flor_think(GameLib app, int num, int x, int y) {
        int cnt, bns, chg;

        cnt = app.gchr_think_val[num];
        bns = app.gchr_move_muki[num];

        if (flo_thk_tbl[cnt][2] == 0) {
            chg = app.gchr_bef_x[num];

            if (bns == 2 && x <= chg || bns == 0 && x >= chg) {
                app.gchr_x[num] = app.gchr_object_x[num] = (short)chg;

                chg = chg / 60;
                // The reached cell is compared with the start cell to pick the other end, e.g.
                // start 2 and end 5: reaching 300 gives cell 5, so the next target becomes 2 * 60
                // = 120.
                chg = chg == flo_thk_tbl[cnt][3] ? flo_thk_tbl[cnt][4] : flo_thk_tbl[cnt][3];

                app.gchr_think_cnt[num] = (sbyte)flo_thk_tbl[cnt][5];
                app.gchr_bef_x[num] = (short)(chg * 60);
                app.gchr_move_muki[num] = (sbyte)(app.gchr_move_muki[num] + 2 & 3);
            }
        } else {
            chg = app.gchr_bef_y[num];

            if (bns == 1 && y <= chg || bns == 3 && y >= chg) {
                app.gchr_y[num] = app.gchr_object_y[num] = (short)chg;

                chg = chg / 60;
                chg = chg == flo_thk_tbl[cnt][3] ? flo_thk_tbl[cnt][4] : flo_thk_tbl[cnt][3];

                app.gchr_think_cnt[num] = (sbyte)flo_thk_tbl[cnt][5];
                app.gchr_bef_y[num] = (short)(chg * 60);
                app.gchr_move_muki[num] = (sbyte)(app.gchr_move_muki[num] + 2 & 3);
            }
        }
    }

    /// <summary>
    /// Mode 0 returns 1 when the centres of num and idx are within KEY_DIR_2 by sub_dis_get; any
    /// other mode returns 1 when their boxes overlap, edges included, and idx is alive with the
    /// KEY_DIR_18 bit clear.
    /// </summary>
    private int chr_succes_chk(GameLib app, int num, int idx, int mod) {
        int t1, t2, t3, t4, len;

        if (mod == 0) {
            // A size of 0 is taken as 60, otherwise the last unit of the box is used, so a 60-wide
            // character at x 100 has its centre at 100 + 59 / 2 = 129.
            t1 = app.gchr_atr_size_x[num] > 0 ? app.gchr_atr_size_x[num] - 1 : 60;
            t2 = app.gchr_atr_size_y[num] > 0 ? app.gchr_atr_size_y[num] - 1 : 60;
            t3 = app.gchr_x[num] + t1 / 2;
            t4 = app.gchr_y[num] + t2 / 2;

            t1 = app.gchr_atr_size_x[idx] > 0 ? app.gchr_atr_size_x[idx] - 1 : 60;
            t2 = app.gchr_atr_size_y[idx] > 0 ? app.gchr_atr_size_y[idx] - 1 : 60;
            int t5 = app.gchr_x[idx] + t1 / 2;
            int t6 = app.gchr_y[idx] + t2 / 2;

            len = sub_dis_get(app, t3, t4, t5, t6);
            if (len <= KEY_DIR_2) {
                return 1;
            }
        } else {
            t3 = app.gchr_x[num] + (app.gchr_atr_size_x[num] - 1);
            t4 = app.gchr_y[num] + (app.gchr_atr_size_y[num] - 1);

            if (gchr_chk_life(app, idx) && (app.gchr_flg[idx] & KEY_DIR_18) == 0) {
                t1 = app.gchr_x[idx] + (app.gchr_atr_size_x[idx] - 1);
                t2 = app.gchr_y[idx] + (app.gchr_atr_size_y[idx] - 1);

                if (app.gchr_x[num] <= t1 && t3 >= app.gchr_x[idx] && app.gchr_y[num] <= t2 && t4 >= app.gchr_y[idx]) {
                    return 1;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Runs the weight scale: it adds up the weight of every character on the pan area, moves each
    /// scale object one unit per call toward its base height offset by that total, and marks the
    /// puzzle solved when the balance holds at the required weight.
    /// </summary>
    private void eve_sikake_ctrl(GameLib app) {
        int chr, cnt, cnt2;
        int chq = 0;
        int cnq = 0;

        for (chr = app.eveChrCnt - 1; chr >= 0; chr--) {
            // Characters of type 0, those whose weight modulo 10 is 0 or less, and the acting
            // character carry no weight.
            if (app.gchr_char_type[chr] == 0 || app.gchr_weight[chr] % 10 <= 0 || chr == app.ply_act_num) continue;

            int c2, c3, c4, c5;
            c4 = c5 = 0;
            c2 = app.gchr_x[chr] + (app.gchr_atr_size_x[chr] - 1);
            c3 = app.gchr_y[chr] + (app.gchr_atr_size_y[chr] - 1);

            // Overlap with the pan spans x 432 to 576 and y 288 to 432 is measured from whichever
            // edge is inside, e.g. x 400 with width 60 gives right edge 459 and overlap 27; at
            // least KEY_DIR_18 is needed on both axes.
            if (c2 > 432 && c2 < 576) {
                c4 = c2 - 432;
            } else if (app.gchr_x[chr] > 432 && app.gchr_x[chr] < 576) {
                c4 = 576 - app.gchr_x[chr];
            }

            if (c3 > 288 && c3 < 432) {
                c5 = c3 - 288;
            } else if (app.gchr_y[chr] > 288 && app.gchr_y[chr] < 432) {
                c5 = 432 - app.gchr_y[chr];
            }

            if (c4 >= KEY_DIR_18 && c5 >= KEY_DIR_18) {
                cnq += sikake_wit[app.gchr_weight[chr] % 10];
            }
        }

        for (cnt = 0; cnt < app.sikake_idx_max; cnt++) {
            chq = app.sikake_num[cnt];

            if (cnq > 0) {
                cnt2 = cnq;
                // The second scale object moves the opposite way, so total weight 5 lowers one
                // side by 5 and raises the other by 5.
                if (cnt == 1) cnt2 *= -1;
                app.sikake_chk_y[cnt] = (short)(sikake_pos[cnt] + cnt2);
            } else {
                app.sikake_chk_y[cnt] = sikake_pos[cnt];
            }

            if (app.gchr_y[chq] != app.sikake_chk_y[cnt]) {
                if (app.gchr_y[chq] < app.sikake_chk_y[cnt]) {
                    app.gchr_y[chq] = ++app.gchr_object_y[chq];
                } else {
                    app.gchr_y[chq] = --app.gchr_object_y[chq];
                }
            }
        }

        // Solving is judged only while flag 1650 is set, flag 1657 is clear and at least one scale
        // object exists; chq is then the last object handled by the loop above.
        if (app.scr_flg[1657] != 0 || app.sikake_idx_max == 0 || app.scr_flg[1650] == 0) return;

        app.omori_wit = cnq;

        // Success needs that object at the midpoint of the two base heights and a total equal to
        // KEY_DIR_4 on two calls in a row; it sets scr_hensu[0] to 3 and flag 1657 so this never
        // fires again.
        if (app.scr_flg[1657] == 0 && app.gchr_y[chq] == (sikake_pos[0] + sikake_pos[1]) / 2 && app.omori_wit_old == app.omori_wit && app.omori_wit == KEY_DIR_4) {
            if (ply_status_chk(app, 2)) {
                ply_act_end(app, app.ply_act_num);
            }
            app.scr_hensu[0] = 3;
            app.scr_flg[1657] = 1;
            return;
        }

        app.omori_wit_old = app.omori_wit;
    }

    /// <summary>
    /// Handles one pick in the pair-matching puzzle: even picks open a pair, odd picks close it and
    /// must show the same image as the previous pick; four matched pairs finish the puzzle.
    /// </summary>
    private void eve_sinkei_ctrl(GameLib app, int num, int img, sbyte thk) {
        // With an even count the test short-circuits, so the pattern before the first pick is
        // never read.
        if (app.mst_eve_cnt % 2 == 0 || img == app.mst_eve_pat[app.mst_eve_cnt - 1]) {
            app.mst_eve_num[app.mst_eve_cnt] = num;
            app.mst_eve_thk[app.mst_eve_cnt] = thk;
            app.mst_eve_pat[app.mst_eve_cnt] = img;
            // A picked character is held with move type 1 and think value 0; its old think value
            // is kept in mst_eve_thk so it can be restored.
            app.gchr_move_type[num] = 1;
            app.gchr_think_val[num] = 0;

            if (app.mst_eve_cnt % 2 != 0) {
                snd_req_sub(app, KEY_DIR_8, 1);
                app.mst_eve_suc++;

                if (app.mst_eve_suc >= 4) {
                    app.scr_hensu[3702] = 4;
                    app.scr_hensu[0] = 3;
                }
            }

            app.mst_eve_cnt++;
            return;
        }

        // On a mismatch every recorded pick, matched pairs included, gets its think value and move
        // type back from mst_think_tbl, and the counters and KEY_DIR_6 pattern slots are reset so
        // the puzzle starts over.
        app.scr_hensu[3702] = 2;

        for (int n = app.mst_eve_cnt - 1; n >= 0; n--) {
            app.gchr_think_val[app.mst_eve_num[n]] = app.mst_eve_thk[n];
            app.gchr_move_type[app.mst_eve_num[n]] = mst_think_tbl[app.mst_eve_thk[n]][0];
            app.mst_mov_typ[app.mst_eve_num[n]] = 0;
        }

        app.mst_eve_cnt = (sbyte)(app.mst_eve_suc = 0);

        for (int n = 0; n < KEY_DIR_6; n++) {
            app.mst_eve_pat[n] = 0;
        }
    }

    /// <summary>
    /// Maps a selector to one bit of scr_hensu[3700]: 0 to KEY_DIR_SC_UP, 1 to 4, 2 to 8, 3 to 2
    /// and 4 to 128; any other selector returns false.
    /// </summary>
    private bool ply_status_chk(GameLib app, int flg) {
        if (flg == 0) {
            if ((app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0) {
                return true;
            }
        } else if (flg == 1) {
            if ((app.scr_hensu[3700] & 4) != 0) {
                return true;
            }
        } else if (flg == 2) {
            if ((app.scr_hensu[3700] & 8) != 0) {
                return true;
            }
        } else if (flg == 3) {
            if ((app.scr_hensu[3700] & 2) != 0) {
                return true;
            }
        } else if (flg == 4) {
            if ((app.scr_hensu[3700] & 128) != 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when cell x, y lies outside the bounds of the view area holding num, in 60-unit
    /// cells with the maximum excluded; with no area it uses 0 up to map_size_x and map_size_y.
    /// </summary>
    private bool map_over_chk(GameLib app, int num, int x, int y) {
        int tx, ty, area;
        tx = ty = area = 0;
        int tx2 = app.map_size_x;
        int ty2 = app.map_size_y;

        area = gctrl_v2_chr_view_idx_area_get(app, num);

        if (area >= 0) {
            tx = app.v2_scr_min_x[area] / 60;
            ty = app.v2_scr_min_y[area] / 60;
            tx2 = app.v2_scr_max_x[area] / 60;
            ty2 = app.v2_scr_max_y[area] / 60;
        }

        if (x < tx || x >= tx2 || y < ty || y >= ty2) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the 60 by 60 cell at the bottom-right of num's box and returns true when it lies fully
    /// inside warp i, e.g. x 240 with width 120 gives a cell starting at 300.
    /// </summary>
    private bool worp_area_in_chk(GameLib app, int num, int i) {
        bool rc = false;
        int sx, sy, tmp1, tmp2;

        sx = app.gchr_x[num] + app.gchr_atr_size_x[num] - 60;
        sy = app.gchr_y[num] + app.gchr_atr_size_y[num] - 60;

        int wx = app.worp_x[i];
        int wx2 = wx + app.worp_atr_size_x[i];
        int wy = app.worp_y[i];
        int wy2 = wy + app.worp_atr_size_y[i];

        if (sx >= wx && sx + 60 <= wx2) {
            tmp1 = 1;
        } else {
            tmp1 = 0;
        }

        if (sy >= wy && sy + 60 <= wy2) {
            tmp2 = 1;
        } else {
            tmp2 = 0;
        }

        if (tmp1 == 1 && tmp2 == 1) {
            rc = true;
        } else if (tmp1 != 0 && sy == wy - KEY_DIR_16) {
            int cnt, ofs;
            int atw, lx, ly;

            atw = app.atrWlk[9];
            cnt = app.atrWlkCnt[9];

            if (cnt > 0) {
                lx = sx / 60;
                ly = (sy + 59) / 60;
                ofs = map_hit_get(app, num, lx, ly);
                if (ofs >= atw && ofs < atw + cnt) {
                    rc = true;
                }
            }
        }

        return rc;
    }

    /// <summary>
    /// Finds the warp whose area holds point x, y and, unless mode is 4, builds the destination in
    /// the warp character; it returns the warp index for type 1 characters, the warp character
    /// index on a hit and -1 otherwise.
    /// </summary>
    private int gctrl_worp_hit_chk(GameLib app, int num, short x, short y, int mode) {
        if (num != app.plyIdx) {
            int ply_type = app.gchr_char_type[num];
            // A non-player that is not type 1 never warps, and the warp character's flag is set to
            // KEY_DIR_3.
            if (ply_type != 1) {
                app.gchr_flg[app.worp_chr_idx] = KEY_DIR_3;
                return -1;
            }
        }

        int i, j;
        int result_flag = 0;

        // Warps are scanned from the last index down, so where areas overlap the higher index
        // wins.
        for (i = app.worp_chr_cnt - 1; i >= 0; i--) {
            if (app.worp_flg[i] != 0) {
                result_flag = 1;

                bool cond1 = x >= app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i]
                             && y >= app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i]
                             && (app.worp_para_cnt[i] == 3 || (app.scr_hensu[3700] & 8) == 0 || app.gchr_char_type[num] == 1);

                // Mode 1 also accepts points matched by worp_hani_chk.
                if (cond1 || (mode == 1 && worp_hani_chk(app, x, y, i))) {
                    if (app.gchr_char_type[num] == 1) {
                        return i;
                    }

                    if (!worp_area_in_chk(app, num, i)) {
                        return -1;
                    }

                    // A live spc 2 character under the point stops the player when the player
                    // moves in one of the three directions listed for that character's facing.
                    if (num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0 && app.scr_hensu[3871] > 0) {
                        int chr;
                        for (chr = app.eveChrCnt - 1; chr >= 2; chr--) {
                            if (app.gchr_spc[chr] == 2 && gchr_chk_life(app, chr) && (app.gchr_flg[chr] & KEY_DIR_18) == 0
                                && x >= app.gchr_x[chr] && x < app.gchr_x[chr] + app.gchr_atr_size_x[chr]
                                && y >= app.gchr_y[chr] && y < app.gchr_y[chr] + app.gchr_atr_size_y[chr]) {

                                int tmp1 = 0;
                                switch (app.gchr_muki[chr] & 3) {
                                    case 0:
                                        if (app.gchr_move_muki[num] == 2 || app.gchr_move_muki[num] == 5 || app.gchr_move_muki[num] == 6) {
                                            tmp1 = 1;
                                        }
                                        break;
                                    case 2:
                                        if (app.gchr_move_muki[num] == 0 || app.gchr_move_muki[num] == 4 || app.gchr_move_muki[num] == 7) {
                                            tmp1 = 1;
                                        }
                                        break;
                                    case 3:
                                        if (app.gchr_move_muki[num] == 1 || app.gchr_move_muki[num] == 5 || app.gchr_move_muki[num] == 4) {
                                            tmp1 = 1;
                                        }
                                        break;
                                    case 1:
                                        if (app.gchr_move_muki[num] == 3 || app.gchr_move_muki[num] == 6 || app.gchr_move_muki[num] == 7) {
                                            tmp1 = 1;
                                        }
                                        break;
                                }

                                if (tmp1 != 0) {
                                    return -1;
                                }
                                break;
                            }
                        }
                    }

                    int wp = app.worp_chr_idx;
                    app.worp_on_flg = 1;
                    app.worp_hit_idx = i;

                    if (mode != 4) {
                        app.gchr_flg[wp] = 1;

                        app.gchr_make_x[wp] = app.gchr_old_x[wp] = app.gchr_object_x[wp] = app.gchr_x[wp] = app.worp_x[i];
                        app.gchr_make_y[wp] = app.gchr_old_y[wp] = app.gchr_object_y[wp] = app.gchr_y[wp] = app.worp_y[i];

                        app.gchr_muki[wp] = (sbyte)app.worp_muki[i];
                        // Warp facings 4 to 7 are brought into 0 to 3 both for the character and
                        // for the third parameter.
                        if (app.gchr_muki[wp] > 3) {
                            app.gchr_muki[wp] = (sbyte)(app.gchr_muki[wp] - 4);
                        }

                        if (wp < 2) {
                            app.ply_fmov_x[wp] = app.gchr_x[wp] * 65536;
                            app.ply_fmov_y[wp] = app.gchr_y[wp] * 65536;
                            app.ply_fmov_muki[wp] = app.gchr_muki[wp];
                        }

                        for (j = 0; j < 4; j++) {
                            app.gchr_height[wp][j] = (sbyte)app.worp_height[i];
                        }

                        app.makParCnt = app.worp_para_cnt[i];
                        for (j = 0; j < app.makParCnt; j++) {
                            app.makParDat[j] = app.worp_para[i][j];
                        }

                        if (app.worp_para[i][2] > 3) {
                            app.makParDat[2] -= 4;
                        }

                        int tmp2;

                        // Flag 2 keeps the mover's current cell column as the destination x, flag
                        // 4 keeps its row as the destination y, and flag 8 shifts the destination
                        // by muki_pos_get using half of the target size plus 60, e.g. a target 120
                        // wide gives 90, else 60.
                        if ((app.worp_flg[i] & 2) != 0) {
                            app.makParDat[0] = app.gchr_object_x[num] / 60;
                        } else if ((app.worp_flg[i] & 4) != 0) {
                            app.makParDat[1] = app.gchr_object_y[num] / 60;
                        } else if ((app.worp_flg[i] & 8) != 0) {
                            if ((app.makParDat[2] == 2 || app.makParDat[2] == 0) && app.worp_target_atr_size_x[i] > 60) {
                                tmp2 = (app.worp_target_atr_size_x[i] + 60) / 2;
                            } else if ((app.makParDat[2] == 1 || app.makParDat[2] == 3) && app.worp_target_atr_size_y[i] > 60) {
                                tmp2 = (app.worp_target_atr_size_y[i] + 60) / 2;
                            } else {
                                tmp2 = 60;
                            }

                            app.makParDat[0] = muki_pos_get(app, 0, (short)app.makParDat[0], (sbyte)app.makParDat[2], tmp2);
                            app.makParDat[1] = muki_pos_get(app, 1, (short)app.makParDat[1], (sbyte)app.makParDat[2], tmp2);
                        }

                        app.gchr_atr_size_x[wp] = app.worp_atr_size_x[i];
                        app.gchr_atr_size_y[wp] = app.worp_atr_size_y[i];
                        app.worpPosAddX = app.worp_x_ofs[i];
                        app.worpPosAddY = app.worp_y_ofs[i];

                        if (app.worp_map_name[i] > 0) {
                            app.worp_name_bk = (sbyte)(app.worp_map_name[i] - 1);
                        }
                        if (app.worp_bit_num[i] > 0) {
                            app.worp_bit_bk = app.worp_bit_num[i];
                        }
                    }

                    return wp;
                } else {
                    // Standing inside a warp that could not be entered marks not_worp_dialog_flg
                    // with 1, once.
                    if (app.not_worp_dialog_flg == 0 && x >= app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i] && y >= app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i]) {
                        if (app.worp_para_cnt[i] == 3 || (app.scr_hensu[3700] & 8) != 0) {
                            app.not_worp_dialog_flg = 1;
                        }
                    }
                }
            }
        }

        // The dialog mark is cleared only when no warp is active at all and it has reached 4.
        if (result_flag == 0 && app.not_worp_dialog_flg >= 4) {
            app.not_worp_dialog_flg = 0;
        }

        return -1;
    }

    /// <summary>
    /// Returns 0 only when no warp hit is pending, the mover's box touches warp i, that warp has a
    /// facing above 3, no move key is held and ply_next_talk_id - 1000 differs from i; e.g. talk id
    /// 1003 with warp 3 gives -1.
    /// </summary>
    private int gctrl_ex_worp_hit_chk(GameLib app, int num, short x, short y) {
        int i;
        int rcEx = -1;

        if (app.now_worp_hit != 0) {
            return -1;
        }

        int rcEx2 = gctrl_worp_idx_search(app, num, x, y);
        i = rcEx2;

        if (rcEx2 >= 0) {
            if (app.worp_muki[i] > 3 && (app.joy & DEF_KEY_MOVE) == 0L) {
                if (app.ply_next_talk_id - 1000 != i) {
                    rcEx = 0;
                }
            }
        }

        return rcEx;
    }

    /// <summary>
    /// Returns the highest active warp touching num's box; the box side test uses &gt;=, so a box
    /// ending exactly on the warp's left or top edge counts, while the far edges exclude.
    /// </summary>
    private int gctrl_worp_idx_search(GameLib app, int num, short x, short y) {
        for (int i = app.worp_chr_cnt - 1; i >= 0; i--) {
            if (app.worp_flg[i] != 0 && x + app.gchr_atr_size_x[num] >= app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i] && y + app.gchr_atr_size_y[num] >= app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i]) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same test as gctrl_worp_idx_search but with a fixed 60 by 60 box at x, y.
    /// </summary>
    public int map_worp_chk(GameLib app, short x, short y) {
        for (int i = app.worp_chr_cnt - 1; i >= 0; i--) {
            if (app.worp_flg[i] != 0 && x + 60 >= app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i] && y + 60 >= app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i]) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Passes through to gctrl_chr_idx_search_sub with 0 as the last argument.
    /// </summary>
    private int gctrl_chr_idx_search(GameLib app, int num, short x, short y, int mode) {
        return gctrl_chr_idx_search_sub(app, num, x, y, mode, 0);
    }
}
