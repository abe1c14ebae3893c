public partial class gameSystem
{
	void menu_custom_draw(GameLib app)
	{
		int		i;
		int		x;
		int		y;
		int		j;
		int		a;
		int		b;
		int		c;
		int		opt;
		int		work;
		int[]	tbl_ofs_y = {				 KEY_DIR_19,							 KEY_DIR_20,							 KEY_DIR_MOVE};
		string[]	menu_str = { "武器の強化", "付与効果の移植", "お気に入り設定" };
		string[]	e_menu_str = { "Upgrade", "Transfer effect", "Favorite Settings" };

		// selEqu selects the screen level: 0 draws the three mode tabs and the prompt, any other
		// value draws the weapon lists for mode selGrp (0 upgrade, 1 transfer, 2 favorites). At 2,
		// the chosen base weapon is shown above a list of materials held in shop_item_list.
		if ( app.selEqu == 0 )
		{
			for ( i = 0; i < 3; i++ )
			{
				// The tabs sit 300 pixels apart, and each 274-pixel box is drawn centred on x +
				// 137.
				x = KEY_DIR_30 + i * 300;
				y = 100;

				__setColor(app, 16777215);

				work = 0;
				opt = KEY_DIR_2;

				a = 100;
				if ( i == app.selGrp && app.sys_save[KEY_DIR_17] != 0 && app.selOptSta == 0 )
				{
					work = 4;
					opt |= 16384;

					__setColor(app, 16776960);
				}
				window_draw(app, x, y, 274, 70, opt, work, a);

				if ( japan )
					drawString_sub(app, menu_str[i], x + 137, y + KEY_DIR_10, 9);
				else
					drawString_sub(app, e_menu_str[i], x + 137, y + KEY_DIR_10, 9);

				if ( i == app.selGrp )
					window_draw(app, x - 6, y - 6, 286, 82, SYS_KEY_BUTTON_ON, 11, 100);

				// Registers each tab's rectangle as key code 14, 15 or 16, in the same order as
				// the tab index.
				sys_key_req(14 + i, x, y, 274, 70, 1, 2);
			}

			if ( japan )
			{
				// tbl_ofs_y maps the tab index to a row of the prompt string tables. The favorites
				// tab uses the _sub variant with a fixed count of 4, while the other tabs pass
				// player_max. The cursor is passed as show_chr only while selOptSta is non-zero;
				// otherwise -1 is passed.
				if ( app.selGrp != 2 )
				{
					sel_window_draw(app, 8, 205, menu_sel_str_tbl[tbl_ofs_y[app.selGrp]], menu_sel_ans_str_tbl[tbl_ofs_y[app.selGrp]], app.player_max, app.selOptSta != 0 ? app.show_chr : -1, KEY_DIR_3, 0);
				}
				else
				{
					sel_window_draw_sub(app, 8, 205, menu_sel_str_tbl[tbl_ofs_y[app.selGrp]], menu_sel_ans_str_tbl[tbl_ofs_y[app.selGrp]], null, 4, app.selOptSta != 0 ? app.show_chr : -1, KEY_DIR_3, 0, 0, 1);
				}
			}
			else
			{
				if ( app.selGrp != 2 )
				{
					sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[tbl_ofs_y[app.selGrp]], e_menu_sel_ans_str_tbl[tbl_ofs_y[app.selGrp]], app.player_max, app.selOptSta != 0 ? app.show_chr : -1, KEY_DIR_3, 0);
				}
				else
				{
					sel_window_draw_sub(app, 8, 205, e_menu_sel_str_tbl[tbl_ofs_y[app.selGrp]], e_menu_sel_ans_str_tbl[tbl_ofs_y[app.selGrp]], null, 4, app.selOptSta != 0 ? app.show_chr : -1, KEY_DIR_3, 0, 0, 1);
				}
			}
		}
		else
		{
			window_draw(app, 6, 8, 948, KEY_DIR_27, 4, 1, 100);

			__setColor(app, 16777215);
			setShadowColor(app, 0);
			if ( japan )
			{
				if ( app.selGrp == 2 )
				{
					drawString_sub(app, "お気に入り武器", KEY_DIR_ALL, KEY_DIR_2, 8);
				}
				else
				{
					drawString_sub(app, "ベース武器", KEY_DIR_ALL, KEY_DIR_2, 8);
				}
			}
			else
			{
				if ( app.selGrp == 2 )
				{
					drawString_sub(app, "Favorite Weapons", KEY_DIR_ALL, KEY_DIR_2, 8);
				}
				else
				{
					drawString_sub(app, "Base weapon", KEY_DIR_ALL, KEY_DIR_2, 8);
				}
			}

			// Makes the whole screen, shifted by the screen offsets, the drag area, so list flicks
			// work anywhere.
			drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

			if ( app.selGrp == 0 || app.selGrp == 2 )
			{
				window_draw(app, 6, 61, 948, 86, 4, 4, 100);

				if ( app.selEqu == 2 )
				{
					wep_name_draw(app, app.have_item_list[app.itemIdx], 480, KEY_DIR_2, 0, 9);

					// Item IDs of 150 and above read their icon item from scr_hensu[514 + id -
					// 150] and their option value from scr_hensu[1694 + id - 150]. Lower IDs pack
					// both into scr_hensu[1700 + id]: low byte + 60 gives the item, and the next
					// byte gives the option value. For example, a packed value of 0x0305 gives
					// item 65 and option 3.
					if ( app.have_item_list[app.itemIdx] >= 150 )
					{
						j = get_item_icon(app.scr_hensu[514 + (app.have_item_list[app.itemIdx] - 150)]);

						work = app.scr_hensu[1694 + (app.have_item_list[app.itemIdx] - 150)];
					}
					else
					{
						j = (short)(app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] & 255) + 60;

						j = get_item_icon(j);

						work = (short)((app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] >> 8) & 255);
					}
					draw_ptn_sub2(app, j, KEY_DIR_13, 66, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);

					draw_ptn(app, 348, KEY_DIR_8, 118);

					if ( app.have_item_list[app.itemIdx] >= 150 )
					{
						j = get_equ_wep_atk(app, app.have_item_list[app.itemIdx] - 150, 2);
						if ( j > 0 )
						{
							if ( japan )
								drawString_sub(app, "＋", 71, 76, 8);
							else
								drawString_sub(app, "+", 71, 76, 8);

							draw_kazu_str_sub(app, j, 1, 135, 76, 1, 8, KEY_DIR_2);
						}

						c = get_equ_wep_next_exp(app, app.have_item_list[app.itemIdx] - 150, app.custom_add_lv);
					}
					else
					{
						j = get_have_wep_atk(app, app.have_item_list[app.itemIdx], 2);
						if ( j > 0 )
						{
							if ( japan )
								drawString_sub(app, "＋", 71, 76, 8);
							else
								drawString_sub(app, "+", 71, 76, 8);

							draw_kazu_str_sub(app, j, 1, 135, 76, 1, 8, KEY_DIR_2);
						}

						c = get_have_wep_next_exp(app, app.have_item_list[app.itemIdx], app.custom_add_lv);
					}

					i = get_wep_param(app, work, 1);

					if ( app.custom_add_lv > 0 )
					{
						// The pending level "+n" is drawn after any existing bonus. When a bonus
						// is shown, j becomes 5, so the pending text moves 5 KEY_DIR_2 units to
						// the right. When there is no bonus, it starts at x 75.
						if ( j != 0 )
							j = 5;

						__setColor(app, 65535);
						if ( japan )
							drawString_sub(app, "＋", 71 + KEY_DIR_2 * j + 4, 76, 8);
						else
							drawString_sub(app, "+", 71 + KEY_DIR_2 * j + 4, 76, 8);

						draw_kazu_str_sub(app, app.custom_add_lv, 1, 71 + KEY_DIR_2 * (j + 4), 76, 1, 8, KEY_DIR_2);
					}
					__setColor(app, 16777215);
					// When i plus the pending levels reaches 999, placeholder strings replace both
					// experience numbers.
					if ( i + app.custom_add_lv >= 999 )
					{
						minus_draw_str(app, 137, 113, 3, 1, 8, KEY_DIR_2);
						if ( japan )
							drawString_sub(app, "／", 157, 113, 8);
						else
							drawString_sub(app, "/", 157, 113, 8);
						minus_draw_str(app, 209, 113, 3, 1, 8, KEY_DIR_2);
					}
					else
					{
						// Shown experience = base + added − removed. For example, 40 + 25 − 5
						// gives 60, which is drawn against the next-level requirement c.
						j = app.custom_base_exp + app.custom_add_exp - app.custom_sub_exp;

						draw_kazu_str_sub(app, j, 1, 137, 113, 1, 8, KEY_DIR_2);
						if ( japan )
							drawString_sub(app, "／", 157, 113, 8);
						else
							drawString_sub(app, "/", 157, 113, 8);
						draw_kazu_str_sub(app, c, 1, 209, 113, 1, 8, KEY_DIR_2);
					}
					wep_option_draw(app, 257, 61, work, 1);

					// The page count is rounded up: (count + 5) / 6, so 13 entries make 3 pages.
					// During a flick, the page comes from menu_flick_jump_idx and the horizontal
					// slide is not applied. Otherwise the page is menu_idx_start / 6, offset by
					// menu_pos_add_x.
					if ( app.menu_flick_jump_idx >= 0 )
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.mnuMax + 6 - 1) / 6, app.menu_flick_jump_idx / 6, 0, 960);
					else
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.mnuMax + 6 - 1) / 6, app.menu_idx_start / 6, app.menu_pos_add_x, 960);

					if ( japan )
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.shop_item_list, item_nam_tbl, app.menu_idx_start, 6, app.mnuMax, 2, app.menu_csr, 0, KEY_DIR_1, 0, 14);
					else
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.shop_item_list, e_item_nam_tbl, app.menu_idx_start, 6, app.mnuMax, 2, app.menu_csr, 0, KEY_DIR_1, 0, 14);

					// Scroll arrows and their touch areas appear only when there is more than one
					// page of 6. sysTim / 4 % 4 steps through 0..3 every four ticks, so the left
					// arrow bobs between x 10 and 7 and the right arrow between 900 and 903.
					if ( app.mnuMax > 6 )
					{
						draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);

						draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
					}
				}
				else
				{
					if ( app.menu_flick_jump_idx >= 0 )
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.have_item_list_max + 6 - 1) / 6, app.menu_flick_jump_idx / 6, 0, 960);
					else
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.have_item_list_max + 6 - 1) / 6, app.itemIdxSta / 6, app.menu_pos_add_x, 960);

					if ( japan )
					{
						// Favorites mode passes 143 where the base-weapon list passes 14, so this
						// list call differs between modes only in that argument.
						if ( app.selGrp == 2 )
							item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 143, 0, 14);
						else
							item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 14, 0, 14);
					}
					else
					{
						if ( app.selGrp == 2 )
							item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, e_item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 143, 0, 14);
						else
							item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, e_item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 14, 0, 14);
					}

					if ( app.have_item_list_max > 6 )
					{
						draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);

						draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
					}
				}

				__setColor(app, 16777215);
				if ( app.selEqu == 2 )
				{
					window_draw(app, 206, 569, 548, KEY_DIR_29, 4, 4, 100);

					if ( japan )
					{
						drawString_sub(app, "素材となる武器を選択してください（複数可）", 480, 578, 9);
					}
					else
					{
						drawString_sub(app, "Select material weapon(s) to be used. (Multiple: OK)", 480, 578, 9);
					}

					j = 8;
					work = 0;
					// The confirm button is highlighted only when selOpt is non-zero and the
					// sys_save flag is set. Flag 16384 is cleared again while a dialog (selSys
					// non-zero) is open, although the colour and style stay.
					if ( app.selOpt != 0 && app.sys_save[KEY_DIR_17] != 0 )
					{
						j |= 16384;
						work = 4;
						__setColor(app, 16776960);
						if ( app.selSys != 0 )
							j &= ~16384;
					}

					draw_win_cur_area(app, KEY_DIR_25, 555, 140, 70, j, work, 100, 20);

					// With shop_all_price at zero or below, the button reads "Select All" in the
					// second colour. Otherwise it reads "Confirm".
					if ( app.shop_all_price <= 0 )
					{
						__setColor(app, 65535);

						if ( japan )
						{
							drawString_sub(app, "全選択", 109, 577, 9);
						}
						else
						{
							drawString_sub(app, "Select All", 109, 577, 9);
						}
					}
					else
					{
						if ( japan )
						{
							drawString_sub(app, "決\u3000定", 109, 577, 9);
						}
						else
						{
							drawString_sub(app, "Confirm", 109, 577, 9);
						}
					}
				}
				else
				{
					if ( app.selGrp == 2 )
					{
						window_draw(app, 206, 569, 548, KEY_DIR_29, 4, 1, 100);

						if ( japan )
						{
							drawString_sub(app, "お気に入り登録する武器を選択してください", 480, 578, 9);
						}
						else
						{
							drawString_sub(app, "Select a favorite weapon to register.", 480, 578, 9);
						}
					}
					else
					{
						window_draw(app, 236, 569, 488, KEY_DIR_29, 4, 1, 100);

						if ( japan )
						{
							drawString_sub(app, "ベースとなる武器を選択してください", 480, 578, 9);
						}
						else
						{
							drawString_sub(app, "Select a base weapon.", 480, 578, 9);
						}
					}

					if ( app.have_item_list_max > 0 )
					{
						if ( app.have_item_list[app.itemIdx] >= 150 )
						{
							b = app.scr_hensu[514 + (app.have_item_list[app.itemIdx] - 150)];
						}
						else
						{
							b = (short)(app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] & 255) + 60;
						}

						for ( i = 0; i < 2; i++ )
							drawString_sub(app, get_quest_setumei_chg(app, japan ? item_setumei_tbl[(b << 1) + i] : e_item_setumei_tbl[(b << 1) + i]), 480, i * KEY_DIR_18 + 76 - 6, 9);
					}
				}

				// Any non-zero selSys dims the whole 960×640 screen before the dialog is drawn.
				// States 1 and 2 show the yes/no confirmation with the material warning. Higher
				// states show the result message.
				if ( app.selSys != 0 )
				{
					fillRectRGB(0, 0, 960, 640, 2130706432, 0, 1);

					if ( app.selSys < 3 )
					{
						if ( japan )
							sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_21], menu_sel_ans_str_tbl[KEY_DIR_21], 2, app.selAsk, 14, 0);
						else
							sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_21], e_menu_sel_ans_str_tbl[KEY_DIR_21], 2, app.selAsk, 14, 0);

						__setColor(app, 16711680);
						if ( japan )
						{
							drawString_sub(app, "（素材武器は合成してしまうと消えてしまいます）", 480, 267, 9);
						}
						else
						{
							drawString_sub(app, "(Material weapon(s) will disappear when synthesized.)", 480, 267, 9);
						}
					}
					else
					{
						window_draw(app, 8, 205, 944, 230, 8, 5, 100);

						__setColor(app, 16777215);
						setShadowColor(app, 0);
						if ( japan )
						{
							drawString_sub(app, "合成しました。", 480, 307, 9);
						}
						else
						{
							drawString_sub(app, "Synthesized.", 480, 307, 9);
						}
						draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
						// Registers the full screen as key 14, so any touch on the result message
						// is handled as that key.
						sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
					}
				}
			}
			else
			{
				if ( app.selEqu == 2 )
				{
					window_draw(app, 6, 61, 747, 86, 4, 4, 100);
					wep_name_draw(app, app.have_item_list[app.itemIdx], 480, KEY_DIR_2, 0, 9);

					if ( app.have_item_list[app.itemIdx] >= 150 )
					{
						work = app.scr_hensu[1694 + (app.have_item_list[app.itemIdx] - 150)];
					}
					else
					{
						work = (short)((app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] >> 8) & 255);
					}
					// Transfer passes mode 2 to wep_option_draw at the window's origin, while
					// upgrade passes mode 1 at x 257.
					wep_option_draw(app, 6, 61, work, 2);

					if ( app.menu_flick_jump_idx >= 0 )
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.mnuMax + 6 - 1) / 6, app.menu_flick_jump_idx / 6, 0, 960);
					else
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.mnuMax + 6 - 1) / 6, app.menu_idx_start / 6, app.menu_pos_add_x, 960);

					if ( japan )
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.shop_item_list, item_nam_tbl, app.menu_idx_start, 6, app.mnuMax, 2, app.menu_csr, 0, KEY_DIR_2, 0, 14);
					else
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.shop_item_list, e_item_nam_tbl, app.menu_idx_start, 6, app.mnuMax, 2, app.menu_csr, 0, KEY_DIR_2, 0, 14);

					if ( app.mnuMax > 6 )
					{
						draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);

						draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
					}
				}
				else
				{
					window_draw(app, 6, 61, 948, 86, 4, 4, 100);

					if ( app.menu_flick_jump_idx >= 0 )
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.have_item_list_max + 6 - 1) / 6, app.menu_flick_jump_idx / 6, 0, 960);
					else
						page_window_draw(app, 480, 174, KEY_DIR_14, KEY_DIR_22, (app.have_item_list_max + 6 - 1) / 6, app.itemIdxSta / 6, app.menu_pos_add_x, 960);

					if ( japan )
					{
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 14, 0, 14);
					}
					else
					{
						item_list_draw2(app, KEY_DIR_25, 211, 430, 102, 451, 111, app.have_item_list, e_item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, app.itemIdx, 0, 14, 0, 14);
					}

					if ( app.have_item_list_max > 6 )
					{
						draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);

						draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
						sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
					}
				}

				__setColor(app, 16777215);
				if ( app.selEqu == 2 )
				{
					window_draw(app, 236, 569, 488, KEY_DIR_29, 4, 4, 100);

					if ( japan )
					{
						drawString_sub(app, "素材となる武器を選択してください", 480, 578, 9);
					}
					else
					{
						drawString_sub(app, "Select the weapons to be used.", 480, 578, 9);
					}

					j = 8;
					work = 0;
					if ( app.selOpt != 0 && app.sys_save[KEY_DIR_17] != 0 )
					{
						j |= 16384;
						work = 4;
						__setColor(app, 16776960);
						if ( app.selSys != 0 )
							j &= ~16384;
					}

					// The filter box's last argument is KEY_DIR_6 only while no dialog is open,
					// and 0 otherwise.
					draw_win_cur_area(app, 760, 61, 188, 86, j, work, 100, (long)(app.selSys == 0 ? KEY_DIR_6 : 0));

					if ( japan )
					{
						// selUse 0 means every transferable weapon. Any other value is a 1-based
						// index into wep_para_use_tbl, whose entries are in turn 1-based into the
						// effect name tables, hence both "- 1" offsets.
						if ( app.selUse == 0 )
						{
							drawString_sub(app, "移植可能な", 854, 77, 9);

							drawString_sub(app, "全ての武器", 854, 109, 9);
						}
						else
						{
							drawString_sub(app, add_para_name[wep_para_use_tbl[app.selUse - 1] - 1], 854, 77, 9);

							drawString_sub(app, "含む武器", 854, 109, 9);
						}
					}
					else
					{
						if ( app.selUse == 0 )
						{
							drawString_sub(app, "Transferable", 854, 77, 9);

							drawString_sub(app, "All weapons", 854, 109, 9);
						}
						else
						{
							drawString_sub(app, e_add_para_name[wep_para_use_tbl[app.selUse - 1] - 1], 854, 77, 9);

							drawString_sub(app, "Contained weapons", 854, 109, 9);
						}
					}
				}
				else
				{
					window_draw(app, 236, 569, 488, KEY_DIR_29, 4, 1, 100);

					if ( japan )
					{
						drawString_sub(app, "ベースとなる武器を選択してください", 480, 578, 9);
					}
					else
					{
						drawString_sub(app, "Select a base weapon.", 480, 578, 9);
					}

					if ( app.have_item_list_max > 0 )
					{
						__setColor(app, 16777215);

						if ( app.have_item_list[app.itemIdx] >= 150 )
						{
							b = app.scr_hensu[514 + (app.have_item_list[app.itemIdx] - 150)];
						}
						else
						{
							b = (short)(app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] & 255) + 60;
						}

						for ( i = 0; i < 2; i++ )
							drawString_sub(app, get_quest_setumei_chg(app, japan ? item_setumei_tbl[(b << 1) + i] : e_item_setumei_tbl[(b << 1) + i]), 480, i * KEY_DIR_18 + 76 - 6, 9);
					}
				}
				if ( app.selSys != 0 )
				{
					fillRectRGB(0, 0, 960, 640, 2130706432, 0, 1);
					// Confirmation states (below 3, and 6 or above) redraw the title and base
					// weapon on top of the dimmed screen. States 3–5 only show a message box.
					if ( app.selSys < 3 || app.selSys >= 6 )
					{
						window_draw(app, 6, 8, 948, KEY_DIR_27, 4, 1, 100);

						window_draw(app, 106, 61, 747, 86, 4, 4, 100);

						__setColor(app, 16777215);
						if ( japan )
						{
							drawString_sub(app, "ベース武器", KEY_DIR_ALL, KEY_DIR_2, 8);
						}
						else
						{
							drawString_sub(app, "Base weapon: ", KEY_DIR_ALL, KEY_DIR_2, 8);
						}
						wep_name_draw(app, app.have_item_list[app.itemIdx], 480, KEY_DIR_2, 0, 9);

						if ( app.have_item_list[app.itemIdx] >= 150 )
						{
							work = app.scr_hensu[1694 + (app.have_item_list[app.itemIdx] - 150)];
						}
						else
						{
							work = (short)((app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] >> 8) & 255);
						}
						wep_option_draw(app, 106, 61, work, 2);

						window_draw(app, 236, 569, 488, KEY_DIR_29, 4, 1, 100);

						if ( app.shop_item_list[app.menu_csr] == 9999 )
						{
							if ( japan )
							{
								if ( app.selSys == 6 )
									sel_window_draw_sub(app, 8, 205, menu_sel_str_tbl[KEY_DIR_MENU], menu_sel_ans_str_tbl[KEY_DIR_MENU], null, app.selPos, app.selItm, 14, 0, 1, 0);
								else
									sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_23], menu_sel_ans_str_tbl[KEY_DIR_23], 2, app.selAsk, 14, 0);
							}
							else
							{
								if ( app.selSys == 6 )
									sel_window_draw_sub(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_MENU], e_menu_sel_ans_str_tbl[KEY_DIR_MENU], null, app.selPos, app.selItm, 14, 0, 1, 0);
								else
									sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_23], e_menu_sel_ans_str_tbl[KEY_DIR_23], 2, app.selAsk, 14, 0);
							}

							if ( japan )
							{
								__setColor(app, 16711680);
								drawString_sub(app, "（効果の削除を行うと、やり直す事はできません）", 480, 267, 9);

								__setColor(app, 16777215);
								drawString_sub(app, "今回削除される効果", 480, 578, 9);
							}
							else
							{
								__setColor(app, 16711680);
								drawString_sub(app, "(Deleted effects will be permanent.)", 480, 267, 9);

								__setColor(app, 16777215);
								drawString_sub(app, "Effects to be deleted: ", 480, 578, 9);
							}
						}
						else
						{
							if ( japan )
							{
								sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_22], menu_sel_ans_str_tbl[KEY_DIR_22], 2, app.selAsk, 14, 0);
							}
							else
							{
								sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_22], e_menu_sel_ans_str_tbl[KEY_DIR_22], 2, app.selAsk, 14, 0);
							}

							if ( japan )
							{
								__setColor(app, 16711680);
								drawString_sub(app, "（素材武器は移植してしまうと消えてしまいます）", 480, 267, 9);

								__setColor(app, 16777215);
								drawString_sub(app, "今回追加される効果", 480, 578, 9);
							}
							else
							{
								__setColor(app, 16711680);
								drawString_sub(app, "(Material weapons will disappear when transferred.)", 480, 267, 9);

								__setColor(app, 16777215);
								drawString_sub(app, "Effects to be added: ", 480, 578, 9);
							}

							if ( app.shop_item_list[app.menu_csr] >= 150 )
							{
								work = app.scr_hensu[1694 + (app.shop_item_list[app.menu_csr] - 150)];
							}
							else
							{
								work = (short)((app.scr_hensu[1700 + app.shop_item_list[app.menu_csr]] >> 8) & 255);
							}
						}

						// b counts the entries of slot_param_lv[0..3] that are 0 or above. The
						// drawing loop then reads slot_param_lv[0..b-1], so the valid entries must
						// come first.
						b = 0;
						for ( i = 0; i < 4; i++ )
						{
							if ( app.slot_param_lv[i] >= 0 )
							{
								b++;
							}
						}

						__setColor(app, 16777215);
						for ( i = 0; i < b; i++ )
						{
							// The b slot boxes are 160 pixels apart and centred on 480: x = 401 −
							// (b−1)·80 + i·160. With b = 2 this gives 321 and 481.
							window_draw(app, 401 - (b - 1) * 80 + i * 160, 479, 158, 86, 4, 4, 100);

							if ( japan )
							{
								// Slot numbers start at shop_all_price + 1 and count up across the
								// shown boxes.
								drawString_sub(app, string.Format("スロット{0}", get_str_large_num(app, app.shop_all_price + i + 1, 1)), 480 - (b - 1) * 80 + i * 160, 494, 9);
							}
							else
							{
								drawString_sub(app, string.Format("Slot {0}", get_str_large_num(app, app.shop_all_price + i + 1, 1)), 480 - (b - 1) * 80 + i * 160, 494, 9);
							}

							// Reads the slot's icon index (parameter 10 + level), which is 1-based
							// into para_icon_tbl, then its percentage value (parameter 2 + level).
							a = get_wep_param(app, work, 10 + app.slot_param_lv[i]);
							draw_ptn_sub(app, para_icon_tbl[a - 1], 425 - (b - 1) * 80 + i * 160, 521, 100, 100, 0);

							a = get_wep_param(app, work, 2 + app.slot_param_lv[i]);
							draw_kazu_str_sub(app, a, 1, 498 - (b - 1) * 80 + i * 160, 532, 1, 8, KEY_DIR_2);

							drawString_sub(app, "％", 518 - (b - 1) * 80 + i * 160, 532, 8);
						}
					}
					else
					{
						window_draw(app, 8, 205, 944, 230, 8, 5, 100);

						// State 4 reports no free slot and state 5 reports nothing to delete. The
						// remaining state (3) reports deletion or transfer, following the same
						// 9999 check.
						if ( app.selSys == 4 )
						{
							__setColor(app, 16777215);
							setShadowColor(app, 0);
							if ( japan )
							{
								drawString_sub(app, "空きスロットがありません。", 480, 307, 9);
							}
							else
							{
								drawString_sub(app, "No empty slots.", 480, 307, 9);
							}
						}
						else if ( app.selSys == 5 )
						{
							__setColor(app, 16777215);
							setShadowColor(app, 0);
							if ( japan )
							{
								drawString_sub(app, "削除するスロットがありません。", 480, 307, 9);
							}
							else
							{
								drawString_sub(app, "No slots to delete.", 480, 307, 9);
							}
						}
						else
						{
							__setColor(app, 16777215);
							setShadowColor(app, 0);
							if ( japan )
							{
								if ( app.shop_item_list[app.menu_csr] == 9999 )
								{
									drawString_sub(app, "削除しました。", 480, 307, 9);
								}
								else
								{
									drawString_sub(app, "移植しました。", 480, 307, 9);
								}
							}
							else
							{
								if ( app.shop_item_list[app.menu_csr] == 9999 )
								{
									drawString_sub(app, "Deleted.", 480, 307, 9);
								}
								else
								{
									drawString_sub(app, "Transferred.", 480, 307, 9);
								}
							}
						}
						draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
						sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
					}
				}
			}
		}
		return;
	}

	/// <summary>
	/// Back/cancel handler for the customization menu. It either steps back one screen level,
	/// closes a dialog, or leaves the menu.
	/// </summary>
	void menu_custom_ret(GameLib app)
	{
		if ( app.selSys == 0 )
		{
			// At the tab level, cancelling resets the shared menu state, re-initialises the parent
			// selection with selMnu, restores the title, and closes this menu.
			if ( app.selEqu == 0 )
			{
				app.sftKeyChg2 = 0;
				app.genCnt = 0;
				app.show_chr_sel = 0;

				sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
				if ( japan )
					app.menu_title = "MENU";
				else
					app.menu_title = "Menu";
				app.sub_cock_draw_cancel_flg = 0;

				kill_menu();
			}
			else if ( app.selGrp == 0 )
			{
				// Both mode branches step back one list level and clear the confirm highlight.
				// selEqu is never decremented below 0.
				if ( app.selEqu != 0 )
				{
					app.selEqu--;
					app.selOpt = 0;
				}
			}
			else
			{
				if ( app.selEqu != 0 )
				{
					app.selEqu--;
					app.selOpt = 0;
				}
			}
		}
		else
		{
			// State 3 is the finished result. custom_end is called with 0 for upgrade and 1
			// otherwise. Transfer and favorites then return to the base-weapon list (selEqu 1).
			if ( app.selSys == 3 )
			{
				if ( app.selGrp == 0 )
				{
					custom_end(app, 0);
				}
				else
				{
					custom_end(app, 1);

					app.selEqu = 1;
					app.selOpt = 0;
				}
			}
			else if ( app.selSys == 7 )
			{
				app.selSys = 6;

				return;
			}
			app.selSys = 0;
		}
		return;
	}

	/// <summary>
	/// Registers the control, draw and return handlers of the sub-menu as one menu entry.
	/// </summary>
	void menu_custom_sub_init(GameLib app)
	{
		add_menu(menu_custom_sub_ctrl, menu_custom_sub_draw, menu_custom_sub_ret);
		
		return;
	}

	/// <summary>
	/// The per-frame control handler for the sub-menu. It returns immediately, so that menu does no
	/// control work.
	/// </summary>
	void menu_custom_sub_ctrl(GameLib app)
	{
		return;
	}
}
