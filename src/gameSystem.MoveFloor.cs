/*
 * Draws the equipment screen's stat-change preview, picks the best owned gear per slot, renders
 * the main field menu, finds quests by flag state, decides which menu icons are locked, and drives
 * moving and ice floors for up to two characters. The preview and the auto-equip both work by
 * actually equipping through item_soubi_sub or item_soubi and reading the resulting stats from
 * scr_hensu, so they share that stat state with the rest of the game. The floor code keeps two
 * slots in mov_yuka_chk_chr, with 200 marking a free slot. Each slot has a per-step offset in
 * mov_yuka_x/mov_yuka_y, and the per-frame checks push a character's target position by that
 * offset while it stands on floor tiles.
 */
using UnityEngine;
public partial class gameSystem
{
	/// <summary>
	/// Shows what equipping item i_idx would change for character chr: if it is already in the slot
	/// it prints the equipped label, and if bit chr of item_dat_tbl[i_idx][3] is clear it draws
	/// pattern 409 instead. Otherwise it records the current attack and three stat sums, equips the
	/// candidate with item_soubi_sub, and draws one row per changed stat. It then re-equips the
	/// previously held item, so the call order snapshot, equip, compare, restore must be kept or
	/// the character is left wearing the preview item. A mode of 150 or more means weapon slot 0
	/// with mode-150 selecting the entry at scr_hensu[1700+n].
	/// </summary>
	private void soubi_para_draw(gameSystem.GameLib app, int chr, int i_idx, int x, int y, int mode)
	{
		int[] array = new int[]
		{
			2,
			3,
			4,
			5,
			6
		};
		int num6 = array[chr];
		this.__setColor(app, 16777215);
		this.setShadowColor(app, 0);
		int num7 = i_idx;
		int num8 = 0;
		int num9 = -1;
		// For example, a mode of 153 becomes mode 0 with num9 = 3.
		if (mode >= 150)
		{
			num9 = mode - 150;
			mode = 0;
		}
		// Mode 2 matches either of two consecutive slots (soubi_idx_tbl[2] and [3]). Modes 0 and 2
		// never show the label through the first clause.
		if ((i_idx == app.scr_hensu[(int)((short)(this.soubi_idx_tbl[mode] + chr))] && mode != 0 && mode != 2) || (mode == 2 && (i_idx == app.scr_hensu[(int)((short)(this.soubi_idx_tbl[mode] + chr))] || i_idx == app.scr_hensu[(int)((short)(this.soubi_idx_tbl[mode + 1] + chr))])))
		{
			if (gameSystem.japan)
			{
				this.drawString_sub(app, "装備中", x + 163, y + 32, 9);
			}
			else
			{
				this.drawString_sub(app, "Equip", x + 163, y + 32, 9);
			}
		}
		else if ((this.item_dat_tbl[i_idx][3] & 1 << chr) == 0)
		{
			this.draw_ptn(app, 409, x + 131, y + 12);
		}
		else
		{
			this.setFont(0, 18);
			int num10 = 0;
			int num11 = num10;
			int num12 = num10;
			int num13 = num10;
			int num15 = num10;
			// These four "before" values must be read before item_soubi_sub below changes the
			// equipment.
			num15 = this.get_equ_wep_atk(app, chr, 0);
			// The defence total sums four stat entries, plus an amr_def_tbl bonus when the item in
			// slot 522 is numbered 172 or higher (table index = item - 172).
			num13 = (int)(app.scr_hensu[(int)((short)(490 + chr))] + app.scr_hensu[(int)((short)(570 + chr))] + app.scr_hensu[(int)((short)(944 + chr))] + app.scr_hensu[(int)((short)(976 + chr))]);
			if (app.scr_hensu[(int)((short)(522 + chr))] >= 172)
			{
				num13 += (int)this.amr_def_tbl[(int)(app.scr_hensu[(int)((short)(522 + chr))] - 172)];
			}
			num11 = (int)(app.scr_hensu[(int)((short)(506 + chr))] + app.scr_hensu[(int)((short)(578 + chr))] + app.scr_hensu[(int)((short)(952 + chr))]);
			num12 = (int)(app.scr_hensu[(int)((short)(498 + chr))] + app.scr_hensu[(int)((short)(586 + chr))] + app.scr_hensu[(int)((short)(960 + chr))]);
			// This is the item currently in the slot, kept so it can be put back after the
			// preview.
			int i_idx2 = app.scr_hensu[(int)((short)(this.soubi_idx_tbl[mode] + chr))];
			if (mode == 0)
			{
				num8 = (int)app.scr_hensu[(int)((short)(1694 + chr))];
				if (i_idx != 9999 && num9 != -1)
				{
					// The candidate is rebuilt from the packed entry at scr_hensu[1700+num9]: its
					// low byte plus 60 goes in the low 16 bits and its high byte in bits 16-23.
					// For example, low byte 5 and high byte 2 give (2 << 16) | 65 = 131137. The
					// 9999 value is left as it is.
					i_idx = (int)((short)(app.scr_hensu[(int)((short)(1700 + num9))] & 255));
					i_idx = ((int)((sbyte)(app.scr_hensu[(int)((short)(1700 + num9))] >> 8 & 255)) & 255) << 16 | ((i_idx & 255) + 60 & 65535);
				}
			}
			// Equips the candidate so that the stat reads below reflect it.
			this.item_soubi_sub(app, mode, i_idx, chr, -1, 1, 1);
			int num16 = 0;
			int num17 = this.get_equ_wep_atk(app, chr, 0);
			// Attack rows are shown whenever the value changes. For the slot that soubi_idx_tbl
			// maps to 514, the row is shown even at zero difference.
			if (num17 - num15 != 0 || this.soubi_idx_tbl[mode] == 514)
			{
				int num18 = 3;
				if ((num17 - num15) / 1000 != 0)
				{
					num18 = 4;
				}
				int num19 = num17 - num15;
				if (num19 < 0)
				{
					num19 *= -1;
				}
				// The sign is right-aligned in front of the number that ends at x+209, at 12 px
				// per unit from get_num_keta. For example, if that returns 2, the sign goes at
				// x+184.
				int num20 = this.get_num_keta(app, num19);
				if (num17 < num15)
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 101 + 108 - num20 * 12 - 1, y + 3, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 101 + 108 - num20 * 12 - 1, y + 3, 8);
					}
				}
				else
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 101 + 108 - num20 * 12 - 1, y + 3, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 101 + 108 - num20 * 12 - 1, y + 3, 8);
					}
				}
				this.draw_kazu_str_sub(app, num19, 1, x + 101 + 108, y + 3, 1, 8, 12);
				if (gameSystem.japan)
				{
					// The original item index decides the labels: indexes below 226 use ATK/DEF
					// and others use STR/VIT.
					if (num7 < 226)
					{
						this.drawString_sub(app, "ＡＴＫ", x + 101, y + 3, 8, 14);
					}
					else
					{
						this.drawString_sub(app, "ＳＴＲ", x + 101, y + 3, 8, 14);
					}
				}
				else if (num7 < 226)
				{
					this.drawString_sub(app, "ATK", x + 101, y + 3, 8, 14);
				}
				else
				{
					this.drawString_sub(app, "STR", x + 101, y + 3, 8, 14);
				}
				// num16 counts the rows drawn so far, and each later row sits 20 px lower.
				num16++;
			}
			num17 = (int)(app.scr_hensu[(int)((short)(490 + chr))] + app.scr_hensu[(int)((short)(570 + chr))] + app.scr_hensu[(int)((short)(944 + chr))] + app.scr_hensu[(int)((short)(976 + chr))]);
			if (app.scr_hensu[(int)((short)(522 + chr))] >= 172)
			{
				num17 += (int)this.amr_def_tbl[(int)(app.scr_hensu[(int)((short)(522 + chr))] - 172)];
			}
			// Defence is forced to show for the slot that soubi_idx_tbl maps to 522.
			if (num17 - num13 != 0 || this.soubi_idx_tbl[mode] == 522)
			{
				int num18 = 3;
				if ((num17 - num13) / 1000 != 0)
				{
					num18 = 4;
				}
				int num19 = num17 - num13;
				if (num19 < 0)
				{
					num19 *= -1;
				}
				int num20 = this.get_num_keta(app, num19);
				if (num17 < num13)
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				else
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				this.draw_kazu_str_sub(app, num19, 1, x + 101 + 108, y + 3 + num16 * 20, 1, 8, 12);
				if (gameSystem.japan)
				{
					if (num7 < 226)
					{
						this.drawString_sub(app, "ＤＥＦ", x + 101, y + 3 + num16 * 20, 8, 14);
					}
					else
					{
						this.drawString_sub(app, "ＶＩＴ", x + 101, y + 3 + num16 * 20, 8, 14);
					}
				}
				else if (num7 < 226)
				{
					this.drawString_sub(app, "DEF", x + 101, y + 3 + num16 * 20, 8, 14);
				}
				else
				{
					this.drawString_sub(app, "VIT", x + 101, y + 3 + num16 * 20, 8, 14);
				}
				num16++;
			}
			num17 = (int)(app.scr_hensu[(int)((short)(506 + chr))] + app.scr_hensu[(int)((short)(578 + chr))] + app.scr_hensu[(int)((short)(952 + chr))]);
			if (num17 - num11 != 0)
			{
				int num18 = 3;
				if ((num17 - num11) / 1000 != 0)
				{
					num18 = 4;
				}
				int num19 = num17 - num11;
				if (num19 < 0)
				{
					num19 *= -1;
				}
				int num20 = this.get_num_keta(app, num19);
				if (num17 < num11)
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				else
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				this.draw_kazu_str_sub(app, num19, 1, x + 101 + 108, y + 3 + num16 * 20, 1, 8, 12);
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "ＳＰＤ", x + 101, y + 3 + num16 * 20, 8, 14);
				}
				else
				{
					this.drawString_sub(app, "SPD", x + 101, y + 3 + num16 * 20, 8, 14);
				}
				num16++;
			}
			num17 = (int)(app.scr_hensu[(int)((short)(498 + chr))] + app.scr_hensu[(int)((short)(586 + chr))] + app.scr_hensu[(int)((short)(960 + chr))]);
			if (num17 - num12 != 0)
			{
				int num18 = 3;
				if ((num17 - num12) / 1000 != 0)
				{
					num18 = 4;
				}
				int num19 = num17 - num12;
				if (num19 < 0)
				{
					num19 *= -1;
				}
				int num20 = this.get_num_keta(app, num19);
				if (num17 < num12)
				{
					this.__setColor(app, 16711680);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "－", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "-", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				else
				{
					this.__setColor(app, 65535);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "＋", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
					else
					{
						this.drawString_sub(app, "+", x + 101 + 108 - num20 * 12 - 1, y + 3 + num16 * 20, 8);
					}
				}
				this.draw_kazu_str_sub(app, num19, 1, x + 101 + 108, y + 3 + num16 * 20, 1, 8, 12);
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "ＩＮＴ", x + 101, y + 3 + num16 * 20, 8, 14);
				}
				else
				{
					this.drawString_sub(app, "INT", x + 101, y + 3 + num16 * 20, 8, 14);
				}
			}
			// Restore step: the old item is re-equipped, or 9999 if the slot was empty (negative).
			// In mode 0 the high byte saved from scr_hensu[1694+chr] is packed back into bits
			// 16-23.
			this.setFont(0, 24);
			if (i_idx2 >= 0)
			{
				if (mode == 0 && num8 > 0)
				{
					i_idx2 = ((num8 & 255) << 16 | i_idx2 & 65535);
				}
				this.item_soubi_sub(app, mode, i_idx2, chr, -1, 1, 1);
			}
			else
			{
				this.item_soubi_sub(app, mode, 9999, chr, -1, 1, 1);
			}
		}
	}
	/// <summary>
	/// Auto-equips, for each slot, the owned item that scores strictly higher than what is
	/// equipped. Mode 0 covers slots 0 and 1, and any other mode covers only slot 0. Slot 0 is
	/// scored by get_have_wep_atk/get_equ_wep_atk with argument 3, and other slots by
	/// get_soubi_dat. Because the comparison is strict, ties leave the current item, and among
	/// equal candidates the first one in the list wins.
	/// </summary>
	private void saikyou_soubi_set(gameSystem.GameLib app, int chr, int mode)
	{
		int num = 2;
		if (mode != 0)
		{
			num--;
		}
		for (int i = 0; i < num; i++)
		{
			// This call fills have_item_list and have_item_list_max for slot i, and the scan below
			// reads them.
			this.soubi_list_set_sub(app, chr, i);
			if ((int)app.have_item_list_max > 0)
			{
				int num2;
				if (i == 0)
				{
					num2 = this.get_equ_wep_atk(app, chr, 3);
				}
				else
				{
					num2 = this.get_soubi_dat(app, (int)app.scr_hensu[(int)((short)(this.soubi_idx_tbl[i] + chr))]);
				}
				int num3 = -1;
				for (int j = 0; j < (int)app.have_item_list_max; j++)
				{
					// 9999 entries are skipped, so they are never chosen.
					if (app.have_item_list[(int)((short)j)] != 9999)
					{
						int num4;
						if (i == 0)
						{
							num4 = this.get_have_wep_atk(app, (int)app.have_item_list[(int)((short)j)], 3);
						}
						else
						{
							num4 = this.get_soubi_dat(app, (int)app.have_item_list[(int)((short)j)]);
						}
						if (num4 > num2)
						{
							num3 = (int)((short)j);
							num2 = num4;
						}
					}
				}
				if (num3 >= 0)
				{
					int i_idx = (int)app.have_item_list[(int)((short)num3)];
					// Weapon entries are unpacked from scr_hensu[1700+entry] into the same layout
					// soubi_para_draw uses: (high byte << 16) | (low byte + 60).
					if (i == 0 && i_idx != 9999)
					{
						i_idx = (int)((short)(app.scr_hensu[(int)((short)(1700 + (int)app.have_item_list[(int)((short)num3)]))] & 255));
						i_idx = ((int)((short)(app.scr_hensu[(int)((short)(1700 + (int)app.have_item_list[(int)((short)num3)]))] >> 8 & 255)) & 255) << 16 | ((i_idx & 255) + 60 & 65535);
					}
					this.item_soubi(app, this.soubi_type_tbl2[i], i_idx, chr, -1, 0);
				}
			}
		}
	}
	/// <summary>
	/// Renders the main menu on an offset, unclipped 2D layer and restores the layer and clipping
	/// at the end. With no character selection it draws 12 icons that slide and fade according to
	/// menu_act_time, plus an optional tweet button. With a selection it draws the character-choice
	/// window. It then draws the gold/time box and party status, choosing which member to highlight
	/// from selMnu and the flags.
	/// </summary>
	private void menu_main_draw(gameSystem.GameLib app, int mode, int flg)
	{
		int num = -1;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num9 = 0;
		// Maps selMnu to a row of menu_sel_str_tbl/e_menu_sel_str_tbl. It is only indexed in the
		// character-selection branch.
		int[] array = new int[]
		{
			-1,
			0,
			1,
			-1,
			-1,
			33,
			3,
			-1,
			-1,
			-1,
			25,
			-1
		};
		num3 = (num4 = 0);
		num5 = 0;
		this.draw_menu_back(app);
		int num10 = 0;
		int num11 = 0;
		this.req_flush(1);
		// The 960x640 request is mapped to 480x320 and shifted by the screen offset. num10/num11
		// below cancel that offset for the icon positions.
		this.g2d_req_init(this.layer_zoom[this.cam_layer], (float)(0 + this.screen_ofx), (float)(0 - this.screen_ofy), 960f, 640f, 480f, 320f);
		this.clip_enable_flg = false;
		num10 -= 0 + this.screen_ofx;
		num11 -= 0 + this.screen_ofy;
		if ((flg & 532496) == 0)
		{
			if (app.show_chr_sel == 0)
			{
				num5 = 0;
				// num5 is the slide amount squared. A positive menu_act_time counts down to the
				// opening, so a time of 7 gives (10-7)² = 9 and a slide of 36 px for the tweet
				// button.
				if (app.menu_act_time > 0)
				{
					num5 = 10 - app.menu_act_time;
					if (num5 < 0)
					{
						num5 = 0;
					}
				}
				else if (app.menu_act_time < 0)
				{
					num5 = app.menu_act_time;
					if (num5 > 0)
					{
						num5 = 0;
					}
				}
				num5 *= num5;
				num3 = num5 * 4;
				if (num3 > 84)
				{
					num3 = 84;
				}
				// The icons sit in a grid of 6 columns by 2 rows, 160 px apart across and 176 px
				// apart down. Columns 1 and 4 are dropped by 30 px.
				int num12 = 0;
				while (num12 < 12)
				{
					int num13 = 10 + num12 % 6 * 160 + num10;
					int num14 = 93 + num12 / 6 * 176 + num11;
					if (num12 % 6 == 1 || num12 % 6 == 4)
					{
						num14 += 30;
					}
					int num15 = num14;
					int num16 = 100;
					// During the animation each icon is offset by its own menu_move_time. The
					// bottom row slides down and the top row slides up by num6²*4, capped at 100.
					// For example, act time 3 and move time 1 give num6 = 3 and a 36 px shift.
					if (app.menu_act_time != 0)
					{
						if (num12 >= 6)
						{
							if (app.menu_act_time < 0)
							{
								num6 = app.menu_act_time + (int)app.menu_move_time[(int)((short)num12)];
								if (num6 > 0)
								{
									num6 = 0;
								}
							}
							else
							{
								num6 = 5 - (app.menu_act_time - (int)app.menu_move_time[(int)((short)num12)]);
								if (num6 < 0)
								{
									num6 = 0;
								}
							}
							num3 = num6 * num6 * 4;
							if (num3 > 100)
							{
								num3 = 100;
							}
							num14 += num3;
						}
						else
						{
							if (app.menu_act_time < 0)
							{
								num6 = app.menu_act_time + (int)app.menu_move_time[(int)((short)num12)];
								if (num6 > 0)
								{
									num6 = 0;
								}
							}
							else
							{
								num6 = 5 - (app.menu_act_time - (int)app.menu_move_time[(int)((short)num12)]);
								if (num6 < 0)
								{
									num6 = 0;
								}
							}
							num3 = num6 * num6 * 4;
							if (num3 > 100)
							{
								num3 = 100;
							}
							num14 -= num3;
						}
						if (num6 < -1)
						{
							num6 *= -1;
						}
						// The fade starts at |num6| of 3: 3 gives alpha 60, 4 gives 30, and 5
						// gives 0. A value of -1 keeps its sign, but that is below the threshold.
						if (num6 >= 3)
						{
							num16 -= 100 - (5 - num6) * 30;
							if (num16 < 0)
							{
								num16 = 0;
							}
						}
					}
					int num17 = 100;
					if (num12 == app.selMnu && app.menu_act_time == 0 && app.sys_save[31] != 0 && this.twitter_button_flg == 0)
					{
						num17 = this.icade_col_par_get();
					}
					// Locked icons, including icon 11 when crack_flg is set, are drawn at 50
					// percent, scaled further by the highlight percent when they are selected.
					if ((this.shared_data.crack_flg != 0 && num12 == 11) || this.main_menu_lock_chk(app, num12) == 0)
					{
						num17 = 50;
						if (num12 == app.selMnu && app.sys_save[31] != 0 && this.twitter_button_flg == 0)
						{
							num17 = num17 * this.icade_col_par_get() / 100;
						}
					}
					int num18;
					if (app.show_chr_sel == 0)
					{
						num18 = 14 + num12;
					}
					else
					{
						num18 = 20 + num12;
					}
					// A button id of 0 makes the icon not tappable while a dialog, an animation or
					// a twitter request is active.
					if (app.dialogFlg != 0 || app.menu_act_time != 0)
					{
						num18 = 0;
					}
					if (this.twitter_req_stat != 0)
					{
						num18 = 0;
					}
					this.draw_menu_icon_button(app, (int)this.fld_menu_idx_tbl[num12], num13, num14, 100, num18, num16, num17, this.screen_ofx, this.screen_ofy, 0, 0);
					num12++;
				}
				// The tweet button is shown only when sys_save[72] is set. It is highlighted with
				// a different color, flag 16384 and width 4 when twitter_button_flg has focus.
				if (app.sys_save[72] != 0)
				{
					int num19 = 8;
					int num20 = 2;
					this.__setColor(app, 16777215);
					this.setShadowColor(app, 0);
					if (this.twitter_button_flg != 0 && app.sys_save[31] != 0 && this.twitter_req_stat == 0)
					{
						this.__setColor(app, 16776960);
						num19 |= 16384;
						num20 = 4;
					}
					num3 = num5 * 4;
					if (num3 > 180)
					{
						num3 = 180;
					}
					this.draw_win_cur_area(app, 370 + num10, 460 + num3 + num11, 220, 64, this.screen_ofx, this.screen_ofy, num19, num20, 100, (long)((app.menu_act_time == 0) ? 34 : 0));
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "ツイートする", 480 + num10, 478 + num3 + num11, 9);
					}
					else
					{
						this.drawString_sub(app, "Tweet", 480 + num10, 478 + num3 + num11, 9);
					}
				}
			}
			else
			{
				this.window_draw(app, 0, 0, 960, 640, 32, 11, 100);
				if (gameSystem.japan)
				{
					this.sel_window_draw_sub(app, 8, 205, this.menu_sel_str_tbl[array[(int)app.selMnu]], this.menu_sel_ans_str_tbl[array[(int)app.selMnu]], null, app.player_max, (int)app.show_chr, (app.dialogFlg == 0) ? 14 : -1, 0, 0, 0);
				}
				else
				{
					this.sel_window_draw_sub(app, 8, 205, this.e_menu_sel_str_tbl[array[(int)app.selMnu]], this.menu_sel_ans_str_tbl[array[(int)app.selMnu]], null, app.player_max, (int)app.show_chr, (app.dialogFlg == 0) ? 14 : -1, 0, 0, 0);
				}
			}
		}
		// num21 is the member to highlight and num is a second member index, both passed to
		// party_stat_draw. For menus 6 and 10 the highlight is kept only in the given sub-state
		// when sys_save[31] is set.
		int num21 = num = -1;
		if (app.show_chr_sel != 0)
		{
			num21 = (int)app.show_chr;
			if (app.selMnu == 6)
			{
				num = num21;
				if (app.selSys != 2 || app.sys_save[31] == 0)
				{
					num21 = -1;
				}
			}
			else if (app.selMnu == 10)
			{
				num = num21;
				if (app.selOptSta == 0 || app.sys_save[31] == 0)
				{
					num21 = -1;
				}
			}
		}
		if (mode == 0 && app.sub_cock_draw_cancel_flg == 0)
		{
			if ((flg & 16) == 0 && app.show_chr_sel == 0 || app.selMnu == 8)
			{
				num3 = num5 * 4;
				// A slide above 200 jumps to 282, which moves the gold box further out instead of
				// capping it.
				if (num3 > 200)
				{
					num3 = 282;
				}
				this.time_gold_draw(app, 830 + num3 + num10, 470 + num11);
			}
			if ((flg & 16) == 0)
			{
				num3 = num5 * 4;
				if (num3 > 106)
				{
					num3 = 106;
				}
				this.party_stat_draw(app, num21, num, 0, 0, num3, 0);
			}
			else
			{
				if ((app.mnuFlg & 8320) != 0 && app.dialogFlg == 0)
				{
					// Item-use modes 6 and 2 pass 99 as the highlight; other item menus highlight
					// selUse.
					if ((int)app.item_use_mode == 6 || (int)app.item_use_mode == 2)
					{
						num21 = 99;
					}
					else
					{
						num21 = (int)app.selUse;
					}
				}
				else if (app.selMnu == 6 && app.dialogFlg == 0)
				{
					num9 = 1;
				}
				else if (app.selMnu == 10 && app.dialogFlg == 0)
				{
					num9 = 1;
				}
				// Party status is not drawn while any of the mnuFlg bits in 268443776 are set.
				if ((app.mnuFlg & 268443776) == 0)
				{
					this.party_stat_draw(app, num21, num, 0, num9, 0, 0);
				}
			}
		}
		this.req_flush(1);
		this.g2d_req_init(this.layer_zoom[this.cam_layer]);
		this.clip_enable_flg = true;
	}
	/// <summary>
	/// Returns the have_item_list position, not the quest number, of the first quest whose flag at
	/// scr_flg[400+id] is 1. Failing that it takes the first with flag 3, then the first with flag
	/// 2. It returns -1 if none match or the list is empty.
	/// </summary>
	private short get_top_quest_no(gameSystem.GameLib app)
	{
		short num = -1;
		for (int i = 0; i < (int)app.have_item_list_max; i++)
		{
			if ((int)app.scr_flg[(int)((short)(400 + (int)app.have_item_list[i]))] == 1)
			{
				num = (short)i;
				break;
			}
		}
		if (num == -1)
		{
			for (int i = 0; i < (int)app.have_item_list_max; i++)
			{
				if ((int)app.scr_flg[(int)((short)(400 + (int)app.have_item_list[i]))] == 3)
				{
					num = (short)i;
					break;
				}
			}
			if (num == -1)
			{
				for (int i = 0; i < (int)app.have_item_list_max; i++)
				{
					if ((int)app.scr_flg[(int)((short)(400 + (int)app.have_item_list[i]))] == 2)
					{
						num = (short)i;
						break;
					}
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Scans quest_narabi_tbl in display order and returns the first quest id whose flag at
	/// flg[400+id] is 1, or -1. Mode 0 searches entries 0 to 97, and any other mode searches from
	/// 98 to the end of the table.
	/// </summary>
	private short get_now_quest(gameSystem.GameLib app, sbyte[] flg, int mode)
	{
		int num = 0;
		int num2 = 98;
		if (mode != 0)
		{
			num = 98;
			num2 = (int)((short)this.quest_narabi_tbl.Length);
		}
		short result = -1;
		for (int i = num; i < num2; i++)
		{
			if ((int)flg[(int)((short)(400 + (int)this.quest_narabi_tbl[i]))] == 1)
			{
				result = this.quest_narabi_tbl[i];
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Returns 0 when menu icon menu_idx is locked and 1 otherwise. The table holds one (scr_hensu
	/// index, minimum) pair per icon, and -1 means the icon is never locked. For example, icon 0 is
	/// locked while scr_hensu[20] &lt; 35, and icon 10 while scr_hensu[21] &lt; 50. menu_idx must
	/// be 0 to 11.
	/// </summary>
	private int main_menu_lock_chk(gameSystem.GameLib app, int menu_idx)
	{
		int[] array = new int[]
		{
			20,
			35,
			20,
			35,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			20,
			35,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			-1,
			21,
			50,
			-1,
			-1
		};
		if (array[menu_idx * 2] != -1 && (int)app.scr_hensu[(int)((short)array[menu_idx * 2])] < array[menu_idx * 2 + 1])
		{
			return 0;
		}
		return 1;
	}
	/// <summary>
	/// Clears both floor slots to the free marker 200 with zero offsets, then gives slot 0 to the
	/// player.
	/// </summary>
	private void mov_yuka_chk_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < 2; i++)
		{
			app.mov_yuka_x[(int)((short)i)] = 0;
			app.mov_yuka_y[(int)((short)i)] = 0;
			app.mov_yuka_chk_chr[(int)((short)i)] = 200;
		}
		app.mov_yuka_chk_chr[0] = (short)app.plyIdx;
	}
	/// <summary>
	/// Returns the floor slot that holds character cidx, or -1.
	/// </summary>
	private int mov_yuka_ctrl_idx_get(gameSystem.GameLib app, int cidx)
	{
		for (int i = 0; i < 2; i++)
		{
			if ((int)app.mov_yuka_chk_chr[i] == cidx)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Reuses the slot that already holds cidx, or else takes the first free one. It returns -1
	/// without changing anything when both slots belong to other characters.
	/// </summary>
	private int mov_yuka_ctrl_chr_set(gameSystem.GameLib app, int cidx)
	{
		int num = -1;
		for (int i = 0; i < 2; i++)
		{
			if ((int)app.mov_yuka_chk_chr[i] == 200)
			{
				if (num == -1)
				{
					num = i;
				}
			}
			else if ((int)app.mov_yuka_chk_chr[i] == cidx)
			{
				num = i;
				break;
			}
		}
		if (num != -1)
		{
			app.mov_yuka_chk_chr[num] = (short)cidx;
		}
		return num;
	}
	/// <summary>
	/// Frees the slot holding cidx and zeroes its offsets. It returns that slot, or -1 if cidx had
	/// none.
	/// </summary>
	private int mov_yuka_ctrl_chr_clr(gameSystem.GameLib app, int cidx)
	{
		for (int i = 0; i < 2; i++)
		{
			if ((int)app.mov_yuka_chk_chr[i] == cidx)
			{
				app.mov_yuka_chk_chr[i] = 200;
				app.mov_yuka_x[i] = 0;
				app.mov_yuka_y[i] = 0;
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Returns 1 when character cidx is on or being carried by a floor. The player always uses slot
	/// 0, and other characters must hold a slot or the result is 0. It returns 0 when
	/// scr_hensu[299] is not positive, and also for the player when scr_hensu[304] or [1109] is
	/// set.
	/// </summary>
	private int mov_yuka_chk(gameSystem.GameLib app, int cidx)
	{
		int num = 0;
		if (cidx != app.plyIdx)
		{
			num = this.mov_yuka_ctrl_idx_get(app, cidx);
			if (num == -1)
			{
				return 0;
			}
		}
		int num2 = 0;
		if ((int)app.scr_hensu[299] <= 0)
		{
			return num2;
		}
		if (cidx == (int)app.plyIdx && ((int)app.scr_hensu[304] != 0 || (int)app.scr_hensu[1109] != 0))
		{
			return num2;
		}
		int num3 = this.gctrl_map_png_idx_get(app);
		// MyukaTbl[n] holds the first and last moving-floor pattern numbers and the map layer to
		// sample, for the current map.
		int num4 = this.map_ptn_no_get(app, (int)app.gchr_x[cidx], (int)app.gchr_y[cidx], (int)this.MyukaTbl[num3][2]);
		if ((this.MyukaTbl[num3][0] != -1 && num4 >= (int)this.MyukaTbl[num3][0] && num4 <= (int)this.MyukaTbl[num3][1]) || ((int)app.mov_yuka_x[(int)((short)num)] != 0 || (int)app.mov_yuka_y[(int)((short)num)] != 0))
		{
			// A hit needs the character aligned on the 60 px grid and standing on one of the four
			// direction patterns (first to first+3).
			if ((int)app.gchr_x[cidx] % 60 == 0 && (int)app.gchr_y[cidx] % 60 == 0)
			{
				for (int i = 0; i < 4; i++)
				{
					if (num4 == (int)this.MyukaTbl[num3][0] + i)
					{
						num2 = 1;
						break;
					}
				}
				if (num2 != 0)
				{
					return num2;
				}
			}
		}
		if (this.KyukaTbl[num3][0] != -1 || (int)app.mov_yuka_x[(int)((short)num)] != 0 || (int)app.mov_yuka_y[(int)((short)num)] != 0)
		{
			// KyukaTbl[n] gives a single pattern, read as a signed byte, and the layer it lives
			// on.
			num4 = this.map_ptn_no_get(app, (int)app.gchr_x[cidx], (int)app.gchr_y[cidx], (int)this.KyukaTbl[num3][1]);
			if ((int)app.gchr_x[cidx] % 60 == 0 && (int)app.gchr_y[cidx] % 60 == 0 && num4 == (int)((sbyte)this.KyukaTbl[num3][0]))
			{
				num2 = 1;
			}
		}
		// The result also counts as 1 while the slot still carries an offset or the character has
		// not reached its target position.
		if (num2 == 0 && ((int)app.mov_yuka_x[(int)((short)num)] != 0 || (int)app.mov_yuka_y[(int)((short)num)] != 0 || (int)app.gchr_object_x[(int)((short)cidx)] != (int)app.gchr_x[cidx] || (int)app.gchr_object_y[(int)((short)cidx)] != (int)app.gchr_y[cidx]))
		{
			num2 = 1;
		}
		return num2;
	}
	/// <summary>
	/// Runs the moving-floor step for each occupied slot whose character has arrived at its target,
	/// so that one push is applied per tile. When all_chr_soubi_chk(app, 251, 0) is nonzero, the
	/// slot whose index equals plyIdx is skipped.
	/// </summary>
	private void jidou_yuka_mov_chk(gameSystem.GameLib app)
	{
		for (int i = 0; i < 2; i++)
		{
			int num = (int)app.mov_yuka_chk_chr[i];
			if (num != 200)
			{
				if (i != (int)app.plyIdx || this.all_chr_soubi_chk(app, 251, 0) == 0)
				{
					if ((int)app.gchr_object_x[(int)((short)num)] == (int)app.gchr_x[num] && (int)app.gchr_object_y[(int)((short)num)] == (int)app.gchr_y[num])
					{
						this.jidou_yuka_mov_chk_sub(app, num, i);
					}
				}
			}
		}
	}
	/// <summary>
	/// Samples the floor under the character's centre (+30 px) and, on a direction tile, sets the
	/// slot's per-step offset of 60 px in the tile's direction. It then moves the target one tile
	/// along it. Off the floor, with flag 1024 set, it stops the ride and clears flags 1024 and 64.
	/// While flag 2048 is set, the push is applied only on a direction tile (b = 1).
	/// </summary>
	private void jidou_yuka_mov_chk_sub(gameSystem.GameLib app, int cidx, int midx)
	{
		sbyte b = 0;
		int num = 60;
		int num2 = this.gctrl_map_png_idx_get(app);
		int num3 = this.map_ptn_no_get(app, (int)app.gchr_x[cidx] + num / 2, (int)app.gchr_y[cidx] + num / 2, (int)this.MyukaTbl[num2][2]);
		bool flag = false;
		if ((this.MyukaTbl[num2][0] != -1 && num3 >= (int)this.MyukaTbl[num2][0] && num3 <= (int)this.MyukaTbl[num2][1]) || ((int)app.mov_yuka_x[(int)((short)midx)] != 0 || (int)app.mov_yuka_y[(int)((short)midx)] != 0))
		{
			this.GSYS.route_ctrl_init(1);
			this.ply_next_pos_init(app);
			flag = false;
			// Starting a ride first snaps the target on the cross axis to the nearest 60 px line,
			// for example y = 95 gives (95+30)/60*60 = 120. It begins only once that axis is
			// already aligned, so the character enters the lane straight.
			if ((int)app.mov_yuka_x[(int)((short)midx)] == 0 && (int)app.mov_yuka_y[(int)((short)midx)] == 0)
			{
				if (num3 == (int)this.MyukaTbl[num2][0] || num3 == (int)this.MyukaTbl[num2][0] + 2)
				{
					app.gchr_object_y[(int)((short)cidx)] = (short)(((int)app.gchr_y[cidx] + num / 2) / num * num);
				}
				else if (num3 == (int)this.MyukaTbl[num2][0] + 1 || num3 == (int)this.MyukaTbl[num2][0] + 3)
				{
					app.gchr_object_x[(int)((short)cidx)] = (short)(((int)app.gchr_x[cidx] + num / 2) / num * num);
				}
				if (((num3 == (int)this.MyukaTbl[num2][0] + 1 || num3 == (int)this.MyukaTbl[num2][0] + 3) && (int)app.gchr_x[cidx] % num == 0) || ((num3 == (int)this.MyukaTbl[num2][0] || num3 == (int)this.MyukaTbl[num2][0] + 2) && (int)app.gchr_y[cidx] % num == 0))
				{
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			if (flag)
			{
				// Pattern offsets from the first: 0 moves +x, 1 moves -y, 2 moves -x and 3 moves
				// +y, with move directions 0 to 3 in that order.
				if (num3 == (int)this.MyukaTbl[num2][0])
				{
					app.mov_yuka_x[(int)((short)midx)] = 60;
					app.mov_yuka_y[(int)((short)midx)] = 0;
					app.gchr_move_muki[(int)((short)cidx)] = 0;
					if ((app.gchr_flg[(int)((short)cidx)] & 2048) != 0)
					{
						b = 1;
					}
				}
				else if (num3 == (int)this.MyukaTbl[num2][0] + 1)
				{
					app.mov_yuka_x[(int)((short)midx)] = 0;
					app.mov_yuka_y[(int)((short)midx)] = -60;
					app.gchr_move_muki[(int)((short)cidx)] = 1;
					if ((app.gchr_flg[(int)((short)cidx)] & 2048) != 0)
					{
						b = 1;
					}
				}
				else if (num3 == (int)this.MyukaTbl[num2][0] + 2)
				{
					app.mov_yuka_x[(int)((short)midx)] = -60;
					app.mov_yuka_y[(int)((short)midx)] = 0;
					app.gchr_move_muki[(int)((short)cidx)] = 2;
					if ((app.gchr_flg[(int)((short)cidx)] & 2048) != 0)
					{
						b = 1;
					}
				}
				else if (num3 == (int)this.MyukaTbl[num2][0] + 3)
				{
					app.mov_yuka_x[(int)((short)midx)] = 0;
					app.mov_yuka_y[(int)((short)midx)] = 60;
					app.gchr_move_muki[(int)((short)cidx)] = 3;
					if ((app.gchr_flg[(int)((short)cidx)] & 2048) != 0)
					{
						b = 1;
					}
				}
				else if ((app.gchr_flg[(int)((short)cidx)] & 1024) != 0)
				{
					app.mov_yuka_x[(int)((short)midx)] = 0;
					app.mov_yuka_y[(int)((short)midx)] = 0;
					int[] gchr_flg = app.gchr_flg;
					int num4 = cidx;
					gchr_flg[num4] &= -1089;
				}
			}
		}
		if ((app.gchr_flg[(int)((short)cidx)] & 2048) == 0 || b == 1)
		{
			if ((int)app.mov_yuka_x[(int)((short)midx)] != 0 || (int)app.mov_yuka_y[(int)((short)midx)] != 0)
			{
				// The target advances one tile and is rounded to the grid. Speed becomes
				// 60/cel_move_cnt*2 and flags 1024 and 64 mark the ride. For the player, pending
				// key direction changes are cleared so input does not fight the floor.
				app.gchr_object_x[(int)((short)cidx)] = (short)((int)app.gchr_object_x[(int)((short)cidx)] + (int)app.mov_yuka_x[(int)((short)midx)]);
				app.gchr_object_y[(int)((short)cidx)] = (short)((int)app.gchr_object_y[(int)((short)cidx)] + (int)app.mov_yuka_y[(int)((short)midx)]);
				app.gchr_object_x[(int)((short)cidx)] = (short)(((int)app.gchr_object_x[(int)((short)cidx)] + num / 2) / num * num);
				app.gchr_object_y[(int)((short)cidx)] = (short)(((int)app.gchr_object_y[(int)((short)cidx)] + num / 2) / num * num);
				app.gchr_spd[(int)((short)cidx)] = (short)(60 / (int)gameSystem.cel_move_cnt * 2);
				int[] gchr_flg2 = app.gchr_flg;
				int num5 = cidx;
				gchr_flg2[num5] |= 1088;
				if (cidx == (int)app.plyIdx)
				{
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 0;
					app.jidou_muki = -1;
				}
			}
		}
	}
	/// <summary>
	/// Uses the same gate as mov_yuka_chk (scr_hensu[299] positive, with the player's slot skipped
	/// while scr_hensu[304] or [1109] is set). For each occupied slot whose character is at its
	/// target, it hands the character to ice_yuka_mov_chk_sub.
	/// </summary>
	private void ice_yuka_mov_chk(gameSystem.GameLib app)
	{
		if ((int)app.scr_hensu[299] <= 0)
		{
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			int num = (int)app.mov_yuka_chk_chr[i];
			if (num != 200)
			{
				if (i != (int)app.plyIdx || ((int)app.scr_hensu[304] == 0 && (int)app.scr_hensu[1109] == 0))
				{
					if ((int)app.gchr_object_x[(int)((short)num)] == (int)app.gchr_x[num] && (int)app.gchr_object_y[(int)((short)num)] == (int)app.gchr_y[num])
					{
						this.ice_yuka_mov_chk_sub(app, num, i);
					}
				}
			}
		}
	}
}
