/*
 * Chooses each turn what an automatically controlled party member does and whom it targets,
 * writing the result into shared state on app: Attack_Target, selUse, skillIdxSta, k_skl_idx,
 * itemIdx, have_item_list and bh_item_list. auto_brain_set draws a choice value from job_brain_tbl
 * and then tries to carry it out in one switch branch per value. Each branch builds a skill or
 * item list and picks a target with the hp_down_chr_get, sp_down_chr_get, stat_abnormal_chr_get
 * and best_heel helpers. A branch that finds nothing usable sets the value back to -1, and the
 * loop falls back to 0 or 6.
 */
using UnityEngine;

using System.Collections.Generic;	//追加

using UnityEngine.UI;		// テキストの制御に必要

public partial class gameSystem : MonoBehaviour {

	//=========================================================
	//敵の自動思考
	//=========================================================
	private void auto_brain_set(GameLib app,int chr_idx)
	{
		// The choice value starts at -1, and the outer loop repeats until a branch keeps a value
		// other than -1. util is scr_hensu[269 + chr_idx]. It indexes job_brain_tbl and the
		// per-type entry scr_hensu[1013 + util] that steers most decisions below.
		int			skl_type	= 4;
		int 		koudou,util,i,k,l,s;	
		int 		v_kyori;
		short		w;	
		

		util	= app.scr_hensu[269 + chr_idx];
		
		app.skillIdxSta	= 0;
		app.k_skl_idx	= 0;
		
		//色々初期化
		koudou			= -1;
		
		btl_target_reset(app);
		
		//対象にできる特技の属性を調べる
		v_kyori	= 4;
		w		= -1;
		l		= 0;
		
		
		// use_zoku_set fills use_zoku_tbl and use_zoku_max, which the loop below reads. l is
		// passed on only by the support and healing branches; the spell branch passes -1 directly.
		use_zoku_set(app,util,0);
		
		
		for (k = 0; k < app.use_zoku_max;k++)
		{//ON属性の数だけﾙｰﾌﾟ
			l	|= 1<<(app.use_zoku_tbl[k] & KEY_DIR_17);
		}
				
		//生きている敵の内、最も近い敵を捜す
		do
		{
			// Calls area_emy_idx_get with v_kyori 4, 5, 6 and so on until it returns something
			// other than -1. Once v_kyori passes 8 the search ends and w falls back to
			// app.btl_ply_max. Indices from app.btl_ply_max upward address enemies, as the selUse
			// arithmetic in the attack and spell branches shows.
			w	= (short)area_emy_idx_get(app, v_kyori);
			v_kyori++;
			
			if (w == -1 && v_kyori > 8)
			{
				v_kyori	= 4;
				w		= app.btl_ply_max;
				break;
			}
		}while(w == -1);
		
		
		// w holds the default enemy target. Whenever a branch gives up, Attack_Target is restored
		// from w before the fallback value is chosen.
		app.Attack_Target	= target_reset(app,w,0);
		w					= app.Attack_Target;

		while(true)
		{
			//エクセルに記載されている行動を取る場合
			if (!app.bcombo_ply_flg && (app.scr_hensu[1013 + util] == 0 || app.scr_hensu[1013 + util] == 6) && app.auto_brain_hosei_chk[chr_idx] > 0)
			{//必ずこうどうする以外の場合
				koudou	= app.job_brain_tbl[util,1];
				app.auto_brain_hosei_chk[chr_idx]	= 0;
				
				// Value 3 becomes 0 when btl_chr_flg2 bit 0x02000000 is set, or when scr_flg[142]
				// is on and scr_hensu[KEY_DIR_4] * 3 + scr_hensu[KEY_DIR_5] equals 2. Values 1 and
				// 2 become 0 under the same bit, or when that sum equals 5.
				if (!app.bcombo_ply_flg && koudou == 3 && ((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0 || (app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 2)))
				{
					koudou	= 0;
				}
				else if (!app.bcombo_ply_flg && (koudou == 1 || koudou == 2) && ((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0 || (app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 5)))
				{
					koudou	= 0;
				}
			}
			else
			{
				// Each job_brain_tbl row holds seven pairs of a chance (even column) and a value
				// (odd column), tried in order. The chance is multiplied by sakusen_num_chg_get
				// mode 4, which returns 1, 2 or 10; a listed chance of 8 for value 2 becomes 80
				// when an ally is low on HP. The roll srnd % 100 + 1 lies in 1 to 100 and must
				// fall below the scaled chance. If every pair fails, or the scr_flg[142] check
				// rejects the value, the whole row is tried again.
				while(koudou == -1)
				{	
					//エクセルに記載されている行動を取る
					for (i = 0;i < 7;i++)
					{
						k	= app.job_brain_tbl[app.scr_hensu[269 + chr_idx],i * 2];
						
						s	= app.job_brain_tbl[app.scr_hensu[269 + chr_idx],i * 2 + 1];
						
						//さくせん番号で確率を調整
						k	*= sakusen_num_chg_get(app,s,4,chr_idx);
						
						if (srnd(app) % 100 + 1 < k)
						{
							koudou	= s;
							if (koudou == 3 && app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 2)
							{
								koudou	= -1;
							}
							else if ((koudou == 1 || koudou == 2) && app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 5)
							{
								koudou	= -1;
							}
							break;
						}
					}
				}
			}
			
			//自らの行動により、隊列中央に寄っていた場合は必ずこうどう
			if ((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0)
			{//更なる加勢
				koudou	= 0;
			}
			else if (app.scr_hensu[1013 + util] == 4 || app.scr_hensu[1013 + util] == 10)
			{//モンスター仲間
				if (koudou == 0)
				{
					koudou	= 6;
				}
			}
			
			//エクセルに記載されている行動に対してうまくいかなかった時は、こうどうから探して行動する。
			if (koudou != -1)
			{
				app.have_item_list_max	= 0;
				app.itemIdxSta			= 0;
				app.itemIdx				= 0;
				
				// skip_hyoka_flg is set by the support and spell branch when no usable skill
				// exists and the type is neither 3 nor 9. The fallback then always picks 0 instead
				// of rolling.
				bool skip_hyoka_flg	= false;

				switch(koudou)
				{
				case 0:			//こうど	
					btl_attack_dat_set(app);
					btl_target_reset(app);
					
					// Case 0 never sets the value back to -1, so the loop ends after it. The enemy
					// index is rebuilt as selUse plus app.btl_ply_max and passed through
					// nor_atk_tag_set for the acting character btl_act_que_tbl[0].
					fast_tag_set(app,1);
					app.Attack_Target	= target_reset(app,app.selUse + app.btl_ply_max,0);
					app.Attack_Target	= (short)nor_atk_tag_set(app,app.btl_act_que_tbl[0],app.Attack_Target);
					break;
				
				case 6:			//ぼおぎや
					def_action_set(app);
					
					
					app.btl_pha	= 5;
					break;
				
				//
				case 2:			//SUPER HEEL
				//
					app.have_item_list_max	= 0;
					
					//特技リストの取得
					use_skill_list_set(app, l, util, skl_type);

					if (app.have_item_list_max != 0)
					{//特技がある場合
						
						// Keeps only skills whose type column [2] lies in 10 to 11. bh_item_list
						// holds positions in have_item_list, not skill numbers.
						have_skill_list_data_get(app, 10,11);
						
						if (app.bh_item_list_max != 0)
						{//使える特技がある場合
							app.skillIdxSta	= -1;
							app.k_skl_idx	= -1;
							
							k				= -1;
							
							// Runs once as a priority chain. A step that finds a target breaks out
							// with k set to a position in have_item_list; the final break leaves k
							// at -1.
							while(true)
							{
								// First priority is the ally with the lowest HP percentage at or
								// below KEY_DIR_16 percent, but only if best_heel_skill_get finds
								// a held healing skill for it.
								i				= hp_down_chr_get(app, KEY_DIR_16, -1);				//一番やばい味方をケアルガで回復させる
								if (i != -1)
								{
									k						= -1;
									k						= best_heel_skill_get(app, i, 0, chr_idx);
									
									if (k != -1)
									{
										app.Attack_Target	= (short)i;
										w					= app.Attack_Target;
										break;
									}
								}
								
								// With percent 0, hp_down_chr_get matches only allies at 0 HP that
								// lack btl_chr_flg3 bit 0x00010000. When two or more such allies
								// exist, list entry 206 is tried before KEY_DIR_25.
								i				= hp_down_chr_get(app, 0, -1);						//一番やばい味方を回復薬系アイテムで回復させる
								if (i != -1)
								{
									if (hp_down_chr_get(app, 0, 0) > 1)
									{//HPが危ない味方が２人では、EXPOTION
										k	= have_item_list_idx_get(app, 206, 0);
										if (k != -1)
										{
											app.Attack_Target	= (short)i;
											w					= app.Attack_Target;
											break;
										}
									}
										
									if (k == -1)
									{
										k	= have_item_list_idx_get(app, KEY_DIR_25, 0);
										if (k != -1)
										{
											app.Attack_Target	= (short)i;
											w					= app.Attack_Target;
											break;	
										}
									}
								}

								//状態異常回復
								if (stat_abnormal_chr_get(app, 1) != -1)
								{
									k = app.itemIdx;
									break;									//実際に使うスキルにおいて耐性判定を行い最終決定
								}
								
								// stat_abnormal_chr_get has already rewritten Attack_Target,
								// clearing it to -1 before its search. Later steps overwrite it
								// when they succeed, and the fallback restores it from w. The
								// threshold here is 40 percent, or 60 for types 3 and 6.
								i				= hp_down_chr_get(app, sakusen_num_chg_get(app, 0, 1, chr_idx), -1);	//一番やばい味方をヒールスキルで回復させる
								if (i != -1)
								{
									k						= best_heel_skill_get(app, i, 0, chr_idx);
									
									if (k != -1)
									{
										app.Attack_Target	= (short)i;
										w					= app.Attack_Target;
										break;
									}
								}
								
								// Last step: skill_all_up_kouka_tag_chk returns an ally lacking a
								// held support effect and leaves that skill's list position in
								// app.itemIdx.
								k		= skill_all_up_kouka_tag_chk(app,0);
								
								if (k != -1)
								{
									app.Attack_Target	= (short)k;
									w					= app.Attack_Target;
									k					= app.itemIdx;
									break;
								}
									
								
								break;
							}
							
							
							
							if (k != -1)
							{
								// koudou_ply_chk reads k_skl_idx and skillIdxSta, so both must
								// name the skill before the call. In combo mode the skill is only
								// checked, not committed.
								app.k_skl_idx	= app.have_item_list[k];
								app.skillIdxSta	= app.have_item_list[k];
								
								if (koudou_ply_chk(app,koudou,app.Attack_Target,chr_idx) != 0)
								{
									if (!app.bcombo_ply_flg)
									{
										app.selUse	= app.Attack_Target;
										
										btl_target_set(app,app.Attack_Target);
										btl_skill_use_dat_set(app,k,app.Attack_Target);
									}
									
									break;
								}
							}
						}
					}
					
					// Reached when no step succeeded or the skill was refused. Both indices and
					// the value are unset so the fallback runs.
					app.k_skl_idx		= 0;
					app.skillIdxSta		= 0;
					koudou				= -1;
					break;
					
				case 1:			//SUPORT
				case 3:			//SPELL
					
					
					if (koudou == 1)
					{
						app.have_item_list_max	= 0;
						use_skill_list_set(app, l, util, skl_type);		//SUPORT SET
					}
					else
					{
						app.have_item_list_max	= 0;
						use_skill_list_set(app, -1, util, 5);	//SPELL SET
					}
				
					if (app.have_item_list_max != 0)
					{//使える特技がある場合
						// k is the number of counted turns in brain_action_time needed before a
						// self-targeted pick. After six such turns, or on btl_chr_turn 1, a 60
						// percent roll keeps only type 11 skills, targets the actor itself and
						// resets the counter. Otherwise, and always while btl_esc_flg is set,
						// types 0 to 8 are kept and sorted strongest first.
						k	= 6;
						
						bool self_tag_flg	= false;
						
						if (!app.bcombo_ply_flg && (app.brain_action_time[chr_idx] >= k || app.btl_chr_turn[chr_idx] == 1))
						{
							if (!app.btl_esc_flg)
							{
								if (srnd(app) % 100 < 60)
								{
									have_skill_list_data_get_sub(app, koudou, 0, chr_idx);
									app.brain_action_time[chr_idx]	= 0;
									self_tag_flg					= true;
								}
								else
								{
									have_skill_list_data_get_sub(app, koudou, 1, chr_idx);
								}
							}
							else
							{
								have_skill_list_data_get_sub(app, koudou, 1, chr_idx);
							}
						}
						else
						{
							have_skill_list_data_get_sub(app, koudou, 1, chr_idx);
						}
						
						
						if (app.bh_item_list_max != 0)
						{//使える特技がある場合
						
							app.k_skl_idx		= -1;
							app.skillIdxSta		= -1;
							
							// Candidates are tried in list order, up to sakusen mode 2 of them:
							// four, or the whole list for types 0 and 6, never more than the list
							// holds. A candidate is taken if srnd % 100 is below its mode 0 chance
							// (100, 50 or 0). The list's final entry is taken without a roll when
							// reached. A taken skill must pass koudou_ply_chk and have effect
							// column [8] other than KEY_DIR_8; otherwise both indices return to -1
							// and the next candidate is tried.
							v_kyori	= sakusen_num_chg_get(app,0,2,chr_idx);
							
							for (k = 0;k < v_kyori;k++)
							{
								{
									s		= sakusen_num_chg_get(app,k,0,chr_idx);
									
									if (srnd(app) % 100 < s || k == (app.bh_item_list_max - 1))
									{
										app.k_skl_idx	= app.have_item_list[(int)app.bh_item_list[k]];
										app.skillIdxSta = app.have_item_list[(int)app.bh_item_list[k]];
										
										if (app.Attack_Target != -1 && koudou_ply_chk(app,koudou,app.Attack_Target,chr_idx) != 0 && skill_data_tbl[app.skillIdxSta][8] != KEY_DIR_8)
										{
											if (!app.bcombo_ply_flg)
											{
												if (!self_tag_flg)
												{
													// Enemy targets go into selUse relative to
													// app.btl_ply_max; the self pick stores the actor's
													// own index directly.
													app.selUse	= (short)(app.Attack_Target - app.btl_ply_max);
												}
												else
												{
													app.Attack_Target	= (short)chr_idx;
													app.selUse			= app.Attack_Target;
												}
												
												btl_skill_use_dat_set(app,app.bh_item_list[k],app.Attack_Target);	//ここで初めてターゲットをセットしてます。
											}
											
											break;
											
										}
										else
										{
											app.k_skl_idx	= -1;
											app.skillIdxSta = -1;
										}
									}
								}
								
							}
							
							// An index other than -1 means a candidate was committed, so the
							// switch exits keeping value 1 or 3 and the outer loop ends.
							if (app.skillIdxSta != -1)	//適した魔法を見つけた場合
							{
								break;
							}
						}
						else
						{
							// Types 3 and 9 leave skip_hyoka_flg clear, so the fallback can still
							// roll for 6, or leave the value at -1 and retry.
							if (app.scr_hensu[1013 + util] != 3 && app.scr_hensu[1013 + util] != 9)
							{
								skip_hyoka_flg	= true;
							}
						}
					}
					else
					{
						if (app.scr_hensu[1013 + util] != 3 && app.scr_hensu[1013 + util] != 9)
						{
							skip_hyoka_flg	= true;
						}
					}
					
					app.k_skl_idx	= 0;
					app.skillIdxSta	= 0;
					koudou			= -1;
					break;
					
				case 5:		//このヘン アイテムを使う
					
					app.have_item_list_max	= 0;
					btl_item_list_set(app,60, 1, KEY_DIR_13);
					
					app.itemIdx			= -1;
					
					if (app.have_item_list_max != 0)
					{//考えられる最善策
						// Single-pass priority chain: HP at or below KEY_DIR_16 percent by best
						// item, then ailments, then low SP, then HP below the sakusen mode 1
						// threshold, then allies at 0 HP with KEY_DIR_5 or KEY_DIR_6, and finally
						// a support item. A step that sets itemIdx breaks out with Attack_Target
						// on the chosen ally.
						while(true)
						{
							i		= hp_down_chr_get(app, KEY_DIR_16 , -1);		//GCTでﾗｲﾌ(早くしないやられる)
							if (i != -1)
							{
								app.itemIdx			= best_heel_item_get(app,i,0);
								
								if (app.itemIdx != -1)
								{
									app.Attack_Target	= (short)i;
									w					= app.Attack_Target;
									break;
								}
							}
							
							// When an ailment is found and its cure is held, the chain ends with
							// itemIdx on the cure and Attack_Target on the ally.
							if (stat_abnormal_chr_get(app, 0) != -1)
							{
								break;
							} 
							
							i		= sp_down_chr_get(app, KEY_DIR_ANA_ALL, -1);
							if (i != -1)
							{
								app.itemIdx			= best_heel_item_get(app,i,1);
								
								if (app.itemIdx != -1)
								{
									app.Attack_Target	= (short)i;
									w					= app.Attack_Target;
									break;
								}
							}
							
							i		= hp_down_chr_get(app, sakusen_num_chg_get(app, 0, 1, chr_idx), -1);	//体力がなくなったら回復！
							if (i != -1)
							{
								app.itemIdx			= best_heel_item_get(app,i,0);
								
								if (app.itemIdx != -1)
								{
									app.Attack_Target	= (short)i;
									w					= app.Attack_Target;
									break;
								}
							}
							
							i		= hp_down_chr_get(app, 0, -1);	
							if (i != -1)
							{
								app.itemIdx				= have_item_list_idx_get(app, KEY_DIR_5, 1);
								
								if (app.itemIdx == -1)
								{
									app.itemIdx			= have_item_list_idx_get(app, KEY_DIR_6, 1);
								}
								
								if (app.itemIdx != -1)
								{
									app.Attack_Target	= (short)i;
									w					= app.Attack_Target;
									break;
								}
							}
							
							// Support items are considered only after at least two counted turns,
							// or four while btl_esc_flg is set.
							k	= 4;
							
							if (!app.btl_esc_flg)
							{
								k	= 2;
							}
							
							//HPがどうしようもない状態になったので、回復以外の提携行動をとる
							if (app.brain_action_time[chr_idx] >= k)
							{
								app.itemIdx		= support_item_tag_set(app);
								
								if (app.itemIdx != -1)
								{
									w	= app.Attack_Target;
									break;
								}
							}
							
							//最後に何か行動できるならしておく
							if (app.itemIdx == -1)
							{
								break;
							}
						}
						
						if (app.itemIdx != -1)
						{
							app.selUse	= app.Attack_Target;
							
							btl_target_set(app,app.Attack_Target);
							btl_item_use_dat_set(app,app.itemIdx,1,app.Attack_Target);
							
							// The voice row is 8 when the target is the actor and
							// item_effect_no_tbl[..][1] is 0, and 2 otherwise. Each
							// btl_voi_start_tbl row holds a base and a count per character type,
							// so the clip is the base plus a random offset below the count.
							if (app.Attack_Target == app.btl_act_que_tbl[0] && item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] == 0)
							{//自分がアイテム使ったときのみ、自分には使わない
								voice_req(KEY_DIR_27 + btl_voi_start_tbl[8 , app.scr_hensu[269 + app.btl_act_que_tbl[0]] * 2] + srnd(app) % btl_voi_start_tbl[8, app.scr_hensu[269 + app.btl_act_que_tbl[0]] * 2 + 1]);
							}
							else
							{
								voice_req(KEY_DIR_27 + btl_voi_start_tbl[2 , app.scr_hensu[269 + app.btl_act_que_tbl[0]] * 2] + srnd(app) % btl_voi_start_tbl[2, app.scr_hensu[269 + app.btl_act_que_tbl[0]] * 2 + 1]);
							}
							
							app.itemIdxKeep	= app.itemIdx;		//必ず行動しなければならない場合にアイテムを
							break;
						}
					}

					koudou	= -1;
					break;
				}
				
				if (koudou != -1)
				{
					w = app.Attack_Target;
					break;
				}
				else
				{
					// Fallback after a branch gave up. With a 90 percent roll, or always when
					// skip_hyoka_flg is set, the value becomes 0. Otherwise a 5 percent roll,
					// combined with a second roll against KEY_DIR_ANA_ALL, can give 6; failing
					// that the value stays -1 and the loop repeats. In combo mode no fallback is
					// made, so job_brain_tbl is rolled again.
					app.Attack_Target	= w;
					
					//自動行動のために上記を行った場合
					if (!app.bcombo_ply_flg)
					{
						if ((srnd(app) % 100 < 90) || skip_hyoka_flg)
						{
							koudou	= 0;
						}
						else if (srnd(app) % 100 < 5 && srnd(app) % 100 < KEY_DIR_ANA_ALL)
						{
							koudou	= 6;
						}
						
						// Mode 4 for value 6 returns 2 only when the acting character
						// btl_act_que_tbl[0] is at or below KEY_DIR_6 percent HP. Then a roll
						// against mode 5 (20, or 40 for types 3 and 6) can still switch the result
						// to 6.
						if (sakusen_num_chg_get(app,6,4,chr_idx) == 2)
						{
							v_kyori	= sakusen_num_chg_get(app,0,5,chr_idx);
							
							if (srnd(app) % 100 < v_kyori)
							{
								koudou	= 6;
							}
						}
					}
				}
			}
		}
	
		
		//
		if (!app.bcombo_ply_flg && koudou != 0 && koudou != 6)
		{
			//PINC対処
			app.brain_action_time[chr_idx]++;
		}
		
		//Excelに記載されている行動から行動パターンが補正された
		if (!app.bcombo_ply_flg && (app.scr_hensu[1013 + util] == 0 || app.scr_hensu[1013 + util] == 6))
		{
			// For types 0 and 6, any final value other than job_brain_tbl[util,1] raises the
			// counter, so the listed value is taken directly on the next call.
			if (koudou != app.job_brain_tbl[util,1])
			{
				app.auto_brain_hosei_chk[chr_idx]++;
			}
		}
	}
	
	
	//=========================================================
	//特技の威力を取得
	//=========================================================
	private int skl_pw_data_get(GameLib app,int skl_no,int chr_idx,int mode)
	{
		// Rates a skill from its power column [7], multiplied by a hit count from skl_atk_num_get
		// for the listed repeating types. Effect code column [8] then adjusts the result using HP,
		// SP and BP. Outside battle those stats come from scr_hensu, with max HP as a sum of three
		// sint_get2 parts; in battle they come from the btl_chr arrays. mode 2 enables the 112 and
		// 143 adjustments.
		int		cnt_num	= 1;
		int 	ret,work;
		int		util	= app.scr_hensu[269 + chr_idx];
		int		hp,hp_max,sp,sp_max,bp;
		
		
		if (!app.battle_flg)
		{
			hp			= sint_get2(app,app.scr_hensu,394 + util,1115 + util);
			hp_max		= sint_get2(app,app.scr_hensu,402 + util,1123 + util) + sint_get2(app,app.scr_hensu,546 + util,1131 + util) + sint_get2(app,app.scr_hensu,722 + util,1139 + util);
			sp			= app.scr_hensu[410 + util];
			sp_max		= app.scr_hensu[418 + util];
			bp			= app.scr_hensu[800 + util];
		}
		else
		{
			hp			= app.btl_chr_hp_write[chr_idx];
			hp_max		= app.btl_chr_hp_max[chr_idx];
			sp			= app.btl_chr_sp_write[chr_idx];
			sp_max		= app.btl_chr_sp_max[chr_idx];
			bp			= app.btl_chr_bp_write[chr_idx];
		}
		
		
		//回数分だけ資料を増加
		if (skill_data_tbl[skl_no][2] == 2 || skill_data_tbl[skl_no][3] == KEY_DIR_SC_DN || skill_data_tbl[skl_no][3] == 11 || skill_data_tbl[skl_no][3] == 8 || skill_data_tbl[skl_no][3] == 6 || skill_data_tbl[skl_no][2] == 1)
		{//CHANTなら
			cnt_num	= skl_atk_num_get(app,skl_no,hp,sp,mode,chr_idx);
		}
		
		
		ret	= 0;

		ret		= skill_data_tbl[skl_no][7] * cnt_num;
		
		
		// Skills numbered from KEY_DIR_SC_DN + 88 upward take their power from emy_skill_pow_tbl
		// instead, when used outside battle or by a party member.
		if (skl_no >= KEY_DIR_SC_DN + 88)
		{
			if (!app.battle_flg || chr_idx < app.btl_ply_max)
			{
				ret	= emy_skill_pow_tbl[skl_no - (KEY_DIR_SC_DN + 88)] * cnt_num;
			}
		}
		
		if (skill_data_tbl[skl_no][8] == 112)
		{
			if (mode == 2)
			{
				ret	+= skill_data_tbl[skl_no][KEY_DIR_SC_DN];
			}
		}
		else if (skill_data_tbl[skl_no][8] == 143)
		{
			if (mode == 2)
			{
				ret	= ret * skill_data_tbl[skl_no][KEY_DIR_SC_DN] / 100;
			}
		}
		else if (skill_data_tbl[skl_no][8] == KEY_DIR_26)	//DEATH PART
		{
			// The ratio effects widen to long so that power times HP cannot overflow int. Power
			// 500 with HP 300 of 1000 gives 150 here; effect 233 gives 500 * 700 / 1000 = 350.
			long lo = ret;
			
			lo	= lo * hp / hp_max;
			
			ret	= (int)lo;
		}
		else if (skill_data_tbl[skl_no][8] == 132)	//DEATH RATE
		{
			long lo = ret;

			lo	= lo * sp / sp_max;
			
			ret	= (int)lo;
		}
		else if (skill_data_tbl[skl_no][8] == 169)		//ZANDATTE
		{
			ret	= skill_data_tbl[skl_no][KEY_DIR_SC_DN];
		}
		else if (skill_data_tbl[skl_no][8] == 233)		//DAMEGE_HP_MAX - DAMEGE
		{
			long lo = ret;
			
			lo	= lo * (hp_max - hp) / hp_max;
			
			ret	= (int)lo;
		}
		else if (skill_data_tbl[skl_no][8] == 168)		// BP * 3
		{
			// Effect 168 ignores power and hit count: BP 40 rates as 120.
			ret	= 3 * bp;
		}
		else if (skill_data_tbl[skl_no][8] == 247 && hp % 2 == 0)	//SHIEN RESHU
		{
			ret	*= 2;
		}
		else if (skill_data_tbl[skl_no][8] == 121 && chr_idx < app.btl_ply_max)
		{
			ret	+= app.scr_hensu[738 + app.scr_hensu[269 + chr_idx]] * skill_data_tbl[skl_no][11];//RIGHTNUMBERTECH_MIN
			
			// Effect 121 adds scr_hensu[738 + util] times column [11], capped at column
			// KEY_DIR_SC_DN times 100.
			if (ret > skill_data_tbl[skl_no][KEY_DIR_SC_DN] * 100)
			{
				ret	= skill_data_tbl[skl_no][KEY_DIR_SC_DN] * 100;
			}
		}
		
		// Checked last, so at full HP and SP an effect 122 in column [9] replaces every result
		// above with the column value.
		if (skill_data_tbl[skl_no][9] == 122 && hp == hp_max && sp == sp_max)	//KANWAN_KAIHUKU
		{
			ret	= skill_data_tbl[skl_no][KEY_DIR_SC_DN];
		}
		
		return ret;
	}
	
	
	//=========================================================
	//特技リストの威力を高い順にソート
	//=========================================================
	private void bh_item_list_sort(GameLib app,int chr_idx)
	{
		// Exchange sort into descending power. Each position is compared with every later entry,
		// and a stronger later entry is swapped in and becomes the value to beat. skl_pw_data_get
		// runs with mode 0 once per comparison.
		int 		i,j;
		int			temp;
		int			pw,pw2;
		
		for (i = 0;i < app.bh_item_list_max - 1;i++)
		{
			j		= 0;
			pw		= 0;
		
			pw		= skl_pw_data_get(app,app.have_item_list[app.bh_item_list[i]],chr_idx,0);
			
			for (j = i + 1;j < app.bh_item_list_max ;j++)
			{
				pw2	= skl_pw_data_get(app,app.have_item_list[app.bh_item_list[j]],chr_idx,0);
			
				if (pw < pw2)
				{
					temp			= app.bh_item_list[i];
					app.bh_item_list[i]	= app.bh_item_list[j];
					app.bh_item_list[j]	= (short)temp;
					
					pw = pw2;
				}
			}
		}
	}
	
	
	//=========================================================
	//for_補助以外の特技
	//=========================================================
	private void have_skill_list_data_get_sub(GameLib app, int koudou, int mode, int chr_idx)
	{
		//さんせい補助回復
		if (mode == 0)
		{
			// mode 0 keeps only type 11 skills in list order; mode 1 keeps types 0 to 8 and sorts
			// them strongest first. Any other mode leaves bh_item_list unchanged.
			have_skill_list_data_get(app, 11, 11);
		}
		else if (mode == 1)
		{
			have_skill_list_data_get(app, 0, 8);
			
			bh_item_list_sort(app,chr_idx);
		}
	}
	
	
	//=========================================================
	//補助以外の特技
	//=========================================================
	private void have_skill_list_data_get(GameLib app,int type_min,int type_max)
	{
		int						i;
		
		//を特技だけ検索
		app.bh_item_list_max		= 0;
		
		// The backward scan stores positions in reverse order. A list [s0, s1, s2] with only s0
		// and s2 in range gives bh_item_list [2, 0], read back as have_item_list[bh_item_list[k]].
		for (i = app.have_item_list_max - 1;i >= 0;i--)
		{
			if (skill_data_tbl[app.have_item_list[i]][2] >= type_min && skill_data_tbl[app.have_item_list[i]][2] <= type_max)
			{
				app.bh_item_list[app.bh_item_list_max++]	= (short)i;
			}
		}
	}

	
	//==========================================================
	//スキルのSP
	//==========================================================
	private int btl_skl_sp_get(GameLib app,int skl_no)
	{
		// Column 0 of the skill row; best_heel_skill_get compares it with the caster's current SP.
		return skill_data_tbl[skl_no][0];
	}

	
	//==========================================================
	//指定された行動が可能かどうか？
	//==========================================================
	private int koudou_ply_chk(GameLib app,int koudou,int tag,int chr_idx)
	{
		// Returns 1 when the value may go ahead and 0 when not. -1 is always refused, and values
		// other than 1, 2 and 3 always pass. skill_use_chk gets k_skl_idx and the SP (for 1 and 2)
		// or BP (for 3) of the acting character btl_act_que_tbl[0]. The remaining checks read
		// skillIdxSta.
		int reset;
		
		reset	= 1;
		
		if (koudou == -1)
		{//対象なし
			return 0;
		}
		
		if (koudou == 1 || koudou == 2 || koudou == 3)
		{//サポートSPELLSKILL
			if (koudou == 1 || koudou == 2)		//SUPORT / SUPER_HEEL
			{
				if (skill_use_chk(app,app.scr_hensu[269 + app.btl_act_que_tbl[0]],app.k_skl_idx,app.btl_chr_sp_write[app.btl_act_que_tbl[0]],1) != 0)
				{
					reset	= 0;
				}
			}
			else								//SPELL
			{
				if (skill_use_chk(app,app.scr_hensu[269 + app.btl_act_que_tbl[0]],app.k_skl_idx,app.btl_chr_bp_write[app.btl_act_que_tbl[0]],1) != 0)
				{
					reset	= 0;
				}
			}
			// A nonzero skill_kouka_tag_chk refuses the skill. So do scope 14 or 15 in column [3],
			// or an effect code from jidou_non_use_skill_kouka_list in column 8 or 9.
			if (skill_kouka_tag_chk(app,app.skillIdxSta,tag,chr_idx) != 0)
			{
				reset	= 0;
			}
			
			//サポート系以外はタゲなし４Mのコウカは使用しない
			if (skill_data_tbl[app.skillIdxSta][3] == 14 || skill_data_tbl[app.skillIdxSta][3] == 15)
			{
				reset	= 0;
			}
			
			{
				int i;
				int count	= jidou_non_use_skill_kouka_list.Length;
				
				for (i = 0;i < count;i++)
				{
					if (skill_data_tbl[app.skillIdxSta][8] == jidou_non_use_skill_kouka_list[i] || skill_data_tbl[app.skillIdxSta][9] == jidou_non_use_skill_kouka_list[i])
					{
						reset	= 0;
						break;
					}
				}
			}
		}
		
		return reset;
	}
	
	
	//==========================================================
	//下の関数を配下から呼ばれたら
	//==========================================================
	private int hp_down_chr_tate_get(GameLib app, int percent, int idx)
	{
		// Counts party members in the same btl_chr_pos as idx, idx included, whose HP is at or
		// below percent of their maximum. Members at 0 HP count only when percent is 0.
		int 		i,a;
		int			r;
		
		r	= 0;
		for (i = 0;i < app.btl_ply_max;i++)
		{
			if (app.btl_chr_pos[idx] == app.btl_chr_pos[i])
			{
				a	= app.btl_chr_hp_max[i] * percent / 100;
				
				if (a >= app.btl_chr_hp_write[i])
				{
					if (app.btl_chr_hp_write[i] != 0 || percent == 0)
					{
						r++;
					}
				}
			}
		}
		
		return r;
	}
	
	
	//==========================================================
	//HPが指定された数値より減っている味方（全体で計算）
	//==========================================================
	private int hp_down_chr_get(GameLib app, int percent, int dat)
	{
		// dat 0 counts matches, -1 returns the match with the lowest HP percentage, and a positive
		// dat tests ally dat - 1 only. A match has HP at or below percent of max, above 0 unless
		// percent is 0, and lacks flg3 bit 0x00010000. With percent 40, an ally at 50 of 200 (25)
		// is chosen over one at 30 of 100 (30). Because b starts at 100, an ally at full HP is
		// never returned.
		int 		i,a;
		int			r,b;
		
		b		= 100;
		
		int c	= 0;
		
		r		= -1;
		if (dat == 0)
		{//全体を通して最も条件に合った生きている味方の数
			r		= 0;
			for (i = 0;i < app.btl_ply_max;i++)
			{
				a	= app.btl_chr_hp_max[i] * percent / 100;
				
				if (a >= app.btl_chr_hp_write[i])
				{
					if (app.btl_chr_hp_write[i] != 0 || percent == 0)
					{
						if ((app.btl_chr_flg3[i] & 0x00010000) == 0)		//REVIVE
						{
							r++;
						}
					}
				}
			}
		}
		else if (dat == -1)
		{//条件に合った中で最も最適な味方を返す
			for (i = 0;i < app.btl_ply_max;i++)
			{
				a	= app.btl_chr_hp_max[i] * percent / 100;
				
				c	= app.btl_chr_hp_write[i] * 100 / app.btl_chr_hp_max[i];
				
				if (a >= app.btl_chr_hp_write[i] && c < b)
				{
					if (app.btl_chr_hp_write[i] != 0 || percent == 0)
					{
						if ((app.btl_chr_flg3[i] & 0x00010000) == 0)		//REVIVE
						{
							r	= i;
							b	= c;
						}
					}
				}
			}
		}
		else
		{//味方がどの状態になっているか調べて返す
			a	= app.btl_chr_hp_max[dat - 1] * percent / 100;
			
			if (a >= app.btl_chr_hp_write[dat - 1])
			{
				if (app.btl_chr_hp_write[dat - 1] != 0 || percent == 0)
				{
					if ((app.btl_chr_flg3[dat - 1] & 0x00010000) == 0)		//REVIVE
					{
						r	= dat - 1;
					}
				}
			}
		}
		
		return r;
	}
	
	
	//==========================================================
	//SPが指定された数値より減っている味方（全体で計算）
	//==========================================================
	private int sp_down_chr_get(GameLib app, int percent, int dat)
	{
		// Same three modes as hp_down_chr_get applied to SP, without the zero or revive-bit
		// checks, so an ally at 0 SP matches any non-negative percent.
		int 		i,a;
		int			r,b;
		
		b		= 100;
		
		int c	= 0;
		
		r		= -1;
		if (dat == 0)
		{//全体を通して最も条件に合った生きている味方の数
			r		= 0;
			for (i = 0;i < app.btl_ply_max;i++)
			{
				a	= app.btl_chr_sp_max[i] * percent / 100;
				
				if (a >= app.btl_chr_sp_write[i])
				{
					r++;
				}
			}
		}
		else if (dat == -1)
		{//条件に合った中で最も最適な味方を返す
			for (i = 0;i < app.btl_ply_max;i++)
			{
				a	= app.btl_chr_sp_max[i] * percent / 100;
				
				c	= app.btl_chr_sp_write[i] * 100 / app.btl_chr_sp_max[i];
				
				if (a >= app.btl_chr_sp_write[i] && c < b)
				{
					r	= i;
					b	= c;
				}
			}
		}
		else
		{//味方がどの状態になっているか調べて返す
			a	= app.btl_chr_sp_max[dat - 1] * percent / 100;
			
			if (a >= app.btl_chr_sp_write[dat - 1])
			{
				r	= dat - 1;
			}
		}
		
		return r;
	}
	
	
	//==========================================================
	//状態異常にかかっている味方を検索
	//==========================================================
	private int stat_abnormal_chr_get(GameLib app, int mode)
	{
		// Clears Attack_Target, then sets it to an ally needing a cure. In mode 0, holding item
		// KEY_DIR_10 first targets the first ally with any btl_chr_flg2 bit in 0x42000000.
		// Otherwise ijyou_tbl is walked in step with heel_item_tbl (mode 0) or heel_skill_tbl
		// (mode 1). For each held cure, the first ally with that status bit is targeted, and a
		// later matching entry replaces an earlier one. The cure's list position is left in
		// app.itemIdx and the ally is returned; with no match the result is -1.
		int 		i,n,up;
		
		int			r;
		int			temp	= -1;
		
		temp		= -1;
		
		r			= -1;
		
		int count	= ijyou_tbl.Length;
		
		app.Attack_Target		= -1;
		
		{
			if (mode == 0)
			{
				temp	= have_item_list_idx_get(app, KEY_DIR_10, 1);
			}
			
			if (temp != -1)
			{
				for (i = 0;i < app.btl_ply_max;i++)
				{
					if ((app.btl_chr_flg2[i] & 0x42000000) != 0)	//ダメージ無効はやられると氷だけ対策
					{
						app.Attack_Target	= (short)i;
						r					= i;
						app.itemIdx			= temp;
						break;
					}
				}
			}
		}
		
		if (app.Attack_Target == -1)
		{
			for (n = 0;n < count;n++)
			{
				if (mode == 0)
				{
					temp	= have_item_list_idx_get(app, heel_item_tbl[n], 1);
					//
					if (temp != -1)
					{
						for (i = 0;i < app.btl_ply_max;i++)
						{
							if ((app.btl_chr_stat[i] & ijyou_tbl[n]) != 0)
							{
								app.Attack_Target	= (short)i;
								r					= i;
								app.itemIdx			= temp;
								break;
							}
						}
					}
				}
				else
				{
					temp	= have_item_list_idx_get(app, heel_skill_tbl[n],0);
					//
					if (temp != -1)
					{
						for (i = 0;i < app.btl_ply_max;i++)
						{
							if ((app.btl_chr_stat[i] & ijyou_tbl[n]) != 0)
							{
								app.Attack_Target	= (short)i;
								r					= i;
								app.itemIdx			= temp;
								break;
							}
						}
					}
				}
			}
		}
		
		return r;
	}
	
	
	//==========================================================
	//さくせんの数値を種類別に変更
	//==========================================================
	private int sakusen_num_chg_get(GameLib app, int dat, int mode, int chr_idx)
	{
		// Returns a tuning number by mode, keyed on type scr_hensu[1013 + util]. Mode 0 is the
		// pick chance for candidate dat; 1 and 3 are an HP percent threshold; 2 is how many
		// candidates to try; 4 multiplies the job_brain_tbl chance of value dat; 5 is the chance
		// of switching the fallback to 6.
		int 		ret;
		ret	= 0;
		int		util	= app.scr_hensu[269 + chr_idx];
		
		if (mode == 0)
		{//アイテム条件
			ret	= 100;
			// Skills with column [4] equal to 10 always get 100. Others get 0 on btl_chr_turn 1
			// outside combo mode, else 50 for types other than 0 and 6.
			if (skill_data_tbl[app.have_item_list[app.bh_item_list[dat]]][4] != 10)
			{
				if (!app.bcombo_ply_flg && app.btl_chr_turn[chr_idx] == 1)
				{//３人以上になった場合
					ret	= 0;
				}
				else if (app.scr_hensu[1013 + util] != 0 && app.scr_hensu[1013 + util] != 6)		//0のときは演出用の必ずこうどうする
				{
					ret	= 50;
				}
			}
		}		
		else if (mode == 1)	//確立加算
		{
			ret	= 40;
			
			if (app.scr_hensu[1013 + util] == 3 || app.scr_hensu[1013 + util] == 6)		//3のときは演出用の必ずぼうぎょする
			{
				ret	= 60;
			}
		}		
		else if (mode == 2)		//スキルの数
		{
			ret	= 4;
			
			//1のときは演出用の必ずこうどうする
			if (app.scr_hensu[1013 + util] == 0 || app.scr_hensu[1013 + util] == 6)
			{
				ret	= app.bh_item_list_max;
			}
			
			if (ret > app.bh_item_list_max)
			{
				ret	= app.bh_item_list_max;
			}
		}					
		else if (mode == 3)	//確立加算
		{
			ret	= 40;
			
			if (app.scr_hensu[1013 + util] == 3 || app.scr_hensu[1013 + util] == 6)		//3のときは演出用の必ずぼうぎょする
			{
				ret	= 60;
			}
		}						
		else if (mode == 4)	//確立加算
		{
			ret	= 1;
			
			// Never boosted for types 0 and 6. Value 6 doubles when the acting character is at or
			// below KEY_DIR_6 percent HP; values 2 and 5 grow tenfold when any ally is.
			if (dat == 2 || dat == 5 || dat == 6)		//援護とフォロウできるかどうかの値段計算用
			{
				if (app.scr_hensu[1013 + util] != 0 && app.scr_hensu[1013 + util] != 6)		//0のときは演出用の必ずこうどうする
				{
					if (dat == 6)	//フォロウのとき
					{
						if (hp_down_chr_get(app, KEY_DIR_6, app.btl_act_que_tbl[0] + 1) != -1)
						{
							ret	= 2;
						}
					}
					else			//援護のとき
					{
						if (hp_down_chr_get(app, KEY_DIR_6, 0) > 0)
						{
							ret	= 10;
						}
					}
				}
			}
		}
		else if (mode == 5)	//否定＋
		{
			ret	= 20;
			
			if (app.scr_hensu[1013 + util] == 3 || app.scr_hensu[1013 + util] == 6)		//3のときは演出用の必ずぼうぎょする
			{
				ret	= 40;
			}
		}
		return ret;
	}
	
	
	//==========================================================
	//体力回復が目的
	//==========================================================
	private int best_heel_item_get(GameLib app, int chr_idx, int mode)
	{
		// Returns a position in have_item_list for ally chr_idx. Mode 0 walks hp_heel_item_tbl
		// against missing HP; mode 1 walks sp_heel_item_tbl against missing SP, using
		// item_heal_hmp_add_tbl for entries of 10 or more. The walk stops at the first held item
		// that covers the gap. Entries of 10 or more also need the ally low on the other stat,
		// tested through dat = chr_idx + 1. If none qualifies, the last held entry is returned, or
		// -1 when nothing is held.
		int 		i,n;
		int 		ans_a,ans_b	= -1;
		int			r	= -1;
		int			temp	= -1;
		int			count;
		int			heel;		//回復量
		
		if (mode == 0)
		{
			count	= hp_heel_item_tbl.Length;
			
			ans_a	= app.btl_chr_hp_max[chr_idx] - app.btl_chr_hp[chr_idx];
			
			for (i = 0;i < count;i++)
			{
				temp	= have_item_list_idx_get(app, hp_heel_item_tbl[i],1);
				//
				if (temp != -1)
				{
					ans_b	= temp;
					
					heel	= item_effect_no_tbl[hp_heel_item_tbl[i]][3];
					
					if (ans_a <= heel)
					{																	//エリクサー対策
						if (hp_heel_item_tbl[i] < 10 || sp_down_chr_get(app, KEY_DIR_ANA_ALL, chr_idx + 1) != -1)
						{
							break;
						}
					}
				}
			}
		}
		else
		{
			count	= sp_heel_item_tbl.Length;
			
			ans_a	= app.btl_chr_sp_max[chr_idx] - app.btl_chr_sp_write[chr_idx];
			
			for (i = 0;i < count;i++)
			{
				temp	= have_item_list_idx_get(app, sp_heel_item_tbl[i],1);
				//
				if (temp != -1)
				{
					ans_b	= temp;
					
					if (sp_heel_item_tbl[i] < 10)
					{
						if (ans_a <= item_effect_no_tbl[sp_heel_item_tbl[i]][3])
						{
							break;
						}
					}
					else
					{
						if (ans_a <= item_heal_hmp_add_tbl[1][sp_heel_item_tbl[i] - 10] && hp_down_chr_get(app, KEY_DIR_ANA_ALL, chr_idx + 1) != -1)
						{
							break;
						}
					}
				}
			}
		}
		
		if (temp == -1 && ans_b != -1)
		{
			temp	= ans_b;
		}
		
		return temp;
	}
	
	
	//==========================================================
	//体力回復が目的
	//==========================================================
	private int best_heel_skill_get(GameLib app, int chr_idx, int mode, int chr_idx2)
	{
		// Works like best_heel_item_get for healing skills: chr_idx is the ally to heal and
		// chr_idx2 the caster. Each table entry is looked up in the list and also passed as the
		// amount to heel_hp_damage_get, together with the caster's mnd plus mnd2. Outside combo
		// mode, a skill costing more than the caster's SP is skipped. Mode 1 walks
		// zen_hp_heel_item_tbl instead.
		int 		i,n;
		int 		ans_a,ans_b	= -1;
		int			r		= -1;
		int			temp	= -1;
		int			count;
		int			heel;		//回復量
		int			damege	= 0;
		
		count	= hp_heel_item_tbl_num.Length;
		
		if (mode == 1)
		{
			count	= zen_hp_heel_item_tbl.Length;
		}

		ans_a	= app.btl_chr_hp_max[chr_idx] - app.btl_chr_hp[chr_idx];
		
		for (i = 0;i < count;i++)
		{
			if (mode == 1)
			{
				temp	= have_item_list_idx_get(app, zen_hp_heel_item_tbl[i],1);
				damege	= zen_hp_heel_item_tbl[i];
			}
			else
			{
				temp	= have_item_list_idx_get(app, hp_heel_item_tbl_num[i],1);
				damege	= hp_heel_item_tbl_num[i];
			}
			
			if (temp != -1 && app.btl_chr_sp_write[chr_idx2] < btl_skl_sp_get(app, app.have_item_list[temp]) && !app.bcombo_ply_flg)
			{
				temp	= -1;
			}
			
			if (temp != -1)
			{
				ans_b	= temp;
				
				heel	= heel_hp_damage_get(app, app.btl_chr_mnd[chr_idx2] + app.btl_chr_mnd2[chr_idx2], damege, chr_idx2);
				
				if (ans_a <= heel)
				{
					break;
				}
			}
		}
		
		if (temp == -1 && ans_b != -1)
		{
			temp	= ans_b;
		}
		
		return temp;
	}
	
	
	//==========================================================
	//ヘイスト・ハイチャントなど常に１番高い結果があるキャラを調べる
	//==========================================================
	private int skill_all_up_kouka_tag_chk(GameLib app, int mode)
	{
		// For each held sup_skill_tbl entry, sorts the party by sort_mode_tbl[n] and takes the
		// first living ally in sort_chr_tbl lacking bit sup_chk_para_tbl[n]. chk_flg_tbl[n]
		// selects btl_chr_flg (0), flg2 (1), stat (2) or flg3. The first entry that finds an ally
		// puts its list position in app.itemIdx and returns that ally; otherwise the result is -1.
		int 		i,n,c;
		int			r	= -1;
		int			temp;
		
		int count	= sup_skill_tbl.Length;
		
		
		

		for (n = 0;n < count;n++)
		{
			temp		= have_item_list_idx_get(app, sup_skill_tbl[n], 0);
			
			
			
			if (temp != -1)
			{
				param_chr_sort_set(app, sort_mode_tbl[n]);
				
				for (i = 0;i < app.btl_ply_max;i++)
				{
					if (app.btl_chr_hp[app.sort_chr_tbl[i]] > 0)
					{
						if (chk_flg_tbl[n] == 0)
						{
							if ((app.btl_chr_flg[app.sort_chr_tbl[i]] & sup_chk_para_tbl[n]) == 0)
							{
								r		= app.sort_chr_tbl[i];
								break;
							}
						}
						else if (chk_flg_tbl[n] == 1)
						{
							if ((app.btl_chr_flg2[app.sort_chr_tbl[i]] & sup_chk_para_tbl[n]) == 0)
							{
								r		= app.sort_chr_tbl[i];
								break;
							}
						}
						else if (chk_flg_tbl[n] == 2)
						{
							if ((app.btl_chr_stat[app.sort_chr_tbl[i]] & sup_chk_para_tbl[n]) == 0)
							{
								r		= app.sort_chr_tbl[i];
								break;
							}
						}
						else
						{
							if ((app.btl_chr_flg3[app.sort_chr_tbl[i]] & sup_chk_para_tbl[n]) == 0)
							{
								r		= app.sort_chr_tbl[i];
								break;
							}
						}
					}
				}
				
				if (r != -1)
				{
					app.itemIdx		= temp;
					break;
				}
			}
		}
		
		return r;
	}
}
