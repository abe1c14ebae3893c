/*
 * Packs and unpacks multi-word integers in 16-bit save arrays and byte arrays, reads and writes
 * bit flags, and picks each map's background music. It also builds and resets the map characters
 * in the 180 per-character slot arrays, including the player, vehicles and treasure chests.
 * Rendering queues up to two top-priority sprites per frame and draws character sprites with
 * shadows, clipping and transparency. gchr_init clears the shared per-map state that gchr_Chara
 * relies on: the first chest slot tboxIdx, and the lowest-slot trackers mst_chr_idx and
 * obj_chr_idx.
 */
using UnityEngine;

public partial class gameSystem {

	//------------------------------------------------------
	// 2byte signed integer calculation addition
	// ( scrWkSint_add2 )
	//
	void sint_add2( GameLib app, short[] sdat, int idx, int idx2, int idx3, int add ) {
		
		// Treats three consecutive 16-bit words as one 48-bit value, low word first, adds to it,
		// and writes the carry back across the words.
		long chk;
		long[] c = { sdat[idx], sdat[idx2], sdat[idx3] };

		// Masking each word with 0xffff stops a negative short from sign-extending into the higher
		// fields. For example, words {0xFFFF, 0x0001, 0} give 0x1FFFF, and adding 1 gives 0x20000,
		// which is stored back as {0, 2, 0}.
		chk = ( ( ( c[0] & 0xffff ) | ( ( c[1] & 0xffff ) << 16 ) | ( ( c[2] & 0xffff ) << 32 ) ) );
		chk += add;

		sdat[idx] = (short)( chk & 0xffff );
		sdat[idx2] = (short)( ( chk >> 16 ) & 0xffff );
		sdat[idx3] = (short)( ( chk >> 32 ) & 0xffff );
	}

	void sint_add2( GameLib app, short[] sdat, int idx, int idx2, int add ) {
		
		long chk;

		// Two-word form: idx holds the low 16 bits and idx2 the high 16 bits, with the same
		// mask-add-split steps as the three-word version.
		chk = ( ( sdat[idx] & 0xffff ) | ( ( sdat[idx2] & 0xffff ) << 16 ) );
		
		chk += add;

		sdat[idx] = (short)( chk & 0xffff );
		sdat[idx2] = (short)( ( chk >> 16 ) & 0xffff );
	}

	//------------------------------------------------------
	// 2byte integer comparison calculation (64-bit calculation for 32-bit addition and subtraction is safe)
	// ( chk = scrWkSint_cmp2( sdat, idx, idx2, idx3, idx4, chk ); )
	//
	long sint_cmp2( GameLib app, short[] sdat, int idx, int idx2, int idx3, int idx4, long chk ) {

		long  work;
		// Builds a 64-bit value from four words, low word first, and returns it minus chk, so
		// callers compare by the sign of the result: negative, zero or positive.
		long[]  w = { sdat[idx], sdat[idx2], sdat[idx3], sdat[idx4] };
		
		work = ( ( ( w[0] & 0xffff ) | ( ( w[1] & 0xffff ) << 16 ) | ( ( w[2] & 0xffff ) << 32 ) | ( ( w[3] & 0xffff ) << 48 ) ) );
		
		work -= chk;

		return work;
	}

	long sint_cmp2( GameLib app, short[] sdat, int idx, int idx2, int idx3, long chk ) {

		long  work;
		// Three-word form of the same comparison, so the stored value spans 48 bits.
		long[]  w = { sdat[idx], sdat[idx2], sdat[idx3] };
		
		work = ( ( ( w[0] & 0xffff ) | ( ( w[1] & 0xffff ) << 16 ) | ( ( w[2] & 0xffff ) << 32 ) ) );
		
		work -= chk;

		return work;
	}

	int sint_cmp2( GameLib app, short[] sdat, int idx, int idx2, int chk ) {
		
		int work;
		
		// Two-word form computed in int: the low word comes from idx and the high word from idx2.
		work = ( ( sdat[idx] & 0xffff ) | ( ( sdat[idx2] & 0xffff ) << 16 ) );
		
		work -= chk;

		return work;
	}


	//------------------------------------------------------
	// transfer a range of size bytes starting with the bdat address idx to dat
	// load_bdat_data_get()
	//
	int bdat_get( GameLib app, sbyte[] bdat, int idx, int siz ) {
		
		int work;
		int i;
		
		work = 0;
			
		// Reads siz bytes little-endian by walking from the last byte down and shifting each
		// earlier byte in below it. For example, bytes {0x34, 0x12} with siz 2 give 0x1234;
		// masking with 0xff stops sbyte sign extension.
		for (i = siz - 1; i >= 0; i--) {
			work = work << 8;
			work = work | (bdat[idx + i] & 0xff);
		}

		return work;
	}


	//------------------------------------------------------
	// put the data in the area of size bytes starting at the bdat address idx
	// load_bdat_data_set()
	//
	void bdat_set( GameLib app, sbyte[] bdat, int idx, int dat, int siz ) {
		
		int i;
		
		// Writes the low byte first, then shifts dat right, so bdat_get with the same idx and siz
		// reads the value back as long as it fits in siz bytes.
		for (i = 0; i < siz; i++) {
			bdat[idx] = (sbyte)(dat & 0xff);
			idx++;
			dat = dat >> 8;
		}
	}


