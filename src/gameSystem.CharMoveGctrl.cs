/*
 * Moves field-map characters on a 60-pixel cell grid and provides the small position tests that
 * movement relies on. gctrl_gchr_move is the main path: it picks the direction, rounds speed and
 * target to the movement step, tests the target, and may slide the mover around a corner. It then
 * commits the move or runs the blocked-move reaction for that character type, such as pushing a
 * block, turning a bumped character, a ledge jump or an event. All state lives in the shared
 * GameLib arrays indexed by character number, plus push, warp and jump counters that persist
 * between calls. The helpers above it test enclosures, align the airship, check height and swap
 * dice faces.
 */
using UnityEngine;
using UnityEngine.UI;
/**
 * ゲーム関連
 */
public partial class gameSystem {
	
	/// <summary>
	/// Returns the index of the first enclosure in kakoi_num whose pixel rectangle contains the
	/// top-left point of character num, or -1 if none does or kakoi_cnt is 0. Left and top edges
	/// count as inside, right and bottom edges do not: an enclosure at x 120 with width 180 covers
	/// 120 to 299, so x 300 misses.
	/// </summary>
	private int kakoi_hit_chk(GameLib app, int num) {
		var l = -1;
		int i2;
		int i3;
		var i4 = app.gchr_x[num];
		var i5 = app.gchr_y[num];
		for (i2 = 0; i2 < app.kakoi_cnt; ++i2) {
			i3 = app.kakoi_num[i2];
			if (i4 >= app.gchr_x[i3] && i4 < app.gchr_x[i3] + app.gchr_atr_size_x[i3] && i5 >= app.gchr_y[i3] && i5 < app.gchr_y[i3] + app.gchr_atr_size_y[i3]) {
				l = i3;
				break;
			}
		}
		return l;
	}
	
	
	
	/// <summary>
	/// Same containment test as kakoi_hit_chk but in cell units, with every pixel value divided by
	/// 60 and truncated. Returns -1 when no enclosure holds cell (mx, my), 0 when one does, and 1
	/// for the single cell one column right and two rows down from its top-left. For example, an
	/// enclosure at pixel (120, 60) of size 180 by 180 spans cells 2 to 4 by 1 to 3, and cell (3,
	/// 3) returns 1.
	/// </summary>
	private int kakoi_wlk_chk(GameLib app, int mx, int my) {
		var l = -1;
		for (var i2 = 0; i2 < app.kakoi_cnt; ++i2) {
			var i3 = app.kakoi_num[i2];
			var i4 = app.gchr_x[i3] / 60;
			var i5 = app.gchr_y[i3] / 60;
			var i6 = app.gchr_atr_size_x[i3] / 60;
			var i7 = app.gchr_atr_size_y[i3] / 60;
			if (mx >= i4 && mx < i4 + i6 && my >= i5 && my < i5 + i7) {
				l = 0;
				if (mx == i4 + 1 && my == i5 + 2) {
					l = 1;
				}
				break;
			}
		}
		return l;
	}
	
	
	
	/// <summary>
	/// Puts the airship object at the top-left corner of the cell under the player's centre. With x
	/// 130 and width 60 the centre is 160, which is cell 2, giving 120.
	/// </summary>
	private void airship_ori_pos_hosei(GameLib app) {
		app.air_ship_obj_x = (short) (((int) ((app.gchr_x[app.plyIdx] + app.gchr_atr_size_x[app.plyIdx] / 2) / 60) * 60));
		app.air_ship_obj_y = (short) (((int) ((app.gchr_y[app.plyIdx] + app.gchr_atr_size_y[app.plyIdx] / 2) / 60) * 60));
	}
	
	
	
	/// <summary>
	/// For the player, the result depends only on script flag and airship offset values. For other
	/// characters, it needs image 102 and a height of at least 48 after dividing the fixed-point z
	/// by 4096.
	/// </summary>
	private bool airship_top_chk(GameLib app, int num) {
		var flg1 = false;
		if (num == app.plyIdx) {
			if (app.scr_flg[KEY_DIR_23] == 2 && app.air_ship_ofy >= KEY_DIR_SHARP) {
				flg1 = true;
			}
		} else if (app.gchr_image_num[num] == 102 && app.gchr_z[num] / (float) 4096 >= 48) {
			flg1 = true;
		}
		return flg1;
	}
	
	
	
