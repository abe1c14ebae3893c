/*
 * Runs each game character one frame at a time, walking it toward its target cell, playing turn,
 * spin, wobble, bounce, height and fade animations, and taking the next point of its scripted
 * route once it is idle. gchr_think is the per-frame driver: it moves a busy character with
 * gchr_move_add and ticks its animations, and only when the character is idle does it read the
 * next route point into the gchr_* fields. gchr_move turns one step request into a new target
 * after checking map attributes, forced-move areas and other characters. It can also start a push,
 * which gives both the player and a pushed object new targets and marks the object in pshChr. The
 * route tables (move_*) and the character arrays (gchr_*) are shared state that these methods read
 * and write in step.
 */
using UnityEngine;

public partial class gameSystem {
	
	/// <summary>
	/// Returns 0xff while the character is still stepping, 2 on the frame it reaches its target,
	/// and 2 early when the end of a push starts a field event. The route slot comes from
	/// move_chr_chk, and -1 means the character has no route.
	/// </summary>
	private int gchr_think(gameSystem.GameLib app,int num,int flg)
	{
		int dir,wait,exec,rest,step,routeIdx,ret,nextFlg,viewIdx,pyonNo,efePara,blendTime,loopIdx;
		short deg,cmd;
		int plyDist;
		nextFlg=1;
		// A moving floor (move type 5) thinks in gctrl_gchr_think, whose type-5 branch steps it
		// between its end cells and carries who stands on it.
		if(app.gchr_move_type[num]==5){
			return gctrl_gchr_think(app, num, flg);
		}
		// The old position is saved before any movement, so the values stored here are from the
		// start of this frame.
		routeIdx=move_chr_chk(app, num);
		app.gchr_bef_x[num]=app.gchr_x[num];
		app.gchr_bef_y[num]=app.gchr_y[num];
		
		ret=0;
		
		// plyDist is computed but nothing below reads it.
		plyDist=sub_dis_get(app , app.gchr_x[num] , app.gchr_y[num] , app.gchr_x[app.plyIdx] ,app. gchr_y[app.plyIdx] );
		// The character counts as busy if it is off its target or has a bounce, wobble, turn,
		// spin, fade or height change pending. Busy characters only animate this frame, and
		// nextFlg stays 0 so no new route point is taken.
		if(app.gchr_x[num]!=app.gchr_object_x[num]
			|| app.gchr_y[num]!=app.gchr_object_y[num]
			|| app.gchr_old_z[num]!=0
			|| app.gchr_add_pru_cnt[num]!=0
			|| app.gchr_rot_add[num]!=0
			|| app.gchr_ang_idx[num]!=0
			|| move_char_exec_chk(app,routeIdx,num)!=0
			|| app.gchr_add_z[num]!=0){
			nextFlg=0;
			ret=gchr_move_add(app , num);
			app.gchr_stp_cnt[num]=0;
			// For the player only: a step still in progress, with no script lock or message wait,
			// some saved key settings, and a direction key pressed on this frame, clears
			// jidou_muki.
			if(num == app.plyIdx && ret != 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.sys_save[KEY_DIR_14] > 1 && ( app.joyTrg & _KEY_DIR_SELECT ) != 0L ){
				app.jidou_muki=-1;
			}
			// A pushed object that has arrived is finished. Objects with gchr_spc 5 or 6 get
			// sai_change_set, and nextFlg is set again so the event check below can run on this
			// same frame.
			if(app.pshChr==num && app.gchr_x[num]==app.gchr_object_x[num] && app.gchr_y[num]==app.gchr_object_y[num]){
				if(app.gchr_spc[num]==5 || app.gchr_spc[num]==6){
					sai_change_set(app,num);
				}
				sp_chr_hensu_set(app,num);
				nextFlg=1;
			}
			
			// The wobble alternates gchr_add_pru between 3 and 0 on each frame, and the count
			// drops only on the frames where it is 0. Starting from count 2 with pru 3, the values
			// run 0; count 1 and 3; 0; then count 0 and 0 stays.
			if(app.gchr_add_pru_cnt[num]!=0){
				if(app.gchr_add_pru[num]==0){
					app.gchr_add_pru_cnt[num]--;
					if(app.gchr_add_pru_cnt[num]==0){
						app.gchr_add_pru[num]=0;
					}else{
						app.gchr_add_pru[num]=3;
					}
				}else{
					app.gchr_add_pru[num]=0;
				}
			}
			/* 回転 */
			if(app.gchr_rot_add[num]!=0){
				dir=1;
				if(app.gchr_rot_add[num]==1){
					dir=-1;
				}
				
				wait=0;
				// When there is a frame delay, the character turns only when the counter reaches
				// the delay. The route step presets the counter to the delay itself, so with a
				// delay of 3 it turns at once and then every third frame.
				if(app.gchr_rot_add_frame[num]!=0){
					wait=1;
					app.gchr_rot_add_frame_add[num]++;
					if(app.gchr_rot_add_frame_add[num]>=app.gchr_rot_add_frame[num]){
						wait=0;
						app.gchr_rot_add_frame_add[num]=0;
					}
				}
				
				if(wait==0){
					app.gchr_muki[num]+=(sbyte)dir;
				}
				app.gchr_muki[num]&=3;
				if(app.gchr_talk_flg[num]!=-1){
					app.gchr_talk_flg[num]=app.gchr_muki[num];
				}
				// gchr_rot_muki holds the facing at the start, so the spin ends after a full turn
				// back to it.
				if(app.gchr_muki[num]==app.gchr_rot_muki[num]){
					app.gchr_rot_add[num]=0;
					app.gchr_rot_add_frame[num]=0;
				}
			}
			// The angle steps by ±1 every frame, and each wrap back to 0 takes one off
			// gchr_ang_cnt. The count is therefore a number of full turns.
			if(app.gchr_ang_idx[num]!=0){
				dir=1;
				if(app.gchr_ang_idx[num]!=1){
					dir=-1;
				}
				app.gchr_ang[num]+=(sbyte)dir;
				app.gchr_ang[num]&=3;
				if(app.gchr_ang[num]==0){
					app.gchr_ang_cnt[num]--;
					if(app.gchr_ang_cnt[num]<=0){
						app.gchr_ang_idx[num]=0;
					}
				}
			}
			// Fades advance here on every busy frame, before the height handling below.
			move_char_exec(app,routeIdx,num);
			if(app.gchr_old_z[num]!=0){
				int pyonIdx,pyonCnt;
				// gchr_old_z packs the bounce state: the tens digit indexes pyon_spd_tbl and the
				// ones digit is the bounces left. For example, 23 means table row 2 with 3
				// bounces.
				pyonIdx=app.gchr_old_z[num]/10;
				pyonCnt=app.gchr_old_z[num]%10;
				
				exec=0;
				// アニメーション
				if(app.gchr_rot_add_frame_add[num] == 0) exec=1;
				app.gchr_rot_add_frame_add[num]++;
				if(app.gchr_rot_add_frame_add[num]>=app.gchr_rot_add_frame[num]){
					app.gchr_rot_add_frame_add[num]=0;
				}
				
				if(exec!=0){
					if(app.gchr_bef_z[num]!=0){
						dir=1;
						if(app.gchr_bef_z[num]==1){
							dir=-1;
						}
						app.gchr_muki[num]+=(sbyte)dir;
						app.gchr_muki[num]&=3;
					}
					// Row [0] of the table is the launch speed and row [1] is the pull taken off
					// each step. The height gchr_z gains the current speed until it falls back to
					// 0.
					app.gchr_object_z[num]-=pyon_spd_tbl[pyonIdx][1];
					app.gchr_z[num]=app.gchr_z[num]+app.gchr_object_z[num];
					if(app.gchr_z[num]<=0){
						app.gchr_z[num]=0;
						pyonCnt--;
						// When the character lands with bounces left, it relaunches with the
						// stored launch speed. On the last landing the packed value becomes 0 and
						// the bounce ends.
						if(pyonCnt>0){
							app.gchr_object_z[num]=app.gchr_make_z[num];
						}else{
							pyonIdx=pyonCnt=0;
							app.gchr_rot_add_frame_add[num]=0;
						}
						app.gchr_old_z[num]=(pyonIdx*10+pyonCnt);
					}
				}
				
			}else if(app.gchr_add_z[num]!=0){
				// The height moves by gchr_add_zspd per frame, and the last step is cut to what
				// remains. With add_z 10 and speed 4, the steps are 4, 4, then 2.
				rest=app.gchr_add_z[num] - app.gchr_add_zspd[num];
				step=app.gchr_add_zspd[num];
				if(step>0 && rest<0){
					step=app.gchr_add_z[num];
					rest=0;
				}else if(step<0 && rest>0){
					step=app.gchr_add_z[num];
					rest=0;
				}
				app.gchr_z[num]+=step;
				app.gchr_add_z[num]=rest;
			}else{
				// The character is at its target and fully idle. If it stands on a moving floor
				// that is in motion, the current route point is overwritten with where the floor
				// carried it.
				if(routeIdx!=-1 
					&& app.gchr_x[num]==app.gchr_object_x[num] 
					&& app.gchr_y[num]==app.gchr_object_y[num] 
					&& app.gchr_add_pru_cnt[num]==0
					&& app.gchr_rot_add[num]==0
					&& app.gchr_ang_idx[num]==0){
					
					int yukaIdx;
					yukaIdx=mov_yuka_ctrl_idx_get(app,num);
					if(yukaIdx!=-1){
						if(app.mov_yuka_x[yukaIdx]!=0 || app.mov_yuka_y[yukaIdx]!=0){
							app.move_pos_x[routeIdx][app.move_pos_idx[routeIdx]]=app.gchr_object_x[num];
							app.move_pos_y[routeIdx][app.move_pos_idx[routeIdx]]=app.gchr_object_y[num];
						}
					}
					// The next route point is taken only after any fade or blend has finished.
					if(move_char_exec_chk(app,routeIdx,num) == 0){
						nextFlg=1;
					}
				}
			}
			
			// Encounters are rolled only when the player has stopped on a cell that is not a
			// moving floor.
			if (num == app.plyIdx && app.gchr_x[num]==app.gchr_object_x[num] && app.gchr_y[num]==app.gchr_object_y[num] && mov_yuka_chk(app,app.plyIdx) == 0){
				encounter_chk(app);
			}
		}
		
		// Bit 2 of gchr_flg holds the character in place, so auto-walk and route steps are both
		// skipped.
		if(nextFlg!=0 && (app.gchr_flg[num]&2)==0){
			// Move types from 10 up to KEY_DIR_SC_DN keep walking in gchr_move_muki, one 60-unit
			// cell per call.
			if(app.gchr_move_type[num]>=10 && app.gchr_move_type[num]<=KEY_DIR_SC_DN){
				gctrl_gchr_move(app,num,app.gchr_move_muki[num],60,1,app.gchr_spd[num],60);
			}
			// A push has ended. Facing 1 is reset to 0, and the character at the object's new cell
			// gets a chance to start a field event.
			if(app.pshChr==num){	// 移動先にフィールドイベントチェック
				if(app.gchr_muki[num]==1){
					app.gchr_muki[num]=0;
				}
				app.pshChr=-1;
				int evtChrIdx;
				evtChrIdx=chr_idx_search(app,num,app.gchr_object_x[num],app.gchr_object_y[num],0);
				if(evtChrIdx!=-1){
					app.scr_flg[10]=2;
					if(app.gchr_spc[num]==5 || app.gchr_spc[num]==6){
						int imgOfs=app.gchr_image_num[num]-80;
						// The event gets the pushed object's kind (5 plus its image offset from 80
						// for special objects, otherwise 3) and its index in scr_hensu[11].
						app.scr_hensu[KEY_DIR_SC_DN]=(short)(5+imgOfs);
					}else{
						app.scr_hensu[KEY_DIR_SC_DN]=3;
					}
					app.scr_hensu[11]=(short)num;
					if(Scr_event_go_chk(app,(short)evtChrIdx)){
						return 2;
					}
				}
			}
			
			app.gchr_flg[num]&=~512;
			/* 移動待ち時間処理 */
			if(routeIdx!=-1 && mov_yuka_chk(app,num) == 0){
				// A point's wait is loaded when the point is taken and counts down on later idle
				// frames. The pause therefore comes after the character reaches that point.
				if(app.move_wait_time[routeIdx]>0){
					app.move_wait_time[routeIdx]-=1;
				}else if(app.move_pos_idx[routeIdx]<app.move_pos_cnt[routeIdx]){
					//座標を置き換える
					int flg2=0;
					app.gchr_object_x[num]=app.move_pos_x[routeIdx][app.move_pos_idx[routeIdx]];
					app.gchr_object_y[num]=app.move_pos_y[routeIdx][app.move_pos_idx[routeIdx]];
					if(num==app.plyIdx){
						app.ply_old_x=app.gchr_object_x[num];
						app.ply_old_y=app.gchr_object_y[num];
					}
					// A jump point teleports the character at once instead of walking it there.
					if(app.move_jmp[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_x[num]=app.move_pos_x[routeIdx][app.move_pos_idx[routeIdx]];
						app.gchr_y[num]=app.move_pos_y[routeIdx][app.move_pos_idx[routeIdx]];
						gctrl_play_pos_set(app,num);
						if(num == app.plyIdx && app.scr_hensu[261]==0){
							app.q_save_flg=true;
						}
						
						viewIdx=v2_chr_view_chk(app,num);
						if(viewIdx!=-1){
							// If the new position is outside the view area the character belongs
							// to, that view's scroll flag is cleared.
							if(app.v2_scr_min_x[viewIdx]>app.gchr_x[num] || app.v2_scr_max_x[viewIdx]<app.gchr_x[num] || app.v2_scr_min_y[viewIdx]>app.gchr_y[num] || app.v2_scr_max_y[viewIdx]<app.gchr_y[num]){
								app.scr_flg[KEY_DIR_SC_DN]=0;
							}
							char_view_change(app, num);	/* キャラの可視設定 */
							flg2=1;
						}
					}
					
					/* 速度 */
					app.gchr_spd[num]=app.move_spd[routeIdx][app.move_pos_idx[routeIdx]];
					/* 角度 */
					app.gchr_ang[num]=app.move_ang[routeIdx][app.move_pos_idx[routeIdx]];
					/* 向き */
					if((app.gchr_flg[num]&128) == 0 || (app.gchr_flg2[num]&8) != 0){
						// A facing of 127 means "face the way you walk". The angle to the new
						// target is split into 90-degree sectors after adding KEY_DIR_31, and
						// masked to 0..3.
						if(app.move_muki[routeIdx][app.move_pos_idx[routeIdx]]==127){
							
							if(app.gchr_x[num]!=app.move_pos_x[routeIdx][app.move_pos_idx[routeIdx]] ||
								app.gchr_y[num]!=app.move_pos_y[routeIdx][app.move_pos_idx[routeIdx]]){
								deg=sub_deg_get(app, app.gchr_x[num] , app.gchr_y[num] , app.gchr_object_x[num] , app.gchr_object_y[num]);
								app.gchr_muki[num]=(sbyte)((deg+KEY_DIR_31)/90&3);
								if(app.gchr_talk_flg[num]!=-1){
									app.gchr_talk_flg[num]=app.gchr_muki[num];
								}
								gctrl_play_muki_set(app,num);
								flg2=1;
							}
						}else{
							app.gchr_muki[num]=app.move_muki[routeIdx][app.move_pos_idx[routeIdx]];
							if(app.gchr_talk_flg[num]!=-1){
								app.gchr_talk_flg[num]=app.gchr_muki[num];
							}
							gctrl_play_muki_set(app,num);
							flg2=1;
						}
					}
					// This loads this point's post-arrival wait.
					app.move_wait_time[routeIdx]=app.move_wait[routeIdx][app.move_pos_idx[routeIdx]];
					/* フラグ1 */
					if(app.move_flg_set[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_flg[num]|=app.move_flg_set[routeIdx][app.move_pos_idx[routeIdx]];
						if((app.move_flg_set[routeIdx][app.move_pos_idx[routeIdx]]&32)!=0){
							set_hit_atr(app, app.gchr_old_x[num] , app.gchr_old_y[num] , app.gchr_atr_size_x[num] , app.gchr_atr_size_y[num] , false);
							flg2=1;
						}
					}
					if(app.move_flg_clr[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_flg[num]&=~app.move_flg_clr[routeIdx][app.move_pos_idx[routeIdx]];
						flg2=1;
					}
					
					
					/* 演算回数 */
					if(app.move_pyon_cnt[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_old_z[num]=app.move_pyon_cnt[routeIdx][app.move_pos_idx[routeIdx]];
						pyonNo=app.gchr_old_z[num]/ 10;
						app.gchr_object_z[num] = app.gchr_make_z[num] = pyon_spd_tbl[pyonNo][0];
						app.gchr_bef_z[num]=app.move_pyon_rot[routeIdx][app.move_pos_idx[routeIdx]];
						app.gchr_rot_add_frame[num]=1;
						app.gchr_rot_add_frame_add[num]=0;
						if(app.move_pyon_rot_frame[routeIdx][app.move_pos_idx[routeIdx]]!=0){
							app.gchr_rot_add_frame[num]=app.move_pyon_rot_frame[routeIdx][app.move_pos_idx[routeIdx]];
						}
						flg2=1;
					}
					/* 回転 */
					else if(app.move_pyon_rot[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_rot_add[num]=app.move_pyon_rot[routeIdx][app.move_pos_idx[routeIdx]];
						if(app.gchr_talk_flg[num]!=-1){
							app.gchr_rot_muki[num]=app.gchr_talk_flg[num];
							app.gchr_muki[num]=app.gchr_talk_flg[num];
						}else{
							app.gchr_rot_muki[num]=app.gchr_muki[num];
						}
						app.gchr_rot_add_frame[num]=0;
						if(app.move_pyon_rot_frame[routeIdx][app.move_pos_idx[routeIdx]]!=0){
							app.gchr_rot_add_frame[num]=app.move_pyon_rot_frame[routeIdx][app.move_pos_idx[routeIdx]];
							// Presetting the counter to the delay makes the first turn happen on
							// the next busy frame.
							app.gchr_rot_add_frame_add[num]=app.gchr_rot_add_frame[num];
						}
						flg2=1;
					}
					
					
					/* 左右移動 */
					if(app.move_draw_ofx[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_ofs_x[num]+=app.move_draw_ofx[routeIdx][app.move_pos_idx[routeIdx]];
						flg2=1;
					}
					/* ？上下移動 */
					if(app.move_draw_ofy[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_ofs_y[num]+=app.move_draw_ofy[routeIdx][app.move_pos_idx[routeIdx]];
						flg2=1;
					}
					
					// An angle-3 point spins backwards (idx 2); any other spins forwards. The
					// angle restarts at 0.
					if(app.move_ang_cnt[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_ang_cnt[num]=app.move_ang_cnt[routeIdx][app.move_pos_idx[routeIdx]];
						app.gchr_ang_idx[num]=1;
						if(app.move_ang[routeIdx][app.move_pos_idx[routeIdx]]==3){
							app.gchr_ang_idx[num]=2;
						}
						app.gchr_ang[num]=0;
						flg2=1;
					}
					
					/* プリプリ */
					if(app.move_pru_cnt[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_add_pru_cnt[num]=app.move_pru_cnt[routeIdx][app.move_pos_idx[routeIdx]];
						app.gchr_add_pru[num]=3;
						flg2=1;
					}
					
					/* 透明 */
					if(app.move_alpha[routeIdx][app.move_pos_idx[routeIdx]]!=-1){
						sbyte alpha,alphaTime;
						alpha=app.move_alpha[routeIdx][app.move_pos_idx[routeIdx]];
						alphaTime=app.move_alpha_time[routeIdx][app.move_pos_idx[routeIdx]];
						app.move_alpha_spd[routeIdx]=0;
						if(alphaTime<=0){
							app.gchr_alpha[num]=alpha;
						}else{
							if(app.gchr_alpha[num]!=alpha){
								app.move_alpha_obj[routeIdx]=alpha<<KEY_DIR_SC_UP;
								app.move_alpha_now[routeIdx]=app.gchr_alpha[num]<<KEY_DIR_SC_UP;
								app.move_alpha_spd[routeIdx]=(app.move_alpha_obj[routeIdx]-app.move_alpha_now[routeIdx])/alphaTime;
								flg2=1;
							}
						}
					}
					/* 加算 */
					if(app.move_blend_add[routeIdx][app.move_pos_idx[routeIdx]]!=-1){
						app.move_blend_add_base[routeIdx]=app.move_blend_add[routeIdx][app.move_pos_idx[routeIdx]];
						blendTime=app.move_blend_add_time[routeIdx][app.move_pos_idx[routeIdx]];
						app.move_blend_add_cnt_max[routeIdx]=app.move_blend_add_cnt[routeIdx][app.move_pos_idx[routeIdx]]<<KEY_DIR_SC_UP;
						app.move_blend_add_cnt_now[routeIdx]=0;
						app.move_blend_add_spd[routeIdx]=0;
						if(blendTime<=0){
							app.gchr_blend_add_cnt[num]=app.move_blend_add_cnt[routeIdx][app.move_pos_idx[routeIdx]];
							app.gchr_blend_add_num[num]=app.move_blend_add[routeIdx][app.move_pos_idx[routeIdx]];
						}else{
							app.move_blend_add_cnt_now[routeIdx]=app.gchr_blend_add_cnt[num]<<KEY_DIR_SC_UP;
							app.move_blend_add_spd[routeIdx]=(app.move_blend_add_cnt_max[routeIdx]-(app.gchr_blend_add_cnt[num]<<KEY_DIR_SC_UP))/blendTime;
							flg2=1;
						}
					}
					/* 上下移動 */
					if(app.move_pos_z[routeIdx][app.move_pos_idx[routeIdx]]!=0){
						app.gchr_add_z[num]=app.move_pos_z[routeIdx][app.move_pos_idx[routeIdx]];
						app.gchr_add_zspd[num]=app.move_zspd[routeIdx][app.move_pos_idx[routeIdx]];
						flg2=1;
					}
					/* エフェクト */
					if(app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][0]!=0 && app.scr_flg[136]!=2){
						if((app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][0]&0xff)==17){
							efePara=((app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][6]&0xff)<<16)
								| ((app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][5]&0xff)<<8)
								| (app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][3]&0xff);
						}else{
							efePara=app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][3]&0xff;
						}
						efe_set(app, (app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][0]&0xff), (app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][1]&0xff), (app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][2]&0xff), efePara,(app.move_efe_para[routeIdx][app.move_pos_idx[routeIdx]][4]&0xff));
					}
					/* 音声 */
					if(app.move_snd_para[routeIdx][app.move_pos_idx[routeIdx]][0]!=99){
						scr_snd_req(app, (app.move_snd_para[routeIdx][app.move_pos_idx[routeIdx]][0]&0xff), (app.move_snd_para[routeIdx][app.move_pos_idx[routeIdx]][1]&0xff));
					}
					// Only slot 0 of the flag and variable tables is read, and -1 in a slot means
					// it is unused.
					for(loopIdx=0;loopIdx<1;loopIdx++){
						if(app.move_fset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][0]!=-1){
							scr_flg_set(app, app.move_fset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][0],app. move_fset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][1]);
						}
						if(app.move_hset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][0]!=-1){
							scr_hensu_set(app, app.move_hset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][0], app.move_hset_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][1]);
						}
					}
					
					/* シナリオ用 */
					for(loopIdx=0;loopIdx<1;loopIdx++){
						cmd=app.move_cmd_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][0];
						switch(cmd){
						case 86:	// バイブレーション
							vib_time_set(app, app.move_cmd_para[routeIdx][app.move_pos_idx[routeIdx]][loopIdx][1]);
							break;
						}
					}
					
					// The route index moves on even if the point started a long action. The action
					// then runs through the busy branch.
					app.move_pos_idx[routeIdx]++;
					// The route is freed at once only when nothing is pending: no loop, no wait,
					// no points left, and already at the target.
					if(flg2==0 && app.move_lop_flg[routeIdx]==0 && app.move_wait_time[routeIdx]==0 && app.move_pos_idx[routeIdx]>=app.move_pos_cnt[routeIdx] && app.gchr_object_x[num]==app.gchr_x[num] && app.gchr_object_y[num]==app.gchr_y[num]){
						move_chr_kill(app , num);
					}
				}else if(app.move_lop_flg[routeIdx]!=0){
					app.move_pos_idx[routeIdx]=0;
				}else{
					move_chr_kill(app, num);
				}
			}
		}
		
		return ret;
	}
	/// <summary>
	/// Returns 1 while a fade or blend is still running on the route slot. gchr_think uses this to
	/// keep the character busy.
	/// </summary>
	private int move_char_exec_chk(gameSystem.GameLib app,int moveChrIdx,int num){
		int flg=0;
		if(moveChrIdx!=-1){
			if(app.move_alpha_spd[moveChrIdx]!=0){
				flg=1;
			}else if(app.move_blend_add_spd[moveChrIdx]!=0){
				flg=1;
			}
		}
		return flg;
	}
	/// <summary>
	/// Advances one fixed-point step per call and clamps at the target, which also clears the
	/// speed. The alpha fade runs before the blend, so a blend waits until the fade has finished.
	/// </summary>
	private void move_char_exec(gameSystem.GameLib app,int moveChrIdx,int num){
		if(moveChrIdx!=-1){
			if(app.move_alpha_spd[moveChrIdx]!=0){
				app.move_alpha_now[moveChrIdx]+=app.move_alpha_spd[moveChrIdx];
				if((app.move_alpha_spd[moveChrIdx]<0 && app.move_alpha_now[moveChrIdx]<=app.move_alpha_obj[moveChrIdx]) || (app.move_alpha_spd[moveChrIdx]>0 && app.move_alpha_now[moveChrIdx]>=app.move_alpha_obj[moveChrIdx])){
					app.move_alpha_now[moveChrIdx]=app.move_alpha_obj[moveChrIdx];
					app.move_alpha_spd[moveChrIdx]=0;
				}
				// This converts the fixed-point value back by dividing it by 4096.
				app.gchr_alpha[num]=(sbyte)(app.move_alpha_now[moveChrIdx]/ 4096f);
			}else if(app.move_blend_add_spd[moveChrIdx]!=0){
				app.move_blend_add_cnt_now[moveChrIdx]+=app.move_blend_add_spd[moveChrIdx];
				if((app.move_blend_add_spd[moveChrIdx]<0 && app.move_blend_add_cnt_now[moveChrIdx]<=app.move_blend_add_cnt_max[moveChrIdx]) || (app.move_blend_add_spd[moveChrIdx]>0 && app.move_blend_add_cnt_now[moveChrIdx]>=app.move_blend_add_cnt_max[moveChrIdx])){
					app.move_blend_add_cnt_now[moveChrIdx]=app.move_blend_add_cnt_max[moveChrIdx];
					app.move_blend_add_spd[moveChrIdx]=0;
				}
				app.gchr_blend_add_cnt[num]=(sbyte)(app.move_blend_add_cnt_now[moveChrIdx]/ 4096f);
				app.gchr_blend_add_num[num]=app.move_blend_add_base[moveChrIdx];
			}
		}
	}
	/// <summary>
	/// Requests one step in direction code, and sets a new target only if the step is allowed. A
	/// negative code repeats the last move, and -2 turns it into a facing-only update with zero
	/// size and speed. Bit 16 changes only the facing.
	/// </summary>
	private void gchr_move(gameSystem.GameLib app , int num , sbyte code , short movesize , int flg , int speed , int chrSiz ){
		// フィールド属性格納用変数
		int hit=0,atr=0;
		int area;
		short posX,posY;
		short dx,dy;
		short plyX,plyY;
		
		// When code is negative, the last move direction is reused.
		if(code<0){
			if(code==-2){
				movesize=0;
				speed=0;
			}
			code = app.gchr_old_move[num];
		}
		
		app.gchr_spd[num] = (short)speed;
		
		/* 現在位置 */
		posX = app.gchr_x[num];
		posY = app.gchr_y[num];
		/* 移動値計算 */
		if((code&16) == 0){
			switch(code & 15){
			case 0:
				posX = (short)((int)posX + (int)movesize);
				break;
			case 1:
				posY = (short)((int)posY - (int)movesize);
				break;
			case 2:
				posX = (short)((int)posX - (int)movesize);
				break;
			case 3:
				posY = (short)((int)posY + (int)movesize);
				break;
			case 4:
				posX = (short)((int)posX + (int)movesize);
				posY = (short)((int)posY - (int)movesize);
				code = 0;
				break;
			case 5:
				posX = (short)((int)posX - (int)movesize);
				posY = (short)((int)posY - (int)movesize);
				code = 2;
				break;
			case 6:
				posX = (short)((int)posX - (int)movesize);
				posY = (short)((int)posY + (int)movesize);
				code = 2;
				break;
			case 7:
				posX = (short)((int)posX + (int)movesize);
				posY = (short)((int)posY + (int)movesize);
				code = 0;
				break;
			}
		}
		app.gchr_move_muki[num] = (sbyte)(code & 15);
		if((app.gchr_flg[num]&128) == 0)
		{
			app.gchr_muki[num] = (sbyte)(code & 15);
		}
		
		// Collision checks run only for a real move, and only for characters of size 1 or less.
		if((code&16) == 0 && speed != 0){
			
			code &= 15;
			if(chrSiz<=1){
				hit = hit_chk(app, posX, posY, 0, 0);
				atr = get_muki_atr(app, hit , app.gchr_move_muki[num] );
				
				// While the player rides (scr_flg[37]), ride 1, the ship, enters only cells with no
				// character, or with a type 2, 11 or 12 character, whose code is 47 to 50. The
				// other rides are blocked (0x55) only on code 60.
				if(num==app.plyIdx && app.scr_flg[37]!=0){	// 強制移動
					if(app.scr_flg[37]==1){	// イベント以外は侵入不可
						int hitChr;
						hitChr=chr_idx_search(app, app.plyIdx, posX, posY, 0);
						if(hitChr==-1 || app.gchr_char_type[hitChr]==2 || app.gchr_char_type[hitChr]==11 || app.gchr_char_type[hitChr]==12){
							area=hit_chk2(app, posX, posY, 0, 0);
							if(47<=area && area<=50){	//移動不可エリア
								hit=atr=0;
							}else{
								hit=0x55;
							}
						}else{
							hit=0x55;
						}
					}else{
						hit=hit_chk2(app, posX, posY, 0, 0);	// 範囲指定エリア
						if(60<=hit && hit<=60){
							hit=0x55;
						}else{
							hit=atr=0;
						}
					}
				}
				// A type-1 character with no 0xAA hit is still blocked by a character of type 2 or
				// 12 at the cell, or by a search result of 256.
				if(app.gchr_char_type[num]==1 && (hit&0xAA)==0){	//主人公でヒットなし
					int chrIdx;
					chrIdx=chr_idx_search(app, num, posX, posY, 0);
					if(chrIdx==256 || (chrIdx!=-1 && (app.gchr_char_type[chrIdx]==2 || app.gchr_char_type[chrIdx]==12))){
						hit|=0xAA;
					}
				}
			}
			// A move is allowed when the attribute for this direction has no 0xA bits, or the call
			// passes flg 2, or the mover is one of the listed types. Within that, it also needs no
			// 0x55 hit unless gchr_flg bit 0x40000 is set.
			if((atr&0xA) == 0 || flg == 2 || app.gchr_char_type[num] == 2 || app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 11 || app.gchr_char_type[num] == 12){
				if((hit&0x55)==0 || ((app.gchr_flg[num]&0x40000)!=0)){
					if(hit == 256){
						return;
					}
					if(num == app.plyIdx){
						app.player_walk_end_flg |= 0x02;
					}
					// The new target is committed, and the first partial step is taken at once in
					// this same call.
					app.gchr_old_move[num] = code;
					app.gchr_object_x[num] = posX;
					 app.gchr_object_y[num] = posY;
					if(app.gchr_char_type[num]!=2 && app.gchr_char_type[num] != 11 && app.gchr_char_type[num] != 12){
						set_hit_atr(app, app.gchr_object_x[num] , app.gchr_object_y[num] , app.gchr_atr_size_x[num] , app.gchr_atr_size_y[num] , true);
					}
					gchr_move_add(app, num );
					if (num == app.plyIdx && app.gchr_x[num]==app.gchr_object_x[num] && app.gchr_y[num]==app.gchr_object_y[num] && mov_yuka_chk(app, app.plyIdx) == 0){
						encounter_chk(app);
					}
				}else{
					// The bump counter stops at 80.
					if(app.gchr_stp_cnt[num]<80){
						app.gchr_stp_cnt[num]+=1;
					}
					if(num==app.plyIdx){
						app.movKey=0;
						if(app.worpWalk!=0){
							app.worpWalk=1;
							app.player_walk_end_flg |= 4;
						}
					}
				}
			}else{
				// When the attribute blocks the move, a player who is still alive can push an
				// object. The object must be type 4, have a non-zero facing, and be no more than
				// 60 apart (dx plus dy).
				if(app.gchr_hp[num]>0){
					if(app.gchr_stp_cnt[num]<80){
						app.gchr_stp_cnt[num]+=1;
					}
					if(num==app.plyIdx){
						app.movKey=0;
						int chrIdx=talk_chk(app,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_muki[app.plyIdx],1);
						if(chrIdx!=-1 && (app.gchr_flg[app.plyIdx]&0xC0) == 0){
							if(app.gchr_char_type[chrIdx]==4 && app.gchr_muki[chrIdx]!=0){
								dx=(short)(app.gchr_x[chrIdx]-app.gchr_x[app.plyIdx]);
								if(dx<0) dx*=-1;
								dy=(short)(app.gchr_y[chrIdx]-app.gchr_y[app.plyIdx]);
								if(dy<0) dy*=-1;
								dx+=dy;
								if(dx<=60){
									// Both the player and the object are moved one 60-unit cell in
									// the push direction. The push happens only if the object's
									// new cell has no hit.
									plyX=muki_pos_get(app,0,app.gchr_x[app.plyIdx],code,60);
									plyY=muki_pos_get(app,1,app.gchr_y[app.plyIdx],code,60);
									posX=muki_pos_get(app,0,app.gchr_x[chrIdx],code,60);
									posY=muki_pos_get(app,1,app.gchr_y[chrIdx],code,60);
									hit = hit_chk(app, posX, posY, 0, 0 );
									if(hit == 0){
										app.player_walk_end_flg |= 2;
										app.gchr_old_move[num] = code;
										app.gchr_object_x[num] = plyX;
										app.gchr_object_y[num] = plyY;
										set_hit_atr(app, app.gchr_object_x[num] , app.gchr_object_y[num] , app.gchr_atr_size_x[num] , app.gchr_atr_size_y[num] , true);
										// A think count of 1 on both makes gchr_move_add hold them
										// for one frame before moving. The object's speed is 60
										// divided by cel_move_cnt per frame.
										app.gchr_think_cnt[num] = 1;
										app.pshChr=chrIdx;
										app.gchr_think_cnt[app.pshChr] = 1;
										app.gchr_spd[app.pshChr] = (short)(60 / cel_move_cnt);
										app.gchr_ang[app.pshChr] = 0;
										app.gchr_old_move[app.pshChr] = code;
										app.gchr_object_x[app.pshChr] = posX;
										app.gchr_object_y[app.pshChr] = posY;
										set_hit_atr(app, app.gchr_object_x[app.pshChr] , app.gchr_object_y[app.pshChr] , app.gchr_atr_size_x[num] , app.gchr_atr_size_y[num] , true);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves each axis toward the target by at most gchr_spd. For example, at x 100 with target 160
	/// and speed 15, x becomes 115 and the result is 0xff. The result is 2 on the frame it arrives.
	/// </summary>
	private int gchr_move_add(gameSystem.GameLib app , int num ){
		int ret = 2;
		// A pushed object with a think count left skips its movement for this frame.
		if( app.pshChr == num && app.gchr_think_cnt[num] != 0 ){
			app.gchr_think_cnt[num]--;
			return 0xff;
		}
		short vx,vy;
		short x=vx=(short)(app.gchr_object_x[num]-app.gchr_x[num]);
		short y=vy=(short)(app.gchr_object_y[num]-app.gchr_y[num]);
		if(x<0) x*=-1;
		if(y<0) y*=-1;
		if(x>app.gchr_spd[num]) x=app.gchr_spd[num];
		if(y>app.gchr_spd[num]) y=app.gchr_spd[num];
		if(vx<0) x*=-1;
		if(vy<0) y*=-1;
		app.gchr_x[num]+=x;
		app.gchr_y[num]+=y;
		gctrl_play_pos_set(app,num);
		if(app.gchr_x[num]!=app.gchr_object_x[num] || app.gchr_y[num]!=app.gchr_object_y[num])
		{
			ret = 0xff;
		}
		if(ret == 2){
			if(num == app.plyIdx){
				app.player_walk_end_flg |= 0x4;
			}
		}
		return ret;
	}
	/// <summary>
	/// Picks this direction's attribute bits out of a hit value. For direction 0, a hit of 54
	/// becomes (54&gt;&gt;2)&amp;12 = 12, ORed with 54&amp;3 = 2, giving 14. An unknown direction
	/// gives 0.
	/// </summary>
	private int get_muki_atr(gameSystem.GameLib app , int hit , int muki )
	{
		int atrib = 0;

		switch( muki )
		{
		case 0:
			atrib = hit >> 2;
			atrib = (atrib&12) | (hit&3);
			break;
		case 1:
			atrib = hit >> 4;
			atrib &= 15;
			break;
		case 2:
			atrib = hit >> 4;
			atrib &= 12;
			atrib |= ((hit&15) >> 2);
			break;
		case 3:
			atrib = hit;
			atrib &= 15;
			break;
		}
		return atrib;
	}
	
	private void set_hit_atr(gameSystem.GameLib app , short x , short y , int sizX , int sizY , bool flg ){
	}
	
}
