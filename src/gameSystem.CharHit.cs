/*
 * Handles the field rules for characters on a tile map whose cells are 60 pixels wide and carry an
 * attribute and a height. chr_throw_chk_sub walks a thrown object's path in small steps from the
 * thrower's grid-snapped position, testing two leading corners against tile attributes, heights
 * and other characters, and writes the landing point to app.throw_chk_pos. The hit tests scan the
 * shared gchr_* arrays by index up to eveChrCnt and return the index of the first character that
 * matches, or -1. Switches, bombs, timed boxes, moving floors and slippery tiles are checked per
 * character from the same arrays. The special-character slots live in scr_hensu, with their count
 * at index 3736.
 */
using UnityEngine.UI;


public partial class gameSystem
{
	/// <summary>
	/// Returns 1 and writes the landing point to app.throw_chk_pos when num, thrown by oya across
	/// masu tiles, can land. It returns -1 if the first step leaves the map, -4 if a one-step rise
	/// ends the throw, and -5 if the throw covers less than one tile or lands where it started. It
	/// reads the corner heights that chr_height_set stored for oya. It also keeps app.oldMapX and
	/// app.oldMapY between calls, and ply_status_init resets them.
	/// </summary>
	int chr_throw_chk_sub(gameSystem.GameLib app, int num, int masu, int ofsy, int oya)
	{
		int i, j, k, dm;
		int ex, ey, gx, gy, chip;
		int muki, size_x, size_y;
		int cur_x, cur_y, last_x, last_y;
		int chk_x, chk_y, org_x, org_y, map_x, map_y;
		int dist, slide, lvl, flat_cnt, step, rtn, err;
		int[] res = new int[2];
		int[] hgt = new int[2];
		int[] old_hgt = new int[2];
		int[] atr = new int[2];

		cur_x = cur_y = 0;
		err = 0;
		slide = flat_cnt = step = rtn = 0;
		lvl = 0;
		muki = app.gchr_muki[oya];
		// The sizes are reduced by one so that corner offsets land on the last pixel inside the
		// box and not on the next tile.
		size_x = app.gchr_atr_size_x[num] - 1;
		size_y = app.gchr_atr_size_y[num] - 1;

		ex = app.gchr_object_x[oya];
		ey = app.gchr_object_y[oya];
		chip = KEY_DIR_16;
		if (num == app.ply_sub_num)
		{
			chip = KEY_DIR_16;
		}
		// This rounds ex to the nearest multiple of chip. gx is the distance down to the lower
		// multiple and dm the distance up to the next one. A point one pixel past a multiple has
		// gx 1, which is smaller than dm, so it rounds down.
		gx = ex % chip;
		if (gx < 0)
		{
			gx *= -1;
		}
		// Integer division truncates toward zero, so for negative coordinates both distances can
		// come out negative; taking the absolute value keeps the comparison meaningful.
		dm = ((ex / chip) + 1) * chip - ex;
		if (dm < 0)
		{
			dm *= -1;
		}

		if (gx < dm)
		{
			if (gx < chip)
			{
				ex = (ex / chip) * chip;
			}
		}
		else if (dm < chip)
		{
			// Adding chip-1 and then truncating rounds up to the next multiple.
			ex = ex + chip - 1;
			ex = (ex / chip) * chip;
		}
		last_x = ex;

		// The vertical offset is applied before snapping, so it shifts which grid line the throw
		// starts from.
		ey += ofsy;
		gy = ey % chip;
		if (gy < 0)
		{
			gy *= -1;
		}

		dm = ((ey / chip) + 1) * chip - ey;
		if (dm < 0)
		{
			dm *= -1;
		}
		if (gy < dm)
		{
			if (gy < chip)
			{
				ey = (ey / chip) * chip;
			}
		}
		else if (dm < chip)
		{
			ey = ey + chip - 1;
			ey = (ey / chip) * chip;
		}
		last_y = ey;


		// With zero tiles of travel, the player slots (0 and 1) and the current bomb character
		// land on the thrower's own position without any map test.
		if (masu == 0)
		{
			if ((num < 2 || (app.bomb_chr_idx != -1 && num == app.bomb_chr_idx)))
			{
				app.throw_chk_pos[0] = app.gchr_x[oya];
				app.throw_chk_pos[1] = app.gchr_y[oya];
				return 1;
			}
		}

		// The walk has masu*6+2 steps, each 60/cel_move_cnt pixels long, and distance is capped at
		// masu*60. For masu 2 that gives 14 steps and a 120-pixel cap. Setting k = i inside the
		// loop ends the walk after the current step.
		k = (masu * 6) + 2;
		for (i = 0; i < k; i++)
		{
			// slide pushes the distance ahead of the step index; steps that slide along a rise are
			// counted this way.
			dist = 60 / cel_move_cnt * (i + slide);
			if (dist >= (masu * 60))
			{
				dist = (masu * 60);
			}
			cur_x = muki_pos_get(app, 0, (short)ex, (sbyte)muki, dist);
			cur_y = muki_pos_get(app, 1, (short)ey, (sbyte)muki, dist);
			res[0] = res[1] = rtn = 0;
			// The two corners come from move_point_tbl for the direction: 0 is the top-left
			// corner, 1 adds the width, 2 adds the height and 3 adds both. The org_ values give
			// the same corner at the last accepted position, which the partial-wall checks compare
			// against.
			for (j = 0; j < 2; j++)
			{
				chk_x = cur_x;
				chk_y = cur_y;
				org_x = last_x;
				org_y = last_y;

				switch (move_point_tbl[muki][j])
				{
					case 1:
						chk_x += size_x;
						org_x += size_x;
						break;
					case 2:
						chk_y += size_y;
						org_y += size_y;
						break;
					case 3:
						chk_x += size_x;
						chk_y += size_y;
						org_x += size_x;
						org_y += size_y;
						break;
				}
				map_x = chk_x / 60;
				map_y = chk_y / 60;
				// If a corner leaves the map before any slide, the whole check fails with -1.
				// After a slide, the walk is only cut short.
				if (chk_x < 0 || chk_y < 0 || map_over_chk(app, num, map_x, map_y))
				{
					if (slide == 0)
					{
						res[j] = err = -1;
						break;
					}
					else
					{
						rtn = -1;
						k = i;
					}
				}
				else
				{
					// The low 12 bits of the map cell hold the attribute. Values above
					// atrWlk[KEY_DIR_6] block the path (-2), unless they are above
					// atrWlk[KEY_DIR_8] and the matching hedge, L-shape or block test returns
					// negative, which clears the block.
					atr[j] = app.map_data[map_x][map_y] & 0xfff;
					if (atr[j] > app.atrWlk[KEY_DIR_6])
					{
						res[j] = -2;
						if (atr[j] > app.atrWlk[KEY_DIR_8])
						{

							if (atr[j] <= app.atrWlk[11])
							{
								if (hedge_hit_chk(app, atr[j], move_point_tbl[muki][j], org_x, org_y, chk_x, chk_y, map_x, map_y) < 0)
								{
									res[j] = 0;
								}
							}
							else if (atr[j] <= app.atrWlk[KEY_DIR_1])
							{
								if (L_hit_chk(app, atr[j], move_point_tbl[muki][j], org_x, org_y, chk_x, chk_y, map_x, map_y) < 0)
								{
									res[j] = 0;
								}
							}
							else if (atr[j] <= app.atrWlk[KEY_DIR_5])
							{
								if (blk_hit_chk(app, atr[j], move_point_tbl[muki][j], cur_x, cur_y, size_x, size_y, map_x, map_y) < 0)
								{
									res[j] = 0;
								}
							}
						}

						if (res[j] < 0)
						{
							k = i;
							rtn = -1;
						}
					}
					// From the second step on, a thrown character stops at another character. It
					// ignores the thrower, ply_sub_num and characters of char_type 1. Indexes 0
					// and 1 stop at any hit.
					if (num >= 2)
					{
						if (i > 0)
						{
							int chr;
							chr = chr_hit_chk_throw(app, num, (short)chk_x, (short)chk_y, 1);
							if (chr >= 0)
							{
								if (chr != oya)
								{
									if (chr != app.ply_sub_num)
									{
										if (app.gchr_char_type[chr] != 1)
										{
											k = i;
											rtn = -2;
										}
									}

								}
							}
						}
					}
					else if (i > 0)
					{
						if (chr_hit_chk_throw(app, num, (short)chk_x, (short)chk_y, 1) >= 0)
						{
							k = i;
							rtn = -2;
						}
					}
					// The tile height is compared with the height that chr_height_set stored for
					// the thrower at the same corner.
					hgt[j] = app.map_dat_height[map_x][map_y] & KEY_DIR_1;

					if (hgt[j] != app.gchr_height[oya][(int)move_point_tbl[muki][j]])
					{
						if (step != 888)
						{
							if (res[j] >= 0 && rtn >= 0)
							{
								// For a rise into attributes from atrWlk[1] to atrWlk[KEY_DIR_6],
								// the object slides (res 99) only on odd directions with at least
								// six steps left; otherwise the walk ends with -3. A rise onto any
								// other tile ends with -4, except for a one-level rise within the
								// first two steps. A one-level rise marks 888.
								step = hgt[j] - app.gchr_height[oya][(int)move_point_tbl[muki][j]];
								if (step > 0)
								{
									if (atr[j] >= app.atrWlk[1])
									{
										if (atr[j] <= app.atrWlk[KEY_DIR_6])
										{
											if (k - i >= 6)
											{
												if ((muki & 1) == 1)
												{
													res[j] = 99;
												}
												else
												{
													k = i;
													rtn = -3;
												}
											}
											else
											{
												k = i;
												rtn = -3;
											}
										}
										else if ((i > 1 || step != 1))
										{
											k = i;
											rtn = -4;
										}
									}
									else if ((i > 1 || step != 1))
									{
										k = i;
										rtn = -4;
									}

									if (step == 1)
									{
										res[j] = 888;
									}
								}
								else
								{
									// For a drop, each time a corner enters a new tile of a
									// different height with fewer than six steps left, the walk
									// ends with -5. The tile is then remembered, the flat run
									// count restarts, and 999 counts this step as flat.
									if (app.oldMapX[j] != map_x || app.oldMapY[j] != map_y)
									{
										if (old_hgt[j] != hgt[j])
										{
											if (k - i < 6)
											{
												k = i;
												rtn = -5;
											}
										}
										app.oldMapX[j] = map_x;
										app.oldMapY[j] = map_y;
										old_hgt[j] = hgt[j];
										flat_cnt = 0;
									}
									res[j] = 999;
								}
							}
						}
					}
				}

			}

			// j is below 2 only after the off-map break, and res[j] is -1 in that case.
			if (j < 2)
			{
				return res[j];
			}

			// lvl drops below atrWlk[KEY_DIR_9] when, on an unblocked step, either corner's
			// attribute is below that value.
			lvl = app.atrWlk[KEY_DIR_9];
			if (rtn >= 0)
			{
				if (atr[0] < app.atrWlk[KEY_DIR_9] || atr[1] < app.atrWlk[KEY_DIR_9])
				{
					lvl = app.atrWlk[KEY_DIR_9] - 1;
				}
			}


			if (rtn >= 0)
			{
				if (res[0] == 888 || res[1] == 888)
				{
					step = 888;
				}
			}

			if (res[0] == 999 || res[1] == 999)
			{
				flat_cnt = flat_cnt + 1;
			}


			// When the two corners sit at different heights near the end of the walk, or both
			// attributes are below atrWlk[KEY_DIR_9], the position falls back to the last accepted
			// one. The walk stops there if lvl is unchanged or a one-level rise was seen, and the
			// rise gives -4.
			if (hgt[0] != hgt[1] && ((k - i < 6) || (atr[0] < app.atrWlk[KEY_DIR_9] && atr[1] < app.atrWlk[KEY_DIR_9])))
			{
				if ((lvl == app.atrWlk[KEY_DIR_9] || step == 888))
				{
					cur_x = last_x;
					cur_y = last_y;
					if (step == 888)
					{
						err = -4;
					}
					break;
				}
			}
			else if (rtn < 0)
			{
				cur_x = last_x;
				cur_y = last_y;
				if (step == 888)
				{
					step = 0;
					err = -4;
					break;
				}
			}
			else if (hgt[0] == hgt[1] && res[0] != 99 && res[1] != 99)
			{
				if (flat_cnt == 0 || flat_cnt >= 6)
				{
					last_x = cur_x;
					last_y = cur_y;
				}
			}

			// For directions 1 and 3, a slide repeats the same index with a larger slide value.
			// The distance keeps growing while one fewer step remains.
			if (res[0] == 99 || res[1] == 99)
			{
				if (muki == 1 || muki == 3)
				{
					slide = slide + 1;
					k = k - 1;
					i = i - 1;
				}
			}
			else
			{
				if (step == 888)
				{
					// After a one-level rise with no slide, the walk is cut to seven steps.
					k = 7;
				}
			}
		}
		if (err < 0)
		{
			return err;
		}
		// If fewer than 60 pixels of steps were walked, the throw has not reached the next tile,
		// so it returns -5.
		if ((k * (60 / cel_move_cnt)) < 60)
		{
			return -5;
		}
		if (cur_x == app.gchr_object_x[oya])
		{
			if (cur_y == app.gchr_object_y[oya])
			{
				return -5;
			}
		}


		app.throw_chk_pos[0] = (short)cur_x;
		app.throw_chk_pos[1] = (short)cur_y;
		return 1;
	}