	//------------------------------------------------------
	// hag chip number 1-bit boolean set
	// = loadHagChipFlgSet()
	//
	void bflg_set( GameLib app, int idx, int num, int bit ) {
		
		int work;
		
		// The flag number is split into a byte offset from idx and a bit within that byte. For
		// example, num 11 gives scr_flg[idx + 1], bit 3 (mask 8).
		work = num / 8;
		num %= 8;
		
		// Any nonzero bit sets the flag, and zero clears it; the other seven bits of the byte are
		// kept.
		if (bit != 0) {
			app.scr_flg[idx + work] = (sbyte)((app.scr_flg[idx + work]) | (sbyte)(1 << num));
		}
		else {
			app.scr_flg[idx + work] = (sbyte)((app.scr_flg[idx + work]) & (sbyte)~(1 << num));
		}
	}


	//------------------------------------------------------
	// hag chip number 1-bit boolean reference
	// = loadHagChipFlgCheck()
	//
	int bflg_chk( GameLib app, int idx, int num ) {
		
		int work;
		
		// Uses the same byte and bit split as bflg_set, and returns 1 or 0 rather than the raw
		// masked bit.
		work = num / 8;
		num %= 8;
		
		if ((app.scr_flg[idx + work] & (1 << num)) != 0) {
			return 1;
		}
		else {
			return 0;
		}
	}


	//------------------------------------------------------
	// 3-byte long integer get
	// = scrWkSlong_get()
	// 
	long slong_get( GameLib app, short[] sdat, int idx ) {
		
		long work;
		long[] w = { sdat[idx], sdat[idx+1], sdat[idx+2] };
		
		// The three masked words do not overlap, so + gives the same result as |; this is the same
		// low-first 48-bit layout used by sint_add2.
		work = ( ( w[0] & 0xffff ) + ( ( w[1] & 0xffff ) << 16 ) + ( ( w[2] & 0xffff ) << 32 ) );

		return work;
	}



	//------------------------------------------------------
	// 3-byte long integer set
	// = scrWkSlong_set()
	//
	void slong_set( GameLib app, short[] sdat, int idx, long dat ) {
		
		// Stores bits 0-15, 16-31 and 32-47 of dat; any higher bits are dropped.
		sdat[idx] = (short)(dat & 0xffff);
		sdat[idx+1] = (short)((dat >> 16) & 0xffff);
		sdat[idx+2] = (short)((dat >> 32) & 0xffff);
	}


	//------------------------------------------------------
	// 3-byte long integer addition
	// = scrWkSlong_add()
	//
	void slong_add( GameLib app, short[] sdat, int idx, int add ) {
		
		long work;
		long[] w = { sdat[idx], sdat[idx+1], sdat[idx+2] };
		
		// Unpacks with the same layout as slong_get, adds, then writes all three words back so a
		// carry reaches the upper words.
		work = ( ( w[0] & 0xffff ) + ( ( w[1] & 0xffff ) << 16 ) + ( ( w[2] & 0xffff ) << 32 ) );
		
		work += add;
		sdat[idx] = (short)(work & 0xffff);
		sdat[idx+1] = (short)((work >> 16) & 0xffff);
		sdat[idx+2] = (short)((work >> 32) & 0xffff);
	}


	//------------------------------------------------------
	// vibration request (when enabled in the system settings)
	//
	void vib_time_set( GameLib app, int time ) {
		
		// sys_save[3] acts as the vibration setting, and a time of 99 suppresses the request. The
		// time value is only tested and is not passed to vib_set.
		if ((app.sys_save[3] != 0) && (time != 99)) {
			vib_set();
		}
	}

	//------------------------------------------------------
	// check if the warp has been used
	// = warpUseCheck()
	//
	int warp_use_chk( GameLib app, int chr ) {
		
		int result = 0;
		
		return result;
	}
		
	//------------------------------------------------------
	// check if there are any warps still used
	// = allWarpUseCheck()
	//
	int all_warp_use_chk( GameLib app ) {
		
		int  up;
		
		int result = 0;
		
		return result;
	}

	//------------------------------------------------------
	// BGM switching for each map
	// = mapBgmReqSet()
	//
	void map_bgm_req_set( GameLib app ) {
		
		// scr_hensu[88] is a one-shot music override: a negative value means use the map's own
		// music, 99 means stop, and any other value is played as a track number.
		if (app.scr_hensu[88] < 0) {
			
			// scr_flg[75] being set forces track 1 on every map, and map 6 does the same when
			// scr_flg[494] is 1.
			if (app.scr_flg[75] != 0) {
				bgm_req( app, 1 );
			}
			else if (app.scr_hensu[299] == 6 && app.scr_flg[494] == 1) {
				bgm_req( app, 1 );
			}
			else if (app.scr_hensu[299] <= 0) {
				bgm_req( app, 0 ); // No BGM in the world city map
			}
			else {
				// Maps are numbered from 1 in scr_hensu[299], so map 3 uses map_bgm_tbl[2].
				bgm_req( app, map_bgm_tbl[app.scr_hensu[299] - 1] );
			}
		}
		else {
			if (app.scr_hensu[88] == 99) {
				bgm_stop( app );
			}
			else {
				bgm_req( app, app.scr_hensu[88] );
			}
			// The override is cleared after one use, so the next call goes back to choosing music
			// by map.
			app.scr_hensu[88] = -1;
		}
	}

