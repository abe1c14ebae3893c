/*
 * Settles the outcome of a battle action and the contents of enemies numbered 263 to 268 and 275
 * and up. btl_act_end drains the queued damage table into HP, SP and gauge values, handles deaths,
 * status clears and the choice of a follow-up target, then refreshes player motions and clears
 * per-action flags. get_kibako_item_set rolls an enemy's contents from the weighted tables below
 * and pins them for retries through the _kp copies. get_takara_set reads those results, so that
 * call must have run for the same enemy first. All state lives on the GameLib passed in, where
 * battle indices below btl_ply_max are players and the rest are enemies offset by btl_ply_max.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>The motion playing on each model slot (GSYS.OBJ_MAX of them; enemies from slot KEY_DIR_SC_DN).</summary>
	public byte[] cobj_ani_type = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new byte[] {5, 0, 2, 3, 0, 7, 7, 7, 7, 7}, new byte[GSYS.OBJ_MAX - 10])); //戦闘アニメ
	/// <summary>
	/// When true, item names come from item_nam_tbl and log lines use the Japanese text; when
	/// false, e_item_nam_tbl and the English text are used. Being static, one setting serves every
	/// gameSystem.
	/// </summary>
	public static bool japan = true;

	/// <summary>
	/// Rows are picked by enemy number minus 263 and hold (item id, weight) pairs. A roll of 0 to
	/// 999 is matched against the running weight total, and a roll at or past the row's total
	/// leaves no item (-1). Row 0 sums to 100, so only rolls 0 to 99 give an item there.
	/// </summary>
	private short[][] takara_tbl = {
		new short[]{62, 40, 63, 30, 64, 30}, 
		new short[]{260, 20, 250, 10, 251, 10, 252, 10, 253, 10, 262, 10, 261, 10, 255, 4, 254, 4, 280, 2}, 
		new short[]{260, 20, 250, 10, 251, 10, 252, 10, 253, 10, 262, 10, 261, 10, 256, 8, 257, 8, 280, 4}, 
		new short[]{260, 10, 284, 17, 282, 17, 289, 16, 289, 16, 283, 17, 281, 17}, 
		new short[]{260, 10, 284, 28, 282, 28, 283, 28, 281, 28}, 
		new short[]{260, 10, 284, 28, 282, 28, 283, 28, 281, 28}	// 268: as 267, here and in kara_percent; they share a weapon rank
	}; // 各宝箱の中身

	/// <summary>
	/// Same (item id, weight) layout as takara_tbl, but picked by enemy number minus 275 and
	/// matched against a roll of 0 to 499. In row 1, rolls 0 to 199 give 260, rolls 200 to 299 give
	/// 280, and the rest give nothing.
	/// </summary>
	private short[][] iwa_tbl = {
		new short[]{260, 499}, 
		new short[]{260, 200, 280, 100}, 
		new short[]{260, 100, 280, 100}, 
		new short[]{260, 50, 280, 50}, 
		new short[]{260, 50, 280, 50}, 
		new short[]{260, 100}
	}; // 岩の中身
	/// <summary>
	/// Per-row percent chance, for enemies 263 to 268, that takara_kara_flg is set; the item is
	/// still rolled and stored.
	/// </summary>
	private short[] kara_percent = {40, 30, 30, 20, 20, 20}; // 空の率
	/// <summary>
	/// The same empty chance for enemies numbered 275 and up, indexed by number minus 275.
	/// </summary>
	private short[] iwa_kara_percent = {85, 85, 85, 85, 85, 95}; // 岩はずれ率
	/// <summary>
	/// Maps a drawn weapon rank to an offset; the item id is 60 plus this offset plus 30 times a
	/// random 0 to 3.
	/// </summary>
	private int[] wep_atk_upper_idx = {1, 0, 2, 3, 5, 6, 8, 11, 14, 18, 23, 29, 36, 43, 50, 57, 64, 71}; // 武器ランクＡ
	/// <summary>
	/// Exclusive upper bound on the weapon rank per row; a 0 rules out the weapon branch for that
	/// row.
	/// </summary>
	private int[] wep_takara_max = {0, 4, 8, 12, 15, 15}; // 武器ランク

	/// <summary>
	/// Read as triples indexed by scr_flg[218] * 3: the second value is an item id and the third is
	/// a count. get_takara_set never reads the first value of a triple.
	/// </summary>
	private short[] lv_toppa_bonus_taru_tbl = {4, 404, 8, 3, 401, 10, 4, 69, 40};

	/// <summary>
	/// Indexed directly by item id for log text when japan is true; an empty string gives a message
	/// with no name in front.
	/// </summary>
	static string[] item_nam_tbl = {
		"", "", "", "", "回復の泉", "メール", "初心者証明書", "沐浴の泉", "ギルドカード", "ギルドカードｓｓ", 
		"懺悔の木箱", "知らないキー", "知らないチケット", "ギルドカードｓ", "ギルドカードｓ", "げんこつ飴", "小ドーナッツ", "大ドーナッツ", "トッパの丸パン", "トッパの特製ブレンド", 
		"トッパ弓大会優勝記念品", "偽ノア通行証Ａ", "偽ノア通行証Ｂ", "偽ノア通行証Ｃ", " 偽ノア通行証Ｄ", " 偽ノア通行証Ｅ", " 偽ノア通行証Ｆ", " 偽ノア通行証Ｇ", " 偽ノア通行証Ｈ", " 偽ノア通行証Ｉ", 
		" 偽ノア通行証Ｊ", " 偽ノア通行証Ｋ", " 偽ノア通行証Ｌ", " 偽ノア通行証Ｍ", " 偽ノア通行証Ｎ", " 偽ノア通行証Ｏ", " 偽ノア通行証Ｐ", " 偽ノア通行証Ｑ", " 偽ノア通行証Ｒ", " 偽ノア通行証Ｓ", 
		" 偽ノア通行証Ｔ", " 偽ノア通行証Ｕ", " 偽ノア通行証Ｖ", " 偽ノア通行証Ｗ", " 偽ノア通行証Ｘ", " 偽ノア通行証Ｙ", " 偽ノア通行証Ｚ", " 偽ノア通行証Ａ２", " 偽ノア通行証Ｂ２", "精神病患者緊急脱出用メモ用紙", 
		"偽ノア通行証Ｃ２", "偽ノア通行証Ｄ２", "偽ノア通行証Ｅ２", "偽ノア通行証Ｆ２", "偽ノア通行証Ｇ２", "偽ノア通行証Ｈ２", "偽ノア通行証Ｉ２", "偽ノア通行証Ｊ２", "偽ノア通行証Ｋ２", "偽ノア通行証Ｌ２", 
		"偽ノア通行証Ｍ２", "偽ノア通行証Ｎ２", "偽ノア通行証Ｏ２", "偽ノア通行証Ｐ２", "偽ノア通行証Ｑ２", "偽ノア通行証Ｒ２", "偽ノア通行証Ｓ２", "偽ノア通行証Ｔ２", "偽ノア通行証Ｕ２", "偽ノア通行証Ｖ２", 
		"偽ノア通行証Ｗ２", "偽ノア通行証Ｘ２", "偽ノア通行証Ｙ２", "偽ノア通行証Ｚ２", "偽ノア通行証Ａ３", "偽ノア通行証Ｂ３", "偽ノア通行証Ｃ３", "偽ノア通行証Ｄ３", "偽ノア通行証Ｅ３", "偽ノア通行証Ｆ３", 
		"偽ノア通行証Ｇ３", "偽ノア通行証Ｈ３", "偽ノア通行証Ｉ３", "偽ノア通行証Ｊ３", "偽ノア通行証Ｋ３", "偽ノア通行証Ｌ３", "偽ノア通行証Ｍ３", "偽ノア通行証Ｎ３", "偽ノア通行証Ｏ３", "偽ノア通行証Ｐ３", 
		"偽ノア通行証Ｑ３", "偽ノア通行証Ｒ３", "偽ノア通行証Ｓ３", "偽ノア通行証Ｔ３", "偽ノア通行証Ｕ３", "偽ノア通行証Ｖ３", "偽ノア通行証Ｗ３", "偽ノア通行証Ｘ３", "偽ノア通行証Ｙ３", "偽ノア通行証Ｚ３", 
		"偽ノア研究員証", "偽ノア通行証Ａ４", "偽ノア通行証Ｂ４", "偽ノア通行証Ｃ４", "偽ノア通行証Ｄ４", "偽ノア通行証Ｅ４", "偽ノア通行証Ｆ４", "偽ノア通行証Ｇ４", "偽ノア通行証Ｈ４", "偽ノア通行証Ｉ４", 
		"偽ノア通行証Ｊ４", "偽ノア通行証Ｋ４", "偽ノア通行証Ｌ４", "偽ノア通行証Ｍ４", "偽ノア通行証Ｎ４", "偽ノア通行証Ｏ４", "偽ノア通行証Ｐ４", "偽ノア通行証Ｑ４", "偽ノア通行証Ｒ４", "偽ノア通行証Ｓ４", 
		"偽ノア通行証Ｔ４", "偽ノア通行証Ｕ４", "偽ノア通行証Ｖ４", "偽ノア通行証Ｗ４", "偽ノア通行証Ｘ４", "偽ノア通行証Ｙ４", "偽ノア通行証Ｚ４", "偽ノア通行証Ａ５", "偽ノア通行証Ｂ５", "偽ノア通行証Ｃ５", 
		"偽ノア通行証Ｄ５", "偽ノア通行証Ｅ５", "偽ノア通行証Ｆ５", "偽ノア通行証Ｇ５", "偽ノア通行証Ｈ５", "偽ノア通行証Ｉ５", "偽ノア通行証Ｊ５", "偽ノア通行証Ｋ５", "偽ノア通行証Ｌ５", "偽ノア通行証Ｍ５", 
		"偽ノア通行証Ｎ５", "偽ノア通行証Ｏ５", "偽ノア通行証Ｐ５", "偽ノア通行証Ｑ５", "偽ノア通行証Ｒ５", "偽ノア通行証Ｓ５", "偽ノア通行証Ｔ５", "偽ノア通行証Ｕ５", "偽ノア通行証Ｖ５", "偽ノア通行証Ｗ５", 
		"偽ノア通行証Ｘ５", "偽ノア通行証Ｙ５", "偽ノア通行証Ｚ５", "偽ノア通行証Ａ６", "偽ノア通行証Ｂ６", "偽ノア通行証Ｃ６", "偽ノア通行証Ｄ６", "偽ノア通行証Ｅ６", "偽ノア通行証Ｆ６", "偽ノア通行証Ｇ６", 
		"偽ノア通行証Ｈ６", "偽ノア通行証Ｉ６", "偽ノア通行証Ｊ６", "偽ノア通行証Ｋ６", "偽ノア通行証Ｌ６", "偽ノア通行証Ｍ６", "偽ノア通行証Ｎ６", "偽ノア通行証Ｏ６", "偽ノア通行証Ｐ６", "偽ノア通行証Ｑ６", 
		"偽ノア通行証Ｒ６", "偽ノア通行証Ｓ６", "偽ノア通行証Ｔ６", "偽ノア通行証Ｕ６", "偽ノア通行証Ｖ６", "偽ノア通行証Ｗ６", "偽ノア通行証Ｘ６", "偽ノア通行証Ｙ６", "偽ノア通行証Ｚ６", "偽ノア攻略作戦メモ", 
		"巡回医師総合通行手形", "ギルド上級通行手形", "ソルト砂漠通行手形", "心理学者総合通行手形", "驚異の通行手形", "驚異の通行手形オーイプシロン", "謎のすれ違いギルドカード", "すれ違い回復の泉", "すれ違い宮廷料理人", "品切宮廷料理人", 
		"実はすれ違い君", "ギルドナイト入門キット", "ギルドショップボーナスチケット", "機構製作所５円割引券", "精神病患者依頼の鍵", "通行手形Ａ・１・２ＩＳメンバー１", "通行手形Ａ・１・２ＩＳメンバー２", "通行手形Ａ・１・２ＩＳメンバー３", "通行手形Ａ・１・２ＩＳメンバー４", "黙示録からの使者", 
		"勇気の指輪", "勇気の腕輪", "闇の指輪", "闇の腕輪", "失意の腕輪", "失意の指輪", "癒しの剣", "癒しの指輪", "癒しの腕輪", "怒りの剣", 
		"怒りの指輪", "怒りの腕輪", "恵みの剣", "恵みの指輪", "恵みの腕輪", "怠惰の腕輪", "怠惰の指輪", "蛮勇の指輪", "蛮勇の腕輪", "敬虔の指輪", 
		"敬虔の腕輪", "試しの指輪", "試しの腕輪", "因果の指輪", "反逆の腕輪", "黄昏の指輪", "傲慢の指輪", "恩赦の指輪", "挽歌の指輪", "背徳の指輪", 
		"傲慢の腕輪", "葬送の剣", "子守唄の指輪", "献身の指輪", "救済の指輪", "施しの指輪", "黄昏の腕輪", "赦しの指輪", "赦しの腕輪", "追悼の腕輪", 
		"夢想の剣", "驚異の指輪", "祝福の指輪", "祝福の腕輪", "不安の指輪", "不安の腕輪", "平穏の指輪", "平穏の腕輪", "浄化の剣", "興奮の腕輪", 
		"興奮の指輪", "堕落の指輪", "欺瞞の指輪", "複雑な感情の指輪", "複雑な感情の腕輪", "絶望の指輪", "愛の指輪", "理性の指輪", "理性の腕輪", "感情の腕輪", 
		"感情の指輪", "死の指輪", "幻視の剣", "複雑な感情の指輪ｕ", "複雑な感情の腕輪ｕ", "救済の指輪ｕ", "背徳の指輪ｕ", "赦しの指輪ｕ", "祝福の指輪ｕ", "平穏の指輪ｕ", 
		"理性の指輪ｕ", "感情の指輪ｕ", "葬送の刃ｕａ", "幻影の薬指ｕａ", "複雑な感情の腕輪ｕａ", "複雑な感情の指輪ｕａ", "挽歌の腕輪ｕａ", "背徳の指輪ｕａ", "神癒の白金腕輪ｕａ", "英雄王の忘れ形見ｕａ", 
		"理性の腕輪ｕａ", "感情の薬指ｕａ", "ソロモン神護ブレスＶ", "ユダレープクサゾディア", "イルハサリチルアミド", " 番フォツゾｆ", "紅の盾", "白蓮矯藍",
		// ids 288 to 343 (the goods from 286 on) have no names but the draw's ticket (304) and 319.
		"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "はこもふチケット", "", "", "", "", "", "", "", "", "", "", "",
		"", "", "", "スロット解除", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",};

	/// <summary>
	/// English counterpart of item_nam_tbl, indexed by the same item ids when japan is false.
	/// </summary>
	static string[] e_item_nam_tbl = {
		"", "", "", "", "healing spring", "mail", "beginner's proof existence", "bath spring", "guild card", "guild card SS", 
		"wooden confessional box", "key to unknown location", "ticket to unknown location", "guild card S2", "guild card S3", "Fist candy", "small Donut", "large Donut", "Topper's round roll", "Topper's specialty blend", 
		"tapper archery champion", "fake Noah access pass A", "fake Noah access pass B", "fake Noah access pass C", "fake Noah access pass D", "fake Noah access pass E", "fake Noah access pass F", "fake Noah access pass G", "fake Noah access pass H", "fake Noah access pass I", 
		"fake Noah access pass J", "fake Noah access pass K", "fake Noah access pass L", "fake Noah access pass M", "fake Noah access pass N", "fake Noah access pass O", "fake Noah access pass P", "fake Noah access pass Q", "fake Noah access pass R", "fake Noah access pass S", 
		"fake Noah access pass T", "fake Noah access pass U", "fake Noah access pass V", "fake Noah access pass W", "fake Noah access pass X", "fake Noah access pass Y", "fake Noah access pass Z", "fake Noah access pass A2", "fake Noah access pass B2", "Emergency escape memo for mental patients", 
		"fake Noah access pass C 2", "fake Noah access pass D 2", "fake Noah access pass E 2", "fake Noah access pass F 2", "fake Noah access pass G 2", "fake Noah access pass H 2", "fake Noah access pass I 2", "fake Noah access pass J 2", "fake Noah access pass K 2", "fake Noah access pass L 2", 
		"fake Noah access pass M 2", "fake Noah access pass N 2", "fake Noah access pass O 2", "fake Noah access pass P 2", "fake Noah access pass Q 2", "fake Noah access pass R 2", "fake Noah access pass S 2", "fake Noah access pass T 2", "fake Noah access pass U 2", "fake Noah access pass V 2", 
		"fake Noah access pass W 2", "fake Noah access pass X 2", "fake Noah access pass Y 2", "fake Noah access pass Z 2", "fake Noah access pass A3", "fake Noah access pass B3", "fake Noah access pass C 3", "fake Noah access pass D 3", "fake Noah access pass E 3", "fake Noah access pass F 3", 
		"fake Noah access pass G 3", "fake Noah access pass H 3", "fake Noah access pass I 3", "fake Noah access pass J 3", "fake Noah access pass K 3", "fake Noah access pass L 3", "fake Noah access pass M 3", "fake Noah access pass N 3", "fake Noah access pass O 3", "fake Noah access pass P 3", 
		"fake Noah access pass Q 3", "fake Noah access pass R 3", "fake Noah access pass S 3", "fake Noah access pass T 3", "fake Noah access pass U 3", "fake Noah access pass V 3", "fake Noah access pass W 3", "fake Noah access pass X 3", "fake Noah access pass Y 3", "fake Noah access pass Z 3", 
		"fake Noah staff pass", "fake Noah access pass A4", "fake Noah access pass B4", "fake Noah access pass C 4", "fake Noah access pass D 4", "fake Noah access pass E 4", "fake Noah access pass F 4", "fake Noah access pass G 4", "fake Noah access pass H 4", "fake Noah access pass I 4", 
		"fake Noah access pass J 4", "fake Noah access pass K 4", "fake Noah access pass L 4", "fake Noah access pass M 4", "fake Noah access pass N 4", "fake Noah access pass O 4", "fake Noah access pass P 4", "fake Noah access pass Q 4", "fake Noah access pass R 4", "fake Noah access pass S 4", 
		"fake Noah access pass T 4", "fake Noah access pass U 4", "fake Noah access pass V 4", "fake Noah access pass W 4", "fake Noah access pass X 4", "fake Noah access pass Y 4", "fake Noah access pass Z 4", "fake Noah access pass A5", "fake Noah access pass B5", "fake Noah access pass C 5", 
		"fake Noah access pass D 5", "fake Noah access pass E 5", "fake Noah access pass F 5", "fake Noah access pass G 5", "fake Noah access pass H 5", "fake Noah access pass I 5", "fake Noah access pass J 5", "fake Noah access pass K 5", "fake Noah access pass L 5", "fake Noah access pass M 5", 
		"fake Noah access pass N 5", "fake Noah access pass O 5", "fake Noah access pass P 5", "fake Noah access pass Q 5", "fake Noah access pass R 5", "fake Noah access pass S 5", "fake Noah access pass T 5", "fake Noah access pass U 5", "fake Noah access pass V 5", "fake Noah access pass W 5", 
		"fake Noah access pass X 5", "fake Noah access pass Y 5", "fake Noah access pass Z 5", "fake Noah access pass A6", "fake Noah access pass B6", "fake Noah access pass C 6", "fake Noah access pass D 6", "fake Noah access pass E 6", "fake Noah access pass F 6", "fake Noah access pass G 6", 
		"fake Noah access pass H 6", "fake Noah access pass I 6", "fake Noah access pass J 6", "fake Noah access pass K 6", "fake Noah access pass L 6", "fake Noah access pass M 6", "fake Noah access pass N 6", "fake Noah access pass O 6", "fake Noah access pass P 6", "fake Noah access pass Q 6", 
		"fake Noah access pass R 6", "fake Noah access pass S 6", "fake Noah access pass T 6", "fake Noah access pass U 6", "fake Noah access pass V 6", "fake Noah access pass W 6", "fake Noah access pass X 6", "fake Noah access pass Y 6", "fake Noah access pass Z 6", "fake Noah attack plan memo", 
		"Traveling Doctor's Credentials", "Guild Pass Permit", "Dune Desert Pass", "Psychologist's Credentials", "Strange Travel Pass", "Strange Travel Pass Epsilon", "Strange Passerby Guild Card", "Passerby healing spring", "Passerby royal cook", "Out of Stock Royal Cook", 
		"Actually passerby-kun", "Guildlight starter kit", "Guild Shop Bonus Ticket", "Guild of Mechanisms 5 Yen Off Coupon", "Mental Patient Request for Bones", "Pass IS Member 1", "Pass IS Member 2", "Pass IS Member 3", "Pass IS Member 4", "Messenger from the Apocalypse", 
		"Ring of Courage", "Fist of Courage", "Ring of Darkness", "Fist of Darkness", "Fist of Disappointment", "Ring of Frustration", "Sword of Healing", "Ring of Healing", "Fist of Healing", "Sword of Rage", 
		"Ring of Rage", "Fist of Anger", "Sword of Grace", "Ring of Grace", "Fist of Grace", "Fist of Laziness", "Ring of Laziness", "Ring of Savages", "Fist of Savages", "Ring of Respect", 
		"Fist of Respect", "Ring of Trial", "Fist of Trial", "Ring of Fate", "Fist of Disdain", "Ring of Dusk", "Ring of Pride", "Ring of Amnesty", "Ring of Mourning", "Ring of Immorality", 
		"Pride Fist", "Funeral Sword", "Lullaby Ring", "Ring of Dedication", "Ring of Redemption", "Ring of Alms", "Twilight Fist", "Ring of Forgiveness", "Fist of Forgiveness", "Fist of Condolences", 
		"Dream Sword", "Ring of Wonder", "Ring of Blessings", "Fist of relief", "Ring of Anxiety", "Fist of Anxiety", "Ring of Serenity", "Fist of Serenity", "Sword of Purification", "Fist of Excitement", 
		"Ring of Excitement", "Ring of Deterioration", "Ring of Deception", "Ring of Mixed Feelings", "Complex Fist", "Ring of Despair", "Ring of Love", "Ring of Reason", "Fist of Reason", "Emotional Arm", 
		"Emotional Ring", "Ring of Death", "Vision Sword", "Complex Emotional Ring u", "Complex Fistʼu", "Ring of Redemption u", "Ring of Immorality u", "Ring of Forgiveness u", "Ring of Blessing u", "Ring of Serenity u", 
		"Ring of Reason u", "Ring of Emotion u", "Blade of Funeral ua", "Phantom Ring ua", "Complex fist ua", "Complex Emotional Ring ua", "Lullaby fist ua", "Ring of Immorality ua", "Divine Healing Platinum Fist ua", "The King of the Heroes’ Keepsakes ua", 
		"The arm of reason ua", "Emotional Ring ua", "Solomon's God Protection Bless V", "Judaslepoxazodia", "Ilharsalicylamide", "(re)blacksmithing", "Crimson shield", "White lotus chancel",};

	/// <summary>
	/// With mode 1 only the damage settlement can run; other modes also clear the per-action flags,
	/// but only if btl_pha is still 5 afterwards.
	/// </summary>
	private void btl_act_end(GameLib app, int mode)
	{
		int i;
		// Follow-up target picked while draining the table; -1 means none was picked, so
		// btl_tuigeki_chk is skipped.
		int tuigeki_target = -1;
		// 0 while no follow-up target is chosen, 1 for a first-come target, and 2 once a target
		// passing the status test is taken; a 2 is never replaced.
		sbyte tuigeki_state = 0;

		// Set first, so the closing block can tell whether a call below moved the phase away from
		// 5.
		app.btl_pha = 5;
		// Damage is settled only once the combo counter has reached its end, or when this is not a
		// player combo; mid-combo calls go straight to the flag clearing.
		if (app.bcombo_num_idx >= app.bcombo_num_max || !app.bcombo_ply_flg)
		{
			// All 4000 slots are scanned, not just up to dam_req_idx_max. In each slot, req[0] is
			// the battle index hit, req[2] is the kind of change and req_dam_tbl_num[i] is the
			// signed amount, where a negative amount lowers the value.
			for (i = 0; i < 4000; i++)
			{
				var req = app.req_dam_tbl[i];
				// A -1 index marks a free slot; slots are freed again at the end of each pass, so
				// each request is applied once.
				if (req[0] == -1)
				{
					continue;
				}

				// Damage to the player whose scr_hensu[269 + idx] equals 2 is negated into a
				// positive running sum. The sum is capped at 999,999,999 and sent to
				// Update_Counter 1037; an amount of -500 adds 500.
				if (app.req_dam_tbl_num[i] < 0 && req[0] < app.btl_ply_max && app.scr_hensu[269 + req[0]] == 2)
				{
					app.rupi_dam_goukei += -app.req_dam_tbl_num[i];
					if (app.rupi_dam_goukei > 999999999L)
					{
						app.rupi_dam_goukei = 999999999L;
					}
					Update_Counter(app, 1037, (int)app.rupi_dam_goukei);
				}

				// Only a target above 0 HP and without flag bit 131072 changes here. Kinds 20 and
				// 28 go to the branches below whether or not the target is alive. Kinds 1 and 29
				// change SP, kind 27 changes the gauge, and every other kind changes HP.
				if (app.btl_chr_hp[req[0]] > 0 && (app.btl_chr_flg[req[0]] & 131072) == 0 && req[2] != 20 && req[2] != 28)
				{
					if (req[2] != 1 && req[2] != 27 && req[2] != 29)
					{
						// HP is clamped to the range 0 to btl_chr_hp_max. A heal of 80 on 950/1000
						// stops at 1000, and a hit of -300 on 200 HP stops at 0.
						app.btl_chr_hp[req[0]] += app.req_dam_tbl_num[i];
						if (app.btl_chr_hp[req[0]] > app.btl_chr_hp_max[req[0]])
						{
							app.btl_chr_hp[req[0]] = app.btl_chr_hp_max[req[0]];
						}
						if (app.btl_chr_hp[req[0]] < 0)
						{
							app.btl_chr_hp[req[0]] = 0;
						}
						if (req[0] >= app.btl_ply_max)
						{
							int emy_no = app.btl_emy_no[req[0] - app.btl_ply_max];
							// For these enemy numbers, or while scr_hensu[317] is 194, the enemy's
							// HP is put back to its maximum, so its HP does not go down.
							if (app.scr_hensu[317] == 194 || emy_no == 999 || emy_no == 330)
							{
								app.btl_chr_hp[req[0]] = app.btl_chr_hp_max[req[0]];
							}
						}
						// Runs for hits only (negative amounts); heals skip the status clearing,
						// scale reset, item cancel and the checks below.
						if (app.req_dam_tbl_num[i] < 0)
						{
							// other_flg bit 64 suppresses the status and scale handling, but not
							// the item cancel or the later checks.
							if ((app.other_flg & 64) == 0)
							{
								// 34816 is 32768 plus 2048. Each of those two status bits is
								// cleared unless its matching flag bit (262144 or 65536) protects
								// it.
								if ((app.btl_chr_stat[req[0]] & 34816) != 0)
								{
									if ((app.btl_chr_flg[req[0]] & 262144) == 0)
									{
										btl_statu_reset(app, req[0], 2048);
									}
									if ((app.btl_chr_flg[req[0]] & 65536) == 0)
									{
										btl_statu_reset(app, req[0], 32768);
									}
								}
								// btl_chr_hp_write still holds the value from before this hit, so
								// this asks whether the target was alive beforehand. A nonzero
								// vector is zeroed and the model is rescaled to btl_chr_scale,
								// using slot scr_hensu[269 + idx] for players and 13 plus the
								// enemy offset for enemies.
								if ((app.btl_chr_flg[req[0]] & 32768) == 0 && app.btl_chr_hp_write[req[0]] > 0 && app.btl_chr_vector[req[0]] != 0)
								{
									app.btl_chr_vector[req[0]] = 0;
									if (req[0] < app.btl_ply_max)
									{
										M_postScale(0 + app.scr_hensu[269 + req[0]], app.btl_chr_scale[req[0], 0], app.btl_chr_scale[req[0], 1], app.btl_chr_scale[req[0], 2]);
									}
									else
									{
										M_postScale(13 + req[0] - app.btl_ply_max, app.btl_chr_scale[req[0], 0], app.btl_chr_scale[req[0], 1], app.btl_chr_scale[req[0], 2]);
									}
								}
							}
							if (req[0] >= app.btl_ply_max)
							{
								// A hit enemy's pending item use is dropped (-1).
								app.emy_req_use_item[req[0] - app.btl_ply_max] = -1;
							}
							// Kind 8 hits skip the bit-512 clear and the hako_break_chk call.
							if (req[2] != 8)
							{
								// Clearing flag2 bit 512 also clears flag bit 4. For a player, the
								// effect object in btl_efe_obj_id is also destroyed, its slot is
								// nulled and GSYS.res_unload_req_flg is raised.
								if ((app.btl_chr_flg2[req[0]] & 512) != 0)
								{
									app.btl_chr_flg2[req[0]] &= ~512;
									app.btl_chr_flg[req[0]] &= ~4;
									if (req[0] < app.btl_ply_max && app.btl_efe_obj_id[app.scr_hensu[269 + req[0]]] != null)
									{
										UnityEngine.Object.Destroy(app.btl_efe_obj_id[app.scr_hensu[269 + req[0]]]);
										app.btl_efe_obj_id[app.scr_hensu[269 + req[0]]] = null;
										GSYS.res_unload_req_flg = 1;
									}
								}
								// Called only for an enemy whose monster_dat_tbl entry 21 has bit
								// 256 and whose kibako_open_chr_flg is still false.
								if (req[0] >= app.btl_ply_max && (app.monster_dat_tbl[req[0] - app.btl_ply_max][21] & 256) != 0 && !app.kibako_open_chr_flg[req[0] - app.btl_ply_max])
								{
									hako_break_chk(app, req[0]);
								}
							}
						}
						// Updated after every HP entry, so the next entry for the same target sees
						// this result as its earlier value.
						app.btl_chr_hp_write[req[0]] = app.btl_chr_hp[req[0]];
					}
					else if (req[2] != 27)
					{
						// Kinds 1 and 29 land here. SP is clamped to 0 to btl_chr_sp_max, unlike
						// kind 20, which has no upper clamp.
						app.btl_chr_sp[req[0]] += app.req_dam_tbl_num[i];
						if (app.btl_chr_sp[req[0]] > app.btl_chr_sp_max[req[0]])
						{
							app.btl_chr_sp[req[0]] = app.btl_chr_sp_max[req[0]];
						}
						if (app.btl_chr_sp[req[0]] < 0)
						{
							app.btl_chr_sp[req[0]] = 0;
						}
						app.btl_chr_sp_write[req[0]] = app.btl_chr_sp[req[0]];
					}
					else if (req[0] < app.btl_ply_max)
					{
						// Kind 27 on a player adds to the gauge through chr_bskill_gauge_add, then
						// copies scr_hensu[800 + n] for display; on an enemy it does nothing.
						chr_bskill_gauge_add(app, app.scr_hensu[269 + req[0]], app.req_dam_tbl_num[i]);
						app.btl_chr_bp_write[req[0]] = app.scr_hensu[800 + app.scr_hensu[269 + req[0]]];
					}

					// At 0 HP, kind 8 hits and targets for which non_death_chk returns nonzero are
					// left at 1 HP; all others go to btl_death_set.
					if (app.btl_chr_hp[req[0]] <= 0)
					{
						if (req[2] == 8)
						{
							app.btl_chr_hp[req[0]] = 1;
							app.btl_chr_hp_write[req[0]] = 1;
						}
						else if (non_death_chk(app, req[0]) != 0)
						{
							app.btl_chr_hp[req[0]] = 1;
							app.btl_chr_hp_write[req[0]] = 1;
						}
						else
						{
							btl_death_set(app, req[0], 0);
						}
					}
					// Player HP and SP are written back into scr_hensu after each entry, where n
					// is scr_hensu[269 + idx]. HP goes through sint_set2 at 394 + n and 1115 + n,
					// and SP is cast to short at 410 + n.
					if (req[0] < app.btl_ply_max)
					{
						sint_set2(app, app.scr_hensu, 394 + app.scr_hensu[269 + req[0]], 1115 + app.scr_hensu[269 + req[0]], app.btl_chr_hp[req[0]]);
						app.scr_hensu[410 + app.scr_hensu[269 + req[0]]] = (short)app.btl_chr_sp[req[0]];
					}
				}
				else if (req[2] == 20)
				{
					// Kind 20 changes SP even on a defeated target or one with bit 131072, and
					// clamps only at 0.
					app.btl_chr_sp[req[0]] += app.req_dam_tbl_num[i];
					if (app.btl_chr_sp[req[0]] < 0)
					{
						app.btl_chr_sp[req[0]] = 0;
					}
					if (req[0] < app.btl_ply_max)
					{
						app.scr_hensu[410 + app.scr_hensu[269 + req[0]]] = (short)app.btl_chr_sp[req[0]];
					}
				}
				else if (req[2] == 28 && req[0] < app.btl_ply_max)
				{
					// Kind 28 feeds the gauge like kind 27, but without the alive check.
					chr_bskill_gauge_add(app, app.scr_hensu[269 + req[0]], app.req_dam_tbl_num[i]);
					app.btl_chr_bp_write[req[0]] = app.scr_hensu[800 + app.scr_hensu[269 + req[0]]];
				}

				// Follow-up targeting considers kinds 2 and 6, plus the first entry reached while
				// nor_atk_heel_flg is set. That flag is cleared afterwards, so later entries count
				// by kind alone.
				if (req[2] == 2 || app.nor_atk_heel_flg || req[2] == 6)
				{
					if (app.btl_com_dat == 1)
					{
						// Applies only when btl_com_dat is 1 and either the actor
						// (btl_act_que_tbl[0]) and the target are on opposite sides or a follow-up
						// from an earlier call is pending.
						if ((app.btl_act_que_tbl[0] < app.btl_ply_max && req[0] >= app.btl_ply_max) || (app.btl_act_que_tbl[0] >= app.btl_ply_max && req[0] < app.btl_ply_max) || app.atk_tuigeki_flg)
						{
							// When atk_hani_chg_soubi_chk returns nonzero, a pending follow-up is
							// taken first, then a downed target, then a target with status bit
							// 65536 and none of the bits in 3328. Otherwise the first entry seen
							// is taken, and each choice clears other_flg bit 32.
							if (atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], -1) != 0)
							{
								if (tuigeki_state == 0 && app.atk_tuigeki_flg)
								{
									tuigeki_target = app.keep_tuigeki_idx;
									app.other_flg &= ~32;
									tuigeki_state = 1;
									app.atk_tuigeki_flg = false;
								}
								else if (app.btl_chr_hp[req[0]] <= 0 || (app.btl_chr_flg[req[0]] & 131072) != 0)
								{
									// A downed target (0 HP or bit 131072) becomes the target only
									// if none is set yet. It is always stored in keep_tuigeki_idx
									// with atk_tuigeki_flg raised, so a later call picks it up
									// through the pending case.
									if (tuigeki_state == 0)
									{
										tuigeki_target = req[0];
										app.other_flg &= ~32;
										tuigeki_state = 1;
									}
									app.keep_tuigeki_idx = (sbyte)req[0];
									app.atk_tuigeki_flg = true;
								}
								else if (tuigeki_state != 2 && (app.other_flg & 8) == 0 && (app.btl_chr_stat[req[0]] & 3328) == 0 && (app.btl_chr_stat[req[0]] & 65536) != 0)
								{
									// State 2 may replace a state-1 target, and only this case
									// sets Attack_Target.
									tuigeki_target = req[0];
									app.Attack_Target = (short)tuigeki_target;
									app.other_flg &= ~32;
									tuigeki_state = 2;
								}
							}
							else if (tuigeki_state == 0)
							{
								tuigeki_target = req[0];
								app.other_flg &= ~32;
								tuigeki_state = 1;
							}
						}
					}
					app.nor_atk_heel_flg = false;
				}

				// All three fields are reset, so a stale kind or amount cannot leak into a later
				// request in this slot.
				req[0] = -1;
				req[1] = 0;
				app.req_dam_tbl_num[i] = 0;
				req[2] = 0;
			}

			// The request count and stan_chk_dam_idx are reset only after the whole table is
			// drained; btl_tuigeki_chk then runs once with the chosen target.
			app.dam_req_idx_max = 0;
			app.stan_chk_dam_idx = -1;
			if (tuigeki_target != -1)
			{
				btl_tuigeki_chk(app, tuigeki_target);
			}

			// Enemies, players whose shown HP is 0 or less, and players with flag bit 16777216 are
			// skipped.
			for (i = 0; i < app.btl_chr_max; i++)
			{
				if (app.btl_chr_hp_write[i] <= 0 || i >= app.btl_ply_max)
				{
					continue;
				}
				if ((app.btl_chr_flg[i] & 16777216) != 0)
				{
					continue;
				}
				// A player showing the motion that motion_chg_chk returns switches to motion 7
				// when any status bit in 40704 is set or HP is under a fifth of max. With max 250
				// the bound is 50, so 49 HP switches; with max 4 the bound is 0 and HP alone never
				// triggers it.
				if (cobj_ani_type[app.scr_hensu[269 + i]] == motion_chg_chk(app, i, 0))
				{
					if ((app.btl_chr_stat[i] & 40704) != 0 || app.btl_chr_hp[i] < app.btl_chr_hp_max[i] / 5)
					{
						btl_animation_req(app.scr_hensu[269 + i], 7, 0f, 0);
					}
				}
				// The reverse case: a player on motion 7 returns to the motion from motion_chg_chk
				// once the status bits are clear and HP is at least a fifth of max.
				if (cobj_ani_type[app.scr_hensu[269 + i]] == 7 && (app.btl_chr_stat[i] & 40704) == 0 && app.btl_chr_hp[i] >= app.btl_chr_hp_max[i] / 5)
				{
					btl_animation_req(app.scr_hensu[269 + i], motion_chg_chk(app, i, 0), 0f, 0);
				}
			}
		}

		// Skipped for mode 1, and when a call above moved btl_pha away from 5.
		if (mode != 1 && app.btl_pha == 5)
		{
			// The actor's flag bit 4 and flag2 bit 512 are kept while other_flg bit 16 is set.
			if ((app.other_flg & 16) == 0)
			{
				app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~4;
				app.btl_chr_flg2[app.btl_act_que_tbl[0]] &= ~512;
			}
			// Flag bits 0x10000002 and flag2 bit 0x80000 are cleared for every character, player
			// or enemy.
			for (i = 0; i < app.btl_chr_max; i++)
			{
				app.btl_chr_flg[i] &= ~0x10000002;
				app.btl_chr_flg2[i] &= ~0x80000;
			}
			app.other_flg &= ~256;
			nor_atk_flg_reset(app);
			if (app.bcombo_num_idx >= app.bcombo_num_max || !app.bcombo_ply_flg)
			{
				app.dam_req_idx_max = 0;
			}
		}
		// Set on every call, including mid-combo calls that changed nothing.
		app.ply_stat_draw_flg = 1;
	}

	/// <summary>
	/// Returns 1 when both battle indices are players or both are enemies, and 0 otherwise. With
	/// btl_ply_max 3, (1, 2) and (4, 5) give 1, and (1, 4) gives 0.
	/// </summary>
	private int chr_grp_chk(GameLib app, int idx, int idx2)
	{
		int ret = 0;
		if ((idx < app.btl_ply_max && idx2 < app.btl_ply_max) || (idx >= app.btl_ply_max && idx2 >= app.btl_ply_max))
		{
			ret = 1;
		}
		return ret;
	}

	/// <summary>
	/// idx is an enemy index, not a battle index. The outputs are takara_item_idx[idx] (-1 for
	/// none) and takara_kara_flg[idx]. Both are reset first, so an enemy outside both number ranges
	/// gets -1 and false before the retry step.
	/// </summary>
	private void get_kibako_item_set(GameLib app, int idx)
	{
		int i, type, roll, num;
		int rate_sum = 0;

		app.takara_item_idx[idx] = -1;
		app.takara_kara_flg[idx] = false;
		if (app.btl_emy_no[idx] >= 263 && app.btl_emy_no[idx] < 269)
		{
			type = app.btl_emy_no[idx] - 263;
			roll = srnd(app) % 1000;
			// With flag2 bit 4194304 set, the roll is doubled and clamped to 999, moving it later
			// in the weight list. In row 0, a roll of 60 picks 63, but doubled to 120 it passes
			// the total of 100 and picks nothing.
			if ((app.btl_chr_flg2[idx + app.btl_ply_max] & 4194304) != 0)
			{
				roll *= 2;
			}
			if (roll >= 1000)
			{
				roll = 999;
			}
			// There is a 10% chance of a weapon. Each loop pass draws a rank below
			// wep_takara_max[type] and keeps it only if rank 0 or 1/rank odds pass, so low ranks
			// win most often. Type 0 has max 0, so it never takes a weapon.
			if (srnd(app) % 100 < 10 && wep_takara_max[type] > 0)
			{
				int rank;
				do
				{
					rank = srnd(app) % wep_takara_max[type];
				} while (rank != 0 && srnd(app) % rank != 0);
				// Rank 2 has offset 2, so the item is 62, 92, 122 or 152.
				app.takara_item_idx[idx] = (short)(60 + wep_atk_upper_idx[rank] + 30 * (srnd(app) % 4));
			}
			else
			{
				// Each row holds Length / 2 pairs, and the loop stops at the first running total
				// above the roll.
				num = takara_tbl[type].Length / 2;
				for (i = 0; i < num; i++)
				{
					rate_sum += takara_tbl[type][i * 2 + 1];
					if (roll < rate_sum)
					{
						app.takara_item_idx[idx] = takara_tbl[type][i * 2];
						break;
					}
				}
			}
			// The empty chance is drawn separately from the item, so an enemy can hold an item and
			// still be flagged empty.
			if (srnd(app) % 100 < kara_percent[type])
			{
				app.takara_kara_flg[idx] = true;
			}
		}
		else if (app.btl_emy_no[idx] >= 275)
		{
			// The rows of iwa_tbl and iwa_kara_percent are picked by enemy number minus 275.
			type = app.btl_emy_no[idx] - 275;
			// A 25 percent draw gives item 323, or item 334 when get_have_item_num(app, 338, 1)
			// reports more than 0; get_takara_set treats those two ids specially.
			if (srnd(app) % 100 < 25)
			{
				app.takara_item_idx[idx] = 323;
				if (get_have_item_num(app, 338, 1) > 0)
				{
					app.takara_item_idx[idx] = 334;
				}
			}
			else
			{
				// Otherwise the roll runs 0 to 499, with the same doubling as above and a clamp at
				// 499.
				roll = srnd(app) % 500;
				if ((app.btl_chr_flg2[idx + app.btl_ply_max] & 4194304) != 0)
				{
					roll *= 2;
				}
				if (roll >= 500)
				{
					roll = 499;
				}
				num = iwa_tbl[type].Length / 2;
				for (i = 0; i < num; i++)
				{
					rate_sum += iwa_tbl[type][i * 2 + 1];
					if (roll < rate_sum)
					{
						app.takara_item_idx[idx] = iwa_tbl[type][i * 2];
						break;
					}
				}
			}
			if (srnd(app) % 100 < iwa_kara_percent[type])
			{
				app.takara_kara_flg[idx] = true;
			}
		}

		// On the first try the rolled contents are kept in the _kp arrays. On a retry
		// (btl_retry_flg nonzero) the kept values overwrite the new roll, so the random draws
		// above still run but the enemy holds what it held before.
		if (app.btl_retry_flg == 0)
		{
			app.takara_item_idx_kp[idx] = app.takara_item_idx[idx];
			app.takara_kara_flg_kp[idx] = app.takara_kara_flg[idx];
		}
		else
		{
			app.takara_item_idx[idx] = app.takara_item_idx_kp[idx];
			app.takara_kara_flg[idx] = app.takara_kara_flg_kp[idx];
		}
	}

	/// <summary>
	/// idx is a battle index, and emy turns it into the enemy index used by get_kibako_item_set.
	/// Mode 0 only marks the enemy; any other mode logs and grants the contents and holds the log
	/// via moji_time and kaiwa_flg.
	/// </summary>
	private void get_takara_set(GameLib app, int idx, int mode)
	{
		int emy = idx - app.btl_ply_max;

		// turuhasi_flg takes this branch even when the roll was empty.
		if (!app.takara_kara_flg[emy] || app.turuhasi_flg)
		{
			// Bit 131072 is the flag that btl_act_end tests to skip HP changes and to treat a
			// target as downed for follow-ups.
			if (mode == 0)
			{
				app.btl_chr_flg[idx] |= 131072;
			}
			else
			{
				// Enemy number 29 ignores the rolled contents and awards from
				// lv_toppa_bonus_taru_tbl instead. With scr_flg[218] at 2, the triple at index 6
				// gives up to forty of item 69, and scr_flg[218] then moves on to the next triple.
				if (app.btl_emy_no[emy] == 29)
				{
					int bonus = app.scr_flg[218] * 3;
					if (japan)
					{
						btl_msg_log_set(app, item_nam_tbl[lv_toppa_bonus_taru_tbl[bonus + 1]] + "を", lv_toppa_bonus_taru_tbl[bonus + 2] + "個手に入れた！", 40);
					}
					else
					{
						btl_msg_log_set(app, e_item_nam_tbl[lv_toppa_bonus_taru_tbl[bonus + 1]], lv_toppa_bonus_taru_tbl[bonus + 2] + " found!", 40);
					}
					// Items are added one at a time, and each addition is skipped once 99 are
					// held.
					for (int i = 0; i < lv_toppa_bonus_taru_tbl[bonus + 2]; i++)
					{
						if (get_have_item_num(app, lv_toppa_bonus_taru_tbl[bonus + 1], 0) < 99)
						{
							item_chk(app, lv_toppa_bonus_taru_tbl[bonus + 1], 1);
						}
					}
					app.scr_flg[218]++;
				}
				else if (app.takara_item_idx[emy] == 323 || app.takara_item_idx[emy] == 334)
				{
					// Item 323 is worth 1 and item 334 is worth 2, added to btl_shouhi_agp_num
					// rather than to the item stock. The total is capped so the kakin_hensu value
					// plus it stays at most 99999; with 99998 stored and 0 pending, adding 2 gives
					// 2, which is cut to 1.
					int agp = 1;
					if (app.takara_item_idx[emy] == 334)
					{
						agp = 2;
					}
					srnd(app);
					if (japan)
					{
						btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[emy]], "を発掘した！", 40);
					}
					else
					{
						btl_msg_log_set(app, e_item_nam_tbl[app.takara_item_idx[emy]], " unearthed!", 40);
					}
					app.btl_shouhi_agp_num += agp;
					if (sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num > 99999)
					{
						app.btl_shouhi_agp_num = 99999 - sint_get(app, app.kakin_hensu, 0);
					}
				}
				else if (app.takara_item_idx[emy] != -1)
				{
					// Other items are logged with the unearthed text for enemy numbers 275 and up
					// and the found text otherwise, then added once unless 99 are held. A -1 item,
					// from a roll past the weight total, logs nothing.
					if (japan)
					{
						if (app.btl_emy_no[emy] >= 275)
						{
							btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[emy]], "を発掘した！", 40);
						}
						else
						{
							btl_msg_log_set(app, item_nam_tbl[app.takara_item_idx[emy]], "を手に入れた！", 40);
						}
					}
					else if (app.btl_emy_no[emy] >= 275)
					{
						btl_msg_log_set(app, e_item_nam_tbl[app.takara_item_idx[emy]], " unearthed!", 40);
					}
					else
					{
						btl_msg_log_set(app, e_item_nam_tbl[app.takara_item_idx[emy]], " found!", 40);
					}
					if (app.takara_item_idx[emy] != -1 && get_have_item_num(app, app.takara_item_idx[emy], 0) < 99)
					{
						item_chk(app, app.takara_item_idx[emy], 1);
					}
				}
				// Set for every nonzero mode in this branch, even when no item was logged.
				app.moji_time = 40;
				app.kaiwa_flg = true;
			}
		}
		else if (mode == 0)
		{
			// As in the first branch, mode 0 only sets the mark, whether or not the roll was
			// empty.
			app.btl_chr_flg[idx] |= 131072;
		}
		else
		{
			// An empty result logs through btl_msg_log_set2, using the nothing-unearthed text for
			// enemy numbers 275 and up and the empty text otherwise.
			if (japan)
			{
				if (app.btl_emy_no[emy] >= 275)
				{
					btl_msg_log_set2(app, "何も発掘できなかった…", 40);
				}
				else
				{
					btl_msg_log_set2(app, "からっぽだった…", 40);
				}
			}
			else if (app.btl_emy_no[emy] >= 275)
			{
				btl_msg_log_set2(app, "Nothing unearthed...", 40);
			}
			else
			{
				btl_msg_log_set2(app, "Empty...", 40);
			}
			app.moji_time = 40;
			app.kaiwa_flg = true;
		}
	}

	/// <summary>
	/// Passes flg to btl_stat_flg_set with 1 as the last argument, then resets the matching
	/// counters: 512 resets counter 1, 1024 counter 2, 2048 counter 4, 4096 counter 6, 8192 counter
	/// 32 and 32768 counter 5. btl_act_end passes 2048 and 32768 one at a time.
	/// </summary>
	private void btl_statu_reset(GameLib app, int idx, int flg)
	{
		btl_stat_flg_set(app, idx, flg, 1);
		if ((flg & 512) != 0)
		{
			stat_counter_set(app, idx, 1, 0, 0);
		}
		if ((flg & 1024) != 0)
		{
			stat_counter_set(app, idx, 2, 0, 0);
		}
		if ((flg & 2048) != 0)
		{
			stat_counter_set(app, idx, 4, 0, 0);
		}
		if ((flg & 4096) != 0)
		{
			stat_counter_set(app, idx, 6, 0, 0);
		}
		if ((flg & 8192) != 0)
		{
			stat_counter_set(app, idx, 32, 0, 0);
		}
		if ((flg & 32768) != 0)
		{
			stat_counter_set(app, idx, 5, 0, 0);
		}
		// Each bonus mask pairs a low bit with the bit four places higher (17 = 1 + 16, 34 = 2 +
		// 32, 68 = 4 + 64, 136 = 8 + 128). Either bit zeroes that stat bonus, so flg 32 zeroes
		// btl_chr_add_str.
		if ((flg & 17) != 0)
		{
			app.btl_chr_add_agl[idx] = 0;
		}
		if ((flg & 34) != 0)
		{
			app.btl_chr_add_str[idx] = 0;
		}
		if ((flg & 68) != 0)
		{
			app.btl_chr_add_def[idx] = 0;
		}
		if ((flg & 136) != 0)
		{
			app.btl_chr_add_mnd[idx] = 0;
		}
	}
}