	/// <summary>
	/// Clears the two remembered corner tiles used by chr_throw_chk_sub and the six ply_act_mov_sub
	/// entries.
	/// </summary>
	void ply_status_init(gameSystem.GameLib app)
	{
		int i;

		for (i = 0; i < 2; i++)
		{
			app.oldMapX[i] = app.oldMapY[i] = 0;
		}
		for (i = 0; i < 6; i++)
		{
			app.ply_act_mov_sub[i] = 0;
		}
	}

	/// <summary>
	/// Returns true for every input.
	/// </summary>
	bool psh_chk(gameSystem.GameLib app, int num)
	{

		bool result;
		result = true;
		return result;

	}

	/// <summary>
	/// Scans from the first index to the last and includes characters of move_type 9.
	/// </summary>
	public int chr_hit_chk(gameSystem.GameLib app, int num, short x, short y, int mod)
	{
		return chr_hit_chk_sub(app, num, x, y, mod, 0, -1);
	}
	/// <summary>
	/// Scans from the last index to the first and skips characters of move_type 9.
	/// </summary>
	int chr_hit_chk_throw(gameSystem.GameLib app, int num, short x, short y, int mod)
	{
		return chr_hit_chk_sub(app, num, x, y, mod, 1, -1);
	}
	/// <summary>
	/// Returns the first index i whose box contains point (x, y) after the exclusions below, or -1.
	/// chk_mode 1 scans backward. A num of move_type 11 only tests indexes 1 and 0. When lim is 1,
	/// the screen, life and flag filter is skipped.
	/// </summary>
	int chr_hit_chk_sub(gameSystem.GameLib app, int num, short x, short y, int mod, int chk_mode, int not_chk)
	{
		int i;
		int fwd, start, end, step, lim;

		fwd = 1;

		if (chk_mode == 1)
		{
			fwd = 0;
		}



		if (fwd == 0)
		{
			start = app.eveChrCnt - 1;
			end = 0;
			step = -1;
			lim = start;
		}
		else
		{
			start = 0;
			end = app.eveChrCnt - 1;
			step = 1;
			lim = end;
		}

		if (app.gchr_move_type[num] == 11)
		{
			start = 1;
			end = 0;
			step = -1;
			lim = start;
		}

		for (i = start; step > 0 ? i <= end : i >= end; i += step)
		{
			if (i == not_chk)
			{
			}
			else
			{
				if (app.gchr_move_type[i] == 9)
				{
					if (chk_mode != 0)
					{
						continue;
					}
				}
				// These checks always exclude num itself and ply_act_num. They also exclude the
				// pairs of partner and player and of NPC and player. ply_sub_num is tested only
				// when num has move_type 5 or char_type 4, or when mod is neither 0 nor 2 and bit
				// 2 of scr_hensu[3700] is set.
				if (i == num || i == app.ply_act_num)
				{
				}
				else if (num == app.ply_sub_num && i == app.plyIdx)
				{
				}
				else if (ply_npc_chk(app) != 0 && ply_npc_get(app) == i && num == app.plyIdx)
				{
				}

				else if (i == app.ply_sub_num && app.gchr_move_type[num] != 5 && app.gchr_char_type[num] != 4 && (mod == 0 || mod == 2 || (app.scr_hensu[3700] & 2) == 0))
				{
				}
				else
				{
					// While num has flag 131072, its gchr_bur_chr partner is skipped. If num has
					// flg2 bit 128, every candidate is skipped.
					if ((app.gchr_flg[num] & 131072) == 0 || app.gchr_bur_chr[num] != i)
					{
						if ((app.gchr_flg2[num] & 128) == 0)
						{
							if (lim != 1)
							{
								if (chk_scr_area(app, i,
									app.gchr_x[i],
									app.gchr_y[i],
									KEY_ALL_WORK_IDX, 0) == false
								|| gchr_chk_life(app, i) == false
								|| (app.gchr_flg[i] & KEY_DIR_18) != 0
								|| (app.gchr_flg2[i] & 128) != 0)
								{
									continue;
								}
							}
						}
						else
						{
							continue;
						}


						int tmp_x, tmp_y;
						tmp_x = tmp_y = 0;
						// For a mover of type 9, bos_correc_pos gives a second probe point 60
						// pixels back along the axis of motion, and a hit on that point also
						// counts. A result of 0 means there is no second point.
						if (app.gchr_move_type[num] == 9)
						{
							tmp_x = bos_correc_pos(app, num, 0, x);
							tmp_y = bos_correc_pos(app, num, 1, y);

							if (tmp_x != 0)
							{
								if (tmp_x >= app.gchr_x[i] && tmp_x < app.gchr_x[i] + app.gchr_atr_size_x[i] && y >= app.gchr_y[i] && y < app.gchr_y[i] + app.gchr_atr_size_y[i])
								{
									break;
								}
							}
							else if (tmp_y != 0)
							{
								if (x >= app.gchr_x[i] && x < app.gchr_x[i] + app.gchr_atr_size_x[i] && tmp_y >= app.gchr_y[i] && tmp_y < app.gchr_y[i] + app.gchr_atr_size_y[i])
								{
									break;
								}
							}
						}

						// Solid types count when the point is inside the box. If either character
						// has the SYS_KEY_BUTTON_OFF flag, at least one pair among their four
						// corner heights must also match. Then the hit needs an image, char_type 3
						// or 10, or a tile that nul_floor_chk reports.
						if (app.gchr_char_type[i] != 2 && app.gchr_char_type[i] != 9 && app.gchr_char_type[i] != 11 && app.gchr_char_type[i] != KEY_DIR_SC_UP)
						{
							if (x >= app.gchr_x[i] && x < app.gchr_x[i] + app.gchr_atr_size_x[i] && y >= app.gchr_y[i] && y < app.gchr_y[i] + app.gchr_atr_size_y[i])
							{
								bool lh = false;

								if ((app.gchr_flg2[num] & SYS_KEY_BUTTON_OFF) != 0 || (app.gchr_flg2[i] & SYS_KEY_BUTTON_OFF) != 0)
								{
									for (int b1 = 0; b1 < 4; b1++)
									{
										for (int b2 = 0; b2 < 4; b2++)
										{
											if (app.gchr_height[num][b1] == app.gchr_height[i][b2])
											{
												lh = true;
											}
										}
									}
								}
								else
								{
									lh = true;
								}

								if (lh == true)
								{
									if (app.gchr_image_num[i] != 0 || app.gchr_char_type[i] == 3 || app.gchr_char_type[i] == 10 || nul_floor_chk(app, app.gchr_x[i], app.gchr_y[i]))
									{

										break;
									}
								}

							}
						}
						else if (app.gchr_char_type[num] == 1 && mod == 2)
						{
							if ((app.gchr_char_type[i] == 2 || app.gchr_char_type[i] == 9 || app.gchr_char_type[i] == 11 || app.gchr_char_type[i] == KEY_DIR_SC_UP))
							{
								if ((x >= app.gchr_x[i] && x < app.gchr_x[i] + app.gchr_atr_size_x[i] && y >= app.gchr_y[i] && y < app.gchr_y[i] + app.gchr_atr_size_y[i]))
								{
									break;
								}
							}
						}
					}
				}

			}
		}

		// A forward scan that finds nothing leaves i at end+1, so it is turned into -1. A backward
		// scan already ends at -1.
		if (step > 0 && i > end)
		{
			i = -1;
		}

		// In this state the player only collides with characters of char_type 10.
		if (app.air_ship_ofy > 0 && num == app.plyIdx && app.scr_flg[KEY_DIR_23] == 2)
		{
			if (i >= 0 && app.gchr_char_type[i] == 10)
			{
				return i;
			}
			else
			{
				return -1;
			}
		}

		return i;

	}

