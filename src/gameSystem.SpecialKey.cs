/// <summary>
/// ゲームシステム機能
/// </summary>
public partial class gameSystem {

	/// <summary>
	/// アイテム表示パーツ生成
	/// </summary>
	/// <param name="x"> in:表示位置x指定 </param>
	/// <param name="y"> in:表示位置y指定 </param>
	/// <param name="item">in:アイテムidx </param>
	/// <returns>1:正常 0:追加失敗</returns>
	private int bos_war_item_parts_make(GameLib app, int x, int y, int item) {
		// exit_code stays 0 when all eight display slots are busy, so the caller gets 0 and
		// nothing is shown.
		int exit_code = 0;
		int i;

		// A slot is free when its counter itemDspCnt is 0; the loop takes the lowest free slot and
		// leaves i at 8 if none is free.
		for (i = 0;i < 8;i++) {
			if (app.itemDspCnt[i] == 0) {
				break;
			}
		}

		if (i < 8) {
			// The slot stores the item index with 0x4000 added, not the bare index.
			app.itemDspIdx[i] = (short)(0x4000 + item);
			// The counter of 127 marks the slot busy; it counts as free again only once its
			// counter is back at 0.
			app.itemDspCnt[i] = 127;
			app.itemDspEfe[i] = bos_war_item_stat_tbl[item][11];
			// x and y are tile coordinates and each tile is 16 pixels, so x = 3 gives 48. The
			// current position and the base position start out equal.
			app.itemDspPosX[i] = app.itemDspBseX[i] = x * 16;
			app.itemDspPosY[i] = app.itemDspBseY[i] = y * 16;
			exit_code = 1;
		}

		return exit_code;
	}

	/// <summary>
	/// 箱ノゼ振動会話チェック
	/// </summary>
	/// <param name="app"></param>
	/// <returns> -1:箱なし 0:不一致 1:一致 2:異常</returns>
	private short hako_nose_chk(GameLib app) {
		int idx, cnt;
		int i, j, k;
		int r;
		int[] hako_tbl = new int[9];
		short ret;

		// Row 0 of hako_nose_chr holds ids and row 1 holds character indices. For each registered
		// character, talk_chk gives the id it faces, and that id must be one of the registered ids
		// in row 0.
		if (app.hako_nose_cnt > 0) {
			//--箱IDテーブルクリア--
			for (cnt = 0;cnt < 9;cnt++) {
				hako_tbl[cnt] = 0;
			}
			ret = 0;
			r = 0;
			// A break leaves i below hako_nose_cnt, so the check at the end is skipped and ret
			// stays 0.
			for (i = 0;i < app.hako_nose_cnt;i++) {
				idx = app.hako_nose_chr[1][i] & 0xff;
				j = -1;
				// Only characters with bit 0 of gchr_flg set that are not ply_act_num are tested.
				// Any other character keeps j at -1 and stops the loop.
				if ((app.gchr_flg[idx] & 1) > 0) {
					if (app.ply_act_num != idx) {
						j = talk_chk(app, idx, (int)app.gchr_x[idx], (int)app.gchr_y[idx], (int)app.gchr_move_muki[idx], 0);
					}
				}
				if (j < 0)
					break;
				// k becomes the entry whose id equals j. If no entry matches, k reaches the count
				// and the loop stops, so the result is 0.
				for (k = 0;k < app.hako_nose_cnt;k++) {
					if (app.hako_nose_chr[0][k] == (sbyte)j)
						break;
				}
				if (k >= app.hako_nose_cnt)
					break;

				// A difference in image number marks the result as abnormal through r. The loop
				// still goes on, so a full pass can return 2.
				if (app.gchr_image_num[app.hako_nose_chr[1][k]] != app.gchr_image_num[app.hako_nose_chr[1][i]]) {
					//--イメージキャラクタが違う場合--
					r = 1;
				} else {
					//--箱IDにセット--
					hako_tbl[i] = j;
					// If j already sits in an earlier slot of hako_tbl, two characters face the
					// same id, and that too marks the result as abnormal.
					for (cnt = 0;cnt < i;cnt++) {
						if (hako_tbl[cnt] == j) {
							r = 1;    //-- 異常--
							break;
						}
					}
				}
			}
			// Only a full pass gets here. For example, three characters that face three different
			// registered ids with matching images give 1. A mismatch or a duplicate gives 2.
			if (i == app.hako_nose_cnt) {
				if (r != 0) {
					ret = 2;
				} else {
					ret = 1;
				}
			}
		} else {
			// -1 means no characters are registered at all.
			ret = -1;
		}

		return ret;
	}

	/// <summary>
	/// scr_eve_moveに少し待たせる仕掛け
	/// </summary>
	/// <param name="app"></param>
	private void scr_eve_move_suikomi_init(GameLib app) {
		// A value of -1 in both fields means no request is pending; the check and clear routines
		// test both fields before acting.
		app.scr_eve_move_suikomi_eve = -1;
		app.scr_eve_move_suikomi_chr = -1;
	}

	/// <summary>
	/// Only one request is held at a time, so a new call overwrites any earlier request.
	/// </summary>
	private void scr_eve_move_suikomi_req(GameLib app, int eve, int idx) {
		app.scr_eve_move_suikomi_eve = (short)eve;
		app.scr_eve_move_suikomi_chr = (short)idx;
	}

	/// <summary>
	/// The pending request is dropped only if it belongs to character idx; a request for any other
	/// character is kept.
	/// </summary>
	private void scr_eve_move_suikomi_clr(GameLib app, int idx) {
		if (app.scr_eve_move_suikomi_eve != -1 && app.scr_eve_move_suikomi_chr != -1) {
			if (app.scr_eve_move_suikomi_chr == idx) {
				scr_eve_move_suikomi_init(app);
			}
		}
	}

