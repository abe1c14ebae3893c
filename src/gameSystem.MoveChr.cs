/*
 * Draws party status panels, builds menu lists of skills, equipment, attribute codes and items,
 * and tracks characters under scripted movement. The panel drawer reads its values from a save
 * slot, from the field variables or from the battle arrays, depending on mode. It then draws
 * gauges, HP/MP/BG numbers, busts and status icons. The list builders reset app.have_item_list_max
 * and refill app.have_item_list, and item_reset clamps the cursor against the rebuilt count. The
 * movement helpers share KEY_DIR_2 slots in app.MoveChr, where -1 marks a free slot: move_chr_init
 * clears them, move_chr_make_idx_get claims one and move_chr_kill releases them.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Draws one character's status panel at (x, y). In mode 10, party_idx is itself the character
	/// index. Otherwise the character is read from the party table at scr_hensu[269 + party_idx],
	/// and a negative entry draws nothing. Mode 6 and the field modes draw gauges, labels, numbers
	/// and icons. Modes 1 and KEY_DIR_SC_UP draw the battle layout, mode 7 draws a compact icon
	/// panel, and mode 2 returns after loading values.
	/// </summary>
	private void ply_stat_one_draw (GameLib app, int x, int y, int party_idx, int mode, int act_flg) {
		int work = 0;
		int iconCnt;
		int hp;
		int sp;
		int hpMax;
		int spMax;
		int bpMax;
		int bp;
		int color;
		int statCnt;
		int stat;
		int level;
		int ptnBase;
		int drawFlg;
		int bupChr;
		int chrIdx;
		int faceNo = 0;
		string name;
		string text = string.Empty;
		bool japanMem = japan;
		if (mode == 10) {
			chrIdx = party_idx;
		} else {
			chrIdx = app.scr_hensu[269 + party_idx];
		}
		bupChr = chrIdx;
		drawFlg = 0;
		if (chrIdx >= 0) {
			if (mode == 10) {
				work = app.save_item_chr_idx;
				// In mode 10 every value comes from the save slot under app.menu_csr, offset by
				// app.save_item_chr_idx rather than by chrIdx.
				hp = sint_get2(app, app.sav_tmp_dat[app.menu_csr], KEY_DIR_10 + work, 89 + work);
				sp = app.sav_tmp_dat[app.menu_csr][KEY_DIR_18 + work];
				hpMax = sint_get2(app, app.sav_tmp_dat[app.menu_csr], KEY_DIR_SHARP + work, 97 + work);
				spMax = app.sav_tmp_dat[app.menu_csr][KEY_DIR_MAX + work];
				stat = app.sav_tmp_dat[app.menu_csr][KEY_DIR_26 + work];
				level = app.sav_tmp_dat[app.menu_csr][KEY_DIR_2 + work] + 1;
				ptnBase = 732 + chrIdx * 6;
				bp = app.sav_tmp_dat[app.menu_csr][105 + work];
				bpMax = app.sav_tmp_dat[app.menu_csr][113 + work];
				faceNo = app.sav_tmp_dat[app.menu_csr][65 + work];
			} else if (mode != 1 && mode != KEY_DIR_SC_UP && app.battle_flg == false) {
				hp = sint_get2(app, app.scr_hensu, 394 + chrIdx, 1115 + chrIdx);
				sp = app.scr_hensu[410 + chrIdx];
				hpMax = chr_para_get(app, chrIdx, 8);
				spMax = app.scr_hensu[418 + chrIdx] + app.scr_hensu[554 + chrIdx] + app.scr_hensu[730 + chrIdx];
				stat = app.scr_hensu[864 + chrIdx];
				level = app.scr_hensu[738 + chrIdx] + 1;
				ptnBase = 732 + chrIdx * 6;
				bp = app.scr_hensu[800 + chrIdx];
				bpMax = 100;
			} else {
				hp = app.btl_chr_hp_write[party_idx];
				sp = app.btl_chr_sp_write[party_idx];
				hpMax = app.btl_chr_hp_max[party_idx];
				spMax = app.btl_chr_sp_max[party_idx];
				stat = app.btl_chr_stat[party_idx];
				level = app.scr_hensu[738 + chrIdx] + 1;
				bp = app.btl_chr_bp_write[party_idx];
				bpMax = app.scr_hensu[792 + chrIdx];
			}
			if (mode == 10) {
				name = app.sav_tmp_dat_name[app.menu_csr][work];
			} else {
				name = get_chr_name (app, chrIdx);
			}
			if (mode == 6) {
				draw_ptn (app, 324, x, y);
				menu_bup_draw_sub (app, x, y, bupChr, 0, 0, 0, 0, - 1);
				__setColor (app, 16777215);
				setShadowColor (app, 0);
				// With menu flag 128 set and the used item's type in [KEY_DIR_19, KEY_DIR_24),
				// four stats replace the gauges. Each shown value is the sum of three scr_hensu
				// entries for the character.
				if ((app.mnuFlg & 128) != 0 && item_dat_tbl[(int) app.use_item_num][2] >= KEY_DIR_19 && item_dat_tbl[(int) app.use_item_num][2] < KEY_DIR_24) {
					setFont (0, KEY_DIR_6);
					if (japan) {
						drawString_sub (app, "ＳＴＲ", x + 101 - 10, y + 2, 8, 14);
					} else {
						drawString_sub (app, "STR", x + 101 - 10, y + 2, 8, 14);
					}
					work = app.scr_hensu[474 + chrIdx] + app.scr_hensu[562 + chrIdx] + app.scr_hensu[936 + chrIdx];
					draw_kazu_str_sub (app, work, 1, x + 101 + 78 - 10, y + 2, 1, 8, KEY_DIR_SC_UP);
					if (japan) {
						drawString_sub (app, "ＶＩＴ", x + 101 - 10, y + 2 + KEY_DIR_6, 8, 14);
					} else {
						drawString_sub (app, "VIT", x + 101 - 10, y + 2 + KEY_DIR_6, 8, 14);
					}
					work = app.scr_hensu[490 + chrIdx] + app.scr_hensu[570 + chrIdx] + app.scr_hensu[944 + chrIdx];
					draw_kazu_str_sub (app, work, 1, x + 101 + 78 - 10, y + 2 + KEY_DIR_6, 1, 8, KEY_DIR_SC_UP);
					if (japan) {
						drawString_sub (app, "ＩＮＴ", x + 101 - 10, y + 2 + KEY_DIR_26, 8, 14);
					} else {
						drawString_sub (app, "INT", x + 101 - 10, y + 2 + KEY_DIR_26, 8, 14);
					}
					work = app.scr_hensu[498 + chrIdx] + app.scr_hensu[586 + chrIdx] + app.scr_hensu[960 + chrIdx];
					draw_kazu_str_sub (app, work, 1, x + 101 + 78 - 10, y + 2 + KEY_DIR_26, 1, 8, KEY_DIR_SC_UP);
					if (japan) {
						drawString_sub (app, "ＳＰＤ", x + 101 - 10, y + 2 + 60, 8, 14);
					} else {
						drawString_sub (app, "SPD", x + 101 - 10, y + 2 + 60, 8, 14);
					}
					work = app.scr_hensu[506 + chrIdx] + app.scr_hensu[578 + chrIdx] + app.scr_hensu[952 + chrIdx];
					draw_kazu_str_sub (app, work, 1, x + 101 + 78 - 10, y + 2 + 60, 1, 8, KEY_DIR_SC_UP);
				} else {
					setFont (0, KEY_DIR_6);
					stat_gage_draw (app, hp, hpMax, x + 103 - 10, y + KEY_DIR_2 + 3, 0);
					stat_gage_draw (app, sp, spMax, x + 103 - 10, y + KEY_DIR_ASTER + 3, 1);
					bg_gauge_draw (app, bp, bpMax, x + 103 - 10 + KEY_DIR_17 - 5, y + 78 - 14 + 3);
					__setColor (app, 16768512);
					if (japan) {
						drawString_sub (app, "Ｈ", x + 101 - 10, y + 1 + 3, 8);
						drawString_sub (app, "Ｐ", x + 101 + 14 - 10, y + 1 + 3, 8);
						drawString_sub (app, "Ｍ", x + 101 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "Ｐ", x + 101 + 14 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "Ｂ", x + 101 - 10, y + 63 + 3, 8);
						drawString_sub (app, "Ｇ", x + 101 + 14 - 10, y + 63 + 3, 8);
					} else {
						drawString_sub (app, "H", x + 103 - 10, y + 1 + 3, 8);
						drawString_sub (app, "P", x + 102 + 14 - 10, y + 1 + 3, 8);
						drawString_sub (app, "M", x + 103 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "P", x + 102 + 14 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "B", x + 103 - 10, y + 63 + 3, 8);
						drawString_sub (app, "G", x + 102 + 14 - 10, y + 63 + 3, 8);
					}
					// Number colors are 9737364 when HP is 0 or less, 16711680 when HP is under a
					// fifth of max, and 16777215 otherwise. Example: hpMax 500 gives a threshold
					// of 100, so hp 99 takes 16711680 and hp 100 does not.
					color = 16777215;
					if (hp <= 0) {
						color = 9737364;
					} else if (hpMax / 5 > hp) {
						color = 16711680;
					}
					__setColor (app, color);
					draw_kazu_str_sub (app, hp, 1, x + 101 + 78 - 10, y + 1 + 3, 1, 8, KEY_DIR_SC_UP);
					// The SP and BG numbers drop the low-HP color but keep 9737364, so a downed
					// character shows all three numbers in that color.
					if (color != 9737364) {
						color = 16777215;
					}
					__setColor (app, color);
					draw_kazu_str_sub (app, sp, 1, x + 101 + 78 - 10, y + KEY_DIR_18 + 3, 1, 8, KEY_DIR_SC_UP);
					if (color != 9737364) {
						color = 16777215;
					}
					__setColor (app, color);
					// BG is shown in hundredths: bp 2500 prints as 25.
					draw_kazu_str_sub (app, bp / 100, 1, x + 101 + 78 - 10, y + 63 + 3, 1, 8, KEY_DIR_SC_UP);
				}
				// Each bit from stat_darw_list that is set in stat adds one icon, in rows of four.
				// Example: the fifth icon (iconCnt 4) lands at column 0 of the second row,
				// KEY_DIR_8 pixels down.
				iconCnt = 0;
				statCnt = stat_darw_list.Length;
				work = 0;
				for (; work < statCnt; work++) {
					if ((stat & stat_darw_list[work]) != 0) {
						draw_ptn_sub (app, (int) stat_darw_icon_tbl[work], x - 1 + iconCnt % 4 * KEY_DIR_8, y - 1 + iconCnt / 4 * KEY_DIR_8, 66, 66, 0);
						iconCnt++;
					}
				}
				japan = japanMem;
				setFont (0, KEY_DIR_10);
			} else {
				// Mode 2 only loads values and draws nothing.
				if (mode == 2) {
					return;
				}
				if (mode != 1 && mode != KEY_DIR_SC_UP && mode != 7 && mode != 8) {
					draw_ptn (app, 324, x, y);
					work = 0;
					// act_flg selects bust variant 2. faceNo is kept only for mode 10, where it
					// came from the save slot; other modes pass -1.
					if (act_flg != 0) {
						work = 2;
					}
					if (mode != 10) {
						faceNo = - 1;
					}
					menu_bup_draw_sub (app, x, y, bupChr, 0, 0, work, 0, faceNo);
					setFont (0, KEY_DIR_6);
					setShadowColor (app, 0);
					stat_gage_draw (app, hp, hpMax, x + 103 - 10, y + KEY_DIR_2 + 3, 0);
					stat_gage_draw (app, sp, spMax, x + 103 - 10, y + KEY_DIR_ASTER + 3, 1);
					bg_gauge_draw (app, bp, bpMax, x + 103 - 10 + KEY_DIR_17 - 5, y + 78 - 14 + 3);
					__setColor (app, 16768512);
					if (japan) {
						drawString_sub (app, "Ｈ", x + 101 - 10, y + 1 + 3, 8);
						drawString_sub (app, "Ｐ", x + 101 + 14 - 10, y + 1 + 3, 8);
						drawString_sub (app, "Ｍ", x + 101 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "Ｐ", x + 101 + 14 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "Ｂ", x + 101 - 10, y + 63 + 3, 8);
						drawString_sub (app, "Ｇ", x + 101 + 14 - 10, y + 63 + 3, 8);
					} else {
						drawString_sub (app, "H", x + 103 - 10, y + 1 + 3, 8);
						drawString_sub (app, "P", x + 102 + 14 - 10, y + 1 + 3, 8);
						drawString_sub (app, "M", x + 103 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "P", x + 102 + 14 - 10, y + KEY_DIR_18 + 3, 8);
						drawString_sub (app, "B", x + 103 - 10, y + 63 + 3, 8);
						drawString_sub (app, "G", x + 102 + 14 - 10, y + 63 + 3, 8);
					}
					color = 16777215;
					if (hp <= 0) {
						color = 9737364;
					} else if (hpMax / 5 > hp) {
						color = 16711680;
					}
					__setColor (app, color);
					draw_kazu_str_sub (app, hp, 1, x + 101 + 78 - 10, y + 1 + 3, 1, 8, KEY_DIR_SC_UP);
					if (color != 9737364) {
						color = 16777215;
					}
					__setColor (app, color);
					draw_kazu_str_sub (app, sp, 1, x + 101 + 78 - 10, y + KEY_DIR_18 + 3, 1, 8, KEY_DIR_SC_UP);
					if (color != 9737364) {
						color = 16777215;
					}
					__setColor (app, color);
					draw_kazu_str_sub (app, bp / 100, 1, x + 101 + 78 - 10, y + 63 + 3, 1, 8, KEY_DIR_SC_UP);
					iconCnt = 0;
					statCnt = stat_darw_list.Length;
					work = 0;
					for (; work < statCnt; work++) {
						if ((stat & stat_darw_list[work]) != 0) {
							draw_ptn_sub (app, (int) stat_darw_icon_tbl[work], x - 1 + iconCnt % 4 * KEY_DIR_8, y - 1 + iconCnt / 4 * KEY_DIR_8, 66, 66, 0);
							iconCnt++;
						}
					}
					japan = japanMem;
					setFont (0, KEY_DIR_10);
				} else if (mode != 7) {
					// Flag 524288 in btl_chr_flg suppresses this member's whole battle panel.
					if ((app.btl_chr_flg[party_idx] & 524288) == 0) {
						int bupMode = 0;
						if (act_flg != 0) {
							bupMode = 2;
						}
						// Flag 2097152 in btl_chr_flg2 makes the gauge and number show zero HP
						// without changing the battle arrays.
						if ((app.btl_chr_flg2[party_idx] & 2097152) != 0) {
							hp = 0;
						}
						if (mode == 1) {
							// Flag 8388608 swaps the drawn bust to app.moshasu_chr_idx. When
							// GSYS.rupi_active_lock is also set, pattern 462 +
							// app.moshasu_chr_ebup replaces the bust entirely.
							if ((app.btl_chr_flg2[party_idx] & 8388608) != 0) {
								bupChr = app.moshasu_chr_idx;
							}
							draw_ptn_sub2 (app, 251, x, y, 2100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							if ((app.btl_chr_flg2[party_idx] & 8388608) != 0 && GSYS.rupi_active_lock) {
								draw_ptn_sub2 (app, 462 + app.moshasu_chr_ebup, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
							} else if (app.btl_chr_hp[party_idx] <= 0) {
								menu_bup_draw_sub (app, x, y, bupChr, 0, 2, 1, 0, - 2);
							} else if ((app.btl_pha == 4 || app.btl_pha == KEY_DIR_18 || app.bcombo_ply_flg) && app.btl_act_que_tbl[0] == party_idx) {
								menu_bup_draw_sub (app, x, y, bupChr, 0, 1, bupMode, 0, - 2);
							} else if (app.btl_end_flg) {
								menu_bup_draw_sub (app, x, y, bupChr, 0, 3, bupMode, 0, - 2);
							} else if (app.btl_chr_hp_max[party_idx] / 5 > app.btl_chr_hp[party_idx] || (stat & 40704) != 0) {
								menu_bup_draw_sub (app, x, y, bupChr, 0, 2, bupMode, 0, - 2);
							} else {
								menu_bup_draw_sub (app, x, y, bupChr, 0, 0, bupMode, 0, - 2);
							}
							stat_gage_draw (app, hp, hpMax, x + 103, y + KEY_DIR_2, 0);
							stat_gage_draw (app, sp, spMax, x + 103, y + KEY_DIR_ASTER, 1);
							// This BG gauge always uses 100 as its maximum, not bpMax.
							bg_gauge_draw (app, bp, 100, x + 133, y + 69);
						}
						// KEY_DIR_SC_UP draws only labels and numbers, at offsets without the -10
						// and +3 shifts used by the field panel.
						if (mode == KEY_DIR_SC_UP) {
							setFont (0, KEY_DIR_6);
							__setColor (app, 16768512);
							setShadowColor (app, 0);
							if (japan) {
								drawString_sub (app, "Ｈ", x + 100, y + 1, 8);
								drawString_sub (app, "Ｐ", x + 100 + 14, y + 1, 8);
								drawString_sub (app, "Ｍ", x + 101, y + KEY_DIR_18, 8);
								drawString_sub (app, "Ｐ", x + 101 + 14, y + KEY_DIR_18, 8);
								drawString_sub (app, "Ｂ", x + 100, y + 68, 8);
								drawString_sub (app, "Ｇ", x + 100 + 14, y + 68, 8);
							} else {
								drawString_sub (app, "H", x + 100, y + 1, 8);
								drawString_sub (app, "P", x + 100 + 14, y + 1, 8);
								drawString_sub (app, "M", x + 101, y + KEY_DIR_18, 8);
								drawString_sub (app, "P", x + 101 + 14, y + KEY_DIR_18, 8);
								drawString_sub (app, "B", x + 100, y + 68, 8);
								drawString_sub (app, "G", x + 100 + 14, y + 68, 8);
							}
							color = 16777215;
							if (hp <= 0) {
								color = 9737364;
							} else if (hpMax / 5 > hp) {
								color = 16711680;
							}
							__setColor (app, color);
							draw_kazu_str_sub (app, hp, 1, x + 101 + 78, y + 1, 1, 8, KEY_DIR_SC_UP);
							if (color != 9737364) {
								color = 16777215;
							}
							__setColor (app, color);
							draw_kazu_str_sub (app, sp, 1, x + 101 + 78, y + KEY_DIR_18, 1, 8, KEY_DIR_SC_UP);
							if (color != 9737364) {
								color = 16777215;
							}
							__setColor (app, color);
							draw_kazu_str_sub (app, bp / 100, 1, x + 101 + 78, y + 67, 1, 8, KEY_DIR_SC_UP);
							japan = japanMem;
							setFont (0, KEY_DIR_10);
						}
						japan = japanMem;
						if (mode == 1) {
							btl_stat_ptn_draw (app, party_idx, x, y, stat);
						}
					}
				} else {
					// Mode 7 uses a denser grid: icons step by KEY_DIR_11 and are drawn at
					// KEY_DIR_24 size.
					draw_ptn (app, 226, x, y);
					menu_bup_draw_sub (app, x, y, bupChr, 7, 0, 0, 0, - 1);
					iconCnt = 0;
					statCnt = stat_darw_list.Length;
					work = 0;
					for (; work < statCnt; work++) {
						if ((stat & stat_darw_list[work]) != 0) {
							draw_ptn_sub (app, (int) stat_darw_icon_tbl[work], x - 1 + iconCnt % 4 * KEY_DIR_11, y - 1 + iconCnt / 4 * KEY_DIR_11, KEY_DIR_24, KEY_DIR_24, 0);
							iconCnt++;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Lists the skills a character has learned, in ascending order. Skill s counts as learned when
	/// bit s + 1 is set in the KEY_DIR_1-wide bitfield at scr_hensu[602 + chr * KEY_DIR_1]. Mode 0
	/// scans skills 0–60, and any other mode scans 61–157.
	/// </summary>
	private void all_skill_list_set (GameLib app, int chr, int mode) {
		app.have_item_list_max = 0;
		int skill;
		if (mode == 0) {
			skill = 0;
			for (; skill < 61; skill++) {
				if (sint_bit_get (app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, skill + 1) != 0) {
					app.have_item_list[app.have_item_list_max++] = (short) skill;
				}
			}
		} else {
			skill = 61;
			for (; skill < 158; skill++) {
				if (sint_bit_get (app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, skill + 1) != 0) {
					app.have_item_list[app.have_item_list_max++] = (short) skill;
				}
			}
		}
	}
	/// <summary>
	/// Builds the candidates for equipment slot mode of soubi_chr. When the slot already holds an
	/// item, 9999 goes first, and sortStart = 1 keeps it out of the sort. soubi_chr -1 skips the
	/// per-character test, which checks bit soubi_chr of item_dat_tbl[item][3].
	/// </summary>
	private void soubi_list_set (GameLib app, int soubi_chr, int mode) {
		int idx;
		int typeMask;
		int itemNo;
		int sortStart = 0;
		typeMask = item_type_tbl[soubi_type_tbl[mode]];
		app.have_item_list_max = 0;
		if (app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr] != - 1) {
			app.have_item_list[app.have_item_list_max++] = 9999;
			sortStart = 1;
		}
		if (mode == 0) {
			idx = 0;
			// Weapons come from the slot table at scr_hensu[1700 + idx]. The low byte plus 60
			// gives the item number, so 0x0107 gives item 67. The list stores the slot index idx,
			// not the item number.
			for (; idx < get_now_wep_have_max (app); idx++) {
				if (app.scr_hensu[1700 + idx] != - 1) {
					itemNo = (short) (app.scr_hensu[1700 + idx] & 255) + 60;
					if ((item_dat_tbl[itemNo][0] & typeMask) != 0) {
						if (soubi_chr == - 1 || (item_dat_tbl[itemNo][3] & 1 << soubi_chr) != 0) {
							app.have_item_list[app.have_item_list_max++] = (short) idx;
						}
					}
				}
			}
			wep_sort_list (app, app.have_item_list, sortStart, app.have_item_list_max);
		} else {
			// Other slots scan items 0–285 whose held count in scr_flg[660 + idx] is positive, and
			// store item numbers.
			idx = 0;
			for (; idx < 286; idx++) {
				if (app.scr_flg[660 + idx] > 0 && (item_dat_tbl[idx][0] & typeMask) != 0) {
					if (soubi_chr == - 1 || (item_dat_tbl[idx][3] & 1 << soubi_chr) != 0) {
						app.have_item_list[app.have_item_list_max++] = (short) idx;
					}
				}
			}
		}
	}
	/// <summary>
	/// Works like soubi_list_set, but always starts with 9999, needs a real character and does not
	/// sort. In modes 0 and 1, when the slot is filled, it keeps only items whose
	/// item_dat_tbl[..][1] equals that of the equipped item.
	/// </summary>
	private void soubi_list_set_sub (GameLib app, int soubi_chr, int mode) {
		int idx;
		int typeMask;
		typeMask = item_type_tbl[soubi_type_tbl[mode]];
		app.have_item_list_max = 0;
		app.have_item_list[app.have_item_list_max++] = 9999;
		if (mode == 0) {
			idx = 0;
			for (; idx < get_now_wep_have_max (app); idx++) {
				if (app.scr_hensu[1700 + idx] != - 1) {
					int itemNo = (short) (app.scr_hensu[1700 + idx] & 255) + 60;
					if ((item_dat_tbl[itemNo][0] & typeMask) != 0 && (item_dat_tbl[itemNo][3] & 1 << soubi_chr) != 0) {
						// Here mode is 0, so the first test is false. The equipped value is used
						// directly as an item_dat_tbl index.
						if (mode > 1 || app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr] < 0 || item_dat_tbl[itemNo][1] == item_dat_tbl[(int) app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr]][1]) {
							app.have_item_list[app.have_item_list_max++] = (short) idx;
						}
					}
				}
			}
		} else {
			idx = 0;
			for (; idx < 286; idx++) {
				if (app.scr_flg[660 + idx] > 0 && (item_dat_tbl[idx][0] & typeMask) != 0 && (item_dat_tbl[idx][3] & 1 << soubi_chr) != 0) {
					if (mode > 1 || app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr] < 0 || item_dat_tbl[idx][1] == item_dat_tbl[(int) app.scr_hensu[soubi_idx_tbl[mode] + soubi_chr]][1]) {
						app.have_item_list[app.have_item_list_max++] = (short) idx;
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns -1 for every skill number.
	/// </summary>
	private int get_mag_zoku (GameLib app, int skl_no) {
		int zoku = - 1;
		return zoku;
	}
	/// <summary>
	/// Fills app.use_zoku_tbl with attribute codes. Mode 0 takes the character's three entries from
	/// scr_hensu[872 + chr * 3] in slot order, skipping -1 and repeats. Equipment check 234, or
	/// character 2, replaces them with 0, 1, 2, as any other mode does. Code 3 is always appended,
	/// plus 4 for character 2. Example: entries {1, -1, 1} give [1, 3].
	/// </summary>
	private void use_zoku_set (GameLib app, int chr, int mode) {
		int idx;
		int idx2;
		int[] zokuIdxTbl;
		zokuIdxTbl = new int[] {
			872,
			873,
			874
		}
		;
		app.use_zoku_max = 0;
		if (mode == 0) {
			idx = 0;
			for (; idx < 3; idx++) {
				if (app.scr_hensu[zokuIdxTbl[idx] + chr * 3] != - 1) {
					idx2 = 0;
					// A linear scan for a duplicate; idx2 reaches use_zoku_max only when the value
					// is new.
					for (; idx2 < app.use_zoku_max; idx2++) {
						if (app.use_zoku_tbl[idx2] == app.scr_hensu[zokuIdxTbl[idx] + chr * 3]) {
							break;
						}
					}
					if (idx2 == app.use_zoku_max) {
						app.use_zoku_tbl[app.use_zoku_max++] = app.scr_hensu[zokuIdxTbl[idx] + chr * 3];
					}
				}
			}
			idx = get_party_idx (app, chr);
			if (chr_soubi_chk (app, idx, 234) != 0 || chr == 2) {
				app.use_zoku_max = 0;
				app.use_zoku_tbl[app.use_zoku_max++] = 0;
				app.use_zoku_tbl[app.use_zoku_max++] = 1;
				app.use_zoku_tbl[app.use_zoku_max++] = 2;
			}
		} else {
			app.use_zoku_max = 0;
			app.use_zoku_tbl[app.use_zoku_max++] = 0;
			app.use_zoku_tbl[app.use_zoku_max++] = 1;
			app.use_zoku_tbl[app.use_zoku_max++] = 2;
		}
		app.use_zoku_tbl[app.use_zoku_max++] = 3;
		if (chr == 2) {
			app.use_zoku_tbl[app.use_zoku_max++] = 4;
		}
	}
	/// <summary>
	/// Rebuilds the list for group app.selGrp, where grpTbl maps 0–4 to themselves. It then clamps
	/// the cursor app.itemIdx and the first shown entry app.itemIdxSta for a view of dsp rows by
	/// retu columns.
	/// </summary>
	private void item_reset (GameLib app, int dsp, int retu, int mode) {
		int listEnd;
		int[] grpTbl;
		grpTbl = new int[] {
			0,
			1,
			2,
			3,
			4
		}
		;
		app.have_item_list_max = 0;
		item_list_make (app, grpTbl[app.selGrp]);
		// Mode 0 scrolls by rows. listEnd is the count rounded up to whole rows: 7 items with retu
		// 2 give (7 + 1) / 2 * 2 = 8.
		if (mode == 0) {
			if (retu == 1) {
				listEnd = app.have_item_list_max;
			} else {
				listEnd = (app.have_item_list_max + (retu - 1)) / retu * retu;
			}
			// When everything fits on one page, only the cursor moves back, and only if it sits
			// just past the last item.
			if (listEnd < dsp * retu) {
				if (app.itemIdx > 0 && app.itemIdx == app.have_item_list_max) {
					app.itemIdx--;
				}
			} else if (app.itemIdxSta + dsp * retu >= listEnd) {
				// When the view overruns and the last row is full, it scrolls back one row, and
				// the cursor moves with it. Example: dsp 4, retu 2, 10 items, start 4. Then 4 + 8
				// = 12 is not 10 and 10 % 2 is 0, so the start becomes 2 and the cursor moves back
				// 2.
				if (app.itemIdxSta + dsp * retu != listEnd && app.have_item_list_max % retu == 0) {
					app.itemIdxSta -= retu;
					app.itemIdx -= retu;
				}
				if (app.itemIdx > 0 && app.itemIdx >= app.have_item_list_max) {
					app.itemIdx--;
				}
			}
		} else {
			// Other modes scroll by pages of dsp * retu. Example with 8-entry pages: 13 items with
			// start 8 keep start 8. 16 items with start 16 give 16 / 8 * 8 = 16, equal to the
			// count, so the start drops to 8 and the cursor moves back one.
			if (app.have_item_list_max <= dsp * retu) {
				app.itemIdxSta = 0;
			} else if (app.itemIdxSta + dsp * retu > app.have_item_list_max) {
				app.itemIdxSta = app.have_item_list_max / (dsp * retu) * (dsp * retu);
				if (app.itemIdxSta == app.have_item_list_max) {
					app.itemIdxSta -= dsp * retu;
					app.itemIdx--;
				}
			}
			// The cursor is pulled back until it lies inside a non-empty list.
			while (app.have_item_list_max > 0 && app.itemIdx >= app.have_item_list_max) {
				app.itemIdx--;
			}
		}
	}
	/// <summary>
	/// Counts held copies of item_no, and a negative number gives 0. Items below 286 are counted in
	/// scr_flg[660 + item_no] and higher ones in scr_flg[600 + item_no - 286], so item 290 reads
	/// scr_flg[604].
	/// </summary>
	private int get_have_item_num (GameLib app, int item_no, int flg) {
		if (item_no < 0) {
			return 0;
		}
		int num;
		if (item_no < 286) {
			num = app.scr_flg[660 + item_no];
		} else {
			num = app.scr_flg[600 + item_no - 286];
		}
		// With flg 0 and an equipment type in mask 263, copies worn by party members are added.
		// The first matching type bit picks the slot base: 2 gives 522, 4 gives 530,
		// SYS_KEY_BUTTON_ON gives 466, and anything else gives 514.
		if ((item_dat_tbl[item_no][0] & 263) != 0 && flg == 0) {
			int i;
			int soubiIdx;
			soubiIdx = 514;
			if ((item_dat_tbl[item_no][0] & 2) != 0) {
				soubiIdx = 522;
			} else if ((item_dat_tbl[item_no][0] & 4) != 0) {
				soubiIdx = 530;
			} else if ((item_dat_tbl[item_no][0] & SYS_KEY_BUTTON_ON) != 0) {
				soubiIdx = 466;
			}
			// Party entries are read in order, and the scan stops at the first negative one, so
			// members after a gap are not counted.
			for (i = 0; i < 6; i++) {
				int chr = app.scr_hensu[269 + i];
				if (chr < 0) {
					break;
				}
				if (app.scr_hensu[soubiIdx + chr] == item_no) {
					num++;
				}
				// Items of the 530 slot type are also checked in the 466 slot, so one member can
				// add two.
				if (soubiIdx == 530 && app.scr_hensu[466 + chr] == item_no) {
					num++;
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Returns the palette number for image img_no and offset pal_ofs, or -1. Numbers below
	/// KEY_DIR_21 index lowPalTbl; higher ones index highPalTbl after subtracting KEY_DIR_21, up to
	/// 10 rows. An offset past the row's length, or a row holding -1, gives -1. Example: KEY_DIR_21
	/// + 1 with offset 0 gives 65, and with offset 1 gives -1.
	/// </summary>
	private int bos_pal_num_get (GameLib app, int img_no, int pal_ofs) {
		int[][] highPalTbl;
		int[][] lowPalTbl;
		highPalTbl = new int[][] {
			new int[] {USER_KEY_BUTTON_MAX, 73},
			new int[] {65},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1}
		}
		;
		lowPalTbl = new int[][] {
			new int[] {KEY_DIR_SHARP},
			new int[] {67, 72},
			new int[] {- 1},
			new int[] {68},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {69},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {- 1},
			new int[] {70},
			new int[] {- 1},
			new int[] {71},
			new int[] {- 1}
		}
		;
		if (img_no < KEY_DIR_21) {
			if (KEY_DIR_2 <= img_no || lowPalTbl[img_no].Length <= pal_ofs) {
				return - 1;
			}
			return lowPalTbl[img_no][pal_ofs];
		}
		img_no -= KEY_DIR_21;
		if (10 <= img_no || highPalTbl[img_no].Length <= pal_ofs) {
			return - 1;
		}
		return highPalTbl[img_no][pal_ofs];
	}
	/// <summary>
	/// True only while the message wait state is 3 or app.mov_next_flg is set. Within that, it
	/// needs either no active movement, or the player app.plyIdx holding a slot with num equal to
	/// the player. Since &amp;&amp; binds tighter than ||, the num test belongs only to that second
	/// case.
	/// </summary>
	private bool move_play_chk (GameLib app, int num) {
		if (app.scr_msg_wait == 3 || app.mov_next_flg) {
			if (app.move_act_flg == 0 || move_chr_chk (app, app.plyIdx) >= 0 && num == app.plyIdx) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Uses the same gate, but is true when any movement is active or when num itself holds a slot.
	/// </summary>
	private bool move_char_chk (GameLib app, int num) {
		if (app.scr_msg_wait == 3 || app.mov_next_flg) {
			if (app.move_act_flg != 0 || move_chr_chk (app, num) >= 0) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Frees all KEY_DIR_2 slots. It also clears the per-slot progress, loop, wait and fade values,
	/// the active flag, the count and the pending event numbers.
	/// </summary>
	private void move_chr_init (GameLib app) {
		int i;
		i = 0;
		for (; i < KEY_DIR_2; i++) {
			app.MoveChr[i] = - 1;
			app.move_pos_idx[i] = 0;
			app.move_pos_cnt[i] = 0;
			app.move_lop_flg[i] = 0;
			app.move_wait_time[i] = 0;
			app.move_alpha_spd[i] = 0;
		}
		app.move_act_flg = app.move_chr_cnt = 0;
		app.move_lop_chr = - 1;
		app.move_aft_eve = - 1;
		app.npc_eve_req = - 1;
	}
	/// <summary>
	/// Claims a free slot for num and returns its index. It returns -1 when num already holds a
	/// slot, when num is below 180 with gchr_flg bit 1 clear, or when every slot is taken. Numbers
	/// from 180 up skip the flag test.
	/// </summary>
	private int move_chr_make_idx_get (GameLib app, int num) {
		int idx;
		int i;
		idx = move_chr_chk (app, num);
		if (idx == - 1) {
			if (num < 180 && (app.gchr_flg[num] & 1) == 0) {
				return - 1;
			}
			i = 0;
			for (; i < KEY_DIR_2; i++) {
				if (app.MoveChr[i] == - 1) {
					app.MoveChr[i] = num;
					app.move_chr_cnt++;
					return i;
				}
			}
		}
		return - 1;
	}
	private int move_chr_chk (GameLib app, int num) {
		int i;
		i = 0;
		for (; i < KEY_DIR_2; i++) {
			if (app.MoveChr[i] == num) {
				return i;
			}
		}
		return - 1;
	}
	/// <summary>
	/// Frees every slot holding num and recounts app.move_chr_cnt from the slots that remain
	/// occupied. For num below 180, it clears the player's worpWalk, hands a waiting after-move
	/// event to app.npc_eve_req, restores the slot's saved speed and sets the move direction to the
	/// facing.
	/// </summary>
	private void move_chr_kill (GameLib app, int num) {
		int i;
		app.move_chr_cnt = 0;
		i = 0;
		for (; i < KEY_DIR_2; i++) {
			if (app.MoveChr[i] == num) {
				if (num < 180) {
					if (num == app.plyIdx && app.worpWalk != 0) {
						app.worpWalk = 0;
					}
					if (app.move_aft_eve == num) {
						app.npc_eve_req = app.move_aft_eve;
						app.move_aft_eve = - 1;
					}
					app.gchr_spd[num] = app.move_chr_spd_mem[i];
					app.gchr_move_muki[num] = app.gchr_muki[num];
				}
				app.MoveChr[i] = - 1;
				app.move_pos_idx[i] = app.move_pos_cnt[i] = 0;
				app.move_alpha_spd[i] = 0;
			} else if (app.MoveChr[i] != - 1) {
				app.move_chr_cnt++;
			}
		}
		// When no slot remains occupied, movement is marked inactive and the loop character is
		// cleared.
		if (app.move_chr_cnt == 0) {
			app.move_act_flg = 0;
			app.move_lop_chr = - 1;
		}
	}
}
