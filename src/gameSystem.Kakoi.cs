/*
 * Runs one frame of thinking for a single character and judges terrain for movement.
 * gctrl_gchr_think first skips dead or off-screen characters, then runs exactly one branch: a
 * player action, an effect freeze, moving-floor motion, an ongoing step/tremble/spin/jump, or,
 * once idle, the next waypoint of the scripted path that move_chr_chk links to the character.
 * map_data_get records the raw tile in app.map_hit_base and app.map_hit_umi, and map_hit_get and
 * toti_kaidan_chk read those fields afterwards, so map_data_get must run first. The disembark
 * checks briefly change app.scr_flg[KEY_DIR_23] or app.ship_chk_cancel so that land_hit_chk judges
 * the ground as if on foot, then restore them.
 */
using UnityEngine;

public partial class gameSystem
{

	// キャラ行動制御（移動系）
	private int
	gctrl_gchr_think(GameLib app, int num, int flg)
	{
		sbyte	muki;			// 向き
		int		x, y, z, w, yy;
		short	n;
		int		kx;
		int		ret;
		int		move_idx;

		long	bg;
		int		i;

		int		walk_num = 1;		// 歩行アニメの間隔の時間間隔を足し算
		bool	wfflg = true;

		int		sp_save_idx;		// 飛び先保存場所

		// kx is a skip marker: 1 makes the check below return early, and -1 only records that this
		// is the off-screen character's odd frame.
		kx = 0;

		// A nearby character of char_type 1, other than the acting one, is skipped whenever
		// scroll_area_chk reports 0 for its position.
		if ((num >= 2)
			&& (app.gchr_move_type[num] != 9)
			&& (app.gchr_char_type[num] == 1)
			&& (app.ply_act_num != num)
			&& (scroll_area_chk(app, app.gchr_x[num], app.gchr_y[num]) == 0)) {
			kx = 1;
		}

		// Off-screen characters that aren't pinned by flag 65536 think every other frame, by index
		// parity. For example, with num 3 and game_think_cnt 5 both parities are odd, so kx
		// becomes 1 and this frame is skipped; on the next frame kx becomes -1. This block
		// overwrites the kx set above.
		if (
			(app.gchr_move_type[num] != 9)
			&& ((app.gchr_flg[num] & 65536) == 0)
			&& (app.gchr_atr_type[num] != 1)
			&& (chk_scr_area(app, num, app.gchr_x[num], app.gchr_y[num], KEY_ALL_WORK_IDX, 0) == false))
		{
			if ((app.game_think_cnt & 1) == (num & 1)) {
				kx = 1;
			}
			else {
				kx = -1;
			}
		}

		move_idx = move_chr_chk(app, num);
		// A character also stops here if it is dead, or if it is off-screen with no flag 8192, no
		// scripted path and no move_type 5.
		if ((kx == 1) || (!gchr_chk_life(app, num))
			|| ((app.gchr_flg[num] & 8192) == 0) && (move_idx == -1) && (app.gchr_move_type[num] != 5) && (chk_scr_area(app, num, app.gchr_x[num], app.gchr_y[num], KEY_ALL_WORK_IDX, 0) == false))
		{
			// A pending out_cnt is cancelled on the way out: flag KEY_DIR_2 is set and the think
			// counter is reloaded with KEY_ALL_WORK_IDX.
			if (app.gchr_out_cnt[num] > 0) {
				app.gchr_flg[num] |= KEY_DIR_2;
				app.gchr_think_cnt[num] = KEY_ALL_WORK_IDX;
				app.gchr_out_cnt[num] = 0;
			}
			return	1;				// 画面外や、あたりなし
		}
		// The position from before this frame is kept for every type except 5, whose previous
		// position is left untouched.
		if (app.gchr_move_type[num] != 5) {
			app.gchr_bef_x[num] = app.gchr_x[num];
			app.gchr_bef_y[num] = app.gchr_y[num];
		}
		ret = 0;

		walk_num = 1;
		// Characters wider than one 60-pixel tile pass walk_num 2 to gctrl_gchr_move.
		if ((app.gchr_image_num[num] < KEY_DIR_MAX) && (app.gchr_atr_size_x[num] > 60)) {
			walk_num = 2;
		}

		// While a player action runs, only the characters it involves think. Mode 10 admits
		// indices below 2 and the acting character, and the scr_hensu[3700] bit admits the acting
		// character and the player; everyone else returns 1.
		if (app.ply_act_flg > 0) {
			if ((app.ply_act_flg == 10)
				&& (num >= 2)
				&& (app.ply_act_num != num)) {
				return 1;
			}
			if (((app.ply_act_flg != 11)
				|| (num >= 2)) && ((app.scr_hensu[3700] & KEY_DIR_SHARP) != 0)) {
				if ((num != app.ply_act_num) && (num != app.plyIdx)) {
					return 1;
				}
			}
			else {
				if ((app.ply_act_flg != 11) || (app.move_masu_flg != 2)) {
					if (num != app.ply_act_num) {
						return 1;
					}
				}
				if ((app.ply_act_flg == 11) && (num >= 2)) {
					return 1;
				}
			}

			ret = ply_act_go(app, num);
		}
		else {
			// While ply_efe_num is between 3 and 5 and its counter hasn't gone negative, only the
			// player thinks.
			if ((app.ply_efe_num >= 3) && (app.ply_efe_num <= 5) && (app.ply_efe_cnt >= 0)) {
				if (num != app.plyIdx) {
					return 1;
				}
			}
			else if (app.gchr_move_type[num] == 5) {
				// Type 5 moves only while plyDth is 0. With a positive speed it steps in
				// gchr_move_muki each time think_cnt reaches 0, and the counter otherwise counts
				// down, clamped at 0. With zero or negative speed it only runs mov_flor_flg_chk.
				if (app.plyDth == 0) {

					n = app.gchr_spd[num];
					if (n > 0) {

						if (app.gchr_think_cnt[num] == 0) {
							gctrl_gchr_move(app, num,
								app.gchr_move_muki[num],
								(short)n,
								3,
								app.gchr_spd[num],
								walk_num);
						}
						else {
							app.gchr_think_cnt[num]--;
							if (app.gchr_think_cnt[num] < 0) {
								app.gchr_think_cnt[num] = 0;
							}
						}
					}
					else {
						mov_flor_flg_chk(app, num);
					}
				}
			}
			else
				if (((num == app.plyIdx) && ((app.ply_fmov_x[num] != (app.gchr_object_x[num] << 16)) || (app.ply_fmov_y[num] != (app.gchr_object_y[num] << 16))))
					|| ((num != app.plyIdx) && ((app.gchr_x[num] != app.gchr_object_x[num])
					|| (app.gchr_y[num] != app.gchr_object_y[num])))
					|| (app.gchr_old_z[num] != 0)
					|| (app.gchr_add_pru_cnt[num] != 0)
					|| (app.gchr_rot_add[num] != 0)) {

				wfflg = false;
				// When the player is within one speed step of the queued next position on an axis,
				// that axis's bits are cleared from ply_next_pos_key. For example, with next x
				// 130, current x 120 and speed 12, x is 10 < 12, so bits 192 are cleared.
				if ((num == app.plyIdx) && (app.sys_save[KEY_DIR_14] <= 1) && (app.ply_next_pos_key != 0)) {

					x = app.ply_next_pos_x - app.gchr_x[num];
					y = app.ply_next_pos_y - app.gchr_y[num];
					if (x < 0) {
						x *= -1;
					}
					if (y < 0) {
						y *= -1;
					}

					if (x < app.gchr_spd[num]) {
						app.ply_next_pos_key &= ~192L;
					}
					if (y < app.gchr_spd[num]) {
						app.ply_next_pos_key &= ~9L;
					}

				}
				ret = gctrl_gchr_move_add(app, num, 1, move_idx);		// キャラ移動させる

				app.gchr_stp_cnt[num] = 0;
				if (num == app.plyIdx)
				{
					if (app.scr_msg_wait != 3) {
						ply_trace(app);
					}
					// This block runs only while chg_key_flgw is -1, and both of its paths set it
					// to 6, so it runs once until something resets it.
					if (app.chg_key_flgw == -1) {
						if (
							((app.chg_key_flg & 549453824L) != 0)
									&& (app.scr_hensu[269] >= 0) && (app.scr_hensu[269] < 2)
									&& (app.scr_hensu[270] >= 0) && (app.scr_hensu[270] < 2)) {

							app.chg_key_flgw = 6;
							app.chg_key_flg = 0;
							app.last_sepa_cnt = 6;	// 戦闘にもどれないよう

							// The main-character swap happens only when the scr_hensu[3700] bits
							// 76 and scr_flg[1652] are clear. It then clears all joystick state
							// and returns 0 so no input carries over.
							if (((app.scr_hensu[3700] & 76) == 0)
								&& (app.scr_flg[1652] == 0)) {

								ply_main_chg(app);
								if (app.continue_flg != 2) {
									sp_chr_save(app, app.scr_hensu[299], app.scr_hensu[300]);		//	地面キャラを保存
								}
								else {
									app.last_sepa_cnt = KEY_DIR_6;		// 戦闘にもどれないよう
								}
								app.joyTrg = app.joy = app.joyAdd = app.joyAddTrg = 0;
								snd_req_sub(app, KEY_DIR_8, 1);
								ret = 0;
							}
						}
						else {
							app.chg_key_flgw = 6;
							app.joyTrg = app.joy = 0;// 08/04 起動イベント防止
							ret = 0;
						}
					}
				}
				app.gchr_stp_cnt[num] = 0;

				// The tremble alternates gchr_add_pru between 3 and 0, and the count drops only on
				// frames where it is 0. Starting at count 2 with pru 3, the frames give 0, 3, 0
				// and then count 0 with pru 0, so the tremble ends flat.
				if (app.gchr_add_pru_cnt[num] != 0) {
					if (app.gchr_add_pru[num] == 0) {
						app.gchr_add_pru_cnt[num]--;
						if (app.gchr_add_pru_cnt[num] == 0) {
							app.gchr_add_pru[num] = 0;
						}
						else {
							app.gchr_add_pru[num] = 3;
						}
					}
					else {
						app.gchr_add_pru[num] = 0;
					}
				}

				// The spin waits rot_add % 10 frames between quarter turns, and it stops when the
				// facing wraps back to the direction saved at the start. For example, rot_add 30
				// gives a wait of 0, so the character turns every frame and finishes after 4
				// turns.
				if (app.gchr_rot_add[num] != 0) {
					x = (app.gchr_rot_add[num] % 10);
					bg = 1;
					if (app.gchr_rot_add[num] < KEY_DIR_6) {
						bg = -1;
					}
					if ((app.gchr_rot_cnt[num] & 255) >= x) {
						app.gchr_muki[num] += (sbyte)bg;
						app.gchr_muki[num] &= 3;
						if (app.gchr_muki[num] == app.gchr_rot_muki[num]) {
							app.gchr_rot_add[num] = 0;
						}
						app.gchr_rot_cnt[num] = 0;
					}
					else {
						app.gchr_rot_cnt[num]++;
					}
				}
				// A jump treats object_z as vertical velocity, lowered by SYS_KEY_BUTTON_ON each
				// frame and added to z. On landing, z is clamped to 0 and one bounce is used up;
				// any remaining bounce restarts at gchr_make_z, which the path step sets to 576. A
				// nonzero bef_z also turns the character one quarter per frame.
				if (app.gchr_old_z[num] != 0) {

					if (app.gchr_bef_z[num] != 0) {
						bg = 1;
						if (app.gchr_bef_z[num] == 1) {
							bg = -1;
						}
						app.gchr_muki[num] += (sbyte)bg;
						app.gchr_muki[num] &= 3;
					}
					app.gchr_object_z[num] -= SYS_KEY_BUTTON_ON;
					app.gchr_z[num] += app.gchr_object_z[num];
					if (app.gchr_z[num] <= 0) {
						app.gchr_z[num] = 0;
						app.gchr_old_z[num]--;
						if (app.gchr_old_z[num] > 0) {
							app.gchr_object_z[num] = app.gchr_make_z[num];
						}
					}
				}
				else {
					if ((move_idx != -1) && (app.gchr_x[num] == app.gchr_object_x[num]) && (app.gchr_y[num] == app.gchr_object_y[num])
						&& (app.gchr_old_z[num] == 0) && (app.gchr_add_pru_cnt[num] == 0) && (app.gchr_rot_add[num] == 0)) {
						wfflg = true;
					}
				}
			}
			else {
				// When idle and acting, the action character is snapped onto the player: same x,
				// and y moved up by its height minus 1, then down by 8. For example, player y 300
				// and height 60 give 300 - 59 + 8 = 249.
				if ((app.ply_act_num == num) && (ply_status_chk(app, 0))) {
					if (app.ply_act_num == 1) {
						app.gchr_move_muki[num] = app.gchr_muki[num] = app.gchr_muki[app.plyIdx];
					}
					y = app.gchr_y[app.plyIdx] - (app.gchr_atr_size_y[app.ply_act_num] - 1) + 8;
					app.gchr_x[app.ply_act_num] = app.gchr_object_x[app.ply_act_num] = app.gchr_x[app.plyIdx];
					app.gchr_y[app.ply_act_num] = app.gchr_object_y[app.ply_act_num] = (short)y;
					if (app.ply_act_num < 2) {
						app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] << 16;
						app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] << 16;
					}
				}
			}
		}

		// Idle handling is skipped for characters with flag 2 set; bit 0x200 is cleared every idle
		// frame.
		if (wfflg && ((app.gchr_flg[num] & 2) == 0)) {		// 起動しない
			app.gchr_flg[num] = app.gchr_flg[num] & ~0x200;
			if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0) {			// イベント終了で向き変更
				yy = -1;
				app.gchr_flg[num] |= 192;
				// The character takes a step of 60 / cel_move_cnt facing the opposite way, since
				// adding 2 modulo 4 reverses the facing.
				muki = (sbyte)((app.gchr_muki[num] + 2) & 3);
				x = 60 / cel_move_cnt;

				gctrl_gchr_move(app, num, muki, (short)x, 1, x, walk_num);
				if (num == app.plyIdx) {
					// For the player, talk_chk on the facing tile picks either player action 11 or
					// a slide (ply_srp_flg, 8 frames), depending on which atrWlk range the result
					// falls in.
					yy = talk_chk(app, num,							// 起動の向きチェック
						app.gchr_x[num], app.gchr_y[num], app.gchr_muki[num], 3);
					if ((app.atrWlk[3] > 0) && (yy >= 0) && (yy <= app.atrWlk[3])) {

						ply_act_init(app, num, 11);
					}
					else if ((app.atrWlk[5] > 0) && (yy >= 0) && (yy <= app.atrWlk[5])) {

						app.ply_srp_flg = 1;
						app.ply_srp_cnt = 8;
					}
					ret = 1;
				}
				// yy stays -1 for non-players and for a player with nothing ahead. The flag bits
				// are then kept while flag 1048576 is set, and are cleared only once gchr_stp_cnt
				// is positive.
				if ((yy < 0)
					&& ((app.gchr_flg[num] & 1048576) != 0)) {

					if (app.gchr_stp_cnt[num] > 0) {
						app.gchr_flg[num] &= ~1049792;
					}
				}
				else {
					app.gchr_flg[num] &= ~1049792;

					if (app.ply_srp_flg == 0) {
						app.gchr_move_muki[num] = app.gchr_muki[num];
					}
					// Damage time is capped at 6 once the bits are cleared.
					if (app.gchr_dam_cnt[num] > 6) {
						app.gchr_dam_cnt[num] = 6;	// ダメージ中には地形起動しない
					}
				}
			}
			else if (app.gchr_out_cnt[num] != 0) {
				if (((app.gchr_out_cnt[num]) & 3) == 0) {
					app.gchr_move_muki[num] = app.gchr_muki[num]
						= ((sbyte)((app.gchr_muki[num] + 1) & 3)); // フキダシ再生中グルグル回転 
				}
			}

			// A scripted path first spends its wait time, one frame per call, before reading the
			// next point.
			if (move_idx != -1) {
				if (app.move_wait_time[move_idx] > 0) {

					app.move_wait_time[move_idx]--;

					if ((app.joy & _KEY_DIR_SELECT) != 0 && app.scr_flg[59] != 0 && num == 0)
					{
						shared_data.frate_high = 200;
					}
				}
				else {
					// The point at move_pos_idx becomes the new target. A move_jmp value of 2
					// teleports the character at once; any other nonzero value teleports
					// non-players and turns the player's step into a same-map jump (local_map_jmp
					// 2).
					if (app.move_pos_idx[move_idx] < app.move_pos_cnt[move_idx]) {		// 移動指示あり
						yy = 0;
						app.gchr_object_x[num] = app.move_pos_x[move_idx][app.move_pos_idx[move_idx]];
						app.gchr_object_y[num] = app.move_pos_y[move_idx][app.move_pos_idx[move_idx]];
						if (app.move_jmp[move_idx][app.move_pos_idx[move_idx]] == 2) {

							app.gchr_x[num] = app.move_pos_x[move_idx][app.move_pos_idx[move_idx]];
							app.gchr_y[num] = app.move_pos_y[move_idx][app.move_pos_idx[move_idx]];
							if (num < 2) {
								app.ply_fmov_x[num] = app.gchr_x[num] << 16;
								app.ply_fmov_y[num] = app.gchr_y[num] << 16;
							}
						}
						else if (app.move_jmp[move_idx][app.move_pos_idx[move_idx]] != 0) {

							if (app.plyIdx == num) {
								app.player_walk_end_flg_bk = app.player_walk_end_flg;
								app.worpPosX = app.move_pos_x[move_idx][app.move_pos_idx[move_idx]];
								app.worpPosY = app.move_pos_y[move_idx][app.move_pos_idx[move_idx]];
								app.worpMuki = app.gchr_muki[num];
								app.worpMap = app.mapNum;		// 新らしMap
								app.local_map_jmp = 2;

								app.scr_hensu[6] = 6;

								if (app.scr_hensu[261] == 0) {
									app.q_save_flg = true;
								}
							}
							else {
								app.gchr_x[num] = app.move_pos_x[move_idx][app.move_pos_idx[move_idx]];
								app.gchr_y[num] = app.move_pos_y[move_idx][app.move_pos_idx[move_idx]];
								if (num < 2) {
									app.ply_fmov_x[num] = app.gchr_x[num] << 16;
									app.ply_fmov_y[num] = app.gchr_y[num] << 16;
								}
								sp_save_idx = v2_chr_view_chk(app, num);
								if (sp_save_idx != -1) {
									gctrl_char_view_change(app, num);
								}
							}
							if (num == app.plyIdx) {
								// The player's position buffer is updated only when the position
								// differs from ply_pos_buf entry 11.
								if (app.gchr_x[app.plyIdx] != app.ply_pos_buf[11][0] || app.gchr_y[app.plyIdx] != app.ply_pos_buf[11][1]) {
									ply_buf_chg(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0);
								}
							}
							yy = 1;
						}
						app.gchr_spd[num] = app.move_spd[move_idx][app.move_pos_idx[move_idx]];
						// Facing is left alone when flag 128 is set, unless flg2 bit 8 overrides
						// it. A direction of 127 means "face the target": the angle from
						// sub_deg_get is bucketed into one of 4 facings by dividing by 90, and
						// nothing turns if the character is already on the point.
						if (((app.gchr_flg[num] & 128) == 0) || ((app.gchr_flg2[num] & 8) != 0)) {
							if (app.move_muki[move_idx][app.move_pos_idx[move_idx]] == 127) {

								if ((app.gchr_x[num] != app.move_pos_x[move_idx][app.move_pos_idx[move_idx]]) || (app.gchr_y[num] != app.move_pos_y[move_idx][app.move_pos_idx[move_idx]])) {
									i = sub_deg_get(app, app.gchr_x[num], app.gchr_y[num], app.gchr_object_x[num], app.gchr_object_y[num]);

									app.gchr_muki[num] = app.gchr_move_muki[num] = (sbyte)(((i + KEY_DIR_31) / 90) & 3);
									if (num == app.plyIdx) {
										app.worpMuki = app.gchr_move_muki[num];
									}
									app.gchr_talk_flg[num] = -1;
									if (num < 2) {
										app.ply_fmov_muki[num] = app.gchr_move_muki[num];
									}
								}
							}
							else {
								// An explicit direction is applied as is. For the player it also
								// drops the pending talk partner, so its talk flag resets to -1.
								app.gchr_muki[num] = app.gchr_move_muki[num] = app.move_muki[move_idx][app.move_pos_idx[move_idx]];
								if (num == app.plyIdx) {
									app.worpMuki = app.gchr_move_muki[num];
									if (app.gchr_talk_id != -1) {
										app.gchr_talk_flg[app.gchr_talk_id] = -1;
										app.gchr_talk_id = -1;
									}
								}
								if (num < 2) {
									app.ply_fmov_muki[num] = app.gchr_move_muki[num];
								}
							}
						}
						// yy is 1 only after a teleport or map jump, so the saved sub-hero
						// position tracks jumps only.
						if ((yy != 0) && (num == app.ply_sub_num)) {		// 主人公が同じならプレーヤーデータも保存
							app.worpMukiSub = app.gchr_move_muki[num];
							app.worpPosXSub = app.gchr_x[num];
							app.worpPosYSub = app.gchr_y[num];
						}

						z = ply_npc_get(app);			// 主人公同行者向きコピーチェック
						if ((z > 0) && (z == num)) {
							app.ply_npc_muki = app.gchr_muki[num];
						}

						app.move_wait_time[move_idx] = app.move_wait[move_idx][app.move_pos_idx[move_idx]];
						// Bits are set first and then cleared, so a bit named in both stays
						// cleared.
						if (app.move_flg_set[move_idx][app.move_pos_idx[move_idx]] != 0) {
							app.gchr_flg[num] |= app.move_flg_set[move_idx][app.move_pos_idx[move_idx]];			// フラグセット
						}
						if (app.move_flg_clr[move_idx][app.move_pos_idx[move_idx]] != 0) {
							app.gchr_flg[num] &= ~(app.move_flg_clr[move_idx][app.move_pos_idx[move_idx]]);		// フラグクリア
						}

						// A nonzero bounce count starts a jump, and its pyon_rot chooses the spin
						// during the jump. With no bounce, pyon_rot starts an in-place spin
						// instead; values below 10 are scaled by 10, so 3 becomes 30, which turns
						// every frame.
						if (app.move_pyon_cnt[move_idx][app.move_pos_idx[move_idx]] != 0) {		// (はね回数) * 2
							app.gchr_old_z[num] = app.move_pyon_cnt[move_idx][app.move_pos_idx[move_idx]];		// ジャンプ・落下のサブ数
							app.gchr_object_z[num] = app.gchr_make_z[num] = 576;
							app.gchr_bef_z[num] = app.move_pyon_rot[move_idx][app.move_pos_idx[move_idx]];		// 回転有り無し
						}
						else if (app.move_pyon_rot[move_idx][app.move_pos_idx[move_idx]] != 0) {	// その場回転
							w = (app.move_pyon_rot[move_idx][app.move_pos_idx[move_idx]] & 255);
							if (w < 10) {
								w *= 10;
							}
							app.gchr_rot_add[num] = (sbyte)w;
							app.gchr_rot_cnt[num] = 0;
							app.gchr_rot_muki[num] = app.gchr_muki[num];
						}

						if (app.move_pru_cnt[move_idx][app.move_pos_idx[move_idx]] != 0) {							// プルプル回数
							app.gchr_add_pru_cnt[num] = app.move_pru_cnt[move_idx][app.move_pos_idx[move_idx]];
							app.gchr_add_pru[num] = 3;
						}

						// Each point carries one command slot, dispatched by its first character;
						// 'D', 'F' and 'U' all set a script flag.
						for (z = 0; z < 1; z++) {
							switch ((char)app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][0]) {

							case 'E':		// エフェクト
								efe_set(app,
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][1],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][2],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][3],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][4],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][5]);
								break;
							case 'M':		// 音声
								scr_snd_req(app,
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][1],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][2]);
								break;
							case 'D':
							case 'F':		// フラグセット
							case 'U':		// 主人公に命ず
								scr_flg_set(app,
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][1],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][2]);
								break;

							case 'H':		// 変数セット
								scr_hensu_set(app,
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][1],
									app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][2]);
								break;
							case 'V':		// バイブレーションセット
								vib_time_set(app, app.move_cmd_para[move_idx][app.move_pos_idx[move_idx]][z][1]);
								break;
							}
						}
						app.move_pos_idx[move_idx]++;
						// A non-looping path that has already settled on its last point is
						// released in this same frame, instead of spending an extra frame in the
						// end branch below.
						if ((app.move_lop_flg[move_idx] == 0) && (app.move_wait_time[move_idx] == 0)
							&& (app.move_pos_idx[move_idx] >= app.move_pos_cnt[move_idx])
							&& app.gchr_object_x[num] == app.gchr_x[num]
							&& app.gchr_object_y[num] == app.gchr_y[num]
							&& app.gchr_old_z[num] == 0
							&& app.gchr_add_pru_cnt[num] == 0
							&& app.gchr_rot_add[num] == 0
						) {
							move_chr_kill(app, num);
						}
					}
					else {
						// Past the last point, a looping path restarts at index 0 and any other
						// path is released.
						if (app.move_lop_flg[move_idx] != 0) {
							app.move_pos_idx[move_idx] = 0;
						}
						else {
							move_chr_kill(app, num);
						}
					}
				}
			}
			else {
				// Characters without a path run their type-specific logic, but only after any
				// gchr_muki_chg delay has run out.
				if (tnk_act_chk(app, num)) {

					if (false == muki_chg_chk(app, num))
					{
						return ret;
					}

					if (app.gchr_move_type[num] == KEY_DIR_3) {

						switch_on_chr_chk(app, num);
					}
					else if (app.gchr_move_type[num] == KEY_DIR_4) {

						bomb_chr_think(app, num);
					}
					else if (app.gchr_move_type[num] == KEY_DIR_5) {

						tbox_tmp_think(app, num);
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Counts gchr_muki_chg down by one per call and returns false until it is 0. A starting value
	/// of 3 therefore blocks three calls.
	/// </summary>
	private bool muki_chg_chk(GameLib app, int num) {

		if (app.gchr_muki_chg[num] != 0) {
			app.gchr_muki_chg[num]--;
			return false;
		}
		return true;
	}

	// 歩行可能な当たり判定を返す
	// hitの見た目と歩行可能の関係を考慮する
	// 現在は歩行可能1が該当
	private int
	move_ok_hit_get(GameLib app){
		// The walkable hit value is atrWlk[1] - 1, never below 0. This differs from atrWlk[1],
		// which callers use for blocked or off-map cells.
		int hit = app.atrWlk[1]-1;
		if(hit < 0) hit = 0;
		return hit;
	}
	public bool
	toti_kaidan_chk(GameLib app, int hit)
	{
		// Returns true when hit falls in [atrWlkStiStart, atrWlk[KEY_DIR_9]). Otherwise it retries
		// with the raw tile stored by the last map_data_get, which covers a hit that map_hit_get
		// had already replaced.
		bool fl = false;

		if ((hit >= app.atrWlkStiStart)
			&& (hit < app.atrWlk[KEY_DIR_9])) {
			fl = true;
		}
		else if(hit != app.map_hit_base){
			hit = app.map_hit_base;
			if ((hit >= app.atrWlkStiStart)
				&& (hit < app.atrWlk[KEY_DIR_9])) {
				fl = true;
			}
		}
		return fl;
	}

	public int
	map_data_get(GameLib app, int mx, int my)
	{
		int hit;

		// Off-map cells return atrWlk[1] without updating map_hit_base or map_hit_umi, so those
		// fields keep the values from the previous in-map read.
		if ((mx < 0) || (my < 0)
			|| (mx >= app.map_size_x) || (my >= app.map_size_y)) {

			hit = app.atrWlk[1];	// マップ外は歩行可にする
			return hit;
		}

		// Only the low 12 bits are the hit class; 0x1234 gives 0x234.
		hit = app.map_data[mx][my] & 4095;
		app.map_hit_base = hit;			// 引く処理は上の段で
		app.map_hit_umi = 0;

		// map_hit_umi marks classes in (atrWlk[1], atrWlk[3]], and only when that class group has
		// entries.
		if ((app.atrWlkCnt[3] > 0) && (hit > app.atrWlk[1]) && (hit <= app.atrWlk[3])) {
			app.map_hit_umi = 1;
		}

		// For classes below atrWlk[1], or marked ones, a map_ex_data low byte other than 255
		// replaces the hit with map_ex_data_hit, masked to 12 bits.
		if ((hit < app.atrWlk[1]) || (app.map_hit_umi != 0)) {
			if ((app.map_ex_data[mx][my] & 255) != 255) {
				hit = app.map_ex_data_hit[mx][my]&0xfff;
			}
		}
		return hit;
	}

	public int
	map_hit_get(GameLib app, int num, int mx, int my)
	{
		// Only the player's hit is adjusted; other characters get the raw map_data_get result.
		int hit = map_data_get(app, mx, my);

		if (num == app.plyIdx) {

			if (kotei_flo_chk(app, mx, my) != 0) {
				hit = move_ok_hit_get(app);
			}

			// scr_flg[KEY_DIR_23] holds the vehicle mode. On foot, kakoi_wlk_chk returning -1
			// leaves the hit alone, nonzero makes it walkable and 0 blocks it.
			if (app.scr_flg[KEY_DIR_23] == 0) {		// 船以外

				int chk = (kakoi_wlk_chk(app, mx, my));
				if (chk != -1) {
					if (chk != 0) {	// 囲い歩行可能
						hit = move_ok_hit_get(app);
					}
					else {			// 囲い中。回りから歩行不可
						hit = app.atrWlk[1];
					}
				}
			}
			else {
				// ship_oriru_chk sets ship_chk_cancel while it probes the shore, which turns off
				// every vehicle rule below.
				if (app.ship_chk_cancel == 0) {

					if (app.scr_flg[KEY_DIR_23] == 2) {		// 船に乘っているので歩行復活

						hit = move_ok_hit_get(app);
					}
					else if (app.scr_flg[KEY_DIR_23] == 5) {	// 飛行船

					     if((hit >= app.atrWlk[KEY_DIR_7]) && (hit <= app.atrWlk[3])){
						hit = move_ok_hit_get(app);}
					     else if((hit >= app.atrWlk[KEY_DIR_2])&&(hit <= app.atrWlk[KEY_DIR_5])){
						hit = move_ok_hit_get(app);}
					}
					else {
						// For other vehicle modes: the [atrWlk[KEY_DIR_7], atrWlk[3]] range is
						// walkable, marked classes up to atrWlk[KEY_DIR_5] are remapped by
						// map_toti_hanten, and everything else is blocked. This relies on the
						// map_hit_umi set by the map_data_get call above.
						if ((hit >= app.atrWlk[KEY_DIR_7])
							&& (hit <= app.atrWlk[3])) {
							hit = move_ok_hit_get(app);
						}
						else if ((app.map_hit_umi != 0) && (hit > app.atrWlk[3]) && (hit <= app.atrWlk[KEY_DIR_5])) {
							hit = map_toti_hanten(app, hit);
						}
						else if((hit<app.atrWlk[1])
							|| ((hit > app.atrWlk[1])
							&& (app.map_hit_umi == 0))) {
							hit = app.atrWlk[1];
						}
					}
				}
			}
		}

		return hit;
	}

	/// <summary>
	/// Maps a hit class to its paired class; the first branch whose bound covers hit and whose
	/// atrWlkCnt entry is nonzero decides. Pairs swap both ways (8 and 9, 10 and 11, KEY_DIR_1 and
	/// KEY_DIR_2), and a hit matched by no branch is returned unchanged.
	/// </summary>
	private int
	map_toti_hanten(GameLib app, int hit)
	{
		if ((hit <= app.atrWlk[KEY_DIR_8])
			&& (app.atrWlkCnt[KEY_DIR_8] > 0)) {
			hit = move_ok_hit_get(app);
		}
		else if ((hit <= app.atrWlk[8])
			&& (app.atrWlkCnt[8] > 0)) {
			hit = app.atrWlk[9];
		}
		else if ((hit <= app.atrWlk[9])
				&& (app.atrWlkCnt[9] > 0)) {
			hit = app.atrWlk[8];
		}

		else if ((hit <= app.atrWlk[10])
				&& (app.atrWlkCnt[10] > 0)) {
			hit = app.atrWlk[11];
		}
		else if ((hit <= app.atrWlk[11])
			&& (app.atrWlkCnt[11] > 0)) {
			hit = app.atrWlk[10];
		}

		else if ((hit <= app.atrWlk[KEY_DIR_SC_UP])
			&& (app.atrWlkCnt[KEY_DIR_SC_UP] > 0)) {
			hit = app.atrWlk[KEY_DIR_5];
		}
		else if ((hit <= app.atrWlk[KEY_DIR_SC_DN])
			&& (app.atrWlkCnt[KEY_DIR_SC_DN] > 0)) {
			hit = app.atrWlk[KEY_DIR_4];
		}

		else if ((hit <= app.atrWlk[14])
			&& (app.atrWlkCnt[14] > 0)) {
			hit = app.atrWlk[KEY_DIR_3];
		}
		else if ((hit <= app.atrWlk[KEY_DIR_1])
			&& (app.atrWlkCnt[KEY_DIR_1] > 0)) {
			hit = app.atrWlk[KEY_DIR_2];
		}
		else if ((hit <= app.atrWlk[KEY_DIR_2])
			&& (app.atrWlkCnt[KEY_DIR_2] > 0)) {
			hit = app.atrWlk[KEY_DIR_1];
		}

		else if ((hit <= app.atrWlk[KEY_DIR_3])
			&& (app.atrWlkCnt[KEY_DIR_3] > 0)) {
			hit = app.atrWlk[14];
		}
		else if ((hit <= app.atrWlk[KEY_DIR_4])
			&& (app.atrWlkCnt[KEY_DIR_4] > 0)) {
			hit = app.atrWlk[KEY_DIR_SC_DN];
		}
		else if ((hit <= app.atrWlk[KEY_DIR_5])
			&& (app.atrWlkCnt[KEY_DIR_5] > 0)) {
			hit = app.atrWlk[KEY_DIR_SC_UP];
		}

		return hit;
	}

	/// <summary>
	/// Returns 1 when the tile 60 pixels ahead of the player's facing is land, is free of
	/// characters other than type 11, and its map_data_put low 16 bits fall outside every table
	/// range.
	/// </summary>
	private int	// 1=ok
	ship_oriru_chk(GameLib app)
	{
		// This cancel flag must be set before land_hit_chk and cleared before returning; otherwise
		// map_hit_get would keep ignoring the vehicle rules.
		app.ship_chk_cancel = 1;

		int	ok_fl = 0;
		int	num = app.plyIdx;
		int	kx;
		int	x, y, hit;

		int [,]okOroTbl =		// [riku0,min,max]
		{
			{0,0x003B,0x003B},
		};

		x = muki_pos_get(app, 0, app.gchr_x[num], app.gchr_muki[num], 60);
		y = muki_pos_get(app, 1, app.gchr_y[num], app.gchr_muki[num], 60);
		if (land_hit_chk(app, num, x, y) != 0) {
			kx = chr_idx_search(app, num, (short)x, (short)y, 1);
			if ((kx < 0) || (app.gchr_char_type[kx] == 11)) 
            {
				ok_fl = 1;

				hit = app.map_data_put[x/60][y/60]&65535;

				kx = 0;
				for (; kx < (okOroTbl.GetLength(0)); kx++) {
					if (okOroTbl[kx,0] == 0 && hit >= okOroTbl[kx,1]
						&& hit <= okOroTbl[kx,2])
						{
						ok_fl = 0;
						break;
						}
				}
			}
		}

		app.ship_chk_cancel = 0;

		return ok_fl;
	}

	/// <summary>
	/// Returns 1 only when the player's tile is land, has no character or talk target, its
	/// map_data_put value lies inside a table range, and map_ex_data is -1. Since every row is
	/// flagged 0, only -1 passes the second pass.
	/// </summary>
	private int	// 1=ok
	airship_oriru_chk(GameLib app, int mode)	// mode=0通常	1=大砲	2=追加（80）
	{
		int	ok_fl = 0;
		short x, y;
		int kx, ky;
		sbyte	hit_back;
		int [,]okOroTbl = {		// [riku0,min,max]
			{0,KEY_DIR_8,KEY_DIR_ASTER},
			{0,KEY_DIR_MOVE,KEY_DIR_MOVE},
			{0,KEY_DIR_ANA_ALL2,KEY_DIR_ANA_ALL3},
			{0,KEY_SENSOR_INIT,KEY_SENSOR_INIT}
		};

		// Clearing the vehicle flag makes land_hit_chk judge the ground as on foot. The saved
		// value is restored before any other check.
		hit_back = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;

		x = app.gchr_x[app.plyIdx];
		y = app.gchr_y[app.plyIdx];
		// Mode 2 snaps the player's centre to the 60-pixel grid; x 100 with width 60 gives (100 +
		// 30) / 60 * 60 = 120.
		if (mode == 2) {
			x = (short)(((app.gchr_x[app.plyIdx]+(app.gchr_atr_size_x[app.plyIdx] / 2)) / 60) * 60);
			y = (short)(((app.gchr_y[app.plyIdx]+(app.gchr_atr_size_y[app.plyIdx] / 2)) / 60) * 60);
		}
		kx = land_hit_chk(app, app.plyIdx, x, y);

		app.scr_flg[KEY_DIR_23] = hit_back;

		if (kx != 0) {

			if ((chr_hit_chk2(app, app.plyIdx, x, y) == -1)
				&& (talk_chk(app, app.plyIdx,
					x, y, app.gchr_move_muki[app.plyIdx], 0) == -1)) {		// 主人公キャラとあたり

				int cx = x / 60;
				int cy = y / 60;

				kx = app.map_data_put[cx][cy] & 65535;

				ky = 0;
				for (; ky < (okOroTbl.GetLength(0)); ky++) {
					if (okOroTbl[ky,0] == 0
						&& kx >= okOroTbl[ky,1] && kx <= okOroTbl[ky,2]) {
						// ky set to -1 marks a match and doubles as the loop exit.
						ky = -1;
						break;
					}
				}
				if (ky == -1) {
					kx = app.map_ex_data[cx][cy];

					ky = 0;
					for (; ky < (okOroTbl.GetLength(0)); ky++) {
						if ((kx == -1)
							|| (okOroTbl[ky,0] == 1
							   && kx >= okOroTbl[ky,1]
							   && kx <= okOroTbl[ky,2]))
						{
							ky = -1;
							break;
						}
					}
					if (ky == -1) {
						ok_fl = 1;
					}
				}
			}
		}

		return ok_fl;
	}

	/// <summary>
	/// Same ground checks as the airship version, but this one succeeds when the map_data_put value
	/// falls outside every row flagged 0.
	/// </summary>
	private int	// 1=ok
	rikka_oriru_chk(GameLib app, int mode)	// mode=0通常	1=大砲	2=追加（80）
	{
		int	ok_fl = 0;
		short x, y;
		int kx, hit;
		sbyte	hit_back;
		int [,]okOroTbl = {		// [riku0,min,max]
			{0,1,KEY_DIR_7},
			{0,KEY_DIR_SHARP,KEY_DIR_SHARP},
			{0,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL},
			{0,KEY_DIR_ANA_ALL4,KEY_DIR_ANA_ALL4},
			{0,KEY_DIR_ALL,0x003B},
			{0,0x006E,0x0073},
			{1,0x000E,KEY_DIR_2},
			{1,KEY_DIR_10,KEY_DIR_10}
		};

		hit_back = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;

		x = app.gchr_x[app.plyIdx];
		y = app.gchr_y[app.plyIdx];
		if (mode == 2) {
			x = (short)(((app.gchr_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx] / 2)) / 60) * 60);
			y = (short)(((app.gchr_y[app.plyIdx] + (app.gchr_atr_size_y[app.plyIdx] / 2)) / 60) * 60);
		}
		kx = land_hit_chk(app, app.plyIdx, x, y);

		app.scr_flg[KEY_DIR_23] = hit_back;

		if (kx != 0) {

			if ((chr_hit_chk2(app, app.plyIdx, x, y) == -1)
				&& (talk_chk(app, app.plyIdx,
					x, y, app.gchr_move_muki[app.plyIdx], 0) == -1)) {		// 主人公キャラとあたり

				int cx = x / 60;
				int cy = y / 60;
				ok_fl = 1;

				hit = app.map_data_put[cx][cy] & 65535;

				kx = 0;
				for (; kx < (okOroTbl.GetLength(0)); kx++) {
					if (okOroTbl[kx,0] == 0 && hit >= okOroTbl[kx,1] && hit <= okOroTbl[kx,2]) {
						ok_fl = 0;
						break;
					}
				}
			}
		}

		return ok_fl;
	}

	/// <summary>
	/// Always returns 2.
	/// </summary>
	private int
	airship_typ_get(GameLib app)
	{
		int ret = 2;

		return ret;
	}

    // 囲い歩行の対象要求
    private void kakoi_init(GameLib app)
    {
        // Starts an empty enclosure list; kakoi_req appends at kakoi_cnt, so this must run before
        // a new batch of requests.
        app.kakoi_cnt = 0;
    }

    private void kakoi_req(GameLib app, int num)
    {
        int k = app.kakoi_cnt;
        app.kakoi_num[k] = num;
        app.kakoi_cnt++;
    }

}
