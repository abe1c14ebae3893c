/*
 * Allocates the game's working tables and draws the system-level overlay: framed windows, the
 * on-screen touch buttons, the analog stick marker, the auto-heal prompt and its result, and
 * number strings. app_mem_init must run first, since the drawing code indexes the tables it fills,
 * such as shared_data.key_disp_ofs. cock_waku_draw is the main per-frame path: it decides what may
 * be shown, updates the shared fade value app.cock_draw_alpha, and hands each button to
 * menu_ckpt_item_draw. That method reads the fade value back without changing it. Buttons are
 * drawn with draw_ptn_sub2, and sys_key_req registers a matching touch region for each one.
 */
using UnityEngine;
using System;


public partial class gameSystem {
	/// <summary>
	/// The outer arrays on app are indexed directly and never created here, so they must already
	/// exist with at least as many slots as each loop's bound. Only the inner rows are allocated,
	/// and effect_work_init runs last, after every table is in place.
	/// </summary>
	private void app_mem_init(GameLib app) {
		int i;
		for (i = 0; i < SYS_KEY_BUTTON_ON; ++i) {
			app.map_emy_data[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex_data[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex2_data[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex_data_hit[i] = new short[SYS_KEY_BUTTON_ON];
		}
		for (i = 0; i < KEY_DIR_ANA_ALL; ++i) {
			app.scr_stop[i] = new short[4];
		}
		for (i = 0; i < 102; ++i) {
			app.map_worp[i] = new sbyte[11];
		}
		for (i = 0; i < 5; ++i) {
			app.sav_tmp_dat[i] = new short[121];
			app.sav_tmp_dat_name[i] = new string[6];
		}
		for (i = 0; i < 4; ++i) {
			app.map_item_max_keep_tbl[i] = new sbyte[2];
			app.lvup_cnt[i] = new sbyte[4];
			app.lvup_ani[i] = new sbyte[4];
		}
		for (i = 0; i < 6; ++i) {
			app.map_mon_put_dat[i] = new short[2];
		}
		for (i = 0; i < 3; ++i) {
			app.map_mon_pat_tbl[i] = new short[6];
		}
		for (i = 0; i < 6; ++i) {
			app.monster_dat_tbl[i] = new int[KEY_DIR_8];
			app.btl_mon_ev_cnt[i] = new sbyte[KEY_DIR_6];
			app.steal_end_chk[i] = new bool[3];
			app.btl_mon_ev_chk[i] = new bool[KEY_DIR_6];
			app.btl_emy_skill[i] = new short[5];
		}
		for (i = 0; i < 300; ++i) {
			app._tex_size[i] = new short[2];
		}
		for (i = 0; i < 4; ++i) {
			app.btl_get_skill[i] = new short[KEY_DIR_16];
		}
		for (i = 0; i < 10; ++i) {
			app.draw_2d_req_efe_tbl[i] = new int[4];
		}

		// Each of the 4000 damage slots gets a 9-short record and a 6 by 3 sbyte block, which
		// btl_dam_moji holds as a jagged array.
		for (i = 0; i < 4000; ++i) {
			app.req_dam_tbl[i] = new short[9];
			app.btl_dam_moji[i] = new sbyte[6][];
			for (int j = 0; j < 6; ++j) {
				app.btl_dam_moji[i][j] = new sbyte[3];
			}
		}
		for (i = 0; i < KEY_DIR_SC_UP; ++i) {
			app.btl_chr_stat_counter[i] = new sbyte[KEY_DIR_20];
			app.btl_stat_chk_start_cnt[i] = new sbyte[KEY_DIR_20];
			app.btl_stat_chk_max_cnt[i] = new sbyte[KEY_DIR_20];
		}
		// Every move_* table is shaped [KEY_DIR_2][KEY_DIR_6]. The fset, hset and cmd parameter
		// tables go one level deeper, with a single inner entry of 2 shorts each.
		for (i = 0; i < KEY_DIR_2; ++i) {
			app.move_pos_x[i] = new short[KEY_DIR_6];
			app.move_pos_y[i] = new short[KEY_DIR_6];
			app.move_spd[i] = new short[KEY_DIR_6];
			app.move_wait[i] = new short[KEY_DIR_6];
			app.move_muki[i] = new sbyte[KEY_DIR_6];
			app.move_jmp[i] = new sbyte[KEY_DIR_6];
			app.move_pyon_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_flg_set[i] = new int[KEY_DIR_6];
			app.move_flg_clr[i] = new int[KEY_DIR_6];
			app.move_pyon_rot[i] = new sbyte[KEY_DIR_6];
			app.move_pru_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_ptn_num[i] = new short[KEY_DIR_6];
			app.move_ang[i] = new sbyte[KEY_DIR_6];
			app.move_ang_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_alpha[i] = new sbyte[KEY_DIR_6];
			app.move_alpha_time[i] = new sbyte[KEY_DIR_6];
			app.move_efe_para[i] = new sbyte[KEY_DIR_6][];
			app.move_snd_para[i] = new sbyte[KEY_DIR_6][];
			for (int j = 0; j < KEY_DIR_6; ++j) {
				app.move_efe_para[i][j] = new sbyte[7];
				app.move_snd_para[i][j] = new sbyte[2];
			}
			app.move_fset_para[i] = new short[KEY_DIR_6][][];
			app.move_hset_para[i] = new short[KEY_DIR_6][][];
			app.move_cmd_para[i] = new short[KEY_DIR_6][][];
			for (int j = 0; j < KEY_DIR_6; ++j) {
				app.move_fset_para[i][j] = new short[1][];
				app.move_hset_para[i][j] = new short[1][];
				app.move_cmd_para[i][j] = new short[1][];
				for (int k = 0; k < 1; ++k) {
					app.move_fset_para[i][j][k] = new short[2];
					app.move_hset_para[i][j][k] = new short[2];
					app.move_cmd_para[i][j][k] = new short[2];
				}
			}
			app.move_pyon_rot_frame[i] = new sbyte[KEY_DIR_6];
			app.move_draw_ofx[i] = new sbyte[KEY_DIR_6];
			app.move_draw_ofy[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add_cnt[i] = new sbyte[KEY_DIR_6];
			app.move_blend_add_time[i] = new sbyte[KEY_DIR_6];
			app.move_pos_z[i] = new int[KEY_DIR_6];
			app.move_zspd[i] = new int[KEY_DIR_6];
		}
		// The wk_move_* tables copy the shape of one KEY_DIR_2 row of the move_* parameter tables.
		for (i = 0; i < KEY_DIR_6; ++i) {
			app.wk_move_efe_para[i] = new sbyte[7];
			app.wk_move_snd_para[i] = new sbyte[2];
			app.wk_move_fset_para[i] = new short[1][];
			app.wk_move_hset_para[i] = new short[1][];
			app.wk_move_cmd_para[i] = new short[1][];
			for (int j = 0; j < 1; ++j) {
				app.wk_move_fset_para[i][j] = new short[2];
				app.wk_move_hset_para[i][j] = new short[2];
				app.wk_move_cmd_para[i][j] = new short[2];
			}
		}
		for (i = 0; i < KEY_ALL_WORK_IDX; ++i) {
			app.worp_para[i] = new int[4];
		}
		for (i = 0; i < 4; ++i) {
			app.uin_posi[i] = new short[4];
		}
		for (i = 0; i < KEY_DIR_16; ++i) {
			app.top_msg_tbl[i] = new short[8];
		}
		// cock_waku_draw reads key_disp_ofs[0] to place the stick marker, so each KeyOfs must
		// exist before the first frame is drawn.
		for (i = 0; i < 11; ++i) {
			shared_data.key_disp_ofs[i] = new KeyOfs();
		}

		effect_work_init();
	}
	private void app_mem_free(GameLib app) {
	}
	/// <summary>
	/// Saved volumes are stored as percentages. For example, sys_save[2] = 80 gives a main volume
	/// of 0.8, which is also kept in shared_data.sound_main_vol.
	/// </summary>
	private void snd_vol_chg(GameLib app) {
		shared_data.sound_main_vol = app.sys_save[2] / 100.0f;
		Slb.SndDrv.vol_set(shared_data.sound_main_vol, app.sys_save[KEY_DIR_12] / 100.0f, app.sys_save[KEY_DIR_13] / 100.0f);
	}
	/// <summary>
	/// Only the slot named by idx gets the new value, vol / 100, and the other two stay at -1. idx
	/// must be 0 to 2, or the array write throws.
	/// </summary>
	private void snd_vol_chg_idx(int idx, float vol) {
		float[] work = new float[3] {-1.0f, -1.0f, -1.0f };

		work[idx] = (float)vol / 100.0f;
		Slb.SndDrv.vol_set(work[0], work[1], work[2]);

		// Setting the first channel to zero also stops sound effect 0.
		if ((vol == 0.0f) && (idx == 0)) {
			Slb.SndDrv.se_stop(0);
		}
	}
	/// <summary>
	/// Both scale flags are saved, cleared for the single draw_ptn call, and then restored.
	/// draw_ptn therefore draws with both flags off, while the caller's settings survive for later
	/// draws.
	/// </summary>
	private void draw_ptn2(GameLib app, int ptn, int x, int y) {
		int cut_flg = draw_cut_bai_flg;
		int pos_flg = draw_pos_bai_flg;

		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		draw_ptn(app, ptn, x, y);

		draw_cut_bai_flg = cut_flg;
		draw_pos_bai_flg = pos_flg;
	}
	/// <summary>
	/// all_ptn holds four ints per pattern, and the low 16 bits of the third one are used as the
	/// width. A pattern 80 wide requested at x = 480 is drawn from x = 440, so it is centred on the
	/// given x.
	/// </summary>
	private void draw_ptn_center2(GameLib app, int ptn, int x, int y) {
		int wk = ptn * 4;

		x -= (app.all_ptn[wk + 2] & 0xffff) / 2;
		draw_ptn2(app, ptn, x, y);
	}
	/// <summary>
	/// Colour choice: bit 1048576 alternates between KEY_DIR_ANA_ALL and twice that value,
	/// switching every two ticks of sysTim. Otherwise, bit 16384 takes icade_col_par_get(). Bit
	/// 32768 overrides both with KEY_DIR_16.
	/// </summary>
	private void window_draw3(GameLib app, int x, int y, int wh, int ht, int mode) {
		int col = 100;
		int alpha = 0;

		if ((mode & 1048576) != 0) {
			col = KEY_DIR_ANA_ALL + ((app.sysTim / 2) & 1) * KEY_DIR_ANA_ALL;
		} else if ((mode & 16384) != 0) {
			col = icade_col_par_get();
		}
		if ((mode & 32768) != 0) {
			col = KEY_DIR_16;
		}

		// Nothing is drawn unless at least one of the bits 32, 64, 2048 or 4096 is set. Scales are
		// percentages, and the fill assumes a 52-unit pattern covering wh - 10. For example, wh =
		// 114 gives (114 - 10) / 52 = 2.0, so 200. The +0.009 stops a float just under a whole
		// value, such as 1.9999, from truncating to 199.
		if ((mode & 6240) != 0) {
			float fwid = ((float)wh - 10) / 52.0f;
			float fht = ((float)ht - 10) / 52.0f;
			int wid = (int)((fwid + 0.009) * 100.0);
			int ht2 = (int)((fht + 0.009) * 100.0);
			int ptn = KEY_DIR_SC_DN;
			int ptn_add = 0;

			// The USER_KEY_BUTTON_MAX bit selects fill 391 and shifts every border pattern down by
			// 9. Having both bits of 20480 set changes only the fill pattern.
			if ((mode & USER_KEY_BUTTON_MAX) != 0) {
				ptn_add = 9;
				ptn = 391;
			} else if ((mode & 20480) == 20480) {
				ptn = 391;
			}

			// 窓部分
			if ((mode & 2048) == 0) {
				draw_ptn_sub2(app, ptn, x + 5, y + 5, wid, ht2, 0, 100, col, 0, 0, 0, 0, 0, 0);
			}

			// Bit 4096 skips the border. Each edge is stretched by (length - KEY_DIR_MAX) / 4 as a
			// percentage and starts KEY_DIR_14 in from the corner. The bottom and right pieces sit
			// KEY_DIR_14 back from the far edge.
			if ((mode & 4096) == 0) {
				float fmin = ((float)wh - KEY_DIR_MAX) / 4;
				int min = (int)((fmin + 0.009) * 100.0);

				// 上下用の枠
				draw_ptn_sub2(app, 393 - ptn_add, x + KEY_DIR_14, y, min, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 398 - ptn_add, x + KEY_DIR_14, y + ht - KEY_DIR_14, min, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);

				// 左右用の枠
				float fmax = ((float)ht - KEY_DIR_MAX) / 4;
				int max = (int)((fmax + 0.009) * 100.0);

				draw_ptn_sub2(app, 395 - ptn_add, x, y + KEY_DIR_14, 100, max, 0, 100, col, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 396 - ptn_add, x + wh - KEY_DIR_14, y + KEY_DIR_14, 100, max, 0, 100, col, 0, 0, 0, 0, 0, 0);

				// 四隅の処理
				draw_ptn_sub2(app, 392 - ptn_add, x, y, 100, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 394 - ptn_add, x + wh - KEY_DIR_14, y, 100, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 397 - ptn_add, x, y + ht - KEY_DIR_14, 100, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 399 - ptn_add, x + wh - KEY_DIR_14, y + ht - KEY_DIR_14, 100, 100, 0, 100, col, 0, 0, 0, 0, 0, 0);
			}
		}
	}

	// カーソルの描画
	private void cock_waku_draw(GameLib app, int mode) {
		int x;
		int y;
		int dsp_all = 1;
		int dsp_all2 = 1;
		int up;
		int alpha = 100;
		int a_alpha = 100;
		int add_x = 0;
		int add_y = 0;
		int atai_x;
		int atai_y;
		int up_si = 100;

		x = 0;
		y = 0;
		// dsp_all hides the lantern, light and menu-return buttons. It is cleared while an effect
		// is waiting, or while the low 7 bits of efe_draw_flg are 11 or KEY_DIR_SC_UP. dsp_all2
		// also hides the whole touch overlay, which happens when the current player in phase
		// KEY_DIR_SC_DN has the move-end bit set.
		if ((app.efe_wait_pha != 0) || ((app.efe_draw_flg != 0) && (((app.efe_draw_flg & 0x7f) == 11) || ((app.efe_draw_flg & 0x7f) == KEY_DIR_SC_UP)))) {
			dsp_all = 0;
		} else if ((app.gamPha == KEY_DIR_SC_DN) && ((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0)) {
			dsp_all = 0;
			dsp_all2 = 0;
		}

		// The overlay is drawn in any phase other than KEY_DIR_SC_DN. Within that phase, it is
		// drawn only when no script lock, script message wait or air ship motion is active, or
		// when scr_hensu[3] or an effect wait allows it.
		if ((app.gamPha != KEY_DIR_SC_DN) || ((Scr_lock_chk(app) == false) && (app.scr_msg_wait == 0) && (app.air_ship_addy == 0) && (app.air_ship_obj_x == 0) && (app.air_ship_obj_y == 0)) || ((app.scr_hensu[3] == 14) || (app.scr_hensu[3] == KEY_DIR_1) || (app.efe_wait_pha != 0))) {
			if ((shared_data.key_spr_not_draw == 0) && (dsp_all2 != 0)) {
				if (app.heal_auto_pha == 0) {
					if ((shared_data.syswindow_key_on_wait > 0) || (((shared_data.sys_window_flg & 257) == 0) && ((((shared_data.sys_window_flg & KEY_DIR_18) == 0) && ((shared_data.sys_window_flg & KEY_DIR_2) != 0)) || ((shared_data.sys_window_flg & KEY_DIR_ASTER) == 0)))) {
						// Fade step: while cock_half_wait is below KEY_DIR_26, the alpha drops by
						// 10 per call down to KEY_DIR_26. Otherwise it climbs back by 10 towards
						// 100. Once it sits at 100, the local alpha stays at its default of 100.
						if (app.cock_half_wait < KEY_DIR_26) {
							if (app.cock_draw_alpha > KEY_DIR_26) {
								app.cock_draw_alpha -= 10;
							} else {
								app.cock_draw_alpha = KEY_DIR_26;
							}
							alpha = app.cock_draw_alpha;
						} else if (app.cock_draw_alpha != 100) {
							if (app.cock_draw_alpha < 100) {
								app.cock_draw_alpha += 10;
							} else {
								app.cock_draw_alpha = 100;
							}
							alpha = app.cock_draw_alpha;
						}

						// The user's opacity setting is a percentage. A fade of 80 with a setting
						// of 50 gives 80 * 50 / 100 = 40.
						alpha = alpha * app.sys_save[KEY_DIR_30] / 100;

						int key_type = select_btn_typ_get(app);
						int typ_x;
						int se_key;

						if (key_type != 0) {
							x = 746 + disp_size_ofs;
							y = 468 + screen_ofy;

							select_btn_draw(app, key_type, x, y, alpha);
						}

						// The stick marker appears only when sys_save[KEY_DIR_14] is above 1 and
						// sys_save[KEY_DIR_17] is 0. A value of 3 draws it at KEY_ALL_WORK_IDX
						// percent instead of 100.
						if (app.sys_save[KEY_DIR_14] > 1) {
							if (app.sys_save[KEY_DIR_17] == 0) {
								x = KEY_DIR_30 + shared_data.key_disp_ofs[0].ofsX - disp_size_ofs;
								y = 340 + shared_data.key_disp_ofs[0].ofsY + screen_ofy;
								int size = 60;
								int wk = 100;
								int loop;
								int sel = 0;
								// chk lists the eight accepted values of analog_key_dir_flg, which
								// are the single bits 1, 8, 64 and 128 and their adjacent pairs.
								// list gives the sys_tex_font index to draw for each one.
								long[] chk = new long[8] { 64L, 65L, 1L, 129L, 128L, 136L, 8L, 72L };
								int[] list = new int[8] { 3, 7, 4, 8, 5, 9, 6, 10 };

								if (app.sys_save[KEY_DIR_14] == 3) {
									wk = KEY_ALL_WORK_IDX;
								}
								if (shared_data.key_deg != -1) {
									for (loop = 0; loop < 8; loop++) {
										if (shared_data.analog_key_dir_flg == chk[loop]) {
											typ_x = list[loop];
											SprReqSub(shared_data.sys_tex_font[typ_x], x, y, -1, -1, -1, -1, 0, 0, wk, wk, 0, -1, 0, alpha, 100);
											sel = 1;
											break;
										}
									}
								}
								// When no direction matched, or key_deg is -1, the neutral texture
								// sys_tex_font[2] is drawn instead.
								if (sel == 0) {
									SprReqSub(shared_data.sys_tex_font[2], x, y, -1, -1, -1, -1, 0, 0, wk, wk, 0, -1, 0, alpha, 100);
								}
							}
						}

						// ショットボタンの表示
						if ((app.sys_save[70] != 0) && (ad_disable_chk() == false)) {
							x = 705 + screen_ofx;
							y = KEY_DIR_1;

							typ_x = 100;

							// The button is drawn either way. Its touch region and joy action are
							// registered only while crack_flg is zero.
							if (shared_data.crack_flg != 0) {
								typ_x = KEY_DIR_ANA_ALL;
							} else {
								sys_key_req(KEY_DIR_1, x - KEY_DIR_6, y, 165, 90, 1, 2);
								icase_joy_act_req(108, 0);
							}
							// While the key is held, the button is drawn at KEY_ALL_WORK_IDX
							// percent and moved inward by half the size it lost. For example, a
							// pattern 100 wide drawn at 90 percent shifts right by (100 - 90) / 2
							// = 5, which keeps it centred.
							if ((app.joy & key_idx_flg_tbl[KEY_DIR_1]) != 0) {
								up_si = KEY_ALL_WORK_IDX;
								atai_x = get_ptn_width(app, 410);
								atai_y = get_ptn_height(app, 410);

								// 画像の中心を求める
								add_x = (atai_x - (atai_x * up_si / 100)) / 2;
								add_y = (atai_y - (atai_y * up_si / 100)) / 2;
							}

							draw_ptn_sub2(app, 410, x + 10 + add_x, y + 10 + add_y, up_si, up_si, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
						}

						// ランタンボタンの表示
						if (dsp_all != 0) {
							// The lantern button needs scr_flg[KEY_DIR_1] and scr_hensu[261]
							// clear, no btl_jump, and its setting switched on.
							if ((app.scr_flg[KEY_DIR_1] == 0) && (app.scr_hensu[261] == 0) && (app.btl_jump == 0) && (app.sys_save[KEY_DIR_ALL] != 0)) {
								menu_ckpt_item_draw(app, 2, 875 + screen_ofx, KEY_DIR_1 - screen_ofy, 3, 0, KEY_DIR_2);
								icase_joy_act_req(106, 0);
							}
							// 灯りボタンの表示
							if (app.sys_save[KEY_DIR_15] != 0) {
								x = 875 + screen_ofx;
								y = 215 - screen_ofy;
								up_si = 100;
								add_x = 0;
								add_y = 0;

								// Same pressed-state shrink and recentring as the shot button,
								// using pattern 116.
								if ((app.joy & key_idx_flg_tbl[KEY_DIR_3]) != 0) {
									up_si = KEY_ALL_WORK_IDX;
									atai_x = get_ptn_width(app, 116);
									atai_y = get_ptn_height(app, 116);

									// 画像の中心を求める
									add_x = (atai_x - (atai_x * up_si / 100)) / 2;
									add_y = (atai_y - (atai_y * up_si / 100)) / 2;
								}

								draw_ptn_sub2(app, 116, x + 10 + add_x, y + 10 + add_y, up_si, up_si, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
								sys_key_req(KEY_DIR_3, x - KEY_DIR_6, y, 90, 90, 1, 2);
							}

							pad_chg_draw(app, alpha);
						}
					}
				}

				// 自動回復の表示
				if (app.heal_auto_pha != 0) {
					__setColor(app, 0xffffff);

					if (app.heal_auto_pha == 1) {		// はい・いいえの選択画面
						if (japan) {
							// The selection index is flipped, so selAsk 0 is passed as 1 and
							// selAsk 1 as 0.
							sel_window_draw(app, 8, 205, menu_sel_str_tbl[5], menu_sel_ans_str_tbl[5], 2, ((app.selAsk + 1) & 1), KEY_DIR_5, 1);
						} else {
							sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[5], e_menu_sel_ans_str_tbl[5], 2, ((app.selAsk + 1) & 1), KEY_DIR_5, 1);
						}
					} else {	// 回復後のメッセージ
						// Phase values above 4 still draw the window, arrow and touch region, but
						// no text.
						window_draw(app, 8, 205, 944, 230, 8, 5, 100);
						setShadowColor(app, 0);
						if (japan) {
							if (app.heal_auto_pha == 2) {	// 回復魔法を使ったメッセージ
								drawString_sub(app, "ＨＰを回復しました。", 480, 307, 9);
							} else if (app.heal_auto_pha == 3) {	// 全員の体力が最大値だった時のメッセージ
								drawString_sub(app, "全員のＨＰはすでに最大値です！", 480, 307, 9);
							} else if (app.heal_auto_pha == 4) {	// 全員が回復魔法を使用できなかったメッセージ
								drawString_sub(app, "回復魔法を使用できるキャラクターがいません！", 480, 307, 9);
							}
						} else {
							if (app.heal_auto_pha == 2) {	// 回復魔法を使ったメッセージ
								drawString_sub(app, "HP restored!", 480, 307, 9);
							} else if (app.heal_auto_pha == 3) {	// 全員の体力が最大値だった時のメッセージ
								drawString_sub(app, "The party's HP is already full!", 480, 307, 9);
							} else if (app.heal_auto_pha == 4) {	// 全員が回復魔法を使用できなかったメッセージ
								drawString_sub(app, "There is no one with HP restoring magic in the party!", 480, 307, 9);
							}
						}
						
						// 矢印
						draw_ptn(app, 281, 860, 355 + app.sysTim / 4 % 5);
						
						// タッチで戻る処理
						sys_key_req(KEY_DIR_4, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
					}	// else
				}	// if
			}	// if
		}

		// Menu-return buttons also need dsp_all and a stationary air ship. They also need either
		// no script lock and no message wait, or a scr_hensu[3] that is neither KEY_DIR_12 nor
		// KEY_DIR_13.
		if ((dsp_all != 0) && (app.air_ship_addy == 0) && (app.air_ship_obj_x == 0) && (app.air_ship_obj_y == 0) && (((Scr_lock_chk(app) == false) && (app.scr_msg_wait == 0)) || ((app.scr_hensu[3] != KEY_DIR_12) && (app.scr_hensu[3] != KEY_DIR_13)))) {
			if (mode != 1) {
				if (app.c_menu_return[0] != 0) {
					// Outside the field phase KEY_DIR_20, or while a menu is open, the buttons sit
					// on the right side. In the field with no menu open, kinds 2, 3 and 4 move to
					// the top-left corner instead.
					if ((app.gamPha != KEY_DIR_20) || (app.mnuFlg != 0)) {
						if (app.c_menu_return[0] == 3) {
								menu_ckpt_item_draw(app, 0, 872, 546, 2, 0, 8);
						} else if ((app.c_menu_return[0] == 2) && (twitter_req_stat == 0)) {
							menu_ckpt_item_draw(app, 1, 875 + screen_ofx, 315 -  screen_ofy, 2, 0, 8);
						} else if (app.c_menu_return[0] == 4) {
							menu_ckpt_item_draw(app, 0, 872, 546, 0, 0, 8);
						} else if (app.c_menu_return[0] == 9) {
								menu_ckpt_item_draw(app, 3, 872, 546, 2, 0, 8);
						} else if (app.c_menu_return[0] == KEY_DIR_3) {
							// double_touch_init runs only while double_touch_chk_flg is false, so
							// the double-tap check is started once rather than every frame.
							if (!double_touch_chk_flg) {
								double_touch_init(true);
							}

							__setColor(app, 0xffffff);
							if (japan) {
								_drawString("ダブルタップでスキップ", 670, 6);
							} else {
								_drawString("Double tap to skip", 670, 6);
							}
						}
					} else {
						if (app.c_menu_return[0] == 3) {
							menu_ckpt_item_draw(app, 0, 14 - disp_size_ofs, 6 - screen_ofy, 0, 0, 8);
						} else if (app.c_menu_return[0] == 2) {
							menu_ckpt_item_draw(app, 1, 10 - screen_ofx, 4 - screen_ofy, 0, 0, 8);
						} else if (app.c_menu_return[0] == 4) {
							menu_ckpt_item_draw(app, 0, 14 - disp_size_ofs, 6 - screen_ofy, 0, 0, 8);
						}
					}
				} 
				if (app.c_menu_return[1] != 0) {
					if (app.c_menu_return[1] == 5) {
						if (app.sys_save[KEY_DIR_MAX] != 0) {
							menu_ckpt_item_draw(app, KEY_DIR_21, 875 + screen_ofx, 115 - screen_ofy, 3, 0, 9);
							icase_joy_act_req(105, 0);
						}
					} else if (app.c_menu_return[1] == KEY_DIR_27) {
						menu_ckpt_item_draw(app, 5, KEY_DIR_1 - screen_ofx, KEY_DIR_1 - screen_ofy, 3, 0, 9);

						// The extra button on pattern 368 appears only when scr_hensu[90] is set
						// and both scr_flg[110] and scr_flg[112] are clear. It always registers
						// key 8.
						if ((app.scr_hensu[90] != 0) && (app.scr_flg[110] == 0) && (app.scr_flg[112] == 0)) {
							x = KEY_DIR_1 - screen_ofx;
							y = 115 - screen_ofy;
							up_si = 100;
							add_x = 0;
							add_y = 0;

							if ((app.joy & _KEY_DIR_SOFT1) != 0) {
								up_si = KEY_ALL_WORK_IDX;
								atai_x = get_ptn_width(app, 368);
								atai_y = get_ptn_height(app, 368);

								// 画像の中心を求める
								add_x = (atai_x - (atai_x * up_si / 100)) / 2;
								add_y = (atai_y - (atai_y * up_si / 100)) / 2;
							}

							draw_ptn_sub2(app, 368, x + add_x, y + add_y, up_si, up_si, 0, 100 * app.sys_save[KEY_DIR_30] / 100, 100, 0, 0, 0, 0, 0, 0);
							sys_key_req(8, x, y, 90, 90, 1, 2);
						}
					} else if (app.c_menu_return[1] == 6) {
						menu_ckpt_item_draw(app, 7, 685, KEY_DIR_4, 3, 0, 9);
					} else if (app.c_menu_return[1] == KEY_DIR_2) {
						menu_ckpt_item_draw(app, 0, 685, KEY_DIR_4, 3, 0, 9);
					}
				}
			} else {
				// Mode 1 draws only the kind-3 return button, at the bottom right.
				if (app.c_menu_return[0] != 0) {
					if (app.c_menu_return[0] == 3) {
						menu_ckpt_item_draw(app, 0, 879 + screen_ofx, 559 + screen_ofy, 2, 0, 8);
					}
				}
			}
		}
	}

	// 小サイズの数値を表示するための文字列候補を作る
	private string get_str_small_num(GameLib app, int data, int zketa) {
		// Digits come from e_num_str_large and are built from the lowest digit up, with each one
		// inserted at the front. zketa is a minimum digit count. With 7 and zketa 3, the loop runs
		// three times and gives the table entries for 0, 0 and 7. Longer numbers are never cut,
		// and zketa 0 still gives one digit for 0.
		int idx;
		int up;
		int hugou_f = 0;
		System.Text.StringBuilder moji_seri = new System.Text.StringBuilder();

		if (data < 0) {
			hugou_f = 1;
			data = -data;
		}

		do {
			idx = data % 10;
			data /= 10;
			moji_seri.Insert(0, e_num_str_large[idx]);

			if (zketa != 0) {
				zketa--;
			}
		} while (data != 0 || zketa != 0);

		// 負の数ならマイナスの符号を付ける
		if (hugou_f != 0) {
			// The minus sign is full-width in Japanese and ASCII otherwise. For example, -42 gives
			// "-" plus the two digit entries.
			if (japan) {
				moji_seri.Insert(0, "－");
			} else {
				moji_seri.Insert(0, "-");
			}
		}

		return moji_seri.ToString();
	}

	// 大サイズの数値を表示するための文字列候補を作る
	private string get_str_large_num(GameLib app, int data, int zketa) {
		// In English it uses the e_num_str_large digits from get_str_small_num. In Japanese it
		// builds the same padded string from num_str_large.
		if (!japan) {
			return get_str_small_num(app, data, zketa);
		}
		int idx;
		int up;
		int hugou_f = 0;
		System.Text.StringBuilder moji_seri = new System.Text.StringBuilder();

		if (data < 0) {
			hugou_f = 1;
			data = -data;
		}

		do {
			idx = data % 10;
			data /= 10;
			moji_seri.Insert(0, num_str_large[idx]);

			if (zketa != 0) {
				zketa--;
			}
		} while (data != 0 || zketa != 0);

		// 負の数ならマイナスの符号を付ける
		if (hugou_f != 0) {
			if (japan) {
				moji_seri.Insert(0, "－");
			} else {
				moji_seri.Insert(0, "-");
			}
		}

		return moji_seri.ToString();
	}

	// 大サイズの数値を表示するための文字列候補を作る(long用)
	private string get_str_large_numL(GameLib app, long data, int zketa) {
		// Builds digits from num_str_large with the same zketa padding as the int versions, but
		// has no sign step.
		long idx;
		long up;
		System.Text.StringBuilder moji_seri = new System.Text.StringBuilder();

		do {
			idx = data % 10;
			data /= 10;
			moji_seri.Insert(0, num_str_large[idx]);

			if (zketa != 0) {
				zketa--;
			}
		} while (data != 0 || zketa != 0);

		return moji_seri.ToString();
	}

	/// <summary>
	/// Returns the decimal digit count, found by comparing against 9, 99, 999 and so on. For
	/// example, 12345 gives 5 and 0 gives 1. The loop stops before the last entry, so every value
	/// above 99999 returns 6, including 1234567.
	/// </summary>
	private int get_num_keta(GameLib app, int data) {
		int[] tbl = new int[6] {9, 99, 999, 9999, 99999, 999999 };
		int loop;

		for (loop = 0; loop < tbl.Length - 1; loop++) {
			if (data <= tbl[loop]) {
				break;
			}
		}
		return loop + 1;
	}

	/// <summary>
	/// Each item_tbl row holds the normal pattern, the selected pattern and a soft key label index,
	/// with -1 meaning none. menu_item must be below 34. Every item_type_tbl entry is -1, so
	/// menu_item_type, which must be 0 to 5, never adds a background.
	/// </summary>
	private void menu_ckpt_item_draw(GameLib app, int menu_item, int x, int y, int menu_item_type, int menu_item_sel, int key_req) {
		int[] item_type_tbl = new int[6] { -1, -1, -1, -1, -1, -1 };
		int[][] item_tbl = new int[][] {
			new int[]{ -1, -1, 3 },// 0
			new int[]{ -1, -1, -1 },// 1
			new int[]{ 14, 14, -1 },// 2
			new int[]{ -1, -1, -1 },// 3
			new int[]{ -1, -1, -1 },// 4
			new int[]{ 156, 156, KEY_DIR_27}, // セーブ // 5
			new int[]{ 146, 146, -1}, // 6
			new int[]{ -1, -1, -1 },// 7
			new int[]{ 150, 150, KEY_DIR_SC_UP}, // 英語UI通知対策追加 // 8
			new int[]{ 118, 118, KEY_DIR_SC_DN}, // 9
			new int[]{ -1, -1, -1 },// 10
			new int[]{ -1, -1, -1 },// 11
			new int[]{ -1, -1, -1 },// 12
			new int[]{ -1, -1, -1 },// 13
			new int[]{ -1, -1, -1 },// 14
			new int[]{ -1, -1, -1 },// 15
			new int[]{ -1, -1, -1 },// 16
			new int[]{ -1, -1, -1 },// 17
			new int[]{ -1, -1, -1 },// 18
			new int[]{ -1, -1, -1 },// 19
			new int[]{ -1, -1, -1 },// 20
			new int[]{ -1, -1, -1 },// 21
			new int[]{ -1, -1, -1 },// 22
			new int[]{ -1, -1, -1 },// 23
			new int[]{ -1, -1, -1 },// 24
			new int[]{ -1, -1, -1 },// 25
			new int[]{ -1, -1, -1 },// 26
			new int[]{ -1, -1, -1 },// 27
			new int[]{ -1, -1, -1 },// 28
			new int[]{ -1, -1, -1 },// 29
			new int[]{ -1, -1, -1 },// 30
			new int[]{ -1, -1, -1 },// 31
			new int[]{ -1, -1, -1 },// 32
			new int[]{ -1, -1, -1 },// 33
		};
		int atai_x;
		int atai_y;
		int alpha = 100;
		int up_si2 = 100;
		int add_x = 0;
		int add_y = 0;
		// This uses the fade value that cock_waku_draw last stored, without stepping it, and then
		// applies the same opacity setting.
		if (app.cock_half_wait < KEY_DIR_26) {
			alpha = app.cock_draw_alpha;
		} else if (app.cock_draw_alpha != 100) {
			alpha = app.cock_draw_alpha;
		}
		alpha = alpha * app.sys_save[KEY_DIR_30] / 100;
		// key_req 0 means the button has no key. Otherwise, holding that key draws it at
		// KEY_ALL_WORK_IDX percent.
		if ((key_req != 0) && ((app.joy & key_idx_flg_tbl[key_req]) != 0)) {
			up_si2 = KEY_ALL_WORK_IDX;
		}
		// Kinds 0 and 3 ignore the fade and are hidden by soft_key_ret_hide. Their touch region
		// uses the full pattern size even while the image is shrunk.
		if (menu_item == 0 || menu_item == 3) {
			if (app.soft_key_ret_hide == 0) {
				if (up_si2 != 100) {
					atai_x = get_ptn_width(app, 117);
					atai_y = get_ptn_height(app, 117);

					// 画像の中心を求める
					add_x = (atai_x - (atai_x * up_si2 / 100)) / 2;
					add_y = (atai_y - (atai_y * up_si2 / 100)) / 2;
				}

				int col;
				if (app.sys_save[KEY_DIR_17] == 0) {
					col = icade_col_par_get();
				} else {
					col = 100;
				}
				draw_ptn_sub2(app, 117, x + add_x, y + add_y, up_si2, up_si2, 0, 100, col, 0, 0, 0, 0, 0, 0);
				atai_x = get_ptn_width(app, 117);
				atai_y = get_ptn_height(app, 117);

				if (key_req != 0) {
					sys_key_req(key_req, x, y, atai_x, atai_y, 1, 2);
				}
			}
		} else if (menu_item == KEY_DIR_21) {	// タイトルに戻る用のボタン
			if (up_si2 != 100) {
				atai_x = get_ptn_width(app, 146);
				atai_y = get_ptn_height(app, 146);

				// 画像の中心を求める
				add_x = (atai_x - (atai_x * up_si2 / 100)) / 2;
				add_y = (atai_y - (atai_y * up_si2 / 100)) / 2;
			}

			draw_ptn_sub2(app, 146, x + 10 + add_x, y + 10 + add_y, up_si2, up_si2, 0, alpha, 100, 0, 0, 0, 0, 0, 0);

			if (key_req != 0) {
				sys_key_req(key_req, x - KEY_DIR_6, y, 90, 90, 1, 2);
			}
		} else if (menu_item == 2) {	// 灯りボタン
			if (up_si2 != 100) {
				atai_x = get_ptn_width(app, item_tbl[menu_item][0]);
				atai_y = get_ptn_height(app, item_tbl[menu_item][0]);

				// 画像の中心を求める
				add_x = (atai_x - (atai_x * up_si2 / 100)) / 2;
				add_y = (atai_y - (atai_y * up_si2 / 100)) / 2;
			}

			draw_ptn_sub2(app, item_tbl[menu_item][0], x + 10 + add_x, y + 10 + add_y, up_si2, up_si2, 0, alpha, 100, 0, 0, 0, 0, 0, 0);

			if (key_req != 0) {
				sys_key_req(key_req, x - KEY_DIR_6, y, 90, 90, 1, 2);
			}
		} else if (menu_item == 5) {	// 決定ボタン
			if (up_si2 != 100) {
				atai_x = get_ptn_width(app, item_tbl[menu_item][0]);
				atai_y = get_ptn_height(app, item_tbl[menu_item][0]);

				// 画像の中心を求める
				add_x = (atai_x - (atai_x * up_si2 / 100)) / 2;
				add_y = (atai_y - (atai_y * up_si2 / 100)) / 2;
			}

			draw_ptn_sub2(app, item_tbl[menu_item][0], x + add_x, y + add_y, up_si2, up_si2, 0, 100 * app.sys_save[KEY_DIR_30] / 100, 100, 0, 0, 0, 0, 0, 0);

			if (key_req != 0) {
				sys_key_req(key_req, x, y, 90, 90, 1, 2);
			}
		// ヘルプボタン
		} else if (menu_item == 9 || menu_item == 8) {
			draw_ptn_sub2(app, item_tbl[menu_item][0], x, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);

			if (key_req != 0) {
				sys_key_req(key_req, x, y, get_ptn_width(app, item_tbl[menu_item][0]), get_ptn_height(app, item_tbl[menu_item][0]), 1, 2);
			}
		} else if (menu_item == 1) {
			if (up_si2 != 100) {
				atai_x = get_ptn_width(app, 97);
				atai_y = get_ptn_height(app, 97);

				// 画像の中心を求める
				add_x = (atai_x - (atai_x * up_si2 / 100)) / 2;
				add_y = (atai_y - (atai_y * up_si2 / 100)) / 2;
			}
			draw_ptn_sub2(app, 97, x + add_x, y + add_y, up_si2, up_si2, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
			sys_key_req(8, x - KEY_DIR_6, y, 90, 90, 1, 2);
		} else {
			// Column menu_item_sel & 1 picks the normal or selected pattern. Column 2 adds a label
			// from the language's soft key table. The touch region matches the drawn pattern, or
			// is 0 by 0 when nothing is drawn.
			atai_x = 0;
			atai_y = 0;
			if (item_type_tbl[menu_item_type] >= 0) {
				draw_ptn(app, item_type_tbl[menu_item_type], x, y);
				atai_x = get_ptn_width(app, item_type_tbl[menu_item_type]);
				atai_y = get_ptn_height(app, item_type_tbl[menu_item_type]);
			}
			if (item_tbl[menu_item][menu_item_sel & 1] >= 0) {
				draw_ptn(app, item_tbl[menu_item][menu_item_sel & 1], x, y);
				if (item_tbl[menu_item][2] >= 0) {
					__setColor(app, 0xffffff);
					setHutiColor(app, 0);
					if (japan) {
						drawString_sub(app, sftKeyTbl[item_tbl[menu_item][2]], x + KEY_DIR_ANA_ALL, y + KEY_DIR_14, 9);
					} else {
						drawString_sub(app, e_sftKeyTbl[item_tbl[menu_item][2]], x + KEY_DIR_ANA_ALL, y + KEY_DIR_14, 9);
					}
				}
				atai_x = get_ptn_width(app, item_tbl[menu_item][menu_item_sel & 1]);
				atai_y = get_ptn_height(app, item_tbl[menu_item][menu_item_sel & 1]);
			}

			if (key_req != 0) {
				sys_key_req(key_req, x, y, atai_x, atai_y, 1, 2);
			}
		}
	}

	// 拡大率を考慮せずに描画パーツの横幅サイズを取る
	private int get_ptn_width(GameLib app, int ptn) {
		// all_idx maps a pattern to its image slot. If that slot's all_img entry is -1, the width
		// is reported as 0. Otherwise the whole third all_ptn value is returned, with no 16-bit
		// mask applied.
		int wk = ptn * 4;
		int atai = app.all_idx[ptn];
		if (shared_data.all_img[atai] == -1) {
			return 0;
		}
		return app.all_ptn[wk + 2];
	}
}
