/*
 * Works out character stats and draws screen primitives, with all character state kept in the
 * shared short array app.scr_hensu. On level-up, lvup_dat_set rebuilds six base stats from
 * lv_base_data_get and passes each through stat_add_set, which calls all_stat_add to turn
 * equipment and skill percentages into a bonus part. Each stat is the sum of a base, an equipment
 * and a bonus slot, kept at or below 99999 for stat 0 and 9999 for the rest. When a maximum drops,
 * slots 394 and 410 are lowered to match. Stat 0 goes through sint_get2/sint_set2 with a paired
 * second slot, since 99999 does not fit in a short. Map helpers pick treasure and rock counts and
 * compare party level with area level, and drawing helpers pick a blend flag from
 * shared_data.alpha_mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public			partial			class			gameSystem {

/// <summary>
/// Draws map cell idx from the cell sheet with the _id writer and returns at once for indices 256
/// and up; it is otherwise the same as drawImageNum.
/// </summary>
private			void			id_drawImageNum(GameLib app, int idx, int x, int y)
{
	if(idx>=256) {
		return ;
	}
	// Precedence gives (idx % map_cel_line_x) * map_cel_size. With 16 cells per row of size 16,
	// idx 35 gives cx 48 and cy 32.
	int cx = idx%app.map_cel_line_x*app.map_cel_size;
	int cy = idx/app.map_cel_line_x*app.map_cel_size;
	drawAtPointMapBuff_Write_id(shared_data.map_write_texture, x, y, cx, cy, app.map_cel_size, app.map_cel_size, 1);
}

/// <summary>
/// Scales the level row of stat_tbl by the percent in lvup_par_tbl for the character's growth rank,
/// truncates by integer division, then adds the per-character correction. Levels 99 and above reuse
/// row 98 and add a linear step per level: 50 for stat 0, 7 for stat 1, 2 otherwise. Level 101 for
/// stat 0 adds (101+1-99)*50 = 150.
/// </summary>
private			int				lv_base_data_get(GameLib app, int get_stat, int idx, int lv)
{
	int stat;
	if(lv<99) {
		stat = ((stat_tbl[lv][get_stat]*lvup_par_tbl[chr_up_rank[idx][get_stat]])/100)	+ chr_stat_hosei[idx][get_stat];
	} else {
		stat = ((stat_tbl[98][get_stat]*lvup_par_tbl[chr_up_rank[idx][get_stat]])/100 )	+ chr_stat_hosei[idx][get_stat];
		if(get_stat==0){
			stat+=((lv+1-99)*50);
		}
		else if(get_stat==1){
			stat+=((lv+1-99)*7);
		} else {
			stat+=((lv+1-99)*2);
		}
	}
	return stat;
}

/// <summary>
/// Rebuilds all six base stats for the level in slot 738+idx, refills slots 394 and 410, then sets
/// the experience needed for the next level.
/// </summary>
private			void			lvup_dat_set(GameLib app, int idx, int exp_flg)
{
//体力(HP-Power)
	sint_set2(app , app.scr_hensu , 402+idx , 1123+idx , lv_base_data_get(app , 0 , idx , app.scr_hensu[738+idx]));
	// Mode 1 with num 0 adds nothing to the equipment part, but it still applies the caps and runs
	// all_stat_add, so the bonus is recomputed after each stat, six times in all.
	stat_add_set(app , idx , 0 , 0 , 1);
//技術(TEchnic-Power)
	app.scr_hensu[418+idx] = (short)lv_base_data_get(app , 1 , idx , app.scr_hensu[738+idx]);
	stat_add_set(app , idx , 1 , 0 , 1);
//素早さ(Arm-Speed)
	app.scr_hensu[474+idx] = (short)lv_base_data_get(app , 2 , idx , app.scr_hensu[738+idx]);
	stat_add_set(app , idx , 2 , 0 , 1);
//運気(LucK-Power)
	app.scr_hensu[490+idx] = (short)lv_base_data_get(app , 3 , idx , app.scr_hensu[738+idx]);
	stat_add_set(app , idx , 3 , 0 , 1);
//防御(Attack-Shield)
	app.scr_hensu[498+idx] = (short)lv_base_data_get(app , 4 , idx , app.scr_hensu[738+idx]);
	stat_add_set(app , idx , 4 , 0 , 1);
//精神力(Psycho-force)
	app.scr_hensu[506+idx] = (short)lv_base_data_get(app , 5 , idx , app.scr_hensu[738+idx]);
	stat_add_set(app , idx , 5 , 0 , 1);

	// Refills the 394 pair with chr_para_get parameter 8, the value all_stat_add caps at 99999 and
	// uses as the limit for this pair.
	sint_set2(app , app.scr_hensu , 394+idx , 1115+idx , chr_para_get(app , idx , 8));		//HP-MAX
	//HP-MAX演算
	app.scr_hensu[410+idx] = (short)(app.scr_hensu[418+idx] + app.scr_hensu[554+idx] + app.scr_hensu[730+idx]);

	// Below level 98 the amount comes from ply_next_lv by level. From 98 to 997 it comes from
	// ply_next_lv2 in buckets of 100 levels from 99, clamped to the table; level 250 gives bucket
	// 1. From 998 on it is zero. exp_flg 0 adds to the stored amount, 2 overwrites it, and any
	// other value leaves it as it is.
	if(app.scr_hensu[738+idx]<98) {
		if(exp_flg==0) {
			sint_add(app , app.scr_hensu , 746+idx*2 , ply_next_lv[app.scr_hensu[738+idx]]);
		} else if(exp_flg==2) {
			sint_set(app , app.scr_hensu , 746+idx*2 , ply_next_lv[app.scr_hensu[738+idx]]);
		}
	} else if(app.scr_hensu[738+idx]<998) {
		int a = (app.scr_hensu[738+idx]- 99) / 100;
		if(a < 0 ) {
			a = 0;
		} else if(a >= ply_next_lv2.Length) {
			a = ply_next_lv2.Length-1;
		}
		if(exp_flg==0) {
			sint_add(app , app.scr_hensu , 746+idx*2 , ply_next_lv2[a]);
		} else if(exp_flg==2) {
			sint_set(app , app.scr_hensu , 746+idx*2 , ply_next_lv2[a]);
		}
	} else {
		sint_set(app , app.scr_hensu , 746+idx*2 , 0);
	}
	// Runs after every level-up, whatever exp_flg is.
	chr_bskill_gauge_add(app , idx , 900);
}

//キャラのステ加算セット(sint_setになる｟枠使わなくて済むように(その代わりﾘﾂｲｺｽﾄになっちゃうｼ
private			void			all_stat_add(GameLib app, int chr, int hp_mode)
{
	// Sums up to eight percent modifiers from the four equipment slots, the weapon attribute and
	// skills, clamps each to at least -100, and writes bonus = (base + equipment) * percent / 100.
	// Base 400, equipment 100 and 20 percent give a bonus of 100. hp_mode 0 also lowers slots 394
	// and 410 when their totals fall below them.
	int i,j,k;
    int[] equ_data = new int[8];
	// Parallel tables where entry j gives the bonus, equipment and base slot of one stat.
	// stat_add_set and get_stat repeat them, so all copies must change together. Entries 6 and 7
	// of soubi_stat_set are the AC and AS targets.
	int[] tsuyosa_set_idx= { 722 , 730 , 936 , 944 , 960 , 952 };
	int[] soubi_stat_set = { 546 , 554 , 562 , 570 , 586 , 578 , /*AC*/968 , /*AS*/976 };

	int[] stat_idx = { 402 , 418 , 474 , 490 , 498 , 506 }; 

	for(j = 0; j < 8 ; j++) {
		equ_data[j] = 0;
	}

	for(i = 0 ; i < 4 ; i++){
		if(i==0) {
			// The weapon slot accepts item ids 60 to 171 and the other slots 60 to 285. The id
			// minus 60 picks the row of equ_up_stat_tbl.
			if(app.scr_hensu[soubi_idx_tbl[i]+chr]>=60 && app.scr_hensu[soubi_idx_tbl[i]+chr]<172) {
				for(j = 0; j < 8 ; j++) {
					equ_data[j] += equ_up_stat_tbl[app.scr_hensu[soubi_idx_tbl[i]+chr]-60][j];
				}
				// The weapon attribute has four entries. Param 10+j gives a kind and param 2+j an
				// amount. Kinds 1 to 6 add to equ_data entries 2, 3, 4, 5, 0 and 1, and other
				// kinds are ignored.
				int attr_idx = app.scr_hensu[1694+chr];
				for(j=0;j<4;j++ ){
						switch(get_wep_param(app , attr_idx , 10+j)) {
						case 1:		//体力
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[2] += k;
							break;
						case 2:		//技術
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[3] += k;
							break;
						case 3:		// SP
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[4] += k;
							break;
						case 4:		//運気
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[5] += k;
							break;
						case 5:		//攻撃
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[0] += k;
							break;
						case 6:		//精神力
							k = get_wep_param(app, attr_idx , 2+j);
							equ_data[1] += k;
							break;
						}
				}
			}
		} else {
			if(app.scr_hensu[soubi_idx_tbl[i]+chr]>=60 && app.scr_hensu[soubi_idx_tbl[i]+chr]<286) {
				for(j = 0; j < 8 ; j++) {
					equ_data[j] += equ_up_stat_tbl[app.scr_hensu[soubi_idx_tbl[i]+chr]-60][j];
				}
			}
		}
	}
	// Skills add their percentages to the same array before clamping, so the clamp covers the
	// combined value.
	get_skill_per_up(app , chr , equ_data);

	for(j = 0; j < 8 ; j++) {
		// With -100 as the floor, the bonus can cancel base plus equipment but no more.
		if(equ_data[j]<-100){
			equ_data[j] = -100;
		}
		if(j<6) {
			if(j==0) {
				k = sint_get2(app , app.scr_hensu , stat_idx[j]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[j]+chr , 1131+chr);
				sint_set2(app , app.scr_hensu , tsuyosa_set_idx[j]+chr , 1139+chr , k * equ_data[j] / 100);
			} else {
				k = app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr];
				app.scr_hensu[tsuyosa_set_idx[j]+chr] = (short)(k * equ_data[j] / 100);
			}
			if(j==0) {
				// Once parameter 8 reaches 99999, the bonus is reset to 99999 minus base and
				// equipment.
				k = chr_para_get(app , chr , 8);
				if(k >= 99999) {
					sint_set2(app , app.scr_hensu , tsuyosa_set_idx[j]+chr , 1139+chr , 99999 - (sint_get2(app , app.scr_hensu , stat_idx[j]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[j]+chr , 1131+chr)));
				}
				// hp_mode 0 lowers the 394 pair to parameter 8 when parameter 6 is above it.
				if(hp_mode==0 && chr_para_get(app , chr , 8) < chr_para_get(app , chr , 6)) {
					sint_set2(app , app.scr_hensu , 394+chr , 1115+chr , chr_para_get(app , chr , 8));		//HP-MAX
				}
			} else if(j==1) {
				// Stat 1 follows the same pattern: the bonus is trimmed to a 9999 total, and with
				// hp_mode 0 slot 410 is lowered to the new total.
				k = app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr] + app.scr_hensu[tsuyosa_set_idx[j]+chr];
				if(k > 9999) {
					app.scr_hensu[tsuyosa_set_idx[j]+chr] = (short)(9999 - (app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr]));
				}
				if(hp_mode==0 && app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr] + app.scr_hensu[tsuyosa_set_idx[j]+chr] < app.scr_hensu[410+chr]) {
					app.scr_hensu[410+chr] = (short)(app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr] + app.scr_hensu[tsuyosa_set_idx[j]+chr]);
				}
			} else {
				k = app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr] + app.scr_hensu[tsuyosa_set_idx[j]+chr];
				if(k > 9999) {
					app.scr_hensu[tsuyosa_set_idx[j]+chr] = (short)(9999 - (app.scr_hensu[stat_idx[j]+chr] + app.scr_hensu[soubi_stat_set[j]+chr]));
				}
			}
		} else {
			// AC and AS start from the totals of stats 2 and 3. When equipment slot j-6 holds item
			// 60 to 285, AC adds get_equ_wep_atk and AS adds amr_def_tbl at the item id minus 172.
			// The scaled result then replaces entry 6 or 7 of soubi_stat_set.
			k = app.scr_hensu[stat_idx[2+(j-6)]+chr] + app.scr_hensu[soubi_stat_set[2+(j-6)]+chr] + app.scr_hensu[tsuyosa_set_idx[2+(j-6)]+chr];
			if(app.scr_hensu[soubi_idx_tbl[(j-6)]+chr]>=60 && app.scr_hensu[soubi_idx_tbl[(j-6)]+chr]<286) {
				//AC、ASの場合は装備による加算もしないとダメーヨ
				if(j==6) {
					k += get_equ_wep_atk(app , chr , 3);
				} else {
					k += amr_def_tbl[app.scr_hensu[soubi_idx_tbl[(j-6)]+chr]-172];
				}
			}
			app.scr_hensu[soubi_stat_set[j]+chr] = (short)(k * equ_data[j] / 100);
		}
	}

}

