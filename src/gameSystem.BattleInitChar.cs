/*
 * Sets up per-battle state on the shared GameLib instance, GSYS and shared_data. btl_init resets
 * every battle table and flag. btl_chr_img_init destroys the images, game objects and effects held
 * in the battle slots and frees the monster image slots. btl_chr_make then appends each fighter at
 * index btl_chr_max: it clamps the stats, loads an enemy model through btl_chr_img_set and
 * btl_emy_model_set, and places the fighter from btl_chr_cen_pos_tbl. btl_chr_pos_set afterwards
 * gives each fighter a row. btl_init must run before the first btl_chr_make because it zeroes the
 * counters btl_chr_make uses as its next index.
 */
using UnityEngine;
using System;

//  Battle-related objects
public partial class gameSystem
{

	/// <summary>
	/// Returns every battle table and flag of app to its starting value before any fighter is made.
	/// When btl_retry_flg is nonzero a few values survive: the kept treasure drop data (except two
	/// item ids, which are zeroed), the action-tag effect references and the first-strike and
	/// ambush flags. Object references here are only set to null, never destroyed; btl_chr_img_init
	/// is where the Unity objects are destroyed.
	/// </summary>
	private void btl_init(GameLib app)
	{
		int	i;

		////////// 戦闘キャラデータ初期化
		for ( i = 0; i < KEY_DIR_SC_UP; i++ )	// 味方も敵もいれて12キャラ分
		{
			// -1 marks the slot as holding no fighter; btl_chr_pos_set skips enemy slots whose
			// pattern number is still negative.
			app.btl_chr_ptn[i]           = -1;		// 戦闘用のキャラ番号 (パターン番号)
			app.btl_chr_hp_max[i]        = 0;		// HP最大値
			app.btl_chr_hp[i]            = 0;		// 現在のHP値
			app.btl_chr_hp_write[i]      = 0;		// 現在のHP値(表示用)
			app.btl_chr_sp[i]            = 0;		// 現在のSP値
			app.btl_chr_sp_write[i]      = 0;		// 現在のSP値(表示用)
			app.btl_chr_sp_max[i]        = 0;		// 現在のSP最大値
			app.btl_chr_str[i]           = 0;		// STR
			app.btl_chr_str2[i]          = 0;		// STR(攻撃用)
			app.btl_chr_atk2[i]          = 0;		// STR(防御用)
			app.btl_chr_def[i]           = 0;		// DEF
			app.btl_chr_def2[i]          = 0;		// DEF(防御用)
			app.btl_chr_agl[i]           = 0;		// AGL
			app.btl_chr_agl2[i]          = 0;		// AGL(防御用)
			app.btl_chr_mnd[i]           = 0;		// MND
			app.btl_chr_mnd2[i]          = 0;		// MND(防御用)
			app.btl_chr_mdef[i]          = 0;		// MDEF
			app.btl_chr_mdef2[i]         = 0;		// MDEF(防御用)
			app.btl_chr_str_keep[i]      = 0;		// STR退避値
			app.btl_chr_def_keep[i]      = 0;		// DEF退避値
			app.btl_chr_mnd_keep[i]      = 0;		// MND退避値
			app.btl_chr_mdef_keep[i]     = 0;		// MDEF退避値
			app.btl_chr_agl_keep[i]      = 0;		// AGL退避値
			app.btl_chr_stat[i]          = 0;		// ステータス
			app.btl_chr_size[i]          = 0;		// サイズ
			app.btl_chr_area[i]          = 0;		// 初期の配置座標
			app.btl_chr_pos[i]           = 0;		// 戦闘中の残照座標
			app.btl_chr_ptn_chg[i]       = -1;		// 途中で仲間になった敵用
			app.btl_act_que_time_cnt[i]  = 0;		// 行動管理用
			app.btl_act_que_tbl[i]       = 0;		// 行動管理用
			app.btl_chr_turn[i]          = 0;		// 行動管理用
			app.btl_ref_draw_time[i]     = 0;		// 個人のサイン表示タイマー
			app.btl_chr_vector[i]        = 0;		// 挙動用ベクトル値
			app.over_kill_num[i]         = 0;		// ダメージ表示オーバーキル
			app.renkei_atk_chr_idx[i]    = 0;		// 連携攻撃対象
			app.btl_chr_lv[i]            = 0;		// Lv
			app.skl_count[i]             = 0;		// スキル使用時の掛け声カウンタ
			app.btl_chr_ptn_chg_req[i]   = -1;		// 再抽選用キャラ
			// Called part-way through the reset, so whatever btl_chr_clear leaves in flg2 and flg3
			// is replaced by the zeros set just below.
			btl_chr_clear(app, i);
			app.btl_chr_flg2[i]          = 0;		// キャラ戦闘時フラグ２
			app.btl_chr_flg3[i]          = 0;		// キャラ戦闘時フラグ３
			app.nor_atk_hit_flg[i]       = false;	// 通常ヒット状況
			app.nor_atk_cri_flg[i]       = false;	// 通常クリティカル状況
			app.renkei_atk_hit_flg[i]    = false;	// 連携ヒット状況
			app.renkei_atk_clr_flg[i]    = false;	// 連携クリティカル状況
			app.action_two_flg[i]        = false;	// 追加攻撃フラグ
			app.btl_chr_drain_damage[i]  = 0;		// 劇場分のドレインダメージ
			// All three color channels start at 1.0; btl_emy_model_set passes these values to
			// g3d_col_set_chr when an enemy model is loaded.
			app.btl_chr_col[i, 0]        = 1.0f;	// 発色用カラー
			app.btl_chr_col[i, 1]        = 1.0f;	// 発色用カラー
			app.btl_chr_col[i, 2]        = 1.0f;	// 発色用カラー
			app.btl_up_damage[i]         = 0;		// 与ダメアップ
		}
		for ( i = 0; i < 8; i++ )
		{
			// Only the references are dropped here; btl_chr_img_init destroys the objects in these
			// same eight slots before clearing them.
			app.btl_efe_obj_id[i]     = null;		// キャラのエフェクト用
			app.btl_efe_obj_id_ijou[i]= null;		// 状態異常用
		}
		for ( i = 0; i < 4; i++ )
		{
			app.lvup_cnt[0][i]            = 0;		// レベルアップ演出
			app.lvup_cnt[1][i]            = 0;		// レベルアップ演出
			app.lvup_cnt[2][i]            = 0;		// レベルアップ演出
			app.lvup_ani[0][i]            = 0;		// 行動不能時用
			app.lvup_ani[1][i]            = 0;		// 行動不能時用
			app.lvup_ani[2][i]            = 0;		// 行動不能時用
			// Copies the party-slot values scr_hensu[269..272]. Elsewhere in this class the value
			// at 269 plus a slot is used as an offset into per-character script ranges starting at
			// 538, 800, 824, 840, 1021 and 1029.
			app.keep_chr_narabi[i]        = (sbyte)app.scr_hensu[269+i];
			app.death_dam_req_flg[i]      = false;	// 全滅ダメージ処理
			app.brain_action_time[i]      = 0;		// オートブレインによる行動タイマー
			app.auto_brain_hosei_chk[i]   = 0;			// オートブレイン補正ON/OFFチェック
		}

		////////// 敵キャラデータ初期化
		for ( i = 0; i < 6; i++ )							// 敵は6キャラ分
		{
			// Each enemy's five AI skill entries start at -120, not -1.
			app.btl_emy_skill[i][0]    = -120;				// 敵の行動スキル(AI用)
			app.btl_emy_skill[i][1]    = -120;				// 敵の行動スキル(AI用)
			app.btl_emy_skill[i][2]    = -120;				// 敵の行動スキル(AI用)
			app.btl_emy_skill[i][3]    = -120;				// 敵の行動スキル(AI用)
			app.btl_emy_skill[i][4]    = -120;				// 敵の行動スキル(AI用)
			app.btl_mst_skl_tbl_no[i]  = 0;					// 敵の行動スキル(AI用)
			app.emy_req_use_item[i]    = -1;				// 敵アイテム使用依頼
			app.btl_chr_death_turn[i]  = 0;					// 死亡から経過ターン数
			app.skill_fore_use_flg[i]  = 0;					// スキル専用に使用するのフラグ
			app.tag_lock_idx[i]        = -1;				// アクションタグにロックをかけるキャラ番号
			app.btl_emy_atk_tag[i]     = 0;					// 敵の攻撃に付与するタグ(ロックオン用)
			app.takara_spd[i]          = 0;					// 宝箱から出てくる敵エフェクト速度値
			app.takara_item_idx[i]     = -1;				// 宝箱から出てくる敵のドロップアイテム
			app.takara_kara_flg[i]     = false;				// 宝箱から出てくる敵のドロップアイテム抽選
			app.dam_bar_write_flg[i]   = false;				// ダメージバー書き込みフラグ
			app.steal_end_chk[i][0]    = false;				// 「盗む」を行ったか区別用
			app.steal_end_chk[i][1]    = false;				// 「背後から盗む」を行ったか区別用
			app.steal_end_chk[i][2]    = false;				// 盗みに失敗したか区別用
			app.kibako_open_chr_flg[i] = false;				// 敵キャラ箱用
			app.btl_mon_name[i]        = String.Empty;		// デバッグ用
			app.keep_death_hp[i]       = 0;					// 死亡判定用
			app.stat_icon_draw_time[i] = 0;					// ステータス付与
			app.btl_efe_obj_id_emy[i]  = null;				// 敵画像用
			// On a first attempt the kept drop data is reset. On a retry it is left as it is,
			// except that the two item ids checked below become 0.
			if ( app.btl_retry_flg == 0 )
			{
				app.takara_item_idx_kp[i] = -1;				// 宝箱から出てくる敵のドロップアイテム
				app.takara_kara_flg_kp[i] = false;			// 宝箱から出てくる敵のドロップアイテム抽選
			}
			else
			{
				if ( ( app.takara_item_idx_kp[i] == 323 ) 	// てりぶた
				||   ( app.takara_item_idx_kp[i] == 334 ) ) // てりこん
				{
					app.takara_item_idx_kp[i] = 0;			// 宝箱から出てくる敵のドロップアイテム
				}
			}
		}
		for ( i = 0; i < 9; i++ )
		{
			app.area_emy_idx_tbl[i]    = -1;	// (エリア、配列番号)出現した敵のキャラid
		}

		////////// 戦闘背景
		for ( i = 0; i < KEY_DIR_6; i++ )
		{
			app.btbg_act_koma[i]    = 0;	// 絵巻枠の行動
		}
		// On a retry the action-tag effect references are kept here, but btl_chr_img_init destroys
		// and nulls them whatever this flag holds.
		if ( app.btl_retry_flg == 0 )
		{
			for ( i = 0; i < 10; i++ )
			{
				app.btl_efe_obj_id_tag[i]  = null;			// アクションタグエフェクト用
			}
		}

		////////// 技テーブル
		for ( i = 0; i < KEY_DIR_6; i++ )
		{
			for ( int j = 0; j < 6; j++ )
			{
				app.btl_mon_ev_cnt[j][i] = 0;				// HPイベント発生カウンタ
				app.btl_mon_ev_chk[j][i] = false;			// HPイベント発生チェック
			}
		}
		get_skill_tbl_clear(app);

		////////// システムテーブルクリアー
		for ( i = 0; i < KEY_DIR_8; i++ )
		{
			for ( int j = 0; j < 6; j++ )
			{
				app.monster_dat_tbl[j][i] = 0;		// モンスターが抱えている設定値
			}
		}

		////////// ダメージテーブル
		for ( i = 0; i < 4000; i++ )					// ダメチェック用
		{
			// Each of the 4000 damage requests gets -1 in its character, tag and phase fields and
			// 0 in the rest. Field 1 is left as it is; the displayed number is held in
			// req_dam_tbl_num instead.
			app.req_dam_tbl[i][0]     = -1;				// ダメージの下地にするキャラ
			app.req_dam_tbl_num[i]    = 0;				// 表示するダメージ値
			app.req_dam_tbl[i][2]     = 0;				// 上に上がっていく値
			app.req_dam_tbl[i][3]     = -1;				// タグ
			app.req_dam_tbl[i][6]     = -1;				// Phase
			app.req_dam_tbl[i][4]     = 0;				// 黒セットしたかどうか
			app.req_dam_tbl[i][5]     = 0;				// 黒セットしたモデルビューパターン番号
			app.req_dam_tbl[i][7]     = 0;				// 飛んでくスピード
			app.btl_tag_set_tbl[i]    = -1;				// ダメージに表示するタグ(アクションタグ使用側)
			for ( int j = 0; j < 6; j++ )
			{
				// Every request also has six character entries, each reset to -1, -1, 0.
				app.btl_dam_moji[i][j][0]  = -1;
				app.btl_dam_moji[i][j][1]  = -1;
				app.btl_dam_moji[i][j][2]  = 0 ;
			}
		}

		////////// 戦闘用描画イメージテーブル
		for ( i = 0; i < KEY_DIR_8; i++ )
		{
			app.btl_obj_ani_req[i] = null;
			// Each slot gets a fresh request object. btl_chr_img_init sets these slots to null, so
			// code that dereferences them needs btl_init to have run after btl_chr_img_init.
			app.btl_obj_ani_req[i]	= new	ObjAniReq();
			app.btl_obj_ani_req[i].obj_idx   = -1;
			app.btl_obj_ani_req[i].mode      =  0;
			app.btl_obj_ani_req[i].wait      =  0;
			app.btl_obj_ani_req[i].fade_time = 0.0f;
			app.btl_obj_ani_req[i].ani_name  = String.Empty;
			app.obj_ani_end_req_dat[i, 0]    = -1;
			app.obj_ani_end_req_dat[i, 1]    =  0;
			app.obj_ani_end_req_name[i]      = String.Empty;
			app.chr_ani_end_req[i, 0]        = -1;
			app.chr_ani_end_req[i, 1]        =  0;
			app.chr_ani_end_req[i, 2]        =  0;
		}

		////////// アルファ、色
		for ( i = 0; i < KEY_DIR_16; i++ )
		{
			for ( int j = 0; j < 5; j++ )		// 型番号分
			{
				// Every alpha, color and scale request cell starts at -1, and the Vector3 scale
				// targets start at zero.
				app.btl_chr_alpha_req[i, j] = -1;
			}
		}
		for ( i = 0; i < KEY_DIR_16; i++ )
		{
			for ( int j = 0; j < 7; j++ )		// 型番号分
			{
				app.btl_chr_color_req[i, j] = -1;
			}
		}

		////////// 拡大率
		for ( i = 0; i < KEY_DIR_16; i++ )
		{
			for ( int j = 0; j < 6; j++ )		// 型番号分
			{
				app.btl_chr_scale_req[i, j] = -1;
			}
		}
		for ( i = 0; i < KEY_DIR_16; i++ )
		{
			for ( int j = 0; j < 4; j++ )		// 型番号分
			{
				app.btl_chr_scale_req2[i, j] = -1;
			}
		}
		for ( i = 0; i < KEY_DIR_16; i++ )
		{
			for ( int j = 0; j < 2; j++ )		// 型番号分
			{
				app.btl_chr_scale_req2f[i, j] = Vector3.zero;
			}
		}

		////////// 描画型
		for ( i = 0; i < 10; i++ )
		{
			app.draw_2d_req_efe_tbl[i][0] = -1;
			app.draw_2d_req_efe_tbl[i][1] = -1;
			app.draw_2d_req_efe_tbl[i][2] = -1;
			app.draw_2d_req_efe_tbl[i][3] =  0;
		}

		////////// 移動型
		mov_rol_req_reset(app);

		////////// 戦闘用メッセージログ
		btl_msg_log_clear(app);

		////////// 汎用エフェクト
		efe_all_reset(0, 0);

		//////// 効果音
		app.req_sound[0] = -1;
		app.req_sound[1] = 0;

		//////// 戦闘デバッグ用
		app.btl_ply_max               = 0;
		// btl_chr_max is both the number of fighters made and the index btl_chr_make writes next,
		// so it must be 0 before the first btl_chr_make call. btl_ply_max and btl_emy_max are the
		// per-side counts that btl_chr_make increments.
		app.btl_emy_max               = 0;
		app.btl_chr_max               = 0;		// 戦闘に参加しているキャラクター数
		app.btl_mst_max               = 0;
		app.btl_chr_death             = 0;		// 戦闘に参加しているキャラクターの内の死亡キャラ数
		app.btl_ply_death             = 0;		// 戦闘に参加しているプレイヤーの内の死亡キャラ数
		app.btlemyTime                = 0;		// 敵を見る時間
		app.btlaniTime                = 0;		// キャラを見てる時間
		app.btldeathTime              = 0;		// 死亡演出時間
		app.btl_moji_flg              = 0;		// 画像・効果音・モーションに変更があったらここを変更
		app.btl_act_stn_time          = 1;		// 行動開始に必要な時間
		app.btl_damage_point          = 0;		// 与えたダメ−ジ
		app.forward_cnt               = 0;		// プレイヤーが前に移動してるキャラ数
		app.back_cnt                  = 0;		// プレイヤーが移動して戻ってきたキャラ数
		app.other_flg                 = 0;		// 行動チェンジ時に行動した位置を保持
		app.Attack_Target             = 0;		// 誰を攻撃したか
		app.get_item_cnt              = 0;		// 得たアイテム数
		app.efe_draw_flg              = 0;		// 攻撃が当たった時に描画
		app.battle_efe_idx            = -1;		// 戦闘用量子化モデルビュー固定エフェクト
		app.moji_time                 = 0;		// 文字表示時間
		app.dam_ani_time              = 0;		// 文字パラパラ表示時間
		app.loop_exp_point            = 0;		// LOOPで取得するEXP
		app.rare_percentage_up        = 0;		// レアドロップアップ率
		shared_data.alpha_mode        = 0;		// シルエットモード
		app.dam_draw_position         = 0;		// ダメージ量と場所
		app.reflect_cnt               = 0;		// 行動終了後の表示カウンタ
		app.reflect_cnt_keep          = 0;		// 行動終了後の表示カウンタ
		app.btl_get_exp               = 0;		// 取得EXP
		app.btl_get_gold              = 0;		// 取得gold
		app.btl_get_skill_point       = 0;		// 取得スキルポイント
		app.btl_get_exp_bonus         = app.btl_get_gold_bonus = app.btl_get_skill_point_bonus = 0;	// 獲得ボーナス値
		app.keep_get_sp               = 0;		// 生存した人数分
		app.skl_combo_num             = 0;		// カウンタを押した回数
		app.skl_combo_draw_num        = app.skl_combo_draw_num_sub = 0;
		app.double_atk_death_time     = -1;		// 追加攻撃用ディレイタイマー
		app.atk_dam_late              = 1;		// ダメージ表示スピード用
		app.result_wait               = 0;		// リザルトまでの時間
		app.get_item_wait             = 0;		// アイテム入手までの時間
		app.btl_all_trun              = 0;		// 何ターン目か
		app.use_zoku_max              = 0;		// 有効だった属性の数
		shared_data.btl_scr_ofs_x     = 0;		// 画面オフセット
		shared_data.btl_scr_ofs_spd   = 0;		// 画面オフセット
		shared_data.btl_scr_ofs_x_sub = 0;		// 画面オフセット
		app.btl_scr_mode              = 0;		// 画面モード
		app.keep_bgm_wait             = 0;		// スキルチャージ前待機時間
		app.get_bskill_num            = -1;		// 取得バトルスキル
		app.tag_set_idx_max           = app.dam_req_idx_max = 0;
		app.draw_req_alpha            = 100;	// アルファ値(エフェクト用)
		app.skl_combo_draw_num_max    = 0;		// 表示し切っている数
		app.result_phase              = 0;		// 0リザルト開始前 1リザルト 2終了
		app.takara_op_ani_wait        = 0;		// 宝箱開封演出フラグ
		app.takara_op_end             = false;	// 宝箱開封演出終了
		app.btl_menu_flg              = false;	// 通常戦闘メニュー表示中か
		app.btl_esc_flg               = false;	// 逃げるコマンドで一人で逃げたか
		app.btl_all_esc_flg           = false;	// 逃げるコマンドで全員で逃げたか
		app.btl_end_flg               = false;	// FADE終了
		app.ncall_flg                 = false;
		shared_data.back_shake        = 0;		// Xバック揺れ幅
		app.attack_hit_flg            = false;	// プレイヤー攻撃が当たったか判定(ダメージ0でもヒット)
		app.draw_dam_num_chk          = false;	// ダメージ加算演出スピードアップ用
		app.battle_flg                = true;	// 簡易オートON
		app.btl_auto_flg              = app.btl_auto_flg_keep = false;	// 簡易オート Q連打防止用
		app.battle_end_flg            = false;	// バトルモード
		shared_data.now_effect_draw_flg = 0;	// 描画可能か
		app.chr_move_flg              = false;	// キャラ移動演出フラグ
		app.flash_req_flg             = false;	// 画面ホワイトアウト依頼フラグ
		app.btl_ranaway_flg           = false;	// 逃げるYESを選択して逃げ終了
		app.btl_auto_flg_chg_chk_flg  = false;	// 簡易オート ON/OFFチェック
		app.kaiwa_flg                 = false;	// キャラ会話フラグ
		app.auto_moji_non_kasoku_flg  = false;	// 簡易オート中の演出を早くスキップするかのフラグ
		// Only a first attempt clears the first-strike and ambush flags; a retry keeps the values
		// already set.
		if ( app.btl_retry_flg == 0 )
		{
			app.sensei_flg                = false;	// 先制攻撃
			app.fuiuchi_flg               = false;	// 不意打ち
		}
		app.kakuri_chk_flg            = false;	// 画面かくり演出中に食らわないためのフラグ
		app.act_chr_flg               = false;	// キャラクターの描画条件(移動後を含む)
		app.btl_result_flg            = false;	// リザルト画面表示中
		app.res_bonus_end_flg         = false;	// リザルトボーナス終了
		app.btl_skl_msg_flg           = false;	// 技長セリフ依頼
		app.bcombo_ply_flg            = false;	// バトルスキル再生中
		app.hoshoku_flg               = false;	// 貯食発動中
		app.repeat_flg                = false;	// かさねる発動中
		app.repeat_end_flg            = false;	// かさねる終了中
		app.zenmetu_flg               = false;	// ゼンメツ・忍法フラグ
		app.skill_eisyou_flg          = false;	// 技演出フラグ
		app.dam_ref_cnt               = 0;		// ダメージ反映用カウンタ
		app.auto_lock_flg             = false;	// ロックオンが使用されたかフラグ(オート時)
		app.skill_dam_up_flg          = false;	// スキルダメージアップフラグ
		app.atk_critical_flg          = false;	// 攻撃と生存の必殺フラグ
		app.btl_turn_cnt              = 0;		// 戦闘中のターンカウンタ
		app.command_ini_wait_time     = 0;		// 次のコマンド選択までの時間
		app.btl_act_chr_idx           = -1;		// 行動モデルviewer番号
		app.ncall_idx                 = 0;		// ブレイヴ
		app.btl_counter_use_idx       = -1;		// カウンタ使用者のキャラID
		app.btl_emy_sum_damage        = 0;		// 敵が与えた総ダメージ量
		app.btl_skill_idx_bak         = -1;		// 選択した技のインデックス
		app.btl_exp_up_flg            = app.btl_exp_up_flg2  = false;
		app.btl_gold_up_flg           = app.btl_gold_up_flg2 = false;
		app.btl_sp_up_flg             = app.btl_sp_up_flg2   = false;
		app.btl_emy_efe_idx           = -1;		// 敵スキルエフェクト用
		app.emy_draw_add_cnt          = 0;		// 寿歌や召歌で敵が加算or減算された数
		app.ambient_light_chg_tim     = 0;		// 戦闘画面のみ環境光の色変更
		app.skl_effect_on             = false;		// スキルエフェクト演出
		app.boss_cam_flg              = false;		// ボスカメラ演出
		app.bcombo_num_idx            = 0;			// バトルスキルコンボ数
		app.btl_shouhi_agp_num        = 0;			// アイテム使用の消費AGP

		////////// キャラ台詞ボタン
		app.b_menu_act_time =			// バトル画面表示後の指定ブレイクタイム
		app.b_menu_act_time_now = 0;	// バトル画面表示後の現在のブレイクタイム
		GSYS.emy_tex_png_flg = false;	// スキル演出用の画像を読み込んでいるかフラグ
		app.effect_set_flg = false;		// スキルエフェクト演出用
		app.stan_button_draw_time = 0;	// リードスキャン系の表示時間
		app.btl_total_dam = 0;			// バトル合計ダメージ
		app.btl_toppa_klv = 0;			// 見切りカルマ
		app.btl_get_kp = 0;				// カルマ取得数
		app.draw_stat_str_chg_tim =	0;	// 攻撃力の文字変更
		app.emy_draw_stat_str_chg_tim = 0;	// 敵が攻撃力変更を受けた時
		app.btl_high_total_dam2 = app.btl_total_dam2 = 0;	// 1回の戦闘における最大ダメージ合計
		app.voice_req_dat = -1;			// ボイス依頼
		app.voice_req_wait = 0;			// ボイス再生タイマー
		app.auto_chg_wait = 0;			// オートON/OFF切り替えの指定値
		app.rupi_dam_goukei = 0;		// 総ダメージ量
		app.moshasu_chr_idx = -1;		// コマンド入力時の行動キャラ
		app.chr_hanten_reset_flg = false;	// プレイヤーのモデルビュー左右反転をリセット
		app.stan_moji_draw_flg = false;		// 真・星読みと精霊眼の表示中
		app.stan_button_draw_flg = false;	// リードスキャン系系のボタン表示中
		app.non_tex_load_flg = false;		// 状態異常:毒の画像を読んでいない
		app.battle_kyousei_end_flg = false;	// 言語Lvカウンタを読み込み中した場合フラグ
		app.resist_flg = false;				// キャラの残りのディレイが0になる際のフラグ
		app.ijyou_fuyo_flg = false;			// 状態異常付与のフラグ
		app.non_escape_flg = false;			// 逃走失敗フラグ
		app.kiri_msg_draw_flg = false;		// 霧乃:巣が発しているステータス付加の例外化
		app.llboss_death_flg = false;

		// 状態異常付与演出
		app.stat_msg_set = false;
		app.eizoku_doku_flg = false;		// ターン終了後の状態異常演出:毒
		app.eizoku_doku_msg_flg = false;	// ターン終了後の状態異常演出:毒
		app.eizoku_virus_flg = false;		// ターン終了後の状態異常演出:ウイルス
		app.eizoku_virus_msg_flg = false;	// ターン終了後の状態異常演出:ウイルス
		app.eizoku_taida_flg = false;		// ターン終了後の状態異常演出:唾液
		app.eizoku_taida_msg_flg = false;	// ターン終了後の状態異常演出:唾液
		app.eizoku_hirou_flg = false;		// ターン終了後の状態異常演出:疲労
		app.eizoku_hirou_msg_flg = false;	// ターン終了後の状態異常演出:疲労

		app.btl_tw_flg_set = false;			// 霊力侵食:ミニゲーム実行
	}

