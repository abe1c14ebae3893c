/*
 * Drives three menu screens that share the per-frame fields on GameLib: skill selection and use,
 * party formation, and a two-tab screen that switches between formation and tactics. Each screen
 * follows an init, ctrl, draw and ret pattern registered through add_menu and closed with
 * kill_menu, and ctrl reads joyTrg and joyCnt once per frame. Party order lives in scr_hensu
 * starting at 269, one character id per slot, and each character's row (0 or 1) lives at
 * scr_hensu[538 + id], so the formation code always swaps or reassigns those two tables together.
 * Skill use feeds item_use_mode and use_item_* in the field, or btl_pha, btl_chr_skill and the
 * ret_btl_pha stack in battle.
 */
using UnityEngine;
using System;

public partial class gameSystem
{
//------------------------------------------------------------------------------
//	スキル
//------------------------------------------------------------------------------
	private void menu_skill_ctrl(GameLib app)
	{
		// Runs one frame of skill-menu input. selSys picks the focus: 0 is the group selector
		// driven by sel_ctrl, 1 is the skill list of 8 entries per page in two columns, and 2 is
		// the character selector, which the code only enters outside battle.
		int	a, b;
		const int uc = 0;
		int selFlg = uc;
		int newFlg = uc;
		// b holds the character id in the shown party slot; it picks whose skills are listed, and
		// its value 2 selects special list modes in battle.
		b = app.scr_hensu[269 + app.show_chr];
		int ua = app.show_chr;
		if(app.dialogFlg == uc){
			// Direct selections are only read while no joyCnt bit in the mask is held and no
			// horizontal menu slide is in progress.
			if(((app.joyCnt&1225L)==uc)&&(app.menu_pos_add_x==uc)){
				// A group tab was hit: switching group resets the cursor and page to 0 and
				// rebuilds the skill list for the new group.
				if((app.joyTrg&507904L) != uc){
					a = get_sc_key_idx(app.joyTrg&507904L);
					if(app.selGrp != a){
						snd_req_sub(app, KEY_DIR_7,1);
						app.selGrp = a;
						app.itemIdx = 0;
						app.itemIdxSta = 0;
						if(!app.battle_flg)
						{
							// Outside battle the list is filtered by one element bit, and focus
							// moves straight to the list when it has entries.
							use_skill_list_set(app, 1<<app.use_zoku_tbl[app.selGrp],b,uc);
							sel_ctrl_init(app, 1,app.selGrp,app.use_zoku_max);
							app.selSys = uc;
							if(app.have_item_list_max>uc){
								app.selSys = 1;
							}
						}else{
							// In battle the list rebuild depends on selBtl and b; if neither case
							// matches, only the selector is re-initialised and the old list stays.
							if(app.selBtl == 4){
								if(app.use_zoku_tbl[app.selGrp] == 4) {
									use_skill_list_set(app, -1,b,14);
								}else{
									use_skill_list_set(app, 1<<app.use_zoku_tbl[app.selGrp],b,1);
								}
							}else if(b == 2){
								use_skill_list_set(app, -1,b,btl_bskill_list_get_mode[app.selGrp]);
							}
							sel_ctrl_init(app, 1,app.selGrp,app.use_zoku_max);
						}
					}else{
						// Hitting the current group again moves focus into the list only if the
						// list is not empty.
						if(app.selSys == uc){
							if(app.have_item_list_max > uc){
								app.selSys = 1;
							}
						}
					}
					selFlg = 1;
				}else if((app.joyTrg&133693440L) != uc){
					// The hit list cell is mapped to an absolute index by subtracting 5 from the
					// key index and adding the page start; hitting the already selected cell sets
					// newFlg = 1, which later acts like the select key.
					a = get_sc_key_idx(app.joyTrg&133693440L)-5+app.itemIdxSta;
					if(app.itemIdx != a ){
						snd_req_sub(app, KEY_DIR_7,1);
						app.itemIdx = a;
					}else{
						newFlg = 1;
					}
					app.selSys = 1;
				}else if((!app.battle_flg)&&((app.joyTrg&4160749568L) != uc)){
					a = get_sc_key_idx(app.joyTrg&4160749568L)-KEY_DIR_SC_DN;
					if(app.show_chr != a){
						app.show_chr = (sbyte)a;
						newFlg = 2;
						app.selSys = 1;
					}
				}
			}
			// selFlg blocks all further handling in the frame where a group tab was hit.
			if(selFlg == uc){
				if((app.selSys == uc)&&(app.menu_pos_add_x == uc)){
					// In battle the group selector ignores input unless item_show_mode is 2, or b
					// is 2 with item_show_mode 3.
					if((app.battle_flg)&&(app.item_show_mode != 2)&&(!((b == 2)&&(app.item_show_mode == 3)))){}
					else{
						a = sel_ctrl(app);
						if(app.selGrp != a ){
							app.selGrp = a;
							app.itemIdx = 0;
							app.itemIdxSta = 0;
							if(!app.battle_flg)
							{
								use_skill_list_set(app, 1<<app.use_zoku_tbl[app.selGrp], b, uc);
							}else{
								if((b == 2)&&(app.item_show_mode == 3)){
									use_skill_list_set(app, -1,b,btl_bskill_list_get_mode[app.selGrp]);
								}else if(app.use_zoku_tbl[app.selGrp] == 4){
									use_skill_list_set(app, -1,b,14);
								}else{
									use_skill_list_set(app, 1<<app.use_zoku_tbl[app.selGrp],b,1);
								}
							}
						}else{
							// With the group unchanged, bit 1 or bit 8 of joyTrg leaves the group
							// selector. In battle bit 1 lands on the bottom row of the current
							// page and bit 8 on its first entry.
							if(app.have_item_list_max > uc){
								if(!app.battle_flg) {
									if((app.joyTrg&1L)!= uc){
										snd_req_sub(app, KEY_DIR_7,1);
										app.selSys = 2;
									}else if((app.joyTrg&8L)!= uc){
										snd_req_sub(app, KEY_DIR_7,1);
										app.selSys = 1;
										app.itemIdx = app.itemIdxSta;
									}
								}else{
									if(app.have_item_list_max > uc){
										if((app.joyTrg&1L)!= uc){
											snd_req_sub(app, KEY_DIR_7,1);
											app.selSys = 1;
											// Bottom-row jump: start at page start + 6 and step
											// back one row of 2 until inside the list, e.g. page
											// start 8 with 11 skills gives 14, 12, then 10.
											app.itemIdx = app.itemIdxSta + 8 - 2;
											while( app.itemIdx >= app.have_item_list_max){
												app.itemIdx-=2;
											}
										}else if((app.joyTrg&8L)!= uc){
											snd_req_sub(app, KEY_DIR_7,1);
											app.selSys = 1;
											app.itemIdx = app.itemIdxSta;
										}
									}
								}
							}else if(!app.battle_flg){
								if((app.joyTrg&9L)!= uc){
									snd_req_sub(app, KEY_DIR_7,1);
									app.selSys = 2;
								}
							}
						}
					}
				}else{
					// The character selector wraps show_chr around player_max in both directions
					// and returns early this frame, so the list code below does not run.
					if((app.selSys == 2)||(newFlg == 2)){
						if(app.menu_pos_add_x == uc){
							if((app.joyTrg&128L)!= uc){
								app.show_chr--;
								if(app.show_chr < uc){
									app.show_chr+= app.player_max;
								}
							}else if((app.joyTrg&64L)!= uc){
								app.show_chr++;
								if(app.show_chr >= app.player_max){
									app.show_chr=0;
								}
							}else if((app.joyTrg&1L)!= uc){
								snd_req_sub(app, KEY_DIR_7,1);
								if(app.have_item_list_max > uc){
									app.selSys = 1;
									app.itemIdx = app.itemIdxSta + 8 - 2;
									while( app.itemIdx >= app.have_item_list_max){
										app.itemIdx-=2;
									}
								}else{
									app.selSys = uc;
								}
							}else if((app.joyTrg&8L)!= uc){
								snd_req_sub(app, KEY_DIR_7,1);
								app.selSys = uc;
							}
							// Whenever the shown character changed, all cursors are reset and the
							// group table and skill list are rebuilt for the new character,
							// starting on group 0.
							if(ua != app.show_chr){
								snd_req_sub(app, KEY_DIR_7,1);
								b = app.scr_hensu[269 + app.show_chr];
								app.selPos = 0;
								app.selGrp = 0;
								app.itemIdx = 0;
								app.itemIdxSta = 0;
								app.selSubMnu = 0;
								app.sftKeyChg2= 0;
								use_zoku_set(app, b, uc);
								use_skill_list_set(app, 1<<app.use_zoku_tbl[0], b, uc);
								if(gameSystem.japan){
									app.menu_title = "魔法";
								}else{
									app.menu_title = "Magic";
								}
								menu_flick_init(app);
								page_window_touch_init(app);
								sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
								// A change made by direct selection (newFlg 2) puts focus on the
								// list when it has entries, otherwise on the group selector.
								if(newFlg == 2){
									app.selSys = uc;
									if(app.have_item_list_max > uc){
										app.selSys = 1;
									}
								}
							}
							return;
						}
					}
					// a is the start index of the last page, e.g. 13 skills give 8, and exactly 16
					// skills also give 8 because a full final page is stepped back by 8.
					a = (app.have_item_list_max/8)*8;
					if(a == app.have_item_list_max){
						a-=8;
					}
					// menu_flick_chk returns 0 when no flick happened; 2 snaps to the first page
					// and 3 to the last page a/8.
					int menu_flick_chk_ret = menu_flick_chk(app,app.itemIdxSta, a);
					int page_window_touch_ctrl_ret = uc;
					if(menu_flick_chk_ret == uc) {
						// Page count rounds up, e.g. 13 skills give 2 pages; a return value above
						// 0 is the tapped page plus one.
						page_window_touch_ctrl_ret = page_window_touch_ctrl(app,480, 184, gameSystem.KEY_DIR_14, KEY_DIR_22, (app.have_item_list_max+8-1)/8, app.itemIdxSta/8);
						if(page_window_touch_ctrl_ret > uc){
							// Tapping a different page slides there; tapping the current page only
							// resets the page touch state.
							if( page_window_touch_ctrl_ret-1 != app.itemIdxSta/8){
								snd_req_sub(app, KEY_DIR_8,1);
								menu_flick_set(app,page_window_touch_ctrl_ret-1, app.itemIdxSta, 8,uc);
							}else{
								page_window_touch_init(app);
							}
						}
					}else if(menu_flick_chk_ret == 2){
						menu_flick_set(app,uc,app.itemIdxSta, 8,1);
					}else if(menu_flick_chk_ret == 3){
						menu_flick_set(app,a/8,app.itemIdxSta, 8,1);
					}

					if((menu_flick_chk_ret == uc)&&(page_window_touch_ctrl_ret == uc)) {
						// Selection happens only when no flick or page tap was handled this frame
						// and the list has entries.
						if((((app.joyTrg&gameSystem._KEY_DIR_SELECT)!= uc)||(newFlg != uc))&&(app.have_item_list_max > uc)){
							if(!app.battle_flg)
							{
								// In the field the caster needs parameter 6 above 0 and none of
								// the status bits in the mask, and skill_use_chk must return 0.
								if(chr_para_get(app, app.scr_hensu[269 + app.show_chr],6)>uc
									&&((app.scr_hensu[864 + app.scr_hensu[269 + app.show_chr]] & 263168)==uc)){
									if(skill_use_chk(app, app.scr_hensu[269 + app.show_chr],app.have_item_list[app.itemIdx],app.scr_hensu[410 + app.scr_hensu[269 + app.show_chr]],uc) == uc){
										snd_req_sub(app, KEY_DIR_8,1);
										// Skills with value 117 in column 8 or 9 and 0 in column 7
										// are used at once through the warp flow rather than
										// through target selection.
										if(((skill_data_tbl[app.have_item_list[app.itemIdx]][8] == 117)||
											(skill_data_tbl[app.have_item_list[app.itemIdx]][9] == 117))&&(skill_data_tbl[app.have_item_list[app.itemIdx]][7] == uc)){
											// That use is allowed only when
											// scr_hensu[SYS_KEY_BUTTON_ON] is 0 and scr_hensu[299]
											// is not positive; otherwise a dialog is shown
											// instead.
											if((app.scr_hensu[gameSystem.SYS_KEY_BUTTON_ON] == uc)&&(app.scr_hensu[299] <= uc)){
												app.mnuFlg |= 1<<20;
												menu_item_warp_init(app, menu_skill_draw);
												app.item_use_mode = 5;
												app.use_item_num = app.have_item_list[app.itemIdx];
												app.use_item_chr = app.scr_hensu[269 + app.show_chr];
												app.use_item_wait_cnt = uc;
											}else{
												app.sftKeyChg = uc;
												app.dialogFlg = 2;
												if((gameSystem.japan)){
													dialog(app, "使用できませんでした｡");
												}else{
													dialog(app, "Cannot use.");
												}
											}
										}else{
										app.joy_wait = 3;
										// Skills with column 2 equal to 10, or 133 in column 8 or
										// 9, and 0 in column 3 open mode 5, a pick among
										// player_max party members; all others open mode 6 with a
										// two-entry selector.
										if((skill_data_tbl[app.have_item_list[app.itemIdx]][2] == 10)
										||(skill_data_tbl[app.have_item_list[app.itemIdx]][8] == 133)
										||(skill_data_tbl[app.have_item_list[app.itemIdx]][9] == 133)){
											if(skill_data_tbl[app.have_item_list[app.itemIdx]][3] == uc){
												app.item_use_mode = 5;
												app.selUse = 0;
												sel_ctrl_sub_init(app, 1, app.selUse, app.player_max,1,1);
											}else{
												app.item_use_mode = 6;
												app.selUse = uc;
												sel_ctrl_init(app, 1,app.selUse,2);
											}
										}else{
											app.item_use_mode = 6;
											app.selUse =0;
											sel_ctrl_init(app, 1,app.selUse,2);
										}

										app.use_item_num = app.have_item_list[app.itemIdx];
										app.use_item_chr = app.scr_hensu[269 + app.show_chr];

										app.mnuFlg |= 1<<13;

										app.sftKeyChg2 = uc;
										app.show_chr_sel = uc;
										app.not_flip_cnt = 1;
										app.use_item_wait_cnt = uc;
										app.sub_cock_draw_cancel_flg = 1;
										}
									}
								}else{
									app.dialogFlg = 2;
									if((gameSystem.japan)){
										dialog(app, "使用できる状態ではありません！");
									}else{
										dialog(app, "Cannot use.");
									}
								}
							}else{
								int have_item_listCC;
								have_item_listCC = app.have_item_list[app.itemIdx];
								// In battle with selBtl 2, a list value of 0 is skipped, and other
								// values keep their low 12 bits minus 1 as the skill index, e.g.
								// 0x005 becomes 4.
								if((app.selBtl != 2)||(have_item_listCC != 0)){
									if(app.selBtl == 2){
										have_item_listCC = (short)((have_item_listCC&0x00000fff) - 1);
									}
									// A skill with KEY_DIR_8 in column 8 is refused when living
									// plus excluded party members equal btl_ply_max, and one with
									// 117 is refused unless btl_esc_flg is set.
									if((skill_data_tbl[have_item_listCC][8] != KEY_DIR_8)||
										((living_chr_get(app, uc) + jyogai_chk(app, uc)) != app.btl_ply_max)){
										if((skill_data_tbl[have_item_listCC][8] !=  117)||app.btl_esc_flg){
											b = app.scr_hensu[269 + app.btl_act_que_tbl[uc]];
											app.skillIdxSta = have_item_listCC;
											// The current battle phase is pushed onto ret_btl_pha
											// before the check, so a failed check must pop it
											// again to keep the stack balanced.
											app.ret_btl_pha[app.ret_btl_pha_idx++] = app.btl_pha;
											app.selUse = uc;
											app.btl_com_dat = 2;
											// Indices below 61 or from 151 to 186 are checked
											// against btl_chr_sp_write, all others against
											// btl_chr_bp_write; bcombo_ply_flg bypasses both
											// checks.
											if((app.bcombo_ply_flg)||
												((((app.skillIdxSta < 61)||((app.skillIdxSta >= 151)&&(app.skillIdxSta < 187)))&&
												 (skill_use_chk(app, b, app.skillIdxSta, app.btl_chr_sp_write[app.btl_act_que_tbl[uc]], 1) == uc))||
												((app.skillIdxSta >= 61)&&((app.skillIdxSta < 151)||(app.skillIdxSta >= 187)))&&
												 (skill_use_chk(app, b, app.skillIdxSta, app.btl_chr_bp_write[app.btl_act_que_tbl[uc]], 1) == uc)
												 )){
												snd_req_sub(app, KEY_DIR_8,1);
												app.btl_chr_flg[app.btl_act_que_tbl[uc]] |= 1<<2;
												app.btl_chr_skill[app.btl_act_que_tbl[uc]] = (short)app.skillIdxSta;
												app.not_flip_cnt = 1;
												app.sftKeyChg2= uc;
												app.tag_set_flg = false;
												app.itemIdxKeep = app.itemIdx;
												app.itemIdxStaKeep = app.itemIdxSta;
												// Column 2 of 10 or 11 with column 3 other than 14
												// leads to phase 6 with fast_tag_set(app, 0); every
												// other accepted skill goes to phase 7 with
												// fast_tag_set(app, 1).
												if((skill_data_tbl[app.skillIdxSta][2] == 10)||
												   (skill_data_tbl[app.skillIdxSta][2] == 11))
												{
													if(skill_data_tbl[app.skillIdxSta][3] != 14){
														app.btl_pha = 6;
														fast_tag_set(app, uc);
														btl_alpha_pos_reset(app);
													}else{
														app.btl_pha = 7;
														fast_tag_set(app, 1);
													}
												}else{
													app.btl_pha = 7;
													fast_tag_set(app, 1);
												}
											}else{
												// Refused skill: pop the pushed phase, which
												// restores btl_pha to its value before selection.
												app.ret_btl_pha_idx--;
												app.btl_pha = app.ret_btl_pha[app.ret_btl_pha_idx];
											}
										}
									}
								}
							}
						}else{
							// item_csr_ctrl3 moves the cursor; if it did not move, the cursor is
							// at an edge and bit 1 or bit 8 of joyCnt changes focus or page row
							// instead.
							a = app.itemIdx;
							item_csr_ctrl3(app, 4,app.have_item_list_max,2,
										   ref app.itemIdx, ref app.itemIdxSta);
							if(a == app.itemIdx){
								if(!app.battle_flg)
								{
									if((app.joyCnt&1L)!= uc){
										snd_req_sub(app, KEY_DIR_7,1);
										app.selSys = uc;
									}else if((app.joyCnt&8L)!= uc){
										snd_req_sub(app, KEY_DIR_7,1);
										if(app.have_item_list_max > uc){app.selSys = 2;}else{app.selSys = uc;}
									}
								}else{
									// In these battle list modes either key returns focus to the
									// group selector.
									if((app.item_show_mode == 2)||((b == 2)&&(app.item_show_mode == 3))){
										if((app.joyCnt&9L)!= uc){
											snd_req_sub(app, KEY_DIR_7,1);
											app.selSys = uc;
										}
									}else{
										if((app.joyCnt&1L)!= uc){
											snd_req_sub(app, KEY_DIR_7,1);
											// Other battle modes wrap vertically within the page:
											// bit 1 goes to the bottom row, stepping back by 2
											// until valid.
											app.itemIdx = app.itemIdx + 8 - 2;
											while( app.itemIdx >= app.have_item_list_max){
												app.itemIdx-=2;
											}
										}else if((app.joyCnt&8L)!= uc){
											snd_req_sub(app, KEY_DIR_7,1);
											// Bit 8 goes to the top row but keeps the column, e.g.
											// page start 8 and cursor 13 give 9.
											app.itemIdx = app.itemIdxSta + app.itemIdx % 2;
										}
									}
								}
							}
						}
					}
					a = app.itemIdxSta;
					// menu_flick_ctrl advances the slide and updates itemIdxSta by pages of 8; a
					// nonzero return means the page changed.
					int menu_flick_ctrl_ret=menu_flick_ctrl(app,ref app.itemIdxSta, 8);
					if(menu_flick_ctrl_ret != uc){
						// A pending jump sets page start and cursor directly, and both jump fields
						// are cleared to -1 so they apply only once.
						if(app.menu_flick_jump_idx >= uc){
							app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;
							if(app.menu_flick_jump_csr >=uc){
								app.itemIdx = app.menu_flick_jump_csr;
							}
							app.menu_flick_jump_idx = -1;;
							app.menu_flick_jump_csr = -1;;
						}else{
							// Without a jump the cursor keeps its place on the page by moving as
							// far as the page start moved.
							app.itemIdx+=app.itemIdxSta - a;
						}
						// The cursor is clamped to the last entry, since the last page may be
						// partly filled.
						if(app.itemIdx >= app.have_item_list_max){
							app.itemIdx=app.have_item_list_max-1;
						}
					}
				}
			}
		}
	}
	private void menu_skill_draw(GameLib app)
	{
		chr_skill_draw(app, 0);
	}
	private void menu_skill_ret(GameLib app)
	{
		// Leaving the skill menu restores main-menu focus and title before kill_menu removes this
		// screen.
		app.selSys = 0;
		app.sftKeyChg2 = 0;
		app.show_chr_sel = 0;
		sel_ctrl_sub_init(app, 2,app.selMnu,KEY_DIR_SC_UP,6,1);
		if(gameSystem.japan){
			app.menu_title = "MENU";
		}else{
			app.menu_title = "Menu";
		}
		kill_menu();
	}

//------------------------------------------------------------------------------
//	陣形
//------------------------------------------------------------------------------
	private void menu_narabi_init(GameLib app)
	{
		// selCurPos -1 means no character is held; selSubPos starts as the row of the character in
		// slot 0.
		app.sftKeyChg = 3;
		app.selCurPos = -1;
		app.selPos = 0;
		narabi_chk(app);
		sel_ctrl_sub_init(app, 2,0,app.player_max,1,0);
		app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
		if(gameSystem.japan){
			app.menu_title = "陣\u3000形";
		}else{
			app.menu_title = "Formation";
		}
	}
	private void menu_narabi_ctrl(GameLib app)
	{
		int	a, b;
		int newFlg = 0;
		// Direct selection is only read while no joyCnt bit in the mask is held.
		if(((app.joyCnt & 1225L) == 0) 
			&& ((app.joyTrg & 16760832L)!= 0)){
			if(app.selCurPos < 0){
				a = get_sc_key_idx(app.joyTrg & 16760832L);
				// The key index encodes slot * 2 + row, e.g. 5 is slot 2, row 1; with nothing held
				// only the slot is taken and the row follows that slot's character.
				a/=2;
				if(a == app.selPos){
					newFlg=1;
				}else{
					app.selPos = (short)a;
					app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
					newFlg = 1;
				}
			}else{
				a = get_sc_key_idx(app.joyTrg & 16760832L);
				b = (app.selPos*2)+app.selSubPos;
				if(a == b){
					newFlg=1;
				}else{
					// While a character is held, both slot and row are taken from the key, so an
					// empty row cell can be targeted.
					app.selPos = (short)(a/2); app.selSubPos = (short)(a&1);
					newFlg = 1;
				}
			}
		}
		if((newFlg != 0)||((app.joyTrg&gameSystem._KEY_DIR_SELECT)!= 0)){
			snd_req_sub(app, KEY_DIR_8,1);
			// The first confirm holds the slot under the cursor; the second moves the held
			// character there.
			if(app.selCurPos < 0){
				app.selCurPos = app.selPos;
				app.selCurSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selCurPos]];
			}else{
				// If the target character already sits in the chosen row, the two characters swap
				// rows; otherwise only the held character's row is set. Then the slot order is
				// swapped, so the held character always ends at selPos in row selSubPos.
				if(app.scr_hensu[538+app.scr_hensu[269+app.selPos]] == app.selSubPos){
					a=app.scr_hensu[538+app.scr_hensu[269+app.selCurPos]];app.scr_hensu[538+app.scr_hensu[269+app.selCurPos]]=app.scr_hensu[538+app.scr_hensu[269+app.selPos]];app.scr_hensu[538+app.scr_hensu[269+app.selPos]]=(short)a;
				}else{
					app.scr_hensu[538+app.scr_hensu[269+app.selCurPos]] = app.selSubPos;
				}
				a=app.scr_hensu[269+app.selCurPos];app.scr_hensu[269+app.selCurPos]=app.scr_hensu[269+app.selPos];app.scr_hensu[269+app.selPos]=(short)a;
				app.selCurPos = -1;
			}
		}else if((app.joyCnt&1L)!= 0){
			// Moving above slot 0 or below the last slot hands focus to the tab row with selOpt 1
			// instead of wrapping.
			a = app.selPos - 1;
			if(a < 0){
				snd_req_sub(app, KEY_DIR_7,1);
				app.selOptSta = 0;
				app.selOpt = 1;
			}else{
				app.selPos--;
				if(app.selPos < 0){
					app.selPos+=app.player_max;
				}
				if(app.selCurPos < 0){
					app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
				}
				if(app.player_max>1){
					snd_req_sub(app, KEY_DIR_7,1);
				}
			}
		}else if((app.joyCnt&8L)!= 0){
			a = app.selPos + 1;
			if(a >= app.player_max){
				snd_req_sub(app, KEY_DIR_7,1);
				app.selOptSta = 0;
				app.selOpt = 1;
			}else{
				app.selPos++;
				if(app.selPos >= app.player_max){
					app.selPos = 0;
				}
				if(app.selCurPos < 0){
					app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
				}
				if(app.player_max>1){
					snd_req_sub(app, KEY_DIR_7,1);
				}
			}
		}else if((app.joyCnt&192L)!= 0){
			// The other direction bits change the row only while a character is held, cycling 0
			// and 1.
			if(app.selCurPos >= 0){
			if((app.joyCnt&64L)!= 0){
				app.selSubPos++;
				if(app.selSubPos >=2){
					app.selSubPos = 0;
				}
			}else if((app.joyCnt&128L)!= 0){
				app.selSubPos--;
				if(app.selSubPos < 0){
					app.selSubPos = 1;
				}
			}
			snd_req_sub(app, KEY_DIR_7,1);
			}
		}
	}

	private void menu_narabi_draw(GameLib app)
	{
		int	a,b,c,d,e,h, plye_tbl_siz;

		// Draws the prompt bar and three panels: leader name, leader ability text from slot 0's
		// character, and the row damage rules.
		window_draw(app, 6, 12, 948, 43, 4, 1, 100);
		window_draw(app, 71, 94, 529, 84, 4, 4, 100);
		window_draw(app, 71, 203, 529, 120, 4, 4, 100);
		window_draw(app, 71, 348, 529, 84, 4, 4, 100);

		__setColor(app, 0xFFFFFF);
		if(gameSystem.japan){
			drawString_sub(app, (app.selCurPos < 0)?"移動させたいキャラを選んでください。":"移動させたい場所を選んでください。", 480, 20, 9);
		}else{
			drawString_sub(app, (app.selCurPos < 0)?"Select a character to move.":"Select a space to move to.", 480, 20, 9);
		}

		__setColor(app, 0xFFFF00);
		if(gameSystem.japan){
			drawString_sub(app, "リーダー", 335, 106, 9);
			drawString_sub(app, "リーダー性能", 335, 215, 9);
		}else{
			drawString_sub(app, "Leader", 335, 106, 9);
			drawString_sub(app, "Leader ability", 335, 215, 9);
		}
		__setColor(app, 0xFFFFFF);
		drawString_sub(app, get_chr_name(app, app.scr_hensu[269]), 335, 142, 9);
		if(gameSystem.japan){
			drawString_sub(app, jinkei_setumei_tbl[app.scr_hensu[269]], 335, 251, 9);
		}else{
			drawString_sub(app, e_jinkei_setumei_tbl[app.scr_hensu[269]], 335, 251, 9);
		}
		if(gameSystem.japan){
			drawString_sub(app, "前列：与える、受けるダメージ１００％", 335, 360, 9);
			drawString_sub(app, "後列：与える、受けるダメージ６６％", 335, 396, 9);
		}else{
			drawString_sub(app, "Vanguard: Damage dealt and received 100％", 335, 360, 9);
			drawString_sub(app, "Rearguard: Damage dealt and received 66％", 335, 396, 9);
		}

		plye_tbl_siz = app.player_max;
		for(a=0;a<plye_tbl_siz;a++)
		{
			short ub = app.scr_hensu[269 + a];
			e = ub;
			for(b=0;b<2;b++)
			{
				c = 16; d = 0;
				if(a==0)			{ c = 128;}
				// Slot 0 uses a distinct frame; the cursor cell is highlighted only when
				// sys_save[KEY_DIR_17] is set and focus is off the tab row, and the held cell gets
				// its own flags.
				if((a == app.selPos)&&(b == app.selSubPos)&&(app.sys_save[KEY_DIR_17] != 0)&&(app.selOptSta != 0))
				{
					c|=16384; d = 4;
				}else if((a == app.selCurPos)&&(b == app.selCurSubPos))
				{
					c|=81920; d = 4;
				}
				h = 0;
				// Touch keys numbered 14 + slot * 2 + row are registered only on each character's
				// current row while nothing is held, and on both rows while a character is held.
				if((app.selCurPos < 0)&&(app.scr_hensu[538 + e]==b))
				{
					h = 14+(a*2)+b;
				}else if(app.selCurPos >= 0)
				{
					h = 14+(a*2)+b;
				}
				// Each slot's two row cells sit 130 pixels apart and shift 5 pixels right per
				// slot.
				window_draw(app, 626 + (5*a) + (b*130), 98+ (a*87), 
					78, 66, c, d, 100);
				if(h!=0){
					sys_key_req(h, 626+(5*a) + (b*130), 98+ (a*87), 
					78, 66,1,2);
				}
			}
			chr_draw_scale_half_flg = 1;
			c= 2;
			if(app.selCurPos >= 0){
				if(app.selCurPos == a){
					c=3;
				}
			}
			// The held character uses pattern 3 and the rest pattern 2, animated by sysTim modulo
			// 24 and drawn at half scale while the flag is set.
			b = chr_pat_get(app,2 + app.scr_hensu[269+a],c,app.sysTim % 24);
			gchr_draw_chr(app, 0, 
				626 + 12 + (5*a) + (app.scr_hensu[538+e]*130),
				98+(a*88),(short)b , 100, 100,0,0);
			chr_draw_scale_half_flg = 0;
		}
	}
	private void menu_narabi_ret(GameLib app)
	{
		// Back while holding only drops the hold and puts the cursor on the held slot; otherwise
		// the leader's image pattern is refreshed from slot 0 and the main menu is restored.
		if(app.selCurPos >= 0){
			app.selPos = app.selCurPos;
			app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
			app.selCurPos = -1;
		}else{
			app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);
			app.selSys = 0;
			app.genCnt = 0;
			if(gameSystem.japan){
				app.menu_title = "MENU";
			}else{
				app.menu_title = "Menu";
			}
			app.sub_cock_draw_cancel_flg = 0;
			app.selMnu = 7;
			sel_ctrl_sub_init(app, 1,app.selSys,2,1,1);
			kill_menu();
		}
	}

	private void jinkei_set(GameLib app, int jinkei_no)
	{
	}

