/*
 * Restores play state after a save is loaded, draws modal message dialogs, sets up every character
 * and world variable for a new game, and builds and draws the save-slot summaries. game_data_init
 * fills scr_flg and scr_hensu from the ini_ tables, and load_set snapshots those two arrays into
 * mem_flg and mem_hensu. save_item_make reads each save back as 2000 flag bytes followed by 4000
 * shorts, the same sizes as scr_flg and scr_hensu. It packs the fields each slot needs into
 * sav_tmp_dat, which save_item_draw then reads for one slot at a time. dialog only stores its text
 * on a normal call; a later "rewrite" call draws it.
 */
using UnityEngine;

public partial class gameSystem {

/// <summary>
/// Rebuilds the names of the first four characters and then copies all 2000 flags and 4000
/// variables into mem_flg and mem_hensu. When qflg is false it also stores the chosen slot and
/// updates bk_gamPha. It finishes by resetting the message history.
/// </summary>
private void load_set(GameLib app, bool qflg ) {
int	ii;

	for(ii=0;ii<4;ii++) {
		name_str_set(app, ii);
	}

	app.fldNum = -1;
	app.plaNum = -1;
	app.continue_flg = 1;

	app.gamPha = 11;

	app.mini_map_pos = 255;
	app.mini_map_wait = 0;

	// The copy must come after the load has filled scr_flg and scr_hensu, because mem_flg and
	// mem_hensu start as an exact copy of them.
	for(ii=0;ii<2000;ii++) {
		app.mem_flg[ii] = app.scr_flg[ii];
	}
	for(ii=0;ii<4000;ii++) {
		app.mem_hensu[ii] = app.scr_hensu[ii];
	}

	app.sftKeyChg					= 0;
	app.btl_jump	= app.title_jump= 0;

	app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);

	app.startGameTime	= currentTimeMillis();
	app.suspendTime		= 0;
	app.map_name_idx	= -1;
	app.map_name_cancel	= 0;
	app.battle_flg		= false;

	if( !qflg ) {
		// Only values 0 to 4 are stored, matching the five slots that save_item_make builds.
		if( app.menu_sel < 5 ) {
			app.sys_save[4]	= (sbyte)app.menu_sel;
			data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
		}
		if( app.bk_gamPha == KEY_DIR_20 ) {
			app.bk_gamPha = KEY_DIR_7;
		}
	}

	// Mirrors flag 140 into sys_save, which is the same flag that save_item_make reads back from
	// byte 140 as the difficulty value.
	app.sys_save[KEY_DIR_11]	= (sbyte)app.scr_flg[140];

	app.keep_data_chk_start	= 1;
	app.debComIdx			= 0;

	msg_rireki_init(app);
}

/// <summary>
/// Counts the soft keys whose pending change value is set (not -1) and differs from the current
/// one. It returns 1 only when both keys changed, so a single change or none gives 0.
/// </summary>
private int soft_all_chg_chk(GameLib app ) {
int	cnt	= 0;

	if( app.sftKeyChg != -1 && app.sftKeyNum != app.sftKeyChg ) {
		cnt++;
	}
	if( app.sftKeyChg2 != -1 && app.sftKeyNum2 != app.sftKeyChg2 ) {
		cnt++;
	}
	if( 1 < cnt ) {
		return(1);
	}
	return(0);
}

