public partial class gameSystem
{
	/// <summary>
	/// Centres a span of siz pixels on xpos inside the visible width, then clamps the left edge so
	/// the view stays between scr_min_x and scr_max_x. For example, with scr_put_dot_size_x 600,
	/// siz 60 and xpos 1000, x becomes 1000 - 270 = 730; if scr_max_x is 1200 it is clamped to 1200
	/// - 600 = 600.
	/// </summary>
	private int gctrl_scroll_base_x_get(GameLib app, int xpos, int siz)
	{
		int x;
		x = xpos - (app.scr_put_dot_size_x - siz) / 2;
		if (x > app.scr_max_x - app.scr_put_dot_size_x)
		{
			x = app.scr_max_x - app.scr_put_dot_size_x;
		}
		else if (x < app.scr_min_x)
		{
			x = app.scr_min_x;
		}
		return (x);
	}
	
	/// <summary>
	/// Vertical counterpart of gctrl_scroll_base_x_get: centres siz pixels on ypos within
	/// scr_put_dot_size_y and clamps to scr_min_y and scr_max_y - scr_put_dot_size_y.
	/// </summary>
	private int gctrl_scroll_base_y_get(GameLib app, int ypos, int siz)
	{
		int y;
		y = ypos - (app.scr_put_dot_size_y - siz) / 2;
		if (y > app.scr_max_y - app.scr_put_dot_size_y)
		{
			y = app.scr_max_y - app.scr_put_dot_size_y;
		}
		else if (y < app.scr_min_y)
		{
			y = app.scr_min_y;
		}
		return (y);
	}
	
