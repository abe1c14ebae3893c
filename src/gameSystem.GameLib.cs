/*
 * Gathers the working values the game code shares as public instance fields of GameLib, nested
 * inside gameSystem. These cover button states and counters, screen and map geometry, script
 * message cursors, menu selections, battle tallies, warp targets and player action work. No field
 * has an initialiser, so each starts at its C# default (0, false, '\0', null or an all-zero
 * struct) until other code assigns it. Many values come in pairs or groups: a current value with a
 * bk_ or old copy, or a start index with a max. Nothing here keeps those copies in step, so
 * whoever writes one side must also update the other.
 */
using UnityEngine;

public partial class gameSystem
{
	public partial class GameLib
	{
		/// <summary>
		/// A signed byte, so it holds -128 to 127, and it starts at 0.
		/// </summary>
		public sbyte lock_flg;		// ロックフラグ
		/// <summary>
		/// C# strings are immutable, so a buffer operation on this field replaces the whole
		/// reference rather than editing characters in place. It starts as null, so code that reads
		/// it before the first assignment has to handle null.
		/// </summary>
		public string num_str_buff;		// 数字文字列変換用名前バッファ
		public short next_not_flip_cnt;		// 次に残る連続回数
		public string str_buff;		// 文字列操作用のバッファ
		/// <summary>
		/// The key and joy values are 64-bit. Combining one of them with an int such as KeyBuff
		/// widens the int to long automatically. Storing a long result back into an int needs an
		/// explicit cast, which drops the upper 32 bits.
		/// </summary>
		public long key;
		public long joy_chk;
		public long joy_memo;
		public long joyCnt;
		public long joyCntPad;

		/// <summary>
		/// Being long, this count cannot realistically overflow when incremented by one per step,
		/// since that would take more than 9.2 × 10^18 steps. The sbyte joyCnt_cnt further down
		/// wraps after 127.
		/// </summary>
		public long joyCntPadCnt;		// 連続入力チェック用
		public long joyPad;
		public long joySripKey;
		public long joy_mem;
		public int _not_key_cnt;

		/// <summary>
		/// _joyOld and joyOld are two separate fields whose names differ only by the leading
		/// underscore, and joyKeyOld is a third. Writing one never changes the others, so a change
		/// to a hold check must use the same field its reader uses.
		/// </summary>
		public long _joyOld;		// 長押しチェック用

		public int fontHeight;		// フォントの高さ

		public int fonty;		// フォントの始点

		public int endFlg;		// 終了コマンド読み込み終了

		public int _cur_before;		// カレント位置記録（1つ前）（改）

		public int menu_one_select_cnt;

		/// <summary>
		/// These are distinct from offWidth and offHeight declared later. C# names are
		/// case-sensitive, so the capital W and H make those a separate pair of storage slots.
		/// </summary>
		public int _offwidth;

		public int _offheight;

		public int bold_flg;		// 太文字フラグ

		public int bold_col;		// 太文字色番号

		public int bold_flg_type;

		/// <summary>
		/// Other size pairs exist in this class (offWidth/offHeight, _offwidth/_offheight,
		/// scrn_width/scrn_height). Nothing ties them to width and height, so a change here is not
		/// reflected in any of them.
		/// </summary>
		public int width;		// 画面サイズ横幅

		public int height;		// 画面サイズ高さ

		public int _sensor_pause_flg;

		/// <summary>
		/// _pause_flg, Pause_flg, btl_pause_flg and _sensor_pause_flg are four independent ints.
		/// _pause_flg and Pause_flg do not alias despite the same letters, so a pause set through
		/// one is invisible to code that tests another.
		/// </summary>
		public int _pause_flg;		// ポーズ中フラグ

		/// <summary>
		/// srnd_num and srnd2_num are 64-bit signed values. Arithmetic on them past long.MaxValue
		/// (9,223,372,036,854,775,807) wraps silently in C#'s default unchecked context.
		/// </summary>
		public long srnd_num;

		public long srnd2_num;

		public int vib_cnt;		// 振動の長さのカウント

		/// <summary>
		/// byte is unsigned, 0 to 255. Decrementing a byte field such as this one or end_idx at 0
		/// wraps to 255 in an unchecked context, so a countdown here has to stop at zero.
		/// </summary>
		public byte game_end_flg;

		public byte end_idx;

		public int scr_msg_draw_chk;

		public int scr_msg_record;

		public string keep_scr_name;

		public short scr_keep_msg_idx;

		public short scr_keep_msg_idx2;

		public int key_zero_cnt;		// キーを押していない時間カウント

		public int key_zero_cnt_time;

		public int spc_key_zero_cnt_time;

		public int not_key_zero_cnt_time;

		public int scr_msg_draw_cnt;

		public int scr_msg_draw_cnt_old;

		public int not_scr_msg_draw_cnt;

		public int scr_msg_draw_flg_cnt;

		public int scr_msg_draw_flg_cnt_max;

		public byte rireki_disp_flg;

		/// <summary>
		/// joyKeyOld, joyOld and _joyOld are three separate long fields. A long-press change has to
		/// pick the one its reader uses, because none of them follows the others.
		/// </summary>
		public long joyKeyOld;		// 長押し改善用

		public long joy;		// 入力オン

		public long joyTrg;		// 入力トリガー

		/// <summary>
		/// joyAdd, joyAddTrg and joyAddOld form a group parallel to joy, joyTrg and joyOld. They
		/// are separate fields, so updating one group leaves the other unchanged.
		/// </summary>
		public long joyAdd;		// 追加入力オン

		public long joyAddTrg;		// 追加入力トリガー

		public long joyAddOld;		// 追加入力長押し判定用

		/// <summary>
		/// Declared long although described as a flag. C# has no implicit long-to-bool conversion,
		/// so it is tested by comparison, e.g. joy_wait != 0.
		/// </summary>
		public long joy_wait;		// 長押し抑制フラグ

		public long joyOld;		// 長押しチェック

		public long next_key_trg;

		public int mnuFlg;		// メニュー中フラグ

		/// <summary>
		/// gamPha has two other copies, bk_gamPha and gamPhaMem. All three are plain ints with no
		/// link, so a phase saved into one is only restored when code copies it back.
		/// </summary>
		public int gamPha;		// ゲーム内の処理フェーズ

		public short not_flip_cnt;

		public short not_flip_cnt_w;

		/// <summary>
		/// btl_ply_max and btl_chr_max are shorts, while player_max is an sbyte capped at 127.
		/// Copying between them needs a cast toward the smaller type.
		/// </summary>
		public short btl_ply_max;		// 戦闘中の味方の最大数

		public byte reset_cnt;

		public int dialogFlg;

		public sbyte sys_key_req_hosei_flg;

		/// <summary>
		/// gamIniFlg and gamIniFlg2 start false. Being bool, they carry only two states, unlike the
		/// int flags around them, which could hold more.
		/// </summary>
		public bool gamIniFlg;		//	ゲーム処理初期化フラグ

		public bool gamIniFlg2;		//	ゲーム処理初期化フラグ(メニュー等移動中）

		public long joyOffTrg;		// オフボタンのトリガー情報

		public long joyNowTrg;		// 今押されているトリガー

		public long joyJustTrg;		// 最新のトリガー情報に

		/// <summary>
		/// map_size_x and map_size_y are shorts (at most 32,767). C# promotes short arithmetic to
		/// int, so map_size_x * map_size_y cannot overflow: even 32,767 × 32,767 = 1,073,676,289
		/// fits in int. Storing the product back into a short needs a cast and would truncate it.
		/// </summary>
		public short map_size_x;		// マップサイズＸ

		public short map_size_y;		// マップサイズＹ

		public short map_put_size_x;		// 描画マップサイズＸ

		public short map_put_size_y;		// 描画マップサイズＹ

		/// <summary>
		/// map_cel_size and map_cel_line_x are shorts, and a product such as 32 × 40 = 1,280 comes
		/// out as int through promotion. Assigning it to a short field requires an explicit cast.
		/// </summary>
		public short map_cel_size;		// マップセルサイズ

		public short map_cel_line_x;		// マップセルの横並びセル数

		public short mini_map_put_size_x;		// ミニマップ描画サイズＸ

		public short mini_map_put_size_y;		// ミニマップ描画サイズＹ

		public short mini_map_pos;		// ミニマップ横描画位置

		/// <summary>
		/// An sbyte counter: an increment past 127 wraps to -128 in an unchecked context, which
		/// flips the sign of any test based on it.
		/// </summary>
		public sbyte mini_map_wait;		// ミニマップ点滅用

		public short map_emy_flg;

		public int map_rewrite_flg;		// マップ再描画フラグ

		public int now_def_cam_type;		// 現在のカメラ種別

		public int map_reload_flg;		// マップ再ローディングフラグ

		public int scr_tobi_flg;		// 画面移動フラグ

		public int scr_loop_flg;		// 画面ループフラグ

		/// <summary>
		/// scr_x and scr_y pair with the scr_min_* and scr_max_* bounds below. Nothing in these
		/// declarations keeps scr_min_x ≤ scr_x ≤ scr_max_x, so any clamp to that range belongs to
		/// the code that moves the screen.
		/// </summary>
		public int scr_x;		// 画面位置Ｘ

