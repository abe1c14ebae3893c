public partial class gameSystem
{
	/// <summary>
	/// Draws one or two pages of a grid of menu cells, each a framed window with an icon, a name
	/// and numbers; draw_type selects the kind of list (items, skills, weapons, shop stock, combos,
	/// cost entries) and the rules that dim a cell. A first pass sets draw_flg and per-type context
	/// such as the character index idx and the combo cost budget sel1. While app.menu_pos_add_x is
	/// nonzero, it opens a zoomed draw request without clipping, draws two pages 960 apart, and
	/// restores both afterwards. Slots past list_max get an empty or locked frame. Filled slots are
	/// styled, drawn, and given a key region unless draw_flg is set.
	/// </summary>
	private void item_list_draw2(GameLib app, int sx, int sy, int wh, int ht, int xwh, int yht, short[] list, string[] draw_str_tbl, int draw_idx_sta, int draw_dip_max, int list_max, int x_line, int now_sel, int stop_sel, int draw_type, int option, int sys_key_st)
	{
		// Once set to 1 (by menu flag bits, a shop, option or system selection, a dialog, or
		// sideways sliding), no key regions are registered for any slot at the end of the slot
		// loop.
		int draw_flg = 0;
		int err;
		int y2;
		int x2;
		int x;
		int y;
		int black;
		int i1;
		int i;
		int draw_x;
		int draw_y;
		int draw_type_wk;
		int icon_no;
		// Starts at -1, but the inner slot loop reuses this variable as its counter, so the value
		// set from show_chr is overwritten before it is read.
		int cha_no = -1;
		int sel;
		int sel1 = 0;
		// Stays -1 unless draw_type is 1, 2, 3, 10 or 11; otherwise it holds the per-character
		// index read from scr_hensu and is used for skill checks and for locating combo entries.
		int idx = -1;
		int x1;
		int y1;
		int usesp;
		int bg_x;
		int bg_y;
		int s_color = 0;
		int wp1;
		int wk;
		string str2;
		int[] sline_flg;
		int yh;
		int p_no;
		// page_max is 2 only while the list is sliding. page_dir becomes -1 for the second page
		// when the slide offset is positive, so that page shows the previous block of entries.
		int page_max = 1;
		int page_dir = 1;
		// This pass sets draw_flg and any context needed later. The bit masks and flags tested
		// here come from app state and are used as they stand.
		if (draw_type == 0 || draw_type == 9)
		{
			if ((app.mnuFlg & 403710080) != 0)
			{
				draw_flg = 1;
			}
		}
		else if (draw_type == 2 || draw_type == 1 || draw_type == 3 || draw_type == 11)
		{
			if ((app.mnuFlg & 8320) != 0)
			{
				draw_flg = 1;
			}
			// Combo types 10 and 11 read the same slot, 269 + show_chr, to find the character
			// index.
			idx = app.scr_hensu[269 + app.show_chr];
			cha_no = app.show_chr;
		}
		else if (draw_type == 6)
		{
			if (app.shop_sel_flg != 0)
			{
				draw_flg = 1;
			}
		}
		else if (draw_type == 10)
		{
			if (app.selOpt > 0)
			{
				draw_flg = 1;
			}
			idx = app.scr_hensu[269 + app.show_chr];
			cha_no = app.show_chr;
		}
		else if (draw_type == KEY_DIR_1 || draw_type == KEY_DIR_2)
		{
			if (app.selSys != 0)
			{
				draw_flg = 1;
			}
		}
		else if (draw_type == KEY_DIR_4)
		{
			// sel1 is the cost still free: now_max_cost minus the current combo cost for this
			// character. If the slot at selCurPos already holds a skill, that skill's cost is
			// added back, because choosing a new skill would replace it. Example: max 10, used 7,
			// kept skill costing 3, so sel1 = 6, and a skill costing 7 is dimmed further down.
			sel1 = app.now_max_cost - combo_cost_get(app, app.scr_hensu[269 + app.show_chr], -1);
			if (app.bcombo_skl_keep_tbl[(int) app.selCurPos] != -1)
			{
				sel1 += skl_cost_tbl[(int) app.bcombo_skl_keep_tbl[(int) app.selCurPos]];
			}
		}
		// Whatever draw_type is, an open dialog blocks key region registration.
		if (app.dialogFlg != 0)
		{
			draw_flg = 1;
		}
		x2 = sx;
		y2 = sy;
		// Sliding setup. Pending draws are flushed, then a zoomed request is started that is 960
		// wide and yht * (draw_dip_max / x_line) high, anchored at half those sizes. Integer
		// division applies: with 8 slots, 2 per row and yht 100, the request is 400 high and
		// anchored at 480, 200.
		if (app.menu_pos_add_x != 0)
		{
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer], (float) (0 + screen_ofx), (float) (y2 - screen_ofy), 960f, (float) (yht * (draw_dip_max / x_line)), 480f, (float) (yht * (draw_dip_max / x_line) / 2));
			clip_enable_flg = false;
			// Page coordinates become relative to the request origin: x2 = sx - screen_ofx and y2
			// = -screen_ofy. Clipping stays off so the neighbouring page can be drawn outside the
			// normal area.
			x2 -= 0 + screen_ofx;
			y2 -= sy + screen_ofy;
			page_max = 2;
			draw_flg = 1;
		}
		// err keeps the page's top y for every slot on both pages.
		err = y2;
		wp1 = draw_idx_sta;
		for (i1 = 0; i1 < page_max; i1++)
		{
			x1 = x2 + app.menu_pos_add_x;
			if (i1 != 0 && app.menu_pos_add_x > 0)
			{
				page_dir = -1;
			}
			// After a flick jump, the second page starts at menu_flick_jump_idx instead of the
			// adjacent block.
			if (app.menu_flick_jump_idx >= 0 && i1 > 0)
			{
				wp1 = app.menu_flick_jump_idx;
			}
			else
			{
				// For i1 = 1 this moves by one page in page_dir. Example: draw_idx_sta 8 and 8
				// slots per page give 16 when sliding left and 0 when sliding right. For i1 = 0
				// the start is unchanged.
				wp1 = wp1 + (draw_dip_max * i1 * page_dir);
			}
			x1 = x1 + (960 * (i1 * page_dir));
			// draw_type_wk is the list index of the current slot and rises by one per slot,
			// including empty ones.
			draw_type_wk = wp1;
			for (cha_no = 0; cha_no < draw_dip_max; cha_no++)
			{
				// Slots fill row by row. With x_line 2, slot 5 is in column 1 and row 2, so it
				// sits at xwh, 2 * yht from the page origin.
				x = cha_no % x_line * xwh;
				y = cha_no / x_line * yht;
				// draw_x and draw_y use the unshifted sx and sy, so key regions follow the screen
				// layout rather than the slid drawing position.
				draw_x = sx + x;
				draw_y = sy + y;
				x = x1 + x;
				y = err + y;
				// Past the end of the list: combo lists (10, 11) draw a frame in style 6 with
				// pattern 259 and the text "Locked"; every other list draws a plain style-5 frame.
				if (draw_type_wk >= list_max)
				{
					if (draw_type == 11 || draw_type == 10)
					{
						window_draw(app, x, y, wh, ht, 8, 6, 100);
						draw_ptn(app, 259, x + 179, y + 9);
						__setColor(app, 0);
						setShadowColor(app, 0);
						if (japan)
						{
							drawString_sub(app, "ＬＯＣＫＥＤ", x + 191, y + KEY_DIR_30, 9);
						}
						else
						{
							drawString_sub(app, "Locked", x + 191, y + KEY_DIR_30, 9);
						}
					}
					else
					{
						window_draw(app, x, y, wh, ht, 8, 5, 100);
					}
				}
				else
				{
					// black is the dim level passed to the frame and icon draws. It stays 100 for
					// a normal cell, and any other value switches the text color after the frame
					// is drawn.
					black = 100;
					icon_no = list[draw_type_wk];
					bg_x = 8;
					bg_y = 0;
					__setColor(app, 16777215);
					setShadowColor(app, 0);
					// Only the current selection is highlighted, and only when stop_sel is 0 or 2
					// and the list is not sliding. Bit 16384 is added to bg_x only when stop_sel
					// is 0.
					if (draw_type_wk == now_sel)
					{
						if (stop_sel == 0 || stop_sel == 2)
						{
							if (app.menu_pos_add_x == 0)
							{
								bg_y = 4;
								if (stop_sel == 0)
								{
									bg_x |= 16384;
								}
								__setColor(app, 16776960);
							}
						}
					}
					// Rules that dim a cell, one set per draw_type. Items (type 0) are dimmed
					// outside battle when bit KEY_DIR_2 of their data is clear and selGrp is 0.
					if (draw_type == 0)
					{
						if ((item_dat_tbl[icon_no][0] & KEY_DIR_2) == 0 && app.selGrp == 0 && !app.battle_flg)
						{
							// Precedence is & before |, so this resets the frame style to 8 but
							// keeps bit 16384. A dimmed cell that is also the selection therefore
							// keeps that bit.
							bg_x = 8 | bg_x & 16384;
							black = KEY_DIR_ANA_ALL;
						}
						if (app.battle_flg && item_dat_tbl[icon_no][2] != KEY_DIR_25)
						{
							// In battle, items with effect code KEY_DIR_13 or KEY_DIR_14 are
							// dimmed when living_chr_get plus jyogai_chk equals btl_ply_max. Items
							// that fail the exp-up or learning check are dimmed too. So are items
							// with bit 65536 in item_effect_no_tbl while scr_hensu[317] is 169,
							// 182 or 176.
							if ((item_dat_tbl[icon_no][2] == KEY_DIR_13 || item_dat_tbl[icon_no][2] == KEY_DIR_14) && living_chr_get(app, 0) + jyogai_chk(app, 0) == app.btl_ply_max)
							{
								black = KEY_DIR_ANA_ALL;
							}
							else if (exp_up_item_use_chk(app, icon_no) == 0 || learning_item_use_chk(app, icon_no) == 0)
							{
								black = KEY_DIR_ANA_ALL;
							}
							else if ((item_effect_no_tbl[icon_no][2] & 65536) != 0)
							{
								if (app.scr_hensu[317] == 169 || app.scr_hensu[317] == 182 || app.scr_hensu[317] == 176)
								{
									black = KEY_DIR_ANA_ALL;
								}
							}
						}
					}
					else if (draw_type == 2 || draw_type == 1)
					{
						// A nonzero usesp dims the skill. In option 0, the raw skill_use_chk
						// result is used, checked against scr_hensu 800+idx for type 1 or 410+idx
						// for type 2.
						usesp = 0;
						if (option == 0)
						{
							if (draw_type == 1)
							{
								usesp = skill_use_chk(app, idx, icon_no, app.scr_hensu[800 + idx], 0);
							}
							else
							{
								usesp = skill_use_chk(app, idx, icon_no, app.scr_hensu[410 + idx], 0);
							}
						}
						else if (option == 1)
						{
							// In option 1 the skill starts dimmed. It is cleared during combo
							// play, or when skill_use_chk returns 0 for the current actor at
							// btl_act_que_tbl[0]. That check uses the sp pool for ids below 61 or
							// from 151 to 186, and the bp pool for every other id.
							usesp = 1;
							if (app.bcombo_ply_flg || ((icon_no < 61 || icon_no >= 151 && icon_no < 187) && skill_use_chk(app, idx, icon_no, app.btl_chr_sp_write[(int) app.btl_act_que_tbl[0]], 1) == 0 || icon_no >= 61 && (icon_no < 151 || icon_no >= 187) && skill_use_chk(app, idx, icon_no, app.btl_chr_bp_write[(int) app.btl_act_que_tbl[0]], 1) == 0))
							{
								usesp = 0;
							}
						}
						if (usesp != 0)
						{
							black = KEY_DIR_ANA_ALL;
							bg_x = 8 | bg_x & 16384;
						}
						// The same living plus excluded count test as for items dims skills whose
						// data field 8 equals KEY_DIR_8.
						if (app.battle_flg && skill_data_tbl[icon_no][8] == KEY_DIR_8 && living_chr_get(app, 0) + jyogai_chk(app, 0) == app.btl_ply_max)
						{
							black = KEY_DIR_ANA_ALL;
							bg_x = 8 | bg_x & 16384;
						}
					}
					else if (draw_type == 6)
					{
						// Dims a shop row when its price is negative. In buy mode 0 it also dims
						// when sint_cmp of scr_hensu 308 against the price is negative, or when
						// the pending count reaches a cap. The cap is 99 owned for non-bit-1
						// items, or get_now_wep_have_max for bit-1 items. Modes 4 and 8 apply
						// their own balance and cap tests, and mode 8 also dims its last two rows
						// while scr_hensu[90] is 0. Example: 98 owned plus 1 pending reaches 99,
						// so the row is dimmed.
						if (app.shop_price_list[draw_type_wk] < 0 || app.shop_mode == 0 && (sint_cmp(app, app.scr_hensu, 308, app.shop_price_list[draw_type_wk]) < 0 || (item_dat_tbl[(int) list[draw_type_wk]][0] & 1) == 0 && get_have_item_num(app, list[draw_type_wk], 0) + app.shop_buy_num_list[draw_type_wk] >= 99 || (item_dat_tbl[(int) list[draw_type_wk]][0] & 1) != 0 && get_have_wep_num(app) + app.shop_buy_num_list[draw_type_wk] >= get_now_wep_have_max(app)) || (app.shop_mode == 4 && (app.scr_hensu[255] - app.shop_price_list[draw_type_wk] < 0 || get_have_item_num(app, icon_no, 0) + app.shop_buy_num_list[draw_type_wk] >= 99) || (app.shop_mode == 8 && (sint_get(app, app.kakin_hensu, 0) - app.shop_price_list[draw_type_wk] < 0 || get_have_item_num(app, icon_no, 0) + app.shop_buy_num_list[draw_type_wk] >= kakin_item_para[draw_type_wk, 4]) || app.shop_mode == 8 && app.scr_hensu[90] == 0 && draw_type_wk >= kakin_item_para.GetLength(0) - 2)))
						{
							black = KEY_DIR_ANA_ALL;
							bg_x = 8 | bg_x & 16384;
						}
						// Adding & -16385 clears only bit 16384. Together with bg_y 0 and the
						// reset color, this removes the selection look while the system save
						// option is set.
						if (app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0 && app.sys_save[KEY_DIR_17] != 0)
						{
							bg_x &= -16385;
							bg_y = 0;
							__setColor(app, 16777215);
						}
						if (app.shop_mode == 1 && app.shop_sell_type == 0)
						{
							// s_color is bits 8 to 15 of the weapon slot value; for 2565 that is
							// 10. When get_wep_param field 14 is nonzero, the row is dimmed here,
							// and the same test draws pattern 259 further down.
							s_color = (short) (app.scr_hensu[1700 + app.have_item_list[draw_type_wk]] >> 8 & 255);
							if (get_wep_param(app, s_color, 14) != 0)
							{
								black = KEY_DIR_ANA_ALL;
								bg_x = 8 | bg_x & 16384;
							}
						}
					}
					else if (draw_type == 5)
					{
						// Skipped for 9999, which is the unequip row. For slots 2 and above, an
						// entry is dimmed when chr_soubi_chk rejects it and it is not already in
						// that slot. It is also dimmed when it is a ring id (265 to 272, or 234)
						// that fails ring_soubi_ok_chk for slot selEqu - 2.
						if (icon_no != 9999 && app.selEqu >= 2)
						{
							if (item_dat_tbl[icon_no][2] == 0 && chr_soubi_chk(app, app.show_chr, icon_no) != 0 && app.scr_hensu[soubi_idx_tbl[app.selEqu] + app.scr_hensu[269 + app.show_chr]] != icon_no || (icon_no >= 265 && icon_no <= 272 || icon_no == 234) && ring_soubi_ok_chk(app, app.show_chr, app.selEqu - 2, icon_no) == 0)
							{
								black = KEY_DIR_ANA_ALL;
								bg_x = 8 | bg_x & 16384;
							}
						}
					}
					else if (draw_type == 10)
					{
						if (app.selOpt > 0)
						{
							bg_x &= -16385;
						}
					}
					else if (draw_type == 11 && app.battle_flg)
					{
						if (icon_no > 0)
						{
							// Combo entries keep the skill id plus one in their low 12 bits: 4101
							// & 4095 is 5, so the skill is 4.
							if (skill_data_tbl[(short) ((icon_no & 4095) - 1)][8] == KEY_DIR_8 && living_chr_get(app, 0) + jyogai_chk(app, 0) == app.btl_ply_max)
							{
								black = KEY_DIR_ANA_ALL;
							}
						}
					}
					else if (draw_type == KEY_DIR_SC_UP)
					{
						if (app.selAsk == 0 && app.selEqu == 0)
						{
							bg_x &= -16385;
							bg_y = 0;
							__setColor(app, 16777215);
						}
					}
					else if (draw_type == KEY_DIR_SC_DN)
					{
						// Applies only when the first skill_gousei entry decodes to an id below
						// 61. The bits above KEY_DIR_SC_UP, masked by KEY_DIR_1, give the first
						// argument to chr_zoku_chk, and a result of 0 dims the cell.
						if ((short) ((app.skill_gousei[0] & 4095) - 1) < 61 && chr_zoku_chk(app, (short) (icon_no >> KEY_DIR_SC_UP & KEY_DIR_1), (short) ((icon_no & 4095) - 1)) == 0)
						{
							black = KEY_DIR_ANA_ALL;
						}
					}
					else if (draw_type == KEY_DIR_1 || draw_type == KEY_DIR_2)
					{
						if (app.selOpt != 0 && app.sys_save[KEY_DIR_17] != 0)
						{
							bg_x &= -16385;
							bg_y = 0;
							__setColor(app, 16777215);
						}
					}
					else if (draw_type == KEY_DIR_4 && sel1 < skl_cost_tbl[icon_no])
					{
						black = KEY_DIR_ANA_ALL;
					}
					window_draw(app, x, y, wh, ht, bg_x, bg_y, black);
					if (black != 100)
					{
						__setColor(app, 9737364);
					}
					// Content drawing per draw_type. Type 9 is shop weapon stock: icon, name,
					// option line, and ATK from wep_str_tbl with an optional plus bonus.
					if (draw_type == 0 || draw_type == 5 || draw_type == 9)
					{
						if (draw_type == 9)
						{
							p_no = get_item_icon(icon_no);
							if (p_no >= 0)
							{
								draw_ptn_sub2(app, p_no, x + KEY_DIR_SC_DN, y + KEY_DIR_17, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
							}
							wep_name_draw(app, app.shop_item_list[draw_type_wk], x + 60, y + 10, 0, 8);
							wep_option_draw(app, x + 58, y + KEY_DIR_24, (short) (app.scr_hensu[1700 + app.shop_item_list[draw_type_wk]] >> 8 & 255), 0);
							if (japan)
							{
								drawString_sub(app, "ＡＴＫ", x + 189 - KEY_DIR_2, y + 72, 8);
							}
							else
							{
								drawString_sub(app, "ATK", x + 189 - KEY_DIR_2, y + 72, 8);
							}
							// wep_str_tbl is indexed from id 60, so weapon ids are expected to be
							// at least 60.
							draw_kazu_str_sub(app, wep_str_tbl[icon_no - 60], 1, x + 366 - 80, y + 72, 1, 8, KEY_DIR_2);
							wk = get_have_wep_atk(app, (int) app.shop_item_list[draw_type_wk], 2);
							if (wk > 0)
							{
								if (japan)
								{
									drawString_sub(app, "＋", x + 366 + 6 - USER_KEY_BUTTON_MAX, y + 72, 8);
								}
								else
								{
									drawString_sub(app, "+", x + 366 + 6 - USER_KEY_BUTTON_MAX, y + 72, 8);
								}
								draw_kazu_str_sub(app, wk, 1, x + 366, y + 72, 1, 8, KEY_DIR_2);
							}
							// A nonzero price puts a small filled square under the check pattern
							// 238 that follows.
							if (app.shop_price_list[draw_type_wk] != 0)
							{
								__setColor(app, 16713472);
								_fillRect(x + 390 + 6, y + KEY_DIR_23 + 6, KEY_DIR_2, KEY_DIR_2);
							}
							draw_ptn(app, 238, x + 390, y + KEY_DIR_23);
						}
						else if (draw_type == 0 || icon_no != 9999)
						{
							// Equip slot 0 lists weapon slot indexes. The icon comes from the low
							// byte of scr_hensu[1700 + slot] plus 60, so a low byte of 5 gives 65.
							if (draw_type == 5 && app.selEqu == 0)
							{
								icon_no = (short) (app.scr_hensu[1700 + list[draw_type_wk]] & 255) + 60;
							}
							p_no = get_item_icon(icon_no);
							if (p_no >= 0)
							{
								draw_ptn_sub2(app, p_no, x + KEY_DIR_SC_DN, y + KEY_DIR_3, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
							}
							// Once the icon is drawn, black is reused as the owned count from
							// scr_flg: ids below 286 are read at 660 + id, and 286 or above at 600
							// + id - 286.
							if (icon_no < 286)
							{
								black = app.scr_flg[660 + icon_no];
							}
							else
							{
								black = app.scr_flg[600 + icon_no - 286];
							}
							// Ids 172 to 225 show a count, name and DEF from amr_def_tbl; ids 60
							// to 171 show the weapon name and options; any other id shows a count
							// and name.
							if (icon_no >= 172 && icon_no < 226)
							{
								draw_kazu_str_sub(app, black, 1, x + 357 - KEY_DIR_2, y + 10, 1, 8, KEY_DIR_2);
								drawString_sub(app, draw_str_tbl[icon_no], x + 60, y + 10, 8);
								if (japan)
								{
									drawString_sub(app, "ＤＥＦ", x + 260 - KEY_DIR_18, y + KEY_DIR_28, 8);
								}
								else
								{
									drawString_sub(app, "DEF", x + 260 - KEY_DIR_18, y + KEY_DIR_28, 8);
								}
								draw_kazu_str_sub(app, amr_def_tbl[list[draw_type_wk] - 172], 1, x + 260 + 97 - KEY_DIR_2, y + KEY_DIR_28, 1, 8, KEY_DIR_2);
							}
							else if (icon_no >= 60 && icon_no < 172)
							{
								wep_name_draw(app, list[draw_type_wk], x + 60, y + 10, 0, 8);
								wep_option_draw(app, x + 58, y + KEY_DIR_24, (short) (app.scr_hensu[1700 + list[draw_type_wk]] >> 8 & 255), 0);
							}
							else
							{
								draw_kazu_str_sub(app, black, 1, x + 360 - KEY_DIR_2, y + KEY_DIR_11, 1, 8, KEY_DIR_2);
								drawString_sub(app, draw_str_tbl[icon_no], x + 60, y + KEY_DIR_11, 8);
							}
						}
						else if (japan)
						{
							drawString_sub(app, "装備を外す", x + 60, y + KEY_DIR_11, 8);
						}
						else
						{
							drawString_sub(app, "Unequip", x + 60, y + KEY_DIR_11, 8);
						}
					}
					else if (draw_type == 2 || draw_type == 1 || draw_type == 3 || draw_type == KEY_DIR_5)
					{
						// Type KEY_DIR_5 uses -1 for an unknown skill, which shows placeholder
						// marks instead of an icon and name.
						if (draw_type == KEY_DIR_5 && icon_no == -1)
						{
							if (japan)
							{
								drawString_sub(app, "？？？？？？？？", x + 60 - 8, y + KEY_DIR_11, 8);
							}
							else
							{
								drawString_sub(app, "???", x + 60 - 8, y + KEY_DIR_11, 8);
							}
						}
						else
						{
							draw_ptn_sub2(app, get_skill_icon(icon_no), x + KEY_DIR_SC_DN, y + KEY_DIR_3, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
							y1 = 0;
							// Skills below 61 or from 151 to 186 show an MP cost from field 0; the
							// rest show a BG cost from field 0 / 100. A category match draws stars
							// and sets y1 to 14, which raises the name to make room.
							if (icon_no < 61 || icon_no >= 151 && icon_no < 187)
							{
								if (skill_data_tbl[(int) list[draw_type_wk]][2] == 1 || skill_data_tbl[(int) list[draw_type_wk]][2] == 0)
								{
									y1 = 14;
									skill_pow_star_draw(app, x + 60 - 8 + KEY_DIR_6, y + KEY_DIR_11 - y1 + KEY_DIR_14, icon_no, black, app.show_chr);
								}
								if (japan)
								{
									drawString_sub(app, "ＭＰ", x + 291 - KEY_DIR_2, y + KEY_DIR_11, 8, KEY_DIR_6);
								}
								else
								{
									drawString_sub(app, "MP ", x + 291 - KEY_DIR_2 + 8, y + KEY_DIR_11, 8, 14);
								}
								draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[icon_no][0], icon_no), 1, x + 360 - KEY_DIR_2 + 4, y + KEY_DIR_11, 1, 8, KEY_DIR_2);
							}
							else
							{
								if (skill_data_tbl[(int) list[draw_type_wk]][2] == 4 || skill_data_tbl[(int) list[draw_type_wk]][2] == 2)
								{
									y1 = 14;
									skill_pow_star_draw(app, x + 60 - 8 + KEY_DIR_6, y + KEY_DIR_11 - y1 + KEY_DIR_14, icon_no, black, app.show_chr);
								}
								if (japan)
								{
									drawString_sub(app, "ＢＧ", x + 291 - KEY_DIR_2, y + KEY_DIR_11, 8, KEY_DIR_6);
								}
								else
								{
									drawString_sub(app, "BG", x + 291 - KEY_DIR_2 + 8, y + KEY_DIR_11, 8, 14);
								}
								draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[icon_no][0] / 100, icon_no), 1, x + 360 - KEY_DIR_2 + 4, y + KEY_DIR_11, 1, 8, KEY_DIR_2);
							}
							drawString_sub(app, draw_str_tbl[icon_no], x + 60 - 8, y + KEY_DIR_11 - y1, 8);
						}
					}
					else if (draw_type == 11 || draw_type == 10)
					{
						// A value of 0 marks an empty combo slot. Otherwise the second line names
						// two skills from the high and low bytes of scr_hensu[3074 + idx * 6 +
						// slot], so each character has six entries. Example: 773 gives skill names
						// 3 and 5.
						if (icon_no != 0)
						{
							wk = (short) ((icon_no & 4095) - 1);
							draw_ptn_sub2(app, get_skill_icon(wk), x + KEY_DIR_SC_DN, y + KEY_DIR_3, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
							if (japan)
							{
								drawString_sub(app, "ＭＰ", x + 291 - KEY_DIR_2 + KEY_DIR_SC_UP, y + KEY_DIR_11, 8, KEY_DIR_6);
							}
							else
							{
								drawString_sub(app, "MP ", x + 291 - KEY_DIR_2 + KEY_DIR_SC_UP + 8, y + KEY_DIR_11, 8, 14);
							}
							draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[wk][0], wk), 1, x + 360 - KEY_DIR_2 + KEY_DIR_6, y + KEY_DIR_11, 1, 8, KEY_DIR_2);
							drawString_sub(app, draw_str_tbl[wk], x + 60, y + KEY_DIR_11, 8);
							// Switches to a smaller font for the pair line and restores KEY_DIR_10
							// afterwards; other text assumes that font.
							setFont(0, KEY_DIR_4);
							if (japan)
							{
								str2 = string.Format("{0}＋{1}", skill_name_tbl[app.scr_hensu[3074 + idx * 6 + draw_type_wk] >> 8 & 255], skill_name_tbl[app.scr_hensu[3074 + idx * 6 + draw_type_wk] & 255]);
							}
							else
							{
								str2 = string.Format("{0} + {1}", e_skill_name_tbl[app.scr_hensu[3074 + idx * 6 + draw_type_wk] >> 8 & 255], e_skill_name_tbl[app.scr_hensu[3074 + idx * 6 + draw_type_wk] & 255]);
							}
							drawString_sub(app, str2, x + 200, y + 65, 9);
							setFont(0, KEY_DIR_10);
						}
						else if (japan)
						{
							drawString_sub(app, "未設定", x + 60, y + KEY_DIR_11, 8);
						}
						else
						{
							drawString_sub(app, "Empty", x + 60, y + KEY_DIR_11, 8);
						}
					}
					else if (draw_type == KEY_DIR_SC_UP || draw_type == KEY_DIR_SC_DN)
					{
						// idx is reused here as the decoded skill id; it is no longer needed as a
						// character index in these types.
						idx = (short) ((icon_no & 4095) - 1);
						draw_ptn_sub2(app, get_skill_icon(idx), x + KEY_DIR_SC_DN, y + KEY_DIR_3, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
						if (draw_type == KEY_DIR_SC_DN)
						{
							menu_bup_draw_sub(app, x + 209, y + 8, (short) (icon_no >> KEY_DIR_SC_UP & KEY_DIR_1), 6, 0, black == 100 ? 0 : 1, 0, -1);
						}
						drawString_sub(app, draw_str_tbl[idx], x + 60, y + KEY_DIR_11, 8);
					}
					else if (draw_type == 14 || draw_type == KEY_DIR_1 || draw_type == KEY_DIR_2 || draw_type == 143)
					{
						// Weapon lists take the slot i from have_item_list (types 14 and 143) or
						// from shop_item_list (KEY_DIR_1 and KEY_DIR_2).
						if (draw_type == 14 || draw_type == 143)
						{
							i = app.have_item_list[draw_type_wk];
						}
						else
						{
							i = app.shop_item_list[draw_type_wk];
						}
						// 9999 becomes icon 319. Ids of 150 or more are equipped weapons: the icon
						// comes from scr_hensu 514 + (id - 150), the option from 1694 + (i - 150),
						// and an "E" mark is drawn. Other ids decode icon and option from slot
						// bytes, as for equip slot 0.
						if (icon_no == 9999)
						{
							icon_no = 319;
						}
						else if (icon_no >= 150)
						{
							icon_no = app.scr_hensu[514 + (icon_no - 150)];
							s_color = app.scr_hensu[1694 + (i - 150)];
							if (japan)
							{
								drawString_sub(app, "Ｅ", x + 60 - KEY_DIR_16, y + 10, 8);
							}
							else
							{
								drawString_sub(app, "E", x + 60 - KEY_DIR_16, y + 10, 8);
							}
						}
						else
						{
							icon_no = (short) (app.scr_hensu[1700 + i] & 255) + 60;
							s_color = (short) (app.scr_hensu[1700 + i] >> 8 & 255);
						}
						p_no = get_item_icon(icon_no);
						if (p_no >= 0)
						{
							draw_ptn_sub2(app, p_no, x + KEY_DIR_SC_DN, y + KEY_DIR_17, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
						}
						if (i != 9999)
						{
							wep_name_draw(app, i, x + 60, y + 10, 0, 8);
							wep_option_draw(app, x + 58, y + KEY_DIR_24, s_color, 0);
							if (japan)
							{
								drawString_sub(app, "ＡＴＫ", x + 189 - KEY_DIR_2, y + 72, 8);
							}
							else
							{
								drawString_sub(app, "ATK", x + 189 - KEY_DIR_2, y + 72, 8);
							}
							draw_kazu_str_sub(app, wep_str_tbl[icon_no - 60], 1, x + 366 - 80, y + 72, 1, 8, KEY_DIR_2);
							wk = get_have_wep_atk(app, i, 2);
							if (wk > 0)
							{
								if (japan)
								{
									drawString_sub(app, "＋", x + 366 - USER_KEY_BUTTON_MAX + 4, y + 72, 8);
								}
								else
								{
									drawString_sub(app, "+", x + 366 - USER_KEY_BUTTON_MAX + 4, y + 72, 8);
								}
								draw_kazu_str_sub(app, wk, 1, x + 366, y + 72, 1, 8, KEY_DIR_2);
							}
							// The attribute pattern is 350 when the cell carries bit 16384,
							// otherwise 349.
							if ((bg_x & 16384) != 0)
							{
								yh = 350;
							}
							else
							{
								yh = 349;
							}
							draw_ptn(app, yh, x + KEY_DIR_27, y + 76);
							draw_kazu_str_sub(app, get_wep_param(app, s_color, 0), 1, x + 58 + 61 - 4, y + KEY_DIR_24 + 5 + KEY_DIR_15, 1, 8, KEY_DIR_2);
							// KEY_DIR_1 shows the lock pattern 259 when field 14 is set; otherwise
							// it shows check pattern 238 with a filled square when a buy count is
							// pending. KEY_DIR_2 shows only the lock.
							if (draw_type == KEY_DIR_1)
							{
								if (get_wep_param(app, s_color, 14) != 0)
								{
									draw_ptn(app, 259, x + 390 + 3, y + KEY_DIR_23);
								}
								else
								{
									if (app.shop_buy_num_list[draw_type_wk] != 0)
									{
										__setColor(app, 16713472);
										_fillRect(x + 390 + 6, y + KEY_DIR_23 + 6, KEY_DIR_2, KEY_DIR_2);
									}
									draw_ptn(app, 238, x + 390, y + KEY_DIR_23);
								}
							}
							else if (draw_type == KEY_DIR_2)
							{
								if (get_wep_param(app, s_color, 14) != 0)
								{
									draw_ptn(app, 259, x + 390 + 3, y + KEY_DIR_23);
								}
							}
							else if (draw_type == 143)
							{
								if (get_wep_param(app, s_color, 14) == 0)
								{
									draw_ptn(app, 177, x + 390 - 2, y + KEY_DIR_23 - 2);
								}
								else if (app.lock_ani_time != 0 && app.lock_ani_wep_idx == s_color)
								{
									// The shake offsets are indexed by lock_ani_time - 1, so a
									// nonzero lock_ani_time must be 1 to 4. It counts down once
									// per draw of the matching weapon, so the lock jitters for
									// that many frames.
									sline_flg = new int[]{-1, 1, -1, 1};
									draw_ptn(app, 259, x + 390 - 1 + sline_flg[app.lock_ani_time - 1], y + KEY_DIR_23 + 2);
									app.lock_ani_time--;
								}
								else
								{
									draw_ptn(app, 259, x + 390 - 1, y + KEY_DIR_23 + 2);
								}
							}
						}
						else
						{
							// Reached when i is 9999. icon_no was set to 319 above, so the count
							// is read from scr_flg[633].
							draw_kazu_str_sub(app, app.scr_flg[600 + icon_no - 286], 1, x + 360, y + KEY_DIR_24, 1, 8, KEY_DIR_2);
							drawString_sub(app, draw_str_tbl[icon_no], x + 60, y + KEY_DIR_24, 8);
						}
					}
					else if (draw_type == 6)
					{
						p_no = get_item_icon(icon_no);
						if (p_no >= 0)
						{
							draw_ptn_sub2(app, p_no, x + KEY_DIR_SC_DN, y + KEY_DIR_17, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
						}
						// When selling weapons, wk tells wep_name_draw to draw the name dimmed if
						// the row is dimmed.
						if (app.shop_mode == 1 && app.shop_sell_type == 0)
						{
							wk = 0;
							if (black != 100)
							{
								wk = 1;
							}
							wep_name_draw(app, app.have_item_list[draw_type_wk], x + 60, y + 10, wk, 8);
						}
						else
						{
							drawString_sub(app, draw_str_tbl[draw_type_wk], x + 60, y + KEY_DIR_9, 8);
						}
						// The last two mode-8 rows show a note instead of stats while
						// scr_hensu[90] is 0; icon 287 selects which note.
						if (app.shop_mode == 8 && app.scr_hensu[90] == 0 && draw_type_wk >= kakin_item_para.GetLength(0) - 2)
						{
							if (japan)
							{
								if (icon_no == 287)
								{
									drawString_sub(app, "■付きのデータで購入可能", x + 60, y + 60, 8);
								}
								else
								{
									drawString_sub(app, "■付きデータの物語終盤で利用可", x + 60, y + 60, 8);
								}
							}
							else if (icon_no == 287)
							{
								drawString_sub(app, "Can be purchased for ■ save files.", x + 60, y + 60, 8);
							}
							else
							{
								drawString_sub(app, "Can be accessed on ■ save files.", x + 60, y + 60, 8);
							}
						}
						else if ((item_dat_tbl[icon_no][0] & 3) != 0)
						{
							if (app.shop_mode == 1 && app.shop_sell_type == 0)
							{
								wep_option_draw(app, x + 58, y + KEY_DIR_24, (short) (app.scr_hensu[1700 + app.have_item_list[draw_type_wk]] >> 8 & 255), 0);
								if (japan)
								{
									drawString_sub(app, "ＡＴＫ", x + 189 - KEY_DIR_2 - 126, y + 72, 8, KEY_DIR_6);
								}
								else
								{
									drawString_sub(app, "ATK", x + 189 - KEY_DIR_2 - 126 + 8, y + 72, 8, 14);
								}
								draw_kazu_str_sub(app, wep_str_tbl[icon_no - 60], 1, x + 366 - 80 - 126, y + 72, 1, 8, KEY_DIR_2);
								wk = get_have_wep_atk(app, (int) app.have_item_list[draw_type_wk], 2);
								if (wk > 0)
								{
									if (japan)
									{
										drawString_sub(app, "＋", x + 366 - USER_KEY_BUTTON_MAX - 121, y + 72, 8);
									}
									else
									{
										drawString_sub(app, "+", x + 366 - USER_KEY_BUTTON_MAX - 121, y + 72, 8);
									}
									draw_kazu_str_sub(app, wk, 1, x + 366 - 130, y + 72, 1, 8, KEY_DIR_2);
								}
								if (app.shop_price_list[draw_type_wk] >= 0)
								{
									draw_kazu_str_sub(app, app.shop_price_list[draw_type_wk], 1, x + 372, y + 71, 1, 8, KEY_DIR_2);
								}
								else
								{
									minus_draw_str(app, x + 372, y + 71, 5, 1, 8, KEY_DIR_2);
								}
								__setColor(app, 16759296);
								if (japan)
								{
									drawString_sub(app, "Ｇ", x + 372 + KEY_DIR_2 + 5, y + 71, 8);
								}
								else
								{
									drawString_sub(app, "G", x + 372 + KEY_DIR_2 + 5, y + 71, 8);
								}
								s_color = (short) (app.scr_hensu[1700 + app.have_item_list[draw_type_wk]] >> 8 & 255);
								if (get_wep_param(app, s_color, 14) != 0)
								{
									draw_ptn(app, 259, x + 390 + 3, y + KEY_DIR_23);
								}
								else
								{
									if (app.shop_buy_num_list[draw_type_wk] != 0)
									{
										__setColor(app, 16713472);
										_fillRect(x + 390 + 6, y + KEY_DIR_23 + 6, KEY_DIR_2, KEY_DIR_2);
									}
									draw_ptn(app, 238, x + 390, y + KEY_DIR_23);
								}
							}
							else
							{
								if ((item_dat_tbl[icon_no][0] & 1) != 0)
								{
									if (japan)
									{
										drawString_sub(app, "ＡＴＫ", x + 270, y + 60, 8, KEY_DIR_6);
										draw_kazu_str_sub(app, wep_str_tbl[icon_no - 60], 1, x + 372, y + 60, 1, 8, KEY_DIR_2);
									}
									else
									{
										drawString_sub(app, "ATK", x + 270 + 8, y + 60, 8, 14);
										draw_kazu_str_sub(app, wep_str_tbl[icon_no - 60], 1, x + 372, y + 60, 1, 8, KEY_DIR_2);
									}
									// wk and sel are the counts returned with flag 0 and flag 1.
									// Mode 8 shows wk - sel and wk; other modes show sel before
									// the slash and wk after it.
									wk = get_have_wep_num(app, icon_no, 0);
									sel = get_have_wep_num(app, icon_no, 1);
								}
								else
								{
									if (japan)
									{
										drawString_sub(app, "ＤＥＦ", x + 270, y + 60, 8, KEY_DIR_6);
									}
									else
									{
										drawString_sub(app, "DEF", x + 270 + 8, y + 60, 8, 14);
									}
									draw_kazu_str_sub(app, amr_def_tbl[icon_no - 172], 1, x + 372, y + 60, 1, 8, KEY_DIR_2);
									wk = get_have_item_num(app, icon_no, 0);
									sel = get_have_item_num(app, icon_no, 1);
								}
								if (app.shop_mode == 8)
								{
									if (japan)
									{
										drawString_sub(app, "装備中", x + 60, y + 60, 8);
										draw_kazu_str_sub(app, wk - sel, 1, x + 60 + 90, y + 60, 1, 8, KEY_DIR_2);
										drawString_sub(app, "総数", x + 178, y + 60, 8);
										draw_kazu_str_sub(app, wk, 1, x + 178 + 70, y + 60, 1, 8, KEY_DIR_2);
									}
									else
									{
										drawString_sub(app, "Equip", x + 60, y + 60, 8);
										draw_kazu_str_sub(app, wk - sel, 1, x + 60 + 90, y + 60, 1, 8, KEY_DIR_2);
										drawString_sub(app, "Total: ", x + 178, y + 60, 8);
										draw_kazu_str_sub(app, wk, 1, x + 178 + 70, y + 60, 1, 8, KEY_DIR_2);
									}
								}
								else if (japan)
								{
									if ((item_dat_tbl[icon_no][0] & 1) != 0)
									{
										drawString_sub(app, "所持数", x + 84 - KEY_DIR_9, y + 60, 8);
										draw_kazu_str_sub(app, wk, 1, x + 240, y + 60, 1, 8, KEY_DIR_2);
										drawString_sub(app, "／", x + 240 - KEY_DIR_18 - 4 - KEY_DIR_4, y + 60, 8);
										draw_kazu_str_sub(app, sel, 1, x + 240 - KEY_DIR_SHARP - 8 - KEY_DIR_4, y + 60, 1, 8, KEY_DIR_2);
									}
									else
									{
										drawString_sub(app, "所持数", x + 84, y + 60, 8);
										draw_kazu_str_sub(app, wk, 1, x + 240, y + 60, 1, 8, KEY_DIR_2);
										drawString_sub(app, "／", x + 240 - KEY_DIR_18 - 4, y + 60, 8);
										draw_kazu_str_sub(app, sel, 1, x + 240 - KEY_DIR_SHARP - 8, y + 60, 1, 8, KEY_DIR_2);
									}
								}
								else if ((item_dat_tbl[icon_no][0] & 1) != 0)
								{
									drawString_sub(app, "Stock: ", x + 84 - KEY_DIR_9, y + 60, 8);
									draw_kazu_str_sub(app, wk, 1, x + 240, y + 60, 1, 8, KEY_DIR_2);
									drawString_sub(app, "/", x + 240 - KEY_DIR_18 - 4 - KEY_DIR_4, y + 60, 8);
									draw_kazu_str_sub(app, sel, 1, x + 240 - KEY_DIR_SHARP - 8 - KEY_DIR_4, y + 60, 1, 8, KEY_DIR_2);
								}
								else
								{
									drawString_sub(app, "Stock: ", x + 84, y + 60, 8);
									draw_kazu_str_sub(app, wk, 1, x + 240, y + 60, 1, 8, KEY_DIR_2);
									drawString_sub(app, "/", x + 240 - KEY_DIR_18 - 4, y + 60, 8);
									draw_kazu_str_sub(app, sel, 1, x + 240 - KEY_DIR_SHARP - 8, y + 60, 1, 8, KEY_DIR_2);
								}
							}
						}
						else if (app.shop_mode == 8 && (item_dat_tbl[icon_no][0] & 260) != 0)
						{
							if (japan)
							{
								drawString_sub(app, "装備中", x + 84, y + 60, 8);
								draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 0) - get_have_item_num(app, icon_no, 1), 1, x + 84 + 90, y + 60, 1, 8, KEY_DIR_2);
								drawString_sub(app, "総数", x + 84 + 90 + KEY_DIR_26, y + 60, 8);
								draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 0), 1, x + 84 + 90 + KEY_DIR_26 + 70, y + 60, 1, 8, KEY_DIR_2);
							}
							else
							{
								drawString_sub(app, "Equip", x + 84, y + 60, 8);
								draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 0) - get_have_item_num(app, icon_no, 1), 1, x + 84 + 90, y + 60, 1, 8, KEY_DIR_2);
								drawString_sub(app, "Total: ", x + 84 + 90 + KEY_DIR_6, y + 60, 8);
								draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 0), 1, x + 84 + 90 + KEY_DIR_26 + 80, y + 60, 1, 8, KEY_DIR_2);
							}
						}
						else
						{
							// Shows the owned count; items with bits 260 also show the flag-1
							// count before a slash. Mode-8 bundles larger than 1 show the set size
							// from kakin_item_para column 3.
							draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 0), 1, x + 240, y + 60, 1, 8, KEY_DIR_2);
							if ((item_dat_tbl[icon_no][0] & 260) != 0)
							{
								if (japan)
								{
									drawString_sub(app, "／", x + 240 - KEY_DIR_18 - 4, y + 60, 8);
								}
								else
								{
									drawString_sub(app, "/", x + 240 - KEY_DIR_18 - 4, y + 60, 8);
								}
								draw_kazu_str_sub(app, get_have_item_num(app, icon_no, 1), 1, x + 240 - KEY_DIR_SHARP - 8, y + 60, 1, 8, KEY_DIR_2);
							}
							else if (app.shop_mode == 8 && kakin_item_para[draw_type_wk, 3] > 1)
							{
								if (japan)
								{
									drawString_sub(app, kakin_item_para[draw_type_wk, 3] + "個セット", x + 290, y + 60, 8);
								}
								else
								{
									drawString_sub(app, kakin_item_para[draw_type_wk, 3] + " Count-Set", x + 290, y + 60, 8);
								}
							}
							if (japan)
							{
								drawString_sub(app, "所持数", x + 84, y + 60, 8);
							}
							else
							{
								drawString_sub(app, "Stock: ", x + 84, y + 60, 8);
							}
						}
						// The price row is skipped only for weapon selling, which drew it inline.
						// A negative price is drawn by minus_draw_str, and the suffix depends on
						// shop_mode: 8, 4, or any other.
						if (app.shop_mode != 1 || app.shop_sell_type != 0)
						{
							if (app.shop_price_list[draw_type_wk] >= 0)
							{
								draw_kazu_str_sub(app, app.shop_price_list[draw_type_wk], 1, x + 372, y + KEY_DIR_13, 1, 8, KEY_DIR_2);
							}
							else
							{
								minus_draw_str(app, x + 372, y + KEY_DIR_13, 5, 1, 8, KEY_DIR_2);
							}
							if (app.shop_mode == 8)
							{
								__setColor(app, 16759296);
								if (japan)
								{
									drawString_sub(app, "Ｐ", x + 372 + KEY_DIR_2 + 5, y + KEY_DIR_13, 8);
								}
								else
								{
									drawString_sub(app, "P", x + 372 + KEY_DIR_2 + 5, y + KEY_DIR_13, 8);
								}
							}
							else if (app.shop_mode == 4)
							{
								__setColor(app, 16759296);
								if (japan)
								{
									drawString_sub(app, "枚", x + 372 + KEY_DIR_2 + 7, y + KEY_DIR_13, 8);
								}
								else
								{
									drawString_sub(app, " ", x + 372 + KEY_DIR_2 + 7, y + KEY_DIR_13, 8);
								}
							}
							else
							{
								__setColor(app, 16759296);
								if (japan)
								{
									drawString_sub(app, "Ｇ", x + 372 + KEY_DIR_2 + 5, y + KEY_DIR_13, 8);
								}
								else
								{
									drawString_sub(app, "G", x + 372 + KEY_DIR_2 + 5, y + KEY_DIR_13, 8);
								}
							}
						}
					}
					else if (draw_type == KEY_DIR_4)
					{
						draw_ptn_sub2(app, get_skill_icon(icon_no), x + KEY_DIR_SC_DN, y + KEY_DIR_3, 60, 60, 0, 100, black, 0, 0, 0, 0, 0, 0);
						drawString_sub(app, draw_str_tbl[icon_no], x + KEY_DIR_SHARP + 5, y + 11, 8);
						if (japan)
						{
							drawString_sub(app, "コスト：" + get_str_large_num(app, skl_cost_tbl[icon_no], 1), x + 261 - KEY_DIR_SC_UP, y + 11 + KEY_DIR_16, 8);
						}
						else
						{
							drawString_sub(app, "Cost: " + get_str_large_num(app, skl_cost_tbl[icon_no], 1), x + 261 - KEY_DIR_SC_UP, y + 11 + KEY_DIR_16, 8);
						}
					}
					// Registers the region id sys_key_st + slot at the unshifted position. While
					// sliding, draw_flg is 1, so neither page registers regions.
					if (sys_key_st >= 0 && draw_flg == 0)
					{
						sys_key_req(sys_key_st + cha_no, draw_x, draw_y, wh, ht, 1, 2);
					}
				}
				draw_type_wk++;
			}
		}
		// Ends the zoomed request and turns clipping back on, matching the setup at the start of
		// sliding.
		if (app.menu_pos_add_x != 0)
		{
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
	}
}
