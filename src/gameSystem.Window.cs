/*
 * Draws the field screen and its windows for one partial part of gameSystem, with every method
 * reading and writing the shared GameLib state passed in as app. Per frame, char_disp_sub draws
 * the characters that pass the liveness and view-area tests in chk_scr_area. cock_disp then layers
 * the screen fills, effects, frame, messages and history. chara_worp moves the player, or stores
 * the target while an effect wait is running. char_font_set loads image sets chosen by bit flags,
 * and window_draw is the frame and fill routine on which the name, message and choice windows are
 * built.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	private void char_disp_sub(GameLib app)
	{
		// Walks characters from the last index down to 0, so higher indices are drawn first.
		int i;
		for (i = app.eveChrCnt - 1; i >= 0; i -= 1)
		{
			// Only characters with image number 85 qualify, plus the player when
			// scr_flg[KEY_DIR_23] is 2; everyone else is skipped here whatever their position.
			if (app.gchr_image_num[i] == 85 || i == app.plyIdx && app.scr_flg[KEY_DIR_23] == 2)
			{
				// Offset 0 means only the fixed 60-pixel margin of chk_scr_area applies.
				if (gchr_chk_life(app, i) && chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0))
				{
					gchr_disp(app, i);
				}
			}
		}
	}
	private void chara_worp(GameLib app, short chipx, short chipy, sbyte muki)
	{
		// The flag is raised before the effect-wait check, so it is set even when the warp itself
		// is deferred.
		if (app.scr_hensu[261] == 0)
		{
			app.q_save_flg = true;
		}
		// While efe_wait_pha is 1 the target is only stored for later, and no move or position
		// reset happens in this call.
		if (app.efe_wait_pha == 1)
		{
			app.efe_wait_worp_x = chipx;
			app.efe_wait_worp_y = chipy;
			app.efe_wait_worp_muki = muki;
			return;
		}
		gctrl_chara_worp(app, app.plyIdx, chipx, chipy, muki);
		// The next-position state is rebuilt after the move, so it starts from the new tile and
		// not the old one.
		ply_next_pos_init(app);
		app.scr_flg[KEY_DIR_14] = KEY_DIR_2;
	}
	private void worp_pos_para_set(GameLib app)
	{
		// Packs the player's make position and facing as three parameters, in the order x, y,
		// direction.
		app.makParCnt = 3;
		app.makParDat[0] = app.gchr_make_x[app.plyIdx];
		app.makParDat[1] = app.gchr_make_y[app.plyIdx];
		app.makParDat[2] = app.gchr_make_muki[app.plyIdx];
	}
	private bool chk_scr_area(GameLib app, int num, int x, int y, int ofs)
	{
		int wd;
		int ht;
		int i;
		int px;
		int py;
		int w;
		int h;
		wd = app.gchr_atr_size_x[num];
		ht = app.gchr_atr_size_y[num];
		// A zero or negative width means no size is set, so a 60 by 60 box is assumed for both
		// axes.
		if (wd <= 0)
		{
			wd = ht = 60;
		}
		// The bound is inclusive, so views 0 through scr_hensu[290] are all tested, and the first
		// view that overlaps returns true.
		for (i = 0; i <= app.scr_hensu[290]; i += 1)
		{
			px = app.v2_scr_x[i];
			py = app.v2_scr_y[i];
			w = app.v2_scr_put_dot_size_x[i];
			h = app.v2_scr_put_dot_size_y[i];
			// When zoomed, the view box is widened by screen_width and 640 and shifted by half a
			// screen and 380, then clamped to the scroll limits so it never reaches past the map.
			if (layer_zoom[1] != 1f || zoom_normal_flg != 0)
			{
				px = app.v2_scr_x[i] - this.screen_width / 2;
				py = app.v2_scr_y[i] - 380;
				w = app.v2_scr_put_dot_size_x[i] + this.screen_width;
				h = app.v2_scr_put_dot_size_y[i] + 640;
				if (px < app.scr_min_x)
				{
					px = app.scr_min_x;
				}
				if (py < app.scr_min_y)
				{
					py = app.scr_min_y;
				}
				if (px + w > app.scr_max_x)
				{
					w = app.scr_max_x - px;
				}
				if (py + h > app.scr_max_y)
				{
					h = app.scr_max_y - py;
				}
			}
			// The overlap test keeps a 60-pixel margin plus ofs on every side. Example: a 60-wide
			// character at x=0 against a view at px=100 with ofs 0 passes, because 0+60 > 100-0-60
			// = 40.
			if (x + wd > px - ofs - 60 && x < px + ofs + w + 60 && y + ht > py - ofs - 60 && y < py + ofs + h + 60)
			{
				return true;
			}
		}
		// The main scroll box is also tested, but only while scr_flg[KEY_DIR_SC_DN] is set.
		if (app.scr_flg[KEY_DIR_SC_DN] != 0 && x + wd > app.scr_x - ofs - 60 && x < app.scr_x + ofs + app.scr_put_dot_size_x + 60 && y + ht > app.scr_y - ofs - 60 && y < app.scr_y + ofs + app.scr_put_dot_size_y + 60)
		{
			return true;
		}
		return false;
	}
	private void bonus_status_up(GameLib app, int up_no, int idx)
	{
		// Maps a bonus number 0 to 5 onto stat_add_set arguments. Any other value adds nothing.
		switch (up_no)
		{
		case 0:
			stat_add_set(app, idx, 2, 1, 1);
			break;
		case 1:
			stat_add_set(app, idx, 3, 1, 1);
			break;
		case 2:
			stat_add_set(app, idx, 5, 1, 1);
			break;
		case 3:
			stat_add_set(app, idx, 0, 2, 1);
			break;
		case 4:
			stat_add_set(app, idx, 4, 1, 1);
			break;
		case 5:
			stat_add_set(app, idx, 1, 2, 1);
			break;
		}
	}
	private void char_font_set(GameLib app, int flg)
	{
		int i;
		int num;
		// Each bit of flg selects an independent block; several bits can be combined, and the
		// blocks run in this order.
		if ((flg & 1) != 0)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_ANA_ALL3, sys00_ptn, 0, 6, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", KEY_DIR_30, sys01_ptn, 400, 5, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", KEY_DIR_31, sys02_ptn, 410, KEY_DIR_4, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", KEY_DIR_24, null, -1, 9, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);
		}
		if ((flg & 128) != 0)
		{
			// Rounds the screen size up to whole 60-pixel cells: a 960 by 640 screen gives
			// (960+59)/60 = 16 columns and (640+59)/60 = 11 rows.
			app.map_put_size_x = (short)((screen_width + 59) / 60);
			app.map_put_size_y = (short)((screen_height + 59) / 60);
			app.map_cel_size = 60;
			app.map_cel_line_x = (short)((screen_width + 59) / 60);
			// The floor check is reset before images are reloaded and the menu portraits are set.
			mov_yuka_chk_init(app);
			app_image_load();
			menu_bup_img_set(app);
		}
		if ((flg & KEY_DIR_2) != 0)
		{
			shared_data.cut_cen_idx = 0;
			// cut_cen_data_flg stays true only for the load call below and is cleared again
			// afterwards.
			app.cut_cen_data_flg = true;
			// Load mode 2 is chosen when the stored value is not -1 and is at least
			// sys_save[KEY_DIR_29]; otherwise mode 1 is used.
			if (app.scr_hensu[269 + app.ply_fbx_load_idx] != -1 && app.scr_hensu[269 + app.ply_fbx_load_idx] >= app.sys_save[KEY_DIR_29])
			{
				btl_chr_fbx_road_idx(app, 0, app.ply_fbx_load_idx, 2);
			}
			else
			{
				btl_chr_fbx_road_idx(app, 0, app.ply_fbx_load_idx, 1);
			}
			app.cut_cen_data_flg = false;
		}
		if ((flg & 2) != 0)
		{
			// Copies the first column of chr_ptn_idx_tbl into image_ptn from index 1 on, leaving
			// image_ptn[0] untouched. Index 1 is then overwritten.
			for (i = 1, num = chr_ptn_idx_tbl.Length; i < num; i += 1)
			{
				app.image_ptn[i] = chr_ptn_idx_tbl[i][0];
			}
			app.image_ptn[1] = KEY_DIR_ANA_ALL;
		}
		if ((flg & KEY_DIR_18) != 0)
		{
			image_ptn_set_name_png(app, "set1", 11, null, -1, KEY_DIR_7, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set1", KEY_DIR_MOVE, kumo01_ptn, 412, KEY_DIR_10, KEY_ALL_WORK_IDX);
			// With map_op_del_flg set, the shared system sets are loaded again and the menu
			// portraits are reset before images reload.
			if (app.map_op_del_flg)
			{
				image_ptn_set_name_png(app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set", KEY_DIR_30, sys01_ptn, 400, 5, KEY_ALL_WORK_IDX);
				menu_bup_img_reset(app);
				app_image_load();
			}
		}
		if ((flg & USER_KEY_BUTTON_MAX) != 0)
		{
			image_ptn_set_name_png(app, "set1", 11, null, -1, KEY_DIR_5, KEY_ALL_WORK_IDX);
			// Requires scr_hensu[299] to be at least 1, since it is used minus one as a table row.
			if (top_obj_make_area_tbl[app.scr_hensu[299] - 1][0] == 2)
			{
				image_ptn_set_name_png(app, "set1", KEY_DIR_MOVE, kumo02_ptn, 415, KEY_DIR_12, KEY_ALL_WORK_IDX);
			}
			else
			{
				image_ptn_set_name_png(app, "set1", KEY_DIR_MOVE, kumo00_ptn, 412, KEY_DIR_9, KEY_ALL_WORK_IDX);
			}
			if (app.map_op_del_flg)
			{
				image_ptn_set_name_png(app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set", KEY_DIR_30, sys01_ptn, 400, 5, KEY_ALL_WORK_IDX);
				menu_bup_img_reset(app);
				app_image_load();
			}
		}
	}
	private void window_draw(GameLib app, int x, int y, int wh, int ht, int mode, int col_num, int rgb_alpha)
	{
		int a = 100;
		int rgb1 = 0;
		int rgb2 = 0;
		int tbl_num = 0;
		int size;
		int size_x;
		int size_y;

		int ptn = 0;

		// The blink bit alternates a between one and two times KEY_DIR_ANA_ALL every two sysTim
		// ticks. Bit 16384 takes its value from icade_col_par_get instead.
		if ((mode & 1048576) != 0)
		{
			a = KEY_DIR_ANA_ALL + (app.sysTim / 2 & 1) * KEY_DIR_ANA_ALL;
		}
		else if ((mode & 16384) != 0)
		{
			a = icade_col_par_get();
		}
		// This bit overrides whatever the two bits above chose.
		if((mode & 32768) != 0)
		{
			a = KEY_DIR_16;
		}
		// The branches below are tried in order, so only the first matching mode bit draws. Bit 1
		// without 128 gives a gradient fill; 128 gives a pattern fill.
		if((mode & 129) != 0)
		{
			if((mode & 128) == 0)
			{
				rgb1 = win_col_tbl[col_num][tbl_num];
				rgb2 = win_col_tbl[col_num][tbl_num + 1];
				a = a * rgb_alpha / 100;
				// Scales each of the three colour channels by a/100. Example: a=100 and
				// rgb_alpha=50 make a=50, so a channel of 200 becomes 100.
				rgb1 = (rgb1 & 255) * a / 100 | (rgb1 >> 8 & 255) * a / 100 << 8 | (rgb1 >> KEY_DIR_2 & 255) * a / 100 << KEY_DIR_2;
				rgb2 = (rgb2 & 255) * a / 100 | (rgb2 >> 8 & 255) * a / 100 << 8 | (rgb2 >> KEY_DIR_2 & 255) * a / 100 << KEY_DIR_2;
				fillRectGradationRGB(x + 2, y + 2, wh - 4, ht - 4, rgb1, rgb2, 75, 75, 0);
			}
			else if(col_num != 11)
			{
				// Stretch factors are percentages, with 100 meaning unscaled. Example: wh=108
				// gives size_x=100*65535/10=655350, then size=(65535000+58982)/65535=1000, ten
				// times the 10-pixel piece.
				size_x = (wh - 8) * 65535 / 10;
				size_y = (ht - 8) * 65535 / 62;
				size = (size_x * 100 + 58982) / 65535;
				ptn = (size_y * 100 + 58982) / 65535;

				draw_ptn_sub2(app, win_col_ptn_tbl[col_num], x + 4, y + 4, size, ptn, 0, 100, a * rgb_alpha / 100, 0, 0, 0, 0, 0, 0);
			}
			// Edges are stretched between the corners at the KEY_DIR_8 step, and the four corners
			// are drawn last at 100 percent.
			size_x = (wh - 8) * 65535 / KEY_DIR_8;
			size_y = (ht - 8) * 65535 / KEY_DIR_8;
			size = (size_x * 100 + 58982) / 65535;
			ptn = (size_y * 100 + 58982) / 65535;
			draw_ptn_sub2(app, 228, x + 4, y, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 234, x + 4, y + ht - KEY_DIR_8, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 230, x, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 232, x + wh - KEY_DIR_8, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 227, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 239, x + wh - KEY_DIR_8, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 240, x + wh - KEY_DIR_8, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 241, x, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		else if((mode & 4) != 0)
		{
			rgb1 = win_col_tbl[col_num][tbl_num + 2];
			rgb2 = win_col_tbl[col_num][tbl_num + 3];
			fillRectGradationRGB(x, y, wh, ht, rgb1, rgb2, 75, 75, 0);
			size_x = wh * 65535 / 948;
			size = (size_x * 100 + 58982) / 65535;
			// Colour row 1 uses line pattern 256; every other row uses 257.
			if(col_num != 1)
			{
				ptn = 1;
			}
			draw_ptn_sub(app, 256 + ptn, x, y, size, 100, 0);
			draw_ptn_sub(app, 256 + ptn, x, y + ht - 4, size, 100, 0);
		}
		else if((mode & 8) != 0)
		{
			if(col_num != 11)
			{
				// Colour row 6 measures the fill piece from pattern 258 itself instead of the
				// fixed 10 by 62 size.
				if(col_num == 6)
				{
					size_x = (wh - 8) * 65535 / get_ptn_width(app, 258);
					size_y = (ht - 8) * 65535 / get_ptn_height(app, 258);
					size = (size_x * 100 + 58982) / 65535;
					ptn = (size_y * 100 + 58982) / 65535;
				}
				else
				{
					size_x = (wh - 8) * 65535 / 10;
					size_y = (ht - 8) * 65535 / 62;
					size = (size_x * 100 + 58982) / 65535;
					ptn = (size_y * 100 + 58982) / 65535;
				}
				draw_ptn_sub2(app, win_col_ptn_tbl[col_num], x + 4, y + 4, size, ptn, 0, 100, a * rgb_alpha / 100, 0, 0, 0, 0, 0, 0);
			}
			size_x = (wh - 8) * 65535 / KEY_DIR_8;
			size_y = (ht - 8) * 65535 / KEY_DIR_8;
			size = (size_x * 100 + 58982) / 65535;
			ptn = (size_y * 100 + 58982) / 65535;
			draw_ptn_sub2(app, 228, x + 4, y, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 234, x + 4, y + ht - KEY_DIR_8, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 230, x, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 232, x + wh - KEY_DIR_8, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 227, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 229, x + wh - KEY_DIR_8, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 235, x + wh - KEY_DIR_8, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 233, x, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		else if((mode & KEY_DIR_2) != 0)
		{
			if(col_num != 11)
			{
				size_x = (wh - 8) * 65535 / 10;
				size_y = (ht - 8) * 65535 / 62;
				size = (size_x * 100 + 58982) / 65535;
				ptn = (size_y * 100 + 58982) / 65535;
				draw_ptn_sub2(app, win_col_ptn_tbl[col_num], x + 4, y + 4, size, ptn, 0, 100, a * rgb_alpha / 100, 0, 0, 0, 0, 0, 0);
			}
			size_x = (wh - 8) * 65535 / KEY_DIR_8;
			size_y = (ht - 8) * 65535 / KEY_DIR_8;
			size = (size_x * 100 + 58982) / 65535;
			ptn = (size_y * 100 + 58982) / 65535;
			draw_ptn_sub2(app, 228, x + 4, y, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 234, x + 4, y + ht - KEY_DIR_8, size, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 230, x, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 232, x + wh - KEY_DIR_8, y + 4, 100, ptn, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 236, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 229, x + wh - KEY_DIR_8, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 235, x + wh - KEY_DIR_8, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 233, x, y + ht - KEY_DIR_8, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		else if((mode & 544) != 0)
		{
			// Bit SYS_KEY_BUTTON_OFF keeps the frame but skips the background fill.
			if((mode & SYS_KEY_BUTTON_OFF) == 0)
			{
				fillRectGradationRGB(x, y, wh, ht, 3539071, 0, 80, 80, 0);
			}
			size_x = (wh - 8) * 65535 / KEY_DIR_8;
			size_y = (ht - 8) * 65535 / KEY_DIR_8;
			size = (size_x * 100 + 58982) / 65535;
			ptn = (size_y * 100 + 58982) / 65535;
			draw_ptn_sub2(app, 228, x + 4, y, size, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 234, x + 4, y + ht - KEY_DIR_8, size, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 230, x, y + 4, 100, ptn, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 232, x + wh - KEY_DIR_8, y + 4, 100, ptn, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 236, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 229, x + wh - KEY_DIR_8, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 235, x + wh - KEY_DIR_8, y + ht - KEY_DIR_8, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 233, x, y + ht - KEY_DIR_8, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
		else if((mode & SYS_KEY_BUTTON_ON) != 0)
		{
			// This frame has 35-pixel corners, and edges start 31 pixels in.
			size_x = (wh - 62) * 65535 / 4;
			size_y = (ht - 62) * 65535 / 4;
			size = (size_x * 100 + 58982) / 65535;
			ptn = (size_y * 100 + 58982) / 65535;
			// A window 62 pixels or less in width or height gives a non-positive stretch, so that
			// pair of edges is skipped and only corners are drawn.
			if(size > 0)
			{
				draw_ptn_sub2(app, 339, x + 31, y, size, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 341, x + 31, y + ht - 35, size, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			}
			if(ptn > 0)
			{
				draw_ptn_sub2(app, 340, x, y + 31, 100, ptn, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 342, x + wh - 35, y + 31, 100, ptn, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			}
			draw_ptn_sub2(app, 335, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 336, x + wh - 35, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 338, x + wh - 35, y + ht - 35, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 337, x, y + ht - 35, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
		else if((mode & USER_KEY_BUTTON_MAX) != 0)
		{
			// With the blink or 16384 bit, the fill colour is built from a; otherwise a fixed
			// colour is used.
			if((mode & 1064960) != 0)
			{
				fillRectRGB(x, y, wh, ht, 255 * a / 100 & 255 | (124 * a / 100 & 255) << 8 | (93 * a / 100 & 255) << KEY_DIR_2 | 2130706432, 0, 1);
			}
			else
			{
				fillRectRGB(x, y, wh, ht, 2130706432, 0, 1);
			}
		}
	}
	private void name_window_draw(GameLib app, int x, int y, int wh, int ht)
	{
		// Draws at x and y with a fixed width of 366, mode 1 (the gradient branch), colour row 1
		// and full alpha.
		window_draw(app, x, y, 366, KEY_DIR_ANA_ALL3, 1, 1, 100);
	}
	private void msg_window_draw(GameLib app, int x, int y, int mode)
	{
		int size;
		int ptn;
		fillRectGradationRGB(x, y, screen_width, 160, 3693126, 1979178, 70, 70, 0);
		// Scales the 948-wide line pattern to the screen. Example: screen_width 960 gives
		// ptn=66364 and size=(6636400+58982)/65535=102 percent.
		ptn = screen_width * 65535 / 948;
		size = (ptn * 100 + 58982) / 65535;
		draw_ptn_sub(app, SYS_KEY_BUTTON_ON, x, y, size, 100, 0);
		// The bottom line sits 4 pixels above the 160-pixel box's lower edge.
		draw_ptn_sub(app, SYS_KEY_BUTTON_ON, x, y + 160 - 4, size, 100, 0);
	}
	private void msg_window_draw2(GameLib app, int x, int y, int mode, int heigth)
	{
		int size;
		int ptn;
		fillRectGradationRGB(x, y, screen_width, heigth, 3693126, 1979178, 70, 70, 0);
		ptn = screen_width * 65535 / 948;
		size = (ptn * 100 + 58982) / 65535;
		draw_ptn_sub(app, SYS_KEY_BUTTON_ON, x, y, size, 100, 0);
		draw_ptn_sub(app, SYS_KEY_BUTTON_ON, x, y + heigth - 4, size, 100, 0);
	}
	private void sel_window_draw(GameLib app, int x, int y, String[] str_tbl,
		String[] btn_str_tbl, int sel_max, int sel, int key_start, int key_add)
	{
		// Plain text buttons: no disabled table, highlight only when the save setting allows, and
		// no icon mode.
		sel_window_draw_sub(app, x, y, str_tbl, btn_str_tbl, null, sel_max, sel, key_start, key_add, 0, 0);
	}
	private void sel_window_draw_sub(GameLib app, int x, int y, String[] str_tbl,
		String[] btn_str_tbl, int[] btn_enable_tbl, int sel_max, int sel,
		int key_start, int key_add, int cur_use, int ico_mode)
	{
		int i;
		int a;
		int wmode;
		int sc_rgb;
		int si;
		String[] tmp_btn_str_tbl = new String[5];
		// si picks the row of sel_btn_pos_tbl: column 0 is the first button's offset, column 1 its
		// width and column 2 the step between buttons.
		si = sel_max - 1;
		// "%P" or "%P2" in the first label turns every button into a player icon. The count comes
		// from player_num_get, or from sel_max in icon mode, and must not exceed the 5 slots of
		// the temporary table.
		if(btn_str_tbl[0] == "%P" || btn_str_tbl[0] == "%P2")
		{
			if(ico_mode == 0)
			{
				a = player_num_get(app);
			}
			else
			{
				a = sel_max;
			}
			for(i = 0; i < a; i += 1)
			{
				// With "%P2", players whose scr_hensu[269+i] is 0 are marked "%P0" and drawn
				// dimmed.
				if(btn_str_tbl[0] == "%P2" && app.scr_hensu[269 + i] == 0)
				{
					tmp_btn_str_tbl[i] = "%P0";
				}
				else
				{
					tmp_btn_str_tbl[i] = "%P";
				}
			}
			btn_str_tbl = tmp_btn_str_tbl;
			// Icon layouts use the rows 5 past the text layouts.
			si += 5;
		}

		window_draw(app, x, y, 944, 230, 8, 5, 100);
		__setColor(app, 16777215);
		setShadowColor(app, 0);
		for(i = 0; i < str_tbl.Length; i += 1)
		{
			// Title lines are drawn at x 480, each one KEY_DIR_18 below the previous.
			drawString_sub(app, str_tbl[i], 480, y + KEY_DIR_8 + i * KEY_DIR_18, 9);
		}

		for(i = 0; i < sel_max; i += 1)
		{
			__setColor(app, 16777215);
			sc_rgb = 0;
			wmode = 16;
			a = 100;
			if(i == sel)
			{
				// The selected button is highlighted only when sys_save[KEY_DIR_17] is set or the
				// caller passes cur_use.
				if(app.sys_save[KEY_DIR_17] != 0 || cur_use != 0)
				{
					sc_rgb = 4;
					wmode |= 16384;
					__setColor(app, 16776960);
				}
			}
			if(btn_enable_tbl != null && btn_enable_tbl[i] != 0)
			{
				a = KEY_DIR_ANA_ALL;
				__setColor(app, 9737364);
			}
			if(btn_str_tbl[i].IndexOf("%P") >= 0)
			{
				if(btn_str_tbl[i] == "%P0")
				{
					a = KEY_DIR_ANA_ALL;
					__setColor(app, 9737364);
				}
				// For icons, a is recoded as a state index: 0 normal, 1 dimmed, 2 highlighted, 3
				// highlighted and dimmed. sc_rgb carries the alpha or highlight colour instead.
				if((wmode & 16384) != 0)
				{
					sc_rgb = icade_col_par_get();
					if(a == 100)
					{
						a = 2;
					}
					else
					{
						a = 3;
					}
				}
				else
				{
					sc_rgb = a;
					if(a == 100)
					{
						a = 0;
					}
					else
					{
						a = 1;
					}
				}
				if(ico_mode == 0)
				{
					draw_ptn_sub2(app, 226, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 124, 100, 100, 0, 100, sc_rgb, 0, 0, 0, 0, 0, 0);
					menu_bup_draw_sub(app, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 124, app.scr_hensu[269 + i], 7, 0, a, 0, -1);
				}
				else
				{
					draw_ptn_sub2(app, 152 + i, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2] + 5, y + 124, 133, 133, 0, 100, sc_rgb, 0, 0, 0, 0, 0, 0);
				}
				// wmode 1 marks an icon so its touch area below is 90 tall instead of 70.
				wmode = 1;
			}
			else
			{
				window_draw(app, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 123, sel_btn_pos_tbl[si, 1], 70, wmode, sc_rgb, a);
				drawString_sub(app, btn_str_tbl[i], x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2] + sel_btn_pos_tbl[si, 1] / 2, y + 123 + KEY_DIR_10, 9);
				wmode = 0;
			}
			// key_start -1 draws buttons without touch areas, and disabled buttons never get one.
			// key_add 0 numbers keys upward from key_start; any other value numbers them downward.
			if(key_start != -1)
			{
				if(btn_enable_tbl == null || btn_enable_tbl[i] == 0)
				{
					if(wmode == 0)
					{
						if(key_add == 0)
						{
							sys_key_req(key_start + i, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 123, sel_btn_pos_tbl[si, 1], 70, 1, 2);
						}
						else
						{
							sys_key_req(key_start - i, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 123, sel_btn_pos_tbl[si, 1], 70, 1, 2);
						}
					}
					else
					{
						if(key_add == 0)
						{
							sys_key_req(key_start + i, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 123, sel_btn_pos_tbl[si, 1], 90, 1, 2);
						}
						else
						{
							sys_key_req(key_start - i, x + sel_btn_pos_tbl[si, 0] + i * sel_btn_pos_tbl[si, 2], y + 123, sel_btn_pos_tbl[si, 1], 90, 1, 2);
						}
					}
				}
			}
		}
	}
	private void cock_disp(GameLib app)
	{
		int nTmp;
		int nRet;
		if(app.map_rewrite_flg != 0)
		{
			app.map_rewrite_flg = 0;
		}
		// Pending draw bits are handed to cock_wrt with the field cleared. Bits it does not return
		// stay pending: pending 0110 with a return of 0100 keeps 0010, ORed with any bits set
		// during the call.
		nTmp = app.cptDrw;
		app.cptDrw = 0;
		nRet = cock_wrt(app, nTmp);
		app.cptDrw |= nTmp & ~nRet;

		if(app.scr_flg[59] != 0)
		{
			__setColor(app, 0);
			// Values 1 and 5 fill black, and 3 and 6 fill white. Values 5 and 6 cover only 480
			// plus screen_ofy in height; the others cover 640.
			if(app.scr_flg[59] == 1 || app.scr_flg[59] == 5)
			{
				if(app.scr_flg[59] == 5)
				{
					_fillRect(0, 0, 960, 480 + this.screen_ofy);
				}
				else
				{
					_fillRect(0, 0, 960, 640);
				}
			}
			else if(app.scr_flg[59] == 3 || app.scr_flg[59] == 6)
			{
				__setColor(app, 16777215);
				if(app.scr_flg[59] == 6)
				{
					_fillRect(0, 0, 960, 480 + this.screen_ofy);
				}
				else
				{
					_fillRect(0, 0, 960, 640);
				}
			}
		}

		if(app.btl_pha == KEY_DIR_3)
		{
			str_canvas_flush();
		}

		// Effects are drawn only when efe_draw_flg is nonzero and its 128 bit is clear.
		if(app.efe_draw_flg != 0 && (app.efe_draw_flg & 128) == 0)
		{
			efe_draw(app);
		}

		if(app.gamPha != gameSystem.KEY_DIR_20)
		{
			// The frame is skipped in phase KEY_DIR_20 and while the history is shown.
			if(app.rireki_disp_flg == 0)
			{
				cock_waku_draw(app, 0);
			}
		}

		map_name_ctrl(app);
		if(app.top_msg_tbl_cnt > 0)
		{
			top_msg_draw(app);
		}
		if(app.rireki_disp_flg != 0)
		{
			rireki_draw(app);
		}
		if(twitter_req_stat != 0)
		{
			twitter_draw(app);
		}
	}
}
