/*
 * Finishes the weapon improvement flow and runs the character status screen. custom_end writes the
 * chosen result into a weapon through get_wep_param/set_wep_param in one of three modes: it
 * unequips the held weapon first and re-equips it afterwards, removes used items, rebuilds the
 * weapon list, and pulls HP, MP and the list cursor back into range. menu_stat_init prepares the
 * shared state on app and registers menu_stat_ctrl, menu_stat_draw and menu_stat_ret with
 * add_menu. Each frame, ctrl moves focus between the command buttons, the character row and three
 * pages, and draw renders the current page. menu_stat_ret restores the parent menu and calls
 * kill_menu.
 */
using System;

public partial class gameSystem
{
private void menu_custom_sub_draw(GameLib app)
{

}

/// <summary>
/// 改良の後確認終了時
/// </summary>
/// <param name="app">App.</param>
private void menu_custom_sub_ret(GameLib app)
{

	}
/// <summary>
/// 終了時の処理
/// </summary>
private void custom_end(GameLib app, int mode)
{
	int i;
	int j, num, hp, type, item_wep_id, item_wep_id2, target_id;
	int n_add_num;
	n_add_num = 0;
	int n_add_freq=0;

	// Item ids of 150 and above take the weapon id directly from scr_hensu[1694+id-150]. Lower ids
	// take bits 8 to 15 of scr_hensu[1700+id]; for example, a stored 0x1234 gives 0x12.
	if( app.have_item_list[app.itemIdx] >= 150 )
		item_wep_id = app.scr_hensu[1694+app.have_item_list[app.itemIdx]-150];
	else
	{
		j = app.scr_hensu[1700+app.have_item_list[app.itemIdx]];
		item_wep_id = (short)((j>>8)&0xff);
	}

	// Mode 0 applies the new level, experience and slot increases. Otherwise, a cursor on entry
	// 9999 removes one slot element, and any other cursor entry copies elements from a donor
	// weapon.
	if( mode == 0 )
	{
		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			// Read before item_soubi_sub unequips the weapon, so they can be packed into the
			// re-equip call that follows the parameter change.
			n_add_num = app.scr_hensu[514+app.have_item_list[app.itemIdx]-150];
			n_add_freq = app.scr_hensu[1694+app.have_item_list[app.itemIdx]-150];
			// 装備武器をはずす
			item_soubi_sub( app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1 );
		}

		// At a combined level of 999 or more, all three experience parts are zeroed, so the
		// experience written two steps later is 0.
		if( app.custom_base_lv+app.custom_add_lv >= 999 )	// 武器LVマックスの場合、武器経験値をクリア
		{
			app.custom_base_exp = 0;	// 改良前レベル(武器経験値)
			app.custom_add_exp = 0;
			app.custom_sub_exp = 0;
		}
		// 武器LVを変更する
		set_wep_param( app, item_wep_id, 1, app.custom_base_lv+app.custom_add_lv );
		// 武器経験値を変更する
		set_wep_param( app, item_wep_id, 0, app.custom_base_exp+app.custom_add_exp-app.custom_sub_exp );
		// scr_hensu[1078] only ever rises, so it keeps the highest weapon level reached;
		// trophy_data_chk runs only when it actually rises.
		if( app.scr_hensu[1078] < app.custom_base_lv+app.custom_add_lv )
		{
			app.scr_hensu[1078] = (short)(app.custom_base_lv+app.custom_add_lv);
			trophy_data_chk( app, 1078 );
		}

		// スロット武器要素を移植
		for( j=0 ; j<4 ; j++ )
        {
			// Parameter 2+j holds a slot's value and 10+j its type. The value is capped at 100, or
			// at 25 for type 22. Example: value 90 plus level 20 adds only 10, giving 100; a
			// type-22 slot at 20 plus 10 adds 5, giving 25. Slots with level 0, or already at the
			// cap, stay as they are.
			target_id = get_wep_param( app, item_wep_id, 2+j );
			type = get_wep_param( app, item_wep_id, 10+j );
			hp = 100;
			if( type == 22 )
				hp = 25;

			if( app.slot_param_lv[j] > 0 && target_id < hp )
			{
				if( target_id+app.slot_param_lv[j] > hp )
					i = hp-target_id;
				else
					i = app.slot_param_lv[j];
				set_wep_param( app, item_wep_id, 2+j, target_id+i );
			}
		}
		
		// 武器効果
		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			// The low 16 bits carry n_add_num and bits 16 to 23 carry the low byte of n_add_freq.
			// Example: freq 3 and num 500 give 196608+500 = 197108.
			num = ((n_add_freq&0xff)<<16)|(n_add_num&0x0000FFFF);
			item_soubi_sub( app, 0, num, app.scr_hensu[269+app.show_chr], -1, 1, 1 );
		}

