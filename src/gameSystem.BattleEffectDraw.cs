/*
 * Resolves the effect stage of one battle action on character idx, choosing by app.btl_effect:
 * item use (14), skill (10), or normal attack and counter (13, 20). The item path reads the used
 * item's row in item_effect_no_tbl through have_item_list[itemIdx]. Its flag word in column 2
 * picks one effect: a status or utility effect when btl_damage_point is -1, an HP/SP draw
 * otherwise, or revival for a downed target. The attack path loops over the hit count, computes
 * damage with btl_damage_get, applies equipment effects found by soubi_kouka_chk and queues damage
 * draws whose start is staggered by a running delay t. Setting app.btl_pha to KEY_DIR_18 marks the
 * stage done; paths that return or break without it leave btl_pha unchanged.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Resolves the effect stage for character idx: case 14 applies a used item, case 10 a skill
	/// (btl_skill_efe_set), cases 13 and 20 resolve a normal attack or counter; each path that
	/// finishes sets btl_pha to KEY_DIR_18.
	/// </summary>
	private void btl_efe_draw( GameLib app, int idx )
	{
		int target, kubun;
		int sts;
		int t;
		int add;
		int i,j=0;
		int rate;
		int dam;
		bool ah;
		int p = 1;
		bool dam_flg = false;
	
		// Skips all drawing when enemy time is running, the head of the action queue is an enemy
		// (index at or above btl_ply_max), idx is an enemy with no HP left, auto battle is off and
		// sys_save[KEY_DIR_8] is set; all five must hold.
		if( app.btlemyTime != 0 && app.btl_act_que_tbl[ 0 ] >= app.btl_ply_max && app.btl_chr_hp[ idx ] <= 0 && idx >= app.btl_ply_max && app.btl_auto_flg == false && app.sys_save[ KEY_DIR_8 ] != 0 ) {
			return;
		}
		// Anchor at the character's mid-height: the half height comes from a shift, so a height of
		// 41 raises y by 20. The attack case later reuses x and y as the hit count and weapon
		// parameter.
		int x = app.btl_chr_down_x[ idx ];
		int y = app.btl_chr_down_y[ idx ] - ( app.btl_chr_height[ idx ] >> 1 );
		int sEfc = app.btl_effect;
		switch( sEfc ) {
		case 14:
			// The item effect resolves only once btlaniTime has reached 0.
			if( app.btlaniTime == 0 ) {
				// Waits while the effect buffer slot in battle_efe_idx still holds an effect
				// number.
				if( app.battle_efe_idx != -1 && shared_data.efe_buff_data_efe_no[ app.battle_efe_idx ] != -1 ) {
					return;
				}
				if( idx >= app.btl_ply_max && app.emy_req_use_item[ idx - app.btl_ply_max ] == app.have_item_list[ app.itemIdx ] ) {
					app.btl_chr_flg3[ idx ] |= 0x4000;			//敵がアイテム使用時に状態異常にかからないフラグ
				}
			// ATTACK HIT FLAG
				app.attack_hit_flg = true;
				// When btl_chr_def is -1, a zero is drawn unless skill_data_tbl column 2 of
				// skillIdxSta is 1 or 2, and the stage ends with no item effect applied.
				if( app.btl_chr_def[ idx ] == -1 ) {
					if( skill_data_tbl[ app.skillIdxSta ][ 2 ] != 2 && skill_data_tbl[ app.skillIdxSta ][ 2 ] != 1 ) {
						dam_draw_req( app, idx, 0, 0, 10, 0 );
					}
					app.btl_pha = KEY_DIR_18;
					return;
				}
				if( app.btl_chr_hp[ idx ] > 0 ) {
					app.dam_draw_position = 0;
					// A damage point of -1 with none of the 0x40480000 bits set marks a non-damage
					// item. The else-if chain below tests single bits in a fixed order, so only
					// the first matching bit takes effect.
					if( app.btl_damage_point == -1 && ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x40480000 ) == 0 ) {
						app.btl_pha = KEY_DIR_18;
						// This bit has no effect on a living target; the downed-target branch
						// below uses it for revival.
						if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & SYS_KEY_BUTTON_OFF ) != 0 ) {
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x10000000 ) != 0 ) {
							kubun = item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ];
							para_all_up_set( app, idx, kubun, 0 );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x200000 ) != 0 ) {
							// Flag bit 4 in btl_chr_flg2 works as a toggle. The first use sets it
							// with status bit 0x4000 and starts a counter; a later use clears both
							// only if fly_down_chk is nonzero, and otherwise a zero is drawn.
							if( ( app.btl_chr_flg2[ idx ] & 4 ) == 0 ) {
								app.btl_chr_flg2[ idx ] |= 4;
								app.btl_chr_stat[ idx ] |= 0x4000;
								stat_counter_set( app, idx, KEY_DIR_17, 5, 5 );
							} else {
								if( fly_down_chk( app, idx ) != 0 ) {
									btl_fuyuu_pos_reset( app, idx );
									app.btl_chr_flg2[ idx ] &= ~4;
									app.btl_chr_stat[ idx ] &= ~0x4000;
								} else {
									dam_draw_req( app, idx, 0, 0, 10, 0 );
								}
							}
							app.btl_pha = KEY_DIR_18;
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x10000 ) != 0 ) {
							// Bonuses add up across uses and stop at 100, so 90 plus 20 gives 100.
							app.rare_percentage_up += (short)item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ];
							if( app.rare_percentage_up > 100 ) {
								app.rare_percentage_up = 100;
							}
							btl_target_reset( app );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x80 ) != 0 ) {
							kyoutuu_stat_set( app, idx, KEY_DIR_2, 0, item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ], 0, 1 );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & SYS_KEY_BUTTON_ON ) != 0 ) {
							kyoutuu_stat_set( app, idx, 8, 0, item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ], 0, 1 );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & USER_KEY_BUTTON_MAX ) != 0 ) {
							// The AND mask 1040187391 is the bitwise complement of -1040187392, so
							// it clears exactly the bits just tested. Players then reset their
							// wait motion; enemies scale back to their kept scale times 100.
							if( ( app.btl_chr_flg2[ idx ] & -1040187392 ) != 0 ) {
								app.btl_chr_flg2[ idx ] &= 1040187391;
								btl_mini_pos_reset( app, idx );
								if( idx < app.btl_ply_max ) {
									btl_chr_wait_motion_reset( app, idx );
								} else {
									btl_chr_scale_req_set( app, idx, (int)( app.btl_chr_scale_kp[ idx, 0 ] * 100 ), KEY_DIR_16, 10 );
								}
							}
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & KEY_DIR_18 ) != 0 ) {
							btl_statu_reset( app, idx, 0x00002000 );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 8 ) != 0 ) {
							// Picks a random enemy skill. A non-negative draw gives j from 101 to
							// 232, tracked as bit j+1 of the scr_hensu bit field at 632. The skill
							// must be both unlearned and pass un_learning_chk.
							i = 0;
							while (true) {
								j = srnd(app) % 132 + 101;
								if( sint_bit_get( app, app.scr_hensu, 632, KEY_DIR_1, j + 1 ) == 0 && un_learning_chk( j ) == 0 ) {
									sint_bit_set( app, app.scr_hensu, 632, KEY_DIR_1, j + 1, 1 );
									app.learning_skill_no = j;
									break;
								}
								
								++i;
								// After 500 random misses, a linear scan takes the lowest free
								// skill. If none is free, the scan ends with j at 233, which
								// selects the "all learned" message.
								if (i > 500)
								{
									for (j = 101; j < 233; ++j)
									{
										if (sint_bit_get( app, app.scr_hensu, 632, KEY_DIR_1, j + 1 ) == 0 && un_learning_chk( j ) == 0)
										{
											sint_bit_set( app, app.scr_hensu, 632, KEY_DIR_1, j + 1, 1 );
											app.learning_skill_no = j;
											break;
										}
									}
									
									if( japan ) {
										if( j == 233 ) {
											btl_msg_log_set2( app, "既に全ての敵スキルを習得済みです。", KEY_DIR_14 );
										}
									} else if( j == 233 ) {
										btl_msg_log_set2 (app, "All enemy skills have been learned.", KEY_DIR_14);
									}
									break;
								}
							}
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x800 ) != 0 ) {	//ボーナス効果
							// Column 3 picks the bonus kind (0 EXP, 1 SP, 2 gold) and column 4
							// gives the amount. EXP and gold clamp only above 9999999, while SP
							// clamps at 9999 or more.
							if( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ] == 0 ) {
								app.btl_get_exp_bonus += item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 4 ];
								if( app.btl_get_exp_bonus > 9999999 ) {
									app.btl_get_exp_bonus = 9999999;
								}
								if( japan ) {
									btl_msg_log_set2( app, "ボーナスＥＸＰが増加した！", KEY_DIR_14 );
								} else {
									btl_msg_log_set2( app, "EXP bonus!", KEY_DIR_14 );
								}
							} else if( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ] == 1 ) {
								app.btl_get_skill_point_bonus += item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 4 ];
								if( app.btl_get_skill_point_bonus >= 9999 ) {
									app.btl_get_skill_point_bonus = 9999;
								}
								if( japan ) {
									btl_msg_log_set2( app, "ボーナスＳＰが増加した！", KEY_DIR_14 );
								} else {
									btl_msg_log_set2( app, "SP bonus!", KEY_DIR_14 );
								}
							} else if( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ] == 2 ) {
								app.btl_get_gold_bonus += item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 4 ];
								if( app.btl_get_gold_bonus > 9999999 ) {
									app.btl_get_gold_bonus = 9999999;
								}
								if( japan ) {
									btl_msg_log_set2( app, "ボーナスＧＯＬＤが増加した！", KEY_DIR_14 );
								} else {
									btl_msg_log_set2( app, "Gold bonus!", KEY_DIR_14 );
								}
							}
							btl_target_reset( app );
						} else {
							// Fallback: column 3 is passed as the status mask for btl_statu_reset.
							btl_statu_reset( app, idx, item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ] );
						}
						// Clears bit 0x10000000 on the acting character, the head of the action
						// queue, after the non-damage item resolves.
						app.btl_chr_flg[ app.btl_act_que_tbl[ 0 ] ] &= ~0x10000000;
					} else {
						// Bit 2 draws btl_damage_point on the second draw channel. With bit 1 also
						// set, an HP amount from item_heal_hmp_add_tbl, indexed by the item's
						// item_dat_tbl column 2 minus 14, is drawn first. dam_draw_position is
						// reset so that the second number, delayed by 8, starts from the first
						// slot. p stays 1 in this method.
						if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 2 ) != 0 ) {
							if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 1 ) != 0 ) {
								dam_draw_req( app, idx, item_heal_hmp_add_tbl[ 0 ][ item_dat_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] - 14 ] * p, 0, 10, 0 );
								app.dam_draw_position = 0;
								dam_draw_req( app, idx, app.btl_damage_point * p, 1, KEY_DIR_6, 8 );
							} else {
								dam_draw_req( app, idx, app.btl_damage_point * p, 1, KEY_DIR_6, 0 );
							}
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x20000000 ) != 0 ) {
							dam_draw_req( app, idx, app.btl_damage_point, KEY_DIR_13, KEY_DIR_6, 0 );
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x40080000 ) != 0 ) {
							// Full restore: draws max HP, then max SP, resets statuses under mask
							// 0x0000bf00 and undoes the size change with the same masks as above.
							// bad_stat_del runs only when bit 0x00080000 is among the matched
							// bits.
							dam_draw_req( app, idx, app.btl_chr_hp_max[ idx ], 0, 10, 0 );
							app.dam_draw_position = 0;
							dam_draw_req( app, idx, app.btl_chr_sp_max[ idx ], 1, KEY_DIR_6, 8 );
							btl_statu_reset( app, idx, 0x0000bf00 );
							if( ( app.btl_chr_flg2[ idx ] & -1040187392 ) != 0 ) {
								app.btl_chr_flg2[ idx ] &= 1040187391;
								btl_mini_pos_reset( app, idx );
								if( idx < app.btl_ply_max ) {
									btl_chr_wait_motion_reset( app, idx );
								} else {
									btl_chr_scale_req_set( app, idx, (int)( app.btl_chr_scale_kp[ idx, 0 ] * 100 ), KEY_DIR_16, 10 );
								}
							}
							if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x00080000 ) != 0 ){
								bad_stat_del( app, idx );
							}
						} else if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x00800000 ) != 0 ) {
							// for monsters which destroy boulder
							if(idx >= app.btl_ply_max && app.btl_emy_no[idx - app.btl_ply_max] >= 275 && app.btl_emy_no[idx - app.btl_ply_max] < 281) {
								// Only enemies whose number is 275 to 280 are removed by this
								// item. Animation timers are zeroed and btl_death_set removes the
								// enemy at once. Any other target gets a zero drawn after a delay
								// of 10.
								app.attack_hit_flg = true;
								app.btlaniTime = (sbyte)(app.dam_ani_time = 0);
								app.turuhasi_flg = true;
								btl_death_set(app, idx, 0);
								if( japan ) {
									btl_msg_log_set2( app, "岩を砕いた！", 60 );
								} else {
									btl_msg_log_set2( app, "Broke the boulder!", 60 );
								}
							} else {
								dam_draw_req( app, idx, 0, 0, 10, 10 );
							}
						} else {
							dam_draw_req( app, idx, app.btl_damage_point * p, 0, KEY_DIR_6, 0 );
						}

						app.btl_pha = KEY_DIR_18;
					}
				} else {
					// For a downed target, the revival bit works only while btl_chr_flg3 bit
					// 0x10000 is clear. Column 3 is passed to revival_set, and the message log is
					// cleared.
					if( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & SYS_KEY_BUTTON_OFF ) != 0 && ( app.btl_chr_flg3[ idx ] & 0x10000 ) == 0 ) {
						kubun = item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 3 ];
						revival_set( app, idx, kubun );
						app.btl_pha = KEY_DIR_18;
						btl_msg_log_clear( app );
						app.btl_chr_flg[ app.btl_act_que_tbl[ 0 ] ] &= ~0x10000000;
					} else if ( ( item_effect_no_tbl[ app.have_item_list[ app.itemIdx ] ][ 2 ] & 0x40080000 ) != 0 ) {
						// The full-restore item revives at 100 and draws max SP.
						revival_set( app, idx, 100 ); 
						dam_draw_req( app, idx, app.btl_chr_sp_max[ idx ], 1, KEY_DIR_6, 8 );
					} else {
						app.btl_pha = KEY_DIR_18;
					}
				}
			}
			break;
		case 10:
			btl_skill_efe_set( app, idx );
			break;
        case 13:
        case 20:
			// By default the action-queue head is the attacker (target) and idx is the victim
			// (kubun). With other_flg bit 8 set, this is a counter: Attack_Target attacks the
			// queue head. The counter is processed only when that attacker equals
			// btl_counter_use_idx; otherwise the case breaks without finishing the phase.
			target = app.btl_act_que_tbl[0];
			kubun = idx;

			if( ( app.other_flg & 8 ) != 0 ) {
				target = app.Attack_Target;
				kubun = app.btl_act_que_tbl[0];
				if( target != app.btl_counter_use_idx ) {
					break;
				}
			}
			app.other_flg &= ~0x200;

			// Hit feedback, a vibration of 3 and the strong-hit flag, fires on a forced or
			// critical hit. An enemy attacker must be at animation frame 6, or one of the hit-draw
			// flags must be set. A player target loses its pending critical flag here.
			if( ( ( app.btlaniTime == 6 && target >= app.btl_ply_max ) || app.atk_hit_draw_flg == true || app.atk_hit_draw_flg2 == true ) &&
			    ( ( app.other_flg & SYS_KEY_BUTTON_ON ) != 0 || app.nor_atk_cri_flg[ kubun ] == true ) ) {
				app.other_flg |= SYS_KEY_BUTTON_OFF;
				vib_time_set( app, 3 );
				if( target < app.btl_ply_max && app.atk_critical_flg == true ) {
					app.atk_critical_flg = false;
				}
			}

			// Damage is resolved when the animation ends or when atk_hit_draw_flg2 forces it.
			if( app.btlaniTime == 0 || app.atk_hit_draw_flg2 == true ) {
				// x becomes the hit count and t the running delay. j is the chance used by the
				// countdown roll at the end of each hit, and a swoon sets it to 0.
				x = app.nor_atk_num;
				t = app.keep_atk_wait;
				y = 0;
				sts = 0;
				j = KEY_DIR_19;

				// Equipment effect 7 on the attacker forces exactly two hits.
				if( soubi_kouka_chk( app, target, 7 ) != 0 ) {			//攻撃回数が変わる
					x = 2;
				}
				for( add = 0; add < x; add++ ) {
					app.btl_damage_point = btl_damage_get(app, target, kubun, 0 );
					app.atk_dam_late = 1;
					// A miss, or any of the 0x01080000 flags on the victim, zeroes the damage. A
					// landed hit with a result of 0 or less is raised to 1.
					if( app.nor_atk_hit_flg[ kubun ] == false || ( app.btl_chr_flg[ kubun ] & 0x01080000 ) != 0 ) {
						app.btl_damage_point = 0;
					} else {
						dam_flg = true;
						if( app.btl_damage_point <= 0 ) {
							app.btl_damage_point = 1;
						}
					}
					// Only damage above 1 passes through nor_atk_dam_chk_chk.
					if( app.btl_damage_point > 1 ) {
						app.btl_damage_point = nor_atk_dam_chk_chk( app, target, kubun, app.btl_damage_point );
						if( app.nor_atk_hit_flg[ kubun ] == false || ( app.btl_chr_flg[ kubun ] & 0x01080000 ) != 0 ) {
							app.btl_damage_point = damage_counter_stop( app, app.btl_damage_point, 0 );
						}
					}

					app.dam_non_hendou = false;
					if( app.btl_damage_point >= 1 ) {
						if( app.btl_chr_def[kubun] != -1) {
							//特殊防具の効果でランダム計算になる
							sts = soubi_kouka_chk( app, target, 93 );
							if( sts != 0 ) {
								if( (srnd(app) % 100) < 5 ) {
									if( srnd(app) % 100 < KEY_DIR_11 ) {
										app.btl_damage_point = srnd(app) % 999999 + 1;
                                    } else {
										app.btl_damage_point = srnd(app) % 499999 + 1;
                                    }
								} else {
									if( srnd(app) % 100 < KEY_DIR_11 ) {
										app.btl_damage_point = srnd(app) % 99999 + 1;
									} else {
										app.btl_damage_point = srnd(app) % 9999 + 1;
									}
								}
								app.dam_non_hendou = true;
							}
						}

						// Effect 10 sets the damage to its own nonzero value and clears the
						// not-varied mark.
						sts = soubi_kouka_chk( app, target, 10 );
						if( sts != 0 ) {
							app.btl_damage_point = sts;
							app.dam_non_hendou = false;
						}

						// Negating the damage makes the hit heal. The attacker's effect KEY_DIR_25
						// is a percent chance, and the victim's KEY_DIR_ANA_ALL4 converts on any
						// nonzero value. The equipment named in the message is
						// kouka_hatudou_soubi.
						if( app.btl_damage_point >= 1 && srnd(app) % 100 < soubi_kouka_chk( app, target, KEY_DIR_25 ) ) {
							app.btl_damage_point *= -1;
							if( japan ) {
								btl_msg_log_set2( app, item_nam_tbl[ app.kouka_hatudou_soubi ] + "の効果でダメージが回復になってしまった…", KEY_DIR_14 );
							} else {
								btl_msg_log_set2( app, e_item_nam_tbl[ app.kouka_hatudou_soubi ] + " damage healed...", KEY_DIR_14 );
							}
						} else if( soubi_kouka_chk( app, kubun, KEY_DIR_ANA_ALL4 ) != 0 ) {
							app.btl_damage_point *= -1;
							if( japan ) {
								btl_msg_log_set2( app, item_nam_tbl[ app.kouka_hatudou_soubi ] + "の効果でダメージが回復になった", KEY_DIR_14 );
							} else {
								btl_msg_log_set2( app, e_item_nam_tbl[ app.kouka_hatudou_soubi ] + " damage healed!", KEY_DIR_14 );
							}
						}
					}

					// ダメージエフェクト時間
					i = 2;		//弱いﾀﾞﾒｰｼﾞ
					// i is the damage effect strength: 2 normally, and 6 with 8 extra delay frames
					// on forced, link-clear or critical hits.
					if( ( app.other_flg & SYS_KEY_BUTTON_ON ) != 0 || app.renkei_atk_clr_flg[target] == true || app.nor_atk_cri_flg[kubun] == true ) {
						i = 6;	//強いﾀﾞﾒｰｼﾞ
						t += 8;	//時間追加
					}

					if( app.btl_damage_point >= 1 ) {
						bool swoon = false;
						// On the first hit only, player attackers roll the weapon steal chance and
						// then load the swoon chance into y. For enemy attackers y keeps its setup
						// value 0.
						if( target < app.btl_ply_max && add == 0 ) {
							y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_9 );
							if( srnd(app) % 100 < y ) {
								app.skillIdxSta = KEY_DIR_18;
								skill_steal_set( app, kubun, 1 );
								if( japan ) {
									btl_msg_log_set2( app, "武器の盗む効果が発動した！", KEY_DIR_14 );
								} else {
									btl_msg_log_set2( app, "Stole!", KEY_DIR_14 );
								}
							}

							y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_8 );
						}
				
						if( srnd(app) % 100 < y && add == 0 ) {
							// Swoon needs escape allowed or a player victim, plus a victim whose
							// btl_chr_def is not -1. A swoon skips the damage draw and blocks the
							// later countdown roll by zeroing j.
							if( app.btl_esc_flg == true || kubun < app.btl_ply_max ) {
								if( app.btl_chr_def[ kubun ] != -1 ) {
									//気絶させる
									btl_death_set( app, kubun, 0 );
									if( japan ) {
										btl_msg_log_set( app, "武器の気絶効果が発動した！", "", KEY_DIR_14 );
									} else {
										btl_msg_log_set( app, "Swoon!", "", KEY_DIR_14 );
									}
									j = 0;
									swoon = true;
								}
							}
						}

						if( swoon == false ) {
							// Effect 0x51 spreads the damage over several hits. Damage at or below
							// the effect value is dropped to 0 unless it is marked as not varied.
							sts = soubi_kouka_chk( app, target, 0x00000051 );
							if( sts != 0 ) {
								if( app.btl_damage_point > sts || app.dam_non_hendou == true ) {
									plu_hit_dam_set( app, kubun, app.btl_damage_point, t, sts, 1, target, i );
								} else {
									app.btl_damage_point = 0;
									plu_hit_dam_set( app, kubun, app.btl_damage_point, t, sts, 1, target, i );
								}
							} else {
								// dam_draw_req_sub takes the damage negated, with the delay
								// shifted by KEY_DIR_1 for enemy attackers. Its result is negated
								// back and stored as all_damage_point, and any nonzero result adds
								// to the combo.
								if( target < app.btl_ply_max ) {
									app.btl_damage_point = dam_draw_req_sub( app, kubun, app.btl_damage_point * -1, t, i );
								} else {
									app.btl_damage_point = dam_draw_req_sub( app, kubun, app.btl_damage_point * -1, t + KEY_DIR_1, i );
								}
								t += 5;
								app.btl_damage_point *= -1;
								app.all_damage_point = app.btl_damage_point;

								if( app.btl_damage_point != 0 ) {
									skl_combo_num_add( app, target );
								}
							}
							i = app.btl_damage_point;

							app.btl_damage_point = i;
							// The draw slot cycles through 0 to 6 so that successive hit numbers
							// do not overlap.
							app.dam_draw_position += 1;
							if( app.dam_draw_position >= 7 ) {
								app.dam_draw_position = 0;
							}
						}

						//特殊防具の効果：コンボ増加
						if( app.btl_com_dat == 1 && app.all_damage_point != 0 ) {
							sts = soubi_kouka_chk( app, target, KEY_DIR_ASTER );
							if( sts != 0 ) {
								// Adds 5 to 99 to both combo counters, each capped at 999.
								i = srnd(app) % 95 + 5;
								app.skl_combo_draw_num_sub += (short)i;
								app.skl_combo_num += (short)i;
								if( app.skl_combo_num > 999 ) {
									app.skl_combo_num = 999;
								}
								if( app.skl_combo_draw_num_sub > 999 ){
									app.skl_combo_draw_num_sub = 999;
								}
								if( japan ) {
									btl_msg_log_set2( app, item_nam_tbl[ app.kouka_hatudou_soubi ] + "の効果でコンボ数が増加！", KEY_DIR_11 );
								} else {
									btl_msg_log_set2( app, e_item_nam_tbl[ app.kouka_hatudou_soubi ] + "'s effects increased combo!", KEY_DIR_11 );
								}
								app.attack_hit_flg = true;
								app.skl_combo_num_flg = true;
							}

							//特殊防具による付加効果
							if( app.btl_chr_def[ kubun ] != -1 ) {
								// rate is passed to para_chg_dat_set. It is -50, or -25 against an
								// enemy victim when escape is not allowed.
								rate = -50;

								if( app.btl_esc_flg == false && kubun >= app.btl_ply_max ) {
									rate = -25;
								}
			            
								// Each effect that fires pushes t forward, so its visual queues
								// after the previous one.
								sts = soubi_kouka_chk( app, target, 95 );
								if( sts != 0 ) {
									para_all_down_set( app, kubun, sts, 100, t + 1, 0 );
									t += KEY_DIR_10;
								}
			            
								sts = soubi_kouka_chk( app, target, KEY_DIR_22 );
								if( sts != 0 && kubun >= app.btl_ply_max ) {
									// This stat drain applies only to enemies of element 4 or 0.
									if( app.btl_mst_zoku[ kubun - app.btl_ply_max ] == 4 || app.btl_mst_zoku[ kubun - app.btl_ply_max ] == 0 ) {
										para_chg_dat_set( app, kubun, sts * -1, t + 1, 4, 5, 8, KEY_DIR_1, rate, 1 );
										para_chg_dat_set( app, kubun, sts * -1, t + 8, 6, 5, 8, KEY_DIR_3, rate, 1 );
										t += KEY_DIR_2;
									}
								}
			            
								sts = soubi_kouka_chk( app, target, KEY_DIR_24 );
								if( sts != 0 ) {
									para_chg_dat_set( app, kubun, sts * -1, t + 1, 5, 5, 8, KEY_DIR_2, rate, 1 );
									para_chg_dat_set( app, kubun, sts * -1, t + 8,  7, 5, 8, KEY_DIR_4, rate, 1 );
									t += KEY_DIR_2;
								}
			            
								sts = soubi_kouka_chk( app, target, KEY_DIR_31 );
								if( sts != 0 ) {
									para_chg_dat_set( app, kubun, sts * -1, t + 1, 6, 5, 8, KEY_DIR_3, rate, 1 );
									t += 8;
								}
			            
								// Unlike the drains above, this effect raises the attacker's own
								// stats.
								sts = soubi_kouka_chk( app, target, KEY_DIR_27 );
								if( sts != 0 ) {
									para_chg_dat_set( app, target, sts, t + 1, 1, 5, 8, KEY_DIR_SC_UP, KEY_DIR_ANA_ALL, 1 );
									para_chg_dat_set( app, target, sts, t + 8 , 2, 5, 8, KEY_DIR_SC_DN, KEY_DIR_ANA_ALL, 1 );
									t += KEY_DIR_2;
								}

								// Weapon parameters apply only to player attackers; -1 means the
								// weapon lacks that effect, and the stored value is passed on plus
								// one.
								if( target < app.btl_ply_max) {
									ah = false;
									efe_pos_set( app, kubun, 0 );
									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_SC_UP );
									if(y != -1) kyoutuu_stat_set(app, kubun,  9, 0, y + 1, 0, 0);

									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_4 );
									if(y != -1) kyoutuu_stat_set(app, kubun,  KEY_DIR_1, 0, y + 1, 0, 0);
									
									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_SC_DN );
									if(y != -1) kyoutuu_stat_set(app, kubun,  10, 0, y + 1, 0, 0);

									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], 14 );
									if(y != -1) kyoutuu_stat_set(app, kubun,  11, 0, y + 1, 0, 0);
									
									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_1 );
									if(y != -1) kyoutuu_stat_set(app, kubun,  KEY_DIR_SC_UP, 0, y + 1, 0, 0);

									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_11 );
									if(y != -1) kyoutuu_stat_set(app, kubun,  KEY_DIR_SC_DN, 0, y + 1, 0, 0);

									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_5 );
									// Shrink chance: needs escape allowed or a player victim, and
									// the victim must lack flg2 bits 0x01000000 and 0x02000000.
									// The roll is against btl_status_rnd_get.
									if( y != -1) {
										if( (app.btl_esc_flg == true || kubun < app.btl_ply_max) && ( app.btl_chr_flg2[kubun] & 0x01000000 ) == 0 ) {
										    if( (srnd(app) % 100) < btl_status_rnd_get(app, kubun, KEY_DIR_12, y ) && ( app.btl_chr_flg2[kubun] & 0x02000000 ) == 0 ) {
												app.attack_hit_flg = true;
												effect_request( 279, app.efe_pos[ 0 ], app.efe_pos[ 1 ], app.efe_pos[ 2 ], kubun + 1, 0, btl_efe_size_get( app, kubun ),
													new Vector3(0, 0, 0), new Vector3(0, 0, 0) );
												btl_mini_dat_set( app, kubun );
											}
					        			}
									}

									// Sets a countdown of 3 to 5 turns on a victim without flg bit
									// 0x04000000.
									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_6 );
									if(  y != -1) {
			        					if (app.btl_esc_flg == true || kubun < app.btl_ply_max) {
										    if((app.btl_chr_flg[kubun] & 0x04000000) == 0 && (srnd(app) % 100) < y) {
												dcount_dat_set( app, kubun, 3 + (srnd(app) % 3), 0);
												effect_request( 302, app.efe_pos[ 0 ], app.efe_pos[ 1 ], app.efe_pos[ 2 ], kubun + 1, 0, btl_efe_size_get( app, kubun ),
													new Vector3(0, 0, 0), new Vector3(0, 0, 0) );
		        	    					}
			        					}
									}

									// ah records that this status was applied on a hit. The next
									// status then lands only when ah is false or on a
									// KEY_DIR_ANA_ALL percent roll.
									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_2 );
									if( y != -1) {
										kyoutuu_stat_set( app, kubun, KEY_DIR_2, 0, y + 1, 0, 0);
										if( app.attack_hit_flg == true ) {
											ah = true;
			           				 	}
			           				 }

									y = get_wep_param_chk( app, app.scr_hensu[ 1694 + app.scr_hensu[ 269 + target ] ], KEY_DIR_3 );
									if( y != -1 ) {
										if( ah == false || (srnd(app) % 100) < KEY_DIR_ANA_ALL ) {
											kyoutuu_stat_set( app, kubun, 8, 0, y + 1, 0, 0);
										}
			           				 }
			           			 }
		            		}

    						// Drains a percentage of the total damage as HP, at least 1: 250
    						// damage with an effect value of 10 gives 25. The delay t+1+add*9
    						// separates the draws of successive hits.
    						sts = soubi_kouka_chk( app, target, 3 );
							if( sts != 0 ) {
								dam = app.all_damage_point * sts / 100;
								if( dam <= 0 ) {
									dam = 1;
								}
								dam_draw_req(app,  target, dam, 0, 14, t + 1 + add * 9 );
								t += 9;
							}
		
							sts = soubi_kouka_chk( app, target, 9 );
							if( sts != 0 ) {
								dam = app.all_damage_point * sts / 100;
								if( dam <= 0 ) {
									dam = 1;
								}
								dam_draw_req(app,  target, dam, 1, 14, t + 1 + add * 9 );
								t += 9;
							}

							// Heals a percentage of the attacker's own max HP; effect 97 below
							// does the same for SP.
							sts = soubi_kouka_chk( app, target, KEY_DIR_11 );	//自分HP回復
							if( sts != 0 ) {
								dam_draw_req(app,  target, app.btl_chr_hp_max[ target ] * sts / 100, 0, 14, t + 1 + add * 9 );
							}
		
							sts = soubi_kouka_chk( app, target, 97 );	//自分SP回復
							if( sts != 0 ) {
								dam_draw_req( app,  target, app.btl_chr_sp_max[ target ] * sts / 100, 1, 14, t + 1 + add * 9 );
							}

							sts = soubi_kouka_chk( app, target, KEY_DIR_10 );	//ガッツゲージ攻撃時増加効果
							if( sts != 0 ) {
								chr_bskill_gauge_add( app, app.scr_hensu[ 269 + target ], sts );
								bpw_gauge_add( app, target, sts );
							}

							// Turn delay: adds pct% of a full turn gauge
							// (btl_act_stn_time*KEY_DIR_6) to the victim's queue count, halved for
							// enemies when escape is not allowed and capped at a full gauge. Enemy
							// numbers 999 and 330 are immune.
							sts = soubi_kouka_chk( app, target, 14 );
							if( sts != 0 && (kubun < app.btl_ply_max ||
								(kubun >= app.btl_ply_max && app.btl_emy_no[kubun-app.btl_ply_max] != 999 &&
									  app.btl_emy_no[kubun-app.btl_ply_max] != 999 &&
									  app.btl_emy_no[kubun-app.btl_ply_max] != 999 &&
									  app.btl_emy_no[kubun-app.btl_ply_max] != 330 )) ) {

								sts = app.btl_act_stn_time * KEY_DIR_6 * soubi_kouka_chk( app, target, 14 ) / 100;
								if( kubun >= app.btl_ply_max && app.btl_esc_flg == false ) {
									sts /= 2;
								}
								app.btl_act_que_time_cnt[kubun] += sts;

								if( app.btl_act_que_time_cnt[kubun] >= app.btl_act_stn_time * KEY_DIR_6 ) {
									app.btl_act_que_time_cnt[kubun] = app.btl_act_stn_time * KEY_DIR_6;
								}
								
								if( japan ) {
									if( kubun < app.btl_ply_max ) {
										btl_msg_log_set(app, "行動順番が遅れてしまった…", "", KEY_DIR_16);
									} else {
										btl_msg_log_set(app, "行動順番を遅らせた", "", KEY_DIR_16);
									}
								} else {
									if( kubun < app.btl_ply_max ) {
										btl_msg_log_set(app, "Turn delayed...", "", KEY_DIR_16);
									} else {
										btl_msg_log_set(app, "Delayed turn!", "", KEY_DIR_16);
									}
								}	
							}

							// The countdown effect from equipment KEY_DIR_26 rolls against j,
							// which a swoon on this hit has set to 0.
							if( srnd(app) % 100 < j ) {
								if( app.btl_esc_flg == true || kubun < app.btl_ply_max ) {
									if( ( app.btl_chr_flg[ kubun ] & 0x04000000 ) == 0 ) {
										sts = soubi_kouka_chk( app, target, KEY_DIR_26 );
										if( sts != 0 ) {
											dcount_dat_set( app, kubun, sts, 0 );
											effect_request( 302, app.efe_pos[ 0 ], app.efe_pos[ 1 ], app.efe_pos[ 2 ], kubun + 1, 0, btl_efe_size_get( app, kubun ),
												new Vector3(0, 0, 0), new Vector3(0, 0, 0) );
										}
									}
								}
							}
						}
					} else {
						// Zero or negative damage is still sent through the draw, so a miss or a
						// heal shows a number.
						if( target < app.btl_ply_max ) {
							app.btl_damage_point = dam_draw_req_sub( app, kubun, app.btl_damage_point * -1, t, i );
						} else {
							app.btl_damage_point = dam_draw_req_sub( app, kubun, app.btl_damage_point * -1, t + KEY_DIR_1, i );
						}
						t += 5;
						app.btl_damage_point *= -1;
						app.all_damage_point = app.btl_damage_point;
					}
					// Each further hit rolls its own hit check before the next pass.
					if( add + 1 < x ) {
						atk_hit_chk( app, target, kubun, 1 );
						app.nor_atk_hit_flg[ kubun ] = app.attack_hit_flg;
					}
				}
				
				// After the hits, a living victim with a defence slot hit by a player attacker
				// that dealt damage clears attack_hit_flg, and the draw slot rewinds.
				if( app.btl_chr_hp[ kubun ] > 0 ) {
					if( dam_flg == true && app.btl_chr_def[ kubun ] != -1 && target < app.btl_ply_max ) {
						app.attack_hit_flg = false;
					}
					app.dam_draw_position = 0;
				}

				// While animating, a fresh hit check is stored. Once the animation is done, an
				// attacker with flg2 bit 0x00080000 sets link damage instead.
				if( app.btlaniTime != 0 ) {
					app.dam_draw_position = 1;
					atk_hit_chk( app, target, kubun, 1 );
					app.nor_atk_hit_flg[ kubun ] = app.attack_hit_flg;
				} else if( ( app.btl_chr_flg2[ target ] & 0x00080000 ) != 0 && app.btlaniTime == 0 ) {
					renkei_dam_set( app, kubun );
				}
				// Attack_Target records the victim, and selUse the victim's enemy slot when it is
				// an enemy.
				app.Attack_Target = (short)kubun;
				if( kubun >= app.btl_ply_max ) {
					app.selUse = kubun - app.btl_ply_max;
				}
			}
			
			// Finishing frame: a hit starts the 4-frame damage animation and a miss plays the
			// swing sound. Both are skipped when btl_effect equals KEY_DIR_SC_DN.
			if( app.btlaniTime == 0 ) {
				if(app.btl_effect != KEY_DIR_SC_DN) {
					if( app.nor_atk_hit_flg[ kubun ] == true ) {
						//被弾画像へ
						app.dam_ani_time = 4;
					} else {
						//swingAnime…
						snd_req_sub(app, KEY_DIR_24, 1);
					}
				}
				app.btl_pha = KEY_DIR_18;
			}
			break;
		}
	}
}