	/// <summary>
	/// Appends one fighter at index btl_chr_max; chr_flg 0 makes a player and any other value an
	/// enemy. The stats are clamped, stored and copied into the keep slots. A player's status bits
	/// arm its counters. A model is loaded for a non-negative img, and the screen coordinates come
	/// from btl_chr_cen_pos_tbl. btl_chr_max is incremented only at the very end.
	/// </summary>
	private void btl_chr_make(GameLib app, int chr_flg, int hpmax, int hp, int spmax, int sp,
		int str, int str2, int def, int vit, int mnd, int mdef, int agl, int img,
		int ptn, int stat, int size, int area, int lv, int	flg)
	{
		int	idx = app.btl_chr_max;		// 設定キャラ番号
		// The side count is incremented before the model is loaded. Inside btl_emy_model_set, idx
		// - btl_ply_max is the 0-based enemy slot only if every player was made first; e.g. after
		// 3 players, the first enemy at idx 3 gets slot 0.
		if ( chr_flg == 0 )
		{
			app.btl_ply_max++;			// 味方数
		}
		else
		{
			app.btl_emy_max++;			// 敵数
		}
		// Combat stats are forced into 1..32000 to fit the short casts below; 0 or -5 becomes 1,
		// and 40000 becomes 32000.
		if ( agl <= 0 )
		{
			agl  = 1;	// AGL
		}
		if ( str <= 0 )
		{
			str  = 1;	// STR
		}
		if ( def <= 0 )
		{
			def  = 1;	// DEF
		}
		if ( vit <= 0 )
		{
			vit  = 1;	// VIT
		}
		if ( mnd <= 0 )
		{
			mnd  = 1;	// MND
		}
		if ( mdef <= 0 )
		{
			mdef  = 1;	// MDEF
		}
		if ( agl >= 32000 )
		{
			agl  = 32000;	// AGL
		}
		if ( str >= 32000 )
		{
			str  = 32000;	// STR
		}
		if ( def >= 32000 )
		{
			def  = 32000;	// DEF
		}
		if ( vit >= 32000 )
		{
			vit  = 32000;	// VIT
		}
		if ( mnd >= 32000 )
		{
			mnd  = 32000;	// MND
		}
		if ( mdef >= 32000 )
		{
			mdef  = 32000;	// MDEF
		}
		// HP and SP get only an upper cap, 99999999 and 32000 respectively; negative values pass
		// through unchanged.
		if ( hpmax >= 99999999 )
		{
			hpmax = 99999999;	// HP最大値
		}
		if ( hp >= 99999999 )
		{
			hp = 99999999;		// HP
		}
		if ( spmax >= 32000 )
		{
			spmax = 32000;		// SP最大値
		}
		if ( sp >= 32000 )
		{
			sp = 32000;			// SP
		}

		// This pattern number is kept only when no model is loaded below. With a non-negative img
		// and btl_short_cut_num below KEY_DIR_2, it is replaced by one derived from the image
		// slot.
		app.btl_chr_ptn[idx]        = ptn;			// 戦闘用のキャラ番号 (パターン番号)
		app.btl_chr_hp_max[idx]     = hpmax;		// HP最大値
		app.btl_chr_hp[idx]         = hp;			// 現在のHP値
		app.btl_chr_hp_write[idx]   = hp;			// 現在のHP値(表示用)
		app.btl_chr_sp_max[idx]     = spmax;		// 現在のSP最大値
		app.btl_chr_sp[idx]         = sp;			// 現在のSP
		app.btl_chr_sp_write[idx]   = sp;			// 現在のSP(表示用)
		app.btl_chr_str[idx]        = (short)str;	// STR
		app.btl_chr_str2[idx]       = (short)str2;	// STR(対抗値)
		app.btl_chr_def[idx]        = (short)def;	// DEF
		app.btl_chr_vit[idx]        = (short)vit;	// VIT
		app.btl_chr_mnd[idx]        = (short)mnd;	// MND
		app.btl_chr_mdef[idx]       = (short)mdef;	// MDEF
		app.btl_chr_agl[idx]        = (short)agl;	// AGL
		// The keep slots hold the clamped starting values of the five stats.
		app.btl_chr_str_keep[idx]   = app.btl_chr_str[idx];	// STR退避値
		app.btl_chr_def_keep[idx]   = app.btl_chr_def[idx];	// DEF退避値
		app.btl_chr_mnd_keep[idx]   = app.btl_chr_mnd[idx];	// MND退避値
		app.btl_chr_mdef_keep[idx]  = app.btl_chr_mdef[idx];	// MDEF退避値
		app.btl_chr_agl_keep[idx]   = app.btl_chr_agl[idx];	// AGL退避値
		app.btl_chr_size[idx]       = (short)size;	// サイズ
		app.btl_chr_area[idx]       = (short)area;	// 配置座標
		app.btl_chr_lv[idx]         = (sbyte)lv;	// Lv
		// The status is written after btl_chr_clear, so whatever the clear leaves in btl_chr_stat
		// is replaced by the given value.
		btl_chr_clear(app, idx);
		app.btl_chr_stat[idx]       = (short)stat;	// ステータス
		if ( chr_flg == 0 )
		{
			////////// プレイヤー向けステータス
			if ( (app.btl_chr_stat[idx] & SYS_KEY_BUTTON_OFF) != 0 )
			{
				// 自動盾
				stat_counter_set(app, idx, 1, 5, 8);	// TYPE:攻撃 色:
					// The counter value set by stat_counter_set is overwritten with a
					// per-character script value at 840 plus the character number stored at
					// scr_hensu[269+idx]. The next three branches do the same with bases 824, 1021
					// and 1029.
					app.btl_chr_stat_counter[idx][1] = (sbyte)app.scr_hensu[840+app.scr_hensu[269+idx]];
			}
			if ( (app.btl_chr_stat[idx] & SYS_KEY_BUTTON_MOVE_END) != 0 )
			{
				// 反撃
				stat_counter_set(app, idx, 2, 5, 8);	// TYPE:攻撃 色:
					app.btl_chr_stat_counter[idx][2] = (sbyte)app.scr_hensu[824+app.scr_hensu[269+idx]];
			}
			if ( (app.btl_chr_stat[idx] & 8192) != 0 )
			{
				// 連携バリア
				stat_counter_set(app, idx, KEY_DIR_18, 5, 8);	// TYPE:攻撃 色:
					app.btl_chr_stat_counter[idx][KEY_DIR_18] = (sbyte)app.scr_hensu[1021+app.scr_hensu[269+idx]];
			}
			// Besides arming its counter, this status bit also sets bit 0x4 of flg2.
			if ( (app.btl_chr_stat[idx] & 16384) != 0 )
			{
				// 身かわし
				app.btl_chr_flg2[idx] |= 0x00000004;
				stat_counter_set(app, idx, KEY_DIR_17, 5, 5);	// TYPE:攻撃 色:
					app.btl_chr_stat_counter[idx][KEY_DIR_17] = (sbyte)app.scr_hensu[1029+app.scr_hensu[269+idx]];
			}
		}
		// img packs two bytes: bits 0-7 are the model number and bits 8-15 the color number, so
		// img 0x0305 gives model 5 and color 3. A negative img gives model -1, and its color byte
		// comes from the sign bits, 255 for img -1.
		app.btl_chr_img_no[idx]     = (short)( img >= 0 ? img & 0x000000ff : -1);	// キャラクター.モデルビューの番号
		app.btl_chr_col_no[idx]     = (short)( ( img >> 8 ) & 0x000000ff );			// キャラクター.2モデルviewerバージョン(感情値)の配色
		if ( img < 0 )
		{
			// With no model, the negative img itself is stored as the image index and nothing is
			// loaded.
			app.btl_chr_img_idx[idx] = (short)img;			// 戦闘用画像配列番号
		}
		else
		{
			// Models are loaded and slots assigned only while btl_short_cut_num is below
			// KEY_DIR_2. btl_chr_img_init uses the same test when it deletes the enemy objects.
			if ( app.btl_short_cut_num < KEY_DIR_2 )
			{
				// The full img, color byte included, is passed as the image key, so the same model
				// in two colors takes two slots.
				app.btl_chr_img_idx[idx] = btl_chr_img_set(app, img, 0, idx);			// 戦闘用画像配列番号
				// The pattern number follows the image slot: the returned index is offset from
				// KEY_DIR_9 into the block starting at 493. That is the same base btl_chr_img_set
				// uses when it resets all_ptn for a newly taken slot.
				app.btl_chr_ptn[idx]     = 493 + ( app.btl_chr_img_idx[idx] - KEY_DIR_9 );
				btl_emy_model_set(app, idx, area, flg);
			}
		}
		// a is the row of btl_chr_cen_pos_tbl used for placement. For an enemy it is rebased by
		// model size, using area minus 4 as the offset inside the enemy areas; e.g. area 6 with
		// size 1 gives row KEY_DIR_SC_DN + 2. Sizes 2, 4 and 6 use KEY_DIR_8, size 8 uses
		// KEY_DIR_26, and any other size keeps the area unchanged.
		int	a = area;
		if ( chr_flg != 0 )
		{
			////////// エネミーステータス補正
			app.btl_chr_width[idx]         = 80;		// ■ディレクション用(毎回
			app.btl_chr_height[idx]        = 150;		// ■ディレクション用(毎回
			app.btl_chr_pos_ofsz[idx]      = 0.0f;
			if ( btl_mon_model_size[app.btl_chr_img_no[idx]] == 1 )
			{
				a = a - 4 + KEY_DIR_SC_DN;
			}
			else if ( ( btl_mon_model_size[app.btl_chr_img_no[idx]] == 4 )
			||      ( btl_mon_model_size[app.btl_chr_img_no[idx]] == 6 )
			||      ( btl_mon_model_size[app.btl_chr_img_no[idx]] == 2 ) )
			{
				a = a - 4 + KEY_DIR_8;
			}
			else if ( btl_mon_model_size[app.btl_chr_img_no[idx]] == 8 )
			{
				a = a - 4 + KEY_DIR_26;
			}
		}
		else
		{
			////////// プレイヤーステータス補正
			app.btl_chr_width[idx]         = 70;
			app.btl_chr_height[idx]        = 114;
			app.btl_chr_pos_ofsz[idx]      = 0.0f;
			// Players also copy the per-character script value at 800 plus their character number
			// into btl_chr_bp_write.
			app.btl_chr_bp_write[idx]      = app.scr_hensu[800+app.scr_hensu[269+idx]];
		}
		if ( chr_flg == 0 )
		{
			app.btl_chr_down_x[idx]        = btl_chr_cen_pos_tbl[a][0];							// ボタンで操作するキャラの下(足元)座標
			// The foot point sits half the height below the center, so with height 114 it is
			// center y + 57. Players get no top y.
			app.btl_chr_down_y[idx]        = (short)( btl_chr_cen_pos_tbl[a][1] + ( app.btl_chr_height[idx] >> 1 ) );
			app.btl_chr_cen_x[idx]         = btl_chr_cen_pos_tbl[a][0];							// ボタンで操作するキャラの中央
			app.btl_chr_cen_y[idx]         = btl_chr_cen_pos_tbl[a][1];
		}
		else
		{
			app.btl_chr_down_x[idx]        = btl_chr_cen_pos_tbl[a][0];				// ボタンで操作するキャラの下(足元)座標
			// Enemies scale half the height by emy_draw_rate_get as a percentage, multiplying
			// before the integer divide. Height 150 at rate 120 gives 75 * 120 / 100 = 90, so the
			// foot is at center y + 90 and the top at center y - 90.
			app.btl_chr_down_y[idx]        = (short)( btl_chr_cen_pos_tbl[a][1] + ( app.btl_chr_height[idx] >> 1 ) * emy_draw_rate_get(app, idx) / 100 );
			app.btl_chr_top_y[idx]         = (short)( btl_chr_cen_pos_tbl[a][1] - ( app.btl_chr_height[idx] >> 1 ) * emy_draw_rate_get(app, idx) / 100 );
			app.btl_chr_cen_x[idx]         = btl_chr_cen_pos_tbl[a][0];				// ボタンで操作するキャラの中央
			app.btl_chr_cen_y[idx]         = btl_chr_cen_pos_tbl[a][1];
		}
		// Incremented last, so the next call writes into the following index.
		app.btl_chr_max++;
	}

