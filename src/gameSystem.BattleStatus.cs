/*
 * Battle rules that share state through GameLib: per-fighter bit flags, the action queue whose
 * first entry is the actor, and scratch values such as efe_pos and ref_dam_pt. Hit counts for
 * multi-hit skills come from skill_data_tbl columns or from HP or SP digits. A status ailment is
 * applied in two steps: btl_status_rnd_get adjusts the percentage for equipment and enemy
 * immunities, then btl_status_set rolls against it.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.Audio;

public partial class gameSystem{

	/// <summary>
	/// Inverting the mask clears only bits 13 and 14 of btl_chr_flg and bit 14 of btl_chr_flg2 and
	/// keeps the other flags.
	/// </summary>
	private	void	ref_ere_del( GameLib app, int idx )
	{
		app.btl_chr_flg[idx] &= ~( ( 1<<14 ) + ( 1<<13 ) );

		app.btl_chr_flg2[idx] &= ~( 1<<14 );

		return;
	}

	private	void	ref_dam_set( GameLib app, int idx )
	{
		int i,j;

		// Both branches set dam_ref_flg, so later calls do nothing until it is cleared elsewhere.
		if ( !app.dam_ref_flg )
		{
			if ( skill_data_tbl[app.skillIdxSta][9] == 82 )		//スキルフラグ76　スキル威圧発動時
			{
				// Damage is the actor's max HP divided by KEY_DIR_ANA_ALL; above 950 it becomes
				// 950 plus a random offset, and zero or less becomes 1.
				i = app.btl_chr_hp_max[(int)app.btl_act_que_tbl[0]] / KEY_DIR_ANA_ALL;

				if ( i > 950 )
				{
					i = 950 + ( srnd(app) % 100 - KEY_DIR_ANA_ALL);
				}
				else if ( i <= 0 )
				{
					i = 1;
				}
				// Indices at or above btl_ply_max are enemies; a party member with a nonzero code
				// 98 result takes that percentage of max HP instead, e.g. 20 on 500 gives 100.
				if ( app.btl_act_que_tbl[0] >= app.btl_ply_max )
				{
					dam_draw_req_sub( app, app.btl_act_que_tbl[0], i*-1, 3, 0x8 );
				}
				else
				{
					j = soubi_kouka_chk( app, app.btl_act_que_tbl[0], 98 );
					if ( j != 0 )
					{
						i = app.btl_chr_hp_max[(int)app.btl_act_que_tbl[0]] * j / 100;
					}
					dam_draw_req_sub( app, app.btl_act_que_tbl[0], i, 3, 0 );
				}
				app.dam_ref_flg = true;
			}
			if ( app.ref_dam_pt != 0 )
			{
				// The amount is negated around damage_counter_stop so ref_dam_pt keeps its sign,
				// and it is zeroed so it is applied only once.
				app.ref_dam_pt = damage_counter_stop( app, app.ref_dam_pt*-1, 0 )*-1;
				dam_draw_req_sub( app, app.btl_act_que_tbl[0], app.ref_dam_pt, 3, 0x8 );
				app.dam_ref_flg = true;
				app.ref_dam_pt = 0;
			}
		}

		return;
	}
	//idx:カメラ描画位置を変更したいキャラクタのインデックス
	private	Vector3		tag_pos_vec_get( GameLib app, int idx )
	{
		// efe_pos_set overwrites the shared efe_pos, so it is saved and restored; positions are in
		// hundredths, so 250 becomes 2.5f.
		int[]		wk = new int[3];

		wk[0] = app.efe_pos[0];
		wk[1] = app.efe_pos[1];
		wk[2] = app.efe_pos[2];

		efe_pos_set( app, idx, 0 );

		Vector3	DefVec	= new	Vector3	( ( float )app.efe_pos[0]/100f, ( float )app.efe_pos[1]/100f, ( float )app.efe_pos[2]/100f );

		app.efe_pos[0] = wk[0];
		app.efe_pos[1] = wk[1];
		app.efe_pos[2] = wk[2];

		return DefVec;
	}

	//mode 0:通常アタック 1:後列アタック 2:先制攻撃
	private	int	skl_atk_num_get( GameLib app, int skl_no, int hp, int sp, int mode, int chr_idx )
	{
		int	num = skill_data_tbl[skl_no][11];

		if ( ( skill_data_tbl[skl_no][8] == KEY_ALL_WORK_IDX )||( skill_data_tbl[skl_no][9] == KEY_ALL_WORK_IDX )||( skill_data_tbl[skl_no][8] == 114 ) )
		{
			if ( mode == 0 )
			{
				// A column value of 99 means fixed counts per mode; otherwise mode 0 adds a random
				// 0 up to that value to the base in column 11.
				if ( skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99 )
				{
					num = 3 + (int)(srnd(app)%3);
				}
				else
				{
					num = num + ( int )( srnd(app) % ( skill_data_tbl[skl_no][KEY_DIR_SC_DN]+1 ) );
				}
			}
			else if ( mode == 1 )
			{
				if ( skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99 )
				{
					num = 3;
				}
				else
				{
					num = num;
				}
			}
			else
			{
				if ( skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99 )
				{
					num = 5;
				}
				else
				{
					num = num + skill_data_tbl[skl_no][KEY_DIR_SC_DN];
				}
			}
			if ( skill_data_tbl[skl_no][8] == 114 )
			{
				// Kind 114 adds half of a per-character script variable, capped at column
				// KEY_DIR_SC_UP.
				num = num + app.scr_hensu[738 + app.scr_hensu[269 + chr_idx] ]/2;
				if ( num > skill_data_tbl[skl_no][KEY_DIR_SC_UP] )
				{
					num = skill_data_tbl[skl_no][KEY_DIR_SC_UP];
				}
			}
		}
		else if ( skill_data_tbl[skl_no][8] == 172 )					//業火
		{

			if ( skill_data_tbl[skl_no][11] == 0 )				//1
			{
				// With hp 357, case 0 gives 7, case 1 gives 50 and case 8 gives 30.
				num = hp%10;

			}
			else if ( skill_data_tbl[skl_no][11] == 1 )			//2
			{
				num = hp%100/10*10;

			}
			else if ( skill_data_tbl[skl_no][11] == 2 )			//3
			{
				num = hp%100/10*15;
			}
			else if ( skill_data_tbl[skl_no][11] == 3 )			//4
			{
				num = hp%100/10*20;
			}
			else if ( skill_data_tbl[skl_no][11] == 4 )			//5
			{
				num = hp%100/10+ skill_data_tbl[skl_no][KEY_DIR_SC_DN];
			}
			else if ( skill_data_tbl[skl_no][11] == 5 )			//6
			{
				num = hp%100/10;
			}
			else if ( skill_data_tbl[skl_no][11] == 6 )			//7
			{
				num = hp%10*2;
			}
			else if ( skill_data_tbl[skl_no][11] == 7 )			//8
			{
				num = hp%100/10*6;
			}
			else if ( skill_data_tbl[skl_no][11] == 8 )			//9
			{
				num = hp%1000/100*10;
			}
			else		//10
			{
				num = hp%1000/100*2;
			}
			if ( num <= 0 )
			{
				num = 1;
			}
		}
		else if ( skill_data_tbl[skl_no][8] == 188 )		//源身
		{
			// sp 245 gives 4 hits; a zero tens digit becomes 1 below.
			num = sp%100/10;
		}

		if ( num == 0 )				//安全用
		{
			num = 1;
		}

		return	num;
	}

	//status_idx 4:沈黙 2:時止 8:麻痺
	private	int	btl_status_rnd_get( GameLib app, int idx, int status_idx, int rnd )
	{
		int	wk;

		if ( idx >= app.btl_ply_max )//ここから////////////////////////
		{
			if ( app.btl_esc_flg == false )
			{
				// For enemies the chance is capped at 10 unless btl_esc_flg is set or it is 200,
				// then zeroed for the listed immunities.
				if ( ( rnd != 200 ) && ( rnd > 10 ) )
				{
					rnd = 10;	// 状態異常成功率 10%で安定 2015.09.01
				}
			}

			if ( ( app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7] & SYS_KEY_BUTTON_ON ) != 0 )
			{
				//ラスダンボスまたバルバトス、またジェヴォーダン
				if ( ( app.btl_emy_no[idx-app.btl_ply_max] != KEY_DIR_15 ) && ( ( app.btl_emy_no[idx-app.btl_ply_max] < 269 ) || ( app.btl_emy_no[idx-app.btl_ply_max] >= 275 ) ) )
				{
					rnd = 0;
				}
			}
			else if ( ( app.btl_emy_no[idx-app.btl_ply_max] == 999 ) || ( app.btl_emy_no[idx-app.btl_ply_max] == 999 )  || ( app.btl_emy_no[idx-app.btl_ply_max] == 999 ) )
			{
				rnd = 0;
			}
			else if ( app.btl_emy_no[idx-app.btl_ply_max] == 330 )			//ドレイン
			{
				rnd = 0;
			}
			if ( app.leader_kouka == 9 )									//悪魔の腕輪効果　2015.01.14
			{
				rnd = 0;
			}
		}//////////////////////////////////////
		else
		{
			//装備効果：状態異常耐性
			wk = soubi_kouka_chk( app, idx, 70 );
			if(wk!=0)
			{
				// Code 70 lowers the chance by a percentage, e.g. 80 with 25 gives 60.
				rnd -= rnd*wk/100;
			}
			//装備効果：時止効果・麻痺効果無効
			if ( status_idx == KEY_DIR_2 || status_idx == 8 )
			{
				if ( soubi_kouka_chk( app, idx, KEY_DIR_ANA_ALL3 ) != 0 )			//アビリティ反射を時止と麻痺の核拳使わなくても効果あるように修正
				{
					rnd = 0;
				}
			}
			else if ( ( status_idx == KEY_DIR_SC_DN ) && ( soubi_kouka_chk( app, idx, 57 ) != 0 ) )
			{
				rnd = 0;
			}
		}

		//装備効果：状態異常成功率アップ
		wk = soubi_kouka_chk( app, app.btl_act_que_tbl[0], KEY_DIR_MOVE );
		if ( wk != 0 )
		{
			rnd += rnd*wk/100;
		}

		if ( soubi_kouka_chk( app, idx, 60 ) != 0 )		//ドレイン闘神鎧
		{
			rnd = 0;
		}
		return	rnd;
	}

	//状態異常毒等をセットする
	private	void	btl_status_set( GameLib app, int idx, int status_idx, int rnd )
	{
		rnd = btl_status_rnd_get( app, idx, status_idx, rnd );
		// On success the status bit, 1 shifted by status_idx, is set and attack_hit_flg records
		// the hit.
		if( ( int )( srnd(app) % 100) < rnd )
		{
			btl_stat_flg_set( app, idx, 1 << status_idx, 0 );
			app.attack_hit_flg = true;
		}
	}
}