/// <summary>
/// A call with any text other than "rewrite" only stores the text, resets joy_wait and the timer,
/// and returns. A later call with "rewrite" draws the stored text. dialogFlg picks both the dim
/// height and the row from wk_yy, so it must be 1 to 4 while drawing.
/// </summary>
private void dialog(GameLib app, string bstr) {
string	diaStr	= null;
int	ii, xx, ww, dialogStruct;
int	drawFlg	= 0;
int	yy		= 0;
int	mcol	= 0xffffff;
int[]	wk_yy={300,300,300,300};

	if( app.dialogFlg == 0 ) {
		app.now_not_flip_flg	= true;
		app.dialogFlg			= 1;
	}

	_setSoftLabel(app, 1,"");
	_setSoftLabel(app, 0,"");

	if( bstr == "rewrite" ) {
		diaStr					= app.diaStr;
		app.dialog_disp_flg		= 1;
	} else {
		app.diaStr				= bstr;
		app.joy_wait			= 5;
		app.diaTim				= app.sysTim;

		return;
	}

	dialogStruct		= KEY_DIR_2;

	// A sub line adds one more text line, and the block moves up 16 px, or 32 px when
	// dia_sub_str[0] also has text, so the extra lines still fit around the same centre.
	if( app.diaSubStr.Length > 0 ) {
		dialogStruct	+= KEY_DIR_2;
		yy				= -16;
		if( app.dia_sub_str[0].Length > 0 ) {
			yy				= -32;
		}
	}
	////
	if( app.gamPha == 0 ) {
		__setColor(app, 0);
		_fillRect( 0, 0, 960, 640 );

		if( app.draw_gage_flg != 0 ) {
			draw_gage(app, app.draw_gage_len);
		}

		ww = get_str_width(diaStr);
		if( dialogStruct != KEY_DIR_10 ) {
			xx = get_str_width(app.diaSubStr);
			if( ww < xx ) {
				ww = xx;
			}
		}

		xx = ( 960 - ww ) / 2;

		__setColor(app, 0xffffff);
		////
	} else {
		if( app.gamPha == KEY_DIR_SC_DN) {
			gctrl_v2_ctrl_draw(app);
		}
		if( app.mnuFlg != 0 ) {
			app.cptDrw |= app.mnuFlg;
		}
		//購入選択しているアイテム描画
		if( app.scr_hensu[301] != 0 ) {
			select_shop_item(app, app.scr_hensu[301]);
		}

		cock_disp(app);

		str_canvas_flush();

		// Flag 1 draws no dim layer, 2 dims the top 534 px, 3 dims the top 464 px, and any other
		// value dims the whole 640 px screen.
		if( app.dialogFlg == 1 ) {
		} else if( app.dialogFlg == 2 ) {
			fillRectRGB( 0, 0, 960, 534, 0x7f000000, 0, 1 );
		} else if( app.dialogFlg == 3 ) {
			fillRectRGB( 0, 0, 960, 464, 0x7f000000, 0, 1 );
		} else {
			fillRectRGB( 0, 0, 960, 640, 0x7f000000, 0, 1 );
		}

		window_draw(app, 8,205,944,230,8,5,100);
		// diaTim rises by one per drawn frame, so the pattern cycles through 355 to 359, changing
		// every 4 frames. For example, diaTim 9 gives 9/4%5 = 2, which draws pattern 357.
		draw_ptn(app, 281,860,355+app.diaTim/4%5);

		xx = 480;
		drawFlg = 9;

		setShadowColor(app, 0);
		mcol=0xff0000;
		app.dia_sub_str_col_num		= -1;
		sys_key_req(KEY_DIR_1,-screen_ofx,-screen_ofy,screen_width,screen_height,1,2);

		app.diaTim++;
	}
	setFont(0, KEY_DIR_18);

	__setColor(app, mcol);

	drawString_sub( app, diaStr,xx,wk_yy[app.dialogFlg-1]+yy,drawFlg );
	if( dialogStruct != KEY_DIR_2 ) {
		drawString_sub( app, app.diaSubStr,xx,wk_yy[app.dialogFlg-1]+KEY_DIR_22+yy,drawFlg );
	}

	if( app.dia_sub_str_col_num == 0 ) {
		__setColor(app, 0xffd622);
	} else if( app.dia_sub_str_col_num != -1 ) {
		__setColor(app, 0xffffff);
	}

	// The two extra lines go in rows 2 and 3 below the main line, each KEY_DIR_22 apart. Empty
	// strings are skipped, but they still keep their row.
	for(ii=0;ii<2;ii++) {
		if( app.dia_sub_str[ii].Length>0 ) {
			drawString_sub( app, app.dia_sub_str[ii],xx,wk_yy[app.dialogFlg-1]+(ii+2)*KEY_DIR_22+yy,drawFlg );
		}
	}

	setFont(0, KEY_DIR_10);
}

