/*
 * Members that the other parts of gameSystem call and that no part declared: the screen size, the
 * map limits, named flag and save slots, the records of the saved system data, and the helpers of
 * the field, the menus and the battle. Each is written from its callers.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	/// <summary>The scene link: model slots, tap routes, web view and sign-in.</summary>
	public GSYS GSYS;

	// The logical screen that every drawing call addresses.
	public const int GAME_WIDTH = 960;
	public const int GAME_HEIGHT = 640;

	// Map grids are allocated [MAP_SIZE_X][MAP_SIZE_Y] (app.map_data has 256 rows); the
	// player's position history has 12 entries (app.ply_pos_buf).
	public const int MAP_SIZE_X = 256;
	public const int MAP_SIZE_Y = 256;
	public const int MAP_CHR_PLY_BACK_MAX = 12;

	// scr_flg slots. The ride (0 on foot, 1 ship, 2 airship, 5 rikka) is scr_flg[KEY_DIR_23],
	// which the world-map and warp code reads directly; 71 holds the map name back from the message
	// window.
	public const int SCR_FLG_PLAYER_RIDE = KEY_DIR_23;
	public const int SCR_FLG_MAP_MSG = 71;
	public const int SCR_FLG_MINI_MAP_ON = 57;
	// sys_save slots. select_btn_typ_get shows the select button on the same test that game_exec
	// places the direction pad on: the pad setting above 1 (sys_save[KEY_DIR_14]) and no game
	// controller in use (sys_save[KEY_DIR_17], set by xplay_ctrl).
	public const int SYS_SAVE_ITEM_WINDOW_OFF = KEY_DIR_14;
	public const int SYS_SAVE_LONG_JUMP = KEY_DIR_17;
	// The value per party member that picks the poisoned face at 85 (scr_hensu[39 + i - 1], 003.cs).
	public const int SCR_HENSU_HELP_HP_BEGIN = 39;
	public const int PARAM_WEP_BLOCK = 99;

	// The eight seed items.
	public const int ITEM_SEED_PINK = 250;
	public const int ITEM_SEED_GREEN = 251;
	public const int ITEM_SEED_RED = 252;
	public const int ITEM_SEED_BLUE = 253;
	public const int ITEM_SEED_PURPLE = 254;
	public const int ITEM_SEED_YELLOW = 255;
	public const int ITEM_SEED_WHITE = 256;
	public const int ITEM_SEED_MY = 257;

	//---------------------------------------------------------------------
	// Records of the saved data: the reading twins of data_idx_save and data_idx_save_short.

	/// <summary>Reads record id into datap, at most size bytes; the count read, or -1 when there is none.</summary>
	private int data_idx_load(GameLib app, sbyte[] datap, int id, int size)
	{
		return getRecord(app, id, datap, size);
	}

	/// <summary>Reads record id, size bytes, as little-endian shorts into datap.</summary>
	private int data_idx_load_short(GameLib app, short[] datap, int id, int size)
	{
		int ret = data_idx_load(app, app.any_buff, id, size);
		if (ret > 0) {
			data_move_byte2short(datap, app.any_buff, 0, 0, ret / 2);
		}
		return ret;
	}

	/// <summary>
	/// The quick save is slot 3 (game_save(app, time, 3)). Slots 0 to 5 lie in records 2, 3, 4,
	/// 5, 7 and 8, as the save list reads them (save_item_make): records 0 and 6 hold sys_save and
	/// kakin_hensu.
	/// </summary>
	public const int QUICK_SAVE_SLOT = 3;

	private static int save_record_get(int no)
	{
		return no < 4 ? 2 + no : 3 + no;
	}

	/// <summary>1 when a quick save is there to continue from.</summary>
	private int quick_save_chk(GameLib app)
	{
		return data_idx_load(app, app.any_buff, save_record_get(QUICK_SAVE_SLOT), 10000) > 0 ? 1 : 0;
	}

	/// <summary>
	/// Saves the game in slot no: the play time (time, in ms) in scr_hensu[280..283] low word
	/// first, its hours and the seconds within the hour in [284] and [285], the leader's place and
	/// facing in [294], [295] and [1110]; then the record, 2000 bytes of scr_flg and 4000 shorts of
	/// scr_hensu. A slot the player chose (not the quick save) is remembered in sys_save[4]. The
	/// clock of the play time starts again from now. Above 0 when saved.
	/// </summary>
	private int game_save(GameLib app, long time, int no)
	{
		for (int i = 0; i < 4; i++) {
			app.scr_hensu[280 + i] = (short)(time >> (i * 16));
		}
		app.scr_hensu[284] = (short)(time / 1000 / 3600);
		app.scr_hensu[285] = (short)(time / 1000 % 3600);
		app.startGameTime = currentTimeMillis();
		app.scr_hensu[294] = app.gchr_x[app.plyIdx];
		app.scr_hensu[295] = app.gchr_y[app.plyIdx];
		app.scr_hensu[1110] = app.gchr_muki[app.plyIdx];
		if (no != QUICK_SAVE_SLOT) {
			app.sys_save[4] = (sbyte)(no < QUICK_SAVE_SLOT ? no : no - 1);
			data_idx_save(app, app.sys_save, 0, 0, 256);
		}
		Buffer.BlockCopy(app.scr_flg, 0, app.any_buff, 0, 2000);
		data_move_short2byte(app.any_buff, app.scr_hensu, 2000, 0, 4000);
		return data_idx_save(app, app.any_buff, save_record_get(no), 0, 10000);
	}

	/// <summary>
	/// Loads the game saved in slot no, the record as game_save writes it, and goes on with
	/// load_set (the names, the map to load, the slot remembered unless it is the quick save). The
	/// held item list is built again from the counts. An empty slot loads nothing.
	/// </summary>
	private void game_load(GameLib app, int no)
	{
		if (data_idx_load(app, app.any_buff, save_record_get(no), 10000) <= 0) {
			return;
		}
		Buffer.BlockCopy(app.any_buff, 0, app.scr_flg, 0, 2000);
		data_move_byte2short(app.scr_hensu, app.any_buff, 0, 2000, 4000);
		have_item_list_reset(app);
		load_set(app, no == QUICK_SAVE_SLOT);
	}

	//---------------------------------------------------------------------
	// Names of the same thing that the callers use.

	/// <summary>The throw of the player: chr_throw_chk_sub with the player as the thrower.</summary>
	int chr_throw_chk(GameLib app, int num, int masu, int ofsy)
	{
		return chr_throw_chk_sub(app, num, masu, ofsy, app.plyIdx);
	}

	/// <summary>Centres the view on a point, as the scroll bases give it.</summary>
	private void scroll_base_pos_get(GameLib app, int x, int y)
	{
		app.scr_x = gctrl_scroll_base_x_get(app, x, 60);
		app.scr_y = gctrl_scroll_base_y_get(app, y, 60);
	}

	//---------------------------------------------------------------------
	// The cursor grid over the on-screen buttons (check_key_dim_tbl, [column][row]) that the
	// pad and keyboard move.

	/// <summary>Empties the grid: no rows, every cell -1.</summary>
	private void check_dim_key_init()
	{
		for (int x = 0; x < check_key_dim_tbl.Length; x++) {
			if (check_key_dim_tbl[x] == null) {
				check_key_dim_tbl[x] = new int[KEY_ALL_WORK_IDX];
			}
			for (int y = 0; y < KEY_ALL_WORK_IDX; y++) {
				check_key_dim_tbl[x][y] = -1;
			}
		}
		check_key_dim_x = check_key_dim_y = 0;
		check_key_dim_x_max = check_key_dim_y_max = 0;
		check_key_dim_min_idx = -1;
	}

	/// <summary>Puts the cursor on the first cell with no request pending.</summary>
	private void check_dim_key_csr_init()
	{
		check_dim_key_csr_x = check_dim_key_csr_y = 0;
		check_dim_key_csr_num = -1;
		check_dim_key_csr_num_chg_wait = 0;
	}

	/// <summary>
	/// Asks for the cursor on the button numbered csr; icade_key_ctrl places it once the grid is
	/// built, after wait frames (a negative wait: as soon as there is a grid).
	/// </summary>
	private void check_dem_key_csr_pos_set(int csr, int wait)
	{
		check_dim_key_csr_num = csr;
		check_dim_key_csr_num_chg_wait = wait;
	}

	private void dim_key_reset()
	{
		check_dim_key_init();
		check_dim_key_csr_init();
		icade_page_over = 0;
		sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
		sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;
	}

	private void dim_key_work_init()
	{
		dim_key_reset();
		dim_key_flg = 0;
		tag_typ_flg = 0;
		icade_joy_mem = 0;
	}

	//---------------------------------------------------------------------
	// Double taps, watched while double_touch_chk_flg is on: per finger, stat 1 after a first
	// tap, 2 when a second tap comes within DOUBLE_TOUCH_TIME seconds.
	public const float DOUBLE_TOUCH_TIME = 0.5f;

	private void double_touch_init(bool flg)
	{
		double_touch_chk_flg = flg;
		for (int i = 0; i < double_touch_stat.Length; i++) {
			double_touch_stat[i] = 0;
			double_touch_chk_time[i] = 0;
		}
	}

	private void double_touch_ctrl()
	{
		if (!double_touch_chk_flg) {
			return;
		}
		for (int i = 0; i < double_touch_stat.Length; i++) {
			if (double_touch_stat[i] == 1 && Time.time - double_touch_chk_time[i] > DOUBLE_TOUCH_TIME) {
				double_touch_stat[i] = 0;
			}
		}
		for (int i = 0; i < Input.touchCount && i < double_touch_stat.Length; i++) {
			if (Input.GetTouch(i).phase != TouchPhase.Began) {
				continue;
			}
			if (double_touch_stat[i] == 1) {
				double_touch_stat[i] = 2;
			} else if (double_touch_stat[i] == 0) {
				double_touch_stat[i] = 1;
				double_touch_chk_time[i] = Time.time;
			}
		}
	}

	/// <summary>True when finger idx (any finger for -1) has tapped twice.</summary>
	private bool double_touch_chk(int idx)
	{
		for (int i = 0; i < double_touch_stat.Length; i++) {
			if ((idx == -1 || idx == i) && double_touch_stat[i] == 2) {
				return true;
			}
		}
		return false;
	}

	/// <summary>The cockpit is shown whole again: its fade towards half starts over (phase 13 counts it up).</summary>
	private void cock_half_wait_init(GameLib app)
	{
		app.cock_half_wait = 0;
	}

	//---------------------------------------------------------------------
	// The switch between a game controller (sys_save[KEY_DIR_17], set by xplay_ctrl while a
	// controller key is seen) and the touch screen: for a few frames after either change the
	// touches and the queued walk are dropped (pad_chg_wait, counted down in paint_sub).
	public const int PAD_CHG_WAIT = 5;
	private int pad_chg_old;

	private void pad_chg_chk(GameLib app)
	{
		if (app.sys_save[KEY_DIR_17] != pad_chg_old) {
			app.pad_chg_wait = PAD_CHG_WAIT;
		}
		pad_chg_old = app.sys_save[KEY_DIR_17];
	}

	//---------------------------------------------------------------------
	// The character sheets of the current map sit in image slots MAP_CHR_IMG_TOP and up (the
	// slots that column 1 of chr_ptn_idx_tbl names).
	public const int MAP_CHR_IMG_TOP = 13;
	public const int MAP_CHR_IMG_MAX = 4;

	private void map_chr_img_free(GameLib app)
	{
		for (int i = 0; i < MAP_CHR_IMG_MAX; i++) {
			image_delete(app, MAP_CHR_IMG_TOP + i);
		}
	}

	//---------------------------------------------------------------------
	// The title screen behind the menu (phase 5 loads its images): the backdrop in image slot 2,
	// the clouds of slot 3 drifting left at title_bg_spd_tbl speeds on the rows of
	// title_bg_y_tbl, the logo (pattern 411, slot 1) and the version in the corner.

	private void draw_title_init(GameLib app)
	{
		for (int i = 0; i < app.title_bg_use.Length; i++) {
			app.title_bg_use[i] = 0;
			if (i < title_bg_y_tbl.Length) {
				app.title_bg_use[i] = 1;
				app.title_bg_x[i] = i * GAME_WIDTH / title_bg_y_tbl.Length;
				app.title_bg_y[i] = title_bg_y_tbl[i];
				app.title_bg_spd[i] = title_bg_spd_tbl[i];
			}
		}
	}

	private void draw_title(GameLib app)
	{
		_fillRect(0, 0, GAME_WIDTH, GAME_HEIGHT);
		int w = Iget_image_width(shared_data.all_img[2]);
		int h = Iget_image_height(shared_data.all_img[2]);
		if (shared_data.all_img[2] != -1 && w > 0 && h > 0) {
			SprReqSub(shared_data.all_img[2], 0, 0, -1, -1, -1, -1, 0, 0, GAME_WIDTH * 100 / w, GAME_HEIGHT * 100 / h, 0, -1, 0, 100, 100);
		}
		// The clouds wrap round once they have left the screen on the left.
		w = Iget_image_width(shared_data.all_img[3]);
		for (int i = 0; i < app.title_bg_use.Length; i++) {
			if (app.title_bg_use[i] == 0 || shared_data.all_img[3] == -1) {
				continue;
			}
			app.title_bg_x[i] -= app.title_bg_spd[i];
			if (app.title_bg_x[i] < -w) {
				app.title_bg_x[i] = GAME_WIDTH;
			}
			SprReqSub(shared_data.all_img[3], app.title_bg_x[i], app.title_bg_y[i], -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);
		}
		draw_ptn(app, 411, (GAME_WIDTH - app.all_ptn[411 * 4 + 2]) / 2, 100);
		__setColor(app, 0xffffff);
		_drawStringRight(ver_str, GAME_WIDTH - 8, GAME_HEIGHT - 30);
	}

	//---------------------------------------------------------------------
	// Not reached before a later job; each names itself.

	/// <summary>
	/// Re-derives what the scripts read from the accessories worn, after an accessory changes or a
	/// message command runs. No script of these maps reads such a value: the state stays as it is.
	/// </summary>
	private void ace_soubi_hensu_chk(GameLib app)
	{
	}
	/// <summary>
	/// The partial kind (8-19) of hit class atr: the first kind whose last class (atrWlk) reaches it.
	/// </summary>
	private int part_kind_get(GameLib app, int atr)
	{
		int kind = 8;
		while (kind < KEY_DIR_5 && atr > app.atrWlk[kind]) {
			kind++;
		}
		return kind;
	}
	/// <summary>
	/// Whether the part x0-x1, y0-y1 (0-59 inside its cell) meets the blocked part of a cell of
	/// partial kind: 8-11 the top, bottom, left or right half; 12+c all but the quarter at corner
	/// 3-c (an L round corner c); 16+c the quarter at corner c (corners 0 top left, 1 top right,
	/// 2 bottom left, 3 bottom right). Each kind and its map_toti_hanten pair (8-9, 10-11, 12-19,
	/// 13-18, 14-17, 15-16) block the two parts of one cell.
	/// </summary>
	private bool part_block_chk(int kind, int x0, int y0, int x1, int y1)
	{
		switch (kind) {
			case 8: return y0 < 30;
			case 9: return y1 >= 30;
			case 10: return x0 < 30;
			case 11: return x1 >= 30;
		}
		int c = kind < 16 ? 3 - (kind - 12) : kind - 16;
		int qx = (c & 1) * 30, qy = (c >> 1) * 30;
		bool inside = x0 >= qx && x1 <= qx + 29 && y0 >= qy && y1 <= qy + 29;
		bool meets = x0 <= qx + 29 && x1 >= qx && y0 <= qy + 29 && y1 >= qy;
		return kind < 16 ? !inside : meets;
	}
	/// <summary>
	/// The part of cell mx, my that a box covers whose corner mp (0 top left, 1 top right, 2 bottom
	/// left, 3 bottom right) lies at x, y inside it: from that point to the cell's far sides.
	/// </summary>
	private bool part_corner_chk(GameLib app, int atr, int mp, int x, int y, int mx, int my)
	{
		int px = x - mx * 60, py = y - my * 60;
		return part_block_chk(part_kind_get(app, atr), (mp & 1) != 0 ? 0 : px, (mp & 2) != 0 ? 0 : py, (mp & 1) != 0 ? px : 59, (mp & 2) != 0 ? py : 59);
	}
	/// <summary>
	/// A quarter cell block (kinds 16-19) at cell mx, my against the box x, y, w + 1 by h + 1 moving
	/// there: -1 (this corner passes) when the box stays off the blocked quarter, else 0.
	/// </summary>
	private int blk_hit_chk(GameLib app, int atr, int mp, int x, int y, int w, int h, int mx, int my)
	{
		x -= mx * 60;
		y -= my * 60;
		return part_block_chk(part_kind_get(app, atr), Math.Max(0, x), Math.Max(0, y), Math.Min(59, x + w), Math.Min(59, y + h)) ? 0 : -1;
	}
	/// <summary>
	/// A half cell wall (kinds 8-11) at cell mx, my: -1 (the box's corner mp, moving from x, y to w,
	/// h, passes) when the part of the cell that the box covers from there stays on the open half,
	/// else 0.
	/// </summary>
	private int hedge_hit_chk(GameLib app, int atr, int mp, int x, int y, int w, int h, int mx, int my)
	{
		return part_corner_chk(app, atr, mp, w, h, mx, my) ? 0 : -1;
	}
	/// <summary>An L-shaped wall (kinds 12-15) at cell mx, my: as hedge_hit_chk, from the corner's new point w, h.</summary>
	private int L_hit_chk(GameLib app, int atr, int mp, int x, int y, int w, int h, int mx, int my)
	{
		return part_corner_chk(app, atr, mp, w, h, mx, my) ? 0 : -1;
	}
	/// <summary>The party place of character chr (scr_hensu[269..274]), 0 when it is not in the party.</summary>
	private int btl_narabi_idx_get(GameLib app, int chr)
	{
		int idx = get_party_idx(app, chr);
		return idx < 0 ? 0 : idx;
	}
	/// <summary>The party place of character chr, -1 when it is not in the party.</summary>
	private int btl_narabi_idx_get2(GameLib app, int chr)
	{
		return get_party_idx(app, chr);
	}
	/// <summary>
	/// The skill list of the member shown (show_chr), as use_skill_list_set left it in
	/// have_item_list, laid out as the Item menu lays out its list: the page window, the two lines
	/// of description of the skill under the cursor and the rows of skill_name_tbl. mode 0 is the
	/// Magic menu and 4 the Status skills page (the cost in MP, draw type 2), 1 battle (type 1),
	/// 15 the combo's skill picker (type 4 greys what costs more than is left). Over the Magic menu,
	/// the town warp skill's towns (menu_item_warp_init, mnuFlg bit 20) as the Item menu draws them.
	/// </summary>
	private void chr_skill_draw(GameLib app, int mode)
	{
		int show = 8;
		int type = mode == 1 ? 1 : mode == 15 ? 4 : 2;
		int pages = (app.have_item_list_max + show - 1) / show;
		page_window_draw(app, 480, 184 - 6, KEY_DIR_14, KEY_DIR_22, pages, app.itemIdxSta / show, app.menu_pos_add_x, 960);
		window_draw(app, 6, 74 + 22, 1024 - 76, 74, 4, 1, 100);
		drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		// The battle's Skill list (selBtl 2) keeps each skill as its number + 1.
		short[] list = app.have_item_list;
		if (app.battle_flg && app.selBtl == 2) {
			list = new short[app.have_item_list_max];
			for (int i = 0; i < list.Length; i++) {
				list[i] = (short)((app.have_item_list[i] & 0xfff) - 1);
			}
		}
		if (app.have_item_list_max > 0 && app.itemIdx < app.have_item_list_max && app.menu_pos_spd_x == 0) {
			int skl = list[app.itemIdx];
			__setColor(app, 16777215);
			setShadowColor(app, 0);
			for (int i = 0; i < 2; i++) {
				drawString_sub(app, japan ? skill_setumei_tbl[(skl << 1) + i] : e_skill_setumei_tbl[(skl << 1) + i], 480, 111 + i * 32 - 6, 9);
			}
		}
		item_list_draw2(app, 86, 215, 383, 74, 404, 80, list, japan ? skill_name_tbl : e_skill_name_tbl, app.itemIdxSta, show, app.have_item_list_max, 2, app.itemIdx, app.selPos != 1 ? 1 : 0, type, 0, 19);
		if (mode == 0 && (app.mnuFlg & 1 << 20) != 0) {
			world_map_show(app);
			if (app.efe_draw_flg != 0) {
				efe_draw(app);
			}
		}
	}
	/// <summary>
	/// The loading notice in the lower right corner, its brightness pulsing with col (50 to 100
	/// percent, icade_col_par_get, which already follows the clock tim).
	/// </summary>
	private void draw_now_loading(GameLib app, int tim, int col)
	{
		int c = 255 * col / 100;
		__setColor(app, c << 16 | c << 8 | c);
		setHutiColor(app, 0);
		_drawStringRight("Ｎｏｗ Ｌｏａｄｉｎｇ", GAME_WIDTH - 20, GAME_HEIGHT - 50);
	}
	/// <summary>Empties the queue of "effect worn off" notices (eat_keep_data) that gctrl_player_main posts to the script.</summary>
	private void eat_data_init(GameLib app)
	{
		app.eat_keep_max = 0;
	}
	/// <summary>
	/// The heights under the corners of character num's box placed at x, y (top-left, top-right,
	/// bottom-left, bottom-right, as chr_height_set keeps them); a corner off the map keeps its value.
	/// </summary>
	private void gchr_hig_get(GameLib app, int num, int x, int y)
	{
		for (int i = 0; i < 4; i++) {
			int cx = (x + (i & 1) * (app.gchr_atr_size_x[num] - 1)) / 60;
			int cy = (y + (i >> 1) * (app.gchr_atr_size_y[num] - 1)) / 60;
			if (cx >= 0 && cx < app.map_size_x && cy >= 0 && cy < app.map_size_y) {
				app.gchr_height[num][i] = (sbyte)(app.map_dat_height[cx][cy] & KEY_DIR_1);
			}
		}
	}
	/// <summary>
	/// The pattern of an item's icon: one per category of item_base_tbl (goods, weapons, armour,
	/// accessories, goods from 286), patterns ITEM_ICON_PTN and on of the menu sheet; -1 for no item.
	/// </summary>
	private int get_item_icon(int item_no)
	{
		if (item_no < 0 || item_no >= 344) {
			return -1;
		}
		int grp = 0;
		while (grp + 1 < item_base_tbl.Length && item_no >= item_base_tbl[grp + 1]) {
			grp++;
		}
		return ITEM_ICON_PTN + grp;
	}
	public const int ITEM_ICON_PTN = 360;
	public const int SKILL_ICON_PTN = 370;
	/// <summary>The world the party is on: its map is world &lt;&lt; 2 (place 0). The game has one world, map 0.</summary>
	private int get_now_world(GameLib app)
	{
		return 0;
	}
	/// <summary>The pattern of a skill's icon: one for every skill, SKILL_ICON_PTN of the menu sheet.</summary>
	private int get_skill_icon(int skill_no)
	{
		return SKILL_ICON_PTN;
	}
	/// <summary>Puts item addr at the end of the held list.</summary>
	private void have_item_list_add(GameLib app, int addr)
	{
		app.have_item_list[app.have_item_list_max++] = (short)addr;
	}
	/// <summary>1 when item addr is in the held list.</summary>
	private int have_item_list_chk(GameLib app, int addr)
	{
		return have_item_list_idx_get(app, addr, 0) != -1 ? 1 : 0;
	}
	/// <summary>The list of held items (numbers below 60 and from 286 up, as item_chk adds them) starts empty.</summary>
	private void have_item_list_init(GameLib app)
	{
		app.have_item_list_max = 0;
	}
	/// <summary>Builds the held list again from the counts (scr_flg 660 + item, 600 + item - 286 from item 286), once an item has run out.</summary>
	private void have_item_list_reset(GameLib app)
	{
		have_item_list_init(app);
		for (int i = 0; i < 344; i++) {
			if ((i < 60 || i >= 286) && (app.scr_flg[i < 286 ? 660 + i : 600 + i - 286] & 255) > 0) {
				have_item_list_add(app, i);
			}
		}
	}
	/// <summary>
	/// The HP that healing skill skl_no gives when the member in party place chr casts it with mnd
	/// (its INT: base, equipment and bonus, or in battle btl_chr_mnd + btl_chr_mnd2): the skill's
	/// power (skill_data_tbl column 7) plus mnd; 0 for a skill without power. The Magic menu adds it
	/// to the target's HP (capped at its max), the battle's AI compares it with the HP lost.
	/// </summary>
	private int heel_hp_damage_get(GameLib app, int mnd, int skl_no, int chr)
	{
		if (skl_no < 0 || skl_no >= skill_data_tbl.Length || skill_data_tbl[skl_no][7] <= 0) {
			return 0;
		}
		return skill_data_tbl[skl_no][7] + mnd;
	}
	/// <summary>
	/// The field's heal for the whole party (its prompt 仲間全員を回復しますか？ answered yes, from the
	/// heal button or the left shift key): each hurt living member, in party order, is healed by
	/// the living members who have learned a healing skill (type 10 with a heal, as the Magic menu
	/// casts it: heel_hp_damage_get with the caster's INT, or effect 59's share of the target's max
	/// HP; its cost from ace_shouhi_sp_get), cast while the caster's MP pays and until the target's
	/// HP is full. 1 when no living member is hurt, 2 when one is but nobody could cast, 0 once
	/// healed.
	/// </summary>
	private int hp_auto_heal(GameLib app)
	{
		int hurt = 0, cast = 0;
		for (int t = 0; t < 6; t++) {
			int member = app.scr_hensu[269 + t];
			int hp = member < 0 ? 0 : sint_get2(app, app.scr_hensu, 394 + member, 1115 + member);
			int max = member < 0 ? 0 : Math.Min(chr_para_get(app, member, 8), 99999);
			if (hp <= 0 || hp >= max) {
				continue;
			}
			hurt++;
			for (int c = 0; c < 6 && hp < max; c++) {
				int caster = app.scr_hensu[269 + c];
				if (caster < 0 || sint_get2(app, app.scr_hensu, 394 + caster, 1115 + caster) <= 0) {
					continue;
				}
				for (int skl = 0; skl < skill_data_tbl.Length && hp < max; skl++) {
					if (skill_data_tbl[skl][2] != 10 || skill_data_tbl[skl][8] == KEY_DIR_5 || skill_data_tbl[skl][9] == KEY_DIR_5
						|| sint_bit_get(app, app.scr_hensu, 602 + caster * KEY_DIR_1, KEY_DIR_1, skl + 1) == 0) {
						continue;
					}
					int heal = heel_hp_damage_get(app, app.scr_hensu[498 + caster] + app.scr_hensu[586 + caster] + app.scr_hensu[960 + caster], skl, btl_narabi_idx_get(app, caster));
					int cost = ace_shouhi_sp_get(app, btl_narabi_idx_get(app, caster), skill_data_tbl[skl][0], skl);
					if (skill_data_tbl[skl][8] == 59) {
						heal = max * skill_data_tbl[skl][7] / 100;
					}
					while (heal > 0 && hp < max && app.scr_hensu[410 + caster] >= cost) {
						app.scr_hensu[410 + caster] -= (short)cost;
						hp = Math.Min(max, hp + heal);
						Update_Counter(app, 1101, 1);
						cast++;
					}
				}
			}
			sint_set2(app, app.scr_hensu, 394 + member, 1115 + member, hp);
		}
		return hurt == 0 ? 1 : cast == 0 ? 2 : 0;
	}
	/// <summary>
	/// The list of an Item menu tab (grp, a category of item_base_tbl) in have_item_list: tab 1 the
	/// weapons of the store (shop_item_list their slots, sorted by wep_sort_list, the row the
	/// slot's item 60 + low byte, no row marked for discarding in shop_price_list); any other tab
	/// the ids of its category that are held (a count in scr_flg 660 + id, 600 + id - 286 from 286).
	/// </summary>
	private void item_list_make(GameLib app, int grp)
	{
		app.have_item_list_max = 0;
		if (grp == 1) {
			for (int a = 0; a < 150; a++) {
				if (app.scr_hensu[1700 + a] != -1) {
					app.shop_item_list[app.have_item_list_max++] = (short)a;
				}
			}
			wep_sort_list(app, app.shop_item_list, 0, app.have_item_list_max);
			for (int a = 0; a < app.have_item_list_max; a++) {
				app.have_item_list[a] = (short)((app.scr_hensu[1700 + app.shop_item_list[a]] & 255) + 60);
				app.shop_price_list[a] = 0;
			}
			return;
		}
		int end = grp + 1 < item_base_tbl.Length ? item_base_tbl[grp + 1] : 344;
		for (int i = item_base_tbl[grp]; i < end; i++) {
			if ((app.scr_flg[i < 286 ? 660 + i : 600 + i - 286] & 255) > 0) {
				have_item_list_add(app, i);
			}
		}
	}
	/// <summary>Drops the keys queued for the walk (the ring spc_key_buff, empty when its start and end meet).</summary>
	private void key_buf_clear()
	{
		spc_key_st = spc_key_ed = 0;
	}
	/// <summary>The character sheets of map again: the old ones go first.</summary>
	private void map_chr_img_set(GameLib app, int map)
	{
		map_chr_img_free(app);
		map_chr_img_set2(app, map);
	}
	/// <summary>
	/// Loads the character sheets ("chr_000" and on) into slots MAP_CHR_IMG_TOP and up, the slots
	/// that chr_ptn_idx_tbl names; every map shares them.
	/// </summary>
	private void map_chr_img_set2(GameLib app, int map)
	{
		for (int i = 0; i < MAP_CHR_IMG_MAX; i++) {
			image_set_png(app, string.Format("chr_{0:D3}", i), MAP_CHR_IMG_TOP + i);
		}
	}
	/// <summary>
	/// Reads record idx (numbered per map and place, gctrl_map_idx_get) of a map data kind into
	/// buff: the data file "map{kind}_{idx:D3}". The size read, or -1 when there is no record.
	/// Kinds: 0 chips, 1 overlay, 3 scroll stops, 4 in-map warps, 5 encounter areas, 6 heights.
	/// </summary>
	private int map_data_read(GameLib app, int kind, int idx, sbyte[] buff)
	{
		return file_read(string.Format("map{0}_{1:D3}", kind, idx), buff, 0, buff.Length);
	}
	/// <summary>
	/// The encounter areas of a map place (map_emy_data, -1 none) from its kind 5 record: width,
	/// height, then one signed byte a cell, row by row. Encounters run (map_emy_flg) only where the
	/// place has an area.
	/// </summary>
	private void map_emy_tbl_get(GameLib app, int map, int pla)
	{
		int size = map_data_read(app, 5, gctrl_map_idx_get(app, map, pla), app.any_buff);
		int w = size > 0 ? app.any_buff[0] & 255 : 0;
		int h = size > 0 ? app.any_buff[1] & 255 : 0;
		app.map_emy_flg = 0;
		for (int x = 0; x < MAP_SIZE_X; x++) {
			for (int y = 0; y < MAP_SIZE_Y; y++) {
				app.map_emy_data[x][y] = (x < w && y < h) ? app.any_buff[2 + y * w + x] : (sbyte)-1;
				if (app.map_emy_data[x][y] >= 0) {
					app.map_emy_flg = 1;
				}
			}
		}
	}
	/// <summary>
	/// The overlay layers of a map place (map_ex_data over the ground, map_ex2_data on top, -1
	/// none; map_ex_data_hit the walk class under an overlay tile) from its kind 1 record: width,
	/// height, then per cell the overlay tile (255 none), the top tile (255 none) and the walk class
	/// (u16 LE). A place without the record has no overlay.
	/// </summary>
	private void map_ex_ptn_tbl_get(GameLib app, int map, int pla)
	{
		int size = map_data_read(app, 1, gctrl_map_idx_get(app, map, pla), app.any_buff);
		int w = size > 0 ? app.any_buff[0] & 255 : 0;
		int h = size > 0 ? app.any_buff[1] & 255 : 0;
		for (int x = 0; x < MAP_SIZE_X; x++) {
			for (int y = 0; y < MAP_SIZE_Y; y++) {
				int dat = 2 + (y * w + x) * 4;
				bool on = x < w && y < h;
				app.map_ex_data[x][y] = on ? app.any_buff[dat] : (sbyte)-1;
				app.map_ex2_data[x][y] = on ? app.any_buff[dat + 1] : (sbyte)-1;
				app.map_ex_data_hit[x][y] = on ? (short)((app.any_buff[dat + 2] & 255) | (app.any_buff[dat + 3] & 255) << 8) : (short)0;
			}
		}
	}
	/// <summary>
	/// The floor under character num at x, y: the floor banner's data (map_floor_num_get) follow the
	/// present map place, and an event there is cancelled (nonzero) when that cell lies on another
	/// height than the character stands on, facing muki. mode 2 is the only one used.
	/// </summary>
	private int map_floor_chk(GameLib app, int num, int x, int y, int muki, int mode)
	{
		map_floor_num_get(app, app.mapNum);
		int cx = (x + app.gchr_atr_size_x[num] / 2) / 60;
		int cy = (y + app.gchr_atr_size_y[num] / 2) / 60;
		if (cx < 0 || cy < 0 || cx >= app.map_size_x || cy >= app.map_size_y) {
			return 0;
		}
		return (app.map_dat_height[cx][cy] & KEY_DIR_1) != app.gchr_height[num][muki & 3] ? 1 : 0;
	}
	/// <summary>
	/// The banner of the map's name (map_str[idx]) centred on x, y: a dark band that map_name_ctrl
	/// slides in and out, the name in map_disp_col at map_name_alpha. mode 0 is the only one used.
	/// </summary>
	private void map_name_draw(GameLib app, int idx, int x, int mode, int y)
	{
		string str = japan ? map_str[idx] : e_map_str[idx];
		int ww = get_str_width(str) + 80;
		int hh = 40;
		fillRectRGB(x - ww / 2, y, ww, hh, (app.map_name_alpha * 128 / 100) << 24, -1, 1);
		__setColor(app, app.map_disp_col);
		setHutiColor(app, 0);
		drawString_sub(app, str, x, y + (hh - font_size) / 2, 1);
	}
	/// <summary>
	/// What character num meets when its box moves to x, y: the walk class of the ground there
	/// (below atrWlk[1]: it may enter; a partial wall's cell whose open part the box keeps to gives
	/// move_ok_hit_get), atrWlk[1] when a corner meets ground it cannot walk on or leaves the map
	/// (land_hit_chk), or 8192 when a solid character stands in the way (chr_hit_chk2); a moving
	/// floor (move type 5) and who stands on it do not stop each other (mov_flor_hit_chk carries
	/// them).
	/// </summary>
	private int mov_hit_chk(GameLib app, int num, short x, short y, sbyte muki, int mode)
	{
		if (land_hit_chk(app, num, x, y) == 0) {
			return app.atrWlk[1];
		}
		int chr = chr_hit_chk2(app, num, x, y);
		if (chr != -1 && app.gchr_move_type[chr] != 5 && app.gchr_move_type[num] != 5) {
			return 8192;
		}
		int hit = map_hit_get(app, num, (x + app.gchr_atr_size_x[num] / 2) / 60, (y + app.gchr_atr_size_y[num] / 2) / 60);
		return hit < app.atrWlk[1] ? hit : move_ok_hit_get(app);
	}
	/// <summary>
	/// A portrait beside the message: the body (pattern num of its bust sheet) at alpha q, the
	/// speaker full and the others dimmed; over it the face colour (face, or the blush when tere)
	/// and, while mouth is set, the mouth opening and closing with cnt, laid out as
	/// menu_bup_draw_sub lays them (face_ptn_ofs_tbl, face_pos_tbl[chr]).
	/// </summary>
	private void msg_bup_draw(GameLib app, int x, int y, int chr, int num, int face, int mouth, int tere, int cnt, int q)
	{
		if (shared_data.all_img[app.all_idx[num]] == -1) {
			return;
		}
		draw_ptn_sub2(app, num, x, y, 100, 100, 0, q, 100, 0, 0, 0, 0, 0, 0);
		if (tere != 0 || face > 0) {
			int c_idx = num + face_ptn_ofs_tbl[tere != 0 ? 4 + face : face - 1];
			draw_ptn_sub2(app, c_idx, x + face_pos_tbl[chr][0], y + face_pos_tbl[chr][1], 100, 100, 0, q, 100, 0, 0, 0, 0, 0, 0);
		}
		if (mouth > 0 && cnt / 4 % 2 != 0) {
			int m_idx = num + face_ptn_ofs_tbl[mouth];
			draw_ptn_sub2(app, m_idx, x + face_pos_tbl[chr][2], y + face_pos_tbl[chr][3], 100, 100, 0, q, 100, 0, 0, 0, 0, 0, 0);
		}
	}
	/// <summary>
	/// The sign of the input device beside the light button, shown while key_pad_chg_draw says the
	/// device changed; its art is not among the images (a blank placeholder), so nothing is drawn.
	/// </summary>
	private void pad_chg_draw(GameLib app, int alpha)
	{
	}
	/// <summary>The number of party members: the filled places of scr_hensu[269..274], -1 marking an empty one.</summary>
	private int player_num_get(GameLib app)
	{
		int num = 0;
		for (int i = 0; i < 6; i++) {
			if (app.scr_hensu[269 + i] != -1) {
				num++;
			}
		}
		return num;
	}
	/// <summary>
	/// After the leader has been stopped three times at x, y (walking towards muki): a jump down a
	/// ledge. The cell ahead must be lower than where the leader stands (land_hit_chk stops a walk
	/// onto another height), walkable and free; its place becomes the landing of action 10
	/// (ply_act_mov_pos). 1 when the leader jumps.
	/// </summary>
	private int ply_jump_chk(GameLib app, short x, short y, sbyte muki)
	{
		int num = app.plyIdx;
		int cx = app.gchr_x[num] / 60 + (muki == 0 ? 1 : muki == 2 ? -1 : 0);
		int cy = app.gchr_y[num] / 60 + (muki == 3 ? 1 : muki == 1 ? -1 : 0);
		if (cx < 0 || cy < 0 || cx >= app.map_size_x || cy >= app.map_size_y
			|| (app.map_dat_height[cx][cy] & KEY_DIR_1) >= app.gchr_height[num][0]
			|| map_hit_get(app, num, cx, cy) >= app.atrWlk[1]
			|| squ_hit_chk(app, num, cx * 60, cy * 60, 0) >= 0) {
			return 0;
		}
		app.ply_act_mov_pos[(num + 1) * 2] = (short)(cx * 60);
		app.ply_act_mov_pos[(num + 1) * 2 + 1] = (short)(cy * 60);
		return 1;
	}
	/// <summary>
	/// Queues a notice for the script: mode 0 names item no, any other mode skill no (a negative
	/// no names nothing). The queue holds eat_keep_data's six rows; a full queue drops the notice.
	/// </summary>
	private void set_eat_data(GameLib app, int mode, int no)
	{
		if (app.eat_keep_max < app.eat_keep_data.GetLength(0)) {
			app.eat_keep_data[app.eat_keep_max, 0] = mode;
			app.eat_keep_data[app.eat_keep_max, 1] = no;
			app.eat_keep_max++;
		}
	}
	/// <summary>
	/// The top messages that %T(...) and the message code T set (top_msg_tbl's rows, their texts in
	/// top_msg at the same index): each live row's text on a dark band at the top of the map, a band
	/// lower for each step of its order (column 2), for its display time (column 1, in frames); then
	/// the row is freed (9999, empty text). top_msg_tbl_cnt counts the rows still live, so a row that
	/// the skip blanked ends too. The player walks meanwhile.
	/// </summary>
	private void top_msg_draw(GameLib app)
	{
		int cnt = 0;
		int hh = 40;
		for (int i = 0; i < KEY_DIR_16; i++) {
			if (app.top_msg_tbl[i][0] == 9999) {
				continue;
			}
			if (--app.top_msg_tbl[i][1] < 0) {
				app.top_msg_tbl[i][0] = 9999;
				app.top_msg[i] = string.Empty;
				continue;
			}
			int ww = get_str_width(app.top_msg[i]) + 80;
			int y = 8 + app.top_msg_tbl[i][2] * hh;
			fillRectRGB(GAME_WIDTH / 2 - ww / 2, y, ww, hh, 128 << 24, -1, 1);
			__setColor(app, 0xffffff);
			setHutiColor(app, 0);
			drawString_sub(app, app.top_msg[i], GAME_WIDTH / 2, y + (hh - font_size) / 2, 1);
			cnt++;
		}
		app.top_msg_tbl_cnt = (sbyte)cnt;
		app.map_rewrite_flg = 1;
	}
	// The play record counters that earn a trophy: {counter, count reached, trophy bit}.
	private static int[][] trophy_cnt_tbl = {
		new int[] { 1097, 10000, 0 },	// steps walked
		new int[] { 1105, 10, 1 },	// chests opened
		new int[] { 1105, 1, 2 },	// the first chest
	};

	/// <summary>Gives the trophy of each row of trophy_cnt_tbl whose counter no has reached its count.</summary>
	private void trophy_data_chk(GameLib app, int no)
	{
		foreach (int[] row in trophy_cnt_tbl) {
			int v = no == 1009 || no == 1039 || no == 1105 ? app.scr_hensu[no] : sint_get(app, app.scr_hensu, no);
			if (row[0] == no && v >= row[1]) {
				trophy_set(app, 0, row[2]);
			}
		}
	}
	/// <summary>
	/// The share window's answer, each frame while it is open (twitter_draw shows it): it grows
	/// for five frames (stat 1), then waits (stat 2) for Quit (key 14, or the back key's SOFT1) or
	/// Tweet (key 15); the arrows move twitter_sel_idx and the select key takes it. Tweet opens the
	/// tweet page (twitter_url_req, its link alone) and gives the points that the window promises:
	/// mode 0 10 once a day (daily_chk), 1 and 2 10, 3 to 6 once each (sys_save[77..80]) 5, 5, 10
	/// or 20. The window takes the keys: nothing behind it acts while it is open.
	/// </summary>
	private void twitter_ctrl(GameLib app)
	{
		int[] point_tbl = {5, 5, 10, 20};
		int sel = -1;

		if (twitter_req_stat == 1) {
			if (++twitter_req_time >= 5) {
				twitter_req_stat = 2;
			}
		} else if ((app.joyTrg & _KEY_DIR_0) != 0 || (app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			sel = 0;
		} else if ((app.joyTrg & _KEY_DIR_1) != 0) {
			sel = 1;
		} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			sel = twitter_sel_idx;
		} else if ((app.joyTrg & (_KEY_DIR_LEFT | _KEY_DIR_RIGHT)) != 0) {
			snd_req_sub(app, KEY_DIR_7, 1);
			twitter_sel_idx ^= 1;
		}
		app.joyTrg = app.joyCnt = 0;
		if (sel == -1) {
			return;
		}
		snd_req_sub(app, KEY_DIR_8, 1);
		twitter_req_stat = 0;
		if (sel == 0) {
			return;
		}
		twitter_url_req(app);
		if (twitter_req_mode == 0) {
			if (daily_chk(app, 1) != 0) {
				kakin_point_add(app, 10);
			}
		} else if (twitter_req_mode <= 2) {
			kakin_point_add(app, 10);
		} else {
			app.sys_save[77 + twitter_req_mode - 3] = 1;
			data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
			kakin_point_add(app, point_tbl[twitter_req_mode - 3]);
		}
	}
	/// <summary>Opens the share window of mode (0 the menu's share, 1 and 2 a rare draw, 3 to 6 a damage record).</summary>
	private void twitter_req(GameLib app, int mode)
	{
		twitter_req_mode = mode;
		twitter_req_stat = 1;
		twitter_req_time = 0;
		twitter_sel_idx = 0;
	}
	/// <summary>
	/// Adds to the play record counter at scr_hensu[no], then checks the trophies that it earns.
	/// The counters that the records page reads as one short (1009, 1039, 1105: its pointer_conv_tbl
	/// mode 0; scr_hensu[1106] is the mini map's work) stay one short, capped at 32767; the others
	/// are two-short values, as sint_add keeps them, capped at 99999999 as the gold record is.
	/// </summary>
	private void Update_Counter(GameLib app, int no, long add)
	{
		if (no == 1009 || no == 1039 || no == 1105) {
			app.scr_hensu[no] = (short)Math.Min(32767, app.scr_hensu[no] + add);
			trophy_data_chk(app, no);
			return;
		}
		sint_add(app, app.scr_hensu, no, (int)add);
		if (sint_get(app, app.scr_hensu, no) > 99999999) {
			sint_set(app, app.scr_hensu, no, 99999999);
		}
		trophy_data_chk(app, no);
	}
	/// <summary>
	/// Whether a vehicle (1 ship, 2 airship, 3 rikka; 0 the world map button) is on the present
	/// world: its flag, world_ride_map_flg_idx_tbl[world, ride].
	/// </summary>
	private int world_flg_ride_map_get(GameLib app, int ride)
	{
		return app.scr_flg[world_ride_map_flg_idx_tbl[get_now_world(app), ride]];
	}
	private void world_flg_ride_map_set(GameLib app, int ride, int flg)
	{
		app.scr_flg[world_ride_map_flg_idx_tbl[get_now_world(app), ride]] = (sbyte)flg;
	}
	/// <summary>
	/// Where a vehicle (0 ship, 1 airship, 2 rikka) stands on the present world: x and y in pixels
	/// in scr_hensu, the facing (xy 2) in scr_flg, at the places of world_ride_pos_idx_tbl.
	/// </summary>
	private short world_ride_pos_get(GameLib app, int ride, int xy)
	{
		int idx = world_ride_pos_idx_tbl[get_now_world(app) * 3 + ride, xy];
		return xy < 2 ? app.scr_hensu[idx] : app.scr_flg[idx];
	}
	private void world_ride_pos_set(GameLib app, int ride, int xy, int val)
	{
		int idx = world_ride_pos_idx_tbl[get_now_world(app) * 3 + ride, xy];
		if (xy < 2) {
			app.scr_hensu[idx] = (short)val;
		} else {
			app.scr_flg[idx] = (sbyte)val;
		}
	}
}
