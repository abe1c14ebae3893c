/*
 * Game-system routines that all read and write one shared GameLib state, mostly the script
 * variable array scr_hensu and the flag array scr_flg, where fixed index bases hold party order,
 * equipment slots, stats and gold. The ice check runs per character: it samples the tile under the
 * character, works out a slide vector in mov_yuka_x/mov_yuka_y, and adds that vector to the
 * character's object position. chr_soubi_keep takes a snapshot of the equipment slots, and
 * ijyou_soubi_chk later restores from that snapshot, so the first must run before the second.
 * scr_init clears message state through scr_msg_clr and then scans scr_data for label markers.
 * get_scr_code resolves label references through the scr_label table that this scan fills. The
 * drawing routines combine window_draw, colour setting and numeric drawing to show currency and
 * play time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public partial class gameSystem
{
    /// <summary>
    /// Each call either starts or extends a slide from the character's current cell, or ends it,
    /// writing the result into the slide vector slot midx and the bits 0x840 of gchr_flg[cidx].
    /// </summary>
    private void ice_yuka_mov_chk_sub(GameLib app, int cidx, int midx)
    {
        int a, b, c, d, e, f, g, h, i;
        int l, p, r;
        // One cell is u = 60 units. Half a cell (30) is used both to sample the tile centre and to
        // round positions to the nearest cell.
        int u = 60;

        // The whole routine does nothing while bit 32 of mnuFlg is set or while scr_hensu[299] is
        // not positive.
        if ((app.mnuFlg & 32) == 0)
        {
            if (app.scr_hensu[299] > 0)
            {
                int w;
                w = gctrl_map_png_idx_get(app);
                // Samples the pattern number at the centre of the character's cell, passing
                // KyukaTbl[w][1] for the map selected by gctrl_map_png_idx_get.
                a = map_ptn_no_get(app, app.gchr_x[cidx] + u / 2, app.gchr_y[cidx] + u / 2, KyukaTbl[w][1]);
                l = 0;
                p = 0;
                r = 0;
                // Entered when this map defines a slide tile (entry 0 not -1) or when a slide
                // vector is already nonzero, so a running slide can still be stopped on a map
                // without one.
                if (KyukaTbl[w][0] != -1 ||
                    app.mov_yuka_x[midx] != 0 ||
                    app.mov_yuka_y[midx] != 0)
                {
                    if (a == KyukaTbl[w][0] ||
                        l == KyukaTbl[w][0] ||
                        p == KyukaTbl[w][0] ||
                        r == KyukaTbl[w][0])
                    {
                        b = c = 0;
                        // Route control and the player's next position are reset every time a new
                        // slide step is computed on the slide tile.
                        GSYS.route_ctrl_init(1);
                        ply_next_pos_init(app);
                        // Direction codes map to full-cell steps: 0 is +x, 1 is -y, 2 is -x, 3 is
                        // +y, 4 is +x -y, 5 is -x -y, 6 is -x +y and 7 is +x +y. Any other code
                        // leaves both components at 0.
                        if (app.gchr_move_muki[cidx] == 0)
                        {
                            b = u;
                            c = 0;
                        }
                        else if (app.gchr_move_muki[cidx] == 1)
                        {
                            b = 0;
                            c = -u;
                        }
                        else if (app.gchr_move_muki[cidx] == 2)
                        {
                            b = -u;
                            c = 0;
                        }
                        else if (app.gchr_move_muki[cidx] == 3)
                        {
                            b = 0;
                            c = u;
                        }
                        else if (app.gchr_move_muki[cidx] == 4)
                        {
                            b = u;
                            c = -u;
                        }
                        else if (app.gchr_move_muki[cidx] == 7)
                        {
                            b = u;
                            c = u;
                        }
                        else if (app.gchr_move_muki[cidx] == 5)
                        {
                            b = -u;
                            c = -u;
                        }
                        else if (app.gchr_move_muki[cidx] == 6)
                        {
                            b = -u;
                            c = u;
                        }

                        // Tries the full step first. After each blocked try, every nonzero
                        // component moves toward zero by u / cel_move_cnt, for at most
                        // cel_move_cnt tries. If cel_move_cnt were 4, a blocked +x step would test
                        // 60, 45, 30 and 15, then give up with d = 1.
                        d = 0;
                        for (e = 0; e < cel_move_cnt; e++)
                        {
                            d = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + b), (short)(app.gchr_y[cidx] + c), app.gchr_move_muki[cidx], 0);
                            // A hit result below atrWlk[1] with bit 8192 clear counts as passable.
                            // The loop then stops with d = 0 and b, c hold the step that fit.
                            if (d < app.atrWlk[1] && (d & 8192) == 0)
                            {
                                d = 0;
                                break;
                            }
                            else
                            {
                                d = 1;
                            }
                            if (d != 0)
                            {
                                if (b != 0)
                                {
                                    if (b > 0)
                                    {
                                        b -= (u / cel_move_cnt);
                                    }
                                    else
                                    {
                                        b += (u / cel_move_cnt);
                                    }
                                }
                                if (c != 0)
                                {
                                    if (c > 0)
                                    {
                                        c -= (u / cel_move_cnt);
                                    }
                                    else
                                    {
                                        c += (u / cel_move_cnt);
                                    }
                                }
                            }
                        }
                        // A diagonal step that failed at every length gets a second chance along a
                        // single axis. This is what lets a diagonal slide continue along a wall.
                        if (d != 0)
                        {
                            if (app.gchr_move_muki[cidx] >= 4 && app.gchr_move_muki[cidx] <= 7)
                            {
                                d = 0;
                                if (app.gchr_move_muki[cidx] == 4)
                                {
                                    b = u;
                                    c = -u;
                                    // f and g are one sub-step on each axis. h is the vertical
                                    // direction code (1 or 3) to switch to if only y is free, and
                                    // i is the horizontal code (0 or 2) if x is free.
                                    f = u / cel_move_cnt;
                                    g = -(u / cel_move_cnt);
                                    h = 1;
                                    i = 0;
                                }
                                else if (app.gchr_move_muki[cidx] == 7)
                                {
                                    b = u;
                                    c = u;
                                    f = u / cel_move_cnt;
                                    g = u / cel_move_cnt;
                                    h = 3;
                                    i = 0;
                                }
                                else if (app.gchr_move_muki[cidx] == 5)
                                {
                                    b = -u;
                                    c = -u;
                                    f = -(u / cel_move_cnt);
                                    g = -(u / cel_move_cnt);
                                    h = 1;
                                    i = 2;
                                }
                                else
                                {
                                    b = -u;
                                    c = u;
                                    f = -(u / cel_move_cnt);
                                    g = u / cel_move_cnt;
                                    h = 3;
                                    i = 2;
                                }
                                // The x sub-step alone is tested first. If x is free, the
                                // direction becomes horizontal and c is dropped. Only if x is
                                // blocked is y tested; if y is free, the direction becomes
                                // vertical and b is dropped.
                                d = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + f), app.gchr_y[cidx], app.gchr_move_muki[cidx], 0);
                                if (d >= app.atrWlk[1] || (d & 8192) != 0)
                                {
                                    d = mov_hit_chk(app, cidx, app.gchr_x[cidx], (short)(app.gchr_y[cidx] + g), app.gchr_move_muki[cidx], 0);
                                    if (d >= app.atrWlk[1] || (d & 8192) != 0)
                                    {
                                        d = 1;
                                    }
                                    else
                                    {
                                        d = 0;
                                        app.gchr_move_muki[cidx] = (sbyte)h;
                                        b = 0;
                                    }
                                }
                                else
                                {
                                    d = 0;
                                    app.gchr_move_muki[cidx] = (sbyte)i;
                                    c = 0;
                                }
                                // With one axis chosen, the same shrinking search runs again on
                                // the single-axis full-cell step. Note that the direction code was
                                // already changed even if this search fails.
                                if (d == 0)
                                {
                                    for (e = 0; e < cel_move_cnt; e++)
                                    {
                                        d = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + b), (short)(app.gchr_y[cidx] + c), app.gchr_move_muki[cidx], 0);
                                        if (d < app.atrWlk[1] && (d & 8192) == 0)
                                        {
                                            d = 0;
                                            break;
                                        }
                                        else
                                        {
                                            d = 1;
                                        }
                                        if (d != 0)
                                        {
                                            if (b != 0)
                                            {
                                                if (b > 0)
                                                {
                                                    b -= (u / cel_move_cnt);
                                                }
                                                else
                                                {
                                                    b += (u / cel_move_cnt);
                                                }
                                            }
                                            if (c != 0)
                                            {
                                                if (c > 0)
                                                {
                                                    c -= (u / cel_move_cnt);
                                                }
                                                else
                                                {
                                                    c += (u / cel_move_cnt);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A passable step becomes the slide vector. Otherwise the slide stops:
                        // route_key_wait is cleared, the vector is zeroed and bits 0x840 are
                        // removed.
                        if (d == 0)
                        {
                            app.mov_yuka_x[midx] = (short)b;
                            app.mov_yuka_y[midx] = (short)c;
                        }
                        else
                        {
                            GSYS.route_key_wait = 0;
                            app.mov_yuka_x[midx] = 0;
                            app.mov_yuka_y[midx] = 0;
                            app.gchr_flg[cidx] &= ~0x840;
                        }
                    }
                    else if ((app.gchr_flg[cidx] & 0x800) != 0)
                    {
                        app.mov_yuka_x[midx] = 0;
                        app.mov_yuka_y[midx] = 0;
                        app.gchr_flg[cidx] &= ~0x840;
                        app.ply_old_x = app.gchr_object_x[cidx];
                        app.ply_old_y = app.gchr_object_y[cidx];
                    }
                }
                // While bit 1024 is clear, a nonzero vector is added to the object position. Pure
                // horizontal or vertical moves then snap the moved axis to the nearest cell
                // multiple, for example x 120 + 45 = 165 gives (195 / 60) * 60 = 180. Diagonal
                // codes 4 to 7 are not snapped.
                if ((app.gchr_flg[cidx] & 1024) == 0)
                {
                    if (app.mov_yuka_x[midx] != 0 ||
                        app.mov_yuka_y[midx] != 0)
                    {
                        app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
                        app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
                        if (app.gchr_move_muki[cidx] == 0 || app.gchr_move_muki[cidx] == 2)
                        {
                            app.gchr_object_x[cidx] = (short)(((app.gchr_object_x[cidx] + (u / 2)) / u) * u);
                        }
                        else if (app.gchr_move_muki[cidx] == 1 || app.gchr_move_muki[cidx] == 3)
                        {
                            app.gchr_object_y[cidx] = (short)(((app.gchr_object_y[cidx] + (u / 2)) / u) * u);
                        }
                        // Setting 0x840 includes bit 0x800, which the off-tile branch above needs
                        // in order to end this slide on a later call.
                        app.gchr_flg[cidx] |= 0x840;
                        app.sftKeyChg = app.sftKeyChg2 = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// sp of -1 means "read the current value": the battle copy btl_chr_sp_write[idx] in battle,
    /// otherwise scr_hensu[410 + id] for the party member whose id is stored at scr_hensu[269 +
    /// idx].
    /// </summary>
    private int ace_shouhi_sp_get(GameLib app, int idx, int sp, int skl_idx)
    {
        if (sp == -1)
        {
            if (app.battle_flg)
            {
                sp = app.btl_chr_sp_write[idx];
            }
            else
            {
                sp = app.scr_hensu[410 + app.scr_hensu[269 + idx]];
            }
        }
        // Only skill indices below 61 or from 151 to 186 are reduced, by the percentage
        // soubi_kouka_chk returns for code 63, using integer maths. For example, 25 at 20 percent
        // gives 25 - 5 = 20. A reduction that reaches 0 or below becomes 1.
        if (skl_idx < 61 || (skl_idx >= 151 && skl_idx < 187))
        {
            sp -= sp * soubi_kouka_chk(app, idx, 63) / 100;
            if (sp <= 0)
            {
                sp = 1;
            }
        }
        return sp;
    }

    /// <summary>
    /// Returns the first entry of the character's chr_soubi_wep_tbl row; app and mode are not read.
    /// </summary>
    private int get_wep_type(GameLib app, int chr, int mode)
    {
        return (chr_soubi_wep_tbl[chr][0]);
    }

    /// <summary>
    /// Returns the column (0 to 2) of type in the character's row of chr_soubi_wep_tbl. A type
    /// missing from all three columns yields 0, and -1 looks up the row's first entry, which also
    /// yields 0.
    /// </summary>
    private int get_wep_type_tbl_idx(GameLib app, int chr, int type)
    {
        int a;

        if (type == -1)
        {
            type = get_wep_type(app, chr, 0);
        }

        for (a = 0; a < 3; a++)
        {
            if (chr_soubi_wep_tbl[chr][a] == type)
            {
                break;
            }
        }
        if (a == 3)
        {
            a = 0;
        }

        return (a);
    }

    /// <summary>
    /// Fields are placed leftward from x in steps of 19: hours end at x - 114, a colon sits at x -
    /// 95, minutes at x - 57, a colon at x - 38 and seconds at x. Mode 0 first draws a 198 by 54
    /// window and moves x 164 to the right, so x becomes the seconds column inside it.
    /// </summary>
    private void time_draw(GameLib app, int x, int y, int mode, int hour, int minute, int second)
    {
        int a;

        if (mode == 0)
        {
            window_draw(app, x, y, 198, 54, 1, 2, 100);
            x += 164;
        }

        __setColor(app, 0xffffff);
        // An hour of -1 replaces all three fields with dashes (three for hours, two each for
        // minutes and seconds), and the minute and second arguments are ignored. The japan flag
        // selects the full-width dash.
        if (hour == -1)
        {
            for (a = 0; a < 3; a++)
            {
                if (japan)
                {
                    drawString_sub(app, "－", x - 114 - (a * 19), y + 14, 8);
                }
                else
                {
                    drawString_sub(app, "-", x - 114 - (a * 19), y + 14, 8);
                }
            }
        }
        else
        {
            draw_kazu_str_sub(app, hour, 1, x - 114, y + 14, 1, 8, 19);
        }

        drawString_sub(app, "：", x - 95, y + 14, 8);

        if (hour == -1)
        {
            for (a = 0; a < 2; a++)
            {
                if (japan)
                {
                    drawString_sub(app, "－", x - 57 - (a * 19), y + 14, 8);
                }
                else
                {
                    drawString_sub(app, "-", x - 57 - (a * 19), y + 14, 8);
                }
            }
        }
        else
        {
            draw_kazu_str_sub(app, minute, 2, x - 57, y + 14, 1, 8, 19);
        }

        drawString_sub(app, "：", x - 38, y + 14, 8);

        if (hour == -1)
        {
            for (a = 0; a < 2; a++)
            {
                if (japan)
                {
                    drawString_sub(app, "－", x - (a * 19), y + 14, 8);
                }
                else
                {
                    drawString_sub(app, "-", x - (a * 19), y + 14, 8);
                }
            }
        }
        else
        {
            draw_kazu_str_sub(app, second, 2, x, y + 14, 1, 8, 19);
        }
    }

    /// <summary>
    /// Gold is drawn on the top row from the sint_get value at scr_hensu 308, and ACP is drawn 28
    /// lower from kakin_hensu. During battle, btl_shouhi_agp_num is added to the ACP figure. With
    /// japan set, both numbers and labels move 6 to the left.
    /// </summary>
    private void time_gold_draw(GameLib app, int x, int y)
    {
        int hour, minute, second;
        int adjustX, adjustY;

        adjustX = 0;
        adjustY = 0;

        window_draw(app, x - 155, y - 9, 282, 74, 1, 2, 100);

        __setColor(app, 0xffffff);

        setShadowColor(app, 0);

        if (japan)
        {
            if (app.battle_flg == false)
            {
                draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, x - 6, y + 28, 1, 8, 19);
            }
            else
            {
                draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num, 1, x - 6, y + 28, 1, 8, 19);
            }
        }
        else
        {
            if (app.battle_flg == false)
            {
                draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, x, y + 28, 1, 8, 19);
            }
            else
            {
                draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num, 1, x, y + 28, 1, 8, 19);
            }
        }
        __setColor(app, 0xffba00);
        if (japan)
        {
            drawString_sub(app, "ＡＣＰ", x + 24 - 6, y - 1 + 28, 8);
        }
        else
        {
            drawString_sub(app, "ACP", x + 24, y - 1 + 28, 8);
        }

        __setColor(app, 0xffba00);
        if (japan)
        {
            __setColor(app, 0xffffff);
            draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, x - 6, y, 1, 8, 19);
            drawString_sub(app, "ＧＯＬＤ", x + 24 - 6, y - 1, 8);
        }
        else
        {
            __setColor(app, 0xffffff);
            draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, x, y, 1, 8, 19);
            drawString_sub(app, "Gold", x + 24, y - 1, 8);
        }

        // Game time arrives in milliseconds and is split by integer division. For example,
        // 3,725,000 ms gives 3725 s, which is 1 hour, 2 minutes and 5 seconds.
        long seconds = now_get_game_time(app);
        seconds /= 1000;

        hour = (int)(seconds / (60 * 60));
        seconds %= (60 * 60);
        minute = (int)(seconds / 60);
        seconds %= 60;

        // The clock position subtracts screen_ofx/screen_ofy, which cancels the screen offset
        // applied to the rest of the drawing.
        adjustX -= (0 + screen_ofx);
        adjustY -= (0 + screen_ofy);

        // The clock slides left by 4 times the square of an offset, capped at 200. The offset is
        // 10 - menu_act_time when that is positive (floored at 0), or menu_act_time itself when
        // negative. menu_act_time 10 gives 0, 5 gives 100, 2 gives 256, which is capped to 200,
        // and -3 gives 36.
        var menu_act_time_diff = 0;
        if (app.menu_act_time > 0)
        {
            menu_act_time_diff = 10 - app.menu_act_time;
            if (menu_act_time_diff < 0) menu_act_time_diff = 0;
        }
        else if (app.menu_act_time < 0)
        {
            menu_act_time_diff = app.menu_act_time;
            if (menu_act_time_diff > 0) menu_act_time_diff = 0;
        }
        menu_act_time_diff *= menu_act_time_diff;
        menu_act_time_diff *= 4;
        if (menu_act_time_diff > 200)
        {
            menu_act_time_diff = 200;
        }

        time_draw(app, 2 - menu_act_time_diff + adjustX, 460 + adjustY, 0, hour, minute, (int)seconds);
    }

    /// <summary>
    /// Handles six slots in three groups, each with a valid id range: 514 + a takes 60 to 171, 522
    /// + a takes 172 to 225, and 530 + a takes 226 to 285. A non-negative id outside its range is
    /// replaced by the chr_soubi_keep snapshot if that is in range, or by -1 if not. Slots already
    /// at -1 are left alone.
    /// </summary>
    private void ijyou_soubi_chk(GameLib app)
    {
        int a;

        for (a = 0; a < 6; a++)
        {
            if ((app.scr_hensu[514 + a] >= 0) &&
                (app.scr_hensu[514 + a] < 60 || app.scr_hensu[514 + a] >= 172))
            {
                if ((app.keep_wep_tbl[a] >= 60 && app.keep_wep_tbl[a] < 172))
                {
                    app.scr_hensu[514 + a] = app.keep_wep_tbl[a];
                }
                else
                {
                    app.scr_hensu[514 + a] = -1;
                }
            }
            if ((app.scr_hensu[522 + a] >= 0) &&
                (app.scr_hensu[522 + a] < 172 || app.scr_hensu[522 + a] >= 226))
            {
                if ((app.keep_amr_tbl[a] >= 172 && app.keep_amr_tbl[a] < 226))
                {
                    app.scr_hensu[522 + a] = app.keep_amr_tbl[a];
                }
                else
                {
                    app.scr_hensu[522 + a] = -1;
                }
            }
            if ((app.scr_hensu[530 + a] >= 0) &&
                (app.scr_hensu[530 + a] < 226 || app.scr_hensu[530 + a] >= 286))
            {
                if ((app.keep_ace_tbl[a] >= 226 && app.keep_ace_tbl[a] < 286))
                {
                    app.scr_hensu[530 + a] = app.keep_ace_tbl[a];
                }
                else
                {
                    app.scr_hensu[530 + a] = -1;
                }
            }
        }
    }

    /// <summary>
    /// Copies the three slot groups for all six entries into keep_wep_tbl, keep_amr_tbl and
    /// keep_ace_tbl. These copies are the only source ijyou_soubi_chk restores from.
    /// </summary>
    private void chr_soubi_keep(GameLib app)
    {
        int a;

        for (a = 0; a < 6; a++)
        {
            app.keep_wep_tbl[a] = app.scr_hensu[514 + a];
            app.keep_amr_tbl[a] = app.scr_hensu[522 + a];
            app.keep_ace_tbl[a] = app.scr_hensu[530 + a];
        }
    }

    /// <summary>
    /// Each mode sums entries from fixed bases offset by chr. Modes 6 and 8 read each value with
    /// sint_get2 from an index pair, and mode 7 reads one entry. Mode 0 adds wep_str_tbl for a slot
    /// 514 id of 60 or more, and mode 1 adds amr_def_tbl for a slot 522 id of 172 or more. Modes 2
    /// and 3 are the same sums without those additions. Unknown modes return 0.
    /// </summary>
    private int chr_para_get(GameLib app, int chr, int mode)
    {
        int get = 0;

        switch (mode)
        {
            case 6:
                get = sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr);
                break;
            case 8:
                get = sint_get2(app, app.scr_hensu, 402 + chr, 1123 + chr) + sint_get2(app, app.scr_hensu, 546 + chr, 1131 + chr) + sint_get2(app, app.scr_hensu, 722 + chr, 1139 + chr);
                break;
            case 7:
                get = app.scr_hensu[410 + chr];
                break;
            case 9:
                get = app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] + app.scr_hensu[730 + chr];
                break;

            case 0:
            case 2:
                get = app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr];
                if (mode == 0)
                {
                    if (app.scr_hensu[514 + chr] >= 60)
                    {
                        get += wep_str_tbl[app.scr_hensu[514 + chr] - 60];
                    }
                }
                break;
            case 1:
            case 3:
                get = app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr] + app.scr_hensu[944 + chr];
                if (mode == 1)
                {
                    if (app.scr_hensu[522 + chr] >= 172)
                    {
                        get += amr_def_tbl[app.scr_hensu[522 + chr] - 172];
                    }
                }
                break;
            case 4:
                get = app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr] + app.scr_hensu[960 + chr];
                break;
            case 5:
                get = app.scr_hensu[506 + chr] + app.scr_hensu[578 + chr] + app.scr_hensu[952 + chr];
                break;
        }

        // Modes 6 and 8 are capped at 99999 and every other mode at 9999. For example, mode 0 with
        // a base of 9000 and a table bonus of 1200 returns 9999.
        if (mode == 2 || mode == 3 || mode == 4 || mode == 5)
        {
            if (get > 9999)
            {
                get = 9999;
            }
        }
        else if (mode == 6 || mode == 8)
        {
            if (get > 99999)
            {
                get = 99999;
            }
        }
        else
        {
            if (get > 9999)
            {
                get = 9999;
            }
        }

        return (get);
    }

    /// <summary>
    /// Forwards to sys_stat_ico_draw_sub with fixed arguments 0 and 100.
    /// </summary>
    private int sys_stat_ico_draw(GameLib app, int x, int y, int stat)
    {
        return sys_stat_ico_draw_sub(app, x, y, stat, 0, 100);
    }

    /// <summary>
    /// The table holds up to four (place, count) entries. The first entry that is empty (place 0)
    /// or already holds tbox_pla_no takes the chest: it stores the place, counts up, and records
    /// the place for tbox_idx. With -1 the test passes at entry 0, which gets the place from
    /// scr_hensu[260]. When all four entries hold other places, nothing is recorded.
    /// </summary>
    private void map_item_max_add(GameLib app, int tbox_pla_no, int tbox_idx)
    {
        int a;

        for (a = 0; a < 4; a++)
        {
            if (app.map_item_max_keep_tbl[a][0] == 0 || app.map_item_max_keep_tbl[a][0] == tbox_pla_no || tbox_pla_no == -1)
            {
                if (tbox_pla_no == -1)
                {
                    tbox_pla_no = app.scr_hensu[260];
                }

                app.tbox_map_idx_tbl[tbox_idx] = (sbyte)tbox_pla_no;
                app.map_item_max_keep_tbl[a][0] = (sbyte)tbox_pla_no;
                app.map_item_max_keep_tbl[a][1]++;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the count stored for the place, or 0 when no entry holds it.
    /// </summary>
    private int map_item_max_get(GameLib app, int sav_pla_no)
    {
        int a, get;

        get = 0;
        for (a = 0; a < 4; a++)
        {
            if (app.map_item_max_keep_tbl[a][0] == sav_pla_no)
            {
                get = app.map_item_max_keep_tbl[a][1];
                break;
            }
        }
        return (get);
    }

    /// <summary>
    /// Gold at scr_hensu 308 is capped at 99999999 after adding. On a spend, a result of 0 or less
    /// becomes 0, and the spent amount shrinks to what was held. For example, holding 300 and
    /// adding -500 adds 300, not 500, to the counter at 1005 (itself capped at 99999999) before
    /// trophy_data_chk checks it. The new gold value is written last.
    /// </summary>
    private void hen_gold_add(GameLib app, int gold)
    {
        int get;

        get = sint_get(app, app.scr_hensu, 308);
        get += gold;
        if (get >= 99999999)
        {
            get = 99999999;
        }
        if (gold < 0)
        {
            if (get <= 0)
            {
                get = 0;
                gold = sint_get(app, app.scr_hensu, 308) * -1;
            }

            sint_add(app, app.scr_hensu, 1005, gold * -1);
            if (sint_get(app, app.scr_hensu, 1005) > 99999999)
            {
                sint_set(app, app.scr_hensu, 1005, 99999999);
            }
            trophy_data_chk(app, 1005);
        }
        sint_set(app, app.scr_hensu, 308, get);
    }

    /// <summary>
    /// Sets bit mon_num * 2 to 1 through byte_bit_set, with base 1331 and size 100, so consecutive
    /// monsters are two bits apart. flg is not read.
    /// </summary>
    private void mon_zukan_set(GameLib app, int mon_num, int flg)
    {
        byte_bit_set(app, app.scr_flg, 1331, 100, mon_num * 2, 1);
    }

    /// <summary>
    /// Copies 2000 flags and 4000 variables into the quick-save buffers. Only the copy then gets
    /// the given position in entries 294 and 295 and the direction in entry 1110; the live
    /// scr_hensu is unchanged.
    /// </summary>
    private void q_save(GameLib app, int x, int y, int muki)
    {
        int a;

        for (a = 0; a < 2000; a++)
        {
            app.mem_flg_q[a] = app.scr_flg[a];
        }
        for (a = 0; a < 4000; a++)
        {
            app.mem_hensu_q[a] = app.scr_hensu[a];
        }
        app.mem_hensu_q[294] = (short)x;
        app.mem_hensu_q[295] = (short)y;
        app.mem_hensu_q[1110] = (short)muki;
    }

    private void narabi_chk(GameLib app)
    {
        int a, b;

        // Counts party entries at scr_hensu[269 + a], stopping at the first negative one or after
        // four. Every member counted then has its scr_hensu[538 + id] lowered to 2 if it was 2 or
        // more, so 5 becomes 2 and 1 stays 1.
        for (a = 0; a < 4; a++)
        {
            if (app.scr_hensu[269 + a] < 0)
            {
                break;
            }
        }
        for (b = 0; b < a; b++)
        {
            if (app.scr_hensu[538 + app.scr_hensu[269 + b]] >= 2)
            {
                app.scr_hensu[538 + app.scr_hensu[269 + b]] = 2;
            }
        }
    }

    private void scr_init(GameLib app, int datIdx, int scr_size)
    {
        int a, b;
        int c;

        // scr_msg_clr runs before scr_hensu[7] is reset to 0 below. It therefore indexes its
        // two-entry position tables with the previous value, which must be 0 or 1.
        scr_msg_clr(app);

        app.uin_cnt_copy = app.uin_sindo = app.sel_idx = app.uin_cnt = app.uin_cnt_max = 0;

        // -1 stands for "no entry point yet". The label scan below sets scr_idx to the first label
        // it finds.
        app.scr_idx = -1;
        app.scr_msg_idx_mem = -1;
        app.scr_msg_idx = -1;

        app.scr_msg_wait_cnt = 0;
        app.scr_msg_wait = app.old_scr_msg_wait = 0;
        app.scr_msg_spd = 0;

        app.mes_fuki_bit = 0;
        app.mes_fuki_cnt = 0;
        app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_cnt = app.item_set_cnt = app.item_clr_cnt = app.top_msg_set_cnt = app.tefe_set_cnt = 0;
        app.mes_flg_cnt = app.mes_hen_cnt = app.mes_befe_bit = app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;
        app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;
        app.mes_medal_flg = app.mes_vib_flg = app.mes_gold_flg = 0;
        app.scr_snd_req_flg = app.scr_bgm_req_flg = app.scr_voice_req_flg = app.scr_voice_req_flg_bk = 0;

        app.mes_clear_save_flg = 0;
        app.mes_kakin_point_flg = 0;

        // All 100 tefe_lock_tbl entries are set to -1 and the count is reset.
        for (a = 0; a < 100; a++)
        {
            app.tefe_lock_tbl[a] = -1;
        }
        app.tefe_lock_cnt = 0;

        for (a = 0; a < 30; a++)
        {
            // Each of the 30 entries gets 9999 in its first field and an empty text.
            app.top_msg_tbl[a][0] = 9999;
            app.top_msg[a] = string.Empty;
        }
        app.top_msg_tbl_cnt = 0;
        app.top_msg_flg = 0;
        app.top_msg_id = 0;
        app.mes_worp_flg = 0;

        app.msg_null_flg = 1;

        app.mini_map_wait = 0;

        // Called after scr_msg_spd is zeroed, and scr_msg_spd is not assigned again below, so any
        // speed it sets is kept.
        txt_spd_chg(app);

        for (a = 0; a < 200; a++)
        {
            app.scr_label[a] = 0;
        }

        for (a = 0; a < 4; a++)
        {
            app.now_scr_msg[a] = string.Empty;
            app.save_now_scr_msg[a] = string.Empty;
            app.scr_keep_msg_line[a] = 0;
        }
        app.scr_keep_msg_idx2 = 0;

        // A label marker is the byte pair 255, 252 followed by a label byte, read as unsigned
        // through & 255. The 252 byte adds nothing through & 3, so the label number is the third
        // byte. scr_label records the offset just past the marker: bytes 255, 252, 7 at offset 10
        // give scr_label[7] = 13. The loop bound scr_size - 3 keeps a + 2 in range, and a += 2
        // skips the rest of the marker.
        b = 0;
        for (a = 0; a < scr_size - 3; a++)
        {
            if ((app.scr_data[a] & 255) == 255 && (app.scr_data[a + 1] & 255) == 252)
            {
                c = (app.scr_data[a + 1] & 3) * 256 + (app.scr_data[a + 2] & 255);
                app.scr_label[c] = a + 3;
                if (app.scr_idx == -1)
                {
                    app.scr_idxw = app.scr_idx = a + 3;
                }
                a += 2;
            }
        }

        // These flags are reset so that each new script starts without state left over from the
        // previous one.
        app.chrMakChk = app.mov_next_chk = app.mov_next_flg = app.bup_not_clr = false;
        app.ret_cnt = 0;

        app.scr_flg[36] = app.scr_flg[0] = app.scr_flg[13] = app.scr_flg[16] = app.scr_flg[17] = 0;

        for (a = 6; a <= 9; a++)
        {
            app.scr_flg[a] = 0;
        }
        app.scr_hensu[0] = 0;
        app.scr_hensu[6] = 0;
        app.scr_hensu[7] = 0;
        // Besides the zeroed entries, scr_hensu[278] starts at 9999 for each script.
        app.scr_hensu[278] = 9999;

        app.makParCnt = 0;
        app.set_par_flg = 0;

        app.name_win_cod = 999;

        app.yad_plate_flg = 0;
        app.scr_msg_disp_up_flg = 0;
        app.scr_msg_win_put_flg = 0;
        app.msg_jmp_flg = 0;
        app.msg_if_jyoken = -1;
        app.msg_jmp_x = app.msg_jmp_y = app.msg_jmp_muki = -1;

        app.ply_atr_now_eve_set_flg = true;
        app.scr_msg_fuki_cancel_flg = 0;
        app.scr_msg_fuki_pos_x = 0;
        app.scr_hensu[250] = 0;
        app.scr_unprotect_flg = 0;

        app.scr_work32 = 0;

        app.scr_hensu[318] = 0;
        app.data_FlgHalfDrawAlphaWait = 0;
        app.rireki_disp_flg = 0;

    }

    /// <summary>
    /// Stores the low 16 bits of num as two bytes, low byte first. For example, 0x1234 is written
    /// as 0x34 then 0x12, and higher bits are dropped.
    /// </summary>
    private void set_scr_work(GameLib app, int idx, int num)
    {
        app.scr_data[idx] = (sbyte)((num & 255));
        app.scr_data[idx + 1] = (sbyte)(((num >> 8) & 255));
    }

    /// <summary>
    /// The two bytes at idx are left in the shared fields get_w and get_w2, and a label reference
    /// also leaves its number in get_lidx, for the caller to read. A first byte of 252 to 254 marks
    /// a reference: the label is (first byte &amp; 3) * 256 + second byte, so 252, 7 means label 7.
    /// </summary>
    private int get_scr_code(GameLib app, int idx, int mode)
    {
        app.get_w = (app.scr_data[idx] & 255);
        app.get_w2 = (app.scr_data[idx + 1] & 255);

        // Mode 0 returns 255 for a label marker. For a reference it returns the byte at that
        // label's offset; otherwise it returns the first byte.
        if (mode == 0)
        {
            if (app.get_w == 255 && app.get_w2 == 252)
            {
                return (255);
            }
            if (app.get_w != 255 && app.get_w >= 252)
            {
                app.get_lidx = ((app.get_w & 3) * 256) + app.get_w2;
                app.get_w = (app.scr_data[app.scr_label[app.get_lidx]] & 255);
            }
        }
        else
        {
            // In the other modes, mode 2 returns the label's offset for a reference and -1
            // otherwise. Any other mode returns a 16-bit value, low byte first, read from the
            // label's offset or from idx itself, so bytes 0x34, 0x12 give 4660.
            if (app.get_w != 255 && app.get_w >= 252)
            {
                app.get_lidx = ((app.get_w & 3) * 256) + app.get_w2;

                if (mode == 2)
                {
                    return (app.scr_label[app.get_lidx]);
                }

                app.get_w = (app.scr_data[app.scr_label[app.get_lidx]] & 255);
                app.get_w += ((app.scr_data[app.scr_label[app.get_lidx] + 1] & 255) << 8);
                app.get_w &= 65535;
            }
            else
            {
                if (mode == 2)
                {
                    return (-1);
                }

                app.get_w += (app.get_w2 << 8);
                app.get_w &= 65535;
            }
        }
        return (app.get_w);
    }

    /// <summary>
    /// The &amp; 255 turns the signed stored byte into 0 to 255, so the initial -1 is never
    /// returned.
    /// </summary>
    private int get_byte_code(GameLib app, int idx)
    {
        int get = -1;

        get = (app.scr_data[idx] & 255);

        return (get);
    }

    /// <summary>
    /// Before clearing the three message lines, any non-null line is copied into the bk_ backups
    /// along with the window position fields. The backups are emptied first, so a null line leaves
    /// an empty backup.
    /// </summary>
    private void scr_msg_clr(GameLib app)
    {
        int a;
        int[] b = { 64, 76 };
        int[] c = { 186, 191 };
        short[] d = { 1544, 1072 };

        app.bk_scr_msg_up_flg = 0;
        app.bk_scr_msg_user_x = app.bk_scr_msg_user_y = -1;

        msg_skip_wait = 5;
        msg_show_flg = 0;

        app.scr_msg_draw_cnt_old = 0;
        app.scr_msg_draw_cnt = 0;
        app.scr_msg_record = 0;
        app.scr_msg_draw_chk = 0;

        app.scr_msg_draw_flg_cnt = 0;
        app.scr_msg_draw_flg_cnt_max = 0;

        for (a = 0; a < 4; a++)
        {
            app.now_scr_msg[a] = string.Empty;
            app.save_now_scr_msg[a] = string.Empty;
            app.scr_keep_msg_line[a] = 0;
            app.scr_msg_draw_flg[a] = 0;
        }

        for (a = 0; a < 3; a++)
        {
            app.bk_scr_msg[a] = string.Empty;
            app.bk_a_msg[a] = string.Empty;
            if (app.scr_msg[a] != null)
            {
                app.bk_scr_msg[a] = app.scr_msg[a];

                // The text is taken with ToString before the builders are emptied further down.
                // Reordering these steps would make the backup empty.
                app.bk_a_msg[a] = app.a_msg[a].ToString();

                app.bk_scr_msg_up_flg = app.scr_msg_up_flg;
                app.bk_scr_msg_user_x = app.scr_msg_user_x;
                app.bk_scr_msg_user_y = app.scr_msg_user_y;
            }
            app.scr_msg[a] = string.Empty;
            app.scr_msg_cnt[a] = 0;
        }

        // Called with 254 after the message texts and counts are cleared and before the put count
        // is reset.
        fukidasi_ctrl(app, 254);
        app.scr_msg_put_cnt = 0;

        app.scr_msg_cnt_max = 0;
        app.rnd_line_sta = 10;
        app.rnd_line_end = 0;
        app.rnd_idx = -1;
        app.can_idx = -1;
        app.kaiwa_sel_flg = 0;
        app.sel_cnt = 0;

        app.sel_idx = app.uin_cnt = app.uin_cnt_max = 0;

        app.scr_msg_wait_cnt = 0;
        app.scr_msg_wait = 0;

        app.scr_msg_line = 0;
        // scr_hensu[7] selects the message position and msgFlg: 0 gives 64, 186 and 1544; 1 gives
        // 76, 191 and 1072. Any other value is out of range for these tables.
        app.scr_msg_x = b[app.scr_hensu[7]];
        app.scr_msg_y = c[app.scr_hensu[7]];

        app.uin_posi[0][2] = 0;

        app.msgFlg = d[app.scr_hensu[7]];

        app.cur_center_flg = 0;
        app.cur_msg_len = 0;
        app.msg_null_flg = 1;

        app.scr_msg_up_flg = 0;

        // Setting Length to 0 empties each builder in place instead of replacing it.
        app.a_msg[0].Length = 0;
        app.a_msg[1].Length = 0;
        app.a_msg[2].Length = 0;

        app.sync_time = 90;

        app.scr_yad_flg = 0;
        app.scr_tp_add_flg = 0;
        app.scr_font_size = -1;
        app.scr_msg_user_x = -1;
        app.scr_work32 = 0;
        app.scr_msg_sel_wait = 0;

        // Clears tbox_wep_param over its whole length.
        for (a = 0; a < app.tbox_wep_param.Length; a++)
        {
            app.tbox_wep_param[a] = 0;
        }
        app.bup_all_clr_flg = 0;
    }

    /// <summary>
    /// Returns scr_hensu[hensu_no] unless the number is one of the cases below, which compute a
    /// live value instead.
    /// </summary>
    private int hensu_chk_data_get(GameLib app, int hensu_no, int num)
    {
        int a, b, get;

        get = app.scr_hensu[hensu_no];

        switch (hensu_no)
        {
            // Returns num when it appears among the six party entries scr_hensu[269] to
            // scr_hensu[274], otherwise -1.
            case 91:
                get = -1;
                for (a = 0; a < 6; a++)
                {
                    if (app.scr_hensu[269 + a] == num)
                    {
                        get = num;
                        break;
                    }
                }
                break;
            //向き
            case 92:
                // When the stored value differs from the player's gchr_muki, the result becomes
                // that gchr_muki masked to 0 to 255.
                if (get != app.gchr_muki[app.plyIdx])
                {
                    get = app.gchr_muki[app.plyIdx];
                    get &= 255;
                }
                break;

            case 43:
                int[] hen_tbl = { 0, 1, 2 };
                int hen1, hen2, hen3, size;
                int hp_add = 85;

                size = hen_tbl.Length;
                // A bubble sort orders the indices 0, 1 and 2 by scr_hensu[39 + index], largest
                // first. Swaps happen only on a strictly larger value, so ties keep the lower
                // index first. For example, values 40, 90, 70 give the order 1, 2, 0.
                for (a = 0; a < size - 1; a++)
                {
                    for (b = (size - 1); b > a; b--)
                    {
                        hen1 = app.scr_hensu[25 + 14 + hen_tbl[b]];
                        hen2 = app.scr_hensu[25 + 14 + hen_tbl[b - 1]];

                        if (hen2 < hen1)
                        {
                            hen3 = hen_tbl[b];

                            hen_tbl[b] = hen_tbl[b - 1];
                            hen_tbl[b - 1] = (short)hen3;
                        }
                    }
                }

                // The threshold is 85, or 100 when scr_flg[187] is set. The highest index is
                // returned only if its value reaches the threshold; otherwise the result is 99. In
                // the example above, 90 gives 1 with the threshold at 85 and 99 with it at 100.
                int ah = app.scr_flg[187];
                if ((ah != 0))
                {
                    hp_add = 100;
                }

                if (app.scr_hensu[25 + 14 + hen_tbl[0]] >= hp_add)
                {
                    get = hen_tbl[0];
                }
                else
                {
                    get = 99;
                }
                break;
            //武器ぶそう
            case 34:
                get = 0;

                // Returns 1 when the number held has reached or passed get_now_wep_have_max,
                // otherwise 0.
                if (get_have_wep_num(app) >= get_now_wep_have_max(app))
                {
                    get = 1;
                }
                break;
            // Returns 1 when ad_disable_chk is true and 0 when it is false.
            case 32:
                get = 1;
                if (ad_disable_chk() == false)
                {
                    get = 0;
                }
                break;
        }

        return (get);
    }
}
