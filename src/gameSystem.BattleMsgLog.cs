/*
 * Handles per-character battle bookkeeping on the shared GameLib state: temporary stat changes
 * with clamping and duration counters, random ailments, a two-line timed message log, re-placing a
 * character in the action queue, and choosing and highlighting a default target. Stat changes go
 * through para_chg_dat_set, which clamps the change, sets status flags, starts counters through
 * stat_counter_set and requests a value display. The log is written by btl_msg_log_set or
 * btl_msg_log_set2, ticked down by btl_msg_log_ctrl and drawn by btl_msg_log_draw. For targeting,
 * fast_tag_set_sub fills selUse and area_check, then tag_sel_draw recolours characters by phase
 * and draws a cursor over each entry of btl_tag_set_tbl.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Returns 1 when character idx is alive and has at least one entry among the first
	/// dam_req_idx_max rows of req_dam_tbl with column 3 not -1, column 4 zero and a negative
	/// req_dam_tbl_num; otherwise returns 0, and always 0 for HP of 0 or below. The mode argument
	/// does not affect the result.
	/// </summary>
	int dam_draw_now_chk(gameSystem.GameLib app, int idx, int mode) {
		int i;
		int count = 0;

		if(app.btl_chr_hp[idx] <= 0) return 0;
		for(i = 0; i < app.dam_req_idx_max ; ++i){
			if(app.req_dam_tbl[i][0] == idx){
				if(app.req_dam_tbl[i][3] != -1 && app.req_dam_tbl[i][4] == 0 && app.req_dam_tbl_num[i] < 0){
					count = 1;
					break;
				}
			}
		}

		return (count);
	}

	/// <summary>
	/// For enemies (idx at or above btl_ply_max) and counter slots 0 to 6, every nonzero time is
	/// overridden and zero times stay zero: 4 when skill row column 8 is 101 and column
	/// KEY_DIR_SC_UP is 200, else 2 when btl_esc_flg is false, else 3 when bit 0x400000 of
	/// btl_chr_flg2 is set. Example: an enemy given (5, 5) with btl_esc_flg false stores 2 and 2.
	/// </summary>
	void stat_counter_set(gameSystem.GameLib app, int idx, int cnt_idx, int chk_start_time, int chk_end_time) {
		if(idx >= app.btl_ply_max && cnt_idx <= 6) {
			if(skill_data_tbl[app.skillIdxSta][8] == 101 && skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_UP] == 200) {
				if(chk_start_time != 0) chk_start_time = 4;
				if(chk_end_time != 0) chk_end_time = 4;
			}
			else if(!app.btl_esc_flg) {
				if(chk_start_time != 0) chk_start_time = 2;
				if(chk_end_time != 0) chk_end_time = 2;
			}
			else if((app.btl_chr_flg2[idx] & 0x400000) != 0) {
				if(chk_start_time != 0) chk_start_time = 3;
				if(chk_end_time != 0) chk_end_time = 3;
			}
		}
		// The count restarts from zero on every call, so applying the same slot again starts its
		// timing over.
		app.btl_chr_stat_counter[idx][cnt_idx] = 0;
		app.btl_stat_chk_start_cnt[idx][cnt_idx] = (sbyte)chk_start_time;
		app.btl_stat_chk_max_cnt[idx][cnt_idx] = (sbyte)chk_end_time;
	}

	/// <summary>
	/// Changes one temporary stat bonus of character idx by chg_num. Modes 0 to 3 raise agl, str,
	/// def and mnd with max as a ceiling; modes 4 to 7 lower the same stats with max as a floor.
	/// attack_hit_flg ends true only if a change was applied, and a display is then requested
	/// through dam_draw_req.
	/// </summary>
	void para_chg_dat_set(
		gameSystem.GameLib app,
		int idx,
		int chg_num,
		int wait,
		int mode,
		int s_tim,
		int e_tim,
		int d_flg,
		int max,
		int miss_flg
	) {
		// flg is cleared, blocking every mode, when soubi_kouka_chk reports effect KEY_DIR_ALL, or
		// effect 60 for a negative chg_num, or in mode 4 when bit 27 or 29 of btl_chr_flg is set.
		int flg = 1;

		// Cleared first so callers can read attack_hit_flg afterwards to tell whether the change
		// landed.
		app.attack_hit_flg = false;
		if(soubi_kouka_chk(app, idx, KEY_DIR_ALL) != 0)
			flg = 0;
		else if(soubi_kouka_chk(app, idx, 60) != 0 && chg_num < 0)
			flg = 0;
		else if(mode == 4 && (app.btl_chr_flg[idx] & ((1 << 27)+(1 << 29))) != 0)
			flg = 0;

		// A btl_chr_def of -1 blocks the change the same way as flg; both blocked paths can only
		// request the miss display.
		if(app.btl_chr_def[idx] != -1 && flg != 0) {
			switch(mode) {
				case 0:
					// Ceiling clamp: chg_num is cut so the bonus ends at max. Example: bonus 3,
					// chg_num 4, max 5 gives 4 - (3 + 4 - 5) = 2, so the bonus becomes 5; a bonus
					// already at max leaves chg_num at 0 or less and nothing is applied.
					if(app.btl_chr_add_agl[idx] + chg_num > max)
						chg_num -= app.btl_chr_add_agl[idx] + chg_num - max;
					if(chg_num > 0) {
						app.btl_chr_add_agl[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						// The sign of the new total decides which of the stat's two flag numbers
						// gets 0 and which gets 1; a total of zero passes 1 for both.
						if(app.btl_chr_add_agl[idx] > 0) {
							btl_stat_flg_set(app, idx, 1	, 0);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 1);
						}
						else if(app.btl_chr_add_agl[idx] < 0) {
							btl_stat_flg_set(app, idx, 1	, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 1	, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 1);
						}
						// Counter slots are fixed per stat: 10 for agl, 8 for str, 9 for def and
						// 11 for mnd, in both raising and lowering modes.
						stat_counter_set(app, idx, 10, s_tim, e_tim);
					}
					break;
				case 1:
					if(app.btl_chr_add_str[idx] + chg_num > max)
						chg_num -= app.btl_chr_add_str[idx] + chg_num - max;
					if(chg_num > 0) {
						app.btl_chr_add_str[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_str[idx] > 0) {
							btl_stat_flg_set(app, idx, 2, 0);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 1);
						}
						else if(app.btl_chr_add_str[idx] < 0) {
							btl_stat_flg_set(app, idx, 2, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 2, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 1);
						}
						stat_counter_set(app, idx, 8, s_tim, e_tim);
					}
					break;
				case 2:
					if(app.btl_chr_add_def[idx] + chg_num > max)
						chg_num -= app.btl_chr_add_def[idx] + chg_num - max;
					if(chg_num > 0) {
						app.btl_chr_add_def[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_def[idx] > 0) {
							btl_stat_flg_set(app, idx, 4, 0);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 1);
						}
						else if(app.btl_chr_add_def[idx] < 0) {
							btl_stat_flg_set(app, idx, 4, 1);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 4, 1);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 1);
						}
						stat_counter_set(app, idx, 9, s_tim, e_tim);
					}
					break;
				case 3:
					if(app.btl_chr_add_mnd[idx] + chg_num > max)
						chg_num -= app.btl_chr_add_mnd[idx] + chg_num - max;
					if(chg_num > 0) {
						app.btl_chr_add_mnd[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_mnd[idx] > 0) {
							btl_stat_flg_set(app, idx, 8, 0);
							btl_stat_flg_set(app, idx, 128, 1);
						}
						else if(app.btl_chr_add_mnd[idx] < 0) {
							btl_stat_flg_set(app, idx, 8, 1);
							btl_stat_flg_set(app, idx, 128, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 8, 1);
							btl_stat_flg_set(app, idx, 128, 1);
						}
						stat_counter_set(app, idx, 11, s_tim, e_tim);
					}
					// mdef always mirrors the mnd bonus, copied even when no change was applied.
					app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
					break;
				case 4:
					// Floor clamp: chg_num is cut so the bonus ends at max. Example: bonus -1,
					// chg_num -4, max -3 gives -4 - (-1 - 4 + 3) = -2, so the bonus becomes -3; a
					// positive chg_num never passes the chg_num < 0 test.
					if(app.btl_chr_add_agl[idx] + chg_num < max) 
						chg_num -= app.btl_chr_add_agl[idx] + chg_num - max;
					if(chg_num < 0) {
						app.btl_chr_add_agl[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_agl[idx] > 0) {
							btl_stat_flg_set(app, idx, 1	, 0);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 1);
						}
						else if(app.btl_chr_add_agl[idx] < 0) {
							btl_stat_flg_set(app, idx, 1	, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 1	, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_2, 1);
						}
						stat_counter_set(app, idx, 10, s_tim, e_tim);

						// Lowering modes shorten both times to a third plus one after
						// stat_counter_set when btl_esc_flg is false. Example: a stored 5 becomes
						// 5 / 3 + 1 = 2, and the enemy value 2 becomes 1.
						if(!app.btl_esc_flg) {
							app.btl_stat_chk_start_cnt[idx][10] = (sbyte)(app.btl_stat_chk_start_cnt[idx][10] / 3 + 1);
							app.btl_stat_chk_max_cnt[idx][10] = (sbyte)(app.btl_stat_chk_max_cnt[idx][10] / 3 + 1);
						}
					}
					break;
				case 5:
					if(app.btl_chr_add_str[idx] + chg_num < max)
						chg_num -= app.btl_chr_add_str[idx] + chg_num - max;
					if(chg_num < 0) {
						app.btl_chr_add_str[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_str[idx] > 0) {
							btl_stat_flg_set(app, idx, 2, 0);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 1);
						}
						else if(app.btl_chr_add_str[idx] < 0) {
							btl_stat_flg_set(app, idx, 2, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 2, 1);
							btl_stat_flg_set(app, idx, KEY_DIR_18, 1);
						}
						stat_counter_set(app, idx, 8, s_tim, e_tim);

						if(!app.btl_esc_flg) {
							app.btl_stat_chk_start_cnt[idx][8] = (sbyte)(app.btl_stat_chk_start_cnt[idx][8] / 3 + 1);
							app.btl_stat_chk_max_cnt[idx][8] = (sbyte)(app.btl_stat_chk_max_cnt[idx][8] / 3 + 1);
						}
					}
					break;
				case 6:
					if(app.btl_chr_add_def[idx] + chg_num < max)
						chg_num -= app.btl_chr_add_def[idx] + chg_num - max;
					if(chg_num < 0) {
						app.btl_chr_add_def[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_def[idx] > 0) {
							btl_stat_flg_set(app, idx, 4, 0);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 1);
						}
						else if(app.btl_chr_add_def[idx] < 0) {
							btl_stat_flg_set(app, idx, 4, 1);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 4, 1);
							btl_stat_flg_set(app, idx, USER_KEY_BUTTON_MAX, 1);
						}
						stat_counter_set(app, idx, 9, s_tim, e_tim);

						if(!app.btl_esc_flg) {
							app.btl_stat_chk_start_cnt[idx][9] = (sbyte)(app.btl_stat_chk_start_cnt[idx][9] / 3 + 1);
							app.btl_stat_chk_max_cnt[idx][9] = (sbyte)(app.btl_stat_chk_max_cnt[idx][9] / 3 + 1);
						}
					}
					break;
				case 7:
					if(app.btl_chr_add_mnd[idx] + chg_num < max) 
						chg_num -= app.btl_chr_add_mnd[idx] + chg_num - max;
					if(chg_num < 0) {
						app.btl_chr_add_mnd[idx] += (short)chg_num;
						app.attack_hit_flg = true;
						if(app.btl_chr_add_mnd[idx] > 0) {
							btl_stat_flg_set(app, idx, 8, 0);
							btl_stat_flg_set(app, idx, 128, 1);
						}
						else if(app.btl_chr_add_mnd[idx] < 0) {
							btl_stat_flg_set(app, idx, 8, 1);
							btl_stat_flg_set(app, idx, 128, 0);
						}
						else {
							btl_stat_flg_set(app, idx, 8, 1);
							btl_stat_flg_set(app, idx, 128, 1);
						}
						stat_counter_set(app, idx, 11, s_tim, e_tim);

						if(!app.btl_esc_flg) {
							app.btl_stat_chk_start_cnt[idx][11] = (sbyte)(app.btl_stat_chk_start_cnt[idx][11] / 3 + 1);
							app.btl_stat_chk_max_cnt[idx][11] = (sbyte)(app.btl_stat_chk_max_cnt[idx][11] / 3 + 1);
						}
					}
					app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
					break;
			}
			// Without a change, a zero-value display with flag 0 is requested only for lowering
			// modes with miss_flg set; a landed change uses d_flg instead.
			if(app.attack_hit_flg == false) {
				if(miss_flg != 0) {
					if(mode >= 4)
						dam_draw_req(app, idx, 0, 0, 10, wait);
				}
			}
			else {
				dam_draw_req(app, idx, 0, d_flg, 10, wait);
				// Enemy icon timers are indexed from zero, so btl_ply_max is subtracted from idx.
				if(idx >= app.btl_ply_max)
					app.stat_icon_draw_time[idx - app.btl_ply_max] = KEY_DIR_ANA_ALL;
			}
		}
		else {
			if(miss_flg != 0) {
				if(mode >= 4)
					dam_draw_req(app, idx, 0, 0, 10, wait);
			}
		}
	}

	/// <summary>
	/// Returns 1 if idx appears among the first tag_set_idx_max entries of btl_tag_set_tbl, else 0.
	/// </summary>
	int target_set_chk(gameSystem.GameLib app, int idx)
	{
		int i;
		int ret = 0;

		for(i = 0; i < app.tag_set_idx_max ; ++i) {
			if(app.btl_tag_set_tbl[i] == idx) {
				ret = 1;
				break;
			}
		}
		return (ret);
	}

	/// <summary>
	/// Returns x unchanged whatever idx is; tag_area_draw passes positions through this and
	/// pos_y_get.
	/// </summary>
	int pos_x_get(gameSystem.GameLib app, int idx, int x) {
		return (x);
	}

	int pos_y_get(gameSystem.GameLib app, int idx, int y) {
		return (y);
	}

	/// <summary>
	/// Re-places idx in btl_act_que_tbl by insertion after btl_que_chr_del removes it. From the
	/// last live slot (btl_chr_max - btl_chr_death - 1) toward the front, entries shift one place
	/// back until the preceding entry's btl_act_que_time_cnt is at least idx's, or the slot reaches
	/// ch, its position before removal. Entries ahead of it thus keep equal or larger counts, and
	/// it never lands ahead of ch.
	/// </summary>
	void btl_que_chr_sort(gameSystem.GameLib app, int idx) {
		int i;
		int ch;

		// Only negative HP returns early; a character at exactly 0 HP is still re-placed.
		if(app.btl_chr_hp[idx] < 0) return;
		ch = que_tbl_pos_get(app, idx);
		btl_que_chr_del(app, idx);
		for(i = app.btl_chr_max - app.btl_chr_death - 1; i >= 0 ; --i) {
			if(i == 0 || app.btl_act_que_time_cnt[idx] <= app.btl_act_que_time_cnt[app.btl_act_que_tbl[i - 1]] || i == ch) {
				app.btl_act_que_tbl[i] = (short)idx;
				break;
			}
			else
				app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i - 1];
		}
	}

	/// <summary>
	/// Inflicts random ailments on idx. The pool is 6 outcomes by default, 3 for mode 1, 4 for mode
	/// 2, and 7 with two draws for mode 3. Each outcome calls btl_status_set at chance 100; only
	/// when that sets attack_hit_flg does it start a 5/5 counter, set extra flag bits for some
	/// outcomes and request an effect at the position efe_pos_set prepared.
	/// </summary>
	void rand_ijyou_set(gameSystem.GameLib app, int idx, int mode, int wait) {
		bool[] rnd_tbl = new bool[7];
		int n, n2;
		int i;
		int max;
		int j, maxj;

		for(i = 0; i < rnd_tbl.Length; ++i)
			rnd_tbl[i] = false;
		max = 6;
		maxj = 1;
		if(mode == 1) max = 3;
		else if(mode == 2) max = 4;
		else if(mode == 3) {
			max = 7;
			maxj = 2;
		}
		n = 0;
		n2 = idx;
		efe_pos_set(app, idx, 0);
		for(j = 0; j < maxj; j++) {
			do {
				// rnd_tbl marks outcomes already drawn, so the two mode 3 draws always differ;
				// with at most 2 draws from at least 3 outcomes the redraw loop always ends.
				n = srnd(app) % max;
			} while(rnd_tbl[n] != false);
			app.attack_hit_flg = false;
			if(n == 0) {
				btl_status_set(app, n2, KEY_DIR_1, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 5, 5, 5);
					app.btl_chr_flg[n2] |= (1 << 16);
					effect_request(295, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 1) {
				btl_status_set(app, n2, 10, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 2, 5, 5);
					effect_request(278, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 2) {
				btl_status_set(app, n2, 11, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 4, 5, 5);
					app.btl_chr_flg[n2] |= (1 << 18);
					effect_request(293, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 3) {
				btl_status_set(app, n2, 9, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 1, 5, 5);
					effect_request(277, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 4) {
				btl_status_set(app, n2, KEY_DIR_SC_UP, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 6, 5, 5);
					effect_request(300, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 5) {
				// Outcome 5 clears bits 8 and 16 of btl_chr_stat before setting its status.
				app.btl_chr_stat[n2] &= ~((1 << 8) | (1 << 16));
				btl_status_set(app, n2, 8, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, 3, 5, 5);
					effect_request(296, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			else if(n == 6) {
				btl_status_set(app, n2, KEY_DIR_SC_DN, 100);
				if(app.attack_hit_flg) {
					stat_counter_set(app, n2, KEY_DIR_18, 5, 5);
					effect_request(294, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], n2 + 1,
						wait, btl_efe_size_get(app, n2), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			rnd_tbl[n] = true;
		}
		// The log text uses only the last draw's n and attack_hit_flg, so in mode 3 a first-draw
		// ailment alone posts no message.
		if(app.btl_pha == KEY_DIR_12 && app.attack_hit_flg) {
			if(japan) {
				btl_msg_log_set2(app, "ウィルスによって" + ran_ijyou_str[n] + "を発症…", KEY_DIR_16);
			} else {
				btl_msg_log_set2(app, "Due to virus, " + e_ran_ijyou_str[n] + " resulted...", KEY_DIR_16);
			}
			app.stat_msg_set = true;
		}
	}

	/// <summary>
	/// Replaces the first log line with msg then msg2. A positive time gets 5 extra ticks, while
	/// moji_time is always time + 5, even for 0. btl_skl_msg_flg is cleared here, so a caller
	/// wanting the skill style must set it after this call.
	/// </summary>
	void btl_msg_log_set(gameSystem.GameLib app, string msg, string msg2, int time) {
		app.btl_msg_log_tbl = string.Format("{0}{1}", msg, msg2);
		app.btl_msg_log_time = (short)time;
		if(time > 0) app.btl_msg_log_time += 5;
		app.btl_skl_msg_flg = false;
		app.moji_time = time + 5;
	}

	/// <summary>
	/// In auto battle the whole log is cleared and msg takes the first line; otherwise it takes the
	/// second line with the same +5 rule and the first line is left untouched.
	/// </summary>
	void btl_msg_log_set2(gameSystem.GameLib app, string msg, int time) {
		if(app.btl_auto_flg) {
			btl_msg_log_clear(app);
			btl_msg_log_set(app, msg, string.Empty, time);
		}
		else {
			app.btl_msg_log_tbl2 = msg;
			app.btl_msg_log_time2 = (short)time;
			if(time > 0) app.btl_msg_log_time2 += 5;
			time += 5;
			app.moji_time = time;
		}
	}

	/// <summary>
	/// Each call is one tick for both lines: a positive timer counts down and its text is emptied
	/// when it reaches zero. A negative lifetime is never counted down, so that line stays until
	/// btl_msg_log_clear.
	/// </summary>
	void btl_msg_log_ctrl(gameSystem.GameLib app) {
		if(app.btl_msg_log_time > 0) {
			app.btl_msg_log_time--;
			if(app.btl_msg_log_time == 0) {
				app.btl_msg_log_tbl = string.Empty;
				app.btl_skl_msg_flg = false;
			}
		}
		if(app.btl_msg_log_time2 > 0) {
			app.btl_msg_log_time2--;
			if(app.btl_msg_log_time2 == 0) {
				app.btl_msg_log_tbl2 = string.Empty;
			}
		}
	}

	void btl_msg_log_draw(gameSystem.GameLib app) {
		int i;
		int ysz = 0;
		int mod, ofs_x;
		Color tcol;

		// Any nonzero timer, negative included, shows its line. The band is KEY_DIR_14 tall per
		// shown line and screen_ofx wider on each side; req_col2 is saved before setColor and the
		// fill and restored after.
		ofs_x = -screen_ofx;
		if(app.btl_msg_log_time != 0 || app.btl_msg_log_time2 != 0) {
			if(app.btl_msg_log_time != 0) ysz += KEY_DIR_14;
			if(app.btl_msg_log_time2 != 0) ysz += KEY_DIR_14;
			tcol = req_col2;
			setColor(0);
			fillRect_half(ofs_x, 96 - screen_ofy, 960 + screen_ofx * 2, ysz, 70);
			req_col2 = tcol;
		}
		if(app.btl_msg_log_time != 0) {
			mod = 0;
			// Style mode 6 is used for the first line only while btl_skl_msg_flg is set.
			if(app.btl_skl_msg_flg) mod = 6;
			i = 0;
			_code_drawString2(app, app.btl_msg_log_tbl, 480, 96 - screen_ofy + 2 + i, mod, 1, 0);
		}
		if(app.btl_msg_log_time2 != 0) {
			i = 0;
			// The second line drops by KEY_DIR_14 only while the first is shown; otherwise it
			// takes the top slot.
			if(app.btl_msg_log_time != 0) i = KEY_DIR_14;
			mod = 0;
			_code_drawString2(app, app.btl_msg_log_tbl2, 480, 96 - screen_ofy + 2 + i, 0, 1, 0);
		}
	}

	/// <summary>
	/// Resets both lines, their timers and the related message flags at once; btl_msg_log_set2
	/// relies on this in auto battle.
	/// </summary>
	void btl_msg_log_clear(gameSystem.GameLib app) {
		app.btl_msg_log_tbl = string.Empty;
		app.btl_msg_log_time = 0;
		app.btl_msg_log_tbl2 = string.Empty;
		app.btl_msg_log_time2 = 0;
		app.btl_skl_msg_flg = false;
		app.btl_code_msg_draw_flg = false;
		app.auto_moji_non_kasoku_flg = false;
	}

	/// <summary>
	/// Mode 0 returns -1. Otherwise area slots 4 up to KEY_DIR_4 - 1 are scanned through
	/// area_emy_idx_get for the first enemy without bit 0x20000 whose HP fits hp_chk_mode (0 alive,
	/// 1 at or below 0) and, when forward_chk_flg is set, whose btl_chr_pos is 0. With no match it
	/// returns btl_ply_max, so callers subtracting btl_ply_max get enemy 0.
	/// </summary>
	int fast_area_tag_get(gameSystem.GameLib app, int mode, int hp_chk_mode, int forward_chk_flg) {
		int idx;
		int ret = -1;
		int chr;

		if(mode == 0) {
		}
		else {
			ret = app.btl_ply_max;
			for(idx = 4; idx < KEY_DIR_4; ++idx) {
				chr = area_emy_idx_get(app, idx);
				if(chr != -1 && (app.btl_chr_flg[chr] & 0x20000) == 0) {
					if((hp_chk_mode == 0 && app.btl_chr_hp[chr] > 0) ||
						(hp_chk_mode == 1 && app.btl_chr_hp[chr] <= 0)) {
						if(forward_chk_flg == 0 || app.btl_chr_pos[chr] == 0) {
							ret = chr;
							break;
						}
					}
				}
			}
		}
		return ret;
	}

	void fast_tag_set(gameSystem.GameLib app, int mode) {
		fast_tag_set_sub(app, mode, 0, skill_data_tbl[app.skillIdxSta][3]);
	}

	/// <summary>
	/// Chooses default targets: mode 0 for the party side, any other value for the enemy side. With
	/// sel_mode 0 a new selUse is picked; otherwise the existing selUse is kept. Both paths end by
	/// filling the target table and setting area_check.
	/// </summary>
	void fast_tag_set_sub(gameSystem.GameLib app, int mode, int sel_mode, int target) {
		int i = 0;

		btl_target_reset(app);
		app.area_check = 0;
		if(mode == 0) {
			if(sel_mode == 0) {
				while(true) {
					// Target 2, or skill column 11 equal to -2, picks the actor at the head of the
					// action queue.
					if(target == 2 || skill_data_tbl[app.skillIdxSta][11] == -2) {
						app.selUse = (sbyte)app.btl_act_que_tbl[0];
						break;
					}
					// Members with bit 19 or 24 are skipped. Items of type KEY_DIR_25 take any
					// other member; KEY_DIR_13 or KEY_DIR_14 items and skills with column 8 equal
					// to KEY_DIR_8 need HP at or below 0; everything else needs a living member,
					// and targets 4, 5 and 6 also need btl_chr_pos 0.
					if(i >= 0 && (app.btl_chr_flg[i] & (1 << 19)+(1 << 24)) == 0) {
						if(app.btl_com_dat == 3 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_25) {
							app.selUse = i;
							break;
						}
						else if((app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_13  || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_14)) ||
							((app.btl_com_dat == 2 || app.btl_com_dat == 10) && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_8)) {
							if(app.btl_chr_hp[i] <= 0 && (app.btl_chr_flg[i] & (1 <<19)) == 0) {
								app.selUse = i;
								break;
							}
						}
						else if(app.btl_chr_hp[i] > 0) {
							if(target == 4 || target == 6 || target == 5) {
								if(app.btl_chr_pos[i] == 0) {
									app.selUse = i;
									break;
								}
							}
							else {
								app.selUse = i;
								break;
							}
						}
					}
					// With no pick by btl_ply_max, the first living unflagged member is taken; if
					// none exists, selUse keeps its earlier value.
					if(++i >= app.btl_ply_max) {
						i = 0;
						for(i = 0; i < app.btl_ply_max; i++) {
							if(app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i] & (1 << 19)+(1 << 24)) == 0) {
								app.selUse = i;
								break;
							}
						}
						break;
					}
				}
			}
			// The same item and skill test as the walk chooses btl_target_set on the single pick
			// over skl_target_set, which expands by target.
			if(app.btl_com_dat == 3 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_25) {
				btl_target_set(app, app.selUse);
			}
			else if((app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_13  || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_14)) ||
				((app.btl_com_dat == 2 || app.btl_com_dat == 10) && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_8)) {
				btl_target_set(app, app.selUse);
			}
			else {
				skl_target_set(app, app.selUse, target);
			}
			app.area_check = (sbyte)app.btl_chr_area[app.selUse];
		}
		else {
			if(sel_mode == 0) {
				// Targets 4 and 6 require a front enemy (btl_chr_pos 0). selUse holds an
				// enemy-relative index.
				if(target == 4 || target == 6)
					app.selUse = fast_area_tag_get(app, 1, 0, 1) - app.btl_ply_max;
				else {
					app.selUse = fast_area_tag_get(app, 1, 0, 0) - app.btl_ply_max;
				}
			}
			// A negative selUse falls back to enemy 0 with area 0; area_check subtracts 4 because
			// enemy areas start at slot 4.
			if(app.selUse >= 0) {
				app.area_check = (sbyte)(app.btl_chr_area[app.selUse + app.btl_ply_max] - 4);
			}
			else {
				app.selUse = 0;
				app.area_check = 0;
			}
			skl_target_set(app, app.selUse + app.btl_ply_max, target);
		}
	}

	/// <summary>
	/// Phases 6, 7, 4 and 23 draw; any other phase draws nothing, yet tag_set_flg is still set.
	/// </summary>
	void tag_sel_draw(gameSystem.GameLib app) {
	switch(app.btl_pha) {
		case 6:
			btl_pha_com_sel_chr_set(app);
			break;
		case 7:
			btl_pha_com_sel_emy_set(app);
			break;
		case 4:
		case 23:
			tag_area_draw_sub(app);
			break;
		}
		app.tag_set_flg = true;
	}

	/// <summary>
	/// Restores colours, fills targets from item column 1 when using an item (btl_com_dat 3) or
	/// skill column 3 otherwise, then draws cursors.
	/// </summary>
	void btl_pha_com_sel_chr_set(gameSystem.GameLib app) {
		btl_target_reset(app);
		btl_chr_icade_reset(app);
		if(app.btl_com_dat == 3) {
			skl_target_set(app, app.selUse, item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
			tag_area_draw_sub(app);
		}
		else {
			skl_target_set(app, app.selUse, skill_data_tbl[app.skillIdxSta][3]);
			tag_area_draw_sub(app);
		}
	}

	/// <summary>
	/// After restoring colours, enemies that cannot be chosen are drawn at half colour: for line
	/// targets 4 to 6 (items) or 4 and 6 (skills), those not of size 2 and not in front; for plain
	/// attacks or target 5, those btl_atk_chk rejects.
	/// </summary>
	void btl_pha_com_sel_emy_set(gameSystem.GameLib app) {
		btl_target_reset(app);
		btl_chr_icade_reset(app);
		if(app.btl_com_dat == 3) {
			for(int idx = app.btl_ply_max; idx < app.btl_chr_max; ++idx) { 
				if(app.btl_chr_size[idx] != 2 && item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] >= 4 && item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] <= 6 && app.btl_chr_pos[idx] != 0) {
					g3d_col_set_chr(app, idx,  app.btl_chr_col[idx, 0] * 0.5f, app.btl_chr_col[idx, 1] * 0.5f,
						 app.btl_chr_col[idx, 2] * 0.5f, app.btl_chr_alpha_now[idx], 0);
				}
			}
			skl_target_set(app, app.selUse + app.btl_ply_max, item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
		}
		else {
			for(int idx = app.btl_ply_max; idx < app.btl_chr_max; ++idx) {
				if(((app.btl_com_dat == 1 || skill_data_tbl[app.skillIdxSta][3] == 5) && btl_atk_chk(app, idx) == 0) ||
					(app.btl_com_dat != 1 && app.btl_chr_size[idx] != 2 && (skill_data_tbl[app.skillIdxSta][3] == 4 || skill_data_tbl[app.skillIdxSta][3] == 6) && app.btl_chr_pos[idx] != 0)) {
					g3d_col_set_chr(app, idx,  app.btl_chr_col[idx, 0] * 0.5f, app.btl_chr_col[idx, 1] * 0.5f,
						 app.btl_chr_col[idx, 2] * 0.5f, app.btl_chr_alpha_now[idx], 0);
				}
			}
			skl_target_set(app, app.selUse + app.btl_ply_max, skill_data_tbl[app.skillIdxSta][3]);
		}
		tag_area_draw_sub(app);
	}

	void tag_area_draw_sub(gameSystem.GameLib app) {
		for(int i = 0; i < app.tag_set_idx_max ; ++i){
			if(app.btl_tag_set_tbl[i] != -1) tag_area_draw(app, app.btl_tag_set_tbl[i]);
		}
	}

	/// <summary>
	/// Restores the base colour of every party member, and of enemies only while btl_short_cut_num
	/// is below KEY_DIR_2.
	/// </summary>
	void btl_chr_icade_reset(gameSystem.GameLib app) {
		for(int idx = 0; idx < app.btl_chr_max; ++idx) {
			if(app.btl_short_cut_num < KEY_DIR_2 || idx < app.btl_ply_max) {
				g3d_col_set_chr(app, idx,  app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], app.btl_chr_alpha_now[idx], 0);
			}
		}
	}

	/// <summary>
	/// Acts only in phases 7, KEY_DIR_9, 6 (skill column 11 not -2 and target not 2) or 4 with bit
	/// 11 of btl_moji_flg. It records idx as Attack_Target and restores its base colour; phase 4
	/// draws no cursor. Draw offset is zero while drawing and reset to the screen offset after.
	/// </summary>
	void tag_area_draw(gameSystem.GameLib app, int idx) {
		int x, y;
		int chg;

		set_draw_ofs(0, 0);
		if(app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 ||
			(app.btl_pha == 6 && skill_data_tbl[app.skillIdxSta][11] != -2 && skill_data_tbl[app.skillIdxSta][3] != 2) ||
			(app.btl_pha == 4 && (app.btl_moji_flg & (1 << 11)) != 0)) {
			x = pos_x_get(app, idx, (int)app.btl_chr_down_x[idx]);
			y = pos_y_get(app, idx, (int)app.btl_chr_down_y[idx]);
			app.Attack_Target = (sbyte)idx;
			if(app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 || app.btl_pha == 6) {
				// Unless bit 13 is set or the phase is KEY_DIR_9, SYS_KEY_BUTTON_OFF is merged
				// into btl_moji_flg and moji_time is set to 1.
				if((app.btl_moji_flg & (1 << 13)) == 0 && app.btl_pha != KEY_DIR_9) {
					app.btl_moji_flg |= SYS_KEY_BUTTON_OFF; 
					app.moji_time = 1;
				}
				// A party cursor sits btl_chr_height + 70 above the position. For enemies, a few
				// btl_emy_no values shift x, and y starts from the base line minus the height
				// scaled by emy_draw_rate_get, plus table offsets.
				if(idx < app.btl_ply_max) {
					y = y - app.btl_chr_height[idx] - 70;
				}
				else {
					switch(app.btl_emy_no[idx - app.btl_ply_max]) {
						case 0:
						case 1:
						case 355:
							x = x + 93;
							break;
						case 2:
							x = x + 95;
							break;
					}
					y = (int)app.btl_chr_down_y[idx] - app.btl_chr_height[idx] * emy_draw_rate_get(app, idx) / 100
							+ (int)btl_mon_tap_aera_ofs_tbl[(int)app.btl_chr_img_no[idx]][1] + KEY_DIR_10;
					if(app.btl_chr_scale[idx,0] <= 1.0f) {
						y -= (int)(app.btl_chr_pos_ofsz[idx] * 90);
						if((app.btl_chr_flg2[idx] & (int)0x2000000) != 0)
							y += KEY_DIR_26;
					}
					else {
						chg = (int)btl_mon_tap_aera_ofs_tbl[(int)app.btl_chr_img_no[idx]][3];
						// Scale above 1 raises the cursor by half the extra scaled height.
						// Example: scale 1.5, height 100, chg 20 gives (int)(0.5 * 120) / 2 = 30.
						y = y - (int)((app.btl_chr_scale[idx, 1] - 1.0f) * (app.btl_chr_height[idx] + chg)) / 2
								- (int)(app.btl_chr_pos_ofsz[idx] * 90);
						if((app.btl_chr_flg2[idx] & (int)0x400000) != 0)
							y += (int)btl_mon_tap_aera_ofs_tbl[(int)app.btl_chr_img_no[idx]][4];
					}
					y -= 90;
				}
				// The cursor top never goes above y 85.
				if(y < 85) y = 85;
				draw_ptn_sub(app, 319, x - 5, y + KEY_DIR_16, 100, 100, 0);
			}
			// A factor of 1 restores the full base colour, undoing the half-colour dimming for
			// targeted characters.
			float rr = 1;
			g3d_col_set_chr(app, idx, app.btl_chr_col[idx, 0] * rr, app.btl_chr_col[idx, 1] * rr,
				 app.btl_chr_col[idx, 2] * rr, app.btl_chr_alpha_now[idx], 0);
		}
		set_draw_ofs(screen_ofx, screen_ofy);
	}
}