/// <summary>
/// Returns at once for idx 6 and above. Mode 0 sets the equipment part to num. Mode 1 adds num,
/// trims the base so base plus equipment fits the cap, then reruns all_stat_add. For stats 2 to 5,
/// other modes rebuild the base from the level.
/// </summary>
private			void			stat_add_set(GameLib app, int chr, int idx, int num, int mode)
{
	int a;
	//指定装備にあわせて計算しちゃうヨ！
	int[] tsuyosa_set_idx= { 722 , 730 , 936 , 944 , 960 , 952 };
	int[] soubi_stat_set = { 546 , 554 , 562 , 570 , 586 , 578 };
	int[] stat_idx = { 402 , 418 , 474 , 490 , 498 , 506 }; 
	if(idx >= 6) {
		return ;
	}
	if(mode==0) {//装備もレベルも変化なし
		if(idx==0) {
			sint_set2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr , num);
		} else {
			app.scr_hensu[soubi_stat_set[idx]+chr] = (short)num;
		}
	} else if(mode == 1) {//レベルアップ
		if(idx==0) {
			sint_add2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr , num);
			a = sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr);
			if(a > 99999){
				sint_set2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr ,  99999 - sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr));
			}
		} else {
			app.scr_hensu[soubi_stat_set[idx]+chr] += (short)num;
			a = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr];
			if(a > 9999){
				app.scr_hensu[stat_idx[idx]+chr] = (short)( 9999 - app.scr_hensu[soubi_stat_set[idx]+chr]);
			}
		}
		all_stat_add(app , chr , 0);
	} else {
		if(idx >= 6) {
			return ;
		}
		if(idx <= 1) {//HP(0)、TE(1)の場合は装備扱い
			int hosei_rate = -1;
			if(app.scr_hensu[872+chr*3]!=-1 && app.scr_hensu[873+chr*3] == -1) {
			}
			if(hosei_rate >= 0) {
				hosei_rate = 0;

				if(hosei_rate != 0) {
					app.scr_hensu[stat_idx[idx]+chr] = (short)lv_base_data_get(app , idx , chr , app.scr_hensu[738+chr]);
					if(idx==0) {
						a = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr];
						if(a > 99999){
							app.scr_hensu[stat_idx[idx]+chr] = (short) (99999 - app.scr_hensu[soubi_stat_set[idx]+chr]);
						}
					} else {
						a = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr];
						if(a > 9999){
							app.scr_hensu[stat_idx[idx]+chr] = (short)( 9999 - app.scr_hensu[soubi_stat_set[idx]+chr]);
						}
					}
					app.scr_hensu[tsuyosa_set_idx[idx]+chr] = (short)((app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr])*hosei_rate/100);
				}
			}
		} else {
			// Only the base is rebuilt here; the equipment and bonus parts stay as they were.
			app.scr_hensu[stat_idx[idx]+chr] = (short)lv_base_data_get(app , idx , chr , app.scr_hensu[738+chr]);
		}
	}
	// The final cap adjusts the base, not the bonus. Base 9000, equipment 800 and bonus 500 total
	// 10300, so the base becomes 9999 - 1300 = 8699. For stats 0 and 1, slots 394 and 410 are then
	// lowered to the new total.
	if(idx==0) {
		a = sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr);
		if(a > 99999){
			sint_set2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr ,  99999 - (sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr)));
		}
		if((sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr)) 
			<
			sint_get2(app , app.scr_hensu , 394+chr , 1115+chr)) {
			//HPの上限を下げたときはHP-MAXに一緒に補正を掛ける
			sint_set2(app , app.scr_hensu , 394+chr , 1115+chr ,
			sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr));
		}
	} else if(idx==1) {
		a = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr];
		if(a > 9999){
			app.scr_hensu[stat_idx[idx]+chr] = (short)(9999 - (app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr]));
		}
		if(app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr] < app.scr_hensu[410+chr]) {
			//HPの上限を下げたときはHP-MAXに一緒に補正を掛ける
			app.scr_hensu[410+chr] = (short)(app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr]);
		}
	} else {
		a = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr];
		if(a > 9999){
			app.scr_hensu[stat_idx[idx]+chr] = (short)(9999 - (app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr]));
		}
	}
}

