/*
 * Runs one frame of a scripted movement for one character slot and finishes the action once its
 * goal is met. ply_act_go is called per character per frame, and ply_act_flg picks the motion: a
 * straight fall, a glide to a point, a bounce arc, a table-driven hop, a drop, or a pull toward a
 * point followed by a sink-in. Targets are read from ply_act_mov_pos as x,y pairs. When a motion
 * ends, ply_act_end clears the shared action state, and ply_act_go then checks the landing spot
 * for a script event or a talk target. ply_main_chg swaps the active hero with the partner, and
 * the helpers at the end test companion presence, distance and box overlap. Slots 0 and 1 also
 * keep fixed-point copies of their positions (value × 65536), which are rebuilt each time x or y
 * is set directly.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class gameSystem
{
    /// <summary>
    /// Returns 1 to stop the action for this frame, 2 when the landing started a script event, and
    /// 0 otherwise. The value 99 is only an internal "motion finished" marker; it is turned into 0
    /// or 2 before the method returns.
    /// </summary>
    private int ply_act_go(GameLib app, int num)
    {
        int result = 0;
        int posIdx;
        if (num < 2)
        {
            // Targets are stored as x,y pairs. Slot 0 reads pair 2–3, slot 1 reads pair 4–5, and
            // every other slot shares pair 0–1.
            posIdx = (num + 1) * 2;
            // A defeated active hero skips the action, and this return comes before the timeout
            // counter is advanced.
            if (num == app.plyIdx && app.gchr_hp[num] == 0)
            {
                return 1;
            }
        }
        else
        {
            posIdx = 0;
        }

        int endMode = 0;
        // The timeout grows once per call and is reset by each finishing branch. Once it passes
        // KEY_DIR_26, the finishing tests below force completion.
        app.ply_act_time_out++;
        // Slots above 2 stop here while the KEY_DIR_2 bit is set; slot 2 is not covered by this
        // test.
        if (num > 2 && (app.scr_hensu[3700] & KEY_DIR_2) != 0)
        {
            return 1;
        }

        // While bit 4096 is set, only the active hero is moved here, and every other slot returns
        // 1.
        if ((app.scr_hensu[3700] & 4096) != 0 && num != app.plyIdx)
        {
            return 1;
        }

        // Mode 4 is a straight fall until the target y is reached. The action is then
        // re-initialised as mode 2 for slot 1 and mode 3 for all other slots, and the new mode is
        // passed to ply_act_init.
        if (app.ply_act_flg == 4)
        {
            if (app.gchr_y[num] >= app.ply_act_mov_pos[posIdx + 1])
            {
                if (num == 1)
                {
                    app.ply_act_flg = 2;
                }
                else
                {
                    app.ply_act_flg = 3;
                }

                ply_act_init(app, num, app.ply_act_flg);
            }
            else
            {
                int fallStep = 10;
                // The fall adds 10 per frame, so y can overshoot before the test above sees it.
                // For example, with y 100 and target 105, y becomes 110 and the mode switches on
                // the next call.
                app.gchr_y[num] = app.gchr_object_y[num] = (short)((int)app.gchr_object_y[num] + fallStep);
            }
        }
        else if (app.ply_act_flg == 2 || app.ply_act_flg == 3)
        {
            // Worked example: x 92 with width 16 gives centerX 100, and y 177 with height 24 gives
            // footY 200.
            int centerX = app.gchr_x[num] + (int)app.gchr_atr_size_x[num] / 2;
            int footY = app.gchr_y[num] + ((int)app.gchr_atr_size_y[num] - 1);
            if (centerX >= app.ply_act_mov_pos[posIdx] - 8 && centerX <= app.ply_act_mov_pos[posIdx] + 8 &&
                footY >= app.ply_act_mov_pos[posIdx + 1] - 8 && footY <= app.ply_act_mov_pos[posIdx + 1] + 8)
            {
                // Snaps the character so its foot-center lies exactly on the target. Target
                // (100,200) with a 16×24 box gives x 92 and y 177.
                app.gchr_x[num] = app.gchr_object_x[num] = (short)(app.ply_act_mov_pos[posIdx] -
                                                                   (int)app.gchr_atr_size_x[num] / 2);
                app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.ply_act_mov_pos[posIdx + 1] -
                                                                   ((int)app.gchr_atr_size_y[num] - 1));
                if (num < 2)
                {
                    // The fixed-point copies are rebuilt from the snapped values so both forms
                    // agree; for example, x 92 becomes 6029312.
                    app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                }

                app.gchr_spd_x[num] = app.gchr_spd_y[num] = 0;
                // Setting ply_act_flg to -1 ends the action directly; ply_act_end is not called on
                // this path.
                app.ply_act_flg = -1;
            }
            else
            {
                // Each axis moves only while it is outside its own ±8 window, so the two axes can
                // finish on different frames. The speed is divided by KEY_DIR_18 with integer
                // division toward zero.
                if (centerX < app.ply_act_mov_pos[posIdx] - 8 || centerX > app.ply_act_mov_pos[posIdx] + 8)
                {
                    app.gchr_x[num] = app.gchr_object_x[num] += (short)(app.gchr_spd_x[num] / KEY_DIR_18);
                    // When the divided speed is 0 the step would not move at all, so x jumps
                    // straight to its snapped target. gchr_object_x keeps its previous value here.
                    if (app.gchr_spd_x[num] / KEY_DIR_18 == 0)
                    {
                        app.gchr_x[num] = (short)(app.ply_act_mov_pos[posIdx] -
                                                  (int)app.gchr_atr_size_x[num] / 2);
                    }

                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    }
                }

                if (footY < app.ply_act_mov_pos[posIdx + 1] - 8 || footY > app.ply_act_mov_pos[posIdx + 1] + 8)
                {
                    app.gchr_y[num] = app.gchr_object_y[num] += (short)(app.gchr_spd_y[num] / KEY_DIR_18);
                    if (app.gchr_spd_y[num] / KEY_DIR_18 == 0)
                    {
                        // This is the same zero-step fallback for y; like the snap above, it puts
                        // the foot row on the target.
                        app.gchr_y[num] = (short)(app.ply_act_mov_pos[posIdx + 1] -
                                                  ((int)app.gchr_atr_size_y[num] - 1));
                    }

                    if (num < 2)
                    {
                        app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                    }
                }
            }
        }
        else if (app.ply_act_flg == 6)
        {
            // The partner stops here while bit 4 is set.
            if (num == app.ply_sub_num && (app.scr_hensu[3700] & 4) != 0)
            {
                return 1;
            }

            // throw_ofs shrinks by the size of the vertical speed each frame and is floored at 0.
            // With throw_ofs 10 and spd_y of either 4 or −4 it becomes 6. With throw_ofs 3 and
            // spd_y 5 it becomes −2 and is then clamped to 0.
            if (app.throw_ofs > 0)
            {
                if (app.gchr_spd_y[num] > 0)
                {
                    app.throw_ofs -= app.gchr_spd_y[num];
                }
                else
                {
                    app.throw_ofs += app.gchr_spd_y[num];
                }
            }

            if (app.throw_ofs < 0)
            {
                app.throw_ofs = 0;
            }

            app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + (int)app.gchr_spd_y[num]);
            if (app.ply_act_mov_sub[posIdx + 1] != 0)
            {
                // diffX is the signed gap to the target x, with its size capped at KEY_DIR_2. So x
                // moves toward the target by at most that amount per frame and never passes it.
                int diffX = app.ply_act_mov_pos[posIdx] - app.gchr_x[num];
                if (diffX < 0)
                {
                    diffX *= -1;
                    if (diffX > KEY_DIR_2)
                    {
                        diffX = KEY_DIR_2;
                    }

                    app.gchr_x[num] = (short)((int)app.gchr_x[num] - diffX);
                    app.gchr_object_x[num] = app.gchr_x[num];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    }
                }
                else if (diffX > 0)
                {
                    if (diffX > KEY_DIR_2)
                    {
                        diffX = KEY_DIR_2;
                    }

                    app.gchr_x[num] = (short)((int)app.gchr_x[num] + diffX);
                    app.gchr_object_x[num] = app.gchr_x[num];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    }
                }

                // The upward leg ends when y reaches the apex stored in ply_act_mov_sub, or on
                // timeout. Clearing that slot to 0 sends later frames to the landing branch.
                if (app.ply_act_time_out > KEY_DIR_26 ||
                    app.gchr_y[num] <= app.ply_act_mov_sub[posIdx + 1])
                {
                    app.ply_act_time_out = 0;
                    app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_sub[posIdx + 1];
                    app.ply_act_mov_sub[posIdx + 1] = 0;
                    // The vertical speed is reversed, and then halved or doubled depending on the
                    // active hero's facing, not this slot's. For example, spd_y −8 becomes 4 when
                    // that facing is 1 and 16 otherwise; integer division turns −7 into 3.
                    if (app.gchr_muki[app.plyIdx] == 1)
                    {
                        app.gchr_spd_y[num] = (short)((int)app.gchr_spd_y[num] * -1 / 2);
                    }
                    else
                    {
                        app.gchr_spd_y[num] = (short)((int)app.gchr_spd_y[num] * -1 * 2);
                    }
                }
            }
            else
            {
                int diffX = app.ply_act_mov_pos[posIdx] - app.gchr_x[num];
                if (diffX < 0)
                {
                    diffX *= -1;
                    if (diffX > KEY_DIR_2)
                    {
                        diffX = KEY_DIR_2;
                    }

                    app.gchr_x[num] = (short)((int)app.gchr_x[num] - diffX);
                    app.gchr_object_x[num] = app.gchr_x[num];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    }
                }
                else if (diffX > 0)
                {
                    if (diffX > KEY_DIR_2)
                    {
                        diffX = KEY_DIR_2;
                    }

                    app.gchr_x[num] = (short)((int)app.gchr_x[num] + diffX);
                    app.gchr_object_x[num] = app.gchr_x[num];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    }
                }

                // Landing completes when y reaches the target y, or on timeout. The character is
                // then put on the stored point itself, with no box-size offset, unlike modes 2 and
                // 3.
                if (app.ply_act_time_out > KEY_DIR_26 ||
                    app.gchr_y[num] >= app.ply_act_mov_pos[posIdx + 1])
                {
                    app.ply_act_time_out = 0;
                    // The flag word is read before ply_act_end clears some of its bits, so the
                    // decisions below see the state the action ran with.
                    int flags = (int)app.scr_hensu[3700];
                    app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[posIdx];
                    app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[posIdx + 1];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                        app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                    }

                    result = 99;
                    ply_act_end(app, num);
                    // For type 0 with the KEY_DIR_2 bit clear, bit 2 is set and ply_main_chg runs;
                    // because bit 2 is now set, that call keeps positions unchanged. Otherwise the
                    // buffer is advanced three times and the result becomes 0 or 1 from bit 2,
                    // which skips the landing checks that need 99.
                    if (app.gchr_char_type[num] == 0)
                    {
                        if ((flags & KEY_DIR_2) == 0)
                        {
                            app.scr_hensu[3700] |= 2;
                            ply_main_chg(app);
                        }
                        else
                        {
                            ply_buf_update(app);
                            ply_buf_update(app);
                            ply_buf_update(app);
                            ply_trace(app);
                            result = 0;
                            if ((flags & 2) != 0)
                            {
                                result = 1;
                            }
                        }
                    }
                    else if (app.gchr_char_type[num] == 1 && app.gchr_dmg[num] == -1)
                    {
                        app.gchr_dmg[num] = 0;
                    }
                }
            }
        }
        else if (app.ply_act_flg == 7)
        {
            if (num == app.ply_sub_num && (app.scr_hensu[3700] & 4) != 0)
            {
                return 1;
            }

            if (app.throw_ofs > 0)
            {
                if (app.gchr_spd_y[num] > 0)
                {
                    app.throw_ofs -= app.gchr_spd_y[num];
                }
                else
                {
                    app.throw_ofs += app.gchr_spd_y[num];
                }
            }

            if (app.throw_ofs < 0)
            {
                app.throw_ofs = 0;
            }

            int tblIdx = 0;
            // A ply_act_ach_max of 5, 6 or 7 picks row 1, 2 or 3; any other value uses row 0.
            switch (app.ply_act_ach_max)
            {
                case 5:
                    tblIdx = 1;
                    break;
                case 6:
                    tblIdx = 2;
                    break;
                case 7:
                    tblIdx = 3;
                    break;
            }

            app.gchr_x[num] = app.gchr_object_x[num] += (short)app.gchr_spd_x[num];
            app.gchr_y[num] = app.gchr_object_y[num] +=
                (short)this.ply_act_ach_tbl[tblIdx][(int)app.ply_act_ach_cnt];
            if (num < 2)
            {
                app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
            }

            // The hop ends once the counter passes ply_act_ach_max. Starting from 0 with a maximum
            // of 5, that is six frames reading entries 0 to 5, so the row needs at least
            // ply_act_ach_max + 1 entries.
            app.ply_act_ach_cnt += 1;
            if (app.ply_act_time_out > KEY_DIR_26 || app.ply_act_ach_cnt > app.ply_act_ach_max)
            {
                app.ply_act_time_out = 0;
                int flags = (int)app.scr_hensu[3700];
                // On finishing, the hop lands exactly on the target wherever the table steps led.
                app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[posIdx];
                app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[posIdx + 1];
                if (num < 2)
                {
                    app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                }

                result = 99;
                ply_act_end(app, num);
                // This is the same ending as mode 6, except the buffer updates are not run.
                if (app.gchr_char_type[num] == 0)
                {
                    if ((flags & KEY_DIR_2) == 0)
                    {
                        app.scr_hensu[3700] |= 2;
                        ply_main_chg(app);
                    }
                    else
                    {
                        result = 0;
                        if ((flags & 2) != 0)
                        {
                            result = 1;
                        }
                    }
                }
                else if (app.gchr_char_type[num] == 1 && app.gchr_dmg[num] == -1)
                {
                    app.gchr_dmg[num] = 0;
                }
            }
        }
        else if (app.ply_act_flg == 9)
        {
            int fallSpd = (int)app.gchr_spd[num];
            if (fallSpd == 0)
            {
                fallSpd = 5;
            }

            app.gchr_y[num] = app.gchr_object_y[num] = (short)((int)app.gchr_object_y[num] + fallSpd);
            if (app.ply_act_time_out > KEY_DIR_26 ||
                (int)app.gchr_y[num] >= (int)app.gchr_object_y[(int)app.plyIdx])
            {
                app.ply_act_time_out = 0;
                app.gchr_y[num] = app.gchr_object_y[num] = app.gchr_object_y[(int)app.plyIdx];
                result = 99;
                endMode = 9;
                // Types 0 and 1, and move type KEY_DIR_4, end with result 0. Any other character
                // keeps 99 and so gets the landing checks below. endMode 9 stops the final
                // chr_lift_save call from running again for this mode.
                if (app.gchr_char_type[num] == 0)
                {
                    result = 0;
                }
                else if (app.gchr_char_type[num] == 1)
                {
                    if (app.gchr_dmg[num] == -1)
                    {
                        app.gchr_dmg[num] = 0;
                    }

                    result = 0;
                }
                else if (app.gchr_move_type[num] == KEY_DIR_4)
                {
                    bomb_mag_reset(app, num);
                    result = 0;
                }

                // Characters still at 99 are saved here in mode 0 when bit 8 is set, using
                // scr_hensu[299] and [300].
                if (result != 0 && (app.scr_hensu[3700] & 8) != 0)
                {
                    chr_lift_save(app, (int)app.scr_hensu[299], (int)app.scr_hensu[300], num, 0);
                }

                ply_act_end(app, num);
            }
        }
        else if (app.ply_act_flg >= 11 && app.ply_act_flg <= KEY_DIR_SC_DN)
        {
            int dist = this.sub_dis_get(app, (int)app.gchr_x[num], (int)app.gchr_y[num],
                app.ply_act_mov_pos[posIdx], app.ply_act_mov_pos[posIdx + 1]);
            if (num < 2)
            {
                // For slots 0 and 1, the shared draw_fall_line is reloaded from that slot's own
                // saved line, so each hero resumes its own sink-in.
                app.draw_fall_line = (int)app.draw_fall_line_fall[num];
            }

            // inhala_dis holds the previous call's distance (it is stored at the end of this
            // branch). So the pull stops when the distance no longer shrinks, as well as on
            // arrival within KEY_DIR_2, on timeout, or while a sink-in line is set. The set line
            // keeps later frames in this branch.
            if (app.ply_act_time_out > KEY_DIR_26 || dist <= KEY_DIR_2 || dist >= app.inhala_dis ||
                app.draw_fall_line != 0)
            {
                // Only the action owner (ply_act_num), or a hero while bit 4096 is set, finishes
                // here; the others wait.
                if ((int)app.ply_act_num == num || (num < 2 && (app.scr_hensu[3700] & 4096) != 0))
                {
                    // subIdx is a character carried with slot 0: the one in old_ply_act_num if
                    // that is set, otherwise slot 1 when bit 4 is set. A carried type-1 character
                    // is released instead, with its −1 damage cleared and old_ply_act_num reset.
                    int subIdx = -1;
                    if (num == 0 && ((app.scr_hensu[3700] & 4) != 0 ||
                                     (app.scr_hensu[3700] & 8) != 0 && (int)app.old_ply_act_num != -1))
                    {
                        if ((int)app.old_ply_act_num != -1)
                        {
                            subIdx = (int)app.old_ply_act_num;
                            if ((int)app.gchr_char_type[subIdx] == 1)
                            {
                                if ((int)app.gchr_dmg[subIdx] == -1)
                                {
                                    app.gchr_dmg[subIdx] = 0;
                                }

                                subIdx = app.old_ply_act_num = -1;
                            }
                        }
                        else
                        {
                            subIdx = 1;
                        }

                        if (subIdx != -1)
                        {
                            // The carried character is put at the target x and keeps its vertical
                            // offset from slot 0. For example, carried y 80, slot-0 y 100 and
                            // target y 200 give 180.
                            int subX = app.ply_act_mov_pos[posIdx];
                            int subY = (int)app.gchr_y[subIdx] - (int)app.gchr_y[num];
                            subY += app.ply_act_mov_pos[posIdx + 1];
                            app.gchr_x[subIdx] = app.gchr_object_x[subIdx] = (short)subX;
                            app.gchr_y[subIdx] = app.gchr_object_y[subIdx] = (short)subY;
                        }
                    }

                    app.ply_act_time_out = 0;
                    app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[posIdx];
                    app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[posIdx + 1];
                    if (num < 2)
                    {
                        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                        app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                    }

                    // Every mode except KEY_DIR_SC_DN starts a sink-in: the line is set 2 below
                    // the box, and chr_eve_fal_siz grows by 1 per frame. The character is placed
                    // on the target first each frame, so it sits chr_eve_fal_siz units below it,
                    // one more each frame.
                    if (app.ply_act_flg != KEY_DIR_SC_DN)
                    {
                        app.chr_eve_num = num;
                        app.draw_fall_line = (int)app.gchr_y[num] + (int)app.gchr_atr_size_y[num] + 2;
                        app.chr_eve_fal_siz += 1;
                        app.gchr_y[num] = app.gchr_object_y[num] += app.chr_eve_fal_siz;
                        if (subIdx != -1)
                        {
                            app.chr_eve_num_sub = subIdx;
                            app.gchr_y[subIdx] = app.gchr_object_y[subIdx] += app.chr_eve_fal_siz;
                        }

                        if (num < 2)
                        {
                            app.draw_fall_line_fall[num] = app.draw_fall_line;
                        }
                    }

                    // The sink ends when no line is set, or once chr_eve_fal_siz reaches 10.
                    // KEY_DIR_SC_DN sets no line here, so it ends at once unless a reloaded line
                    // is already in place.
                    if (app.draw_fall_line == 0 || app.chr_eve_fal_siz >= 10)
                    {
                        // A carried KEY_DIR_4 character is released through bomb_mag_reset.
                        if (subIdx != -1 && app.gchr_move_type[subIdx] == KEY_DIR_4)
                        {
                            bomb_mag_reset(app, subIdx);
                            subIdx = app.old_ply_act_num = -1;
                        }

                        ply_act_end(app, num);
                        if (num == (int)app.plyIdx)
                        {
                            app.separate_flg = 1;
                        }

                        // For a hero with bits 2 and 128 set, both heroes' gchr_make positions are
                        // taken from slots 3732 and 3734, and worp_pos_para_set runs. The warp
                        // values are then read back from those slots, so anything that call wrote
                        // is used. Finally scr_hensu[6] is set to 6 and local_map_jmp to −1.
                        if (num < 2 && (app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 128) != 0)
                        {
                            app.worpPosX = app.scr_hensu[3732 + (int)app.plyIdx];
                            app.worpPosY = app.scr_hensu[3734 + (int)app.plyIdx];
                            app.scr_hensu[3714 + (int)app.plyIdx] =
                                app.gchr_make_x[(int)app.plyIdx] = (short)app.worpPosX;
                            app.scr_hensu[3716 + (int)app.plyIdx] =
                                app.gchr_make_y[(int)app.plyIdx] = (short)app.worpPosY;
                            app.scr_hensu[3714 + (int)app.ply_sub_num] =
                                app.gchr_make_x[(int)app.ply_sub_num] =
                                    app.scr_hensu[3732 + (int)app.ply_sub_num];
                            app.scr_hensu[3716 + (int)app.ply_sub_num] =
                                app.gchr_make_y[(int)app.ply_sub_num] =
                                    app.scr_hensu[3734 + (int)app.ply_sub_num];
                            worp_pos_para_set(app, (int)app.plyIdx);
                            app.worpPosX = app.scr_hensu[3732 + (int)app.plyIdx];
                            app.worpPosY = app.scr_hensu[3734 + (int)app.plyIdx];
                            app.worpMuki = app.gchr_muki[(int)app.plyIdx];
                            app.worpMap = app.scr_hensu[3730 + (int)app.plyIdx];
                            app.scr_hensu[6] = 6;
                            app.local_map_jmp = -1;
                        }
                        else
                        {
                            // Otherwise, the active hero sets mapEV_clr_cansel to 2, and
                            // worp_pos_para_set runs for this slot.
                            if (num == (int)app.plyIdx)
                            {
                                app.mapEV_clr_cansel = 2;
                            }

                            worp_pos_para_set(app, num);
                        }
                    }
                }
            }
            else
            {
                // Still pulling: each axis moves by its speed divided by KEY_DIR_18.
                app.gchr_x[num] = app.gchr_object_x[num] += (short)(app.gchr_spd_x[num] / KEY_DIR_18);
                app.gchr_y[num] = app.gchr_object_y[num] += (short)(app.gchr_spd_y[num] / KEY_DIR_18);
                if (num < 2)
                {
                    app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                    app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                }
            }

            app.inhala_dis = dist;
        }

        // While the KEY_DIR_SC_UP bit is set, the action owner is kept on top of the moving
        // character. It takes the same x, and y equal to that character's y minus its height plus
        // 8; y 100 with height 24 gives 84.
        if (num != (int)app.ply_act_num && (app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0)
        {
            app.gchr_x[(int)app.ply_act_num] =
                app.gchr_object_x[(int)app.ply_act_num] = app.gchr_x[num];
            app.gchr_y[(int)app.ply_act_num] = app.gchr_object_y[(int)app.ply_act_num] =
                (short)((int)app.gchr_y[num] - (int)app.gchr_atr_size_y[num] + 8);
            if ((int)app.ply_act_num < 2)
            {
                app.ply_fmov_x[(int)app.ply_act_num] =
                    (int)app.gchr_x[(int)app.ply_act_num] * 65536;
                app.ply_fmov_y[(int)app.ply_act_num] =
                    (int)app.gchr_y[(int)app.ply_act_num] * 65536;
            }
        }

        // A finished motion becomes 0 here, unless an event starts below, which gives 2.
        if (result == 99)
        {
            result = 0;
            bool talkMoved = false;
            // squ_hit_chk looks for a character at the landing spot. The warp character, slots 0
            // and 1, and move type 5 are ignored, and −1 means no hit.
            int hitIdx = this.squ_hit_chk(app, num, (int)app.gchr_object_x[num],
                (int)app.gchr_object_y[num], 2);
            if (hitIdx == (int)app.worp_chr_idx)
            {
                hitIdx = -1;
            }

            if (hitIdx < 2 || (hitIdx != -1 && (int)app.gchr_move_type[hitIdx] == 5))
            {
                hitIdx = -1;
            }

            bool eventChecked = false;
            if (hitIdx != -1)
            {
                // A hit is treated as an event when more than one character was hit, the target's
                // facing is not 127, or chr_succes_chk is nonzero. A nonzero map_floor_chk cancels
                // it.
                if ((int)app.squ_hit_cnt > 1 ||
                    (int)app.gchr_muki[hitIdx] != 127 ||
                    this.chr_succes_chk(app, num, hitIdx, 0) != 0)
                {
                    eventChecked = true;
                    if (this.map_floor_chk(app, num, (int)app.gchr_object_x[num],
                            (int)app.gchr_object_y[num],
                            (int)app.gchr_muki[num], 2) != 0)
                    {
                        hitIdx = -1;
                    }
                    else
                    {
                        if ((int)app.gchr_char_type[num] == 1)
                        {
                            app.scr_hensu[KEY_DIR_SC_DN] = 4;
                        }

                        // scr_hensu[11] holds the landing slot for the event check and is cleared
                        // again if no event starts. Type-1 characters also set
                        // scr_hensu[KEY_DIR_SC_DN] to 4.
                        app.scr_hensu[11] = (short)num;
                        if (this.Scr_event_go_chk(app, (short)hitIdx))
                        {
                            result = 2;
                        }
                        else
                        {
                            app.scr_hensu[11] = 0;
                        }
                    }
                }
            }

            // With no event, the character takes the partner's facing when nothing was hit, and
            // the active hero's facing when a hit failed the test. talk_chk then probes ahead,
            // with lif_thw_flg raised only for that call.
            if (!eventChecked)
            {
                int refIdx = (hitIdx <= 1) ? (int)app.ply_sub_num : (int)app.plyIdx;
                app.gchr_move_muki[num] = app.gchr_muki[refIdx];
                app.lif_thw_flg = 1;
                int talkAtr = this.talk_chk(app, num, (int)app.gchr_x[num],
                    (int)app.gchr_y[num],
                    (int)app.gchr_muki[refIdx], 3);
                app.lif_thw_flg = 0;
                // An attribute from 0 to atrWlk[3] restarts the character in mode 11, except for
                // type 1 and move type KEY_DIR_4. For slot 1 this also clears effects and resets
                // map_name_pha.
                if (talkAtr >= 0 && talkAtr <= (int)app.atrWlk[3] &&
                    (int)app.gchr_char_type[num] != 1 &&
                    (int)app.gchr_move_type[num] != KEY_DIR_4)
                {
                    ply_act_init(app, num, 11);
                    if (num == 1)
                    {
                        ply_efe_draw_clr(app);
                        app.map_name_pha = 0;
                    }

                    talkMoved = true;
                }
            }

            // Characters other than type 0 are saved in mode 1, unless mode 9 already handled them
            // or the talk check restarted the action.
            if (endMode != 9 && (int)app.gchr_char_type[num] != 0 && !talkMoved)
            {
                chr_lift_save(app, (int)app.scr_hensu[299], (int)app.scr_hensu[300],
                    num, 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Clears the action state for one slot. It is the common exit for every mode except the snap
    /// in modes 2 and 3.
    /// </summary>
    private void ply_act_end(GameLib app, int num)
    {
        // Each finished action adds 2 to syswindow_key_on_wait.
        this.shared_data.syswindow_key_on_wait += 2;
        if (num == (int)app.plyIdx)
        {
            if ((app.scr_hensu[3700] & KEY_DIR_2) != 0)
            {
                app.joy_wait = 3L;
            }

            // −49 is ~48, so this clears the 16 and 32 bits and keeps all the others.
            app.scr_hensu[3700] &= -49;
        }
        else
        {
            // −1037 is ~1036, which clears the 4, 8 and 1024 bits. Slots above 2 also clear the 32
            // bit through −33, and slot 1 calls ply_buf_chg with the active hero's position.
            app.scr_hensu[3700] &= -1037;
            if (num == 1)
            {
                this.ply_buf_chg(app, (int)app.gchr_object_x[(int)app.plyIdx],
                    (int)app.gchr_object_y[(int)app.plyIdx], 0);
            }

            if (num > 2)
            {
                app.scr_hensu[3700] &= -33;
            }

            // ply_act_num is reset to −1 only when a character other than the active hero ends.
            app.ply_act_num = -1;
        }

        app.gchr_spd_x[num] = app.gchr_spd_y[num] = 0;
        this.chr_height_set(app, num);
        // −65 clears the 64 bit of gchr_flg. Setting ply_act_flg to −1 makes ply_act_go take none
        // of its mode branches until a new action is set.
        app.gchr_flg[num] &= -65;
        app.ply_act_flg = -1;
        app.worpWalkOld = (app.worpWalk = 0);
    }

    /// <summary>
    /// Swaps the active hero with the partner, and only when scr_hensu[305] is 0. If the heroes are
    /// on different maps (slots 3730 and 3731 differ) and continue_flg is 0, it only sets gamPha
    /// and continue_flg and returns. A later call, with continue_flg already set, does the swap.
    /// </summary>
    private void ply_main_chg(GameLib app)
    {
        int charSlot = (int)app.scr_hensu[269 + (int)app.plyIdx];
        if ((int)app.scr_hensu[305] == 0)
        {
            if (app.continue_flg == 0 &&
                (int)app.scr_hensu[3730] != (int)app.scr_hensu[3731])
            {
                app.gamPha = KEY_DIR_SC_UP;
                app.continue_flg = 2;
                return;
            }

            // Packs the current map as (scr_hensu[299] & 63) << 2 | scr_hensu[300]; for example, 5
            // and 2 give 22. The two values stay apart only while scr_hensu[300] is between 0 and
            // 3.
            app.scr_hensu[3730 + (int)app.plyIdx] =
                (short)((((int)app.scr_hensu[299] & 63) << 2) |
                        (int)app.scr_hensu[300]);
            // The active hero's hp is saved into 3718 + charSlot only when charSlot is 0 or 1.
            if (charSlot >= 0 && charSlot < 2)
            {
                app.scr_hensu[3718 + charSlot] = app.gchr_hp[(int)app.plyIdx];
            }

            app.scr_hensu[3714 + (int)app.plyIdx] = app.gchr_object_x[(int)app.plyIdx];
            app.scr_hensu[3716 + (int)app.plyIdx] = app.gchr_object_y[(int)app.plyIdx];
            // When the heroes are on different maps, worpMap takes the partner's map, and the
            // change flags are set.
            if ((int)app.scr_hensu[3730] != (int)app.scr_hensu[3731])
            {
                app.scr_hensu[6] = 6;
                app.worpMap = app.scr_hensu[3730 + (int)app.ply_sub_num];
                app.continue_flg = 2;
                app.ply_chg_flg = 1;
                app.ply_sub_mov_flg = 0;
            }

            // With bit 2 clear, slots 0 and 1 trade their current, object and old positions, and
            // the active hero and partner trade facings. With bit 2 set, as ply_act_go arranges
            // before calling, positions stay and the active hero faces 3.
            if (((int)app.scr_hensu[3700] & 2) == 0)
            {
                int swapX = (int)app.gchr_object_x[0];
                int swapY = (int)app.gchr_object_y[0];
                app.gchr_x[0] =
                    (app.gchr_object_x[0] =
                        (app.gchr_old_x[0] = app.gchr_object_x[1]));
                app.gchr_y[0] =
                    (app.gchr_object_y[0] =
                        (app.gchr_old_y[0] = app.gchr_object_y[1]));
                app.gchr_x[1] =
                    (app.gchr_object_x[1] = (app.gchr_old_x[1] = (short)swapX));
                app.gchr_y[1] =
                    (app.gchr_object_y[1] = (app.gchr_old_y[1] = (short)swapY));
                int muki = (int)app.gchr_muki[(int)app.plyIdx];
                app.gchr_muki[(int)app.plyIdx] =
                    (app.gchr_move_muki[(int)app.plyIdx] =
                        app.gchr_muki[(int)app.ply_sub_num]);
                app.gchr_muki[(int)app.ply_sub_num] =
                    (app.gchr_move_muki[(int)app.ply_sub_num] = (sbyte)muki);
                this.chr_height_set(app, (int)app.ply_sub_num);
                app.ply_fmov_x[0] = (int)app.gchr_x[0] * 65536;
                app.ply_fmov_y[0] = (int)app.gchr_y[0] * 65536;
                app.ply_fmov_muki[0] = app.gchr_muki[0];
            }
            else
            {
                app.gchr_muki[(int)app.plyIdx] = 3;
            }

            // The outgoing partner gets a gchr_spd of 60 / cel_move_cnt in integer division; for
            // example, 15 when cel_move_cnt is 4.
            app.gchr_spd[(int)app.ply_sub_num] = (short)(60 / gameSystem.cel_move_cnt);
            // scr_hensu[3701] holds the active slot. Its old value becomes the partner, and (v +
            // 1) & 1 flips it between 0 and 1, since + binds before &. So a value of 0 makes slot
            // 1 active with slot 0 as the partner.
            app.ply_sub_num = (sbyte)app.scr_hensu[3701];
            app.scr_hensu[3701] = (short)((int)app.scr_hensu[3701] + 1 & 1);
            // Slots 291 and 292 list the heroes, and when scr_hensu[290] is 0 only 291 is written.
            // Otherwise the loop notes which entry holds the new partner and stops if the new
            // active hero is already listed. If it is not listed, it overwrites the partner's
            // entry, or entry 0 when the partner is missing too.
            if ((int)app.scr_hensu[290] == 0)
            {
                app.scr_hensu[291] = app.scr_hensu[3701];
            }
            else
            {
                int slot = -1;
                int i = 0;
                for (; i < 2; i++)
                {
                    if ((int)app.scr_hensu[291 + i] == (int)app.ply_sub_num)
                    {
                        slot = i;
                    }
                    else if ((int)app.scr_hensu[291 + i] == (int)app.scr_hensu[3701])
                    {
                        break;
                    }
                }

                if (i == 2)
                {
                    if (slot == -1)
                    {
                        slot = 0;
                    }

                    app.scr_hensu[291 + slot] = app.scr_hensu[3701];
                }
            }

            this.gctrl_char_view_change(app, (int)app.scr_hensu[3701]);
            app.cptDrw |= 2;
            app.plyIdx = (sbyte)app.scr_hensu[3701];
            app.mag_atk_cnt = 0;
            app.not_mag_cnt = 0;
            app.ply_hit_mst = 0;
            app.ply_jmp_cnt = 0;
            // If either hero's saved position (3714/3716 for slot 0, 3715/3717 for slot 1) lies
            // outside the scroll window, next_sroll_init is set to 3.
            if (this.scroll_area_chk(app, (int)app.scr_hensu[3714], (int)app.scr_hensu[3716]) == 0 ||
                this.scroll_area_chk(app, (int)app.scr_hensu[3715], (int)app.scr_hensu[3717]) == 0)
            {
                app.next_sroll_init = 3;
            }
        }
    }

    /// <summary>
    /// Returns 1 when (x,y) lies inside the half-open box from scr_min to scr_max on both axes, and
    /// 0 otherwise. A point exactly at scr_max_x counts as outside.
    /// </summary>
    private int scroll_area_chk(GameLib app, int x, int y)
    {
        int result;
        if (x >= (int)app.scr_min_x && x < (int)app.scr_max_x && y >= (int)app.scr_min_y &&
            y < (int)app.scr_max_y)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    private void ply_trace(GameLib app)
    {
    }

    /// <summary>
    /// Clears the companion record: no companion, image 0, facing 3.
    /// </summary>
    private void ply_npc_init(GameLib app)
    {
        app.ply_npc_num = 0;
        app.ply_npc_img = 0;
        app.ply_npc_muki = 3;
    }

    /// <summary>
    /// Returns ply_npc_num only when a companion is recorded and its image equals a positive
    /// scr_hensu[3705]; otherwise it returns 0.
    /// </summary>
    private int ply_npc_get(GameLib app)
    {
        int result = 0;
        if ((int)app.scr_hensu[3705] > 0 && (int)app.ply_npc_num > 0 &&
            (int)app.scr_hensu[3705] == (int)app.ply_npc_img)
        {
            result = (int)app.ply_npc_num;
        }

        return result;
    }

    /// <summary>
    /// Tests the same condition as ply_npc_get but returns 1 or 0, so the two must be changed
    /// together.
    /// </summary>
    private int ply_npc_chk(GameLib app)
    {
        int result = 0;
        if ((int)app.scr_hensu[3705] > 0 && (int)app.ply_npc_num > 0 &&
            (int)app.scr_hensu[3705] == (int)app.ply_npc_img)
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Reports that the companion can act only when it is present and either bit 2 is clear or slot
    /// 0 is active.
    /// </summary>
    private int ply_npc_act_chk(GameLib app)
    {
        int result = 0;
        int npcNum = this.ply_npc_get(app);
        if (npcNum > 0 &&
            (((int)app.scr_hensu[3700] & 2) == 0 || (int)app.plyIdx == 0))
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Measures between the centres of the two characters' object boxes (gchr_object plus half the
    /// size, rounded down). A mod of 0 uses sub_dis_get; any other mod uses sub_dis_get_light.
    /// </summary>
    private int chr_dis_get(GameLib app, int num1, int num2, int mod)
    {
        int x = (int)app.gchr_object_x[num1] + (int)app.gchr_atr_size_x[num1] / 2;
        int y = (int)app.gchr_object_y[num1] + (int)app.gchr_atr_size_y[num1] / 2;
        int result;
        if (mod == 0)
        {
            result = this.sub_dis_get(app, x, y,
                (int)app.gchr_object_x[num2] + (int)app.gchr_atr_size_x[num2] / 2,
                (int)app.gchr_object_y[num2] + (int)app.gchr_atr_size_y[num2] / 2);
        }
        else
        {
            result = this.sub_dis_get_light(app, x, y,
                (int)app.gchr_object_x[num2] + (int)app.gchr_atr_size_x[num2] / 2,
                (int)app.gchr_object_y[num2] + (int)app.gchr_atr_size_y[num2] / 2);
        }

        return result;
    }

    /// <summary>
    /// Returns 1 when num's box, widened by siz on the sides picked by vec, overlaps trg's box; box
    /// edges are inclusive pixel rows and columns.
    /// </summary>
    private int chr_wid_range_chk(GameLib app, int num, int trg, int vec, int siz)
    {
        int left = (int)app.gchr_x[num];
        int top = (int)app.gchr_y[num];
        int right = (int)app.gchr_x[num] + ((int)app.gchr_atr_size_x[num] - 1);
        int bottom = (int)app.gchr_y[num] + ((int)app.gchr_atr_size_y[num] - 1);
        // vec values: 0 right, 1 up (smaller y), 2 left, 3 down, 4 up-right, 5 up-left, 6
        // down-left, 7 down-right. Any other value widens all four sides.
        if (vec == 0)
        {
            right += siz;
        }
        else if (vec == 1)
        {
            top -= siz;
        }
        else if (vec == 2)
        {
            left -= siz;
        }
        else if (vec == 3)
        {
            bottom += siz;
        }
        else if (vec == 4)
        {
            right += siz;
            top -= siz;
        }
        else if (vec == 5)
        {
            left -= siz;
            top -= siz;
        }
        else if (vec == 6)
        {
            left -= siz;
            bottom += siz;
        }
        else if (vec == 7)
        {
            right += siz;
            bottom += siz;
        }
        else
        {
            left -= siz;
            top -= siz;
            right += siz;
            bottom += siz;
        }

        int trgLeft = (int)app.gchr_x[trg];
        int trgTop = (int)app.gchr_y[trg];
        int trgRight = (int)app.gchr_x[trg] + ((int)app.gchr_atr_size_x[trg] - 1);
        int trgBottom = (int)app.gchr_y[trg] + ((int)app.gchr_atr_size_y[trg] - 1);
        int result;
        // The strict comparisons mean boxes that share only an edge column do not count. A box at
        // x 0 with width 16 ends at 15, a target at x 15 starts at 15, and 15 > 15 fails, so the
        // result is 0.
        if (left < trgRight && right > trgLeft && top < trgBottom && bottom > trgTop)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }
}
