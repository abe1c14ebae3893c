/*
 * Runs several menu screens on a shared menu stack. Each init method resets the selection state
 * held on GameLib and passes a control, draw and return delegate to add_menu, and a return handler
 * calls kill_menu to pop its screen. It covers the system menu with its four sub-menus and a
 * confirmed exit, the shop, and the skill-combo screen, plus a return handler that hands off to
 * menu_narabi_ret or menu_tactics_ret. Skill-combo data lives in scr_hensu for 4 characters × 6
 * combos: 18 name slots per combo from 3098 and 5 skill slots per combo from 3530, with -1 marking
 * an empty slot.
 */
using System;

public partial class gameSystem
{
	/// <summary>
	/// Back handler. While an effect is playing it only sets menu_ret_snd_cancel_flg, and while a
	/// confirm dialog is open (genCnt nonzero) it only closes that dialog.
	/// </summary>
	private void menu_senryaku_ret(gameSystem.GameLib app)
	{
		if (app.efe_draw_flg == 0)
		{
			if (app.genCnt != 0)
			{
				app.genCnt = 0;
			}
			else
			{
				if (app.btl_jump == 0)
				{
					// delegate_idx is sampled before the sub-handler runs. A change afterwards
					// means that handler popped its own screen, so the main menu state below must
					// be rebuilt.
					int num = this.delegate_idx;
					if (app.selEqu == 0)
					{
						this.menu_narabi_ret(app);
					}
					else
					{
						this.menu_tactics_ret(app);
					}
					if (num != this.delegate_idx)
					{
						app.image_ptn[1] = this.get_ply_ptn(app, app.scr_hensu[269]);
						app.sftKeyChg2 = 0;
						app.selMnu = 7;
						this.sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
						app.selSys = 0;
						app.selGrp = 0;
						app.selOpt = 0;
					}
				}
				else
				{
					// Opened from battle: selection returns to the battle list at selBtlBk and
					// this screen is popped at once.
					app.btl_jump = 0;
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 6;
					this.sel_ctrl_sub_init(app, 2, app.selBtlBk, 8, 4, 1);
					app.ply_stat_draw_flg = 1;
					app.sync_time = 80;
					app.ply_stat_draw_flg = 2;
					this.shared_data.key_spr_not_draw = 1;
					this.shared_data.sys_window_flg |= 32;
					this.menu_bup_sub_img_del(app);
					this.kill_menu();
				}
				// The title is reset on both paths so the menu underneath shows its own title
				// again.
				if (gameSystem.japan)
				{
					app.menu_title = "MENU";
				}
				else
				{
					app.menu_title = "Menu";
				}
			}
		}
		else
		{
			this.menu_ret_snd_cancel_flg = 1;
		}
	}

	/// <summary>
	/// bk_gamPha and bk_bgm record the phase and music that were current on entry.
	/// </summary>
	private void menu_sys_init(gameSystem.GameLib app)
	{
		app.sftKeyChg = 3;
		app.selSys = 0;
		app.selGrp = 0;
		app.selOpt = 0;
		app.bk_gamPha = app.gamPha;
		app.bk_bgm = this.shared_data.bgm_no;
		app.genCnt = 0;
		app.ttlDsp = 0;
		this.save_item_make(app);
		// ttlDsp becomes 1 if any of the 5 save slots made by save_item_make has a nonzero first
		// entry. While it is 0, item 1 is dimmed in menu_sys_draw and refused in menu_sys_ctrl.
		for (int i = 0; i < 5; i++)
		{
			if (app.sav_tmp_dat[i][0] != 0)
			{
				app.ttlDsp = 1;
				break;
			}
		}
		this.sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
		this.add_menu(new gameSystem.Delegate(this.menu_sys_ctrl), new gameSystem.Delegate(this.menu_sys_draw), new gameSystem.Delegate(this.menu_sys_ret));
	}

