public partial class gameSystem
{
	/// <summary>
	/// Draws one frame of overlays and menus, selected by the bit mask flg. Each block tests its
	/// own bit, draws its part and sets the same bit in the result r. Some blocks clear bits in the
	/// local flg so that later blocks in this call are skipped. The message block ORs app.cptDrw
	/// into flg, which can switch on later blocks. The return value is r merged with whatever ended
	/// up in app.clrDrw during the call.
	/// </summary>
	private int cock_wrt(GameLib app, int flg)
	{
		int r = 0;
		int i;
		int pName;
		int u;
		int d;
		int c;
		int p;
		int q;
		// clrDrw is cleared before any drawing so that only bits written by the drawing calls made
		// in this invocation are merged into the return value at the end.
		app.clrDrw = 0;
		app.draw_name_flg = false;
		// Bit 1 draws nothing here; it is only echoed back in the result.
		if ((flg & 1) != 0) {
			r |= 1;
		}
		if ((flg & 2) != 0) {
			// The battle status strip is drawn only in the listed game phases and only while the
			// battle is still running (no result screen, no jump state 1, not ended).
			if (app.gamPha == KEY_DIR_20 || app.gamPha == KEY_DIR_ALL || app.gamPha == KEY_DIR_MAX) {
				if (!app.btl_result_flg && app.btl_jump != 1 && !app.btl_end_flg) {
					// Battle phases 8 and 9 get a near-full-screen backing window under the status
					// strip.
					if (app.btl_pha == 9 || app.btl_pha == 8) {
						window_draw(app, 0, -5, 960, 650, KEY_DIR_18, 11, 100);
					}
					// The strip's x position is centred on party size, so 1 player gives 375 and 3
					// players give 375 - 210 = 165. The y offset moves the strip up by 70 pixels
					// per remaining command_ini_wait_time tick, so it slides into place as that
					// timer counts down.
					ply_stat_one_draw_sub(app, 375 - (app.btl_ply_max - 1) * 105, -screen_ofy - app.command_ini_wait_time * 70, 1);
					// This per-frame countdown stops at zero and never wraps negative.
					if (app.draw_stat_str_chg_tim != 0) {
						app.draw_stat_str_chg_tim--;
					}
				}
			}
			// When the menu bit is also set, bit 8 is removed from flg. The message window block
			// further down is then skipped unless scr_msg_win_put_flg forces it, yet 8 is still
			// reported in r as handled.
			if ((flg & KEY_DIR_2) != 0) {
				flg &= ~8;
				r |= 8;
			}
			r |= 2;
		}
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0) {
			// The script message code is set up before the message block later in this call runs
			// scr_msg_draw for the same bit.
			scr_msg_code_set(app);
			// Only the low 7 bits of efe_draw_flg are compared; bit 128 is masked off here and
			// tested on its own in the prompt-arrow block near the end. For any of the listed
			// effect states, the message window is suppressed unless mov_next_flg is set.
			if ((app.efe_draw_flg & 0x7f) == 2 || (app.efe_draw_flg & 0x7f) == 3 || (app.efe_draw_flg & 0x7f) == 1 || (app.efe_draw_flg & 0x7f) == 14 || (app.efe_draw_flg & 0x7f) == KEY_DIR_SC_DN || (app.efe_draw_flg & 0x7f) == KEY_DIR_2 || (app.efe_draw_flg & 0x7f) == KEY_DIR_1) {
				if (!app.mov_next_flg) {
					flg &= ~8;
				}
			}
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		// scr_flg[KEY_DIR_MAX] non-zero turns on a full-screen tint in the two field phases,
		// unless bit 0x1000 of cptDrw is set. Its value minus one is used as the blend mode while
		// the tint is drawn.
		if (app.scr_flg[KEY_DIR_MAX] != 0) {
			if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26) {
				if ((app.cptDrw & 0x1000) == 0) {
					shared_data.alpha_mode = (sbyte)(app.scr_flg[KEY_DIR_MAX] - 1);
					// The tint colour is read from scr_hensu at 262. The three low bytes are kept
					// as the colour. The alpha byte is scr_flg[USER_KEY_BUTTON_MAX] read as a
					// percentage and scaled to 0..255, so 50 becomes 50 * 255 / 100 = 127.
					c = sint_get(app, app.scr_hensu, 262);
					fillRectRGB(0, 0, 960, 640, (c & 0xff) | ((c >> 8) & 0xff) << 8 | ((c >> KEY_DIR_2) & 0xff) << KEY_DIR_2 | ((app.scr_flg[USER_KEY_BUTTON_MAX] * 0xff / 100) & 0xff) << KEY_DIR_10, 0, 1);
					// The tint fades over data_FlgHalfDrawAlphaWait frames.
					// data_FlgHalfDrawAlphaWork is a fixed-point value with 4096 per unit. For
					// example, Work 0 with Add 40960 steps the percentage by 10 each frame. On the
					// last frame the value snaps exactly to data_FlgHalfDrawAlphaObj.
					if (app.data_FlgHalfDrawAlphaWait > 0) {
						if (app.data_FlgHalfDrawAlphaWait == 1) {
							app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)app.data_FlgHalfDrawAlphaObj;
							// A fade that ends at 0 percent also clears the enable flag, so the
							// tint stops being drawn on later frames.
							if (app.scr_flg[USER_KEY_BUTTON_MAX] == 0) {
								app.scr_flg[KEY_DIR_MAX] = 0;
							}
						} else {
							app.data_FlgHalfDrawAlphaWork += app.data_FlgHalfDrawAlphaAdd;
							app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)(app.data_FlgHalfDrawAlphaWork / 4096f);
						}
						app.data_FlgHalfDrawAlphaWait--;
					}
					// The blend mode is put back to 0 before flushing, so later drawing in this
					// frame is not blended with the tint mode.
					shared_data.alpha_mode = 0;
					i3d_flush(app);
					// The mini map is drawn over the tint only when no menu is open, the script
					// lock check fails, no message wait is pending and scr_hensu[301] is zero.
					if (app.mnuFlg == 0) {
						if (!Scr_lock_chk(app)) {
							if (app.scr_msg_wait == 0) {
								if (app.scr_hensu[301] == 0) {
									mini_map_draw(app);
								}
							}
						}
					}
				}
			}
		}
		// scr_flg[59] values 2 and 4 cover the whole screen in opaque black or white in the field
		// phases while no menu is open. Other values draw nothing here.
		if (app.scr_flg[59] == 2 || app.scr_flg[59] == 4) {
			if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26) {
				if (app.mnuFlg == 0) {
					if (app.scr_flg[59] == 2) {
						__setColor(app, 0x000000);
					} else {
						__setColor(app, 0xffffff);
					}
					_fillRect(0, 0, 960, 640);
				}
			}
		}
		// This block also clears 1064 from flg (1024 + 32 + 8), which removes bit 8 among others,
		// so the message window is not drawn over this menu.
		if ((flg & 67108864) != 0) {
			flg &= ~1064;
			kakin_menu_draw(app, flg);
			r |= 67108864;
		}
		// The main menu is not drawn while kakin_shop_flg is non-zero. Its bit is reported only
		// when the menu bit is not also set, because the menu block below reports that case
		// instead.
		if ((flg & KEY_DIR_18) != 0 && app.kakin_shop_flg == 0) {
			menu_main_draw(app, 0, flg);
			if ((flg & KEY_DIR_2) == 0) {
				r |= KEY_DIR_18;
			}
		}
		if ((flg & KEY_DIR_2) != 0) {
			// menu_exec runs with argument 1 after menu_main_draw has drawn, so when both bits are
			// present it is layered on top.
			menu_exec(app, 1);
			r |= KEY_DIR_2;
		}
		// Target selection screen for using an item (item_use_mode 1 or 2) or a skill (any other
		// mode). It shows party members in a row, a dialog window, and a strip with the item or
		// skill, its count or MP cost.
		if ((flg & 268443776) != 0) {
			string ia;
			string m;
			// With integer division this evaluates to (124516500 + 58982) / 65535 = 1900. The
			// constant 58982 is below 65535, so it only affects the rounding.
			int fixedScale = 1245165;
			int zoom = (fixedScale * 100 + 58982) / 65535;
			for (i = 0; i < app.player_max; i++) {
				// Members are spaced 200 pixels apart around a centre of 380. For 3 players the x
				// values are 180, 380 and 580.
				pName = 380 - 100 * (app.player_max - 1) + i * 200;
				u = 544;
				q = 0;
				// q turns on the highlight for the selected member, or for every member in modes 6
				// and 2, and only when sys_save[KEY_DIR_17] is non-zero.
				if ((app.selUse == i) || (app.item_use_mode == 6) || (app.item_use_mode == 2)) {
					if (app.sys_save[KEY_DIR_17] != 0) {
						q = 1;
					}
				}
				draw_ptn_sub2(app, 251, pName, u, zoom, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				// Modes 6 and 2 always pass 1 as the last argument, regardless of q.
				if ((app.item_use_mode == 6) || (app.item_use_mode == 2)) {
					ply_stat_one_draw(app, pName, u, i, 6, 1);
				} else {
					ply_stat_one_draw(app, pName, u, i, 6, q);
				}
				// In modes 5 and 6 an extra 90x90 window frames the member whose index equals
				// show_chr.
				if ((app.item_use_mode == 5) || (app.item_use_mode == 6)) {
					if (i == app.show_chr) {
						window_draw(app, pName, u, 90, 90, SYS_KEY_BUTTON_ON, 11, 100);
					}
				}
			}
			// While use_item_wait_cnt is non-zero, a "used up" message replaces the selection
			// dialog. Item modes 1 and 2 name the item, and the other modes show an MP shortage
			// text.
			if (app.use_item_wait_cnt != 0) {
				fillRectRGB(0, 0, 960, 544, 0x7f000000, 0, 1);
				window_draw(app, 8, 205, 944, 230, 8, 5, 100);
				setFont(0, KEY_DIR_18);
				__setColor(app, 0xff0000); // Red Text
				setShadowColor(app, 0); // Black shadow for the red text
				if (japan) {
					if (app.item_use_mode == 1 || app.item_use_mode == 2) {
						ia = item_nam_tbl[(int)app.use_item_num];
						m = string.Format("{0}を使い切りました｡", ia);
						drawString_sub(app, m, 480, 307, 9);
					} else {
						drawString_sub(app, "ＭＰが足りなくなりました。", 480, 307, 9);
					}
				} else {
					if (app.item_use_mode == 1 || app.item_use_mode == 2) {
						ia = e_item_nam_tbl[(int)app.use_item_num];
						m = string.Format("{0} used up.", ia);
						drawString_sub(app, m, 480, 307, 9);
					} else {
						drawString_sub(app, "MP insufficient.", 480, 307, 9);
					}
				}
				// The prompt arrow moves down through offsets 0..4, advancing one pixel every 4
				// sysTim ticks. The full-screen key request that follows lets any tap advance the
				// message.
				draw_ptn(app, 281, 860, 355 + app.sysTim / 4 % 5);
				sys_key_req(KEY_DIR_1, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
				// The font size is put back to the size used elsewhere after the larger font for
				// this message.
				setFont(0, KEY_DIR_10);
			} else {
				// The dialog and mode toggle are hidden while another dialog is open, but the item
				// or skill strip below is still drawn.
				if (app.dialogFlg == 0) {
					fillRectRGB(0, 0, 960, 534, 0x7f000000, 0, 1);
					if ((app.item_use_mode == 6) || (app.item_use_mode == 2)) {
						i = app.selUse;
						// With max_use_flg 2 the cursor index becomes -1, so no choice is
						// highlighted.
						if (app.max_use_flg == 2) {
							i = -1;
						}
						if (japan) {
							// The question text differs only when mode 2 uses an item whose third
							// item_dat_tbl field equals KEY_DIR_27. Both variants offer two
							// answers.
							if ((app.item_use_mode == 2) && (item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_27))
								sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_SC_UP], menu_sel_ans_str_tbl[KEY_DIR_SC_UP], 2, i, 14, 0);
							else
								sel_window_draw(app, 8, 205, menu_sel_str_tbl[11], menu_sel_ans_str_tbl[11], 2, i, 14, 0);
						} else {
							if ((app.item_use_mode == 2) && (item_dat_tbl[(int)app.use_item_num][2] == KEY_DIR_27))
								sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_SC_UP], e_menu_sel_ans_str_tbl[KEY_DIR_SC_UP], 2, i, 14, 0);
							else
								sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[11], e_menu_sel_ans_str_tbl[11], 2, i, 14, 0);
						}
					} else {
						// Flag 268435456 (part of this block's bit set) shows the genFlg character
						// panel when genFlg is non-zero, and otherwise a choice of party members.
						if ((flg & 268435456) != 0) {
							if (app.genFlg != 0) {
								window_draw(app, 8, 205, 944, 230, 8, 5, 100);
								// The sign of selOpt picks the face index: positive gives 3,
								// negative gives 1 and zero gives 0.
								p = app.selOpt > 0 ? 3 : app.selOpt < 0 ? 1 : 0;
								menu_bup_draw_sub(app, 14, 211, app.genFlg, 5, p, 0, 0, -1);
								__setColor(app, 0xffffff);
								setShadowColor(app, 0);
								drawString_sub(app, get_chr_name(app, app.genFlg), 281, 250, 8);
								for (i = 0; i < 2; i++) {
									if (japan) {
										// Each character's row holds response lines in pairs.
										// selOptSta picks the pair at index selOptSta * 2, and the
										// two lines are drawn one below the other. genFlg is
										// 1-based, so row genFlg - 1 is used.
										drawString_sub(app, get_pname_chg(app, pre_response_tbl[app.genFlg - 1][(app.selOptSta << 1) + i]), 281, 284 + i * KEY_DIR_20, 8);
									} else {
										drawString_sub(app, get_pname_chg(app, e_pre_response_tbl[app.genFlg - 1][(app.selOptSta << 1) + i]), 281, 284 + i * KEY_DIR_20, 8);
									}
								}
								draw_ptn(app, 260, 282, 356);
								draw_ptn(app, 261, 468, 356);
								// The gauge value is scr_hensu for this character plus genCnt,
								// clamped to 0..100 before both the bar and the number are drawn.
								if ((p = app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] + app.genCnt) < 0)
									p = 0;
								else if (p > 100)
									p = 100;
								stat_gage_draw(app, p, 100L, 326, 363, 4);
								draw_kazu_str_sub(app, p, 1, 548, 362, 1, 8, KEY_DIR_8);
								// The advance arrow and full-width tap area appear only when
								// selEqu is 9999 and genCnt has caught up with selOpt.
								if ((app.selEqu == 9999) && (app.genCnt == app.selOpt)) {
									draw_ptn(app, 281, 860, 355 + app.sysTim / 4 % 5);
									sys_key_req(KEY_DIR_1, -screen_ofx, 0, screen_width, 640, 1, 2);
								}
							} else if (japan) {
								sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_24], menu_sel_ans_str_tbl[KEY_DIR_24], app.player_max, app.selUse, 14, 0);
							} else {
								sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_24], e_menu_sel_ans_str_tbl[KEY_DIR_24], app.player_max, app.selUse, 14, 0);
							}
						} else {
							i = app.selUse;
							if (app.max_use_flg == 2) {
								i = -1;
							}
							if (japan) {
								sel_window_draw(app, 8, 205, menu_sel_str_tbl[10], menu_sel_ans_str_tbl[10], app.player_max, i, 14, 0);
							} else {
								sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[10], e_menu_sel_ans_str_tbl[10], app.player_max, i, 14, 0);
							}
						}
					}
					// When max_use_flg is set in item modes, a toggle between single use and use
					// all is drawn. The icon for the other mode gets the key request, and the
					// current mode's icon is framed by a window.
					if (app.max_use_flg != 0) {
						if ((app.item_use_mode == 1) || (app.item_use_mode == 2)) {
							if (app.max_use_mode == 0) {
								draw_ptn_sub(app, 150, 833, 217, 100, 100, 0);
								sys_key_req(KEY_DIR_7, 833, 217, get_ptn_width(app, 150), get_ptn_height(app, 150), 1, 2);
								__setColor(app, 0xffffff);
								setShadowColor(app, 0);
								if (japan) {
									drawString_sub(app, "単品使用モード", 733, 293, 8);
								} else {
									drawString_sub(app, "Single Use", 733, 293, 8);
								}
								i = 100;
								if (app.max_use_flg == 2) {
									if (app.sys_save[KEY_DIR_17] != 0) {
										// In state 2 with sys_save[KEY_DIR_17] set, the framed
										// icon's colour percentage comes from icade_col_par_get
										// instead of a fixed 100.
										i = icade_col_par_get();
									}
								}
								draw_ptn_sub2(app, 118, 733, 217, 100, 100, 0, 100, i, 0, 0, 0, 0, 0, 0);
								window_draw(app, 727, 211, 80, 80, SYS_KEY_BUTTON_ON, 11, 100);
							} else {
								draw_ptn_sub(app, 118, 733, 217, 100, 100, 0);
								sys_key_req(KEY_DIR_6, 733, 217, get_ptn_width(app, 118), get_ptn_height(app, 118), 1, 2);
								__setColor(app, 0xffffff);
								setShadowColor(app, 0);
								if (japan) {
									drawString_sub(app, "全品使用モード", 733, 293, 8);
								} else {
									drawString_sub(app, "Maximum Use", 733, 293, 8);
								}
								i = 100;
								if (app.max_use_flg == 2) {
									if (app.sys_save[KEY_DIR_17] != 0) {
										i = icade_col_par_get();
									}
								}
								draw_ptn_sub2(app, 150, 833, 217, 100, 100, 0, 100, i, 0, 0, 0, 0, 0, 0);
								window_draw(app, 827, 211, 80, 80, SYS_KEY_BUTTON_ON, 11, 100);
							}
						}
					}
				}
				pName = 302;
				u = 437;
				window_draw(app, pName, u, 383, 74, 8, 0, 100);
				__setColor(app, 0xffffff);
				setShadowColor(app, 0);
				if ((app.item_use_mode == 1) || (app.item_use_mode == 2)) {
					draw_ptn_sub2(app, get_item_icon(app.use_item_num), pName + KEY_DIR_SC_DN, u + KEY_DIR_3, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					// Item counts live in scr_flg in two ranges. Ids below 286 are at 660 + id,
					// and higher ids at 600 + (id - 286), so id 290 reads scr_flg[604].
					if (app.use_item_num < 286) {
						i = app.scr_flg[660 + app.use_item_num];
					} else {
						i = app.scr_flg[600 + app.use_item_num - 286];
					}
					draw_kazu_str_sub(app, i, 1, pName + 350, u + KEY_DIR_11, 1, 8, KEY_DIR_3);
					if (japan) {
						drawString_sub(app, item_nam_tbl[(int)app.use_item_num], pName + 60, u + KEY_DIR_11, 8);
					} else {
						drawString_sub(app, e_item_nam_tbl[(int)app.use_item_num], pName + 60, u + KEY_DIR_11, 8);
					}
				} else {
					draw_ptn_sub2(app, get_skill_icon(app.use_item_num), pName + KEY_DIR_SC_DN, u + KEY_DIR_3, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					if (japan) {
						drawString_sub(app, "ＭＰ", pName + 291 - KEY_DIR_2, u + KEY_DIR_11, 8, KEY_DIR_6);
					} else {
						drawString_sub(app, "MP", pName + 291 - KEY_DIR_2, u + KEY_DIR_11, 8, KEY_DIR_6);
					}
					// The MP cost shown comes from ace_shouhi_sp_get for show_chr, using the first
					// skill_data_tbl field of the skill.
					draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[(int)app.use_item_num][0], app.use_item_num), 1, pName + 360 - KEY_DIR_2 + 4, u + KEY_DIR_11, 1, 8, KEY_DIR_2);
					if (japan) {
						drawString_sub(app, skill_name_tbl[(int)app.use_item_num], pName + 60 - 8, u + KEY_DIR_11, 8);
					} else {
						drawString_sub(app, e_skill_name_tbl[(int)app.use_item_num], pName + 60 - 8, u + KEY_DIR_11, 8);
					}
				}
			}
			r |= 268443776;
		}
		// The battle result screen also clears 16384 from the local flg after drawing.
		if ((flg & 2048) != 0) {
			btl_draw_result(app);
			flg &= ~16384;
			r |= 2048;
		}
		if ((flg & 4) != 0) {
			btl_skill_item_menu(app);
			r |= 4;
		}
		// The arena screen clears 1032 (1024 + 8) from flg, which stops the message window from
		// being drawn over it.
		if ((flg & 262144) != 0) {
			flg &= ~1032;
			tougijyou_draw(app);
			r |= 262144;
		}
		if ((flg & 65536) != 0) {
			// Name input clears the same 1032 bits as the arena screen for the same reason.
			flg &= ~1032;
			name_input_draw(app, 0);
			r |= 65536;
		}
		// Shop screen. It draws the currency line, the sell-all buttons, a paged list of six
		// items, the selected item's description, the quantity or confirmation dialogs, and the
		// party's equipment comparison. The s and s1 verb tables are indexed by shop_mode for
		// captions.
		if ((flg & 4096) != 0) {
			string[] s = {
				"購入", "売却", "強化", "生成", "交換", ""
			};
			string[] t1 = {
				"全選択", "売却"
			};
			string[] s1 = {
				"Buy", "Sell", "Upgrade", "Synthesize", "Exchange", ""
			};
			string[] t2 = {
				"Select All", "Sell"
			};
			// smnW is the number of list entries per page, used for page count, page index and
			// arrow visibility.
			int smnW = 6;
			int pgN = 0;
			int askNum = 0;
			string cap = string.Empty;
			int ei, ej, ek, el;
			int ib, neg, str;
			int posY = KEY_DIR_14;
			int posX = KEY_DIR_22;
			// Selling with a non-zero sell type moves the page indicator to a different position.
			if (app.shop_mode == 1 && app.shop_sell_type != 0) {
				posY = KEY_DIR_7;
				posX = KEY_DIR_12;
			}
			draw_menu_back(app);
			window_draw(app, 6, 102, 948, 74, 4, 1, 100);
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			// The currency shown follows shop_mode: modes 0 and 1 use the gold value read through
			// sint_get at scr_hensu 308, mode 4 uses coins in scr_hensu[255], and mode 8 uses the
			// kakin_hensu balance. Other modes draw no currency.
			if (app.shop_mode == 0 || app.shop_mode == 1) {
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "所持金", 582, 577, 8);
				} else {
					drawString_sub(app, "Gold: ", 582, 577, 8);
				}
				__setColor(app, 0xffffff);
				draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, 786, 577, 1, 8, KEY_DIR_2);
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "Ｇ", 807, 577, 8);
				} else {
					drawString_sub(app, " ", 807, 577, 8);
				}
			} else if (app.shop_mode == 4) {
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "所持コイン", 582, 577, 8);
				} else {
					drawString_sub(app, "Coins: ", 582, 577, 8);
				}
				__setColor(app, 0xffffff);
				draw_kazu_str_sub(app, app.scr_hensu[255], 1, 786, 577, 1, 8, KEY_DIR_2);
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "枚", 809, 577, 8);
				} else {
					drawString_sub(app, " ", 809, 577, 8);
				}
			} else if (app.shop_mode == 8) {
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "所持ＡＣＰ", 566, 597, 8);
				} else {
					drawString_sub(app, "ACP: ", 566, 597, 8);
				}
				__setColor(app, 0xffffff);
				draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, 770, 597, 1, 8, KEY_DIR_2);
				__setColor(app, 0xffba00);
				if (japan) {
					drawString_sub(app, "ＡＣＰ", 791, 597, 8, KEY_DIR_4);
				} else {
					drawString_sub(app, " ", 791, 597, 8, KEY_DIR_4);
				}
			}
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			// In sell mode with sell type 0, two buttons are drawn: select all in white and sell
			// in red.
			if (app.shop_mode == 1 && app.shop_sell_type == 0) {
				for (i = 0; i < 2; i++) {
					if (i == 0) {
						__setColor(app, 0xffffff);
					} else {
						__setColor(app, 0xff0000);
					}
					ib = 8;
					d = 0;
					neg = 100;
					// The cursor highlight (flag 16384, frame style 4, yellow text) goes on the
					// button at selGrp when selOdr is set and sys_save[KEY_DIR_17] is on. The flag
					// is taken off again while a shop dialog is open.
					if (app.selOdr != 0 && i == app.selGrp && app.sys_save[KEY_DIR_17] != 0) {
						ib |= 16384;
						d = 4;
						__setColor(app, 0xffff00);
						if (app.shop_sel_flg != 0) {
							ib &= ~16384;
						}
					}
					// The sell button is dimmed with KEY_DIR_ANA_ALL and dark red text when the
					// total price is zero or negative.
					if (i == 1 && app.shop_all_price <= 0) {
						neg = KEY_DIR_ANA_ALL;
						__setColor(app, 0x7f0000);
					}
					pgN = 0;
					// Buttons are only given an input id when no shop dialog or other dialog is
					// open, so they cannot be pressed behind a dialog.
					if (app.shop_sel_flg == 0 && app.dialogFlg == 0) {
						pgN = KEY_DIR_10 + i;
					}
					draw_win_cur_area(app, KEY_DIR_25 + i * 230, 555, 200, 70, ib, d, neg, pgN);
					if (japan) {
						drawString_sub(app, t1[i], (139 + i * 230), 577, 9);
					} else {
						drawString_sub(app, t2[i], (139 + i * 230), 577, 9);
					}
				}
			}
			// Page count rounds up, so 13 items with 6 per page give (13 + 5) / 6 = 3 pages.
			pgN = (app.mnuMax + smnW - 1) / smnW;
			// During a flick jump the target index decides the page shown. Otherwise the current
			// start index and scroll offset are used.
			if (app.menu_flick_jump_idx >= 0) {
				page_window_draw(app, 480, 184, posY, posX, pgN, app.menu_flick_jump_idx / smnW, 0, 960);
			} else {
				page_window_draw(app, 480, 184, posY, posX, pgN, app.menu_idx_start / smnW, app.menu_pos_add_x, 960);
			}
			if (app.mnuMax > 0) {
				drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
			}
			// The last-but-three argument becomes 2 while a shop dialog is open and 0 otherwise.
			i = 0;
			if (app.shop_sel_flg != 0) {
				i = 2;
			}
			item_list_draw2(
				app, KEY_DIR_25, 221, 430, 102, 451, 111, app.shop_item_list, app.menu_one_page_data, app.menu_idx_start, smnW, app.mnuMax, 2, app.menu_csr, i, 6, 0, 14
			);
			// Page arrows appear only with more than one page and no dialog open. They bob
			// outwards by 0..3 pixels every 4 ticks and each registers its own key area.
			if (app.mnuMax > smnW && app.shop_sel_flg == 0) {
				draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
				sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
				draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
				sys_key_req(KEY_DIR_SC_DN, 895, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
			}
			// The description area is only filled when the list is not scrolling horizontally.
			if (app.mnuMax > 0 && app.menu_pos_spd_x == 0) {
				// In mode 8, owning at least the limit in column 4 of kakin_item_para for this
				// entry replaces the description with a limit warning. The warning is drawn only
				// for ids below 344, and its second line only when the item has a non-negative
				// price.
				if (app.shop_mode == 8 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) >= kakin_item_para[app.menu_csr, 4]) {
					__setColor(app, 0xff0000);
					if (app.shop_item_list[app.menu_csr] < 344) {
						if (japan) {
							drawString_sub(app, "所持限界数を超えるため購入する事が出来ません。", 480, 110, 9);
							if (item_price_tbl[(int)app.shop_item_list[app.menu_csr]] >= 0) {
								drawString_sub(app, "再度購入するには一定個数を売却または消費する必要があります。", 480, 140, 9);
							}
						} else {
							drawString_sub(app, "Current inventory has exceeded limits for a transaction.", 480, 110, 9);
							if (item_price_tbl[(int)app.shop_item_list[app.menu_csr]] >= 0) {
								drawString_sub(app, "To make this purchase existing inventory must be sold or used.", 480, 140, 9);
							}
						}
					}
				} else {
					__setColor(app, 0xffffff);
					if (app.shop_item_list[app.menu_csr] < 344) {
						if (app.menu_pos_spd_x == 0) {
							for (d = 0; d < 2; d++) {
								if (japan) {
									// Descriptions are stored two lines per item, at index id * 2
									// and id * 2 + 1, drawn 16 units apart in the y offset.
									drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(app.shop_item_list[app.menu_csr] << 1) + d]), 480, (110 + (d * KEY_DIR_16)), 9);
								} else {
									drawString_sub(app, get_quest_setumei_chg(app, e_item_setumei_tbl[(app.shop_item_list[app.menu_csr] << 1) + d]), 480, (110 + (d * KEY_DIR_16)), 9);
								}
							}
						}
					}
				}
			}
			if (app.shop_sel_flg != 0) {
				// shop_sel_flg values below KEY_DIR_7 are dialogs. Higher values show the
				// completion message in the branch below.
				if (app.shop_sel_flg < KEY_DIR_7) {
					// Sell-all confirmation shows the total and a yes/no pair. Button positions
					// come from row 1 of sel_btn_pos_tbl: start x, width and step.
					if (app.shop_mode == 1 && app.shop_sell_type == 0) {
						fillRectRGB(0, 176, 960, 464, 0x7f000000, 0, 1);
						window_draw(app, 8, 205, 940, 230, 8, 5, 100);
						__setColor(app, 0xffffff);
						if (japan) {
							drawString_sub(app, "本当に売却しますか？", 480, 227, 9);
						} else {
							drawString_sub(app, "Sell the above?", 480, 227, 9);
						}
						__setColor(app, 0xffff00);
						if (japan) {
							drawString_sub(app, "合計金額", 480, 257, 9);
						} else {
							drawString_sub(app, "Total: ", 480, 257, 9);
						}
						__setColor(app, 0xffffff);
						draw_kazu_str_sub(app, app.shop_all_price, 1, 520, 289, 1, 8, KEY_DIR_2);
						__setColor(app, 0xffba00);
						// Inside this branch shop_mode is always 1, so this check always passes
						// and the Ｇ suffix is drawn.
						if (app.shop_mode != 8 && app.shop_mode != 4) {
							if (japan) {
								drawString_sub(app, "Ｇ", 541, 289, 8);
							} else {
								drawString_sub(app, " ", 541, 289, 8);
							}
						}
						for (i = 0; i < 2; i++) {
							__setColor(app, 0xffffff);
							ib = 8;
							d = 0;
							if (i == app.selAsk && app.sys_save[KEY_DIR_17] != 0) {
								ib |= 16384;
								d = 4;
								__setColor(app, 0xffff00);
							}
							draw_win_cur_area(app, sel_btn_pos_tbl[1, 0] + i * sel_btn_pos_tbl[1, 2], 335, (int)sel_btn_pos_tbl[1, 1], 70, ib, d, 100, 14 + i);
							if (japan) {
								drawString_sub(app, menu_sel_ans_str_tbl[KEY_DIR_5][i], (sel_btn_pos_tbl[1, 0] + i * sel_btn_pos_tbl[1, 2] + sel_btn_pos_tbl[1, 1] / 2), 359, 9);
							} else {
								drawString_sub(app, e_menu_sel_ans_str_tbl[KEY_DIR_5][i], (sel_btn_pos_tbl[1, 0] + i * sel_btn_pos_tbl[1, 2] + sel_btn_pos_tbl[1, 1] / 2), 359, 9);
							}
						}
					} else {
						// Quantity dialog for a single entry: current balance at the bottom,
						// running total, step check, caption, cancel button and item panel.
						fillRectRGB(0, 176, 960, 464, 0x7f000000, 0, 1);
						window_draw(app, 10, 176, 940, 350, 8, 5, 100);
						__setColor(app, 0xffbb00);
						setShadowColor(app, 0);
						if (japan) {
							if (app.shop_mode == 8) {
								drawString_sub(app, "所持ＡＣＰ", 682, 494, 9);
								drawString_sub(app, "ＡＣＰ", 866, 494, 8, KEY_DIR_4);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, 845, 494, 1, 8, KEY_DIR_2);
							} else if (app.shop_mode == 4) {
								drawString_sub(app, "所持コイン", 682, 494, 9);
								drawString_sub(app, "枚", 898, 494, 8, KEY_DIR_4);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, app.scr_hensu[255], 1, 875, 494, 1, 8, KEY_DIR_2);
							} else {
								drawString_sub(app, "所持金", 682, 494, 9);
								drawString_sub(app, "Ｇ", 896, 494, 8);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, 875, 494, 1, 8, KEY_DIR_2);
							}
						} else {
							if (app.shop_mode == 8) {
								drawString_sub(app, "ACP: ", 682, 494, 9);
								drawString_sub(app, " ", 866, 494, 8, KEY_DIR_4);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, 845, 494, 1, 8, KEY_DIR_2);
							} else if (app.shop_mode == 4) {
								drawString_sub(app, "Coins: ", 682, 494, 9);
								drawString_sub(app, " ", 898, 494, 8, KEY_DIR_4);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, app.scr_hensu[255], 1, 875, 494, 1, 8, KEY_DIR_2);
							} else {
								drawString_sub(app, "Gold: ", 682, 494, 9);
								drawString_sub(app, " ", 896, 494, 8);
								__setColor(app, 0xffffff);
								draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, 875, 494, 1, 8, KEY_DIR_2);
							}
						}
						if (japan) {
							__setColor(app, 0xffff00);
							setShadowColor(app, 0);
							drawString_sub(app, "合計金額", 780, 294, 9);
							if (app.shop_mode == 8) {
								__setColor(app, 0xffba00);
								drawString_sub(app, "ＡＣＰ", 825, 326, 8, KEY_DIR_4);
							} else if (app.shop_mode == 4) {
								__setColor(app, 0xffba00);
								drawString_sub(app, "枚", 827, 326, 8);
							} else {
								__setColor(app, 0xffba00);
								drawString_sub(app, "Ｇ", 825, 326, 8);
							}
						} else {
							__setColor(app, 0xffff00);
							setShadowColor(app, 0);
							drawString_sub(app, "Total:", 780, 294, 8);
							if (app.shop_mode == 8) {
								__setColor(app, 0xffba00);
								drawString_sub(app, "ACP: ", 857, 326, 8, KEY_DIR_4);
							} else if (app.shop_mode == 4) {
								__setColor(app, 0xffba00);
								drawString_sub(app, " ", 827, 326, 8);
							} else {
								__setColor(app, 0xffba00);
								drawString_sub(app, "Gold ", 857, 326, 8);
							}
						}
						__setColor(app, 0xffffff);
						// The total is hidden while drag button 2 reports a non-zero state, except
						// in the final confirmation states 11 and above.
						if (app.shop_sel_flg >= 11 || drag_button_stat_chk(2) == 0) {
							if (japan) {
								draw_kazu_str_sub(app, app.shop_all_price, 1, 804, 326, 1, 8, KEY_DIR_2);
							} else {
								draw_kazu_str_sub(app, app.shop_all_price, 1, 836, 326, 1, 8, KEY_DIR_2);
							}
						}
						if (app.shop_sel_flg < KEY_DIR_7) {
							// pgN is reused as the quantity step. It is 1 normally, and in mode 8
							// it is the set size in column 3. str is the owned-count cap: 99, or
							// in mode 8 the set size plus the column 4 limit minus one (set 5,
							// limit 10 gives 14).
							pgN = 1;
							str = 99;
							if (app.shop_mode == 8) {
								pgN = kakin_item_para[app.menu_csr, 3];
								str = pgN + kakin_item_para[app.menu_csr, 4] - 1;
							}
							c = 0;
							// c becomes 1 when one more step can be added. The balance must cover
							// the total plus this step's price, and the count owned plus queued
							// plus one step must stay within 99, the weapon capacity, or str in
							// mode 8.
							if (app.shop_mode == 0) {
								if (sint_cmp(app, app.scr_hensu, 308, app.shop_all_price + app.shop_price_list[app.menu_csr] * pgN) >= 0) {
									// Bit 1 of the item's first item_dat_tbl field marks the
									// weapon case. Weapons are limited by the total weapon count
									// against get_now_wep_have_max, and other items by 99 of the
									// same item.
									if (((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + (app.shop_buy_num_list[app.menu_csr] + pgN) <= 99) || ((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && get_have_wep_num(app) + (app.shop_buy_num_list[app.menu_csr] + pgN) <= get_now_wep_have_max(app))) {
										c = 1;
									}
								}
							} else if (app.shop_mode == 1) {
								// Selling only needs the sellable count to cover the queued amount
								// plus one step.
								if (get_have_item_num(app, app.shop_item_list[app.menu_csr], 1) - (app.shop_buy_num_list[app.menu_csr] + pgN) >= 0) {
									c = 1;
								}
							} else if (app.shop_mode == 4) {
								if (app.scr_hensu[255] >= app.shop_all_price + app.shop_price_list[app.menu_csr] * pgN && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + (app.shop_buy_num_list[app.menu_csr] + pgN) <= 99) {
									c = 1;
								}
							} else if (app.shop_mode == 8) {
								if (sint_get(app, app.kakin_hensu, 0) >= app.shop_all_price + app.shop_price_list[app.menu_csr] && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + (app.shop_buy_num_list[app.menu_csr] + pgN) <= str) {
									// The last two kakin_item_para rows can only be added while
									// scr_hensu[90] is non-zero.
									if (app.scr_hensu[90] != 0 || app.menu_csr < kakin_item_para.GetLength(0) - 2) {
										c = 1;
									}
								}
							}
							// When no further step fits, askNum holds the step size so the caption
							// asks about exactly one step. It falls back to 0 when more than one
							// step is already queued.
							if (c == 0) {
								askNum = pgN;
							}
							if (app.shop_buy_num_list[app.menu_csr] > pgN) {
								askNum = 0;
							}
							// The scrolling number drum for choosing the quantity is set up and
							// drawn here, using itemIdxSta by reference.
							dram_area_set(2, 321, 235, 271, 185, 400, 362);
							dram_roll_item_draw(app, 2, 321, 235, ref app.itemIdxSta, 1, 4);
							__setColor(app, 0xffffff);
							if (askNum == 0) {
								if (japan) {
									if (app.shop_mode == 8) {
										cap = "いくつ購入しますか？";
									} else {
										cap = string.Format("いくつ{0}しますか？", s[(int)app.shop_mode]);
									}
								} else {
									if (app.shop_mode == 8) {
										cap = "How many?";
									} else {
										cap = string.Format("How many {0}?", s1[(int)app.shop_mode]);
									}
								}
							} else if (pgN == 1) {
								if (japan) {
									if (app.shop_mode == 8) {
										cap = "１つ購入しますか？";
									} else {
										cap = string.Format("１つ{0}しますか？", s[(int)app.shop_mode]);
									}
								} else {
									if (app.shop_mode == 8) {
										cap = "Buy 1?";
									} else {
										cap = string.Format("{0} 1?", s1[(int)app.shop_mode]);
									}
								}
							} else {
								if (japan) {
									if (app.shop_mode == 8) {
										cap = string.Format("{0}個購入しますか？", get_str_large_num(app, pgN, 1));
									} else {
										cap = string.Format("１つ{0}しますか？", s[(int)app.shop_mode]);
									}
								} else {
									if (app.shop_mode == 8) {
										cap = string.Format("Buy {0} ?", get_str_large_num(app, pgN, 1));
									} else {
										cap = string.Format("{0} 1?", s1[(int)app.shop_mode]);
									}
								}
							}
							drawString_sub(app, cap, 480, 188, 9);
							// This loop runs once, so only the cancel button (input id 14) is
							// drawn.
							for (i = 0; i < 1; i++) {
								ib = 8;
								d = 0;
								__setColor(app, 0xffffff);
								if (i == app.selMnu && app.sys_save[KEY_DIR_17] != 0) {
									ib |= 16384;
									d = 4;
									__setColor(app, 0xffff00); // Yellow selection
								}
								window_draw(app, 73 + i * 600, 330, 200, 70, ib, d, 100);
								sys_key_req(14 + i, 73 + i * 600, 330, 200, 70, 1, 2);
								if (japan) {
									cap = "キャンセル";
								} else {
									cap = "Cancel";
								}
								drawString_sub(app, cap, 173 + i * 600, 354, 9);
							}
							__setColor(app, 0xffffff);
							ei = 265;
							ej = 528;
							// The item panel below the dialog shows icon, name, owned counts, stat
							// and unit price for the entry under the cursor.
							i = app.shop_item_list[app.menu_csr];
							window_draw(app, ei, ej, 430, 102, 8, 0, 100);
							draw_ptn_sub2(app, get_item_icon(i), ei + KEY_DIR_SC_DN, ej + KEY_DIR_17, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							// Mode 8 sets with more than one item move the name up to make room
							// for the set-size line.
							if (app.shop_mode == 8 && kakin_item_para[app.menu_csr, 3] > 1) {
								drawString_sub(app, app.menu_one_page_data[app.menu_csr], ei + 60, ej + 14, 8);
							} else {
								drawString_sub(app, app.menu_one_page_data[app.menu_csr], ei + 60, ej + KEY_DIR_9, 8);
							}
							// Item ids with bit 1 use the weapon stat table from id 60 onward.
							// Other flagged ids use the armour table from 172 onward, so id 175
							// reads amr_def_tbl[3]. Both show two owned counts separated by a
							// slash.
							if ((item_dat_tbl[i][0] & 3) != 0) {
								if ((item_dat_tbl[i][0] & 1) != 0) {
									ek = get_have_wep_num(app, i, 0);
									el = get_have_wep_num(app, i, 1);
									if (japan) {
										drawString_sub(app, "ＡＴＫ", ei + 270, ej + 60, 8, KEY_DIR_6);
									} else {
										drawString_sub(app, "ATK", ei + 270, ej + 60, 8, KEY_DIR_6);
									}
									draw_kazu_str_sub(app, wep_str_tbl[i - 60], 1, ei + 372, ej + 60, 1, 8, KEY_DIR_2);
								} else {
									if (japan) {
										drawString_sub(app, "ＤＥＦ", ei + 270, ej + 60, 8, KEY_DIR_6);
										draw_kazu_str_sub(app, amr_def_tbl[i - 172], 1, ei + 372, ej + 60, 1, 8, KEY_DIR_2);
									} else {
										drawString_sub(app, "DEF", ei + 270, ej + 60, 8, KEY_DIR_6);
										draw_kazu_str_sub(app, amr_def_tbl[i - 172], 1, ei + 372, ej + 60, 1, 8, KEY_DIR_2);
									}
									ek = get_have_item_num(app, i, 0);
									el = get_have_item_num(app, i, 1);
								}
								draw_kazu_str_sub(app, ek, 1, ei + 240, ej + 60, 1, 8, KEY_DIR_2);
								if (japan) {
									drawString_sub(app, "／", (ei + 240 - KEY_DIR_18 - 4), ej + 60, 8);
								} else {
									drawString_sub(app, "/", (ei + 240 - KEY_DIR_18 - 4), ej + 60, 8);
								}
								draw_kazu_str_sub(app, el, 1, ei + 240 - KEY_DIR_SHARP - 8, ej + 60, 1, 8, KEY_DIR_2);
								if (japan) {
									drawString_sub(app, "所持数", ei + 84, ej + 60, 8);
								} else {
									drawString_sub(app, "Stock: ", ei + 84, ej + 60, 8);
								}
							} else {
								draw_kazu_str_sub(app, get_have_item_num(app, i, 0), 1, ei + 240, ej + 60, 1, 8, KEY_DIR_2);
								// For other items, a second count after the slash appears when
								// bits 260 are set. Mode 8 sets instead show their set size.
								if ((item_dat_tbl[i][0] & 260) != 0) {
									if (japan) {
										drawString_sub(app, "／", (ei + 240 - KEY_DIR_18 - 4), ej + 60, 8);
									} else {
										drawString_sub(app, "/", (ei + 240 - KEY_DIR_18 - 4), ej + 60, 8);
									}
									draw_kazu_str_sub(app, get_have_item_num(app, i, 1), 1, ei + 240 - KEY_DIR_SHARP - 8, ej + 60, 1, 8, KEY_DIR_2);
								} else if (app.shop_mode == 8 && kakin_item_para[app.menu_csr, 3] > 1) {
									if (japan) {
										drawString_sub(app, kakin_item_para[app.menu_csr, 3] + "個セット", ei + 84, ej + KEY_DIR_23, 8);
									} else {
										drawString_sub(app, kakin_item_para[app.menu_csr, 3] + "-Item Set", ei + 84, ej + KEY_DIR_23, 8);
									}
								}
								if (japan) {
									drawString_sub(app, "所持数", ei + 84, ej + 60, 8);
								} else {
									drawString_sub(app, "Stock: ", ei + 84, ej + 60, 8);
								}
							}
							// The unit price gets a currency suffix chosen by shop_mode. The
							// English suffixes are spaces.
							draw_kazu_str_sub(app, app.shop_price_list[app.menu_csr], 1, ei + 372, ej + KEY_DIR_13, 1, 8, KEY_DIR_2);
							if (japan) {
								if (app.shop_mode == 8) {
									__setColor(app, 0xffba00);
									drawString_sub(app, "Ｐ", (ei + 372 + KEY_DIR_2 + 5), ej + KEY_DIR_13, 8);
								} else if (app.shop_mode == 4) {
									__setColor(app, 0xffba00);
									drawString_sub(app, "枚", (ei + 372 + KEY_DIR_2 + 7), ej + KEY_DIR_13, 8);
								} else {
									__setColor(app, 0xffba00);
									drawString_sub(app, "Ｇ", (ei + 372 + KEY_DIR_2 + 5), ej + KEY_DIR_13, 8);
								}
							} else {
								if (app.shop_mode == 8) {
									__setColor(app, 0xffba00);
									drawString_sub(app, " ", (ei + 372 + KEY_DIR_2 + 5), ej + KEY_DIR_13, 8);
								} else if (app.shop_mode == 4) {
									__setColor(app, 0xffba00);
									drawString_sub(app, " ", (ei + 372 + KEY_DIR_2 + 7), ej + KEY_DIR_13, 8);
								} else {
									__setColor(app, 0xffba00);
									drawString_sub(app, " ", (ei + 372 + KEY_DIR_2 + 5), ej + KEY_DIR_13, 8);
								}
							}
						}
						// States 11 and above lay a final yes/no confirmation over the quantity
						// dialog. The question table row depends on whether the shop is selling,
						// exchanging coins, or buying.
						if (app.shop_sel_flg >= 11) {
							fillRectRGB(0, 176, 960, 464, 0x7f000000, 0, 1);
							if (app.shop_mode == 1) {
								if (japan) {
									sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_5], menu_sel_ans_str_tbl[KEY_DIR_5], 2, app.selAsk, 14, 0);
								} else {
									sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_5], e_menu_sel_ans_str_tbl[KEY_DIR_5], 2, app.selAsk, 14, 0);
								}
							} else if (app.shop_mode == 4) {
								if (japan) {
									sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_6], menu_sel_ans_str_tbl[KEY_DIR_6], 2, app.selAsk, 14, 0);
								} else {
									sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_6], e_menu_sel_ans_str_tbl[KEY_DIR_6], 2, app.selAsk, 14, 0);
								}
							} else {
								if (japan) {
									sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_4], menu_sel_ans_str_tbl[KEY_DIR_4], 2, app.selAsk, 14, 0);
								} else {
									sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_4], e_menu_sel_ans_str_tbl[KEY_DIR_4], 2, app.selAsk, 14, 0);
								}
							}
							__setColor(app, 0xffff00);
							setShadowColor(app, 0);
							if (japan) {
								if (app.shop_mode == 4) {
									drawString_sub(app, "合計", 480, 259, 9);
								} else {
									drawString_sub(app, "合計金額", 480, 259, 9);
								}
							} else {
								if (app.shop_mode == 4) {
									drawString_sub(app, "Total: ", 480, 259, 9);
								} else {
									drawString_sub(app, "Total: ", 480, 259, 9);
								}
							}
							__setColor(app, 0xffffff);
							draw_kazu_str_sub(app, app.shop_all_price, 1, 520, 291, 1, 8, KEY_DIR_2);
							__setColor(app, 0xffba00);
							if (japan) {
								if (app.shop_mode == 8) {
									drawString_sub(app, "ＡＣＰ", 541, 291, 8, KEY_DIR_4);
								} else if (app.shop_mode == 4) {
									drawString_sub(app, "枚", 543, 291, 8, KEY_DIR_4);
								} else {
									drawString_sub(app, "Ｇ", 541, 291, 8);
								}
							} else {
								if (app.shop_mode == 8) {
									drawString_sub(app, "ACP", 541, 291, 8, KEY_DIR_4);
								} else if (app.shop_mode == 4) {
									drawString_sub(app, " ", 543, 291, 8, KEY_DIR_4);
								} else {
									drawString_sub(app, " ", 541, 291, 8);
								}
							}
						}
					}
				} else {
					// Completion message for the finished transaction. The whole screen registers
					// input id 14 so any tap dismisses it.
					fillRectRGB(0, 0, 960, 640, 0x7f000000, 0, 1);
					window_draw(app, 8, 205, 944, 230, 8, 5, 100);
					__setColor(app, 0xffffff);
					if (japan) {
						if (app.shop_sel_flg == KEY_DIR_7 || app.shop_sel_flg == KEY_DIR_14) {
							drawString_sub(app, "購入しました。", 480, 307, 9);
						} else if (app.shop_sel_flg == KEY_DIR_10) {
							drawString_sub(app, "交換しました。", 480, 307, 9);
						} else if (app.shop_sel_flg == KEY_DIR_8) {
							drawString_sub(app, "売却しました。", 480, 307, 9);
						}
					} else {
						if (app.shop_sel_flg == KEY_DIR_7 || app.shop_sel_flg == KEY_DIR_14) {
							drawString_sub(app, "Made the purchase!", 480, 307, 9);
						} else if (app.shop_sel_flg == KEY_DIR_10) {
							drawString_sub(app, "Made the exchange!", 480, 307, 9);
						} else if (app.shop_sel_flg == KEY_DIR_8) {
							drawString_sub(app, "Made the sale!", 480, 307, 9);
						}
					}
					draw_ptn(app, 281, 860, 355 + app.sysTim / 4 % 5);
					sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
				}
			}
			// Party status panels are centred on party size, starting at 367 - 117 * (count - 1),
			// so 3 members start at 133 with 234 between panels.
			ei = 367 - 117 * (player_num_get(app) - 1);
			ply_stat_one_draw_sub(app, ei, 6, 7);
			// Equipment comparison runs only for ids below 286 whose flags include 263, and only
			// while the list is not scrolling.
			if (app.mnuMax > 0 && app.shop_item_list[app.menu_csr] < 286 && app.menu_pos_spd_x == 0) {
				if ((item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 263) != 0) {
					for (i = 0; i < app.player_max; i++) {
						d = 0;
						// d picks the comparison kind: 2 for ids from 226, 1 for ids from 172, and
						// for selling with sell type 0 it is 150 plus the owned-list entry under
						// the cursor.
						if ((app.shop_item_list[app.menu_csr] >= 226)) {
							d = 2;
						} else if (app.shop_item_list[app.menu_csr] >= 172) {
							d = 1;
						} else if ((app.shop_mode == 1 && app.shop_sell_type == 0)) {
							d = 150 + app.have_item_list[app.menu_csr];
						}
						soubi_para_draw(app, app.scr_hensu[269 + i], app.shop_item_list[app.menu_csr], ei + i * 234, 6, d);
					}
				}
			}
			r |= 4096;
		}
		if ((flg & SYS_KEY_BUTTON_OFF) != 0) {
			int x, y;
			// Portrait slots are drawn from 2 down to 0, so slot 0 is drawn last and ends up on
			// top.
			for (i = 2; i >= 0; i--) {
				q = 100;
				if (app.bupNum[i] != 0) {
					x = app.bupPosX[i];
					y = app.bupPosY[i];
					// An image id of 11 or more draws stored image 4 at the slot position instead
					// of a character portrait.
					if (app.bupImg[i] >= 11) {
						_drawImageNum(app, 4, x, y);
					} else {
						// Slot 2 is shifted right and slot 1 left by the screen offset. Slot 1 is
						// also mirrored, and the mirror flag is cleared right after so no later
						// sprite is flipped.
						if (i == 2) {
							x += screen_ofx;
						} else if (i == 1) {
							x -= screen_ofx;
						}
						if (i == 1) {
							shared_data.sprite_hanten_flg = 1;
						}
						// Only the active slot is drawn at 100. The others get KEY_DIR_ANA_ALL.
						if (app.bup_active_pos == i) {
							q = 100;
						} else {
							q = KEY_DIR_ANA_ALL;
						}
						msg_bup_draw(app, x, y, app.bupChr[i], app.bupNum[i], app.face_type[i], app.mouth_type[i], app.tere_type[i], app.bupCnt[i], q);
						shared_data.sprite_hanten_flg = 0;
					}
				}
			}
		}
		// scr_msg_win_put_flg forces the message window even when bit 8 was cleared earlier in
		// this call.
		if ((flg & 8) != 0 || app.scr_msg_win_put_flg != 0) {
			// Text-box messages use a centred window, which is left out while scr_msg_wait is 2.
			// Otherwise the standard bottom message window is drawn, adjusted by the screen
			// offsets.
			if (app.scr_tbox_msg_flg != 0) {
				if (app.scr_msg_wait != 2) {
					window_draw(app, 80, 160, 800, 242, 8, 5, 100);
				}
			} else {
				msg_window_draw(app, 0 - screen_ofx, 480 + screen_ofy, 0);
			}
			r |= 8;
		}
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0) {
			scr_msg_draw(app);
			// Bits in cptDrw are added to flg after the message draw, so they can enable the name
			// and text-line blocks that follow in the same call.
			flg |= app.cptDrw;
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		// This tests the same bit as the block above, and flg only gains bits in between, so the
		// name is drawn whenever the message was.
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0) {
			scr_name_draw(app);
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		// Four lines from any_str are drawn one font height apart, starting at y 186.
		if ((flg & 32768) != 0) {
			for (i = 0; i < 4; i++) {
				_code_drawString(app, app.any_str[i], 0, 0xffff, USER_KEY_BUTTON_MAX, 186 + i * app.fontHeight, 0, 0xffff);
			}
			// The advance arrow is shown when no effect is active or when bit 128 of efe_draw_flg
			// is set.
			if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0) {
				draw_ptn(app, 281, 894 + screen_ofx, 480 + screen_ofy + 104 + app.sysTim / 4 % 5);
			}
			r |= 32768;
		}
		// The mini map delay counts down once per call and stops at zero.
		if (app.mini_map_wait > 0) {
			app.mini_map_wait--;
		}
		// Bits written to clrDrw by the drawing calls since the reset at the top are merged into
		// the result. clrDrw is then cleared so the next call starts empty.
		r |= app.clrDrw;
		app.clrDrw = 0;
		return r;
	}
}
