/*
 * Battle helpers that all read and write one shared GameLib state, where per-character arrays hold
 * party slots below btl_ply_max and enemies from there up to btl_chr_max, and scr_hensu[269 +
 * slot] maps a battle slot to a character number. Skill targeting asks stat_ijyou_chr_num_chk
 * whether a status bit can still land and may redirect app.Attack_Target, while item targeting
 * first orders the party with param_chr_sort_set. The drain, heal and chain-attack drawing code
 * queues effect and damage-number requests with a growing wait offset (side_sta) so that they
 * appear one after another. The position resets undo offsets stored per character on the scene
 * objects in GSYS.cobj_data_obj.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Returns 1 when a status change from skill columns 8 or 9 has no candidate left and no other
	/// enemy could be retargeted, otherwise 0. Column values 4..7 index the sta_dowm tables and
	/// 8..KEY_DIR_1 the sta_ijyou tables. When a retarget is possible, it writes that enemy into
	/// app.Attack_Target as a side effect.
	/// </summary>
	private int skill_kouka_tag_chk(GameLib app, int skl_idx, int tag, int chr_idx)
	{
		int res = 0;
		int tag_check = tag;
		
		// At or above KEY_DIR_SC_UP the check covers all enemies instead of the chosen target, and
		// the retarget step below is skipped.
		if(skill_data_tbl[skl_idx][3] >= KEY_DIR_SC_UP)
			tag_check = -1;
			
		// res starts at 0 and the loop breaks on 0, so column 9 is only tested when column 8
		// produced 1.
		for(int i = 0; i < 2; i++) {
			
			int buf = 8 + i;
			if(skill_data_tbl[skl_idx][buf] >= 4 && skill_data_tbl[skl_idx][buf] <= 7) {
				
				// The column value is shifted to a table index, so a value of 5 uses entry 1 of
				// both sta_dowm tables.
				if(stat_ijyou_chr_num_chk(app, sta_dowm_flg_tbl[skill_data_tbl[skl_idx][buf] - 4], 0, sta_dowm_tim_flg_tbl[skill_data_tbl[skl_idx][buf] - 4], tag_check, chr_idx) == 0) {
					res = 1;
					if(tag_check != -1) {
						// Tag -2 asks for the index of the first living enemy that still
						// qualifies, or -1 when none does.
						int buff = stat_ijyou_chr_num_chk(app, sta_dowm_flg_tbl[skill_data_tbl[skl_idx][buf] - 4], 0, sta_dowm_tim_flg_tbl[skill_data_tbl[skl_idx][buf] - 4], -2, chr_idx);
						if(buff != -1) {
							app.Attack_Target = (short)buff;
							res = 0;
						}
					}
				}
			} else if(skill_data_tbl[skl_idx][buf] >= 8 && skill_data_tbl[skl_idx][buf] <= KEY_DIR_1) {

				if(stat_ijyou_chr_num_chk(app, sta_ijyou_flg_tbl[skill_data_tbl[skl_idx][buf] - 8], 0, sta_ijyou_tim_flg_tbl[skill_data_tbl[skl_idx][buf] - 8], tag_check, chr_idx) == 0) {
					res = 1;
					if(tag_check != -1) {
						int buff = stat_ijyou_chr_num_chk(app, sta_ijyou_flg_tbl[skill_data_tbl[skl_idx][buf] - 8], 0, sta_ijyou_tim_flg_tbl[skill_data_tbl[skl_idx][buf] - 8], -2, chr_idx);
						if(buff != -1) {
							app.Attack_Target = (short)buff;
							res = 0;
						}
					}
				}
			}
			if(res == 0)
				break;
		}

		return res;
	}
	
	/// <summary>
	/// Tests bitmask stat against btl_chr_stat when mode is 0, or against btl_chr_flg2 otherwise. A
	/// character qualifies if it lacks the bit, or if it has it, con_flg is not -1, the acting
	/// character's scr_hensu[1013 + ...] value is 0 or 6, and its btl_chr_stat_counter[..][con_flg]
	/// is above 0. Tag -1 counts living enemies, tag -2 returns the first one found, and tag &gt;=
	/// 0 checks that one character.
	/// </summary>
	private int stat_ijyou_chr_num_chk(GameLib app, int stat, int mode, int con_flg, int tag, int chr_idx)
	{
		int idx; int num = 0;
		int res;
		
		if(tag <= -1) {
			
			for(idx = app.btl_ply_max; idx < app.btl_chr_max; idx++) {
				
				if(app.btl_chr_hp[idx] > 0) {
					
					res = app.btl_chr_flg2[idx];
					
					if(mode == 0) {
						res = app.btl_chr_stat[idx];
					}
					
					if((res & stat) == 0) {
						if(tag == -2)
							return idx;
						num++;
					} else {
						if(con_flg != -1) {
							// This is the same per-character value that btl_brain_set uses as
							// main_no; only values 0 and 6 let an already-applied status count
							// again.
							if(app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6) {
								if(app.btl_chr_stat_counter[idx][con_flg] > 0) {
									if(tag == -2)
										return idx;
									num++;
								}
							}
						}
					}
				}
			}
			
			// Values 0 and 6 need one qualifying enemy, any other value needs num to reach
			// btl_mst_max. For example, with three enemies of which two qualify, the result is 1
			// for value 0 and 0 for value 3.
			if(app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6) {
				if(num > 0)
					return 1;
			} else {
				if(num == app.btl_mst_max)
					return 1;
			}
		} else {
			res = app.btl_chr_flg2[tag];
			
			if(mode == 0) {
				res = app.btl_chr_stat[tag];
			}
			
			if((res & stat) == 0) {
				return 1;
			} else {
				if(con_flg != -1) {
					if(app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6) {
						if(app.btl_chr_stat_counter[tag][con_flg] > 0) {
							return 1;
						}
					}
				}
			}
		}
		
		// A -2 search that finds nothing gives -1; every other unmatched case gives 0.
		if(tag == -2)
			return -1;
		return 0;
	}
	
	private int support_item_tag_set(GameLib app)
	{
		int ret = -1;
		return ret;
	}
	
	/// <summary>
	/// Bits 4096, 8192, 16384 and 32768 of the item's effect word map to btl_chr_stat bits 2, 4, 1
	/// and 8. Returns the first living party member, in sorted order, that lacks the bit for a set
	/// flag, or -1.
	/// </summary>
	private int item_kouka_chr_chk(GameLib app, int i_idx)
	{
		int idx;

		int ret = -1;
		int e_no = item_effect_no_tbl[i_idx][2];
		
		int sort_mode = 0;
		
		// 8192 sorts by defence, 16384 by agility, 32768 by magic defence, and anything else by
		// strength.
		if((e_no & 8192) != 0) {
			sort_mode = 1;
		} else {
			if((e_no & 16384) != 0) {
				sort_mode = 2;
			} else {
				if((e_no & 32768) != 0) {
					sort_mode = 3;
				}
			}
		}

		param_chr_sort_set(app, sort_mode);
		for(idx = 0; idx < app.btl_ply_max; idx++) {

			if(app.btl_chr_hp[(int)app.sort_chr_tbl[idx]] > 0) {

				// The else-if chain means that when several flags are set, the earlier flag is
				// tested first for each member.
				if((e_no & 4096) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[idx]] & 2) == 0) {
					ret = app.sort_chr_tbl[idx];
					break;
				} else if((e_no & 8192) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[idx]] & 4) == 0) {
					ret = app.sort_chr_tbl[idx];
					break;
				} else if((e_no & 16384) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[idx]] & 1) == 0) {
					ret = app.sort_chr_tbl[idx];
					break;
				} else if((e_no & 32768) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[idx]] & 8) == 0) {
					ret = app.sort_chr_tbl[idx];
					break;
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Insertion sort of party slot numbers into sort_chr_tbl: mode 0 orders strength from high to
	/// low, modes 1..3 order from low to high. Equal values stop the shift, so the lower slot stays
	/// first. With mode 1 and defences [30,10,20], the table becomes [1,2,0].
	/// </summary>
	private void param_chr_sort_set(GameLib app, int mode)
	{
		int idx; int idx2;

		// Modes outside 0..3 set only this first entry and leave the rest of the table as it was.
		app.sort_chr_tbl[0] = 0;

		if(mode == 0) {
			for(idx = 1; idx < app.btl_ply_max; idx++) {
				idx2 = idx - 1;
				for(; idx2 >= 0; idx2--) {
					// The element being inserted is slot idx itself, so its own stat is read
					// straight by idx.
					if(app.btl_chr_str[app.sort_chr_tbl[idx2]] < app.btl_chr_str[idx]) {
						app.sort_chr_tbl[idx2 + 1] = app.sort_chr_tbl[idx2];
					} else {
						break;
					}
				}
				app.sort_chr_tbl[idx2 + 1] = (sbyte)idx;
			}
		} else if(mode == 1) {
			for(idx = 1; idx < app.btl_ply_max; idx++) {
				idx2 = idx - 1;
				for(; idx2 >= 0; idx2--) {
					if(app.btl_chr_def[app.sort_chr_tbl[idx2]] > app.btl_chr_def[idx]) {
						app.sort_chr_tbl[idx2 + 1] = app.sort_chr_tbl[idx2];
					} else {
						break;
					}
				}
				app.sort_chr_tbl[idx2 + 1] = (sbyte)idx;
			}
		} else if(mode == 2) {
			for(idx = 1; idx < app.btl_ply_max; idx++) {
				idx2 = idx - 1;
				for(; idx2 >= 0; idx2--) {
					if(app.btl_chr_agl[app.sort_chr_tbl[idx2]] > app.btl_chr_agl[idx]) {
						app.sort_chr_tbl[idx2 + 1] = app.sort_chr_tbl[idx2];
					} else {
						break;
					}
				}
				app.sort_chr_tbl[idx2 + 1] = (sbyte)idx;
			}
		} else if(mode == 3) {
			for(idx = 1; idx < app.btl_ply_max; idx++) {
				idx2 = idx - 1;
				for(; idx2 >= 0; idx2--) {
					if(app.btl_chr_mdef[app.sort_chr_tbl[idx2]] > app.btl_chr_mdef[idx]) {
						app.sort_chr_tbl[idx2 + 1] = app.sort_chr_tbl[idx2];
					} else {
						break;
					}
				}
				app.sort_chr_tbl[idx2 + 1] = (sbyte)idx;
			}
		}
	}
	
	/// <summary>
	/// For each of the six slots, copies a 14-entry behaviour row from job_brain_tbl_sub into
	/// job_brain_tbl. The target row is picked by character number, not slot, and a negative slot
	/// entry skips it. The source row is main_no * 3 + chr_brain_idx_tbl[character].
	/// </summary>
	private void btl_brain_set(GameLib app)
	{
		int idx; int idx2;
		int keep;
		int main_no;
		
		for(idx = 0; idx < 6; idx++) {

			keep = app.scr_hensu[269 + idx];
			
			if(keep >= 0) {

				main_no = app.scr_hensu[1013 + keep];

				// In slots 4 and 5, main_no values 2, 4, 5, 8 and 10 fall back to 1. For example,
				// main_no 2 with brain index 1 would use row 7, but at slot 4 it uses row 4.
				if(idx >= 4) {
					if(main_no == 2 || main_no == 4 || main_no == 8 || main_no == 10 || main_no == 5) {
						main_no = 1;
					}
				}
				
				keep = main_no * 3 + chr_brain_idx_tbl[keep];

				for(idx2 = 0; idx2 < 14; idx2++) {
					app.job_brain_tbl[app.scr_hensu[269 + idx], idx2] = job_brain_tbl_sub[keep, idx2];
				}
			}
		}
	}
	
	/// <summary>
	/// Same row formula as btl_brain_set, but with the caller's number; chr is a character number
	/// indexing both tables.
	/// </summary>
	private void btl_brain_chg(GameLib app, int chr, int no)
	{
		int val = no * 3 + chr_brain_idx_tbl[chr];
		for(int idx = 0; idx < 14; idx++) {
			app.job_brain_tbl[chr, idx] = job_brain_tbl_sub[val, idx];
		}
	}
	
	private int drain_heal_efe_get(int skl_idx)
	{
		int ret = 4;
		return ret;
	}
	
	/// <summary>
	/// Only acts when skill column 8 equals KEY_DIR_10. The negated damage becomes damage_keep, so
	/// a negative damage gives a positive amount to hand out. Over the actor's own side it draws
	/// one effect per living member and shares the amount according to column 11. side_sta starts
	/// at dm_wait and grows by 5 per slot, plus any reflect delay, to stagger the draws.
	/// </summary>
	private void stat_chg_draw(GameLib app, int idx, int damage, int dm_wait)
	{
		int idx2; int chr_num;
		int live_num = 0; int id2 = 0; int id3 = 0;
		
		int side_sta;
		int actor = app.btl_act_que_tbl[0];
		
		bool first = false;
		int damage_keep = damage * -1;
		int change_sub;
		
		app.btl_pha = KEY_DIR_18;
		tag_req_wait_reset(app);

		if(skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_10) {
			
			app.Attack_Target = (short)actor;
			// Column 11 below 4 skips the loop and leaves live_num at 0, which the final branch
			// relies on.
			if(skill_data_tbl[app.skillIdxSta][11] >= 4) {
				idx2 = 0;
				chr_num = app.btl_ply_max;
				id2 = 0;

				live_num = living_chr_get(app, 0);
				if(actor >= app.btl_ply_max) {
					idx2 = app.btl_ply_max;
					chr_num = app.btl_chr_max;
					live_num = living_chr_get(app, 1);
				}
				
				side_sta = dm_wait;

				for(; idx2 < chr_num; idx2++) {

					id3 = idx2;

					// A reflected hit plays effect 535 or 536 on idx, then points this slot's
					// processing at the actor. It adds a growing extra delay of 10, then 20, and
					// so on.
					if(reflect_chk(app, idx) != 0 && idx2 != actor && app.btl_com_dat == 2) {
						
						efe_pos_set(app, idx, 0);
						if(idx < app.btl_ply_max) {
							effect_request(535, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, side_sta, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
						} else {
							effect_request(536, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, side_sta, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
						}
						
						app.btl_ref_draw_time[id3] = 6;
						id3 = actor;
						id2 += 10;
						side_sta += id2;
					}

					if(app.btl_chr_hp[id3] > 0 && (app.btl_chr_flg[id3] & 524288) == 0) {

						if(!app.btl_auto_flg && app.sys_save[KEY_DIR_8] == 1) {
							
							// Shares of type 8 are drawn only on the actor, and the first effect
							// drawn gets no wait.
							if(skill_data_tbl[app.skillIdxSta][11] != 8 || (skill_data_tbl[app.skillIdxSta][11] == 8 && app.btl_act_que_tbl[0] == id3)) {

								efe_pos_set(app, id3, 2);
								if(!first) {
									app.btl_req_wait_time[id3] = 0;
									app.battle_efe_idx = (short)effect_request(drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], id3 + 1, KEY_DIR_9 + side_sta, btl_efe_size_get(app, id3), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, idx));
									first = true;
								} else {
									app.btl_req_wait_time[id3] = (sbyte)side_sta;
									app.battle_efe_idx = (short)effect_request(drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], id3 + 1, KEY_DIR_9 + app.btl_req_wait_time[id3], btl_efe_size_get(app, id3), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, idx));
								}
							}
						}

						if(ace_shade_chk(app, id3) == 0 && damage_keep != 0 && ((app.btl_chr_flg[id3] & 16777216) == 0)) {

							// Each share is clamped to at least 1 below. For example, a damage of
							// -300 with type 9, column 13 at 5 and three living members gives
							// 300*5/10/3 = 50 each.
							if(skill_data_tbl[app.skillIdxSta][11] == 8) {
								if(app.btl_act_que_tbl[0] == id3) {
									change_sub = damage_keep / 2;
									if(change_sub <= 0)
										change_sub = 1;
									dam_draw_req_sub(app, id3, change_sub, KEY_DIR_10 + side_sta, 0);
								}
							} else if(skill_data_tbl[app.skillIdxSta][11] == 7) {
								// Type 7 draws a fixed amount from column KEY_DIR_SC_DN with draw
								// type 27 instead of a share of the damage.
								dam_draw_req(app, id3, skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_DN], 27, 20, 24 + side_sta);
							} else if(skill_data_tbl[app.skillIdxSta][11] == 9) {
								change_sub = (damage_keep * skill_data_tbl[app.skillIdxSta][13]) / 10 / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req_sub(app, id3, change_sub, KEY_DIR_10 + side_sta, 0);
							} else if(skill_data_tbl[app.skillIdxSta][11] == 10) {
								change_sub = damage_keep / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req_sub(app, id3, change_sub, KEY_DIR_10 + side_sta, 0);
								change_sub = damage_keep / skill_data_tbl[app.skillIdxSta][13] / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req(app, id3, change_sub, 1, 20, 34 + side_sta);
							} else if(skill_data_tbl[app.skillIdxSta][11] == 5) {
								change_sub = damage_keep / skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_DN] / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req(app, id3, change_sub, 1, 20, 14 + side_sta);
							} else if(skill_data_tbl[app.skillIdxSta][11] == 9) {
								change_sub = (damage_keep * skill_data_tbl[app.skillIdxSta][13]) / 10 / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req(app, id3, change_sub, 1, 20, KEY_DIR_10 + side_sta);
							} else {
								change_sub = damage_keep / live_num;
								if(change_sub <= 0)
									change_sub = 1;
								dam_draw_req_sub(app, id3, change_sub, KEY_DIR_10 + side_sta, 0);

								// Type 6 adds a second value of a fifth of the share when column
								// 13 is 98, or a tenth otherwise. A value of 99 also adds a 1/200
								// share: 1000 split over four gives 250, 25 and 1.
								if(skill_data_tbl[app.skillIdxSta][11] == 6) {
									if(skill_data_tbl[app.skillIdxSta][13] == 98) {
										change_sub = damage_keep / live_num / 5;
									} else {
										change_sub = damage_keep / live_num / 10;
									}
									if(change_sub <= 0)
												change_sub = 1;
									dam_draw_req(app, id3, change_sub, 1, 20, 34 + side_sta);
									if(skill_data_tbl[app.skillIdxSta][13] == 99) {
										change_sub = damage_keep / live_num / 200;
										if(change_sub <= 0)
											change_sub = 1;
										dam_draw_req(app, id3, change_sub, 27, 20, 44 + side_sta);
									}
								}
							}
						} else {
							// When ace_shade_chk is nonzero, the amount is zero or flag 16777216
							// is set, a zero number is still drawn at this slot's wait.
							dam_draw_req(app, id3, 0, 0, 20, KEY_DIR_10 + side_sta);
						}
					}
					
					side_sta += 5;
				}
			}

			// Type 3 shows a single effect on the actor and clears the amount.
			if(skill_data_tbl[app.skillIdxSta][11] == 3) {
				if(!app.btl_auto_flg && app.sys_save[KEY_DIR_8] == 1) {
					efe_pos_set(app, actor, 0);
					app.battle_efe_idx = (short)effect_request(drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], actor + 1, KEY_DIR_10, btl_efe_size_get(app, actor), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, idx));
				}
				damage_keep = 0;
			} else {
				// When no members were walked but an amount remains, the effect is shown on the
				// actor alone.
				if(damage_keep > 0 && live_num == 0 && !app.btl_auto_flg && app.sys_save[KEY_DIR_8] == 1) {
					efe_pos_set(app, actor, 2);
					app.battle_efe_idx = (short)effect_request(drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], actor + 1, KEY_DIR_10, btl_efe_size_get(app, actor), tag_pos_vec_get(app, app.btl_act_que_tbl[0]), tag_pos_vec_get(app, idx));
				}
			}
		}
		app.btlaniTime = 0;
		app.btl_damage_point = 0;
	}

	/// <summary>
	/// Runs once until res_bonus_end_flg is cleared elsewhere. Every living party member with
	/// btl_chr_turn at 0 gains 5 times the number of such members, so three members gain 15 each.
	/// The first gauge is keyed by slot and the second by character number.
	/// </summary>
	private void bskill_bonus(GameLib app)
	{
		if(!app.res_bonus_end_flg) {

			app.res_bonus_end_flg = true;

			int idx; int res = 0;
			for(idx = 0; idx < app.btl_ply_max; idx++) {
				if(app.btl_chr_hp[idx] > 0 && app.btl_chr_turn[idx] == 0) {
					res++;
				}
			}
			
			if(res > 0) {
				for(idx = 0; idx < app.btl_ply_max; idx++) {
					if(app.btl_chr_hp[idx] > 0 && app.btl_chr_turn[idx] == 0) {
						bpw_gauge_add(app, idx, 5 * res);
						chr_bskill_gauge_add(app, app.scr_hensu[269 + idx], 5 * res);
					}
				}
			}
		}
	}

	private void skl_combo_num_add(GameLib app, int idx)
	{
		// The combo count is capped at 999.
		app.skl_combo_num++;
		if(app.skl_combo_num > 999)
			app.skl_combo_num = 999;
	}

	private void item_kouka_msg_set(GameLib app, int item_no, int mode)
	{
		string dst;
		
		if(japan) {
			dst = item_nam_tbl[item_no] + "の効果発動！";
		} else {
			dst = e_item_nam_tbl[item_no] + "'s effects unleashed!";
		}
		
		// A nonzero mode posts through btl_msg_log_set2; otherwise the text goes to
		// btl_msg_log_set with an empty second line.
		if(mode != 0) {
			btl_msg_log_set2(app, dst, 28);
		} else {
			btl_msg_log_set(app, dst, string.Empty, 28);
		}
	}

	/// <summary>
	/// Applies attacker and target modifiers to a plain attack in long arithmetic, then passes the
	/// result through damage_counter_stop. Each percentage bonus uses the already-raised value, so
	/// two +10% bonuses turn 100 into 121. After the cut, nonzero input never returns less than 1.
	/// </summary>
	private int nor_atk_dam_chk_chk(GameLib app, int idx, int tag, int damage)
	{
		long update = damage;
		long org = damage;

		// Flag 8192 on the attacker quadruples the damage before any percentage bonus, so 100 with
		// +25% becomes 500.
		if((app.btl_chr_flg2[idx] & 8192) != 0) {

			update *= 4L;

		}
		
		long effe_get;
		if((app.btl_chr_flg2[tag] & 4) != 0) {

			effe_get = soubi_kouka_chk(app, idx, KEY_DIR_13);

			if(effe_get != 0L) {

				update += ((update * effe_get) / 100L);

			}
		}

		if((app.btl_chr_flg2[idx] & 4) != 0) {

			effe_get = soubi_kouka_chk(app, idx, KEY_DIR_MENU);

			if(effe_get != 0L) {

				update += ((update * effe_get) / 100L);

			}
		}

		// Only enemies have monster data, which the tag - btl_ply_max index reflects.
		if(tag >= app.btl_ply_max && (app.monster_dat_tbl[tag - app.btl_ply_max][KEY_DIR_7] & SYS_KEY_BUTTON_MOVE_END) != 0) {

			effe_get = soubi_kouka_chk(app, idx, KEY_DIR_SC_UP);

			if(effe_get != 0L) {
				
				update += ((update * effe_get) / 100L);

			}
		}

		if((app.other_flg & 8) != 0) {
			
			effe_get = soubi_kouka_chk(app, idx, 11);
			
			if(effe_get != 0L) {
				
				update += ((update * effe_get) / 100L);

			}
			
			if((app.btl_chr_flg[idx] & 1048576) != 0) {

				update = update * bskill_pw_get(app, 105, skill_data_tbl[105][7], 0) / 100L;

			}
		}

		if(soubi_kouka_chk(app, idx, 96) != 0) {

			// Multiplies by the last digit of btl_chr_hp_write, so a value ending in 0 forces the
			// result to 1.
			update *= app.btl_chr_hp_write[idx] % 10;
			if(update == 0L)
				update = 1L;
		}

		damage = (int)update;
		damage = damage_counter_stop(app, (int)damage, 0);
		if(org != 0 && damage <= 0)
			damage = 1;

		return damage;
	}

	/// <summary>
	/// Adds hits from party members, other than the current actor, whose flag 524288 is set and
	/// whose chain target is tag. Each base hit loses a quarter (100 becomes 75) before
	/// nor_atk_dam_chk_chk. A miss draws 0, a hit draws at least 1 and makes the result 1.
	/// </summary>
	private int renkei_dam_set(GameLib app, int tag)
	{
		int idx;
		int cnt;
		int idx2; int omt;
		int dam; int dam_buf;
		int ret = 0;

		app.dam_draw_position = 1;
		int side_sta = KEY_DIR_SC_UP;

		// The start and the step of side_sta swap between 8 and KEY_DIR_SC_UP depending on this
		// display condition.
		if(!app.btl_auto_flg_chg_chk_flg && app.sys_save[KEY_DIR_8] == 1 && !app.btl_auto_flg)
			side_sta = 8;

		for(idx = 0; idx < app.btl_ply_max; idx++) {
			if((app.btl_chr_flg2[idx] & 524288) != 0 && app.renkei_atk_chr_idx[idx] == tag && idx != app.btl_act_que_tbl[0]) {
				
				dam_buf = btl_damage_get(app, idx, tag, 0);
				dam_buf -= dam_buf / 4;
				dam_buf = nor_atk_dam_chk_chk(app, idx, tag, dam_buf);

				cnt = 1;
				
				if(!app.renkei_atk_hit_flg[idx]) {
					dam_buf = 0;
				} else {
					if(dam_buf <= 0)
						dam_buf = 1;
					ret = 1;
				}

				int img_no = 2;
				if(app.renkei_atk_clr_flg[idx])
					img_no = 6;

				omt = dam_buf;
				for(idx2 = 0; idx2 < cnt; idx2++) {
					// Damage is passed negated, and only a nonzero draw result adds to the combo
					// count.
					dam = dam_draw_req_sub(app, tag, dam_buf * -1, side_sta, img_no);
					
					if(dam != 0) {
						skl_combo_num_add(app, idx);
					}
					
					if(!app.btl_auto_flg_chg_chk_flg && app.sys_save[KEY_DIR_8] == 1 && app.btl_auto_flg == false)
						side_sta = side_sta + KEY_DIR_SC_UP;
					else
						side_sta = side_sta + 8;

					// The draw position starts at 1 and cycles through 1..6, then 0.
					app.dam_draw_position++;
					if(app.dam_draw_position >= 7)
						app.dam_draw_position = 0;

					dam_buf = omt;
				}
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Party objects are indexed by character number and enemies by 13 plus their enemy offset. The
	/// matching child object is zeroed at KEY_DIR_14 or KEY_DIR_22 plus the same number. Clearing
	/// the stored y offset afterwards means a second call moves nothing further.
	/// </summary>
	private void btl_fuyuu_pos_reset(GameLib app, int chr_idx)
	{
		Vector3 vec;
		int keep;

		int idx = app.scr_hensu[269 + chr_idx];

		if(chr_idx < app.btl_ply_max) {
			keep = 0 + idx;
			GSYS.cobj_data_obj[KEY_DIR_14 + idx].transform.localPosition = new Vector3(0f, 0f, 0f);
		} else {
			keep = 13 + (chr_idx - app.btl_ply_max);
			GSYS.cobj_data_obj[KEY_DIR_22 + (chr_idx - app.btl_ply_max)].transform.localPosition = new Vector3(0f, 0f, 0f);
		}

		vec = GSYS.cobj_data_obj[keep].transform.position;
		vec.y -= app.kp_add_fuyuu_ofs_y[chr_idx];
		GSYS.cobj_data_obj[keep].transform.position = vec;
		app.kp_add_fuyuu_ofs_y[chr_idx] = 0f;
	}

	/// <summary>
	/// Uses the same object indexing as btl_fuyuu_pos_reset, but kp_add_mini_ofs_x is not cleared
	/// here.
	/// </summary>
	private void btl_mini_pos_reset(GameLib app, int chr_idx)
	{
		Vector3 vec;
		int keep;

		int idx = app.scr_hensu[269 + chr_idx];

		if(chr_idx < app.btl_ply_max) {
			keep = 0 + idx;
		} else {
			keep = 13 + (chr_idx - app.btl_ply_max);
		}

		vec = GSYS.cobj_data_obj[keep].transform.position;
		vec.x -= app.kp_add_mini_ofs_x[chr_idx];
		GSYS.cobj_data_obj[keep].transform.position = vec;
	}

	/// <summary>
	/// Sets stat counter 27 and flag2 bits 1107296256. The message wording depends on whether the
	/// current actor is an enemy.
	/// </summary>
	private void btl_mini_dat_set(GameLib app, int idx)
	{
		stat_counter_set(app, idx, 27, 5, 8);
		btl_chr_flg_set2(app, idx, 1107296256);
		
		if(japan) {
			if(app.btl_act_que_tbl[0] >= app.btl_ply_max) {
				btl_msg_log_set(app, "体が小さくなってしまった…", string.Empty, KEY_DIR_16);
			} else {
				btl_msg_log_set(app, "体を小さくさせた", string.Empty, KEY_DIR_16);
			}
		} else {
			if(app.btl_act_que_tbl[0] >= app.btl_ply_max) {
				btl_msg_log_set(app, "Shrunk down...", string.Empty, KEY_DIR_16);
			} else {
				btl_msg_log_set(app, "Shrunk down!", string.Empty, KEY_DIR_16);
			}
		}
		
		if(idx < app.btl_ply_max) {
			btl_obj_animation_req_clear(app, 0 + app.scr_hensu[269 + idx]);
			btl_animation_req(app.scr_hensu[269 + idx], KEY_DIR_1, 0f, 0);
			// Equipment effect 89 also sets the top bit of flag2 through int.MinValue.
			if(soubi_kouka_chk(app, idx, 89) != 0) {
				btl_chr_flg_set2(app, idx, int.MinValue);
			}
		} else {
			// The enemy scale request takes the stored scale times 30, truncated to int.
			btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 30f), KEY_DIR_16, 0);
		}
	}

	private void btl_chr_wait_motion_reset(GameLib app, int idx)
	{
		int main = app.scr_hensu[269 + idx];

		if((app.btl_chr_flg[idx] & 1) != 0) {
			btl_animation_req(main, 3, 0f, 0);
		} else if((app.btl_chr_stat[idx] & 40704) != 0 || app.btl_chr_hp[idx] < app.btl_chr_hp_max[idx] / 5) {
			btl_animation_req(app.scr_hensu[269 + idx], 7, 0f, 0);
		} else {
			btl_animation_req(app.scr_hensu[269 + idx], motion_chg_chk(app, idx, 0), 0f, 0);
		}
	}
}