/// <summary>
/// Mode 0 returns the current base + equipment + bonus. Mode 2 returns the same sum read while all
/// four slots are unequipped. Other modes return the level base plus the equipment part, with no
/// bonus.
/// </summary>
private			int				get_stat(GameLib app, int chr, int idx, int mode)
{
	int[] tsuyosa_set_idx= { 722 , 730 , 936 , 944 , 960 , 952 };
	int[] soubi_stat_set = { 546 , 554 , 562 , 570 , 586 , 578 };
	int[] stat_idx = { 402 , 418 , 474 , 490 , 498 , 506 }; 
	if(mode == 0) {
		if(idx==0) {
			return sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr);
		} else {
			return app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr];
		}
	} else if(mode == 2) {
		// The item ids and weapon attribute are saved before unequipping, because restoring the
		// slots needs them afterwards.
		int[] oyaji_soubi = new int[4];
		int j;
		int attrButtonIdx = 0;
		for(j = 0 ; j < 4 ; j++) {			//装備をすべて外す
			oyaji_soubi[j] = app.scr_hensu[soubi_idx_tbl[j]+chr];
			if(j == 0 ){
				attrButtonIdx = app.scr_hensu[1694+chr];
			}
			item_soubi_sub(app , j , 9999 , chr , -1 , 1 , 1);
		}
		int ret;
		if(idx==0) {
			ret = sint_get2(app , app.scr_hensu , stat_idx[idx]+chr , 1123+chr) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr) + sint_get2(app , app.scr_hensu , tsuyosa_set_idx[idx]+chr , 1139+chr);
		} else {
			ret = app.scr_hensu[stat_idx[idx]+chr] + app.scr_hensu[soubi_stat_set[idx]+chr] + app.scr_hensu[tsuyosa_set_idx[idx]+chr];
		}
		for(j = 0 ; j < 4 ; j++) {			//装備をすべて復活させる
			if(oyaji_soubi[j]>=0){
				// When a weapon had an attribute, it is re-equipped with the attribute index in
				// bits 16 to 23 and the item id in the low 16 bits. Slots saved as negative stay
				// empty.
				if(j == 0 && attrButtonIdx>0) {
					//属性ボタン使用装備不可能武器
					oyaji_soubi[j] = ((attrButtonIdx & 0xff) << 16) | (oyaji_soubi[j] & 0xffff);
				}
				item_soubi_sub(app , j , oyaji_soubi[j] , chr , -1 , 1 , 1);
			}
		}
		return ret;
	} else {
		if(idx==0) {
			return lv_base_data_get(app , idx , chr , app.scr_hensu[738+chr]) + sint_get2(app , app.scr_hensu , soubi_stat_set[idx]+chr , 1131+chr);
		} else {
			return lv_base_data_get(app , idx , chr , app.scr_hensu[738+chr]) + app.scr_hensu[soubi_stat_set[idx]+chr];
		}
	}
}


