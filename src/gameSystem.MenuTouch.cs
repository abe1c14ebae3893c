/*
 * Converts a tap on the map into a walking target for the player and turns that target into
 * direction-key bits each frame. The routed path (ply_next_pos_set, ply_next_pos_key_get,
 * touch_pos_chg_key) is used unless app.sys_save[28] is 1, in which case every entry point
 * forwards to the simpler "2" variants that head straight for the tapped cell. Both paths share
 * the app.ply_next_* fields, the touch arrays and GSYS route state, so clearing one set of fields
 * without the other leaves them out of step. Around this sit helpers for menu windows and buttons,
 * analog scroll bars, key-position saving, skill stat bonuses and name-entry setup.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {

    private int get_ptn_height(GameLib app, int ptn)
    {
		// all_ptn holds four ints per pattern and the fourth is the height; 0 is returned when the
		// pattern's image slot is -1, so an unloaded image has no height.
		int _set;
		_set = ptn * 4;
		int vram;
		vram = app.all_idx[ptn];
		if (shared_data.all_img[vram] == -1) {
			return (0);
        }
		return(app.all_ptn[_set + 3] * 1);
	}

    private void draw_win_cur_area(GameLib app, int x, int y, int wh, int ht, int mode, long key_req)
    {
		window_draw3(app, x,y, wh, ht, mode);
		if (key_req != 0)
        {
			// The flag is cleared only for this registration and then set to 1, not restored, so
			// it is always 1 after the call whatever it was before.
			app.sys_key_req_hosei_flg = 0;
			sys_key_req((int)key_req, x, y, wh, ht, 1, 2);
			app.sys_key_req_hosei_flg = 1;
        }
	}

    private void draw_win_cur_area(GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, long key_req)
    {
		window_draw(app, x,y, wh, ht, mode, col, rgb_alpha);
		if (key_req != 0)
        {
			app.sys_key_req_hosei_flg = 0;
			sys_key_req((int)key_req, x, y, wh, ht, 1, 2);
			app.sys_key_req_hosei_flg = 1;
        }
	}

    private void draw_win_cur_area(GameLib app, int x, int y, int wh, int ht, int key_ofsx, int key_ofsy, int mode, int col, int rgb_alpha, long key_req)
    {
		window_draw(app, x,y, wh, ht, mode, col, rgb_alpha);
		if (key_req != 0)
        {
			app.sys_key_req_hosei_flg = 0;
			// Only the touch area is shifted by key_ofsx/key_ofsy; the window itself is drawn at
			// x, y.
			sys_key_req((int)key_req, x+key_ofsx, y+key_ofsy, wh, ht, 1, 2);
			app.sys_key_req_hosei_flg = 1;
        }
	}

    private int sys_stat_ico_draw_sub(GameLib app, int x, int y, int stat, int mode, int scale)
    {
		// Counts how many of the two button flags are set in stat, so the result is 0, 1 or 2.
		int va;
		va = 0;
		if ((stat & SYS_KEY_BUTTON_OFF) != 0) {
			va++;
        }
		if ((stat & SYS_KEY_BUTTON_MOVE_END) != 0) {
			va++;
        }
		int ptn_x;
		ptn_x = x;
		int ptn_y;
		ptn_y = y;
		return(va);
	}

    private int get_sc_key_idx(long key)
    {
		int ix;
		int ret;
		ret = -1;
		// Returns the first table index whose bits overlap key, or -1 when none do; with several
		// keys pressed the lowest index wins.
		for (ix=0; ix<sc_key_tbl.Length; ix++)
        {
			if ((key & sc_key_tbl[ix]) != 0) {
				ret = ix;
				break;
			}
		}
		return (ret);
	}

    private long tap_key_get(int keySta, int keyCnt)
    {
		// Table positions start 14 below keySta, so keySta 16 with keyCnt 3 ORs together entries
		// 2, 3 and 4.
		keySta = keySta - 14;
		long returnKey = 0;
		for (int ix = keySta; ix < keySta + keyCnt; ix++)
		{
			returnKey |= sc_key_tbl [ix];
		}
		return returnKey;
	}
	
    private int get_tap_key_idx(long trg, int keySta, int keyCnt)
    {
		// The result counts from the start of the range: with keySta 16, a press matching entry 3
		// gives 3 - 2 = 1. When nothing in the range is pressed, get_sc_key_idx gives -1 and the
		// result is -1 - (keySta - 14).
		int ret = get_sc_key_idx(trg & tap_key_get(keySta, keyCnt)) - (keySta - 14);
		return ret;
	}

    private int get_mon_image_size(int idx, int size_flg)
    {
		int ret;
		ret = 0;
		// The table stores two values per image; size_flg 1 picks the second and any other value
		// picks the first.
		if (size_flg == 1) {
			ret = 1;
        }
		return (monster_image_size[idx*2+ret]);
	}

    private int get_sys_image_size(int idx, int size_flg)
    {
		int ret;
		ret = 0;
		if (size_flg == 1) {
			ret = 1;
        }
		return (image_file_size[idx*2+ret]);
	}

    private void menu_bup_img_set(GameLib app)
    {
		// Each call registers a pattern from the "set1" image with its own key code and layout
		// values.
		image_ptn_set_name_png(app, "set1", KEY_DIR_21, st_bup00_ptn, 417, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_22, st_bup01_ptn, 432, KEY_DIR_SC_DN, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_MENU, st_bup02_ptn, 447, 14, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_ASTER, st_bup03_ptn, 469, KEY_DIR_1, KEY_ALL_WORK_IDX);
	}

    private void menu_bup_sub_img_del(GameLib app)
    {
	}

    private void menu_bup_img_reset(GameLib app)
    {
		for (int ix = 4; ix < 6; ix++)
        {
			int stat = app.scr_hensu[269+ix];
			switch (stat)
            {
			case 0: break;
			case 1: break;
			case 2: break;
			case 3: break;
			}
		}
	}

    private void menu_bup_img_delete(GameLib app)
    {
	}

    private void draw_menu_icon_button(GameLib app, int ptn, int x, int y, int scale, int key_req, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh)
    {
		int wh;
		int hsi;
		// Above 100, the icon is drawn once at 100 and again on top in mode 4096 at 70/70, so the
		// brighter look comes from the overlay.
		if (rgb_alpha <= 100)
        {
			draw_ptn_sub2(app, ptn, x,y, scale,scale, 0, alpha, rgb_alpha, 0,0,0,0,0,0);
        }
        else
        {
			draw_ptn_sub2(app, ptn, x,y, scale,scale, 0, alpha, 100, 0,0,0,0,0,0);
			draw_ptn_sub2(app, ptn, x,y, scale,scale, 4096, 70, 70, 0,0,0,0,0,0);
		}
		if (key_req != 0)
        {
			// The touch area follows the scaled pattern: width 80 at scale 150 gives 120, then
			// ofw/ofh widen it and ofx/ofy move it.
			wh = get_ptn_width(app, ptn)*scale/100;
			hsi = get_ptn_height(app, ptn)*scale/100;
			sys_key_req(key_req, x+ofx, y+ofy, wh+ofw, hsi+ofh, 1, 2);
        }
    }

    private int get_analog_item_bar_cur_pos(GameLib app, int start, int dist, int mode, int ana_key_idx)
    {
		int ret;
		// Mode 0 reads the vertical gauge; any other mode reads the horizontal one. The screen
		// offset is removed so the position is relative to start.
		if (mode == 0) {
			ret = shared_data.analog_gage_y_w[ana_key_idx] - start - screen_ofy;
        }
        else
        {
			ret = shared_data.analog_gage_x_w[ana_key_idx] - start - screen_ofx;
        }
		// Clamped to 0..dist: with start 100, dist 200 and a gauge y of 350 after the offset, 250
		// becomes 200.
		if (ret < 0)
        {
			ret = 0;
        }
		else
        {
            if (ret > dist)
            {
                ret = dist;
            }
        }
		return (ret);
	}

    private void draw_item_bar_analog(GameLib app, int x, int y, int all_ht, int base_ht, int disp_ht, int now_pos)
    {
		int gx;
		// gx is the knob's travel, the bar height less 63.
		gx = all_ht - 63;

		__setColor(app, 0xe8daab);
		_fillRect(x    , y    , 14, all_ht);
		__setColor(app, 0x000000);
		_fillRect(x + 2, y + 2, 10, all_ht - 4);

		if (base_ht > disp_ht)
        {
			// gy is a 16.16 fixed-point fraction of the scroll range times the travel. With all_ht
			// 263 (gx 200), base_ht 1000, disp_ht 200 and now_pos 400, gy = 32767 * 200, and gy /
			// 65535 puts the knob 99 pixels down.
			int gy = now_pos * 65535 / (base_ht - disp_ht);
			gy *= gx;
			__setColor(app, 0xff0000);
			// The height works out to gy / 65535 - 4 + KEY_DIR_16, so the red fill reaches the
			// knob.
			_fillRect(x + 4, y + 4, 6, y + gy / 65535 - (y + 4) + KEY_DIR_16);
			draw_ptn_sub(app, 408, x - KEY_DIR_10, y + gy / 65535, 89, 90, 0);
			// The drag area is only registered when the content is taller than the view.
			sys_key_req(KEY_DIR_ANA_ALL3, x - KEY_DIR_3, y - KEY_DIR_31, 63, all_ht + 90, 1, 2);
		}
		else
		{
			__setColor(app, 0xff0000);
			// When everything fits, the whole inner bar is filled and no drag key is registered.
			_fillRect(x + 4, y + 4, 6, all_ht - 8);
		}
	}

    private void analog_item_start_idx_move(GameLib app, int ana_key_idx, int start, int dist, int next_dist, int mode, int list_max, int disp_max, int retu, ref int idx_start)
    {
		int now_pos = get_analog_item_bar_cur_pos(app, start, dist, mode, ana_key_idx);

		// dist, retu and next_dist are all divisors here, so each must be non-zero. now_pos
		// becomes a 0..65535 fraction of the bar.
		now_pos = now_pos * 65535 / dist;

		// hosei / retu is the number of row steps the scroll can cover.
		int hosei = list_max - (disp_max - retu);
		if (hosei < 0)
		{
			hosei = 0;
		}
		// With list_max 20, disp_max 8, retu 2 and next_dist 30, hosei is 14, giving 7 steps over
		// 210 pixels; a half-way bar (32767) maps to 104.
		now_pos = ((hosei / retu) * next_dist) * now_pos / 65535;

		// Rounds down to a whole row, so 104 / 30 = 3 rows gives idx_start 6.
		idx_start = (now_pos / next_dist) * retu;
		if (idx_start + disp_max > list_max) {
			// At the end of the bar 7 rows give 14, and 14 + 8 passes 20; the start becomes 20
			// rounded up to whole rows (20) minus 8, which is 12, so the last page stays full.
			idx_start = ((list_max + (retu - 1)) / retu) * retu - disp_max;
			if (idx_start < 0)
			{
				idx_start = 0;
			}
		}
	}

    private int skill_zoku_get(int skill_no)
    {
		int ix;
		int ret = 0;
		for (ix = 0; ix < 3; ix++)
        {
			// Groups are tested in order and the last one that holds skill_no wins; a skill in no
			// group returns 0.
			if (skl_start_tbl[ix] <= skill_no && skl_start_tbl[ix] + skl_max_tbl[ix] > skill_no) {
				ret = ix;
            }
		}
		return ret;
	}

    private void key_pos_chg(int ofx, int ofy)
    {
		// 9999 leaves that axis unchanged, so one axis can be moved alone.
		if (ofx != 9999) {
			shared_data.key_disp_ofs[0].ofsX = (short)ofx;
		}
		if (ofy != 9999) {
			shared_data.key_disp_ofs[0].ofsY = (short)ofy;
		}
	}

    private void key_pos_save(GameLib app, int x, int y)
    {
		// Each coordinate is stored as two bytes, low first, and only 16 bits are kept: x = 300 is
		// stored as 44 and 1.
		app.sys_save[200] = (sbyte)(x & 0xff);
		app.sys_save[201] = (sbyte)((x >> 8) & 0xff);
		app.sys_save[202] = (sbyte)(y & 0xff);
		app.sys_save[203] = (sbyte)((y >> 8) & 0xff);
		data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
	}

    private short view_in_hosei_get(GameLib app, short pos, sbyte muki)
    {
		short s;
		short hosei = 0;
		// muki 0 and 2 test the left and right edges, 3 and 1 the top and bottom; any other value
		// returns 0. Past the edge, the result is half of the view size beyond 240, so a width of
		// 480 gives 120.
		switch (muki)
        {
		case 0:
			s = (short)(app.scr_x - 60);
			if (pos <= s) {
				hosei = (short)((app.scr_put_dot_size_x - 240) / 2);
			}
			break;
		case 2:
			s = (short)(app.scr_x + app.scr_put_dot_size_x);
			if (pos >= s) {
				hosei = (short)((app.scr_put_dot_size_x - 240) / 2);
			}
			break;
		case 3:
			s = (short)(app.scr_y - 60);
			if (pos <= s) {
				hosei = (short)((app.scr_put_dot_size_y - 240) / 2);
			}
			break;
		case 1:
			s = (short)(app.scr_y + app.scr_put_dot_size_y);
			if (pos >= s) {
				hosei = (short)((app.scr_put_dot_size_y - 240) / 2);
			}
			break;
		}
		return (hosei);
	}

    private void menu_stat_img_set(GameLib app, int chr)
    {
		image_delete(app, 4);
		// chr is ORed with 0xa0, so the stored flag is non-zero even for chr 0.
		menu_stat_img_set_flg = (sbyte)(chr | 0xa0);
	}

    private void get_skill_per_up(GameLib app, int chr, int[] base_per)
    {
		int i;
		int j;
		int k;
		// up_kind has six kinds but up_item and base_per run to eight, so the last two entries
		// always get 0.
		int[] up_kind = {KEY_DIR_SC_DN, 14, KEY_DIR_1, KEY_DIR_2, KEY_DIR_3, KEY_DIR_4};

		int[] up_item = new int[8];

		for (i = 0; i < 8; i++) {
			up_item[i] = 0;
		}
		// For skills 61 to 96 the character has learned (bits in scr_hensu starting at 602 + chr *
		// KEY_DIR_1) whose kind lies in the range, the bonus for that kind is raised to the
		// skill's value in column 7. Bonuses of one kind are not summed: skills worth 5 and 10
		// give 10.
		for (j = 61; j < 97; j++)
        {
			if (sint_bit_get(app, app.scr_hensu, 602+(chr*KEY_DIR_1), KEY_DIR_1, j+1) != 0
				&& skill_data_tbl[j][2] >= KEY_DIR_SC_DN && skill_data_tbl[j][2] <= KEY_DIR_4) {

				for (k = 0; k < 6; k++)
				{
					if (up_kind[k] == skill_data_tbl[j][2] && up_item[k] < skill_data_tbl[j][7])
					{
						up_item[k] = skill_data_tbl[j][7];
						break;
					}
				}
			}
        }
		for (i = 0; i < 8; i++) {
			base_per[i] += up_item[i];
		}
    }

    private int get_party_idx(GameLib app, int chr)
    {
		int ix;
		int chr_num;
		chr_num = -1;
		// Party slots are scr_hensu[269..274]; the first slot holding chr is returned, or -1.
		for (ix=0; ix<6; ix++) {
			if (app.scr_hensu[269+ix] == chr) {
				chr_num = ix;
				break;
            }
		}
		return (chr_num);
	}

    private void ply_next_pos_set(GameLib app, int x, int y, int talk_id)
    {
		if (app.sys_save[28] == 1)
		{
			ply_next_pos_set2(app, x, y, talk_id);
			return;
		}
		// -3 clears the whole target state and the route, but leaves ply_next_talk_id as it was.
		if (talk_id == -3)
        {
			app.ply_next_pos_x		= -1;
			app.ply_next_pos_y		= -1;
			app.ply_next_pos_start_x	= -1;
			app.ply_next_pos_start_y	= -1;
			app.ply_next_pos_old_x	= -1;
			app.ply_next_pos_old_y	= -1;
			app.ply_next_key_dir	= -1;
			app.ply_next_pos_disp_x	= -1;
			app.ply_next_pos_disp_y	= -1;
			app.ply_next_hosei_x	= -1;
			app.ply_next_hosei_y	= -1;
			last_touch_pos_x[0]		= last_touch_pos_y[0]	= -1;
			GSYS.route_ctrl_init(0);
			return;
		}
		
		// A new target starts with a grid point: the position plus KEY_DIR_1, rounded down to a
		// KEY_DIR_16 multiple. ply_next_pos_key_get walks there first.
		if (app.ply_next_pos_x == -1)
        {
			app.ply_next_hosei_x	= (short)((app.gchr_x[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16*KEY_DIR_16);
			app.ply_next_hosei_y	= (short)((app.gchr_y[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16*KEY_DIR_16);

			app.ply_next_pos_start_x	= (short)(x-((app.gchr_x[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16*KEY_DIR_16));
			app.ply_next_pos_start_y	= (short)(y-((app.gchr_y[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16*KEY_DIR_16));

			int tempx;
			int tempy;
			tempx = app.ply_next_pos_start_x;
			tempy = app.ply_next_pos_start_y;
			if (tempx < 0) {
				tempx *= -1;
			}
			if (tempy < 0) {
				tempy *= -1;
			}

			// The axis with the larger gap from that grid point is preferred; a tie prefers
			// vertical (1).
			if (tempx > tempy)
            {
				app.ply_next_key_dir = 0;
            }
			else
            {
				app.ply_next_key_dir = 1;
			}
			app.ply_next_key_dir_cnt = 0;

		}
		// Tapping the same target again asks the route for its next step, and talk_id becomes -2
		// so only the walking target moves while the shown target and talk id stay.
		if (app.ply_next_pos_x == (short)x && app.ply_next_pos_y == (short)y)
        {
			if (app.ply_next_pos_disp_x != -1) {
				Pnt.Point2D newP;
				newP = new Pnt.Point2D(0, 0);
				newP = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
				if (newP.x != -1)
                {
					x = (int)newP.x;
					y = (int)newP.y;
				}
			}
			talk_id = -2;
		}

		app.ply_next_pos_x = (short)x;
		app.ply_next_pos_y = (short)y;

		// -2 from callers likewise updates only the walking target.
		if (talk_id != -2) {
			app.ply_next_pos_disp_x = (short)x;
			app.ply_next_pos_disp_y = (short)y;
			app.ply_next_talk_id = (short)talk_id;
		}
	}

    private void ply_next_pos_init(GameLib app)
    {
		// Resets every ply_next_* field and the route; touch arrays are left alone.
		if (app.sys_save[28] == 1)
		{
			ply_next_pos_init2(app);
			return;
		}
		app.ply_next_pos_x = -1;
		app.ply_next_pos_y = -1;
		app.ply_next_pos_start_x = -1;
		app.ply_next_pos_start_y = -1;
		app.ply_next_key_dir = -1;
		app.ply_next_pos_old_x = -1;
		app.ply_next_pos_old_y = -1;
		app.ply_next_pos_disp_x = -1;
		app.ply_next_pos_disp_y = -1;
		app.ply_next_talk_id = -1;
		app.ply_next_pos_key = 0;
		app.ply_next_hosei_x = -1;
		app.ply_next_hosei_y = -1;

		GSYS.route_ctrl_init(0);
	}

    private int ply_next_pos_key_get(GameLib app)
    {
		if (app.sys_save[28] == 1)
		{
			return ply_next_pos_key_get2(app);
		}

		int mjoyTemp;
		int key_move_x;
		int key_move_y;
		int temp_gap_x;
		int temp_gap_y;
		int spd;
		temp_gap_x = temp_gap_y = 0;
		key_move_x = key_move_y = 0;

		mjoyTemp = 0;
		spd = app.gchr_spd[app.plyIdx];

		// First phase: step onto the grid point from ply_next_pos_set, x first and then y. Once
		// both gaps are 0 the grid point is cleared. A gap smaller than spd sets no bit and falls
		// through to the target phase.
		if (app.ply_next_hosei_x != -1 && app.ply_next_hosei_y != -1)
		{
			int dx;
			int dy;
			dx = app.ply_next_hosei_x - app.gchr_x[app.plyIdx];
			dy = app.ply_next_hosei_y - app.gchr_y[app.plyIdx];


			temp_gap_x = dx;
			if (temp_gap_x < 0) {
				temp_gap_x *= -1;
			}
			temp_gap_y = dy;
			if (temp_gap_y < 0) {
				temp_gap_y *= -1;
			}

			if (temp_gap_x != 0)
            {
				if (dx <= -spd)
                {
					key_move_x = -1;
					mjoyTemp |= 128;
				}
				else if (dx >= spd)
                {
					key_move_x = 1;
					mjoyTemp |= 64;
				}
			}
			else if (temp_gap_y != 0)
            {
				if (dy <= -spd)
                {
					key_move_y = -1;
					mjoyTemp |= 1;
				}
				else if (dy >= spd)
                {
					key_move_y = 1;
					mjoyTemp |= 8;
				}
			}
			else
            {
				app.ply_next_hosei_x = -1;
				app.ply_next_hosei_y = -1;
			}
		}
		if (mjoyTemp != 0)
			return (mjoyTemp);

		key_move_x = key_move_y = 0;

		if (app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1)
        {
			spd = app.gchr_spd[app.plyIdx];
			int dx;
			int dy;

			dx = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			dy = app.ply_next_pos_y - app.gchr_y[app.plyIdx];

			// Stuck check: if the player is away from the target but has not moved since the last
			// call, the preferred axis flips. Five stuck calls in a row drop the target.
			if ((dx != 0 || dy != 0) && app.ply_next_pos_old_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_old_y == app.gchr_y[app.plyIdx])
			{
				app.ply_next_key_dir = (short)((app.ply_next_key_dir + 1) & 1);
				app.ply_next_key_dir_cnt++;
				if (app.ply_next_key_dir_cnt >= 5)
				{
					mjoyTemp = 0;
					ply_next_pos_init(app);
					return (mjoyTemp);
				}
			}
			else
			{
				app.ply_next_key_dir_cnt = 0;
			}
			app.ply_next_pos_old_x = app.gchr_x[app.plyIdx];
			app.ply_next_pos_old_y = app.gchr_y[app.plyIdx];

			temp_gap_x = dx;
			if (temp_gap_x < 0) {
				temp_gap_x *= -1;
			}
			temp_gap_y = dy;
			if (temp_gap_y < 0) {
				temp_gap_y *= -1;
			}

			int x_part;
			int y_part;
			x_part = 0;
			y_part = 0;
			// A bit is set for an axis only when its gap is at least spd: 128 for negative x, 64
			// for positive x, 1 for negative y, 8 for positive y.
			if (temp_gap_x != 0 && app.ply_next_pos_x >= 0)
            {
				if (dx <= -spd)
                {
					x_part = 128;
					key_move_x = -1;
				}
				else if (dx >= spd)	
                {
					key_move_x = 1;
					x_part = 64;
				}
			}
			if (temp_gap_y != 0 && app.ply_next_pos_y >= 0)
            {
				if (dy <= -spd)
                {
					key_move_y = -1;
					y_part = 1;
				}
				else if (dy >= spd)
                {
					key_move_y = 1;
					y_part = 8;
				}
			}

			// On grid-aligned positions each axis is checked with easy_map_chk, and an axis that
			// returns 0 is dropped.
			if (x_part != 0 
				&& app.gchr_x[app.plyIdx]%KEY_DIR_16==0 && app.gchr_y[app.plyIdx]%KEY_DIR_16==0
				)
            {
				if (GSYS.easy_map_chk(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], key_move_x, 0) == 0) {
					x_part = 0;
				}
			}
			if (y_part != 0 
				&& app.gchr_x[app.plyIdx]%KEY_DIR_16==0 && app.gchr_y[app.plyIdx]%KEY_DIR_16==0
				)
            {
				if (GSYS.easy_map_chk(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0, key_move_y) == 0) {
					y_part = 0;
				}
			}
			// With both axes dropped the target is cleared, and the call returns 0 below.
			if (x_part == 0 && y_part == 0)
            {
				ply_next_pos_init(app);
			}

			// Only one direction bit is returned. With dx -90, dy 30 and spd 6, both axes qualify;
			// key_dir 1 returns 8, and otherwise 128.
			if (app.ply_next_key_dir == 0 && x_part != 0) {
				return (x_part);
			}
			if (app.ply_next_key_dir == 1 && y_part != 0) {
				return (y_part);
			}
			if (x_part != 0) {
				return (x_part);
			}
			if (y_part != 0) {
				return (y_part);
			}
		}
		return (mjoyTemp);
	}

    private void touch_pos_chg_key(GameLib app, ref int mjoy, int spd)
    {
		int chr_num;
		int i;
		int Atr;
		chr_num = (-1);

		if (app.sys_save[28] == 1)
		{
			touch_pos_chg_key2(app, ref mjoy, spd);
			return;
		}

		Pnt.Point2D temp_p = new Pnt.Point2D(0, 0);
		// On grid-aligned positions the current KEY_DIR_16 cell is recorded as the route's old
		// cell.
		if (app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0)
        {
			GSYS.next_map_posi_set_old(app.gchr_x[app.plyIdx] / KEY_DIR_16, app.gchr_y[app.plyIdx] / KEY_DIR_16);
		}

		app.ply_next_pos_key = 0;

		// When a flick ends with no live touch, the last touch is reused, so releasing a flick
		// still acts as a tap.
		if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1)
        {
			touch_pos_x[0] = last_touch_pos_x[0];
			touch_pos_y[0] = last_touch_pos_y[0];
		}
		// Enters for a zoomed tap waiting to be replayed at zoom 1, or for a fresh tap that is not
		// a flick; a fresh tap drops any waiting zoomed tap.
		if ((layer_zoom[1] == 1 && zoom_tx != -1) || (touch_pos_x[0] != -1 && flick_start_x[0] == -1))
		{
			if (touch_pos_x[0] != -1 && flick_start_x[0] == -1)
			{
				zoom_tx = zoom_ty = -1;
			}
			
			int tx = -1;
			int ty = -1;
			// A waiting zoomed tap is used once and its wait counters are cleared, so the lookup
			// below runs at once.
			if (zoom_tx != -1 && zoom_tx != 0)
            {
				if (layer_zoom[1] == 1) {
					tx = zoom_tx;
					ty = zoom_ty;
					zoom_tx = -1;
					zoom_ty = -1;
					app.ply_next_pos_set_wait = 0;
					GSYS.route_key_wait = 0;
				}
			}
			else
            {

				float layer_zoom_w;
				float layer_zoom_h;
				// The zoom is undone around (480, 320): at zoom 2 a touch at x 680 becomes 200 / 2
				// + 480 = 580, then scr_x is added and the result snapped to 60. Under zoom it is
				// also kept in zoom_tx/zoom_ty for replay.
				layer_zoom_w = touch_pos_x[0] - 480;
				layer_zoom_h = touch_pos_y[0] - 320;
				layer_zoom_w = layer_zoom_w / layer_zoom[1] + 480;
				layer_zoom_h = layer_zoom_h / layer_zoom[1] + 320;

				tx = ((int)layer_zoom_w + app.scr_x) / 60 * 60;
				ty = ((int)layer_zoom_h + app.scr_y) / 60 * 60;
				if (layer_zoom[1] != 1)
                {
					zoom_tx = tx;
					zoom_ty = ty;
				}
			}
			Atr = map_hit_get(app, app.plyIdx, (tx) / 60, (ty) / 60);
			// With scr_flg[KEY_DIR_23] clear the target is, in order: a box, a character, a warp
			// on a walkable tile (1000 + index), or -1. Character 1 while scr_hensu[299] <= 0
			// becomes -1 either way.
			if (app.scr_flg[KEY_DIR_23] == 0)
            {
				chr_num = chr_box_hit_chk(app, app.plyIdx, (short)(tx / 60 * 60), (short)(ty / 60 * 60));
				if (chr_num == -1)
                {
					chr_num = chr_hit_chk(app, app.plyIdx, (short)(tx / 60 * 60), (short)(ty / 60 * 60), 0);
					if (chr_num < 0)
                    {
						if (Atr >= (app.atrWlk[1]))
                        {
							chr_num = -1;
						}
						else
                        {
							i = gctrl_worp_idx_search(app, app.plyIdx, (short)(tx / 60 * 60), (short)(ty / 60 * 60));
							if (i >= 0)
                            {
								chr_num = 1000 + i;
							}
						}
						
					}
					else if (app.scr_hensu[299] <= 0 && chr_num == 1)
                    {
						if (Atr >= (app.atrWlk[1]))
                        {
							chr_num = -1;
						}
						else
                        {
							chr_num = -1;
						}
					}
				}
			}
			else
            {
				// With the flag set, only a blocked tile is marked, as 9999.
				if (Atr >= (app.atrWlk[1]))
                {
					chr_num = 9999;
				}
			}
			
			GSYS.next_map_old_set(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			
			// Route lookups run only while ply_next_pos_set_wait is 0 or below; a success sets it
			// to 8.
			if (app.ply_next_pos_set_wait <= 0)
            {
				Pnt.Point2D temp = new Pnt.Point2D(0, 0);
				temp = GSYS.next_map_posi_get(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], tx, ty, chr_num);
				if (temp.x != -1 && temp.y != -1 && app.ply_next_pos_wait == 0)
                {

					// A negative x means the point should not be shown: its sign is undone and the
					// shown target cleared after setting.
					if (temp.x < 0)
                    {
						temp.x *= -1;
						temp.y *= -1;
						ply_next_pos_set(app, (int)temp.x, (int)temp.y, chr_num);
						app.ply_next_pos_disp_x = -1;									
						app.ply_next_pos_disp_y = -1;
					}
					else
                    {
						ply_next_pos_set(app, (int)temp.x, (int)temp.y, chr_num);
					}

					tx = temp.x;
					ty = temp.y;
					// The route's first step is set with -2, so the walking target moves while the
					// shown target and talk id from the tap stay.
					temp_p = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
					if (temp_p.x != -1)
                    {
						ply_next_pos_set(app, (int)temp_p.x, (int)temp_p.y, -2);
					}
					app.ply_next_pos_wait = 0;
					app.ply_next_pos_set_wait = 8;
				}
				else
                {
					// A failed lookup drops the tap and the last touch.
					touch_pos_x[0]		=	touch_pos_y[0]			= last_touch_pos_x[0]	= last_touch_pos_y[0]	= -1;
				}
			}
			// While ply_next_pos_wait is non-zero, taps are dropped and the route is reset.
			if (app.ply_next_pos_wait != 0)
            {
				GSYS.route_ctrl_init(0);
				touch_pos_x[0] = -1;
				touch_pos_y[0] = -1;
			}
		}

		// With no target on a grid cell, or on arrival, the route supplies the next step. A step
		// that equals the current cell is skipped, and -1 ends the route by clearing all target
		// state through -3.
		if ((
			(app.ply_next_pos_x == -1 || app.ply_next_pos_y == -1)
			&& (app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0)
			)
			|| (app.ply_next_pos_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_y == app.gchr_y[app.plyIdx]))
		{
			temp_p = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			if (temp_p.x != -1)
            {
				if (temp_p.x != app.gchr_x[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16 || temp_p.y != app.gchr_y[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16)
                {
					ply_next_pos_set(app, (int)temp_p.x, (int)temp_p.y, -2);
				}
			}
			else
            {
				ply_next_pos_set(app, (int)temp_p.x, (int)temp_p.y, -3);
			}
		}

		// Manual input cancels the tap target and its route; otherwise key bits come from the
		// target.
		if (mjoy == 0 && app.ply_next_pos_wait == 0)
        {
			mjoy = ply_next_pos_key_get(app);
		}
		else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
        {
			ply_next_pos_init(app);
			GSYS.route_ctrl_init(1);
		}
		// With no target the shown target and talk id are cleared; otherwise the generated keys
		// are stored in ply_next_pos_key.
		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
        {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;
		}
		else
        {
			app.ply_next_pos_key = mjoy;
		}
	}

    private void ply_next_pos_set2(GameLib app, int x, int y, int talk_id)
    {
		// Unlike the routed version, the shown target always equals the walking target.
		app.ply_next_pos_x = (short)x;
		app.ply_next_pos_y = (short)y;
		app.ply_next_pos_disp_x = app.ply_next_pos_x;
		app.ply_next_pos_disp_y = app.ply_next_pos_y;
		app.ply_next_talk_id = (short)talk_id;
	}

    private void ply_next_pos_add(GameLib app, int ofx, int ofy)
    {
		app.ply_next_pos_x += (short)ofx;
		app.ply_next_pos_y += (short)ofy;
		app.ply_next_pos_disp_x += (short)ofx;
		app.ply_next_pos_disp_y += (short)ofy;
	}

    private void ply_next_pos_init2(GameLib app)
    {
		app.ply_next_pos_x = -1;
		app.ply_next_pos_y = -1;
		app.ply_next_pos_disp_x = -1;
		app.ply_next_pos_disp_y = -1;
		app.ply_next_talk_id = -1;
		app.ply_next_pos_key = 0;
		// Also resets ply_next_move_not_cnt, which the routed reset leaves alone.
		app.ply_next_move_not_cnt = 0;
	}
	
    private int ply_next_pos_key_get2(GameLib app)
    {
		int ret_move_dir;
		ret_move_dir = 0;

		int spd;

		spd = app.gchr_spd[app.plyIdx];
		// Each axis is tested on its own, so both bits can be set and the move may be diagonal; a
		// negative target coordinate skips that axis.
		if (app.ply_next_pos_x >= 0)
        {
			int dx;
			dx = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			if (dx <= -spd)
            {
				ret_move_dir |= 128;
			}
			else if (dx >= spd)
            {
				ret_move_dir |= 64;
			}
		}
		if (app.ply_next_pos_y >= 0)
        {
			int dy;
			dy = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
			if (dy <= -spd)
            {
				ret_move_dir |= 1;
			}
			else if (dy >= spd)
            {
				ret_move_dir |= 8;
			}
		}
		return (ret_move_dir);
	}
	
    private void touch_pos_chg_key2(GameLib app, ref int mjoy, int spd)
    {
		int chr_num;
		chr_num = (-1);

		app.ply_next_pos_key = 0;
		if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1)
        {
			touch_pos_x[0] = last_touch_pos_x[0];
			touch_pos_y[0] = last_touch_pos_y[0];
		}
		int tx;
		int ty;
		int Atr;
		// Without zoom, boxes or routing, the tapped 60-pixel cell is the target itself.
		if (touch_pos_x[0] != -1 && flick_start_x[0] == -1)
        {
			tx = (touch_pos_x[0] + app.scr_x) / 60 * 60;
			ty = (touch_pos_y[0] + app.scr_y) / 60 * 60;
			
			Atr = map_hit_get(app, app.plyIdx, (tx) / 60, (ty) / 60);
			if (app.scr_flg[KEY_DIR_23] == 0)
            {
				// Here a blocked tile with no character gives 9999 even with the flag clear, and
				// character 1 while scr_hensu[299] <= 0 gives 9999 on a blocked tile and -1
				// otherwise.
				chr_num = chr_hit_chk(app, app.plyIdx, (short)tx, (short)ty, 0);
				if (chr_num < 0)
                {
					if (Atr >= (app.atrWlk[1]))
                    {
						chr_num = 9999;
					}
					else
                    {
						int i;
						i = gctrl_worp_idx_search(app, app.plyIdx, (short)tx, (short)ty);
						if (i >= 0)
                        {
							chr_num = 1000 + i;
						}
					}
				}
				else if (app.scr_hensu[299] <= 0 && chr_num == 1)
                {
					if (Atr >= (app.atrWlk[1]))
                    {
						chr_num = 9999;
					}
					else
                    {
						chr_num = -1;
					}
				}
			}
			else
            {
				if (Atr >= (app.atrWlk[1]))
                {
					chr_num = 9999;
				}
			}


			if (app.ply_next_pos_wait == 0)
            {
				// This variant runs only when sys_save[28] is 1, so ply_next_pos_set forwards to
				// ply_next_pos_set2.
				ply_next_pos_set(app, tx, ty, chr_num);
			}
			else
            {
				touch_pos_x[0] = -1;
				touch_pos_y[0] = -1;
			}
		}

		if (mjoy == 0)
        {
			if (app.ply_next_pos_x >= 0)
            {

				int dx;
				dx = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
				if (dx <= -spd)
                {
					mjoy |= 128;
				}
				else if (dx >= spd)
                {
					mjoy |= 64;
				}
				else
                {
					// An axis within spd of its target counts as reached and is set to -1; once
					// both are -1 the target is cleared below.
					app.ply_next_pos_x = -1;
				}
			}
			if (app.ply_next_pos_y >= 0)
            {
				int dy;
				dy = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
				if (dy <= -spd)
                {
					mjoy |= 1;
				}
				else if (dy >= spd)
                {
					mjoy |= 8;
				}
				else
                {
					app.ply_next_pos_y = -1;
				}

			}
		}

		else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
        {
			ply_next_pos_init2(app);
		}


		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
        {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;

		}
		else
        {
			app.ply_next_pos_key = mjoy;
		}

	}

    private void name_input_init(GameLib app, int chr)
    {
		// Resets menu selection state and sets up selection over the party size before anything
		// character-specific.
		app.selGrp = 0;
		app.selEqu = 0;
		app.show_chr = 0;
		app.selOpt = 0;
		app.selOptSta = 0;
		app.genCnt = 0;
		app.genFlg = 0;
		app.selUse = 0;
		app.selSys = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.name_input_on_flg = 0;
		app.name_input_cnt = 0;
		shared_data.key_spr_not_draw = 1;
		app.player_max = (sbyte)player_num_get(app);
		sel_ctrl_init(app, 1, app.selEqu, app.player_max);
		app.sftKeyChg = 3;
		app.name_input_end_chk = 0;

		app.input_chr_no = (short)chr;

		// A chr of -1 leaves the name buffer untouched and name_input_end_chk at 0.
		if (app.input_chr_no != -1)
        {
			app.show_chr = (sbyte)btl_narabi_idx_get(app, chr);
			app.selGrp = 1;

			app.name_input_idx = 0;

			for (int ix = 0; ix < 10; ix++)
            {
				// Names are stored as 10 two-byte characters, low byte first, at 1112 plus 20
				// times the character id in that party slot; 0xFFFF reads back as -1.
				int start = 1112 + app.scr_hensu[269 + app.show_chr] * (10 * 2);
				app.input_name[ix] = (short)((app.scr_flg[start + (ix * 2)] & 0xff) | ((app.scr_flg[start + (ix * 2) + 1] & 0xff) << 8));
				// name_input_idx counts slots that hold a character, plus slots whose previous
				// character is 67 or above.
				if ((ix > 0 && app.input_name[ix - 1] >= 67) || app.input_name[ix] != -1)
                {
					app.name_input_idx++;
				}
			}

			// Japanese builds start in input mode 3, others in mode 0.
			if (japan)
            {
				app.name_input_mode = 3;
			}
			else
            {
				app.name_input_mode = 0;
			}
			app.name_input_end_chk = 1;
		}
	}

}