	private void menu_sys_ctrl(gameSystem.GameLib app)
	{
		int num = 0;
		if (app.efe_draw_flg == 0)
		{
			// Shortcut input is read only while none of the joyCnt bits in this mask are held.
			if ((app.joyCnt & 1225L) == 0L)
			{
				if (app.genCnt == 0)
				{
					// A shortcut trigger in the main list both selects its item and sets num, so
					// it is confirmed in the same frame.
					if ((app.joyTrg & 507904L) != 0L)
					{
						int sc_key_idx = this.get_sc_key_idx(app.joyTrg & 507904L);
						if (app.selSys != sc_key_idx)
						{
							app.selSys = sc_key_idx;
							this.sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
							num = 1;
						}
						else
						{
							num = 1;
						}
					}
				}
				else if ((app.joyTrg & 49152L) != 0L)
				{
					// In the yes/no dialog, a tap on a different answer only moves the cursor and
					// plays sound 21, unless touch_mode is nonzero; in that case, as with a tap on
					// the current answer, it confirms at once.
					int sc_key_idx2 = this.get_sc_key_idx(app.joyTrg & 49152L);
					if (app.selAsk != sc_key_idx2)
					{
						app.selAsk = sc_key_idx2;
						if (this.touch_mode == 0)
						{
							this.snd_req_sub(app, 21, 1);
						}
						else
						{
							num = 1;
						}
					}
					else
					{
						num = 1;
					}
				}
			}
			if ((app.joyTrg & 1024L) != 0L || num != 0)
			{
				// Item 1 needs a save to exist (ttlDsp), and item 0 needs scr_hensu[261] to be 0.
				// These are the items drawn at half strength, and a refused confirm plays no
				// sound.
				if ((app.selSys != 1 || app.ttlDsp != 0) && (app.selSys != 0 || app.scr_hensu[261] == 0))
				{
					this.snd_req_sub(app, 22, 1);
					if (app.genCnt == 0)
					{
						if (app.selSys < 4)
						{
							app.not_flip_cnt = 1;
							// Items 0 to 3 map to selMnu 12 to 15 and call the matching init from
							// the array. For example, selSys 2 gives selMnu 14 and calls
							// menu_rireki_init.
							app.selMnu = 12 + app.selSys;
							gameSystem.Delegate[] array = new gameSystem.Delegate[]
							{
								new gameSystem.Delegate(this.menu_save_init),
								new gameSystem.Delegate(this.menu_load_init),
								new gameSystem.Delegate(this.menu_rireki_init),
								new gameSystem.Delegate(this.menu_option_init)
							};
							array[app.selSys](app);
						}
						else
						{
							// Item 4 opens the confirm dialog with the cursor on answer 0.
							app.selAsk = 0;
							app.genCnt = 1;
						}
					}
					else if (app.selAsk != 0)
					{
						// A nonzero answer starts effect 14. Its completion is handled in the
						// efe_draw_flg branch below.
						this.efe_set(app, 14, 10, 0, 0, 0);
					}
					else
					{
						app.genCnt = 0;
					}
				}
			}
			else if (app.genCnt == 0)
			{
				app.selSys = this.sel_ctrl(app);
			}
			else if ((app.joyCnt & 192L) != 0L)
			{
				// Adding 1 and masking with 1 flips the answer between 0 and 1.
				app.selAsk = (app.selAsk + 1 & 1);
				this.snd_req_sub(app, 21, 1);
			}
		}
		else
		{
			// disp_efe_ctrl runs every frame until bit 128 of efe_draw_flg is set. The flag is
			// then cleared before acting, so the finish is handled once.
			this.disp_efe_ctrl(app);
			if ((app.efe_draw_flg & 128) != 0)
			{
				app.efe_draw_flg = 0;
				if (app.selEqu == 1)
				{
					app.selEqu = 0;
				}
				else
				{
					// When entered from battle with a pending btl_shouhi_agp_num, that amount is
					// added to kakin_hensu entry 0, saved and refreshed, then cleared so it is not
					// applied twice.
					if (app.btl_jump != 0 && app.btl_shouhi_agp_num != 0)
					{
						this.sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
						this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
						this.kakin_point_update(app);
						app.btl_shouhi_agp_num = 0;
					}
					// All menus are removed and gamPha is set to 5.
					this.kill_menu_ret_all(app);
					app.gamPha = 5;
				}
			}
		}
	}

