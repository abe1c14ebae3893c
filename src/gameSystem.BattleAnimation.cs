/*
 * Drives the battle scene's visuals: it picks the battle background, starts and stops the legacy
 * Animation clips on party and enemy objects, and resets colour, alpha, position, rotation and
 * camera after actions. Three fixed-size slot queues hold delayed work: stops by name in
 * obj_ani_end_req_dat, stops by table index in chr_ani_end_req, and starts in btl_obj_ani_req.
 * Each queue fires only as its check method counts the wait down. cobj_ani_type records each
 * object's current looping clip; the request methods set it, obj_ani_end_set clears it and
 * chr_ani_chg_chk restarts from it. Party objects sit below KEY_DIR_SC_DN, and enemy slot n uses
 * object KEY_DIR_SC_DN + n.
 */
using UnityEngine;

public partial class gameSystem {
	////////////////////////////////////////////////
	// 戦闘用背景モデルセットモジュール
	////////////////////////////////////////////////
	private void btl_map_png_set(GameLib app, int field_num) {
		// Every branch passes the same name, directory key and 1201, varying only the pattern
		// table and the fifth argument; a field_num matching no branch loads nothing.
		if (field_num == 0) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg00_ptn, 1201, KEY_DIR_ANA_ALL, KEY_ALL_WORK_IDX);
		} else if (field_num == 1) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg01_ptn, 1201, KEY_DIR_ANA_ALL2, KEY_ALL_WORK_IDX);
		} else if (field_num == 2) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg02_ptn, 1201, KEY_DIR_ANA_ALL3, KEY_ALL_WORK_IDX);
		} else if (field_num == 3) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg03_ptn, 1201, KEY_DIR_ANA_ALL4, KEY_ALL_WORK_IDX);
		} else if (field_num == 4) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg04_ptn, 1201, KEY_SENSOR_INIT, KEY_ALL_WORK_IDX);
		} else if (field_num == 5) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg05_ptn, 1201, KEY_DIR_ALL, KEY_ALL_WORK_IDX);
		} else if (field_num == 6) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg06_ptn, 1201, KEY_DIR_MAX, KEY_ALL_WORK_IDX);
		} else if (field_num == 7) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg07_ptn, 1201, 57, KEY_ALL_WORK_IDX);
		} else if (field_num == 8) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg08_ptn, 1201, 58, KEY_ALL_WORK_IDX);
		} else if (field_num == 9) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg09_ptn, 1201, 59, KEY_ALL_WORK_IDX);
		} else if (field_num == 10) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg10_ptn, 1201, 60, KEY_ALL_WORK_IDX);
		} else if (field_num == 11) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg11_ptn, 1201, 61, KEY_ALL_WORK_IDX);
		} else if (field_num == KEY_DIR_SC_UP) {
			image_ptn_set_name_png(app, "set", KEY_DIR_18,
				btbg12_ptn, 1201, 62, KEY_ALL_WORK_IDX);
		}
	}

	private int btl_map_num_set(GameLib app, int map_num) {
		int	i, ii, flg;
		// The default background number, returned unchanged when the map has no change data or the
		// player stands in no stop area.
		int	cnt = btl_btbg_tbl[map_num];
		int	wk;
		int	wkx = 9999;

		// A first entry below zero marks a map without change data.
		if (btl_btbg_chg_tbl[map_num][0] >= 0) {	// 変更データあり
			for (i = 0; i < app.scr_stop_cnt; i++) {
				// The ranges are half-open: x must lie in [scr_stop[i][0], scr_stop[i][2]) and y
				// in [scr_stop[i][1], scr_stop[i][3]); the first matching area wins.
				if (app.gchr_x[app.plyIdx] >= app.scr_stop[i][0] && app.gchr_x[app.plyIdx] < app.scr_stop[i][2] &&	// 足下チェック
				    app.gchr_y[app.plyIdx] >= app.scr_stop[i][1] && app.gchr_y[app.plyIdx] < app.scr_stop[i][3]) {	// 足下チェック
					wkx = i;
					break;
				}
			}

			// wkx keeps 9999 when no area matched, which fails this test as long as scr_stop_cnt
			// stays below 9999.
			if (wkx < app.scr_stop_cnt) {
				ii = 0;
				flg = 0;
				// The change table is read as groups of a background number followed by area
				// indices and ended by -1. Example: {3, 0, 2, -1, 5, 1, -1} with wkx = 1 skips the
				// first group and returns 5. Every group must carry its -1 terminator, and if no
				// group names wkx the default count is kept.
				while (ii < btl_btbg_chg_tbl[map_num].Length) {
					wk = btl_btbg_chg_tbl[map_num][ii++];
					while (btl_btbg_chg_tbl[map_num][ii++] != -1) {
						if (btl_btbg_chg_tbl[map_num][ii-1] == wkx) {
							flg = -1;
							break;
						}
					}
					if (flg == -1) {
						cnt = wk;
						break;
					}
				}
			}
		}
		return(cnt);
	}

	////////////////////////////////////////////////
	// 戦闘用味方キャラオブジェクトアニメーション管理モジュール
	////////////////////////////////////////////////
	private void obj_ani_end_set2(GameLib app, int obj_idx, string ani_name, int wait) {
		int	i;

		// Takes the first slot whose object column is -1; with all KEY_DIR_8 slots in use the
		// request is dropped.
		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.obj_ani_end_req_dat[i,0] == -1) {
				app.obj_ani_end_req_dat[i,0] = obj_idx;
				app.obj_ani_end_req_dat[i,1] = wait;
				app.obj_ani_end_req_name[i] = ani_name;
				break;
			}
		}
	}

	private void obj_ani_end_set_chk(GameLib app) {
		int	i;

		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.obj_ani_end_req_dat[i,0] != -1) {
				// With wait 2 the stop happens on the third call. The slot is freed even when the
				// object is null.
				if (app.obj_ani_end_req_dat[i,1] == 0) {	// wait end
					if (GSYS.cobj_data_obj[app.obj_ani_end_req_dat[i,0]] != null) {
						GSYS.cobj_data_obj[app.obj_ani_end_req_dat[i,0]].animation.Stop(app.obj_ani_end_req_name[i]);
					}
					app.obj_ani_end_req_dat[i,0] = -1;
					app.obj_ani_end_req_dat[i,1] = 0;
					app.obj_ani_end_req_name[i] = "";
				}
				else {
					app.obj_ani_end_req_dat[i,1]--;
				}
			}
		}
	}

	private int motion_chg_chk(GameLib app, int idx, int mmode) {
		// Returns mmode unchanged and ignores idx, so callers compare the listed animation index
		// itself.
		int me = mmode;
		return(me);
	}

	private void chr_ani_chg_chk(GameLib app) {
		int	i;
		int	chk;
		int	wk;
		int	flg;
		int	max = chk_ani_name_tbl_idx_list.Length;

		for (i = 0; i < app.btl_ply_max; i++) {
			// scr_hensu[269 + i] holds the object index for party member i; the same lookup
			// appears in btl_chr_pos_reset and efe_pos_set.
			wk = app.scr_hensu[269 + i];
			// Only members with bit 0x4 clear, HP above zero and a looping clip recorded (type
			// above 0) are checked.
			if ((app.btl_chr_flg[i] & 0x00000004) == 0 && app.btl_chr_hp[i] > 0 &&	// 行動不能状態解除
				cobj_ani_type[wk] > 0) {
				flg = 0;
				// Stop is called for every listed index that differs from the recorded type,
				// whether or not it is playing, so flg counts those indices rather than clips that
				// were actually running.
				for (chk = 0; chk < max; chk++) {
					if (GSYS.cobj_data_obj[wk] != null &&
						motion_chg_chk(app, i, chk_ani_name_tbl_idx_list[chk]) != cobj_ani_type[wk]) {
						GSYS.cobj_data_obj[wk].animation.Stop(anime_name_tbl[motion_chg_chk(app, i, chk_ani_name_tbl_idx_list[chk])]);
						flg++;
					}
				}
				// The recorded clip restarts with mode 0 (Play) when something was stopped or it
				// has ended; a null object skips both branches.
				if (flg > 0 ||	// モーション変更条件が削除された
					(GSYS.cobj_data_obj[wk] != null && !(GSYS.cobj_data_obj[wk].animation.IsPlaying(anime_name_tbl[cobj_ani_type[wk]])))) {	// モーションが終了している
					btl_obj_animation_req(wk, anime_name_tbl[cobj_ani_type[wk]], 0.0f, 0);
				}
			}
		}
	}

	private void obj_ani_end_set(GameLib app, int obj_idx, string ani_name) {
		if (GSYS.cobj_data_obj[obj_idx] != null) {
			GSYS.cobj_data_obj[obj_idx].animation.Stop(ani_name);
		}
	}

	private void obj_ani_end_chk(GameLib app) {
		int	i;

		for (i = 0; i < KEY_DIR_8; i++) {
			// Columns are: 0 animation table index (-1 means free), 1 object index, 2 remaining
			// wait.
			if (app.chr_ani_end_req[i,0] != -1) {
				if (app.chr_ani_end_req[i,2] != 0) {	// wait end
					app.chr_ani_end_req[i,2]--;
				}
				else {
					obj_ani_end_set(app, app.chr_ani_end_req[i,1], anime_name_tbl[app.chr_ani_end_req[i,0]]);
					app.chr_ani_end_req[i,0] = -1;	// 一つ終わらせる
					app.chr_ani_end_req[i,1] = app.chr_ani_end_req[i,2] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Queues a stop of anime_name_tbl[no] on obj_idx; the stop fires once obj_ani_end_chk has
	/// counted the wait down to zero.
	/// </summary>
	private void obj_ani_end_set(GameLib app, int no, int obj_idx, int wait) {
		int	i;

		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.chr_ani_end_req[i,0] == -1) {
				// Values are narrowed to sbyte, so callers must keep no, obj_idx and wait within
				// -128..127.
				app.chr_ani_end_req[i,0] = (sbyte)no;
				app.chr_ani_end_req[i,1] = (sbyte)obj_idx;
				app.chr_ani_end_req[i,2] = (sbyte)wait;
				// Clearing a matching recorded type keeps chr_ani_chg_chk, which ignores type 0,
				// from restarting the clip being stopped. This only happens when a free slot was
				// found.
				if (cobj_ani_type[obj_idx] == no) {
					cobj_ani_type[obj_idx] = 0;
				}
				break;
			}
		}
	}

	//戦闘味方キャラを初期位置に再設定する
	private void btl_chr_pos_reset(GameLib app, int idx, int mode, float ofsx, float sx, float sy, float sz) {
		// The x offset is added to the stored base position; callers pass btl_chr_pos[idx] * -0.5,
		// the same shift efe_pos_set uses.
		M_postTranslate2(app.scr_hensu[269 + idx], app.btl_chr_pos_dat[idx, 0] + ofsx, app.btl_chr_pos_dat[idx, 1], app.btl_chr_pos_dat[idx, 2]);

		// A nonzero facing value mirrors the model by negating the X scale.
		if (app.btl_chr_vector[idx] != 0) {
			M_postScale(app.scr_hensu[269 + idx], sx * -1.0f, sy, sz);
		}
		else {
			M_postScale(app.scr_hensu[269 + idx], sx, sy, sz);
		}

		app.kp_add_mini_ofs_x[idx] = 0.0f;		// ミニキャラ用拡大率
		app.kp_add_fuyuu_ofs_y[idx] = 0.0f;		// 浮遊時立ち絵用Yオフセット
	}

	//戦闘立ち絵オブジェクトアニメーション管理モジュール
	private void btl_obj_animation_req_clear(GameLib app, int obj_idx){
		int i;

		// Clears every pending start request for the object, not just the first one found.
		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.btl_obj_ani_req[i].obj_idx == obj_idx) {	// clear
				app.btl_obj_ani_req[i].obj_idx = -1;
				app.btl_obj_ani_req[i].mode = 0;
				app.btl_obj_ani_req[i].wait = 0;
				app.btl_obj_ani_req[i].fade_time = 0.0f;
				app.btl_obj_ani_req[i].ani_name = "";
			}
		}
	}

	private void btl_obj_animation_req2(GameLib app, int obj_idx, string ani_name, float fade_time, int mode, int wait) {
		int	i;

		// Takes the first free slot; with every slot in use the request is lost.
		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.btl_obj_ani_req[i].obj_idx == -1) {
				app.btl_obj_ani_req[i].obj_idx = obj_idx;
				app.btl_obj_ani_req[i].mode = mode;
				app.btl_obj_ani_req[i].wait = wait;
				app.btl_obj_ani_req[i].fade_time = fade_time;
				app.btl_obj_ani_req[i].ani_name = ani_name;
				break;
			}
		}
	}

	private void btl_obj_animation_chk(GameLib app) {
		int	i;

		for (i = 0; i < KEY_DIR_8; i++) {
			if (app.btl_obj_ani_req[i].obj_idx != -1) {
				// A wait of 0 fires on the next call; wait 3 fires on the fourth. The request is
				// replayed through btl_obj_animation_req with its stored mode and fade time.
				if (app.btl_obj_ani_req[i].wait == 0) {	// wait end
					btl_obj_animation_req(app.btl_obj_ani_req[i].obj_idx, app.btl_obj_ani_req[i].ani_name, app.btl_obj_ani_req[i].fade_time, app.btl_obj_ani_req[i].mode);
					app.btl_obj_ani_req[i].obj_idx = -1;
					app.btl_obj_ani_req[i].mode = 0;
					app.btl_obj_ani_req[i].wait = 0;
					app.btl_obj_ani_req[i].fade_time = 0.0f;
					app.btl_obj_ani_req[i].ani_name = "";
				}
				else {
					app.btl_obj_ani_req[i].wait--;
				}
			}
		}
	}

	private int btl_chr_ani_name_idx_get(string ani_name) {
		int	i, j;
		int	find = 0;

		// The scan does not break, so the last matching entry wins, and an unknown name returns 0,
		// which cannot be told apart from a match at index 0.
		for (j = anime_name_tbl.Length, i = 0; i < j; i++) {
			if (string.Compare(ani_name, anime_name_tbl[i]) == 0) {
				find = i;
			}
		}

		return(find);
	}

	////////////////////////////////////////////////
	// 戦闘味方キャラオブジェクトアニメーション用別部位設定モジュール
	////////////////////////////////////////////////
	private void btl_animation_gobj_set(int chr_idx) {
		// Call this after the model is loaded and before btl_animation_obj_chg. Without an
		// argument, GetComponentsInChildren skips inactive objects, so parts already hidden are
		// not found again.
		int	i, j;
		int	chr = chr_idx;

		if (GSYS.cobj_data_obj[chr] != null && GSYS.cobj_data_obj[chr] != null) {
			Transform[] tra = GSYS.cobj_data_obj[chr].GetComponentsInChildren<Transform>();
			for (i = 0; i < tra.Length; i++) {
				for (j = 0; j < KEY_DIR_SC_UP; j++) {
					// Part names are "cha0" + the object index + a suffix; with chr 1 and suffix s
					// the name is "cha01" + s.
					if (string.Compare(tra[i].gameObject.name, "cha0" + chr + anime_obj_name[j]) == 0) {
						GSYS.btl_ani_gobj[chr,j] = tra[i].gameObject;
						break;
					}
				}
			}
		}
	}

	private void btl_animation_gobj_set2(int chr_idx, int model_idx) {
		int	i, j;
		int	chr = chr_idx;
		// Names are built from model_idx but stored under chr, so one slot can pick up the parts
		// of another model.
		int	cha = model_idx;

		if (GSYS.cobj_data_obj[chr] != null && GSYS.cobj_data_obj[chr] != null) {
			Transform[] tra = GSYS.cobj_data_obj[chr].GetComponentsInChildren<Transform>();
			for (i = 0; i < tra.Length; i++) {
				// The KEY_DIR_SC_UP slot matches against the seven names in anime_obj_name2
				// instead of anime_obj_name.
				if (chr == KEY_DIR_SC_UP) {	// ミアン固有
					for (j = 0; j < 7; j++) {
						if (string.Compare(tra[i].gameObject.name, "cha0" + cha + anime_obj_name2[j]) == 0) {
							GSYS.btl_ani_gobj[chr,j] = tra[i].gameObject;
							break;
						}
					}
				}
				else {						// その他抽出モデル
					for (j = 0; j < KEY_DIR_SC_UP; j++) {
						if (string.Compare(tra[i].gameObject.name, "cha0" + cha + anime_obj_name[j]) == 0) {
							GSYS.btl_ani_gobj[chr,j] = tra[i].gameObject;
							break;
						}
					}
				}
			}
		}
	}

	private void btl_animation_gobj_copy(int chr_idx, int chr_idx2) {
		int	i;
		int	chr1 = chr_idx;
		int	chr2 = chr_idx2;

		// Only non-null parts of chr2 overwrite chr1, so parts chr2 lacks keep their earlier chr1
		// values.
		for (i = 0; i < KEY_DIR_SC_UP; i++) {
			if (GSYS.btl_ani_gobj[chr2,i] != null) {
				GSYS.btl_ani_gobj[chr1,i] = GSYS.btl_ani_gobj[chr2,i];
			}
		}
	}

	private void btl_animation_gobj_clear(int chr_idx) {
		int	i;
		int	chr = chr_idx;

		for (i = 0; i < KEY_DIR_SC_UP; i++) {
			if (GSYS.btl_ani_gobj[chr,i] != null) {
				GSYS.btl_ani_gobj[chr,i] = null;
			}
		}
	}

	/// <summary>
	/// サブ管理
	/// </summary>
	public void btl_animation_obj_chg_sub(int obj_idx, string anime_name) {
		// Enemy objects (KEY_DIR_SC_DN and above) have no part table and are skipped.
		if (obj_idx < KEY_DIR_SC_DN) {
			btl_animation_obj_chg(obj_idx, btl_chr_ani_name_idx_get(anime_name));
		}
	}

	/// <param name="obj_idx">Object index.</param>
	/// <param name="anime_idx">Anime index.</param>
	private void btl_animation_obj_chg(int obj_idx, int anime_idx) {
		int	i;

		// Shows only the part whose slot equals anime_on_obj[anime_idx] and hides every other
		// registered part; a value outside 0..KEY_DIR_SC_UP-1 hides them all.
		if (GSYS.cobj_data_obj[obj_idx] != null) {
			for (i = 0; i < KEY_DIR_SC_UP; i++) {
				if (GSYS.btl_ani_gobj[obj_idx,i] != null) {
					if (anime_on_obj[anime_idx] == i) {
						GSYS.btl_ani_gobj[obj_idx,i].active = true;
					}
					else {
						GSYS.btl_ani_gobj[obj_idx,i].active = false;
					}
				}
			}
		}
	}

	/// <param name="obj_idx">Object index.</param>
	/// <param name="ani_name">Ani name.</param>
	/// <param name="fade_time">Fade time.</param>
	private void btl_obj_animation_req(int obj_idx, string ani_name, float fade_time, int mode) {
		if (GSYS.cobj_data_obj[obj_idx] != null) {
			if (obj_idx < KEY_DIR_SC_DN) {
				// Object 2 keeps its current parts while rupi_active_lock is set.
				if (obj_idx != 2 || GSYS.rupi_active_lock == false) {	// ルピカ魔法中は変更しない
					btl_animation_obj_chg(obj_idx, btl_chr_ani_name_idx_get(ani_name));
				}
			}
			// Mode mapping: 0 Play, 2 PlayQueued after the others complete, 3 Blend to weight 1
			// over fade_time, 4 Rewind, any other value (1 included) CrossFade over fade_time.
			if (mode == 0) {
				GSYS.cobj_data_obj[obj_idx].animation.Play(ani_name);
			}
			else if (mode == 2) {
				GSYS.cobj_data_obj[obj_idx].animation.PlayQueued(ani_name, QueueMode.CompleteOthers);
			}
			else if (mode == 3) {
				GSYS.cobj_data_obj[obj_idx].animation.Blend(ani_name, 1.0f, fade_time);
			}
			else if (mode == 4) {
				GSYS.cobj_data_obj[obj_idx].animation.Rewind(ani_name);
			}
			else {
				GSYS.cobj_data_obj[obj_idx].animation.CrossFade(ani_name, fade_time);
			}
			// The last requested name is recorded only when the object exists.
			GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
		}
	}

	private void chr_btl_animation_all_stop(GameLib app, int chr, int non_ani_idx) {
		int	i;

		for (i = 0; i < anime_name_tbl.Length; i++) {
			if (GSYS.cobj_data_obj[chr] != null && GSYS.cobj_data_obj[chr].animation.IsPlaying(anime_name_tbl[i])) {
				// Every playing table clip except index non_ani_idx is stopped; -1 matches no
				// index, so then all of them stop.
				if (non_ani_idx == -1 || non_ani_idx != i) {
					GSYS.cobj_data_obj[chr].animation.Stop(anime_name_tbl[i]);
				}
			}
		}
	}

	////////////////////////////////////////////////
	// 敵向け
	////////////////////////////////////////////////
	private void emy_btl_animation_all_stop(GameLib app, int idx) {
		int	i;
		int	max = anime_name_tbl.Length;

		// idx is a battle index, so idx - btl_ply_max gives the enemy slot. When neither bit
		// 0x4000 nor bit 0x100 is set in column KEY_DIR_7, only the first two table names are
		// checked.
		if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7] &
			0x00004100) == 0) {	// 固定キャラ
			max = 2;
		}

		for (i = 0; i < max; i++) {
			if (GSYS.cobj_data_obj[KEY_DIR_SC_DN + idx - app.btl_ply_max] != null && GSYS.cobj_data_obj[KEY_DIR_SC_DN + idx - app.btl_ply_max].animation.IsPlaying(anime_name_tbl[i])) {
				GSYS.cobj_data_obj[KEY_DIR_SC_DN + idx - app.btl_ply_max].animation.Stop(anime_name_tbl[i]);
			}
		}
	}

	private int btl_obj_animation_idx_chk(GameLib app, int chr, int ani_idx) {
		int	narabi_idx = btl_narabi_idx_get(app, chr);

		// While bit 0x40000000 is set, any index outside KEY_DIR_1..KEY_DIR_3 is replaced: 11
		// becomes KEY_DIR_2, 2 becomes KEY_DIR_3, anything else becomes KEY_DIR_1.
		if ((app.btl_chr_flg2[narabi_idx] & 0x40000000) != 0) {	// モード変身中
			if (ani_idx < KEY_DIR_1 || ani_idx > KEY_DIR_3) {	// 変身中の
				if (ani_idx == 11) {
					ani_idx = KEY_DIR_2;
				}
				else if (ani_idx == 2) {
					ani_idx = KEY_DIR_3;
				}
				else {
					ani_idx = KEY_DIR_1;
				}
			}
		}

		return(ani_idx);
	}

	private void btl_animation_req2(GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait) {
		// The remap reads the global game work rather than app.
		ani_idx = btl_obj_animation_idx_chk(Glb.Wk.game_system.gameLibWork, chr, ani_idx);

		// Only the start is delayed; the looping type below is recorded at once, before the clip
		// plays.
		btl_obj_animation_req2(app, chr, anime_name_tbl[ani_idx], fade_time, mode, wait);

		if(GSYS.cobj_data_obj[chr] != null){
			// Only Loop or ClampForever clips become the recorded type that chr_ani_chg_chk keeps
			// alive, and one-shot clips leave the previous value in place.
			if (GSYS.cobj_data_obj[chr].animation[anime_name_tbl[ani_idx]].wrapMode == WrapMode.Loop ||
				GSYS.cobj_data_obj[chr].animation[anime_name_tbl[ani_idx]].wrapMode == WrapMode.ClampForever
			){
				cobj_ani_type[chr] = (byte)ani_idx;
			}
		}
	}

	private void btl_animation_req(int chr, int ani_idx, float fade_time, int mode) {

		ani_idx = btl_obj_animation_idx_chk(Glb.Wk.game_system.gameLibWork, chr, ani_idx);

		// Same as btl_animation_req2, but the clip starts immediately.
		btl_obj_animation_req(chr, anime_name_tbl[ani_idx], fade_time, mode);

		if(GSYS.cobj_data_obj[chr] != null){
			if (GSYS.cobj_data_obj[chr].animation[anime_name_tbl[ani_idx]].wrapMode == WrapMode.Loop ||
				GSYS.cobj_data_obj[chr].animation[anime_name_tbl[ani_idx]].wrapMode == WrapMode.ClampForever
			){
				cobj_ani_type[chr] = (byte)ani_idx;
			}
		}
	}

	private void btl_emy_animation_req(int chr, int ani_idx, float fade_time, int mode) {
		// chr is the enemy slot here, and names come from emy_anime_name_tbl, not the party table.
		btl_obj_animation_req(KEY_DIR_SC_DN + chr, emy_anime_name_tbl[ani_idx], fade_time, mode);

		if((GSYS.cobj_data_obj[KEY_DIR_SC_DN + chr] != null)){
			if (GSYS.cobj_data_obj[KEY_DIR_SC_DN + chr].animation[emy_anime_name_tbl[ani_idx]].wrapMode == WrapMode.Loop ||
				GSYS.cobj_data_obj[KEY_DIR_SC_DN + chr].animation[emy_anime_name_tbl[ani_idx]].wrapMode == WrapMode.ClampForever
			){
				cobj_ani_type[KEY_DIR_SC_DN + chr] = (byte)ani_idx;
			}
		}
	}

	////////////////////////////////////////////////
	// 戦闘エフェクト用位置ライブラリ
	////////////////////////////////////////////////
	private void efe_pos_set(GameLib app, int idx, int mode) {
		if (idx < app.btl_ply_max) {
			// Positions are stored as int hundredths and truncated: base x 1.2 with btl_chr_pos
			// 0.4 gives (1.2 - 0.2) * 100 = 100.
			app.efe_pos[0] = (int)((app.btl_chr_pos_dat[idx,0] + app.btl_chr_pos[idx] * -0.5f) * 100.0f);
			app.efe_pos[1] = (int)((app.btl_chr_pos_dat[idx,1]) * 100.0f);
			app.efe_pos[2] = (int)((app.btl_chr_pos_dat[idx,2]) * 100.0f);
			// Mode 2 replaces the stored base with the object's live world position when the
			// object exists.
			if (mode == 2) {
				if (GSYS.cobj_data_obj[app.scr_hensu[269 + idx]] != null) {
					app.efe_pos[0] = (int)(GSYS.cobj_data_obj[app.scr_hensu[269 + idx]].transform.position.x * 100.0f);
					app.efe_pos[1] = (int)(GSYS.cobj_data_obj[app.scr_hensu[269 + idx]].transform.position.y * 100.0f);
					app.efe_pos[2] = (int)(GSYS.cobj_data_obj[app.scr_hensu[269 + idx]].transform.position.z * 100.0f);
				}
			}
		} else {
			// Enemies take their position from emy_pos_get with area - 4 and add their own z
			// offset.
			app.efe_pos[0] = (int)(emy_pos_get(app, idx, (app.btl_chr_area[idx] - 4), 0) * 100.0f);
			app.efe_pos[1] = (int)(emy_pos_get(app, idx, (app.btl_chr_area[idx] - 4), 1) * 100.0f);
			app.efe_pos[2] = (int)((emy_pos_get(app, idx, (app.btl_chr_area[idx] - 4), 2) + app.btl_chr_pos_ofsz[idx]) * 100.0f);
		}
	}

	private void btl_cha_alpha_reset(GameLib app, int mode) {
		int	i;
		int	j = 0;
		int	k = app.btl_ply_max;

		// Mode 0 covers the party, mode 1 only the enemies, mode 2 everyone.
		if (mode == 1) {
			j = app.btl_ply_max;
			k = app.btl_chr_max;
		} else if (mode == 2) {
			k = app.btl_chr_max;
		}

		for (i = j; i < k; i++) {
			// Party members are always restored; enemies only when alive or when non_jaaku_mon_chk
			// returns nonzero.
			if (non_jaaku_mon_chk(app, i) != 0 || app.btl_chr_hp[i] > 0 ||
			    i < app.btl_ply_max) {
				g3d_col_set_chr(app, i,
					app.btl_chr_col[i,0], app.btl_chr_col[i,1],
					app.btl_chr_col[i,2], 1.0f, 0);
				app.btl_chr_alpha[i] = 100;
			}
		}
	}

	private void btl_alpha_pos_reset(GameLib app) {
		int	i;

		for (i = 0; i < app.btl_ply_max; i++) {
				if (i < app.btl_ply_max) {
					// Bit 0x00080000 sends a request for alpha 0 instead of 100. These are
					// requests, so btl_chr_alpha in the next loop may still hold the old value.
					if ((app.btl_chr_flg[i] & 0x00080000) == 0) {	// 瀕死ではないならalpha
						btl_chr_alpha_req_set(app, i, 100, 1, 0);
					}
					else {
						btl_chr_alpha_req_set(app, i, 0, 1, 0);
					}
				}
		}

		for (i = 0; i < app.btl_ply_max; i++) {
			// Members with bit 0x01000000 set, or at alpha 0, keep their current position.
			if (app.btl_chr_alpha[i] != 0 && (app.btl_chr_flg[i] & 0x01000000) == 0) {
				btl_chr_pos_reset(app, i, 1, app.btl_chr_pos[i] * -0.5f, app.btl_chr_scale[i,0], app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
				// After a camera roll, the first actor in the queue turns back to its stored
				// angles (columns 3..5).
				if (app.btl_efe_cam_roll_flg == true && i == app.btl_act_que_tbl[0]) {
					btl_chr_rotate_req_set(app, i, new Vector3(app.btl_chr_pos_dat[i,3], app.btl_chr_pos_dat[i,4], app.btl_chr_pos_dat[i,5]), 8, 0);
				}
			}
		}
	}

	private void btl_alpha_pos_rreset(GameLib app) {
		// For these three camera types, only the acting character's colour is restored, and its
		// alpha is set to 1.
		if (app.btl_gcam_type == KEY_DIR_17 || app.btl_gcam_type == KEY_DIR_22 || app.btl_gcam_type == KEY_DIR_21) {
			g3d_col_set_chr(app, app.btl_act_que_tbl[0],
				app.btl_chr_col[app.btl_act_que_tbl[0],0], app.btl_chr_col[app.btl_act_que_tbl[0],1],
				app.btl_chr_col[app.btl_act_que_tbl[0],2], 1.0f, 0);
		} else if (app.btl_pha == 6) {
			int	i;
			for (i = 0; i < app.btl_ply_max; i++) {
				if (app.btl_chr_alpha[i] != 0) {
					if ((app.btl_chr_flg[i] & 0x00080000) == 0) {	// 瀕死ではないならalpha
						g3d_col_set_chr(app, i,
							app.btl_chr_col[i,0], app.btl_chr_col[i,1],
							app.btl_chr_col[i,2], 1.0f, 0);
					}
					else {
						g3d_col_set_chr(app, i,
							app.btl_chr_col[i,0], app.btl_chr_col[i,1],
							app.btl_chr_col[i,2], 0.0f, 0);
					}
					if ((app.btl_chr_flg[i] & 0x01000000) == 0) {
						btl_chr_pos_reset(app, i, 1, app.btl_chr_pos[i] * -0.5f, app.btl_chr_scale[i,0], app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
						if (app.btl_efe_cam_roll_flg == true && i == app.btl_act_que_tbl[0]) {
							btl_chr_rotate_req_set(app, i, new Vector3(app.btl_chr_pos_dat[i,3], app.btl_chr_pos_dat[i,4], app.btl_chr_pos_dat[i,5]), 8, 0);
						}
					}
				}
			}
		}
	}

	private void btl_cam_alpha_tra_reset(GameLib app, int mode) {
		int	i;
		int	default_cam_chg;

		for (i = 0; i < app.btl_chr_max; i++) {
			// When btl_short_cut_num is KEY_DIR_2 or more, enemies are left untouched by this
			// alpha pass and by the repositioning below.
			if (app.btl_short_cut_num < KEY_DIR_2 || i < app.btl_ply_max) {
				if ((app.btl_chr_flg[i] & 0x00080000) == 0) {	// 瀕死ではないならalpha
					if (app.btl_chr_hp[i] > 0 || i < app.btl_ply_max) {
						// Mode 1 asks for the character's current alpha instead of forcing 100.
						if (mode != 1) {	// 逆から戻る時は100固定ではなくなる
							btl_chr_alpha_req_set(app, i, 100, 1, 0);
						}
						else {
							btl_chr_alpha_req_set(app, i, app.btl_chr_alpha[i], 1, 0);
						}
					} else {
						btl_chr_alpha_req_set(app, i, 0, 1, 0);
					}
				}
				else {
					btl_chr_alpha_req_set(app, i, 0, 1, 0);
				}
			}
		}

		for (i = 0; i < app.btl_ply_max; i++) {
			// Mask 0x01080000 skips characters with either bit set.
			if (app.btl_chr_alpha[i] != 0 && (app.btl_chr_flg[i] & 0x01080000) == 0) {
				btl_chr_pos_reset(app, i, 1, app.btl_chr_pos[i] * -0.5f, app.btl_chr_scale[i,0], app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
				if (app.btl_efe_cam_roll_flg == true && i == app.btl_act_que_tbl[0]) {
					btl_chr_rotate_req_set(app, i, new Vector3(app.btl_chr_pos_dat[i,3], app.btl_chr_pos_dat[i,4], app.btl_chr_pos_dat[i,5]), 8, 0);
				}
			}
		}

		if (app.btl_short_cut_num < KEY_DIR_2) {
			for (i = app.btl_ply_max; i < app.btl_chr_max; i++) {
				if (app.btl_chr_hp[i] > 0 && (app.btl_chr_flg[i] & 0x00080000) == 0) {
					// Dead or dying enemies are placed 7 units higher than their emy_pos_get
					// position, while living ones sit exactly on it.
					M_postTranslate2(KEY_DIR_SC_DN + i - app.btl_ply_max, emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 0), emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 1), emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 2) + app.btl_chr_pos_ofsz[i]);
				} else {
					M_postTranslate2(KEY_DIR_SC_DN + i - app.btl_ply_max, emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 0), emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 1) + 7.0f, emy_pos_get(app, i, (app.btl_chr_area[i] - 4), 2) + app.btl_chr_pos_ofsz[i]);
				}
				app.kp_add_fuyuu_ofs_y[i] = 0.0f;
				app.stat_icon_draw_time[i - app.btl_ply_max] = 0;
			}
		}

		// The attack turn-back runs only for a party actor with KEY_DIR_2 clear in other_flg, and
		// clearing atk_rot_req_flg keeps it from repeating.
		if ((app.other_flg & KEY_DIR_2) == 0 && app.atk_rot_req_flg == true && app.btl_act_que_tbl[0] < app.btl_ply_max) {
			btl_chr_rotate_req_set(app, app.btl_act_que_tbl[0], new Vector3(app.btl_chr_pos_dat[app.btl_act_que_tbl[0],3], app.btl_chr_pos_dat[app.btl_act_que_tbl[0],4], app.btl_chr_pos_dat[app.btl_act_que_tbl[0],5]), 5, 0);
			app.atk_rot_req_flg = false;
		}

		if (mode != 1) {	// 逆から戻る時はカメラ設定しない
			int	now_cam = app.now_def_cam_type;
			default_cam_chg = btl_default_cam_type_get(app, 1);
			// After a roll, the camera rotates back to the default camera's table angles, and the
			// roll flag and gcam type are updated. Otherwise set_3d_camera gets 1 as its second
			// argument only in mode 2 when the default type differs from the current one.
			if (app.btl_efe_cam_roll_flg == true) {
				btl_chr_rotate_req_set(app, KEY_DIR_8, new Vector3(btl_cam_dat[default_cam_chg,3], btl_cam_dat[default_cam_chg,4], btl_cam_dat[default_cam_chg,5]), 8, 0);
				app.btl_efe_cam_roll_flg = false;
				app.btl_gcam_type = default_cam_chg;	// 戦闘カメラ移動対応
			} else if (mode == 2 && default_cam_chg != now_cam) {
				set_3d_camera(app, default_cam_chg, 1, 0, 0);
			} else {
				set_3d_camera(app, default_cam_chg, 0, 0, 0);
			}
		}

		// The light timer restarts at 10 only when a skill effect was on; the flag is cleared
		// either way.
		if (app.skl_effect_on == true) {
			app.ambient_light_chg_tim = 10;
		}
		app.skl_effect_on = false;
	}

	private void skl_item_act_set(GameLib app, int mode, byte top_target_flg, int skl_tag, int wait) {
	}

	/// <returns>The efe size get.</returns>
	/// <param name="app">App.</param>
	/// <param name="idx">Index.</param>
	private float btl_efe_size_get(GameLib app, int idx) {
		// Returns 1.0 for every idx.
		float	size = 1.0f;

		return(size);
	}
}