	/// <summary>
	/// Tests num's box, moved to (x, y), for overlap with every live, solid character. It skips
	/// num, ply_act_num and ply_sub_num, and returns -1 when there is no overlap. The comparisons
	/// are strict, so touching edges do not count: a 60-wide box at 0 and another at 60 give 60
	/// &gt; 60, which is false.
	/// </summary>
	int chr_hit_chk2(gameSystem.GameLib app, int num, int x, int y)
	{
		int i;
		int x2, y2;

		x2 = x + app.gchr_atr_size_x[num];
		y2 = y + app.gchr_atr_size_y[num];


		for (i = app.eveChrCnt - 1; i >= 0; i--)
		{
			int bx2, by2, bx3, by3;

			if (i == num || i == app.ply_act_num || i == app.ply_sub_num)
			{
				continue;
			}

			bx2 = x2;
			by2 = y2;

			if (gchr_chk_life(app, i) == false
				|| (app.gchr_flg[i] & KEY_DIR_18) != 0
				|| app.gchr_char_type[i] == 2 || app.gchr_char_type[i] == 9 || app.gchr_char_type[i] == 11 || app.gchr_char_type[i] == KEY_DIR_SC_UP)
			{
				continue;
			}


			bx3 = app.gchr_x[i] + app.gchr_atr_size_x[i];
			by3 = app.gchr_y[i] + app.gchr_atr_size_y[i];


			if (x < bx3 && bx2 > app.gchr_x[i])
			{
				if (y < by3 && by2 > app.gchr_y[i])
				{
					break;
				}
			}

		}


		return i;


	}