	//------------------------------------------------------
	// map character-related initialization
	// = gChrInit()
	void gchr_init( GameLib app ) {
		
		
		int  up, uv;
		
		int i;
		
		// Resets per-map player, menu and magic state before characters are created for a new map.
		app.mag_atk_cnt = 0;
		app.ply_atr_now_eve = -1;
		app.quick_save_flg = 0;
		
		app.movKey = app.magTrg = 0;
		app.scr_flg[15] = 0;
		app.iniMesFlg = 0;
		
		// scative magic selection initialization
		app.selSys = app.selMnu = app.selItm = 0;
		app.cptDrw = 0;
		app.mnuFlg = 0;
		
		// map character initialization
		for (i = 0; i < 180; i++) {
			app.gchr_flg[i] = 0;
			app.gchr_flg2[i] = 0;
		}
		
		for (i = 0; i < 4; i++) {
			app.map_item_max_keep_tbl[i][0] = 0;
			app.map_item_max_keep_tbl[i][1] = 0;
		}
		
		for (i = 0; i < 32; i++) {
			app.tbox_map_idx_tbl[i] = 0;
		}
		
		// clear mind reading work
		app.pshChr = -1;
		
		app.player_walk_end_flg = 0;
		
		// initialize linked character list
		app.eveChrCnt = 0;
		
		// clear treasure box work
		app.tboxIdx = -1;
		// tboxIdx being -1 makes gchr_Chara take the first chest it creates as the base slot for
		// chest numbering.
		app.map_tbox_idx = -1;
		app.mov_vec = app.mov_joy_old = 0;
		// Clears movement direction and the previous joystick value so no input carries over into
		// the new map.
		move_chr_init( app );
		
		// warp work initialization
		for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
			app.worp_flg[i] = 0;
		}
		app.worp_chr_idx = -1;
		app.worp_snd_flg = 0;
		
		// initialize work of the recruited person
		app.mst_chr_idx = app.obj_chr_idx = 180;
		
		// Cancel starship mode
		app.scr_hensu[84] = -1;
		
		// cancel mark
		fukidasi_ctrl( app, -1 );
		
		// cancel the parody of a monster
		for (i = 0; i < 8; i++) {
			// All eight mimic entries are set to -1, meaning none active.
			app.mimic_idx_tbl[i] = -1;
		}
				
		// female-related initialization
		kakoi_init( app );
		
		// floor switch initialization
		kotei_flo_init( app );
		
		// starship character initialization
		ship_btn_ctrl_init( app );
		
		// Compass initialization
		app.jidou_muki = -1;
		
		// automatic recovery phase is initialized
		app.heal_auto_pha = 0;

		// initialize food data
		eat_data_init( app );
		
		// Treasure chest initialization
		app.tbox_wep_param[0] = 0;
		// Clears the remaining per-map counters and flags so no move block, full-map state or
		// effect phase is left over.
		app.ply_next_move_not_cnt = 0;
		
		app.map_full_flg = 0;
		app.efe_end_next_pha = 0;

