public partial class gameSystem
{
	/// <summary>
	/// Runs one frame of field control for the leader, whose index comes from scr_hensu[3701], and
	/// returns 0, or 10 when ply_main_chg swapped the leader. It first drains one queued item or
	/// skill message, ticks many per-frame counters, and returns early while a scripted move is
	/// playing or an airship is travelling, rising or landing. When gctrl_gchr_think leaves a
	/// living leader free, a finished step runs the per-cell checks for events, warps, falls,
	/// slippery tiles and encounters. Pad and touch input then goes to a shortcut, an action or one
	/// movement step, and the partner may move in step. Otherwise it only records deferred triggers
	/// and moves the partner; frames that run to the end finish with the damage-floor check.
	/// </summary>
	private int gctrl_player_main(gameSystem.GameLib app)
	{
		int actNo = 0;
		int actIdx;
		int talkIdx;
		// Each frame pops one entry from the top of eat_keep_data and returns at once, so queued
		// messages come out one per frame before any control runs. Column 0 picks item names (0)
		// or skill names (anything else). Column 1 is the table index.
		if (app.eat_keep_max != 0)
		{
			app.scr_hensu[1095] = 0;
			// A negative index means there is no name: both message strings are emptied and
			// scr_hensu[1095] is set to 1 so the message request can tell this case apart.
			if (app.eat_keep_data[app.eat_keep_max - 1, 1] >= 0)
			{
				if (app.eat_keep_data[app.eat_keep_max - 1, 0] == 0)
				{
					if (japan)
					{
						app.code_put_work_str[0] = gameSystem.item_nam_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
					}
					else
					{
						app.code_put_work_str[0] = gameSystem.e_item_nam_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
					}
				}
				else if (japan)
				{
					app.code_put_work_str[0] = gameSystem.skill_name_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
				}
				else
				{
					app.code_put_work_str[0] = gameSystem.e_skill_name_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
				}
			}
			else
			{
				app.code_put_work_str[0] = string.Empty;
				app.code_put_work_str[1] = string.Empty;
				app.scr_hensu[1095] = 1;
			}
			// Posts request KEY_DIR_24 through the same scr_hensu[3] / scr_hensu[0] pair this
			// method uses for every scripted request, then shrinks the queue by one.
			app.eve_chr_num = 0;
			app.scr_hensu[3] = KEY_DIR_24;
			app.scr_hensu[0] = 1;
			app.eat_keep_max--;
			return 0;
		}
		// Clamps ply_next_pos_set_wait to the range 0..8 and counts it down by one, so a stored 12
		// becomes 8 and then 7 on this frame.
		if (app.ply_next_pos_set_wait > 8)
		{
			app.ply_next_pos_set_wait = 8;
		}
		if (app.ply_next_pos_set_wait > 0)
		{
			app.ply_next_pos_set_wait--;
		}
		if (app.ply_next_pos_set_wait < 0)
		{
			app.ply_next_pos_set_wait = 0;
		}
		sbyte floorMove = 0;
		sbyte fallEvent = 0;
		sbyte pushFlg = 0;
		sbyte slipFlg = 0;
		talkIdx = (actIdx = -1);
		int result = 0;
		int slipCountDown = 0;
		// Advances on every call that gets past the message queue. The catch-up logic in the input
		// path compares it with game_synch_timer_old.
		gameSystem.game_synch_timer += 1L;
		app.map_top_obj_wind = 0;
		app.dmg_yuka_chk = 0;
		// Any positive old_select_out_flg survives only until the next frame.
		if (gameSystem.old_select_out_flg > 0)
		{
			gameSystem.old_select_out_flg = 0;
		}
		// mag_trg_flg marks a fresh select press. When the select bit is gone from both joy and
		// joyTrg, the release is counted in mag_trg_cnt, which saturates at 2.
		if (((app.joyTrg | app.joy) & _KEY_DIR_SELECT) == 0L)
		{
			if (gameSystem.mag_trg_flg != 0)
			{
				gameSystem.mag_trg_flg = 0;
				gameSystem.mag_trg_cnt++;
				if (gameSystem.mag_trg_cnt > 1)
				{
					gameSystem.mag_trg_cnt = 2;
				}
			}
		}
		else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			gameSystem.mag_trg_flg = 1;
		}
		// chg_key_flgw is a countdown before chg_key_flg may clear. At 0, the flag clears only
		// once chg_not_cnt and last_sepa_cnt are both 0. A negative count is treated as expired
		// and clears both at once.
		if (app.chg_key_flgw == 0L)
		{
			if (app.chg_not_cnt == 0 && app.last_sepa_cnt == 0)
			{
				app.chg_key_flg = 0L;
			}
		}
		else if (app.chg_key_flgw > 0L)
		{
			app.chg_key_flgw -= 1L;
		}
		else
		{
			app.chg_key_flgw = 0L;
			app.chg_key_flg = 0L;
		}
		// now_mov_flg decays by one per frame and never stays negative. A positive value lowers
		// the hit limit in the tile probe further down.
		if (app.now_mov_flg > 0)
		{
			app.now_mov_flg--;
		}
		else
		{
			app.now_mov_flg = 0;
		}
		if (app.first_suberi_flg > 0)
		{
			app.first_suberi_flg--;
		}
		// chr_ind_spd is zeroed here, so a nonzero value in the busy branch can only come from
		// calls made earlier in this same frame. move_masu_flg becomes 2 only while bits 2 and 128
		// of scr_hensu[3700] are both set, the same pair that moves the partner together with the
		// leader.
		app.chr_ind_spd = 0;
		app.move_masu_flg = 0;
		if ((app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 128) != 0)
		{
			app.move_masu_flg = 2;
		}
		if ((app.joy & _KEY_DIR_SELECT) == 0L)
		{
			app.select_cnt = 0;
		}
		// Sequence for not_worp_dialog_flg: values below 3 blank all input and count up. At 3 the
		// input is blanked once more and the localized dialog is shown, leaving 4. The next frame
		// resets it to 0, so the player is frozen for a few frames before the message appears.
		if (app.not_worp_dialog_flg != 0)
		{
			if (app.not_worp_dialog_flg < 4)
			{
				if (app.not_worp_dialog_flg < 3)
				{
					app.joy = (app.joyTrg = 0L);
					app.not_worp_dialog_flg++;
				}
				else if (app.not_worp_dialog_flg == 3)
				{
					app.joy = (app.joyTrg = 0L);
					app.not_worp_dialog_flg++;
					if (japan)
					{
						this.dialog(app, "この先は、物を持ち上げている状態では進めません！");
					}
					else
					{
						this.dialog(app, "It is not possible to pass here\n when carrying something. ");
					}
				}
			}
			else
			{
				app.not_worp_dialog_flg = 0;
			}
		}
		// Requested on every frame that gets this far, even when an early return follows.
		app.map_rewrite_flg = 1;
		if (app.last_sepa_cnt > 0)
		{
			app.last_sepa_cnt--;
		}
		if (app.ply_next_pos_wait > 0)
		{
			app.ply_next_pos_wait--;
		}
		// plyIdx is refreshed from script variable 3701 on every frame, so scripts decide which of
		// the two characters is controlled.
		app.plyIdx = (sbyte)app.scr_hensu[3701];
		// Default step per frame in map units, where one cell is 60 units: 60 / cel_move_cnt. With
		// cel_move_cnt 10 the step is 6. The same expression is recomputed throughout the method.
		int moveStep = 60 / gameSystem.cel_move_cnt;
		int townFlg = app.town_in_flg;
		// townFlg starts from town_in_flg and is forced on in two special player states. It is
		// only read when the leader is busy, to decide whether select may set magTrg.
		if (this.chk_ply_spc(app, (int)app.plyIdx, 0) != 0 || this.chk_ply_spc(app, (int)app.plyIdx, 4) != 0)
		{
			townFlg = 1;
		}
		// A scripted move in progress owns the frame. The second test also yields while an
		// after-move event waits on message state 3 with exactly one character moving.
		if (this.move_play_chk(app, (int)app.plyIdx))
		{
			return result;
		}
		if (app.move_aft_eve != -1 && app.move_chr_cnt == 1 && app.scr_msg_wait == 3)
		{
			return result;
		}
		if (app.scr_flg[59] != 0)
		{
			app.scr_flg[59] = 0;
		}
		// Set when the player has just been placed on an event tile. The character at the current
		// position is recorded in now_hit_chr_num so that standing there does not fire it again.
		// For the warp character, the warp hit index is stored and the search is repeated with the
		// extra argument 1 to find what lies under it.
		if (app.ply_atr_now_eve_set_flg)
		{
			int hitChr = this.gctrl_chr_idx_search(app, (int)app.plyIdx, app.gchr_x[(int)app.plyIdx], app.gchr_y[(int)app.plyIdx], 4);
			if (hitChr == app.worp_chr_idx)
			{
				app.now_hit_worp_idx = (short)app.worp_hit_idx;
				hitChr = this.gctrl_chr_idx_search_sub(app, (int)app.plyIdx, app.gchr_x[(int)app.plyIdx], app.gchr_y[(int)app.plyIdx], 4, 1);
			}
			if (hitChr >= 0)
			{
				app.now_hit_chr_num = (short)hitChr;
				app.makParCnt = 0;
			}
			app.ply_atr_now_eve_set_flg = false;
		}
		// Any airship target or vertical speed takes over the whole frame, and the method returns
		// 0 at the end of this block. Boarding and landing requests elsewhere only set
		// air_ship_addy, and the following frames are driven from here.
		if (app.air_ship_addy != 0 || app.air_ship_obj_x != 0 || app.air_ship_obj_y != 0)
		{
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;
			// Moves the leader toward air_ship_obj_x by one step per frame and turns them to face
			// that way (2 toward smaller x, 0 toward larger). Once within one step it snaps onto
			// the target and zeroes it. Example: a step of 6 and a gap of 30 takes five frames. A
			// target of 0 reads as no target.
			if (app.air_ship_obj_x != 0)
			{
				int diffX = app.air_ship_obj_x - (int)app.gchr_x[(int)app.plyIdx];
				int distX = diffX;
				int stepX = 60 / gameSystem.cel_move_cnt;
				if (distX < 0)
				{
					distX *= -1;
					stepX *= -1;
					app.gchr_muki[(int)app.plyIdx] = 2;
				}
				else if (distX > 0)
				{
					app.gchr_muki[(int)app.plyIdx] = 0;
				}
				int newX;
				if (distX <= 60 / gameSystem.cel_move_cnt)
				{
					newX = app.air_ship_obj_x;
					app.air_ship_obj_x = 0;
				}
				else
				{
					newX = (int)app.gchr_x[(int)app.plyIdx] + stepX;
				}
				// The screen and target positions are set together, and ply_fmov_x keeps the same
				// value scaled by 65536, so all three agree after the snap.
				app.gchr_x[(int)app.plyIdx] = (app.gchr_object_x[(int)app.plyIdx] = (short)newX);
				app.ply_fmov_x[(int)app.plyIdx] = newX * 65536;
			}
			// Same approach on y, facing 1 toward smaller y and 3 toward larger.
			if (app.air_ship_obj_y != 0)
			{
				int diffY = app.air_ship_obj_y - (int)app.gchr_y[(int)app.plyIdx];
				int distY = diffY;
				int stepY = 60 / gameSystem.cel_move_cnt;
				if (distY < 0)
				{
					distY *= -1;
					stepY *= -1;
					app.gchr_muki[(int)app.plyIdx] = 1;
				}
				else if (distY > 0)
				{
					app.gchr_muki[(int)app.plyIdx] = 3;
				}
				int newY;
				if (distY <= 60 / gameSystem.cel_move_cnt)
				{
					newY = app.air_ship_obj_y;
					app.air_ship_obj_y = 0;
				}
				else
				{
					newY = (int)app.gchr_y[(int)app.plyIdx] + stepY;
				}
				app.gchr_y[(int)app.plyIdx] = (app.gchr_object_y[(int)app.plyIdx] = (short)newY);
				app.ply_fmov_y[(int)app.plyIdx] = newY * 65536;
			}
			// Height only changes after both axes have arrived. air_ship_ofy is kept within 0..96,
			// and reaching 96 stops the climb. A descent speed of -12 takes 8 frames from 96 to 0.
			if (app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0)
			{
				app.air_ship_ofy += app.air_ship_addy;
				if (app.air_ship_ofy <= 0)
				{
					app.air_ship_ofy = 0;
					// On touching 0 the landing spot is checked. If it is refused, air_ship_addy
					// is set to KEY_DIR_SC_UP so the ship climbs again.
					int landOk = this.airship_oriru_chk(app, 0);
					if (landOk == 0)
					{
						app.air_ship_addy = KEY_DIR_SC_UP;
					}
					else
					{
						app.air_ship_addy = 0;
						// Landing with scr_flg[KEY_DIR_23] == 5 parks vehicle slot 3 (scr_hensu
						// 95/96, world ride slot 2) and posts KEY_DIR_26. Any other vehicle parks
						// slot 2 (scr_hensu 93/94, ride slot 1), posts KEY_DIR_15 and requests map
						// music. Both paths restart encounters.
						if (app.scr_flg[KEY_DIR_23] == 5)
						{
							app.scr_hensu[3] = KEY_DIR_26;
							app.scr_hensu[0] = 1;
							app.scr_hensu[95] = (app.gchr_x[3] = app.gchr_x[(int)app.plyIdx]);
							app.scr_hensu[96] = (app.gchr_y[3] = app.gchr_y[(int)app.plyIdx]);
							this.world_ride_pos_set(app, 2, 0, (int)app.scr_hensu[95]);
							this.world_ride_pos_set(app, 2, 1, (int)app.scr_hensu[96]);
						}
						else
						{
							app.scr_hensu[3] = KEY_DIR_15;
							app.scr_hensu[0] = 1;
							app.scr_hensu[93] = (app.gchr_x[2] = app.gchr_x[(int)app.plyIdx]);
							app.scr_hensu[94] = (app.gchr_y[2] = app.gchr_y[(int)app.plyIdx]);
							this.world_ride_pos_set(app, 1, 0, (int)app.scr_hensu[93]);
							this.world_ride_pos_set(app, 1, 1, (int)app.scr_hensu[94]);
							this.map_bgm_req_set(app);
						}
						this.encounter_init(app);
					}
				}
				else if (app.air_ship_ofy >= 96)
				{
					app.air_ship_ofy = 96;
					app.air_ship_addy = 0;
				}
			}
			return result;
		}
		// While the leader lacks flags 3072 and no heal prompt is open, the soft keys are reset to
		// layout 2. sftKeyChg2 becomes 5 when world ride map 0 is flagged, and scr_flg[219] blanks
		// the main soft key.
		if ((app.gchr_flg[(int)app.plyIdx] & 3072) == 0 && app.heal_auto_pha == 0)
		{
			app.sftKeyChg = 2;
			app.sftKeyChg2 = 0;
			if (this.world_flg_ride_map_get(app, 0) != 0)
			{
				app.sftKeyChg2 = 5;
			}
			if (app.scr_flg[219] != 0)
			{
				app.sftKeyChg = 0;
			}
		}
		// Any key outside bits 201, the four bits the direction code reads, cancels the touch
		// route when route_ctrl_init(3) agrees. The triggers are saved in next_key_trg and
		// replayed as joy and joyTrg in the control branch below.
		if (((app.joy | app.joyTrg) & -202L) != 0L && this.GSYS.route_ctrl_init(3) != 0)
		{
			app.next_key_trg = app.joyTrg;
			this.ply_next_pos_init(app);
		}
		// Main control runs only when gctrl_gchr_think returned 0 and the leader is alive.
		// Otherwise the busy branch near the end runs instead.
		if (this.gctrl_gchr_think(app, (int)app.plyIdx, 1) == 0 && app.gchr_hp[(int)app.plyIdx] > 0)
		{
			if (app.next_key_trg != -1L)
			{
				app.joy = (app.joyTrg = app.next_key_trg);
			}
			app.next_key_trg = -1L;
			// While scr_hensu[299] is not positive, scr_hensu 251/252 mirror the leader's position
			// every frame.
			if (app.scr_hensu[299] <= 0)
			{
				app.scr_hensu[251] = app.gchr_x[(int)app.plyIdx];
				app.scr_hensu[252] = app.gchr_y[(int)app.plyIdx];
			}
			if (app.ply_efe_cnt < 0)
			{
				app.gchr_flg[(int)app.plyIdx] &= -193;
			}
			// Stores the leader index plus one, so both characters give a nonzero value.
			app.scr_flg[10] = (sbyte)(1 + (int)app.plyIdx);
			app.ply_fal_flg = 0;
			// A pending opening message consumes the frame: value 1 posts request 4, and any other
			// value posts KEY_DIR_8 after eve_msg_go_chk. The flag is cleared so this runs once.
			if (app.iniMesFlg != 0)
			{
				if (app.iniMesFlg == 1)
				{
					app.scr_hensu[3] = 4;
				}
				else
				{
					app.scr_hensu[3] = KEY_DIR_8;
					this.eve_msg_go_chk(app);
				}
				app.scr_hensu[0] = 1;
				app.iniMesFlg = 0;
				return result;
			}
			// Standing on a moving floor sets floorMove. This blocks the act-9 path in the
			// character-switch handler and clears the secondary soft key.
			if (app.flo_idx_max > 0 && this.ply_status_chk(app, 2))
			{
				int floorDis = this.mov_flo_dis_chk(app, (int)app.plyIdx, 0, 0);
				if (floorDis > 0)
				{
					floorMove = 1;
					app.sftKeyChg2 = 0;
				}
			}
			// ply_fal_flg was cleared earlier in this frame, so a nonzero value here was set by
			// the checks just made. It becomes 2 and, when scr_hensu[3700] lacks bit 2, gains bit
			// SYS_KEY_BUTTON_ON. With no fall flag, a negative moving-floor distance marks a fall
			// event instead.
			if (this.map_fal_chk(app, (int)app.plyIdx) != 0)
			{
				if (app.ply_fal_flg != 0)
				{
					app.ply_fal_flg = 2;
					if ((app.scr_hensu[3700] & 2) == 0)
					{
						app.scr_hensu[3700] |= SYS_KEY_BUTTON_ON;
					}
				}
				else if (this.mov_flo_dis_chk(app, (int)app.plyIdx, 0, 0) < 0)
				{
					fallEvent = 1;
				}
			}
			else if (app.ply_fal_flg != 0 || (app.ply_slw_cnt[(int)app.plyIdx] <= 0 && app.scr_flg[KEY_DIR_3] != 0))
			{
				int modX = (int)app.gchr_x[(int)app.plyIdx] % (60 / gameSystem.cel_move_cnt);
				int modY = (int)app.gchr_y[(int)app.plyIdx] % (60 / gameSystem.cel_move_cnt);
				if (modX != 0)
				{
					app.gchr_x[(int)app.plyIdx] = (app.gchr_object_x[(int)app.plyIdx] -= (short)modX);
				}
				if (modY != 0)
				{
					app.gchr_y[(int)app.plyIdx] = (app.gchr_object_y[(int)app.plyIdx] -= (short)modY);
				}
			}
			if (app.ply_slw_cnt[(int)app.plyIdx] <= 0 && app.scr_flg[KEY_DIR_3] != 0)
			{
				app.scr_flg[2] = 0;
			}
			app.worpWalkOld = app.worpWalk;
			// The per-cell checks run once per completed step, when bit 4 of player_walk_end_flg
			// is set and nothing is being pushed. The flag is cleared right away so the next frame
			// does not repeat them.
			if (app.pshChr == -1 && (app.player_walk_end_flg & 4) != 0)
			{
				// worpWalk counts forced walking steps. On a touch cell, a larger remaining count
				// is cut to 2, so at most one more forced step follows the decrement.
				if (app.worpWalk != 0)
				{
					if (this.touch_mov_cel_chk(app, (int)app.plyIdx, 0) != 0 && app.worpWalk > 2)
					{
						app.worpWalk = 2;
					}
					app.worpWalk--;
				}
				app.player_walk_end_flg = 0;
				if (app.gchr_hp[(int)app.plyIdx] <= 0)
				{
					return result;
				}
				app.worp_on_flg = 0;
				if (app.ms_lock_cnt > 0)
				{
					talkIdx = -1;
				}
				else
				{
					// talk_chk mode 0 looks along the movement direction. The hit is then dropped
					// when it does not fit the vehicle state: on vehicle states 2 or 5 only
					// character type 11 passes, on foot type 11 is refused, and move type
					// KEY_DIR_3 never triggers.
					talkIdx = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_move_muki[(int)app.plyIdx], 0);
					if (talkIdx > 0)
					{
						if (app.scr_flg[KEY_DIR_23] != 2 && app.scr_flg[KEY_DIR_23] != 5 && app.gchr_char_type[talkIdx] == 11)
						{
							talkIdx = -1;
						}
						else if ((app.scr_flg[KEY_DIR_23] == 2 || app.scr_flg[KEY_DIR_23] == 5) && app.gchr_char_type[talkIdx] != 11)
						{
							talkIdx = -1;
						}
						else if (app.gchr_move_type[talkIdx] == KEY_DIR_3)
						{
							talkIdx = -1;
						}
					}
				}
				// This keeps an event from firing again while the player still stands on it. The
				// warp character is ignored while the same warp hit is remembered, and
				// now_hit_chr_num is ignored. Each memory is forgotten once the current hit no
				// longer matches it, so stepping off and back on fires it again.
				int prevTalkIdx = talkIdx;
				if (talkIdx == app.worp_chr_idx)
				{
					if (app.now_hit_worp_idx == app.worp_hit_idx)
					{
						talkIdx = -1;
					}
				}
				else if (prevTalkIdx < 0 || prevTalkIdx != app.now_hit_chr_num)
				{
					app.now_hit_worp_idx = -1;
				}
				if (talkIdx == app.now_hit_chr_num)
				{
					talkIdx = -1;
				}
				else if (prevTalkIdx < 0 || prevTalkIdx != app.worp_chr_idx || app.now_hit_worp_idx != app.worp_hit_idx)
				{
					app.now_hit_chr_num = -1;
				}
				// bk_talk_id holds the last character that fired. Finding nothing clears it.
				// Finding the same one, or one linked to it by swt_on_off_chr_chk, suppresses a
				// repeat.
				if (talkIdx < 0)
				{
					app.bk_talk_id = talkIdx;
					app.makParCnt = 0;
				}
				else
				{
					app.scr_move_flg = 4;
					if (talkIdx == app.bk_talk_id || this.swt_on_off_chr_chk(app, talkIdx, app.bk_talk_id) != 0)
					{
						talkIdx = -1;
					}
				}
				if (talkIdx != -1 && talkIdx != app.bk_talk_id)
				{
					app.bk_talk_id = talkIdx;
					// Move-type 5 characters whose image is not 8 do not start events. A moving
					// one sets flo_ply_sub_flg to 2 instead. A floor check in mode 2 also cancels
					// the trigger.
					if (app.gchr_move_type[talkIdx] == 5 && app.gchr_image_num[talkIdx] != 8)
					{
						if (app.gchr_spd[talkIdx] > 0)
						{
							app.flo_ply_sub_flg = 2;
						}
						talkIdx = (app.bk_talk_id = -1);
					}
					else if (this.map_floor_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_muki[(int)app.plyIdx], 2) != 0)
					{
						talkIdx = (app.bk_talk_id = -1);
					}
					else
					{
						app.scr_hensu[11] = (short)app.plyIdx;
						// Move type KEY_DIR_2 hands the character to request 58 through
						// scr_hensu[10]. Other characters start their script only if
						// Scr_event_go_chk accepts them. Message input is then locked and, unless
						// it is the warp character, a suikomi move request is queued toward the
						// player.
						if (app.gchr_move_type[talkIdx] == KEY_DIR_2)
						{
							app.scr_hensu[10] = (short)talkIdx;
							app.scr_hensu[3] = 58;
							app.scr_hensu[0] = 1;
						}
						else if (this.Scr_event_go_chk(app, (short)talkIdx))
						{
							app.msg_next_lock = 1;
							app.ply_plt_cnt = 0;
							app.map_name_pha = 0;
							app.jidou_muki = -1;
							if (talkIdx != app.worp_chr_idx)
							{
								this.scr_eve_move_suikomi_req(app, talkIdx, (int)app.plyIdx);
							}
						}
						else
						{
							talkIdx = (app.bk_talk_id = -1);
						}
					}
				}
				else if (app.ply_fal_flg == 2)
				{
					if ((app.scr_hensu[3700] & 5) == 4 || (app.scr_hensu[3700] & 8) != 0)
					{
						this.ply_act_init(app, (int)app.plyIdx, 9);
						talkIdx = -2;
					}
				}
				else
				{
					// Mode 3 reads the tile attribute in front of the facing direction, and
					// gchr_flg bit 32768 is cleared first. IDs up to atrWlk[3] start action 11, or
					// action 9 in fall state 1 under the same scr_hensu[3700] test. IDs above it
					// but up to atrWlk[5] start slipping unless spike_chk objects. The encounter
					// roll runs only when no action is active.
					int atrId = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_muki[(int)app.plyIdx], 3);
					app.gchr_flg[(int)app.plyIdx] &= -32769;
					if (atrId >= 0)
					{
						if (app.atrWlk[3] > 0 && atrId <= (int)app.atrWlk[3])
						{
							if (app.ply_fal_flg == 1)
							{
								if ((app.scr_hensu[3700] & 5) == 4 || (app.scr_hensu[3700] & 8) != 0)
								{
									this.ply_act_init(app, (int)app.plyIdx, 9);
									talkIdx = -2;
								}
							}
							else
							{
								this.ply_act_init(app, (int)app.plyIdx, 11);
								talkIdx = -2;
							}
						}
						else if (app.atrWlk[5] > 0 && atrId <= (int)app.atrWlk[5] && !this.spike_chk(app))
						{
							this.srip_spc_key_set(app);
						}
					}
					if (app.ply_act_flg == -1)
					{
						this.encounter_chk(app);
					}
				}
				// Every fifth completed step, the counter runs 1..5 and wraps to 0, then
				// spc_key_set is called with mode 2.
				app.not_srip_cnt++;
				if (app.not_srip_cnt > 4)
				{
					app.not_srip_cnt = 0;
					this.spc_key_set(app, 0L, 0, 2);
				}
				// The cobweb timer is checked at the centre of the leader's attribute box, not at
				// its top-left corner.
				int centerX = (int)app.gchr_x[(int)app.plyIdx] + (int)app.gchr_atr_size_x[(int)app.plyIdx] / 2;
				int centerY = (int)app.gchr_y[(int)app.plyIdx] + (int)app.gchr_atr_size_y[(int)app.plyIdx] / 2;
				this.cobweb_timer_chk(app, centerX, centerY);
				this.boots_ctrl(app);
			}
			// When bit KEY_DIR_SHARP of scr_hensu[3700] or a partner jump is active, the partner
			// follows the trace buffer instead, unless bit KEY_DIR_18 is set. A fall event instead
			// records the spot and starts action 11.
			if ((app.scr_hensu[3700] & KEY_DIR_SHARP) != 0 || app.ply_sub_jmp_flg != 0)
			{
				if ((app.scr_hensu[3700] & KEY_DIR_18) == 0)
				{
					this.ply_trace(app);
					app.ply_buf_chk = 0;
				}
			}
			else if (fallEvent != 0)
			{
				app.chr_eve_pos_x = app.gchr_x[(int)app.plyIdx];
				app.chr_eve_pos_y = app.gchr_y[(int)app.plyIdx];
				this.ply_act_init(app, (int)app.plyIdx, 11);
			}
			else if (talkIdx == -1 && app.map_effect_mode == 0)
			{
				if (app.gchr_talk_id != -1)
				{
					app.gchr_talk_flg[(int)app.gchr_talk_id] = -1;
					app.gchr_talk_id = -1;
				}
				talkIdx = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_move_muki[(int)app.plyIdx], 1);
				if (app.ply_srp_cnt == 0 && talkIdx == -1)
				{
					talkIdx = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_muki[(int)app.plyIdx], 1);
				}
				if (talkIdx == -1)
				{
					this.ship_btn_ctrl(app, this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_move_muki[(int)app.plyIdx], SYS_KEY_BUTTON_ON));
				}
				else
				{
					this.ship_btn_ctrl(app, talkIdx);
				}
				if (app.gchr_think_cnt[(int)app.plyIdx] == 0 || (this.tnk_act_chk(app, (int)app.plyIdx) && app.pshChr == -1))
				{
					// While a looping character waits on message state 3, select only tests for
					// touching it. Touching it ends the loop, and all other input handling is
					// skipped for the frame.
					if (app.move_lop_chr >= 0 && app.scr_msg_wait == 3 && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
					{
						talkIdx = this.chr_touch_chk(app, (int)app.plyIdx, app.gchr_x[(int)app.plyIdx], app.gchr_y[(int)app.plyIdx]);
						if (talkIdx == (int)app.move_lop_chr)
						{
							this.move_lop_end_set(app, (int)app.move_lop_chr);
						}
						app.genFlg = 0;
					}
					else if (app.scr_msg_wait == 0 && app.play_lock_cnt == 0 && slipFlg == 0 && app.ply_efe_cnt < 0 && pushFlg == 0)
					{
						this.shared_data.sys_window_flg |= KEY_DIR_2;
						// game_synch_timer has already advanced at the top of the call. If more
						// than one tick passed since this branch last ran, one extra tick is
						// added: last seen 100 and now 103 gives 104. The new value is then
						// remembered.
						int timerDiff = (int)(gameSystem.game_synch_timer - gameSystem.game_synch_timer_old);
						if (timerDiff > 1)
						{
							gameSystem.game_synch_timer += 1L;
						}
						gameSystem.game_synch_timer_old = gameSystem.game_synch_timer;
						app.genFlg = 0;
						// The partner, index 1, turns any bit of 201326592 into a _KEY_DIR_17
						// trigger and resets ply_nor_skill_button.
						if (app.plyIdx == 1 && (app.joyTrg & 201326592L) != 0L && app.move_add_lock == 0)
						{
							app.ply_nor_skill_button = 0;
							app.joyTrg |= _KEY_DIR_17;
						}
						// With sys_save[KEY_DIR_SC_DN] at 0, bit 67108864 is a tap-or-hold key.
						// Holding it strips bits 201326592 and counts ply_up_cnt; on the frame it
						// reaches KEY_DIR_6 on foot, 16777216 is injected into all four input
						// words. Releasing after a shorter hold, or after any hold while riding,
						// makes the leader see 67108864 once, so the tap acts on release.
						if (app.sys_save[KEY_DIR_SC_DN] == 0)
						{
							if ((app.joy & 67108864L) != 0L || (app.joyTrg & 67108864L) != 0L || (app.joyAddTrg & 67108864L) != 0L || (app.joyAdd & 67108864L) != 0L)
							{
								app.joy &= -201326593L;
								app.joyTrg &= -201326593L;
								app.joyAddTrg &= -201326593L;
								app.joyAdd &= -201326593L;
								if (app.ply_up_cnt < KEY_DIR_6)
								{
									app.ply_up_cnt++;
									if (app.ply_up_cnt == KEY_DIR_6 && app.scr_flg[KEY_DIR_23] == 0)
									{
										app.joy |= 16777216L;
										app.joyTrg |= 16777216L;
										app.joyAddTrg |= 16777216L;
										app.joyAdd |= 16777216L;
									}
								}
							}
							else if (app.ply_up_cnt > 0)
							{
								if (app.plyIdx == 0 && (app.ply_up_cnt < KEY_DIR_6 || app.scr_flg[KEY_DIR_23] != 0))
								{
									app.joyTrg |= 67108864L;
									app.joy |= 67108864L;
								}
								app.ply_up_cnt = 0;
							}
						}
						else
						{
							app.joy &= -67108865L;
							app.joyTrg &= -67108865L;
							app.joyAddTrg &= -67108865L;
							app.joyAdd &= -67108865L;
							if ((app.joyTrg & 134217728L) != 0L)
							{
								app.joy |= 67108864L;
								app.joyTrg |= 67108864L;
								app.joyAddTrg |= 67108864L;
								app.joyAdd |= 67108864L;
							}
							else if ((app.joyTrg & _KEY_DIR_14) != 0L)
							{
								app.joy |= 16777216L;
								app.joyTrg |= 16777216L;
								app.joyAddTrg |= 16777216L;
								app.joyAdd |= 16777216L;
							}
						}
						// The leader pressing select while scr_hensu[3700] has bit KEY_DIR_SC_UP
						// set gets bit 67108864 in place of bit 1024.
						if (app.plyIdx == 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L && (app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0)
						{
							app.joyTrg &= -1025L;
							app.joyTrg |= 67108864L;
						}
						// Bits 566231040 are the character-switch keys read below. These states
						// strip them and hold them off for five more frames through chg_not_cnt,
						// so a switch cannot land right after such an action.
						if ((app.scr_hensu[3700] & 76) != 0 || app.ply_act_flg == 3 || app.ply_act_flg == 2 || app.scr_flg[1652] != 0)
						{
							app.joyTrg &= -566231041L;
							app.joyAddTrg &= -566231041L;
							app.joyAdd &= -566231041L;
							app.chg_not_cnt = 5;
						}
						if (app.chg_not_cnt > 0)
						{
							app.joyTrg &= -566231041L;
							app.joyAddTrg &= -566231041L;
							app.joyAdd &= -566231041L;
						}
						if (app.chg_not_cnt > 0)
						{
							app.chg_not_cnt--;
						}
						if (app.movKey == 0 && app.worpWalk == 0 && (app.joy & DEF_KEY_MOVE) == 0L)
						{
							this.shared_data.menuKeyChk = _KEY_DIR_SOFT1;
						}
						// While the map is zoomed, the keys 230144 only reset the zoom through
						// effect KEY_DIR_7 and are consumed.
						if (this.layer_zoom[1] != 1f && (app.joyTrg & 230144L) != 0L)
						{
							this.efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
							gameSystem.pinch_flg = 0;
							app.joyTrg &= -230145L;
						}
						// The heal prompt owns input while heal_auto_pha is nonzero. Keys 192 in
						// joyCnt toggle selAsk between 0 and 1. A confirm in phase 1 with
						// _KEY_DIR_4 or choice 0 heals: phase 2, or 3 or 4 when hp_auto_heal
						// returns 1 or 2. SOFT1, choice 1 or a confirm in a later phase closes the
						// prompt.
						if (app.heal_auto_pha != 0)
						{
							if ((app.joyCnt & 192L) != 0L)
							{
								this.snd_req_sub(app, KEY_DIR_7, 1);
								app.selAsk = app.selAsk + 1 & 1;
							}
							else if ((app.joyTrg & 263424L) != 0L)
							{
								if ((app.joyTrg & _KEY_DIR_SOFT1) == 0L && (int)app.heal_auto_pha == 1)
								{
									this.snd_req_sub(app, KEY_DIR_8, 1);
									if ((app.joyTrg & _KEY_DIR_4) != 0L || (int)app.selAsk == 0)
									{
										int healResult = this.hp_auto_heal(app);
										app.heal_auto_pha = 2;
										if (healResult == 1)
										{
											app.heal_auto_pha = 3;
										}
										else if (healResult == 2)
										{
											app.heal_auto_pha = 4;
										}
									}
									else
									{
										app.heal_auto_pha = 0;
									}
								}
								else
								{
									this.snd_req_sub(app, KEY_DIR_8, 1);
									app.heal_auto_pha = 0;
								}
							}
							else if (app.heal_auto_pha == 1 && (app.joyTrg & _KEY_DIR_5) != 0L)
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								app.heal_auto_pha = 0;
							}
							// Closing the prompt restores the field soft keys and waits 5 frames
							// before a touch target may be set again.
							if (app.heal_auto_pha == 0)
							{
								app.sftKeyChg = 2;
								if (this.world_flg_ride_map_get(app, 0) != 0)
								{
									app.sftKeyChg2 = 5;
								}
								app.ply_next_pos_wait = 5;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.joy & _KEY_DIR_SOFT1) != 0L || (app.joyTrg & _KEY_DIR_SOFT1) != 0L) && app.scr_flg[219] == 0)
						{
							if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								app.mnuFlg = KEY_DIR_18;
								app.sftKeyChg2 = 0;
								app.sftKeyChg = 0;
								// Opens the main menu. Position and facing are saved in scr_hensu
								// 294, 295 and 1110 for the return trip.
								app.scr_hensu[7] = 1;
								app.selMnu = 0;
								this.sel_ctrl_sub_init(app, 2, (int)app.selMnu, KEY_DIR_SC_UP, 6, 1);
								app.scr_hensu[294] = app.gchr_object_x[(int)app.plyIdx];
								app.scr_hensu[295] = app.gchr_object_y[(int)app.plyIdx];
								app.scr_hensu[1110] = (short)app.gchr_muki[(int)app.plyIdx];
								app.cur_col = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.show_skill_flg = 0;
								app.show_chr_sel = 0;
								app.sub_menu_flg = 0;
								app.item_chg_flg = 0;
								app.player_max = (sbyte)this.player_num_get(app);
								app.map_name_pha = 0;
								app.show_item_sel = 0;
								app.show_quest_sel = 0;
								app.jidou_muki = -1;
								app.genCnt = 0;
								app.menu_act_time = -10;
								// The staggered menu delays are 5, 3 and 1 for entries 0..2, 5..3,
								// 8..6 and 9..11, so each group of three slides in one after
								// another. Example: j 4 gives 5 - (5 - 4) * 2 = 3.
								for (int j = 0; j <= 2; j++)
								{
									app.menu_move_time[j] = 5 - j * 2;
								}
								for (int j = 5; j > 2; j--)
								{
									app.menu_move_time[j] = 5 - (5 - j) * 2;
								}
								for (int j = 8; j > 5; j--)
								{
									app.menu_move_time[j] = 5 - (8 - j) * 2;
								}
								for (int j = 9; j <= 11; j++)
								{
									app.menu_move_time[j] = 5 - (j - 9) * 2;
								}
								app.sub_cock_draw_cancel_flg = 0;
								app.menu_title = "MENU";
								this.shared_data.key_spr_not_draw = 1;
								this.cock_half_wait_init(app);
								this.ply_next_pos_init(app);
								this.sp_chr_save(app, (int)app.scr_hensu[299], (int)app.scr_hensu[300]);
								this.wep_work_err_chk(app);
								this.ad_banner_request(app, 0);
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_2) != 0L && app.sys_save[KEY_DIR_ALL] != 0)
						{
							if ((app.joyTrg & _KEY_DIR_2) != 0L && app.scr_flg[KEY_DIR_1] == 0 && app.scr_hensu[261] == 0 && app.btl_jump == 0)
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								app.mnuFlg = KEY_DIR_SHARP;
								app.sftKeyChg2 = 0;
								app.scr_hensu[7] = 1;
								app.scr_hensu[294] = app.gchr_object_x[(int)app.plyIdx];
								app.scr_hensu[295] = app.gchr_object_y[(int)app.plyIdx];
								app.scr_hensu[1110] = (short)app.gchr_muki[(int)app.plyIdx];
								app.selMnu = KEY_DIR_SC_UP;
								app.selSys = 0;
								app.player_max = (sbyte)this.player_num_get(app);
								app.map_name_pha = 0;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.jidou_muki = -1;
								app.menu_act_time = -1;
								app.sub_cock_draw_cancel_flg = 0;
								app.scut_save_flg = 1;
								this.shared_data.key_spr_not_draw = 1;
								this.cock_half_wait_init(app);
								this.ply_next_pos_init(app);
								this.menu_save_init(app);
								app.sftKeyChg = 0;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.joy & _KEY_DIR_3) != 0L || this.hp_history_btn_chk(1)))
						{
							if (app.sys_save[KEY_DIR_15] != 0 && ((app.joyTrg & _KEY_DIR_3) != 0L || this.hp_history_btn_chk(1)) && app.heal_auto_pha == 0)
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								app.heal_auto_pha = 1;
								app.selAsk = 0;
								this.ply_next_pos_init(app);
								app.sftKeyChg = 3;
								app.sftKeyChg2 = 0;
								app.map_name_pha = 0;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_21) != 0L)
						{
							if ((app.joyTrg & _KEY_DIR_21) != 0L)
							{
								this.ply_next_pos_init(app);
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.joy & _KEY_DIR_1) != 0L || this.hp_history_btn_chk(2)))
						{
							if (app.sys_save[70] != 0 && !this.ad_disable_chk() && ((app.joyTrg & _KEY_DIR_1) != 0L || this.hp_history_btn_chk(2)))
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								app.mnuFlg = KEY_DIR_SHARP;
								app.sftKeyChg2 = 0;
								app.scr_hensu[7] = 1;
								app.scr_hensu[294] = app.gchr_object_x[(int)app.plyIdx];
								app.scr_hensu[295] = app.gchr_object_y[(int)app.plyIdx];
								app.scr_hensu[1110] = (short)app.gchr_muki[(int)app.plyIdx];
								app.selMnu = 11;
								app.player_max = (sbyte)this.player_num_get(app);
								app.map_name_pha = 0;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selSys = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.jidou_muki = -1;
								app.menu_act_time = -1;
								app.sub_cock_draw_cancel_flg = 0;
								app.scut_kakin_flg = 1;
								this.shared_data.key_spr_not_draw = 1;
								this.cock_half_wait_init(app);
								this.ply_next_pos_init(app);
								this.menu_kakin_init(app);
								app.cptDrw &= -67108865;
								app.sftKeyChg = 0;
							}
						}
						else if (app.movKey == 0 && (app.scr_hensu[3700] & 1) == 0 && app.scr_hensu[269] >= 0 && app.scr_hensu[269] < 2 && app.scr_hensu[270] >= 0 && app.scr_hensu[270] < 2 && app.ply_fal_flg != 2 && app.last_sepa_cnt == 0 && ((app.joyAddTrg | app.joyAdd) & 16777216L) == 16777216L)
						{
							// With bit 2 set and the partner closer than 60, the bit is cleared
							// and the buffer is reset at the leader. Without bit 2, action 8
							// starts and the partner turns to 3. Either way both counters block a
							// repeat for 7 frames.
							if ((app.scr_hensu[3700] & 2) != 0 && this.chr_dis_get(app, (int)app.plyIdx, (int)app.ply_sub_num, 0) < 60)
							{
								app.scr_hensu[3700] &= -3;
								app.ply_sub_mov_flg = 0;
								this.ply_buf_chg(app, (int)app.gchr_object_x[(int)app.plyIdx], (int)app.gchr_object_y[(int)app.plyIdx], 0);
								app.last_sepa_cnt = 7;
								this.snd_req_sub(app, KEY_DIR_8, 1);
							}
							else if ((app.scr_hensu[3700] & 2) == 0)
							{
								this.ply_act_init(app, (int)app.plyIdx, 8);
								app.gchr_muki[(int)app.ply_sub_num] = 3;
								app.last_sepa_cnt = 7;
								this.snd_req_sub(app, KEY_DIR_8, 1);
							}
							app.chg_key_flg = 0L;
							app.chg_key_flgw = 7L;
						}
						else if (app.movKey == 0 && (app.joyTrg & _KEY_DIR_MENU) != 0L)
						{
							this.snd_req_sub(app, KEY_DIR_7, 1);
							app.magSelFlg = 1;
							this.ply_efe_draw_clr(app);
							app.map_name_pha = 0;
							app.sftKeyChg = 3;
							app.sftKeyChg2 = 0;
							this.shared_data._selNum = -1;
							this.shared_data.syswindow_key_on_wait = 1;
							this.shared_data.sys_window_flg &= -17;
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & 512L) != 0L && app.sys_save[KEY_DIR_MAX] != 0)
						{
							if ((app.joyTrg & 512L) != 0L)
							{
								this.snd_req_sub(app, KEY_DIR_8, 1);
								this.efe_set(app, 14, 5, 0, 0, 0);
								app.efe_end_next_pha = KEY_DIR_26;
								app.bk_gamPha = app.gamPha;
								app.jidou_muki = -1;
							}
						}
						else if (app.movKey == 0 && app.worpWalk == 0 && app.last_sepa_cnt == 0 && ((app.joyAddTrg & 566231040L) == _KEY_DIR_8 || (app.joyAddTrg & 566231040L) == _KEY_DIR_9 || (app.joyAddTrg & 566231040L) == _KEY_DIR_15))
						{
							app.chg_key_flg = 0L;
							app.chg_key_flgw = 5L;
							if ((app.scr_hensu[3700] & USER_KEY_BUTTON_MAX) == 0 && app.scr_hensu[269] >= 0 && app.scr_hensu[269] < 2 && app.scr_hensu[270] >= 0 && app.scr_hensu[270] < 2 && app.scr_flg[1652] == 0)
							{
								// A 16777216 trigger under the same scr_hensu[3700] test as the
								// fall case starts action 9 instead, unless a moving floor is
								// under the player.
								if ((app.joyTrg & 16777216L) != 0L && ((app.scr_hensu[3700] & 5) == 4 || (app.scr_hensu[3700] & 8) != 0))
								{
									if (floorMove == 0)
									{
										app.last_sepa_cnt = 6;
										this.ply_act_init(app, (int)app.plyIdx, 9);
										this.snd_req_sub(app, KEY_DIR_8, 1);
										app.joyTrg = (app.joy = (app.joyAdd = (app.joyAddTrg = 0L)));
									}
								}
								else if ((app.scr_hensu[3700] & 1) == 0 && (((int)app.plyIdx == 0 && (app.joyAddTrg & _KEY_DIR_9) != 0L) || ((int)app.plyIdx == 1 && (app.joyAddTrg & _KEY_DIR_8) != 0L) || (app.joyAddTrg & _KEY_DIR_15) != 0L))
								{
									app.last_sepa_cnt = 6;
									this.ply_main_chg(app);
									if (app.continue_flg != 2)
									{
										this.sp_chr_save(app, (int)app.scr_hensu[299], (int)app.scr_hensu[300]);
									}
									else
									{
										app.last_sepa_cnt = KEY_DIR_6;
									}
									app.joyTrg = (app.joy = (app.joyAdd = (app.joyAddTrg = 0L)));
									this.snd_req_sub(app, KEY_DIR_8, 1);
									result = 10;
								}
							}
						}
						else if (app.movKey == 0 && ((app.joyTrg & 2348810240L) != 0L || (app.joy & _KEY_DIR_SELECT) != 0L || (app.ply_next_talk_id != -1 && app.ply_next_talk_id == talkIdx && app.gchr_x[(int)app.plyIdx] % 60 == 0 && app.gchr_y[(int)app.plyIdx] % 60 == 0) || app.magTrg != 0 || app.mag_atk_cnt != 0))
						{
							if (this.layer_zoom[1] != 1f)
							{
								this.efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
								gameSystem.pinch_flg = 0;
								if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
								{
									this.ply_next_pos_init(app);
								}
							}
							else
							{
								bool flag = false;
								app.genFlg = 1;
								app.chg_key_flg = 0L;
								app.chg_key_flgw = 5L;
								// A 67108864 trigger by leader 0 facing a character of type 3, 8
								// or 10, or of type 1 with gchr_flg bit 8 clear and gchr_dmg -1,
								// whose weight has a nonzero last digit, makes that character the
								// action target.
								if ((app.joyTrg & 67108864L) != 0L)
								{
									if (talkIdx != -1 && (int)app.plyIdx == 0 && (app.gchr_char_type[talkIdx] == 3 || app.gchr_char_type[talkIdx] == 8 || app.gchr_char_type[talkIdx] == 10 || (app.gchr_char_type[talkIdx] == 1 && (app.gchr_flg[talkIdx] & 8) == 0 && app.gchr_dmg[talkIdx] == -1)) && app.gchr_weight[talkIdx] % 10 > 0)
									{
										actIdx = talkIdx;
										flag = false;
									}
								}
								else if ((app.joyNowTrg & _KEY_DIR_SELECT) != 0L || (app.ply_next_talk_id != -1 && app.ply_next_talk_id == talkIdx))
								{
									app.jidou_muki = -1;
									if (talkIdx != -1 && app.scr_flg[KEY_DIR_23] == 0)
									{
										app.scr_hensu[11] = (short)app.plyIdx;
										flag = this.Scr_event_go_chk(app, (short)talkIdx);
										if (flag)
										{
											app.genFlg = 0;
											app.gchr_talk_id = talkIdx;
											app.gchr_talk_flg[talkIdx] = (sbyte)this.talk_dir_chk(app, talkIdx, (int)app.plyIdx);
											if (app.gchr_talk_flg[talkIdx] != -1)
											{
												app.gchr_muki[(int)app.plyIdx] = (sbyte)((int)app.gchr_talk_flg[talkIdx] + 2 & 3);
											}
											else if (app.gchr_move_muki[(int)app.plyIdx] != app.gchr_muki[(int)app.plyIdx])
											{
												int muki = this.move_muki_get(app, app.gchr_x[(int)app.plyIdx], app.gchr_y[(int)app.plyIdx], app.gchr_x[talkIdx], app.gchr_y[talkIdx]);
												app.gchr_move_muki[(int)app.plyIdx] = (app.gchr_muki[(int)app.plyIdx] = (sbyte)muki);
											}
											app.map_name_pha = 0;
										}
									}
									else if (app.scr_hensu[299] <= 0)
									{
										if (app.scr_flg[KEY_DIR_23] == 0)
										{
											talkIdx = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_move_muki[(int)app.plyIdx], SYS_KEY_BUTTON_ON);
											if (talkIdx == 2 && this.world_flg_ride_map_get(app, 2) != 0)
											{
												app.scr_hensu[3] = KEY_DIR_14;
												app.scr_hensu[0] = 1;
												app.air_ship_ofy = 0;
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
											else if (talkIdx == 3 && this.world_flg_ride_map_get(app, 3) != 0)
											{
												app.scr_hensu[3] = KEY_DIR_25;
												app.scr_hensu[0] = 1;
												app.air_ship_ofy = 0;
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 1)
										{
											if (this.ship_oriru_chk(app) != 0)
											{
												app.scr_hensu[3] = KEY_DIR_13;
												app.scr_hensu[0] = 1;
												app.scr_hensu[253] = (app.gchr_x[1] = app.gchr_x[(int)app.plyIdx]);
												app.scr_hensu[254] = (app.gchr_y[1] = app.gchr_y[(int)app.plyIdx]);
												this.world_ride_pos_set(app, 0, 0, (int)app.scr_hensu[253]);
												this.world_ride_pos_set(app, 0, 1, (int)app.scr_hensu[254]);
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 2)
										{
											if (this.airship_oriru_chk(app, 2) != 0)
											{
												this.airship_ori_pos_hosei(app);
												app.air_ship_addy = -12;
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 5 && this.rikka_oriru_chk(app, 2) != 0)
										{
											this.airship_ori_pos_hosei(app);
											app.air_ship_addy = -12;
											app.jidou_muki = -1;
										}
									}
								}
								// If no talk started, the action target is ply_act_num, then the
								// character chosen above, then the partner. A 67108864 trigger by
								// a leader other than 1, with no magic attack running, starts the
								// action ply_act_chk returns, when it is positive.
								if (!flag && app.ply_fal_flg != 2)
								{
									if (app.ply_act_num > 0)
									{
										actIdx = app.ply_act_num;
									}
									else if (actIdx < 0)
									{
										actIdx = app.ply_sub_num;
									}
									if ((app.joyTrg & 67108864L) != 0L && (int)app.plyIdx != 1 && app.mag_atk_cnt == 0 && (actNo = this.ply_act_chk(app, actIdx)) > 0)
									{
										this.ply_act_init(app, actIdx, actNo);
									}
									app.spCnt = 0;
								}
							}
						}
						else if ((app.gchr_flg[(int)app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) == 0)
						{
							app.genFlg = 1;
							if (app.q_save_flg)
							{
								this.q_save(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_muki[(int)app.plyIdx]);
								app.q_save_flg = false;
							}
						}
					}
					else
					{
						app.genFlg = 1;
						if ((app.gchr_flg[(int)app.plyIdx] & 3072) == 0 && app.play_lock_cnt == 0)
						{
							if (slipFlg == 0 || app.ply_srp_cnt == 0)
							{
								if (pushFlg == 0 && app.movKey == 0 && app.q_save_flg)
								{
									this.q_save(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_muki[(int)app.plyIdx]);
									app.q_save_flg = false;
								}
							}
						}
					}
					// Movement for this frame. The base speed doubles on foot when speed_max_chk
					// allows it, except during forced walking, script lock or a push, or while the
					// partner moves in step.
					if (app.genFlg == 1)
					{
						app.gchr_think_cnt[(int)app.plyIdx] = 0;
						int moveDir = -1;
						int moveSpd = 60 / gameSystem.cel_move_cnt;
						if ((app.scr_hensu[3700] & 2) == 0 || (app.scr_hensu[3700] & 128) == 0)
						{
							if (app.worpWalk == 0 && !this.Scr_lock_chk(app) && app.pshChr == -1 && this.speed_max_chk(app) != 0)
							{
								moveSpd *= 2;
							}
						}
						// Any vehicle uses double speed, except state 1 in the low byte, which
						// keeps single speed.
						if (app.scr_flg[KEY_DIR_23] != 0)
						{
							moveSpd = 60 / gameSystem.cel_move_cnt * 2;
							if ((app.sys_save[KEY_DIR_10] & KEY_DIR_1) != 0)
							{
								moveSpd = 60 / gameSystem.cel_move_cnt * 2;
							}
							if ((app.scr_flg[KEY_DIR_23] & 255) == 1)
							{
								moveSpd = 60 / gameSystem.cel_move_cnt;
							}
						}
						if (slipFlg == 0)
						{
							app.ply_srp_cnt = 0;
						}
						// Forced walking keeps the facing direction and holds joy_wait at 3 or
						// more.
						if (app.worpWalk != 0)
						{
							moveDir = (int)app.gchr_muki[(int)app.plyIdx];
							if (app.joy_wait < 3L)
							{
								app.joy_wait = 3L;
							}
						}
						else if (app.play_lock_cnt == 0)
						{
							if (slipFlg == 0 || app.ply_srp_cnt == 0)
							{
								// Pad reading is skipped while any key in 50176 is held, during a
								// push or a pinch, or while movKey is set.
								if (pushFlg == 0 && app.movKey == 0 && gameSystem.pinch_flg == 0 && (app.joy & 50176L) == 0L)
								{
									app.itemIdx = (app.itemIdxSta = 0);
									app.player_walk_end_flg_bk = 0;
									this.chk_ply_spc_ctrl(app);
									this.shared_data.sys_window_flg |= KEY_DIR_2;
									int keyNew;
									if (app.sys_save[KEY_DIR_14] > 1)
									{
										// keyNew holds only the direction bits pressed this frame:
										// old 64 with joy 65 gives 1. In touch mode,
										// touch_pos_chg_key may add bits derived from the touch
										// target.
										keyNew = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
									}
									else
									{
										keyNew = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
										this.touch_pos_chg_key(app, ref keyNew, moveSpd);
										if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
										{
											app.jidou_muki = -1;
										}
									}
									if ((keyNew != 0 || (app.sys_save[KEY_DIR_14] <= 1 && touch_pos_x[0] != -1)) && this.layer_zoom[1] != 1f)
									{
										keyNew = 0;
										app.joy = 0L;
										this.efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
										gameSystem.pinch_flg = 0;
										if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
										{
											this.ply_next_pos_init(app);
										}
									}
									else if ((keyNew & DEF_KEY_MOVE) == 0L && (app.joy & DEF_KEY_MOVE) != 0L && (app.mov_joy_old & DEF_KEY_MOVE) == (app.joy & DEF_KEY_MOVE))
									{
										moveDir = app.mov_vec;
									}
									else
									{
										// keyMix combines direction bits held since last frame
										// with new ones. The pairs 128+1, 128+8, 64+1 and 64+8
										// give 5, 6, 4 and 7. Otherwise only a new bit counts: 128
										// gives 2, 64 gives 0, 1 gives 1, 8 gives 3.
										int keyMix = (int)((app.mov_joy_old & app.joy | keyNew) & DEF_KEY_MOVE);
										if ((keyMix & 128L) != 0L && (keyMix & 1L) != 0L)
										{
											moveDir = 5;
										}
										else if ((keyMix & 128L) != 0L && (keyMix & 8L) != 0L)
										{
											moveDir = 6;
										}
										else if ((keyMix & 64L) != 0L && (keyMix & 1L) != 0L)
										{
											moveDir = 4;
										}
										else if ((keyMix & 64L) != 0L && (keyMix & 8L) != 0L)
										{
											moveDir = 7;
										}
										else if ((keyNew & 128) != 0)
										{
											moveDir = 2;
										}
										else if ((keyNew & 64) != 0)
										{
											moveDir = 0;
										}
										else if ((keyNew & 1) != 0)
										{
											moveDir = 1;
										}
										else if ((keyNew & 8) != 0)
										{
											moveDir = 3;
										}
										// Quick save after stopping: each moving frame raises
										// game_q_save_flg and sets the wait to 1. The first idle
										// frame spends the wait, and the second saves with type 3
										// if scr_hensu[261] is clear.
										if (moveDir == -1)
										{
											if (gameSystem.game_q_save_wait > 0L)
											{
												gameSystem.game_q_save_wait -= 1L;
											}
											else if (game_q_save_flg > 0L && app.scr_hensu[261] == 0)
											{
												game_q_save_flg = 0L;
												this.game_save(app, this.now_get_game_time(app), 3);
											}
										}
										else
										{
											game_q_save_flg += 1L;
											gameSystem.game_q_save_wait = 1L;
										}
									}
									// When nothing chose a direction, key_vect_get reads the raw
									// pad state. Auto-walk may then supply jidou_muki.
									if (moveDir == -1)
									{
										moveDir = this.key_vect_get(app.joy);
									}
									app.mov_joy_old = (int)app.joy;
									app.mov_vec = moveDir;
								}
							}
						}
						if (moveDir == -1 && app.sys_save[KEY_DIR_ANA_ALL2] != 0)
						{
							moveDir = (int)app.jidou_muki;
						}
						if (moveDir >= 0)
						{
							if (app.scr_flg[KEY_DIR_2] != 0)
							{
								app.movKey = 1;
							}
							app.ply_srp_flg = 0;
							// In fall state 2 diagonals lose 4 and become 0..3. Request
							// KEY_DIR_MENU or ply_ent_flg cancels the step in every state.
							if (app.ply_fal_flg == 2)
							{
								if (moveDir > 3)
								{
									moveDir -= 4;
								}
								if (app.scr_hensu[3] == KEY_DIR_MENU || app.ply_ent_flg != 0)
								{
									moveDir = -1;
								}
							}
							else if (app.scr_hensu[3] == KEY_DIR_MENU || app.ply_ent_flg != 0)
							{
								moveDir = -1;
							}
							else if (app.gchr_move_muki[(int)app.plyIdx] != moveDir)
							{
								// A diagonal faces the same way as its 128 or 64 bit would alone,
								// so 4 and 7 face 0 while 5 and 6 face 2. When player_old_mov is
								// 0, a change of direction only turns the leader this frame.
								int faceDir = moveDir;
								if (moveDir > 3)
								{
									switch (moveDir)
									{
									case 4:
										faceDir = 0;
										break;
									case 5:
										faceDir = 2;
										break;
									case 6:
										faceDir = 2;
										break;
									case 7:
										faceDir = 0;
										break;
									}
								}
								app.ply_fmov_muki[(int)app.plyIdx] = (app.gchr_move_muki[(int)app.plyIdx] = (sbyte)moveDir);
								app.gchr_muki[(int)app.plyIdx] = (sbyte)faceDir;
								if (gameSystem.player_old_mov == 0)
								{
									moveDir = -1;
									app.movKey = 0;
								}
							}
							if (app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
							{
								app.jidou_muki = (sbyte)moveDir;
							}
						}
						else
						{
							// With no new direction, a pending movKey keeps walking in the facing
							// direction at base speed. The step and speed both come from
							// mov_srp_chk, and flags 192 are set.
							if (app.movKey == 1 || ((slipFlg != 0 && app.ply_srp_cnt > 0) || pushFlg != 0))
							{
								app.gchr_flg[(int)app.plyIdx] |= 192;
								slipCountDown = 1;
								if (slipFlg != 0)
								{
									moveSpd = 60 / gameSystem.cel_move_cnt;
									moveDir = (int)app.gchr_move_muki[(int)app.plyIdx];
									moveSpd *= 2;
									if (app.gchr_move_muki[(int)app.plyIdx] <= 3)
									{
										int backDir = (int)((sbyte)(app.gchr_move_muki[(int)app.plyIdx] + 2 & 3));
										if (app.gchr_muki[(int)app.plyIdx] != app.gchr_move_muki[(int)app.plyIdx] && app.gchr_muki[(int)app.plyIdx] != backDir)
										{
											app.gchr_muki[(int)app.plyIdx] = app.gchr_move_muki[(int)app.plyIdx];
										}
									}
								}
								else
								{
									moveDir = (int)app.gchr_muki[(int)app.plyIdx];
									moveSpd = 60 / gameSystem.cel_move_cnt;
								}
								moveStep = this.mov_srp_chk(app, (int)app.plyIdx, moveSpd, (slipFlg == 0) ? 1 : 0);
								moveSpd = moveStep;
							}
							// A stopped leader resets the step animation and jump counters.
							app.gchr_stp_cnt[(int)app.plyIdx] = 0;
							app.ply_jmp_cnt = 0;
						}
						app.scr_hensu[92] = (short)app.gchr_muki[(int)app.plyIdx];
						if (moveDir >= 0)
						{
							if (gameSystem.cobweb_ctrl_cnt > 0 && this.cobweb_speed_down_chk(app, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx]) != -1)
							{
								// Cobwebs halve an even speed and divide an odd one by three, so
								// 12 becomes 6 and 9 becomes 3.
								if (moveSpd / 2 * 2 == moveSpd)
								{
									moveSpd /= 2;
								}
								else
								{
									moveSpd /= 3;
								}
							}
							app.player_walk_end_flg = 1;
							if (app.ply_fal_flg == 0 && slipFlg == 0)
							{
								this.ply_pos_correct(app, (int)app.plyIdx, moveSpd);
							}
							int oldX = (int)app.gchr_x[(int)app.plyIdx];
							int oldY = (int)app.gchr_y[(int)app.plyIdx];
							app.move_add_muki = (sbyte)moveDir;
							// gctrl_gchr_move advances toward the object position. A result of 0
							// lets the checks below inspect where the leader ended up.
							int moveResult = this.gctrl_gchr_move(app, (int)app.plyIdx, (sbyte)moveDir, (short)moveStep, 0, moveSpd, 1);
							if (moveResult == 0)
							{
								if ((int)app.gchr_x[(int)app.plyIdx] == oldX && (int)app.gchr_y[(int)app.plyIdx] == oldY)
								{
									// No change of position calls spc_key_set with mode 4. A
									// change in x stores the direction plus one, so 0 in
									// map_top_obj_wind_flg still means none.
									this.spc_key_set(app, 0L, 0, 4);
								}
								if ((int)app.gchr_x[(int)app.plyIdx] != oldX)
								{
									app.map_top_obj_wind_flg = (sbyte)(moveDir + 1);
								}
								// In touch mode 1 the target is dropped after the sixth frame in a
								// row without progress.
								if (app.sys_save[KEY_DIR_14] == 1 && (int)app.gchr_x[(int)app.plyIdx] == oldX && (int)app.gchr_y[(int)app.plyIdx] == oldY)
								{
									app.ply_next_move_not_cnt++;
									if (app.ply_next_move_not_cnt > 5)
									{
										this.ply_next_pos_init(app);
										app.ply_next_move_not_cnt = 0;
									}
								}
								else
								{
									app.ply_next_move_not_cnt = 0;
								}
								if (app.scr_move_flg == 0)
								{
									// The probe places the leader at the object position for a
									// talk_chk in mode 99, with a temporary speed: direction 3
									// uses twice the step, 6 and 7 three times, others twice. The
									// real speed is restored afterward.
									if (app.ply_fal_flg != 2 || app.ply_act_flg == 11)
									{
										int saveSpd = (int)app.gchr_spd[(int)app.plyIdx];
										int curX = (int)app.gchr_x[(int)app.plyIdx];
										app.gchr_x[(int)app.plyIdx] = app.gchr_object_x[(int)app.plyIdx];
										int curY = (int)app.gchr_y[(int)app.plyIdx];
										app.gchr_y[(int)app.plyIdx] = app.gchr_object_y[(int)app.plyIdx];
										int checkDir = moveDir;
										int checkSpd;
										switch (app.move_add_muki)
										{
										case 3:
											checkSpd = (app.gchr_spd[(int)app.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 2));
											break;
										case 6:
										case 7:
											checkSpd = (app.gchr_spd[(int)app.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 3));
											break;
										default:
											checkSpd = (app.gchr_spd[(int)app.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 2));
											break;
										}
										int atrHit = this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_object_x[(int)app.plyIdx], (int)app.gchr_object_y[(int)app.plyIdx], (sbyte)checkDir, 99);
										app.gchr_spd[(int)app.plyIdx] = (short)saveSpd;
										if (atrHit >= 0)
										{
											// A blocking attribute sends the leader back to the
											// old position. hitLimit is 1 while now_mov_flg runs,
											// otherwise 6 on the Japanese build and 7 on the
											// other, plus 10 with a special key, then doubled: 6
											// with a key gives 32.
											if (app.atrWlk[3] > 0 && atrHit <= (int)app.atrWlk[3])
											{
												int hitLimit;
												if (app.now_mov_flg > 0)
												{
													hitLimit = 1;
												}
												else if (japan)
												{
													hitLimit = 6;
												}
												else
												{
													hitLimit = 7;
												}
												if (this.spc_key_info(app) != 0)
												{
													hitLimit += 10;
												}
												app.gchr_x[(int)app.plyIdx] = (short)oldX;
												app.gchr_y[(int)app.plyIdx] = (short)oldY;
												app.ply_fmov_x[(int)app.plyIdx] = oldX * 65536;
												app.ply_fmov_y[(int)app.plyIdx] = oldY * 65536;
												hitLimit *= 2;
												// Below the limit, hits are counted. After
												// KEY_DIR_SC_UP hits, and by random chance, the
												// special key is reset, and after 6 it is checked.
												// When that clears it, the count drops by 10 but not
												// below 0.
												if (app.ply_hit_mv_cnt < hitLimit)
												{
													app.ply_hit_mv_cnt++;
													if (app.ply_hit_mv_cnt > KEY_DIR_SC_UP && (this.srnd(app) & KEY_DIR_1) == 0)
													{
														if (this.spc_key_info(app) != 0)
														{
															this.spc_key_set(app, 0L, 0, 4);
															if (this.spc_key_info(app) == 0)
															{
																app.ply_hit_mv_cnt -= 10;
															}
															if (app.ply_hit_mv_cnt < 0)
															{
																app.ply_hit_mv_cnt = 0;
															}
														}
													}
													else if (app.ply_hit_mv_cnt > 6 && this.spc_key_info(app) != 0)
													{
														this.spc_key_chk(app);
														if (this.spc_key_info(app) == 0)
														{
															app.ply_hit_mv_cnt -= 10;
														}
														if (app.ply_hit_mv_cnt < 0)
														{
															app.ply_hit_mv_cnt = 0;
														}
													}
													app.gchr_object_x[(int)app.plyIdx] = (short)oldX;
													app.gchr_object_y[(int)app.plyIdx] = (short)oldY;
												}
												else
												{
													app.gchr_object_x[(int)app.plyIdx] = (short)oldX;
													app.gchr_object_y[(int)app.plyIdx] = (short)oldY;
													int saveMasu = app.move_masu_flg;
													app.move_masu_flg = 1;
													moveResult = this.gctrl_gchr_move(app, (int)app.plyIdx, (sbyte)checkDir, (short)(checkSpd * 2), 0, 60 / gameSystem.cel_move_cnt, 1);
													app.move_masu_flg = saveMasu;
													app.ply_hit_mv_cnt = 0;
												}
											}
											else if (app.atrWlk[5] > 0 && atrHit <= (int)app.atrWlk[5])
											{
												if (app.spc_key_on == 0 && !this.spike_chk(app))
												{
													this.spc_key_set(app, app.joy & DEF_KEY_MOVE, KEY_ALL_WORK_IDX / (60 / gameSystem.cel_move_cnt), 1);
												}
												app.ply_hit_mv_cnt = 0;
												app.gchr_x[(int)app.plyIdx] = (short)curX;
												app.gchr_y[(int)app.plyIdx] = (short)curY;
											}
											else
											{
												app.ply_hit_mv_cnt = 0;
												app.gchr_x[(int)app.plyIdx] = (short)curX;
												app.gchr_y[(int)app.plyIdx] = (short)curY;
											}
										}
										else
										{
											app.ply_hit_mv_cnt = 0;
											app.gchr_x[(int)app.plyIdx] = (short)curX;
											app.gchr_y[(int)app.plyIdx] = (short)curY;
											app.mini_map_wait = KEY_DIR_2;
										}
									}
									else
									{
										app.ply_hit_mv_cnt = 0;
									}
								}
								else
								{
									app.ply_hit_mv_cnt = 0;
									if ((int)app.gchr_x[(int)app.plyIdx] != oldX || (int)app.gchr_y[(int)app.plyIdx] != oldY)
									{
										app.mini_map_wait = KEY_DIR_2;
									}
								}
							}
							else
							{
								app.ply_hit_mv_cnt = 0;
							}
							// With both bits 2 and 128 set, the partner repeats the same move and
							// runs its own sub update.
							if ((app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 128) != 0)
							{
								this.gctrl_gchr_move(app, (int)app.ply_sub_num, (sbyte)moveDir, (short)moveStep, 0, moveSpd, 1);
								this.player_main_sub(app, (int)app.ply_sub_num);
							}
							if ((app.scr_hensu[3700] & SYS_KEY_BUTTON_ON) != 0)
							{
								this.ply_buf_chg(app, (int)app.gchr_object_x[(int)app.plyIdx], (int)app.gchr_object_y[(int)app.plyIdx], 0);
							}
						}
						if ((app.ply_nor_skill == 0 && app.ply_nor_skill_button != 0 && app.plyIdx == 0) || (app.ply_nor_skill_button != 0 && app.plyIdx != 0))
						{
							if (app.ply_nor_skill_button > 0)
							{
								app.ply_nor_skill_button--;
							}
						}
					}
				}
			}
			// magTrg is used for only one frame. The busy branch sets it again when needed.
			app.magTrg = 0;
			// The damage floor is checked only after a finished step, with no script lock, no
			// message wait and scr_hensu[304] clear.
			if (app.scr_hensu[304] == 0 && !this.Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.gchr_x[(int)app.plyIdx] == app.gchr_object_x[(int)app.plyIdx] && app.gchr_y[(int)app.plyIdx] == app.gchr_object_y[(int)app.plyIdx])
			{
				app.dmg_yuka_chk = 2;
			}
			// When neither bit 2 nor bit 4 of scr_hensu[3700] is set, the partner's flags 192 are
			// cleared. Index 1 pairs with 0 and 0 with 1. The first of the pair takes the other's
			// facing and flags 192 when the other has flag 8.
			if ((app.scr_hensu[3700] & 6) == 0)
			{
				app.gchr_flg[(int)app.ply_sub_num] &= -193;
				int subIdx = app.ply_sub_num & 1;
				int otherIdx = subIdx + 1 & 1;
				if ((app.gchr_flg[otherIdx] & 8) != 0)
				{
					app.gchr_flg[subIdx] |= 192;
					app.gchr_muki[subIdx] = app.gchr_muki[otherIdx];
				}
				if (app.ply_srp_cnt > 0 || pushFlg != 0)
				{
					app.gchr_flg[(int)app.ply_sub_num] |= 192;
				}
			}
		}
		else
		{
			// A busy leader, outside a town and after a finished step, turns a select trigger into
			// magTrg for the next free frame.
			if (townFlg == 0 && app.player_walk_end_flg != 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
			{
				app.magTrg = 1;
			}
			// The partner moves independently with chr_ind_muki and chr_ind_spd when they were set
			// earlier this frame.
			if (app.chr_ind_spd != 0)
			{
				this.gctrl_gchr_move(app, (int)app.ply_sub_num, app.chr_ind_muki, (short)app.chr_ind_spd, 0, (int)app.chr_ind_spd, 1);
				this.player_main_sub(app, (int)app.ply_sub_num);
			}
			if (app.scr_flg[KEY_DIR_23] != 0)
			{
				this.ship_btn_ctrl(app, this.talk_chk(app, (int)app.plyIdx, (int)app.gchr_x[(int)app.plyIdx], (int)app.gchr_y[(int)app.plyIdx], (int)app.gchr_move_muki[(int)app.plyIdx], SYS_KEY_BUTTON_ON));
			}
		}
		if (slipCountDown != 0 && app.ply_srp_cnt > 0)
		{
			app.ply_srp_cnt--;
		}
		// map_dmg_ptn_tbl gives, per map image, the lowest and highest damage pattern and the
		// layer, and -1 disables it. Four points in a 2×2 layout around the leader are sampled.
		// The first pattern within range marks damage at that point's cell, 60 units per cell.
		if (app.dmg_yuka_chk != 0)
		{
			int onDamage = 0;
			int damX = 0;
			int damY = 0;
			int pngIdx = this.gctrl_map_png_idx_get(app);
			int ptnNo = -1;
			if (this.map_dmg_ptn_tbl[pngIdx, 0] != -1)
			{
				for (int k = 0; k < 4; k++)
				{
					ptnNo = this.map_ptn_no_get(app, (int)app.gchr_x[(int)app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + k % 2 * KEY_DIR_15, (int)app.gchr_y[(int)app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + k / 2 * KEY_DIR_6, (int)this.map_dmg_ptn_tbl[pngIdx, 2]);
					if (ptnNo >= (int)this.map_dmg_ptn_tbl[pngIdx, 0] && ptnNo <= (int)this.map_dmg_ptn_tbl[pngIdx, 1])
					{
						onDamage = 1;
						damX = ((int)app.gchr_x[(int)app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + k % 2 * KEY_DIR_15) / 60;
						damY = ((int)app.gchr_y[(int)app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + k / 2 * KEY_DIR_6) / 60;
						break;
					}
				}
			}
			if (onDamage != 0)
			{
				// Damage is dealt once per tile entry. After a hit that party_dmg confirms, the
				// pattern and cell are remembered, and no new damage is dealt while any sample
				// point still lies in that cell. Leaving the cell or the damage floor clears the
				// memory.
				if ((int)app.yuka_dam_ptn == -1)
				{
					if (this.party_dmg(app, -1, KEY_DIR_1) != 0)
					{
						this.snd_req_sub(app, 14, 1);
						this.efe_set(app, 1, 1, 1, 2, 0);
						app.yuka_dam_ptn = (short)ptnNo;
						app.yuka_dam_posx = (short)damX;
						app.yuka_dam_posy = (short)damY;
					}
				}
				else
				{
					onDamage = 0;
					for (int l = 0; l < 4; l++)
					{
						if ((int)app.yuka_dam_posx == ((int)app.gchr_x[(int)app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + l % 2 * KEY_DIR_15) / 60 && (int)app.yuka_dam_posy == ((int)app.gchr_y[(int)app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + l / 2 * KEY_DIR_6) / 60)
						{
							onDamage = 1;
							break;
						}
					}
					if (onDamage == 0)
					{
						app.yuka_dam_posx = -1;
						app.yuka_dam_posy = -1;
						app.yuka_dam_ptn = -1;
					}
				}
			}
			else
			{
				app.yuka_dam_ptn = -1;
				app.yuka_dam_posx = -1;
				app.yuka_dam_posy = -1;
			}
			app.dmg_yuka_chk = 0;
		}
		return result;
	}
}