		public int scr_y;		// 画面位置Ｙ

		public int scr_min_x;		// 画面最小値Ｘ

		public int scr_min_y;		// 画面最小値Ｙ

		public int scr_max_x;		// 画面最大値Ｘ

		public int scr_max_y;		// 画面最大値Ｙ

		public int scr_put_size_x;		// 可変画面サイズＸ

		public int scr_put_size_y;		// 可変画面サイズＹ

		public short map_addx;		// マップ表示開始位置ずらし

		public short map_addy;		// マップ表示開始位置ずらし

		public short map_next_x;		// 画面次位置指定Ｘ

		public short map_next_y;		// 画面次位置指定Ｙ

		public sbyte map_mov_cnt;		// マップ移動中カウント

		public sbyte map_ask_flg;

		public int map_tim_cnt;

		public sbyte enco_chk_flg;

		public int scr_put_dot_size_x;		// 可変画面ドットサイズＸ

		public int scr_put_dot_size_y;		// 可変画面ドットサイズＹ

		public int scr_ofs_x;		// スクリーンオフセットＸ

		public int scr_ofs_y;		// スクリーンオフセットＹ

		public int btl_scr_mode;

		/// <summary>
		/// These mini map values are declared apart from the main screen's scr_x, scr_y and size
		/// fields and are not derived from them, so each set is written on its own.
		/// </summary>
		public int mini_scr_x;		// ミニマップ表示Ｘ

		public int mini_scr_y;		// ミニマップ表示Ｙ

		public int mini_scr_put_size_x;		// ミニ描画ゲーム画面サイズＸ

		public int mini_scr_put_size_y;		// ミニ描画ゲーム画面サイズＹ

		public int mini_scr_put_dot_size_x;		// ミニ描画ドットサイズＸ

		public int mini_scr_put_dot_size_y;		// ミニ描画ドットサイズＹ

		public int v2_scr_idx;

		public int v2_scr_chr;

		/// <summary>
		/// Per the existing comment, this holds the parameter plus one, so a parameter of 3 is
		/// stored as 4. With sbyte storage, the largest parameter that still fits is 126, stored as
		/// 127.
		/// </summary>
		public sbyte scr_stop_cnt;		// マップスクロールストップ用カウント(一応パラメータ+1)

		/// <summary>
		/// genFlg and delFlg share the single counter genCnt. Each flag has no count of its own.
		/// </summary>
		public sbyte genFlg;		// 自動生成フラグ

		public sbyte delFlg;		// 自動消去フラグ

		public int genCnt;		// 自動生成・消去カウント

		public int ONKeyBuff;

		public int KeyBuff;

		public int UNKeyBuff;

		public short draw_gage_flg;

		public short draw_gage_len;

		/// <summary>
		/// _init_flg and init_flg further down are distinct ints; the underscore is part of the
		/// name.
		/// </summary>
		public int _init_flg;		// 初期化フラグ(startイベント1回読み込み用

		/// <summary>
		/// An int counted up by one passes int.MaxValue (2,147,483,647) and wraps to -2,147,483,648
		/// in an unchecked context, so any seed or timer taken from it changes sign at that point.
		/// </summary>
		public int sysTim;		// システムタイマー（種用）

		public int curTim;		// カーソルタイマー

		public int curTim2;		// カーソルタイマー

		/// <summary>
		/// gamMod and gamModNext form a current/next pair. They are separate ints, so writing
		/// gamModNext does not by itself change gamMod.
		/// </summary>
		public int gamMod;		// ゲームモードフラグ（基本ループ用）

		public int gamModNext;		// 次のゲームモードフラグ

		public int errNum;		// エラー番号

		public int bk_gamPha;

		/// <summary>
		/// bk_bgm and bk_bgm2 are two independent int copies; restoring from one leaves the other
		/// untouched.
		/// </summary>
		public int bk_bgm;		// BGM全体のバックアップ
		public int bk_bgm2;

		/// <summary>
		/// _jump_url and _jump_url2 start null rather than holding any text.
		/// </summary>
		public string _jump_url;

		public string _jump_url2;

		public int mov_vec;		// トップメニューフリック用

		/// <summary>
		/// mov_joy_old is an int while the joy values are long. Copying a joy value into it needs
		/// an explicit cast that keeps only the low 32 bits.
		/// </summary>
		public int mov_joy_old;		// ボタンを離したかどうかのチェック	

		/// <summary>
		/// An sbyte frame count: a hold counted past 127 frames wraps to -128 unless the counter is
		/// capped first.
		/// </summary>
		public sbyte joyCnt_cnt;		// バーチャルパッド押しっぱなしフレーム数

		public int key_stat;		// トップメニューでのキー状態

		public bool intFlg;		// 割り込み禁止フラグ

		public bool _intEve;

		public int now_col;

		public int huti_col;

		public int shadow_col;		// 影色

		public int paint_flg;

		public int paint_mode;

		public bool now_not_flip_flg;

		public int Pause_flg;		// ポーズ中フラグ

		public int ret_title;		// タイトルへ戻るフラグ

		public sbyte paint_sub_flg;

		public sbyte spr_trew_flg;

		public sbyte key_pause_flg;

		public sbyte quick_save_flg;		// クイックセーブを行うか

		public sbyte quick_save_cansel;		// クイックセーブ中キャンセル

		public sbyte dialog_disp_flg;		// ダイアログ非表示フラグ

		public int btl_pause_flg;		// ポーズ中フラグ

		public int dia_sub_str_col_num;

		public int diaTim;		// ダイアログタイマー

		/// <summary>
		/// selNum, selMax, selVec, selXlen and selLoopMode each have a bk_ twin of the same int
		/// type, so a selection setup can be copied across and back without casts. The twins are
		/// independent, so restoring only some leaves the rest as they were.
		/// </summary>
		public int selNum;		// 選択項目番号

		public int bk_selNum;

		public int selMax;		// 選択最大値

		public int bk_selMax;

		/// <summary>
		/// Only 0 and 1 are described; the int type itself admits any other value.
		/// </summary>
		public int selVec;		// 任意選択方法（縦横） 0:縦 1:横

		public int bk_selVec;

		public int selXlen;		// 縦に表示される最大数

		public int bk_selXlen;

		/// <summary>
		/// As with selVec, int storage admits more values than the two described.
		/// </summary>
		public int selLoopMode;		// ループの種類　0が通常選択で最後まで移動不可、1で完全ループ

		public int bk_selLoopMode;

		/// <summary>
		/// selOpt and selOptSta are separate from selOption, selOptIdx and selOptNum declared
		/// further down; none of these fields refers to another.
		/// </summary>
		public int selOpt;		// オプションの状態

		public int selOptSta;		// オプションの開始位置

		public int menu_sel;		// どのメニューを出すか

		public int snd_wait;		// サウンド再生１Fディレイ

		public int pause_bgm_flg;

		public int vib_time_cnt;

		/// <summary>
		/// As separate ints, offWidth and offHeight only match width and height after an explicit
		/// copy. A later change to width is not mirrored here.
		/// </summary>
		public int offWidth;		// 画面サイズ横幅をバックアップ

		public int offHeight;		// 画面サイズ高さをバックアップ

		/// <summary>
		/// Being long, these can hold counts past the int limit of 2,147,483,647, which in
		/// milliseconds is about 24.8 days.
		/// </summary>
		public long startGameTime;		// ゲームスタートしてからの時間を保存

		public long suspendTime;		// 一時停止してからの時間を保存

		public bool snow_btl_map_flg;

		/// <summary>
		/// d_light and light_obj are Unity object references and start null. Unity's overloaded ==
		/// also reports a destroyed object as null, so one null check covers both the unassigned
		/// and the destroyed case.
		/// </summary>
		public UnityEngine.Light d_light;

		public UnityEngine.GameObject light_obj;

		public int draw_tex_scale;

		public sbyte taiken_save_flg;		// デモ体験してたらロック

		/// <summary>
		/// Only the Chg values have backups (bk_sftKeyChg, bk_sftKeyChg2). sftKeyNum and sftKeyNum2
		/// have none, so restoring from the backups leaves the Num values as they are.
		/// </summary>
		public int sftKeyChg;		// バーチャルパッドの入れ替えフラグ

		public int sftKeyNum;		// バーチャルパッドの入れ替えフラグ

		public int sftKeyChg2;		// セレクトボタンの入れ替えフラグ

		public int sftKeyNum2;		// セレクトボタンの入れ替えフラグ

		public int bk_sftKeyChg;		// バーチャルパッドの入れ替えフラグ

		public int bk_sftKeyChg2;		// セレクトボタンの入れ替えフラグ

		public sbyte shpFlg;		// お店の処理フラグ

		public sbyte datLodFlg;		// データロード中のゴミ画面消しフラグ

		public sbyte ttlDsp;

		public bool cut_cen_data_flg;

		public sbyte cut_cancel_flg;

		public bool map_op_del_flg;

		public sbyte get_res_mode;

		public sbyte get_res_mode_idx;

		public int efe_draw_time;		// 移動エフェクトの待ち状態

		public int efe_draw_st_time;		// 移動エフェクトの待ち状態

		public int efe_draw_flg;		// 移動エフェクトの種類

