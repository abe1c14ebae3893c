/*
 * Interprets the game's event script bytes and builds shop menus, with all state kept on the
 * shared GameLib app. scr_action_chk_sub walks condition records in the script buffer. It tests
 * flags through chk_flg, variables through chk_hensu, items through chk_data, and also character
 * slots and player position. It then either returns the first record that passes or, with makFlg
 * 1, fills the app.mak*Idx tables for every record. chk_scr_dat and chk_scr_msg find numbered
 * message labels, and cmd_dat_get feeds msg_game_set the command/value pairs that set battle
 * fields. msg_jmp_chk turns a pending jump into a label search on the same map or a warp request
 * to another map, and shop_menu_make fills the parallel shop lists that the menu code reads.
 */
using System.Text;
using System;
using UnityEngine;

#pragma warning disable 108,114,162,219,618

public partial class gameSystem
{
	/// <summary>
	/// Compares the value from hensu_chk_data_get with num using the operator picked by mode (251
	/// &gt;=, 250 &lt;=, 249 &gt;, 248 &lt;, 247 ==, 246 !=). It returns 1 on a match and 0
	/// otherwise, which includes any mode outside 246..251. For example, mode 249 with a current
	/// value of 5 and num 3 gives 1.
	/// </summary>
	private int chk_hensu(GameLib app, int hensu_no, int num, int mode)
	{
		int hensu_curr;
		hensu_curr = hensu_chk_data_get(app, hensu_no, num);
		switch (mode)
		{
			case 251:
				if (hensu_curr >= num)
					return 1;

				break;
			case 250:
				if (hensu_curr <= num)
					return 1;

				break;
			case 249:
				if (hensu_curr > num)
					return 1;

				break;
			case 248:
				if (hensu_curr < num)
					return 1;

				break;
			case 247:
				if (hensu_curr == num)
					return 1;

				break;
			case 246:
				if (hensu_curr != num)
					return 1;

				break;
		}
		return 0;
	}

	/// <summary>
	/// Stores cnt in app.item_chk_cnt instead of passing it, then calls item_chk in mode 2 and
	/// returns 1 only when that result equals param.
	/// </summary>
	private int chk_data(GameLib app, int chk_code, int param, int cnt)
	{
		int r;
		r = 0;
		app.item_chk_cnt = cnt;
		if (item_chk(app, chk_code, 2) == param)
			r = 1;

		return r;
	}

	/// <summary>
	/// Same shape as chk_hensu, but it reads app.scr_flg[flg_no] directly and uses modes 240..245
	/// (245 &gt;=, 244 &lt;=, 243 &gt;, 242 &lt;, 241 ==, 240 !=). Unknown modes give 0.
	/// </summary>
	private int chk_flg(GameLib app, int flg_no, int num, int mode)
	{
		int val;
		val = app.scr_flg[flg_no];
		switch (mode)
		{
			case 245:
				if (val >= num)
					return 1;

				break;
			case 244:
				if (val <= num)
					return 1;

				break;
			case 243:
				if (val > num)
					return 1;

				break;
			case 242:
				if (val < num)
					return 1;

				break;
			case 241:
				if (val == num)
					return 1;

				break;
			case 240:
				if (val != num)
					return 1;

				break;
		}
		return 0;
	}

	/// <summary>
	/// chk_mode 0 lets records whose conditions pass apply their write actions (codes 232..236).
	/// </summary>
	private int scr_action_chk(GameLib app, int start_idx, int base_size, int makFlg)
	{
		return scr_action_chk_sub(app, start_idx, base_size, makFlg, 0);
	}

