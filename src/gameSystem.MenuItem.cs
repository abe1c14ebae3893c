/*
 * Runs the item menu's input handling and drawing each frame, and sets up the town-warp picker.
 * menu_item_ctrl reads key and touch triggers from app and updates state that menu_item_draw
 * renders each frame: the group (selGrp), cursor (itemIdx), page start (itemIdxSta), weapon
 * discard marks in shop_price_list, and mnuFlg bits. Those bits open the discard prompt (27),
 * target selection (7 or 28) or the world map (20). menu_item_ret backs out of the discard prompt
 * first and closes the menu only when no prompt is open. menu_item_warp_init lists the towns known
 * in the current world and pushes the warp handlers with add_menu.
 */
using System;
using UnityEngine;

public partial class gameSystem
	{
		
		/// <summary>
		/// Handles one frame of input in one of two modes: the discard prompt while bit 27 is set,
		/// or the item list while no target-selection bit or item_chg_flg is set. In any other
		/// state it does nothing.
		/// </summary>
		private void  	menu_item_ctrl( GameLib app)
		{
			int a , mx;
			int ret_se_flg	= 0;
			int csr_move_flg	= 0;
			// Rows times two columns per page; group 1 uses 6, and menu_item_draw picks the same
			// count so paging agrees.
			int item_show_num = 8;
			
			if( app.selGrp == 1)
			{
				item_show_num	= 6;
			}	
			
			// genCnt 0 is the yes/no prompt and nonzero is the follow-up message, so each needs
			// its own input handling.
			if( (app.mnuFlg & (1 << 27)) != 0)
			{
				if( app.genCnt == 0)
				{
					// Touching an answer moves the selection, and in touch_mode it also confirms
					// at once. Touching the answer already selected sets ret_se_flg so the select
					// branch below runs as if the key were pressed.
					if( ( app.joyCnt & 1225L) == 0
					 && (app.joyTrg & 49152L) != 0)
					{
						a = get_sc_key_idx( app.joyTrg & 49152L);
						
						if( app.selAsk != a)
						{
							app.selAsk	= a;
							
							if( touch_mode == 0)
							{
								snd_req_sub( app , 21	, 1);
							}
							else
							{
								ret_se_flg	= 1;
							}
						}
						else
						{
							ret_se_flg	= 1;
						}
					}
					 
					if( (app.joyTrg & _KEY_DIR_SELECT) != 0
					 || ret_se_flg != 0)
					{
						snd_req_sub( app , 22 , 1);
						
						// Answer 1 carries out the discard; answer 0 closes the prompt and leaves
						// the marks as they were.
						if( app.selAsk == 1)
						{
							app.genCnt	= 1;
							
							/*	装備可能一覧更新	*/
							for( a = 0 ; a < app.have_item_list_max ; a ++)
							{
								// A nonzero shop_price_list entry is a mark placed by the group 1
								// toggle; shop_item_list holds the weapon slot for that row.
								if( app.shop_price_list[a] != 0)		//	捨てる
								{
									del_have_wep_item_list( app , app.shop_item_list[a] , 0);
								}
							}
							
							del_have_wep_item_list( app , -1 , 1);	//	捨てた武器は消す
							
							// Rebuilds the weapon list from scratch: each of the 150 slots from
							// scr_hensu[1700] that is not -1 is kept, and its slot index is
							// stored.
							app.have_item_list_max	= 0;
							
							for( a = 0 ; a < 150 ; a ++)
							{
								if( app.scr_hensu[1700 + a] != -1)
								{
									app.shop_item_list[app.have_item_list_max++]	= (short)a;
								}
							}
							
							wep_sort_list( app , app.shop_item_list , 0, app.have_item_list_max);
							
							for( a = 0 ; a < app.have_item_list_max ; a ++)
							{
								// The item id shown is the slot's low byte plus 60, so a slot
								// value of 0x0105 shows item 65. Every mark is cleared so nothing
								// stays selected after the discard.
								app.have_item_list[a]		= (short)((app.scr_hensu[1700 + app.shop_item_list[a]] & 0xff) + 60);
								app.shop_price_list[a]	= 0;
							}
							
							// Keeps the page start valid after the list shrinks. With 6 per page,
							// a list of 13 and a start of 12 gives 13/6*6 = 12, which stays. A
							// list of 12 gives 12, equal to the count and so an empty page, so the
							// start steps back to 6 and the cursor moves up one.
							if( app.have_item_list_max <= 6)
							{
								app.itemIdxSta			= 0;
							}
							else if( app.itemIdxSta + 6 > app.have_item_list_max)
							{
								app.itemIdxSta = (app.have_item_list_max / 6) * 6;
							
								if( app.itemIdxSta == app.have_item_list_max)
								{
									app.itemIdxSta -= 6;
									app.itemIdx--;
								}
							}
								
							// Pulls the cursor onto the last remaining item; when the list is
							// empty the loop does not run.
							while( app.have_item_list_max > 0 && app.itemIdx >= app.have_item_list_max)
							{
								app.itemIdx--;
							}
						}
						else
						{
							// Clears the prompt bit without touching shop_price_list, so the
							// weapons stay marked.
							app.mnuFlg	&= ~( 1 << 27);
							app.use_item_num	= -1;
						}
					}
					else if( (app.joyTrg & 192L) != 0)
					{
						snd_req_sub( app , 21	, 1);
						// The & 1 keeps selAsk toggling between 0 and 1.
						app.selAsk	= (app.selAsk + 1) & 1;
					}
				}
				else
				{
					// The message is dismissed by either key in this mask, which returns to the
					// list.
					if( (app.joyTrg & 17408L) != 0)
					{
						snd_req_sub( app , 22 , 1);
						
						app.mnuFlg	&= ~( 1 << 27);
						app.use_item_num	= -1;
						 
						 
						app.genCnt	= 0;
						 
						// When no weapons are left, focus returns to the group tabs and the
						// five-way group selector is restarted on the current group.
						if( app.have_item_list_max <= 0)
						{
							app.selSys	= 0;
							sel_ctrl_init( app , 1 , app.selGrp , 5);
						}
					}	 
				}		 
			}
			else if( (app.mnuFlg & 0x10000080) == 0 && app.item_chg_flg == 0)
			{
				// Touch input is taken only while none of the keys in this mask are held and the
				// menu is not sliding sideways.
				if( ( app.joyCnt & 1225L) == 0
				 && app.menu_pos_add_x == 0)
				{
					// A touched tab gives the group index. A new group rebuilds the list from
					// item_grp_tbl, resets the cursor and page, and moves focus into the list only
					// when it has items. Group 1 also enables the discard button.
					if( (app.joyTrg & 507904L) != 0)
					{
						a = get_sc_key_idx( app.joyTrg & 507904L);
						
						if( app.selGrp != a)
						{
							snd_req_sub( app , 21	, 1);
							app.selGrp	= a;
					
							app.itemIdx	= 0;
							app.itemIdxSta	= 0;
							item_list_make( app , item_grp_tbl[app.selGrp]);
									
							sel_ctrl_init( app , 1 , app.selGrp , 5);
					
							app.selSys	= 0;
							
							if( app.have_item_list_max > 0)
							{
								app.selSys	= 1;
							}
							
							app.item_dust_flg	= 0;
													
							if( app.selGrp == 1)
							{
								app.item_dust_flg	= 1;		//	捨てる
							}
						}
						else if( app.selSys == 0 && app.have_item_list_max > 0)
						{
							snd_req_sub( app, 22 , 1);
							app.selSys	= 1;
						}

						// Stops the key-driven selector and list code below from handling the same
						// frame again.
						csr_move_flg	= 1;
					}
					else if( (app.joyTrg & 133693440L) != 0)
					{
						// The touch key index minus 5 is the row on the page, and adding
						// itemIdxSta gives the list index. With a page start of 6 and key index 7,
						// that is 7 - 5 + 6 = 8. Touching the row already selected sets ret_se_flg
						// to 1, which acts as select.
						a = get_sc_key_idx( app.joyTrg & 133693440L) - 5 + app.itemIdxSta;
						
						if( app.itemIdx != a)
						{
							snd_req_sub( app , 21	, 1);
							app.itemIdx	= a;
						}
						else
						{
							ret_se_flg	= 1;
						}
						
						app.selSys	= 1;
					}
					else if( (app.joyTrg & 134217728L) != 0)
					{
						// ret_se_flg 2 confirms the weapon discard further down, just as select on
						// the discard button does.
						ret_se_flg	= 2;
					}				
				}				
				
				if( csr_move_flg == 0)
				{
					// With focus on the tabs, sel_ctrl moves between groups. A change rebuilds the
					// list as the touch path does but leaves focus on the tabs.
					if( app.selSys == 0 && app.menu_pos_add_x == 0)
					{
						a	= sel_ctrl( app);
					
						if( a != app.selGrp)
						{
							app.selGrp	= a;
					
							app.itemIdx	= 0;
							app.itemIdxSta	= 0;
							item_list_make( app , item_grp_tbl[app.selGrp]);
							
							app.item_dust_flg	= 0;
													
							if( app.selGrp == 1)
							{
								app.item_dust_flg	= 1;		//	捨てる
							}
						}
						else if( app.have_item_list_max > 0)
						{
							// Key bit 1 enters the list on the bottom row of the page, stepping
							// back two at a time until it is inside the list. With 8 per page, a
							// start of 0 and 5 items: 6 becomes 4. Key bit 8 enters on the first
							// row.
							if( (app.joyTrg & 1L) != 0)
							{
								snd_req_sub( app , 21	, 1);
								app.selSys	= 1;
					
								app.itemIdx	= app.itemIdxSta + item_show_num - 2;
								while( app.itemIdx >= app.have_item_list_max) app.itemIdx -= 2;
							}
							else if( (app.joyTrg & 8L) != 0)
							{
								snd_req_sub( app , 21 , 1);
								app.selSys	= 1;
					
								app.itemIdx	= app.itemIdxSta;
							}
						}
					}
					else
					{
						// mx is the start index of the last page. With 6 per page, 13 items give
						// 12; 12 items give 12, equal to the count, so mx becomes 6.
						mx	= (app.have_item_list_max / item_show_num) * item_show_num;
						
						if( mx == app.have_item_list_max)
						{
							mx	-= item_show_num;
						}

						// menu_flick_chk returns 0 when no flick is under way. The page window
						// reports a tapped page as its number plus one, and the page count is
						// rounded up.
						a	= menu_flick_chk( app , app.itemIdxSta , mx);
												
						if( a == 0)		//	ページ移動
						{
							a	= page_window_touch_ctrl( app , 480 , 184 , KEY_DIR_14 , KEY_DIR_22 , (app.have_item_list_max + item_show_num - 1) / item_show_num , app.itemIdxSta / item_show_num);
					
							if( a > 0)
							{
								if( a - 1 != app.itemIdxSta / item_show_num)
								{
									snd_req_sub( app , 22 , 1);
									
									menu_flick_set( app , a - 1 , app.itemIdxSta , item_show_num , 0);
								}
								else
								{
									// Tapping the page already shown only resets the page window.
									page_window_touch_init( app);
								}
							}
						}
						else if( a == 2)		//	フリック スタート
						{
							menu_flick_set( app , 0 , app.itemIdxSta , item_show_num , 1);									
						}
						else if( a == 3)		//	フリック エンド
						{
							menu_flick_set( app , mx / item_show_num , app.itemIdxSta , item_show_num , 1);
						}
						
						if( a == 0)
						{
							// Select works on the list row, not on the discard button (flag 2),
							// except when it comes from a repeated touch, which also moves focus
							// off the button.
							if( (app.item_dust_flg != 2 && (app.joyTrg & _KEY_DIR_SELECT) != 0) || ret_se_flg == 1)		//	捨てる
							{
								if( app.item_dust_flg >= 2) app.item_dust_flg = 1;
							
								if( app.have_item_list_max > 0) 
								{
									if( app.selGrp == 0)
									{
										app.joy_wait	= 3;
										
										// In battle, kind 27 items can be used only when
										// living_chr_get plus jyogai_chk differs from btl_ply_max.
										// The experience and learning checks must both return
										// nonzero as well.
										if( app.battle_flg)
										{
											if(  item_dat_tbl[app.have_item_list[app.itemIdx]][2] != 27 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 39
											 || living_chr_get( app , 0) + jyogai_chk( app , 0) != app.btl_ply_max)
											{
												if( exp_up_item_use_chk( app , app.have_item_list[app.itemIdx]) != 0
												 && learning_item_use_chk( app , app.have_item_list[app.itemIdx]) != 0)
												{
													// Saves the current battle phase and switches to
													// item targeting (phase 6, command 3). The saved
													// phase is pushed onto ret_btl_pha once targeting is
													// set up. The cursor and page are copied to the Keep
													// fields.
													a	= app.btl_pha;
													
													app.btl_pha	= 6;
													app.btl_com_dat	= 3;
											
													app.tag_set_flg = false;
													
													app.not_flip_cnt = 1;
													app.itemIdxKeep		= app.itemIdx;
													app.itemIdxStaKeep	= app.itemIdxSta;
										
													// Kind 29 goes to phase 7 instead, taking its skill
													// start from column 4 of the effect table.
													if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 29)
													{
														app.area_check	= 0;
														app.btl_pha		= 7;
														app.skillIdxSta	= item_effect_no_tbl[app.have_item_list[app.itemIdx]][4];
														fast_tag_set_sub( app , 1 , 0 , item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
													}
													else
													{
														fast_tag_set_sub( app , 0 , 0 , item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
														btl_alpha_pos_reset( app);
													}
													
													snd_req_sub( app , 22 , 1);
													app.ret_btl_pha[app.ret_btl_pha_idx++]	= a;
								   				}
							   				}
							   			}
										else
										{
											// Ownership is read from scr_flg: ids below 286 use
											// 660 + id, and higher ids use 600 + (id - 286), so id
											// 290 reads scr_flg[604]. Bit 16 of column 0 must also
											// be set for the item to be usable outside battle.
											a	= 660;
											mx	= app.have_item_list[app.itemIdx];
								
											if( app.have_item_list[app.itemIdx] >= 286)
											{
												a	= 600;
												mx	= app.have_item_list[app.itemIdx] - 286;
											}
								
											if( app.scr_flg[a + mx] != 0
										 	 && (item_dat_tbl[app.have_item_list[app.itemIdx]][0] & 16) != 0)
											{
												snd_req_sub( app , 22 , 1);
						 		
								 				app.sftKeyChg2		= 0;
								 				app.max_use_flg		= 0;
						 		
												if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 38 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 40 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 41 || (item_dat_tbl[app.have_item_list[app.itemIdx]][2] >= 6 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 8 || (item_dat_tbl[app.have_item_list[app.itemIdx]][2] >= 18 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 19) || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 62))	//	対象選択が必要
												{
													// Kind 40 is refused when the map_escape_tbl entry
													// for scr_hensu[260] is negative or scr_hensu[264]
													// is nonzero. Kind 38 is refused when scr_flg[183]
													// is set. A refused item shows a dialog.
													if( (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 40 && (map_escape_tbl[app.scr_hensu[260]][0] < 0 || app.scr_hensu[264] != 0))
													 || (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 38 && app.scr_flg[183] != 0))
													{
														app.sftKeyChg	= 0;
														app.dialogFlg	= 2;
						
														if( japan)
														{
															dialog( app , "使用できませんでした｡");
														}
														else
														{
															dialog( app , "Cannot use.");
														}
													}
													else
													{
														// Targeted kinds use mode 2 with a two-choice
														// selector, and bit 7 blocks list input until it
														// ends.
														app.item_use_mode	= 2;
										
														app.selUse	= 0;
														sel_ctrl_init( app , 1 , app.selUse , 2);
														app.mnuFlg			|= 1 << 7;
														
														if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 19)	//	単体
														{
															app.max_use_flg		= 1;
														}
													}
												}
												else if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 43)
												{
													// Kind 43 can be used only when scr_hensu[256] is 0
													// and scr_hensu[299] is not positive. Bit 20 makes
													// menu_item_draw show the world map. The warp menu
													// is pushed with menu_item_draw as its drawer, so
													// the list stays visible behind the map.
													if( app.scr_hensu[256] == 0 && app.scr_hensu[299] <= 0)
													{
														app.mnuFlg |= (1 << 20);
										
														menu_item_warp_init( app , new Delegate( menu_item_draw));
														app.item_use_mode	= 1;
													}
													else
													{
														app.sftKeyChg	= 0;
														app.dialogFlg	= 2;
														
														if( japan)
														{
															dialog( app , "使用できませんでした｡");
														}
														else
														{
															dialog( app , "Cannot use.");
														}
													}
												}
												else
												{								
													// Other kinds pick a party member from player_max
													// choices. Kind 70 sets bit 28 instead of bit 7, and
													// both block list input.
													app.item_use_mode	= 1;
										
													app.selUse	= 0;
													sel_ctrl_init( app , 1 , app.selUse , app.player_max);
										
													if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 70)
													{
														app.mnuFlg			|= 1 << 28;
													}
													else
													{
														app.mnuFlg			|= 1 << 7;
													}
										
													if( item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 19
													 || (item_dat_tbl[app.have_item_list[app.itemIdx]][2] >= 31 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 36)
													 || (item_dat_tbl[app.have_item_list[app.itemIdx]][2] >= 66 && item_dat_tbl[app.have_item_list[app.itemIdx]][2] <= 69)
													 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 37 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 71)	//	単体
													{
														app.max_use_flg		= 1;
													}
												}
								
												// Remembers which item is being used, because the
												// cursor may change while a target is chosen.
												app.use_item_num		= app.have_item_list[app.itemIdx];
												app.use_item_wait_cnt	= 0;
												app.last_cur_col		= app.cur_col;
												app.max_use_mode		= 0;
											}
										}
									}
									else if( app.selGrp == 1)
									{
										// Weapons have no use action here; select only marks or
										// unmarks the row for discarding.
										snd_req_sub( app , 22 , 1);
									
										if( (item_dat_tbl[app.have_item_list[app.itemIdx]][0] & 64) != 0)	//	捨てられない
										{
											app.sftKeyChg	= 0;
											app.dialogFlg	= 2;
						
											if( japan)
											{
												dialog( app , "このアイテムは捨てられません｡");
											}
											else
											{
												dialog( app , "Cannot discard.");
											}
										}
										else
										{
											// (x + 1) & 1 flips the mark between 0 and 1.
											app.shop_price_list[app.itemIdx]	= (short)((app.shop_price_list[app.itemIdx] + 1) & 1);
										}
									}
								}
							}
							else
							{
								// A discard needs focus on a non-empty weapon list and either
								// select on the discard button or the ret_se_flg 2 key. The prompt
								// opens only when the scan finds at least one marked row.
								if( (app.selGrp == 1 && app.selSys == 1 && app.have_item_list_max > 0 && ((app.item_dust_flg == 2 && (app.joyTrg & _KEY_DIR_SELECT) != 0) || ret_se_flg == 2)))		//	武器決定
								{
									a	= 0;
									
									while( a < app.have_item_list_max)
									{
										if( app.shop_price_list[a] != 0) break ;
										
										a ++;
									}
									
									if( a < app.have_item_list_max)
									{
										snd_req_sub( app , 22 , 1);
									
										app.mnuFlg				|= (1 << 27);
								
										app.use_item_num		= app.have_item_list[app.itemIdx];
										app.selAsk				= 0;
									}
								}
								else
								{									
									// Saves the cursor so that an unchanged value afterwards means
									// item_csr_ctrl3 hit an edge. Then the held keys move focus
									// between the list, the discard button and the tabs.
									a	= app.itemIdx;
									
									if( app.item_dust_flg != 2)		//	捨てる選択中
									{
										// item_csr_ctrl3 is given the row count (half the page)
										// and a column count of 2.
										item_csr_ctrl3( app , item_show_num / 2 , app.have_item_list_max , 2 , ref app.itemIdx , ref app.itemIdxSta);
									}
								
							 		if( a == app.itemIdx)		//	移動
							 		{
											if( app.battle_flg == false)
											{
										 		if( (app.joyCnt & 1L) != 0)
										 		{
													snd_req_sub( app , 21	, 1);
										
										 			// From the discard button, key bit 1 returns to the
										 			// bottom row of the page. From the list, it moves to
										 			// the button when group 1 has one, and otherwise
										 			// focus returns to the tabs.
										 			if( app.item_dust_flg == 2)		//	捨てる
										 			{
										 				app.item_dust_flg	= 1;
										 				app.itemIdx	= app.itemIdxSta + item_show_num - 2;
										 				while( app.itemIdx >= app.have_item_list_max) app.itemIdx -= 2;
										 			}
										 			else if(  app.item_dust_flg == 1)	//	捨てるボタン
										 			{
										 				app.item_dust_flg	= 2;	//	捨てる
										 			}
										 			else
										 			{
										 				app.selSys		= 0;
										 			}
									 			}
									 			else if( (app.joyCnt & 8L) != 0)
									 			{
													snd_req_sub( app , 21 , 1);
										
										 			if(  app.item_dust_flg == 1)	//	捨てるボタン
										 			{
										 				app.item_dust_flg	= 2;	//	捨てる
										 			}
										 			else if( app.item_dust_flg == 2)		//	捨てる
										 			{
										 				app.item_dust_flg	= 1;
										 				app.itemIdx	= app.itemIdxSta;
										 			}
										 			else
										 			{
										 				app.selSys		= 0;
										 			}
									 			}							
												else if( app.item_dust_flg == 2 && (app.joyCnt & 192L) != 0)	//	捨てる、捨てる決定
												{
													snd_req_sub( app , 21	, 1);
													
													app.item_dust_flg	= 1;	//	捨てる
												
													app.selSys	= 0;
												}
											}
											else
											{
										 		// In battle there are no tabs or button, so the
										 		// cursor wraps inside the list instead.
										 		if( (app.joyCnt & 1L) != 0)
										 		{
													snd_req_sub( app , 21	, 1);
													app.itemIdx	= app.itemIdx + item_show_num - 2;
													while( app.itemIdx >= app.have_item_list_max) app.itemIdx -= 2;
												}
										 		else if( (app.joyCnt & 8L) != 0)
										 		{
													snd_req_sub( app , 21	, 1);
													// Jumps to the first row of the page in the same
													// column. A page start of 8 and cursor 13 give 8 +
													// 13 % 2 = 9.
													app.itemIdx	= app.itemIdxSta + app.itemIdx % 2;
												}
											}
							 		}
							 	}
							}
						}
						
				
						// menu_flick_ctrl moves itemIdxSta during a page scroll and returns
						// nonzero while it runs.
						a	= app.itemIdxSta;
					
						ret_se_flg	= menu_flick_ctrl( app , ref app.itemIdxSta , item_show_num);

						if( ret_se_flg != 0)	//	スクロール中
						{
							if( app.menu_flick_jump_idx >= 0)
							{
								// A pending page jump snaps the page start and cursor to its
								// target, optionally places the cursor at jump_csr, and then
								// clears both fields to -1.
								app.itemIdx	= app.itemIdxSta	= app.menu_flick_jump_idx;
								
								if( app.menu_flick_jump_csr >= 0)
								{
									app.itemIdx	= app.menu_flick_jump_csr;													
								}
            	
           	 					app.menu_flick_jump_idx	= -1;
           	 					app.menu_flick_jump_csr	= -1;													
							}							
							else
							{
								// Shifts the cursor by as much as the page start moved, so it
								// stays on the same row of the page.
								app.itemIdx	+= app.itemIdxSta - a;
							}
			
							if( app.itemIdx >= app.have_item_list_max) app.itemIdx	= app.have_item_list_max - 1;
						}
					}
				}
			}			
		}
		
		//menu item system
		private void menu_item_draw(GameLib app)
		{
			
			int head;
			int tail;
			int top;
			int base_;
			int s;
			// Layout for the list: group 1 has 6 rows at different positions, and check_col 9 is
			// passed to item_list_draw2. The five tab patterns are listed in group order.
			int item_show_num	= 8;
			int sp_y;
			int[] item_ptn_tbl		= new int[]{118,119,120,122,121};
			sp_y	= 86;
			
			int y_2 = 383;
			int width	= 74;
			int x_2 = 404;
			int y	= 80;
			int check_col	= 0;
			
			if( app.selGrp == 1)
			{
				item_show_num	= 6;
				sp_y	= 39;
				
				y_2 = 430;
				width	= 102;
				x_2 = 450;
				y	= 111;
				
				check_col	= 9;
			}
			
			if( app.battle_flg)							//	戦闘中
			{
				// In battle only the first tab image is drawn, with no tabs or discard button.
				draw_ptn_sub2( app ,  (item_ptn_tbl[0]), 448, 559, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0 );
			}
			else
			{			
				//	メニュー文字
				for( head = 0 ; head < item_ptn_tbl.Length ; head ++)
				{
					tail	= 100;
					top	= 100;
					base_	= 268;
					s	= 20;
					
					// Tabs sit 95 pixels apart from x = 268. The selected tab gets a window behind
					// it. When sys_save[31] is set and focus is on the tabs, its tint pulses,
					// using a dialog-timed variant while a dialog is open.
					if( head == app.selGrp)
					{
						if( app.sys_save[31] != 0 && app.selSys == 0)
						{
							if( app.dialogFlg == 0)
							{
								tail = icade_col_par_get();
							}
							else
							{
								tail = icade_col_par_get_sub( 1 , app.diaTim);
							}
						}
						window_draw( app , base_ + head * 95 - 6 , s - 6 , 80 , 80 , 256 , 11 , 100);
					}
					
					draw_ptn_sub2( app , item_ptn_tbl[head] , base_ + head * 95 , s , top , top , 0 , 100 , tail , 0 , 0, 0 , 0 , 0 , 0);
					
					// Tab touch zones (keys 14 + group) are registered only when no menu bit in
					// the mask is set, no dialog is open and the menu is not sliding.
					if( (app.mnuFlg & 403710080) == 0 && app.dialogFlg == 0 && app.menu_pos_spd_x == 0)
					{
						sys_key_req( 14 + head , base_ + head * 95 , s , get_ptn_width( app , item_ptn_tbl[head]) * top / 100 , get_ptn_height( app , item_ptn_tbl[head]) * top / 100 , 1 , 2);
					}
				}
				
				
				// The discard button is drawn for group 1 once item_dust_flg is nonzero. It is
				// highlighted in yellow when focus is on it and sys_save[31] is set, and it is
				// grey when the scan below finds no marked weapon.
				if( app.selGrp == 1 && app.item_dust_flg != 0)
				{
					
					__setColor( app , 16777215);
					
					setShadowColor( app , 0 );
					
					
					top = 8;
					tail	= 0;
					
					if( app.sys_save[31] != 0 && app.item_dust_flg == 2 && app.selSys != 0)
					{
						top |= 1 << 14;
						
						if( (app.mnuFlg & 1 << 27) != 0)
						{
							top = 8;
						}
						
						tail	= 4;
						
						__setColor( app , 16776960);
					}
					
					base_ = 0;
					
					if( (app.mnuFlg & 1 << 27) == 0)
					{
						base_ = 27;
					}
					
					for( head = 0 ; head < app.have_item_list_max ; head ++)
					{
						if( app.shop_price_list[head] != 0) break ;
					}
					
					if( head >= app.have_item_list_max)
					{
						__setColor( app , 9737364);	// 0x00949494	薄いグレー
					}
					
					draw_win_cur_area( app , 39 , 20 , 200 , 70 , top , tail , 100 , base_);
					
					if( japan)
					{
						drawString_sub( app , "捨てる" , 139 , 42, 9);
					}
					else
					{
						drawString_sub( app , "Discard" , 139 , 42, 9);
					}
				}
			}			
			
			// The page indicator shows the jump target while a jump is pending, otherwise the
			// current page with the slide offset. The page count is rounded up, so 13 items at 6
			// per page give 3 pages.
			if( app.menu_flick_jump_idx >= 0)
			{
				page_window_draw( app , 480 , 184 - 6 , KEY_DIR_14 , KEY_DIR_22 , (app.have_item_list_max + item_show_num - 1) / item_show_num , app.menu_flick_jump_idx / item_show_num, 0 , 960);
			}
			else
			{
				page_window_draw( app , 480 , 184 - 6 , KEY_DIR_14 , KEY_DIR_22 , (app.have_item_list_max + item_show_num - 1) / item_show_num , app.itemIdxSta / item_show_num , app.menu_pos_add_x , 960);
			}
			
			window_draw( app , 6 , 74 + 22 , 1024 - 76 , 74 , 4 , 1 , 100);
			
			drag_area_set( 0 , -screen_ofx , -screen_ofy , screen_width , screen_height , 0 , 0 , 0 , 0 , 0 , 0 , 0 , 0);
			
			// head is the item whose description is shown, or -1 for none. It uses the same
			// ownership mapping as the controller, or ids 60 to 171 for weapons, which matches the
			// +60 offset used when building the weapon list.
			head	= -1;
			if( (app.mnuFlg & 1 << 27) == 0)
			{
				if( app.have_item_list_max > 0)
				{
					if( (app.selGrp != 1 && ((app.have_item_list[app.itemIdx] < 286 && app.scr_flg[660 + app.have_item_list[app.itemIdx]] != 0) || (app.have_item_list[app.itemIdx] >= 286 && app.scr_flg[600 + app.have_item_list[app.itemIdx] - 286] != 0))) || (app.selGrp == 1 && app.have_item_list[app.itemIdx] >= 60 && app.have_item_list[app.itemIdx] < 172))
					{
						// While a target is being chosen, the description follows the item in use
						// rather than the cursor.
						if( (app.mnuFlg & (1 << 7)) == 0)
						{
							head	= app.have_item_list[app.itemIdx];
						}
						else
						{
							head	= app.use_item_num;
						}
					}
				}
				else if( app.use_item_num > 0)
				{
					head	= app.use_item_num;
				}
			}
			else
			{
				if( app.have_item_list_max > 0)
				{
					head = app.have_item_list[app.itemIdx];
				}
			}
			
			// Each item has two description lines at indexes id * 2 and id * 2 + 1, so item 5 uses
			// entries 10 and 11.
			if( head >= 0 && head < 344 && app.selSys != 0 && app.menu_pos_spd_x == 0)
			{
				__setColor( app , 16777215);
				
				setShadowColor( app , 0 );
				
				if( app.item_dust_flg == 2)
				{
					if( japan)
					{
						drawString_sub( app , "選択した武器を捨てます。" , 480 , 111 - 6, 9);
					}
					else
					{
						drawString_sub( app , "Discards selected weapons." , 480 , 111 - 6, 9);
					}
				}
				else
				{
					for( tail = 0 ; tail < 2 ; tail ++)
					{
						if( japan)
						{
							drawString_sub( app , get_quest_setumei_chg( app , item_setumei_tbl[(head << 1) + tail]) , 480 , 111 + tail * 32 - 6, 9);
						}
						else
						{
							drawString_sub( app , get_quest_setumei_chg( app , e_item_setumei_tbl[(head << 1) + tail]) , 480 , 111 + tail * 32 - 6, 9);
						}
					}
				}
			}
			
			
			// head is reused as the list state: 2 while a sub-mode is open, 1 while focus is on
			// the tabs or the discard button, and otherwise 0.
			head	= 0;
			if( (app.mnuFlg & 1 << 7) != 0 || (app.mnuFlg & 1 << 20) != 0 || ((app.mnuFlg & 1 << 27) != 0 && app.sys_save[31] == 0))
			{
				head = 2;
			}
			else if( app.selSys == 0 || app.item_dust_flg == 2)
			{
				head	= 1;
			}
			
			if( japan)
			{
				item_list_draw2( app , sp_y , 215 , y_2 , width , x_2 , y , app.have_item_list , item_nam_tbl , app.itemIdxSta , item_show_num , app.have_item_list_max , 2 , app.itemIdx , head , check_col , 0 , 19);
			}
			else
			{
				item_list_draw2( app , sp_y , 215 , y_2 , width , x_2 , y , app.have_item_list , e_item_nam_tbl , app.itemIdxSta , item_show_num , app.have_item_list_max , 2 , app.itemIdx , head , check_col , 0 , 19);
			}
			
			// Scroll arrows appear only with more than one page and when no mask bit (7, 27 or 28)
			// is set. sysTim/4 % 4 makes them bob by up to 3 pixels.
			if( app.have_item_list_max > item_show_num && (app.mnuFlg & 402653312) == 0 && app.item_chg_flg == 0 && app.selSys != 0 && app.item_dust_flg != 2)
			{
				draw_ptn_sub2( app , 328 , 10 - app.sysTim / 4 % 4 , 288 , 100 , 100 , 0 , 70 , 100 , 0 , 0 , 0 , 0 , 0 , 0 );
				sys_key_req( KEY_DIR_SC_UP , 10 , 283 , 50 , 60 , 1 , 2);
				
				draw_ptn_sub2( app , 329 , 900 + app.sysTim / 4 % 4 , 288 , 100 , 100 , 0 , 70 , 100 , 0 , 0 , 0 , 0 , 0 , 0 );
				sys_key_req( KEY_DIR_SC_DN , 900 - 5 , 283 , 50 , 60 , 1 , 2);
			}
			
			
			
			if( (app.mnuFlg & (1 << 20)) != 0)			//	世界地図表示
			{
				world_map_show( app);
				
				if( app.efe_draw_flg != 0)
				{
					efe_draw( app);
				}
			}
			else if( (app.mnuFlg & (1 << 27)) != 0)
			{
				// The prompt dims the whole screen with a half-transparent black fill before
				// drawing the question or the message.
				fillRectRGB( 0 , 0 , 960 , 640 , 0x7f000000 , 0 , 1);
				
	 			if( app.genCnt == 0)
	 			{
					if( japan)
					{
			 			sel_window_draw( app , 8 , 234 - 29 , menu_sel_str_tbl[24] , menu_sel_ans_str_tbl[24] , 2 , app.selAsk , 14 , 0);
			 		}
					else
					{
			 			sel_window_draw( app , 8 , 234 - 29 , e_menu_sel_str_tbl[24] , e_menu_sel_ans_str_tbl[24] , 2 , app.selAsk , 14 , 0);
			 		}
	 			}
		 		else
		 		{
		 			window_draw( app , 8 , 234 - 29 , 1024 - 80 , 260 - 30 , 8 , 5 , 100);
			
		 			__setColor( app , 16777215);
					
					setShadowColor( app , 0 );
			
		 			if( japan)
		 			{
		 				drawString_sub( app , "武器を捨てました。", 480 , 328 - 21 , 9);
		 			}
		 			else
		 			{
		 				drawString_sub( app , "Discarded.", 480 , 328 - 21 , 9);
		 			}
					
					draw_ptn( app, 281 , 902 , 355 + app.sysTim / 4 % 5);
					
					// The message registers key 14 over the whole screen, so a touch anywhere can
					// dismiss it.
					sys_key_req( 14 , -screen_ofx , -screen_ofy , screen_width , screen_height , 1 , 2);
				}
			}
		}
		
		
		/// <summary>
		/// Cancel handler. While the discard prompt is open it only closes the prompt and keeps the
		/// marks. Otherwise it returns focus to the main menu selector, resets the title, flags
		/// resources for unloading and closes this menu.
		/// </summary>
		private void menu_item_ret(GameLib app)
		{
			if( (app.mnuFlg & (1 << 27)) == 0)
			{
				app.selSys			= 0;
															
				sel_ctrl_sub_init( app , 2 , app.selMnu , 12 , 6 , 1);
											
				app.sftKeyChg2		= 0;
											
				app.item_dust_flg	= 0;
	 
				if( japan)
				{
					app.menu_title	= "MENU";
				}
				else
				{
					app.menu_title	= "Menu";
				}
	 			GSYS.res_unload_req_flg	= 1;
	 			kill_menu();
 			}
 			else
 			{
 				app.mnuFlg	&= ~(1 << 27);
 				
 				app.use_item_num	= -1;
 			}
		}
		
		
		/// <summary>
		/// Sets up the warp picker while the cursor is still on the return item, whose name becomes
		/// the title. genCnt 3 and selOpt 0 are the picker's starting state.
		/// </summary>
		private void menu_item_warp_init(GameLib app, Delegate func_draw )
		{
			int a , b , c;
			
			world_map_show_init( app);
			
			app.genCnt	= 3;
			app.genFlg	= 0;
			app.selOpt	= 0;
			app.not_flip_cnt	= 1;
			
			if( japan)
			{
				app.menu_title	= item_nam_tbl[app.have_item_list[app.itemIdx]];
			}
			else
			{
				app.menu_title	= e_item_nam_tbl[app.have_item_list[app.itemIdx]];
			}
			
			app.mnuMax		= 0;
			
			// shop_item_list and menu_one_page_data are reused as the town id and name lists, with
			// mnuMax as the count.
			c	= get_now_world( app);
			
			for( a = 0 ; a < mini_map_town_point[c].Length ; a ++)
			{
				for( b = 0 ; b < 2 ; b ++)
				{
					// A town is listed when either of its two map bits (skipping negative entries)
					// is set in the bit field that starts at scr_hensu[312]. The break keeps a
					// town from being added twice.
					if( map_bit_tbl[mini_map_town_point[c][a]][b] >= 0)
					{
						if( sint_bit_get( app , app.scr_hensu , 312 , 3 , map_bit_tbl[mini_map_town_point[c][a]][b] + 1) != 0)
						{
							app.shop_item_list[app.mnuMax]	= (short)mini_map_town_point[c][a];
						
							if( japan)
							{
								app.menu_one_page_data[app.mnuMax ++]	= mini_map_str[mini_map_town_point[c][a]];
							}
							else
							{
								app.menu_one_page_data[app.mnuMax ++]	= e_mini_map_str[mini_map_town_point[c][a]];
							}
							
							break ;
						}
					}
				}
			}
			
			// The drum roll shows the collected towns; then the warp controller and return handler
			// are pushed together with the drawer passed in.
			dram_roll_init( 0 , 1 , 300 , 217 + 45 , app.shop_item_list , app.menu_one_page_data , null , 300 , 60 , app.mnuMax , 5 , -2 , 2);
			
			add_menu( new Delegate( menu_item_warp_ctrl), func_draw, new Delegate( menu_item_warp_ret));
		}
	}