		public int efe_draw_spd;		// 移動エフェクトのスピード

		public int efe_draw_next_bg;		// 移動エフェクトの切り替えBG番号

		public int efe_draw_key_wait;		// 移動エフェクトのキー待ち

		public short map_effect_mode;

		public short draw_req_alpha;		// AE_IMAGE_ALPHAで出した画像の透明度用ワーク

		public int credit_timer;

		public int credit_idx;

		public sbyte credit_img_idx;

		public sbyte credit_img_idx2;

		/// <summary>
		/// mapNum, fldNum and plaNum are ints, while mapNumDsp and plaNumDsp further down are
		/// shorts. Copying into the display fields needs a cast, and a number above 32,767 would
		/// wrap to a negative value.
		/// </summary>
		public int mapNum;		// マップ番号

		public int fldNum;		// マップレベル番号

		public int plaNum;		// マップフィールド番号

		public sbyte proPha;

		public short pro_fill_ht;

		public short pro_str_idx;

		public int shop_all_price;

		public sbyte datIni;		// データを初期化するか

		public string semi_auto_msg;

		public short have_item_list_max;

		public short now_list_cnt_max;

		public sbyte continue_flg;		// コンティニュー状態情報

		public sbyte con_mst_flg;

		/// <summary>
		/// The warp target is spread over separate fields (worpMap, worpPosX/Y/Z, worpMuki). Code
		/// that sets a new target has to write each of them, or values from an earlier warp remain.
		/// </summary>
		public sbyte worpFlg;		// ワープ判定確認用フラグ

		public int worpPosX;		// ワープ用配置Ｘ

		public int worpPosY;		// ワープ用配置Ｙ

		public int worpPosZ;		// ワープ用配置Ｚ

		/// <summary>
		/// worpMuki is an sbyte while worpMukiSub is a short. Casting a short into it keeps only
		/// the low 8 bits, so 200 becomes -56.
		/// </summary>
		public sbyte worpMuki;		// ワープ判定確認用向き

		public int worpMap;		// ワープ先のマップ番号

		public sbyte worpWalk;

		public sbyte map_worp_cnt;

		public sbyte map_worp_make_flg;		// マップ切り替え時ワープ作成フラグ

		public sbyte help_idx;		// ヘルプのどれを呼ぶかのインデックス

		public sbyte help_sub_idx;		// ヘルプのサブメニュー

		public short help_idx_sta;

		/// <summary>
		/// Shorts cap these HP values at 32,767. An int HP of 40,000 cast to short becomes -25,536.
		/// </summary>
		public short save_item_hp;		// 保存するアイテムのHP

		public short save_item_hp_max;		// 保存するアイテムのHP

		public short save_item_stat;

		public short save_item_chr_idx;		// 保存するアイテムにくっつけるキャラ

		public sbyte clr_save_flg;

		public int scrn_width;		// 今のスクリーンの本当の解像度

		public int scrn_height;		// 今のスクリーンの本当の解像度

		public int k_skl_idx;

		public int bh_item_list_max;

		public sbyte btbg_kousei_tbl_idx;		// 戦闘エフェクトの背景構成の配列

		/// <summary>
		/// The name input fields are all shorts except name_input_end_chk (sbyte). name_input_cnt
		/// and name_input_idx are separate counts that nothing here keeps equal.
		/// </summary>
		public short input_chr_no;		// 名前入力キャラ番号

		public short name_input_idx;		// 名前入力インデックス

		public short name_input_mode;		// 名前入力モード

		public short name_input_end;		// 文字欄がいっぱいで名前入力終了フラグ

		public short name_input_csr_x;		// 文字欄カーソルＸ

		public short name_input_csr_y;		// 文字欄カーソルＹ

		public short name_input_on_flg;		// 入力文字フラグ

		public short name_input_cnt;		// 入力文字数

		public sbyte name_input_end_chk;

		public sbyte efe_wait_pha;		// ワープエフェクトフェーズ

		public sbyte efe_wait_worp_muki;		// 向き

		public short efe_wait_worp_x;

		public short efe_wait_worp_y;

		public sbyte ply_stat_draw_flg;

		public sbyte gage_disp_flg;

		public bool atk_hit_draw_flg;

		public bool atk_hit_draw_flg2;

		public bool atk_hit_draw_flg_chk;

		public bool atk_hit_draw_flg_chk2;

		public sbyte camera_num;		// どのカメラが動いているか

		public int efe_cam_idx;		// 再生しているインデックス

		public int efe_cam_time;

		public short trans_mode;

		public int nearest_mode;

		public short color_kye_mode;

		public int logo_idx;

		public int logo_cnt;

		public int fade_cnt;

		public int sync_time;

		public int init_flg;

		public short recordstore_err;

		/// <summary>
		/// An int rather than a bool, so a nonzero value counts only through an explicit
		/// comparison.
		/// </summary>
		public int crc_table_computed;

		public int gamPhaMem;		// ゲームフェーズメモ

		/// <summary>
		/// The deb fields are plain ints with no conditional compilation around them. They exist in
		/// every build that includes this class and start at 0.
		/// </summary>
		public int debIdx;		// デバック

		public int debExpFlg;		// デバック

		public int debSklExpFlg;		// デバック

		public int debBSklExpFlg;		// デバック

		public int debBtlFlg;		// デバック

		public int debGldNum;		// デバック

		public int debBsklNum;		// デバック

		public int debComIdx;		// デバック

		public int debRituMax;		// デバック

		public int debItemMax;		// デバック

		public int debIdxSta;		// デバック

		public int player_walk_end_flg;		// プレイヤー歩数連動終了フラグ

		public short eveChrCnt;		// ゲーム内でのキャラ表示してる数

		public int pshChr;

		public short scr_btl_field;		// 戦闘シーン演出

		public short keep_btl_field;		// 戦闘シーン演出保存スクリプトにわたす

		public sbyte keep_data_chk_start;

		/// <summary>
		/// btl_pha, ret_btl_pha_idx and kepp_btl_pha (further down) are separate ints. A phase
		/// stored in one does not update the others.
		/// </summary>
		public int btl_pha;		// 現在の戦闘フェーズ

		public int ret_btl_pha_idx;

		/// <summary>
		/// Each reward has a _bonus companion, and no field holds their sum. A total such as 120 +
		/// 30 = 150 exists only where code adds the two.
		/// </summary>
		public int btl_get_exp;

		public int btl_get_gold;

		public int btl_get_exp_bonus;

		public int btl_get_gold_bonus;

		public int btl_effect;

		public int skillIdxSta;

		public int learning_skill_no;

		public int learning_msg_wait;

		public int moji_time;

		public int dam_ani_time;

		public int btl_damage_point;

		public int all_damage_point;

		/// <summary>
		/// The damage totals are long, so running sums of int hits do not overflow: three hits of
		/// 1,000,000,000 make 3,000,000,000, past int.MaxValue but well inside long. Adding an int
		/// to a long widens the int first.
		/// </summary>
		public long btl_total_dam;

		public long btl_total_dam2;

		public long btl_high_total_dam2;

		public long rupi_dam_goukei;

		/// <summary>
		/// btl_damage_max is an int, unlike the long totals above. A total copied into it needs a
		/// cast, which truncates above 2,147,483,647.
		/// </summary>
		public int btl_damage_max;

		public int btl_get_skill_point;

		public int btl_get_skill_point_bonus;

		public short keep_get_sp;

		public short nor_atk_num;

		public short btl_mst_max;

		public short Attack_Target;		// 現在の攻撃対象

		public short keep_Target;		// 対象を狙う

		public short now_turn_chr;

		public short btl_chr_death;

		public short btl_ply_death;

		public short btl_act_stn_time;

		public short other_flg;

		public short battle_efe_idx;

		public short loop_exp_point;

		public short rare_percentage_up;

		public short speak_tbl_idx;

		public short btl_shouhi_hp;

		public short btl_shouhi_ep;

		public short btl_all_trun;

		public short result_ani_time;

		public short get_bskill_num;

		public short skl_combo_num;

		public short skl_combo_draw_num;

		public short skl_combo_draw_num_sub;

		public short act_chr_idx;

		public short dam_req_idx_max;

		public short dam_req_idx_max_kp;

		public short tag_set_idx_max;

		public short skl_combo_draw_num_max;

		public short dam_up_tag_idx;

		public short stan_chk_dam_idx;

		/// <summary>
		/// Most battle waits and timers from here on are sbyte, holding at most 127. A countdown
		/// decremented past 0 becomes -1, so an == 0 test misses it once a step is skipped, while
		/// &lt;= 0 still catches it.
		/// </summary>
		public sbyte btl_acm_mov_wait;

		public short btl_toppa_klv;

		public short btl_get_kp;

		public sbyte death_voi_wait;

		public sbyte btl_item_use_cnt;

		public sbyte kp_tag_lock_idx;		// タグがロックされてる番号

		public sbyte btl_over_kill_max;

		public sbyte keep_atk_wait;

		public sbyte keep_snd_wait;

		public sbyte keep_act_chr_idx;

		public sbyte dam_req_idx;

		public sbyte btlaniTime;

		public sbyte btlaniTime2;

		public sbyte btlemyTime;

		public sbyte startbtlaniTime;

