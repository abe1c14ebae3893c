/*
 * Runs a tournament entry menu and a dialogue-history viewer, both driven once per frame through a
 * shared GameLib state, and maps name-entry character indices to button rows. tougijyou_ctrl moves
 * app.selGrp through four stages (0 cup list, 1 difficulty list, 2 yes/no confirmation, 3
 * not-enough-gold notice), and tougijyou_draw reads the same selGrp, selEqu, selMnu and selAsk to
 * render that stage, so the two must agree on which unlock flags and table rows they use.
 * msg_rireki_set appends finished lines to a 50-slot history that msg_rireki_init clears.
 * rireki_init positions the view at the newest lines, and rireki_draw then scrolls it in 32-pixel
 * rows with 17 rows visible.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public partial class gameSystem
{
	/// <summary>
	/// Picks a group by scanning the ascending thresholds in no_alpha, then searches
	/// name_input_btn_tbl[group] for the row holding moji_idx, returning the group and giving that
	/// row in btn_pos (-1 if not found). Example: moji_idx 30 fails j=0 (30 &gt;= 26 and outside
	/// 229..252), then matches j=1 because 30 &lt; 52, so the group is 1.
	/// </summary>
	int get_input_info(gameSystem.GameLib app, int moji_idx, out int btn_pos)
    {
    	int j;
    	int ret = 0;
    	int i;
    	int pos;
    	int[] no_alpha = new int[]{ 26, 52, 67, 148, 277, 9999 };

		pos = no_alpha.Length;
		for (j = 0; j < pos; j++)
		{
			// The two special ranges are tested before the threshold, so 229..252 land in group 0
			// and 253..276 in group 1, even though the thresholds alone would send both ranges to
			// group 4.
			if ((j == 0 && moji_idx >= 229 && moji_idx < 253) || (j == 1 && moji_idx >= 253 && moji_idx < 277) || (moji_idx < no_alpha[j]))
			{
				break;
			}
		}
		ret = j;
		btn_pos = -1;
		// Groups 2 and 5 have no button table lookup, so btn_pos stays -1 for them.
		if (ret != 2 && ret != 5)
		{
			pos = name_input_btn_tbl[ret].Length;
			for (i = 0; i < pos; i++)
			{
				// j is reused here as a column counter, so each row is scanned from its last entry
				// down to its first.
				for (j = name_input_btn_tbl[ret][i].Length; j-- > 0; )
				{
					if (name_input_btn_tbl[ret][i][j] == moji_idx)
					{
						btn_pos = i;
						// Forcing i to pos ends the outer loop as well, so the first row that
						// contains moji_idx wins.
						i = pos;
						break;
					}
				}
			}
		}
		return ret;
	}

	int get_char_to_idx(char moji)
    {
    	// string.IndexOf gives the character's position in name_str_tbl, or -1 when it is absent.
    	return name_str_tbl.IndexOf(moji);
    }

	/// <summary>
	/// Per-frame input handler for the tournament menu. The branch is chosen by app.selGrp, and any
	/// selGrp value other than 0, 1 or 3 is handled as the yes/no confirmation stage.
	/// </summary>
	void tougijyou_ctrl(gameSystem.GameLib app)
	{
		int org;
		int i;
		int is_inc = 0;
#region cur_ctrl

		app.cptDrw |= 1 << 18;
		if (app.selGrp == 0)
		{
			// Direct selection: when no bit of the 1225 mask is held and a bit of the 507904 mask
			// triggers, get_sc_key_idx turns it into an entry index. Picking a new entry only
			// moves the cursor. Picking the entry that is already selected, or any pick in touch
			// mode, sets is_inc so the pick also confirms.
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 507904L) != 0L)
			{
				i = get_sc_key_idx(app.joyTrg & 507904L);
				if (app.selEqu != i)
				{
					app.selEqu = i;
					sel_ctrl_init(app, 0, app.selEqu, app.selMax);
					if (touch_mode == 0)
					{
						snd_req_sub(app, 21, 1);
					}
					else
					{
						is_inc = 1;
					}
				}
				else
				{
					is_inc = 1;
				}
			}
			// The 256 trigger leaves the menu. It stores 99 in scr_hensu[18], which is outside the
			// 0..3 cup index written there when an entry is paid.
			if ((app.joyTrg & 256L) != 0L)
			{
				snd_req_sub(app, 22, 1);

				app.scr_hensu[18] = 99;
				app.scr_hensu[276] = 1;
				app.scr_hensu[277] = 0;
				app.not_flip_cnt = 1;
			}
			else if ((app.joyTrg & 1024L) != 0L || is_inc != 0)
			{
				// Cup 0 is always open. Cup n needs scr_flg[122 + (n-1)*3], so selEqu 2 checks
				// flag 125. A confirm on a locked cup does nothing.
				if (app.selEqu == 0 || app.scr_flg[122 + (app.selEqu - 1) * 3] != 0)
				{
					snd_req_sub(app, 22, 1);
					app.selGrp++;
					app.selMnu = 0;
					// The difficulty list always has three entries, with the cursor starting on
					// the first.
					sel_ctrl_init(app, 1, app.selMnu, 3);
				}
			}
			else
			{
				org = app.selEqu;
				app.selEqu = sel_ctrl(app);
			}
		}
		else if (app.selGrp == 1)
		{
			// Same direct selection as the cup stage, using the 114688 mask. Here the move sound
			// plays even in touch mode.
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 114688L) != 0L)
			{
				i = get_sc_key_idx(app.joyTrg & 114688L);
				if (app.selMnu != i)
				{
					app.selMnu = i;
					sel_ctrl_init(app, 1, app.selMnu, app.selMax);
					snd_req_sub(app, 21, 1);
				}
				else
				{
					is_inc = 1;
				}
			}
			if ((app.joyTrg & 256L) != 0L)
			{
				snd_req_sub(app, 22, 1);

				app.selGrp--;
				// Four cups are listed when scr_flg[128] is set and three otherwise, which is the
				// same rule the draw loop uses.
				i = 4;
				if (app.scr_flg[128] == 0)
				{
					i = 3;
				}
				sel_ctrl_init(app, 0, app.selEqu, i);
			}
			else if ((app.joyTrg & 1024L) != 0L || is_inc != 0)
			{
				// Difficulty 0 is always open. Difficulty m needs scr_flg[120 + selEqu*3 + m - 1];
				// for example, cup 1 at difficulty 2 checks flag 124.
				if (app.selMnu == 0 || app.scr_flg[120 + app.selEqu * 3 + app.selMnu - 1] != 0)
				{
					snd_req_sub(app, 22, 1);

					app.selGrp++;
					app.selAsk = 0;
					// Opens the two-choice confirmation with entry 0 selected.
					sel_ctrl_init(app, 1, app.selAsk, 2);
				}
			}
			else
			{
				org = app.selMnu;
				app.selMnu = sel_ctrl(app);
			}
		}
		else if (app.selGrp == 3)
		{
			// The not-enough-gold notice waits only for a trigger in the 17408 mask. It then
			// returns to the difficulty list and restores sftKeyChg to 3.
			if ((app.joyTrg & 17408L) != 0L)
			{
				snd_req_sub(app, 22, 1);
				app.sftKeyChg = 3;
				app.selGrp = 1;
				sel_ctrl_init(app, 1, app.selMnu, 3);
			}
		}
		else
		{
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 49152L) != 0L)
			{
				i = get_sc_key_idx(app.joyTrg & 49152L);
				if (app.selAsk != i)
				{
					app.selAsk = i;
					sel_ctrl_init(app, 1, app.selAsk, 2);
					if (touch_mode == 0)
					{
						snd_req_sub(app, 21, 1);
					}
					else
					{
						is_inc = 1;
					}
				}
				else
				{
					is_inc = 1;
				}
			}
			if ((app.joyTrg & 256L) != 0L || (app.joyTrg & 1024L) != 0L || is_inc != 0)
			{
				if ((app.joyTrg & 256L) != 0L)
				{
					snd_req_sub(app, 22, 1);
				}
				else
				{
					snd_req_sub(app, 22, 1);
				}

				// A 256 trigger, or confirming entry 0, goes back to the difficulty list. Only
				// entry 1 goes on to try the payment.
				if ((app.joyTrg & 256L) != 0L || app.selAsk == 0)
				{
					app.selGrp--;
					sel_ctrl_init(app, 1, app.selMnu, 3);
				}
				else if (sint_get(app, app.scr_hensu, 308) >= tougijyou_info_tbl[app.selEqu * 3 + app.selMnu, 1])
				{
					// Records the chosen cup and difficulty and sets the related flags. The fee is
					// then deducted by passing its negative to hen_gold_add.
					app.scr_hensu[18] = (short)app.selEqu;
					app.scr_hensu[19] = (short)app.selMnu;
					app.scr_hensu[276] = 1;
					app.scr_hensu[277] = 0;
					app.scr_flg[142] = 1;
					app.scr_hensu[28] = 0;
					hen_gold_add(app, tougijyou_info_tbl[app.selEqu * 3 + app.selMnu, 1] * -1);
					app.not_flip_cnt = 1;
				}
				else
				{
					// When gold is short, the handler switches to the notice stage, which the draw
					// code shows over the difficulty panel.
					app.sftKeyChg = 0;
					app.selGrp = 3;
				}
			}
			else
			{
				app.selAsk = sel_ctrl(app);
			}
		}
#endregion
	}

	/// <summary>
	/// Draws the menu for the current selGrp. Stages 2 and 3 are drawn as overlays on top of the
	/// same difficulty panel that stage 1 uses.
	/// </summary>
	void tougijyou_draw(gameSystem.GameLib app)
	{
		int x;
		int value;
		int i;
		int j;
		int k;
		int org;
		int real_add_x;
		int add_x = 10;
		int win_y;
		int size;
		int color;
		int ofs;
		string tmp_str;
		string[] jouhou_title = new string[] { "１回戦", "２回戦", "最終戦", "乱入戦" };
		string[] e_jouhou_title = new string[] { "Round 1", "Round 2", "Round 3", "Random" };
		int[] bui_col = new int[]{ 0x94f4ff, 0x5aeeff, 0xff0000, 0x94f4ff };
		string[] cup_str = new string[]{ "ブロンズカップ", "シルバーカップ", "ゴールドカップ", "メイドカップ" };
		string[] e_cup_str = new string[]{ "Bronze Cup", "Silver Cup", "Gold Cup", "Maid Cup" };
		int[] chara_ptn = new int[]{ 327, 326, 325, 15 };

		__setColor(app, 0xffffff);
		setShadowColor(app, 0);
		if (app.selGrp == 0)
		{
			// In the cup stage the gradient stops at the message window drawn at y 480 +
			// screen_ofy, which holds the prompt.
			fillRectGradationRGB(-screen_ofx, -screen_ofy, screen_width, 480 + screen_ofy + screen_ofy, 0x7f,0,75,75,0);
	    	msg_window_draw(app, 0 - screen_ofx, 480 + screen_ofy, 0);
	    	setFont(0, 32);
	    	if (japan)
			{
				drawString_sub(app,"ランクを選んで下さいね～。", 25, 480 + screen_ofy + 24, 0);
			}
			else
			{
				drawString_sub(app, "Which will it be for you today?", 25, 480 + screen_ofy + 24, 0);
			}
	    	setFont(0, 24);
		}
		else
		{
			fillRectGradationRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, 0x7f, 0, 75, 75, 0);
		}

		__setColor(app, 0xffba00);

		if(japan == true)
		{
			drawString_sub(app,"所持金", 639, 9, 8);
		}
		else
		{
			drawString_sub(app,"Gold: ", 639, 9, 8);
		}

		__setColor(app, 0xffffff);

		// Shows the same gold value that the confirmation stage compares against the fee.
		draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, 842, 9, 1, 8, 16);

		__setColor(app, 0xffba00);

		if(japan == true)
		{
			drawString_sub(app,"ＧＯＬＤ", 863, 9, 8);
		}
		else
		{
			drawString_sub(app," ", 863, 9, 8);
		}


		if (app.selGrp == 0)
		{
			// The cup count follows the scr_flg[128] rule used by the control code.
			k = 4;
			if (app.scr_flg[128] == 0)
			{
				k = 3;
			}
			for (i = 0; i < k; i++)
			{
				win_y = 115 + i * 90;
				size = 8;
				ofs = 0;
		    	__setColor(app, 0xffffff);
		    	color = 100;
				// The highlight (bit 14 of size, offset 4, yellow) appears only when sys_save[31]
				// is nonzero.
				if (i == app.selEqu && app.sys_save[31] != 0)
				{
					size |= 1 << 14;
					__setColor(app, 0xffff00);
					ofs = 4;
				}
				org = 14 + i;
				// Locked cups are drawn grey at color 50 with org 0, using the same unlock flag
				// test as the control code.
				if (i != 0 && app.scr_flg[122 + (i - 1) * 3] == 0)
				{
					color = 50;
					__setColor(app, 0x949494);
					org = 0;
				}
				draw_win_cur_area(app, 138, win_y, 684, 80, size, ofs, color, org);
				if (japan)
				{
					drawString_sub(app, cup_str[i], 480, win_y + 28, 9);
				}
				else
				{
					drawString_sub(app, e_cup_str[i], 480, win_y + 28, 9);
				}

				// The same character pattern is drawn at both ends of the cup box.
				draw_ptn_sub2(app, chara_ptn[i], 284, win_y + 5, 100, 100, 0, color, 100, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, chara_ptn[i], 608, win_y + 5, 100, 100, 0, color, 100, 0, 0, 0, 0, 0, 0);
			}
		}
		else
		{
			// Stages 1 to 3 all show this detail panel for the cup at selEqu.
			window_draw(app, 0, 40, 960, 328, 4, 1, 100);
			draw_ptn(app, chara_ptn[app.selEqu], 64, 48);
			draw_ptn(app, chara_ptn[app.selEqu], 828, 48);
			setFont(0, 36);
			__setColor(app, 0xffff00);
			if (japan)
			{
				tmp_str = string.Format("－ {0} ＣＵＰ －", tougijyou_cup_tbl[app.selEqu]);
			}
			else
			{
				tmp_str = string.Format("- {0} CUP -", e_tougijyou_cup_tbl[app.selEqu]);
			}
			drawString_sub(app, tmp_str, 480, 64, 9);
			setFont(0, 24);
			// Four rows, 34 pixels apart: three named rounds plus a fourth whose opponent name is
			// always hidden.
			for (i = 0; i < 4; i++)
			{
				__setColor(app, bui_col[i]);
				if (japan)
				{
					drawString_sub(app, jouhou_title[i], 192, 119 + i * 34, 8);
				}
				else
				{
					drawString_sub(app, e_jouhou_title[i], 192, 119 + i * 34, 8);
				}

				__setColor(app, 0xffffff);

				if (japan)
				{
					if (i < 3)
					{
						// The name table holds 4 entries per difficulty and 12 per cup. Example:
						// cup 1, difficulty 2, round 0 reads index 12 + 8 + 0 = 20.
						drawString_sub(app, tougijyou_emy_grp_name[app.selEqu * 4 * 3 + app.selMnu * 4 + i], 288, 119 + i * 34, 8);
					}
					else
					{
						drawString_sub(app,"？？？？？？？？？？", 288, 119 + i * 34, 8);
					}
					drawString_sub(app,"チーム戦", 672, 119 + i * 34, 8);
				}
				else
				{
					if (i < 3)
					{
						drawString_sub(app, e_tougijyou_emy_grp_name[app.selEqu * 4 * 3 + app.selMnu * 4 + i], 288, 119 + i * 34, 8);
					}
					else
					{
						drawString_sub(app, "???", 288, 119 + i * 34, 8);
					}
					drawString_sub(app, "Team Battle", 672, 119 + i * 34, 8);
				}
			}
			__setColor(app, 0xff8c00);

			if (japan)
			{
				drawString_sub(app,"景\u3000品", 192, 272, 8);
			}
			else
			{
				drawString_sub(app,"Prize: ", 192, 272, 8);
			}

			__setColor(app, 0xffffff);

			if (japan)
			{
				// Column 1 of the prize list is shown instead of column 0 only when item 327 is
				// held and that column 1 text is non-empty.
				if (get_have_item_num(app, 327, 1) > 0 && tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 1].Length > 0)
				{
					drawString_sub(app, tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 1], 312, 272, 8);
				}
				else
				{
					drawString_sub(app, tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 0], 312, 272, 8);
				}
			}
			else
			{
				if (get_have_item_num(app, 327, 1) > 0 && e_tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 1].Length > 0)
				{
					drawString_sub(app, e_tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 1], 312, 272, 8);
				}
				else
				{
					drawString_sub(app, e_tougijyou_syouhin_list[app.selEqu * 3 + app.selMnu, 0], 312, 272, 8);
				}
			}
			// An icon value of -1 means the prize has no icon.
			if (tougijyou_syouhin_icon_tbl[app.selEqu * 3 + app.selMnu] != -1)
			{
				draw_ptn_sub(app, tougijyou_syouhin_icon_tbl[app.selEqu * 3 + app.selMnu], 272, 267, 50, 50, 0);
			}
			__setColor(app, 0xff8c00);

			if (japan)
			{
				drawString_sub(app,"特殊ルール：", 192, 306, 8);
			}
			else
			{
				drawString_sub(app,"Rules : ", 192, 306, 8);
			}

			__setColor(app, 0xffffff);

			if(japan == true)
			{
				drawString_sub(app, tougijyou_jyouken_list[app.selEqu * 3 + app.selMnu], 336, 306, 8);
			}
			else
			{
				drawString_sub(app, e_tougijyou_jyouken_list[app.selEqu * 3 + app.selMnu], 288, 306, 8);
			}

			__setColor(app, 0xffffff);

			if (japan)
			{
				drawString_sub(app,"チャレンジする難易度を選択してください", 480, 380, 9);
			}
			else
			{
				drawString_sub(app, "Please select a difficulty.", 480, 380, 9);
			}

			// Three difficulty boxes placed 321 pixels apart. Unlike the cup list, the highlight
			// here depends only on selGrp being 1.
			for (i = 0; i < 3; i++)
			{
				__setColor(app, 0xffffff);
		    	size = 8;
		    	ofs = 0;
		    	color = 100;
		    	org = 14 + i;
				if (i == app.selMnu && app.selGrp == 1)
				{
					size |= 1 << 14;
					__setColor(app, 0xffff00);
					ofs = 4;
				}
				// This is the same unlock flag that the control code checks before accepting a
				// difficulty.
				if (i != 0 && app.scr_flg[120 + app.selEqu * 3 + i - 1] == 0)
				{
					color = 50;
					__setColor(app, 0x949494);
					org = 0;
				}
				draw_win_cur_area(app, 1 + i * 321, 414, 316, 144, size, ofs, color, org);
				setFont(0, 36);
				if (japan)
				{
					drawString_sub(app, tougijyou_level_tbl[i], 159 + i * 321, 431, 9);
				}
				else
				{
					drawString_sub(app, e_tougijyou_level_tbl[i], 159 + i * 321, 431, 9);
				}
				setFont(0, 24);

				if (japan)
				{
					// Column 0 of tougijyou_info_tbl is the level shown here, and column 1 is the
					// fee drawn below and charged on confirmation.
					tmp_str = string.Format("ＬＶ{0}～相当", get_str_large_num(app, tougijyou_info_tbl[app.selEqu * 3 + i, 0], 1));
					drawString_sub(app, tmp_str, 159 + i * 321, 483, 9);
					drawString_sub(app, "参加費", 39 + i * 321, 516, 8);

					draw_kazu_str_sub(app, tougijyou_info_tbl[app.selEqu * 3 + i, 1], 1, 231 + i * 321, 516, 1, 8, -1);
					drawString_sub(app, "Ｇ", 255 + i * 321, 516, 8);
				}
				else
				{
					tmp_str = string.Format("Level {0}+", get_str_large_num(app, tougijyou_info_tbl[app.selEqu * 3 + i, 0], 1));
					drawString_sub(app, tmp_str, 159 + i * 321, 483, 9);
					drawString_sub(app, "Fee: ", 39 + i * 321, 516, 8);

					draw_kazu_str_sub(app, tougijyou_info_tbl[app.selEqu * 3 + i, 1], 1, 231 + i * 321, 516, 1, 8, -1);
					drawString_sub(app, " gold", 255 + i * 321, 516, 8);
				}
			}

			if (app.selGrp == 2)
			{
				// Darkens the whole screen with translucent black before drawing the dialog over
				// it.
				fillRectRGB(0, 0, 960, 640, 0x7f000000, 0, 1);
				window_draw(app, 8, 205, 944, 230, 8, 5, 100);
		    	__setColor(app, 0xffffff);

				if (japan)
				{
					drawString_sub(app,"挑戦しますか？", 480, 227, 9);
				}
				else
				{
					drawString_sub(app, "Challenge this difficulty?", 480, 227, 9);
				}

				for (i = 0; i < 2; i++)
				{
					// Row 1 of sel_btn_pos_tbl gives the first button's x, the button width, and
					// the spacing between buttons.
					x = 8 + sel_btn_pos_tbl[1, 0] + i * sel_btn_pos_tbl[1, 2];
					win_y = 205;
					__setColor(app, 0xffffff);
					ofs = 0;
					value = 16;
					if (i == app.selAsk && app.sys_save[31] != 0)
					{
						ofs = 4;
						value |= 1 << 14;
						__setColor(app, 0xffff00);
					}
					draw_win_cur_area(app, x, win_y + 123, sel_btn_pos_tbl[1, 1], 70, value, ofs, 100, 14 + i);
					if (japan)
					{
						drawString_sub(app, ask_str[i], x + sel_btn_pos_tbl[1, 1] / 2, win_y + 123 + 24, 9);
					}
					else
					{
						drawString_sub(app, e_ask_str[i], x + sel_btn_pos_tbl[1, 1] / 2, win_y + 123 + 24, 9);
					}
				}
			}
			else if (app.selGrp == 3)
			{
				fillRectRGB(0, 0, 960, 640, 0x7f000000, 0, 1);
				window_draw(app, 8, 205, 944, 230, 8, 5, 100);
		    	__setColor(app, 0xffffff);

				if (japan)
				{
					drawString_sub(app,"ＧＯＬＤが足りません！", 480, 307, 9);
				}
				else
				{
					drawString_sub(app, "Not enough money!", 480, 307, 9);
				}

				// sysTim / 4 % 5 moves the pattern down 0 to 4 pixels, changing every four ticks.
				draw_ptn(app, 281, 860, 355 + app.sysTim / 4 % 5);
				sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
			}
		}
	}

	/// <summary>
	/// Empties all 50 history slots and marks each one as having no name index.
	/// </summary>
	void msg_rireki_init(gameSystem.GameLib app)
	{
    	int i;

		for (i = 0; i < 50; i++)
		{
			app.scr_keep_msg[i] = string.Empty;
			app.scr_keep_name_idx[i] = -1;
		}
    	app.keep_scr_name = string.Empty;
    	app.scr_keep_msg_idx = 0;
	}

	void msg_rireki_set(gameSystem.GameLib app)
	{
    	int i;
    	int j;

    	for (i = 0; i < 4; i++)
    	{
    		if (app.save_now_scr_msg[i] != string.Empty && app.save_now_scr_msg[i] != " ")
    		{
    			// When the history is full, every entry shifts down one slot, dropping the oldest,
    			// so the new line goes in slot 49.
    			if (app.scr_keep_msg_idx == 50)
    			{
    				for (j = 1; j < 50; j++)
    				{
    					app.scr_keep_msg[j - 1] = app.scr_keep_msg[j];
    					app.scr_keep_name_idx[j - 1] = app.scr_keep_name_idx[j];
    				}
    				app.scr_keep_msg_idx--;
    			}
    			app.scr_keep_msg[app.scr_keep_msg_idx] = app.save_now_scr_msg[i];
    			app.scr_keep_name_idx[app.scr_keep_msg_idx] = -1;
    			if (i == 0)
    			{
    				app.scr_keep_name_idx[app.scr_keep_msg_idx] = 1;
    				app.keep_scr_name = app.save_now_scr_msg[i];
    			}
    			app.save_now_scr_msg[i] = string.Empty;
    			app.scr_keep_msg_idx++;
    		}
    		app.now_scr_msg[i] = string.Empty;
    		app.key_zero_cnt_time = 0;
    	}
	}

	void rireki_init(gameSystem.GameLib app)
	{
    	app.itemIdx = 0;
    	// The scroll offset is in pixels at 32 per line with 17 lines visible, and it starts at
    	// the newest lines. Example: 30 stored lines give (30 - 17) * 32 = 416, while fewer than
    	// 17 lines clamp to 0.
    	app.itemIdxSta = (app.scr_keep_msg_idx - 17) * 32;
    	if (app.itemIdxSta < 0)
    	{
    		app.itemIdxSta = 0;
    	}
    	app.sftKeyChg2 = 0;
    	app.sftKeyChg = 0;
    	app.rireki_disp_flg = 1;
    	app.genCnt = 0;
    	// genFlg 10 gives rireki_draw ten fade-in frames before the list appears.
    	app.genFlg = 10;
    	if (japan == true)
    	{
    		app.menu_title = "履歴";
    	}
    	else
    	{
    		app.menu_title = "History";
    	}
    	return;
	}



	/// <summary>
	/// Draws and scrolls the history each frame. The scroll position is itemIdxSta plus itemIdx,
	/// where itemIdx is the uncommitted drag delta. genCnt holds the flick speed scaled by 65535.
	/// </summary>
	void rireki_draw(gameSystem.GameLib app)
	{
    	int rand = 0;
    	int org_win_y;
    	int org_bar_size;
    	int i;
    	int j;
    	int k;
    	int x;
    	int y;
    	int app_moveY;
    	int app_preY;
    	int num = 17;
    	int tmp;
    	int tmp2;
    	int tmp3;
    	int tmp4;
    	int win_y = 92;
    	int bar_size = 382;


    	app.not_key_zero_cnt_time = 3;
    	app.key_zero_cnt_time = 0;
    	app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt = 0;
    	shared_data.sys_window_flg &= ~(1 << 0);
    	shared_data.sys_window_flg |= 1 << 5;
    	if (app.genFlg > 0)
    	{
    		app.genFlg--;
    		// The background colour rises by 7 per frame and reaches 70 on the last fade frame,
    		// matching the steady background drawn afterwards.
    		fillRectGradationRGB(-screen_ofx,-screen_ofy, screen_width, screen_height, 0x00,0,0 + (10 - app.genFlg) * 7,0 + (10 - app.genFlg) * 7, 0);
    		if (app.genFlg == 0)
    		{
				double_touch_init(false);
    		}
    	}
    	else
    	{
    		fillRectGradationRGB(-screen_ofx,-screen_ofy, screen_width, screen_height, 0x00,0,70,70, 0);
    		// i is the first visible line and j is its pixel offset. Example: position 100 gives i
    		// 3 and j 4, and an extra row is drawn because a partial line shows.
    		i = (app.itemIdxSta + app.itemIdx) / 32;
    		j = (app.itemIdxSta + app.itemIdx) % 32;
    		k = num;
    		if (j != 0)
    		{
    			k++;
    		}
    		setClipPush();
    		setClip(120, 28, 800, 552);
    		for (x = 0; x < k; x++)
    		{
    			if (x >= app.scr_keep_msg_idx)
    			{
    				 break;
    			}
    			__setColor(app, 0xffffff);
    			if (app.scr_keep_name_idx[x + i] != -1)
    			{
    				__setColor(app, 0xffff00);
    			}
    			_drawString(app.scr_keep_msg[x + i], 124, 28 + x * 32 - j);
    		}
    		setClipPop();
    		// The scroll bar and the drag area exist only when there are at least 17 lines.
    		if (app.scr_keep_msg_idx >= 17)
    		{
    			draw_item_bar_analog(app, 892, win_y, bar_size, app.scr_keep_msg_idx * 32, 32 * 17, app.itemIdxSta + app.itemIdx);

    			drag_area_set(0, 0 - screen_ofx, 0 - screen_ofy, 860 + screen_ofx, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
    		}
    		app.sftKeyChg = 3;
    		if ((app.joyTrg & 256L) != 0L)
    		{
    			snd_req_sub(app, 22, 1);
    			app.rireki_disp_flg = 0;
    			if (Scr_lock_chk(app))
				{
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 41;
				}
    		}
    		else
    		{
    			// The status returned in rand decides what happens to the drag delta in tmp: 0
    			// commits it, 1 keeps it pending with bounds checks, 6..9 and 14..17 start
    			// inertia, and any other value leaves it pending.
    			rand = drag_ctrl(0, out x, out tmp, out tmp2, out tmp3, out tmp4, true, 7, 6);
				if (tmp != 0 || app.genCnt != 0)
				{
					if (app.genCnt != 0)
					{
						// A new touch (drag_start_y[0] not -1) stops the inertia at once.
						if (drag_start_y[0] != -1)
						{
							app.genCnt = 0;
						}
						else
						{
							// Each frame the view moves by -genCnt/65535 pixels and genCnt decays
							// to 85%. Example: -20*65535 moves 20, then 17, then 14. Movement
							// stops once the speed is within ±5 pixels.
							app.itemIdxSta += app.genCnt * -1 / 65535;
							app.genCnt = app.genCnt * 85 / 100;
							if (app.genCnt / 65535 <= 5 && app.genCnt / 65535 >= -5)
							{
								app.genCnt = 0;
							}
						}
						// The position stays between 0 and scr_keep_msg_idx*32 - 544. The drag
						// start is reset so that later deltas begin at the clamped position.
						if (app.itemIdxSta + app.itemIdx < 0)
						{
							app.itemIdxSta = 0;
							app.itemIdx = 0;
							app.genCnt = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
						else if (app.itemIdxSta + app.itemIdx + 32 * 17 > app.scr_keep_msg_idx * 32)
						{
							app.itemIdxSta = app.scr_keep_msg_idx * 32 - 32 * 17;
							app.itemIdx = 0;
							app.genCnt = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
					}
					else
					{
		    			tmp *= -1;
		    			app.itemIdx = (short)tmp;
		    			if (rand == 0)
		    			{
		    				app.itemIdxSta += app.itemIdx;
		    				app.itemIdx = 0;
							if (app.itemIdxSta < 0)
							{
								app.itemIdxSta = 0;
							}
							else if (app.itemIdxSta + 32 * 17 > app.scr_keep_msg_idx * 32)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * 32 - 32 * 17;
							}
		    			}
		    			else if (rand == 1)
		    			{
		    				if (app.itemIdxSta + app.itemIdx < 0)
		    				{
		    					app.itemIdxSta = 0;
		    					app.itemIdx = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
							}
							else if (app.itemIdxSta + app.itemIdx + 32 * 17 > app.scr_keep_msg_idx * 32)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * 32 - 32 * 17;
								app.itemIdx = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
							}
		    			}
		    			else if (rand >= 6 && rand <= 9)
		    			{
		    				// rand 6..9 gives speeds of 20, 30, 40 or 50 pixels per frame that
		    				// increase itemIdxSta, and 14..17 gives the same speeds in the
		    				// opposite direction.
		    				app.genCnt = (-1 * (20 + (rand - 6) * 10)) * 65535;
		    				app.itemIdxSta += app.itemIdx;
		    				app.itemIdx = 0;
		    			}
		    			else if (rand >= 14 && rand <= 17)
		    			{
		    				app.genCnt = (20 + (rand - 14) * 10) * 65535;
		    				app.itemIdxSta += app.itemIdx;
		    				app.itemIdx = 0;
		    			}
		    		}
				}
    			else if ((app.joy & (long)Math.Pow(2, 52)) != 0L)
    			{
    				// Maps the bar cursor proportionally onto 0..(count - 17)*32, using 65535 as
    				// the fixed-point scale.
    				x = get_analog_item_bar_cur_pos(app, win_y + 32, bar_size - 65, 0, 2);
                    rand = x * 65535 / (bar_size - 65);
                    app.itemIdxSta = (app.scr_keep_msg_idx - 17) * 32 * rand / 65535;
                    if (app.itemIdxSta < 0)
                    {
                      app.itemIdxSta = 0;
                    }
				}
    			else if (app.scr_keep_msg_idx > 17)
    			{
    				// Bit 1 scrolls up one line and wraps from the top to the bottom. Bit 8
    				// scrolls down one line and wraps from the bottom to the top.
    				if ((app.joyCnt & 1L) != 0L)
    				{
    					if (app.itemIdxSta > 0)
    					{
    						app.itemIdxSta -= 32;
							if (app.itemIdxSta < 0)
							{
								app.itemIdxSta = 0;
							}
						}
						else
						{
							app.itemIdxSta = (app.scr_keep_msg_idx - 17) * 32;
							if (app.itemIdxSta < 0)
							{
								app.itemIdxSta = 0;
							}
						}
						app.itemIdx = 0;
    				}
    				else if ((app.joyCnt & 8L) != 0L)
    				{
    					if (app.itemIdxSta + 32 * 17 == app.scr_keep_msg_idx * 32)
						{
							app.itemIdxSta = 0;
						}
						else
						{
							app.itemIdxSta += 32;
							if (app.itemIdxSta + 32 * 17 > app.scr_keep_msg_idx * 32)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * 32 - 32 * 17;
							}
						}
    					app.itemIdx = 0;
    				}
    			}
    		}
    	}
    	cock_waku_draw(app, 0);
    	return;
	}

	/// <summary>
	/// Resets the group-0 cursor to sel in a list of 4 entries.
	/// </summary>
	void kakin_sel_ctrl_init(gameSystem.GameLib app, int sel)
	{
		int max = 5;
		max = 4;
    	sel_ctrl_init(app, 0, sel, max);
	}

}
