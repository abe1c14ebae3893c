/*
 * Builds and describes the enemy side of a battle. now_monster_set picks up to six monster numbers
 * into app.now_monster_group_tbl, either by weighted random draws from a row of monster_group_tbl
 * plus optional bonus objects, or by copying a fixed row. monster_set must run after it, because
 * it reads those slots and fills app.monster_dat_tbl and app.btl_emy_lv from monster_dat_tbl2 and
 * from action words loaded out of the data file into app.any_buff. The other helpers read that
 * per-enemy data and the bit fields in btl_chr_flg and btl_chr_flg2 during battle: target checks,
 * confusion retargeting, display names, floating draw offsets, and the steal skill, which writes
 * its results into the shared steal message arrays.
 */
using UnityEngine;


public partial class gameSystem
{
	//-----------------------------------------------------------
	//		戦闘で出現する敵集団のセット
	//-----------------------------------------------------------
	private void now_monster_set( GameLib app,int tbl_idx )
	{
		// Fills the six-slot formation for table row tbl_idx. Below monster_boss_idx the row holds
		// four candidate monster numbers in columns 0-3, a minimum and a maximum head count in
		// columns 4 and 5, and a capped monster in column 6 with its cap in column 7. A -1
		// disables a candidate or the cap. count_mon_cnt stays 0, so i is both the number placed
		// so far and the next free slot.
		int 	i,ii,j,k,mon_set,ofs,count_mon_cnt;
		sbyte	no_keep_cnt = 0;							// 登録人数 mst_no_keep_tbl
		//--
		sbyte	kibako_per		= 10;						// 宝箱の出現確率
		sbyte	iwa_per			= KEY_DIR_SC_UP;							// 祈りの岩の出現確率
		int		monster_boss_idx= 150;						// これ以上はテーブル固定の編成
		int		kibako_max		= 4;						// 戦闘時に追加出現するオブジェクト最大数
		int		add_obj_cnt		= 0;						// 追加出現したオブジェクト数
		// Formation size; every loop and bounds test below uses it.
		int		mst_cnt			= 6;						// 
		int		esc_item_no		= 29;						// 魔法回避の檻
		//-------------------------
		// 素早さ鈴装備チェック
		//-------------------------
		kibako_per += (sbyte)soubi_kouka_chk( app,-1,90 );
		iwa_per    += (sbyte)soubi_kouka_chk( app,-1,91 );
		//---
		if( app.scr_hensu[317] == 58 ||	app.scr_hensu[317] == 59 )	// 五連パッケージ 最初の野坐山奥
		{
			kibako_per = 100;
		}
		else if( app.scr_hensu[317] == 56 ||	app.scr_hensu[317] == 57 )// 五連パッケージ 最後の雪の封穴
		{
			iwa_per = 100;
		}
		//-----------
		//		初期化
		//-----------
		for( i = 0; i < mst_cnt; i++ )
		{
			// mst_no_keep_tbl collects each distinct monster number placed. no_keep_cnt counts its
			// used entries and also each added object, so additions stop once either count reaches
			// six.
			app.mst_no_keep_tbl[i] = 0;
		}
		for( i = 0; i < mst_cnt; i++ )
		{
			// -1 marks an empty slot. monster_set skips negative entries, so a slot that is not
			// filled here stays out of the battle.
			app.now_monster_group_tbl[i] = -1;
			app.mon_set_area_tbl[i] =-1;
		}
		//-----------
		//		セット
		//-----------
		count_mon_cnt = 0;
		if( tbl_idx < monster_boss_idx )
		{
			if( monster_group_tbl[tbl_idx][5] == monster_group_tbl[tbl_idx][4] )
			{
				mon_set = monster_group_tbl[tbl_idx][5];
			}
			else
			{
				// The head count is uniform between the two bounds: with column 4 = 2 and column 5
				// = 4, srnd % 3 gives 0..2, so mon_set becomes 2, 3 or 4.
				mon_set = (int)( srnd( app ) % ( monster_group_tbl[tbl_idx][5] - monster_group_tbl[tbl_idx][4] + 1 ) + monster_group_tbl[tbl_idx][4] );
			}
			int tag_mon_no	    = monster_group_tbl[tbl_idx][6];
			int mon_same_cnt	= 0;
			int mon_same_num	= 0;
			//
			for( i = 0; i < mon_set; )
			{
				// One roll of 0..99 picks the candidate, with weights of 40, 26, 24 and 10 percent
				// for columns 0 to 3.
				ii = (int)( srnd( app ) % 100);
				if( ii < 40 )
				{
					app.now_monster_group_tbl[i + count_mon_cnt] = monster_group_tbl[tbl_idx][0];
				}
				else if( ii < 66 )
				{
					app.now_monster_group_tbl[i + count_mon_cnt] = monster_group_tbl[tbl_idx][1];
				}
				else if( ii < 90 )
				{
					app.now_monster_group_tbl[i + count_mon_cnt] = monster_group_tbl[tbl_idx][2];
				}
				else
				{
					app.now_monster_group_tbl[i + count_mon_cnt] = monster_group_tbl[tbl_idx][3];
				}
				// A -1 draw leaves i unchanged, so the next pass draws the same slot again and
				// overwrites it.
				if( app.now_monster_group_tbl[i + count_mon_cnt] != -1 )
				{
					// When the draw is the capped monster from column 6, it is placed only while
					// fewer than column 7 copies are in. Past the cap the draw is discarded and
					// retried, the same as a -1 draw.
					if( tag_mon_no != -1 && monster_group_tbl[tbl_idx][7] != -1 && tag_mon_no == app.now_monster_group_tbl[i + count_mon_cnt] )
					{
						if( mon_same_num < monster_group_tbl[tbl_idx][7] )
						{
							// Linear search of the distinct list. If j equals mst_cnt after the
							// loop, the monster was not found and is appended.
							for( j = 0; j < mst_cnt; j++ )
							{
								if( app.mst_no_keep_tbl[j] == app.now_monster_group_tbl[i + count_mon_cnt] )
								{
									break;
								}
							}
							if( j == mst_cnt )
							{
								app.mst_no_keep_tbl[no_keep_cnt++] = app.now_monster_group_tbl[i + count_mon_cnt];
							}
							//--
							mon_same_num++;
							i++;
						}
					}
					else
					{
						for( j = 0; j < mst_cnt; j++ )
						{
							if( app.mst_no_keep_tbl[j] == app.now_monster_group_tbl[i + count_mon_cnt] )
							{
								break;
							}
						}
						if( j == mst_cnt )
						{
							app.mst_no_keep_tbl[no_keep_cnt++] = app.now_monster_group_tbl[i + count_mon_cnt];
						}
						//--
						i++;
					}
				}
				//--
				mon_same_cnt++;
				// mon_same_cnt counts every draw, kept or discarded. A row whose usable candidates
				// cannot fill mon_set therefore still ends: after 201 draws, monster 30 goes into
				// the current slot and the loop stops.
				if( mon_same_cnt > 200 )						// ２００回ループしてもダメなら
				{
					app.now_monster_group_tbl[i + count_mon_cnt] = 30;// 「スライム１匹」強制セット
					i++;
					break;
				}
			}
			//---------------------
			//		宝箱出現
			//---------------------
			if( i < mst_cnt && no_keep_cnt < mst_cnt )			// 戦闘で魔法回避の檻が出現する場合
			{
				if( i > 1 || kibako_per == 100 )
				{
					if( app.btl_esc_flg )							// 魔法回避の檻が出現できる場合
					{
						// Monster number esc_item_no is added when btl_esc_flg is set and
						// bonus_kibako_chk returns nonzero. It counts toward add_obj_cnt and so
						// toward the limit tested in the rock loop.
						ii = bonus_kibako_chk( app );
						if( ii != 0 )								// 魔法回避の檻を出現させる場合
						{
							app.now_monster_group_tbl[i + count_mon_cnt] = (short)esc_item_no;
							i++;
							no_keep_cnt++;
							add_obj_cnt++;
						}
					}
				}
			}
			//--
			if( i < mst_cnt && no_keep_cnt < mst_cnt )			// 戦闘で宝箱 / 岩が出現する場合
			{
				if( i > 1 || kibako_per == 100 )
				{
					ii = haichi_kibako_idx( app );
					// Each of emy_takara_num chances rolls against kibako_per on its own, so
					// several chests can appear. The i < mst_cnt test inside stops writing once
					// all six slots are full. kibako_max is tested only in the rock loop below.
					for( j=0; j < app.emy_takara_num; j++ )		// データの分回わす
					{
						if( srnd( app ) % 100 < kibako_per )
						{
							// ofs starts at the haichi_kibako_idx result and drops by one on each
							// 25 percent miss, stopping at 0 or after ii steps. With ii = 2: ofs
							// stays 2 with 75 percent, becomes 1 with 18.75 percent, and becomes 0
							// with 6.25 percent. Then 263 is added, and a further 25 percent roll
							// adds 6. A negative ii places nothing.
							ofs = ii;
							if( ii >= 0 && i < mst_cnt )
							{
								for( k=0; k<ii; k++ )
								{
									if( srnd( app ) % 100 < 75 || ofs == 0 )
									{
										break;
									}
									ofs--;
								}
								ofs += 263;					// offsetをマジックナンバーに補正
								//----
								if( srnd( app ) % 100 < 25 )
								{
									ofs += 6;					// 宝箱と宝箱絶　の両方があるので加える
								}
								//----
								app.now_monster_group_tbl[i + count_mon_cnt] = (short)ofs;
								//---
								i++;
								no_keep_cnt++;
								add_obj_cnt++;
							}
						}
					}
				}
			}
			if( i < mst_cnt && no_keep_cnt < mst_cnt )			// 戦闘で祈りの岩が出現する場合
			{
				if( i > 1 || iwa_per == 100 )
				{
					ii = haichi_iwa_idx( app );
					//-----------
					for( j=0; j < app.emy_iwa_num; j++ )		// データの分回わす
					{
						// Rocks use the same step-down pick with base 275 and no extra roll. Each
						// roll also needs add_obj_cnt below kibako_max, so a rock is added only
						// while fewer than four objects of any kind were added.
						if( srnd( app ) % 100 < iwa_per && add_obj_cnt < kibako_max )
						{
							ofs = ii;
							if( ii >= 0 && i < mst_cnt )
							{
								for( k=0; k<ii; k++ )
								{
									if( srnd( app ) % 100 < 75 || ofs == 0 )
									{
										break;
									}
									ofs--;
								}
								ofs += 275;						// offsetをマジックナンバーに補正
								//----
								app.now_monster_group_tbl[i + count_mon_cnt] = (short)ofs;
								//---
								i++;
								no_keep_cnt++;
								add_obj_cnt++;
							}
						}
					}
				}
			}
		}
		else
		{
			// Rows at or above monster_boss_idx are fixed formations copied as they stand. The row
			// length decides how many slots are written; slots past it keep the -1 from the init
			// loop.
			int mon_group_max =  monster_group_tbl[tbl_idx ].Length;
			//-------
			for( i = 0; i < mon_group_max; i++ )
			{
				app.now_monster_group_tbl[i + count_mon_cnt] = (short)monster_group_tbl[tbl_idx][i];
			}
		}
	}