		/// <summary>
		/// btldeathTime is a short, unlike the neighbouring sbyte times, so it can count past 127.
		/// </summary>
		public short btldeathTime;

		public sbyte result_wait;

		public sbyte get_item_wait;

		public sbyte atk_btl_wait;

		public sbyte forward_cnt;

		public sbyte back_cnt;

		public sbyte get_item_cnt;

		public sbyte area_check;

		public sbyte keep_ev_no;

		public sbyte keep_ev_chr;

		public sbyte result_phase;

		public sbyte btl_com_pha;

		public sbyte dam_draw_position;

		public sbyte double_atk_death_time;

		public sbyte reflect_cnt;

		public sbyte reflect_cnt_keep;

		public sbyte atk_dam_late;

		public short efe_chk_cnt;

		public sbyte mov_chk_cnt;

		public sbyte get_exp_late;

		public sbyte get_gold_late;

		public sbyte get_exp_late2;

		public sbyte get_gold_late2;

		public sbyte damage_wait;

		public sbyte keep_bgm_no;

		public sbyte keep_bgm_wait;

		public sbyte bcombo_num_max;

		public sbyte bcombo_num_idx;

		public sbyte takara_num;

		public sbyte takara_op_ani_wait;

		public sbyte tag_area_draw_wait;

		public sbyte drop_item_msg_idx;

		public sbyte btl_menu_move_time;

		public sbyte btl_menu_move_set_time;

		public sbyte moshasu_chr_idx;

		public sbyte moshasu_chr_ebup;

		/// <summary>
		/// Every bool in this long run starts false. Nothing here resets them between battles, so
		/// each keeps its value until code assigns it again.
		/// </summary>
		public bool btl_menu_move_set_flg;

		public bool dcounter_end_flg;

		public bool dcounter_chk_flg;

		public bool btl_sp_up_flg;

		public bool btl_gold_up_flg;

		public bool btl_exp_up_flg;

		public bool btl_sp_up_flg2;

		public bool btl_gold_up_flg2;

		public bool btl_exp_up_flg2;

		public bool takara_op_end;

		public bool skl_combo_num_flg;

		public bool attack_hit_flg;

		public bool btl_end_flg;

		public bool ncall_flg;

		public bool effect_draw_end;

		public bool btl_menu_flg;

		public bool btl_esc_flg;

		public bool dam_non_hendou;

		public bool btl_all_esc_flg;

		public bool draw_dam_num_chk;

		public bool battle_flg;

		public bool jskl_set_flg;

		public bool btl_auto_flg;

		public bool btl_auto_flg_keep;

		public bool battle_end_flg;

		public bool btl_auto_chg_flg;

		public bool skl_death_set_flg;

		/// <summary>
		/// kakin_save_flg is an int among bools. It needs an explicit comparison wherever a bool is
		/// expected.
		/// </summary>
		public int kakin_save_flg;

		public bool dram_draw_flg;

		public bool chr_move_flg;

		public bool flash_req_flg;

		public bool btl_ranaway_flg;

		public bool btl_auto_flg_chg_chk_flg;

		public bool result_start_flg;

		public bool kaiwa_flg;

		public bool auto_moji_non_kasoku_flg;

		public bool inferno_flg;

		public bool d_dnt_chk;

		public bool draw_name_flg;

		public bool esc_win_flg;

		public bool death_set_flg;

		public bool kakure_end_flg;

		public bool emy_attack_flg;

		public bool non_act_flg;

		public bool mahi_sleep_flg;

		public bool sensei_flg;

		public bool fuiuchi_flg;

		public bool boss_cam_flg;

		public bool effect_set_flg;

		public bool chr_hanten_reset_flg;

		public bool dam_limit_flg;

		public bool hinshi_hit_flg;

		public bool kabau_flg;

		public bool dam_ref_flg;

		public bool atk_auto_flg;

		public bool kakuri_chk_flg;

		public bool ran_dam_flg;

		public bool nor_atk_heel_flg;

		public bool tag_set_flg;

		public bool win_ret_ani_flg;

		public bool nakama_kougeki_flg;

		public bool btl_result_flg;

		public bool res_bonus_end_flg;

		public bool act_chr_flg;

		public bool bcombo_ply_flg;

		public bool hoshoku_flg;

		public bool semi_auto_flg;

		public bool repeat_flg;

		public bool repeat_end_flg;

		public bool trust_skill_flg;

		public bool she_hit_flg;

		public bool she_miss_flg;

		public bool jyogai_flg;

		public bool zenmetu_flg;

		public bool subsuteyu_flg;

		public bool skill_execute_flg;

		public bool skill_eisyou_flg;

		public bool non_pos_reset_flg;

		public bool auto_lock_flg;

		public bool btl_main_loop_flg;

		public bool skill_dam_up_flg;

		public bool atk_critical_flg;

		public sbyte steal_msg_idx;

		public sbyte steal_msg_draw_idx;

		public bool steal_msg_flg;

		public bool ijyou_fuyo_flg;

		public bool non_escape_flg;

		public bool stat_msg_set;

		public bool stat_wep_kouka_chk;

		public bool resist_flg;

		public sbyte btl_retry_flg;

		public short dam_ref_cnt;

		public short btl_jinkei_type;

		public short mamechisiki_idx;

		public short btl_turn_cnt;

		public short command_ini_wait_time;

		public short ncall_idx;

		public int btl_moji_flg;

		public int btl_com_dat;

		public int btl_short_cut_num;

		public sbyte btl_chr_lv_ave;

		public sbyte btl_emy_max_lv;

		public int keep_skl_no;

		public byte ran_critical_flash_wait;

		public short use_zoku_max;

		public bool skl_effect_on;

		public bool trans_chg_flg;

		public sbyte ambient_light_chg_tim;

		public short btl_emy_max;

		public short btl_chr_max;

		public sbyte dam_draw_num;

		public sbyte trans_action_time;

		public bool atk_tuigeki_flg;

		public sbyte keep_tuigeki_idx;

		public sbyte top_tag_idx;

		public sbyte atc_end_idx;

		public sbyte dam_req_num;

		public bool btl_efe_cam_roll_flg;

		public short btl_in_voi_idx;

		public sbyte btl_voi_boss_idx;

		public short voice_req_dat;

		public short voice_req_wait;

		public short btl_voi_boss_no;

		public bool btl_in_voi_req_flg;

		public sbyte fast_emy_num;

		public sbyte emy_iwa_num;

		public sbyte emy_takara_num;

		public sbyte leader_kouka;

		public short btl_counter_use_idx;

		public int btl_emy_sum_damage;

		public short btl_act_chr_idx;

		public short btl_skill_idx_bak;

		/// <summary>
		/// Despite the tbl in their names, btl_msg_log_tbl and btl_msg_log_tbl2 are single strings,
		/// not arrays. Each holds one value and starts null.
		/// </summary>
		public string btl_msg_log_tbl;

		public string btl_msg_log_tbl2;

		public int btl_shouhi_agp_num;

		public short btl_msg_log_time;

		public short btl_msg_log_time2;

		public sbyte stan_button_draw_time;

		public bool turuhasi_flg;

		public bool btl_code_msg_draw_flg;

		public bool stan_moji_draw_flg;

		public bool stan_button_draw_flg;

		public bool non_tex_load_flg;

		public bool battle_kyousei_end_flg;

		public bool btl_skl_msg_flg;

		public bool rand_dam_req_flg;

		public bool big_emy_flg;

		public bool big_emy_flg2;

		public bool middle_emy_flg;

		public bool btl_in_boss_voi_flg;

		public bool atk_rot_req_flg;

		public bool eizoku_doku_flg;

		public bool eizoku_doku_msg_flg;

		public bool eizoku_virus_flg;

		public bool eizoku_virus_msg_flg;

		public bool eizoku_taida_flg;		// たいだ（鈍）

		public bool eizoku_taida_msg_flg;

		public bool eizoku_hirou_flg;		// 疲労

		public bool eizoku_hirou_msg_flg;

		public bool kiri_msg_draw_flg;

		public bool kiri_kouka_set_flg;

		public bool llboss_death_flg;

		public bool btl_tw_flg_set;

		public sbyte wlong_emy_num;

		public sbyte btl_start_mov_wait;

		public sbyte btl_start_mov_time;

		public sbyte draw_stat_str_chg_tim;

		public sbyte emy_draw_stat_str_chg_tim;

		public int btl_keep_sp;

		public int btl_keep_bp;

		public int ref_dam_pt;

		public int move_chr_cnt;

		public int move_act_flg;

		public int move_lop_chr;

		public int move_aft_eve;

		public int npc_eve_req;

		/// <summary>
		/// Both are floats. Adding gcam_angle_add repeatedly accumulates rounding error, and the
		/// angle grows without bound unless reduced by the code using it (350 + 20 gives 370, not
		/// 10).
		/// </summary>
		public float gcam_angle;

		public float gcam_angle_add;

		public int btl_gcam_type;

		public bool btl_start_mov;

		public short bk_HenMsgGamNum;

		public short btl_dth_chr;

		public int btl_eve_jmp_label;

		public short scr_btl_wait_idx;

		public short scr_btl_sakusen_lock;

		public short btl_skl_use_select;

		public int btl_chr_no_death;