	/// <summary>
	/// Scans records of base_size header bytes followed by codes 231..253, each with operand bytes
	/// below 230. Conditions AND together into chkOK, so an action only fires if every condition
	/// before it in the same record passed. A 255, 254 or 230 code ends a record and becomes the
	/// next record's header, and 254 also ends the list. makFlg 0 returns the first passing record
	/// or -1. makFlg 1 logs every record into the mak tables. makFlg 2 resumes from and saves to
	/// scr_hensu[2].
	/// </summary>
	private int scr_action_chk_sub(GameLib app, int start_idx, int base_size, int makFlg, int chk_mode)
	{
		int cmd_start;
		int cmd_num;
		int i;
		int chr_slot;
		int codesave;
		int cmd_dir;
		int flg_no;
		int val;
		int chrPart;
		int size;
		int chkOK;
		int windSaveEff;
		bool bb;
		int isChrSknMake;
		int otherChr = 0;
		int hitChr;
		// Masks to 16 bits so a sign-extended index maps back into 0..65535; for example, -2
		// becomes 65534.
		start_idx &= 65535;
		app.set_par_flg = 0;
		app.makFlgCnt = 0;
		app.makWorpCnt = 0;
		app.makObjCnt = app.makMstCnt = app.makMedalCnt = 0;
		// Resume mode: when slot 11 holds neither plyIdx nor 200, a passing record must also
		// contain code 238 or a 232 part-0 action, otherwise it is rejected at its terminator.
		if (makFlg == 2)
		{
			start_idx = app.scr_hensu[2] & 65535;
			app.scr_hensu[3] = 0;
			if (app.scr_hensu[11] != app.plyIdx && app.scr_hensu[11] != 200)
				otherChr = 1;
		}
		isChrSknMake = 0;
		windSaveEff = 0;
		cmd_start = start_idx;
		int cmd_code = get_byte_code(app, start_idx);
		// Hitting the list end at the resume point rewinds the saved position to 0 and reports no
		// match.
		if (makFlg == 2 && cmd_code == 254)
		{
			app.scr_hensu[2] = 0;
			return -1;
		}
		chkOK = 1;
		cmd_num = 0;
		// cmd_num 1 blocks the write actions 232..235 in this record, while conditions and the 236
		// data copy still run.
		if (get_byte_code(app, start_idx + 1) == KEY_DIR_SC_DN && app.scr_flg[2] != 0)
			cmd_num = 1;

		start_idx += base_size;
		while (true)
		{
			codesave = get_byte_code(app, start_idx);
			if (codesave == 255 || codesave == 254 || codesave == 230)
			{
				if (chkOK == 1 && otherChr == 1 && windSaveEff == 0)
					chkOK = 0;

				windSaveEff = 0;
				// Moves on to the next record when logging everything or when this one failed,
				// unless the list has ended.
				if (makFlg == 1 || (chkOK == 0 && codesave != 254))
				{
					if (makFlg == 1)
					{
						if (cmd_code == 230)
						{
							// The high nibble of header byte 3 picks the table for a 230 record. A
							// failed record still takes a slot, filled with 0, so slot counts stay
							// aligned with the script.
							cmd_dir = get_byte_code(app, cmd_start + 3);
							cmd_dir >>= 4;
							if (isChrSknMake != 0 || cmd_dir == KEY_DIR_SC_DN || cmd_dir == 14)
							{
								switch (cmd_dir)
								{
									case 13:
										app.makWorpIdx[app.makWorpCnt] = chkOK == 1 ? cmd_start : 0;
										app.makWorpCnt++;
										break;
									case 1:
										app.makMstIdx[app.makMstCnt] = chkOK == 1 ? cmd_start : 0;
										app.makMstCnt++;
										break;
									case 14:
										app.makMedalIdx[app.makMedalCnt] = chkOK == 1 ? cmd_start : 0;
										app.makMedalCnt++;
										break;
									default:
										app.makObjIdx[app.makObjCnt] = chkOK == 1 ? cmd_start : 0;
										app.makObjCnt++;
										break;
								}
							}
						}
						else
						{
							// makFlgIdx takes at most 180 entries, and any further records are not
							// logged.
							if (app.makFlgCnt < 180)
							{
								app.makFlgIdx[app.makFlgCnt++] = chkOK == 1 ? cmd_start : 0;
							}
						}
						if (codesave == 254)
							return 0;
					}
					// The terminator just read is the new record's first byte, so the header check
					// and the base_size skip both start from it.
					chkOK = 1;
					cmd_num = 0;
					if (get_byte_code(app, start_idx + 1) == KEY_DIR_SC_DN && app.scr_flg[2] != 0)
						cmd_num = 1;

					cmd_start = start_idx;
					start_idx += base_size;
					cmd_code = codesave;
					isChrSknMake = 0;
				}
				else
				{
					// Saves the terminator position so the next resume-mode call starts at the
					// record after this one.
					if (makFlg == 2)
					{
						app.scr_hensu[2] = (short)start_idx;
					}
					if (chkOK != 0)
						return cmd_start;

					return -1;
				}
			}
			else
			{
				int chkScrFlg = 0;
				int next = 0;
				switch (codesave)
				{
					// 253 requires each listed flag to be set and 252 requires it to be 0. Each
					// flag number is read in one pass of the loop and tested in the next, which is
					// why flg_no starts at -1. For example, bytes 253,20,21,255 require flags 20
					// and 21 to equal 1, and next ends at 3.
					case 253:
						chkScrFlg = 1;
						goto case 252;
					case 252:
						if (codesave == 252)
							chkScrFlg = 0;

						flg_no = -1;
						next = 1;
						do
						{
							if (flg_no != -1)
							{
								if (chkScrFlg != 0)
								{
									// For flags 6..9, the expected value is the flag with bit
									// scr_flg[10] ORed in, so the test passes only if that bit is
									// already set.
									if (flg_no >= 6 && flg_no <= 9)
									{
										chkScrFlg = app.scr_flg[flg_no] | 1 << app.scr_flg[10];
									}
									else
										chkScrFlg = 1;
								}
								// These three flag numbers are tested against
								// world_flg_ride_map_get in modes 1, 3 and 2 rather than against
								// scr_flg.
								if (flg_no == KEY_SENSOR_INIT)
								{
									if (world_flg_ride_map_get(app, 1) != chkScrFlg)
										chkOK = 0;

								}
								else
								{
									if (flg_no == 65)
									{
										if (world_flg_ride_map_get(app, 3) != chkScrFlg)
											chkOK = 0;
									}
									else
									{
										if (flg_no == 58)
										{
											if (world_flg_ride_map_get(app, 2) != chkScrFlg)
												chkOK = 0;
										}
										else
										{
											if (app.scr_flg[flg_no] != chkScrFlg)
												chkOK = 0;
										}
									}
								}
							}
							codesave = get_byte_code(app, start_idx + next);
							if (codesave < 230)
							{
								flg_no = get_byte_code(app, start_idx + next);
								next++;
							}
						} while (codesave < 230);
						break;
					// Three bytes: the comparison code, a flag number and a value.
					case 240:
					case 241:
					case 242:
					case 243:
					case 244:
					case 245:
						cmd_dir = codesave;
						codesave = get_byte_code(app, start_idx + 1);
						val = get_byte_code(app, start_idx + 2);
						if (chk_flg(app, codesave, val, cmd_dir) == 0)
							chkOK = 0;

						next = 3;
						break;
					case 246:
					case 247:
					case 248:
					case 249:
					case 250:
					case 251:
						bb = true;
						cmd_dir = codesave;
						codesave = get_byte_code(app, start_idx + 1);
						val = get_byte_code(app, start_idx + 2);
						// An equality test on variable 307 first refreshes it, using chk_event for
						// the current map (scr_hensu[299]) unless scr_flg[230+val] is set, in
						// which case 9999 is used.
						if (codesave == 307 && cmd_dir == 247)
						{
							if (app.scr_flg[230 + val] == 0)
							{
								app.scr_hensu[307] = chk_event(app, 4, app.scr_hensu[299]);
							}
							else
							{
								app.scr_hensu[307] = 9999;
							}
						}
						if (bb)
						{
							if (chk_hensu(app, codesave, val, cmd_dir) == 0)
								chkOK = 0;
						}
						next = 3;
						break;
					// Bytes: a group index into item_base_tbl, an item offset, the expected
					// item_chk result, then an optional count byte below 230 that defaults to 1.
					case 239:
						i = 1;
						cmd_dir = get_byte_code(app, start_idx + 1);
						codesave = get_byte_code(app, start_idx + 2);
						flg_no = get_byte_code(app, start_idx + 3);
						next = 4;
						val = get_byte_code(app, start_idx + 4);
						if (val < 230)
						{
							i = val;
							next++;
						}
						if (chk_data(app, item_base_tbl[cmd_dir] + codesave, flg_no, i) == 0)
							chkOK = 0;

						break;
					// 238 also exempts the record from the other-character rejection applied at
					// the terminator.
					case 238:
						windSaveEff = 1;
						goto case 237;
					// Passes when scr_hensu[10+slot] equals any listed byte, with the slot 0 for
					// 237 and 1 for 238. chkChrHit keeps the zero-based position of the last
					// match, or -1, and a record that has already failed stays failed.
					case 237:
						chr_slot = codesave - 237;
						next = 1;
						hitChr = 0;
						app.chkChrHit = -1;
						while (true)
						{
							flg_no = get_byte_code(app, start_idx + next);
							if (flg_no >= 230)
							{
								if (chkOK != 0)
									chkOK = hitChr;
								break;
							}
							if (app.scr_hensu[10 + chr_slot] == (short)flg_no)
							{
								hitChr = 1;
								app.chkChrHit = next - 1;
							}
							next++;
						}
						break;
					// Tile coordinates are scaled by 60 and compared with the position in
					// scr_hensu[294]/[295]. With the KEY_DIR_1 bit set, two more bytes give an
					// inclusive range. For example, X 2 and range 1 accept 120..180.
					case 231:
						cmd_dir = flg_no = get_byte_code(app, start_idx + 1);
						bb = false;
						next = 4;
						int chkX = get_byte_code(app, start_idx + 2) * 60;
						int chkY = get_byte_code(app, start_idx + 3) * 60;
						if ((flg_no & KEY_DIR_1) == 1)
						{
							next = 6;
							int rangeX = get_byte_code(app, start_idx + 4) * 60;
							int rangeY = get_byte_code(app, start_idx + 5) * 60;
							if (app.scr_hensu[294] >= chkX && app.scr_hensu[294] <= chkX + rangeX && app.scr_hensu[295] >= chkY && app.scr_hensu[295] <= chkY + rangeY)
								bb = true;

						}
						else
						{
							if (app.scr_hensu[294] == chkX && app.scr_hensu[295] == chkY)
								bb = true;

						}
						if (!bb)
							chkOK = 0;

						break;
					// Collects the operand bytes into makParDat for the caller. The count resets
					// only when the record is still passing.
					case 236:
						if (chkOK != 0)
						{
							app.makParCnt = 0;
							app.set_par_flg = 1;
						}
						next = 1;
						for (; true; next++)
						{
							codesave = get_byte_code(app, start_idx + next);
							if (codesave >= 230)
								break;

							if (chk_mode == 0 && chkOK != 0)
							{
								app.makParDat[app.makParCnt++] = (sbyte)codesave;
							}
						}
						break;
					case 235:
						if (chk_mode == 0 && chkOK != 0 && cmd_num == 0)
						{
							codesave = get_byte_code(app, start_idx + 1);
							flg_no = get_byte_code(app, start_idx + 2);
							// For flags 6..9, a nonzero operand sets bit scr_flg[10] and 0 clears
							// it. Other flags take the operand as it is.
							if (codesave >= 6 && codesave <= 9)
							{
								if (flg_no != 0)
								{
									flg_no = app.scr_flg[codesave] | 1 << app.scr_flg[10];
								}
								else
								{
									flg_no = app.scr_flg[codesave] & ~(1 << app.scr_flg[10]);
								}
							}
							app.scr_flg[codesave] = (sbyte)flg_no;
							app.chrMakChk = true;
						}
						next = 3;
						break;
					case 234:
						if (chk_mode == 0 && chkOK != 0 && cmd_num == 0)
						{
							codesave = get_byte_code(app, start_idx + 1);
							flg_no = get_byte_code(app, start_idx + 2);
							app.scr_hensu[codesave] = (short)flg_no;
							app.chrMakChk = true;
						}
						next = 3;
						break;
					case 233:
						if (chk_mode == 0 && chkOK != 0 && cmd_num == 0)
						{
							codesave = get_byte_code(app, start_idx + 1);
							flg_no = get_byte_code(app, start_idx + 2);
							item_chk(app, codesave, flg_no);
						}
						next = 3;
						break;
					// The first operand picks the action for every following character: 0 clears
					// bit 16, resets the character, re-indexes it and requests a map redraw; 1
					// sets bits 194; 2 clears them.
					case 232:
						chrPart = get_byte_code(app, start_idx + 1);
						next = 2;
						for (; true; next++)
						{
							codesave = get_byte_code(app, start_idx + next);
							if (codesave >= 230)
								break;

							if (chk_mode == 0 && chkOK != 0 && cmd_num == 0)
							{
								if (chrPart == 0)
								{
									app.gchr_flg[codesave] &= ~16;
									gchr_Reset(app, codesave);
									size = chr_idx_search(app, codesave, app.gchr_x[codesave], app.gchr_y[codesave], 1);
									app.map_rewrite_flg = 1;
									// A part-0 change here also counts as the exemption for the
									// other-character rule.
									windSaveEff = 1;
								}
								else
								{
									if (chrPart == 1)
									{
										app.gchr_flg[codesave] |= 194;
									}
									else
									{
										if (chrPart == 2)
										{
											app.gchr_flg[codesave] &= ~194;
										}
									}
								}
							}
						}
						break;
				}
				// next counts the code byte plus its operands, so this step lands on the following
				// code.
				start_idx += next;
			}
		}
	}

