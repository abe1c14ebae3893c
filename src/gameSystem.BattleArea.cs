public partial class gameSystem
{
    /// <summary>
    /// Maps a battle area to a character index. Areas below 4 are searched in the party slots
    /// 0..btl_ply_max-1, and the first slot whose btl_chr_area matches wins. Areas 4 and up are
    /// read from area_emy_idx_tbl at area-4, so area 5 reads entry 1. A party area with nobody in
    /// it returns -1. An enemy area returns the table value as is, which can itself be -1 for an
    /// empty slot.
    /// </summary>
    int area_chr_idx_get(GameLib app, int area)
    {
        int n = -1;
        int i = 0;
        if (area < 4)
        {
            i = 0;
            while (i < app.btl_ply_max)
            {
                if (area == app.btl_chr_area[i])
                {
                    n = i;
                    break;
                }
                i++;
            }
        }
        else if (area >= 4)
        {
            n = app.area_emy_idx_tbl[area - 4];
        }
        return n;
    }

    /// <summary>
    /// Enemy areas from 4 up to, but not including, KEY_DIR_SC_DN return area_emy_idx_tbl[area-4].
    /// A party area is returned unchanged as its own index when it is below both 4 and btl_ply_max.
    /// Every other value falls through to btl_ply_max. For example, with btl_ply_max 3, area 2
    /// returns 2 and area 3 returns 3.
    /// </summary>
    int area_emy_idx_get(GameLib app, int area)
    {
        if (area >= 4 && area < KEY_DIR_SC_DN)
        {
            return app.area_emy_idx_tbl[area - 4];
        }
        if (area < 4 && area < app.btl_ply_max)
        {
            return area;
        }
        return app.btl_ply_max;
    }

    /// <summary>
    /// Party areas below 4 always count as occupied (1) without being checked. An enemy area
    /// returns 1 only when its area_emy_idx_tbl entry is something other than -1.
    /// </summary>
    int area_chr_chk(GameLib app, int area, int mode)
    {
        int result = 0;
        if (area >= 4)
        {
            if (app.area_emy_idx_tbl[area - 4] != -1)
            {
                result = 1;
            }
            return result;
        }
        return 1;
    }

    /// <summary>
    /// Starts the hit effect for an attack by use_idx on target tag_idx. tag_idx is passed as is to
    /// effect_request but reduced by one for the position, size and vector helpers. efe_pos_set
    /// must run first, because each effect_request call reads app.efe_pos[0..2], which that call
    /// fills.
    /// </summary>
    int btl_nor_atk_efe_set(GameLib app, int use_idx, int tag_idx, int wait_ofs)
    {
		int ret = -1;
		int w, atk_wait, dam_wait;

		// The attacker's delay is 10 plus wait_ofs, and atk_btl_wait is added when the request is
		// made. For example, wait_ofs 5 with atk_btl_wait 20 gives a wait of 35.
		atk_wait = 10 + wait_ofs;
		dam_wait = 10;
		efe_pos_set(app, tag_idx - 1, 0);

		if (use_idx < app.btl_ply_max)
		{
			// The weapon type is looked up from the character's image number in scr_hensu[269 +
			// use_idx]. That type picks the effect through get_btl_atk_efe_no.
			w = get_wep_type(app, app.scr_hensu[269 + use_idx], 0);

			// When bit 0x40000000 of btl_chr_flg2 is set, the weapon is ignored and effect 3 is
			// used. This is the same number get_btl_atk_efe_no falls back to.
			if ((app.btl_chr_flg2[use_idx] & 0x40000000) != 0)
			{
				ret = effect_request(3, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2],
				                     tag_idx, app.atk_btl_wait + atk_wait, btl_efe_size_get(app, tag_idx-1),
				                     tag_pos_vec_get(app, use_idx), tag_pos_vec_get(app, tag_idx-1));
			}
			else
			{
				ret = effect_request(get_btl_atk_efe_no(app, w), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2],
				                     tag_idx, app.atk_btl_wait + atk_wait, btl_efe_size_get(app, tag_idx-1),
				                     tag_pos_vec_get(app, use_idx), tag_pos_vec_get(app, tag_idx-1));
			}
		}
		else
		{
			// An enemy's object slot is KEY_DIR_SC_DN plus its offset from btl_ply_max, so the
			// first enemy uses slot KEY_DIR_SC_DN. now_act_ply_obj_idx and now_act_ply_obj are
			// shared state, and they are set before the request is made.
			now_act_ply_obj_idx = (byte)(KEY_DIR_SC_DN + use_idx - app.btl_ply_max);
			now_act_ply_obj = GSYS.cobj_data_obj[KEY_DIR_SC_DN + use_idx - app.btl_ply_max];
			// btl_mon_atk_efe_dat holds a pair per monster image number: the even entry is the
			// effect number and the odd entry is extra wait added to dam_wait. Image 3, for
			// example, reads entries 6 and 7.
			ret = effect_request(btl_mon_atk_efe_dat[app.btl_chr_img_no[use_idx] * 2],
			                     app.efe_pos[0], app.efe_pos[1], app.efe_pos[2],
				                 tag_idx, dam_wait + btl_mon_atk_efe_dat[app.btl_chr_img_no[use_idx] * 2 + 1],
			                     btl_efe_size_get(app, tag_idx-1), tag_pos_vec_get(app, use_idx), tag_pos_vec_get(app, tag_idx-1));
		}
		return ret;
    }

	/// <summary>
	/// Turns a weapon type into an effect number. Types below 4 that are inside buki_effect_no_tbl
	/// are looked up there. Type 4 and up, or a type past the table's end, gives 3.
	/// </summary>
	int get_btl_atk_efe_no(GameLib app, int ply)
	{
		int efrNo = 3;		// 汎用特殊攻撃魔法エフェクト

		if (ply < 4)
		{
			if (ply < buki_effect_no_tbl.Length)
				efrNo = buki_effect_no_tbl[ply];
			else
				efrNo = 3;
		}
		return efrNo;
	}

	/// <summary>
	/// Brings character idx back to life. It sets HP, keeps only selected flag bits, clears the
	/// status word and requeues the character. Party members also get their facing, script HP and
	/// animation restored. Enemies get their scale, area slot, attribute and event counters
	/// rebuilt.
	/// </summary>
	void revival_set(GameLib app, int idx, int dat)
	{
		if (dat > 0)
		{
			// A positive dat is a percentage of max HP, truncated by integer division. For
			// example, max 500 with dat 30 gives 150.
			app.btl_chr_hp[idx] = app.btl_chr_hp_max[idx] * dat / 100;
		}
		else
		{
			// A dat of zero or below sets a fixed 12000 HP, capped at the character's maximum.
			app.btl_chr_hp[idx] = 100 * 120;
			if (app.btl_chr_hp[idx] > app.btl_chr_hp_max[idx])
			{
				app.btl_chr_hp[idx] = app.btl_chr_hp_max[idx];
			}
		}

		app.btl_chr_hp_write[idx] = app.btl_chr_hp[idx];
		// These are AND masks, so each flag word keeps only the listed bits and every other flag
		// on the revived character is cleared.
		app.btl_chr_flg[idx] &= 0x02000000;		// 復活
		app.btl_chr_flg2[idx] &= 0x0d400400;
		app.btl_chr_flg3[idx] &= 0x00010094;
		app.btl_chr_stat[idx] = 0;
		app.btl_act_que_time_cnt[idx] = app.btl_act_stn_time * KEY_DIR_6;
		// The death count must drop before the queue index is computed. The revived index then
		// lands right after the living entries: with btl_chr_max 8 and death going from 3 to 2, it
		// goes into slot 5.
		app.btl_chr_death--;

		app.btl_act_que_tbl[app.btl_chr_max - app.btl_chr_death - 1] = (short)idx;

		if (idx < app.btl_ply_max)
		{
			// 向き
			if (app.btl_chr_vector[idx] != 0)
			{
				app.btl_chr_vector[idx] = 0;
				// Resetting the facing needs the stored scale to be pushed to the model again
				// through M_postScale.
				M_postScale(0 + app.scr_hensu[269 + idx], app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
			}

			int ch = app.scr_hensu[269 + idx];	// キャラ画像番号を指定する
			// ch is the image number, so the new HP goes into the script-variable slots 394+ch and
			// 1115+ch.
			sint_set2(app, app.scr_hensu, 394 + ch, 1115 + ch, app.btl_chr_hp[idx]);
			btl_animation_req(ch, motion_chg_chk(app, idx, 0), 0f, 0);
			// btl_ply_death counts dead party members only, so it is lowered only in this branch.
			app.btl_ply_death--;
		}
		else
		{
			// 向き
			if (app.btl_chr_vector[idx] != 0)
			{
				app.btl_chr_vector[idx] = 0;
			}

			// The monster's scale is column 2 of its data taken as a percentage and multiplied by
			// 1.5. For example, 100 gives 1.5 on X and Y.
			app.btl_chr_scale[idx, 0] = app.monster_dat_tbl[idx - app.btl_ply_max][2] * 1.5f / 100.0f;
			app.btl_chr_scale[idx, 1] = app.monster_dat_tbl[idx - app.btl_ply_max][2] * 1.5f / 100.0f;
			// hanten_emy_chk gets the low byte of column 0, or -1 when that column is negative. A
			// nonzero result mirrors the sprite by negating the X scale.
			if (hanten_emy_chk(app.monster_dat_tbl[idx - app.btl_ply_max][0] >= 0 ? app.monster_dat_tbl[idx - app.btl_ply_max][0] & 0xFF : -1) != 0)
			{
				app.btl_chr_scale[idx, 0] *= -1;
			}
			M_postScale(KEY_DIR_SC_DN + idx - app.btl_ply_max, app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);

			app.btl_mst_max += 1;
			app.btl_chr_death_turn[idx - app.btl_ply_max] = 0;
			app.btl_mst_zoku[idx - app.btl_ply_max] = (sbyte)app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_SC_DN];
			// The enemy is registered in its area again so that the area lookups above can find
			// it.
			area_emy_idx_set(app, app.btl_chr_area[idx], idx, app.btl_chr_size[idx]);

			// The per-monster event counters and checks are cleared, KEY_DIR_6 entries each.
			for (int i=0; i<KEY_DIR_6; i++)
			{
				app.btl_mon_ev_cnt[idx - app.btl_ply_max][i] =0;
				app.btl_mon_ev_chk[idx - app.btl_ply_max][i] = false;
			}
		}

		act_tbl_copy(app);

		// After act_tbl_copy runs, the revived index is also written to btl_act_que_tbl_back at
		// the same slot used in the main queue.
		app.btl_act_que_tbl_back[app.btl_chr_max - app.btl_chr_death - 1] = (short)idx;

		// J魂
		jskill_chk(app, idx);
	}

	/// <summary>
	/// Returns 0 when the skill can be used, or a nonzero reason code. A pending selection
	/// (btl_skl_use_select not -1) blocks every other skill with 1. In mode 1, a shortage of SP
	/// gives 1. Any other mode is a separate path that gives 1 for a disallowed skill kind, 2 for a
	/// shortage of SP and 3 for an attribute mismatch.
	/// </summary>
	int skill_use_chk(GameLib app, int chr, int skill_no, int sp, int mode)
	{
		int cost;
		int result = 0;
		int up;

		if (app.btl_skl_use_select != -1 && app.btl_skl_use_select != skill_no)
		{
			return 1;
		}

		if (result == 0)
		{
			if (mode == 1)
			{
				int ace = btl_narabi_idx_get(app, chr);

				// Skill numbers from 333 are combos. Their base cost is combo_cost_get times 100,
				// adjusted by ace_shouhi_sp_get for the character's position from
				// btl_narabi_idx_get.
				if (skill_no >= 333)
				{
					cost = ace_shouhi_sp_get(app, ace, combo_cost_get(app, chr, skill_no - 333) * 100, skill_no);
					if (sp < cost)
					{
						result = 1;
					}
					// Up to five component skills per combo are read from scr_hensu. For example,
					// chr 1, skill 334 and i 0 read index 3530+30+5 = 3565. Entries of -1 are
					// skipped. The first component that combo_skill_use_chk rejects sets 2,
					// replacing an earlier 1.
					for (int i=0; i<5; i++)
					{
						cost = app.scr_hensu[3530 + chr * 6 * 5 + (skill_no - 333) * 5 + i];
						if (cost != -1 && combo_skill_use_chk(app, chr, cost) == 0)
						{
							result = 2;
							break;
						}
					}
				}
				else
				{
					cost = ace_shouhi_sp_get(app, ace, skill_data_tbl[skill_no][0], skill_no);
					if (sp < cost)
					{
						result = 1;
					}
					// A skill with column 11 equal to -6 also fails with 1 while at most one
					// character is alive, unless its column 8 is KEY_DIR_8.
					if (skill_data_tbl[skill_no][11] == -6 && living_chr_get(app, 0) <= 1 && skill_data_tbl[skill_no][8] != KEY_DIR_8)
					{
						result = 1;
					}
				}
			}
			else
			{
				// In other modes, only skills whose column 2 is 10 or KEY_DIR_SC_UP, or whose
				// column 8 or 9 is 250 or 133, pass this first test.
				if (skill_data_tbl[skill_no][2] != 10 && skill_data_tbl[skill_no][2] != KEY_DIR_SC_UP
					&& skill_data_tbl[skill_no][8] != 250 && skill_data_tbl[skill_no][9] != 250
					&& skill_data_tbl[skill_no][8] != 133 && skill_data_tbl[skill_no][9] != 133)
				{
					result = 1;
				}
				else if (sp < ace_shouhi_sp_get(app, btl_narabi_idx_get(app, chr), skill_data_tbl[skill_no][0], skill_no))
				{
					result = 2;
				}
				// The attribute check can raise a 0 or a 2 to 3, but it never hides a 1.
				if (result != 1 && chr_zoku_chk(app, chr, skill_no) == 0)
				{
					result = 3;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Scales a base damage through a fixed chain of percentage steps in long arithmetic. Each step
	/// truncates, so the order of the steps changes the result. Mode 0 applies physical modifiers
	/// and mode 1 applies magic ones, then shared modifiers follow. The loop body runs once.
	/// </summary>
	int add_para_hosei_dam_get(GameLib app, int use_idx, int target_idx, int dam, int mode)
	{
		int i;
		int cnt, x;
		int use_ply = use_idx;
		long tmp_dam = dam;
		long dam_cal;
		long tmp_hold;
		long max_clar = dam;

		for (x = 1, cnt = 0; cnt < x; cnt++)
		{
			if (mode == 0)
			{
				// 攻撃の力補正
				if (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx] != 0)
				{
					if (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx] > 0)
					{
						// When the combined strength bonus is positive, the first term counts
						// double: add_str 10 with add_str2 5 gives +25%, turning 200 into 250. A
						// negative total is applied as a plain sum.
						tmp_dam += tmp_dam * ((app.btl_chr_add_str[use_idx] * 2) + app.btl_chr_add_str2[use_idx]) / 100;
					}
					else
					{
						tmp_dam += tmp_dam * (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx]) / 100;
					}
				}

				// 攻撃の防御
				if (skill_data_tbl[app.skillIdxSta][8] != 174 || app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx] < 0)
				{
					if (app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx] != 0)
					{
						tmp_dam -= tmp_dam * (app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx]) / 100;
					}
				}

				// 大将の啖呵
				if (app.leader_kouka == 0 && use_idx >= app.btl_ply_max)
				{
					tmp_dam += tmp_dam / 4;
				}
				else if (app.leader_kouka == 1 && target_idx >= app.btl_ply_max)
				{
					tmp_dam -= tmp_dam / 4;
				}

				// 弱体効果所持
				tmp_hold = soubi_kouka_chk(app, use_idx, 75);
				if (tmp_hold != 0)
				{
					tmp_dam -= tmp_dam * tmp_hold / 100;
				}

				// 弱体効果所持
				tmp_hold = soubi_kouka_chk(app, target_idx, 75);
				if (tmp_hold != 0)
				{
					tmp_dam -= tmp_dam * tmp_hold / 100;
				}

				// 攻撃力強化
				tmp_hold = soubi_kouka_chk(app, use_idx, 66);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}

				// 攻撃力強化
				tmp_hold = soubi_kouka_chk(app, target_idx, 66);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}
			else if (mode == 1)
			{
				// 攻撃魔の力補正
				if (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx] != 0)
				{
					if (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx] > 0)
					{
						tmp_dam += tmp_dam * ((app.btl_chr_add_mnd[use_idx] * 2) + app.btl_chr_add_mnd2[use_idx]) / 100;
					}
					else
					{
						tmp_dam += tmp_dam * (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx]) / 100;
					}
				}

				// 攻撃魔の防御
				if (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] != 0)
				{
					// A lowered magic defense doubles its first term, so mdef -10 with mdef2 0
					// counts as -20 and turns 200 into 240. A skill whose column 8 is 220 ignores
					// positive magic defense only.
					if (skill_data_tbl[app.skillIdxSta][8] != 220 || app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] < 0)
					{
						if (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] < 0)
						{
							tmp_dam -= tmp_dam * ((app.btl_chr_add_mdef[target_idx] * 2) + app.btl_chr_add_mdef2[target_idx]) / 100;
						}
						else
						{
							tmp_dam -= tmp_dam * (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx]) / 100;
						}
					}
				}

				// 攻撃力強化
				if (app.btl_com_dat != 3 && app.bcombo_ply_flg != true)
				{
					tmp_hold = soubi_kouka_chk(app, use_idx, 23);
					if (tmp_hold != 0)
					{
						tmp_dam += tmp_dam * tmp_hold / 100;
					}
				}

				// 大将の啖呵
				if (app.leader_kouka == 2 && use_idx >= app.btl_ply_max)
				{
					tmp_dam += tmp_dam / 4;
				}
				else if (app.leader_kouka == 3 && target_idx >= app.btl_ply_max)	// 逆
				{
					tmp_dam -= tmp_dam / 4;
				}

				// 陣形補正
				if (app.btl_chr_hp[0] > 0)
				{
					if (app.btl_jinkei_type == 2 && target_idx < app.btl_ply_max)
					{
						tmp_dam -= tmp_dam / 10;	// 守備陣形時被ダメ
					}
					else if (app.btl_jinkei_type == 4 && use_idx < app.btl_ply_max)
					{
						tmp_dam += tmp_dam / 10;
					}
				}
			}

			// The attribute bonuses and the forced halving below apply only when the target is an
			// enemy. Earth matches attribute 0 or 4, fire 1 and ice 2.
			if (target_idx >= app.btl_ply_max)
			{
				// 攻撃力強化(地＋)
				tmp_hold = soubi_kouka_chk(app, use_idx, KEY_DIR_1);
				if (tmp_hold != 0)
				{
					// 地
					if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 0 || app.btl_mst_zoku[target_idx - app.btl_ply_max] == 4)
					{
						tmp_dam += tmp_dam * tmp_hold / 100;
					}
				}

				// 攻撃力強化(炎＋)
				tmp_hold = soubi_kouka_chk(app, use_idx, KEY_DIR_2);
				if (tmp_hold != 0 && app.btl_mst_zoku[target_idx - app.btl_ply_max] == 1)
				{
					// 炎
					tmp_dam += tmp_dam * tmp_hold / 100;
				}

				// 攻撃力強化(氷＋)
				tmp_hold = soubi_kouka_chk(app, use_idx, KEY_DIR_3);
				if (tmp_hold != 0 && app.btl_mst_zoku[target_idx - app.btl_ply_max] == 2)
				{
					// 氷
					tmp_dam += tmp_dam * tmp_hold / 100;
				}

				// 必ずダメージ半減
				if ((app.monster_dat_tbl[target_idx - app.btl_ply_max][KEY_DIR_7] & 0x2000) != 0
				    && (app.other_flg & SYS_KEY_BUTTON_ON) == 0 && app.renkei_atk_clr_flg[use_idx] != true
				    && app.nor_atk_cri_flg[target_idx] != true)
				{
					tmp_dam /= 2;
				}
			}

			// 復讐
			if (skill_data_tbl[app.skillIdxSta][8] == 190)
			{
				int addAgl;
				// Effective agility is the base plus agl2 plus a percentage of the base, and flag
				// 0x20000000 adds 60% on top. Damage is then scaled by agility/200, so 100 halves
				// it and 400 doubles it.
				addAgl = app.btl_chr_agl[use_idx] + app.btl_chr_agl2[use_idx] + app.btl_chr_agl[use_idx] * (app.btl_chr_add_agl[use_idx] + app.btl_chr_add_agl2[use_idx]) / 100;
				if ((app.btl_chr_flg[use_idx] & 0x20000000) != 0)
				{
					addAgl += (addAgl * 60) / 100;
				}
				tmp_dam = tmp_dam * addAgl / 200;
			}

			// 魔法ガード
			if ((app.btl_chr_flg2[target_idx] & 0x00000004) != 0)
			{
				if (skill_data_tbl[app.skillIdxSta][8] == 124 || skill_data_tbl[app.skillIdxSta][9] == 124)
				{
					tmp_dam += tmp_dam * 6 / 10;
				}
			}
			else if (skill_data_tbl[app.skillIdxSta][9] == 179)
			{
				// Without a magic guard, a skill whose column 9 is 179 scales damage by its
				// KEY_DIR_SC_UP column as a percentage.
				tmp_dam = tmp_dam * skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_UP] / 100;
			}

			// 魔法水増し
			if ((app.btl_chr_flg2[use_idx] & 0x00000800) != 0)
			{
				tmp_dam += tmp_dam * 30 / 100;
			}

			// 叩く倍加
			if ((app.btl_chr_flg2[use_idx] & 0x00000100) != 0)
			{
				// Adding four times the value makes the damage five times as large. The same holds
				// when the target carries this bit.
				tmp_dam += tmp_dam * 4;
			}

			// 大将の啖呵
			if (app.leader_kouka == 4 && use_idx >= app.btl_ply_max)
			{
				tmp_dam += tmp_dam / 4;
			}
			else if (app.leader_kouka == 5 && target_idx >= app.btl_ply_max)	// 逆
			{
				tmp_dam -= tmp_dam / 4;
			}

			// 太陽の尊厳
			if ((app.btl_chr_flg3[use_idx] & 0x00001000) != 0)
			{
				tmp_dam += tmp_dam;
			}

			// 月の幸運
			if ((app.btl_chr_flg3[use_idx] & 0x00002000) != 0)
			{
				// Adding twice the value triples the damage, while the bit just above only doubles
				// it.
				tmp_dam += (tmp_dam * 2);
			}

			// 叩かれる倍加
			if ((app.btl_chr_flg2[target_idx] & 0x00000100) != 0)
			{
				tmp_dam += tmp_dam * 4;
			}

			// 防御力強化(死霊＋)
			if ((app.btl_chr_flg2[target_idx] & 0x00400000) != 0)
			{
				tmp_hold = soubi_kouka_chk(app, use_idx, 37);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}

			// 防御力強化(邪心＋)
			if ((app.btl_chr_flg2[target_idx] & 0x04000000) != 0)
			{
				tmp_hold = soubi_kouka_chk(app, use_idx, 26);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}

			// グロー
			if ((app.btl_chr_stat[use_idx] & 0x00010000) != 0)
			{
				tmp_dam += tmp_dam * 30 / 100;
			}
			else if ((app.btl_chr_stat[use_idx] & 0x00000100) != 0)
			{
				tmp_dam -= (tmp_dam >> 2);
			}

			// プルート
			if ((app.btl_chr_stat[target_idx] & 0x00010000) != 0)
			{
				tmp_dam += tmp_dam * 30 / 100;
			}

			// This doubling applies only when the attacker and target are on opposite sides and
			// the target's vector is nonzero.
			if (target_idx < app.btl_ply_max && use_idx >= app.btl_ply_max
				|| target_idx >= app.btl_ply_max && use_idx < app.btl_ply_max)
			{
				if (app.btl_chr_vector[target_idx] != 0)
				{
					tmp_dam *= 2;		// 飲まれると倍増する呪い
				}
			}

			// 背中のバッグ
			if (app.nakama_kougeki_flg)
			{
				tmp_dam >>= 1;
			}

			// コンボ数で間接的にパワーアップ
			if (app.skl_combo_num > 0)
			{
				// The combo count is capped at 200 and divided by 5 before the KEY_MANUVA divisor
				// is applied. A combo of 250 contributes 40 before that divisor.
				cnt = app.skl_combo_num;
				if (cnt >= 200)
				{
					cnt = 200;
				}
				tmp_dam += tmp_dam * (cnt / 5) / KEY_MANUVA;
			}

			// 友達にげられないフィールド
			if (app.btl_com_dat == 9 || app.btl_com_dat == 2)
			{
				if (skill_data_tbl[app.skillIdxSta][9] == 160 && app.btl_esc_flg != true)
				{
					tmp_dam >>= 1;
				}
			}

			// 魔法有効と無効
			if (skill_data_tbl[app.skillIdxSta][8] == 189 || skill_data_tbl[app.skillIdxSta][9] == 189)
			{
				if (app.btl_chr_pos[target_idx] != 0)
				{
					tmp_dam >>= 1;
				}
			}

			// 二人を一つに
			if ((app.btl_chr_flg[use_idx] & 0x00800000) != 0)
			{
				tmp_dam += tmp_dam;
			}

			// 本気モード時
			if ((app.btl_chr_flg2[use_idx] & 0x80000000) != 0)
			{
				// An attacker with bit 0x80000000 does eight times the damage, and bit 0x02000000
				// halves it. A target with the same bits has the opposite effect, taking half or
				// double.
				tmp_dam *= 8;
			}
			else if ((app.btl_chr_flg2[use_idx] & 0x02000000) != 0)
			{
				tmp_dam /= 2;
			}

			if ((app.btl_chr_flg2[target_idx] & 0x80000000) != 0)
			{
				tmp_dam /= 2;
			}
			else if ((app.btl_chr_flg2[target_idx] & 0x02000000) != 0)
			{
				tmp_dam *= 2;
			}

			//「先生の笛」
			if (app.sensei_flg)
			{
				tmp_hold = soubi_kouka_chk(app, use_idx, 20);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}

			// ダメージ増幅額
			if (app.btl_up_damage[use_idx] != 0)
			{
				tmp_dam += tmp_dam * app.btl_up_damage[use_idx] / 100;
			}

			// 幾つもの困難を乗り越えて
			if (soubi_kouka_chk(app, use_idx, 80) != 0)
			{
				// Effect 80 adds the combo count as a percentage, capped at 400. A combo of 150
				// gives +150%.
				i = app.skl_combo_num;
				if (i > 400)
				{
					i = 400;
				}
				tmp_dam += tmp_dam * i / 100;
			}

			// 激昂率
			tmp_hold = soubi_kouka_chk(app, use_idx, 21);
			if (tmp_hold != 0)
			{
				tmp_dam += tmp_dam * tmp_hold / 100;
			}

			if (app.btl_com_dat == 9)
			{
				// 闘志率
				tmp_hold = soubi_kouka_chk(app, use_idx, 28);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}

			if (app.btl_com_dat == 9 || app.bcombo_ply_flg)
			{
				// 友情率
				tmp_hold = soubi_kouka_chk(app, use_idx, 13);
				if (tmp_hold != 0)
				{
					tmp_dam += tmp_dam * tmp_hold / 100;
				}
			}

			if (app.bcombo_ply_flg)
			{
				// Combo play removes a sixth of the damage, turning 600 into 500.
				tmp_dam -= tmp_dam / 6;
			}
		}

		// 我慢
		if (skill_data_tbl[app.skillIdxSta][8] == 187 || skill_data_tbl[app.skillIdxSta][9] == 187)
		{
			if ((skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN || skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_1 ||
				 skill_data_tbl[app.skillIdxSta][3] == 11 || skill_data_tbl[app.skillIdxSta][3] == 6 ||
				 skill_data_tbl[app.skillIdxSta][3] == 8 ||
				 skill_data_tbl[app.skillIdxSta][2] == 2 || skill_data_tbl[app.skillIdxSta][2] == 1)
				)
			{
				if (skill_data_tbl[app.skillIdxSta][9] == 226)
				{
					// With column 9 equal to 226, each hit after the first adds half of the
					// damage: a count of 3 turns 100 into 200.
					tmp_dam += (tmp_dam >> 1) * (app.dam_req_num - 1);
				}
				else
				{
					// Otherwise each prior request removes 5%: a count of 4 turns 200 into 160.
					// The counter then rises either always, or only when this target is
					// dam_req_idx.
					tmp_dam -= tmp_dam * (app.dam_req_num * 5) / 100;

					if (skill_data_tbl[app.skillIdxSta][9] == 197
						|| ((skill_data_tbl[app.skillIdxSta][2] == 2 || skill_data_tbl[app.skillIdxSta][2] == 1) && skill_data_tbl[app.skillIdxSta][3] != 0))
					{
						if (app.dam_req_idx == target_idx)
						{
							app.dam_req_num++;
						}
					}
					else
					{
						app.dam_req_num++;
					}
				}
			}
		}

		// ダメージカウンター
		tmp_dam = long_damage_counter_stop(app, tmp_dam);

		dam = (int)tmp_dam;

		return dam;
	}

	/// <summary>
	/// Draws character idx's status icons at (x,y). Ailment icons and stat-change icons alternate
	/// on a 60-frame cycle (sysTim % 60 against KEY_DIR_16). Both groups show together when u is
	/// set, or when only one group has anything to show. Icons are laid out four per row, with k as
	/// the running icon count.
	/// </summary>
	void btl_stat_ptn_draw(GameLib app, int idx, int x, int y, int stat)
	{
		int i, j, k, m, n, t, _help, up;
		int align, tag;
		int flg = 0, l = 0, p = 0, r = 0;
		bool u = false;
		// mVal holds the size of each stat bonus divided by KEY_DIR_11. That value is used
		// directly as a sprite number for its digit.
		int[] mVal = new int[4] {
			abs(app, app.btl_chr_add_agl[idx] / KEY_DIR_11),
			abs(app, app.btl_chr_add_str[idx] / KEY_DIR_11),
			abs(app, app.btl_chr_add_def[idx] / KEY_DIR_11),
			abs(app, app.btl_chr_add_mnd[idx] / KEY_DIR_11) };

		k = 0;
		// 能力値
		l = st_icon_draw_num_get(app, stat, 0);
		p = st_icon_draw_num_get(app, stat, 1);
		if ((app.btl_chr_flg[idx] & 0x28000000) != 0)
		{
			l += 1;
		}

		if ((app.btl_chr_flg[idx] & 0x40404000) != 0 || (app.btl_chr_flg2[idx] & 0x00010000) != 0)
			p += 1;
		else if ((app.btl_chr_flg[idx] & 0x00002000) != 0 || (app.btl_chr_flg2[idx] & 0x00004000) != 0)
			p += 1;

		if ((app.btl_chr_flg[idx] & 0x02000000) != 0 || (app.btl_chr_flg3[idx] & 0x00000014) != 0)
		{
			p += 1;
		}

		if ((app.btl_chr_flg[idx] & 0x04000000) != 0)
		{
			p += 1;
		}
		else if (l <= 2 && p <= 4)
		{	// 能力値ｘ２＋状態異常ｘ１（味方）
			u = true;
		}
		r = p;

		// ステータスを左から出すための位置算出
		flg = 1;
		tag = KEY_DIR_11;

		if (idx >= app.btl_ply_max)
		{
			flg = p * KEY_DIR_SC_DN;
			tag = KEY_DIR_12;
			flg = (int)KEY_DIR_ANA_ALL3;
		}
		if (app.sysTim % 60 < KEY_DIR_16 || u == true || ((l == 0 && p != 0)))
		{
			n = stat_darw_list.Length;
			for (i = 0; i < n; i++)
			{
				if ((stat & stat_darw_list[i]) != 0)
				{
					// A short final enemy row is shifted left by r*KEY_DIR_SC_DN so it lines up
					// with the row edge. r drops by 4 each time k completes a row.
					if (r < 4 && idx >= app.btl_ply_max)
					{
						draw_ptn_sub(app, stat_darw_icon_tbl[i], x - r * KEY_DIR_SC_DN + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
					}
					else
					{
						draw_ptn_sub(app, stat_darw_icon_tbl[i], x - flg + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
					}
					k++;
					if (k % 4 == 0)
					{
						r -= 4;
					}
				}
			}
		}

		// 増減
		m = 0;
		if (app.sysTim % 60 < KEY_DIR_16 || u == true || ((l == 0 && p != 0)))
		{
			if ((app.btl_chr_flg[idx] & 0x40404000) != 0)
			{
				if (r < 4 && idx >= app.btl_ply_max)
				{
					draw_ptn_sub(app, 279, x - r * KEY_DIR_SC_DN + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				else
				{
					draw_ptn_sub(app, 279, x - flg + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				k++;
				if (k % 4 == 0)
				{
					r -= 4;
				}
			}
			else if ((app.btl_chr_flg[idx] & 0x00002000) != 0 || (app.btl_chr_flg2[idx] & 0x00014000) != 0)
			{
				if (r < 4 && idx >= app.btl_ply_max)
				{
					draw_ptn_sub(app, 278, x - r * KEY_DIR_SC_DN + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				else
				{
					draw_ptn_sub(app, 278, x - 1 + (k % 4) * KEY_DIR_11, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				k++;
				if (k % 4 == 0)
				{
					r -= 4;
				}
			}

			if ((app.btl_chr_flg[idx] & 0x02000000) != 0 || (app.btl_chr_flg3[idx] & 0x00000014) != 0)
			{
				if (r < 4 && idx >= app.btl_ply_max)
				{
					draw_ptn_sub(app, 280, x - r * KEY_DIR_SC_DN + (k % 4) * tag, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				else
				{
					draw_ptn_sub(app, 280, x - 1 + (k % 4) * KEY_DIR_11, (y - 1) + (k / 4) * KEY_DIR_11, 75, 75, 0);
				}
				k++;
			}

			// Bit 0x04000000 draws sprite 144 with the remaining count (max minus counter). Party
			// members get a fixed position. For enemies, the icon goes below the rows: k 5 gives
			// 25+25 = 50 pixels down.
			if ((app.btl_chr_flg[idx] & 0x04000000) != 0)
			{
				if (idx < app.btl_ply_max)
				{
					draw_ptn_sub(app, 144, x + 100 - KEY_DIR_11 - KEY_DIR_7, y + 90 - KEY_DIR_11, 75, 75, 0);
					draw_kazu_img_sub(app, app.btl_stat_chk_max_cnt[idx][KEY_DIR_2] - app.btl_chr_stat_counter[idx][KEY_DIR_2], 1, x + 100 - KEY_DIR_7, y + 90 - 2 - 25, 73, 73, 0, 1, KEY_DIR_2);
				}
				else
				{
					_help = (k / 4) * 25;
					if (k != 0)
					{
						_help = _help + 25;
					}
					draw_ptn_sub(app, 144, x - 25, y + _help, 75, 75, 0);
					draw_kazu_img_sub(app, app.btl_stat_chk_max_cnt[idx][KEY_DIR_2] - app.btl_chr_stat_counter[idx][KEY_DIR_2], 1, x, y + _help, 73, 73, 0, 1, KEY_DIR_2);
				}
			}
		}

		if (app.sysTim % 60 >= KEY_DIR_16 || u == true || ((l != 0 && p == 0)))
		{
			t = 0;
			if (idx >= app.btl_ply_max)
			{
				t = -28;
			}

			_help = 0;
			if (u == true && p != 0)
			{
				_help = 25;
			}
			for (i = 0; i < 4; i++)
			{
				// A stat gets a row when its up or down flag is set, and row 0 also appears under
				// bit 0x28000000. A down flag switches the arrow sprite to 283. Each drawn row
				// moves m down by KEY_DIR_7.
				if ((stat & (stat_up_flg_list[i] | stat_down_flg_list[i])) != 0
					|| ((app.btl_chr_flg[idx] & 0x28000000) != 0 && i == 0))
				{
					align = 1;
					tag = 282;
					if ((stat & stat_down_flg_list[i]) != 0)
					{
						tag = 283;	// 眉下げ
						align = -1;
					}

					draw_ptn_sub(app, stat_icon_list[i], x + t, y + (m * KEY_DIR_7) + _help, 100, 100, 0);		// bg

					// Under bit 0x28000000, the first stat's background is drawn twice, and its
					// digit and arrow are shifted right by 16.
					if ((app.btl_chr_flg[idx] & 0x28000000) != 0 && i == 0)
					{
						draw_ptn_sub(app, stat_icon_list[i], x + t + 16, y + (m * KEY_DIR_7) + _help, 100, 100, 0);		// bg
						if ((stat & (stat_up_flg_list[i] | stat_down_flg_list[i])) != 0)
						{
							draw_ptn_sub(app, 0 + mVal[i], x + t + 21 + 16, y + (m * KEY_DIR_7) + _help, 59, 59, 0);	// 数値
							draw_ptn_sub(app, tag, x + t + 36 + 16, y + (m * KEY_DIR_7) + _help, 100, 100, 0);
						}
						else
						{
							draw_ptn_sub(app, tag, x + t + 20 + 16, y + (m * KEY_DIR_7) + _help, 100, 100, 0);
						}
					}
					else
					{
						draw_ptn_sub(app, 0 + mVal[i], x + t + 21, y + (m * KEY_DIR_7) + _help, 59, 59, 0);	// 数値
						draw_ptn_sub(app, tag, x + t + 36, y + (m * KEY_DIR_7) + _help, 100, 100, 0);
					}

					m++;
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 when idx passes every nested condition for the current skill skillIdxSta, and 0
	/// otherwise. Column 8 equal to KEY_DIR_8 selects dead characters instead of living ones.
	/// Column 8 equal to 92, or command 3 with an item whose column 2 is KEY_DIR_25, lets any HP
	/// state pass the outer test.
	/// </summary>
	int zen_tag_chk(GameLib app, int idx)
	{
		int path = 0;

			if (app.btl_chr_hp[idx] > 0 && ((app.kibako_open_flg != true || app.kibako_idx != idx) && skill_data_tbl[app.skillIdxSta][8] != KEY_DIR_8)
			|| (app.btl_chr_hp[idx] <= 0 && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_8)
			|| skill_data_tbl[app.skillIdxSta][8] == 92
			|| (app.btl_com_dat == 3 && item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == KEY_DIR_25))
			{
				// A skill whose column 11 is -6 excludes whoever is first in the action queue.
				if (skill_data_tbl[app.skillIdxSta][11] != -6 || idx != app.btl_act_que_tbl[0])
				{
					if ((app.btl_chr_flg[idx] & 0x01000000) == 0)
					{
						// Column KEY_DIR_SC_UP equal to -10 excludes party members whose image
						// variable is 0.
						if (skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_UP] != -10 || idx >= app.btl_ply_max || app.scr_hensu[269 + idx] != 0)
						{
							if ((app.btl_chr_flg[idx] & 0x00080000) == 0
								|| (skill_data_tbl[app.skillIdxSta][2] != 11 && skill_data_tbl[app.skillIdxSta][2] != 10
									&& skill_data_tbl[app.skillIdxSta][3] != 14 && skill_data_tbl[app.skillIdxSta][3] != KEY_DIR_1)
							   )
							{
								// For skill indices below 97 with the listed column 3 types, the
								// first queued actor is excluded unless column 2 is 11.
								if (app.skillIdxSta < 97)
								{
									if (skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN || skill_data_tbl[app.skillIdxSta][3] == 11
											 || skill_data_tbl[app.skillIdxSta][3] == 8 || skill_data_tbl[app.skillIdxSta][3] == 6
											 || (skill_data_tbl[app.skillIdxSta][2] == 2 && skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_UP)
											 || (skill_data_tbl[app.skillIdxSta][2] == 1 && skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_UP))
									{
										if (skill_data_tbl[app.skillIdxSta][2] == 11 || idx != app.btl_act_que_tbl[0])
										{
											path = 1;
										}
									}
									else
									{
										path = 1;
									}
								}
								else
								{
									path = 1;
								}
							}
						}
					}
				}
			}
		return path;
	}

	/// <summary>
	/// Advances a status counter and may clear the status at random. Once the counter reaches the
	/// start count, the threshold falls by 100/(max-start+1) per step. The status clears when
	/// srnd(app)%100+1 exceeds the threshold. On a clear, ret becomes 1 and stat_counter_set is
	/// called with two zero arguments.
	/// </summary>
	int stat_counter_reset(GameLib app, int idx, int cnt_flg, int stat_flg, int mode)
	{
		int rand, _per;
		int ret = 0;

		rand = -1;

		// A max count of 99 stops the counter from moving.
		if (app.btl_stat_chk_max_cnt[idx][cnt_flg] != 99)
		{
			app.btl_chr_stat_counter[idx][cnt_flg]++;
		}

		if (app.btl_chr_stat_counter[idx][cnt_flg] >= app.btl_stat_chk_start_cnt[idx][cnt_flg])
		{
			_per = 100 / (app.btl_stat_chk_max_cnt[idx][cnt_flg] - app.btl_stat_chk_start_cnt[idx][cnt_flg] + 1);
			// For example, with start 2 and max 5, each step is 25. At counter 2 the threshold is
			// 75, about a 25% chance. At counter 5 it is 0, so the status always clears.
			rand = 100 - (app.btl_chr_stat_counter[idx][cnt_flg] + 1 - app.btl_stat_chk_start_cnt[idx][cnt_flg]) * _per;		// ここの数値が段階での％
			// A threshold of 95 or more becomes 100, which no roll from 1 to 100 can exceed, so
			// early steps never clear the status.
			if (rand >= 95)
			{
				rand = 100;
			}
		}

		// 判定
		if (rand != -1 && srnd(app) % 100 + 1 > rand)
		{
			// The mode picks how the status is removed: mode 0 goes through btl_statu_reset, and
			// modes 1 to 3 clear the bits directly in flag words 1 to 3.
			if (mode == 0)
				btl_statu_reset(app, idx, stat_flg);
			else if (mode == 1)
				app.btl_chr_flg[idx] &= ~stat_flg;
			else if (mode == 2)
				app.btl_chr_flg2[idx] &= ~stat_flg;
			else if (mode == 3)
				app.btl_chr_flg3[idx] &= ~stat_flg;

			stat_counter_set(app, idx, cnt_flg, 0, 0);
			ret = 1;
		}

		return ret;
	}

	int fusegu_chk(GameLib app, int idx)
	{
		int ret = 1;

		ret = 0;

		return ret;
	}
}
