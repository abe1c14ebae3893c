/*
 * The name entry screen, in two uses: mode 0 names a party member for the script's "\G" block
 * (G=4, set up by name_input_init), mode 1 names a beat combo (set up by bcombo_name_input_init).
 * The name is app.input_name, name_input_idx slots long: a code of 67 or more (full-width) takes
 * two slots, the second holding -1, as name_data_set and the combo store read it. The page of
 * characters is name_input_mode, an index into name_type_idx/name_type_max, five lines of five
 * shown from line itemIdxSta. The cursor is name_input_csr_x (0-4 cells, 5 the page buttons) and
 * name_input_csr_y (0-4 rows, 5 the delete/OK row).
 */
using UnityEngine;

public partial class gameSystem
{
	/*---名前入力の処理---*/
	private void name_input_ctrl(GameLib app, int mode)
	{
		int i;
		int act = -1;		// 0-24 cell, 25-29 page, 30 delete, 31 OK, 32/33 scroll
		int lines;

		if (mode == 0)
		{
			app.cptDrw |= 65536;
			// Member choice, when the script gave no character (P=-1): a tap or the select key
			// names that member's name.
			if (app.selGrp == 0)
			{
				if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & tap_key_get(KEY_DIR_0, app.player_max)) != 0L)
				{
					app.selEqu = (short)get_sc_key_idx(app.joyTrg & tap_key_get(KEY_DIR_0, app.player_max));
					act = 0;
				}
				else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
				{
					act = 0;
				}
				else
				{
					app.selEqu = (short)sel_ctrl(app);
				}
				if (act == 0)
				{
					snd_req_sub(app, 22, 1);
					name_input_init(app, app.scr_hensu[269 + app.selEqu]);
				}
				return;
			}
		}

		// The back key takes off the last character; with nothing left it leaves a combo's entry
		// (bcombo_name_end 1). A script's name cannot be left.
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
		{
			if (app.name_input_idx > 0)
			{
				name_input_del(app);
				if (mode == 0)
				{
					snd_req_sub(app, KEY_DIR_8, 1);
				}
			}
			else if (mode == 1)
			{
				app.bcombo_name_end = 1;
			}
			return;
		}

		lines = (name_type_max[app.name_input_mode] + 4) / 5;
		if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & tap_key_get(KEY_DIR_0, 32)) != 0L)
		{
			act = get_sc_key_idx(app.joyTrg & tap_key_get(KEY_DIR_0, 32));
		}
		else if ((app.joyTrg & _KEY_DIR_SC_UP) != 0L)
		{
			act = 32;
		}
		else if ((app.joyTrg & _KEY_DIR_SC_DN) != 0L)
		{
			act = 33;
		}
		else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			// The select key acts on the cursor: a cell, a page button or delete/OK.
			if (app.name_input_csr_y == 5)
			{
				act = (app.name_input_csr_x < 3) ? 30 : 31;
			}
			else if (app.name_input_csr_x == 5)
			{
				act = 25 + app.name_input_csr_y;
			}
			else
			{
				act = app.name_input_csr_y * 5 + app.name_input_csr_x;
			}
		}
		else if ((app.joyTrg & (_KEY_DIR_LEFT | _KEY_DIR_RIGHT)) != 0L)
		{
			snd_req_sub(app, 21, 1);
			if (app.name_input_csr_y == 5)
			{
				app.name_input_csr_x = (short)((app.name_input_csr_x < 3) ? 3 : 0);
			}
			else if ((app.joyTrg & _KEY_DIR_LEFT) != 0L)
			{
				app.name_input_csr_x = (short)((app.name_input_csr_x + 5) % 6);
			}
			else
			{
				app.name_input_csr_x = (short)((app.name_input_csr_x + 1) % 6);
			}
		}
		else if ((app.joyTrg & _KEY_DIR_UP) != 0L)
		{
			snd_req_sub(app, 21, 1);
			// Up from the top row scrolls the cells; the page column does not scroll.
			if (app.name_input_csr_y > 0)
			{
				app.name_input_csr_y--;
			}
			else if (app.name_input_csr_x < 5 && app.itemIdxSta > 0)
			{
				app.itemIdxSta--;
			}
		}
		else if ((app.joyTrg & _KEY_DIR_DOWN) != 0L)
		{
			snd_req_sub(app, 21, 1);
			// Down from the bottom row scrolls while lines are left, then goes to delete/OK.
			if (app.name_input_csr_y == 4 && app.name_input_csr_x < 5 && app.itemIdxSta + 5 < lines)
			{
				app.itemIdxSta++;
			}
			else if (app.name_input_csr_y < 5)
			{
				app.name_input_csr_y++;
				if (app.name_input_csr_y == 5)
				{
					app.name_input_csr_x = (short)((app.name_input_csr_x < 3) ? 0 : 3);
				}
			}
		}

		if (act < 0)
		{
			return;
		}
		if (act < 25)
		{
			// A cell: its character goes on the end while the slots hold it.
			app.name_input_csr_x = (short)(act % 5);
			app.name_input_csr_y = (short)(act / 5);
			i = (app.itemIdxSta + act / 5) * 5 + act % 5;
			if (i < name_type_max[app.name_input_mode])
			{
				i += name_type_idx[app.name_input_mode];
				if (app.name_input_idx + ((i >= 67) ? 2 : 1) <= name_input_slot_max(mode))
				{
					snd_req_sub(app, 22, 1);
					app.input_name[app.name_input_idx++] = (short)i;
					if (i >= 67)
					{
						app.input_name[app.name_input_idx++] = -1;
					}
				}
			}
		}
		else if (act < 30)
		{
			snd_req_sub(app, 22, 1);
			app.name_input_csr_x = 5;
			app.name_input_csr_y = (short)(act - 25);
			app.name_input_mode = (short)(act - 25);
			app.itemIdxSta = 0;
		}
		else if (act == 30)
		{
			app.name_input_csr_x = 0;
			app.name_input_csr_y = 5;
			if (app.name_input_idx > 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				name_input_del(app);
			}
		}
		else if (act == 31)
		{
			app.name_input_csr_x = 3;
			app.name_input_csr_y = 5;
			// An empty name is not taken.
			if (app.name_input_idx == 0)
			{
				return;
			}
			snd_req_sub(app, 22, 1);
			if (mode == 0)
			{
				// The field's buttons come back; a combo's name returns to the menu, which keeps
				// them hidden.
				shared_data.key_spr_not_draw = 0;
				app.ply_name_tbl[app.input_chr_no] = name_input_str_get(app);
				name_data_set(app, app.ply_name_tbl[app.input_chr_no], app.input_chr_no);
				app.scr_hensu[276] = 1;
				app.scr_hensu[277] = 0;
				app.not_flip_cnt = 2;
			}
			else
			{
				// Stored as the English path of menu_bcombo_ctrl stores it.
				for (i = 0; i < 18; i++)
				{
					app.scr_hensu[3098 + app.input_chr_no * 6 * 18 + app.selEqu * 18 + i] = (i < app.name_input_idx) ? app.input_name[i] : (short)-1;
				}
				bcom_name_set(app, app.input_chr_no, app.selEqu);
				app.bcombo_save_max = (sbyte)bcom_set_max_get(app, app.input_chr_no);
				app.not_flip_cnt = 1;
				app.bcombo_name_end = 2;
				if (app.scr_hensu[992 + app.input_chr_no] >= 333 && app.scr_hensu[992 + app.input_chr_no] - 333 == app.selEqu)
				{
					semi_auto_dat_set(app, btl_narabi_idx_get(app, app.input_chr_no), 0, 0);
				}
			}
		}
		else if (act == 32)
		{
			if (app.itemIdxSta > 0)
			{
				snd_req_sub(app, 21, 1);
				app.itemIdxSta--;
			}
		}
		else if (app.itemIdxSta + 5 < lines)
		{
			snd_req_sub(app, 21, 1);
			app.itemIdxSta++;
		}
	}

	/*---名前入力の表示---*/
	private void name_input_draw(GameLib app, int mode)
	{
		int i;
		int x;
		int y;
		int code;
		int size;
		int col;
		int lines;

		fillRectGradationRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, 0x7f, 0, 75, 75, 0);
		__setColor(app, 0xffffff);
		setShadowColor(app, 0);
		setFont(0, 24);
		if (mode == 0 && app.selGrp == 0)
		{
			// Member choice: one row per party member, keys 14 on.
			drawString_sub(app, name_input_str_tbl[2], 480, 20, 9);
			for (i = 0; i < app.player_max; i++)
			{
				size = 8;
				col = 0;
				__setColor(app, 0xffffff);
				if (i == app.selEqu && app.sys_save[31] != 0)
				{
					size |= 1 << 14;
					col = 4;
					__setColor(app, 0xffff00);
				}
				draw_win_cur_area(app, 280, 80 + i * 90, 400, 80, size, col, 100, KEY_DIR_0 + i);
				drawString_sub(app, get_chr_name(app, app.scr_hensu[269 + i]), 480, 80 + i * 90 + 28, 9);
			}
			return;
		}

		drawString_sub(app, name_input_str_tbl[mode], 480, 20, 9);
		window_draw(app, 280, 64, 400, 72, 8, 0, 100);
		setFont(0, 32);
		drawString_sub(app, name_input_str_get(app), 480, 64 + 20, 9);

		// Cells: keys 14-38, five lines of five from line itemIdxSta of the page.
		for (i = 0; i < 25; i++)
		{
			code = (app.itemIdxSta + i / 5) * 5 + i % 5;
			if (code >= name_type_max[app.name_input_mode])
			{
				break;
			}
			x = 40 + (i % 5) * 100;
			y = 150 + (i / 5) * 76;
			name_input_btn_draw(app, name_str_tbl[name_type_idx[app.name_input_mode] + code].ToString(), x, y, 96, 72, KEY_DIR_0 + i, app.name_input_csr_y == i / 5 && app.name_input_csr_x == i % 5, false);
		}
		// Scroll keys, shown while there is more of the page above or below.
		lines = (name_type_max[app.name_input_mode] + 4) / 5;
		if (app.itemIdxSta > 0)
		{
			name_input_btn_draw(app, "▲", 560, 150, 96, 72, KEY_DIR_SC_UP, false, false);
		}
		if (app.itemIdxSta + 5 < lines)
		{
			name_input_btn_draw(app, "▼", 560, 454, 96, 72, KEY_DIR_SC_DN, false, false);
		}
		// Page keys 39-43; the page shown is yellow.
		for (i = 0; i < name_input_btn_str_tbl[0].Length; i++)
		{
			name_input_btn_draw(app, name_input_btn_str_tbl[0][i], 680, 150 + i * 76, 248, 72, KEY_DIR_25 + i, app.name_input_csr_y == i && app.name_input_csr_x == 5, i == app.name_input_mode);
		}
		// Delete (key 44) and OK (key 45).
		name_input_btn_draw(app, name_input_btn_str_tbl[1][0], 40, 548, 248, 78, KEY_DIR_30, app.name_input_csr_y == 5 && app.name_input_csr_x < 3, false);
		name_input_btn_draw(app, name_input_btn_str_tbl[1][1], 560, 548, 248, 78, KEY_DIR_31, app.name_input_csr_y == 5 && app.name_input_csr_x >= 3, false);
		__setColor(app, 0xffffff);
		setFont(0, 24);
	}

	// One key of the entry screen: a window with its touch key and the label centred. The cursor
	// shows only while sys_save[31] is set, as in the other menus.
	private void name_input_btn_draw(GameLib app, string str, int x, int y, int w, int h, int key, bool csr, bool now)
	{
		int size = 8;
		int col = 0;

		__setColor(app, now ? 0xffff00 : 0xffffff);
		if (csr && app.sys_save[31] != 0)
		{
			size |= 1 << 14;
			col = 4;
			__setColor(app, 0xffff00);
		}
		draw_win_cur_area(app, x, y, w, h, size, col, 100, key);
		setFont(0, 32);
		drawString_sub(app, str, x + w / 2, y + (h - 32) / 2, 9);
	}

	// Takes the last character off: two slots when its code is 67 or more.
	private void name_input_del(GameLib app)
	{
		app.name_input_idx--;
		if (app.input_name[app.name_input_idx] == -1 && app.name_input_idx > 0)
		{
			app.input_name[app.name_input_idx] = -1;
			app.name_input_idx--;
		}
		app.input_name[app.name_input_idx] = -1;
	}

	// The slots a name may fill: 10 for a member (name_data_set), 18 for a combo.
	private int name_input_slot_max(int mode)
	{
		return (mode == 0) ? 10 : 18;
	}

	// The name typed so far; the -1 after a two-slot character is skipped.
	private string name_input_str_get(GameLib app)
	{
		string ret = string.Empty;
		for (int i = 0; i < app.name_input_idx; i++)
		{
			if (app.input_name[i] != -1)
			{
				ret += name_str_tbl[app.input_name[i]];
			}
		}
		return ret;
	}
}