	/// <summary>
	/// Scans forward from start_idx for the low byte of chk_dat and returns its index. It returns
	/// -1 at a 255 code followed by raw byte 252, which acts as the buffer end marker.
	/// </summary>
	private int chk_scr_dat(GameLib app, int start_idx, int chk_dat)
	{
		int codesave;
		int dat = chk_dat & 255;
		while (true)
		{
			if ((codesave = get_scr_code(app, start_idx, 0)) == 255 && ((app.scr_data[start_idx + 1] & 255)) == 252)
			{
				return -1;
			}
			if (codesave == dat)
				return start_idx;

			start_idx++;
		}
	}

	/// <summary>
	/// Looks for a 0x5C marker followed by codes from KEY_DIR_SHARP up to 57 and ended by code 0.
	/// The run is parsed as a number, and an unparsable run counts as 0. A run that matches chknum,
	/// or the wildcard 9999, yields the index just past the 0. For example, marker, '1', '2', 0
	/// with chknum 12 returns start+4.
	/// </summary>
	private int chk_scr_msg(GameLib app, int start, int chknum)
	{
		int digit_idx;
		int flg;
		int found = -1;
		int saveStr;
		StringBuilder sb = new StringBuilder(string.Empty);
		app.scr_now_chk_msg = -1;
		// A negative start is taken as a 16-bit index.
		if (start < 0)
			start &= 65535;
		do
		{
			start = chk_scr_dat(app, start, 0x5C);
			if (start >= 0)
			{
				digit_idx = 1;
				flg = 0;
				sb.Length = 0;
				do
				{
					saveStr = get_scr_code(app, start + digit_idx, 0);
					if (saveStr >= KEY_DIR_SHARP && saveStr <= 57)
					{
						sb.Append((char)saveStr);
						digit_idx++;
					}
					else
					{
						flg = 1;
					}
				} while (flg == 0);
				// Only runs closed by code 0 are taken as labels.
				if (saveStr == 0)
				{
					try
					{
						saveStr = int.Parse(sb.ToString());
					}
					catch (System.Exception)
					{
						saveStr = 0;
					}
					sb.Length = 0;
					if (saveStr == chknum || saveStr == 9999)
					{
						found = start + digit_idx + 1;
						app.scr_now_chk_msg = saveStr;
					}
				}
				start++;
			}
		} while (found == -1 && start >= 0);
		return found;
	}

