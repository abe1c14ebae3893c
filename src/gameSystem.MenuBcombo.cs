/*
 * Runs one frame of input for the combo menus. These cover choosing a mode and character, the list
 * of a character's saved combos, editing one combo's skills, picking skills from tabbed pages,
 * yes/no prompts, naming, and choosing a saved combo in battle. A single method dispatches on
 * app.bcombo_menu_pha and changes phase by rewriting that field, so later frames continue in the
 * new phase. Combos live in app.scr_hensu per character id: six slots of five skill entries from
 * index 3530, and six 18-cell names from index 3098. Skill edits go to app.bcombo_skl_keep_tbl and
 * are copied back to scr_hensu when a combo is finished in phase 1 or 5.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class gameSystem
{
	/// <summary>
	/// c is the character id behind the displayed index app.show_chr, read once at entry; phases 0,
	/// 1, 4, 5 and 6 use it to address that character's rows in scr_hensu. trg_flg marks a touch on
	/// an already-selected entry so that the same frame treats it like the 1024 trigger bit. The
	/// no_list flags tell later steps that a touch already handled the frame or that a list must be
	/// rebuilt.
	/// </summary>
	void menu_bcombo_ctrl(GameLib app) {
		int a;
		int b;
		int c;
		int ret;
		int trg_flg = 0;
		int no_list_flg = 0;
		int no_list_flg2 = 0;
		int chrIdxOld;
		
		// Character id for the displayed party index; in phase 3 this variable is reused as a loop
		// counter.
		c = app.scr_hensu[269 + app.show_chr];
		chrIdxOld = app.scr_hensu[269 + app.show_chr];
		
		// Phase 7: choose the mode (selUse) and the character before entering the combo list;
		// nothing is handled while dialogFlg is nonzero.
		if (app.bcombo_menu_pha == 7) {
			if (app.dialogFlg == 0) {
				//操作キャラ選択可能
				if ((app.joyCnt & 1225) == 0) {
					// Touch triggers are read only when none of the 1225 held bits are down; the
					// index from get_sc_key_idx sets the mode directly.
					if ((app.joyTrg & 114688) != 0) {
						//パーティ選択
						a = get_sc_key_idx(app.joyTrg & 114688);
						if (a != app.selUse) {
							snd_req_sub(app, KEY_DIR_7, 1);
							app.selUse = (short)a;
						}
					} else if ((app.joyTrg & 4063232) != 0) {
						//キャラ選択
						app.show_chr = (sbyte)(get_sc_key_idx(app.joyTrg & 4063232) -3);
						// Touching a character sets show_chr to the key index minus 3, then
						// refreshes all six slot names and the saved count. It also sets trg_flg,
						// so the selection below confirms in this same frame.
						for (b=0;b<6;b++) {
							bcom_name_set(app, app.scr_hensu[269 + app.show_chr], b);
						}
						app.bcombo_save_max = (sbyte)bcom_set_max_get(app, app.scr_hensu[269 + app.show_chr]);
						app.selPos = 1;
						trg_flg = 1;
					}
				}
				
				//選択、リセット
				if (app.selPos == 0) {
					//ビートコンボ
					if ((app.joyCnt & 9) != 0) {
						snd_req_sub(app, KEY_DIR_7, 1);
						app.selPos = 1;
					} else if ((app.joyCnt & 128) != 0) {
						snd_req_sub(app, KEY_DIR_7, 1);
						app.selUse--;
						// selUse wraps within 0 to 2, and when japan is false mode 1 is skipped.
						// Example: stepping down from 2 gives 1, which is pushed on to 0.
						if (app.selUse < 0) {
							app.selUse = 2;
						}
						if ((!japan) && (app.selUse == 1)) {
							app.selUse = 0;
						}
					} else if ((app.joyCnt & 64) != 0) {
						snd_req_sub(app, KEY_DIR_7, 1);
						app.selUse++;
						// Stepping up from 0 gives 1, which becomes 2 outside Japanese mode.
						if (app.selUse > 2) {
							app.selUse = 0;
						}
						if ((!japan) && (app.selUse == 1)) {
							app.selUse = 2;
						}
					}
				} else {
					if ((app.joyTrg & 1024) != 0 || trg_flg != 0) {
						//選択
						snd_req_sub(app, KEY_DIR_8, 1);
						// Modes other than 0 need at least one saved combo. Mode 0 may enter with
						// none, since the list then offers a cell past the saved combos.
						if ((app.bcombo_save_max > 0) || (app.selUse == 0)) {
							app.itemIdx = 0;
							app.itemIdxSta = 0;
							app.selOptSta = 0;
							app.bcombo_menu_pha = 0;
						} else {
							app.dialogFlg = 0;
							if (japan) {
								dialog(app, "ビートコンボが設定されていません。");
							} else {
								dialog(app, "No combo has been set.");
							}
						}
					} else {
						// chrIdxOld is reused to hold the displayed index, so an unchanged cursor
						// plus the 9 bits returns focus to the mode row (selPos 0).
						chrIdxOld = app.show_chr;
						app.show_chr = (sbyte)(sel_ctrl(app));
						if (chrIdxOld == app.show_chr) {
							if ((app.joyCnt & 9) != 0) {
								//キャンセル
								snd_req_sub(app, KEY_DIR_7, 1);
								app.selPos = 0;
							}
						} else {
							for (b=0;b<6;b++) {
								bcom_name_set(app, app.scr_hensu[269 + app.show_chr], b);
							}
							app.bcombo_save_max = (sbyte)bcom_set_max_get(app, app.scr_hensu[269 + app.show_chr]);
						}
					}
				}
			}
		} else if (app.bcombo_menu_pha == 8) {
			//戦闘中ビートコンボ使用
			a = app.selEqu;
			// Phase 8, in battle. a holds the slot selected before this frame and is used to
			// decide whether a cursor move plays a sound.
			no_list_flg = 0;
			
			if ((app.joyCnt & 1225) == 0) {
				//アクティブキャラ選択
				if ((app.joyTrg & 1032192) != 0) {
					// Touching the selected slot again sets trg_flg to act as confirm. In mode 6
					// any touched index is taken; otherwise only slots below bcombo_save_max are.
					b = get_sc_key_idx(app.joyTrg & 1032192);
					a = app.selOptSta;
					app.selOptSta = 0;
					
					if (app.item_show_mode == 6) {
						//分身
						if (app.selEqu == b) {
							//分身変更
							trg_flg = 1;
						} else {
							app.selEqu = (sbyte)b;
							snd_req_sub(app, KEY_DIR_7, 1);
						}
					} else if (b < app.bcombo_save_max) {
						//ビートコンボ
						if (app.selEqu == b) {
							//ビートコンボ変更
							trg_flg = 1;
						} else {
							app.selEqu = (sbyte)b;
							snd_req_sub(app, KEY_DIR_7, 1);
						}
					}
				} else if ((app.joyTrg & 50331648) != 0) {
					//属性選択
					app.selOptSta = 1;
					if (app.use_zoku_max >= 2) {
						// The attribute key index minus 10 gives 0 or 1, so item_show_mode becomes
						// 5 or 6. Focus stays on the tab row (selOptSta 1) only when switching to
						// mode 5 with no saved combos.
						app.item_show_mode = (sbyte)(5 + (get_sc_key_idx(app.joyTrg & 50331648) - 10));
						app.selEqu = 0;
						no_list_flg = 1;
						snd_req_sub(app, KEY_DIR_7, 1);
						if (app.item_show_mode != 5 || app.bcombo_save_max > 0) {
							app.selOptSta = 0;
						}
					}
				}
			}
			
			// A tab touch sets no_list_flg, which skips the list handling for the rest of this
			// frame.
			if (no_list_flg == 0) {
				//ビートコンボ　選択
				if (((app.joyTrg & 1024) != 0 && app.selOptSta == 0) || trg_flg != 0) {
					// Mode 6 acts only when scr_hensu[393] equals scr_hensu[762] and the first
					// character in battle order has HP above zero with none of the 3072 status
					// bits set; otherwise only a sound plays.
					if (app.item_show_mode == 6) {
						//分身
						if (
							(app.scr_hensu[393] == app.scr_hensu[762]) &&
							(app.btl_chr_hp[btl_narabi_idx_get(app,0)] > 0) &&
							((app.btl_chr_stat[btl_narabi_idx_get(app,0)]&3072)==0)
						) {
							//分身
							snd_req_sub(app, KEY_DIR_8, 1);
							// The skill index is 97 plus the acting character's id. The current
							// btl_pha is pushed onto ret_btl_pha before the phase is changed.
							app.skillIdxSta = (short)(97 + app.scr_hensu[269 + app.btl_act_que_tbl[0]]);
							app.ret_btl_pha[app.ret_btl_pha_idx++] = app.btl_pha;
							app.selUse = 0;
							app.btl_com_dat = 2;
							app.btl_chr_flg[app.btl_act_que_tbl[0]]|=4;
							app.btl_chr_skill[app.btl_act_que_tbl[0]]=(short)app.skillIdxSta;
							app.not_flip_cnt = 1;
							app.sftKeyChg2 = 0;
							app.tag_set_flg = false;
							// Skill types 10 and 11 go to battle phase 6 with fast_tag_set(app, 0)
							// and a btl_alpha_pos reset; any other type goes to phase 7 with
							// fast_tag_set(app, 1).
							if (
								(skill_data_tbl[ app.skillIdxSta ][ 2 ] == 10) ||
								(skill_data_tbl[ app.skillIdxSta ][ 2 ] == 11)
							) {
								//味方回復・全回復
								app.btl_pha = 6;
								fast_tag_set(app, 0);
								btl_alpha_pos_reset(app);
							} else {
								//敵スキル実行時
								app.btl_pha = 7;
								fast_tag_set(app, 1);
							}
						} else {
							snd_req_sub(app, KEY_DIR_7, 1);
						}
					} else if (
						skill_use_chk(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]],app.selEqu + 333,app.btl_chr_bp_write[app.btl_act_que_tbl[0]],1)==0
					) {
						//ビートコンボ
						snd_req_sub(app, KEY_DIR_8, 1);
						// skill_use_chk returned 0 for combo id selEqu + 333 with the character's
						// bp value, so the combo is committed.
						app.skillIdxSta = app.selEqu;
						app.ret_btl_pha[app.ret_btl_pha_idx++] = app.btl_pha;
						app.selUse = 0;
						app.btl_com_dat = 10;
						app.btl_chr_flg[app.btl_act_que_tbl[0]]|=2097156;
						app.btl_chr_skill[app.btl_act_que_tbl[0]]=(short)app.skillIdxSta;
						// btl_chr_skill keeps the slot index, and skillIdxSta is then replaced by
						// the combo's first stored skill, whose type picks the battle phase below.
						// Example: character 1, slot 2 reads scr_hensu[3530 + 30 + 10].
						app.skillIdxSta = app.scr_hensu[3530 + app.scr_hensu[269 + app.btl_act_que_tbl[0]]*6*5 + app.selEqu*5];
						app.not_flip_cnt = 1;
						app.sftKeyChg2 = 0;
						app.tag_set_flg = false;
						app.itemIdxKeep = app.itemIdx;
						app.itemIdxStaKeep = app.itemIdxSta;
						if (
							(skill_data_tbl[ app.skillIdxSta ][ 2 ] == 10) ||
							(skill_data_tbl[ app.skillIdxSta ][ 2 ] == 11)
						) {
							//味方回復・全回復
							app.btl_pha = 6;
							fast_tag_set(app, 0);
							btl_alpha_pos_reset(app);
						} else {
							//敵スキル実行時
							app.btl_pha = 7;
							fast_tag_set(app, 1);
						}
					}
				} else if ((app.joyCnt & 192) != 0) {
					// List moves are accepted only when scr_hensu[21] is at least 50. With no
					// saved combos, or in mode 6, focus is forced to the tab row, where the 192
					// bits flip the mode if two attributes are in use.
					if (app.scr_hensu[ 21 ] >= 50) {
						if (app.bcombo_save_max == 0 || app.item_show_mode == 6) {
							app.selOptSta = 1;
						}
						
						if (app.selOptSta == 0) {
							if (app.item_show_mode == 5) {
								// Toggles between the two cells of a row: 2 becomes 3 and 3
								// becomes 2. If the partner is past the last saved slot, the
								// cursor steps back. Example: with save_max 3, cursor 2 gives 3,
								// which is reset to 2.
								app.selEqu = (sbyte)(app.selEqu/2*2 + (app.selEqu+1)%2);
								if (app.selEqu >= app.bcombo_save_max) {
									app.selEqu--;
								}
								if (a != app.selEqu) {
									snd_req_sub(app, KEY_DIR_7, 1);
								}
							}
						} else {
							if (app.use_zoku_max >= 2) {
								// 5 + ((mode - 5 + 1) & 1) maps 5 to 6 and 6 to 5.
								app.item_show_mode = (sbyte)(5 + ((app.item_show_mode - 5 + 1) & 1));
								snd_req_sub(app, KEY_DIR_7, 1);
							}
						}
					}
				} else if ((app.joyCnt & 9) != 0) {
					if (app.scr_hensu[ 21 ] >= 50) {
						if (app.selOptSta == 0) {
							// Mode 6 has no slot grid, so a vertical move just flips focus between
							// the list and the tab row.
							if (app.item_show_mode == 6) {
								app.selOptSta = (short)((app.selOptSta+1)&1);
								snd_req_sub(app, KEY_DIR_7, 1);
							} else {
								if ((app.joyCnt & 1) != 0) {
									// Moving up subtracts 2. Leaving the top adds 6 and moves
									// focus to the tab row, then the loop backs off to a saved
									// slot. Example: with save_max 3, cursor 1 gives -1, then 5,
									// then 3, then 1.
									app.selEqu = (sbyte)(app.selEqu - 2);
									if (app.selEqu < 0) {
										app.selEqu = (sbyte)(app.selEqu + 6);
										app.selOptSta = 1;
									}
									
									while (app.selEqu >= app.bcombo_save_max) {
										app.selEqu = (sbyte)(app.selEqu - 2);
									}
								} else {
									// Moving down adds 2. Passing the last saved slot subtracts 6
									// and moves focus to the tab row, and the loop raises a
									// negative result in steps of 2. Example: with save_max 3,
									// cursor 2 gives 4, then -2, then 0.
									app.selEqu = (sbyte)(app.selEqu + 2);
									if (app.bcombo_save_max < get_now_bcombo_max(app)) {
										if (app.selEqu >= app.bcombo_save_max) {
											app.selEqu = (sbyte)(app.selEqu - 6);
											app.selOptSta = 1;
										}
									} else {
										if (app.selEqu >= app.bcombo_save_max) {
											app.selEqu = (sbyte)(app.selEqu - 6);
											app.selOptSta = 1;
										}
									}
									
									while (app.selEqu < 0) {
										app.selEqu = (sbyte)(app.selEqu + 2);
									}
								}
								// A sound plays when the cursor moved or when focus went to the
								// tab row.
								if ((a != app.selEqu) || (app.selOptSta != 0)) {
									snd_req_sub(app, KEY_DIR_7, 1);
								}
							}
						} else {
							// Focus returns from the tab row only if there is something to select;
							// the 8 bit puts the cursor on slot 0.
							if (app.bcombo_save_max != 0 || app.item_show_mode == 6) {
								app.selOptSta = 0;
								if ((app.joyCnt & 1) != 0) {
									if (app.bcombo_save_max < get_now_bcombo_max(app)) {
										// Entering from below lands on the left cell of the last
										// row that holds a saved combo. For example, with save_max
										// 3 below the maximum, the cursor goes to 2; at the maximum
										// of 6, it goes to 4.
										app.selEqu = (sbyte)((app.bcombo_save_max-1)/2*2);
									} else {
										app.selEqu = (sbyte)((app.bcombo_save_max-1)/2*2);
									}
								} else {
									app.selEqu = 0;
								}
								snd_req_sub(app, KEY_DIR_7, 1);
							}
						}
					}
				}
			}
		} else if (app.bcombo_menu_pha == 0) {
			//ビートコンボメニュー
			//選択
			a = app.selEqu;
			// Phase 0, the combo list. The grid has bcombo_save_max + 1 cells, one past the saved
			// combos, and a holds the previous cursor for the sound check.
			no_list_flg = 0;
			
			if ((app.joyCnt & 1225) == 0) {
				if ((app.joyTrg & 1032192) != 0) {
					b = get_sc_key_idx(app.joyTrg & 1032192);
					if (b < app.bcombo_save_max + 1) {
						//ビートコンボ
						if (app.selEqu == b) {
							//ビートコンボ変更
							trg_flg = 1;
						} else {
							app.selEqu = (sbyte)b;
						}
					}
				} else if ((app.joyTrg & 520093696) != 0) {
					//キャラ選択
					app.show_chr = (sbyte)((get_sc_key_idx(app.joyTrg & 520093696) -10));
					// A character tab touch sets show_chr to the key index minus 10; the chrIdxOld
					// check at the end of this phase reloads the list.
					snd_req_sub(app, KEY_DIR_7, 1);
					no_list_flg = 1;
				}
			}
			
			if (no_list_flg == 0) {
				// Confirm is ignored while bcombo_list_show is nonzero. Mode 0 opens the skill
				// editor (phase 1), mode 1 opens name input (phase 3) and mode 2 opens the delete
				// prompt (phase 6); modes 1 and 2 need selEqu below bcombo_save_max.
				if (app.bcombo_list_show == 0 && (((app.joyTrg & 1024) != 0 && app.selOptSta == 0)|| trg_flg != 0)) {
					app.selOptSta = 0;
					if (app.selUse == 0) {
						snd_req_sub(app, KEY_DIR_8, 1);
						for (a=0;a<5;a++) {
							// The slot's five skill entries are copied into bcombo_skl_keep_tbl,
							// the working copy that phases 1 and 4 edit.
							app.bcombo_skl_keep_tbl[a] = app.scr_hensu[3530 + c*6*5 + app.selEqu*5 + a];
						}
						app.bcombo_menu_pha = (sbyte)(app.selUse + 1);
						if (app.bcombo_menu_pha == 1) {
							app.selCurPos = 0;
							app.selOpt = 0;
							app.bcombo_menu_pha_sub = 0;
							// now_max_cost is the cost budget: 5 below the threshold, otherwise 5
							// + (scr_hensu[738 + c] - 10) / 20, capped at 9. Example, in the else
							// branch: 50 gives 7, and 110 gives 10, which is clamped to 9.
							if (app.scr_hensu[738 + c] + 1 < KEY_DIR_16) {
								app.now_max_cost = 5;
							} else {
								app.now_max_cost = (sbyte)(5 + ((app.scr_hensu[738 + c] - 10)/20));
								if (app.now_max_cost > 9) {
									app.now_max_cost = 9;
								}
							}
							// While bcombo_psave_max is below get_now_bcombo_parts_max, the cursor
							// range gets one extra cell past the set entries.
							app.bcombo_psave_max = (sbyte)bcom_parts_set_max_get(app,c, -1);
							if (app.bcombo_psave_max < get_now_bcombo_parts_max(app)) {
								sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max + 1);
							} else {
								sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max);
							}
						}
					} else if (app.selUse == 1) {
						if (app.selEqu < app.bcombo_save_max) {
							app.bcombo_menu_pha_back = app.bcombo_menu_pha;
							app.bcombo_menu_pha = 3;
							app.selAsk = 1;
							bcombo_name_input_init(app,c,app.selEqu);
							app.not_flip_cnt = 2;
							snd_req_sub(app, KEY_DIR_8, 1);
						}
					} else {
						if (app.selUse == 2 && app.selEqu < app.bcombo_save_max) {
							//ビートコンボ　削除
							snd_req_sub(app, KEY_DIR_8, 1);
							app.selAsk = 0;
							app.bcombo_menu_pha = 6;
						}
					}
				} else if ((app.joyCnt & 192) != 0) {
					if (app.selOptSta == 0) {
						// Same row toggle as in battle, but bounded by save_max + 1 so the extra
						// cell is reachable; with save_max 3, cursor 2 moves to 3.
						app.selEqu = (sbyte)(app.selEqu/2*2 + (app.selEqu+1)%2);
						if (app.selEqu >= app.bcombo_save_max + 1) {
							app.selEqu--;
						}
						if (a != app.selEqu) {
							snd_req_sub(app, KEY_DIR_7, 1);
						}
					} else {
						// With focus on the character row, sel_ctrl moves show_chr instead of the
						// slot cursor.
						a = app.show_chr;
						app.show_chr = (sbyte)(sel_ctrl(app));
					}
				} else if ((app.joyCnt & 9) != 0) {
					if (app.selOptSta == 0) {
						// Vertical moves follow the battle grid, except that the extra cell counts
						// as a slot.
						if ((app.joyCnt & 1) != 0) {
							app.selEqu = (sbyte)(app.selEqu - 2);
							if (app.selEqu < 0) {
								app.selEqu = (sbyte)(app.selEqu + 6);
								app.selOptSta = 1;
							}
							while (app.selEqu >= app.bcombo_save_max + 1) {
								app.selEqu = (sbyte)(app.selEqu - 2);
							}
						} else {
							app.selEqu = (sbyte)(app.selEqu + 2);
							// Downward wrap keeps the extra cell only while fewer than
							// get_now_bcombo_max combos are saved; at the maximum the bound is
							// save_max itself.
							if (app.bcombo_save_max < get_now_bcombo_max(app)) {
								if (app.selEqu >= app.bcombo_save_max + 1) {
									app.selEqu = (sbyte)(app.selEqu - 6);
									app.selOptSta = 1;
								}
							} else {
								if (app.selEqu >= app.bcombo_save_max) {
									app.selEqu = (sbyte)(app.selEqu - 6);
									app.selOptSta = 1;
								}
							}

							while (app.selEqu < 0) {
								app.selEqu = (sbyte)(app.selEqu + 2);
							}
						}
						if (a != app.selEqu) {
							snd_req_sub(app, KEY_DIR_7, 1);
						}
					} else {
						// Coming back from the character row, the 1 bit lands on the left cell of
						// the row holding the extra cell, or of the last row when full. Example:
						// save_max 4 below the maximum gives 4; save_max 6 at the maximum gives 4.
						app.selOptSta = 0;
						if ((app.joyCnt & 1) != 0) {
							if (app.bcombo_save_max < get_now_bcombo_max(app)) {
								app.selEqu = (sbyte)(app.bcombo_save_max/2*2);
							} else {
								app.selEqu = (sbyte)((app.bcombo_save_max-1)/2*2);
							}
						} else {
							app.selEqu = 0;
						}
					}
				}
			}
			
			// If the selected character id changed this frame, the list page resets and the six
			// names and saved count are reloaded for the new character.
			if (chrIdxOld != app.scr_hensu[269 + app.show_chr]) {
				app.itemIdx = 0;
				app.itemIdxSta = 0;
				for (a=0;a<6;a++) {
					bcom_name_set(app, app.scr_hensu[269 + app.show_chr], a);
				}
				app.bcombo_save_max = (sbyte)bcom_set_max_get(app, app.scr_hensu[269 + app.show_chr]);
			}
		} else if (app.bcombo_menu_pha == 1) {
			//ビートコンボ詳細
			//選択
			no_list_flg2 = 0;
			// Phase 1, one combo's skill entries. Sub 0 browses the entries, and sub 1 and sub 2
			// are a two-step prompt for an entry that holds a skill.
			if (app.bcombo_menu_pha_sub == 0) {
				if ((app.joyCnt & 1225) == 0) {
					if ((app.joyTrg & 507904) != 0) {
					//バトルスキル	
						app.selCurPos = (short)get_sc_key_idx(app.joyTrg & 507904);
						trg_flg = 1;
					} else if ((app.joyTrg & 524288) != 0) {
					//ビートコンボ	
						trg_flg = 2;
					}
				}
				
				//選択
				if ((app.joyTrg & 1024) != 0 || trg_flg != 0) {
					snd_req_sub(app, KEY_DIR_8, 1);
					// Finishing (selOpt nonzero or the 524288 touch) needs more than one set
					// skill. The working copy is then written back and name input starts, with
					// phase 1 kept in bcombo_menu_pha_back; with fewer skills a dialog opens with
					// dialogFlg 2.
					if (app.selOpt != 0 || trg_flg == 2) {
						if (app.bcombo_psave_max > 1) {
							app.bcombo_menu_pha_back = app.bcombo_menu_pha;
							app.bcombo_menu_pha = 3;
							app.selAsk = 1;
							for (a=0;a<5;a++) {
								app.scr_hensu[3530 + c*6*5 + app.selEqu*5 + a] = app.bcombo_skl_keep_tbl[a];
							}
							bcombo_name_input_init(app,c,app.selEqu);
							app.not_flip_cnt = 2;
						} else {
							app.dialogFlg = 2;
							if (japan) {
								dialog(app, "必ず２つ以上セットして下さい");
							} else {
								dialog(app, "2 or more skills must be set.");
							}
						}
					} else {
						// An entry holding a skill opens the prompt; the extra empty cell goes
						// straight to the skill picker through no_list_flg2.
						if (app.selCurPos < app.bcombo_psave_max) {
							app.bcombo_menu_pha_sub = 1;
							app.selAsk = 0;
						} else {
							no_list_flg2 = 1;
						}
					}
				} else {
					if (app.selOpt == 0) {
						//スキル・バイト選択
						if ((app.joyCnt & 9) != 0) {
							// The 9 bits move among entries through sel_ctrl; the 64 bit moves
							// focus to selOpt 1 and the 128 bit moves it back.
							app.selCurPos = (short)sel_ctrl(app);
						} else if ((app.joyCnt & 64) != 0) {
							snd_req_sub(app, KEY_DIR_7, 1);
							app.selOpt = 1;
						}
					} else {
						if ((app.joyCnt & 128) != 0) {
							snd_req_sub(app, KEY_DIR_7, 1);
							app.selOpt = 0;
						}
					}
				}
			} else {
				if ((app.joyCnt & 1225) == 0) {
					if ((app.joyTrg & 49152) != 0) {
						app.selAsk = (sbyte)get_sc_key_idx(app.joyTrg & 49152);
						trg_flg = 1;
					}
				}
				
				//選択
				if ((app.joyTrg & 1024) != 0 || trg_flg != 0) {
					snd_req_sub(app, KEY_DIR_8, 1);
					// In sub 1, answer 0 opens the picker to replace the entry and answer 1 asks
					// again in sub 2. In sub 2, answer 0 returns to sub 1 and answer 1 removes the
					// entry.
					if (app.bcombo_menu_pha_sub == 1) {
						if (app.selAsk == 0) {
							no_list_flg2 = 1;
						} else {
							app.bcombo_menu_pha_sub = 2;
							app.selAsk = 0;
						}
					} else {
						if (app.selAsk == 0) {
							app.bcombo_menu_pha_sub = 1;
							app.selAsk = 1;
						} else {
							//スキル削除
							for (a=app.selCurPos;a<app.bcombo_psave_max-1;a++) {
								app.bcombo_skl_keep_tbl[a] = app.bcombo_skl_keep_tbl[a+1];
							}
							app.bcombo_skl_keep_tbl[app.bcombo_psave_max-1] = -1;
							app.bcombo_psave_max--;
							if (app.bcombo_psave_max < get_now_bcombo_parts_max(app)) {
								sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max + 1);
							} else {
								sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max);
							}
							app.bcombo_menu_pha_sub = 0;
						}
					}
				} else {
					if ((app.joyCnt & 192) != 0) {
						snd_req_sub(app, KEY_DIR_7, 1);
						// (selAsk + 1) & 1 flips the answer between 0 and 1.
						app.selAsk = (sbyte)((app.selAsk+1)&1);
					}
				}
			}
			
			// Entering the picker (phase 4) loads the attributes in use and builds the first tab's
			// list; selSys 1 puts focus in the item list when it has entries.
			if (no_list_flg2 != 0) {
				app.itemIdx = app.itemIdxSta = 0;
				app.selGrp = 0;
				app.selSys = 0;
				app.bcombo_menu_pha = 4;

				if (c==2) {
					use_zoku_set(app, c, 1);
					use_skill_list_set(app, 0,c,9);
					app.bcombo_skl_type_max = (sbyte)(app.use_zoku_max+1+4);
				} else {
					use_zoku_set(app, c, 0);
					use_skill_list_set(app, 0,c,9+c);
					app.bcombo_skl_type_max = (sbyte)(app.use_zoku_max+1);
				}
				if (app.have_item_list_max > 0) {
					app.selSys = 1;
				}
				sel_ctrl_init(app, 1, app.selGrp, app.bcombo_skl_type_max);
			}
		} else if (app.bcombo_menu_pha == 4) {
			//スキル・バイト画面
			if ((app.joyCnt & 1225) == 0) {
				// Touches are read only when menu_pos_add_x is 0.
				if (app.menu_pos_add_x == 0) {
					//タブ選択
					if ((app.joyTrg & 137304735744) != 0) {
						// Tab keys start at index 13. Touching a new tab rebuilds the list through
						// no_list_flg 1, and touching the current tab moves focus into a non-empty
						// list. Either way, no_list_flg2 skips the rest of the input.
						b = get_sc_key_idx(app.joyTrg & 137304735744) - 13;
						if (app.selGrp != b) {
							snd_req_sub(app, KEY_DIR_7, 1);
							app.selGrp = (sbyte)b;
							no_list_flg = 1;
						} else {
							if (app.selSys == 0 && app.have_item_list_max > 0) {
								snd_req_sub(app, KEY_DIR_8, 1);
								app.selSys = 1;
							}
						}
						no_list_flg2 = 1;
					} else if ((app.joyTrg & 133693440) != 0) {
					//フリック	
						b = get_sc_key_idx(app.joyTrg & 133693440) - 5 + app.itemIdxSta;
						//項目
						if (app.itemIdx != b) {
							// Item keys start at index 5 and are offset by the page start
							// itemIdxSta; touching the item already under the cursor acts as
							// confirm.
							snd_req_sub(app, KEY_DIR_7, 1);
							app.itemIdx =(sbyte)(b);
						} else {
							trg_flg = 1;
						}
						app.selSys = 1;
					}
				}
			}
			
			if (no_list_flg2 == 0) {
				if (app.selSys == 0 && app.menu_pos_add_x == 0) {
					//ビートコンボ側
					b = sel_ctrl(app);
					// On the tab column, a tab change sets no_list_flg 2, which rebuilds the list
					// but keeps focus there; the 1 and 8 bits jump into the list.
					if (b != app.selGrp) {
						app.selGrp = (sbyte)b;
						no_list_flg = 2;
					} else {
						if (app.have_item_list_max > 0) {
							if ((app.joyTrg & 1) != 0) {
								snd_req_sub(app, KEY_DIR_7, 1);
								app.selSys = 1;
								// The 1 bit lands on the bottom row of a two-column page at
								// itemIdxSta + 6, stepped back by 2 until it is a valid item.
								// Example: page start 8 with 11 items gives 14, then 12, then 10.
								app.itemIdx = (sbyte)(app.itemIdxSta + 8-2);
								while (app.itemIdx >= app.have_item_list_max) {
									app.itemIdx =(sbyte)(app.itemIdx - 2);
								}
							} else if ((app.joyTrg & 8) != 0) {
								snd_req_sub(app, KEY_DIR_7, 1);
								app.selSys = 1;
								app.itemIdx =(sbyte)(app.itemIdxSta);
							}
						}
					}
				} else {
					// a is the start of the last page. Example: 17 items give 16, while 16 items
					// give 8, because an exact multiple of 8 would otherwise start an empty page.
					a = (app.have_item_list_max/8*8);
					if (a == app.have_item_list_max) {
						a -= 8;
					}
					
					// A result of 0 from menu_flick_chk lets page buttons and cursor input run.
					// Results 2 and 3 call menu_flick_set with page 0 or with the last page, a /
					// 8.
					ret = menu_flick_chk(app, app.itemIdxSta, a);
					if (ret == 0) {
						//ページ数
						ret = page_window_touch_ctrl(app, 480, 184, 28, 36, (app.have_item_list_max + 8 - 1)/8, app.itemIdxSta/8);
						// The page control gets (items + 7) / 8 pages (3 for 17 items) and returns
						// the touched page plus 1; touching the current page reinitialises the
						// control.
						if (ret > 0) {
							if (ret-1 != (app.itemIdxSta/8)) {
								snd_req_sub(app, KEY_DIR_8, 1);
								
								menu_flick_set(app, ret-1, app.itemIdxSta, 8,0);
							} else {
								page_window_touch_init(app);
							}
						}
					} else if (ret == 2) {
						menu_flick_set(app, 0, app.itemIdxSta, 8,1);
					} else if (ret == 3) {
						menu_flick_set(app, a/8, app.itemIdxSta, 8,1);
					}
					
					if (ret == 0) {
						if ((app.joyTrg & 1024) != 0 || trg_flg == 1) {
							//決定
							b = app.now_max_cost - combo_cost_get(app, c,-1);
							if (app.bcombo_skl_keep_tbl[app.selCurPos] != -1) {
								b = b + skl_cost_tbl[app.bcombo_skl_keep_tbl[app.selCurPos]];
							}
							
							if (app.have_item_list_max > 0 && b >= skl_cost_tbl[app.have_item_list[app.itemIdx]]) {
								snd_req_sub(app, KEY_DIR_8, 1);
								// The chosen skill goes into the working copy at selCurPos. The
								// editor then returns to phase 1 sub 0 with the entry count and
								// cursor range recomputed.
								app.bcombo_skl_keep_tbl[app.selCurPos] = app.have_item_list[app.itemIdx];
								app.bcombo_menu_pha = 1;
								app.bcombo_menu_pha_sub = 0;
								app.sftKeyChg2 = KEY_DIR_10;
								app.bcombo_psave_max = (sbyte)bcom_parts_set_max_get(app,c, -1);
								if (app.bcombo_psave_max < get_now_bcombo_parts_max(app)) {
									sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max + 1);
								} else {
									sel_ctrl_init(app, 0,app.selCurPos,app.bcombo_psave_max);
								}
							}
						} else {
							a = app.itemIdx;
							item_csr_ctrl3(app,
									4,
									app.have_item_list_max,
									2,
									ref app.itemIdx,
									ref app.itemIdxSta
							);
							// If item_csr_ctrl3 left the cursor where it was, the 1 or 8 bits
							// return focus to the tab column.
							if (a == app.itemIdx) {
								if ((app.joyCnt & 1) != 0) {
									snd_req_sub(app, KEY_DIR_7, 1);
									app.selSys = 0;
								} else if ((app.joyCnt & 8) != 0) {
									snd_req_sub(app, KEY_DIR_7, 1);
									app.selSys = 0;
								}
							}
						}
					}

					// menu_flick_ctrl may scroll itemIdxSta. A pending jump sets the page start
					// and optionally the cursor; otherwise the cursor moves by the same amount as
					// the page. Either way it is then clamped to the last item.
					b = app.itemIdxSta;
					ret = menu_flick_ctrl(app, ref app.itemIdxSta, 8);
					if (ret != 0) {
						if (app.menu_flick_jump_idx >= 0) {
							app.itemIdx=app.itemIdxSta=app.menu_flick_jump_idx;
							if (app.menu_flick_jump_csr >= 0) {
								app.itemIdx=app.menu_flick_jump_csr;
							}
							app.menu_flick_jump_idx = -1;
							app.menu_flick_jump_csr = -1;
						} else {
							app.itemIdx+= app.itemIdxSta - b;
						}
						if (app.itemIdx >= app.have_item_list_max) {
							app.itemIdx =(sbyte)(app.have_item_list_max - 1);
						}
					}
				}
			}
			
			if (no_list_flg != 0) {
				// Maps tabs for character id 2: tabs 0 to 4 use lists 9 to 13 and tab 9 uses 14,
				// while -1 marks attribute tabs, filtered by the bit 1 << use_zoku_tbl[selGrp -
				// 5]. For other characters, tab 0 uses list 9 + c and attribute tabs start at 1.
				int[] tbl = new int[]{9,10,11,12,13,-1,-1,-1,-1,14};
				
				app.itemIdx = app.itemIdxSta = 0;
				b = app.selGrp;
				
				if (c==2) {
					if (tbl[app.selGrp] != -1) {
						use_skill_list_set(app, 0,c,tbl[app.selGrp]);
					} else {
						use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp-5],c,1);
					}
				} else {
					if (app.selGrp == 0) {
						use_skill_list_set(app, 0,c,9+c);
					} else {
						use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp-1],c,1);
					}
				}
				
				// Only a touched tab (no_list_flg 1) resets the tab cursor range and moves focus
				// into a non-empty list.
				if (no_list_flg == 1) {
					sel_ctrl_init(app, 1, app.selGrp, app.bcombo_skl_type_max);
					app.selSys = 0;
					if (app.have_item_list_max > 0) {
						app.selSys = 1;
					}
				}
			}
		} else if (app.bcombo_menu_pha == 5) {
			// Phase 5 is a yes/no prompt. Answer 0 returns to phase 1; otherwise the working copy
			// is written back and name input starts, with phase 5 kept in bcombo_menu_pha_back.
			if ((app.joyCnt & 1225) == 0) {
				if ((app.joyTrg & 49152) != 0) {
					app.selAsk = (sbyte)get_sc_key_idx(app.joyTrg & 49152);
					trg_flg = 1;
				}
			}
			
			if ((app.joyTrg & 1024) != 0 || trg_flg != 0) {
				snd_req_sub(app, KEY_DIR_8, 1);
				if (app.selAsk == 0) {
					app.bcombo_menu_pha = 1;
				} else {
					app.bcombo_menu_pha_back = app.bcombo_menu_pha;
					app.bcombo_menu_pha = 3;
					app.selAsk = 1;
					for (a=0;a<5;a++) {
						app.scr_hensu[3530 + c*6*5 + app.selEqu*5 + a] = app.bcombo_skl_keep_tbl[a];
					}
					bcombo_name_input_init(app,c,app.selEqu);
					app.not_flip_cnt = 2;
				}
			} else if ((app.joyTrg & 192) != 0) {
				snd_req_sub(app, KEY_DIR_7, 1);
				app.selAsk = (sbyte)((app.selAsk+1)&1);
			}
		} else if (app.bcombo_menu_pha == 6) {
			// Phase 6 confirms deletion and returns to phase 0 whatever the answer.
			if ((app.joyCnt & 1225) == 0) {
				if ((app.joyTrg & 49152) != 0) {
					app.selAsk = (sbyte)get_sc_key_idx(app.joyTrg & 49152);
					trg_flg = 1;
				}
			}
			
			if ((app.joyTrg & 1024) != 0 || trg_flg != 0) {
				app.bcombo_menu_pha = 0;
				snd_req_sub(app, KEY_DIR_8, 1);
				if (app.selAsk == 1) {
					//ビートコンボ削除
					for (a=app.selEqu;a<app.bcombo_save_max-1;a++) {
						app.bcombo_name_tbl[a] = app.bcombo_name_tbl[a+1];
						for (b=0;b<5;b++) {
							app.scr_hensu[3530 + c*6*5 + a*5 + b] = app.scr_hensu[3530 + c*6*5 + (a+1)*5 + b];
						}
						
						for (b=0;b<18;b++) {
							app.scr_hensu[3098 + c*6*18 + a*18 + b] = app.scr_hensu[3098 + c*6*18 + (a+1)*18 + b];
						}
						
						if (app.scr_hensu[ 992 + c ] >= 333 && app.scr_hensu[ 992 + c ] - 333 == a) {
							semi_auto_dat_set(app, btl_narabi_idx_get(app,c),0,0);
						}
					}
					// The vacated last slot gets an empty name and -1 in every entry, and a
					// reference to it is reset the same way.
					app.bcombo_name_tbl[app.bcombo_save_max-1] = "";
					for (b=0;b<5;b++) {
						app.scr_hensu[3530 + c*6*5 + (app.bcombo_save_max-1)*5 + b] = -1;
					}
					for (b=0;b<18;b++) {
						app.scr_hensu[3098 + c*6*18 + (app.bcombo_save_max-1)*18 + b] = -1;
					}

					if (app.scr_hensu[ 992 + c ] >= 333 && app.scr_hensu[ 992 + c ] - 333 == app.bcombo_save_max-1) {
						semi_auto_dat_set(app, btl_narabi_idx_get(app,c),0,0);
					}
					
					
					// The cursor steps back only if it lies past the new count, so it may rest on
					// the extra list cell.
					app.bcombo_save_max--;
					if (app.selEqu > app.bcombo_save_max) {
						app.selEqu--;
					}
				}
			} else if ((app.joyTrg & 192) != 0) {
				snd_req_sub(app, KEY_DIR_7, 1);
				app.selAsk = (sbyte)((app.selAsk+1)&1);
			}
		} else if (app.bcombo_menu_pha == 3) {
			//ビートコンボ名入力
			if (japan) {
				// In Japanese mode each frame is handed to name_input_ctrl.
				name_input_ctrl(app, 1);
			} else {
				// Otherwise the name is committed in this frame, copied from input_name into the
				// 18 cells for input_chr_no and selEqu; c now serves as the cell counter.
				app.not_flip_cnt += 2;
				for (c=0;c<18;c++) {
					app.scr_hensu[3098 + app.input_chr_no*6*18 + app.selEqu*18 + c] = app.input_name[c];
					// A code of 67 or more takes two cells, so the following cell is set to -1 and
					// skipped.
					if (app.input_name[c] >= 67) {
						//２バイト文字の場合　後ろの文字は消す
						c++;
						app.scr_hensu[3098 + app.input_chr_no*6*18 + app.selEqu*18 + c] = -1;
					}
				}

				// The slot name and saved count are then reloaded and a stored reference to this
				// slot is reset; bcombo_name_end 2 makes the block below close the input.
				bcom_name_set(app, app.input_chr_no, app.selEqu);
				app.bcombo_save_max = (sbyte)bcom_set_max_get(app, app.input_chr_no);

				app.not_flip_cnt = 1;
				app.bcombo_name_end = 2;
				if (app.scr_hensu[ 992 + app.input_chr_no ] >= 333 && app.scr_hensu[ 992 + app.input_chr_no ] - 333 == app.selEqu) {
					semi_auto_dat_set(app, btl_narabi_idx_get(app,app.input_chr_no),0,0);
				}
			}
			
			// Completion returns to phase 0, resets the character selector to player_max entries,
			// and restores the cursor state kept in bcombo_work_bk entries 0 to 8.
			if (app.bcombo_name_end == 2) {
				app.bcombo_menu_pha_sub = 0;
				app.bcombo_menu_pha = 0;

				app.selCurPos = -1;
				sel_ctrl_init(app, 1, app.show_chr, app.player_max);
				app.selOpt = app.bcombo_work_bk[0];
				app.selOptSta = app.bcombo_work_bk[1];
				app.selUse = app.bcombo_work_bk[2];
				app.selPos = (short)app.bcombo_work_bk[3];
				app.selSys = app.bcombo_work_bk[4];
				app.selGrp = app.bcombo_work_bk[5];
				app.selCurPos = (short)app.bcombo_work_bk[6];
				app.itemIdx = app.bcombo_work_bk[7];
				app.itemIdxSta = app.bcombo_work_bk[8];
				
				// The analytics call is made only when the restored mode is 0; clearing
				// bcombo_name_end stops this block from running again next frame.
				if (app.selUse == 0) {
					analytics_send_idx(app, 62, 1);
				}
				app.bcombo_name_end = 0;
			}
		}
	}
}