	/// <summary>
	/// The table row comes from gchr_spc minus 5 and the column from the current image number minus
	/// 80. Image 82 reads column 2. Image 79, or any image past the row's end, falls back to column
	/// 0.
	/// </summary>
	private void sai_change_set(GameLib app, int num) {
		var i1 = app.gchr_spc[num] - 5;
		int index;
		//リストにない場合は１
		if (((index = app.gchr_image_num[num] - 80) < 0) || (index >= this.saikoro_ptn_chg_tbl[i1].Length)) {
			index = 0;
		}
		app.gchr_image_num[num] = this.saikoro_ptn_chg_tbl[i1][index];
	}
	
	
	
	/// <summary>
	/// Returns 1 only for characters 0 and 1 when movflg is not 4, no message is waiting and both
	/// coordinates of the next player position have been set. A nonzero sys_save entry makes it
	/// return 0 before any of those checks.
	/// </summary>
	private int touch_mov_cel_chk(GameLib app, int num, int movflg) {
		var flg1 = 0;
		if (app.sys_save[KEY_DIR_14] != 0) {
			return 0;
		}
		if (num < 2 && movflg != 4 && (app.scr_msg_wait == 0 && (app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1))) {
			flg1 = 1;
		}
		return flg1;
	}
	
	
	
