/*
 * Runs the shop screen's input by moving a state machine kept in app.shop_sel_flg: 0 is browsing
 * the list, 1, 2, 4 and 8 pick a quantity, those values plus 10 ask for confirmation, and 21 or
 * more shows a result until a key returns to 0. select_shop_item reads pressed bits (joyTrg) and
 * held bits (joyCnt), fills the per-row shop_buy_num_list, shop_price_list and shop_all_price, and
 * on confirmation adds or removes goods and settles the total against the balance the shop mode
 * uses. After a sale it rebuilds the sell list and clamps the cursor and page start, which all
 * live on app and are shared with the drawing and helper methods. menu_page_up and menu_page_down
 * wrap a paged cursor, del_com_str splits text around %-marked spans, and menu_proc runs a small
 * menu that returns the chosen index.
 */
using UnityEngine;
									
public partial class gameSystem
{


	/// <summary>
	/// Copies msg into ret_msg with every %...% span removed, and into ret_msg2 with the opening %
	/// and the span text kept but the closing % dropped. For example, "A%b%C" gives "AC" and
	/// "A%bC". An unclosed % sends the rest of msg only to ret_msg2.
	/// </summary>
	private void del_com_str(gameSystem.GameLib app, System.Text.StringBuilder ret_msg, System.Text.StringBuilder ret_msg2, string msg)
	{
		{
			int a;
			int up;
			int b;
			b = msg.Length;
			a = 0;
			for (; a < b; a++)
			{
				if (msg[a] == '%')
				{
					ret_msg2.Append(msg.Substring(a, 1));
					a++;
					for (; a < b; a++)
					{
						if (msg[a] == '%')
						{
							break;
						}
						ret_msg2.Append(msg.Substring(a, 1));
					}
				}
				else
				{
					ret_msg.Append(msg.Substring(a, 1));
					ret_msg2.Append(msg.Substring(a, 1));
				}
			}
		}
	}

