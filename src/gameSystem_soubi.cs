/*
 * Draws and drives the equipment screen, its item-picking submenu and a two-tab memo screen built
 * on the quest view. Each screen is pushed with add_menu as a control, draw and return delegate
 * trio and popped with kill_menu. The screens share state through app fields: show_chr picks the
 * party member, selEqu the slot or button, show_equ_sel whether the item list is open, and
 * itemIdx/itemIdxSta the cursor and page start in have_item_list. menu_soubi_sub_init must call
 * soubi_list_set before the submenu's control and draw read have_item_list. Stat comparison works
 * by equipping the candidate, re-reading the stats and then restoring the previous item.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Draws the main equipment screen: party portraits, the four slots, the two
	/// strongest-equipment buttons, help text, the stat panel and, while bit 524288 of mnuFlg is
	/// set, a confirmation or result dialog over a darkened screen.
	/// </summary>
	private void menu_soubi_draw(gameSystem.GameLib app)
	{
		int a;
		int b;
		int c;
		int d;
		int e;
		int f;
		int g;
		int h;
		int i;
		string[] p = new string[]{"武器", "防具", "アクセサリ１", "アクセサリ２"};
		string[] r = new string[]{"Weapon", "Armor", "Accessory 1", "Accessory 2"};
		// d is the character id of the shown party member, and every slot lookup below adds it to
		// a soubi_idx_tbl base.
		d = app.scr_hensu[269 + app.show_chr];
		this.window_draw(app, 6, 8, 948, 74, 4, 1, 100);
		this.window_draw(app, 6, 88, 948, 110, 4, 4, 100);
		
		for (b = 0; b < app.player_max; b++)
		{
			// Centres the row of 156-pixel-spaced portraits, e.g. player_max 3 gives x = 278, 434,
			// 590.
			f = 434 - (app.player_max - 1) * 78 + b * 156;
			c = 0;
			// The portrait gets highlight style 2 only while focus is on the portrait row
			// (selOptSta 0) and sys_save[31] is nonzero.
			if (b == app.show_chr && app.selOptSta == 0 && app.sys_save[31] != 0)
			{
				c = 2;
			}
			this.draw_ptn(app, 324, f, 535);
			this.menu_bup_draw_sub(app, f, 535, app.scr_hensu[269 + b], 0, 0, c, 0, -1);
			// Each portrait registers touch key 24 + index over its 90x90 box.
			this.sys_key_req(24 + b, f, 535, 90, 90, 1, 2);
			if (b == app.show_chr)
			{
				this.window_draw(app, f, 535, 90, 90, 256, 11, 100);
			}
		}
		
		for (b = 0; b < 4; b++)
		{
			// The weapon slot is a large 400x155 box on the left; slots 1 to 3 are 76-pixel-high
			// boxes stacked 107 pixels apart on the right (y 229, 336, 443).
			if (b == 0)
			{
				f = 57;
				g = 247;
				h = 400;
				i = 155;
			}
			else
			{
				f = 500;
				g = 229 + (b - 1) * 107;
				h = 430;
				i = 76;
			}
			e = 8;
			c = 0;
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			// Only the focused slot gets the highlight colour and style 4; style flag 16384 is
			// added only while no dialog is open.
			if (b == app.selEqu && app.selOptSta != 0)
			{
				if ((app.mnuFlg & 524288) == 0)
				{
					e |= 16384;
				}
				c = 4;
				this.__setColor(app, 16776960);
			}
			// The touch key id (14 + slot) is passed only while no dialog is open; otherwise 0 is
			// passed so the slots ignore touches under the dialog.
			this.draw_win_cur_area(app, f, g, h, i, e, c, 100, (long) ((app.mnuFlg & 524288) == 0 ? 14 + b : 0));
			a = app.scr_hensu[this.soubi_idx_tbl[b] + d];
			// Ids below 60 mean the slot is empty. 60 to 171 are read as weapons (wep_str_tbl
			// offset 60), 172 to 225 as armour (amr_def_tbl offset 172), and anything higher shows
			// just its name.
			if (a >= 60)
			{
				this.draw_ptn_sub2(app, this.get_item_icon(a), f + 13, g + 17, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				if (a < 172)
				{
					this.wep_name_draw(app, 150 + d, f + 60, g + 26, 0, 8);
					this.wep_option_draw(app, f + 40, g + 60, app.scr_hensu[1694 + d], 0);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "ＡＴＫ", f + 97, g + 125, 8);
					}
					else
					{
						this.drawString_sub(app, "ATK", f + 97, g + 125, 8);
					}
					// The base attack comes from the weapon table. Any extra from get_equ_wep_atk
					// mode 2 is drawn after a plus sign only when positive.
					this.draw_kazu_str_sub(app, (int) this.wep_str_tbl[a - 60], 1, f + 292 - 80, g + 125, 1, 8, 16);
					
					e = this.get_equ_wep_atk(app, d, 2);
					if (e > 0)
					{
						if (gameSystem.japan)
						{
							this.drawString_sub(app, "＋", f + 292 - 64 + 4, g + 125, 8);
						}
						else
						{
							this.drawString_sub(app, "+", f + 292 - 64 + 4, g + 125, 8);
						}
						this.draw_kazu_str_sub(app, e, 1, f + 292, g + 125, 1, 8, 16);
					}
				}
				else if (a < 226)
				{
					if (gameSystem.japan)
					{
						this.drawString_sub(app, gameSystem.item_nam_tbl[a], f + 60, g + 10, 8);
					}
					else
					{
						this.drawString_sub(app, gameSystem.e_item_nam_tbl[a], f + 60, g + 10, 8);
					}
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "ＤＥＦ", f + 260, g + 45, 8);
					}
					else
					{
						this.drawString_sub(app, "DEF", f + 260, g + 45, 8);
					}
					this.draw_kazu_str_sub(app, (int) this.amr_def_tbl[a - 172], 1, f + 260 + 96, g + 45, 1, 8, 16);
				}
				else if (gameSystem.japan)
				{
					this.drawString_sub(app, gameSystem.item_nam_tbl[a], f + 60, g + 25, 8);
				}
				else
				{
					this.drawString_sub(app, gameSystem.e_item_nam_tbl[a], f + 60, g + 25, 8);
				}
			}
			else if (gameSystem.japan)
			{
				if (b == 0)
				{
					this.drawString_sub(app, "未装備", f + 60, g + 26, 8);
				}
				else
				{
					this.drawString_sub(app, "未装備", f + 60, g + 25, 8);
				}
			}
			else if (b == 0)
			{
				this.drawString_sub(app, "Empty", f + 60, g + 26, 8);
			}
			else
			{
				this.drawString_sub(app, "Empty", f + 60, g + 25, 8);
			}
			this.__setColor(app, 16777215);
			if (gameSystem.japan)
			{
				this.drawString_sub(app, p[b], f + 6, g - 24, 8);
			}
			else
			{
				this.drawString_sub(app, r[b], f + 6, g - 24, 8);
			}
		}
		
		// Button 0 is the shown character's strongest-equip button and button 1 the party-wide
		// one; they are selEqu values 4 and 5.
		for (b = 0; b < 2; b++)
		{
			if (b == 0)
			{
				c = 2;
			}
			else
			{
				c = 1;
			}
			e = 8;
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			if (b + 4 == app.selEqu && app.selOptSta != 0)
			{
				if ((app.mnuFlg & 524288) == 0)
				{
					e |= 16384;
				}
				c = 4;
				this.__setColor(app, 16776960);
			}
			this.draw_win_cur_area(app, 58 + b * 209, 424, 190, 82, e, c, 100, (long) ((app.mnuFlg & 524288) == 0 ? 18 + b : 0));
			if (b == 0)
			{
				this.drawString_sub(app, this.get_chr_name(app, app.scr_hensu[269 + app.show_chr]), 153 + b * 209, 437, 9);
			}
			else if (gameSystem.japan)
			{
				this.drawString_sub(app, "全員", 153 + b * 209, 437, 9);
			}
			else
			{
				this.drawString_sub(app, "Party", 153 + b * 209, 437, 9);
			}
			if (gameSystem.japan)
			{
				this.drawString_sub(app, "最強装備", 153 + b * 209, 473, 9);
			}
			else
			{
				this.drawString_sub(app, "Strongest", 153 + b * 209, 473, 9);
			}
		}
		// Help text for the focused slot is shown only for slots 0 to 3 while focus is on the
		// slots.
		if (app.selEqu < 4 && app.selOptSta != 0)
		{
			a = app.scr_hensu[this.soubi_idx_tbl[app.selEqu] + d];
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			if (a >= 60)
			{
				// Help strings are stored two per item, at (id << 1) and (id << 1) + 1; only ids
				// below 344 are looked up.
				if (a < 344)
				{
					for (b = 0; b < 2; b++)
					{
						if (gameSystem.japan)
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.item_setumei_tbl[(a << 1) + b]), 480, 16 + b * 30, 9);
						}
						else
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.e_item_setumei_tbl[(a << 1) + b]), 480, 16 + b * 30, 9);
						}
					}
				}
			}
			else if (app.selEqu < 4)
			{
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "何も装備されていません。", 480, 16, 9);
				}
				else
				{
					this.drawString_sub(app, "Nothing equipped.", 480, 16, 9);
				}
			}
		}
		this.soubi_param_draw(app, 6, 88, d);
		if ((app.mnuFlg & 524288) != 0)
		{
			this.fillRectRGB(0, 0, 960, 640, 2130706432, 0, 1);
			// selAsk 1 shows the yes/no prompt, using table entry 13 for the single-character
			// button (selEqu 4) and 14 otherwise. selAsk 2 shows the finished message.
			if (app.selAsk == 1)
			{
				if (gameSystem.japan)
				{
					if (app.selEqu == 4)
					{
						this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[13], this.menu_sel_ans_str_tbl[13], 2, app.selOdr, 21, 0);
					}
					else
					{
						this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[14], this.menu_sel_ans_str_tbl[14], 2, app.selOdr, 21, 0);
					}
				}
				else if (app.selEqu == 4)
				{
					this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[13], this.e_menu_sel_ans_str_tbl[13], 2, app.selOdr, 21, 0);
				}
				else
				{
					this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[14], this.e_menu_sel_ans_str_tbl[14], 2, app.selOdr, 21, 0);
				}
			}
			else if (app.selAsk == 2)
			{
				this.window_draw(app, 8, 205, 944, 230, 8, 5, 100);
				this.__setColor(app, 16777215);
				this.setShadowColor(app, 0);
				if (app.selEqu == 4)
				{
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "装備を最強にしました。", 480, 307, 9);
					}
					else
					{
						this.drawString_sub(app, "Equipped strongest equipment!", 480, 307, 9);
					}
				}
				else if (gameSystem.japan)
				{
					this.drawString_sub(app, "全員の装備を最強にしました。", 480, 307, 9);
				}
				else
				{
					this.drawString_sub(app, "The party's strongest equipment was equipped!", 480, 307, 9);
				}
				// The prompt arrow cycles through 5 patterns from 355, advancing every 4 ticks of
				// sysTim, and the whole screen is one touch key (23) to dismiss it.
				this.draw_ptn(app, 281, 902, 355 + app.sysTim / 4 % 5);
				this.sys_key_req(23, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
			}
			app.clrDrw |= 524288;
		}
	}
	
	/// <summary>
	/// Draws the six base stats, ATK, DEF and three job icons for character chr at panel origin (x,
	/// y). While an item in the list is highlighted, it also shows how each value would change.
	/// </summary>
	private void soubi_param_draw(gameSystem.GameLib app, int x, int y, int chr)
	{
		int a;
		int b;
		int c;
		int d;
		int e = 0;
		// Rows 1 to 5 list three scr_hensu bases whose entries are summed into that stat. Row 0
		// (HP) is read through chr_para_get instead, so only its first element is never used.
		int[][] f = new int[][]
		{
			new int[]{402},
			new int[]{418, 554, 730},
			new int[]{474, 562, 936},
			new int[]{490, 570, 944},
			new int[]{498, 586, 960},
			new int[]{506, 578, 952}
		};
		string[] g = new string[]{"ＨＰ", "ＭＰ", "ＳＴＲ", "ＶＩＴ", "ＩＮＴ", "ＳＰＤ"};
		string[] h = new string[]{"HP ", "MP ", "STR", "VIT", "INT", "SPD"};
		int[] i = new int[]{896, 904, 912, 920, 928};
		// l keeps the current values for the comparison pass: indices 0 to 5 are the six stats, 6
		// is ATK and 7 is DEF.
		int[] l = new int[8];
		this.__setColor(app, 16777215);
		this.setShadowColor(app, 0);
		for (a = 0; a < 6; a++)
		{
			if (gameSystem.japan)
			{
				// Stats sit in a 3x2 grid: columns 300 pixels apart and rows 33 apart, from a % 3
				// and a / 3.
				this.drawString_sub(app, g[a], x + 79 + a % 3 * 300, y + 8 + a / 3 * 33, 9, 20);
			}
			else
			{
				this.drawString_sub(app, h[a], x + 8 + 79 + a % 3 * 300, y + 8 + a / 3 * 33, 9, 14);
			}
			if (a == 0)
			{
				b = this.chr_para_get(app, chr, 8);
			}
			else
			{
				b = app.scr_hensu[f[a][0] + chr] + app.scr_hensu[f[a][1] + chr] + app.scr_hensu[f[a][2] + chr];
				// Summed stats are capped at 9999 for display; HP is not capped here.
				if (b > 9999)
				{
					b = 9999;
				}
			}
			l[a] = b;
			this.draw_kazu_str_sub(app, b, 1, x + 298 - 4 - 112 + a % 3 * 300, y + 8 + a / 3 * 33, 1, 8, 16);
		}
		if (gameSystem.japan)
		{
			this.drawString_sub(app, "ＡＴＫ", x + 79, y + 80, 9, 20);
		}
		else
		{
			this.drawString_sub(app, "ATK", x + 79 + 8, y + 80, 9, 14);
		}
		c = this.get_equ_wep_atk(app, chr, 0);
		l[6] = c;
		this.draw_kazu_str_sub(app, c, 1, x + 298 - 4 - 112, y + 80, 1, 8, 16);
		if (gameSystem.japan)
		{
			this.drawString_sub(app, "ＤＥＦ", x + 79 + 300, y + 80, 9, 20);
		}
		else
		{
			this.drawString_sub(app, "DEF", x + 79 + 300 + 8, y + 80, 9, 14);
		}
		// DEF is the sum of four stored bonuses, plus the armour table value when the item at 522
		// + chr is an armour id (172 or more).
		c = app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr] + app.scr_hensu[944 + chr] + app.scr_hensu[976 + chr];
		if (app.scr_hensu[522 + chr] >= 172)
		{
			c += (int) this.amr_def_tbl[app.scr_hensu[522 + chr] - 172];
		}
		l[7] = c;
		this.draw_kazu_str_sub(app, c, 1, x + 298 - 4 - 112 + 300, y + 80, 1, 8, 16);
		this.draw_ptn_sub(app, 332 + app.scr_hensu[872 + chr * 3], x + 104 + 600 - 60, y + 6 + 66, 50, 50, 0);
		
		for (a = 0; a < 3; a++)
		{
			this.draw_ptn_sub(app, this.job_icon_tbl[a], x + 114 + 600 + a * 68, y + 6 + 66, 50, 50, 0);
			if (gameSystem.japan)
			{
				// Character 2 shows a minus mark instead of job levels. Other characters show the
				// stored level plus one.
				if (chr == 2)
				{
					this.minus_draw_str(app, x + 158 + 600 + a * 68 + 2, y + 6 + 5 + 66, 2, 1, 8, 16);
				}
				else
				{
					this.draw_kazu_str_sub(app, app.scr_hensu[i[a] + chr] + 1, 1, x + 158 + 600 + a * 68, y + 6 + 5 + 66, 1, 8, 16);
				}
			}
			else if (chr == 2)
			{
				this.minus_draw_str(app, x + 168 + 600 + a * 68 + 2, y + 6 + 5 + 3 + 66, 2, 1, 8, 16);
			}
			else
			{
				this.draw_kazu_str_sub(app, app.scr_hensu[i[a] + chr] + 1, 1, x + 168 + 600 + a * 68, y + 6 + 5 + 3 + 66, 1, 8, 16);
			}
		}
		// The preview runs only with a non-empty list, the list open (show_equ_sel) and no
		// horizontal slide in progress (menu_pos_add_x 0).
		if (app.have_item_list_max > 0 && app.show_equ_sel != 0 && app.menu_pos_add_x == 0)
		{
			// d saves the item now in the slot so it can be put back after measuring.
			d = app.scr_hensu[this.soubi_idx_tbl[app.selEqu] + chr];
			a = (int) app.have_item_list[app.itemIdx];
			if (app.selEqu == 0)
			{
				// For the weapon slot, e saves the weapon's extra value so the restore at the end
				// can pack it back in.
				e = app.scr_hensu[1694 + chr];
				if (a != 9999)
				{
					// List entries for weapons index scr_hensu[1700 + entry]. The low byte plus 60
					// becomes the item id, and bits 8 to 15 go above bit 16, e.g. a stored 0x0305
					// packs to (3 << 16) | 65. 9999 is left as is.
					a = (short) ((int) ((byte) app.scr_hensu[1700 + (int) app.have_item_list[app.itemIdx]]));
					a = ((short) ((int) ((byte) (app.scr_hensu[1700 + (int) app.have_item_list[app.itemIdx]] >> 8 & 255)))) << 16 | (a & 255) + 60;
				}
			}
			// Equips the candidate in preview mode so the stats read below are the would-be
			// values.
			this.item_soubi_sub(app, app.selEqu, a, app.scr_hensu[269 + app.show_chr], -1, 1, 1);
			for (a = 0; a < 6; a++)
			{
				if (a == 0)
				{
					b = this.chr_para_get(app, chr, 8);
				}
				else
				{
					b = app.scr_hensu[f[a][0] + chr] + app.scr_hensu[f[a][1] + chr] + app.scr_hensu[f[a][2] + chr];
					if (b > 9999)
					{
						b = 9999;
					}
				}
				// Only changed values are redrawn: a plus sign in one colour for a gain, a minus
				// sign in another for a loss, then the new value against the old through
				// para_num_str_draw.
				if (b - l[a] != 0)
				{
					if (b - l[a] > 0)
					{
						this.__setColor(app, 65535);
						if (gameSystem.japan)
						{
							this.drawString_sub(app, "＋", x + 298 - 12 - 80 + a % 3 * 300, y + 8 + a / 3 * 33, 8);
						}
						else
						{
							this.drawString_sub(app, "+", x + 298 - 12 - 80 + a % 3 * 300, y + 8 + a / 3 * 33, 8);
						}
					}
					else
					{
						this.__setColor(app, 16711680);
						if (gameSystem.japan)
						{
							this.drawString_sub(app, "－", x + 298 - 12 - 80 + a % 3 * 300, y + 8 + a / 3 * 33, 8);
						}
						else
						{
							this.drawString_sub(app, "-", x + 298 - 12 - 80 + a % 3 * 300, y + 8 + a / 3 * 33, 8);
						}
					}
					this.para_num_str_draw(app, b, l[a], x + 298 - 8 + a % 3 * 300, y + 8 + a / 3 * 33, 1, 8, 16);
				}
			}
			c = this.get_equ_wep_atk(app, chr, 0);
			if (c - l[6] != 0)
			{
				if (c - l[6] > 0)
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 298 - 12 - 80, y + 80, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 298 - 12 - 80, y + 80, 8);
					}
				}
				else
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 298 - 12 - 80, y + 80, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 298 - 12 - 80, y + 80, 8);
					}
				}
				this.para_num_str_draw(app, c, l[6], x + 298 - 8, y + 80, 1, 8, 16);
			}
			c = app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr] + app.scr_hensu[944 + chr] + app.scr_hensu[976 + chr];
			if (app.scr_hensu[522 + chr] >= 172)
			{
				c += (int) this.amr_def_tbl[app.scr_hensu[522 + chr] - 172];
			}
			if (c - l[7] != 0)
			{
				if (c - l[7] > 0)
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 298 - 12 - 80 + 300, y + 80, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 298 - 12 - 80 + 300, y + 80, 8);
					}
				}
				else
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 298 - 12 - 80 + 300, y + 80, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 298 - 12 - 80 + 300, y + 80, 8);
					}
				}
				this.para_num_str_draw(app, c, l[7], x + 298 - 8 + 300, y + 80, 1, 8, 16);
			}
			// Puts the original item back: for weapons the saved extra value goes in bits 16 and
			// up over the low 16 bits of d; an empty slot (d below 0) is restored as 9999.
			if (d >= 0)
			{
				if (app.selEqu == 0)
				{
					d = (e & 255) << 16 | d & 65535;
				}
				this.item_soubi_sub(app, app.selEqu, d, app.scr_hensu[269 + app.show_chr], -1, 1, 1);
			}
			else
			{
				this.item_soubi_sub(app, app.selEqu, 9999, app.scr_hensu[269 + app.show_chr], -1, 1, 1);
			}
		}
	}
	
	/// <summary>
	/// Backs out one level: first closes an open dialog (the mask clears only bit 524288), then
	/// leaves the item list for slot selection, and otherwise leaves the equipment screen entirely.
	/// </summary>
	private void menu_soubi_ret(gameSystem.GameLib app)
	{
		if ((app.mnuFlg & 524288) != 0)
		{
			app.mnuFlg &= -524289;
		}
		else if (app.show_equ_sel != 0)
		{
			app.show_equ_sel = 0;
			// Re-creates the five-entry slot/button selector with the cursor on the slot just
			// used.
			this.sel_ctrl_init(app, 0, app.selEqu, 5);
		}
		else
		{
			app.sftKeyChg2 = 0;
			app.genCnt = 0;
			// Leaving the screen deletes image slot 4, restores the menu title and main menu
			// selector, then pops this screen.
			this.image_delete(app, 4);
			app.sub_cock_draw_cancel_flg = 0;
			if (gameSystem.japan)
			{
				app.menu_title = "MENU";
			}
			else
			{
				app.menu_title = "Menu";
			}
			app.show_chr_sel = 0;
			this.sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
			this.kill_menu();
		}
	}
	
	/// <summary>
	/// Opens the item list for slot selEqu, starting at the first page, building have_item_list
	/// before the submenu is pushed.
	/// </summary>
	private void menu_soubi_sub_init(gameSystem.GameLib app)
	{
		app.joy_wait = 5L;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.genCnt = 0;
		app.show_equ_sel = 1;
		this.soubi_list_set(app, app.scr_hensu[269 + app.show_chr], app.selEqu);
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
		this.add_menu(new gameSystem.Delegate(this.menu_soubi_sub_ctrl), new gameSystem.Delegate(this.menu_soubi_sub_draw), new gameSystem.Delegate(this.menu_soubi_sub_ret));
	}
	
	/// <summary>
	/// Handles input in the item list: page flicks and page-button touches, direct item taps,
	/// confirming an item, and two-column cursor movement over 8-item pages.
	/// </summary>
	private void menu_soubi_sub_ctrl(gameSystem.GameLib app)
	{
		int a;
		int b;
		int c = 0;
		// a is the start index of the last page, e.g. 17 items give 16 and exactly 16 items give
		// 8.
		a = app.have_item_list_max / 8 * 8;
		if (a == app.have_item_list_max)
		{
			a -= 8;
		}
		// Flick result 0 means no flick, so page buttons are checked; 2 jumps to the first page
		// and 3 to the last.
		b = this.menu_flick_chk(app, app.itemIdxSta, a);
		if (b == 0)
		{
			// The page count rounds up, e.g. 9 items make 2 pages. A positive result is a 1-based
			// page, and touching the current page only resets touch tracking.
			b = this.page_window_touch_ctrl(app, 480, 561, 28, 36, (app.have_item_list_max + 8 - 1) / 8, app.itemIdxSta / 8);
			if (b > 0)
			{
				if (b - 1 != app.itemIdxSta / 8)
				{
					this.snd_req_sub(app, 22, 1);
					this.menu_flick_set(app, b - 1, app.itemIdxSta, 8, 0);
				}
				else
				{
					this.page_window_touch_init(app);
				}
			}
		}
		else if (b == 2)
		{
			this.menu_flick_set(app, 0, app.itemIdxSta, 8, 1);
		}
		else if (b == 3)
		{
			this.menu_flick_set(app, a / 8, app.itemIdxSta, 8, 1);
		}
		if (b == 0)
		{
			// Direct item keys count only when none of the joyCnt bits in 1225 are held. Their
			// index is relative to the page start, and tapping the already-selected item acts as a
			// confirm.
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 4177920L) != 0L)
			{
				a = this.get_sc_key_idx(app.joyTrg & 4177920L) + app.itemIdxSta;
				if (app.itemIdx != a)
				{
					this.snd_req_sub(app, 21, 1);
					app.itemIdx = a;
				}
				else
				{
					c = 1;
				}
			}
			if ((app.joyTrg & 1024L) != 0L || c != 0)
			{
				if (app.have_item_list_max > 0)
				{
					// The equip goes ahead if any of these holds: the entry is 9999, the slot is
					// weapon or armour, item_dat_tbl column 2 is nonzero, chr_soubi_chk returns 0,
					// or the item is already in this slot.
					if (app.have_item_list[app.itemIdx] == 9999 || app.selEqu < 2 || (int) this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] != 0 || this.chr_soubi_chk(app, app.show_chr, (int) app.have_item_list[app.itemIdx]) == 0 || app.scr_hensu[this.soubi_idx_tbl[app.selEqu] + app.scr_hensu[269 + app.show_chr]] == (int) app.have_item_list[app.itemIdx])
					{
						a = 0;
						// Items 265 to 272 and 234 also need ring_soubi_ok_chk for accessory slot
						// selEqu - 2; a result of 0 blocks the equip silently.
						if ((app.have_item_list[app.itemIdx] >= 265 && app.have_item_list[app.itemIdx] <= 272) || app.have_item_list[app.itemIdx] == 234)
						{
							if (this.ring_soubi_ok_chk(app, app.show_chr, app.selEqu - 2, (int) app.have_item_list[app.itemIdx]) == 0)
							{
								a = 1;
							}
						}
						if (a == 0)
						{
							this.snd_req_sub(app, 22, 1);
							a = (int) app.have_item_list[app.itemIdx];
							// Weapons use the same packed id as the stat preview.
							if (app.selEqu == 0 && a != 9999)
							{
								a = (short) ((int) ((byte) app.scr_hensu[1700 + (int) app.have_item_list[app.itemIdx]]));
								a = ((short) ((int) ((byte) (app.scr_hensu[1700 + (int) app.have_item_list[app.itemIdx]] >> 8 & 255)))) << 16 | (a & 255) + 60;
							}
							this.item_soubi(app, app.selEqu, a, app.scr_hensu[269 + app.show_chr], -1, 0);
							// After equipping, the list is rebuilt, the cursor reset and the
							// submenu popped, returning to slot selection with a 5-frame input
							// wait.
							this.soubi_list_set(app, app.scr_hensu[269 + app.show_chr], app.selEqu);
							app.itemIdx = 0;
							app.itemIdxSta = 0;
							app.show_equ_sel = 0;
							app.joy_wait = 5L;
							this.kill_menu();
						}
					}
				}
			}
			else
			{
				a = app.itemIdx;
				this.item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
				if (a == app.itemIdx)
				{
					// When the cursor did not move, joyCnt bit 1 jumps to the page's last row in
					// the same column. The jump steps back by 2 while past the end, e.g. index 1
					// with 5 items goes 7, 5, 3.
					if ((app.joyCnt & 1L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						app.itemIdx = app.itemIdx + 8 - 2;
						while (app.itemIdx >= app.have_item_list_max)
						{
							app.itemIdx -= 2;
						}
					}
					else if ((app.joyCnt & 8L) != 0L)
					{
						this.snd_req_sub(app, 21, 1);
						app.itemIdx = app.itemIdxSta + app.itemIdx % 2;
					}
				}
			}
		}
		a = app.itemIdxSta;
		// While a flick scroll runs, the cursor either lands on a pending jump target or moves by
		// the same amount as the page start. It is then clamped to the last item.
		b = this.menu_flick_ctrl(app, ref app.itemIdxSta, 8);
		if (b != 0)
		{
			if (app.menu_flick_jump_idx >= 0)
			{
				app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;
				if (app.menu_flick_jump_csr >= 0)
				{
					app.itemIdx = app.menu_flick_jump_csr;
				}
				app.menu_flick_jump_idx = -1;
				app.menu_flick_jump_csr = -1;
			}
			else
			{
				app.itemIdx += app.itemIdxSta - a;
			}
			if (app.itemIdx >= app.have_item_list_max)
			{
				app.itemIdx = app.have_item_list_max - 1;
			}
		}
	}
	
	/// <summary>
	/// Draws the item list over the equipment panels: page indicator, two-column list, scroll
	/// arrows, the highlighted item's help text and the stat comparison.
	/// </summary>
	private void menu_soubi_sub_draw(gameSystem.GameLib app)
	{
		int a;
		int b;
		int c;
		c = app.scr_hensu[269 + app.show_chr];
		// While a page jump is pending, the indicator shows the target page without slide offset.
		if (app.menu_flick_jump_idx >= 0)
		{
			this.page_window_draw(app, 480, 561, 28, 36, (app.have_item_list_max + 8 - 1) / 8, app.menu_flick_jump_idx / 8, 0, 960);
		}
		else
		{
			this.page_window_draw(app, 480, 561, 28, 36, (app.have_item_list_max + 8 - 1) / 8, app.itemIdxSta / 8, app.menu_pos_add_x, 960);
		}
		this.window_draw(app, 6, 8, 948, 74, 4, 1, 100);
		this.window_draw(app, 6, 88, 948, 110, 4, 4, 100);
		// Registers one screen-sized drag area so flicks work anywhere.
		this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		if (gameSystem.japan)
		{
			this.item_list_draw2(app, 69, 211, 400, 76, 421, 82, app.have_item_list, gameSystem.item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 2, app.itemIdx, 0, 5, 0, 14);
		}
		else
		{
			this.item_list_draw2(app, 69, 211, 400, 76, 421, 82, app.have_item_list, gameSystem.e_item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 2, app.itemIdx, 0, 5, 0, 14);
		}
		// Side arrows appear only with more than one page; they sway 0 to 3 pixels with sysTim and
		// double as touch keys 12 and 13.
		if (app.have_item_list_max > 8)
		{
			this.draw_ptn_sub2(app, 328, 10 - app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
			this.sys_key_req(12, 10, 283, 50, 60, 1, 2);
			this.draw_ptn_sub2(app, 329, 900 + app.sysTim / 4 % 4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
			this.sys_key_req(13, 895, 283, 50, 60, 1, 2);
		}
		if (app.have_item_list_max > 0 && app.menu_pos_spd_x == 0)
		{
			a = (int) app.have_item_list[app.itemIdx];
			// Only the item id is needed here, so just the low byte plus 60 is used and the packed
			// high bits are skipped.
			if (app.selEqu == 0 && a != 9999)
			{
				a = (int) ((byte) app.scr_hensu[1700 + (int) app.have_item_list[app.itemIdx]]) + 60;
			}
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			// Entry 9999 is the remove-equipment choice and gets its own help line.
			if (a != 9999)
			{
				if (a >= 60 && a < 344)
				{
					for (b = 0; b < 2; b++)
					{
						if (gameSystem.japan)
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.item_setumei_tbl[(a << 1) + b]), 480, 16 + b * 30, 9);
						}
						else
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.e_item_setumei_tbl[(a << 1) + b]), 480, 16 + b * 30, 9);
						}
					}
				}
			}
			else if (gameSystem.japan)
			{
				this.drawString_sub(app, "装備を外します", 480, 16, 9);
			}
			else
			{
				this.drawString_sub(app, "Removes current equipment.", 480, 16, 9);
			}
		}
		// Passing the character id lets soubi_param_draw show the preview for the highlighted
		// item.
		this.soubi_param_draw(app, 6, 88, c);
	}
	
	/// <summary>
	/// Closing the list without choosing leaves equipment unchanged and returns to slot selection.
	/// </summary>
	private void menu_soubi_sub_ret(gameSystem.GameLib app)
	{
		app.show_equ_sel = 0;
		this.kill_menu();
	}
	
	/// <summary>
	/// Opens the memo screen with two tabs, focus starting in the content (selOptSta 1), and starts
	/// the quest view beneath.
	/// </summary>
	private void menu_memo_init(gameSystem.GameLib app)
	{
		app.sftKeyChg = 3;
		app.selSys = 0;
		app.selOpt = 0;
		app.selOptSta = 1;
		this.sel_ctrl_init(app, 1, app.selOpt, 2);
		this.menu_quest_init(app);
		app.sub_cock_draw_cancel_flg = 1;
		this.add_menu(new gameSystem.Delegate(this.menu_memo_ctrl), new gameSystem.Delegate(this.menu_memo_draw), new gameSystem.Delegate(this.menu_memo_ret));
	}
	
	/// <summary>
	/// Splits input between the two tab buttons and the quest view: shortcut keys switch tabs
	/// directly, and otherwise input goes to the tabs while selOptSta is 0 and to menu_quest_ctrl
	/// when it is not.
	/// </summary>
	private void menu_memo_ctrl(gameSystem.GameLib app)
	{
		int a = 0;
		int b;
		int c = app.selOpt;
		if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 98304L) != 0L)
		{
			// The shortcut keys map to tab indexes one below get_sc_key_idx; picking a different
			// tab sets a so the change below runs this frame.
			b = this.get_sc_key_idx(app.joyTrg & 98304L) - 1;
			if (b != app.selOpt)
			{
				this.snd_req_sub(app, 22, 1);
				app.selOpt = b;
				this.sel_ctrl_sub_init(app, 1, app.selOpt, 2, 1, 1);
				a = 1;
				app.selOptSta = 1;
			}
		}
		if (app.selOptSta == 0 || a != 0)
		{
			// joyCnt bits in 9 move focus from the tabs to the content.
			if ((app.joyCnt & 9L) != 0L)
			{
				app.selOptSta = 1;
			}
			else if (a == 0)
			{
				app.selOpt = this.sel_ctrl(app);
			}
			if (c != app.selOpt)
			{
				app.selSys = app.selOpt;
				// Both entries of the table are menu_quest_init, so either tab re-runs the quest
				// view setup.
				gameSystem.Delegate[] d = new gameSystem.Delegate[]{new gameSystem.Delegate(this.menu_quest_init), new gameSystem.Delegate(this.menu_quest_init)};
				app.sub_cock_draw_cancel_flg = 1;
				d[app.selSys](app);
			}
		}
		else
		{
			this.menu_quest_ctrl(app);
		}
	}
	
	/// <summary>
	/// Draws the two tab buttons from row 1 of sel_btn_pos_tbl, highlighting the focused one and
	/// framing the active tab (selSys), then draws the quest view.
	/// </summary>
	private void menu_memo_draw(gameSystem.GameLib app)
	{
		int a;
		int b;
		int c;
		int d;
		int e;
		int f;
		int g = 1;
		for (a = 0; a < 2; a++)
		{
			c = 8 + this.sel_btn_pos_tbl[g, 0] + a * this.sel_btn_pos_tbl[g, 2];
			d = 556;
			this.__setColor(app, 16777215);
			e = 0;
			f = 16;
			b = 100;
			if (a == app.selOpt && app.sys_save[31] != 0 && app.selOptSta == 0)
			{
				e = 4;
				f |= 16384;
				this.__setColor(app, 16776960);
			}
			this.window_draw(app, c, d, (int) this.sel_btn_pos_tbl[g, 1], 70, f, e, b);
			if (gameSystem.japan)
			{
				this.drawString_sub(app, this.menu_sel_ans_str_tbl[29][a], c + (int) this.sel_btn_pos_tbl[g, 1] / 2, d + 24, 9);
			}
			else
			{
				this.drawString_sub(app, this.e_menu_sel_ans_str_tbl[29][a], c + (int) this.sel_btn_pos_tbl[g, 1] / 2, d + 24, 9);
			}
			if (a == app.selSys)
			{
				this.window_draw(app, c - 6, d - 6, (int) this.sel_btn_pos_tbl[g, 1] + 12, 82, 256, 11, 100);
			}
			// Each tab is touch key 15 + index.
			this.sys_key_req(15 + a, c, d, (int) this.sel_btn_pos_tbl[g, 1], 70, 1, 2);
		}
		this.menu_quest_draw(app);
	}
	
	/// <summary>
	/// Restores the main menu selector and flags before popping the memo screen.
	/// </summary>
	private void menu_memo_ret(gameSystem.GameLib app)
	{
		this.sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
		app.sub_cock_draw_cancel_flg = 0;
		app.genCnt = 0;
		this.kill_menu();
	}
}