	private void menu_sys_draw(gameSystem.GameLib app)
	{
		if (app.genCnt == 0)
		{
			for (int i = 0; i < 5; i++)
			{
				// Icons sit 160 apart starting at x 90 (90, 250, 410, 570, 730), with y
				// alternating between 181 and 211 for even and odd items.
				int a = 90 + i * 160;
				int a2 = 181 + i % 2 * 30;
				int num = 100;
				// num is the icon's draw strength: 100 normally, or the pulsing value from
				// icade_col_par_get for the selected item when sys_save[31] is set.
				if (i == app.selSys && app.sys_save[31] != 0)
				{
					num = this.icade_col_par_get();
				}
				// Items refused by menu_sys_ctrl are drawn at half strength, so 100 becomes 50.
				if ((i == 1 && app.ttlDsp == 0) || (i == 0 && app.scr_hensu[261] != 0))
				{
					num = num * 50 / 100;
				}
				int select = 14 + i;
				// The select id 14 + i is passed only while no dialog is shown; with a dialog open
				// it is 0.
				if (app.dialogFlg != 0)
				{
					select = 0;
				}
				this.draw_menu_icon_button(app, this.fld_menu_idx_tbl[12 + i], a, a2, 100, select, 100, num, 0, 0, 0, 0);
			}
		}
		else if (gameSystem.japan)
		{
			this.sel_window_draw(app, 8, 205, this.menu_sel_str_tbl[4], this.menu_sel_ans_str_tbl[4], 2, app.selAsk, 14, 0);
		}
		else
		{
			this.sel_window_draw(app, 8, 205, this.e_menu_sel_str_tbl[4], this.e_menu_sel_ans_str_tbl[4], 2, app.selAsk, 14, 0);
		}
		if (app.efe_draw_flg != 0)
		{
			this.efe_draw(app);
		}
	}

	/// <summary>
	/// Mirrors menu_senryaku_ret, but kill_menu runs on both paths and the main-menu cursor is
	/// restored to selMnu.
	/// </summary>
	private void menu_sys_ret(gameSystem.GameLib app)
	{
		if (app.efe_draw_flg == 0)
		{
			if (app.genCnt != 0)
			{
				app.genCnt = 0;
			}
			else
			{
				if (app.btl_jump == 0)
				{
					app.sftKeyChg2 = 0;
					this.sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
					app.selSys = 0;
					app.selGrp = 0;
					app.selOpt = 0;
				}
				else
				{
					app.btl_jump = 0;
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 6;
					this.sel_ctrl_sub_init(app, 2, app.selBtlBk, 8, 4, 1);
					app.ply_stat_draw_flg = 1;
					app.sync_time = 80;
					app.ply_stat_draw_flg = 2;
					this.shared_data.key_spr_not_draw = 1;
					this.shared_data.sys_window_flg |= 32;
					this.menu_bup_sub_img_del(app);
				}
				if (gameSystem.japan)
				{
					app.menu_title = "MENU";
				}
				else
				{
					app.menu_title = "Menu";
				}
				this.kill_menu();
			}
		}
		else
		{
			this.menu_ret_snd_cancel_flg = 1;
		}
	}

	private void menu_kakin_init(gameSystem.GameLib app)
	{
		// selSys is kept in selOptSta so menu_kakin_ret can restore the main-menu cursor on exit.
		app.selOptSta = app.selSys;
		app.selGrp = 0;
		app.selSys = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.sftKeyChg = 4;
		app.sftKeyChg2 = 0;
		app.player_max = (sbyte)this.player_num_get(app);
		this.kakin_sel_ctrl_init(app, 0);
		app.kakin_shop_flg = 1;
		app.gatya_event_flg = 0;
		// menu_kakin_draw sets this cptDrw bit again every frame.
		app.cptDrw |= 67108864;
		this.add_menu(new gameSystem.Delegate(this.menu_kakin_ctrl), new gameSystem.Delegate(this.menu_kakin_draw), new gameSystem.Delegate(this.menu_kakin_ret));
		this.analytics_send_idx(app, 56, 1L);
		app.selEqu = 0;
		if (gameSystem.japan)
		{
			app.menu_title = "\uff33\uff28\uff2f\uff30";
		}
		else
		{
			app.menu_title = "Online Shop";
		}
		app.sub_cock_draw_cancel_flg = 1;
	}

	private void menu_kakin_ctrl(gameSystem.GameLib app)
	{
		this.kakin_chk_ctrl(app);
	}