	/// <summary>
	/// One pass of shop input; state, cursor and lists are read from and written back to app, and
	/// sounds are requested as entries change.
	/// </summary>
	private void select_shop_item(gameSystem.GameLib app, int mode)
	{
		sbyte a = app.shpFlg;
		int b;
		int c;
		int d;
		int up,uv,uaa;
		int e = 0;
		int f = 0;
		int g = 0;
		int h = 2;
		int i = KEY_DIR_SC_UP;
		int l = 5;
		int p = 96;
		// r is the number of rows per page, used for page starts and cursor jumps.
		int r = 6;
		int u = KEY_DIR_6;
		int v = 0;
		int uab;
		int w;
		int uac;
		// x is a touch confirm: 1 means the already-selected entry was tapped again and is treated
		// as a select, and 10 means a group button was tapped in weapon selling.
		int x = 0;
		int y;
		int z;
		// The page-control arguments are 28 and 36, except that sell types other than 0 in shop
		// mode 1 use 21 and 26.
		int ah = KEY_DIR_14;
		int @as = KEY_DIR_22;
		if (app.shop_mode == 1 && app.shop_sell_type != 0)
		{
			ah = KEY_DIR_7;
			@as = KEY_DIR_12;
		}
		// Bit 4096 of cptDrw is set on every pass and cleared only when the shop is left, in the
		// cancel branch below.
		app.cptDrw |= 4096;
		if (app.dialogFlg == 0)
		{
			// Touch bits are read only while none of the held bits in 1225 are down, so held keys
			// and taps do not mix.
			if ((app.joyCnt & 1225L) == 0L)
			{
				if (app.shop_sel_flg == 0 && app.menu_pos_spd_x == 0)
				{
					// In weapon selling (mode 1, sell type 0) a tap on a group button stores its
					// index minus 10 in selGrp, and x = 10 makes the list code run that group's
					// action.
					if (app.shop_mode == 1 && app.shop_sell_type == 0 && (app.joyTrg & 50331648L) != 0L)
					{
						b = get_sc_key_idx(app.joyTrg & 50331648L) - 10;
						if (app.selGrp != b)
						{
							app.selGrp = b;
							x = 10;
						}
						else
						{
							x = 10;
						}
					}
				}
				else
				{
					// Quantity states: a tap moves the two-choice selector, and a tap on the
					// choice already chosen confirms.
					if (app.shop_sel_flg < 11)
					{
						if ((app.joyTrg & 49152L) != 0L)
						{
							b = get_sc_key_idx(app.joyTrg & 49152L);
							if (app.selMnu != b)
							{
								app.selMnu = b;
								sel_ctrl_init(app, 1, app.selMnu, 2);
								if (touch_mode == 0)
								{
									snd_req_sub(app, KEY_DIR_7, 1);
								}
								else
								{
									x = 1;
								}
							}
							else
							{
								x = 1;
							}
						}
					}
					else
					{
						// Confirmation states 11 to 20: a tap sets the answer directly and
						// confirms it at once.
						if (app.shop_sel_flg < KEY_DIR_7)
						{
							if ((app.joyTrg & 49152L) != 0L)
							{
								app.selAsk = get_sc_key_idx(app.joyTrg & 49152L);
								x = 1;
							}
						}
					}
				}
			}
			// The SOFT1 bit steps back one level. From browsing it leaves the shop, from a
			// confirmation it returns to the quantity state (minus 10), from a quantity state it
			// returns to the list and clears that row, and from a result state it goes to 0.
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L && app.menu_pos_spd_x == 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				if (app.shop_sel_flg < KEY_DIR_7)
				{
					if (app.shop_sel_flg == 0)
					{
						if (app.shop_mode == 8)
						{
							app.selItm = 1;
							app.sftKeyChg = 3;
							if (app.kakin_shop_flg != 0)
							{
								app.selMnu = 11;
							}
						}
						else
						{
							// When scr_hensu[276] is 3 the shop closes by setting it back to 1.
							// Otherwise modes 2 to 7 write 32 to scr_hensu[3] and the rest write
							// 25, and mode 1 also sets scr_flg[26].
							if (app.scr_hensu[276] == 3)
							{
								app.scr_hensu[301] = 0;
								app.scr_hensu[276] = 1;
								app.not_flip_cnt = 1;
							}
							else
							{
								if (app.shop_mode == 4 || app.shop_mode == 5 || app.shop_mode == 6 || app.shop_mode == 7 || app.shop_mode == 3 || app.shop_mode == 2)
								{
									app.scr_hensu[3] = KEY_DIR_18;
									app.scr_hensu[0] = 1;
									app.not_flip_cnt = 3;
								}
								else
								{
									app.scr_hensu[3] = KEY_DIR_11;
									app.scr_hensu[0] = 1;
									app.not_flip_cnt = 3;
									app.shop_sel_wait = 3;
									app.scr_flg[KEY_DIR_12] = 0;
									if (app.shop_mode == 1)
									{
										app.scr_flg[KEY_DIR_12] = 1;
									}
								}
							}
						}
						app.map_rewrite_flg = 1;
						app.cptDrw &= -4097;
					}
					else
					{
						// Weapon selling has no quantity state, so its confirmation state 12 goes
						// straight back to 0. From that path selOdr is also cleared, unless
						// sys_save[31] is nonzero.
						if ((app.shop_mode != 1 || app.shop_sell_type != 0) && app.shop_sel_flg >= 11 && app.shop_sel_flg < KEY_DIR_7)
						{
							app.shop_sel_flg -= 10;
						}
						else
						{
							app.shop_sel_flg = 0;
							if (app.shop_mode != 1 || app.shop_sell_type != 0)
							{
								app.shop_buy_num_list[app.menu_csr] = 0;
								app.shop_all_price = 0;
							}
							else
							{
								if (app.selOdr != 0 && app.sys_save[KEY_DIR_17] == 0)
								{
									app.selOdr = 0;
								}
							}
						}
					}
				}
				else
				{
					app.shop_sel_flg = 0;
				}
			}
			else
			{
				// w is how many units one purchase gives. It is 1 except in mode 8, where the
				// kakin_item_para row sets it, and it is read only while the list is not
				// scrolling.
				w = 1;
				if (app.shop_mode == 8 && app.menu_pos_spd_x == 0)
				{
					w = kakin_item_para[app.menu_csr, 3];
				}
				if (app.shop_sel_flg != 0)
				{
					if (app.shop_sel_flg < KEY_DIR_7)
					{
						if (app.shop_sel_flg < 11)
						{
							// Passing 0 instead of joyCnt while the selector is on entry 0 freezes
							// the roll. have_item_list holds the quantities offered, so the
							// returned index picks a quantity, and in mode 8 the price is per
							// bundle: 15 units with w = 5 at a price of 100 gives 3 × 100 = 300.
							app.itemIdx = dram_item_list_ctrl(app, 2, app.selMnu == 0 ? 0L : app.joyCnt);
							if (app.shop_mode == 8)
							{
								app.shop_buy_num_list[app.menu_csr] = app.have_item_list[app.itemIdx];
								app.shop_all_price = app.shop_price_list[app.menu_csr] * (app.have_item_list[app.itemIdx] / w);
							}
							else
							{
								app.shop_buy_num_list[app.menu_csr] = app.have_item_list[app.itemIdx];
								app.shop_all_price = app.shop_price_list[app.menu_csr] * app.have_item_list[app.itemIdx];
							}
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || x != 0)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								// Selector entry 0 abandons the purchase and clears the row; entry
								// 1 moves to the confirmation state with the answer preset to 0.
								if (app.selMnu == 0)
								{
									app.shop_buy_num_list[app.menu_csr] = 0;
									app.shop_all_price = 0;
									app.shop_sel_flg = 0;
								}
								else
								{
									app.shop_sel_flg += 10;
									app.selAsk = 0;
								}
							}
							else
							{
								b = app.selMnu;
								// Bits 128 and 64 put the selector on entry 0 and entry 1.
								if ((app.joyTrg & 128L) != 0L)
								{
									app.selMnu = 0;
									sel_ctrl_init(app, 1, app.selMnu, 2);
								}
								else
								{
									if ((app.joyTrg & 64L) != 0L)
									{
										app.selMnu = 1;
										sel_ctrl_init(app, 1, app.selMnu, 2);
									}
								}
								if (b != app.selMnu)
								{
									snd_req_sub(app, KEY_DIR_7, 1);
								}
							}
						}
						else
						{
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || x != 0)
							{
								if (app.selAsk >= 0)
								{
									snd_req_sub(app, KEY_DIR_8, 1);
									// Only answer 1 commits; any other answer drops back, as in
									// the else branch.
									if (app.selAsk == 1)
									{
										int aw;
										int bg;
										int by,ch;
										aw = 0;
										bg = 0;
										// Modes 0, 4 and 8 negate the total, so the add below
										// takes it out of the balance.
										if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 8)
										{
											app.shop_all_price *= -1;
										}
										// Walks every row with a count: modes 0, 4, 6 and 8 add
										// the item through item_chk with flag 1, and modes 1, 5
										// and 7 remove it with flag 0. Weapon selling instead
										// passes the slot index stored in have_item_list to
										// del_have_wep_item_list. aw and bg keep the last item
										// added and its count, for analytics_item_req.
										b = 0;
										for (; b < app.mnuMax; b++)
										{
											if (app.shop_buy_num_list[b] > 0)
											{
												if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 6 || app.shop_mode == 8)
												{
													aw = app.shop_item_list[b];
													short ev;
													ev = (short)((app.item_chk_cnt = app.shop_buy_num_list[b]));
													bg = ev;
													item_chk(app, app.shop_item_list[b], 1);
												}
												else
												{
													if (app.shop_mode == 1 || app.shop_mode == 5 || app.shop_mode == 7)
													{
														if (app.shop_mode == 1 && app.shop_sell_type == 0)
														{
															del_have_wep_item_list(app, app.have_item_list[b], 0);
														}
														else
														{
															app.item_chk_cnt = app.shop_buy_num_list[b];
															item_chk(app, app.shop_item_list[b], 0);
														}
													}
												}
												app.shop_buy_num_list[b] = 0;
											}
										}
										// Modes 0 to 3 settle through hen_gold_add. Modes 4 and 6
										// add to scr_hensu[255], and when that is a spend they add
										// the amount spent to the value at 1007, capped at
										// 99999999; buying 3 at 50 lowers scr_hensu[255] by 150
										// and raises that value by 150. Mode 8 adds to kakin_hensu
										// slot 0.
										if (app.shop_mode != 4 && app.shop_mode != 5 && app.shop_mode != 6 && app.shop_mode != 7 && app.shop_mode != 8)
										{
											hen_gold_add(app, app.shop_all_price);
										}
										else
										{
											if (app.shop_mode == 4 || app.shop_mode == 6)
											{
												app.scr_hensu[255] += (short)app.shop_all_price;
												if (app.shop_all_price < 0)
												{
													sint_add(app, app.scr_hensu, 1007, app.shop_all_price * -1);
													if (sint_get(app, app.scr_hensu, 1007) > 99999999)
													{
														sint_set(app, app.scr_hensu, 1007, 99999999);
													}
												}
											}
											else
											{
												if (app.shop_mode == 8)
												{
													sint_add(app, app.kakin_hensu, 0, app.shop_all_price);
													analytics_item_req(aw, bg, w);
												}
											}
										}
										app.shop_all_price = 0;
										// The result state follows the mode: mode 0 goes to 21,
										// mode 1 to 22 after the rebuild, mode 4 to 24 and mode 8
										// to 28.
										if (app.shop_mode == 0)
										{
											app.shop_sel_flg = KEY_DIR_7;
										}
										else
										{
											if (app.shop_mode == 1)
											{
												if (app.shop_mode == 1 && app.shop_sell_type == 0)
												{
													// After the per-slot calls in the loop, this call
													// with -1 and 1 runs once for the whole sale.
													del_have_wep_item_list(app, -1, 1);
												}
												// The sell list is rebuilt from scratch because the
												// rows just sold no longer exist.
												have_item_list_reset(app);
												app.mnuMax = 0;
												// Weapon selling lists every slot b whose word
												// scr_hensu[1700 + b] is not -1 and sorts the list.
												// The item id is the low byte of the word plus 60,
												// and the price is half the table price plus 5% for
												// each slot counted from the high byte: a table
												// price of 1000 with 2 slots gives 500 + 500 × 10 /
												// 100 = 550.
												if (app.shop_sell_type == 0)
												{
													b = 0;
													for (; b < get_now_wep_have_max(app); b++)
													{
														if (app.scr_hensu[1700 + b] != -1)
														{
															app.have_item_list[app.mnuMax++] = (short)b;
														}
													}
													wep_sort_list(app, app.have_item_list, 0, app.mnuMax);
													b = 0;
													for (; b < app.mnuMax; b++)
													{
														c = (app.scr_hensu[1700 + app.have_item_list[b]] & 255) + 60;
														app.shop_item_list[b] = (short)c;
														if (item_price_tbl[c] >= 0)
														{
															app.shop_price_list[b] = item_price_tbl[c] / 2;
															app.shop_price_list[b] += app.shop_price_list[b] * (get_wep_slot_num(app, (short)((app.scr_hensu[1700 + app.have_item_list[b]] >> 8) & 255)) * 5) / 100;
														}
														else
														{
															app.shop_price_list[b] = -1;
														}
														app.shop_buy_num_list[b] = 0;
													}
													app.selOdr = 0;
												}
												else
												{
													// Other sell types list the owned ids 0 to 285 that
													// lack bit 0, then the 58 flagged ids from 286,
													// keeping -1 for rows that cannot be sold so the
													// list still shows them.
													b = 0;
													for (; b < 286; b++)
													{
														if (app.scr_flg[660 + b] != 0 && (item_dat_tbl[b][0] & 1) == 0)
														{
															if (japan)
															{
																app.menu_one_page_data[app.mnuMax] = item_nam_tbl[b];
															}
															else
															{
																app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[b];
															}
															app.shop_item_list[app.mnuMax] = (short)b;
															if (item_price_tbl[b] >= 0)
															{
																app.shop_price_list[app.mnuMax] = item_price_tbl[b] / 2;
															}
															else
															{
																app.shop_price_list[app.mnuMax] = -1;
															}
															app.shop_buy_num_list[app.mnuMax] = 0;
															app.mnuMax++;
														}
													}
													b = 0;
													for (; b < 58; b++)
													{
														if (app.scr_flg[600 + b] != 0)
														{
															app.shop_item_list[app.mnuMax] = (short)((b + 286));
															if (japan)
															{
																app.menu_one_page_data[app.mnuMax] = item_nam_tbl[app.shop_item_list[app.mnuMax]];
															}
															else
															{
																app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[app.shop_item_list[app.mnuMax]];
															}
															if (item_price_tbl[app.shop_item_list[app.mnuMax]] >= 0)
															{
																app.shop_price_list[app.mnuMax] = item_price_tbl[app.shop_item_list[app.mnuMax]] / 2;
															}
															else
															{
																app.shop_price_list[app.mnuMax] = -1;
															}
															app.shop_buy_num_list[app.mnuMax] = 0;
															app.mnuMax++;
														}
													}
												}
												// After the list shrinks, a page start past the end
												// is moved to the last full multiple of 6, and back
												// one page if that equals mnuMax. For example, with
												// mnuMax 12 and a start of 12 the start becomes 6
												// and the cursor moves up one; the loop then pulls
												// the cursor inside the list.
												if (app.mnuMax <= 6)
												{
													app.menu_idx_start = 0;
												}
												else
												{
													if (app.menu_idx_start + 6 > app.mnuMax)
													{
														app.menu_idx_start = app.mnuMax / 6 * 6;
														if (app.menu_idx_start == app.mnuMax)
														{
															app.menu_idx_start -= 6;
															app.menu_csr--;
														}
													}
												}
												while (app.mnuMax > 0 && app.menu_csr >= app.mnuMax)
												{
													app.menu_csr--;
												}
												app.shop_sel_flg = KEY_DIR_8;
											}
											else
											{
												if (app.shop_mode == 4)
												{
													app.shop_sel_flg = KEY_DIR_10;
												}
												else
												{
													if (app.shop_mode == 8)
													{
														app.shop_sel_flg = KEY_DIR_14;
													}
												}
											}
										}
									}
									else
									{
										if (app.shop_mode != 1 || app.shop_sell_type != 0)
										{
											app.shop_sel_flg -= 10;
										}
										else
										{
											app.shop_sel_flg = 0;
										}
									}
								}
							}
							else
							{
								// Bits 192 toggle the answer between 0 and 1.
								if ((app.joyTrg & 192L) != 0L)
								{
									app.selAsk = (0 + app.selAsk + 1 + 0) & 1;
									snd_req_sub(app, KEY_DIR_7, 1);
								}
							}
						}
					}
					else
					{
						// In result states, any of the bits in 17408 returns to the list.
						if ((app.joyTrg & 17408L) != 0L)
						{
							app.sftKeyChg = 3;
							snd_req_sub(app, KEY_DIR_8, 1);
							app.shop_sel_flg = 0;
						}
					}
				}
				else
				{
					// sftKeyChg is 0 while a page scroll is moving and 3 otherwise.
					if (app.menu_pos_spd_x != 0)
					{
						app.sftKeyChg = 0;
					}
					else
					{
						app.sftKeyChg = 3;
					}
					// y is the start of the last page: mnuMax 13 gives 12, and mnuMax 12 gives 6,
					// since an exact multiple would be an empty page.
					y = app.mnuMax / r * r;
					if (y == app.mnuMax)
					{
						y -= r;
					}
					// A result of 2 jumps to the first page and 3 to the last. With no flick, the
					// page control gets the page count (mnuMax + 5) / 6 and the current page and
					// returns the tapped page plus 1.
					z = menu_flick_chk(app, app.menu_idx_start, y);
					if (z == 0)
					{
						z = page_window_touch_ctrl(app, 480, 184, ah, @as, (app.mnuMax + 6 - 1) / 6, app.menu_idx_start / 6);
						if (z > 0)
						{
							// A tap on another page starts the page move, while a tap on the
							// current page only resets the control.
							if (z - 1 != app.menu_idx_start / 6)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								menu_flick_set(app, z - 1, app.menu_idx_start, 6, 0);
							}
							else
							{
								page_window_touch_init(app);
							}
						}
					}
					else
					{
						if (z == 2)
						{
							menu_flick_set(app, 0, app.menu_idx_start, 6, 1);
						}
						else
						{
							if (z == 3)
							{
								menu_flick_set(app, y / 6, app.menu_idx_start, 6, 1);
							}
						}
					}
					if (z == 0)
					{
						// Touch row bits give an offset within the page; tapping the row already
						// under the cursor counts as a select.
						if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 4177920L) != 0L)
						{
							b = get_sc_key_idx(app.joyTrg & 4177920L) + app.menu_idx_start;
							if (app.menu_csr != b)
							{
								snd_req_sub(app, KEY_DIR_7, 1);
								app.menu_csr = b;
							}
							else
							{
								x = 1;
							}
						}
						if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || x != 0)
						{
							if (app.mnuMax > 0)
							{
								// In weapon selling, tapping a row takes focus off the group
								// buttons so the tap toggles that row. x = 10 or group focus runs
								// the group action instead: group 0 marks every sellable, unmarked
								// row whose get_wep_param(..., 14) is 0, and group 1 opens
								// confirmation 12 when the total is above 0.
								if (x == 1 && app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
								{
									app.selOdr = 0;
								}
								if (app.shop_mode == 1 && app.shop_sell_type == 0 && (app.selOdr != 0 || x == 10))
								{
									if (app.selGrp == 0)
									{
										if (app.mnuMax > 0)
										{
											snd_req_sub(app, KEY_DIR_8, 1);
											b = 0;
											for (; b < app.mnuMax; b++)
											{
												if (app.shop_price_list[b] >= 0)
												{
													int by;
													// Slots of 150 or more read their parameter from
													// scr_hensu[1694 + slot - 150]; lower slots use the
													// high byte of their slot word.
													if (app.have_item_list[b] >= 150)
													{
														by = app.scr_hensu[1694 + (app.have_item_list[b] - 150)];
													}
													else
													{
														by = (app.scr_hensu[1700 + app.have_item_list[b]] >> 8) & 255;
													}
													if (get_wep_param(app, by, 14) == 0 && app.shop_buy_num_list[b] == 0)
													{
														app.shop_buy_num_list[b] = 1;
														app.shop_all_price += app.shop_price_list[b];
													}
												}
											}
										}
									}
									else
									{
										if (app.selGrp == 1 && app.shop_all_price > 0)
										{
											app.shop_sel_flg = KEY_DIR_SC_UP;
											snd_req_sub(app, KEY_DIR_8, 1);
											app.selMnu = 1;
											sel_ctrl_init(app, 1, app.selMnu, 2);
										}
									}
								}
								else if (app.shop_mode == 0 && sint_cmp(app, app.scr_hensu, 308, app.shop_price_list[app.menu_csr]) >= 0 && (((item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) == 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) < 99) || ((item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) != 0 && get_have_wep_num(app) < get_now_wep_have_max(app))) || app.shop_mode == 1 && app.shop_price_list[app.menu_csr] >= 0)
								{
									// Reached in mode 0 when the value at 308 covers one unit and
									// the holding limit has room, or in mode 1 when the row's
									// price is not negative.
									b = 0;
									if (app.shop_mode == 1 && app.shop_sell_type == 0)
									{
										int by;
										if (app.have_item_list[app.menu_csr] >= 150)
										{
											by = app.scr_hensu[1694 + (app.have_item_list[app.menu_csr] - 150)];
										}
										else
										{
											by = (app.scr_hensu[1700 + app.have_item_list[app.menu_csr]] >> 8) & 255;
										}
										// Rows whose get_wep_param(..., 14) is nonzero cannot be
										// marked; other rows toggle between counts 0 and 1, adding
										// or removing their price from the total.
										if (get_wep_param(app, by, 14) == 0)
										{
											snd_req_sub(app, KEY_DIR_8, 1);
											if (app.shop_buy_num_list[app.menu_csr] == 0)
											{
												app.shop_buy_num_list[app.menu_csr] = 1;
												app.shop_all_price += app.shop_price_list[app.menu_csr];
											}
											else
											{
												app.shop_buy_num_list[app.menu_csr] = 0;
												app.shop_all_price -= app.shop_price_list[app.menu_csr];
											}
										}
									}
									else
									{
										// Single-item path: the quantity starts at 1, the total at
										// one unit's price, and the selector on entry 1.
										snd_req_sub(app, KEY_DIR_8, 1);
										app.shop_buy_num_list[app.menu_csr] = 1;
										app.shop_all_price = app.shop_price_list[app.menu_csr];
										app.selMnu = 1;
										sel_ctrl_init(app, 1, app.selMnu, 2);
										if (app.shop_mode == 0)
										{
											// Counts how many units can be bought while both the
											// balance and the holding limit allow. With a balance
											// of 250, a price of 60 and none held, the checks at
											// 120, 180 and 240 pass and 300 fails, so the maximum
											// is 4.
											app.shop_sel_flg = 1;
											c = app.shop_all_price;
											b = app.shop_buy_num_list[app.menu_csr];
											while (sint_cmp(app, app.scr_hensu, 308, c + app.shop_price_list[app.menu_csr]) >= 0 && ((item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) == 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + b < 99 || (item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) != 0 && get_have_wep_num(app) + b < get_now_wep_have_max(app)))
											{
												b++;
												c += app.shop_price_list[app.menu_csr];
											}
											app.have_item_list_max = (short)b;
										}
										else
										{
											if (app.shop_mode == 1)
											{
												// When selling, the maximum is the count held, as
												// given by get_have_item_num with flag 1.
												app.shop_sel_flg = 2;
												app.have_item_list_max = (short)get_have_item_num(app, app.shop_item_list[app.menu_csr], 1);
											}
										}
										// have_item_list is refilled with the quantities 1 to N
										// for the roll that dram_roll_init sets up; this
										// overwrites the list, so it must not still be needed for
										// the sell rows.
										b = 0;
										for (; b < app.have_item_list_max; b++)
										{
											app.have_item_list[b] = (short)((b + 1));
										}
										app.itemIdxSta = 0;
										app.itemIdx = 0;
										dram_roll_init(2, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, -2, 2);
									}
								}
								else
								{
									// Rows with a negative price only raise a dialog, with
									// dialogFlg 3.
									if (app.shop_mode == 1 && app.shop_price_list[app.menu_csr] < 0)
									{
										snd_req_sub(app, KEY_DIR_8, 1);
										app.dialogFlg = 3;
										if (japan)
										{
											dialog(app, "このアイテムは売却できません！");
										}
										else
										{
											dialog(app, "Cannot sell!");
										}
									}
									else
									{
										// Mode 4 works like mode 0 but compares scr_hensu[255]
										// directly with the price.
										if (app.shop_mode == 4 && app.scr_hensu[255] >= app.shop_price_list[app.menu_csr] && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) < 99)
										{
											b = 0;
											app.shop_sel_flg = 4;
											snd_req_sub(app, KEY_DIR_8, 1);
											app.selMnu = 1;
											sel_ctrl_init(app, 1, app.selMnu, 2);
											app.shop_buy_num_list[app.menu_csr] = 1;
											app.shop_all_price = app.shop_price_list[app.menu_csr];
											c = app.shop_all_price;
											b = app.shop_buy_num_list[app.menu_csr];
											while (app.scr_hensu[255] >= c + app.shop_price_list[app.menu_csr] && ((item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) == 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + b < 99 || (item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 1) != 0 && get_have_wep_num(app) + b < get_now_wep_have_max(app)))
											{
												b++;
												c += app.shop_price_list[app.menu_csr];
											}
											app.have_item_list_max = (short)b;
											b = 0;
											for (; b < app.have_item_list_max; b++)
											{
												app.have_item_list[b] = (short)((b + 1));
											}
											app.itemIdxSta = 0;
											app.itemIdx = 0;
											dram_roll_init(2, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, -2, 2);
										}
										else
										{
											// In mode 8 the balance is kakin_hensu slot 0, the
											// limit is column 4 of the row, and the last two rows
											// also need scr_hensu[90] to be nonzero.
											if (app.shop_mode == 8 && sint_get(app, app.kakin_hensu, 0) >= app.shop_price_list[app.menu_csr] && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) < kakin_item_para[app.menu_csr, 4])
											{
												if (app.scr_hensu[90] != 0 || app.menu_csr < kakin_item_para.GetLength(0) - 2)
												{
													app.shop_sel_flg = 8;
													snd_req_sub(app, KEY_DIR_8, 1);
													app.selMnu = 1;
													sel_ctrl_init(app, 1, app.selMnu, 2);
													app.shop_buy_num_list[app.menu_csr] = (short)w;
													app.shop_all_price = app.shop_price_list[app.menu_csr];
													c = app.shop_all_price;
													b = app.shop_buy_num_list[app.menu_csr];
													// Quantities grow in steps of w. With w = 10, a
													// price of 300, a balance of 1000 and none held, b
													// reaches 30, so the roll offers 10, 20 and 30.
													while (true)
													{
														if (sint_cmp(app, app.kakin_hensu, 0, c + app.shop_price_list[app.menu_csr]) >= 0 && get_have_item_num(app, app.shop_item_list[app.menu_csr], 0) + b < kakin_item_para[app.menu_csr, 4])
														{
															b += w;
															c += app.shop_price_list[app.menu_csr];
														}
														else
														{
															break;
														}
													}
													app.have_item_list_max = (short)((-w + b + w) / w);
													b = 0;
													for (; b < app.have_item_list_max; b++)
													{
														app.have_item_list[b] = (short)((b + 1) * w);
													}
													app.itemIdxSta = 0;
													app.itemIdx = 0;
													dram_roll_init(2, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, -2, 2);
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// With focus on the group buttons, held bits 128 and 64 move selGrp
							// between 0 and 1. Bit 1 returns focus to the list at page start + 4,
							// stepping back by 2 until inside the list, and bit 8 returns it at
							// the page start; for example, with a start of 6 and mnuMax 9 the
							// cursor goes to 10 and then to 8.
							if (app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
							{
								if ((app.joyCnt & 128L) != 0L)
								{
									if (app.selGrp > 0)
									{
										app.selGrp--;
										snd_req_sub(app, KEY_DIR_7, 1);
									}
								}
								else
								{
									if ((app.joyCnt & 64L) != 0L)
									{
										if (app.selGrp < 1)
										{
											app.selGrp++;
											snd_req_sub(app, KEY_DIR_7, 1);
										}
									}
									else
									{
										if ((app.joyCnt & 1L) != 0L)
										{
											app.selOdr = 0;
											snd_req_sub(app, KEY_DIR_7, 1);
											app.menu_csr = (0 + app.menu_idx_start + r - 1 - 1 + 0);
											while (app.menu_csr >= app.mnuMax)
											{
												app.menu_csr -= 2;
											}
										}
										else
										{
											if ((app.joyCnt & 8L) != 0L)
											{
												app.selOdr = 0;
												snd_req_sub(app, KEY_DIR_7, 1);
												app.menu_csr = (0 + app.menu_idx_start + 0);
											}
										}
									}
								}
							}
							else
							{
								d = app.menu_csr;
								// If the cursor did not move while bit 1 or 8 is held, the edge
								// was reached. Weapon selling then moves focus to group 0, and
								// other modes jump by 4 or to the page start, keeping the column
								// (csr % 2).
								item_csr_ctrl3(app, 3, app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
								if (app.shop_mode == 1 && app.shop_sell_type == 0)
								{
									if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && d == app.menu_csr)
									{
										if (d == app.menu_csr)
										{
											snd_req_sub(app, KEY_DIR_7, 1);
										}
										app.selOdr = 1;
										app.selGrp = 0;
										app.menu_csr = d;
									}
								}
								else
								{
									if (d == app.menu_csr && app.mnuMax > 0)
									{
										if ((app.joyCnt & 1L) != 0L)
										{
											snd_req_sub(app, KEY_DIR_7, 1);
											app.menu_csr = (0 + app.menu_csr + r - 1 - 1 + 0);
											while (app.menu_csr >= app.mnuMax)
											{
												app.menu_csr -= 2;
											}
										}
										else
										{
											if ((app.joyCnt & 8L) != 0L)
											{
												snd_req_sub(app, KEY_DIR_7, 1);
												app.menu_csr = (0 + app.menu_idx_start + 0 + app.menu_csr % 2);
											}
										}
									}
								}
							}
						}
					}
					// While a page move is running, a jump target, when set, places both the start
					// and the cursor and is then reset to -1. Otherwise the cursor shifts by the
					// same amount as the page start, and it is clamped to the last row.
					b = app.menu_idx_start;
					z = menu_flick_ctrl(app, ref app.menu_idx_start, r);
					if (z != 0)
					{
						if (app.menu_flick_jump_idx >= 0)
						{
							app.menu_csr = (app.menu_idx_start = app.menu_flick_jump_idx);
							if (app.menu_flick_jump_csr >= 0)
							{
								app.menu_csr = app.menu_flick_jump_csr;
							}
							app.menu_flick_jump_idx = -1;
							app.menu_flick_jump_csr = -1;
						}
						else
						{
							app.menu_csr += app.menu_idx_start - b;
						}
						if (app.menu_csr >= app.mnuMax)
						{
							app.menu_csr = app.mnuMax - 1;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves one page back, wrapping from the first page to the last. With max 14, 6 per page, a
	/// start of 0 and a cursor of 2, the start becomes 12 and the cursor 14, clamped to 13; with
	/// max 12 the start is 6 and the cursor 8.
	/// </summary>
	private void menu_page_up(ref int menu_start, ref int menu_csr, int menu_max, int menu_show_max)
	{
		if (menu_start - menu_show_max < 0)
		{
			menu_start = menu_max / menu_show_max * menu_show_max;
			if (menu_start == menu_max)
			{
				menu_start = menu_max - menu_show_max;
				menu_csr = (menu_csr + (0 + menu_max - menu_show_max + 0) / menu_show_max * menu_show_max);
			}
			else
			{
				menu_csr = (menu_csr + menu_max / menu_show_max * menu_show_max);
			}
			if (menu_csr >= menu_max)
			{
				menu_csr = menu_max - 1;
			}
		}
		else
		{
			menu_start = (0 + menu_start - menu_show_max + 0);
			menu_csr = (0 + menu_csr - menu_show_max + 0);
		}
	}

	/// <summary>
	/// Moves one page forward, wrapping to page 0 with the same offset (csr % menu_show_max). A
	/// cursor past the end goes to the first entry of the last row: with max 14, 6 per page, xlen
	/// 2, a start of 6 and a cursor of 11, the start becomes 12 and the cursor 17, then 12.
	/// </summary>
	private void menu_page_down(ref int menu_start, ref int menu_csr, int menu_max, int menu_show_max, int menu_xlen)
	{
		if (menu_start + menu_show_max >= menu_max)
		{
			menu_start = 0;
			menu_csr = menu_csr % menu_show_max;
		}
		else
		{
			menu_start = (0 + menu_start + menu_show_max + 0);
			menu_csr = (0 + menu_csr + menu_show_max + 0);
			if (menu_csr >= menu_max)
			{
				menu_csr = ((0 + menu_max - 1 + 0) / menu_xlen * menu_xlen);
			}
		}
	}

	/// <summary>
	/// Fills the background unless bcol is -1, then returns menu_csr on a select or on a tap of the
	/// current entry and -1 otherwise. A touch bit gives start + key index - 4. Moving up from 0
	/// flicks to 4 and moving down from 4 flicks to 0; other moves set menu_pos_spd_x to 1 or -1,
	/// so the scroll runs elsewhere.
	/// </summary>
	private int menu_proc(gameSystem.GameLib app, string[] tbl, int dsp_max, int max, int x, int y, int sizex, int sizey, int bcol, int scol, int ncol, int height, int flg)
	{
		int a;
		int up;
		int uv;
		int b = 0;
		int c = -1;
		if (bcol != -1)
		{
			__setColor(app, bcol);
			_fillRect(x, y, sizex, sizey);
		}
		if (app.dialogFlg == 0 && max > 0 && app.menu_pos_spd_x == 0)
		{
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 3932160L) != 0L)
			{
				a = app.menu_idx_start + get_sc_key_idx(app.joyTrg & 3932160L) - 4;
				if (app.menu_csr != a)
				{
					app.menu_csr = a;
					snd_req_sub(app, KEY_DIR_7, 1);
				}
				else
				{
					b = 1;
				}
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || b != 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				return app.menu_csr;
			}
			if ((app.joyCnt & 128L) != 0L || (app.joyTrg & _KEY_DIR_SC_UP) != 0L)
			{
				snd_req_sub(app, KEY_DIR_7, 1);
				if (app.menu_csr == 0)
				{
					menu_flick_set(app, 4, app.menu_csr, 1, 1);
				}
				else
				{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = 1;
				}
			}
			else
			{
				if ((app.joyCnt & 64L) != 0L || (app.joyTrg & _KEY_DIR_SC_DN) != 0L)
				{
					snd_req_sub(app, KEY_DIR_7, 1);
					if (app.menu_csr == 4)
					{
						menu_flick_set(app, 0, app.menu_csr, 1, 1);
					}
					else
					{
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
					}
				}
			}
		}
		return c;
	}
}