	//--------------------------------------------------------------
	//		登場モンスターのステータス生成(召喚)
	//--------------------------------------------------------------
	private void shoukan_mon_set( GameLib app,int mon_no )
	{
		// Loads the data file into app.any_buff, then builds one monster record in
		// app.monster_dat_tbl_uni. Columns 0-5 come from monster_dat_tbl2 and the action words
		// after them come from the file.
		string	filename = string.Format ("set1_{0:D3}",22);			// データファイルは22番に固定
		int		i,wk,mon_cnt;
		//---
		int len = file_read (filename,app.any_buff,0,524288);
		// The header holds two little-endian 16-bit counts in bytes 0-1 and 2-3. The second one,
		// wk, is the number of 32-bit action words stored per monster.
		mon_cnt = (((int)app.any_buff[1]&0xff)<< 8)|(int)app.any_buff[0]&0xff;		// モンスターの数
		wk		= (((int)app.any_buff[3]&0xff)<< 8)|(int)app.any_buff[2]&0xff;		// データブロック数
		int		mon_no2			= mon_no;
		for( i = 0; i <= 5; i++)							// モンスターの基本データ
		{
			app.monster_dat_tbl_uni[i] = monster_dat_tbl2[mon_no2][i];
		}
		for( i = 0; i < wk; i++ )								// モンスターの行動データ
		{
			// len is reused as a byte offset: past the 4-byte header, wk words per monster in
			// monster-number order. With wk = 10, mon_no2 = 3 and i = 2, the word starts at 4 + 32
			// * 4 = 132, and its four bytes are joined little-endian.
			len = 4 + ( ( mon_no2 * wk ) + i ) * 4;
			app.monster_dat_tbl_uni[6 + i] = ( ( (int)app.any_buff[len+3] & 0xff ) << 24 ) 
				| ( ( (int)app.any_buff[len+2] & 0xff ) << 16 )
				| ( ( (int)app.any_buff[len+1] & 0xff ) <<  8 )
				| ( (int)app.any_buff[len+0] & 0xff );
		}
	
	}
	//-----------------------------------------------------------
	//		登場モンスターのステータス生成
	//-----------------------------------------------------------
	private void monster_set( GameLib app,int tbl_idx )
	{
		// Uses the same file layout as shoukan_mon_set, but for every occupied formation slot.
		// After the header is read, mon_cnt and mst_cnt are reused as a loop index and a byte
		// offset.
		int			i,ii,j,k,mon_cnt,mst_cnt;
		string		filename = string.Format ("set1_{0:D3}", 22 );			// データファイルは22番に固定
		//---
		mon_cnt = file_read (filename,app.any_buff,0,524288);
		mst_cnt = (((int)app.any_buff[1]&0xff)<< 8)|(int)app.any_buff[0]&0xff;		// モンスターの数
		ii		= (((int)app.any_buff[3]&0xff)<< 8)|(int)app.any_buff[2]&0xff;		// データブロック数
		//-----------
		k = 0;
		// k advances only for slots holding a monster number, so the records are packed. With
		// slots 5, -1, 7, monster 5 goes to row 0 and monster 7 to row 1. Rows of monster_dat_tbl
		// therefore follow enemy order, not formation slot.
		for( i=0; i< 6; i++ )
		{
			j = app.now_monster_group_tbl[i];
			if( j >= 0 )
			{
				for( mon_cnt = 0; mon_cnt <= 5; mon_cnt++)		// モンスターの基本データ
				{
					app.monster_dat_tbl[k][mon_cnt] = monster_dat_tbl2[j][mon_cnt];
				}
				// Column 3 of the base data is also kept as the enemy level; skill_steal_set
				// passes it to btl_wep_get.
				app.btl_emy_lv[k] = (short)monster_dat_tbl2[j][3];	// 敵のレベル
				for( mon_cnt = 0; mon_cnt < ii; mon_cnt++ )		// モンスターの行動データ
				{
					mst_cnt = 4 + ( ( j * ii ) + mon_cnt ) * 4;
					app.monster_dat_tbl[k][6 + mon_cnt] 
						= ( ( (int)app.any_buff[mst_cnt+3] & 0xff ) << 24 ) 
						| ( ( (int)app.any_buff[mst_cnt+2] & 0xff ) << 16 )
						| ( ( (int)app.any_buff[mst_cnt+1] & 0xff ) <<  8 )
						| ( (int)app.any_buff[mst_cnt+0] & 0xff );
				}
				k++;
			}
		}
	}