/// <summary>
/// box_data holds one pair per monster group: the most boxes (-1 for none) and a value stored in
/// emy_takara_num. Starting from the maximum, each roll below 75 keeps the current count, otherwise
/// it drops by one. A maximum of 2 gives 2 at 75%, 1 at 18.75% and 0 at 6.25%. A negative maximum
/// skips the loop and returns it.
/// </summary>
private			int				haichi_kibako_idx(GameLib app) {
	int idx = -1;
	sbyte[] box_data = {
	-1,1 , 
	-1,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	1 ,1 , 
	1 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	3 ,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	-1,1 , 
	5 ,5 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	1 ,1 , 
	3 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	};
	// Converts the player's pixel position to map tile coordinates.
	int x = app.gchr_x[app.plyIdx]/app.map_cel_size;
	int y = app.gchr_y[app.plyIdx]/app.map_cel_size;
	int monsterGroupIdx = monster_group_get(app , x ,y);
	// When flag KEY_DIR_23 is set, the sea group replaces the map group even if the tile group is
	// negative.
	if(monsterGroupIdx>=0 || app.scr_flg[KEY_DIR_23]==1) {
		if(app.scr_flg[KEY_DIR_23]==1) {
			monsterGroupIdx = sea_monster_group_get(app , x ,y);
		}
		sbyte kibako_num = box_data[monsterGroupIdx*2];
		sbyte now_kibako=kibako_num;
		idx = kibako_num;
		for(int i = 0 ; i < kibako_num; i++){
			if(srnd(app)%100 <75 || now_kibako == 0) {
				break;
			}
			now_kibako--;
		}
		idx = now_kibako;

		app.emy_takara_num = box_data[monsterGroupIdx*2+1];
	}

	return idx;
}

