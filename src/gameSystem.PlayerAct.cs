/*
 * Moves one character per call toward its target point and decides what happens once it gets
 * there. gctrl_gchr_move_add steps the player in 16.16 fixed point through ply_fmov_x/y and every
 * other caller in whole pixels. When the player arrives with speed to spare, it asks talk_chk,
 * map_fal_chk and mov_hit_chk whether to walk straight on into the next cell. Those checks, along
 * with chr_nuru_move_chk, presence_chk, squ_hit_chk and land_hit_chk, share one grid step of 60 /
 * cel_move_cnt pixels and terrain thresholds in app.atrWlk. ply_act_init starts carry, throw and
 * fall actions, and ply_act_chk later finishes them, with both reading and writing the same bits
 * of scr_hensu[3700] and the ply_act_mov_pos slots.
 */
using System;

/// <summary> ゲームシステム </summary>
public partial class gameSystem{

	// キャラ移動還付
	/// <summary>
	/// キャラ移動還付
	/// </summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="num">キャラクター情報番号</param>
	/// <param name="mode">移動方法(0-後、1-前、2-強制)</param>
	/// <param name="eve">イベント用なら-1以外</param>
	/// <returns>進行状況(0-障害、2-終了、255-移動中)</returns>
	private int gctrl_gchr_move_add(GameLib app, int num, int mode, int eve){
		// Returns 2 when character num stands on gchr_object_x/y, 255 while it is still on its
		// way, and 0 when the player's walk on into the next cell is refused. Only a normal call
		// (eve == -1) for plyIdx takes the fixed-point path and the arrival checks. Event calls
		// return right after the step.
		int move, a;
		int xpos, ypos, xspd, yspd, xd, yd;	//メソッド内共通
		int movX, movY, spd_pos, mov_spd, add_x, add_y;		//障害判定用

		int qmovX = 0;
		int qmovY = 0;
		int add_ox = 0;
		int add_oy = 0;

		if(eve == -1 && num == app.plyIdx){
			player_old_mov = 2;
		}

		add_x = add_y = 0;
		// For normal calls the player's speed is stored in old_speed so that the partner
		// (ply_sub_num) can follow at the same rate while scrolling is free and no other character
		// is being moved. An old_speed of -1 means half a grid step instead (a step of 15 gives
		// 7). ply_spd_chg overrides both, for characters 0 and 1 only.
		spd_pos = app.gchr_spd[num];	//送っておく
		if(eve == -1){
			if(app.plyIdx == num){
				app.old_speed = spd_pos;
			}
			if(app.ply_sub_num == num && (!Scr_lock_chk(app) && app.move_chr_cnt == 0) && ((app.scr_hensu[3700] & 3) == 0)){
				if(app.old_speed != -1){
					spd_pos = app.old_speed;
				}
				else{
					spd_pos = 60 /cel_move_cnt / 2;
				}
			}
			if(num < 2 && app.ply_spd_chg[num] != 0){
				spd_pos = app.ply_spd_chg[num];
			}
		}

		move = 2;
		// A pushed character with think time left only counts down and reports that it is moving,
		// so its position stays frozen until the count reaches zero.
		if(app.pshChr == num && app.gchr_think_cnt[num] != 0){
			app.gchr_think_cnt[num]--;
			return(255);
		}

		// The distances are cast through short so that they wrap the same way as the 16-bit
		// positions. xd/yd keep the sign and xspd/yspd become magnitudes.
		xspd = xd = (short)(app.gchr_object_x[num] - app.gchr_x[num]);
		yspd = yd = (short)(app.gchr_object_y[num] - app.gchr_y[num]);

		if(xspd < 0){
			xspd *= -1;
		}
		if(yspd < 0){
			yspd *= -1;
		}

		if(num == app.plyIdx && eve == -1){
			// movX/movY hold the target in 16.16 fixed point. qmovX/qmovY keep the position from
			// before this frame so the step can be clamped to land exactly on the target.
			movX = app.gchr_object_x[num] * 65536;
			movY = app.gchr_object_y[num] * 65536;
			qmovX = app.ply_fmov_x[num];	//////戦闘用に　私は　少数以下の位置を保存して移動しているので
			qmovY = app.ply_fmov_y[num];	//////戦闘用に　私は　少数以下の位置を保存して移動しているので

			// add_ox/add_oy keep the sign of the remaining distance, because xpos/ypos are made
			// absolute and clamped further down.
			xpos = (int)movX - app.ply_fmov_x[num];
			ypos = (int)movY - app.ply_fmov_y[num];
			add_ox = xpos;
			add_oy = ypos;

			// A speed set directly in ply_fmov_spd wins. Otherwise the whole-pixel speed is
			// shifted into 16.16.
			if(app.ply_fmov_spd[num] != 0){
				mov_spd = app.ply_fmov_spd[num];
			}
			else{
				mov_spd = (int)(spd_pos * 65536);
			}

			// When chg_key_flg is set, or ply_efe_num is 3 to 5 with a non-negative ply_efe_cnt,
			// the speed is left as it is. Otherwise a move on both axes at once scales the speed
			// by 49152 / _KEY_DIR_2, with 49152 (0.75 px in 16.16) as the lowest value allowed.
			if(app.chg_key_flg != 0 || (app.ply_efe_num >= 3 && app.ply_efe_num <= 5) && app.ply_efe_cnt >= 0){
			}
			else if(xpos != 0 && ypos != 0){
				long d;
				// TMP = 65536 - 16384 = 49152. The product is done in long because, for example, 2
				// px (131072) times 49152 is about 6.4e9, which is past the int range.
				int TMP = 65536 - (int)Math.Round((65536.0 / 4.0), MidpointRounding.AwayFromZero);

				d = mov_spd;
				d *= TMP;
				d /= _KEY_DIR_2;
				mov_spd = (int)d;
				if(mov_spd < TMP){
					mov_spd = TMP;
				}
				app.ply_buf_chk = 0;
			}

			if(xpos > 0){
				add_x = mov_spd;
			}
			else if(xpos < 0){
				add_x = mov_spd * -1;
			}

			if(ypos > 0){
				add_y = mov_spd;
			}
			else if(ypos < 0){
				add_y = mov_spd * -1;
			}

			// ply_fmov takes the full, unclamped step, so on the arrival frame it can end up past
			// the target. The later comparison with the clamped qmovX relies on exactly that
			// overshoot.
			app.ply_fmov_x[num] += add_x;
			app.ply_fmov_y[num] += add_y;

			if(xpos < 0){
				xpos *= -1;
			}
			if(ypos < 0){
				ypos *= -1;
			}

			// Each axis is clamped to the speed and its sign restored, so the character never
			// passes the target. With 3 px (196608) left at 2 px per frame it moves 131072, then
			// only the last 65536.
			if(xpos > mov_spd){
				xpos = mov_spd;
			}
			if(ypos > mov_spd){
				ypos = mov_spd;
			}

			if(add_ox < 0){
				xpos *= -1;
			}
			if(add_oy < 0){
				ypos *= -1;
			}
			qmovX += xpos;
			qmovY += ypos;
			app.gchr_x[num] = (short)(qmovX / 65536);
			app.gchr_y[num] = (short)(qmovY / 65536);
			// While still short of the target, the tile under the player is checked through
			// talk_chk mode 3. A value in (atrWlk[3], atrWlk[5]] runs srip_spc_key_set unless
			// spike_chk holds.
			if(qmovX != movX || qmovY != movY){
				shared_data.sys_window_flg |= gameSystem.KEY_DIR_2;
				move = 0xff;
				if(app.atrWlk[5] > 0){
					a = talk_chk(app,num,app.gchr_x[num],app.gchr_y[num],app.ply_fmov_muki[num],3);
					if(a > app.atrWlk[3] && a <= app.atrWlk[5]){
						if(!spike_chk(app)){
							srip_spc_key_set(app);		//イベント実行チェック2
						}
					}
				}
			}
			else{
				// On arrival, mode 2 drops the fraction by resetting the fixed-point value to the
				// pixel position.
				if(mode == 2){
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;							//１６ｂｉｔ左シフト
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;							//１６ｂｉｔ左シフト
				}
				if(app.chg_key_flg != 0){
					app.chg_key_flgw = -1;
				}
			}
		}
		else{
			// Each axis is capped at spd_pos and then given its sign back. A distance of -7 at
			// speed 4 gives a step of -4.
			if(xspd > spd_pos){
				xspd = (int)spd_pos;
			}
			if(yspd > spd_pos){
				yspd = (int)spd_pos;
			}
			if(xd < 0){
				xspd *= -1;
			}
			if(yd < 0){
				yspd *= -1;
			}
			app.gchr_x[num] += (short)xspd;

			app.gchr_y[num] += (short)yspd;

			// A partner that has not arrived resets old_speed to -1, so its next call falls back
			// to the half-step default unless the player's call stores a speed first.
			if(app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num]){
				if(num == app.ply_sub_num && eve == -1){
					app.old_speed = -1;					// 移動してないので戻す
				}
				move = 0xff;
			}

			// Characters 0 and 1 always have their fixed-point position kept equal to the pixel
			// position on this path.
			if(num < 2){
				app.ply_fmov_x[num] = app.gchr_x[num] * 65536;							//１６ｂｉｔ左シフト
				app.ply_fmov_y[num] = app.gchr_y[num] * 65536;							//１６ｂｉｔ左シフト
			}
		}