	private void menu_kakin_draw(gameSystem.GameLib app)
	{
		app.cptDrw |= 67108864;
		// While kakin_shop_flg is 1, scut_kakin_flg is set and selSys is 0, sftKeyChg is forced to
		// 3 each frame.
		if (app.kakin_shop_flg == 1 && app.scut_kakin_flg != 0 && app.selSys == 0)
		{
			app.sftKeyChg = 3;
		}
	}

	private void menu_kakin_ret(gameSystem.GameLib app)
	{
		// The back key runs the same kakin_chk_ctrl step as the control handler, and the return
		// sound is always cancelled. The screen closes only if kakin_shop_flg is 99 after that
		// call; otherwise the key press is absorbed.
		this.kakin_chk_ctrl(app);
		this.menu_ret_snd_cancel_flg = 1;
		if (app.kakin_shop_flg == 99)
		{
			app.selOpt = 1;
			app.kakin_shop_flg = 0;
			app.selSys = app.selOptSta;
			this.sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
			app.sub_cock_draw_cancel_flg = 0;
			this.kill_menu();
		}
	}

	/// <summary>
	/// Marks every name slot (4 × 6 × 18 = 432, 3098 to 3529) and every skill slot (3530 to 3649)
	/// as empty with -1.
	/// </summary>
	private void bcombo_data_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				for (int k = 0; k < 18; k++)
				{
					app.scr_hensu[3098 + i * 6 * 18 + j * 18 + k] = -1;
				}
				for (int l = 0; l < 5; l++)
				{
					app.scr_hensu[3530 + i * 6 * 5 + j * 5 + l] = -1;
				}
			}
		}
	}

	/// <summary>
	/// Builds the display name for combo bcom_idx of character chr_no by joining name_str_tbl
	/// entries for its set slots. For chr_no 1 and bcom_idx 2, slots start at 3098 + 108 + 36 =
	/// 3242.
	/// </summary>
	private void bcom_name_set(gameSystem.GameLib app, int chr_no, int bcom_idx)
	{
		app.bcombo_name_tbl[bcom_idx] = string.Empty;
		for (int i = 0; i < 18; i++)
		{
			if (app.scr_hensu[3098 + chr_no * 6 * 18 + bcom_idx * 18 + i] != -1)
			{
				app.bcombo_name_tbl[bcom_idx] += this.name_str_tbl[(int)app.scr_hensu[3098 + chr_no * 6 * 18 + bcom_idx * 18 + i]];
				// A code of 67 or more takes two slots, so the extra i++ skips its second slot.
				if (app.scr_hensu[3098 + chr_no * 6 * 18 + bcom_idx * 18 + i] >= 67)
				{
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Counts the combos whose first name slot is set. Empty combos in between are not counted.
	/// </summary>
	private int bcom_set_max_get(gameSystem.GameLib app, int chr)
	{
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[3098 + chr * 6 * 18 + i * 18] != -1)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// A combo_no of -1 counts the skills in bcombo_skl_keep_tbl instead of a stored combo.
	/// </summary>
	private int bcom_parts_set_max_get(gameSystem.GameLib app, int chr, int combo_no)
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (combo_no != -1)
			{
				if (app.scr_hensu[3530 + chr * 6 * 5 + combo_no * 5 + i] != -1)
				{
					num++;
				}
			}
			else if (app.bcombo_skl_keep_tbl[i] != -1)
			{
				num++;
			}
		}
		return num;
	}

	private void bcname_data_get(gameSystem.GameLib app, int chr_no, int bcon_idx)
	{
		char[] array = new char[]{
			'１',
			'２',
			'３',
			'４',
			'５',
			'６'
		};
		// name_input_idx ends up as the number of used slots. A slot counts when it is set or
		// follows a code of 67 or more, so codes 5, 70, -1, 9 give 4.
		for (int i = 0; i < 18; i++)
		{
			app.input_name[i] = -1;
		}
		app.name_input_idx = 0;
		for (int j = 0; j < 18; j++)
		{
			app.input_name[j] = app.scr_hensu[3098 + chr_no * 6 * 18 + bcon_idx * 18 + j];
			if ((j > 0 && app.input_name[j - 1] >= 67) || app.input_name[j] != -1)
			{
				app.name_input_idx++;
			}
		}
		// An empty stored name gets a default. Characters go in even slots only, and the odd slots
		// keep the -1 read from the empty data.
		if (app.name_input_idx == 0)
		{
			if (gameSystem.japan)
			{
				// Japanese defaults end with the entry of array picked by bcon_idx, so combo 0
				// uses the first entry.
				app.input_name[0] = (short)this.get_char_to_idx('コ');
				app.input_name[2] = (short)this.get_char_to_idx('ン');
				app.input_name[4] = (short)this.get_char_to_idx('ボ');
				app.input_name[6] = (short)this.get_char_to_idx(array[bcon_idx]);
			}
			else
			{
				app.input_name[0] = (short)this.get_char_to_idx('C');
				app.input_name[2] = (short)this.get_char_to_idx('o');
				app.input_name[4] = (short)this.get_char_to_idx('m');
				app.input_name[6] = (short)this.get_char_to_idx('b');
				app.input_name[8] = (short)this.get_char_to_idx('o');
				app.input_name[10] = (short)this.get_char_to_idx('-');
				// The English default number is the counter plus 1, capped at 999, written as
				// three digits via 48 plus each digit. A counter of 41 gives digits 0, 4, 2, so
				// the name reads "Combo-042".
				int name_no = Math.Min(app.scr_hensu[832] + 1, 999);
				app.input_name[12] = (short)this.get_char_to_idx((char)(48 + name_no / 100));
				app.input_name[14] = (short)this.get_char_to_idx((char)(48 + name_no / 10 % 10));
				app.input_name[16] = (short)this.get_char_to_idx((char)(48 + name_no % 10));
				// The counter advances on every default English name and is capped at 999, so
				// later defaults all read "999".
				app.scr_hensu[832]++;
				if (app.scr_hensu[832] > 999)
				{
					app.scr_hensu[832] = 999;
				}
			}
			// The default name is treated as 8 slots long in Japanese and 18 in English.
			app.name_input_idx = (byte)(gameSystem.japan ? 8 : 18);
		}
	}

	/// <summary>
	/// Any stored value at or above its table size is reset to 0, and -1 is kept as the empty
	/// marker. Name codes are checked against name_str_tbl.Length and skill numbers against 233, so
	/// later lookups by these values stay in range.
	/// </summary>
	private void bskill_data_chk(gameSystem.GameLib app)
	{
		for (int i = 3098; i <= 3529; i++)
		{
			if (app.scr_hensu[i] != -1 && app.scr_hensu[i] >= this.name_str_tbl.Length)
			{
				app.scr_hensu[i] = 0;
			}
		}
		// This range ends at 3649, which is 120 slots, so every skill slot is checked.
		for (int j = 3530; j <= 3649; j++)
		{
			if (app.scr_hensu[j] != -1 && app.scr_hensu[j] >= 233)
			{
				app.scr_hensu[j] = 0;
			}
		}
	}

	/// <summary>
	/// Sums skl_cost_tbl over the set skill slots of a combo, or over bcombo_skl_keep_tbl when
	/// combo_sel is -1.
	/// </summary>
	private int combo_cost_get(gameSystem.GameLib app, int chr, int combo_sel)
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (combo_sel != -1)
			{
				if (app.scr_hensu[3530 + chr * 6 * 5 + combo_sel * 5 + i] != -1)
				{
					num += (int)this.skl_cost_tbl[(int)app.scr_hensu[3530 + chr * 6 * 5 + combo_sel * 5 + i]];
				}
			}
			else if (app.bcombo_skl_keep_tbl[i] != -1)
			{
				num += (int)this.skl_cost_tbl[(int)app.bcombo_skl_keep_tbl[i]];
			}
		}
		return num;
	}

	private void combo_setumei_draw(gameSystem.GameLib app, int chr, int combo_sel, int x, int y)
	{
		this.__setColor(app, 16777215);
		int num = 0;
		// The count of set skills picks the layout. Slots 0 to 2 form the first row at y, and
		// slots 3 and 4 a second row at y + 30.
		for (int i = 0; i < 5; i++)
		{
			if (app.scr_hensu[3530 + chr * 6 * 5 + combo_sel * 5 + i] != -1)
			{
				num++;
			}
		}
		for (int i = 0; i < 5; i++)
		{
			if (app.scr_hensu[3530 + chr * 6 * 5 + combo_sel * 5 + i] != -1)
			{
				int num2 = (int)app.scr_hensu[3530 + chr * 6 * 5 + combo_sel * 5 + i];
				if (i < 3)
				{
					// With two skills in slots 0 and 1, columns are x - 210 and x + 210, with the
					// separator at x. Each icon-plus-name block of width str_width + 40 is centred
					// on its column, so for str_width 100 the icon is at x - 280 and the text at x
					// - 240.
					if (num == 2)
					{
						if (i != 0)
						{
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "\uff0b", x, y + 8, 9);
							}
							else
							{
								this.drawString_sub(app, "+", x, y + 8, 9);
							}
						}
						if (gameSystem.japan)
						{
							int str_width = this.get_str_width(gameSystem.skill_name_tbl[num2]);
							this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 + i * 420 - (str_width + 40) / 2, y, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							this.drawString_sub(app, gameSystem.skill_name_tbl[num2], x - 210 + i * 420 - (str_width + 40) / 2 + 40, y + 8, 8);
						}
						else
						{
							int str_width = this.get_str_width(gameSystem.e_skill_name_tbl[num2]);
							this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 + i * 420 - (str_width + 40) / 2, y, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							this.drawString_sub(app, gameSystem.e_skill_name_tbl[num2], x - 210 + i * 420 - (str_width + 40) / 2 + 40, y + 8, 8);
						}
					}
					else
					{
						// Otherwise the first row uses three columns at x - 300, x and x + 300,
						// with separators at x - 150 and x + 150.
						if (i != 0)
						{
							if (gameSystem.japan)
							{
								this.drawString_sub(app, "\uff0b", x - 150 + (i - 1) * 300, y + 8, 9);
							}
							else
							{
								this.drawString_sub(app, "+", x - 150 + (i - 1) * 300, y + 8, 9);
							}
						}
						if (gameSystem.japan)
						{
							int str_width = this.get_str_width(gameSystem.skill_name_tbl[num2]);
							this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 300 + i * 300 - (str_width + 40) / 2, y, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							this.drawString_sub(app, gameSystem.skill_name_tbl[num2], x - 300 + i * 300 - (str_width + 40) / 2 + 40, y + 8, 8);
						}
						else
						{
							int str_width = this.get_str_width(gameSystem.e_skill_name_tbl[num2]);
							this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 300 + i * 300 - (str_width + 40) / 2, y, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							this.drawString_sub(app, gameSystem.e_skill_name_tbl[num2], x - 300 + i * 300 - (str_width + 40) / 2 + 40, y + 8, 8);
						}
					}
				}
				else if (num == 4)
				{
					if (gameSystem.japan)
					{
						int str_width = this.get_str_width(gameSystem.skill_name_tbl[num2]);
						this.drawString_sub(app, "\uff0b", x - 210 - (str_width + 40) / 2 - 20, y + 30 + 8, 9);
						this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 - (str_width + 40) / 2, y + 30, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
						this.drawString_sub(app, gameSystem.skill_name_tbl[num2], x - 210 - (str_width + 40) / 2 + 40, y + 30 + 8, 8);
					}
					else
					{
						int str_width = this.get_str_width(gameSystem.e_skill_name_tbl[num2]);
						this.drawString_sub(app, "+", x - 210 - (str_width + 40) / 2 - 20, y + 30 + 8, 9);
						this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 - (str_width + 40) / 2, y + 30, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
						this.drawString_sub(app, gameSystem.e_skill_name_tbl[num2], x - 210 - (str_width + 40) / 2 + 40, y + 30 + 8, 8);
					}
				}
				else
				{
					// With five skills, slot 3 sits at x - 210 with a separator to its left, and
					// slot 4 sits at x + 210 with a separator at x.
					if (gameSystem.japan)
					{
						int str_width = this.get_str_width(gameSystem.skill_name_tbl[num2]);
						if (i == 3)
						{
							this.drawString_sub(app, "\uff0b", x - 210 + (i - 3) * 420 - (str_width + 40) / 2 - 20, y + 30 + 8, 9);
						}
						else
						{
							this.drawString_sub(app, "\uff0b", x, y + 30 + 8, 9);
						}
					}
					else
					{
						int str_width = this.get_str_width(gameSystem.e_skill_name_tbl[num2]);
						if (i == 3)
						{
							this.drawString_sub(app, "+", x - 210 + (i - 3) * 420 - (str_width + 40) / 2 - 20, y + 30 + 8, 9);
						}
						else
						{
							this.drawString_sub(app, "+", x, y + 30 + 8, 9);
						}
					}
					if (gameSystem.japan)
					{
						int str_width = this.get_str_width(gameSystem.skill_name_tbl[num2]);
						this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 + (i - 3) * 420 - (str_width + 40) / 2, y + 30, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
						this.drawString_sub(app, gameSystem.skill_name_tbl[num2], x - 210 + (i - 3) * 420 - (str_width + 40) / 2 + 40, y + 30 + 8, 8);
					}
					else
					{
						int str_width = this.get_str_width(gameSystem.e_skill_name_tbl[num2]);
						this.draw_ptn_sub2(app, (int)this.get_skill_icon(num2), x - 210 + (i - 3) * 420 - (str_width + 40) / 2, y + 30, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
						this.drawString_sub(app, gameSystem.e_skill_name_tbl[num2], x - 210 + (i - 3) * 420 - (str_width + 40) / 2 + 40, y + 30 + 8, 8);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 when character chr may use skill skl_no. Character 2, skill numbers of 61 or more
	/// and those at or above KEY_DIR_19 always pass.
	/// </summary>
	private int combo_skill_use_chk(gameSystem.GameLib app, int chr, int skl_no)
	{
		if (chr == 2)
		{
			return 1;
		}
		int result;
		if (skl_no >= 61)
		{
			result = 1;
		}
		else if (skl_no >= gameSystem.KEY_DIR_19)
		{
			result = 1;
		}
		else
		{
			// Skills come in groups of 11, so skill 25 is group 2. Group 2 passes if it equals the
			// first value at 872 + chr * 3, or if ace_soubi_chk with 234 is nonzero. It also
			// passes if it equals the second or third value and the level at 848 + chr or 856 +
			// chr reaches skill_data_tbl[skl_no][6].
			int num = skl_no / 11;
			if (num == app.scr_hensu[872 + chr * 3] || this.ace_soubi_chk(app, this.btl_narabi_idx_get(app, chr), 234) != 0 || (num == app.scr_hensu[873 + chr * 3] && app.scr_hensu[848 + chr] >= (int)this.skill_data_tbl[skl_no][6]) || (num == app.scr_hensu[874 + chr * 3] && app.scr_hensu[856 + chr] >= (int)this.skill_data_tbl[skl_no][6]))
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Rebuilds have_item_list from zero with the skill numbers whose bit i + 1 is set in the
	/// character's 15-entry bit field at 602 + mag_chr * 15.
	/// </summary>
	private void magic_list_set(gameSystem.GameLib app, int mag_chr, int zoku, int mode)
	{
		app.have_item_list_max = 0;
		if (zoku == 4)
		{
			// For zoku 4, indices 151 to 186 are listed with no further test.
			for (int i = 151; i < 187; i++)
			{
				if (this.sint_bit_get(app, app.scr_hensu, 602 + mag_chr * 15, 15, i + 1) != 0)
				{
					short[] array = app.have_item_list;
					short num;
					app.have_item_list_max = (short)((num = app.have_item_list_max) + 1);
					array[(int)num] = (short)i;
				}
			}
		}
		else
		{
			for (int i = 0; i < 61; i++)
			{
				if (this.sint_bit_get(app, app.scr_hensu, 602 + mag_chr * 15, 15, i + 1) != 0)
				{
					// Table column 2 must be below 12 unless mode is nonzero. Below index 33, bit
					// zoku - 1 of column 1 must be set, so zoku 2 tests mask 2; from 33 up, only
					// zoku 3 qualifies.
					if (this.skill_data_tbl[i][2] < 12 || mode != 0)
					{
						if (((this.skill_data_tbl[i][1] & 1 << zoku - 1) != 0 && i < 33) || (zoku == 3 && i >= 33))
						{
							// Same usability rule as combo_skill_use_chk, but it compares zoku
							// instead of the skill's group, and mode 1 lets every skill through.
							if (i >= 33 || zoku == app.scr_hensu[872 + mag_chr * 3] || this.ace_soubi_chk(app, this.btl_narabi_idx_get(app, mag_chr), 234) != 0 || mag_chr == 2 || mode == 1 || (zoku == app.scr_hensu[873 + mag_chr * 3] && app.scr_hensu[848 + mag_chr] >= (int)this.skill_data_tbl[i][6]) || (zoku == app.scr_hensu[874 + mag_chr * 3] && app.scr_hensu[856 + mag_chr] >= (int)this.skill_data_tbl[i][6]))
							{
								short[] array2 = app.have_item_list;
								short num;
								app.have_item_list_max = (short)((num = app.have_item_list_max) + 1);
								array2[(int)num] = (short)i;
							}
						}
					}
				}
			}
		}
	}

	private void bcombo_name_input_init(gameSystem.GameLib app, int chr, int idx)
	{
		// Nine selection fields are copied into bcombo_work_bk before they are cleared for name
		// entry.
		app.bcombo_work_bk[0] = app.selOpt;
		app.bcombo_work_bk[1] = app.selOptSta;
		app.bcombo_work_bk[2] = app.selUse;
		app.bcombo_work_bk[3] = app.selPos;
		app.bcombo_work_bk[4] = app.selSys;
		app.bcombo_work_bk[5] = app.selGrp;
		app.bcombo_work_bk[6] = (short)app.selCurPos;
		app.bcombo_work_bk[7] = app.itemIdx;
		app.bcombo_work_bk[8] = app.itemIdxSta;
		app.bcombo_name_end = 0;
		app.selGrp = 0;
		app.selOpt = 0;
		app.selOptSta = 0;
		app.genCnt = 0;
		app.genFlg = 0;
		app.selUse = 0;
		app.selSys = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.name_input_on_flg = 0;
		app.name_input_cnt = 0;
		this.shared_data.key_spr_not_draw = 1;
		app.sftKeyChg = 3;
		app.input_chr_no = (short)chr;
		// selGrp is cleared above with the others, then set to 1 for name entry.
		app.selGrp = 1;
		app.name_input_idx = 0;
		this.bcname_data_get(app, (int)app.input_chr_no, idx);
		if (gameSystem.japan)
		{
			app.name_input_mode = 3;
		}
		else
		{
			app.name_input_mode = 0;
		}
		// Japanese entry uses name_input_mode 3 and other languages use 0.
		app.name_input_end_chk = 1;
	}

	private int get_now_bcombo_max(gameSystem.GameLib app)
	{
		// The combo limit is 3 plus get_have_item_num for item 331; if that returns 2, the limit
		// is 5. The skill-slot limit below is 4 plus the value for item 332.
		return 3 + this.get_have_item_num(app, 331, 1);
	}

	private int get_now_bcombo_parts_max(gameSystem.GameLib app)
	{
		return 4 + this.get_have_item_num(app, 332, 1);
	}

	private void menu_bcombo_init(gameSystem.GameLib app)
	{
		// Bad stored values are cleared before bcom_name_set indexes name_str_tbl with them.
		this.bskill_data_chk(app);
		app.show_equ_sel = 0;
		app.selEqu = 0;
		app.selAsk = 0;
		app.selSys = 0;
		app.selGrp = 0;
		app.selPos = 0;
		app.selCurPos = -1;
		app.selOpt = 0;
		app.selOptSta = 0;
		app.selUse = 0;
		app.bcombo_menu_pha = 7;
		app.sftKeyChg2 = 0;
		app.bcombo_list_show = 0;
		app.show_chr_sel = 1;
		app.show_chr = 0;
		// The character cursor is set up over app.player_max as it currently stands, starting at
		// party slot 0.
		this.sel_ctrl_init(app, 1, (int)app.show_chr, (int)app.player_max);
		if (gameSystem.japan)
		{
			app.menu_title = "BCOMBO";
		}
		else
		{
			app.menu_title = "Skill Combo";
		}
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
		app.sub_cock_draw_cancel_flg = 1;
		// All six combo names and the count of saved combos are built for the character held in
		// scr_hensu[269 + show_chr] before the handlers are registered.
		for (int i = 0; i < 6; i++)
		{
			this.bcom_name_set(app, (int)app.scr_hensu[269 + (int)app.show_chr], i);
		}
		app.bcombo_save_max = (sbyte)this.bcom_set_max_get(app, app.scr_hensu[269 + (int)app.show_chr]);
		this.add_menu(new gameSystem.Delegate(this.menu_bcombo_ctrl), new gameSystem.Delegate(this.menu_bcombo_draw), new gameSystem.Delegate(this.menu_bcombo_ret));
	}
}
