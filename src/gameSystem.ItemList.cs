/*
 * Draws and drives two kinds of list menus: a grid of item boxes that pages through a list, and a
 * wrapping vertical roll of rows kept per drag id. Both draw methods get the scroll offset from
 * drag_button_draw_ctrl. When app.list_camera_cancel is 0 they narrow drawing to the list's
 * rectangle with g2d_req_init and clear clip_enable_flg, draw the rows, then flush and restore
 * both. item_list_ctrl and dram_item_list_ctrl turn a tap from drag_button_ctrl, or a mapped key
 * in item_list_ctrl, into a selection index and can raise _KEY_DIR_SELECT in app.joyTrg.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	
	/// <summary>
	/// Lays out draw_dip_max cells, x_line to a row, at a pitch of xwh by wht, starting from list
	/// index draw_idx_sta; for example x_line 2, xwh 200, wht 80 puts cell 3 at column 1, row 1, so
	/// at (x+200, y+80).
	/// </summary>
	private void item_list_draw(GameLib app, int x,int y,int wh,int ht,int xwh,int wht,
			short[] list,string[] draw_str_tbl,ref int draw_idx_sta,int draw_dip_max,int list_max,
			int x_line,int now_sel,int stop_sel,int draw_type,int sys_key_st){
		
		int i,ux,uy,sub_offsetY;
		int t = 0;
		int item_use;
		int j = 0;
		int box_type = 1;
		int uk = 0;
		int ul = 0;
		int um = 0;
		int un = 0;
		string s;
		
		bool tmp_clip_flg = clip_enable_flg;
		int col_r = 0;
		int col_g = 0;
		int col_b = 0;
		int col2_r = 0;
		int col2_g = 0;
		int col2_b = 0;
		int col_a = 0;
		int col2_a = 0;
		int bg_a = 0;
		int sx,sy;
		int mskOfsX = 0;
		
		sx = ux = x;
		sy = uy = y;
		
		uk = draw_dip_max;
		
		// A nonzero drag offset means a part row is showing, so one more row of cells is drawn
		// unless the start is already on the last page; box_type 0 turns off the selection colour
		// while the list moves.
		sub_offsetY = drag_button_draw_ctrl(0,ref x,ref y,ref draw_idx_sta);
		if(sub_offsetY != 0){
			if(draw_idx_sta < list_max-draw_dip_max){
				draw_dip_max += x_line;
			}
			box_type = 0;
		}
		
		if(draw_type == 9){
			mskOfsX = gameSystem.KEY_DIR_2;
		}
		
		if(app.list_camera_cancel == 0){
			i = xwh;
			if(xwh == 0){
				i = wh;
			}
			
			req_flush(1);
			// The clip height is wht*uk/x_line-(wht-ht), the rows shown less the gap under the
			// last one; uk 6, x_line 2, wht 80, ht 70 gives 240-10 = 230.
			g2d_req_init(layer_zoom[cam_layer],
				(ux-mskOfsX)+screen_ofx,uy-screen_ofy,
				(i*x_line+mskOfsX), (wht*uk/x_line-(wht-ht)),
				(i*x_line+mskOfsX)/2, (wht*uk/x_line-(wht-ht))/2);
			clip_enable_flg = false;
			// x and y lose the same origin that was passed to g2d_req_init, so cells are placed
			// relative to the clip rectangle.
			x -= (ux + -mskOfsX + screen_ofx);
			y -= (uy + screen_ofy);
		}
		
		item_use = draw_idx_sta;
		for(i = 0;i < draw_dip_max;i++){
			ux = x + (i % x_line) * xwh;
			uy = y + (i / x_line) * wht;
			bg_a = 100;
			
			int loffset;
			int bt = 0;
			loffset = 8;
			int sel_offsetY = 0;
			int fc = 8;
			
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			// The 0x4000 bit in loffset marks the selected cell, and the draw_type 9 branch tests
			// it to run the page timer.
			if(item_use == now_sel && box_type != 0 && stop_sel != -2){
				sel_offsetY = 4;
				loffset = (8 | 0x4000);
				__setColor(app, 0xffff00);
			}
			// For draw_type 0 this keeps the lift but clears the marker bit when the option group
			// is active and the entry isn't the first one.
			if(draw_type == 0 && item_use == now_sel && item_use != 0 && app.selGrp == 0 && app.selOptSta != 0)
			{
				sel_offsetY = 4;
				loffset = 8;
			}
			
			// Slots past list_max still get an empty frame, so the grid keeps its shape on a short
			// last page.
			if(item_use >= list_max){
				if(bt == 0){
					window_draw(app, ux, uy, wh,ht,1,4,100);
					
				}else{
					fillRectGradationRGB(ux, uy, wh, ht, ( (col_r & 0xFF) | ( (col_g & 0xFF) << 8) | ( (col_b & 0xFF) << gameSystem.KEY_DIR_2) ), ( (col2_r & 0xFF) | ( (col2_g & 0xFF) << 8) | ( (col2_b & 0xFF) << gameSystem.KEY_DIR_2) ), 100, 100, 0);
				}
			}else{
				
				if(bt == 0){
					window_draw(app, ux, uy, wh,ht,loffset,sel_offsetY,100);
				}else{
					fillRectGradationRGB(ux, uy, wh, ht, ( (col_r & 0xFF) | ( (col_g & 0xFF) << 8) | ( (col_b & 0xFF) << gameSystem.KEY_DIR_2) ), ( (col2_r & 0xFF) | ( (col2_g & 0xFF) << 8) | ( (col2_b & 0xFF) << gameSystem.KEY_DIR_2) ), 100, 100, 0);
				}
				
				if(sys_key_st >= 0){
					
					// The key index follows the screen slot (sys_key_st + i), not the list index.
					sys_key_req(sys_key_st + i, ux, uy, wh, ht, 1, 2);
				}
				// Each entry takes three strings from draw_str_tbl starting at list value times 3:
				// +0 and +2 go on two lines, and +1 goes 400 to the right in white. A list value
				// of 5 uses 15, 17 and 16.
				if(draw_type == 0){
					drawString_sub(app, draw_str_tbl[(list[item_use]*3)], ux + gameSystem.KEY_DIR_10, uy + 14, 8);
					drawString_sub(app, draw_str_tbl[(list[item_use]*3)+2], ux + gameSystem.KEY_DIR_10, uy + 50, 8);
					__setColor(app, 0xffffff);
					drawString_sub(app, draw_str_tbl[(list[item_use]*3)+1], (ux + gameSystem.KEY_DIR_10 ) + 400, uy+14, 9);
				}else if(draw_type == 9){
					// Values of 0 or more show the name at this slot's own index. A nonzero
					// shop_price_list entry adds pattern 378. -1 shows a placeholder, and lower
					// values are headers: -2 gives index 0, -3 gives index 1.
					if(list[item_use] > -1){
						drawString_sub(app, draw_str_tbl[item_use], ux+31, uy + 17 , 8);
						
						if(app.shop_price_list[item_use] != 0){
							draw_ptn(app, 378, ux, uy);
						}
					}else if(list[item_use] == -1){
						if(japan){
							drawString_sub(app, "？？？？？？？？？" , ux+31 , uy + 17 + 4 , 8);
						}else{
							drawString_sub(app, "???" , ux+31 , uy + 17 + 4 , 8);
						}
					}else{
						if(japan){
							s = string.Format("【{0}】", zukan_kasira_str[(list[item_use] * -1)-2]);
						}else{
							s = string.Format("【{0}】", e_zukan_kasira_str[(list[item_use] * -1)-2]);
						}
						drawString_sub(app, s , ux+31 , uy + 17 + 4 , 8);
					}
					if((loffset & 0x4000) != 0)
					{
						
						// Advances once for each draw of the selected cell and goes back to 0
						// after it passes 180.
						app.zukan_draw_chg_time++;
						if(app.zukan_draw_chg_time > 180)
						{
							app.zukan_draw_chg_time = 0;
						}
					}
				}
			}
			
			
			item_use++;
		}
		
		if(app.list_camera_cancel == 0){
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
		// Fades are drawn over the top half of the first cell when earlier entries exist, and over
		// the bottom half of the last cell when later entries remain, or in either case while a
		// drag has moved y.
		if(stop_sel != -2){
			if(draw_idx_sta > 0 || (sub_offsetY != 0 && y!=0 )){
				
				fillRectGradationRGB(sx , (sy - 2) , wh, ht/2, 0, 0, 100, 0, 0);
			}
			
			if((draw_idx_sta + draw_dip_max) < list_max || (sub_offsetY != 0  && y!=0)){
				
				fillRectGradationRGB(sx , ((sy + (wht*(uk-1))) + ht - (ht/2) + 2), wh, ht/2, 0, 0, 0, 100, 0);
			}
		}
	}
	
	/// <summary>
	/// A tap wins and returns at once. In sel_mode 0 a tap on a new index only selects it with a
	/// sound, and a tap on the current one raises SELECT. Any other mode selects and raises SELECT
	/// together.
	/// </summary>
	private int item_list_ctrl(GameLib app, int now_sel,int sel_sta, int chk_key_str,int chk_key_max, int sel_mode){
		
		int i,j;
		int apply_idx;
		
		apply_idx = drag_button_ctrl(0,ref app.itemIdxSta,ref app.itemIdx,true,10);
		if(apply_idx != -1){
			i = sel_sta + apply_idx;
			if(sel_mode == 0){
				if(now_sel != i){
					snd_req_sub(app,gameSystem.KEY_DIR_7,1);
					now_sel = i;
				}else{
					
					app.joyTrg |= gameSystem._KEY_DIR_SELECT;
				}
			}else{
				now_sel = i;
				app.joyTrg |= gameSystem._KEY_DIR_SELECT;
			}
			return now_sel;
		}
		
		// Follows app.itemIdx, which the drag call may have moved.
		if(now_sel != app.itemIdx){
			now_sel = app.itemIdx;
		}
		
		for(j = 0;j < chk_key_max;j++){
			// Keys count only while none of the 0x4C9 bits are held in joyCnt, and only the first
			// matching key is handled. get_sc_key_idx gives a key_def_tbl index, and taking away
			// chk_key_str leaves the offset from sel_sta.
			if((app.joyCnt & 0x4C9L) == 0 && ((app.joyTrg & key_def_tbl[chk_key_str + j]) != 0)){
				
				i = get_sc_key_idx(app.joyTrg & key_def_tbl[chk_key_str + j]) - chk_key_str;
				if(now_sel != (sel_sta + i)){
					snd_req_sub(app,gameSystem.KEY_DIR_7,1);
					now_sel = sel_sta + i;
				}else{
					
					app.joyTrg |= gameSystem._KEY_DIR_SELECT;
				}
				break;
			}
		}
		return now_sel;
	}
	
	/// <summary>
	/// Draws the roll for drag_id from its own list, string and icon tables in a 28 font, then sets
	/// the font back to 24.
	/// </summary>
	private void dram_roll_item_draw(GameLib app,int drag_id,int x,int y,ref int draw_idx_sta,int stop_sel,int draw_type){
		
		setFont(0, 28);
		int i,ux,uy,sub_offsetY;
		int t = 0;
		int item_use;
		int j = 0;
		int box_type = 1;
		int uk = 0;
		int ul = 0;
		int um = 0;
		int un = 0;
		string s;
		
		bool tmp_clip_flg = clip_enable_flg;
		int col_r = 0;
		int col_g = 0;
		int col_b = 0;
		int col2_r = 0;
		int col2_g = 0;
		int col2_b = 0;
		int col_a = 0;
		int col2_a = 0;
		int bg_a = 0;
		int sx,sy;
		int ww;
		int zz = 75;
		int tate_draw_num = drag_btn_gyo[drag_id];
		int paternum = drag_btn_list_all_num[drag_id];
		int hoso_ofx;
		int list_ofy;
		int pp,tx,ty;
		int kk;
		short[] lst = dram_roll_list[drag_id];
		string[] strlist = dram_roll_str_list[drag_id];
		short[] iconlist = dram_roll_icon_list[drag_id];
		
		// With sys_save[63] set the backing is fully opaque; otherwise zz 75 gives 255*75/100 =
		// 191 in the top byte of the colour.
		if(app.sys_save[63] != 0){
			zz = 100;
		}
		// While the roll is moving, only the selected row's band is filled, and the loop below
		// draws only the middle row.
		if(dram_roll_move_flg[drag_id]==0){
			fillRectRGB(x+1 ,(y+1)  , dram_roll_width[drag_id]-2 , dram_roll_height[drag_id] - 2 ,win_col_tbl[4][0]|(((255*(zz) / 100) & 0xff)<<24),0,1);
		}else{
			fillRectRGB(x+1 ,(y+1) +(drag_key_area_ofy[drag_id])+(drag_btn_select_idx[drag_id]*drag_btn_height[drag_id])  , dram_roll_width[drag_id]-2 , drag_btn_height[drag_id] - 2 ,win_col_tbl[4][0]|(((255*(zz) / 100) & 0xff)<<24),0,1);
		}
		
		hoso_ofx = sx = ux = x;
		list_ofy = uy = y;
		
		uk = tate_draw_num;
		y += (drag_key_area_ofy[drag_id]);
		// At rest the rows are drawn from the roll's own first row, which drag_button_ctrl keeps.
		draw_idx_sta = drag_btn_idx[drag_id];
		sub_offsetY = drag_button_draw_ctrl(drag_id,ref x,ref y,ref draw_idx_sta);
		if(sub_offsetY != 0){
			// A part row is showing, so one extra row is drawn.
			tate_draw_num++;
			box_type = 0;
		}
		
		if(app.list_camera_cancel == 0){
			
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer],
				(ux + screen_ofx), (uy + 1 ) - screen_ofy,
				dram_roll_width[drag_id],(dram_roll_height[drag_id] - 2),
				dram_roll_width[drag_id]/2,((dram_roll_height[drag_id] - 2))/2);
			clip_enable_flg = false;
			x -= (ux + screen_ofx);
			y -= ((uy + 1) + screen_ofy);
		}
		
		item_use = draw_idx_sta;
		for(i = 0;i < tate_draw_num;i++, item_use++){
			if(dram_roll_move_flg[drag_id] != 0 && i != (tate_draw_num/2)){
				continue;
			}
			ux = x;
			uy = y + (i * drag_btn_height[drag_id]);
			// Wraps the index into the pattern count by repeated steps: with 5 entries, 7 becomes
			// 2 and -1 becomes 4.
			if(item_use >= paternum){
				for(;item_use >= paternum;item_use -= paternum){}
			}else if(item_use < 0){
				for(;item_use < 0;item_use += paternum){}
			}
			
			bg_a = 100;
			sub_offsetY = 0;
			int fc = 9;
			
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			// A select index of -1 highlights every row.
			if(drag_btn_select_idx[drag_id] == -1 || i == drag_btn_select_idx[drag_id])
			{
				if(box_type != 0 && stop_sel != -2){
					__setColor(app, 0xffff00);
				}
			}
			
			if(draw_type == 1){
				// Title entries with value 2 are greyed while ttlDsp is 0. Text is centred on the
				// roll and placed 13 above the row's middle.
				if(lst[item_use] == 2 && app.ttlDsp == 0){
					__setColor(app, 0x949494);
					bg_a = 50;
				}
				if(japan){
					drawString_sub(app, ((string)"" + (title_str_tbl[(int)(lst[item_use])])),
						x+(dram_roll_width[drag_id]/2) ,
						uy+(drag_btn_height[drag_id]/2)-13,fc);
				}else{
					drawString_sub(app, ((string)"" + (e_title_str_tbl[(int)(lst[item_use])])),
						x+(dram_roll_width[drag_id]/2) ,
						uy+(drag_btn_height[drag_id]/2)-13,fc);
				}
			}else if(draw_type == 2){
				// Items flagged 1 in shop_item_list are greyed, and their icon is drawn at half
				// alpha through bg_a.
				if(app.shop_item_list[item_use] == 1){
					__setColor(app, 0x949494);
					bg_a = 50;
				}
				s = strlist[lst[item_use]];
				int ic;
				ic = iconlist[lst[item_use]];
				
				if(japan){
					drawString_sub(app, ((string)"" + s),
						x+(dram_roll_width[drag_id]/2) ,
						uy+(drag_btn_height[drag_id]/2)-13,fc);
				}else{
					drawString_sub(app, ((string)"" + s),
						x+(dram_roll_width[drag_id]/2) ,
						uy+(drag_btn_height[drag_id]/2)-13,fc);
				}
				
				draw_ptn_sub2(app, ic,
					(x+(gameSystem.KEY_DIR_16) ) - 5, (uy+5),
					100,100,0,100,bg_a,0,0,0,0,0,0);
					
				
			}else if(draw_type == 3){
				s = strlist[item_use];
				drawString_sub(app, ((string)"" + s),
					x+(dram_roll_width[drag_id]/2) ,
					uy+(drag_btn_height[drag_id]/2)-13,fc);
			}else if(draw_type == 4){
				// Draws the list value as a number instead of looking up a string.
				draw_kazu_str_sub(app, lst[item_use],1,
					x+(dram_roll_width[drag_id]/2) ,
					uy+(drag_btn_height[drag_id]/2)-13,
					1,fc,gameSystem.KEY_DIR_5);
			}else if(draw_type == 5){
				// Uses the same value rules as draw_type 9 in item_list_draw: a name, the -1
				// placeholder, or a header from -2 down.
				if(lst[item_use] > -1){
					s = strlist[item_use];
					drawString_sub(app, ((string)"" + s),
						x+(dram_roll_width[drag_id]/2) ,
						uy+(drag_btn_height[drag_id]/2)-13,fc);
				}else if(lst[item_use] == -1){
					if(japan){
						drawString_sub(app, "？？？？？？？？？" ,x+(dram_roll_width[drag_id]/2) ,uy+(drag_btn_height[drag_id]/2)-13,fc);
					}else{
						drawString_sub(app, "???" ,x+(dram_roll_width[drag_id]/2) ,uy+(drag_btn_height[drag_id]/2)-13,fc);
					}
				}else{
					if(japan){
						s = string.Format("【{0}】", zukan_kasira_str[(lst[item_use] * -1)-2]);
					}else{
						s = string.Format("【{0}】", e_zukan_kasira_str[(lst[item_use] * -1)-2]);
					}
					drawString_sub(app, s ,x+(dram_roll_width[drag_id]/2) ,uy+(drag_btn_height[drag_id]/2)-13,fc);
				}
			}else{
				s = strlist[item_use];
				drawString_sub(app, ((string)"" + s),
					x+(dram_roll_width[drag_id]/2) ,
					uy+(drag_btn_height[drag_id]/2)-13,fc);
			}
			
		}
		
		if(app.list_camera_cancel == 0){
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}
		
		if(dram_roll_move_flg[drag_id] == 0){
			// At rest the top and bottom fades are each 30% of the roll's height, so a height of
			// 300 gives 90.
			j = ((dram_roll_height[drag_id] * 30) / 100);
			fillRectGradationRGB(sx+2 , (list_ofy+2), dram_roll_width[drag_id]-4, j ,2627341 , 2627341 , 100, 0, 0);
			fillRectGradationRGB(sx+2 ,((list_ofy + dram_roll_height[drag_id])-2-j) , dram_roll_width[drag_id]-4 , j ,2627341 , 2627341 , 0,100, 0);
			
			window_draw(app,sx,list_ofy,dram_roll_width[drag_id],dram_roll_height[drag_id],8,11,100);
		}else{
			window_draw(app,sx,list_ofy +(drag_key_area_ofy[drag_id])+(drag_btn_select_idx[drag_id]*drag_btn_height[drag_id])+(0),dram_roll_width[drag_id],drag_btn_height[drag_id],8,11,100);
		}
		
		// pp is the top of the selected row, and the band and both end patterns line up on it.
		pp = list_ofy + (drag_key_area_ofy[drag_id])+(drag_btn_select_idx[drag_id]*drag_btn_height[drag_id]);
		
		// ww is about (width+2)*20 and sets the horizontal scale of pattern 318; a width of 98
		// gives 131070000+58982 divided by 65535, which is 2000.
		j = ((dram_roll_width[drag_id]+(2)) * 65535 / 5);
		ww = j*100+58982;
		ww /= 65535;
		
		draw_ptn_sub2(app,318,sx-1,pp+3,ww,100,0,100,icade_col_par_get_sub(2,app.sysTim),0
			,0,0,0,0,0);
		
		
		draw_ptn(app,178,sx-12,pp+3);
		draw_ptn(app,179,sx+dram_roll_width[drag_id]-13,pp+3);
		setFont(0, 24);
	}
	
	/// <summary>
	/// Returns the index of the tapped item, wrapped once past the end, and sets SELECT. When
	/// nothing is tapped, it returns the index under the selected row.
	/// </summary>
	private int dram_item_list_ctrl(GameLib app,int drag_id,long key){
		
		int i,j,apply_idx;
		int h = drag_btn_gyo[drag_id];
		int s;
		int uup = 0;
		int sub_func = 0;
		
		// The last argument is the distance that turns a touch into a drag (drag_ctrl); the key
		// mask (joyCnt, 0 while a finger rests) made every tap a drag, so a row of the roll could
		// never be tapped. The item lists' tap distance, 10, is used (drag_button_ctrl(0, .., 10)).
		apply_idx = drag_button_ctrl(drag_id,ref uup,ref sub_func,true,key != 0 ? (int)key : 10);
		
		if(apply_idx != -1){
			// uup holds the roll's first row, so the tapped row is offset from it. One wrap only:
			// with 5 entries, uup 4 and a tap on row 2 give 6, then 1.
			i = uup + apply_idx;
			if(i >= drag_btn_list_all_num[drag_id]){
				i -= drag_btn_list_all_num[drag_id];
			}
			s = i;
			app.joyTrg |= gameSystem._KEY_DIR_SELECT;
			
			return s;
		}
		s = uup + drag_btn_select_idx[drag_id];
		return s;
	}
	private void menu_title_draw(GameLib app,int x,int y){
	}
	
}
