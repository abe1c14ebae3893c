/*
 * Helpers for battle results, covering experience, attribute growth and skill learning, plus small
 * checks on targets and queued actions. exp_dat_set and skl_point_dat_set record per-member level
 * gains in lvup_cnt rows 0 to 2 without raising the stored levels. magic_lv_up_chk turns banked
 * points into gains. bskill_master_chk and magic_master_chk set learned-skill bits in scr_hensu
 * and append new skill numbers to btl_get_skill. The party_* checks read these to tell when
 * animations and notices are done.
 */
using UnityEngine;

public partial class gameSystem
{

	//ターゲット選択済みチェック
	private int tag_sel_chk(GameLib app, int tag)
	{
		int i, num = 0;

		for (i = 0; i < 4000; i++)
		{
			if (app.btl_tag_set_tbl[i] == tag)
			{
				num = 1;
				break;
			}
		}
		return (num);
	}

	//パーティーのレベルアップ演出終了チェック
	private int party_lvup_ani_end_chk(GameLib app, int time)
	{
		int i, num = 0;

		for (i = 0; i < app.btl_ply_max; i++)
		{
			// time -1 asks whether any member still has an animation or pending count on any of
			// the three rows. Any other value asks whether some member's row-0 animation counter
			// equals time.
			if (time == -1)
			{
				if (app.lvup_ani[0][i] > 0 || app.lvup_cnt[0][i] > 0 ||
					app.lvup_ani[1][i] > 0 || app.lvup_cnt[1][i] > 0 ||
					app.lvup_ani[2][i] > 0 || app.lvup_cnt[2][i] > 0)
				{
					num = 1;
					break;
				}
			}
			else if (app.lvup_ani[0][i] == time)
			{
				num = 1;
				break;
			}
		}
		return (num);
	}

	//30_04★　パーティー全員の習得スキルチェック
	private int party_skill_get_chk(GameLib app, int mode)

	{
		int i, num = 0;

		// Mode 0 returns 1 if any member gained a skill. Other modes count the members whose
		// get_skill_tbl_idx has reached now_get_skill_max, for example 2 when two members are
		// done.
		if (mode == 0)
		{
			for (i = 0; i < app.btl_ply_max; i++)
			{
				if (now_get_skill_max(app, i) != 0)
				{
					num = 1;
					break;
				}
			}
		}
		else
		{
			for (i = 0; i < app.btl_ply_max; i++)
			{
				if (app.get_skill_tbl_idx[i] >= now_get_skill_max(app, i))
				{
					num += 1;
				}
			}
		}
		return (num);
	}

	//30_06★　移動指示リセット
	private void mov_rol_req_reset(GameLib app)
	{
		int c, s;

		for (s = 0; s < 30; s++)
		{
			for (c = 0; c < 6; c++)
			{
				app.btl_chr_trans_req[s, c] = -1;
			}
			for (c = 0; c < 2; c++)
			{
				app.btl_chr_trans_reqf[s, c].x = 0;
				app.btl_chr_trans_reqf[s, c].y = 0;
				app.btl_chr_trans_reqf[s, c].z = 0;
			}
		}

		for (s = 0; s < 30; s++)
		{
			for (c = 0; c < 4; c++)
			{
				app.btl_chr_rotate_req[s, c] = -1;
			}
			for (c = 0; c < 2; c++)
			{
				app.btl_chr_rotate_reqf[s, c] = Quaternion.identity;
			}
		}
	}

	//37_10 行動選択テーブルをコピー
	private void act_tbl_copy(GameLib app)
	{
		int i;
		for (i = 0; i < 12; i++)
		{
			app.keep_act_que_tbl[i, 0] = app.btl_act_que_tbl[i];
			app.keep_act_que_tbl[i, 1] = 0;
		}
	}

	//37_10 行動選択テーブルの変化チェック
	private int keep_act_tbl_chk(GameLib app, int mode)
	{
		int i, num;
		num = 0;

		if (app.btl_auto_flg == true)
		{
			act_tbl_copy(app);
			return 0;
		}

		// Returns 1 if any slot differs from the live queue. In mode 1 a differing slot counts its
		// calls and takes the live value on the sixth differing call, which also resets its
		// counter.
		for (i = 0; i < 12; i++)
		{
			if (app.keep_act_que_tbl[i, 0] != app.btl_act_que_tbl[i])
			{
				num = 1;
				if (mode == 1)
				{
					app.keep_act_que_tbl[i, 1] += 1;
					if (app.keep_act_que_tbl[i, 1] >= 6)
					{
						app.keep_act_que_tbl[i, 0] = app.btl_act_que_tbl[i];
						app.keep_act_que_tbl[i, 1] = 0;
					}
				}
			}
		}

		return num;
	}

	//37_10 行動選択テーブルIDXを取得
	private int keep_act_tbl_idx_get(GameLib app, int dat)
	{
		int idx;

		for (idx = 0; idx < 12; idx++)
		{
			if (app.keep_act_que_tbl[idx, 0] == dat) break;
		}

		return idx;
	}

