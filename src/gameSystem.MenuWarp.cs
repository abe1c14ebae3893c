/*
 * Runs the teleport item menu as a small state machine that moves one step per call. A countdown
 * in genCnt pauses input, genFlg switches between picking a destination from the list and a
 * two-choice confirm, and efe_draw_flg holds control while the dialog-closing effect plays. Only
 * once that effect reports it is done is the cost paid and the warp set up. The chosen row of
 * map_jump_pos_tbl places the party, and the matching rows of the ship, airship and rikka tables
 * move each vehicle that qualifies. menu_item_warp_ret backs out one level at a time, and
 * menu_custom_init prepares and registers the customize menu's handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
    /// <summary>
    /// The nested checks give priority to the genCnt countdown, then to the running dialog effect,
    /// then to input, so only one branch runs per call.
    /// </summary>
    private void menu_item_warp_ctrl(GameLib app) {  // 転移ポイント移動用のメニューです

		// Reset on every call, so a direct press counts only for the call in which it happened.
		int _hit_btn_cursor = 0;  // 選択されているボタンを直接当てたか
		if (app.genCnt == 0) {  // 移動演出が無いなら
			if (app.efe_draw_flg == 0) {  // ダイアログが閉じているなら
				if (app.genFlg == 0) {  // 確認ダイアログが閉じているなら
					app.selOpt = dram_item_list_ctrl(app, 0, app.joyCnt);  // 項目リストのカーソル移動
					if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {  // 選択なら
						snd_req_sub(app, KEY_DIR_8, 1);  // 効果音の再生をお願い
						app.genFlg = 1;  // 確認ダイアログを開く準備
						app.selAsk = 0;  // 確認ダイアログの初期値
					}
				} else {  // 確認ダイアログが開いているなら
					// A direct press is taken only when none of the 1225 mask bits are set, and
					// get_sc_key_idx turns the pressed bits into the choice, so choosing and
					// confirming happen in one step.
					if ((app.joyCnt & 1225L) == 0 && (app.joyTrg & 49152L) != 0) {
					// 方向キーが押されておらず、かつ、ボタンが押された瞬間
						app.selAsk = get_sc_key_idx(app.joyTrg & 49152L);  // 行動を選択
						_hit_btn_cursor = 1;  // 直接当てた
					}
					if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || _hit_btn_cursor != 0) {  // 選択なら
						snd_req_sub(app, KEY_DIR_8, 1);  // 効果音の再生
						if (app.selAsk == 0) {  // 「CANCEL」か
							this.menu_item_warp_ret(app);  // ひとつ前の階層に戻る
						} else {  // 「OK」
							// OK does not warp yet; it starts the closing effect, and the warp
							// runs in a later call in the efe_draw_flg branch once that effect has
							// finished.
							efe_set(app, 14, 10, 0, 0, 0);  // ダイアログを非表示にする演出を用意する
							app.sftKeyChg = 0;  // フリック未入力
						}
					} else if ((app.joyCnt & 192L) != 0) {  // 左右
						// With only two choices, adding one and masking with 1 flips 0 to 1 and 1
						// back to 0.
						app.selAsk = (app.selAsk + 1) & 1;  // カーソル移動のロジック
						snd_req_sub(app, KEY_DIR_7, 1);  // カーソル移動音
					}
				}
			} else {  // ダイアログが開いているなら
				disp_efe_ctrl(app);  // ダイアログの演出
				if ((app.efe_draw_flg & 0x0080) != 0) {  // ダイアログを閉じる演出が終わったら
					app.efe_draw_flg = 0;  // ダイアログを開いていない
					// Item mode goes through item_chk; any other mode is treated as a skill whose
					// cost comes from ace_shouhi_sp_get and is taken from scr_hensu at 410 plus
					// the character, so character 2 uses slot 412.
					if (app.item_use_mode == 1) {  // アイテム使用モードなら
						item_chk(app, app.use_item_num, 0);  // アイテムの確認処理
					} else {  // その他
						int _tmp_aa_ace_point = this.ace_shouhi_sp_get(
							app,
							this.btl_narabi_idx_get(app, app.use_item_chr),
							this.skill_data_tbl[app.use_item_num][0],
							app.use_item_num);  // SP、もしくは、エースポイントを消費するかどうか。
						Update_Counter(app, 1101, 1);  // カウンターの更新
						app.scr_hensu[410 + (app.use_item_chr)] -= (short)_tmp_aa_ace_point;  // エースポイント作業用
					}
					// This one index picks the row in map_jump_pos_tbl and in all three vehicle
					// position tables below.
					int _tmp_wp_item_list_idx = app.shop_item_list[app.selOpt];  // 選択された転移先のインデックス
					kill_menu_ret_all(app);  // メニューをすべて閉じる
					app.gamPha = 11;  // 場所移動のワープ
					// Table entries are scaled by 60, so an entry of 5 gives a position of 300.
					app.worpPosX = (this.map_jump_pos_tbl[_tmp_wp_item_list_idx][0]) * 60;  // 座標 X
					app.worpPosY = (this.map_jump_pos_tbl[_tmp_wp_item_list_idx][1]) * 60;  // 座標 Y
					app.worpMuki = 3;  // 方向 south
					app.scr_hensu[260] = (short)get_now_world(app);  // 現在いるマップのワールド番号を保存しておく
					// Shifting left by two turns world 3 into map 12, the first of that world's
					// four maps.
					app.worpMap = get_now_world(app) << 2;  // マップ番号補正 x ワールドID×4つのマップ
					app.worpFlg = 2;  // ワープの種類
					app.scr_hensu[6] = 6;  // シーンセット値
					efe_set(app, KEY_DIR_SC_DN, 10, 0, 0, 0);  // シーンセットエフェクト
					app.map_effect_mode = 2;  // マップ演出モード
					// Each vehicle block also writes the player's gchr slot, so when more than one
					// block applies, the player keeps the position from the last one.
					if (world_flg_ride_map_get(app, 1) != 0 || app.scr_flg[KEY_DIR_23] == 1) {  // 船に乗っているか、船で行った意思があるなら
						app.scr_flg[KEY_DIR_25] = 3;  // 方向
						app.scr_flg[KEY_SENSOR_INIT] = 1;  // 船の描画
						// One chained assignment puts the same scaled value into the ship's gchr
						// slot 1, the player's slot and scr_hensu 253, which world_ride_pos_set
						// then records.
						app.scr_hensu[253] = (
							app.gchr_x[1] = app.gchr_x[app.plyIdx] = (short)(this.ship_jump_pos_tbl[_tmp_wp_item_list_idx][0] * 60)  // X
							);  // 作業用
						app.scr_hensu[254] = (  // 作業用
							app.gchr_y[1] = app.gchr_y[app.plyIdx] = (short)(this.ship_jump_pos_tbl[_tmp_wp_item_list_idx][1] * 60)  // Y
							);
						world_flg_ride_map_set(app, 1, 1);  // 移動したワールドのマップを覚えておく、船
						world_ride_pos_set(app, 0, 0, app.scr_hensu[253]);  // 移動したONマップの位置を記録しておく X
						world_ride_pos_set(app, 0, 1, app.scr_hensu[254]);  // Y
						world_ride_pos_set(app, 0, 2, app.scr_flg[KEY_DIR_25]);  // 方向
					}
					if (world_flg_ride_map_get(app, 2) != 0 || app.scr_flg[KEY_DIR_23] == 2 || app.scr_flg[KEY_DIR_23] == 3 || app.scr_flg[KEY_DIR_23] == 4) {  // 飛空艇で移動したことがあるか、仕様フラグが飛空艇なら
						app.air_ship_addy = 0;  // 空船を上下
						app.air_ship_ofy = 0;  // 空船のオフセット
						app.scr_flg[KEY_DIR_26] = 3;  // 方向
						app.scr_flg[58] = 1;  // 飛空艇の描画
						app.scr_hensu[93] = (
							app.gchr_x[2] = app.gchr_x[app.plyIdx] = (short)(this.air_ship_jump_pos_tbl[_tmp_wp_item_list_idx][0] * 60)  // X
							);
						app.scr_hensu[94] = (
							app.gchr_y[2] = app.gchr_y[app.plyIdx] = (short)(this.air_ship_jump_pos_tbl[_tmp_wp_item_list_idx][1] * 60)  // Y
							);
						world_flg_ride_map_set(app, 2, 1);  // 移動したワールドのマップを覚えておく、空船
						world_ride_pos_set(app, 1, 0, app.scr_hensu[93]);  // 移動したONマップの位置を記録しておく X
						world_ride_pos_set(app, 1, 1, app.scr_hensu[94]);  // Y
						world_ride_pos_set(app, 1, 2, app.scr_flg[KEY_DIR_26]);  // 方向
					}
					if (world_flg_ride_map_get(app, 3) != 0 || app.scr_flg[KEY_DIR_23] == 5) {  // リッカで移動したことがあるか、仕様フラグがリッカなら
						app.air_ship_addy = 0;  // 空船を上下
						app.air_ship_ofy = 0;  // 空船のオフセット
						app.scr_flg[KEY_DIR_17] = 3;  // 方向
						app.scr_flg[65] = 1;  // リッカの描画
						app.scr_hensu[95] = (
							app.gchr_x[3] = app.gchr_x[app.plyIdx] = (short)(this.rikka_jump_pos_tbl[_tmp_wp_item_list_idx][0] * 60)  // X
							);
						app.scr_hensu[96] = (
							app.gchr_y[3] = app.gchr_y[app.plyIdx] = (short)(this.rikka_jump_pos_tbl[_tmp_wp_item_list_idx][1] * 60)  // Y
							);
						world_flg_ride_map_set(app, 3, 1);  // 移動したワールドのマップを覚えておく、リッカ
						world_ride_pos_set(app, 2, 0, app.scr_hensu[95]);  // 移動したONマップの位置を記録しておく X
						world_ride_pos_set(app, 2, 1, app.scr_hensu[96]);  // Y
						world_ride_pos_set(app, 2, 2, app.scr_flg[KEY_DIR_17]);  // 方向
					}
					// Cleared only after all three vehicle checks, since each of them reads it.
					app.scr_flg[KEY_DIR_23] = 0;  // 現在のワールド情報リセット
					shared_data.key_spr_not_draw = 0;  // 人物を描画する
				}
			}
		} else {  // 演出中
			app.genCnt--;  // タイマー減らす
		}

	}
	/// <summary>
	/// Backs out one level per call. While an effect is running it only suppresses the return
	/// sound, with the confirm open it closes just that dialog, and otherwise it clears the item
	/// selection state and closes the menu.
	/// </summary>
	private void menu_item_warp_ret(GameLib app) {  // 転移ポイント移動メニューを抜けるとき用の関数です
		if (app.efe_draw_flg == 0) {  // 演出中でないなら
			if (app.genFlg == 0) {  // ダイアログが開いてないなら
				image_delete(app, 1);  // 表示に使う画像をマネージャから削除する
				app.mnuFlg &= ~0x00100000;  // メニュー描画フラグを削除
				app.use_item_num = -1;  // 選択されたアイテム初期化
				app.item_use_mode = -1;  // 「使用できないアイテム」で初期化
				app.use_item_chr = -1;  // 現在見ているキャラの番号の初期化
				if (japan) {  // 日本語設定なら
					app.menu_title = "アイテム";  // ヘッダー
				} else {  // 英語なら
					app.menu_title = "Item";  // ヘッダー・英語設定
				}
				kill_menu();  // メニューを閉じる
			} else {  // ダイアログが開いているなら
				app.genFlg = 0;  // ダイアログを閉じる
			}
		} else {  // 演出中なら
			menu_ret_snd_cancel_flg = 1;  // 戻り効果音をキャンセルする
		}
	}

	private void menu_custom_init(GameLib app) {  // カスタマイズメニューの初期化用関数です
		app.sftKeyChg = 3;  // フリック入力リセット
		app.sftKeyChg2 = 0;  // 未フリック入力
		app.show_chr_sel = 1;  // キャラを選択できるか設定
		app.show_chr = 0;  // 現在見ているキャラ
		app.selEqu = 0;  // 現在のカスタマイズキャラを決める
		app.selGrp = 0;  // グループ選択の初期化
		app.selOptSta = 1;  // 一覧を表示する
        sel_ctrl_init(app, 1, app.show_chr, app.player_max);  // ボタン移動の初期化
		if (japan) {  // 日本語設定なら
			app.menu_title = "CUSTOM";  // ヘッダー
		} else {  // 英語設定なら
			app.menu_title = "Customize";  // ヘッダー・英語設定
		}
		menu_flick_init(app);  // フリック入力初期化
		page_window_touch_init(app);  // 領域の設定ので使用するタッチ情報の初期化
		app.sub_cock_draw_cancel_flg = 1;  // ロールオーバー／ロールアウト移動時に回転をやめる
		// Called after all the state above is set up; the three delegates become the new menu's
		// control, draw and return handlers.
		add_menu(new Delegate(this.menu_custom_ctrl), new Delegate(this.menu_custom_draw), new Delegate(this.menu_custom_ret));  // delegateをメニューのリストに追加する
	}
}