	/// <summary>
	/// A state machine over str starting at idx. It waits for a KEY_DIR_26 or KEY_DIR_30 opener,
	/// takes the name up to byte 61 as get_cmd, then parses the value up to KEY_DIR_30 or
	/// KEY_DIR_27 into get_dat. It returns 0 when another pair follows and 1 when byte 92 closes
	/// the block. str_num_idx is left at the delimiter where the next call resumes.
	/// </summary>
	private int cmd_dat_get(GameLib app, sbyte[] str, int idx)
	{
		string tmp_s = string.Empty;
		int sub_mode;
		int ret;
		sbyte code2;
		app.str_num_idx = sub_mode = idx;
		app.str_end_cod = (char)0;
		int mode = 0;
		ret = 1;
		while (mode < 4)
		{
			code2 = str[idx];
			switch (mode)
			{
				case 0:
					if (code2 == KEY_DIR_26 || code2 == KEY_DIR_30)
					{
						sub_mode = idx;
						mode = 1;
					}
					sub_mode++;
					break;
				case 1:
					if (code2 == 61)
					{
						app.get_cmd = sjis_to_unicode(str, sub_mode, idx - sub_mode);
						sub_mode = idx + 1;
						mode = 2;
					}
					break;
				case 2:
					if (code2 == KEY_DIR_30 || code2 == KEY_DIR_27)
					{
						tmp_s = sjis_to_unicode(str, sub_mode, idx - sub_mode + 1);
						app.get_dat = str_num_get(app, tmp_s, 0, ",)");
						if (code2 == KEY_DIR_30)
						{
							app.str_num_idx = idx;
							ret = 0;
							mode = 4;
						}
						else
						{
							mode = 3;
						}
					}
					break;
				case 3:
					if (code2 == 92)
					{
						app.str_num_idx = idx;
						mode = 4;
					}
					else
					{
						if (code2 == KEY_DIR_26)
						{
							app.str_num_idx = idx;
							mode = 4;
							ret = 0;
						}
					}
					break;
			}
			idx++;
		}
		return ret;
	}

