/*
 * Queues achievement pop-ups in a ten-slot ring and slides each one down, holds it and slides it
 * back up. Saves and loads two 8-byte progress buffers in one file, retrying up to five times.
 * Handles the sign-in/out and achievements buttons in an input pass (mode bit 1) and a separate
 * draw pass (mode bit 2). For 2D drawing, req_init deactivates every layer once per frame, and
 * g2d_req_init then activates the camera and mesh pair for cam_layer. The draw requests that
 * follow are built by req_flush into one mesh with cached materials, after which it moves on to
 * the next layer.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public partial class gameSystem {

	/// <summary>
	/// Walks trophy_tbl up to the row whose first column is -1, counting rows into all_trophy_cnt,
	/// and returns the achievement id of the first row matching both id and num. all_trophy_cnt
	/// holds the full row count only when nothing matches and null is returned.
	/// </summary>
	private string trophy_id_chk_trans(sbyte[] buff, sbyte[] buff_trans, int id, int num, int mode) {
		int a, b, c;
		GameLib app = gameLibWork;

		a = 0;
		all_trophy_cnt = 0;
		b = bit_data_get(buff, num, KEY_DIR_3);

		for ( ; trophy_tbl[a][0] != -1; a++) {
			all_trophy_cnt++;

			// Mode 1 never matches, so it only counts rows.
			if ((mode != 1) && (trophy_tbl[a][0] == id) && (trophy_tbl[a][1] == num)) {
				// Modes 0 and 3 match whatever bit num holds in buff; any other mode needs that
				// bit set.
				if (mode == 3 || mode == 0 || b != 0) {
					if (buff_trans != null) {
						c = bit_data_get(buff_trans, num, KEY_DIR_3);

						// Marks bit num in buff_trans when that buffer is given.
						bit_data_set(buff_trans, num, KEY_DIR_3, 1);
					}
					return achievement_id_tbl[a];
				}
			}
		}
		return null;
	}

	//----------------------------------------------------------------------
	//    雑ネタ
	//----------------------------------------------------------------------
	private void notify_ctrl_init() {
		// Must run before notify_req or notify_ctrl, because both index the ten title and message
		// slots directly.
		int a;

		for (a = 0; a < 10; a++) {
			notify_tit[a] = null;
			notify_mes[a] = null;
		}

		notify_draw_idx = 0;
		notify_req_idx = 0;
		notify_req_cnt = 0;
		notify_pha = 0;
	}

	private void notify_req(string tit, string mes) {
		// The write index wraps after slot 9, so the eleventh request since init lands in slot 0.
		notify_tit[notify_req_idx] = tit;
		notify_mes[notify_req_idx] = mes;

		notify_req_cnt++;

		notify_req_idx++;
		if (notify_req_idx >= 10) {
			notify_req_idx = 0;
		}
	}

	/// <summary>
	/// Runs once per frame. Phase 0 is idle, 1 takes the next queued message and sizes the panel, 2
	/// slides it down, 3 holds it, and 4 slides it back up.
	/// </summary>
	private void notify_ctrl() {
		GameLib app = gameLibWork;
		int w;

		switch (notify_pha) {
		case 0:
			if (notify_req_cnt == 0)
				break;

			// Falls through so a waiting request starts on the same frame it is noticed.
			goto case 1;
		case 1:
			// Loads the icon texture on demand; phase 4 frees it again once the queue is empty.
			if (shared_data.sys_tex_font[KEY_DIR_SC_DN] == -1) {
				image_set_tbl(KEY_DIR_SC_DN);
			}

			notify_draw_tit = notify_tit[notify_draw_idx];
			notify_draw_mes = notify_mes[notify_draw_idx];

			notify_draw_idx++;
			if (notify_draw_idx >= 10) {
				notify_draw_idx = 0;
			}
		
			// Each string is measured in the font it is drawn with, and the panel takes the wider
			// one. The font is then reset to KEY_DIR_18, which is the font the rest of the frame
			// expects.
			setFont(0, KEY_DIR_14);
			int x = get_str_width(notify_draw_tit);
			setFont(0, KEY_DIR_10);
			int x2 = get_str_width(notify_draw_mes);
			setFont(0, KEY_DIR_18);
			w = x2 < x ? x : x2;
		
			notify_w = w + KEY_DIR_18;
			notify_th = KEY_DIR_MENU;
			notify_mh = KEY_DIR_20;
			notify_h = notify_th + notify_mh;

			n_icon_w = 80;
		
			// Centres icon plus panel on the 960-wide screen. Example: if notify_w is 400, the
			// icon starts at (960 - 480) / 2 = 240 and the panel at 320.
			n_icon_x = (960 - (n_icon_w + notify_w)) / 2;

			notify_x = n_icon_x + n_icon_w;

			// Starts fully above the top edge so the slide-in begins off screen.
			notify_y = -notify_h;

			notify_dy = KEY_DIR_6;
			notify_spd = KEY_DIR_6;
			notify_wait = KEY_DIR_ANA_ALL;

			notify_pha = 2;

			goto case 2;
		case 2:
			notify_y += notify_spd;
			// Clamps to notify_dy so a speed that overshoots still stops at the same resting
			// position.
			if (notify_y >= notify_dy) {
				notify_y = notify_dy;
				notify_pha = 3;
			}
			break;
		case 3:
			// Counts the hold in frames. When the hold ends and more messages are queued, phase 1
			// resets notify_y above the screen, so each later message slides in again instead of
			// swapping in place.
			notify_wait--;
			if (notify_wait <= 0) {
				notify_wait = 0;

				notify_req_cnt--;
				if (notify_req_cnt > 0) {
					notify_pha = 1;
				} else {
					notify_pha = 4;
				}
			}
			break;
		case 4:
			notify_y -= notify_spd;
			if (notify_y <= -notify_h) {
				notify_y = -notify_h;

				notify_pha = 0;
				// The icon is freed only when no request arrived during the slide-out.
				if ((notify_req_cnt == 0) && (shared_data.sys_tex_font[KEY_DIR_SC_DN] != -1)) {
					deleteTexture2(shared_data.sys_tex_font[KEY_DIR_SC_DN]);
					shared_data.sys_tex_font[KEY_DIR_SC_DN] = -1;
				}
			}
			break;
		}

		// Drawing runs in every non-idle phase, including the frame that entered from phase 0
		// through the fall-throughs. Fills are drawn first, then the border, text and icon.
		if (notify_pha != 0) {
			__setColor(app, 12632256);
			_fillRect(notify_x, notify_y, notify_w, notify_th);

			__setColor(app, 15790320);
			_fillRect(notify_x, notify_y + notify_th, notify_w, notify_mh);

			__setColor(app, 11652154);
			_fillRect(n_icon_x, notify_y, n_icon_w, notify_h);

			__setColor(app, 6316128);
			_drawRect(n_icon_x, notify_y, n_icon_w + notify_w, notify_h);

			__setColor(app, 0);
			setFont(0, KEY_DIR_14);
			drawStringCenter(notify_draw_tit, notify_x + notify_w / 2, notify_y + (notify_th - KEY_DIR_18) / 2);

			setFont(0, KEY_DIR_10);
			drawStringCenter(notify_draw_mes, notify_x + notify_w / 2, notify_y + notify_th + (notify_mh - KEY_DIR_10) / 2);

			setFont(0, KEY_DIR_18);
			SprReq(shared_data.sys_tex_font[KEY_DIR_SC_DN], n_icon_x + (n_icon_w - USER_KEY_BUTTON_MAX) / 2, notify_y + (notify_h - USER_KEY_BUTTON_MAX) / 2,
				-1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
		}
	}

	private int game_center_data_save() {
		System.IO.FileStream fp = null;
		// The file image is the 8-byte game_center_save followed by the 8-byte
		// game_center_save_trans.
		byte[] temp = new byte[KEY_DIR_2];
		int result, i, err, size;
		string filename = "gc_save";

		size = KEY_DIR_2;
		Buffer.BlockCopy(game_center_save, 0, temp, 0, 8);
		Buffer.BlockCopy(game_center_save_trans, 0, temp, 8, 8);
		for (i = 0; i < 5; i++) {
			err = 0;
			try {
				// OpenOrCreate does not truncate, so bytes past the written length in an older,
				// longer file stay in place.
				fp = new System.IO.FileStream(mem_path + filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
				fp.Write(temp, 0, size);
	        } catch (System.Exception) {
				err = 1;
	        } finally {
				try {
					if (fp != null) {
		                fp.Close();
		                fp.Dispose();
					}
	            } catch (System.Exception) {
					err = 1;
	            }
	        }
			// Returns on the first attempt where both the write and the close succeed; otherwise
			// all five attempts run.
			if (err == 0) return size;
		}

		if (i == 5) return -1;

		return size;
	}

	/// <summary>
	/// Reads the whole file into a new buffer, retrying up to five times, and returns -1 when every
	/// attempt fails.
	/// </summary>
	private int game_center_data_load() {
		System.IO.FileStream fp = null;
		byte[] buff = null;
		int i, ptr, len, size, err;
		string filename = "gc_save";

		size = KEY_DIR_2;
		for (i = 0; i < 5; i++) {
			err = 0;
			try {
				fp = new System.IO.FileStream(mem_path + filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				len = (int)fp.Length;
				if (buff != null)
					buff = null;
				buff = new byte[len];
				ptr = 0;
				// Read may return fewer bytes than asked, so the loop continues until the full
				// length has been read.
				while (len > 0) {
					int ls = fp.Read(buff, ptr, len);
					ptr += ls;
					len -= ls;
				}
	        } catch (System.Exception) {
				err = 1;
	        } finally {
				if (fp != null) {
	                fp.Close();
	                fp.Dispose();
				}
	        }
			if (err == 0) break;
		}
		if (i == 5) return -1;

		// The two block copies need at least 16 bytes, the layout game_center_data_save writes.
		if (size > buff.Length) size = buff.Length;
		Buffer.BlockCopy(buff, 0, game_center_save, 0, 8);
		Buffer.BlockCopy(buff, 8, game_center_save_trans, 0, 8);
		return size;
	}

	private void gms_sign_in_btn_ctrl_init() {
		gms_sign_in_btn_ctrl_wait = 0;
		gms_sign_in_btn_ctrl_draw = 0;
		gms_sign_in_btn_ctrl_mode = 0;
	}

	/// <summary>
	/// Mode 0 hides the button; any other mode shows it and stores mode minus one.
	/// </summary>
	private void gms_sign_in_btn_ctrl_draw_req(int mode) {
		if (mode == 0) {
			gms_sign_in_btn_ctrl_draw = 0;
			gms_sign_in_btn_ctrl_mode = 0;
		} else {
			gms_sign_in_btn_ctrl_draw = 1;
			gms_sign_in_btn_ctrl_mode = mode - 1;
		}
	}

	/// <summary>
	/// The button sits at the top right, 246 by 84, so its left edge is 960 - 246 - KEY_DIR_9. Bit
	/// 1 of mode registers the touch area and handles presses; bit 2 draws.
	/// </summary>
	private void gms_sign_in_btn_ctrl(GameLib app, int mode) {
		int no, x, y, w, h;

		no = KEY_DIR_30;

		w = 246;
		h = 84;
		x = 960 - w - KEY_DIR_9;
		y = 5;

		// joyTrg holds one bit per registered key number, so this mask tests only this button.
		long bit_bk = 1L << no;

		if ((mode & 1) != 0) {
			sys_key_req(no, x, y, w, h, 1, 1);
		}

		if ((mode & 2) != 0) {
			// When signed out, only the sign-in sprite is drawn. When signed in, an inset window
			// with a localized sign-out label is drawn.
			if (gc_isGameCenterAvailable() == false) {
				int add_w, add_h;
				add_w = 8;
				add_h = 10;
				SprReq(shared_data.sys_tex_font[11], x + add_w, y + add_h, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
			} else {
				int add_w, add_h;
				add_w = 8;
				add_h = 8;
				window_draw3(app, x + add_w, y + add_h, w - (add_w * 2), h - (add_h * 2), KEY_DIR_18);

				__setColor(app, 16777215);

				setHutiColor(app, 0);
				string msg;
				if (japan) {
					msg = "ログアウト";
				} else {
					msg = "Sign Out";
				}
				drawString_sub(app, msg, x + w / 2, y + (h - font_size) / 2, 5);
			}
		}


		if ((mode & 1) != 0) {
			// After a toggle, presses are ignored for the next four input passes.
			// gc_achivement_ctrl also ignores presses while this counter is nonzero.
			if (gms_sign_in_btn_ctrl_wait == 0) {
				if ((app.joyTrg & bit_bk) != 0) {
			        snd_req_sub(app, KEY_DIR_8, 1);
					if (!gc_isGameCenterAvailable()) {
						gc_SignIn();
						// The sign-in choice is kept in sys_save and written to storage right
						// after the toggle.
						app.sys_save[KEY_DIR_ANA_ALL] = 1;
					} else {
						gc_SignOut();
						app.sys_save[KEY_DIR_ANA_ALL] = 0;
					}

					gms_sign_in_btn_ctrl_wait = 4;
					data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
				}
			} else {
				gms_sign_in_btn_ctrl_wait--;
			}
		}
	}

	/// <summary>
	/// The button sits at the bottom centre at x = (960 - 110) / 2 = 425 and only exists while
	/// signed in. A press sets request flags rather than opening the achievements screen itself.
	/// </summary>
	private void gc_achivement_ctrl(GameLib app, int mode) {
		int no, x, y, w, h;

		no = KEY_DIR_29;
		w = 110;
		h = 84;
		x = (960 - w) / 2;
		y = 545;

		long bit_bk = 1L << no;

		if ((mode & 1) != 0) {
			if (gc_isGameCenterAvailable() && (gms_sign_in_btn_ctrl_wait == 0)) {
				sys_key_req(no, x, y, w, h, 1, 1);
				if ((app.joyTrg & bit_bk) != 0) {
	                snd_req_sub(app, KEY_DIR_8, 1);
					game_center_access_mode = 2;
					game_center_access = 1;		// アチーブメント画面要求
				}
			}
		}

		if ((mode & 2) != 0) {
			if (gc_isGameCenterAvailable()) {
				SprReq(shared_data.sys_tex_font[KEY_DIR_SC_UP], x + (w - 90) / 2, y + (h - USER_KEY_BUTTON_MAX) / 2, -1, -1, -1, -1
					, 0, 0, 100, 100, 0, -1, 0);
			}
		}

	}

	private void gpg_key_init(GameLib app) {
		gms_sign_in_btn_ctrl_init();
	}


	/// <summary>
	/// Input is handled in its own pass, before gpg_key_draw renders the same buttons.
	/// </summary>
	private void gpg_key_ctrl(GameLib app) {
		gms_sign_in_btn_ctrl(app, 1);
		gc_achivement_ctrl(app, 1);
	}
	private void gpg_key_draw(GameLib app) {
		gms_sign_in_btn_ctrl(app, 2);
		gc_achivement_ctrl(app, 2);
	}

	//----------------------------------------------------------------------
	//   ここからプラットホーム依存
	//----------------------------------------------------------------------
	public void g2d_camera_enable() {
		int i;

		for (i = 1; i < 7; i++) {
			if (gcam_tbl[i] != null) {
				gcam_tbl[i].camera.enabled = true;
			}
		}
	}

	public void g2d_camera_disable() {
		int i;

		for (i = 1; i < 7; i++) {
			if (gcam_tbl[i] != null) {
				gcam_tbl[i].camera.enabled = false;
			}
		}
	}

	/// <summary>
	/// Creates six camera and mesh pairs, one per draw layer, each mesh starting empty. It also
	/// preallocates the request buffers, sets up fonts and resets the clip stack.
	/// </summary>
	private void g2d_init(int w, int h) {
		int i;

		// The main camera renders nothing and only supplies the pixel size used to fit the layer
		// cameras.
		camera.cullingMask = 0;		// 基準となるカメラは描画しない

		gcam_tbl[0] = null;

		// カメラ1のみ背景色あり、2以降は何もないカメラに
		for (i = 1; i < 7; i++) {
			gcam_tbl[i] = new GameObject();
			gcam_tbl[i].name = "camera " + i;
			gcam_tbl[i].AddComponent<Camera>();

			if (i == 1) {
				gcam_tbl[i].camera.clearFlags = CameraClearFlags.SolidColor;
				gcam_tbl[i].camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f);
			} else {
				gcam_tbl[i].camera.clearFlags = CameraClearFlags.Depth;
			}
			gcam_tbl[i].camera.clearFlags = CameraClearFlags.Depth;


			// メッシュ用ゲームオブジェクト
			gobj2d_tbl[i] = new GameObject();
			gobj2d_tbl[i].name = "mesh " + i;

			gobj2d_tbl[i].AddComponent<MeshFilter>();
			gobj2d_tbl[i].AddComponent<MeshRenderer>();

			MeshRenderer mr = gobj2d_tbl[i].GetComponent<MeshRenderer>();
			mr.receiveShadows = false;
			mr.castShadows = false;

			MeshFilter mf = gobj2d_tbl[i].GetComponent<MeshFilter>();
			mf.mesh = new Mesh();

			layer_zoom[i] = 1.0f;
		}

		mtl_dict = new Dictionary<long, int>();
		mtl_idx = 0;

		// Each of the 5000 request slots holds up to four vertices, enough for one triangle or one
		// quad.
		for (i = 0; i < 5000; i++) {
			req_vert[i] = new Vector3[4];
			req_uv[i] = new Vector2[4];
			req_col[i] = new Color[4];
		}

		//--------------------------------------------------
		pofs = 0.0f;
		//--------------------------------------------------
		draw_pofs = 0.0f;

		//--------------------------------------------------
		tex_font_init();
		//--------------------------------------------------
		for (i = 0; i < 10; i++) {
			// Up to ten clip rectangles can be saved.
			save_clip[i] = new int[4];
		}
		disp_width = w;
		disp_height = h;
		setClip(-screen_ofx, -screen_ofy, (int)(screen_width), (int)(screen_height));		// clipの拡張
		save_clip_idx = 0;

		clip_enable_flg = true;
	}

	/// <summary>
	/// Fits the virtual disp_width by disp_height screen into the device with uniform scaling and
	/// centres it. Example: 1920x1080 pixels with 960x640 gives scale_x 2 and scale_y 1.6875, so
	/// view_scale is 1.6875. The viewport is then 1620x1080 at an x offset of 150.
	/// </summary>
	private void g2d_camera_init(float zoom) {
		float scale_x, scale_y;
		float vx, vy, vw, vh;
		bool sc_rot_flg = true;

		gcam.camera.depth = cam_layer;			// カメラの重なり
		gcam.camera.cullingMask = 1 << cam_layer;		// カメラではmaskに自分と同じレイヤーのみ描画

		//--------------
		// 画面中央表示
		scale_x = camera.pixelWidth / (float)disp_width;
		scale_y = camera.pixelHeight / (float)disp_height;

		if (scale_x < scale_y) {
			view_scale = scale_x;
		} else {
			view_scale = scale_y;
		}

		vw = (float)disp_width * view_scale;
		vh = (float)disp_height * view_scale;
		vx = (camera.pixelWidth - vw) / 2;
		vy = (camera.pixelHeight - vh) / 2;

		if (sc_rot_flg) {
			gcam.camera.rect = new Rect((float)vx / camera.pixelWidth, (float)vy / camera.pixelHeight, (float)vw / camera.pixelWidth, (float)vh / camera.pixelHeight);
			gcam.camera.orthographicSize = disp_height / 2 / zoom;		// 画面サイズの半分。// カメラの倍率はこれとzoomで最終的に計算
		}
		view_x = vx;
		view_y = vy;

		//--------------
		gcam.camera.orthographic = true;
		gcam.camera.near = 0.3f;
		gcam.camera.far = 5001f;
		// The camera sits at z 5000, and the near and far planes of 0.3 and 5001 cover meshes
		// lying between z 0 and z 4999.7.
		gcam.camera.transform.position = new Vector3(disp_width / 2 + 0.5f, disp_height / 2 + 0.5f, 5000f);
		if (screen_rotate == 0) {
			// A quaternion of (1,0,0,0) is a 180-degree turn about X. It points the camera toward
			// negative z and flips Y, so y grows downward on screen. (0,1,0,0) instead turns 180
			// degrees about Y.
			gcam.camera.transform.rotation = new Quaternion(1, 0, 0, 0);
		} else {
			gcam.camera.transform.rotation = new Quaternion(0, 1, 0, 0);
		}

	}

	/// <summary>
	/// x, y, w and h are already device pixels. The orthographic size comes from the unscaled
	/// height h2, and the view centres on cx, cy.
	/// </summary>
	private void g2d_camera_init(float zoom, float x, float y, float w, float h, float w2, float h2, float cx, float cy) {
		bool sc_rot_flg = true;

		gcam.camera.depth = cam_layer;			// カメラの重なり
		gcam.camera.cullingMask = 1 << cam_layer;		// カメラではmaskに自分と同じレイヤーのみ描画
		gcam.camera.useOcclusionCulling = true;			// カメラ外の描画をしない

		if (sc_rot_flg) {
			gcam.camera.rect = new Rect(x / camera.pixelWidth, y / camera.pixelHeight, w / camera.pixelWidth, h / camera.pixelHeight);
			gcam.camera.orthographicSize = h2 / 2 / zoom;		// 画面サイズの半分。// カメラの倍率はこれとzoomで最終的に計算
		}

		//--------------

		gcam.camera.orthographic = true;
		gcam.camera.near = 0.3f;
		gcam.camera.far = 5001f;
		gcam.camera.transform.position = new Vector3(cx + 0.5f, cy + 0.5f, 5000f);
		gcam.camera.transform.rotation = new Quaternion(1, 0, 0, 0);
	}

	/// <summary>
	/// Call at the start of each frame, before any g2d_req_init. Every layer starts inactive, and
	/// only the layers reused this frame are switched back on.
	/// </summary>
	public void req_init() {
		int i;

		for (i = 1; i < 7; i++) {
			gcam_tbl[i].SetActiveRecursively(false);
			gobj2d_tbl[i].SetActiveRecursively(false);
		}
		
		req_cnt = 0;			// 描画リクエスト数
		g3d_req_cnt = 0;		// 3D描画リクエスト数
		cam_layer = 1;			// カメラは1から
		if (gameLibWork.game_end_flg == 4) gameLibWork.game_end_flg = 0;
	}

	/// <summary>
	/// Binds gcam and gobj2d to the current cam_layer. req_flush draws into them, so this must be
	/// called before it.
	/// </summary>
	public void g2d_req_init(float zoom) {
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];

		g2d_camera_init(zoom);		// 描画要求開始ごとに初期化
		gobj2d.layer = cam_layer;	// 現在のメッシュレイヤーを指定。メッシュの重なり
		gcam.SetActiveRecursively(true);
		gobj2d.SetActiveRecursively(true);
	}

	public void g2d_req_init(float zoom, float x, float y, float w, float h, float cx, float cy) {
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];

		// ユニティ上のカメラ座標とは上下反転しているため変換
		y = 640.0f - (y + h);

		g2d_camera_init(zoom, view_x + (x * view_scale), view_y + (y * view_scale), w * view_scale, h * view_scale, w, h, cx, cy);		// 描画要求開始ごとに初期化
		gobj2d.layer = cam_layer;	// 現在のメッシュレイヤーを指定。メッシュの重なり
		gcam.SetActiveRecursively(true);
		gobj2d.SetActiveRecursively(true);
	}

	/// <summary>
	/// Returns 1 when the name equals one of the two listed material instance names, and 0
	/// otherwise.
	/// </summary>
	public int KasanMaterialChk(String mat_name) {
		int a;
		int rtn = 0;

		String[] kasan_mat_tbl = new String[] {
			"mon08_2 (Instance)",
			"mon08_g_2 (Instance)"
		};

		foreach (String name in kasan_mat_tbl) {
			if (name == mat_name) {
				rtn = 1;
			}
		}
		return rtn;
	}

	public Material makeMaterial(int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx, int tno, int reset_mode) {
		Material rtn_mat;
		string src;
		long mat_key;
		int mat_no;

		// Packs each index into one decimal digit, so every index must stay between 0 and 9. The
		// texture number takes the last three digits, so it must stay below 1000. Example: zwrite
		// 1, dblend 2, cull 1, bind 1 gives 11210; multiplied by 1000 and plus texture 5 that is
		// 11210005.
		mat_key = (long)properties_idx
					+ zwrite_idx * 10
					+ dblend_idx * 100
					+ cull_idx * 1000
					+ bind_idx * 10000
					+ combine_idx * 100000
					+ light_idx * 1000000;
		mat_key *= 1000;
		mat_key += tno;

		mat_no = -1;
		// A reset drops the cached material but keeps its slot number so the rebuilt material
		// replaces it in place.
		if ((reset_mode != 0) && (mtl_dict.ContainsKey(mat_key))) {
			mat_no = mtl_dict[mat_key];
			mtl_tbl[mat_no] = null;
			mtl_dict.Remove(mat_key);
		}

		if (mtl_dict.ContainsKey(mat_key)) {
			int x = mtl_dict[mat_key];
			rtn_mat = mtl_tbl[x];
		} else {
			// Builds fixed-function ShaderLab source from the lookup tables. The texture property
			// and the SetTexture stage are added only when bind_idx is 1.
			src = "Shader \"Material\" {";
				if (bind_idx == 1) {
					src +=
				"\tProperties {" +
				"\t\t_MainTex (\"Texture\", 2D) = \"white\" {}\t" + properties_tbl[properties_idx] +
				"\t}";
				}
			src +=
				"\tSubShader {" +
				"\t\tPass {" +
				"\t\t" + zwrite_tbl[zwrite_idx] +
				"\t\t" + blend_tbl[dblend_idx] +
				"\t\t" + cull_tbl[cull_idx] +
				"\t\t" + lighting_tbl[light_idx] +

				"\tZTest Less" +
				"\tAlphaTest Greater 0" +

				"\t\t\tBindChannels {" +
				"\t\t\t\tBind \"Vertex\", vertex" +
				"\t\t\t\tBind \"Color\", color" +
				"\t\t\t" + bind_tbl[bind_idx] +
				"\t\t\t}";
				if (bind_idx == 1) {
					src +=
				"\t\t\tSetTexture [_MainTex] {" +
				"\t\t\t" + combine_tbl[combine_idx] +
				"\t\t\t}";
				}
			src +=
				"} } }";

			if (mat_no == -1) {
				mtl_dict.Add(mat_key, mtl_idx);
				rtn_mat = mtl_tbl[mtl_idx] = new Material(src);
				mtl_idx++;
			} else {
				mtl_dict.Add(mat_key, mat_no);
				rtn_mat = mtl_tbl[mat_no] = new Material(src);
			}

		}

		// The texture is reassigned on every call, including cache hits.
		if (bind_idx == 1) {
			rtn_mat.mainTexture = tex_tbl[tno];
		}

		return rtn_mat;
	}

	public void deleteGameObjectRec(int no) {
		if (GSYS.cobj_data_obj[no] != null) {
			cobj_data_del_flg[no] = true;		// ループ上で削除
		}
	}

	public void deleteTexRec(int no) {
		if ((no >= 0) && (tex_tbl[no] != null)) {
			cobj_tex_del_flg[no] = true;		// ループ上で削除
		}
	}

	/// <summary>
	/// Clears the references in the first 300 material slots.
	/// </summary>
	private void deleteMaterial() {
		int i;

		for (i = 0; i < 300; i++) {
			if (mtl_tbl[i] != null) {
				mtl_tbl[i] = null;
			}
		}
	}

	/// <summary>
	/// Turns the current layer's draw requests into one mesh. Mode 0 sorts them first; mode 1 keeps
	/// request order. Consecutive requests with equal flags and texture share one submesh and
	/// material. The layer advances only if anything was requested.
	/// </summary>
	public void req_flush(int mode) {
		int i, j = 0, i2;
		int a;
		MeshRenderer mr = gobj2d.GetComponent<MeshRenderer>();	// レンダラを取得
		MeshFilter mf = gobj2d.GetComponent<MeshFilter>();	// メッシュフィルタを取得
		Mesh mesh = mf.mesh;		// メッシュ取得

		Vector3[] vert;
		Vector2[] uv;
		Color[] col;
		int t_p = 0;
		int[][] tri;
		Material[] mtl;	// マテリアル配列生成

		int v0 = 0;
		int v_tri = 0;
		int w = 0;
		int m = -1;
		int p = 0;
		int c = 0;
		int[] sort_tbl = new int[1];

		//----------------
		dynamic_font_pos_recalc();
		//----------------

		mesh.Clear();
		// Sort key bits: bit 25 marks a request with any vertex alpha below 1 or a scissor
		// request, bit 24 marks a textured one, and the texture number sits above them. The low
		// bits hold the request index. Ascending order therefore puts opaque before translucent,
		// then untextured before textured grouped by texture, then original order.
		if (mode == 0) {
			sort_tbl = new int[req_cnt];
			for (i = 0; i < req_cnt; i++) {
				int temp;
				int a1, a2;

				temp = 0;
				a1 = req_flg[i] & KEY_DIR_1;
				a2 = req_flg[i] & 0xf0;

				// 半透明じゃないもの =1
				for (j = 0; j < req_vcnt[i]; j++) {
					if (req_col[i][j].a != 1.0f) {
						temp |= 1 << 25;	// sc 25
						break;
					}
				}
				if (a2 == KEY_DIR_2) {		// シザー要求は後で
					temp |= 1 << 25;	
				}

				if (a1 == 1) {
					temp |= 1 << 24;	// sc 24
					temp |= req_tno[i] << 13;
				}

				temp |= i;
				sort_tbl[i] = temp;
			}
			Array.Sort(sort_tbl);
		}

		for (i2 = 0; i2 < req_cnt; i2++) {
			if (mode == 0) {
				// The request index is read back from the low 13 bits of the key. j is the next
				// request in draw order, used only when this one is not the last.
				i = sort_tbl[i2] & 0x1fff;
				if (i2 < req_cnt - 1) j = sort_tbl[i2 + 1] & 0x1fff;
			} else {
				i = i2;
				j = i2 + 1;
			}

			int tex = req_flg[i] & KEY_DIR_1;

			// Records which submesh this request falls into, for the vertex pass below.
			req_mtl[i] = w;

			v0 += req_vcnt[i];
			// Each request adds (vertices - 2) * 3 triangle indices: 3 for a triangle and 6 for a
			// quad.
			v_tri += (req_vcnt[i] - 2) * 3;

			// Closes the current submesh at the last request or when the flags, or the texture of
			// a textured request, change.
			if ((i2 == req_cnt - 1) || (req_flg[i] != req_flg[j]) || ((tex == 1) && (req_tno[i] != req_tno[j]))) {		// 最後尾か次の描画方法が変わったとき
				mtl_tcnt[w] = v_tri;	// 頂点カウントをセット

				mtl_flg[w] = req_flg[i];
				mtl_tno[w] = req_tno[i];

				if (mode == 0) {
					// Keeps the sort bits so the material pass can tell opaque groups from
					// translucent ones; mode 1 treats every group as translucent.
					mtl_s[w] = sort_tbl[i2] & 0x7f000000;
				} else {
					mtl_s[w] = 1 << 25;	
				}

				w++;		// 使うメッシュフィルタ。最大はマテリアル数
				v_tri = 0;
			}


		}

		mesh.subMeshCount = w;

		//---------------
		vert = new Vector3[v0];
		uv = new Vector2[v0];
		col = new Color[v0];
		tri = new int[w][];

		a = 0;
		for (i2 = 0; i2 < w; i2++) {
			tri[i2] = new int[mtl_tcnt[i2]];
		}


		// 頂点の転送
		mtl = new Material[w];
		for(i2 = 0; i2 < req_cnt; i2++) {
			if (mode == 0) {
				i = sort_tbl[i2] & 0x1fff;
			} else {
				i = i2;
			}

			int tex = req_flg[i] & KEY_DIR_1;
			int attr = req_flg[i] & 0xf0;

			// A new submesh restarts its triangle offset at 0, because each submesh has its own
			// index array.
			if (m != req_mtl[i]) {
				t_p = 0;
				m = req_mtl[i];
			}

			for (j = 0; j < req_vcnt[i]; j++) {
				vert[p + j] = req_vert[i][j];
			}

			if (tex == 1) {
				for (j = 0; j < req_vcnt[i]; j++) {
					uv[p + j] = req_uv[i][j];
				}
			}
			for (j = 0; j < req_vcnt[i]; j++) {
				col[p + j] = req_col[i][j];
			}

			// Triangles use vertices (p, p+1, p+2), and a quad adds (p+2, p+3, p).
			tri[m][t_p] = p;
			tri[m][t_p + 1] = p + 1;
			tri[m][t_p + 2] = p + 2;
			if (req_vcnt[i] == 4) {
				tri[m][t_p + 3] = p + 2;
				tri[m][t_p + 4] = p + 3;
				tri[m][t_p + 5] = p;
			}

			p += req_vcnt[i];
			t_p += (req_vcnt[i] - 2) * 3;

		}

		mesh.vertices = vert;
		mesh.uv = uv;
		mesh.colors = col;
		for (i2 = 0; i2 < w; i2++) {
			mesh.SetTriangles(tri[i2], i2);

			int tex = mtl_flg[i2] & KEY_DIR_1;
			int attr = mtl_flg[i2] & 0xf0;		// ブレンド属性
			int dblend = attr >> 4;
			Material m_tbl = null;
			int light;

			// The translucency bit picks the second makeMaterial argument, the zwrite_tbl entry,
			// so opaque and translucent groups get different depth-write lines.
			if ((mtl_s[i2] & (1 << 25)) == 0) {
				light = 0;
			} else {
				light = 1;
			}

			if (tex == 1) {
				// Texture slots 198 and up hold the font textures from tex_font_init and use
				// combine_tbl entry 1; all others use entry 0.
				if (mtl_tno[i2] < 198) {
					m_tbl = makeMaterial(0, light, dblend, 1, 1, 0, 0, mtl_tno[i2], 0);
				} else {
					m_tbl = makeMaterial(0, light, dblend, 1, 1, 1, 0, mtl_tno[i2], 0);
				}
			} else {
				m_tbl = makeMaterial(0, light, dblend, 1, 0, 0, 0, 0, 0);
			}
			mtl[i2] = m_tbl;

		}
		//	アタッチのときはこっち
		mr.materials = mtl;

		// An empty flush leaves cam_layer unchanged, so the same layer can be reused.
		if ((req_cnt > 0) || (g3d_req_cnt > 0)) {
			req_cnt = 0;
			g3d_req_cnt = 0;
			cam_layer++;
		}

		return;
	}

	/// <summary>
	/// Replaces slot no with a 4x4 placeholder that LoadImage resizes to the file's image. Type 0
	/// uses point filtering and other types bilinear. Returns no, or -1 if any step throws.
	/// </summary>
	private int makeTexture(int no, string name, int type) {
		int rtn = -1;

		try {
			deleteTexture(no);
			if (type == 0) {
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Point;
			} else {
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Bilinear;
			}
			int rlen;
	
			tex_tbl[no].LoadImage(sysFile.fread_buff(name, out rlen, japan));
			cobj_tex_del_flg[no] = false;
			rtn = no;
		} catch (Exception tputi) {
		}

		return rtn;
	}

	private int makeTexture(int no, byte[] buff, int type) {
		int rtn = -1;

		try {
			deleteTexture(no);
			if (type == 0) {
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Point;
			} else {
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Bilinear;
			}
	

			tex_tbl[no].LoadImage(buff);
			cobj_tex_del_flg[no] = false;
			rtn = no;
		} catch (Exception tputi) {}

		return rtn;
	}

	// meshUtil2用
	private void makeTexture_png_sub(int obj_idx, int tex_idx, String tex_name, int dblend, int flg, int reset_mode) {
		int i;
		int flg2 = -1;

		for (i = 0; i < 200; i++) {
			if (String.Compare(keep_read_tex_name[i], tex_name) == 0) {
				flg2 = i;
				break;
			}
		}
		if (flg2 == -1) {
			makeTexture_png(tex_idx, tex_name, 1);
			keep_read_tex_name[tex_idx] = tex_name;
			flg2 = tex_idx;
		}

		GSYS.set_material(obj_idx, flg2, dblend, flg, reset_mode);
	}

	/// <summary>
	/// Loads from a downloaded asset bundle when get_data_bundle_name gives a path, and from
	/// Resources otherwise. Returns -1 when the texture is not found.
	/// </summary>
	private int makeTexture_png(int no, string name, int type) {
		int rtn = -1;

		try {
			deleteTexture2(no);

			// ダウンロード済みのHTDPデータからの読み込みに対応
			var data_bundle = get_data_bundle_name(name);
			if (data_bundle != null) {
				var bundle = AssetBundle.CreateFromFile(data_bundle);		// HTDPを開く

				tex_tbl[no] = bundle.Load(name) as Texture2D;		// テクスチャをロード

				// Unload(false) closes the bundle but keeps the texture just loaded from it.
				bundle.Unload(false);	// HTDPを閉じる

				if (tex_tbl[no] == null) return -1;

			} else {		// 従来どおり
				tex_tbl[no] = Resources.Load(name) as Texture2D;

				if (tex_tbl[no] == null) return -1;

			}

	
			cobj_tex_del_flg[no] = false;
			rtn = no;
		} catch (Exception tputi) {
		}

		return rtn;
	}

	/// <summary>
	/// For textures made with new Texture2D; loaded assets go through deleteTexture2, which unloads
	/// them instead of destroying them.
	/// </summary>
	public void deleteTexture(int no) {
		if ((no >= 0) && (tex_tbl[no] != null)) {
			UnityEngine.Object.Destroy(tex_tbl[no]);
			tex_tbl[no] = null;
		}
	}

	// 読み込んで、置き換えたやつを削除
	public void deleteTexture2(int no) {
		if ((no >= 0) && (tex_tbl[no] != null)) {
			Resources.UnloadAsset(tex_tbl[no]);
			tex_tbl[no] = null;
		}
	}

	/// <summary>
	/// Returns 0 for a negative or empty slot; tex_getHeight does the same.
	/// </summary>
	private int tex_getWidth(int no) {
		if ((no >= 0) && (tex_tbl[no] != null)) {
			return tex_tbl[no].width;
		}
		return 0;
	}

	private int tex_getHeight(int no) {
		if ((no >= 0) && (tex_tbl[no] != null)) {
			return tex_tbl[no].height;
		}
		return 0;
	}



	private void set_pofs(float ofs) {
		pofs = ofs;
	}

	private void set_draw_ofs(float ofx, float ofy) {
		draw_ofx = ofx;
		draw_ofy = ofy;
	}

	//---------------------------------------------------------
	//  文字
	//---------------------------------------------------------
	private void tex_font_init() {
		int i;

		dynamic_font_tex_dict = new Dictionary<int, string>();
		font_str_req_dict = new Dictionary<int, FontStrReqPos>();

		tex_font_st = 0;
		tex_font_ed = 0;

		for (i = 0; i < 2; i++) {
			tex_font_res[i] = UnityEngine.Resources.Load("font/ume-tgc5_" + i) as Font;
			tex_tbl[198 + i] = (Texture2D)tex_font_res[i].material.mainTexture;
		}

		font_render_flg = 0;
		for (i = 0; i < 2; i++) {
			CharacterInfo m_chInfo;

			if (tex_font_res[i].GetCharacterInfo('A', out m_chInfo)) {
				font_render_flg = 1;
				break;
			}
		}
	}

	private void tex_font_req(String str, float x, float y, Color col) {
		int i, j;
		float f;
		CharacterInfo m_chInfo;

		// Glyphs are scaled against a base size of 31; font_size 24 gives f of about 0.774.
		f = (float)font_size / 31.0f;

		y = (float)y;

		// 文字列の数だけ
		for (i = 0; i < str.Length; i++) {
			if (font_render_flg == 0) {
				tex_font_res[0].RequestCharactersInTexture(str.Substring(i, 1));
			}
			// Tries font 0, then font 1, and draws from the first one that has the glyph.
			for (j = 0; j < 2; j++) {
				if (tex_font_res[j].GetCharacterInfo(str[i], out m_chInfo)) {
					draw_dynamic_str_tex(198, x, y, f, f, col, 0, m_chInfo, j);
					// This one character always advances a fixed 31 * f; every other glyph
					// advances by its own width times f.
					if (str[i] == 12288) {
						x += 31.0f * f;
					} else {
						x += m_chInfo.width * f;
					}
					break;
				}
			}
			if (j >= 2) {		// 表示できない文字は空白扱い
				x += 31.0f * f;
			}
		}
	}
}
