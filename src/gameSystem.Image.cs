/*
 * Draws the map view or views, the mini map, sprite patterns and numbers, and packs integers and
 * bit flags into short arrays. v2_ctrl_draw handles one or two views: for each slot it pushes that
 * slot's saved scroll fields into the live scr_* fields, scrolls and draws the map, characters and
 * balloons, then pops the updated values back. Pattern drawing reads four shorts per pattern from
 * all_ptn, picks the image through all_idx, and chooses a path by img_type_tbl: 1 for sprite
 * requests, 2 for drawTex3D_img. trans_mode, sprite_hanten_flg and draw_req_alpha are shared state
 * read at draw time. Game time and other wide values are stored as 16-bit words in scr_hensu or
 * caller arrays and are rebuilt with masks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using StringSplitOptions = System.StringSplitOptions;

public partial class gameSystem
{
	/// <summary>
	/// Draws every active view, the mini map and, when two views are shown, a divider between them.
	/// Each view is drawn with the live scr_* fields set to that view's values, and the views are
	/// processed from the highest index down to 0.
	/// </summary>
	private void v2_ctrl_draw(gameSystem.GameLib app)
	{
		// scr_hensu[290] holds the highest view index, 0 for one view and 1 for two, so the loop
		// runs once or twice.
		int num = (int)app.scr_hensu[290];
		while (num >= 0)
		{
			app.v2_scr_idx = num;
			app.v2_scr_chr = (int)app.scr_hensu[291 + num];
			this.gctrl_v2_scr_push(app, num);
			// Keeps the normal map width in cells so it can be restored after this view, because
			// the override below changes shared fields that the next view also reads.
			int num2 = (int)app.map_put_size_x;
			// While a stop error is set, the drawn width uses map_stop_err_sizex cells, and the
			// pixel width follows from it: for example 16 cells of 60 pixels gives 960.
			if (app.map_stop_err_flg != 0)
			{
				app.map_put_size_x = app.map_stop_err_sizex;
				app.scr_put_size_x = (int)app.map_stop_err_sizex;
				app.scr_put_dot_size_x = app.map_stop_err_sizex * app.map_cel_size;
			}
			int scr_x = app.scr_x;
			if (app.map_rewrite_flg != 0)
			{
				// The map scrolls to follow the view's character only when scr_tobi_flg is 0. A
				// value of 2 is cleared here with no scroll this frame, so scrolling resumes on
				// the next frame.
				if (app.scr_tobi_flg == 0)
				{
					this.gctrl_scroll_map(app, (int)app.gchr_x[app.v2_scr_chr], (int)app.gchr_y[app.v2_scr_chr], 0, 0, this.screen_width, this.screen_height, 0);
				}
				else if (app.scr_tobi_flg == 2)
				{
					app.scr_tobi_flg = 0;
				}
			}
			// The map is written twice, with a last argument of 0 and then 1. char_disp runs
			// between the two passes, so characters are drawn after the first pass and before the
			// second.
			this.gctrl_scr_map_write(app, (int)app.v2_scr_ofs_x[num], (int)app.v2_scr_ofs_y[num], 0);
			this.char_disp(app);
			this.gctrl_scr_map_write(app, (int)app.v2_scr_ofs_x[num], (int)app.v2_scr_ofs_y[num], 1);
			this.fukidasi_draw(app);
			// When scr_hensu[299] is positive and scr_stop_cnt is running, the area beyond a
			// scroll limit is filled with color 0.
			if (app.scr_hensu[299] > 0 && app.scr_stop_cnt > 0)
			{
				this.__setColor(app, 0);
				// At the right limit, the fill starts at the pixel where the drawn map ends
				// (screen offset, minus the sub-cell scroll, plus the write and stop offsets and
				// the view width) and runs to x 960.
				if (app.scr_x + app.scr_put_dot_size_x >= app.scr_max_x)
				{
					int num3 = app.scr_ofs_x - app.scr_x % app.map_cel_size + app.map_write_ofx + app.map_stop_err_ofx + app.scr_put_dot_size_x;
					int num4 = app.scr_ofs_y - app.scr_y % app.map_cel_size + app.map_write_ofy;
					this._fillRect(num3, num4, 960 - num3, 640);
				}
				// At the left limit, the fill covers x 0 up to the map's left edge, and it is
				// skipped when that edge is not right of 0.
				if (app.scr_x <= app.scr_min_x)
				{
					int num5 = app.scr_ofs_x - app.scr_x % app.map_cel_size + app.map_write_ofx + app.map_stop_err_ofx;
					int num6 = app.scr_ofs_y - app.scr_y % app.map_cel_size + app.map_write_ofy;
					if (num5 > 0)
					{
						this._fillRect(0, num6, num5, 640);
					}
				}
			}
			if (app.map_stop_err_flg == 1)
			{
				this.__setColor(app, 0);
			}
			else if (app.map_stop_err_flg == 2)
			{
				this.__setColor(app, 0);
			}
			// Restores the widths saved before the override. This must run before the pop so the
			// slot does not keep the override width.
			if (app.map_stop_err_flg != 0)
			{
				app.map_put_size_x = (short)num2;
				app.scr_put_size_x = num2;
				app.scr_put_dot_size_x = num2 * app.map_cel_size;
			}
			this.gctrl_v2_scr_pop(app, num);
			num--;
		}
		// The mini map is skipped only when scr_flg[56] is set and gamPha is 13.
		if (app.scr_flg[56] == 0 || app.gamPha != 13)
		{
			// && binds tighter than ||, so this is true either when the screen is unlocked and no
			// message is waiting, or when scr_hensu[3] is one of the four listed values.
			if (!this.Scr_lock_chk(app) && app.scr_msg_wait == 0 || app.scr_hensu[3] == 39 || app.scr_hensu[3] == 40 || app.scr_hensu[3] == 26 || app.scr_hensu[3] == 27)
			{
				if (app.scr_hensu[290] > 0)
				{
					num = (int)app.scr_hensu[290];
					while (num >= 0)
					{
						app.v2_scr_idx = num;
						app.v2_scr_chr = (int)app.scr_hensu[291 + num];
						this.v2_scr_push(app, num);
						// With two views, only the view that follows plyIdx gets a mini map, drawn
						// with that view's mini-map fields loaded by v2_scr_push.
						if (app.v2_scr_chr == app.plyIdx)
						{
							this.mini_map_draw(app);
						}
						this.v2_scr_pop(app, num);
						num--;
					}
				}
				else
				{
					this.mini_map_draw(app);
				}
			}
		}
		// With two views, a bar 2 pixels wide is drawn over the full height of view 1, starting
		// one pixel left of its x offset.
		if (app.scr_hensu[290] != 0)
		{
			this.__setColor(app, 16777215);
			this._fillRect((int)app.v2_scr_ofs_x[1] - 1, (int)app.v2_scr_ofs_y[1], 2, (int)app.v2_scr_put_dot_size_y[1]);
		}
	}

	private void v2_scr_cnt_set(gameSystem.GameLib app, int cnt)
	{
		// Only bit 0 of cnt is kept, so any even count gives one view and any odd count gives two.
		app.scr_hensu[290] = (short)(cnt & 1);
	}

	/// <summary>
	/// Loads slot idx into the live scroll and mini-map fields that the map, character and mini-map
	/// drawing read. It must be paired with v2_scr_pop on the same idx, and both methods must copy
	/// the same field set.
	/// </summary>
	private void v2_scr_push(gameSystem.GameLib app, int idx)
	{
		app.scr_x = app.v2_scr_x[idx];
		app.scr_y = app.v2_scr_y[idx];
		app.scr_min_x = app.v2_scr_min_x[idx];
		app.scr_min_y = app.v2_scr_min_y[idx];
		app.scr_max_x = app.v2_scr_max_x[idx];
		app.scr_max_y = app.v2_scr_max_y[idx];
		app.scr_put_size_x = app.v2_scr_put_size_x[idx];
		app.scr_put_size_y = app.v2_scr_put_size_y[idx];
		app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];
		app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
		app.scr_ofs_x = app.v2_scr_ofs_x[idx];
		app.scr_ofs_y = app.v2_scr_ofs_y[idx];
		app.mini_scr_x = app.v2_mini_scr_x[idx];
		app.mini_scr_y = app.v2_mini_scr_y[idx];
		app.mini_scr_put_size_x = app.v2_mini_scr_put_size_x[idx];
		app.mini_scr_put_size_y = app.v2_mini_scr_put_size_y[idx];
		app.mini_scr_put_dot_size_x = app.v2_mini_scr_put_dot_size_x[idx];
		app.mini_scr_put_dot_size_y = app.v2_mini_scr_put_dot_size_y[idx];
	}

	/// <summary>
	/// Writes the live fields back to slot idx so scrolling and clamping done while drawing persist
	/// into the next frame for that view.
	/// </summary>
	private void v2_scr_pop(gameSystem.GameLib app, int idx)
	{
		app.v2_scr_x[idx] = app.scr_x;
		app.v2_scr_y[idx] = app.scr_y;
		app.v2_scr_min_x[idx] = app.scr_min_x;
		app.v2_scr_min_y[idx] = app.scr_min_y;
		app.v2_scr_max_x[idx] = app.scr_max_x;
		app.v2_scr_max_y[idx] = app.scr_max_y;
		app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
		app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
		app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;
		app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
		app.v2_scr_ofs_x[idx] = app.scr_ofs_x;
		app.v2_scr_ofs_y[idx] = app.scr_ofs_y;
		app.v2_mini_scr_x[idx] = app.mini_scr_x;
		app.v2_mini_scr_y[idx] = app.mini_scr_y;
		app.v2_mini_scr_put_size_x[idx] = app.mini_scr_put_size_x;
		app.v2_mini_scr_put_size_y[idx] = app.mini_scr_put_size_y;
		app.v2_mini_scr_put_dot_size_x[idx] = app.mini_scr_put_dot_size_x;
		app.v2_mini_scr_put_dot_size_y[idx] = app.mini_scr_put_dot_size_y;
	}

	/// <summary>
	/// Sets the scroll bounds for one view. If the bounds are all zero, the stop-error state is
	/// only cleared. Note that the stop-error flag, width and offset are single shared fields, not
	/// per-slot values, so the last call decides them.
	/// </summary>
	private void v2_scr_stop_set(gameSystem.GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
	{
		app.map_stop_err_flg = 0;
		app.map_stop_err_ofx = 0;
		if (min_x != 0 || max_x != 0 || min_y != 0 || max_y != 0)
		{
			// A stop error is raised only when the allowed span is narrower than the view in
			// pixels. For example, 16 cells of 60 pixels is 960, and bounds 0 to 600 give an
			// offset of (960 - 600) / 2 = 180, which centers the narrow area.
			if (max_x - min_x < (int)app.map_put_size_x * app.map_cel_size)
			{
				app.map_stop_err_flg = 2;
				// This is the screen width in 60-pixel cells, rounded up: 960 gives (960 + 59) /
				// 60 = 16.
				app.map_stop_err_sizex = (short)((this.screen_width + 59) / 60);
				app.map_stop_err_ofx = (short)(((int)app.map_put_size_x * app.map_cel_size - (max_x - min_x)) / 2);
				if (min_x != 0)
				{
					// Flag 1 marks a span with a nonzero left bound, and flag 2 marks one that
					// starts at 0.
					app.map_stop_err_flg = 1;
				}
			}
		}
		app.v2_scr_min_x[idx] = min_x;
		app.v2_scr_min_y[idx] = min_y;
		app.v2_scr_max_x[idx] = max_x;
		app.v2_scr_max_y[idx] = max_y;
	}

	/// <summary>
	/// Binds view idx to character chr: scr_hensu[291 + idx] records the character, both scroll
	/// origins start at its position, and cell counts are turned into pixel sizes using
	/// map_cel_size.
	/// </summary>
	private void v2_scr_data_set(gameSystem.GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y)
	{
		app.scr_hensu[291 + idx] = (short)chr;
		app.v2_scr_x[idx] = app.gchr_x[chr];
		app.v2_scr_y[idx] = app.gchr_y[chr];
		app.v2_scr_put_size_x[idx] = put_x;
		app.v2_scr_put_size_y[idx] = put_y;
		app.v2_scr_put_dot_size_x[idx] = put_x * app.map_cel_size;
		app.v2_scr_put_dot_size_y[idx] = put_y * app.map_cel_size;
		app.v2_scr_ofs_x[idx] = ofs_x;
		app.v2_scr_ofs_y[idx] = ofs_y;
		app.v2_mini_scr_x[idx] = app.v2_scr_x[idx];
		app.v2_mini_scr_y[idx] = app.v2_scr_y[idx];
		app.v2_mini_scr_put_size_x[idx] = app.mini_map_put_size_x;
		app.v2_mini_scr_put_size_y[idx] = app.mini_map_put_size_y;
		app.v2_mini_scr_put_dot_size_x[idx] = app.mini_map_put_size_x * app.map_cel_size;
		app.v2_mini_scr_put_dot_size_y[idx] = app.mini_map_put_size_y * app.map_cel_size;
	}

	/// <summary>
	/// Returns the first view whose visible area overlaps the character's box, or -1 if none does.
	/// The view rectangle is widened by one cell on the left and top. For example, with cells of 60
	/// and a view at x 600, a character at x 560 with width 48 ends at 608 &gt; 540 and counts as
	/// visible.
	/// </summary>
	private int v2_chr_view_idx_area_get(gameSystem.GameLib app, int chr)
	{
		int i = 0;
		int num = (int)app.gchr_x[chr];
		int num2 = (int)app.gchr_y[chr];
		int num3 = (int)app.gchr_atr_size_x[chr];
		int num4 = (int)app.gchr_atr_size_y[chr];
		while (i <= (int)app.scr_hensu[290])
		{
			if (num + num3 > app.v2_scr_x[i] - app.map_cel_size && num < app.v2_scr_x[i] + app.v2_scr_put_dot_size_x[i] && num2 + num4 > app.v2_scr_y[i] - app.map_cel_size && num2 < app.v2_scr_y[i] + app.v2_scr_put_dot_size_y[i])
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	private void char_view_change(gameSystem.GameLib app, int num)
	{
		this.gctrl_char_view_change(app, num);
	}

	/// <summary>
	/// Returns 0 when view 0 follows chr, and 1 only when two views are active and view 1 follows
	/// it. Otherwise it returns -1.
	/// </summary>
	private int v2_chr_view_chk(gameSystem.GameLib app, int chr)
	{
		if (app.scr_hensu[291] == chr)
		{
			return 0;
		}
		if (app.scr_hensu[290] == 1 && app.scr_hensu[292] == chr)
		{
			return 1;
		}
		return -1;
	}

	private void image_ptn_set(gameSystem.GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
	{
		this.java_image_ptn_set_sub(app, name, imgIdx, ptnTbl, ptnIdx, num, pal, -1, 0);
	}

	private void image_ptn_set_name(gameSystem.GameLib app, string name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
	{
		// The file name is the base name plus the number padded to three digits: "map" and 7 give
		// "map_007".
		string filename_base = string.Format("{0}_{1:D3}", name, num);
		if (app.cut_cen_data_flg)
		{
			this.java_image_ptn_set_file(app, filename_base, imgIdx, ptnTbl, ptnIdx, pal, 1);
		}
		else
		{
			this.java_image_ptn_set_file(app, filename_base, imgIdx, ptnTbl, ptnIdx, pal, 0);
		}
		// Type 1 sends later draw_ptn* calls for this slot down the sprite-request path.
		app.img_type_tbl[imgIdx] = 1;
	}

	private void image_ptn_set_name_png(gameSystem.GameLib app, string name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
	{
		string filename_base;
		if (gameSystem.japan)
		{
			filename_base = string.Format("{0}_{1:D3}", name, num);
		}
		else if (name == "set" && num == 0)
		{
			filename_base = string.Format("e{0}_{1:D3}", name, num);
		}
		else
		{
			filename_base = string.Format("{0}_{1:D3}", name, num);
		}
		if (app.cut_cen_data_flg)
		{
			this.java_image_ptn_set_file_png(app, filename_base, imgIdx, ptnTbl, ptnIdx, pal, 1);
		}
		else
		{
			this.java_image_ptn_set_file_png(app, filename_base, imgIdx, ptnTbl, ptnIdx, pal, 0);
		}
		app.img_type_tbl[imgIdx] = 1;
	}

	private int image_set(gameSystem.GameLib app, sbyte[] buf, int imgIdx, int size)
	{
		int num = this.java_image_set(buf, imgIdx, size);
		// The slot is marked drawable only when loading did not return -1, so a failed load leaves
		// the slot's type unchanged.
		if (num != -1)
		{
			app.img_type_tbl[imgIdx] = 1;
		}
		return num;
	}

	private int image_set_png(gameSystem.GameLib app, string name, int imgIdx)
	{
		this.java_image_ptn_set_file_png(app, name, imgIdx, null, 0, 0, 1);
		// all_img holds -1 for a slot with no loaded image, and that value is returned to the
		// caller as is.
		if (this.shared_data.all_img[imgIdx] != -1)
		{
			app.img_type_tbl[imgIdx] = 1;
		}
		return this.shared_data.all_img[imgIdx];
	}

	private void image_delete(gameSystem.GameLib app, int imgIdx)
	{
		this.Iimage_free(imgIdx);
		// Type 0 matches neither the type 1 nor the type 2 branch in draw_ptn_sub or the other
		// type-checking draw methods, so they draw nothing for this slot.
		app.img_type_tbl[imgIdx] = 0;
	}

	private int get_image_size(gameSystem.GameLib app, int imgIdx, int get_size_flg)
	{
		int result = 0;
		// A get_size_flg of 0 selects width, and any other value selects height.
		if (get_size_flg == 0)
		{
			result = this.Iget_image_width(this.shared_data.all_img[imgIdx]);
		}
		else
		{
			result = this.Iget_image_height(this.shared_data.all_img[imgIdx]);
		}
		return result;
	}

	private int chk_use_image(gameSystem.GameLib app, int imgIdx)
	{
		int result = 0;
		if (this.shared_data.all_img[imgIdx] != -1)
		{
			result = 1;
		}
		return result;
	}

	private int tex_image_set(gameSystem.GameLib app, sbyte[] buff, int texIdx, int size)
	{
		return 0;
	}

	private void draw_ptn_sub_old(gameSystem.GameLib app, int ptn, int x, int y, int img, int zoom)
	{
		if (this.shared_data.all_img[img] == -1)
		{
			return;
		}
		// Each pattern takes four shorts in all_ptn: source x, source y, width and height, so
		// pattern 5 starts at index 20.
		int num = ptn * 4;
		int num2 = (int)app.all_ptn[num];
		int num3 = (int)app.all_ptn[num + 1];
		int num4 = (int)app.all_ptn[num + 2];
		int num5 = (int)app.all_ptn[num + 3];
		this.SprReq(this.shared_data.all_img[img], x, y, num2, num3, num4, num5, 0, 0, zoom, zoom, 0, -1, 0);
	}

	private void draw_ptn(gameSystem.GameLib app, int ptn, int x, int y)
	{
		// A scale of 100 means 100 percent, with normal blending.
		this.draw_ptn_sub(app, ptn, x, y, 100, 100, 0);
	}

	private void draw_ptn_sub(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha_flg)
	{
		// The image slot comes from all_idx[ptn], and its type chooses the path. Any type other
		// than 1 or 2 draws nothing.
		if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
		{
			int num = ptn * 4;
			int num2 = 0;
			// trans_mode 1 to 3 rotates by 90, 180 or 270 degrees, 4 only sets the mirror flag,
			// and 5 to 7 mirror and rotate. Any other value draws upright.
			switch (app.trans_mode)
			{
			case 1:
				num2 = 90;
				break;
			case 5:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 90;
				break;
			case 2:
				num2 = 180;
				break;
			case 6:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 180;
				break;
			case 3:
				num2 = 270;
				break;
			case 7:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 270;
				break;
			case 4:
				this.shared_data.sprite_hanten_flg = 1;
				break;
			}
			int alpha;
			int num3;
			// alpha_flg 2 and 4 pick two different alpha modes at full opacity, 1 gives 50 percent
			// opacity, 5 uses draw_req_alpha, and anything else draws opaque.
			if (alpha_flg == 2)
			{
				alpha = 4096;
				num3 = 100;
			}
			else if (alpha_flg == 1)
			{
				alpha = 0;
				num3 = 50;
			}
			else if (alpha_flg == 4)
			{
				alpha = 8192;
				num3 = 100;
			}
			else if (alpha_flg == 5)
			{
				alpha = 0;
				num3 = app.draw_req_alpha;
			}
			else
			{
				alpha = 0;
				num3 = 100;
			}
			this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[ptn]], x, y, (int)app.all_ptn[num], (int)app.all_ptn[num + 1], (int)app.all_ptn[num + 2], (int)app.all_ptn[num + 3], 0, 0, scalex, scaley, num2, -1, alpha, num3, 100);
			// The mirror flag is shared, so it is cleared right after the request to keep it from
			// affecting the next sprite.
			this.shared_data.sprite_hanten_flg = 0;
		}
		else if (app.img_type_tbl[(int)app.all_idx[ptn]] == 2)
		{
			this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha_flg, 100);
		}
	}

	private void draw_ptn_sub_rgb(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha_flg, int rgb)
	{
		if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
		{
			int num = ptn * 4;
			int num2 = 0;
			switch (app.trans_mode)
			{
			case 1:
				num2 = 90;
				break;
			case 5:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 90;
				break;
			case 2:
				num2 = 180;
				break;
			case 6:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 180;
				break;
			case 3:
				num2 = 270;
				break;
			case 7:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 270;
				break;
			case 4:
				this.shared_data.sprite_hanten_flg = 1;
				break;
			}
			int alpha;
			int num3;
			if (alpha_flg == 2)
			{
				alpha = 4096;
				num3 = 100;
			}
			else if (alpha_flg == 1)
			{
				alpha = 0;
				num3 = 50;
			}
			else if (alpha_flg == 4)
			{
				alpha = 8192;
				num3 = 100;
			}
			else if (alpha_flg == 5)
			{
				alpha = 0;
				num3 = app.draw_req_alpha;
			}
			else
			{
				alpha = 0;
				num3 = 100;
			}
			// Unlike draw_ptn_sub, scales are passed as fractions here, so 150 becomes 1.5f, and
			// the rgb value goes in place of the final 100.
			this.SprReqSubRGB(this.shared_data.all_img[(int)app.all_idx[ptn]], x, y, (int)app.all_ptn[num], (int)app.all_ptn[num + 1], (int)app.all_ptn[num + 2], (int)app.all_ptn[num + 3], 0, 0, (float)scalex / 100f, (float)scaley / 100f, num2, -1, alpha, num3, rgb);
			this.shared_data.sprite_hanten_flg = 0;
		}
		else if (app.img_type_tbl[(int)app.all_idx[ptn]] == 2)
		{
			this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha_flg, 100);
		}
	}

	/// <summary>
	/// Shrinks the clip rectangle to where it overlaps the pattern drawn at (x, y). For example, a
	/// pattern at x 100 with width 50 and a clip of 80 to 180 becomes 100 to 150, so cx is 100 and
	/// cwh is 50.
	/// </summary>
	private void draw_ptn_clip(gameSystem.GameLib app, int ptn, int x, int y, int cx, int cy, int cwh, int cht)
	{
		int num = ptn * 4;
		if (cx < x)
		{
			cwh -= x - cx;
			cx = x;
		}
		if (cy < y)
		{
			cht -= y - cy;
			cy = y;
		}
		// Width and height are masked to 16 bits so a stored short is read as unsigned.
		if (cx + cwh > x + ((int)app.all_ptn[num + 2] & 65535))
		{
			cwh -= cx + cwh - (x + ((int)app.all_ptn[num + 2] & 65535));
		}
		if (cy + cht > y + ((int)app.all_ptn[num + 3] & 65535))
		{
			cht -= cy + cht - (y + ((int)app.all_ptn[num + 3] & 65535));
		}
		if (app.img_type_tbl[(int)app.all_idx[ptn]] == 2)
		{
			this.drawTex3D_img_sub(app, app.all_idx[ptn], ptn, x, y, 0, 0, 100, cx, cy, cwh, cht);
		}
		else
		{
			this.IdrawImageNumCut(app.all_idx[ptn], cx, cy, (int)app.all_ptn[num] + (cx - x), (int)app.all_ptn[num + 1] + (cy - y), cwh, cht);
		}
	}

	private void draw_ptn_center(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha, int rgb_alpha)
	{
		int num = ptn * 4;
		// Moves x left by half the scaled width: a width of 64 at scale 150 gives 64 * 150 / 100 /
		// 2 = 48.
		x -= ((int)app.all_ptn[num + 2] & 65535) * scalex / 100 / 2;
		this.draw_ptn_sub2(app, ptn, x, y, scalex, scaley, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
	}

	private void draw_ptn_trans(gameSystem.GameLib app, int ptn, int x, int y, int flg, int alpha)
	{
		// On the type 1 path the pattern is cut and drawn as is, and flg and alpha are not
		// applied.
		if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
		{
			int num = ptn * 4;
			this.IdrawImageNumCut(app.all_idx[ptn], x, y, (int)app.all_ptn[num], (int)app.all_ptn[num + 1], (int)app.all_ptn[num + 2], (int)app.all_ptn[num + 3]);
		}
		else if (app.img_type_tbl[(int)app.all_idx[ptn]] == 2)
		{
			// Each single-bit flg value maps to trans_mode 1 to 7, in the same order that
			// draw_ptn_sub reads. The mode is set only for this call and reset to 0 afterwards.
			switch (flg)
			{
			case 1:
				app.trans_mode = 1;
				break;
			case 2:
				app.trans_mode = 2;
				break;
			case 4:
				app.trans_mode = 3;
				break;
			case 8:
				app.trans_mode = 4;
				break;
			case 16:
				app.trans_mode = 5;
				break;
			case 32:
				app.trans_mode = 6;
				break;
			case 64:
				app.trans_mode = 7;
				break;
			default:
				app.trans_mode = 0;
				break;
			}
			this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha, 100);
			app.trans_mode = 0;
		}
	}

	/// <summary>
	/// Same as the pattern draw, but the caller names the image slot instead of taking it from
	/// all_idx.
	/// </summary>
	private void draw_ptn_img(gameSystem.GameLib app, int ptn, int x, int y, int img)
	{
		if (app.img_type_tbl[img] == 1)
		{
			int num = ptn * 4;
			this.IdrawImageNumCut(img, x, y, (int)app.all_ptn[num], (int)app.all_ptn[num + 1], (int)app.all_ptn[num + 2], (int)app.all_ptn[num + 3]);
		}
		else if (app.img_type_tbl[img] == 2)
		{
			this.drawTex3D_img(app, img, ptn, x, y, 0, 0, 100);
		}
	}

	private void draw_ptn_img_scale(gameSystem.GameLib app, int ptn, int x, int y, int img, int scale, int flg)
	{
		if (app.img_type_tbl[img] == 1)
		{
			int num = ptn * 4;
			int num2 = 0;
			int alpha;
			switch (app.trans_mode)
			{
			case 1:
				num2 = 90;
				break;
			case 5:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 90;
				break;
			case 2:
				num2 = 180;
				break;
			case 6:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 180;
				break;
			case 3:
				num2 = 270;
				break;
			case 7:
				this.shared_data.sprite_hanten_flg = 1;
				num2 = 270;
				break;
			case 4:
				this.shared_data.sprite_hanten_flg = 1;
				break;
			}
			// The same scale is used on both axes. flg 2 and 4 pick the same alpha modes as
			// draw_ptn_sub, and opacity is always 100.
			if (flg == 2)
			{
				alpha = 4096;
			}
			else if (flg == 4)
			{
				alpha = 8192;
			}
			else
			{
				alpha = 0;
			}
			this.SprReqSub(this.shared_data.all_img[img], x, y, (int)app.all_ptn[num], (int)app.all_ptn[num + 1], (int)app.all_ptn[num + 2], (int)app.all_ptn[num + 3], 0, 0, scale, scale, num2, -1, alpha, 100, 100);
			this.shared_data.sprite_hanten_flg = 0;
		}
		else if (app.img_type_tbl[img] == 2)
		{
			this.drawTex3D_img(app, img, ptn, x, y, 0, flg, scale);
		}
	}

	private void draw_kazu(gameSystem.GameLib app, long data, int zketa, int psX, int psY)
	{
		this.draw_kazu_img(app, data, zketa, psX, psY, 0, 0);
	}

	/// <summary>
	/// Draws digits from right to left: psX is the position of the lowest digit and moves left
	/// after each one. zketa is a minimum digit count, so 7 with zketa 3 draws 7, 0, 0 and reads
	/// "007", while 0 with zketa 0 still draws one "0".
	/// </summary>
	private void draw_kazu_img_sub(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int scalex, int scaley, int col, int img_no, int w_size)
	{
		int num = 0;
		int num2 = 53;
		int num3 = 0;
		if (app.draw_req_alpha != 100)
		{
			// When a global opacity is set, the table-sized path draws with alpha_flg 5 so that
			// draw_req_alpha applies.
			num = 5;
		}
		if (data < 0L)
		{
			num3 = 1;
			data *= -1L;
		}
		for (;;)
		{
			int num4 = (int)(data % 10L);
			data /= 10L;
			if (w_size == 0)
			{
				// Digit glyphs are consecutive patterns starting at ptn_top_tbl[col]. With w_size
				// 0, num_size_tbl[img_no, 0] gives the scale and [img_no, 1] gives the step to the
				// next digit.
				this.draw_ptn_sub(app, this.ptn_top_tbl[col] + num4, psX, psY, (int)this.num_size_tbl[img_no, 0], (int)this.num_size_tbl[img_no, 0], num);
				psX -= (int)this.num_size_tbl[img_no, 1];
			}
			else
			{
				this.draw_ptn_sub(app, this.ptn_top_tbl[col] + num4, psX, psY, scalex, scaley, 0);
				psX -= w_size;
			}
			if (zketa != 0)
			{
				zketa--;
			}
			if (data == 0L && zketa == 0)
			{
				break;
			}
		}
	}

	private void draw_kazu_img(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int col, int img_no)
	{
		this.draw_kazu_img_sub(app, data, zketa, psX, psY, 100, 100, col, img_no, 0);
	}

	private void draw_kazu_str(gameSystem.GameLib app, int data, int zketa, int psX, int psY)
	{
		int num = 0;
		if (data < 0)
		{
			num = 1;
			data *= -1;
		}
		// Every digit advances by the width of "1", so spacing is fixed. The minus sign goes one
		// step left of the last digit drawn.
		int num2 = this.get_str_width("1");
		for (;;)
		{
			int num3 = data % 10;
			data /= 10;
			this._drawString(string.Empty + num3, psX, psY);
			psX -= num2;
			if (zketa != 0)
			{
				zketa--;
			}
			if (data == 0 && zketa == 0)
			{
				break;
			}
		}
		if (num != 0)
		{
			this._drawString("-", psX, psY);
		}
	}

	/// <summary>
	/// Returns the width that draw_kazu_str_sub takes for the same value and digit count. ofs &gt;=
	/// 0 forces a fixed step, mode 0 uses the width of "1", and any other mode adds the width of
	/// each num_str_large digit.
	/// </summary>
	private int kazu_str_width_get(long data, int zketa, int mode, int ofs)
	{
		int num2;
		int num = num2 = 0;
		int width = this.get_str_width("1");
		for (;;)
		{
			int num3 = (int)(data % 10L);
			data /= 10L;
			if (ofs >= 0)
			{
				num2 += ofs;
			}
			else if (mode == 0)
			{
				num2 += width;
			}
			else
			{
				num2 += this.get_str_width(this.num_str_large[num3]);
			}
			if (zketa != 0)
			{
				zketa--;
			}
			if (data == 0L && zketa == 0)
			{
				break;
			}
		}
		return num2;
	}

	private void draw_kazu_str_sub(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int mode, int type, int ofs)
	{
		string[] array = new string[]
		{
			"-",
			"－"
		};
		int num = 0;
		int width = this.get_str_width("1");
		if (data < 0L)
		{
			num = 1;
			data *= -1L;
		}
		// Bit 0 of type requests centering. psX moves right by half the total width and then back
		// one digit step. For three 10-pixel digits around X, they are drawn at X+5, X-5 and X-15.
		// The bit is cleared before type is passed on.
		if ((type & 1) != 0)
		{
			psX += this.kazu_str_width_get(data, zketa, mode, ofs) / 2;
			if (ofs >= 0)
			{
				psX -= ofs;
			}
			else if (mode == 0)
			{
				psX -= width;
			}
			else
			{
				psX -= this.get_str_width(this.num_str_large[0]);
			}
			type &= -2;
		}
		for (;;)
		{
			int num2 = (int)(data % 10L);
			data /= 10L;
			if (mode == 0)
			{
				this.drawString_sub(app, string.Empty + num2, psX, psY, type);
			}
			else if (gameSystem.japan)
			{
				this.drawString_sub(app, string.Empty + this.num_str_large[num2], psX, psY, type);
			}
			else
			{
				this.drawString_sub(app, string.Empty + this.e_num_str_large[num2], psX, psY, type);
			}
			// The step matches the glyph set just drawn, so in mode 1 digits of different widths
			// stay packed together.
			if (ofs >= 0)
			{
				psX -= ofs;
			}
			else if (mode == 0)
			{
				psX -= width;
			}
			else if (gameSystem.japan)
			{
				psX -= this.get_str_width(this.num_str_large[num2]);
			}
			else
			{
				psX -= this.get_str_width(this.e_num_str_large[num2]);
			}
			if (zketa != 0)
			{
				zketa--;
			}
			if (data == 0L && zketa == 0)
			{
				break;
			}
		}
		if (num != 0)
		{
			// In the japan build, mode selects the minus glyph, so mode must be 0 or 1 there.
			// Other builds always use the ASCII minus.
			if (gameSystem.japan)
			{
				this.drawString_sub(app, array[mode], psX, psY, type);
			}
			else
			{
				this.drawString_sub(app, array[0], psX, psY, type);
			}
		}
	}

	/// <summary>
	/// Rebuilds the stored game time from scr_hensu[280..283], with the lowest word first. Each
	/// word is masked to 16 bits so a negative short does not spread sign bits into the higher
	/// words.
	/// </summary>
	private long get_game_time(gameSystem.GameLib app)
	{
		int i = 0;
		short[] array = new short[4];
		while (i < 4)
		{
			array[i] = app.scr_hensu[280 + i];
			i++;
		}
		long num = (long)((int)array[0] & 65535);
		long num2 = num & 65535L;
		num = (long)array[1];
		num2 |= (num & 65535L) << 16;
		num = (long)array[2];
		num2 |= (num & 65535L) << 32;
		num = (long)array[3];
		return num2 | (num & 65535L) << 48;
	}

	private long now_get_game_time(gameSystem.GameLib app)
	{
		long num = this.get_game_time(app);
		// Adds the milliseconds since startGameTime to the saved total.
		num += this.currentTimeMillis() - app.startGameTime;
		// The cap is 3,599,999 seconds (999 hours 59 minutes 59 seconds) in milliseconds,
		// 3,599,999,000. That is below 2^32, so the mask leaves it unchanged.
		long num2 = 3599999L;
		num2 *= 1000L;
		num2 &= 4294967295L;
		if (num >= num2)
		{
			num = num2;
		}
		return num;
	}

	/// <summary>
	/// bit is 0-based and len is the field size in bytes starting at idx. Bit 11 maps to byte 1,
	/// bit 3. A bit past the last byte is ignored, and set 0 clears the bit while any other value
	/// sets it.
	/// </summary>
	private void byte_bit_set(gameSystem.GameLib app, sbyte[] sdat, int idx, int len, int bit, int set)
	{
		len--;
		int num = bit / 8;
		bit %= 8;
		if (len < num)
		{
			return;
		}
		if (set == 0)
		{
			sdat[idx + num] &= (sbyte)(~(1 << bit));
			return;
		}
		sdat[idx + num] |= (sbyte)(1 << bit);
	}

	/// <summary>
	/// Uses the same 0-based mapping as byte_bit_set and returns 0 for bits outside the field.
	/// </summary>
	private int byte_bit_get(gameSystem.GameLib app, sbyte[] sdat, int idx, int len, int bit)
	{
		len--;
		int num = bit / 8;
		bit %= 8;
		if (len < num)
		{
			return 0;
		}
		if ((sdat[idx + num] & 1 << bit) != 0)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Unlike the byte version, bit is 1-based: bit 1 is word 0, bit 0, and bit 17 is word 1, bit
	/// 0. len counts 16-bit words.
	/// </summary>
	private void sint_bit_set(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit, int set)
	{
		bit--;
		len--;
		int num = bit / 16;
		bit %= 16;
		if (len < num)
		{
			return;
		}
		if (set == 0)
		{
			sdat[idx + num] &= (short)(~(1 << bit));
			return;
		}
		sdat[idx + num] |= (short)(1 << bit);
	}

	private int sint_bit_get(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit)
	{
		bit--;
		len--;
		int num = bit / 16;
		bit %= 16;
		if (len < num)
		{
			return 0;
		}
		if ((sdat[idx + num] & 1 << bit) != 0)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Combines two words into an int, low word first. The low word is read as unsigned and the
	/// high word as signed, so words 0xFFFF and 0 give 65535.
	/// </summary>
	private int sint_get(gameSystem.GameLib app, short[] sdat, int idx)
	{
		return ((int)sdat[idx] & 65535) + (int)sdat[idx + 1] * 65536;
	}

	private void sint_set(gameSystem.GameLib app, short[] sdat, int idx, int dat)
	{
		sdat[idx] = (short)(dat & 65535);
		sdat[idx + 1] = (short)(dat >> 16 & 65535);
	}

	/// <summary>
	/// The sum wraps as a 32-bit int before it is split back into the two words.
	/// </summary>
	private void sint_add(gameSystem.GameLib app, short[] sdat, int idx, int add)
	{
		int num = ((int)sdat[idx] & 65535) + (int)sdat[idx + 1] * 65536;
		num += add;
		sdat[idx] = (short)(num & 65535);
		sdat[idx + 1] = (short)(num >> 16 & 65535);
	}

	/// <summary>
	/// Returns the stored value minus chk, so the sign gives the result of the comparison and 0
	/// means equal.
	/// </summary>
	private int sint_cmp(gameSystem.GameLib app, short[] sdat, int idx, int chk)
	{
		int num = ((int)sdat[idx] & 65535) + (int)sdat[idx + 1] * 65536;
		num -= chk;
		return num;
	}

	/// <summary>
	/// Words can sit at any four indices, listed from lowest to highest, and they form a 64-bit
	/// value.
	/// </summary>
	private long sint_get2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3, int idx4)
	{
		long num = (long)sdat[idx];
		long num2 = num & 65535L;
		num = (long)sdat[idx2];
		num2 |= (num & 65535L) << 16;
		num = (long)sdat[idx3];
		num2 |= (num & 65535L) << 32;
		num = (long)sdat[idx4];
		return num2 | (num & 65535L) << 48;
	}

	/// <summary>
	/// The three-word form fills only 48 bits, so the result is never negative.
	/// </summary>
	private long sint_get2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3)
	{
		long num = (long)sdat[idx];
		long num2 = num & 65535L;
		num = (long)sdat[idx2];
		num2 |= (num & 65535L) << 16;
		num = (long)sdat[idx3];
		return num2 | (num & 65535L) << 32;
	}

	private int sint_get2(gameSystem.GameLib app, short[] sdat, int idx, int idx2)
	{
		return ((int)sdat[idx] & 65535) | ((int)sdat[idx2] & 65535) << 16;
	}

	/// <summary>
	/// This is the inverse of the four-word sint_get2, with each 16-bit slice stored lowest first.
	/// </summary>
	private void sint_set2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3, int idx4, long dat)
	{
		sdat[idx] = (short)(dat & 65535L);
		sdat[idx2] = (short)(dat >> 16 & 65535L);
		sdat[idx3] = (short)(dat >> 32 & 65535L);
		sdat[idx4] = (short)(dat >> 48 & 65535L);
	}

	/// <summary>
	/// Bits 48 and above of dat are dropped.
	/// </summary>
	private void sint_set2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3, long dat)
	{
		sdat[idx] = (short)(dat & 65535L);
		sdat[idx2] = (short)(dat >> 16 & 65535L);
		sdat[idx3] = (short)(dat >> 32 & 65535L);
	}

	private void sint_set2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int dat)
	{
		sdat[idx] = (short)(dat & 65535);
		sdat[idx2] = (short)(dat >> 16 & 65535);
	}

	/// <summary>
	/// Reads the 64-bit value, adds add (which may be negative) and writes all four words back, so
	/// a carry moves into the higher words.
	/// </summary>
	private void sint_add2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3, int idx4, int add)
	{
		long num = (long)sdat[idx];
		long num2 = num & 65535L;
		num = (long)sdat[idx2];
		num2 |= (num & 65535L) << 16;
		num = (long)sdat[idx3];
		num2 |= (num & 65535L) << 32;
		num = (long)sdat[idx4];
		num2 |= (num & 65535L) << 48;
		num2 += (long)add;
		sdat[idx] = (short)(num2 & 65535L);
		sdat[idx2] = (short)(num2 >> 16 & 65535L);
		sdat[idx3] = (short)(num2 >> 32 & 65535L);
		sdat[idx4] = (short)(num2 >> 48 & 65535L);
	}
}