	/// <summary>
	/// Reads every pair after the current byte into battle settings until cmd_dat_get reports the
	/// block end. W moves to a new wait slot, and the D, C and L commands after it fill that same
	/// slot, so W must come first.
	/// </summary>
	private void msg_game_set(GameLib app)
	{
		btl_wait_jyoken_reset(app);
		app.scr_msg_idx++;
		app.scr_hensu[276] = 2;
		int is_loop = 0;
		while (is_loop == 0)
		{
			is_loop = cmd_dat_get(app, app.scr_data, app.scr_msg_idx);
			if ((app.get_cmd == "G") == true)
			{
				app.scr_hensu[277] = (short)app.get_dat;
			}
			else if ((app.get_cmd == "P") == true)
			{
				app.scr_hensu[317] = (short)app.get_dat;
			}
			else if ((app.get_cmd == "F") == true)
			{
				app.scr_btl_field = (short)app.get_dat;
			}
			else if ((app.get_cmd == "W") == true)
			{
				app.scr_btl_wait_idx++;
				app.scr_btl_wait[app.scr_btl_wait_idx] = (short)app.get_dat;
			}
			else if ((app.get_cmd == "D") == true)
			{
				app.scr_btl_wait_dat[app.scr_btl_wait_idx] = app.get_dat;
			}
			else if ((app.get_cmd == "C") == true)
			{
				app.scr_btl_wait_chr[app.scr_btl_wait_idx] = (short)btl_chr_idx_get(app, app.get_dat);
			}
			else if ((app.get_cmd == "L") == true)
			{
				app.scr_btl_wait_label[app.scr_btl_wait_idx] = app.get_dat;
			}
			else if ((app.get_cmd == "K") == true || (app.get_cmd == "TOP") == true || (app.get_cmd == "NXT") == true)
			{
				// Only values 210..223 place a queue character. NXT uses order slot 1 and K or TOP
				// use slot 0, and both shift up by one in battle phase 5, so NXT in phase 5 writes
				// slot 2.
				if (app.get_dat >= 210 && app.get_dat <= 223)
				{
					int chr_idx;
					chr_idx = btl_chr_idx_get(app, app.get_dat);
					int ord_mode = 0;
					if ((app.get_cmd == "NXT") == true)
					{
						ord_mode = 1;
					}
					if (app.btl_pha == 5)
					{
						ord_mode++;
					}
					app.btl_que_chr_pos_ini[ord_mode] = chr_idx;
					btl_que_chr_pos_set(app, chr_idx, ord_mode);
				}
			}
			else if ((app.get_cmd == "COM") == true)
			{
				// COM 4 also turns on the tutorial and 9 turns it off, and both fall through to
				// set or clear the sakusen lock that 2 and 3 change alone.
				switch (app.get_dat)
				{
					case 4:
						app.btl_tut_flg = 1;
						goto case 2;
					case 2:
						app.scr_btl_sakusen_lock = 1;
						break;
					case 9:
						app.btl_tut_flg = 0;
						goto case 3;
					case 3:
						app.scr_btl_sakusen_lock = 0;
						break;
					case 5:
					case 6:
						app.btl_last_flg = (short)app.get_dat;
						break;
					case 7:
						app.que_irekae_lock = 1;
						break;
				}
			}
			else if ((app.get_cmd == "US") == true)
			{
				app.btl_skl_use_select = (short)app.get_dat;
			}
			else if ((app.get_cmd == "ND") == true)
			{
				int chr_idx = btl_chr_idx_get(app, app.get_dat);
				// ND, OD and SC each add the bit (chr_idx & KEY_DIR_17) to their mask, so earlier
				// marks are kept.
				app.btl_chr_no_death |= (1 << ((chr_idx & KEY_DIR_17)));
			}
			else if ((app.get_cmd == "OD") == true)
			{
				int chr_idx = btl_chr_idx_get(app, app.get_dat);
				app.btl_chr_one_death |= (1 << ((chr_idx & KEY_DIR_17)));
			}
			else if ((app.get_cmd == "EC") == true)
			{
				int chr_idx = btl_chr_idx_get(app, app.get_dat);
				app.btl_end_chr = chr_idx;
			}
			else if ((app.get_cmd == "TGT") == true)
			{
				int chr_idx = btl_chr_idx_get(app, app.get_dat);
				app.btl_eve_target = (short)chr_idx;
			}
			else if ((app.get_cmd == "SC") == true)
			{
				int chr_idx = btl_chr_idx_get(app, app.get_dat);
				app.btl_menu_sel_chr |= (1 << ((chr_idx & KEY_DIR_17)));
			}
			else if ((app.get_cmd == "TK0US") == true)
			{
				app.toki_btl_skl_use_select[0] = (short)app.get_dat;
			}
			else if ((app.get_cmd == "TK1US") == true)
			{
				app.toki_btl_skl_use_select[1] = (short)app.get_dat;
			}
			app.scr_msg_idx = app.str_num_idx;
		}
		// Code 75 after the block skips two bytes. Code 69 parks the index in scr_msg_idx_mem and
		// sets -1, which msg_jmp_chk later restores.
		int cod = app.scr_data[app.scr_msg_idx + 1] & 255;
		if (cod == 75)
		{
			app.scr_msg_idx += 2;
		}
		else
		{
			if (cod == 69)
			{
				app.scr_msg_idx_mem = app.scr_msg_idx;
				app.scr_msg_idx = -1;
			}
		}
		if (app.scr_hensu[277] != 5)
		{
			app.name_win_cod = 999;
		}
		bup_set(app, 0, 3);
		app.sftKeyChg = 0;
		app.sftKeyChg2 = 0;
	}