/// <summary>
/// Clears all flags and variables and then fills the values for eight characters from the rows of
/// ini_ply_data. Column 0 and columns 1 to 3 are copied directly. Columns 4 to 6 are equipped into
/// slots 0 to 2, and columns 7 to 13 are set as bits in each character's 15-bit field at 602+ii*15.
/// A negative entry means nothing is equipped or set.
/// </summary>
private void game_data_init(GameLib app) {
int	ii, jj, kk;

	int[]	zoku_addr_tbl={896,904,912,920,928};

	app.plyIdx				= 0;

	for(ii=0;ii<2000;ii++) {
		app.scr_flg[ii]		= 0;
	}
	for(ii=0;ii<4000;ii++) {
		app.scr_hensu[ii]	= 0;
	}

	sint_set(app, app.scr_hensu, 308, 300);
	wep_work_init(app);
	bcombo_data_init(app);

	for(ii=0;ii<8;ii++) {
		app.scr_hensu[738+ii]	= (short)ini_ply_data[ii][0];
		app.scr_hensu[514+ii]	= -1;
		app.scr_hensu[522+ii]	= -1;
		app.scr_hensu[530+ii]	= -1;
		app.scr_hensu[466+ii]	= -1;

		app.scr_hensu[872+ii*3]	= (short)ini_ply_data[ii][1];
		app.scr_hensu[873+ii*3]	= (short)ini_ply_data[ii][2];
		app.scr_hensu[874+ii*3]	= (short)ini_ply_data[ii][3];

		app.scr_hensu[538+ii]	= 0;
		app.scr_hensu[984+ii]	= 0;
		app.scr_hensu[992+ii]	= 0;

		lvup_dat_set(app, ii, 2);

		app.scr_hensu[792+ii]	= 900;
		app.scr_hensu[800+ii]	= 300;

		if( ini_ply_data[ii][4] >= 0 ) {
			item_soubi(app, 0,-1,ii,ini_ply_data[ii][4],0);
		}

		if( ini_ply_data[ii][5] >= 0 ) {
			item_soubi(app, 1,-1,ii,ini_ply_data[ii][5],0);
		}
		if( ini_ply_data[ii][6] >= 0 ) {
			item_soubi(app, 2,-1,ii,ini_ply_data[ii][6],0);
		}

		for(jj=7;jj<=13;jj++) {
			if( ini_ply_data[ii][jj] >= 0 ) {
				// The bit number is the table value plus 1, so a table value of 0 sets bit 1.
				sint_bit_set(app, app.scr_hensu, 602+ii*15, 15, ini_ply_data[ii][jj]+1, 1);
			}
		}
		if( ii == 2 ) {
			Update_Counter(app, 1039, 0);
		}

		sint_set2(app, app.scr_hensu, 394+ii, 1115+ii, chr_para_get(app, ii, 8));
		// Entry 410+ii becomes the sum of entries 418, 554 and 730 for that character.
		// save_item_make shows the same sum on the slot summary.
		app.scr_hensu[410+ii]	= (short)(app.scr_hensu[418+ii]+app.scr_hensu[554+ii]+app.scr_hensu[730+ii]);

		for(kk=0;kk<3;kk++) {
			app.scr_hensu[zoku_addr_tbl[kk]+ii]	= ini_zoku_data[ii][kk];
			app.scr_hensu[426+ii+kk*8]			= 0;
		}

		// Only the first four characters get a name here, taken from the Japanese or English
		// table.
		if( ii < 4 ) {
			if( japan ) {
				app.ply_name_tbl[ii]			= chr_name_tbl[ii];
			} else {
				app.ply_name_tbl[ii]			= e_chr_name_tbl[ii];
			}
			name_data_set(app, app.ply_name_tbl[ii], ii);
		}
		app.scr_hensu[1013+ii]	= 2;
		app.scr_hensu[776+ii]	= 0;
		app.scr_hensu[784+ii]	= 0;
		app.scr_hensu[768+ii]	= 0;
	}

	app.scr_hensu[275]			= 9999;
	app.scr_hensu[293]			= 9999;
	app.scr_hensu[299]			= 0;

	app.scr_flg[140]			= 0;

	app.sys_save[KEY_DIR_11]	= (sbyte)app.scr_flg[140];
	data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);

	app.scr_hensu[260]			= 0;
	app.scr_hensu[1114]			= app.scr_hensu[260];
	sint_bit_set(app, app.scr_hensu, 312, 3, 1, 1);
	// Entries 269 to 274 hold the party list, which save_item_make reads back. -1 marks an empty
	// place, and character 0 starts alone in the first place.
	for(ii=0;ii<6;ii++) {
		app.scr_hensu[269+ii]	= -1;
	}
	app.scr_hensu[269] = 0;

	app.encounter_init_flg			= 1;

	app.scr_hensu[88] = 99;

	app.scr_hensu[258]		= -1;
	app.scr_hensu[98]		= -1;

	app.scr_hensu[393]		= 0;

	app.scr_hensu[762]		= 111;

	app.scr_hensu[1000]		= 0;

	have_item_list_init(app);
	effect_work_init();

	app.scr_flg[60]			= 1;
	app.scr_flg[101]		= 0;
	app.keep_data_chk_start	= 1;
	app.ship_chk_cancel		= 0;
	app.gchr_talk_id		= -1;

	// When sys_save[81] is set and the player holds none of item 313, the code calls item_chk for
	// that item.
	if( app.sys_save[81] != 0 ) {
		if( get_have_item_num(app, 313,0) == 0 ) {
			item_chk(app, 313,1);
		}
	}

	if( shared_data.crack_flg == 0 ) {
		app.scr_flg[KEY_DIR_15]	= 0;
	} else {
		app.scr_flg[KEY_DIR_15]	= 1;
	}

	app.scr_hensu[59]		= 0;

	// Flag 185 becomes 2 when crack_flg is set, 1 when only sys_save[KEY_DIR_18] is set, and 0
	// otherwise.
	app.scr_flg[185] = 0;
	if( shared_data.crack_flg != 0 ) {
		app.scr_flg[185]	= 2;
	} else if( app.sys_save[KEY_DIR_18] != 0 ) {
		app.scr_flg[185]	= 1;
	}

	app.scr_flg[137]		= 1;
	app.scr_flg[177]		= 1;
}


