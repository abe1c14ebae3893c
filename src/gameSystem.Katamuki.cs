/*
 * Touch points, each first resolved to a touch slot by touch_posi_idx_chk, are hit-tested against
 * the rectangles stored in sys_button_key. Press, move and release then dispatch to the per-button
 * handler chosen by sys_key_proc, and they record that button's flag from key_idx_flg_tbl in the
 * on and off mask pairs indexed by sys_key_buff_idx. While shared_data.sys_key_req_wait is
 * nonzero, all three touch handlers ignore input; sys_key_req_init releases every button, resets
 * the masks and clears that wait. The analog handler measures a touch against a button's centre
 * and turns its angle into direction bit flags in shared_data. The _katamuki methods convert
 * _sys_now_katamuki readings into three degree values, capture a base during a countdown, and then
 * set flag bits and powers in _katamuki_key_work once an offset reaches its threshold.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------------------
//
//ゲームシステム関係
//
//-------------------------------------------------------------------------------------------------
public partial class gameSystem
{
	//-------------------------------------------------------------------------------------------------
	//システムキーの初期化
	public void sys_key_req_init()
	{
		int i;

		touch_ctrl_init();
		// A row counts as registered when column 0 is not -1. Each registered button gets a
		// release through its handler, so key_on_proc_ana clears the shared analog direction state
		// before the masks are reset.
		for( i = 0; i < KEY_ALL_WORK_IDX; i++ ) {
			if( sys_button_key[i,0] != -1 ) {
				switch( sys_key_proc[i] ) {
				case 0:
					break;
				case 1:
					key_on_proc_menu( i, SYS_KEY_BUTTON_OFF );
					break;
				case 2:
					key_on_proc( i, SYS_KEY_BUTTON_OFF );
					break;
				case 3:
					key_on_proc_ana( i, SYS_KEY_BUTTON_OFF );
					break;
				default:
					break;
				}
			}
		}
		// Both halves of each pair are reset. The off masks take -1, which has all bits set, while
		// the on, last and up masks start empty.
		sys_on_key_buff[0] = 0;
		sys_off_key_buff[0] = -1;
		
		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;
		
		last_sys_key_buff[0] = 0;
		last_sys_key_buff[1] = 0;
		
		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;

		// Clearing the wait lets sys_key_button_on, _move and _off process touches again, since
		// each of them returns early while it is nonzero.
		shared_data.sys_key_req_wait = 0;
	}
	
	//-------------------------------------------------------------------------------------------------
	//システムキー情報のリリース
	public void sys_key_release( int key_dir )
	{
		int key_idx = key_dir;

		// Out-of-range indices are ignored. Setting columns 0 to 7 to -1 unregisters the row,
		// because every scan skips a row whose column 0 is -1.
		if( key_idx >= 0 && key_idx < KEY_ALL_WORK_IDX ) {
			int i;
			for( i = 0; i < 8; i++ ) {
				sys_button_key[key_idx,i] = -1;
			}
			for( i = 0; i < 3; i++ ) {
				for( int j = 0; j < 2; j++ ) {
					sys_button_set_move[key_idx,i,j] = -1;
				}
			}
			// Proc 0 makes every dispatch switch do nothing for this index.
			sys_key_proc[key_idx] = 0;
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	//システムキーのタッチ解析
	public void sys_key_button_on( int x, int y, int mode )
	{
		int i;
		int idx;
		int k;
		int posi_idx;

		//----------------
		//マルチタッチ解析
		posi_idx = touch_posi_idx_chk( x, y, mode );
		// A result of -1 means the point got no touch slot, so the touch is dropped before the
		// wait check.
		if( posi_idx == -1 ) {
			return;
		}
		//----------------

		if( shared_data.sys_key_req_wait != 0 ) {
			return;
		}
		
		x = k = x;
		y = i = y;
		
		if( posi_idx != -1 ) {
			//========================
			if( mode != 0 ) {
				sys_buton_old_posi[posi_idx,0] = k;
				sys_buton_old_posi[posi_idx,1] = i;
				sys_buton_old_posi[posi_idx,2] = -1;
				if( icade_btn_on_cnt > 2 ) {
					icade_btn_on_cnt = 2;
				}
			}
			
			// A rectangle starts at column 0 (x) and column 1 (y), with width in column 2 and
			// height in column 3, and its edges count as inside. For example, a button at
			// (100,200) of size 50x40 is hit for x from 100 to 150 and y from 200 to 240.
			for( idx = 0; idx < KEY_ALL_WORK_IDX; idx++ ) {
				if( sys_button_key[idx,0] != -1 ) {
					if( sys_button_key[idx,0] <= k && k <= sys_button_key[idx,0]+sys_button_key[idx,2] ) {
						if( sys_button_key[idx,1] <= i && i <= sys_button_key[idx,1]+sys_button_key[idx,3] ) {
							// With mode nonzero, only the lowest-index hit button is pressed and
							// the method returns. With mode 0 the scan continues and ORs every
							// overlapping button's flag into in_key_work.
							if( mode != 0 ) {
								sys_buton_old_posi[posi_idx,2] = idx;
								// Row 0 of sys_button_set_move keeps the press point and row 1 the
								// release point, which is reset to -1 here. Row 2 tracks the
								// current point and is seeded only when the button was not already
								// held (set_idx -1).
								sys_button_set_move[idx,0,0] = x;
								sys_button_set_move[idx,0,1] = y;
								sys_button_set_move[idx,1,0] = -1;
								sys_button_set_move[idx,1,1] = -1;
								if( sys_button_set_idx[idx] == -1 ) {
									sys_button_set_move[idx,2,0] = x;
									sys_button_set_move[idx,2,1] = y;
								}
								switch( sys_key_proc[idx] ) {
								case 0:
									break;
								case 1:
									key_on_proc_menu( idx, SYS_KEY_BUTTON_ON );
									break;
								case 2:
									key_on_proc( idx, SYS_KEY_BUTTON_ON );
									break;
								case 3:
									key_on_proc_ana( idx, SYS_KEY_BUTTON_ON );
									break;
								default:
									break;
								}
								// The flag is removed from both off masks and added to the current
								// on mask, so a release recorded in either half cannot cancel this
								// press. last_sys_key_buff keeps the flag per slot so a later
								// release can clear it.
								sys_off_key_buff[(int)sys_key_buff_idx] &= ~key_idx_flg_tbl[idx];
								sys_off_key_buff[(int)((sys_key_buff_idx+1)&1)] &= ~key_idx_flg_tbl[idx];
								sys_on_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[idx];
								last_sys_key_buff[posi_idx] = key_idx_flg_tbl[idx];
								sys_button_set_idx[idx] = SYS_KEY_BUTTON_ON;
								return;
							}
							else {
								in_key_work |= key_idx_flg_tbl[idx];
							}
						}
					}
				}
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	//システムキーのタッチ解析
	public void sys_key_button_move( int x, int y, int mode )
	{
		int i, k;
		int idx;
		int idx_move;
		int posi_idx;

		//----------------
		//マルチタッチ解析
		posi_idx = touch_posi_idx_chk( x, y, mode );
		if( posi_idx == -1 ) {
			return;
		}
		//----------------

		if( shared_data.sys_key_req_wait != 0 ) {
			return;
		}
		
		x = k = x;
		y = i = y;
		
		idx = -1;
		// This scan stops at the first, lowest-index button containing the point.
		for( i = 0; i < KEY_ALL_WORK_IDX && idx == -1; i++ ) {
			if( sys_button_key[i,0] != -1 ) {
				if( sys_button_key[i,0] <= x && x <= sys_button_key[i,0]+sys_button_key[i,2] ) {
					if( sys_button_key[i,1] <= y && y <= sys_button_key[i,1]+sys_button_key[i,3] ) {
						idx = i;
					}
				}
			}
		}
		
		// idx_move becomes the button stored in column 4 of touch_posi_work for this slot,
		// whenever the finger is off every button or on a different one. It is left at -1 when the
		// finger is still on the same button.
		idx_move = -1;
		if( idx != -1 ) {
			if( touch_posi_work[posi_idx,4] != idx ) {
				idx_move = (int)touch_posi_work[posi_idx,4];
			}
		}
		else {
			idx_move = (int)touch_posi_work[posi_idx,4];
			if( idx_move == KEY_DIR_MOVE ) {
			}
			else if( idx_move == -1 ) {
				for( i = 0; i < KEY_ALL_WORK_IDX; i++ ) {
					if( sys_button_key[i,0] != -1 ) {
						int x_sa;
						int y_sa;
						x_sa = y_sa = 0;
						if( k < sys_button_key[i,0] ) {
							x_sa = (int)(sys_button_key[i,0]-k);
						}
						else if( k > sys_button_key[i,0]+sys_button_key[i,2] ) {
							x_sa = (int)(k-(sys_button_key[i,0]+sys_button_key[i,2]));
						}
						if( y < sys_button_key[i,1] ) {
							y_sa = (int)(sys_button_key[i,1]-y);
						}
						else if( y > sys_button_key[i,1]+sys_button_key[i,3] ) {
							y_sa = (int)(y-(sys_button_key[i,1]+sys_button_key[i,3]));
						}
						if( x_sa < 320 && y_sa < 320 ) {
							sys_button_set_move[i,1,0] = x;
							sys_button_set_move[i,1,1] = y;
							sys_button_set_move[i,2,0] = x;
							sys_button_set_move[i,2,1] = y;
							switch( sys_key_proc[i] ) {
							case 0:
								break;
							case 1:
								key_on_proc_menu( i, SYS_KEY_BUTTON_OFF );
								break;
							case 2:
								key_on_proc( i, SYS_KEY_BUTTON_OFF );
								break;
							case 3:
								key_on_proc_ana( i, SYS_KEY_BUTTON_OFF );
								break;
							default:
								break;
							}
							// The release also ORs in the slot's last pressed flag before clearing
							// it, so the flag set at press time is released even if it belongs to
							// another button.
							sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[posi_idx];
							last_sys_key_buff[posi_idx] = 0;
							sys_button_set_idx[i] = -1;
							sys_buton_old_posi[posi_idx,2] = -1;
						}
					}
				}
			}
		}
		// A slot linked to KEY_DIR_MOVE is never released by movement. It is instead treated as
		// the button under the point, still subject to the rectangle check below.
		if( idx_move == KEY_DIR_MOVE ) {
			idx_move = -1;
			idx = KEY_DIR_MOVE;
		}
		
		sys_buton_old_posi[posi_idx,0] = k;
		sys_buton_old_posi[posi_idx,1] = y;
		sys_buton_old_posi[posi_idx,2] = -1;

		// The previous button is released before the new one is handled, so sliding from one
		// button onto another gives an off event and then an on or move event.
		if( idx_move != -1 && mode != 0 ) {
			i = idx_move;
			sys_button_set_move[i,1,0] = x;
			sys_button_set_move[i,1,1] = y;
			sys_button_set_move[i,2,0] = x;
			sys_button_set_move[i,2,1] = y;
			switch( sys_key_proc[i] ) {
			case 0:
				break;
			case 1:
				key_on_proc_menu( i, SYS_KEY_BUTTON_OFF );
				break;
			case 2:
				key_on_proc( i, SYS_KEY_BUTTON_OFF );
				break;
			case 3:
				key_on_proc_ana( i, SYS_KEY_BUTTON_OFF );
				break;
			default:
				break;
			}
			sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[posi_idx];
			last_sys_key_buff[posi_idx] = 0;
			sys_button_set_idx[i] = -1;
			sys_buton_old_posi[posi_idx,2] = -1;
		}

		if( idx != -1 ) {
			i = idx;
			if( sys_button_key[i,0] <= k && k <= sys_button_key[i,0]+sys_button_key[i,2] ) {
				if( sys_button_key[i,1] <= y && y <= sys_button_key[i,1]+sys_button_key[i,3] ) {
					if( mode != 0 ) {
						// A button whose flag carries _KEY_DIR_MOVE and is not yet in move state
						// is pressed through sys_key_button_on, which hit-tests the point again.
						// Once it is in move state, later moves take the branch below.
						if( (key_idx_flg_tbl[i]&_KEY_DIR_MOVE) != 0 &&
						   (sys_button_set_idx[i] == -1 || (sys_button_set_idx[i]&SYS_KEY_BUTTON_MOVE) == 0)  ) {
							sys_key_button_on( x, y, mode );
						}
						else {
							// This is the drag path: the flag stays set in the current on mask,
							// the state becomes SYS_KEY_BUTTON_MOVE, and row 2 follows the finger
							// so the handler sees the latest point. A plain button that is already
							// pressed gets no event from moving inside it.
							if( (key_idx_flg_tbl[i]&_KEY_DIR_MOVE) != 0 ||
							   ( sys_button_set_idx[i] != -1 && (sys_button_set_idx[i]&SYS_KEY_BUTTON_MOVE) != 0 ) ) {
								sys_on_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i];
								last_sys_key_buff[posi_idx] = key_idx_flg_tbl[i];
								sys_button_set_idx[i] = SYS_KEY_BUTTON_MOVE;
								sys_button_set_move[i,2,0] = x;
								sys_button_set_move[i,2,1] = y;
								switch( sys_key_proc[i] ) {
								case 0:
									break;
								case 1:
									key_on_proc_menu( i, SYS_KEY_BUTTON_MOVE );
									break;
								case 2:
									key_on_proc( i, SYS_KEY_BUTTON_MOVE );
									break;
								case 3:
									key_on_proc_ana( i, SYS_KEY_BUTTON_MOVE );
									break;
								default:
									break;
								}
								sys_buton_old_posi[posi_idx,2] = idx;
							}
						}
					}
					else {
						// Mode 0 only collects the flag, with no state change.
						in_key_work |= key_idx_flg_tbl[i];
					}
					return;
				}
				return;
			}
		}
		// Reached when no button contains the point. The slot position is stored again and its
		// link is cleared.
		if( mode != 0 ) {
			sys_buton_old_posi[posi_idx,0] = k;
			sys_buton_old_posi[posi_idx,1] = y;
			sys_buton_old_posi[posi_idx,2] = -1;
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	//システムキーのタッチ解析
	public void sys_key_button_off( int x, int y, int mode )
	{
		int i;
		int idx;
		int idx2;
		int k;
		int posi_idx;

		//----------------
		//マルチタッチ解析
		posi_idx = touch_posi_idx_chk( x, y, mode );
		if( posi_idx == -1 ) {
			return;
		}
		//----------------

		if( shared_data.sys_key_req_wait != 0 ) {
			return;
		}
		
		x = k = x;
		y = i = y;
		
		if( mode != 0 ) {
			sys_buton_old_posi[posi_idx,0] = k;
			sys_buton_old_posi[posi_idx,1] = i;
		}
		// idx2 is set only when the release point itself lies inside a button. It stays -1 when
		// idx comes from the slot's stored link.
		idx = -1;
		idx2 = -1;
		for( i = 0; i < KEY_ALL_WORK_IDX && idx == -1; i++ ) {
			if( sys_button_key[i,0] != -1 ) {
				if( sys_button_key[i,0] <= k && k <= sys_button_key[i,0]+sys_button_key[i,2] ) {
					if( sys_button_key[i,1] <= y && y <= sys_button_key[i,1]+sys_button_key[i,3] ) {
						idx = i;
						idx2 = i;
					}
				}
			}
		}
		// If the finger lifts outside every button, the button linked to the slot at press time is
		// released instead.
		if( idx == -1 ) {
			idx = sys_buton_old_posi[posi_idx,2];
		}
		if( idx == -1 ) {
			// With no link either, buttons within 160 units on both axes are released and the
			// method returns without freeing the slot. Distances start at 9999, so only points
			// outside a rectangle on both axes qualify: for x 100..150 and y 200..240, the point
			// (170,260) gives 20 and 20 and is released, while (120,260) keeps 9999 on x and is
			// not.
			for( i = 0; i < KEY_ALL_WORK_IDX; i++ ) {
				if( sys_button_key[i,0] != -1 ) {
					int x_sa;
					int y_sa;
					x_sa = y_sa = 9999;
					if( k < sys_button_key[i,0] ) {
						x_sa = (int)(sys_button_key[i,0]-k);
					}
					else if( k > sys_button_key[i,0]+sys_button_key[i,2] ) {
						x_sa = (int)(k-(sys_button_key[i,0]+sys_button_key[i,2]));
					}
					if( y < sys_button_key[i,1] ) {
						y_sa = (int)(sys_button_key[i,1]-y);
					}
					else if( y > sys_button_key[i,1]+sys_button_key[i,3] ) {
						y_sa = (int)(y-(sys_button_key[i,1]+sys_button_key[i,3]));
					}
					if( x_sa < 160 && y_sa < 160 ) {
						sys_button_set_move[i,1,0] = x;
						sys_button_set_move[i,1,1] = y;
						sys_button_set_move[i,2,0] = x;
						sys_button_set_move[i,2,1] = y;
						switch( sys_key_proc[i] ) {
						case 0:
							break;
						case 1:
							key_on_proc_menu( i, SYS_KEY_BUTTON_OFF );
							break;
						case 2:
							key_on_proc( i, SYS_KEY_BUTTON_OFF );
							break;
						case 3:
							key_on_proc_ana( i, SYS_KEY_BUTTON_OFF );
							break;
						default:
							break;
						}
						sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[posi_idx];
						last_sys_key_buff[posi_idx] = 0;
						sys_button_set_idx[i] = -1;
						sys_buton_old_posi[posi_idx,2] = -1;
					}
				}
			}
			return;
		}
		if( idx != -1 ) {
			i = idx;
			
			//----------------
			//タッチ解析
			if( posi_idx != -1 ) {
				// The slot is freed only when a button was resolved, and before its release is
				// handled.
				touch_posi_idx_free( posi_idx );
			}
			//----------------
			
			if( mode != 0 ) {
				sys_button_set_move[i,1,0] = x;
				sys_button_set_move[i,1,1] = y;
				sys_button_set_move[i,2,0] = x;
				sys_button_set_move[i,2,1] = y;
				switch( sys_key_proc[i] ) {
				case 0:
					break;
				case 1:
					key_on_proc_menu( i, SYS_KEY_BUTTON_OFF );
					break;
				case 2:
					key_on_proc( i, SYS_KEY_BUTTON_OFF );
					break;
				case 3:
					key_on_proc_ana( i, SYS_KEY_BUTTON_OFF );
					break;
				default:
					break;
				}
				sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[posi_idx];
				last_sys_key_buff[posi_idx] = 0;
				sys_button_set_idx[i] = -1;
				sys_buton_old_posi[posi_idx,2] = -1;
				// up_sys_key_buff records the flag only when the lift point is inside the button's
				// rectangle, not when the button was found through the stored link.
				if( idx2 >= 0 ) {
					up_sys_key_buff[posi_idx] |= key_idx_flg_tbl[i];
				}
			}
			else {
				// Mode 0 ORs the flag into out_key_work instead of changing any state.
				out_key_work |= key_idx_flg_tbl[idx];
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public void sys_katamuki_init( int asobix, int asobiy )
	{
		int katamuki_wait;

		katamuki_wait = 0;
		_sys_katamuki.x = 9999;
		_sys_katamuki.init_wait = 10;
		// The loop runs while _sys_katamuki.x still holds the 9999 marker. It is bounded at 5000
		// passes, so it always ends.
		while( _sys_katamuki.x == 9999 && katamuki_wait < 5000 ) {
			katamuki_wait++;
		}
		_katamuki_key_work.now_degx = _katamuki_key_work.now_degy = _katamuki_key_work.now_degz = (0);
		_katamuki_key_work.base_degx = _katamuki_key_work.base_degy = _katamuki_key_work.base_degz = (0);
		_katamuki_key_work.mv_degx = _katamuki_key_work.mv_degy = _katamuki_key_work.mv_degz = (0);
		_katamuki_key_work._katamuki_key = 0;
		// _key_asobiy is the threshold that the third offset must reach in sys_katamui_sensor_ctrl
		// before 0x0001 or 0x0008 is set.
		_katamuki_key_work._key_asobiy = asobiy;
		_katamuki_key_work._key_asobix = asobix;
		//
		_katamuki_key_work._katamuki_key_pos.x = _katamuki_key_work._katamuki_key_pos.y = _katamuki_key_work._katamuki_key_pos.z = 9999;
		_katamuki_key_work._katamuki_key_pos_old.x = _katamuki_key_work._katamuki_key_pos_old.y = _katamuki_key_work._katamuki_key_pos_old.z = 9999;
		_katamuki_key_work._katamuki_key_move_spd.x = _katamuki_key_work._katamuki_key_move_spd.y = _katamuki_key_work._katamuki_key_move_spd.z = 0;
		_katamuki_key_work._katamuki_power_right_left = 0;
		_katamuki_key_work._katamuki_power_up_down = 0;
		// The final control pass returns at once while sensor_data_in is 0.
		sys_katamui_sensor_ctrl();
	}

	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public float line_rad_get( int sx, int sy, int ex, int ey )
	{
		// The result comes from Mathf.Atan2 and so lies in -π..π; callers convert it to degrees
		// and add 180.
		sx = ex - sx;
		sy = ey - sy;
		return( Mathf.Atan2( sx, ey ));
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public void sys_katamuki_deg_calc( KATAMUKI katamuki, short[] degxyz )
	{
		int _x;
		int _y;
		int _z;
		int _xyw;
		int _yzw;
		int _xzw;

		// Components are scaled by 1000 and truncated to ints, so a reading of 0.2345 becomes 234.
		_x = (int)(katamuki.x*1000);
		_y = (int)(katamuki.y*1000);
		_z = (int)(katamuki.z*1000);
		if( _x < 0 ) {
			_xyw = -1;
		} else {
			_xyw = 1;
		}
		if( _y < 0 ) {
			_yzw = -1;
		} else {
			_yzw = 1;
		}
		if( _z < 0 ) {
			_xzw = -1;
		} else {
			_xzw = 1;
		}
		/* x y */
		degxyz[0] = (short)(line_rad_get( 0, 0, _x, (int)(_yzw*Mathf.Sqrt( (_x*_x)+(_z*_z) )) )*180/PI);
		degxyz[0] += 180;
		while( degxyz[0] < 0 ) {
			degxyz[0] += 360;
		}
		degxyz[0] %= 360;
		/* x z */
		degxyz[1] = (short)(line_rad_get( 0, 0, _x, _z )*180/PI);
		degxyz[1] += 180;
		while( degxyz[1] < 0 ) {
			degxyz[1] += 360;
		}
		degxyz[1] %= 360;
		/* z y */
		degxyz[2] = (short)(line_rad_get( 0, 0, _z, _y )*180/PI);
		degxyz[2] += 180;
		while( degxyz[2] < 0 ) {
			degxyz[2] += 360;
		}
		degxyz[2] %= 360;
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public void sys_katamuki_deg_calc2( KATAMUKI katamuki, short[] degxyz )
	{
		int _x;
		int _y;
		int _z;
		int _xyw;
		int _yzw;
		int _xzw;

		_x = (int)(katamuki.x*1000);
		_y = (int)(katamuki.y*1000);
		_z = (int)(katamuki.z*1000);
		if( _x < 0 ) {
			_xyw = -1;
		} else {
			_xyw = 1;
		}
		if( _y < 0 ) {
			_yzw = -1;
		} else {
			_yzw = 1;
		}
		if( _z < 0 ) {
			_xzw = -1;
		} else {
			_xzw = 1;
		}
		/* x y */
		degxyz[0] = (short)(line_rad_get( 0, 0, _x, _y )*180/PI);
		degxyz[0] += 180;
		while( degxyz[0] < 0 ) {
			degxyz[0] += 360;
		}
		degxyz[0] %= 360;
		/* x z */
		degxyz[1] = (short)(line_rad_get( 0, 0, _x, _z )*180/PI);
		degxyz[1] += 180;
		while( degxyz[1] < 0 ) {
			degxyz[1] = 360;
		}
		degxyz[1] %= 360;
		/* z y */
		degxyz[2] = (short)(line_rad_get( 0, 0, _z, _y )*180/PI);
		degxyz[2] += 180;
		while( degxyz[2] < 0 ) {
			degxyz[2] += 360;
		}
		degxyz[2] %= 360;
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public void sys_katamuki_nor_deg_calc( KATAMUKI katamuki, short[] degxyz )
	{
		int _x;
		int _y;
		int _z;
		int _xyw;
		int _yzw;
		int _xzw;

		// The result is computed the same way as in sys_katamuki_deg_calc2, with three angles each
		// folded into 0..359.
		_x = (int)(katamuki.x*1000);
		_y = (int)(katamuki.y*1000);
		_z = (int)(katamuki.z*1000);
		if( _x < 0 ) {
			_xyw = -1;
		} else {
			_xyw = 1;
		}
		if( _y < 0 ) {
			_yzw = -1;
		} else {
			_yzw = 1;
		}
		if( _z < 0 ) {
			_xzw = -1;
		} else {
			_xzw = 1;
		}
		/* x y */
		degxyz[0] = (short)(line_rad_get( 0, 0, _x, _y )*180/PI);
		degxyz[0] += 180;
		while( degxyz[0] < 0 ) {
			degxyz[0] += 360;
		}
		degxyz[0] %= 360;
		/* x z */
		degxyz[1] = (short)(line_rad_get( 0, 0, _x, _z )*180/PI);
		degxyz[1] += 180;
		while( degxyz[1] < 0 ) {
			degxyz[1] += 360;
		}
		degxyz[1] %= 360;
		/* z y */
		degxyz[2] = (short)(line_rad_get( 0, 0, _z, _y )*180/PI);
		degxyz[2] += 180;
		while( degxyz[2] < 0 ) {
			degxyz[2] += 360;
		}
		degxyz[2] %= 360;
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public int deg_ofs_calc( int sdeg, int ddeg )
	{
		
		// Returns the shortest signed offset from sdeg to ddeg on a 360-degree circle, negative
		// when going down is shorter. For example, sdeg 350 and ddeg 10 give candidates 340 and 20
		// and return 20, while sdeg 10 and ddeg 350 give 20 and 340 and return -20. Equal inputs
		// return 0, and a tie at 180 returns +180.
		if( sdeg > ddeg ) {
			int deg1 = sdeg-ddeg;
			int deg2 = 360-sdeg+ddeg;
			
			if( deg1 < deg2 ) {
				return( -deg1 );
			}
			return( deg2 );
		}
		else {
			int deg1 = sdeg+(360-ddeg);
			int deg2 = ddeg-sdeg;
			
			if( deg1 < deg2 ) {
				return( -deg1 );
			}
			return( deg2 );
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public int abs_deg_ofs_calc( int sdeg, int ddeg )
	{
		
		// Uses the same two candidates as deg_ofs_calc but returns the smaller one as a
		// non-negative value. For example, sdeg 10 and ddeg 350 give 20, and equal inputs give 0.
		if( sdeg > ddeg ) {
			int deg1 = sdeg-ddeg;
			int deg2 = 360-sdeg+ddeg;
			
			if( deg1 < deg2 ) {
				if( deg1 < 0 ) {
					return( -deg1 );
				}
				return( deg1 );
			}
			if( deg2 < 0 ) {
				return( -deg2 );
			}
			return( deg2 );
		}
		else {
			int deg1 = sdeg+(360-ddeg);
			int deg2 = ddeg-sdeg;
			
			if( deg1 < deg2 ) {
				if( deg1 < 0 ) {
					return( -deg1 );
				}
				return( deg1 );
			}
			if( deg2 < 0 ) {
				return( -deg2 );
			}
			return( deg2 );
		}
	}

	//-------------------------------------------------------------------------------------------------
	/*==============角度格納==============*/
	public void sys_katamuki_deg_init()
	{
		// The next ten control passes that see data each recapture the base, and flags are
		// produced from the eleventh. sensor_data_in 0 makes control return until it is set
		// nonzero.
		sensor_data_in = 0;
		_sys_katamuki.x = 9999;
		_sys_katamuki.init_wait = 10;
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============角度チェック==============*/
	public int sys_katamui_sensor_init_chk()
	{
		// Returns 1 while the base-capture countdown is still running, and 0 once
		// sys_katamui_sensor_ctrl can produce flags.
		if( _sys_katamuki.init_wait > 0 ) {
			return( 1 );
		}
		return( 0 );
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============角度チェック==============*/
	public int chk_sensor_deg( int degx, int degy, int degz )
	{
		
		// Returns 1 only when degx lies outside 90..270 (exclusive), degy lies outside
		// KEY_DIR_31..295 (exclusive) and degz lies within KEY_DIR_16..70 (inclusive); otherwise
		// it returns 0.
		if( !(90 < degx && degx < 270 ) ) {
			if( !(KEY_DIR_31 < degy && degy < 295) ) {
				if(
				   ( KEY_DIR_16 <= degz && degz <= 70 )
				   ) {
					return( 1 );
				}
			}
		}
		return( 0 );
	}
	
	//-------------------------------------------------------------------------------------------------
	/*==============空間角度格納==============*/
	public void sys_katamui_sensor_ctrl()
	{
		short[] katamuki_key = new short[3];
		int sdeg;
		int ddeg;
		int mdeg;
		int kdeg;
		int mfg;
		int pos_m;
		int asobix;

		// The flag word is cleared first, so a pass without sensor data reports no bits.
		_katamuki_key_work._katamuki_key = 0;
		if( sensor_data_in == 0 ) {
			return;
		}
		
		// During the countdown, or while the marker is present, the current reading becomes the
		// base. The now, mv and nor angles are all taken from that same reading, so offsets
		// measured right after the countdown start at zero.
		if( _sys_katamuki.x == 9999 || _sys_katamuki.init_wait > 0) {
			_sys_katamuki = _sys_now_katamuki;
			sys_katamuki_deg_calc( _sys_katamuki, katamuki_key );
			_katamuki_key_work.base_degx = katamuki_key[0];
			_katamuki_key_work.base_degy = katamuki_key[1];
			_katamuki_key_work.base_degz = katamuki_key[2];
			
			sys_katamuki_deg_calc( _sys_now_katamuki, katamuki_key );
			_katamuki_key_work.now_degx = katamuki_key[0];
			_katamuki_key_work.now_degy = katamuki_key[1];
			_katamuki_key_work.now_degz = katamuki_key[2];
			_katamuki_key_work.mv_degx = _katamuki_key_work.now_degx;
			_katamuki_key_work.mv_degy = _katamuki_key_work.now_degy;
			_katamuki_key_work.mv_degz = _katamuki_key_work.now_degz;
			sys_katamuki_deg_calc2( _sys_now_katamuki, katamuki_key );
			_katamuki_key_work.nor_degx = katamuki_key[0];
			_katamuki_key_work.nor_degy = katamuki_key[1];
			_katamuki_key_work.nor_degz = katamuki_key[2];
			chk_sensor_deg( _katamuki_key_work.nor_degx, _katamuki_key_work.nor_degy, _katamuki_key_work.nor_degz );
		}
		if( _sys_katamuki.init_wait > 0 ) {
			_sys_katamuki.init_wait--;
		}
		else if( _sys_katamuki.x != 9999 ) {
			sys_katamuki_deg_calc( _sys_now_katamuki, katamuki_key );
			_katamuki_key_work.now_degx = katamuki_key[0];
			_katamuki_key_work.now_degy = katamuki_key[1];
			_katamuki_key_work.now_degz = katamuki_key[2];
			// Each offset is the shortest signed turn from the current angle to the base angle;
			// for example, now 10 and base 350 give -20, whose magnitude is 20. Only the first (x)
			// and third (z) offsets drive the flags below.
			sdeg = mdeg = deg_ofs_calc( _katamuki_key_work.now_degx, _katamuki_key_work.base_degx );
			mfg = kdeg = deg_ofs_calc( _katamuki_key_work.now_degy, _katamuki_key_work.base_degy );
			pos_m = ddeg = deg_ofs_calc( _katamuki_key_work.now_degz, _katamuki_key_work.base_degz );
			if( mdeg < 0 ) {
				mdeg = -mdeg;
			}
			if( mfg < 0 ) {
				mfg = -mfg;
			}
			if( pos_m < 0 ) {
				pos_m = -pos_m;
			}
			// When the third offset's magnitude reaches _key_asobiy, bit 0x0001 is set for a
			// negative offset and 0x0008 otherwise, and the magnitude is kept as
			// _katamuki_power_up_down. For example, a threshold of 15 with ddeg -20 sets 0x0001
			// with power 20.
			_katamuki_key_work._katamuki_key = 0;
			
			/* '˄' */
			if( pos_m >= _katamuki_key_work._key_asobiy ) {
				if( ddeg < 0 ) {
					_katamuki_key_work._katamuki_key |= 0x0001;
				}
				else {
					_katamuki_key_work._katamuki_key |= 0x0008;
				}
				if( ddeg < 0 ) {
					_katamuki_key_work._katamuki_key |= 0x0001;
				}
				else {
					_katamuki_key_work._katamuki_key |= 0x0008;
				}
				_katamuki_key_work._katamuki_power_up_down = (short)pos_m;
			}
			
			/* '<' or '>' */
			asobix = _katamuki_key_work._key_asobix;
			// If 0x0001 or 0x0008 is already set, the x threshold rises by 20 percent in integer
			// math (10 becomes 12), so the x bit then needs a larger offset.
			if( (_katamuki_key_work._katamuki_key&(0x0001|0x0008)) != 0 ) {
				asobix = asobix*120/100;
			}
			// An x offset at or above the threshold sets 0x0080 when negative and 0x0040
			// otherwise, and its magnitude becomes _katamuki_power_right_left.
			if( mdeg >= asobix ) {
				if( sdeg < 0 ) {
					_katamuki_key_work._katamuki_key |= 0x0080;
				}
				else {
					_katamuki_key_work._katamuki_key |= 0x0040;
				}
				_katamuki_key_work._katamuki_power_right_left = (short)mdeg;
			}
		}
		else {
			// Reached when the countdown has ended but _sys_katamuki.x still holds the marker.
			_katamuki_key_work._katamuki_key = 0;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void key_on_proc( int key_idx, int key_mode )
	{
		int aa;
		int num;

		// gameWork.msg is cleared on every call. Only press and move of indices
		// KEY_DIR_ANA_ALL..KEY_DIR_ANA_ALL4 have any effect, and the offset from KEY_DIR_ANA_ALL
		// picks the gauge slot; for example, KEY_DIR_ANA_ALL+2 writes slot 2.
		num = 0;
		gameWork.msg = "";
		aa = 0;
		switch( key_mode ) {
		case SYS_KEY_BUTTON_ON:
			if( key_idx >= KEY_DIR_ANA_ALL && key_idx <= KEY_DIR_ANA_ALL4 ) {
				aa = 1;
				num = key_idx-KEY_DIR_ANA_ALL;
			}
			break;
		case SYS_KEY_BUTTON_OFF:
		case 0x400:
			break;
		case SYS_KEY_BUTTON_MOVE:
			if( key_idx >= KEY_DIR_ANA_ALL && key_idx <= KEY_DIR_ANA_ALL4 ) {
				aa = 1;
				num = key_idx-KEY_DIR_ANA_ALL;
			}
			break;
		}
		
		////
		if( aa != 0 ) {
			// Row 2 of sys_button_set_move, the latest point kept by the touch handlers, is copied
			// into the gauge.
			shared_data.analog_gage_x_w[num] = sys_button_set_move[key_idx,2,0];
			shared_data.analog_gage_y_w[num] = sys_button_set_move[key_idx,2,1];
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	public void key_on_proc_menu( int key_idx, int key_mode )
	{
	}
	
	//-------------------------------------------------------------------------------------------------
	//右・左（アナログ）
	public void key_on_proc_ana( int key_idx, int key_mode )
	{
		int aa;
		int key_idx2;

		key_idx2 = 0;
		aa = 0;
		// A press measures row 0 of sys_button_set_move (the press point) and a move measures row
		// 2 (the latest point). Release and 0x400 only clear the shared direction state.
		switch( key_mode ) {
		case SYS_KEY_BUTTON_ON:
			aa = 1;
			key_idx2 = 0;
			break;
		case SYS_KEY_BUTTON_OFF:
		case 0x400:
			shared_data.analog_key_dir_flg = 0;
			shared_data.analog_key_dir_flg_old = 0;
			shared_data.analog_key_dir_idx_old = 0;
			break;
		case SYS_KEY_BUTTON_MOVE:
			aa = 2;
			key_idx2 = 2;
			break;
		}
		if( aa != 0 ) {
			long key_work;
			int dir;
			int v;
			int num;
			int num2;
			int xx;
			int yy;
			int kyori;
			// The stick centre is taken from columns 4 and 5 minus columns 8 and 9, plus half of
			// columns 6 and 7 each added to columns 8 and 9. For example, col4 100, col8 10 and
			// col6 80 give 100-10+(80+10)/2 = 135.
			num2 = (int)(sys_button_key[key_idx,4]-sys_button_key[key_idx,8] + (sys_button_key[key_idx,6]+sys_button_key[key_idx,8])/2);
			num = (int)(sys_button_key[key_idx,5]-sys_button_key[key_idx,9] + (sys_button_key[key_idx,7]+sys_button_key[key_idx,9])/2);
			xx = sys_button_set_move[key_idx,key_idx2,0]-num2;
			if( xx < 0 ) {
				xx *= -1;
			}
			yy = sys_button_set_move[key_idx,key_idx2,1]-num;
			if( yy < 0 ) {
				yy *= -1;
			}
			// This is the truncated Euclidean distance from the centre, with column 6 as the
			// radius. For example, xx 30 and yy 40 give 50, which is inside a radius of 80; points
			// farther out take the else branch.
			kyori = (int)Mathf.Sqrt( (xx*xx)+(yy*yy) );
			if( kyori >= 0 && kyori <= sys_button_key[key_idx,6] ) {
				key_work = 0;
				v = 8;
				// The get_distance result is compared with KEY_DIR_6, or with KEY_DIR_8 when japan
				// is false. Below that limit, old_key is published to both shared flags, old_key
				// is zeroed, and no new direction is computed.
				dir = get_distance( num2, num, sys_button_set_move[key_idx,key_idx2,0], sys_button_set_move[key_idx,key_idx2,1] );
				if( japan ) {
					if( dir < gameSystem.KEY_DIR_6 ) {
						shared_data.analog_key_dir_flg = old_key;
						shared_data.analog_key_dir_flg_old = old_key;
						old_key = 0;
						return;
					}
				}
				else {
					if( dir < gameSystem.KEY_DIR_8 ) {
						shared_data.analog_key_dir_flg = old_key;
						shared_data.analog_key_dir_flg_old = old_key;
						old_key = 0;
						return;
					}
				}
				// search_deg4096 yields an angle on a 4096-step circle, which is also published as
				// shared_data.key_deg.
				dir = search_deg4096( num2, num, sys_button_set_move[key_idx,key_idx2,0], sys_button_set_move[key_idx,key_idx2,1] );
				shared_data.key_deg = dir;
				gameWork.key_dis = 1000;
				if( v == 4 ) {
					dir += 4096/4/2;
					while( dir < 0 ) {
						dir += 4096;
					}
					while( dir >= 4096 ) {
						dir -= 4096;
					}
					int aa2 = dir%(4096/4);
					dir /= 4096/4;
					if( v == 4 ) {
						dir *= 2;
					}
					switch( dir ) {
					case 0:
						key_work |= 0x0040;
						break;
					case 1:
						key_work |= 0x0040|0x0008;
						break;
					case 2:
						key_work |= 0x0008;
						break;
					case 3:
						key_work |= 0x0080|0x0008;
						break;
					case 4:
						key_work |= 0x0080;
						break;
					case 5:
						key_work |= 0x0080|0x0001;
						break;
					case 6:
						key_work |= 0x0001;
						break;
					case 7:
						key_work |= 0x0040|0x0001;
						break;
					}
				}
				else {
					int t1_angle;
                   int t2_angle;
                   t2_angle = E_DIR_8DIR;
                   t1_angle = E_DIR_4DIR;
                   // E_DIR_4DIR and E_DIR_8DIR act as alternating sector widths. Adding half of
                   // E_DIR_4DIR centres the first sector on angle 0, so an angle just under
                   // E_DIR_4DIR/2 gives 0x0040, and the last sector wraps back to 0x0040|0x0001.
                   dir += t1_angle/2;
                   // These loops fold the shifted angle back into 0..4095 before the sector tests.
                   while( dir < 0 ) {
                      dir += 4096;
                   }
                   while( dir >= 4096 ) {
                      dir -= 4096;
                   }
                   if( dir < t1_angle ) {
						key_work |= 0x0040;
               } else if( dir < t1_angle+t2_angle ) {
						key_work |= 0x0040|0x0008;
               } else if( dir < t1_angle+t2_angle+t1_angle ) {
						key_work |= 0x0008;
               } else if( dir < t1_angle+t2_angle+t1_angle+t2_angle ) {
						key_work |= 0x0080|0x0008;
               } else if( dir < t1_angle+t2_angle+t1_angle+t2_angle+t1_angle ) {
						key_work |= 0x0080;
               } else if( dir < t1_angle+t2_angle+t1_angle+t2_angle+t1_angle+t2_angle ) {
						key_work |= 0x0080|0x0001;
               } else if( dir < t1_angle+t2_angle+t1_angle+t2_angle+t1_angle+t2_angle+t1_angle ) {
						key_work |= 0x0001;
               } else {
						key_work |= 0x0040|0x0001;
               }
				}
				// old_key and both shared flags get the new bits. analog_key_dir_idx_old keeps the
				// shifted angle, not the raw key_deg.
				old_key = key_work;
				shared_data.analog_key_dir_flg = key_work;
				shared_data.analog_key_dir_flg_old = key_work;
				shared_data.analog_key_dir_idx_old = dir;
			}
			else {
				// Outside the radius, old_key and both shared flags end at 0 and
				// analog_key_dir_idx_old becomes -1.
				if( shared_data.analog_key_dir_idx_old != -1 ) {
					shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old;
				}
				old_key = 0;
				shared_data.analog_key_dir_idx_old = -1;
				shared_data.analog_key_dir_flg = 0;
				shared_data.analog_key_dir_flg_old = 0;
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------------
	//点が普通に移動しているかチェックする
	private int last_move_chk( int sx, int sy, int ex, int ey )
	{
		int bb;

		// Returns 1 if any active entry (old_mv_x not -1) has its old_mv_x2/old_mv_y2 point inside
		// the half-open box sx<=x<ex, sy<=y<ey, and 0 otherwise. For example, the box 0,0 to
		// 100,100 contains (0,50) but not (100,50).
		for( bb = 0; bb < 3; bb++ ) {
			if( old_mv_x[bb] != -1 && sx <= old_mv_x2[bb] && ex > old_mv_x2[bb] && sy <= old_mv_y2[bb] && ey > old_mv_y2[bb] ) {
				return( 1 );
			}
		}
		return( 0 );
	}
	
	//-------------------------------------------------------------------------------------------------
	private int getPointerId( int x, int y, int ofs, int ofs_add )
	{
		// A point at (0,0) is treated as no pointer and returns -1.
		if( x == 0 && y == 0 ) {
			return -1;
		}
		int oscnt;
		int dis;
		int disx;
		int disy;
		int diswork;
		int wk;

		// An active entry within ofs+ofs_add on both axes matches at once; for example, ofs 20 and
		// ofs_add 10 accept a stored point up to 30 units away on each axis.
		wk = ofs+ofs_add;
		dis = 9999;
		int id = -1;
		int free_cnt = -1;
		for( oscnt = 0; oscnt < 3; ++oscnt ) {
			if( old_mv_x[oscnt] != -1 ) {
				disx = old_mv_x[oscnt]-x;
				if( disx < 0 ) {
					disx *= -1;
				}
				disy = old_mv_y[oscnt]-y;
				if( disy < 0 ) {
					disy *= -1;
				}
				if( disx <= wk && disy <= wk ) {
					return( oscnt );
				}
				// Otherwise the active entry with the smallest x+y distance is remembered, and the
				// first free entry is noted.
				diswork = disx + disy;
				if( dis > diswork  ) {
					id = oscnt;
					dis = diswork;
				}
			}
			else if( free_cnt == -1 ) {
				free_cnt = oscnt;
			}
		}
		// With ofs 0 the nearest active entry is returned, or -1 if none is active. Otherwise a
		// free entry is preferred, and the nearest entry is returned only when all three are
		// active.
		if( ofs == 0 ) {
			return( id );
		}
		if( free_cnt == -1 ) {
			return( id );
		}
		return( free_cnt );
	}
	
}
