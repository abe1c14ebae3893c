using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The first commit's own rules, called as the game calls them.
public class Rules
{
	static readonly gameSystem sys = Started();
	static gameSystem Started()
	{
		var g = new UnityEngine.GameObject("game");
		g.AddComponent<UnityEngine.Camera>();
		var s = g.AddComponent<gameSystem>();
		Game.Call(s, "Awake");
		return s;
	}
	static object Call(string name, params object[] args) => Game.Call(sys, name, args);

	[Fact]
	public void bdat_set_and_get_round_trip_little_endian()
	{
		var app = new gameSystem.GameLib();
		var buf = new sbyte[8];
		Call("bdat_set", app, buf, 2, 0x12345678, 4);
		Assert.Equal(new sbyte[] { 0, 0, 0x78, 0x56, 0x34, 0x12, 0, 0 }, buf);
		Assert.Equal(0x5678, Call("bdat_get", app, buf, 2, 2));
		// A negative byte is read as unsigned, not sign-extended.
		buf[0] = -1;
		Assert.Equal(255, Call("bdat_get", app, buf, 0, 1));
	}

	[Fact]
	public void srnd_streams_repeat_from_the_same_seed_and_stream_1_is_saved()
	{
		var app = new gameSystem.GameLib();
		var seed = new[] { typeof(gameSystem.GameLib), typeof(int), typeof(int) };
		var draw = new[] { typeof(gameSystem.GameLib), typeof(int), typeof(long) };
		Game.Call(sys, "set_seed", seed, app, 0, 1234);
		var first = new int[8];
		for (int i = 0; i < 8; i++) first[i] = (int)Game.Call(sys, "srnd_i", draw, app, 0, 100L);
		Game.Call(sys, "set_seed", seed, app, 0, 1234);
		for (int i = 0; i < 8; i++) Assert.Equal(first[i], (int)Game.Call(sys, "srnd_i", draw, app, 0, 100L));
		Assert.All(first, v => Assert.InRange(v, 0, 99));
		Assert.True(first.Distinct().Count() > 3);
		// Stream 1 writes its state into sys_save at 110..125 on every draw, so a load resumes it.
		Game.Call(sys, "set_seed", seed, app, 1, 99);
		Game.Call(sys, "srnd_i", draw, app, 1, 10L);
		Assert.Equal((int)(app.srnd_x[1] & 0xffffffffL), Call("bdat_get", app, app.sys_save, 110, 4));
		Assert.Equal((int)(app.srnd_w[1] & 0xffffffffL), Call("bdat_get", app, app.sys_save, 122, 4));
		// A stream past the last one gives 0 and moves nothing.
		Assert.Equal(0, (int)Game.Call(sys, "srnd_i", draw, app, 5, 10L));
	}

	[Fact]
	public void shift_jis_text_decodes_through_the_shipped_sjis_table()
	{
		Call("sjis_tbl_set");
		// "あA１" in Shift-JIS: a two-byte kana, an ASCII letter, a two-byte full-width digit.
		var bytes = new sbyte[] { unchecked((sbyte)0x82), unchecked((sbyte)0xA0), 0x41, unchecked((sbyte)0x82), 0x50 };
		Assert.Equal("あA１", Call("sjis_to_unicode", bytes, 0, bytes.Length));
	}

	[Fact]
	public void touch_keys_14_and_up_map_back_to_their_choice_index()
	{
		// The choice boxes register keys 14 + i; the screens read the choice back through get_sc_key_idx.
		for (int i = 0; i < 32; i++)
			Assert.Equal(i, Call("get_sc_key_idx", 1L << (14 + i)));
		Assert.Equal(-1, Call("get_sc_key_idx", 1L << 10));
		// A row of keys from 16 on is read relative to its first key.
		Assert.Equal(2, Call("get_tap_key_idx", 1L << 18, 16, 3));
	}

	[Fact]
	public void a_key_pressed_and_released_in_one_frame_counts_once_then_drops()
	{
		Call("sys_key_work_init");
		Game.Set(sys, "sys_key_old_cnt", 1L);
		Game.Set(sys, "sys_key_old_cnt_w", 1L);
		gameSystem.sys_on_key_buff[0] = 0b0110;
		gameSystem.sys_off_key_buff[0] = 0;
		gameSystem.sys_off_key_buff[1] = 0b0011;
		var args = new object[] { 0, 0L };
		var on = (long)typeof(gameSystem).GetMethod("sys_key_ctrl").Invoke(sys, args);
		// 0010 was both pressed and released: it is on this frame; 0001 was only released.
		Assert.Equal(0b0110L, on);
		Assert.Equal(0b0010L, gameSystem.end_off_key);
		Call("sys_key_ctrl_end");
		Assert.Equal(0b0100L, gameSystem.sys_on_key_buff[0]);
	}

	[Fact]
	public void a_saved_game_comes_back_whole_from_its_slot_record_with_its_play_time_and_place()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(dir);
		Game.Set(sys, "mem_path", dir);
		var app = sys.gameLibWork;
		app.scr_flg[102] = 1;
		app.scr_flg[1999] = -5;
		app.scr_hensu[299] = 1;
		app.scr_hensu[3999] = -1234;
		app.gchr_x[0] = 1440;
		app.gchr_y[0] = 660;
		app.gchr_muki[0] = 2;
		long time = (1 * 3600 + 2 * 60 + 5) * 1000L + 123;
		Assert.True((int)Call("game_save", app, time, 4) > 0);
		// Slot 4 lies in record 7, past record 6 (kakin_hensu); the quick save, slot 3, in record 5.
		Assert.Equal(10000, new FileInfo(dir + "savedata7").Length);
		Assert.False(File.Exists(dir + "savedata6"));
		Call("game_save", app, time, 3);
		Assert.True(File.Exists(dir + "savedata5"));