	/// <summary>
	/// Tests a 60x60 box at (x, y) against the 60x60 box of each live character whose image is 56
	/// to 61. It scans from the last index and returns the first overlap, or -1. Unlike
	/// chr_hit_chk3, it does not look at the KEY_DIR_18 flag or the character type.
	/// </summary>
	public int chr_box_hit_chk(gameSystem.GameLib app, int num, int x, int y)
	{
		int i;
		int x1, y1;
		int x2, y2;
		int bk, tmp, tmp2;

		bk = 0;

		x1 = x2 = x;
		y1 = y2 = y;

		x2 += 60;
		y2 += 60;

		tmp = 0;
		for (i = app.eveChrCnt - 1; i >= 0; i--)
		{
			if (i == num || i == app.ply_act_num || i == app.ply_sub_num)
			{
				continue;
			}

			bk = 0;
			tmp2 = 0;
			x1 = x;
			y1 = y;

			x2 = x + 60; y2 = y + 60;

			if (gchr_chk_life(app, i))
			{
				switch (app.gchr_image_num[i])
				{
					case 56:
					case 57:
					case 58:
					case 59:
					case 60:
					case 61:
						bk = 1;
						break;
				}
				if (bk != 0)
				{

					tmp = app.gchr_x[i] + 60;
					tmp2 = app.gchr_y[i] + 60;

					if (x1 < tmp && x2 > app.gchr_x[i])
					{
						if (y1 < tmp2 && y2 > app.gchr_y[i])
						{
							return i;
						}
					}
				}

			}
		}

		return -1;
	}