/// <summary>
/// Rolls the same way as haichi_kibako_idx but reads map_emy_data directly and stores into
/// emy_iwa_num. The table differs at groups 20 and 21: 20 holds (5,5) and 21 holds -1.
/// </summary>
private			int				haichi_iwa_idx(GameLib app) {
	int idx = -1;
	sbyte[] box_data = {
	-1,1 , 
	-1,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	1 ,1 , 
	1 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	3 ,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 , 5, 
	-1,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	-1,1 , 
	-1,1 , 
	-1,1 , 
	0 ,1 , 
	0 ,1 , 
	0 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	1 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	2 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	3 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	4 ,1 , 
	1 ,1 , 
	3 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	5 ,1 , 
	};

	int x = app.gchr_x[app.plyIdx]/app.map_cel_size;
	int y = app.gchr_y[app.plyIdx]/app.map_cel_size;
	int monsterGroupIdx = app.map_emy_data[x][y];
	if(monsterGroupIdx>=0 || app.scr_flg[KEY_DIR_23]==1) {
		if(app.scr_flg[KEY_DIR_23]==1) {
			monsterGroupIdx = sea_monster_group_get(app , x ,y);
		}
		sbyte kibako_num = box_data[monsterGroupIdx*2];
		sbyte now_kibako=kibako_num;
		idx = kibako_num;
		for(int i = 0 ; i < kibako_num; i++){
			if(srnd(app)%100 <75 || now_kibako == 0) {
				break;
			}
			now_kibako--;
		}
		idx = now_kibako;

		app.emy_iwa_num = box_data[monsterGroupIdx*2+1];
	}

	return idx;
}



