/*
 * The battle's own loop, missing from the first commit and written from its callers and the phases
 * that the other parts set and read (shared notes, battle-flow): btl_main moves btl_pha once a frame
 * while pha_btl (gamPha 34) draws; btl_char_disp places and draws the fighters; the enemy's choice
 * comes from its think row. Phases: 0 entry, 5 between actions (the turn clock, the next actor, the
 * end checks), 2 the party's commands, 8 and 9 the Item and Magic lists, 6 and 7 the ally and enemy
 * targets, 4 the action, KEY_DIR_18 its end (and the poison's), 19 the results; the end of a battle
 * is gamPha KEY_DIR_ASTER (47).
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// The command windows of btl_cock_draw, by index into b_key_tbl[0] (its win_tbl order).
	const int BTL_WIN_ATTACK = 0;
	const int BTL_WIN_SKILL = 2;
	const int BTL_WIN_ITEM = 1;
	const int BTL_WIN_SEMI = 3;
	const int BTL_WIN_MAGIC = 4;
	const int BTL_WIN_DEFEND = 6;
	const int BTL_WIN_AUTO = 7;

	/// <summary>
	/// One frame of the battle's logic (pha_btl calls it while no start banner shows): counts the
	/// entry and the menu timers down and moves btl_pha.
	/// </summary>
	private void btl_main(GameLib app)
	{
		int i;
		int h;
		if (app.btl_start_mov) {
			if (app.btl_start_mov_wait > 0) {
				app.btl_start_mov_wait--;
			}
			else {
				app.btl_start_mov = false;
			}
		}
		if (app.command_ini_wait_time > 0) {
			app.command_ini_wait_time--;
		}
		// Auto battle: a tap anywhere (btl_cock_draw's whole-screen key KEY_DIR_4) gives the
		// commands back from the next turn of the party.
		if (app.btl_auto_flg && (app.joyTrg & (1L << KEY_DIR_4)) != 0 && app.btl_pha != KEY_DIR_MOVE) {
			app.btl_auto_flg = false;
			app.btl_auto_flg_keep = false;
			app.btl_auto_flg_chg_chk_flg = true;
		}
		switch (app.btl_pha) {
		case 0:
			// The reward rates start at 1, as the short-cut start sets them (btl_pha_result_ini_set
			// multiplies by their sum less one).
			app.get_exp_late = app.get_gold_late = app.get_exp_late2 = app.get_gold_late2 = 1;
			if (!app.btl_start_mov) {
				app.btl_pha = 5;
			}
			break;
		case 5:
			if (app.btldeathTime > 0) {
				app.btldeathTime--;
				break;
			}
			if (btl_emy_alive_num(app) == 0) {
				bskill_bonus(app);
				app.result_start_flg = true;
				btl_pha_result_ini_set(app);
				for (i = 0; i < app.btl_ply_max; i++) {
					if (app.btl_chr_hp[i] > 0) {
						exp_dat_set(app, i, app.btl_get_exp + app.btl_get_exp_bonus);
					}
				}
				app.btlaniTime = 30;
				break;
			}
			for (i = 0; i < app.btl_ply_max; i++) {
				if (app.btl_chr_hp[i] > 0) {
					break;
				}
			}
			if (i == app.btl_ply_max) {
				app.zenmetu_flg = true;
				app.battle_end_flg = true;
				app.gamPha = KEY_DIR_24;
				break;
			}
			if (!app.act_chr_flg) {
				que_tbl_move_chk(app);
				break;
			}
			btl_data_ini(app);
			h = app.btl_act_que_tbl[0];
			// The actor's Defend (def_action_set's flag 1) lasts until its next action begins.
			app.btl_chr_flg[h] &= ~1;
			if (h < app.btl_ply_max) {
				if (app.btl_auto_flg || berserker_chk(app, h) != 0) {
					auto_brain_set(app, h);
				}
				else {
					semi_auto_msg_get(app, h);
					app.selBtl = 0;
					app.selBtlBk = 0;
					app.btl_pha = 2;
				}
			}
			else {
				btl_emy_think(app, h);
			}
			break;
		case 2:
			btl_command_ctrl(app);
			break;
		case KEY_DIR_MOVE:
			btl_escape_ctrl(app);
			break;
		case 16:
			// The escape is over (btl_escape_set's countdown faded the party out): the battle
			// ends without results.
			app.btl_end_flg = true;
			app.battle_end_flg = true;
			app.gamPha = KEY_DIR_ASTER;
			break;
		case 7:
			btl_emy_tag_ctrl(app);
			break;
		case 8:
		case 9:
			// The Item list (8, menu_item_ctrl) or the Magic list (9, menu_skill_ctrl), drawn under
			// the cockpit while cptDrw 4 is asked for each frame: a good usable in battle, or a
			// skill whose cost the caster has, moves to its target (6 an ally, 7 an enemy).
			app.cptDrw |= 4;
			menu_ctrl(app);
			// The back key closed the list (menu_ctrl's battle return clears mnuFlg): the
			// commands again.
			if (app.mnuFlg == 0 && (app.btl_pha == 8 || app.btl_pha == 9)) {
				app.cptDrw &= ~4;
				app.btl_pha = 2;
			}
			break;
		case 6:
			btl_ply_tag_ctrl(app);
			break;
		case 4:
			if (app.btlaniTime > 0) {
				app.btlaniTime--;
			}
			for (i = 0; i < app.tag_set_idx_max && i < app.btl_tag_set_tbl.Length; i++) {
				if (app.btl_tag_set_tbl[i] != -1 && app.btl_pha == 4) {
					btl_efe_draw(app, app.btl_tag_set_tbl[i]);
				}
			}
			break;
		case KEY_DIR_18:
			for (i = 0; i < app.btl_chr_max; i++) {
				if (dam_draw_now_chk(app, i, 0) != 0) {
					return;
				}
			}
			// Poison acts at the end of its bearer's turn: a tenth of its max HP (at least 1), and
			// its counter (slot CHR_COND_POISON, started by kyoutuu_stat_set) may wear it off.
			h = app.btl_act_que_tbl[0];
			if (!app.eizoku_doku_flg && app.btl_chr_hp[h] > 0 && (app.btl_chr_stat[h] & (1 << (int)btl_bad_status.BTL_BAD_ALL_POISON)) != 0) {
				app.eizoku_doku_flg = true;
				dam_draw_req(app, h, -Math.Max(app.btl_chr_hp_max[h] / 10, 1), 2, KEY_DIR_6, 0);
				stat_counter_reset(app, h, (int)chr_cond.CHR_COND_POISON, 1 << (int)btl_bad_status.BTL_BAD_ALL_POISON, 0);
				break;
			}
			app.eizoku_doku_flg = false;
			// The good used (btl_item_use_dat_set took one, btl_efe_draw read it until now): the
			// list is only rebuilt when a stack of an item id below 60 runs out.
			if (app.btl_com_dat == 3 && app.scr_flg[660 + app.have_item_list[app.itemIdx]] == 0 && app.have_item_list[app.itemIdx] < 60) {
				have_item_list_reset(app);
			}
			btl_turn_end(app, h);
			for (i = app.btl_ply_max; i < app.btl_chr_max; i++) {
				if (app.btl_chr_hp[i] <= 0 && (app.btl_chr_flg[i] & 0x20) == 0) {
					app.btl_chr_flg[i] |= 0x20;
					app.btldeathTime = 7;
				}
			}
			break;
		case 19:
			app.cptDrw |= 2048;
			if ((app.result_phase & 2) == 0) {
				if (app.btlaniTime > 0) {
					app.btlaniTime--;
					break;
				}
				// btl_draw_result plays the level-ups (lvup_cnt, and the skills that they teach go to
				// btl_get_skill); once they are done, the learned skills slide in one a tap.
				if (btl_result_skill_ctrl(app) != 0) {
					break;
				}
				// The goods won (getItem, filled as the enemies fell): a tap opens their window
				// (result_phase 2, whose btlaniTime btl_draw_result grows from 1 to 4).
				if (app.get_item_cnt > 0 && (app.joyTrg & (_KEY_DIR_0 | _KEY_DIR_SELECT)) != 0) {
					app.result_phase |= 2;
					app.btlaniTime = 1;
					break;
				}
			}
			if ((app.joyTrg & (_KEY_DIR_0 | _KEY_DIR_SELECT)) != 0) {
				app.cptDrw &= ~2048;
				app.btl_end_flg = true;
				app.battle_end_flg = true;
				app.gamPha = KEY_DIR_ASTER;
			}
			break;
		}
	}

	/// <summary>
	/// The results' learned skills (btl_draw_result draws them for a member flagged
	/// SYS_KEY_BUTTON_MOVE_END: the one at get_skill_tbl_idx once lvup_ani[0] reaches 8, the one
	/// before it while it slides). Waits while a level-up plays; then each member with a new skill
	/// gets the flag and its slide, and a tap shows the next one. Returns 1 while the results
	/// must stay (a level-up playing, a slide running, or a tap taken for the next skill).
	/// </summary>
	private int btl_result_skill_ctrl(GameLib app)
	{
		int i;
		int ret = 0;
		for (i = 0; i < app.btl_ply_max; i++) {
			if (app.lvup_cnt[0][i] > 0) {
				return 1;
			}
		}
		for (i = 0; i < app.btl_ply_max; i++) {
			if (now_get_skill_max(app, i) == 0) {
				continue;
			}
			app.btl_chr_flg[i] |= SYS_KEY_BUTTON_MOVE_END;
			if (app.lvup_ani[0][i] < 8) {
				app.lvup_ani[0][i]++;
				ret = 1;
			}
			else if (app.get_skill_tbl_idx[i] + 1 < now_get_skill_max(app, i) && (app.joyTrg & (_KEY_DIR_0 | _KEY_DIR_SELECT)) != 0) {
				app.get_skill_tbl_idx[i]++;
				app.lvup_ani[0][i] = 0;
				ret = 1;
			}
		}
		return ret;
	}

	/// <summary>The enemies still standing (hp above 0, not a chest or a rock of the field).</summary>
	private int btl_emy_alive_num(GameLib app)
	{
		int i;
		int num = 0;
		for (i = app.btl_ply_max; i < app.btl_chr_max; i++) {
			if (app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i] & (8 | 16 | 0x20000)) == 0) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Phase 2, the party's turn: a tap on a command window (btl_cock_draw's touch keys,
	/// b_key_tbl[0]) picks it. Attack goes to the enemy target (7), Defend to the turn's end
	/// (KEY_DIR_18).
	/// </summary>
	private void btl_command_ctrl(GameLib app)
	{
		int i;
		for (i = 0; i < 8; i++) {
			if ((app.joyTrg & (1L << b_key_tbl[0][i])) != 0) {
				break;
			}
		}
		if (i == 8) {
			// The flee button (b_key_tbl[1][0], drawn while btl_esc_flg allows it) asks first.
			if (app.btl_esc_flg && (app.joyTrg & (1L << b_key_tbl[1][0])) != 0) {
				app.genFlg &= ~1;
				app.btl_pha = KEY_DIR_MOVE;
			}
			return;
		}
		app.selBtl = (sbyte)i;
		app.selBtlBk = (sbyte)i;
		switch (i) {
		case BTL_WIN_ATTACK:
			app.btl_com_dat = 1;
			app.skillIdxSta = 0;
			fast_tag_set(app, 1);
			app.btl_pha = 7;
			break;
		case BTL_WIN_ITEM:
			// The Item list, drawn under the cockpit (cptDrw 4, item_show_mode 1 menu_item_draw).
			kill_menu_all();
			app.item_show_mode = 1;
			menu_item_init(app);
			app.mnuFlg |= KEY_DIR_2;
			app.btl_pha = 8;
			break;
		case BTL_WIN_MAGIC:
		case BTL_WIN_SKILL:
			// The Magic list of the actor: the battle's kind of use_skill_list_set (mode 1, the
			// group's skills below kind 12), as menu_skill_ctrl rebuilds it on a group change; the
			// Skill list: its learned weapon skills (mode 5, from 61), each kept as its number + 1,
			// as menu_skill_ctrl reads that list (0 none).
			kill_menu_all();
			menu_skill_init(app);
			app.show_chr = (sbyte)app.btl_act_que_tbl[0];
			if (i == BTL_WIN_MAGIC) {
				use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp], app.scr_hensu[269 + app.show_chr], 1);
			}
			else {
				use_skill_list_set(app, -1, app.scr_hensu[269 + app.show_chr], 5);
				for (int k = 0; k < app.have_item_list_max; k++) {
					app.have_item_list[k]++;
				}
			}
			app.selSys = (sbyte)(app.have_item_list_max > 0 ? 1 : 0);
			app.mnuFlg |= KEY_DIR_2;
			app.btl_pha = 9;
			break;
		case BTL_WIN_SEMI:
			btl_semi_auto_set(app, app.btl_act_que_tbl[0]);
			break;
		case BTL_WIN_AUTO:
			// Auto battle: this turn and the party's next ones are chosen by auto_brain_set.
			app.btl_auto_flg = true;
			app.btl_auto_flg_keep = true;
			app.btl_auto_flg_chg_chk_flg = false;
			auto_brain_set(app, app.btl_act_que_tbl[0]);
			break;
		case BTL_WIN_DEFEND:
			semi_auto_dat_set(app, app.btl_act_que_tbl[0], 6, 0);
			def_action_set(app);
			app.btl_pha = KEY_DIR_18;
			break;
		}
	}

	/// <summary>
	/// The semi-auto window (beside the line of the kept command): the command that party slot h
	/// chose last (scr_hensu[984 + c], its argument at 992 + c) again, on the first target that
	/// fast_tag_set offers in selUse (an enemy, counted from the first enemy; an ally for a good or
	/// a heal). A skill or a good runs only while semi_auto_msg_get still names it (it falls back
	/// to 魔法, ビートスキル or アイテム when it cannot be used, as without the MP); otherwise the
	/// commands stay.
	/// </summary>
	private void btl_semi_auto_set(GameLib app, int h)
	{
		int c = app.scr_hensu[269 + h];
		int cmd = app.scr_hensu[984 + c];
		int arg = app.scr_hensu[992 + c];
		int i;
		switch (cmd) {
		case 0:
			app.btl_com_dat = 1;
			app.skillIdxSta = 0;
			fast_tag_set(app, 1);
			app.selUse += app.btl_ply_max;
			btl_attack_dat_set(app);
			app.Attack_Target = (short)nor_atk_tag_set(app, h, app.selUse);
			break;
		case 6:
			def_action_set(app);
			app.btl_pha = KEY_DIR_18;
			break;
		case 8:
			app.genFlg &= ~1;
			app.btl_pha = KEY_DIR_MOVE;
			break;
		case 1:
		case 4:
		case 5:
			semi_auto_msg_get(app, h);
			i = have_item_list_idx_get(app, arg, cmd);
			if (i == -1 || app.semi_auto_msg != (cmd == 5 ? (japan ? item_nam_tbl[arg] : e_item_nam_tbl[arg]) : (japan ? skill_name_tbl[arg] : e_skill_name_tbl[arg]))) {
				break;
			}
			app.itemIdx = app.itemIdxKeep = (short)i;
			if (cmd == 5) {
				app.btl_com_dat = 3;
				fast_tag_set(app, 0);
				btl_item_use_dat_set(app, i, 1, app.selUse);
				break;
			}
			app.selBtl = (sbyte)(cmd == 4 ? BTL_WIN_MAGIC : BTL_WIN_SKILL);
			app.skillIdxSta = arg;
			app.btl_com_dat = 2;
			if (skill_data_tbl[arg][2] == 10 || skill_data_tbl[arg][2] == 11) {
				fast_tag_set(app, 0);
			}
			else {
				fast_tag_set(app, 1);
				app.selUse += app.btl_ply_max;
			}
			btl_skill_act_set(app, app.selUse);
			break;
		}
	}

	/// <summary>
	/// The actor's turn is over: btl_act_end (back to 5), its clock full again
	/// (btl_act_stn_time * KEY_DIR_6) and its place in the queue, and the next actor is awaited.
	/// </summary>
	private void btl_turn_end(GameLib app, int h)
	{
		btl_act_end(app, 0);
		app.btl_act_que_time_cnt[h] = app.btl_act_stn_time * KEY_DIR_6;
		btl_que_chr_sort(app, h);
		app.act_chr_flg = false;
	}

	/// <summary>
	/// Phase KEY_DIR_MOVE (49), the flee confirm that btl_cock_draw shows (戦闘から離脱しますか？,
	/// its buttons keys KEY_DIR_4 yes and KEY_DIR_4 + 1 no): yes runs btl_escape_set, called again
	/// every frame while the actor carries its outcome (8 escaped, 16 cut off) until it moves the
	/// phase (16 the escape done, 5 cut off: the turn is lost); no or the back key (read as
	/// btl_emy_tag_ctrl reads it) goes back to 2.
	/// </summary>
	private void btl_escape_ctrl(GameLib app)
	{
		int h = app.btl_act_que_tbl[0];
		if ((app.btl_chr_flg[h] & 24) == 0) {
			app.sftKeyChg = 3;
			if ((app.joyTrg & (1L << KEY_DIR_4)) != 0) {
				semi_auto_dat_set(app, h, 8, 0);
			}
			else {
				if ((app.joyTrg & ((1L << (KEY_DIR_4 + 1)) | _KEY_DIR_SOFT1)) != 0) {
					app.sftKeyChg = 0;
					app.btl_pha = 2;
				}
				return;
			}
		}
		btl_escape_set(app, 0);
		if (app.btl_pha == 5) {
			btl_turn_end(app, h);
		}
	}

	/// <summary>
	/// Phase 7, the enemy target of an attack: a tap on an enemy (its key KEY_DIR_5 + area - 4)
	/// attacks it; the back key goes back to the commands (or to the list of a skill or a good).
	/// </summary>
	private void btl_emy_tag_ctrl(GameLib app)
	{
		int i;
		int tag;
		// The back key, as the lists read it: the soft key 戻る asked for each frame (menu_ctrl)
		// makes it _KEY_DIR_SOFT1, and the battle's return clears it again; the skill chosen in
		// the Magic list (its flag 4, which hides the commands) is let go.
		app.sftKeyChg = 3;
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.sftKeyChg = 0;
			app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~4;
			app.btl_pha = app.selBtl == BTL_WIN_ATTACK ? 2 : app.ret_btl_pha[--app.ret_btl_pha_idx];
			return;
		}
		for (i = 0; i < 6; i++) {
			tag = area_emy_idx_get(app, b_chk_area[i]);
			if (tag >= 0 && tag < app.btl_chr_max && app.btl_chr_hp[tag] > 0 && (app.joyTrg & (1L << (KEY_DIR_5 + b_chk_area[i] - 4))) != 0) {
				app.selUse = tag;
				if (app.selBtl != BTL_WIN_ATTACK) {
					btl_skill_act_set(app, tag);
					return;
				}
				semi_auto_dat_set(app, app.btl_act_que_tbl[0], 0, 0);
				btl_attack_dat_set(app);
				app.Attack_Target = (short)nor_atk_tag_set(app, app.btl_act_que_tbl[0], tag);
				return;
			}
		}
	}

	/// <summary>
	/// Phase 6, the ally target of a good (menu_item_ctrl kept its row in itemIdxKeep): a tap on
	/// a party member (btl_cock_draw's keys KEY_DIR_0 + slot, the portraits at the right) uses it
	/// on that member (btl_item_use_dat_set, mode 1: its heal; the semi-auto command 5 keeps the
	/// good); the back key (read as btl_emy_tag_ctrl reads it) goes back to the list (8).
	/// </summary>
	private void btl_ply_tag_ctrl(GameLib app)
	{
		int i;
		app.sftKeyChg = 3;
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.sftKeyChg = 0;
			app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~4;
			app.btl_pha = app.selBtl == BTL_WIN_ITEM ? 8 : app.ret_btl_pha[--app.ret_btl_pha_idx];
			app.ret_btl_pha_idx = 0;
			return;
		}
		for (i = 0; i < app.btl_ply_max; i++) {
			if (app.btl_chr_hp[i] > 0 && (app.joyTrg & (1L << (KEY_DIR_0 + i))) != 0) {
				break;
			}
		}
		if (i == app.btl_ply_max) {
			return;
		}
		app.selUse = i;
		if (app.selBtl != BTL_WIN_ITEM) {
			btl_skill_act_set(app, i);
			return;
		}
		app.ret_btl_pha_idx = 0;
		kill_menu_all();
		app.mnuFlg = 0;
		app.cptDrw &= ~4;
		app.skillIdxSta = 0;
		semi_auto_dat_set(app, app.btl_act_que_tbl[0], 5, app.have_item_list[app.itemIdxKeep]);
		btl_item_use_dat_set(app, app.itemIdxKeep, 1, i);
	}

	/// <summary>
	/// The enemy at the head of the queue chooses its action from its think row
	/// (btl_mon_thk_tbl[btl_mst_thk]): entries of six from 1, -1 ends the row; the first entry whose
	/// chance (its first value, percent) comes up is taken. A plain attack needs no more; the target
	/// is a standing party member, chosen at random.
	/// </summary>
	private void btl_emy_think(GameLib app, int h)
	{
		int i;
		int n = 0;
		int tag = -1;
		int skl = 0;
		short[] row = btl_mon_thk_tbl[app.btl_mst_thk[h - app.btl_ply_max]];
		for (i = 1; i + 5 < row.Length && row[i] != -1; i += 6) {
			if (srnd(app) % 100 < row[i]) {
				// Action 107 is a skill (the one the bestiary lists from the row), its number
				// in the entry's fifth value.
				if (row[i + 2] == 107) {
					skl = row[i + 4];
				}
				break;
			}
		}
		for (i = 0; i < app.btl_ply_max; i++) {
			if (app.btl_chr_hp[i] > 0) {
				n++;
			}
		}
		n = n > 0 ? srnd(app) % n : 0;
		for (i = 0; i < app.btl_ply_max; i++) {
			if (app.btl_chr_hp[i] > 0 && n-- == 0) {
				tag = i;
				break;
			}
		}
		if (skl != 0) {
			app.itemIdxKeep = 0;
			app.skillIdxSta = skl;
			app.selUse = tag;
			btl_skill_act_set(app, tag);
			return;
		}
		app.skillIdxSta = 0;
		app.startbtlaniTime = (sbyte)KEY_DIR_1;
		app.btlaniTime = (sbyte)KEY_DIR_1;
		app.atk_btl_wait = 5;
		app.btl_com_dat = 1;
		app.btl_effect = 13;
		app.btl_pha = 4;
		app.btl_chr_flg[h] |= 2;
		app.selUse = tag;
		app.Attack_Target = (short)btl_emy_atk_tag_set(app, h, tag);
	}

	/// <summary>
	/// A skill chosen (skillIdxSta, its list row in itemIdxKeep) on its target tag: the menus close,
	/// the targets of its range (skill_data_tbl col 3), its name in the log, its cost in MP paid by
	/// the caster (type 1, as skill_use_chk counts it: ace_shouhi_sp_get), the command kept for
	/// semi-auto battle (4 magic, 1 a weapon skill) and btl_skill_use_dat_set (phase 4, effect 10).
	/// </summary>
	private void btl_skill_act_set(GameLib app, int tag)
	{
		int h = app.btl_act_que_tbl[0];
		int s = app.skillIdxSta;
		int cost = skill_data_tbl[s][0];
		app.ret_btl_pha_idx = 0;
		kill_menu_all();
		app.mnuFlg = 0;
		app.cptDrw &= ~4;
		btl_target_reset(app);
		skl_target_set(app, tag, skill_data_tbl[s][3]);
		tag_req_wait_set(app, tag);
		app.Attack_Target = app.btl_tag_set_tbl[0];
		btl_msg_log_set(app, japan ? skill_name_tbl[s] : e_skill_name_tbl[s], "", -1);
		if (h < app.btl_ply_max) {
			cost = ace_shouhi_sp_get(app, btl_narabi_idx_get(app, app.scr_hensu[269 + h]), cost, s);
			semi_auto_dat_set(app, h, s < 61 ? 4 : 1, s);
		}
		if (cost > 0) {
			dam_draw_req(app, h, -cost, 1, KEY_DIR_6, 0);
		}
		// btl_skill_use_dat_set takes the skill from the list row that it is given (the Skill
		// list keeps number + 1, an enemy has no list).
		app.have_item_list[app.itemIdxKeep] = (short)s;
		btl_skill_use_dat_set(app, app.itemIdxKeep, tag);
	}

	/// <summary>
	/// btl_efe_draw's skill (effect 10) on target idx once the cast time is over: a heal (kind 10,
	/// 11) gives heel_hp_damage_get's HP; any other kind hits as btl_damage_get reckons it (at least
	/// 1) and gives the ailment of col 9 at the chance of col 10 (kyoutuu_stat_set). Then K18.
	/// </summary>
	private void btl_skill_efe_set(GameLib app, int idx)
	{
		int h = app.btl_act_que_tbl[0];
		int s = app.skillIdxSta;
		int d;
		if (app.btlaniTime != 0) {
			return;
		}
		if (skill_data_tbl[s][2] == 10 || skill_data_tbl[s][2] == 11) {
			dam_draw_req(app, idx, heel_hp_damage_get(app, app.btl_chr_mnd[h] + app.btl_chr_mnd2[h], s, h), 0, 10, 0);
		}
		else {
			app.attack_hit_flg = true;
			d = btl_damage_get(app, h, idx, 0);
			dam_draw_req(app, idx, -(d < 1 ? 1 : d), 2, KEY_DIR_6, 0);
			if (skill_data_tbl[s][9] != 0) {
				kyoutuu_stat_set(app, idx, skill_data_tbl[s][9], 0, skill_data_tbl[s][10], 0, 0);
			}
		}
		app.btl_pha = KEY_DIR_18;
	}

	/// <summary>
	/// The enemy's plain attack on a party slot: nor_atk_tag_set without the party's model
	/// motions and walk (those address the party's objects): the target, the hit roll and the
	/// hit effect that btl_efe_draw waits on. Returns the target.
	/// </summary>
	private int btl_emy_atk_tag_set(GameLib app, int act_chr_idx, int tag_idx)
	{
		int i;
		btl_target_reset(app);
		if ((app.btl_chr_stat[act_chr_idx] & (int)btl_stat_flag.BSTAT_KONRAN) != 0) {
			tag_idx = (short)konran_skl_tag_chk(app, act_chr_idx, tag_idx, 0);
		}
		skl_target_set(app, tag_idx, 0);
		app.atk_btl_wait = 0;
		for (i = 0; i < app.tag_set_idx_max; i++) {
			if (app.btl_tag_set_tbl[i] != -1) {
				atk_hit_chk(app, act_chr_idx, app.btl_tag_set_tbl[i], 0);
				app.nor_atk_hit_flg[app.btl_tag_set_tbl[i]] = app.attack_hit_flg;
				app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, act_chr_idx, app.btl_tag_set_tbl[i] + 1, 0);
				srnd(app);
			}
		}
		return tag_idx;
	}

	/// <summary>
	/// Places every fighter on the screen (btl_chr_2d_pos_set: the points that the cursors and the
	/// damage numbers use) and asks for the models of the party and of the standing enemies.
	/// </summary>
	private void btl_char_disp(GameLib app)
	{
		int i;
		for (i = 0; i < app.btl_chr_max; i++) {
			if (i < app.btl_ply_max) {
				btl_chr_2d_pos_set(app, i, app.scr_hensu[269 + i]);
				if (GSYS.cobj_data_obj[app.scr_hensu[269 + i]] != null) {
					g3d_req(GSYS.cobj_data_obj[app.scr_hensu[269 + i]]);
				}
			}
			else {
				btl_chr_2d_pos_set(app, i, KEY_DIR_SC_DN + i - app.btl_ply_max);
				if (app.btl_chr_hp[i] > 0 && GSYS.cobj_data_obj[KEY_DIR_SC_DN + i - app.btl_ply_max] != null) {
					g3d_req(GSYS.cobj_data_obj[KEY_DIR_SC_DN + i - app.btl_ply_max]);
				}
			}
		}
	}

	/// <summary>
	/// Keeps the command that party slot chose, as semi-auto battle repeats it: scr_hensu[984 + c]
	/// the command (0 attack, 1 skill, 2 combo, 4 magic, 5 item, 6 guard, 8 flee), scr_hensu[992 + c]
	/// its argument (semi_auto_msg_get reads both).
	/// </summary>
	private void semi_auto_dat_set(GameLib app, int slot, int cmd, int arg)
	{
		int c = app.scr_hensu[269 + slot];
		app.scr_hensu[984 + c] = (short)cmd;
		app.scr_hensu[992 + c] = (short)arg;
	}
}
