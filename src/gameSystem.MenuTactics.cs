/*
 * Runs three menu screens of the game part in the shared menu framework: a per-character magic
 * list, a party tactics picker and the equipment screen. Each screen has init, ctrl, draw and ret
 * steps. Init resets cursor fields on the shared GameLib object and, for magic and equipment,
 * registers ctrl, draw and ret through add_menu. Ret restores the fields the previous screen left
 * and calls kill_menu. Characters are read from app.scr_hensu at 269 plus the party slot, and
 * chosen tactics are stored back in scr_hensu at 1013 plus that character value.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;






/// <summary>
/// ゲーム部
/// </summary>
public partial class gameSystem
{

	/** メニュー関係 **/


	/// <summary>
	/// スキル画面のシステム
	/// </summary>
	private void menu_stat_skill_init(GameLib app)
	{
		// The list start, cursor and item count are cleared before use_skill_list_set refills
		// have_item_list_max, so the later check of that count sees only the new list.
		app.itemIdx					= 0;
		app.itemIdxSta				= 0;
		app.have_item_list_max		= 0;

		app.selUse					= 0;
		app.selPos					= 1;
		// selGrp is parked in selEqu and show_chr in selOpt; menu_stat_skill_ret puts selGrp back
		// from selEqu and reloads the status image only when show_chr no longer equals selOpt.
		app.selEqu					= app.selGrp;
		app.selGrp					= 0;
		app.selOpt					= app.show_chr;
		app.bcombo_list_show		= 0;

		if(japan == true){
			app.menu_title = "魔法";
		}
		else{
			app.menu_title = "Magic";
		}

		menu_flick_init(app);
		page_window_touch_init(app);


		app.selPos					= 0;
		// selSys picks the mode: 0 builds group tabs from use_zoku_set and shows the first group,
		// 1 lists skills with tabs only when the character value is 2, and any other value opens
		// the combo list.
		if(app.selSys == 0){

			// The character value at 269 + show_chr decides both the tab set and which list
			// variant is built.
			use_zoku_set(app,app.scr_hensu[269 + app.show_chr],1);
			if(app.scr_hensu[269 + app.show_chr] == 2){
				use_skill_list_set(app,1,app.scr_hensu[269 + app.show_chr],KEY_DIR_2);
			}
			else{
				use_skill_list_set(app,1,app.scr_hensu[269 + app.show_chr],2);
			}
			sel_ctrl_init(app,1,app.selGrp,app.use_zoku_max);

			// Focus starts on the group selector (selPos 2) and moves to the list at the end if
			// the list is not empty.
			app.selPos				= 2;
		}
		else if(app.selSys == 1){

			if(app.scr_hensu[269 + app.show_chr] == 2){
				use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],KEY_DIR_3);
				sel_ctrl_init(app,1,app.selGrp,5);
			}
			else{
				use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],3);
			}
		}
		else{

			// The four caller cursors are saved in bcombo_work_bk before they are cleared;
			// menu_stat_skill_ret copies them back in the same slot order, so both sides must keep
			// this layout.
			app.bcombo_work_bk[0]	= app.selEqu;
			app.bcombo_work_bk[1]	= app.selOpt;
			app.bcombo_work_bk[2]	= app.selSys;

			app.bcombo_work_bk[3]	= app.selOptSta;

			app.show_equ_sel		= 0;
			app.selEqu				= 0;
			app.selAsk				= 0;
			app.selSys				= 0;
			app.selGrp				= 0;
			app.selPos				= 0;
			app.selCurPos			= -1;
			app.selOpt				= 0;
			app.selOptSta			= 0;
			app.selUse				= 0;
			app.bcombo_menu_pha		= 0;

			// In combo mode the selector walks the party instead of groups, starting at show_chr.
			sel_ctrl_init(app,1,app.show_chr,app.player_max);

			use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],KEY_DIR_1);

			// Nonzero bcombo_list_show routes ctrl and draw to the combo handlers for the whole
			// life of this screen.
			app.bcombo_list_show	= 1;
		}

		if(app.have_item_list_max > 0){
			app.selPos				= 1;
		}

		// Registered last, after all state is ready, so the first ctrl call sees a built list.
		add_menu(new Delegate(menu_stat_skill_ctrl),new Delegate(menu_stat_skill_draw),new Delegate(menu_stat_skill_ret));
	}

	/// <summary>
	/// Menu_stat_skill_ctrl スクリプト。
	/// </summary>
	/// 
	private void menu_stat_skill_ctrl(GameLib app)
	{

		// selPos picks where input goes: 0 is the character switcher, 1 the skill list and 2 the
		// group selector; r set to 1 means a tap was handled this frame and skips the key handling
		// below.
		int		chr, up;
		int	i;
		int	pos;
		int	r=0;
		int	bPos,flg;

		// Eight items per page; all page math below divides by btn_w.
		int	btn_w	= 8;

		bPos		= 0;

		chr = app.scr_hensu[269 + app.show_chr];

		// pos keeps the character on entry so a change made anywhere this frame can be detected
		// and the list rebuilt.
		pos			= app.show_chr;

		if(app.bcombo_list_show != 0)
		{
			menu_bcombo_ctrl(app);
		}
		else
		{

			// Taps are read only when none of the select or direction bits are held and no flick
			// offset is active, so taps are ignored while keys are held or the page is sliding.
			if((app.joyCnt & (_KEY_DIR_SELECT | 
							  (1 << 7) | (1 << 6) | (1 << 3) | (1 << 0))) == 0 
				&& app.menu_pos_add_x == 0
				){

				// Bits 14 to 18 are the five group tabs; get_sc_key_idx turns the pressed bit into
				// the new selGrp.
				if((app.joyTrg & ((1 << 14)|(1 << 15)|(1 << 16)|(1 << 17)|(1 << 18))) != 0)
				{
					if(app.selSys == 0 || (chr == 2 && app.selSys == 1)){

						i = get_sc_key_idx(app.joyTrg & ((1 << 14)|(1 << 15)|(1 << 16)|(1 << 17)|(1 << 18)));

						// A new tab rebuilds the list from its start; tapping the current tab only
						// moves focus to a non-empty list.
						if(app.selGrp != i){
							snd_req_sub(app,KEY_DIR_7,1);

							app.selGrp		= i;
							app.itemIdx		= 0;
							app.itemIdxSta	= 0;

							// In mode 0 the group is passed as a single-bit mask (group 3 gives
							// 8); in mode 1 the index itself, or 9 + index, is passed instead.
							if(app.selSys == 0){
								if(chr == 2){
									use_skill_list_set(app,1 << app.selGrp,chr,KEY_DIR_2);
								}
								else{
									use_skill_list_set(app,1 << app.selGrp,chr,2);
								}
								sel_ctrl_init(app,1,app.selGrp,app.use_zoku_max);
							}
							else{
								if(chr == 2){
									use_skill_list_set(app,app.selGrp,chr,KEY_DIR_3);
								}
								else{
									use_skill_list_set(app,0,chr,9 + app.selGrp);
								}
								sel_ctrl_init(app,1,app.selGrp,5);
							}
							app.selPos			= 2;

							if(app.have_item_list_max > 0){
								app.selPos		= 1;
							}
						}
						else if(app.selPos == 0 && app.have_item_list_max > 0){
							app.selPos			= 1;
						}
						r					= 1;
					}
				}
				if(r == 0 && (app.joyTrg & ((1 << 19) | (1 << 20) | (1 << 21) | (1 << 22) | (1 << 23) | (1 << 24) | (1 << 25) | (1 << 26))) != 0){
					// Item taps: the index from get_sc_key_idx minus 5 is the slot on the page,
					// and adding itemIdxSta makes it absolute; index 7 with itemIdxSta 8 selects
					// item 10.
					i = get_sc_key_idx(app.joyTrg & ((1 << 19) | (1 << 20) | (1 << 21) | (1 << 22) | (1 << 23) | (1 << 24) | (1 << 25) | (1 << 26))) - 5 + app.itemIdxSta;

					if(app.itemIdx != i){
						snd_req_sub(app,KEY_DIR_7,1);
						app.itemIdx		= i;
					}
					else{
						// Tapping the item that is already selected sets r so the remaining input
						// handling is skipped.
						r	= 1;
					}
					app.selPos			= 1;
				}
				else if(r == 0 && (app.joyTrg & ((((long)1) << 27) | (((long)1) << 28) | (((long)1) << 29) | (((long)1) << 30) | (((long)1) << 31)))!= 0 ){
					// Character taps on bits 27 to 31: subtracting KEY_DIR_SC_DN turns the index
					// into a party slot, and bPos 2 flags that the switch came from a tap.
					i = get_sc_key_idx(app.joyTrg & (((long)1) << 27 | ((long)1) << 28 | ((long)1) << 29 | ((long)1) << 30 | ((long)1) << 31)) -
						KEY_DIR_SC_DN;

					if(app.show_chr != i){
						app.show_chr 	= (sbyte)i;
						bPos			= 2;
						app.selPos		= 1;
					}
				}
			}
			
			if(r == 0){

				// Group selector: sel_ctrl returns the highlighted group, and a change rebuilds
				// the list the same way as a tab tap.
				if((app.selSys == 0 || (chr == 2 && app.selSys == 1))
					&& app.selPos == 2 && app.menu_pos_add_x == 0)
				{

					i = sel_ctrl(app);

					if(i != app.selGrp){
						app.selGrp		= i;

						app.itemIdx		= 0;
						app.itemIdxSta	= 0;

						if(app.selSys == 0){

							if(chr == 2){
								use_skill_list_set(app,1 << app.selGrp,chr,KEY_DIR_2);
							}
							else{
								use_skill_list_set(app,1 << app.selGrp,chr,2);
							}
						}
						else{
							if(chr == 2){
								use_skill_list_set(app,app.selGrp,chr,KEY_DIR_3);
							}
							else{
								use_skill_list_set(app,0,chr,9 + app.selGrp);
							}
						}
					}
					else{

						// With an unchanged group, bit 0 moves focus to the character switcher and
						// bit 3 to the first item of the current page; with an empty list both go
						// to the switcher.
						if(app.have_item_list_max > 0){
							if((app.joyTrg & (1 << 0)) != 0){
								snd_req_sub(app,KEY_DIR_7,1);
								app.selPos		= 0;
							}
							else if((app.joyTrg & (1 << 3)) != 0){
								snd_req_sub(app,KEY_DIR_7,1);
								app.selPos		= 1;
								app.itemIdx		= app.itemIdxSta;
							}
						}
						else{
							if((app.joyTrg & ((1 << 0)|(1 << 3))) != 0){
								snd_req_sub(app,KEY_DIR_7,1);
								app.selPos		= 0;
							}
						}

					}
				}
				else if((app.selPos == 0 || bPos == 2) && app.menu_pos_add_x == 0)
				{

					// Character switcher: bits 7 and 6 step show_chr back and forward with
					// wrap-around; with player_max 4, stepping back from 0 gives -1 + 4 = 3.
					if((app.joyTrg & ((1 << 7))) != 0)
					{
						app.show_chr--;
						if(app.show_chr < 0){
							app.show_chr 	+= app.player_max;
						}
					}
					else if((app.joyTrg & ((1 << 6))) != 0)
					{
						app.show_chr++;
						if(app.show_chr >= app.player_max){
							app.show_chr	= 0;
						}
					}

					else if((app.joyTrg & (1 << 0)) != 0){

						if(app.have_item_list_max > 0)
						{
							snd_req_sub(app,KEY_DIR_7,1);
							app.selPos		= 1;
							// Bit 0 enters the list near the end of the current page: itemIdxSta +
							// 6, stepped back by 2 until it exists; with itemIdxSta 0 and 5 items,
							// 6 becomes 4.
							app.itemIdx		= app.itemIdxSta + btn_w - 2;
							while(app.itemIdx >= app.have_item_list_max)
							{
								app.itemIdx	-= 2;
							}
						}
						else if(app.selSys == 0 || (chr == 2 && app.selSys == 1))
						{
							snd_req_sub(app,KEY_DIR_7,1);
							app.selPos		= 2;
						}
					}
					else if((app.joyTrg & (1 << 3)) != 0){

						if(app.selSys == 0 || ( chr == 2  && app.selSys == 1)){
							snd_req_sub(app,KEY_DIR_7,1);
							app.selPos		= 2;
						}
						else if(app.have_item_list_max > 0){
							snd_req_sub(app,KEY_DIR_7,1);
							app.selPos		= 1;
							app.itemIdx		= 0;
						}
					}

					// Any character change, by key or tap, resets flick and page touch state and
					// rebuilds tabs and list for the new character with the same mode rules as
					// menu_stat_skill_init.
					if(pos != app.show_chr){
						snd_req_sub(app,KEY_DIR_7,1);

						menu_flick_init(app);
						page_window_touch_init(app);

						app.itemIdx		= 0;
						app.itemIdxSta	= 0;
						app.have_item_list_max	= 0;

						if(app.selSys == 0){
							use_zoku_set(app,app.scr_hensu[269 + app.show_chr],1);
							if(app.scr_hensu[269 + app.show_chr] == 2){
								use_skill_list_set(app,1,app.scr_hensu[269 + app.show_chr],KEY_DIR_2);
							}
							else{
								use_skill_list_set(app,1,app.scr_hensu[269 + app.show_chr],2);
							}
							app.selGrp	= 0;
							sel_ctrl_init(app,1,app.selGrp,app.use_zoku_max);
						}
						else if(app.selSys == 1){
							if(app.scr_hensu[269 + app.show_chr] == 2){
								app.selGrp		= 0;
								use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],KEY_DIR_3);
								sel_ctrl_init(app,1,app.selGrp,5);
							}
							else{
								use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],3);
							}

						}
						else{
							use_skill_list_set(app,0,app.scr_hensu[269 + app.show_chr],KEY_DIR_1);
						}

						// After a tap switch, focus goes to the group selector or, when the new
						// list has items, to the list.
						if(bPos == 2){
							app.selPos		= 2;
							if(app.have_item_list_max > 0){
								app.selPos	= 1;
							}
						}
					}
				}
				else{

					// pos becomes the start of the last page: 20 items give 16, while 16 items
					// also give 16, which equals the count and is pulled back to 8.
					pos	= app.have_item_list_max / btn_w * btn_w;
					if(pos == app.have_item_list_max){
						pos	= pos - btn_w;
					}

					// menu_flick_chk returns 0 for no flick, 2 to jump to the first page and 3 to
					// jump to the page starting at pos.
					up	= menu_flick_chk(app,app.itemIdxSta,pos);

					if(up == 0){
						// The page bar gets the page count rounded up ((20 + 7) / 8 = 3) and the
						// current page; it returns page + 1 when one is tapped, and tapping the
						// current page only resets the touch state.
						up = page_window_touch_ctrl(app,480,184,KEY_DIR_14,KEY_DIR_22,
							(app.have_item_list_max + btn_w - 1) / btn_w,app.itemIdxSta / btn_w
							);

						if(up > 0){
							if(up - 1 != app.itemIdxSta / btn_w)
							{
								snd_req_sub(app,KEY_DIR_8,1);
								menu_flick_set(app,up - 1,app.itemIdxSta,
									btn_w
									,0);
							}
							else{
								page_window_touch_init(app);
							}
						}
					}
					else if(up == 2)
					{
						menu_flick_set(app,0,app.itemIdxSta,btn_w,1);
					}
					else if(up == 3)
					{
						menu_flick_set(app,pos / btn_w,app.itemIdxSta,btn_w,1);
					}


					if(up == 0)
					{
						// Cursor keys act only when select is not pressed and no character tap
						// happened this frame.
						if((app.joyTrg & _KEY_DIR_SELECT) == 0 && bPos == 0){

							i	= app.itemIdx;

							item_csr_ctrl3(app,4,app.have_item_list_max,2,
								ref app.itemIdx,
								ref app.itemIdxSta);


							// If item_csr_ctrl3 left the cursor in place, held bit 0 leaves the
							// list to the group selector when tabs exist, else to the switcher;
							// held bit 3 goes to the switcher, or to the group selector when the
							// list is empty. Skipped in battle.
							if(i == app.itemIdx){
								if(!app.battle_flg)
								{

									if((app.joyCnt & ((1 << 0))) != 0)
									{
										snd_req_sub(app,KEY_DIR_7,1);
										if(app.selSys == 0 || chr == 2 && app.selSys == 1)
										{
											app.selPos	= 2;
										}
										else{
											app.selPos	= 0;
										}
									}
									else if((app.joyCnt & (1 << 3)) != 0)
									{
										snd_req_sub(app,KEY_DIR_7,1);
										if(app.have_item_list_max > 0){
											app.selPos				= 0;
										}
										else{
											app.selPos				= 2;
										}
									}
								}
							}
						}
					}

					i					= app.itemIdxSta;

					// menu_flick_ctrl slides itemIdxSta; a pending jump index and optional cursor
					// are consumed and reset to -1, otherwise the cursor moves as far as the page
					// start did, so start 0 to 8 takes cursor 3 to 11.
					flg					= menu_flick_ctrl(app,ref app.itemIdxSta,btn_w);
					if(flg != 0){
						if(app.menu_flick_jump_idx >= 0){
							app.itemIdx			= app.itemIdxSta		= app.menu_flick_jump_idx;
							if(app.menu_flick_jump_csr >= 0){
								app.itemIdx		= app.menu_flick_jump_csr;
							}
							app.menu_flick_jump_idx	= -1;
							app.menu_flick_jump_csr	= -1;
						}
						else{
							app.itemIdx			+= (app.itemIdxSta - i);
						}

						// The cursor is then clamped to the last item, so 11 in a 10-item list
						// becomes 9.
						if(app.itemIdx >= app.have_item_list_max){
							app.itemIdx		= app.have_item_list_max - 1;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Menu_stat_skill_draw スクリプト。
	/// </summary>
	private void menu_stat_skill_draw(GameLib app)
	{
		int		i,j;
		int[]	column_pos	= new int[]{732,779,826,873};

		int chr = app.scr_hensu[269 + app.show_chr];

		// In battle the skill list is drawn with mode 1 and no party panel; outside battle mode 4
		// is used and the panel is drawn unless mnuFlg bit 13 is set.
		if(app.battle_flg){

			if(app.bcombo_list_show == 0){
				chr_skill_draw(app,1);
			}
			else{
				menu_bcombo_draw(app);
			}

		}
		else{

			if(app.bcombo_list_show == 0){

				chr_skill_draw(app,4);

				if((app.mnuFlg & (1 << 13)) == 0){
					sbyte pp	= app.show_chr;
					i		= pp;
					j		= pp;

					// The first index becomes -1 when focus is off the switcher or sys_save at
					// KEY_DIR_17 is zero; the second index is always show_chr.
					if(app.selPos != 0 || app.sys_save[KEY_DIR_17] == 0)
					{
						i	= -1;
					}

					party_stat_draw(app,
						i,j,1,1,
						0,1);
				}
			}
			else{
				menu_bcombo_draw(app);
			}
		}
	}

	/// <summary>
	/// Menu_stat_skill_ret スクリプト。
	/// </summary>
	private void menu_stat_skill_ret(GameLib app)
	{

		// Leaving combo mode first restores the four cursors saved by menu_stat_skill_init, so the
		// checks below use the caller's values.
		if(app.bcombo_list_show != 0){
			app.selEqu			= app.bcombo_work_bk[0];
			app.selOpt			= app.bcombo_work_bk[1];
			app.selSys			= app.bcombo_work_bk[2];
			app.selOptSta		= app.bcombo_work_bk[3];

			app.bcombo_list_show = 0;
		}

		app.selPos				= 0;
		// selGrp gets back the value saved in selEqu on entry.
		app.selGrp				= app.selEqu;

		if(japan == true){
			app.menu_title			= "ステータス";
		}
		else{
			app.menu_title			= "Status";
		}
		sel_ctrl_init(app,0,app.selSys,3);		// システムボタン側のカーソル情報戻し

		// The status image is rebuilt only when the shown character differs from the one saved in
		// selOpt on entry.
		if(app.selOpt != app.show_chr){
			menu_stat_img_set(app,app.scr_hensu[269 + app.show_chr]);
		}


		kill_menu();
	}



	/** メニュー関係 初期化関数系 **/

	/// <summary>
	/// 作戦システム init関数
	/// </summary>
	private void menu_tactics_init(GameLib app)
	{
		app.sftKeyChg				= 3;

		app.selSys					= 0;
		app.selGrp					= 0;

		app.sub_cock_draw_cancel_flg	= 1;

		// The row selector has player_max + 1 rows: row 0 applies a tactic to the whole party and
		// row n to party slot n - 1.
		sel_ctrl_sub_init(app,0,app.selSys,app.player_max + 1,1,1);

		app.have_item_list_max	= 0;
		// The tactic list is the fixed indices 0 to 4, matching the five entries of tactics_name
		// in menu_tactics_draw.
		for(int i=0;i<5;i++){
			app.have_item_list[app.have_item_list_max++] = (short)i;
		}

		app.list_camera_cancel	= 0;

		if(japan == true){
			app.menu_title			= "作　戦";
		}
		else{
			app.menu_title			= "Tactics";
		}
	}

	/// <summary>
	/// 作戦システム ctrl関数
	/// </summary>
	private void menu_tactics_ctrl(GameLib app)
	{
		int	i;
		int r = 0;

		// Bits 14 to 19 tap a row; a new row sets r to 2 and reloads the cursor, while the current
		// row sets r to 1 and opens its tactic list below.
		if((app.joyCnt & (_KEY_DIR_SELECT |
						  (1 << 7) | (1 << 6) | (1 << 3) | (1 << 0))) == 0)
		{
			if((app.joyTrg & ((1 << 14)|(1 << 15)|(1 << 16)|(1 << 17)|(1 << 18)|(1 << 19))) != 0)
			{
				i = get_sc_key_idx(app.joyTrg & ((1 << 14)|(1 << 15)|(1 << 16)|(1 << 17)|(1 << 18)|(1 << 19)));

				if(app.selSys != i){

					app.selSys			= i;
					sel_ctrl_sub_init(app,0,app.selSys,app.player_max + 1,1,1);
					snd_req_sub(app,KEY_DIR_7,1);

					r			= 2;
				}
				else{
					r			= 1;
				}
			}
		}

		if(r == 2)
		{
			tactics_cur_init(app);
		}

		// selGrp 0 means the row selector has focus, 1 the tactic list.
		if(app.selGrp == 0){

			if(r != 2)
			{
				if((app.joyTrg & _KEY_DIR_SELECT) != 0
					|| r == 1)
				{
					snd_req_sub(app,KEY_DIR_8,1);
					app.selGrp			= 1;
					tactics_cur_init(app);
				}
				else if(r == 0){
					i					= app.selSys;
					app.selSys			= sel_ctrl(app);

					if(i != app.selSys)
					{
						// When sel_ctrl wraps from row 0 to the last row with bit 0, or from the
						// last row to row 0 with bit 3, selOptSta and selOpt are cleared instead
						// of loading the row's tactic.
						if(i == 0 && app.selSys == app.player_max && ((app.joyTrg & (1 << 0)) != 0)
							|| (i == app.player_max && app.selSys == 0 && ((app.joyTrg & (1 << 3)) != 0)
							))
						{
							app.selOptSta	= 0;
							app.selOpt		= 0;
						}
						else
						{
							tactics_cur_init(app);
						}
					}
				}
			}
		}
		else{
			if(r == 0){

				// item_list_ctrl updates the cursor over the five tactics, starting from
				// itemIdxSta.
				app.itemIdx					= item_list_ctrl(app,app.itemIdx,app.itemIdxSta,0,5
					,
						0
					);

				if((app.joyTrg & _KEY_DIR_SELECT) != 0
					)
				{
					int	n;

					snd_req_sub(app,KEY_DIR_8,1);

					// Row 0 writes the chosen index for every party member; another row writes it
					// only for slot selSys - 1, so selSys 2 stores at 1013 plus the value read at
					// 270.
					if(app.selSys == 0){
						for(i = 0;i<app.player_max;i++){
							n						= app.scr_hensu[269 + i];
							app.scr_hensu[1013 + n]	= (short)app.itemIdx;
						}
					}
					else{
						n						= app.scr_hensu[269 + app.selSys - 1];
						app.scr_hensu[1013 + n]	= (short)app.itemIdx;
					}

					app.selGrp				= 0;
				}
				else
				{
					// Key movement and the drag button state are kept in step with itemIdxSta.
					item_csr_ctrl(app,5,app.have_item_list_max,1);
					drag_button_idx_chk(0,app.itemIdxSta);
				}
			}
		}
	}

	/// <summary>
	/// 作戦システム draw関数
	/// </summary>
	private void menu_tactics_draw(GameLib app)
	{

		int	i,j,x,hh;

		// 行動パターン
		string[]	tactics_name =	new string[]{
			japan?"全力で戦え！":"Onslaught",
			japan?"魔法を多用し戦う。":"Goes all out using magic.",
			japan?"攻撃：○　魔法・ビート：◎　アイテム：×":"Attack: ○　Magic/Skill: ◎　Item: ×",
			
			japan?"バランス重視で！":"Balanced Strike",
			japan?"攻守バランス良く戦う。":"Balances attack and defense.",
			japan?"攻撃：○　魔法・ビート：○　アイテム：△":"Attack: ○　Magic/Skill: ○　Item: △",

			japan?"殴りに専念しろ！":"Pulverize",
			japan?"物理攻撃のみで戦う。":"Uses only physical times.",
			japan?"攻撃：◎　魔法・ビート：×　アイテム：×":"Attack: ◎　Magic/Skill: ×　Item: ×",

			japan?"体力に気をつけろ！":"Life Watcher",
			japan?"ＨＰを良くみて、戦う。":"Fights while watching HP.",
			japan?"攻撃：△　魔法・ビート：○　アイテム：○":"Attack: △　Magic/Skill: ○　Item: ○",

			japan?"防御に徹せよ！":"Defender",
			japan?"攻撃せず、防御・回復に徹する。":"Manages recovery and defense.",
			japan?"攻撃：×　魔法：○　ビート：×　アイテム：○":"Attack: ×　Magic: ○　Skill: ×　Item: ○",
		};

		int[]		tactics_w	= new int[]{2,3,4,5,6};

		window_draw(app,6,8,948,74,4,
			1,100);

		// One row per party slot plus the collective row at the top, 92 pixels apart.
		for(i=0;i<app.player_max+1;i++){

			j	= 8;

			hh			= 0;

			__setColor(app,0xffffff);
			setShadowColor(app,0);
			// The selected row is drawn yellow only while selOptSta is nonzero; bit 14 of the draw
			// flags is set for it only while the row selector has focus.
			if(i == app.selSys && app.selOptSta != 0){
				j	|= 1 << 14;
				hh	= 4;

				if(app.selGrp != 0){
					j	&= ~(1 << 14);
				}

				__setColor(app,0xffff00);
			}

			draw_win_cur_area(app,KEY_DIR_11,87 + i * 92,280,86,j,hh,100 ,14 + i) ;

			if(i == 0){

				if(japan == true){
					drawString_sub(app,"一括設定", 45,101 + i * 92, 8);
				}
				else{
					drawString_sub(app,"Collective Settings", 45,101 + i * 92, 8);
				}
			}
			else{
				x	= app.scr_hensu[269 + i - 1];
				drawString_sub(app,get_chr_name(app,x), 45,101 + i * 92, 8);

				if(japan == true){
					// Each tactic takes three strings, so the stored index times 3 picks its name;
					// index 2 reads entry 6.
					drawString_sub(app,tactics_name[app.scr_hensu[1013 + x] * 3], 45,137 + i * 92, 8);
				}
				else{
					drawString_sub(app,tactics_name[app.scr_hensu[1013 + x] * 3], 45,137 + i * 92, 8);
				}
			}
		}

		__setColor(app,0xffffff);
		setHutiColor(app,0);
		if(japan == true){
			drawString_sub(app,"作戦を練るキャラを選んでください。", 480,16,9);
			drawString_sub(app,"行動率　◎高い　〇普通　△低い　×しない",480,46,9);
		}
		else{
			drawString_sub(app,"Choose a tactic for a character.", 480,16,9);
			drawString_sub(app,"Action rate: ◎High　〇Normal　△Low　×None",480,46,9);
		}

		drag_area_set(0,335,37,
			600,530,
			0,
			50,
			5,
			1,
			600,86,0,92);

		// item_list_draw gets -2 while the row selector has focus and -1 while the list does.
		i	= -1;
		if(app.selGrp == 0)
		{
			i	= -2;
		}

		item_list_draw(app,
							335,87,600,86,0,92,


							app.have_item_list,
							tactics_name,
							
							ref app.itemIdxSta,
							
							
							5,
							app.have_item_list_max,
							1,
							app.itemIdx,

							i
							,
							0,
							-1
							);


		if(app.selGrp == 0){

			// The list is covered by a filled rectangle while focus stays on the rows.
			fillRectRGB(335,87,600,458,0x7F000000,0,1);
		}
	}

	/// <summary>
	/// 作戦システム ret関数
	/// </summary>
	private void menu_tactics_ret(GameLib app)
	{
		// Back from the tactic list returns to the row selector; back from the rows restores
		// selSys 1, selMnu 7 and the two-entry system selector, then closes the menu.
		if(app.selGrp != 0){
			app.selGrp			= 0;
			sel_ctrl_sub_init(app,0,app.selSys,app.player_max + 1,1,1);
		}
		else{

			app.selSys					= 1;
			app.sftKeyChg2				= 0;
			app.sub_cock_draw_cancel_flg	= 0;
			app.selMnu					= 7;
			sel_ctrl_sub_init(app,1,app.selSys,2,1,1);


			kill_menu();
		}
	}

	/// <summary>
	/// tactics_cur_init スクリプト。
	/// </summary>
	private void tactics_cur_init(GameLib app)
	{
		// Loads the cursor from the stored tactic of the row's character, or 0 for the collective
		// row, then scrolls the five-entry window so the cursor shows: itemIdx 6 with start 0
		// gives start 2.
		if(app.selSys == 0){
			app.itemIdx				= 0;
		}
		else{
			app.itemIdx				= app.scr_hensu[1013 + app.scr_hensu[269 + app.selSys - 1]];
		}
		if(app.itemIdx >= app.itemIdxSta + 5){
			app.itemIdxSta			= app.itemIdx - 5 + 1;
		}
		else if(app.itemIdx < app.itemIdxSta){
			app.itemIdxSta			= app.itemIdx;
		}

		// The drag button is rebuilt with the list length and the new start so dragging begins
		// from the scrolled position.
		drag_button_init(0,1,
			524,
			100,
			(app.have_item_list_max),5,1,app.itemIdxSta
			);
	}

	/** 装備関係 **/

	/// <summary>
	/// 装備システム Init関数
	/// </summary>
	private void menu_soubi_init(GameLib app)
	{

		app.sftKeyChg				= 3;
		app.sftKeyChg2				= 0;

		// The screen always opens on party slot 0 with focus on the equipment slots (selOptSta 1)
		// and slot 0 selected.
		app.show_chr_sel			= 1;
		app.show_chr				= 0;

		app.show_equ_sel			= 0;
		app.selEqu					= 0;
		app.selAsk					= 0;
		app.genCnt					= 0;

		app.selOptSta				= 1;


		int chr = app.scr_hensu[269 + app.show_chr];

		app.sub_cock_draw_cancel_flg	= 1;


		menu_stat_img_set(app,app.scr_hensu[269 + app.show_chr]);
		if(japan == true){
			app.menu_title			= "装備";
		}
		else{
			app.menu_title			= "Equip";
		}

		app.itemIdx					= 0;
		app.itemIdxSta				= 0;
		// soubi_list_set builds the list for the character of slot 0 and slot selEqu before the
		// handlers are registered.
		soubi_list_set(app,app.scr_hensu[269 + app.show_chr],app.selEqu);


		add_menu(new Delegate(menu_soubi_ctrl),new Delegate(menu_soubi_draw),new Delegate(menu_soubi_ret));
	}

	/// <summary>
	/// 装備システム ctrl関数
	/// </summary>
	private void menu_soubi_ctrl(GameLib app)
	{
		int	chr;
		int	i,r,up;

		int	pos;

		// Navigation table: the row is selEqu (0 to 5) and the columns are up, down, left and
		// right; 6 hands focus to the character switcher, any other value becomes the new selEqu.
		// From slot 0, down gives 4 and up gives 6.
		int[,] winmes_res_ofs	=	new int[,]{
			{	6,	4,	1,	1	},
			{	6,	2,	0,	0	},
			{	1,	3,	0,	0	},
			{	2,	6,	5,	4	},
			{	0,	6,	3,	5	},
			{	0,	6,	4,	3	},
		};

		pos	= app.show_chr;
		// mnuFlg bit 19 marks the confirm dialog; while it is clear, input drives the normal
		// screen, and only when dialogFlg is zero.
		if((app.mnuFlg & (1 << 19)) == 0)
		{
			if(app.dialogFlg == 0)
			{

				r						= 0;
				up						= 0;

				{
					if((app.joyCnt & (_KEY_DIR_SELECT |
									  (1 << 7) | (1 << 6) | (1 << 3) | (1 << 0))) == 0)
					{
						
						if((app.joyTrg & ((1 << 14) | (1 << 15) 
										  |(1 << 16) 
										  |(1 << 17) |(1 << 18) |(1 << 19) 
										)) != 0)
						{
							i = get_sc_key_idx(app.joyTrg &( ((long)1 << 14) | ((long)1 << 15) 
															 |((long)1 << 16) 
															 |((long)1 << 17) |((long)1 << 18) |((long)1 << 19) 
									));

							r						= 1;
						
							// Tapped indices 4 and 5 open the dialog for that command; 0 to 3
							// select a slot, and tapping the selected slot sets up to 1 so it acts
							// like select.
							if(i >= 4)
							{
								snd_req_sub(app,KEY_DIR_8,1);
								app.selAsk			= 1;
								app.selOdr			= 0;
								app.selEqu			= i;
								app.mnuFlg			|= (1 << 19);
							}
							else{
								if(app.selEqu != i)
								{
									app.selEqu			= i;
									snd_req_sub(app,KEY_DIR_7,1);
								}
								else{
									up					= 1;
									r					= 0;
								}
							}
							
						}
						else if((app.joyTrg & ((1 << 24) | (1 << 25) | (1 << 26) | (1 << 27) | (1 << 28))) != 0)
						{
							// Bits 24 to 28 tap party slots: the index minus 10 is the slot, and
							// up 2 lets the switcher branch below run in the same frame.
							i = get_sc_key_idx(app.joyTrg & ((1 << 24) | (1 << 25) | (1 << 26) | (1 << 27) | (1 << 28))) - 10;

							if(app.show_chr != i){
								app.show_chr 	= (sbyte)i;
								up				= 2;
								app.selOptSta	= 1;
							}
						}

					}
					
					if(r == 0){

						// Focus on the character switcher: bits 7 and 6 wrap show_chr, bit 0 jumps
						// to command 4 and bit 3 to slot 0.
						if(app.selOptSta == 0 || up == 2)
						{

							if((app.joyTrg & ((1 << 7))) != 0)
							{
								app.show_chr--;
								if(app.show_chr < 0){
									app.show_chr 	+= app.player_max;
								}
							}
							else if((app.joyTrg & ((1 << 6))) != 0)
							{
								app.show_chr++;
								if(app.show_chr >= app.player_max){
									app.show_chr	= 0;
								}
							}
							else if((app.joyTrg & (1 << 0)) != 0){
								snd_req_sub(app,KEY_DIR_7,1);
								app.selOptSta	= 1;
								app.selEqu		= 4;
							}
							else if((app.joyTrg & (1 << 3)) != 0){
								snd_req_sub(app,KEY_DIR_7,1);
								app.selOptSta	= 1;
								app.selEqu		= 0;
							}


							if(pos != app.show_chr)
							{
								snd_req_sub(app,KEY_DIR_7,1);
							}
						}
						else{

							if((app.joyTrg & _KEY_DIR_SELECT) != 0
								|| up == 1)
							{
								// Select on command 4 or 5 opens the dialog with selOdr 0; on a
								// slot it opens the item sub-menu.
								if(app.selEqu >= 4){
									snd_req_sub(app,KEY_DIR_8,1);
									app.selAsk			= 1;
									app.selOdr			= 0;
									app.mnuFlg			|= (1 << 19);
								}
								else{
									snd_req_sub(app,KEY_DIR_8,1);
									menu_soubi_sub_init(app);
								}
							}
							else
							{
								
								i						= -1;

								if((app.joyCnt & (1 << 0)) != 0){	// 上
									i	= 0;
								}
								else if((app.joyCnt & (1 << 3)) != 0){		// 下
									i	= 1;
								}
								else if((app.joyCnt & (1 << 7)) != 0){		// 左
									i	= 2;
								}
								else if((app.joyCnt & (1 << 6)) != 0){		// 右
									i	= 3;
								}

								if(i >= 0)
								{
									i	= winmes_res_ofs[app.selEqu,i];

									if(i == 6)
									{
										snd_req_sub(app,KEY_DIR_7,1);
										app.selOptSta		= 0;
									}
									else if(i != -1)
									{
										app.selEqu			= i;
										snd_req_sub(app,KEY_DIR_7,1);
									}
								}
							}

						}
					}
				}
			}
		}
		else
		{
			// Dialog mode: selAsk 1 asks, selAsk 2 shows the result until the next confirm.
			r						= 0;

			if((app.joyCnt & (_KEY_DIR_SELECT |
							  (1 << 7) | (1 << 6) | (1 << 3) | (1 << 0)
							)) == 0)
			{
				if(app.selAsk == 1)
				{
					if((app.joyTrg & (((long)1 << 21) | ((long)1 << 22))) != 0)
					{
						i					= get_sc_key_idx(app.joyTrg & (((long)1 << 21) | ((long)1 << 22))) - 7;

						if(app.selOdr != i)
						{
							app.selOdr			= i;

							// With keys a new option only moves the choice; in touch mode the tap
							// also confirms it.
							if(touch_mode == 0)
							{
								snd_req_sub(app,KEY_DIR_7,1);
							}
							else{

								r					= 1;
							}
						}
						else{
							r					= 1;
						}
					}
				}
				else if((app.joyTrg & (_KEY_DIR_9)) != 0){
					r					= 1;
				}


			}

			if((app.joyTrg & (_KEY_DIR_SELECT
							  | _KEY_DIR_SOFT1)) != 0 
				|| r == 1)
			{
				if((app.joyTrg & _KEY_DIR_SELECT)!= 0 
					|| r == 1
					)
				{
					snd_req_sub(app,KEY_DIR_8,1);

					if(app.selAsk == 1)
					{

						// selOdr 0 closes the dialog unchanged; otherwise command 4 runs
						// saikyou_soubi_set for the shown character only and command 5 for each
						// member counted by player_num_get, then moves to selAsk 2.
						if(app.selOdr == 0)
						{
							app.mnuFlg	&= ~(1 << 19);
						}
						else
						{
							if(app.selEqu == 4)
							{
								chr = app.scr_hensu[269 + app.show_chr];

								saikyou_soubi_set(app,chr,0);
							}
							else{
								for(i = 0;i<player_num_get(app);i++){
									chr = app.scr_hensu[269 + i];

									saikyou_soubi_set(app,chr,0);
								}
							}

							app.selAsk			= 2;
						}
					}
					else if(app.selAsk == 2){
						app.mnuFlg	&= ~(1 << 19);
						app.selAsk	= 0;
						app.selOdr	= 0;
					}

				}
				else if((app.joyTrg & _KEY_DIR_SOFT1)!= 0){
					snd_req_sub(app,KEY_DIR_8,1);
					app.mnuFlg	&= ~(1 << 19);
				}
				// Set after every dialog action, whether confirm or cancel.
				app.cptDrw	|= 2;
			}
			else if((app.joyCnt & ((1 << 6)|(1 << 7)))!= 
				0 && app.selAsk == 1){
				snd_req_sub(app,KEY_DIR_7,1);
				// Held bit 6 or 7 flips selOdr between 0 and 1.
				app.selOdr			= (app.selOdr + 1) & 1;

			}
		}
	}

}