	//29_06★ レベルアップ上限チェック
	private int lv_up_cap_chk(GameLib app, int chr, int lv, int mode)
	{
		int num = 0;

		// Mode 0 caps at level 99. Modes 1 and up read a per-character cap at scr_hensu[848 + chr
		// + (mode-1)*8]; for example, chr 2 in mode 2 reads 858. Returns 1 once lv reaches the
		// cap.
		if (mode != 0)
		{
			if (app.scr_hensu[848 + chr + (mode - 1) * 8] <= lv)
			{
				num = 1;
			}
		}
		else
		{
			if (lv >= 99)
			{
				num = 1;
			}
		}

		return (num);
	}

	//2021/01/28 b-skillの威力を取得
	private int bskill_pw_get(GameLib app, int skl_idx, int pow, int mode)
	{
		return pow;
	}

	//32_07★b-skillの使用条件取得
	private void bskill_master_chk(GameLib app, int idx, int mode)
	{
		int i, num, w;

		// Every skill in the weapon type's range whose column-6 requirement is at most the stored
		// level plus 1 gets its learned bit set. Only mode 0 also lists it under slot idx, up to
		// 30 entries.
		if (mode == 2)
		{
			w = idx;
		}
		else
		{
			w = app.scr_hensu[269 + idx];
		}
		int t = get_wep_type(app, w, 0);
		for (i = skl_start_tbl[4 + t]; i < skl_start_tbl[4 + t] + skl_max_tbl[4 + t]; i++)
		{
			if (app.scr_hensu[738 + w] + 1 >= skill_data_tbl[i][6])
			{
				if (sint_bit_get(app, app.scr_hensu, 602 + w * 15, 15, i + 1) == 0)
				{
					sint_bit_set(app, app.scr_hensu, 602 + w * 15, 15, i + 1, 1);
					if (mode == 0)
					{
						num = now_get_skill_max(app, idx);
						if (num < 30)
						{
							app.btl_get_skill[idx][num] = (short)(i + 1);
						}
					}
				}
			}
		}
	}

	//29_06★ マジック成長式 アイテム仕様
	private int magic_lv_up_chk(GameLib app, int chr, int h_zoku, int cnt, int mode)
	{
		// Spends banked points against ply_next_skill_lv, starting from the stored level plus cnt
		// pending gains, and returns the new cnt. Reaching 99 or the cap clears the points and
		// stops, whether the check falls before or after a gain.
		while (app.scr_hensu[426 + chr + h_zoku * 8] >= ply_next_skill_lv[app.scr_hensu[896 + chr + h_zoku * 8] + cnt])
		{
			if ((app.scr_hensu[896 + chr + h_zoku * 8] + cnt + 1 >= 99) ||
				 (lv_up_cap_chk(app, chr, app.scr_hensu[896 + chr + h_zoku * 8] + cnt + 1, mode) == 1))
			{
				app.scr_hensu[426 + chr + h_zoku * 8] = 0;
				break;
			}
			app.scr_hensu[426 + chr + h_zoku * 8] -= ply_next_skill_lv[app.scr_hensu[896 + chr + h_zoku * 8] + cnt];
			cnt += 1;
			if ((app.scr_hensu[896 + chr + h_zoku * 8] + cnt + 1 >= 99) ||
				 (lv_up_cap_chk(app, chr, app.scr_hensu[896 + chr + h_zoku * 8] + cnt + 1, mode) == 1))
			{
				app.scr_hensu[426 + chr + h_zoku * 8] = 0;
				break;
			}
		}

		return cnt;
	}

	//29_06★ スキル依頼ポイント振り分け
	private void skl_point_dat_set(GameLib app, int i, int num)
	{
		int j, k, a, c;
		int skl_idx = 0;
		int[] h_zoku = new int[] { 0, 1, 2 };
		int[] h_zoku_keep = new int[] { 0, 1, 2 };
		int[] h_zoku_add = new int[] { 872, 873, 874 };

		c = app.scr_hensu[269 + i];
		// Only members who have joined, lack flag bit 524288 and are not character 2 receive
		// points.
		if (sint_get2(app, app.scr_hensu, 394 + c, 1115 + c) > 0 && (app.btl_chr_flg[i] & 524288) == 0 && c != 2)
		{
			a = 0;
			for (j = 0; j < 3; j++)
			{
				h_zoku[j] = -1;
				if (app.scr_hensu[h_zoku_add[j] + (c * 3)] != -1)
				{
					h_zoku_keep[a] = j;
					h_zoku[a] = app.scr_hensu[h_zoku_add[j] + (c * 3)];
					a += 1;
				}
				if (app.scr_hensu[896 + c + (j * 8)] + 1 > 99)
				{
					app.scr_hensu[896 + c + (j * 8)] = 98;
				}
			}
			for (k = 0; k < num; k++)
			{
				skl_idx = 0;
				for (j = 0; j < a; j++)
				{
					if (h_zoku[j] != -1)
					{
						// keep_cnt sums the pending gains of every track sharing this attribute,
						// so the cap check starts from the level those gains will reach.
						int keep_cnt = 0;
						for (int l = 0; l < a; l++)
						{

							if (h_zoku[j] == h_zoku[l])
							{
								keep_cnt += app.lvup_cnt[h_zoku_keep[l]][i];
							}
						}
						if (lv_up_cap_chk(app, c, app.scr_hensu[896 + c + (h_zoku[j] * 8)] + 1 + keep_cnt, h_zoku_keep[j])
							== 0)
						{
							app.scr_hensu[426 + c + (h_zoku[j] * 8)] += 1;

							//成長計算
							app.lvup_cnt[h_zoku_keep[j]][i] += (sbyte)(magic_lv_up_chk(app, c, h_zoku[j], keep_cnt, h_zoku_keep[j]) - keep_cnt);
						}
						skl_idx += 1;
					}
				}
			}
		}
	}

