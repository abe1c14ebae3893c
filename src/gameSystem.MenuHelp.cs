/*
 * Runs the in-game help and opens the item menu. menu_help_ctrl handles input each frame in two
 * phases: sys_menu_pha 0 picks one of ten topics, and phase 1 scrolls the chosen topic's page.
 * Scrolling uses help_idx_sta, a pixel offset where each text row is 30 px and 15 rows (450 px)
 * are visible. menu_help_draw renders whichever phase is active and decodes the markup on each
 * page line. menu_help_ret backs out one level, and menu_item_init resets the item menu's state
 * and registers its handlers with add_menu.
 */
using UnityEngine;

public partial class	gameSystem
{
	/// <summary>
	/// Reads input for the help screen once per frame and updates the phase, the topic cursor and
	/// the scroll offset that menu_help_draw reads.
	/// </summary>
	private void	menu_help_ctrl(GameLib app)
	{
		int	i;
		int	flg = 0;
		int	flg2 = 0;
		// Any frame where app.menu_act_time is nonzero is ignored completely.
		if(app.menu_act_time != 0)
		{
			return;
		}
		// While title_menu_end_flg is set, this block is skipped and only the title-restore block
		// at the end of the method runs.
		if(app.title_menu_end_flg == 0 && (app.selGrp != 0 || app.title_jump != 0))
		{
		if(app.sys_menu_pha == 0)
		{
			// Direct topic keys are read only when none of the 0x4c9 held bits is down.
			if((app.joyCnt & 0x4c9) == 0)
			{
	    		if((app.joyTrg & 0xffc000) !=  0)
	    		{
					i = get_sc_key_idx(app.joyTrg & 0xffc000);
					// The first press of a topic's key moves the cursor there. Pressing it again
					// while that topic is already selected sets flg2, which opens the topic just
					// like the 0x400 confirm key.
					if(i != app.help_sub_idx)
					{
    					snd_req_sub(app, KEY_DIR_7, 1);
    					flg = 1;
						app.help_sub_idx = (sbyte)i;
						sel_ctrl_sub_init(app, 2, app.help_sub_idx, 10, 2, 1);
					}
					else
					{
						flg2 = 1;
					}
	    		}
	    	}
	    	// flg is 1 when the cursor jumped this frame, so neither confirm nor sel_ctrl runs on
	    	// that frame.
	    	if(flg == 0)
	    	{
    		if((app.joyTrg & 0x400L) != 0 || flg2 != 0)
    		{
    			snd_req_sub(app, KEY_DIR_8, 1);
    			app.sys_menu_pha = 1;

    			// Every topic opens scrolled to the top.
    			app.help_idx = 0;
    			app.help_idx_sta = 0;
    			if(japan)
    			{
        			app.menu_title = help_head[app.help_sub_idx];
    			}
    			else
    			{
        			app.menu_title = e_help_head[app.help_sub_idx];
    			}
    			// Each topic's value is passed to image_ptn_set_name_png, which loads into image
    			// slot 40. menu_help_ret and the soft key delete that slot again.
    			int[]	obj_tbl = new int[10]{4,4,4,12,12,13,13,13,14,14};
    			image_ptn_set_name_png(app, "set", 40, help_ptn,
    								1231, obj_tbl[app.help_sub_idx], KEY_ALL_WORK_IDX);
    		}
    		else
    		{
        		app.help_sub_idx = (sbyte)sel_ctrl(app);
    		}
    		}
		}
		else
		{
			// flg 1 and 2 come from the 0x40000 and 0x80000 triggers, and 3 and 4 from the 0x1000
			// and 0x2000 held bits. Below, they take the same branches as the 0x80, 0x40, 0x1 and
			// 0x8 keys.
			if((app.joyCnt & 0x4c9) == 0)
			{
	    		if((app.joyTrg & 0x40000L) !=  0)
				{
					flg = 1;
				}
	    		else if((app.joyTrg & 0x80000L) !=  0)
				{
					flg = 2;
				}
	    		else if((app.joyCnt & 0x1000L) != 0)
				{
					flg = 3;
				}
	    		else if((app.joyCnt & 0x2000L) != 0)
				{
					flg = 4;
				}
			}
			int	t;
            int mx;
            int my;
            int ax;
            int ay;
            int mw;
    		// drag_ctrl returns the drag distance in my and a flick code in t, which sets the
    		// inertia speed below.
    		t = drag_ctrl(0, out mx, out my, out ax, out ay, out mw, true, 4+3, 4+2);
			if(my != 0 || app.help_idx_ana_spd != 0)
			{
				if(app.help_idx_ana_spd != 0)
				{
					// A new touch (drag_start_y[0] not -1) cancels the inertia and rebases the
					// position so the drag starts fresh.
					if(drag_start_y[0] != -1)
					{
						app.help_idx_ana_y = 0;
						app.help_idx_sta_bk = app.help_idx_sta;
						app.help_idx_ana_spd = 0;
					}
					else
					{
						// The speed is stored in 65535ths of a pixel and is negated when applied.
						// For example, a speed of -65*65535 moves help_idx_sta down by 65.
						app.help_idx_sta += (short)(app.help_idx_ana_spd * -1 / 65535);
						// The speed decays to 85% each frame: a step of 65 becomes 55, then 46,
						// and so on. Inertia stops once a frame's step is within 5 px.
						app.help_idx_ana_spd = app.help_idx_ana_spd * 85 / 100;
						if(app.help_idx_ana_spd / 65535 <= 5 &&
						   app.help_idx_ana_spd / 65535 >= -5)
						{
							app.help_idx_ana_spd = 0;
						}
					}
				}
				else
				{
					my *= -1;
					// help_idx_ana_y is -1 on the first frame of a drag (set in the idle branch).
					// That frame only records the start offset in help_idx_sta_bk.
					if(app.help_idx_ana_y == -1)
					{
						app.help_idx_ana_y = 0;
						app.help_idx_sta_bk = app.help_idx_sta;
						app.help_idx_ana_spd = 0;
					}
					else
					{
						// The position is absolute: the saved start offset plus the negated drag
						// distance, not a per-frame sum.
						app.help_idx_sta = (short)(app.help_idx_sta_bk + my);
						// Flick codes 6 to 9 give speeds of -20 to -65 px per frame, and codes 14
						// to 17 give +20 to +65. For example, t=7 gives -(20+15)*65535.
						if(t >= 6 && t <= 9)
						{
							app.help_idx_ana_spd = -(20 + (t - 6) * 15) * 65535;
						}
						else if(t >= 14 && t <= 17)
						{
							app.help_idx_ana_spd = +(20 + (t - 14) * 15) * 65535;
						}
					}
				}
				// Whenever a clamp applies, the inertia stops and the drag origin is reset.
				if(app.help_idx_sta < 0)
				{
					app.help_idx_sta = 0;
					app.help_idx_sta_bk = app.help_idx_sta;
					app.help_idx_ana_spd = 0;
					drag_ctrl_start_pos_set(0, 0, 0);
				}
				else if((japan && app.help_idx_sta > (help[app.help_sub_idx].Length - 15) * 30) ||
				        (! japan && app.help_idx_sta > (e_help[app.help_sub_idx].Length-15) * 30))
				{
					if(japan)
					{
					    app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
					}
					else
			        {
					    app.help_idx_sta = (short)((e_help[app.help_sub_idx].Length - 15) * 30);
					}
					if(app.help_idx_sta < 0)
					{
						app.help_idx_sta = 0;
					}
					    app.help_idx_sta_bk = app.help_idx_sta;
					app.help_idx_ana_spd = 0;
					drag_ctrl_start_pos_set(0, 0, 0);
				}
			}
			else
			{
				// Marks the next drag as fresh so that its first frame rebases.
				app.help_idx_ana_y = -1;
				if((app.joy & _KEY_DIR_ANA_ALL3) != 0)
				{
					// The bar cursor position (0 to 322) is scaled to 0 to 65535 and then to the
					// scroll range. For example, 161 gives 32767, which gives 374 of a 750
					// maximum.
					i = get_analog_item_bar_cur_pos(app, 160, 322, 0, 2);
					i = i * 65535 / 322;
					if(japan)
					{
						app.help_idx_sta = (short)(((help[app.help_sub_idx].Length - 15) * 30) * i / 65535);
					}
					else
				    {
						app.help_idx_sta = (short)(((e_help[app.help_sub_idx].Length - 15) * 30) * i / 65535);
					}
					if(app.help_idx_sta < 0)
					{
						app.help_idx_sta = 0;
					}
				}
				else if((app.joyCnt & 0x1L) != 0 || flg == 3)
				{
					// Holding the key accelerates: genCnt grows by 2 per frame up to KEY_DIR_14,
					// and each step is 6*genCnt px (12, 24, 36 and so on).
					app.genCnt += 2;
					if(app.genCnt > KEY_DIR_14)
					{
						app.genCnt = KEY_DIR_14;
					}
					// Pressing up at the top wraps to the bottom. For topics shorter than 15 lines
					// this clamps back to 0.
					if(app.help_idx_sta > 0)
					{
						app.help_idx_sta -= (short)(6 * app.genCnt);
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
					else
					{
						if(japan)
						{
							app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
						}
						else
				        {
							app.help_idx_sta = (short)((e_help[app.help_sub_idx].Length - 15) * 30);
						}
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
				}
				else if((app.joyCnt & 0x8L) != 0 || flg == 4)
				{
					app.genCnt += 2;
					if(app.genCnt > KEY_DIR_14)
					{
						app.genCnt = KEY_DIR_14;
					}
					// Down wraps to the top only when already exactly at the bottom. The first
					// press that reaches the end clamps to it, and the next press wraps.
					if((japan && app.help_idx_sta + 450 == help[app.help_sub_idx].Length * 30) ||
					   (!japan && app.help_idx_sta + 450 == e_help[app.help_sub_idx].Length * 30))
					{
						app.help_idx_sta = 0;
					}
					else
					{
						app.help_idx_sta += (short)(6 * app.genCnt);
						if((japan && app.help_idx_sta + 450 > help[app.help_sub_idx].Length * 30) ||
						   (!japan && app.help_idx_sta +450 > e_help[app.help_sub_idx].Length * 30))
						{
							if(japan)
							{
				            	// Length*30-450 is the same bottom offset as (Length-15)*30.
				            	app.help_idx_sta = (short)(help[app.help_sub_idx].Length * 30 - 450);
							}
							else
					        {
				            	app.help_idx_sta = (short)(e_help[app.help_sub_idx].Length * 30 - 450);
							}
						}
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
				}
				else if((app.joyCnt & 0x80L) != 0 || flg == 1)
				{
					if(app.help_idx_sta > 0)
					{
						// A page is 210 px, which is 7 rows.
						app.help_idx_sta -= 210;
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
					else
					{
						if(japan)
						{
							app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
						}
						else
				        {
							app.help_idx_sta = (short)((e_help[app.help_sub_idx].Length - 15) * 30);
						}
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
				}
				else if((app.joyCnt & 0x40L) != 0 || flg == 2)
				{
					if((japan && app.help_idx_sta + 450 == help[app.help_sub_idx].Length * 30) ||
					   (!japan && app.help_idx_sta + 450 == e_help[app.help_sub_idx].Length * 30))
					{
						app.help_idx_sta = 0;
					}
					else
					{
						app.help_idx_sta += 210;
						if(japan)
						{
							if(app.help_idx_sta + 450 > help[app.help_sub_idx].Length * 30)
							{
								app.help_idx_sta = (short)(help[app.help_sub_idx].Length * 30 - 450);
							}
						}
						else if(app.help_idx_sta + 450 > e_help[app.help_sub_idx].Length * 30)
						{
							app.help_idx_sta = (short)(e_help[app.help_sub_idx].Length * 30 - 450);
						}
						if(app.help_idx_sta < 0)
						{
							app.help_idx_sta = 0;
						}
					}
				}
				// The acceleration resets once neither bit 0x1 nor bit 0x8 is held in app.joy.
				if((app.joy & 0x9L) == 0)
				{
					app.genCnt = 0;
				}
			}
		}
		}
		// Leaving help that was opened from the title takes two frames. The soft key sets
		// title_menu_end_flg, and the next frame restores the title state here.
		if(app.title_jump != 0)
		{
			if(app.title_menu_end_flg != 0)
			{
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				app.not_flip_cnt = 1;
				if(app.title_jump != 0)
				{
					app.sftKeyChg2 = 7;
				}
				// Restores the title's 5-entry selector on selSys.
				sel_ctrl_sub_init(app, 1, app.selSys, 5, 1, 1);
				app.title_jump = 0;
				app.sys_menu_pha = 0;
				app.title_menu_end_flg = 0;
				GSYS.res_unload_req_flg = 1;
			}
			else if((app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_8, 1);
				// In phase 0 this only flags the exit. In phase 1 it returns to the topic list and
				// frees the slot 40 image.
				if(app.sys_menu_pha == 0)
				{
					app.title_menu_end_flg = 1;
					app.sftKeyChg = 0;
				}
				else
				{
					image_delete(app, 40);
					if(japan)
					{
						app.menu_title = "ヘルプ";
					}
					else
					{
						app.menu_title = "Help";
					}
					app.sys_menu_pha = 0;
				}
			}
		}
	}
	/// <summary>
	/// Draws either the topic grid with the selected topic's two-line summary, or the scrolled page
	/// of the open topic.
	/// </summary>
	private void	menu_help_draw(GameLib app)
	{
		int	i;
		int	x;
		int	my;
		int	append_y = 94;
		int	cnt = 0;
		int	j = 0;
		int	k;
		int	col;
        // Colours picked by the one-digit index after an '@' in a help line.
        int[] help_font_color = new int[6]
        {
			0xF3D700,			// $C0$
			0x815E2D,			// $C1$
			0x9AE200,			// $C2$
			0x110BBFF,			// $C3$
			0x4BECFF,			// $C4$
			0x4BECFF			// $C5$
		};

		x = 463;
        snd_on_off_chk(app);
        if(app.sys_menu_pha == 0)
        {
        	for(i = 0 ; i < 10 ; i++)
        	{
	        	// Ten boxes in 2 columns and 5 rows. For example, i=3 sits at x=495 and
	        	// y=126+105=231.
	        	x = 65 + (i & 1) * 430;
	        	append_y = 126 + (i >> 1) * 105;
	        	int	color = 8;
	        	int	waku = 0;
	        	__setColor(app, 0xffffff);
	        	setShadowColor(app, 0x000000);
	        	// The selected box gets frame style 4, colour bit 0x4000 and yellow text.
	        	if(i == app.help_sub_idx)
	        	{
					waku = 4;
					color |= 0x4000;
    				__setColor(app, 0xffff00);
 				}
	        	draw_win_cur_area(app, x, append_y, 400, 70, color, waku, 100, 14+i);
	        	if(japan)
	        	{
					drawString_sub(app, help_head[i], x + 200, append_y + 23, 9);
				}
				else
				{
					drawString_sub(app, e_help_head[i], x + 200, append_y + 23, 9);
				}
        	}
			// Each topic's two summary lines sit at help_head_setumei[idx*2] and [idx*2+1].
			window_draw(app, 6, 8, 948, 74, 4, 1, 100);
        	__setColor(app, 0xffffff);
        	setShadowColor(app, 0x000000);
			for(i = 0 ; i < 2 ; i++)
			{
				if(japan)
				{
					drawString_sub(app, help_head_setumei[app.help_sub_idx * 2 + i],
								   480, 16 + i * 30, 9);
				}
				else
				{
					drawString_sub(app, e_help_head_setumei[(int)app.help_sub_idx * 2 + i],
								   480, 16 + i * 30, 9);
				}
			}
        }
        else
        {
        	int	s;
        	int	e;
        	int	f;
        	// s is the first visible row and e is the pixel offset inside it. For example, 95
        	// gives row 3 with every row drawn 5 px higher.
        	s = app.help_idx_sta / 30;
        	e = app.help_idx_sta % 30;
        	drag_area_set(0, 4, 70, 863, 516, 0, 0, 0, 0, 0, 0, 0, 0);
        	setClipPush();
        	setClip(0, append_y, 960, 450);
			// When a row is partly scrolled off, 16 rows are drawn so the bottom gap is filled.
			// The clip keeps them inside the 450 px view.
			f = 15;
			if(e != 0)
			{
				f += 1;
			}
			// my holds the left margin of 463, and x is reset to it for every row.
			my = x;
			for(i = 0 ; i < f ; i++)
			{
				if(japan)
				{
					if(i >= help[app.help_sub_idx].Length)
					{
						break;
					}
				}
				else if(i >= e_help[app.help_sub_idx].Length)
				{
					break;
				}
				cnt = 0;
				x = my;
				// Markup is read in a fixed order: any '#' icon tags, one '$n$' indent, one '@d'
				// colour, then a '*' centred line, an '&' line with inline colours, or plain text.
				if((japan && help[app.help_sub_idx][i + j + s].Length > 0) ||
				   (!japan && e_help[app.help_sub_idx][i + j + s].Length > 0))
				{
					__setColor(app, 0xffffff);
					while((japan && help[app.help_sub_idx][i + j + s][cnt] == '#') ||
					      (!japan && e_help[app.help_sub_idx][i + j + s][cnt] == '#'))
					{
						if(japan)
						{
							// An icon tag is '#' plus three digits that index help_ptn_tbl, 4
							// characters in all.
							k = int.Parse(help[app.help_sub_idx][i + j + s].Substring(cnt + 1, 3));
						}
						else
						{
							k = int.Parse(e_help[app.help_sub_idx][i + j + s].Substring(cnt + 1, 3));
						}
						// Entries whose first value is negative draw nothing, but their tag is
						// still consumed.
						if(help_ptn_tbl[k][0] >= 0)
						{
							draw_ptn(app, help_ptn_tbl[k][0], help_ptn_tbl[k][1],
									 append_y + help_ptn_tbl[k][2] - e);
						}
						cnt += 4;
					}
					if((japan && help[app.help_sub_idx][i + j + s][cnt] == '$') ||
					   (!japan && e_help[app.help_sub_idx][i + j + s][cnt] == '$'))
					{
						// Finds the closing '$'. For "$40$" this gives k=3, so x grows by 40 and
						// cnt by 4.
						k = 1;
						while((japan && help[app.help_sub_idx][i + j + s][cnt + k] != '$') ||
						      (!japan && e_help[app.help_sub_idx][i + j + s][cnt + k] != '$'))
						{
							k++;
							if((japan && cnt + k >= help[app.help_sub_idx][i + j + s].Length) ||
							   (!japan && cnt + k >= e_help[app.help_sub_idx][i + j + s].Length))
							{
								break;
							}
						}
						if(japan)
						{
							k = int.Parse(help[app.help_sub_idx][i + j + s].Substring(cnt + 1, k - 1));
						}
						else
						{
							k = int.Parse(e_help[app.help_sub_idx][i + j + s].Substring(cnt + 1, k - 1));
						}
						x += k;
						cnt += k + 1;
					}
					if((japan && help[app.help_sub_idx][i + j + s][cnt] == '@') ||
					   (!japan && e_help[app.help_sub_idx][i + j + s][cnt] == '@'))
					{
						if(japan)
						{
							// One digit selects from help_font_color. The code is 2 characters.
							k = int.Parse(help[app.help_sub_idx][i + j + s].Substring(cnt + 1, 1));
						}
						else
						{
							k = int.Parse(e_help[app.help_sub_idx][i + j + s].Substring(cnt + 1, 1));
						}
						__setColor(app, help_font_color[k]);
						cnt += 2;
					}
					if((japan && help[app.help_sub_idx][i + j + s][cnt] == '*') ||
					   (!japan && e_help[app.help_sub_idx][i + j + s][cnt] == '*'))
					{
						if(japan)
						{
							// The rest of the line is passed through get_pname_chg and centred on
							// x=479.
							drawStringCenter(get_pname_chg(app, help[app.help_sub_idx][i + j + s].Substring(cnt + 1)),
											 479, append_y - e);
						}
						else
						{
							drawStringCenter(get_pname_chg(app, e_help[app.help_sub_idx][i + j + s].Substring(cnt + 1)),
											 479, append_y - e);
						}
					}
					else if((japan && help[app.help_sub_idx][i + j + s][cnt] == '&') ||
					        (!japan && e_help[app.help_sub_idx][i + j + s][cnt] == '&'))
					{
						k = cnt + 1;
						var str_work = new System.Text.StringBuilder();
						str_work.Length = 0;
						if(japan)
						{
							for(; k + 2 < help[app.help_sub_idx][i + j + s].Length ; k++)
							{
								if(help[app.help_sub_idx][i + j + s][k + 0] == '%' && help[app.help_sub_idx][i + j + s][k + 1] == 'C')
								{
									// A "%Cd" code draws the text collected so far at x and
									// advances x by its width. It then switches to col_tbl[d] and
									// skips the 3 code characters (k += 2 plus the loop's ++).
									_drawString(get_pname_chg(app, str_work.ToString()), x, append_y - e);
									x += get_str_width(str_work.ToString());
									str_work.Length = 0;
									col = int.Parse(help[app.help_sub_idx][i + j + s].Substring(k + 2, 1));
									__setColor(app, col_tbl[col]);
									k += 2;
								}
								else
								{
									str_work.Append(help[app.help_sub_idx][i + j + s][k]);
								}
							}
						}
						else
						{
							for(; k + 2 < e_help[app.help_sub_idx][i + j + s].Length ; k++)
							{
								if(e_help[app.help_sub_idx][i + j + s][k + 0] == '%' && e_help[app.help_sub_idx][i + j + s][k + 1] == 'C')
								{
									_drawString(get_pname_chg(app, str_work.ToString()), x, append_y - e);
									x += get_str_width(str_work.ToString());
									str_work.Length = 0;
									col = int.Parse(e_help[app.help_sub_idx][i + j + s].Substring(k + 2, 1));
									__setColor(app, col_tbl[col]);
									k += 2;
								}
								else
								{
									str_work.Append(e_help[app.help_sub_idx][i + j + s][k]);
								}
							}
						}
					}
					else
					{
						if(japan)
						{
							_drawString(get_pname_chg(app, help[app.help_sub_idx][i + j + s].Substring(cnt)), x, append_y - e);
						}
						else
						{
							_drawString(get_pname_chg(app, e_help[app.help_sub_idx][i + j + s].Substring(cnt)), x, append_y - e);
						}
					}
				}
				// Each row, even an empty one, moves down 30 px.
				append_y += 30;
			}
			setClipPop();
			if(japan)
			{
				// The scrollbar gets the topic's full height (Length*30), the 450 px view and the
				// current offset.
				draw_item_bar_analog(app, 910, 130, 382, help[app.help_sub_idx].Length * 30, 450, app.help_idx_sta);
			}
			else
			{
				draw_item_bar_analog(app, 910, 130, 382, e_help[app.help_sub_idx].Length * 30, 450, app.help_idx_sta);
			}
		}
	}

	/// <summary>
	/// Back handler. From the topic list it leaves help. From a page it returns to the topic list.
	/// </summary>
	private void	menu_help_ret(GameLib app)
	{
        if(app.sys_menu_pha == 0)
        {
        	// Restores the main menu selector on selMnu.
        	sel_ctrl_sub_init(app, 2, app.selMnu, 12, 6, 1);
        	app.sub_cock_draw_cancel_flg = 0;

        	app.genCnt = 0;
			if(japan)
			{
	        	app.menu_title = "MENU";
	        }
	        else
	        {
	        	app.menu_title = "Menu";
	        }
        	kill_menu();
        }
        else
        {
        	// Frees the slot 40 pattern loaded when the topic was opened.
        	image_delete(app, 40);
			if(japan)
			{
	        	app.menu_title = "ヘルプ";
	        }
	        else
	        {
	        	app.menu_title = "Help";
	        }
        	app.sys_menu_pha = 0;
        }
	}

	/// <summary>
	/// Resets item menu state, builds the item list, sets the title and touch handling, and
	/// registers the item menu's control, draw and back handlers.
	/// </summary>
	private void	menu_item_init(GameLib app)
	{
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.have_item_list_max = 0; // 所持アイテムの数

        app.show_item_sel = 0;

        app.selGrp = 0;
        app.selSys = 0;
        app.itemIdx = 0;
        app.itemIdxSta = 0;

		app.player_max = (sbyte)player_num_get(app);
		item_list_make(app, 0);
    	// The cursor starts in the list (selSys 1) only when item_list_make left a positive
    	// have_item_list_max.
    	if(app.have_item_list_max > 0)
    	{
	        app.selSys = 1;
		}
    	sel_ctrl_init(app, 1, app.selGrp, 5);
        GSYS.res_unload_req_flg = 1;
		app.genCnt = 0;
        if(japan)
        {
       		app.menu_title = "アイテム";
       	}
       	else
       	{
       		app.menu_title = "Item";
       	}

 		menu_flick_init(app);
 		page_window_touch_init(app);

		app.item_dust_flg = 0;
        app.genFlg = 0;
		// From here on, menu_item_ctrl, menu_item_draw and menu_item_ret handle the item menu.
		add_menu(menu_item_ctrl, menu_item_draw, menu_item_ret);
	}
}
