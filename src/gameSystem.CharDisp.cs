/*
 * Resets field, player and effect state when a map is entered, places player characters on the
 * movement grid, turns an angle and speed into per-axis velocities, hands out shot slots, and
 * queues character sprites with clipping, zoom and draw priority. gctrl_gchr_init and
 * gctrl_game_init clear shared GameLib fields. gctrl_play_make then snaps a character to the grid
 * and records its start in scr_hensu. Every sprite helper funnels into draw_chr_sub_sub or
 * draw_chr_cut, which clip against the screen width and draw_chr_line before queuing a request.
 * gctrl_char_disp with mode 0 resets the overlay count and draws map characters, hit effects and
 * item effects; a nonzero mode replays the overlays that gchr_up_disp stored in between.
 */
using UnityEngine;
using UnityEngine.UI;

// ===================== //
//  ゲームシステム制御.  //
// ===================== //
public partial class gameSystem{
	// ゲームオブジェクト制御.
	private void gctrl_gchr_init(GameLib app){
		// フィールドのキャラクタ情報初期化.

		app.move_masu_flg = 0;
		app.chr_disp_off_x = app.chr_disp_off_y = 0;
		app.omori_wit_old = app.omori_wit = -1;
		app.not_worp_dialog_flg = 0;		// 巻物メッセージ抑制用.

		for( int i=0;i<8;i++ ){
			app.itemDspCnt[i] = 0;
		}

		// Only one shot slot exists (tama_make scans the same bound), so clearing it here
		// guarantees tama_make finds slot 0 free after a map change.
		for( int i=0;i<1;i++ ){
			app.tama_flg[i] = 0;
		}

		ply_efe_draw_clr(app);

		app.movKey = app.magTrg = app.play_lock_cnt = app.lif_idx_max = app.sikake_idx_max = 0;
		app.mst_idx_sta = 0;						// モンスター出現ポインタ位置.
		app.mst_idx_max = -1;						// マップ上のモンスター最大値.
		app.brk_idx_sta = 0;						// Ｘ地形破壊ポインタ位置.
		app.brk_idx_max = -1;						// マップ上のＸ地形の最大値.
		app.flo_idx_max = 0;						// 床の最大数.
		app.flo_ply_sub_flg = 0;					// モンスター押し出し床踏み込み判定.
		app.scr_flg[KEY_DIR_1] = 0;					// フィールドスクロール中(0) or 移動後の表示時(1).
		app.iniMesFlg = 0;							// 移動後のメッセージ立ち上げ用フラグ.
		app.selSys = app.selMnu = app.selItm = app.selEqu = 0;	// メニュー選択ポインタ.
		app.mnuFlg = 0;								// メニュー選択中フラグ.
		app.plyDth = 0;								// プレイヤー死亡フラグ.
		app.magSelFlg = 0;
		app.squ_hit_cnt = 0;
		app.brkChrIdx = -1;							// 当たり判定が発生した相手.
		app.item_chk_cnt = 1;						// 足元アイテムチェック用.
		for (int i = 0; i < 2; i++) {
			app.ply_rep_pos_flg[i] = 0;				// 地形接触時の位置座標補正判定用.
		}

		// Clears both flag arrays for all 180 character slots, including bit 1 (checked by
		// ply_disp_chk) and bit 8192 (checked by chk_scr_area).
		for( int i=0;i<180;i++ ){
			app.gchr_flg[i] = 0;						// 使用中フラグ.
			app.gchr_flg2[i] = 0;						// 使用中フラグ.
		}

		// 初期表示位置クリア.
		app.draw_chr_zoom     = 100;
		// Rounds screen_height up to a multiple of 60, e.g. 1080 stays 1080 and 1100 becomes 1140;
		// draw_chr_sub_sub and draw_chr_cut use this value as the bottom clip edge.
		app.draw_chr_line     = (short)( (screen_height+59)/60 ) * 60;
		app.draw_fall_line    = 0;
		app.draw_chr_line_fall[0] = app.draw_chr_line_fall[1] = (short)( (screen_height+59)/60 ) * 60;
		app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
		app.draw_chr_zoom_idx = app.draw_chr_zoom_idx_sub = -1;
		app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;

		app.pshChr = app.pshCnt = -1;
		app.eveChrCnt = 0;
		app.tboxIdx = -1;
		app.mov_vec = app.mov_joy_old = 0;

		move_chr_init(app);							// プレイヤー制御初期化.
		// The backed-up walk-end flag is applied after move_chr_init and the backup is zeroed, so
		// a saved value carries over to exactly one map entry.
		app.player_walk_end_flg = app.player_walk_end_flg_bk;
		app.player_walk_end_flg_bk = 0;
		for( int i=0;i<app.map_size_x;i++ ){
			for( int j=0;j<app.map_size_y;j++ ){
				// ANDing with -8193 clears only the 8192 bit of every map cell and keeps all other
				// bits.
				app.map_data[i][j] &= -8193;
			}
		}
		app.next_sroll_init = 2;
		app.scr_x = app.scr_y = -9999;
		app.add_scr_x = app.add_scr_y = 0;
		app.ply_sub_jmp_flg_wait = 0;			// ナップザックジャンプ時の出現位置に障害物置かれているかチェック無効化フラグ.

		// プレイヤー制御.
		app.ply_sub_num = app.ply_sub_jmp_flg = app.ply_sub_mov_flg = app.ply_sub_jmp_vec = app.ply_chg_flg = app.ply_ent_flg = app.ply_srp_flg = app.ply_sub_srp_flg = app.ply_buf_chk = 0;
		app.ply_act_flg = app.ply_act_num = -1;
		app.old_ply_act_num = -1;
		app.ply_efe_dis       = 0;
		app.chr_eve_num = app.chr_eve_num_sub = -1;
		app.ply_jmp_cnt = 0;
		app.ply_hit_mst       = 0;
		app.ply_srp_cnt = app.ply_sub_srp_cnt = app.ply_wit_cnt = 0;
		app.chr_eve_fal_siz = 0;
		// Every other effect number is reset here, including 3 and 4, which make obj_draw_chk hide
		// characters and make gctrl_char_disp stop early.
		if( app.ply_efe_num != 5 ){		// 隠れ蓑は処理を引き継ぐ.
			app.ply_efe_num = app.ply_efe_cnt = -1;
			app.ply_efe_level = app.ply_efe_vec = 0;
		}
		app.mag_atk_cnt = 0;
		app.not_mag_cnt       = 0;
		app.worp_chr_idx      = -1;
		app.ship_chr_idx      = -1;
		app.ship_ori_idx      = -1;
		app.bomb_chr_idx      = -1;
		app.bom_act_pha       = 0;
		app.flo_start_idx = get_map_item_num2( app,app.scr_hensu[299],app.scr_hensu[300],0);	// スタート地点を保存.
		app.lif_thw_flg       = 0;									// ライフピュピュ.
		app.mst_eve_cnt       = app.mst_eve_suc = 0;

		for( int i=0;i<KEY_DIR_6;i++ ){
			app.mst_eve_pat[i] = 0;				// モンスター検索値クリア.
		}

		// 炎関連初期化.
		for( int i=0;i<10;i++ ){
			app.brk_hit_atr[i] = app.brk_hit_cnt[i] = 0;
		}

		// 炎キャラ初期化.
		for( int i=0;i<KEY_ALL_WORK_IDX;i++ ){
			app.worp_flg[i] = 0;
		}

		app.scr_hensu[84]         = -1;
		app.bk_talk_id        = -1;
		app.now_hit_worp_idx  = -1;
		app.now_hit_chr_num   = -1;
		app.worpMukiSub       = -1;
		app.worpPosXSub  = app.worpPosYSub = -1;
		app.worpPosAddX  = app.worpPosAddY = 0;
		ply_npc_init(app);
		app.worp_name_bk      = -1;
		app.worp_bit_bk       = -1;
		ply_next_pos_init(app);
		app.yuka_dam_posx     = -1;
		app.yuka_dam_posy     = -1;
		app.yuka_dam_ptn      = -1;
		// A positive pattern in scr_hensu[1082] copies a stored position and pattern in once, then
		// is zeroed; on later entries the three fields keep their -1 defaults.
		if( app.scr_hensu[1082] > 0 ){
			app.yuka_dam_posx     = app.scr_hensu[1083];
			app.yuka_dam_posy     = app.scr_hensu[1084];
			app.yuka_dam_ptn      = app.scr_hensu[1082];
			app.scr_hensu[1082]      = 0;		// 今回はこれっきり.
		}

		// Releases the talk flag of the character last stored in gchr_talk_id and clears the id,
		// so a second call does nothing.
		if( app.gchr_talk_id != -1 ){
			app.gchr_talk_flg[app.gchr_talk_id] = -1;
			app.gchr_talk_id = -1;
		}
	}

