/*
 * Battle routines that share one GameLib state object. Fighters are indexed with players first (0
 * to btl_ply_max-1) and enemies after them (btl_ply_max to btl_chr_max-1), and most methods branch
 * on that split. After a hit, one check either starts a counterattack and returns early, or rolls
 * a follow-up that resets the damage records and picks a new target. Target building adds indices
 * to btl_tag_set_tbl, so btl_target_reset must fill it with -1 first, and reflection can swap an
 * entry for the acting fighter. Sound and voice requests wait out a delay that snd_req_chk counts
 * down, and damage numbers are split into per-digit slots that the draw code moves each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public partial class gameSystem {

	/// <summary>
	/// Runs for the fighter idx that was just hit. If idx is alive, bit KEY_DIR_2 is clear in
	/// other_flg, and idx has the counter flag, counter gear or one of the listed status bits, it
	/// stages a counter against btl_act_que_tbl[0]. Otherwise, if idx is down or has bit 0x20000, a
	/// random roll may start a follow-up that retargets the acting fighter.
	/// </summary>
	void btl_tuigeki_chk(GameLib app, int idx) {
		int len = 0, pos = 0;

		if( app.btl_chr_hp[idx] > 0 && (app.other_flg&KEY_DIR_2)==0 ) {
			//追撃チェック
			if( (app.btl_chr_flg[idx]&0x800)!=0 || //カウンター能力
				soubi_kouka_chk(app, idx, 77)!=0 ||	// カウンター装備
				(app.btl_chr_stat[idx]&0x10000)!=0 || //	スペシャルガード状態
				(app.btl_chr_flg[idx]&0x100000)!=0 //	テリブルジャッジ
				) { 
				// Bit 0x08 of other_flg marks a counter in progress, so a counter never starts
				// another. idx must also have btl_chr_vector 0 and none of status bits 0x100,
				// 0x400 or 0x800.
				if((app.other_flg&0x08)==0 && app.btl_chr_vector[idx]==0 && (app.btl_chr_stat[idx]&(0x100|0x400|0x800))==0  ) {
						//攻撃者を記録
						app.skl_combo_num = app.skl_combo_draw_num = app.skl_combo_draw_num_sub = 0;
						app.btl_total_dam2 = 0;
						app.btl_pha = 4;
						app.other_flg |= 0x08;
						// The branch further down reads keep_Target back into idx when it is not
						// -1.
						app.keep_Target = app.Attack_Target;
						app.btl_act_chr_idx = app.Attack_Target;

						app.btl_com_dat = 1;
						app.moji_time = 6;

						// Equipment modes are tried in the order 1, 0, 2. The first nonzero result
						// sets the counter's range: every enemy passing zen_tag_chk, enemies whose
						// (area-4)%3 matches the attacker's, or enemies sharing its btl_chr_pos.
						// If none is nonzero, only the attacker is hit.
						if(atk_hani_chg_soubi_chk(app, idx, 1)!=0) {
							for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
								// The hit flag is cleared first, so enemies skipped by the filter
								// stay false for the effect loop below.
								app.nor_atk_hit_flg[len] = false;
								if(zen_tag_chk(app, len)!=0) {
									atk_hit_chk(app, idx, len, 1);
									app.nor_atk_hit_flg[len] = app.attack_hit_flg;																
								}
							}
						} else if(atk_hani_chg_soubi_chk(app, idx, 0)!=0) {
							for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
								app.nor_atk_hit_flg[len] = false;
								// For example, areas 5 and 8 both give (area-4)%3 = 1, so they
								// count as the same line.
								if((app.btl_chr_area[app.btl_act_que_tbl[0]]-4)%3==(app.btl_chr_area[len]-4)%3 && zen_tag_chk(app, len)!=0) {
									atk_hit_chk(app, idx, len, 1);
									app.nor_atk_hit_flg[len] = app.attack_hit_flg;
								}
							}
						} else if(atk_hani_chg_soubi_chk(app, idx, 2)!=0) {
							for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
								app.nor_atk_hit_flg[len] = false;
								if(app.btl_chr_pos[len]==app.btl_chr_pos[app.btl_act_que_tbl[0]] && zen_tag_chk(app, len)!=0) {
									atk_hit_chk(app, idx, len, 1);
									app.nor_atk_hit_flg[len] = app.attack_hit_flg;
								}
							}
						} else {
							atk_hit_chk(app, idx, app.btl_act_que_tbl[0], 1);
							app.nor_atk_hit_flg[app.btl_act_que_tbl[0]] = app.attack_hit_flg;
						}
						// Normal timings are 8, 8 and 10 frames; auto battle shortens them to 8, 4
						// and 0.
						app.startbtlaniTime = app.btlaniTime = 8;
						app.atk_btl_wait = 10;
						if(app.btl_auto_flg) {
							app.startbtlaniTime = 8;
							app.btlaniTime = 4;
							app.atk_btl_wait = 0;
						}						
						if(idx<app.btl_ply_max) {
							app.btl_chr_flg[idx] |= 0x02;
							app.btl_effect = KEY_DIR_SC_DN;
							// When any range change applies, an effect is spawned on each enemy
							// flagged above. Targets are passed one-based (len + 1), and
							// battle_efe_idx keeps only the last index returned.
							if(atk_hani_chg_soubi_chk(app, idx, -1)!=0) {
								for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
									if(app.nor_atk_hit_flg[len]) {
										app.battle_efe_idx = (short) btl_nor_atk_efe_set(app, idx, len + 1, 0);
									}
								}
							} else {
								app.battle_efe_idx = (short) btl_nor_atk_efe_set(app, idx, app.btl_act_que_tbl[0] + 1, 0);
							}
							app.btl_keep_sp = app.btl_chr_sp_write[idx];
							if (japan) {
								string a2 = String.Format ("{0}の", get_chr_name (app, (int)app.scr_hensu [269 + idx]));
								btl_msg_log_set (app, a2, "カウンター！", KEY_DIR_6);
							}
							else {
								string a2 = String.Format ("{0} ", get_chr_name (app, (int)app.scr_hensu [269 + idx]));
								btl_msg_log_set (app, a2, "countered!", KEY_DIR_6);
							}
							// The value at scr_hensu[269 + idx] picks a pair in row 1 of
							// btl_voi_start_tbl: a base offset and a count. The voice played is
							// KEY_DIR_27 + base + srnd(app) % count.
							len = (int)app.scr_hensu[269+idx];
							voice_req(KEY_DIR_27+btl_voi_start_tbl[1,len*2]+srnd(app)%btl_voi_start_tbl[1,len*2+1]);
							app.act_chr_idx = (short) idx;
							app.non_pos_reset_flg = false;
							len = (int)cobj_ani_type[app.scr_hensu[269+idx]+0]; // アニメーションタイプ別ガメオベラ絵引く
							// Three animation requests are queued in this order, with last
							// arguments 0, 3 and 10; the third uses the type read from
							// cobj_ani_type.
							btl_animation_req2(app, app.scr_hensu[269+idx], 11, 0, 0, 0);
							btl_animation_req2(app, app.scr_hensu[269+idx ], KEY_DIR_SC_UP, 0, 0, 3);
							btl_animation_req2(app, app.scr_hensu[269+idx], len, 0, 0, 10);
						} else {
							app.btl_effect = KEY_DIR_6;
							// An enemy counter clears bit 0x02 on the acting fighter, the same bit
							// a player counter sets on itself.
							app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~(0x02);
							app.btlemyTime = 4;
							if(app.btl_auto_flg) {
								app.btlemyTime = 2;
							}
							app.battle_efe_idx = (short) btl_nor_atk_efe_set(app, idx, app.btl_act_que_tbl[0] + 1, 0);
							if (japan) {
								string a2 = String.Format ("{0}の", emy_name_get (app, idx));
								btl_msg_log_set (app, a2, "カウンター！", KEY_DIR_6);
							}
							else {
								string a2 = String.Format ("{0} ", emy_name_get (app, idx));
								btl_msg_log_set (app, a2, "countered!", KEY_DIR_6);
							}
							// Enemy numbers are stored per enemy at idx - btl_ply_max. A boss
							// index of -1 or a zero count in the table means no voice plays.
							app.btl_voi_boss_idx = (sbyte)boss_voi_tbl_idx_get(app.btl_emy_no[idx - app.btl_ply_max]);
							if(app.btl_voi_boss_idx!=-1 && app.btl_voi_boss_idx!=-1 && btl_voi_start_tbl[1,app.btl_voi_boss_idx*2+1]!=0) {
								voice_req(KEY_DIR_27+btl_voi_start_tbl[1,app.btl_voi_boss_idx*2]+srnd(app)%btl_voi_start_tbl[1,app.btl_voi_boss_idx*2+1]);
							}
							app.act_chr_idx = (short) idx;
						}
						// Records who countered. Returning here skips the follow-up check for this
						// call.
						app.btl_counter_use_idx = (short) idx;
						return;
				}
			}
		}
		//完全斬りチェック
			if( app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx]&0x00020000)!=0) {		// 完全斬り
			// The follow-up needs bit KEY_DIR_SHARP clear and srnd(app)%100 below the actor's
			// rate, so a rate of 30 passes on rolls 0 to 29.
			if( (app.other_flg&KEY_DIR_SHARP)==0 && srnd(app)%100<datk_rand_get(app, app.btl_act_que_tbl[0])) {

				// len starts as the number of living enemies. Each enemy flagged in
				// kibako_open_chr_flg is taken off, but enemy numbers 269 to 274 only when their
				// btl_chr_agl is 0. The follow-up goes ahead only if the result is nonzero.
				len = living_chr_get(app, 1);

				if(app.kibako_open_flg) {
					for(pos = app.btl_ply_max; pos<app.btl_chr_max; pos++) {
						if(app.kibako_open_chr_flg[pos-app.btl_ply_max]) {
							if(app.btl_emy_no[pos-app.btl_ply_max]>=269 && app.btl_emy_no[pos-app.btl_ply_max]<275) {
								if(app.btl_chr_agl[pos]==0) {
									len--;
								}
							} else {
								len--;
							}
						}
					}
				}

				if(len != 0){
					// The fallen fighter gets alpha 0 and a scale request of 0 with twice its
					// current second scale value, then KEY_DIR_18 is set in btl_chr_flg3.
					btl_chr_alpha_req_set(app, idx, 0, KEY_DIR_7, 0);
					btl_chr_scale_req_set2(app, idx, 0.0f, (float)(app.btl_chr_scale[idx,1]*2.0f), (float)app.btl_chr_scale[idx,2],KEY_DIR_7, 0);
					app.btl_chr_flg3[ idx] |= KEY_DIR_18;
					len = 0;
					for(; len<app.btl_chr_max; len++) {
						app.dam_keep_tbl[len] = 0;		// ダメージ記録リセット
						app.over_kill_num[len] = 0;
						app.renkei_atk_chr_idx[len] = 0;
						app.btl_chr_flg2[len] &= ~(1<<19);		// 完全斬り開示フラグを解除
					}
					// btl_attack_dat_set runs after the per-fighter reset. Clearing bit 0x08
					// afterwards lets a later counter check run again.
					btl_attack_dat_set(app);
					app.other_flg |= KEY_DIR_18;
					app.other_flg &= ~(0x8);
					app.atk_tuigeki_flg = false;
					// keep_Target is used once: it replaces idx here, then is set back to -1.
					if( app.keep_Target!=-1) {
						idx = app.keep_Target;
					}
					app.atk_btl_wait = 0;
					app.damage_wait = 0;
					app.keep_Target = -1;
					pos = idx;
					// If that target is also down or has bit 0x20000, fast_tag_set picks a new one
					// on the same side. selUse is then turned into a fighter index, adding
					// btl_ply_max for an enemy.
					if(  app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx]&0x00020000)!=0) {
						if( idx<app.btl_ply_max ) {
							fast_tag_set(app, 0);
							app.Attack_Target = (short) app.selUse;
						} else {
							fast_tag_set(app, 1);
							app.Attack_Target = (short) (app.selUse+app.btl_ply_max);
						}
					}
					app.btl_chr_flg[app.btl_act_que_tbl[0]] |= (0x02);
					app.Attack_Target = (short) nor_atk_tag_set(app, app.btl_act_que_tbl[0], app.Attack_Target);
				}
			}
		}

	}



	/// <summary>
	/// Same as btl_target_set_sub with mode 0: reflection still redirects the target, but no
	/// reflect effect is shown.
	/// </summary>
	short btl_target_set(GameLib app, int idx)
	{
		return btl_target_set_sub( app,idx, 0 );
	}
	/// <summary>
	/// Writes idx into the first slot of btl_tag_set_tbl that holds -1 and returns the index
	/// actually stored. If none of the 4000 slots is -1, nothing is stored and idx is returned as
	/// given. Targeting an enemy while a player acts sets emy_attack_flg.
	/// </summary>
	short btl_target_set_sub(GameLib app, int idx, int mode)
	{
		int len;
		bool is_ref = false;

		if(idx>=app.btl_ply_max && app.btl_act_que_tbl[0]<app.btl_ply_max) {
			app.emy_attack_flg = true;
		}
		for(len = 0; len<4000; len++) {
			if(app.btl_tag_set_tbl[len]==-1) {
				// Outside phases 7, 6 and KEY_DIR_8, a target other than the actor that passes
				// reflect_chk is replaced by the actor. With mode nonzero, effect 535 (player) or
				// 536 (enemy) also plays on the reflecting fighter.
				if( app.btl_pha!=7 && app.btl_pha!=6 && app.btl_pha!=KEY_DIR_8 ) {
					// リフレクトターゲット
					if(idx!=app.btl_act_que_tbl[0] && reflect_chk( app, idx )!=0) {
						if( mode!=0 ) {
							efe_pos_set(app, (int) idx, 0);
							if(idx<app.btl_ply_max) {
								effect_request( 535,app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
							} else {
								effect_request( 536,app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
							}
						}
						app.btl_ref_draw_time[idx] = 3;
						idx = app.btl_act_que_tbl[0]; // 攻撃者に書き換え
						// Each reflection adds 5; btl_target_reset sets it back to 0.
						app.reflect_cnt+=5;
						is_ref = true;
					}
				}
				app.btl_tag_set_tbl[ len ] = (short) idx;
				// tag_set_idx_max ends up one past the highest slot used, so filling slots 0 to 2
				// gives 3.
				if(app.tag_set_idx_max<len+1) {
					app.tag_set_idx_max = (short) (len+1);
				}
				// Keeps the target with the smallest (area-4)%3, and the earlier one wins a tie.
				// For example, areas 10 and 8 give 0 and 1, so the fighter in area 10 becomes
				// top_tag_idx.
				if(app.top_tag_idx==-1 || ((app.btl_chr_area[idx]-4)%3)<((app.btl_chr_area[app.top_tag_idx]-4)%3)) {
					app.top_tag_idx = (sbyte) idx;
				}
				break;
			}
		}
		return (short) idx;
	}

	/// <summary>
	/// Call before building a new target list. It marks all 4000 slots free with -1 and clears the
	/// reflect counters and top_tag_idx; emy_attack_flg is kept while in phase 5.
	/// </summary>
	void btl_target_reset(GameLib app)
	{
		int len;

		app.reflect_cnt = 0;
		app.reflect_cnt_keep = 0;

		if(app.btl_pha!=5) {
			app.emy_attack_flg = false;
		}

		for(len = 0; len<4000; len++) {
			app.btl_tag_set_tbl[ len ] = -1;
		}
		app.tag_set_idx_max = 0;
		app.top_tag_idx = -1;
	}

	void skl_target_set(GameLib app, int idx, int tag )
	{
		skl_target_set_sub( app,idx, tag,0 );
	}
	/// <summary>
	/// Turns the range code tag into target entries around idx through btl_target_set_sub. fast and
	/// end bound the side idx belongs to.
	/// </summary>
	void skl_target_set_sub(GameLib app, int idx, int tag, int mode )
	{
		int len, pos;
		int posC = 0;
		int fast = 0, end = app.btl_ply_max;
		if(idx>=app.btl_ply_max) {
			fast = app.btl_ply_max; end = app.btl_chr_max;
		}



		// For a player's normal attack (btl_com_dat 1), equipment sets tag, checking modes 1, 0, 2
		// in the same order as the counter code: KEY_DIR_SC_UP, 7 or 10, else 0 for one target.
		if(app.btl_com_dat==1 && app.btl_act_que_tbl[0]<app.btl_ply_max) {
			tag = 0;
			if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 1)!=0 ) {
				tag = KEY_DIR_SC_UP;
			} else if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 0)!=0 ) {
				tag = 7;
			} else if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 2)!=0 ) {
				tag = 10;
			}
		} else if((app.btl_chr_flg[app.btl_act_que_tbl[0]]&0x00200000)!=0) {
			// テリブルジャッジ
			if(app.btl_pha==7 || app.btl_pha==6 ) {
				// While the actor has bit 0x200000, phases 7 and 6 force a single target.
				tag = 0;
			}
		}
		// Codes 0, 1, 2 and 5 add only idx. Codes 14 and KEY_DIR_1 add every fighter on both sides
		// that passes zen_tag_chk.
		if(tag==0 || tag==2 || tag==5 || tag==1 ) {
			btl_target_set_sub(app, idx, mode);
		} else if(tag==14 || tag==KEY_DIR_1) {
			for(len = 0; len<app.btl_chr_max; len++) {
				if(zen_tag_chk(app, len)!=0) {
					btl_target_set_sub(app, len, mode);
				}
			} 
		} else if(tag>=KEY_DIR_SC_UP) {// ALL
			// Codes at or above KEY_DIR_SC_UP cover one whole side. When column 2 of the current
			// skill's data is 10 or more, that side is taken from idx.
			if( skill_data_tbl[app.skillIdxSta][2]>=10) {
				if(idx<app.btl_ply_max) {
					fast = 0; end = app.btl_ply_max;
				} else {
					fast = app.btl_ply_max; end = app.btl_chr_max;
				}
			}
			posC = 0;
			for(len = fast; len<end; len++) {
				if(zen_tag_chk(app, len)!=0) {
					btl_target_set_sub(app, len, mode);
				}
			}
		} else if(tag==10 || tag==11) {// 縦
			// Column codes 10 and 11 add fighters with the same btl_chr_pos as idx, plus any size
			// 2 fighter. A size 4 fighter is added when (area-1)/3 equals idx's (area-4)/3; for
			// example, a size 4 fighter in area 7 matches an idx in area 10, since both give 2.
			for(len = fast; len<end; len++) {
				if(app.btl_chr_pos[idx]==app.btl_chr_pos[len] || app.btl_chr_size[len]==2 || (app.btl_chr_size[len]==4 && 
					(app.btl_chr_area[len]+3-4)/3==(app.btl_chr_area[idx]-4)/3)) {
					if(zen_tag_chk(app, len)!=0) {
						btl_target_set_sub(app, len, mode);
					}
				}
			}
		} else if(tag==7 || tag==8 ) {
			// Row codes 7 and 8 add only idx itself when idx is a player. For an enemy idx, they
			// add fighters with the same (area-4)%3, and also size 3 or 8 fighters one value lower
			// when idx's value is nonzero.
			if(idx<app.btl_ply_max) {
				btl_target_set_sub(app, idx, mode);
			} else if(tag==7 || tag==8) {
				for(len = fast; len<end; len++) {
					posC = (app.btl_chr_area[idx]-4)%3;
					if(posC==(app.btl_chr_area[len]-4)%3 || (posC!=0 && (posC-1)==(app.btl_chr_area[len]-4)%3 && (app.btl_chr_size[len]==3 || app.btl_chr_size[len]==8))) {
						if(zen_tag_chk(app, len)!=0) {
							btl_target_set_sub(app, len, mode);
						}
					}
				}
			}
		} else if(tag==4 || tag==6) {// 前列
			// Front-row codes 4 and 6 take fighters at pos 0 or of size 2 that are alive and lack
			// bits 24 and 19, skipping kibako_idx while kibako_open_flg is set. This branch does
			// not call zen_tag_chk.
			for(len = fast; len<end; len++) {
				if(app.btl_chr_pos[len]==0 || app.btl_chr_size[len]==2) {
					if(app.btl_chr_hp[len]>0 && (app.btl_chr_flg[len]&((1<<24)|(1<<19)))==0 ) {
						if(app.kibako_open_flg==false  || app.kibako_idx!=len) {
							btl_target_set_sub(app, len, mode);
						}
					}
				}
			}
		}		
	}


	/// <summary>
	/// Mode 0 sets the bits and, for an enemy, restarts its status icon timer at KEY_DIR_26; any
	/// other mode clears them.
	/// </summary>
	void btl_stat_flg_set(GameLib app, int idx, int flg, int mode)
	{
		if(mode==0) {
			app.btl_chr_stat[idx] |= (int) flg;
			if(idx>=app.btl_ply_max) {
				app.stat_icon_draw_time[idx-app.btl_ply_max] = KEY_DIR_26;
			}
		} else {
			app.btl_chr_stat[idx] &= ~((int) flg);
		}
	}


	/// <summary>
	/// Counts the nonzero entries from the start of btl_get_skill[idx], stopping at the first 0 or
	/// at KEY_DIR_16.
	/// </summary>
	int now_get_skill_max(GameLib app, int idx)
	{
		int len=0;
		for(; len<KEY_DIR_16; len++) {
			if(app.btl_get_skill[idx][len]==0) {
				break;
			}
		}
		return len;
	}


	/// <summary>
	/// Mode 1 counts enemies; any other mode counts players. HP must be above 0, and mode 2 also
	/// leaves out fighters with status bits 10, 11 or 18.
	/// </summary>
	int living_chr_get(GameLib app, int mode)
	{
		int len = 0, fast = app.btl_ply_max, end = 0;
		if(mode==1) {
			len = app.btl_ply_max;
			fast = app.btl_chr_max;
		}
		for(; len<fast; len++) {
			if(app.btl_chr_hp[len]>0){
				if(mode!=2 || (app.btl_chr_stat[len]&((1<<10)|(1<<11)|(1<<18)))==0 ){
					end++;
				}
			}
		}
		return end;
	}

	/// <summary>
	/// Picks the side the same way as living_chr_get, but counts fighters with bit 19 of
	/// btl_chr_flg whatever their HP.
	/// </summary>
	int jyogai_chk(GameLib app, int mode)
	{
		int len = 0, fast = app.btl_ply_max, end = 0;
		if(mode==1) {
			len = app.btl_ply_max;
			fast = app.btl_chr_max;
		}
		for(; len<fast; len++) {
			if((app.btl_chr_flg[len]&(1<<19))!=0){
				end++;
			}
		}
		return end;
	}


	 /// <summary>
	 /// Sets the bits and reports a hit through attack_hit_flg. When no damage request is queued
	 /// (req_dam_tbl[0][0] is -1), btlaniTime is set to 0. The 2 and 3 variants do the same on
	 /// btl_chr_flg2 and btl_chr_flg3.
	 /// </summary>
	 void btl_chr_flg_set(GameLib app, int idx, int flg )
	{
		app.btl_chr_flg[idx] |= flg;
		app.attack_hit_flg = true;
		if(app.req_dam_tbl[0][0]==-1) {
			app.btlaniTime = 0;
		}
	}
	 void btl_chr_flg_set2(GameLib app, int idx, int flg )
	{
		app.btl_chr_flg2[idx] |= flg;
		app.attack_hit_flg = true;
		if(app.req_dam_tbl[0][0]==-1) {
			app.btlaniTime = 0;
		}
	}
	 void btl_chr_flg_set3(GameLib app, int idx, int flg )
	{
		app.btl_chr_flg3[idx] |= flg;
		app.attack_hit_flg = true;
		if(app.req_dam_tbl[0][0]==-1) {
			app.btlaniTime = 0;
		}
	}


 	void btl_emy_pos_chg_chk(GameLib app)
	{
	}
//--------------------------------------------------------
	// 次タグ決定
	// mode: 0:前後移動 1:上下移動 2:ターゲットに対して前後移動 3:選択者に対して前後移動 add:取得方向
	int emy_pos_sel_get(GameLib app, int mode, int add)
	{
		// If no living fighter matches, ans keeps area_check - 1. Modes 0 and 1 search enemies and
		// return an area-based value; the other modes search players and return a fighter index.
		int id = 0, len, fast;
		int ans = app.area_check-1;
		// Mode 0 picks the first (area-4)%3 group from area_check%3. With add 1 it maps 0→1, 1→2,
		// 2→0; otherwise 0→2, 1→0, 2→1. It then tries up to three groups, stepping the same way.
		if(mode==0) {
			id = 0;
			if(add!=1) {
				id = 1;
				if((app.area_check%3)==0) {
					id = 2;
				} else if((app.area_check%3)==1) {
					id = 0;
				}
			} else if((app.area_check%3)==0) {
				id = 1;
			} else if((app.area_check%3)==1) {
				id = 2;
			}
			for(fast=0; fast<3; fast++) {
				for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
					if(((app.btl_chr_area[len]-4)%3)==id && app.btl_chr_hp[len]>0) {
						// For example, an enemy in area 9 with add 1 gives 6.
						ans = (app.btl_chr_area[len]-4)+add;
						break;
					}
				}
				if(len != app.btl_chr_max) {
					break;
				}
				if(add!=1) {
					if( (id%3)==0 ) {
						id = 2;
					} else if( (id%3)==1 ) {
						id = 0;
					} else {
						id = 1;
					}
				} else if( (id%3)==0 ) {
					id = 1;
				} else if( (id%3)==1 ) {
					id = 2;
				} else {
					id = 0;
				}
			}
		} else if(mode==1) {
			// Mode 1 switches between groups (area-4)/3 = 0 and 1, starting with 1 when
			// area_check/3 is 0, and returns area - 5 of the first living enemy it finds.
			id = 0;
			if( (app.area_check/3)==0) {
				id = 1;
			}
			for(fast=0; fast<2; fast++) {
				for(len = app.btl_ply_max; len<app.btl_chr_max; len++) {
					if( (((app.btl_chr_area[len]-4)/3)==id) && app.btl_chr_hp[len]>0) {
						ans = (app.btl_chr_area[len]-4)-1;
						break;
					}
				}
				if(len != app.btl_chr_max) {
					break;
				}
				if(id==0) {
					id = 1;
				} else if(id==1) {
					id = 0;
				}
			}
		} else if(mode==2) {
			// Mode 2 starts from the btl_chr_pos of player selUse with the same mapping and
			// stepping as mode 0. It returns the first living player whose pos%3 matches; the last
			// branch repeats these steps.
			if(add!=1) {
				id = 1;
				if(app.btl_chr_pos[app.selUse]==0) {
					id = 2;
				} else if(app.btl_chr_pos[app.selUse]==1) {
					id = 0;
				}
			} else {
				id = 0;
				if(app.btl_chr_pos[app.selUse]==0) {
					id = 1;
				} else if(app.btl_chr_pos[app.selUse]==1) {
					id = 2;
				}
			}
			for(fast=0; fast<3; fast++) {
				for(len = 0; len<app.btl_ply_max; len++) {
					if((app.btl_chr_pos[len]%3)==id && app.btl_chr_hp[len]>0) {						
						ans = len;
						break;
					}
				}
				if(len != app.btl_ply_max) {
					break;
				}
				if(add!=1) {
					if( (id%3)==0 ) {
						id = 2;
					} else if( (id%3)==1 ) {
						id = 0;
					} else {
						id = 1;
					}
				} else if( (id%3)==0 ) {
					id = 1;
				} else if( (id%3)==1 ) {
					id = 2;
				} else {
					id = 0;
				}
			}
		} else {
			if(add!=1) {
				id = 1;
				if(app.btl_chr_pos[app.selUse]==0) {
					id = 2;
				} else if(app.btl_chr_pos[app.selUse]==1) {
					id = 0;
				}
			} else {
				id = 0;
				if(app.btl_chr_pos[app.selUse]==0) {
					id = 1;
				} else if(app.btl_chr_pos[app.selUse]==1) {
					id = 2;
				}
			}
			for(fast=0; fast<3; fast++) {
				for(len = 0; len<app.btl_ply_max; len++) {
					if((app.btl_chr_pos[len]%3)==id && app.btl_chr_hp[len]>0) {
						ans = len;
						break;
					}
				}
				if(len != app.btl_ply_max) {
					break;
				}
				if(add!=1) {
					if( (id%3)==0 ) {
						id = 2;
					} else if( (id%3)==1 ) {
						id = 0;
					} else {
						id = 1;
					}
				} else if( (id%3)==0 ) {
					id = 1;
				} else if( (id%3)==1 ) {
					id = 2;
				} else {
					id = 0;
				}
			}
		}
		return ans;
	}


	/// <summary>
	/// Keeps one pending sound and replaces any earlier one. Auto battle quarters the delay, so 10
	/// becomes 2.
	/// </summary>
	void snd_req_set(GameLib app, int no, int wait)
	{
		if(app.btl_auto_flg) {
			wait/= 4;
		}
		app.req_sound[ 0 ] = (sbyte) no;
		app.req_sound[ 1 ] = (sbyte) wait;
	}
	/// <summary>
	/// Called once per update. Plays the queued sound when its delay reaches 0 and marks the slot
	/// -1. Counts keep_bgm_wait down and starts keep_bgm_no when it reaches 0. Plays voice_req_dat
	/// once voice_req_wait is 0.
	/// </summary>
	void snd_req_chk(GameLib app)
	{
		if(app.req_sound[ 0 ]!=-1) {
			if(app.req_sound[ 1 ]<=0) {
				app.req_sound[ 1 ] = 0;
				snd_req_sub(app, (int) app.req_sound[ 0 ], 1);
				app.req_sound[ 0 ] = -1;
			} else {
				app.req_sound[ 1 ]--;
			}
		}
		if(app.keep_bgm_wait!=0) {
			app.keep_bgm_wait--;
			if(app.keep_bgm_wait==0) {
				bgm_req(app, (int) app.keep_bgm_no);
			}
		}
		if(app.voice_req_dat!=-1 && app.voice_req_wait==0) {
			voice_req(app.voice_req_dat);
			app.voice_req_dat=-1;
		} else if(app.voice_req_wait>0) {
			app.voice_req_wait--;
		}
	}
	// data変更チェック
	void btl_chr_ptn_chg_chk(GameLib app)
	{
		int len, work;

		// For each player with bit 0x80000000, requests pattern change 5 until btl_chr_ptn_chg
		// equals btl_chr_ptn + 4 or + 6. Then it clears the change state and that bit.
		for(len = 0; len<app.btl_ply_max; len++) {
			if((app.btl_chr_flg[len]&0x80000000)!=0) {
				// 判定
				work = (int) (app.btl_chr_ptn[len]);
				int type = get_wep_type(app,(int)(app.scr_hensu[269+(len)+0]), 0);
				if(  app.btl_chr_ptn_chg[len] != work+4 && app.btl_chr_ptn_chg[len] != (work)+6) {
					app.btl_chr_ptn_chg_req[len] = 5;
				} else  {
					app.btl_chr_ptn_chg[len] = -1;
					app.btl_chr_ptn_chg_req[len] = -1;
					app.btl_chr_flg[len] &= ~unchecked((int)0x80000000);
					app.other_flg |= SYS_KEY_BUTTON_OFF;//ボタン入力停止

				}					
			}
		}
	}
	// 特殊ダメージ処理

	 long long_damage_counter_stop(GameLib app, long damage )
	{
		// Clamps to 1..999999, so 0 or a negative value becomes 1.
		if(damage>999999) {
			damage = 999999;
		}
		if(damage<=0) {
			damage = 1;
		}
		return damage;
	}


	 /// <summary>
	 /// Caps at 999999. Mode 1 lets 0 and negative values through; other modes raise them to 1.
	 /// </summary>
	 int damage_counter_stop(GameLib app, int damage, int mode )
	{
		if(damage>999999) {
			damage = 999999;
		}
		if(mode!=1) {
			if(damage<=0) {
				damage = 1;
			}
		}
		return damage;
	}


	// タグ表示
	void skill_target_name_draw(GameLib app, int target)
	{
		// Fills a band across the screen width plus both screen_ofx margins, then draws the range
		// label at x 480. The label moves down by KEY_DIR_14 while a log message is showing.
		int x;
		int psY = 96-screen_ofy+2;
		int psX = 0, add = 0, ptr = 0;
		string info, work="", work0="";
		int font = 1;

		x = -screen_ofx;

		if(app.btl_msg_log_time!=0 || app.btl_msg_log_time2!=0 ) {
			ptr+= KEY_DIR_14;
		}

		psY += add;

		// req_col2 is saved and restored, so setColor(0) for the band does not change the color
		// that was set before this call.
		Color save_color = req_col2;
		setColor( 0 );
		fillRect_half(x, 96-screen_ofy, 960+screen_ofx + screen_ofx, KEY_DIR_14, 70);
		req_col2 = save_color;
		x = 480;
		__setColor(app, 0xffffff );
		if( japan ) {
			work = "味方";
		} else {
			work = "Ally";
		}
		if(app.btl_pha==7) {
			if( japan ) {
				work = "敵";
			} else {
				work = "Enemy";
			}
		}
		info = work;
		// Uses the same equipment override as skl_target_set_sub, so the label matches the range
		// that is actually used.
		if(app.btl_com_dat==1 && app.btl_act_que_tbl[0]<app.btl_ply_max) {
			target = 0;
			if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 1)!=0 ) {
				target = KEY_DIR_SC_UP;
			} else if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 0)!=0 ) {
				target = 7;
			} else if( atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 2)!=0 ) {
				target = 10;
			}			
		}
		// Single-target codes show a name instead of a side word: a player's name in phase 6,
		// otherwise enemy selUse + btl_ply_max.
		if(target==0 || target==5 || target==1) {
			if (app.btl_pha == 6 /* 味方ターゲット選択 */) {
				info = String.Format("{0}{1}", work0, get_chr_name (app, (int)(app.scr_hensu [269 + app.selUse])));
				drawString_sub (app, info, x + psX, psY + ptr, font);
			} else {
				info = work0;
				info += emy_name_get(app, app.selUse+app.btl_ply_max);
				drawString_sub(app, info, x+psX, psY+ptr, font);
			}
		} else if(target==KEY_DIR_SC_UP || target==KEY_DIR_SC_DN) {
			if( japan ) {
				info += "全体";
			} else {
				info += " All";
			}
			drawString_sub(app, info, x+psX, psY+ptr, font);
		} else if(target==14 || target==KEY_DIR_1) {
			if( japan ) {
				info = String.Format("{0}敵味方全体",work0);
			} else {
				info = String.Format("{0} All Allies/All Enemies",work0);
			}
			drawString_sub(app, info, x+psX, psY+ptr, font);
		} else if(target==4 || target==6) {
			if( japan ) {
				info += "前列";
			} else {
				info += " Vanguard";
			}
			drawString_sub(app, info, x+psX, psY+ptr, font);
		} else if(target==10 || target==11) {
			if( japan ) {
				info += "縦列";
			} else {
				info += " Column";
			}
			drawString_sub(app, info, x+psX, psY+ptr, font);
		} else if(target==7 || target==8) {
			if( japan ) {
				info += "横列";
			} else {
				info += " Row";
			}
			drawString_sub(app, info, x+psX, psY+ptr, font);
		} 
	}


	/// <summary>
	/// Splits |dam| into digits, ones first, and stores (digit, frame, delay) for each. The ones
	/// digit starts at frame 1 with delay 0; digit n starts at frame 0 with delay n-1. Returns the
	/// digit count, and 0 gives none. For example, 305 stores 5, 0, 3 with delays 0, 0, 1.
	/// </summary>
	int damage_bunkai_set(GameLib app, int idx, int dam) // dam分解
	{
		int tmp, len = 0;
		if(dam<0) {
			dam*= -1;
		}

		while(dam != 0) {
			tmp = dam%10;
			dam/= 10;
			app.btl_dam_moji[idx][len][0]=(sbyte)(tmp);
			app.btl_dam_moji[idx][len][1]=0;
			app.btl_dam_moji[idx][len][2]=(sbyte)(len-1);
			if(len==0) {
				app.btl_dam_moji[idx][len][1]=1;
				app.btl_dam_moji[idx][len][2]=0;
			}
			len++;
		}
		return len;
	}

	/// <summary>
	/// Draws the digits right to left, ones first, after shifting psX right by the digit count
	/// times the digit width. zketa sets a minimum digit count, so 7 with zketa 3 draws 007.
	/// </summary>
	void draw_btl_kazu_img(GameLib app, int data, int zketa, int psX, int psY, int col, int img_no, int ofs_size/*ketaOfs*/) {
		int tmp;
		psX += ((num_size_tbl2[img_no,1]*(kazu_keta_get(app, data)-1))>>1)-(num_size_tbl2[img_no,1]>>1)-((ofs_size*num_size_tbl2[img_no,1])/2) + ((ofs_size*num_size_tbl2[img_no,1])/2)*(kazu_keta_get(app, data)-1);
		do {
			tmp = data%10;
			data/=10;
			draw_ptn_sub_rgb(app, 0+tmp, psX, psY, num_size_tbl2[img_no,0]+ofs_size, num_size_tbl2[img_no,0]+ofs_size, 0, ptn_col_tbl[col]);
			psX -= num_size_tbl2[img_no,1]+(ofs_size*num_size_tbl2[img_no,1]);
			if(zketa!=0) {
				zketa--;
			}
		} while(data != 0 || zketa!=0);
	}


	/// <summary>
	/// Counts the decimal digits of |num|; 0 gives 0 and -450 gives 3.
	/// </summary>
	int kazu_keta_get(GameLib app, int num) // 数値桁数取得
	{
		int len = 0;
		if(num<0) {
			num*= -1;
		}

		while(num != 0) {
			num/= 10;
			len++;
		}
		return len;
	}

	int kazu_keta_getL(GameLib app, long num) // 数値桁数取得
	{
		int len = 0;
		if(num<0) {
			num*= -1;
		}

		while(num != 0) {
			num/= 10;
			len++;
		}
		return len;
	}

	/// <summary>
	/// Draws at most 6 digits stored by damage_bunkai_set, right to left, KEY_DIR_18 apart. Each
	/// call raises a digit's frame up to 14 once its delay is 0, and otherwise counts the delay
	/// down, so higher digits rise later.
	/// </summary>
	void btl_kazu_ani_draw(GameLib app, int idx, int psX, int psY, int keta, int col, int img_no /*ptnTopTblNo*/)
	{
		int tmp = 0, index = 0;
		int add = 1;

		psX += ((keta-1)*KEY_DIR_18)>>1;
		do {
			// Within one call, digits at frame 0 are drawn lower by offsets 0, 1, 3, 7 in turn.
			if(app.btl_dam_moji[idx][index][1]==0) {
				draw_ptn_sub(app, ptn_top_tbl2[col]+app.btl_dam_moji[idx][index][0], psX-KEY_DIR_2, psY-dam_move2[app.btl_dam_moji[idx][index][1]]+tmp, num_size_tbl2[img_no,0],num_size_tbl2[img_no,0], 0);
				tmp+=add;
				add+=add;
			} else {
				draw_ptn_sub(app, ptn_top_tbl2[col]+app.btl_dam_moji[idx][index][0], psX-KEY_DIR_2, psY-dam_move2[app.btl_dam_moji[idx][index][1]], num_size_tbl2[img_no,0],num_size_tbl2[img_no,0], 0);
			}
			if(app.btl_dam_moji[idx][index][1]<14 && app.btl_dam_moji[idx][index][1]!=-1 &&  app.btl_dam_moji[idx][index][2]<=0) {
				app.btl_dam_moji[idx][index][1]++;
			}
			if(app.btl_dam_moji[idx][index][2]>0) {
				app.btl_dam_moji[idx][index][2]--;
			}
			psX -= KEY_DIR_18;
			if(keta!=0) {
				keta--;
			}
			index++;
			if(index==6) {
				break;
			}
		} while(keta != 0);
	}

	// モンスターデータkopi
	// mode 0:ｺﾋﾟｰ、1:ﾃﾞﾌｫﾙﾄ
	void monster_data_copy(GameLib app, int idx, int tag, int mode )
	{
		int len;
		// Mode 0 copies KEY_DIR_8 entries from row tag into row idx. Other modes fill row idx from
		// monster_dat_tbl_uni and ignore tag.
		if(mode==0) {
			for(len=0; len<KEY_DIR_8; len++) {
				app.monster_dat_tbl[idx][len] = app.monster_dat_tbl[tag][len];
			}
		} else {
		// defalst
			for(len=0; len<KEY_DIR_8; len++) {
				app.monster_dat_tbl[idx][len] = app.monster_dat_tbl_uni[len];
			}
		}
	}
}