		public int btl_chr_one_death;

		public short btl_tut_flg;		// チュートリアルフラグ（エフェクト用変更ワーク用）

		public short btl_last_flg;

		public int btl_end_chr;

		public short btl_eve_target;

		public int btl_menu_sel_chr;

		public short unipar_tenmetu_flg;

		public short unipar_tenmetu_cnt;

		public short gpst_disp_flg;

		public sbyte que_irekae_lock;

		public sbyte efe_tame_lock;

		public short ply_old_x;

		public short ply_old_y;

		public int draw_chr_line;

		public int mag_atk_cnt;

		 public int cptDrw;

		public short msgFlg;

		/// <summary>
		/// selMnu through selGrp are separate int cursors, one per menu, so moving in one leaves
		/// the others where they were. selBtlBk only equals selBtl after an explicit copy.
		/// </summary>
		public int selMnu;		// メニューの何を選択しているか

		public int selItm;		// メニュー：アイテムの何を選択しているか

		public int selUse;

		public int selSys;		// メニュー：システムの何を選択しているか

		public int selAsk;		// セーブロード時にはいいいえの確認

		public int selBtl;		// 戦闘時のコマンド

		public int selBtlBk;		// 戦闘時のバックアップ

		public int selEqu;		// メニュー：装備の何を選択しているか

		public int selOdr;		// メニュー：配列の何を選択しているか

		public int selSubMnu;

		public int selGrp;

		public int loadAsk;

		public short sub_menu_flg;		// サブメニューの内容

		/// <summary>
		/// Each map position pair (player, ship, airship and the rikka pair) is a separate pair of
		/// shorts; moving one does not move another.
		/// </summary>
		public short map_ply_x;

		public short map_ply_y;

		public short map_ship_x;

		public short map_ship_y;

		public short map_airship_x;

		public short map_airship_y;

		public short map_rikka_x;

		public short map_rikka_y;

		public sbyte map_jump_flg;		// マップジャンプフラグ

		/// <summary>
		/// map_scale is an int, and map_scale_f and map_scale_f2 further down are floats. They are
		/// separate storage with no conversion between them.
		/// </summary>
		public int map_scale;		// マップのスケール保存

		public sbyte title_jump;		// タイトル→ゲーム飛ばす用

		public sbyte btl_jump;

		public sbyte menu_act_time;		// メニュー開閉演出中はキー状態を見ない

		public sbyte b_menu_act_time;		// 戦闘メニュー開閉演出中はキー状態を見ない

		public sbyte b_menu_act_time_now;		// 戦闘メニュー開閉演出中はキー状態を見ない

		public sbyte scut_save_flg;		// ハードキーセーブ中フラグ

		public short bup_active_num;

		public short bup_active_pos;

		public int tboxIdx;		// 宝箱呼び出しインデックス

		public int map_tbox_idx;		// 出してるマップ番号保存

		/// <summary>
		/// Each index has a start partner (itemIdxSta, and the Keep, Keep2 and Bk pairs). Restoring
		/// only one half can pair a start of 10 with an index of 3 from an older state.
		/// </summary>
		public int itemIdx;		// アイテムインデックス

		public int itemIdxSta;		// アイテムインデックス(始まり)

		public sbyte item_csr_mode;

		public int itemIdxKeep;		// アイテムインデックスコンテニュー用に保存しておく(終わり)

		public int itemIdxStaKeep;		// アイテムインデックスコンテニュー用に保存しておく(始まり)

		public int itemIdxKeep2;		// アイテムインデックスコンテニュー用に保存しておく(終わり)

		public int itemIdxStaKeep2;		// アイテムインデックスコンテニュー用に保存しておく(始まり)

		public int itemIdxBk;		// アイテムインデックスバックアップ

		public int itemIdxStaBk;		// アイテムインデックスバックアップ(始まり)

		public sbyte item_use_mode;

		public short use_item_num;

		public short use_item_chr;

		public short use_item_wait_cnt;		// アイテムを使ったとき待ち状態

		public sbyte item_show_mode;

		/// <summary>
		/// An sbyte, so the character count it holds cannot exceed 127.
		/// </summary>
		public sbyte player_max;		// キャラ最大数をここで

		/// <summary>
		/// selCurPos, selCurSubPos, selPos and selSubPos are shorts while selNum is an int. Copying
		/// selNum into them needs a cast.
		/// </summary>
		public short selCurPos;		// 縦移動時の必要ワーク

		public short selCurSubPos;		// 縦移動時の必要ワーク

		public short selPos;		// 縦移動時のメニューの位置anywork

		public short selSubPos;		// 縦移動時のサブメニューの位置anywork

		/// <summary>
		/// eve_chr_num is an int and eveChrCnt (declared earlier) is a short. They are two
		/// independent counts.
		/// </summary>
		public int eve_chr_num;		// ゲームループ中のキャラ出してる数

		public short air_ship_ofy;

		public sbyte air_ship_addy;

		public sbyte movKey;

		public sbyte magTrg;

		public sbyte iniMesFlg;

		public int ply_atr_now_eve;

		public bool ply_atr_now_eve_set_flg;

		public int cur_col;		// テキストカラー

		public int last_cur_col;		// テキストカラー

		public sbyte kaiwa_sel_flg;

		public int kaiwa_time;

		public short kaiwa_time_add;

		public sbyte show_stat_sel;

		public sbyte show_chr;

		public sbyte show_skill_flg;		// スキル画面に行く

		public sbyte show_chr_sel;

		public sbyte show_equ_sel;

		public sbyte show_quest;		// クエスト画面に行く

		public sbyte show_item_sel;

		public sbyte show_quest_sel;

		public sbyte command_sel_flg;

		public sbyte item_chg_flg;

		public sbyte keep_mon_idx;

		public short item_chg_sel;

		public short name_win_idx;

		public short name_win_cod;

		public int worp_chr_idx;

		public int worp_chr_cnt;

		public int worp_hit_idx;

		public sbyte worp_snd_flg;

		public int mst_chr_idx;

		public int mst_chr_cnt;

		public int obj_chr_idx;

		public int obj_chr_cnt;

		public short jinkei_sel;

		public int zukan_hp;		// 図鑑：ＨＰ

		public int zukan_mp;		// 図鑑：ＭＰ

		public int zukan_gold;		// 図鑑：お金

		public int zukan_mst_wh;		// 図鑑：ＭＯＮ横

		public int zukan_mst_ht;		// 図鑑：ＭＯＮ縦

		public short zukan_weak;		// 図鑑：に効く弱点属性

		public short zukan_item;		// 図鑑：番号

		public short zukan_rare;

		public bool kibako_set_flg;

		public bool kibako_open_flg;

		public sbyte auto_chg_wait;

		public short now_turn_death;

		public sbyte kibako_idx;

		public bool ev_atk_flg;

		public int zukan_emy_no;		// 図鑑：エネミーを番号で設定

		public sbyte map_half_poly_flg;

		public int map_half_poly_col;

		public sbyte encounter_init_flg;

		public sbyte niku_reset_cancel_flg;

		public short hitX;

		public short hitY;

		public int item_chk_cnt;

		public int view_x;		// 表示Ｘ

		public int view_y;		// 表示Ｙ

		public int view_object_x;

		public int view_object_y;

		public int view_spd;

		public short map_name_x;

		public short map_name_x2;

		public short map_name_y;

		public int map_disp_col;

		public short map_disp_col_time;

		public short map_name_pos_x;

		public short map_name_pos_x2;

		public int map_name_idx;		// 移動時ネームインデックス

		public sbyte map_name_pha;		// 移動時フェーズ

		public sbyte map_name_cnt;

		public sbyte map_name_cancel;

		public short map_name_width;		// 文字サイズ横幅

		/// <summary>
		/// sbyte caps the alpha at 127, so a value of 200 cast in becomes -56. draw_req_alpha,
		/// declared earlier, is a short and does hold 0 to 255.
		/// </summary>
		public sbyte map_name_alpha;

		public short makFlgCnt;

		public int makWorpCnt;

		public int makMstCnt;

		public int makObjCnt;		// オブジェクト描画数のチェック用

		public int makMedalCnt;

		public int chkChrHit;

		public int makParCnt;

		public bool chrMakChk;

		public bool mov_next_chk;

		public bool mov_next_flg;

		public bool bup_not_clr;

		public int set_par_flg;

		public sbyte chr_mov_flg;

		public sbyte chr_mov_num;

		public sbyte chr_mov_cod;

		public sbyte chr_mov_ply;

		public sbyte chr_mov_spd;

		public short chr_mov_dis;

		public short kouka_hatudou_soubi;

		public int chr_mov_idx;

		public bool q_save_flg;

		public short q_active;		// クイックセーブ

		public short q_active2;		// クイックセーブ

		public sbyte q_selAsk;

		public bool skill_act_flg;

		public bool skill_miss_flg;

		public short mem_scr_btl_field;

		public int scr_idx;

		public int scr_idxw;

		public int scr_msg_idx;		// 文章表示インデックス

		public int scr_msg_idx_mem;		// 文章表示インデックス

		public int scr_msg_line;		// 文章表示行数

		public int scr_msg_wait_cnt;		// 最短表示時間

		public int scr_msg_wait;

