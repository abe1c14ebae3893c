/*
 * Draws the post-battle result screen on each call and advances its small animations by changing
 * state held on the GameLib instance. Fixed windows and battle totals are painted first. Each
 * party row then gets a portrait, gauges, level and skill-rank figures and any pending banners.
 * The bits of result_phase pick the passes: bit 1 clear runs level gains, bit 1 set runs rank
 * gains, bit 4 slides in learned-skill captions, and bit 2 opens the item window through
 * btlaniTime. Queued gains in lvup_cnt are applied one at a time when their lvup_ani counter
 * passes 8, so a gain takes nine calls.
 */
using Math = System.Math;
using Object = System.Object;
using RuntimeException = System.Exception;
using String = System.String;

public partial class gameSystem {



  private void btl_draw_result(GameLib app) {
  	if (app.gamPha != KEY_DIR_ASTER) shared_data.sys_window_flg |= KEY_DIR_18;
  	else shared_data.sys_window_flg &= ~0x20;
  	sys_key_req(14,-screen_ofx,-screen_ofy,screen_width,screen_height,1,2);

  	window_draw(app, 0,0,960,73,1,3,100);
  	window_draw(app, 0,564+screen_ofy,960,76,4,1,100);
  	int i;
  	// Holds the element ids of the current member's three skill slots for the rank banners; a slot
  	// that is empty (-1) keeps whatever value it had before.
  	int[] scnt = new int[3];
  	// Four row windows are drawn whatever btl_ply_max is, and each is 115 px below the last from y
  	// 77; pos_y in the loops below uses the same formula.
  	for (i=0;i<4;i++) {
  		window_draw(app, KEY_DIR_6,(77+i*115),920,113,KEY_DIR_2,3,100);
  	}

  	set_font_type2(KEY_DIR_10);
  	__setColor(app, 0xffffff);
  	if (japan) {
  		drawString_sub(app, "ＲＥＳＵＬＴ",KEY_DIR_11,11,8);
  		drawString_sub(app, "ＥＸＰ",197,11,8);
  		drawStringRight_sub(app, "１行動最大与ダメージ："+app.btl_high_total_dam2,932,538+screen_ofy,8);
  		// mamechisiki_idx picks a pair of entries, idx*2 and idx*2+1; for example, index 3 draws
  		// entries 6 and 7 on the two lines.
  		drawString_sub(app, "マメ知識："+result_mame_chishiki[app.mamechisiki_idx*2],4,573+screen_ofy,8);
  		drawString_sub(app, "　　　　　"+result_mame_chishiki[app.mamechisiki_idx*2+1],4,605+screen_ofy,8);
  		drawString_sub(app, "ＳＰ",413,10,8);
  		drawString_sub(app, "ＧＯＬＤ",558,10,8);
  		drawString_sub(app, "ＭＡＸＨＩＴ",796,11,8);
  		drawString_sub(app, "ＨＩＴ",868,KEY_DIR_24,8);
  	}
  	else {
  		drawString_sub(app, "RESULTS",KEY_DIR_11,11,8);
  		drawString_sub(app, "Exp: ",197,11,8);
  		drawStringRight_sub(app, "Max turn damage: "+app.btl_high_total_dam2,932,538+screen_ofy,8);
  		drawString_sub(app, "Tip: "+e_result_mame_chishiki[app.mamechisiki_idx*2],4,573+screen_ofy,8);
  		drawString_sub(app, "　　"+e_result_mame_chishiki[app.mamechisiki_idx*2+1],4,605+screen_ofy,8);
  		drawString_sub(app, "Sp: ",413,10,8);
  		drawString_sub(app, "Gold: ",558,10,8);
  		drawString_sub(app, "Max hit: ",796,11,8);
  		drawString_sub(app, " hits",868,KEY_DIR_24,8);
  	}

  	set_font_type2(KEY_DIR_6);
  	// The earned totals go in the columns at x 375, 518 and 761, and the bonuses below reuse those
  	// columns.
  	draw_kazu_str_sub(app, app.btl_get_exp,1,375,KEY_DIR_SC_UP,1,8,KEY_DIR_2);
  	draw_kazu_str_sub(app, app.btl_get_skill_point,1,518,KEY_DIR_SC_UP,1,8,KEY_DIR_2);
  	draw_kazu_str_sub(app, app.btl_get_gold,1,761,KEY_DIR_SC_UP,1,8,KEY_DIR_2);
  	draw_kazu_str_sub(app, app.skl_combo_draw_num_max,1,848,KEY_DIR_27,1,8,KEY_DIR_2);

  	__setColor(app, 0xfff000);
  	if (japan) {
  		drawString_sub(app, "ＢＯＮＵＳＰＯＩＮＴ",KEY_DIR_11,KEY_DIR_27,8);
  	}
  	else {
  		drawString_sub(app, "Bonus: ",KEY_DIR_11,KEY_DIR_27,8);
  	}
  	draw_kazu_str_sub(app, app.btl_get_exp_bonus,1,375,KEY_DIR_27,1,8,KEY_DIR_2);
  	draw_kazu_str_sub(app, app.btl_get_skill_point_bonus,1,518,KEY_DIR_27,1,8,KEY_DIR_2);
  	draw_kazu_str_sub(app, app.btl_get_gold_bonus,1,760,KEY_DIR_27,1,8,KEY_DIR_2);

  	// This clip stays in force for every later pass and is popped only at the end of the method,
  	// so any nested push below must be popped before then.
  	setClipPush();
  	setClip(KEY_DIR_6, 0-screen_ofy, 920, 640+screen_ofy*2);

  	bool lvup_flg=false;

  	for (i=0; i<app.btl_ply_max; i++) {
  		set_font_type2(KEY_DIR_14);
  		// Slots with bit 0x00080000 set get no portrait, gauges or text here, so their row window
  		// stays empty.
  		if ((app.btl_chr_flg[i]&0x00080000)!=0)
  			continue;
  		// The member id comes from scr_hensu[269+i]. Id 2 gets its own layout: no rank or skill
  		// columns, and the total damage received is shown instead.
  		int id = app.scr_hensu[269+i];
  		int ofs_x = KEY_DIR_6;
  		int y;
  		int ofs_y = 0;
  		int stat_y = 0;
  		int stat_x=0;
  		int pos_y=77+i*115;
  		// The portrait is chosen by the first test that matches: KO, then exactly 1 HP for a
  		// nonzero id, then below a fifth of max HP or status bits 512/1024/8192, then id 2 with
  		// max HP*3 <= damage received, then normal. Integer division applies: with max 24 the
  		// limit is 4, so 3 HP counts as low and 4 HP does not.
  		if (app.btl_chr_hp[i]<=0) {
  			menu_bup_draw_sub(app, ofs_x+8,pos_y+8-1,id,2,2,1,0,-2);
  		}
  		else if ((id!=0)&&(app.btl_chr_hp[i]==1)) {
  			if (id==2) {
  				menu_bup_draw_sub2(app, ofs_x+8,pos_y+8-1,id,2,6,3,0,0,-2);
  			} else if (id==1) {
  				menu_bup_draw_sub2(app, ofs_x+8,pos_y+8-1,id,2,6,1,0,0,-2);
  			} else {
  				menu_bup_draw_sub2(app, ofs_x+8,pos_y+8-1,id,2,6,2,0,0,-2);
  			}
  		}
  		else if ((app.btl_chr_hp_max[i]/5>app.btl_chr_hp[i])||((app.btl_chr_stat[i]&(512|1024|8192))!=0)) {
  			menu_bup_draw_sub(app, ofs_x+4,pos_y+8-1,id,2,2,0,0,-2);
  		}
  		else if ((id==2)&&(app.btl_chr_hp_max[i]*3<=app.rupi_dam_goukei)) {
  			menu_bup_draw_sub2(app, ofs_x+8,pos_y+8-1,id,2,5,3,0,0,-2);
  		}
  		else {
  			menu_bup_draw_sub(app, ofs_x+8,pos_y+8-1,id,2,3,0,0,-2);
  		}
  		stat_gage_draw(app, app.btl_chr_hp[i],app.btl_chr_hp_max[i],ofs_x+206,pos_y+79,0);
  		stat_gage_draw(app, app.btl_chr_sp[i],app.btl_chr_sp_max[i],ofs_x+206+122,pos_y+79,1);
  		// The same scr_hensu[800+id] value is printed below divided by 100; for example, 1250
  		// shows as 12.
  		bg_gauge_draw(app, app.scr_hensu[800+id],100,ofs_x+206+244+KEY_DIR_21,pos_y+69);

  		// Only status bits inside mask 26112 get icons. The count is taken first so the row ends
  		// at a fixed right edge: the start x moves left by count*KEY_DIR_SC_DN and each icon
  		// advances by KEY_DIR_12.
  		int icon_draw_num = st_icon_draw_num_get(app, app.btl_chr_stat[i]&26112,1);	// ＳＴアイコン描画数を取得
  		y=stat_darw_list.Length;
  		stat_x=0;
  		// stat_darw_list[q] and stat_darw_icon_tbl[q] are parallel, so the order of the list sets
  		// the order of the icons.
  		for (int q=0; q<y; q++) {
  			if ((app.btl_chr_stat[i]&26112&stat_darw_list[q])==0)
  				continue;
  			draw_ptn_sub(app, stat_darw_icon_tbl[q],ofs_x+637-icon_draw_num*KEY_DIR_SC_DN+stat_x*KEY_DIR_12,pos_y+66,80,80,0);
  			stat_x ++;
  		}

  		__setColor(app, 0xffffff);
  		if (id!=2) {
  			set_font_type2(KEY_DIR_2);
  			if (japan) {
  				drawString_sub(app, "ＲＡＮＫ",ofs_x+762,pos_y+KEY_DIR_SC_UP,8);
  				drawString_sub(app, "ＮＥＸＴ",ofs_x+762+78,pos_y+KEY_DIR_SC_UP,8);
  			}
  			else {
  				drawString_sub(app, "Rank: ",ofs_x+762,pos_y+KEY_DIR_SC_UP,8);
  				drawString_sub(app, "Next: ",ofs_x+762+78,pos_y+KEY_DIR_SC_UP,8);
  			}
  		}
  		set_font_type2(KEY_DIR_6);
  		if (japan) {
  			drawString_sub(app, "ＮＥＸＴ",ofs_x+452,pos_y+KEY_DIR_13,8);
  		}
  		else {
  			drawString_sub(app, "Next: ",ofs_x+452,pos_y+KEY_DIR_13,8);
  		}
  		if (japan) {
  			drawString_sub(app, "Ｌｖ．",ofs_x+346,pos_y+KEY_DIR_13,8);
  		}
  		else {
  			drawString_sub(app, "Lv．",ofs_x+346,pos_y+KEY_DIR_13,8);
  		}
  		// The stored level counts from zero and is shown plus 1.
  		draw_kazu_str_sub(app, app.scr_hensu[738+id]+1, 1, ofs_x+420, pos_y+KEY_DIR_13, 1, 8, KEY_DIR_SC_UP);
  		draw_kazu_str_sub(app, sint_get(app,app.scr_hensu,746+id*2), 1, ofs_x+623, pos_y+KEY_DIR_13, 1, 8, KEY_DIR_SC_UP);

  		if (id!=2) {
  			int[] skill_lv = new int[3];
  			// Each member has three skill-slot element ids at 872+id*3. For element e, the stored
  			// rank is at 896+id+e*8 and its progress at 426+id+e*8, a stride of 8 per element.
  			skill_lv[0] = app.scr_hensu[872+id*3];
  			skill_lv[1] = app.scr_hensu[873+id*3];
  			skill_lv[2] = app.scr_hensu[874+id*3];
  			if (skill_lv[0] != -1) {
  				// During the level phase the next-rank figure uses the stored rank as it is.
  				// During the rank phase it adds the queued gains, so it already reflects them,
  				// while the shown rank rises only as each gain is applied in the rank pass.
  				if ((app.result_phase&1) == 0) {
  					draw_kazu_str_sub(app, app.scr_hensu[896+id+skill_lv[0]*8]+1,1,ofs_x+795,pos_y+KEY_DIR_19,1,9,KEY_DIR_SC_UP);
  					// A shown rank of 99 or more draws a placeholder instead of the remaining
  					// amount. Otherwise the amount is ply_next_skill_lv at the zero-based rank
  					// minus progress; for example, a stored rank of 4 subtracts progress from
  					// ply_next_skill_lv[4].
  					if (app.scr_hensu[896+id+skill_lv[0]*8]+1 < 99) {
  						draw_kazu_str_sub(app, ply_next_skill_lv[app.scr_hensu[896+id+skill_lv[0]*8]]-app.scr_hensu[426+id+skill_lv[0]*8],1,ofs_x+795+78,pos_y+KEY_DIR_19,1,9,KEY_DIR_SC_UP);
  					}
  					else {
  						minus_draw_str(app, ofs_x+795+78+6, pos_y+KEY_DIR_19, 3, 1, 8, KEY_DIR_2);
  					}
  				} else {
  					int add_num = app.lvup_cnt[0][i];
  					// Slots that share an element raise the same stored rank, so their queues are
  					// added together; for example, slots 0 and 2 on one element with counts 1 and
  					// 2 give add_num 3.
  					if (skill_lv[0] == skill_lv[1]) add_num+=app.lvup_cnt[1][i];
  					if (skill_lv[0] == skill_lv[2]) add_num+=app.lvup_cnt[2][i];
  					draw_kazu_str_sub(app, app.scr_hensu[896+id+skill_lv[0]*8]+1,1,ofs_x+795,pos_y+KEY_DIR_19,1,9,KEY_DIR_SC_UP);
  					if (app.scr_hensu[896+id+skill_lv[0]*8]+add_num+1 < 99) {
  						draw_kazu_str_sub(app, ply_next_skill_lv[app.scr_hensu[896+id+skill_lv[0]*8]+add_num]-app.scr_hensu[426+id+skill_lv[0]*8],1,ofs_x+795+78,pos_y+KEY_DIR_19,1,9,KEY_DIR_SC_UP);
  					}
  					else {
  						minus_draw_str(app, ofs_x+795+78+6, pos_y+KEY_DIR_19, 3, 1, 8, KEY_DIR_2);
  					}
  				}
  				// The element icon is pattern 147+element id.
  				draw_ptn_sub(app, 147+skill_lv[0],ofs_x+721,pos_y+KEY_DIR_13,KEY_DIR_26,KEY_DIR_26,0);
  				// Each filled slot pushes the next one down a row, and an empty slot takes no row,
  				// so the rows stay packed.
  				stat_y += KEY_DIR_12;
  			}
  			if (skill_lv[1] != -1) {
  				int add_num = app.lvup_cnt[1][i];
  				if (skill_lv[1] == skill_lv[0]) add_num+=app.lvup_cnt[0][i];
  				if (skill_lv[1] == skill_lv[2]) add_num+=app.lvup_cnt[2][i];
  				draw_kazu_str_sub(app, app.scr_hensu[896+id+skill_lv[1]*8]+1,1,ofs_x+795,pos_y+KEY_DIR_19+stat_y,1,9,KEY_DIR_SC_UP);
  				if (app.scr_hensu[896+id+skill_lv[1]*8]+add_num+1 < 99) {
  					draw_kazu_str_sub(app, ply_next_skill_lv[app.scr_hensu[896+id+skill_lv[1]*8]+add_num]-app.scr_hensu[426+id+skill_lv[1]*8],1,ofs_x+795+78,pos_y+KEY_DIR_19+stat_y,1,9,KEY_DIR_SC_UP);
  				}
  				else {
  					minus_draw_str(app, ofs_x+795+78+6, pos_y+KEY_DIR_19+stat_y, 3, 1, 8, KEY_DIR_2);
  				}
  				draw_ptn_sub(app, 147+skill_lv[1],ofs_x+721,pos_y+KEY_DIR_13+stat_y,KEY_DIR_26,KEY_DIR_26,0);
  				stat_y += KEY_DIR_12;
  			}
  			if (skill_lv[2] != -1) {
  				int add_num = app.lvup_cnt[2][i];
  				if (skill_lv[2] == skill_lv[0]) add_num+=app.lvup_cnt[0][i];
  				if (skill_lv[2] == skill_lv[1]) add_num+=app.lvup_cnt[1][i];
  				draw_kazu_str_sub(app, app.scr_hensu[896+id+skill_lv[2]*8]+1,1,ofs_x+795,pos_y+KEY_DIR_19+stat_y,1,9,KEY_DIR_SC_UP);
  				if (app.scr_hensu[896+id+skill_lv[2]*8]+add_num+1 < 99) {
  					draw_kazu_str_sub(app, ply_next_skill_lv[app.scr_hensu[896+id+skill_lv[2]*8]+add_num]-app.scr_hensu[426+id+skill_lv[2]*8],1,ofs_x+795+78,pos_y+KEY_DIR_19+stat_y,1,9,KEY_DIR_SC_UP);
  				}
  				else {
  					minus_draw_str(app, ofs_x+795+78+6, pos_y+KEY_DIR_19+stat_y, 3, 1, 8, KEY_DIR_2);
  				}
  				draw_ptn_sub(app, 147+skill_lv[2],ofs_x+721,pos_y+KEY_DIR_13+stat_y,KEY_DIR_26,KEY_DIR_26,0);
  			}
  		}

  		setHutiColor(app, 0);
  		setShadowColor(app, 0);

  		int col;
  		col=0xffde00;
  		// Label letters are yellow, or grey for a member at 0 HP or less.
  		if (app.btl_chr_hp[i]<=0) col=0x949494;
  		__setColor(app, col);
  		if (japan) {
  			drawString_sub(app, "Ｈ",ofs_x+207,pos_y+13+50,8);
  			drawString_sub(app, "Ｐ",ofs_x+207+14,pos_y+13+50,8);
  			drawString_sub(app, "Ｍ",ofs_x+207+122,pos_y+13+50,8);
  			drawString_sub(app, "Ｐ",ofs_x+207+122+14,pos_y+13+50,8);
  			drawString_sub(app, "Ｂ",ofs_x+201+244,pos_y+13+55,8);
  			drawString_sub(app, "Ｇ",ofs_x+201+244+14,pos_y+13+55,8);
  		} else {
  			drawString_sub(app, "H",ofs_x+207,pos_y+13+50,8);
  			drawString_sub(app, "P",ofs_x+207+14,pos_y+13+50,8);
  			drawString_sub(app, "M",ofs_x+207+122,pos_y+13+50,8);
  			drawString_sub(app, "P",ofs_x+207+122+14,pos_y+13+50,8);
  			drawString_sub(app, "B",ofs_x+201+244,pos_y+13+55,8);
  			drawString_sub(app, "G",ofs_x+201+244+14,pos_y+13+55,8);
  		}

  		// The name and HP turn grey at 0 HP or less, red below a fifth of max HP, and white
  		// otherwise.
  		if (app.btl_chr_hp[i]<=0) col=0x949494;
  		else if (app.btl_chr_hp_max[i]/5>app.btl_chr_hp[i]) col=0xff0000;
  		else col=0xffffff;
  		__setColor(app, col);

  		drawString_sub(app, get_chr_name(app,id),ofs_x+261,pos_y+KEY_DIR_13,9);
  		draw_kazu_str_sub(app, app.btl_chr_hp[i],1,ofs_x+282,pos_y+13+50,1,8,KEY_DIR_SC_UP);

  		// 味方が今回受けたダメージの総計を表示
  		if (col!=0x949494) col=0xffffff;
  		// SP and the third figure use white even when HP is red; only grey carries over.
  		__setColor(app, col);
  		if (id==2) {
  			if (japan) {
  				drawString_sub(app, "今回受けた総ダメージ！",ofs_x+812-8,pos_y+KEY_DIR_13,9);
  			} else {
  				drawString_sub(app, "Total damage received: ",ofs_x+812-8,pos_y+KEY_DIR_13,9);
  			}
  			// rupi_dam_goukei is the same total that picks the id 2 portrait above.
  			draw_kazu_str_sub(app, app.rupi_dam_goukei,1,ofs_x+812,pos_y+13+55,1,9,KEY_DIR_SC_UP);
  		}
  		draw_kazu_str_sub(app, app.btl_chr_sp[i],1,ofs_x+282+122,pos_y+13+50,1,8, KEY_DIR_SC_UP);
  		draw_kazu_str_sub(app, app.scr_hensu[800+id]/100,1,ofs_x+282+244+5,pos_y+13+55,1,8, KEY_DIR_SC_UP);

  		set_font_type2(KEY_DIR_10);

  		// This flag is set when a level has been applied, so the banner stays after its slide-in
  		// ends. Setting ofs_y to -50 lifts the rank banner above it.
  		if ((app.btl_chr_flg[i]&USER_KEY_BUTTON_MAX)!=0) {
  			window_draw(app, ofs_x,pos_y+62,175,KEY_DIR_ANA_ALL,1,4,100);
  			__setColor(app, 0xffffff);
  			if (japan) {
  				_drawString("レベルＵＰ！",ofs_x+KEY_DIR_6,pos_y+62+14);
  			} else {
  				_drawString("Level up!",ofs_x+KEY_DIR_6,pos_y+62+14);
  			}
  			ofs_y=-50;
  		}

  		if (id != 2) {
  			if (app.scr_hensu[872+id*3] != -1) scnt[0] = app.scr_hensu[872+id*3];
  			if (app.scr_hensu[873+id*3] != -1) scnt[1] = app.scr_hensu[873+id*3];
  			if (app.scr_hensu[874+id*3] != -1) scnt[2] = app.scr_hensu[874+id*3];
  			// Only the first set flag is drawn. The rank pass sets one of the three and clears the
  			// other two, so the banner names the element raised last.
  			if ((app.btl_chr_flg[i]&0x00000080)!=0) {
  				window_draw(app, ofs_x,pos_y+62+ofs_y,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[0]]+"ランクＵＰ！",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[0]]+" rank up!",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				}
  			} else if ((app.btl_chr_flg[i]&SYS_KEY_BUTTON_ON)!=0){
  				window_draw(app, ofs_x,pos_y+62+ofs_y,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[1]]+"ランクＵＰ！",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[1]]+" rank up!",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				}
  			} else if ((app.btl_chr_flg[i]&SYS_KEY_BUTTON_OFF)!=0){
  				window_draw(app, ofs_x,pos_y+62+ofs_y,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[2]]+"ランクＵＰ！",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[2]]+" rank up!",ofs_x+KEY_DIR_6,pos_y+62+14+ofs_y);
  				}
  			}
  			// Once lvup_ani[0] has reached 8, the caption names the skill at the current index;
  			// otherwise it names the one before it, if any. Skill ids in btl_get_skill start at 1,
  			// hence the -1 when indexing the tables.
  			if ((app.btl_chr_flg[i]&SYS_KEY_BUTTON_MOVE_END)!=0) {
  				String str = "";
  				if (app.lvup_ani[0][i]>=8) {
  					if (japan) {
  						str = String.Format("{0}を習得！",skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1]);
  					} else {
  						str = String.Format("{0} learned!",e_skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1]);
  					}
  					window_draw(app, ofs_x+442,pos_y+62,478,KEY_DIR_ANA_ALL,1,4,100);
  					draw_ptn_sub2(app,get_skill_icon(app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1),ofs_x+442+KEY_DIR_26+KEY_DIR_27-KEY_DIR_ASTER,pos_y+62+14-8,KEY_DIR_ALL,KEY_DIR_ALL,0,100, 100, 0,0,0,0,0,0);
  					__setColor(app, 0xffff00);
  					drawString_sub(app, str ,ofs_x+442+KEY_DIR_26+KEY_DIR_27,pos_y+62+14, 0);
  				}
  				else if (app.get_skill_tbl_idx[i]-1 != -1) {
  					if (japan) {
  						str = String.Format("{0}を習得！",skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]-1]-1]);
  					} else {
  						str = String.Format("{0} learned!",e_skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]-1]-1]);
  					}
  					window_draw(app, ofs_x+442,pos_y+62,478,KEY_DIR_ANA_ALL,1,4,100);
  					__setColor(app, 0xffff00);
  					draw_ptn_sub2(app,get_skill_icon(app.btl_get_skill[i][app.get_skill_tbl_idx[i]-1]-1),ofs_x+442+KEY_DIR_26+KEY_DIR_27-KEY_DIR_ASTER,pos_y+62+14-8,KEY_DIR_ALL,KEY_DIR_ALL,0,100, 100, 0,0,0,0,0,0);
  					drawString_sub(app, str,ofs_x+442+KEY_DIR_26+KEY_DIR_27,pos_y+62+14, 0);
  				}
  			}
  		}
  		// The level banner slides in from the left at ofs_x-USER_KEY_BUTTON_MAX+lvup_ani*8. After
  		// the first level is applied, the static banner drawn earlier takes its place.
  		if (((app.result_phase&1)==0)&&(app.lvup_cnt[0][i]>0)) {
  			if ((app.btl_chr_flg[i]&USER_KEY_BUTTON_MAX)==0) {
  				window_draw(app, ofs_x-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62,175,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString("レベルＵＰ！",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62+14);
  				} else {
  					_drawString("Level up!",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62+14);
  				}
  				ofs_y=-50;
  			}
  			// On the ninth call the counter passes 8 and one level is applied. The queue count
  			// drops, the frame resets, the flag is set and the level rises before the mastery
  			// check, level data set and gauge add run. HP and SP are then refilled to the new
  			// maxima.
  			app.lvup_ani[0][i]++;
  			if (app.lvup_ani[0][i]>8) {
  				app.lvup_cnt[0][i]--;
  				app.lvup_ani[0][i]=0;
  				app.btl_chr_flg[i] |= USER_KEY_BUTTON_MAX;
  				app.scr_hensu[738+id]++;
  				bskill_master_chk(app, i,0);
  				lvup_dat_set(app, id,1);
  				bpw_gauge_add(app, i,900);
  				// The chained assignment sets current, max and the write copy to one value, so a
  				// level gain also fully heals.
  				app.btl_chr_hp[i]=
  				app.btl_chr_hp_max[i]=
  				app.btl_chr_hp_write[i]=sint_get2(app, app.scr_hensu, 394+id, 1115+id);
  				app.btl_chr_sp[i]=
  				app.btl_chr_sp_max[i]=
  				app.btl_chr_sp_write[i]=(short)app.scr_hensu[410+id];
  			}
  			lvup_flg=true;
  		}
  	}
  	// The string canvas is flushed here so the passes below draw on top of the rows.
  	str_canvas_flush();

  	// The rank pass skips members at 0 HP or less and id 2. A queue animates only while the other
  	// two frame counters are zero, so gains run one at a time, with slot 0 tried first.
  	if ((app.result_phase&1)!=0) {
  		for (i=0;i<app.btl_ply_max;i++) {
  			int id = app.scr_hensu[269+i];
  			if ((app.btl_chr_hp[i]<=0)||(id==2)) continue;
  			int ofs_x = KEY_DIR_6;
  			int pos_y = 77+i*115;

  			if (app.scr_hensu[872+id*3] != -1) scnt[0] = app.scr_hensu[872+id*3];
  			if (app.scr_hensu[873+id*3] != -1) scnt[1] = app.scr_hensu[873+id*3];
  			if (app.scr_hensu[874+id*3] != -1) scnt[2] = app.scr_hensu[874+id*3];
  			int oo = 0;
  			// oo lifts the banner when a level-up banner is already in the row.
  			if ((app.btl_chr_flg[i]&USER_KEY_BUTTON_MAX)!=0) oo=-50;
  			if ((app.lvup_cnt[0][i]>0)&&(app.lvup_ani[1][i]==0)&&(app.lvup_ani[2][i]==0)) {
  				window_draw(app, ofs_x-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62+oo,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[0]]+"ランクＵＰ！",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62+14+oo);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[0]]+" rank up!",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[0][i]*8,pos_y+62+14+oo);
  				}
  				app.lvup_ani[0][i]++;
  				if (app.lvup_ani[0][i]>8) {
  					int get_id = scnt[0];
  					app.lvup_cnt[0][i]--;
  					app.lvup_ani[0][i]=0;
  					// Clearing the other two rank flags and setting this one makes the static
  					// banner name the element that was just raised.
  					app.btl_chr_flg[i] &= ~(0x100|0x200);
  					app.btl_chr_flg[i] |= 128;
  					app.scr_hensu[896+id+get_id*8] ++;
  					magic_master_chk(app, i,get_id);
  				}
  				lvup_flg=true;
  			}
  			else if ((app.lvup_cnt[1][i]>0)&&(app.lvup_ani[0][i]==0)&&(app.lvup_ani[2][i]==0)) {
  				window_draw(app, ofs_x-USER_KEY_BUTTON_MAX+app.lvup_ani[1][i]*8,pos_y+62+oo,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[1]]+"ランクＵＰ！",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[1][i]*8,pos_y+62+14+oo);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[1]]+" rank up!",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[1][i]*8,pos_y+62+14+oo);
  				}
  				app.lvup_ani[1][i]++;
  				if (app.lvup_ani[1][i]>8) {
  					int get_id = scnt[1];
  					app.lvup_cnt[1][i]--;
  					app.lvup_ani[1][i]=0;
  					app.btl_chr_flg[i] &= ~(128|0x200);
  					app.btl_chr_flg[i] |= SYS_KEY_BUTTON_ON;
  					app.scr_hensu[896+id+get_id*8] ++;
  					magic_master_chk(app, i,get_id);
  				}
  				lvup_flg=true;
  			}
  			else if ((app.lvup_cnt[2][i]>0)&&(app.lvup_ani[0][i]==0)&&(app.lvup_ani[1][i]==0)) {
  				window_draw(app, ofs_x-USER_KEY_BUTTON_MAX+app.lvup_ani[2][i]*8,pos_y+62+oo,247,KEY_DIR_ANA_ALL,1,4,100);
  				__setColor(app, 0xffffff);
  				if (japan) {
  					_drawString(zoku_name_tbl[scnt[2]]+"ランクＵＰ！",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[2][i]*8,pos_y+62+14+oo);
  				} else {
  					_drawString(e_zoku_name_tbl[scnt[2]]+" rank up!",ofs_x+KEY_DIR_6-USER_KEY_BUTTON_MAX+app.lvup_ani[2][i]*8,pos_y+62+14+oo);
  				}
  				app.lvup_ani[2][i]++;
  				if (app.lvup_ani[2][i]>8) {
  					int get_id = scnt[2];
  					app.lvup_cnt[2][i]--;
  					app.lvup_ani[2][i]=0;
  					app.btl_chr_flg[i] &= ~(128|0x100);
  					app.btl_chr_flg[i] |= SYS_KEY_BUTTON_OFF;
  					app.scr_hensu[896+id+get_id*8] ++;
  					magic_master_chk(app, i,get_id);
  				}
  				lvup_flg=true;
  			}
  		}
  	}

  	// 習得スキルの文字アニメーション
  	if ((app.result_phase&4)!=0) {
  		set_font_type2(KEY_DIR_10);
  		for (i=0;i<app.btl_ply_max;i++) {
  			// A member is handled only while their caption index is below now_get_skill_max.
  			if ((app.btl_chr_hp[i]>0)&&(app.get_skill_tbl_idx[i] < now_get_skill_max(app, i))) {
  				int ofs_x = KEY_DIR_6;
  				int pos_y = 77+i*115;
  				setClipPush();
  				setClip(ofs_x,pos_y,960,KEY_ALL_WORK_IDX);
  				// A -1 entry means no skill to show, but the frame counter still advances.
  				if (app.btl_get_skill[i][app.get_skill_tbl_idx[i]] != -1 && app.lvup_ani[0][i] < 8) {
  					String str;
  					if (japan) {
  						str = String.Format("{0}を習得！",skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1]);
  					} else {
  						str = String.Format("{0} learned!",e_skill_name_tbl[app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1]);
  					}
  					window_draw(app, ofs_x+442,pos_y+62-KEY_DIR_SHARP+app.lvup_ani[0][i]*6, 478, KEY_DIR_ANA_ALL,1,4,100);
  					draw_ptn_sub2(app,get_skill_icon(app.btl_get_skill[i][app.get_skill_tbl_idx[i]]-1),ofs_x+442+KEY_DIR_26+KEY_DIR_27-KEY_DIR_ASTER,pos_y+62+14-KEY_DIR_SHARP+app.lvup_ani[0][i]*6-8,KEY_DIR_ALL,KEY_DIR_ALL,0,100, 100, 0,0,0,0,0,0);
  					__setColor(app, 0xffff00);
  					drawString_sub(app, str ,ofs_x+442+KEY_DIR_26+KEY_DIR_27,pos_y+62+14-KEY_DIR_SHARP+app.lvup_ani[0][i]*6, 0);
  				}
  				app.lvup_ani[0][i]++;
  				// The counter is clamped at 8, so the ==8 branch runs once: it sets the done flag
  				// and resets lvup_ani[1], and later calls go 9 and then back to 8.
  				if (app.lvup_ani[0][i]>=8) {
  					if (app.lvup_ani[0][i]==8) {
  						app.lvup_ani[1][i]=0;
  						app.btl_chr_flg[i] |= SYS_KEY_BUTTON_MOVE_END;
  					}
  					app.lvup_ani[0][i]=8;
  				}
  				setClipPop();
  			}
  		}
  	}

  	if ((app.result_phase&2)!=0&&(app.get_item_cnt>0)) {
  		int ofs_y1=0;
  		int ofs_y=KEY_DIR_26;
  		// The short-circuit avoids indexing with -1. The window shows only when no battle effect
  		// is active.
  		if (app.battle_efe_idx == -1 || shared_data.efe_buff_data_efe_no[app.battle_efe_idx] == -1) {
  			// More than 7 items raises the window by 120 px; 6 or 7 items raise it by 40 px.
  			if (app.get_item_cnt>7) 		ofs_y=-120;
  			else if (app.get_item_cnt>5) 	ofs_y=-40;
  			// The height grows by yy per step, and at btlaniTime 4 the subtraction is zero, giving
  			// the full height. At 0 nothing is drawn, and the counter only increments after this
  			// check.
  			if (app.btlaniTime!=0) {
  				ofs_y1=get_item_draw_height(app)-1;
  				int yy=(KEY_DIR_ANA_ALL+ofs_y1*KEY_DIR_22)/4;
  				window_draw(app, 80,226+ofs_y,800,70+ofs_y1*KEY_DIR_22-yy*(4-app.btlaniTime),8,1,100);
  				set_font_type2(KEY_DIR_22);
  				__setColor(app, 0xffff00);
  				if (japan) {
  					drawStringCenter("獲得アイテム",480,240+ofs_y);
  				} else {
  					drawStringCenter("Battle Spoils: ",480,240+ofs_y);
  				}
  			}
  			// 獲得したアイテム
  			if (app.btlaniTime==4) {
  				int getItemIcon=0;
  				String tx = String.Empty;
  				set_font_type2(KEY_DIR_10);
  				__setColor(app, 0xffffff);
  				for (i=0;i<app.get_item_cnt;i++) {
  					// Ids below 60 or from 172 up use the item name tables. Ids 60 to 171 use the
  					// coded weapon name when getWepSetIdx is 0 or more, and otherwise the item
  					// name with the cannot-carry text.
  					if ((app.getItem[i]<60)||(app.getItem[i] >= 172)) {
  						if(japan) {
  							tx = item_nam_tbl[app.getItem[i]];
  						} else {
  							tx = e_item_nam_tbl[app.getItem[i]];
  						}
  					} else if (app.getWepSetIdx[i] >= 0) {
  						tx = get_have_wep_name_code(app, app.getWepSetIdx[i],0);
  					} else if (japan) {
  						tx = item_nam_tbl[app.getItem[i]]+" は持ちきれない";
  					} else {
  						tx = e_item_nam_tbl[app.getItem[i]]+" is at max capacity...";
  					}
  					// This branches on the item id, not on which text was picked, so the
  					// cannot-carry line also goes through _code_drawString2.
  					if ((app.getItem[i]<60)||(app.getItem[i] >= 172)) {
  						drawStringCenter(tx,480,290+getItemIcon*32+ofs_y);
  					} else {
  						_code_drawString2(app,tx,480,290+getItemIcon*32+ofs_y,0,1,0);
  					}
  					getItemIcon++;
  				}
  			}
  			// The counter rises by one per call and stays at 4 once the window is open.
  			app.btlaniTime++;
  			if (app.btlaniTime>4) {
  				app.btlaniTime=4;
  			}
  		}
  	}

  	setClipPop();
  	shared_data.draw_counter = 0;
  }
}