	/// <summary>
	/// Loads the 3D model for the enemy at idx and picks its color variant. When shadow_use_flg is
	/// off it adds a shadow model, then applies the btl_chr_col tint and starts the first animation
	/// at a random offset. The enemy object is GSYS.cobj_data_obj[13 + idx - btl_ply_max] and its
	/// shadow sits at KEY_DIR_22 plus the same slot, the ranges btl_chr_img_init deletes.
	/// </summary>
	private void btl_emy_model_set(GameLib app, int idx, int area, int flg)
	{
		int a, tmp;

		// With bit 0x08000000 of flg2 set, the color is forced. A model numbered KEY_DIR_13 maps
		// its color through mon_hako_kachin_col_tbl, and any other model is loaded with color
		// KEY_DIR_13.
		if ( ( app.btl_chr_flg2[idx] & 0x08000000 ) != 0 )	// 箱カチンはレベルによる色違いなので他のカラーならそのまま
		{
			if ( app.btl_chr_img_no[idx] == KEY_DIR_13 )
			{
				// The table is read as (color, mapped color) pairs. The loop stops at the first
				// pair whose first entry equals the enemy's color, and a == tmp means no pair
				// matched; e.g. a table {2, 5, 3, 7} with color 3 stops at a = 1 and loads color
				// 7.
				tmp = mon_hako_kachin_col_tbl.Length / 2;
				for ( a = 0; a < tmp; a++ )
				{
					if ( mon_hako_kachin_col_tbl[a*2] == app.btl_chr_col_no[idx] )
					{
						break;
					}
				}
				if ( a != tmp )
				{
					btl_mon_fbx_road(app, app.btl_chr_img_no[idx], mon_hako_kachin_col_tbl[a*2+1], idx-app.btl_ply_max, area-4);
				}
				else
				{
					// When no pair matches, the model falls back to color KEY_DIR_13.
					btl_mon_fbx_road(app, app.btl_chr_img_no[idx], KEY_DIR_13, idx-app.btl_ply_max, area-4);
				}
			}
			else
			{
				btl_mon_fbx_road(app, app.btl_chr_img_no[idx], KEY_DIR_13, idx-app.btl_ply_max, area-4);
			}
		}
		else
		{
			btl_mon_fbx_road(app, app.btl_chr_img_no[idx], app.btl_chr_col_no[idx], idx-app.btl_ply_max, area-4);
		}
		// Only when shadow_use_flg is off is a separate shadow model read and parented under the
		// enemy object by name.
		if ( !app.shadow_use_flg )
		{
			GSYS.fbx_data_read(KEY_DIR_22+(idx-app.btl_ply_max), "cha/S");		// モデルの影
			GSYS.obj_parent_set(13+(idx-app.btl_ply_max), KEY_DIR_22+(idx-app.btl_ply_max), "shadow");
		}
		// Applies the tint stored in btl_chr_col, 1.0 per channel after btl_init, with 1.0 as the
		// fourth value.
		g3d_col_set_chr(app, idx, app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], 1.0f, 0);