		public int old_scr_msg_wait;

		public int scr_msg_spd;

		public int scr_msg_x;		// 文章表示位置

		public int scr_msg_y;		// 文章表示位置

		public int ret_cnt;

		public short uin_cnt;

		public short uin_cnt_max;

		public short uin_sindo;

		public short uin_cnt_copy;

		public short sel_idx;		// 選択時位置

		public short cur_center_flg;		// 文章中央寄せ

		public short cur_msg_len;

		public int scr_now_chk_msg;		// チェック

		public int can_idx;		// キャンセル判定フラグ

		public int sel_cnt;		// 選択数

		public int rnd_line_sta;		// ランダム始点

		public int rnd_line_end;		// ランダム終点

		public int rnd_idx;		// ﾗﾝﾀﾞﾑ

		/// <summary>
		/// The _bit fields are 32-bit ints. Used as bit sets, bit 31 is the sign bit, so 1 &lt;&lt;
		/// 31 gives -2,147,483,648 and a test such as value &gt; 0 misses it. 1 &lt;&lt; 32 equals
		/// 1 &lt;&lt; 0, because C# masks an int shift count to five bits.
		/// </summary>
		public int mes_flg_cnt;		// 条件式カウント

		public int mes_flg_bit;		// 条件式ビットON・OFF

		public int mes_hen_cnt;		// 演算式カウント

		public int mes_hen_bit;		// 演算式ビットON・OFF

		public int mes_befe_cnt;		// 演算式カウント

		public int mes_befe_bit;		// 演算式ビットON・OFF

		public int mes_fuki_cnt;		// 条件式カウント

		public int mes_fuki_bit;		// 条件式ビットON・OFF

		public int mes_worp_flg;

		public sbyte mes_vib_flg;		// 振動フラグ

		public sbyte mes_gold_flg;		// メニュー内のお金を強制更新用

		public sbyte mes_medal_flg;		// メニュー内のメダルを強制更新用

		public sbyte mes_kakin_point_flg;

		/// <summary>
		/// mes_flg_hen_rnd_cnt and mes_flg_hen_rnd_bit follow the same count/bit pairing as the
		/// fields above, with the same 32-bit limits.
		/// </summary>
		public int mes_flg_hen_rnd_cnt;

		public int mes_flg_hen_rnd_bit;

		public short scr_snd_req_flg;

		public short scr_bgm_req_flg;		// ＢＧＭ

		public short scr_voice_req_flg;		// ボイス

		/// <summary>
		/// scr_voice_req_flg_bk only matches scr_voice_req_flg after an explicit copy.
		/// </summary>
		public short scr_voice_req_flg_bk;		// ボイスバック

		public int msg_null_flg;

		public int item_set_flg;		// アイテムオンオフフラグ

		public int item_clr_flg;		// アイテムオンオフフラグ

		public int top_msg_set_flg;		// トップメッセージ表示オン（プレイヤー移動解除）

		public int tefe_set_flg;

		public int item_set_cnt;		// アイテムオンオフフラグ

		public int item_clr_cnt;		// アイテムオンオフフラグ

		public int top_msg_set_cnt;		// トップメッセージ表示オン（プレイヤー移動解除）

		public int tefe_set_cnt;

		public sbyte tefe_lock_cnt;

		public sbyte fairy_end_flg;

		public sbyte yad_plate_flg;

		public sbyte top_msg_tbl_cnt;

		public sbyte top_msg_flg;

		public sbyte top_msg_id;

		public int str_num_idx;

		public int str_num_dec;		// 小数点以下桁数

		public int str_num_car;

		/// <summary>
		/// A char field, which starts as '\0'.
		/// </summary>
		public char str_end_cod;

		/// <summary>
		/// The jump target is split over msg_jmp_lavel, msg_jmp_map, msg_jmp_x, msg_jmp_y and
		/// msg_jmp_muki. A new jump has to write every one it relies on, or earlier values carry
		/// over.
		/// </summary>
		public sbyte msg_jmp_flg;		// ジャンプの変数　飛ばす場合にフラグ

		public int msg_jmp_lavel;		// ジャンプの変数　飛ばす先のラベル

		public int msg_jmp_map;		// ジャンプの変数　飛ばす先のマップ

		public int msg_jmp_x;		// ジャンプの変数　飛ばす先のＸ

		public int msg_jmp_y;		// ジャンプの変数　飛ばす先のＹ

		public int msg_jmp_muki;		// ジャンプの変数　飛ばす先方向

		/// <summary>
		/// Starts null until a command name is assigned.
		/// </summary>
		public string msg_cmd_str;		// 現在のコマンド名

		public int msg_num_cnt;		// 現在の数字が何桁か

		public int msg_if_jmp_cnt;

		public int msg_if_jyoken;

		public int map_msg_eve;

		public int scr_msg_cnt_max;		// 文章表示数

		public int scr_msg_put_cnt;		//文章送りの時使うインクリメント

		public int bk_scr_msg_put_cnt;

		public int scr_msg_cnt_add;

		public int scr_msg_disp_up_flg;

		public sbyte scr_msg_up_flg;		// メッセージが上にあるってこと

		/// <summary>
		/// bk_scr_msg_up_flg is an independent sbyte copy; it changes only when assigned.
		/// </summary>
		public sbyte bk_scr_msg_up_flg;

		public sbyte scr_msg_win_put_flg;

		public sbyte scr_msg_shop_msg_flg;

		public sbyte mes_clear_save_flg;

		public sbyte scr_msg_fuki_cancel_flg;

		public short scr_msg_fuki_pos_x;

		public sbyte scr_yad_flg;		// 宿屋前

		public sbyte scr_tp_add_flg;

		public int get_w;		// WORK←CHRワーク

		public int get_w2;		// WORK←CHRワーク2

		public int get_lidx;		// WORK←CHRワークラベル探し

		public string get_cmd;		// PLY or CHRコマンド

		public int get_dat;		// PLY or CHRデータ

		public int item_col_idx2;

		public int item_col_idx;

		public sbyte shop_mode;

		public sbyte shop_sel_flg;

		public sbyte shop_sel_wait;

		public int menu_csr;		// メニュー選択時の表示系用

		public int menu_idx_start;

		public short mnuMax;		// トップメニュー数制限するのに必要

		public short lock_ani_wep_idx;		// ロックオン武器インデックス

		public short lock_ani_time;		// ロックオン表示待ち秒数

		public bool tag_chg_flg;

		public sbyte scr_unprotect_flg;

		public sbyte map_stop_err_flg;		// 移動止まらないとき

		public short map_stop_err_sizex;		// 移動止まらないとき

		public short map_stop_err_ofx;		// 移動止まらないとき

		public short sys_sc_flg;

		public short emy_draw_add_cnt;

		public short btl_emy_efe_idx;

		public short map_write_ofx;

		public short map_write_ofy;

		 /// <summary>
		 /// _up, kp_cam and kp_ye_cam are Vector3 values starting at (0, 0, 0). Unity's normalized
		 /// of a zero vector is zero, not a unit direction.
		 /// </summary>
		 public Vector3 _up;

		 public Vector3 kp_cam;

		 public Vector3 kp_ye_cam;

		 /// <summary>
		 /// kp_qua starts as the all-zero quaternion, not Quaternion.identity (0, 0, 0, 1). It
		 /// needs a real rotation assigned before it is applied.
		 /// </summary>
		 public Quaternion kp_qua;

		public int clrDrw;		// テキスト描画用色番号セット

		public int scr_font_size;

		public int scr_msg_user_x;

		public int scr_msg_user_y;

		/// <summary>
		/// bk_scr_msg_user_x and bk_scr_msg_user_y are independent int copies of the two fields
		/// above.
		/// </summary>
		public int bk_scr_msg_user_x;

		public int bk_scr_msg_user_y;

		public int selOption;		// オプション選択中

		public int selOptIdx;		// オプションインデックス

		public int selOptNum;		// オプション選択数

		public sbyte title_menu_end_flg;

		public short sys_menu_pha;

		public byte sub_cock_draw_cancel_flg;

		public short help_idx_ana_y;

		public short help_idx_sta_bk;

		public int help_idx_ana_spd;

		/// <summary>
		/// Both are sbyte. If used for bits, bit 7 is the sign bit, so a value with it set reads as
		/// negative.
		/// </summary>
		public sbyte worp_name_bk;		// ワープポイントバックアップ

		public sbyte worp_bit_bk;		// ワープポイントビットバックアップ

		public sbyte cock_half_wait;

		public sbyte cock_draw_alpha;

		public sbyte scr_tbox_msg_flg;

		public short ply_next_pos_set_wait;		// 次ポジション設定反応待ち

		public short ply_next_pos_wait;		// 次ポジション設定反応待ち

		public short ply_next_pos_x;		// 次ポジション

		public short ply_next_pos_y;		// 次ポジション

		public short ply_next_pos_old_x;		// 次ポジションバックアップ

		public short ply_next_pos_old_y;		// 次ポジションバックアップ

		public short ply_next_key_dir;		// キー入力判定用

		public short ply_next_key_dir_cnt;		// キー入力判定用

		public short ply_next_pos_start_x;

		public short ply_next_pos_start_y;

		public short ply_next_pos_disp_x;

