/*
 * Advances an event script by one step per call and renders its dialogue. When a message is active
 * (scr_msg_idx set or a wait pending), bytes from scr_data are decoded into the per-line buffers
 * scr_msg and a_msg, and control codes set waits, choices, shuffles and inline values. Player
 * input then decides whether the text keeps revealing, the page completes, the history opens,
 * continuous advance toggles, the message is skipped or a choice is taken. With no message active,
 * opcodes are fetched from scr_idx and executed until one starts a message or yields. Nearly all
 * state lives on GameLib, so waits and indexes set in one call steer the next.
 */
using System;
using System.Text;

public partial class gameSystem {
	/// <summary>
	/// Returns 1 when the call was spent on a message, including the map-name early exit, and 0
	/// after running script opcodes. Mode 1 decodes without pausing for text speed. Mode 0 decodes
	/// at text speed and afterwards handles player input.
	/// </summary>
	private int scr_go_sub(GameLib app, int mode)
	{
		// In the message path, tmpF holds how many visible characters the current element added.
		// tmp2 tracks top-message state: 1 when that mode was just entered, 2 once the byte
		// position was rewound. In the script path, tmpF is the fetched opcode.
		int tmpF, tmp, tmp2, tmp3, tmp4, tmp5, tmp6, tmp7, tmp8, tmp9, tmpA, tmpB;
		// Set by a digit control code; the next line terminator then empties the current line
		// instead of moving on to the next one.
		int tmpod = 0;
		int xdivdeci;
		StringBuilder stringBuilder = new StringBuilder();
		string str;
		int skipflg2;
		int skipf;
		int msgEndFlg = 0;
		int i = 0;
		int yesckrlimlv2;
		StringBuilder cutMsg;
		string chkMsg;
		string chkNum;
		bool loopOut;
		int b;
		int dy;
		int deci;
		bool loopOut2;
		int isekiAts;
		int skipmes;
		bool hiddenTsu;
		bool hiragana;
		int unanui;
		if (app.scr_msg_idx != -1 || app.scr_msg_wait != 0)
		{
			// While the map name is shown and flag 71 is clear, only a running effect is stepped.
			// An effect with the 0x80 bit is treated as finished and cleared. Message decoding
			// waits until the name display ends.
			if (app.map_name_pha != 0 && app.scr_flg[71] == 0)
			{
				if (app.efe_draw_flg != 0)
				{
					if ((app.efe_draw_flg & 0x80) == 0)
					{
						disp_efe_ctrl(app);
					}
					else
					{
						app.efe_draw_flg = 0;
					}
				}
				return 1;
			}
			// Repeats only when a page reached wait 6, so a run of skippable pages is flushed
			// within one call.
			do
			{
				// skipflg2, yesckrlimlv2 and skipmes record whether the page so far printed no
				// character and met only substitution codes. At a page break they turn an input
				// wait into an automatic flush (4) or skip (6).
				skipflg2 = 1;
				yesckrlimlv2 = 1;
				skipmes = 0;
				msgEndFlg = 0;
				tmp2 = 0;
				do
				{
					if (app.scr_msg_idx != -1)
					{
						tmp = (app.scr_data[app.scr_msg_idx] & 0xFF);
						// A 255 byte followed by a byte of 252 or more ends the message. The
						// position is saved in scr_msg_idx_mem and scr_msg_idx becomes -1. Wait 1
						// is requested unless the previous page was just flushed
						// (old_scr_msg_wait).
						if (tmp == 255 && (app.scr_data[app.scr_msg_idx + 1] & 0xFF) >= 252)
						{
							if (app.old_scr_msg_wait == 0)
							{
								app.scr_msg_wait = 1;
							}
							app.scr_msg_idx_mem = app.scr_msg_idx;
							app.scr_msg_idx = -1;
						}
						if (app.scr_msg_idx != -1 && app.scr_msg_wait == 0)
						{
							msgEndFlg = 1;
							// Counts down the pause started by the pause code; the decode loop
							// condition keeps waiting while it is nonzero.
							if (app.scr_msg_wait_cnt != 0)
							{
								app.scr_msg_wait_cnt--;
							}
							if (tmp == 0)
							{
								if (app.old_scr_msg_wait == 0)
								{
									if (app.scr_msg_line < 3)
									{
										if (tmpod == 0)
										{
											app.scr_msg_line++;
										}
										else
										{
											app.scr_msg[app.scr_msg_line] = string.Empty;
											app.a_msg[app.scr_msg_line].Length = 0;
											if (app.scr_msg_line == 0)
											{
												yesckrlimlv2 = 1;
												skipmes = 0;
												msgEndFlg = 0;
												skipflg2 = 1;
											}
										}
									}
									else
									{
										app.scr_msg_wait = 1;
									}
								}
								app.scr_msg_idx++;
								tmpod = 0;
							}
							else
							{
								str = string.Empty;
								tmpF = 0;
								tmpB = app.scr_msg_idx;
								app.scr_msg_idx++;
								tmp3 = (app.scr_data[app.scr_msg_idx] & 0xFF);
								// Lead bytes 128–159 and 224 and above start a two-byte Shift_JIS
								// character. It counts as one printed character and marks the page
								// as holding real text, so it cannot be auto-skipped.
								if (tmp >= 128 && (tmp < 160 || tmp >= 224))
								{
									str = sjis_to_unicode(app.scr_data, app.scr_msg_idx - 1, 2);
									app.scr_msg_idx++;
									yesckrlimlv2 = 0;
									app.msg_null_flg = 0;
									tmpF = 1;
									app.a_msg[app.scr_msg_line].Append(str);
								}
								else if (tmp == 92)
								{
									if (tmp3 == 71)
									{
										msg_game_set(app);
										app.scr_msg_wait = 5;
									}
									else if (tmp3 == 80)
									{
										str = "%@";
										app.scr_msg_idx++;
										app.sel_cnt++;
										if (app.rnd_line_sta > app.scr_msg_line)
										{
											app.rnd_line_sta = app.scr_msg_line;
										}
										if (app.rnd_line_end < app.scr_msg_line)
										{
											app.rnd_line_end = app.scr_msg_line;
										}
									}
									else if (tmp3 == 85)
									{
										deci = (app.scr_data[app.scr_msg_idx + 1] & 0xFF);
										app.uin_sindo = 0;
										if (deci >= KEY_DIR_SHARP && deci <= 57)
										{
											app.uin_sindo = (short)(deci - KEY_DIR_SHARP);
											app.scr_msg_idx++;
										}
										app.uin_sindo++;
										app.scr_msg_wait = 2;
										app.scr_msg_idx++;
										app.not_flip_cnt = 1;
										if (app.shop_sel_wait != 0)
										{
											app.not_flip_cnt = app.shop_sel_wait;
										}
									}
									else if (tmp3 == 67)
									{
										// One-digit index that the cancel button selects; -1
										// elsewhere means no explicit cancel choice.
										app.can_idx = int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1));
										app.scr_msg_idx += 2;
									}
									else if (tmp3 == 82)
									{
										// Shuffles the choice lines: they are copied to
										// rnd_msg_tmp and written back in the order given by row
										// rnd_idx of rnd_sel_tbl. Two lines use row 0–1, more
										// lines use 0–7. rnd_idx is kept so the confirmed index
										// can be mapped back when the choice is applied.
										xdivdeci = app.rnd_line_end - app.rnd_line_sta + 1;
										dy = 0;
										for (; dy < xdivdeci; dy++)
										{
											app.rnd_msg_tmp[dy] = app.scr_msg[app.rnd_line_sta + dy];
										}
										if (xdivdeci == 2)
										{
											app.rnd_idx = srnd(app) & 1;
										}
										else
										{
											app.rnd_idx = srnd(app) & 7;
										}
										dy = 0;
										for (; dy < xdivdeci; dy++)
										{
											app.scr_msg[app.rnd_line_sta + dy] = app.rnd_msg_tmp[rnd_sel_tbl[app.rnd_idx][dy]];
										}
										app.scr_msg_idx++;
									}
									else if (tmp3 == 84)
									{
										app.kaiwa_sel_flg = 1;
										app.kaiwa_time = 0;
										// Timed choice: a three-digit value divided by 10 and
										// capped at KEY_DIR_16, e.g. "050" gives 5. The sbyte cast
										// wraps values above 127 before the division. kaiwa_time
										// is checked against 270 in the choice handler.
										app.kaiwa_time_add = (sbyte)(int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 3)));
										app.kaiwa_time_add /= 10;
										if (app.kaiwa_time_add > KEY_DIR_16)
										{
											app.kaiwa_time_add = KEY_DIR_16;
										}
										app.scr_msg_idx += 4;
									}
									else if (tmp3 == 83)
									{
										// Presets the highlighted choice from one digit and clears
										// that entry's third uin_posi field.
										app.sel_idx = (sbyte)(int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1)));
										app.scr_msg_idx += 2;
										app.uin_posi[app.sel_idx][2] = 0;
									}
									else if (tmp3 == 75 || tmp3 == 78 || tmp3 == 66)
									{
										// Page break. Kind 78 also waits for character movement
										// through mov_next_chk. Kind 66 sets bup_not_clr, which is
										// later passed to cptDraw_clr.
										if (tmp3 == 78)
										{
											app.mov_next_chk = true;
										}
										else if (tmp3 == 66)
										{
											app.bup_not_clr = true;
										}
										app.scr_msg_idx++;
										// Outside top-message mode the break waits for input (1).
										// If the page printed nothing but substitution codes it
										// flushes automatically (4). If all of those codes also
										// left skipflg2 at 1, it skips straight through (6).
										if (app.top_msg_flg == 0)
										{
											app.scr_msg_wait = 1;
											if (yesckrlimlv2 != 0 && skipmes != 0)
											{
												app.scr_msg_wait = 4;
												if (skipflg2 == 1)
												{
													app.scr_msg_wait = 6;
												}
											}
										}
										else
										{
											// In top-message mode the current line is rebuilt
											// through del_msg_com and del_msg_str, merged onto the
											// previous line, and the line counter resets.
											// top_msg_flg 2 then blocks further appends for this
											// pass.
											cutMsg = new StringBuilder();
											del_msg_com(app, app.scr_msg[app.scr_msg_line]);
											del_msg_str(app, cutMsg, app.scr_msg[app.scr_msg_line]);
											app.scr_msg[app.scr_msg_line] = cutMsg.ToString();
											if (app.scr_msg_line > 0)
											{
												app.scr_msg[app.scr_msg_line - 1] += app.scr_msg[app.scr_msg_line];
												app.scr_msg[app.scr_msg_line] = string.Empty;
												app.scr_msg_line = 0;
											}
											app.top_msg_flg = 2;
											tmp2 = 0;
										}
									}
									else if (tmp3 == 87)
									{
										// Pause: decoding stops for KEY_DIR_16 decrements of
										// scr_msg_wait_cnt.
										app.scr_msg_wait_cnt = KEY_DIR_16;
										app.scr_msg_wait = 1;
										app.scr_msg_idx++;
									}
									else if (tmp3 == 77)
									{
										// One-digit value stored in uin_cnt_max.
										app.uin_cnt_max = (sbyte)(int.Parse(sjis_to_unicode(app.scr_data, app.scr_msg_idx + 1, 1)));
										app.scr_msg_idx += 2;
									}
									else if (tmp3 == 69)
									{
										// Ends the message like the 255 terminator. It flushes (4)
										// instead when the page printed nothing but substitution
										// codes.
										app.scr_msg_idx_mem = app.scr_msg_idx;
										app.scr_msg_idx = -1;
										if (app.old_scr_msg_wait == 0)
										{
											app.scr_msg_wait = 1;
										}
										if (yesckrlimlv2 != 0 && skipmes != 0)
										{
											app.scr_msg_wait = 4;
										}
									}
									else if (tmp3 >= KEY_DIR_SHARP && tmp3 <= 57)
									{
										tmpod = 1;
									}
								}
								else
								{
									// Any other single byte. If it is the code character
									// KEY_DIR_23, bytes up to the next code character, a zero or a
									// 255 are gathered into str. The letter right after the code
									// character selects the substitution.
									str = sjis_to_unicode(app.scr_data, app.scr_msg_idx - 1, 1);
									if (tmp == KEY_DIR_23)
									{
										hiddenTsu = false;
										hiragana = false;
										loopOut = false;
										loopOut2 = false;
										b = 0;
										// Letter 110 prints a name or number, 84 enters
										// top-message mode, 98 prints a stored string, and 81/113
										// print a flag or variable (81 through get_str_large_num).
										// Any letter other than 106 clears skipflg2, so the page
										// can be flushed but not skipped.
										tmp = (app.scr_data[app.scr_msg_idx] & 0xFF);
										skipmes = 1;
										if (tmp != 106)
										{
											skipflg2 = 0;
										}
										if (tmp == 110)
										{
											hiddenTsu = true;
										}
										else if (tmp == 84)
										{
											app.top_msg_flg = 1;
											tmp2 = 1;
										}
										else if (tmp == 98)
										{
											hiragana = true;
										}
										else if (tmp == 81)
										{
											loopOut2 = true;
											b = 1;
										}
										else if (tmp == 113)
										{
											loopOut2 = true;
											b = 2;
										}
										// The closing code character is consumed. A zero or 255
										// stops the scan but is left for the main loop to handle.
										do
										{
											tmp = (app.scr_data[app.scr_msg_idx] & 0xFF);
											if (tmp != 0 && tmp != 255)
											{
												if (tmp != KEY_DIR_23)
												{
													stringBuilder.Append(str);
													stringBuilder.Append(sjis_to_unicode(app.scr_data, app.scr_msg_idx, 1));
													str = stringBuilder.ToString();
													stringBuilder.Length = 0;
												}
												else
												{
													loopOut = true;
												}
												app.scr_msg_idx++;
											}
											else
											{
												loopOut = true;
											}
										}
										while (!loopOut);
										if (hiddenTsu)
										{
											// str character 2 is the slot and character 3 the
											// length, with "A" meaning 10. Slots 0–7 print up to
											// that many characters of ply_name_tbl[slot]; length 6
											// on a four-character name prints all 4. Slot 8 prints
											// the number chosen by the first set flag among 201,
											// 202, 221 and 222, and otherwise leaves the raw code
											// text. Higher slots index the tougijyou name table at
											// scr_hensu[KEY_DIR_4]*12 + scr_hensu[KEY_DIR_5]*4 +
											// scr_hensu[KEY_DIR_SHARP].
											tmp = int.Parse(str.Substring(2, 1));
											chkNum = str.Substring(3, 1);
											if (chkNum == "A")
											{
												tmp3 = 10;
											}
											else
											{
												tmp3 = int.Parse(chkNum);
											}
											if (tmp < 8)
											{
												if (tmp3 > app.ply_name_tbl[tmp].Length)
												{
													tmp3 = app.ply_name_tbl[tmp].Length;
												}
												str = app.ply_name_tbl[tmp].Substring(0, tmp3);
											}
											else if (tmp == 8)
											{
												if (app.scr_flg[201] != 0)
												{
													str = string.Empty + slong_get(app, app.scr_hensu, 1079);
												}
												else if (app.scr_flg[202] != 0)
												{
													str = string.Empty + app.btl_total_dam;
												}
												else if (app.scr_flg[221] != 0)
												{
													str = string.Empty + (app.scr_hensu[764] + 1);
												}
												else if (app.scr_flg[222] != 0)
												{
													str = string.Empty + (app.btl_toppa_klv + 1);
												}
											}
											else if (japan)
											{
												str = tougijyou_emy_grp_name[app.scr_hensu[KEY_DIR_4] * 4 * 3 + app.scr_hensu[KEY_DIR_5] * 4 + app.scr_hensu[KEY_DIR_SHARP]];
											}
											else
											{
												str = e_tougijyou_emy_grp_name[app.scr_hensu[KEY_DIR_4] * 4 * 3 + app.scr_hensu[KEY_DIR_5] * 4 + app.scr_hensu[KEY_DIR_SHARP]];
											}
											// Substituted text counts its full length toward the
											// reveal counters, but it does not clear yesckrlimlv2.
											tmpF = str.Length;
											app.a_msg[app.scr_msg_line].Append(str);
										}
										else if (hiragana)
										{
											// Prints code_put_work_str at the digit in position 2.
											// If that string contains "%C", only the part from
											// index 3 up to the next "%C" is shown, and it is
											// written back so later uses print the trimmed text.
											// scr_msg receives "%w2" while a_msg receives the text
											// itself.
											tmp3 = tmp = int.Parse(str.Substring(2, 1));
											chkMsg = str = app.code_put_work_str[tmp];
											tmpF = str.Length;
											if (str.IndexOf("%C") >= 0)
											{
												tmp = str.IndexOf("%C", 3);
												chkMsg = str.Substring(3, tmp - 3);
												tmpF = chkMsg.Length;
												app.code_put_work_str[tmp3] = chkMsg;
											}
											str = "%w2";
											app.a_msg[app.scr_msg_line].Append(chkMsg);
										}
										else if (loopOut2)
										{
											try
											{
												// Character 3 picks scr_flg when 0 and scr_hensu
												// otherwise. Character 4 is a one-digit addend.
												// Characters from 6 up to, but not including, the
												// last form the index. Index 12, addend 1 and
												// scr_hensu[12] = 41 print 42. Any parse or index
												// failure prints the fixed error marker instead.
												tmp = int.Parse(str.Substring(3, 1));
												tmp3 = int.Parse(str.Substring(4, 1));
												tmp5 = int.Parse(str.Substring(6, str.Length - 6 - 1));
												if (tmp == 0)
												{
													if (b == 1)
													{
														str = get_str_large_num(app, app.scr_flg[tmp5] + tmp3, 1);
													}
													else
													{
														str = string.Empty + (app.scr_flg[tmp5] + tmp3);
													}
												}
												else if (b == 1)
												{
													str = get_str_large_num(app, app.scr_hensu[tmp5] + tmp3, 1);
												}
												else
												{
													str = string.Empty + (app.scr_hensu[tmp5] + tmp3);
												}
												tmpF = str.Length;
												app.a_msg[app.scr_msg_line].Append(str);
											}
											catch (Exception)
											{
												str = "##エラー##";
												tmpF = str.Length;
												app.a_msg[app.scr_msg_line].Append(str);
											}
										}
									}
									else
									{
										// A plain character counts as one printed character and
										// makes the page non-skippable.
										yesckrlimlv2 = 0;
										app.msg_null_flg = 0;
										tmpF = 1;
										app.a_msg[app.scr_msg_line].Append(str);
									}
									// When top-message mode is still active from an earlier
									// element (tmp2 back at 0), the next single-byte element ends
									// it. A flush (4) is requested and scr_msg_idx rewinds to
									// tmpB, so this element is decoded again on the next page.
									if (app.top_msg_flg != 0 && tmp2 == 0)
									{
										app.top_msg_flg = 0;
										app.scr_msg_wait = 4;
										tmp2 = 2;
										app.scr_msg_idx = tmpB;
									}
								}
								app.old_scr_msg_wait = 0;
								// str joins the visible line and the counters. scr_msg_cnt_max
								// grows by KEY_DIR_6 per printed character, and scr_msg_put_cnt
								// must reach it before the page counts as fully shown.
								if (app.top_msg_flg != 2 && tmp2 != 2 && app.scr_msg_line < 3)
								{
									stringBuilder.Append(app.scr_msg[app.scr_msg_line]);
									stringBuilder.Append(str);
									app.scr_msg[app.scr_msg_line] = stringBuilder.ToString();
									stringBuilder.Length = 0;
									app.scr_msg_cnt[app.scr_msg_line] += tmpF;
									app.scr_msg_cnt_max += tmpF * KEY_DIR_6;
								}
							}
						}
					}
				}
				while (app.scr_msg_idx != -1 && ((mode == 1 && app.scr_msg_wait == 0) || (app.scr_msg_spd == 0 && app.scr_msg_wait == 0 && app.scr_msg_wait_cnt == 0)));
				skipf = 0;
				// Wait 6 applies the page's codes and moves to the next message immediately, then
				// the outer loop decodes again.
				if (app.scr_msg_wait == 6)
				{
					scr_msg_code_set(app);
					next_msg_set(app, 0);
					skipf = 1;
				}
			}
			while (skipf != 0);
			// Soft-key labels are cleared every call except during wait 5; the input block below
			// sets them again when they apply.
			if (app.scr_msg_wait != 5)
			{
				app.sftKeyChg = 0;
				app.sftKeyChg2 = 0;
			}
			app.cptDrw |= app.msgFlg;
			// While effect kinds 1–3 are drawing, or more effects are queued than tefe_lock_cnt
			// outside phase KEY_DIR_MAX, bits 8 and 512 of cptDrw are cleared unless mov_next_flg
			// is set.
			if ((app.efe_draw_flg & 0x7F) == 2 || (app.efe_draw_flg & 0x7F) == 3 || (app.efe_draw_flg & 0x7F) == 1 || (shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX))
			{
				if (!app.mov_next_flg)
				{
					app.cptDrw &= -521;
				}
			}
			if (mode == 0)
			{
				app.map_rewrite_flg = 1;
				if (app.scr_flg[137] == 0)
				{
					// Skip is offered in states 4 and KEY_DIR_8 when no history, mes_worp or
					// scr_hensu[276] is active and flag 136 is clear. On a double touch or soft
					// key 1 it drops the message, sets flag 136 to 2 (which also disables the
					// block below), caps top_msg_tbl column 6 at 2, and blanks each top message
					// whose column 5 is positive.
					if (app.scr_hensu[3] == 4 || app.scr_hensu[3] == KEY_DIR_8)
					{
						if (app.rireki_disp_flg == 0 && app.mes_worp_flg == 0 && app.scr_hensu[276] == 0 && app.scr_flg[136] == 0)
						{
							app.sftKeyChg = KEY_DIR_3;
							if (double_touch_chk(-1) || (app.joyTrg & _KEY_DIR_SOFT1) != 0L)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								app.scr_flg[136] = 2;
								app.old_scr_msg_wait = 0;
								app.scr_msg_wait = 1;
								app.scr_msg_idx = -1;
								app.move_act_flg = (app.move_chr_cnt = 0);
								next_msg_set(app, 1);
								tmpF = 0;
								for (; tmpF < KEY_DIR_16; tmpF++)
								{
									if (app.top_msg_tbl[tmpF][6] > 2)
									{
										app.top_msg_tbl[tmpF][6] = 2;
									}
									if (app.top_msg_tbl[tmpF][5] > 0)
									{
										app.top_msg_tbl[tmpF][0] = 9999;
										app.top_msg[tmpF] = string.Empty;
									}
								}
								double_touch_init(false);
								return 1;
							}
						}
					}
				}
				// History and continuous-advance keys apply only outside the listed window, shop
				// and plate states, and never after a skip (flag 136 = 2).
				if (app.scr_flg[177] == 0 && app.scr_flg[136] != 2)
				{
					tmpF = 0;
					if (app.rireki_disp_flg == 0 && app.yad_plate_flg == 0 && app.scr_hensu[277] != 5 && app.scr_hensu[301] == 0 && app.scr_msg_shop_msg_flg == 0 && app.scr_hensu[277] != 8 && app.scr_hensu[277] != 9 && app.scr_hensu[277] != 4 && app.scr_hensu[277] != 10 && (app.scr_hensu[276] == 0 || (app.scr_hensu[277] != 0 && app.scr_hensu[277] != 2)))
					{
						app.sftKeyChg2 = KEY_DIR_27;
						// While flag 110 is on, only a fresh press of soft key 1 turns it off.
						if (app.scr_flg[110] != 0)
						{
							app.sftKeyChg2 = 0;
							app.sftKeyChg = 3;
							if ((app.joyJustTrg & _KEY_DIR_SOFT1) != 0L)
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								app.scr_flg[110] = 0;
							}
						}
						else
						{
							// Opening the history returns early. A pending choice has its uin_cnt
							// saved to uin_cnt_copy and zeroed. A page in wait 3 or 4 has its
							// drawing cleared.
							if ((app.joyTrg & 512) != 0L || hp_history_btn_chk(1))
							{
								snd_req_sub(app, KEY_DIR_8, 1);
								rireki_init(app);
								if (app.scr_msg_wait == 2)
								{
									if (app.uin_cnt > 0)
									{
										app.uin_cnt_copy = app.uin_cnt;
									}
									app.uin_cnt = 0;
								}
								else if (app.scr_msg_wait == 3 || app.scr_msg_wait == 4)
								{
									cptDraw_clr(app, app.bup_not_clr);
								}
								return 1;
							}
							if (app.scr_flg[110] == 0)
							{
								if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L || hp_history_btn_chk(0))
								{
									// Flag 110 turns on only when scr_hensu[90] is nonzero. While
									// on, it behaves like a held select button in the advance
									// check below.
									if (app.scr_hensu[90] != 0)
									{
										snd_req_sub(app, KEY_DIR_8, 1);
										app.scr_flg[110] = 1;
									}
								}
							}
						}
					}
				}
				// Choice wait. uin_cnt is filled outside this method and zeroed at the end of
				// every call; each option occupies two entries, hence uin_cnt / 2 in the cursor
				// wrap.
				if (app.scr_msg_wait == 2)
				{
					if (app.uin_cnt > 0)
					{
						isekiAts = 0;
						unanui = 0;
						if (app.scr_msg_sel_wait == 0)
						{
							if ((app.mnuFlg & KEY_DIR_2) != 0)
							{
								int col = SYS_KEY_BUTTON_ON;
								app.sftKeyChg = 3;
								if ((app.joyTrg & col) != 0L)
								{
									// With menu bit KEY_DIR_2, the cancel button picks can_idx, or
									// the middle option when can_idx is -1: sel_cnt 6 gives index
									// 2, and fewer than 4 gives 0. isekiAts marks such a forced
									// pick.
									if (app.can_idx == -1)
									{
										if (app.sel_cnt >= 4)
										{
											app.sel_idx = (short)(app.sel_cnt / 2 - 1);
										}
										else
										{
											app.sel_idx = 0;
										}
									}
									else
									{
										app.sel_idx = (short)app.can_idx;
									}
									isekiAts = 1;
								}
							}
							else if (app.scr_hensu[3] == KEY_DIR_9 || app.scr_hensu[3] == KEY_DIR_10 || app.scr_hensu[3] == KEY_DIR_11 || app.scr_hensu[3] == KEY_DIR_17 || app.scr_hensu[3] == KEY_DIR_18 || app.scr_hensu[3] == KEY_DIR_16 || app.scr_hensu[3] == KEY_DIR_22)
							{
								int itmlim = SYS_KEY_BUTTON_ON;
								app.sftKeyChg = 4;
								if ((app.joyTrg & itmlim) != 0L)
								{
									// In the listed states the cancel button forces choice 9
									// (state KEY_DIR_16) or choice 2.
									if (app.scr_hensu[3] == KEY_DIR_16)
									{
										app.sel_idx = 9;
									}
									else
									{
										app.sel_idx = 2;
									}
									isekiAts = 1;
								}
							}
							else if (app.scr_hensu[3] == 4 && app.scr_flg[KEY_DIR_ALL] != 0)
							{
								app.sftKeyChg = 3;
								if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
								{
									app.sel_idx = 9;
									isekiAts = 1;
								}
							}
							// Direct-pick keys in mask 114688 work only with none of mask 1225
							// held. Picking the highlighted index confirms it. A new index moves
							// the cursor with a sound, or also confirms in touch mode outside the
							// listed states.
							if ((app.joyCnt & 1225) == 0L && isekiAts == 0 && (app.joyTrg & 114688) != 0L)
							{
								tmpF = get_sc_key_idx(app.joyTrg & 114688L);
								if (app.sel_idx == tmpF)
								{
									unanui = 1;
								}
								else if (touch_mode == 0 || app.scr_hensu[3] == 4 || app.scr_hensu[3] == KEY_DIR_8 || app.scr_hensu[3] == KEY_DIR_9 || app.scr_hensu[3] == KEY_DIR_10 || app.scr_hensu[3] == KEY_DIR_16 || app.scr_hensu[3] == KEY_DIR_11 || app.scr_hensu[3] == KEY_DIR_22 || app.scr_hensu[3] == KEY_DIR_18 || app.yad_plate_flg == 2)
								{
									snd_req_sub(app, KEY_DIR_7, 1);
								}
								else
								{
									unanui = 1;
								}
								app.sel_idx = (short)tmpF;
							}
						}
						else
						{
							app.scr_msg_sel_wait--;
							if (app.scr_msg_sel_wait == 0)
							{
								unanui = 2;
							}
						}
						if (app.scr_msg_sel_wait == 0 && app.scr_msg_draw_chk == 0)
						{
							// A choice is triggered by a forced pick, a direct pick, select, or a
							// timed choice reaching kaiwa_time 270.
							if (isekiAts != 0 || unanui != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.kaiwa_sel_flg != 0 && app.kaiwa_time >= 270))
							{
								// A plain confirm while yad_plate_flg is 0–2 only plays the sound
								// and starts the scr_msg_sel_wait countdown. The choice is applied
								// when that countdown ends (unanui 2); other triggers apply it at
								// once.
								if (unanui != 2 && isekiAts == 0 && (app.yad_plate_flg == 0 || app.yad_plate_flg == 1 || app.yad_plate_flg == 2))
								{
									if (isekiAts == 0)
									{
										snd_req_sub(app, KEY_DIR_8, 1);
									}
									else
									{
										snd_req_sub(app, KEY_DIR_8, 1);
									}
									if (unanui != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L)
									{
										app.scr_msg_sel_wait = KEY_DIR_1;
									}
								}
								else
								{
									if (isekiAts != 0 || unanui == 1 || (unanui == 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L))
									{
										if (isekiAts == 0)
										{
											snd_req_sub(app, KEY_DIR_8, 1);
										}
										else
										{
											snd_req_sub(app, KEY_DIR_8, 1);
										}
									}
									// Applying clears the wait and maps the index back through the
									// shuffle unless forced. It stores the index in scr_hensu[4]
									// and jumps to label 4000 + index + (uin_sindo - 1) * 10, e.g.
									// uin_sindo 2 and index 1 give 4011. The per-message request
									// flags are then reset.
									app.scr_msg_wait = 0;
									if (isekiAts == 0 && app.rnd_idx != -1)
									{
										app.sel_idx = (short)rnd_sel_tbl[app.rnd_idx][app.sel_idx];
									}
									app.scr_hensu[4] = app.sel_idx;
									app.scr_msg_idx = chk_scr_msg(app, app.scr_msg_idx, 4000 + app.sel_idx + (app.uin_sindo - 1) * 10);
									scr_msg_clr(app);
									short tmpI = (app.scr_snd_req_flg = (app.scr_bgm_req_flg = 0));
									app.mes_medal_flg = (app.mes_gold_flg = (app.mes_vib_flg = (sbyte) tmpI));
									app.mes_fuki_bit = 0;
									app.mes_flg_bit = (app.mes_hen_bit = (app.mes_befe_bit = (app.item_set_flg = (app.item_clr_flg = (app.top_msg_set_flg = (app.tefe_set_flg = 0))))));
									app.mes_flg_hen_rnd_bit = (app.mes_flg_hen_rnd_cnt = 0);
									app.mes_kakin_point_flg = 0;
									app.cptDrw &= -9;
									if (app.scr_hensu[7] == 0)
									{
										app.map_rewrite_flg = 1;
									}
									bup_set(app, 0, 3);
									// Frames before the reveal resumes: 3 by default, 0 in state
									// KEY_DIR_19, 4 in states KEY_DIR_9 and KEY_DIR_10.
									app.not_flip_cnt = 3;
									if (app.scr_hensu[3] == KEY_DIR_19)
									{
										app.not_flip_cnt = 0;
									}
									else if (app.scr_hensu[3] == KEY_DIR_9 || app.scr_hensu[3] == KEY_DIR_10)
									{
										app.not_flip_cnt = 4;
									}
									// A menu opened for the choice (bit USER_KEY_BUTTON_MAX) is
									// closed and its cursor colour restored.
									if ((app.mnuFlg & USER_KEY_BUTTON_MAX) != 0)
									{
										app.mnuFlg &= -65;
										app.cptDrw &= -65;
										app.cur_col = app.last_cur_col;
										app.map_rewrite_flg = 1;
									}
								}
							}
							else if ((app.joyCnt & 8) != 0L)
							{
								// Cursor wraps over uin_cnt / 2 options: with uin_cnt 6, down from
								// 2 gives 0 and up from 0 gives 2.
								app.sel_idx++;
								app.sel_idx %= (short)(app.uin_cnt / 2);
								snd_req_sub(app, KEY_DIR_7, 1);
							}
							else if ((app.joyCnt & 1) != 0L)
							{
								app.sel_idx--;
								if (app.sel_idx < 0)
								{
									app.sel_idx += (short)(app.uin_cnt / 2);
								}
								snd_req_sub(app, KEY_DIR_7, 1);
							}
						}
						app.uin_cnt_copy = app.uin_cnt;
					}
					app.uin_cnt = 0;
				}
				else if (app.scr_msg_wait == 5)
				{
					// After wait 5, scr_hensu[276] = 1 resets the choice counters, calls bup_init
					// and moves to the next message.
					if (app.scr_hensu[276] == 1)
					{
						app.scr_hensu[276] = 0;
						next_msg_set(app, 0);
						bup_init(app);
						app.uin_sindo = (app.sel_idx = (app.uin_cnt = (app.uin_cnt_max = (app.uin_cnt_copy = 0))));
						app.map_rewrite_flg = 1;
						app.cptDrw &= -9;
					}
				}
				else if (app.scr_msg_wait == 3)
				{
					// Captured before next_msg_set runs, so cptDraw_clr receives the value the
					// finished page had.
					loopOut = app.bup_not_clr;
					if (app.efe_draw_flg != 0)
					{
						if ((app.efe_draw_flg & 0x80) == 0)
						{
							disp_efe_ctrl(app);
						}
						else
						{
							app.efe_draw_flg = 0;
						}
					}
					else if (shared_data.effect_req_cnt <= app.tefe_lock_cnt)
					{
						// Waits for effects and moving characters. It proceeds when none move,
						// only one moves and move_aft_eve is set, or mov_next_chk requested it;
						// mov_next_chk is then converted into mov_next_flg.
						if (app.move_chr_cnt == 0 || (app.move_aft_eve != -1 && app.move_chr_cnt == 1) || app.mov_next_chk)
						{
							if (app.mov_next_chk)
							{
								app.mov_next_flg = true;
								app.mov_next_chk = false;
							}
							next_msg_set(app, 0);
						}
					}
					cptDraw_clr(app, loopOut);
					shared_data.sys_window_flg |= 1;
				}
				else if (app.scr_msg_wait == 4)
				{
					// Flush: codes are applied and the page cleared. old_scr_msg_wait 1 stops the
					// next terminator from setting a wait, and wait 3 then waits for effects and
					// movement.
					scr_msg_code_set(app);
					cptDraw_clr(app, app.bup_not_clr);
					app.old_scr_msg_wait = 1;
					scr_msg_clr(app);
					app.scr_msg_wait = 3;
					mes_chr_make_chk(app);
					shared_data.sys_window_flg |= 1;
				}
				else if (msgEndFlg == 0 && (app.efe_draw_flg == 0 || (app.efe_draw_flg & 0x80) != 0) && (shared_data.effect_req_cnt <= app.tefe_lock_cnt || app.gamPha == KEY_DIR_MAX))
				{
					// Advance on held select or flag 110 during a text message. It also advances
					// when mov_next_flg is set and movement has finished, or when a message with
					// no text (msg_null_flg 1) has a finished effect with no key wait.
					if ((app.msg_null_flg == 0 && !app.mov_next_flg && ((app.joyCntPad & _KEY_DIR_SELECT) != 0L || (app.joyCnt & _KEY_DIR_SELECT) != 0L || app.scr_flg[110] != 0)) || (app.mov_next_flg && (app.move_chr_cnt == 0 || (app.move_aft_eve != -1 && app.move_chr_cnt == 1))) || (app.msg_null_flg == 1 && (app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait == 0))
					{
						// With flag 112 set, advancing turns flag 110 back off.
						if (app.scr_flg[110] != 0 && app.scr_flg[112] != 0)
						{
							app.scr_flg[110] = 0;
						}
						if (app.joyCntPad == 0L)
						{
							app.joyCntPadCnt = 10L;
						}
						if ((app.efe_draw_flg & 0x80) != 0 && app.efe_draw_key_wait == 0)
						{
							app.scr_msg_put_cnt = app.scr_msg_cnt_max;
						}
						app.mov_next_flg = false;
						if (app.scr_msg_draw_chk <= 0)
						{
							// The first press reveals the rest of the page and sets joy_wait 3. A
							// press on a fully shown page stops sound channel 1 and moves to the
							// next message.
							if (app.scr_msg_put_cnt < app.scr_msg_cnt_max)
							{
								app.scr_msg_put_cnt = app.scr_msg_cnt_max;
								app.joy_wait = 3L;
							}
							else
							{
								snd_stop(app, 1);
								next_msg_set(app, 1);
							}
						}
					}
					else
					{
						// Reveal grows by scr_msg_cnt_add per call once not_flip_cnt is 0.
						// sys_save[6] = 2 shows the page at once.
						if (app.not_flip_cnt == 0)
						{
							app.scr_msg_put_cnt += app.scr_msg_cnt_add;
						}
						if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max || app.sys_save[6] == 2)
						{
							app.scr_msg_put_cnt = app.scr_msg_cnt_max;
						}
					}
				}
				else
				{
					// Also reveals while this call decoded text or an effect is busy. A
					// movement-triggered advance also steps its effect here.
					if (app.not_flip_cnt == 0)
					{
						app.scr_msg_put_cnt += app.scr_msg_cnt_add;
					}
					if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max || app.sys_save[6] == 2)
					{
						app.scr_msg_put_cnt = app.scr_msg_cnt_max;
					}
					if (app.mov_next_flg && app.efe_draw_flg != 0)
					{
						if ((app.efe_draw_flg & 0x80) == 0)
						{
							disp_efe_ctrl(app);
						}
						else
						{
							app.efe_draw_flg = 0;
						}
					}
				}
			}
			i = 1;
		}
		else
		{
			// Script path: runs opcodes until one starts a message (scr_msg_idx not -1) or sets
			// skipf to yield.
			skipf = 0;
			app.uin_sindo = 0;
			do
			{
				// The opcode is one unit and scr_idx moves past it before operands are read, so
				// operand offsets below are relative to the byte after it.
				tmpF = get_scr_code(app, app.scr_idx++, 0);
				switch (tmpF)
				{
				case 23:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					// A zero value is always written. Nonzero values to flags 230–399 need
					// flg_eve_sys_set_chk to agree. Flags KEY_SENSOR_INIT and 65 are also passed
					// to scr_flg_set.
					if (tmp2 == 0 || tmp < 230 || tmp >= 400 || flg_eve_sys_set_chk(app, tmp - 230))
					{
						app.scr_flg[tmp] = (sbyte)tmp2;
						if (tmp == KEY_SENSOR_INIT || tmp == 65)
						{
							scr_flg_set(app, tmp, tmp2);
						}
					}
					// Writing flag 1, whatever the value, turns eve_chr_num's facing back one
					// step, wrapping 0 to 3.
					if (tmp == 1)
					{
						app.gchr_muki[app.eve_chr_num]--;
						if (app.gchr_muki[app.eve_chr_num] < 0)
						{
							app.gchr_muki[app.eve_chr_num] = 3;
						}
					}
					else if (tmp == KEY_SENSOR_INIT && tmp2 == 1 && app.scr_flg[KEY_DIR_23] == 1)
					{
						app.scr_flg[KEY_DIR_25] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 0, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (tmp == 58 && tmp2 == 1 && app.scr_flg[KEY_DIR_23] == 2)
					{
						app.scr_flg[KEY_DIR_26] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 1, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (tmp == 65 && tmp2 == 1 && app.scr_flg[KEY_DIR_23] == 5)
					{
						app.scr_flg[KEY_DIR_17] = app.gchr_muki[app.plyIdx];
						world_ride_pos_set(app, 2, 2, app.gchr_muki[app.plyIdx]);
					}
					else if (tmp == KEY_DIR_23 && tmp2 == 2 && kakoi_hit_chk(app, 2) > 0)
					{
						app.air_ship_ofy = 0;
						app.air_ship_addy = KEY_DIR_SC_UP;
					}
					app.scr_idx += 4;
					// Any flag except KEY_DIR_22 requests a character rebuild, done at opcode 0.
					if (tmp != KEY_DIR_22)
					{
						app.chrMakChk = true;
					}
					break;
				case 24:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					// Indexes 3998 and 3999 pair up: the first stores a value, the second sends
					// analytics with it (1 if none) and resets it. 3996 and 3997 do the same for
					// scr_trophy_set.
					if (tmp == 3998)
					{
						code_analytics_value = tmp2;
						tmp = -1;
					}
					else if (tmp == 3999)
					{
						if (code_analytics_value == 0)
						{
							code_analytics_value = 1;
						}
						analytics_send_idx(app, tmp2, code_analytics_value);
						code_analytics_value = 0;
						tmp = -1;
					}
					else if (tmp == 3996)
					{
						code_trophy_num = tmp2;
						tmp = -1;
					}
					else if (tmp == 3997)
					{
						scr_trophy_set(app, code_trophy_num, tmp2);
						tmp = -1;
					}
					else if (tmp == KEY_DIR_SC_UP)
					{
						// Writing index KEY_DIR_SC_UP: value 3 becomes random 0..scr_hensu[298],
						// 14 becomes 30000 + makParDat[0], 2 stays, and anything else becomes 0.
						if (tmp2 == 3)
						{
							tmp2 = srnd(app) % (app.scr_hensu[298] + 1);
						}
						else if (tmp2 == 14)
						{
							tmp2 = 30000 + app.makParDat[0];
						}
						else if (tmp2 != 2)
						{
							tmp2 = 0;
						}
					}
					if (tmp != -1)
					{
						app.scr_hensu[tmp] = (short)tmp2;
					}
					if (tmp == 278)
					{
						// Writing 278: 0 runs the event check for 9999 and marks event flag 230 +
						// map_msg_eve when under 2000 and permitted. 1 runs eve_msg_go_chk. 2
						// repeats the check for scr_hensu[275].
						if (tmp2 == 0)
						{
							tmp3 = 9999;
							app.scr_hensu[275] = (short)tmp3;
							eve_msg_go_chk_sub(app, (short)tmp3);
							if (tmp3 == 9999)
							{
								tmp4 = 230 + app.map_msg_eve;
								if (tmp4 < 2000 && flg_eve_sys_set_chk(app, tmp4 - 230))
								{
									app.scr_flg[tmp4] = 1;
								}
							}
						}
						else if (tmp2 == 1)
						{
							eve_msg_go_chk(app);
						}
						else if (tmp2 == 2)
						{
							eve_msg_go_chk_sub(app, app.scr_hensu[275]);
						}
					}
					else if (tmp == 275 && tmp2 == 9998)
					{
						app.scr_hensu[275] = chk_event(app, 0, app.scr_hensu[1090]);
					}
					else if (tmp == 301)
					{
						shop_menu_make(app, app.scr_hensu[301], app.makParDat[0]);
					}
					app.scr_idx += 4;
					app.chrMakChk = true;
					break;
				case 25:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					tmp3 = get_scr_code(app, app.scr_idx + 4, 2);
					// Jumps to the 2-mode address when scr_flg[first] equals the second operand,
					// otherwise skips 6.
					if (app.scr_flg[tmp] == tmp2)
					{
						app.scr_idx = tmp3;
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 26:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					tmp3 = get_scr_code(app, app.scr_idx + 4, 1);
					tmp4 = get_scr_code(app, app.scr_idx + 6, 2);
					// chk_hensu receives the operands in the order second, third, first; a nonzero
					// result jumps to the address at +6.
					if (chk_hensu(app, tmp2, tmp3, tmp) != 0)
					{
						app.scr_idx = tmp4;
					}
					else
					{
						app.scr_idx += 8;
					}
					break;
				case 27:
				case 28:
					tmp = get_scr_code(app, app.scr_idx, 2);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					// Copies a flag or a variable into the work slot named by the first operand;
					// comparing the opcode with KEY_DIR_13 picks scr_flg.
					if (tmpF == KEY_DIR_13)
					{
						tmp2 = app.scr_flg[tmp2];
					}
					else
					{
						tmp2 = app.scr_hensu[tmp2];
					}
					set_scr_work(app, tmp, tmp2);
					app.scr_idx += 4;
					break;
				case 22:
				case 37:
					app.joy_wait = 3L;
					// The first message key is read in mode 2 for opcode KEY_DIR_8, otherwise mode
					// 1. The second key is taken once from scr_work32 when opcode 38 left a value
					// above 65535 there.
					tmp = get_scr_code(app, app.scr_idx, (tmpF == KEY_DIR_8) ? 2 : 1);
					if (app.scr_work32 != 0)
					{
						tmp2 = app.scr_work32;
						app.scr_work32 = 0;
					}
					else
					{
						tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					}
					app.scr_msg_idx = chk_scr_msg(app, tmp, tmp2);
					// If chk_scr_msg finds no message (-1), the buffers are kept and the loop runs
					// on.
					if (app.scr_msg_idx != -1)
					{
						scr_msg_clr(app);
					}
					app.scr_idx += 4;
					break;
				case 21:
				case 32:
					tmp2 = get_scr_code(app, app.scr_idx + 2, (tmpF == KEY_DIR_7) ? 1 : 2);
					tmp = get_scr_code(app, app.scr_idx, 2);
					set_scr_work(app, tmp, tmp2);
					app.scr_idx += 4;
					break;
				case 9:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					// Opcodes 9–14 compare two mode-1 operands (equal, not equal, less, greater,
					// at most, at least), jump to the 2-mode address at +4 when true, and
					// otherwise skip 6.
					if (tmp == tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 10:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					if (tmp != tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 11:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					if (tmp < tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 12:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					if (tmp > tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 13:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					if (tmp <= tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 14:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					if (tmp >= tmp2)
					{
						app.scr_idx = get_scr_code(app, app.scr_idx + 4, 2);
					}
					else
					{
						app.scr_idx += 6;
					}
					break;
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
					tmp = get_scr_code(app, app.scr_idx, 1);
					// The first operand is read twice: in mode 1 as the value and in mode 2 as the
					// destination. Dividing or taking the remainder by 0 gives 0; 17 with opcode
					// 18 and 5 gives 3.
					tmp2 = get_scr_code(app, app.scr_idx, 2);
					tmp3 = get_scr_code(app, app.scr_idx + 2, 1);
					switch (tmpF)
					{
					case 15:
						tmp += tmp3;
						break;
					case 16:
						tmp -= tmp3;
						break;
					case 17:
						tmp *= tmp3;
						break;
					case 18:
						if (tmp3 == 0)
						{
							tmp = 0;
						}
						else
						{
							tmp /= tmp3;
						}
						break;
					case 19:
						if (tmp3 == 0)
						{
							tmp = 0;
						}
						else
						{
							tmp %= tmp3;
						}
						break;
					}
					set_scr_work(app, tmp2, tmp);
					app.scr_idx += 4;
					break;
				case 255:
					app.scr_idx += 2;
					break;
				case 0:
					// End of script: a pending rebuild runs char_make_ctrl when scr_action_chk on
					// scr_hensu[1] succeeds, then the loop yields.
					if (app.chrMakChk && app.scr_hensu[1] != 0)
					{
						if (scr_action_chk(app, app.scr_hensu[1], tbl_make_base[0], tbl_make_makFlg[0]) >= 0)
						{
							char_make_ctrl(app);
						}
						app.chrMakChk = false;
					}
					skipf = 1;
					break;
				case 4:
					// Jump table: selector value times 2 added to the table base, e.g. base 100
					// and selector 3 read the target at 106.
					tmp = get_scr_code(app, app.scr_idx, 2);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 2);
					tmp3 = get_scr_code(app, tmp2, 1);
					tmp += tmp3 * 2;
					app.scr_idx = get_scr_code(app, tmp, 2);
					break;
				case 1:
					app.scr_idx = get_scr_code(app, app.scr_idx, 2);
					break;
				case 35:
					// Calls push the return position while fewer than 7 are held. Opcode 35
					// resolves its target through a jump table and returns past its 4 operand
					// units.
					if (app.ret_cnt < 7)
					{
						tmp = get_scr_code(app, app.scr_idx, 2);
						tmp2 = get_scr_code(app, app.scr_idx + 2, 2);
						tmp3 = get_scr_code(app, tmp2, 1);
						tmp += tmp3 * 2;
						app.ret_idx[app.ret_cnt++] = app.scr_idx + 4;
						app.scr_idx = get_scr_code(app, tmp, 2);
					}
					break;
				case 29:
				case 30:
					if (app.ret_cnt < 7)
					{
						app.ret_idx[app.ret_cnt++] = app.scr_idx + 2;
						app.scr_idx = get_scr_code(app, app.scr_idx, (tmpF == KEY_DIR_15) ? 2 : 1);
					}
					break;
				case 31:
					// Return pops the last call. With an empty stack scr_idx stays past the
					// opcode.
					if (app.ret_cnt > 0)
					{
						app.scr_idx = app.ret_idx[--app.ret_cnt];
					}
					break;
				case 2:
					app.joy_wait = 3L;
					app.scr_msg_idx = get_scr_code(app, app.scr_idx, 2);
					app.scr_idx += 2;
					scr_msg_clr(app);
					break;
				case 3:
					tmp = get_scr_code(app, app.scr_idx, 1);
					// Stores a count of at least 1 (0 becomes 1); a negative destination stores
					// nothing.
					if (tmp == 0)
					{
						tmp = 1;
					}
					tmp2 = get_scr_code(app, app.scr_idx + 2, 2);
					if (tmp2 >= 0)
					{
						set_scr_work(app, tmp2, tmp);
					}
					app.scr_idx += 4;
					break;
				case 6:
				case 7:
				case 8:
					tmp = get_scr_code(app, app.scr_idx, 2);
					app.scr_idx += 2;
					// scr_action_chk is checked against table row opcode − 6, and data starts one
					// unit after the position it returns. Opcode 6 rebuilds characters, 8 starts
					// the message at that address. Opcode 7 sets state scr_hensu[3], and also
					// rebuilds and yields when gchr_flg for the player is 0 in states 4 or
					// KEY_DIR_8.
					tmp3 = tbl_make_base[tmpF - 6];
					tmp2 = scr_action_chk(app, tmp, tmp3, tbl_make_makFlg[tmpF - 6]);
					if (tmp2 >= 0)
					{
						tmp2++;
						switch (tmpF)
						{
						case 6:
							char_make_ctrl(app);
							break;
						case 7:
							app.scr_hensu[3] = (short)get_byte_code(app, tmp2);
							if (app.gchr_flg[app.plyIdx] == 0 && (app.scr_hensu[3] == 4 || app.scr_hensu[3] == KEY_DIR_8))
							{
								char_make_ctrl(app);
								skipf = 1;
							}
							break;
						case 8:
							app.scr_msg_idx = get_scr_code(app, tmp2, 2);
							break;
						}
					}
					break;
				case 33:
					worp_chr_clr(app);
					GSYS.route_ctrl_init(1);
					zoom_ty = (zoom_tx = -1);
					// Nothing more is done when the player's gchr_hp is 0.
					if (app.gchr_hp[app.plyIdx] == 0)
					{
						break;
					}
					efe_wait_set(app, 1);
					tmp = get_scr_code(app, app.scr_idx, 1);
					app.worpPosX = -1;
					if (tmp == 99)
					{
						app.worpFlg = 1;
					}
					else
					{
						app.worpFlg = 2;
					}
					// One parameter names the target map, except values 192–196, which set
					// scr_hensu[6] to 3. Four or more give position, facing and map. Three warp
					// within the map through chara_worp. None reuse the current map as
					// (scr_hensu[299] << 2) + scr_hensu[300], e.g. 3 and 1 give 13.
					if (app.makParCnt == 1)
					{
						switch (app.makParDat[0])
						{
						case 192:
						case 193:
						case 194:
						case 195:
						case 196:
							app.scr_hensu[6] = 3;
							break;
						default:
							app.worpMap = app.makParDat[0];
							app.scr_hensu[6] = 6;
							break;
						}
					}
					else if (app.makParCnt > 3)
					{
						app.worpPosX = app.makParDat[0];
						app.worpPosY = app.makParDat[1];
						app.worpMuki = (sbyte)app.makParDat[2];
						app.worpMap = app.makParDat[3];
						app.scr_hensu[6] = 6;
					}
					else if (app.makParCnt == 3)
					{
						chara_worp(app, (short)app.makParDat[0], (short)app.makParDat[1], (sbyte)app.makParDat[2]);
						if (app.scr_tobi_flg != 0)
						{
							app.scr_tobi_flg = 2;
						}
					}
					else if (app.makParCnt == 0)
					{
						app.worpMap = (app.scr_hensu[299] << 2) + app.scr_hensu[300];
						app.scr_hensu[6] = 6;
					}
					app.scr_idx += 2;
					break;
				case 34:
					tmp = get_scr_code(app, app.scr_idx, 2);
					if (chr_mov_ctrl(app, tmp))
					{
						app.scr_idx += 2;
					}
					else
					{
						// Undoes the opcode fetch so the same opcode runs again next call, until
						// chr_mov_ctrl reports completion.
						app.scr_idx--;
						skipf = 1;
					}
					break;
				case 36:
					tmp = get_scr_code(app, app.scr_idx, 1);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
					app.item_chk_cnt = get_scr_code(app, app.scr_idx + 4, 1);
					// 65535 as item means only item_chk_cnt is updated; otherwise item_chk's
					// result goes to flag 1.
					if (tmp != 65535)
					{
						app.scr_flg[1] = (sbyte)item_chk(app, tmp, tmp2);
					}
					app.scr_idx += 6;
					break;
				case 38:
					tmp = get_scr_code(app, app.scr_idx, 1);
					if (tmp == 6666)
					{
						tmp = get_scr_code(app, app.scr_idx, 2);
						// Builds a code from the two bytes of scr_hensu[288]: 0x0305 gives 20000 +
						// 3000 + 5 = 23005.
						tmp2 = 20000 + ((app.scr_hensu[288] >> 8 & 255) * 1000) + (app.scr_hensu[288] & 255);
						set_scr_work(app, tmp, tmp2);
						app.scr_idx += 2;
					}
					else
					{
						tmp = get_scr_code(app, app.scr_idx, 2);
						tmp2 = app.scr_hensu[10];
						if (tmp2 == 200)
						{
							tmp2 = 0;
						}
						tmp3 = 1;
						// With four parameters, makParDat[3] = 0 requires flag makParDat[2] clear;
						// otherwise that flag must be 1, 2 or 4. Failing this stores 8888.
						if (app.makParCnt >= 4)
						{
							if (app.makParDat[3] == 0)
							{
								if (app.scr_flg[app.makParDat[2]] != 0)
								{
									tmp3 = 0;
								}
							}
							else if (app.scr_flg[app.makParDat[2]] != 1 && app.scr_flg[app.makParDat[2]] != 2 && app.scr_flg[app.makParDat[2]] != 4)
							{
								tmp3 = 0;
							}
						}
						if (tmp3 != 0)
						{
							if (app.makParCnt >= 3)
							{
								// Three parameters {1, 2, 345} give 30000 + 10000 + 200 + 45 =
								// 40245. With fewer, the code is the second parameter (or
								// scr_hensu[10], 200 read as 0) mod 1000, plus the first times
								// 1000.
								tmp2 = app.makParDat[2] % 100;
								tmp2 += 30000 + (app.makParDat[0] * 10000) + (app.makParDat[1] * 100);
							}
							else
							{
								if (app.makParCnt >= 2)
								{
									tmp2 = app.makParDat[1];
								}
								tmp2 %= 1000;
								if (app.makParCnt >= 1)
								{
									tmp2 += app.makParDat[0] * 1000;
								}
							}
						}
						else
						{
							tmp2 = 8888;
						}
						app.scr_work32 = 0;
						// Codes above 65535 wait in scr_work32 for the next message opcode instead
						// of the work slot.
						if (tmp2 > 65535)
						{
							app.scr_work32 = tmp2;
						}
						else
						{
							set_scr_work(app, tmp, tmp2);
						}
						app.scr_idx += 2;
						break;
					}
					break;
				case 39:
					tmp = get_scr_code(app, app.scr_idx, 2);
					if (app.chkChrHit >= 0)
					{
						tmp2 = 0;
						tmp3 = -1;
						// chkChrHit selects a triple in makParDat: kind, id and count. Flag 3 = 99
						// beforehand means the opened-box bookkeeping is skipped.
						tmp4 = app.makParDat[app.chkChrHit * 3] & 255;
						tmp5 = app.makParDat[app.chkChrHit * 3 + 1] & 255;
						tmp6 = app.makParDat[app.chkChrHit * 3 + 2] & 255;
						if (app.scr_flg[3] == 99)
						{
							tmp2 = 1;
						}
						if (tmp4 == 5)
						{
							// Gold is count times id, e.g. 5 × 10 adds 50. It is added to the
							// total at 308 only while that stays within 99999999; flag 2 records 1
							// when added and 2 when refused.
							tmp6 *= tmp5;
							tmp7 = sint_get(app, app.scr_hensu, 308);
							tmp7 += tmp6;
							if (tmp7 <= 99999999)
							{
								sint_set(app, app.scr_hensu, 308, tmp7);
								app.scr_flg[2] = 1;
							}
							else
							{
								app.scr_flg[2] = 2;
							}
							app.item_col_idx2 = -1;
							app.item_col_idx = 10;
							if (japan)
							{
								app.code_put_work_str[0] = $"{tmp6} GOLD";
							}
							else
							{
								app.code_put_work_str[0] = $"{tmp6} ";
							}
							app.code_put_work[0] = 1;
						}
						else if (tmp4 == 1)
						{
							dy = 0;
							for (; dy < app.tbox_wep_param.Length; dy++)
							{
								app.tbox_wep_param[dy] = 0;
							}
							tmp7 = 0;
							// Extra parameters after the third are copied into tbox_wep_param. The
							// colour index is col_idx_tbl[(makParCnt − 4) / 2], e.g. 8 parameters
							// use entry 2.
							if (app.makParCnt > 3)
							{
								dy = 3;
								for (; dy < app.makParCnt; dy++)
								{
									app.tbox_wep_param[1 + (dy - 3)] = (short)(app.makParDat[app.chkChrHit * 3 + dy] & 255);
								}
								app.tbox_wep_param[0] = 1;
								if (app.makParCnt > 4)
								{
									tmp7 = (app.makParCnt - 4) / 2;
								}
							}
							tmp3 = item_base_tbl[tmp4] + tmp5;
							app.item_col_idx2 = item_icon_ptn_get(app, tmp3);
							app.item_col_idx = col_idx_tbl[tmp7];
							item_chk(app, tmp3, 2);
							app.code_put_work_str[0] = get_wep_name_code(app, tmp3, app.tbox_wep_param[1], tmp7, 1);
							app.code_put_work[0] = tmp6;
						}
						else
						{
							tmp3 = item_base_tbl[tmp4] + tmp5;
							app.item_col_idx2 = item_icon_ptn_get(app, tmp3);
							app.item_col_idx = 10 + tmp4;
							app.item_chk_cnt = tmp6;
							item_chk(app, tmp3, 3);
							if (japan)
							{
								app.code_put_work_str[0] = item_nam_tbl[tmp3];
							}
							else
							{
								app.code_put_work_str[0] = e_item_nam_tbl[tmp3];
							}
							app.code_put_work[0] = tmp6;
						}
						// The shown count goes to scr_hensu[318] and the kind to flag 3, both read
						// by the reward message.
						app.scr_hensu[318] = (short)app.code_put_work[0];
						app.scr_flg[3] = (sbyte)tmp4;
						if (tmp2 == 0)
						{
							snd_req_sub(app, 10, 3);
							tmp7 = app.eve_chr_num;
							tmp8 = get_map_item_num(app, app.scr_hensu[299], app.scr_hensu[300]);
							tmp9 = tmp7 - app.tboxIdx + tmp8;
							tmpA = get_map_item_cnt(app, app.scr_hensu[299], app.scr_hensu[300]);
							// The box's bit index is its character number relative to tboxIdx plus
							// the map's item base. It is marked only while that index is under
							// KEY_DIR_18 and within the map's box count.
							if (tmp9 < KEY_DIR_18 && tmpA > 0 && tmp7 - app.tboxIdx < tmpA)
							{
								sint_bit_set(app, app.scr_hensu, tbx_open_hen_idx_get(app, app.scr_hensu[299]), 2, tmp9 + 1, 1);
								Update_Counter(app, 1105, 1);
								tbx_open_set(app, tmp7);
								mini_map_point_set(app, app.gchr_x[tmp7], app.gchr_y[tmp7], app.gchr_atr_size_x[tmp7], app.gchr_atr_size_y[tmp7], -1);
							}
						}
						app.scr_tbox_msg_flg = 1;
						if (tmp2 == 0)
						{
							tmp2 = tmp3;
							set_scr_work(app, tmp, tmp2);
						}
					}
					app.scr_idx += 2;
					break;
				case 40:
					tmp = get_scr_code(app, app.scr_idx, 2);
					tmp2 = get_scr_code(app, app.scr_idx + 2, 2);
					tmp3 = get_scr_code(app, app.scr_idx + 4, 2);
					// Looks up a 2-mode value from the table at the second operand, using the
					// selector at the third, and stores it.
					tmp4 = get_scr_code(app, tmp3, 1);
					tmp2 += tmp4 * 2;
					tmp2 = get_scr_code(app, tmp2, 2);
					set_scr_work(app, tmp, tmp2);
					app.scr_idx += 6;
					break;
				case 41:
					tmp2 = get_scr_code(app, app.scr_idx, 1);
					// Copies makParDat[index] only when that many parameters exist.
					if (app.makParCnt > tmp2)
					{
						tmp = get_scr_code(app, app.scr_idx + 2, 2);
						set_scr_work(app, tmp, app.makParDat[tmp2]);
					}
					app.scr_idx += 4;
					break;
				case 42:
					tmp = get_scr_code(app, app.scr_idx, 1);
					// The first call starts the effect and yields at the same opcode. Later calls
					// step it, and the 10 operand units are skipped only once disp_efe_ctrl
					// reports completion.
					if (app.efe_draw_flg == 0)
					{
						tmp2 = get_scr_code(app, app.scr_idx + 2, 1);
						tmp3 = get_scr_code(app, app.scr_idx + 4, 1);
						tmp4 = get_scr_code(app, app.scr_idx + 6, 1);
						tmp5 = get_scr_code(app, app.scr_idx + 8, 1);
						efe_set(app, tmp, tmp2, tmp3, tmp4, tmp5);
						app.scr_idx--;
						skipf = 1;
					}
					else if (disp_efe_ctrl(app))
					{
						app.scr_idx += 10;
						app.efe_draw_flg = 0;
					}
					else
					{
						app.scr_idx--;
						skipf = 1;
					}
					break;
				case 45:
					tmp = get_scr_code(app, app.scr_idx, 1);
					// 5555 plays the sound number in makParDat[0]; values of KEY_DIR_27 or more
					// play nothing.
					if (tmp == 5555)
					{
						tmp = app.makParDat[0] & 255;
					}
					if (tmp < KEY_DIR_27)
					{
						snd_req_sub(app, tmp, 1);
					}
					app.scr_idx += 2;
					break;
				case 43:
					tmp = get_scr_code(app, app.scr_idx, 1);
					// 9999 stops music, 9998 restores the map music, and any other value requests
					// that track.
					if (tmp == 9999)
					{
						snd_stop(app, 0);
					}
					else if (tmp == 9998)
					{
						map_bgm_req_set(app);
					}
					else
					{
						bgm_req(app, tmp);
					}
					app.scr_idx += 2;
					break;
				case 44:
					app.scr_idx += 2;
					break;
				}
			}
			while (app.scr_msg_idx == -1 && skipf == 0);
			// Flag KEY_DIR_21 is cleared after every script run.
			app.scr_flg[KEY_DIR_21] = 0;
		}
		return i;
	}
	
}