	/*-------------------------------------
			ステータス文字列セット
	-------------------------------------*/
	private void btl_msg_set( GameLib app,int sp_idx, int time )
	{
		// The table has one entry, so sp_idx must be 0. Any other index throws
		// IndexOutOfRangeException before btl_msg_log_set is reached.
		string[] sp_state_str = new []{
			string.Empty,
		};
		//---
		btl_msg_log_set( app, string.Empty,sp_state_str[sp_idx],time );
	}




	/*-------------------------------
		ヘイト反射の有無チェック
	-------------------------------*/
	private int reflect_chk( GameLib app,int idx )
	{
		// Returns 1 only when the target has status bit 0x00002000 and btl_com_dat is 2; every
		// other case returns 0. In the first test && binds tighter than ||. So the early exit
		// needs command 2 with a skill column 8 of KEY_DIR_27 or 135, or else a skillIdxSta from
		// 61 to 96 under any command.
		int		flg = 0;
		//-----
		if( app.btl_com_dat==2 &&( skill_data_tbl[app.skillIdxSta][8]== KEY_DIR_27||skill_data_tbl[app.skillIdxSta][8]==135) ||  ( app.skillIdxSta >= 61 && app.skillIdxSta < 97 ) )		// アストロンか狂乱命令「すべてはお前のせいだ」「贄たちよ」なら
		{
			return flg;
		}
		//-----
		if( ( app.btl_chr_flg[idx] & 0x00002000 ) != 0 )	// 反射ステータスあり
		{
			flg = 1;
			if( app.btl_com_dat != 2 )		// 通常攻撃なら 反射を解く
			{
				flg = 0;
			}
		}
		//--
		return flg;
	}
	/*-------------------------------
		敵描画時のハレーション描画
	-------------------------------*/
	private void emy_draw_ptn_sub( GameLib app, int idx, int ptn, int ptn2, int x, int y, int flg, int kage_flg )
	{
		int		i,z_flg;
		//---
		z_flg			= flg;
		// sysTim % 20 indexes fuyuu_pos_ofs, so the float offset repeats every 20 frames.
		float	val		= fuyuu_pos_ofs[ app.sysTim % 20 ];			// 何フレームの周期で揺らすか
		i = emy_draw_rate_get( app, idx );// 出現率
		flg = z_flg;
		if( flg == 0 && ( app.btl_chr_flg2[idx] & SYS_KEY_BUTTON_MOVE_END ) != 0 )
		{
			flg = 1;
		}
		//--
		if( ( app.btl_chr_flg2[idx] & 0x00000004 ) != 0 && app.btl_emy_no[idx-app.btl_ply_max] != 0 && app.btl_emy_no[idx-app.btl_ply_max] != 1 && app.btl_emy_no[idx-app.btl_ply_max] != 355 && GSYS.cobj_data_obj[13+idx-app.btl_ply_max] != null )
		{
			// Applies only to floating enemies (btl_chr_flg2 bit 0x4) whose number is not 0, 1 or
			// 355 and whose scene object exists. For enemy slot s = idx - btl_ply_max, object 13 +
			// s is the body and 36 + s is moved below.
			Vector3		p;				// 空中で浮く
			p = GSYS.cobj_data_obj[13+idx-app.btl_ply_max].transform.position;
			// The previous frame's offset is removed before the new one is added, so the height
			// swings around its base instead of drifting. kp_add_fuyuu_ofs_y keeps the offset for
			// the next call.
			p.y -= app.kp_add_fuyuu_ofs_y[idx];
			p.y += val;
			GSYS.cobj_data_obj[13+idx-app.btl_ply_max].transform.position = p;
			// Object 36 + s gets a local y of -0.1 - val, moving opposite to the offset just added
			// to the body.
			GSYS.cobj_data_obj[36+idx-app.btl_ply_max].transform.localPosition = new Vector3 ( 0f,-0.1f-val,0f );
			app.kp_add_fuyuu_ofs_y[idx] = val;
		}
		g3d_req(GSYS.cobj_data_obj[13+idx-app.btl_ply_max]);//敵の描画要請。
		// The movement animation is skipped only when all three hold: column 21 has the
		// SYS_KEY_BUTTON_ON bit, the enemy number is 269 or above, and btl_chr_agl is 0.
		if( ( app.monster_dat_tbl[idx-app.btl_ply_max][21] & SYS_KEY_BUTTON_ON ) == 0 || app.btl_emy_no[idx-app.btl_ply_max] < 269 || app.btl_chr_agl[idx] != 0 )	// モンスターの処理
		{
			btl_emy_ani_ctrl( app, idx-app.btl_ply_max, -1 );	// 移動アニメ
			
		}
		flg = z_flg;
		// trans_mode is reset to 0 on every call.
		app.trans_mode		= 0;
	}
	/*-------------------------------------
		敵描画時の出現率取得
	-------------------------------------*/
	private int emy_draw_rate_get( GameLib app, int idx )
	{
		// Always returns 100.
		int		i = 100;
		return( i );
	}
	/*-------------------------------------
			敵名前取得
	-------------------------------------*/
	private string emy_name_get( GameLib app,int idx )
	{
		// Mode 1 enables the level suffix in emy_name_get_sub.
		return emy_name_get_sub( app, idx, 1);
	}
	private string emy_name_get_sub( GameLib app,int idx,int mode )
	{
		// Player indices, those below btl_ply_max, get an empty string. For enemies the name is
		// built in order: prefix, base name, optional level, optional leader word.
		string	p = string.Empty;
		//------------
		if( idx >= app.btl_ply_max)
		{
			if( app.btl_esc_flg )
			{
				// Size prefixes are tried only when btl_esc_flg is set. 0x00400000 takes
				// precedence over 0x01000000, while 0x08000000 is added on top, so a size word and
				// the metal word can appear together. The English words end in a space so the next
				// part stays separated.
				if( ( app.btl_chr_flg2[idx] & 0x00400000 ) != 0 )
				{
					if( japan )
					{
						p = "ギガ";
					}
					else
					{
						p = "Titan ";
					}
				}
				else if( ( app.btl_chr_flg2[idx] & 0x01000000 ) != 0 )
				{
					if( japan )
					{
						p = "プチ";
					}
					else
					{
						p = "Dwarf ";
					}
				}
				if( ( app.btl_chr_flg2[idx] & 0x08000000 ) != 0 )
				{
					if( japan )
					{
						p += "かちん";
					}
					else
					{
						p += "Metal ";
					}
				}
			}
			//-------
			if( app.btl_emy_no[idx-app.btl_ply_max] >= 269 && app.btl_emy_no[idx-app.btl_ply_max] < 275 && app.btl_chr_agl[idx] == 0 )
			{
				// Numbers 269 to 274 with btl_chr_agl 0 take their name from the box tables at
				// number - 269, so those tables need six entries. Every other enemy uses
				// btl_mon_name.
				if( japan )
				{
					p += hako_name_tbl[app.btl_emy_no[idx-app.btl_ply_max]-269];
				}
				else
				{
					p += e_hako_name_tbl[app.btl_emy_no[idx-app.btl_ply_max]-269];
				}
			}
			else
			{
				p += app.btl_mon_name[idx-app.btl_ply_max];
			}
			//--------
			if( mode != 0 )
			{
				// The level suffix needs a nonzero mode, a matching scr_hensu[317] and an enemy
				// number outside the listed ones. It shows btl_toppa_klv + 1, so a stored 0 reads
				// as level 1.
				if( app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 195)
				{
					if( app.btl_emy_no[idx-app.btl_ply_max] != 999 && app.btl_emy_no[idx-app.btl_ply_max] != 999 && app.btl_emy_no[idx-app.btl_ply_max] != 999 && app.btl_emy_no[idx-app.btl_ply_max] != 330 )
					{
						if( japan )
						{
							p = p + "Ｌｖ"+get_str_large_num( app,app.btl_toppa_klv+1,1 );
						}
						else
						{
							p = p + "Lv"+get_str_large_num( app,app.btl_toppa_klv+1,1 );
						}
					}
				}
			}
			//--
			if( ( app.btl_chr_flg2[idx] & 0x04000000 ) != 0 )	// 隊長
			{
				// The 0x04000000 flag appends the leader word last, after any level text.
				if( japan )
				{
					p += "隊長";
				}
				else
				{
					p += "Leader ";
				}
			}
		}
		return( p );
	}
	/*-------------------------------
		武器ブースト出現率取得
	-------------------------------*/
	private int datk_rand_get( GameLib app, int idx )
	{
		// Returns a percentage: 100 when equipment effect 72 is found for idx, else 0.
		int		flg = 0;
		//-------
		if( soubi_kouka_chk( app,idx,72 ) != 0 )		// トランスブースト装備チェック
		{
			flg = 100;											// 必ずトランスブーストに突入
		}
		//---
		return( flg );
	
	}