		Array.Clear(app.scr_flg);
		Array.Clear(app.scr_hensu);
		Call("game_load", app, 4);
		Assert.Equal((1, -5), (app.scr_flg[102], app.scr_flg[1999]));
		Assert.Equal((1, -1234), (app.scr_hensu[299], app.scr_hensu[3999]));
		// The play time, and its hours and seconds within the hour as the save list shows them.
		Assert.Equal(time, (long)Call("get_game_time", app));
		Assert.Equal((1, 125), (app.scr_hensu[284], app.scr_hensu[285]));
		// The map loads next (phase 11), the leader where and as it stood.
		Assert.Equal((1440, 660, 2), (app.scr_hensu[294], app.scr_hensu[295], app.scr_hensu[1110]));
		Assert.Equal((11, 1), (app.gamPha, app.continue_flg));
		// An empty slot loads nothing.
		app.gamPha = 13;
		Call("game_load", app, 0);
		Assert.Equal(13, app.gamPha);
	}

	[Fact]
	public void a_step_in_an_encounter_area_with_the_count_run_out_meets_monsters_on_foot_and_none_flying()
	{
		// The world (map 0), the leader on cell (1,1) of encounter area 0, the count at its last
		// step: on foot (ride 0) or by ship (1: the sea's group, row 59) monsters come; the airship
		// (2) and the rikka (5) fly without encounters.
		foreach (var (ride, met) in new[] { (0, true), (1, true), (2, false), (5, false) })
		{
			var app = Map7x5(0);
			for (int x = 0; x < 7; x++) { app.map_data_put[x] = new int[5]; app.map_emy_data[x] = Enumerable.Repeat((sbyte)-1, 5).ToArray(); }
			app.map_emy_data[1][1] = 0;
			app.map_emy_flg = 1;
			app.map_cel_size = 60;
			app.gchr_x[0] = app.gchr_y[0] = 60;
			app.ply_old_y = 60;
			app.eveChrCnt = 1;
			app.gchr_flg[0] = 1;
			app.scr_hensu[269] = 0;
			for (int i = 270; i < 275; i++) app.scr_hensu[i] = -1;
			app.scr_hensu[1092] = 1;
			app.scr_hensu[317] = -1;
			app.scr_flg[37] = (sbyte)ride;
			Call("encounter_chk", app);
			// The monster group (monster_group_tbl row 0, the field's) and the encounter effect.
			Assert.Equal(met ? (0, 1) : (-1, 0), ((int)app.scr_hensu[317], (int)app.map_effect_mode));
		}
	}

	[Fact]
	public void the_world_s_grass_sea_and_mountain_let_each_ride_pass_its_own()
	{
		// The world's tileset (atr_010): chip 22 grass, 24 sea, 25 mountain, in cells 0-2 of a row.
		var app = Map7x5(0);
		Call("gctrl_map_png_set", app, 0, 0);
		// (A map load holds taps back; let them go for the tests after.)
		sys.GSYS.route_key_wait = 0;
		var chips = new[] { 22, 24, 25 };
		for (int x = 0; x < 3; x++) app.map_data[x][0] = app.chgWlk[chips[x]];
		// Passable (below atrWlk[1]) for each ride: on foot the grass, the ship (1) the sea, the
		// airship (2) everything, the rikka (5) grass and sea.
		foreach (var (ride, pass) in new[] { (0, "100"), (1, "010"), (2, "111"), (5, "110") })
		{
			app.scr_flg[37] = (sbyte)ride;
			Assert.Equal(pass, string.Concat(Enumerable.Range(0, 3).Select(x => (int)Call("map_hit_get", app, 0, x, 0) < app.atrWlk[1] ? "1" : "0")));
		}
	}

	/// <summary>7 by 5 flat cells; chip 1 blocks (atrWlk[1] = 1): a wall down column 3, wall_rows high.</summary>
	static gameSystem.GameLib Map7x5(int wall_rows)
	{
		var app = new gameSystem.GameLib();
		app.map_size_x = 7;
		app.map_size_y = 5;
		app.atrWlk[1] = 1;
		for (int x = 0; x < 7; x++) {
			app.map_data[x] = new int[5];
			app.map_dat_height[x] = new sbyte[5];
			app.map_ex_data[x] = Enumerable.Repeat((sbyte)-1, 5).ToArray();
			app.map_ex_data_hit[x] = new short[5];
			for (int y = 0; y < wall_rows; y++) if (x == 3) app.map_data[x][y] = 1;
		}
		return app;
	}

	[Fact]
	public void goods_counts_stop_at_99_and_the_held_list_drops_the_last_one_used()
	{
		var app = sys.gameLibWork;
		Array.Clear(app.scr_flg);
		Call("have_item_list_init", app);
		// 小ドーナッツ (16): 98 held, five more stop at 99; 大ドーナッツ (17): one.
		app.scr_flg[660 + 16] = 98;
		app.item_chk_cnt = 5;
		Call("item_chk", app, 16, 1);
		Assert.Equal(99, app.scr_flg[660 + 16]);
		Call("item_chk", app, 17, 1);
		Assert.Equal(new short[] { 16, 17 }, app.have_item_list.Take(app.have_item_list_max));
		// The last 大ドーナッツ used: the held list is built again without it.
		Call("item_chk", app, 17, 0);
		Assert.Equal(0, app.scr_flg[660 + 17]);
		Assert.Equal(new short[] { 16 }, app.have_item_list.Take(app.have_item_list_max));
	}

	[Fact]
	public void the_equip_list_offers_a_member_only_what_column_3_of_item_dat_tbl_allows_it()
	{
		var app = sys.gameLibWork;
		Array.Clear(app.scr_flg);
		Array.Fill(app.scr_hensu, (short)-1, 514, 8 * 4);
		var items = (int[][])typeof(gameSystem).GetField("item_dat_tbl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys);
		var keep = items[173];
		try {
			// Two armours held: 172 for everyone, 173 (here) for member 0 alone.
			items[173] = new[] { 2, 0, 0, 1 };
			app.scr_flg[660 + 172] = app.scr_flg[660 + 173] = 1;
			Call("soubi_list_set", app, 0, 1);
			Assert.Equal(new short[] { 172, 173 }, app.have_item_list.Take(app.have_item_list_max));
			Call("soubi_list_set", app, 1, 1);
			Assert.Equal(new short[] { 172 }, app.have_item_list.Take(app.have_item_list_max));
		} finally {
			items[173] = keep;
		}
	}

	[Fact]
	public void a_tinted_map_monster_wholly_off_the_left_edge_leaves_no_mirror_for_the_next_sprite()
	{
		var app = new gameSystem.GameLib();
		app.img_type_tbl[14] = 2;
		// Its 40-wide cut 100 left of the screen: nothing is drawn, and the mirror is put back.
		Call("draw_chr_trans", app, 14, -100, 0, new short[] { 0, 0, 40, 40, 0, 0 }, 8, 0);
		Assert.Equal(0, (int)app.trans_mode);
	}

	[Fact]
	public void a_step_is_stopped_by_a_wall_by_a_solid_character_and_by_the_map_edge()
	{
		// A wall down column 3; the leader (0) at cell (1, 1), a standing character (1) at cell
		// (1, 3), both a cell wide.
		var app = Map7x5(5);
		for (int n = 0; n < 2; n++) {
			app.gchr_height[n] = new sbyte[4];
			app.gchr_atr_size_x[n] = app.gchr_atr_size_y[n] = 60;
			app.gchr_flg[n] = 1;
		}
		app.gchr_x[0] = app.gchr_y[0] = 60;
		app.gchr_x[1] = 60;
		app.gchr_y[1] = 180;
		app.eveChrCnt = 2;
		app.ply_act_num = app.ply_sub_num = -1;
		int Step(int x, int y) => (int)Call("mov_hit_chk", app, 0, (short)x, (short)y, (sbyte)0, 0);
		// A free cell gives its walk class, below atrWlk[1]: the leader may enter.
		Assert.Equal(0, Step(120, 60));
		// A quarter step into the wall's column, and a step off the map, meet ground it cannot walk.
		Assert.Equal(1, Step(135, 60));
		Assert.Equal(1, Step(-15, 60));
		// A quarter step into the standing character: 8192, which the walk turns into a talk or a push.
		Assert.Equal(8192, Step(60, 135));
		// A character of type 2 (walked into to talk) does not stand in the way, nor a moving floor.
		app.gchr_char_type[1] = 2;
		Assert.Equal(0, Step(60, 135));
		app.gchr_char_type[1] = 1;
		app.gchr_move_type[1] = 5;
		Assert.Equal(0, Step(60, 135));
	}

	[Fact]
	public void a_step_blocked_by_a_wall_s_corner_slides_to_the_side_whose_way_on_is_free()
	{
		// A wall cell at (2, 1) and the wall down column 3 (rows 0-2); the leader (0) moving right.
		var app = Map7x5(3);
		app.map_data[2][1] = 1;
		app.gchr_height[0] = new sbyte[4];
		app.gchr_atr_size_x[0] = app.gchr_atr_size_y[0] = 60;
		app.gchr_flg[0] = 1;
		app.eveChrCnt = 1;
		app.ply_act_num = app.ply_sub_num = -1;
		app.ply_next_pos_x = -1;
		Game.Set(sys, "cel_move_cnt", 4);
		Game.Set(sys, "nuru_chk_tbl", typeof(gameSystem).GetField("nuru_chk_tbl_base", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys));
		int Slide(int y)
		{
			app.gchr_x[0] = 60;
			app.gchr_y[0] = (short)y;
			return (int)Call("chr_nuru_move_chk", app, 0, 0, 15);
		}
		// Half a cell below row 1: down to row 2, whose way right is free.
		Assert.Equal(1, Slide(90));
		Assert.Equal((60, 120, 3), (app.nuru_xw, app.nuru_yw, app.nuru_vec));
		// Square in row 1, the wall ahead fills the way: no slide.
		Assert.Equal(0, Slide(60));
	}

	[Fact]
	public void a_partial_wall_blocks_only_its_part_of_the_cell_and_its_pair_the_other_part()
	{
		// The leader's box (60 by 60) near cell (2, 1), which holds each partial kind in turn: kinds
		// 8-19 are classes 2-13 (atrWlk[22] 1, the class before them).
		var app = Map7x5(0);
		app.gchr_height[0] = new sbyte[4];
		app.gchr_atr_size_x[0] = app.gchr_atr_size_y[0] = 60;
		app.gchr_flg[0] = 1;
		app.eveChrCnt = 1;
		app.ply_act_num = app.ply_sub_num = -1;
		app.atrWlk[22] = 1;
		for (int k = 8; k <= 19; k++) app.atrWlk[k] = (short)(k - 6);
		bool Passes(int kind, int x, int y)
		{
			app.map_data[2][1] = kind - 6;
			return (int)Call("mov_hit_chk", app, 0, (short)x, (short)y, (sbyte)0, 0) < app.atrWlk[1];
		}
		// Half walls: 8 the top half, its pair 9 the bottom half; the box's lower or upper half passes.
		Assert.Equal((false, true, false), (Passes(8, 75, 60), Passes(8, 75, 90), Passes(8, 75, 30)));
		Assert.Equal((false, false, true), (Passes(9, 75, 60), Passes(9, 75, 90), Passes(9, 75, 30)));
		// 10 the left half, 11 the right half.
		Assert.Equal((true, false), (Passes(10, 150, 60), Passes(11, 150, 60)));
		// An L round the top left corner (12) leaves the bottom right quarter, where its pair (19) is blocked.
		Assert.Equal((true, false), (Passes(12, 150, 90), Passes(12, 90, 90)));
		Assert.Equal((false, true), (Passes(19, 150, 90), Passes(19, 90, 30)));
		// A quarter block at the top left (16): a box over any of it is stopped.
		Assert.Equal((true, false), (Passes(16, 150, 90), Passes(16, 90, 60)));
	}

	[Fact]
	public void a_ledge_is_jumped_down_onto_the_lower_free_cell_ahead_and_an_event_counts_on_its_own_level()
	{
		// The leader at cell (1, 1) at height 2; column 2 lies at height 1.
		var app = Map7x5(0);
		for (int x = 0; x < 7; x++) for (int y = 0; y < 5; y++) app.map_dat_height[x][y] = (sbyte)(x == 2 ? 1 : 2);
		app.gchr_height[0] = new sbyte[] { 2, 2, 2, 2 };
		app.gchr_atr_size_x[0] = app.gchr_atr_size_y[0] = 60;
		app.gchr_x[0] = app.gchr_y[0] = 60;
		app.gchr_flg[0] = 1;
		app.eveChrCnt = 1;
		int Jump(int muki) => (int)Call("ply_jump_chk", app, (short)60, (short)60, (sbyte)muki);
		// Right: down onto (2, 1), the landing in action 10's slot for the leader.
		Assert.Equal(1, Jump(0));
		Assert.Equal((120, 60), (app.ply_act_mov_pos[2], app.ply_act_mov_pos[3]));
		// Down: (1, 2) lies at the same height, no jump; nor onto a lower wall.
		Assert.Equal(0, Jump(3));
		app.map_data[2][1] = 1;
		Assert.Equal(0, Jump(0));
		// An event under the leader counts only on its own level (map_floor_chk: nonzero cancels it).
		Assert.Equal(1, (int)Call("map_floor_chk", app, 0, 120, 60, 0, 2));
		Assert.Equal(0, (int)Call("map_floor_chk", app, 0, 60, 120, 0, 2));
	}

	[Fact]
	public void a_thrown_rock_flies_its_cells_ahead_and_stops_before_a_wall()
	{
		// The leader (0) at cell (1, 1) facing right holds a rock (2) a cell wide; a step is a quarter cell.
		Game.Set(sys, "cel_move_cnt", 4);
		int Throw(int wall_rows, int cells)
		{
			var app = Map7x5(wall_rows);
			foreach (int n in new[] { 0, 2 }) {
				app.gchr_height[n] = new sbyte[4];
				app.gchr_atr_size_x[n] = app.gchr_atr_size_y[n] = 60;
				app.gchr_flg[n] = 1;
			}
			app.gchr_x[0] = app.gchr_y[0] = app.gchr_object_x[0] = app.gchr_object_y[0] = 60;
			app.gchr_x[2] = app.gchr_object_x[2] = 60;
			app.gchr_y[2] = app.gchr_object_y[2] = 20;
			app.eveChrCnt = 3;
			app.ply_act_num = 2;
			app.ply_sub_num = app.bomb_chr_idx = -1;
			int ret = (int)Call("chr_throw_chk_sub", app, 2, cells, 0, 0);
			return ret > 0 ? app.throw_chk_pos[0] : ret;
		}
		// Two cells (ply_act_kyori_tbl for any weight): from x 60 to 180.
		Assert.Equal(180, Throw(0, 2));
		// The wall down column 3: it lands on the last free cell before it.
		Assert.Equal(120, Throw(5, 2));
	}

	[Fact]
	public void a_tap_beyond_a_wall_routes_the_leader_round_it_cell_by_cell()
	{
		// A wall down column 3 with a gap in the last row.
		var app = Map7x5(4);
		var keep = sys.gameLibWork;
		sys.gameLibWork = app;
		try {
			var route = sys.GSYS;
			route.route_ctrl_init(0);
			// The leader at cell (1, 1) taps cell (5, 1): the tapped cell is the target shown.
			var shown = route.next_map_posi_get(60, 60, 300, 60, -1);
			Assert.Equal((300, 60), (shown.x, shown.y));
			Assert.Equal(1, route.route_ctrl_init(3));
			// The leader takes each point handed out until the route ends at arrival.
			int px = 60, py = 60, steps = 0, deepest = 0;
			for (var p = route.next_map_posi_ctrl(px, py); p.x != -1; p = route.next_map_posi_ctrl(px, py)) {
				Assert.Equal(60, Math.Abs(p.x - px) + Math.Abs(p.y - py));
				Assert.True(app.map_data[p.x / 60][p.y / 60] < app.atrWlk[1]);
				(px, py) = (p.x, p.y);
				deepest = Math.Max(deepest, py / 60);
				steps++;
			}
			Assert.Equal((300, 60), (px, py));
			// Down to the gap in row 4, across and up again: 3 + 4 + 3 cells, the shortest way.
			Assert.Equal(4, deepest);
			Assert.Equal(10, steps);
			Assert.Equal(0, route.route_ctrl_init(3));
		} finally {
			sys.gameLibWork = keep;
		}
	}

	[Fact]
	public void name_entry_taps_two_kana_then_ok_names_the_member()
	{
		// As name_input_init leaves the script's entry for member 0 with no name: ひらがな page.
		var app = new gameSystem.GameLib();
		app.selGrp = 1;
		app.name_input_mode = 3;
		app.input_chr_no = 0;
		Array.Fill(app.input_name, (short)-1);
		app.scr_hensu[276] = 3;
		app.scr_hensu[277] = 4;
		// OK (key 45) on an empty name does nothing; key 14 is あ, key 19 か (second line); OK.
		app.joyTrg = 1L << 45;
		Call("name_input_ctrl", app, 0);
		Assert.Equal(3, app.scr_hensu[276]);
		foreach (long key in new[] { 1L << 14, 1L << 19, 1L << 45 })
		{
			app.joyTrg = key;
			Call("name_input_ctrl", app, 0);
		}
		Assert.Equal("あか", app.ply_name_tbl[0]);
		Assert.Equal(1, app.scr_hensu[276]);
		// The saved codes read back the same name.
		app.ply_name_tbl[0] = "";
		Call("name_str_set", app, 0);
		Assert.Equal("あか", app.ply_name_tbl[0]);
	}

	[Fact]
	public void a_tab_lists_the_held_goods_of_its_category_counts_stop_at_99_and_the_last_one_used_leaves_the_list()
	{
		var app = new gameSystem.GameLib();
		app.item_chk_cnt = 2;
		Call("item_chk", app, 16, 1);
		app.item_chk_cnt = 1;
		Call("item_chk", app, 290, 1);
		Call("item_chk", app, 17, 1);
		// Tab 0 lists goods below 60 held, in id order; tab 4 the goods from 286 (counts at 600 + id - 286).
		Call("item_list_make", app, 0);
		Assert.Equal(new short[] { 16, 17 }, app.have_item_list.Take(app.have_item_list_max));
		Call("item_list_make", app, 4);
		Assert.Equal(new short[] { 290 }, app.have_item_list.Take(app.have_item_list_max));
		Assert.Equal(1, app.scr_flg[600 + 4]);
		// A count stops at 99.
		app.item_chk_cnt = 120;
		Call("item_chk", app, 16, 1);
		Assert.Equal(99, app.scr_flg[660 + 16]);
		// The last 17 taken: the held list is built again without it.
		Call("have_item_list_reset", app);
		app.item_chk_cnt = 1;
		Call("item_chk", app, 17, 0);
		Assert.Equal(new short[] { 16, 290 }, app.have_item_list.Take(app.have_item_list_max));
	}

	[Fact]
	public void the_shop_sells_what_its_bit_names_and_buys_goods_back_at_half_price_but_not_the_unsellable()
	{
		var app = sys.gameLibWork;
		Array.Clear(app.scr_flg);
		Array.Clear(app.scr_hensu);
		app.scr_hensu[269] = 0;
		for (int i = 270; i < 275; i++) app.scr_hensu[i] = -1;
		Call("shop_menu_make", app, 1, 0);
		Assert.Equal(new short[] { 16, 17 }, app.shop_item_list.Take(app.mnuMax));
		Assert.Equal(new[] { 10, 50 }, app.shop_price_list.Take(app.mnuMax).Select(p => (int)p));
		Assert.Equal(new[] { "小ドーナッツ", "大ドーナッツ" }, app.menu_one_page_data.Take(app.mnuMax));
		// Selling goods (scr_hensu[287] 2): half the price; a negative price (good 15) is -1, refused.
		app.scr_flg[660 + 15] = 1;
		app.scr_flg[660 + 17] = 3;
		app.scr_hensu[287] = 2;
		Call("shop_menu_make", app, 2, 0);
		Assert.Equal(new short[] { 15, 17 }, app.shop_item_list.Take(app.mnuMax));
		Assert.Equal(new[] { -1, 25 }, app.shop_price_list.Take(app.mnuMax).Select(p => (int)p));
	}

	[Fact]
	public void a_heal_is_the_skill_s_power_plus_the_caster_s_int_and_a_skill_without_power_heals_nothing()
	{
		var app = new gameSystem.GameLib();
		// ヒール (skill 1): power 10; INT 8 gives 18, as the Magic menu's casts show.
		Assert.Equal(18, (int)Call("heel_hp_damage_get", app, 8, 1, 0));
		Assert.Equal(10, (int)Call("heel_hp_damage_get", app, 0, 1, 0));
		Assert.Equal(0, (int)Call("heel_hp_damage_get", app, 8, 0, 0));
	}

	[Fact]
	public void poison_stays_its_first_four_turns_and_wears_off_by_its_eighth()
	{
		var app = new gameSystem.GameLib();
		for (int i = 0; i < 12; i++) {
			app.btl_chr_stat_counter[i] = new sbyte[20];
			app.btl_stat_chk_start_cnt[i] = new sbyte[20];
			app.btl_stat_chk_max_cnt[i] = new sbyte[20];
		}
		app.btl_ply_max = 1;
		// Poisoned as kyoutuu_stat_set does it (flg 9): bit 512, counter slot 1 from 5 to 8.
		app.btl_chr_stat[0] = 512;
		Call("stat_counter_set", app, 0, 1, 5, 8);
		int turn = 1;
		while ((int)Call("stat_counter_reset", app, 0, 1, 512, 0) == 0) turn++;
		Assert.InRange(turn, 5, 8);
		Assert.Equal(0, app.btl_chr_stat[0]);
	}

	[Fact]
	public void an_enemy_takes_the_first_think_row_entry_whose_chance_comes_up_and_a_skill_entry_casts_its_skill()
	{
		var seed = new[] { typeof(gameSystem.GameLib), typeof(int), typeof(int) };
		int skills = 0;
		for (int n = 1; n <= 20; n++) {
			var app = new gameSystem.GameLib();
			Call("app_mem_init", app);
			app.btl_ply_max = 1;
			app.btl_chr_max = 2;
			app.btl_chr_hp[0] = app.btl_chr_hp[1] = 50;
			app.btl_chr_area[1] = 8;
			app.btl_act_que_tbl[0] = 1;
			// Row 1 (毒ヘビ's): 毒牙 (skill 64) at 50 percent, else the plain attack at 100.
			app.btl_mst_thk[0] = 1;
			Game.Call(sys, "set_seed", seed, app, 0, n);
			Call("btl_emy_think", app, 1);
			Assert.Equal((4, 0), ((int)app.btl_pha, (int)app.selUse));
			if (app.btl_effect == 10) {
				Assert.Equal(64, app.skillIdxSta);
				skills++;
			}
			else {
				Assert.Equal((13, 1), (app.btl_effect, (int)app.btl_com_dat));
			}
		}
		Assert.InRange(skills, 4, 16);
	}

	[Fact]
	public void the_quest_log_lists_opened_story_quests_in_its_first_tab_and_sub_quests_in_the_second()
	{
		var app = new gameSystem.GameLib();
		Call("set_quest_list", app, 0);
		Assert.Equal(0, app.have_item_list_max);
		app.scr_flg[400] = 1;
		app.scr_flg[400 + 98] = 2;
		Call("set_quest_list", app, 0);
		Assert.Equal(new short[] { 0 }, app.have_item_list.Take(app.have_item_list_max));
		Call("set_quest_list", app, 1);
		Assert.Equal(new short[] { 98 }, app.have_item_list.Take(app.have_item_list_max));
	}

	[Fact]
	public void a_combo_part_is_taken_only_while_its_cost_fits_in_what_the_limit_leaves()
	{
		// The skill picker (phase 4) of member 0's combo: two ヒール (cost 2 each) of the limit 5.
		var app = new gameSystem.GameLib();
		app.bcombo_menu_pha = 4;
		app.now_max_cost = 5;
		app.bcombo_skl_keep_tbl = new short[] { 1, 1, -1, -1, -1 };
		app.have_item_list[0] = 1;
		app.have_item_list_max = 1;
		app.selSys = 1;
		app.joyTrg = 1024;
		// A third part: 1 left, refused.
		app.selCurPos = 2;
		Call("menu_bcombo_ctrl", app);
		Assert.Equal((4, -1), ((int)app.bcombo_menu_pha, (int)app.bcombo_skl_keep_tbl[2]));
		// In place of the second: its own cost counts as left (3), taken.
		app.bcombo_skl_keep_tbl[1] = 61;
		app.selCurPos = 1;
		Call("menu_bcombo_ctrl", app);
		Assert.Equal((1, 1), ((int)app.bcombo_menu_pha, (int)app.bcombo_skl_keep_tbl[1]));
		Assert.Equal(4, Call("combo_cost_get", app, 0, -1));
	}

	[Fact]
	public void a_fusion_writes_the_new_level_and_experience_caps_a_slot_at_100_and_takes_the_material()
	{
		var app = new gameSystem.GameLib();
		Array.Fill(app.scr_hensu, (short)-1, 1700, 150);
		var para = new[] { typeof(gameSystem.GameLib), typeof(int), typeof(int), typeof(short[]) };
		// The base: level 1, slot 1 of type 1 at 90 %; the material: another weapon 60.
		int b = (int)Game.Call(sys, "add_have_wep_item", para, app, 60, 0, new short[] { 1, 1, 90 });
		int m = (int)Game.Call(sys, "add_have_wep_item", para, app, 60, 0, new short[0]);
		int block = app.scr_hensu[1700 + b] >> 8 & 255;
		app.have_item_list[0] = (short)b;
		app.shop_item_list[0] = (short)m;
		app.shop_buy_num_list[0] = 1;
		app.mnuMax = 1;
		(app.custom_base_lv, app.custom_add_lv) = (1, 2);
		(app.custom_base_exp, app.custom_add_exp, app.custom_sub_exp) = (3, 7, 4);
		app.slot_param_lv[0] = 30;
		Call("custom_end", app, 0);
		Assert.Equal((3, 6, 100), ((int)Call("get_wep_param", app, block, 1), (int)Call("get_wep_param", app, block, 0), (int)Call("get_wep_param", app, block, 2)));
		Assert.Equal(1, Enumerable.Range(1700, 150).Count(i => app.scr_hensu[i] != -1));
	}

	[Fact]
	public void the_pad_keys_reach_their_buttons_through_the_save_slots_and_the_key_table()
	{
		var sel = (bool[])typeof(gameSystem).GetField("icade_button_selected", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys);
		Call("icade_btn_data_init");
		Call("icade_joy_data_work_set");
		long Button(int b, int slot = 0, int type = 0)
		{
			if (slot != 0) Call("icase_joy_act_req", slot, type);
			sel[b] = true;
			var got = (long)Call("icade_joy_data_get", b);
			sel[b] = false;
			return got;
		}
		// The keyboard's A (code 28) and the iCade's K (code 9) are the button of slot 102: select.
		Assert.Equal(9, Call("icade_key_code_idx_get", Call("icade_key_code_tbl_idx_get", 28)));
		Assert.Equal(9, Call("icade_key_code_idx_get", Call("icade_key_code_tbl_idx_get", 9)));
		Assert.Equal(gameSystem._KEY_DIR_SELECT, Button(9));
		// Slot 103 is the back key, 104 the menu key: flags, no bits.
		Assert.Equal(0L, Button(11));
		Assert.True((bool)typeof(gameSystem).GetField("code_escape_on", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys));
		Assert.Equal(0L, Button(4));
		Assert.True((bool)typeof(gameSystem).GetField("code_menu_on", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys));
		// Slots 105-108 act only while their button is on screen: slot 106 is the lantern on the
		// field (type 0) and the target change in battle (type 1).
		Assert.Equal(0L, Button(10));
		Assert.Equal(gameSystem._KEY_DIR_2, Button(10, 106, 0));
		Assert.Equal(gameSystem._KEY_DIR_13, Button(10, 106, 1));
		Assert.Equal(gameSystem._KEY_DIR_SOFT2, Button(8, 105, 0));
		// A swap of two slots swaps the keys' buttons.
		sys.gameLibWork.sys_save[102] = 11;
		sys.gameLibWork.sys_save[103] = 9;
		Call("icade_joy_data_work_set");
		Assert.Equal(gameSystem._KEY_DIR_SELECT, Button(11));
		Assert.Equal(11, Call("icade_key_code_idx_get", Call("icade_key_code_tbl_idx_get", 28)));
		Call("icade_btn_data_init");
		Call("icade_joy_data_work_set");
	}
	[Fact]
	public void a_play_counter_stops_at_its_cap_and_earns_its_trophy_at_its_count()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-gc-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(dir);
		Game.Set(sys, "mem_path", dir);
		var app = sys.gameLibWork;
		var got = (sbyte[])typeof(gameSystem).GetField("game_center_save", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys);
		Array.Clear(got);
		// Steps (two shorts): 9998 + 1 earns nothing, one more reaches 10000 and trophy 0.
		Call("sint_set", app, app.scr_hensu, 1097, 9998);
		Call("Update_Counter", app, 1097, 1L);
		Assert.Equal(0, got[0] & 1);
		Call("Update_Counter", app, 1097, 1L);
		Assert.Equal(10000, Call("sint_get", app, app.scr_hensu, 1097));
		Assert.Equal(1, got[0] & 1);
		Call("Update_Counter", app, 1097, 200000000L);
		Assert.Equal(99999999, Call("sint_get", app, app.scr_hensu, 1097));
		// Chests (one short): the first earns trophy 2, not trophy 1 (ten); the count stops at 32767.
		app.scr_hensu[1105] = 0;
		Call("Update_Counter", app, 1105, 1L);
		Assert.Equal(4, got[0] & 6);
		Call("Update_Counter", app, 1105, 40000L);
		Assert.Equal(32767, app.scr_hensu[1105]);
		Assert.Equal(6, got[0] & 6);
		// Kept for the sign-in service: the file that game_center_data_load reads back.
		Assert.Equal(7, File.ReadAllBytes(dir + "gc_save")[0]);
	}

	[Fact]
	public void a_plain_hit_is_the_attack_squared_over_the_defence_less_its_rows_and_halved_on_a_defender()
	{
		var app = new gameSystem.GameLib();
		Call("app_mem_init", app);
		(app.btl_ply_max, app.btl_chr_max, app.leader_kouka, app.btl_com_dat) = (1, 2, -1, 1);
		// 30 * 30 / 100 = 9, too small for the tenth's spread either way.
		app.btl_chr_str[0] = app.btl_chr_str[1] = 30;
		app.btl_chr_def[0] = app.btl_chr_def[1] = 100;
		Assert.Equal(9, Call("btl_damage_get", app, 0, 1, 0));
		// The attacker in row 1 loses a quarter, a target in row 2 a third more: 9, 7, 5.
		app.btl_chr_pos[0] = 1;
		app.btl_chr_pos[1] = 2;
		Assert.Equal(5, Call("btl_damage_get", app, 0, 1, 0));
		// A party member defending (flag bit 1) takes half: 9 >> 1, with the enemy's row 2 and the
		// member's row 1 cutting 9 to 6 and 5 before it.
		app.btl_chr_flg[0] = 1;
		Assert.Equal(2, Call("btl_damage_get", app, 1, 0, 0));
	}

	[Fact]
	public void experience_reaching_the_next_level_s_need_raises_the_level_and_one_short_does_not()
	{
		var app = new gameSystem.GameLib();
		Call("app_mem_init", app);
		Call("game_data_init", app);
		// Member 0 at level slot 1 needs ply_next_lv[1] (30): 29 leaves 1 to go, the 30th levels up
		// and adds level 2's need (70).
		Assert.Equal(30, Call("sint_get", app, app.scr_hensu, 746));
		Assert.Equal(0, Call("exp_dat_set", app, 0, 29));
		Assert.Equal(1, Call("exp_dat_set", app, 0, 1));
		Assert.Equal(70, Call("sint_get", app, app.scr_hensu, 746));
		// The results then raise the level and build its stats from stat_tbl's row 2 at
		// lvup_par_tbl's percent: at 150 % technic 14 becomes 21, defence 10 becomes 15.
		var par = (int[])typeof(gameSystem).GetField("lvup_par_tbl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys);
		app.scr_hensu[738]++;
		par[0] = 150;
		try { Call("lvup_dat_set", app, 0, 1); } finally { par[0] = 100; }
		Assert.Equal((21, 15), (app.scr_hensu[418], app.scr_hensu[498]));
		Assert.Equal(70, Call("sint_get", app, app.scr_hensu, 746));
	}

	[Fact]
	public void every_chest_from_263_to_268_rolls_its_loot_a_good_of_its_row_a_weapon_or_none()
	{
		var app = new gameSystem.GameLib();
		Call("app_mem_init", app);
		Game.Call(sys, "set_seed", new[] { typeof(gameSystem.GameLib), typeof(int), typeof(int) }, app, 0, 1234);
		app.btl_ply_max = 1;
		var rows = (short[][])typeof(gameSystem).GetField("takara_tbl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sys);
		for (int no = 263; no < 269; no++)
			for (int roll = 0; roll < 40; roll++)
			{
				app.btl_emy_no[0] = (short)no;
				Call("get_kibako_item_set", app, 0);
				int got = app.takara_item_idx[0];
				Assert.True(got == -1 || (got >= 60 && got < 172) || rows[no - 263].Where((v, i) => i % 2 == 0).Contains((short)got), $"chest {no}: {got}");
			}
	}

	[Fact]
	public void an_escape_succeeds_only_where_the_battle_allows_it_else_the_party_is_cut_off_and_loses_its_turn()
	{
		var app = new gameSystem.GameLib();
		Call("app_mem_init", app);
		(app.btl_ply_max, app.btl_chr_max) = (1, 2);
		app.btl_act_que_tbl[1] = 1;
		app.scr_hensu[270] = -1;
		// Cut off (btl_esc_flg clear): its message's time (30 + 5) less one, 34 ticks, then phase
		// 5 and the marks cleared.
		Call("btl_escape_set", app, 0);
		Assert.Equal((16, 34), (app.btl_chr_flg[0], (int)app.btlaniTime));
		for (int t = 1; t < 34; t++) Call("btl_escape_set", app, 0);
		Assert.NotEqual(5, (int)app.btl_pha);
		Call("btl_escape_set", app, 0);
		Assert.Equal((5, 0), ((int)app.btl_pha, app.btl_chr_flg[0]));
		// Allowed: the rewards are gone, the battle is over after the 24 ticks' fade.
		app.btl_esc_flg = true;
		app.btl_get_exp = 100;
		Call("btl_escape_set", app, 0);
		Assert.Equal((8, 24, 0, false), (app.btl_chr_flg[0], (int)app.btlaniTime, (int)app.btl_get_exp, app.battle_flg));
	}

	[Fact]
	public void a_formation_drop_swaps_the_two_places_and_the_rows_only_where_the_target_row_is_taken()
	{
		var app = new gameSystem.GameLib();
		// Members 0 and 1 in places 0 and 1, both in the front row (scr_hensu 538 + member).
		(app.scr_hensu[269], app.scr_hensu[270], app.scr_hensu[271]) = (0, 1, -1);
		app.player_max = 2;
		app.selCurPos = -1;
		// The keys are 14 + place * 2 + row: hold place 0, drop it on place 1's back row.
		void Tap(int key) { app.joyTrg = 1L << key; Call("menu_narabi_ctrl", app); }
		Tap(14);
		Tap(17);
		// Place 1's member stood in the front: only the held one moves to the back.
		Assert.Equal((1, 0, 1, 0), (app.scr_hensu[269], app.scr_hensu[270], app.scr_hensu[538], app.scr_hensu[539]));
		// Again: member 0 now holds place 1's back row, so the two swap rows as well.
		Tap(14);
		Tap(17);
		Assert.Equal((0, 1, 0, 1), (app.scr_hensu[269], app.scr_hensu[270], app.scr_hensu[538], app.scr_hensu[539]));
	}

	[Fact]
	public void each_vehicle_keeps_its_place_and_its_world_flag_in_its_own_slots()
	{
		var app = new gameSystem.GameLib();
		// Ship (0), airship (1), rikka (2): x and y in scr_hensu, the facing in scr_flg, the slots
		// that the field writes beside each set (253/254 and KEY_DIR_25 the ship's).
		var slots = new[] { (253, 254, 39), (93, 94, 40), (95, 96, 31) };
		for (int r = 0; r < 3; r++) {
			Call("world_ride_pos_set", app, r, 0, 600 + r);
			Call("world_ride_pos_set", app, r, 1, 700 + r);
			Call("world_ride_pos_set", app, r, 2, r + 1);
		}
		for (int r = 0; r < 3; r++) {
			var (x, y, m) = slots[r];
			Assert.Equal((600 + r, 700 + r, r + 1), ((int)app.scr_hensu[x], (int)app.scr_hensu[y], (int)app.scr_flg[m]));
			Assert.Equal((short)(700 + r), Call("world_ride_pos_get", app, r, 1));
		}
		// The flags (1 ship, 2 airship, 3 rikka; 0 the world map button): scr_flg 54, 58, 65, 138.
		foreach (var (ride, flg) in new[] { (0, 138), (1, 54), (2, 58), (3, 65) }) {
			Call("world_flg_ride_map_set", app, ride, 1);
			Assert.Equal(1, app.scr_flg[flg]);
			Assert.Equal(1, Call("world_flg_ride_map_get", app, ride));
		}
	}
	[Fact]
	public void a_draw_costs_its_story_stage_s_price_is_refused_below_it_a_ticket_s_draw_takes_a_ticket_and_the_seeds_cost_their_own()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-draw-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(dir);
		Game.Set(sys, "mem_path", dir);
		var app = new gameSystem.GameLib();
		Call("app_mem_init", app);
		Array.Fill(app.scr_hensu, (short)-1, 1700, 150);
		// The draw's tier page after the save (selItm 7), confirmed: the stage follows the story (scr_hensu[21]).
		void Confirm(int story, int balance)
		{
			(app.kakin_shop_flg, app.selSys, app.selGrp, app.kakin_gatya_mode, app.selItm) = (1, 1, 1, 0, 7);
			(app.kakin_gatya_flg, app.gatya_event_flg, app.genFlg, app.selOdr, app.dialogFlg) = (2, 0, 0, 0, 0);
			app.scr_hensu[21] = (short)story;
			Call("sint_set", app, app.kakin_hensu, 0, balance);
			app.joyTrg = gameSystem._KEY_DIR_SELECT;
			Call("kakin_chk_ctrl", app);
		}
		Confirm(49, 100);
		Assert.Equal((0, 1, 0), (app.selOpt, app.genFlg, app.dialogFlg));
		Confirm(50, 199);
		Assert.Equal((1, 0, 4), (app.selOpt, app.genFlg, app.dialogFlg));
		Assert.Equal("【武器選抜】１回で２００ＡＣＰ必要です。", app.diaSubStr);
		Confirm(210, 300);
		Assert.Equal((2, 1), (app.selOpt, app.genFlg));
		// The draw itself takes that price and gives a weapon; a ticket's draw takes the ticket and no points.
		var play = typeof(gameSystem).GetMethod("gatya_play", BindingFlags.Instance | BindingFlags.NonPublic);
		var args = new object[] { app, (byte)2, 0, false };
		play.Invoke(sys, args);
		Assert.Equal(0, Call("sint_get", app, app.kakin_hensu, 0));
		Assert.Equal(1, Enumerable.Range(1700, 150).Count(i => app.scr_hensu[i] != -1));
		Call("sint_set", app, app.kakin_hensu, 0, 50);
		app.item_chk_cnt = 2;
		Call("item_chk", app, 304, 1);
		var tickets = (int)Call("get_have_item_num", app, 304, 0);
		args = new object[] { app, (byte)1, 0, false };
		play.Invoke(sys, args);
		Assert.Equal((tickets - 1, 50), ((int)Call("get_have_item_num", app, 304, 0), (int)Call("sint_get", app, app.kakin_hensu, 0)));
		Assert.Equal(2, Enumerable.Range(1700, 150).Count(i => app.scr_hensu[i] != -1));
		// The seeds' draw costs its own price, [3], and gives a set of fifteen goods.
		int Goods() => (int)Call("get_have_item_num", app, 16, 0) + (int)Call("get_have_item_num", app, 17, 0);
		var goods = Goods();
		app.kakin_gatya_mode = 1;
		Call("sint_set", app, app.kakin_hensu, 0, 100);
		play.Invoke(sys, new object[] { app, (byte)2, 0, false });
		Assert.Equal((0, goods + 15), ((int)Call("sint_get", app, app.kakin_hensu, 0), Goods()));
	}
}

static class Game
{
	public static void Set(object target, string field, object value) =>
		typeof(gameSystem).GetField(field, All).SetValue(target, Convert.ChangeType(value, typeof(gameSystem).GetField(field, All).FieldType));

	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	public static object Call(object target, string name, params object[] args)
	{
		foreach (var m in typeof(gameSystem).GetMethods(All))
			if (m.Name == name && m.GetParameters().Length == args.Length)
				return Invoke(m, target, args);
		throw new MissingMethodException(name);
	}

	public static object Call(object target, string name, Type[] types, params object[] args) =>
		Invoke(typeof(gameSystem).GetMethod(name, All, null, types, null), target, args);

	static object Invoke(MethodInfo m, object target, object[] args)
	{
		try { return m.Invoke(target, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}
}