	/// <summary>
	/// Moves the camera (scr_x, scr_y) toward its target scr_now + add_scr and then draws one map
	/// layer through gctrl_map_write. put_mode 0 is the ground, 1 to 3 are overlay layers and 999
	/// is the minimap; only modes 0 and 999 move the camera, so the ground pass must run before the
	/// overlay passes of the same frame.
	/// </summary>
	private void  gctrl_scr_map_write(GameLib app, int xpos, int ypos, int put_mode)
	{
		int x, y, ox, oy, alp;
		if (app.map_size_x == 0)
		{
			return ;
		}
		// Drawing happens only for the minimap, when a rewrite is flagged, or on frames where bit
		// 0 of cptDrw is set.
		if (put_mode == 999 || app.map_rewrite_flg != 0 || (app.cptDrw & 1) != 0)
		{
			if (put_mode == 0 || put_mode == 999)
			{
				int absX, absY;
				// x and y keep the signed distance from the current camera to its target; absX and
				// absY hold its size.
				absX = x = app.scr_now_x + app.add_scr_x - app.scr_x;
				absY = y = app.scr_now_y + app.add_scr_y - app.scr_y;
				if (absX < 0)
				{
					absX *= - 1;
				}
				if (absY < 0)
				{
					absY *= - 1;
				}
				// The camera snaps to the target instead of easing while next_sroll_init is
				// non-zero, when scr_x holds -9999, or when the target is more than 300 pixels
				// away on either axis. Each snap uses up one count of next_sroll_init.
				if (app.next_sroll_init != 0 || app.scr_x == - 9999 || absX > 300 || absY > 300)
				{
					app.scr_x = app.scr_now_x + app.add_scr_x;
					app.scr_y = app.scr_now_y + app.add_scr_y;
					if (app.next_sroll_init > 0)
					{
						app.next_sroll_init--;
					}
				}
				else
				{
					// scroll_max_cnt is the largest number of pixels the camera may move on one
					// axis in this call.
					int scroll_max_cnt;
					if (put_mode == 0 && app.scr_flg[KEY_DIR_SC_DN] != 0)
					{
						scroll_max_cnt = 600;
					}
					else
					{
						// Integer division: a cel_move_cnt of 6 gives a step of 10 pixels, doubled
						// to 20 when the player is free to move and running at top speed, holding
						// KEY_DIR_23 or ending a button move.
						scroll_max_cnt = 60 / gameSystem.cel_move_cnt;
						if (app.worpWalk == 0 && !Scr_lock_chk(app) && app.pshChr == - 1)
						{
							if (speed_max_chk(app) != 0 || app.scr_flg[KEY_DIR_23] != 0 || (app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0)
							{
								scroll_max_cnt = (60 / gameSystem.cel_move_cnt) * 2;
							}
						}
					}
					// If the remaining distance plus the work offset fits in one step, the camera
					// lands on the target; otherwise it moves one capped step in the direction
					// given by the sign of x. For example, absX 50, work 0 and a cap of 10 move
					// the camera 10 pixels toward the target.
					if (absX + app.add_scr_x_work <= scroll_max_cnt)
					{
						app.scr_x = app.scr_now_x + app.add_scr_x;
					}
					else
					{
						if (absX + app.add_scr_x_work > scroll_max_cnt)
						{
							absX = scroll_max_cnt - app.add_scr_x_work;
						}
						if (x < 0)
						{
							absX *= - 1;
						}
						app.scr_x += (absX + app.add_scr_x_work);
					}
					if (absY + app.add_scr_y_work <= scroll_max_cnt)
					{
						app.scr_y = app.scr_now_y + app.add_scr_y;
					}
					else
					{
						if (absY + app.add_scr_y_work > scroll_max_cnt)
						{
							absY = scroll_max_cnt - app.add_scr_y_work;
						}
						if (y < 0)
						{
							absY *= - 1;
						}
						app.scr_y += (absY + app.add_scr_y_work);
					}
				}
			}
			// ox and oy offset the whole layer for the screen shake and stay zero unless effect 7
			// is running.
			ox = oy = 0;
			if (put_mode == 0 || put_mode == 1 || put_mode == 2 || put_mode == 3)
			{
				if (app.efe_draw_flg == 7)
				{
					if (app.efe_draw_time > 1)
					{
						// The shake offset cycles through the six rows of shake_pos_tbl as the
						// effect time counts down, and stops on its last tick. The ground pass
						// first fills the whole screen with colour 0, so the strip the shifted map
						// leaves uncovered holds no earlier pixels.
						alp = (app.efe_draw_st_time - app.efe_draw_time) % 6;
						ox = shake_pos_tbl[alp][0];
						oy = shake_pos_tbl[alp][1];
						if (put_mode == 0)
						{
							__setColor(app, 0);
							this.shared_data.fill_tex_no = - 1;
							this._fillRect(- this.screen_ofx, - this.screen_ofy, this.screen_width, this.screen_height);
						}
					}
				}
			}
			// The camera position plus the shake offset becomes the map pixel origin of the layer.
			gctrl_map_write(app, app.map_rewrite_flg, xpos, ypos, app.scr_x + ox, app.scr_y + oy, app.scr_put_size_x, app.scr_put_size_y, put_mode);
		}
	}
	
	/// <summary>
	/// Draws the grid of map cells that covers the view, column by column and row by row. Each
	/// cell's tile comes from map_data_put for the ground and minimap, from map_ex_data for modes 1
	/// and 2, or from map_ex2_data for mode 3; animated and hidden-floor tiles are swapped in, and
	/// the edge cells are drawn only as wide as they show.
	/// </summary>
	private void  gctrl_map_write(GameLib app, int mode, int wx, int wy, int sx, int sy, int sizex, int sizey, int put_mode)
	{
		int x, y, y_bak, wy_bak, sy_bak, itmp, save_flag;
		int i, o, maxX, maxY, minX, minY, rewx, rewy, rewy_bak;
		int wwsizex, wwsizey;
		int dataNo, aniIdx, chgNum, chgNumWk, chgTime = 0;
		int stopData = 9999;
		int sizexbak = sizex;
		int sizeybak = sizey;
		int drw_n = 0;
		int nullDataNo = 0xffff;
		int stopDataTmp = put_mode;
		
		if (app.map_size_x == 0)
		{
			return ;
		}
		// Screen offsets are removed so that drawing coordinates start at the screen origin.
		wx -= this.screen_ofx;
		wy -= this.screen_ofy;
		// sizex and sizey become the right and bottom pixel limits; for example wx 0 and 11 cells
		// give 660.
		sizex = wwsizex = wx + (60 * sizex);
		sizey = wwsizey = wy + (60 * sizey);
		rewx = 60;
		rewy = 60;
		// x and y are the pixel offsets inside the first cell, kept in 0..59 for negative
		// positions as well: sx -70 gives 60 - 10 = 50. rewx and rewy are the visible width and
		// height of that first cell, here 10.
		if (sx < 0)
		{
			x = 60 - ((- sx % 60));
			x %= 60;
		}
		else
		{
			x = sx % 60;
		}
		if (x != 0)
		{
			rewx = 60 - x;
		}
		if (sy < 0)
		{
			y = 60 - ((- sy % 60));
			y %= 60;
		}
		else
		{
			y = sy % 60;
		}
		if (y != 0)
		{
			rewy = 60 - y;
		}
		rewy_bak = rewy;
		// Turns pixels into cell indices, rounding toward negative infinity: -70 gives (-129) / 60
		// = -2, the cell that spans -120..-61.
		if (sx < 0)
		{
			sx = (sx - 59) / 60;
		}
		else
		{
			sx = sx / 60;
		}
		if (sy < 0)
		{
			sy = (sy - 59) / 60;
		}
		else
		{
			sy = sy / 60;
		}
		wy_bak = wy;
		sy_bak = sy;
		y_bak = y;
		// Map bounds in cells; cells outside them get the null tile or nothing.
		minX = app.scr_min_x / 60;
		maxX = app.scr_max_x / 60;
		minY = app.scr_min_y / 60;
		maxY = app.scr_max_y / 60;
		
		__setColor(app, 0);
		
		// For the minimap the pixel limits are divided by mini_map_zoom, so the same cells cover a
		// smaller area.
		if (put_mode == 999)
		{
			sizex /= app.mini_map_zoom;
			sizey /= app.mini_map_zoom;
		}
		// sys_flag_3gs is saved here and restored at the end; the minimap keeps it as 0 or 1, and
		// the other layers force it to 0 while they draw.
		save_flag = shared_data.sys_flag_3gs;
		if (put_mode == 999)
		{
			if (save_flag != 0)
			{
				shared_data.sys_flag_3gs = 1;
			}
			else
			{
				shared_data.sys_flag_3gs = 0;
			}
		}
		else
		{
			shared_data.sys_flag_3gs = 0;
			// stopDataTmp maps put_mode onto the animation table layer: 0 and 1 keep their own
			// index, and 2 and 3 share index 2.
			if (stopDataTmp >= 2)
			{
				stopDataTmp = 2;
			}
			drw_n = gctrl_map_png_idx_get(app);
			// Tile animation is used only when scr_flg[139] is zero and the table row for this map
			// and layer does not begin with -1; otherwise stopData stays 9999, which turns
			// animation off.
			if (app.scr_flg[139] == 0 && drw_n >= 0 && drw_n < map_ani_ofs_tbl.Length && map_ani_ofs_tbl[drw_n][stopDataTmp][0][0] != - 1)
			{
				stopData = drw_n;
			}
		}
		// Under zoom the grid grows by half its size in cells on the left and top and by the same
		// amount on the right and bottom: 11 columns give itmp 6, so six extra columns are added
		// on each side.
		if (this.layer_zoom[1] != 1.0f || this.zoom_normal_flg != 0)
		{
			itmp = (sizexbak + 1) / 2;
			wx -= (itmp * 60);
			sx -= itmp;
			sizex += (itmp * 60);
			itmp = (sizeybak + 1) / 2;
			wy -= (itmp * 60);
			sy -= itmp;
			sizey += (itmp * 60);
			wy_bak = wy;
			sy_bak = sy;
		}
		// On the ground layer, out-of-map cells take a tile chosen by the player's stop area from
		// the (area, tile) pairs in map_over_ptn_tbl; if no pair matches, nullDataNo stays 0xffff.
		if (put_mode == 0)
		{
			int stopArea;
			stopArea = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			itmp = 0;
			while (itmp < map_over_ptn_tbl[app.scr_hensu[299]].Length)
			{
				if (map_over_ptn_tbl[app.scr_hensu[299]][itmp] == stopArea)
				{
					nullDataNo = map_over_ptn_tbl[app.scr_hensu[299]][itmp + 1];
					break;
				}
				itmp += 2;
			}
		}
		// set_tex_pofs(0.5f) is in effect only for the tile loop and is reset to 0 after it.
		this.set_tex_pofs(0.5f);
		i = wx;
		while (i < sizex)
		{
			// Every column restarts the row walk from the saved top row, offset and first-row
			// height.
			sy = sy_bak;
			y = y_bak;
			rewy = rewy_bak;
			o = wy_bak;
			while (o < sizey)
			{
				// Out-of-map cells draw nothing on the overlay layers (-1), while the ground and
				// the minimap use nullDataNo.
				if (sy < minY || sy >= maxY || sx < minX || sx >= maxX)
				{
					if (put_mode == 1 || put_mode == 2 || put_mode == 3)
					{
						dataNo = - 1;
					}
					else
					{
						dataNo = nullDataNo;
					}
				}
				else
				{
					if (put_mode == 1 || put_mode == 2)
					{
						// Overlay tiles keep only their low 8 bits, and -1 stays as the empty
						// marker.
						dataNo = app.map_ex_data[sx][sy];
						if (dataNo != - 1)
						{
							dataNo &= 0xff;
						}
					}
					else if (put_mode == 3)
					{
						dataNo = app.map_ex2_data[sx][sy];
						if (dataNo != - 1)
						{
							dataNo &= 0xff;
						}
					}
					else
					{
						// Ground tiles keep their low 16 bits. While scr_hensu[1096] is positive,
						// the first tile of the kakusi_yuka_tbl pair for this map is drawn as the
						// second one.
						dataNo = (int) app.map_data_put[sx][sy] & 0xffff;
						if (app.scr_hensu[1096] > 0 && dataNo == kakusi_yuka_tbl[drw_n][0])
						{
							dataNo = kakusi_yuka_tbl[drw_n][1];
						}
					}
				}
				// A cell still at 0xffff falls back to the map's null-parts tile, masked to 8
				// bits.
				if (dataNo == 0xffff)
				{
					dataNo = map_null_parts_idx_tbl[app.null_parts_map_num] & 0xff;
				}
				if (dataNo == 0xffff)
				{
					if (put_mode == 0)
					{
						drawImageMap(app, - 1, i, o, x, y, rewx, rewy);
					}
					else if (put_mode == 999)
					{
						drawImageMapSml(app, - 1, i, o, x, y, rewx, rewy);
					}
				}
				else
				{
					if (put_mode != 999)
					{
						if (stopData != 9999)
						{
							// Each animation entry holds a base tile, a frame time and then the
							// other frames, so chgNum counts the base plus those frames. The frame
							// is (sysTim / chgTime) % chgNum; frame 0 keeps the base tile and
							// frame k takes element 2 + k - 1. For example, the entry {5, 10, 6,
							// 7} at sysTim 25 gives frame 2, so tile 7 is drawn.
							for (aniIdx = 0; aniIdx < map_ani_ofs_tbl[stopData][stopDataTmp].Length; aniIdx++)
							{
								chgNum = map_ani_ofs_tbl[stopData][stopDataTmp][aniIdx].Length - 2 + 1;
								chgNumWk = map_ani_ofs_tbl[stopData][stopDataTmp][aniIdx][0];
								chgTime = map_ani_ofs_tbl[stopData][stopDataTmp][aniIdx][1];
								if (chgNumWk == dataNo)
								{
									chgNumWk = (app.sysTim / chgTime) % chgNum;
									if (chgNumWk != 0)
									{
										dataNo = map_ani_ofs_tbl[stopData][stopDataTmp][aniIdx][2 + chgNumWk - 1];
										break;
									}
								}
							}
						}
					}
					// The ground and the minimap draw every cell; the overlay layers draw only
					// in-map cells that hold a tile.
					if (put_mode == 0)
					{
						drawImageMap(app, dataNo, i, o, x, y, rewx, rewy);
					}
					else if (put_mode == 999)
					{
						drawImageMapSml(app, dataNo, i, o, x, y, rewx, rewy);
					}
					else if (sx >= 0 && sy >= 0 && dataNo != - 1)
					{
						// The threshold map_kabuse_start_tbl * KEY_DIR_3 splits map_ex_data in
						// two: mode 1 draws tiles at or above it and mode 2 draws tiles below it,
						// while mode 3 draws every map_ex2_data tile.
						if (put_mode == 1 && dataNo >= (map_kabuse_start_tbl[app.null_parts_map_num] * KEY_DIR_3))
						{
							drawImageMapUP(app, dataNo, i, o, x, y, rewx, rewy);
						}
						else if (put_mode == 2 && dataNo < (map_kabuse_start_tbl[app.null_parts_map_num] * KEY_DIR_3))
						{
							drawImageMapUP(app, dataNo, i, o, x, y, rewx, rewy);
						}
						else if (put_mode == 3)
						{
							drawImageMapUP(app, dataNo, i, o, x, y, rewx, rewy);
						}
					}
				}
				// After the first row the offset is 0 and cells are a full 60 pixels high, but the
				// last row is cut so it ends at sizey: o 630 with sizey 660 gives a height of 30.
				y = 0;
				if (put_mode == 999)
				{
					// The minimap moves down by rewy / mini_map_zoom screen pixels, while rewy
					// stays in map pixels, so any overrun is multiplied back by the zoom before it
					// is taken off.
					o += (rewy / app.mini_map_zoom);
					rewy = 60;
					if (o + (60 / app.mini_map_zoom) > sizey)
					{
						chgTime = ((o + (60 / app.mini_map_zoom)) - sizey);
						chgTime *= app.mini_map_zoom;
						rewy -= chgTime;
					}
				}
				else
				{
					o += rewy;
					rewy = 60;
					if (o + 60 > sizey)
					{
						chgTime = (o + 60) - sizey;
						rewy -= chgTime;
					}
				}
				sy++;
			}
			// Column step, with the same first-cell offset, last-cell clipping and minimap scaling
			// as the row step.
			x = 0;
			if (put_mode == 999)
			{
				i += (rewx / app.mini_map_zoom);
				rewx = 60;
				if (i + (60 / app.mini_map_zoom) > sizex)
				{
					chgTime = ((i + (60 / app.mini_map_zoom)) - sizex);
					chgTime *= app.mini_map_zoom;
					rewx -= chgTime;
				}
			}
			else
			{
				i += rewx;
				rewx = 60;
				if (i + 60 > sizex)
				{
					chgTime = (i + 60) - sizex;
					rewx -= chgTime;
				}
			}
			sx++;
		}
		this.set_tex_pofs(0f);
		// Only the ground pass sorts and sends the queued sprite requests here; the overlay passes
		// leave that to their caller.
		if (put_mode == 0)
		{
			SprReqSort(0, shared_data.spr_req_cnt);
			SprReqTrans(0, shared_data.spr_req_cnt, 0);
		}
		shared_data.sys_flag_3gs = save_flag;
	}
	
	/// <summary>
	/// Draws the minimap at (x, y): it saves every camera field of app, builds a view of szx by szy
	/// cells centred on the character v2_scr_chr, draws the ground in mode 99 9 with an instant
	/// camera, marks that character's cell and an optional object, and then restores every saved
	/// field. The camera calls inside it change these app fields, so all of them must be restored
	/// before normal drawing continues.
	/// </summary>
	private void  mini_map_write(GameLib app, int x, int y, int szx, int szy)
	{
		int save_view_x, save_view_y, save_scr_now_x, save_scr_now_y, save_max_x, save_max_y, save_dot_size_x, save_dot_size_y;
		int save_min_x, save_min_y, save_add_x, save_add_y, save_add_x_work, save_add_y_work, save_scr_x, save_scr_y;
		int save_put_size_x, save_put_size_y, save_sroll_init;
		int[] save_v_scr_ofs_x = new int[2];
		int[] save_v_scr_ofs_y = new int[2];
		// No minimap in split-screen mode.
		if (app.scr_hensu[290] != 0)
		{
			return ;
		}
		save_put_size_x = app.scr_put_size_x;
		save_put_size_y = app.scr_put_size_y;
		save_v_scr_ofs_x[0] = app.v2_scr_ofs_x[0];
		save_v_scr_ofs_y[0] = app.v2_scr_ofs_y[0];
		save_v_scr_ofs_x[1] = app.v2_scr_ofs_x[1];
		save_v_scr_ofs_y[1] = app.v2_scr_ofs_y[1];
		save_sroll_init = app.next_sroll_init;
		save_view_x = app.view_x;
		save_view_y = app.view_y;
		save_scr_now_x = app.scr_now_x;
		save_scr_now_y = app.scr_now_y;
		save_dot_size_x = app.scr_put_dot_size_x;
		save_dot_size_y = app.scr_put_dot_size_y;
		save_max_x = app.scr_max_x;
		save_max_y = app.scr_max_y;
		save_min_x = app.scr_min_x;
		save_min_y = app.scr_min_y;
		save_add_x = app.add_scr_x;
		save_add_y = app.add_scr_y;
		save_add_x_work = app.add_scr_x_work;
		save_add_y_work = app.add_scr_y_work;
		save_scr_x = app.scr_x;
		save_scr_y = app.scr_y;
		app.scr_put_size_x = szx;
		app.scr_put_size_y = szy;
		app.scr_put_dot_size_x = szx * 60;
		app.scr_put_dot_size_y = szy * 60;
		app.add_scr_x = app.add_scr_y = 0;
		app.add_scr_x_work = app.add_scr_y_work = 0;
		app.scr_now_x = app.gchr_x[app.v2_scr_chr] - (app.scr_put_dot_size_x / 2);
		app.scr_now_y = app.gchr_y[app.v2_scr_chr] - (app.scr_put_dot_size_y / 2);
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
		gctrl_scroll_base_pos_get(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr]);
		// A next_sroll_init of 1 makes gctrl_scr_map_write snap the camera once instead of easing
		// it; the saved count is put back afterwards.
		app.next_sroll_init = 1;
		gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], 0, 0, app.scr_put_size_x * 60, app.scr_put_size_y * 60, 1);
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
		// sys_2d_ofs moves all map drawing to the minimap position, one pixel up and left, and is
		// cleared again right after the draw.
		shared_data.sys_2d_ofs_x = x - 1;
		shared_data.sys_2d_ofs_y = y - 1;
		gctrl_scr_map_write(app, 0, 0, 999);
		shared_data.sys_2d_ofs_x = 0;
		shared_data.sys_2d_ofs_y = 0;
		SprReqSort(0, shared_data.spr_req_cnt);
		SprReqTrans(0, shared_data.spr_req_cnt, 1);
		int save_fill_tex_no, sx, sy;
		save_fill_tex_no = shared_data.fill_tex_no;
		// The character's cell is placed by its map distance from the camera divided by the zoom:
		// 300 pixels right of the camera at zoom 4 puts it 75 pixels right of x.
		sx = x + ((app.gchr_x[app.v2_scr_chr] - app.scr_x) / app.mini_map_zoom);
		sy = y + ((app.gchr_y[app.v2_scr_chr] - app.scr_y) / app.mini_map_zoom);
		// Bit 2 of sysTim switches every 4 ticks, so the character marker blinks between two
		// colours.
		if ((app.sysTim >> 2 & 1) != 0)
		{
			shared_data.fill_tex_no = - 1;
			__setColor(app, 0xff19e7);
		}
		else
		{
			__setColor(app, 0);
			shared_data.fill_tex_no = - 1;
		}
		_fillRect(sx, sy, 60 / app.mini_map_zoom, 60 / app.mini_map_zoom);
		
		__setColor(app, 0);
		shared_data.fill_tex_no = save_fill_tex_no;
		// The object marker is drawn only on the map numbered scr_hensu[3708]; its cell, from
		// scr_hensu[3709] and [3710], is turned into pixels and drawn only if it overlaps the
		// minimap view.
		if (app.mapNum == app.scr_hensu[3708])
		{
			int px, py, wx, wy, d_wx, d_wy;
			px = app.scr_hensu[3709] * 60;
			py = app.scr_hensu[3710] * 60;
			d_wx = px - app.scr_x;
			d_wy = py - app.scr_y;
			if (d_wx + (60 / app.mini_map_zoom) > 0 && d_wx < app.scr_put_dot_size_x && d_wy + (60 / app.mini_map_zoom) > 0 && d_wy < app.scr_put_dot_size_y)
			{
				wx = x + (d_wx / app.mini_map_zoom);
				wy = y + (d_wy / app.mini_map_zoom);
				mini_map_obj_pos_draw(app, wx, wy, 60 / app.mini_map_zoom);
			}
		}
		app.next_sroll_init = save_sroll_init;
		app.view_x = save_view_x;
		app.view_y = save_view_y;
		app.scr_now_x = save_scr_now_x;
		app.scr_now_y = save_scr_now_y;
		app.scr_put_dot_size_x = save_dot_size_x;
		app.scr_put_dot_size_y = save_dot_size_y;
		app.scr_max_x = save_max_x;
		app.scr_max_y = save_max_y;
		app.scr_min_x = save_min_x;
		app.scr_min_y = save_min_y;
		app.add_scr_x = save_add_x;
		app.add_scr_y = save_add_y;
		app.add_scr_x_work = save_add_x_work;
		app.add_scr_y_work = save_add_y_work;
		app.scr_x = save_scr_x;
		app.scr_y = save_scr_y;
		app.v2_scr_ofs_x[0] = save_v_scr_ofs_x[0];
		app.v2_scr_ofs_y[0] = save_v_scr_ofs_y[0];
		app.v2_scr_ofs_x[1] = save_v_scr_ofs_x[1];
		app.v2_scr_ofs_y[1] = save_v_scr_ofs_y[1];
		app.scr_put_size_x = save_put_size_x;
		app.scr_put_size_y = save_put_size_y;
	}
	
	/// <summary>
	/// Draws one frame of the map for each view. For every view it loads that view's state,
	/// scrolls, draws the ground, the lower overlay, the characters, the upper overlays, markers
	/// and the top objects, and then stores the state back. After that it draws the minimap, the
	/// split-screen divider and the floor number, and flushes the requests.
	/// </summary>
	private void  gctrl_v2_ctrl_draw(GameLib app)
	{
		int i;
		
		this.top_draw_chr_init(app);
		
		// Views run from 0 to scr_hensu[290]; when a second view exists, each view is scrolled
		// over half the screen width.
		for (i = 0; i <= app.scr_hensu[290]; i++)
		{
			app.v2_scr_idx = i;
			app.v2_scr_chr = app.scr_hensu[291 + i];
			v2_scr_push(app, i);
			// Clipping is turned off while the map is zoomed and turned back on after the view is
			// drawn.
			if (this.layer_zoom[1] != 1.0f || this.zoom_normal_flg != 0)
			{
				this.clip_enable_flg = false;
			}
			if (app.scr_hensu[290] == 0)
			{
				gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], 0, 0, this.screen_width, this.screen_height, 0);
			}
			else
			{
				gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], this.screen_width / 2, 0, this.screen_width / 2, this.screen_height, 0);
			}
			// The minimap position is copied into mini_map_posi_w and then reset to -1 once the
			// view is drawn.
			mini_map_posi_w = mini_map_posi;
			if (app.scr_flg[59] == 0)
			{
				// The call order sets the layering: the ground and lower map_ex_data tiles go
				// under the characters, and the upper map_ex_data and map_ex2_data tiles go over
				// them.
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 0);
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 2);
				SprReqSort(0, shared_data.spr_req_cnt);
				SprReqTrans(0, shared_data.spr_req_cnt, 1);
				this.cobweb_draw(app);
				this.char_disp(app);
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 1);
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i], 3);
				this.char_disp_sub(app);
				// The next-position mark appears only when both coordinates are non-negative and
				// ply_next_talk_id is not 9999. Its map position is turned into screen pixels, and
				// its alpha steps through the ten mark_alpha_tbl entries, one every 4 ticks.
				if (app.ply_next_pos_disp_x >= 0 && app.ply_next_pos_disp_y >= 0 && app.ply_next_talk_id != 9999)
				{
					int cx, cy;
					cx = app.ply_next_pos_disp_x - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - this.screen_ofx;
					cy = app.ply_next_pos_disp_y - app.scr_y + app.map_write_ofy - this.screen_ofy;
					draw_ptn_sub2(app, 180, cx, cy + (gameSystem.KEY_DIR_18), 100, 100, 0, 100 - this.mark_alpha_tbl[(app.sysTim / 4) % 10], 100, 0, 0, 0, 0, 0, 0);
				}
				// When sys_flag_3gs is set, the queued requests are flushed with it cleared for
				// that one call and then set again.
				if (shared_data.sys_flag_3gs != 0)
				{
					int save_flag;
					save_flag = shared_data.sys_flag_3gs;
					shared_data.sys_flag_3gs = 0;
					SprReqSort(0, shared_data.spr_req_cnt);
					SprReqTrans(0, shared_data.spr_req_cnt, 1);
					shared_data.sys_flag_3gs = save_flag;
				}
				this.fukidasi_draw(app);
				this.map_top_obj_chk(app);
				this.map_top_obj_draw(app);
				this.top_draw_chr_disp(app);
				SprReqSort(0, shared_data.spr_req_cnt);
				SprReqTrans(0, shared_data.spr_req_cnt, 1);
				mini_map_posi = - 1;
			}
			else
			{
				// While scr_flg[59] is set the map is not drawn and only a 1x1 fill of colour 0 is
				// made.
				__setColor(app, 0);
				this._fillRect(0, 0, 1, 1);
			}
			if (this.layer_zoom[1] != 1.0f || this.zoom_normal_flg != 0)
			{
				this.clip_enable_flg = true;
			}
			v2_scr_pop(app, i);
		}
		if (app.gamPha != gameSystem.KEY_DIR_27)
		{
			if ((app.mnuFlg == 0 && app.scr_flg[gameSystem.KEY_DIR_MAX] == 0) || app.gamPha != gameSystem.KEY_DIR_SC_DN)
			{
				// In split screen the minimap is drawn only for the view that follows plyIdx; that
				// view is pushed first so its camera state is loaded.
				if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 || ((app.scr_hensu[3] == gameSystem.KEY_DIR_25) || (app.scr_hensu[3] == gameSystem.KEY_DIR_26) || (app.scr_hensu[3] == 26) || (app.scr_hensu[3] == 27)))
				{
					if (app.scr_hensu[290] > 0)
					{
						for (i = app.scr_hensu[290]; i >= 0; i--)
						{
							app.v2_scr_idx = i;
							app.v2_scr_chr = app.scr_hensu[291 + i];
							v2_scr_push(app, i);
							if (app.v2_scr_chr == app.plyIdx)
							{
								mini_map_draw(app);
							}
							v2_scr_pop(app, i);
						}
					}
					else
					{
						mini_map_draw(app);
					}
				}
			}
		}
		// A 2-pixel vertical line at the left edge of view 1 divides the split screen.
		if (app.scr_hensu[290] != 0)
		{
			__setColor(app, 0xffffff);
			this._fillRect(app.v2_scr_ofs_x[1] - 1, app.v2_scr_ofs_y[1], 2, app.v2_scr_put_dot_size_y[1]);
		}
		
		map_floor_num_sp_get(app);
		if (app.map_floor_num_flo != 0)
		{
			map_floor_num_draw(app);
		}
		
		// Map requests are flushed before g2d_req_init sets the camera layer zoom for the
		// top-layer drawing that follows.
		req_flush(1);
		g2d_req_init(this.layer_zoom[this.cam_layer]);
		
		this.map_top_obj_draw2(app);
		this.top_half_draw(app);
	}
	
	/// <summary>
	/// Loads view idx into the working camera fields that the scroll and draw code read. The target
	/// comes from v2_scr_x and the current camera from v2_old_scr_x.
	/// </summary>
	private void  gctrl_v2_scr_push(GameLib app, int idx)
	{
		app.add_scr_x = app.v2_add_scr_x[idx];
		app.add_scr_y = app.v2_add_scr_y[idx];
		app.scr_x = app.scr_y = - 1;
		app.scr_now_x = app.v2_scr_x[idx];
		app.scr_now_y = app.v2_scr_y[idx];
		app.scr_x = app.v2_old_scr_x[idx];
		app.scr_y = app.v2_old_scr_y[idx];
		app.scr_min_x = app.v2_scr_min_x[idx];
		app.scr_min_y = app.v2_scr_min_y[idx];
		app.scr_max_x = app.v2_scr_max_x[idx];
		app.scr_max_y = app.v2_scr_max_y[idx];
		app.scr_put_size_x = app.v2_scr_put_size_x[idx];
		app.scr_put_size_y = app.v2_scr_put_size_y[idx];
		app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];
		app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
		app.scr_ofs_x = app.v2_scr_ofs_x[idx];
		app.scr_ofs_y = app.v2_scr_ofs_y[idx];
	}
	
	/// <summary>
	/// Stores the working camera back into view idx; gctrl_v2_scr_push reads it again next frame,
	/// so each push must be paired with this call. scr_now goes into both v2_scr_x and
	/// v2_scr_now_x.
	/// </summary>
	private void  gctrl_v2_scr_pop(GameLib app, int idx)
	{
		app.v2_old_scr_x[idx] = app.scr_x;
		app.v2_old_scr_y[idx] = app.scr_y;
		app.v2_scr_x[idx] = app.scr_now_x;
		app.v2_scr_y[idx] = app.scr_now_y;
		app.v2_add_scr_x[idx] = app.add_scr_x;
		app.v2_add_scr_y[idx] = app.add_scr_y;
		app.v2_scr_now_x[idx] = app.scr_now_x;
		app.v2_scr_now_y[idx] = app.scr_now_y;
		app.v2_scr_min_x[idx] = app.scr_min_x;
		app.v2_scr_min_y[idx] = app.scr_min_y;
		app.v2_scr_max_x[idx] = app.scr_max_x;
		app.v2_scr_max_y[idx] = app.scr_max_y;
		app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
		app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
		app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;
		app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
		app.v2_scr_ofs_x[idx] = app.scr_ofs_x;
		app.v2_scr_ofs_y[idx] = app.scr_ofs_y;
	}
	
	/// <summary>
	/// Sets only the scroll bounds of view idx; they take effect at the next push.
	/// </summary>
	private void  gctrl_v2_scr_stop_set(GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
	{
		app.v2_scr_min_x[idx] = min_x;
		app.v2_scr_min_y[idx] = min_y;
		app.v2_scr_max_x[idx] = max_x;
		app.v2_scr_max_y[idx] = max_y;
	}
	
	/// <summary>
	/// The followed character and the layout of view idx change only when map_continue_flg is set
	/// or bit 0x800 of scr_hensu[3700] is clear, but the view target always moves to that
	/// character's position.
	/// </summary>
	private void  gctrl_v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y, int put_dot_x, int put_dot_y)
	{
		if (app.map_continue_flg != 0 || ((app.scr_hensu[3700] & 0x800)) == 0)
		{
			app.scr_hensu[291 + idx] = (short) chr;
			app.v2_scr_put_size_x[idx] = put_x;
			app.v2_scr_put_size_y[idx] = put_y;
			app.v2_scr_put_dot_size_x[idx] = put_dot_x;
			app.v2_scr_put_dot_size_y[idx] = put_dot_y;
			app.v2_scr_ofs_x[idx] = ofs_x;
			app.v2_scr_ofs_y[idx] = ofs_y;
		}
		app.v2_scr_x[idx] = app.gchr_x[chr];
		app.v2_scr_y[idx] = app.gchr_y[chr];
	}
	
	private int gctrl_v2_chr_view_idx_get(GameLib app, int chr)
	{
		// Returns 1 only when chr is followed by view 1 and not by view 0; every other character,
		// even one that neither view follows, gives 0.
		if (app.scr_hensu[292] == chr && app.scr_hensu[291] != chr)
		{
			return (1);
		}
		return (0);
	}
	
	/// <summary>
	/// Returns the first view whose target rectangle, widened by 60 pixels up and to the left,
	/// overlaps the character's box, or -1 when none does.
	/// </summary>
	private int gctrl_v2_chr_view_idx_area_get(GameLib app, int chr)
	{
		int i;
		int wx, wy, hx, hy;
		wx = app.gchr_x[chr];
		wy = app.gchr_y[chr];
		hx = app.gchr_atr_size_x[chr];
		hy = app.gchr_atr_size_y[chr];
		for (i = 0; i <= app.scr_hensu[290]; i++)
		{
			if (wx + hx > app.v2_scr_x[i] - 60 && wx < app.v2_scr_x[i] + app.v2_scr_put_dot_size_x[i] && wy + hy > app.v2_scr_y[i] - 60 && wy < app.v2_scr_y[i] + app.v2_scr_put_dot_size_y[i])
			{
				return (i);
			}
		}
		return (- 1);
	}
	
	private void  gctrl_char_view_change(GameLib app, int num)
	{
		// Re-centres the view that follows num. With one view, that view is always re-centred and
		// num becomes its character; with two views, only the first view following num changes.
		gctrl_map_stop_set(app, app.gchr_x[num], app.gchr_y[num]);
		if (app.scr_hensu[290] == 0)
		{
			gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]);
			app.v2_scr_x[0] = app.scr_now_x;
			app.v2_scr_y[0] = app.scr_now_y;
			app.scr_hensu[291] = (short) num;
			gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
		}
		else
		{
			int i;
			for (i = 0; i < 2; i++)
			{
				if (app.scr_hensu[291 + i] == num)
				{
					gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]);
					app.v2_scr_x[i] = app.scr_now_x;
					app.v2_scr_y[i] = app.scr_now_y;
					gctrl_v2_scr_stop_set(app, i, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
					break;
				}
			}
		}
		// Adding 5 makes the next five camera updates snap instead of easing, so the view jumps to
		// its new centre.
		app.next_sroll_init += 5;
	}
	
	/// <summary>
	/// Returns 0 when view 0 follows chr, 1 when there are two views and view 1 follows it, and -1
	/// otherwise.
	/// </summary>
	private int gctrl_v2_chr_view_chk(GameLib app, int chr)
	{
		if (app.scr_hensu[291] == chr)
		{
			return (0);
		}
		else if (app.scr_hensu[290] == 1 && app.scr_hensu[292] == chr)
		{
			return (1);
		}
		return (- 1);
	}
}
