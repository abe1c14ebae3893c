/*
 * Runs two in-game menus on the shared app state: a paged save-slot load menu and a paged option
 * menu. Each has a ctrl step that reads the joyTrg/joyCnt/joy input masks and moves a phase value
 * (sys_menu_pha for loading, selSubMnu for options), and a draw step that renders from those same
 * fields, so ctrl must run before draw in a frame. Page changes go through the menu_flick_* and
 * page_window_* helpers, which slide menu_pos_add_x and report when a slide ends. Settings live in
 * the sys_save array and are persisted with data_idx_save. When title_jump is set, the menus close
 * over two frames: a soft key sets title_menu_end_flg, and the next update restores the backed-up
 * selector and game phase.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	private void  menu_load_ctrl(GameLib app)
	{
		int xx;
		int analog_pos_chg_flg = 0;
		int c = 0;
		// Input is ignored while a menu transition timer runs or while a title-screen exit is
		// pending.
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0)
		{
			// Phase KEY_DIR_7 is the slot list; KEY_DIR_8 asks to confirm the load;
			// KEY_SENSOR_INIT chooses a play mode; KEY_DIR_ALL shows a one-time notice.
			if (app.sys_menu_pha == KEY_DIR_7)
			{
				// menu_flick_chk returns 0 when no flick happened; 2 wraps to the first page and 3
				// wraps to the last page (selEqu - 1).
				int _r = menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
				if (_r == 0)
				{
					_r = page_window_touch_ctrl(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_csr);
					if (_r > 0)
					{
						// Touching the indicator for the current page only resets the touch state;
						// any other page starts a slide to it.
						if (_r - 1 != app.menu_idx_start)
						{
							snd_req_sub(app, KEY_DIR_8, 1);
							menu_flick_set(app, _r - 1, app.menu_idx_start, 1, 0);
						}
						else
							page_window_touch_init(app);
					}
				}
				else if (_r == 2)
					menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
				else if (_r == 3)
					menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
				// genCnt must be zero before a slot can be picked, so a held repeat cannot select
				// a slot.
				if (app.genCnt == 0)
				{
					if (app.selGrp != 0 || app.title_jump != 0)
						app.menu_sel = menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, - 1, - 1, 95, 0, - 1, app.cur_col, - 1, USER_KEY_BUTTON_MAX, 3);
					else
						app.menu_sel = - 1;
				}
				else
					app.menu_sel = - 1;
				// A non-zero result means a page slide has finished; the list start follows either
				// the jump target or the cursor.
				_r = menu_flick_ctrl(app, ref app.menu_csr, 1);
				if (_r != 0)
				{
					if (app.menu_flick_jump_idx >= 0)
					{
						app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
						// Resetting the jump index to -1 stops the next frame from jumping again.
						app.menu_flick_jump_idx = - 1;
					}
					else
						app.menu_idx_start = app.menu_csr;
				}
				if (app.selGrp != 0 || app.title_jump != 0)
				{
					// A slot is only accepted when its first save byte is non-zero and none of the
					// 768L input bits fired this frame.
					if (app.menu_sel != - 1 && ((app.joyTrg & 768L) == 0 && 0 != app.sav_tmp_dat[app.menu_sel][0]))
					{
						app.selAsk = 0;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						app.sys_menu_pha = KEY_DIR_8;
						app.sftKeyChg2 = 0;
					}
				}
			}
			else if (app.sys_menu_pha == KEY_DIR_8)
			{
				if ((app.joyTrg & 786432L) != 0)
				{
					// Touched answer keys come back as indexes offset by 4, so subtracting 4 gives
					// 0 or 1. Touching a new answer only moves the highlight in key mode; touching
					// the one already highlighted confirms it through analog_pos_chg_flg.
					xx = get_sc_key_idx(app.joyTrg & 786432L) - 4;
					if (app.selAsk != xx)
					{
						app.selAsk = xx;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						if (touch_mode == 0)
							snd_req_sub(app, KEY_DIR_7, 1);
						else
							analog_pos_chg_flg = 1;
					}
					else
						analog_pos_chg_flg = 1;
				}
				else
					app.selAsk = sel_ctrl(app);
				if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
				{
					snd_req_sub(app, KEY_DIR_8, 1);
					app.sys_menu_pha = KEY_DIR_7;
					// c records that the menu went back to the list this frame, so the soft key
					// check near the end cannot also close the title-screen menu.
					c = 1;
					app.sftKeyChg2 = 0;
				}
				else if ((app.joyTrg & (_KEY_DIR_SELECT)) != 0 || analog_pos_chg_flg != 0)
				{
					snd_req_sub(app, KEY_DIR_8, 1);
					c = 1;
					if (app.selAsk == 1)
					{
						app.sys_menu_pha = KEY_DIR_7;
						app.sftKeyChg2 = 0;
					}
					else if ((app.sav_tmp_dat[app.menu_sel][0] & 6) >> 1 == 1 || (app.sav_tmp_dat[app.menu_sel][0] & 6) >> 1 == 3)
						app.sys_menu_pha = KEY_SENSOR_INIT;
					else
					{
						// Before loading, sound stops and image slots 1, 2, 9, 3 and 10 are
						// released.
						app.sync_time = 55;
						snd_stop(app, 0);
						image_delete(app, 1);
						image_delete(app, 2);
						image_delete(app, 9);
						image_delete(app, 3);
						image_delete(app, 10);
						// Any pending battle spend in btl_shouhi_agp_num is added back to
						// kakin_hensu and saved before the load overwrites state, then cleared so
						// it is not added twice.
						if (app.btl_jump != 0 && app.btl_shouhi_agp_num != 0)
						{
							sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
							data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
							kakin_point_update(app);
							app.btl_shouhi_agp_num = 0;
						}
						// Slot index 3 is skipped when loading: a menu_sel of 0 to 2 loads the
						// same number, while 3 loads 4 and 4 loads 5.
						if (app.menu_sel < 3)
							game_load(app, app.menu_sel);
						else
							game_load(app, app.menu_sel + 1);
						app.not_flip_cnt = 1;
						// Menus are only torn down when the menu was not entered from the title
						// screen.
						if (app.title_jump == 0)
							kill_menu_all();
					}
				}
			}
			else if (app.sys_menu_pha == KEY_SENSOR_INIT || app.sys_menu_pha == KEY_DIR_ALL)
			{
				if (app.sys_menu_pha == KEY_SENSOR_INIT)
				{
					if ((app.joyTrg & 786432L) != 0)
					{
						xx = get_sc_key_idx(app.joyTrg & 786432L) - 4;
						if (app.loadAsk != xx)
						{
							app.loadAsk = xx;
							sel_ctrl_init(app, 1, app.loadAsk, 2);
							if (touch_mode == 0)
								snd_req_sub(app, KEY_DIR_7, 1);
							else
								analog_pos_chg_flg = 1;
						}
						else
							analog_pos_chg_flg = 1;
					}
					else
						app.loadAsk = sel_ctrl(app);
				}
				if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
				{
					snd_req_sub(app, KEY_DIR_8, 1);
					app.sys_menu_pha = KEY_DIR_7;
					c = 1;
					app.sftKeyChg2 = 0;
				}
				else if ((app.joyTrg & (_KEY_DIR_SELECT | 16384L)) != 0 || analog_pos_chg_flg != 0)
				{
					snd_req_sub(app, KEY_DIR_8, 1);
					// The notice appears only when loadAsk is 0 and sys_save[82] is still 0.
					// Confirming the notice sets that flag to 1 and saves it, so the notice is
					// shown once.
					if (app.sys_menu_pha == KEY_SENSOR_INIT && app.sys_save[82] == 0 && app.loadAsk == 0)
						app.sys_menu_pha = KEY_DIR_ALL;
					else
					{
						if (app.sys_menu_pha == KEY_DIR_ALL)
						{
							app.sys_save[82] = 1;
							data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
						}
						c = 1;
						app.sync_time = 55;
						snd_stop(app, 0);
						image_delete(app, 1);
						image_delete(app, 2);
						image_delete(app, 9);
						image_delete(app, 3);
						image_delete(app, 10);
						if (app.btl_jump != 0 && app.btl_shouhi_agp_num != 0)
						{
							sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
							data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
							kakin_point_update(app);
							app.btl_shouhi_agp_num = 0;
						}
						if (app.menu_sel < 3)
							game_load(app, app.menu_sel);
						else
							game_load(app, app.menu_sel + 1);
						// loadAsk 1 builds clear data and sets scr_hensu[90] to 2. Otherwise that
						// value is remapped after the load: 1 becomes 0 and 3 becomes 2.
						if (app.loadAsk == 1)
						{
							clear_save_make(app);
							app.scr_hensu[90] = 2;
							if (app.scr_hensu[260] == KEY_DIR_28)
								app.scr_hensu[260] = 0;
							// If sys_save[81] is set, item 313 is granted when the player holds
							// none.
							if (app.sys_save[81] != 0 && get_have_item_num(app, 313, 0) == 0)
								item_chk(app, 313, 1);
						}
						else if (app.scr_hensu[90] == 1)
							app.scr_hensu[90] = 0;
						else if (app.scr_hensu[90] == 3)
							app.scr_hensu[90] = 2;
						app.not_flip_cnt = 1;
						if (app.title_jump == 0)
							kill_menu_all();
					}
				}
			}
		}
		// Title exit takes two frames: one frame sets title_menu_end_flg, and the next restores
		// the selector fields, game phase and music saved in the bk_* fields.
		if (app.title_jump != 0 && app.menu_act_time == 0)
		{
			if (app.title_menu_end_flg != 0)
			{
				app.selNum = app.bk_selNum;
				app.selVec = app.bk_selVec;
				app.selMax = app.bk_selMax;
				app.selXlen = app.bk_selXlen;
				app.selLoopMode = app.bk_selLoopMode;
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.title_jump != 0)
				{
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
				app.map_rewrite_flg = 1;
				app.title_jump = 0;
				app.title_menu_end_flg = 0;
			}
			else if (c == 0 && app.sys_menu_pha == KEY_DIR_7 && app.genCnt == 0 && (app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				app.title_menu_end_flg = 1;
				app.sftKeyChg = 0;
			}
		}
	}

	/// <summary>
	/// Draws the slot pages, the page indicator, the side arrows and the dialog for the current
	/// sys_menu_pha, all from state set by menu_load_ctrl.
	/// </summary>
	private void  menu_load_draw(GameLib app)
	{
		string[] msg = new string[2];
		
		int rep, i;
		int draw_forther_flg = 1;
		int offx = 0, offy = 0;
		
		int dx, dy;
		int add_idx = 1;
		snd_on_off_chk(app);
		i = app.menu_csr;
		
		window_draw(app, 6, 66, 948, 456, 4, 1, 100);

		
		// While a page jump is running, the indicator shows the target page instead of the cursor
		// page and does not slide.
		if (app.menu_flick_jump_idx >= 0)
			page_window_draw(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_flick_jump_idx, 0, 960);
		
		else
			page_window_draw(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_csr, app.menu_pos_add_x, 960);
		drag_area_set(0, - screen_ofx, - screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		// During a slide, queued draws are flushed and a zoomed transform is set with clipping
		// off, so the current page and its neighbour are both drawn.
		if (app.menu_pos_add_x != 0)
		{
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer], offx + screen_ofx, offy - screen_ofy, 960f, 640f, 480f, 320f);
			clip_enable_flg = false;
			offx -= 0 + screen_ofx;
			offy -= 0 + screen_ofy;
			draw_forther_flg = 2;
		}
		for (rep = 0; rep < draw_forther_flg; rep++)
		{
			dx = offx + 480 + app.menu_pos_add_x;
			// When the slide offset is positive, the second page is the previous one at dx - 960.
			// Example: menu_csr 2 with offset 100 draws page 2 at x 580 and page 1 at x -380.
			if (rep != 0 && app.menu_pos_add_x > 0)
				add_idx = - 1;
			if (app.menu_flick_jump_idx >= 0 && rep > 0)
				i = app.menu_flick_jump_idx;
			else
				i += rep * add_idx;
			dx += 960 * (rep * add_idx);
			dy = offy + 106 - KEY_DIR_26;
			save_item_draw(app, i, dx, dy, i);
		}
		// The default transform and clipping are restored after the slide pages so later UI draws
		// normally.
		if (app.menu_pos_add_x != 0)
		{
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
		
		// Both arrows move with sysTim / 4 % 4, which shifts them 0 to 3 pixels every four ticks,
		// and each gets a matching touch key.
		draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		
		sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
		
		draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		
		sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
		
		if (app.sys_menu_pha == KEY_DIR_8)
		{
			
			if (japan)
				msg[0] = System.String.Format("データ．{0}をロードしますか？", get_str_large_num(app, app.menu_sel + 1, 1));
			else
				msg[0] = System.String.Format("Load File {0}?", get_str_large_num(app, app.menu_sel + 1, 1));
			
			
			if (japan)
			{
				if (app.title_jump == 0)
					msg[1] = "注意：現在のプレイ状況は失われます！";
				else
					msg[1] = System.String.Empty;
			}
			else
			if (app.title_jump == 0)
				msg[1] = "Warning: The current game data will be lost!";
			else
				msg[1] = System.String.Empty;
			
			// A half-alpha black overlay dims the list behind the dialog.
			fillRectRGB(0, 0, 960, 640, (int) 0x7F000000, 0, 1);
			
			if (japan)
				sel_window_draw(app, 8, 205, msg, menu_sel_ans_str_tbl[7], 2, (app.selAsk + 1) & 0x0001, KEY_DIR_5, 1);
			else
			{
				sel_window_draw(app, 8, 205, msg, e_menu_sel_ans_str_tbl[7], 2, (app.selAsk + 1) & 0x0001, KEY_DIR_5, 1);
			}
		}
		else if (app.sys_menu_pha == KEY_SENSOR_INIT)
		{
			
			if (japan)
				msg[0] = System.String.Format("どちらのモードで開始しますか？", get_str_large_num(app, app.menu_sel + 1, 1));
			else
				msg[0] = System.String.Format("Select a mode to play.", get_str_large_num(app, app.menu_sel + 1, 1));
			msg[1] = System.String.Empty;
			
			fillRectRGB(0, 0, 960, 640, (int) 0x7F000000, 0, 1);
			
			if (japan)
				sel_window_draw(app, 8, 205, msg, menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL], 2, (app.loadAsk + 1) & 0x0001, KEY_DIR_5, 1);
			else
				sel_window_draw(app, 8, 205, msg, e_menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL], 2, (app.loadAsk + 1) & 0x0001, KEY_DIR_5, 1);
		}
		else if (app.sys_menu_pha == KEY_DIR_ALL)
		{
			
			fillRectRGB(0, 0, 960, 640, (int) 0x7F000000, 0, 1);
			
			window_draw(app, 8, 205, 944, 230, 8, 5, 100);
			
			__setColor(app, (int) 0xFFFFFF);
			
			setShadowColor(app, 0);
			
			if (japan)
			{
				drawString_sub(app, "続きからプレイして進めたデータを引き継ぎたい場合は、", 480, 284, 9);
				drawString_sub(app, "再度クリアしてクリアデータをセーブする必要が", 480, 310, 9);
				drawString_sub(app, "あるので、注意して下さい。", 480, 336, 9);
			}
			else
			{
				drawString_sub(app, "In order to carry over data to another playthrough, the", 480, 284, 9);
				drawString_sub(app, "game must first be cleared, and the Clear Data saved.", 480, 310, 9);
				drawString_sub(app, String.Empty, 480, 336, 9);
			}
			// The prompt icon cycles through five vertical offsets, and the whole window is
			// registered as one touch key to dismiss it.
			draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
			sys_key_req(14, 8 + screen_ofx, 205 + screen_ofy, 944, 230, 1, 2);
		}
		
	}
	/// <summary>
	/// Handles the back action: from the list it restores the system menu selector and closes this
	/// menu; from any dialog phase it returns to the list.
	/// </summary>
	private void  menu_load_ret(GameLib app)
	{
		if (app.sys_menu_pha == KEY_DIR_7)
		{
			app.selNum = app.bk_selNum;
			app.selVec = app.bk_selVec;
			app.selMax = app.bk_selMax;
			app.selXlen = app.bk_selXlen;
			app.selLoopMode = app.bk_selLoopMode;
			sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
			app.title_jump = 0;
			app.sub_cock_draw_cancel_flg = 0;
			if (japan)
				app.menu_title = "SYSTEM";
			else
				app.menu_title = "System";
			app.selMnu = 8;
			kill_menu();
		}
		else if (app.sys_menu_pha == KEY_DIR_8 || app.sys_menu_pha == KEY_SENSOR_INIT || app.sys_menu_pha == KEY_DIR_ALL)
			app.sys_menu_pha = KEY_DIR_7;
	}
	/// <summary>
	/// Resets option cursor, paging and slider-change flags and remembers the current BGM. It
	/// pushes the option ctrl/draw/ret handlers unless the menu came from the title screen, where
	/// gamPha is switched instead.
	/// </summary>
	private void  menu_option_init(GameLib app)
	{
		sel_ctrl_init(app, 0, 0, KEY_DIR_8);
		app.selOptSta = 0;
		app.selOpt = 0;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.selGrp = 4;
		app.selSubMnu = 0;
		app.genCnt = 0;
		app.selEqu = 0;
		app.bk_bgm = shared_data.bgm_no;
		for (int i = 0; i < 2; i++)
			app.opt_sound_chg_flg[i] = 0;
		
		if (app.title_jump == 0)
		{
			add_menu(new Delegate(menu_option_ctrl), new Delegate(menu_option_draw), new Delegate(menu_option_ret));
			app.sub_cock_draw_cancel_flg = 1;
		}
		else
		{
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_5;
		}
		if (japan)
			app.menu_title = "オプション";
		else
			app.menu_title = "Option";
		
		menu_flick_init(app);
		
		page_window_touch_init(app);
		
		// Begins option change tracking; menu_option_ctrl calls analytics_option_change_chk_exec
		// when the title-screen menu closes.
		analytics_option_change_chk_start(app);
	}
	private void  menu_option_ctrl(GameLib app)
	{
		int idx, idx2;
		int b, res, max, maxr, yofs, ydef;
		int dx;
		
		int _dec_flg = 0;
		int _end_flg = 0;
		
		// Options 0 and 1 are volume sliders; sm_data[idx] holds the held-touch mask for slider
		// idx.
		long[] sm_data = new long[]{_KEY_DIR_ANA_ALL2, _KEY_DIR_ANA_ALL3, _KEY_DIR_ANA_ALL4};
		
		yofs = 4;
		ydef = KEY_DIR_8;
		maxr = opt_dat_idx.Length;
		// max is the first option of the last four-row page. Example: 10 options gives max 8 with
		// 2 rows on the last page; 12 options gives 12, which becomes 8.
		max = maxr / 4 * 4;
		if (max == maxr)
			max -= 4;
		else
		if (app.selOptSta >= max)
			yofs = maxr % 4;
		if (app.selOptSta == 0)
			yofs = 3;
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0)
		{
			if (app.selGrp != 0 || app.title_jump != 0)
			{
				// While a vibration countdown runs, input is skipped and the animation clock is
				// held back.
				if (app.vib_time_cnt == 0)
				{
					// If a slider row is selected and its bar is being held, idx stays below 2 and
					// page flicks are skipped so dragging the bar cannot turn the page.
					idx = 0;
					for (; idx < 2; idx++)
					{
						if (app.selOpt == 0 + idx && (app.joy & sm_data[idx]) != 0)
						{
							break;
						}
					}
					int _r = 0;
					if (idx >= 2)
					{
						_r = menu_flick_chk(app, app.selOptSta, max);
						if (_r == 0)
						{
							// The page count is ydef divided by 4, rounded up.
							_r = page_window_touch_ctrl(app, 480, 127, KEY_DIR_14, KEY_DIR_22, (ydef + 4 - 1) / 4, app.selOptSta / 4);
							if (_r > 0)
							{
								if (_r - 1 != app.selOptSta / 4)
								{
									snd_req_sub(app, KEY_DIR_8, 1);
									menu_flick_set(app, _r - 1, app.selOptSta, 4, 0);
								}
								else
									page_window_touch_init(app);
							}
						}
						else if (_r == 2)
							menu_flick_set(app, 0, app.selOptSta, 4, 1);
						else if (_r == 3)
							menu_flick_set(app, max / 4, app.selOptSta, 4, 1);
					}
					if (_r == 0)
					{
						// Taps are only handled when none of the 1225L held bits are down, so held
						// directions and taps do not mix.
						if ((app.joyCnt & 1225L) == 0)
						{
							if (app.selSubMnu == 0)
							{
								b = app.selOpt;
								idx = 0;
								for (; idx < 2; idx++)
								{
									if ((app.joyTrg & sm_data[idx]) != 0)
									{
										if (app.selOpt != 0 + idx)
										{
											_end_flg = 1;
											app.selOpt = 0 + idx;
											snd_req_sub(app, KEY_DIR_7, 1);
										}
										break;
									}
								}
								if (idx >= 2 && (app.joyTrg & 8323072L) != 0)
								{
									// Row touch keys come back offset by 2 and are added to the
									// page start. Touching the row already selected confirms it
									// through _dec_flg.
									b = app.selOptSta + get_sc_key_idx(app.joyTrg & 8323072L) - 2;
									if (app.selOpt == b)
										_dec_flg = 1;
									else
									{
										app.selOpt = b;
										snd_req_sub(app, KEY_DIR_7, 1);
									}
								}
							}
							else if (app.selSubMnu == 1)
							{
								if ((app.joyTrg & 49152L) != 0)
								{
									app.selAsk = get_sc_key_idx(app.joyTrg & 49152L);
									_dec_flg = 1;
								}
							}
							else
							{
								if ((app.joyTrg & _KEY_DIR_6) != 0)
									_dec_flg = 1;
							}
						}
						if (app.selSubMnu == 0)
						{
							if ((app.joyTrg & 33554432L) != 0)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								// selEqu flips between 0 and 1.
								app.selEqu = (app.selEqu + 1) & 1;
							}
							else if ((app.joyCnt & 9) != 0)
							{
								opt_csr_ctrl(app, 4, yofs);
								app.genCnt = 0;
							}
							else if (app.selOpt >= 0 && app.selOpt <= 1 && (app.joyCnt & 192L) != 0)
							{
								idx = opt_dat_idx[app.selOpt];
								app.genCnt++;
								if (app.genCnt >= KEY_DIR_6)
									app.genCnt = KEY_DIR_6;
								if ((app.joyCnt & 128L) != 0)
								{
									// Going down from 0 wraps to 100 and going up from 100 wraps
									// to 0; other steps stop at the ends. Example: 3 minus a step
									// of 5 gives 0, and the next step wraps to 100.
									if (app.sys_save[sys_sav_tbl[idx]] == 0)
										app.sys_save[sys_sav_tbl[idx]] = 100;
									else
									{
										app.sys_save[sys_sav_tbl[idx]] -= (sbyte) app.genCnt;
										if (app.sys_save[sys_sav_tbl[idx]] < 0)
											app.sys_save[sys_sav_tbl[idx]] = 0;
									}
								}
								else
								{
									if (app.sys_save[sys_sav_tbl[idx]] == 100)
										app.sys_save[sys_sav_tbl[idx]] = 0;
									else
									{
										app.sys_save[sys_sav_tbl[idx]] += (sbyte) app.genCnt;
										if (app.sys_save[sys_sav_tbl[idx]] > 100)
											app.sys_save[sys_sav_tbl[idx]] = 100;
									}
								}
								snd_vol_chg_idx(idx, app.sys_save[sys_sav_tbl[idx]]);
							}
							else if ((app.joyCnt & 128L) != 0 || _dec_flg == 2 || (app.joyTrg & _KEY_DIR_SC_UP) != 0)
							{
								if (app.selOptSta > 0)
								{
									snd_req_sub(app, KEY_DIR_7, 1);
									app.menu_pos_add_x = 0;
									app.menu_pos_spd_x = 1;
								}
								else
								{
									snd_req_sub(app, KEY_DIR_7, 1);
									menu_flick_set(app, max / 4, app.selOptSta, 4, 1);
								}
							}
							else if ((app.joyCnt & 64L) != 0 || _dec_flg == 3 || (app.joyTrg & _KEY_DIR_SC_DN) != 0)
							{
								if (app.selOptSta < max)
								{
									snd_req_sub(app, KEY_DIR_7, 1);
									app.menu_pos_add_x = 0;
									app.menu_pos_spd_x = - 1;
								}
								else
								{
									snd_req_sub(app, KEY_DIR_7, 1);
									menu_flick_set(app, 0, app.selOptSta, 4, 1);
								}
							}
							else
							{
								// Releasing left and right resets the speed-up, so the next press
								// starts with a step of 1.
								if (app.selOpt >= 0 && app.selOpt <= 1 && (app.joy & 192L) == 0)
									app.genCnt = 0;
								idx = 0;
								for (; idx < 2; idx++)
								{
									if (_end_flg == 0 && app.selOpt == 0 + idx)
									{
										if ((app.joy & sm_data[idx]) != 0)
										{
											// The drag position on a 504-pixel bar at x 359
											// becomes 0 to 100. Example: 252 gives 16514820 / 504
											// = 32767, then * 100 / 65535 = 49; 504 gives 100.
											b = get_analog_item_bar_cur_pos(app, 359, 504, 1, idx + 1);
											res = b * 65535 / 504 * 100 / 65535;
											b = app.sys_save[sys_sav_tbl[opt_dat_idx[0 + idx]]];
											app.sys_save[sys_sav_tbl[opt_dat_idx[0 + idx]]] = (sbyte) res;
											if (b != app.sys_save[sys_sav_tbl[opt_dat_idx[0 + idx]]])
											{
												snd_vol_chg_idx(idx, res);
												// The change flag is set so that releasing the bar
												// plays a preview sound once.
												app.opt_sound_chg_flg[idx] = 1;
											}
											_end_flg = 1;
										}
										else if (app.opt_sound_chg_flg[idx] != 0)
										{
											if (idx == 1)
												snd_req_sub(app, KEY_DIR_7, 1);
											else if (idx == 2)
												voice_req_trans("voi", 1);
											app.opt_sound_chg_flg[idx] = 0;
										}
									}
								}
								if (app.selOpt < 0 || app.selOpt > 1)
								{
									if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || _dec_flg != 0)
									{
										// Option 7 does nothing while in battle or from the title
										// screen.
										if (app.selOpt != 7 || (app.btl_jump == 0 && app.title_jump == 0))
											snd_req_sub(app, KEY_DIR_8, 1);
										if (app.selOpt == 9)
										{
											menu_setting_init(app);
										}
										else if (app.selOpt == 2 || app.selOpt == 99)
										{
											app.selSubMnu = 1;
											app.selAsk = 0;
										}
										else if (app.selOpt != 7 || (app.btl_jump == 0 && app.title_jump == 0))
										{
											idx2 = opt_dat_idx[app.selOpt];
											if (app.selOpt == 99 && app.sys_save[KEY_DIR_6] != 0)
											{
												app.sys_save[KEY_DIR_6] = 0;
												app.sys_save[sys_sav_tbl[idx2]] = 0;
												app.sys_save[1] = 1;
												shared_data._soundFlg = 1;
											}
											// Confirming a row moves its value forward and wraps
											// to 0 after opt_idx_cnt - 1. Option 11 writes the new
											// value early and vibrates, for 3 when on and 99 when
											// turned off.
											dx = app.sys_save[sys_sav_tbl[idx2]];
											if (dx < opt_idx_cnt[idx2] - 1)
											{
												dx++;
												if (app.selOpt == 11)
												{
													app.sys_save[sys_sav_tbl[idx2]] = (sbyte) dx;
													vib_time_set(app, 3);
												}
											}
											else
											{
												dx = 0;
												if (app.selOpt == 11)
												{
													app.sys_save[sys_sav_tbl[idx2]] = (sbyte) dx;
													vib_time_set(app, 99);
												}
											}
											if (app.selOpt == 8)
											{
												ply_next_pos_init(app);
												// Value 3 of option 8 scales the key image to 120%
												// and moves the key position so its far edge stays
												// within 470 and 610, then saves the new position.
												if (dx == 3)
												{
													idx = get_sys_image_size(2, 0) * 120 / 100;
													b = get_sys_image_size(2, 1) * 120 / 100;
													if (KEY_DIR_30 + shared_data.key_disp_ofs[0].ofsX + idx > 470)
														key_pos_chg(426 - idx, 9999);
													if (340 + shared_data.key_disp_ofs[0].ofsY + b > 610)
														key_pos_chg(9999, 270 - b);
													key_pos_save(app, shared_data.key_disp_ofs[0].ofsX, shared_data.key_disp_ofs[0].ofsY);
												}
												// Values above 1 are stored as dx - 2 in
												// sys_save[KEY_DIR_28]; 0 and 1 go to sys_save[62].
												if (dx > 1)
													app.sys_save[KEY_DIR_28] = (sbyte) (dx - 2);
												else
													app.sys_save[62] = (sbyte) dx;
											}
											else if (app.selOpt == 99)
												app.selSubMnu = 2;
											else if (app.selOpt == KEY_DIR_6 && dx >= opt_idx_cnt[idx2] - 1)
												dx = 1;
											app.sys_save[sys_sav_tbl[idx2]] = (sbyte) dx;
											data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
										}
									}
								}
							}
						}
						else if (app.selSubMnu == 1)
						{
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || _dec_flg != 0)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								app.selSubMnu = 0;
								
								// Answering 0 resets the volume and related values and applies
								// both volumes at once. For option 99 it also resets the listed
								// settings, clears sys_save 200 to 243 and resets the key
								// position, then saves.
								if (app.selAsk == 0)
								{
									app.sys_save[2] = KEY_DIR_26;
									app.sys_save[KEY_DIR_12] = 60;
									app.sys_save[KEY_DIR_13] = 0;
									idx = 0;
									for (; idx < 2; idx++)
									{
										snd_vol_chg_idx(idx, app.sys_save[sys_sav_tbl[opt_dat_idx[0 + idx]]]);
									}
									if (app.selOpt == 99)
									{
										app.sys_save[3] = 1;
										app.sys_save[KEY_DIR_4] = 0;
										app.sys_save[KEY_DIR_14] = 0;
										app.sys_save[KEY_DIR_16] = 0;
										app.sys_save[KEY_DIR_31] = 0;
										app.sys_save[KEY_DIR_8] = 1;
										app.sys_save[KEY_DIR_30] = 100;
										app.sys_save[KEY_DIR_MENU] = 1;
										app.sys_save[KEY_DIR_28] = 0;
										app.sys_save[KEY_DIR_15] = 1;
										app.sys_save[KEY_DIR_ANA_ALL2] = 0;
										app.sys_save[KEY_DIR_ANA_ALL4] = 0;
										app.sys_save[54] = 2;
										app.sys_save[55] = 1;
										app.sys_save[56] = 1;
										app.sys_save[61] = 1;
										app.sys_save[62] = 0;
										app.sys_save[63] = 0;
										app.sys_save[64] = 0;
										app.sys_save[65] = 1;
										app.sys_save[67] = 0;
										
										idx = 200;
										for (; idx < 244; idx++)
											app.sys_save[idx] = 0;
										key_pos_chg(0, 0);
									}
									data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
								}
							}
							else if ((app.joyCnt & 192L) != 0)
							{
								snd_req_sub(app, KEY_DIR_7, 1);
								// Left or right toggles the answer between 0 and 1.
								app.selAsk = (app.selAsk + 1) & 1;
							}
						}
						else
						{
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || _dec_flg != 0)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								app.selSubMnu = 0;
							}
						}
					}
					// When a page slide ends, the cursor moves to the first row of the new page
					// and the speed-up count resets.
					_r = menu_flick_ctrl(app, ref app.selOptSta, 4);
					if (_r != 0)
					{
						if (app.menu_flick_jump_idx >= 0)
						{
							app.selOpt = app.selOptSta = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = - 1;
						}
						else
							app.selOpt = app.selOptSta;
						app.genCnt = 0;
					}
				}
				else
				{
					// sysTim is moved back one tick while vibration runs, which cancels that
					// frame's advance, and curTim is taken from it modulo 3.
					app.sysTim--;
					app.curTim = app.sysTim % 3;
				}
			}
		}
		// The title-screen exit also applies vibration, text speed and the sys_save[KEY_DIR_11]
		// flag, saves settings and sends analytics. A soft key inside a submenu only returns to
		// the option list.
		if (app.title_jump != 0 && app.menu_act_time == 0)
		{
			if (app.title_menu_end_flg != 0)
			{
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.title_jump != 0)
				{
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
				vib_time_set(app, 99);
				txt_spd_chg(app);
				app.scr_flg[140] = app.sys_save[KEY_DIR_11];
				app.title_jump = 0;
				data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
				analytics_setting(app);
				analytics_option_change_chk_exec(app);
				app.title_menu_end_flg = 0;
			}
			else if (app.selSubMnu == 0 && (app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				app.title_menu_end_flg = 1;
				app.sftKeyChg = 0;
			}
			else if (app.selSubMnu != 0 && (app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				app.selSubMnu = 0;
			}
		}
	}
}