/// <summary>
/// Loads the five save slots and packs each one's summary into sav_tmp_dat and sav_tmp_dat_name.
/// Slots 0 to 2 use file ids 0 to 2, and slots 3 and 4 use file ids 5 and 6. The load index is 2
/// plus the file id, so slot 4 loads index 8.
/// </summary>
private void save_item_make(GameLib app ) {
int		ii, jj, kk, short_idx, idx;
short	code;

	int[]	fileIdTbl	={0,5};
	sbyte[]	tmp_bsave	= new sbyte[2000];
	short[]	tmp_save	= new short[4000];

	for(ii=0;ii<5;ii++) {
		if( ii < 3 ) {
			if( japan ) {
				app.menu_one_page_data[ii]	= string.Format("データ．{0}",get_str_large_num(app, ii+1, 1));
			} else {
				app.menu_one_page_data[ii]	= string.Format("File {0}",get_str_large_num(app, ii+1, 1));
			}
			idx		= fileIdTbl[0]+ii;
		} else {
			if( japan ) {
				app.menu_one_page_data[ii]	= string.Format("データ．{0}",get_str_large_num(app, ii+1, 1));
			} else {
				app.menu_one_page_data[ii]	= string.Format("File {0}",get_str_large_num(app, ii+1, 1));
			}
			idx		= fileIdTbl[1]+(ii-3);
		}
		if( data_idx_load(app, app.any_buff,2+idx,10000) > 0 ) {
			data_move_byte2byte( tmp_bsave, app.any_buff , 0 , 0    , 2000 );
			data_move_byte2short( tmp_save , app.any_buff , 0 , 2000 , 4000 );
			// Bit 0 marks the slot as used, and bits 1 and 2 hold the low two bits of variable 90.
			// For example, a value of 2 gives 1|(4&6) = 5, which save_item_draw decodes as
			// (5&6)>>1 = 2.
			app.sav_tmp_dat[ii][0]					= (short)(1|(tmp_save[90]<<1)&6);

			app.sav_tmp_dat[ii][1]					= (sbyte)(tmp_save[260]);
			app.sav_tmp_dat[ii][2]					= (short)(tmp_save[284]);
			// Minutes go in the high byte and seconds in the low byte. For example, 125 seconds
			// gives 2<<8|5 = 517, which save_item_draw splits back into 2 and 5.
			app.sav_tmp_dat[ii][3]					= (short)(tmp_save[285]/60<<8|tmp_save[285]%60);		// プレイ 分 秒
			app.sav_tmp_dat[ii][4]					= (short)(tmp_save[765]);
			app.sav_tmp_dat[ii][5]					= 0;
			app.sav_tmp_dat[ii][6]					= (short)(tmp_save[308]);
			app.sav_tmp_dat[ii][7]					= (short)(tmp_save[309]);
			app.sav_tmp_dat[ii][USER_KEY_BUTTON_MAX] = (sbyte)(tmp_bsave[140]);

			for(jj=0;jj<6;jj++) {
				int	chr	= app.sav_tmp_dat[ii][8+jj]	= tmp_save[269+jj];
				// Only characters 0 to 5 are summarised. Any other party entry keeps its raw value
				// but gets no stats or name.
				if(  chr>= 0 && chr<6 ) {
					app.sav_tmp_dat[ii][KEY_DIR_2+jj]	= tmp_save[738+chr];
					sint_set2(app, app.sav_tmp_dat[ii],KEY_DIR_10+jj,89+jj,sint_get2(app, tmp_save,394+chr,1115+chr));	// HP
					app.sav_tmp_dat[ii][KEY_DIR_18+jj]	= tmp_save[410+chr];		// MAXHP
					app.sav_tmp_dat[ii][KEY_DIR_26+jj]	= tmp_save[864+chr];		// LV
					sint_set2(app, app.sav_tmp_dat[ii],KEY_DIR_SHARP+jj,97+jj,sint_get2(app, tmp_save,402+chr,1123+chr)
							 +sint_get2(app, tmp_save,546+chr,1131+chr)+sint_get2(app, tmp_save,722+chr,1139+chr));		// ATK
					app.sav_tmp_dat[ii][KEY_DIR_MAX+jj]	= (short)(tmp_save[418+chr]+tmp_save[554+chr]+tmp_save[730+chr]);	// MAXATK
					app.sav_tmp_dat[ii][105+jj]			= (short)(tmp_save[800+chr]);		// EXP
					app.sav_tmp_dat[ii][113+jj]			= (short)(tmp_save[792+chr]);		// NEXTEXP
					if( chr == 0 ) {
						app.sav_tmp_dat[ii][65+jj]			= 0;
					} else {
						app.sav_tmp_dat[ii][65+jj]			= (short)(tmp_save[KEY_DIR_25+chr-1]);
					}
					app.sav_tmp_dat_name[ii][jj]		= "";
					// Each name has 10 character codes stored as two little-endian bytes at byte
					// 1112+chr*20. For example, character 2 starts at byte 1152. A code of -1 is
					// skipped.
					for(kk=0;kk<10;kk++) {
						short_idx			= 1112+chr*10*2;
						code				= (short)((tmp_bsave[short_idx+kk*2+0]&0xff)|((tmp_bsave[short_idx+kk*2+1]&0xff)<<8));
						if( code != -1 ) {
							app.sav_tmp_dat_name[ii][jj]		+= name_str_tbl[code];
						}
					}
				}
			}
		} else {
			// An empty slot is marked 0, shows the map name at index KEY_DIR_27, and uses
			// difficulty entry 1.
			app.sav_tmp_dat[ii][0]					= 0;
			app.sav_tmp_dat[ii][1]					= KEY_DIR_27;
			app.sav_tmp_dat[ii][USER_KEY_BUTTON_MAX] = 1;
		}
	}
}

