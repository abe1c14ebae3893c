/*
 * Prepares a turn-based battle and hands off to a loading phase. Party combat stats are built from
 * sums of per-character script variables plus equipment effects, then each enemy of the current
 * group is placed on a free field area and may roll a big, small, leader or kachin variant. Enemy
 * stats are then scaled by the difficulty index scr_flg[140] and by those variant flags. Leader
 * and equipment effects follow, along with action-queue timing and the preemptive-strike or ambush
 * roll. On a retry (btl_retry_flg nonzero), stored areas, variant flags and strike outcome are
 * reused instead of rolled.
 */
using UnityEngine;

public partial class gameSystem
{
	private void pha_btl_ini2 (gameSystem.GameLib app)
	{
		int i;
		int j;
		int chara_no;
		int area;
		int emy_idx;
		int work;
		// flag turns true once a size variant has been rolled, so at most one enemy per battle
		// becomes big or small.
		bool flag = false;
		bool flag2 = false;
		this.narabi_chk(app);
		app.nor_atk_num = 1;
		app.battle_flg = false;
		i = 0;
		// Visits up to four party slots and stops early at player_max. Slot i reads its character
		// number from scr_hensu[269 + i], and each stat is a sum of per-character entries at fixed
		// offsets plus that number.
		while (i < 4)
		{
			if (i == (int)app.player_max)
			{
				break;
			}
			chara_no = app.scr_hensu[269 + i];
			// The *_base values keep the uncapped sums, while atk, def and mnd are capped at 9999
			// below; btl_chr_make receives both.
			int atk_base = (int)(app.scr_hensu[474 + chara_no] + app.scr_hensu[562 + chara_no] + app.scr_hensu[936 + chara_no] + app.scr_hensu[968 + chara_no]);
			int atk = atk_base;
			int mnd_base;
			int mnd = (mnd_base = (int)(app.scr_hensu[498 + chara_no] + app.scr_hensu[586 + chara_no] + app.scr_hensu[960 + chara_no]));
			int def_base;
			int def = (def_base = (int)(app.scr_hensu[490 + chara_no] + app.scr_hensu[570 + chara_no] + app.scr_hensu[944 + chara_no] + app.scr_hensu[976 + chara_no]));
			int agl = (int)(app.scr_hensu[506 + chara_no] + app.scr_hensu[578 + chara_no] + app.scr_hensu[952 + chara_no]);
			if (def > 9999)
			{
				def = 9999;
			}
			if (atk > 9999)
			{
				atk = 9999;
			}
			if (mnd > 9999)
			{
				mnd = 9999;
			}
			// Equipment effect 74 halves base defense and moves that half into attack. For
			// example, def_base 300 and atk 200 give def 150 and atk 350. def is rebuilt from the
			// uncapped base, and this runs after the 9999 caps.
			if (this.soubi_kouka_chk(app, i, 74) != 0)
			{
				def = (def_base = def_base / 2);
				atk += def_base;
			}
			// Weapon ids of 60 or more add get_equ_wep_atk on top of the capped attack.
			if (app.scr_hensu[514 + chara_no] >= 60)
			{
				atk += this.get_equ_wep_atk(app, chara_no, 0);
			}
			// Armor ids of 172 or more index amr_def_tbl from 172 onward, so id 175 reads entry 3.
			if (app.scr_hensu[522 + chara_no] >= 172)
			{
				def += (int)this.amr_def_tbl[app.scr_hensu[522 + chara_no] - 172];
			}
			int lv = this.chr_para_get(app, chara_no, 8);
			int pm_w_lv = this.chr_para_get(app, chara_no, 6);
			// Max HP is a three-entry sum with no cap.
			int hp_max = app.scr_hensu[418 + chara_no] + app.scr_hensu[554 + chara_no] + app.scr_hensu[730 + chara_no];
			int sp_max = (int)app.scr_hensu[410 + chara_no];
			// Party members pass -(1 + chara_no), so slots get -1, -2 and so on, while enemies
			// later pass monster_dat_tbl[..][0]. The slot index i is passed as the area.
			this.btl_chr_make(app, 0, lv, pm_w_lv, hp_max, sp_max, atk, atk_base, def, def_base, mnd, mnd_base, agl, -(1 + chara_no), (int)this.btl_ptn_start[chara_no], (int)app.scr_hensu[864 + chara_no], 1, i, (int)app.scr_hensu[738 + chara_no], 0);
			this.jskill_chk(app, i);
			if (this.soubi_kouka_chk(app, i, 82) != 0)
			{
				app.btl_chr_flg3[i] |= 16;
			}
			// Effect KEY_DIR_4 refills HP and SP in both the current and write arrays. It also
			// stores them back into the script variables, including scr_hensu[410], the SP source
			// read above.
			if (this.soubi_kouka_chk(app, i, gameSystem.KEY_DIR_4) != 0)
			{
				app.btl_chr_hp[i] = app.btl_chr_hp_write[i] = app.btl_chr_hp_max[i];
				app.btl_chr_sp[i] = app.btl_chr_sp_write[i] = app.btl_chr_sp_max[i];
				this.sint_set2(app, app.scr_hensu, 394 + chara_no, 1115 + chara_no, app.btl_chr_hp[i]);
				app.scr_hensu[410 + chara_no] = (short)app.btl_chr_sp[i];
			}
			// The value returned by effect KEY_DIR_5 is the amount handed to para_all_up_set.
			int up_val = this.soubi_kouka_chk(app, i, gameSystem.KEY_DIR_5);
			if (up_val != 0)
			{
				this.para_all_up_set(app, i, up_val, gameSystem.KEY_DIR_6);
			}
			// Party scale rises with slot: slot 0 gets 1.5 - 0.075 * 3 = 1.275 and slot 3 gets
			// 1.5. The _kp arrays keep a copy of the values just set.
			app.btl_chr_scale_kp[i, 0] = (float)(app.btl_chr_scale[i, 0] = 1.5f - 0.075f * (4f - (float)(i + 1)));
			app.btl_chr_scale_kp[i, 1] = (float)(app.btl_chr_scale[i, 1] = 1.5f - 0.075f * (4f - (float)(i + 1)));
			app.btl_chr_scale_kp[i, 2] = (float)(app.btl_chr_scale[i, 2] = 1f);
			// In the scr_flg[142] mode, scr_hensu[KEY_DIR_4] * 3 + scr_hensu[KEY_DIR_5] selects a
			// rule set. For example, 3 and 0 give 9, which applies a stat change to every party
			// member. The same combined value is tested later for 11, 1 and 4.
			if (app.scr_flg[142] != 0 && (int)(app.scr_hensu[gameSystem.KEY_DIR_4] * 3 + app.scr_hensu[gameSystem.KEY_DIR_5]) == 9)
			{
				this.kyoutuu_stat_set(app, i, gameSystem.KEY_DIR_SC_DN, 0, 100, 0, 0);
			}
			i++;
		}
		this.btl_brain_set(app);
		app.battle_flg = true;
		work = 0;
		// scr_hensu[317] is the encounter id. now_monster_set is called only on a first attempt,
		// while monster_set and the name lookup run every time.
		work = (int)app.scr_hensu[317];
		area = 0;
		if (app.btl_retry_flg == 0)
		{
			this.now_monster_set(app, work);
		}
		this.monster_set(app, work);
		this.btl_mon_name_get(app, work);
		this.area_data_del(app, -1);
		// work becomes the running count of placed enemies and doubles as their compact index. A
		// skipped group slot reaches continue before work++, so it uses no index.
		work = 0;
		int grp_num = 0;
		app.wlong_emy_num = 0;
		int enemy_lv_max = 0;
		// Counts non-empty group slots (empty is -1). With one group, the enemy in slot 0 is moved
		// to area 8.
		j = 0;
		while (j < 6)
		{
			if (app.now_monster_group_tbl[j] != -1)
			{
				grp_num++;
			}
			j++;
		}
		int set_num;
		j = (set_num = 0);
		app.leader_kouka = -1;
		app.middle_emy_flg = false;
		app.big_emy_flg = (app.emy_heni_flg = (app.emy_taru_iwa_flg = (app.leader_emy_flg = false)));
		// Random placement picks area 4 plus an offset and rejects offsets 2, 5 and 8, which are
		// areas 6, 9 and 12. Size type 4 draws from 4..9 and also needs area + 3 free. The first
		// placed enemy draws only 4 or 5, and others draw from 4..12. Each search gives up after
		// 200 tries, and the enemy is then skipped.
		for (i = 0; i < 6; i++)
		{
			if (app.now_monster_group_tbl[i] >= 0)
			{
				emy_idx = work;
				// Encounter ids of 150 or more skip the random search and use a fixed layout.
				// Group slot i maps to areas 4, 5, 7, 8, 10 and 11.
				if (app.scr_hensu[317] < 150)
				{
					if (app.btl_retry_flg == 0)
					{
						int try_cnt = 0;
						if (this.area_free_chk(app, (int)app.monster_dat_tbl[emy_idx][1], grp_num) == 0)
						{
							continue;
						}
						if (app.monster_dat_tbl[emy_idx][1] == 4)
						{
							do
							{
								area = 4 + this.srnd(app) % 6;
								try_cnt++;
								if (try_cnt >= 200)
								{
									break;
								}
							}
							while ((area - 4) % 3 == 2 || this.area_chr_chk(app, area, 1) != 0 || this.area_chr_chk(app, area + 3, 1) != 0);
						}
						else if (work == 0)
						{
							area = 4 + this.srnd(app) % 2;
						}
						else if (app.monster_dat_tbl[emy_idx][1] == 1)
						{
							do
							{
								area = 4 + this.srnd(app) % 9;
								try_cnt++;
								if (try_cnt >= 200)
								{
									break;
								}
							}
							while ((area - 4) % 3 == 2 || this.area_chr_chk(app, area, 1) != 0);
						}
						else
						{
							do
							{
								area = 4 + this.srnd(app) % 9;
								try_cnt++;
								if (try_cnt >= 200)
								{
									break;
								}
							}
							while ((area - 4) % 3 == 2 || this.area_chr_chk(app, area, 1) != 0);
						}
						// This override is still skipped if the search above exhausted its 200
						// tries.
						if (grp_num <= 1 && i == 0)
						{
							area = 8;
						}
						if (try_cnt >= 200)
						{
							continue;
						}
					}
					else if (app.mon_set_area_tbl[emy_idx] >= 0)
					{
						area = (int)app.mon_set_area_tbl[emy_idx];
					}
					else
					{
						continue;
					}
				}
				else
				{
					int[] array = new int[]
					{
						0,
						1,
						3,
						4,
						6,
						7
					};
					area = 4 + array[i];
				}
				set_num++;
				app.big_emy_flg = (app.big_emy_flg2 = false);
				app.mon_set_area_tbl[emy_idx] = (short)area;
				// Enemy scale is monster_dat_tbl[..][2] read as a percent. Group id 2 gets x1.4,
				// ids 0, 1 and 355 get x1.0, and all others get x1.5, so 80 becomes 1.2. Enemy
				// rows in battle arrays start after the party, at emy_idx + btl_ply_max.
				if (app.now_monster_group_tbl[i] == 2)
				{
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] = app.monster_dat_tbl[emy_idx][2] * 1.4f / 100f;
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] = app.monster_dat_tbl[emy_idx][2] * 1.4f / 100f;
				}
				else if (app.now_monster_group_tbl[i] == 0 || app.now_monster_group_tbl[i] == 1 || app.now_monster_group_tbl[i] == 355)
				{
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] = (float)app.monster_dat_tbl[emy_idx][2] / 100f;
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] = (float)app.monster_dat_tbl[emy_idx][2] / 100f;
				}
				else
				{
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] = app.monster_dat_tbl[emy_idx][2] * 1.5f / 100f;
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] = app.monster_dat_tbl[emy_idx][2] * 1.5f / 100f;
				}
				app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 2] = 1f;
				this.area_emy_idx_set(app, area, emy_idx + (int)app.btl_ply_max, (int)app.monster_dat_tbl[emy_idx][1]);
				if (app.btl_retry_flg == 0)
				{
					// Variant memory is cleared only on a first attempt, so a retry sees the flags
					// rolled before and recreates the same variants.
					app.kp_small_emy_flg[emy_idx] = (app.kp_big_emy_flg[emy_idx] = (app.kp_leader_emy_flg[emy_idx] = (app.kp_kachin_emy_flg[emy_idx] = false)));
				}
				// Rule set 11 gives every enemy bit 134217728 and the kachin flag without rolling.
				if (app.scr_flg[142] != 0 && (int)(app.scr_hensu[gameSystem.KEY_DIR_4] * 3 + app.scr_hensu[gameSystem.KEY_DIR_5]) == 11)
				{
					app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] |= 134217728;
					app.kp_kachin_emy_flg[emy_idx] = true;
					app.emy_heni_flg = true;
				}
				else if (app.btl_esc_flg && this.player_num_get(app) >= 4 && app.now_monster_group_tbl[i] != gameSystem.KEY_DIR_15)
				{
					if (!flag)
					{
						int heni_per = 0;
						bool flag3;
						bool flag4;
						flag4 = (flag3 = false);
						if (heni_per != -1)
						{
							// Equipment effect 85 is a percent chance, on a first attempt, to
							// force a big variant.
							if (app.btl_retry_flg == 0 && this.srnd(app) % 100 < this.soubi_kouka_chk(app, -1, 85))
							{
								flag3 = true;
							}
							// A size variant triggers when the roll modulo KEY_DIR_16 is at most
							// heni_per on a first attempt, when a stored variant exists on a
							// retry, or when it is forced.
							if ((this.srnd(app) % gameSystem.KEY_DIR_16 <= heni_per && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && (app.kp_big_emy_flg[emy_idx] || app.kp_small_emy_flg[emy_idx])) || flag3 || flag4)
							{
								flag = true;
								// The variant is big 70% of the time unless small was stored; a
								// stored big or the equipment force always gives big. Big means
								// bit 4194304, a red tint, x1.1 scale for size types 1, 4 and 2 or
								// x1.2 otherwise, and 5 off btl_short_cut_num.
								if ((this.srnd(app) % 100 < 70 && !app.kp_small_emy_flg[emy_idx] && !flag4) || app.kp_big_emy_flg[emy_idx] || flag3)
								{
									app.btl_short_cut_num -= 5;
									app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] |= 4194304;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 0] = 1f;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 1] = 0.1f;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 2] = 0.1f;
									if (app.monster_dat_tbl[emy_idx][1] == 1)
									{
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 1.1f;
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 1.1f;
									}
									else if (app.monster_dat_tbl[emy_idx][1] == 4)
									{
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 1.1f;
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 1.1f;
									}
									else if (app.monster_dat_tbl[emy_idx][1] == 2)
									{
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 1.1f;
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 1.1f;
									}
									else
									{
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 1.2f;
										app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 1.2f;
									}
									app.big_emy_flg = (app.emy_heni_flg = (app.kp_big_emy_flg[emy_idx] = true));
								}
								else
								{
									// Small means bit 16777216, a blue tint and x0.75 scale, with
									// no change to btl_short_cut_num.
									app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] |= 16777216;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 0] = 0.4f;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 1] = 0.4f;
									app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 2] = 1f;
									app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 0.75f;
									app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 0.75f;
									app.kp_small_emy_flg[emy_idx] = (app.emy_heni_flg = true);
								}
							}
						}
					}
					// At most one leader per battle. A leader gets bit 67108864, a yellow tint,
					// x1.1 scale and 3 off btl_short_cut_num. Its monster_dat_tbl[..][4] becomes
					// leader_kouka, which is applied to the other enemies after all are built.
					if (!app.leader_emy_flg)
					{
						int leader_per = 0;
						bool flag5 = false;
						if (((this.srnd(app) % gameSystem.KEY_DIR_26 <= leader_per || flag5) && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && app.kp_leader_emy_flg[emy_idx]))
						{
							flag2 = true;
							app.btl_short_cut_num -= 3;
							app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] |= 67108864;
							app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 0] = 1f;
							app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 1] = 1f;
							app.btl_chr_col[emy_idx + (int)app.btl_ply_max, 2] = 0f;
							app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= 1.1f;
							app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1] *= 1.1f;
							app.leader_emy_flg = (app.kp_leader_emy_flg[emy_idx] = true);
							app.leader_kouka = (sbyte)app.monster_dat_tbl[emy_idx][4];
							app.emy_heni_flg = true;
						}
					}
					// The kachin roll applies only while monster_dat_tbl[..][9] is not -1. It
					// passes when the roll modulo KEY_DIR_ANA_ALL is 0 or when equipment effect
					// 87's percent chance hits, and it costs 10 off btl_short_cut_num.
					if (app.monster_dat_tbl[emy_idx][9] != -1)
					{
						bool flag6 = false;
						if (this.srnd(app) % 100 < this.soubi_kouka_chk(app, -1, 87))
						{
							flag6 = true;
						}
						if (((this.srnd(app) % gameSystem.KEY_DIR_ANA_ALL <= 0 || flag6) && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && app.kp_kachin_emy_flg[emy_idx]))
						{
							app.btl_short_cut_num -= 10;
							app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] |= 134217728;
							app.kp_kachin_emy_flg[emy_idx] = true;
							app.emy_heni_flg = true;
						}
					}
				}
				// These copies now include the variant multipliers.
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 0] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0];
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 1] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1];
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 2] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 2];
				if (enemy_lv_max < (int)app.btl_emy_lv[work])
				{
					enemy_lv_max = (int)app.btl_emy_lv[work];
				}
				work++;
			}
		}
		app.takara_num = 0;
		// Adds party size minus placed enemies, so 4 members against 3 enemies adds 1.
		app.btl_short_cut_num += (short)((int)app.btl_ply_max - work);
		work = 0;
		i = 0;
		while (i < (int)app.btl_ply_max)
		{
			work += (int)app.scr_hensu[738 + app.scr_hensu[269 + i]];
			i++;
		}
		// Average party level uses integer division, so levels summing to 121 over 3 members give
		// 40.
		app.btl_chr_lv_ave = (sbyte)(work / (int)app.btl_ply_max);
		app.btl_emy_max_lv = (sbyte)(enemy_lv_max * this.slv_late[(int)app.scr_flg[140]] / 100);
		if (app.btl_esc_flg && (app.sys_save[45] & 1) != 0)
		{
			// Adds the average party level minus the highest enemy level scaled by slv_late
			// percent. For example, 40 against 30 at rate 100 adds 10. Together with the variant
			// penalties, this decides whether the quick resolution below runs.
			app.btl_short_cut_num += (short)(work / (int)app.btl_ply_max - enemy_lv_max * this.slv_late[(int)app.scr_flg[140]] / 100);
		}
		else
		{
			app.btl_short_cut_num = 0;
		}
		app.fast_emy_num = 0;
		i = 0;
		// btl_chr_max - btl_ply_max counts the enemies already built, because each btl_chr_make
		// adds the new character at btl_chr_max - 1, as used just after. An index whose stored
		// area is negative is not built.
		while (i < 6)
		{
			if (app.now_monster_group_tbl[i] >= 0 && app.mon_set_area_tbl[(int)(app.btl_chr_max - app.btl_ply_max)] >= 0)
			{
				emy_idx = (int)(app.btl_chr_max - app.btl_ply_max);
				int mon_hp = app.monster_dat_tbl[emy_idx][6];
				int mon_sp = app.monster_dat_tbl[emy_idx][7];
				int mon_agl = app.monster_dat_tbl[emy_idx][12];
				area = (int)app.mon_set_area_tbl[emy_idx];
				int size_type = app.monster_dat_tbl[emy_idx][1];
				if (grp_num <= 1 && i == 0 && size_type != 8)
				{
					area = 8;
				}
				// Group ids below KEY_DIR_16 multiply HP and SP by 100, and bit 1 of
				// monster_dat_tbl[..][21] multiplies them by a further 10.
				if (app.now_monster_group_tbl[i] < gameSystem.KEY_DIR_16)
				{
					mon_hp *= 100;
					mon_sp *= 100;
				}
				if ((app.monster_dat_tbl[emy_idx][21] & 1) != 0)
				{
					mon_hp *= 10;
					mon_sp *= 10;
				}
				int sp_rate;
				int hp_rate;
				int spd_rate;
				int def_rate;
				int atk_rate;
				// Every rate starts at 100 percent and is scaled by the difficulty tables indexed
				// by scr_flg[140]. Attack uses the defense table game_lv_def_late.
				atk_rate = (def_rate = (hp_rate = (spd_rate = (sp_rate = 100))));
				sp_rate = sp_rate * (int)this.game_lv_late[(int)app.scr_flg[140]] / 100;
				spd_rate = spd_rate * (int)this.game_lv_spd_late[(int)app.scr_flg[140]] / 100;
				hp_rate = hp_rate * (int)this.game_lv_late[(int)app.scr_flg[140]] / 100;
				def_rate = def_rate * (int)this.game_lv_def_late[(int)app.scr_flg[140]] / 100;
				atk_rate = atk_rate * (int)this.game_lv_def_late[(int)app.scr_flg[140]] / 100;
				atk_rate = atk_rate * 100 / 100;
				def_rate = def_rate * 100 / 100;
				// 20971520 is the big bit 4194304 plus the small bit 16777216. A big variant
				// replaces the difficulty rates with fixed ones and raises size type 0 to 1. A
				// small variant sets only defense to 75 and speed to 200.
				if ((app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] & 20971520) != 0)
				{
					if ((app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] & 4194304) != 0)
					{
						sp_rate = 200;
						spd_rate = 75;
						hp_rate = 300;
						def_rate = 135;
						atk_rate = 200;
						if (size_type == 0)
						{
							size_type = 1;
						}
					}
					else
					{
						def_rate = 75;
						spd_rate = 200;
					}
				}
				// Leader multipliers stack on the current rates, so an HP rate of 100 becomes 150.
				if ((app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] & 67108864) != 0)
				{
					sp_rate = sp_rate * 125 / 100;
					spd_rate = spd_rate * 125 / 100;
					hp_rate = hp_rate * 150 / 100;
					def_rate = def_rate * 125 / 100;
					atk_rate = atk_rate * 125 / 100;
				}
				// Adds 8 percentage points per step of scr_hensu[KEY_DIR_5] to every rate.
				if (app.scr_flg[142] != 0)
				{
					sp_rate += (int)(app.scr_hensu[gameSystem.KEY_DIR_5] * 8);
					spd_rate += (int)(app.scr_hensu[gameSystem.KEY_DIR_5] * 8);
					hp_rate += (int)(app.scr_hensu[gameSystem.KEY_DIR_5] * 8);
					def_rate += (int)(app.scr_hensu[gameSystem.KEY_DIR_5] * 8);
					atk_rate += (int)(app.scr_hensu[gameSystem.KEY_DIR_5] * 8);
				}
				// A kachin enemy has its table defense set to -1 for good. Its HP rate drops to 10
				// when base HP is at least 10, so 500 becomes 50.
				if ((app.btl_chr_flg2[emy_idx + (int)app.btl_ply_max] & 134217728) != 0)
				{
					app.monster_dat_tbl[emy_idx][9] = -1;
					if (mon_hp >= 10)
					{
						hp_rate = 10;
					}
				}
				// These encounters reset every rate except attack to 100, and zero HP becomes
				// 9999999.
				if (app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 195)
				{
					def_rate = (hp_rate = (spd_rate = (sp_rate = 100)));
					if (mon_hp == 0)
					{
						mon_hp = 9999999;
					}
				}
				if (app.scr_flg[29] != 0 && app.scr_hensu[317] == 150)
				{
					sp_rate = 1000000;
					spd_rate = 1000000;
					hp_rate = 2000000;
					def_rate = 10000;
					atk_rate = 100000;
				}
				// With defense at -1 the rate is 100, so btl_chr_make receives -1 as defense.
				if (app.monster_dat_tbl[emy_idx][9] == -1)
				{
					def_rate = 100;
				}
				this.mon_zukan_set(app, app.now_monster_group_tbl[i], 1);
				// Mirrored enemies are checked with the low 8 bits of their id, or -1 when the id
				// is negative, and flipped by negating x scale. The copies are refreshed after the
				// flip.
				if (this.hanten_emy_chk((app.monster_dat_tbl[emy_idx][0] >= 0) ? (app.monster_dat_tbl[emy_idx][0] & 255) : -1) != 0)
				{
					app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0] *= -1f;
				}
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 0] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 0];
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 1] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 1];
				app.btl_chr_scale_kp[emy_idx + (int)app.btl_ply_max, 2] = app.btl_chr_scale[emy_idx + (int)app.btl_ply_max, 2];
				// Each scaled HP and SP value is passed twice, and base defense is passed as 0.
				// The area may differ from the stored one because of the single-group override to
				// area 8.
				this.btl_chr_make(app, 1, mon_hp * hp_rate / 100, mon_hp * hp_rate / 100, mon_sp * sp_rate / 100, mon_sp * sp_rate / 100, app.monster_dat_tbl[emy_idx][8] * atk_rate / 100, app.monster_dat_tbl[emy_idx][8] * atk_rate / 100, app.monster_dat_tbl[emy_idx][9] * def_rate / 100, 0, app.monster_dat_tbl[emy_idx][10] * sp_rate / 100, app.monster_dat_tbl[emy_idx][11] * sp_rate / 100 * 100 / 100, mon_agl * spd_rate / 100, app.monster_dat_tbl[emy_idx][0], 0, 0, size_type, area, 0, app.monster_dat_tbl[emy_idx][21]);
				this.area_emy_idx_set(app, area, (int)(app.btl_chr_max - 1), (int)app.monster_dat_tbl[emy_idx][1]);
				app.btl_emy_no[emy_idx] = (short)app.now_monster_group_tbl[i];
				int skill_no = app.monster_dat_tbl[emy_idx][20] - 1;
				if (app.monster_dat_tbl[emy_idx][20] != 0)
				{
					this.monster_skill_tbl_set(app, emy_idx, skill_no, 5);
				}
				// Bit 256 marks an object enemy. Its agility moves into takara_spd and is set to 0
				// in battle. Ids 269..274 and KEY_DIR_15 get no item, and KEY_DIR_15 is marked as
				// empty. Its animation slot is 13 plus its enemy index.
				if ((app.monster_dat_tbl[emy_idx][21] & 256) != 0)
				{
					if (app.btl_retry_flg != 0)
					{
						this.btl_obj_animation_req((int)(13 + app.btl_chr_max - 1 - app.btl_ply_max), this.emy_anime_name_tbl[0], 0f, 0);
						this.obj_ani_end_set(app, (int)(13 + app.btl_chr_max - 1 - app.btl_ply_max), this.emy_anime_name_tbl[1]);
					}
					if ((app.btl_emy_no[emy_idx] < 269 || app.btl_emy_no[emy_idx] >= 275) && app.btl_emy_no[emy_idx] != gameSystem.KEY_DIR_15)
					{
						this.get_kibako_item_set(app, emy_idx);
					}
					if (app.btl_emy_no[emy_idx] == gameSystem.KEY_DIR_15)
					{
						app.takara_kara_flg[emy_idx] = true;
					}
					app.takara_spd[emy_idx] = app.btl_chr_agl[(int)(app.btl_chr_max - 1)];
					app.btl_chr_agl[(int)(app.btl_chr_max - 1)] = 0;
					app.takara_num++;
					app.emy_taru_iwa_flg = true;
				}
				else if ((app.monster_dat_tbl[emy_idx][21] & 16384) != 0 && app.btl_short_cut_num < gameSystem.KEY_DIR_2)
				{
					this.btl_obj_animation_req((int)(13 + (app.btl_chr_max - 1 - app.btl_ply_max)), this.emy_anime_name_tbl[2], 0f, 0);
					this.obj_ani_end_set(app, (int)(13 + (app.btl_chr_max - 1 - app.btl_ply_max)), this.emy_anime_name_tbl[0]);
				}
				app.btl_mst_thk[emy_idx] = (short)app.monster_dat_tbl[emy_idx][19];
				// Walks (percent, value) pairs of the tag table two entries at a time and takes
				// the value of the first pair whose roll succeeds. The loop stops only when a roll
				// passes, so it relies on an entry that eventually succeeds, such as 100.
				int thk_idx = 0;
				while (true)
				{
					int thk_per = (int)this.btl_mon_tag_thk_tbl[(int)this.btl_mon_thk_tbl[(int)app.btl_mst_thk[emy_idx]][0]][thk_idx];
					if (this.srnd(app) % 100 < thk_per)
					{
						break;
					}
					thk_idx += 2;
				}
				app.btl_mst_tag_thk[emy_idx] = this.btl_mon_tag_thk_tbl[(int)this.btl_mon_thk_tbl[(int)app.btl_mst_thk[emy_idx]][0]][thk_idx + 1];
				app.btl_mst_zoku[emy_idx] = (sbyte)app.monster_dat_tbl[emy_idx][13];
				this.jskill_chk(app, emy_idx + (int)app.btl_ply_max);
				app.btl_mst_max++;
				app.fast_emy_num++;
			}
			i++;
		}
		// Leader effects skip enemies with the leader bit. Effect 14 also clears bit 262144, since
		// -262145 is the complement of 262144.
		if (app.leader_kouka == 14)
		{
			j = (int)app.btl_ply_max;
			while (j < (int)app.btl_chr_max)
			{
				if ((app.btl_chr_flg2[j] & 67108864) == 0)
				{
					this.kyoutuu_stat_set(app, j, 11, 0, 200, 0, 0);
					app.btl_chr_flg[j] &= -262145;
				}
				j++;
			}
		}
		else if (app.leader_kouka == gameSystem.KEY_DIR_1)
		{
			j = (int)app.btl_ply_max;
			while (j < (int)app.btl_chr_max)
			{
				if ((app.btl_chr_flg2[j] & 67108864) == 0)
				{
					this.kyoutuu_stat_set(app, j, 8, 0, 200, 0, 0);
				}
				j++;
			}
		}
		else if (app.leader_kouka == gameSystem.KEY_DIR_2)
		{
			j = (int)app.btl_ply_max;
			while (j < (int)app.btl_chr_max)
			{
				if ((app.btl_chr_flg2[j] & 67108864) == 0)
				{
					this.kyoutuu_stat_set(app, j, gameSystem.KEY_DIR_2, 0, 200, 0, 0);
				}
				j++;
			}
		}
		// Equipment effect KEY_DIR_ANA_ALL lowers every enemy's parameters. When any enemy exists
		// it sets up_ofs to KEY_DIR_10, which is then used by the rule-set-1 boost below.
		int down_val = this.soubi_kouka_chk(app, -1, gameSystem.KEY_DIR_ANA_ALL);
		int up_ofs = 0;
		if (down_val != 0)
		{
			j = (int)app.btl_ply_max;
			while (j < (int)app.btl_chr_max)
			{
				this.para_all_down_set(app, j, down_val, 100, 0, 0);
				up_ofs = gameSystem.KEY_DIR_10;
				j++;
			}
		}
		if (app.scr_flg[142] != 0)
		{
			if ((int)(app.scr_hensu[gameSystem.KEY_DIR_4] * 3 + app.scr_hensu[gameSystem.KEY_DIR_5]) == 1)
			{
				j = (int)app.btl_ply_max;
				while (j < (int)app.btl_chr_max)
				{
					this.para_all_up_set(app, j, gameSystem.KEY_DIR_ANA_ALL, up_ofs);
					j++;
				}
			}
			else if ((int)(app.scr_hensu[gameSystem.KEY_DIR_4] * 3 + app.scr_hensu[gameSystem.KEY_DIR_5]) == 4)
			{
				// Rule set 4 turns every party member around by setting vector 1 and negating x
				// scale.
				j = 0;
				while (j < (int)app.btl_ply_max)
				{
					app.btl_chr_vector[j] = 1;
					this.M_postScale(0 + app.scr_hensu[269 + j], app.btl_chr_scale[j, 0] * -1f, app.btl_chr_scale[j, 1], app.btl_chr_scale[j, 2]);
					j++;
				}
			}
		}
		this.btl_chr_pos_set(app);
		this.obj_size_set(app);
		this.btl_cam_alpha_tra_reset(app, 0);
		this.que_tbl_fset(app, 0, 0, (int)app.btl_chr_max);
		// The base turn time is the mean agility of the first and last characters in the queue,
		// and every counter starts at that times KEY_DIR_6. The extra srnd call per character
		// shifts all later rolls.
		app.btl_act_stn_time = (short)(((int)app.btl_chr_agl[(int)app.btl_act_que_tbl[0]] + (int)app.btl_chr_agl[(int)app.btl_act_que_tbl[(int)(app.btl_chr_max - 1)]]) / 2);
		j = 0;
		while (j < (int)app.btl_chr_max)
		{
			app.btl_act_que_time_cnt[j] = (int)(app.btl_act_stn_time * gameSystem.KEY_DIR_6);
			this.srnd(app);
			j++;
		}
		// With the conditions met, roll < 10 gives a 10% preemptive strike, and equipment effect 2
		// can force one by setting border to roll + 1. Otherwise border -200 rules out both
		// outcomes for a 0..99 roll.
		int roll = this.srnd(app) % 100;
		int border;
		if (app.btl_esc_flg && app.btl_retry_flg == 0 && (int)app.btl_short_cut_num < gameSystem.KEY_DIR_2)
		{
			border = 10;
			if (this.srnd(app) % 100 < this.soubi_kouka_chk(app, -1, 2))
			{
				border = roll + 1;
			}
		}
		else
		{
			border = -200;
		}
		// A retry forces roll to just below or just above border, so the stored outcome repeats
		// even when border is -200.
		if (app.btl_retry_flg != 0)
		{
			if (app.sensei_flg)
			{
				roll = border - 1;
			}
			else if (app.fuiuchi_flg)
			{
				roll = border + 1;
			}
		}
		if (roll < border)
		{
			this.btl_que_tbl_set(app, 1);
			if (gameSystem.japan)
			{
				this.btl_msg_log_set(app, string.Empty, "先制攻撃！", gameSystem.KEY_DIR_6);
			}
			else
			{
				this.btl_msg_log_set(app, string.Empty, "Preemptive strike!", gameSystem.KEY_DIR_6);
			}
			app.sensei_flg = true;
		}
		else if (roll < border + 2 && !app.big_emy_flg && this.player_num_get(app) >= 3)
		{
			this.btl_que_tbl_set(app, 2);
			if (gameSystem.japan)
			{
				this.btl_msg_log_set(app, string.Empty, "不意をつかれた！", gameSystem.KEY_DIR_6);
			}
			else
			{
				this.btl_msg_log_set(app, string.Empty, "Caught off guard!", gameSystem.KEY_DIR_6);
			}
			app.fuiuchi_flg = true;
		}
		else
		{
			this.btl_que_tbl_set(app, 0);
		}
		this.act_tbl_copy(app);
		i = 0;
		while (i < (int)app.btl_ply_max)
		{
			// Equipment effect 83 zeroes that member's turn counter.
			if (this.soubi_kouka_chk(app, i, 83) != 0)
			{
				app.btl_act_que_time_cnt[i] = 0;
			}
			// A member with any status in mask 40704, or HP under a fifth of max (below 100 of
			// 500), gets animation 7.
			if ((app.btl_chr_stat[i] & 40704) != 0 || (int)app.btl_chr_hp[i] < app.btl_chr_hp_max[i] / 5)
			{
				this.btl_animation_req(app.scr_hensu[269 + i], 7, 0f, 0);
			}
			i++;
		}
		app.result_start_flg = false;
		app.btl_menu_move_time = 0;
		app.btl_pha = 0;
		// When the counter reaches KEY_DIR_2, every enemy is marked dead through btl_death_set.
		// The phase jumps to 5, with treasure, the log and the reward rates reset.
		if (app.btl_short_cut_num >= gameSystem.KEY_DIR_2)
		{
			this.btl_data_ini(app);
			j = (int)app.btl_ply_max;
			while (j < (int)app.btl_chr_max)
			{
				this.btl_death_set(app, j, 1);
				app.btl_chr_flg[j] &= -33;
				app.btl_chr_flg3[j] &= -33;
				j++;
			}
			app.btldeathTime = 0;
			this.shared_data.btl_scr_ofs_x = 0;
			this.shared_data.btl_scr_ofs_spd = 0;
			app.btl_pha = 5;
			this.btl_msg_log_clear(app);
			app.kibako_set_flg = (app.kibako_open_flg = false);
			app.takara_num = 0;
			app.sftKeyChg2 = 0;
			app.get_gold_late2 = 1;
			app.get_exp_late = app.get_gold_late = (app.get_exp_late2 = 1);
		}
		// Every path ends by requesting a resource unload, switching gamPha to 77 and drawing the
		// loading screen over a 960x640 fill.
		app.sync_time = 80;
		app.command_ini_wait_time = 4;
		this.GSYS.res_unload_req_flg = 1;
		app.gamPha = 77;
		this.__setColor(app, 0);
		this._fillRect(0, 0, 960, 640);
		this.draw_now_loading(app, app.sysTim, this.icade_col_par_get());
	}
}