	// ゲーム設定初期化.
	private void gctrl_game_init(GameLib app){
		app.mst_lok_fall      = 0;			// モンスターワクワク落下判定.
		app.map_png_num       = -1;
		app.worpMuki2         = 3;			// 炎が表示されている方向をここに専用で記録.(raku)
		app.local_map_jmp     = 0;			// サブマップジャンプ.
		app.chr_make_pos_typ  = 0;			// 0:通常位置に出現. 1:炎位置に出現.
		bos_war_item_init(app);
	}

	// ==============================//.
	// キャラクタ情報描画 with 追加位置.//.
	// ==============================//.

	// プレイヤー初期化.
	private void gctrl_play_make(GameLib app, int num){
		// Uses the character's stored position, or worpPosX/worpPosY when worp_char_make_set has
		// set chr_make_pos_typ to 1; the flag is cleared right after, so only this one placement
		// uses the warp position.
		int xx = app.gchr_x[num];
		int yy = app.gchr_y[num];
		if( app.chr_make_pos_typ == 1 ){		// 炎出現.
			xx = app.worpPosX;
			yy = app.worpPosY;
		}
		app.chr_make_pos_typ = 0;

		// Truncates to a multiple of 60/cel_move_cnt, e.g. with cel_move_cnt 4 the step is 15 and
		// 137 becomes 135; negative values truncate toward zero.
		xx = (xx/(60/cel_move_cnt))*(60/cel_move_cnt);			// 移動パターン補正.
		yy = (yy/(60/cel_move_cnt))*(60/cel_move_cnt);			// 移動パターン補正.

		// Writing one value into old, object, current and make positions leaves no movement delta
		// between them on the first frame.
		app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num] = (short)xx;
		app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num] = (short)yy;
		// 179 is the last of the 180 slots that gctrl_gchr_init clears.
		if( num == app.plyIdx ){
			app.ply_sub_num = 179;
		}

		// 0616追加.
		app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
		// ply_fmov holds the position in 16.16 fixed point, e.g. 135 becomes 8847360.
		app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
		app.ply_fmov_muki[num] = app.gchr_muki[num];

		// Packs the low six bits of scr_hensu[299], shifted left by two, with scr_hensu[300]; e.g.
		// 5 and 3 give 23. The three saved groups start two entries apart, so num is expected to
		// be 0 or 1.
		int idx=(app.scr_hensu[299] & 63)<<2|app.scr_hensu[300];
		app.scr_hensu[3730+num] = (short)idx;
		app.scr_hensu[3732+num] = app.gchr_x[num];
		app.scr_hensu[3734+num] = app.gchr_y[num];
	}

	// プレイヤー初期化.
	private void gctrl_play_pos_set(GameLib app, int num){
		// Only the first two slots keep fixed-point copies; callers change gchr_x/gchr_y first,
		// then call this to resync ply_fmov and the height from gchr_hig_get.
		if( num < 2 ){
			app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
			app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
			gchr_hig_get(app,num,app.gchr_x[num],app.gchr_y[num]);		// num:キャラ添え字 a1:x a2:y
		}
	}

	// プレイヤー初期化.
	private void gctrl_play_muki_set(GameLib app, int num){
		if( num < 2 ){
			app.ply_fmov_muki[num] = app.gchr_muki[num];
		}
	}

	// 巻物出現IDXセット.
	private void worp_char_make_set(GameLib app){
		// Sets the flag that the next gctrl_play_make consumes to place the character at the warp
		// position.
		app.chr_make_pos_typ = 1;
		GSYS.route_ctrl_init(1);
		ply_next_pos_init(app);
	}

	// ==============//.
	// 座標クラス制御.//.
	// ==============//.

	// 要素：座標制御の方向書き換えチェック.
	private short muki_pos_get2(GameLib app, int cod, short pos, sbyte muki, int size){
		// If the low bit of muki matches the axis cod, directions 0 and 3 add size and 1 and 2
		// subtract it. On the other axis, pos moves only when bit 4 is set, e.g. muki 4 with cod 1
		// gives pos-size and muki 6 gives pos+size.
		if( (muki&1)==cod ){
			if( ((muki+1)&2)==0 ){
				pos += (short)size;
			} else {
				pos -= (short)size;
			}
		} else {
			if( (muki&4)!=0 ){			// プレイヤーから発射された巻物移動.
				if( (muki&2)==0 ){
					pos -= (short)size;
				} else {
					pos += (short)size;
				}
			}
		}
		return pos;
	}

	// 要素：ターゲットまでの距離算出.
	private int sub_dis_get2(GameLib app, int x1,int y1, int x2,int y2){
		// Manhattan distance, e.g. (1,2) to (4,6) gives 3+4 = 7.
		int xx = x1-x2;
		if( xx < 0 ){
			xx = -xx;
		}

		int yy = y2-y1;
		if( yy < 0 ){
			yy = -yy;
		}
		return xx + yy;
	}

	// 速度取得追加設定：（キャラＩＤＸ，角度，スピード）.
	private void chr_spd_set(GameLib app, int num, short deg, int spd){
		// Scales cos and sin by spd through mulFX; y is negated so the positive sin direction
		// becomes a decreasing y.
		app.gchr_spd_x[num] = mulFX( app,spd, cos_get(deg) );
		app.gchr_spd_y[num] = (short)( mulFX( app,spd, sin_get(deg) ) * -1 );
	}

	// 速度取得追加設定：（キャラＩＤＸ，角度，スピード）.
	private void tama_spd_set(GameLib app, int num, short deg, int sped){
		app.tama_spd_x[num] = mulFX( app,sped, cos_get(deg) );
		app.tama_spd_y[num] = (short)( mulFX( app,sped, sin_get(deg) ) * -1 );
	}

	// 巻物構造体制御.
	private int tama_make(GameLib app){
		// Returns the first free slot or -1 when it is taken, so callers must check for -1. Every
		// per-shot field is reset because a slot is reused without being cleared on release.
		int idx=-1;
		for( int i=0;i<1;i++ ){
			if( app.tama_flg[i] == 0 ){
				idx = i;
				break;
			}
		}

		if( idx != -1 ){
			app.tama_near_search_cnt[idx] = 0;
			app.tama_near_search_deg[idx] = -1;
			app.tama_lv[idx] = 0;
			app.tama_flg[idx]                  = 1;
			app.tama_next[idx]                 = 0;
			app.tama_tim[idx] = 0; app.tama_sch[idx] = -1;
			app.tama_ofs_chr[idx] = -1;
			app.tama_img[idx]                  = 58;		// 2008.02.01 自機狙いの各ウェーブ巻物を小さい粒で表現.
			app.tama_zan_pat[idx] = app.tama_zan_pat2[idx] = -1;
			app.tama_zof_x[idx]  = app.tama_zof_y[idx]    = 0;		// これらの設定が必要なのは、エネミー含めて大量に発射されるため.
			app.tama_deg_add[idx] = app.tama_blink[idx]     = 0;
			app.tama_height[idx]               = 0;
			app.tama_map_not_hit_cnt[idx]      = 1;		// １度地形障害物に遮断されたら1回目のヒットを無効にするフラグ.現在地形判定は２回行われるが、
																//2回目は地形と触れていない！ので、1回目に地形障害物に判定されたらを覚えておき、２回目の判定は無効にしている.
			app.tama_efe[idx]                  = 99;
			app.tama_img_pat_base[idx]         = 0;
			app.tama_wait[idx]                 = 0;
			app.tama_life_cnt[idx]             = 0;
			app.tama_make_chr[idx]             = 0;
			app.tama_alpha[idx]                = 100;		// 背景を反転処理したいモンスター巻物用.
			app.tama_zoom[idx]                 = 100;
			app.tama_search_wait[idx] = app.tama_search_dis[idx] = 0;
			app.tama_data[idx]                 = 0;
		}

		return idx;
	}

	// 置き炎きろく.
	private int time_tama_make(GameLib app, short posX,short posY, short sizX,short sizY, short str, short tim, int flg){
		// Returns -1 and changes nothing when tama_make finds no slot; otherwise the shot is
		// placed with zero speed and a lifetime of tim.
		int idx = tama_make(app);
		if( idx != -1 ){
			app.tama_x[idx]     = posX*KEY_DIR_18;
			app.tama_y[idx]     = posY*KEY_DIR_18;
			app.tama_size_x[idx] = sizX;
			app.tama_size_y[idx] = sizY;
			app.tama_str[idx]    = str;
			// posX/60 and posY/60 pick the 60-pixel map cell, e.g. 130 is column 2; only the
			// KEY_DIR_1 bits of its height are kept.
			app.tama_height[idx] = (sbyte)(app.map_dat_height[posX/60][posY/60] & KEY_DIR_1);
			app.tama_spd[idx] = app.tama_spd_x[idx] = app.tama_spd_y[idx] = 0;
			app.tama_tim[idx] = (short)tim;
			// ORs the extra bits onto the 1 set by tama_make, so the slot stays marked in use.
			app.tama_flg[idx] |= flg | KEY_DIR_2 | 2 | KEY_DIR_18;
			// Starts at 1 instead of the 0 set by tama_make.
			app.tama_near_search_cnt[idx] = 1;	// 設置巻物常時動作.
			app.tama_near_search_deg[idx] = -1;
		}
		return idx;
	}

	// ==============//.
	// キャラ単色描画.//.
	// ==============//.

	private void draw_chr(GameLib app, int idx, int x,int y, int pat, int pri){
		// Full alpha and 100 percent zoom.
		draw_chr_sub(app, idx,x,y, pat, pri, 100, 100);
	}
	private void draw_chr_center(GameLib app, int idx, int x,int y, int pat, int pri, int alpha, int zoom){
		int ox,oy;
		// chr_ptn holds four entries per pattern (source x, source y, width, height) in half
		// units. Subtracting half the doubled size centres the sprite, e.g. a width entry of 20
		// moves x left by 20.
		int pat4 = pat*4;
		ox = (chr_ptn[pat4+2]&0xff)*2;
		oy = (chr_ptn[pat4+3]&0xff)*2;
		x -= ox/2;
		y -= oy/2;
		draw_chr_sub_sub(app, idx,x,y, pat, pri, alpha, zoom, zoom, 0);
	}
	private void draw_chr_sub(GameLib app, int idx, int x,int y, int pat, int pri, int alpha, int zoom){
		draw_chr_sub_sub(app, idx,x,y, pat, pri, alpha, zoom, zoom, 0);
	}
	// flg == 0:足元を地べたにくっつけるように画像表現. 1:足元もズームさせたい場合は１を使用.
	private void draw_chr_sub_sub(GameLib app, int idx, int x,int y, int pat, int pri, int alpha, int zoomX, int zoomY, int zoomFlg){
		int sizX,sizY, stIdx;

		int chr_off_x = app.chr_disp_off_x;
		int chr_off_y = app.chr_disp_off_y;

		int bak_draw_chr_line = app.draw_chr_line;

		// Below -10000 draws at the back (-1), 0 sorts by y, positives are offset by 9216, and
		// negatives from -10000 to -1 pass unchanged.
		if( pri < -10000 ){		// 奥に書き込む.
			pri = -1;
		} else {
			if( pri >= 0 ){
				if( pri == 0 ){
					pri = y;		// 手前に書き込む.
				} else {
					pri += 9216;	// 指定値から手前に書き込む.
				}
			}
		}

		// 描画中止判定.
		pat *= 4;
		sizX = chr_ptn[pat+2] * 2;
		stIdx = 0;
		// 横.
		if( zoomFlg == 0 ){
			// With zoomFlg nonzero no clipping is done. Otherwise the right edge is cut at
			// scr_put_dot_size_x, and a negative x becomes a left trim, e.g. x -10 and width 40
			// give stIdx 10, x 0 and 30 pixels drawn.
			if( x+sizX > app.scr_put_dot_size_x ){	// 見えない.
				sizX = app.scr_put_dot_size_x-x;
				if( sizX <= 0 ){
					return;
				}
			} else {
				if( x+sizX <= 0 ){
					return;
				}
			}

			stIdx = 0;
			if( x < 0 ){
				stIdx = 0-x;
				x = 0;
			}
		}

		// 縦.
		sizY = chr_ptn[pat+3] * 2;
		int stIdy = 0;
		if( zoomFlg == 0 ){
			// The bottom edge comes from draw_chr_line as read on entry, not from the raw screen
			// height.
			if( y+sizY > bak_draw_chr_line ){	// 見えない.
				sizY = bak_draw_chr_line-y;
				if( sizY <= 0 ){
					return;
				}
			} else {
				if( y+sizY <= 0 ){
					return;
				}
			}

			stIdy = 0;
			if( y < 0 ){
				stIdy = 0-y;
				y = 0;
			}
		}
		// The screen offset is added only after clipping, so clipping is done in field
		// coordinates.
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;

		// Zoom below 100 keeps the sprite centred horizontally and anchored at its feet, e.g.
		// width 40, height 40, zoom 50 and no trim give x+10 and y+20; zoom below 1 draws nothing.
		if( zoomX < 100 || zoomY < 100 ){
			if( zoomX < 1 || zoomY < 1 ){
				return;
			}

			if( zoomFlg == 0 ){
				x += (sizX/2) - ((sizX/2) - stIdx) * zoomX/100;
				y += sizY - ((sizY) - stIdy) * zoomY / 100;
			}
		}

		// スプライト出力.
		if( stIdx >= 0 && stIdy >= 0 ){
			// At least two pixels must remain on each axis. Source position and size go back to
			// half units by /2, zoom is passed as twice the percentage, and nothing is drawn when
			// the image index or its entry is -1.
			if( (sizY-stIdy) > 1 && (sizX-stIdx) > 1 ){	// 窓枠にへばりついてしまう巻物出現ウィンドウ(10,26)の対策のため.
				if( idx != -1 ){
					if( shared_data.all_img[idx] != -1 ){
						SprReqSub( shared_data.all_img[idx], 									// 参照する画像オブジェクト.
								  x, y, 														// 描画する位置.
								  ((chr_ptn[pat]*2) + stIdx + chr_off_x)/2,								// 切りだし位置.
								  ((chr_ptn[pat+1]*2) + stIdy + chr_off_y)/2,								// 切りだし位置.
								  (sizX-stIdx)/2, (sizY-stIdy)/2,	// 大きさ.
								  0, 0, 										// 基準点.
								  zoomX*2, zoomY*2,								// 拡大率.
								  0, 										// 反転フラグ.
								  pri, 											// プライオリティ.
								  0,											// 描画ブレンドフラグ
								  alpha, 										// 描画する色.
								  100);									// ブレンド強度.
					}
				}
			}
		}
	}

	private void draw_chr_cut(GameLib app, int idx, int x,int y, int sx,int sy, int sizX,int sizY, int ofsx,int ofsy, int pri, int alpha, int zoom){
		// Takes an explicit source rectangle and anchor offset instead of a chr_ptn pattern, and
		// always clips with the same rules as draw_chr_sub_sub.
		x -= ofsx;
		y -= ofsy;

		int stIdx,stIdy;

		int bak_draw_chr_line = app.draw_chr_line;

		if( pri < -10000 ){		// 奥に書き込む.
			pri = -1;
		} else {
			// Unlike draw_chr_sub_sub, only -1 passes unchanged; other negatives above -10000 also
			// get the 9216 offset.
			if( pri != -1 ){
				if( pri == 0 ){
					pri = y;		// 手前に書き込む.
				} else {
					pri += 9216;	// 指定値から手前に書き込む.
				}
			}
		}

		// 描画中止判定.
		// 横.
		if( x+sizX > app.scr_put_dot_size_x ){	// 見えない.
			sizX = app.scr_put_dot_size_x-x;
			if( sizX <= 0 ){
				return;
			}
		} else {
			if( x+sizX <= 0 ){
				return;
			}
		}

		stIdx = 0;
		if( x < 0 ){
			stIdx = 0-x;
			x = 0;
		}

		// 縦.
		if( y+sizY > bak_draw_chr_line ){	// 見えない.
			sizY = bak_draw_chr_line-y;
			if( sizY <= 0 ){
				return;
			}
		} else {
			if( y+sizY <= 0 ){
				return;
			}
		}

		stIdy = 0;
		if( y < 0 ){
			stIdy = 0-y;
			y = 0;
		}
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;

		if( zoom < 100 ){
			if( zoom < 1 ){
				return;
			}

			// Same foot-anchored zoom as draw_chr_sub_sub, with one value for both axes.
			x += (sizX/2) - ((sizX/2) - stIdx) * zoom/100;
			y += sizY - ((sizY) - stIdy) * zoom / 100;
		}

		// スプライト出力.
		if( stIdx >= 0 && stIdy >= 0 ){
			if( (sizY-stIdy) > 1 && (sizX-stIdx) > 1 ){	// 窓枠にへばりついてしまう巻物出現ウィンドウ(10,26)の対策.
				if( idx != -1 ){
					if( shared_data.all_img[idx] != -1 ){
						SprReq( (int)shared_data.all_img[idx], 									// 参照する画像オブジェクト.
								  x, y, 														// 描画する位置.
								  ((sx)            + stIdx) / 2,	// 切りだし位置.
								  ((sy)  	       + stIdy) / 2,	// 切りだし位置.
								  (sizX-stIdx) / 2, (sizY-stIdy) / 2,	// 大きさ.
								  0, 0, 										// 基準点.
								  zoom*2, zoom*2,								// 拡大率.
								  0, 										// 反転フラグ.
								  pri, 											// プライオリティ.
								  0);											// 描画ブレンドフラグ.
					}
				}
			}
		}
	}

	// =================//.
	// キャラクタ制御.  //.
	// =================//.

	// キャラ描画許可チェック.
	private bool obj_draw_chk(GameLib app, int num){
		// Hides the acting character unless its action flag is 4 or 11, and hides every slot
		// except 1 while effect 3 or 4 runs; gctrl_char_disp draws the acting character separately
		// for flags 6 and 7.
		if( (num == app.ply_act_num && app.ply_act_flg != 4 && app.ply_act_flg != 11) ||		// 動作中の敵.
			(app.ply_efe_cnt >= 0 && num != 1 && (app.ply_efe_num == 3 || app.ply_efe_num == 4)) ){	// エフェクト中.
			return false;
		}
		return true;
	}

	// プレイヤーの描画判定.
	private int ply_disp_chk(GameLib app, int num){
		// Returns 1 only for a slot in use (bit 1) whose character type is 1.
		if( (app.gchr_flg[num] & 1) == 0 ||
				app.gchr_char_type[num] != 1 ){		// キャラクタタイプ１以外は描画しない.
			return -1;
		}
		return 1;
	}

	// ==================// .
	// キャラクタ描画管理. //.
	// ==================// .

	// モード　０＝土台書き込み.    <- 大量の移動パターンを使って敵キャラが動いているため、当たりキャラの書き込みを、巻物と体力バー表示前に実行.
	// モード　１＝上乗せ書き込み.  <- プレイヤーキャラの描画は、巻物が出ているときは、巻物の上に敵キャラの上に表示.  PlayerChr.
	// モード１番目の処理は、巻物と体力バー画像を倒す直前に呼ばれる.
	private void gctrl_char_disp(GameLib app, int mode){
		int ply_disp_flg = 0;

		if( mode == 0 ){		// マップキャラ描画.
			app.gchr_up_disp_cnt = 0;		// モード０（巻物と体力バー表示前に書き込み）.

			// Walks slots from eveChrCnt-1 down to 0. The ply_sub_num slot and an NPC-controlled
			// slot are skipped on their own turn and drawn during the player's turn instead.
			for( int i=app.eveChrCnt-1;i>=0;i-- ){
				int cond = 0;

				// プレイヤー.
				if( i == app.plyIdx && app.ply_efe_num >= 3 ){
					cond = 1;
				}

				if( cond == 0 && i != app.ply_sub_num ){
					if( ply_npc_chk(app) == 0 ||				// ＮＰＣじゃ.
							   (ply_npc_get(app) != i) ){		// ＮＰＣではない.

						if( obj_draw_chk(app, i) ){							// キャラクタ反応中フラグ.
							// プレイヤー描画判定.
							if( ply_disp_flg == 0 ){
								if( ply_disp_chk(app, i) > 0 ){			// プレイヤー.
									ply_disp_flg = 1;
								}
							}

							// プレイヤー特殊描画.
							if( i == app.plyIdx && ply_npc_chk(app) != 0 ){		// ＮＰＣ作動中.
								gctrl_gchr_disp(app, ply_npc_get(app));
							}

							// 落下済みＮＰＣ（ジャンプ）のプレイヤー対岸描画.
							if( i == app.plyIdx && gchr_chk_life(app, app.ply_sub_num) ){
								gctrl_gchr_disp(app, app.ply_sub_num);
							}

							if( gchr_chk_life(app, i) ){						// キャラクタ反応中フラグ.
								gctrl_gchr_disp(app, i);
							}
						}
					}
				}
			}
			SprReqSort( 0, shared_data.spr_req_cnt );		// スプライト描画リクエストソート.
			SprReqTrans( 0, shared_data.spr_req_cnt, 1 );	// スプライト転送.

			// プレイヤー個別表示.
			if( app.ply_efe_cnt >= 0 ){
				if( app.ply_efe_num >= 3 && app.ply_efe_num <= 4 ){
					return;
				}
			}

			if( app.ply_act_num > 0 ){
				// Draws the character that obj_draw_chk hid, but only for action flags 7 or 6 or
				// when the KEY_DIR_SC_UP bit is set in scr_hensu[3700].
				if( app.ply_act_flg == 7 || app.ply_act_flg == 6 || (app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0 ){			// 魔法ビーム系攻撃 or ロープ昇り or ケージ移動.
					gctrl_gchr_disp(app, app.ply_act_num);
				}
			}
			SprReqSort( 0, shared_data.spr_req_cnt );		// スプライト描画リクエストソート.
			SprReqTrans( 0, shared_data.spr_req_cnt, 1 );	// スプライト転送.

			// 当たり判定が発生したキャラを描画.
			for( int i=0;i<10;i++ ){
				// Each of the 10 hit slots is drawn while its count is positive. Attribute 1
				// alternates between two patterns on odd and even counts, and the position is
				// shifted by KEY_DIR_16 and the scroll, then centred with dam_cen_tbl; pattern 396
				// always uses row 5.
				if( app.brk_hit_cnt[i] > 0 ){
					int gostNo = dam_ptn_tbl[app.brk_hit_atr[i]];
					if( app.brk_hit_atr[i] == 1 ){	// 炎.
						gostNo += app.brk_hit_cnt[i]&1;
					}
					int chrx = app.brk_chr_x[i] + KEY_DIR_16 - app.scr_x;
					int chry = app.brk_chr_y[i] + KEY_DIR_16 - app.scr_y;

					// 中心座標をきれいに補正しました.修正前:十字架.天使.チビ算.5,6,7
					if( gostNo == 396 ){
						chrx -= dam_cen_tbl[5][0];
						chry -= dam_cen_tbl[5][1];
					} else {
						chrx -= dam_cen_tbl[app.gchr_dam_atb[i]][0];
						chry -= dam_cen_tbl[app.gchr_dam_atb[i]][1];
					}

					draw_chr(app, KEY_DIR_19, chrx, chry, gostNo, chry);

					// The countdown pauses while scr_flg[KEY_DIR_22] is set without scr_flg[1653],
					// or while a menu or magic selection is open, so the effect stays frozen on
					// screen.
					if( app.scr_flg[KEY_DIR_22] == 0 || app.scr_flg[1653] != 0 ){	// マップエディットモード時は停止.
						if( app.mnuFlg == 0 && app.magSelFlg == 0 ){		// メニュー選択中は爆発停止.
							app.brk_hit_cnt[i]--;
						}
					}
				}
			}
			SprReqSort( 0, shared_data.spr_req_cnt );		// スプライト描画リクエストソート.
			SprReqTrans( 0, shared_data.spr_req_cnt, 1 );	// スプライト転送.

			// アイテム使用時のお約束エフェクト.
			for( int i=0;i<8;i++ ){
				if( app.itemDspCnt[i] != 0 ){
					// Above KEY_DIR_26 the effect is drawn every frame; below it only on even
					// counts, so it blinks. Positions are divided by KEY_DIR_2 and the count is
					// not decreased here.
					if( app.itemDspCnt[i] > KEY_DIR_26 || (app.itemDspCnt[i]&1) == 0 ){
						int efe = app.itemDspEfe[i];
						draw_chr(app, KEY_DIR_19, app.itemDspPosX[i]/KEY_DIR_2 - app.scr_x, app.itemDspPosY[i]/KEY_DIR_2 - app.scr_y, efe, app.itemDspPosY[i]/KEY_DIR_2 - app.scr_y);
					}
				}
			}
		}

		SprReqSort( 0, shared_data.spr_req_cnt );		// スプライト描画リクエストソート.
		SprReqTrans( 0, shared_data.spr_req_cnt, 1 );	// スプライト転送.

		// gctrl_up_disp( ... )経由のキャラクタ.
		if( mode != 0 ){
			// Replays the entries stored by gchr_up_disp since mode 0 last reset gchr_up_disp_cnt.
			for( int i=0;i<app.gchr_up_disp_cnt;i++ ){
				draw_chr_sub(app, app.gchr_up_disp_img[i], app.gchr_up_disp_x[i], app.gchr_up_disp_y[i], app.gchr_up_disp_pat[i], app.gchr_up_disp_pri[i], app.gchr_up_disp_alp[i], app.gchr_up_disp_zom[i]);
			}

			// 支給品出現表示.
			bos_war_item_ckpt_draw(app);
		}
	}

	// モンスターの影表示チェック.
	private int monster_shadow_disp_chk(GameLib app, int num){
		int pat = 1;
		// Uses the low 16 bits of the status index and returns 0 when bit 2 of the status value is
		// set, 1 otherwise.
		int st_idx = app.gchr_stat_idx[num]&0xffff;

		if( (monster_status_get(app,st_idx,KEY_DIR_SC_DN) & 2) != 0 ){
			// 高さ地表固定.
			pat = 0;
		}
		return pat;
	}

	// ===================== //
	// キャラクタ自動登録.    //
	// ===================== //

	// おまけ：自動登録用 枠外監視.
	private bool chk_scr_area(GameLib app, int num, int x, int y, int ofs, int mod){
		int sx,sy,a;

		if( mod == 0 ){
			// For characters (mod 0), the first two slots during the scr_flg[KEY_DIR_1] phase, the
			// acting character and slots with bit 8192 always count as visible; a size of 0 or
			// less falls back to 60 by 60. Other modes read the shot size.
			if( (num < 2 && app.scr_flg[KEY_DIR_1] != 0) || app.ply_act_num == num || (app.gchr_flg[num] & 8192) != 0 ){
				return true;
			}

			sx = (app.gchr_atr_size_x[num]);
			sy = (app.gchr_atr_size_y[num]);
			if( sx <= 0 ){
				sx = sy = 60;
			}
		} else {
			sx = (app.tama_size_x[num]);
			sy = (app.tama_size_y[num]);
		}

		// 判定チェック.
		for( a=0;a<=app.scr_hensu[290];a++){
			if( x+sx > app.v2_scr_x[a] - ofs - 60 &&
					x    < app.v2_scr_x[a] + ofs + app.v2_scr_put_dot_size_x[a] &&		// 一度も更新していない仮想画面の要素は、サイズ０なので、チェック項目がフィットしない.
					y+sy > app.v2_scr_y[a] - ofs - 60 &&
					y    < app.v2_scr_y[a] + ofs + app.v2_scr_put_dot_size_y[a] ){
				return true;
			}
		}

		return false;
	}

	// キャラ置き直し:敵と巻物を上に書いて、乗って障害物がおけるのに隠れて設置できないように教えるため.
	private void gchr_up_disp(GameLib app, int img, int x, int y, int pat, int pri, int alp, int zom){
		// Keeps at most 8 entries and drops extra ones silently; only gctrl_char_disp mode 0
		// resets the count.
		int num = app.gchr_up_disp_cnt;
		if( (num >= 0) && (num < 8) ){		// 8個プレイヤーバークチェック４と体力バー画像２とアイテム吹き出し画像とコイン画像とお世話になった（かも知れない）人コマンド座標カーソル.
			app.gchr_up_disp_img[num] = (short)img;
			app.gchr_up_disp_pat[num] = (short)pat;
			app.gchr_up_disp_x[num] = (short)x;
			app.gchr_up_disp_y[num] = (short)y;
			app.gchr_up_disp_pri[num] = (short)pri;
			app.gchr_up_disp_alp[num] = (short)alp;
			app.gchr_up_disp_zom[num] = (short)zom;
			app.gchr_up_disp_cnt++;
		}
	}
}