	/// <summary>
	/// This works like chr_hit_chk2 but treats both boxes as 60x60 instead of using the stored
	/// sizes.
	/// </summary>
	public int chr_hit_chk3(gameSystem.GameLib app, int num, int x, int y)
	{
		int i;
		int x1, y1;
		int x2, y2;

		x1 = x2 = x;
		y1 = y2 = y;

		x2 += 60;
		y2 += 60;


		for (i = app.eveChrCnt - 1; i >= 0; i--)
		{
			int bx2, by2, bx3, by3;

			if (i == num || i == app.ply_act_num || i == app.ply_sub_num)
			{
				continue;
			}

			bx2 = x2;
			by2 = y2;

			if (gchr_chk_life(app, i) == false
				|| (app.gchr_flg[i] & KEY_DIR_18) != 0
				|| app.gchr_char_type[i] == 2 || app.gchr_char_type[i] == 9 || app.gchr_char_type[i] == 11 || app.gchr_char_type[i] == KEY_DIR_SC_UP)
			{
				continue;
			}


			bx3 = app.gchr_x[i] + 60;
			by3 = app.gchr_y[i] + 60;


			if (x1 < bx3 && bx2 > app.gchr_x[i])
			{
				if (y1 < by3 && by2 > app.gchr_y[i])
				{
					break;
				}
			}

		}


		return i;


	}

	/// <summary>
	/// Returns chk when the distance between the two box centres, from sub_dis_get, is at most the
	/// average of the two widths scaled by par percent; otherwise it returns -1. For widths 60 and
	/// 40 at par 80, the limit is 50*80/100 = 40.
	/// </summary>
	int chr_area_hit_chk(gameSystem.GameLib app, int num, int x, int y, int chk, int par)
	{
		int i;
		int dis, x2, y2, tmp;

		i = -1;

		if (gchr_chk_life(app, chk))
		{
			if ((app.gchr_flg[chk] & KEY_DIR_18) == 0 && app.gchr_char_type[chk] != 2 && app.gchr_char_type[chk] != 9 && app.gchr_char_type[chk] != 11 && app.gchr_char_type[chk] != KEY_DIR_SC_UP)
			{
				tmp = (app.gchr_atr_size_x[num] + app.gchr_atr_size_x[chk]) / 2;
				tmp = (tmp * par / 100);

				x += app.gchr_atr_size_x[num] / 2;
				y += app.gchr_atr_size_y[num] / 2;
				x2 = app.gchr_x[chk] + app.gchr_atr_size_x[chk] / 2;
				y2 = app.gchr_y[chk] + app.gchr_atr_size_y[chk] / 2;

				dis = sub_dis_get(app, x, y, x2, y2);



				if (dis <= tmp)
				{
					i = chk;
				}
			}
		}

		return i;
	}

	/// <summary>
	/// Runs only when the player's ply_fmov values equal its gchr position times 65536. A player
	/// slot is tested if it is plyIdx, or if both slots qualify through scrIdx 0 or 1 and bit 2 of
	/// scr_hensu[3700]. Each slot that touches sets bit 1+i in flg.
	/// </summary>
	void switch_on_chr_chk(gameSystem.GameLib app, int num)
	{
		int i;
		int flg;
		int flg_idx, chk;
		int scrIdx;
		int par, x, y;

		flg = 0;
		chk = 0;

		flg_idx = 6;
		scrIdx = app.scr_hensu[269 + app.ply_sub_num];
		x = app.gchr_x[app.plyIdx] * 65536;
		y = app.gchr_y[app.plyIdx] * 65536;



		if (app.ply_fmov_x[app.plyIdx] == x && app.ply_fmov_y[app.plyIdx] == y)
		{
			for (i = 0; i < 2; i++)
			{
				if (i == app.plyIdx ||
					(scrIdx >= 0 && scrIdx < 2 && (app.scr_hensu[3700] & 2) != 0))
				{
					par = KEY_DIR_ANA_ALL;
					// A slot already pressed, with its bit set in scr_flg[6], is tested at radius
					// percentage 80 instead of KEY_DIR_ANA_ALL.
					if ((app.scr_flg[flg_idx] & 1 << (1 + i)) != 0)
					{
						par = 80;
					}

					if (chr_area_hit_chk(app, num, app.gchr_x[num], app.gchr_y[num], i, par) != -1)
					{
						flg |= 1 << (1 + i);
					}
					chk = 1;
				}
			}
		}

		if (chk != 0)
		{
			int tmp;

			tmp = -1;

			// The event fires only when scr_flg[6] changes between zero and nonzero; a change from
			// one nonzero pattern to another fires nothing.
			if (app.scr_flg[flg_idx] == 0)
			{
				if (flg != 0)
				{
					tmp = num;
				}
			}
			else if (flg == 0)
			{
				tmp = num;
			}
			app.scr_flg[flg_idx] = (sbyte)flg;


			if (tmp != -1)
			{

				app.scr_hensu[KEY_DIR_SC_DN] = 1;
				Scr_event_go_chk(app, (short)num);
			}
		}
	}

	/// <summary>
	/// Setting KEY_DIR_2 makes both bomb_chr_think and tbox_tmp_think return at once from then on.
	/// </summary>
	void bomb_mag_reset(gameSystem.GameLib app, int num)
	{
		app.gchr_flg[num] &= ~0x10000;
		app.gchr_flg[num] |= KEY_DIR_2;
	}