	/// <summary>
	/// When the pending request belongs to idx, each axis of the event character whose attribute
	/// size is 60 snaps wk_move_pos entry pcnt onto that character's position. The request is
	/// cleared only when a value actually changed; if the positions already match, it stays
	/// pending.
	/// </summary>
	private int scr_eve_move_suikomi_chk(GameLib app, int idx, int pcnt, int vec) {
		int ret = 0;
		int eve;

		if (app.scr_eve_move_suikomi_eve != -1 && app.scr_eve_move_suikomi_chr != -1) {
			if (app.scr_eve_move_suikomi_chr == idx) {
				eve = app.scr_eve_move_suikomi_eve;
				if (app.gchr_atr_size_x[eve] == 60) {
					if (app.wk_move_pos_x[pcnt] != app.gchr_x[eve]) {
						app.wk_move_pos_x[pcnt] = app.gchr_x[eve];
						scr_eve_move_suikomi_init(app);
					}
				}
				if (app.gchr_atr_size_y[eve] == 60) {
					if (app.wk_move_pos_y[pcnt] != app.gchr_y[eve]) {
						app.wk_move_pos_y[pcnt] = app.gchr_y[eve];
						scr_eve_move_suikomi_init(app);
					}
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// モンスターステータスを取得する
	/// </summary>
	/// <param name="statIdx"></param>
	/// <param name="typ"></param>
	/// <returns></returns>
	private short monster_status_get(GameLib app, int statIdx, int typ) {
		short result= 0;

	    return result;
	}

	/// <summary>
	/// リフトキャラクタのフラグを立てる
	/// </summary>
	/// <param name="app">GameLib</param>
	/// <param name="num">キャラクタ番号</param>
	private void lift_chr_flg_set(GameLib app, int num) {
		// Only the first of the ten entries whose number matches sets its flag in scr_flg; if
		// nothing matches, nothing changes.
		for(int i=0; i < 10; ++i) {
			if(app.lift_chr_num[i] == num) {
				app.scr_flg[app.lift_chr_flg[i]] = 1;
				return;
			}
		}
	}



	/// <summary>
	/// 装備ステータスチェック
	/// </summary>
	/// <param name="pidx">キャラクター</param>
	/// <param name="status">ステータス</param>
	/// <returns></returns>
	private int soubi_status_chk(GameLib app, int pidx, int status) {
		int ret_st= 0;

	    return ret_st;
	}

	/// <summary>
	/// 属性状態異常の残りターンを取得する
	/// </summary>
	/// <param name="pidx">キャラクター</param>
	private int chk_ply_spc(GameLib app, int pidx, int zokusei) {
		// The character qualifies only when scr_hensu[269+pidx] is 0 or 1; any other value reports
		// 0 turns.
		int p_flg = app.scr_hensu[269+pidx];
		if(p_flg >= 0 && p_flg < 2) {
			// The counters are interleaved two per attribute at 3874 + zokusei*2 + pidx. For
			// example, pidx 1 with zokusei 3 reads index 3881.
			int wk = 3874 + (pidx + zokusei*2);
			// Zero and negative counters both report 0.
			if(app.scr_hensu[wk] > 0) {
				return app.scr_hensu[wk];
			}
		}

		return 0;
	}

	/// <summary>
	/// 属性状態異常のターンを減らす
	/// </summary>
	private void chk_ply_spc_ctrl(GameLib app) {
		int jun;
		int i;

		// plyFlg picks which set of stat slots belongs to the current player: slot
		// 3718/3720/3722/3724 plus plyFlg.
		int plyFlg = app.scr_hensu[269+app.plyIdx];


		//小活力装備ステータス復活処理
		if (app.sysTim % 10 == 0 && (app.joy & 1225) == 0 && app.movKey == 0 && app.worpWalk == 0 ) {
			int stat_chk = 0x8000; //小活力
			int stat_chk_ret = soubi_status_chk(app, app.plyIdx, stat_chk);
			if (stat_chk_ret > 0) {
				int wHp = app.scr_hensu[3720+plyFlg];
				// The gain is a percentage of the maximum, rounded up. A maximum of 250 at rate 3
				// gives (750+99)/100 = 8.
				wHp = (wHp * stat_chk_ret + 99) / 100;
				//--回復時はここに追加--
				app.gchr_hp[app.plyIdx] += (short)wHp;
				//--HPオーバー消去
				if(app.gchr_hp[app.plyIdx] > app.scr_hensu[plyFlg+3720]) {
					// The HP is capped at the maximum held in scr_hensu[3720+plyFlg].
					app.gchr_hp[app.plyIdx] = (short)app.scr_hensu[plyFlg+3720];
				}

				// The stored copy in scr_hensu[3718+plyFlg] is kept equal to gchr_hp after the
				// gain.
				app.scr_hensu[3718+plyFlg] = app.gchr_hp[app.plyIdx];
			}
		
			 stat_chk = 0xA000; //微活力
			 stat_chk_ret = soubi_status_chk(app, app.plyIdx, stat_chk);
			if (stat_chk_ret > 0) {
				int wMp = app.scr_hensu[3724+plyFlg];
				// The second stat uses the same rounded-up percentage. Its current value is at
				// 3722+plyFlg and its cap at 3724+plyFlg.
				wMp = (wMp * stat_chk_ret + 99) / 100;
				app.scr_hensu[3722+plyFlg] += (short)wMp;
				if(app.scr_hensu[3722+plyFlg] > app.scr_hensu[plyFlg+3724]) {
					app.scr_hensu[3722+plyFlg] = (short)app.scr_hensu[plyFlg+3724];
				}
			}
	    }

		int wk;
		// Each call is one turn. It counts down all nine attribute counters for both party slots,
		// using the same layout that chk_ply_spc reads.
		for(jun=0; jun<9; ++jun) {
			wk = 3874 + jun*2;
			for(i=0; i < 2; ++ i) {
				int p_flg = app.scr_hensu[269+i];
				// A negative value in scr_hensu[269+i] skips that slot, and its counters are left
				// as they are.
				if(p_flg >= 0) {
					// While the slot's value at 3718 is positive, each counter drops by one and
					// stops at 0. Once that value is 0 or less, all its counters are zeroed at
					// once.
					if(app.scr_hensu[3718+p_flg] > 0) {
						//--状態異常残時間チェック↓--
						if(app.scr_hensu[wk+i] > 0) {
							app.scr_hensu[wk+i]--;
						}
					}
					else {
						app.scr_hensu[wk+i] = 0;
					}
				} else {
					continue;
				}
			}
		}
	}


/*********************************************
スペシャルキー初期化
**********************************************/

	private void spc_key_init(GameLib app) {
		// Equal start and end indices mean the ring buffer is empty. Speed change, pattern lock
		// and slide key are cleared for both characters.
		spc_key_st = spc_key_ed = 0;

		app.ply_spd_chg[0] = app.ply_spd_chg[1] = 0;
		app.chr_ptn_lock[0] = app.chr_ptn_lock[1]= 0x0;
		app.suberi_key[0] = app.suberi_key[1] = 0x0;
	}


/*********************************************
スペシャルキーチェック
**********************************************/

	private long spc_key_chk(GameLib app) {
		// spc_key_buff is a ring of 8 entries running from spc_key_st up to spc_key_ed. Column [0]
		// is the key and column [1] the number of frames left. Each call returns the head key and
		// uses up one frame. When the count runs out, the head advances, and if that empties the
		// buffer, -2 is returned instead of the key. For example, an entry with count 2 returns
		// the key once, then -2.
		int idx_st,idx_ed;
		long key = -1;

		idx_st = spc_key_st;
		idx_ed = spc_key_ed;
		if (idx_st != idx_ed && spc_key_buff[idx_st][1] > 0) {
			key = spc_key_buff[idx_st][0];

			spc_key_buff[idx_st][1]--;

			if (spc_key_buff[idx_st][1] <= 0) {
				spc_key_buff[idx_st][1] = 0;

				idx_st++;
				if (idx_st >= 8) {
					idx_st = 0;
				}
				if (idx_st == idx_ed) {
					key = -2;
				}
			}
		}
		// Only the start index is written back; the end index is never touched here.
		spc_key_st = idx_st;

		return key;
	}

	/// <summary>
	/// Same test as spc_key_chk but nothing is used up: 1 while the head entry still has frames
	/// left.
	/// </summary>
	private int spc_key_info(GameLib app) {
		int idx_st,idx_ed;
		long key = -1;

		idx_st = spc_key_st;
		idx_ed = spc_key_ed;
		if (idx_st != idx_ed && spc_key_buff[idx_st][1] > 0) {
			return 1;
		}
		return 0;
	}

/*********************************************
スペシャルキー設定
**********************************************/

	private void spc_key_set(GameLib app, long key, int cnt, int mode) {
		int idx_st;
		int idx_ed;
		int chk_flg = 0;

		idx_st = spc_key_st;
		idx_ed = spc_key_ed;

		// Mode 2, or the player being moved by chr_mov, clears every speed, lock and slide setting
		// and empties the buffer.
		if (mode == 2 ||
				(app.chr_mov_flg != 0 && app.chr_mov_num == app.plyIdx)) {
			app.chr_ptn_lock[0] = app.chr_ptn_lock[1]= 0x0;
			app.ply_spd_chg[0] = app.ply_spd_chg[1] = 0;
			app.suberi_key[0] = app.suberi_key[1] = 0x0;
			spc_key_st = spc_key_ed = 0;
			return;
		}

		// Mode 4 never starts a new entry on an empty buffer.
		if (mode == 4 && idx_st == idx_ed) {
			return;
		}

		// Mode 0, or an empty buffer, always replaces the buffer with one new entry. Otherwise the
		// head entry is adjusted.
		if (mode == 0) {
			chk_flg = 1;
		} else if (idx_st == idx_ed) {
			chk_flg = 1;
		} else {
			long key_bak;
			int spd_chg;
			// Mode 4 caps the head count at 2, subtracts 1 and keeps it at least 1. For example, 5
			// becomes 2 and then 1.
			if (mode == 4) {
				if (spc_key_buff[idx_st][1] > 2) {
					spc_key_buff[idx_st][1] = 2;
				}
				spc_key_buff[idx_st][1]--;

				if (spc_key_buff[idx_st][1] <= 0) {
					spc_key_buff[idx_st][1] = 1;
				}
			}

			// With cel_move_cnt 10 this gives 6. It doubles to 12 when scr_hensu[3871] is
			// positive, and halves when the head count is below 360/6-2 = 58.
			spd_chg = 60/cel_move_cnt;
			if (app.scr_hensu[3871] > 0) {
				spd_chg *= 2;
			}
			if (spc_key_buff[idx_st][1] < (360 / (60 / cel_move_cnt) - 2)) { //--プログラム側テスト11月11日修正--
				spd_chg /= 2;
			}

			app.ply_spd_chg[app.plyIdx] = (short)(spd_chg);
			// The sub character gets the same speed only when both bits 2 and 128 of
			// scr_hensu[3700] are set.
			if ((app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 128) != 0) {
				app.ply_spd_chg[app.ply_sub_num] = (short)(spd_chg);
			}

			// Only the movement bits are compared. A key with none of them skips this block, so it
			// neither restarts nor extends the head entry.
			if ((key & DEF_KEY_MOVE) > 0) {
				key_bak = spc_key_buff[idx_st][0] & DEF_KEY_MOVE;
				key &= DEF_KEY_MOVE;
				// A change of direction locks the pattern to the new key and sets the speed to
				// half of 60/cel_move_cnt.
				if (key != key_bak) {
					app.chr_ptn_lock_wait[0] = app.chr_ptn_lock_wait[1] = (short)(-1);
					app.ply_spd_chg[app.plyIdx] = (short)(60/cel_move_cnt/2);
					spd_chg = app.ply_spd_chg[app.plyIdx];

					app.chr_ptn_lock[app.plyIdx] = key;

					if ((app.scr_hensu[3700] & 4) != 0) {
						app.suberi_key[app.ply_sub_num] = key;
					}

					if ((app.scr_hensu[3700] & 2) > 0 &&
						(app.scr_hensu[3700] & 128) > 0) {
						app.ply_spd_chg[app.ply_sub_num] = (short)(spd_chg);
						app.gchr_spd[app.ply_sub_num] = (short)(spd_chg);
						app.chr_ptn_lock[0] = key;
						app.chr_ptn_lock[1] = key;

						// In the linked mode the head count loses (60/(60/cel_move_cnt))/2 frames,
						// which is 5 at cel_move_cnt 10, and never drops below 1.
						spc_key_buff[idx_st][1] -= (60 / (60 / cel_move_cnt)) / 2;
						if (spc_key_buff[idx_st][1] <= 0) {
							spc_key_buff[idx_st][1] = 1;
						}
					}

					// Column [3] remembers the last changed-to key, and column [2] counts how many
					// times in a row that same change was made. After more than 9 repeats, a new
					// entry is forced with half the requested count.
					if (key == spc_key_buff[idx_st][3]) {
						//-- 仕掛け部分--
						spc_key_buff[idx_st][2]++;
					} else {
						spc_key_buff[idx_st][2] = 0;
						spc_key_buff[idx_st][3] = key;
					}
					//--仕掛用余り分引きずり回し防止1章3月7日修正--
					if (spc_key_buff[idx_st][2] > 9) {
						chk_flg = 1;
						cnt /= 2;
					}
				} else {
					// The same direction held again adds 60/(60/cel_move_cnt) frames, which is 10
					// at cel_move_cnt 10, up to a cap of 360/6 = 60. On reaching the cap, sound 22
					// plays only while first_suberi_flg is 0; setting the flag to 4 stops it
					// repeating while the flag stays nonzero.
					app.chr_ptn_lock[0] = app.chr_ptn_lock[1] = 0;
					spc_key_buff[idx_st][1] += 60 / (60 / cel_move_cnt);

					if (spc_key_buff[idx_st][1] > (360 / (60 / cel_move_cnt))) {
//--2009年3月13日更改分動作音①--
						if (app.first_suberi_flg == 0) {
							snd_req_sub(app, 22, 1); //--動作音(2009年3月13日呪文追加分)--
						}
						app.first_suberi_flg = 4;
//--登録系更改分動作音①終了--
						spc_key_buff[idx_st][1] = 360 / (60 / cel_move_cnt);
					}
					spc_key_buff[idx_st][2] = 0;
					spc_key_buff[idx_st][3] = key;

					// The player always gets the slide key. The sub character gets it only when
					// bit 2 of scr_hensu[3700] is clear.
					app.suberi_key[app.plyIdx] = key;

					if ((app.scr_hensu[3700] & 2) != 0) {
					} else {
						app.suberi_key[app.ply_sub_num] = key;
					}
				}
				// A head count used up to 0 or below also restarts the buffer with the new key.
				if (spc_key_buff[idx_st][1] <= 0) {
					chk_flg = 1;
				}
			}
		}

		// A new entry throws away everything buffered. Both indices go back to 0, entry 0 is
		// filled, and the end moves to 1, so the buffer holds exactly one entry.
		if (chk_flg != 0) {
			app.chr_ptn_lock_wait[0] = app.chr_ptn_lock_wait[1] = (short)(-1);
			app.ply_spd_chg[0] = app.ply_spd_chg[1] = (short)(0);

			spc_key_st = spc_key_ed = 0;

			idx_st = 0;
			spc_key_buff[idx_st][3] = spc_key_buff[idx_st][0] = key;
			spc_key_buff[idx_st][1] = cnt;
			spc_key_buff[idx_st][2] = 0;
			// Columns [4] and [5] of entry 0 are not cleared. spc_key_vect_get adds cnt times the
			// direction vector to whatever they already held.
			long[] _p_vect = {spc_key_buff[idx_st][4], spc_key_buff[idx_st][5]};
			spc_key_vect_get(app, key, cnt, _p_vect);
			spc_key_buff[idx_st][4] = _p_vect[0];
			spc_key_buff[idx_st][5] = _p_vect[1];

			++idx_st;
			if (idx_st >= 8) {
				idx_st = 0;
			}

			spc_key_ed = idx_st;
		}
	}

	private int key_vect_get(long key) {
		int muki = -1;

		// The diagonal pairs are tested before the single bits, so a pair wins. For example, key
		// 129 (bits 128 and 1) gives 5 and not 2.
		if ((key & 128) > 0 && (key & 1) > 0) {
			muki = 5;
		} else if ((key & 128) > 0 && (key & 8) > 0) {
			muki = 6;
		} else if ((key & 64) > 0 && (key & 1) > 0) {
			muki = 4;
		} else if ((key & 64) > 0 && (key & 8) > 0) {
			muki = 7;
		} else if ((key & 128) > 0) {
			muki = 2;
		} else if ((key & 64) > 0) {
			muki = 0;
		} else if ((key & 1) > 0) {
			muki = 1;
		} else if ((key & 8) > 0) {
			muki = 3;
		}
		// A key with none of these bits falls back to gameLibWork.jidou_muki unless that is -1
		// too.
		if (muki == -1 && gameLibWork.jidou_muki != -1) {
			muki = gameLibWork.jidou_muki;
		}

		return muki;
	}

	private void spc_key_vect_get(GameLib app, long key, int cnt, long[] _p_vect) {
		int l1;
		int muki = key_vect_get(key);
		if(muki != -1) {
			for(l1=0; l1 < 2; ++ l1) {
				// The product is taken in long. For example, cnt 4 with a table value of 3 adds
				// 12. An unknown direction leaves both values unchanged.
				long wk = cnt;
				wk *= vect_spd_tbl[muki][l1];
				wk += _p_vect[l1];
				_p_vect[l1] = wk;
			}
		}
	}

	/// <summary>
	/// 画面上に該当のクモの巣がる場合は管理テーブルへのポインタを返す
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private gameSystem.COBWEB_CTRL pos_cobweb_ctrl_get(GameLib app, int x, int y) {
		if (cobweb_ctrl_cnt > 0) {
			gameSystem.COBWEB_CTRL[] _p_cwin = cobweb_ctrl_work;
			int l1;
			for (l1 = 0; l1 < cobweb_ctrl_cnt; ++l1) {
				// Areas are half-open pixel rectangles, and the first area that contains the point
				// wins.
				if (x >= _p_cwin[l1].posX && x < _p_cwin[l1].posX + _p_cwin[l1].sizX &&
					y >= _p_cwin[l1].posY && y < _p_cwin[l1].posY + _p_cwin[l1].sizY) {
					return _p_cwin[l1];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 画面上に該当のクモの巣がる場合は管理テーブルへのポインタを返す
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private gameSystem.COBWEB_TCB pos_cobweb_tcb_get(GameLib app, int x, int y) {
		gameSystem.COBWEB_TCB _ptcb = null;
		if (cobweb_ctrl_cnt > 0) {
			gameSystem.COBWEB_CTRL[] _p_cwin = cobweb_ctrl_work;
			int l1;
			for (l1 = 0; l1 < cobweb_ctrl_cnt; ++l1) {
				if (x >= _p_cwin[l1].posX && x < _p_cwin[l1].posX + _p_cwin[l1].sizX &&
					y >= _p_cwin[l1].posY && y < _p_cwin[l1].posY + _p_cwin[l1].sizY) {
					// Pixels become map cells by dividing by 60, so x 130 is cell 2.
					// cobweb_tcb_get still returns null for a cell outside the area.
					short map_x = (short)(x/60);
					short map_y = (short)(y/60);
					_ptcb = cobweb_tcb_get(app, _p_cwin[l1], map_x, map_y);
					break;
				}
			}
		}
		return _ptcb;
	}

	/// <summary>
	/// 指定された座標チェック
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private gameSystem.COBWEB_TCB chr_cobweb_tcb_get(GameLib app, int x, int y) {
		// The point tested is 30 pixels right of and 59 pixels below the given position, which is
		// the horizontal middle of the bottom pixel row of a 60-pixel cell.
		x += 30;
		y += 59;
		gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
		return _ptcb;
	}

	/// <summary>
	/// 指定された座標にクモの巣があるかチェックする
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private int cobweb_pos_chk(GameLib app, int x, int y) {
		int ret_code = -1;
		x += 30;
		y += 59;
		gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
		if (_ptcb != null) {
			// 0 only for a cell whose act is 1 and whose pattern is present; any other cell gives
			// -1.
			if (_ptcb.act == 1 && _ptcb.ptn != -1) {
				ret_code = 0;
			}
		}
		return ret_code;
	}

	/// <summary>
	/// キャラクタがクモの巣にあるかチェックする
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private int cobweb_chr_chk(GameLib app, int x, int y) {
		x += 30;
		y += 59;
		int ret_code = -1;
		// The lock is cleared on every call and set to the web the character stands in.
		// cobweb_mag_chk then leaves that one web in place.
		cobweb_mag_lock = null;
		gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
		if (_ptcb != null) {
			if (_ptcb.act == 1 && _ptcb.ptn != -1) {
				cobweb_mag_lock = _ptcb;
				ret_code = 0;
			}
		}
		return ret_code;
	}

	/// <summary>
	/// キャラクタが減速付きクモの巣にあるかチェックする
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private int cobweb_speed_down_chk(GameLib app, int x, int y) {
		x += 30;
		y += 59;
		int ret_code = -1;
		cobweb_mag_lock = null;
		gameSystem.COBWEB_CTRL _pctl = pos_cobweb_ctrl_get(app, x, y);
		if (_pctl != null) {
			// Only areas whose ptntyp is 1 count for slowdown.
			if (_pctl.ptntyp == 1) {
				gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
				if (_ptcb != null) {
					if (_ptcb.act == 1 && _ptcb.ptn != -1) {
						cobweb_mag_lock = _ptcb;
						ret_code = 0;
					}
				}
			}
		}
		return ret_code;
	}

	/// <summary>
	/// キャラクタがクモの巣に触れているかチェックする 消す
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private int cobweb_mag_chk(GameLib app, int x, int y) {
		// No offset is added here, so the coordinates are tested as given. Areas of typ 2 are left
		// to cobweb_timer_chk.
		int ret_code = -1;
		gameSystem.COBWEB_CTRL _pctl = pos_cobweb_ctrl_get(app, x, y);
		if (_pctl != null && _pctl.typ != 2) {
			gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
			if (_ptcb != null) {
				if (_ptcb.ptn != -1) {
					// Setting ptn to -1 removes the web. The locked web is kept, yet it still
					// returns 0.
					if (cobweb_mag_lock == null || cobweb_mag_lock != _ptcb) {
						_ptcb.ptn = -1;
					}
					ret_code = 0;
				}
			}
		}
		return ret_code;
	}

	/// <summary>
	/// 時間消去クモの巣にキャラクタが触れているかチェックする
	/// </summary>
	/// <param name="app"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	private int cobweb_timer_chk(GameLib app, int x, int y) {
		int ret_code = -1;
		gameSystem.COBWEB_CTRL _pctl = pos_cobweb_ctrl_get(app, x, y);
		if (_pctl != null && _pctl.typ == 2) {
			gameSystem.COBWEB_TCB _ptcb = pos_cobweb_tcb_get(app, x, y);
			if (_ptcb != null) {
				if (_ptcb.ptn != -1) {
					// Setting timer to 1 marks the web as touched; cobweb_draw shakes a web once
					// its timer is 4 or more.
					_ptcb.timer = 1;
					ret_code = 0;
				}
			}
		}
		return ret_code;
	}

	private void cobweb_draw(GameLib app) {
		if (cobweb_ctrl_cnt > 0) {
			gameSystem.COBWEB_CTRL[] _p_cwin = cobweb_ctrl_work;
			{
				short ctrl_cnt;
				short _end_x;
				short _end_y;
				short wcnt;
				for (ctrl_cnt = 0; ctrl_cnt < cobweb_ctrl_cnt; ++ ctrl_cnt) {
					_end_x = (short)( (int)_p_cwin[ctrl_cnt].posX + (int)_p_cwin[ctrl_cnt].sizX );
					_end_y = (short)( (int)_p_cwin[ctrl_cnt].posY + (int)_p_cwin[ctrl_cnt].sizY );
					// Whole areas outside the scroll limits are skipped. Inside an area, rows
					// outside -60..640 and columns outside -60..960 on screen are not drawn.
					if (_p_cwin[ctrl_cnt].posX < app.scr_max_x &&
							app.scr_min_x < _end_x &&
							_p_cwin[ctrl_cnt].posY < app.scr_max_y &&
							app.scr_min_y < _end_y) {
						short _x;
						short _y;
						short _ptn_x;
						short _ptn_y;
						short px = (short)( (int)_p_cwin[ctrl_cnt].posX - (int)app.scr_x );
						short py = (short)( (int)_p_cwin[ctrl_cnt].posY - (int)app.scr_y );
						short mx;
						short my;
						short y = py;
						// py is reduced to a count of 60-pixel rows and passed to every draw call
						// of this area.
						py /= 60;
						for (wcnt = 0, _y = _p_cwin[ctrl_cnt].mapY; wcnt < _p_cwin[ctrl_cnt].cntY; ++wcnt, y += 60, ++_y) {
							if (y > -60 && y < 640) {
								short x = px;
								{
									gameSystem.COBWEB_TCB _ptcb;
									short wk;
									short x_cnt;
									for (x_cnt = 0, _x = _p_cwin[ctrl_cnt].mapX; x_cnt < _p_cwin[ctrl_cnt].cntX; ++x_cnt, x += 60, ++_x) {
										if (x > -60 && x < 960) {
											_ptcb = cobweb_tcb_get(app, _p_cwin[ctrl_cnt], _x, _y);
											if (_ptcb != null && _ptcb.ptn != -1) {
												int ret_code_l = 0;
												short x_yure_ofs;
												short y_yure_ofs;
												short rate = 100;
												y_yure_ofs = (short)ret_code_l;
												x_yure_ofs = (short)ret_code_l;
												// For act 2, par is a percentage that also scales
												// the sprite. Rate 70 gives y_yure_ofs = 60*30/100 =
												// 18 and an x offset of 9.
												if (_ptcb.act == 2) {
													rate = _ptcb.par;
													y_yure_ofs = (short)(60 * (100 - rate) / 100);
													x_yure_ofs = (short)(y_yure_ofs / 2);
												}
												else
												//--ゆれ--
												if (_ptcb.timer >= 4) {
													x_yure_ofs = cobweb_yure_tbl[(int)app.sysTim & 1];
												}
												if (_p_cwin[ctrl_cnt].ptntyp == 0) {
													// The pattern number minus 3 picks a cell in a sheet
													// three cells wide. ptn 7 gives wk 4, so mx 60 and
													// my 60.
													wk = (short)(_ptcb.ptn-3);
													mx = (short)((int)(wk % 3) * 60);
													my = (short)((int)(wk / 3) * 60);
													rate *= 1;
													SprReq(shared_data.all_img[32] ,
														(int)x + (int)x_yure_ofs, 
														(int)y + (int)y_yure_ofs, mx, my, 60, 60, 0, 0, (int)(rate), (int)(rate), 0, (int)(py), 0);
												}
												else
												if (_p_cwin[ctrl_cnt].ptntyp == 1) {
													// Webs of type 1 are always drawn without the
													// offsets.
													x_yure_ofs = y_yure_ofs = (short)ret_code_l;
													draw_chr_sub(app, 7, x + x_yure_ofs, y + y_yure_ofs, 433, (int)py, 100, rate);
												}
												else {
													// Other types halve the offsets and take their
													// pattern from image_ptn and chr_ptn_idx_tbl.
													wk = _p_cwin[ctrl_cnt].ptntyp;
													_ptn_x = (short)(app.image_ptn[wk] & 0x7fff);
													_ptn_y = chr_ptn_idx_tbl[wk][1];
													x_yure_ofs /= 2;
													y_yure_ofs /= 2;
													draw_chr_sub(app, _ptn_y, x + x_yure_ofs, y + y_yure_ofs, _ptn_x, (int)py, 100, rate);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// クモの巣のパターンを作る
	/// </summary>
	/// <param name="_p_wctrl"></param>
	/// <param name="mx"></param>
	/// <param name="my"></param>
	/// <returns></returns>
	private short cobweb_ptn_make(GameLib app, gameSystem.COBWEB_CTRL _p_wctrl, short mx, short my, int step) {
		short ret_code = -1;
		short _idx_x;
		short _idx_y;
		_idx_x = (short)((int)mx - (int)_p_wctrl.mapX);
		_idx_y = (short)((int)my - (int)_p_wctrl.mapY);
		// -1 means the cell is outside the area or its tile does not qualify. A qualifying tile
		// gives 7, and when step is nonzero, neighbours that are missing or have ptn_mem -1 pick
		// border codes. For example, missing left and upper neighbours give 3.
		if (_idx_x >= 0 && _idx_x < _p_wctrl.cntX &&
				_idx_y >= 0 && _idx_y < _p_wctrl.cntY) {
			gameSystem.COBWEB_TCB _p1;
			gameSystem.COBWEB_TCB _p2;
			gameSystem.COBWEB_TCB _p3;
			gameSystem.COBWEB_TCB _p4;
			short atr_bwk;
			short atr_hgt;
			if (_p_wctrl.typ == 0) {
				atr_bwk = (short)((int)app.map_data[(int)mx][(int)my] & 0x0fff);
				atr_hgt = (short)((int)app.map_dat_height[(int)mx][(int)my] & 0x000f);
				// For typ 0, the low 12 bits of map_data must be below atrWlk[1] and the low 4
				// bits of the height must be exactly 1.
				if (atr_bwk < app.atrWlk[1] && atr_hgt == 1) {
					ret_code = (short)(7);
					if (step != 0) {
						_p1 = cobweb_tcb_get(app, _p_wctrl, (short)((int)mx - 1), my);
						_p2 = cobweb_tcb_get(app, _p_wctrl, (short)((int)mx + 1), my);
						_p3 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my - 1));
						_p4 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my + 1));
						if (_p1 == null || _p1.ptn_mem == -1) {
							ret_code = 6;
							//--1章12月29日修正--
							if (_p3 == null || _p3.ptn_mem == -1) {
								ret_code = 3;
							} else if (_p4 == null || _p4.ptn_mem == -1) {
								if (atr_bwk == 42) {
									ret_code = 9;
								}
							}
						} else if (_p2 == null || _p2.ptn_mem == -1) {
							ret_code = 8;
							//--1章12月29日修正--
							if (_p3 == null || _p3.ptn_mem == -1) {
								ret_code = 5;
							} else if (_p4 == null || _p4.ptn_mem == -1) {
								if (atr_bwk == 42) {
									ret_code = 11;
								}
							}
						} else if (_p3 == null || _p3.ptn_mem == -1) {
							ret_code = 4;
						} else if (_p4 == null || _p4.ptn_mem == -1) {
							//--1章12月29日修正--
							if (atr_bwk == 42) {
								ret_code = 10;
							}
						}
						// Codes 3 to 5 shift down to 0 to 2 when the tile value lies in 43..45.
						if (ret_code >= 3 && ret_code <= 5 &&
								(atr_bwk >= 43 && atr_bwk <= 45)) {
							ret_code = (short)(0 + (ret_code-3));
						}
					}
				} else {
					// A tile in the range atrWlk[8] to atrWlk[9]-1 gives 10 only when the cell
					// above has a pattern.
					if (atr_bwk >= app.atrWlk[8] && atr_bwk < app.atrWlk[9]) {
						_p3 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my - 1));
						if (_p3 != null) {
							if (_p3.ptn_mem != -1) {
								ret_code = (short)(10);
							}
						}
					}
				}
			} else {
				if (_p_wctrl.typ == 1 || _p_wctrl.typ == 2) {
					atr_bwk = (short)((int)app.map_data[(int)mx][(int)my] & 0x0fff);
					// For typ 1 and 2, the tile must lie in atrWlk[21]..atrWlk[3] inclusive, and
					// there is no height test. The neighbour rules are the same as for typ 0.
					if (atr_bwk >= app.atrWlk[21] && atr_bwk <= app.atrWlk[3]) {
						ret_code = (short)(7);
						if (step != 0) {
							_p1 = cobweb_tcb_get(app, _p_wctrl, (short)((int)mx - 1), my);
							_p2 = cobweb_tcb_get(app, _p_wctrl, (short)((int)mx + 1), my);
							_p3 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my - 1));
							_p4 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my + 1));
							if (_p1 == null || _p1.ptn_mem == -1) {
								ret_code = 6;
								//--1章12月29日修正--
								if (_p3 == null || _p3.ptn_mem == -1) {
									ret_code = 3;
								} else if (_p4 == null || _p4.ptn_mem == -1) {
									if (atr_bwk == 42) {
										ret_code = 9;
									}
								}
							} else if (_p2 == null || _p2.ptn_mem == -1) {
								ret_code = 8;
								//--1章12月29日修正--
								if (_p3 == null || _p3.ptn_mem == -1) {
									ret_code = 5;
								} else if (_p4 == null || _p4.ptn_mem == -1) {
									if (atr_bwk == 42) {
										ret_code = 11;
									}
								}
							} else if (_p3 == null || _p3.ptn_mem == -1) {
								ret_code = 4;
							} else if (_p4 == null || _p4.ptn_mem == -1) {
								//--1章12月29日修正--
								if (atr_bwk == 42) {
									ret_code = 10;
								}
							}
							if (ret_code >= 3 && ret_code <= 5 &&
									(atr_bwk >= 43 && atr_bwk <= 45)) {
								ret_code = (short)(0 + (ret_code-3));
							}
						}
					} else {
						if (atr_bwk >= app.atrWlk[8] && atr_bwk < app.atrWlk[9]) {
							_p3 = cobweb_tcb_get(app, _p_wctrl, mx, (short)((int)my - 1));
							if (_p3 != null) {
								if (_p3.ptn_mem != -1) {
									ret_code = (short)(10);
								}
							}
						}
					}
				}
			}
		}
		return ret_code;
	}
	/// <summary>
	/// 対象MAP番号のクモの巣管理テーブルのポインタを返す
	/// </summary>
	/// <param name="_p_wctrl"></param>
	/// <param name="mx"></param>
	/// <param name="my"></param>
	/// <returns></returns>
	private gameSystem.COBWEB_TCB cobweb_tcb_get(GameLib app, gameSystem.COBWEB_CTRL _p_wctrl, short mx, short my) {
		gameSystem.COBWEB_TCB _ptcb = null;
		if (_p_wctrl.tcb != null) {
			short _idx_x;
			short _idx_y;
			_idx_x = (short)((int)mx - (int)_p_wctrl.mapX);
			_idx_y = (short)((int)my - (int)_p_wctrl.mapY);
			if (_idx_x >= 0 && _idx_x < _p_wctrl.cntX &&
					_idx_y >= 0 && _idx_y < _p_wctrl.cntY) {
				// The tcb array is row-major with cntX cells per row. For example, cntX 5 and
				// offset (2,1) give index 7.
				_ptcb = _p_wctrl.tcb[(int)_idx_y * (int)_p_wctrl.cntX + (int)_idx_x];
			}
		}
		return _ptcb;
	}

	/// <summary>
	/// キャラクター番号から対象キャラクター画像連続切り抜き制御管理テーブルIDを返す
	/// 見つからない場合は -1 を返す
	/// </summary>
	/// <param name="app"></param>
	/// <param name="num"></param>
	/// <returns></returns>
	private int gchr_ptn_ctrl_idx_get(GameLib app, int num) {
		int ret_code = -1;
		{
			int idx;
			// The loop bound of 1 means only entry 0 is ever checked.
			for (idx = 0, ret_code = -1; idx < 1; ++idx) {
				int i = idx;
				if (gchr_ptn_ctrl_work[i].num == num) {
					ret_code = idx;
					break;
				}
			}
		}
		return ret_code;
	}

	/// <summary>
	/// 対象キャラクター画像連続切り抜き制御管理テーブルのパターン部分を
	/// 指定されたパターンインデックスのものと書き換える
	/// </summary>
	/// <param name="app"></param>
	/// <param name="idx"></param>
	/// <param name="ptn_idx"></param>
	/// <returns></returns>
	private int gchr_ptn_ctrl_tbl_set(GameLib app, int idx, int ptn_idx) {
		int ret_code;
		gameSystem.GCHR_PTN_CTRL _pctrl = gchr_ptn_ctrl_work[idx];
		gameSystem.PTN_DRAW _ptnd = _pctrl.tbl[ptn_idx];
		// A step with a negative cnt ends the sequence: num becomes -1, so gchr_ptn_ctrl_idx_get
		// no longer finds the entry.
		if (_ptnd.cnt >= 0) {
			_pctrl.ptn_idx = (short)ptn_idx;
			_pctrl.ptn_cnt = _ptnd.cnt;
			ret_code = 0;
		} else {
			_pctrl.num = -1;
			ret_code = -1;
		}
		return ret_code;
	}

	private void gchr_ptn_draw(GameLib app, int img, short[] _p_cut, int ptn, int x, int y, int pri, int alpha, int zoom) {
		short[] ptn_tbl = new short[6];
		// The cut table holds six shorts per pattern, so ptn 2 reads elements 12 to 17.
		ptn_tbl[0] = _p_cut[ptn*6];
		ptn_tbl[1] = _p_cut[ptn*6+1];
		ptn_tbl[2] = _p_cut[ptn*6+2];
		ptn_tbl[3] = _p_cut[ptn*6+3];
		ptn_tbl[4] = _p_cut[ptn*6+4];
		ptn_tbl[5] = _p_cut[ptn*6+5];
		draw_chr_cut(app, img, x, y, (short)(ptn_tbl[0]), (short)(ptn_tbl[1]), (short)(ptn_tbl[2]), (short)(ptn_tbl[3]), (short)(ptn_tbl[4]), (int)(ptn_tbl[5]), (int)(pri), (int)(alpha), (int)(zoom));
	}

	/// <summary>
	/// 対象キャラクター画像連続切り抜き制御管理テーブルの内容で描画する
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="pri"></param>
	/// <param name="alpha"></param>
	/// <param name="zoom"></param>
	private void gchr_ptn_ctrl_draw(GameLib app, int idx, int x, int y, int pri, int alpha, int zoom) {
		gameSystem.GCHR_PTN_CTRL _pctrl = gchr_ptn_ctrl_work[idx];
		gameSystem.PTN_DRAW _ptnd = _pctrl.tbl[_pctrl.ptn_idx];
		{
			int l1;
			int ptn;
			// Each step draws up to two layered patterns in order, and a -1 slot is skipped.
			for (l1 = 0; l1 < 2; ++l1) {
				ptn = _ptnd.ptn[l1];
				if (ptn != -1) {
					gchr_ptn_draw(app, _pctrl.img, _pctrl.cut, ptn, x, y, pri, alpha, zoom);
				}
			}
			// Each draw call counts as one frame. When the count reaches 0, the next table step is
			// loaded, and a terminating step frees the entry.
			--_pctrl.ptn_cnt;
			if (_pctrl.ptn_cnt <= 0) {
				if (gchr_ptn_ctrl_tbl_set(app, idx, (int)_pctrl.ptn_idx + 1) == -1) {
				}
			}
		}
	}

	/// <summary>
	/// 戦場MAP座標設定
	/// </summary>
	/// <param name="app"></param>
	/// <param name="mapNum"></param>
	private void mini_map_png_set(GameLib app, int mapNum) {
		//--戦場マップフラグ(0:OFF 1:ON)
		app.mini_map_png_act = 0;
	    // The lookup happens only while scr_flg[37] is nonzero. The table ends at a -1 in column
	    // 0, and if no row matches, mini_map_png_act stays 0.
	    if (app.scr_flg[37] != 0) {
			for (int i = 0; mini_map_png_data_tbl[i][0] != -1; i++) {
				if (mini_map_png_data_tbl[i][0] == mapNum) {
					int map_idx = mini_map_png_data_tbl[i][1];
					app.mini_map_png_px = mini_map_png_data_tbl[i][2];
					app.mini_map_png_py = mini_map_png_data_tbl[i][3];
					app.mini_map_png_w = (short)(Iget_image_width(shared_data.all_img[1]) * 1);
					app.mini_map_png_h = (short)(Iget_image_height(shared_data.all_img[1]) * 1);
					app.mini_map_png_siz = mini_map_png_size_tbl[map_idx];
					app.mini_map_png_act = 1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// 戦場MAP座標クリア
	/// </summary>
	/// <param name="app"></param>
	private void mini_map_png_clr(GameLib app) {
		app.mini_map_png_act = 0;
		// Clearing also frees image 1, which mini_map_png_set measured and mini_map_png_draw uses.
		Iimage_free(1);
	}

	/// <summary>
	/// 戦場MAP座標表示
	/// </summary>
	/// <param name="app"></param>
	private void mini_map_png_draw(GameLib app) {
		int sx, sy;

		// The image is centred on the screen. A width of 600 on a 960-wide screen gives sx 180.
		sx = (screen_width - app.mini_map_png_w) / 2;
		sy = (screen_height - app.mini_map_png_h) / 2;

		SprReq(shared_data.all_img[1], sx, sy, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
		mini_map_pos_draw(app, sx, sy);
		mini_map_waku_draw(app, sx, sy, app.mini_map_png_w, app.mini_map_png_h);
	}


	/// <summary>
	/// 戦場表示初期化
	/// </summary>
	/// <param name="app"></param>
	private void game_map_show_init(GameLib app) {
		// The map choice and object positions are always set first. When an image map is
		// available, the zoom setup below is skipped.
		mini_map_png_set(app, app.mapNum);
		mini_map_obj_pos_set(app, app.scr_hensu[3708], app.scr_hensu[3709], app.scr_hensu[3710]);
		if (app.mini_map_png_act != 0) {
			return;
		}

		int mw, mh;
		int n;
		int big_flg = 0;

		// The map size is taken in 60-pixel cells. The zoom is 3 with a 20-cell window, doubled to
		// 6 and 40 when either side exceeds 20 cells. For example, a 25 by 10 map gives 6 and 40.
		mw = (app.scr_max_x-app.scr_min_x) / 60;
		mh = (app.scr_max_y-app.scr_min_y) / 60;
		n=3;
		big_flg = 20;
		if (mw >big_flg || mh >big_flg) {
			n *= 2;
			big_flg *= 2;
		}
		app.mini_map_zoom = (short)(n);
		app.mini_map_put_w = app.mini_map_put_h = (short)(big_flg);
	}

	private void game_map_show(GameLib app) {
		//--２Ｄ座標クリア--
		shared_data.sys_2d_ofs_x = shared_data.sys_2d_ofs_y = 0;
//-- PAUSE CG origin--
		if (app.mini_map_png_act != 0) {
			// An image map replaces the cell-drawn map entirely.
			mini_map_png_draw(app);
			return;
		}

		//--現在マップ(アスキーチップ)--
		int px, py;
		int ww, wh;
		int w, h;

		ww = app.mini_map_put_w;
		wh = app.mini_map_put_h;
		// Both zoom settings give the same pixel size: 20*60/3 and 40*60/6 are both 400. Centred
		// in 960 by 640, that puts px at 280 and py at 120.
		w = ww * 60 / app.mini_map_zoom;
		h = wh * 60 / app.mini_map_zoom;
		px = (960 - w) / 2;
		py = (640 - h) / 2;
		mini_map_write(app, px, py, ww, wh);
		mini_map_waku_draw(app, px, py, w, h);
	}
}
