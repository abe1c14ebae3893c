/*
 * Runs the quest-list screen, the record screen, and the setup of the magic and skill screens, all
 * through state kept on GameLib. Each screen follows the same cycle: init resets cursors, ctrl
 * runs every frame and moves the selection through menu_flick_set/menu_flick_ctrl, and draw
 * renders the current page. While a slide is running (menu_pos_add_x non-zero), draw also renders
 * the neighbouring page 960 px away. A pending jump is held in menu_flick_jump_idx and is -1 when
 * none is queued. genCnt changes meaning per screen: it counts flag-1 subquests on the quest
 * screen and holds a total for the record screen, and each ret clears it.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Sets up the quest list from selSys (0 draws "Main Quest", 1 draws "Subquest"), picks a
	/// starting entry with get_top_quest_no, and keeps itemIdxSta on the last index or on that
	/// entry. Example: with 5 entries, top quest 2 gives itemIdxSta 2, top quest 4 gives 4, and a
	/// negative result gives itemIdx 0.
	/// </summary>
	void menu_quest_init(GameLib app)
	{
		app.show_quest = (sbyte)app.selSys;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		
		app.selCurPos = -1;
		if (app.show_quest == 0) {
			// Only the main-list branch clears the index and count before set_quest_list; the
			// subquest branch relies on set_quest_list alone.
			app.itemIdx = 0;
			app.itemIdxSta = 0;
			app.have_item_list_max = 0;
			set_quest_list(app, app.selSys);
			app.itemIdx = get_top_quest_no(app);
			if (app.itemIdx < 0) {
				app.itemIdx = 0;
			}
			else if (app.have_item_list_max >= 2 && app.itemIdx >= app.have_item_list_max-1) {
				app.itemIdxSta = app.have_item_list_max-1;
			}
			else if (app.itemIdx >= 1) {
				app.itemIdxSta = app.itemIdx;
			}
		}
		else {
			set_quest_list(app, app.selSys);
			app.itemIdxSta = 0;
			app.itemIdx = get_top_quest_no(app);
			if (app.itemIdx < 0) {
				app.itemIdx = 0;
			}
			else if (app.have_item_list_max >= 2 && app.itemIdx >= app.have_item_list_max-1) {
				app.itemIdxSta = app.have_item_list_max-1;
			}
			else if (app.itemIdx >= 1) {
				app.itemIdxSta = app.itemIdx;
			}
		}
		// For subquests this becomes the number of listed entries whose scr_flg is exactly 1; ctrl
		// and draw use it to decide whether the jump button is offered.
		app.genCnt = 0;
		// Main-list title; the subquest branch below overwrites it.
		if (japan) {
			app.menu_title = "STORY";
		}
		else {
			app.menu_title = "Story";
		}
		if (app.show_quest == 1) {
			for (int i = 0; i < app.have_item_list_max; i++) {
				if (app.scr_flg[400+app.have_item_list[i]] == 1) {
					app.genCnt++;
				}
			}
			if (japan) {
				app.menu_title = "クエスト";
			}
			else {
				app.menu_title = "Quest";
			}
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		
		// Stays 1 while this screen is open; menu_quest_ret clears it.
		app.sub_cock_draw_cancel_flg = 1;
	}
	
	void menu_quest_ctrl(GameLib app)
	{
		int up, i, m;
		int z, za, qn;
		int uv, uaa, zb;
		int show_quest = app.show_quest;

		// A result of 0 lets touch and keys act, 2 flicks to the first entry, and 3 flicks to the
		// last.
		i = menu_flick_chk(app, app.itemIdxSta, app.have_item_list_max - 1);
		if (i == 0) {
			if (app.show_quest == 0) {
				// Main quests show one indicator dot per 10 entries, rounded up. Example: 23
				// entries give 3 dots, and index 14 sits on dot 1. Tapping dot i (1-based) flicks
				// to entry (i-1)*10, and tapping the current dot only resets the touch state.
				i = page_window_touch_ctrl(app, 480, 94, 28, 36, (app.have_item_list_max+10-1)/10, app.itemIdxSta/10);
				if (i > 0) {
					if ((i-1)*10 != app.itemIdxSta) {
						snd_req_sub(app, 22, 1);
						menu_flick_set(app, (i-1)*10, app.itemIdxSta, 1, 0); // 移動方向：右
					} else {
						page_window_touch_init(app);
					}
				}
			}
			else {
				// Subquests show one dot per entry, so a tapped dot maps straight to an index.
				i = page_window_touch_ctrl(app, 480, 94, 28, 36, app.have_item_list_max, app.itemIdxSta);
				if (i > 0) {
					if (i-1 != app.itemIdxSta) {
						snd_req_sub(app, 22, 1);
						menu_flick_set(app, i-1, app.itemIdxSta, 1, 0); // 移動方向：右
					} else {
						page_window_touch_init(app);
					}
				}
			}
		} else if (i == 2) {
			menu_flick_set(app, 0, app.itemIdxSta, 1, 1); // 移動方向：左
		} else if (i == 3) {
			menu_flick_set(app, app.have_item_list_max-1, app.itemIdxSta, 1, 1); // 移動方向：左
		}
		if (i == 0) {
			za = 0;
			// _KEY_DIR_0 counts as select only when none of the held bits 1, 8, 64, 128 and 1024
			// are set.
			if ((app.joyCnt & (1+8+64+128+1024)) == 0 && (app.joyTrg & _KEY_DIR_0) != 0) {
				za = 1;
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || za != 0) {
				// Same test draw uses to show the jump button. On the main list the cursor must
				// not be on the last entry. On subquests there must be at least two flag-1
				// entries, or exactly one that is not the current entry.
				if (show_quest == 0 && app.itemIdx != app.have_item_list_max-1 || show_quest == 1 && (app.genCnt >= 2 || (app.genCnt == 1 && app.scr_flg[400+app.have_item_list[app.itemIdx]] != 1))) {
					// 進行中クエストを探す
					qn = get_quest_no_end_num(app, 0, app.itemIdx, 1);
					// A negative result means nothing was found, so nothing happens.
					if (qn >= 0) {
						snd_req_sub(app, 22, 1);
						za = app.itemIdx;
						zb = app.itemIdxSta;
						app.itemIdx = qn;
						// With two or more entries, both branches end with itemIdxSta equal to qn,
						// because qn below 1 can only be 0. With fewer entries, the target stays
						// the old page.
						if (app.have_item_list_max >= 2) {
							if (app.itemIdx > app.itemIdxSta) {
								app.itemIdxSta = app.itemIdx;
							} else if (app.itemIdx < app.itemIdxSta) {
								if (app.itemIdx < 1) {
									app.itemIdxSta = 0;
								} else {
									app.itemIdxSta = app.itemIdx;
								}
							}
						}
						// スクロールバーだけ移動させる
						app.menu_flick_jump_idx = app.itemIdxSta;
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;

						app.itemIdx = za;
						app.itemIdxSta = zb;
					}
				}
			} else if ((app.joyCnt & (1 + 8)) != 0) {
				snd_req_sub(app, 21, 1);
				app.selOptSta = 0;
				app.selOpt = app.selSys;
				sel_ctrl_sub_init(app, 1, app.selOpt, 2, 1, 1);
			} else if (app.have_item_list_max >= 2) {
				// A positive menu_pos_spd_x slides toward the previous entry. From the first entry
				// it wraps to the last with a flick instead.
				if ((app.joyCnt & 128) != 0 || (app.joyTrg & _KEY_DIR_SC_UP) != 0) {
					snd_req_sub(app, 21, 1);
					if (app.itemIdx > 0) {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
					} else {
						menu_flick_set(app, app.have_item_list_max-1, app.itemIdxSta, 1, 1); // 移動方向：左
					}
				} else if ((app.joyCnt & 64) != 0 || (app.joyTrg & _KEY_DIR_SC_DN) != 0) {
					snd_req_sub(app, 21, 1);
					if (app.itemIdx < app.have_item_list_max-1) {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
					} else {
						menu_flick_set(app, 0, app.itemIdxSta, 1, 1); // 移動方向：左
					}
				}
			}
		}
		// Advances the slide and updates itemIdxSta by reference. A non-zero return ends the move:
		// a pending jump wins and is cleared to -1, otherwise itemIdx follows itemIdxSta.
		i = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
		if (i != 0) {
			if (app.menu_flick_jump_idx >= 0) {
				app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;
				app.menu_flick_jump_idx = -1;
			} else {
				app.itemIdx = app.itemIdxSta;
			}
		}
	}

    /// <summary>
    /// Draws the quest page(s), the indicator, the jump button and the arrows, or an empty-list
    /// message when no quest is listed.
    /// </summary>
    void menu_quest_draw(GameLib app)
	{
		int up, i, k, m, z, za, j, zb, zc, tx, ty, uaa, uv, zd;
		int ta = 1;
		int tb = 1;
		int td = 1;
		int uac;
		int x = 24;
		int y = 130;
		int show_quest = app.show_quest;
		window_draw(app, x, y, 916, 410, 4, 1, 100);
		if (app.show_quest == 0) {
			if (app.menu_flick_jump_idx >= 0) {
				page_window_draw(app, 480, 94, 28, 36, (app.have_item_list_max+10-1)/10, app.menu_flick_jump_idx/10, 0, 960);
			} else {
				zd = 0;
				// The indicator moves with the slide only when the slide crosses a 10-entry page.
				// Going forward from index 9 ((9+1)%10==0) or back from index 10 (10%10==0) passes
				// the offset; a move from 4 to 5 keeps zd at 0.
				if (app.menu_pos_add_x < 0 && ((app.itemIdxSta+1)%10) == 0) {
					zd = app.menu_pos_add_x;
				}
				else if (app.menu_pos_add_x > 0 && (app.itemIdxSta%10) == 0) {
					zd = app.menu_pos_add_x;
				}
				page_window_draw(app, 480, 94, 28, 36, (app.have_item_list_max+10-1)/10, app.itemIdxSta/10, zd, 960);
			}
			__setColor(app, 16777215);
			// Shows a 1-based "n / total" counter for the main list.
			draw_kazu_str_sub(app, app.itemIdxSta+1, 1, 776, 94, 1, 8, 20);
			if (japan) {
				drawString_sub(app, "／", 800, 94, 8);
			} else {
				drawString_sub(app, "/", 800, 94, 8);
			}
			draw_kazu_str_sub(app, app.have_item_list_max, 1, 864, 94, 1, 8, 20);
		} else {
			if (app.menu_flick_jump_idx >= 0) {
				page_window_draw(app, 480, 94, 28, 36, app.have_item_list_max, app.menu_flick_jump_idx, 0, 960);
			} else {
				page_window_draw(app, 480, 94, 28, 36, app.have_item_list_max, app.itemIdxSta, app.menu_pos_add_x, 960);
			}
		}
		if (app.have_item_list_max > 0) {
			// スライド用後のページ
			if (app.menu_pos_add_x != 0) {
				req_flush(1);
				g2d_req_init(layer_zoom[cam_layer], 0+screen_ofx, y-screen_ofy, 960, 410, 480, 205);
				clip_enable_flg = false;
				
				x -= 0+screen_ofx;
				y -= y+screen_ofy;
				ta = 2;
			}
			
			j = app.itemIdxSta;
			za = app.have_item_list[j];
			
			// Page 0 is itemIdxSta, offset by menu_pos_add_x. Page 1 is the pending jump target,
			// or else the next entry (offset < 0) or the previous one (offset > 0, td = -1),
			// placed 960 px further on. Example: itemIdxSta 4 and offset -300 draw entry 4 at -300
			// and entry 5 at +660.
			for (tx = 0; tx < ta; tx++) {
				tb = x+app.menu_pos_add_x;
				if (tx != 0 && app.menu_pos_add_x > 0) {
					td = -1;
				}
				
				if (app.menu_flick_jump_idx >= 0 && tx > 0) {
					j = app.menu_flick_jump_idx;
				} else {
					j += tx * td;
				}
				
				tb += 960*(tx*td);

				za = app.have_item_list[j];
				
				__setColor(app, 0xffb000);
				setShadowColor(app, 0);
				string buf;
				if (show_quest == 0) {
					// The label number is the id's position in quest_narabi_tbl plus 1. For
					// subquests 98 is subtracted, so position 98 is shown as 1.
					k = System.Array.IndexOf(quest_narabi_tbl, (short)za);
					if (japan) {
						buf = string.Format("メインクエスト{0}", get_str_large_num(app, k+1, 2));
					} else {
						buf = string.Format("Main Quest {0}", get_str_large_num(app, k+1, 2));
					}
					drawString_sub(app, buf, tb+456, y+18, 9);
				} else {
					k = System.Array.IndexOf(quest_narabi_tbl, (short)za);
					if (japan) {
						buf = string.Format("クエスト{0}", get_str_large_num(app, k+1-98, 2));
					} else {
						buf = string.Format("Subquest {0}", get_str_large_num(app, k+1-98, 2));
					}
					drawString_sub(app, buf, tb+456, y+18, 9);
				}
				


				// A zero flag skips the rest of the page after its heading, including the kill
				// count. In the subquest view, values 2 and 3 add a status tag.
				if (app.scr_flg[400+za] != 0) {
					__setColor(app, 0xffffff);
					if (japan) {
						drawString_sub(app, get_pname_chg(app, quest_name_tbl[za]), tb+456, y+18+30+15, 9);
					} else {
						drawString_sub(app, get_pname_chg(app, e_quest_name_tbl[za]), tb+456, y+18+30+15, 9);
					}
					if (show_quest == 1) {
						if (app.scr_flg[400+za] == 2) {
							__setColor(app, 0xff0000);
							setShadowColor(app, 0);
							if (japan) {
								drawString_sub(app, "解決済み", tb+38+48, y+13, 9);
							} else {
								drawString_sub(app, "Resolved", tb+38+48, y+13, 9);
							}
							__setColor(app, 0xffffff);
						} else if (app.scr_flg[400+za] == 3) {
							__setColor(app, 0x00ff00);
							setShadowColor(app, 0);
							if (japan) {
								drawString_sub(app, "再受付可能", tb+38+48, y+13, 9);
							} else {
								drawString_sub(app, "Available", tb+38+48, y+13, 9);
							}
							__setColor(app, 0xffffff);
						}
					}
					__setColor(app, 0xffffff);
					// Main quests draw every description line, 30 px apart.
					if (show_quest == 0) {
						if (japan) {
							k = quest_setumei_tbl[za].Length;
							for (i = 0; i < k; i++) {
								drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[za][i]), tb+156+12, y+79+30+i*30, 8);
							}
						} else {
							k = e_quest_setumei_tbl[za].Length;
							for (i = 0; i < k; i++) {
								drawString_sub(app, get_quest_setumei_chg(app, e_quest_setumei_tbl[za][i]), tb+156+12, y+79+30+i*30, 8);
							}
						}
					} else {
						if ((japan && quest_setumei_tbl[za].Length >= 2) || ((!japan) && e_quest_setumei_tbl[za].Length >= 2)) {
							__setColor(app, 0xffff00);
							if (japan) {
								drawString_sub(app, "■依頼主", tb+156+12, y+79+30, 8);
								
								__setColor(app, 0x00ffff);
								drawString_sub(app, "■場所　", tb+156+12, y+79+60, 8);
								
								__setColor(app, 0xffffff);
								// Values start after the width of the client label, so both rows
								// line up.
								drawString_sub(app, "："+quest_setumei_tbl[za][0], tb+156+12+get_str_width("■依頼主"), y+79+30, 8);
								drawString_sub(app, "："+quest_setumei_tbl[za][1], tb+156+12+get_str_width("■依頼主"), y+79+60, 8);
							} else {
								drawString_sub(app, "■Client", tb+168-48, y+79+30, 8);
								
								__setColor(app, 0x00ffff);
								drawString_sub(app, "■Location", tb+168-48, y+79+60, 8);
								
								__setColor(app, 0xffffff);
								drawString_sub(app, ": "+e_quest_setumei_tbl[za][0], tb+156+12+get_str_width("■Client"), y+79+30, 8);
								drawString_sub(app, ": "+e_quest_setumei_tbl[za][1], tb+156+12+get_str_width("■Client"), y+79+60, 8);
							}
						}
						
						
						if ((japan && quest_setumei_tbl[za].Length >= 5) || ((!japan) && e_quest_setumei_tbl[za].Length >= 5)) {
							for (i = 0; i < 3; i++) {
								if (japan) {
									drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[za][i+2]), tb+156+12, y+79+30*(3+i), 8);
								} else {
									drawString_sub(app, get_quest_setumei_chg(app, e_quest_setumei_tbl[za][i+2]), tb+168-48, y+79+30*(3+i), 8);
								}
							}
						}
						
						__setColor(app, 0xffb000);
						if (japan) {
							drawString_sub(app, "報酬", tb+456, y+288-60+30, 9);
						} else {
							drawString_sub(app, "Reward: ", tb+456, y+288-60+30, 9);
						}
						if ((japan && quest_setumei_tbl[za].Length >= 8) || ((!japan) && e_quest_setumei_tbl[za].Length >= 8)) {
							__setColor(app, 0xffffff);
							for (i = 0; i < 2; i++) {
								if (japan) {
									drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[za][5+i]), tb+456, y+288+30*i, 9);
								} else {
									drawString_sub(app, get_quest_setumei_chg(app, e_quest_setumei_tbl[za][5+i]), tb+456, y+288+30*i, 9);
								}
							}
						}
					}
				} else {
					continue;
				}
				__setColor(app, 0xffffff);
				// Each row holds the quest id, a flag index that must be positive, the required
				// count, and the flag index of the current count. Example: required 10 with
				// current 3 shows 7. Only the first active matching row is drawn.
				for (i = 0; i < sub_quest_mon_cnt.GetLength(0); i++) {
					if (za == sub_quest_mon_cnt[i,0]) {
						if (app.scr_flg[sub_quest_mon_cnt[i,1]] > 0) {
							m = sub_quest_mon_cnt[i,2];
							k = app.scr_flg[sub_quest_mon_cnt[i,3]];
							if (japan) {
								buf = string.Format("残り討伐数：{0}", get_str_large_num(app, m-k, 1));
								drawString(buf, tb+156+12, y+79+270);
							} else {
								buf = string.Format("Left to kill:  {0}", get_str_large_num(app, m-k, 1));
								drawString(buf, tb+168-48, y+79+270);
							}
							break;
						}
					}
				}
			}
			
			// Restores the normal layer and clipping after the two-page slide pass.
			if (app.menu_pos_add_x != 0) {
				req_flush(1);
				g2d_req_init(layer_zoom[cam_layer]);
				clip_enable_flg = true;
			}
			// With two or more entries, the whole screen becomes a drag area.
			if (app.have_item_list_max >= 2) {
				drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

				__setColor(app, 0xffffff);
				setShadowColor(app, 0);
				k = 16;
				z = 0;
				// Highlights the button in yellow with extra window flags when sys_save[31] and
				// selOptSta are both non-zero.
				if (app.sys_save[31] != 0 && app.selOptSta != 0) {
					k |= 16384;
					z = 4;
					__setColor(app, 0xffff00);
				}
				// za holds the id of the last page drawn, which is the current entry when not
				// sliding. This makes the condition match the one in ctrl.
				if (app.menu_pos_add_x == 0) {
					if (show_quest == 0 && app.itemIdx != app.have_item_list_max-1) {
						window_draw(app, 640, 15, 300, 60, k, z, 100);
						if (japan) {
							drawString_sub(app, "進行中検索", 640+150, 33, 9);
						} else {
							drawString_sub(app, "Current", 640+150, 33, 9);
						}
						sys_key_req(14, 640,15, 300,60, 1,2);
					} else if (show_quest == 1 && (app.genCnt >= 2 || (app.genCnt == 1 && app.scr_flg[400+za] != 1))) {
						window_draw(app, 640, 15, 300, 60, k, z, 100);
						if (japan) {
							drawString_sub(app, "進行中のサブクエスト", 640+150, 33, 9);
						} else {
							drawString_sub(app, "Current Subquests", 640+150, 33, 9);
						}
						sys_key_req(14, 640,15, 300,60, 1,2);
					}
				}
			}
			
			if (app.have_item_list_max >= 2 && app.selOptSta != 0) {
				// sysTim/4%4 moves each arrow by 0–3 px for a small bobbing animation.
				draw_ptn_sub2(app, 328,10-app.sysTim/4%4, 288,100, 100,0,70,100, 0,0,0,0, 0,0);
				sys_key_req(KEY_DIR_SC_UP, 10,283, KEY_DIR_ANA_ALL,60, 1,2);
				draw_ptn_sub2(app, 329,900+app.sysTim/4%4, 288,100, 100,0,70,100, 0,0,0, 0, 0,0);
				sys_key_req(KEY_DIR_SC_DN, 895,283, KEY_DIR_ANA_ALL,60, 1,2);
			}
		} else {
			// 受注しているクエストはありません！
			__setColor(app, 0xffffff);
			if (japan) {
				drawStringCenter("受注しているクエストがありません。", 480, y+79+KEY_ALL_WORK_IDX);
			} else {
				drawStringCenter("No subquests available.", 480, y+79+KEY_ALL_WORK_IDX);
			}
		}
	}

	/// <summary>
	/// Clears the screen state and genCnt, sets the title back, and closes this menu.
	/// </summary>
	void menu_quest_ret(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		app.genCnt = 0;
		if (japan) {
			app.menu_title = "クエスト";
		}
		else {
			app.menu_title = "Subquest";
		}
		kill_menu();
	}

	/// <summary>
	/// Opens the two-page record screen and registers its handlers with add_menu. genCnt becomes
	/// the total of every positive map_item_max_tbl value, and draw uses it as the denominator for
	/// entry 1105.
	/// </summary>
	void menu_rireki_init(GameLib app)
	{
		if (japan) {
			app.menu_title = "レコード";
		}
		else {
			app.menu_title = "Record";
		}
		app.sub_cock_draw_cancel_flg = 1;
		app.selGrp = 0;

		// 発見人数取得
		app.genCnt = 0; // 発見人数取得
		for (int i = 0; i < map_item_max_tbl.Length; i++) {
			for (int j = 0; j < map_item_max_tbl[i].Length; j++) {
				if (map_item_max_tbl[i][j] > 0) {
					// Row 26 counts only while get_have_item_num(app, 313, 0) is non-zero.
					if (i == 26 && get_have_item_num(app, 313, 0) == 0) {
						continue;
					}
					app.genCnt += map_item_max_tbl[i][j];
				}
			}
		}
		// ここまで
		menu_flick_init(app);
		page_window_touch_init(app);
		add_menu(menu_rireki_ctrl, menu_rireki_draw, menu_rireki_ret);
		
		gpg_key_init(app);
	}
	
	/// <summary>
	/// Switches between record pages 0 and 1 in selGrp. Up on page 0 and down on page 1 wrap with a
	/// flick. Input not used for paging is passed to gpg_key_ctrl.
	/// </summary>
	void menu_rireki_ctrl(GameLib app)
	{
		int up;
		int i;

		i = menu_flick_chk(app, app.selGrp, 1);
		if (i == 0) {
			i = page_window_touch_ctrl(app, 480,43, 28, 36, 2, app.selGrp);
			if (i > 0) {
				if (i-1 != app.selGrp) {
					snd_req_sub(app, 22, 1);
					menu_flick_set(app, i-1, app.selGrp, 1, 0); // 移動方向：右
				} else {
					page_window_touch_init(app);
				}
			}
		} else if (i == 2) {
			menu_flick_set(app, 0, app.selGrp, 1, 1); // 移動方向：左
		} else if (i == 3) {
			menu_flick_set(app, 1, app.selGrp, 1, 1); // 移動方向：左
		}
		if (i == 0) {
			if ((app.joyCnt & 128) != 0 || (app.joyTrg & _KEY_DIR_SC_UP) != 0) {
				snd_req_sub(app, 21, 1);
				if (app.selGrp > 0) {
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = 1;
				} else {
					menu_flick_set(app, 1, app.selGrp, 1, 1); // 移動方向：左
				}
			} else if ((app.joyCnt & 64) != 0 || (app.joyTrg & _KEY_DIR_SC_DN) != 0) {
				snd_req_sub(app, 21, 1);
				if (app.selGrp < 1) {
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = -1;
				} else {
					menu_flick_set(app, 0, app.selGrp, 1, 1); // 移動方向：左
				}
			} else {
				gpg_key_ctrl(app);
			}
		}
		// selGrp is already updated by reference; only a pending jump needs applying here.
		i = menu_flick_ctrl(app, ref app.selGrp, 1);
		if (i != 0) {
			if (app.menu_flick_jump_idx >= 0) {
				app.selGrp = app.menu_flick_jump_idx;
				app.menu_flick_jump_idx = -1;
			}
		}
	}
	
	/// <summary>
	/// Draws the record lines and their values, for two pages during a slide and one otherwise.
	/// </summary>
	void menu_rireki_draw(GameLib app)
	{
		int up;
		int i;
		int num;
		int max, j, tx, zd;
		int za, zb, zc;
		int ta = 1;
		int tb = 1;
		int start;
		int uv, uaa;
		long numtmp = 0;
		
		// Each row pairs with the same line of rireki_str_tbl. Column 0 is the scr_hensu index,
		// and column 1 picks the read: 0 reads directly, 1 uses sint_get, 2 uses sint_get2 on
		// three consecutive slots. Column 2 is not read here.
		int[,] pointer_conv_tbl = new int[,] {
			{1097,1,160},{1099,1,161},{1085,1,163},
			{1101,1,162},{1075,1,162},{1103,1,164},{1010,1,165},{1012,0,166},{1009,0,167},{1005,1,168},
			{1007,1,-1}, {1078,0,169},{1073,1,172},{1079,2,170},{1003,1,171},{1039,0,-1}, 
			{1037,1,165},{1105,0,172} 
		};

		if (japan) {
			num = rireki_str_tbl.Length;
		} else {
			num = e_rireki_str_tbl.Length;
		}
		
		// ページインジケータ描画
		if (app.menu_flick_jump_idx >= 0) {
			page_window_draw(app, 480,43, 28, 36, 2, app.menu_flick_jump_idx, 0, 960);
		} else {
			page_window_draw(app, 480,43, 28, 36, 2, app.selGrp, app.menu_pos_add_x, 960);
		}
		
		window_draw(app, 6,84, 948,460, 4, 1, 100);
		zb = za = 0;
		zd = zc = 0;
		drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		// スライド用後のページ
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			// Same slide redirect as the quest screen, but over a full 960x640 region; za and zc
			// become -screen_ofx and -screen_ofy.
			g2d_req_init(layer_zoom[cam_layer], za+screen_ofx, zc-screen_ofy, 960, 640, 480, 320);
			clip_enable_flg = false;
			
			za -= za+screen_ofx;
			zc -= zc+screen_ofy;
			ta = 2;
		}
		
		j = app.selGrp;
		// Same two-page loop as the quest draw, with tb acting as the direction: the jump target,
		// or the next or previous page.
		for (tx = 0; tx < ta; tx++) {
			zb = za+app.menu_pos_add_x;
			if (tx != 0 && app.menu_pos_add_x > 0) {
				tb = -1;
			}
			
			if (app.menu_flick_jump_idx >= 0 && tx > 0) {
				j = app.menu_flick_jump_idx;
			} else {
				j += tx * tb;
			}
			zb += 960*(tx*tb);
			zd = zc;
			
			// Page 0 shows rows 0–10 and page 1 shows rows 11 to num-1. Example: num 18 gives 7
			// rows on page 1.
			if (j == 0) {
				start = 0;
				max = 11;
			} else {
				start = 11;
				max = num-11;
			}
			__setColor(app, 0xffffff);
			for (i = 0; i < max; i++) {
				// Entries 1037 and 1039 stay masked, both label and value, until scr_hensu[20]
				// reaches 205.
				if ((pointer_conv_tbl[start+i,0] == 1037 || pointer_conv_tbl[start+i,0] == 1039) && app.scr_hensu[20] < 205) {
					if (japan) {
						_drawString("？？？？？？？？？？？？？", zb+156, zd+110+i*24);
					} else {
						_drawString("???", zb+156, zd+110+i*24);
					}
				}
				else if (japan) {
					_drawString(get_quest_setumei_chg(app, rireki_str_tbl[start+i]), zb+156, zd+110+i*24);
				}
				else {
					_drawString(get_quest_setumei_chg(app, e_rireki_str_tbl[start+i]), zb+156, zd+110+i*24);
				}
				if (pointer_conv_tbl[start+i,1] == 0) {
					numtmp = app.scr_hensu[pointer_conv_tbl[start+i,0]];
				} else if (pointer_conv_tbl[start+i,1] == 1) {
					numtmp = sint_get(app, app.scr_hensu, pointer_conv_tbl[start+i,0]);
				} else {
					numtmp = sint_get2(app, app.scr_hensu, pointer_conv_tbl[start+i,0], pointer_conv_tbl[start+i,0]+1, pointer_conv_tbl[start+i,0]+2);
				}
				// 1105 is drawn as value / genCnt, and 1039 as value / learning_skill_max_get().
				if (pointer_conv_tbl[start+i,0] == 1105) {
					draw_kazu_str_sub(app, numtmp, 1, zb+787-USER_KEY_BUTTON_MAX-8, zd+113+i*24, 1, 8, 16);
					if (japan) {
						drawString_sub(app, "／", zb+787-48-4, zd+113+i*24, 8);
					} else {
						drawString_sub(app, "/", zb+787-48-4, zd+113+i*24, 8);
					}
					draw_kazu_str_sub(app, app.genCnt, 1, zb+787, zd+113+i*24, 1, 8, 16);
				} else if (pointer_conv_tbl[start+i,0] == 1039) {
					if (app.scr_hensu[20] >= 205) {
						draw_kazu_str_sub(app, numtmp, 1, zb+787-USER_KEY_BUTTON_MAX-8, zd+113+i*24, 1, 8, 16);
						if (japan) {
							drawString_sub(app, "／", zb+787-48-4, zd+113+i*24, 8);
						} else {
							drawString_sub(app, "/", zb+787-48-4, zd+113+i*24, 8);
						}
						draw_kazu_str_sub(app, learning_skill_max_get(), 1, zb+787, zd+113+i*24, 1, 8, 16);
					} else {
						minus_draw_str(app, zb+787, zd+113+i*24, 5, 1, 8, 16);
					}
				} else {
					if (pointer_conv_tbl[start+i,0] == 1037 && app.scr_hensu[20] < 205) {
						minus_draw_str(app, zb+787, zd+113+i*24, 5, 1, 8, 16);
					}
					else {
						draw_kazu_str_sub(app, numtmp, 1, zb+787, zd+113+i*24, 1, 8, 16);
					}
				}
			}
		}
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
		draw_ptn_sub2(app, 328,10-app.sysTim/4%4, 288,100, 100,0,70,100, 0,0,0,0, 0,0);
		sys_key_req(KEY_DIR_SC_UP, 10,283, KEY_DIR_ANA_ALL,60, 1,2);
		draw_ptn_sub2(app, 329,900+app.sysTim/4%4, 288,100, 100,0,70,100, 0,0,0, 0, 0,0);
		sys_key_req(KEY_DIR_SC_DN, 895,283, KEY_DIR_ANA_ALL,60, 1,2);
		
		// The gpg key overlay is drawn only when no slide is running.
		if (app.menu_pos_add_x == 0) {
			gpg_key_draw(app);
		}
	}
	
	/// <summary>
	/// Leaves the record screen, sets selMnu to 8 and the System title, then closes the menu.
	/// </summary>
	void menu_rireki_ret(GameLib app)
	{
		app.sub_cock_draw_cancel_flg = 0;
		app.genCnt = 0; // 発見人数取得
		if (japan) {
			app.menu_title = "SYSTEM";
		}
		else {
			app.menu_title = "System";
		}
		app.selMnu = 8;
		kill_menu();
	}

	/// <summary>
	/// Picks show_chr as the first party slot below player_num_get whose scr_hensu[269+i] is 0 or
	/// 4. If none matches, show_chr keeps its old value. The skill list is then built from that
	/// slot's value.
	/// </summary>
	void menu_senjyutu_init(GameLib app) // メニュー直接起動版
	{
		app.selSys = app.selMnu;
		app.sftKeyChg2 = 0;
		
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		
		app.sftKeyChg2 = 0;
		
		for (int i = 0; i < player_num_get(app); i++) {
			if (app.scr_hensu[269+i] == 0 || app.scr_hensu[269+i] == 4) {
				app.show_chr = (sbyte)i;
				break;
			}
		}
		use_skill_list_set(app, 4, app.scr_hensu[269+app.show_chr], 3);
	}
	
	/// <summary>
	/// Always starts on character 0 with every cursor reset. use_zoku_set fills use_zoku_tbl, and
	/// the skill list is built for the first element's bit mask: use_zoku_tbl[0] = 2 gives mask 4.
	/// </summary>
	void menu_skill_init(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;

		int i, tx;
		{
			app.show_chr_sel = 1;
			app.show_chr = 0;
		}
		int player_ability = app.scr_hensu[269+app.show_chr];

		app.selPos = 0;

		app.selGrp = 0;

		app.selSys = 0;

		app.itemIdx = 0;
		app.itemIdxSta = 0;
		
		app.selSubMnu = 0;
		
		app.sftKeyChg2 = 0;
		
		use_zoku_set(app, player_ability, 0);
		use_skill_list_set(app, 1 << app.use_zoku_tbl[0], player_ability, 0);
		
		if (japan) {
			app.menu_title = "魔法";
		}
		else {
			app.menu_title = "Magic";
		}
		menu_flick_init(app);
		page_window_touch_init(app);

		// selSys ends as 1 only when the built list has entries.
		app.selSys = 0; // 現在の魔法リスト
		if (app.have_item_list_max > 0) {
			app.selSys = 1;
		}
		
		// The element selector covers use_zoku_max entries, starting at group 0.
		sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
		add_menu(menu_skill_ctrl, menu_skill_draw, menu_skill_ret);
	}
}
