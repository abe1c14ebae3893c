/*
 * Draws one frame of map characters and the bubble icons above them, and advances their animation
 * and bubble counters. gchr_disp handles one character: it turns the character's image number and
 * facing into an image index and pattern, and draws them through gchr_draw_chr. Map monsters
 * instead go through draw_chr_tbl or draw_chr_trans, using their own pattern tables. The draws
 * pass settings through shared state set just before the draw and reset just after:
 * app.trans_mode, shared_data.alpha_mode, shared_data.sprite_hanten_flg and
 * chr_draw_scale_half_flg. gchr_cnt_ctrl and gchr_ptn_add step the pattern counters, fukidasi_ctrl
 * ages bubble slots, and fukidasi_draw draws them using check_up_ptn.
 */
using System;

public partial class gameSystem{

	/// <summary>
	/// Draws one pattern from a six-entry table: entries 0–3 are the source cut and 4–5 are the
	/// anchor offsets subtracted from x and y. For type-2 images, the single-bit flg picks a
	/// transform mode (1→1, 2→2, 4→3 … 64→7, anything else→0). With flg 8, sprite_hanten_flg is
	/// also raised for the length of the call.
	/// </summary>
	private void draw_chr_trans(GameLib app, int idx, int x, int y, short[] tbl, int flg, int alpha) {
		int num_x;
		int bx;
		int ay;
		int[] tbl2 =new int[4];
		
		// tbl[3] is read both as num_x here and as the cut height copied into tbl2[3] below.
		num_x = tbl[3];
		bx = tbl[4];
		ay = tbl[5];
		
		// This is cleared at the end of the method on both image-type paths, so it only affects
		// this one draw.
		if (flg == 8) {
			
			shared_data.sprite_hanten_flg = 1;
		}
		
		if (app.img_type_tbl[idx] == 1) {
			IdrawImageNumCut(idx, x - bx, y - ay, tbl[0], tbl[1], tbl[2], num_x);
		}
		else if (app.img_type_tbl[idx] == 2) {
			
			switch (flg) {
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
			
			// tbl2 is a copy, so the caller's short[] table is never modified while the size is
			// clipped.
			int dx = x - bx;
			int dy = y - ay;
			tbl2[0] = tbl[0];
			tbl2[1] = tbl[1];
			int sx1;
			int sy1;
			sx1 = tbl2[2] = tbl[2];
			sy1 = tbl2[3] = tbl[3];
			// When the sprite starts off the left or top edge, the part that stays visible shrinks
			// by the overhang. For example, width 40 at dx −15 leaves 25; at dx −40 or less
			// nothing is left and the draw is skipped.
			if (dx < 0) {
				sx1 += dx;
				dx = 0;
			}
			if (dy < 0) {
				sy1 += dy;
				dy = 0;
			}
			// The odd modes (1, 3, 5, 7) are the ones whose visibility test swaps width and
			// height.
			if (app.trans_mode == 1 || app.trans_mode == 3 || app.trans_mode == 5 || app.trans_mode == 7) {
				tbl2[2] = sx1;
				sx1 = sy1;
				sy1 = tbl2[2];
			}
			// The clipped sizes only decide whether to draw; drawTex_cut still gets the unclipped
			// position and the full table.
			if (sx1 > 0 && sy1 > 0) {
				
				drawTex_cut(app, idx, x - bx, y - ay, alpha, 0, 1, tbl2);
			}
			// Reset whether or not the cut was drawn, so the mode set above cannot leak into
			// later draws.
			app.trans_mode = 0;
		}
		shared_data.sprite_hanten_flg = 0;
	}

	/// <summary>
	/// Does the same as draw_chr_trans, but with no transform, no flip flag and alpha argument 0.
	/// It leaves app.trans_mode untouched, so it uses whatever mode the caller has set.
	/// </summary>
	private void draw_chr_tbl( GameLib app,  int idx,  int x,  int y, short[] tbl)
	{
	    int num_x;
		int bx;
		int ay;
		int[] tbl2 = new int[4];
		
	    num_x = tbl[3];
	    bx = tbl[4];
	    ay = tbl[5];
	
	    if (app.img_type_tbl[idx] == 1) {
	       IdrawImageNumCut(idx, x - bx, y - ay, tbl[0], tbl[1], tbl[2], num_x);
	    }
	    else if (app.img_type_tbl[idx] == 2) {
			int sx;
			int sy;
			int dx = x - bx;
			int dy = y - ay;
			tbl2[0] = tbl[0];
			tbl2[1] = tbl[1];
			sx = tbl2[2] = tbl[2];
			sy = tbl2[3] = tbl[3];
			if (dx < 0) {
				sx += dx;
				dx = 0;
			}
			if (dy < 0) {
				sy += dy;
				dy = 0;
			}
			if (sx > 0 && sy > 0) {
				
				drawTex_cut(app, idx, x - bx, y - ay, 0, 0, 1, tbl2);
			}
		}
	}
	/// <summary>
	/// Looks up the character's pattern base in image_ptn and resolves it for a facing and
	/// animation counter.
	/// </summary>
	private int chr_pat_get( GameLib app,  int chr,  int muki,  int cnt)
	{
	    int pat = app.image_ptn[chr];

	    pat = chr_pat_get_sub(app, pat, muki, cnt);

	    return pat;
	}

	/// <summary>
	/// Bit 15 marks a fixed pattern; otherwise pat selects a row of chr_ptn_tbl holding 4 frames
	/// per facing, each frame shown for 6 counter steps. Example: muki 2, cnt 7 gives column 2*4 +
	/// 7/6 = 9.
	/// </summary>
	private int chr_pat_get_sub( GameLib app,  int pat,  int muki,  int cnt)
	{
	    if ((pat & 32768) == 0) {
	       pat = chr_ptn_tbl[pat][muki * 4 + cnt / 2 / 3];
	    }
	    else{
	       // Only the low 15 bits are kept, so a fixed pattern 0x8000|120 returns 120 with muki
	       // and cnt ignored.
	       pat &= 32767;
		}

	    return pat;
	}
	/// <summary>
	/// The cheaper opaque draw is used only when both alphas are 100 and additive mode is off;
	/// otherwise draw_chr_alpha is used.
	/// </summary>
	private void gchr_draw_chr( GameLib app,  int idx,  int x,  int y,  short pat,  int alpha,  int rgb_alpha,  int kage,  int kage_ofy)
	{
	    if (alpha == 100 && rgb_alpha == 100 && shared_data.alpha_mode != 1) {
	        draw_chr(app, idx, x, y, pat, kage, kage_ofy);
	    }
	    else{
	        draw_chr_alpha(app, idx, x, y, pat, alpha, rgb_alpha, kage, kage_ofy);
		}
	}
	/// <summary>
	/// Draws character slot num at its scrolled screen position. It chooses one of three paths by
	/// image_num range: image_num ≥ KEY_DIR_MAX, map monsters at KEY_DIR_ANA_ALL3 and up, or
	/// ordinary characters.
	/// </summary>
	private void gchr_disp( GameLib app,  int num)
	{
	    int pat;
	    int image_num;
	    int x = 0;
	    int y = 0;
	    int up;
	    int alpha;
	    int rgb_alpha;
	    int flg;
	    int kage;
	    int kage_ofy;
	    int i;
	    bool top_req_flg = false;

	    /* キャラデータが登録されていない場合は処理しない */
	    image_num = app.gchr_image_num[num];
	    // Hidden slots (KEY_DIR_18 set) and slots with image 0 draw nothing.
	    if ((app.gchr_flg[num] & KEY_DIR_18) == 0 && image_num != 0) {
	        /* 画像を登録又は移動前の場合は処理しない */
	        if (app.gchr_x[num] == 0 && app.gchr_y[num] == 0) {
	            // A map position of exactly (0,0) counts as not yet placed.
	            return;
	        }

	        /* 点滅中で消えているときは非表示 */
	        if ((app.gchr_flg[num] & SYS_KEY_BUTTON_ON) != 0
	                && (app.sysTim & 1) == 0) {
	            // While blinking, the character is skipped on every even sysTim tick, so it shows
	            // every other frame.
	            return;
	        }

	        flg = 0;
	        // Only the low byte of the stored alpha is used as the percentage.
	        alpha = (int)app.gchr_alpha[num] & 0xff;
	        rgb_alpha = 100;
	        // World coordinates become screen coordinates by subtracting the scroll and adding the
	        // map write offsets.
	        x = app.gchr_x[num] - app.scr_x + app.map_write_ofx
	                + app.map_stop_err_ofx - screen_ofx;
	        y = app.gchr_y[num] - app.scr_y + app.map_write_ofy - screen_ofy;
	        // gchr_z is fixed point with 4096 units per pixel, so z 81920 raises the sprite 20
	        // pixels; the same height also becomes kage_ofy.
	        y -= (int)((float)(app.gchr_z[num])/4096);
	        x += app.gchr_ofs_x[num];
	        y += app.gchr_ofs_y[num];
	        kage_ofy = (int)((float)(app.gchr_z[num])/4096);

	        if (app.gchr_add_pru_cnt[num] != 0) {
	            x += app.gchr_add_pru[num];
	        }

	        // This flag starts at alpha 10 and, once layer_zoom[1] reaches 1.05, adds 200 per unit
	        // of zoom above 1. At 1.3 that gives 70; at 1.5 it gives 110, capped to 100.
	        if ((app.gchr_flg[num] & 4194304) != 0) {
	            alpha = 10;
	            if (layer_zoom[1] >= 1.05f) {
		            alpha += (int)((layer_zoom[1] - 1) * 200);
		            if (alpha > 100) {
			            alpha = 100;
		            }
	            }
	        }

	        // On this path pat is the image index and kage is the pattern number passed on to
	        // gchr_draw_chr.
	        if (image_num >= KEY_DIR_MAX) {
	            pat = chr_ptn_idx_tbl[image_num][1];
	            kage = chr_pat_get(app, image_num, app.gchr_muki[num],
	                    app.gchr_ptn_cnt[num]);
		        // Images 77–79 are tiled in 60-pixel steps to cover the slot's attribute width and
		        // height.
		        if ((image_num >= 50 + 27) && (image_num <= 50 + 29)) {
			        for (int ww = 0; ww < (int)app.gchr_atr_size_x[num]; ww += 60) {
				        for (int hh = 0; hh < (int)app.gchr_atr_size_y[num]; hh += 60) {
					        gchr_draw_chr(app, pat, x + ww, y + hh, (short)kage, alpha, rgb_alpha, 0, 0);
				        }
			        }
		        } else {
		            // gchr_ang, when nonzero, sets the transform mode for this draw.
		            app.trans_mode = 0;
		            if (app.gchr_ang[num] != 0) {
		                app.trans_mode = app.gchr_ang[num];
		            }

		            // For these four images, patterns 264 and 265 fade to 70% and 40% colour
		            // alpha, and the pattern is replaced by a fixed one per image.
		            if (image_num == 65 || image_num == 67 || image_num == 69 || image_num == 74) {
		                rgb_alpha = 100;
		                if (kage == 264) {
			                rgb_alpha = 70;
		                } else if (kage == 265) {
			                rgb_alpha = 40;
		                }

		                if (image_num == 67) {
			                kage = 207;
		                } else if (image_num == 65) {
			                kage = 206;
		                } else if (image_num == 69) {
			                kage = 208;
		                } else if (image_num == 74) {
			                kage = 212;
		                }

		            } else if (image_num == 102) {
		                // Above 36 pixels of height (z/4096 > 36), image 102 switches to pattern
		                // 373 with other offsets.
		                int cnj_kage = 181;
		                int air_ofx = 10;
		                int air_ofy = 0;

		                if (app.gchr_z[num]/4096f > 36) {
			                cnj_kage = 373;
			                air_ofx = KEY_DIR_4;
			                air_ofy = 4;
		                }

		                // Facing 0 uses mode 4, and a nonzero angle shifts it by 4.
		                if (app.gchr_muki[num] == 0) {
			                app.trans_mode = 4;
			                if (app.gchr_ang[num] != 0) {
			                    app.trans_mode = (short)(app.gchr_ang[num] + 4);
			                }
		                }
		                // When the top check passes, both parts are queued as top requests and the
		                // normal draw below is skipped through top_req_flg.
		                if (app.scr_hensu[299] <= 0 && airship_top_chk(app, num)) {
		                    top_draw_chr_req(app, KEY_DIR_ANA_ALL4,
					                x + air_ofx,
					                y + air_ofy + KEY_DIR_22 + kage_ofy,
					                (short)cnj_kage,
					                70, 100, 0, 1);
		                    top_draw_chr_req(app, pat, x, y, (short)kage, 100, 100, 0, 0);
		                    top_req_flg = true;
		                } else {
		                    draw_ptn_sub2(app, cnj_kage,
					            x + air_ofx,
					            y + air_ofy + KEY_DIR_22 + kage_ofy,
					            100,
					            100,
					            0, 70, 100, 0, 0, 0, 0, 0, 0);
		                }

		            } else if (image_num == 101 || image_num == 1012) {

		                if (app.gchr_muki[num] == 0) {
			                app.trans_mode = 4;
			                if (app.gchr_ang[num] != 0) {
			                    app.trans_mode = (short)(app.gchr_ang[num] + 4);
			                }
		                }
		            }

		            // chr_draw_scale_half_flg is cleared only after the draw it was meant to
		            // affect.
		            if (!top_req_flg) {
		                gchr_draw_chr(app, pat, x, y, (short)kage, alpha, rgb_alpha, 0, 0);
		                chr_draw_scale_half_flg = 0;
		            }

		            app.trans_mode = 0;
		        }

		        // Additive copies are drawn gchr_blend_add_cnt times over the sprite, each at
		        // gchr_blend_add_num percent of alpha; for example, 50 of alpha 80 gives 40.
		        // alpha_mode 1 forces the alpha path in gchr_draw_chr and is cleared afterward.
		        if (app.gchr_blend_add_cnt[num] != 0) {
		            shared_data.alpha_mode = 1;
		            app.trans_mode = 0;
		            if (app.gchr_ang[num] != 0) {
		                app.trans_mode = app.gchr_ang[num];
			        }
			        for (i = 0; i < app.gchr_blend_add_cnt[num]; i++) {
			            gchr_draw_chr(app, pat, x, y, (short)kage, app.gchr_blend_add_num[num] * alpha / 100,
					            rgb_alpha, 0, 0);
			        }
			        app.trans_mode = 0;
		            shared_data.alpha_mode = 0;
		        }
	        } else if (image_num >= KEY_DIR_ANA_ALL3) {
		        // Monster slots index map_mon_put_dat by how far image_num is above
		        // KEY_DIR_ANA_ALL3; a first entry of 9999 marks an empty entry.
		        int tbl_cnt = image_num - KEY_DIR_ANA_ALL3;
		        if (app.map_mon_put_dat[tbl_cnt][0] != 9999) {
		            int num_idx;
		            int rgb;
		            int blend;
		            num_idx = app.map_mon_put_dat[tbl_cnt][0];
		            // The low byte acts as a switch for the flipped draw, and the high byte
		            // chooses alpha 0 or 1 for it.
		            rgb = (int)app.map_mon_put_dat[tbl_cnt][1] & 0x00ff;
		            blend = (int)app.map_mon_put_dat[tbl_cnt][1] & 0xff00;
		            // Pattern tables start at image index 14, so num_idx 14 uses table 0.
		            short[] map_mon_ptn_tbl = app.map_mon_pat_tbl[num_idx - 14];
			        if (rgb == 0) {
			            draw_chr_tbl(app, num_idx, x, y, map_mon_ptn_tbl);
		            } else if (blend == 0) {
                        draw_chr_trans(app, num_idx, x, y, map_mon_ptn_tbl, 8, 0);
	                } else {
                        draw_chr_trans(app, num_idx, x, y, map_mon_ptn_tbl, 8, 1);
                    }
		        }
	        } else {
		        pat = chr_ptn_idx_tbl[image_num][1];

		        // A talk facing other than −1 overrides the walking facing.
		        up = app.gchr_muki[num];
		        if (app.gchr_talk_flg[num] != -1) {
		            up = app.gchr_talk_flg[num];
		        }
		        kage = chr_pat_get(app, image_num, up, app.gchr_ptn_cnt[num]);

		        // While the player rides (scr_flg[KEY_DIR_23] is 1 or 2), the character is drawn
		        // as image 11 using the patterns of image 101 or 102.
		        if (num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0
			            && app.scr_hensu[299] <= 0) {
		            app.trans_mode = 0;
		            if (up == 0) {
			            app.trans_mode = 4;
		            }
		            if (app.scr_flg[KEY_DIR_23] == 1) {
		                int gnd_image_num = 101;
		                pat = 11;
		                kage = chr_pat_get(app, gnd_image_num, up, app.gchr_ptn_cnt[num]);
		                draw_chr(app, pat, x, y, (short)kage, 0, 0);
			        } else if (app.scr_flg[KEY_DIR_23] == 2) {
			            // 飛空艇
			            int air_image_num = 102;
			            int cnj_kage = 181;
			            int air_ofx = 10;
			            int air_ofy = 0;

			            // Above KEY_DIR_22 pixels of lift, the pattern and offsets switch just as
			            // the height test on image 102 does.
			            if (app.air_ship_ofy > KEY_DIR_22) {
			                cnj_kage = 373;
			                air_ofx = gameSystem.KEY_DIR_4;
			                air_ofy = 4;
			            }

			            pat = 11;
			            kage = chr_pat_get(app, air_image_num, up, app.gchr_ptn_cnt[num]);

			            if (app.scr_flg[79] != 0) {
			                alpha = 60;
			            }

                        // The last argument to the second top request depends on
                        // chr_draw_scale_half_flg at this moment, before it is cleared below.
                        if (airship_top_chk(app, num)) {
			                top_draw_chr_req(app, KEY_DIR_ANA_ALL4, x + air_ofx, y + air_ofy + KEY_DIR_22, (short)cnj_kage,
					                70, 100, 0, 1);
			                top_draw_chr_req(app, pat, x, y - app.air_ship_ofy, (short)kage, alpha, 100, 0,
					                chr_draw_scale_half_flg == 0 ? 2 : 0);
		                } else {
		                    draw_ptn_sub2(app, cnj_kage, x + air_ofx, y + air_ofy + KEY_DIR_22, 100, 100,
				                    0, 70, 100, 0, 0, 0, 0, 0, 0);
			                gchr_draw_chr(app, pat, x, y - app.air_ship_ofy, (short)kage, alpha, rgb_alpha, 0, 0);
                        }

			            chr_draw_scale_half_flg = 0;
			        }
			        app.trans_mode = 0;
		        } else {
		            // ck_image_num records the starting image, so pat and kage are looked up again
		            // only if a substitution below changed it.
		            int ck_image_num = image_num;
		            // && binds tighter than ||, so each test is (swap image and scr_flg set) or
		            // (scr_flg[200] and already the target image).
		            if (((image_num == 1 && app.image_ptn[image_num] == KEY_DIR_ANA_ALL) || image_num == 2) && app.scr_flg[228] != 0 || app.scr_flg[200] != 0 && image_num == KEY_DIR_13) {
			            image_num = KEY_DIR_13;
			            if (all_chr_soubi_chk(app, 223, 0) != 0) {
			                image_num = KEY_DIR_7;
			            }
		            } else if (((image_num == 1 && app.image_ptn[image_num] == KEY_DIR_ANA_ALL2) || image_num == 3) && app.scr_flg[229] != 0 || app.scr_flg[200] != 0 && image_num == KEY_DIR_7) {
			            image_num = KEY_DIR_7;
			            if (all_chr_soubi_chk(app, 223, 0) != 0) {
			                image_num = KEY_DIR_27;
			            } else if (all_chr_soubi_chk(app, 224, 0) != 0) {
			                image_num = KEY_DIR_23;
			            } else if (all_chr_soubi_chk(app, 225, 0) != 0) {
			                image_num = KEY_DIR_24;
			            }
		            } else if (image_num != KEY_DIR_24 && image_num < KEY_DIR_28) {
			            if (all_chr_soubi_chk(app, 223, 0) != 0) {
			                if (image_num == KEY_DIR_26) {
			                    up = 3;
			                }

			                if (image_num == 1) {
			                    image_num = 8 + (app.image_ptn[image_num] - KEY_DIR_ANA_ALL) % 2;
			                } else {
			                    image_num = 8 + image_num % 2;
			                }

			            } else if (all_chr_soubi_chk(app, 224, 0) != 0) {
			                if (image_num == KEY_DIR_26) {
			                    up = 3;
			                }
			                image_num = KEY_DIR_22;
			            } else if (all_chr_soubi_chk(app, 225, 0) != 0) {
			                if (image_num == KEY_DIR_26) {
			                    up = 3;
			                }
			                image_num = 7;
			            }
		            }
		            // pat and kage were taken from the first image; a substituted image needs its
		            // own lookup.
		            if (ck_image_num != image_num) {

			            pat = chr_ptn_idx_tbl[image_num][1];
			            kage = chr_pat_get(app, image_num, up, app.gchr_ptn_cnt[num]);

		            }

		            app.trans_mode = 0;
		            if (app.gchr_ang[num] != 0) {
		                app.trans_mode = app.gchr_ang[num];
		            }

		            // Facing 0 is drawn with mode 4 for images 1..KEY_DIR_27 and 102, and a
		            // nonzero angle shifts it by 4.
		            if (up == 0) {
		                if ((image_num >= 1 && image_num <= KEY_DIR_27) || image_num == 102) {
			                app.trans_mode = 4;
			                if (app.gchr_ang[num] != 0) {
			                    app.trans_mode = (short)(app.gchr_ang[num] + 4);
			                }
		                }
		            }

		            // A character standing on its target cell uses the pattern set offset by
		            // KEY_DIR_2 instead of the walking one.
		            if (image_num <= 11 && app.gchr_x[num] == app.gchr_object_x[num]
				            && app.gchr_y[num] == app.gchr_object_y[num]
				            && (app.gchr_image_num[num] != 1
						            || app.mini_map_wait == 0)) {
		                kage = chr_pat_get_sub(app, app.image_ptn[image_num] + KEY_DIR_2, up,
				                app.gchr_ptn_cnt[num]);
		            }

			        // flg 1 is passed in the kage argument slot of gchr_draw_chr unless bit 30 of
			        // the slot flags is set.
			        if (image_num >= 1 && image_num <= KEY_DIR_28 && (
				            (app.gchr_flg[num] & 1073741824) == 0)) {
			            flg = 1;
			        }
		            // The flag is raised only around this draw and its additive copies, and
		            // cleared at the end of the branch.
		            chr_draw_scale_half_flg = 1;
		            if (num == app.plyIdx && app.scr_flg[79] != 0) {
			            alpha = 60;
		            }

		            gchr_draw_chr(app, pat, x, y, (short)kage, alpha, rgb_alpha, flg, kage_ofy);

		            if (app.gchr_blend_add_cnt[num] != 0) {
		                shared_data.alpha_mode = 1;
			            for (i = 0; i < app.gchr_blend_add_cnt[num]; i++) {
		                    gchr_draw_chr(app, pat, x, y, (short)kage, app.gchr_blend_add_num[num] * alpha / 100,
					                rgb_alpha, 0, 0);
			            }
		                shared_data.alpha_mode = 0;
		            }
		            app.trans_mode = 0;
			        chr_draw_scale_half_flg = 0;
		        }
	        }
	    }
	    
	}
	/// <summary>
	/// Advances the animation by one step for each slot that is not hidden.
	/// </summary>
	private void gchr_cnt_ctrl(GameLib app, int num) {

		if ((app.gchr_flg[num] & KEY_DIR_18) == 0) {
			gchr_ptn_add(app, num, 1);
		}
	}
	/// <summary>
	/// Fixed patterns (bit 15) and slots flagged USER_KEY_BUTTON_MAX do not animate; flag 0x1000000
	/// doubles the step.
	/// </summary>
	private void gchr_ptn_add(GameLib app, int num, int Add) {
		int ptn = app.image_ptn[app.gchr_image_num[num]];
		if ((ptn & 0x8000) == 0 && (app.gchr_flg[num] & USER_KEY_BUTTON_MAX) == 0) {
			if ((app.gchr_flg[num] & 0x1000000) != 0) {
				Add *= 2;
			}

			// The counter wraps at KEY_DIR_10, and a −1 table cell for the new frame sends it back
			// to 0, so short cycles can end early.
			app.gchr_ptn_cnt[num] += (sbyte)Add;
			app.gchr_ptn_cnt[num] %= KEY_DIR_10;
			if ( chr_ptn_tbl[ Convert.ToInt32( app.image_ptn[ app.gchr_image_num[num] ] ) ][ app.gchr_muki[num]*4+app.gchr_ptn_cnt[num]/2/3 ] == -1 )
				{
					app.gchr_ptn_cnt[ num ] = 0;
				}
		}
	}
	/// <summary>
	/// Ages or clears all 180 bubble slots. Mode −1 clears every slot, a matching mode clears that
	/// group, and mode 100 counts down slots whose mode is below 100.
	/// </summary>
	private void fukidasi_ctrl(GameLib app, int mode) {

		for (int i = 0; i < 180; i++) {
			if (app.gchr_fuk_mode[i] == (sbyte) mode || mode == -1) {
				app.gchr_fuk[i] = -1;
				app.gchr_fuk_move_cnt[i] = 0;
			}
			else if (mode == 100 && app.gchr_fuk[i] != -1 &&
						app.gchr_fuk_mode[i] < 100) {
				// As sbyte, 254 and 253 are −2 and −3; these slots are never counted down.
				if (((int) app.gchr_fuk_mode[i] & 0xff) != 254 && ((int) app.gchr_fuk_mode[i] & 0xff) != 253) {
					app.gchr_fuk_mode[i]--;
					// A countdown that passes 0 clears the bubble, so a slot at 0 disappears on
					// its next tick.
					if (app.gchr_fuk_mode[i] < 0) {
						app.gchr_fuk_mode[i] = -1;
						app.gchr_fuk[i] = -1;
					}
				}

				if (app.gchr_fuk_move_cnt[i] > 0) {
					app.gchr_fuk_move_cnt[i]--;
				}
			}
		}
	}
	
	/// <summary>
	/// Draws bubbles for living, on-screen, visible characters, from the highest index down. Here y
	/// holds the horizontal screen coordinate and x the vertical one.
	/// </summary>
	private void fukidasi_draw(GameLib app) {
		int i;
		int x;
		int y;
		int up;
		int num;
		int[] aw = new int[] {0, 1, 2, 3};
		// Only frame 2 is raised, by 4 extra pixels; the other frames use no offset.
		int[][] ay = new int[][]{new int[2], new int[2], new int[]{0, 4}, new int[2], new int[2]};
		int[] pat = new int[] {3, 4, 3, 2};

		for (i = app.eveChrCnt - 1; i >= 0; i--) {
			if (gchr_chk_life(app, i) && chk_scr_area(app, i, (int) app.gchr_x[i], (int) app.gchr_y[i], 0) &&
					(app.gchr_flg[i] & KEY_DIR_18) == 0) {
				if (app.gchr_image_num[i] != 0) {
					num = check_up_ptn(app, i);
					if (num != -1) {
						y = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
						x = app.gchr_y[i] - app.scr_y + app.map_write_ofy - screen_ofy;
						x -= (int)((float)(app.gchr_z[i])/4096);
						up = 0;

						int DrawPtnNum;
						if (app.gchr_fuk_move_cnt[i] > 0) {
							// While moving, the frame is 3 − (cnt/4 % 4): counter 13 gives frame
							// 0, and counter 3 gives frame 3.
							DrawPtnNum = aw[3 - app.gchr_fuk_move_cnt[i] / 4 % 4];
							draw_ptn(app, 162 + DrawPtnNum, y - ay[DrawPtnNum][0], x - 60 - up - ay[DrawPtnNum][1]);
						} else {
							// When at rest, the frame alternates between 3 and 4 every 4 ticks.
							DrawPtnNum = pat[app.sysTim / 4 % 2];
							draw_ptn(app, 162 + DrawPtnNum, y - ay[DrawPtnNum][0], x - 60 - up - ay[DrawPtnNum][1]);
						}

						// The icon appears only once the bubble has reached frame 3 or more, or is
						// not animating.
						if (DrawPtnNum >= 3 || app.gchr_fuk_move_cnt[i] == 0) {
							// The icon id is 166 + num, but 169 alternates with 170 every 4 ticks,
							// and ids above 169 move up one to leave room for it; for example, num
							// 4 gives 171.
							num = 167 + num - 1;
							if (num == 169) {
								num += app.sysTim / 4 % 2;
							} else if (num > 169) {
								num ++;
							}

							draw_ptn(app, num, y, x - 60 - up);
						}
					}
				}
				/* 吹き出しの上下移動 */
				if ((app.gchr_flg[i] & 2097152) != 0) {
					// Near the player, the counter starts at KEY_DIR_SC_UP and counts down to 0.
					// It then becomes −1, so the pop-up plays once per approach; moving away
					// resets it to 0.
					if (get_distance(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[i], app.gchr_y[i]) <
							KEY_ALL_WORK_IDX) {
						if (app.gchr_fuk_move_cnt[i] == 0) {
							app.gchr_fuk_move_cnt[i] = KEY_DIR_SC_UP;
						} else if (app.gchr_fuk_move_cnt[i] > 0) {
							app.gchr_fuk_move_cnt[i]--;
							if (app.gchr_fuk_move_cnt[i] == 0) {
								app.gchr_fuk_move_cnt[i] = -1;
							}
						}
						y = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
						x = app.gchr_y[i] - app.scr_y + app.map_write_ofy - screen_ofy;
						x -= (int)((float)(app.gchr_z[i])/4096);
						int DrawPtnNum3;
						if (app.gchr_fuk_move_cnt[i] > 0) {
							DrawPtnNum3 = aw[3 - app.gchr_fuk_move_cnt[i] / 4 % 4];
							draw_ptn(app, 162 + DrawPtnNum3, y - ay[DrawPtnNum3][0], x - 60 - ay[DrawPtnNum3][1]);
						} else {
							DrawPtnNum3 = pat[app.sysTim / 4 % 2];
							draw_ptn(app, 162 + DrawPtnNum3, y - ay[DrawPtnNum3][0], x - 60 - ay[DrawPtnNum3][1]);
						}

						if (DrawPtnNum3 >= 3 || app.gchr_fuk_move_cnt[i] <= 0) {
							draw_ptn(app, 167, y, x - 60);
						}
					} else {
						app.gchr_fuk_move_cnt[i] = 0;
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the bubble icon number for a character, or −1 for none. An event id e reads
	/// scr_hensu[60 + e], where 0 means none; any gchr_fuk value other than −1 overrides it.
	/// </summary>
	private int check_up_ptn(GameLib app, int chr_num) {
		int ret = -1;

		if (chr_num >= 0) {
			if (app.gchr_eve[chr_num] != 0) {
				ret = app.scr_hensu[61 + app.gchr_eve[chr_num] - 1];
				if (ret == 0) {
					ret = -1;
				}
			}
			if (app.gchr_fuk[chr_num] != -1) {
				ret = app.gchr_fuk[chr_num];
			}
		}
		return ret;
	}

}