/// <summary>
/// Returns 0 when the average party level reaches the area level scaled by the slv_late percent
/// chosen by scr_flg[140], and 1 otherwise. It also returns 1 when the area is negative or past the
/// table. Each member in slots 269 to 274 counts as stored level plus 1, so stored levels 9 and 19
/// average 15. Area level 20 at 75 percent gives 15, so the result is 0.
/// </summary>
private			int				monster_lv_chk(GameLib app, int area) {
	int ok = 1;
	int i;
	int lv = 0;
	int lv_num = 0;
	// At sea with slot 299 at or below zero, the area passed in is replaced by the sea group at
	// the player's tile.
	if(app.scr_flg[KEY_DIR_23]==1 && app.scr_hensu[299]<=0) {
		area = sea_monster_group_get(app, (int)(app.gchr_x[app.plyIdx])/app.map_cel_size , (int)(app.gchr_y[app.plyIdx])/app.map_cel_size);
	}
	if(area>=0) {
		for(i = 0 ;i < 6 ;i++) {
			if(app.scr_hensu[269+i] >= 0) {
				lv += app.scr_hensu[738+app.scr_hensu[269+i]]+1;
				lv_num++;
			}
		}
		lv /= lv_num;
		if(area < map_monster_lv_tbl.Length) {
			if(lv >= map_monster_lv_tbl[area] * slv_late[app.scr_flg[140]]/100) {
				ok = 0;
			}
		}
	}
	return ok;
}

/// <summary>
/// Uses the same average and scaling as monster_lv_chk but returns party minus area level, positive
/// when the party is higher. It returns 0 when the area is negative or past the table.
/// </summary>
private			int				monster_lv_chk_sub(GameLib app, int area) {
	int ret = 0;
	int i;
	int lv = 0;
	int lv_num = 0;
	if(app.scr_flg[KEY_DIR_23]==1 && app.scr_hensu[299]<=0) {
		area = sea_monster_group_get(app, (int)(app.gchr_x[app.plyIdx])/app.map_cel_size , (int)(app.gchr_y[app.plyIdx])/app.map_cel_size);
	}
	if(area>=0) {
		for(i = 0 ;i < 6 ;i++) {
			if(app.scr_hensu[269+i] >= 0) {
				lv += app.scr_hensu[738+app.scr_hensu[269+i]]+1;
				lv_num++;
			}
		}
		lv /= lv_num;
		if(area < map_monster_lv_tbl.Length) {
			ret = lv - map_monster_lv_tbl[area] * slv_late[app.scr_flg[140]]/100;
		}
	}
	return ret;
}

/// <summary>
/// Defaults to base_group_idx[slot 299] - 1, which is 59 for each of indices 0 to 3, then overrides
/// it by tile rectangle. The 118–132 by 54–70 rectangle is tested first and gives 60. Three wider
/// rectangles give 58.
/// </summary>
private			int				sea_monster_group_get(GameLib app, int emx, int emy) {
	int[] base_group_idx = { 60 , 60  , 60	, 60	};
	int monsterGroupIdx = base_group_idx[app.scr_hensu[299]]-1;
	if(emx>=118 && emx <= 132 && emy>=54 && emy<=70) {
		monsterGroupIdx = 60;
	} else if((emx>=72 && emx <= 225 && emy>=28 && emy<=86) || (emx>=86 && emx <= 208 && emy>=86 && emy<=120) || (emx>=59 && emx <= 86 && emy>=86 && emy<=120)) {
		monsterGroupIdx = 58;
	}

	return monsterGroupIdx;
}
/// <summary>
/// Reads the group at tile (emx, emy). Callers treat a negative value as no group.
/// </summary>
private			int				monster_group_get(GameLib app , int emx , int emy)
{
	int monsterGroupIdx = app.map_emy_data[emx][emy];
	return monsterGroupIdx;
}

private			int				abs(GameLib app , int num)
{
	if(num<0) {num*=-1;}
	return num;
}

/// <summary>
/// Fixed-point multiply: the 64-bit product is shifted right by KEY_DIR_2 bits, then truncated to
/// int.
/// </summary>
private			int				fixmul(GameLib app, long x, long y)
{
	return (int)((x*y)>>KEY_DIR_2);
}

/// <summary>
/// Fixed-point divide: x is shifted left by KEY_DIR_2 before dividing. A zero y throws
/// DivideByZeroException.
/// </summary>
private			int				fixdiv(GameLib app, long x, long y)
{
	return (int)((x<<KEY_DIR_2)/y);
}

/// <summary>
/// Bit 1 of flg centers the text on x; otherwise x is the left edge.
/// </summary>
private			void			j_drawString(GameLib app , string str , int x , int y , int flg) {
	if((flg & 1)!=0) {
		_drawStringWidthCenter(str , x , y);
	} else {
		_drawStringWidth(str , x , y);
	}
}

