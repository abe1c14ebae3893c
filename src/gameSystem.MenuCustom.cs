/*
 * Runs one input step of the weapon customization menu as a state machine whose state lives in
 * fields of the shared GameLib object. selEqu picks the screen: 0 is the group and character
 * choice, 1 is the owned-weapon list, and any other value is the material list. selGrp picks the
 * mode, and selSys and selAsk track the dialogs inside a mode. Each call reads joyCnt and joyTrg,
 * moves cursors or pages, plays sound 21 on moves or 22 on decisions, and advances those fields,
 * so the next call resumes where this one stopped. Fusion keeps running experience, level and slot
 * totals for the marked materials. Slot transfer fills slot_param_lv with candidate slots, and
 * both modes finish through custom_end.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	private void menu_custom_ctrl(gameSystem.GameLib app)
	{
		// Set when a touch key hits the item already under the cursor, or a touch button acts at
		// once, so the confirm checks below also fire without the 1024 input.
		int decided = 0;
		// Base attack subtracted from a weapon's attack before it is looked up in
		// wep_atk_upper_idx. It is indexed by scr_hensu[269 + show_chr], the same value passed to
		// wep_list_set.
		int[] atkBase = new int[4];
		atkBase[0] = 60;
		atkBase[1] = 88;
		atkBase[2] = 116;
		atkBase[3] = 144;
		if (app.selEqu == 0)
		{
			// Touch keys are only read while no input in mask 1225 is held, so held inputs take
			// precedence over touch in the same step.
			if ((app.joyCnt & 1225L) == 0L)
			{
				// Switching group plays the move sound only when the group changes. The character
				// selector is always re-initialised, with player_max entries, or 4 for group 2.
				if ((app.joyTrg & 114688L) != 0L)
				{
					int sc_key_idx = this.get_sc_key_idx(app.joyTrg & 114688L);
					if (sc_key_idx != app.selGrp)
					{
						this.snd_req_sub(app, 21, 1);
						app.selGrp = sc_key_idx;
					}
					if (app.selGrp != 2)
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, (int)app.player_max);
					}
					else
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, 4);
					}
				}
				else if ((app.joyTrg & 4063232L) != 0L)
				{
					// A character key maps to show_chr as its key index minus 3. It leaves the
					// group row and sets decided, so the weapon list opens in this same step.
					app.show_chr = (sbyte)(this.get_sc_key_idx(app.joyTrg & 4063232L) - 3);
					app.selOptSta = 1;
					decided = 1;
				}
			}
			// With selOptSta 0 the inputs below cycle selGrp through 0..2 with wraparound, and
			// with 1 they move show_chr through sel_ctrl.
			if (app.selOptSta == 0)
			{
				if ((app.joyCnt & 9L) != 0L)
				{
					this.snd_req_sub(app, 21, 1);
					app.selOptSta = 1;
				}
				else if ((app.joyCnt & 128L) != 0L)
				{
					this.snd_req_sub(app, 21, 1);
					app.selGrp -= 1;
					if (app.selGrp < 0)
					{
						app.selGrp = 2;
					}
					if (app.selGrp != 2)
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, (int)app.player_max);
					}
					else
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, 4);
					}
				}
				else if ((app.joyCnt & 64L) != 0L)
				{
					this.snd_req_sub(app, 21, 1);
					app.selGrp += 1;
					if (app.selGrp >= 3)
					{
						app.selGrp = 0;
					}
					if (app.selGrp != 2)
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, (int)app.player_max);
					}
					else
					{
						this.sel_ctrl_init(app, 1, (int)app.show_chr, 4);
					}
				}
			}
			else if ((app.joyTrg & 1024L) != 0L || decided != 0)
			{
				// Entering the weapon list resets its cursor and page, the dialog state and the
				// lock animation, whose weapon index -1 is replaced only when a lock is toggled.
				this.snd_req_sub(app, 22, 1);
				app.itemIdx = 0;
				app.itemIdxSta = 0;
				app.selEqu = 1;
				app.selSys = 0;
				app.genCnt = 0;
				app.selOpt = 0;
				app.lock_ani_wep_idx = -1;
				app.lock_ani_time = 0;
				// Group 2 builds the list from show_chr directly, and the other groups pass the
				// per-character value scr_hensu[269 + show_chr].
				if (app.selGrp != 2)
				{
					this.wep_list_set(app, (int)app.scr_hensu[269 + (int)app.show_chr]);
				}
				else
				{
					this.wep_list_set(app, (int)app.show_chr);
				}
			}
			else
			{
				// If sel_ctrl leaves show_chr unchanged and a mask-9 input is held, the cursor
				// goes back to the group row.
				int show_chr = (int)app.show_chr;
				app.show_chr = (sbyte)this.sel_ctrl(app);
				if (show_chr == (int)app.show_chr && (app.joyCnt & 9L) != 0L)
				{
					this.snd_req_sub(app, 21, 1);
					app.selOptSta = 0;
				}
			}
		}
		else if (app.selEqu == 1)
		{
			// Start index of the last six-item page. With 14 items 14/6*6 = 12. With exactly 12
			// the product equals the count, so it steps back to 6.
			int lastPage = app.have_item_list_max / 6 * 6;
			if (lastPage == app.have_item_list_max)
			{
				lastPage -= 6;
			}
			// A flick result of 0 lets the page window handle touch, 2 jumps to the first page and
			// 3 to the last.
			int flick = this.menu_flick_chk(app, app.itemIdxSta, lastPage);
			if (flick == 0)
			{
				// The page count is rounded up, (14 + 5) / 6 = 3. A positive result is a touched
				// page plus one; touching the page already shown only re-initialises the page
				// window.
				flick = this.page_window_touch_ctrl(app, 480, 174, 28, 36, (app.have_item_list_max + 6 - 1) / 6, app.itemIdxSta / 6);
				if (flick > 0)
				{
					if (flick - 1 != app.itemIdxSta / 6)
					{
						this.snd_req_sub(app, 22, 1);
						this.menu_flick_set(app, flick - 1, app.itemIdxSta, 6, 0);
					}
					else
					{
						this.page_window_touch_init(app);
					}
				}
			}
			else if (flick == 2)
			{
				this.menu_flick_set(app, 0, app.itemIdxSta, 6, 1);
			}
			else if (flick == 3)
			{
				this.menu_flick_set(app, lastPage / 6, app.itemIdxSta, 6, 1);
			}
			// Selection runs only when no flick is active and the list is not empty.
			if (flick == 0 && app.have_item_list_max > 0)
			{
				if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 1032192L) != 0L)
				{
					// Touch keys address the visible slots, so the key index is offset by the page
					// start. Touching the already selected item counts as a decision.
					int sc_key_idx = this.get_sc_key_idx(app.joyTrg & 1032192L) + (int)app.itemIdxSta;
					if (app.itemIdx != sc_key_idx)
					{
						this.snd_req_sub(app, 21, 1);
						app.itemIdx = (sbyte)sc_key_idx;
					}
					else
					{
						decided = 1;
					}
				}
				if ((app.joyTrg & 1024L) != 0L || decided != 0)
				{
					this.snd_req_sub(app, 22, 1);
					// Groups 0 and 1 open the material list with every fusion total cleared. Group
					// 2 instead toggles the chosen weapon's lock and stays on this list.
					if (app.selGrp != 2)
					{
						app.menu_csr = 0;
						app.menu_idx_start = 0;
						app.selEqu = 2;
						app.selOpt = 0;
						app.selUse = 0;
						app.shop_all_price = 0;
						app.custom_add_exp = 0;
						app.custom_sub_exp = 0;
						app.custom_base_exp = 0;
						app.custom_base_lv = 0;
						for (int i = 0; i < 4; i++)
						{
							app.slot_param_lv[i] = 0;
						}
						if (app.selGrp == 0)
						{
							app.menu_csr = 0;
							app.menu_idx_start = 0;
							// The loop below reads shop_item_list up to mnuMax right after this
							// call, so the order matters.
							this.wep_list_set2(app, (int)app.scr_hensu[269 + (int)app.show_chr], (int)app.have_item_list[(int)app.itemIdx], -1);
							int baseWep;
							// Ids of 150 and above take their weapon index from scr_hensu[1694 +
							// id - 150]. Lower ids pack it in bits 8-15 of scr_hensu[1700 + id],
							// with the attack in bits 0-7 offset by 60. This lookup repeats
							// throughout the method.
							if (app.have_item_list[(int)app.itemIdx] >= 150)
							{
								baseWep = (int)app.scr_hensu[1694 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
							}
							else
							{
								baseWep = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] >> 8 & 255);
							}
							app.custom_base_exp = this.get_wep_param(app, baseWep, 0);
							app.custom_base_lv = (short)this.get_wep_param(app, baseWep, 1);
							app.shop_price_list[0] = 0;
							app.shop_buy_num_list[0] = 0;
							app.custom_exp_list[0] = 0;
							app.custom_add_lv = 0;
							// Precomputes each material's experience and packed slot bonus, so
							// that marking and unmarking later only add or subtract these stored
							// values.
							for (int i = 0; i < (int)app.mnuMax; i++)
							{
								app.shop_price_list[i] = 0;
								app.shop_buy_num_list[i] = 0;
								app.custom_exp_list[i] = 0;
								int matWep;
								int matAtk;
								if (app.shop_item_list[i] >= 150)
								{
									matWep = (int)app.scr_hensu[1694 + ((int)app.shop_item_list[i] - 150)];
									matAtk = (int)app.scr_hensu[514 + ((int)app.shop_item_list[i] - 150)];
								}
								else
								{
									matWep = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[i]] >> 8 & 255);
									matAtk = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[i]] & 255) + 60;
								}
								int wep_param = this.get_wep_param(app, matWep, 1);
								// Experience is only scored when parameter 1 of the material is
								// not negative; otherwise its entry stays 0.
								if (wep_param >= 0)
								{
									int baseAtk;
									if (app.have_item_list[(int)app.itemIdx] >= 150)
									{
										baseAtk = (int)app.scr_hensu[514 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
									}
									else
									{
										baseAtk = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] & 255) + 60;
									}
									// Array.IndexOf yields -1 for an attack missing from
									// wep_atk_upper_idx, and that -1 then enters the difference
									// like any rank.
									int matRank = Array.IndexOf<int>(this.wep_atk_upper_idx, matAtk - atkBase[(int)app.scr_hensu[269 + (int)app.show_chr]]);
									int baseRank = Array.IndexOf<int>(this.wep_atk_upper_idx, baseAtk - atkBase[(int)app.scr_hensu[269 + (int)app.show_chr]]);
									// Both branches cut the gain by 3% per rank of difference,
									// whichever weapon ranks higher. With parameter 2 and next exp
									// 100, the base is 3*100*70/100 = 210, and a difference of 2
									// or -2 gives 210*94/100 = 197. Integer division truncates at
									// every step.
									int rankDiff = baseRank - matRank;
									if (rankDiff > 0)
									{
										app.custom_exp_list[i] = (wep_param + 1) * this.get_have_wep_next_exp(app, (int)app.shop_item_list[i]) * 70 / 100 * (100 - rankDiff * 3) / 100;
									}
									else if (rankDiff < 0)
									{
										app.custom_exp_list[i] = (wep_param + 1) * this.get_have_wep_next_exp(app, (int)app.shop_item_list[i]) * 70 / 100 * (100 + rankDiff * 3) / 100;
									}
									else
									{
										app.custom_exp_list[i] = (wep_param + 1) * this.get_have_wep_next_exp(app, (int)app.shop_item_list[i]) * 70 / 100;
									}
									// A gain that truncates to 0 or below is raised to 1.
									if (app.custom_exp_list[i] <= 0)
									{
										app.custom_exp_list[i] = 1;
									}
								}
								// For each of the base weapon's four slot skills, the material's
								// level in that skill divided by 5 goes into byte j. A level of 12
								// in slot 1 gives 2 << 8 = 512, and levels below 5 add nothing.
								int slotBonus = 0;
								for (int j = 0; j < 4; j++)
								{
									int slotType = this.get_wep_param(app, baseWep, 10 + j);
									int slotPos = this.chk_have_wep_slot_pos(app, (int)app.shop_item_list[i], slotType);
									if (slotPos >= 0)
									{
										int slotLv = this.get_wep_param(app, matWep, 2 + slotPos);
										if (slotLv >= 5)
										{
											slotBonus |= (slotLv / 5 & 255) << 8 * j;
										}
									}
								}
								if (slotBonus != 0)
								{
									// shop_price_list holds this packed bonus for the material in
									// this mode, not a price.
									app.shop_price_list[i] = slotBonus;
								}
							}
						}
						else
						{
							app.menu_csr = 0;
							app.menu_idx_start = 0;
							this.wep_list_set2(app, (int)app.scr_hensu[269 + (int)app.show_chr], (int)app.have_item_list[(int)app.itemIdx], 0);
						}
					}
					else
					{
						int lockWep;
						if (app.have_item_list[(int)app.itemIdx] >= 150)
						{
							lockWep = (int)app.scr_hensu[1694 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
						}
						else
						{
							lockWep = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] >> 8 & 255);
						}
						// Flips parameter 14 between 0 and 1. Weapons whose parameter 14 is
						// non-zero are refused as materials below. The lock animation starts for
						// this weapon with time 4.
						this.set_wep_param(app, lockWep, 14, this.get_wep_param(app, lockWep, 14) + 1 & 1);
						app.lock_ani_wep_idx = (short)lockWep;
						app.lock_ani_time = 4;
					}
				}
				else
				{
					int prevIdx = (int)app.itemIdx;
					// The % 2 arithmetic below treats the page as two columns. The two inputs only
					// reposition the cursor when item_csr_ctrl3 left it where it was.
					this.item_csr_ctrl3(app, 3, (int)app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
					short prevIdxValue = (short)prevIdx;
					if (prevIdxValue == app.itemIdx)
					{
						if ((app.joyCnt & 1L) != 0L)
						{
							this.snd_req_sub(app, 21, 1);
							app.itemIdx = app.itemIdx + 6 - 2;
							// Stepping back by 2 keeps the column while pulling the cursor inside
							// the list.
							while (app.itemIdx >= app.have_item_list_max)
							{
								app.itemIdx -= 2;
							}
						}
						else if ((app.joyCnt & 8L) != 0L)
						{
							this.snd_req_sub(app, 21, 1);
							// Top row of the same column: the page start plus itemIdx % 2.
							app.itemIdx = app.itemIdxSta + app.itemIdx % 2;
						}
					}
				}
			}
			int prevStart = (int)app.itemIdxSta;
			// During a flick the page start moves. A pending jump places start and cursor directly
			// and clears both jump fields to -1. Otherwise the cursor shifts by the same amount as
			// the start, so it keeps its place on the page. Both paths clamp to the last item.
			flick = this.menu_flick_ctrl(app, ref app.itemIdxSta, 6);
			if (flick != 0)
			{
				if (app.menu_flick_jump_idx >= 0)
				{
					app.itemIdx = (app.itemIdxSta = app.menu_flick_jump_idx);
					if (app.menu_flick_jump_csr >= 0)
					{
						app.itemIdx = app.menu_flick_jump_csr;
					}
					app.menu_flick_jump_idx = -1;
					app.menu_flick_jump_csr = -1;
				}
				else
				{
					app.itemIdx += (int)(app.itemIdxSta - prevStart);
				}
				if (app.itemIdx >= app.have_item_list_max)
				{
					app.itemIdx = app.have_item_list_max - 1;
				}
			}
		}
		else if (app.selGrp == 0)
		{
			if (app.selSys == 0)
			{
				// Same last-page and touch paging as the weapon list, over mnuMax materials.
				int lastPage = app.mnuMax / 6 * 6;
				if (lastPage == app.mnuMax)
				{
					lastPage -= 6;
				}
				int flick = this.menu_flick_chk(app, (int)app.menu_idx_start, lastPage);
				if (flick == 0)
				{
					flick = this.page_window_touch_ctrl(app, 480, 174, 28, 36, (app.mnuMax + 6 - 1) / 6, app.menu_idx_start / 6);
					if (flick > 0)
					{
						if (flick - 1 != app.menu_idx_start / 6)
						{
							this.snd_req_sub(app, 22, 1);
							this.menu_flick_set(app, flick - 1, (int)app.menu_idx_start, 6, 0);
						}
						else
						{
							this.page_window_touch_init(app);
						}
					}
				}
				else if (flick == 2)
				{
					this.menu_flick_set(app, 0, (int)app.menu_idx_start, 6, 1);
				}
				else if (flick == 3)
				{
					this.menu_flick_set(app, lastPage / 6, (int)app.menu_idx_start, 6, 1);
				}
				if (flick == 0 && app.mnuMax > 0)
				{
					if ((app.joyCnt & 1225L) == 0L)
					{
						if ((app.joyTrg & 1032192L) != 0L)
						{
							int sc_key_idx = this.get_sc_key_idx(app.joyTrg & 1032192L) + (int)app.menu_idx_start;
							if (app.menu_csr != sc_key_idx)
							{
								this.snd_req_sub(app, 21, 1);
								app.menu_csr = (sbyte)sc_key_idx;
							}
							else
							{
								decided = 1;
							}
							app.selOpt = 0;
						}
						else if ((app.joyTrg & 1048576L) != 0L)
						{
							// A separate touch button selects the second control, selOpt 1, and
							// acts on it at once.
							app.selOpt = 1;
							decided = 1;
						}
					}
					if ((app.joyTrg & 1024L) != 0L || decided != 0)
					{
						// selOpt 0 toggles the material under the cursor. selOpt 1 opens the
						// confirm dialog if anything is marked, or else marks every unlocked
						// material.
						if (app.selOpt == 0)
						{
							int wepIdx;
							if (app.shop_item_list[(int)app.menu_csr] >= 150)
							{
								wepIdx = (int)app.scr_hensu[1694 + ((int)app.shop_item_list[(int)app.menu_csr] - 150)];
							}
							else
							{
								wepIdx = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[(int)app.menu_csr]] >> 8 & 255);
							}
							if (this.get_wep_param(app, wepIdx, 14) == 0)
							{
								this.snd_req_sub(app, 22, 1);
								// The entry flips between 0 and 1 as the marked flag.
								// shop_all_price counts marked materials, and the packed bonus and
								// experience are added or removed so the totals always equal the
								// sum over marked materials.
								app.shop_buy_num_list[(int)app.menu_csr] = (short)((int)app.shop_buy_num_list[(int)app.menu_csr] + 1 & 1);
								if (app.shop_buy_num_list[(int)app.menu_csr] == 0)
								{
									app.shop_all_price -= 1;
									for (int i = 0; i < 4; i++)
									{
										int lvAdd = (int)(app.shop_price_list[(int)app.menu_csr] >> 8 * i & 255);
										if (lvAdd > 0)
										{
											app.slot_param_lv[i] -= (short)lvAdd;
										}
									}
									app.custom_add_exp -= app.custom_exp_list[(int)app.menu_csr];
								}
								else
								{
									app.shop_all_price += 1;
									for (int i = 0; i < 4; i++)
									{
										int lvAdd = (int)(app.shop_price_list[(int)app.menu_csr] >> 8 * i & 255);
										if (lvAdd > 0)
										{
											app.slot_param_lv[i] += (short)lvAdd;
										}
									}
									app.custom_add_exp += app.custom_exp_list[(int)app.menu_csr];
								}
								if (app.have_item_list[(int)app.itemIdx] >= 150)
								{
									wepIdx = (int)app.scr_hensu[1694 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
								}
								else
								{
									wepIdx = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] >> 8 & 255);
								}
								// Re-derives the level gain from scratch: while the leftover
								// experience reaches the next requirement and the level stays
								// below 999, the requirement is consumed and a level is added.
								// With base 50, added 300 and requirements 100 then 150, two
								// levels are gained and 100 is left.
								app.custom_add_lv = 0;
								app.custom_sub_exp = 0;
								if (app.custom_add_exp > 0)
								{
									int have_wep_next_exp = this.get_have_wep_next_exp(app, (int)app.have_item_list[(int)app.itemIdx]);
									while (app.custom_base_exp + app.custom_add_exp - app.custom_sub_exp >= have_wep_next_exp && app.custom_base_lv + app.custom_add_lv < 999)
									{
										app.custom_sub_exp += have_wep_next_exp;
										app.custom_add_lv += 1;
										have_wep_next_exp = this.get_have_wep_next_exp(app, (int)app.have_item_list[(int)app.itemIdx], (int)app.custom_add_lv);
									}
								}
							}
						}
						else if (app.shop_all_price > 0)
						{
							this.snd_req_sub(app, 22, 1);
							// When reached through the touch button, the cursor returns to the
							// list side, so it is there once the dialog closes.
							if ((app.joyTrg & 1048576L) != 0L)
							{
								app.selOpt = 0;
							}
							// Opens the yes/no dialog with selAsk starting at 1.
							app.selSys = 1;
							app.selAsk = 1;
						}
						else
						{
							this.snd_req_sub(app, 22, 1);
							if ((app.joyTrg & 1048576L) != 0L)
							{
								app.selOpt = 0;
							}
							// Nothing is marked on this path, so the totals restart at zero before
							// every unlocked material is marked and its stored values summed.
							app.shop_all_price = 0;
							app.custom_add_exp = 0;
							int wepIdx;
							for (int i = 0; i < (int)app.mnuMax; i++)
							{
								if (app.shop_item_list[i] >= 150)
								{
									wepIdx = (int)app.scr_hensu[1694 + ((int)app.shop_item_list[i] - 150)];
								}
								else
								{
									wepIdx = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[i]] >> 8 & 255);
								}
								if (this.get_wep_param(app, wepIdx, 14) == 0)
								{
									app.shop_all_price += 1;
									app.shop_buy_num_list[i] = 1;
									for (int j = 0; j < 4; j++)
									{
										int lvAdd = (int)(app.shop_price_list[i] >> 8 * j & 255);
										if (lvAdd > 0)
										{
											app.slot_param_lv[j] += (short)lvAdd;
										}
									}
									app.custom_add_exp += app.custom_exp_list[i];
								}
							}
							if (app.have_item_list[(int)app.itemIdx] >= 150)
							{
								wepIdx = (int)app.scr_hensu[1694 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
							}
							else
							{
								wepIdx = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] >> 8 & 255);
							}
							app.custom_add_lv = 0;
							app.custom_sub_exp = 0;
							// Same level derivation as after a single toggle.
							if (app.custom_add_exp > 0)
							{
								int have_wep_next_exp2 = this.get_have_wep_next_exp(app, (int)app.have_item_list[(int)app.itemIdx]);
								while (app.custom_base_exp + app.custom_add_exp - app.custom_sub_exp >= have_wep_next_exp2 && app.custom_base_lv + app.custom_add_lv < 999)
								{
									app.custom_sub_exp += have_wep_next_exp2;
									app.custom_add_lv += 1;
									have_wep_next_exp2 = this.get_have_wep_next_exp(app, (int)app.have_item_list[(int)app.itemIdx], (int)app.custom_add_lv);
								}
							}
						}
					}
					else if (app.selOpt == 0)
					{
						int prevCsr = (int)app.menu_csr;
						this.item_csr_ctrl3(app, 3, (int)app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
						short prevCsrValue = (short)prevCsr;
						// Holding a mask-9 input while the cursor did not move passes control to
						// the second control.
						if ((app.joyCnt & 9L) != 0L && prevCsrValue == app.menu_csr)
						{
							this.snd_req_sub(app, 21, 1);
							app.selOpt = 1;
						}
					}
					else if ((app.joyCnt & 1L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						// Returns to the bottom row of the cursor's column on this page. With page
						// start 6, cursor 7 and 9 materials, 6+4+1 = 11 steps back by 2 to 9 and
						// then to 7.
						app.menu_csr = app.menu_idx_start + 6 - 2 + app.menu_csr % 2;
						while (app.menu_csr >= app.mnuMax)
						{
							app.menu_csr -= 2;
						}
						app.selOpt = 0;
					}
					else if ((app.joyCnt & 8L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						app.menu_csr = app.menu_idx_start + app.menu_csr % 2;
						app.selOpt = 0;
					}
				}
				int prevStart = (int)app.menu_idx_start;
				flick = this.menu_flick_ctrl(app, ref app.menu_idx_start, 6);
				if (flick != 0)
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
						app.menu_csr += (sbyte)(app.menu_idx_start - prevStart);
					}
					if (app.menu_csr >= app.mnuMax)
					{
						app.menu_csr = app.mnuMax - 1;
					}
				}
			}
			else if (app.selSys < 3)
			{
				// A touch key sets selAsk directly and decides, and a mask-192 input toggles
				// selAsk between 0 and 1. Deciding with selAsk 1 moves to selSys 3; any other
				// answer returns to the list.
				if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
				{
					app.selAsk = this.get_sc_key_idx(app.joyTrg & 49152L);
					decided = 1;
				}
				if ((app.joyTrg & 1024L) != 0L || decided != 0)
				{
					this.snd_req_sub(app, 22, 1);
					app.selSys = 0;
					if (app.selAsk == 1)
					{
						app.selSys = 3;
					}
				}
				else if ((app.joyCnt & 192L) != 0L)
				{
					app.selAsk = (sbyte)((int)app.selAsk + 1 & 1);
					this.snd_req_sub(app, 21, 1);
				}
			}
			else if ((app.joyTrg & 17408L) != 0L)
			{
				// selSys 3 waits for the mask-17408 input and then finishes through custom_end
				// with mode 0.
				app.selSys = 0;
				this.snd_req_sub(app, 22, 1);
				this.custom_end(app, 0);
			}
		}
		else if (app.selSys == 0)
		{
			// Slot transfer material list. It pages and touches like fusion, but touch selection
			// also runs on an empty list, and the second control stays reachable when selUse is
			// non-zero.
			int lastPage = app.mnuMax / 6 * 6;
			if (lastPage == app.mnuMax)
			{
				lastPage -= 6;
			}
			int flick = this.menu_flick_chk(app, app.menu_idx_start, lastPage);
			if (flick == 0)
			{
				flick = this.page_window_touch_ctrl(app, 480, 174, 28, 36, (app.mnuMax + 6 - 1) / 6, app.menu_idx_start / 6);
				if (flick > 0)
				{
					if (flick - 1 != app.menu_idx_start / 6)
					{
						this.snd_req_sub(app, 22, 1);
						this.menu_flick_set(app, flick - 1, app.menu_idx_start, 6, 0);
					}
					else
					{
						this.page_window_touch_init(app);
					}
				}
			}
			else if (flick == 2)
			{
				this.menu_flick_set(app, 0, app.menu_idx_start, 6, 1);
			}
			else if (flick == 3)
			{
				this.menu_flick_set(app, lastPage / 6, app.menu_idx_start, 6, 1);
			}
			if (flick == 0)
			{
				if ((app.joyCnt & 1225L) == 0L)
				{
					if ((app.joyTrg & 1032192L) != 0L)
					{
						int sc_key_idx = this.get_sc_key_idx(app.joyTrg & 1032192L) + (int)app.menu_idx_start;
						if (app.menu_csr != sc_key_idx)
						{
							this.snd_req_sub(app, 21, 1);
							app.menu_csr = (sbyte)sc_key_idx;
						}
						else
						{
							decided = 1;
						}
						app.selOpt = 0;
					}
					else if (app.selUse != 0 || app.mnuMax > 0)
					{
						if ((app.joyTrg & 1048576L) != 0L)
						{
							app.selOpt = 1;
							decided = 1;
						}
					}
				}
				if ((app.joyTrg & 1024L) != 0L || decided != 0)
				{
					if (app.selOpt == 0)
					{
						// A decision on an empty list does nothing.
						if (app.mnuMax > 0)
						{
							int wepIdx;
							// Entry 9999 skips the weapon lookup and the lock check, using 0 as
							// its index.
							if (app.shop_item_list[(int)app.menu_csr] != 9999)
							{
								if (app.shop_item_list[(int)app.menu_csr] >= 150)
								{
									wepIdx = (int)app.scr_hensu[1694 + ((int)app.shop_item_list[(int)app.menu_csr] - 150)];
								}
								else
								{
									wepIdx = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[(int)app.menu_csr]] >> 8 & 255);
								}
							}
							else
							{
								wepIdx = 0;
							}
							if (app.shop_item_list[(int)app.menu_csr] == 9999 || this.get_wep_param(app, wepIdx, 14) == 0)
							{
								this.snd_req_sub(app, 22, 1);
								app.selSys = 2;
								app.selAsk = 1;
								// slot_param_lv now lists the material slot indices offered for
								// transfer, with -1 in unused entries. The dialog opens as selSys
								// 2 with selAsk 1 unless a case below changes it.
								for (int i = 0; i < 4; i++)
								{
									app.slot_param_lv[i] = -1;
								}
								if (app.have_item_list[(int)app.itemIdx] >= 150)
								{
									wepIdx = (int)app.scr_hensu[1694 + ((int)app.have_item_list[(int)app.itemIdx] - 150)];
								}
								else
								{
									wepIdx = ((int)app.scr_hensu[1700 + (int)app.have_item_list[(int)app.itemIdx]] >> 8 & 255);
								}
								// For entry 9999, a base with no slots goes to selSys 5. With more
								// than one slot the player first picks one of selPos slots in
								// selSys 6. With exactly one slot the dialog opens directly. The
								// chosen slot starts at 0 and is mirrored in slot_param_lv[0] and
								// shop_all_price.
								if (app.shop_item_list[(int)app.menu_csr] == 9999)
								{
									if (this.get_wep_slot_num(app, wepIdx) == 0)
									{
										app.selSys = 5;
									}
									else
									{
										int slotNum = this.get_wep_slot_num(app, wepIdx);
										if (slotNum > 1)
										{
											app.selSys = 6;
											app.selPos = (short)slotNum;
										}
										app.selItm = 0;
										app.slot_param_lv[0] = (short)app.selItm;
										app.shop_all_price = app.selItm;
									}
								}
								else if (this.get_wep_slot_num(app, wepIdx) == 4)
								{
									// A base weapon with 4 slots goes to selSys 4 instead of the
									// dialog.
									app.selSys = 4;
								}
								else
								{
									int matWep;
									if (app.shop_item_list[(int)app.menu_csr] >= 150)
									{
										matWep = (int)app.scr_hensu[1694 + ((int)app.shop_item_list[(int)app.menu_csr] - 150)];
									}
									else
									{
										matWep = ((int)app.scr_hensu[1700 + (int)app.shop_item_list[(int)app.menu_csr]] >> 8 & 255);
									}
									// Collects, in order, each material slot whose type is
									// non-zero and not 26, whose level is at least 30 and whose
									// type the base lacks, until the base's empty slots run out.
									// shop_all_price then takes the base's slot position for type
									// 0.
									int slotCnt = 0;
									app.shop_all_price = -1;
									int emptyNum = this.get_wep_slot_num_empty(app, wepIdx);
									for (int i = 0; i < 4; i++)
									{
										int slotType = this.get_wep_param(app, matWep, 10 + i);
										if (slotType > 0 && slotType != 26 && emptyNum > 0 && this.get_wep_param(app, matWep, 2 + i) >= 30 && !this.chk_have_wep_slot(app, (int)app.have_item_list[(int)app.itemIdx], slotType))
										{
											app.slot_param_lv[slotCnt++] = (short)i;
											emptyNum--;
										}
									}
									app.shop_all_price = this.chk_have_wep_slot_pos(app, (int)app.have_item_list[(int)app.itemIdx], 0);
								}
							}
						}
					}
					else
					{
						this.snd_req_sub(app, 22, 1);
						app.selUse += 1;
						// The second control cycles selUse through 0 and one step per
						// wep_para_use_tbl entry, skipping an entry of 22. With 3 entries, selUse
						// 3 wraps to 0. The list is rebuilt with that entry, or 0 when selUse is
						// 0.
						if (app.selUse >= this.wep_para_use_tbl.Length + 1)
						{
							app.selUse = 0;
						}
						else if (this.wep_para_use_tbl[app.selUse - 1] == 22)
						{
							app.selUse += 1;
							if (app.selUse >= this.wep_para_use_tbl.Length + 1)
							{
								app.selUse = 0;
							}
						}
						int val;
						if (app.selUse == 0)
						{
							val = 0;
						}
						else
						{
							val = this.wep_para_use_tbl[app.selUse - 1];
						}
						app.menu_csr = 0;
						app.menu_idx_start = 0;
						this.wep_list_set2(app, (int)app.scr_hensu[269 + (int)app.show_chr], (int)app.have_item_list[(int)app.itemIdx], val);
					}
				}
				else if (app.selOpt == 0)
				{
					int prevCsr = (int)app.menu_csr;
					this.item_csr_ctrl3(app, 3, (int)app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
					short prevCsrValue = (short)prevCsr;
					if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && prevCsrValue == app.menu_csr)
					{
						this.snd_req_sub(app, 21, 1);
						app.selOpt = 1;
					}
				}
				else if (app.mnuMax > 0)
				{
					if ((app.joyCnt & 1L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						app.menu_csr = app.menu_idx_start + 6 - 2 + app.menu_csr % 2;
						while (app.menu_csr >= app.mnuMax)
						{
							app.menu_csr -= 2;
						}
						app.selOpt = 0;
					}
					else if ((app.joyCnt & 8L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						app.menu_csr = app.menu_idx_start + app.menu_csr % 2;
						app.selOpt = 0;
					}
				}
			}
			int prevStart = (int)app.menu_idx_start;
			flick = this.menu_flick_ctrl(app, ref app.menu_idx_start, 6);
			if (flick != 0)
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
					app.menu_csr += (sbyte)(app.menu_idx_start - prevStart);
				}
				if (app.menu_csr >= app.mnuMax)
				{
					app.menu_csr = app.mnuMax - 1;
				}
			}
		}
		else if (app.selSys < 3 || app.selSys == 7)
		{
			// selSys 7 is the dialog reached after choosing a slot, so a no goes back to the slot
			// choice, selSys 6, rather than the list. A yes always goes to selSys 3.
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
			{
				app.selAsk = this.get_sc_key_idx(app.joyTrg & 49152L);
				decided = 1;
			}
			if ((app.joyTrg & 1024L) != 0L || decided != 0)
			{
				this.snd_req_sub(app, 22, 1);
				if (app.selSys == 7)
				{
					app.selSys = 6;
				}
				else
				{
					app.selSys = 0;
				}
				if (app.selAsk == 1)
				{
					app.selSys = 3;
				}
			}
			else if ((app.joyCnt & 192L) != 0L)
			{
				app.selAsk = (sbyte)((int)app.selAsk + 1 & 1);
				this.snd_req_sub(app, 21, 1);
			}
		}
		else if (app.selSys == 6)
		{
			// A touch key picks a slot, and touching the current one again decides. Two inputs
			// step selItm with wraparound; with 3 slots, 0 minus 1 becomes 2.
			int selItm = (int)app.selItm;
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 245760L) != 0L)
			{
				app.selItm = this.get_sc_key_idx(app.joyTrg & 245760L);
				if (selItm == (int)app.selItm)
				{
					decided = 1;
				}
				else
				{
					this.snd_req_sub(app, 21, 1);
				}
			}
			if ((app.joyTrg & 1024L) != 0L || decided != 0)
			{
				this.snd_req_sub(app, 22, 1);
				app.selSys = 7;
				app.selAsk = 1;
			}
			else if ((app.joyCnt & 128L) != 0L)
			{
				app.selItm -= 1;
				if (app.selItm < 0)
				{
					app.selItm += (sbyte)app.selPos;
				}
				this.snd_req_sub(app, 21, 1);
			}
			else if ((app.joyCnt & 64L) != 0L)
			{
				app.selItm += 1;
				if (app.selItm >= (sbyte)app.selPos)
				{
					app.selItm = 0;
				}
				this.snd_req_sub(app, 21, 1);
			}
			// Any change is mirrored into the same two fields set when selSys 6 was entered.
			if (selItm != (int)app.selItm)
			{
				app.slot_param_lv[0] = (short)app.selItm;
				app.shop_all_price = app.selItm;
			}
		}
		else if ((app.joyTrg & 17408L) != 0L)
		{
			// selSys 3, 4 and 5 wait for the mask-17408 input. Only selSys 3, reached by a yes,
			// returns to the weapon list and calls custom_end with mode 1; the others go back to the
			// material list.
			this.snd_req_sub(app, 22, 1);
			if (app.selSys == 3)
			{
				app.selEqu = 1;
				app.selOpt = 0;
				this.custom_end(app, 1);
			}
			app.selSys = 0;
		}
	}
}