		public short ply_next_pos_disp_y;

		public short ply_next_hosei_x;		// 次ポジション動いておかしくならないように補正

		public short ply_next_hosei_y;		// 次ポジション動いておかしくならないように補正

		/// <summary>
		/// An sbyte, so a hold counted here wraps after 127.
		/// </summary>
		public sbyte ply_next_move_not_cnt;		// 次ポジション動けないとき保留する

		public short ply_next_talk_id;

		/// <summary>
		/// ply_next_pos_key is a long like the joy fields, so a joy value can be stored in it
		/// without a cast. ply_next_key_dir is a short and would need one.
		/// </summary>
		public long ply_next_pos_key;

		public bool shadow_use_flg;		// 影を使うか

		public short efe_end_next_pha;		// エフェクト終わって次のフェーズに飛ばすとき

		public float map_scale_f;

		public float map_scale_f2;

		public sbyte map_top_obj_on;

		public short map_top_obj_make_time;

		public short map_top_obj_make_time_max;

		public short map_top_obj_type;

		public short map_top_obj_mode;

		public short map_top_obj_sub_time;

		public sbyte map_top_obj_wind;

		public sbyte map_top_obj_wind_flg;

		public int scr_work32;

		public int title_bg_cnt;		// タイトル用背景インクリメント系

		public int title_bg_cnt2;		// タイトル用背景インクリメント系

		public int title_bg_add;		// タイトル用背景量系

		public short title_bg_add_hugo;		// タイトル用背景量系

		public int ship_btn_ctrl_typ;		// シップ出してる時のタップ操作関係

		public int ship_chk_cancel;		// シップ出してる時のタップ操作関係

		public int kakoi_cnt;		// 囲い回数保存

		public short air_ship_obj_x;		// エアーシップのＸ移動値

		public short air_ship_obj_y;		// エアーシップのＹ移動値

		public short kotei_flo_cnt;

		public short top_draw_cnt;

		public int keep_kakin_point;

		public short kakin_jump_flg;

		public sbyte review_flg;

		public float bk_layer_zoom;

		public byte kakin_shop_flg;

		public byte game_load_flg;		// ロード時はいキャンセルでタイトルに戻れるように

		public byte ply_fbx_load_idx;		// FBXの何番目みているか

		public int def_chr_obj_num;

		public byte ret_sel_flg;

		/// <summary>
		/// A float keeps 24 significant bits. Whole numbers above 16,777,216 are not all
		/// representable, so small additions to a large value can be lost.
		/// </summary>
		public float time_f;

		public int eat_keep_max;

		public short yuka_dam_posx;

		public short yuka_dam_posy;

		public short yuka_dam_ptn;

		public sbyte jidou_muki;

		public sbyte max_use_mode;

		public short key_pad_chg_draw;

		public short pad_chg_wait;

		public int data_FlgHalfDrawAlphaObj;		//影を半透明で描画するためのワーク

		public int data_FlgHalfDrawAlphaWork;

		public int data_FlgHalfDrawAlphaAdd;

		public int data_FlgHalfDrawAlphaWait;

		public byte heal_auto_pha;

		public bool atk_spd_up_flg;

		public bool two_active_flg;

		public bool efe_req_wait_chk;

		public sbyte list_camera_cancel;

		public short scr_msg_sel_wait;		// 選択後反応が速すぎよう

		public sbyte custom_idx_max;

		/// <summary>
		/// The level fields are shorts and the exp fields ints. A sum like 30,000 + 5,000 = 35,000
		/// is fine inside the expression (computed as int), but stored back into a short it becomes
		/// -30,536.
		/// </summary>
		public short custom_base_lv;

		public short custom_add_lv;

		public int custom_add_exp;

		public int custom_sub_exp;

		public int custom_base_exp;

		public sbyte shop_sell_type;		// 売るアイテムのタイプをみてワークを造る

		public short tbox_wep_idx;

		public sbyte dmg_yuka_chk;

		public int btl_chart_draw_cnt;

		public int kepp_btl_pha;

		public bool emy_heni_flg;

		public bool emy_taru_iwa_flg;

		public bool leader_emy_flg;

		public int menu_pos_add_x;

		public int menu_pos_spd_x;

		public byte now_loading_type;

		public byte soft_key_ret_hide;

		public sbyte bup_all_clr_flg;

		public byte zukan_jump_flg;

		/// <summary>
		/// Per the existing comment this counts down by one per step. As a byte, decrementing it at
		/// 0 gives 255 in an unchecked context, so the decrement has to be guarded by a zero check.
		/// </summary>
		public byte encount_off_mode;		// エンカウント封印1歩ずつ減らす

		public int menu_flick_jump_idx;

		public int menu_flick_jump_csr;

		public sbyte max_use_flg;

		public sbyte item_dust_flg;

		public byte kakin_gatya_flg;

		public sbyte map_full_flg;

		public byte kakin_gatya_mode;		// ガチャ表示モード

		public short gatya_rare;		// ガチャレアリティ

		public sbyte gatya_renzoku_flg;

		public sbyte gatya_renzoku_idx;		// インデックス

		public byte gatya_rare_cnt;

		public byte gatya_event_flg;

		public sbyte scut_kakin_flg;

		/// <summary>
		/// bcombo_save_max and bcombo_psave_max are separate sbytes. The saved one only matches
		/// after an explicit copy, and both cap at 127.
		/// </summary>
		public sbyte bcombo_save_max;		// bcomboの取得したものと、持ってないもので変わる最大保存地

		public sbyte bcombo_psave_max;		// bcomboの取得したものと、持ってないもので変わる最大保存地（保存用）

		public sbyte bcombo_menu_pha;		// bcomboメニューチェンジがある無しで必要

		public sbyte bcombo_menu_pha_back;		// bcombo演出渡す用

		public sbyte bcombo_skl_type_max;

		public sbyte now_max_cost;		// コストの現在の上限値保存

		public sbyte bcombo_menu_pha_sub;		// BcomboＵＩアニメーション切り替え

		public sbyte bcombo_name_end;

		public sbyte bcombo_list_show;		// リストを見えるかそうでないか

		public byte zukan_draw_chg_time;		// 図鑑の文章切り替えのタイミングを設定

		public short view_char;

		 public int make_scr_x;

		 public int make_scr_y;

		 /// <summary>
		 /// Starts null, so Length and indexing fail until an array is assigned.
		 /// </summary>
		 public string[] memo_dialog_str;

		/// <summary>
		/// Both are long like the joy fields, so they take joy values without a cast.
		/// </summary>
		public long chg_key_flg;

		public long chg_key_flgw;

		public int plyIdx;		// プレイヤー番号

		public int ply_sub_num;

		public int ply_npc_num;

		public int ply_npc_img;

		public int ply_npc_muki;

		public int now_mov_flg;		// 動き終わるまで向き固定

		public int map_haba;

		public int spc_load_flg;

		public int game_think_cnt;		// ゲーム開始してから、モード代わるまでカウント

		public int map_fade_cnt;

		public int local_map_jmp;		// マップジャンプ禁止

		public int worp_on_flg;		// ワープポイント登録

		public int chg_not_cnt;

		public int worpPosAddX;

		public int worpPosAddY;

		public int mapLvl;		// マップ難易度

		/// <summary>
		/// OldmapNum and mapNum are separate ints. OldmapNum keeps a previous map only if code
		/// copies mapNum into it before mapNum changes.
		/// </summary>
		public int OldmapNum;

		public int map_continue_flg;

		public int diaMod;

		public int last_move_cnt;

		public int scr_unlock;		// スクロールロック

		public int player_walk_end_flg_bk;		// バックアップ

		public int gchr_talk_id;

		public int move_masu_flg;

		public int worp_ret;

		public int omori_wit;

		public int omori_wit_old;

		public int brkChrIdx;

		public int squ_hit_cnt;

		public int pshCnt;

		public int bk_talk_id;

		public int boots_time;

		public int spike_time;

		public int not_srip_cnt;

		public int old_speed;

		public int chr_ind_spd;

		public int throw_ofs;

		public int cntStp;

		public int scr_msg_wait_mem;

		public int scr_msg_next_cnt;

		public int yes_no_flg;

		public int title_wait;

		public int scr_now_x;

		public int scr_now_y;

		public int scr_now_xw;

		public int scr_now_yw;

		public int add_scr_x;

		public int add_scr_y;

		public int add_scr_x_work;

		public int add_scr_y_work;

		public int scr_stop_idx;

		public int next_sroll_init;

		public int deathMapCnt;

		public int deathMapNum;

		public int deathPlaNum;

		public int ms_lock_cnt;

		public int ms_lock_work;

		/// <summary>
		/// A 32-bit int, so at most 32 change bits fit, and bit 31 makes the value negative.
		/// </summary>
		public int ply_nor_skill_button;		// プレイヤー通常動作チェンジビット

		public int ply_nor_skill;		// プレイヤー通常動作

		public int ply_nor_skill_mode;		// プレイヤー通常動作一時変更したら戻す

		public int ply_nor_skill_muki;		// プレイヤー通常動作

		public int ply_nor_skill_x;		// プレイヤー通常動作

		public int ply_nor_skill_y;		// プレイヤー通常動作