/// <summary>
/// Type bits are tested in order: 2 draws twice, one pixel apart; 4 outlines in huti_col at ±2 then
/// draws in now_col; 8 draws a shadow at +1,+1 in shadow_col. Bit 2 wins over 4 and 8. Bit 1
/// centers, and app.fonty is added to every y.
/// </summary>
private			void			drawString_sub(GameLib app , string str , int x , int y , int type)
{
	int s = 0;
	if((type&1)!=0) {
		s |= 1;
	}
	if((type&2)!=0) {
		j_drawString(app , str , x , y+app.fonty , s);
		j_drawString(app , str , x+1  , y+app.fonty , s);
	} else if((type&4)!=0) {
		_setColor(app.huti_col);
		j_drawString(app , str , x-2 , y+app.fonty , s);
		j_drawString(app , str , x   , y+app.fonty-2 , s);
		j_drawString(app , str , x+2 , y+app.fonty , s);
		j_drawString(app , str , x   , y+app.fonty+2 , s);
		__setColor(app , (int)(shared_data.now_col));
		j_drawString(app , str , x   , y+app.fonty , s);
	} else if((type&8)!=0) {
		_setColor(app.shadow_col);
		j_drawString(app , str , x+1 , y+1+app.fonty , s);
		__setColor(app , shared_data.now_col);
		j_drawString(app , str , x   , y+app.fonty , s);
	} else {
		j_drawString(app , str , x     , y+app.fonty , s);
	}
}

/// <summary>
/// Draws one character at a time, advancing x by ofx. Bit 1 shifts x left by half of length*ofx: 4
/// characters at ofx 12 start 24 to the left. Each glyph itself is drawn uncentered since s stays
/// 0.
/// </summary>
private			void			drawString_sub(GameLib app , string str , int x , int y , int type , int ofx)
{
	int i ;
	int s = 0;
	if((type&1)!=0) {
		x -= (str.Length*ofx/2);
	}
	for(i = 0 ; i < str.Length ; i++){
		if((type&2)!=0) {
			j_drawString(app ,str.Substring(i,1), x , y+app.fonty , s);
			j_drawString(app ,str.Substring(i,1), x+1  , y + app.fonty , s);
		} else if((type&4)!=0) {
			_setColor(app.huti_col);
			j_drawString(app ,str.Substring(i,1) , x-2 , y + app.fonty , s);
			j_drawString(app ,str.Substring(i,1) , x   , y + app.fonty-2 , s);
			j_drawString(app ,str.Substring(i,1) , x+2 , y + app.fonty , s );
			j_drawString(app ,str.Substring(i,1) , x   , y + app.fonty+2 , s);
			__setColor(app , shared_data.now_col);
			j_drawString(app , str.Substring(i,1), x   , y + app.fonty , s);
		} else if((type&8)!=0) {
			_setColor(app.shadow_col);
			j_drawString(app , str.Substring(i,1) , x+1 , y+1+app.fonty , s);
			__setColor(app , shared_data.now_col);
			j_drawString(app , str.Substring(i,1) , x   , y+app.fonty , s);
		} else {
			j_drawString(app , str.Substring(i,1), x     , y+app.fonty , s);
		}
		x+=ofx;
	}
}

/// <summary>
/// Same cell-to-sheet mapping and 256 limit as id_drawImageNum, but writes through
/// drawAtPointMapBuff_Write.
/// </summary>
private			void			drawImageNum(GameLib app , int idx , int x , int y)
{
	if(idx>=256) {
		return ;
	}
	int cx = idx%app.map_cel_line_x*app.map_cel_size;
	int cy = idx/app.map_cel_line_x*app.map_cel_size;
	drawAtPointMapBuff_Write(shared_data.map_write_texture, x, y, cx, cy, app.map_cel_size, app.map_cel_size, 1);
}

private			void			_drawImageNum(GameLib app, int idx , int x , int y)
{
	java__drawImageNum(idx , x , y );
}

/// <summary>
/// Setting the corner arcs to the full box size makes the round rectangle an ellipse with radii rx
/// and ry centered on x,y; drawCircle does the same for the outline.
/// </summary>
private			void			fillCircle(GameLib app, int x , int y , int rx , int ry )
{
	fillRoundRect(x-rx , y-ry , rx*2 , ry*2 , rx*2 , ry*2 );
}

private			void			drawCircle(GameLib app, int x , int y , int rx , int ry )
{
	drawRoundRect(x-rx , y-ry , rx*2 , ry*2 , rx*2 , ry*2 );
}
/// <summary>
/// Splits height sy into bands sh = sy / dankai tall, at least 1, each filled with a color
/// interpolated at v / (sy-1). Bands are drawn while y1 &lt;= srcY - sh. With sy 100 and dankai 4,
/// bands sit at v 0, 25, 50 and 75.
/// </summary>
private			void			fillRectGradationY(GameLib app, int x1 , int y1 , int sx , int sy , int col , int col2 , int dankai)
{
	int srcY;
	int sh;
	int r = (col>>16) & 0xff;
	int g = (col>>8 ) & 0xff;
	int b = (col    ) & 0xff;

	int r2 = (col2>>16) & 0xff;
	int g2 = (col2>>8 ) & 0xff;
	int b2 = (col2    ) & 0xff;
	int a;
	int q,z;
	int v=0;

	srcY = y1 + sy;

	sh = sy / dankai;
	if(sh < 1) { sh = 1; }
	for(;y1 <= srcY-sh; y1 += sh) {
		a = r + (r2-r)* v /(sy-1);
		q = g + (g2-g)* v /(sy-1);
		z = b + (b2-b)* v /(sy-1);

		// Red is shifted by KEY_DIR_2 while green is shifted by 8.
		__setColor(app , (a<<KEY_DIR_2)  + (q<<8) + z);
		_fillRect(x1,y1,sx , sh);
		v+=sh;
	}
}
/// <summary>
/// alpha_mode 0 selects blend flag 1, 1 selects 2, and any other value selects 3; the triangle and
/// angled variants use the same mapping.
/// </summary>
private			void			fillRectHalf(GameLib app, int x , int y , int z , int wh , int ht , int color)
{
	if(shared_data.alpha_mode==0) {
		fillRectPoly(x , y , z , wh , ht , color , 1);
	} else if(shared_data.alpha_mode==1) {
		fillRectPoly(x , y , z , wh , ht , color , 2);
	} else {
		fillRectPoly(x , y , z , wh , ht , color , 3);
	}
}

