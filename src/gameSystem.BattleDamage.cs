/*
 * Battle helpers on the parallel arrays of GameLib. They order the action queue by agility, set
 * and reset per-character battle state, compute attack damage with hit, critical and follow-up
 * attack checks, retarget attacks, and queue damage-number display requests. Indexes below
 * btl_ply_max read party data such as scr_hensu[269+idx]. Higher indexes read monster_dat_tbl and
 * btl_emy_no at idx - btl_ply_max. atk_hit_chk sets attack_hit_flg and the SYS_KEY_BUTTON_ON bit
 * of other_flg, and may start renkei_set. btl_damage_get reads that bit plus btl_com_dat and
 * skillIdxSta to build a value, and dam_draw_req adjusts the signed value and stores it in the
 * first free req_dam_tbl slot.
 */
using UnityEngine;
public partial class gameSystem{
	/// <summary>
	/// Moves character idx into queue slot set_idx. The character is removed first, then entries
	/// are shifted one slot later from the last living slot down to set_idx, freeing set_idx for
	/// idx.
	/// </summary>
	private void	btl_que_chr_pos_set( GameLib app, int idx, int set_idx){

		// Only a negative HP aborts here, so a character at exactly 0 HP can still be moved.
		if(app.btl_chr_hp[idx] < 0)							return;
		int i;
		int pos = que_tbl_pos_get(app, idx);
		// A queue position at or past KEY_DIR_SC_UP means there is nothing to move.
		if(pos >= KEY_DIR_SC_UP)	return;
		btl_que_chr_del(app, idx);
		// Starts at the last slot still used by living characters: btl_chr_max minus
		// btl_chr_death, minus one.
		for(i=( app.btl_chr_max-app.btl_chr_death-1);i>=0;i--)
		{
			if( i <= set_idx){
				app.btl_act_que_tbl[i] = (short)idx;break;
			}else{
				if(i>0)	app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i-1];
			}
		}
		if(app.btl_tut_flg != 0)
		{
			// In tutorial battles every queue timer is zeroed after the move.
			for(i=0;i<KEY_DIR_SC_UP;i++)	app.btl_act_que_time_cnt[i] = 0;
		}
	}
	private void	btl_que_chr_pos_ini_init( GameLib app)
	{
		// -1 marks a slot with no pending move; btl_que_chr_pos_ini_chk skips those.
		for(int i=0;i<KEY_DIR_SC_UP;i++)	app.btl_que_chr_pos_ini[i] = -1;
	}
	private void	btl_que_chr_pos_ini_chk( GameLib app)
	{
		for(int i=0;i<KEY_DIR_SC_UP;i++)
		{
			// Pending moves are applied in ascending slot order, each placing the stored character
			// index at slot i.
			if(app.btl_que_chr_pos_ini[i] != -1)	btl_que_chr_pos_set(app, app.btl_que_chr_pos_ini[i], i);
		}
	}

	//戦闘キャラクタークリア
	private void		btl_chr_clear( GameLib app, int idx){
		// Clears per-battle state. Only the bits kept by each mask survive in flg2 and flg3, buffs
		// are zeroed, base stats return to their _keep copies, and all KEY_DIR_20 status counters
		// are reset.
		app.btl_chr_flg[idx] = 0;
		app.btl_chr_flg2[idx] &= 222299136;
		app.btl_chr_flg3[idx] &= 65536;
		app.btl_chr_stat[idx] = 0;
		app.btl_chr_add_str[idx] = 0;
		app.btl_chr_add_def[idx] = 0;
		app.btl_chr_add_agl[idx] = 0;
		app.btl_chr_add_mnd[idx] = 0;
		app.btl_chr_add_mdef[idx] = 0;
		app.btl_chr_add_str2[idx] = 0;
		app.btl_chr_add_def2[idx] = 0;
		app.btl_chr_add_agl2[idx] = 0;
		app.btl_chr_add_mnd2[idx] = 0;
		app.btl_chr_add_mdef2[idx] = 0;
		app.btl_chr_atk2[idx] = 0;
		app.btl_chr_mnd2[idx] = 0;
		app.btl_chr_mdef2[idx] = 0;
		// Two visibility fields with different scales are reset together: an integer 100 and a
		// float 1.0.
		app.btl_chr_alpha[idx] =  100;
		app.btl_chr_alpha_now[idx] = 1.0f;
		app.btl_chr_str[idx] = app.btl_chr_str_keep[idx];		//能力低下・能力アップをもとにもどす
		app.btl_chr_def[idx] = app.btl_chr_def_keep[idx];
		app.btl_chr_mnd[idx] = app.btl_chr_mnd_keep[idx];
		app.btl_chr_mdef[idx] = app.btl_chr_mdef_keep[idx];
		app.btl_chr_agl[idx] = app.btl_chr_agl_keep[idx];
		app.kp_add_fuyuu_ofs_y[idx] = 0;
		app.kp_add_mini_ofs_x[idx] = 0;
		app.btl_up_damage[idx] = 0;
		for(int i=0;i<KEY_DIR_20;i++)	stat_counter_set(app, idx,i,0,0);
	}

	//戦闘前に各キャラの技マスタが解禁済みなら1を返す

	private int	cha_skill_master_chk(GameLib app,int cha ,int skill_no)
	{
		int i;
		int flg = 0;
		// Returns 1 as soon as any of bits 1 through 97 is set in the block starting at
		// 602+cha*KEY_DIR_1, otherwise 0.
		for(i=0;i<97;i++)
		{
			if(sint_bit_get(app, app.scr_hensu, 602+cha*KEY_DIR_1, KEY_DIR_1, i+1)!=0)
			{
				flg = 1;break;
			}
		}
		return flg;
	}
	//ジョブ技の設定 idx=戦闘でのindex
	private void	jskill_chk( GameLib app, int idx){
		int i;
		// jskl_set_flg stays true only while the calls below run and is cleared on exit.
		app.jskl_set_flg = true;
		if(idx < app.btl_ply_max){
			i =app.scr_hensu[269+idx];
			// A zero from fly_down_chk gives flg2 bit 4, stat bit 16384 and a 5/5 counter in slot
			// KEY_DIR_17.
			if(fly_down_chk(app, idx) == 0)
			{
				app.btl_chr_flg2[idx] |= 4;
				app.btl_chr_stat[idx] |= 16384;
				stat_counter_set(app, idx, KEY_DIR_17, 5, 5);
			}
			if(soubi_kouka_chk(app, idx, 84) != 0)
			{
				// The second argument is 3 or 5: srnd % 2 gives 0 or 1, times 2, plus 3.
				dcount_dat_set(app, idx, 3+(srnd(app) % 2)*2, 0);
			}
			
			if(app.scr_flg[142] != 0)
			{
				// Maps scr_hensu[KEY_DIR_4]*3 + scr_hensu[KEY_DIR_5] to a count. For example 2*3+0
				// = 6 gives 9, 7 gives 7 and 8 gives 5; other sums set nothing.
				if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 6)	dcount_dat_set(app, idx, 9, 0);
				else if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 7)	dcount_dat_set(app, idx, 7, 0);
				else if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 8)	dcount_dat_set(app, idx, 5, 0);
			}
		}else
		{
			//敵側の技設定
			if((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7]&16) != 0) app.btl_chr_flg2[idx]|=262144;
			// The same flag and stat bits as the party branch, but the counter is 99/99 instead of
			// 5/5.
			if((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7]&4096) != 0)
			{
				app.btl_chr_flg2[idx] |= 4;
				app.btl_chr_stat[idx] |= 16384;
				stat_counter_set(app, idx, KEY_DIR_17, 99, 99);
			}
			if((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7]&32) != 0)
			{
				app.btl_chr_flg[idx] |= 8192;
				stat_counter_set(app, idx, 7 ,5, 5);
			}
			
			if(app.scr_flg[142] != 0){
				if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 6)	dcount_dat_set(app, idx, 9, 0);
				else if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 7)	dcount_dat_set(app, idx, 7, 0);
				else if(((app.scr_hensu[KEY_DIR_4]*3)+ app.scr_hensu[KEY_DIR_5]) == 8)	dcount_dat_set(app, idx, 5, 0);
			}
			
			// Enemy numbers 326 to 329 all get count 9. 326 and 327 also get kyoutuu_stat_set, and
			// in flg3 326 and 328 get SYS_KEY_BUTTON_ON while 327 and 329 get 32768.
			if(app.btl_emy_no[idx-app.btl_ply_max] >= 326 && app.btl_emy_no[idx-app.btl_ply_max] <= 329){
				dcount_dat_set(app, idx, 9, 0);
				if(app.btl_emy_no[idx-app.btl_ply_max] == 326 || app.btl_emy_no[idx-app.btl_ply_max] == 327)	kyoutuu_stat_set(app, idx, 9, 0, 200, KEY_ALL_WORK_IDX, 0);
				if(app.btl_emy_no[idx-app.btl_ply_max] == 326 || app.btl_emy_no[idx-app.btl_ply_max] == 328)	app.btl_chr_flg3[idx] |= SYS_KEY_BUTTON_ON;
				else app.btl_chr_flg3[idx] |= 32768;
			}
		}
		app.jskl_set_flg = false;
	}
	//.................................................................
	//戦闘計算
	//.................................................................
	private int btl_damage_get( GameLib app, int use_idx, int target_idx, int mode)
	{
		// Totals used by the formulas: target defence, user mind, target magic defence and, below,
		// user attack, each base plus its "2" bonus.
		int tdf = app.btl_chr_def[target_idx]+app.btl_chr_def2[target_idx];
		int tmd = app.btl_chr_mnd[use_idx]+app.btl_chr_mnd2[use_idx];
		int tmf = app.btl_chr_mdef[target_idx] + app.btl_chr_mdef2[target_idx];
		int d = 0;
		int damage;
		int r;
		int i;
		int atk = app.btl_chr_str[use_idx]+app.btl_chr_atk2[use_idx];
		
		// For commands 9 and 2 with skillIdxSta at 97 or above, the caller's mode is replaced. It
		// becomes 1 for command 2, or when skill column 9 is 118 or column 12 is -9, and 0
		// otherwise.
		if(app.btl_com_dat == 9 || app.btl_com_dat == 2){
			if(app.skillIdxSta >= 97){
				mode = 0;
				if(skill_data_tbl[app.skillIdxSta][9]==118 || skill_data_tbl[app.skillIdxSta][12]==-9 || app.btl_com_dat==2)
				{
					mode = 1;
				}
			}
		}

		if( mode == 0){
			// In mode 0, a target defence of -1 or lower takes the early-return path. The return
			// is an equipment effect 48 value, a fixed column-7 value for skill type 79, or 1 or 0
			// from a 70% miss roll. Only when the other_flg bit or a critical flag is set does it
			// continue, with defence forced to 100.
			if(app.btl_chr_def[target_idx] <= -1)
			{
				if(app.btl_com_dat == 1)
				{
					if((d = soubi_kouka_chk(app, use_idx, 48)) != 0)	return d;
				}
				if(skill_data_tbl[app.skillIdxSta][8] == 79)
				{
					d = skill_data_tbl[app.skillIdxSta][7];
					return d;
				}
				if((app.other_flg&SYS_KEY_BUTTON_ON)==0 && !app.renkei_atk_clr_flg[use_idx] && !app.nor_atk_cri_flg[target_idx])
				{
					r = 1;
					if( srnd( app ) % 100 < 70 ){
						app.attack_hit_flg = false;
						r = 0;
					}
					// Equipment effect 67 on command 1 returns 1 even after a failed roll, but
					// attack_hit_flg stays false.
					if(app.btl_com_dat == 1 && soubi_kouka_chk(app, use_idx, 67) != 0)	r = 1;
					return r;
				}
				tdf = 100;
			}
		}else if( app.btl_chr_def[target_idx] == -1){
				r = 1;
				if( srnd( app ) % 100 < 70 ){
					app.attack_hit_flg = false;
					r = 0;
				}
				return r;
		}
		// Skill type 38 returns column 11 as a percentage of the target's btl_chr_hp_write. For
		// example 500 HP at 25 gives 125, halved to 62 for an index below btl_ply_max with flg bit
		// 1.
		if(skill_data_tbl[app.skillIdxSta][8] == 38)
		{
			if(app.btl_esc_flg || target_idx < app.btl_ply_max)
			{
				r = skill_data_tbl[app.skillIdxSta][11];		//%を確保
				damage=app.btl_chr_hp_write[target_idx];
				r =damage*r/100;
				r =damage_counter_stop(app, r, 0);
				if((app.btl_chr_flg[target_idx]&1) != 0 && target_idx < app.btl_ply_max)	r /= 2;
				return r;
			}
		}
		// Type 51 returns the user's own btl_chr_hp_write; type 44 returns a fixed 9999 or 99999
		// depending on column 11.
		if(skill_data_tbl[app.skillIdxSta][8] == 51){
			return app.btl_chr_hp_write[use_idx];
		}else if(skill_data_tbl[app.skillIdxSta][8] == 44){
			app.dam_limit_flg = true;
			if(skill_data_tbl[app.skillIdxSta][11] == 0)	return 9999;
			else return 99999;
		}
		// Type 70 succeeds with a column-11 percent chance and returns the target's
		// btl_chr_hp_write minus one, logging a message in the current language.
		if(skill_data_tbl[app.skillIdxSta][8] == 70 && srnd(app) % 100 < skill_data_tbl[app.skillIdxSta][11]){
			if(app.btl_esc_flg || target_idx < app.btl_ply_max)
			{
				app.dam_limit_flg = true;
				app.hinshi_hit_flg = true;
				r = app.btl_chr_hp_write[target_idx]-1;
				if(japan){
					btl_msg_log_set(app, "急所に当たった！！", string.Empty, 30);
				}else{
					btl_msg_log_set(app, "Critical!", string.Empty, 30);
				}
				return r;
			}
		}
		// Formula: mode 0 uses atk*atk/tdf, other modes mnd*mnd/mdef, both passed through
		// add_para_hosei_dam_get.
		app.dam_limit_flg = true;
		if(mode != 0){
			d = tmd*tmd/tmf;
			d = add_para_hosei_dam_get(app, use_idx, target_idx, d, mode);
		}else{
			d = atk*atk/tdf;
			d = add_para_hosei_dam_get(app, use_idx, target_idx, d, mode);
			// Row values 1 and 2 cut damage by a quarter and a third, for the user and then the
			// target. For example 200 with user row 1 and target row 2 gives 150 and then 100, and
			// a target below btl_ply_max then quarters it to 25.
			if(use_idx < app.btl_ply_max){
				i = app.scr_hensu[269+use_idx];
				if(app.btl_chr_pos[use_idx] == 1){
					d = d-(d/4);
				}else if(app.btl_chr_pos[use_idx] == 2){
					d = d-(d/3);
				}
				if(app.btl_chr_pos[target_idx] == 2){
					d = d-(d/3);
				}else if(app.btl_chr_pos[target_idx] == 1){
					d = d-(d/4);
				}
				if(target_idx < app.btl_ply_max){
					d = d/4;
				}
			}else{
				if(app.btl_chr_pos[use_idx] == 2){
					d = d-(d/3);
				}else if(app.btl_chr_pos[use_idx] == 1){
					d = d-(d/4);
				}
				if(app.btl_chr_pos[target_idx] == 2){
					d = d-(d/3);
				}else if(app.btl_chr_pos[target_idx] == 1){
					d = d-(d/4);
				}
			}
		}
		// The element bonus applies only to commands 9 and 2 or non-zero modes.
		if(app.btl_com_dat == 9 || app.btl_com_dat == 2 || mode != 0)
		{
			d = zoku_hosei_chk(app, use_idx, target_idx, d);
		}
		// The other_flg bit set by atk_hit_chk, or a follow-up or critical flag, adds 50% and
		// requests a damage effect. Both branches then add spread in -d/10..d/10; for d = 100 that
		// is srnd % 21 - 10.
		if((app.other_flg & SYS_KEY_BUTTON_ON)!=0 || app.renkei_atk_clr_flg[use_idx] || app.nor_atk_cri_flg[target_idx])
		{
			d += d/2;
			r = ( srnd( app ) % ((d/10*2)+1) ) - (d/10);
			d += r;
			dam_draw_req(app, target_idx, 0, 3, 4, 0);
		}else
		{
			r = ( srnd( app ) % ((d/10*2)+1) ) - (d/10);
			d += r;
		}
		if((app.btl_chr_flg[target_idx]&1) != 0 && target_idx < app.btl_ply_max)	d >>= 1;
		// damage_counter_stop runs last, after the halving for flagged targets below btl_ply_max.
		d = damage_counter_stop(app, d, 0);
		return d;
	}

	private int zoku_hosei_chk(GameLib app, int use_idx, int target_idx, int damage)
	{
		int i;
		// Row 0 pairs skill element bit 1 with monster element 2; row 1 pairs bit 2 with element
		// 1.
		int[,] zoku_up = {{1,2,1,2},{2,1,2,1}};
		if(skill_data_tbl[app.skillIdxSta][1] != 0)
		{
			if(target_idx >= app.btl_ply_max && app.btl_mst_zoku[target_idx - app.btl_ply_max] != 0)
			{
				for(i=0;i<2;i++)
				{
					if((skill_data_tbl[app.skillIdxSta][1]&(zoku_up[i,0])) != 0 && app.btl_mst_zoku[target_idx - app.btl_ply_max] == zoku_up[i,1])
					{
						// Each matching row adds a quarter, so 100 becomes 125; only targets at or
						// above btl_ply_max are checked.
						damage += damage>>2;
					}//受け側
				}
			}
		}
		return damage;
	}
	//.................................................................
	//攻撃後の連携チェックと連携攻撃の設定
	//.................................................................
	private int	renkei_set( GameLib app, int tag)
	{
		int i;
		int renkei_nin =0;
		int wait;
		// other_flg and atk_btl_wait are saved because each joiner's atk_hit_chk overwrites the
		// other_flg bit; both are restored before returning.
		short stk = app.other_flg;
		sbyte swait = app.atk_btl_wait;
		// Every joiner's animations start 6 frames after the previous one's, so joiners are
		// staggered in party order.
		wait = 6;//1キャラを攻撃するのにかかる時間
		app.atk_btl_wait = 5;
		for(i=0;i<app.btl_ply_max;i++){
			// A party member joins only if it is not the current actor or the target, is alive,
			// passes the status and flag masks, has equipment effect 79 and btl_chr_vector 0, and
			// wins a 50% roll.
			if( i == app.btl_act_que_tbl[0])					continue;
			if( app.btl_chr_hp[i] <= 0)							continue;//死んでいるキャラ
			if((app.btl_chr_stat[i] & 36096) != 0)	continue;
			if(soubi_kouka_chk(app, i, 79) == 0)				continue;
			if((app.btl_chr_flg2[i] & 1107820544) != 0)			continue;
			if(tag == i)															continue;
			if(app.btl_chr_vector[i] != 0)											continue;
			if((app.btl_chr_flg[i] & 17432580) != 0)						continue;
			if(srnd(app) % 100 >= 50)								continue;
			app.btl_chr_flg2[i] |= 524288;
			app.other_flg &= ~SYS_KEY_BUTTON_ON;
			// Mode 2 keeps atk_hit_chk from calling renkei_set again, since only mode 0 starts
			// follow-ups.
			atk_hit_chk(app, i, tag, 2);
			app.renkei_atk_hit_flg[i] = app.attack_hit_flg;
			app.renkei_atk_clr_flg[i] = false;
			if((app.other_flg&SYS_KEY_BUTTON_ON)!=0)	app.renkei_atk_clr_flg[i] = true;
			app.renkei_atk_chr_idx[i] = (sbyte)tag;
			if(app.attack_hit_flg)
			{
				if(!app.btl_auto_flg_chg_chk_flg)
				{
					if(app.sys_save[22] == 1)
					{
						if(app.btl_auto_flg==false)
						{
							Vector3 target_pos = GSYS.cobj_data_obj[13+tag-app.btl_ply_max].transform.position;
							Vector3 attacker_pos = GSYS.cobj_data_obj[app.scr_hensu[269+i]].transform.position;
							target_pos.z += 1.5f;
							// The joiner stops short of the target by 1.0 plus the width scaled by
							// 105/100 and divided by 200. For example width 200 gives 210/200 =
							// 1.05, an offset of 2.05. It returns at wait+30.
							target_pos.x -= 1.0f+((app.btl_chr_width[tag]*105/100)/200f);
							btl_chr_trans_req_set(app, i ,target_pos, 10.0f, app.atk_btl_wait ,0+wait);
							btl_chr_trans_req_set(app, i ,attacker_pos, 10.0f, app.atk_btl_wait ,30+wait);
							app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, i, tag+1, wait);
						}
					}
				}
			}
			btl_animation_req2(app, app.scr_hensu[269+i], 11,0.0f,0,wait);					//攻撃アニメーション
			btl_animation_req2(app, app.scr_hensu[269+i],12,0.0f,0,wait+3);
			btl_animation_req2(app, app.scr_hensu[269+i],0,0.0f,0,wait+10);
			renkei_nin++;
			wait += 6;
		}
		// Restored before the actor's critical flag is copied at the check below, so that flag
		// reflects the actor's own roll, not the last joiner's.
		app.other_flg = stk;
		app.attack_hit_flg = true;
		if(renkei_nin != 0)
		{
			// Only when someone joined is the actor marked the same way as the joiners and given
			// its own attack effect.
			app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~2;
			app.btl_chr_flg2[app.btl_act_que_tbl[0]] |= 524288;
			app.renkei_atk_clr_flg[app.btl_act_que_tbl[0] ] = false;
			if((app.other_flg&SYS_KEY_BUTTON_ON)!=0)	app.renkei_atk_clr_flg[app.btl_act_que_tbl[0] ] = true;
			if(!app.btl_auto_flg_chg_chk_flg)
			{
				if(app.sys_save[22] == 1 && !app.btl_auto_flg)
				{
					app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, app.btl_act_que_tbl[0], tag+1, 0);
				}
			}
			app.other_flg &= ~SYS_KEY_BUTTON_ON;
		}
		app.atk_btl_wait = swait;
		return renkei_nin;
	}
	//クリティカル発生するかのチェック
	private void	skl_critical_chk( GameLib app, int idx, int tag)
	{
		int cri_hosei;
		// Base critical chance is 3%, plus weapon parameter 24 for party attackers unless it is
		// -1. Leader effect 6 with command 9 or 7 with command 2 drops it to 0.
		cri_hosei = 3;
		app.atk_critical_flg = false;
		//対象が敵の場合のみクリティカル攻撃
		if(tag >= app.btl_ply_max && app.btl_chr_def[tag] > -1)
		{
			if(idx < app.btl_ply_max)
			{
				//クリティカルに補正をかけるか確認
				int cri_hosei_wep = get_wep_param_chk(app, app.scr_hensu[1694+app.scr_hensu[269+idx]], 24);
				if(cri_hosei_wep != -1)	cri_hosei += cri_hosei_wep;
			}
			//リーダー効果
			if(tag >= app.btl_ply_max)
			{
				if(app.leader_kouka == 6 && app.btl_com_dat == 9)	cri_hosei = 0;
				else if(app.leader_kouka == 7 && app.btl_com_dat == 2)	cri_hosei = 0;
			}
			if(srnd(app) % 100 < cri_hosei)		app.atk_critical_flg = true;
		}
	}
	//命中するかの判定
	private void	atk_hit_chk( GameLib app, int idx, int target, int mode)
	{
		// evd is the percent chance to miss. Otherwise atk_hit is the percent chance to set the
		// other_flg bit that btl_damage_get treats as +50% damage.
		int atk_hit = 3;
		int evd = 2;
		if( (app.btl_chr_flg2[idx] & 536870912) != 0){
			atk_hit = 100;
		}
		if(idx < app.btl_ply_max)
		{
			int atk_hosei = get_wep_param_chk(app, app.scr_hensu[1694+app.scr_hensu[269+idx]], 24);
			if(atk_hosei != -1)	atk_hit += atk_hosei;
		}
		if(app.leader_kouka == 10 && target >= app.btl_ply_max)
		{
			evd += 50;
		}else if(app.leader_kouka == 11 && idx >= app.btl_ply_max)
		{
			atk_hit += 50;
		}
		if( (app.btl_chr_flg2[target] & 134217728) != 0){
			atk_hit += soubi_kouka_chk(app, idx, 86);
		}
		// Leader effect 6 stops attackers at or above btl_ply_max from setting the bonus bit;
		// effect 67 removes the miss chance.
		if(app.leader_kouka == 6 && idx >= app.btl_ply_max)	atk_hit = 0;
		if(soubi_kouka_chk(app, idx, 67) != 0){
			evd = 0;
		}
		app.other_flg &= ~SYS_KEY_BUTTON_ON;
		app.nor_atk_hit_flg[target] = false;
		app.nor_atk_cri_flg[target] = false;
		app.attack_hit_flg = true;
		// Tutorial battles return here: always a hit, with the bonus bit cleared.
		if(app.btl_tut_flg != 0)	return;
		if(srnd(app) % 100 < evd){
			app.attack_hit_flg = false;
		}else{
			if(srnd(app) % 100 < atk_hit)	app.other_flg |= SYS_KEY_BUTTON_ON;
		}
		// Target status bits 3328 force a hit even after a miss roll.
		if((app.btl_chr_stat[target] & 3328) != 0)	app.attack_hit_flg = true;
		// Follow-up attacks are tried only for party attackers in mode 0 that hit a target at or
		// above btl_ply_max, with other_flg bit 8 clear.
		if(idx < app.btl_ply_max && (app.other_flg&8) == 0 && mode == 0 && app.attack_hit_flg)
		{
			if(target >= app.btl_ply_max && renkei_set(app, target) != 0){
				item_kouka_msg_set(app, app.kouka_hatudou_soubi, 0);
			}
		}
		// renkei_set restores other_flg, so this sees this attacker's own roll. The gauge changes
		// by +1 for a party attacker and -2 otherwise.
		if((app.other_flg&SYS_KEY_BUTTON_ON)!=0)
		{
			if(idx < app.btl_ply_max)	tr_gauge_add(app, 1, idx);
			else tr_gauge_add(app, -2, idx);
		}
	}
	//攻撃対象をランダムに切り替えるスキルのターゲットを設定する
	private short	target_reset( GameLib app, int idx, int mode)
	{
		int st_bou = 0;
		int ed_bou = 0;
		int i;
		int bou_change = 4;
		int max_change = bou_change+9;
		// A new target is searched only if idx is dead or has flag 16777216; otherwise idx is
		// returned unchanged. The search stays on idx's side of btl_ply_max.
		if(app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx]&16777216)!=0)
		{
			st_bou = app.btl_ply_max;
			ed_bou = app.btl_chr_max;
			if(idx < app.btl_ply_max)
			{
				st_bou = 0;
				ed_bou = app.btl_ply_max;
			}
			int ori_st = st_bou;
			// Mode 3 takes the first living candidate whose row is neither 1 nor 2. If none is
			// found, it falls through to the random pick below.
			if(mode == 3){	//前衛しか狙わない
				for(;st_bou<ed_bou;st_bou++){
					// This checks the flag on st_bou, the candidate.
					if(app.btl_chr_hp[st_bou]>0 && (app.btl_chr_flg[st_bou] & 16777216)==0)	//前衛が生きている
					{
						if(app.btl_chr_pos[st_bou] != 2 && app.btl_chr_pos[st_bou] != 1)	break;
					}
				}
				if(st_bou != ed_bou)	return (short)st_bou;
				st_bou = ori_st;
			}
			// On the enemy side, areas 4 through 12 are scanned for the lowest one holding a
			// living enemy. On the party side candidates are checked in index order. If nothing is
			// found, 0 is returned.
			if(mode == 0)	//エリアごとに攻撃
			{
				idx = 0;
				for(;st_bou<ed_bou;st_bou++)
				{
					i = st_bou;
					if(ori_st == app.btl_ply_max){
						while(true)
						{
							for(i=ori_st;i<ed_bou;i++)
							{
								if(bou_change == app.btl_chr_area[i]){
									if(app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i]&16777216)==0)	break;
								}
							}
							if(i != ed_bou)	break;
							bou_change++;
							if(bou_change>=max_change)
							{
								if(ori_st == app.btl_ply_max)	bou_change = 4;
								else bou_change = 0;
								i = ori_st;
								break;
							}
						}
					}
					if(app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i]&16777216)==0)
					{
						idx = i;
						break;
					}
				}
			}else{
				// Each pass takes each living candidate in order with 50% chance, and passes
				// repeat until one is picked, favouring lower indexes. With two living candidates
				// the first wins 2/3 of the time. With none, ori_st is returned.
				while(true)
				{
					idx = -1;
					st_bou = ori_st;
					i = 0;
					for(;st_bou<ed_bou;st_bou++){
						if(app.btl_chr_hp[st_bou] > 0 && (app.btl_chr_flg[st_bou]&16777216)==0)
						{
							i++;		//生きているカウント
							if(srnd( app ) % 100 < 50)
							{
								idx = st_bou;
								break;
							}
						}
					}
					if(idx != -1)		break;
					if(i == 0)
					{
						idx = ori_st;
						break;
					}	//誰もいない
				}
			}
		}
		return (short)idx;
	}
	//--------------------------------------------------------
	//行動するために行動順のINDEXテーブルを作成
	//--------------------------------------------------------
	private void	btl_que_tbl_set( GameLib app, int mode)
	{
		int i;
		// Each branch writes the first index of a run before que_tbl_fset, because the sort starts
		// at its second element and compares against entries already stored.
		app.moji_time = 6;
		if( mode == 1)
		{
			app.btl_moji_flg |= 4;
			app.btl_act_que_tbl[0] = 0;
			// Mode 1: the btl_ply_max side is sorted first and the other side after it. Enemies
			// other than number 29 are turned around unless scr_hensu[317] is 176 or 182.
			que_tbl_fset(app, 0,  0, app.btl_ply_max);
			app.btl_act_que_tbl[app.btl_ply_max] = (short)(app.btl_ply_max);
			que_tbl_fset(app, app.btl_ply_max, app.btl_ply_max, app.btl_emy_max);
			act_time_ini( app, 2);
			if(app.scr_hensu[317] != 176 && app.scr_hensu[317] != 182)
			{
				for(i=app.btl_ply_max;i<app.btl_chr_max;i++)
				{
					if(app.btl_emy_no[i-app.btl_ply_max] != 29)
					{
						app.btl_chr_vector[i] = 1;
						M_postScale(13+i-app.btl_ply_max, app.btl_chr_scale[i, 0]*-1, app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2]);
					}
				}
			}
		}else if( mode == 2)
		{
			app.btl_moji_flg |= 8;
			// Mode 2: the enemy run comes first. Each party member is turned around, with row 0
			// switched to 1 and any other row to 0, and is repositioned at -0.5 per row.
			app.btl_act_que_tbl[0] = app.btl_ply_max;
			que_tbl_fset(app, 0, app.btl_ply_max, app.btl_emy_max);
			app.btl_act_que_tbl[app.btl_emy_max] = 0;
			que_tbl_fset(app, app.btl_emy_max, 0, app.btl_ply_max);
			for(i=0;i<app.btl_ply_max;i++)
			{
				app.btl_chr_vector[i] = 1;
				if(app.btl_chr_pos[i] == 0)	app.btl_chr_pos[i] = 1;
				else app.btl_chr_pos[i] = 0;
				btl_chr_pos_reset(app, i, 0, (float)app.btl_chr_pos[i]*-0.5f, 1.5f, 1.5f, 1.5f);
				M_postScale(app.scr_hensu[269+i], app.btl_chr_scale[i, 0]*-1, app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2]);
			}
			act_time_ini( app, 3);
		}else{
			app.btlaniTime = 0;
			app.moji_time = 0;
			// Otherwise every character is sorted into a single run by agility.
			app.btl_act_que_tbl[0] = 0;
			que_tbl_fset(app, 0, 0, app.btl_chr_max);
			act_time_ini( app, 0);
			act_time_ini( app, 1);
		}
	}
	//-------------------------
	//行動順にキャラクターのINDEXをセットする
	//
	//str_idx	テーブルへの格納開始位置
	//min_idx	キャラクターのINDEX開始位置
	//max		処理する数
	//-------------------------
	private void	que_tbl_fset(GameLib app, int str_idx, int min_idx, int max)
	{
		int i;
		int j;
		// Insertion sort into descending agility. The left side of the assignment simplifies to
		// j+1, shifting slower entries one slot later. Equal agility stops the shift, so lower
		// indexes stay ahead of later ones.
		for(i=1;i<max;i++)
		{
			for(j=(i-1);j >= 0;j--)
			{
				if(app.btl_chr_agl[app.btl_act_que_tbl[j+str_idx]] < app.btl_chr_agl[i+min_idx])
				{
					app.btl_act_que_tbl[(i-(i-(j+1)))+str_idx] = app.btl_act_que_tbl[j+str_idx];
				}else
				{
					break;
				}
			}
			app.btl_act_que_tbl[(j+1)+str_idx] = (short)(i+min_idx);
		}
	}
	//------------------------
	//ダメージ表示をするための情報を貯めておく。
	//------------------------
	private int dam_draw_req(GameLib app, int idx, int damage, int flg, int time, int wait)
	{
		int loop, i;
		int ofs = app.btl_act_que_tbl[0];
		// ofs records the source: the current actor, or Attack_Target when other_flg bit 8 is set.
		if( (app.other_flg&8) != 0)	ofs = app.Attack_Target;
		// A negative value goes through the damage cap and the shields below, which can replace it
		// with -1 or 0 or redirect it through dam_draw_req_sub.
		if(damage < 0)
		{
			if(flg != 26 && flg != 8)
			{
				damage = damage_counter_stop(app, damage*-1, 0)*-1;
				if(damage < 0)
				{
					if((app.btl_chr_flg[idx]&1) != 0 && idx >= app.btl_ply_max)	damage = -1;
					if(app.btl_com_dat == 1 || app.btl_com_dat == 9)
					{
						if((app.btl_chr_flg2[idx]&65536) != 0 && flg != 24 && flg != 7)
						{
							dam_draw_req_sub(app, ofs, damage, wait, 24);
							damage = 0;
						}else if(app.leader_kouka == 6 && idx >= app.btl_ply_max)
						{
							damage = 0;
						}else if((app.btl_chr_flg2[idx] & 128) != 0)
						{
							damage = -1;
						}
					}else if(app.btl_com_dat == 2)
					{
						if(app.leader_kouka == 7 && idx >= app.btl_ply_max)	damage = 0;
						else if((app.btl_chr_flg2[idx] & 32768) != 0)			damage = -1;
						else if((app.btl_chr_flg2[idx] & 16384) != 0 && 
								flg != 24 && flg != 7 &&
								!app.bcombo_ply_flg)
						{
							dam_draw_req_sub(app, ofs, damage, wait, 24);
							damage = 0;
						}
					}
					if((app.btl_chr_flg[idx] & 1077936128) != 0)	damage = 0;
				}
				// Flg2 bit 1048576 flips the sign and sets flg to 0. Otherwise, a party member
				// whose scr_hensu[269+idx] is 2 queues an extra positive entry of 1/20 of the
				// magnitude: -200 gives 10, flg 7, six frames later.
				if(flg != 25 && flg != 27 && flg != 28 && flg != 29 && flg != 20 && flg != 1)
				{
					if((app.btl_chr_flg2[idx] & 1048576) != 0)
					{
						if(flg == 2)	app.nor_atk_heel_flg = true;
						damage *= -1;
						flg = 0;
					}else if(idx < app.btl_ply_max && app.scr_hensu[269+idx] == 2)
					{
						i = damage*-1/20;
						if(i > 0)	dam_draw_req(app, idx, i, 7, time, wait+6);
					}
				}
			}
		}else if( damage > 0)
		{
			damage = damage_counter_stop(app, damage, 1);
			if(flg != 8 && flg != 25 && flg != 27 && flg != 28 && flg != 29 && flg != 20 && flg != 1){
				if((app.btl_chr_flg2[idx] & 1048576) != 0)
				{
					damage *= -1;
				}else if(idx >= app.btl_ply_max && (app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7]&8192) != 0)
				{
					// A monster with bit 8192 gets ten times the value, capped, as a negative.
					damage = damage_counter_stop(app, damage*10, 0)*-1;
				}
			}
		}
		// The first slot whose [0] is -1 is used. If all 4000 slots are in use the request is not
		// stored, but the adjusted value is still returned.
		for(loop = 0; loop < 4000;loop++){
			if(app.req_dam_tbl[loop][0] == -1){
				app.req_dam_tbl[loop][0] = (short)idx;
				app.req_dam_tbl_num[loop] = damage;
				app.req_dam_tbl[loop][2] = (short)flg;
				app.req_dam_tbl[loop][3] = (short)time;
				app.req_dam_tbl[loop][6] = app.req_dam_tbl[loop][3];
				app.req_dam_tbl[loop][4] = (short)(wait+app.btl_req_wait_time[idx]);
				app.req_dam_tbl[loop][5] = app.dam_draw_position;
				app.req_dam_tbl[loop][1] = (short)ofs;
				app.req_dam_tbl[loop][7] = 0;
				// In auto mode a non-negative delay becomes 0, a negative one becomes half its
				// magnitude (-10 gives 5), and display time drops by 2.
				if(app.btl_auto_flg)		//自動送りのときは短めに表示
				{
					if(app.req_dam_tbl[loop][4] >= 0)	app.req_dam_tbl[loop][4] = 0;
					else app.req_dam_tbl[loop][4] =(short)(app.req_dam_tbl[loop][4]*-1/2);
					app.req_dam_tbl[loop][3] -= 2;
					app.req_dam_tbl[loop][6] = app.req_dam_tbl[loop][3];
				}else{
					if(app.req_dam_tbl[loop][4] < 0)	app.req_dam_tbl[loop][4] =(short)(app.req_dam_tbl[loop][4]*-1);
					// The digit split result lengthens the display by i-2 frames when it is 4 or
					// more; for example 5 adds 3.
					i = damage_bunkai_set(app, loop, damage);
					if(i >= 4)
					{
						app.req_dam_tbl[loop][3] +=  (short)(i-2);
						app.req_dam_tbl[loop][6] = app.req_dam_tbl[loop][3];
					}
				}
				// dam_req_idx_max tracks one past the highest slot ever used.
				if(app.dam_req_idx_max < loop+1)	app.dam_req_idx_max = (short)(loop+1);
				break;
			}
		}
		return damage;
	}
}
