/*
 * Collision, targeting and facing helpers that work over the app's parallel per-character arrays
 * (gchr_x, gchr_y, sizes, flags), all indexed by character slot. gctrl_chr_idx_search_sub finds
 * the slot a character would touch at a position: it consults the warp check first, then scans the
 * slots, and calls itself once with nudge flags when the probe lands exactly on a box edge.
 * near_mst_get and char_atr_chk2 choose targets among living, on-screen characters of type 1 that
 * stand on the same height layer. muki_spd_x_get and muki_spd_y_get turn a facing into a velocity,
 * and run_scr_work_clr resets the per-frame counters and map bits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Returns the hit slot, the warp check's result (or 256 for a num of char type 1), or -1. Bit
	/// 128 of mode shrinks the area test to the point x, y, and bit 256 skips the warp check. Once
	/// those bits are cleared, mode 1 scans slots upward from 0 and any other value scans downward
	/// from eveChrCnt-1. In sub, bits 1 and 2 add or subtract one on x1, and bits 4 and 8 do the
	/// same on y1.
	/// </summary>
	private int gctrl_chr_idx_search_sub(GameLib app, int num, Int16 x, Int16 y, int mode, int sub)
	{
		int x1, y1;
		int lbet_chk = 0;
		int sq = 0, sq_sub = 0;
		int x2, y2, temp;
		int bkX = 0, bkY, bkDir, bkSub = 0;
		bkX = x;
		bkY = y;
		bkDir = mode;
		x1 = app.gchr_x[num] + KEY_DIR_16;	// chixel to dot
		y1 = app.gchr_y[num] + KEY_DIR_16;
		if ((mode & 128) != 0)
		{
			mode &= ~128;
			lbet_chk = 1;
		}
		if ((mode & 256) != 0)
		{
			mode &= ~256;
			sq_sub = 1;
		}

		if (sub == 0 && sq_sub == 0)
		{
			temp = gctrl_worp_hit_chk(app, num, x, y, 0);

			// A warp hit takes precedence over any character, and worp_ret is set to 1 alongside
			// the result.
			if (temp >= 0)
			{
				if (app.gchr_char_type[num] == 1)
					temp = 256;
				app.worp_ret = 1;
				return temp;
			}
		}

		// temp now serves as the loop's end sentinel, eveChrCnt going up or -1 going down.
		if (mode == 1)		// up dir
		{
			sq = 0;
			sq_sub = 1;
			temp = app.eveChrCnt;
		}
		else        // down dir
		{
			sq = app.eveChrCnt - 1;
			sq_sub = -1;
			temp = -1;
		}

		x2 = x;
		y2 = y;

		// Without bit 128, x2 and y2 become the far corner of num's box placed at x, y. For
		// example, size 20 at x 40 spans 40 to 59.
		if (lbet_chk == 0)
		{
			x2 += app.gchr_atr_size_x[num] - 1;
			y2 += app.gchr_atr_size_y[num] - 1;
		}

		// bkX and bkY now hold num's current center, and only move-type-5 slots use them: those
		// match when this center lies inside their box.
		bkX = app.gchr_x[num] + (app.gchr_atr_size_x[num] / 2);
		bkY = app.gchr_y[num] + (app.gchr_atr_size_y[num] / 2);
		if ((sub & 1) != 0)
			x1 += 1;
		else if ((sub & 2) != 0)
			x1 -= 1;

		if ((sub & 4) != 0)
			y1 += 1;
		else if ((sub & 8) != 0)
			y1 -= 1;
		do
		{
			if (sq != num && sq != app.ply_act_num && sq != app.worp_chr_idx &&
				gchr_chk_life(app, sq) == true && (app.gchr_flg[sq] & 32) == 0)
			{
				if (app.gchr_move_type[sq] == 5)
				{

					if (sub == 0 && bkX >= app.gchr_x[sq] && bkX <= app.gchr_x[sq] + (app.gchr_atr_size_x[sq] - 1) &&
						bkY >= app.gchr_y[sq] && bkY <= app.gchr_y[sq] + (app.gchr_atr_size_y[sq] - 1))
						return sq;
				}
				else if (app.gchr_char_type[sq] == 2 || app.gchr_char_type[sq] == 9 ||
						app.gchr_char_type[sq] == 11 || app.gchr_char_type[sq] == 12)
				{
					// For num 0 or 1, a slot is hit when the probe x1, y1 lies strictly within
					// half its size of the slot's center. For example, size 20 at x 100 has its
					// center at 110, so only x1 from 101 to 119 gives wid under 10.
					if (num < 2)
					{
						int wid, hei, t, t2, t3;
						t = app.gchr_atr_size_x[sq] / 2;
						wid = app.gchr_x[sq] + t;
						t2 = wid = x1 - wid;
						if (wid < 0)
						{
							wid *= -1;
						}

						t = app.gchr_atr_size_y[sq] / 2;
						hei = app.gchr_y[sq] + t;
						t3 = hei = y1 - hei;
						if (hei < 0)
						{
							hei *= -1;
						}

						if(wid < app.gchr_atr_size_x[sq] / 2 && hei < app.gchr_atr_size_y[sq] / 2)
						{
							return sq;
						}

						// When the probe sits exactly on the half-size boundary, bkSub records the
						// side from the signs of t2 and t3 and the search repeats with that
						// one-pixel nudge. The nudged result is returned only if it names a
						// different slot. Because the self-call passes a nonzero sub, it skips the
						// warp check and cannot recurse again.
						if (sub == 0)
						{
							if (wid <= app.gchr_atr_size_x[sq] / 2 && hei <= app.gchr_atr_size_y[sq] / 2)
							{
								if (wid == app.gchr_atr_size_x[sq] / 2 || hei == app.gchr_atr_size_y[sq] / 2)
								{
									if (wid == (app.gchr_atr_size_x[sq] / 2) && hei == (app.gchr_atr_size_y[sq] / 2))
									{
										if (t2 < 0)
											bkSub |= 2;
										else
											bkSub |= 1;

										if (t3 < 0)
											bkSub |= 8;
										else
											bkSub |= 4;
									}
									else
									{
										if (wid == (app.gchr_atr_size_x[sq] / 2))
										{
											if (t2 < 0)
												bkSub |= 2;
											else
												bkSub |= 1;
										}
										else
										{
											if (t3 < 0)
												bkSub |= 8;
											else
												bkSub |= 4;
										}
									}

								}
							}

							if (bkSub != 0 && sub == 0)
							{
								int query = gctrl_chr_idx_search_sub(app, num, x, y, bkDir, bkSub);
								if (query == -1 || query == sq)
								{
									bkSub = 0;
								}
								else
								{
									return query;
								}
							}
						}
					}
					else
					{
						// Other characters test only the offset point x1, y1 against the slot's
						// inclusive box.
						if (sub == 0 && x1 >= app.gchr_x[sq] && x1 <= app.gchr_x[sq] + (app.gchr_atr_size_x[sq] - 1) && y1 >= app.gchr_y[sq] && y1 <= app.gchr_y[sq] + (app.gchr_atr_size_y[sq] - 1))
						{
							return sq;
						}
					}
				}
				else
				{
					// Remaining types use an inclusive rectangle overlap between x..x2, y..y2 and
					// the slot's box, and a nudged self-call ignores this branch's hits.
					if (x <= app.gchr_x[sq] + (app.gchr_atr_size_x[sq] - 1) && x2 >= app.gchr_x[sq] &&
						y <= app.gchr_y[sq] + (app.gchr_atr_size_y[sq] - 1) && y2 >= app.gchr_y[sq])
					{
						if (sub == 0)
						{
							return sq;
						}
					}
				}
			}

			sq += sq_sub;
		}
		while (sq != temp);

		return -1;	// not found
	}

	//--------------------------------------------------------
	//	nearest monster get
	//--------------------------------------------------------
	private int near_mst_get(GameLib app, Int16 posX, Int16 posY, int height, Int16 disChk)
	{
		int ret, tar, dis;
		// Bit 16 of height turns off the layer match, and the low four bits give the layer
		// compared with the target's height for its facing (muki & 3). A disChk above zero admits
		// only targets strictly closer than disChk.
		int hLock = height & 16;

		height &= 15;
		ret = -1;
		dis = int.MaxValue;
		if(disChk > 0)
		{
			dis = disChk;
		}

		for (tar = app.mst_idx_sta; tar <= app.mst_idx_max; tar++)
		{
			if (gchr_chk_life(app, tar) == true &&
				scroll_area_chk(app, app.gchr_x[tar], app.gchr_y[tar]) != 0 &&
				chk_scr_area(app, tar, app.gchr_x[tar], app.gchr_y[tar], 0, 0) == true &&
				app.gchr_hp[tar] > 0 && app.gchr_char_type[tar] == 1)
			{
				if (hLock != 0 ||
					app.gchr_height[tar][app.gchr_muki[tar] & 3] == height)
				{

					// Distance is Manhattan: a target at (30, 50) seen from (10, 60) scores 20 +
					// 10 = 30. The strict comparison keeps the lowest slot index when distances
					// tie.
					int x = (int)app.gchr_x[tar] - (int)posX;
					int y = (int)app.gchr_y[tar] - (int)posY;

					if (x < 0)
						x *= -1;

					if (y < 0)
						y *= -1;

					x += y;

					if (dis > x)
					{
						dis = x;
						ret = tar;
					}
				}
			}
		}

		return ret;
	}

	//---------------------------------------------------------------
	//	character attack check
	//---------------------------------------------------------------
	private bool char_atr_chk(GameLib app, int num, int muki, int chk)
	{
		bool ret = false;

		SByte atr_sq = app.gchr_mtk_cnt[chk];
		// A hit needs chk's gchr_mtk_cnt and num's gchr_act_cnt both at zero and both characters
		// on the same layer. Then muki 9999 accepts without a range check, and any other muki
		// defers to chr_wid_range_chk with 8.
		if (atr_sq == 0 && app.gchr_act_cnt[num] == 0)
		{
			if (app.gchr_height[num][app.gchr_muki[num] & 3] !=
					app.gchr_height[chk][app.gchr_muki[chk] & 3])
				return false;

			if (muki == 9999) // ‚È‚ñ‚Å9999‚¾‚Á‚½‚ñ‚¾‚ë
				return true;

			if(chr_wid_range_chk(app, num, chk, muki, 8) != 0)
				return true;
		}

		return ret;
	}
	//---------------------------------------------------------------
	//	character attack check
	//---------------------------------------------------------------
	private int char_atr_chk2(GameLib app, int num, int tarDis)
	{
		// Scans from the highest slot down and stops at the first type-1 character that passes
		// every filter and the range check with tarDis. If none does, the loop leaves tar at -1,
		// meaning not found.
		int tar = app.eveChrCnt - 1;

		for (; tar >= 0; tar--)
		{
			if (app.gchr_char_type[tar] != 1 ||
				tar == num ||
				tar == app.ply_act_num ||
				tar == app.ply_sub_num)
			{
				continue;
			}

			if (app.gchr_height[tar][app.gchr_muki[tar] & 3] != app.gchr_height[num][app.gchr_muki[num] & 3])
				continue;

			if (chk_scr_area(app, tar, app.gchr_x[tar], app.gchr_y[tar], 0, 0) == false)
				continue;

			if (gchr_chk_life(app, tar) == false)
				continue;

			if ((app.gchr_flg[tar] & 32) != 0)
				continue;

			if(chr_wid_range_chk(app, num, tar, 127, tarDis) != 0)
				break;
		}

		return tar;
	}
	//------------------------------------------------
	//	scroll‚Ìv“Š‚¨‚æ‚Ñƒƒbƒ{“®‚«‚Ìî•ñƒNƒŠƒA
	//------------------------------------------------
	private void run_scr_work_clr(GameLib app)
	{
		int x,y;
		
		app.spd_mul = 0;
		app.gchr_main_sub_flg = 0;

		// scr_move_flg and move_add_lock count down by one per call and stop at zero.
		if(app.scr_move_flg > 0)
			app.scr_move_flg--;

		if(app.move_add_lock > 0)
			app.move_add_lock--;

		for(x = 0;x < app.map_size_x;x++)
		{
			for(y = 0;y < app.map_size_y;y++)
			{
				// A cell keeps bit 8192 only if its map_atr_cnt was nonzero since the last call,
				// because every counter is zeroed right after.
				if((app.map_data[x][y] & 8192) != 0)
				{
					if(app.map_atr_cnt[x][y] == 0)
						app.map_data[x][y] &= ~8192;
				}
				
				app.map_atr_cnt[x][y] = 0;
			}
		}
		
		app.map_top_obj_wind_flg = 0;

		ship_btn_ctrl_init(app);
	}

	//------------------------------------------------
	//	talk dir check
	//------------------------------------------------
	private int talk_dir_chk(GameLib app, int chr_id, int ply_id)
	{
		int xdis, ydis;
		int retMuki = -1;
		int absXdis, absYdis;

		// Returns -1 when bit 128 of the flags is set or when the image number is outside 0 to 41.
		if((app.gchr_flg[chr_id] & 128) != 0)
			return retMuki;

		if(app.gchr_image_num[chr_id] <= 41 && app.gchr_image_num[chr_id] >= 0)
		{
			// ŒÂŒûA©ŒÈCŒ`ó”»’è
			if(app.gchr_atr_size_x[chr_id] == (3*20) && app.gchr_atr_size_y[chr_id] == (3*20))
			{
				absXdis = xdis = app.gchr_x[chr_id] - app.gchr_x[ply_id];
				absYdis = ydis = app.gchr_y[chr_id] - app.gchr_y[ply_id];
				if(absXdis < 0)
					absXdis *= -1;
				if(absYdis < 0)
					absYdis *= -1;

				// Only the larger axis of the offset from ply_id to chr_id is kept. A character 30
				// right of and 10 below the player gives 2. On a tie y decides, and a zero offset
				// stays -1.
				if(absXdis > absYdis)
				{
					ydis = 0;
				}
				else
				{
					xdis = 0;
				}
				if(xdis > 0)
				{
					retMuki = 2;
				}
				else
				{
					if(xdis < 0)
					{
						retMuki = 0;
					}
				}
				if(ydis > 0)
				{
					retMuki = 1;
				}
				else
				{
					if(ydis < 0)
					{
						retMuki = 3;
					}
				}
			}
			else
			{
				// ‚»‚Ì‘¼‚Í¡‚Ì‰ï˜b‚Æ“¯‚¶‚Å
				retMuki = app.gchr_muki[chr_id];
			}
		}

		return retMuki;
	}

	//------------------------------------------------
	//	muki to speed change
	//------------------------------------------------
	private int muki_spd_x_get(GameLib app, int muki, int spd)
	{
		int ret = 0;

		// Facings 0 and 2 give full speed along x. Diagonals 4 to 7 scale it by 49152/65536, so
		// spd 16 gives 12 and spd 10 truncates to 7 before negation. Every other facing gives 0.
		switch (muki)
		{
			case 0:
				ret = spd;
				break;
			case 2:
				ret = 0 - spd;
				break;
			case 4:
			case 7:
				ret = ((int)spd * 49152) / 65536;
				break;
			case 5:
			case 6:
				ret = 0 - ((int)spd * 49152) / 65536;
				break;
		}

		return ret;
	}
	private int muki_spd_y_get(GameLib app, int muki, int spd)
	{
		int ret = 0;

		// Facing 3 is positive and 1 negative. Diagonals 6 and 7 are positive and 4 and 5
		// negative, scaled as in muki_spd_x_get.
		switch (muki)
		{
			case 3:
				ret = spd;
				break;
			case 1:
				ret = 0 - spd;
				break;
			case 6:
			case 7:
				ret = ((int)spd * 49152) / 65536;
				break;
			case 4:
			case 5:
				ret = 0 - ((int)spd * 49152) / 65536;
				break;
		}

		return ret;
	}

	//--------------------------------------------------------------
	//	˜b‚µ‚©‚¯‚Ä‚«‚½ƒƒjƒbƒg‚ª‚ ‚è‚ÉEŽØ‚Á‚½‚ç
	//--------------------------------------------------------------
	private int swt_on_off_chr_chk(GameLib app, int talk_id, int bk_talk_id)
	{
		int ret = 0;

		// Returns 1 only when both ids are set, one has image number 60 and the other 61, and both
		// stand at the same x, y.
		if (talk_id != -1 && bk_talk_id != -1)
		{
			if ((app.gchr_image_num[talk_id] == 60 && app.gchr_image_num[bk_talk_id] == 61) ||
				(app.gchr_image_num[talk_id] == 61 && app.gchr_image_num[bk_talk_id] == 60))
			{
				if (app.gchr_x[talk_id] == app.gchr_x[bk_talk_id] &&
					app.gchr_y[talk_id] == app.gchr_y[bk_talk_id])
				{
					ret = 1;
				}
			}
		}

		return ret;
	}

	private bool hp_history_btn_chk(int mode)
	{
		bool ret = false;

		// Mode 0 reads RightShift, mode 1 LeftShift and mode 2 button 5; any other mode returns
		// false.
		if (mode == 0)
		{
			ret = xplay_key_down_chk(KeyCode.RightShift);
		}
		else if (mode == 1)
		{
			ret = xplay_key_down_chk(KeyCode.LeftShift);
		}
		else if (mode == 2)
		{
			ret = Input_GetButtonDown(5);
		}
		return ret;
	}
}
