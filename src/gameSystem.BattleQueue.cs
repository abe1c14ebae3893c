/*
 * Runs the time-gauge turn order of a battle and prepares the action taken by the character at the
 * front of the queue. Every living character holds a countdown in btl_act_que_time_cnt.
 * que_tbl_move_chk lowers each countdown by that character's effective agility, and
 * act_que_time_cnt_zero_chk raises act_chr_flg once a countdown reaches zero. que_tbl_reset keeps
 * btl_act_que_tbl sorted so slot 0 is the next actor, and act_time_ini staggers the starting
 * countdowns. que_tbl_move_draw paints those countdowns as icons on a horizontal track, and the
 * attack, skill and item setup methods act on btl_act_que_tbl[0] and set btl_pha to 4, all through
 * the shared GameLib instance.
 */
using UnityEngine;
using System;

public partial class gameSystem {

        /// <summary>
        /// Prepares a plain attack by the queue head: command code 1, attack effect 13, phase 4,
        /// bit 2 in its flags, gauge gains and a random start voice.
        /// </summary>
        private void btl_attack_dat_set(GameLib app) {
            int wk1, wk2;
            wk1=wk2=-1;
            // scr_hensu[269 + battle slot] maps a battle slot to its character index, which
            // indexes per-character tables such as btl_voi_start_tbl and the skill gauge below.
            int chr_idx = app.scr_hensu[269 + app.btl_act_que_tbl[0]];

            if (app.scr_hensu[514 + app.scr_hensu[269 + app.btl_act_que_tbl[0]]] >= 60) {
                wk1 = item_dat_tbl[(int) app.scr_hensu[514 + chr_idx]][1];
            }
            app.skillIdxSta = 0;

            // Both animation timers start from the same value; auto battle then shortens
            // btlaniTime and drops the attack wait to zero.
            int i = gameSystem.KEY_DIR_1;
            app.startbtlaniTime = (sbyte) i;
            app.btlaniTime = (sbyte) i;
            
            app.atk_btl_wait = 5;
            // In auto battle the attack starts without waiting and atk_auto_flg records that it
            // was issued automatically.
            if (app.btl_auto_flg) {
                app.btlaniTime = (sbyte) (gameSystem.KEY_DIR_SC_UP - 3);
                app.atk_btl_wait = 0;
                app.atk_auto_flg = true;
            } else {
                app.atk_auto_flg = false;
            }
            app.selBtl = 0;
            // Command codes are 1 for attack, 2 for skill and 3 for item; all three setup methods
            // move the battle to phase 4.
            app.btl_com_dat = 1;
            app.btl_effect = 13;
            app.btl_pha = 4;
            app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] |= 2;
            // The bpw gauge is indexed by battle slot, while the skill gauge on the next line is
            // indexed by character index.
            bpw_gauge_add(app, app.btl_act_que_tbl[0], gameSystem.KEY_DIR_11);
            chr_bskill_gauge_add(app, chr_idx, gameSystem.KEY_DIR_11);
            // The voice id is a base, plus a per-character start offset (column chr_idx*2), plus a
            // random pick among that character's variant count (column chr_idx*2+1). An offset of
            // 3 with a count of 4 gives base+3 through base+6. A count of zero makes the modulo
            // throw DivideByZeroException.
            voice_req(gameSystem.KEY_DIR_27 + btl_voi_start_tbl[1, chr_idx * 2] + (srnd(app) % btl_voi_start_tbl[1, chr_idx * 2 + 1]));
        }

        /// <summary>
        /// Prepares a skill command: s_idx indexes have_item_list, which holds skill numbers in
        /// this use, and tag is stored as the actor's target choice.
        /// </summary>
        private void btl_skill_use_dat_set(GameLib app, int s_idx, int tag) {
            app.btl_com_dat = 2;
            app.k_skl_idx = app.have_item_list[s_idx];
            app.skillIdxSta = app.have_item_list[s_idx];
            int chr_idx = app.scr_hensu[269 + app.btl_act_que_tbl[0]];
            // Flag bit 4 marks the actor as charging a skill; que_tbl_move_draw reads it to draw
            // the charge overlay and the charge-end marker.
            app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] |= 4;
            app.btl_chr_skill[(int) app.btl_act_que_tbl[0]] = (short) app.k_skl_idx;
            app.btl_moji_flg |= 2048;
            app.btlaniTime = 12;
            app.moji_time = 11;
            app.btl_chr_skill_tag[(int) app.btl_act_que_tbl[0]] = (sbyte) tag;
            app.btl_effect = 10;
            app.btl_pha = 4;
            if (app.skillIdxSta >= 61 && skill_data_tbl[app.skillIdxSta][2] != 11 && skill_data_tbl[app.skillIdxSta][2] == 10) {
            }
            // Column 4 minus 10 is the skill's charge length in tenths of a full gauge, the same
            // value que_tbl_move_draw turns into a marker. A value of exactly 10 spawns no waiting
            // particle and sets non_pos_reset_flg instead.
            if (skill_data_tbl[app.skillIdxSta][4] - 10 != 0) {
                // The particle name is distinct per character so that GameObject.Find below picks
                // up the particle just spawned. Find returns null when no active object bears that
                // name.
                String efe_name = "efe_wait" + chr_idx;
                efe_pos_set(app, app.btl_act_que_tbl[0], 1);
                // efe_pos holds hundredths of a world unit, hence the division by 100; the height
                // is fixed at 0.
                efe_particle_set(0, ((float) app.efe_pos[0]) / 100.0f, 0.0f, ((float) app.efe_pos[2]) / 100.0f, 0.0f, 1.0f, 1.0f, 0.0f, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), efe_name);
                app.btl_efe_obj_id[chr_idx] = GameObject.Find(efe_name);
                return;
            }
            app.non_pos_reset_flg = true;
        }

        /// <summary>
        /// Appends to have_item_list each held item number below no_max whose effect value
        /// (item_dat_tbl column 2) lies in efe_min..efe_max inclusive. scr_hensu[1237] counts the
        /// held entries stored from scr_hensu[1238]. The list is not cleared here, so
        /// have_item_list_max must be reset before building a fresh list. For held [5, 12, 30] with
        /// no_max 20, 30 is dropped, and 5 and 12 are kept only if their effect values fit the
        /// range. Too many matches throw IndexOutOfRangeException.
        /// </summary>
        private void btl_item_list_set(GameLib app, int no_max, int efe_min, int efe_max) {
            for (int wk1 = 0; wk1 < app.scr_hensu[1237]; wk1++) {
                if (app.scr_hensu[1238 + wk1] < no_max && item_dat_tbl[(int) app.scr_hensu[1238 + wk1]][2] >= efe_min && item_dat_tbl[(int) app.scr_hensu[1238 + wk1]][2] <= efe_max) {
                    short[] sArr = app.have_item_list;
                    short s = app.have_item_list_max;
                    app.have_item_list_max = (short) (s + 1);
                    sArr[s] = app.scr_hensu[1238 + wk1];
                }
            }
        }

        /// <summary>
        /// Draws the turn-order bar: a half-transparent backing, frame pieces, a percentage gauge,
        /// one icon per living character placed by its countdown, blinking markers on current
        /// targets, and the charge-end marker for a skill in preparation.
        /// </summary>
        private void que_tbl_move_draw(GameLib app) {
            int wk1, wk3, x1;
            int wk2 = app.btl_start_mov_wait * 7;
            int que_x = -screen_ofx;
            int que_y = 151 + 423 + screen_ofy;
            int que_x2 = que_x;
            int que_y2 = que_y - KEY_DIR_7;
            int msg_w = 577 + screen_ofx;
            // setColor changes req_col2, so the old value is saved and restored after the fill;
            // this keeps the fill colour from tinting later drawing.
            Color col_save = req_col2;
            setColor(0);
            fillRect_half(que_x + 6, que_y + 6 - KEY_DIR_7, msg_w - KEY_DIR_SC_UP, 89, KEY_DIR_ANA_ALL);
            req_col2 = col_save;
            draw_ptn_sub(app, 356, que_x2 + 231 - 61, que_y2, 100, 100, 0);
            draw_ptn_sub(app, 358, que_x2 + 232 + 333 - 61, que_y2, 100, 100, 0);
            // The middle piece is scaled in percent of its native width so that it stretches
            // across msg_w.
            draw_ptn_sub(app, 357, que_x2 + 10, que_y2, (msg_w - KEY_DIR_6) * 100 / KEY_DIR_6, 100, 0);
            draw_ptn_sub(app, 286, que_x + 10, que_y, (msg_w - KEY_DIR_6) * 100 / KEY_DIR_6, 100, 0);
            draw_ptn_sub(app, 285, que_x, que_y, 100, 100, 0);
            draw_ptn_sub(app, 287, que_x + 44, que_y, 100, 100, 0);
            draw_ptn_sub(app, 286, que_x + KEY_DIR_ANA_ALL3, que_y, 100, 100, 0);
            draw_ptn_sub(app, 287, que_x + msg_w - 10, que_y, 100, 100, 0);
            draw_ptn_sub(app, 356, que_x2, que_y2, 100, 100, 0);
            draw_ptn_sub(app, 358, que_x2 + msg_w - 10, que_y2, 100, 100, 0);
            draw_ptn_sub(app, 382, que_x2 + 12, que_y2 + 7, 100, 100, 0);
            // The gauge shows scr_hensu[393] over scr_hensu[762]; 30 of 120 draws the bar at 25%
            // and prints "25%". The label divides even when the gauge is skipped, so
            // scr_hensu[762] must be nonzero.
            if (app.scr_hensu[393] != 0) {
                draw_ptn_sub(app, 355, que_x2 + 231 - 55, que_y2 + 4, (app.scr_hensu[393] * 100) / app.scr_hensu[762], 100, 0);
            }
            setFont(0, KEY_DIR_4);
            __setColor(app, 16777215);
            drawString_sub(app, ((app.scr_hensu[393] * 100) / app.scr_hensu[762]) + "%", (que_x2 + 538) + (screen_ofx / 2), que_y2 + 4, 9);
            // max_cnt is a full countdown; a character holding that many units sits at the right
            // end of the track, and one at 0 sits at the left.
            int max_cnt = app.btl_act_stn_time * gameSystem.KEY_DIR_6;
            // Walks the queue from back to front, so slot 0 (the next actor) is drawn last and
            // lies on top of any overlapping icons.
            for (wk3 = app.btl_chr_max - 1; wk3 >= 0; wk3--) {
                if (app.btl_chr_hp[app.btl_act_que_tbl[wk3]] > 0) {
                    // The track length is 584+screen_ofx-10-48 pixels, which is 526 when
                    // screen_ofx is 0. With max_cnt 1000, a count of 500 lands 263 px right of
                    // que_x. Counts above max_cnt are clamped to the end of the track.
                    int que_chr_x = (((((584 + screen_ofx) - 10) - 48) * app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk3]]) / max_cnt) + que_x;
                    if (que_chr_x > (((584 + screen_ofx) - 10) - 48) + que_x) {
                        que_chr_x = (((584 + screen_ofx) - 10) - 48) + que_x;
                    }
                    // Slots below btl_ply_max are party members, drawn on the upper row from their
                    // portrait. Higher slots are enemies, drawn 30 px lower; enemy tables are
                    // indexed by slot minus btl_ply_max.
                    if (app.btl_act_que_tbl[wk3] < app.btl_ply_max) {
                        draw_ptn(app, app.scr_hensu[269 + app.btl_act_que_tbl[wk3]] + 184, que_chr_x + 5, que_y + 4);
                        // The charge overlay is skipped for slot 0, whose turn is the current one.
                        if ((app.btl_chr_flg[app.btl_act_que_tbl[wk3]] & 4) != 0 && wk3 != 0) {
                            draw_ptn(app, 192, que_chr_x + 4, que_y + 3);
                        }
                    } else {
                        int icon_wh = 36;
                        // Icon patterns numbered 417 and above are drawn at 23 instead of 36.
                        if (mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]] >= 417) {
                            icon_wh = 23;
                        }
                        // A nonzero element value picks badge 188+value-1; zero picks badge 190.
                        if (app.btl_mst_zoku[app.btl_act_que_tbl[wk3] - app.btl_ply_max] != 0) {
                            draw_ptn(app, (app.btl_mst_zoku[app.btl_act_que_tbl[wk3] - app.btl_ply_max] + 188) - 1, que_chr_x + 5, (que_y + 4) + 30);
                        } else {
                            draw_ptn(app, 190, que_chr_x + 5, (que_y + 4) + 30);
                        }
                        // Enemy numbers 269 to 274 use the following pattern (+1) while their
                        // agility is nonzero. Any other enemy, or one of those at zero agility,
                        // shows pattern 210 when bit 8 of monster_dat_tbl column KEY_DIR_7 is set,
                        // and its own icon otherwise.
                        if (app.btl_emy_no[app.btl_act_que_tbl[wk3] - app.btl_ply_max] < 269 || app.btl_emy_no[app.btl_act_que_tbl[wk3] - app.btl_ply_max] >= 275 || app.btl_chr_agl[app.btl_act_que_tbl[wk3]] == 0) {
                            if ((app.monster_dat_tbl[app.btl_act_que_tbl[wk3] - app.btl_ply_max][KEY_DIR_7] & 8) != 0) {
                                draw_ptn_sub(app, 210, que_chr_x + 5 + 10, (que_y + 4) + 30 + 2, icon_wh, icon_wh, 0);
                            } else {
                                draw_ptn_sub(app, mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]], que_chr_x + 5 + 10, (que_y + 4) + 30 + 2, icon_wh, icon_wh, 0);
                            }
                        } else {
                            draw_ptn_sub(app, mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]] + 1, que_chr_x + 5 + 10, (que_y + 4) + 30 + 2, icon_wh, icon_wh, 0);
                        }
                        if ((app.btl_chr_flg[app.btl_act_que_tbl[wk3]] & 4) != 0 && wk3 != 0) {
                            draw_ptn(app, 192, que_chr_x + 4, que_y + 3 + 30);
                        }
                    }
                }
            }
            // In phases 4, 6 and 7, characters listed in btl_tag_set_tbl are redrawn with a
            // blinking marker.
            if (app.btl_pha == 7 || app.btl_pha == 6 || app.btl_pha == 4) {
                if (app.Attack_Target != -1) {
                    // Only the first btl_chr_max - btl_chr_death queue entries are checked,
                    // because que_tbl_reset places the living characters at the front.
                    for (wk3 = (app.btl_chr_max - app.btl_chr_death) - 1; wk3 >= 0; wk3--) {
                        // Linear search of the target table; wk1 reaching 4000 means this
                        // character is not a target.
                        for (wk1 = 0; wk1 < 4000 && app.btl_act_que_tbl[wk3] != app.btl_tag_set_tbl[wk1]; wk1++) {
                        }
                        if (wk1 < 4000) {
                            int dead_x = (((((584 + screen_ofx) - 10) - 48) * app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk3]]) / max_cnt) + que_x;
                            if (dead_x > (((584 + screen_ofx) - 10) - 48) + que_x) {
                                dead_x = (((584 + screen_ofx) - 10) - 48) + que_x;
                            }
                            if (app.btl_act_que_tbl[wk3] < app.btl_ply_max) {
                                draw_ptn(app, app.scr_hensu[269 + app.btl_act_que_tbl[wk3]] + 184, dead_x + 5, que_y + 4);
                                // The marker shows during the first 6 frames of each
                                // KEY_DIR_SC_UP-frame cycle, which makes it blink.
                                if (app.sysTim % gameSystem.KEY_DIR_SC_UP < 6) {
                                    draw_ptn(app, 193, dead_x + 4, que_y + 3);
                                }
                            } else {
                                int dead_icon_wh = 36;
                                if (mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]] >= 417) {
                                    dead_icon_wh = 23;
                                }
                                if (app.btl_mst_zoku[app.btl_act_que_tbl[wk3] - app.btl_ply_max] != 0) {
                                    draw_ptn(app, (app.btl_mst_zoku[app.btl_act_que_tbl[wk3] - app.btl_ply_max] + 188) - 1, dead_x + 5, (que_y + 4) + 30);
                                } else {
                                    draw_ptn(app, 190, dead_x + 5, (que_y + 4) + 30);
                                }
                                if (app.btl_emy_no[app.btl_act_que_tbl[wk3] - app.btl_ply_max] < 269 || app.btl_emy_no[app.btl_act_que_tbl[wk3] - app.btl_ply_max] >= 275 || app.btl_chr_agl[app.btl_act_que_tbl[wk3]] == 0) {
                                    if ((app.monster_dat_tbl[app.btl_act_que_tbl[wk3] - app.btl_ply_max][KEY_DIR_7] & 8) != 0) {
                                        draw_ptn_sub(app, 210, dead_x + 5 + 10, (que_y + 4) + 30 + 2, dead_icon_wh, dead_icon_wh, 0);
                                    } else {
                                        draw_ptn_sub(app, mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]], dead_x + 5 + 10, (que_y + 4) + 30 + 2, dead_icon_wh, dead_icon_wh, 0);
                                    }
                                } else {
                                    draw_ptn_sub(app, mon_icon_tbl[app.btl_chr_img_no[app.btl_act_que_tbl[wk3]]] + 1, dead_x + 5 + 10, (que_y + 4) + 30 + 2, dead_icon_wh, dead_icon_wh, 0);
                                }
                                if (app.sysTim % gameSystem.KEY_DIR_SC_UP < 6) {
                                    draw_ptn(app, 193, dead_x + 4, que_y + 3 + 30);
                                }
                            }
                        }
                    }
                }
                // Applies to a party member at the queue head who is charging a skill, outside
                // phase 4. A blinking marker shows where on the track the charge will end.
                if (app.btl_act_que_tbl[0] < app.btl_ply_max && (app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] & 4) != 0 && app.btl_pha != 4) {
                    // Effective agility is base plus secondary, plus base scaled by the two
                    // percent bonuses. Flag bit 29 then adds 60%, or bit 27 doubles it (bit 29
                    // takes precedence), and the sign bit of btl_chr_flg2 doubles it again. For
                    // example, 50+10+50*20/100 = 70, which becomes 112 with bit 29. The same
                    // formula is the per-tick step in que_tbl_move_chk.
                    int acc_agl = (app.btl_chr_agl[app.btl_act_que_tbl[0]] + app.btl_chr_agl2[app.btl_act_que_tbl[0]]) + ((app.btl_chr_agl[app.btl_act_que_tbl[0]] * (app.btl_chr_add_agl[app.btl_act_que_tbl[0]] + app.btl_chr_add_agl2[app.btl_act_que_tbl[0]])) / 100);
                    if ((536870912 & app.btl_chr_flg[(int) app.btl_act_que_tbl[0]]) != 0) {
                        acc_agl += (acc_agl * 6) / 10;
                    } else if ((app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] & 134217728) != 0) {
                        acc_agl += acc_agl;
                    }
                    if ((app.btl_chr_flg2[(int) app.btl_act_que_tbl[0]] & int.MinValue) != 0) {
                        acc_agl += acc_agl;
                    }
                    // Skill numbers from 233 up, and actors with flag bit 21, have no charge
                    // length.
                    if (app.skillIdxSta >= 233 || (app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] & 2097152) != 0) {
                        x1 = 0;
                    } else {
                        // The charge length is converted to countdown units: a column-4 value of
                        // 15 with max_cnt 1000 gives (15-10)*1000/10 = 500. One tick of agility is
                        // then subtracted and the result is floored at 0.
                        x1 = (skill_data_tbl[app.skillIdxSta][4] - 10) * (app.btl_act_stn_time * gameSystem.KEY_DIR_6) / 10;
                    }
                    x1 -= acc_agl;
                    if (x1 < 0) {
                        x1 = 0;
                    }
                    // Converted to pixels like the icons and kept 12 px short of the track end;
                    // 400 units of 1000 on a 526 px track gives 210 px.
                    int skl_chr_x = ((((584 + screen_ofx) - 10) - 48) * x1) / max_cnt;
                    if (skl_chr_x > (((584 + screen_ofx) - 10) - 48) - 12) {
                        skl_chr_x = (((584 + screen_ofx) - 10) - 48) - 12;
                    }
                    if (app.sysTim % gameSystem.KEY_DIR_SC_UP < 6) {
                        draw_ptn(app, 199, que_x + skl_chr_x, que_y - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Advances the countdowns unless a character is already waiting to act or kakure_end_flg
        /// is set. In manual battle it makes one pass per call; in auto battle it repeats passes
        /// until someone is ready. After 201 fruitless passes act_chr_flg is forced on, which ends
        /// the loop when no countdown can fall, for instance when every living character has zero
        /// agility or flag bit 24.
        /// </summary>
        private void que_tbl_move_chk(GameLib app) {
            int wk1;
            if (!app.act_chr_flg && !app.kakure_end_flg) {
                int fail_cnt = 0;
                bool a_t_f = false;
                while (true) {
                    // A character already at zero acts before any time passes.
                    a_t_f = act_que_time_cnt_zero_chk(app);
                    if (!a_t_f) {
                        for (wk1 = 0; wk1 < app.btl_chr_max; wk1++) {
                            // Characters with flag bit 24 keep their countdown frozen.
                            if (app.btl_chr_hp[wk1] > 0 && (app.btl_chr_flg[wk1] & 16777216) == 0) {
                                int wk2 = (app.btl_chr_agl[wk1] + app.btl_chr_agl2[wk1]) + ((app.btl_chr_agl[wk1] * (app.btl_chr_add_agl[wk1] + app.btl_chr_add_agl2[wk1])) / 100);
                                if ((536870912 & app.btl_chr_flg[wk1]) != 0) {
                                    wk2 += (wk2 * 6) / 10;
                                } else if ((app.btl_chr_flg[wk1] & 134217728) != 0) {
                                    wk2 += wk2;
                                }
                                // With leader effect 8 active, enemy slots gain an extra KEY_DIR_1
                                // percent.
                                if (app.leader_kouka == 8 && wk1 >= app.btl_ply_max) {
                                    wk2 += (wk2 * gameSystem.KEY_DIR_1) / 100;
                                }
                                if ((app.btl_chr_flg2[wk1] & int.MinValue) != 0) {
                                    wk2 += wk2;
                                }
                                // Countdowns floor at zero: a count of 100 minus an agility of 224
                                // leaves 0, not -124.
                                int i = app.btl_act_que_time_cnt[wk1] - wk2;
                                app.btl_act_que_time_cnt[wk1] = i;
                                if (i <= 0) {
                                    app.btl_act_que_time_cnt[wk1] = 0;
                                }
                            }
                        }
                        // The result is not kept, but this call sets act_chr_flg, which the exit
                        // test below reads.
                        act_que_time_cnt_zero_chk(app);
                    }
                    // Re-sorts after the decrement so slot 0 holds the smallest countdown.
                    que_tbl_reset(app);
                    if (app.act_chr_flg || a_t_f || !app.btl_auto_flg) {
                        return;
                    }
                    fail_cnt++;
                    if (fail_cnt > 200) {
                        app.act_chr_flg = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Scans slots in index order and stops at the first living one whose countdown is at or
        /// below zero. It pins that count to 0, re-sorts the queue, raises act_chr_flg and returns
        /// true. With no such character it changes nothing and returns false.
        /// </summary>
        private bool act_que_time_cnt_zero_chk(GameLib app) {
            bool f;
            int wk1;
            
            for (wk1 = 0; wk1 < app.btl_chr_max; wk1++) {
                if (app.btl_chr_hp[wk1] > 0 && app.btl_act_que_time_cnt[wk1] <= 0) {
                    app.btl_act_que_time_cnt[wk1] = 0;
                    que_tbl_reset(app);
                    app.act_chr_flg = true;
                    return true;
                }
            }
            f = false;
            return f;
        }

        /// <summary>
        /// Rebuilds btl_act_que_tbl by insertion sort, listing the living slots by ascending
        /// countdown. The queue is left as it is while a tutorial runs with a scripted wait index
        /// set. Ties keep the lower slot first because an equal count stops the shift: counts
        /// slot0=30, slot1=10, slot2=30 give [1, 0, 2]. Only the living count of entries is
        /// written; later entries keep their earlier values.
        /// </summary>
        private void que_tbl_reset(GameLib app) {
            if (app.scr_btl_wait_idx != -1 && app.btl_tut_flg != 0) {
            } else {
                int set_cnt = 1;
                // -1 marks an empty head until the first living slot is found, and it stays -1 if
                // nobody lives.
                app.btl_act_que_tbl[0] = -1;
                for (int wk1 = 0; wk1 < app.btl_chr_max; wk1++) {
                    if (app.btl_chr_hp[wk1] > 0) {
                        if (app.btl_act_que_tbl[0] == -1) {
                            app.btl_act_que_tbl[0] = (short) wk1;
                        } else {
                            int wk2 = set_cnt - 1;
                            while (wk2 >= 0) {
                                if (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk2]] == app.btl_act_que_time_cnt[wk1]) {
                                    break;
                                } else if (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk2]] > app.btl_act_que_time_cnt[wk1]) {
                                    app.btl_act_que_tbl[wk2 + 1] = app.btl_act_que_tbl[wk2];
                                    wk2--;
                                } else {
                                    break;
                                }
                            }
                            app.btl_act_que_tbl[wk2 + 1] = (short) wk1;
                            set_cnt++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Staggers starting countdowns so that members of one side sit a fixed pixel step apart on
        /// the track. Modes 0 and 1 shrink the existing counts of the party or of the enemies. Mode
        /// 2 gives the party fresh counts rising from zero and shrinks the enemies; mode 3 mirrors
        /// it. It walks btl_act_que_tbl in order, so it relies on the queue listing every slot.
        /// </summary>
        private void act_time_ini(GameLib app, int mode) {
            int ofs_time = app.btl_ply_max;
            if (app.btl_ply_max < app.btl_emy_max) {
                ofs_time = app.btl_emy_max;
            }
            // ofs_time starts at the larger team size minus one and falls by one per member
            // handled.
            ofs_time--;
            if (mode == 0) {
                for (int wk1 = 0; wk1 < app.btl_chr_max; wk1++) {
                    if (app.btl_act_que_tbl[wk1] < app.btl_ply_max) {
                        // Scales the count by (L - KEY_DIR_SC_DN*ofs_time)/L, taken as a truncated
                        // integer percent, where L is the track length. A full-length count thus
                        // moves KEY_DIR_SC_DN*ofs_time pixels to the left, closer to acting. The
                        // first party member in queue order gets the largest cut, and ofs_time 0
                        // leaves a count unchanged.
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk1]] = (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk1]] * ((((((584 + screen_ofx) - 10) - 48) - (gameSystem.KEY_DIR_SC_DN * ofs_time)) * 100) / (((584 + screen_ofx) - 10) - 48))) / 100;
                        ofs_time--;
                    }
                }
            } else if (mode == 1) {
                for (int wk2 = 0; wk2 < app.btl_chr_max; wk2++) {
                    if (app.btl_act_que_tbl[wk2] >= app.btl_ply_max) {
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk2]] = (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk2]] * ((((((584 + screen_ofx) - 10) - 48) - (gameSystem.KEY_DIR_SC_DN * ofs_time)) * 100) / (((584 + screen_ofx) - 10) - 48))) / 100;
                        ofs_time--;
                    }
                }
            } else if (mode == 2) {
                int ofs = 0;
                for (int wk3 = 0; wk3 < app.btl_chr_max; wk3++) {
                    if (app.btl_act_que_tbl[wk3] < app.btl_ply_max) {
                        // Sets an absolute count equal to KEY_DIR_SC_DN*ofs pixels of track in
                        // countdown units. The first party member in queue order therefore starts
                        // at 0 and acts at once, and each following member sits one step further
                        // right.
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk3]] = (((app.btl_act_stn_time * gameSystem.KEY_DIR_6) * (gameSystem.KEY_DIR_SC_DN * ofs)) / (((584 + screen_ofx) - 10) - 48));
                        ofs++;
                    }
                }
                // Enemies are then shrunk as in mode 1, counting down from their own team size
                // minus one.
                ofs_time = app.btl_emy_max - 1;
                for (int wk32 = 0; wk32 < app.btl_chr_max; wk32++) {
                    if (app.btl_act_que_tbl[wk32] >= app.btl_ply_max) {
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk32]] = (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk32]] * ((((((584 + screen_ofx) - 10) - 48) - (gameSystem.KEY_DIR_SC_DN * ofs_time)) * 100) / (((584 + screen_ofx) - 10) - 48))) / 100;
                        ofs_time--;
                    }
                }
            } else if (mode == 3) {
                int ofs2 = 0;
                for (int wk33 = 0; wk33 < app.btl_chr_max; wk33++) {
                    if (app.btl_act_que_tbl[wk33] >= app.btl_ply_max) {
                        // Mirrors mode 2: enemies get absolute counts from 0 and the party is
                        // shrunk.
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk33]] = (((app.btl_act_stn_time * gameSystem.KEY_DIR_6) * (gameSystem.KEY_DIR_SC_DN * ofs2)) / (((584 + screen_ofx) - 10) - 48));
                        ofs2++;
                    }
                }
                ofs_time = app.btl_ply_max - 1;
                for (int wk34 = 0; wk34 < app.btl_chr_max; wk34++) {
                    if (app.btl_act_que_tbl[wk34] < app.btl_ply_max) {
                        app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk34]] = (app.btl_act_que_time_cnt[app.btl_act_que_tbl[wk34]] * ((((((584 + screen_ofx) - 10) - 48) - (gameSystem.KEY_DIR_SC_DN * ofs_time)) * 100) / (((584 + screen_ofx) - 10) - 48))) / 100;
                        ofs_time--;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares an item command for the queue head. It consumes one of the item and, for mode
        /// 0, sets the skill to run; otherwise it computes the heal amount. It then picks targets,
        /// queues effects and damage popups, logs the item name and adds to the actor's gauges.
        /// </summary>
        private void btl_item_use_dat_set(GameLib app, int i_idx, int mode, int tag) {
            int skl_idx, skill_set_num, x1;
            app.btl_com_dat = 3;
            app.btl_effect = 14;
            app.btl_pha = 4;
            // The use counter saturates at 4.
            app.btl_item_use_cnt++;
            if (app.btl_item_use_cnt > 4) {
                app.btl_item_use_cnt = 4;
            }
            sbyte[] sArr = app.scr_flg;
            int i = 660 + app.have_item_list[i_idx];
            // scr_flg[660 + item number] holds the held count of that item.
            sArr[i] = (sbyte) (sArr[i] - 1);
            // Flag bit 28 is set on the actor for item use.
            app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] |= 268435456;
            app.moji_time = gameSystem.KEY_DIR_6;
            if (mode == 0) {
                // Mode 0 restores the actor's full opacity and stored colour, and takes the skill
                // to run from column 4 of the item's effect row.
                app.btl_chr_alpha[(int) app.btl_act_que_tbl[0]] = 100;
                g3d_col_set_chr(app, app.btl_act_que_tbl[0], app.btl_chr_col[(int) app.btl_act_que_tbl[0], 0], app.btl_chr_col[(int) app.btl_act_que_tbl[0], 1], app.btl_chr_col[(int) app.btl_act_que_tbl[0], 2], 1.0f, 0);
                skl_idx = item_effect_no_tbl[(int) app.have_item_list[i_idx]][4];
                app.skillIdxSta = skl_idx;
            } else {
                app.btl_damage_point = -1;
                // Column 2 of the effect row is a bit set: bits 0 and 1 together read the
                // HP-and-MP table, bit 0 alone the HP table, bit 1 alone the MP table, and bit 29
                // the skill gauge table. Each table is indexed by the effect value minus that
                // category's first number (14, 1, 9, 66), so an HP item with effect value 3 reads
                // item_heal_hp_add_tbl[2]. With no bit set, the amount stays -1.
                if ((item_effect_no_tbl[(int) app.have_item_list[i_idx]][2] & 1) != 0) {
                    if ((item_effect_no_tbl[(int) app.have_item_list[i_idx]][2] & 2) != 0) {
                        app.btl_damage_point = item_heal_hmp_add_tbl[1][item_dat_tbl[(int) app.have_item_list[i_idx]][2] - 14];
                    } else {
                        app.btl_damage_point = item_heal_hp_add_tbl[item_dat_tbl[(int) app.have_item_list[i_idx]][2] - 1];
                    }
                } else if ((item_effect_no_tbl[(int) app.have_item_list[i_idx]][2] & 2) != 0) {
                    app.btl_damage_point = item_heal_mp_add_tbl[item_dat_tbl[(int) app.have_item_list[i_idx]][2] - 9];
                } else if ((item_effect_no_tbl[(int) app.have_item_list[i_idx]][2] & 536870912) != 0) {
                    app.btl_damage_point = item_skill_gage_add_tbl[item_dat_tbl[(int) app.have_item_list[i_idx]][2] - 66];
                }
            }
            btl_target_reset(app);
            // Column 1 of the effect row selects the target rule; the first chosen target becomes
            // Attack_Target.
            skl_target_set(app, tag, item_effect_no_tbl[(int) app.have_item_list[i_idx]][1]);
            tag_req_wait_set(app, tag);
            app.Attack_Target = (sbyte) ((int) app.btl_tag_set_tbl[0]);
            
            // Visual effects run only outside auto battle and with sys_save[KEY_DIR_8] equal to 1.
            if (!app.btl_auto_flg && app.sys_save[gameSystem.KEY_DIR_8] == 1) {
                app.btl_acm_mov_wait = gameSystem.KEY_DIR_18;
            }
            // skillIdxSta is the value set in mode 0, or otherwise the one left from earlier.
            // Skill types 1 and 2 hit the primary target skl_atk_num_get times.
            if (skill_data_tbl[app.skillIdxSta][2] == 2 || skill_data_tbl[app.skillIdxSta][2] == 1) {
                skill_set_num = skl_atk_num_get(app, app.skillIdxSta, app.btl_chr_hp_write[(int) app.btl_act_que_tbl[0]], app.btl_chr_sp_write[(int) app.btl_act_que_tbl[0]], 0, app.btl_act_que_tbl[0]);
                efe_pos_set(app, app.Attack_Target, 0);
                for (int i3 = 0; i3 < skill_set_num; i3++) {
                    if (!app.btl_auto_flg && app.sys_save[gameSystem.KEY_DIR_8] == 1) {
                        // Each hit's effect starts 5 frames after the previous one's, beginning at
                        // KEY_DIR_20.
                        app.battle_efe_idx = (short) effect_request(item_effect_no_tbl[(int) app.have_item_list[i_idx]][0], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i3] + 1, ((i3 * 5) + gameSystem.KEY_DIR_20) + 0, btl_efe_size_get(app, app.btl_tag_set_tbl[i3]), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, app.Attack_Target));
                    }
                    app.btl_damage_point = 1;
                    // The popup request receives -1 and its return value replaces
                    // btl_damage_point. Popups are timed from KEY_DIR_21 with the same 5-frame
                    // spacing.
                    app.btl_damage_point = dam_draw_req_sub(app, app.Attack_Target, app.btl_damage_point * -1, ((i3 * 5) + gameSystem.KEY_DIR_21) + 0, gameSystem.KEY_DIR_12);
                    if (!app.btl_auto_flg && app.sys_save[gameSystem.KEY_DIR_8] == 1) {
                        app.skl_effect_on = true;
                        app.ambient_light_chg_tim = 10;
                    }
                    // Popup positions cycle through 0..6.
                    app.dam_draw_position++;
                    if (app.dam_draw_position >= 7) {
                        app.dam_draw_position = 0;
                    }
                }
            } else if (app.sys_save[gameSystem.KEY_DIR_8] == 1 && !app.btl_auto_flg) {
                // Other skill types play one effect per target entry that isn't -1, each delayed
                // by that target's request wait from tag_req_wait_set.
                for (int wk1 = 0; wk1 < app.tag_set_idx_max; wk1++) {
                    if (app.btl_tag_set_tbl[wk1] != -1) {
                        // efe_pos is cleared before efe_pos_set fills it for this target.
                        app.efe_pos[0] = 0;
                        app.efe_pos[1] = 0;
                        app.efe_pos[2] = 0;
                        efe_pos_set(app, app.btl_tag_set_tbl[wk1], 0);
                        x1 = effect_request(item_effect_no_tbl[(int) app.have_item_list[i_idx]][0], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[wk1] + 1, app.btl_req_wait_time[app.btl_tag_set_tbl[wk1]] + gameSystem.KEY_DIR_20, btl_efe_size_get(app, app.btl_tag_set_tbl[wk1]), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, app.btl_tag_set_tbl[wk1]));
                        // -1 means no effect was started; otherwise the last started effect's
                        // index is kept.
                        if (x1 != -1) {
                            app.battle_efe_idx = (short) x1;
                        }
                        app.skl_effect_on = true;
                        app.ambient_light_chg_tim = 10;
                    }
                }
                app.not_flip_cnt = 3;
            }
            // japan selects the Japanese or the English name table for the battle log.
            if (japan) {
                btl_msg_log_set(app, item_nam_tbl[(int) app.have_item_list[i_idx]], "", -1);
            } else {
                btl_msg_log_set(app, e_item_nam_tbl[(int) app.have_item_list[i_idx]], "", -1);
            }
            bpw_gauge_add(app, app.btl_act_que_tbl[0], gameSystem.KEY_DIR_11);
            chr_bskill_gauge_add(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]], gameSystem.KEY_DIR_11);
        }

        /// <summary>
        /// Returns the chant effect number for a party slot, 122 plus its character index; enemy
        /// slots get -1.
        /// </summary>
        private int get_eishou_efe(GameLib app, int chr_idx) {
            int eishou_efe_no = -1;
            if (chr_idx < app.btl_ply_max) {
                eishou_efe_no = 122 + app.scr_hensu[269 + chr_idx];
            }
            return eishou_efe_no;
        }
}