		i = 0;
		j = 0;
		// Each entry with a nonzero buy count was used as material. Ids below 150 are deleted from
		// the held list. Ids of 150 or more are only remembered, and the last such id is
		// unequipped after the loop.
		for( num=0 ; num<app.mnuMax ; num++ )
        {
			if( app.shop_buy_num_list[num] != 0 )
			{
				if( app.shop_item_list[num] < 150 )
					del_have_wep_item_list( app, app.shop_item_list[num], 0 );
				else
					i = app.shop_item_list[num];
				j++;
			}
        }
		if( i >= 150 )
			item_soubi_sub( app, 0, 9999, i-150, -1, 0, 2 );

		del_have_wep_item_list( app, -1, 1 );
		// These selection values are reset before wep_list_set rebuilds the list for the shown
		// character, so the old cursor does not point into the rebuilt list.
		app.selEqu = 1;
		app.selOpt = 0;
		wep_list_set( app, app.scr_hensu[269+app.show_chr] );

		analytics_send_idx( app, 60, 1 );	// [一般] 最終的な改良の決定
	}
	else if( app.shop_item_list[app.menu_csr] == 9999 )	// 解除
	{
		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			n_add_num = app.scr_hensu[514+app.have_item_list[app.itemIdx]-150];
			n_add_freq = app.scr_hensu[1694+app.have_item_list[app.itemIdx]-150];
			// 装備武器をはずす
			item_soubi_sub( app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1 );
		}

		// slot_param_lv[0] is the slot to remove here. Each later slot's type and value move up
		// one place, and the slot at index j left after the loop (index 3 once the loop has run)
		// is zeroed. Example: removing slot 1 moves slot 2 to 1 and slot 3 to 2, then clears slot
		// 3.
		for( j=app.slot_param_lv[0] ; j<3 ; j++ )	// 武器要素を上から上書き
		{
			i = get_wep_param( app, item_wep_id, 10+j+1 );
	 		set_wep_param( app, item_wep_id, 10+j, i );
	 		i = get_wep_param( app, item_wep_id, 2+j+1 );
	 		set_wep_param( app, item_wep_id, 2+j, i );
		}
	 	set_wep_param( app, item_wep_id, 10+j, 0 );
	 	set_wep_param( app, item_wep_id, 2+j, 0 );

		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			// 武器効果
			num = ((n_add_freq&0xff)<<16)|(n_add_num&0x0000FFFF);
			item_soubi_sub( app, 0, num, app.scr_hensu[269+app.show_chr], -1, 1, 1 );
		}
		item_chk( app, 319, 0 );
		// The last item 319 used rebuilds the held goods into have_item_list: the weapon list is
		// built again, as the other two endings build it.
		wep_list_set( app, app.scr_hensu[269+app.show_chr] );
	}
	else
	{
		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			n_add_num = app.scr_hensu[514+app.have_item_list[app.itemIdx]-150];
			n_add_freq = app.scr_hensu[1694+app.have_item_list[app.itemIdx]-150];
			item_soubi_sub( app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1 );
		}

		// The donor weapon id is decoded the same way as item_wep_id above.
		if( app.shop_item_list[app.menu_csr] >= 150 )
			item_wep_id2 = app.scr_hensu[1694+app.shop_item_list[app.menu_csr]-150];
		else
		{
			j = app.scr_hensu[1700+app.shop_item_list[app.menu_csr]];
			item_wep_id2 = (short)((j>>8)&0xff);
		}

		num = 0;
		// A negative slot_param_lv entry means the element is not picked. Picked donor slots fill
		// consecutive target slots starting at shop_all_price. Example: shop_all_price 2 with
		// {-1,0,-1,3} copies donor slot 0 into slot 2 and donor slot 3 into slot 3.
		for( i=0 ; i<4 ; i++ )	// スロット武器要素を移植
		{
			if(app.slot_param_lv[i] >= 0)
			{
				j = get_wep_param( app, item_wep_id2, 10+app.slot_param_lv[i] );
				set_wep_param( app, item_wep_id, 10+app.shop_all_price+num, j );
		 		j = get_wep_param( app, item_wep_id2, 2+app.slot_param_lv[i] );
		 		set_wep_param( app, item_wep_id, 2+app.shop_all_price+num, j );
				num++;
			}
		}

		if( app.have_item_list[app.itemIdx] >= 150 )
		{
			// 武器効果
			num = ((n_add_freq&0xff)<<16)|(n_add_num&0x0000FFFF);
			item_soubi_sub( app, 0, num, app.scr_hensu[269+app.show_chr], -1, 1, 1 );
		}
		j = 0;
		// The donor is handled like the materials in mode 0: a held item below 150 is deleted, and
		// an equipped one (150 or more) is unequipped.
		if( app.shop_item_list[app.menu_csr] < 150 )
			del_have_wep_item_list( app, app.shop_item_list[app.menu_csr], 0 );
		else
			j = app.shop_item_list[app.menu_csr];
		if( j >= 150 )
			item_soubi_sub( app, 0, 9999, j-150, -1, 0, 2 );

		del_have_wep_item_list( app, -1, 1 );
		wep_list_set( app, app.scr_hensu[269+app.show_chr] );
		analytics_send_idx( app, 61, 1 );	// [一般] 最終的な改良の決定2
	}

	// This runs after all three modes. menu_stat_draw shows parameter 6 as HP and uses parameter 8
	// as the gauge's full value. When a weapon change has lowered 8 below 6, 8 is stored through
	// sint_set2.
	num = app.scr_hensu[269+app.show_chr];
	if( (int)chr_para_get( app, num, 8 ) < (int)chr_para_get( app, num, 6 ) )
		sint_set2( app, app.scr_hensu, 394+num, 1115+num, chr_para_get( app, num, 8 ) );

	// MP in scr_hensu[410+num] is lowered to the sum of the three entries that menu_stat_draw uses
	// as the MP gauge maximum.
	if( app.scr_hensu[418+num]+app.scr_hensu[554+num]+app.scr_hensu[730+num] < app.scr_hensu[410+num] )
		app.scr_hensu[410+num] = (short)( app.scr_hensu[418+num]+app.scr_hensu[554+num]+app.scr_hensu[730+num] );

	// The held list is shown in pages of 6. If the first shown entry now lies past the shortened
	// list, it moves to the last full page boundary. Example: with 12 items left and the start at
	// 12, 12/6*6 = 12 equals the max, so the start becomes 6 and the cursor steps back.
	if( app.have_item_list_max <= 6 )
	{
		app.itemIdxSta = 0;
	}
	else
	{
		if( app.itemIdxSta+6 > app.have_item_list_max )
		{
			app.itemIdxSta = (short)(app.have_item_list_max/6 * 6);
			if( app.itemIdxSta == app.have_item_list_max )
			{
				app.itemIdxSta = (short)(app.itemIdxSta-6);
				app.itemIdx--;
			}
		}
	}
	// The cursor steps back until it lies inside the list. An empty list leaves it as it is.
	while( app.have_item_list_max > 0 && app.itemIdx >= app.have_item_list_max )
		app.itemIdx--;
	}

	/// <summary>
	/// ステータスpageを参照する
	/// </summary>
	private void menu_stat_init(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.show_chr_sel = 1;

		// The screen always opens on the first party slot. i is that slot's character id, not the
		// slot index.
		app.show_chr = 0;
		int i = app.scr_hensu[269+app.show_chr];

		app.selGrp=0;
		app.selSys = 0;
		app.selOpt = 0;
		app.selOptSta = 1;

		// genCnt becomes the last digit of the current second minus one, wrapping 0 to 9; at
		// second 30 it is 9. menu_stat_draw advances genFlg when the digit comes round to genCnt
		// again, about nine seconds later.
		app.genCnt = (int)((DateTime.Now.Second%10) - 1);
		if( app.genCnt < 0 )
			app.genCnt += 10;
		app.genFlg = 0;

		sel_ctrl_init( app, 0, app.selSys, 3 );

		// Stays set while this screen is open; menu_stat_ret clears it again.
		app.sub_cock_draw_cancel_flg = 1;
		menu_stat_img_set( app, i );

		if( japan == true )
			app.menu_title = "ステータス";
		else
			app.menu_title = "Status";

		menu_flick_init( app );
		page_window_touch_init( app );

		// The three handlers are registered together; menu_stat_ret ends this menu with kill_menu.
		add_menu( menu_stat_ctrl, menu_stat_draw, menu_stat_ret );
	}

	private void menu_stat_ctrl(GameLib app)
	{
		int i;
		int prev_sel;
		int btn_type = 0;
		int skill_flg = 0;
		if( app.scr_hensu[305] == 1 )	// 1=部隊長バトル中
			return;

		// A copy of the slot before input is handled, compared at the end of the character-row
		// block to trigger the reload.
		int show_chr = app.show_chr;

		// Direct-select triggers count only while none of the 0x4C9 bits are held. The first mask
		// picks a command (btn_type 1, which then opens skills in the page block). The second
		// picks a party slot; btn_type 2 forces the character-row block to run in the same frame,
		// even though selOptSta has just been set to 1.
		if( (app.joyCnt&0x4C9L)==0 )
		{
			if( (app.joyTrg&0x1C00000L) != 0 )
			{
				i = get_sc_key_idx(app.joyTrg&0x1C00000L)-8;
				app.selSys = i;
				sel_ctrl_init( app, 0, app.selSys, 3 );
				btn_type = 1;
				app.selOptSta = 1;
			}
			else if( (app.joyTrg&0x3E0000L) != 0 )
			{
				i = get_sc_key_idx(app.joyTrg&0x3E0000L)-3;
				if( i != app.show_chr )
				{
					app.show_chr = (sbyte)i;
					btn_type = 2;
				}
				app.selOptSta = 1;
			}
		}

		// selOptSta 0 means focus is on the character row; any other value means focus is on the
		// pages and command buttons.
		if( app.selOptSta == 0 || btn_type == 2 )
		{
			// The 0x80 and 0x40 triggers step show_chr back or forward, wrapping over player_max.
			// The 0x01 and 0x08 triggers leave the row for command 2 or command 0.
			if( (app.joyTrg&0x80L) != 0 )
			{
				app.show_chr--;
				if( app.show_chr < 0 )
					app.show_chr += app.player_max;
			}
			else if( (app.joyTrg&0x40L) != 0 )
			{
				app.show_chr++;
				if( app.show_chr >= app.player_max )
					app.show_chr = 0;
			}
			else if( (app.joyTrg&0x01L) != 0 )
			{
				snd_req_sub( app, 21, 1 );
				app.selOptSta = 1;
				app.selSys = 2;
				sel_ctrl_init( app, 0, app.selSys, 3 );
			}
			else if( (app.joyTrg&0x08L) != 0 )
			{
				snd_req_sub( app, 21, 1 );
				app.selOptSta = 1;
				app.selSys = 0;
				sel_ctrl_init( app, 0, app.selSys, 3 );
			}

			// A slot change resets selOpt, reloads the portrait and resets flick and page-touch
			// state, so the new character's pages start clean.
			if( show_chr != app.show_chr )
			{
				snd_req_sub( app, 21, 1 );
				i = app.scr_hensu[269+app.show_chr];
				app.selOpt = 0;
				menu_stat_img_set( app, i );
				menu_flick_init( app );
				page_window_touch_init( app );
			}
		}
		else
		{
			i = menu_flick_chk( app, app.selGrp, 2 );	// フリック関連チェック
			if( i == 0 )	// フリック関連が操作されていない
			{
				// This returns a 1-based page index on a tap. Tapping another page starts a flick
				// to it; tapping the current page only resets the touch state.
				i = page_window_touch_ctrl( app, 480, 18, 28, 36, 3, app.selGrp );
				if( i > 0 )
				{
					if( i-1 != app.selGrp )
					{
						snd_req_sub( app, 22, 1 );
						menu_flick_set( app, i-1, app.selGrp, 1, 0 );
					}
					else
						page_window_touch_init( app );
				}
			}
			else if( i == 2 )	// 左フリック
			{
				menu_flick_set( app, 0, app.selGrp, 1, 1 );		// フリックの管理をまかせる
			}
			else if( i == 3 )	// 右フリック
			{
				menu_flick_set( app, 2, app.selGrp, 1, 1 );		// フリックの管理をまかせる
			}

			if( i == 0 )	// フリック関連が操作されていない
			{
				if( (app.joyTrg&_KEY_DIR_SELECT) != 0 || btn_type == 1 )
				{
					snd_req_sub( app, 22, 1 );
					menu_stat_skill_init(app);
					skill_flg = 1;
				}
				else
				{
					prev_sel = app.selSys;
					app.selSys = (sbyte)sel_ctrl( app );

					// This mirrors the row's exit keys. When sel_ctrl wraps from command 0 to 2 on
					// the 0x01 trigger, or from 2 to 0 on 0x08, focus returns to the character row
					// instead.
					if( prev_sel==0 && app.selSys==2 && (app.joyTrg&0x01L)!=0 )
					{
						snd_req_sub( app, 21, 1 );
						app.selOptSta = 0;
					}
					else if( prev_sel==2 && app.selSys==0 && (app.joyTrg&0x08L)!=0 )
					{
						snd_req_sub( app, 21, 1 );
						app.selOptSta = 0;
					}
            		else if( (app.joyCnt&0x80L)!=0 || (app.joyTrg&_KEY_DIR_SC_UP)!=0 )
            		{
						snd_req_sub( app, 21, 1 );
						// Inside the range, the page slides by setting a speed while the offset
						// starts at 0. At the ends (page 0 here, page 2 below), menu_flick_set
						// takes over, so stepping past either end does not set a slide speed.
						if( app.selGrp > 0 )
						{
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = 1;
						}
						else
							menu_flick_set( app, 2, app.selGrp, 1, 1 );		// フリックの管理をまかせる
            		}
            		else if( (app.joyCnt&0x40L)!=0 || (app.joyTrg&_KEY_DIR_SC_DN)!=0 )
            		{
						snd_req_sub( app, 21, 1 );
						if( app.selGrp < 2 )
						{
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = -1;
						}
						else
							menu_flick_set( app, 0, app.selGrp, 1, 1 );		// フリックの管理をまかせる
					}
				}
			} // if( i == 0 )

			// This runs every frame in page mode and may change selGrp through ref. A finished
			// move with a pending jump index snaps selGrp to that page and clears the index to -1.
			i = menu_flick_ctrl( app, ref app.selGrp, 1 );	// フリックの継続をまかせる
			if( i != 0 && app.menu_flick_jump_idx >= 0 )
			{
				app.selGrp = app.menu_flick_jump_idx;
				app.menu_flick_jump_idx = -1;
			}
		} // else '(app.selOptSta == 0 || btn_type == 2)'
	}

	private void menu_stat_draw(GameLib app)
	{
		int i, j, k, l, m, n;
		int x1 = 60;
		int w111, v111;
		int loop = 1;
		int drag;	// ドラッグ移動量
		int ofsY;
		int loop_cnt = 1;
		int x_hiki = 100;
		int draw_pos_x;
		int draw_pos_ax = 0;
		int draw_pos_ay = 0;
		// bupp_id is indexed by character id, so ids from 0 to 3 are expected.
		int[]		bupp_id={731, 778, 825, 872	};
		// Each row lists three scr_hensu bases for one stat; their entries for the character are
		// added together when drawn.
		int[][]   bg_tbl={new int[]{474, 562, 936}, new int[]{490, 570, 944}, new int[]{498, 586, 960}, new int[]{506, 578, 952}};
		string[]	bg_tbl2={"ＳＴＲ","ＶＩＴ","ＩＮＴ","ＳＰＤ"};
		string[]	bg_tbl3={"STR","VIT","INT","SPD"};
		int[]	job_name_x={896, 904, 912, 920, 928};
		int[]	personal_data_col={0xFFFC00, 0xFF8CAF, 0x00FFF0};
		int[]	sys_tbl={99, 100, 115 };
		int d = app.scr_hensu[269+app.show_chr];

		// While a jump is pending, the page window is drawn at the target page with no slide
		// offset.
		if( app.menu_flick_jump_idx >= 0 )
			page_window_draw( app, 480, 18, 28, 36, 3, app.menu_flick_jump_idx, 0, 960 );
		else
			page_window_draw( app, 480, 18, 28, 36, 3, app.selGrp, app.menu_pos_add_x, 960 );

		// genFlg cycles 0 to 3 and is passed to menu_bup_draw. genCnt is rearmed each time, as in
		// menu_stat_init.
		if( (int)(DateTime.Now.Second%10) == app.genCnt )
		{
			app.genFlg++;
			if( app.genFlg > 3 )
				app.genFlg = 0;
			app.genCnt = (int)((DateTime.Now.Second%10) - 1);
			if( app.genCnt < 0 )
				app.genCnt += 10;
		}

		i= d;
		// While menu_stat_img_set has a load pending, text replaces the portrait.
		if( menu_stat_img_set_flg != 0 )
		{
			__setColor( app, 0xFFFFFF );
			setHutiColor( app, 0 );
			if( japan == true )
				drawString_sub( app, "Ｎｏｗ Ｌｏａｄｉｎｇ", 240, 300, 9 );
			else
				drawString_sub( app, "Now loading...", 240, 300, 9 );
		}
		else
		{
			if( i == 1 )	// 1=レン
				draw_pos_ax = 10;

			k = 0;
			// Character 0 has no entry at 39+i-1, so only ids above 0 can get k = 1, which happens
			// when that value (the trust shown on page 1) is at least 85.
			if( i > 0 && app.scr_hensu[39+i-1] >= 85 )
				k = 1;
			// The portrait is centred on x 260 (shifted 10 for id 1) and bottom-aligned at y 634.
			menu_bup_draw( app, 260+draw_pos_ax-get_ptn_width(app,bupp_id[i])/2, 634-get_ptn_height(app,bupp_id[i]), i, app.genFlg, k, 100 );
		}

		drag = k = i = n = ofsY = 0;
		drag_area_set(0,-screen_ofx,-screen_ofy,screen_width,screen_height,0,0,0,0,0,0,0,0);
		setFont( 0, 30 );
		__setColor(app,0xFFFFFF);
		setShadowColor(app,0);
		drawString_sub( app, get_chr_name( app, d ), 623, 72-x1+10, 9 );

		for( i=0 ; i<3 ; i++ )
		{
			j = 100;
			x_hiki = 100;
			draw_pos_ax = 0;
			draw_pos_ay = 0;
			// The selected command is tinted with icade_col_par_get only in page mode and when
			// sys_save[13+KEY_DIR_4] is set.
			if( i==app.selSys && app.selOptSta!=0 && app.sys_save[13+KEY_DIR_4] != 0 )
				j = icade_col_par_get();

			if( (app.joy&key_idx_flg_tbl[KEY_DIR_8+i]) != 0 )
			{
				// A held button is drawn at 120 percent and shifted back by half the growth to
				// stay centred. Example: width 100 gives (100-120)/2 = -10. The tap area below
				// keeps the unscaled size.
				x_hiki = 120;
				w111 = get_ptn_width( app, sys_tbl[i] );
				v111 = get_ptn_height( app, sys_tbl[i] );
				draw_pos_ax = (int)((w111-(w111*x_hiki/100))/2);
				draw_pos_ay = (int)((v111-(v111*x_hiki/100))/2);
			}

			draw_ptn_sub2( app, sys_tbl[i], 868+draw_pos_ax, 46+i*70+draw_pos_ay, x_hiki, x_hiki, 0, 100, j, 0, 0, 0, 0, 0, 0 );
			sys_key_req( 22+i, 868, 46+i*70, get_ptn_width(app,sys_tbl[i]), get_ptn_height(app,sys_tbl[i]), 1, 2 );
		}

		for( i=0 ; i<app.player_max ; i++ )
		{
			// The faces are 100 px apart and centred on x 605. With three players they sit at 505,
			// 605 and 705.
			draw_pos_x = 605 - (app.player_max-1)*50 + i*100;	// 表示位置X
			draw_pos_ay = 0;
			if( i==app.show_chr && app.selOptSta==0 && app.sys_save[13+KEY_DIR_4] != 0 )
				draw_pos_ay = 2;
			else
				draw_pos_ay = 0;
			// 顔枠表示
			draw_ptn( app, 324, draw_pos_x, 540 );
			// 顔表示
			menu_bup_draw_sub( app, draw_pos_x, 540, app.scr_hensu[269+i],0,0, draw_pos_ay,0,-1);
			// キー
			sys_key_req( KEY_DIR_3+i, draw_pos_x, 540, 90, 90, 1, 2 );
			// 項目
			if( i == app.show_chr )
				window_draw( app, draw_pos_x, 540, 90, 90, SYS_KEY_BUTTON_ON, 11, 100 );	// ready表示
		}

		// During a slide, clipping is turned off and drawing goes through a zoom region. drag and
		// ofsY are made relative to that region, and a second pass draws the neighbouring page.
		if( app.menu_pos_add_x != 0 )
		{
			req_flush( 1 );
			g2d_req_init( layer_zoom[cam_layer], 450+screen_ofx, ofsY-screen_ofy, 400, 640, 200, 320 );
			clip_enable_flg = false;
			drag -= (450+screen_ofx);
			ofsY -= (0+screen_ofy);
			loop_cnt = 2;
		}

		k = app.selGrp;
		// Pass 0 draws selGrp at the slide offset. Pass 1 draws the next page 960 px to the right,
		// or the previous page 960 px to the left when the offset is positive, or the jump target
		// when one is pending. A k outside 0 to 2 draws nothing in that pass.
		for( m=0 ; m<loop_cnt ; m++ )
		{
			i = drag+app.menu_pos_add_x;
			if( m != 0 && app.menu_pos_add_x > 0 )
				loop = -1;
			if( app.menu_flick_jump_idx >= 0 && m > 0 )
				k = app.menu_flick_jump_idx;
			else
				k += m*loop;
			i += 960*(m*loop);
			n = ofsY;

			if( k == 0 )
			{
				draw_ptn_sub( app, 332+app.scr_hensu[872+d*3], i+488, n+106-x1+10, 50, 50, 0 );
				for( j=0 ; j<3 ; j++ )
				{
					draw_ptn_sub( app, job_icon_tbl[j], i+513+34+j*74, n+106-x1+10, 50, 50, 0 );

					if( japan == true )
					{
						if( d == 2 )
						{
							setFont( 0, 24 );//小
							minus_draw_str( app, i+564+32+j*74, n+111-x1+10, 2, 1, 8, 16 );
							setFont( 0, 30 );//大
						}
						else
						{
                            draw_kazu_str_sub( app, app.scr_hensu[job_name_x[j]+d]+1, 1, i+564+32+j*74, n+111-x1+10, 1, 8, 22);
						}
					}
					else
					{
						if( d == 2 )
						{
							setFont( 0, 24 );//小
							minus_draw_str( app, i+564+44+j*74, n+111-x1+10+3, 2, 1, 8, 16 );
							setFont( 0, 30 );//大
						}
						else
						{
                            draw_kazu_str_sub( app, app.scr_hensu[job_name_x[j]+d]+1, 1, i+564+44+3+j*74, n+111-x1+10, 1, 8, 22);
						}
					}
				}

				drawString_sub(app, "Ｌｖ", i+488, n+161-x1, 8);
				// Stored levels are shown plus one, so from a stored 998 upward the next-level
				// value is replaced by dashes.
				draw_kazu_str_sub( app, app.scr_hensu[738+d]+1, 1, i+746, n+161-x1, 1, 8, 22);
				if( japan == true )
					drawString_sub(app, "ＮＥＸＴ", i+488, n+161+40-x1, 8);
				else
					drawString_sub(app, "Next", i+488, n+161+40-x1, 8);
				if( app.scr_hensu[738+d] < 998 )
					draw_kazu_str_sub( app, sint_get( app, app.scr_hensu, 746+d*2 ), 1, i+746, n+161+40-x1, 1, 8, 22);
				else
					minus_draw_str( app, i+746, n+161+40-x1, 7, 1, 8, 22 );	// - -

				if( japan == true )
					drawString_sub(app, "ＨＰ", i+488, n+161+80-x1, 8);
				else
					drawString_sub(app, "HP ", i+488, n+161+80-x1, 8);
				l = (int)chr_para_get( app, d, 8 );
				j = 0xFFFFFF;
				// HP is drawn red when it is below a fifth of the maximum, using integer division.
				// Example: maximum 500 and HP 99 gives 100 > 99, so the colour is red.
				if( l/5 > (int)chr_para_get( app, d, 6 ) )
					j = 0xFF0000;
				__setColor( app, j );
				stat_gage_draw( app, (int)chr_para_get( app, d, 6 ), (long)l, i+657+20, n+161+105-x1, 0 );
				draw_kazu_str_sub( app, (int)chr_para_get( app, d, 6 ), 1, i+746, n+161+80-x1, 1, 8, 22);

				__setColor( app, 0xFFFFFF );

				if( japan == true )
					drawString_sub(app, "ＭＰ", i+488, n+161+120-x1, 8);
				else
					drawString_sub(app, "MP ", i+488, n+161+120-x1, 8);
				l = app.scr_hensu[418+d]+app.scr_hensu[554+d]+app.scr_hensu[730+d];
				j = 0xFFFFFF;
				__setColor( app, j );
				stat_gage_draw( app, (long)(app.scr_hensu[410+d]), (long)l, i+657+20, n+161+145-x1, 1 );
				draw_kazu_str_sub( app, (int)(app.scr_hensu[410+d]), 1, i+746, n+161+120-x1, 1, 8, 22);

				__setColor( app, 0xFFFFFF );

				if( japan == true )
					drawString_sub(app, "ＢＧ", i+488, n+161+160-x1, 8);
				else
					drawString_sub(app, "BG", i+488, n+161+160-x1, 8);
				l = 100;
				j = 0xFFFFFF;
				__setColor( app, j );
				bg_gauge_draw( app, app.scr_hensu[800+d], l, i+657+20+45, n+161+185-x1 );
				// The gauge takes the raw value against a fixed 100, while the number shows the
				// value divided by 100.
				draw_kazu_str_sub( app, app.scr_hensu[800+d]/100, 1, i+746, n+161+160-x1, 1, 8, 22);

				__setColor( app, 0xFFFFFF );
				for( j=0 ; j<4 ; j++ )
				{
					if( japan == true )
						drawString_sub(app, bg_tbl2[j], i+488, n+161+200+j*40-x1, 8);
					else
						drawString_sub(app, bg_tbl3[j], i+488, n+161+200+j*40-x1, 8);
					// Each stat is the sum of its three bg_tbl entries, capped at 9999 for
					// display.
					draw_pos_ay = (int)(app.scr_hensu[bg_tbl[j][0]+d]+app.scr_hensu[bg_tbl[j][1]+d]+app.scr_hensu[bg_tbl[j][2]+d]);
					if((int)draw_pos_ay > 9999)
					{
						draw_pos_ay = 9999;
					}
					draw_kazu_str_sub( app, draw_pos_ay, 1, i+746, n+161+200+j*40-x1, 1, 8, 22);
				}

				if( japan == true )
					drawString_sub(app, "ＡＴＫ", i+488, n+161+360-x1, 8);
				else
					drawString_sub(app, "ATK", i+488, n+161+360-x1, 8);
				l = get_equ_wep_atk( app, d, 0 );
				draw_kazu_str_sub( app, l, 1, i+746, n+161+360-x1, 1, 8, 22);

				if( japan == true )
					drawString_sub(app, "ＤＥＦ", i+488, n+161+400-x1, 8);
				else
					drawString_sub(app, "DEF", i+488, n+161+400-x1, 8);
				// DEF adds amr_def_tbl only for armour ids of 172 and above, and the table is
				// indexed from 172.
				l = app.scr_hensu[490+d]+app.scr_hensu[570+d]+app.scr_hensu[944+d];
				if( app.scr_hensu[522+d] >= 172 )
				{
					l += amr_def_tbl[app.scr_hensu[522+d]-172];
				}
				draw_kazu_str_sub( app, l, 1, i+746, n+161+400-x1, 1, 8, 22);
			}
			else if( k == 1 )
			{
				// Trust is skipped for character 0, matching the k test for the portrait.
				if( d != 0 )
				{
					// 信頼度
					if( japan == true )
						drawString_sub(app, "◆信頼度", i+488, n+116-x1+10, 8);
					else
						drawString_sub(app, "◆Trust Level", i+488, n+116-x1+10, 8);
					// ハート枠
					draw_ptn( app, 260, i+532, n+156-x1+10 );
					draw_ptn( app, 261, i+532+186, n+156-x1+10 );
					// ゲージ
					stat_gage_draw( app, app.scr_hensu[39+d-1], 100, i+576, n+163-x1+10, 4 );
					draw_kazu_str_sub( app, app.scr_hensu[39+d-1], 1, i+532+186+80, n+156-x1+10+3, 1, 8, 22);
				}

				if( japan == true )
				{
					drawString_sub(app, "身長", i+538, n+211-x1+10, 8);
					drawString_sub(app, personal_data[d,3]+"ｃｍ", i+657, n+211-x1+10, 8);

					drawString_sub(app, "体重", i+538, n+211+40-x1+10, 8);
					drawString_sub(app, personal_data[d,4], i+657, n+211+40-x1+10, 8);
				}
				else
				{
					drawString_sub(app, "Height: ", i+538, n+211-x1+10, 8);
					drawString_sub(app, e_personal_data[d,3]+"", i+657, n+211-x1+10, 8);

					drawString_sub(app, "Weight: ", i+538, n+211+40-x1+10, 8);
					drawString_sub(app, e_personal_data[d,4], i+657, n+211+40-x1+10, 8);
				}
				// The first three personal_data columns are drawn as coloured headings with white
				// text under them; columns 3 and 4 are height and weight above.
				for( j=0 ; j<3 ; j++ )
				{
					if( japan == true )
					{
						__setColor( app, personal_data_col[j] );
						drawString_sub(app, personal_data_idx[j], i+488, n+343+j*88-x1, 8);
						__setColor( app, 0xFFFFFF );
						drawString_sub(app, personal_data[d,j], i+488, n+343+44+j*88-x1, 8);
					}
					else
					{
						__setColor( app, personal_data_col[j] );
						drawString_sub(app, e_personal_data_idx[j], i+488, n+343+j*88-x1, 8);
						__setColor( app, 0xFFFFFF );
						drawString_sub(app, e_personal_data[d,j], i+488, n+343+44+j*88-x1, 8);
					}
				}
			}
			else if( k == 2 )
			{
				setFont( 0, 24 );//小
				if( japan == true )
				{
					drawString_sub(app, "トラストチャージ", i+672, n+147, 9);
					drawString_sub(app, skill_name_tbl[97+d], i+672, n+215, 9);
				}
				else
				{
					drawString_sub(app, "Trust Charge: ", i+672, n+147, 9);
					drawString_sub(app, e_skill_name_tbl[97+d], i+672, n+215, 9);
				}
				for( j=0 ; j<5 ; j++ )
				{
					if( japan == true )
						drawString_sub(app, trust_skl_str[d*5+j], i+493, n+249+j*34, 8);
					else
						drawString_sub(app, e_trust_skl_str[d*5+j], i+493, n+249+j*34, 8);
				}
				setFont( 0, 30 );//ここで大サイズに戻しとく
			}
		}

		setFont( 0, 24 );//小
		// This undoes the slide setup from before the page loop and turns clipping back on.
		if( app.menu_pos_add_x != 0 )
		{
			req_flush( 1 );
			g2d_req_init( layer_zoom[cam_layer] );
			clip_enable_flg = true;
		}

		// The page arrows appear only in page mode and bob by sysTim/4%4, that is 0 to 3 px. Their
		// taps send the same KEY_DIR_SC_UP and KEY_DIR_SC_DN keys that menu_stat_ctrl reads.
		if( app.selOptSta != 0 )
		{
			draw_ptn_sub2( app, 328, 10-app.sysTim/4%4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0 );		//	←
			sys_key_req( KEY_DIR_SC_UP, 10, 283, 50, 60, 1, 2 );								//	←

			draw_ptn_sub2( app, 329, 900+app.sysTim/4%4, 288, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0 );	//	→
			sys_key_req( KEY_DIR_SC_DN, 895, 283, 50, 60, 1, 2 );						//	→
		}
	}

	private void menu_stat_ret(GameLib app)
	{
		// This undoes what menu_stat_init set: the parent menu's cursor is rebuilt on selMnu,
		// image slot 4 is freed, and the title is restored before kill_menu removes this screen.
		app.sftKeyChg2 = 0;
		app.selOpt = 0;
		app.show_chr_sel = 0;

		sel_ctrl_sub_init( app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1 );
		image_delete(app, 4);

		app.sub_cock_draw_cancel_flg = 0;
		app.genFlg = 0;

		if( japan == true )
			app.menu_title = "MENU";
		else
			app.menu_title = "Menu";

		kill_menu();
	}
}