	//27_10 経験値をセット
	private int exp_dat_set(GameLib app, int i, int num)
	{
		int c;
		int ret_val = 0;

		int h = 0;
		c = app.scr_hensu[269 + i];
		if (sint_get2(app, app.scr_hensu, 394 + c, 1115 + c) > 0 && (app.btl_chr_flg[i] & 524288) == 0)	//仲間になってる && 気絶以外
		{
			// Experience comes off the remaining-to-next counter at 746+c*2. Each time it falls to
			// 0 or below, one level is counted and the next cost is added. Below level 98 the cost
			// comes from ply_next_lv; above that ply_next_lv2 is used per 100 levels, so level 250
			// reads entry 1, clamped to the table. Counting stops at level 998.
			sint_add(app, app.scr_hensu, 746 + c * 2, -num);
			while (sint_get(app, app.scr_hensu, 746 + c * 2) <= 0)
			{
				if (app.scr_hensu[738 + c] + app.lvup_cnt[0][i] >= 998)
				{
					sint_set(app, app.scr_hensu, 746 + c * 2, 0);
					break;
				}
				app.lvup_cnt[0][i] += 1;
				if (app.scr_hensu[738 + c] + app.lvup_cnt[0][i] < 98)
				{
					sint_add(app, app.scr_hensu, 746 + c * 2, ply_next_lv[app.scr_hensu[738 + c] + app.lvup_cnt[0][i]]);
				}
				else
				{
					int a = (app.scr_hensu[738 + c] + app.lvup_cnt[0][i] - 99) / 100;
					if (a < 0)
					{
						a = 0;
					}
					else if (a >= ply_next_lv2.Length)
					{
						a = ply_next_lv2.Length - 1;
					}
					sint_add(app, app.scr_hensu, 746 + c * 2, ply_next_lv2[a]);
				}
				h += 1;
			}

			sint_add(app, app.scr_hensu, 808 + c * 2, num);
			if (sint_get(app, app.scr_hensu, 808 + c * 2) > 999999999)
			{
				sint_set(app, app.scr_hensu, 808 + c * 2, 999999999);
			}
		}

		return h;
	}

	//32_09★マジックの使用条件取得
	private void magic_master_chk(GameLib app, int idx, int h_zoku)
	{
		int i, j, num, c, x;
		int keep_max = 0;

		c = app.scr_hensu[269 + idx];
		i = skl_start_tbl[h_zoku];

		for (; i < skl_start_tbl[h_zoku] + skl_max_tbl[h_zoku]; i++)
		{
			if ((skill_data_tbl[i][6] >= 0) && (skill_data_tbl[i][6] <= app.scr_hensu[896 + c + (h_zoku * 8)] + 1))
			{
				if (sint_bit_get(app, app.scr_hensu, 602 + c * 15, 15, i + 1) == 0)
				{
					sint_bit_set(app, app.scr_hensu, 602 + c * 15, 15, i + 1, 1);
					if (idx < app.btl_ply_max)
					{
						num = now_get_skill_max(app, idx);
						if (num < 30)
						{
							app.btl_get_skill[idx][num] = (short)(i + 1);
						}
					}
				}
			}
		}

		// Each special_skill_lv row gives required levels for all three attributes. Meeting all
		// three learns skill x+34, so row 0 gives skill 34.
		for (x = 0; x < special_skill_lv.Length; x++)
		{
			keep_max = 0;
			for (j = 0; j < 3; j++)
			{
				if (special_skill_lv[x][j] <= app.scr_hensu[896 + c + (j * 8)] + 1)
				{
					keep_max += 1;
				}
			}
			if (keep_max == 3)
			{
				if (sint_bit_get(app, app.scr_hensu, 602 + c * 15, 15, x + 33 + 1) == 0)
				{
					sint_bit_set(app, app.scr_hensu, 602 + c * 15, 15, x + 33 + 1, 1);
					num = now_get_skill_max(app, idx);
					if (num < 30)
					{
						app.btl_get_skill[idx][num] = (short)(x + 33 + 1);
					}
				}
			}
		}
	}

}