	void bomb_chr_think(gameSystem.GameLib app, int num)
	{
		if ((app.gchr_flg[num] & KEY_DIR_2) != 0)
		{
			return;
		}

		int tama_idx, i, j;
		int spd;
		int tmp_flg, idx;

		tmp_flg = 0;

		idx = -1;

		// The blast happens only while bit 0x10000 is clear and no ply_act_num is active.
		// Otherwise nothing is reset, and the check repeats on the next call.
		if ((app.gchr_flg[num] & 0x10000) == 0 && app.ply_act_num == -1)
		{
			idx = app.plyIdx;
			tmp_flg = USER_KEY_BUTTON_MAX;
		}

		if (idx != -1)
		{
			int mod, sx, sy;
			int num_j = 0;
			i = 0;
			// Each row of mag_bom_tbl[0] holds an x offset from the centre, a y offset, a passed
			// value, an angle and a speed, and a row whose first value is -1 ends the table. Rows
			// after the first wait 4 before moving.
			for (j = 0; mag_bom_tbl[i][j][0] != -1; j++)
			{
				sx = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2 + mag_bom_tbl[i][j][0];
				sy = app.gchr_y[num] + app.gchr_atr_size_y[num] / 2 + mag_bom_tbl[i][j][1];
				mod = tmp_flg | 0x50608;

				tama_idx = time_tama_make(app, (short)sx, (short)sy, KEY_ALL_WORK_IDX, KEY_ALL_WORK_IDX, app.gchr_str[num], mag_bom_tbl[i][j][2], mod);

				if (tama_idx != -1)
				{
					app.tama_efe[tama_idx] = 11;
					app.tama_img[tama_idx] = KEY_DIR_19;
					app.tama_img_pat[tama_idx] = 395;
					app.tama_ofs_chr[tama_idx] = -1;
					if (j != 0)
					{
						app.tama_wait[tama_idx] = 4;
					}
					app.tama_deg[tama_idx] = mag_bom_tbl[i][j][3];
					spd = mag_bom_tbl[i][j][4];
					// A speed of 0 becomes 1; any other speed is multiplied by KEY_DIR_18.
					if (spd == 0)
					{
						spd = 1;
					}
					else
					{
						spd = spd * KEY_DIR_18;
					}
					app.tama_spd[tama_idx] = spd;
					tama_spd_set(app, tama_idx, app.tama_deg[tama_idx], app.tama_spd[tama_idx]);

					// The sound and screen effect play once, on the first shot that is created.
					if (num_j == 0)
					{
						snd_req_sub(app, KEY_DIR_17, 1);
						efe_set(app, 7, 10, 0, 0, 0);
						num_j = 1;
					}
				}
			}
			bomb_mag_reset(app, num);
		}
	}

	void tbox_tmp_think(gameSystem.GameLib app, int num)
	{
		if ((app.gchr_flg[num] & KEY_DIR_2) != 0)
		{
			return;
		}

		// Each call lowers the counter and clears bit 0x0020. For counts 4, 2 and 0 it sets
		// KEY_DIR_18, and at 0 it also sets KEY_DIR_2, which ends the countdown. The flag is never
		// cleared here.
		if (app.gchr_think_cnt[num] > 0)
		{
			app.gchr_think_cnt[num]--;
			app.gchr_flg[num] &= ~0x0020;
			if (app.gchr_think_cnt[num] < 6 && (app.gchr_think_cnt[num] & 1) == 0)
			{
				app.gchr_flg[num] |= KEY_DIR_18;
			}
			if (app.gchr_think_cnt[num] == 0)
			{
				app.gchr_flg[num] |= KEY_DIR_2;
			}
		}
	}

	/// <summary>
	/// Returns true when the tile under the pixel is outside the range atrWlk[KEY_DIR_7] to
	/// atrWlk[3]. The map index is not bounds-checked, so the pixel must lie on the map.
	/// </summary>
	bool nul_floor_chk(gameSystem.GameLib app, int x, int y)
	{

		int map_x, map_y;
		int i;

		map_x = x / 60;
		map_y = y / 60;

		i = app.map_data[map_x][map_y] & 0xfff;

		if (i >= app.atrWlk[KEY_DIR_7] && i <= app.atrWlk[3])
		{
			return false;
		}
		else
		{
			return true;
		}

	}

	/// <summary>
	/// Returns the index of a live character of move_type 5 that num's probe point falls on, or -1.
	/// The probe is at the horizontal centre plus ofsx. Vertically it is at the top plus ofsy when
	/// ofsy is negative; otherwise it is one step above the feet plus ofsy.
	/// </summary>
	int mov_flo_dis_chk(gameSystem.GameLib app, int num, int ofsx, int ofsy)
	{
		int j;
		int chk_x, size_x, chk_y, foot_y, size_y;

		chk_x = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2 + ofsx;

		if (ofsy < 0)
		{
			chk_y = app.gchr_y[num] + ofsy;
			foot_y = -1;
		}
		else
		{
			chk_y = app.gchr_y[num] + (app.gchr_atr_size_y[num] - 60 / cel_move_cnt) + ofsy;
			foot_y = app.gchr_y[num] + app.gchr_atr_size_y[num];
		}

		for (j = app.eveChrCnt - 1; j >= 0; j--)
		{
			if (app.gchr_move_type[j] != 5)
			{
				continue;
			}

			if (gchr_chk_life(app, j) == false)
			{
				continue;
			}

			if (app.plyIdx == num)
			{
				size_x = app.gchr_atr_size_x[j];
				size_y = app.gchr_atr_size_y[j];

				if (chk_x < app.gchr_x[j] || chk_x > app.gchr_x[j] + size_x || chk_y < app.gchr_y[j] || chk_y > app.gchr_y[j] + size_y)
				{
					continue;
				}
				else
				{
					// For the player, the point must be inside the floor's box and the feet within
					// three steps of its bottom, or one step while now_mov_flg is set.
					if (app.now_mov_flg == 0)
					{
						if (foot_y > app.gchr_y[j] + size_y + 60 / cel_move_cnt * 3)
						{
							continue;
						}
						else
						{
							break;
						}
					}
					else
					{
						if (foot_y > app.gchr_y[j] + size_y + 60 / cel_move_cnt * 1)
						{
							continue;
						}
						else
						{
							break;
						}
					}
				}
			}
			else
			{
				if (app.lif_thw_flg == 0)
				{
					size_x = app.gchr_atr_size_x[j];
					size_y = app.gchr_atr_size_y[j];

					if (chk_x < app.gchr_x[j] || chk_x > app.gchr_x[j] + size_x)
					{
						continue;
					}
					else
					{
						if (num == app.plyIdx ||
							num == app.ply_sub_num)
						{
							// With no offset, ply_sub_num's tolerance depends on the half it is
							// in: in the upper half, the point one step lower must be inside the
							// floor; in the lower half, the point one step higher must lie within
							// the top half plus two steps.
							if (ofsy == 0 && ofsx == 0)
							{
								if (chk_y <= app.gchr_y[j] + size_y / 2)
								{
									if (chk_y + 60 / cel_move_cnt >= app.gchr_y[j] && chk_y + 60 / cel_move_cnt <= app.gchr_y[j] + size_y)
									{
										break;
									}
									else
									{
										continue;
									}
								}
								else
								{
									if (chk_y - 60 / cel_move_cnt >= app.gchr_y[j] && chk_y - 60 / cel_move_cnt <= app.gchr_y[j] + size_y / 2 + 60 / cel_move_cnt * 2)
									{
										break;
									}
									else
									{
										continue;
									}
								}
							}
							else
							{
								if (chk_y + 60 / cel_move_cnt >= app.gchr_y[j] && chk_y + 60 / cel_move_cnt <= app.gchr_y[j] + size_y)
								{
									break;
								}
								else
								{
									continue;
								}
							}
						}
						else
						{
							if (chk_y + 60 / cel_move_cnt >= app.gchr_y[j] && chk_y + 60 / cel_move_cnt <= app.gchr_y[j] + size_y)
							{
								break;
							}
							else
							{
								continue;
							}

						}
					}
				}
				else
				{
					// While lif_thw_flg is set, only char_type 0 can match, and only strictly
					// inside the box. Any other type returns -1 immediately.
					if (app.gchr_char_type[num] == 0)
					{
						size_x = app.gchr_atr_size_x[j];
						size_y = app.gchr_atr_size_y[j];

						if (chk_x > app.gchr_x[j] && chk_x < app.gchr_x[j] + size_x && chk_y > app.gchr_y[j] && chk_y < app.gchr_y[j] + size_y)
						{
							break;
						}
						else
						{
							continue;
						}
					}
					else
					{
						return -1;
					}
				}
			}
		}



		return j;
	}

