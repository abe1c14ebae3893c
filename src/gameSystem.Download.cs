/*
 * Draws the Twitter share prompt, grants a reward at most once per calendar day using a date kept
 * in the save data, rebuilds the current map in steps that each end with a forced garbage
 * collection, an unused-asset unload and a one-frame yield, downloads numbered data files and
 * their hash files into the chosen storage folder, and frees the map images. The download
 * coroutines report back only through shared fields: data_download_end_flg (1 after a successful
 * write, 2 on a network or size error, 3 on a write error) and data_download_progress_add (0 to
 * 100). coroutine_map_res_read depends on coroutine_pha: phase 1 reloads images, and the phase is
 * set back to 0 at the end. chk_md5 checks a downloaded file against its hash file, and
 * sub_download_file_make joins split parts into one file.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.IO.Compression;
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

public partial class gameSystem {

	/// <summary>
	/// Chooses what to draw from twitter_req_stat. State 1 dims the 960x640 screen and opens the
	/// window. State 2 draws the full window, the text for twitter_req_mode and the Quit/Tweet
	/// buttons. Any other state draws nothing.
	/// </summary>
	void twitter_draw(GameLib app)
	{
		int idx;
		int x;
		int y;
		string[] str_tbl = {"やめる", "つぶやく"};
		string[] e_str_tbl = {"Quit", "Tweet"};
		// eff_str_tbl and point_tbl are both indexed by twitter_req_mode - 3, so modes 3 to 6 use
		// entries 0 to 3. For example, mode 5 shows the third damage string and 10 points.
		string[] eff_str_tbl = {"１０００００００", "５０００００００", "１００００００００", "２００００００００"};
		int[] point_tbl = {5, 5, 10, 20};
		string str;

		switch (twitter_req_stat) {
		case 1:
			fillRectRGB(0, 0, 960, 640, unchecked((int)0xb2000000), 0, 1);
			// While twitter_req_time is below 5, the width and height grow with twitter_req_time *
			// KEY_DIR_6 / 100. Because 359 and 140 are half of 718 and 280, the window stays
			// centred on (480, 283). The final window at (121, 143) matches that centre: 480 - 359
			// = 121 and 283 - 140 = 143.
			if (twitter_req_time < 5) {
				window_draw(app, 480 - (359 * twitter_req_time * KEY_DIR_6 / 100), 283 - (140 * twitter_req_time * KEY_DIR_6 / 100), 718 * twitter_req_time * KEY_DIR_6 / 100, 280 * twitter_req_time * KEY_DIR_6 / 100, 128, 2, 100);
			} else {
				window_draw(app, 121, 143, 718, 280, 128, 2, 100);
			}
			break;
		case 2:
			fillRectRGB(0, 0, 960, 640, unchecked((int)0xb2000000), 0, 1);
			window_draw(app, 121, 143, 718, 280, 128, 2, 100);
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			y = 172;
			// Mode 0 is the general invitation. Modes 1 and 2 follow a weapon draw. Modes 3 to 6
			// follow a damage result. The note about the Option menu is drawn in every mode.
			if (twitter_req_mode == 0) {
				if (japan) {
					drawString_sub(app, "Twitterで冒険の内容を皆とシェアしてみませんか？", 480, y, 9);
					drawString_sub(app, "メニューからのツイートで、便利なアイテムを購入できる", 480, y + 60, 9);
					drawString_sub(app, "アスディバインクロスポイントが", 480, y + 90, 9);
					drawString_sub(app, "1日１０ポイントもらえます！", 480, y + 120, 9);
				} else {
					drawString_sub(app, "Would you like to share your adventures with those on Twitter?", 480, y, 9);
					drawString_sub(app, "Get rewards of up to 10 Asdivine Cross Points per day with", 480, y + 60, 9);
					drawString_sub(app, "which to purchase convenient items by tweeting from the", 480, y + 90, 9);
					drawString_sub(app, "menu!", 480, y + 120, 9);
				}
			} 
			else if (twitter_req_mode == 1 || twitter_req_mode == 2) {
				if (japan) {
					drawString_sub(app, "おめでとうございます！", 480, y, 9);
					// twitter_req_mode - 1 + 2 maps mode 1 to entry 2 and mode 2 to entry 3 of the
					// rarity string table.
					str = string.Format("{0}武器が手に入りました！", gatya_rare_str_tbl[twitter_req_mode - 1 + 2]);
					drawString_sub(app, str, 480, y + 30, 9);
					drawString_sub(app, "結果をツイートすることで、便利アイテムを購入できる", 480, y + 90, 9);
					drawString_sub(app, "アスディバインクロスポイントが１０ポイントもらえます！", 480, y + 120, 9);
				} else {
					drawString_sub(app, "Congratulations!", 480, y, 9);
					str = string.Format("Obtained {0}!", e_gatya_rare_str_tbl[twitter_req_mode - 1 + 2]);
					drawString_sub(app, str, 480, y + 30, 9);
					drawString_sub(app, "Get 10 Asdivine Cross Points with which to purchase", 480, y + 90, 9);
					drawString_sub(app, "convenient items by tweeting the results!", 480, y + 120, 9);
				}
			} 
			else if (twitter_req_mode >= 3 && twitter_req_mode <= 6) {
				if (japan) {
					drawString_sub(app, "おめでとうございます！", 480, y, 9);
					str = string.Format("受付嬢Ｄ１３に{0}ダメージを与えました！", eff_str_tbl[twitter_req_mode - 3]);
					drawString_sub(app, str, 480, y + 30, 9);
					drawString_sub(app, "結果をツイートすることで、一度だけ", 480, y + 90, 9);
					drawString_sub(app, "便利アイテムを購入できるアスディバインクロスポイントが", 480, y + 120, 9);
					str = string.Format("{0}ポイントもらえます！", get_str_large_num(app, point_tbl[twitter_req_mode - 3], 1));
					drawString_sub(app, str, 480, y + 150, 9);
				} else {
					drawString_sub(app, "Congratulations!", 480, y, 9);
					str = string.Format("Dealt {0} damage to Maidame Curie!", eff_str_tbl[twitter_req_mode - 3]);
					drawString_sub(app, str, 480, y + 30, 9);
					str = string.Format("Get {0} Asdivine Cross Points with which to purchase", get_str_large_num(app, point_tbl[twitter_req_mode - 3], 1));
					drawString_sub(app, str, 480, y + 90, 9);
					drawString_sub(app, "convenient items one time only by tweeting the results!", 480, y + 120, 9);
				}
			}
			if (japan) {
				drawString_sub(app, "※ツイッター連携を使用しない場合、オプション画面で", 480, y + 180, 9);
				drawString_sub(app, "設定を切り替えられます。", 480, y + 210, 9);
			} else {
				drawString_sub(app, "※Settings for Twitter can be changed in the Option menu", 480, y + 180, 9);
				drawString_sub(app, "in the case it will not be used.", 480, y + 210, 9);
			}

			// Draws two 310-pixel buttons placed 312 pixels apart starting at x = 170, with labels
			// centred at x = 170 + 155 = 325 and x = 325 + 312 = 637. Button 0 is Quit and button
			// 1 is Tweet.
			for (idx = 0; idx < 2; idx++) {
				__setColor(app, 0xffffff);
				x = 0;
				// y is reused here as the style argument for draw_win_cur_area, not as a
				// coordinate.
				y = KEY_DIR_2;
				// A button is highlighted only when it is the selected one and
				// sys_save[KEY_DIR_17] is non-zero. The highlight sets bit 14 in the style, uses
				// offset 4 and turns the label yellow.
				if (idx == twitter_sel_idx && app.sys_save[KEY_DIR_17] != 0) {
					x = 4;
					y |= 0x1 << 14;
					__setColor(app, 0xffff00);
				}
				draw_win_cur_area(app, 170 + (idx * (310 + 2)), 426, 310, 70, y, x, 100, 14 + idx);
				if (japan) {
					drawString_sub(app, str_tbl[idx], (310 / 2) + 170 + (idx * (310 + 2)), 450, 9);
				} else {
					drawString_sub(app, e_str_tbl[idx], (310 / 2) + 170 + (idx * (310 + 2)), 450, 9);
				}
			}
			menu_ckpt_item_draw(app, 0, 872, 546, 2, 0, 8);
			break;
		}
	}

	/// <summary>
	/// Each parameter is URL-escaped and the parts are joined with an encoded newline ("%0a"). A
	/// link chosen by language is appended, and the result is opened through Application.OpenURL.
	/// For example, ("A", "B") becomes text=A%0aB followed by the escaped link.
	/// </summary>
	void twitter_url_req(GameLib app, params string[] para)
	{
		string base_url = "https://twitter.com/intent/tweet?&text={0}";
		StringBuilder buff = new StringBuilder();
		string url;

		for (int i = 0; i < para.Length; i++) {
			if (i > 0) {
				buff.Append("%0a");
			}
			buff.Append(WWW.EscapeURL(para[i]));
		}
		if (japan) {
			buff.Append(WWW.EscapeURL(" http://short.example/j/j8opG"));
		} else {
			buff.Append(WWW.EscapeURL(" http://short.example/j/e8opG"));
		}
		url = string.Format(base_url, buff.ToString());
		Application.OpenURL(url);
	}

	/// <summary>
	/// Returns 1 when the reward is due and 0 otherwise. It is due when no date is saved (the
	/// two-byte year at offset 73 is zero) or when at least one whole day separates now from
	/// midnight of the saved date. A non-zero mode also records today's date and saves. Mode 0 only
	/// queries.
	/// </summary>
	int daily_chk(GameLib app, int mode)
	{
		int year;
		int month;
		int day;
		int icount = 0;
		int svyear;
		int svmonth;
		int svday;
		DateTime tmp;

		tmp = DateTime.Now;
		year = tmp.Year;
		month = tmp.Month;
		day = tmp.Day;

		svyear = bdat_get(app, app.sys_save, 73, 2);
		svmonth = app.sys_save[75];
		svday = app.sys_save[76];

		if (svyear != 0x0) {
			DateTime tmp1;

			tmp1 = new DateTime(svyear, svmonth, svday);
			// tmp1 is midnight of the saved day, so 00:05 on the next calendar day already gives a
			// gap of 1 day 5 minutes, which is at least 1 day. The reward therefore opens at the
			// start of each new date, not 24 hours after the last claim.
			if ((tmp - tmp1).Days >= 1) {
				icount = 1;
			}
		} else {
			icount = 1;
		}

		if (icount != 0 && mode != 0) {
			// The year is written as two bytes at offset 73, and the month and day as single
			// signed bytes at 75 and 76. These are the same offsets read above.
			bdat_set(app, app.sys_save, 73, (short)(year & 0xffff), 2);
			app.sys_save[75] = (sbyte)month;
			app.sys_save[76] = (sbyte)day;
			data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
		}

		return (icount);
	}
    //-----------------------------------------------------------------------------------
    // マップリソース読み込みコルーチン
    //-----------------------------------------------------------------------------------
    public IEnumerator coroutine_map_res_read(GameLib app)
	{
		// Waits, one frame at a time, until both interstitial flags are clear, so loading never
		// starts while one is being shown.
		if (admob_show_interstitial_flg != 0 || cb_show_interstitial_flg != 0) {
			for (; ; ) {
				if (admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0) {
					break;
				}
				yield return 0;
			}
		}
		// Collecting, waiting for finalizers, then collecting again lets objects freed by
		// finalizers go in the second pass. UnloadUnusedAssets then drops their textures, and the
		// yield spreads the work over frames. The same sequence follows each heavy step below.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

        // In phase 1, map images and the enemy table are reloaded only when fldNum/plaNum differ
        // from scr_hensu[299]/[300]. Otherwise only the font is reset, and only if map_op_del_flg
        // is set.
        if (coroutine_pha == 1) {
			if (app.fldNum != app.scr_hensu[299] || app.plaNum != app.scr_hensu[300]) {
				if (app.scr_hensu[299] <= 0) {
					// (size + 59) / 60 is ceiling division into 60-pixel cells. For example, 960
					// gives 16 and 640 gives 699 / 60 = 11. The two branches differ only in
					// mini-map size.
					app.map_put_size_x = (short)((screen_width + 59) / 60);
					app.map_put_size_y = (short)((screen_height + 59) / 60);
					app.map_cel_size = 60;
					app.map_cel_line_x = (short)((screen_width + 59) / 60);
					app.mini_map_put_size_x = KEY_DIR_10;
					app.mini_map_put_size_y = KEY_DIR_10;
				} else {
					app.map_put_size_x = (short)((screen_width + 59) / 60);
					app.map_put_size_y = (short)((screen_height + 59) / 60);
					app.map_cel_size = 60;
					app.map_cel_line_x = (short)((screen_width + 59) / 60);
					app.mini_map_put_size_x = KEY_DIR_SHARP;
					app.mini_map_put_size_y = KEY_DIR_SHARP;
				}

				mov_yuka_chk_init(app);
				app.enco_chk_flg = 0;
				gctrl_map_png_set(app, app.scr_hensu[299], app.scr_hensu[300]);
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				Resources.UnloadUnusedAssets();
				yield return 0;
				map_emy_tbl_get(app, app.scr_hensu[299], app.scr_hensu[300]);
				// fldNum and plaNum are stored only after the images and enemy table have loaded.
				// If the coroutine stops before this point, the next run still sees a mismatch and
				// reloads.
				app.fldNum = (sbyte)app.scr_hensu[299];
				app.plaNum = (sbyte)app.scr_hensu[300];
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				Resources.UnloadUnusedAssets();
				yield return 0;
				if (app.scr_hensu[299] <= 0) {
					char_font_set(app, KEY_DIR_18);
				} else {
					char_font_set(app, USER_KEY_BUTTON_MAX);
				}
				app.map_op_del_flg = false;
			} else	if (app.map_op_del_flg == true) {
				if (app.scr_hensu[299] <= 0) {
					char_font_set(app, KEY_DIR_18);
				} else {
					char_font_set(app, USER_KEY_BUTTON_MAX);
				}
				app.map_op_del_flg = false;
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Resources.UnloadUnusedAssets();
			yield return 0;
			image_ptn_set_name_png(app, "set", 0, null, -1, 2, KEY_ALL_WORK_IDX);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Resources.UnloadUnusedAssets();
			yield return 0;
			image_ptn_set_name_png(app, "set1", KEY_DIR_SC_UP, null, -1, KEY_DIR_6, KEY_ALL_WORK_IDX);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Resources.UnloadUnusedAssets();
			yield return 0;
			map_chr_img_set2(app, app.scr_hensu[299]);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Resources.UnloadUnusedAssets();
			yield return 0;
		}

		// mapNum packs field and place as field * 4 + place. For example, field 3, place 1 gives
		// 13.
		coroutine_pha = 2;
		app.mapNum = (app.scr_hensu[299] << 2) + app.scr_hensu[300];
		gctrl_gchr_init(app);
		gchr_init(app);

		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		// Script files are named with a three-digit suffix: file 000 is read first, then file
		// field + 1 is appended at offset scr_size. For example, field 2 in Japanese reads
		// mstr_000 then mstr_003, and scr_init receives the combined length.
		string buff = string.Format("{0}_{1:D3}", japan ? "mstr" : "emstr", 0);
		int scr_size = file_read(buff, app.scr_data, 0, app.scr_data.Length);
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		buff = string.Format("{0}_{1:D3}", japan ? "mstr" : "emstr", app.scr_hensu[299] + 1);
		scr_size += file_read(buff, app.scr_data, scr_size, app.scr_data.Length);

		scr_init(app, 0, scr_size);
		app.scr_hensu[0] = 3;

		effect_work_init();
		app.air_ship_ofy = 0;
		app.air_ship_addy = 0;
		// A pending airship flag applies only on fields numbered 0 or below. It sets the 96-pixel
		// offset, stores the airship type in scr_flg[KEY_DIR_23] and clears the pending flags.
		if (app.scr_flg[62] != 0 && app.scr_hensu[299] <= 0) {
			app.air_ship_ofy = 96;
			app.scr_flg[62] = 0;
			app.scr_flg[KEY_DIR_23] = (sbyte)airship_typ_get(app);
			app.scr_flg[58] = 0;
			if (app.scr_flg[KEY_DIR_ANA_ALL4] == 3) {
				efe_set(app, 11, 4, 480, 320, 0);
				app.scr_flg[KEY_DIR_ANA_ALL4] = 0;
			}
		}
		// When continuing, airship types 2 and 5 also get the 96-pixel offset, and a non-zero
		// scr_flg[60] suppresses the map name. scr_flg[60] must be read here, before it is cleared
		// further down.
		if (app.continue_flg != 0) {
			if (app.scr_flg[KEY_DIR_23] == 2 || app.scr_flg[KEY_DIR_23] == 5) {
				app.air_ship_ofy = 96;
			}
			if (app.scr_flg[60] != 0) {
				app.map_name_cancel = 1;
			}
		}
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		// On a fresh entry, scr_hensu[100] to scr_hensu[100 + KEY_DIR_6 - 1] are cleared, but the
		// first two are kept when niku_reset_cancel_flg is set. On a continue, scr_hensu[310] may
		// instead be given srnd % 4 + 1, which is 1 to 4 for non-negative srnd, when
		// scr_hensu[1106] is 0 to 3.
		if (app.continue_flg == 0) {
			for (int i = 0, j = KEY_DIR_6; i < j; i++) {
				if (app.niku_reset_cancel_flg != 0 && i < 2) {
					continue;
				}
				app.scr_hensu[100 + i] = 0;
			}
			app.encounter_init_flg = 1;
			app.scr_hensu[763] = 0;
			sp_chr_init(app);
		} else if (app.scr_hensu[310] == 0 && app.scr_hensu[1094] == 0 && app.scr_hensu[1106] >= 0 && app.scr_hensu[1106] + 1 < 5) {
			app.scr_hensu[310] = (short)(srnd(app) % 4 + 1);
		}
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		app.scr_hensu[261] = 0;
		app.mnuFlg = 0;
		app.selMnu = 0;
		app.map_rewrite_flg = 1;
		app.joy_wait = 8;
		app.map_effect_mode = 0;
		
		app.null_parts_map_num = app.scr_hensu[299];
		int idx = app.scr_hensu[300];
		app.OldmapNum = app.mapNum;

		// Only the bits of the place number kept by KEY_DIR_1 select the pattern, height, stop and
		// warp tables below.
		idx &= KEY_DIR_1;
		gctrl_map_ptn_tbl_get(app, app.scr_hensu[299], idx);
		map_ex_ptn_tbl_get(app, app.scr_hensu[299], idx);
		app.scr_min_x = 0;
		app.scr_min_y = 0;
		// Scroll limits are in pixels, so the map size in cells is multiplied by the 60-pixel cell
		// size.
		app.scr_max_x = app.map_size_x * 60;
		app.scr_max_y = app.map_size_y * 60;
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		// scr_hensu[290] == 0 gives one full-screen scroll view. Otherwise there are two views,
		// each half the screen width, the second starting at screen_width / 2. At 960 wide, each
		// view has (16 + 1) / 2 = 8 columns over 480 pixels.
		if (app.scr_hensu[290] == 0) {
			gctrl_v2_scr_data_set(app, 0, app.scr_hensu[3701], 0, 0, (short)((screen_width + 59) / 60), (short)((screen_height + 59) / 60), (short)screen_width, (short)screen_height);
			gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
		} else {
			v2_scr_cnt_set(app, 1);
			gctrl_v2_scr_data_set(app, 0, 0, 0, 0, (short)(((screen_width + 59) / 60 + 1) / 2), (short)((screen_height + 59) / 60), (short)(screen_width / 2), (short)screen_height);
			gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
			gctrl_v2_scr_data_set(app, 1, 1, screen_width / 2, 0, (short)(((screen_width + 59) / 60 + 1) / 2), (short)((screen_height + 59) / 60), (short)(screen_width / 2), (short)screen_height);
			gctrl_v2_scr_stop_set(app, 1, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
		}
		gctrl_v2_scr_push(app, 0);

		gctrl_map_height_get(app, app.scr_hensu[299], idx);
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		gctrl_map_stop_get(app, app.scr_hensu[299], idx);
		gctrl_map_worp_get(app, app.scr_hensu[299], idx);
		app.map_scroll_hosei_flg = 1;
		// scr_flg[60] is turned into scr_flg[59] (0 stays 0, 1 stays 1, any other value becomes 3)
		// and then cleared.
		if (app.scr_flg[60] == 0) {
			app.scr_flg[59] = 0;
		} else {
			if (app.scr_flg[60] == 1) {
				app.scr_flg[59] = 1;
			} else {
				app.scr_flg[59] = 3;
			}
			app.scr_flg[60] = 0;
		}
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;

		
		app.scr_btl_field = -1;
		map_name_chk(app, app.scr_hensu[260]);
		if (app.scr_flg[KEY_DIR_ANA_ALL4] >= 2) {
			efe_set(app, 11, 4, 480, 320, 0);
			app.scr_flg[KEY_DIR_ANA_ALL4] = 0;
		}
		// A first escape-table entry of 9999 leaves scr_hensu[268] unchanged; any other value
		// clears it.
		if (map_escape_tbl[app.scr_hensu[260]][0] != 9999) {
			app.scr_hensu[268] = 0;
		}
		app.niku_reset_cancel_flg = 0;
		btl_wait_jyoken_reset(app);
		btl_eve_work_init(app);
		cock_half_wait_init(app);
		map_top_obj_init(app);
		// Setting the phase to 0 marks the load as finished. The caller must set it to 1 again to
		// force the image stage.
		coroutine_pha = 0;
		
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
		// Negative values in these two counters are raised to 0.
		if (app.scr_hensu[1094] < 0) {
			app.scr_hensu[1094] = 0;
		}
		if (app.scr_hensu[1096] < 0) {
			app.scr_hensu[1096] = 0;
		}
	}

    //-----------------------------------------------------------------------------------
    // データファイルダウンロードコルーチン
    //-----------------------------------------------------------------------------------
    public IEnumerator coroutine_data_download(GameLib app)
	{
		// Downloads the entry data_download_tbl[data_download_idx] into the storage folder. For a
		// split entry (sub_download_file_tbl above 1), the first part also fetches the whole
		// file's hash, then the part's hash and the part itself. Otherwise it fetches the hash,
		// then the file. Each step goes on only if the previous write left data_download_end_flg
		// at 1, and it resets the flag to 0 first.
		string url = "https://downloads.example/apk_files/AD00990000/";
		string path;
		string fname;
		string local_fname;
		WWW www;

		if (storage_mode == 1) {
			path = sdcard_path;
		} else {
			path = mem_path;
		}

		if (sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1) {
			if (data_download_sub_idx[data_download_tbl[data_download_idx]]== 0) {
				// The "{1, 2:d2}" format pads to two digits, so entry 7 becomes "07". The server
				// name uses dl_fname, while the local copy is always saved as data07_hs.bin.
				fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_tbl[data_download_idx]);
				local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_tbl[data_download_idx]);
				www = new WWW(url + fname);
				yield return www;
				if (www.error == null) {
					down_file_write(path + local_fname, www.bytes);
				} else {
					data_download_end_flg = 2;
				}
				www.Dispose();
				www = null;

				// On failure it stops here, leaving flag 2 (network error) or 3 (write error) for
				// the caller.
				if (data_download_end_flg == 1) {
					data_download_end_flg = 0;
				} else {
					yield break;
				}
			}
			// Part names start with "X" and the two-digit part number from data_download_sub_tbl
			// for this entry. For example, part 3 of entry 7 gives X03<dl_fname>07_hs.bin.
			fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}_hs.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], dl_fname, data_download_tbl[data_download_idx], dl_fname, data_download_tbl[data_download_idx]);
			local_fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}_hs.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], "data", data_download_tbl[data_download_idx], "data", data_download_tbl[data_download_idx]);
		} else {
			fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_tbl[data_download_idx]);
			local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_tbl[data_download_idx]);
		}
		www = new WWW(url + fname);
		yield return www;
		if (www.error == null) {
			down_file_write(path + local_fname, www.bytes);
			// The data file is requested only after its hash file has been written. A failed hash
			// write gives flag 3.
			if (data_download_end_flg == 1) {
				data_download_end_flg = 0;
				if (sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1) {
					fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], dl_fname, data_download_tbl[data_download_idx]);
					local_fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], "data", data_download_tbl[data_download_idx]);
				} else {
					// Whole files take their extension from download_file_ext_tbl, while parts
					// always use ".bin".
					fname = string.Format("{0}{1, 2:d2}.{2}", dl_fname, data_download_tbl[data_download_idx], download_file_ext_tbl[data_download_tbl[data_download_idx]]);

					local_fname = string.Format("{0}{1, 2:d2}.{2}", "data", data_download_tbl[data_download_idx], download_file_ext_tbl[data_download_tbl[data_download_idx]]);
				}
				www.Dispose();
				www = new WWW(url + fname);
				// Polls every frame while the request runs and turns the 0 to 1 progress into 0 to
				// 100 for the display.
				while (!www.isDone)
				{
					if (www.error == null) {
						data_download_progress_add = (short)(www.progress * 100);
					}
					yield return 0;
				}
				if (www.error == null) {
					data_download_progress_add = (short)(www.progress * 100);
				}
				yield return www;
				if (www.error == null) {
					// Progress is set to 100 and one frame is yielded before writing, so the full
					// bar is shown before the write.
					data_download_progress_add = 100;
					yield return 0;
					down_file_write(path + local_fname, www.bytes);
				} else {
					data_download_end_flg = 2;
					data_download_progress_add = 0;
				}
			} else {
				data_download_end_flg = 3;
				data_download_progress_add = 0;
			}
		} else {
			data_download_end_flg = 2;
			data_download_progress_add = 0;
		}
	
		www.Dispose();
		www = null;
	}
	
	/// <summary>
	/// Fetches the hash file whose number is data_download_idx itself, without looking it up in
	/// data_download_tbl. The data is accepted only when it is exactly KEY_DIR_2 bytes long; any
	/// other length is treated as an error (flag 2).
	/// </summary>
	public IEnumerator coroutine_data_chk(GameLib app) {
		string url = "https://downloads.example/apk_files/AD00990000/";
		string fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_idx);
		string local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_idx);
		WWW www;

		www = new WWW(url + fname);
		while (!www.isDone) {
			if (www.error == null) {
				data_download_progress_add = (short)(www.progress * 100);
			}
			yield return 0;
		}
		if (www.error == null) {
			data_download_progress_add = (short)(www.progress * 100);
		}
		yield return www;
		if (www.error == null) {
			data_download_progress_add = 100;
			yield return 0;
			string path;

			if (storage_mode == 1) {
				path = sdcard_path;
			} else {
				path = mem_path;
			}
			if (www.bytes.Length == KEY_DIR_2) {
				ver_file_write(path + local_fname, www.bytes);
			} else {
				data_download_end_flg = 2;
				data_download_progress_add = 0;
			}
		} else {
			data_download_end_flg = 2;
			data_download_progress_add = 0;
		}
	
		www.Dispose();
		www = null;
	}

	/// <summary>
	/// Sets flag 1 when the write succeeds and 3 when it throws. The download coroutines decide
	/// their next step from this value.
	/// </summary>
	void down_file_write(string path, byte[] data)
	{
		try {
			File.WriteAllBytes(path, data);
			data_download_end_flg = 1;
		} catch (Exception) {
			data_download_end_flg = 3;
		}
	}

	/// <summary>
	/// Compares the existing local file with the new bytes. The file is rewritten only when a byte
	/// differs or the old file is longer than KEY_DIR_2 bytes; the value 9999 marks that case. If
	/// the read itself fails, tmp stays null and the file is written fresh. A failure after a
	/// successful read gives flag 3.
	/// </summary>
	void ver_file_write(string path, byte[] data)
	{
		byte[] tmp = null;

		try {
			tmp  = File.ReadAllBytes(path);
			int i;
			for (i = 0; i < tmp.Length; i++) {
				if ((i >= KEY_DIR_2) || (tmp[i] != data[i])) {
					i = 9999;
					break;
				}
			}
			data_download_end_flg = 1;
			if (i == 9999) {
				File.WriteAllBytes(path, data);
			}
		} catch (Exception) {
			if (tmp == null) {
				try {
					File.WriteAllBytes(path, data);
					data_download_end_flg = 1;
				} catch (Exception) {
					data_download_end_flg = 3;
				}
			} else {
				data_download_end_flg = 3;
			}
		}
	}

	/// <summary>
	/// Returns true when both files exist and the MD5 of fname equals the leading bytes of
	/// fname_hs. When data_download_hash_chk_flg is non-zero, existence alone is enough. A missing
	/// file or any read error gives false.
	/// </summary>
	bool chk_md5(string fname, string fname_hs)
	{
		bool bRet = false;
		MD5CryptoServiceProvider md5 = null;

		if (File.Exists(fname) && File.Exists(fname_hs)) {
			if (data_download_hash_chk_flg == 0) {
				try {
					int i;
					byte[] rfdata = File.ReadAllBytes(fname);
					byte[] hsdata = File.ReadAllBytes(fname_hs);

					md5 = new MD5CryptoServiceProvider();
					byte[] hash = md5.ComputeHash(rfdata);
					bRet = true;
					for (i = 0; i < hash.Length; i++) {
						if (hsdata[i] != hash[i]) {
							bRet = false;
							break;
						}
					}
				} catch (Exception) {
					bRet = false;
				}
			} else {
				bRet = true;
			}
		}

		return (bRet);
	}
	
	/// <summary>
	/// Total number of downloads, where each split entry counts its parts instead of 1. For
	/// example, 3 entries with one split into 4 parts gives 3 + 4 - 1 = 6.
	/// </summary>
	int get_all_data_download_max()
	{
		int i;
		int max = data_download_max;

		for (i = 0; i < data_download_max; i++) {
			if (sub_download_file_tbl[data_download_tbl[i]] > 1) {
				max += data_download_sub_max[data_download_tbl[i]];
				max--;
			}
		}
		return (max);
	}
	
	/// <summary>
	/// Overall position is data_download_idx plus the part indexes of every split entry. A non-zero
	/// mode subtracts 1 when the current entry's part index has already reached its part count, so
	/// a finished entry is not counted twice.
	/// </summary>
	int get_all_data_download_idx(int mode)
	{
		int i;
		int idx = data_download_idx;

		for (i = 0; i < data_download_max; i++) {
			if (sub_download_file_tbl[data_download_tbl[i]] > 1) {
				idx += data_download_sub_idx[data_download_tbl[i]];
			}
		}
		if (mode != 0) {
			if (sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1 && data_download_sub_idx[data_download_tbl[data_download_idx]] >= data_download_sub_max[data_download_tbl[data_download_idx]]) {
				idx--;
			}
		}
		return (idx);
	}

	/// <summary>
	/// Writes the parts X00dataNN.bin, X01dataNN.bin and so on, in order, into dataNN.&lt;ext&gt;
	/// in folder str, copying through a 1 MiB buffer. It returns 0 on success. On any error it
	/// returns -1 and deletes the partly written output, and the finally block closes whichever
	/// streams are still open.
	/// </summary>
	int sub_download_file_make(string str, int idx)
	{
		int ret = 0;
		int tmp;
		int i;
		FileStream fs = null;
		FileStream fs1 = null;
		string fname;
		string fname1;
		byte[] data = new byte[1 << 20];
   
		tmp = sub_download_file_tbl[idx];
		fname = string.Format("{0}{1}{2, 2:d2}.{3}", str, "data", idx, download_file_ext_tbl[idx]);
		try {
			fs = new FileStream(fname, FileMode.Create, FileAccess.Write);
			for (i = 0; i < sub_download_file_tbl[idx]; i++) {
				fname1 = string.Format("{0}X{1, 2:d2}{2}{3, 2:d2}.bin", str, i, "data", idx);
				fs1 = File.OpenRead (fname1);
				while ((tmp = fs1.Read(data, 0, data.Length)) != 0)
				{
					fs.Write(data, 0, tmp);
				}
				fs1.Close();
				fs1.Dispose();
				fs1 = null;
			}
		} catch (Exception) {
			ret = -1;
		} finally {
			if (fs != null) {
				fs.Close();
				fs.Dispose();
			}
			if (fs1 != null) {
				fs1.Close();
				fs1.Dispose();
			}
			if (ret != 0 && File.Exists(fname)) {
				try{
					File.Delete(fname);
				} catch (Exception) {
					
				}
			}
		}
		
		return (ret);
	}
	
	void get_kakin_event_flg(GameLib app)
	{
	}

	void set_kakin_event_flg(GameLib app)
	{
	}


    //-----------------------------------------------------------------------------------
    // マップ用の画像を解放
    //-----------------------------------------------------------------------------------
    public void map_img_free(GameLib app)
	{
		// Frees the fixed map image slots. Extra slots are freed only in the game phases checked
		// below.
		image_delete(app, KEY_DIR_25);
		image_delete(app, KEY_DIR_31);
		image_delete(app, KEY_DIR_ANA_ALL3);
		image_delete(app, KEY_DIR_30);
		image_delete(app, KEY_DIR_ANA_ALL4);
		image_delete(app, KEY_DIR_24);
		// app_image_delate runs only when gamPha is KEY_DIR_SC_DN.
		if (app.gamPha == KEY_DIR_SC_DN) {
			app_image_delate(app);
		}
		image_delete(app, KEY_DIR_21);
		image_delete(app, KEY_DIR_22);
		image_delete(app, KEY_DIR_MENU);
		image_delete(app, KEY_DIR_ASTER);
		image_delete(app, KEY_SENSOR_INIT);
		image_delete(app, KEY_DIR_ALL);
		image_delete(app, KEY_DIR_MAX);
		// Both KEY_DIR_SC_DN and KEY_DIR_27 also free the shared slots, and only KEY_DIR_27 frees
		// slots 1 and 2.
		if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_27) {
			image_delete(app, 0);
			image_delete(app, KEY_DIR_SC_UP);
			image_delete(app, 11);
			image_delete(app, KEY_DIR_MOVE);
			image_delete(app, KEY_DIR_ANA_ALL2);
			image_delete(app, KEY_DIR_ANA_ALL);
			image_delete(app, 57);
			if (app.gamPha == KEY_DIR_27) {
				image_delete(app, 1);
				image_delete(app, 2);
			}
		}
		// Both font textures are unloaded, and their references in tex_font_res and tex_tbl[198]
		// to tex_tbl[199] are set to null so the collection below can reclaim them.
		for (int i = 0; i < 2; i++) {
			Resources.UnloadAsset(tex_font_res[i]);
			tex_font_res[i] = null;
			tex_tbl[198 + i] = null;
		}

		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}
