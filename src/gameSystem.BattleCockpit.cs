/*
 * Queues and fires delayed 2D particle effects, builds the one-line label for a party member's
 * preset semi-auto command, and draws the battle command panel, the flee prompt and the ally and
 * enemy target pickers together with their touch regions, then ticks the battle caption timer.
 * draw_2d_req_init clears a ten-slot request table in app, draw_2d_req fills its free slots, and
 * draw_2d_req_draw spends each slot's delay one call at a time before firing it. btl_cock_draw
 * branches on app.btl_pha and slides the command panel by app.btl_menu_move_time, which it steps
 * toward 0 or 3 on each call. It also shows app.semi_auto_msg, which semi_auto_msg_get fills. Each
 * label comes from the japan flag's table or its e_ counterpart.
 */
using UnityEngine;


public partial class gameSystem
{
    /// <summary>
    /// Each of the ten slots holds effect number, x, y and a delay counted in draw_2d_req_draw
    /// calls; a slot is free when its effect number is -1. Numbers from 5100 up select row efe_no -
    /// 5100 of anime_link_tbl, read as (effect, delay) pairs ended by -1, each pair queued in its
    /// own slot, so 5103 expands row 3. Smaller numbers queue one effect with delay 0. When all ten
    /// slots are taken, a request is dropped without notice.
    /// </summary>
    private void draw_2d_req(GameLib app, int efe_no, int x, int y)
	{
		int i;
		if(efe_no >= 5100)
		{
			int ev;
			int ae = efe_no - 5100;
			i = 0;
			for(; this.anime_link_tbl[ae][0 + i * 2] != -1; i++)
			{
				efe_no = this.anime_link_tbl[ae][0 + i * 2];
				// A negative entry other than the -1 terminator is used by its absolute value, so
				// -42 queues effect 42.
				if(efe_no < 0)
				{
					efe_no *= -1;
				}
				for(ev = 0; ev < 10; ev++)
				{
					if(app.draw_2d_req_efe_tbl[ev][0] == -1)
					{
						app.draw_2d_req_efe_tbl[ev][0] = efe_no;
						app.draw_2d_req_efe_tbl[ev][1] = x;
						app.draw_2d_req_efe_tbl[ev][2] = y;
						app.draw_2d_req_efe_tbl[ev][3] = this.anime_link_tbl[ae][1 + i * 2];
						// req_efe_idx counts only effects queued through a link row; the direct
						// branch below leaves it unchanged.
						this.req_efe_idx++;
						break;
					}
				}
			}
		}
		else
		{
			i = 0;
			for(; i < 10; i++)
			{
				if(app.draw_2d_req_efe_tbl[i][0] == -1)
				{
					app.draw_2d_req_efe_tbl[i][0] = efe_no;
					app.draw_2d_req_efe_tbl[i][1] = x;
					app.draw_2d_req_efe_tbl[i][2] = y;
					app.draw_2d_req_efe_tbl[i][3] = 0;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Must run before draw_2d_req is used, since a slot is treated as free only when its effect
	/// number is -1.
	/// </summary>
	private void draw_2d_req_init(GameLib app)
	{
		for(int i = 0; i < 10; i++)
		{
			app.draw_2d_req_efe_tbl[i][0] = -1;
			app.draw_2d_req_efe_tbl[i][1] = -1;
			app.draw_2d_req_efe_tbl[i][2] = -1;
			app.draw_2d_req_efe_tbl[i][3] = 0;
		}
	}

	private void draw_2d_req_draw(GameLib app)
	{
		// cam_layer is forced to 2 while the queued effects are spawned and restored afterward, so
		// later drawing keeps the caller's layer.
		int cam_layerTmp = cam_layer;
		cam_layer = 2;
        int i;
        for (i = 0; i < 10; i++)
		{
			if(app.draw_2d_req_efe_tbl[i][0] != -1)
			{
				// A slot queued with delay 3 is decremented on three calls and fires on the
				// fourth, after which it is freed for reuse.
				if(app.draw_2d_req_efe_tbl[i][3] == 0)
				{
					efe_particle_set(app.draw_2d_req_efe_tbl[i][0], app.draw_2d_req_efe_tbl[i][1], app.draw_2d_req_efe_tbl[i][2], 0.0f, 0.0f, 1.0f, 1.0f, 0.0f, new UnityEngine.Vector3(0.0f, 0.0f, 0.0f), new UnityEngine.Vector3(0.0f, 0.0f, 0.0f), "2D");
					app.draw_2d_req_efe_tbl[i][0] = -1;
				}
				else
				{
					app.draw_2d_req_efe_tbl[i][3]--;
				}
			}
		}
		cam_layer = cam_layerTmp;
	}

	private void semi_auto_msg_get(GameLib app, int idx)
	{
		int i;
		int work_idx;
		int mode_idx;
		// mode_idx is read from scr_hensu[269 + idx]; scr_hensu[984 + mode_idx] holds the command
		// kind and scr_hensu[992 + mode_idx] its argument. Kinds 0, 6 and 8 map to fixed words, 5
		// to an item, 1 and 4 to a skill or magic, and 2 to a combo or trust charge; any other
		// kind leaves the message empty.
		mode_idx = app.scr_hensu[269 + idx];
		work_idx = 984 + mode_idx;
		app.semi_auto_msg = string.Empty;
		if(app.scr_hensu[work_idx] == 0)
		{
			if(japan)
			{
				app.semi_auto_msg += "通常攻撃";
			}
			else
			{
				app.semi_auto_msg += "Attack";
			}
		}
		else if(app.scr_hensu[work_idx] == 6)
		{
			if(japan)
			{
				app.semi_auto_msg += "防御";
			}
			else
			{
				app.semi_auto_msg += "Guard";
			}
		}
		else if(app.scr_hensu[work_idx] == 8)
		{
			if(japan)
			{
				app.semi_auto_msg += "逃走";
			}
			else
			{
				app.semi_auto_msg += "Flee";
			}
		}
		else if(app.scr_hensu[work_idx] == 5)
		{
			// The held-item list is rebuilt from the 60 items with a positive count in scr_flg[660
			// + i] and bit 128 set in item_dat_tbl[i][0]. The stored item is named only if
			// have_item_list_idx_get finds it there; otherwise the generic word is used.
			app.have_item_list_max = 0;
			for(i = 0; i < 60; i++)
			{
				if(app.scr_flg[660 + i] > 0 && (this.item_dat_tbl[i][0] & 128) != 0)
				{
					app.have_item_list[(int)app.have_item_list_max++] = (short)i;
				}
			}
			i = have_item_list_idx_get(app, app.scr_hensu[8 + work_idx], 5);
			if(i != -1)
			{
				if(japan)
				{
					app.semi_auto_msg += item_nam_tbl[(int)app.scr_hensu[8 + work_idx]];
				}
				else
				{
					app.semi_auto_msg += e_item_nam_tbl[(int)app.scr_hensu[8 + work_idx]];
				}
			}
			else if(japan)
			{
				app.semi_auto_msg += "アイテム";
			}
			else
			{
				app.semi_auto_msg += "Item";
			}
		}
		else if(app.scr_hensu[work_idx] == 1 || app.scr_hensu[work_idx] == 4)
		{
			bool skill_get_flg = false;
			// Starts at 0 and gains one bit for each attribute that use_zoku_set returns, so
			// use_skill_list_set is offered only the skills of those attributes.
			int zoku_bits = 0;
			this.use_zoku_set(app, mode_idx, 0);
			for(i = 0; i < (int)app.use_zoku_max; i++)
			{
				zoku_bits |= 1 << (app.use_zoku_tbl[i] & KEY_DIR_17);
			}
			// For kind 4, an argument below 151 builds the list with mode 1 and one from 151 up
			// with mode 14; kind 1 uses mode 4.
			if(app.scr_hensu[work_idx] == 4)
			{
				if(app.scr_hensu[8 + work_idx] < 151)
				{
					this.use_skill_list_set(app, zoku_bits, mode_idx, 1);
				}
				else
				{
					this.use_skill_list_set(app, zoku_bits, mode_idx, 14);
				}
			}
			else
			{
				this.use_skill_list_set(app, zoku_bits, mode_idx, 4);
			}
			i = have_item_list_idx_get(app, app.scr_hensu[8 + work_idx], app.scr_hensu[work_idx]);
			if(i != -1)
			{
				// Two skill types fall back to the generic word even when listed: type KEY_DIR_8
				// when living_chr_get plus jyogai_chk equals btl_ply_max, and type 117 while
				// btl_esc_flg is false.
				if(skill_data_tbl[(int)app.have_item_list[i]][8] == KEY_DIR_8 && this.living_chr_get(app, 0) + this.jyogai_chk(app, 0) == (int)app.btl_ply_max)
				{
					skill_get_flg = true;
				}
				else if(skill_data_tbl[(int)app.have_item_list[i]][8] == 117 && !app.btl_esc_flg)
				{
					skill_get_flg = true;
				}
				else
				{
					// The cost is checked against the SP value unless btl_com_dat_get returns a
					// kind other than 2, in which case the BP value is used. Its result is stored
					// in app.btl_com_dat, replacing the previous value.
					int use_sp = app.btl_chr_sp_write[idx];
					app.btl_com_dat = this.btl_com_dat_get(app, app.have_item_list[i]);
					if(app.btl_com_dat != 2)
					{
						use_sp = app.btl_chr_bp_write[idx];
					}
					if(skill_use_chk(app, mode_idx, app.have_item_list[i], use_sp, 1) == 0)
					{
						if(japan)
						{
							app.semi_auto_msg += skill_name_tbl[(int)app.scr_hensu[8 + work_idx]];
						}
						else
						{
							app.semi_auto_msg += e_skill_name_tbl[(int)app.scr_hensu[8 + work_idx]];
						}
					}
					else
					{
						skill_get_flg = true;
					}
				}
			}
			else
			{
				skill_get_flg = true;
			}
			if(skill_get_flg)
			{
				if(japan)
				{
					if(app.scr_hensu[work_idx] == 4)
					{
						app.semi_auto_msg += "魔法";
					}
					else
					{
						app.semi_auto_msg += "ビートスキル";
					}
				}
				else if(app.scr_hensu[work_idx] == 4)
				{
					app.semi_auto_msg += "Magic";
				}
				else
				{
					app.semi_auto_msg += "Skill";
				}
			}
		}
		else if(app.scr_hensu[work_idx] == 2)
		{
			// Arguments from 333 up are combo numbers offset by 333, so 335 is combo 2; it is
			// named only when skill_use_chk passes against the member's BP, and bcom_name_set is
			// called for that combo before its name entry is read. Below 333 the skill name is
			// shown only when scr_hensu[393] equals scr_hensu[762]; otherwise the trust charge
			// label is used.
			if(app.scr_hensu[8 + work_idx] >= 333)
			{
				if(skill_use_chk(app, mode_idx, app.scr_hensu[8 + work_idx], app.btl_chr_bp_write[idx], 1) == 0)
				{
					this.bcom_name_set(app, mode_idx, app.scr_hensu[8 + work_idx] - 333);
					app.semi_auto_msg += app.bcombo_name_tbl[app.scr_hensu[8 + work_idx] - 333];
				}
				else if(japan)
				{
					app.semi_auto_msg += "ビートコンボ";
				}
				else
				{
					app.semi_auto_msg += "Combo";
				}
			}
			else if(app.scr_hensu[393] == (int)app.scr_hensu[762])
			{
				if(japan)
				{
					app.semi_auto_msg += skill_name_tbl[(int)app.scr_hensu[8 + work_idx]];
				}
				else
				{
					app.semi_auto_msg += e_skill_name_tbl[(int)app.scr_hensu[8 + work_idx]];
				}
			}
			else if(japan)
			{
				app.semi_auto_msg += "トラストチャージ";
			}
			else
			{
				app.semi_auto_msg += "Trust Charge";
			}
		}
	}

    /// <summary>
    /// Draws nothing while bit 2048 of app.cptDrw is set. With auto battle off it picks a layout by
    /// btl_pha: 2 the command panel, KEY_DIR_MOVE the flee prompt, 6 ally targets, 7 enemy targets.
    /// Each sys_key_req call registers a touch rectangle with a key code, so drawn controls get
    /// their input areas in the same pass.
    /// </summary>
    private void btl_cock_draw(GameLib app)
	{
		int i;
		int chr_no;
        int gen_a;
        int gen_x;
        int icon_size;
		// Row 0 holds eight (pattern, x, y) triples for the command buttons, matched by index with
		// b_key_tbl[0]; row 1 holds the single escape button. Positions are rebuilt from
		// screen_ofx and screen_ofy on each call.
		int[][] win_tbl = new int[][] { new int[] { 157, 870 + this.screen_ofx, 428 + this.screen_ofy, 100, 758 + this.screen_ofx, 428 + this.screen_ofy, 115, 646 + this.screen_ofx, 428 + this.screen_ofy, 161, 10 - this.screen_ofx, 477 + this.screen_ofy, 99, 870 + this.screen_ofx, 316 + this.screen_ofy, 372, 758 + this.screen_ofx, 316 + this.screen_ofy, 158, 646 + this.screen_ofx, 316 + this.screen_ofy, 160, 10 - this.screen_ofx, 387 + this.screen_ofy }, new int[] { 159, 10 - this.screen_ofx, 181 - this.screen_ofy } };

		if((app.cptDrw & 2048) != 0)
		{
			return;
		}
		if(!app.btl_auto_flg)
		{
			if(app.btl_pha == 2 && !app.bcombo_ply_flg && !app.btl_start_mov)
			{
				// When berserker_chk is nonzero the panel is not drawn and its slide timer snaps
				// to 0.
				if(berserker_chk(app, app.btl_act_que_tbl[0]) == 0)
				{
					int add_x;
					// Drawn only for a queued actor inside the party range whose btl_chr_flg has
					// bit 4 clear. add_x is the slide offset at 162 px per step, so at the full
					// step of 3 the panels sit 486 px from their resting spots.
					if(app.btl_act_que_tbl[0] < app.btl_ply_max && (app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 4) == 0)
					{
						add_x = app.btl_menu_move_time * 162;
						if(app.btl_msg_log_time == 0 && app.btl_msg_log_time2 == 0)
						{
							this.set_font_type2(KEY_DIR_10);
							if(app.btl_jinkei_type > 0 && app.btl_chr_hp[0] > 0)
							{
								if(gameSystem.japan)
								{
									// gen_a is a scale percent against a base width of 184: text
									// width plus 100. A 268 px text gives (268 + 100) * 100 / 184
									// = 200, so the box is 368 px and its left edge is 960 +
									// screen_ofx - 368, keeping its right edge at 960 +
									// screen_ofx.
									gen_a = (this.str_getWidth(jinkei_setumei_tbl[app.btl_jinkei_type - 1]) + 100) * 100 / 184;
								}
								else
								{
									gen_a = (this.str_getWidth(e_jinkei_setumei_tbl[app.btl_jinkei_type - 1]) + 100) * 100 / 184;
								}
								this.draw_ptn_sub(app, 243, 960 + this.screen_ofx - 184 * gen_a / 100 + add_x, 96 - this.screen_ofy, gen_a, 100, 0);
								__setColor(app, 16777215);
								if(gameSystem.japan)
								{
									this._drawStringRight(jinkei_setumei_tbl[app.btl_jinkei_type - 1], 960 + this.screen_ofx - KEY_DIR_10 + add_x, 96 - this.screen_ofy + 2);
								}
								else
								{
									this._drawStringRight(e_jinkei_setumei_tbl[app.btl_jinkei_type - 1], 960 + this.screen_ofx - KEY_DIR_10 + add_x, 96 - this.screen_ofy + 2);
								}
							}
							if(app.leader_kouka != -1)
							{
								if(gameSystem.japan)
								{
									gen_a = (this.str_getWidth(emy_leader_setumei_tbl[(int)app.leader_kouka]) + 100) * 100 / 184;
								}
								else
								{
									gen_a = (this.str_getWidth(e_emy_leader_setumei_tbl[(int)app.leader_kouka]) + 100) * 100 / 184;
								}
								// The leader box starts at the left screen edge and slides left as
								// add_x grows, mirroring the formation box on the right.
								this.draw_ptn_sub(app, 244, -this.screen_ofx - add_x, 96 - this.screen_ofy, gen_a, 100, 0);
								__setColor(app, 16777215);
								if(gameSystem.japan)
								{
									this._drawString(emy_leader_setumei_tbl[(int)app.leader_kouka], -this.screen_ofx + 4 - add_x, 96 - this.screen_ofy + 2);
								}
								else
								{
									this._drawString(e_emy_leader_setumei_tbl[(int)app.leader_kouka], -this.screen_ofx + 4 - add_x, 96 - this.screen_ofy + 2);
								}
							}
						}
						// The semi-auto label box uses the same width formula as the boxes above.
						this.draw_ptn_sub(app, 244, 10 - this.screen_ofx + 68 - add_x, 477 + this.screen_ofy + KEY_DIR_26, (this.str_getWidth(app.semi_auto_msg) + 100) * 100 / 184, 100, 0);
						this.setFont(0, KEY_DIR_10);
						__setColor(app, 16777215);
						this._drawString(app.semi_auto_msg, 10 - this.screen_ofx + 68 + 4 - add_x, 479 + this.screen_ofy + KEY_DIR_26);
						this.draw_ptn_sub(app, 284, 630 + this.screen_ofx + add_x, 304 + this.screen_ofy, 400, 400, 0);
						for(i = 0; i < 8; i++)
						{
							gen_a = 100;
							add_x = app.btl_menu_move_time * 162;
							// Patterns 160 and 161 sit at the left edge and slide left by 142 per
							// step; the rest slide right by 162.
							if(win_tbl[0][i * 3] == 160 || win_tbl[0][i * 3] == 161)
							{
								add_x = app.btl_menu_move_time * 142 * -1;
							}
							// gen_a drops to KEY_DIR_ANA_ALL to dim a button: btl_chr_flg2 bit 30
							// dims all but patterns 157, 160 and 161; bit 25 dims 100 and 115;
							// when scr_flg[142] is set, scr_hensu[KEY_DIR_4] * 3 +
							// scr_hensu[KEY_DIR_5] equal to 5 dims 99, and equal to 2 dims 100.
							if(win_tbl[0][i * 3] != 157 && win_tbl[0][i * 3] != 160 && win_tbl[0][i * 3] != 161 && (app.btl_chr_flg2[(int)app.btl_act_que_tbl[0]] & 1073741824) != 0)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
							else if(win_tbl[0][i * 3] == 100 && (app.btl_chr_flg2[(int)app.btl_act_que_tbl[0]] & 33554432) != 0)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
							else if(win_tbl[0][i * 3] == 115 && (app.btl_chr_flg2[(int)app.btl_act_que_tbl[0]] & 33554432) != 0)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
							else if(win_tbl[0][i * 3] == 99 && app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 5)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
							else if(win_tbl[0][i * 3] == 100 && app.scr_flg[142] != 0 && app.scr_hensu[KEY_DIR_4] * 3 + app.scr_hensu[KEY_DIR_5] == 2)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
							// The selected button takes icade_col_par_get() scaled by gen_a, so a
							// dimmed selected button stays dimmed.
							if(app.selBtlBk == i && app.btl_com_pha == 0)
							{
								gen_x = win_tbl[0][i * 3];
								this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], win_tbl[0][i * 3 + 1] + add_x, win_tbl[0][i * 3 + 2], app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 100, 100, 0, -1, 0, 100, icade_col_par_get() * gen_a / 100);
							}
							else
							{
								gen_x = win_tbl[0][i * 3];
								this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], win_tbl[0][i * 3 + 1] + add_x, win_tbl[0][i * 3 + 2], app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 100, 100, 0, -1, 0, 100, gen_a);
							}
							// The touch rectangle is registered whatever gen_a is, sized by the
							// button's pattern.
							this.sys_key_req(b_key_tbl[0][i], win_tbl[0][i * 3 + 1] + add_x, win_tbl[0][i * 3 + 2], this.get_ptn_width(app, gen_x), this.get_ptn_height(app, gen_x), 1, 2);
						}
						// Reset because the loop may have left the leftward 142 rate in add_x; the
						// escape button slides left at the 162 rate.
						add_x = app.btl_menu_move_time * 162;
						if(app.btl_esc_flg)
						{
							i = 0;
							gen_a = 100;
							if(app.btl_com_pha == 1)
							{
								gen_x = win_tbl[1][i * 3];
								this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], win_tbl[1][i * 3 + 1] - add_x, win_tbl[1][i * 3 + 2], app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 100, 100, 0, -1, 0, 100, icade_col_par_get());
							}
							else
							{
								gen_x = win_tbl[1][i * 3];
								this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], win_tbl[1][i * 3 + 1] - add_x, win_tbl[1][i * 3 + 2], app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 100, 100, 0, -1, 0, 100, gen_a);
							}
							this.sys_key_req(b_key_tbl[1][i], win_tbl[1][i * 3 + 1] - add_x, win_tbl[1][i * 3 + 2], this.get_ptn_width(app, gen_x), this.get_ptn_height(app, gen_x), 1, 2);
						}
						// At rest with no slide requested, three regions cover the screen; once
						// fully slid out, one tall KEY_DIR_15 region does. Steps 1 and 2 register
						// none.
						if(app.btl_menu_move_time == 0)
						{
							if(!app.btl_menu_move_set_flg)
							{
								this.sys_key_req(KEY_DIR_12, 80 - this.screen_ofx, 0, 880 + this.screen_ofx * 2, 300, 1, 2);
								this.sys_key_req(KEY_DIR_13, 80 - this.screen_ofx, 300, 553 + this.screen_ofx * 2, 335, 1, 2);
								this.sys_key_req(KEY_DIR_14, 633 - this.screen_ofx, 520, 330 + this.screen_ofx * 2, 130, 1, 2);
							}
						}
						else if(app.btl_menu_move_time >= 3)
						{
							this.sys_key_req(KEY_DIR_15, 80 - this.screen_ofx, 0, 880 + this.screen_ofx * 2, 640, 1, 2);
						}
					}
					// The timer runs toward 3 while btl_menu_move_set_flg is set and toward 0
					// otherwise, one step per call, so a full slide takes three calls. This runs
					// even when the actor check above skipped the panel.
					if(!app.btl_menu_move_set_flg)
					{
						if(app.btl_menu_move_time != 0)
						{
							app.btl_menu_move_time--;
						}
					}
					else if(app.btl_menu_move_time < 3)
					{
						app.btl_menu_move_time++;
					}
				}
				else
				{
					app.btl_menu_move_time = 0;
				}
			}
			else if(app.btl_pha == KEY_DIR_MOVE)
			{
				string[] tmp_str = new string[2];
				if(japan)
				{
					tmp_str[0] = "戦闘から離脱しますか？";
				}
				else
				{
					tmp_str[0] = "Flee from battle?";
				}
				// The second prompt line is left blank; the two choices come from esc_ask_str or
				// e_esc_ask_str and the cursor from bit 0 of genFlg.
				tmp_str[1] = string.Empty;
				this.set_font_type2(KEY_DIR_10);
				if(gameSystem.japan)
				{
					this.sel_window_draw(app, 0, 205, tmp_str, esc_ask_str, 2, app.genFlg & 1, KEY_DIR_4, 0);
				}
				else
				{
					this.sel_window_draw(app, 0, 205, tmp_str, e_esc_ask_str, 2, app.genFlg & 1, KEY_DIR_4, 0);
				}
			}
			else if(app.btl_pha == 6)
			{
				// When tag_emy_chr_chg_chk is nonzero, a swap button (pattern 315) is drawn with
				// its touch areas and joypad request 106.
				if(tag_emy_chr_chg_chk(app) != 0)
				{
					this.draw_ptn(app, 315, 891 + this.screen_ofx, 231 + this.screen_ofy);
					this.sys_key_req(KEY_DIR_13, 891 + this.screen_ofx, 231 + this.screen_ofy, 60, 60, 1, 2);
					this.sys_key_req(KEY_DIR_14, 0 + this.screen_ofx, 200 + this.screen_ofy, 480, 335, 1, 2);
					icase_joy_act_req(106, 1);
				}
				// The backing panel is scaled to the party size: for btl_ply_max 3 it is 414
				// percent wide and moved 112 px right, for 4 it is 552 percent with no shift.
				this.draw_ptn_sub(app, 284, 508 + this.screen_ofx + (4 - (int)app.btl_ply_max) * 112, 304 + this.screen_ofy, (int)app.btl_ply_max * 138, 200, 0);
				int skill_idx = app.skillIdxSta;
				for(i = 0; i < (int)app.btl_ply_max; i++)
				{
					gen_a = 100;
					// Slots run right to left: i = 0 draws the last member at +224 px, so with
					// four members member 0 lands at -112.
					chr_no = (int)app.btl_ply_max - 1 - i;
					gen_x = (int)this.menu_bup_start_tbl[(int)app.scr_hensu[269 + chr_no]];
					// A KEY_DIR_25 item dims only members with btl_chr_flg bit 19 set. An item of
					// type KEY_DIR_13 or KEY_DIR_14, or a skill of type KEY_DIR_8, dims members
					// that are alive or flagged, leaving only fallen ones. Otherwise fallen
					// members are dimmed unless the skill type is 92, and a skill with [11] equal
					// to -6 dims the acting member.
					if(app.btl_com_dat != 3 || this.item_dat_tbl[(int)app.have_item_list[(int)app.itemIdx]][2] != KEY_DIR_25)
					{
						if(app.btl_com_dat == 3 && (this.item_dat_tbl[(int)app.have_item_list[(int)app.itemIdx]][2] == KEY_DIR_13 || this.item_dat_tbl[(int)app.have_item_list[(int)app.itemIdx]][2] == KEY_DIR_14) || app.btl_com_dat != 3 && this.skill_data_tbl[skill_idx][8] == KEY_DIR_8)
						{
							if(app.btl_chr_hp[chr_no] > 0 || (app.btl_chr_flg[chr_no] & 524288) != 0)
							{
								gen_a = KEY_DIR_ANA_ALL;
							}
						}
						else if(app.btl_chr_hp[chr_no] <= 0 && this.skill_data_tbl[skill_idx][8] != 92)
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
						else if(this.skill_data_tbl[skill_idx][11] == -6 && chr_no == (int)app.btl_act_que_tbl[0])
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
					}
					else if((app.btl_chr_flg[chr_no] & 524288) != 0)
					{
						gen_a = KEY_DIR_ANA_ALL;
					}
					// An enabled member that target_set_chk accepts is drawn highlighted with
					// cursor pattern 182, offset vertically by curTim2.
					if(gen_a == 100 && target_set_chk(app, chr_no) != 0)
					{
						this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i * 112), 326 + this.screen_ofy, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 68, 68, 0, -1, 0, 100, icade_col_par_get());
						this.draw_ptn_sub(app, 182, 650 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i * 112), 300 + this.screen_ofy + app.curTim2, 100, 100, 0);
					}
					else
					{
						this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i * 112), 326 + this.screen_ofy, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 68, 68, 0, -1, 0, 100, gen_a);
					}
					// Only enabled members get a 112 px touch square, keyed 14 + chr_no.
					if(gen_a == 100)
					{
						this.sys_key_req(14 + chr_no, 630 + this.screen_ofx + (224 - i * 112) - 10, 304 + this.screen_ofy - 10, 112, 112, 1, 2);
					}
				}
			}
			else if(app.btl_pha == 7)
			{
				int skill_idx2 = app.skillIdxSta;
				// Skill kind 14, when the actor lacks flag bit 21, adds a row of party icons above
				// the enemy grid on a taller panel raised by 102 px; icons sit 70 px apart from x
				// 630 + screen_ofx + 161 - btl_ply_max * KEY_DIR_21.
				if(this.skill_data_tbl[skill_idx2][3] == 14 && (app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 2097152) == 0)
				{
					this.draw_ptn_sub(app, 284, 630 + this.screen_ofx, 304 + this.screen_ofy - 102, 400, 600, 0);
					for(i = 0; i < (int)app.btl_ply_max; i++)
					{
						gen_a = 100;
						chr_no = (int)app.btl_ply_max - 1 - i;
						gen_x = (int)this.menu_bup_start_tbl[(int)app.scr_hensu[269 + chr_no]];
						if(app.btl_chr_hp[chr_no] <= 0 || (app.btl_chr_flg[chr_no] & 524288) != 0)
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
						else if(this.skill_data_tbl[skill_idx2][11] == -6 && chr_no == (int)app.btl_act_que_tbl[0])
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
						if(gen_a == 100 && target_set_chk(app, chr_no) != 0)
						{
							this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + 161 - (int)app.btl_ply_max * KEY_DIR_21 + chr_no * 70, 214 + this.screen_ofy, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 68, 68, 0, -1, 0, 100, icade_col_par_get());
							this.draw_ptn_sub(app, 182, 791 - (int)app.btl_ply_max * KEY_DIR_21 + chr_no * 70 + KEY_DIR_6 + this.screen_ofx, 188 + this.screen_ofy + app.curTim2, 100, 100, 0);
						}
						else
						{
							this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + 161 - (int)app.btl_ply_max * KEY_DIR_21 + chr_no * 70, 214 + this.screen_ofy, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, 68, 68, 0, -1, 0, 100, gen_a);
						}
						if(gen_a == 100)
						{
							// All party icons share key KEY_DIR_16; each region runs from the icon
							// rightward, 112 px per member from chr_no to the last.
							this.sys_key_req(KEY_DIR_16, 630 + this.screen_ofx + 161 - (int)app.btl_ply_max * KEY_DIR_21 + chr_no * 70 - 10, 192 + this.screen_ofy, 112 * ((int)app.btl_ply_max - chr_no), 112, 1, 2);
						}
					}
				}
				else
				{
					if(tag_emy_chr_chg_chk(app) != 0)
					{
						this.draw_ptn(app, 315, 891 + this.screen_ofx, 231 + this.screen_ofy);
						this.sys_key_req(KEY_DIR_13, 891 + this.screen_ofx, 231 + this.screen_ofy, 60, 60, 1, 2);
						icase_joy_act_req(106, 1);
					}
					this.draw_ptn_sub(app, 284, 630 + this.screen_ofx, 304 + this.screen_ofy, 400, 400, 0);
				}
				// Six enemy cells form three columns of two: column i / 2 steps 112 px left from
				// +224 and row i % 2 steps 112 px down, so cell 3 is the middle column, lower row.
				// Each cell's enemy comes from area_emy_idx_get on b_chk_area[i].
				for(i = 0; i < 6; i++)
				{
					chr_no = this.area_emy_idx_get(app, this.b_chk_area[i]);
					if(chr_no != -1 && app.btl_chr_hp[chr_no] > 0)
					{
						gen_a = icon_size = 100;
						gen_x = (int)this.mon_icon_tbl[(int)app.btl_chr_img_no[chr_no]];
						// Enemy numbers 269 to 274 with nonzero btl_chr_agl use the next icon;
						// icons from 417 up are drawn at 68 percent instead of 100.
						if(app.btl_emy_no[chr_no - (int)app.btl_ply_max] >= 269 && app.btl_emy_no[chr_no - (int)app.btl_ply_max] < 275 && app.btl_chr_agl[chr_no] != 0)
						{
							gen_x = (int)this.mon_icon_tbl[(int)app.btl_chr_img_no[chr_no]] + 1;
						}
						if(gen_x >= 417)
						{
							icon_size = 68;
						}
						// Dimmed when: an item with effect type 4 to 6 targets size other than 2
						// at position other than 0; an attack or kind-5 skill targets one
						// btl_atk_chk rejects; or a non-attack of kind 4 or 6 targets size other
						// than 2 at position other than 0.
						if(app.btl_com_dat == 3 && app.btl_chr_size[chr_no] != 2 && this.item_effect_no_tbl[(int)app.have_item_list[(int)app.itemIdx]][1] >= 4 && this.item_effect_no_tbl[(int)app.have_item_list[(int)app.itemIdx]][1] <= 6 && app.btl_chr_pos[chr_no] != 0)
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
						else if((app.btl_com_dat == 1 || this.skill_data_tbl[skill_idx2][3] == 5) && this.btl_atk_chk(app, chr_no) == 0 || (app.btl_com_dat != 1 && app.btl_chr_size[chr_no] != 2) && (this.skill_data_tbl[skill_idx2][3] == 4 || this.skill_data_tbl[skill_idx2][3] == 6) && app.btl_chr_pos[chr_no] != 0)
						{
							gen_a = KEY_DIR_ANA_ALL;
						}
						if(gen_a == 100 && target_set_chk(app, chr_no) != 0)
						{
							this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i / 2 * 112), 316 + this.screen_ofy + i % 2 * 112, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, icon_size, icon_size, 0, -1, 0, 100, icade_col_par_get());
							this.draw_ptn_sub(app, 182, 650 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i / 2 * 112), 290 + this.screen_ofy + i % 2 * 112 + app.curTim2, 100, 100, 0);
						}
						else
						{
							this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[gen_x]], 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i / 2 * 112), 316 + this.screen_ofy + i % 2 * 112, app.all_ptn[gen_x * 4], app.all_ptn[gen_x * 4 + 1], app.all_ptn[gen_x * 4 + 2], app.all_ptn[gen_x * 4 + 3], 0, 0, icon_size, icon_size, 0, -1, 0, 100, gen_a);
						}
						if(gen_a == 100)
						{
							// The key is KEY_DIR_5 offset by the area number minus 4.
							this.sys_key_req(KEY_DIR_5 + (this.b_chk_area[i] - 4), 630 + this.screen_ofx + (224 - i / 2 * 112) - 10, 304 + this.screen_ofy + i % 2 * 112 - 10, 112, 112, 1, 2);
						}
					}
					else
					{
						// Empty or defeated cells get pattern 379; the cell label 211 + i is drawn
						// over every cell.
						this.draw_ptn(app, 379, 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i / 2 * 112), 316 + this.screen_ofy + i % 2 * 112);
					}
					this.draw_ptn(app, 211 + i, 630 + this.screen_ofx + KEY_DIR_SC_DN + (224 - i / 2 * 112) + KEY_DIR_26, 316 + this.screen_ofy + i % 2 * 112 + KEY_DIR_26);
				}
			}
		}
		// In auto battle, or while btl_moji_flg bit 17 is set, the whole screen becomes one
		// KEY_DIR_4 touch region.
		if(app.btl_auto_flg || (app.btl_moji_flg & 131072) != 0)
		{
			this.sys_key_req(KEY_DIR_4, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
		}
	}

	private void btl_moji_disp(GameLib app)
	{
		// The message log is drawn and updated on each call until the result screen starts; the
		// caption countdown in moji_time runs only while it is nonzero.
		if(!app.result_start_flg)
		{
			this.set_font_type2(KEY_DIR_10);
			this.btl_msg_log_draw(app);
			this.btl_msg_log_ctrl(app);
			if(app.moji_time != 0)
			{
				this.setFont(0, KEY_DIR_10);
				// The target-name caption picks its category: the item effect type for item
				// commands, 0 when the actor has flag bit 21 during phases 6 or 7, otherwise the
				// skill's [3] value.
				if((app.btl_moji_flg & SYS_KEY_BUTTON_OFF) != 0)
				{
					if(app.btl_com_dat == 3)
					{
						this.skill_target_name_draw(app, this.item_effect_no_tbl[(int)app.have_item_list[(int)app.itemIdx]][1]);
					}
					else if((app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 2097152) != 0 && (app.btl_pha == 7 || app.btl_pha == 6))
					{
						this.skill_target_name_draw(app, 0);
					}
					else
					{
						this.skill_target_name_draw(app, this.skill_data_tbl[app.skillIdxSta][3]);
					}
				}
				app.moji_time -= 1;
                // When the countdown reaches 0 the whole btl_moji_flg is cleared, not only the
                // caption bit.
                if (app.moji_time <= 0)
                {
                    app.moji_time = 0;
                    app.btl_moji_flg = 0;
                }
                // Auto battle shortens captions: unless kaiwa_flg or auto_moji_non_kasoku_flg is
                // set, a caption at 30 drops to 29 and is then cut to 4, so it clears four calls
                // later.
                if (app.btl_auto_flg && !app.kaiwa_flg && !app.auto_moji_non_kasoku_flg && app.moji_time > 4)
                {
                    app.moji_time = 4;
                }
			}
		}
	}
}