		/// <summary>
		/// With _old and _old2 kept as a two-step history, _old must be copied into _old2 before
		/// _old is overwritten, or both end up equal.
		/// </summary>
		public int ply_nor_skill_x_old;		// プレイヤー通常動作

		public int ply_nor_skill_y_old;		// プレイヤー通常動作

		public int ply_nor_skill_x_old2;		// プレイヤー通常動作

		public int ply_nor_skill_y_old2;		// プレイヤー通常動作

		public int ply_nor_skill_add_x;		// プレイヤー通常動作

		public int ply_nor_skill_add_y;		// プレイヤー通常動作

		public int ply_nor_skill_talk_id;		// プレイヤー通常動作

		public int ply_hit_mv_cnt;

		public int nuru_vec;

		public short nuru_xw;

		public short nuru_yw;

		public int now_worp_hit;

		/// <summary>
		/// These shorts mirror mapNum and plaNum only through casts. See the range note on mapNum.
		/// </summary>
		public short mapNumDsp;		// 右下に表示

		public short plaNumDsp;		// 右下に表示

		public short null_parts_map_num;

		public short magSelFlg;

		public short scr_move_flg;

		public short scr_sel_idx;

		public int worpPosXSub;

		public int worpPosYSub;

		/// <summary>
		/// worpMukiSub is a short while worpMuki and worpMuki2 are sbyte, so a direction copied
		/// between them is cut to 8 bits.
		/// </summary>
		public short worpMukiSub;		// ワープ向き

		public short now_chr_worp_flg;

		public short now_hit_worp_idx;

		public short hit_worp_idx_cancel;

		public short now_hit_chr_num;

		public short chr_disp_off_x;

		public short chr_disp_off_y;

		public short last_sepa_cnt;

		public short hpAdd;

		public short gchr_up_disp_cnt;

		public short egg_mon_make_flg;

		/// <summary>
		/// The mini map zoom and draw values are shorts. Products of two of them are computed as
		/// int and need a cast to be stored back here.
		/// </summary>
		public short mini_map_zoom;		// ズーム倍率

		public short mini_map_put_w;		// ミニマップ描画位置

		public short mini_map_put_h;		// ミニマップ描画位置

		public short mini_map_png_act;		// ミニマップ描画ＢＧ再

		public short mini_map_png_px;		// ミニマップ描画ＢＧ描画元

		public short mini_map_png_py;		// ミニマップ描画ＢＧ描画元

		public short mini_map_png_w;		// ミニマップ描画ＢＧ描画範囲

		public short mini_map_png_h;		// ミニマップ描画ＢＧ描画範囲

		public short mini_map_png_siz;		// ミニマップ描画ＢＧ描画次の予定値

		public short mini_map_obj_act;		// ミニマップオブジェクト群

		public short mini_map_obj_px;		// ミニマップオブジェクト群

		public short mini_map_obj_py;		// ミニマップオブジェクト群

		public short msg_next_lock;

		public short eve_mag_chr;

		public short door_op_msg_wait;		//  オブジェクトからのメッセージ演出

		public short snd_wait_cnt;

		public short scr_eve_move_suikomi_eve;		// マップスクロールから来たときのイベント再生用ジャンプ位置

		public short scr_eve_move_suikomi_chr;		// マップスクロールから来たときのイベント再生キャラの取得

		public short map_floor_num_flo;		// フロア名最大番号取得

		public short map_floor_num_nam;		// フロア名番号取得

		public short map_floor_num_typ;		// フロア名の種類

		public short map_floor_num_idx;		// フロア名の指定の種類のインデックス

		public short memo_dialog_mode;		// 四角いウィンドウに表示するやつモード

		public short jouhou_act;

		public short scr_go_pause_mode;

		public short scr_go_pause_kill;

		public short ship_chr_idx;

		public short ship_chk_hit;

		public short ship_exit_x;

		public short ship_exit_y;

		public short ship_ori_x;

		public short ship_ori_y;

		public short ship_ori_idx;

		public short bomb_chr_idx;

		public short bom_throw_ofs;

		public short bom_act_num;

		public short bom_act_pha;

		public short bom_act_time_out;

		public short bom_act_ach_cnt;

		public short bom_act_ach_max;

		public short chr_make_pos_typ;		// キャラの場所の取得するタイミング

		public sbyte worpMuki2;

		public sbyte worpWalkOld;

		public sbyte spc_key_on;

		public sbyte move_add_lock;		// オートで動かしてる間止まれないキー操作で止まる

		public sbyte move_add_muki;		// オートで動かしてる間止まれないキー操作で止まる

		public sbyte separate_flg;

		public sbyte map_png_num;

		public sbyte first_suberi_flg;

		public sbyte not_worp_dialog_flg;

		public sbyte mst_lok_fall;

		public sbyte play_lock_cnt;

		public sbyte plyDth;		// プレイヤー死んだ

		public sbyte chr_ind_muki;

		public sbyte mapEV_clr_cansel;

		public sbyte spd_mul;

		public sbyte gchr_main_sub_flg;

		public sbyte dashAtk;

		public sbyte spCnt;

		public sbyte spFlg;		// 必殺ＳＰ管理

		public sbyte hpCnt;

		public sbyte msg_qsv_set;

		public sbyte kaiwa_add_idx;

		public sbyte map_stop_no;

		public sbyte map_scroll_hosei_flg;

		public short chr_mov_num_sub;

		public short chr_mov_x;

		public short chr_mov_y;

		public short scr_msg_bom_tim;

		public short scr_msg_bom_x;

		public short scr_msg_bom_y;

		public short scr_msg_efeAge_act;

		public short scr_msg_efeAge_idx;

		public short scr_msg_efeAge_cnt;

		public short scr_msg_efeAge_x;

		public short scr_msg_efeAge_y;

		public short scr_mag_act;

		public int ply_efe_num;

		public int ply_efe_cnt;

		public int ply_efe_dis;

		public sbyte ply_efe_vec;

		public sbyte ply_efe_level;

		public sbyte ply_rec_moreCnt;

		public int chr_eve_num;

		public int chr_eve_num_sub;

		public short chr_eve_pos_x;

		public short chr_eve_pos_y;

		public short chr_eve_fal_siz;

		public int inhala_dis;

		public sbyte town_in_flg;

		public sbyte ply_fal_flg;

		public sbyte ply_acc_flg;

		public sbyte ply_plt_cnt;

		public sbyte ply_plt_efe;

		public int efe_ptn_idx;

		public int ply_act_flg;

		public int ply_act_num;

		public int old_ply_act_num;

		public int ply_act_time_out;

		public short ply_now_x;

		public short ply_now_y;

		public sbyte ply_act_ach_cnt;

		public int ply_act_ach_max;

		public int next_magic_flg;

		public int not_mag_cnt;

		public int select_cnt;

		public int ply_up_cnt;

		public sbyte mst_eve_cnt;

		public sbyte mst_eve_suc;

		public int ply_srp_cnt;

		public int ply_sub_srp_cnt;

		public int ply_wit_cnt;

		public int ply_hit_mst;

		public int ply_sub_jmp_flg_wait;

		public sbyte ply_sub_jmp_flg;

		public sbyte ply_sub_mov_flg;

		public sbyte ply_sub_jmp_vec;

		public sbyte ply_chg_flg;

		public sbyte ply_ent_flg;

		public sbyte ply_srp_flg;

		public sbyte ply_sub_srp_flg;

		public sbyte ply_ara_cnt;

		public sbyte ply_jmp_cnt;

		public sbyte ply_buf_chk;

		/// <summary>
		/// mst_idx_sta and mst_idx_max bound a range of indices, and these declarations do not say
		/// whether max is inclusive. 5 to 9 is five entries inclusive but four exclusive, so a loop
		/// has to match the code that fills them.
		/// </summary>
		public short mst_idx_sta;		// エネミー始点

		public short mst_idx_max;		// エネミー最終

		/// <summary>
		/// brk_idx_sta and brk_idx_max form the same start/max pair as the enemy range, with the
		/// same open question about inclusivity.
		/// </summary>
		public short brk_idx_sta;

		public short brk_idx_max;

		/// <summary>
		/// flo_start_idx is an int while flo_idx_max is a short. A comparison between them widens
		/// the short, but storing the start into a short field needs a cast.
		/// </summary>
		public int flo_start_idx;

		public short flo_idx_max;

		public sbyte flo_ply_sub_flg;

		public sbyte lif_idx_max;

		public sbyte lif_thw_flg;

		public sbyte sikake_idx_max;

		public short put_uin_num;

		public int hako_nose_cnt;

		public short bosWarItemGetNum;

		public short bosWarItemGetTim;

		public short bosWarItemGetTimMax;

		public short atrWlkStiStart;

		public short chgWlkCnt;

		public int atrCnt_hedge_hit;

		public int atrCnt_L_hit;

		public int atrCnt_blk_hit;

		public int draw_chr_zoom;

		public int draw_chr_zoom_idx;

		public int draw_chr_zoom_idx_sub;

		public int draw_fall_line;

		/// <summary>
		/// map_hit_umi and map_hit_base are plain ints starting at 0, with no link to the map size
		/// fields.
		/// </summary>
		public int map_hit_umi;

		public int map_hit_base;

	};
}
