/*
 * Processes a battle character's death. btl_death_set zeroes the character's HP and removes it
 * from both action queues through btl_que_chr_del. It then runs either player-side cleanup or
 * enemy-side effects, rewards, drops and quest counting. Slots below btl_ply_max are players, and
 * enemy-only arrays are indexed by idx minus btl_ply_max. btl_que_chr_del uses que_tbl_pos_get and
 * que_tbl_pos_get2 to find the slot in each queue, and it relies on btl_chr_death not yet counting
 * this death.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------------------
public partial class gameSystem
	{
		//======================================================================
		//		死亡時情報セット
		//======================================================================
		private	void	btl_death_set(GameLib app,int idx,int mode)
		{
			// Marks slot idx dead. In mode 0, a flagged enemy that still holds its chest opens it
			// instead of dying. Mode 2 skips the enemy death effect and all exp, gold, skill point
			// and item rewards. Any other mode only skips the chest check.
			long	add_exp,add_gold;

			int	death_range;
			int	item_per;
			
			int	exp_bai;
			int	gold_bai;
			
			int	sy;
			
			// These flags record bits of btl_chr_flg, btl_chr_flg2 and btl_chr_flg3 as they are on
			// entry. Near the end of the method each recorded bit is ORed back, so those bits are
			// set afterwards whatever happens to them in between.
			int		dethu_henkou_flg;
			int		agair_flg;
			int		kyupa_flg;
			int		yakkyo_flg;
			int		serena_flg;
			int		st_yudo;
			int		st_chanse;
			int		hoshuu_kyupa;
			
			
			dethu_henkou_flg=0;
			agair_flg=0;
			kyupa_flg=0;
			yakkyo_flg=0;
			serena_flg=0;
			st_yudo=0;
			st_chanse=0;
			hoshuu_kyupa=0;

			
			exp_bai=1;
			gold_bai=1;
			
			//レアアイテムフラグ
			bool b_item_get=false;
			
			//分離体
			if( (app.btl_chr_flg2[idx] & 0x00000004) != 0 )
			{
				// With flg2 bit 2 set, an enemy gets serena_flg, so that bit and stat bit 14 are
				// set again at the end. A player instead has its position reset by
				// btl_fuyuu_pos_reset.
				if(idx>=app.btl_ply_max)
				{
					serena_flg=1;
				}
				else
				{
					btl_fuyuu_pos_reset(app,idx);
				}
			}
			
			//容量見た目サイズ変更
			if( (app.btl_chr_flg2[idx] & 0x02000000) != 0 )
			{
				// Remembered so that, for a player, the scale is set back from btl_chr_scale_kp
				// further down. The enemy path does not read it.
				dethu_henkou_flg=1;
			}
			
			//リーダーなら行動を終了させる
			if(idx==app.btl_act_que_tbl[0])
			{
				// The dying character is at the head of the action queue. Bit 4 of other_flg is
				// set here, and the same bit later blocks the item duplication check.
				app.other_flg|=(0x01<<4);
				app.bcombo_ply_flg=false;
			}
			
			if( (app.btl_chr_flg[idx] & 0x02000000) != 0 )
			{
				agair_flg=1;
			}
			if( (app.btl_chr_flg3[idx] & 0x00000080) != 0 )
			{
				st_chanse=1;
			}
			if( (app.btl_chr_flg3[idx] & (0x00000001<<4)) != 0 )
			{
				yakkyo_flg=1;
			}
			
			if( (app.btl_chr_flg3[idx] & (0x00000001<<2)) != 0 )
			{
				st_yudo=1;
			}
			if( (app.btl_chr_flg3[idx] & SYS_KEY_BUTTON_ON) != 0 )
			{
				kyupa_flg=1;
			}
			
			if( (app.btl_chr_flg3[idx] & (0x00000001<<15)) != 0 )
			{
				hoshuu_kyupa=1;
			}
			
			//ダメな隊長が倒れたら敵の能力を上げる
			if( (app.btl_chr_flg2[idx] & (0x00000001<<26)) != 0 )
			{
				// The four para_chg_dat_set calls run only when leader_kouka is 18, once for each
				// living enemy. The log message sits inside the loop, so it is added once per
				// living enemy. leader_kouka becomes -1 either way.
				if(app.leader_kouka==18)
				{
					for(sy=app.btl_ply_max;sy<app.btl_chr_max;sy++)
					{
						if(app.btl_chr_hp_write[sy]>0)
						{
							para_chg_dat_set(app,sy,50,10,0,5,8,11,50,1);
							para_chg_dat_set(app,sy,50,16,1,5,8,12,50,1);
							para_chg_dat_set(app,sy,50,22,2,5,8,13,50,1);
							para_chg_dat_set(app,sy,50,28,3,5,8,14,50,1);
							if(japan)
							{
								btl_msg_log_set(app,"ダメな隊長が倒れたことで敵はやる気が出た！","",40);
							}
							else
							{
								btl_msg_log_set(app,"Enemy enlivened after tinpot leader defeated!","",40);
							}
						}
					}
				}
				app.leader_kouka=-1;
			}
			
			if(mode==0)
			{
				
				if(idx>=app.btl_ply_max)
				{
					// This is the chest path for an enemy whose data has the SYS_KEY_BUTTON_ON bit
					// in column KEY_DIR_7.
					if( (app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7] & SYS_KEY_BUTTON_ON) != 0 )
					{
						// Enemy numbers 269 to 274 skip the chest and go to hako_break_chk
						// instead. The else pairs with this range test, not with the chest-opened
						// test.
						if(app.btl_emy_no[idx-app.btl_ply_max]<269 || app.btl_emy_no[idx-app.btl_ply_max]>=275)//キタルパは宝箱をもたない
						{
							// The first time, the enemy drops its treasure, is left at 1 HP and
							// the method returns at once, so no death bookkeeping runs and
							// over_kill_num stays as it was. kibako_open_chr_flg makes the next
							// call for this enemy fall through to a real death.
							if(app.kibako_open_chr_flg[idx-app.btl_ply_max]==false)
							{
								get_takara_set(app,idx,0);
								app.btl_chr_hp[idx]=1;
								
								app.kibako_open_flg=true;
								app.kibako_open_chr_flg[idx-app.btl_ply_max]=true;
								app.kibako_set_flg=false;
								app.kibako_idx=(sbyte)idx;
								app.takara_num--;
								btl_obj_animation_req((idx-app.btl_ply_max)+KEY_DIR_SC_DN,emy_anime_name_tbl[1],0.0f,0);
								return;
								
							}
						}
						else
						{
							hako_break_chk(app,idx);	
						}
					}
				}
			}
			
			//色を戻す
			if( (app.btl_chr_flg2[idx] & SYS_KEY_BUTTON_ON) != 0 || (app.btl_chr_flg[idx] & (0x00000001<<23)) != 0 )
			{
				// The restored tint is (102,102,255) when flg2 bit 24 is set, and white otherwise.
				if((app.btl_chr_flg2[idx] & 0x01000000) != 0)
				{
					btl_chr_color_req_set(app,idx,102,102,255,KEY_DIR_16,0);
				}
				else
				{
					btl_chr_color_req_set(app,idx,255,255,255,KEY_DIR_16,0);
				}
			}
			
			if(idx<app.btl_ply_max)
			{
				
				if( (app.btl_chr_flg2[idx] & (0x00000001<<23)) != 0 )
				{
					moshasu_reset(app,idx,1);
				}
			}
			else
			{
				// The HP is kept before it is zeroed below.
				app.keep_death_hp[idx-app.btl_ply_max]=app.btl_chr_hp[idx];
				//味方が敵に止めを刺す
				if(app.btl_act_que_tbl[0]<app.btl_ply_max)
				{
					// When a player at the head of the queue landed the kill, that player gains 10
					// tr gauge, or 2 while btl_esc_flg is set, plus the gauge additions from
					// chr_bskill_gauge_add and bpw_gauge_add.
					if(!app.btl_esc_flg)
					{
						tr_gauge_add(app,10,app.btl_act_que_tbl[0]);
					}
					else
					{
						tr_gauge_add(app,2,app.btl_act_que_tbl[0]);
					}
					
					
					chr_bskill_gauge_add(app,app.scr_hensu[269+app.btl_act_que_tbl[0]],KEY_DIR_6);
					bpw_gauge_add(app,app.btl_act_que_tbl[0],KEY_DIR_6);
				}
			}
		
			// Both HP fields are zeroed before the nested btl_death_set loop further down. That
			// loop tests HP above zero, so it never picks this slot again.
			app.btl_chr_hp[idx]=0;
			app.btl_chr_hp_write[idx]=0;
			
			btl_chr_clear(app, idx);	
			// This must run before btl_chr_death is incremented. btl_que_chr_del shifts entries up
			// to btl_chr_max minus btl_chr_death, which here still counts this character as live.
			btl_que_chr_del(app, idx);	
			
			
			app.btl_chr_death++;


			if(idx<app.btl_ply_max)
			{
				app.btl_ply_death++;
				
				// scr_hensu[269+idx] holds the character number of player slot idx. It offsets
				// every per-character scr_hensu range used in this branch.
				app.scr_hensu[800+app.scr_hensu[269+idx]]=0;
				
				app.btl_chr_bp_write[idx]=0;
				
				// A dying player loses 20 from its own tr gauge.
				tr_gauge_add(app,-20,idx);
				
				for(sy=app.btl_ply_max;sy<app.btl_chr_max;sy++)
				{
					//ロックオン対象なら解除
					if(app.tag_lock_idx[sy-app.btl_ply_max]==idx)
					{
						app.tag_lock_idx[sy-app.btl_ply_max]=-1;
					}
				}
				
				btl_animation_req(app.scr_hensu[269+idx],8,0.0f,0);

				//死亡ボイス
				int chrNo=(int)app.scr_hensu[269+idx];
				
				// The death voice plays unless auto battle is on and some player is still alive.
				// Row 7 of btl_voi_start_tbl holds a start at chrNo*2 and a count at chrNo*2+1,
				// and a random offset below the count is added. For example, start 4 with count 3
				// yields 4, 5 or 6.
				if( (app.btl_auto_flg==false) || (app.btl_ply_death==app.btl_ply_max) )
				{
					voice_req(KEY_DIR_27+(btl_voi_start_tbl[7,chrNo*2]+(srnd(app)%btl_voi_start_tbl[7,(chrNo*2)+1])));
				}
				app.death_voi_wait=KEY_DIR_31;
				
				//エリサの火炎ファンネル破棄
				if(app.btl_efe_obj_id[app.scr_hensu[269+idx]] != null)
				{
					// The object is destroyed, its slot is nulled so later checks see it gone, and
					// res_unload_req_flg is raised. The same steps follow for the other effect
					// slots.
					UnityEngine.Object.Destroy((UnityEngine.Object)app.btl_efe_obj_id[app.scr_hensu[269+idx]]);
					app.btl_efe_obj_id[app.scr_hensu[269+idx]]=null;
					GSYS.res_unload_req_flg=1;
				}
				
				//クレスのBP補充効果破棄
				if(app.btl_efe_obj_id_ijou[idx] != null)
				{
					UnityEngine.Object.Destroy((UnityEngine.Object)app.btl_efe_obj_id_ijou[idx]);
					app.btl_efe_obj_id_ijou[idx]=null;
					GSYS.res_unload_req_flg=1;
				}

				//最大HPと最大SPを元の値に戻す
				if(app.btl_chr_hp_max[idx]>chr_para_get(app,app.scr_hensu[269+idx],8))
				{
					app.btl_chr_hp_max[idx]=chr_para_get(app,app.scr_hensu[269+idx],8);
				}
				
				if(app.btl_chr_sp_max[idx]>app.scr_hensu[418+app.scr_hensu[269+idx]]+app.scr_hensu[554+app.scr_hensu[269+idx]]+app.scr_hensu[730+app.scr_hensu[269+idx]])
				{
					app.btl_chr_sp_max[idx]=app.scr_hensu[418+app.scr_hensu[269+idx]]+app.scr_hensu[554+app.scr_hensu[269+idx]]+app.scr_hensu[730+app.scr_hensu[269+idx]];
				}
				
				// Current SP is clamped to the possibly lowered maximum, then copied into
				// btl_chr_sp so both fields agree.
				if(app.btl_chr_sp_write[idx]>app.btl_chr_sp_max[idx])
				{
					app.btl_chr_sp_write[idx]=app.btl_chr_sp_max[idx];
				}
				//spを更新する。状態に残っててもしょうがないし
				app.btl_chr_sp[idx]=app.btl_chr_sp_write[idx];

				//死亡したら元のサイズへ戻す
				if(dethu_henkou_flg==1)
				{
					btl_chr_scale_req_set(app,idx,(int)(app.btl_chr_scale_kp[idx,0]*100),KEY_DIR_16,10);
				}
				
			}
			else
			{
				
				// The death effect is skipped when non_jaaku_mon_chk is nonzero, in mode 2, and
				// for enemy numbers 263 to 268 and 275 to 280. Numbers 0, 1, 2 and 355 get six
				// requests and the rest get one. battle_efe_idx keeps the id of the last request.
				if(non_jaaku_mon_chk(app,idx)==0)
				{
					if(mode!=2)
					{
						//エフェクト生成
						if(app.btl_emy_no[idx-app.btl_ply_max]<263 || (app.btl_emy_no[idx-app.btl_ply_max]>=269 && app.btl_emy_no[idx-app.btl_ply_max]<275) || app.btl_emy_no[idx-app.btl_ply_max]>=281)//ストーム、ライトニング、ハードドレインは敵の場合使わない
						{
							efe_pos_set(app,idx,0);
							
							if(app.btl_emy_no[idx-app.btl_ply_max]==0 || app.btl_emy_no[idx-app.btl_ply_max]==1 || app.btl_emy_no[idx-app.btl_ply_max]==355 || app.btl_emy_no[idx-app.btl_ply_max]==2)
							{
								//ボスは大きく
								effect_request(2,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
								effect_request(2,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,10,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
								effect_request(2,app.efe_pos[0]+KEY_DIR_6,app.efe_pos[1],app.efe_pos[2],idx+1,10,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
								effect_request(2,app.efe_pos[0]+10,app.efe_pos[1]-KEY_DIR_6,app.efe_pos[2],idx+1,KEY_DIR_6,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
								
								effect_request(2,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,KEY_DIR_6,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
								app.battle_efe_idx=(short)effect_request(2,app.efe_pos[0]-10,app.efe_pos[1]+KEY_DIR_6,app.efe_pos[2],idx+1,KEY_DIR_16,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
							}
							else
							{
								app.battle_efe_idx=(short)effect_request(2,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),new Vector3(0,0,0),new Vector3(0,0,0));
							}	
						}
					}

				}
				
				//ボイス再生
				app.btl_voi_boss_idx=(sbyte)boss_voi_tbl_idx_get(app.btl_emy_no[idx-app.btl_ply_max]);
				
				// The voice is requested only when the count entry is nonzero, which also keeps
				// the modulo from dividing by zero. death_voi_wait is set for any index other than
				// -1.
				if(app.btl_voi_boss_idx!=-1)
				{
					if(app.btl_voi_boss_idx!=-1 && (btl_voi_start_tbl[7,(app.btl_voi_boss_idx*2)+1])!=0)
					{
						voice_req(KEY_DIR_27+(btl_voi_start_tbl[7,(app.btl_voi_boss_idx*2)]+(srnd(app)%btl_voi_start_tbl[7,(app.btl_voi_boss_idx*2)+1])));
					}
					
					app.death_voi_wait=KEY_DIR_31;
				}

				// btl_mst_max drops for every enemy death, mode 2 included.
				app.btl_mst_max--;
				area_data_del(app,idx);
				
				//ホーショクでないなら
				if(!app.hoshoku_flg && mode!=2)
				{
					//アイテム
					death_range=0;
					item_per=0;
					
					add_exp=add_gold=0;
					
					//経験値と金取得
					if( (app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7] & (0x00000001<<11)) != 0 )
					{
						// For an integer v, (v*100)/100 returns v unless the product overflows.
						// With data bit 11 set, the result is then multiplied by 10, so 37 becomes
						// 370.
						add_exp=(app.monster_dat_tbl[idx-app.btl_ply_max][14]*100)/100*10;
						add_gold=(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_1]*100)/100*10;
					}
					else
					{
						add_exp=(app.monster_dat_tbl[idx-app.btl_ply_max][14]*100)/100;
						add_gold=(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_1]*100)/100;
					}
					
					//エスケープ時は３倍
					if(app.btl_esc_flg)
					{
						// Exp and gold triple only while btl_esc_flg is set and the enemy has flg2
						// bit 22, so 370 becomes 1110.
						if( (app.btl_chr_flg2[idx] & (0x00000001<<22)) != 0 )
						{
							add_exp=(add_exp*300)/100;
							add_gold=(add_gold*300)/100;
						}
					}
					
					//超高級符でも増える
					if(app.scr_flg[140]==2)
					{
						add_exp=(add_exp*150)/100;
						add_gold=(add_gold*150)/100;
					}
					else if(app.scr_flg[140]==3)
					{
						add_exp+=add_exp;
						add_gold+=add_gold;
					}
					
					if( (app.btl_chr_flg2[idx] & (0x00000001<<26)) != 0 )
					{
						add_exp=(add_exp*150)/100;
						add_gold=(add_gold*150)/100;
					}
					
					if( (app.btl_chr_flg2[idx] & (0x00000001<<27)) != 0 )
					{
						add_exp=(add_exp*4000)/100;
						add_gold=(add_gold*4000)/100;
					}
					
					if(app.over_kill_num[idx]>1)
					{
						long aaiu;
						
						// Each overkill beyond the first adds 5 percent of the final amount to the
						// bonus total, with a minimum of 1. With over_kill_num 3 and add_exp 250,
						// 5*2 gives 10 percent, so the bonus is 25.
						aaiu=(add_exp*(5*(app.over_kill_num[idx]-1)))/100;
						if(aaiu<=0)
						{
							aaiu=1;
						}
						app.btl_get_exp_bonus+=(int)aaiu;
						
						
						aaiu=(add_gold*(5*(app.over_kill_num[idx]-1)))/100;
						if(aaiu<=0)
						{
							aaiu=1;	
						}
						app.btl_get_gold_bonus+=(int)aaiu;
					}
					
					app.btl_get_exp+=(int)add_exp;
					app.btl_get_gold+=(int)add_gold;
					
					app.btl_get_exp_bonus+=(int)(add_exp*(exp_bai-1));
					app.btl_get_gold_bonus+=(int)(add_gold*(gold_bai-1));
					
					// The running totals are capped at 9999999 after each enemy.
					if(app.btl_get_exp>9999999)
					{
						app.btl_get_exp=9999999;
					}
					if(app.btl_get_gold>9999999)
					{
						app.btl_get_gold=9999999;
					}
					
					if(app.btl_get_exp_bonus>9999999)
					{
						app.btl_get_exp_bonus=9999999;
					}
					if(app.btl_get_gold_bonus>9999999)
					{
						app.btl_get_gold_bonus=9999999;
					}
					
					//アイテム取る確率
					if( (app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7] & (0x00000001<<1)) != 0 )
					{
						// death_range first serves as a skill point amount. Data bit 1 gives base
						// 10, while bit 2 or an enemy number below KEY_DIR_16 gives base 30. Each
						// adds 10 to 40 for agility tiers starting at 70, 130, 190 and 250, so
						// agility 200 under bit 1 gives 10+30=40.
						death_range=10;
						if(app.btl_chr_agl[idx]>=250)
						{
							death_range+=40;
						}
						else if(app.btl_chr_agl[idx]>=190)
						{
							death_range+=30;
						}
						else if(app.btl_chr_agl[idx]>=130)
						{
							death_range+=20;
						}
						else if(app.btl_chr_agl[idx]>=70)
						{
							death_range+=10;
						}
					}
					else if( (app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7] & (0x00000001<<2)) != 0 || app.btl_emy_no[idx-app.btl_ply_max]<KEY_DIR_16)
					{
						death_range=30;
						if(app.btl_chr_agl[idx]>=250)
						{
							death_range+=40;
						}
						else if(app.btl_chr_agl[idx]>=190)
						{
							death_range+=30;
						}
						else if(app.btl_chr_agl[idx]>=130)
						{
							death_range+=20;
						}
						else if(app.btl_chr_agl[idx]>=70)
						{
							death_range+=10;
						}
					}
					else
					{
						// Otherwise it is 15, or under btl_esc_flg 1 to 5 by the same agility
						// tiers, times 3 for size 4 or 6 and times 5 for size 2. Agility 140 at
						// size 2 gives 3*5=15.
						if(!app.btl_esc_flg)
						{
							death_range=15;
						}
						else
						{
							death_range=1;
							if(app.btl_chr_agl[idx]>=250)
							{
								death_range=5;
							}
							else if(app.btl_chr_agl[idx]>=190)
							{
								death_range=4;
							}
							else if(app.btl_chr_agl[idx]>=130)
							{
								death_range=3;
							}
							else if(app.btl_chr_agl[idx]>=70)
							{
								death_range=2;
							}
							
							if(app.btl_chr_size[idx]==4 || app.btl_chr_size[idx]==6)
							{
								death_range*=3;
							}
							else if(app.btl_chr_size[idx]==2)
							{
								death_range*=5;
							}
						}
					}
					
					// Further multipliers follow in order: escape with flg2 bit 22 times 8, bit 26
					// times 3, bit 27 times 40, the scr_flg[140] boost, and plus 1 for bit 24.
					// Continuing the example, 15*8 gives 120.
					if(app.btl_esc_flg)
					{
						
						if( (app.btl_chr_flg2[idx] & (0x00000001<<22)) != 0 )
						{
							death_range*=8;
						}
					}
					
					if( (app.btl_chr_flg2[idx] & (0x00000001<<26)) != 0 )
					{
						death_range*=3;
					}
					
					if( (app.btl_chr_flg2[idx] & (0x00000001<<27)) != 0 )
					{
						death_range*=40;
					}
					
					//超高級符でも増える
					if(app.scr_flg[140]==2)
					{
						death_range=(death_range*150)/100;
					}
					else if(app.scr_flg[140]==3)
					{
						death_range+=death_range;
					}
					
					//収納強化でも増える
					if( (app.btl_chr_flg2[idx] & (0x00000001<<24)) != 0)
					{
						death_range++;
					}
					
					if(app.over_kill_num[idx]>0)
					{
						// An over_kill_num of 1 adds nothing, and each further kill adds one bonus
						// point.
						app.btl_get_skill_point_bonus+=(app.over_kill_num[idx]-1);
					}
					
					// Skill points are 1.5 times death_range, truncated, so 120 adds 180. They are
					// capped at 9999 just below.
					app.btl_get_skill_point+=(death_range*150)/100;
					
					if(app.btl_get_skill_point>=9999)
					{
						app.btl_get_skill_point=9999;
					}
					if(app.btl_get_skill_point_bonus>=9999)
					{
						app.btl_get_skill_point_bonus=9999;
					}
					
					//アイテム取得
					if(app.get_item_cnt<KEY_DIR_SC_UP)
					{
						if(app.scr_flg[142]==0)
						{
							//アイテムドロップ
							if(!app.btl_esc_flg)
							{
								if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3]!=-1)
								{
									app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
									app.getItemRareLv[app.get_item_cnt]=1;
									app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3];
									b_item_get=true;
								}
								else if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2]!=-1)
								{
									app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
									app.getItemRareLv[app.get_item_cnt]=0;
									app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2];
									b_item_get=true;
								}
							}
							else
							{
								// Under btl_esc_flg, death_range becomes a percent drop chance of
								// KEY_DIR_6 plus one per overkill beyond the first. Each srnd call
								// is a fresh roll. The rarity-1 path needs the KEY_DIR_ANA_ALL
								// roll and then a 10 percent roll, and failing that 10 percent
								// roll gives nothing.
								death_range=KEY_DIR_6;
								
								if(app.over_kill_num[idx]>1)
								{
									death_range+=(app.over_kill_num[idx]-1);
								}
								
								if(((int)srnd(app)%100)<death_range)
								{
									if(((int)srnd(app)%100)<KEY_DIR_ANA_ALL)
									{
										//レア
										if(((int)srnd(app)%100)<10)
										{
											if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3]!=-1)
											{
												app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
												app.getItemRareLv[app.get_item_cnt]=1;
												app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3];
												b_item_get=true;
												//レアアイテムエフェクト
												efe_pos_set(app,idx,0);
												effect_request(255,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
											}
										}
									}
									else if(((int)srnd(app)%100)<5)
									{
										//激レア
										if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4]!=-1)
										{
											app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
											app.getItemRareLv[app.get_item_cnt]=2;
											app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4];
											b_item_get=true;
											//激レアアイテムエフェクト
											efe_pos_set(app,idx,0);
											effect_request(SYS_KEY_BUTTON_ON,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
										}
									}
									else
									{
										//ノーマル
										if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2]!=-1)
										{
											app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
											app.getItemRareLv[app.get_item_cnt]=0;
											app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2];
											b_item_get=true;
											//通常アイテムエフェクト
											efe_pos_set(app,idx,0);
											effect_request(254,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
											
										}
									}
								}
							}
							
							//拾ったものをポケットに入れるスキルを持っているなら
							if(b_item_get==false && app.get_item_cnt<KEY_DIR_SC_UP)
							{
								// If nothing dropped yet, the soubi_kouka_chk result for 92 is the
								// percent chance. A second roll below 66 tries the rarity-1 item,
								// and 66 to 99 the rarity-2 item, with no fallback when that
								// column is -1.
								death_range=(short)soubi_kouka_chk(app,-1,92);
								if(((int)srnd(app)%100)<death_range)
								{
									item_per=(int)(srnd(app)%100);
									
									if(item_per<66)
									{
										//レア
										if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3]!=-1)
										{
											app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
											app.getItemRareLv[app.get_item_cnt]=1;
											app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3];
											b_item_get=true;
											//レアアイテムエフェクト
											efe_pos_set(app,idx,0);
											effect_request(255,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
										}
									}
									else
									{
										//激レア
										if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4]!=-1)
										{
											app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
											app.getItemRareLv[app.get_item_cnt]=2;
											app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4];
											b_item_get=true;
											//激レアアイテムエフェクト
											efe_pos_set(app,idx,0);
											effect_request(SYS_KEY_BUTTON_ON,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
										}
									}
								}
							}
							
							//レアアイテムアップ符
							if(b_item_get==false && app.get_item_cnt<KEY_DIR_SC_UP)
							{
								// Holding item 328 adds 50 to rare_percentage_up before the roll.
								// The value is cleared after this block whether or not it was
								// used.
								if(get_have_item_num(app,328,1)>0)
								{
									app.rare_percentage_up+=50;
								}
								
								if(((int)srnd(app)%100)<app.rare_percentage_up)
								{
									// An item_per below 70 takes rarity 0, below 95 rarity 1, and
									// otherwise rarity 2. A -1 column lets the test fall to the
									// next branch, so item_per 40 with no rarity-0 item gives
									// rarity 1.
									item_per=(int)(srnd(app)%100);
									
									//通常
									if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2]!=-1 && item_per<70)
									{
										app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
										app.getItemRareLv[app.get_item_cnt]=0;
										app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_2];
										b_item_get=true;
										//通常アイテムエフェクト
										efe_pos_set(app,idx,0);
										effect_request(254,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
									}
									//レア
									else if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3]!=-1 && item_per<95)
									{
										app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
										app.getItemRareLv[app.get_item_cnt]=1;
										app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_3];
										b_item_get=true;
										//レアアイテムエフェクト
										efe_pos_set(app,idx,0);
										effect_request(255,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
									}
									else if(app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4]!=-1)
									{
										app.getItemEmyLv[app.get_item_cnt]=app.btl_emy_lv[idx-app.btl_ply_max];
										app.getItemRareLv[app.get_item_cnt]=2;
										app.getItem[app.get_item_cnt++]=(short)app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_4];
										b_item_get=true;
										//激レアアイテムエフェクト
										efe_pos_set(app,idx,0);
										effect_request(SYS_KEY_BUTTON_ON,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
									}
								}
								
							}
							//重複の法の特性チェック
							if(b_item_get==true  && (app.other_flg & (0x01<<4))==0 && app.get_item_cnt<KEY_DIR_SC_UP)
							{
								//	重複の法の特性のみ
								if(soubi_kouka_chk(app,app.btl_act_que_tbl[0],68)!=0)
								{
									app.getItemEmyLv[app.get_item_cnt]=app.getItemEmyLv[app.get_item_cnt-1];
									app.getItemRareLv[app.get_item_cnt]=app.getItemRareLv[app.get_item_cnt-1];
									app.getItem[app.get_item_cnt]=app.getItem[app.get_item_cnt-1];
									
									//重複の法の特性エフェクト
									efe_pos_set(app,idx,0);
									effect_request((254+app.getItemRareLv[app.get_item_cnt]),app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,10,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx));
									
									app.get_item_cnt++;
								}
							}
							
							//レアアイテムアップ符使用後はクリア
							
							Update_Counter(app,1099,1);
							app.rare_percentage_up=0;
						}
					}
				}
			
				app.btl_chr_flg[idx] |= (0x00000001<<5);
			
				//死亡加算
				app.btldeathTime=KEY_DIR_7;
				
				if(app.btl_emy_no[idx-app.btl_ply_max]==0 ||app.btl_emy_no[idx-app.btl_ply_max]==1 || app.btl_emy_no[idx-app.btl_ply_max]==355 || app.btl_emy_no[idx-app.btl_ply_max]==2)//アルパ
				{
					// Enemy numbers 0, 1, 2 and 355 get KEY_DIR_28 instead of KEY_DIR_7.
					app.btldeathTime=KEY_DIR_28;
				}
				
				if(app.btl_emy_no[idx-app.btl_ply_max]==0 ||app.btl_emy_no[idx-app.btl_ply_max]==1)//アルパ
				{
					// Killing enemy 0 or 1 kills every other living enemy through nested mode 0
					// calls. An enemy among them that qualifies for the chest path opens its chest
					// and stays at 1 HP instead.
					for(sy=app.btl_ply_max;sy<app.btl_chr_max;sy++)
					{
						if(app.btl_chr_hp[sy]>0)
						{
							btl_death_set(app,sy,0);
						}
					}
				}
				else if(app.scr_hensu[317]==195)
				{
					app.btl_act_que_time_cnt[app.btl_ply_max+1]=0;
				}
				
				
				//条件つきでたおした敵のカウントをするか配列調査
				for(sy=0;sy<sub_quest_mon_cnt.GetLength(0);sy++)
				{
					//条件を満たしていてターゲットの敵なら
					if(app.scr_flg[sub_quest_mon_cnt[sy,1]]==1)
					{
						// Each sub_quest_mon_cnt row holds a condition flag index in column 1, an
						// enemy number in 4, a counter flag index in 3 and a cap in 2. The first
						// active row naming this enemy is counted up to its cap, and the search
						// stops there even if that counter is already full.
						if(app.btl_emy_no[idx-app.btl_ply_max]==sub_quest_mon_cnt[sy,4])
						{
							//指定数までカウントを増やす
							if(app.scr_flg[sub_quest_mon_cnt[sy,3]]<sub_quest_mon_cnt[sy,2])
							{
								app.scr_flg[sub_quest_mon_cnt[sy,3]]++;
							}
							break;
						}
					}
				}
				
				
				if(app.btl_efe_obj_id_emy[idx-app.btl_ply_max] != null)
				{
					UnityEngine.Object.Destroy((UnityEngine.Object)app.btl_efe_obj_id_emy[idx-app.btl_ply_max]);
					app.btl_efe_obj_id_emy[idx-app.btl_ply_max]=null;
					GSYS.res_unload_req_flg=1;
				}
				
			}		
			
			if(idx<app.btl_ply_max)
			{
				// sint_set2 writes the player's now-zero HP into the scr_hensu slots at 394 and
				// 1115 plus the character number.
				sint_set2(app,app.scr_hensu,394+app.scr_hensu[269+idx],1115+app.scr_hensu[269+idx],app.btl_chr_hp[idx]);
			}
			
			if(agair_flg==1)
			{
				// The recorded bits are set again here.
				app.btl_chr_flg[idx] |= 0x02000000;
			}
			if(st_chanse==1)
			{
				app.btl_chr_flg3[idx] |= (0x00000001<<7);
			}
			if(yakkyo_flg==1)
			{
				app.btl_chr_flg3[idx] |= (0x00000001<<4);
			}
			if(st_yudo==1)
			{
				app.btl_chr_flg3[idx] |= (0x00000001<<2);
			}
			if(kyupa_flg==1)
			{
				app.btl_chr_flg3[idx] |= SYS_KEY_BUTTON_ON;
			}
			
			if(hoshuu_kyupa==1)
			{
				app.btl_chr_flg3[idx] |= (0x00000001<<15);
			}
			
			
			//敵だけ
			if(serena_flg==1)
			{
				// The enemy keeps flg2 bit 2 and also gains stat bit 14.
				app.btl_chr_flg2[idx] |= (0x00000001<<2);
				app.btl_chr_stat[idx]|=(0x00000001<<14);
			}
			
			//オーバーキル
			if(app.over_kill_num[idx]>1 && idx>=app.btl_ply_max)
			{
				// Overkills beyond the first go to counter 1009 for enemies only. over_kill_num is
				// reset for every slot that gets this far.
				Update_Counter(app,1009,app.over_kill_num[idx]-1);
			}
			app.over_kill_num[idx]=0;
		}
		
		//======================================================================
		//		行動キューから削除
		//======================================================================
		private void btl_que_chr_del(GameLib app, int idx)
		{
			// This shifts every entry after idx one place toward the front of btl_act_que_tbl. The
			// bound is the live count: with btl_chr_max 8 and btl_chr_death 2, idx at position 1
			// moves entries 2 to 5 into 1 to 4, and position 5 keeps its old value.
			int a=que_tbl_pos_get(app, idx);
			a++;
			for (; a<app.btl_chr_max-(int)app.btl_chr_death; a++) {
				app.btl_act_que_tbl[a-1]=app.btl_act_que_tbl[a];
			}
			// The back table is searched on its own because idx can sit at a different position
			// there.
			a=que_tbl_pos_get2(app, idx);
			a++;
			for (; a<app.btl_chr_max-(int)app.btl_chr_death; a++) {
				app.btl_act_que_tbl_back[a-1]=app.btl_act_que_tbl_back[a];
			}
		}
		
		//======================================================================
		//		行動キューの位置を取得
		//======================================================================
		private int que_tbl_pos_get(GameLib app, int idx)
		{
			// This is a linear search from the front. It returns the first position holding idx,
			// or KEY_DIR_SC_UP if idx is absent, and the shift loop in btl_que_chr_del then starts
			// just past that value.
			int	a=0;
			
			for (; a<KEY_DIR_SC_UP; a++) {
				if(app.btl_act_que_tbl[a]==idx) break;
			}
			
			return a;
		}
		
		//======================================================================
		//		行動キューの位置を取得
		//======================================================================
		private int que_tbl_pos_get2(GameLib app, int idx)
		{
			// This runs the same search over btl_act_que_tbl_back.
			int	a=0;
			
			for (; a<KEY_DIR_SC_UP; a++) {
				if(app.btl_act_que_tbl_back[a]==idx) break;
			}
			
			return a;
		}
}