	/// <summary>
	/// Returns 1 when the tiles under the centre and three-quarters down the box both have
	/// attributes from atrWlk[KEY_DIR_7] to atrWlk[3], and cobweb_pos_chk finds nothing on the
	/// centre tile. It returns 0 during the KEY_DIR_MENU script state or while ply_ent_flg is set.
	/// </summary>
	int map_fal_chk(gameSystem.GameLib app, int num)
	{
		int map_x, map_y, atr, map_y2, atr2;



		if (app.scr_hensu[3] == KEY_DIR_MENU || app.ply_ent_flg != 0)
		{
			return 0;
		}

		map_x = (app.gchr_x[num] + app.gchr_atr_size_x[num] / 2) / 60;
		map_y = (app.gchr_y[num] + app.gchr_atr_size_y[num] / 2) / 60;

		atr = map_hit_get(app, num, map_x, map_y);

		if (atr >= app.atrWlk[KEY_DIR_7] && atr <= app.atrWlk[3])
		{
			map_y2 = (app.gchr_y[num] + app.gchr_atr_size_y[num] * 3 / 4) / 60;
			atr2 = map_hit_get(app, num, map_x, map_y2);

			if (atr2 < app.atrWlk[KEY_DIR_7] || atr2 > app.atrWlk[3])
			{
				return 0;
			}
			else if (cobweb_pos_chk(app, (map_x * 60), (map_y * 60)) != -1)
			{
				return 0;
			}

			return 1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// With mod 0, it probes the centre of the box one move ahead. It returns spd when that tile's
	/// attribute is above atrWlk[3] and at most atrWlk[5], and spd/2 otherwise, so 5 becomes 2.
	/// With mod 1, it probes the leading edge and returns spd unchanged unless the attribute is
	/// above atrWlk[3].
	/// </summary>
	int mov_srp_chk(gameSystem.GameLib app, int num, int spd, int mod)
	{
		int atr, pos_x, pos_y, map_x2, map_y2, muki;

		if (mod == 0)
		{
			muki = app.gchr_move_muki[num];
		}
		else
		{
			muki = app.gchr_muki[num];
		}

		pos_x = muki_pos_get2(app, 0, app.gchr_x[num], (sbyte)muki, spd);
		pos_y = muki_pos_get2(app, 1, app.gchr_y[num], (sbyte)muki, spd);

		// These one-pixel nudges for some directions move the probe back across a tile edge that
		// the box reaches exactly.
		if (mod == 0)
		{
			if (muki == 1 || muki == 5 || muki == 4)
			{
				pos_y--;
			}
			if (muki == 2 || muki == 5 || muki == 6)
			{
				pos_x--;
			}
			if (muki == 4)
			{
				pos_x++;
			}

			map_x2 = pos_x + app.gchr_atr_size_x[num] / 2;
			map_y2 = pos_y + app.gchr_atr_size_y[num] / 2;
		}
		else
		{
			if ((muki & 1) == 0)
			{
				pos_y += app.gchr_atr_size_y[num] / 2;
			}
			else
			{
				pos_x += app.gchr_atr_size_x[num] / 2;
			}
			if (muki == 0)
			{
				pos_x += app.gchr_atr_size_x[num] - 1;
			}
			if (muki == 3)
			{
				pos_y += app.gchr_atr_size_y[num] - 1;
			}
			map_x2 = pos_x;
			map_y2 = pos_y;
		}
		map_x2 /= 60;
		map_y2 /= 60;

		atr = app.map_data[map_x2][map_y2] & 0x20ff;

		if (mod == 0)
		{
			if (atr > app.atrWlk[3] && atr <= app.atrWlk[5])
			{
				return spd;
			}
		}
		else
		{
			if (atr > app.atrWlk[3])
			{
				// The speed is replaced with the distance to the tile grid on the axis of motion.
				// For x 130 that is 10; for directions 0 and 3 it becomes 60-10 = 50, the distance
				// to the next line. An aligned position gives 0.
				if ((muki & 1) == 0)
				{
					spd = app.gchr_x[num] / 60 * 60 - app.gchr_x[num];
				}
				else
				{
					spd = app.gchr_y[num] / 60 * 60 - app.gchr_y[num];
				}

				if (spd < 0)
				{
					spd *= -1;
				}

				if (muki == 0 || muki == 3)
				{
					if (spd > 0)
					{
						spd = 60 - spd;
					}
				}

			}
			return spd;
		}

		return spd / 2;
	}

	/// <summary>
	/// Returns pos-60 when the character moves along the tested axis (odd move_muki for x, even for
	/// y) and pos is past its x or y; otherwise 0.
	/// </summary>
	int bos_correc_pos(gameSystem.GameLib app, int num, int cod, int pos)
	{
		int tmp = 0;
		if (cod == 0)
		{
			if ((app.gchr_move_muki[num] & 1) == 1)
			{
				if (pos - app.gchr_x[num] > 0)
				{
					tmp = pos - 60;
				}
			}

		}
		else if (cod == 1)
		{
			if ((app.gchr_move_muki[num] & 1) == 0)
			{
				if (pos - app.gchr_y[num] > 0)
				{
					tmp = pos - 60;
				}

			}
		}

		return tmp;
	}

	/// <summary>
	/// Stores the tile height under each corner of the object box in gchr_height[num], in the order
	/// top-left, top-right, bottom-left, bottom-right. A corner off the map keeps its old value,
	/// and the SYS_KEY_BUTTON_MOVE_END flag skips the update.
	/// </summary>
	void chr_height_set(gameSystem.GameLib app, int num)
	{
		int i, x, y, size_x, size_y;

		if ((app.gchr_flg2[num] & SYS_KEY_BUTTON_MOVE_END) != 0)
		{
			return;
		}

		size_x = app.gchr_atr_size_x[num] - 1;
		size_y = app.gchr_atr_size_y[num] - 1;

		for (i = 0; i < 4; i++)
		{
			x = app.gchr_object_x[num];
			y = app.gchr_object_y[num];
			switch (i)
			{
				case 1:
					x += size_x;
					break;
				case 2:
					y += size_y;
					break;
				case 3:
					x += size_x;
					y += size_y;
					break;
			}

			x /= 60;
			y /= 60;
			if (x < 0 ||
				x >= app.map_size_x ||
				y < 0 ||
				y >= app.map_size_y)
			{
			}
			else
			{
				app.gchr_height[num][i] = (sbyte)(app.map_dat_height[x][y] & KEY_DIR_1);
			}

		}
	}

	/// <summary>
	/// For mod 0, sums map_flo_max_tbl[map] over the first pla entries; pla 0 or any other mod
	/// gives 0.
	/// </summary>
	int get_map_item_num2(gameSystem.GameLib app, int map, int pla, int mod)
	{
		int i, tmp;
		tmp = 0;
		for (i = 0; i < pla; i++)
		{
			switch (mod)
			{
				case 0:
					tmp += map_flo_max_tbl[map][i];
					break;
			}
		}

		return tmp;
	}

	/// <summary>
	/// Only the slot ids and the count are cleared. The position, image and direction entries are
	/// overwritten when sp_chr_req adds a slot.
	/// </summary>
	void sp_chr_init(gameSystem.GameLib app)
	{
		int i;
		for (i = 0; i < KEY_DIR_6; i++)
		{
			app.scr_hensu[3780 + i] = 0;
		}
		app.scr_hensu[3736] = 0;
	}

	/// <summary>
	/// If num already owns a slot, its position, image and direction are restored from the slot.
	/// Otherwise a new slot records the current object position, image and direction, provided
	/// fewer than KEY_DIR_6 slots are in use. The image and direction keep only their low byte.
	/// </summary>
	void sp_chr_req(gameSystem.GameLib app, int num)
	{
		int idx;
		int max, i;


		idx = 0;
		max = app.scr_hensu[3736];
		for (i = 0; i < max; i++)
		{
			idx = i;
			if (app.scr_hensu[3780 + idx] == num)
			{
				app.gchr_x[num] =
				app.gchr_object_x[num] = app.scr_hensu[3740 + idx];
				app.gchr_y[num] =
				app.gchr_object_y[num] = app.scr_hensu[3760 + idx];
				app.gchr_image_num[num] = (sbyte)(app.scr_hensu[3800 + idx] & 0xff);
				app.gchr_move_muki[num] =
				app.gchr_muki[num] = (sbyte)(app.scr_hensu[3820 + idx] & 0xff);
				break;
			}
		}
		if (i == max && i < KEY_DIR_6)
		{
			idx = i;
			app.scr_hensu[3780 + idx] = (short)num;
			app.scr_hensu[3740 + idx] = app.gchr_object_x[num];
			app.scr_hensu[3760 + idx] = app.gchr_object_y[num];
			app.scr_hensu[3800 + idx] = (short)(app.gchr_image_num[num] & 0xff);
			app.scr_hensu[3820 + idx] = (short)(app.gchr_muki[num] & 0xff);

			app.scr_hensu[3736]++;
		}
	}

	/// <summary>
	/// Returns the slot holding num, or -1. An id of 0 is skipped because cleared slots hold 0, so
	/// character 0 is never found.
	/// </summary>
	int sp_chr_idx_get(gameSystem.GameLib app, int num)
	{
		int i, max;
		int idx = -1;


		max = app.scr_hensu[3736];
		for (i = 0; i < max; i++)
		{
			int chr;

			chr = app.scr_hensu[3780 + i];

			if (chr == 0)
			{
				continue;
			}

			if (chr == num)
			{
				idx = i;
				break;
			}
		}

		return idx;
	}


	/// <summary>
	/// Refreshes an existing slot from the character's current gchr position, image and direction;
	/// it does nothing if num has no slot.
	/// </summary>
	void sp_chr_hensu_set(gameSystem.GameLib app, int num)
	{
		int idx;

		idx = sp_chr_idx_get(app, num);
		if (idx >= 0)
		{
			app.scr_hensu[3740 + idx] = app.gchr_x[num];
			app.scr_hensu[3760 + idx] = app.gchr_y[num];
			app.scr_hensu[3800 + idx] = (short)(app.gchr_image_num[num] & 0xff);
			app.scr_hensu[3820 + idx] = (short)(app.gchr_muki[num] & 0xff);
		}
	}
}