	/// <summary>
	/// First turns a pending choice (0 or 1, below msg_if_jmp_cnt, with a positive label) into a
	/// jump. Mode 3 is used when a direct address is stored and mode 1 otherwise. Choice and input
	/// counters are always cleared afterwards.
	/// </summary>
	private void msg_jmp_chk(GameLib app)
	{
		int jmpIdx;
		if (app.msg_if_jyoken != -1)
		{
			if (app.msg_if_jyoken >= 0 && app.msg_if_jyoken <= 1 && app.msg_if_jyoken < app.msg_if_jmp_cnt && app.msg_if_jmp_lavel[app.msg_if_jyoken] > 0)
			{
				if (app.msg_if_jmp_lavel_adr[app.msg_if_jyoken] != 0)
				{
					app.msg_jmp_flg = 3;
				}
				else
				{
					app.msg_jmp_flg = 1;
				}
				app.msg_jmp_lavel = app.msg_if_jmp_lavel[app.msg_if_jyoken];
				app.msg_jmp_map = app.msg_if_jmp_map[app.msg_if_jyoken];
				app.msg_jmp_x = app.msg_if_jmp_x[app.msg_if_jyoken];
				app.msg_jmp_y = app.msg_if_jmp_y[app.msg_if_jyoken];
				app.msg_jmp_muki = app.msg_if_jmp_muki[app.msg_if_jyoken];
			}
			app.msg_if_jyoken = -1;
			app.uin_cnt_max = 0;
			app.uin_sindo = app.sel_idx = app.uin_cnt = 0;
		}
		if (app.msg_jmp_flg != 0)
		{
			// Labels 10000..10169 also switch the map event. flg_eve_sys_set runs on the old event
			// before the new one is stored; for example, label 10005 selects event 5.
			jmpIdx = app.msg_jmp_lavel - 10000;
			if (jmpIdx >= 0 && jmpIdx < 0xaa)
			{
				flg_eve_sys_set(app, app.scr_hensu[275]);
				app.map_msg_eve = app.scr_hensu[275] = (short)jmpIdx;
			}
			app.scr_hensu[293] = (short)app.msg_jmp_lavel;
			// On the same map, mode 3 uses the label as the message index directly. Mode 2
			// searches from scr_hensu[306] and other modes search from the current index, so a
			// parked index must be restored first.
			if (app.msg_jmp_map == app.scr_hensu[299])
			{
				if (app.scr_msg_idx == -1)
				{
					app.scr_msg_idx = app.scr_msg_idx_mem;
				}
				if (app.msg_jmp_flg == 3)
				{
					app.scr_msg_idx = app.msg_jmp_lavel;
				}
				else
				{
					if (app.msg_jmp_flg == 2)
					{
						app.scr_msg_idx = chk_scr_msg(app, app.scr_hensu[306], app.msg_jmp_lavel);
					}
					else
					{
						app.scr_msg_idx = chk_scr_msg(app, app.scr_msg_idx, app.msg_jmp_lavel);
					}
				}
				if (app.msg_jmp_x >= 0)
				{
					// Warps in place to tile times 60, then sets x to -1 so the warp runs once.
					chara_worp(app, (short)(app.msg_jmp_x * 60), (short)(app.msg_jmp_y * 60), (sbyte)app.msg_jmp_muki);
					app.msg_jmp_x = -1;
				}
				app.scr_hensu[293] = 9999;
			}
			else
			{
				// On another map, only a warp request is filled in, and scr_hensu[293] keeps the
				// label instead of 9999.
				app.scr_hensu[6] = 6;
				app.worpPosX = app.msg_jmp_x * 60;
				app.worpPosY = app.msg_jmp_y * 60;
				app.worpMuki = (sbyte)app.msg_jmp_muki;
				app.worpMap = app.msg_jmp_map;
				app.worpFlg = 2;
				app.mes_worp_flg = 1;
			}
			app.msg_jmp_flg = 0;
			app.uin_cnt_max = 0;
			app.uin_sindo = app.sel_idx = app.uin_cnt = 0;
		}
	}