	//主人公移動・敵移動の制御関数
	private int gctrl_gchr_move(GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz) {
		//大きさは１キャラの大きさ（６０）
		int i;
		// Moves character num one step in direction code, 0 to 7, where -1 reuses the last
		// direction and -2 turns without moving. It commits the move or runs the reaction for a
		// blocked move. s22/s16 hold the target position, s24/s25 the offset passed on, and i14
		// the hit result, where bit 8192 marks a hard block. The method always returns 0.
		int i2;
		int i18;
		int i14;
		int i15;
		int i19;
		int i20;
		int i21;
		short s22;
		short s16;
		short s24;
		short s25;
		short s26;
		short s27;
		// Keeps the requested direction, because code is later folded from diagonals to 0 or 2 and
		// reused as the facing.
		var b28 = code;
		int i29;
		int i30;
		int i31;
		int i32;
		int i33 = 0;
		if (num == 0) {
			this.move_time_cnter_w = this.move_time_cnter;
		}
		i2 = 0;
		// Any of flag bits 1032 make the switch below snap the target onto the step grid.
		if ((app.gchr_flg[num] & 1032) != 0) {
			i2 = 1;
		}
		if (num < 2) {
			this.player_move_flg = 1;
		}
		i32 = speed;
		i31 = 0;
		if (num < 2 && app.chr_ptn_lock_wait[num] == -1) {
			app.chr_ptn_lock_wait[num] = 6;
		}
		i29 = 0;
		i = 0;
		// A negative code means "repeat the last move". With -2, speed and movesize become 0, so
		// only the facing is updated.
		if (code < 0) {
			if (code == -2) {
				speed = movesize = 0;
			}
			code = app.gchr_old_move[num];
		}
		app.gchr_spd[num] = (short) speed;
		app.gchr_move_muki[num] = (sbyte) (code & KEY_DIR_1);
		s22 = app.gchr_x[num];
		s16 = app.gchr_y[num];
		// When a touch target is pending, the start is snapped down to KEY_DIR_16 multiples and
		// KEY_DIR_16 becomes the move size.
		if (this.touch_mov_cel_chk(app, num, 0) != 0) {
			movesize = KEY_DIR_16;
			s22 = (short) (((int) (s22 / KEY_DIR_16) * KEY_DIR_16));
			s16 = (short) (((int) (s16 / KEY_DIR_16) * KEY_DIR_16));
		}
		// Map attribute under the current position, sampled KEY_DIR_16 pixels in from the
		// top-left. The slide and fast-move checks below compare it against atrWlk thresholds.
		i21 = this.map_hit_get(app, num, (s22 + KEY_DIR_16) / 60, (s16 + KEY_DIR_16) / 60);
		app.now_worp_hit = 0;
		if (num == app.plyIdx && this.gctrl_ex_worp_hit_chk(app, num, s22, s16) == 0) {
			app.now_worp_hit = 1;
		}
		s25 = s24 = 0;
		// Cleared to -1 so that only a successful chr_nuru_move_chk leaves a slide target here.
		app.nuru_yw = app.nuru_xw = (short) (-1);
		i19 = 0;
		// The step is 60 / cel_move_cnt. When speed equals movesize, both are rounded up to a
		// whole step; with a step of 15, 20 becomes 30.
		if (speed == 0 || movesize == 0) {
			speed = movesize = 0;
		} else if (i31 == 0 && flg != 4 && movesize == speed) {
			speed = movesize = (short) (((int) ((movesize + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
		}
		// A speed that is not a multiple of the step is turned into a step-multiple distance split
		// over whole frames. With a step of 15 and speed 20, movesize becomes 30 and the frame
		// count is (30+19)/20 = 2, so speed becomes 15. Speed 7 gives movesize 15, 3 frames and
		// speed 5.
		if (app.move_masu_flg == 0 && flg != 4 && this.touch_mov_cel_chk(app, num, 0) == 0) {
			if (((int)speed % (int)(60 / cel_move_cnt)) != 0) {
				movesize = (short) ((int)(((int) (((int) speed + ((int) (60 / cel_move_cnt)) - 1)) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
				speed = (short) ((int) (movesize + speed - 1) / ((int) speed));
				speed = (short) ((int) movesize / (int) speed);
			} else {
				movesize = (short) speed;
			}
		}
		// Only real directions move the character; codes with the KEY_DIR_2 bit set skip the
		// switch and keep the current position as the target.
		if ((code & KEY_DIR_2) == 0) {
			if (num < 2) {
				app.ply_fmov_muki[num] = code;
				if (num == app.ply_sub_num && app.ply_spd_chg[num] != 0 && (app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 128) != 0) {
					movesize = app.ply_spd_chg[num];
					speed = app.ply_spd_chg[num];
				}
			}
			// Cases 0 to 3 move +x, -y, -x and +y. Diagonals 4 to 7 move on both axes, then set
			// code to 0 or 2, so the stored direction and facing are always horizontal. When
			// snapping applies, each axis rounds up if that axis moves in the positive direction
			// and down otherwise, so the target never snaps back behind the start.
			switch (code) {
				case 0:
					s22 = (short) (((int) s22 + movesize));
					s24 = (short) (((int) s24 + movesize));
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) (((int) (s22 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
						s16 = (short) ((int) (((int) (s16 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
					}
					break;
				
				case 1:
					s16 = (short) (((int) s16 - movesize));
					s25 = (short) (((int) s25 - movesize));
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) ((int) (((int) (s22 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
						s16 = (short) ((int) (((int) (s16 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
					}
					break;
				
				case 2:
					s22 = (short) (((int) s22 - movesize));
					s24 = (short) (((int) s24 - movesize));
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) ((int) (((int) (s22 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
						s16 = (short) ((int) (((int) (s16 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
					}
					break;
				
				case 3:
					s16 = (short) (((int) s16 + movesize));
					s25 = (short) (((int) s25 + movesize));
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) ((int) (((int) (s22 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
						s16 = (short) (((int) (s16 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
					}
					break;
				
				case 4:
					s22 = (short) (((int) s22 + movesize));
					s16 = (short) (((int) s16 - movesize));
					s24 = (short) (((int) s24 + movesize));
					s25 = (short) (((int) s25 - movesize));
					code = 0;
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) (((int) (s22 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
						s16 = (short) ((int) (((int) (s16 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
					}
					break;
				
				case 5:
					s22 = (short) (((int) s22 - movesize));
					s16 = (short) (((int) s16 - movesize));
					s24 = (short) (((int) s24 - movesize));
					s25 = (short) (((int) s25 - movesize));
					code = 2;
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) ((int) (((int) (s22 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
						s16 = (short) ((int) (((int) (s16 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
					}
					break;
				
				case 6:
					s22 = (short) (((int) s22 - movesize));
					s16 = (short) (((int) s16 + movesize));
					s24 = (short) (((int) s24 - movesize));
					s25 = (short) (((int) s25 + movesize));
					code = 2;
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) ((int) (((int) (s22 / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
						s16 = (short) (((int) (s16 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
					}
					break;
				
				case 7:
					s22 = (short) (((int) s22 + movesize));
					s16 = (short) (((int) s16 + movesize));
					s24 = (short) (((int) s24 + movesize));
					s25 = (short) (((int) s25 + movesize));
					if (i2 != 0 || (app.move_masu_flg == 2 && num < 2 || (i31 != 0 && num == app.plyIdx))) {
						s22 = (short) (((int) (s22 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
						s16 = (short) (((int) (s16 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
					}
					code = 0;
					break;
				
			}
		}
		// A changed player speed that is off the step grid rounds both target coordinates up to
		// the grid.
		if (num < 2 && app.ply_spd_chg[num] != 0 && speed % (60 / cel_move_cnt) != 0) {
			s22 = (short) (((int) (s22 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
			s16 = (short) (((int) (s16 + ((int) (60 / cel_move_cnt)) - 1) / ((int) (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt)));
		}
		if (movesize != speed && movesize % (60 / cel_move_cnt) != 0) {
			movesize = (short) ((int) (((int) (movesize / (60 / cel_move_cnt))) * ((int) (60 / cel_move_cnt))));
		}
		// i15 is 1 only when the target lies on the step grid. An off-grid target skips the map
		// test below and uses 0 as its hit value.
		i15 = 1;
		if (s22 % (60 / cel_move_cnt) != 0 || s16 % (60 / cel_move_cnt) != 0) {
			i15 = 0;
		}
		if ((app.gchr_flg[num] & 128) == 0) {
			app.gchr_muki[num] = (sbyte) (code & KEY_DIR_1);
		}
		if ((code & KEY_DIR_2) == 0 && speed != 0) {
			if (i15 == 0) {
				i14 = 0;
			} else {
				i14 = this.mov_hit_chk(app, num, s22, s16, b28, 0);
				// For a move longer than one step from a qualifying tile with a free target, this
				// also tests the nearer point given by nuru_chk_tbl for the original direction. If
				// that point blocks, the move becomes a hard block, so a fast move cannot pass
				// over a blocking cell.
				if (speed > 60 / cel_move_cnt && i21 > app.atrWlk[KEY_DIR_8] && i14 < app.atrWlk[1]) {
					var b36 = b28 < 0 ? code : b28;
					var i34 = ((int)(app.gchr_x[num] + this.nuru_chk_tbl[(int) b36][0][0]) / (60 / cel_move_cnt)) * (60 / cel_move_cnt);
					var i35 = ((int)(app.gchr_y[num] + this.nuru_chk_tbl[(int) b36][0][1]) / (60 / cel_move_cnt)) * (60 / cel_move_cnt);
					i14 = this.mov_hit_chk(app, num, (short) i34, (short) i35, b28, 0);
					if (i14 >= app.atrWlk[1]) {
						i14 = 8192;
					}
				}
			}
			// A blocked move first tries a corner slide. If ply_hit_mst is set for the player, it
			// is only cleared and no slide happens this call.
			if (i14 >= app.atrWlk[1] || (i14 & 8192) != 0) {
				if (num == app.plyIdx && app.ply_hit_mst != 0) {
					app.ply_hit_mst = 0;
				} else if (i31 != 2 || num >= 2) {
					if (i31 == 0 || num != app.plyIdx) {
						if ((i19 = this.chr_nuru_move_chk(app, num, b28 < 0 ? code : b28, speed)) != 0) {
							// The slide is used only when the current tile attribute is at most
							// atrWlk[3] or above atrWlk[5]. It replaces the target with
							// nuru_xw/nuru_yw and the facing with nuru_vec. Slide result 2 still
							// counts as a hard block, but its direction is used for the talk check
							// below.
							if (i21 <= app.atrWlk[3] || i21 > app.atrWlk[5]) {
								if ((app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0) {
									s24 = (short) this.ply_mov_add_get(app, app.nuru_xw - app.gchr_x[num], speed);
									s25 = (short) this.ply_mov_add_get(app, app.nuru_yw - app.gchr_y[num], speed);
								}
								s22 = app.nuru_xw;
								s16 = app.nuru_yw;
								if (speed > 60 / cel_move_cnt && num < 2 && (i14 >= app.atrWlk[1])) {
									i33 = 2;
								}
								app.move_add_muki = (sbyte) app.nuru_vec;
								if ((app.gchr_flg[num] & 1160) == 0) {
									app.gchr_muki[num] = (sbyte) ((int) app.nuru_vec & 3);
								}
								i14 = 3;
								if (i19 == 2) {
									i14 = 8192;
								}
							} else {
								i14 = 8192;
							}
						}
					}
				}
			}
			// A type-1 character treats a target held by result 0x100 or by a type 2, 9, 0xB or
			// 0xC character as blocked. This stops it walking onto them.
			if (app.gchr_char_type[num] == 1 && app.gchr_move_type[num] != 14 && (i14 & 8192) == 0) {
				i18 = this.gctrl_chr_idx_search(app, num, s22, s16, 0);
				if (i18 == 0x100 || (i18 != -1 && (app.gchr_char_type[i18] == 2 || app.gchr_char_type[i18] == 9 || app.gchr_char_type[i18] == 0xB || app.gchr_char_type[i18] == 0xC))) {
					i14 = app.atrWlk[1];
				}
			}
			// A move is committed when the target is free, flag 262144 is set or flg is 3. Hard
			// blocks still reach this branch for flg 2 and for mover types 2, 9, 0xB and 0xC,
			// which then use the type reactions below.
			if ((i14 & 8192) == 0 || flg == 2 || app.gchr_char_type[num] == 2 || (app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 0xB || app.gchr_char_type[num] == 0xC)) {
				if (i14 < app.atrWlk[1] || (app.gchr_flg[num] & 262144) != 0 || flg == 3) {
					// Records the player's before and after positions; ply_trace runs at the end,
					// after the new target is stored.
					if (app.gchr_move_type[num] == 0 && app.plyIdx == num) {
						app.ply_old_x = app.gchr_x[num];
						app.ply_old_y = app.gchr_y[num];
						app.ply_now_x = s22;
						app.ply_now_y = s16;
						i29 = 1;
					}
					if (app.gchr_move_type[num] == 5) {
						this.mov_flor_hit_chk(app, num, app.gchr_x[num], app.gchr_y[num], 0);
					}
					app.gchr_old_move[num] = code;
					app.gchr_object_x[num] = s22;
					app.gchr_object_y[num] = s16;
					this.chr_height_set(app, num);
					this.gctrl_gchr_move_add(app, num, i33, -1);
					if (app.gchr_move_type[num] == 5) {
						this.mov_flor_think(app, num, s22, s16);
					}
				} else if (app.gchr_move_type[num] == 0xA) {
					// Type 0xA moves in the opposite direction one cell at a time while hit_chk
					// returns less than atrWlk[2]. It then sits at the last free cell, and genCnt
					// holds whatever it lands on.
					var b23 = (sbyte) (((int) app.gchr_move_muki[num] + 2 & 3));
					var s10 = app.gchr_object_x[num];
					var s11 = app.gchr_object_y[num];
					while (this.hit_chk(app, s10, s11, b23, 0x3C) < app.atrWlk[2]) {
						s10 = app.hitX;
						s11 = app.hitY;
					}
					app.gchr_object_x[num] = app.gchr_x[num] = s10;
					app.gchr_object_y[num] = app.gchr_y[num] = s11;
					app.genCnt = this.gctrl_chr_idx_search(app, num, s10, s11, 1);
				} else if (app.gchr_move_type[num] == 0xB) {
					app.gchr_move_muki[num] = (sbyte) (((int) app.gchr_move_muki[num] + 2 & 3));
				} else if (app.gchr_move_type[num] == 0xC) {
					app.gchr_flg[num] |= KEY_DIR_2;
					app.map_rewrite_flg = 1;
				} else if (app.gchr_move_type[num] == 0xD) {
					app.gchr_atr_type[num] = 2;
					app.gchr_move_type[num] = 1;
					app.gchr_hp[num] = 0;
					app.gchr_flg[num] = app.gchr_flg[num] & unchecked((int) 0xfdffff7f);
				} else {
					// Blocked calls increase the stop counter, capped at 80.
					if (app.gchr_stp_cnt[num] < 80) {
						app.gchr_stp_cnt[num] = (sbyte) (((int) app.gchr_stp_cnt[num] + 1));
					}
					if (num == app.plyIdx) {
						app.movKey = 0;
						if (app.worpWalk != 0) {
							app.worpWalkOld = app.worpWalk = 1;
							app.player_walk_end_flg |= 4;
						} else if ((app.scr_hensu[3700] & KEY_DIR_2) == 0) {
							// The jump counter goes 0, 1, 2 on blocked calls. The third call tries
							// ply_jump_chk in the current facing and resets the counter, whether
							// or not the jump succeeds.
							if (app.ply_jmp_cnt > 1) {
								i30 = app.gchr_muki[num] & 3;
								app.ply_jmp_cnt = 0;
								if (this.ply_jump_chk(app, s22, s16, (sbyte) i30) > 0) {
									app.gchr_muki[num] = (sbyte) i30;
									app.scr_hensu[3700] |= KEY_DIR_2;
									app.gchr_flg[num] |= 0x40;
									if ((app.scr_hensu[3700] & 4) != 0) {
										app.gchr_muki[app.ply_act_num] = app.gchr_move_muki[app.ply_act_num] = app.gchr_muki[num];
									}
									app.ply_sub_jmp_vec = app.gchr_muki[num];
									this.ply_status_init(app);
									this.ply_act_init(app, app.plyIdx, 10);
								}
							} else {
								app.ply_jmp_cnt = (sbyte) (((int) app.ply_jmp_cnt + 1));
							}
						}
					} else if ((app.gchr_flg[num] & 0x1000000) != 0) {
						if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 0x4000000) == 0) {
							app.gchr_out_cnt[num] = KEY_DIR_2;
						}
						app.gchr_flg[num] = app.gchr_flg[num] & unchecked((int) 0xfaf7ffbf);
						app.gchr_dam_acm[num] = 0;
						app.mst_mov_typ[num] = 0;
					}
				}
			} else if (app.gchr_hp[num] > 0) {
				if (app.gchr_stp_cnt[num] < 80) {
					app.gchr_stp_cnt[num] = (sbyte) (((int) app.gchr_stp_cnt[num] + 1));
				}
				if (num == app.plyIdx) {
					app.movKey = 0;
					if ((i14 & 8192) != 0 && app.worpWalk > 0) {
						app.worpWalkOld = app.worpWalk = 0;
					}
					// Uses the slide direction when the slide returned 2; otherwise uses the move
					// direction, to find a character in front of the player.
					i30 = i19 == 2 ? app.nuru_vec : app.gchr_move_muki[num];
					if ((i18 = this.talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (sbyte) (i30), 1)) != -1 && (app.gchr_flg[app.plyIdx] & 0xC0) == 0) {
						if (app.gchr_char_type[i18] == 1 && app.gchr_hp[i18] > 0) {
							if (num == 0) {
								if ((app.scr_hensu[0xE74] & KEY_DIR_SC_UP) != 0 || !this.char_atr_chk(app, num, i30, i18)) {
									if (app.gchr_stp_cnt[i18] != 0 && app.gchr_out_cnt[i18] == 0 && app.gchr_move_type[i18] != 9) {
										// A bumped, living type-1 character with a nonzero stop
										// count turns 90 degrees left or right of the player's
										// facing at random and restarts its stop count.
										app.gchr_muki[i18] = (sbyte) (((int) app.gchr_muki[app.plyIdx] + ((this.srnd(app) & 1) != 0 ? 1 : -1) & 3));
										app.gchr_flg[i18] |= SYS_KEY_BUTTON_MOVE_END;
										app.gchr_stp_cnt[i18] = 0;
									}
								}
							}
						} else if (num == 0 && app.ply_efe_num < 0 && (app.scr_hensu[0xE74] & KEY_DIR_SC_UP) == 0 && app.gchr_move_muki[num] < 4 && app.gchr_char_type[i18] == 4 && app.gchr_muki[i18] != 0) {
							// Only one block is pushed at a time: pshChr is -1 when idle or the
							// index of the block in motion. The push speed is capped at one step
							// per frame.
							if (app.pshChr == -1 || app.pshChr == i18) {
								if (speed > 60 / cel_move_cnt) {
									speed = (short) (60 / cel_move_cnt);
								}
								s22 = (short) this.muki_pos_get(app, 0, app.gchr_x[i18], code, (short) speed);
								s16 = (short) this.muki_pos_get(app, 1, app.gchr_y[i18], code, (short) speed);
								i14 = this.mov_hit_chk(app, i18, s22, s16, code, 0);
								// If the block's next position is blocked or psh_chk refuses, any
								// push in progress is cancelled by setting pshChr and pshCnt to
								// -1.
								if (i14 >= app.atrWlk[1] || (i14 & 8192) != 0 || !this.psh_chk(app, i18)) {
									if (app.pshChr >= 0) {
										app.pshChr = app.pshCnt = -1;
									}
								} else {
									s24 = (short) this.muki_pos_get(app, 0, app.gchr_x[i18], code, 60);
									s25 = (short) this.muki_pos_get(app, 1, app.gchr_y[i18], code, 60);
									s26 = (short) this.muki_pos_get(app, 0, app.gchr_x[num], code, 60);
									s27 = (short) this.muki_pos_get(app, 1, app.gchr_y[num], code, 60);
									i19 = this.muki_pos_get(app, 0, app.gchr_x[num], code, speed);
									i20 = this.muki_pos_get(app, 1, app.gchr_y[num], code, speed);
									// A horizontal push (even code) sets the player's y to the
									// block's new y, and a vertical push sets x the same way. This
									// keeps the two in line while they move together.
									if ((code & 1) == 0) {
										i20 = (int) (short) s16;
										s25 = s16;
										s27 = s16;
									} else {
										i19 = (int) (short) s22;
										s24 = s22;
										s26 = s22;
									}
									this.ply_trace(app);
									if (app.pshChr == -1) {
										this.snd_req_sub(app, KEY_DIR_5, 1);
									}
									app.player_walk_end_flg |= 2;
									app.gchr_old_move[num] = code;
									app.gchr_object_x[num] = s26;
									app.gchr_object_y[num] = s27;
									app.gchr_x[num] = (short) i19;
									app.gchr_y[num] = (short) i20;
									// ply_fmov holds the position in 16.16 fixed point, so it is
									// rewritten to match the new whole-pixel position.
									app.ply_fmov_x[num] = i19 * (1 << 16);
									app.ply_fmov_y[num] = i20 * (1 << 16);
									app.gchr_think_cnt[num] = 1;
									app.gchr_spd[num] = (short) speed;
									app.pshChr = i18;
									app.gchr_old_move[app.pshChr] = code;
									app.gchr_x[app.pshChr] = s22;
									app.gchr_y[app.pshChr] = s16;
									app.gchr_object_x[app.pshChr] = s24;
									app.gchr_object_y[app.pshChr] = s25;
									app.gchr_think_cnt[app.pshChr] = 1;
									app.gchr_spd[app.pshChr] = (short) speed;
									this.chr_height_set(app, num);
									this.chr_height_set(app, app.pshChr);
									// pshCnt is set only when a push starts, to the number of
									// frames needed to cover 60 pixels. Speed 15 gives 4, and the
									// value is never below 1.
									if (app.pshCnt < 0) {
										if (speed > 0) {
											app.pshCnt = (short) (60 / speed);
										}
										if (app.pshCnt < 1) {
											app.pshCnt = 1;
										}
									}
								}
							} else if (app.pshChr >= 0) {
								app.pshChr = app.pshCnt = -1;
							}
						}
					}
				} else if ((app.gchr_flg[num] & 0x1000000) != 0) {
					if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 0x4000000) == 0) {
						app.gchr_out_cnt[num] = KEY_DIR_2;
					}
					app.gchr_flg[num] = app.gchr_flg[num] & unchecked((int) 0xfaf7ffbf);
					app.mst_mov_typ[num] = 0;
				} else if (app.gchr_move_type[num] >= 10 && app.gchr_move_type[num] <= 0xD) {
					app.worp_on_flg = 1;
					app.genCnt = this.gctrl_chr_idx_search(app, num, s22, s16, 1);
					if (app.genCnt != -1) {
						if (app.gchr_char_type[app.genCnt] == 4) {
							app.gchr_move_type[num] = 1;
							app.gchr_hp[num] = 0;
							app.gchr_flg[num] = app.gchr_flg[num] & unchecked((int) 0xfdffff7f);
						}
						if (app.gchr_hp[app.genCnt] > 0) {
							app.scr_hensu[11] = (short) app.genCnt;
							this.Scr_event_go_chk(app, (short) num);
						}
					}
					if (app.gchr_move_type[num] == 0xD) {
						app.gchr_move_type[num] = 1;
						app.gchr_hp[num] = 0;
						app.gchr_flg[num] = app.gchr_flg[num] & unchecked((int) 0xfdffff7f);
					}
				}
			}
		}
		// Runs ply_trace for the player only after a committed move, when the positions saved
		// above are final.
		if (i29 != 0) {
			this.ply_trace(app);
		}
		return i;
	}
}