	/*-------------------------------------
			攻撃先選択可/不可　「単体のみ」
	-------------------------------------*/
	private int btl_atk_chk( GameLib app, int tag )
	{
		// Returns 1 when tag cannot be chosen as a single target, and 0 when it can.
		int		flg = 0,type_wk;
		//---------------
		type_wk = atk_hani_chg_soubi_chk( app, app.btl_act_que_tbl[0], -1);
		// type_wk is the range change from the first queued actor's equipment. It only counts for
		// btl_com_dat 1; a value of 1 or 2 then makes every target unselectable.
		if( app.btl_com_dat != 1)						// 直接攻撃以外は範囲変更を無効にする
		{
			type_wk = 0;
		}
		//--------
		if( tag < app.btl_ply_max && ( app.btl_chr_flg[tag] & 0x010A0000 ) == 0 )	// 味方で対象フラグが無ければ 無効判定
		{
			// Reached for an ally with none of the bits in 0x010A0000 set; such an ally cannot be
			// picked.
			flg = 1;										// 選択不可
		}
		//---
		else if( app.btl_chr_pos[tag] == 0 || type_wk == 1 || type_wk == 2 || ( tag >= app.btl_ply_max && app.monster_dat_tbl[tag-app.btl_ply_max][1] == 2 ) )
		{
			// Also unselectable: a btl_chr_pos of 0, a type_wk of 1 or 2, or an enemy whose
			// monster_dat_tbl column 1 is 2.
			flg = 1;
		}
		else if( app.btl_chr_area[tag] >= 7 && area_chr_chk( app, app.btl_chr_area[tag]-3, 0 ) == 0 )
		{
			// Areas 7 and up depend on area_chr_chk for the areas in front. Area 8 is blocked when
			// the check for area 5 returns 0. Area 11 is blocked only when the checks for both 8
			// and 5 return 0.
			if( app.btl_chr_area[tag] < 10 || area_chr_chk( app, app.btl_chr_area[tag]-6, 0 ) == 0 )	// 敵　後衛配置　敵　中衛配置　前衛配置
			{
				flg = 1;
			}
		}
		//---
		return( flg );
	}
	/*-------------------------------------
			スクロール高さ取得
	-------------------------------------*/
	private int get_item_draw_height( GameLib app )
	{
		// Gives one row per entry in get_item_cnt, plus one extra row when the count is positive.
		// The inner loop only walks seenIndex down to -1, so every entry passes the seenIndex < 0
		// test: 3 entries give 4. A count of 0 gives 0.
		int			partyId,seenIndex,height = 0;
		//---
		for( partyId=0; partyId < app.get_item_cnt; partyId++ )
		{
			seenIndex = partyId-1;
			for( ; seenIndex >= 0; seenIndex-- )
			{
			}
			if( seenIndex < 0 )
			{
				height++;
			}
		}
		//--
		if( app.get_item_cnt > 0 )
		{
			height++;
		}
		return( height );
	}

