/*
 * Runs one frame of the game: `paint_sub` first passes through several early exits, in this order:
 * the first-frame skip, black cover frames, the `game_center_ctrl` hook, the modal dialog and the
 * staged resource loader driven by `get_res_mode`. Only after those does it advance the frame
 * timers and switch on `app.gamPha`. Most phases come in pairs: an init case sets its fields,
 * stores the loop case in `gamPha` and uses goto so that the first loop frame runs in the same
 * call. Start-up and download screens use a second state number, `app.gamMod`. Background work is
 * requested through `coroutine_make_flg`, and its results come back in `coroutine_pha` and
 * `data_download_end_flg`. After the switch, pending soft-key label changes
 * (`sftKeyChg`/`sftKeyNum` pairs) are applied once per frame.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem{

	/// <summary>
	/// Draws and advances a single frame. Any early return ends the frame before the phase switch
	/// and before the soft-key label updates at the bottom, so a frame that returns early never
	/// relabels the keys.
	/// </summary>
	private void paint_sub( GameLib app ){

		// `msg_show_flg` is a frame countdown. Every frame that finds it already at zero resets
		// `msg_skip_wait` to 5. While it is still counting, `msg_skip_wait` keeps whatever value
		// other code gave it.
		if( msg_show_flg > 0 ){
			msg_show_flg --;
		}else{
			msg_skip_wait = 5;
		}		

		// The first call only sets `init_flg` and returns, so nothing is drawn or processed until
		// the second call.
		if( app.init_flg == 0 ){
			app.init_flg = 1;
			return;
		}
		
		// While `back_draw_cnt` is positive, each frame is only a full-screen black fill and the
		// counter drops by one. A value of 3 gives exactly three black frames before normal
		// processing resumes.
		if( back_draw_cnt > 0 ){
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			back_draw_cnt --;
			return;
		}

		// A nonzero result from `game_center_ctrl` takes over the whole frame. No input is read
		// and no phase code runs.
		if( game_center_ctrl( app ) != 0 ){
			return;
		}
		
		// The font is reset to size 24 every frame. Phases that draw with another size, such as
		// the 18-point contact label on the title, set 24 again themselves so that later drawing
		// in the same frame is unaffected.
		setFont( 0, 24 );

		// Runs before the dialog and phase code, which all read `app.joyTrg` and `app.joyCnt`
		// during this frame.
		key_proc( app );
		
		// `chr_soubi_keep` here and `ijyou_soubi_chk` at the very end of the method bracket the
		// phase work while `keep_data_chk_start` is set. Phases 5 and 6 clear the flag.
		if( app.keep_data_chk_start != 0 ){
			chr_soubi_keep( app );
		}

		// These per-frame request flags start cleared every frame. Phase 12 raises
		// `ad_banner_request_cancel` only on the frame it hands over to the map phase.
		zoom_normal_flg = 0;
		
		ad_banner_request_cancel = 0;
		interstitial_request_end_flg = 0;
		
		// While a dialog is open, only the dialog is redrawn and the method returns below.
		// `sysTim` does not advance, and every phase is frozen until the dialog closes.
		if( app.dialogFlg != 0 ){	//ダイアログ制御
			
			dialog( app, "rewrite" );
			
			//「はい」か「いいえ」選択でダイアログ終了？
			if( ( app.joyTrg & 33792L ) != 0 ){
				
				// Map phase 13 and phase 10 get two frames with `not_flip_cnt` set after the
				// dialog closes.
				if( app.gamPha == 13 || app.gamPha == 10 ){
					app.not_flip_cnt = 2;
				}
				
				// Empties the main text and both sub-lines and resets their colour index, so the
				// next dialog starts with no leftover lines.
				app.diaSubStr = "";
				for( int i = 0; i < 2; i ++ ) app.dia_sub_str[ i ] = "";
				
				app.dia_sub_str_col_num = 0;
				app.map_rewrite_flg = 1;
				app.dialogFlg = 0;
				app.dialog_disp_flg = 0;
				app.joy_wait = 5;
				// Restores the frame counter to `diaTim`, so animations timed by `sysTim` resume
				// from that stored value rather than from the count the dialog left.
				app.sysTim = app.diaTim;
				
				//メニュー中は復帰先はメニューorゲーム。通常はゲームへ
				if( ( app.mnuFlg & 524288 ) != 0 ){
					
					// Moves the old label number into `sftKeyChg` and zeroes `sftKeyNum`. This
					// forces the end-of-frame label block to redraw label 0. For example, with
					// `sftKeyNum` 3, `sftKeyChg` becomes 3 and `sftKeyNum` 0, so `sftKeyTbl[3]` is
					// set again, unless the old number was 0.
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
					// Both values are set to 21, so the end-of-frame check finds them equal and
					// leaves label 1 as it is, only recording 21 as its current number.
					app.sftKeyChg2 = 21;
					app.sftKeyNum2 = 21;
					// Returns the cursor to the party-member selection, with `player_max` entries
					// and `selUse` as the start position.
					sel_ctrl_init( app, 2, app.selUse, app.player_max );
					
					drag_ctrl_wait_set( 0, 5 );
				
				}else{
	
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
	
					app.sftKeyChg2 = app.sftKeyNum2;
					app.sftKeyNum2 = 0;
					
					drag_ctrl_wait_set( 0, 5 );
					snd_req_sub( app, 22, 1 );
					
					// A pending item or skill use decides whether the target selection opens again
					// after the dialog. `flg` set to 1 keeps the use mode alive, and `flg` left at
					// 0 ends it below.
					if( app.item_use_mode != 0 ){
					
						int flg = 0;
						
						//アイテム使用
						if( app.item_use_mode == 1 || app.item_use_mode == 2 || app.item_use_mode == 7 ){
							
							//アイテムがなくなる時は復帰しない
							if( get_have_item_num( app, app.use_item_num, 0 ) != 0 ){
								
								// The item is still held, so selection reopens. Mode 2 limits it
								// to a range of 2, and modes 1 and 7 allow the whole party
								// (`player_max`).
								flg = 1;
								
								//単体アイテムは単体選択にする
								if( app.item_use_mode == 2 ){
									sel_ctrl_init( app, 1, app.selUse, 2 );
								}else{
									sel_ctrl_init( app, 1, app.selUse, app.player_max );
								}
							}
							
						//スキル使用
						}else if( app.item_use_mode == 5 || app.item_use_mode == 6 ){
							
							//TPがない時は復帰しない
							if( chr_para_get( app, app.scr_hensu[ 269 + app.show_chr ], 6 ) <= 0 || ( app.scr_hensu[ 864 + app.scr_hensu[ 269 + app.show_chr ] ] & 263168 ) != 0 ){
								
								flg = 1;
							
							//SPがない時は復帰しない
							}else if( app.scr_hensu[ 410 + app.use_item_chr ] >= ace_shouhi_sp_get( app, btl_narabi_idx_get( app, app.use_item_chr ), skill_data_tbl[ app.use_item_num ][ 0 ], app.use_item_num ) ){
								
								// The stored value for the using character is compared with the
								// cost that `ace_shouhi_sp_get` returns for that character's
								// battle slot and skill. Equal or greater keeps skill mode. Mode 6
								// then opens a two-entry selection, and mode 5 opens the whole
								// party.
								flg = 1;
								
								//単体スキルは単体選択にする
								if( app.item_use_mode == 6 ){
									sel_ctrl_init( app, 1, app.selUse, 2 );
								}else{
									sel_ctrl_init( app, 1, app.selUse, app.player_max );
								}
							}
							
						}
						
						//いずれかでＯＫならダイアログ表示を終了
						if( flg == 0 ){
							
							// Clears the item-use bits from `mnuFlg` and uses -1 to mark that no
							// item and no character are selected. The wait counter is also
							// cleared, so a later use starts fresh.
							app.mnuFlg &= ~8320;
							app.use_item_num = -1;
							app.use_item_chr = -1;
							app.item_use_mode = 0;
							app.use_item_wait_cnt = 0;
							
							// With an empty item list, `selSys` falls back to 0.
							if( app.have_item_list_max <= 0 ){
								app.selSys = 0;
							}
							
							app.sub_cock_draw_cancel_flg = 0;
						}
					}
				}
			}
			
			return;
		}

		// Staged loading. Each frame runs one step read from `get_res_mode_tbl` at row
		// `get_res_mode-1`, column `get_res_mode_idx`, then moves to the next column. Mode 1 is
		// started in phase 0 and draws nothing. Mode 2 is started in phase 11 and shows the
		// loading screen. A step value of 4 ends the script.
		if( app.get_res_mode != 0 ){
			
			//ウィンドウを表示しない
			shared_data.sys_window_flg = 32;
			
			// Steps 5, 6 and 10 do nothing here; they only take up a frame while the index moves
			// on.
			switch( get_res_mode_tbl[ app.get_res_mode - 1 ][ app.get_res_mode_idx ] ){
			case 5:	//FPS初期化
				break;
			case 6:	//フレームワーク再構築要求
				break;
			case 1:	//初期化処理＆バグチェック
				// Step 1 copies `sysTim` into `curTim`. `curTim` then counts the loading frames
				// and is copied back into `sysTim` when the script ends.
				app.curTim = app.sysTim;
				app.draw_gage_len = 0;
				break;
			case 2:	//画面演出開始
				// `draw_gage_len` climbs 0, 90, 180, 270, 360 as steps 1, 2, 3, 7 and 9 run.
				app.draw_gage_len = 90;
				break;
			case 3:	//セーブ容量チェック
				// Requires 409600 bytes of free storage. On failure `err_code` 2 is set and the
				// method returns before the index advances, so this step runs again on the next
				// frame.
				if( check_free_size( app, 409600 ) == 0 ){
					
					shared_data.err_code = 2;	//要求ストレージ確認
					return;
				}
				
				char_font_set( app, 1 );
				char_font_set( app, 2 );
				// Font sets 1 and 2 are loaded before `datIni` is raised.
				app.datIni = 1;
				
				app.draw_gage_len = 180;
				break;
			case 7:		//画像をメモリにロード
				app.draw_gage_len = 270;
				break;
			case 9:		//バトル関連の画像をメモリにロード
				app.draw_gage_len = 360;
				break;
			
			case 8:	//// 一時処理を抜けるまで待機
				
				// While `coroutine_pha` is 1, the decrement cancels the increment below, so step 8
				// repeats every frame until the coroutine phase changes.
				if( coroutine_pha == 1 ){
					app.get_res_mode_idx --;
				}
				
				break;
			
			case 10:	//ゲム画面を強制描画	android用。他では描き直さない
				break;
			}

			//4の時は、4になるまで待機			
			if( get_res_mode_tbl[ app.get_res_mode - 1 ][ app.get_res_mode_idx ] != 4 ){
				// Step 4 is never passed: the index stops on it until the exit test below fires.
				app.get_res_mode_idx ++;
			}
			
			// Mode 1 runs during start-up with nothing drawn. Other modes fill the screen and draw
			// the loading indicator.
			if( app.get_res_mode == 1 ){	//外部ファイルをロード、ゲーム再開の場合は描画なし
				
				//描き換えない
				
			}else{
				
				// `scr_flg[101]` chooses the background: 2 gives white, anything else black. The
				// loading animation only appears when it is 0.
				if( app.scr_flg[ 101 ] == 2 ){
					__setColor( app, 0xffffff );
				}else{
					__setColor( app, 0x000000 );
				}
				
				_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );		
			
				if( app.scr_flg[ 101 ] == 0 ){
					draw_now_loading( app, app.curTim, icade_col_par_get_sub( 1, app.curTim ) );
				}
				
			}
			
			// The script ends only on step 4 and only when `sysTim` and `curTim` agree modulo 8.
			// `curTim` rises by one each frame, so this happens within 8 frames. For example, with
			// `sysTim` 13 it fires when `curTim%8` is 5. `sysTim` then takes `curTim`, keeping
			// 8-frame animations in step.
			if( get_res_mode_tbl[ app.get_res_mode - 1 ][ app.get_res_mode_idx ] == 4 && app.sysTim % 8 == app.curTim % 8 ){
				app.get_res_mode = 0;
				app.get_res_mode_idx = 0;
				shared_data.sys_window_flg &= ~32;
				app.sysTim = app.curTim;
			}
			
			// Counts loading frames. This is the value handed back to `sysTim` when the script
			// ends.
			app.curTim ++;
		
			return;
		}
		
		// `sysTim` advances only on frames that reach the phase switch. `curTim` and `curTim2` are
		// 0 to 2 cycles that change every 2 and every 4 frames. For example, `sysTim` 10 gives
		// `curTim` (5)%3 = 2 and `curTim2` (2)%3 = 2.
		app.sysTim ++;
		app.curTim = ( app.sysTim / 2 ) % 3;
		app.curTim2 = ( app.sysTim / 4 ) % 3;
		
		app.key_pad_chg_draw = 0;	//これは入力デバイスが変更になった時使う。現状ＰＣのタッチ連打防止で都度１になってるだけで不要
		// For each frame `pad_chg_wait` counts down, touch positions and the queued next player
		// position are cleared.
		if( app.pad_chg_wait != 0 ){
			touch_pos_clr();
			ply_next_pos_init( app );
			app.pad_chg_wait --;
		}
		
		// A new Twitter request starts only when none is active, the script is unlocked, no
		// message is waiting and `scr_flg[227]` is set. The first pair found, where
		// `sys_save[77..80]` is 0 and `scr_flg[223..226]` is 1, selects request 3 to 6.
		// `scr_flg[227]` is cleared either way, so at most one request is made per trigger.
		if( twitter_req_stat == 0 && !Scr_lock_chk( app ) && app.scr_msg_wait == 0 && app.scr_flg[ 227 ] == 1 ){
			
			if( app.sys_save[ 77 ] == 0 && app.scr_flg[ 223 ] == 1 ){
				twitter_req( app, 3 );
			}else if( app.sys_save[ 78 ] == 0 && app.scr_flg[ 224 ] == 1 ){
				twitter_req( app, 4 );
			}else if( app.sys_save[ 79 ] == 0 && app.scr_flg[ 225 ] == 1 ){
				twitter_req( app, 5 );
			}else if( app.sys_save[ 80 ] == 0 && app.scr_flg[ 226 ] == 1 ){
				twitter_req( app, 6 );
			}
			
			app.scr_flg[ 227 ] = 0;

		}else if( twitter_req_stat != 0 ){
			// While a request is in progress, `twitter_ctrl` runs every frame instead of starting
			// a new one.
			twitter_ctrl( app );
		}
		
		// Main phase dispatch. A case that changes `gamPha` normally takes effect on the next
		// frame, except where goto passes control straight into the loop case.
		switch( app.gamPha ){
		
		// Start-up steps through `gamMod` 0, 20, 3, then 1 when needed, then 2. Each step takes
		// one frame, and steps that fail return without advancing, so they retry.
		case 0:	//初期化

			// -1 in `sftKeyChg`/`sftKeyChg2` means no label change is pending, so the end-of-frame
			// block leaves the cleared labels alone.
			_setSoftLabel( app, 0, "" );
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;

			_setSoftLabel( app, 1, "" );
			app.sftKeyChg2 = -1;
			app.sftKeyNum2 = 0;
			
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );

			__setColor( app, 0xffffff );
			
			switch( app.gamMod ){
				
			case 0:	//ファイルチェック
				
				// Set fresh each start-up frame, replacing any `sys_window_flg` value from before.
				shared_data.sys_window_flg = 2;
				
				// The free-size check runs only while no error is recorded. On failure `err_code`
				// 1 is set and `gamMod` stays 0.
				if( shared_data.err_code == 0 && file_free_size( app ) == 0 ){
					
					shared_data.err_code = 1;	//ストレージ容量不足
					return;
				}
				
				app.gamMod = 20;
				break;
			
			case 20:	//レコードストアの初期化
				
				// If `_initRecordStore` left an error code, the mode stays 20 and it is called
				// again next frame.
				_initRecordStore( app );
				
				if( shared_data.err_code != 0 ){
					return;
				}
				
				app.gamMod = 3;
				break;
				
			case 3:
				
				// The header is read into `any_buff` first. A zero first entry, or `gamIniFlg`,
				// means no usable system save, so all scenario arrays are cleared and `sys_save`
				// itself is not loaded.
				data_idx_load( app, app.any_buff, 0, app.sys_save.Length );
				
				if( app.gamIniFlg || app.any_buff[ 0 ] == 0 ){
					
					app.gamIniFlg = false;
					
					// Covers 2000 flags, 4000 variables and five 121-entry blocks of `tmp_hensu`,
					// which is 605 entries.
					for( int i = 0; i < 2000; i ++ ) app.scr_flg[ i ] = 0;
					for( int i = 0; i < 4000; i ++ ) app.scr_hensu[ i ] = 0;
					
					for( int i = 0; i < 5; i ++ ){
						for( int i2 = 0; i2 < 121; i2 ++ ) app.tmp_hensu[ i * 121 + i2 ] = 0;
					}
					
					for( int i = 0; i < app.kakin_hensu.Length; i ++ ) app.kakin_hensu[ i ] = 0;
					
					//フォント選択
					app.gamMod = 1;
					snd_vol_chg( app );
					
				}else{
					
					// A system save exists, so `sys_save` is loaded for real and the volume is
					// applied from it.
					data_idx_load( app, app.sys_save, 0, app.sys_save.Length );
					
					// The call after this one rebuilds two 16-bit values from byte pairs 200/201
					// and 202/203, low byte first. For example, `sys_save[200]`=0x34 and
					// `sys_save[201]`=0x12 give 0x1234.
					snd_vol_chg( app );
					
					//仮想キーボタンの位置を変更
					key_pos_chg ( ( app.sys_save[ 201 ] & 0xff ) << 8 | ( app.sys_save[ 200 ] & 0xff ), ( app.sys_save[ 203 ] & 0xff ) << 8 | ( app.sys_save[ 202 ] & 0xff ) );
					
					//引き継ぎＩＤがない場合は作る(今のゲームも復活しなくなっちゃうかもだけど
					
					long seed1, seed2, seed3, seed4;
					
					// Four 32-bit words at offsets 110, 114, 118 and 122 hold the state of random
					// stream 1. The `uint` cast keeps each one non-negative in the long. If all
					// four are zero, no seed was ever stored.
					seed1 = (uint)bdat_get( app, app.sys_save, 110, 4 );
					seed2 = (uint)bdat_get( app, app.sys_save, 114, 4 );
					seed3 = (uint)bdat_get( app, app.sys_save, 118, 4 );
					seed4 = (uint)bdat_get( app, app.sys_save, 122, 4 );
					
					if( seed1 == 0 && seed2 == 0 && seed3 == 0 && seed4 == 0 ){
						
						// The current millisecond plus one is 1 to 1000, so the new seed is never
						// zero. The state words it produces are written back and saved right away,
						// so later starts restore the same stream.
						set_seed( app, 1, (int)( System.DateTime.Now.Millisecond + 1 ) );
						
						bdat_set( app, app.sys_save, 110, (int)( app.srnd_x[ 1 ] & 0xffffffff ), 4 );
						bdat_set( app, app.sys_save, 114, (int)( app.srnd_y[ 1 ] & 0xffffffff ), 4 );
						bdat_set( app, app.sys_save, 118, (int)( app.srnd_z[ 1 ] & 0xffffffff ), 4 );
						bdat_set( app, app.sys_save, 122, (int)( app.srnd_w[ 1 ] & 0xffffffff ), 4 );
						
						
						// Saves the first 256 entries of `sys_save` without choosing a slot. The
						// start-up code saves with this same call whenever it changes `sys_save`.
						data_idx_save( app, app.sys_save, 0, 0, 256 );	//スロットを指定せず、引き継ぎデータを書き込みたい
						
					}else{
						
						set_seed( app, 1, seed1, seed2, seed3, seed4 );
					}
					

					
					//５５対応
					if( app.sys_save[ 0 ] == 0 ){
						
						// Mode 1 writes 1 to `sys_save[0]` and saves before going on to mode 2.
						// When the flag is already 1, mode 1 is skipped.
						app.gamMod = 1;
						
					}else{
						app.gamMod = 2;
					}

				}
				
				// Raised for the frames between loading the save and mode 2, which lowers it
				// again.
				app.gage_disp_flg = 1;
				
				break;
				
			case 1:
				
				//５７対応
				if( app.sys_save[ 0 ] != 1 ){
				
					app.sys_save[ 0 ] = 1;
					
					data_idx_save( app, app.sys_save, 0, 0, 256 );
				}
				
				app.gamMod = 2;
				break;
				
			case 2:
				
				//外部データの読み込みはタイトルに行くまで行わない
				app.get_res_mode = 1;
				// Starts staged loader mode 1. From the next frame, the resource branch near the
				// top runs instead of this switch until the script reaches its end step.
				app.get_res_mode_idx = 0;
				app.draw_gage_len = 0;
				
				// `sys_save[KEY_DIR_MOVE]` is 0 until the consent screen is confirmed (phase 111
				// sets it to 1). A first start therefore shows the how-to-play text and the
				// consent choice, and later starts go straight to the data check in phase 60.
				if( app.sys_save[ KEY_DIR_MOVE ] == 0 ){	//最初はルール説明へ
					
					app.gamPha = 78;
					
				}else{
					
					app.gamPha = 60;
				}
				app.gage_disp_flg = 0;
	
				// The fade counter starts at -1.
				app.fade_cnt = -1;
				
				shared_data.key_spr_not_draw = 1;
				
				//解析の初期化
				analytics_setting( app );
				
				//icade関連の初期化
				if( icade_btn_data_init_chk() ){
					// The button table is initialised only when `icade_btn_data_init_chk` asks for
					// it. The work data is set on every start.
					icade_btn_data_init( );
				}
				icade_joy_data_work_set();
				
				// `sys_save[101]` decides whether the icade input is active from the start.
				if( app.sys_save[ 101 ] != 0 ){
					icade_active = true;
				}else{
					icade_active = false;
				}
				
				icade_key_csr_init();
				
				break;
			}
			
			break;

		// Entry to the how-to-play screen. `time_f` records real time (not frames), which phase 79
		// uses for its 3-second minimum display.
		case 78:	//ゲームの仕方
			
			_setSoftLabel( app, 0, "" );
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;
			
			app.time_f = Time.time;
			app.gamPha = 79;
			app.genCnt = 0;
			app.gamIniFlg2 = false;
			goto case 79;
			
		///////////////////////////
		case 79:
		
			int x = KEY_DIR_ANA_ALL;
			int y = GAME_HEIGHT/4;
			
			// Two gradient halves, red to black and black to red, form an 860-wide panel half the
			// screen tall, starting a quarter of the way down. The window frame is drawn over
			// them.
			fillRectGradationRGB( x, y, 860, GAME_HEIGHT/4, 0xff0000, 0x000000, 100, 100, 0 );
			fillRectGradationRGB( x, y+GAME_HEIGHT/4, 860, GAME_HEIGHT/4, 0x000000, 0xff0000, 100, 100, 0 );
			window_draw( app, x, y, 860, GAME_HEIGHT/2, 8, 5, 100 );
			
			__setColor( app, 0xffff00 );
			setShadowColor( app, 0 );
			
			// Entry 0 of the message array is the heading in yellow. The loop below draws the
			// remaining lines.
			if( japan ){
				drawString_sub( app, shokai_msg_str[ 0 ], GAME_WIDTH/2, y+26, 9 );
			}else{
				drawString_sub( app, e_shokai_msg_str[ 0 ], GAME_WIDTH/2, y+26, 9 );
			}
			
			int lineNum;
			if( japan ){
				lineNum = shokai_msg_str.Length;
			}else{
				lineNum = e_shokai_msg_str.Length;
			}
			
			// Lines from index 1 are 36 pixels apart, starting at y 190 (154+36). Lines from index
			// 10 onward are drawn in red instead of white.
			for( int i = 1; i < lineNum; i++ ){
				__setColor( app, 0xffffff );
				if( i >= 10 ) __setColor( app, 0xff0000 );
				
				if( japan ){
					drawString_sub( app, shokai_msg_str[ i ], GAME_WIDTH/2, 154 + i*36, 9 );
				}else{
					drawString_sub( app, e_shokai_msg_str[ i ], GAME_WIDTH/2, 154 + i*36, 9 );
				}
			}
			
			// The OK prompt appears only after 3 seconds of `Time.time`. `genCnt` 0 waits for
			// input, and a nonzero value runs the 5-frame fade-out.
			if( Time.time - app.time_f >= 3.0f ){
			
				if( app.genCnt == 0 ){
					
					//OKボタン表示
					sys_key_req( 14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2 );
					
					// `(sysTim/4)%5` moves the arrow down 0 to 4 pixels, one step every 4 frames.
					draw_ptn( app, 281, 850, 400 + ( app.sysTim / 4 ) % 5 );
					
					if( ( app.joyTrg & 17408L ) != 0 ){
						app.genCnt = 5;
					}
					
				}else{
					
					// The black overlay alpha is 255*(5-genCnt)/5 in the top byte. As `genCnt`
					// goes 5, 4, 3, 2, 1, alpha is 0, 51, 102, 153, 204, and on reaching 0 the
					// consent screen (110) follows.
					fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (5-app.genCnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
					
					app.genCnt --;
					
					if( app.genCnt == 0 ){
						app.gamPha = 110;
					}
				}
			}
			
			break;
			
		// Entry to the consent choice. `genFlg` 1 with `genCnt` 5 means a 5-frame fade-in from
		// black. The cursor starts on choice 0 of 2.
		case 110:	//「外部ファイル読み込み」の確認画面
			
			_setSoftLabel( app, 0, "" );
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;
			
			app.gamPha = 111;
			app.genFlg = 1;
			
			app.genCnt = 5;
			
			app.selAsk = 0;
			sel_ctrl_init( app, 0, app.selAsk, 2 );
			goto case 111;
			
		///////////////////////////
		case 111:	//データアクセス許可のダイアログ
			
			// `genEnd` marks a decision made this frame. `key_no` stays 0, so no touch keys are
			// registered for the buttons, until `genCnt` reaches 0.
			int genEnd = 0;
			long key_no = 0;
			
			x = -screen_ofx;
			y = 0;
			int w = screen_width;
			int h = GAME_HEIGHT;
			
			fillRectGradationRGB( x, y, w, h / 2, 0xff0000, 0x000000, 100, 100, 0 );
			fillRectGradationRGB( x, y+h/2, w, h/2, 0x000000, 0xff0000, 100, 100, 0 );
			window_draw( app, x, y, w, h, 8, 5, 100 );
			
			int iy = KEY_DIR_ANA_ALL;
			int ife = 36;
			
			__setColor( app, 0xffffff );
			setShadowColor( app, 0 );
			
			if( japan ){
			
				for( int i = 0; i < analytics_qes_msg_str.Length; i++ ) drawString_sub( app, analytics_qes_msg_str[ i ], GAME_WIDTH/2, iy+i*ife, 9 );
			}else{
				
				for( int i = 0; i < e_analytics_qes_msg_str.Length; i++ ) drawString_sub( app, e_analytics_qes_msg_str[ i ], GAME_WIDTH/2, iy+i*ife, 9 );
			}
			
			// The link row sits five text lines below the message. Its touch area is the string
			// width plus 10 pixels on each side, and the underline is 2 pixels tall, 4 pixels
			// below the text height.
			int iy2 = iy+ife*5;
			int ifh = 10;
			int ch = 4;
			int url_w = get_str_width( analytics_privacy_url );
			int iw = url_w+ifh*2;
			
			int ix = (GAME_WIDTH-iw)/2;
			
			sys_key_req( 24, ix, iy2-ch, iw, ife, 1, 2 );
			
			__setColor( app, 0x00ffff );
			
			drawString_sub( app, analytics_privacy_url, GAME_WIDTH/2, iy2, 9 );
			
			int uli_h = 2;
			ix = (GAME_WIDTH-url_w)/2;
			_fillRect( ix, iy2+str_getHeight()+ch, url_w, uli_h );
			
			// Only the choice under the cursor is highlighted, and only when `genFlg` is 0 or at
			// least 3. Values from 3 upward add the 0x100000 style bit. During the fade-in
			// (`genFlg` 1 or 2), no choice is highlighted.
			for( int i = 0; i < app.selMax; i++ ){
				
				int st = 8;
				int moji = 0;
				__setColor( app, 0xffffff );
				
				if( i == app.selAsk ){
					
					if( app.genFlg == 0 || app.genFlg >= 3 ){
					
						st = 16392;
						if( app.genFlg >= 3 ){
							st |= 0x100000;
						}
						__setColor( app, 0xffff00 );
						moji = 4;
					}
				}
				
				if( app.genCnt == 0 ){
					key_no = 14 + i;
				}
				
				// Each choice is a 684x60 box centred horizontally. Rows start at y 460 and are 80
				// apart (h+20), so choice 1 sits at y 540.
				w = 684;
				h = 60;
				x = (GAME_WIDTH-w)/2;
				y = 460 + i *( h + 20 );

				draw_win_cur_area( app, x, y, w, h, st, moji, 100, key_no );
				
				if( japan ){
					drawString_sub( app, analytics_qes_str[ i ], x+(w/2), y+h/2-10, 9 );
				}else{
					drawString_sub( app, e_analytics_qes_str[ i ], x+(w/2), y+h/2-10, 9 );
				}
				
			}

			if( app.genCnt == 0 ){
				
				// Touch input counts only while none of the `joyCnt` bits in 1225 are held.
				// Tapping the choice already under the cursor commits it. Tapping the other one
				// moves the cursor, but straight after the fade-in (`genFlg` 2) it commits
				// immediately.
				if( ( app.joyCnt & 1225L ) == 0 && ( app.joyTrg & 49152L ) != 0 ){
					
					int efe = app.selAsk;
					
					app.selAsk = get_sc_key_idx( app.joyTrg & 49152L );
					
					if( efe == app.selAsk ){
						genEnd = 1;
					}else{
						snd_req_sub( app, 21, 1 );
						sel_ctrl_init( app, 0, app.selAsk, app.selMax );
						
						if( app.genFlg == 2 ){
							genEnd = 1;
						}
						
					}
				}
				
				// The select key commits only in normal cursor mode (`genFlg` 0), not during the
				// fade or the highlight period.
				if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 && app.genFlg == 0 ){
					genEnd = 1;
				}
				
				if( genEnd != 0 ){
					
					snd_req_sub( app, 22, 1 );
					
					// Choice 0 stores 0 and choice 1 stores 1 in `sys_save[KEY_DIR_SHARP]`.
					// Setting `KEY_DIR_MOVE` to 1 makes later starts skip this screen. The save
					// happens before `analytics_setting` runs again.
					if( app.selAsk == 0 ){
						app.sys_save[ KEY_DIR_SHARP ] = 0;
					}else{
						app.sys_save[ KEY_DIR_SHARP ] = 1;
					}
					
					app.sys_save[ KEY_DIR_MOVE ] = 1;
	
					data_idx_save( app, app.sys_save, 0, 0, 256 );
					
					// `genFlg` 3 starts the highlight count: it runs from 3 to 16, then becomes 0.
					// With `genCnt` still 5 and `genFlg` 0, the last branch below then fades to
					// black over 5 frames and goes to phase 60.
					app.genCnt = 5;
			

					analytics_setting( app );
					
					app.genFlg = 3;
					
				}else if( ( app.joyTrg & 16777216L ) != 0 ){
					
					//プライバシーポリシーページを開く
					Application.OpenURL( analytics_privacy_url );
					
				}else if( app.genFlg == 2 ){
					
					// On the first input after the fade-in, trigger bit 1 chooses 0 and bit 8
					// chooses 1 directly. Either one moves to normal cursor mode with a fresh
					// selection.
					if( ( app.joyTrg & 1L ) != 0 ){
						app.selAsk = 0;
						app.genFlg = 0;
						
					}else if( ( app.joyTrg & 8L ) != 0 ){
						app.selAsk = 1;
						app.genFlg = 0;
					}
					
					if( app.genFlg == 0 ){
						snd_req_sub( app, 21, 1 );
						sel_ctrl_init( app, 0, app.selAsk, 2 );
					}
					
				}else if( app.genFlg == 0 ){
					app.selAsk = sel_ctrl( app );
				}
			} else if( app.genFlg == 1 ){
				
				// Fade-in from black: alpha 255*genCnt/5 gives 255, 204, 153, 102, 51 as `genCnt`
				// counts 5 down to 1. Then `genFlg` 2 enables the first-input handling.
				fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * app.genCnt / 5.0 )) & 0xff) << 24 ), 0, 1 );
				
				app.genCnt--;
				
				if( app.genCnt == 0 ){
					app.genFlg = 2;
				}
			} else if( app.genFlg >= 3 ){
				
				app.genFlg ++;
				
				if( app.genFlg >= 16 ){	///カーソルの点滅で使ってるだけ
					app.genFlg = 0;
				}
				
			} else {
				
				// Fade-out after a decision, with the same ramp as the how-to-play screen: alpha 0
				// to 204, then phase 60.
				fillRectRGB(0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (5 - app.genCnt) / 5.0)) & 0xff) << 24), 0, 1);

				app.genCnt--;
				
				if( app.genCnt == 0 ){
					app.gamPha = 60;
				}
			}

			break;

		// Entry to the external-data check. Sub-mode 22 resets the download state.
		// `coroutine_make_flg_req` -1 means no deferred coroutine request is waiting.
		case 60:
			
			app.gamMod = 22;
			app.gamPha = 61;
			
			Binding.exe_plugin_init();					//プラグイン初期化
			
			dl_fname = "data";
			dl_all_size = KEY_DIR_ANA_ALL;
			app.fade_cnt = 0;
			coroutine_make_flg_req = -1;
			goto case 61;
			
		///////////////////////////
		case 61:	//途中で閉じられた場合用の処理

			// Every frame of this phase starts black. `start_draw_flg` asks for the start screen
			// and the fade overlay to be drawn after the sub-mode switch.
			int genEnd2 = 0;
			int start_draw_flg = 0;
			string dstorage;
			string str;
			__setColor( app, 0x000000 );
			_fillRect(0, 0, GAME_WIDTH, GAME_HEIGHT);

			// Sub-mode flow: 22 resets and 23 looks for files. Then 24 chooses which copy to
			// delete, 26 asks for the first download, 32 checks versions or 25 verifies hashes. 27
			// asks for a re-download and 28 downloads, ending in 31 when done, 29 when cancelled
			// or 30 on error. 33 is a fade used between them.
			switch( app.gamMod ){
			///////////////////////////
			case 33:	//画面を閉じる
				
				// Fade step: `fade_cnt` rises once per frame. At 5, control goes to `gamModNext`,
				// where 34 means leaving for phase 2 instead. A deferred coroutine request is only
				// handed to `coroutine_make_flg` once the screen is fully faded.
				start_draw_flg = 1;
				app.fade_cnt ++;
					
				if( app.fade_cnt >= 5 ){
						
					if( app.gamModNext == 34 ){
						
						app.gamPha = 2;
					
					}else{
						
						app.gamMod = app.gamModNext;
						
						if( coroutine_make_flg_req >= 0 ){
							coroutine_make_flg = coroutine_make_flg_req;
							coroutine_make_flg_req = -1;
						}
						
					}
					
					start_draw_flg = 0;
				}
				
				break;
			///////////////////////////
			case 22:	//ダウンロード再開
				start_draw_flg = 1;
			
				// Clears every counter and the download queue. `data_download_tbl` is cleared for
				// as many entries as there are file entries.
				data_download_idx = 0;
				data_download_max = 0;
				data_download_retry_cnt = 0;
				data_download_progress = 0;
				data_download_progress_add = 0;
				data_download_hash_chk_flg = 0;
				
				for( int i = 0; i < sub_download_file_tbl.Length; i ++ ) data_download_tbl[ i ] = 0;
				
				app.gamMod = 23;
				
				break;
			///////////////////////////
			case 23:	//ストレージ選択へ移行
				
				start_draw_flg = 1;
				
				// Bit 0x01 means some data or hash file was found on the external path, and bit
				// 0x02 means in the internal path. Entries with more than one part also probe the
				// part names, but only while both bits are not yet set. The scan stops as soon as
				// both bits are set.
				int mem_flg = 0;
				
				for( int i = 0; i < sub_download_file_tbl.Length; i ++ ){
					
					string fname, fname2;
					
					// Names are "data", a two-digit index and the entry's extension, plus a
					// matching "_hs.bin" hash. With index 3 and extension bin, that gives
					// data03.bin and data03_hs.bin. Part 1 of entry 3 is X01data03.bin.
					fname = string.Format( "{0}{1, 2:d2}.{2}", "data", i, download_file_ext_tbl[ i ] );
					fname2 = string.Format( "{0}{1, 2:d2}_hs.bin", "data", i );
					if( sdcard_path != null ){
						if( File.Exists( sdcard_path + fname ) || File.Exists( sdcard_path + fname2 ) ){
							mem_flg |= 0x01;
						}
					}
					
					if( File.Exists( mem_path + fname ) || File.Exists( mem_path + fname2 ) ){
						mem_flg |= 0x02;
					}
			
					if( sub_download_file_tbl[ i ] > 1 && mem_flg != 0x03 ){
						
						for( int i2 = 0; i2 < sub_download_file_tbl[ i ]; i2 ++ ){
							
							fname = string.Format( "X{0, 2:d2}{1}{2, 2:d2}.bin", i2, "data", i );
							fname2 = string.Format( "X{0, 2:d2}{1}{2, 2:d2}_hs.bin", i2, "data", i );
							if( sdcard_path != null ){
								if( File.Exists( sdcard_path + fname ) || File.Exists( sdcard_path + fname2 ) ){
									mem_flg |= 0x01;
								}
							}
							
							if( File.Exists( mem_path + fname ) || File.Exists( mem_path + fname2 ) ){
								mem_flg |= 0x02;
							}
						}
						
					}
					
					if( mem_flg == 0x03 ){
						break;
					}
				}

				// Nothing found leads to the first-download prompt (26). One location found
				// selects that storage. Both found leads to the deletion prompt (24) with three
				// choices. Each path passes through the fade mode 33.
				if( mem_flg != 0x03 ){	//片方だけなら、もう片方からのＤＬチェック
					
					if( mem_flg == 0 ){	//どっちもない場合は処理を分ける
						
						// The prompt has 3 choices when `Binding.sdcard_read_chk` succeeds and 2
						// otherwise. The external path is filled in from `Binding` only when it is
						// still null.
						app.gamModNext = 26;
						app.gamMod = 33;

						app.selAsk = 0;

						int sel_max = 3;
						
						if( !Binding.sdcard_read_chk() ){
							sel_max = 2;
						}else{
							if( sdcard_path == null ){
								sdcard_path = Binding.sdcard_path;
							}
						}
						
						sel_ctrl_init( app, 0, app.selAsk, sel_max );
						
					}else{
						if( ( mem_flg & 0x01 ) != 0 ){
							storage_mode = 1;
						}else{
							storage_mode = 0;
						}
						
						// The 32-bit word at `sys_save` offset 33 equal to 4 means all files
						// already passed the version check, so verification (25) follows directly.
						// Otherwise the check (32) starts, with coroutine request 4 deferred until
						// the fade ends.
						if( bdat_get( app, app.sys_save, 33, 4 ) != 4 ){
							app.gamModNext = 32;
							app.gamMod = 33;
							coroutine_make_flg_req = 4;
						}else{
							app.gamMod = 25;
						}
					}
					
				}else{
					
					app.gamModNext = 24;
					app.gamMod = 33;
					app.selAsk = 0;
					
					sel_ctrl_init( app, 0, app.selAsk, 3 );
					
				}
				
				break;
			///////////////////////////
			case 24:	//データ削除確認
				
				__setColor( app, 0xffffff );

				if( japan ){
					drawStringCenter( "外部データが本体と外部ストレージの両方に存在します。", GAME_WIDTH/2, 100 );
					drawStringCenter( "容量削減のために、片方を削除することをおすすめします。", GAME_WIDTH/2, 128 );
					drawStringCenter( "データが削除されるまで、時間がかかる場合があります。", GAME_WIDTH/2, 156 );
					drawStringCenter( "キャンセル時は本体のデータを使用します。", GAME_WIDTH/2, 184 );
				}else{
					drawStringCenter( "External data exists on both the mobile device and external storage.", GAME_WIDTH/2, 100 );
					drawStringCenter( "It is recommended to delete one set of data to conserve space.", GAME_WIDTH/2, 128 );
					drawStringCenter( "Please wait while the data is deleted.", GAME_WIDTH/2, 156 );
					drawStringCenter( "Canceling this action will use the data on the mobile device.", GAME_WIDTH/2, 184 );
				}
				
				for( int i = 0; i < app.selMax; i ++ ){
					
					int cst = 32;
					int moji = 1;
					__setColor( app, 0xffffff );
					
					if( i == app.selAsk ){
						cst = 16448;
						__setColor( app, 0xffff00 );
						setHutiColor( app, 0 );
						moji |= 4;
					}
					
					// Three 684x80 boxes, rows spaced by `KEY_ALL_WORK_IDX`. Each registers touch
					// key 14 plus its index.
					draw_win_cur_area( app, 138, 238 + i * KEY_ALL_WORK_IDX, 684, 80, cst, 14+i );
	
					if( japan ){
						drawString_sub( app, res_del_str[ i ], GAME_WIDTH/2, 266 + i * KEY_ALL_WORK_IDX, moji );
					}else{
						drawString_sub( app, e_res_del_str[ i ], GAME_WIDTH/2, 266 + i * KEY_ALL_WORK_IDX, moji );
					}
				}
				
				// Same tap rule as the consent screen: tapping the selected row commits, and
				// tapping another row moves the cursor.
				if( ( app.joyCnt & 1225L ) == 0 && ( app.joyTrg & 114688L ) != 0 ){
					
					int efe = app.selAsk;
					
					app.selAsk = get_sc_key_idx( app.joyTrg & 114688L );
					
					if( app.selAsk == efe ){
						
						genEnd2 = 1;
						
					}else{
					
						snd_req_sub( app, 21, 1 );
						sel_ctrl_init( app, 0, app.selAsk, app.selMax );
					}
				}
				
				if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || genEnd2 != 0 ){
					
					snd_req_sub( app, 22, 1 );
					
					//最後の選択肢なら本体のデータを使用
					if( app.selAsk == app.selMax - 1 ){
						
						// The last choice keeps both copies and uses internal storage.
						storage_mode = 0;
						
					}else{
						
						// Choice 0 keeps the external copy and deletes the internal files. The
						// other choice keeps internal and deletes the external files. Each delete
						// has its own try, so one failure does not stop the rest.
						if( app.selAsk == 0 ){
							storage_mode = 1;
							dstorage = mem_path;
						}else{
							storage_mode = 0;
							dstorage = sdcard_path;
						}
						
						for( int i = 0; i < sub_download_file_tbl.Length; i ++ ){
							
							string fname, fname2;
							
							fname = string.Format( "{0}{1, 2:d2}.{2}", "data", i, download_file_ext_tbl[ i ] );
							fname2 = string.Format( "{0}{1, 2:d2}_hs.bin", "data", i );
							try{
								File.Delete( dstorage + fname );
							}catch( Exception ){
								
							}
							
							try{
								File.Delete( dstorage + fname2 );
							}catch( Exception ){
								
							}
							
							if( sub_download_file_tbl[ i ] > 1 ){
							
								for( int i2 = 0; i2 < sub_download_file_tbl[ i ]; i2 ++ ){
									
									fname = string.Format( "X{0, 2:d2}{1}{2, 2:d2}.bin", i2, "data", i );
									fname2 = string.Format( "X{0, 2:d2}{1}{2, 2:d2}_hs.bin", i2, "data", i );
									try{
										File.Delete( dstorage + fname );
									}catch( Exception ){
										
									}
									
									try{
										File.Delete( dstorage + fname2 );
									}catch( Exception ){
										
									}
								}
							}
						}
					}
					
					// Chooses the version check or hash verification by the same offset-33 rule as
					// above. Here the coroutine request is set at once, because no fade follows.
					if( bdat_get( app, app.sys_save, 33, 4 ) != 4 ){
						app.gamMod = 32;
						coroutine_make_flg = 4;
					}else{
						app.gamMod = 25;		//ダウンロード最初の処理へ戻る
					}
					
			    }else{
					
					app.selAsk = sel_ctrl( app );
						
				}
				
				break;
			///////////////////////////
			case 32:	//MD5をチェック中
				
				__setColor( app, 0xffffff );
				
				if( japan ){
					// Shows the 1-based index of the file being checked against the number of file
					// entries.
					str = string.Format( "外部データのバージョンをチェックしています。({0}/{1})", data_download_idx + 1, sub_download_file_tbl.Length );
				}else{
					str = string.Format( "Checking external data version... ({0}/{1})", data_download_idx + 1, sub_download_file_tbl.Length );
				}
				
				drawStringCenter( str, GAME_WIDTH/2, 240 );
				
				// Progress in 16.16 fixed point, each file worth 100 units. For example, 4 files
				// with progress 200 and add 50 give 250*65536/400 = 40960. The bar is then
				// 40960*560/65536 = 350 pixels, and black covers the other 210.
				int prog_num = ( data_download_progress + data_download_progress_add ) * 0x10000 / ( sub_download_file_tbl.Length * 100 );
				
				//プログレスバー
				fillRectGradationRGB( 200, 300, 560, KEY_DIR_ANA_ALL, 0x001c55, 0x0054fe, 100, 100, 1 );

				int prog_len = prog_num * 560 / 0x10000;
				if( prog_len < 560 ){
					__setColor( app, 0x000000 );
					_fillRect( 200 + prog_len, 300, 560 - prog_len, KEY_DIR_ANA_ALL );
				}

				//windows
				window_draw3( app, 195, 295, 570, 60, 0x800 );
				
				// A nonzero `data_download_end_flg` means the last check has reported. 1 means it
				// passed: the index moves on and the retry count resets. After the last file, the
				// offset-33 word is set to 4 and saved, then verification (25) follows. Otherwise
				// request 4 is raised for the next file.
				if( data_download_end_flg != 0 ){
				
					data_download_progress_add = 0;
				
					if( data_download_end_flg == 1 ){	//ファイルチェックＯＫ
						
						data_download_progress += 100;
						data_download_idx ++;
						data_download_retry_cnt = 0;	//リトライを０に
						
						if( data_download_idx >= sub_download_file_tbl.Length ){
							
							app.gamMod = 25;
							
							bdat_set( app, app.sys_save, 33, 4, 4 );
							data_idx_save( app, app.sys_save, 0, 0, 256 );
							
						}else{
							coroutine_make_flg = 4;
						}
						
						data_download_end_flg = 0;
						
					}else{	//ファイルチェックＮＧ
						
						// A failed check blocks this frame for 3 seconds before trying again.
						// Three retries are allowed; the fourth failure makes the count 4 and goes
						// to the error screen.
						System.Threading.Thread.Sleep( 3000 );
						
						data_download_retry_cnt ++;
						
						if( data_download_retry_cnt > 3 ){
							
							app.gamMod = 30;
							
						}else{
							
							coroutine_make_flg = 4;		//リトライ
							
							data_download_end_flg = 0;
						}
					}
					
				}
				
				break;
				
			///////////////////////////
			case 25:	//外部ファイルＦＬ処理初期化
				
				// Rebuilds the download queue from scratch. Each entry whose file does not match
				// its hash file is appended to `data_download_tbl`, and `data_download_max` counts
				// them.
				if( storage_mode == 1 ){
					dstorage = sdcard_path;
				}else{
					dstorage = mem_path;
				}
				
				data_download_idx = 0;
				data_download_max = 0;
				data_download_retry_cnt = 0;
				data_download_progress = 0;
				data_download_progress_add = 0;
				
				for( int i = 0; i < sub_download_file_tbl.Length; i ++ ){
					
					data_download_tbl[ i ] = 0;
					data_download_sub_idx[ i ] = 0;
					
					//.binのＭＤ５をチェックする
					string fn = string.Format( "{0}{1}{2, 2:d2}.{3}", dstorage, "data", i, download_file_ext_tbl[ i ] );
					
					string hash_fn = string.Format( "{0}{1}{2, 2:d2}_hs.bin", dstorage, "data", i );
						
					// The first `chk_md5` argument is the data file and the second is its hash
					// file, in the path chosen by `storage_mode`.
					if( !chk_md5( fn, hash_fn ) ){
						
						data_download_tbl[ data_download_max ] = ( short )i;
						data_download_sub_max[ i ] = 0;

						// For multi-part entries, every part that fails its own hash is queued in
						// `data_download_sub_tbl[i, …]`, and `data_download_sub_max[i]` counts
						// them.
						if( sub_download_file_tbl[ i ] > 1 ){
							
							for( int i2 = 0; i2 < sub_download_file_tbl[ i ]; i2 ++ ){
							
								data_download_sub_tbl[ i, i2 ] = 0;
								
								string fn2 = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}.bin", dstorage, i2, "data", i );
					
								string hash_fn2 = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}_hs.bin", dstorage, i2, "data", i );
									
								if( !chk_md5( fn2, hash_fn2 ) ){
									
									data_download_sub_tbl[ i, data_download_sub_max[ i ] ++ ] = ( short )i2;
								}
								
							}
							
							// All parts pass but the whole file does not. If the file exists, part
							// 0 is queued. Otherwise the file is rebuilt, and `i--` with `max--`
							// make the loop test the same entry again. For example, entry 2
							// rebuilt gives max-1 then +1, unchanged, and entry 2 is checked
							// again.
							if( data_download_sub_max[ i ] == 0 ){
								
								fn = string.Format( "{0}{1}{2, 2:d2}.{3}", dstorage, "data", i, download_file_ext_tbl[ i ] );
								if( File.Exists( fn ) ){
									
									data_download_sub_tbl[ i, data_download_sub_max[ i ] ++ ] = 0;
								}else{
									
									if( sub_download_file_make( dstorage, i ) != 0 ){
										
										//エラー発生
										app.gamMod = 30;
										// A rebuild error leaves through the error screen with end
										// flag 3 and ends the frame at once.
										data_download_end_flg = 3;
										return;
									}
									
									//再チェック
									data_download_max --;
									i --;
								}
							}
						}

						data_download_max ++;
						
					}else{
						
						// When the whole file passes its hash, its part files and part hashes are
						// deleted. Missing files are skipped and delete failures are ignored.
						if( sub_download_file_tbl[ i ] > 1 ){
							
							for( int i2 = 0; i2 < sub_download_file_tbl[ i ]; i2 ++ ){
							
								string fn2 = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}.bin", dstorage, i2, "data", i );
					
								string hash_fn2 = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}_hs.bin", dstorage, i2, "data", i );
									
								if( File.Exists( fn2 ) ){
									
									try{
										File.Delete( fn2 );
									}catch( Exception ){
										
									}
								}
								
								if( File.Exists( hash_fn2 ) ){
									
									try{
										File.Delete( hash_fn2 );
									}catch( Exception ){
										
									}
								}
							}
							
						}
					}
				}
				
				// An empty queue means every file is valid: the plugin is closed and phase 9
				// starts. `fade_cnt` is cleared when the fade had finished, because phase 9 loads
				// its fonts only on a frame where it sees 0.
				if( data_download_max == 0 ){
					
					if( app.fade_cnt >= 5 ){
						
						app.gamPha = 9;
						app.fade_cnt = 0;
						
						start_draw_flg = 1;
					}else{
						app.gamPha = 9;
						start_draw_flg = 1;

					}

					Binding.exe_plugin_end();		//プラグイン終了

				}else{

					// If the screen is already faded, the re-download prompt opens directly.
					// Otherwise it opens through the fade mode. In both cases the cursor starts on
					// choice 0 of 2.
					if( app.fade_cnt >= 5 ){
						app.gamMod = 27;
					}else{
						app.gamModNext = 27;
						app.gamMod = 33;
						start_draw_flg = 1;
					}
					
					app.selAsk = 0;

					sel_ctrl_init( app, 0, app.selAsk, 2 );
				}
				
				break;

			///////////////////////////
			case 26:	//ダウンロード確認
				
				__setColor( app, 0xffffff );
				
				// `ioff` is 1 when only two choices exist. Text rows then sit at 100, 128 and so
				// on instead of 60 higher. Choice boxes move 60 down, and the choice strings start
				// at entry 1 of `res_down_str`, so the two-choice list skips entry 0.
				int ioff = 0;
				if( app.selMax == 2 ){
					ioff = 1;
				}
				
				if( japan ){
					drawStringCenter( "アプリに必要なデータをダウンロードします。", GAME_WIDTH/2, 100 - 60*( 1-ioff ) );
					
				}else{
					drawStringCenter( "Necessary data for the application will now be downloaded.", GAME_WIDTH/2, 100 - 60*( 1-ioff ) );
					
				}
				
				if( japan ){
					
					// `dl_all_size` is shown as the number of megabytes.
					str = string.Format( "約{0}MBのデータがダウンロードされますので、", dl_all_size );
					drawStringCenter( str, GAME_WIDTH/2, 128 - 60*( 1-ioff ) );
					
					drawStringCenter( "容量を十分に確保し、通信状況のよい環境で実行するようお願いします。", GAME_WIDTH/2, 156 - 60*( 1-ioff ) );
				}else{
					
					str = string.Format( "Due to application size (approximately {0}MB), please confirm", dl_all_size );
					drawStringCenter( str, GAME_WIDTH/2, 128 - 60*( 1-ioff ) );
					
					drawStringCenter( "sufficient space and suitable reception before proceeding.", GAME_WIDTH/2, 156 - 60*( 1-ioff ) );
					
				}
				
				if( japan ){
					
					drawStringCenter( "通信環境によって、ダウンロード完了までしばらく時間がかかります。", GAME_WIDTH/2, 200 - 60*( 1-ioff ) );
					drawStringCenter( "外部ストレージが何らかの理由で利用できない際、", GAME_WIDTH/2, 228 - 60*( 1-ioff ) );
					drawStringCenter( "データが端末本体に保存される場合があります。", GAME_WIDTH/2, 256 - 60*( 1-ioff ) );
				}else{
					
					drawStringCenter( "If using a mobile network, it may take several minutes", GAME_WIDTH/2, 200 - 60*( 1-ioff ) );
					drawStringCenter( "In the case the external storage cannot be used,", GAME_WIDTH/2, 228 - 60*( 1-ioff ) );
					drawStringCenter( "data may be saved onto the mobile device.", GAME_WIDTH/2, 256 - 60*( 1-ioff ) );
					
				}
				
				int add_y =0;
				
				for( int i = 0; i < app.selMax; i ++ ){
					
					int cst = 32;
					int moji = 1;
					__setColor( app, 0xffffff );
					
					if( i == app.selAsk ){
						cst = 16448;
						__setColor( app, 0xffff00 );
						setHutiColor( app, 0 );
						moji |= 4;
					}
					
					// Rows are spaced by `KEY_ALL_WORK_IDX` like the deletion prompt, shifted 60
					// pixels when `ioff` is 1.
					draw_win_cur_area( app, 138, 238 + ioff*60 + i * KEY_ALL_WORK_IDX + add_y, 684, 80, cst, 14+i );
				
					if( japan ){
						drawString_sub( app, res_down_str[ ioff + i ], GAME_WIDTH/2, 238+ioff*60+28 + i * KEY_ALL_WORK_IDX + add_y, moji );
					}else{
						drawString_sub( app, e_res_down_str[ ioff + i ], GAME_WIDTH/2, 238+ioff*60+28 + i * KEY_ALL_WORK_IDX + add_y, moji );
					}
				}
				
				if( ( app.joyCnt & 1225L ) == 0 && ( app.joyTrg & 114688L ) != 0 ){
					
					int efe = app.selAsk;
					
					app.selAsk = get_sc_key_idx( app.joyTrg & 114688L );
					
					if( app.selAsk == efe ){
						
						genEnd2 = 1;
						
					}else{
					
						snd_req_sub( app, 21, 1 );
						sel_ctrl_init( app, 0, app.selAsk, app.selMax );
					}
				}
				
				if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || genEnd2 != 0 ){
					
					snd_req_sub( app, 22, 1 );
				
					app.gamMod = 28;
					
					// Committing queues every file entry and every part of multi-part entries, so
					// this path always downloads everything, even if the choice turns out to be
					// cancel.
					for( int i = 0; i < sub_download_file_tbl.Length; i ++ ){
						
						data_download_tbl[ data_download_max ] = ( short )i;
						data_download_sub_max[ i ] = 0;

						if( sub_download_file_tbl[ i ] > 1 ){
							
							for( int i2 = 0; i2 < sub_download_file_tbl[ i ]; i2 ++ ){
							
								data_download_sub_tbl[ i, data_download_sub_max[ i ] ++ ] = ( short )i2;
							}
						}
						
						data_download_max ++;
					}
					
					//キャンセル
					if( app.selAsk == app.selMax - 1 ){
						
						// The last choice is cancel and leads to the quit screen (29).
						app.gamMod = 29;
						
					}else{

						// With three choices, 0 means external storage and 1 internal. With two,
						// the only download choice (0) means internal.
						if( app.selAsk == 0 ){
							if( app.selMax == 2 ){
								storage_mode = 0;
							}else{
								storage_mode = 1;
							}
						}else{
							storage_mode = 0;
						}
						
						// Coroutine request 3 starts the download of the queued files. The result
						// flag and partial progress are cleared first so that the old result is
						// not read as new.
						coroutine_make_flg = 3;
						data_download_end_flg = 0;
						data_download_progress_add = 0;
					}

			    }else{
					
					app.selAsk = sel_ctrl( app );
						
				}
				
				break;
				
			///////////////////////////
			case 27:	//再ダウンロード確認
				
				__setColor( app, 0xffffff );
				
				// The text says the data is damaged, missing or out of date. This prompt follows
				// verification, which has already queued only the failing files.
				if( japan ){
					drawStringCenter( "データが破損しているか、見つからない。", GAME_WIDTH/2, 128 );
					drawStringCenter( "又は古いデータが存在します。", GAME_WIDTH/2, 156 );
					drawStringCenter( "データの再ダウンロードを行う必要があります。", GAME_WIDTH/2, 184 );
					
				}else{
					
					drawStringCenter( "The application data is corrupt, cannot be found,", GAME_WIDTH/2, 128 );
					drawStringCenter( "or has not been updated.", GAME_WIDTH/2, 156 );
					drawStringCenter( "The application data needs to be downloaded again.", GAME_WIDTH/2, 184 );
				}
					
				add_y = 0;
				
				for( int i = 0; i < 2; i ++ ){
					
					int cst = 32;
					int moji = 1;
					__setColor( app, 0xffffff );
					
					if( i == app.selAsk ){
						cst = 16448;
						__setColor( app, 0xffff00 );
						setHutiColor( app, 0 );
						moji |= 4;
					}
					
					draw_win_cur_area( app, 138, 270 + i * KEY_ALL_WORK_IDX + add_y, 684, 80, cst, 14+i );
					
					if( japan ){
						drawString_sub( app, res_redown_str[ i ], GAME_WIDTH/2, 298 + i * KEY_ALL_WORK_IDX + add_y, moji );
					}else{
						drawString_sub( app, e_res_redown_str[ i ], GAME_WIDTH/2, 298 + i * KEY_ALL_WORK_IDX + add_y, moji );
					}
				}
				
				if( ( app.joyCnt & 1225L ) == 0 && ( app.joyTrg & 49152L ) != 0 ){
					
					int efe = app.selAsk;
					
					app.selAsk = get_sc_key_idx( app.joyTrg & 49152L );
				
					if( app.selAsk == efe ){
						
						genEnd2 = 1;
						
					}else{
					
						snd_req_sub( app, 21, 1 );
						sel_ctrl_init( app, 0, app.selAsk, app.selMax );
					}
				}
				
				// Choice 1 cancels. Choice 0 downloads the queue built in mode 25 to the storage
				// that mode 25 used.
				if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || genEnd2 != 0 ){
					
					snd_req_sub( app, 22, 1 );
					
					//キャンセル
					if( app.selAsk == 1 ){
						
						app.gamMod = 29;
						
					}else{
						
						app.gamMod = 28;
						
						coroutine_make_flg = 3;
						data_download_end_flg = 0;
						data_download_progress_add = 0;
						
					}
					
			    }else{
					
					app.selAsk = sel_ctrl( app );
						
				}
				
				break;
			
			case 28:	//外部ファイルＤＬ処理
				
				// The totals come from `get_all_data_download_max` and
				// `get_all_data_download_idx`, which count part downloads, not just file entries.
				int num = get_all_data_download_max();
				
				int idx = get_all_data_download_idx( 1 ) + 1;
				
				if( japan ){
					str = string.Format( "ファイルをダウンロードしています。({0}/{1})", idx, num );
				}else{
					str = string.Format( "Downloading files... ({0}/{1})", idx, num );
				}
				
				__setColor( app, 0xffffff );
				
				drawStringCenter( str, GAME_WIDTH/2, 240 );
				
				// The same 16.16 progress formula as the version check, over the download total
				// instead of the number of file entries.
				prog_num = ( data_download_progress + data_download_progress_add ) * 0x10000 / ( num * 100 );

				//プログレスバー
				fillRectGradationRGB( 200, 300, 560, KEY_DIR_ANA_ALL, 0x001c55, 0x0054fe, 100, 100, 1 );

				prog_len = prog_num * 560 / 0x10000;
				if( prog_len < 560 ){
					__setColor( app, 0x000000 );
					_fillRect( 200 + prog_len, 300, 560 - prog_len, KEY_DIR_ANA_ALL );
				}

				//windows
				window_draw3( app, 195, 295, 570, 60, 0x800 );
				
				if( data_download_end_flg != 0 ){
					
					data_download_progress_add = 0;
					
					if( storage_mode == 1 ){
						dstorage = sdcard_path;
					}else{
						dstorage = mem_path;
					}
						
					// Builds the name of the file just fetched: the whole file, or, for a
					// multi-part entry that still has queued parts, the current part and its hash
					// file.
					string fn = string.Format( "{0}{1}{2, 2:d2}.{3}", dstorage, "data", data_download_tbl[ data_download_idx ], download_file_ext_tbl[ data_download_tbl[ data_download_idx ] ] );
					
					string hash_fn = string.Format( "{0}{1}{2, 2:d2}_hs.bin", dstorage, "data", data_download_tbl[ data_download_idx ] );
						
					if( sub_download_file_tbl[ data_download_tbl[ data_download_idx ] ] > 1 && data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] < data_download_sub_max[ data_download_tbl[ data_download_idx ] ] ){
					
						fn = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}.bin", dstorage, data_download_sub_tbl[ data_download_tbl[ data_download_idx ], data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] ], "data", data_download_tbl[ data_download_idx ] );
					
						hash_fn = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}_hs.bin", dstorage, data_download_sub_tbl[ data_download_tbl[ data_download_idx ], data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] ], "data", data_download_tbl[ data_download_idx ] );
					}
					
					// A download counts only if the coroutine reported 1 and the fetched file
					// matches its hash.
					if( data_download_end_flg == 1 && chk_md5( fn, hash_fn ) ){	//ファイルチェックＯＫ
						
						data_download_retry_cnt = 0;	//リトライを０に
						
						// A verified part adds 100 and moves to the next part. After the last
						// part, the whole file is rebuilt. The `break` leaves the end flag set, so
						// the next frame checks the rebuilt file in the branch below. For example,
						// parts 0 to 2 done gives `sub_idx` 3 = `sub_max` 3, the file is built,
						// and on the next frame the whole file is checked.
						if( sub_download_file_tbl[ data_download_tbl[ data_download_idx ] ] > 1 && data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] < data_download_sub_max[ data_download_tbl[ data_download_idx ] ] ){

							data_download_progress += 100;
								
							data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] ++;
			
							if( data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] >= data_download_sub_max[ data_download_tbl[ data_download_idx ] ] ){
									
								// A rebuild error goes to the error screen, with end flag 3
								// marking it.
								if( sub_download_file_make( dstorage, data_download_tbl[ data_download_idx ] ) != 0 ){
									
									//エラー発生
									app.gamMod = 30;
									data_download_end_flg = 3;
								}
								
								break;
							}
									
							idx = get_all_data_download_idx( 0 );
							
						}else{
						
							//失敗してたら追加しない
							if( data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] != 0 ){
								
								
								// The rebuilt file passed. A nonzero part index means it came from
								// parts, so all part files and their hashes are deleted and no
								// extra 100 is added, because each part already counted. A
								// single-file entry adds its 100 here.
								for( int i = 0; i < sub_download_file_tbl[ data_download_tbl[ data_download_idx ] ]; i ++ ){
								
									fn = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}.bin", dstorage, i, "data", data_download_tbl[ data_download_idx ] );
				
									hash_fn = string.Format( "{0}X{1, 2:d2}{2}{3, 2:d2}_hs.bin", dstorage, i, "data", data_download_tbl[ data_download_idx ] );
								
									if( File.Exists( fn ) ){
								
										try{
											File.Delete( fn );
										}catch( Exception ){
									
										}
									}
							
									if( File.Exists( hash_fn ) ){
								
										try{
											File.Delete( hash_fn );
										}catch( Exception ){
									
										}
									}
								}
								
								
								// Steps the part index back one.
								data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] --;
							}else{
								data_download_progress += 100;
							}
							
							data_download_idx ++;
							
							idx = get_all_data_download_idx( 0 );
							
							// The next entry, if it is multi-part, starts at part 0.
							if( idx < num && sub_download_file_tbl[ data_download_tbl[ data_download_idx ] ] > 1 ){	//次の初期化
								data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] = 0;
							}
						}
						
						// Once the overall index reaches the total, the offset-33 word is set to 4
						// and saved, and the completion screen follows. Otherwise request 3
						// fetches the next item.
						if( idx >= num ){
							
							app.gamMod = 31;
							
							bdat_set( app, app.sys_save, 33, 4, 4 );
							data_idx_save( app, app.sys_save, 0, 0, 256 );
							
						}else{
							coroutine_make_flg = 3;
						}
						
						data_download_end_flg = 0;
						
					}else{	//ファイルチェックＮＧ
						
						// A failed check on a rebuilt multi-part file sets the retry count to 3,
						// so the increment below makes it 4 and goes straight to the error screen
						// without fetching again. A single download may fail three times, each
						// followed by a 3-second pause, before the fourth failure ends it.
						if( sub_download_file_tbl[ data_download_tbl[ data_download_idx ] ] > 1 && data_download_sub_idx[ data_download_tbl[ data_download_idx ] ] >= data_download_sub_max[ data_download_tbl[ data_download_idx ] ] ){
								
							data_download_retry_cnt = 3;
						}
						
						System.Threading.Thread.Sleep( 3000 );
						
						data_download_retry_cnt ++;
						
						if( data_download_retry_cnt > 3 ){
							
							app.gamMod = 30;
							
						}else{
							
							coroutine_make_flg = 3;		//リトライ
							
							data_download_end_flg = 0;
						}
					}
					
				}
				
				break;
				
			///////////////////////////
			case 29:
			// Cancel (29) and error (30) share one screen with a single end button. Confirming
			// closes the plugin and quits the application.
			case 30:	//データＤＬエラー発生、通常ありえない
				
				__setColor( app, 0xffffff );
				
				if( japan ){
				
					if( app.gamMod == 30 ){
						drawStringCenter( "エラーが発生しました。", GAME_WIDTH/2, 100 );
						drawStringCenter( "外部ストレージもしくは本体に充分な空き容量があるか、", GAME_WIDTH/2, 128 );
						drawStringCenter( "また通信状態が良好であるかご確認ください。", GAME_WIDTH/2, 156 );
					}else{
						drawStringCenter( "キャンセルしました。アプリを終了します。", GAME_WIDTH/2, 240 );
					}
				}else{
					
					if( app.gamMod == 30 ){
						drawStringCenter( "An error has occurred.", GAME_WIDTH/2, 100 );
						drawStringCenter( "Please check that you have enough free space on external or", GAME_WIDTH/2, 128 );
						drawStringCenter( "internal storage, and that you have a good network connection.", GAME_WIDTH/2, 156 );
					}else{
						drawStringCenter( "Canceled. The app will now quit.", GAME_WIDTH/2, 240 );
					}
				}
				__setColor( app, 0xffff00 );
				setHutiColor( app, 0 );
				
				draw_win_cur_area( app, 138, 380, 684, 80, 16448, 14 );

				if( japan ){
					drawString_sub( app, "終了", GAME_WIDTH/2, 408, 5 );
				}else{
					drawString_sub( app, "End", GAME_WIDTH/2, 408, 5 );
				}
				
				// The trigger bits in 17408 act as confirm on this screen and on the completion
				// screen.
				if( ( app.joyTrg & 17408L ) != 0 ){
					
					snd_req_sub( app, 22, 1 );
					
					Binding.exe_plugin_end();
					Application.Quit();
					
				}

				break;
				
			// Leaves for phase 9 with `fade_cnt` -1. Phase 9 raises it to 0 on its first frame, so
			// the font loading that needs 0 happens on its second frame.
			case 31:	//データＤＬ完了
				
				__setColor( app, 0xffffff );
				
				
				if( japan ){
					drawStringCenter( "データのダウンロードが終了しました。", GAME_WIDTH/2, 240 );
				}else{
					drawStringCenter( "Data download complete.", GAME_WIDTH/2, 240 );
				}
				__setColor( app, 0xffff00 );
				setHutiColor( app, 0 );
				
				draw_win_cur_area( app, 138, 380, 684, 80, 16448, 14 );

				if( japan ){
					drawString_sub( app, "ゲームを始める", GAME_WIDTH/2, 408, 5 );
				}else{
					drawString_sub( app, "Start Game", GAME_WIDTH/2, 408, 5 );
				}
				
				if( ( app.joyTrg & 17408L ) != 0 ){
					
					snd_req_sub( app, 22, 1 );
				
					app.gamPha = 9;
					app.fade_cnt = -1;
					
					Binding.exe_plugin_end();
					
				}
				
				break;
			}
			
			// Draws the start screen behind a black overlay whose alpha is 255*fade_cnt/5. For
			// example, `fade_cnt` 3 gives 153.
			if( start_draw_flg != 0 ){
				init_start_draw();
				
				if( app.fade_cnt > 0 ){
					fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (app.fade_cnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
				}
			}
			break;

		// Loads font set 128 on the one frame where `fade_cnt` is 0, then fades to black over five
		// frames and moves to phase 2. The start screen is not drawn on the frame the fade
		// completes.
		case 9:

			int genNext = 1;
			
			if( app.fade_cnt == 0 ){
				char_font_set( app, 128 );
			}
				
			app.fade_cnt ++;
				
			if( app.fade_cnt >= 5 ){
				app.gamPha = 2;
				
				genNext = 0;
			}
			
			if( genNext != 0 ){
				
				init_start_draw();
				
				if( app.fade_cnt > 0 ){
					fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (app.fade_cnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
				}
				
			}

			break;
			
		// Sets up the logo: clears the quick-save marker and soft label 0, builds the version
		// string from `Binding`, then shows logo 0 in phase 3.
		case 2:

			game_q_save_data = -1;

			_setSoftLabel( app, 0, "" );
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;

			app.logo_idx = 0;

			app.fade_cnt = 0;
			
			ver_str = string.Concat( "Ver:", Binding.ver_str_get() );
			
			init_start_end();
			goto case 3;

		///////////////////////////
		case 3:
			
			// There is only one logo entry, so `logo_idx` 0 is the only valid index here. The logo
			// starts fully black (`fade_cnt` 5) and lasts `logo_cnt_tim[0]` frames.
			int[] logo_ptn = { 1 };
			
			//ロゴ表示
			image_ptn_set_name_png( app, "set", 1, null, -1, logo_ptn[ app.logo_idx ], KEY_ALL_WORK_IDX );
			app.logo_cnt = logo_cnt_tim[ app.logo_idx ];
			
			app.fade_cnt = 5;
			
			app.gamPha = 4;
			
			break;
			
		///////////////////////////
		case 4:
		
			__setColor( app, 0xffffff );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );

			clip_enable_flg = false;
			// Clipping is off so that the 1136x640-scaled logo, placed at x -88, can extend past
			// the game area. It is switched back on right after.
			SprReqSubF( shared_data.all_img[ 1 ],
				-88, 0, -1, -1, -1, -1,
				0,0,
				1136.0f/Iget_image_width( 1 ), 640.0f/Iget_image_height( 1 ),
				0, -1, 0, 100,100 );
			clip_enable_flg = true;


			//黒フェジィング
			fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (app.fade_cnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
			
			i3d_flush( app );
			
			// At 0 the next phase comes from `logo_pha_chg`. For the title (5), `sys_save[37]`
			// counts down in a cycle: 0 becomes 2, 2 becomes 1, 1 becomes 0. The value is saved
			// only when it is 2 or less; larger values are left untouched.
			if( app.logo_cnt == 0 ){

				app.gamPha = logo_pha_chg[ app.logo_idx ];
				app.logo_idx ++;

				if( app.gamPha == 5 ){
					
					if( app.sys_save[ 37 ] <= 2 ){
						
						if( app.sys_save[ 37 ] == 0 ){
							app.sys_save[ 37 ] = 2;
						}else{
							app.sys_save[ 37 ] --;
						}
						
						data_idx_save( app, app.sys_save, 0, 0, 256 );
					}
					
					__setColor( app, 0x000000 );
					_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );

					app.gamPha = 5;
					
					app.genCnt = 0;
					
					// The launch event sends the version string, with "a" appended when
					// `crack_flg` is nonzero.
					string play_type = "";
					if( shared_data.crack_flg != 0 ) play_type += "a";
				
					//起動
					analytics_send_idx( app, 57, ver_str + play_type, 1 );
				}
				
			}else{
				
				// On the logo's first frame, while `logo_cnt` still equals its start value, battle
				// materials and the first `sys_save[43]` character models are loaded. Each loaded
				// model gets a shadow model in slot 28+i, parented under "shadow", unless
				// `shadow_use_flg` is set.
				if( app.logo_cnt == logo_cnt_tim[ app.logo_idx ] ){
					
					btl_chr_material_load();
					
					app.def_chr_obj_num = app.sys_save[ 43 ];
					
					for( int i = 0; i < app.sys_save[ 43 ]; i ++ ){
						
						GSYS.fbx_data_read( i, "cha/cha0" + i );
						
						if( !( app.shadow_use_flg ) ){
							
							if( GSYS.cobj_data_obj[ i ] != null ){
								
								GSYS.fbx_data_read( 28 + i, "cha/S" );
								GSYS.obj_parent_set( i, 28 + i, "shadow" );
								
							}
						}
					}
				}

				sys_key_req( 14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2 );
				
				// A confirm press after the fade-in shortens the remaining logo time to 5 frames,
				// so only the fade-out remains.
				if( app.fade_cnt == 0 && ( app.joyTrg & 17408L ) != 0 ){
					
					app.logo_cnt = 5;

				}

				// While more than 5 frames remain, the fade counts down to 0 (fading in). In the
				// last 5 frames it counts up (fading out). A 60-frame logo therefore shows 5
				// frames of fade-in, a hold, and 5 frames of fade-out.
				app.logo_cnt --;
				
				if( app.logo_cnt < 5 ){
					app.fade_cnt ++;
				}else if( app.fade_cnt != 0 ){
					app.fade_cnt --;
				}
			}
			
			break;
		///////////////////////////
		case 100:
		
			// Releases the news window before the Facebook page is opened.
			news_window_release();

			app.gamPha = 102;
			goto case 102;

		///////////////////////////
		case 101:	//Facebookページへの誘導
			
			// Facebook invitation screen: the background image is scaled to 1136x768. A 700x250
			// panel with three nested border rectangles sits 16 pixels above the bottom edge.
			clip_enable_flg = false;
			SprReqSubF( shared_data.all_img[ 2 ],
				-88, -64, -1, -1, -1, -1,
				0,0,
				1136.0f/Iget_image_width( 2 ), 768.0f/Iget_image_height( 2 ),
				0, -1, 0, 100,100 );
			clip_enable_flg = true;
			
			w = 700;
			h = 250;
			x = (GAME_WIDTH-w)/2;
			y = GAME_HEIGHT - h - 16;
			
			fillRectRGB( x, y, w, h, -2147192900, 0, 1 );
			__setColor( app, 0x252525 );
			_drawRect( x, y, w, h );
			__setColor( app, 0xcfcddd );
			_drawRect( x+1, y+1, w-2, h-2 );
			__setColor( app, 0x777491 );
			_drawRect( x+2, y+2, w-4, h-4 );
			
			int fb_msg_y = y + 16;
			int fb_line_h = 30;
			
			__setColor( app, 0xffffff );
			setHutiColor( app, 0 );
			
			if( japan ){
				drawString_sub( app, "KEMCOのFacebookページを「いいね！」して", GAME_WIDTH/2, fb_msg_y, 5 );
				drawString_sub( app, "最新情報やセール情報をゲット！", GAME_WIDTH/2, fb_msg_y+fb_line_h, 5 );
			}else{
				drawString_sub( app, "Click ”Like” on Priritec's Facebook page to receive", GAME_WIDTH/2, fb_msg_y, 5 );
				drawString_sub( app, "the latest updates and sales information!", GAME_WIDTH/2, fb_msg_y+fb_line_h, 5 );
			}
			
			int fb_btn_w = 660;
			int fb_btn_h = 80;
			int fb_btn_x = (GAME_WIDTH-fb_btn_w)/2;
			int fb_btn_y = y + 76;
			int fb_btn_add = 90;
			
			for( int i = 0; i < 2; i ++ ){
				
				int fb_st = 32;
				if( app.selNum == i ){
					fb_st = 16448;
				}
				
				draw_win_cur_area( app, fb_btn_x, fb_btn_y + i*fb_btn_add, fb_btn_w, fb_btn_h, fb_st, 14+i );
				
				__setColor( app, 0xffffff );
				int fb_moji = 1;
				if( app.selNum == i ){
					__setColor( app, 0xffff00 );
					setHutiColor( app, 0 );
					fb_moji |= 4;
				}
				
				if( i == 0 ){
					if( japan ){
						drawString_sub( app, "KEMCOのFacebookページへ", GAME_WIDTH/2, fb_btn_y + i*fb_btn_add + (fb_btn_h-24)/2, fb_moji );
					}else{
						drawString_sub( app, "Go to Priritec's Facebook page", GAME_WIDTH/2, fb_btn_y + i*fb_btn_add + (fb_btn_h-24)/2, fb_moji );
					}
				}else{
					if( japan ){
						drawString_sub( app, "戻る", GAME_WIDTH/2, fb_btn_y + i*fb_btn_add + (fb_btn_h-24)/2, fb_moji );
					}else{
						drawString_sub( app, "Return", GAME_WIDTH/2, fb_btn_y + i*fb_btn_add + (fb_btn_h-24)/2, fb_moji );
					}
				}
			}
			
			shared_data.key_spr_not_draw = 1;
			cock_waku_draw( app, 0 );
			
			int fb_sel_end = 0;
			
			// Tapping the selected button commits it, and tapping the other moves the cursor.
			// After committing, `selNum` 2 means open the page and 3 means return. The first soft
			// key always returns.
			if( ( app.joyTrg & tap_key_get( 14, 2 ) ) != 0 ){
				
				int tap_idx = get_tap_key_idx( app.joyTrg, 14, 2 );
				
				if( tap_idx == app.selNum ){
					fb_sel_end = 1;
					if( app.selNum == 0 ){
						app.selNum = 2;
					}else{
						app.selNum = 3;
					}
				}else{
					app.selNum = tap_idx;
					snd_req_sub( app, 21, 1 );
				}
				
			}else if( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ){
				fb_sel_end = 1;
				app.selNum = 3;
			}else if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ){
				fb_sel_end = 1;
				if( app.selNum == 0 ){
					app.selNum = 2;
				}else{
					app.selNum = 3;
				}
			}else{
				sel_ctrl( app );
			}
			
			if( fb_sel_end != 0 ){
				
				snd_req_sub( app, 22, 1 );
				
				// Opening the page goes through phase 102. Both choices end on the title
				// initialisation (phase 5).
				if( app.selNum == 2 ){
					app.gamPha = 102;
				}else{
					app.gamPha = 5;
				}
			}
			
			break;

		///////////////////////////
		case 102:

			// Sets phase 5 first, so after the page call the title is initialised again.
			app.gamPha = 5;
			
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			if( japan ){
				
				string url_str = "fb://profile/100000000000001";
				string url_str2 = "http://www.facebook.com/priritec.japan";
				
				// Passes two addresses to `jump_web_page2`: an app link and a web page. Japanese
				// and other builds use different pages.
				jump_web_page2( url_str, url_str2 );
			}else{
				
				string url_str = "fb://profile/100000000000002";
				string url_str2 = "http://www.facebook.com/priritec.global";
				
				jump_web_page2( url_str, url_str2 );
			}


			break;

		///////////////////////////
		case 106:
		
			// Contact entry from the title: the news window is released.
			news_window_release();

			app.gamPha = 107;
			goto case 107;

		///////////////////////////
		case 107:

			// `otoiawase_wait` 8 hides the contact button and clears `joyTrg` on each of the next
			// 8 title frames, so the input that opened the contact screen does not act again on
			// return.
			app.gamPha = 7;
			otoiawase_wait = 8;
			otoiawase_req();
			goto case 7;

		///////////////////////////
		case 5:

			// When `map_op_del_flg` is set, a pending battle spend is first added to `kakin_hensu`
			// slot 0 and saved, then the shared images are loaded again and the flag is cleared.
			if( app.map_op_del_flg ){
				
				if( app.btl_shouhi_agp_num != 0 ){
					
						sint_add( app, app.kakin_hensu, 0, app.btl_shouhi_agp_num );
					
						data_idx_save_short( app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length );
						kakin_point_update( app );
					
						app.btl_shouhi_agp_num = 0;
				}
					
				image_ptn_set_name_png( app, "set1", 39, null, -1, 25, KEY_ALL_WORK_IDX );
				image_ptn_set_name_png( app, "set", 44, sys01_ptn, 400, 5, KEY_ALL_WORK_IDX );

				menu_bup_img_reset( app );
				
				app_image_load();
				
				app.map_op_del_flg = false;
			}
		
		
			game_q_save_data = -1;
			
			// Reloads the `kakin_hensu` shorts from record 6; the length in bytes is twice the
			// element count.
			data_idx_load_short( app, app.kakin_hensu, 6, app.kakin_hensu.Length*2 );

			shared_data.sys_window_flg = 4;
			// Clears the current trigger and sets `joy_wait` 6, so the press that led here cannot
			// select anything on the title.
			app.joy_wait = 6;
			app.joyTrg = 0;
			
			app.selOpt = 0;
			app.selOptSta = 0;

			snd_stop( app, 0 );
			snd_stop( app, 1 );
			
			// Battle command images, battle images, map character images and battle voices are all
			// released before the title images load.
			ctl_img_free( app );		//バトルコマンド用画像をメモリから削除
			btl_chr_img_init(app);	//バトル画像をメモリから削除
			map_chr_img_free( app );
			btl_voi_all_release();

			GSYS.game_btl_flg = false;	//念のため
			
			app.fldNum = -1;
			app.plaNum = -1;
			
			app.startGameTime = app.suspendTime = 0;
			
			app.cur_col = 0;
			
			app.clr_save_flg = 0;
			
			//icade関連の初期化
			if( icade_btn_data_init_chk() ){
				icade_btn_data_init( );
			}
			icade_joy_data_work_set();
			
			// Requires 256*1200 = 307200 bytes free. On failure `err_code` 2 is set and this phase
			// repeats next frame.
			if( check_free_size( app, 256*1200 ) == 0 ){
				
				shared_data.err_code = 2;	//要求ストレージ確認
				return;
			}
			app.keep_data_chk_start = 0;
			
			image_ptn_set_name_png( app, "set", 1, title_new_ptn, 411, 0, KEY_ALL_WORK_IDX );
			
			image_ptn_set_name_png( app, "set", 2, null, -1, 3, KEY_ALL_WORK_IDX );
			image_ptn_set_name_png( app, "set", 3, null, -1, 10, KEY_ALL_WORK_IDX );
			image_ptn_set_name_png( app, "set", 10, null, -1, 8, KEY_ALL_WORK_IDX );
			
			app.title_bg_cnt = 0;
			app.title_bg_cnt2 = 0;
			app.title_bg_add = 32767;
			app.title_bg_add_hugo = 1;
			
			draw_title_init( app );
			
			app.logo_cnt = 0;
			// The title starts fully black. Phase 7 counts `fade_cnt` down to fade it in.
			app.fade_cnt = 5;
			
			for( int i = 1; i < 7; i ++ ) layer_zoom[ i ] = 1;
			app.bk_layer_zoom = 0;
			app.game_load_flg = 0;
			
			app.kakin_shop_flg = 0;
			app.review_flg = 0;
			app.kakin_jump_flg = 0;
			
			menu_ret_cancel_flg = 0;	//メモリ足りなくてやめて戻って来たフラグ
			
			chr_draw_scale_half_flg = 0;
			back_enable_flg = 1;
			
			cock_half_wait_init( app );
			
			// Collect, wait for finalizers, then continue. Memory freed by finalizers is reclaimed
			// by the next collection.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			
			app.now_loading_type = 0;
			
			app.menu_pos_add_x = 0;
			app.menu_pos_spd_x = 0;
			
			app.soft_key_ret_hide = 0;
			
			app.zukan_jump_flg = 0;
			
			app.kakin_gatya_flg = 0;
			
			menu_work_init();
			goto case 6;
			
		///////////////////////////
		case 6:

			// Builds the title menu state, then falls into phase 7.
			game_q_save_flg = 1;
			game_q_save_data = -1;

			int sel_num = 0;
			int sel_init = 0;
			
			app.ttlDsp = 0;
			app.worpWalk = 0;
			app.mini_map_wait = 0;
			app.mini_map_pos = 255;

			int ihasSysData = 0;
			
			// `save_item_make` fills `sav_tmp_dat`. Any of the five slots with a nonzero first
			// entry enables Load and starts the cursor on it (2).
			save_item_make( app );
			
			for( int i = 0; i < 5; i ++ ){
				if( app.sav_tmp_dat[ i ][ 0 ] != 0 ){
					ihasSysData = 1;
					break;
				}
			}

			// With saves present, `ttlDsp` 1 makes Load selectable and `sel_num` 2 places the list
			// on that entry.
			if( ihasSysData != 0 ){

				app.ttlDsp = 1;

				sel_init = 2;
				sel_num = 2;
			}

			sel_ctrl_init( app, 0, sel_init, 5 );
			
			// A quick save moves the cursor to Continue (1), replacing the Load default.
			if( quick_save_chk( app ) != 0 ){
				app.selNum = 1;	
				sel_num = 1;
			}
			
			if( app.sys_save[ 101 ] != 0 ){
				icade_active = true;
			}else{
				icade_active = false;
			}
			
			icade_key_csr_init();
			
			app.endFlg = 0;
			
			app.genFlg = 0;
			app.genCnt = 0;
			
			app.sftKeyChg = 0;

			app.sftKeyChg2 = 0;

			app.taiken_save_flg = 0;

			app.efe_wait_pha = 0;
			app.efe_wait_worp_x = -1;
			
			app.debComIdx = 0;
			
			app.bk_bgm = 0;
			app.bk_gamPha = 6;

			app.gamPha = 7;
			
			app.keep_data_chk_start = 0;//装備チェック

			shared_data.sys_window_flg = 16;
			shared_data.key_spr_not_draw = 1;

			app.menu_act_time = 0;
			
			gctrl_game_init( app );

			app.review_flg = 0;
			
			movie_loop_cnt = Time.realtimeSinceStartup;
			
			app.mnuFlg = 0;
			app.efe_end_next_pha = 0;

			// The side list holds entries 0 to 5 when a quick save exists, or 0, 2, 3, 4, 5 when
			// none does. A nonzero `crack_flg` shortens either list by one, dropping its last
			// entry.
			if( quick_save_chk( app ) != 0 ){
				for( int i = 0; i < 6; i ++ ){
					app.have_item_list[ i ] = ( short )i;
				}
				app.have_item_list_max = 6;
				if( shared_data.crack_flg != 0 ) app.have_item_list_max --;
			}else{
				app.have_item_list[ 0 ] = 0;
				app.have_item_list[ 1 ] = 2;
				app.have_item_list[ 2 ] = 3;
				app.have_item_list[ 3 ] = 4;
				app.have_item_list[ 4 ] = 5;
				
				app.have_item_list_max = 5;

				if( sel_num != 0 ){
					sel_num = 1;
				}

				if( shared_data.crack_flg != 0 ) app.have_item_list_max --;
			}

			app.itemIdxSta = 0;
			app.itemIdx = 0;
			// Without a quick save, a nonzero `sel_num` becomes 1 before this call, and the call
			// receives `sel_num-2`. For example, saves present but no quick save give 2, then 1,
			// then -1.
			dram_roll_init( 0, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, sel_num - 2, 2 );
			
			daily_bonus_flg = 0;
			goto case 7;
			
		///////////////////////////
		case 7:
		
			// -1 means not checked yet. The quick save is checked once, and the result stays until
			// phase 2 or 5 sets -1 again.
			if( game_q_save_data == -1 ){
				
				game_q_save_data = 0;
				
				if( quick_save_chk( app ) != 0 ){
					game_q_save_data = 1;
				}
			}
			
			shared_data.enable_vol = 1;
			// Clears the battle and title return markers every title frame.
			app.btl_jump = app.title_jump = 0;

			app.kakin_jump_flg = 0;

			app.sync_time = 90;
			bgm_req( app, 0 );

			
			app.selNum = icade_key_csr_get( app.selNum );
			__setColor( app, 0x0c0037 );
			draw_title( app );
			i3d_flush( app );
			
			__setColor( app, 0xffff00 );
			setHutiColor( app, 0 );

			int alpha = 0;
			int win_w, win_h, win_x, win_y;
			
			// `logo_cnt` -1 means the menu is showing. Any other value shows a tap-anywhere
			// screen, where select switches to the menu. `alpha` 1 blocks menu input on that
			// frame.
			if( app.logo_cnt == -1 ){
				
				if( japan ){
					
					// A nonzero `crack_flg` hides the review button and moves help and option to x
					// 207 and 527 instead of 39 and 359.
					if( shared_data.crack_flg == 0 ){
						
						draw_ptn_key( app, "ＨＥＬＰ", 39, 514, 15, 4, app.selNum );
						draw_ptn_key( app, "ＯＰＴＩＯＮ", 359, 514, 17, 3, app.selNum );
						draw_ptn_key( app, "ＲＥＶＩＥＷ", 679, 514, 19, 5, app.selNum );
						
					}else{
						
						draw_ptn_key( app, "ＨＥＬＰ", 207, 515, 15, 4, app.selNum );
						draw_ptn_key( app, "ＯＰＴＩＯＮ", 527, 515, 17, 3, app.selNum );
						
					}
					
				}else{
					
					if( shared_data.crack_flg == 0 ){
						
						draw_ptn_key( app, "Help", 39, 514, 15, 4, app.selNum );
						draw_ptn_key( app, "Option", 359, 514, 17, 3, app.selNum );
						draw_ptn_key( app, "Review", 679, 514, 19, 5, app.selNum );
						
					}else{
						
						draw_ptn_key( app, "Help", 207, 515, 15, 4, app.selNum );
						draw_ptn_key( app, "Option", 527, 515, 17, 3, app.selNum );
						
					}
					
				}
				
				if( japan ){
					
					// The last argument 1 greys a button: Continue when no quick save exists and
					// Load when no save slot is used.
					draw_ptn_key2( app, "ＣＯＵＮＴＩＮＵＥ", 39, 395, 26, 1, app.selNum, ( game_q_save_data != 0 ) ? 0 : 1 );
					
					draw_ptn_key( app, "ＮＥＷ　ＧＡＭＥ", 359, 395, 14, 0, app.selNum );
					
					draw_ptn_key2( app, "ＬＯＡＤ　ＧＡＭＥ", 679, 395, 16, 2, app.selNum, ( app.ttlDsp != 0 ) ? 0 : 1 );
					
				}else{
					
					draw_ptn_key2( app, "Continue", 39, 395, 26, 1, app.selNum, ( game_q_save_data != 0 ) ? 0 : 1 );
					
					draw_ptn_key( app, "New Game", 359, 395, 14, 0, app.selNum );
					
					draw_ptn_key2( app, "Load Game", 679, 395, 16, 2, app.selNum, ( app.ttlDsp != 0 ) ? 0 : 1 );
					
				}
				
				// The news window runs only once the fade-in has finished.
				if( app.fade_cnt == 0 ){
					news_window_ctrl();
				}
				
				// The contact button, 220x40, is anchored to the top-right edge of the screen. It
				// only appears after `otoiawase_wait` has run out, and until then input is
				// discarded every frame.
				if( otoiawase_wait == 0 ){
					
					win_w = 220;
					win_h = 40;
					win_x = screen_ofx + ( GAME_WIDTH - (win_w+ 4+15) );
					win_y = 2 - screen_ofy;
						
					int img_st = 8;
					
					int cx = 0;
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					
					// Highlighted only when the cursor is on 6 and `sys_save[31]` is nonzero.
					// Entry 7 (the top-left button) uses the same rule.
					if( app.selNum == 6 && app.sys_save[ 31 ] != 0 ){
						img_st = 16392;
						cx = 4;
						__setColor( app, 0xffff00 );
					}
					
					sys_key_req_num_tag( 6, 1 );
					draw_win_cur_area( app, win_x, win_y, win_w, win_h, img_st, cx, 100, KEY_LADDER );
					
					setFont( 0, 18 );
					
					if( japan ){
						drawString_sub( app, "攻略／お問い合わせ", win_x + win_w/2, win_y + ( win_h - font_size )/2, 9 );
					}else{
						drawString_sub( app, "Help/Contact", win_x + win_w/2, win_y + ( win_h - font_size )/2, 9 );
					}
					
					setFont( 0, 24 );
					
				}else{
					otoiawase_wait --;
					app.joyTrg = 0;
				}
						
					
				win_w = 180;
				win_h = 40;
				win_x = 19 - screen_ofx;
				win_y = 2 - screen_ofy;
				
				__setColor( app, 0xffffff );
				setShadowColor( app, 0 );
				
				int alpha2 = 100;
				
				if( app.selNum == 7 && app.sys_save[ 31 ] != 0 ){
					alpha2 = icade_col_par_get();
					__setColor( app, 0xffff00 );
				}
					
				sys_key_req_num_tag( 7, 1 );
				
				SprReqSub( shared_data.all_img[ 10 ],
					win_x, win_y, -1, -1, -1, -1,
					0, 0,
					100, 100,
					0, -1, 0, 100, alpha2 );
					
				// The touch area for the top-left button is 150 wide.
				sys_key_req( 25, win_x, win_y, (150), KEY_DIR_ANA_ALL, 1,2 );

			} else {

				// Marks the pre-menu state, so the selection code below ignores input on this
				// frame.
				alpha = 1;

				sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2 );

				if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ){
					app.logo_cnt = -1;
				}
			}
			
			int title_sel_flg = 0;
			
			// Menu input counts while no menu animation is running, and either `endFlg` is set, or
			// a trigger arrives after the fade with the menu shown. A pending daily bonus blocks
			// it all.
			if( app.menu_act_time == 0 ){

				if( app.endFlg != 0 || ( ( app.joyTrg & 68141056L ) != 0  && app.fade_cnt == 0 && alpha == 0 ) ){

					if( daily_bonus_flg == 0 ){
						
						title_sel_flg = 1;
						
						// `se_chg` 0 means run the choice, 1 means only move the cursor with a
						// sound, and 2 means do nothing (a greyed Load or Continue). A key press
						// on an unselected item gives 1, so it needs a second press. In touch mode
						// the 1 becomes 0, so one tap acts.
						int se_chg = 0;
						
						if( ( app.joyTrg & _KEY_DIR_0 ) != 0 ){
							if( app.selNum != 0 ){
								app.selNum = 0;
								shared_data._selNum = 0;
								se_chg = 1;
							}
						}else if( ( app.joyTrg & _KEY_DIR_1 ) != 0 ){
							if( app.selNum != 4 ){
								app.selNum = 4;
								shared_data._selNum = 4;
								se_chg = 1;
							}
						}else if( ( app.joyTrg & _KEY_DIR_2 ) != 0 ){
							if( app.selNum != 2 ){
								app.selNum = 2;
								shared_data._selNum = 2;
								se_chg = 1;
							}
							
							//ロードのみの場合は、セーブしたものがなければＳＥ変更だけ
							if( app.ttlDsp == 0 ){
								se_chg = 2;
							}
							
						}else if( ( app.joyTrg & _KEY_DIR_3 ) != 0 ){
							if( app.selNum != 3 ){
								app.selNum = 3;
								shared_data._selNum = 3;
								se_chg = 1;
							}
						}else if( ( app.joyTrg & _KEY_DIR_5 ) != 0 ){
							if( app.selNum != 5 ){
								app.selNum = 5;
								shared_data._selNum = 5;
								se_chg = 1;
							}
						}else if( ( app.joyTrg & 67108864L ) != 0 ){
							if( app.selNum != 1 ){
								app.selNum = 1;
								shared_data._selNum = 1;
								se_chg = 1;
							}
							
							//コンテニューのみの場合は、セーブしたものがなければＳＥ変更だけ
							if( game_q_save_data == 0 ){
								se_chg = 2;
							}
						}
						
						if( touch_mode != 0 && se_chg == 1 ){
							se_chg = 0;
						}
					
						if( se_chg == 0 ){
							
							news_window_release();
						
							_setSoftLabel( app, 1, "" );
							app.sftKeyChg2 = -1;
							app.sftKeyNum2 = 0;
							
							_setSoftLabel( app, 0, "" );
							app.sftKeyChg = -1;
							app.sftKeyNum = 0;
							
							app.joy_wait = 2;
							
							snd_req_sub( app, 22, 1 );
							
							app.continue_flg = 0;
							app.con_mst_flg = 0;
							app.worpFlg = 0;
							app.efe_draw_flg = 0;
							
							// Continue: stops sound, frees the title images and loads quick-save
							// slot 3. `scr_hensu[90]` 1 becomes 0 and 3 becomes 2. Returning
							// straight away skips the rest of the title frame.
							if( app.selNum == 1 ){
							
								bgm_stop( app );
								snd_stop( app, 0 );
								
								image_delete( app, 1 );
								image_delete( app, 2 );
								image_delete( app, 9 );
								image_delete( app, 3 );
								image_delete( app, 10 );
								
								game_load( app, 3 );
								
								if( app.scr_hensu[ 90 ] == 1 ){
									app.scr_hensu[ 90 ] = 0;
								}else if( app.scr_hensu[ 90 ] == 3 ){
									app.scr_hensu[ 90 ] = 2;
								}
								
								app.not_flip_cnt = 2;
								
								return;
								
							}else{
								
								// Option, help, load and review each set their phase and menu
								// group. `title_jump` 1 marks that the screen was opened from the
								// title.
								if( app.selNum == 3 ){	//option
									
									app.sftKeyChg = 0;

									app.selOpt = 0;
									app.selOptSta = 0;
									
									app.gamPha = 17;
									
									app.selMnu = 8;
									
									app.title_jump = 1;

									app.selSys = app.selGrp = 4;
									
								}else if( app.selNum == 4 ){	//help
									
									app.help_idx = app.help_sub_idx = 0;
									app.help_idx_sta = 0;
									
									app.sftKeyChg = 0;

									app.selMnu = 8;

									app.gamPha = 14;
									
									app.title_jump = 1;

									app.selSys = app.selGrp = 3;
									
								}else if( app.selNum == 2 ){	//load
								
									app.gamPha = 20;

									app.selMnu = 8;
									
									app.title_jump = 1;
									
									app.selSys = app.selGrp = 1;
									
								}else if( app.selNum == 5 ){	//review
									
									app.gamPha = 80;
									app.title_jump = 1;
									
                                    analytics_send_idx( app, KEY_DIR_ANA_ALL2, 1 );
									
								}else{	//new game and more
									
									// New Game goes to difficulty selection with the cursor on
									// Normal (1).
									app.gamPha = 57;
									
									app.sftKeyChg = 3;
									
									icade_key_csr_init();
									
									sel_ctrl_init( app, 1, 1, 2 );
								}
							}
							
						}else if( se_chg == 1 ){
							snd_req_sub( app, 21, 1 );
						}
						
					}
				}
			}
			
			// When no title choice was taken, the contact button (106) and the Facebook button
			// (100) are checked, by trigger or by select on cursor 6 or 7.
			if( title_sel_flg == 0 ){
				
				if( app.fade_cnt == 0 ){
					
					if( app.gamPha == 7 ){
						
						if( ( app.joyTrg & 16777216L ) != 0 || ( app.selNum == 6 && ( app.joyTrg & _KEY_DIR_SELECT ) != 0 && daily_bonus_flg == 0 ) ){
							snd_req_sub( app, 22, 1 );
							app.gamPha = 106;
						}else if( ( app.joyTrg & 33554432L ) != 0 || ( app.selNum == 7 && ( app.joyTrg & _KEY_DIR_SELECT ) != 0 && daily_bonus_flg == 0 ) ){
							snd_req_sub( app, 22, 1 );
							
							app.gamPha = 100;
							
                            analytics_send_idx( app, KEY_DIR_ALL, 1 );
						}
					}
					
					snd_on_off_chk( app );
				}

				// A positive `fade_cnt` counts down from black, with alpha 255*fade_cnt/5. A
				// negative one counts up toward zero, with alpha 255*(5+fade_cnt)/5, so -4 gives
				// 51.
				if( app.fade_cnt != 0 ){
					
					if( app.fade_cnt > 0 ){
						
						//タイトルから戻って来たら復活してしまうための対応
						str_canvas_flush();
						
						fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (app.fade_cnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
						i3d_flush( app );
						app.fade_cnt--;
					} else {

						str_canvas_flush();
						
						fillRectRGB( 0, 0, GAME_WIDTH, GAME_HEIGHT, 0x000000 | ((((int)(255.0f * (5 + app.fade_cnt) / 5.0 )) & 0xff) << 24 ), 0, 1 );
						i3d_flush( app );
						app.fade_cnt++;

						if( app.fade_cnt == 0 ){
							app.fade_cnt = 9999;
						}
					}
				}
			}
			
			// While a menu animation is running, the title menu back layer is drawn and finished
			// every frame.
			if( app.menu_act_time != 0 ){
				title_menu_back( app );
				title_menu_back_end( app );
			}
			
			break;
			
		///////////////////////////
		case 57:	//new game and more
		
			// Difficulty screen: four 202x72 buttons at x 30, 255, 480 and 705 register touch keys
			// 14 to 17.
			bgm_req( app, 0 );
			
			app.selNum = icade_key_csr_get( app.selNum );
			
			__setColor( app, 0x0c0037 );
			draw_title( app );
			
			if( japan ){
				draw_ptn_key_sub( app, "ＥＡＳＹ", 30, 385, 202, 72, 14, 0, app.selNum, 0 );
				draw_ptn_key_sub( app, "ＮＯＲＭＡＬ", 255, 385, 202, 72, 15, 1, app.selNum, 0 );
				draw_ptn_key_sub( app, "ＨＡＲＤ", 480, 385, 202, 72, 16, 2, app.selNum, 0 );
				draw_ptn_key_sub( app, "ＨＥＬＬ", 705, 385, 202, 72, 17, 3, app.selNum, 0 );
			}else{
				draw_ptn_key_sub( app, "Easy", 30, 385, 202, 72, 14, 0, app.selNum, 0 );
				draw_ptn_key_sub( app, "Normal", 255, 385, 202, 72, 15, 1, app.selNum, 0 );
				draw_ptn_key_sub( app, "Hard", 480, 385, 202, 72, 16, 2, app.selNum, 0 );
				draw_ptn_key_sub( app, "Expert", 705, 385, 202, 72, 17, 3, app.selNum, 0 );
			}

			fillRectRGB( -screen_ofx, 480+screen_ofy, screen_width, 160, -872415232, -1, 1 );
			
			if( japan ){
				__setColor( app, 0xfff726 );
				drawStringCenter( "難易度を選択してください。", GAME_WIDTH/2, 490+screen_ofy );
				
				__setColor( app, 0xffffff );
				drawStringCenter( "ＥＡＳＹ: 初心者向けで、敵が弱めです。", GAME_WIDTH/2, 520+screen_ofy );
				drawStringCenter( "ＮＯＲＭＡＬ: 敵の強さがバランス良く設定されています。", GAME_WIDTH/2, 550+screen_ofy );
				__setColor( app, 0xff8899 );
				drawStringCenter( "ＨＡＲＤ: 敵が強く、獲得経験値なども少し高めです。", GAME_WIDTH/2, 580+screen_ofy );
				__setColor( app, 0xff3344 );
				drawStringCenter( "ＨＥＬＬ: 上級者向けでとても敵が強く、獲得経験値なども高いです。", GAME_WIDTH/2, 610+screen_ofy );
			}else{
				__setColor( app, 0xfff726 );
				drawStringCenter( "Please select a difficulty.", GAME_WIDTH/2, 490+screen_ofy );
				
				__setColor( app, 0xffffff );
				drawStringCenter( "Easy: This mode is for players new to the RPG genre.", GAME_WIDTH/2, 520+screen_ofy );
				drawStringCenter( "Normal: This mode provides a good balance and challenge.", GAME_WIDTH/2, 550+screen_ofy );
				__setColor( app, 0xff8899 );
				drawStringCenter( "Hard: This mode increases enemy strength, but also the rewards.", GAME_WIDTH/2, 580+screen_ofy );
				__setColor( app, 0xff3344 );
				drawStringCenter( "Expert: This mode is not for the faint of heart.", GAME_WIDTH/2, 610+screen_ofy );
			}
			
			// The same commit rule as the title: a key press selects first and acts on a second
			// press, and in touch mode one tap acts.
			if( ( app.joyTrg & 245760L ) != 0 ){
				
				int se_chg = 0;
					
				if( ( app.joyTrg & _KEY_DIR_0 ) != 0 ){
					if( app.selNum != 0 ){
						app.selNum = 0;
						shared_data._selNum = 0;
						se_chg = 1;
					}
				}else if( ( app.joyTrg & _KEY_DIR_1 ) != 0 ){
					if( app.selNum != 1 ){
						app.selNum = 1;
						shared_data._selNum = 1;
						se_chg = 1;
					}
				}else if( ( app.joyTrg & _KEY_DIR_2 ) != 0 ){
					if( app.selNum != 2 ){
						app.selNum = 2;
						shared_data._selNum = 2;
						se_chg = 1;
					}
				}else if( ( app.joyTrg & _KEY_DIR_3 ) != 0 ){
					if( app.selNum != 3 ){
						app.selNum = 3;
						shared_data._selNum = 3;
						se_chg = 1;
					}
				}
				
				if( touch_mode != 0 && se_chg == 1 ){
					se_chg = 0;
				}
				
				if( se_chg == 0 ){
					
					//通常ゲーム開始処理
					
					snd_req_sub( app, 22, 1 );
					
					snd_stop( app, 0 );
					
					image_delete( app, 1 );
					
					app.sync_time = KEY_DIR_ALL;
					image_delete( app, 2 );
					image_delete( app, 9 );
					image_delete( app, 3 );
					image_delete( app, 10 );
					
					__setColor( app, 0x000000 );
					_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );

					// The game data is reset before the difficulty (0 to 3) is written to
					// `scr_flg[140]` and copied into `sys_save[25]`, which is saved before the
					// analytics event.
					game_data_init( app );
					//セーブの読み込み初期化後に保存
				 	app.scr_flg[ 140 ] = ( sbyte )app.selNum;
					app.sys_save[ 25 ] = app.scr_flg[ 140 ];
					
					data_idx_save( app, app.sys_save, 0, 0, 256 );

					analytics_gameLV_change( app, app.selNum, 0, 0 );

					app.map_name_idx = app.scr_hensu[ 260 ];
					app.map_name_cancel = 0;
					app.battle_flg = false;
					app.jskl_set_flg = false;
					
					app.sftKeyChg = 0;

					app.gamPha = 11;
					app.genCnt = 0;
					app.genFlg = 0;
					// The player sprite pattern comes from the first party member,
					// `scr_hensu[269]`. Play time starts counting from this moment.
					app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);
					
					app.startGameTime = currentTimeMillis();
					app.suspendTime = 0;
					
					msg_rireki_init( app );
					
				}else if( se_chg == 1 ){
				
					snd_req_sub( app, 21, 1 );
				}
			}else if( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ){

				// The first soft key returns to the title initialisation (phase 6), which rebuilds
				// the title menu state.
				snd_req_sub( app, 22, 1 );
				
				app.gamPha = 6;
				app.sftKeyChg = 0;
			}
			
			cock_waku_draw(app,0);
			
			break;
			
		///////////////////////////
		case 42:	//prologue
		
			// Opens the prologue with `proPha` 1.
			app.gamPha = 43;
			app.proPha = 1;
			goto case 43;
			
		///////////////////////////
		case 43:
			
			// `draw_pos_bai_flg` is cleared for the prologue and restored at the end of the case,
			// so other phases keep their setting.
			int bai = draw_pos_bai_flg;
			draw_pos_bai_flg = 0;

			snd_on_off_chk( app );
			
			
			__setColor( app, 0x0c063a );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2 );
			
			// Holding select fast-forwards: `genCnt` rises by 8 per frame instead of 1.
			if( ( app.joy & _KEY_DIR_SELECT ) != 0 || ( app.joyPad & _KEY_DIR_SELECT ) != 0 ){
				app.genCnt += 8;
				
			}else{
				app.genCnt++;
			}
			
			switch( app.proPha ){
				
			// Starts the prologue music and effect 13, then shows the effect over the background.
			case 0:
				
				bgm_req( app, 8 );
				
				app.proPha = 5;
				
				app.pro_fill_ht = 40;
				efe_set( app, 13, 10, 0, 0, 0 );
				goto case 5;
			
			///////////////////////////	
			case 5:
				
				SprReqSubF( shared_data.all_img[ 1 ],
					-88, -64, -1, -1, -1, -1,
					0,0,
					1136.0f/Iget_image_width( 1 ), 768.0f/Iget_image_height( 1 ),
					0, -1, 0, 100,100 );
					
				disp_efe_ctrl( app );
				
				// Bit 0x80 of `efe_draw_flg` marks the effect as finished. The text scroll then
				// starts with `pro_str_idx` -9, so the first lines come in from below the view.
				if( ( app.efe_draw_flg & 0x80 ) != 0 ){
					app.genCnt = 0;
					app.pro_str_idx = -9;
					app.proPha = 6;
				}else{
					efe_draw( app );
				}
				break;
			///////////////////////////
			case 6:

				SprReqSubF( shared_data.all_img[ 1 ],
					-88, -64, -1, -1, -1, -1,
					0,0,
					1136.0f/Iget_image_width( 1 ), 768.0f/Iget_image_height( 1 ),
					0, -1, 0, 100,100 );

				setClipPush(  );
				setClip( 0, 115, GAME_WIDTH, 429 );
				
				// The top line index rises each time `genCnt` passes (idx+10)*26. With idx -9, the
				// first step is at 26, the next at 52, and so on.
				if( app.genCnt >= ( app.pro_str_idx + 10 )*26 ){
					app.pro_str_idx ++;
				}
					
				// Nine rows are drawn inside the 115 to 544 clip. Rows outside the text array are
				// skipped. The y position is (USER_KEY_BUTTON_MAX+i*26-genCnt%26)*2, so rows slide
				// up 2 pixels per count.
				for( int i = 0; i < 9; i ++ ){
					if( ( i + app.pro_str_idx ) < 0 || ( i + app.pro_str_idx ) >= prologue2_str.Length ) continue;
						
					// Element 0 of each entry is a decimal index into `col_tbl`, and element 1 is
					// the text.
					int col = int.Parse( prologue2_str[ ( i + app.pro_str_idx ) ][0] );
					__setColor( app, col_tbl[col] );
					drawString_sub( app, prologue2_str[ ( i + app.pro_str_idx ) ][1], GAME_WIDTH/2, ( USER_KEY_BUTTON_MAX+i*26 - ((app.genCnt)%26) )*2, 1 );
				}
				
				setClipPop();
				
				// Ends (length+8)*26+30 counts after the scroll starts and starts effect 14.
				if( app.genCnt > ( prologue2_str.Length + 8 )*26 + 30 ){
					
					app.proPha = 7;
					efe_set( app, 14, 10, 0, 0, 0 );
					
				}
				break;
			///////////////////////////
			case 7:
			
				SprReqSubF( shared_data.all_img[ 1 ],
					-88, -64, -1, -1, -1, -1,
					0,0,
					1136.0f/Iget_image_width( 1 ), 768.0f/Iget_image_height( 1 ),
					0, -1, 0, 100,100 );

				disp_efe_ctrl( app );
				
				if( ( app.efe_draw_flg & 0x80 ) != 0 ){
					__setColor( app, 0x000000 );
					_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
					
					image_delete( app, 1 );

					// `scr_hensu[90]` 0 goes to the New Game+ explanation pages (44). Any other
					// value goes straight to the map (phase 11) with `scr_flg[60]` set.
					if( app.scr_hensu[ 90 ] == 0 ){
						
						app.gamPha = 44;
						app.credit_idx = 0;

						app.sftKeyChg = 18;
						app.sftKeyChg2 = 0;
					}else{
						
						app.gamPha = 11;
						app.scr_flg[ 60 ] = 1;
						app.scr_hensu[ 88 ] = 99;

						app.map_name_cancel = 1;
					}
					
				
					app.efe_draw_flg = 0;
					snd_stop( app, 0 );
					app.sftKeyChg = 0;

				}else{
					efe_draw( app );
				}
				break;
			///////////////////////////
			case 8:
				
				// Clears the screen, frees image 1 and goes to the map directly.
				__setColor( app, 0x000000 );
				_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
					
				image_delete( app, 1 );

				app.gamPha = 11;
				app.efe_draw_flg = 0;
				snd_stop( app, 0 );
				app.sftKeyChg = 0;
				break;
			}
			

			draw_pos_bai_flg = bai;
			break;
			
		case 44:	//返して初めから開始画面
		
			// Two explanation pages. Page 0 describes the carried-over content and page 1
			// describes continuing from a clear save. `genCnt` frames must pass before select is
			// accepted (phase 50 sets 30).
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			msg_window_draw2( app, 0-screen_ofx, -screen_ofy, 0, screen_height );
			
			setFont( 0, 24 );
			
			__setColor( app, 0xffffff );
			
			if( app.credit_idx == 0 ){
				if( japan ){
					drawStringCenter( "クリアデータをセーブすると「◆」マークがつきます。", GAME_WIDTH/2, 40 );
					drawStringCenter( "「◆」マークのついたセーブデータをロードし、", GAME_WIDTH/2, 70 );
					drawStringCenter( "「始めから」を選択すると、装備品やアイテム、", GAME_WIDTH/2, 100 );
					drawStringCenter( "スキルなどを引き継ぎ、追加要素が開放された状態の、", GAME_WIDTH/2, 130 );
					drawStringCenter( "強くてＮＥＷ　ＧＡＭＥが始まります。", GAME_WIDTH/2, 160 );
				
					__setColor( app, 0x00ffff );
					drawStringCenter( "■■■強くてＮＥＷ　ＧＡＭＥ追加要素■■■", GAME_WIDTH/2, 220 );
				
					__setColor( app, 0xffffff );
					drawStringCenter( "アッカールの山路、シヤワル関門、クラーガルの闇祠、", GAME_WIDTH/2, 280 );
					drawStringCenter( "ギルド鍛錬場にある封印された扉を開放", GAME_WIDTH/2, 310 );
					drawStringCenter( "新エリア『伝説の下水道、時歪みの塔、忘れられた村』の開放", GAME_WIDTH/2, 370 );
					drawStringCenter( "会話スキップ機能、ＳＨＯＰにアイテムを追加", GAME_WIDTH/2, 430 );
					drawStringCenter( "その他やり込み要素の開放、追加ミニイベントに加え、", GAME_WIDTH/2, 490 );
					drawStringCenter( "ラスボス戦後には新たなストーリー展開が･･", GAME_WIDTH/2, 520 );
					
					drawStringCenter( "セーブデータには「■」マークが付きます。", GAME_WIDTH/2, 580 );
				}else{
					drawStringCenter( "Saving the Clear Data will cause a ◆ mark to appear", GAME_WIDTH/2, 40 );
					drawStringCenter( "next to the Save Data. Loading this Save Data and", GAME_WIDTH/2, 70 );
					drawStringCenter( "selecting New Game+ will allow equipment, items, skills,", GAME_WIDTH/2, 100 );
					drawStringCenter( "etc. to be retained and unlocks various other in-game", GAME_WIDTH/2, 130 );
					drawStringCenter( "content!", GAME_WIDTH/2, 160 );

					__setColor( app, 0x00ffff );
					drawStringCenter( "■■■New Game+ Content■■■", GAME_WIDTH/2, 220 );
					
					__setColor( app, 0xffffff );
					drawStringCenter( "The sealed doors in Akkarl Pass, Shawarl Checkpoint, Cragal", GAME_WIDTH/2, 280 );
					drawStringCenter( "Shrine, and the Training Ground have been opened!", GAME_WIDTH/2, 310 );
					drawStringCenter( "New areas: Legendary Sewer, Timewarp Tower, and Forgotten Village!", GAME_WIDTH/2, 370 );
					drawStringCenter( "Conversation skip function and new items in the online shop.", GAME_WIDTH/2, 430 );
					drawStringCenter( "Extra game content, new mini events, and post game content", GAME_WIDTH/2, 490 );
					drawStringCenter( "following showdown with the last boss.", GAME_WIDTH/2, 520 );
					drawStringCenter( "A ■ mark will appear next to the save data.", GAME_WIDTH/2, 580 );
				}
			}else{
				if( japan ){
					drawStringCenter( "クリア直前の場所から始めたい場合は、", GAME_WIDTH/2, 190 );
					
					drawStringCenter( "「◆」マークのついたセーブデータを", GAME_WIDTH/2, 220 );
					drawStringCenter( "ロードし、「続きから」を選択して下さい。", GAME_WIDTH/2, 250 );

					drawStringCenter( "続きから始め、新たにセーブした場合は、", GAME_WIDTH/2, 310 );
					drawStringCenter( "「◆」マークのないセーブデータになります。", GAME_WIDTH/2, 340 );
					drawStringCenter( "そのセーブデータの内容を引き継ぎたい場合は、", GAME_WIDTH/2, 370 );
					drawStringCenter( "再度クリアし、クリアデータをセーブする", GAME_WIDTH/2, 400 );
					drawStringCenter( "必要がありますので注意して下さい。", GAME_WIDTH/2, 430 );
				
					drawStringCenter( "次のページでクリアデータをセーブします。", GAME_WIDTH/2, 490 );
					
				}else{
					drawStringCenter( "In order to start prior to clearing the game, load the save", GAME_WIDTH/2, 190 );
					
					drawStringCenter( "data with a ◆ mark, and select Continue.", GAME_WIDTH/2, 220 );
					drawStringCenter( "", GAME_WIDTH/2, 250 );

					drawStringCenter( "When saving after continuing, the save data will not have a", GAME_WIDTH/2, 310 );
					drawStringCenter( "◆ next to it.", GAME_WIDTH/2, 340 );
					drawStringCenter( "Be aware when carrying the over the contents of such save data,", GAME_WIDTH/2, 370 );
					drawStringCenter( "it will be necessary to clear the game again and save the", GAME_WIDTH/2, 400 );
					drawStringCenter( "clear data.", GAME_WIDTH/2, 430 );
				
					drawStringCenter( "Clear Data will be saved on the next page.", GAME_WIDTH/2, 490 );

				}
				
			}

			// The arrow bobs 0 to 4 pixels, one step every 4 frames.
			draw_ptn( app, 281, 894+screen_ofx, GAME_HEIGHT/2+screen_ofy+104-12 + ( app.sysTim / 4 ) % 5 );

			sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2 );

			if( app.genCnt > 0 ){
				app.genCnt --;
			}else if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 ){
				
				snd_req_sub( app, 22, 1 );
				
				app.credit_idx ++;
				
				// After the second page, the save screen opens for the clear data. Flags and
				// variables are restored from the `mem_flg` and `mem_hensu` copies first.
				// `sys_save[19]`=1 is saved.
				if( app.credit_idx == 2 ){
					
					app.gamPha = 24;
					app.clr_save_flg = 1;
					app.title_jump = 1;
					
					for( int i = 0; i < 2000; i ++ ) app.scr_flg[ i ] = app.mem_flg[ i ];
					for( int i = 0; i < 4000; i ++ ) app.scr_hensu[ i ] = app.mem_hensu[ i ];
					
					app.sys_save[ 19 ] = 1;
					data_idx_save( app, app.sys_save, 0, 0, 256 );
					app.sftKeyChg = 9;
				}
			}
			
			break;
			
		///////////////////////////
		case 20:
		
			// Load screen. `menu_load_ctrl` may change the phase, so drawing below happens only
			// while the phase is still 21.
			menu_load_init( app );
			goto case 21;
			
		///////////////////////////
		case 21:
			
			draw_title( app );
			menu_load_ctrl( app );
			
			if( app.gamPha == 21 ){
				title_menu_back( app );
				
				// The load window is drawn while the menu is animating or has not been marked
				// finished.
				if( app.menu_act_time != 0 || app.title_menu_end_flg == 0 ){
					menu_load_draw( app );
				}
				
				title_menu_back_end( app );
				
				if( app.title_jump != 0 ){
					cock_waku_draw( app, 0 );
				}
			}
			
			break;
		///////////////////////////
		case 24:
		
			// Save screen, with the same control-then-draw pattern as the load screen.
			menu_save_init( app );
			goto case 25;
			
		///////////////////////////
		case 25:
			
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			menu_save_ctrl( app );
			
			if( app.gamPha == 25 ){
				title_menu_back( app );
				
				if( app.menu_act_time != 0 || app.title_menu_end_flg == 0 ){
					menu_save_draw( app );
				}
				
				title_menu_back_end( app );
				
				// The frame is drawn when the screen was reached from the title, from the
				// clear-save pages, or from the trial save.
				if( app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0 ){
					cock_waku_draw( app, 0 );
				}
			}
			
			break;
			
		///////////////////////////
		case 11:
			
			// Map entry: all battle and map resources are released, then staged loader mode 2 runs
			// with the loading screen while phase 12 waits.
			ctl_img_free(app);		//バトルコマンド用画像をメモリから削除
			btl_chr_img_init(app);	//バトル画像をメモリから削除
			btl_voi_all_release();
			map_chr_img_free( app );
			
			image_delete( app, KEY_DIR_ANA_ALL );
			image_delete( app, KEY_DIR_ANA_ALL2 );
			image_delete( app, 57 );
			
			image_delete( app, 11 );
			image_delete( app, KEY_DIR_MOVE );
			
			// On a continue that is not from the prologue, `worpWalk` is cleared and
			// `efe_wait_pha` is set to 2.
			if( app.continue_flg != 0 && app.scr_flg[60] == 0 ){
				
				app.worpWalk = 0;
				app.efe_wait_pha = 2;
			}
			
			app.get_res_mode = 2;
			app.get_res_mode_idx = 0;
			app.draw_gage_len = 0;
			
			app.gamPha = 12;
			app.sftKeyChg = 0;
			app.bk_sftKeyChg2 = app.bk_sftKeyChg = -1;
			
			app.niku_reset_cancel_flg = 0;
			
			shared_data.key_spr_not_draw = 0;
			app.sub_cock_draw_cancel_flg = 0;
			
			app.game_load_flg = 0;
			layer_zoom[ 1 ] = 1;
			
			// Unload is requested, then the heap is collected twice around the finalizer wait.
			GSYS.res_unload_req_flg = 1;
			
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			
			System.GC.Collect();

			key_buf_clear(  );
			
			if( app.scr_flg[ 101 ] == 2 ){
				__setColor( app, 0xffffff );
			}else{
				__setColor( app, 0x000000 );
			}
			
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			// Coroutine request 1 starts the map load. Phase 12 waits until both `coroutine_pha`
			// and `coroutine_make_flg` are back to 0.
			coroutine_make_flg = 1;
			
			// An interstitial is requested unless `scr_flg[178]` is set.
			if( app.scr_flg[178] == 0 ){
				interstitial_req( app, -1 );
			}
			
			break;

		///////////////////////////
		case 12:

			// Draws the loading background and indicator each frame, with the same `scr_flg[101]`
			// colour rule as the staged loader.
			layer_zoom[1] = 1;
			
			if( app.scr_flg[ 101 ] == 2 ){
				__setColor( app, 0xffffff );
			}else{
				__setColor( app, 0x000000 );
			}
			
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			if( app.scr_flg[ 101 ] == 0 ){
				draw_now_loading( app, app.sysTim, icade_col_par_get() );
			}
			
			// Once the coroutine has finished, route control and zoom targets are reset and the
			// map (13) begins. The weapon data check runs before the first map frame.
			if( coroutine_pha == 0 && coroutine_make_flg == 0 ){

				GSYS.route_ctrl_init( 1 );
				
				zoom_tx = zoom_ty = -1;
				
				app.gamPha = 13;
				app.scr_flg[ 28 ] = 16;
				app.scr_flg[ 63 ] = 0;
				app.now_loading_type = 0;
				cel_move_cnt = 4;
				
				// The table reference is pointed back at the base table.
				nuru_chk_tbl = nuru_chk_tbl_base;
				
				map_bgm_req_set( app );
				
				//武器エラーチェック
				wep_work_err_chk( app );
				
				ad_banner_request_cancel = 1;
			}
			
			shared_data.sys_window_flg = 16;
			
			break;
		
		///////////////////////////
		case 32:
		
			// Battle setup, with route control, zoom targets and the queued move cleared so that
			// movement does not carry over.
			pha_btl_ini( app );
		
			GSYS.route_ctrl_init( 1 );
				
			zoom_tx = zoom_ty = -1;
			
			ply_next_pos_init( app );
			
			break;
		///////////////////////////
		case 49:	//通常バトルリトライ用
			pha_btl_retry_ini( app );
			break;
			
		///////////////////////////
		case 33:
			pha_btl_ini_map( app );
			break;
		///////////////////////////
		case 52:
			pha_btl_ini_map2( app );
			break;
			
		///////////////////////////
		case 75:
		
			// Loads font set 16 and shows the loading screen for six frames, counted in
			// `ply_fbx_load_idx`, before battle setup 2.
			char_font_set( app, 16 );
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			draw_now_loading( app, app.sysTim, icade_col_par_get() );
		
			app.ply_fbx_load_idx ++;
			
			if( app.ply_fbx_load_idx >= 6 ){
				app.gamPha = 76;
				app.ply_fbx_load_idx = 0;
			}
			
			break;
			
		case 76:
			pha_btl_ini2( app );
			break;
		
		case 77:
			pha_btl_ini3( app );
			break;
			
		///////////////////////////
		case 34:
			pha_btl( app );
			break;
        ///////////////////////////
		case 13:

            // Map loop. `player_move_flg` is cleared each frame before the script runs and is read
            // at the end for the idle counter.
            player_move_flg = 0;
			
			shared_data.sys_window_flg |= 16;
			snd_on_off_chk( app );
			
			app.sync_time = KEY_DIR_ALL;
			
			// While the message history is shown, the script does not run. Only the message draw
			// flags are updated, and those bits are cleared while a blocking effect or request is
			// active, unless `mov_next_flg` is set.
			if ( app.rireki_disp_flg != 0 ){
				
				app.cptDrw |= app.msgFlg;
				
				if( ( app.efe_draw_flg & 0x7f ) == 2 || ( app.efe_draw_flg & 0x7f ) == 3 || ( app.efe_draw_flg & 0x7f ) == 1 || ( shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX ) ){
					if( !app.mov_next_flg ){
						app.cptDrw &= ( ~0x208 );
					}
				}
				
				//ダメージ表示で文字が消される時に消えちゃうのを防ぐ
				if( app.scr_msg_wait == 2 ){
					
					// A nonzero `uin_cnt` is copied to `uin_cnt_copy` before being zeroed, so the
					// value survives the damage display.
					if( app.uin_cnt > 0 ){
						
						app.uin_cnt_copy = app.uin_cnt;
					}
					
					app.uin_cnt = 0;
				}

				//移動アイコンの復帰対策
				if( app.scr_msg_wait == 3 || app.scr_msg_wait == 4 ){	
					cptDraw_clr( app, app.bup_not_clr );
				}
				
			}else{

				// Route movement runs only with the script unlocked, no message wait, no effect
				// running (0 or finished), and no menu. Every other case resets the route and the
				// queued position, so walking does not resume afterward.
				if( !Scr_lock_chk( app ) && app.scr_msg_wait == 0 ){
					
					if( app.efe_draw_flg == 0 || ( app.efe_draw_flg & 0x80 ) != 0 ){
						
						if( app.mnuFlg == 0 ){
							
							GSYS.route_ctrl_exec();
							
							if( app.sys_save[ 31 ] == 0 ){
								app.key_pad_chg_draw = 1;
							}
							
							//恵み回復イベントループの終了
							if( app.heal_auto_pha != 0 ){
								// An active `heal_auto_pha` stops route movement right after it
								// ran.
								GSYS.route_ctrl_init( 1 );
								ply_next_pos_init( app );
									
								zoom_tx = zoom_ty = -1;
							}
							
						}else{
							GSYS.route_ctrl_init( 1 );
							ply_next_pos_init( app );
						}

					}else{
						GSYS.route_ctrl_init( 1 );
						ply_next_pos_init( app );
					}

				}else{
						
					GSYS.route_ctrl_init( 1 );
					ply_next_pos_init( app );
				}
				
				// `run_scr` runs every frame outside history mode. A load triggered from the
				// script sets `game_load_flg`, and the break skips painting that frame.
				run_scr( app );
				
				if( app.game_load_flg != 0 ){
					
					app.game_load_flg = 0;
					
					break;
				}
					
				// `sync_time` is 90 with a menu or the draw bits in 5128, and 60 while the script
				// is locked or waiting. Otherwise the value set at the top of the case stays.
				if( app.mnuFlg != 0 || ( app.cptDrw & 5128 ) != 0 ){
					app.sync_time = 90;
				}else if( Scr_lock_chk( app ) || app.scr_msg_wait != 0 ){
					app.sync_time = 60;
				}
			}
			
			paint_scr( app );
				
			game_end_chk( app );
			
			// `cock_half_wait` climbs to 40 while there is no movement or input direction. Any
			// direction, icade movement or queued position resets it to 0.
			if( player_move_flg == 0 && shared_data.key_deg == -1 && !icade_move_key_on() ){
				if( app.cock_half_wait < 40 ){
					app.cock_half_wait ++;
				}
			}else if( shared_data.key_deg != -1 || icade_move_key_on() || app.ply_next_pos_x >= 0 || app.ply_next_pos_y >= 0 ){
				app.cock_half_wait = 0;
			}
			
			break;
		
		case 47:
			pha_btl_end_ini( app );
			break;
		///////////////////////////
		case 37:
			pha_btl_end( app );
			break;
			
		///////////////////////////
		case 71:	//バトル後、マップへ戻る
		
			// Return from battle: `genCnt` frames of the loading screen come first, then the map
			// characters are restored.
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );

			if( app.genCnt > 0 ){

				app.genCnt --;

				draw_now_loading( app, app.sysTim, icade_col_par_get() );
				
				break;
			}
			
			map_chr_img_set( app, app.scr_hensu[ 299 ] );
			
			// When `map_op_del_flg` is set, the font set depends on whether `scr_hensu[299]` is
			// positive, and the flag is cleared.
			if( app.map_op_del_flg ){
				
				if( app.scr_hensu[ 299 ] <= 0 ){
					char_font_set( app, 32 );
				}else{
					char_font_set( app, USER_KEY_BUTTON_MAX );
				}
				
				app.map_op_del_flg = false;
			}
			
			// `scr_hensu[261]` 2 is reset and starts effect 13 on the map.
			if( app.scr_hensu[ 261 ] == 2 ){
				app.scr_hensu[ 261 ] = 0;
				efe_set( app, 13, 5, 0, 0, 0 );
			}

			// The menu is cleared and the map is marked for redraw. Map phase 13 becomes both the
			// current and the stored phase.
			app.mnuFlg = 0;
			app.selMnu = 0;
			app.map_rewrite_flg = 1;

			app.gamPha = 13;

			app.bk_gamPha = 13;
			shared_data.sys_window_flg &= ~32;
			shared_data.key_spr_not_draw = 0;
			
			// A layer zoom saved before battle is restored and then cleared.
			if( app.bk_layer_zoom != 0 ){
				layer_zoom[1] = app.bk_layer_zoom;
				app.bk_layer_zoom = 0;
				
			}
			
		    key_buf_clear(  );
			
			//戦闘中に使用した分の消費を記録
			if( app.btl_shouhi_agp_num != 0 ){
				
				// Units spent in battle are added to `kakin_hensu` slot 0, saved to record 6 and
				// refreshed, then the pending count is cleared so they are added only once.
				sint_add( app, app.kakin_hensu, 0, app.btl_shouhi_agp_num );
				
				data_idx_save_short( app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length );
				kakin_point_update( app );
				
				app.btl_shouhi_agp_num = 0;
			}
			
			break;
		
		///////////////////////////
		case 38:	//ゲームオーバー

			// Game-over entry: both soft labels are cleared to 0 and the q states are reset before
			// the game-over loop.
			app.gamPha = 39;
			app.genCnt = 0;
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;

			app.q_active = 0;
			app.q_active2 = 0;
			goto case 39;
			
		///////////////////////////
		case 39:
			
			pha_btl_game_over( app );
			
			break;

		///////////////////////////
		case 40:	//ワールドマップ初期化

			// World map entry: label 0 is 3 and label 1 is 0, with the party size and character
			// index reset before the map opens.
			app.gamPha = 41;

			app.sftKeyChg2 = 0;
			app.sftKeyChg = 3;

			app.map_name_pha = 0;
		
			//ロードで来た時のエラーの回避
			if( all_warp_use_chk( app ) == 0 ){
				app.sftKeyChg2 = 0;
			}

			app.player_max = ( sbyte )player_num_get( app );

			app.selCurPos = app.show_chr = 0;
			
			world_map_show_init( app );
			shared_data.key_spr_not_draw = 1;
			
			app.selEqu = 0;
			app.genCnt = 0;
			app.selOpt = 0;
			app.selMnu = 0;
		

			break;
			
		///////////////////////////
		case 41:
			
			app.sync_time = 90;
			
			snd_on_off_chk( app );
			
			// Runs the counter for each event character, skipping empty slots and those with the
			// `KEY_DIR_SHARP` bits set.
			for( int i = 0; i < app.eveChrCnt; i ++ ){
				
				if( app.gchr_flg[ i ] == 0 || ( app.gchr_flg[ i ] & KEY_DIR_SHARP ) != 0 ) continue;
				
				gchr_cnt_ctrl( app, i );
			}
			
			paint_scr( app );

			world_map_show( app );
			
			cock_waku_draw(app, 0);
			
			// With no effect running, the first soft key starts effect 14. The phase stored in
			// `bk_gamPha` becomes the target, and the effect then runs every frame.
			if( app.efe_draw_flg == 0 ){
				if( ( app.joyTrg & ( _KEY_DIR_SOFT1 ) ) != 0 ){
					
					snd_req_sub( app, 22, 1 );
				
					efe_set( app, 14, 5, 0, 0, 0 );
					app.efe_end_next_pha = ( short )app.bk_gamPha;
					
					app.sync_time = KEY_DIR_ALL;
				}
			}else{
				
				disp_efe_ctrl( app );
				
				// A negative `efe_end_next_pha` signals the exit. Image 1 is freed and the menu
				// indices and labels are reset. The bottom of the method turns -1 back into 0.
				if( app.efe_end_next_pha < 0 ){
					
					image_delete( app, 1 );
					shared_data.key_spr_not_draw = 0;
					
				
					app.sftKeyChg = 2;
					app.sftKeyChg2 = 5;
					app.selEqu = 0;
					app.genCnt = 0;
					app.selOpt = 0;
					app.selMnu = 0;
					
					app.selSys = 0;
					app.selGrp = 0;
				}
				
				// A finished effect 13 clears `efe_draw_flg`. An unfinished effect is drawn.
				if( ( app.efe_draw_flg & 0x80 ) != 0 ){
					
					if( ( app.efe_draw_flg & 0x7f ) == 13 ){
						
						app.efe_draw_flg = 0;
					}
				}else{
					efe_draw( app );
				}
				
			}
		
			break;
			
		///////////////////////////
		case 58:	//追加パッド
		
		
			icade_config_init( app );
			
			app.gamPha = 59;
			goto case 59;
			
		///////////////////////////	
		case 59:
		
			// Pad configuration clears `draw_pos_bai_flg` while it runs and restores it afterward,
			// like the prologue.
			bai = draw_pos_bai_flg;
			draw_pos_bai_flg = 0;
			
			icade_config_ctrl( app );
			
			draw_pos_bai_flg = bai;
			break;
		///////////////////////////
		case 14:
			// Help: init, then the loop with the same control-then-draw pattern as load and save.
			menu_help_init( app );
			goto case 18;
			
		///////////////////////////
		case 18:
			
			draw_title( app );
			menu_help_ctrl( app );
			
			if( app.gamPha == 18 ){
				title_menu_back( app );
				
				if( app.menu_act_time != 0 || app.title_menu_end_flg == 0 ){
					menu_help_draw( app );
				}
				
				title_menu_back_end( app );
				
				if( app.title_jump != 0 ){
					cock_waku_draw( app, 0 );
				}
			}
			
			break;
			
		///////////////////////////
		case 17:

			// Options: `sub_menu_flg` 0 runs the option menu and 1 the settings menu, for both
			// control and drawing.
			menu_option_init( app );
			goto case 19;

		///////////////////////////
		case 19:
		
			draw_title( app );
			
			if( app.sub_menu_flg == 0 ){
				menu_option_ctrl( app );
			}else if( app.sub_menu_flg == 1 ){
				menu_setting_ctrl( app );
			}
			
			if( app.gamPha == 19 ){
				title_menu_back( app );
				
				if( app.menu_act_time != 0 || app.title_menu_end_flg == 0 ){
					
					if( app.sub_menu_flg == 0 ){
						
						menu_option_draw( app );
						
					}else if( app.sub_menu_flg == 1 ){
						
						menu_setting_draw( app );
					}

				}
				
				title_menu_back_end( app );
				
				if( app.title_jump != 0 ){
					cock_waku_draw( app, 0 );
				}
			}
			
			break;
		///////////////////////////
		case 80:	//レビュー
		
		
			// Review: group 5, label 0 set to 4, and the title string chosen by language.
			app.selGrp = 5;
			app.selSys = 1;
			app.sftKeyChg = 4;
			app.sftKeyChg2 = 0;
			
			app.gamPha = 81;
		
			if( japan ){
				app.menu_title = "レビュー";
			}else{
				app.menu_title = "Review";
			}
			goto case 81;
			
		///////////////////////////
		case 81:
			
			draw_title( app );

			// `kakin_chk_ctrl` may leave the phase. The review window is drawn only while the
			// phase is still 81.
			kakin_chk_ctrl( app );
			
			if( app.gamPha == 81 ){

				kakin_menu_draw( app, 0 );
				
				cock_waku_draw( app, 0 );
			}
			break;
			
		///////////////////////////
		case 50:
		
			// Prepares the explanation pages: page 0, music stopped, and a 30-frame wait before
			// select is accepted.
			app.gamPha = 44;
			
			app.sftKeyChg = 18;
			app.sftKeyChg2 = 0;
			
			app.credit_timer = -6;
		
			app.credit_img_idx = 0;
			app.credit_img_idx2 = 0;
			app.credit_idx = 0;
			
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
			
			bgm_stop( app );
			
			app.genCnt = 30;
			
			break;
			
		}

		// Runs after every phase. A black cover is drawn again when `back_draw_cnt` is still
		// positive.
		pad_chg_chk( app );

		if( back_draw_cnt > 0 ){
			__setColor( app, 0x000000 );
			_fillRect( 0, 0, GAME_WIDTH, GAME_HEIGHT );
		}
		
		// -1 is only valid for one frame, for the world map exit test, and is turned back into 0
		// here.
		if( app.efe_end_next_pha == -1 ){
			app.efe_end_next_pha = 0;
		}
		
		// When `soft_all_chg_chk` asks, both labels are set to entry 0 of the label table.
		// `sftKeyNum` and `sftKeyNum2` are not changed here.
		if( soft_all_chg_chk( app ) != 0 ){
			
			if( japan ){
				_setSoftLabel( app, 1, sftKeyTbl[ 0 ] );
				_setSoftLabel( app, 0, sftKeyTbl[ 0 ] );
			}else{
				_setSoftLabel( app, 1, e_sftKeyTbl[ 0 ] );
				_setSoftLabel( app, 0, e_sftKeyTbl[ 0 ] );
			}
		}
		
		
		// A label is rewritten only when the requested number differs from the shown one. The
		// request is then consumed (-1). For example, `sftKeyChg` 3 with `sftKeyNum` 0 sets entry
		// 3, and `sftKeyChg` 3 with `sftKeyNum` 3 does nothing.
		if( app.sftKeyChg != -1 ){
			
			if( app.sftKeyNum != app.sftKeyChg ){
				if( japan ){
					_setSoftLabel( app, 0, sftKeyTbl[ app.sftKeyChg ] );
				}else{
					_setSoftLabel( app, 0, e_sftKeyTbl[ app.sftKeyChg ] );
				}
				app.sftKeyNum = app.sftKeyChg;
			}
			app.sftKeyChg = -1;
			
		}
		if( app.sftKeyChg2 != -1 ){
			
			// During the battle tutorial, a request for label 6 on the second key becomes 0
			// instead.
			if( app.btl_tut_flg != 0 && app.sftKeyChg2 == 6 ){
				app.sftKeyChg2 = 0;
			}
			
			if( app.sftKeyNum2 != app.sftKeyChg2 ){
				if( japan ){
					_setSoftLabel( app, 1, sftKeyTbl[ app.sftKeyChg2 ] );
				}else{
					_setSoftLabel( app, 1, e_sftKeyTbl[ app.sftKeyChg2 ] );
				}
				
				app.sftKeyNum2 = app.sftKeyChg2;
			}
			app.sftKeyChg2 = -1;
		}
		
		// Closes the equipment bracket opened at the top of the frame, after the phase work has
		// run.
		if( app.keep_data_chk_start != 0 ){
			ijyou_soubi_chk( app );
		}

	}

}