	/// <summary>
	/// Fills the parallel lists menu_one_page_data, shop_item_list, shop_price_list and
	/// shop_buy_num_list at index mnuMax. num 1 is buy, 2 sell, 7 exchange and 9 kakin. Any other
	/// num leaves the lists empty, and every case ends with the same cursor and menu reset.
	/// </summary>
	private void shop_menu_make(GameLib app, int num, int shop_no)
	{
		app.mnuMax = 0;
		app.scr_hensu[301] = (short)num;
		if (num == 1)
		{
			for (int item_idx = 0; item_idx < 286; item_idx++)
			{
				if ((item_shop_tbl[item_idx] & 1 << shop_no) != 0)
				{
					// An item is listed only if bit shop_no of its shop mask is set, and its data
					// byte must match mask 176 when scr_hensu[303] is 0 or mask 7 when it is 1.
					if ((app.scr_hensu[303] == 0 && ((item_dat_tbl[item_idx][0] & 176) != 0)) || (app.scr_hensu[303] == 1 && ((item_dat_tbl[item_idx][0] & 7) != 0)))
					{
						if (japan)
						{
							app.menu_one_page_data[app.mnuMax] = item_nam_tbl[item_idx];
						}
						else
						{
							app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[item_idx];
						}
						app.shop_item_list[app.mnuMax] = (short)item_idx;
						app.shop_price_list[app.mnuMax] = item_price_tbl[item_idx];
						app.shop_buy_num_list[app.mnuMax] = 0;
						app.mnuMax++;
					}
				}
			}
			app.shop_mode = 0;
			app.shop_all_price = 0;
			app.selSubMnu = 0;
			if (japan)
			{
				app.menu_title = "購入";
			}
			else
			{
				app.menu_title = "Buy";
			}
		}
		else
		{
			int itmNum;
			if (num == 2)
			{
				app.selGrp = 0;
				app.selOdr = 0;
				// scr_hensu[287] is one-based, so a value of 1 gives weapon selling and other
				// values give item selling.
				app.shop_sell_type = (sbyte)(app.scr_hensu[287] - 1);
				if (app.shop_sell_type == 0)
				{
					for (int item_idx = 0; item_idx < get_now_wep_have_max(app); item_idx++)
					{
						if (app.scr_hensu[1700 + item_idx] != -1)
						{
							app.have_item_list[app.mnuMax++] = (short)item_idx;
						}
					}
					wep_sort_list(app, app.have_item_list, 0, app.mnuMax);
					for (int item_idx = 0; item_idx < app.mnuMax; item_idx++)
					{
						// The low byte of each owned-weapon slot plus 60 gives the item index, and
						// the high byte is passed to get_wep_slot_num.
						itmNum = (short)(app.scr_hensu[1700 + app.have_item_list[item_idx]] & 255) + 60;
						app.shop_item_list[item_idx] = (short)itmNum;
						if (item_price_tbl[itmNum] >= 0)
						{
							app.shop_price_list[item_idx] = item_price_tbl[itmNum] / 2;
							// Sell price is half the list price plus 5% of that half per slot. For
							// example, 1000 with 2 slots gives 500 + 500*10/100 = 550. Negative
							// list prices become -1.
							app.shop_price_list[item_idx] += app.shop_price_list[item_idx] * (get_wep_slot_num(app, (short)((app.scr_hensu[1700 + app.have_item_list[item_idx]] >> 8) & 255)) * 5) / 100;
						}
						else
						{
							app.shop_price_list[item_idx] = -1;
						}
						app.shop_buy_num_list[item_idx] = 0;
					}
				}
				else
				{
					for (int item_idx = 0; item_idx < 286; item_idx++)
					{
						// Only items whose flag in scr_flg[660+i] is set and whose data bit 0 is
						// clear are listed.
						if (app.scr_flg[660 + item_idx] != 0 && (item_dat_tbl[item_idx][0] & 1) == 0)
						{
							if (japan)
							{
								app.menu_one_page_data[app.mnuMax] = item_nam_tbl[item_idx];
							}
							else
							{
								app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[item_idx];
							}
							app.shop_item_list[app.mnuMax] = (short)item_idx;
							if (item_price_tbl[item_idx] >= 0)
							{
								app.shop_price_list[app.mnuMax] = item_price_tbl[item_idx] / 2;
							}
							else
							{
								app.shop_price_list[app.mnuMax] = -1;
							}
							app.shop_buy_num_list[app.mnuMax] = 0;
							app.mnuMax++;
						}
					}
					// The 58 flags at scr_flg[600..] map to item indexes 286..343.
					for (int item_idx = 0; item_idx < 58; item_idx++)
					{
						if (app.scr_flg[600 + item_idx] != 0)
						{
							app.shop_item_list[app.mnuMax] = (short)(item_idx + 286);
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
				app.shop_mode = 1;
				app.shop_all_price = 0;
				app.sftKeyChg2 = KEY_DIR_16;
				if (japan)
				{
					app.menu_title = "売却";
				}
				else
				{
					app.menu_title = "Sell";
				}
			}
			else
			{
				if (num == 7)
				{
					// The table holds price, item pairs, so half its length is the entry count.
					// When scr_hensu[90] is 0, KEY_DIR_ANA_ALL entries are listed instead.
					itmNum = item_guild_shop_tbl.Length / 2;
					if (app.scr_hensu[90] == 0)
					{
						itmNum = KEY_DIR_ANA_ALL;
					}
					for (int item_idx = 0; item_idx < itmNum; item_idx++)
					{
						if (japan)
						{
							app.menu_one_page_data[app.mnuMax] = item_nam_tbl[item_guild_shop_tbl[item_idx * 2 + 1]];
						}
						else
						{
							app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[item_guild_shop_tbl[item_idx * 2 + 1]];
						}
						app.shop_item_list[app.mnuMax] = item_guild_shop_tbl[item_idx * 2 + 1];
						app.shop_price_list[app.mnuMax] = item_guild_shop_tbl[item_idx * 2];
						app.shop_buy_num_list[app.mnuMax] = 0;
						app.mnuMax++;
					}
					app.shop_mode = 4;
					app.shop_all_price = 0;
					if (japan)
					{
						app.menu_title = "交換";
					}
					else
					{
						app.menu_title = "Exchange";
					}
				}
				else
				{
					if (num == 9)
					{
						// Each row gives the price in column 0 and the item index in column 2.
						// scr_hensu[301] is reset to 0 afterwards, even though num was stored in
						// it earlier.
						itmNum = kakin_item_para.GetLength(0);
						for (int item_idx = 0; item_idx < itmNum; item_idx++)
						{
							if (japan)
							{
								app.menu_one_page_data[app.mnuMax] = item_nam_tbl[kakin_item_para[item_idx, 2]];
							}
							else
							{
								app.menu_one_page_data[app.mnuMax] = e_item_nam_tbl[kakin_item_para[item_idx, 2]];
							}
							app.shop_item_list[app.mnuMax] = kakin_item_para[item_idx, 2];
							app.shop_price_list[app.mnuMax] = kakin_item_para[item_idx, 0];
							app.shop_buy_num_list[app.mnuMax] = 0;
							app.mnuMax++;
						}
						app.shop_mode = 8;
						app.shop_all_price = 0;
						app.selSubMnu = 0;
						app.scr_hensu[301] = 0;
						analytics_item_init();
						if (japan)
						{
							app.menu_title = "購入";
						}
						else
						{
							app.menu_title = "Buy";
						}
					}
				}
			}
		}
		app.shop_sel_flg = 0;
		app.shop_sel_wait = 0;
		app.menu_csr = 0;
		app.menu_idx_start = 0;
		app.player_max = (sbyte)player_num_get(app);
		menu_flick_init(app);
		page_window_touch_init(app);
	}
}
