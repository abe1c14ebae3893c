using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// J01: the program starts as its users start it, through the game's own start code.
public class Start
{
	static string Script(string name) => Path.Combine(AppContext.BaseDirectory, "scripts", name);

	/// <summary>A phone with nothing saved yet: its storage is a new folder.</summary>
	static void NewPhone()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Binding.mem_path = Path.Combine(dir, "mem") + "/";
		Binding.sdcard_path = Path.Combine(dir, "sdcard") + "/";
		Directory.CreateDirectory(Binding.mem_path);
		Directory.CreateDirectory(Binding.sdcard_path);
	}

	static (int frame, string text)[] Run(int frames, string script) => Host.Run(frames, File.ReadAllLines(Script(script))).ToArray();

	[Fact]
	public void J01_first_start_downloads_the_data_and_reaches_the_title_menu_and_a_second_start_skips_the_consent()
	{
		NewPhone();
		var screens = Run(400, "title.txt");
		Assert.Contains(screens, s => s.text.StartsWith("ゲームの遊び方"));
		Assert.Contains(screens, s => s.text.Contains("送ってもよろしいですか？"));
		Assert.Contains(screens, s => s.text.StartsWith("データのダウンロードが終了しました。"));
		var title = screens.Last().text;
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", title);
		Assert.Contains("ＣＯＵＮＴＩＮＵＥ", title);
		Assert.Contains("ＬＯＡＤ　ＧＡＭＥ", title);
		// The title asks the sound driver for its music.
		Assert.Equal(0, Slb.SndDrv.play_no[Slb.AudioTable.CH_BGM]);
		// The data and its hash landed on the chosen storage.
		Assert.True(File.Exists(Binding.sdcard_path + "data00.bin"));
		Assert.Equal(16, new FileInfo(Binding.sdcard_path + "data00_hs.bin").Length);

		var again = Run(300, "second-start.txt");
		Assert.DoesNotContain(again, s => s.text != null && (s.text.Contains("送ってもよろしいですか？") || s.text.Contains("ダウンロードします")));
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", again.Last().text);
	}

	[Fact]
	public void J01_data_already_on_the_phone_is_checked_against_the_server_and_kept()
	{
		NewPhone();
		Run(400, "title.txt");
		// The system save is lost, the downloaded data stays: the data is checked, not fetched again.
		File.Delete(Binding.mem_path + "savedata0");
		var screens = Host.Run(400, new[] { "120 tap 480 320", "150 tap 480 570", "300 tap 480 320" }).ToArray();
		Assert.Contains(screens, s => s.text.StartsWith("外部データのバージョンをチェックしています。(1/1)"));
		Assert.DoesNotContain(screens, s => s.text.Contains("ファイルをダウンロードしています"));
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", screens.Last().text);
	}

	[Fact]
	public void J01_cancelling_the_first_download_says_so_and_quits()
	{
		NewPhone();
		var screens = Run(300, "cancel-download.txt");
		Assert.Contains(screens, s => s.text != null && s.text.StartsWith("キャンセルしました。アプリを終了します。"));
		Assert.Null(screens.Last().text);
		Assert.False(File.Exists(Binding.sdcard_path + "data00.bin"));
	}

	[Fact]
	public void J02_help_shows_topics_and_a_page_option_keeps_a_change_and_the_top_buttons_reach_the_plugin()
	{
		NewPhone();
		var help = Run(660, "help.txt");
		Assert.Contains(help, s => s.text.StartsWith("主人公の歩かせ方です。\n方向キーやパッドで歩きます。\n歩く   話す\n"));
		// The page of 話す, scrolled to its last line.
		Assert.Contains(help, s => s.text.StartsWith("町の人に向かって歩き、\nぶつかると話しかけます。"));
		Assert.Contains(help, s => s.text.Contains("オプションの「メッセージの速さ」で\n変更できます。"));
		Assert.Contains("ＨＥＬＰ   ＯＰＴＩＯＮ", help.Last().text);

		NewPhone();
		var option = Run(620, "option.txt");
		Assert.Contains(option, s => s.text.StartsWith("ＢＧＭの音量を変更します。"));
		Assert.Contains(option, s => s.text.Contains("メッセージの速さ   一瞬"));
		Assert.Contains("ＨＥＬＰ   ＯＰＴＩＯＮ", option.Last().text);
		Assert.Equal(2, File.ReadAllBytes(Binding.mem_path + "savedata0")[6]);
		var again = Run(360, "option-again.txt");
		Assert.Contains(again, s => s.text.Contains("メッセージの速さ   一瞬"));

		NewPhone();
		Binding.requests.Clear();
		var contact = Run(560, "contact.txt");
		Assert.Contains(Binding.requests, r => r.StartsWith("otoiawase_req "));
		Assert.Contains(Binding.requests, r => r.StartsWith("jump_web_page2 "));
		Assert.Contains("ＨＥＬＰ   ＯＰＴＩＯＮ", contact.Last().text);
	}

	static gameSystem.GameLib Game => Glb.Wk.game_system.gameLibWork;

	[Fact]
	public void J03_new_game_leads_through_the_difficulty_the_prologue_and_the_name_to_the_first_town()
	{
		NewPhone();
		var screens = Run(1400, "new-game.txt");
		Assert.Contains(screens, s => s.text.Contains("難易度を選択してください。"));
		Assert.Contains(screens, s => s.text.Contains("海辺の小さな町に、一人の旅人がたどり着いた。"));
		Assert.Contains(screens, s => s.text.StartsWith("名前を入力してください\nあか\n"));
		Assert.Contains(screens, s => s.text.StartsWith("あか。そうだ、それが自分の名前だ。"));
		Assert.Contains(screens, s => s.text == "ミナトの町");
		Assert.Equal("あか", Game.ply_name_tbl[0]);
		Assert.Equal(1, Game.scr_flg[140]);
		Assert.Equal(1, Game.scr_hensu[299]);
	}

	[Fact]
	public void J03_an_empty_name_is_refused()
	{
		NewPhone();
		var script = File.ReadAllLines(Script("new-game.txt")).Where(l => !l.StartsWith("104") && !l.StartsWith("105")).Take(18).Append("1060 tap 684 587");
		var screens = Host.Run(1200, script).ToArray();
		Assert.StartsWith("名前を入力してください\nあ", screens.Last().text);
		Assert.Equal("キャラ１", Game.ply_name_tbl[0]);
	}

	[Fact]
	public void J05_the_leader_walks_round_the_wall_to_a_tapped_cell_onto_the_field_and_back()
	{
		NewPhone();
		var screens = Run(1900, "walk.txt");
		// The tapped cell (15, 11) lies beyond the wall of column 12, on the gate's row: the key that
		// follows reaches the gate only from there, and the gate leads onto the field.
		Assert.Contains(screens, s => s.text == "西の草原");
		// One step back west: the town again, inside its gate, the view held at the map's right edge.
		Assert.Equal(1, Game.scr_hensu[299]);
		Assert.Equal((1440, 660), ((int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
		Assert.Equal(26 * 60 - 960, Game.scr_x);
	}

	[Fact]
	public void J06_the_girl_asks_and_each_answer_has_its_reply_and_is_remembered()
	{
		NewPhone();
		var yes = Host.Run(2050, File.ReadAllLines(Script("talk-yes.txt"))).Select(s => (s.frame, s.text, x: (int)Game.gchr_x[Game.plyIdx])).ToArray();
		Assert.Contains(yes, s => s.text.StartsWith("町の娘\nようこそ、ミナトの町へ！\n見かけない顔ね。旅の人？"));
		// Her quest's top message (%T): at the top of the map for its 120 frames while the leader walks a cell left, then gone.
		var top = Array.FindIndex(yes, s => s.text == "新しいクエスト「西の草原へ」を受けた！");
		Assert.Equal((480, 120, "", 420), (yes[top].x, yes[top + 1].frame - yes[top].frame, yes[top + 1].text, yes[top + 1].x));
		Assert.Contains(yes, s => s.text.StartsWith("はい\nいいえ"));
		Assert.Contains(yes, s => s.text.Contains("ありがとう！　気をつけてね。"));
		Assert.Contains(yes, s => s.text.EndsWith("また会えたね。\n草原はどうだった？"));
		Assert.Equal((1, 0), (Game.scr_flg[102], Game.scr_flg[103]));
		// The message history lists the lines shown, the opening's first.
		var history = yes.Last().text.Split('\n');
		Assert.Equal("……気がつくと、見知らぬ草原に立っていた。", history[0]);
		Assert.Contains("ありがとう！　気をつけてね。", history);

		NewPhone();
		var no = Run(2050, "talk-no.txt");
		Assert.Contains(no, s => s.text.Contains("そう……。無理はしないでね。"));
		Assert.DoesNotContain(no, s => s.text.Contains("ありがとう！"));
		Assert.Contains(no, s => s.text.EndsWith("気が変わったら、また声をかけてね。"));
		Assert.Equal((0, 1), (Game.scr_flg[102], Game.scr_flg[103]));
	}

	[Fact]
	public void J04_continue_and_load_bring_the_saved_game_back_to_its_map_and_place()
	{
		NewPhone();
		Run(1850, "walk.txt");
		// Only the quick save exists: LOAD GAME is greyed and a tap on it opens nothing.
		var refused = Host.Run(300, new[] { "150 tap 480 320", "200 tap 803 434", "220 tap 803 434" }).ToArray();
		Assert.DoesNotContain(refused, s => s.text.Contains("ロードをする"));
		Assert.Equal(7, Game.gamPha);
		var screens = Run(400, "continue.txt");
		Assert.Contains(screens, s => s.text == "ミナトの町");
		Assert.Equal(1, Game.scr_hensu[299]);
		Assert.Equal((1440, 660), ((int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
		Assert.Equal("あか", Game.ply_name_tbl[0]);

		NewPhone();
		Run(1650, "save.txt");
		var loaded = Run(800, "load.txt");
		Assert.Contains(loaded, s => s.text.Contains("ロードをする"));
		Assert.Contains(loaded, s => s.text == "ミナトの町");
		// The girl stands only in the town: her talk starts.
		Assert.EndsWith("見かけない顔ね。旅の人？", loaded.Last().text);
	}

	[Fact]
	public void J17_the_menus_on_the_map_save_and_load_the_game_open_help_and_options_and_go_back_to_the_title()
	{
		NewPhone();
		var save = Run(1650, "save.txt");
		Assert.Contains(save, s => s.text.Contains("セーブをする"));
		Assert.Contains(save, s => s.text.Contains("データ．１にセーブしました｡"));
		Assert.Equal(10000, new FileInfo(Binding.mem_path + "savedata2").Length);

		var load = Run(900, "load-in-game.txt");
		int list = Array.FindIndex(load, s => s.text.Contains("ロードをする"));
		Assert.True(list > 0);
		// The slot's map loads again after the list, and the menu is closed.
		Assert.Contains(load.Skip(list), s => s.text == "Ｎｏｗ Ｌｏａｄｉｎｇ");
		Assert.Equal((13, 0, 1), (Game.gamPha, Game.mnuFlg, (int)Game.scr_hensu[299]));

		var menus = Run(1800, "system.txt");
		Assert.Contains(menus, s => s.text.Contains("歩く   話す"));
		Assert.Contains(menus, s => s.text.Contains("ＢＧＭの音量"));
		Assert.Contains(menus, s => s.text.StartsWith("タイトル画面に戻りますか？"));
		Assert.Equal(7, Game.gamPha);
	}

	/// <summary>The weapons in the store (scr_hensu[1700..1849], -1 a free slot).</summary>
	static int WeaponsHeld() => Enumerable.Range(1700, 150).Count(i => Game.scr_hensu[i] != -1);

	[Fact]
	public void J09_the_shopkeeper_sells_goods_buys_goods_and_a_weapon_and_refuses_what_cannot_be_sold()
	{
		NewPhone();
		var screens = Run(3350, "shop.txt");
		Assert.Contains(screens, s => s.text.Contains("小ドーナッツ   １０Ｇ   大ドーナッツ   ５０Ｇ"));
		// The roll: the most that 300 G pays (6) above the cursor's 1 (50 G), then 2 and 3.
		Assert.Contains(screens, s => s.text.StartsWith("６\n１   ＨＰを１００回復する。\n２   いくつ購入しますか？\n小ド３") && s.text.Contains("合計金額\n５０Ｇ"));
		// The row of 3 tapped: three 大ドーナッツ, 300 G less 150; the cursor's row: one 小ドーナッツ, 10 G less.
		var bought = screens.Where(s => s.text.Contains("購入しました。")).Select(s => s.text).ToArray();
		Assert.Equal(2, bought.Length);
		Assert.Contains("所持数   ２   所持数   ４\n購入しました。\n所持金   １５０Ｇ", bought[0]);
		Assert.Contains("所持数   ３   所持数   ４\n購入しました。\n所持金   １４０Ｇ", bought[1]);
		Assert.Contains(screens, s => s.text.Contains("このアイテムは売却できません！"));
		// A good sold for half its price (5 G), a weapon for half of 100.
		Assert.Equal(2, screens.Count(s => s.text.Contains("売却しました。")));
		Assert.Contains(screens, s => s.text.Contains("売却しました。") && s.text.Contains("所持金   １４５Ｇ"));
		Assert.Contains(screens, s => s.text.Contains("売却しました。") && s.text.Contains("所持金   １９５Ｇ"));
		Assert.Equal(195, Game.scr_hensu[308]);
		Assert.Equal((2, 4, 1), (Game.scr_flg[660 + 16], Game.scr_flg[660 + 17], Game.scr_flg[660 + 15]));
		Assert.Equal(2, WeaponsHeld());
		// The shop is left and the event is over.
		Assert.Equal((0, 0, 0), (Game.scr_hensu[301], Game.scr_hensu[3], (int)Game.scr_flg[22]));
	}

	[Fact]
	public void J10_a_healing_good_raises_hp_until_it_is_used_up_full_hp_is_refused_and_a_weapon_is_discarded()
	{
		NewPhone();
		var screens = Run(2600, "items.txt");
		Assert.Contains(screens, s => s.text.StartsWith("食べられない硬い飴。\nげんこつ飴   １   小ドーナッツ   ２\n大ドーナッツ   １"));
		// HP 12, then 42 with one 小ドーナッツ left, then 52 (the most) and none left.
		Assert.Contains(screens, s => s.text.Contains("小ドーナッツ   １") && s.text.Contains("ＨＰ   ４２"));
		Assert.Contains(screens, s => s.text.Contains("小ドーナッツを使い切りました｡") && s.text.Contains("ＨＰ   ５２"));
		Assert.Contains(screens, s => s.text.Contains("すでに最大値なので使用できません！"));
		Assert.Contains(screens, s => s.text.Contains("武器を捨てました。"));
		// The refusal lies over the weapon rows: the screen reader reads their glyphs interleaved.
		Assert.Contains(screens, s => s.text.Contains("イテムは捨てられませ"));
		Assert.Equal(52, Game.scr_hensu[394]);
		Assert.Equal((0, 1), (Game.scr_flg[660 + 16], Game.scr_flg[660 + 17]));
		Assert.Equal(2, WeaponsHeld());
	}

	[Fact]
	public void J11_the_armour_taken_off_and_put_on_again_moves_def_by_its_value_and_status_shows_its_pages()
	{
		NewPhone();
		var screens = Run(2650, "equip.txt");
		Assert.Contains(screens, s => s.text.Contains("ＡＴＫ   １８   ＤＥＦ   １１") && s.text.Contains("武器"));
		Assert.Contains(screens, s => s.text.Contains("装備を外す"));
		// DEF 11 with the armour of DEF 5 (amr_def_tbl), 6 without it, 11 again.
		var off = Array.FindIndex(screens, s => s.text.Contains("ＤＥＦ   ６   "));
		Assert.True(off > 0);
		Assert.Contains(screens.Skip(off), s => s.text.Contains("ＡＴＫ   １８   ＤＥＦ   １１   "));
		Assert.Equal(172, Game.scr_hensu[522]);
		Assert.Equal(0, Game.scr_flg[660 + 172]);
		// The starting weapon taken off (ATK 18 to 8) is stored beside the welcome's; put on again: ATK 18.
		var wep = Array.FindIndex(screens, s => s.text.StartsWith("何も装備されていません。") && s.text.Contains("ＡＴＫ   ８   "));
		Assert.True(wep > 0);
		Assert.Contains(screens.Skip(wep), s => s.text.Contains("偽ノア通行証Ｍ２   偽ノア通行証Ｍ２\n偽ノア通行証Ｍ２   偽ノア通行証Ｎ２"));
		Assert.Contains(screens.Skip(wep), s => s.text.Contains("ＡＴＫ   １８   ＤＥＦ   １１   "));
		Assert.Equal((60, 3), (Game.scr_hensu[514], WeaponsHeld()));
		// Status: the first page, the profile page and the trust page.
		Assert.Contains(screens, s => s.text.Contains("Ｌｖ   ２\nＮＥＸＴ   ３０") && s.text.Contains("ＤＥＦ   １１"));
		Assert.Contains(screens, s => s.text.Contains("◆出身"));
		Assert.Contains(screens, s => s.text.StartsWith("あか\nトラストチャージ"));
	}

	[Fact]
	public void J18_walking_in_the_field_s_encounter_area_starts_a_battle_that_an_attack_wins()
	{
		NewPhone();
		var screens = Run(1925, "battle.txt");
		Assert.Contains(screens, s => s.text == "西の草原");
		// The party's turn: its status and the semi-auto line of its command.
		Assert.Contains(screens, s => s.text.StartsWith("ＨＰ   ５２\nＭＰ   １１\nＢＧ   ３\n通常攻撃"));
		// The field's group, one or two of monster 30 from set1_022 (HP 200 a piece, x100 below id 30 only).
		Assert.Equal(34, Game.gamPha);
		Assert.Equal(30, Game.now_monster_group_tbl[0]);
		Assert.Equal(200, Game.btl_chr_hp_max[Game.btl_ply_max]);
		// Attack, the back key: the commands again (no title prompt); the Attack window opened the
		// enemy target (phase 7).
		var again = Array.FindIndex(screens, s => s.frame >= 1880 && s.text.Contains("通常攻撃"));
		Assert.True(again > 0 && screens[again - 1].text.StartsWith("ＨＰ   ５２\nＭＰ   １１\nＢＧ   ３\n1%"));
		Assert.DoesNotContain(screens, s => s.text.Contains("タイトルに戻りますか？"));
		Assert.Equal(7, Game.btl_pha);
		Assert.Equal(1, Game.btl_com_dat);

		// The enemy tapped: the attack fells it, the results, and the field again with what was won.
		NewPhone();
		var won = Run(2500, "battle.txt");
		// The monster stands the first attack and strikes back from its think row: the party's HP
		// falls, and the party's command line comes again for a second turn.
		var hit = Array.FindIndex(won, s => s.text.StartsWith("ＨＰ   ４６\nＭＰ   １１\nＢＧ   ３"));
		Assert.True(hit > 0);
		Assert.Contains(won.Skip(hit), s => s.text.Contains("通常攻撃"));
		// The results: 40 EXP passes the 30 to the next level, the level up restores HP, and the
		// level teaches the sword's first skill.
		Assert.Contains(won, s => s.text.StartsWith("ＲＥＳＵＬＴ ＥＸＰ   ４０"));
		Assert.Contains(won, s => s.text.Contains("あか   Ｌｖ． ３ ＮＥＸＴ   ６０") && s.text.Contains("レベルＵＰ！   ＨＰ ６４"));
		Assert.Contains(won, s => s.text.Contains("疾") && s.text.Contains("風斬りを習得！"));
		Assert.Equal(2, (int)Game.scr_hensu[738]);

		// Defend: the enemy's blow is halved (6 to 3), the party's next turn shows the kept command
		// 防御; a ヒール that turn ends the defence: the next blow is whole (ＨＰ ５２ to ４６), and
		// the battle goes on to a win.
		NewPhone();
		var defend = Run(2500, "defend.txt");
		var guard = Array.FindIndex(defend, s => s.text.StartsWith("ＨＰ   ４９\nＭＰ   １１\nＢＧ   ３\n防御"));
		var whole = Array.FindIndex(defend, s => s.text.StartsWith("ＨＰ   ４６\nＭＰ   ８\n"));
		Assert.True(guard > 0 && whole > guard);
		Assert.Contains(defend.Skip(guard), s => s.text.Contains("通常攻撃"));
		Assert.Contains(defend.Skip(guard), s => s.text.StartsWith("ＲＥＳＵＬＴ ＥＸＰ   ４０"));
		Assert.Equal(13, Game.gamPha);
		Assert.Equal((13, 2), (Game.gamPha, (int)Game.scr_hensu[299]));
		Assert.Equal(300 + 5, (int)global::Game.Call(Glb.Wk.game_system, "sint_get", Game, Game.scr_hensu, 308));

		// Item: after the shopkeeper's welcome (HP 12) the same encounter; the Item window lists the
		// goods, a 小ドーナッツ on the hero (phase 6) heals 30 (ＨＰ １２ to ４２), one of the two is left,
		// and the party's next turn shows the kept command 小ドーナッツ. After Defends (ＨＰ ２１) the last
		// 小ドーナッツ is the one named in the log and heals 30; the 大ドーナッツ stays.
		NewPhone();
		var item = Run(3800, "battle-item.txt");
		var list = Array.FindIndex(item, s => s.text.StartsWith("ＨＰ   １２\nＭＰ   １１\nＢＧ   ３\n") && s.text.Contains("げんこつ飴   １   小ドーナッツ   ２"));
		Assert.True(list > 0);
		var healed = Array.FindIndex(item, s => s.text.StartsWith("ＨＰ   ４２\nＭＰ   １１\nＢＧ   ３\n小ドーナッツ"));
		Assert.True(healed > list);
		Assert.Contains(item.Skip(healed), s => s.text.StartsWith("ＨＰ   ３６\nＭＰ   １１\nＢＧ   ３\n小ドーナッツ"));
		var last = Array.FindIndex(item, s => s.text.StartsWith("ＨＰ   ２１\nＭＰ   １１\nＢＧ   ５\n小ドーナッツ"));
		Assert.True(last > healed && item[last + 1].text.StartsWith("ＨＰ   ５１\nＭＰ   １１\nＢＧ   ５\n小ドーナッツ"));
		Assert.Equal((0, 1), ((int)Game.scr_flg[660 + 16], (int)Game.scr_flg[660 + 17]));

		// Skill (the Magic window): ヒール on the hero heals power 10 + INT 8 for 3 MP; twice more by
		// the semi-auto window (the kept command); with 2 MP left a fourth is refused: the list
		// stays (phase 9), no target is asked for.
		NewPhone();
		var skill = Run(3650, "skill.txt");
		var magic = Array.FindIndex(skill, s => s.text.Contains("ヒール   ＭＰ ３"));
		var back = Array.FindIndex(skill, magic, s => s.text.Contains("\n通常攻撃\n"));
		var heal = Array.FindIndex(skill, s => s.text.StartsWith("ＨＰ   ３０\nＭＰ   ８\nＢＧ   ３\nヒール"));
		Assert.True(magic > 0 && back > magic && heal > back);
		Assert.Contains(skill.Skip(heal), s => s.text.StartsWith("ＨＰ   ５２\nＭＰ   ２"));
		Assert.Contains("ヒール   ＭＰ ３", skill.Last().text);
		Assert.Equal((9, 2), ((int)Game.btl_pha, Game.btl_chr_sp[0]));

		// The Skill window: at Lv. 3 its list holds 疾風斬り; three of them (two by the semi-auto
		// window, the kept command 1 with skill 61) fell the second battle's 毒ヘビ.
		NewPhone();
		var weapon = Run(3050, "weapon-skill.txt");
		var listed = Array.FindIndex(weapon, s => s.text.Contains("疾風斬り   ＢＧ ０"));
		Assert.True(listed > 0);
		Assert.Contains(weapon.Skip(listed), s => s.text.StartsWith("ＲＥＳＵＬＴ ＥＸＰ   ３０"));
		Assert.Equal((1, 61), ((int)Game.scr_hensu[984], (int)Game.scr_hensu[992]));
	}

	[Fact]
	public void J12_heal_refuses_full_hp_raises_hp_by_power_and_int_spends_mp_and_is_refused_without_mp()
	{
		NewPhone();
		var screens = Run(2500, "magic.txt");
		// The hero's list: ヒール and its cost; at full HP it is refused and nothing is spent.
		Assert.Contains(screens, s => s.text.StartsWith("味方ひとりのＨＰを回復する。\n消費ＭＰ３\nヒール   ＭＰ ３"));
		Assert.Contains(screens, s => s.text.Contains("すでに最大値なので使用できません！") && s.text.Contains("ＨＰ   ５２\nＭＰ   １１"));
		// Hurt: 10 + INT 8 a cast, 3 MP each, capped at the most.
		Assert.Contains(screens, s => s.text.Contains("ＨＰ   ３０\nＭＰ   ８"));
		Assert.Contains(screens, s => s.text.Contains("ＨＰ   ４８\nＭＰ   ５"));
		Assert.Contains(screens, s => s.text.Contains("ＭＰが足りなくなりました。") && s.text.Contains("ＨＰ   ５２\nＭＰ   ２"));
		// With 2 MP the skill asks for no target.
		Assert.DoesNotContain(screens.Where(s => s.frame >= 2340), s => s.text.Contains("誰に使いますか？"));
		Assert.Equal((52, 2), ((int)Game.scr_hensu[394], (int)Game.scr_hensu[410]));
	}

	[Fact]
	public void J13_the_girl_joins_the_formation_swaps_and_moves_a_row_and_the_tactics_change_for_all_and_one()
	{
		NewPhone();
		var screens = Run(2650, "formation.txt");
		Assert.Contains(screens, s => s.text.Contains("……やっぱり、わたしも一緒に行く！"));
		Assert.Contains(screens, s => s.text.StartsWith("移動させたいキャラを選んでください。\nリーダー\nあか\nリーダー性能"));
		Assert.Contains(screens, s => s.text.StartsWith("移動させたい場所を選んでください。"));
		Assert.Contains(screens, s => s.text.StartsWith("移動させたいキャラを選んでください。\nリーダー\nキャラ２"));
		// The girl (1) leads, the hero (0) second in the back row.
		Assert.Equal((1, 0, -1), ((int)Game.scr_hensu[269], (int)Game.scr_hensu[270], (int)Game.scr_hensu[271]));
		Assert.Equal((1, 0), ((int)Game.scr_hensu[538], (int)Game.scr_hensu[539]));
		// Tactics: 殴りに専念しろ！ (2) for both, 全力で戦え！ (0) for all at once, then the hero's alone (3).
		Assert.Contains(screens, s => s.text.Contains("殴キりャにラ専２念しろ！"));
		Assert.Contains(screens, s => s.text.Contains("攻全撃力：で◎戦　え魔！"));
		Assert.Equal((3, 0), ((int)Game.scr_hensu[1013], (int)Game.scr_hensu[1014]));
	}

	[Fact]
	public void J16_the_memo_lists_the_story_quest_and_the_sub_quest_and_the_record_page_counts()
	{
		NewPhone();
		var screens = Run(3450, "records.txt");
		// Both solved: the story quest by the girl's joining, the sub-quest by the shopkeeper's next visit.
		Assert.Equal((2, 2), ((int)Game.scr_flg[400], (int)Game.scr_flg[400 + 98]));
		Assert.Contains(screens, s => s.text.StartsWith("１／   １\nメインクエスト０１\n西の草原へ\n町の娘に頼まれた。\n西の草原には魔物が出るという。"));
		Assert.Contains(screens, s => s.text.StartsWith("解決済み   クエスト０１\nドーナッツの味見\n■依頼主：道具屋\n■場所　：ミナトの町\nドーナッツを食べて\n感想を聞かせてほしい。\n報酬\n小ドーナッツ"));
		// The record page: the skill cast counts (1101), the second page ends with the chests found of none.
		Assert.Contains(screens, s => s.text.Contains("スキル使用回数   １\nアイテム使用回数   ０"));
		Assert.Equal(1, (int)global::Game.Call(Glb.Wk.game_system, "sint_get", Game, Game.scr_hensu, 1101));
		Assert.Contains(screens, s => s.text.Contains("武器強化回数   ０") && s.text.Contains("開けた宝箱   ０／ １"));

		// The bestiary after the battle: スライム seen (its bit from 1331), 岩の巨人 not; its map.
		NewPhone();
		screens = Run(2850, "bestiary.txt");
		Assert.Contains(screens, s => s.text.StartsWith("Ｎｏス．ラ０イ００ム 属性：なし ＨＰ   ２００ ＥＸＰ   ４０ ＧＯＬＤ   ５") && s.text.Contains("？？？？？？？？？"));
		Assert.Contains(screens, s => s.text.StartsWith("使用ススラキイルムリスト\nな　し"));
		Assert.Contains(screens, s => s.text.Contains("西の草原ミナトの町"));
		Assert.Equal((1, 0), ((int)Game.scr_flg[1331 + 60 / 8] >> (60 % 8) & 1, (int)Game.scr_flg[1331 + 62 / 8] >> (62 % 8) & 1));

		// After poison.txt's battle the bestiary lists 毒ヘビ (its third row, two cursor steps down): its skill, its values.
		NewPhone();
		screens = Host.Run(3500, File.ReadAllLines(Script("poison.txt")).Concat(new[] { "3150 tap 900 360", "3190 tap 520 155", "3300 key DownArrow", "3340 key DownArrow" })).ToArray();
		Assert.Contains(screens, s => s.text.Contains("毒牙\n？？？？？？？？？\n毒ヘビ"));
		Assert.Contains(screens, s => s.text.Contains("ＨＰ   ６００ ＥＸＰ   ３０ ＧＯＬＤ   ８\nドロップアイテム   ： 小ドーナッツ") && s.text.Contains("毒ヘビ"));
	}

	[Fact]
	public void J19_an_escape_ends_the_battle_with_nothing_won_auto_battle_wins_by_itself_and_a_defeat_shows_the_game_over_menu_whose_retry_fights_again_and_title_leaves()
	{
		NewPhone();
		var screens = Run(2300, "escape.txt");
		Assert.Contains(screens, s => s.text.Contains("戦闘から離脱しますか？\nはい   いいえ"));
		Assert.Contains(screens, s => s.text.StartsWith("あかは逃げ出した"));
		Assert.DoesNotContain(screens, s => s.text.Contains("ＲＥＳＵＬＴ"));
		// Back on the field, the gold and the level as they were.
		Assert.Equal((13, 2), (Game.gamPha, (int)Game.scr_hensu[299]));
		Assert.Equal(300, (int)global::Game.Call(Glb.Wk.game_system, "sint_get", Game, Game.scr_hensu, 308));
		Assert.Equal(1, (int)Game.scr_hensu[738]);

		// Auto battle: after the auto window no command is asked again; the enemy's hit, the win.
		NewPhone();
		var auto = Run(2300, "auto.txt");
		var first = Array.FindIndex(auto, s => s.text.Contains("通常攻撃"));
		var won = Array.FindIndex(auto, s => s.text.StartsWith("ＲＥＳＵＬＴ ＥＸＰ   ４０"));
		Assert.True(first > 0 && won > first);
		Assert.DoesNotContain(auto.Skip(first + 1).Take(won - first), s => s.text.Contains("通常攻撃"));
		Assert.Contains(auto.Take(won), s => s.text.StartsWith("ＨＰ   ４６"));
		Assert.Equal(13, Game.gamPha);

		// A defeat: the game over menu, whose retry fights again and whose title leaves.
		NewPhone();
		screens = Run(2300, "defeat.txt");
		// The field's east part: its group is one of the strong monster 31, faster and stronger.
		Assert.Equal(31, Game.now_monster_group_tbl[0]);
		var lost = Array.FindIndex(screens, s => s.text.StartsWith("ＨＰ   ０"));
		Assert.True(lost > 0);
		var over = Array.FindIndex(screens, s => s.text == "ゲームオーバー\n復活する（１００ＡＣＰ）\nリトライ\nタイトルへ戻る\n現在の所持ＡＣＰ：0");
		Assert.True(over > lost);
		var retry = Array.FindIndex(screens, s => s.text.StartsWith("この戦闘の始めから再挑戦します。\nよろしいですか？\nはい\nいいえ"));
		Assert.True(retry > over);
		// The retry starts the same battle: the party's full HP again, then the second defeat.
		var again = Array.FindIndex(screens, retry, s => s.text.StartsWith("ＨＰ   ５２"));
		Assert.True(again > retry);
		var over2 = Array.FindIndex(screens, again, s => s.text.StartsWith("ゲームオーバー\n復活する"));
		Assert.True(over2 > again);
		var title = Array.FindIndex(screens, over2, s => s.text.StartsWith("タイトルへ戻ります。\nよろしいですか？"));
		Assert.True(title > over2);
		Assert.Contains("ＮＥＷ　ＧＡＭＥ", screens.Last().text);

		// An enemy's skill and poison: 毒ヘビ's 毒牙 (its think row) hits and poisons; the leader's
		// next turn ends with the poison's damage (a tenth of 52), the poison stays after the win,
		// and the monster's drop is paid.
		NewPhone();
		var poison = Run(3100, "poison.txt");
		var bite = Array.FindIndex(poison, s => s.text.StartsWith("ＨＰ   ４４") && s.text.Contains("\n毒牙"));
		Assert.True(bite > 0);
		Assert.StartsWith("ＨＰ   ３９", poison[Array.FindIndex(poison, bite, s => s.text.Contains("防御")) - 1].text);
		Assert.Contains(poison, s => s.text.Contains("獲得アイテム\n小ドーナッツ"));
		Assert.Equal(1, (int)Game.scr_flg[660 + 16]);
		Assert.Equal(512, Game.scr_hensu[864] & 512);
	}

	[Fact]
	public void J07_the_field_s_chest_pays_its_goods_once_and_shows_open_afterwards()
	{
		NewPhone();
		var screens = Run(2150, "chest.txt");
		// The goods' name (the stored string, %b0) is drawn from the line's start: 小, not a glyph left of the screen.
		var paid = Array.FindIndex(screens, s => s.text.StartsWith("宝箱を開けた！\n") && s.text.EndsWith("\n小ドーナッツを手に入れた！"));
		Assert.True(paid > 0);
		// Walked into again, the open chest says nothing: no second message.
		Assert.DoesNotContain(screens.Skip(paid + 1), s => s.text.StartsWith("宝箱"));
		// Two of good 16, the chest's bit (map 2: scr_hensu[323], first bit), the chests counter, the open image.
		Assert.Equal(2, Game.scr_flg[660 + 16]);
		Assert.Equal(1, Game.scr_hensu[319 + 2 * 2]);
		Assert.Equal(1, Game.scr_hensu[1105]);
		Assert.Equal(57, Game.gchr_image_num[2]);
	}
	[Fact]
	public void J07_the_field_s_block_pushed_a_cell_down_lets_the_leader_onto_its_cell()
	{
		NewPhone();
		var screens = Run(1800, "block.txt");
		Assert.Contains(screens, s => s.text == "西の草原");
		// The block (slot 3) from cell (2,11) to (2,12); the leader (slot 0) on (2,11).
		Assert.Equal((2 * 60, 12 * 60), ((int)Game.gchr_x[3], (int)Game.gchr_y[3]));
		Assert.Equal((2 * 60, 11 * 60), ((int)Game.gchr_x[0], (int)Game.gchr_y[0]));
	}
	[Fact]
	public void J07_the_town_s_yard_carries_slides_lets_by_a_half_wall_jumps_and_rides_and_a_message_s_jump_warps()
	{
		(int, int, int) Leader(string script, int frames = 1700)
		{
			NewPhone();
			Run(frames, script);
			return (Game.scr_hensu[299], Game.gchr_x[Game.plyIdx], Game.gchr_y[Game.plyIdx]);
		}
		// Walked onto, the conveyor at (6,10) carries the leader onto the warp at (8,11): the field (map 2) at (1,10).
		Assert.Equal((2, 1 * 60, 10 * 60), Leader("conveyor.txt"));
		// The ice at (5,12) slides it to (5,14).
		Assert.Equal((1, 5 * 60, 14 * 60), Leader("ice.txt"));
		// Left of (5,11) the corner slide takes the leader half a cell up, past the half wall at (4,11) to the west wall.
		Assert.Equal((1, 1 * 60, 10 * 60 + 30), Leader("half-wall.txt"));
		// Right, partly above row 12: the corner slide takes the leader down past the end of the inner wall.
		var (map, x, y) = Leader("corner.txt");
		Assert.Equal((1, 12 * 60), (map, y));
		Assert.InRange(x, 13 * 60, 25 * 60);
		// Down the ledge onto (6,14), a level lower.
		Assert.Equal((1, 6 * 60, 14 * 60), Leader("ledge.txt"));
		Assert.Equal(1, Game.gchr_height[Game.plyIdx][0]);
		// The moving floor carries the leader from (6,4) along row 4 to its end (10,4), a little behind it.
		var (_, fx, fy) = Leader("floor.txt", 1510);
		Assert.Equal(4 * 60, fy);
		Assert.InRange(fx, 9 * 60, 10 * 60);
		// The carter's %t jump: the field (map 2) at cell (1,10); the field then plays as after a walk: east into the chest, it opens.
		NewPhone();
		var carter = Host.Run(1750, File.ReadAllLines(Script("carter.txt"))).Select(s => (s.text, at: (Game.scr_hensu[299], Game.gchr_x[Game.plyIdx], Game.gchr_y[Game.plyIdx]))).ToArray();
		Assert.Equal((2, 1 * 60, 10 * 60), carter[Array.FindLastIndex(carter, s => s.text == "Ｎｏｗ Ｌｏａｄｉｎｇ") + 1].at);
		Assert.Contains(carter, s => s.text.StartsWith("宝箱を開けた！\n"));
		Assert.Equal(1, Game.scr_hensu[1105]);
	}
	[Fact]
	public void J08_the_world_map_from_the_field_shows_its_points_with_their_names_and_goes_back()
	{
		NewPhone();
		var screens = Run(1900, "world-map.txt");
		// The world map (phase 41): the field's and the town's names at their points.
		var map = Array.FindIndex(screens, s => s.text == "西の草原ミナトの町");
		Assert.True(map > 0);
		// The back key: the field again (phase 13, map 2), the map's picture freed.
		Assert.Contains(screens.Skip(map + 1), s => s.text == "");
		Assert.Equal((13, 2), (Game.gamPha, (int)Game.scr_hensu[299]));
	}
	[Fact]
	public void J08_the_return_item_lists_the_visited_town_and_sets_down_by_it_on_the_world()
	{
		NewPhone();
		var screens = Run(2500, "return-item.txt");
		// The world (map 0) reached from the field; the goods tab holds the return item.
		Assert.Contains(screens, s => s.text.StartsWith("トッパの丸パン   １"));
		// Its towns list and the confirm.
		var ask = Array.FindIndex(screens, s => s.text.Contains("ミナトの町へ移動しますか？") && s.text.Contains("はい   いいえ"));
		Assert.True(ask > 0);
		Assert.Contains(screens.Take(ask), s => s.text.StartsWith("ミナトの町\n"));
		Assert.Contains(screens.Skip(ask), s => s.text == "Ｎｏｗ Ｌｏａｄｉｎｇ");
		// Set down on the world at the town's jump cell (12,12) below its entrance, the item used up;
		// the parked ship moved to its jump cell in the strait (22,12), the airship to (14,12).
		Assert.Equal((13, 0), (Game.gamPha, (int)Game.scr_hensu[299]));
		Assert.Equal((12 * 60, 12 * 60), ((int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
		Assert.Equal(0, Game.scr_flg[660 + 18]);
		Assert.Equal((22 * 60, 12 * 60), ((int)Game.gchr_x[1], (int)Game.gchr_y[1]));
		Assert.Equal((14 * 60, 12 * 60), ((int)Game.scr_hensu[93], (int)Game.scr_hensu[94]));
	}
	[Fact]
	public void J08_the_town_warp_skill_lists_the_visited_town_and_sets_down_by_it_for_its_mp()
	{
		NewPhone();
		var screens = Run(2500, "warp-skill.txt");
		// The Magic menu's テレポート, its towns list and the confirm.
		var list = Array.FindIndex(screens, s => s.text.StartsWith("ミナトの町   訪れた町へ移動する。"));
		var ask = Array.FindIndex(screens, s => s.text.Contains("ミナトの町へ移動しますか？") && s.text.Contains("はい   いいえ"));
		Assert.True(list > 0 && ask > list);
		// Set down on the world by the town (12,12) for 5 MP; the parked ship at its jump cell.
		Assert.Equal((13, 0), (Game.gamPha, (int)Game.scr_hensu[299]));
		Assert.Equal((12 * 60, 12 * 60), ((int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
		Assert.Equal(6, Game.scr_hensu[410]);
		Assert.Equal((22 * 60, 12 * 60), ((int)Game.gchr_x[1], (int)Game.gchr_y[1]));
	}
	[Fact]
	public void J08_the_world_s_entrances_lead_to_the_field_and_the_town_and_its_map_shows_both()
	{
		NewPhone();
		var screens = Run(2600, "world-entrances.txt");
		int At(string text, int from = 0) => Array.FindIndex(screens, from, s => s.text == text);
		// The field's entrance: its banner; back on the world, the world map with both places; the
		// town's entrance: its banner; the town (map 1) at (5,8).
		var field = At("西の草原");
		var map = At("西の草原ミナトの町", field + 1);
		var town = At("ミナトの町", map + 1);
		Assert.True(field > 0 && map > field && town > map);
		Assert.Equal((1, 5 * 60, 8 * 60), ((int)Game.scr_hensu[299], (int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
	}
	[Fact]
	public void J08_the_airship_ship_and_rikka_are_boarded_ridden_and_left_on_the_world()
	{
		NewPhone();
		var screens = Run(3150, "ride.txt");
		int At(string text) => Array.FindIndex(screens, s => s.text.StartsWith(text));
		var order = new[] { "飛空艇に乗った。", "飛空艇を降りた。", "船に乗った。", "船を降りた。", "リッカに乗った。", "リッカを降りた。" }.Select(At).ToArray();
		Assert.All(order, i => Assert.True(i > 0));
		Assert.Equal(order.OrderBy(i => i), order);
		// Landed by the strait, the airship parked there (scr_hensu 93/94); the ship left on the far
		// side of the strait (24,15), facing east (scr_flg[39]), the leader stepped ashore; the rikka
		// landed on the near shore across the sea, stepped off and boarded there again (hidden, ride 5).
		Assert.Equal((21 * 60, 15 * 60), ((int)Game.scr_hensu[93], (int)Game.scr_hensu[94]));
		Assert.Equal((24 * 60, 15 * 60, 0), ((int)Game.gchr_x[1], (int)Game.gchr_y[1], (int)Game.scr_flg[39]));
		Assert.Equal((21 * 60, 14 * 60), ((int)Game.scr_hensu[95], (int)Game.scr_hensu[96]));
		Assert.Contains(screens.Skip(order[5]), s => s.text == "リッカに乗った。");
		Assert.Equal((21 * 60, 14 * 60), ((int)Game.gchr_x[Game.plyIdx], (int)Game.gchr_y[Game.plyIdx]));
		Assert.Equal((1, 1, 0, 5), (Game.scr_flg[54], Game.scr_flg[58], Game.scr_flg[65], Game.scr_flg[37]));
	}

	[Fact]
	public void J14_a_material_weapon_fused_into_a_base_leaves_the_store_and_the_favourite_list_opens()
	{
		NewPhone();
		var screens = Run(2400, "customize.txt");
		Assert.Contains(screens, s => s.text.StartsWith("武器の強化   付与効果の移植   お気に入り設定\n誰をカスタマイズしますか？"));
		Assert.Contains(screens, s => s.text.Contains("素材となる武器を選択してください（複数可）"));
		// The confirm's answers: No on the left, Yes on the right (the one the script taps).
		Assert.Contains(screens, s => s.text.Contains("（素材武器は合成してしまうと消えてしまいます）") && s.text.Contains("いいえ   はい"));
		Assert.Contains(screens, s => s.text.Contains("合成しました。"));
		Assert.Contains(screens, s => s.text.StartsWith("お気に入り武器"));
		// The welcome's three stored weapons less the material.
		Assert.Equal(2, WeaponsHeld());

		// The girl's weapon (slot 1 at 30 %) moved into a stored one, then item 319 deletes it.
		NewPhone();
		screens = Run(3450, "transfer.txt");
		Assert.Contains(screens, s => s.text.Contains("（素材武器は移植してしまうと消えてしまいます）") && s.text.Contains("スロット１\n３０％"));
		Assert.Contains(screens, s => s.text.Contains("移植しました。"));
		Assert.Contains(screens, s => s.text.Contains("３０％   空き   空き   空き") && s.text.Contains("スロット解除"));
		Assert.Contains(screens, s => s.text.Contains("削除しました。"));
		Assert.Equal((3, 0), (WeaponsHeld(), (int)Game.scr_flg[600 + 319 - 286]));
		Assert.DoesNotContain("３０", screens.Last().text);
	}

	[Fact]
	public void J15_a_combo_of_two_parts_within_its_cost_is_named_renamed_and_deleted_and_one_part_is_refused()
	{
		NewPhone();
		var screens = Run(3150, "combo.txt");
		// Locked until the girl's joining raises scr_hensu[21] to 55 (50 opens it).
		Assert.Equal(55, (int)Game.scr_hensu[21]);
		Assert.Contains(screens, s => s.text.Contains("必ず２つ以上セットして下さい") && s.text.Contains("合計コスト数：２／５"));
		Assert.Contains(screens, s => s.text.StartsWith("ビートコンボの名前を入力してください\nかさ"));
		Assert.Contains(screens, s => s.text.Contains("かさ\n未登録\n消費ＢＧ：４") && s.text.Contains("ヒール   ＋   ヒール"));
		// Edited: a third ヒール is more than the 1 left of the limit 5; the name becomes かた.
		Assert.Contains(screens, s => s.text.Contains("残りコスト：１"));
		Assert.Contains(screens, s => s.text.Contains("かた\n未登録\n消費ＢＧ：４"));
		// Deleted: the slot's parts and name are cleared.
		Assert.Contains(screens, s => s.text.Contains("削除しますか？"));
		Assert.Equal("既存ビートコンボの削除が行えます。\n未登録\nＬＯＣＫ\nＬＯＣＫ   ＬＯＣＫ", screens.Last().text);
		Assert.All(Enumerable.Range(3530, 5), i => Assert.Equal(-1, Game.scr_hensu[i]));
	}

	[Fact]
	public void J24_the_effect_components_move_to_each_step_s_target_over_its_time_and_back()
	{
		NewPhone();
		var lines = Effects.Run(File.ReadAllLines(Script("title.txt"))).ToList();
		// Each component halfway through a step, and its last values: the end of its table.
		foreach (var (mid, end) in new[] {
			("cam_set t=0.4 cam (0.8, 2.2, -5.5) rot (18.0, 0.0, 0.0) fov 35.0", "cam_set t=1.4 cam (0.0, 3.0, -8.0) rot (20.6, 0.0, 0.0) fov 40.0"),
			("cam_set2 t=1.0 cam (2.0, 2.5, -6.0) rot (17.8, 337.3, 359.4) fov 37.5", "cam_set2 t=1.2 cam (0.0, 3.0, -8.0) rot (20.6, 0.0, 0.0) fov 40.0"),
			("chr_mov t=0.2 pos (1.0, 0.0, 0.0)", "chr_mov t=1.2 pos (1.5, 0.0, 0.0)"),
			("chr_rot t=0.2 rot (0.0, 45.0, 0.0)", "chr_rot t=1.2 rot (0.0, 0.0, 0.0)"),
			("chr_scale t=1.0 scale (1.2, 1.2, 1.2)", "chr_scale t=1.2 scale (1.0, 1.0, 1.0)"),
			("col_set t=0.2 tint RGBA(0.750, 0.375, 0.250, 0.750)", "col_set t=1.2 tint RGBA(0.502, 0.502, 0.502, 0.000)"),
			("motion t=1.0 motion00 weight 0.58 speed 1.0, motion05 weight 1.00 speed 2.0", "motion t=1.2 motion00 weight 1.00 speed 1.0"),
			("clear t=0.0 Main Camera (Skybox) colour RGBA(0.000, 0.000, 0.000, 1.000) depth 1", "clear t=0.0 Main Camera (Skybox) colour RGBA(0.000, 0.000, 0.000, 1.000) depth 1, ef_clear (Depth) colour RGBA(0.000, 0.000, 0.000, 1.000) depth 1") })
		{
			Assert.Contains(lines, l => l.StartsWith(mid));
			Assert.Equal(end, lines.Last(l => l.StartsWith(end.Split(' ')[0] + " t=")));
		}
		// motion's first step fades its clip in: once faded, the clip plays on alone until the end step.
		Assert.Contains("motion t=0.2 motion05 weight 1.00 speed 2.0", lines);
	}
	[Fact]
	public void J22_the_share_window_rewards_a_tweet_once_a_day_and_a_chest_s_trophy_reaches_the_sign_in_service()
	{
		NewPhone();
		Binding.requests.Clear();
		var screens = Run(1650, "share.txt");
		Assert.Contains(screens, s => s.text.Contains("やめる   つぶやく"));
		// The title asked for its news; the consent allows analytics: the share is sent (index 97).
		Assert.Contains("news_req 4 540", Binding.requests);
		Assert.Contains("analytics_send game event097  1", Binding.requests);
		// Quit, then one tweet: its page opened once, ０ＡＣＰ to １０ＡＣＰ; the second tweet gives nothing.
		Assert.Equal(2, UnityEngine.Application.openedURLs.Count(u => u.StartsWith("https://twitter.com/intent/tweet")));
		Assert.Contains(screens, s => s.text.Contains("\n１０ＡＣＰ\n"));
		Assert.Equal(10, Game.kakin_hensu[0] | Game.kakin_hensu[1] << 16);

		NewPhone();
		PlayGames.SignOut();
		PlayGames.achievements.Clear();
		screens = Run(2100, "trophy.txt");
		Assert.Equal(1, Game.scr_hensu[1105]);
		Assert.Contains(screens, s => s.text.StartsWith("ログアウト"));
		Assert.Equal(100f, PlayGames.achievements["achievement_first_chest"]);
		Assert.False(PlayGames.achievements.ContainsKey("achievement_chests"));

		// The ads on (her joining), the gate: the map's load waits on the interstitial until the tap at 2550.
		NewPhone();
		screens = Run(2600, "ad.txt");
		Assert.Equal(1, Game.sys_save[70]);
		var loading = Array.FindIndex(screens, s => s.frame > 2200 && s.text == "Ｎｏｗ Ｌｏａｄｉｎｇ");
		Assert.InRange(screens[loading].frame, 2300, 2400);
		Assert.Equal("Ｎｏｗ Ｌｏａｄｉｎｇ", screens.Last(s => s.frame < 2550).text);
		Assert.Contains(screens, s => s.frame >= 2550 && s.text.StartsWith("西の草原"));
	}
	[Fact]
	public void J23_the_keyboard_alone_and_then_the_icade_codes_drive_the_first_start_the_title_and_its_menus()
	{
		NewPhone();
		var keys = Run(1000, "keyboard.txt");
		// The consent answered 送る with the down arrow and A; HELP's second topic, then back twice.
		Assert.Equal(1, Game.sys_save[48]);
		Assert.Contains(keys, s => s.text.StartsWith("これまでに表示されたメッセージは、"));
		Assert.Contains("ＨＥＬＰ   ＯＰＴＩＯＮ", keys.Last().text);

		// The keys took the pad in use (sys_save[31], xplay_ctrl without an xPlay); on an xPlay the
		// pad's slide decides it: closed, the keys leave it off; open, it is on.
		Assert.Equal(1, Game.sys_save[31]);
		foreach (var (slide, on) in new[] { ("closed", 0), ("open", 1) }) {
			Environment.SetEnvironmentVariable("XPLAY", slide);
			NewPhone();
			Run(1000, "keyboard.txt");
			Environment.SetEnvironmentVariable("XPLAY", null);
			Assert.Equal(on, Game.sys_save[31]);
		}

		var icade = Run(1160, "icade.txt");
		Assert.Contains(icade, s => s.text.StartsWith("ＢＧＭの音量を変更します。"));
		Assert.Contains(icade, s => s.text.Contains("音量を最初の設定に戻しますか？"));
		// The pad setting turned to its last value, パッド（大）.
		Assert.Contains(icade, s => s.text.Contains("移動の操作   パッド（大）"));
		Assert.Equal(3, Game.sys_save[28]);
		Assert.Contains(icade, s => s.text.StartsWith("画面左下の操作パッドをお好みの位置へタップ"));

		// On the field: the left shift key and A heal the party (three casts), then find it whole.
		NewPhone();
		var heal = Run(2250, "heal.txt");
		Assert.Contains(heal, s => s.text == "ＨＰを回復しました。");
		Assert.Contains(heal, s => s.text == "全員のＨＰはすでに最大値です！");
		Assert.Contains(heal, s => s.text.EndsWith("ＨＰ   ５２\nＭＰ   ２\nＢＧ   ３"));
		Assert.Contains("ＨＥＬＰ   ＯＰＴＩＯＮ", icade.Last().text);
	}

	[Fact]
	public void J20_the_tournament_takes_its_fee_fights_under_its_rules_pays_its_prize_and_refuses_a_fee_beyond_the_gold()
	{
		NewPhone();
		var screens = new System.Collections.Generic.List<(int frame, string text)>();
		var rules = (0, 0, 0);
		foreach (var s in Host.Run(4020, File.ReadAllLines(Script("tournament.txt"))))
		{
			screens.Add(s);
			// The battle runs under the tournament's rules: its flag, the cup and the level.
			if (Game.gamPha == 34 && rules.Item1 == 0) rules = (Game.scr_flg[142], Game.scr_hensu[18], Game.scr_hensu[19]);
		}
		Assert.Contains(screens, s => s.text.Contains("ブロンズカップ\nシルバーカップ\nゴールドカップ"));
		Assert.Contains(screens, s => s.text.Contains("－ ブロンズ ＣＵＰ －") && s.text.Contains("参加費   ２００Ｇ"));
		// The fee: 300 G less 200; the round's opponent named from the cup and level.
		Assert.Contains(screens, s => s.text.StartsWith("所持金   １００ＧＯＬＤ"));
		// The rounds that the page lists, in turn, each named and its battle won (スライム ＥＸＰ ４０,
		// 毒ヘビ ＥＸＰ ３０); the prize after the last.
		int At(string text) => screens.FindIndex(s => s.text == text);
		var order = new[] { "１回戦の相手はスライムだ！", "２回戦の相手はスライムだ！", "最終戦の相手は毒ヘビだ！", "優勝おめでとう！\n景品の大ドーナッツだよ。" }.Select(At).ToArray();
		Assert.All(order, i => Assert.True(i > 0));
		Assert.Equal(order.OrderBy(i => i), order);
		for (int r = 0; r < 3; r++)
			Assert.Contains(screens.Skip(order[r]).Take(order[r + 1] - order[r]), s => s.text.StartsWith(r < 2 ? "ＲＥＳＵＬＴ ＥＸＰ   ４０" : "ＲＥＳＵＬＴ ＥＸＰ   ３０"));
		Assert.Equal((1, 0, 0), rules);
		// The prize given (three 大ドーナッツ), the rules off again.
		Assert.Equal(3, (int)Game.scr_flg[660 + 17]);
		Assert.Equal(0, (int)Game.scr_flg[142]);
		// With 118 G the same level is refused, nothing taken; the back key leaves (scr_hensu[18] 99).
		Assert.Contains(screens, s => s.text.Contains("所持金   １１８ＧＯＬＤ") && s.text.Contains("ＯＬＤが足りません！"));
		Assert.Equal(118, (int)global::Game.Call(Glb.Wk.game_system, "sint_get", Game, Game.scr_hensu, 308));
		Assert.Equal((99, 0), (Game.scr_hensu[18], Game.scr_hensu[3]));
	}

	[Fact]
	public void J21_the_script_s_premium_shop_keeps_the_balance_through_unpaid_billing_refuses_a_draw_for_want_of_points_and_draws_with_a_ticket()
	{
		NewPhone();
		Binding.requests.Clear();
		var screens = new System.Collections.Generic.List<(int frame, string text)>();
		int held = 0, menu = -1, opened = -1;
		foreach (var s in Host.Run(5650, File.ReadAllLines(Script("premium.txt"))))
		{
			screens.Add(s);
			if (s.frame < 2370) held = WeaponsHeld();
			if (s.frame > 4200 && s.frame < 4300) (menu, opened) = (Game.selMnu, Game.mnuFlg & 16);
		}
		Assert.Contains(screens, s => s.text.StartsWith("ここでは、ゲームをより楽しんでいただくためのアイテムを入手できます。"));
		// Buying points: the save, then billing (the plug-in's purchase and its dialog) answers unpaid; the balance stays 0.
		var buy = Binding.requests.IndexOf("priritec_point_buy");
		Assert.True(buy >= 0 && Binding.requests[buy + 1] == "priritec_point_dialog");
		Assert.Contains(screens, s => s.frame > 1950 && s.frame < 2100 && s.text.EndsWith("所持ＡＣＰ   ０ＡＣＰ"));
		Assert.Equal(0, (int)global::Game.Call(Glb.Wk.game_system, "sint_get", Game, Game.kakin_hensu, 0));
		// The draw for points refused; the ticket's draw: one ticket to none, a weapon more.
		Assert.Contains(screens, s => s.text == "ＡＣＰが足りません！\n【武器選抜】１回で１００ＡＣＰ必要です。");
		Assert.Contains(screens, s => s.frame < 2700 && s.text.Contains("はこもふチケット １枚"));
		Assert.Contains(screens, s => s.frame > 2700 && s.frame < 2800 && s.text.Contains("を手に入れました！") && s.text.Contains("はこもふチケット ０枚"));
		Assert.Equal(0, (int)global::Game.Call(Glb.Wk.game_system, "get_have_item_num", Game, 304, 0));
		// The review opens the store's page; the event draw is free and gives one more weapon.
		Assert.Contains(UnityEngine.Application.openedURLs, u => u.StartsWith("market://details?id="));
		Assert.Contains(screens, s => s.frame > 3800 && s.text.Contains("今回に限りサービス"));
		Assert.Equal(held + 2, WeaponsHeld());
		// The main menu's shop entry, selected and confirmed, opens nothing: the purchase check locks it.
		Assert.Equal((11, 0), (menu, opened));
		// The goods sold for ACP, the draw's prize list and the seeds' are shown, and the back key leaves the shop.
		Assert.Contains(screens, s => s.text.StartsWith("はこもふチケット   １００Ｐ"));
		Assert.Contains(screens, s => s.text.StartsWith("出現する武器\n【雑草】   出現確率【８０％】"));
		Assert.Contains(screens, s => s.text.StartsWith("出現する種セット"));
		Assert.Equal((0, 0), (Game.scr_hensu[276], Game.scr_hensu[277]));
	}
}