/// <summary>
/// Draws the summary for slot idx. The action button and the party stats appear only while the menu
/// is not sliding (menu_pos_add_x and menu_pos_spd_x both 0), and the party stats only for the
/// selected slot.
/// </summary>
private void save_item_draw(GameLib app, int idx,int x,int y,int sel) {
int		ii, jj, cnt;
int		wk_y	= 0;

	if( app.menu_pos_add_x == 0 && app.menu_pos_spd_x == 0 ) {
		jj	= 8;
		__setColor(app, 0x949494);
		setShadowColor(app, 0);
		{
			int	msk	= KEY_DIR_ANA_ALL;
			// The button stays grey with mask KEY_DIR_ANA_ALL only in load mode (selSys not 0) on
			// an empty slot. Otherwise it is white with mask 100.
			if( app.selSys == 0 || app.sav_tmp_dat[sel][0] != 0 ) {
				__setColor(app, 0xffffff);
				msk	= 100;
				if( app.sys_save[KEY_DIR_17] != 0 ) {
					if( app.sys_menu_pha == KEY_DIR_11 || app.sys_menu_pha == KEY_DIR_7 ) {
						jj	|= 16384;
					}
					__setColor(app, 0xffff00);
				}
			}

			if( ( (app.gamPha == KEY_DIR_7 || app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_20) && app.sys_menu_pha == KEY_DIR_7 ) ||
			    ( (app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN) && app.sys_menu_pha == KEY_DIR_11 || app.gamPha == KEY_DIR_2) ) {
				// The button's touch area is registered only in the listed phases and only while
				// genCnt is 0. In every other case the window is still drawn.
				if( app.genCnt == 0 ) {
					window_draw(app, 326,y+354,310,70,jj,3,msk);
					sys_key_req(KEY_DIR_4,326,y+354,310,70,1,2);
				} else {
					window_draw(app, 326,y+354,310,70,jj,3,msk);
				}
			} else {
				window_draw(app, 326,y+354,310,70,jj,3,msk);
			}

			if( japan ) {
				if( app.selSys == 1 ) {
					drawString_sub( app, "ロードをする",x,y+354+KEY_DIR_11,9 );
				} else {
					drawString_sub( app, "セーブをする",x,y+354+KEY_DIR_11,9 );
				}
			} else {
				if( app.selSys == 1 ) {
					drawString_sub( app, "Load",x,y+354+KEY_DIR_11,9 );
				} else {
					drawString_sub( app, "Save",x,y+354+KEY_DIR_11,9 );
				}
			}
		}
	}

	__setColor(app, 0xffffff);
	setShadowColor(app, 0);
	cnt		= 8;
	if( app.menu_pos_add_x == 0 && app.menu_pos_spd_x == 0 && idx == sel) {
		if( app.sav_tmp_dat[sel][0] != 0 ) {
			jj	= 0;
			// Counts the used places among the first four so the row can be centred. With three
			// members, the x positions are 180, 380 and 580.
			for(ii=0;ii<4;ii++) {
				if( app.sav_tmp_dat[idx][8+ii] >= 0 ) {
					jj++;
				}
			}
			for(ii=0;ii<4;ii++) {
				int	chr	= app.sav_tmp_dat[idx][8+ii];
				if( chr >= 0 ) {
					app.save_item_chr_idx			= (short)ii;
					ply_stat_one_draw(app, 380-100*(jj-1)+ii*200,544+wk_y,chr ,10, 0);
				}
			}
		}
	}

	__setColor(app, 0xffb000);
	setShadowColor(app, 0);

	drawString_sub( app, app.menu_one_page_data[idx],x,y+64,9 );
	if( japan ) {
		drawString_sub( app, "進行中のＳＴＯＲＹ",x,y+150,9 );
		drawString_sub( app, "プレイ時間",x,y+278,9 );
	} else {
		drawString_sub( app, "Current:",x,y+150,9 );
		drawString_sub( app, "Playtime:",x,y+278,9 );
	}

	__setColor(app, 0xffffff);
	setShadowColor(app, 0);

	if( app.sav_tmp_dat[idx][0] != 0 ) {
		if( japan ) {
			drawString_sub( app, map_str[(int)app.sav_tmp_dat[idx][1]],x,y+98,cnt|1 );
		} else {
			drawString_sub( app, e_map_str[(int)app.sav_tmp_dat[idx][1]],x,y+98,cnt|1 );
		}

		__setColor(app, 0xffffff);
		// Gold is rebuilt from two 16-bit halves. For example, a high half of 1 and a low half of
		// 500 give 65536+500 = 66036.
		draw_kazu_str_sub(app,(app.sav_tmp_dat[idx][7]& 0xffff)<<16|app.sav_tmp_dat[idx][6]&0xffff				//ゴールド表示
										  ,1,x+364-KEY_DIR_9,y+356,1,8,KEY_DIR_5);
		__setColor(app, 0xffba00);
		if( japan ) {
			drawString_sub( app, "ＧＯＬＤ", x+364,y+356,8 );
		} else {
			drawString_sub( app, "Gold", x+364,y+356,8 );
		}

		__setColor(app, 0xffffff);
		if( app.sav_tmp_dat[idx][4] >= 0 ) {

			// The number shown is the quest's position in quest_narabi_tbl plus 1. An id missing
			// from that table gives an IndexOf result of -1, so it shows 0.
			ii	= System.Array.IndexOf(quest_narabi_tbl, app.sav_tmp_dat[idx][4]);
			if( japan ) {
				drawString_sub(app, "ＮＯ．"+get_str_large_num(app, ii+1,1),x,y+184+wk_y,9 );
				drawString_sub(app, get_pname_chg(app, quest_name_tbl[app.sav_tmp_dat[idx][4]]),x,y+218+wk_y,9 );
			} else {
				drawString_sub(app, "No. "+get_str_large_num(app, ii+1,1),x,y+184+wk_y,9 );
				drawString_sub(app, get_pname_chg(app, e_quest_name_tbl[app.sav_tmp_dat[idx][4]]),x,y+218+wk_y,9 );
			}

		}
		time_draw(app, x+66,y+302,1,app.sav_tmp_dat[idx][2],app.sav_tmp_dat[idx][3]>>8&255,app.sav_tmp_dat[idx][3]&255);

		__setColor(app, 0xffb000);
		// Decodes the two bits packed in save_item_make: 1 or 3 draws a diamond, 2 draws a square,
		// and 0 draws no mark.
		if( ((app.sav_tmp_dat[idx][0]&6)>>1) == 1 || ((app.sav_tmp_dat[idx][0]&6)>>1)==3 ) {
			if( idx < 3 ) {
				drawString_sub(app, "◆",x-100,y+64,cnt);
			} else {
				drawString_sub(app, "◆",x-100,y+64,cnt);
			}
		} else if( ((app.sav_tmp_dat[idx][0]&6)>>1) == 2 ) {
			if( idx < 3 ) {
				drawString_sub(app, "■",x-100,y+64,cnt);
			} else {
				drawString_sub(app, "■",x-100,y+64,cnt);
			}
		}

		{
		int wkx;
			// opt_dat_idx[7] chooses the option row, and the slot's saved value picks the label to
			// show.
			jj	= opt_dat_idx[7];
			setFont(0, KEY_DIR_10);
			if( japan ) {
				drawString_sub(app, "難易度：",wkx=x-480+KEY_DIR_16,y+356,cnt);
				__setColor(app, 0xffffff);
				drawString_sub(app, opt_dat_str[jj][app.sav_tmp_dat[idx][USER_KEY_BUTTON_MAX]],wkx + get_str_width("難易度："),y+356,cnt);
			} else {
				drawString_sub(app, "Difficulty：",wkx=x-480+KEY_DIR_16,y+356,cnt);
				__setColor(app, 0xffffff);
				drawString_sub(app, e_opt_dat_str[jj][app.sav_tmp_dat[idx][USER_KEY_BUTTON_MAX]],wkx + get_str_width("Difficulty："),y+356,cnt);
			}
		}
	} else {
		if( japan ) {
			drawString_sub( app, map_str[(int)app.sav_tmp_dat[idx][1]],x,y+98,cnt|1 );
		} else {
			drawString_sub( app, e_map_str[(int)app.sav_tmp_dat[idx][1]],x,y+98,cnt|1 );
		}

		// An empty slot shows a dashed quest line and a play time with all fields set to -1.
		drawString_sub(app, "－－－－－－－－－－",x,y+218+wk_y,9 );
		time_draw(app, x+66,y+302,1,-1,-1,-1);
	}
}
}
