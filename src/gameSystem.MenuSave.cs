/*
 * Holds menu helpers that share one GameLib state object: weapon slot checks, a weapon carry
 * limit, horizontal page sliding, a tiled background, and the save and load screens. Paging runs
 * in three steps. menu_flick_chk turns a drag into a slide direction in menu_pos_spd_x.
 * menu_flick_ctrl then eases menu_pos_add_x by one 960-wide page each frame and moves the cursor
 * when the slide ends. menu_flick_set starts a slide toward a chosen page, and menu_flick_init
 * clears all of this. The save screen is set up by menu_save_init and driven each frame by
 * menu_save_ctrl through its phases, with menu_save_draw painting from the same fields and
 * menu_save_ret restoring the backed-up selection on exit.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
	/// <summary>
	/// Reads the weapon id from scr_hensu. Indexes of 150 and above read scr_hensu[1694 + (list_idx
	/// - 150)] directly, so 152 reads scr_hensu[1696]. Lower indexes take bits 8 to 15 of
	/// scr_hensu[1700 + list_idx]. Each of the four slots pairs a type (param 10+i) with a level
	/// (param 2+i), and a slot qualifies when its level is at least lv.
	/// </summary>
	private bool chk_wep_slot_lv(gameSystem.GameLib app, int list_idx, int slot_type, int lv, int sel_list_idx) {
		int i2, id, st;
		bool bool_wep_slot_lv = false;
		if (list_idx >= 150) {
			id = (int) app.scr_hensu[1694 + (list_idx - 150)];
		} else {
			id = (int)(app.scr_hensu[1700 + list_idx] >> 8 & 255);
		}
		// Type 0 accepts any slot type except 0 and KEY_DIR_12. The scan skips past qualifying
		// slots that chk_have_wep_slot reports for sel_list_idx and stops at the first one it does
		// not, so the result is false only if every qualifying slot is already held.
		if (slot_type == 0) {
			for (i2 = 0;i2 < 4;i2++) {
				st = get_wep_param(app, id, 10 + i2);
				if (st > 0 && st != KEY_DIR_12 && get_wep_param(app, id, 2 + i2) >= lv) {
					bool_wep_slot_lv = true;
					if (chk_have_wep_slot(app, sel_list_idx, st)) {
						bool_wep_slot_lv = false;
					} else {
						break;
					}
				}
			}
		} else {
			// For a specific type the first matching slot ends the search, and the held check runs
			// once afterwards on that type.
			for (i2 = 0;i2 < 4;i2++) {
				if (get_wep_param(app, id, 10 + i2) == slot_type && get_wep_param(app, id, 2 + i2) >= lv) {
					bool_wep_slot_lv = true;
					break;
				}
			}
			if (bool_wep_slot_lv && chk_have_wep_slot(app, sel_list_idx, slot_type)) {
				bool_wep_slot_lv = false;
			}
		}
		return bool_wep_slot_lv;
	}
	/// <summary>
	/// The limit is 100 plus 10 for each item 329 owned, capped at 150. Three owned gives 130, and
	/// five or more give 150.
	/// </summary>
	private int get_now_wep_have_max(gameSystem.GameLib app) {
		int i2, rc = 100;
		rc += get_have_item_num(app, 329, 0) * 10;
		if (rc > 150) {
			rc = 150;
		} else {}
		return rc;
	}
	/// <summary>
	/// Returns 0 for no change and 1 while a slide runs or has just started. It returns 2 for a
	/// drag of codes 10..KEY_DIR_SC_DN when already on the last page (sel == max), and 3 for codes
	/// 2..5 on the first page. A new drag is read only while no slide is running, and with max of 0
	/// or less a drag never pages.
	/// </summary>
	private int menu_flick_chk(gameSystem.GameLib app, int sel, int max) {
		int rc, act1_x, act1_y, act2_x, act2_y, flag, act;
		int int_menu_flick_chk = 0;
		if (app.menu_pos_spd_x == 0) {
			rc = drag_ctrl(0, out act1_x, out act1_y, out act2_x, out act2_y, out flag, true, KEY_DIR_1, 6);
			// A zero or KEY_DIR_5 drag result drops any leftover slide offset.
			if (rc == 0 || rc == KEY_DIR_5) {
				app.menu_pos_add_x = 0;
			} else if (max > 0) {
				if ((rc >= 10 && rc <= KEY_DIR_SC_DN)) {
					if (sel == max) {
						int_menu_flick_chk = 2;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
						int_menu_flick_chk = 1;
					}
				} else if ((rc >= 2 && rc <= 5)) {
					if (sel == 0) {
						int_menu_flick_chk = 3;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
						int_menu_flick_chk = 1;
					}
				} else {}
			}
		} else {
			int_menu_flick_chk = 1;
		}
		return int_menu_flick_chk;
	}
	/// <summary>
	/// Moves menu_pos_add_x toward 960 * menu_pos_spd_x by 85% of the remaining distance, clamped
	/// to ±100 per frame. With speed -1 and offset 0, za is -960 and the step clamps to -100. Once
	/// za is within 10 of zero, sel moves by -speed * add (speed -1 gives sel + add), both offsets
	/// reset, and the method returns 1.
	/// </summary>
	private int menu_flick_ctrl(gameSystem.GameLib app, ref int sel, int add) {
		int chg = 0, za, zr;
		if (app.menu_pos_spd_x != 0) {
			za = 960 * app.menu_pos_spd_x - app.menu_pos_add_x;
			zr = za * 85 / 100;
			if (zr > 100) {
				zr = 100;
			} else if (zr < -100) {
				zr = -100;
			} else {}
			app.menu_pos_add_x += zr;
			// The test uses za from before this frame's step, so the cursor changes one frame
			// after the offset comes within 10 units.
			if ((app.menu_pos_spd_x < 0 && za > -10) || (app.menu_pos_spd_x > 0 && za < 10)) {
				sel -= (int)(app.menu_pos_spd_x * add);
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 0;
				chg = 1;
			}
		}
		return chg;
	}
	/// <summary>
	/// Stores the target index jump_idx * disp_max and picks the slide direction by comparing it
	/// with idx_start. A nonzero loop reverses that choice, so a wrap from the last page to page 0
	/// still slides with speed -1, like a normal forward swipe. menu_save_ctrl consumes the stored
	/// target when the slide ends.
	/// </summary>
	private void menu_flick_set(gameSystem.GameLib app, int jump_idx, int idx_start, int disp_max, int loop) {
		app.menu_flick_jump_idx = jump_idx * disp_max;
		if (app.menu_flick_jump_idx > idx_start) {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
		} else {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
		}
	}
	/// <summary>
	/// A value of -1 in the jump fields marks that no jump is pending.
	/// </summary>
	private void menu_flick_init(gameSystem.GameLib app) {
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = 0;
		app.menu_flick_jump_idx = -1;
		app.menu_flick_jump_csr = -1;
	}
	/// <summary>
	/// Tiles the pattern described by all_ptn[KEY_DIR_SHARP..+3] over a 10 by 6 grid spaced by the
	/// pattern's width and height. It adds a seventh row drawn with frame frm - KEY_DIR_18, then a
	/// full-screen gradient and a window over the 960x640 area.
	/// </summary>
	private void draw_menu_back(gameSystem.GameLib app) {
		int i, j, w, h, ptn, tbl, patno, sz, sz2, frm;
		w = get_ptn_width(app, KEY_DIR_SC_UP);
		h = get_ptn_height(app, KEY_DIR_SC_UP);
	
		ptn = KEY_DIR_SHARP;
		tbl = app.all_idx[KEY_DIR_SC_UP];
	// 背景グレタイル
		patno = app.all_ptn[ptn + 0];
		sz = app.all_ptn[ptn + 1];
		sz2 = app.all_ptn[ptn + 2];
		frm = app.all_ptn[ptn + 3];
		for (i = 0;i < 10;i++) {
			for (j = 0;j < 6;j++) {
				SprReq(tbl, i * w, j * h, patno, sz, sz2, frm, 0, 0, 100, 100, 0, -1, 0);
			}
		}
		for(i = 0;i < 10;i++) {
				SprReq(tbl, i * w, 6 * h, patno, sz, sz2, frm - KEY_DIR_18, 0, 0, 100, 100, 0, -1, 0);
		}

		
		fillRectGradationRGB(0, 0, 960, 640, 0, 0, 0, 70, 0);
		window_draw(app, 0, 0, 960, 640, SYS_KEY_BUTTON_OFF, 11, 100);
	}
	/// <summary>
	/// The background is drawn only while the menu is animating or the title menu has not ended.
	/// </summary>
	private void title_menu_back(gameSystem.GameLib app) {
		if (app.menu_act_time != 0 || app.title_menu_end_flg == 0) {
			draw_menu_back(app);
		} else {}
	}
	private void title_menu_back_end(gameSystem.GameLib app) {
		int pt = KEY_DIR_31;
	}
	/// <summary>
	/// Copies the sel* cursor state into bk_* so that menu_save_ret and the title-return path can
	/// restore it, and starts the cursor on the slot stored in sys_save[4].
	/// </summary>
	private void menu_save_init(gameSystem.GameLib app) {
		app.sftKeyChg = 3;
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.selSys = 0;
		app.menu_csr = app.sys_save[4];
		app.menu_idx_start = app.menu_csr;
		save_item_make(app);
		// Inside the game the ctrl, draw and ret delegates are pushed with add_menu. When entered
		// from the title, gamPha is set to KEY_DIR_11 instead.
		if (app.title_jump == 0) {
			add_menu(new gameSystem.Delegate(menu_save_ctrl), new gameSystem.Delegate(menu_save_draw), new gameSystem.Delegate(menu_save_ret));
			app.sub_cock_draw_cancel_flg = 1;
			// The script's shop (a draw's save) has no menu open: open it, so that menu_ctrl runs the save.
			if (app.mnuFlg == 0) {
				app.mnuFlg = KEY_DIR_SHARP;
			}
		} else {
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_11;
		}
		// Clear-save and taiken modes override the sftKeyChg value of 3 set above with 9.
		if (app.clr_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		if (app.taiken_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		app.genCnt = 0;
		app.genFlg = 0;
		app.selGrp = 1;
		app.selEqu = 3;
		// selEqu is the slot and page count, so the second assignment gives five slots, and a
		// stored cursor of 5 or more falls back to 0.
		app.selEqu = 5;
		if (app.menu_csr >= app.selEqu) {
			app.menu_csr = 0;
		}
		if (japan) {
			app.menu_title = "セーブ";
		} else {
			app.menu_title = "Save";
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		app.sys_menu_pha = KEY_DIR_11;
	}
	/// <summary>
	/// Runs once per frame. Input is ignored while menu_act_time or title_menu_end_flg is nonzero.
	/// Phase KEY_DIR_11 browses slots and may show the return-to-title prompt counted by genCnt,
	/// KEY_DIR_12 asks for confirmation, KEY_DIR_14 shows a failed save, and any other phase is the
	/// success notice. t3 marks a phase change this frame so the title-return check at the end does
	/// not also fire.
	/// </summary>
	private void menu_save_ctrl(gameSystem.GameLib app) {
		int chg = 0, st = 0;
		long t1, t2;
		int t3 = 0;
		// Sets the same cptDrw bit that menu_save_ret sets for the shop and gacha paths.
		if (app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 || app.kakin_gatya_flg > 0) {
			app.cptDrw |= 67108864;
		}
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0) {
			if (app.sys_menu_pha == KEY_DIR_11) {
				// Swipes take priority. Only when menu_flick_chk reports nothing does a page-dot
				// tap count, returning page + 1, and tapping the current page just resets touch
				// state.
				chg = menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
				if (chg == 0) {
					chg = page_window_touch_ctrl(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_csr);
					if (chg > 0) {
						if (chg - 1 != app.menu_idx_start) {
							snd_req_sub(app, KEY_DIR_8, 1);
							menu_flick_set(app, chg - 1, app.menu_idx_start, 1, 0);
						} else {
							page_window_touch_init(app);
						}
					}
				} else if (chg == 2) {
					menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
				} else if (chg == 3) {
					menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
				} else {}
				// A slot is picked only when no prompt is open. menu_sel stays -1 otherwise.
				if (app.genCnt == 0 && (app.selGrp != 0 || app.title_jump != 0)) {
					app.menu_sel = menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, -1, -1, 95, 0, -1, app.cur_col, -1, USER_KEY_BUTTON_MAX, 3);
				} else {
					app.menu_sel = -1;
				}
				// When a slide finishes, a pending jump target replaces the cursor that
				// menu_flick_ctrl moved, and the new cursor becomes the page start.
				chg = menu_flick_ctrl(app, ref app.menu_csr, 1);
				if (chg != 0) {
					if (app.menu_flick_jump_idx >= 0) {
						app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
						app.menu_flick_jump_idx = -1;
					} else {
						app.menu_idx_start = app.menu_csr;
					}
				}
				chg = 0;
				if (app.selGrp != 0 || app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0 || app.genCnt != 0) {
					// Choosing a slot opens confirmation with selAsk 0 highlighted.
					if (app.menu_sel != -1 && (app.joyTrg & 768L) == 0L && app.genCnt == 0) {
						app.selAsk = 0;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						app.sys_menu_pha = KEY_DIR_12;
						app.sftKeyChg = 3;
						app.sftKeyChg2 = 0;
						app.joy_wait = 3;
					} else if (app.genCnt != 0) {
						if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 786432L) != 0L) {
							st = get_sc_key_idx(app.joyTrg & 786432L) - 4;
							if (app.genFlg != st) {
								app.genFlg = (sbyte) st;
								if (touch_mode == 0) {
									snd_req_sub(app, KEY_DIR_7, 1);
								} else {
									chg = 1;
								}
							} else {
								chg = 1;
							}
						}
						if ((app.joyTrg & 1280L) != 0L || chg != 0) {
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || chg != 0) {
								snd_req_sub(app, KEY_DIR_8, 1);
								// Confirming with genCnt 1 and genFlg 0 sets gamPha to 5. Every
								// other confirm or cancel lowers genCnt, never below 0.
								if (app.genCnt == 1 && app.genFlg == 0) {
									app.gamPha = 5;
								} else {
									if (app.clr_save_flg == 0) {
										app.sftKeyChg = 3;
									} else {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									if (app.taiken_save_flg != 0) {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									app.genCnt--;
									if (app.genCnt < 0) {
										app.genCnt = 0;
									}
								}
							} else {
								snd_req_sub(app, KEY_DIR_8, 1);
								if (app.clr_save_flg == 0) {
									app.sftKeyChg = 3;
								} else {
									app.sftKeyChg = 9;
									app.sftKeyChg2 = 0;
								}
								if (app.taiken_save_flg != 0) {
									app.sftKeyChg = 9;
									app.sftKeyChg2 = 0;
								}
								app.genCnt--;
								if (app.genCnt < 0) {
									app.genCnt = 0;
								}
							}
						} else if ((app.joyCnt & 192L) != 0L && app.genCnt <= 2) {
							// Toggles genFlg between 0 and 1.
							app.genFlg = (sbyte) (app.genFlg + 1 & 1);
							snd_req_sub(app, KEY_DIR_7, 1);
						}
						// Leaves early unless genCnt is 1, which also skips the title-return check
						// at the end.
						if (app.genCnt != 1) {
							return;
						}
					}
				}
			} else if (app.sys_menu_pha == KEY_DIR_12) {
				// t2 is the game time passed to both game_save calls.
				t2 = t1 = now_get_game_time(app);
				if ((app.joyTrg & 786432L) != 0L) {
					st = get_sc_key_idx(app.joyTrg & 786432L) - 4;
					if (app.selAsk != st) {
						app.selAsk = st;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						if (touch_mode == 0) {
							snd_req_sub(app, KEY_DIR_7, 1);
						} else {
							chg = 1;
						}
					} else {
						chg = 1;
					}
				} else {
					app.selAsk = sel_ctrl(app);
				}
				// Cancel goes back to browsing without saving.
				if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
					snd_req_sub(app, KEY_DIR_8, 1);
					app.sys_menu_pha = KEY_DIR_11;
					t3 = 1;
					if (app.clr_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					 app.sftKeyChg2 = 0;
				} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || chg != 0) {
					app.sys_menu_pha = KEY_DIR_11;
					t3 = 1;
					app.joy_wait = 3;
					snd_req_sub(app, KEY_DIR_8, 1);
					if (app.clr_save_flg != 0 || app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					if (app.selAsk == 0) {
						// From the shop or review paths outside the shop, scr_hensu 7, 276 and 277
						// are set to fixed values during the save and then restored from
						// keep_msg_game.
						if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
							if (app.kakin_shop_flg == 0) {
								app.scr_hensu[7] = 1;
								app.scr_hensu[276] = 0;
								app.scr_hensu[277] = 0;
							}
						}
						app.startGameTime = currentTimeMillis();
						// Choices 0 to 2 save to the same slot index and choices 3 and up shift by
						// one, so choice 3 writes slot 4. Slot 3 is then always written as well,
						// and save_item_make rebuilds the list. A result above 0 leads to phase
						// KEY_DIR_13 and any other to KEY_DIR_14.
						if (app.menu_sel < 3) {
							chg = game_save(app, t2, app.menu_sel);
						} else {
							chg = game_save(app, t2, app.menu_sel + 1);
						}
						game_save(app, t2, 3);
						save_item_make(app);
						if (chg > 0) {
							app.sys_menu_pha = KEY_DIR_13;
							analytics_item_send(app);
						} else {
							app.sys_menu_pha = KEY_DIR_14;
						}
						menu_ret_cancel_flg = 1;
						if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
							if (app.kakin_shop_flg == 0) {
								app.scr_hensu[276] = app.keep_msg_game[0];
								app.scr_hensu[277] = app.keep_msg_game[1];
								app.scr_hensu[7] = app.keep_msg_game[2];
							} else {
								app.kakin_shop_flg = 3;
							}
						}
					} else {
					}
				} else {}
			} else if (app.sys_menu_pha == KEY_DIR_14) {
				// Any key in mask 17664 dismisses the error notice and returns to browsing. Both
				// sound branches play the same sound.
				if ((app.joyTrg & 17664L) != 0L) {
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
						snd_req_sub(app, KEY_DIR_8, 1);
					} else {
						snd_req_sub(app, KEY_DIR_8, 1);
					}
					if (app.clr_save_flg == 0) {
						app.sftKeyChg = 3;
					} else {
						app.sftKeyChg = 9;
					}
					if (app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.genCnt = 0;
					app.sftKeyChg2 = 0;
					app.sys_menu_pha = KEY_DIR_11;
					app.joy_wait = 3;
					menu_ret_cancel_flg = 0;
					t3 = 1;
					if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
						if (app.kakin_shop_flg != 0) {
							app.kakin_shop_flg = 2;
						}
					}
				}
			} else if ((app.joyTrg & 17664L) != 0L) {
				if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
					snd_req_sub(app, KEY_DIR_8, 1);
				} else {
					snd_req_sub(app, KEY_DIR_8, 1);
				}
				if (app.clr_save_flg == 0) {
					app.sftKeyChg = 3;
				} else {
					app.sftKeyChg = 9;
				}
				if (app.taiken_save_flg != 0) {
					app.sftKeyChg = 9;
				}
				app.genCnt = 0;
				app.sftKeyChg2 = 0;
				app.sys_menu_pha = KEY_DIR_11;
				app.joy_wait = 3;
				menu_ret_cancel_flg = 0;
				t3 = 1;
				if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
					if (app.review_flg == 0) {
						interstitial_request_cancel_flg = 1;
					}
					menu_save_ret(app);
					// Outside review, kakin_req_flg becomes kakin_jump_flg + 5, except when
					// kakin_jump_flg is 3.
					if (app.review_flg == 0 && app.kakin_jump_flg != 3) {
						kakin_req_flg = app.kakin_jump_flg + 5;
						back_draw_cnt = 3;
					}
					app.selSys = 0;
					app.selGrp = 0;
					app.kakin_jump_flg = 0;
					if (app.kakin_shop_flg == 0) {
						app.mnuFlg = 0;
						app.cptDrw &= ~(1 << 5);
						app.scr_hensu[7] = 0;
					} else {
						app.kakin_shop_flg = 1;
					}
					app.sftKeyChg = 3;
					app.sftKeyChg2 = 0;
					if (app.review_flg != 0) {
						review_jump_set(app);
					} else if (japan) {
						app.menu_title = "ＳＨＯＰ";
					} else {
						app.menu_title = "Online Shop";
					}
					kakin_sel_ctrl_init(app, app.selGrp);
				} else if (app.kakin_gatya_flg > 0) {
					// selItm 7 makes menu_save_ret keep kakin_gatya_flg.
					app.selItm = 7;
					interstitial_request_cancel_flg = 1;
					menu_save_ret(app);
					if (app.kakin_shop_flg == 0) {
						app.mnuFlg = 0;
						app.cptDrw &= ~(1 << 5);
					}
					app.selOpt = 0;
					app.sftKeyChg = 3;
					app.sftKeyChg2 = 0;
					if (japan) {
						app.menu_title = "ＳＨＯＰ";
					} else {
						app.menu_title = "Online Shop";
					}
				}
			}
		}
		// Cancel from a title-opened save menu normally restores the backed-up cursor, gamPha and
		// music and clears title_jump. Clear and taiken modes open the return-to-title prompt
		// instead, with genCnt 1 and genFlg 1.
		if (app.title_jump != 0 && app.menu_act_time == 0 && t3 == 0 && app.sys_menu_pha == KEY_DIR_11 && app.genCnt == 0 && (app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
			snd_req_sub(app, KEY_DIR_8, 1);
			if (app.clr_save_flg == 0 && app.taiken_save_flg == 0) {
				app.selNum = app.bk_selNum;
				app.selVec = app.bk_selVec;
				app.selMax = app.bk_selMax;
				app.selXlen = app.bk_selXlen;
				app.selLoopMode = app.bk_selLoopMode;
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.title_jump != 0) {
					app.sftKeyChg2 = KEY_DIR_6;
					app.sync_time = KEY_DIR_ALL;
					app.mnuFlg &= ~0x30;
					app.map_rewrite_flg = 1;
					app.scr_hensu[7] = 0;
				}
				sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
				app.title_jump = 0;
			} else {
				app.genCnt = 1;
				app.genFlg = 1;
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
			}
		}
	}
	/// <summary>
	/// Draws the slot pages, the page indicator, the edge arrows and the overlay for the current
	/// phase.
	/// </summary>
	private void menu_save_draw(gameSystem.GameLib app) {
		string[] str = new string[2];
		int i2, start, frm_int, sflg = 0, sofs = 0, here;
		int flame = 1, sx, sy;
		
		snd_on_off_chk(app);
		
		here = app.menu_csr;
		
		window_draw(app, 6, 66, 960 - 6 * 2, 456, 4, 1, 100);
		// While a jump is pending, the indicator shows the target page with no slide offset.
		if (app.menu_flick_jump_idx >= 0) {
			page_window_draw(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_flick_jump_idx, 0, 960);
		} else {
			page_window_draw(app, 480, 83, KEY_DIR_14, KEY_DIR_22, app.selEqu, app.menu_csr, app.menu_pos_add_x, 960);
		}
		drag_area_set(0, -screen_ofx, -screen_ofy,
						screen_width, screen_height,
						0, 0, 0, 0,
						0, 0, 0, 0);
		// During a slide two panels are drawn 960 apart. A positive offset shows the previous slot
		// on the left, and otherwise the next slot on the right, so an offset of -300 puts the
		// current panel at 180 and the next at 1140. Clipping stays off between the two flushes.
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer],
				sofs + screen_ofx, sflg - screen_ofy,
				960, 640,
				480, 320);
			clip_enable_flg = false;
			sofs -= 0 + screen_ofx;
			sflg -= 0 + screen_ofy;
			flame = 2;
		}
		for (i2 = 0;i2 < flame;i2++) {
			start = sofs + 480 + app.menu_pos_add_x;
			if (i2 != 0 && app.menu_pos_add_x > 0) {
				sx = -1;
			} else {
				sx = 1;
			}
			if (app.menu_flick_jump_idx >= 0 && i2 > 0) {
				here = app.menu_flick_jump_idx;
			} else {
				here += i2 * sx;
			}
			start += 960 * (i2 * sx);
			sy = sflg + 106 - KEY_DIR_26;
			save_item_draw(app, here, start, sy, here);
		}
		// Restores the default layer setup and clipping after the sliding panels.
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
		
		
		
		
		
		
		// The arrows bob through sysTim / 4 % 4 and register touch areas at both screen edges.
		draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_UP, 10, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
		
		draw_ptn_sub2(app, 329, 960 - 60 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_DN, 960 - 65, 283, KEY_DIR_ANA_ALL, 60, 1, 2);
		if (app.sys_menu_pha == KEY_DIR_11) {
			// The highlighted option index is genFlg + 1 & 1.
			if (app.genCnt != 0 && app.genCnt == 1) {
				if (japan) {
					str[0] = "タイトルに戻りますか？";
				} else {
					str[0] = "Return to title?";
				}
				str[1] = string.Empty;
				fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
				if (japan) {
					sel_window_draw(app, 8, 205, str, ask_str, 2, app.genFlg + 1 & 1, KEY_DIR_5, 1);
				} else {
					sel_window_draw(app, 8, 205, str, e_ask_str, 2, app.genFlg + 1 & 1, KEY_DIR_5, 1);
				}
			}
		} else if (app.sys_menu_pha == KEY_DIR_12) {
			if (japan) {
				// A nonzero first byte in sav_tmp_dat for the slot selects the overwrite wording.
				// Slots are shown to the player numbered from 1.
				if (app.sav_tmp_dat[app.menu_sel][0] != 0) {
					str[0] = string.Format("データ．{0}を上書きしてセーブしますか？", get_str_large_num(app, app.menu_sel + 1, 1));
				} else {
					str[0] = string.Format("データ．{0}にセーブしますか？", get_str_large_num(app, app.menu_sel + 1, 1));
				}
			} else if (app.sav_tmp_dat[app.menu_sel][0] != 0) {
				str[0] = string.Format("Overwrite File {0}?", get_str_large_num(app, app.menu_sel + 1, 1));
			} else {
				str[0] = string.Format("Save to File {0}?", get_str_large_num(app, app.menu_sel + 1, 1));
			}
			str[1] = string.Empty;
			fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
			if (japan) {
				sel_window_draw(app, 8, 205, str, menu_sel_ans_str_tbl[6], 2, app.selAsk + 1 & 1, KEY_DIR_5, 1);
			} else {
				sel_window_draw(app, 8, 205, str, e_menu_sel_ans_str_tbl[6], 2, app.selAsk + 1 & 1, KEY_DIR_5, 1);
			}
			if (app.kakin_gatya_flg != 0) {
				__setColor(app, 0xFF7676);
				if (japan) {
					drawString_sub(app, "(　　　　　　　　　　　　　　　　　　　　)", 480, 257, 9);
					drawString_sub(app, "挑戦１回ごとにこのデータにセーブされます", 480, 257, 9);
				} else {
					drawString_sub(app, "Each time the game is challenged, the game will be saved.", 480, 257, 9);
				}
			}
		} else if (app.sys_menu_pha == KEY_DIR_14) {
			// Failed-save notice. A touch anywhere on the screen is registered for dismissal.
			fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
			window_draw(app, 8, 205, 960 - 8*2, 230, 8, 5, 100);
			__setColor(app, 0xFFFFFF);
			setShadowColor(app, 0);
			if (japan) {
				str[0] = string.Format("データ．{0}にセーブできませんでした｡", get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 294, 9);
				drawString_sub(app, "空き容量や設定等をご確認ください。", 480, 320, 9);
			} else {
				str[0] = string.Format("Cannot save to File {0}.", get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 294, 9);
				drawString_sub(app, "Please check available space or device settings.", 480, 320, 9);
			}
			draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
			sys_key_req(14, -screen_ofx, -screen_ofy,
								screen_width, screen_height, 1, 2);
		} else {
			// Success notice. The gacha path moves the first line up to make room for two warning
			// lines.
			fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
			window_draw(app, 8, 205, 960 - 8*2, 230, 8, 5, 100);
			__setColor(app, 0xFFFFFF);
			setShadowColor(app, 0);
			if (japan) {
				if (app.kakin_gatya_flg == 0) {
					str[0] = string.Format("データ．{0}にセーブしました｡", get_str_large_num(app, app.menu_sel + 1, 1));
					drawString_sub(app, str[0], 480, 307, 9);
				} else {
					str[0] = string.Format("データ．{0}にセーブしました｡", get_str_large_num(app, app.menu_sel + 1, 1));
					
					drawString_sub(app, str[0], 480, 277, 9);
					if (japan) {
						drawString_sub(app, "(　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　", 480, 307, 9);
						drawString_sub(app, "　　　　　　　　　　　　　　　　　　　　　　　　)", 480, 337, 9);
					}
					__setColor(app, 0xFF7676);
					drawString_sub(app, " はこもふに１回挑戦するたびにセーブが行われます。データ破損を防ぐため、", 480, 307, 9);
					drawString_sub(app, "はこもふ中は電源を切ったりしないようお願いします ", 480, 337, 9);
				}
			} else if (app.kakin_gatya_flg == 0) {
				str[0] = string.Format("Saved to File {0}.", get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 307, 9);
			} else {
				str[0] = string.Format("Saved to File {0}.", get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 277, 9);
				__setColor(app, 0xFF7676);
				drawString_sub(app, "Each time the game is challenged, the game will be saved.", 480, 307, 9);
				drawString_sub(app, "To prevent data corruption, do not turn off the device while playing.", 480, 337, 9);
			}
			draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
			sys_key_req(14, -screen_ofx, -screen_ofy,
								screen_width, screen_height, 1, 2);
		}
	}
	/// <summary>
	/// Back handler. From browsing it restores the bk_* cursor and closes the menu with kill_menu.
	/// Shop flag 2 returns to the shop with the selections kept in selOpt, selUse and selSubMnu,
	/// review mode retitles the screen, the gacha path restores those selections, and any other
	/// case sets selMnu to 8, or 11 for shop flag 3. From confirmation it only steps back to
	/// browsing.
	/// </summary>
	private void menu_save_ret(gameSystem.GameLib app) {
		kakin_point_henkou = false;
		if (app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 || app.kakin_gatya_flg > 0) {
			app.cptDrw |= 67108864;
		}
		if (app.sys_menu_pha == KEY_DIR_11) {
			app.selNum = app.bk_selNum;
			app.selVec = app.bk_selVec;
			app.selMax = app.bk_selMax;
			app.selXlen = app.bk_selXlen;
			app.selLoopMode = app.bk_selLoopMode;
			sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
			app.sub_cock_draw_cancel_flg = 0;
			if (app.kakin_shop_flg == 2) {
				app.kakin_shop_flg = 1;
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.selUse == 0) {
					if (japan) {
						app.menu_title = "購入";
					} else {
						app.menu_title = "Buy";
					}
				} else if (japan) {
					app.menu_title = "ＳＨＯＰ";
				} else {
					app.menu_title = "Online Shop";
				}
				app.review_flg = 0;
				app.kakin_jump_flg = 0;
				app.map_rewrite_flg = 1;
				app.selSys = app.selOpt;
				app.selGrp = app.selUse;
				app.selAsk = app.selSubMnu;
				kakin_sel_ctrl_init(app, app.selGrp);
				interstitial_request_cancel_flg = 1;
			} else if (app.review_flg != 0) {
				if (japan) {
					app.menu_title = "レビュー";
				} else {
					app.menu_title = "Review";
				}
			} else if (app.kakin_gatya_flg > 0) {
				app.selSys = app.selOpt;
				app.selGrp = app.selUse;
				app.selAsk = app.selSubMnu;
				// kakin_gatya_flg survives only when menu_save_ctrl set selItm to 7.
				if (app.selItm != 7) {
					app.kakin_gatya_flg = 0;
				}
				kakin_sel_ctrl_init(app, app.selGrp);
				interstitial_request_cancel_flg = 1;
			} else {
				app.selMnu = 8;
				if (app.kakin_shop_flg == 3) {
					app.selMnu = 11;
				}
			}
			// Requests an interstitial before closing the menu.
			interstitial_request_flg = 1;
			interstitial_req(app, -1);
			kill_menu();
		} else if (app.sys_menu_pha == KEY_DIR_12) {
			app.sys_menu_pha = KEY_DIR_11;
			if (app.clr_save_flg != 0) {
				app.sftKeyChg = 9;
			}
			app.sftKeyChg2 = 0;
		}
	}
	/// <summary>
	/// Mirrors menu_save_init for loading, with selSys 1 and loadAsk 0. From the title it sets
	/// gamPha to KEY_DIR_7 and calls menu_bup_img_set, and it starts in phase KEY_DIR_7.
	/// </summary>
	private void menu_load_init(gameSystem.GameLib app) {
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.menu_csr = app.sys_save[4];
		app.selSys = 1;
		app.menu_idx_start = app.menu_csr;
		save_item_make(app);
		app.sftKeyChg = 3;
		app.genFlg = 0;
		app.selGrp = 1;
		app.loadAsk = 0;
		if (app.title_jump == 0) {
			add_menu(new gameSystem.Delegate(menu_load_ctrl), new gameSystem.Delegate(menu_load_draw), new gameSystem.Delegate(menu_load_ret));
			app.sub_cock_draw_cancel_flg = 1;
		} else {
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_7;
			menu_bup_img_set(app);
		}
		app.selEqu = 3;

		// Five slots, the same as the save screen.
		app.selEqu = 5;

		if (app.menu_csr >= app.selEqu) {
			app.menu_csr = 0;
		}
		if (japan) {
			app.menu_title = "ロード";
		} else {
			app.menu_title = "Load";
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		app.sys_menu_pha = KEY_DIR_7;
	}
}