		app.tbox_wep_idx = 0;
	}

	//------------------------------------------------------
	// Character code setting for each event
	// = gChrMake()
	//
	void gchr_Chara( GameLib app, int num, short x, short y, sbyte image_num, sbyte muki, sbyte char_type, sbyte move_type, 
					short char_hp, short char_str, short char_def1, short char_def2, short char_spd, sbyte char_think, 
					sbyte char_dam, sbyte char_alp, short char_eve, sbyte char_ang ) {
		
		int up, uv;
		
		int a, uaa;
		int b, c;
		
		// lp11 holds one {gchr_flg, gchr_flg2} pair of bit masks per char_think value from 1 to 7,
		// looked up below.
		int[] lp10 = { 5, 3, 3 };
		
		short d, e;
		
		short uab;
		
		int uac, uad;
		int[][] lp11 = { new int[] { USER_KEY_BUTTON_MAX, 0 }, 
						 new int[] { SYS_KEY_BUTTON_ON, 0 }, 
						 new int[] { 128, 0 }, 
						 new int[] { 128, 8 }, 
						 new int[] { 192, 8 }, 
						 new int[] { 0x200000, 0 }, 
						 new int[] { 0x400000, 0 } };
		
		// if the number of characters is 180 or more, the event at that time will not appear
		if (num >= 180) {
			// Slots at 180 or above are outside the character arrays, so such events are not
			// created.
			return;
		}
		
		// Event coordinates arrive in tiles and are scaled by 60 to world units, so tile 3 becomes
		// 180.
		x *= 60;
		y *= 60;
		
		// hero's coordinates and orientation are from the worp setting
		// in the case of the hero and in the warp standby state
		if (num == app.plyIdx && app.worpFlg != 0) {
			// Keeps the event-given position and facing in scr_hensu 1111, 1112 and 316 before a
			// warp destination replaces them.
			app.scr_hensu[1111] = x;
			app.scr_hensu[1112] = y;
			app.scr_hensu[316] = muki;
			// specified coordinates in the case of walking last warp (not in the case of piping away)
			if (app.worpPosX >= 0) {
				x = (short)app.worpPosX;
				y = (short)app.worpPosY;
				muki = app.worpMuki;
			}
			// if you did a walk warp, it's a new map, so you need to make a quick save, so set the quick save flag
			if (app.worpFlg == 2) {
				app.worpWalk = 0;
				app.quick_save_flg = 2;
			}
			// When the hero is a wrap, the hero's wrap work will be OFF.
			app.worpFlg = 0;
		}
		
		// If MOVESPC of this character is enabled, register it here.
		app.gchr_spc[num] = -1;
		if (char_type == 5) {
			app.gchr_spc[num] = move_type;
			switch (move_type) {
				// smallest possible mode
				case (5):
				// Bounce if you can't move forward
				case (6):
					// The rewritten char_type 4 sends these characters into the sp_chr_req branch
					// further down.
					char_type = 4; // show NPC characters
                    move_type = 1;
					break;
			}
		}
		
		// even number settings
		app.gchr_eve[num] = (sbyte)char_eve;
		
		// flag initial setting
		app.gchr_flg[num] |= 1;

		app.gchr_image_num[num] = image_num;
		app.gchr_ofs_x[num] = 0;
		app.gchr_ofs_y[num] = 0;
		
		// If the argument GCHR_DEF data is larger than 100, set it as an x-axis offset in the event-specific character coordinates, and if it is 100 or less, as an offset in the main coordinates.
		if (char_def2 > 100) {
			// char_def2 has two uses: above 100 it becomes a separate x draw offset, so 105 gives
			// 5; otherwise it is added to the world x, so 20 moves the character by 20 units.
			app.gchr_ofs_x[num] = (sbyte)(char_def2 - 100);
		}
		else {
			x += char_def2;
		}
		
		// y-axis offset
		if (char_spd > 100) {
			// char_spd follows the same rule for the y axis.
			app.gchr_ofs_y[num] = (sbyte)(char_spd - 100);
		}
		else {
			y += char_spd;
		}
		
		// set character coordinates
		app.gchr_make_x[num] = d = x;
		app.gchr_make_y[num] = e = y;

		app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
		app.gchr_make_ang[num] = app.gchr_ang[num] = char_ang;
		app.gchr_move_type[num] = move_type;
		app.gchr_ptn_cnt[num] = 0;
		app.gchr_think_cnt[num] = 0;
		app.gchr_muki_chg[num] = app.gchr_act_cnt[num] = app.gchr_stp_cnt[num] = 0;
		
		// physical coordinates
		app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
		app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
		
		app.gchr_char_type[num] = char_type;
		app.gchr_atr_type[num] = 1;
		// Hit-box size is given in tiles and scaled to world units like the position.
		app.gchr_atr_size_x[num] = char_str * 60;
		app.gchr_atr_size_y[num] = char_def1 * 60;
		
		// character processing flag setting (cursor depending on growth)
		if (char_think != 0) {
			// char_think 1 to 7 picks a row of lp11 (value minus 1) and ORs its two masks into the
			// flag words.
			app.gchr_flg[num] |= lp11[char_think - 1][0];
			app.gchr_flg2[num] |= lp11[char_think - 1][1];
		}

		// Transparent flag setting (forced transparency flag)
		if (char_alp != 0) {
			// The alpha byte is read as unsigned. Values above 100 set the forced-transparency
			// flag 0x40000000 and keep the remainder, so 150 becomes 50.
			a = (int)(char_alp & 0xff);
			
			if (a > 100) {
				char_alp = (sbyte)(a - 100);
				app.gchr_flg[num] |= 0x40000000;
			}
		}
		// correct anomaly
		if (char_alp <= 0 || char_alp > 100) {
			char_alp = 100;
		}
		else if (char_alp == 1) {
			char_alp = 0;
		}
		app.gchr_alpha[num] = char_alp;

		// Hit points are given in tens, so char_hp 3 sets both current and maximum HP to 30.
		app.gchr_hp[num] = app.gchr_hp_max[num] = (short)(char_hp * 10);
		app.gchr_spd[num] = 12;
		app.gchr_bas_spd[num] = 8;
		app.gchr_make_z[num] = app.gchr_bef_z[num] = app.gchr_old_z[num] = app.gchr_object_z[num] = app.gchr_z[num] = 0;
		app.gchr_add_pru[num] = 0;
		app.gchr_add_pru_cnt[num] = 0;
		app.gchr_rot_add_frame[num] = app.gchr_rot_add[num] = 0;
		
		app.gchr_talk_flg[num] = -1;
		
		app.gchr_ang_idx[num] = 0;
		
		app.gchr_blend_add_cnt[num] = 0;
				
		// if it is your own character
		if (num == app.plyIdx) {
			
			// player character registration
			app.con_mst_flg = 0;
			
			// Loading a save restores the player position, spawn point and facing from scr_hensu
			// 294-297 and 1110 instead of the event values.
			if (app.continue_flg != 0) {					/* Continue from saved coordinates */
				short x_lp00 = app.scr_hensu[294];
				x = x_lp00;
				app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x_lp00;
				
				short y_lp00 = app.scr_hensu[295];
				y = y_lp00;
				app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y_lp00;
				
				d = app.scr_hensu[296];
				
				e = app.scr_hensu[297];
				
				muki = (sbyte)app.scr_hensu[1110];
				app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = (sbyte)app.scr_hensu[1110];
				
				char_ang = app.gchr_make_ang[num] = app.gchr_ang[num] = 0;

				app.con_mst_flg = 1;		/* Continue request */
				app.continue_flg = 0;	/* End of save load */
				app.quick_save_cansel = 0;
				app.ply_old_x = x;
				app.ply_old_y = y;
			}
			else if (app.worpWalk != 0) {							/* When waking up, warp from the on the map */
				// After a walking warp the player is moved along the facing by worpWalk/4 tiles.
				// Even facings move on x by (muki-1), so muki 0 with worpWalk 8 gives x - 120; odd
				// facings move on y by (2-muki), so muki 1 gives y + 120.
				if ((muki & 1) == 0) {
					x += (short)((muki - 1) * (app.worpWalk / 4) * 60);
					app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
				}
				else {
					y += (short)((2 - muki) * (app.worpWalk / 4) * 60);
					app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
				}
			}
			// The coordinates of the hero during staying in the world city are saved as the person in charge of the game in charge 251 and 252.
			if (app.scr_hensu[299] <= 0) {
				app.scr_hensu[251] = app.gchr_x[app.plyIdx];
				app.scr_hensu[252] = app.gchr_y[app.plyIdx];
			}
			
			// The player's own HP in this slot is fixed at 1 rather than taken from char_hp.
			app.gchr_hp[num] = 1;
			app.gchr_hp_max[num] = 1;

			// Writes the final position, spawn point and facing back to the save variables that
			// the continue path above reads on the next load.
			app.scr_hensu[294] = x;
			app.scr_hensu[295] = y;
			app.scr_hensu[296] = app.gchr_make_x[app.plyIdx] = d;
			app.scr_hensu[297] = app.gchr_make_y[app.plyIdx] = e;
			app.scr_hensu[1110] = muki;
			// chara_worp is given the final object position and facing, after any continue or
			// walking-warp adjustment.
			chara_worp(app, app.gchr_object_x[app.plyIdx], app.gchr_object_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
			
			app.gchr_flg[num] |= 0x6000;
			app.gchr_atr_type[num] = 1;
			
			app.scr_hensu[92] = app.gchr_muki[app.plyIdx];
			
			// Hero player character registration
			gctrl_play_make(app, num);
		}
		// Sasyudou
		else if (num == 1 && image_num == 101) {
			
			// This vehicle slot ignores the event position and takes its position and facing from
			// world_ride_pos_get entry 0, with the tilt reset to 0.
			short lp0s = world_ride_pos_get(app, 0, 0);
			x = lp0s;
			app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = lp0s;
			
			short lp1s = world_ride_pos_get(app, 0, 1);
			y = lp1s;
			app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = lp1s;
			
			sbyte lp1b = (sbyte)world_ride_pos_get(app, 0, 2);
			muki = lp1b;
			app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = lp1b;
			
			sbyte lp2b = 0;
			char_ang = lp2b;
			app.gchr_make_ang[num] = app.gchr_ang[num] = lp2b;

			app.gchr_flg[num] |= USER_KEY_BUTTON_MAX;
		}
		// nagaly's boat
		else if ((num == 2 && image_num == 102) || (num == 3 && image_num == 103)) {
			
			// This boat uses world_ride_pos_get entry 1 in the same way, and the rikka (slot 3) entry 2.
			short lp3s = world_ride_pos_get(app, num - 1, 0);
			x = lp3s;
			app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = lp3s;
			
			short lp6s = world_ride_pos_get(app, num - 1, 1);
			y = lp6s;
			app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = lp6s;
			
			sbyte lp4b = (sbyte)world_ride_pos_get(app, num - 1, 2);
			muki = lp4b;
			app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = lp4b;
			
			sbyte lp5b = 0;
			char_ang = lp5b;
			app.gchr_make_ang[num] = app.gchr_ang[num] = lp5b;
			
			app.gchr_flg[num] |= USER_KEY_BUTTON_MAX;
		}
		// treasure chest and alter box
		else if (image_num == KEY_DIR_MAX || image_num == 58) {
			
			// Set the opening of the treasure box
			if (app.tboxIdx == -1) {
				app.tboxIdx = num;
			}

			// The chest's bit number is its offset from the first chest slot plus the map's item
			// base a. This assumes the map's chests occupy consecutive slots.
			a = get_map_item_num(app, app.scr_hensu[299], app.scr_hensu[300]);
			b = num - app.tboxIdx + a;
			c = get_map_item_cnt(app, app.scr_hensu[299], app.scr_hensu[300]);
			
			// If the index is open and 1, the index of the treasure chest is that of the current map -tboxidx
			if (b < KEY_DIR_18 && num - app.tboxIdx < c && sint_bit_get(app, app.scr_hensu, tbx_open_hen_idx_get(app, app.scr_hensu[299]), 2, b + 1) != 0) {
				// Set the image of the treasure chest that has been opened
				tbx_open_set(app, num);
				// Opened chests are drawn with the open image and marked -1 on the mini map;
				// unopened ones are marked 3.
				mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], -1);
			}
			else {
				mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 3);
			}
			
			// The chest is recorded with map_item_max_add, passing char_dam minus 1 and the chest
			// number b.
			map_item_max_add(app, char_dam - 1, b);
		}
		// quiet person
		else if (char_type == KEY_DIR_SC_UP) {
			mini_map_point_set(app, app.gchr_x[num], app.gchr_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 2);
		}
		// waiting woman, etc.
		else if (char_type == KEY_DIR_SC_DN) {
			// This overwrites gchr_flg2 with 2 and drops any masks that char_think set above.
			app.gchr_flg2[num] = 2;

			switch (move_type) {
				// waiting woman MOVESPC: 0
				case (0):
					// Only one waiting character is kept; a later one replaces the earlier slot.
					app.worp_chr_idx = num;
					app.gchr_flg[num] |= KEY_DIR_2;
					app.gchr_char_type[num] =  2;
					app.gchr_move_type[num] = 1;
					break;
				// MOVESPC recruited person: 1
				case (1):
					// Keeps the lowest slot of this kind, starting from the 180 set by gchr_init.
					if (app.mst_chr_idx > num) {
						app.mst_chr_idx = num;
					}
					app.gchr_flg[num] |= KEY_DIR_2;
					app.gchr_char_type[num] = 2;
					app.gchr_move_type[num] = 1;
					break;
				// Treasure chest character metadata MOVESPC: 2
				case (2):
					// Keeps the lowest slot of this kind in the same way, in obj_chr_idx.
					if (app.obj_chr_idx > num) {
						app.obj_chr_idx = num;
					}
					app.gchr_flg[num] |= KEY_DIR_2;
					app.gchr_char_type[num] = 2;
					app.gchr_move_type[num] = 1;
					break;
				// altered box open magnification drawing flag MOVESPC: 3
				case (3):
					break;
			}
		}
		// Named character
		else if (char_type == 4) {
			// Type-4 characters, including the converted type-5 movers, are registered through
			// sp_chr_req.
			sp_chr_req(app, num);
		}
		// MOVE ON FLOOR
		else if (move_type == 5) {
			mov_flor_init( app, num );
		}
		// Enemy appearance (or disappearance) MOVESPC 10:~
		else if (move_type >= 10 && move_type <= 13) {
			
			// Move types 10 to 13 use 1 HP and a speed of 6 in place of the defaults of 12 and 8.
			app.gchr_hp[num] = 1;
			app.gchr_spd[num] = 6;
			app.gchr_bas_spd[num] = 6;
		}
		
		// take a look at the position of the top of the coordinates
		gchr_hig_get( app, num, app.gchr_x[num], app.gchr_y[num] );
	}

	void tbx_open_set( GameLib app, int num ) {
		
		// Each row maps a closed chest image to its open image, and a row starting with -1 ends
		// the table.
		sbyte[][] img_def = { new sbyte[] { (sbyte)KEY_DIR_MAX, 57 }, 
							new sbyte[] { 58, 59 }, 
							new sbyte[] { -1, 0 } };
		int i = 0;
		sbyte img_num = 0;
		
		while (img_def[i][0] != -1) {
			if (app.gchr_image_num[num] == img_def[i][0]) {
				img_num = img_def[i][1];
				break;
			}
			i++;
		}
		
		// Update image number for open treasure box
		app.gchr_image_num[num] = img_num;
		
		// Map attribute for opening of treasure box
		app.gchr_flg[num] |= 0x20000000;
	}

	int tbx_bit_data_get( GameLib app, int mapNum ) {
		
		int i, open, idx;
		
		idx = tbx_open_hen_idx_get( app, mapNum );
		open = 0;
		
		// Joins the map's two opened-chest words into 32 bits, with the word at idx + 1 in the
		// high half.
		for (i = 1; i >= 0; i--) {
			open = open << 16;
			open = open | (app.scr_hensu[idx + i] & 0xffff);
		}
		return open;
	}


	int tbx_open_hen_idx_get( GameLib app, int map_num ) {
		
		int idx;
		
		// maps below 37 use the first block of open-box bits
		if (map_num < 37) {
			// Each map has two words. Maps 0-36 start at 319, so map 36 uses 391 and 392; map 37
			// onward starts at 1680, so map 40 uses 1686.
			idx = 319 + (map_num * 2);
		}
		else {
			// later maps use the second block
			idx = 1680 + ((map_num - 37) * 2);
		}
		return idx;
	}


	//------------------------------------------------------
	// get the presence or absence of life
	// = gchrChkLife()
	//
	bool gchr_chk_life( GameLib app, int num ) {
		// Mask 17 tests bits 0 and 4: the character is alive only when bit 0 is set and bit 4 is
		// clear.
		if ((app.gchr_flg[num] & 17) == 1) {
			return true;
		}
		else {
			return false;
		}
	}

	//------------------------------------------------------
	// Initialize character to its initial position
	//
	void gchr_Reset( GameLib app, int num ) {
		// remove character hit judgment
		set_hit_atr( app, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], false );
		
		// Initialize position
		app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num];
		// Position, facing and tilt all go back to the spawn values that gchr_Chara stored.
		app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num];
		
		// Initialize orientation
		app.gchr_muki[num] = app.gchr_move_muki[num] = app.gchr_make_muki[num];
		
		// Initialize inclination
		app.gchr_ang[num] = app.gchr_make_ang[num];
	}


	// Top priority character drawing (original setting)
	// = topDrawChrInit( void )
	void top_draw_chr_init( GameLib app ) {
		
		// Initialize character drawing with top priority counter at the top of the frame
		app.top_draw_cnt = 0;
	}


	// = topDrawChrReq( chr, x, y, pat, 0, 0, 0, 0, 0 )
	void top_draw_chr_req( GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int img_mode ) {
		
		int top_idx;

		// only 2 allowed
		if (app.top_draw_cnt < 2) {
			top_idx = app.top_draw_cnt;
			
			app.top_draw_idx[top_idx] = idx;
			app.top_draw_x[top_idx] = x;
			app.top_draw_y[top_idx] = y;
			app.top_draw_pat[top_idx] = pat;
			app.top_draw_alpha[top_idx] = alpha;
			app.top_draw_rgb_alpha[top_idx] = rgb_alpha;
			app.top_draw_kage[top_idx] = kage;
			// Saves the current trans_mode so the later draw uses the flip and rotation that were
			// active when the request was made.
			app.top_draw_mode[top_idx] = app.trans_mode;
			app.top_draw_img_mode[top_idx] = (short)img_mode;

			app.top_draw_cnt++;
		}
	}

	// Character drawing drawing in the top 2 cases
	// = topDrawChrDisp()
	void top_draw_chr_disp( GameLib app ) {
		
		int  i;
		
		for (i = 0; i < app.top_draw_cnt; i++) {
			// Restores each request's saved trans_mode before drawing it. Then resets trans_mode
			// to 0 after the loop, so later drawing is not affected.
			app.trans_mode = app.top_draw_mode[i];
			
			// Requests with both alphas at 100 use draw_chr. Any other alpha uses draw_chr_alpha,
			// and image modes other than 0 and 2 are drawn as a plain pattern.
			if (app.top_draw_alpha[i] == 100 && app.top_draw_rgb_alpha[i] == 100) {
				if (app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2) {
					if (app.top_draw_img_mode[i] == 0) {
						// Image mode 0 sets the half-scale flag around the call and clears it
						// right after, so it does not leak into other draws.
						chr_draw_scale_half_flg = 1;
					}
					draw_chr(app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_kage[i], 0);
					chr_draw_scale_half_flg = 0;
				}
				else {
					draw_ptn_sub2(app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0);
				}
			}
			else {
				if (app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2) {
					if (app.top_draw_img_mode[i] == 0) {
						chr_draw_scale_half_flg = 1;
					}
					draw_chr_alpha(app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], app.top_draw_kage[i], 0);
					chr_draw_scale_half_flg = 0;
				}
				else {
					draw_ptn_sub2(app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0);
				}
			}
		}
		app.trans_mode = 0;
	}

	//------------------------------------------------
	// when drawing the image source opposite the specified center in the specified coordinates
	// = draw_chr_alpha()
	//
	void draw_chr_alpha( GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int kage_ofy ) {
		
		int wx, wy;
		int[] pat_tbl = new int[4];
		
		int up, uv, uaa, uab;
		
		int wk0, wk1, wk2, wk3, wk4, wk5;
		int ofx, right;
		
		int sca = 100;
		
		// chr_ptn has six entries per pattern. Entry 2 is the width used for clipping, entry 3 the
		// height, and entries 4 and 5 are subtracted from x and y as the anchor.
		pat *= 6;
		
		wy = chr_ptn[pat + 3];
		wx = chr_ptn[pat + 4];
		wk3 = chr_ptn[pat + 5];
		
		wk0 = chr_ptn[pat + 2];		// size
		
		ofx = -screen_ofx;
		right = app.scr_put_dot_size_x;
		// When layer 1 is zoomed or zoom_normal_flg is set, the visible range is widened by half
		// the screen width on each side.
		if (layer_zoom[1] != 1 || zoom_normal_flg != 0) {
			ofx = -screen_ofx - screen_width / 2;
			right = app.scr_put_dot_size_x + screen_width / 2;
		}
		
		// Skips the sprite when its left edge is past the right limit, or when its right edge is
		// at or left of the left limit.
		if (x - wx + wk0 > right) {
			wk0 = right - (x - wx);
			if (wk0 <= 0) {
				return;
			}
		}
		else if (x - wx + wk0 <= ofx) {
			return;
		}
		
		// map screen offset
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;
		
		// shadow
		if (kage != 0) {
			// The shadow is pattern 181 at 70 percent, scaled by the character's alpha, so alpha
			// 50 gives 35.
			int work70 = ((70 * 100) / 100) * alpha / 100;
			
			draw_ptn_sub2(app, 181, x + 11 - wx, y + 36 + kage_ofy, 100, 100, 0, work70, 100, 0, 0, 0, 0, 0, 0);
		}
		
		if (app.trans_mode == 4) {
			// trans_mode 4 sets the mirror flag, which is cleared at the end so only this sprite
			// is mirrored.
			shared_data.sprite_hanten_flg = 1;
		}
		
		wk2 = wk1 = 0;
		// The low two bits of trans_mode are multiplied by 90 and passed with a pivot at half the
		// width and height, so mode 2 passes 180.
		wk4 = app.trans_mode & 3;
		if (wk4 != 0) {
			wk0 = chr_ptn[pat + 2];		// size
			wk4 *= 90;
			wk1 = wk0 / 2;
			wk2 = wy / 2;
		}
		
		wk5 = 0;
		if (shared_data.alpha_mode == 1) {
			// alpha_mode 1 passes 4096 to SprReqSub in place of 0.
			wk5 = 4096;
		}
		
		if (chr_draw_scale_half_flg != 0) {
			// The half-scale flag set by top_draw_chr_disp replaces the default scale of 100 with
			// KEY_DIR_ANA_ALL.
			sca = KEY_DIR_ANA_ALL;
		}
		
		// character is decreased by half
		SprReqSub(shared_data.all_img[idx], x - wx, y - wk3, chr_ptn[(short)pat], 
					chr_ptn[pat + 1], chr_ptn[pat + 2], wy, wk1, wk2, 
					sca, sca, wk4, -1, wk5, alpha, rgb_alpha);
			
		shared_data.sprite_hanten_flg = 0;
	}


	//------------------------------------------------
	// when drawing the image source opposite the specified center in the specified coordinates
	// = draw_chr()
	//
	void draw_chr( GameLib app, int idx, int x, int y, short pat, int kage, int kage_ofy ) {
		
		int wx, wy, wk0, wk3;
		int[] pat_tbl = new int[4];

		int wk4, wk5, wk6, wk7;
		int ofx, right;

		// Reads the same six-entry pattern layout and uses the same clipping rules as
		// draw_chr_alpha.
		pat *= 6;
		
		wy = chr_ptn[pat + 3];
		wx = chr_ptn[pat + 4];
		wk3 = chr_ptn[pat + 5];
		
		wk0 = (chr_ptn[pat + 2]);		// size
		
		ofx = -screen_ofx;
		right = app.scr_put_dot_size_x;
		if (layer_zoom[1] != 1 || zoom_normal_flg != 0) {
			ofx = -screen_ofx - screen_width / 2;
			right = app.scr_put_dot_size_x + screen_width / 2;
		}
		
		if (x - wx + wk0 > right) {
			wk0 = right - (x - wx);
			if (wk0 <= 0) {
				return;
			}
		}
		else if (x - wx + wk0 <= ofx) {
			return;
		}
		
		// map screen offset
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;
		
		// shadow
		if (kage != 0) {
			// The opaque shadow is always drawn at a fixed 70, with offsets two units different
			// from the alpha version.
			draw_ptn_sub2(app, 181, x + 9 - wx, y + 36 - 2 + kage_ofy, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		}
		
		if (app.trans_mode == 4) {
			shared_data.sprite_hanten_flg = 1;
		}
		
		// Drawing depends on img_type_tbl: type 1 draws through IdrawImageNumCut, type 2 through
		// drawTex_cut, and other types draw nothing.
		if (app.img_type_tbl[idx] == 1) {
			IdrawImageNumCut(idx, x - wx, y - wk3, chr_ptn[(int)pat], chr_ptn[pat + 1], chr_ptn[pat + 2], wy);
		}
		else if (app.img_type_tbl[idx] == 2) {
			
			wk4 = x - wx;
			wk5 = y - wk3;
			
			pat_tbl[0] = chr_ptn[(int)pat];
			pat_tbl[1] = chr_ptn[pat + 1];

			wk6 = wk0;
			wk7 = wy;
			// Finds how much of the sprite lies right of and below the origin by subtracting any
			// negative start from the width and height.
			if (wk4 < 0) {
				wk6 = wk6 + wk4;
				wk4 = 0;
			}
			if (wk5 < 0) {
				wk7 = wk7 + wk5;
				wk5 = 0;
			}
			
			// The type-2 draw happens only when some of the width and height is left after that
			// subtraction.
			if ( 0 < wk6 && 0 < wk7 ) {
			
				pat_tbl[2] = chr_ptn[pat + 2];
				pat_tbl[3] = chr_ptn[pat + 3];
				drawTex_cut( app, idx, x - wx, y - wk3, 0, 0, 1, pat_tbl );
			}
		}
		
		// Clears the mirror flag set for trans_mode 4 so it does not carry into the next sprite.
		shared_data.sprite_hanten_flg = 0;
	}

}