private			void			fillRectHalfAng(GameLib app, int x , int y , int z , int wh , int ht , int color , int ang)
{
	if(shared_data.alpha_mode==0) {
		fillRectPolyAng(x , y , z , wh , ht , color , 1 , ang);
	} else if(shared_data.alpha_mode==1) {
		fillRectPolyAng(x , y , z , wh , ht , color , 2 , ang);
	} else {
		fillRectPolyAng(x , y , z , wh , ht , color , 3 , ang);
	}
}


/// <summary>
/// Passes color as a one-element array together with its length.
/// </summary>
private			void			fillRectPoly(int x, int y , int z, int wh , int ht , int color , int flg)
{
	int [] arr = {color};
	drawPoly_col(x , y , wh , ht , 0 , arr , arr.Length , flg);
}



private			void			fillTriangleHalf(GameLib app, int x1 , int y1 , int x2, int y2 , int x3 , int y3 , int z , int color)
{
	if(shared_data.alpha_mode==0) {
		fillTrianglePoly(x1,y1 , x2,y2, x3 , y3 , z , color , 1);
	} else if(shared_data.alpha_mode==1) {
		fillTrianglePoly(x1,y1 , x2,y2, x3 , y3 , z , color , 2);
	} else {
		fillTrianglePoly(x1,y1 , x2,y2, x3 , y3 , z , color , 3);
	}
}

/// <summary>
/// Packs the three vertices as six ints in x,y order.
/// </summary>
private			void			fillTrianglePoly(int x1 , int y1 , int x2, int y2 , int x3 , int y3 , int z , int color , int flg)
{
	int [] col_data = {color};
	int [] xy_dat = {x1 , y1 , x2 , y2 , x3 , y3};
	drawTriangle_col(xy_dat , xy_dat.Length , 0 , col_data , col_data.Length , flg);
}

/// <summary>
/// Looks up the texture for img_idx in all_idx.
/// </summary>
private			void			drawTex3D(GameLib app, int img_idx , int x , int y , int z , int alpha_flg , int size){
	drawTex3D_img(app , app.all_idx[img_idx] , img_idx , x , y , z , alpha_flg , size );
}

private			void			drawTex3D_img(GameLib app, int tex_idx , int img_idx , int x , int y , int z , int alpha_flg , int size){
	drawTex3D_img_sub(app , tex_idx , img_idx , x , y , z , alpha_flg , size , 0 , 0 ,0 ,0);
}

/// <summary>
/// Each image has four all_ptn entries whose low 16 bits give source x, y, width and height.
/// drawTex_base receives these with size as a percent at the unclipped position, and i3d_flush
/// follows each draw. Nothing is drawn for a negative tex_idx or a texture not yet loaded.
/// </summary>
private			void			drawTex3D_img_sub(GameLib app, int tex_idx , int img_idx , int x , int y , int z , int alpha_flg , int size , int cx , int cy , int cw , int ch){
	int ptn_org = img_idx*4;
	int dw = (app.all_ptn[ptn_org+2]&0xffff);
	int dh = (app.all_ptn[ptn_org+3]&0xffff);
	    dw   = dw   * size /100;
	    dh   = dh   * size /100;
	    if(tex_idx>=0 && app.texture_load_flg[tex_idx]) {
			int dx = x;
			int dy = y;

			if(app.trans_mode == 1 || app.trans_mode == 3 || 
			app.trans_mode == 5 || app.trans_mode == 7){
				int sw = dw;
				dw = dh;
				dh = sw;			//入れ替え
			}		
	    	if(x<0) {
	    		dw+=x;
	    		x=0;
	    	}
	    	if(y<0) {
	    		dh+=y;
	    		y=0;
	    	}
			drawTex_base(app , tex_idx , dx , dy , z , alpha_flg , app.all_ptn[ptn_org+0]&0xffff , app.all_ptn[ptn_org+1]&0xffff , 
				app.all_ptn[ptn_org+2]&0xffff , app.all_ptn[ptn_org+3]&0xffff , size);
			i3d_flush(app);
		}
}
}
