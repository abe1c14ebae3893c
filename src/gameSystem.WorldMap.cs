/*
 * Runs per-frame field routines that all read and write the GameLib state passed in.
 * view_scrl_ctrl eases the camera toward points taken from a move-path slot, and it waits, jumps
 * or loops as each point says. world_map_show_init picks the world image and caches the current
 * quest, and world_map_show then draws either the full map with quest text, towns, vehicles and
 * markers or a scaled map with a selectable point list. set_map_pos stores the destination that
 * the map marks. encounter_init rolls the step budgets that encounter_chk drains on every move
 * before it picks a monster group and ticks two item timers, and map_name_chk arms the area banner
 * that map_name_ctrl then animates through three phases.
 */
using UnityEngine;
using UnityEngine.UI;  

public partial class gameSystem
{
	//==============================================================================================
	// view_scrl_ctrl
	//==============================================================================================
	void view_scrl_ctrl(gameSystem.GameLib app)
	{
		int i;
		int j;
		int pos_x;
		int pos_y;
		int scrl_x;
		int scrl_y;
		// Slot 201 is tried first and its points go through scroll_base_*_get; when move_chr_chk
		// finds no mover under 201 (it returns -1), slot 200 is used with its points taken as they
		// are.
		int move_chr_idx = 201;
		
		// The camera only follows a path while scr_msg_wait is 3 or mov_next_flg is set; otherwise
		// it stays where it is this frame.
		if(app.scr_msg_wait != 3 && !app.mov_next_flg)
		{
			return;
		}
		
		j = move_chr_chk(app,move_chr_idx);
		if(j == -1)
		{
			move_chr_idx = 200;
			j = move_chr_chk(app,move_chr_idx);
		}
		
		if(j != -1)
		{
			// Each call does one of these in order: close the gap to the target, count down the
			// wait, load the next point, loop or finish. So a new point takes effect only after
			// the camera has arrived and the wait has run out.
			if(app.view_x != app.view_object_x || app.view_y != app.view_object_y)
			{
				// Each axis moves by its signed distance with the size clamped to view_spd.
				// Example: view_x 100, target 160, view_spd 24 gives steps of 24, 24 and then 12,
				// so view_x reaches 160 on the third call.
				short dist_x = (short)(app.view_object_x - app.view_x);
				scrl_x = dist_x;
				i = dist_x;
				short dist_y = (short)(app.view_object_y - app.view_y);
				scrl_y = dist_y;
				pos_y = dist_y;
				if(i < 0)
				{
					i *= -1;
				}
				if(pos_y < 0)
				{
					pos_y *= -1;
				}
				if(i > app.view_spd)
				{
					i = app.view_spd;
				}
				if(pos_y > app.view_spd)
				{
					pos_y = app.view_spd;
				}
				// The sign comes back from the unclamped distance, because i and pos_y were made
				// positive for the clamp.
				if(scrl_x < 0)
				{
					i *= -1;
				}
				if(scrl_y < 0)
				{
					pos_y *= -1;
				}
				app.view_x += i;
				app.view_y += pos_y;
			}
			else if(app.move_wait_time[j] > 0)
			{
				app.move_wait_time[j]--;
				// When scr_flg[136] is 2 the pause is cut short after a single decrement.
				if(app.scr_flg[136] == 2)
				{
					app.move_wait_time[j] = 0;
				}
			}
			else if(app.move_pos_idx[j] < app.move_pos_cnt[j])
			{
				pos_x = app.move_pos_x[j][app.move_pos_idx[j]];
				pos_y = app.move_pos_y[j][app.move_pos_idx[j]];
				if(move_chr_idx == 201)
				{
					// Only slot 201 points are converted through scroll_base_x_get and
					// scroll_base_y_get with 60 before they become the target.
					pos_x = gctrl_scroll_base_x_get(app,pos_x,60);
					pos_y = gctrl_scroll_base_y_get(app,pos_y,60);
				}
				app.view_object_x = pos_x;
				app.view_object_y = pos_y;
				// A nonzero jump flag snaps the camera onto the point, so the next call finds no
				// gap and goes straight to the wait.
				if(app.move_jmp[j][app.move_pos_idx[j]] != 0)
				{
					app.view_x = pos_x;
					app.view_y = pos_y;
				}
				// Speed and wait are read per point, so each leg of the path can have its own pace
				// and pause.
				app.view_spd = app.move_spd[j][app.move_pos_idx[j]];
				app.move_wait_time[j] = app.move_wait[j][app.move_pos_idx[j]];
				app.move_pos_idx[j]++;
				// If this was the last point of a non-looping path, with no wait and the camera
				// already on target (for example after a jump), the mover is killed at once;
				// otherwise the final else branch kills it on a later call.
				if(app.move_lop_flg[j] == 0 && app.move_wait_time[j] == 0 && app.move_pos_idx[j] >= app.move_pos_cnt[j] && app.view_x == app.view_object_x && app.view_y == app.view_object_y)
				{
					move_chr_kill(app,move_chr_idx);
				}
			}
			else if(app.move_lop_flg[j] != 0)
			{
				// A looping path restarts at index 0, and the camera travels from wherever it is
				// to the first point again.
				app.move_pos_idx[j] = 0;
			}
			else
			{
				move_chr_kill(app,move_chr_idx);
			}
		}
	}
	
	
	//==============================================================================================
	// world_map_show_init
	//==============================================================================================
	void world_map_show_init(gameSystem.GameLib app)
	{
		int i = get_now_world(app);
		// A positive zukan_jump_flg replaces the current world with its value minus one, so 3
		// selects entry 2 of world_map_img_tbl.
		if(app.zukan_jump_flg > 0)
		{
			i = (int)(app.zukan_jump_flg - 1);
		}
		
		image_ptn_set_name_png(app, "set", 1, null, -1,world_map_img_tbl[i],KEY_ALL_WORK_IDX);
		
		// world_map_show multiplies vehicle and destination positions by these, after subtracting
		// 600, with a separate factor for x and for y.
		app.map_scale_f = 0.05776353f;
		app.map_scale_f2 = 0.05488095f;
		if(japan)
		{
			app.menu_title = "世界地図";
		}
		else
		{
			app.menu_title = "World Map";
		}
		// world_map_show indexes the quest description tables with this value and draws no quest
		// text when it is negative.
		app.scr_hensu[765] = get_now_quest(app,app.scr_flg,0);
	}
	
	
	//==============================================================================================
	// world_map_show
	//==============================================================================================
	void world_map_show(gameSystem.GameLib app)
	{
		int pal;
		int alpha;
		int i;
		int spr_x;
		int spr_y;
		int fade = 100;
		int map_chr_pos_x = 75;
		int map_chr_pos_y = 119;
		int map_key_spr_ofx = 0;
		int map_key_spr_ofy = 0;
		
		int now_world = get_now_world(app);
		if(app.zukan_jump_flg != 0)
		{
			now_world = (int)(app.zukan_jump_flg - 1);
		}
		
		fade = 100;
		// The mnuFlg bit tested here switches to the list layout. While it is set or a zukan jump
		// is active, the screen darkens over three frames and then stops drawing: genCnt 0 uses
		// alpha 178, 1 uses fade 60 and alpha 153, 2 uses fade 30 and alpha 76, and 3 or more
		// returns at once.
		if((app.mnuFlg & 1048576) != 0 || app.zukan_jump_flg != 0)
		{
			if(app.genCnt < 3)
			{
				fade = (3 - app.genCnt) * 30;
				alpha = 255 * fade / 100;
				if(app.genCnt == 0)
				{
					alpha = 178;
					fade = 100;
				}
				// The alpha sits in the top byte with zero colour bits, giving a black overlay of
				// that strength.
				fillRectRGB(-this.screen_ofx, 0, this.screen_width, 640, ((alpha & 255) << 24 | 0), 0, 1);
			}
			else
			{
				return;
			}
		}
		else
		{
			draw_menu_back(app);
		}
		if((app.mnuFlg & 1048576) == 0)
		{
			// The normal layout draws the map image at full size at the base position; the list
			// layout draws it at 200,48 at 70 percent.
			SprReqSub(this.shared_data.all_img[1],map_chr_pos_x - 1,map_chr_pos_y,-1,-1,-1,-1,0,0,100,100,0,-1,0,fade,100);
		}
		else
		{
			SprReqSub(this.shared_data.all_img[1],200,48,-1,-1,-1,-1,0,0,70,70,0,-1,0,fade,100);
		}
		if((app.mnuFlg & 1048576) == 0)
		{
			window_draw(app,6,8,948,102,4,1,100);
			__setColor(app,0xffffff);
			setShadowColor(app,0);
			if(app.zukan_jump_flg == 0)
			{
				// Quest lines go one per row, 30 pixels apart from y 16, using the table for the
				// current language.
				if(app.scr_hensu[765] >= 0)
				{
					if(japan)
					{
						i = 0;
						for(; i < this.quest_setumei_tbl[(int)app.scr_hensu[765]].Length; i++)
						{
							drawString_sub(app,get_quest_setumei_chg(app,this.quest_setumei_tbl[(int)app.scr_hensu[765]][i]),480,16 + i * 30,9);
						}
					}
					else
					{
						i = 0;
						for(; i < this.e_quest_setumei_tbl[(int)app.scr_hensu[765]].Length; i++)
						{
							drawString_sub(app,get_quest_setumei_chg(app,this.e_quest_setumei_tbl[(int)app.scr_hensu[765]][i]),480,16 + i * 30,9);
						}
					}
				}
			}
			else if(japan)
			{
				drawString_sub(app,this.seisoku_point_name[app.monster_dat_tbl[0][5]],480,55,9);
			}
			else
			{
				// ff, the value that setFont(0,999) returns, is lowered by 2 for this English name
				// and then set back.
				int ff = setFont(0,999);
				setFont(0,ff - 2);
				drawString_sub(app,this.e_seisoku_point_name[app.monster_dat_tbl[0][5]],480,55,9);
				setFont(0,ff);
			}
		}
		__setColor(app,0xF1E1C7);
		setShadowColor(app,0);
		int n = this.world_point_tbl.Length;
		if((app.mnuFlg & 1048576) == 0)
		{
			i = 0;
			for(; i < n; i++)
			{
				// A point is drawn only when its x and y are not negative, its column 4 matches
				// the shown world and its bit i+1 in the bit set at scr_hensu[312] is on. Column 2
				// picks the colour pattern and a nonzero column 3 adds a label.
				if(this.world_point_tbl[i][0] >= 0 && this.world_point_tbl[i][1] >= 0 && now_world == this.world_point_tbl[i][4] && sint_bit_get(app,app.scr_hensu,312,3,i + 1) != 0)
				{
					spr_x = 0 + this.world_point_tbl[i][0] + map_chr_pos_x + map_key_spr_ofx;
					spr_y = 0 + this.world_point_tbl[i][1] + map_chr_pos_y + map_key_spr_ofy;
					if(this.world_point_tbl[i][2] >= 0)
					{
						// Subtracting half the pattern width and height centres the pattern on the
						// point.
						draw_ptn(app,this.point_col_tb[this.world_point_tbl[i][2]],spr_x - get_ptn_width(app,this.point_col_tb[this.world_point_tbl[i][2]]) / 2,spr_y - get_ptn_height(app,this.point_col_tb[this.world_point_tbl[i][2]]) / 2);
					}
					if(this.world_point_tbl[i][3] != 0)
					{
						if(japan)
						{
							drawString_sub(app,gameSystem.mini_map_str[i],spr_x + (int)this.world_point_str_pos_tbl[i,0],spr_y + (int)this.world_point_str_pos_tbl[i,1],9);
						}
						else
						{
							drawString_sub(app,gameSystem.e_mini_map_str[i],spr_x + (int)this.e_world_point_str_pos_tbl[i,0],spr_y + (int)this.e_world_point_str_pos_tbl[i,1],9);
						}
					}
				}
			}
		}
		else
		{
			dram_area_set(0,330,350,280,300,400,362);
			dram_roll_item_draw(app,0,330,350,ref app.menu_idx_start,0,0);
			setFont(0,16);
			i = 0;
			for(; i < app.mnuMax; i++)
			{
				// List entries hold point indices. Positions are scaled to 70 percent from the
				// origin 200,48, so a point at 100,40 lands at 270,76.
				spr_x = 200 + (0 + this.world_point_tbl[(int)app.shop_item_list[i]][0]) * 70 / 100;
				spr_y = 48 + (0 + this.world_point_tbl[(int)app.shop_item_list[i]][1]) * 70 / 100;
				pal = 100;
				// The code compares point values, not list positions, so every entry that holds
				// the selected point is highlighted. There is no highlight while a drag is in
				// progress.
				if(app.shop_item_list[i] == app.shop_item_list[app.selOpt] && drag_button_stat_chk(0) == 0)
				{
					pal = icade_col_par_get();
				}
				// The pattern is drawn at 70 percent, so its centring offset is also scaled:
				// width*70/100/2.
				draw_ptn_sub2(app,this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[i]][2]],spr_x - get_ptn_width(app,this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[i]][2]]) * 70 / 100 / 2,spr_y - get_ptn_height(app,this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[i]][2]]) * 70 / 100 / 2,70,70,0,100,pal,0,0,0,0,0,0);
				if(this.world_point_tbl[(int)app.shop_item_list[i]][3] != 0)
				{
					if(japan)
					{
						// The list layout takes its label offsets from columns 2 and 3 of the
						// position table, scaled the same way.
						drawString_sub(app,gameSystem.mini_map_str[(int)app.shop_item_list[i]],spr_x + (int)this.world_point_str_pos_tbl[(int)app.shop_item_list[i],2] * 70 / 100,spr_y + (int)this.world_point_str_pos_tbl[(int)app.shop_item_list[i],3] * 70 / 100,5);
					}
					else
					{
						drawString_sub(app,gameSystem.e_mini_map_str[(int)app.shop_item_list[i]],spr_x + (int)this.e_world_point_str_pos_tbl[(int)app.shop_item_list[i],2] * 70 / 100,spr_y + (int)this.e_world_point_str_pos_tbl[(int)app.shop_item_list[i],3] * 70 / 100,5);
					}
				}
			}
			// The font goes back to 24 after the list has been drawn at 16.
			setFont(0,24);
		}
		if((app.mnuFlg & 1048576) == 0)
		{
			// A vehicle marker is skipped while scr_flg[KEY_DIR_23] shows that vehicle in use.
			// Example: x 2330 gives (2330-600)*0.05776353 = 99.93, which is cut to 99, plus 75 for
			// 174.
			if(app.zukan_jump_flg == 0 && world_flg_ride_map_get(app,1) != 0 && app.scr_flg[KEY_DIR_23] != 1)
			{
				spr_x = (short)(0f + (world_ride_pos_get(app,0,0) - 600) * app.map_scale_f + map_chr_pos_x + map_key_spr_ofx);
				spr_y = (short)(0f + (world_ride_pos_get(app,0,1) - 600) * app.map_scale_f2 + map_chr_pos_y + map_key_spr_ofy);
				draw_ptn(app,203,spr_x - get_ptn_width(app,203) / 2,spr_y - get_ptn_height(app,203) / 2);
			}
			if(app.zukan_jump_flg == 0 && world_flg_ride_map_get(app,2) != 0 && app.scr_flg[KEY_DIR_23] != 2)
			{
				spr_x = (short)(0f + (world_ride_pos_get(app,1,0) - 600) * app.map_scale_f + map_chr_pos_x + map_key_spr_ofx);
				spr_y = (short)(0f + (world_ride_pos_get(app,1,1) - 600) * app.map_scale_f2 + map_chr_pos_y + map_key_spr_ofy);
				draw_ptn(app,202,spr_x - get_ptn_width(app,202) / 2,spr_y - get_ptn_height(app,202) / 2);
			}
			// This is the destination stored by set_map_pos; -1 in either coordinate means there
			// is none.
			if(app.zukan_jump_flg == 0 && app.scr_hensu[251] != -1 && app.scr_hensu[252] != -1)
			{
				spr_x = (short)(0f + (app.scr_hensu[251] - 600) * app.map_scale_f + map_chr_pos_x + map_key_spr_ofx);
				spr_y = (short)(0f + (app.scr_hensu[252] - 600) * app.map_scale_f2 + map_chr_pos_y + map_key_spr_ofy);
				draw_ptn(app,201,spr_x - get_ptn_width(app,201) / 2,spr_y - get_ptn_height(app,201) / 2);
			}
			// The index is range-checked against the table length and must belong to the shown
			// world. Patterns 204 to 206 cycle every 3 frames: sysTim 0-2 gives 204, 3-5 gives
			// 205, 6-8 gives 206, then it repeats.
			if(app.zukan_jump_flg == 0 && app.scr_hensu[258] >= 0 && app.scr_hensu[258] < n && now_world == this.world_point_tbl[(int)app.scr_hensu[258]][4])
			{
				spr_x = this.world_point_tbl[(int)app.scr_hensu[258]][0] + map_chr_pos_x + map_key_spr_ofx;
				spr_y = this.world_point_tbl[(int)app.scr_hensu[258]][1] + map_chr_pos_y + map_key_spr_ofy;
				i = 204 + app.sysTim / 3 % 3;
				draw_ptn(app,i,0 + spr_x - get_ptn_width(app,i) / 2,0 + spr_y - get_ptn_height(app,i) / 2);
			}
			// The same blinking marker goes on the fixed point KEY_DIR_31 while
			// scr_hensu[KEY_DIR_19] is nonzero.
			if(app.zukan_jump_flg == 0 && app.scr_hensu[KEY_DIR_19] != 0)
			{
				spr_x = this.world_point_tbl[KEY_DIR_31][0] + map_chr_pos_x + map_key_spr_ofx;
				spr_y = this.world_point_tbl[KEY_DIR_31][1] + map_chr_pos_y + map_key_spr_ofy;
				i = 204 + app.sysTim / 3 % 3;
				draw_ptn(app,i,0 + spr_x - get_ptn_width(app,i) / 2,0 + spr_y - get_ptn_height(app,i) / 2);
			}
		}
		// In list mode a nonzero genFlg opens the confirm dialog, with the selected point's name
		// formatted into its first line.
		if((app.mnuFlg & 1048576) != 0 && app.genFlg != 0)
		{
			string[] msgArray = new string[2];
			if(japan)
			{
				msgArray[0] = string.Format(this.menu_sel_str_tbl[KEY_DIR_2][0],gameSystem.mini_map_str[(int)app.shop_item_list[app.selOpt]]);
				msgArray[1] = this.menu_sel_str_tbl[KEY_DIR_2][1];
			}
			else
			{
				msgArray[0] = string.Format(this.e_menu_sel_str_tbl[KEY_DIR_2][0],gameSystem.e_mini_map_str[(int)app.shop_item_list[app.selOpt]]);
				msgArray[1] = this.e_menu_sel_str_tbl[KEY_DIR_2][1];
			}
			fillRectRGB(0,0,960,640,2130706432,0,1);
			if(japan)
			{
				sel_window_draw(app,8,205,msgArray,this.menu_sel_ans_str_tbl[KEY_DIR_2],2,app.selAsk,14,0);
			}
			else
			{
				sel_window_draw(app,8,205,msgArray,this.e_menu_sel_ans_str_tbl[KEY_DIR_2],2,app.selAsk,14,0);
			}
		}
		if(app.zukan_jump_flg != 0 && app.monster_dat_tbl[0][5] != -1)
		{
			// The zukan pulse is centred on the seisoku_point_tbl row named by
			// monster_dat_tbl[0][5]; -1 there skips it.
			spr_x = 0 + (int)this.seisoku_point_tbl[app.monster_dat_tbl[0][5],0] + map_chr_pos_x + map_key_spr_ofx;
			spr_y = 0 + (int)this.seisoku_point_tbl[app.monster_dat_tbl[0][5],1] + map_chr_pos_y + map_key_spr_ofy;
			shared_data.alpha_mode = 0;
			
			drawCircleHalf(app,(int)app.genFlg,(int)app.genFlg,0 + spr_x,0 + spr_y,0,0xFFffff,0,360);
			i3d_flush(app);
			// The circle radius grows 0, 2, …, 30, and then 32 wraps to 0, so the pulse repeats
			// every 16 frames.
			app.genFlg += 2;
			if(app.genFlg > 30)
			{
				app.genFlg = 0;
			}
		}
	}
	
	
	//==============================================================================================
	// set_map_pos
	//==============================================================================================
	void set_map_pos(gameSystem.GameLib app, int  worp_num)
	{
		// worp_num is 1-based; zero or negative keeps the previous destination.
		if(worp_num <= 0)
		{
			return;
		}
		// Table entries are multiplied by 60 into field units, the same unit that encounter_chk
		// divides gchr_x by. An entry of 12,30 gives 720,1800, stored as short.
		app.scr_hensu[251] = (short)((int)this.map_pos_tbl[worp_num - 1][0] * 60);
		app.scr_hensu[252] = (short)((int)this.map_pos_tbl[worp_num - 1][1] * 60);
	}
	
	
	//==============================================================================================
	// encounter_init
	//==============================================================================================
	void encounter_init(gameSystem.GameLib app)
	{
		int n;
		int i;
		int result;
		int t_lv = 0;
		app.encounter_init_flg = 0;
		
		int resist_val = 0;
		
		if(app.enco_chk_flg == 1)
		{
			app.enco_chk_flg = 0;
		}
		
		// A zero or negative scr_hensu[299] uses constant values, split on whether
		// scr_flg[KEY_DIR_23] is 1. A positive value selects an encount_hosuu_tbl row, with column
		// 0 as the base and column 1 as the lower bound. In every branch n is the base, i is the
		// lower bound and val is the random spread.
		if(app.scr_hensu[299] <= 0)
		{
			if(app.scr_flg[KEY_DIR_23] != 1)
			{
				n = KEY_DIR_11 + (int)(KEY_DIR_11 * resist_val / 100);
				i = KEY_DIR_5 + (int)(KEY_DIR_5 * resist_val / 100);
				int val = KEY_DIR_1;
				// For each level of lv_dif above 0, n, i and val grow by 10 percent, capped at 10
				// levels. Example: lv_dif 3 gives t_lv -30, so n 20 becomes 26.
				int lv_dif = this.monster_lv_chk_sub(app,monster_group_get(app,app.gchr_x[app.plyIdx] / app.map_cel_size,app.gchr_y[app.plyIdx] / app.map_cel_size));
				if(lv_dif > 0)
				{
					if(lv_dif > 10)
					{
						lv_dif = 10;
					}
					t_lv = -(lv_dif * 10);
				}
				if(t_lv > 100)
				{
					t_lv = 100;
				}
				if(t_lv != 9999)
				{
					if(t_lv > 0)
					{
						n = n * (100 - t_lv) / 100;
						i = i * (100 - t_lv) / 100;
						val = val * (100 - t_lv) / 100;
					}
					else if(t_lv < 0)
					{
						t_lv *= -1;
						n = n * (100 + t_lv) / 100;
						i = i * (100 + t_lv) / 100;
						val = val * (100 + t_lv) / 100;
					}
					// val is kept at 1 or more because it is used as a modulo divisor just below.
					if(val == 0)
					{
						val = 1;
					}
				}
				// The total budget is n plus srnd%val, and the encounter threshold is a random
				// value in [i, total). Both are then multiplied by cel_move_cnt and later by 8.
				app.scr_hensu[1092] = (short)(n + this.srnd(app) % val);
				result = this.srnd(app) % (app.scr_hensu[1092] - i) + i;
				app.scr_hensu[1106] = (short)((int)result * cel_move_cnt);
				app.scr_hensu[1092] = (short)((int)app.scr_hensu[1092] * cel_move_cnt);
			}
			else
			{
				n = KEY_DIR_ANA_ALL + (int)(KEY_DIR_ANA_ALL * resist_val / 100);
				i = KEY_DIR_6 + (int)(KEY_DIR_6 * resist_val / 100);
				int val = KEY_DIR_7;
				int lv_dif = this.monster_lv_chk_sub(app,monster_group_get(app,app.gchr_x[app.plyIdx] / app.map_cel_size,app.gchr_y[app.plyIdx] / app.map_cel_size));
				if(lv_dif > 0)
				{
					if(lv_dif > 10)
					{
						lv_dif = 10;
					}
					t_lv = -(lv_dif * 10);
				}
				if(t_lv > 100)
				{
					t_lv = 100;
				}
				if(t_lv != 9999)
				{
					if(t_lv > 0)
					{
						n = n * (100 - t_lv) / 100;
						i = i * (100 - t_lv) / 100;
						val = val * (100 - t_lv) / 100;
					}
					else if(t_lv < 0)
					{
						t_lv *= -1;
						n = n * (100 + t_lv) / 100;
						i = i * (100 + t_lv) / 100;
						val = val * (100 + t_lv) / 100;
					}
					if(val == 0)
					{
						val = 1;
					}
				}
				app.scr_hensu[1092] = (short)(n + this.srnd(app) % val);
				// A zero budget becomes 1 so the later subtraction and the <=0 re-roll in
				// encounter_chk behave.
				if(app.scr_hensu[1092] == 0)
				{
					app.scr_hensu[1092] = 1;
				}
				result = this.srnd(app) % (app.scr_hensu[1092] - i) + i;
				app.scr_hensu[1106] = (short)((int)result * cel_move_cnt);
				app.scr_hensu[1092] = (short)((int)app.scr_hensu[1092] * cel_move_cnt);
			}
		}
		else
		{
			n = (int)this.encount_hosuu_tbl[(int)app.scr_hensu[299]][0] + (int)this.encount_hosuu_tbl[(int)app.scr_hensu[299]][0] * resist_val / 100;
			i = (int)this.encount_hosuu_tbl[(int)app.scr_hensu[299]][1] + (int)this.encount_hosuu_tbl[(int)app.scr_hensu[299]][1] * resist_val / 100;
			int val = KEY_DIR_5;
			int lv_dif = this.monster_lv_chk_sub(app,monster_group_get(app,app.gchr_x[app.plyIdx] / app.map_cel_size,app.gchr_y[app.plyIdx] / app.map_cel_size));
			if(lv_dif > 0)
			{
				if(lv_dif > 10)
				{
					lv_dif = 10;
				}
				t_lv = -(lv_dif * 10);
			}
			if(t_lv > 100)
			{
				t_lv = 100;
			}
			if(t_lv != 9999)
			{
				if(t_lv > 0)
				{
					n = n * (100 - t_lv) / 100;
					i = i * (100 - t_lv) / 100;
					val = val * (100 - t_lv) / 100;
				}
				else if(t_lv < 0)
				{
					t_lv *= -1;
					n = n * (100 + t_lv) / 100;
					i = i * (100 + t_lv) / 100;
					val = val * (100 + t_lv) / 100;
				}
				if(val == 0)
				{
					val = 1;
				}
			}
			app.scr_hensu[1092] = (short)(n + this.srnd(app) % val);
			if(app.scr_hensu[1092] == 0)
			{
				app.scr_hensu[1092] = 1;
			}
			result = this.srnd(app) % (app.scr_hensu[1092] - i) + i;
			app.scr_hensu[1106] = (short)((int)result * cel_move_cnt);
			app.scr_hensu[1092] = (short)((int)app.scr_hensu[1092] * cel_move_cnt);
		}
		// The factor 8 matches the base decrement add_x of 8 in encounter_chk, so on neutral
		// terrain each step removes one unit.
		app.scr_hensu[1106] = (short)((int)app.scr_hensu[1106] * 8);
		app.scr_hensu[1092] = (short)((int)app.scr_hensu[1092] * 8);
		// This resets the grace counter that encounter_chk spends before it touches the budgets.
		app.scr_hensu[310] = 0;
	}
	
	
	//==============================================================================================
	// encounter_chk
	//==============================================================================================
	void encounter_chk(gameSystem.GameLib app)
	{
		int i;
		int j;
		int n;
		int enc_off_flg = 0;
		int result;
		int result2;
		int sel;
		int skip_mode = 0;
		// When scr_flg[KEY_DIR_23] is 1, cells without a land monster group are still checked, and
		// the group comes from sea_monster_group_get.
		int debug_enc_flg = (app.scr_flg[KEY_DIR_23] == 1) ? 1 : 0;
		int squad_disa_mode = 0;
		int enc_chk_flg = 0;
		int ply_old_ofs = 0;
		// enc_cnt is the number of steps counted this call; it drives Update_Counter and the two
		// item timers at the end.
		int enc_cnt = 1;
		// add_x is the amount taken from both budgets per step: 8 plus a terrain bonus.
		int add_x = 8;
		// A nonzero scr_hensu[3] skips everything, including the item timers.
		if(app.scr_hensu[3] != 0)
		{
			return;
		}
		
		if(app.scr_hensu[299] <= 0)
		{
			int x = app.gchr_x[app.plyIdx] / 60;
			int y = app.gchr_y[app.plyIdx] / 60;
			// Only the low 16 bits of the tile pattern are used. The first world_ptn_enc_tbl row
			// whose inclusive range 0..1 contains it adds its column 2, and later rows are
			// ignored.
			int pt = (int)app.map_data_put[x][y] & 65535;
			for(i = 0; i < this.world_ptn_enc_tbl.GetLength(0); i++)
			{
				if(pt >= this.world_ptn_enc_tbl[i,0] && pt <= this.world_ptn_enc_tbl[i,1])
				{
					add_x += (int)this.world_ptn_enc_tbl[i,2];
					break;
				}
			}
		}
		i = 0;
		// Setting 1 halves the step cost (1 at least) and setting 3 doubles it; for example 12
		// becomes 6 or 24.
		if(app.sys_save[KEY_SENSOR_INIT] == 1)
		{
			add_x /= 2;
			if(add_x == 0)
			{
				add_x = 1;
			}
		}
		else if(app.sys_save[KEY_SENSOR_INIT] == 3)
		{
			add_x *= 2;
		}
		// scr_flg[93], or any character equipped with 223, turns off the encounter part, but the
		// timers below still run.
		if(app.scr_flg[93] == 1 || this.all_chr_soubi_chk(app,223,0) != 0)
		{
			enc_off_flg = 1;
		}
		if(ply_old_ofs == 9999)
		{
			ply_old_ofs = 1;
		}
		else
		{
			ply_old_ofs = 0;
		}
		if(enc_off_flg == 0 && app.scr_msg_wait == 0 && app.chr_mov_flg == 0 && app.map_emy_flg != 0 && app.scr_flg[KEY_DIR_23] != 2 && app.scr_flg[KEY_DIR_23] != 5 && ply_old_ofs == 0)
		{
			// squad_disa_mode is set only when both x and y changed since ply_old_*. The step
			// count n is then taken from the distance moved instead of 1.
			if(app.ply_old_x != app.gchr_x[app.plyIdx] && app.ply_old_y != app.gchr_y[app.plyIdx])
			{
				squad_disa_mode = 1;
			}
			app.enco_chk_flg = 1;
			// If a character is found at the player's spot, encounters are skipped for this move.
			i = gctrl_chr_idx_search(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],4);
			if(i >= 0)
			{
				skip_mode = 1;
			}
			if(skip_mode == 0)
			{
				i = app.gchr_x[app.plyIdx] / app.map_cel_size;
				j = app.gchr_y[app.plyIdx] / app.map_cel_size;
				// Outside any monster group (and not at sea), steps are only added to
				// scr_flg[KEY_DIR_14] while it is below KEY_DIR_2.
				if(this.monster_group_get(app,i,j) < 0 && debug_enc_flg == 0)
				{
					skip_mode = 2;
					n = 1;
					if(squad_disa_mode != 0)
					{
						// Distance becomes steps by dividing by 60/cel_move_cnt and taking the
						// absolute value; zero counts as 1. The x and y steps are summed.
						result = app.gchr_x[app.plyIdx] - app.ply_old_x;
						result /= 60 / cel_move_cnt;
						if(result < 0)
						{
							result *= -1;
						}
						else if(result == 0)
						{
							result = 1;
						}
						result2 = app.gchr_y[app.plyIdx] - app.ply_old_y;
						result2 /= 60 / cel_move_cnt;
						if(result2 < 0)
						{
							result2 *= -1;
						}
						else if(result2 == 0)
						{
							result2 = 1;
						}
						n = result + result2;
					}
					if(app.scr_flg[KEY_DIR_14] < KEY_DIR_2)
					{
						enc_cnt = 0;
						i = 0;
						for(;i < n;i++)
						{
							app.scr_flg[KEY_DIR_14]++;
							enc_cnt++;
						}
					}
					else
					{
						enc_cnt = n;
					}
				}
				if(skip_mode == 0)
				{
					app.scr_flg[KEY_DIR_14] = 0;
					// Equipment effect 76 zeroes the grace counter and both budgets, so the next
					// step fires an encounter and the re-roll follows.
					if(this.soubi_kouka_chk(app,-1,76) != 0)
					{
						app.scr_hensu[310] = 0;
						app.scr_hensu[1106] = 0;
						app.scr_hensu[1092] = 0;
					}
					// While the grace counter is positive it absorbs the move, one unit or two on
					// a diagonal, and the budgets stay untouched.
					if(app.scr_hensu[310] > 0)
					{
						app.scr_hensu[310]--;
						if(squad_disa_mode != 0 && app.scr_hensu[310] > 0)
						{
							app.scr_hensu[310]--;
						}
					}
					else if(app.debBtlFlg == 0)
					{
						i = 0;
						j = 0;
						n = 1;
						if(squad_disa_mode != 0)
						{
							result = app.gchr_x[app.plyIdx] - app.ply_old_x;
							result /= 60 / cel_move_cnt;
							if(result < 0)
							{
								result *= -1;
							}
							else if(result == 0)
							{
								result = 1;
							}
							result2 = app.gchr_y[app.plyIdx] - app.ply_old_y;
							result2 /= 60 / cel_move_cnt;
							if(result2 < 0)
							{
								result2 *= -1;
							}
							else if(result2 == 0)
							{
								result2 = 1;
							}
							n = result + result2;
						}
						enc_cnt = 0;
						// Each step first checks whether the threshold already sits at 0; if so
						// the encounter fires and the threshold becomes -1 so it fires only once.
						// Example: threshold 16 with add_x 8 becomes 8, then 0, and fires on the
						// third step. Once the total drops to 0 or below, both budgets are
						// re-rolled and the loop stops.
						for(i = 0; i < n; i++)
						{
							enc_cnt++;
							if(app.scr_hensu[1106] == 0)
							{
								j = 1;
							}
							if(app.scr_hensu[1106] >= 0)
							{
								if(app.scr_hensu[1106] == 0)
								{
									app.scr_hensu[1106] = -1;
								}
								else
								{
									app.scr_hensu[1106] -= (short)add_x;
									if(app.scr_hensu[1106] < 0)
									{
										app.scr_hensu[1106] = 0;
									}
								}
							}
							app.scr_hensu[1092] -= (short)add_x;
							if(app.scr_hensu[1092] <= 0)
							{
								this.encounter_init(app);
								break;
							}
						}
						if(j != 0)
						{
							int mon_grp_pos_x = app.gchr_x[app.plyIdx] / app.map_cel_size;
							int mon_grp_pos_y = app.gchr_y[app.plyIdx] / app.map_cel_size;
							// -1 means no monster; each group pick below chooses a random member
							// of its map_monster_group_tbl row.
							app.scr_hensu[317] = -1;
							if(app.scr_flg[KEY_DIR_23] == 1)
							{
								app.scr_hensu[1107] = 0;
								n = sea_monster_group_get(app,mon_grp_pos_x,mon_grp_pos_y);
								sel = this.srnd(app) % this.map_monster_group_tbl[n].Length;
								app.scr_hensu[317] = this.map_monster_group_tbl[n][sel];
							}
							else if(this.monster_group_get(app,mon_grp_pos_x,mon_grp_pos_y) >= 0)
							{
								app.scr_hensu[1107] = 0;
								n = this.monster_group_get(app,mon_grp_pos_x,mon_grp_pos_y);
								sel = this.srnd(app) % this.map_monster_group_tbl[n].Length;
								app.scr_hensu[317] = this.map_monster_group_tbl[n][sel];
							}
							// The pick is dropped while the scr_hensu[1094] timer runs and
							// monster_lv_chk returns 0 for this cell, or while anyone wears item
							// 223.
							if((app.scr_hensu[1094] != 0 && this.monster_lv_chk(app,(int)app.map_emy_data[mon_grp_pos_x][mon_grp_pos_y]) == 0) || this.all_chr_soubi_chk(app,223,0) != 0)
							{
								app.scr_hensu[317] = -1;
							}
							if(app.scr_hensu[317] >= 0)
							{
								// An encounter starts the effect, sets map_effect_mode and plays
								// sound 28. It also sets enc_chk_flg, so the item timers are not
								// charged for this move.
								efe_set(app,KEY_DIR_8,KEY_DIR_SC_UP,0,0,0);
								app.map_effect_mode = 1;
								snd_req_sub(app,28,1);
								enc_chk_flg = 1;
								ply_next_pos_init(app);
							}
						}
					}
				}
			}
		}
		// The timers run after any settled move, even when the encounter part was switched off.
		if(app.scr_msg_wait == 0 && app.chr_mov_flg == 0)
		{
			Update_Counter(app,1097,enc_cnt);
			// When this timer runs out, set_eat_data is called with arguments chosen by
			// encount_off_mode, the mode is cleared and the budgets are re-rolled.
			if(app.scr_hensu[1094] > 0 && enc_chk_flg == 0)
			{
				app.scr_hensu[1094] -= (short)enc_cnt;
				if(app.scr_hensu[1094] <= 0)
				{
					if(app.encount_off_mode == 0)
					{
						set_eat_data(app,0,35);
					}
					else
					{
						set_eat_data(app,1,27);
					}
					app.scr_hensu[1094] = 0;
					app.encount_off_mode = 0;
					this.encounter_init(app);
				}
			}
			if(app.scr_hensu[1096] > 0 && enc_chk_flg == 0)
			{
				app.scr_hensu[1096] -= (short)enc_cnt;
				if(app.scr_hensu[1096] <= 0)
				{
					set_eat_data(app,0,47);
					app.scr_hensu[1096] = 0;
				}
			}
		}
	}
	
	
	//==============================================================================================
	// map_name_chk
	//==============================================================================================
	void map_name_chk(gameSystem.GameLib app, int  idx)
	{
		// Only a change of idx while no cancel is pending starts the banner. A repeated idx, or a
		// pending cancel, hides it, and the cancel is used up by that one call. An idx of zero or
		// less also hides it.
		if(app.map_name_idx != idx && app.map_name_cancel == 0)
		{
			app.map_name_idx = idx;
			if(idx > 0)
			{
				// The banner starts at x 79, slides toward map_name_pos_x 480, and counts down
				// from 48 across all phases.
				app.map_name_pos_x = 480;
				app.map_name_pos_x2 = 0;
				app.map_disp_col = 0;
				app.map_disp_col_time = 0;
				app.map_name_x = 79;
				app.map_name_y = 226;
				app.map_name_pha = 1;
				app.map_name_cnt = 48;
				app.map_name_alpha = 0;
			}
			else
			{
				app.map_name_pha = 0;
			}
		}
		else
		{
			app.map_name_pha = 0;
			app.map_name_idx = idx;
			app.map_name_cancel = 0;
		}
	}
	
	
	//==============================================================================================
	// map_name_ctrl
	//==============================================================================================
	void map_name_ctrl(gameSystem.GameLib app)
	{
		// The banner advances only while a phase is active and eveChrCnt is positive; a positive
		// scr_flg[71] holds it one frame per unit.
		if(app.map_name_pha != 0 && app.eveChrCnt > 0)
		{
			if(app.scr_flg[71] > 0)
			{
				app.scr_flg[71]--;
				return;
			}
			int idx;
			// Phase 1 slides right 30 per frame, clamped at 480. It runs 15 frames (count 48 down
			// to 33), and the frame after that sets white at time 14 and full alpha.
			if(app.map_name_pha == 1)
			{
				if(app.map_name_cnt < 34)
				{
					app.map_name_x = app.map_name_pos_x;
					app.map_name_pha = 2;
					app.map_disp_col = 0xffffff;
					app.map_disp_col_time = 14;
					app.map_name_alpha = 100;
				}
				else
				{
					app.map_name_x += 30;
					if(app.map_name_x > app.map_name_pos_x)
					{
						app.map_name_x = app.map_name_pos_x;
					}
					app.map_name_cnt--;
					// Each grey step is 18 for every channel, so time 0 gives black and 14 gives
					// 252. Alpha rises 10 per frame up to 100.
					idx = 18 * app.map_disp_col_time;
					int ii = idx;
					int hh = idx;
					int gg = idx;
					app.map_disp_col = (gg << 16 | hh << 8 | ii);
					app.map_disp_col_time++;
					app.map_name_alpha += 10;
					if(app.map_name_alpha > 100)
					{
						app.map_name_alpha = 100;
					}
				}
			}
			else if(app.map_name_pha == 2)
			{
				// Phase 2 holds the banner still for 20 frames, count 33 down to 13.
				if(app.map_name_cnt < 14)
				{
					app.map_name_pha = 3;
				}
				else
				{
					app.map_name_cnt--;
				}
			}
			else if(app.map_name_pha == 3)
			{
				// Phase 3 slides left 30 per frame and steps the grey back down from 252. Alpha
				// drops 10 per frame once the count is below 10, and the banner ends after the
				// count passes below 0.
				if(app.map_name_cnt < 0)
				{
					app.map_name_pha = 0;
					app.map_disp_col = 0;
				}
				else
				{
					app.map_name_x -= 30;
					app.map_name_cnt--;
					idx = 18 * app.map_disp_col_time;
					int ii = idx;
					int hh = idx;
					int gg = idx;
					app.map_disp_col = (gg << 16 | hh << 8 | ii);
					app.map_disp_col_time--;
					if(app.map_name_cnt < 10)
					{
						app.map_name_alpha -= 10;
						if(app.map_name_alpha < 0)
						{
							app.map_name_alpha = 0;
						}
					}
				}
			}
			// The banner is drawn on every active frame, and map_rewrite_flg asks for the map to
			// be redrawn.
			if(app.map_name_pha != 0)
			{
				this.map_name_draw(app,app.map_name_idx,app.map_name_x,0,app.map_name_y);
				app.map_rewrite_flg = 1;
			}
		}
	}
}