//------------------------------------------------------------------------------
//	戦略
//------------------------------------------------------------------------------
	private void menu_senryaku_init(GameLib app)
	{ 
		// Opens the two-tab screen on the formation tab; selEqu is the active tab and selOpt the
		// tab under the cursor.
		app.sftKeyChg = 3;
		app.selGrp = 0;
		app.selOpt = 0;
		app.selOptSta = 0;
		app.selEqu = 0;
		app.genCnt = 0;
		app.selMnu = 17;
		menu_narabi_init(app);
		// Focus starts inside the formation content (selOptSta 1) unless the select key triggered
		// this menu, in which case it stays on the tab row.
		if((app.joyTrg&gameSystem._KEY_DIR_SELECT)== 0){
			app.selOptSta = 1;
		}
		add_menu(menu_senryaku_ctrl,menu_senryaku_draw, menu_senryaku_ret);
	}
	private void menu_senryaku_ctrl(GameLib app)
	{
		int a=0,b;
		if(((app.joyCnt&1225L)== 0) &&
			((app.joyTrg & 51539607552L)!= 0))
		{
			// Tab keys are offset by 20, so the result is tab 0 or 1; hitting the other tab sets
			// a, which switches at once below.
			b = get_sc_key_idx(app.joyTrg & 51539607552L)-20;
			if(app.selOpt != b){
				app.selOpt = b;
				a=1;
				app.selOptSta=1;
			}
		}
		// While focus is on the tab row, or a tab was just hit, input drives the tabs; otherwise
		// it goes to the active tab's own ctrl.
		if(((app.selOptSta == 0)||(a!=0)))
		{
			if((app.joyTrg&gameSystem._KEY_DIR_SELECT)!= 0 || a!= 0){
				if(app.selEqu != app.selOpt){
					snd_req_sub(app, KEY_DIR_8,1);
					app.sub_cock_draw_cancel_flg = 0;
					b = app.selOpt;
					// selMnu becomes 17 or 18 and the tab's init is called through fut_tbl,
					// indexed by the same tab number.
					app.selMnu = 17+app.selOpt;
					app.selEqu = b;
					Action<GameLib>[] fut_tbl = {menu_narabi_init,menu_tactics_init};
					fut_tbl[b](app);
				}
			}else if((app.joyCnt&192L)!= 0){
				snd_req_sub(app, KEY_DIR_7,1);
				app.selOpt=(app.selOpt+1)&1;
			}else if((app.joyCnt&1L)!= 0){
				// Bit 1 of joyCnt enters the content at its bottom: the last formation slot, or
				// tactics entry player_max.
				app.selOptSta = 1;
				if(app.selEqu == 0){
					app.selPos = (short)(app.player_max-1);
					sel_ctrl_sub_init(app, 2,app.selPos,app.player_max,1,0);
					app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
				}else{
          app.selSys = app.player_max;
          sel_ctrl_sub_init(app, 0, app.selSys, app.player_max + 1, 1, 1);
          tactics_cur_init(app);
				}
			}else if((app.joyCnt&8L)!= 0){
				app.selOptSta = 1;
				// Bit 8 of joyCnt enters at the top: formation slot 0, or tactics entry 0.
				if(app.selEqu == 0){
					app.selPos = 0;
					sel_ctrl_sub_init(app, 2,app.selPos,app.player_max,1,0);
					app.selSubPos = app.scr_hensu[538+app.scr_hensu[269+app.selPos]];
				}else{
          app.selSys = 0;
          sel_ctrl_sub_init(app, 0, app.selSys, app.player_max + 1, 1, 1);
          tactics_cur_init(app);
				}
			}
		}else if(app.selEqu == 0){
			menu_narabi_ctrl(app);
		}else{
			menu_tactics_ctrl(app);
		}
	}
	private void menu_senryaku_draw(GameLib app)
	{ 
		int	a,b,c,d, e,f;
		int women_yoko = 1;
		for(a=0;a<(2);a++){
			// Two tab buttons at y 556 are laid out from row 1 of sel_btn_pos_tbl: column 0 the
			// left edge, 1 the width, 2 the spacing.
			c = 8+sel_btn_pos_tbl[women_yoko, 0] +(a * sel_btn_pos_tbl[women_yoko, 2]);
			d = 556;
			__setColor(app, 0xFFFFFF);
			e = 0;
			f = 16;
			b = 100;
			// The tab under the cursor is highlighted only with sys_save[KEY_DIR_17] set and focus
			// on the tab row.
			if((a == app.selOpt)&&(app.sys_save[KEY_DIR_17] != 0 )&&(app.selOptSta == 0))
			{
				e = 4; f |=16384;
				__setColor(app, 0xFFFF00);
			}
			window_draw(app, c,d, sel_btn_pos_tbl[women_yoko,1],70, f, e, b);
			if((gameSystem.japan)){
				drawString_sub(app, menu_sel_ans_str_tbl[21][a], c+sel_btn_pos_tbl[women_yoko,1]/2,d+24, 9);
			}else{
				drawString_sub(app, e_menu_sel_ans_str_tbl[21][a], c+sel_btn_pos_tbl[women_yoko,1]/2,d+24, 9);
			}
			// The active tab gets an outer frame 6 pixels larger on each side, and each tab
			// registers touch key 34 + index, which ctrl reads back with an offset of 20.
			if(a == app.selEqu){
				window_draw(app, c-6,d-6, sel_btn_pos_tbl[women_yoko,1]+12,82, 256, 11, 100);
			}
			sys_key_req(34+a, c,d, sel_btn_pos_tbl[women_yoko,1],70,1, 2);
		}
		// The active tab's content is drawn below the tab row.
		if(app.selEqu == 0){
			menu_narabi_draw(app);
		}else{
			menu_tactics_draw(app);
		}
	}
}