	/*-------------------------------------
			混乱時の攻撃対象取得
	-------------------------------------*/
	private int konran_skl_tag_chk( GameLib app, int idx, int tag, int skl_idx )
	{
		// Picks the real target under confusion. Commands 2 and 9 with a skill whose column 11 is
		// -2 return idx, the user itself. Otherwise tag is kept 20 percent of the time. The rest
		// splits in half: one half moves an enemy-aimed action to a random ally, the other moves
		// an ally-aimed action to a random enemy. The mismatched case, or a zero from
		// tag_emy_chr_chg_chk, keeps tag.
		int		i;
		int		flg = 0;
		//-------
		if( app.btl_com_dat == 2 || app.btl_com_dat == 9 )
		{
			if( skill_data_tbl[skl_idx][11] == -2 )
			{
				return( idx );
			}
		}
		//-------
		if( srnd( app ) % 100 < 20 )
		{
			return( tag );										// tagを取得対象で返して終了
		}
		//-----
		if( srnd( app ) % 100 < 50 )
		{
			flg = 1;											// 仲間戦 
		}
		//-------
		if( tag_emy_chr_chg_chk( app ) == 0)
		{
			return( tag );
		}
		//-----
		if( flg == 0 )
		{
			if( tag >= app.btl_ply_max )							// 敵に撃つ予定だった場合
			{
				// srnd % btl_ply_max picks an ally index from 0 to btl_ply_max - 1, and
				// target_reset with 1 turns it into the final target. btl_ply_max must be nonzero
				// here. The same holds for btl_emy_max in the enemy branch, which adds btl_ply_max
				// to land in the enemy range.
				i = (int)( srnd( app ) % app.btl_ply_max );				// 仲間のいずれかにかかる
				tag = target_reset( app, i, 1 );
			}
		}
		else
		{
			if( tag < app.btl_ply_max )							// 仲間に撃つ予定だった場合
			{
				i = (int)( srnd( app ) % app.btl_emy_max + app.btl_ply_max );			// 敵のいずれかにかかる
				tag = target_reset( app, i, 1 );
			}
		}
		return( tag );
	}