		//イベント用なら以下飛ばす
		if(eve != -1){
			return(move);
		}

		if(move == 2){
			// A partner that arrives while move_masu_flg is 2 runs player_main_sub.
			if(num == app.ply_sub_num && app.move_masu_flg == 2){
				player_main_sub(app,app.ply_sub_num);//リンクはここでは受けない
			}
			//障害判定はここから
			if(num == app.plyIdx){
				app.player_walk_end_flg |= 4;

				//ダメージ床かのデータを準備しておく
				if(app.scr_hensu[304] == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0){		//!scr_lock_chk
					app.dmg_yuka_chk = 1;
				}
				// ply_fmov differs from the clamped qmov only when this frame's step went past the
				// target. Only then may the player keep walking without stopping.
				if(qmovX != app.ply_fmov_x[num] || qmovY != app.ply_fmov_y[num]){
					int rotate_key = -1;

					// The held direction comes from joy when sys_save[KEY_DIR_14] > 1 or a move
					// key is down, and that also clears any queued next position. Otherwise it
					// comes from the queued key. It stays -1 when SYS_KEY_BUTTON_MOVE_END is set.
					if((app.gchr_flg[num] & gameSystem.SYS_KEY_BUTTON_MOVE_END) == 0){
						if(app.sys_save[KEY_DIR_14] > 1 || (app.joy & gameSystem.DEF_KEY_MOVE) != 0){
							rotate_key = key_vect_get(app.joy);
							if(app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1){
								ply_next_pos_init(app);
							}
						}
						else{
							rotate_key = key_vect_get(ply_next_pos_key_get(app));
						}
					}
					// Walking on happens only when the held direction equals the current facing.
					// Any other direction, or -1, leaves the player stopped on the target.
					if(rotate_key == app.ply_fmov_muki[num]){						//方向が変わったとき
						int ix, iy, ix2, iy2;
						// ix2 is where the overshooting fixed-point value already sits, and ix is
						// one more step ahead. Both are snapped to the grid toward the movement:
						// up when moving in the positive direction, down when moving in the
						// negative one. With a step of 15, 31 becomes 45 moving right and 30
						// moving left. ix is what gets checked, and ix2 becomes the new target.
						ix = ix2 = app.ply_fmov_x[num];
						if(add_x != 0){				//左右
							ix += add_x;
							ix /= 65536;
						}
						else{						//左右
							ix /= 65536;
						}
						ix2 /= 65536;
						if(add_ox > 0){
							ix = (ix + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							ix2 = (ix2 + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if(add_ox < 0){
							ix = ix / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							ix2 = ix2 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}

						// Same snapping as for x, driven by add_y and add_oy.
						iy = iy2 = app.ply_fmov_y[num];
						if(add_y != 0){				//上下
							iy += add_y;
							iy /= 65536;
						}
						else{						//上下
							iy /= 65536;
						}
						iy2 /= 65536;
						if(add_oy > 0){
							iy = (iy + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							iy2 = (iy2 + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if(add_oy < 0){
							iy = iy / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							iy2 = iy2 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}

						// ddd means blocked. The checks run in this order: a character at ix/iy
						// whose move type is KEY_DIR_2 or whose event Scr_event_go_chk_sub
						// accepts, then a fall reported by map_fal_chk, then a talk_chk mode 99
						// result in [0, atrWlk[3]] when atrWlk[3] > 0.
						bool ddd;
						ddd = false;
						int talk_walk = 0;
						talk_walk = talk_chk(app,num,(short)ix,(short)iy,(sbyte)rotate_key,0);
						if(talk_walk != -1){
							if(app.gchr_move_type[talk_walk] == gameSystem.KEY_DIR_2){
								ddd = true;
							}
							else{
								if(Scr_event_go_chk_sub(app,(short)talk_walk,1)){
									ddd = true;
								}
							}
						}
						if(ddd == false){
							if(map_fal_chk(app,(int)num) != 0){		//落下
								ddd = true;
							}
							else{
								talk_walk = talk_chk(app,num,(short)ix,(short)iy,(sbyte)rotate_key,99);
								if(talk_walk >= 0 && app.atrWlk[3] > 0 && talk_walk <= app.atrWlk[3]){
									ddd = true;
								}
							}
						}
						if(ddd == false){
							// The terrain at ix/iy lets the player through only when it is below
							// atrWlk[1] and has bit 0x2000 clear. When the facing value has bit 4
							// set, a second probe is made at the first nuru_chk_tbl offset for
							// that facing. A blocking result there is turned into 8192 so that the
							// test below fails.
							a = mov_hit_chk(app,num,(short)ix,(short)iy,app.ply_fmov_muki[num],0);
							if(((app.ply_fmov_muki[num] & 4) != 0 && a < app.atrWlk[1]) && (a & 0x00002000) == 0){	//障害物サークルチェック
								int xs, yss;
								sbyte wmuk = app.ply_fmov_muki[num];

								xs = (app.gchr_x[num] + nuru_chk_tbl[wmuk][0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								yss = (app.gchr_y[num] + nuru_chk_tbl[wmuk][0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);

								a = mov_hit_chk(app,num,(short)xs,(short)yss,wmuk,0);
								if(a >= app.atrWlk[1]){
									a = 8192;
								}
							}
							if(a < app.atrWlk[1] && (a & 0x00002000) == 0){
								// The walk is extended only under a scroll lock, or when no skill
								// button is held, old_select_out_flg is zero and the joyTrg bits
								// 0x0C000000 are clear for plyIdx 1. The target then moves to
								// ix2/iy2, bit 4 of player_walk_end_flg is cleared and move stays
								// 255.
								if(Scr_lock_chk(app) || (app.ply_nor_skill_button == 0 && old_select_out_flg == 0 && !(app.plyIdx == 1 && (app.joyTrg & 0x0C000000) != 0))){
									app.gchr_x[num] = (short)(app.ply_fmov_x[num] / 65536);
									app.gchr_y[num] = (short)(app.ply_fmov_y[num] / 65536);
									app.gchr_object_x[num] = (short)ix2;
									app.gchr_object_y[num] = (short)iy2;
									app.player_walk_end_flg &= ~4;

									shared_data.sys_window_flg |= gameSystem.KEY_DIR_2;
									move = 0xff;
									if(app.atrWlk[5] > 0){
										a = talk_chk(app,num,(short)ix,(short)iy,app.ply_fmov_muki[num],3);
										if(a > app.atrWlk[3] && a <= app.atrWlk[5]){
											if(!spike_chk(app)){
												srip_spc_key_set(app);		//イベント実行チェック2
											}
										}
									}
									boots_ctrl(app);	//ブーツの生成
								}
							}
						}
						else{
							// A blocker turns the arrival into 0, which the caller receives as an
							// obstacle.
							move = 0;
						}
					}
				}

				// Without an extension the overshoot is dropped by snapping the fixed point back
				// to the pixel position. Mode 1 also runs the tile event check and boots_ctrl at
				// the final spot.
				if(move != 0xff){				//障害移動のときはつづける
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
					if(mode == 1){		//ときてもスルーするか
						if(app.atrWlk[5] > 0){
							a = talk_chk(app,num,app.gchr_x[num],app.gchr_y[num],app.ply_fmov_muki[num],3);
							if(a > app.atrWlk[3] && a <= app.atrWlk[5]){
								if(!spike_chk(app)){
									srip_spc_key_set(app);		//イベント実行チェック2
								}
							}
						}
						boots_ctrl(app);
					}
				}
			}
			else if(app.gchr_char_type[num] == 4 && (app.gchr_flg[num] & (0x02000000)) != 0){
				a = hit_chk(app,app.gchr_x[num],app.gchr_y[num],0,0);
				if(a >= app.atrWlk[5]){
					app.gchr_move_type[num] = 1;
					app.gchr_hp[num] = 0;
					app.gchr_flg[num] &= ~(0x02000080);		//使いまわしでやばい
				}
			}
		}

		// While the player moves with both bits 0x82 of scr_hensu[3700] set, its speed and facing
		// are copied into chr_ind_spd and chr_ind_muki.
		if(move == 0xff && num == app.plyIdx && (app.scr_hensu[3700] & 0x82) == 0x82){
			app.chr_ind_spd = spd_pos;
			app.chr_ind_muki = app.ply_fmov_muki[num];
		}
		if(app.gchr_move_type[num] == 0 && num == app.plyIdx){
			ply_buf_update(app);
			app.ply_buf_chk = 0;
		}
		return(move);
	}

	// 方向調査消し
	private int chr_nuru_move_chk(GameLib app, int num, int vec, int speed){
		// Returns 0 when probing is not allowed: a queued player command, a character type other
		// than 0, SYS_KEY_BUTTON_MOVE_END, worpWalkOld, a player fall, or flag 0x40000.
		if((app.sys_save[KEY_DIR_14] == 0 && app.ply_next_pos_x != -1) || app.gchr_char_type[num] != 0 || (app.gchr_flg[num] & (SYS_KEY_BUTTON_MOVE_END)) != 0 || app.worpWalkOld > 0){
			return(0);			//プレイヤーで、次へのコマンドを入力しているとき　と　キャラが　で　は　だめなのだ 水に入られたら　エディタで　
		}
		if(app.gchr_char_type[num] == 0){
			if(app.ply_fal_flg >= 2 || (app.scr_hensu[3700] & 0x80) != 0){
				return(0);	//プレイヤーで落下中
			}
		}
		if((app.gchr_flg[num] & 0x40000) != 0){
			return(0);				//エネミータイプで移動可能
		}

		int a, b;
		int c = 0;

		// The probes come from nuru_chk_tbl[vec] as rows of {dx, dy, vec}. A speed above one grid
		// step starts at row 0, otherwise at row 2. Every probed point is snapped down to the grid
		// and stored in nuru_xw/nuru_yw/nuru_vec, so on a return of 1 those fields give the chosen
		// cell.
		app.nuru_vec = 0;
		int i;
		int hit = 0;
		if(speed > 60 / cel_move_cnt){
			i = 0;
		}
		else{
			i = 2;
		}

		while(true){

			if(hit == 0){
				short f;
				app.nuru_xw = f = (short)(((int)app.gchr_x[num] + nuru_chk_tbl[vec][i][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				a = f;
				app.nuru_yw = f = (short)(((int)app.gchr_y[num] + nuru_chk_tbl[vec][i][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				b = f;
				app.nuru_vec = nuru_chk_tbl[vec][i][2];

				//スルー内包チェック
				if(i > 0){
					if(app.gchr_move_muki[num] <= 3){
						a = muki_pos_get(app,0,app.nuru_xw,app.gchr_move_muki[num],(60 / cel_move_cnt));
						b = muki_pos_get(app,1,app.nuru_yw,app.gchr_move_muki[num],(60 / cel_move_cnt));
					}
					if(land_hit_chk(app,num,(int)a,(int)b) != 0){	//移動できるか
						hit = squ_hit_chk(app,num,(int)a,(int)b,0);
						if(hit == -1 && gctrl_ex_worp_hit_chk(app,num,(short)a,(short)b) == 0){
							return(0);
						}
						if(hit >= 0){
							if(app.gchr_char_type[hit] == 4 || app.scr_flg[KEY_DIR_1] != 0){
								return(0);	//ワープで判定を出さないことがあるのでこれ　そいでもっってスクリプト終了はだめ
							}
							sbyte atype = app.gchr_image_num[hit];
							if(atype == 1){
								if(app.gchr_char_type[num] == 0 && app.gchr_char_type[hit] == 1 && char_atr_chk(app,app.plyIdx,app.nuru_vec,hit)){
									return(2);
								}
								return(0);
							}
							hit = 0;
						}
					}
				}
			}

			i++;
			// A row whose first entry is -1 is a marker. A marker of -2 runs mov_hit_chk on the
			// stored cell when no character result is held and accepts it (1) when the value is
			// non-negative, below atrWlk[1] and without 0x2000. Any other marker accepts when hit
			// is negative. A marker of -1/-1 ends the list with 0, and every list has to end with
			// one or the loop runs on.
			if(nuru_chk_tbl[vec][i][0] == -1){
				if(nuru_chk_tbl[vec][i][1] == -2){
					if(hit == 0){
						hit = mov_hit_chk(app,num,app.nuru_xw,app.nuru_yw,(sbyte)(vec & 3),0);
					}
					if(hit < 0 || hit >= app.atrWlk[1] || (hit & 0x00002000) != 0){		//障害物は別判定とする
						i++;
						hit = 0;
					}
					else{
						c = 1;
						break;
					}
				}
				else{
					if(hit < 0){
						c = 1;
						break;
					}
					if(nuru_chk_tbl[vec][i][1] == -1){
						break;
					}
					i++;
					hit = 0;
				}
			}
		}
		return(c);
	}

	// 障害物チェック
	private int squ_hit_chk(GameLib app, int num, int x, int y, int mod){
		int x1,x2,y1,y2,xs,ys,xs2,ys2, num2;
		int ret = -1;

		x2 = (int)x + ((int)app.gchr_atr_size_x[num] - 0x0002);
		y2 = (int)y + ((int)app.gchr_atr_size_y[num] - 0x0002);

		x++;		//ここから
		y++;		//ここまで
		app.squ_hit_cnt = 0;

		// Self, the action character, the partner, characters outside the screen area, dead
		// characters and those with flag 0x20 are never counted.
		for(num2 = app.eveChrCnt-1; num2 >= 0; num2--){		//詳細判定
			if(num2 == num){continue;}												//自分をスキップ
			if(num2 == app.ply_act_num){continue;}									//アクションのキャラをスキップ
			if(num2 == app.ply_sub_num){continue;}									//イベント予備をスキップ
			x1 = x;															//判定を才リジナルに保存
			y1 = y;															//判定を才リジナルに保存

			if(chk_scr_area(app,num2,(int)app.gchr_x[num2], (int)app.gchr_y[num2], 0, 0) == false){
				continue;
			}

			// ライフチェック
			if(gchr_chk_life(app,num2) == false){
				continue;
			}
			// 無効フラグチェック
			if((app.gchr_flg[num2] & 0x00000020) != 0){
				continue;
			}

			// Types 2, 9, 0x0B and 0x0C are only tested when mod is nonzero, and then with a fixed
			// 60 by 60 box.
			if(mod != 0 || (app.gchr_char_type[num2] != 0x02 && app.gchr_char_type[num2] != 0x09 && app.gchr_char_type[num2] != 0x0B && app.gchr_char_type[num2] != 0x0C) ){				//_CHAR_TREASUR

				xs = app.gchr_x[num2];
				ys = app.gchr_y[num2];

				if(app.gchr_char_type[num2] != 0x02 && app.gchr_char_type[num2] != 0x09 && app.gchr_char_type[num2] != 0x0B && app.gchr_char_type[num2] != 0x0C){
					xs2 = ((int)app.gchr_x[num2] + ((int)app.gchr_atr_size_x[num2] - 1));
					ys2 = ((int)app.gchr_y[num2] + ((int)app.gchr_atr_size_y[num2] - 1));
				}
				else{
					xs2 = (int)app.gchr_x[num2] + (59);
					ys2 = (int)app.gchr_y[num2] + (59);
				}
				if(x2 >= xs && x1 <= xs2 && y2 >= ys && y1 <= ys2){
					// Mode 2 counts every overlap in squ_hit_cnt and returns the first one found.
					// Other modes stop at the first overlap. When nothing overlaps the loop ends
					// with num2 at -1.
					if(mod == 2){
						if(app.squ_hit_cnt == 0){
							ret = num2;
						}
						app.squ_hit_cnt++;
					}
					else{
						break;
					}
				}
			}
		}
		if(mod == 2){
			num2 = ret;
		}
		return(num2);
	}

	//---------------------------------------------------
	//　指定エリア内にマップ以外のものが存在する場合の判定
	private int land_hit_chk(GameLib app, int num, int x, int y){
		int i, j, tt, ww;
		int k;
		int oh, nh;
		int xw,yw,oldx,oldy, height,li;
		int lxw,lyh;
		int mud;
		int chk_uka = 0;

		lxw = app.gchr_atr_size_x[num] - 0x0001;
		lyh = app.gchr_atr_size_y[num] - 0x0001;

		mud = app.gchr_muki[num] & 3;

		for(k = 0; k < 4; k++){
			xw = x;
			yw = y;

			oldx = app.gchr_x[num];
			oldy = app.gchr_y[num];

			switch(move_point_tbl2[mud][k]){
				case 1:
					xw += lxw;
					oldx += lxw;
					break;
				case 2:
					yw += lyh;
					oldy += lyh;
					break;
				case 3:
					xw += lxw;
					yw += lyh;

					oldx += lxw;
					oldy += lyh;
					break;
			}
			i = xw / 60;			//ブロック座標へ
			j = yw / 60;			//ブロック座標へ

			// A corner off the map, or with a negative coordinate, blocks at once. k is set to
			// 0xff so that the final k == 4 test fails.
			if(xw < 0 || yw < 0 || map_over_chk(app, num,i,j)){
				k = 0xff;

				tt = app.atrWlk[1];
				break;
			}

			tt = map_hit_get(app,num,i,j);
			li = (app.map_dat_height[i][j] & KEY_DIR_1);	//高さ
			height = map_hit_get(app,num,oldx / 60,oldy / 60);	//元の位置の地形

			// When both the old and the new corner terrain are at or above atrWlk[KEY_DIR_9], a
			// cell height that differs from the character's stored height for that corner blocks.
			if((height >= app.atrWlk[KEY_DIR_9]) && (tt >= app.atrWlk[KEY_DIR_9]) && li != app.gchr_height[num][move_point_tbl2[mud][k]]){
				k = 0xff;
				tt = app.atrWlk[1];
				break;
			}

			// Terrain above atrWlk[KEY_DIR_8] on a low cell goes to a band-specific check: up to
			// atrWlk[11] to hedge_hit_chk, up to atrWlk[KEY_DIR_1] to L_hit_chk, up to
			// atrWlk[KEY_DIR_5] to blk_hit_chk. A negative answer clears tt, which lets the corner
			// pass.
			if(tt > app.atrWlk[KEY_DIR_8] && li < KEY_DIR_1){		//(ＨＥＤＧ、なだり（ＧＲＡＹ）、まわる床以上)	//or 階段を上る時は0以外だめ (19)
				if(tt <= app.atrWlk[11]){		//ヘッジ系
					if(hedge_hit_chk(app,(int)tt,(int)move_point_tbl2[mud][k],(int)oldx,(int)oldy,(int)xw,(int)yw,(int)i,(int)j) < 0){
						tt = 0;
					}
				}
				else if(tt <= app.atrWlk[KEY_DIR_1]){		//なだり系
					if(L_hit_chk(app,(int)tt,move_point_tbl2[mud][k],(int)oldx,(int)oldy,(int)xw,(int)yw,(int)i,(int)j) < 0){
						tt = 0;
					}
				}
				else if(tt <= app.atrWlk[KEY_DIR_5]){		//７２０ｓtさい以前から追加　回る床系
					if(blk_hit_chk(app,(int)tt, move_point_tbl2[mud][k],(int)x,(int)y,(int)lxw,(int)lyh,(int)i,(int)j) < 0){
						tt = 0;
					}
				}
			}
			else if(li >= KEY_DIR_1 && toti_kaidan_chk(app,tt)){
				chk_uka = 1;
			}

			if(tt >= app.atrWlk[1]){
				break;
			}
		}
		if(k == 4){
			if(chk_uka != 0){
				return(0);
			}
			return(1);
		}
		else{
			return(0);
		}
	}

	// プレーヤーのへやの存在をチェックする
	private int presence_chk(GameLib app, int num){
		// Looks one full cell (60 px) ahead along gchr_muki. Returns 1 when the terrain there
		// passes and no character occupies it.
		int mx = muki_pos_get(app,0,app.gchr_x[num],app.gchr_muki[num],60);
		int my = muki_pos_get(app,1,app.gchr_y[num],app.gchr_muki[num],60);
		if(land_hit_chk(app,num,(int)mx,(int)my) != 0 && squ_hit_chk(app,num,(int)mx,(int)my,0) < 0){
			return(1);
		}
		return(0);
	}

	/// <summary>移動スピードの計算</summary>
	/// <param name="app">ゲーム情報</param>
	/// <param name="pos">移動量</param>
	/// <param name="spd">入力スピード</param>
	/// <returns>スピードで制限した移動量</returns>
	private int ply_mov_add_get(GameLib app, int pos, int spd){
		// Clamps pos to [-spd, spd], keeping its sign: -7 at speed 4 becomes 7, then 4, then -4.
		int ply_x, ply_y, add_x;
		ply_x = ply_y = pos;
		if(ply_x < 0){
			ply_x *= -1;
		}
		if(ply_x > spd){
			ply_x = spd;
		}
		if(ply_y < 0){
			ply_x *= -1;
		}
		return(ply_x);
	}

	/// <summary>プレーヤーの主人公情報を使いやすい主人公情報に保存する</summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="pidx">プレーヤ番号（0固定）</param>
	/// <param name="mode">未使用</param>
	private void ply_status_set(GameLib app, int pidx, int mode){
		// syschr selects which of the two hp slots, scr_hensu[3718] or [3719], receives the
		// character's hp. Other values store nothing. The position save only happens for the
		// partner while bit 2 of scr_hensu[3700] is set.
		int syschr = app.scr_hensu[269+pidx];

		if((app.gchr_flg[pidx] & 1) != 0){
			if(syschr >= 0 && syschr < 2){
				app.scr_hensu[3718 + syschr] = app.gchr_hp[pidx];
				//超簡易
			}

			if(pidx == app.ply_sub_num && (app.scr_hensu[3700] & 2) != 0){
				app.scr_hensu[3714+pidx] = app.gchr_x[pidx];
				app.scr_hensu[3716+pidx] = app.gchr_y[pidx];
				app.ply_sub_mov_flg = 0;
			}
		}
	}

	/// <summary>【仕様未定】キャラクターの影の表示の判定</summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="num">キャラクター番号</param>
	/// <param name="ChrX">X座標？</param>
	/// <param name="ChrY">Y座標？</param>
	/// <returns>影を表示するか？</returns>
	private int gchr_shadow_disp(GameLib app, int num, int ChrX, int ChrY){
		// Always returns 1, whatever the arguments.
		return(1);
	}

	/// <summary>キャラによる移動時のバッファー初期化</summary>
	/// <param name="app">ゲーム設定情報</param>
	private void ply_buf_update(GameLib app){
	}

	/// <summary>バッファ変更</summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="x">X座標</param>
	/// <param name="y">Y座標</param>
	/// <param name="mod">予備</param>
	private void ply_buf_chg(GameLib app, int x, int y, int mod){
	}

	/// <summary>味方のイベントキャラの判定</summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="num">キャラクター情報番号</param>
	/// <returns>無効／同士場合の軸変更か？</returns>
	private int ply_act_chk(GameLib app, int num){
		// Returns -1 when nothing applies. With bits 0x0C of scr_hensu[3700] clear it returns 2
		// (partner close), 3 (a non-player character) or 4 (either of those while the player faces
		// 1). With those bits set it tries to finish the throw and returns 5 on success or 100 on
		// failure.
		int num2, i, n;
		int ret = -1;
		if(num < 2){
			num2 = (num+1) * 2;
		}
		else{num2 = 0;}

		if((app.scr_hensu[3700] & 0x000C) == 0 && app.ply_fal_flg != 2){
			if(app.plyIdx == 0){
				if(num == 1){
					i = sub_deg_get(app,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],app.gchr_x[num],app.gchr_y[num]);
					// The angle from the player to the partner is turned into a facing of 0 to 3.
					// 100 degrees gives (2+1)&7 = 3, then /2 = 1. 350 gives (7+1)&7 = 0, then 0.
					n = ((i / 45+1) & 7) / 2;
					// A partner within distance 68 and less than 60 px apart horizontally clears
					// bit 2 and turns the player toward it on all three facing fields.
					if(chr_dis_get(app,app.plyIdx,num,1) <= 68){
						int dx;
						dx = (int)app.gchr_x[app.plyIdx] + 0x0010 - ((int)(app.gchr_x[num] + 0x0010));
						if(dx < 0){
							dx *= -1;
						}

						if(dx < (60)){
							app.scr_hensu[3700] &= ~0x00000002;
							ret = 2;
							app.gchr_muki[app.plyIdx] = app.gchr_move_muki[app.plyIdx] = app.ply_fmov_muki[app.plyIdx] = ((sbyte)n);
						}
					}
				}
				else if(app.gchr_char_type[num] != 0){
					ret = 3;
				}

				if(app.gchr_muki[app.plyIdx] == 1){
					if(ret == 2 || ret == 3){
						ret = 4;
					}
				}
			}
		}
		else if((app.scr_hensu[3700] & 0x000C) != 0){
			ply_status_init(app);

			// The throw distance comes from ply_act_kyori_tbl indexed by weight % 10. Characters 2
			// and up retry one grid step back, and the partner or bomb retries at distance 0. Only
			// a success clears bits 0x40C, so a failed throw leaves them set for the next call.
			ret = chr_throw_chk(app,app.ply_act_num,ply_act_kyori_tbl[app.gchr_weight[(app.ply_act_num)] % 10],0);
			if(ret <= 0){
				if(app.ply_act_num >= 2){
					ret = chr_throw_chk(app,app.ply_act_num,ply_act_kyori_tbl[app.gchr_weight[(app.ply_act_num)] % 10],-(60 / cel_move_cnt));
				}
				if(ret <= 0){
					if(app.ply_act_num == app.ply_sub_num || (app.bomb_chr_idx != -1 && app.ply_act_num == app.bomb_chr_idx)){
						ret = chr_throw_chk(app,app.ply_act_num,0,0);
					}
				}
			}

			if(ret > 0){
				ret = 5;
				app.scr_hensu[3700] &= ~(0x0000040C);
			}
			else{
				ret = 100;
			}
		}

		return(ret);
	}

	/// <summary>プレーヤ変身の初期化</summary>
	/// <param name="app">ゲーム設定情報</param>
	/// <param name="num">キャラクター情報番号</param>
	/// <param name="act">予備</param>
	private void ply_act_init(GameLib app, int num, int act){

		// The key wait grows by 4 on every call, including calls that return early below.
		shared_data.syswindow_key_on_wait += 4;	//連続入力チェック

		int a, b, c, up, num2;
		short uv;
		int down;

		// down is the ply_act_mov_pos slot base, 2 for character 0 and 4 for character 1, with x
		// at down and y at down+1. Other characters share slot 0.
		if(num < 2){
			if(act == 10 && num == app.ply_sub_num && (app.scr_hensu[3700] & 0x00000004) != 0){
				return;	//やばい
			}
			down = (num + 1) * 2;						//イベント系　 1.3
			if(num == app.plyIdx && app.gchr_hp[num] == 0){
				return;
			}
		}
		else{
			down = 0;
		}

		app.ply_act_time_out = 0;

		// Act 4 stores a target y of the player's target y minus a quarter of num's height.
		if(act == 4){			//車酔い
			app.ply_act_flg = act;
			app.ply_act_num = num;
			app.gchr_flg[num] |= gameSystem.USER_KEY_BUTTON_MAX;
			app.ply_act_mov_pos[down+1] = (short)(app.gchr_object_y[app.plyIdx] - app.gchr_atr_size_y[num] / 4);
		}
		else if(act == 2 || act == 3){				//logout
			// Acts 2 and 3 start only when neither 4 nor 8 is set, then set the bit that
			// ply_act_chk later tests. num flies from its bottom centre toward the player's target
			// centre, 8 px below its top, at 10 * KEY_DIR_18.
			if((app.scr_hensu[3700] & 0x0000000C) == 0){
				app.ply_act_flg = act;
				app.ply_act_num = num;
				if(act == 2){
					app.scr_hensu[3700] |= 4;
				}
				else{
					app.scr_hensu[3700] |= 8;
				}

				a = app.gchr_object_x[num] + (app.gchr_atr_size_x[num] / 2);
				b = app.gchr_object_y[num] + (app.gchr_atr_size_y[num]-1);

				app.ply_act_mov_pos[down+0] = (short)(app.gchr_object_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx] / 2));
				app.ply_act_mov_pos[down+1] = (short)(app.gchr_object_y[app.plyIdx] + 8);		//下から8の位置にいれる（ビーム打ち出し用 最終的にいらない可能性も出てくる）

				uv = sub_deg_get(app,a,b,app.ply_act_mov_pos[(down+0)],app.ply_act_mov_pos[(down+1)]);
				int dd = 10;
				chr_spd_set(app, (int)num, (short)uv, dd * KEY_DIR_18);		//更新速度2010.11.02
				app.ply_fmov_muki[app.plyIdx] = app.gchr_muki[app.plyIdx];
				app.ply_fmov_muki[app.ply_sub_num] = app.gchr_muki[app.ply_sub_num];
			}
		}
		else if(act == 5 || act == 10){			// 2D変身（本体：私と・・・あとキューブくんコロン君が・・・あとは・・・忘れた）
			if(shared_data.syswindow_key_on_wait < (KEY_DIR_8)){
				shared_data.syswindow_key_on_wait = (KEY_DIR_8);
			}
			snd_req_sub(app,gameSystem.KEY_DIR_12,1);
			// Odd facings (1 and 3) only lift num above the player as act 6. Even facings start
			// the arc of act 7.
			c = app.gchr_muki[app.plyIdx];
			app.throw_ofs = 0;

			if((c & 1) == 1){
				app.ply_act_flg = 6;					//移動だけ

				if(c == 1){
					if(act == 10){
						app.ply_act_mov_sub[(down+1)] = (short)(app.gchr_y[(app.plyIdx)] - 60-((60 / cel_move_cnt) * 2));app.ply_act_mov_sub[(down+0)] = app.gchr_x[(app.plyIdx)];
						app.gchr_spd_y[(int)num] = -10;
					}
					else {
						// A partner still within 8 px of its stored slot is lifted one step at
						// speed -5. Otherwise it is lifted higher at -10.
						if(num == app.ply_sub_num){
							int dx, dy;
							dx = (int)app.ply_act_mov_pos[(num+1) * 2 + 0] - (int)app.gchr_x[app.plyIdx];
							dy = (int)app.ply_act_mov_pos[(num+1) * 2 + 1] - (int)app.gchr_y[app.plyIdx];

							if(dx < 0){ dx *= -1; }
							if(dy < 0){ dy *= -1; }
							if(dx > 8 || dy > 8){
								app.ply_act_mov_sub[(down+1)] = (short)(app.gchr_y[(app.plyIdx)] - KEY_ALL_WORK_IDX - (60 / cel_move_cnt));app.ply_act_mov_sub[(down+0)] = app.gchr_x[(app.plyIdx)];
								app.gchr_spd_y[num] = -10;
							}
							else{
								app.ply_act_mov_sub[(down+0)] = app.gchr_x[(app.plyIdx)];app.ply_act_mov_sub[(down+1)] = (short)(app.gchr_y[(app.plyIdx)] - (60 / cel_move_cnt));
								app.gchr_spd_y[num] = -5;
							}
						}
						else{
							app.ply_act_mov_sub[(down+1)] = (short)(app.gchr_y[(app.plyIdx)] - KEY_ALL_WORK_IDX - (60 / cel_move_cnt));app.ply_act_mov_sub[(down+0)] = app.gchr_x[(app.plyIdx)];
							app.gchr_spd_y[num] = -10;
						}
					}
				}
				else if(c == 3){
					app.ply_act_mov_sub[(down+0)] = app.gchr_x[(app.plyIdx)];app.ply_act_mov_sub[(down+1)] = (short)(app.gchr_y[(app.plyIdx)] - (60 / cel_move_cnt));
					app.gchr_spd_y[num] = -5;
				}
			}
			else{
				app.throw_ofs = app.gchr_y[(app.plyIdx)] - app.gchr_y[num];
				app.ply_act_flg = 7;

				app.ply_act_ach_cnt = 0;
				if(num == app.plyIdx){
					app.ply_act_ach_max = 4;
				}
				else{
					// The arc length grows with the cell distance between num and the destination
					// x: under 3 cells gives 5, 3 gives 6, 4 or more gives 7. At 200 px, c is 3,
					// so 6 steps, each moving 1/6 of the horizontal distance.
					c = app.gchr_x[(num)] - app.ply_act_mov_pos[(down+0)];
					if(c < 0){
						c *= -1;
					}
					c /= 60;

					app.ply_act_ach_max = 5;
					if(c >= (4)){
						app.ply_act_ach_max = 7;
					}
					else if(c >= (3)){
						app.ply_act_ach_max = 6;
					}
				}
				app.gchr_spd_x[(int)num] = (short)((app.ply_act_mov_pos[(down+0)] - app.gchr_object_x[(app.plyIdx)]) / app.ply_act_ach_max);
			}
		}
		else if(act == 9){					//キューブくんばらばら
			app.ply_act_flg = act;
		}
		else if(act == 8){						//キューブくんばらばら
			// The partner's hp and target position are saved the same way ply_status_set saves
			// them. The value built from scr_hensu[299] and [300] is stored for both characters.
			int sys_chr = app.scr_hensu[269 + (int)app.ply_sub_num];

			app.scr_hensu[3700] |= 2;
			app.scr_hensu[3730 + (int)app.plyIdx] = (short)(((app.scr_hensu[299] & 63) << 2) | app.scr_hensu[300]);
			app.scr_hensu[3730 + (int)app.ply_sub_num] = app.scr_hensu[3730 + (int)app.plyIdx];

			if(sys_chr >= 0 && sys_chr < 2){
				app.scr_hensu[3718 + sys_chr] = app.gchr_hp[app.ply_sub_num];
			}
			app.scr_hensu[3714+app.ply_sub_num] = app.gchr_object_x[app.ply_sub_num];
			app.scr_hensu[3716+app.ply_sub_num] = app.gchr_object_y[app.ply_sub_num];
		}
		else if(act >= 11 && act <= 13){					//ファーリング　で・・これ　上と　おなじほうほーだよ・・var
			// Runs only for a new character or a new act, so repeating the same act on the same
			// character does nothing.
			if((num != app.ply_act_num || app.ply_act_flg != act)){
				shared_data.sys_key_req_wait = KEY_DIR_1;
				if(num < 2 && app.ply_act_flg == 11){
					if(num != app.ply_act_num){
						app.scr_hensu[3700] |= 4096;
					}
				}
				else{
					snd_req_sub(app, KEY_DIR_8 ,1);
				}

				app.ply_act_mov_pos[down+0] = app.chr_eve_pos_x;
				app.ply_act_mov_pos[down+1] = app.chr_eve_pos_y;

				// When act 11 passes from one of characters 0 and 1 to the other, the destination
				// becomes that character's stored fall position, and bit 4096 replaces the sound.
				if(num < 2 && app.ply_act_flg == 11 && num != app.ply_act_num){
					app.chr_eve_pos_x = app.ply_act_mov_pos[down+0] = app.chr_eve_pos_fall_x[num];
					app.chr_eve_pos_y = app.ply_act_mov_pos[down+1] = app.chr_eve_pos_fall_y[num];
				}

				app.ply_act_flg = act;

				uv = sub_deg_get(app,(int)app.gchr_x[num], (int)app.gchr_y[num],app.chr_eve_pos_x, app.chr_eve_pos_y);
				int dd = (60 / cel_move_cnt) * KEY_DIR_18;

				// num flies toward chr_eve_pos at one grid step times KEY_DIR_18. Zoom, fall line
				// and inhala_dis are reset for the fall drawing.
				chr_spd_set(app, (int)num, (short)uv,dd);					//更新速度2010.11.02

				app.draw_chr_zoom = 100;
				app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
				app.draw_fall_line = 0;
				app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;
				app.chr_eve_fal_siz = -1;		//落ちるときの　ごく簡易回転用
				app.inhala_dis = 100;

				// Without bit 0x1000, num becomes the action character and bit 32 is set. The
				// previous action character is kept only when bit 8 was set. With bit 0x1000, the
				// player only sets bit 32, and any other character takes the action slot.
				if((app.scr_hensu[3700] & 0x00001000) == 0){
					if((app.scr_hensu[3700] & 0x00000008) != 0){
						app.old_ply_act_num = app.ply_act_num;
					}
					else{
						app.old_ply_act_num = -1;
					}
					app.ply_act_num = num;
					app.scr_hensu[3700] |= 32;						//アクション中
				}
				else{
					if(num != app.plyIdx){
						app.ply_act_num = num;
					}
					else{
						app.scr_hensu[3700] |= 32;				//アクション中
					}
				}
			}
		}
	}
}
