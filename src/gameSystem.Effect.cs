/*
 * Keeps item counts and the weapon list in step with script requests, answers what a character
 * owns or has equipped, and runs timed screen-transition effects. item_chk changes or tests one
 * item's count held in scr_flg and reports the outcome in scr_flg[2] and scr_hensu[288]; chk_event
 * uses item counts and script flags to pick which field event starts. Effects run in a fixed
 * order: efe_set stores the type, duration and precomputed per-row or per-edge rates in app,
 * efe_draw paints the current frame from the elapsed time, and disp_efe_ctrl counts the time down,
 * marks the effect finished and chains follow-up phases. efe_wait_set starts a closing or opening
 * scroll on the player character's screen position and drives that chain through efe_wait_pha.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class gameSystem
{
	/// <summary>
	/// アイテムを増減・チェックする
	/// </summary>
	/// <param name="app">現在の動作変数</param>
	/// <param name="num">アイテム番号(得る時に0なら変数から取得)</param>
	/// <param name="flg">フラグ</param>
	private int item_chk(GameLib app, int num, int flg)
	{
		int i;
		int ret = 1;
		int cnt;
		// Stays -1 unless a weapon entry is actually added; it gates writing the weapon name, and
		// is later reused to hold the total weapon count.
		int got_weapon = -1;
		// addr keeps the number as passed in and is not changed when num is read from
		// scr_hensu[302] or rebased below; all range tests and name-table lookups use addr, while
		// scr_flg indexing uses num.
		int addr = num;
		// Only assigned in the final state test; the method does not return it.
		int amount = 0; // 個数
		int chk_flg = 0; // 1:所持あり 2:最大 チェックフラグタイプ
		// Base index in scr_flg where per-item counts live; items numbered 286 and above use base
		// 600 with num rebased, so item 290 is stored in scr_flg[604].
		int scrflgAmt = 660; // フラグの先頭

		// Reading the number from scr_hensu[302] also clears that variable, so a value set by a
		// script is used by one call only.
		if (flg == 1 && num == 0) // 番号を変数から取得
		{
			num = app.scr_hensu[302];
			app.scr_hensu[302] = 0;
		}

		if (num >= 286) {
			scrflgAmt = 600;
			num -= 286;
		}

		if (flg == 1) // +(得た)
		{
			// item_chk_cnt is the amount to add; when it is 0 nothing is added, but the name and
			// category work values below are still written.
			if (app.item_chk_cnt > 0) {
				// Items below 60 or from 286 up enter the owned list when their stored count is
				// zero or have_item_list_chk returns 0, so adding to an item already counted does
				// not add it again.
				if (app.scr_flg[scrflgAmt + num] == 0 || have_item_list_chk(app, addr) == 0) {
					// 図鑑用アイテム以外所持リストに追加
					if (addr < 60 || addr >= 286) {
						have_item_list_add(app, addr);
					}
				}

				// Numbers 60 to 171 are weapons, each kept as a separate entry rather than a count
				// in scr_flg.
				if (addr >= 60 && addr < 172) // 武器追加
				{
					cnt = app.item_chk_cnt;

					// アイテムを確保
					if (get_have_wep_num(app) + cnt > get_now_wep_have_max(app)) {
						cnt = get_now_wep_have_max(app) - get_have_wep_num(app);
					}
					for (i = 0; i < cnt; i++) {
						// 武器の値を付随設定
						if (app.tbox_wep_param[0] != 0) {
							got_weapon = add_have_wep_item(app, addr, 0, new Int16[] { app.tbox_wep_param[1], app.tbox_wep_param[2], app.tbox_wep_param[3], app.tbox_wep_param[4],
												   app.tbox_wep_param[5], app.tbox_wep_param[6], app.tbox_wep_param[7], app.tbox_wep_param[8],
												   app.tbox_wep_param[9] });
						} else {
							got_weapon = add_have_wep_item(app, addr, 0, new Int16[] { });
						}
					}

					// アイテム確保用の引数を初期化
					app.tbox_wep_param[0] = 0;

					// Stores the index of the last weapon added plus one, so it is 0 when nothing
					// was added.
					app.tbox_wep_idx = (Int16)(got_weapon + 1);
				} else {
					//フラグ立てる
					cnt = (app.scr_flg[scrflgAmt + num] & 255) + app.item_chk_cnt;
					if (cnt > 99) {
						cnt = 99;
					}
					app.scr_flg[scrflgAmt + num] = (SByte)cnt;
				}
			}
		} else if (flg == 0 && app.item_chk_cnt > 0) // -(取った)
		{
			// Removal only changes counted items; weapons 60 to 171 are not taken away here,
			// though their state is still tested below.
			if (addr < 60 || addr >= 172) {
				cnt = (app.scr_flg[scrflgAmt + num] & 255) - app.item_chk_cnt;
				// When the count reaches zero or below it is cleared, and for listed items the
				// owned list is rebuilt through have_item_list_reset so the item drops out.
				if (cnt <= 0) {
					app.scr_flg[scrflgAmt + num] = 0;

					if (addr < 60 || addr >= 286) {
						have_item_list_reset(app);
					}
				} else {
					if (cnt > 99) {
						cnt = 99;
					}
					app.scr_flg[scrflgAmt + num] = (SByte)cnt;
				}
			}
		}

		// Modes 2 and 3 only test; other modes set chrMakChk and write the item's name and
		// category into the work values for message text.
		if (flg != 2 && flg != 3) {
			app.chrMakChk = true;

			// 名前をワークにセット

			if (addr >= 60 && addr < 172) {
				// The weapon name comes from the entry just added, since weapon names depend on
				// the stored entry rather than only on the item number.
				if (got_weapon >= 0) {
					app.code_put_work_str[0] = get_have_wep_name_code(app, got_weapon, 1); //得たもの
				}
			} else {
				// japan selects between the two name tables, both indexed by addr.
				if (japan) {
					app.code_put_work_str[0] = item_nam_tbl[addr]; //得たもの
				} else if (!japan) {
					app.code_put_work_str[0] = e_item_nam_tbl[addr]; //得たもの
				}
			}

			// 種別と種別内番号をセット
			for (i = 0; i < 5; i++) {
				// Finds the first of five category bases that addr is below; i - 1 is then the
				// category that holds addr, and past all five bases i ends at 5, giving category
				// 4.
				if (addr < item_base_tbl[i]) {
					break;
				}
			}
			// Packs the category into bits 8 and up and the offset within it into the low bits, so
			// category 2 with offset 5 gives 0x205, which is 517.
			app.scr_hensu[288] = (Int16)((i - 1) << 8 | addr - item_base_tbl[i - 1]);
		}

		// 所持状態を判定

		if (addr >= 60 && addr < 172) // 武器判定
		{
			// For weapons the state uses the total number of weapon entries held, not how many of
			// this particular weapon are held.
			got_weapon = get_have_wep_num(app);

			// chk_flg becomes 2 when the weapon list is full and 1 when it holds any; with none,
			// ret is 0.
			if (got_weapon >= get_now_wep_have_max(app)) {
				chk_flg = 2;
			} else if (got_weapon > 0) {
				chk_flg = 1;
			} else {
				ret = 0;
			}

			amount = got_weapon;
			// In test modes ret is 0 when fewer weapons are held in total than item_chk_cnt.
			if (flg == 2 || flg == 3) {
				if (amount < app.item_chk_cnt) {
					ret = 0;
				}
			}
		} else {
			// Counts are read here as signed bytes; since both paths cap stored values at 99, they
			// read the same as the & 255 form used above.
			if (app.scr_flg[scrflgAmt + num] >= 99) {
				chk_flg = 2;
			} else if (app.scr_flg[scrflgAmt + num] > 0) {
				chk_flg = 1;
			} else {
				ret = 0;
			}

			amount = app.scr_flg[scrflgAmt + num];
			// Mode 2 returns 0 when fewer than item_chk_cnt are held; mode 3 sets chk_flg to 2
			// when adding would exceed 99 without changing ret, so holding 95 and testing 5
			// reports full.
			if (flg == 2 && amount < app.item_chk_cnt) {
				ret = 0;
			} else if (flg == 3 && app.scr_flg[scrflgAmt + num] + app.item_chk_cnt > 99) {
				chk_flg = 2;
			}
		}
		// scr_flg[2] carries the state type (0 none, 1 held, 2 full) back to the calling script.
		app.scr_flg[2] = (SByte)chk_flg;

		// Resets the amount to 1 after every call, so a caller wanting another amount must set
		// item_chk_cnt again before each call.
		app.item_chk_cnt = 1;
		// Returns 1 when the item is held (or enough are held in test modes) and 0 otherwise.
		return ret;
	}


    /// <summary>
    /// バー表示下請け
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <param name="x">X座標</param>
    /// <param name="y">Y座標</param>
    /// <param name="idx">インデックス</param>
    /// <param name="dsp_max">表示アイテム数</param>
    /// <param name="line_max">最大行数</param>
    /// <param name="retu">末尾座標</param>
    /// <param name="all_ht">バーの高さ全体</param>
    private void draw_item_bar_sub(GameLib app, int x, int y, int idx, int dsp_max, int line_max, int retu, int all_ht)
    {
    }


	
    /// <summary>
    /// カーソル表示
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <param name="x">表示座標</param>
    /// <param name="y">表示座標</param>
    /// <param name="wh">領域幅高さ</param>
    /// <param name="ht">領域高さ</param>
    /// <param name="mode">表示モード</param>
    private void cur_disp(GameLib app, int x, int y, int wh, int ht, int mode)
    {
    }


    /// <summary>
    /// トレランス量変化
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <param name="add">加算値</param>
    private void tr_gauge_add(GameLib app, int @add, int idx)
    {
        // k is the multiplier on the gauge change; it starts at 1, gains 1 while the first battle
        // character is alive and btl_jinkei_type is 1, then gains the equipment effect divided by
        // 100 with integer division.
        int k = 1;
        if (app.btl_chr_hp[0] > 0 && app.btl_jinkei_type == 1)
        {
            k++;     //トレランスビバルディ
        }
        // An effect value below 100 adds nothing; adding 10 with the formation bonus and an effect
        // of 100 gives k = 3 and raises the gauge by 30.
        k += soubi_kouka_chk(app, idx, (int)SOUBI_TYPE.TYPE_YOKUSEI) / 100; //トレランス増
        // The gauge is scr_hensu[393], clamped from 0 up to the limit held in scr_hensu[762], so
        // negative amounts lower it but never below zero.
        app.scr_hensu[393] += (Int16)(add * k);
        if (app.scr_hensu[393] > app.scr_hensu[762])
        {
            app.scr_hensu[393] = app.scr_hensu[762];
        }
        else if (app.scr_hensu[393] < 0)
        {
            app.scr_hensu[393] = 0;
        }
    }

    /// <summary>
    /// 装備品チェック1(no以下)
    /// </summary>
    /// <param name="idx">キャラクタ</param>
    /// <param name="item_no">装備品番号</param>
    /// <returns></returns>
    private int chr_soubi_chk(GameLib app, int idx, int item_no)
    {
        // Chooses the test by item number range: below 172 the weapon slot, below 226 the armour
        // slot, otherwise ace_soubi_chk; the result is the count of matches, 0 or 1 for the slot
        // tests.
        int k = 0;

        if (item_no < 172) //武器(SOUBI_WEPRENGE) //172
        {
            k = chr_wep_chk(app, idx, item_no);
        }
        else if (item_no < 226) //鎧(SOUBI_AMROFF) //226
        {
            k = chr_amr_chk(app, idx, item_no);
        }
        else //行動関連(SOUBI_ACE)
        {
            k = ace_soubi_chk(app, idx, item_no);
        }
        return k;
    }
    /// <summary>
    /// 武器チェック1
    /// </summary>
    /// <param name="idx">キャラクタ</param>
    /// <param name="wep_no">武器番号</param>
    /// <returns></returns>
    private int chr_wep_chk(GameLib app, int idx, int wep_no)
    {
        int k = 0;

        // Outside battle any character index is tested; in battle only indices below btl_ply_max,
        // and others return 0.
        if (!app.battle_flg || idx < app.btl_ply_max)
        {
            // scr_hensu[269 + idx] gives the character's slot number, and the equipped weapon for
            // that slot is stored at 514 plus that number.
            if (app.scr_hensu[514 + app.scr_hensu[269 + idx]] == wep_no)
            {
                k++;
            }
        }
        return k;
    }
    /// <summary>
    /// 鎧チェック1
    /// </summary>
    /// <param name="idx">キャラクタ</param>
    /// <param name="amr_no">鎧番号</param>
    /// <returns></returns>
    private int chr_amr_chk(GameLib app, int idx, int amr_no)
    {
        int k = 0;

        // Same rule as chr_wep_chk, reading the armour stored at 522 plus the character's slot
        // number.
        if (!app.battle_flg || idx < app.btl_ply_max)
        {
            if (app.scr_hensu[522 + app.scr_hensu[269 + idx]] == amr_no)
            {
                k++;
            }
        }
        return k;
    }

	/// <summary>
    /// エフェクトセット
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <param name="flg">フラグ</param>
    /// <param name="time">時間</param>
    /// <param name="spd">速度</param>
    /// <param name="bg">背景色</param>
    /// <param name="key_wait">キー入力受付開始時間</param>
    private void efe_set(GameLib app, int flg, int time, int spd, int bg, int key_wait)
    {
        // The requested time is doubled, so an effect lasts twice as many control ticks as asked;
        // time must be non-zero for the line and zigzag set-ups below, which divide by it.
        time *= 2;

        // For the whole-screen scroll types, 9999 in spd or bg selects 480 and 320, half of the
        // 960 by 640 area that efe_draw fills by default.
        if (flg == KEY_DIR_SC_UP || flg == KEY_DIR_SC_UP - 1) //全体スクロール
        {
            if (spd == 9999)
            {
                spd = 480;
            }

            if (bg == 9999)
            {
                bg = 320;
            }
        }

        // The start time and the running time begin equal; efe_draw measures elapsed time as their
        // difference and disp_efe_ctrl counts the running time down.
        app.efe_draw_flg = flg;
        app.efe_draw_st_time = app.efe_draw_time = time;
        app.efe_draw_spd = spd;
        app.efe_draw_next_bg = bg;

        // A bg of 9 takes the colour index from scr_hensu[1090] instead of the argument.
        if (bg == 9)
        {
            app.efe_draw_next_bg = app.scr_hensu[1090];
        }

        // Only stored here; this code never reads efe_draw_key_wait.
        app.efe_draw_key_wait = key_wait;

        // Each row gets a random start left of the screen and a speed scaled by KEY_DIR_18, chosen
        // so that after the full time start plus distance reaches 1048; efe_draw divides elapsed
        // times speed by KEY_DIR_18 to undo the scaling.
        if (flg == 5 || flg == 4) // バツ抜き
        {
            for (int i = 0; i < KEY_DIR_18; i++)
            {
                app.efe_draw_slide_x[i] = (Int16)(-(KEY_DIR_26 + srnd(app) % KEY_DIR_16 * 5));
                app.efe_draw_slide_spd[i] = (Int16)((1048 - app.efe_draw_slide_x[i]) * KEY_DIR_18 / time);
            }
        }
        else if (flg == KEY_DIR_6 || flg == KEY_DIR_5) // ギザ
        {
            // The first KEY_DIR_2 rows start 8 further left per row and the rest start from -128
            // moving back right by 8 per row, giving a zigzag leading edge; all rows share the
            // speed 1440 / time.
            for (int i = 0; i < KEY_DIR_2; i++)
            {
                app.efe_draw_slide_x[i] = (Int16)(-(8 * i));
                app.efe_draw_slide_spd[i] = (Int16)(1440 / time);
            }

            for (int i = KEY_DIR_2; i < KEY_DIR_18; i++)
            {
                app.efe_draw_slide_x[i] = (Int16)(-(128 - 8 * (i - KEY_DIR_2)));
                app.efe_draw_slide_spd[i] = (Int16)(1440 / time);
            }
        }
		else if (flg == KEY_DIR_SC_UP || flg == KEY_DIR_SC_UP - 1) // 全体スクロール
		{
			// For scroll types the spd and bg arguments give the point the borders close toward, x
			// in spd and y in bg; the stored speed and colour are zeroed after being read.
			app.efe_draw_spd = app.efe_draw_next_bg = 0;
			// Guards the four divisions below against a zero time.
			if(time <= 0) { time = 1; }
			// The four values are fixed-point per-tick growth rates for the top, bottom, left and
			// right borders, each being the distance from that edge to the point divided by time;
			// bottom and right measure from the screen size when there is an offset, else from 640
			// and 960.
			app.efe_para_fix[0] = (bg << KEY_DIR_SC_UP) / time;
			if(screen_ofy != 0)
				app.efe_para_fix[1] = ((screen_height - (bg + screen_ofy)) << KEY_DIR_SC_UP) / time;
			else
				app.efe_para_fix[1] = ((640 - bg) << KEY_DIR_SC_UP) / time;
			app.efe_para_fix[2] = (spd << KEY_DIR_SC_UP) / time;
			if(screen_ofx != 0)
				app.efe_para_fix[3] = ((screen_width - (spd + screen_ofx)) << KEY_DIR_SC_UP) / time;
			else
				app.efe_para_fix[3] = ((960 - spd) << KEY_DIR_SC_UP) / time;
		}
		else if (flg == KEY_DIR_7) // ズーム
		{
			// spd is the target zoom in percent; next_bg holds the per-tick change in 16.16 fixed
			// point and para_fix[0] the start zoom, so going from 1.0 to 150 over 20 ticks gives a
			// change of 1638 per tick.
			app.efe_draw_next_bg = (int)(((spd / 100.0f - layer_zoom[1]) * 65536.0f) / time);
			app.efe_para_fix[0] = (int)(layer_zoom[1] * 65536.0f);
		}
	}


    /// <summary>
    /// エフェクト描画
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <returns></returns>
    private void efe_draw(GameLib app)
    {
        // Paints one frame of the current effect from elapsed time (start minus remaining); it
        // draws only, and disp_efe_ctrl advances the time.
        int i, j, k, x, y, h;
        // Defaults cover the 960 by 640 area; a screen offset moves the origin to the negative
        // offset and uses the full screen size so the margins are covered too.
        int ht = 640;

        x = 0;
        y = 0;
        h = 166;
        int wdth = 960;
        if (screen_ofx != 0)
        {
            x = -screen_ofx;
            wdth = screen_width;
        }
        if (screen_ofy != 0)
        {
            y = -screen_ofy;
            ht = screen_height;
        }
        // In this game phase the message canvas is flushed first so no message window stays under
        // the effect.
        if (app.gamPha == KEY_DIR_20) //メッセージウィンドウは消す
        {
            str_canvas_flush();
        }

        switch (app.efe_draw_flg)
        {
            //-------------------------------------------------
            case 10: //上から下へ
                // Falls into case 1, which draws the same way.
                h = screen_height;
                goto case 1;
            //-------------------------------------------------
            case 1: //下から push
				h = screen_height;
                // Blinks a filled screen: halving the time undoes the doubling in efe_set, and the
                // fill shows while that value modulo spd * 2 is below 2, so with spd 3 it is drawn
                // on 2 steps out of every 6; spd must be non-zero.
                if (app.efe_draw_time / 2 % (app.efe_draw_spd * 2) < 2)
                {
                    __setColor(app, col_tbl[app.efe_draw_next_bg]);
                    _fillRect(x, y, wdth, h);
                }
                // Asks for the map to be redrawn on the next update.
                app.map_rewrite_flg = 1;
                break;

            //-------------------------------------------------
            case 2: //右から shut
                __setColor(app, 0);
                // k is the width of each of the KEY_DIR_SC_UP black strips; it starts at wdth /
                // KEY_DIR_SC_UP - 2, shrinks by spd per tick and stops at 0, each strip aligned to
                // the right of its KEY_DIR_6 step.
                k = wdth / KEY_DIR_SC_UP - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_spd - 2;
                if (k < 0)
                {
                    k = 0;
                }
                if (app.efe_draw_next_bg != 0)
                {
                    // A non-zero next_bg limits the strips' height to that value instead of the
                    // full height.
                    ht = app.efe_draw_next_bg;
                }
                for (i = 0; i < KEY_DIR_SC_UP; i++)
                {
                    _fillRect(x + (i * KEY_DIR_6 + KEY_DIR_6 - k), y, k, ht);
                }
                app.map_rewrite_flg = 1;
                break;
            //-------------------------------------------------
            case 3: //右から open
                __setColor(app, 0);
                // The opposite of case 2: strips start 2 wide, grow by spd per tick up to wdth /
                // KEY_DIR_SC_UP and are aligned to the left of each step.
                k = (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_spd + 2;
                if (k > wdth / KEY_DIR_SC_UP)
                {
                    k = wdth / KEY_DIR_SC_UP;
                }
                if (app.efe_draw_next_bg != 0)
                {
                    ht = app.efe_draw_next_bg;
                }
                for (i = 0; i < KEY_DIR_SC_UP; i++)
                {
                    _fillRect(x + i * KEY_DIR_6, y, k, ht);
                }
                app.map_rewrite_flg = 1;
                break;

            case 5: //横線
                for (i = 0; i < KEY_DIR_18; i++)
                {
                    __setColor(app, 0);

                    // j is the row's leading edge: its start plus 8 plus the distance covered so
                    // far, with the KEY_DIR_18 scaling from efe_set divided out.
                    j = app.efe_draw_slide_x[i] + 8 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / KEY_DIR_18;

                    // The seven stacked rectangles with stepped widths form the row's shaped tip
                    // at j, and the last call fills the part the row has already covered.
                    _fillRect(x + j, i * KEY_DIR_6, 8, 2);
                    _fillRect(x + j, i * KEY_DIR_6 + 2, KEY_DIR_2, 3);
                    _fillRect(x + j, i * KEY_DIR_6 + 5, KEY_DIR_10, 3);
                    _fillRect(x + j, i * KEY_DIR_6 + 8, KEY_DIR_18, 4);
                    _fillRect(x + j, i * KEY_DIR_6 + KEY_DIR_SC_UP, KEY_DIR_10, 3);
                    _fillRect(x + j, i * KEY_DIR_6 + KEY_DIR_1, KEY_DIR_2, 3);
                    _fillRect(x + j, i * KEY_DIR_6 + KEY_DIR_4, 8, 2);
                    _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6, 8 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / KEY_DIR_18, KEY_DIR_6);
                }
                break;

            case 4: //縦線
                for (i = 0; i < KEY_DIR_18; i++)
                {
                    __setColor(app, 0);

                    // Rows are 8 pixels high; the seven one-pixel lines left of j form a stepped
                    // tip, and the last rectangle blacks out from j to the right edge, its width
                    // kept from going negative.
                    j = app.efe_draw_slide_x[i] + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / KEY_DIR_18;

                    _fillRect(x + j - 8, i * 8, 8, 1);
                    _fillRect(x + j - KEY_DIR_2, i * 8 + 1, KEY_DIR_2, 1);
                    _fillRect(x + j - KEY_DIR_10, i * 8 + 2, KEY_DIR_10, 1);
                    _fillRect(x + j - KEY_DIR_18, i * 8 + 3, KEY_DIR_18, 1);
                    _fillRect(x + j - KEY_DIR_10, i * 8 + 4, KEY_DIR_10, 1);
                    _fillRect(x + j - KEY_DIR_2, i * 8 + 5, KEY_DIR_2, 1);
                    _fillRect(x + j - 8, i * 8 + 6, 8, 1);
                    _fillRect(x + j, i * 8, wdth - j >= 0 ? wdth - j : 0, 8);
                }
                break;

            //-------------------------------------------------
            case 6: //上下から
                __setColor(app, 0);
                // j is the number of horizontal bands the effect can draw from each edge.
                j = (screen_height + KEY_DIR_25) / KEY_DIR_26;

                for (i = 0; i < j; i++)
                {
                    // Band i appears once i ticks have passed, so one new band starts each tick.
                    if (1 + app.efe_draw_st_time - app.efe_draw_time <= i)
                    {
                        break;
                    }

                    // A band's thickness grows by 2 per tick since it started, up to KEY_DIR_6;
                    // three ticks after band 0 starts it is 7 thick, before the cap.
                    k = 1 + (1 + app.efe_draw_st_time - app.efe_draw_time - i - 1) * 2;
                    if (k > KEY_DIR_6)
                    {
                        k = KEY_DIR_6;
                    }

                    // h, the elapsed time capped at 14, shifts every band upward so the pattern
                    // slides as it fills.
                    h = 1 + app.efe_draw_st_time - app.efe_draw_time - 1;
                    if (h > 14)
                    {
                        h = 14;
                    }

                    // Each band is drawn twice, once measured from the top and once mirrored from
                    // the bottom.
                    _fillRect(x, -screen_ofy + 14 + i * KEY_DIR_6 - h, wdth, k);
                    _fillRect(x, 640 + screen_ofy - 6 - i * KEY_DIR_6 - h, wdth, k);
                }
                break;
            //-------------------------------------------------
            case 8: //台形
                __setColor(app, 0);

                // 7864320 / 65536 is 120, so the border thickness falls from 120 at the start to 0
                // at the end; with a start of 40 and 20 remaining it is 60.
                k = app.efe_draw_time * (7864320 / app.efe_draw_st_time) / 65536;

                for (i = 0; i < 2; i++)
                {
                    // Four rectangles make a frame of thickness k around the 640-high area; the
                    // loop draws the same frame twice.
                    _fillRect(x, 0, wdth, k);
                    _fillRect(x, 640 - k, wdth, k);
                }

                for (i = 0; i < 2; i++)
                {
                    _fillRect(x, k, k, 640 - (k * 2));
                    _fillRect(x + wdth - k, k, k, 640 - (k * 2));
                }
                app.map_rewrite_flg = 1;
                break;
            //-------------------------------------------------
            case 9: //台形(逆)
                __setColor(app, 0);

                // Reverse of case 8: the frame grows from 0 to 120 as time passes.
                k = (app.efe_draw_st_time - app.efe_draw_time) * (7864320 / app.efe_draw_st_time) / 65536;

                for (i = 0; i < 2; i++)
                {
                    _fillRect(x, 0, wdth, k);
                    _fillRect(x, 640 - k, wdth, k);
                }

                for (i = 0; i < 2; i++)
                {
                    _fillRect(x, k, k, 640 - (k * 2));
                    _fillRect(x + wdth - k, k, k, 640 - (k * 2));
                }
                app.map_rewrite_flg = 1;
                break;
            //-------------------------------------------------
            case 11: //中から
            case 12: //外から
                __setColor(app, 0);

                // When the flag equals KEY_DIR_SC_UP the borders use elapsed time and grow;
                // otherwise they use remaining time and shrink; one is added so the first frame
                // already shows a border.
                if (app.efe_draw_flg == KEY_DIR_SC_UP)
                {
                    k = app.efe_draw_st_time - app.efe_draw_time;
                }
                else
                {
                    k = app.efe_draw_time;
                }

                k = k + 1;

                // Each border thickness is a rate stored by efe_set times k, divided by 4096; the
                // bottom and right borders are placed against the far edges.
                i = (int)((app.efe_para_fix[1] * k) / 4096.0f);
                j = (int)((app.efe_para_fix[3] * k) / 4096.0f);

                _fillRect(x, y, wdth, (int)((app.efe_para_fix[0] * k) / 4096.0f));	//上
                _fillRect(x, y + ht - i, wdth, i);																					//下
                _fillRect(x, y, (int)((app.efe_para_fix[2] * k) / 4096.0f), ht);				//左
                _fillRect(x + (wdth - j), y, j, ht);																//右
                break;

            case 13: //FADE-OUT
            case 14: //FADE-IN
                // Alpha is 255 divided by the start time times the remaining (fade-out) or elapsed
                // (fade-in) time; the division comes first, so a start of 10 gives steps of 25 and
                // tops out at 250, and a start above 255 leaves alpha at 0.
                if (app.efe_draw_flg == KEY_DIR_SC_DN)
                {
                    i = 255 / app.efe_draw_st_time * app.efe_draw_time;
                }
                else
                {
                    k = app.efe_draw_st_time - app.efe_draw_time;
                    i = 255 / app.efe_draw_st_time * k;
                    if (i > 255)
                    {
                        i = 255;
                    }
                }
                // alpha_mode 2 applies only to this black fill and is reset to 0 straight after,
                // so later drawing is not blended this way.
                shared_data.alpha_mode = 2;
                if (app.efe_draw_next_bg != 0)
                {
                    ht = app.efe_draw_next_bg;
                }
                // Black with the alpha shifted up by KEY_DIR_10 above the colour bits; i3d_flush
                // then pushes the fill out at once.
                fillRectRGB(x, y, wdth, ht, 0 | (i & 255) << KEY_DIR_10, 0, 1);
                shared_data.alpha_mode = 0;
                i3d_flush(app);
                break;

            case 15: //フラッシュ ON->OFF
            case 16: //フラッシュ OFF->ON
                // Same alpha ramp as the fades, but drawn in white with alpha_mode 1.
                if (app.efe_draw_flg == KEY_DIR_1)
                {
                    i = 255 / app.efe_draw_st_time * app.efe_draw_time;
                }
                else
                {
                    k = app.efe_draw_st_time - app.efe_draw_time;
                    i = 255 / app.efe_draw_st_time * k;
                    if (i > 255)
                    {
                        i = 255;
                    }
                }
                shared_data.alpha_mode = 1;
                if (app.efe_draw_next_bg != 0)
                {
                    ht = app.efe_draw_next_bg;
                }
                fillRectRGB(x, y, wdth, ht, 0xffffff | (i & 255) << KEY_DIR_10, 0, 1);
                shared_data.alpha_mode = 0;
                i3d_flush(app);
                break;

            case 17: //フラッシュ(黒)
            case 18: //フラッシュ(消)
                // j steps from 0 toward 180 over the effect, and spd times sin_get(j) divided by
                // 65536 gives the alpha, so its strength is set by spd.
                j = 180 / app.efe_draw_st_time * (app.efe_draw_st_time - app.efe_draw_time);
                j = app.efe_draw_spd * sin_get(j) / 65536;
                if (app.efe_draw_flg == KEY_DIR_3)
                {
                    shared_data.alpha_mode = 2;
                    // Repacks the three colour bytes of next_bg and puts the computed alpha above
                    // them at KEY_DIR_10.
                    i = ((app.efe_draw_next_bg & 255) & 255 | ((app.efe_draw_next_bg >> 8 & 255) & 255) << 8
                          | ((app.efe_draw_next_bg >> KEY_DIR_2 & 255) & 255) << KEY_DIR_2 | (j & 255) << KEY_DIR_10);
                }
                else
                {
                    shared_data.alpha_mode = 1;
                    i = 0xffffff | (j & 255) << KEY_DIR_10;
                }
                fillRectRGB(x, y, wdth, ht, i, 0, 1);
                shared_data.alpha_mode = 0;
                i3d_flush(app);
                break;

            case 20: //横クロス
                __setColor(app, 0);
                // Even rows grow from the left and odd rows from the right, each by its speed per
                // tick plus one tick; the three sub-strips offset by 8, 4 and 0 form a slanted
                // tip, slanting one way for rows below KEY_DIR_2 and the other way for the rest.
                for (i = 0; i < KEY_DIR_18; i += 2)
                {
                    if (i < KEY_DIR_2)
                    {
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 8, 7);
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6 + 7, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6 + 14, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], 6);
                    }
                    else
                    {
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], 6);
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6 + 6, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(app.efe_draw_slide_x[i], x + i * KEY_DIR_6 + KEY_DIR_SC_DN, (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 8, 7);
                    }
                }

                for (i = 1; i < KEY_DIR_18; i += 2)
                {
                    if (i < KEY_DIR_2)
                    {
                        // Odd rows are anchored at the right edge and grow leftward, their start
                        // mirrored by negating the row's slide value.
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] - 8, i * KEY_DIR_6,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 8, 7);
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] - 4, i * KEY_DIR_6 + 7,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], i * KEY_DIR_6 + 14,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], 6);
                    }
                    else
                    {
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], i * KEY_DIR_6,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i], 6);
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] - 4, i * KEY_DIR_6 + 6,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(x + wdth + app.efe_draw_slide_x[i] * -1 - (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] - 8, i * KEY_DIR_6 + KEY_DIR_SC_DN,
                                      (app.efe_draw_st_time - app.efe_draw_time + 1) * app.efe_draw_slide_spd[i] + 8, 7);
                    }
                }
                break;

            case 19: //横クロス(逆)
                __setColor(app, 0);
                // Reverse cross: strips start wider than the screen by KEY_ALL_WORK_IDX and shrink
                // by each row's speed per elapsed tick, even rows toward the left and odd rows
                // toward the right.
                for (i = 0; i < KEY_DIR_18; i += 2)
                {
                    if (i < KEY_DIR_2)
                    {
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 8, 7);
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6 + 7, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6 + 14, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], 6);
                    }
                    else
                    {
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], 6);
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6 + 6, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 4, 7);
                        _fillRect(x + app.efe_draw_slide_x[i], i * KEY_DIR_6 + KEY_DIR_SC_DN, wdth + KEY_ALL_WORK_IDX - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 8, 7);
                    }
                }

                for (i = 1; i < KEY_DIR_18; i += 2)
                {
                    if (i < KEY_DIR_2)
                    {
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], i * KEY_DIR_6,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], 7);
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 4, i * KEY_DIR_6 + 7,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] - 4, 7);
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 8, i * KEY_DIR_6 + 14,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] - 8, 6);
                    }
                    else
                    {
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 8, i * KEY_DIR_6,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] - 8, 6);
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] + 4, i * KEY_DIR_6 + 6,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] - 4, 7);
                        _fillRect(x - KEY_ALL_WORK_IDX + app.efe_draw_slide_x[i] * -1 + (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], i * KEY_DIR_6 + KEY_DIR_SC_DN,
                                     1080 - (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i], 7);
                    }
                }
                break;

            case 21:
				// Linear zoom: start zoom plus the per-tick change times the ticks elapsed; with a
				// start of 1.0 and a change of 1638 per tick, after 10 ticks the zoom is about
				// 1.25.
				layer_zoom[1] = app.efe_para_fix[0] / 65536.0f + ((app.efe_draw_next_bg / 65536.0f) * (app.efe_draw_st_time - app.efe_draw_time));
                break;

            case 22: // ダンジョンマップ表示
                // i counts in steps of two ticks; steps 0 to 2 flash grey on even steps, steps 3
                // to 10 show eight animation frames, and later steps show black.
                i = (app.efe_draw_st_time - app.efe_draw_time) / 2;

                if (i < 3)
                {
                    if (i % 2 == 0)
                    {
                        __setColor(app, 0x999999); // グレー画面
                        _fillRect(0, 0, 960, 640);
                    }
                }
                else if (i < 11) // マップアニメ
                {
                    i -= 3;

                    // Frames come from a sheet two columns wide and 128 high per row, scaled to
                    // cover the area plus 2 pixels; step 9 gives frame 6, column 0, row 3.
                    SprReqSubF(shared_data.all_img[KEY_DIR_25], x, y, (Int16)((i % 2) * SYS_KEY_BUTTON_ON), (Int16)((i / 2) * 128), (Int16)(SYS_KEY_BUTTON_ON), 128, 0, 0,
                                (wdth + 2) / 256.0f, (ht + 2) / 128.0f, 0, -1, 0, 100, 100);
                }
                else
                {
                    __setColor(app, 0); // 黒画面
                    _fillRect(0, 0, 960, 640);
                }
                break;
        }
    }


    /// <summary>
    /// エフェクトコントロール
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    /// <returns></returns>
    private bool disp_efe_ctrl(GameLib app)
    {
        bool ret_flg = false;

        // On the first call, while no time has passed, these effect types clear scr_flg[59] and
        // reset scr_flg[177] from 2 to 0.
        if (app.efe_draw_time == app.efe_draw_st_time)
        {
            if (app.efe_draw_flg == 2 || app.efe_draw_flg == 4 || app.efe_draw_flg == 8 || app.efe_draw_flg == 11 || app.efe_draw_flg == KEY_DIR_SC_DN || app.efe_draw_flg == KEY_DIR_1 ||
                app.efe_draw_flg == KEY_DIR_5)
            {
                app.scr_flg[59] = 0;

                if (app.scr_flg[177] == 2)
                {
                    app.scr_flg[177] = 0;
                }
            }
        }

        // Called once per tick after efe_set; the effect ends when this count reaches 0, and the
        // method returns true only on that call.
        app.efe_draw_time--;

        if (app.efe_draw_time == 0)
        {
            ret_flg = true;
            // At the end these effect types set not_flip_cnt to 1 and mark scr_flg[59] as 1, or 3
            // for the KEY_DIR_2 type.
            if (app.efe_draw_flg == 3 || app.efe_draw_flg == 6 || app.efe_draw_flg == 5 || app.efe_draw_flg == 9 || app.efe_draw_flg == KEY_DIR_SC_UP || app.efe_draw_flg == 14 ||
                app.efe_draw_flg == KEY_DIR_2 || app.efe_draw_flg == KEY_DIR_6 || app.efe_draw_flg == KEY_DIR_8)
            {
                app.not_flip_cnt = 1;
                if (app.efe_draw_flg != KEY_DIR_2)
                {
                    app.scr_flg[59] = 1;
                }
                else
                {
                    app.scr_flg[59] = 3;
                }
            }
			else if (app.efe_draw_flg == KEY_DIR_7) // ズーム
			{
				// Sets the final zoom exactly from the target percent rather than keeping the
				// stepped value, and a target of 100 sets zoom_normal_flg.
				layer_zoom[1] = app.efe_draw_spd / 100.0f;
				if (app.efe_draw_spd == 100)
				{
					zoom_normal_flg = 1;
				}
			}

            // Bit 0x80 marks the effect as finished while keeping its type in the low seven bits,
            // which the test below reads back with & 127.
            app.efe_draw_flg = (Int16)(app.efe_draw_flg | 0x80);

            // Follow-up phases run only while game_end_flg is at most 1.
            if (app.game_end_flg <= 1)
            {
                // Phase 1 means a closing scroll just finished: it moves to phase 2, performs any
                // pending warp (-1 in efe_wait_worp_x means none) and, when scr_hensu[6] is 0,
                // starts the opening scroll as phase 3.
                if (app.efe_wait_pha == 1)
                {
                    app.efe_wait_pha = 2;
                    if (app.efe_wait_worp_x != -1)
                    {
                        chara_worp(app, app.efe_wait_worp_x, app.efe_wait_worp_y, app.efe_wait_worp_muki);
                        app.efe_wait_worp_x = -1;
                    }

                    if (app.scr_hensu[6] == 0) // モード
                    {
                        efe_wait_set(app, 3);
                    }
                }
                else if (app.efe_wait_pha == 3)
                {
                    // Phase 3 means the opening scroll finished: the chain ends and the effect
                    // flag is cleared completely.
                    app.efe_wait_pha = 0;
                    app.efe_draw_flg = 0;
                }

                if (app.efe_end_next_pha != 0 && app.efe_end_next_pha != -1)
                {
                    // A pending next phase is applied once and the field is set to -1.
                    app.gamPha = app.efe_end_next_pha;
                    app.efe_end_next_pha = -1;

                    // If the finished effect was type 14, a short KEY_DIR_SC_DN effect of 5
                    // (doubled to 10 ticks) starts at once; after phase 3 cleared the flag to 0
                    // this test is false.
                    if ((app.efe_draw_flg & 127) == 14) //終わったエフェクトがFADE-INなら
                    {
                        efe_set(app, KEY_DIR_SC_DN, 5, 0, 0, 0);
                    }
                }
            }
        }

        return ret_flg;
    }


    /// <summary>
    /// エフェクト待機
    /// </summary>
    /// <param name="app">現在の動作変数</param>
    private void efe_wait_set(GameLib app, int pha)
    {
        // Works out the player character's screen position, which is used as the point the scroll
        // closes to or opens from.
        int x, y;

        // With scroll views listed in scr_hensu[290] onward, the search runs backwards for the
        // view that follows the player, and the position is taken relative to that view plus its
        // offset.
        if (app.scr_hensu[290] > 0)
        {
            int scrno;
            int chr = app.plyIdx;

            for (scrno = app.scr_hensu[290]; scrno >= 0; scrno--)
            {
                if (app.scr_hensu[291 + scrno] == chr)
                {
                    break;
                }
            }

            x = app.gchr_x[chr] - app.v2_scr_x[scrno] + KEY_DIR_16 + app.v2_scr_ofs_x[scrno];
            y = app.gchr_y[chr] - app.v2_scr_y[scrno] + KEY_DIR_16 + app.v2_scr_ofs_y[scrno];
        }
        else
        {
            // Without listed views the position is relative to the current scroll position, using
            // the character the scroll follows.
            x = app.gchr_x[app.v2_scr_chr] - app.scr_now_x + KEY_DIR_16;
            y = app.gchr_y[app.v2_scr_chr] - app.scr_now_y + KEY_DIR_16;
        }

        // Phases 1 and 4 start a closing scroll and phase 3 an opening one, each of 4 (8 ticks
        // after doubling); only 1 and 3 set efe_wait_pha, so phase 4 does not chain in
        // disp_efe_ctrl.
        switch (pha)
        {
            case 1:
                efe_set(app, KEY_DIR_SC_UP, 4, x, y, 0);
                app.efe_wait_pha = 1;
                break;
            case 3:
                efe_set(app, KEY_DIR_SC_UP - 1, 4, x, y, 0);
                app.efe_wait_pha = 3;
                break;
            case 4:
                efe_set(app, KEY_DIR_SC_UP, 4, x, y, 0);
                break;
        }
    }


    /// <summary>
    /// キャラが特定座標上に立った時、イベントのスタート番号を取る
    /// </summary>
    /// <param name="place">マップ番号?</param>
    /// <param name="chk_num">マップ番号?</param>
    /// <returns></returns>
    private Int16 chk_event(GameLib app, int place, int chk_num)
    {
        int i, max, len;
        // Each entry of the table's chk_num list starts with an event number, and a negative
        // number ends the list; the rest of the entry is condition words.
        Int16[][][] evt = eve_field_map_tbl;
        Int16 j, up, k, bit, data1, data2, chk;

        // 9999 is returned when no entry qualifies.
        Int16 res = 9999;

        max = evt[chk_num].Length;									//max:要素数

        for (j = 0; j < max; j++)
        {
            up = evt[chk_num][j][0];
            if (up < 0)
            {
                break;
            }

            // Entries whose scr_flg at 230 plus the event number is non-zero are skipped.
            if (app.scr_flg[230 + up] == 0)
            {
                chk = 0;

                if (evt[chk_num][j].Length > 1)
                {
                    for (i = 1, len = evt[chk_num][j].Length; i < len; i++)
                    {
                        // Each condition word keeps its type in the upper seven bits and an index
                        // from 0 to 511 in the low nine bits.
                        bit = (Int16)(evt[chk_num][j][i] & 0xfe00);
                        k = (Int16)(evt[chk_num][j][i] & 0x01ff);
                        data2 = 0;
                        // Types with a bit in 0x4e00 (value tests and the item test) take the next
                        // word as their compare value, so i moves past it.
                        if ((bit & 0x4e00) != 0)
                        {
                            i++;
                            data2 = evt[chk_num][j][i];
                        }

                        // A condition that holds counts as a blocker: an entry {5, 0x2000 | 40} is
                        // passed over while scr_flg[40] is 0 and chosen once it is non-zero.
                        switch (bit)
                        {
                            case 0x2000:      //０なら
                                if (app.scr_flg[k] == 0)
                                {
                                    chk++;
                                }
                                break;
                            case 0x1000:      //０以外なら
                                if (app.scr_flg[k] != 0)
                                {
                                    chk++;
                                }
                                break;
                            case 0x0200:      //未満なら
                                if (app.scr_hensu[k] < data2)
                                {
                                    chk++;
                                }
                                break;
                            case 0x0400:      //異なるなら
                                if (app.scr_hensu[k] != data2)
                                {
                                    chk++;
                                }
                                break;
                            case 0x0800:      //より大きいなら
                                if (app.scr_hensu[k] > data2)
                                {
                                    chk++;
                                }
                                break;

                            case 0x4000: //アイテムcheck
                                // Blocks the event while the count held of item k is below data2.
                                data1 = (Int16)get_have_item_num(app, k, 0);
                                if (data1 < data2)
                                {
                                    chk++;
                                }
                                break;
                        }

                        // The first blocking condition ends the scan of this entry.
                        if (chk != 0)
                        {
                            break;
                        }
                    }
                }

                // The first entry with no blocking condition wins, and its event number is
                // returned.
                if (chk == 0)
                {
                    res = up;
                    break;
                }
            }
        }

        return res;
    }

}
