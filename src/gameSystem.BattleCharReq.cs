/*
 * Holds battle helpers that share state through GameLib and the partial gameSystem class. They
 * rate skills as stars, test element matches, draw page tabs and turn taps on them into
 * selections, switch camera presets, and record which 3×3 enemy grid cells are taken. Fighter
 * colour, alpha, position, rotation and scale changes go into fixed 30-slot request queues. The
 * *_req_set methods fill a free slot, and the matching *_req_chk method must run once per frame to
 * count down the wait, step the change and free the slot. The translate and rotate queues also
 * drive the camera when idx equals KEY_DIR_8.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Returns a star count. Column 8 of the skill row picks the rule: KEY_DIR_24 uses column 11
	/// divided by 10 (35 gives 3), and KEY_DIR_30 gives half or all of the table length. Otherwise
	/// the star count is one plus the index of the first table entry that is at least the skill's
	/// POW. If POW is above every entry, the loop runs to the end and the result is max+1.
	/// </summary>
	private int skl_star_num_get(GameLib app, int skl_no, int pow_mode, int chr_idx) // ★の数を取得
	{
		int ret = 0;
		int pow, i;
		int max = skl_iryoku_tbl.Length;				
		if(this.skill_data_tbl[skl_no][8] == KEY_DIR_24){	//death用
			ret = this.skill_data_tbl[skl_no][11] / 10;
		}else	if(this.skill_data_tbl[skl_no][8] == KEY_DIR_30){	//ヘルマーク用
			if(this.skill_data_tbl[skl_no][11] == 0){
				ret = max / 2;
			}else{
				ret = max;
			}
		}
		else{
			// Type 9 switches the lookup to skl_iryoku_tbl; every other type uses mag_iryoku_tbl,
			// still bounded by skl_iryoku_tbl's length.
			int type = this.btl_com_dat_get(app, skl_no);
					
			pow = this.skl_pw_data_get(app, skl_no, chr_idx, pow_mode);		// POWを取得
		
			for(i = 0; i < max; i++){
				if(type == 9){		// 反撃か？
					if(this.skl_iryoku_tbl[i] >= pow){
						break;
					}
				}else{				// 通常の強さの場合
					if(this.mag_iryoku_tbl[i] >= pow){
						break;
					}
				}
			}
			ret = i + 1;
		}
		return ret;
	}
	
	private int chr_zoku_chk(GameLib app, int chr, int skill_no) // 属性(地水火風)が一致するか。
	{
		// Base indices into scr_hensu. The stored secondary element value picks one base, and chr
		// is added to it to read that fighter's bonus counter.
		int []atr_bonus_scr = {896, 904, 912, 920, 928};
		int narabi = btl_narabi_idx_get(app, chr);
		int zoku = skill_zoku_get(skill_no);
		int zoku_add1 = 0;
		int zoku_add2 = 0;
		// A value of -1 means this secondary slot is empty and its bonus stays 0. Otherwise the
		// bonus is the stored counter plus 1, capped by a per-fighter limit: a stored 2 with a
		// limit of 5 gives 3.
		if(app.scr_hensu[873+chr*3] != -1){
			zoku_add1 = app.scr_hensu[atr_bonus_scr[app.scr_hensu[873+chr*3]]+chr]+1;
			if(zoku_add1 > app.scr_hensu[848+chr]){
				zoku_add1 = app.scr_hensu[848+chr];
			}
		}
		if(app.scr_hensu[874+chr*3] != -1){
			zoku_add2 = app.scr_hensu[atr_bonus_scr[app.scr_hensu[874+chr*3]]+chr]+1;
			if(zoku_add2 > app.scr_hensu[856+chr]){
				zoku_add2 = app.scr_hensu[856+chr];
			}
		}
		// Returns 1 if any test passes. The primary element equals the skill element. A secondary
		// element matches and its capped bonus reaches the skill's column 6. chr_soubi_chk with
		// 234 is nonzero. chr is 2. Or skill_no lies in [KEY_DIR_19, 61).
		if( app.scr_hensu[872+chr*3] == zoku ||
			(app.scr_hensu[873+chr*3] == zoku && zoku_add1 >= this.skill_data_tbl[skill_no][6]) ||
			(app.scr_hensu[874+chr*3] == zoku && zoku_add2 >= this.skill_data_tbl[skill_no][6]) ||
			this.chr_soubi_chk(app, narabi, 234) != 0 ||
			chr == 2 || (skill_no >= KEY_DIR_19 && skill_no < 61)
		){
			return 1;
		}
		return 0;
	}
	
	private void page_window_draw(GameLib app, int x, int y, int width, int ofx, int max, int sel, int add, int dist)
	{
		int i;
		// Scales pattern 238 so that it draws width pixels wide; the value is a percentage of the
		// pattern's own width.
		int ptn_width = width*100/this.get_ptn_width(app, 238);
		
		// While sliding, the highlight is drawn at the selected tab minus about ofx*add/dist
		// pixels. The 65535 factors do the division in fixed point so that ofx/dist is not
		// truncated to zero first.
		if(add != 0){ // Slide in!
			this.__setColor(app, 0x00ff00); // Color.Green
			// Each tab's left edge is x - width/2 - (max-1)*(ofx/2) + i*ofx, which centres the row
			// on x. For x=200, width=80, ofx=100 and max=3 the edges are 60, 160 and 260. The
			// 6-pixel inset and 16-pixel height keep the bar inside the tab.
			this._fillRect(x - width / 2 - (max - 1) * (ofx / 2) + sel * ofx - (ofx * 65535/dist) * add /65535 + 6, y + 6, width-12, 16);
		}
		
		for(i = 0; i < max; i++){ // Draw all tabs
			if(i == sel && add == 0){
				// The steady highlight is only drawn when no slide is in progress. Its colour is
				// opaque (the 0xFF000000 alpha) with a green level of 255 times
				// icade_col_par_get() percent.
				this.fillRectRGB(x - width / 2 - (max - 1) * (ofx / 2) + i * ofx + 6, y + 6, width-12, 16, 0 | (255 * this.icade_col_par_get() / 100 & 255) << 8 | 0 | -16777216, 0, 1);
			}
			// Actual draw
			this.draw_ptn_sub2(app, 238, x - width / 2 - (max - 1) * (ofx / 2) + i * ofx, y, ptn_width, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
	}
	
	/// <summary>
	/// Clears tap tracking. Call it before page_window_touch_ctrl is used on a new tab row, so that
	/// a stale finger or tab is not carried over.
	/// </summary>
	private void page_window_touch_init(GameLib app)
	{
		this.page_window_touch_id = -1;
		this.page_window_touch_idx = -1;
	}
	
	/// <summary>
	/// Returns the tapped tab index plus 1, or 0. A tap counts only when the tracked finger goes
	/// down over a tab and the later check finds it over the same tab. Tracking state lives in
	/// page_window_touch_id (finger slot) and page_window_touch_idx (tab).
	/// </summary>
	private int page_window_touch_ctrl(GameLib app, int x, int y, int width, int ofx, int max, int sel)
	{
		int i;
		int j = 0;
		int x_pos;
		int ret = 0;
		
		// Touch coordinates include the screen offset, so the tab row is moved by the same amount
		// before the hit tests. The drawing call does not do this.
		x += this.screen_ofx;
		y += this.screen_ofy;
		
		// Check touch
		for(i = 0; i < 3; i++){ // Touch!
			// A slot is a new press only when touch_pos_x is set and last_touch_pos_x is still -1.
			// Once a finger is tracked, other fingers are ignored.
			if(this.touch_pos_x[i] != -1 && this.last_touch_pos_x[i] == -1){
				// Touch is valid
				if(this.page_window_touch_id == -1 || this.page_window_touch_id == i){
					// Figure out which button was pressed
					for(j = 0; j < max; j++){
						x_pos = x - width / 2 - (max - 1) * (ofx / 2) + j * ofx;
						// The hit box is the tab width by 28 pixels, with strict bounds, so a
						// touch exactly on an edge misses. The first press position is tested
						// first. Once a finger is tracked, its current position is tested as well.
						if(this.first_touch_pos_x[i] > x_pos && this.first_touch_pos_x[i] < x_pos + width &&
							this.first_touch_pos_y[i] > y && this.first_touch_pos_y[i] < y + 28)
						{
							break;
						}
						else if(this.page_window_touch_id != -1 && this.touch_pos_x[i] > x_pos && this.touch_pos_x[i] < x_pos + width &&
							this.touch_pos_y[i] > y && this.touch_pos_y[i] < y + 28)
						{
							break;
						}
					}
				
					// Touch was a button
					if(j < max){
						break;
					}
				}
			}
		}

		// Touch is button
		if(i < 3){
			// First contact with a tab records the finger and tab. If the same finger later lands
			// on a different tab, the tab is set to -1, and the tap stays cancelled until tracking
			// resets.
			if(this.page_window_touch_id == -1){ // store ID if there now
				this.page_window_touch_id = i;
				this.page_window_touch_idx = j;
			}else if(this.page_window_touch_idx != -1 && this.page_window_touch_idx != j){
				this.page_window_touch_idx = -1;
			}
		// If a button was pressed?
		}else{
			// No new press this frame. The stored tab is reported only if the tracked slot's
			// last_touch position is over that same tab. Tracking is then cleared whatever the
			// outcome.
			if(this.page_window_touch_idx != -1){
				// An actually button was pressed
				for(i = 0; i < 3; i++){
					if(this.last_touch_pos_x[i] != -1 && this.page_window_touch_id == i){
						// Depending on packet balancing, the touch may not occur in the same frame as touch_up
						// Thus find out which button was pressed again
						for(j = 0; j < max; j++){
							x_pos = x - width / 2 - (max - 1) * (ofx / 2) + j * ofx;
							if(this.last_touch_pos_x[i] > x_pos && this.last_touch_pos_x[i] < x_pos + width &&
								this.last_touch_pos_y[i] > y && this.last_touch_pos_y[i] < y + 28)
							{
								break;
							}
						}
					
						// Touch was a button and the same button was pressed down and up
						if(j < max && this.page_window_touch_idx == j){
							break;
						}
					}
				}
			
				if(i < 3){
					ret = this.page_window_touch_idx + 1;
				}
			}
		
			this.page_window_touch_id = -1;
			this.page_window_touch_idx = -1;
		}
		return ret;
	}
	
	// 3Dカメラの位置と方向を設定する
	private void set_3d_camera(GameLib app, int type, int mode, int time, int wait)
	{
		// Passes a zero target offset; camera placement comes only from the btl_cam_dat row.
		this.set_3d_camera_sub(app, type, mode, time, wait, Vector3.zero);
	}
	
	private void set_3d_camera_sub(GameLib app, int type, int mode, int time, int wait, Vector3 ofs_tvec)
	{
		// Applies preset row type only when it differs from the active one. Repeated calls with
		// the same type leave _cam, _rot and field_of_view alone, so a camera that a translate or
		// rotate request is moving is not snapped back. Row columns 0–2 are position, 3–5 Euler
		// angles and 6 field of view.
		if(app.btl_gcam_type != type){
			
			float randomX=0,randomY=0,randomZ=0;
			
			//	素の設定に戻す（とりあえず、引いとく必要があるみたい・・・）
			_cam = new Vector3(
				this.btl_cam_dat[type, 0] + randomX, 
				this.btl_cam_dat[type, 1] + randomY, 
				this.btl_cam_dat[type, 2] + randomZ
			);
			_rot = Quaternion.Euler(this.btl_cam_dat[type, 3], this.btl_cam_dat[type, 4], this.btl_cam_dat[type, 5]);
			this.field_of_view = this.btl_cam_dat[type, 6];
			app.btl_gcam_type = type;
		}
	}
	
	// エリアの管理データセット
	private void area_emy_idx_set(GameLib app, int area, int idx, int size)
	{
		// Area numbers start at 4, so this maps them to table indices. The table is a grid three
		// cells wide, which makes +1 the next column and +3 the next row.
		area -= 4;
		// Size 4 takes a cell and the one below it, size 8 a 2×2 block, size 2 all nine cells, and
		// any other size a single cell. The caller must pass an area whose neighbours stay inside
		// the table.
		if(size == 4){
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area+3] = (sbyte)idx;
		}else if(size == 8){
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area+1] = (sbyte)idx;
			app.area_emy_idx_tbl[area+3] = (sbyte)idx;
			app.area_emy_idx_tbl[area+3+1] = (sbyte)idx;
		}else if(size == 2){		// 全体発動の場合は、モンエリア全ての設定を行う
			for(int i = 0; i < 9; i++){
				app.area_emy_idx_tbl[i] = (sbyte)idx;
			}
		}else{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
		}
	}
	
	/// <summary>
	/// Returns 1 if some placement for a monster of this size finds area_chr_chk returning 0 on
	/// every cell it needs, else 0. The right column (i%3 == 2) is never a candidate. Sizes 4 and 2
	/// only look at the top two rows.
	/// </summary>
	private int area_free_chk(GameLib app, int size, int cnt)
	{
		int ret = 0;
		int i;
		int max = 9;		
		if(size == 4 
		     || size == 2 
		   ){ // 範囲の場合
			max = 6;
		}
		
		for(i = 0; i < max; i++){
			if(i % 3 != 2){
				// Size 4 needs the cell and the one below it. With max 6 the candidates are cells
				// 0, 1, 3 and 4.
				if(size == 4){
					if(i / 3 != 2 && 
						this.area_chr_chk(app , 4 + i , 1) == 0 && 
						this.area_chr_chk(app , 4 + i + 3 , 1) == 0)
					{
						break;
					}
				}else if(size == 1){
					// Size 1 also skips cell 7, so it can only use cells 0, 1, 3, 4 and 6.
					if(i != 7 && this.area_chr_chk(app , 4 + i , 1) == 0){
						break;
					}
				}else{
					if(this.area_chr_chk(app , 4 + i , 1) == 0){
						break;
					}	
				}
			}		
		}
		// i only stays below max when the loop broke on a free placement.
		if(i != max){
			ret = 1;
		}
		return ret;
	}
	
	private void area_data_del(GameLib app, int idx)
	{
		// All nine cells that placement can write are cleared. An idx of -1 clears all nine
		// whatever they hold.
		for(int i = 0; i < 9; i++){
			if(app.area_emy_idx_tbl[i] == idx || idx == -1){
				app.area_emy_idx_tbl[i] = -1;
			}
		}
	}
	
	/// <summary>
	/// Queues a colour fade to r,g,b (0–255) over time frames after wait frames. Columns hold idx,
	/// r, g, b, time, wait and the step counter. If all 30 slots are busy the request is dropped.
	/// </summary>
	private void btl_chr_color_req_set(GameLib app, int idx, int r, int g, int b, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_color_req[i, 0] == -1){
				app.btl_chr_color_req[i, 0] = (short)idx;
				app.btl_chr_color_req[i, 1] = (short)r;
				app.btl_chr_color_req[i, 2] = (short)g;
				app.btl_chr_color_req[i, 3] = (short)b;
				app.btl_chr_color_req[i, 4] = (short)time;
				app.btl_chr_color_req[i, 5] = (short)wait;
				app.btl_chr_color_req[i, 6] = 0;
				break;
			}
		}
	}
	
	private void btl_chr_color_req_chk(GameLib app)
	{
		// Each slot first spends its wait, one call per frame. After that it blends from the
		// stored btl_chr_col toward the target by step/time: with time 10, step 5 is half way. The
		// stored colour only changes at the end, so the blend is linear from the start colour, and
		// the fade lasts time+1 frames.
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_color_req[i, 0] != -1){
				if(app.btl_chr_color_req[i, 5] == 0){
					int idx = app.btl_chr_color_req[i, 0];
					float tnp = 1.0f / app.btl_chr_color_req[i, 4];
					float tnp2 = tnp * app.btl_chr_color_req[i, 6];
					Color col1 = new Color(app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], app.btl_chr_alpha[idx] / 100.0f);
					Color col2 = new Color(app.btl_chr_color_req[i, 1]/255.0f, app.btl_chr_color_req[i, 2]/255.0f, app.btl_chr_color_req[i, 3]/255.0f, app.btl_chr_alpha[idx] / 100.0f);
					col1 = Color.Lerp(col1, col2, tnp2);
					if(app.btl_chr_color_req[i, 6] >= app.btl_chr_color_req[i, 4]){
						// Only indices below btl_chr_max keep the final colour. Others are only
						// tinted through g3d_col_set_chr.
						if(idx < app.btl_chr_max){
							app.btl_chr_col[idx, 0] = col2.r;
							app.btl_chr_col[idx, 1] = col2.g;
							app.btl_chr_col[idx, 2] = col2.b;
						}
						app.btl_chr_color_req[i, 0] = -1;
						app.btl_chr_color_req[i, 1] = -1;
						app.btl_chr_color_req[i, 2] = -1;
						app.btl_chr_color_req[i, 3] = -1;
						app.btl_chr_color_req[i, 4] = -1;
						app.btl_chr_color_req[i, 5] = -1;
						app.btl_chr_color_req[i, 6] = 0;
					}else{
						app.btl_chr_color_req[i, 6]++;
					}
					// Alpha always comes from btl_chr_alpha, so a colour fade never changes
					// transparency.
					this.g3d_col_set_chr(app, idx, col1.r, col1.g, col1.b, app.btl_chr_alpha[idx] / 100.0f, 0);
				}else{
					app.btl_chr_color_req[i, 5]--;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Queues an alpha change to a 0–100 percent target over time frames after wait frames. Columns
	/// hold idx, alpha, time, wait and the step counter. The request is dropped when the queue is
	/// full.
	/// </summary>
	private void btl_chr_alpha_req_set(GameLib app, int idx, int alpha, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_alpha_req[i, 0] == -1){
				app.btl_chr_alpha_req[i, 0] = (short)idx;
				app.btl_chr_alpha_req[i, 1] = (short)alpha;
				app.btl_chr_alpha_req[i, 2] = (short)time;
				app.btl_chr_alpha_req[i, 3] = (short)wait;
				app.btl_chr_alpha_req[i, 4] = 0;
				break;
			}
		}
	}
	
	private void btl_chr_alpha_req_chk(GameLib app)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_alpha_req[i, 0] != -1){
				if(app.btl_chr_alpha_req[i, 3] == 0){
					int	amount;
					int idx = app.btl_chr_alpha_req[i, 0];
					float rate;
					if(idx < app.btl_chr_max){
						// Uses integer steps from the current stored alpha. From 100 toward 0 over
						// time 4, step 1 gives -25 and a rate of 0.75. Indices at or above
						// btl_chr_max always start from 100.
						amount = (app.btl_chr_alpha_req[i, 1] - app.btl_chr_alpha[idx]) * app.btl_chr_alpha_req[i, 4] / app.btl_chr_alpha_req[i, 2];
						rate = (app.btl_chr_alpha[idx] + amount) / 100.0f;
					}else{
						amount = (app.btl_chr_alpha_req[i, 1] - 100 ) * app.btl_chr_alpha_req[i, 4] / app.btl_chr_alpha_req[i, 2];
						rate = (100 + amount) / 100.0f;
					}
					// The last frame sets the exact target and, for indices below btl_chr_max,
					// stores it so later colour fades keep it.
					if(app.btl_chr_alpha_req[i, 4] >= app.btl_chr_alpha_req[i, 2]){
						rate = app.btl_chr_alpha_req[i, 1] / 100.0f;
						if(idx < app.btl_chr_max){
							app.btl_chr_alpha[idx] = app.btl_chr_alpha_req[i, 1];
						}
						app.btl_chr_alpha_req[i, 0] = -1;
						app.btl_chr_alpha_req[i, 1] = -1;
						app.btl_chr_alpha_req[i, 2] = -1;
						app.btl_chr_alpha_req[i, 3] = -1;
						app.btl_chr_alpha_req[i, 4] = 0;
					}else{
						app.btl_chr_alpha_req[i, 4]++;
					}
					this.g3d_col_set_chr(app, idx, app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], rate, 0);
				}else{
					app.btl_chr_alpha_req[i, 3]--;
				}
			}
		}
	}
	
	/// <summary>
	/// Queues a move to vec over time frames after wait frames. fov is kept as fov*100 in a short.
	/// The start position is left zero here and filled in when the motion begins.
	/// </summary>
	private void btl_chr_trans_req_set(GameLib app, int idx, Vector3 vec, float fov, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_trans_req[i, 0] == -1){
				app.btl_chr_trans_req[i, 0] = (short)idx;
				app.btl_chr_trans_req[i, 1] = (short)time;
				app.btl_chr_trans_req[i, 2] = (short)wait;
				app.btl_chr_trans_req[i, 4] = (short)(fov * 100.0f);
				app.btl_chr_trans_req[i, 3] = 0;
				app.btl_chr_trans_reqf[i, 0] = vec;
				app.btl_chr_trans_reqf[i, 1].x = 0.0f;
				app.btl_chr_trans_reqf[i, 1].y = 0.0f;
				app.btl_chr_trans_reqf[i, 1].z = 0.0f;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Moves a fighter, or the camera when idx is KEY_DIR_8, with an easing curve. While any slot
	/// is in use it sets chr_move_flg every frame, and it never clears it.
	/// </summary>
	private void btl_chr_trans_req_chk(GameLib app)
	{
		int i, j;
		int chr = 0;
		float rate, rate2;
		Vector3 vec = new Vector3(0.0f, 0.0f, 0.0f);
		for(i = 0; i < 30; ++i){
			if(app.btl_chr_trans_req[i, 0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_trans_req[i, 2] == 0){
					int idx = app.btl_chr_trans_req[i, 0];
					if(idx == KEY_DIR_8){
						// On the first active frame the start is captured from app.kp_cam. A
						// per-frame field-of-view step is also computed: (target*100 -
						// current*100)/time, truncated to a short.
						if(app.btl_chr_trans_req[i, 3] == 0){
							app.btl_chr_trans_reqf[i, 1] = app.kp_cam;
							app.btl_chr_trans_req[i, 5] = (short)((app.btl_chr_trans_req[i, 4] - this.field_of_view * 100.0f) / app.btl_chr_trans_req[i, 1]);
						}
					}else{
						// Player indices map to scene objects through scr_hensu[269 + idx].
						// Enemies map to 13 plus their offset past btl_ply_max. A missing object
						// skips the start capture.
						if(idx < app.btl_ply_max){
							chr = 0 + app.scr_hensu[269 + idx];
						}else{
							chr = 13 + idx - app.btl_ply_max;
						}
						if(app.btl_chr_trans_req[i, 3] == 0 && GSYS.cobj_data_obj[chr] != null){
							app.btl_chr_trans_reqf[i, 1] = GSYS.cobj_data_obj[chr].transform.position;
						}
					}
					
					// The summed rate at step k is 1.5k/T - k(k-1)/(2T²), which slows toward the
					// end. With T=4 it gives 0.375, 0.6875 and 0.9375 for steps 1 to 3. Lerp
					// clamps anything above 1.
					rate2 = 1.0f / app.btl_chr_trans_req[i, 1];
					rate = 0.0f;
					for(j = 0; j < app.btl_chr_trans_req[i, 3]; j++){
						rate += rate2 * 1.5f - ((rate2 * j) / app.btl_chr_trans_req[i, 1]);
					}
					vec = Vector3.Lerp(app.btl_chr_trans_reqf[i, 1], app.btl_chr_trans_reqf[i, 0], rate);
					
					if(idx == KEY_DIR_8){
						if(app.btl_chr_trans_req[i, 5] != 0){
							rate2 = (float)app.btl_chr_trans_req[i, 5] / 100.0f;
							this.field_of_view += rate2;
						}
					}
					// The final step uses the exact target and field of view, which removes any
					// drift from the truncated fov step. It then frees the slot.
					if(app.btl_chr_trans_req[i, 3] >= app.btl_chr_trans_req[i, 1]){
						vec = app.btl_chr_trans_reqf[i, 0];
						if(idx == KEY_DIR_8){
							this.field_of_view = (float)app.btl_chr_trans_req[i, 4] / 100.0f;
						}
						app.btl_chr_trans_req[i, 0] = -1;
						app.btl_chr_trans_req[i, 1] = -1;
						app.btl_chr_trans_req[i, 2] = -1;
						app.btl_chr_trans_req[i, 3] = -1;
						app.btl_chr_trans_reqf[i, 0].x = 0.0f;
						app.btl_chr_trans_reqf[i, 0].y = 0.0f;
						app.btl_chr_trans_reqf[i, 0].z = 0.0f;
						app.btl_chr_trans_reqf[i, 1].x = 0.0f;
						app.btl_chr_trans_reqf[i, 1].y = 0.0f;
						app.btl_chr_trans_reqf[i, 1].z = 0.0f;
					}else{
						app.btl_chr_trans_req[i, 3]++;
					}
					if(idx == KEY_DIR_8){
						_cam = vec;
					}else if(GSYS.cobj_data_obj[chr] != null){
						GSYS.cobj_data_obj[chr].transform.position = vec;
					}
				}else{
					app.btl_chr_trans_req[i, 2]--;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Queues a rotation to Euler angles vec over time frames after wait frames. The start rotation
	/// is captured when the motion begins.
	/// </summary>
	private void btl_chr_rotate_req_set(GameLib app, int idx, Vector3 vec, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_rotate_req[i, 0] == -1){
				app.btl_chr_rotate_req[i, 0] = (short)idx;
				app.btl_chr_rotate_req[i, 1] = (short)time;
				app.btl_chr_rotate_req[i, 2] = (short)wait;
				app.btl_chr_rotate_req[i, 3] = 0;
				app.btl_chr_rotate_reqf[i, 0] = Quaternion.Euler(vec);
				app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}

	/// <summary>
	/// Works like btl_chr_rotate_req_set but takes the target as a quaternion.
	/// </summary>
	private void btl_chr_rotate_req_set2(GameLib app, int idx, Quaternion qua, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_rotate_req[i, 0] == -1){
				app.btl_chr_rotate_req[i, 0] = (short)idx;
				app.btl_chr_rotate_req[i, 1] = (short)time;
				app.btl_chr_rotate_req[i, 2] = (short)wait;
				app.btl_chr_rotate_req[i, 3] = 0;
				app.btl_chr_rotate_reqf[i, 0] = qua;
				app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}

	/// <summary>
	/// Rotates a fighter, or the camera through _rot when idx is KEY_DIR_8, with the same easing as
	/// the move queue. The camera's start rotation comes from app.kp_qua.
	/// </summary>
	private void btl_chr_rotate_req_chk(GameLib app)
	{
		int i, j;
		int chr = 0;
		float rate, rate2;
		Quaternion qua = Quaternion.identity;
		for(i = 0; i < 30; ++i){
			if(app.btl_chr_rotate_req[i, 0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_rotate_req[i, 2] == 0){
					int idx = app.btl_chr_rotate_req[i, 0];
					if(idx == KEY_DIR_8){
						if(app.btl_chr_rotate_req[i, 3] == 0){
							app.btl_chr_rotate_reqf[i, 1] = app.kp_qua;
						}
					}else{
						if(idx < app.btl_ply_max){
							chr = 0 + app.scr_hensu[269 + idx];
						}else{
							chr = 13 + idx - app.btl_ply_max;
						}
						if(app.btl_chr_rotate_req[i, 3] == 0 && GSYS.cobj_data_obj[chr] != null){
							app.btl_chr_rotate_reqf[i, 1] = GSYS.cobj_data_obj[chr].transform.rotation;
						}
					}
					
					rate2 = 1.0f / app.btl_chr_rotate_req[i, 1];
					rate = 0.0f;
					for(j = 0; j < app.btl_chr_rotate_req[i, 3]; j++){
						rate += rate2 * 1.5f - ((rate2 * j) / app.btl_chr_rotate_req[i, 1]);
					}
					qua = Quaternion.Lerp(app.btl_chr_rotate_reqf[i, 1], app.btl_chr_rotate_reqf[i, 0], rate);
					
					// The last step snaps to the exact target rotation and frees the slot.
					if(app.btl_chr_rotate_req[i, 3] >= app.btl_chr_rotate_req[i, 1]){
						qua = app.btl_chr_rotate_reqf[i, 0];
						app.btl_chr_rotate_req[i, 0] = -1;
						app.btl_chr_rotate_req[i, 1] = -1;
						app.btl_chr_rotate_req[i, 2] = -1;
						app.btl_chr_rotate_req[i, 3] = -1;
						app.btl_chr_rotate_reqf[i, 0] = Quaternion.identity;
						app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
					}else{
						app.btl_chr_rotate_req[i, 3]++;
					}
					if(idx == KEY_DIR_8){
						_rot = qua;
					}else if(GSYS.cobj_data_obj[chr] != null){
						GSYS.cobj_data_obj[chr].transform.rotation = qua;
					}
				}else{
					app.btl_chr_rotate_req[i, 2]--;
				}
			}
		}
		
	}

	/// <summary>
	/// Queues a uniform scale change, with scale as a percentage. The start x scale is captured now
	/// as a percentage, so a change to btl_chr_scale before the wait ends is not seen.
	/// </summary>
	private void btl_chr_scale_req_set(GameLib app, int idx, int scale, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_scale_req[i, 0] == -1){
				app.btl_chr_scale_req[i, 0] = (short)idx;
				app.btl_chr_scale_req[i, 1] = (short)time;
				app.btl_chr_scale_req[i, 2] = (short)wait;
				app.btl_chr_scale_req[i, 3] = 0;
				app.btl_chr_scale_req[i, 4] = (short)scale;
				app.btl_chr_scale_req[i, 5] = (short)(app.btl_chr_scale[idx, 0] * 100.0f);
				app.chr_move_flg = true;
				break;
			}
		}
	}
	
	private void btl_chr_scale_req_chk(GameLib app)
	{
		int i;
		int chr = 0;
		
		for(i = 0; i < 30; i++){
			if(app.btl_chr_scale_req[i, 0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_scale_req[i, 2] == 0){
					int idx = app.btl_chr_scale_req[i, 0];
					if(idx < app.btl_ply_max){
						chr = 0 + app.scr_hensu[269 + idx];
					}else{
						chr = 13 + idx - app.btl_ply_max;
					}
					

					// A linear step per frame, in scale units. From 100 to 150 over time 5 the
					// step is 0.1, so step 2 adds 0.2.
					float tnp2 = (float)(app.btl_chr_scale_req[i, 4] - app.btl_chr_scale_req[i, 5]) / (float)app.btl_chr_scale_req[i, 1] / 100.0f;
					float tnp3 = tnp2 * app.btl_chr_scale_req[i, 3];
				
					if(app.btl_chr_scale_req[i, 3] >= app.btl_chr_scale_req[i, 1]){
						// The final step adds the same difference to both x and y. y keeps its
						// offset from x and reaches the target only if it started equal to x. z is
						// never changed.
						tnp3 = (float)app.btl_chr_scale_req[i, 4] / 100.0f - app.btl_chr_scale[idx, 0];
						app.btl_chr_scale[idx, 0] += tnp3;
						app.btl_chr_scale[idx, 1] += tnp3;
						tnp3 = 0.0f;
						app.btl_chr_scale_req[i, 0] = -1;
						app.btl_chr_scale_req[i, 1] = -1;
						app.btl_chr_scale_req[i, 2] = -1;
						app.btl_chr_scale_req[i, 3] = -1;
						app.btl_chr_scale_req[i, 4] = 0;
						app.btl_chr_scale_req[i, 5] = 0;
					}else{
						app.btl_chr_scale_req[i, 3]++;
					}
					M_postScale(chr, app.btl_chr_scale[idx, 0] + tnp3, app.btl_chr_scale[idx, 1] + tnp3, app.btl_chr_scale[idx, 2]);
				}else{
					app.btl_chr_scale_req[i, 2]--;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Queues a scale change to separate x, y and z targets, starting from the stored scale at
	/// queue time.
	/// </summary>
	private void btl_chr_scale_req_set2(GameLib app, int idx, float scale_x, float scale_y, float scale_z, int time, int wait)
	{
		for(int i = 0; i < 30; i++){
			if(app.btl_chr_scale_req2[i, 0] == -1){
				app.btl_chr_scale_req2[i, 0] = (short)idx;
				app.btl_chr_scale_req2[i, 1] = (short)time;
				app.btl_chr_scale_req2[i, 2] = (short)wait;
				app.btl_chr_scale_req2[i, 3] = 0;
				app.btl_chr_scale_req2f[i, 0] = new UnityEngine.Vector3(scale_x, scale_y, scale_z);
				app.btl_chr_scale_req2f[i, 1] = new UnityEngine.Vector3(app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
				app.chr_move_flg = true;
				break;
			}
		}
	}
	
	private void btl_chr_scale_req_chk2(GameLib app)
	{
		int i, j;
		int chr = 0;
		float rate, rate2;
		
		for(i = 0; i < 30; i++){
			if(app.btl_chr_scale_req2[i, 0] != -1){
				app.chr_move_flg = true;
				if(app.btl_chr_scale_req2[i, 2] == 0){
					int idx = app.btl_chr_scale_req2[i, 0];
					if(idx < app.btl_ply_max){
						chr = 0 + app.scr_hensu[269 + idx];
					}else{
						chr = 13 + idx - app.btl_ply_max;
					}


					// Uses the same easing as the move queue. On the last step the rate is above
					// 1, and Lerp clamps so vec equals the target.
					rate2 = 1.0f / app.btl_chr_scale_req2[i, 1];
					rate = 0.0f;
					for(j = 0; j < app.btl_chr_scale_req2[i, 3]; j++){
						rate += rate2 * 1.5f - ((rate2 * j) / app.btl_chr_scale_req2[i, 1]);
					}
					Vector3 vec = Vector3.Lerp(app.btl_chr_scale_req2f[i, 1], app.btl_chr_scale_req2f[i, 0], rate);
					
					if(app.btl_chr_scale_req2[i, 3] >= app.btl_chr_scale_req2[i, 1]){
						// Only x and y are stored. The object's z scale always comes from
						// btl_chr_scale[idx, 2], so the z target has no effect.
						app.btl_chr_scale[idx, 0] = app.btl_chr_scale_req2f[i, 0].x;
						app.btl_chr_scale[idx, 1] = app.btl_chr_scale_req2f[i, 0].y;
						rate = 0.0f;
						app.btl_chr_scale_req2[i, 0] = -1;
						app.btl_chr_scale_req2[i, 1] = -1;
						app.btl_chr_scale_req2[i, 2] = -1;
						app.btl_chr_scale_req2[i, 3] = -1;
						app.btl_chr_scale_req2f[i, 0] = Vector3.zero;
						app.btl_chr_scale_req2f[i, 1] = Vector3.zero;
					}else{
						app.btl_chr_scale_req2[i, 3]++;
					}
					M_postScale(chr, vec.x, vec.y, app.btl_chr_scale[idx, 2]);
				}else{
					app.btl_chr_scale_req2[i, 2]--;
				}
			}
		}
		
	}
	
	// Xによる移動量取得処理
	private float emy_pos_get(GameLib app, int emy_idx, int area, int pos)
	{
		// Takes the monster size from column 1 of its monster_dat_tbl row, indexed by the enemy's
		// offset past btl_ply_max.
		return this.emy_pos_get_sub(app, emy_idx, area, pos, app.monster_dat_tbl[emy_idx - app.btl_ply_max][1]);
	}
	
	private float emy_pos_get_sub(GameLib app, int emy_idx, int area, int pos, int size)
	{
		// btl_mon_pos_dat holds nine rows per size: base, then +9 for size 1, +18 for size 4, +27
		// for size 2 and +36 for size 8. An area of 9 or more, or any other size, uses the base
		// row.
		float ret = this.btl_mon_pos_dat[area, pos];
		if(size == 1 && area < 9){
			ret = this.btl_mon_pos_dat[area + 9, pos];
		}else if(size == 4 && area < 9){
			ret = this.btl_mon_pos_dat[area + 18, pos];
		}else if(size == 2 && area < 9){ // 横長
			ret = this.btl_mon_pos_dat[area + 27, pos];
		}else if(size == 8 && area < 9){//横長
			ret = this.btl_mon_pos_dat[area + 36, pos];
			// For size 8 the x value is moved by screen_ofx/100.
			if(pos == 0){
				ret += this.screen_ofx/100.0f;
			}
		}
		// Components 0–2 get a correction looked up by the enemy's image number in btl_chr_img_no.
		if(pos < 3){
			ret += this.monster_pos_hosei[app.btl_chr_img_no[emy_idx]][pos];
		}
		return ret;
	}
	
	private void dcount_dat_set(GameLib app, int idx, int num, int wait)
	{
		// Sets flag 0x04000000 on the fighter and starts a KEY_DIR_2 counter with num as both of
		// its values.
		this.btl_chr_flg_set(app, idx, 0x04000000);
		this.stat_counter_set(app, idx, KEY_DIR_2, num, num);
	}
	
	
	private void btl_chr_material_load()
	{
	}
	
	/// <summary>
	/// Moves every fighter 60 units down. Players are placed at their base position, with x moved
	/// by half of btl_chr_pos. Players with zero alpha are skipped.
	/// </summary>
	private void btl_end_fbx_mov(GameLib app)
	{
		int	i = 0;
		for(; i < app.btl_ply_max; i++){
			if(app.btl_chr_alpha[i] != 0){
				M_postTranslate2(0 + app.scr_hensu[269 + i],
					app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * -.5f,
					app.btl_chr_pos_dat[i, 1] - 60,  //btl_back10 eyecatch
					app.btl_chr_pos_dat[i, 2]);
			}
		}
		// Enemies are only moved when btl_short_cut_num is below 16. Their position comes from
		// their area, converted to a table index by subtracting 4, plus their z offset.
		if(app.btl_short_cut_num < 16){
			i = app.btl_ply_max;
			for(; i < app.btl_chr_max; i++){
				M_postTranslate2(13 + i - app.btl_ply_max,
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 0),
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 1) - 60,
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 2) 
					+ app.btl_chr_pos_ofsz[i]);
			}
		}
	}
	
	/// <summary>
	/// Puts everyone back at the positions btl_end_fbx_mov uses, minus the 60-unit drop. Here
	/// enemies are always moved, whatever btl_short_cut_num holds.
	/// </summary>
	private void btl_end_fbx_mov_reset(GameLib app)
	{
		int	i = 0;
		for(; i < app.btl_ply_max; i++){
			if(app.btl_chr_alpha[i] != 0){
				M_postTranslate2(0 + app.scr_hensu[269 + i],
					app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * -.5f,
					app.btl_chr_pos_dat[i, 1],
					app.btl_chr_pos_dat[i, 2]);
			}
		}
			i = app.btl_ply_max;
			for(; i < app.btl_chr_max; i++){
				M_postTranslate2(13 + i - app.btl_ply_max,
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 0),
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 1),
					emy_pos_get(app, i, app.btl_chr_area[i] - 4, 2) 
					+ app.btl_chr_pos_ofsz[i]);
			}
	}

	private void btl_3d_map_read(int field_num, int mode)
	{
	}

}