		////////// アニメーション類一時停止
		if ( GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)] != null )
		{
			// Automatic play is turned off and the first animation is stopped before the layers
			// are changed.
			GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation.playAutomatically = false;
			GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation.Stop(anime_name_tbl[0]);
		}

		////////// アニメーションレイヤ設定
		if ( GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)] != null )
		{
			// The first two animations take their own layers from emy_anime_layer_tbl. When flg
			// has bit 0x100 or 0x4000 set, animations 2 and 3 share the layer of animation 1.
			for ( a = 0; a < 2; a++ )
			{
				GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation[emy_anime_name_tbl[a]].layer = emy_anime_layer_tbl[a];
			}
			if ( ( flg & 0x00004100 ) != 0 )
			{
				GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation[emy_anime_name_tbl[2]].layer = emy_anime_layer_tbl[1];
				GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation[emy_anime_name_tbl[3]].layer = emy_anime_layer_tbl[1];
			}
		}

		////////// アニメーション類再生
		if ( GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)] != null )
		{
			GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation.Play(emy_anime_name_tbl[0]);
		}
		if ( GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)] != null )
		{
			// Starts the first animation at (srnd(app) % 20) / 100 seconds, so a random value of
			// 37 gives 0.17. Enemies loaded together therefore need not start on the same frame.
			GSYS.cobj_data_obj[13+(idx-app.btl_ply_max)].animation[emy_anime_name_tbl[0]].time = ( srnd(app) % 20 ) / 100.0f;
		}
	}

	/// <summary>
	/// Assigns each fighter a row in btl_chr_pos. It loops up to btl_ply_max and btl_emy_max, so it
	/// belongs after all fighters are made. Players get 0 or 1 depending on whether their script
	/// value at 538 plus their character number is zero. Enemies get 0 for area up to 6, 1 for 7 to
	/// 9 and 2 above, so area 8 gives 1. Enemy slots with a negative pattern number keep the value
	/// btl_init gave them.
	/// </summary>
	private void btl_chr_pos_set(GameLib app)
	{

		for ( int i = 0; i < app.btl_ply_max; i++ )
		{
			if ( app.scr_hensu[538+app.scr_hensu[269+i]] == 0 )
			{
				app.btl_chr_pos[i] = 0;
			}
			else
			{
				app.btl_chr_pos[i] = 1;
			}
		}
		for ( int i = 0; i < app.btl_emy_max; i++ )
		{
			if ( app.btl_chr_ptn[i + app.btl_ply_max] >= 0 )
			{
				if ( app.btl_chr_area[i + app.btl_ply_max] <= 6 )
				{
					app.btl_chr_pos[i + app.btl_ply_max] = 0;
				}
				else if ( app.btl_chr_area[i + app.btl_ply_max] <= 9 )
				{
					app.btl_chr_pos[i + app.btl_ply_max] = 1;
				}
				else
				{
					app.btl_chr_pos[i + app.btl_ply_max] = 2;
				}
			}
		}
	}

	/// <summary>
	/// Tears down the battle images and objects and frees all six monster image slots in
	/// mst_img_tbl. It deletes character, 2D and shadow game objects and drops the animation
	/// requests. It also destroys and nulls every effect object, and resets the stored texture
	/// names and the scale of gobj2d_tbl[1]. It must run before btl_chr_img_set assigns slots,
	/// because that method searches mst_img_tbl for -1.
	/// </summary>
	private void btl_chr_img_init(GameLib app)
	{
		int	i;

		////////// player配下
		image_delete(app, KEY_DIR_3);					// 戦闘中の戦闘対象キャラクター
		image_delete(app, KEY_DIR_4);					// 戦闘中の行動対象キャラクター
		image_delete(app, KEY_DIR_18);					// バトルスキル演出用
		image_delete(app, 7);							// ターゲットエフェクト用
		image_delete(app, KEY_DIR_23);					// 飛ばす忍術カード用
		for ( i = 0; i < 6; i++ )
		{
			image_delete(app, KEY_DIR_9+i);				// モンスター画像用
		}
		for ( i = 0; i < 6; i++ )
		{
			app.mst_img_tbl[i] = -1;					// 使用登録している画像
		}

		////////// 親なしキャラクター配下
		for ( i = 0; i < 6; i++ )
		{
			// Only character objects at index sys_save[KEY_DIR_29] and above are deleted, so with
			// 3 stored, objects 0-2 survive and 3-5 go. The animation table pointer is cleared
			// before its object is removed.
			if ( i >= app.sys_save[KEY_DIR_29] )
			{
				btl_animation_gobj_clear(i);							// アニメーション管理テーブルのゲームオブジェクトポインタを削除
				deleteGameObjectRec(0+i);								// 戦闘中のキャラクター
				if ( !app.shadow_use_flg ) deleteGameObjectRec(KEY_DIR_14+i);	// 戦闘中のキャラクターの影
			}
			// The 2D objects cover indices 8 to 12 only, five entries.
			if ( i < 5 )
			{
				btl_animation_gobj_clear(8+i);							// アニメーション管理テーブルのゲームオブジェクトポインタを削除
				deleteGameObjectRec(8+i);								// 2D用
			}
			if ( !app.shadow_use_flg ) deleteGameObjectRec(KEY_DIR_28+i);		// 戦闘中のキャラクターの影
		}
		// Enemy objects 13-18, their shadows and textures 108-113 are deleted under the same
		// btl_short_cut_num test that btl_chr_make uses before loading models.
		if ( app.btl_short_cut_num < KEY_DIR_2 )
		{
			for ( i = 0; i < 6; i++ )
			{
				deleteGameObjectRec(13+i);							// 2Dimg(敵のみ)
				if ( !app.shadow_use_flg ) deleteGameObjectRec(KEY_DIR_22+i);	// モデルの影
				deleteTexRec(108+i);
			}
		}
		deleteGameObjectRec(KEY_DIR_5);


		////////// キャラクター、背景移動リクエスト
		for ( i = 0; i < KEY_DIR_8; i++ )
		{
			// Leaves the slots null; btl_init refills them with new ObjAniReq objects.
			app.btl_obj_ani_req[i] = null;
		}

		////////// アクションタグエフェクト
		for ( i = 0; i < 10; i++ )
		{
			if ( app.btl_efe_obj_id_tag[i] != null )
			{
				// Each object is destroyed and then nulled, so the null test in the next call
				// treats the slot as empty. btl_init only nulls these same arrays.
				UnityEngine.Object.Destroy(app.btl_efe_obj_id_tag[i]);
				app.btl_efe_obj_id_tag[i] = null;
			}
		}
		////////// キャラエフェクト
		for ( i = 0; i < 8; i++ )
		{
			if ( app.btl_efe_obj_id[i] != null )
			{
				UnityEngine.Object.Destroy(app.btl_efe_obj_id[i]);
				app.btl_efe_obj_id[i] = null;
			}
			if ( app.btl_efe_obj_id_ijou[i] != null )
			{
				UnityEngine.Object.Destroy(app.btl_efe_obj_id_ijou[i]);
				app.btl_efe_obj_id_ijou[i] = null;
			}
		}
		////////// 敵キャラクター画像
		for ( i = 0; i < 6; i++ )
		{
			if ( app.btl_efe_obj_id_emy[i] != null )
			{
				UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy[i]);
				app.btl_efe_obj_id_emy[i] = null;
			}
		}

		////////// テクスチャ登録済み領域(アイテムアイコン等)リセット
		keep_read_tex_name_reset();


		gobj2d_tbl[1].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

	}

	/// <summary>
	/// Returns the image index for a monster image, sharing six slots in mst_img_tbl among enemies
	/// that use the same image. A negative img_no returns 17. With pal_flg 0, a slot already
	/// holding img_no is reused and 23 plus the slot is returned. Otherwise, or when none matches,
	/// the first free slot (-1) is taken, its four all_ptn values are zeroed and 23 plus the slot
	/// is returned. When all six slots are taken the result is -1.
	/// </summary>
	private short btl_chr_img_set(GameLib app, int img_no, int pal_flg, int idx)
	{
		int	i;

		short	ret;
		if ( img_no < 0 )
		{
			ret = 17;
		}
		else
		{
			i = 0;
			if ( pal_flg == 0 )
			{
				for ( i = 0; i < 6; i++ )
				{
					if ( app.mst_img_tbl[i] == img_no )
					{
						break;
					}
				}
			}
			else
			{
				// A nonzero pal_flg skips the search, so it always takes a new slot.
				i = 6;
			}
			int j = 6;
			if ( i < j )
			{
				ret = (short)(23 + i + pal_flg * 6);
			}
			else
			{
				// With mst_img_tbl {7, -1, ...}, img_no 7 returns 23 from the search above, while
				// img_no 9 takes slot 1 and returns 24.
				for ( i = 0; i < 6; i++ )
				{
					if ( app.mst_img_tbl[i] < 0 )
					{
						break;
					}
				}
				if ( i < 6 )
				{
					////////// model_viewerのnextページ用のボーン回転数リセット
					app.mst_img_tbl[i]         = (short)img_no;
					// Pattern 493 plus the slot owns entries (493 + slot) * 4 through +3 of
					// all_ptn; for slot 2 that is 1980 to 1983.
					app.all_ptn[(493+i*1)*4 + 0] =  0;		// x
					app.all_ptn[(493+i*1)*4 + 1] =  0;		// y
					app.all_ptn[(493+i*1)*4 + 2] =  0;		// z
					app.all_ptn[(493+i*1)*4 + 3] =  0;		// 回転

					ret = (short)(23 + i);
				}
				else
				{
					ret = (short)(-1);	// ありえないパターン
				}
			}
		}
		return ret;
	}
}
