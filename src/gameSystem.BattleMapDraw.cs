/*
 * Battle-screen helpers that draw the layered background, apply the defend action, answer item and
 * skill checks, do fixed-point angle and distance math, and run a 100-slot effect request buffer.
 * The background pass reads one record per layer from bt_map_kousei_dat and keeps a frame counter
 * per layer in app.btbg_act_koma. Effects are queued by efe_req or effect_request into the
 * shared_data and efe_buff_* arrays. draw_req_effect counts each slot's wait down and spawns its
 * particle once, and efe_control frees occupied slots while req_efe_idx is zero or below.
 */
using System;

using UnityEngine;
public partial class gameSystem {	

	/// <summary>
	/// Each layer record is 9 ints after a count at index 0: signed step count, base pattern, start
	/// x/y, end x/y, horizontal repeat, animation frame count and steps per frame. Mode 0 draws
	/// layers with a non-negative step count and mode 1 draws the negative ones. Only mode 1
	/// advances the counters, and it advances every layer, so the mode 0 pass for a frame should
	/// come before the mode 1 pass.
	/// </summary>
	void btl_map_draw(gameSystem.GameLib app,int ofs_x,int ab_col,int mode)
	{
		int		cnt,i,max,j;
		int		koma_num;
		int		x;
		int		xx,yy;


		if(cam_shake_flg)
		{
			int index;
			// Division binds tighter than &, so this is (time/2)&3. It cycles 0..3 every 8 ticks:
			// 0 shifts +5, 2 shifts -5, and 1 and 3 leave the offset as is. For example, time 5
			// gives 2 and a shift of -5.
			index = cam_shake_time / 2 & 3;
			if(index == 0)
			{
				ofs_x += 5;
			}
			else if(index == 2)
			{
				ofs_x -= 5;
			}
		}
		else if(cam_shake_time2 != 0)
		{
			int tmpTime;
			// Masking with 2 yields only 0 or 2, so the offset alternates +1 and -1 every two
			// ticks while the weaker shake runs.
			tmpTime = cam_shake_time2 & 2;
			if(tmpTime == 0)
			{
				ofs_x += 1;
			}
			else if(tmpTime == 2)
			{
				ofs_x -= 1;
			}
		}

		x = 0;
		max = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][0];
		for(cnt = 0; cnt < max; cnt++)
		{	// 描画順を反映
			// The record's sign only selects the pass, so its magnitude is used as the step count.
			koma_num = abs(app,bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9]);
			if(	(mode == 0 && bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9] >= 0) ||
				(mode == 1 && bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9] <  0))
			{
				// 終点に到着したら終点座標を使う
				if(app.btbg_act_koma[cnt] >= (koma_num-1))
				{
					// Once the counter reaches the last step, the exact end point is used, so
					// float truncation cannot leave the layer short of its target.
					xx = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+4];
					yy = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+5];
				}
				else
				{
					float _spdx;
					float _spdy;

					// Linear interpolation. With start x 0, end x 100, 10 steps and counter 3, the
					// speed is 10.0 and xx is 30.
					_spdx = 
						(bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+4]-bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+2])
						/
						(float)koma_num;
					_spdy = 
						(bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+5]-bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+3])
						/
						(float)koma_num;
					xx = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+2]+(int)(_spdx*app.btbg_act_koma[cnt]);
					yy = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+3]+(int)(_spdy*app.btbg_act_koma[cnt]);
				}
				
				// A steps-per-frame value of 0 means a static pattern, and this branch also keeps
				// the division below from using zero.
				if(bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+8] == 0)
				{
					i = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+1];
				}
				else
				{
					// アニメーション計算
					i = bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+1] +((app.btbg_act_koma[cnt] / bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+8]) % bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+7]);
				}

				// 繰り返し表示( 1行Xコマ )
				for(j = 0;j < bt_map_kousei_dat[app.btbg_kousei_tbl_idx][1+cnt*9+6];j++)
				{
					// all_ptn holds 4 values per pattern, passed as the source rectangle. Its
					// third value is also the spacing between repeated copies, and screen x adds
					// the shake offset and the battle scroll offset.
					SprReqSub(shared_data.all_img[(int)app.all_idx[i]],
								xx+ofs_x+shared_data.btl_scr_ofs_x-x+(j*app.all_ptn[i*4+2]),
								yy-screen_ofy,
								app.all_ptn[i*4],
								app.all_ptn[i*4+1],
								app.all_ptn[i*4+2],
								app.all_ptn[i*4+3],0,0,100,100,0,-1,0,100,ab_col);
				}
			}
			// The counter wraps to 0 at the step count, so moving and animated layers loop.
			if(mode == 1)
			{
				// 表示回数カウント増加
				app.btbg_act_koma[cnt]++;
				// 回数到達したら ０
				if(app.btbg_act_koma[cnt] >= koma_num)
				{
					app.btbg_act_koma[cnt] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Defend for the battler at the head of btl_act_que_tbl: it sets bit 1 of that battler's
	/// flags, plays animation 3 and adds 10 to both gauges. For each stat not already at
	/// KEY_DIR_ANA_ALL, it applies any matching equipment effect, and action grows by 6 per applied
	/// effect so each later para_chg_dat_set call gets a larger offset.
	/// </summary>
	void def_action_set(gameSystem.GameLib app)
	{
		int	chr_idx;
		int char_no;
		int action = 0;
		bool up_flg = false;

		// The scr_hensu block from 269 maps a party slot to its character number.
		char_no = app.scr_hensu[269+app.btl_act_que_tbl[0]];
		app.btl_chr_flg[app.btl_act_que_tbl[0]] |= 1;	// "防御"状態にする

		btl_animation_req(char_no,3,0.0f,0);

		bpw_gauge_add(app,app.btl_act_que_tbl[0],10);
		chr_bskill_gauge_add(app,char_no,10);

		if(app.btl_chr_add_str[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL)
		{
			if((chr_idx = soubi_kouka_chk(app,app.btl_act_que_tbl[0],KEY_DIR_17)) != 0)
			{
				para_chg_dat_set(app,app.btl_act_que_tbl[0],chr_idx,0,1,5,8,KEY_DIR_SC_UP,KEY_DIR_ANA_ALL,1);
				up_flg = true;
				action += 6;
			}
		}
		if(app.btl_chr_add_def[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL)
		{
			if((chr_idx = soubi_kouka_chk(app,app.btl_act_que_tbl[0],KEY_DIR_18)) != 0)
			{
				para_chg_dat_set(app,app.btl_act_que_tbl[0],chr_idx,action,2,5,8,KEY_DIR_SC_DN,KEY_DIR_ANA_ALL,1);
				up_flg = true;
				action += 6;
			}
		}
		if(app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL)
		{
			if((chr_idx = soubi_kouka_chk(app,app.btl_act_que_tbl[0],KEY_DIR_19)) != 0)
			{
				para_chg_dat_set(app,app.btl_act_que_tbl[0],chr_idx,action,3,5,8,14,KEY_DIR_ANA_ALL,1);
				up_flg = true;
				action += 6;
			}
		}
		if(app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL)
		{
			if((chr_idx = soubi_kouka_chk(app,app.btl_act_que_tbl[0],KEY_DIR_20)) != 0)
			{
				para_chg_dat_set(app,app.btl_act_que_tbl[0],chr_idx,action,0,5,8,11,KEY_DIR_ANA_ALL,1);
				up_flg = true;
			}
		}
		// The all-stats equipment effect is tried while at least one of the four stats is still
		// below KEY_DIR_ANA_ALL.
		if(	(app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL ) ||
			(app.btl_chr_add_str[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL ) ||
			(app.btl_chr_add_def[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL ) ||
			(app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != KEY_DIR_ANA_ALL ) )
		{
			if((chr_idx = soubi_kouka_chk(app,app.btl_act_que_tbl[0],KEY_DIR_21)) != 0)
			{
				para_all_up_set(app,app.btl_act_que_tbl[0],chr_idx,0);
				up_flg = true;
			}
		}
		if(up_flg)
		{
			// soubi_kouka_chk leaves the last matched item in kouka_hatudou_soubi, so the message
			// uses the item from the most recent successful check.
			item_kouka_msg_set(app,app.kouka_hatudou_soubi,1);
		}
		app.not_flip_cnt = 2;
	}

	/// <summary>
	/// Returns 2 or 9. Below 61 gives 2 and 61..96 gives 9. Above that, column 2 of skill_data_tbl
	/// decides: 2 or 4 gives 9 unless column 9 is 118 or column 12 is -9. Otherwise, 9 or 11 with
	/// column 1 equal to 0, or column 9 equal to 119, gives 9. Every other case keeps the default
	/// 2.
	/// </summary>
	int btl_com_dat_get(gameSystem.GameLib app,int skl_dat)
	{
		int ret = 2;
	
		if(skl_dat < 61)
		{	// 通常魔攻
			ret = 2;
		}
		else if(skl_dat >= 61 && skl_dat < 97)
		{	// 特技
			ret = 9;
		}
		else if(skill_data_tbl[skl_dat][2] == 2 ||
				skill_data_tbl[skl_dat][2] == 4)
		{	// 特攻
			ret = 9;
			if(skill_data_tbl[skl_dat][9] == 118 ||
				skill_data_tbl[skl_dat][12] == -9)
			{
				ret = 2;
			}
		}
		else
		{
			if(skill_data_tbl[skl_dat][2] == 9 ||
				skill_data_tbl[skl_dat][2] == 11)
			{
				if(skill_data_tbl[skl_dat][1] == 0)
				{
					ret = 9;
				}
			}
			if(skill_data_tbl[skl_dat][9] == 119)
			{
				ret = 9;
			}
		}
		return ret;
	}

	/// <summary>
	/// Star counts are in halves: count/2 full icons, then one half icon if the count is odd. For
	/// example, 5 gives two full icons and a half in the third place. Skills matching the column
	/// 8/9 test show the in-use count, then a separator and the learned count when the two differ.
	/// </summary>
	void skill_pow_star_draw(gameSystem.GameLib app,int x,int y,int skill_no,int act_col,int chr_idx)
	{
		int stars1;
		int stars2;
		int cnt;

		draw_ptn_sub2(app,gameSystem.KEY_DIR_2,x,y+3,100,100,0,100,act_col,0,0,0,0,0,0);

		if(skill_data_tbl[skill_no][8] == gameSystem.KEY_ALL_WORK_IDX ||
			skill_data_tbl[skill_no][9] == gameSystem.KEY_ALL_WORK_IDX ||
			skill_data_tbl[skill_no][8] == 112 ||
			skill_data_tbl[skill_no][8] == 143)
		{
			stars1 = skl_star_num_get(app,skill_no,1,chr_idx);	// 使用時
			stars2 = skl_star_num_get(app,skill_no,2,chr_idx);	// 修得時
			for(cnt = 0;cnt < stars1/2;cnt++)
			{
				draw_ptn_sub2(app,gameSystem.KEY_DIR_3,x+gameSystem.KEY_DIR_28+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 通常背景
			}
			if((stars1&1) != 0)
			{
				draw_ptn_sub2(app,gameSystem.KEY_DIR_4,x+gameSystem.KEY_DIR_28+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 半身
			}
			// 熟練度表示
			if(stars1 != stars2)
			{
				// cnt here equals stars1/2, and the odd terms cancel, so the separator sits at
				// KEY_DIR_28 + (stars1/2)*KEY_DIR_SC_DN + KEY_DIR_12 + 4 past x. Counts 4 and 5
				// place it at the same spot.
				draw_ptn_sub2(app,gameSystem.KEY_DIR_6,x+gameSystem.KEY_DIR_28+(cnt+(stars1&1))*gameSystem.KEY_DIR_SC_DN+(gameSystem.KEY_DIR_12-(stars1&1)*gameSystem.KEY_DIR_SC_DN)+4,y+7,100,100,0,100,act_col,0,0,0,0,0,0);	// ”/”
				
				// The second row starts KEY_DIR_12 past the separator, and its own offsets are
				// taken from this new x.
				x += gameSystem.KEY_DIR_28+(cnt+(stars1&1))*gameSystem.KEY_DIR_SC_DN+(gameSystem.KEY_DIR_12-(stars1&1)*gameSystem.KEY_DIR_SC_DN)+4+gameSystem.KEY_DIR_12;
				for(cnt = 0;cnt < stars2/2;cnt++)
				{
					draw_ptn_sub2(app,gameSystem.KEY_DIR_3,x+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 通常背景
				}
				if((stars2&1) != 0)
				{
					draw_ptn_sub2(app,gameSystem.KEY_DIR_4,x+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 半身
				}
			}
		}
		else
		{
			stars1 = skl_star_num_get(app,skill_no,0,chr_idx);
			for(cnt = 0;cnt < stars1/2;cnt++)
			{
				draw_ptn_sub2(app,gameSystem.KEY_DIR_3,x+gameSystem.KEY_DIR_28+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 通常背景
			}
			if((stars1&1) != 0)
			{
				draw_ptn_sub2(app,gameSystem.KEY_DIR_4,x+gameSystem.KEY_DIR_28+cnt*gameSystem.KEY_DIR_SC_DN,y,100,100,0,100,act_col,0,0,0,0,0,0);	// 半身
			}
		}
	}
	/*
	==============================================
	経験値・エーテルの浜・GPのアイテム使用チェック
	==============================================
	*/
	int exp_up_item_use_chk(gameSystem.GameLib app,int item_no)
	{
		// Returns 1 for usable and 0 for not. Items without bit 2048 in column 2 are not checked
		// here.
		int		flg = 1;

		if((item_effect_no_tbl[item_no][2] & 2048) != 0)
		{
			if( app.scr_hensu[317] == 169 || app.scr_hensu[317] == 182 ||
				app.scr_hensu[317] == 176 || app.scr_hensu[317] == 999 ||
				app.scr_hensu[317] == 999 || app.scr_flg[142] != 0 )	// グラン・ハーン・トリゲルドすべて倒したら
			{
				flg = 0;
			}
			else
			{
				// Column 3 picks which bonus the item adds to and column 4 is the amount. The item
				// is refused if the total would pass that bonus's cap, and other column 3 values
				// are not capped.
				if(item_effect_no_tbl[item_no][3] == 0)
				{
					if(app.btl_get_exp_bonus + item_effect_no_tbl[item_no][4] > 9999999)
					{
						flg = 0;
					}
				}
				else if(item_effect_no_tbl[item_no][3] == 1)
				{
					if(app.btl_get_skill_point_bonus + item_effect_no_tbl[item_no][4] > 9999)
					{
						flg = 0;
					}
				}
				else if(item_effect_no_tbl[item_no][3] == 2)
				{
					if(app.btl_get_gold_bonus + item_effect_no_tbl[item_no][4] > 9999999)
					{
						flg = 0;
					}
				}
			}
		}
		return (flg);
	}

	/*
	==============================================
	修得のヒント使用チェック
	==============================================
	*/
	int learning_item_use_chk(gameSystem.GameLib app,int item_no)
	{
		int		cnt;
		int		flg = 1;

		// Only items with bit 8 in column 2 are checked, and they require the acting character
		// number to be 2.
		if((item_effect_no_tbl[item_no][2] & 8) != 0)
		{
			if(app.scr_hensu[269+app.btl_act_que_tbl[0]] != 2)	// 行動中のキャラがミリエでなければ
			{
				flg = 0;
			}
			else
			{
				// Bits cnt+1 of the bitfield starting at scr_hensu[632] mark learned skills. The
				// loop stops at the first skill that is neither learned nor on the unlearnable
				// list.
				for(cnt = 101; cnt < 233; cnt++)	// 全てのゼクセスキル順列番号分
				{
					if(	sint_bit_get(app,app.scr_hensu,632,gameSystem.KEY_DIR_1,cnt+1) == 0 &&
						un_learning_chk(cnt) == 0)
					{
						break;
					}
				}
				// Reaching 233 means no such skill exists, so the item has nothing left to teach.
				if(cnt == 233)	// ゼクスキルを習得済みなら
				{
					flg = 0;
				}
			}
		}
		return (flg);
	}

	/*
	==============================================
	習得技かスキル磨きで使う技かのチェック
	==============================================
	*/
	int non_repeat_skill_chk(gameSystem.GameLib app,int skill_no)
	{
		// Skills whose column 8 or 9 matches a value in this list, and skills 97..100, return 0;
		// all other skills return 1.
		short[] nonrepeat_kou_tbl = new short[]{84,32,202,92,60,161,31,99,159,147,156,178,95,150,227,139,103,41};
		int		cnt,size;
		int		flg = 1;

		if(	(skill_no >= 97) &&
			(skill_no < 101) )
		{
			flg = 0;
		}
		else
		{
			for(cnt = 0, size = nonrepeat_kou_tbl.Length; cnt < size; cnt++)
			{
				if( (skill_data_tbl[skill_no][8] == nonrepeat_kou_tbl[cnt]) ||
					(skill_data_tbl[skill_no][9] == nonrepeat_kou_tbl[cnt]) )
				{
					flg = 0;
					break;
				}
			}
		}
		return (flg);
	}

	/// <summary>
	/// idx -1 checks every party member, and any other idx checks only that member. Each member has
	/// four equipment slots stored as item number plus 60, so values below 60 count as empty. In a
	/// table row, column 0 with amount 2 is checked before column 1 with amount 3. Amounts are
	/// summed over all slots and members, and a match totalling 0 still returns 1, so any nonzero
	/// result means the effect is present.
	/// </summary>
	int soubi_kouka_chk(gameSystem.GameLib app,int idx,int chk_kouka)
	{
		int		cnt = 0;
		int		up = 0;
		int		kouka_flg = 0;
		int		check_chr_idx;
		int		kibako_idx = -1;
		int		mkey_idx = -1;
		int		kibako_idx2 = -1;
		int		mkey_idx2 = -1;
		int		ply_no,btl_ply_num;

		ply_no = idx;
		btl_ply_num = idx+1;
		// Outside battle the member count comes from player_num_get instead of btl_ply_max.
		if(idx == -1)
		{
			ply_no = 0;
			if(app.battle_flg)
			{
				btl_ply_num = app.btl_ply_max;
			}
			else
			{
				btl_ply_num = player_num_get(app);
			}
		}
		for(cnt = ply_no;cnt < btl_ply_num;cnt++)
		{
			// In battle, indices at or past btl_ply_max are skipped.
			if(!app.battle_flg || (cnt < app.btl_ply_max ))
			{
				check_chr_idx = app.scr_hensu[269+cnt];

				kibako_idx = app.scr_hensu[514+check_chr_idx] - 60;
				mkey_idx = app.scr_hensu[522+check_chr_idx] - 60;
				kibako_idx2 = app.scr_hensu[530+check_chr_idx] - 60;
				mkey_idx2 = app.scr_hensu[466+check_chr_idx] - 60;

				if(kibako_idx >= 0)
				{
					if(soubi_kouka_tbl[kibako_idx][0] == chk_kouka)
					{
						up += soubi_kouka_tbl[kibako_idx][2];
						app.kouka_hatudou_soubi = (short)(kibako_idx+60);
						kouka_flg = 1;
					}
					else if(soubi_kouka_tbl[kibako_idx][1] == chk_kouka)
					{
						up += soubi_kouka_tbl[kibako_idx][3];
						app.kouka_hatudou_soubi = (short)(kibako_idx+60);
						kouka_flg = 1;
					}
				}
				if(mkey_idx >= 0)
				{
					if(soubi_kouka_tbl[mkey_idx][0] == chk_kouka)
					{
						up += soubi_kouka_tbl[mkey_idx][2];
						app.kouka_hatudou_soubi = (short)(mkey_idx+60);
						kouka_flg = 1;
					}
					else if(soubi_kouka_tbl[mkey_idx][1] == chk_kouka)
					{
						up += soubi_kouka_tbl[mkey_idx][3];
						app.kouka_hatudou_soubi = (short)(mkey_idx+60);
						kouka_flg = 1;
					}
				}
				if(kibako_idx2 >= 0)
				{
					if(soubi_kouka_tbl[kibako_idx2][0] == chk_kouka)
					{
						up += soubi_kouka_tbl[kibako_idx2][2];
						app.kouka_hatudou_soubi = (short)(kibako_idx2+60);
						kouka_flg = 1;
					}
					else if(soubi_kouka_tbl[kibako_idx2][1] == chk_kouka)
					{
						up += soubi_kouka_tbl[kibako_idx2][3];
						app.kouka_hatudou_soubi = (short)(kibako_idx2+60);
						kouka_flg = 1;
					}
				}
				if(mkey_idx2 >= 0)
				{
					if(soubi_kouka_tbl[mkey_idx2][0] == chk_kouka)
					{
						up += soubi_kouka_tbl[mkey_idx2][2];
						app.kouka_hatudou_soubi = (short)(mkey_idx2+60);
						kouka_flg = 1;
					}
					else if(soubi_kouka_tbl[mkey_idx2][1] == chk_kouka)
					{
						up += soubi_kouka_tbl[mkey_idx2][3];
						app.kouka_hatudou_soubi = (short)(mkey_idx2+60);
						kouka_flg = 1;
					}
				}
			}
		}
		if((kouka_flg != 0)&&(up == 0))
		{
			up = 1;
		}
		return up;
	}

	/// <summary>
	/// Returns 1 if skl_no is in un_learning_skl_list and 0 otherwise, including when the list is
	/// empty.
	/// </summary>
	int un_learning_chk(int skl_no)
	{
		int		cnt,max;
		int		flg = 1;

		max = un_learning_skl_list.Length;
		for(cnt = 0;cnt < max;cnt++)
		{
			if(skl_no == un_learning_skl_list[cnt])
			{
				break;
			}
		}
		if(cnt == max)
		{	// 習得不可の技ではない
			flg = 0;
		}
		return (flg);
	}

	/// <summary>
	/// Returns 1 if model_no is listed in hanten_emy_model_tbl.
	/// </summary>
	int hanten_emy_chk(int model_no)
	{
		int		cnt,max;
		int		flg = 0;

		max = hanten_emy_model_tbl.Length;
		for(cnt = 0;cnt < max;cnt++)
		{	// 反転チェック
			if(model_no == hanten_emy_model_tbl[cnt])
			{
				flg = 1;
				break;
			}
		}
		return (flg);
	}

	/// <summary>
	/// Returns 1 when more level tiers have been reached than bonus boxes received, which is
	/// tracked in scr_flg[218]. Once 10 have been received, it returns 0.
	/// </summary>
	int bonus_kibako_chk(gameSystem.GameLib app)
	{
		int		cnt;
		int		bonus_kai = 0;
		int		max_lv = 0;

		if(app.scr_flg[218] < 10 )	// 10段階目のボーナス箱入手時以外
		{
			// Levels are stored per character at 738 plus the character number, and one is added
			// to each before comparing.
			max_lv = app.scr_hensu[738+app.scr_hensu[269]]+1;
			for(cnt = 1;cnt < app.btl_ply_max;cnt++)
			{	// パーティの中で最も高い人物のレベルを取得
				if(max_lv < app.scr_hensu[738+app.scr_hensu[269+cnt]]+1)
				{
					max_lv = app.scr_hensu[738+app.scr_hensu[269+cnt]]+1;
				}
			}
			// cnt becomes the number of tier thresholds (every third entry of
			// lv_toppa_bonus_taru_tbl) that max_lv has reached. For example, with thresholds 10
			// and 20, a max_lv of 25 and one box received, cnt is 2 and 1 <= 1 returns 1.
			for(cnt = 0;cnt < 10;cnt++)
			{
				if(max_lv < lv_toppa_bonus_taru_tbl[cnt*3])
				{
					break;
				}
			}
			if(app.scr_flg[218] <= cnt-1)
			{
				bonus_kai = 1;
			}
		}
		return bonus_kai;
	}

	/// <summary>
	/// 97 plus the number of learnable skills in 101..232.
	/// </summary>
	int learning_skill_max_get()
	{
		int	ret,cnt;
		ret = 97;
		for(cnt = 101; cnt < 233; cnt++)	// ゼクスキル最大数の上限を取得
		{
			if(un_learning_chk(cnt) == 0)
			{	// 習得可能ゼクスキル
				ret++;
			}
		}
		return ret;
	}

	/// <summary>
	/// Recounts the learned bits for skills 0..232 into scr_hensu[1039]. If the count reaches the
	/// learnable maximum, it is clamped to that maximum and trophy KEY_DIR_2 is set.
	/// </summary>
	void learning_update_cnt_set(gameSystem.GameLib app)
	{
		int		cnt;
		int		learning_max;
		learning_max = learning_skill_max_get();

		app.scr_hensu[1039] = 0;
		for(cnt = 0;cnt < 233;cnt++)
		{
			if( sint_bit_get(app,app.scr_hensu,632,gameSystem.KEY_DIR_1,cnt+1) != 0 )
			{	// ゼクスキルを習得済み
				app.scr_hensu[1039]++;
			}
		}
		if(app.scr_hensu[1039] >= learning_max)
		{
			app.scr_hensu[1039] = (short)learning_max;
			scr_trophy_set(app,0,gameSystem.KEY_DIR_2);
		}
	}


	//-------------------------------------
	public int fix_div(int x, int y)
	{
		return (int)(x * _KEY_DIR_SC_UP / y);
	}

	public int fix_mul(int x, int y)
	{
		// The product is taken in 64 bits before scaling back down by BFIXED.
		return (int)((long)x * (long)y / BFIXED);
	}

	/// <summary>
	/// f_one is one in this fixed format. For |x| above one, the reciprocal is used and the result
	/// is subtracted from the half constant with the input's sign.
	/// </summary>
	public int _atan(int x)
	{
		int		i, y;
		int		twopi = 12867;
		int		f_one = 4096;
		int		s_bit;
		if(x > f_one)
		{
			s_bit = 1;
			x = fix_div(f_one, x);
		}
		else if(x < -f_one)
		{
			s_bit = -1;
			x = fix_div(f_one, x);
		}
		else
		{
			s_bit = 0;
		}

		y = 0;
		// A three-level continued fraction evaluated innermost first: each pass divides i²·x² by
		// 2i+1 plus the previous result, and the final division x/(one+y) closes it.
		for(i = 3; i >= 1; --i)
		{
			int		a, b;
			a = fix_mul(i<<12, i<<12);
			a = fix_mul(a, x);
			a = fix_mul(a, x);
			b = fix_mul(8192, i<<12) + 4096 + y;
			y = fix_div(a, b);
		}

		if(s_bit > 0)
		{
			return (fix_div(twopi, 8192) - fix_div(x, f_one + y));
		}
		else if(s_bit < 0)
		{
			return (-fix_div(twopi, 8192) - fix_div(x, f_one + y));
		}
		else
		{
			return (fix_div(x, f_one + y));
		}
	}

	/// <summary>
	/// The axes are handled directly so fix_div never divides by zero. The other quadrants are
	/// mapped through _atan with the constant added or the sign flipped.
	/// </summary>
	public int _atan2(int y, int x)
	{
		int		value = 0;
		int		twopi = 12867;

		if(x == 0 && y == 0)
		{
			value = 0;
		}
		else if(x == 0)
		{
			if(y > 0)
			{
				value = twopi / 2;
			}
			else
			{
				value = -twopi / 2;
			}
		}
		else if(y == 0 && x < 0)
		{
			value = twopi;
		}
		else
		{
			int		tanv;
			tanv = fix_div(y, x);

			if(y > 0 && x > 0)
			{
				value = _atan(tanv);
			}
			else if(y > 0 && x < 0)
			{
				value = _atan(tanv) + twopi;
			}
			else if(y < 0 && x < 0)
			{
				value = -(_atan(-tanv) + twopi);
			}
			else
			{
				value = -_atan(-tanv);
			}
		}
		return (value);
	}

	/// <summary>
	/// Both deltas are scaled by 10 before _atan2, and negative angles are wrapped by adding twice
	/// search_fixpi. Adding work/2 before dividing rounds to the nearest unit, and a value that
	/// rounds up to 4096 is clamped to 4095.
	/// </summary>
	public int search_deg4096(int x1, int y1, int x2, int y2)
	{
		int		deg_1024;
		int		goukei;

		int		bigger = 100;
		int		smaller = 128;

		int 	work = search_fixpi*bigger/smaller/KEY_DIR_2;

		goukei = _atan2((y2 - y1)*10, (x2 - x1)*10);
		if(goukei < 0)
		{
			goukei = search_fixpi * 2 + goukei;
		}

		deg_1024 = (goukei*bigger + work/2) / work;
		if(deg_1024 >= 4096)
		{
			deg_1024 = 4095;
		}

		return(deg_1024);
	}

	public int get_distance(int x1, int y1, int x2, int y2)
	{
		return get_sqrt((long)((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2)));
	}

	/// <summary>
	/// Integer Newton iteration that stops once the estimate no longer falls. Input 1 or less is
	/// returned unchanged. For example, r=10 gives estimates 5, then 3, then 3, and returns 3.
	/// </summary>
	public int get_sqrt(long r)
	{
		long		v = r - 1;

		if(v > 0)
		{
			long	o,n;
			do
			{
				o = r;
				n = r = ((v / r) + r) /2;
			} while (o > n);
		}
		return (int)r;
	}

	void btl_chr_work_init()
	{
		int		cnt;

		for(cnt = 0;cnt < 12;cnt++)
		{
			gameLibWork.btl_chr_pos[cnt] = 0;
			gameLibWork.btl_chr_down_x[cnt] = 0;
			gameLibWork.btl_chr_down_y[cnt] = 0;
			gameLibWork.btl_chr_top_y[cnt] = 0;
			gameLibWork.btl_chr_cen_x[cnt] = 0;
			gameLibWork.btl_chr_cen_y[cnt] = 0;
		}
	}

	void i3d_flush()
	{
	}

	/// <summary>
	/// Party members whose btl_chr_pos is 2 are drawn KEY_DIR_29 further along x.
	/// </summary>
	int pos_x_get(int idx,int x)
	{
		if(idx < gameLibWork.btl_ply_max && gameLibWork.btl_chr_pos[idx] == 2)
		{
			x += KEY_DIR_29;
		}
		return x;
	}

	int pos_y_get(int idx,int y)
	{
		return y;
	}

	void camera_ofs_set(int ofs_x,int spd)
	{
		// A speed of 0 is stored as 1.
		shared_data.btl_scr_ofs_x_sub = ofs_x;
		shared_data.btl_scr_ofs_spd = spd;
		if(shared_data.btl_scr_ofs_spd == 0)
		{
			shared_data.btl_scr_ofs_spd = 1;
		}
	}

	void efe_init(int buff_no)
	{
		// An efe_no of -1 marks the slot free, and an efe_file_no of -1 marks its particle as
		// already spawned or not pending.
		shared_data.efe_buff_data_efe_no[buff_no] = -1;
		shared_data.efe_buff_data_x[buff_no] = 0;
		shared_data.efe_buff_data_y[buff_no] = 0;
		shared_data.efe_buff_data_z[buff_no] = 0;
		efe_buff_data_mode[buff_no] = 0;

		efe_buff_data_act_mode[buff_no] = 0;
		efe_buff_data_efe_file_no[buff_no] = -1;
		efe_buff_data_size[buff_no] = 1.0f;
	}

	void efe_all_reset(int bmp_st,int cut_st)
	{
		int		cnt;

		for(cnt = 0;cnt < 100;cnt++)
		{
			efe_init(cnt);
		}
		shared_data.effect_req_cnt = 0;
		shared_data.efe_req_idx_start = 0;
	}

	/// <summary>
	/// The search starts at efe_req_idx_start, which is reset to 0 so it applies to one request
	/// only. The function returns the slot index, or -1 if no free slot exists from that start.
	/// Values are stored narrowed to short and sbyte, and pal is stored in the act_mode field.
	/// </summary>
	int efe_req(int efe_file_no,int efe_no,int x,int y,int z,int mode,int wait,int pal,float size,UnityEngine.Vector3 tag,UnityEngine.Vector3 tag2)
	{
		int		cnt;
		int		start;

		start = shared_data.efe_req_idx_start;
		shared_data.efe_req_idx_start = 0;
		for(cnt = start;cnt < 100;cnt++)
		{
			if(shared_data.efe_buff_data_efe_no[cnt] == -1)
			{
				efe_init(cnt);
				shared_data.efe_buff_data_efe_no[cnt] = (short)efe_no;
				shared_data.efe_buff_data_x[cnt] = (short)x;
				shared_data.efe_buff_data_y[cnt] = (short)y;
				shared_data.efe_buff_data_z[cnt] = (short)z;
				efe_buff_data_mode[cnt] = (sbyte)mode;
				efe_buff_data_efe_file_no[cnt] = (short)efe_file_no;
				efe_buff_data_mk_wait[cnt] = (short)wait;
				efe_buff_hatudou_pos[cnt] = tag;
				efe_buff_target_pos[cnt] = tag2;
				efe_buff_data_size[cnt] = size;
				efe_buff_data_act_mode[cnt] = (sbyte)pal;
				shared_data.efe_buff_data_flg[cnt] = 0;
				shared_data.effect_req_cnt++;
				// Only effects numbered below 5000 raise req_efe_idx, which efe_control and
				// draw_req_effect test.
				if (efe_no < 5000)	//生成許容数にカウントしない
				{
					req_efe_idx++;
				}
				return cnt;
			}
		}

		return -1;
	}

	void efe_kill(int buff_no)
	{
		// -1, the failure value of efe_req, is ignored, and the count never goes below 0.
		if(-1 != buff_no)
		{
			efe_init(buff_no);
			if(shared_data.effect_req_cnt > 0)
			{
				shared_data.effect_req_cnt--;
			}
		}
	}

	void efe_control()
	{
		int		cnt;

		shared_data.now_effect_draw_flg = 0;
		shared_data.efe_chr_draw_flg = 0;
		for(cnt = 0;cnt < 100;cnt++)
		{
			if(shared_data.efe_buff_data_efe_no[cnt] != -1)
			{
				// While req_efe_idx is 0 or less, every occupied slot is freed on this pass.
				if (req_efe_idx <= 0)
				{
					efe_kill(cnt);
					req_efe_idx = 0;
				}
				else
				{
					shared_data.now_effect_draw_flg = 1;
				}
			}
		}
	}

	void spr_rotate(int rt, int cx, int cy, int[] pos)
	{
		int  x1, y1, cos1, sin1;

		// Normalizes the angle into 0..359 and negates it before the lookup. spr_rotate2 skips
		// this, so its caller must pass an angle sin_get accepts.
		for(; rt >= 360; rt -= 360)	{}

		for(; rt < 0; rt += 360)	{}

		rt = -rt;

		sin1 = sin_get(rt);
		cos1 = cos_get(rt);
		x1 = pos[0] - cx;
		y1 = pos[1] - cy;

		// sin and cos are treated as scaled by 65536. The point in pos is rotated about (cx, cy)
		// and written back in place.
		pos[0] = (int)(((x1 * cos1) / 65536) - ((y1 * sin1) / 65536) + cx);
		pos[1] = (int)(((x1 * sin1) / 65536) + ((y1 * cos1) / 65536) + cy);
	}
	void spr_rotate2(int rt, int cx, int cy, int[] pos)
	{
		int  x1, y1, cos1, sin1;

		sin1 = sin_get(rt);
		cos1 = cos_get(rt);
		x1 = pos[0] - cx;
		y1 = pos[1] - cy;

		pos[0] = (int)(((x1 * cos1) / 65536) - ((y1 * sin1) / 65536) + cx);
		pos[1] = (int)(((x1 * sin1) / 65536) + ((y1 * cos1) / 65536) + cy);
	}

	int effect_request(int efe_no,int x,int y,int z,int mode,int wait,float size,UnityEngine.Vector3 tag,UnityEngine.Vector3 tag2)
	{
		return effect_request_sub(efe_no,x,y,z,mode,wait,size,0,tag,tag2);
	}

	/// <summary>
	/// Clears the effect camera state on every request. Numbers 5100 and above go to ani_link_req2
	/// when act_mode is nonzero and to ani_link_req otherwise. Lower numbers go into the buffer
	/// with file 0, which is the only path that sets effect_data_num to 1.
	/// </summary>
	int effect_request_sub(int efe_no,int x,int y,int z,int mode,int wait,float size,int act_mode,UnityEngine.Vector3 tag,UnityEngine.Vector3 tag2)
	{
		efe_cam_idx = -1;
		efe_cam_time = 2;
		efe_cam_idx_off_flg = false;

		shared_data.effect_data_num = 0;
		if(efe_no >= 5100)
		{
			if(act_mode != 0)
			{
				return ani_link_req2(efe_no,x,y,z,mode,wait,size,tag,tag2);
			}
			else
			{
				return ani_link_req(efe_no,x,y,z,mode,wait,size,tag,tag2);
			}
		}
		else
		{
			shared_data.effect_data_num++;
			return efe_req(0,efe_no,x,y,z,mode,wait,0,size,tag,tag2);
		}
	}


	void draw_req_effect(int mode,int z_mode)
	{
		int		cnt;
		bool	tmp;

		byte			act_ply_obj_idx;
		GameObject		act_ply_obj;
		string			now_move_name;
		Vector3			act_ply_pos;


		act_ply_obj_idx = now_act_ply_obj_idx;
		act_ply_obj = now_act_ply_obj;
		now_move_name = now_ply_motion_name;
		act_ply_pos = now_act_ply_pos;

		// Occlusion culling is turned off while any counted effect is pending.
		if (req_efe_idx != 0)
		{
			gcam.camera.useOcclusionCulling = false;
		}
		else
		{
			gcam.camera.useOcclusionCulling = true;
		}

		gameLibWork.efe_req_wait_chk = false;
		for(cnt = 0;cnt < 100;cnt++)
		{
			if(shared_data.efe_buff_data_efe_no[cnt] != -1)
			{
				if(efe_buff_data_efe_file_no[cnt] != -1)
				{
					if(efe_buff_data_mk_wait[cnt] <= 0)
					{
						// A nonzero act_mode swaps in the second actor's object, motion and
						// position for this spawn, and they are restored afterwards.
						if(efe_buff_data_act_mode[cnt] != 0)
						{
							now_act_ply_obj_idx = now_act_ply_obj_idx2;
							now_act_ply_obj = now_act_ply_obj2;
							now_ply_motion_name = now_ply_motion_name2;
							now_act_ply_pos = now_act_ply_pos2;
						}

						tmp = true;
						// mode is a battler index plus 1. The effect is flagged false while that
						// battler's request wait is nonzero.
						if(efe_buff_data_mode[cnt] > 0)
						{
							if(gameLibWork.btl_req_wait_time[efe_buff_data_mode[cnt]-1] != 0)
							{
								tmp = false;
							}
						}

						// mode 0 gives -1 and so takes the party branch. Battlers past btl_ply_max
						// use the mirrored 180-degree call.
						if(efe_buff_data_mode[cnt] - 1 < gameLibWork.btl_ply_max)
						{
							efe_particle_set_sub(shared_data.efe_buff_data_efe_no[cnt],
											(shared_data.efe_buff_data_x[cnt]/100.0f),
											(shared_data.efe_buff_data_y[cnt]/100.0f),
											(shared_data.efe_buff_data_z[cnt]/100.0f ),
											0.0f,
											-1,
											efe_buff_data_size[cnt],
											efe_buff_data_mk_wait[cnt]/-100.0f,
											efe_buff_hatudou_pos[cnt],
											efe_buff_target_pos[cnt],
											String.Empty,
											efe_buff_data_mode[cnt],tmp
											);
						}
						else
						{
							efe_particle_set_sub(shared_data.efe_buff_data_efe_no[cnt],
											(shared_data.efe_buff_data_x[cnt]/100.0f),
											(shared_data.efe_buff_data_y[cnt]/100.0f),
											(shared_data.efe_buff_data_z[cnt]/100.0f ),
											180.0f,
											1,
											efe_buff_data_size[cnt],
											efe_buff_data_mk_wait[cnt]/-100.0f,
											efe_buff_hatudou_pos[cnt],
											efe_buff_target_pos[cnt],
											String.Empty,
											efe_buff_data_mode[cnt],tmp
											);
						}

						if(efe_buff_data_act_mode[cnt] != 0)
						{
							now_act_ply_obj_idx = act_ply_obj_idx;
							now_act_ply_obj = act_ply_obj;
							now_ply_motion_name = now_move_name;
							now_act_ply_pos = act_ply_pos;
						}
						// Marks the particle as spawned, so it is created once. The slot stays
						// occupied until efe_kill frees it.
						efe_buff_data_efe_file_no[cnt] = -1;
					}
					else
					{
						// Counts the start delay down one per call and reports that some effect is
						// still waiting.
						efe_buff_data_mk_wait[cnt]--;
						gameLibWork.efe_req_wait_chk = true;
					}
				}
			}
		}
		shared_data.draw_counter = 0;
	}

	void effect_work_init()
	{
		efe_all_reset(0,0);
	}

	void one_draw_efe_no_set(int no,int wait)
	{
		int		cnt;

		// Five (number, wait) pairs. The first pair with -1 as its number is used, and the request
		// is dropped if all five are taken.
		for(cnt = 0;cnt < 5;cnt += 1)
		{
			if(shared_data.one_draw_efe_idx[cnt*2] == -1)
			{
				shared_data.one_draw_efe_idx[cnt*2] = (short)no;
				shared_data.one_draw_efe_idx[cnt*2+1] = (short)wait;
				break;
			}
		}
	}

	/// <summary>
	/// Returns 1 only if some pair matches both number and wait.
	/// </summary>
	int one_draw_efe_chk(int no,int wait)
	{
		int		cnt;
		int		up = 0;

		for(cnt = 0;cnt < 5;cnt += 1)
		{
			if(shared_data.one_draw_efe_idx[cnt*2] == no)
			{
				if(shared_data.one_draw_efe_idx[cnt*2+1] == wait)
				{
					up = 1;
					break;
				}
			}
		}
		return up;
	}

}