	/*-------------------------------------
			モンスターチェンジ盗み
	-------------------------------------*/
	private void skill_steal_set( GameLib app,int idx,int mode )
	{
		// Runs a steal or drop skill against idx: one attempt, or three when skill column 12 is 4.
		// Each attempt stores one message at steal_msg_idx while fewer than 24 are stored; a full
		// table skips the attempt. Enemy rows keep three item numbers in monster_dat_tbl columns
		// 16, 17 and 18, each guarded by one steal_end_chk flag.
		int		ii,i;
		int		rnd_rate;
		int		rnd_rate2;			// 95
		int		rnd_val;
		int		item_idx=0;
		bool	item_chk1 =false;
		bool	item_chk2=false;
		bool	steal_sel_end;
		//---
		rnd_rate	= 80;
		ii = 1;
		if( skill_data_tbl[app.skillIdxSta][13] == 99 )			// リリムのアイテム盗み専用
		{
			rnd_rate	= 100;							// キラーパンサーなら100%取得
		}
		//---
		if( skill_data_tbl[app.skillIdxSta][12] == 4 )			// ハイエナ系なら３回アイテムを落とす
		{
			ii = 3;
			rnd_rate	= 100;							// キラーパンサーなら100%取得
		}
		//--
		for( i=0; i < ii; i++ )
		{
			if( app.steal_msg_idx < 24 )						// 表示メッセージに空きがあれば
			{
				if( idx >= app.btl_ply_max )					// モンスター盗みなら
				{
					// Slot 2 is marked done whenever column 18 is -1, so the all-done test
					// below depends on slots 0 and 1.
					if( app.monster_dat_tbl[idx-app.btl_ply_max][18] == -1 )
					{
						app.steal_end_chk[idx-app.btl_ply_max][2] = true;
					}
					//--
					if( !app.steal_end_chk[idx-app.btl_ply_max][0] || !app.steal_end_chk[idx-app.btl_ply_max][1] || !app.steal_end_chk[idx-app.btl_ply_max][2] )
					{
						// rnd_val picks the item: 0-79 the first, 80 up to rnd_rate2 - 1 the
						// second, the rest the third. So column 12 of 1 splits 80/15/5. Column 12
						// of 0 always tries the first item unless an item_chk flag is set. Columns
						// 2 and 3 skip the first item: 2 splits 0-90 second and 91-99 third, and 3
						// never takes the third.
						rnd_rate2 = 95;
						if( skill_data_tbl[app.skillIdxSta][12] == 2 )		// リリム系なら指輪取得確率アップ
						{
							rnd_rate2 = 91;
						}
						//---
						if( srnd( app )%100 < rnd_rate )
						{
							// item_chk1 forces the second item and item_chk2 the third. Skill
							// columns 11 and 12 raise their chances. For column 12 of 4 the flags
							// are replaced, so the three attempts take the first, second and third
							// item in order.
							rnd_val = (int)( srnd( app ) % 100 );
							//------ たまに武器が取れたり
							if( skill_data_tbl[app.skillIdxSta][11] == 1 )		// リリム系は武器盗みやすく
							{
								if( srnd( app ) % 100 < 25 )
								{
									item_chk1 = true;
								}
							}
							else if( skill_data_tbl[app.skillIdxSta][11] == 2 )	// リリム系は防具盗みやすく
							{
								if( srnd( app ) % 100 < 15 )
								{
									item_chk2 = true;
								}
								else if( srnd( app ) % 100 < 25 )
								{
									item_chk1 = true;
								}
							}
							if( skill_data_tbl[app.skillIdxSta][12] == 3 && srnd( app ) % 100 < skill_data_tbl[app.skillIdxSta][13] )	// リリム系は防具盗みやすく
							{
								item_chk1 = true;
							}
							//-- ハイエナ盗み系なら アイテム確定
							if( skill_data_tbl[app.skillIdxSta][12] == 4 )
							{
								item_chk1 = item_chk2 = false;
								if( i == 0 )
								{
									rnd_val = 0;
								}
								else if( i == 1 )
								{
									item_chk1 = true;
								}
								else if( i == 2 )
								{
									item_chk2 = true;
								}
							}
							// -1 means nothing was taken this attempt. If the chosen item's flag
							// is already set or its column is -1, no other item is taken instead,
							// and the attempt ends with -1.
							app.steal_item_no[app.steal_msg_idx] = -1;
							steal_sel_end = false;
							if( rnd_val < 80 || skill_data_tbl[app.skillIdxSta][12] == 0 )	// 通常（盗み可能）
							{
								if( skill_data_tbl[app.skillIdxSta][12] < 2 || skill_data_tbl[app.skillIdxSta][12] == 4 )
								{
									if( !item_chk1 && !item_chk2 )
									{
										if( !app.steal_end_chk[idx-app.btl_ply_max][0] &&  app.monster_dat_tbl[idx-app.btl_ply_max][16] != -1 )		// アイテム１つ目
										{
											app.steal_item_no[app.steal_msg_idx] =(short)app.monster_dat_tbl[idx-app.btl_ply_max][16];
											app.steal_end_chk[idx-app.btl_ply_max][0] = true;
											item_idx = 0;
											
											efe_pos_set( app, idx,0 );
											effect_request( 254, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get( app, idx ), tag_pos_vec_get( app, idx ), tag_pos_vec_get( app, idx ) );
										}
										steal_sel_end = true;
									}
								}
							}
							if( !steal_sel_end && ( rnd_val < rnd_rate2 || item_chk1 ) && !item_chk2 )
							{
								if( !app.steal_end_chk[idx-app.btl_ply_max][1] &&  app.monster_dat_tbl[idx-app.btl_ply_max][17] != -1 )		// アイテム２つ目
								{
									app.steal_item_no[app.steal_msg_idx] =(short)app.monster_dat_tbl[idx-app.btl_ply_max][17];
									app.steal_end_chk[idx-app.btl_ply_max][1] = true;
									item_idx = 1;
									
									efe_pos_set( app, idx,0 );
									// Effect ids 254, 255 and 256 belong to the first, second and
									// third item. The later two pass i * 5 where the first passes
									// 0.
									effect_request( 255, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0 + (i*5), btl_efe_size_get( app, idx ) , tag_pos_vec_get( app, idx ), tag_pos_vec_get( app, idx ) );
								}
								steal_sel_end = true;
							}
							if( !steal_sel_end && skill_data_tbl[app.skillIdxSta][12] != 3 && !app.steal_end_chk[idx-app.btl_ply_max][2] && app.monster_dat_tbl[idx-app.btl_ply_max][18] != -1 )
							{
								app.steal_item_no[app.steal_msg_idx] =(short)app.monster_dat_tbl[idx-app.btl_ply_max][18];
								app.steal_end_chk[idx-app.btl_ply_max][2] = true;
								item_idx = 2;
								
								efe_pos_set( app, idx, 0 );
								effect_request( 256, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0 + (i*5), btl_efe_size_get( app, idx ), tag_pos_vec_get( app, idx ), tag_pos_vec_get( app, idx ) );
							}
							//----
							//--------- 盗んだアイテムのセット
							if( app.steal_item_no[app.steal_msg_idx] != -1 )			// 盗んだアイテムがあったら
							{
								// Item numbers 60 to 171 are weapons. They are added through
								// btl_wep_get with the enemy's level and item slot, and counter
								// 1073 is raised by 1. With no weapon room, only the cannot-carry
								// message is stored.
								if( app.steal_item_no[app.steal_msg_idx] >= 60 && app.steal_item_no[app.steal_msg_idx] < 172 )			// 盗んだ盗んだのが武器だったら
								{
									if( get_have_wep_num( app ) < get_now_wep_have_max( app ) )
									{
										app.steal_wep_set_idx[app.steal_msg_idx] = (short)btl_wep_get( app, app.steal_item_no[app.steal_msg_idx],app.btl_emy_lv[idx - app.btl_ply_max],item_idx );
										if( japan )
										{
											app.steal_msg[app.steal_msg_idx] = string.Format ("{0}を盗んだ", get_have_wep_name_code( app, app.steal_wep_set_idx[app.steal_msg_idx], 0 ) );
										}
										else
										{
											app.steal_msg[app.steal_msg_idx] = string.Format ("Stole {0}!", get_have_wep_name_code( app, app.steal_wep_set_idx[app.steal_msg_idx], 0 ) );
										}
										Update_Counter( app,1073, 1 );
									}
									else
									{
										if( japan )
										{
											app.steal_msg[app.steal_msg_idx] = string.Format ("{0}を盗んだが持ちきれない", item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
										}
										else
										{
											app.steal_msg[app.steal_msg_idx]= string.Format ("Stole {0}, but cannot carry anymore...", e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
										}
									}
								}
								else
								{
									// Other items are added through item_chk only while fewer than
									// 99 are held. A skill column 8 of 204 switches every message
									// from stolen to dropped wording.
									if( get_have_item_num( app,app.steal_item_no[app.steal_msg_idx], 0 ) < 99 )
									{
										item_chk(app,app.steal_item_no[app.steal_msg_idx],1);
										if( japan )
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0}を落とした", item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0}を盗んだ", item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
										}
										else
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0} dropped!", e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("Stole {0}!", e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
										}
									}
									else
									{
										if( japan )
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0}を落としたが持ちきれない", item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0}を盗んだが持ちきれない", item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
										}
										else
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0} dropped, but cannot carry anymore...", e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("Stole {0}, but cannot carry anymore...", e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]] );
											}
										}
									}
								}
							}
							else
							{
								// When nothing was taken, the message tells whether the enemy had
								// any item at all. The column 12 of 4 path always reports that no
								// more items are left.
								if( skill_data_tbl[app.skillIdxSta][12] != 4 )
								{
									if( app.monster_dat_tbl[idx-app.btl_ply_max][16] != -1 || app.monster_dat_tbl[idx-app.btl_ply_max][17] != -1 || app.monster_dat_tbl[idx-app.btl_ply_max][18] != -1 )
									{
										if( japan )
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0}は落とさなかった", emy_name_get( app,idx ) );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0}から盗めなかった", emy_name_get( app,idx ) );
											}
										}
										else
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx]= string.Format( "{0} did not drop anything...", emy_name_get( app,idx ) );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx]= string.Format( "Could not steal from {0}...", emy_name_get( app,idx ) );
											}
										}
									}
									else
									{
										if( japan )
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx]= string.Format ("{0}は落とす物がない", emy_name_get( app,idx ) );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は盗める物がない", emy_name_get( app,idx ) );
											}
										}
										else
										{
											if( skill_data_tbl[app.skillIdxSta][8] == 204 )
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no drop items...", emy_name_get( app,idx ) );
											}
											else
											{
												app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no items to steal...", emy_name_get( app,idx ) );
											}
										}
									}
								}
								else
								{
									if( japan )
									{
										app.steal_msg[app.steal_msg_idx]= string.Format ("{0}はこれ以上盗める物がない", emy_name_get( app,idx ) );
									}
									else
									{
										app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no more items to steal...", emy_name_get( app,idx ) );
									}
								}
							}
						}
						else if( app.monster_dat_tbl[idx-app.btl_ply_max][16] == -1 && app.monster_dat_tbl[idx-app.btl_ply_max][17] == -1 && app.monster_dat_tbl[idx-app.btl_ply_max][18] == -1 )
						{
							// If the success roll fails and the enemy has no item in any column,
							// all three flags are set, so later attempts go straight to the
							// nothing-to-steal message.
							app.steal_end_chk[idx-app.btl_ply_max][0] = true;
							app.steal_end_chk[idx-app.btl_ply_max][1] = true;
							app.steal_end_chk[idx-app.btl_ply_max][2] = true;
							if( japan )
							{
								if( skill_data_tbl[app.skillIdxSta][8] == 204 )
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は落とす物がない", emy_name_get( app,idx ) );
								}
								else
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は盗める物がない", emy_name_get( app,idx ) );
								}
							}
							else
							{
								if( skill_data_tbl[app.skillIdxSta][8] == 204 )
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no drop items...", emy_name_get( app,idx ) );
								}
								else
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no items to steal...", emy_name_get( app,idx ) );
								}
							}
						}
						else
						{
							if( japan )
							{
								if( skill_data_tbl[app.skillIdxSta][8] == 204 )
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は落とさなかった", emy_name_get( app,idx ) );
								}
								else
								{
									app.steal_msg[app.steal_msg_idx] = string.Format ("{0}から盗めなかった", emy_name_get( app,idx ) );
								}
							}
							else
							{
								if( skill_data_tbl[app.skillIdxSta][8] == 204 )
								{
									app.steal_msg[app.steal_msg_idx] = string.Format( "{0} did not drop anything...", emy_name_get( app,idx ) );
								}
								else
								{
									app.steal_msg[app.steal_msg_idx] = string.Format( "Could not steal from {0}...", emy_name_get( app,idx ) );
								}
							}
						}
					}
					else
					{
						if( japan )
						{
							if( skill_data_tbl[app.skillIdxSta][8] == 204 )
							{
								app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は落とす物がない", emy_name_get( app,idx ) );
							}
							else
							{
								app.steal_msg[app.steal_msg_idx] = string.Format ("{0}は盗める物がない", emy_name_get( app,idx ) );
							}
						}
						else
						{
							if( skill_data_tbl[app.skillIdxSta][8] == 204 )
							{
								app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no drop items...", emy_name_get( app,idx ) );
							}
							else
							{
								app.steal_msg[app.steal_msg_idx] = string.Format ("{0} has no items to steal...", emy_name_get( app,idx ) );
							}
						}
					}
				}
				else											// 仲間から盗む
				{
					if( japan )
					{
						// Targets below btl_ply_max are allies: no item moves and only the refusal
						// message is stored.
						app.steal_msg[app.steal_msg_idx] = "仲間から盗むなんてとんでもない！";
					}
					else
					{
						app.steal_msg[app.steal_msg_idx] = "Who steals from a companion?!";
					}
				}
				// The index advances once per attempt even when nothing is taken, so three
				// attempts use three message entries.
				app.steal_msg_idx++;
			}
		}
	}

	//-----------------------------------------------------------
	//		通常攻撃の計算値リセット
	//-----------------------------------------------------------
	private void nor_atk_flg_reset( GameLib app )
	{
		// Clears the hit and critical flags for indices 0 to 11, so both arrays need at least 12
		// entries.
		int		i;
		//--
		for( i=0; i < 12; i++ )
		{
			app.nor_atk_hit_flg[i]	= false;						// ヒットしたらtrue
			app.nor_atk_cri_flg[i]	= false;						// クリティカルならtrue
		}
	}
}
