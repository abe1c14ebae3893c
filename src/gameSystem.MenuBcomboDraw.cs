/*
 * Draws and handles the back action for a multi-phase combo-editing menu whose current screen is
 * held in app.bcombo_menu_pha, and builds the list for a second menu that shows monster entries.
 * menu_bcombo_draw reads the phase and draws one layout: phase 7 shows the top buttons, 4 a skill
 * list with remaining cost, 3 name input, 0, 6 and 8 a grid of six combo slots, and 1 and 5 five
 * part slots with a confirm button. menu_bcombo_ret moves the phase back one level and resets the
 * selection range with sel_ctrl_init; from phase 7 it closes the menu with kill_menu. Both methods
 * share their state through fields on the GameLib object, such as selUse, selEqu, selCurPos and
 * bcombo_menu_pha_sub. menu_zukan_init filters a per-language order table into have_item_list,
 * sets the camera fields and registers its control, draw and return delegates with add_menu.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Only draws, and is called for the current phase; beyond colour and font it changes no app
    /// fields, and it passes each tappable rectangle to sys_key_req with an id that the control
    /// code must match.
    /// </summary>
    private void menu_bcombo_draw(GameLib app)
	{
		// win_type and win_flg are reset before each box, so one box's highlight does not carry
		// into the next.
		int win_type = 0;
		int win_flg = 2;
		// Japanese and English labels share indexes, and gameSystem.japan picks which array is
		// drawn.
		string[] array = new string[]
		{
			"ビートコンボを組む",
			"ビートコンボ名変更",
			"削除する"
		};
		string[] array2 = new string[]
		{
			"Create combo",
			"Change combo name",
			"Delete"
		};
		// Value read from scr_hensu at 269 plus show_chr; it is used below as the character index
		// into the combo table at 3530 and into combo_cost_get.
		int player_idx = (int)app.scr_hensu[269 + app.show_chr];
		if (app.bcombo_menu_pha == 7)
		{
			for (int i = 0; i < 3; i++)
			{
				// When not Japanese, button 1 is skipped, so only buttons 0 and 2 appear, at x 44
				// and 644, with a gap where x 344 would be.
				if (gameSystem.japan || i != 1)
				{
					int btn_x = 300 * i + 44;
					int btn_y = 102;
					this.__setColor(app, 16777215);
					win_flg = 16;
					win_type = 0;
					int alpha = 100;
					// A button is highlighted only when it is selUse, sys_save[31] is nonzero and
					// selPos is 0; the highlight adds flag 16384, window type 4 and a different
					// colour.
					if (i == app.selUse && app.sys_save[31] != 0 && app.selPos == 0)
					{
						win_type = 4;
						win_flg |= 16384;
						this.__setColor(app, 16776960);
					}
					this.window_draw(app, btn_x, btn_y, 274, 52, win_flg, win_type, alpha);
					if (gameSystem.japan)
					{
						// The text x is the button x plus 137, half of the 274 width, so labels
						// sit at the button's centre.
						this.drawString_sub(app, array[i], btn_x + 137, btn_y + 15, 9);
					}
					else
					{
						this.drawString_sub(app, array2[i], btn_x + 137, btn_y + 15, 9);
					}
					if (i == app.selUse)
					{
						// The frame is drawn 6 pixels outside the button on each side: 274 plus 12
						// gives 286 and 52 plus 12 gives 64.
						this.window_draw(app, btn_x - 6, btn_y - 6, 286, 64, 256, 11, 100);
					}
					this.sys_key_req(14 + i, btn_x, btn_y, 274, 52, 1, 2);
				}
			}
			// The prompt entry depends on the chosen button: selUse 2 gives entry 45.
			int sel_idx = 43 + app.selUse;
			// The selection window gets -1 while selPos is 0 and show_chr otherwise.
			int sel_chr = (app.selPos != 0) ? app.show_chr : -1;
			if (gameSystem.japan)
			{
				this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[sel_idx], this.menu_sel_ans_str_tbl[sel_idx], app.player_max, sel_chr, 17, 0);
				// Phase 7 returns here, so none of the layouts below are drawn over it.
				return;
			}
			this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[sel_idx], this.e_menu_sel_ans_str_tbl[sel_idx], app.player_max, sel_chr, 17, 0);
			return;
		}
		else
		{
			if (app.bcombo_menu_pha == 4)
			{
				this.chr_skill_draw(app, 15);
				// Remaining cost is now_max_cost minus the total from combo_cost_get with -1; if
				// the slot at selCurPos already holds a skill, its cost is added back. For
				// example, with max 20, total 15 and a current skill costing 4, it shows 9.
				int i = app.now_max_cost - this.combo_cost_get(app, (int)player_idx, -1);
				if (app.bcombo_skl_keep_tbl[(int)app.selCurPos] != -1)
				{
					i += (int)this.skl_cost_tbl[(int)app.bcombo_skl_keep_tbl[(int)app.selCurPos]];
				}
				// The cost line is drawn only when have_item_list_max is above zero.
				if (app.have_item_list_max > 0)
				{
					this.__setColor(app, 16777215);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "残りコスト：" + this.get_str_large_num(app, i, 1), 480, 592, 9);
						return;
					}
					this.drawString_sub(app, "Remaining cost:" + this.get_str_large_num(app, i, 1), 480, 592, 9);
					return;
				}
			}
			else if (app.bcombo_menu_pha == 3)
			{
				this.name_input_draw(app, 1);
			}
			else
			{
				// Phase 8 has no top window here because it draws its own window at y 102 below.
				if (app.bcombo_menu_pha != 8)
				{
					this.window_draw(app, 6, 8, 948, 74, 4, 1, 100);
				}
				if (app.bcombo_menu_pha == 0 || app.bcombo_menu_pha == 6)
				{
					for (int i = 0; i < (int)app.player_max; i++)
					{
						// Portraits are 156 apart and centred on x 434: with player_max 3 they sit
						// at 278, 434 and 590.
						int chr_x = 434 - ((int)app.player_max - 1) * 78 + i * 156;
						int bup_mode = 0;
						if (i == app.show_chr && app.selOptSta == 1 && app.sys_save[31] != 0)
						{
							bup_mode = 2;
						}
						this.draw_ptn(app, 324, chr_x, 535);
						this.menu_bup_draw_sub(app, chr_x, 535, app.scr_hensu[269 + i], 0, 0, bup_mode, 0, -1);
						// Portrait tap ids start at 24, after the ids 14 and up that the slots
						// use.
						this.sys_key_req(24 + i, chr_x, 535, 90, 90, 1, 2);
						if (i == app.show_chr)
						{
							this.window_draw(app, chr_x, 535, 90, 90, 256, 11, 100);
						}
					}
					this.window_draw(app, 6, 426, 948, 94, 4, 4, 100);
				}
				else if (app.bcombo_menu_pha == 8)
				{
					// Rows are indexed by use_zoku_max and hold pattern and size pairs; row 1 has
					// one pair, row 2 has the pattern 115 at size 100 plus the character pattern
					// at 76. Row 0 is never read, because the loop below does not run when
					// use_zoku_max is 0.
					int[][] array3 = new int[][]
					{
						new int[]
						{
							(int)(this.stat_bup_start_tbl[(int)app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]] + 14),
							76
						},
						new int[]
						{
							(int)(this.stat_bup_start_tbl[(int)app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]] + 14),
							76
						},
						new int[]
						{
							115,
							100,
							(int)(this.stat_bup_start_tbl[(int)app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]] + 14),
							76
						}
					};
					for (int i = 0; i < (int)app.use_zoku_max; i++)
					{
						int alpha = 100;
						int icon_size = array3[(int)app.use_zoku_max][i * 2 + 1];
						// This is the first icon's x, with 95 added per icon: for two icons it
						// gives 401, then 496.
						int icon_x = 448 - ((int)app.use_zoku_max - 1) * 47;
						int icon_y = 559;
						// item_show_mode 5 plus i marks the focused icon, which gets a frame and,
						// while selOptSta is nonzero, the alpha from icade_col_par_get.
						if (i + 5 == app.item_show_mode)
						{
							if (app.selOptSta != 0)
							{
								alpha = this.icade_col_par_get();
							}
							this.window_draw(app, icon_x + i * 95 - 6, icon_y - 6, 80, 80, 256, 11, 100);
						}
						this.draw_ptn_sub2(app, array3[(int)app.use_zoku_max][i * 2], icon_x + i * 95, icon_y, icon_size, icon_size, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
						// Tap areas are requested only when there is more than one icon to choose
						// from, and they are sized by pattern 115.
						if (app.use_zoku_max > 1)
						{
							this.sys_key_req(24 + i, icon_x + i * 95, icon_y, this.get_ptn_width(app, 115), this.get_ptn_height(app, 115), 1, 2);
						}
					}
					this.window_draw(app, 6, 102, 948, 94, 4, 4, 100);
				}
				else if (app.bcombo_menu_pha == 1 || app.bcombo_menu_pha == 5)
				{
					this.window_draw(app, 6, 100, 948, 530, 4, 4, 100);
				}
				this.__setColor(app, 16777215);
				// The help line follows selUse; for selUse 0 with bcombo_list_show other than 0 or
				// 1, no line is drawn.
				if (gameSystem.japan)
				{
					if (app.selUse == 0)
					{
						if (app.bcombo_list_show == 0)
						{
							this.drawString_sub(app, "新規ビートコンボの組み込み、既存ビートコンボの編集が行えます。", 480, 20, 9);
						}
						else if (app.bcombo_list_show == 1)
						{
							this.drawString_sub(app, "既存ビートコンボの確認が行えます。", 480, 20, 9);
						}
					}
					else if (app.selUse == 1)
					{
						this.drawString_sub(app, "既存ビートコンボの名前の変更が行えます。", 480, 20, 9);
					}
					else
					{
						this.drawString_sub(app, "既存ビートコンボの削除が行えます。", 480, 20, 9);
					}
				}
				else if (app.selUse == 0)
				{
					if (app.bcombo_list_show == 0)
					{
						this.drawString_sub(app, "Creates a new or edits an existing combo.", 480, 20, 9);
					}
					else if (app.bcombo_list_show == 1)
					{
						this.drawString_sub(app, "Views or confirms an existing combo.", 480, 20, 9);
					}
				}
				else if (app.selUse == 1)
				{
					this.drawString_sub(app, "Changes the name of an existing combo.", 480, 20, 9);
				}
				else
				{
					this.drawString_sub(app, "Deletes an existing combo.", 480, 20, 9);
				}
				// In phase 8, item_show_mode 6 shows one entry for the skill at 97 plus the acting
				// character's scr_hensu value and then returns, so the slot grid below is skipped.
				if (app.bcombo_menu_pha == 8 && app.item_show_mode == 6)
				{
					int x = 86;
					int y = 312;
					win_flg = 8;
					win_type = 0;
					this.__setColor(app, 16777215);
					this.setShadowColor(app, 0);
					if (app.selOptSta == 0)
					{
						win_flg |= 16384;
						win_type = 4;
						this.__setColor(app, 16776960);
					}
					// The entry is dimmed when scr_hensu[393] differs from scr_hensu[762], when
					// the first battler from btl_narabi_idx_get has zero hp, or when any of its
					// stat bits in 3072 are set.
					if (app.scr_hensu[393] != app.scr_hensu[762] || app.btl_chr_hp[(int)this.btl_narabi_idx_get(app, 0)] == 0 || (app.btl_chr_stat[(int)this.btl_narabi_idx_get(app, 0)] & 3072) != 0)
					{
						this.__setColor(app, 5526612);
					}
					this.draw_win_cur_area(app, x, y, 786, 60, win_flg, win_type, 100, 14L);
					this.setFont(0, 32);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, gameSystem.skill_name_tbl[97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]], 480, y + 14, 9);
					}
					else
					{
						this.drawString_sub(app, gameSystem.e_skill_name_tbl[97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]], 480, y + 14, 9);
					}
					this.setFont(0, 24);
					this.__setColor(app, 16777215);
					if (gameSystem.japan)
					{
						this.drawStringCenter(gameSystem.skill_setumei_tbl[(97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]) * 2], 480, 121);
						this.drawStringCenter(gameSystem.skill_setumei_tbl[(97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]) * 2 + 1], 480, 153);
						return;
					}
					this.drawStringCenter(gameSystem.e_skill_setumei_tbl[(97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]) * 2], 480, 121);
					this.drawStringCenter(gameSystem.e_skill_setumei_tbl[(97 + app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]]) * 2 + 1], 480, 153);
					return;
				}
				else if (app.bcombo_menu_pha == 0 || app.bcombo_menu_pha == 6 || app.bcombo_menu_pha == 8)
				{
					for (int i = 0; i < 6; i++)
					{
						// Slots form two columns at x 86 and 490 and three rows 80 apart; for
						// example, i 3 gives x 490 and y 220, or y 352 in phase 8.
						int box_x = 86 + i % 2 * 404;
						int box_y = 140 + i / 2 * 80;
						if (app.bcombo_menu_pha == 8)
						{
							box_y = 272 + i / 2 * 80;
						}
						win_flg = 8;
						win_type = 0;
						this.__setColor(app, 16777215);
						this.setShadowColor(app, 0);
						if (i == app.selEqu && app.selOptSta == 0)
						{
							win_flg |= 16384;
							win_type = 4;
							this.__setColor(app, 16776960);
						}
						// Slots at or beyond get_now_bcombo_max are drawn as locked and get no tap
						// area.
						if (i >= this.get_now_bcombo_max(app))
						{
							this.window_draw(app, box_x, box_y, 383, 74, 8, 6, 100);
							this.draw_ptn(app, 259, box_x + 100 - 23, box_y + 23);
							this.draw_ptn(app, 259, box_x + 300 - 23, box_y + 23);
							this.__setColor(app, 0);
							this.setShadowColor(app, 0);
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "ＬＯＣＫ", box_x + 191, box_y + 25, 9);
							}
							else
							{
								this.drawString_sub(app, "Locked", box_x + 191, box_y + 25, 9);
							}
						}
						else if (app.bcombo_menu_pha == 8)
						{
							// In phase 8 only saved combos can be picked; in other phases one
							// extra free slot after the saved ones can be picked too.
							if (i < (int)app.bcombo_save_max)
							{
								this.draw_win_cur_area(app, box_x, box_y, 383, 74, win_flg, win_type, 100, (long)(14 + i));
							}
							else
							{
								this.window_draw(app, box_x, box_y, 383, 74, 8, 5, 100);
							}
						}
						else if (i < (int)app.bcombo_save_max + 1)
						{
							// Tap ids 14 plus i are given only in phase 0; phase 6 passes 0.
							this.draw_win_cur_area(app, box_x, box_y, 383, 74, win_flg, win_type, 100, (long)((app.bcombo_menu_pha == 0) ? (14 + i) : 0));
						}
						else
						{
							this.window_draw(app, box_x, box_y, 383, 74, 8, 5, 100);
						}
						// skl_pos stays 5 while the combo is usable; any value below 5 swaps the
						// description for the warning at the bottom of the loop.
						int skl_pos = 5;
						if (app.bcombo_menu_pha == 8)
						{
							// In phase 8 the check uses id i plus 333 and the acting character's
							// bp; any nonzero result dims the slot, but only a result other than 1
							// on the focused slot sets the warning.
							int use_chk = this.skill_use_chk(app, (int)app.scr_hensu[269 + (int)app.btl_act_que_tbl[0]], i + 333, (int)app.btl_chr_bp_write[(int)app.btl_act_que_tbl[0]], 1);
							if (use_chk != 0)
							{
								this.__setColor(app, 9737364);
								if (i == app.selEqu)
								{
									this.__setColor(app, 5526612);
									if (use_chk != 1)
									{
										skl_pos = 0;
									}
								}
							}
						}
						else
						{
							skl_pos = 0;
							while (skl_pos < 5)
							{
								// The five entries of combo i for character player_idx start at
								// 3530 plus player_idx times 30 plus i times 5; player 1, combo 2
								// starts at 3570. The first non -1 entry that combo_skill_use_chk
								// rejects dims the slot and stops the scan.
								int skl_idx = (int)app.scr_hensu[3530 + player_idx * 6 * 5 + i * 5 + skl_pos];
								if (skl_idx != -1 && this.combo_skill_use_chk(app, (int)player_idx, skl_idx) == 0)
								{
									this.__setColor(app, 9737364);
									if (i == app.selEqu)
									{
										this.__setColor(app, 5526612);
									}
									break;
								}
								else
								{
									skl_pos++;
								}
							}
						}
						if (i < (int)app.bcombo_save_max)
						{
							this.drawString_sub(app, app.bcombo_name_tbl[i], box_x + 191, box_y + 11, 9);
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "消費ＢＧ：" + this.get_str_large_num(app, this.combo_cost_get(app, (int)player_idx, i), 1), box_x + 225, box_y + 11 + 30, 8);
							}
							else
							{
								this.drawString_sub(app, "BG Cost:" + this.get_str_large_num(app, this.combo_cost_get(app, (int)player_idx, i), 1), box_x + 225, box_y + 11 + 30, 8);
							}
						}
						else if (i == (int)app.bcombo_save_max && i < this.get_now_bcombo_max(app) && app.bcombo_menu_pha != 8)
						{
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "未登録", box_x + 191, box_y + 11 + 15, 9);
							}
							else
							{
								this.drawString_sub(app, "Empty", box_x + 191, box_y + 11 + 15, 9);
							}
						}
						if (i == app.selEqu && app.selOptSta == 0)
						{
							// The description goes below the grid at y 446, or above it at y 120
							// in phase 8.
							int setumei_y = 446;
							if (app.bcombo_menu_pha == 8)
							{
								setumei_y = 120;
							}
							if (skl_pos == 5)
							{
								this.combo_setumei_draw(app, (int)player_idx, (int)app.selEqu, 480, setumei_y - 20 + 11);
							}
							else
							{
								this.__setColor(app, 16777215);
								if (gameSystem.japan)
								{
									this.drawStringCenter("使用出来ない技が含まれています", 480, setumei_y + 11);
								}
								else
								{
									this.drawStringCenter("Unusable magic or skills have been set in the combo.", 480, setumei_y + 11);
								}
							}
						}
					}
					// Phase 6 draws the grid with a yes/no window over it for entry 37, with
					// selAsk as the current answer.
					if (app.bcombo_menu_pha == 6)
					{
						if (gameSystem.japan)
						{
							this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[37], this.menu_sel_ans_str_tbl[37], 2, app.selAsk, 14, 0);
							return;
						}
						this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[37], this.e_menu_sel_ans_str_tbl[37], 2, app.selAsk, 14, 0);
					}
				}
				else if (app.bcombo_menu_pha == 1 || app.bcombo_menu_pha == 5)
				{
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "■枠をタップするとビートスキル、魔法選択画面へ移行します■", 480, 118, 9);
					}
					else
					{
						this.drawString_sub(app, "■Tapping the frame opens the magic/skill selection screen.■", 480, 118, 9);
					}
					for (int i = 0; i < 5; i++)
					{
						int box_x = 265;
						// Part boxes form one column at x 265, 84 pixels apart, from y 153.
						int box_y = 153 + i * 84;
						win_flg = 8;
						win_type = 0;
						this.__setColor(app, 16777215);
						this.setShadowColor(app, 0);
						if (i == (int)app.selCurPos && app.selOpt == 0 && app.sys_save[31] != 0)
						{
							win_flg |= 16384;
							win_type = 4;
							this.__setColor(app, 16776960);
						}
						// Parts at or beyond get_now_bcombo_parts_max are locked; saved parts plus
						// one free part can be picked, with tap ids only in phase 1.
						if (i >= (int)this.get_now_bcombo_parts_max(app))
						{
							this.window_draw(app, box_x, box_y, 430, 76, 8, 6, 100);
							this.draw_ptn(app, 259, box_x + 100, box_y + 23);
							this.draw_ptn(app, 259, box_x + 300, box_y + 23);
							this.__setColor(app, 0);
							this.setShadowColor(app, 0);
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "ＬＯＣＫ", box_x + 215, box_y + 26, 9);
							}
							else
							{
								this.drawString_sub(app, "Locked", box_x + 215, box_y + 26, 9);
							}
						}
						else if (i < (int)app.bcombo_psave_max + 1)
						{
							this.draw_win_cur_area(app, box_x, box_y, 430, 76, win_flg, win_type, 100, (long)((app.bcombo_menu_pha == 1) ? (14 + i) : 0));
						}
						else
						{
							this.window_draw(app, box_x, box_y, 430, 76, 8, 5, 100);
						}
						if (i < (int)app.bcombo_psave_max)
						{
							// bcombo_skl_keep_tbl holds the skill index for each part, and -1
							// means the part is empty.
							int skl_idx = (int)app.bcombo_skl_keep_tbl[i];
							if (skl_idx != -1)
							{
								if (this.combo_skill_use_chk(app, (int)player_idx, skl_idx) == 0)
								{
									this.__setColor(app, 9737364);
									if (i == (int)app.selCurPos)
									{
										this.__setColor(app, 5526612);
									}
									win_type = 0;
								}
								this.draw_ptn_sub2(app, this.get_skill_icon(skl_idx), box_x + 13, box_y + 17, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
								if (gameSystem.japan)
								{
									this.drawString_sub(app, gameSystem.skill_name_tbl[skl_idx], box_x + 48 + 5, box_y + 11, 8);
									this.drawString_sub(app, "コスト：" + this.get_str_large_num(app, (int)this.skl_cost_tbl[skl_idx], 1), box_x + 300 - 5, box_y + 11 + 30, 8);
								}
								else
								{
									this.drawString_sub(app, gameSystem.e_skill_name_tbl[skl_idx], box_x + 48 + 5, box_y + 11, 8);
									this.drawString_sub(app, "Cost: " + this.get_str_large_num(app, (int)this.skl_cost_tbl[skl_idx], 1), box_x + 300 - 5, box_y + 11 + 30, 8);
								}
							}
						}
					}
					win_flg = 8;
					win_type = 0;
					this.__setColor(app, 16777215);
					this.setShadowColor(app, 0);
					if (app.selOpt != 0 && app.sys_save[31] != 0)
					{
						win_flg |= 16384;
						win_type = 4;
						this.__setColor(app, 16776960);
					}
					// The confirm button uses tap id 19 and is highlighted when selOpt is nonzero.
					this.draw_win_cur_area(app, 729, 324, 200, 70, win_flg, win_type, 100, 19L);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "決　定", 829, 347, 9);
					}
					else
					{
						this.drawString_sub(app, "Confirm", 829, 347, 9);
					}
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						// The total from combo_cost_get with -1 is shown against now_max_cost.
						this.drawString_sub(app, string.Format("合計コスト数：{0}／{1}", this.get_str_large_num(app, this.combo_cost_get(app, (int)player_idx, -1), 1), this.get_str_large_num(app, app.now_max_cost, 1)), 480, 584, 9);
					}
					else
					{
						this.drawString_sub(app, string.Format("Total Cost: {0}/{1}", this.get_str_large_num(app, this.combo_cost_get(app, (int)player_idx, -1), 1), this.get_str_large_num(app, app.now_max_cost, 1)), 480, 584, 9);
					}
					// Phase 5 asks with entry 41; otherwise bcombo_menu_pha_sub 1 asks with entry
					// 42 and 2 with entry 37.
					if (app.bcombo_menu_pha == 5)
					{
						if (gameSystem.japan)
						{
							this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[41], this.menu_sel_ans_str_tbl[41], 2, app.selAsk, 14, 0);
							return;
						}
						this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[41], this.e_menu_sel_ans_str_tbl[41], 2, app.selAsk, 14, 0);
						return;
					}
					else if (app.bcombo_menu_pha_sub == 1)
					{
						if (gameSystem.japan)
						{
							this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[42], this.menu_sel_ans_str_tbl[42], 2, app.selAsk, 14, 0);
							return;
						}
						this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[42], this.e_menu_sel_ans_str_tbl[42], 2, app.selAsk, 14, 0);
						return;
					}
					else if (app.bcombo_menu_pha_sub == 2)
					{
						if (gameSystem.japan)
						{
							this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[37], this.menu_sel_ans_str_tbl[37], 2, app.selAsk, 14, 0);
							return;
						}
						this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[37], this.e_menu_sel_ans_str_tbl[37], 2, app.selAsk, 14, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles the back action for each phase, moving bcombo_menu_pha one level up and setting the
	/// selection range that the new phase expects.
	/// </summary>
	private void menu_bcombo_ret(GameLib app)
	{
		// Leaving phase 7 clears the selection fields, resets the sub-selection, restores the
		// title and closes this menu.
		if (app.bcombo_menu_pha == 7)
		{
			app.selEqu = 0;
			app.selGrp = 0;
			app.selSys = 0;
			app.selOpt = 0;
			app.selUse = 0;
			app.show_chr_sel = 0;
			this.sel_ctrl_sub_init(app, 2, (int)app.selMnu, 12, 6, 1);
			app.sub_cock_draw_cancel_flg = 0;
			if (gameSystem.japan)
			{
				app.menu_title = "MENU";
			}
			else
			{
				app.menu_title = "Menu";
			}
			this.kill_menu();
			return;
		}
		if (app.bcombo_menu_pha == 0)
		{
			app.bcombo_menu_pha = 7;
			return;
		}
		if (app.bcombo_menu_pha == 1 || app.bcombo_menu_pha == 6)
		{
			// In phases 1 and 6, an open sub-step is stepped back first; landing on sub-step 1
			// sets selAsk to 1. Only with no sub-step does it return to phase 0.
			if ((int)app.bcombo_menu_pha_sub > 0)
			{
				app.bcombo_menu_pha_sub -= 1;
				if ((int)app.bcombo_menu_pha_sub == 1)
				{
					app.selAsk = 1;
					return;
				}
			}
			else
			{
				app.bcombo_menu_pha = 0;
				app.selCurPos = 0;
				// selCurPos ends at -1, and the selection is reset over player_max characters
				// starting at show_chr.
				app.selCurPos = -1;
				this.sel_ctrl_init(app, 1, (int)app.show_chr, (int)app.player_max);
				return;
			}
		}
		else if (app.bcombo_menu_pha == 4 || app.bcombo_menu_pha == 5)
		{
			app.bcombo_menu_pha = 1;
			app.bcombo_menu_pha_sub = 0;
			// One more choice is allowed when a free part remains: with bcombo_psave_max 2 and a
			// parts max of 5, three choices are set.
			if ((int)app.bcombo_psave_max < (int)this.get_now_bcombo_parts_max(app))
			{
				this.sel_ctrl_init(app, 0, (int)app.selCurPos, (int)app.bcombo_psave_max + 1);
				return;
			}
			this.sel_ctrl_init(app, 0, (int)app.selCurPos, (int)app.bcombo_psave_max);
			return;
		}
		else
		{
			int stay = 0;
			if (app.bcombo_menu_pha == 3)
			{
				// In phase 3, name_input_ctrl runs first; while bcombo_name_end is 0 the phase
				// stays, and otherwise nine selection fields are restored from bcombo_work_bk in a
				// fixed order.
				this.name_input_ctrl(app, 1);
				if (app.bcombo_name_end == 0)
				{
					stay = 1;
				}
				else
				{
					app.selOpt = app.bcombo_work_bk[0];
					app.selOptSta = app.bcombo_work_bk[1];
					app.selUse = app.bcombo_work_bk[2];
					app.selPos = (short)app.bcombo_work_bk[3];
					app.selSys = app.bcombo_work_bk[4];
					app.selGrp = app.bcombo_work_bk[5];
					app.selCurPos = (short)app.bcombo_work_bk[6];
					app.itemIdx = app.bcombo_work_bk[7];
					app.itemIdxSta = app.bcombo_work_bk[8];
					// When bcombo_name_end is 1 and selUse is 0, the five entries of combo selEqu
					// for the shown character are cleared to -1.
					if ((int)app.bcombo_name_end == 1 && (int)app.selUse == 0)
					{
						for (int i = 0; i < 5; i++)
						{
							app.scr_hensu[3530 + (int)app.scr_hensu[269 + (int)app.show_chr] * 6 * 5 + (int)app.selEqu * 5 + i] = -1;
						}
					}
				}
				app.bcombo_name_end = 0;
			}
			if (stay == 0)
			{
				// Other phases return to bcombo_menu_pha_back, and a return to phase 1 sets the
				// part selection range as above.
				app.bcombo_menu_pha = app.bcombo_menu_pha_back;
				if (app.bcombo_menu_pha == 1)
				{
					app.sftKeyChg = 3;
					app.bcombo_menu_pha_sub = 0;
					if ((int)app.bcombo_psave_max < (int)this.get_now_bcombo_parts_max(app))
					{
						this.sel_ctrl_init(app, 0, (int)app.selCurPos, (int)app.bcombo_psave_max + 1);
						return;
					}
					this.sel_ctrl_init(app, 0, (int)app.selCurPos, (int)app.bcombo_psave_max);
				}
			}
		}
	}

	/// <summary>
	/// Resets the list state, then adds one list row per processed order-table entry, so rows keep
	/// their order-table positions.
	/// </summary>
	private void menu_zukan_init(GameLib app)
	{
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.have_item_list_max = 0;
		app.genCnt = 0;
		app.selAsk = 0;
		app.selGrp = 0;
		app.zukan_draw_chg_time = 0;
		for (int i = 0; i < 6; i++)
		{
			app.now_monster_group_tbl[i] = -1;
		}
		short[] narabi_tbl;
		if (gameSystem.japan)
		{
			narabi_tbl = this.mon_zukan_narabi_tbl;
		}
		else
		{
			narabi_tbl = this.e_mon_zukan_narabi_tbl;
		}
		int narabi_max = narabi_tbl.Length;
		// The list stops at the marker entry, -13 in the Japanese table and -28 in the English
		// one, while get_have_item_num for 313 returns 0.
		for (int i = 0; i < narabi_max; i++)
		{
			if (gameSystem.japan)
			{
				if (narabi_tbl[i] == -13 && this.get_have_item_num(app, 313, 0) == 0)
				{
					break;
				}
			}
			else if (narabi_tbl[i] == -28 && this.get_have_item_num(app, 313, 0) == 0)
			{
				break;
			}
			// Each row starts as -1 with price 0; the row is still counted when the entry fails
			// the check, so it stays as a -1 placeholder.
			app.have_item_list[(int)app.have_item_list_max] = -1;
			app.shop_price_list[(int)app.have_item_list_max] = 0;
			// Entries below -1 are copied as they are, with no name. Entry n is shown when bit 2n
			// from byte_bit_get is set, and marked with 1 in shop_price_list when bit 2n+1 is
			// clear; n 5 reads bits 10 and 11.
			if (narabi_tbl[i] < -1 || this.byte_bit_get(app, app.scr_flg, 1331, 100, (int)narabi_tbl[i] << 1) != 0)
			{
				app.have_item_list[(int)app.have_item_list_max] = (short)narabi_tbl[i];
				if (narabi_tbl[i] > -1)
				{
					if (gameSystem.japan)
					{
						app.menu_one_page_data[(int)app.have_item_list_max] = gameSystem.monster_name_tbl[(int)narabi_tbl[i]];
					}
					else
					{
						app.menu_one_page_data[(int)app.have_item_list_max] = gameSystem.e_monster_name_tbl[(int)narabi_tbl[i]];
					}
					if (this.byte_bit_get(app, app.scr_flg, 1331, 100, ((int)narabi_tbl[i] << 1) + 1) == 0)
					{
						app.shop_price_list[(int)app.have_item_list_max] = 1;
					}
				}
			}
			app.have_item_list_max++;
		}
		// The drag list is sized by the row count built above and starts at itemIdxSta.
		this.drag_button_init(0, 1, 373, 61, (int)app.have_item_list_max, 6, 1, (int)app.itemIdxSta);
		app.sub_cock_draw_cancel_flg = 1;
		int cam_idx = 0;
        // Camera position, Euler rotation and field of view come from columns 0 to 2, 3 to 5 and 6
        // of row 0 of zukan_cam_tbl.
        this._cam = new Vector3(this.zukan_cam_tbl[cam_idx, 0], this.zukan_cam_tbl[cam_idx, 1], this.zukan_cam_tbl[cam_idx, 2]);
        this._rot = Quaternion.Euler(this.zukan_cam_tbl[cam_idx, 3], this.zukan_cam_tbl[cam_idx, 4], this.zukan_cam_tbl[cam_idx, 5]);
        this.field_of_view = this.zukan_cam_tbl[cam_idx, 6];
		this.add_menu(new gameSystem.Delegate(this.menu_zukan_ctrl), new gameSystem.Delegate(this.menu_zukan_draw), new gameSystem.Delegate(this.menu_zukan_ret));
	}
}
