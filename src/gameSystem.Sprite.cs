public partial class gameSystem {
    /// <summary>
    /// Draws a texture region at a map-buffer position. Position and cut are each doubled by their
    /// own flag before the screen offsets are added, so the offsets are never doubled. A non-zero
    /// mode also adds offwidth/offheight. For example, with both flags set, mode 1 and a 2D offset
    /// of 10, x 5 becomes 5*2+10 = 20 plus offwidth. A tex_idx of -1 draws nothing.
    /// </summary>
    private void drawAtPointMapBuff_Write_id (int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0) {
            wx *= 2;
            wy *= 2;
            szx *= 2;
            szy *= 2;
        }
        if (mode != 0) {
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }
        if (tex_idx != -1) {
            UnityEngine.Color color = new UnityEngine.Color (1f, 1f, 1f, 1f);
            drawImage (tex_idx, x, y, wx, wy, szx, szy, 1f, 1f, 0f, 0, 0, color, color, color, color, 0, 0);
        }
    }
    /// <summary>
    /// Position and size are doubled together by draw_pos_bai_flg, then only the position gets the
    /// 2D offset. For example, x 5 and sx 10 with the flag set become x 10+ofs and sx 20.
    /// </summary>
    private void _drawRect (int x, int y, int sx, int sy) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawRect (x, y, sx, sy);
    }
    /// <summary>
    /// Frees the texture held in all_img[num], where -1 marks an empty slot. Slots loaded from PNG
    /// (img_load_type 1) go through deleteTexture2 and others through deleteTexture. The slot is
    /// then reset so a second call does nothing, and an unload request flag is raised.
    /// </summary>
    private void Iimage_free (int num) {
        if (shared_data.all_img[num] != -1) {
            if (img_load_type[num] == 1) {
                deleteTexture2 (shared_data.all_img[num]);
            } else {
                deleteTexture (shared_data.all_img[num]);
            }
            shared_data.all_img[num] = -1;
            img_load_type[num] = 0;
            GSYS.res_unload_req_flg = 1;
        }
    }
    private void spr_req_font_set (int no) {}
    private void set_tex_pofs (float _pofs) {
        this.pofs = _pofs;
    }
    private void tex_req_start (int num) {}
    private void tex_req_end () {}
    private void java_image_ptn_set_sub (gameSystem.GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal, int pat_cnt, int cen_flg) {}
    private int java_image_set (sbyte[] buf, int imgIdx, int size) {
        // Any texture already in the slot is freed first, so reloading an index does not leave the
        // old texture held.
        Iimage_free (imgIdx);
        byte[] data = new byte[size];
        // BlockCopy copies the signed bytes bit for bit into the byte array that makeTexture
        // takes. size must not exceed buf.Length.
        System.Buffer.BlockCopy ((System.Array) buf, 0, (System.Array) data, 0, size);
        shared_data.all_img[imgIdx] = makeTexture (imgIdx, data, 1);
        // Returns the new texture id, which is -1 if makeTexture failed.
        return shared_data.all_img[imgIdx];
    }
    /// <summary>
    /// Returns 0 for the -1 "no texture" id instead of querying the texture.
    /// </summary>
    private int Iget_image_width (int no) {
        if (no != -1) {
            return tex_getWidth (no);
        }
        return 0;
    }
    private int Iget_image_height (int no) {
        if (no != -1) {
            return tex_getHeight (no);
        }
        return 0;
    }
    /// <summary>
    /// Draws a sprite with an opaque white tint. The position is doubled by its flag before the 2D
    /// offset is added. The cut rectangle and center are doubled separately by draw_cut_bai_flg.
    /// zoomx/zoomy are percentages, so 100 draws at 1.0 and 50 at 0.5.
    /// </summary>
    private void SprReq (int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1) {
            // A cutx of -1 means the whole texture: the cut is reset to the origin and the size is
            // taken from the texture itself, before any doubling.
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth (no);
                sizey = tex_getHeight (no);
            }
            if (draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            UnityEngine.Color color = new UnityEngine.Color (1f, 1f, 1f, 1f);
            // No rotation or pivot is passed here, and the mirror state comes from the shared
            // sprite_hanten_flg.
            drawImage (no, x, y, cutx, cuty, sizex, sizey, zoomx / 100f, zoomy / 100f, 0f, 0, 0, color, color, color, color, 0, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Same position and cut handling as SprReq, plus tint, alpha, rotation and a blend flag.
    /// rgb_alpha and alpha are percentages. For example, rgb_alpha 50 and alpha 25 give the color
    /// (0.5, 0.5, 0.5, 0.25).
    /// </summary>
    private void SprReqSub (int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth (no);
                sizey = tex_getHeight (no);
            }
            if (draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            float alpha_f = 1f;
            float red = 1f;
            float green = 1f;
            float blue = 1f;
            // rgb_alpha scales all three channels equally, so it can only darken or brighten
            // toward grey, never change the hue.
            if (rgb_alpha != 100) {
                float rgb_f = rgb_alpha / 100f;
                red = rgb_f;
                green = rgb_f;
                blue = rgb_f;
            }
            if (alpha != 100) {
                alpha_f = alpha / 100f;
            }
            // Only two flag values survive. 4096 is remapped to 16. 8192 is passed through
            // unchanged and forces the color to 0.3 grey, which overrides rgb_alpha. Any other
            // value becomes 0.
            if (flg == 4096) {
                flg = 16;
            } else {
                if (flg == 8192) {
                    float dark = 0.3f;
                    red = dark;
                    green = dark;
                    blue = dark;
                } else {
                    flg = 0;
                }
            }
            UnityEngine.Color color = new UnityEngine.Color (red, green, blue, alpha_f);
            // The rotation pivot is half of the final, possibly doubled, cut size, so turn rotates
            // the sprite around the middle of its cut.
            drawImage (no, x, y, cutx, cuty, sizex, sizey, zoomx / 100f, zoomy / 100f, turn, sizex / 2, sizey / 2, color, color, color, color, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Float-zoom variant of SprReqSub: zoomx/zoomy are scale factors used as given, not
    /// percentages. Unlike SprReqSub, the flag remapping runs only when alpha is exactly 100, so a
    /// partly transparent draw passes flg through unchanged.
    /// </summary>
    private void SprReqSubF (int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth (no);
                sizey = tex_getHeight (no);
            }
            if (draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            float alpha_f = 1f;
            float red = 1f;
            float green = 1f;
            float blue = 1f;
            if (rgb_alpha != 100) {
                float rgb_f = rgb_alpha / 100f;
                red = rgb_f;
                green = rgb_f;
                blue = rgb_f;
            }
            // When alpha is not 100 the else branch below is skipped, so the 4096/8192 handling
            // and the reset to 0 do not happen.
            if (alpha != 100) {
                alpha_f = alpha / 100f;
            } else {
                if (flg == 4096) {
                    flg = 16;
                } else {
                    if (flg == 8192) {
                        float dark = 0.3f;
                        red = dark;
                        green = dark;
                        blue = dark;
                    } else {
                        flg = 0;
                    }
                }
            }
            UnityEngine.Color color = new UnityEngine.Color (red, green, blue, alpha_f);
            drawImage (no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, color, color, color, color, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Tints with an explicit color packed as 0xRRGGBB instead of a brightness percentage. zoom
    /// values are raw factors, as in SprReqSubF.
    /// </summary>
    private void SprReqSubRGB (int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth (no);
                sizey = tex_getHeight (no);
            }
            if (draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            float alpha_f = 1f;
            // Unpacks the color bytes. For example, rgb 0xFF8000 gives red 1.0, green 128/255 ≈
            // 0.502 and blue 0.
            float red = (rgb >> 16 & 255) / 255f;
            float green = (rgb >> 8 & 255) / 255f;
            float blue = (rgb & 255) / 255f;
            // As in SprReqSubF, flg is remapped only for fully opaque draws. There is no 8192
            // darkening here: any value except 4096 becomes 0.
            if (alpha != 100) {
                alpha_f = alpha / 100f;
            } else {
                if (flg == 4096) {
                    flg = 16;
                } else {
                    flg = 0;
                }
            }
            UnityEngine.Color color = new UnityEngine.Color (red, green, blue, alpha_f);
            drawImage (no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, color, color, color, color, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Gradient variant: alpha/rgb_alpha set the top color and alpha2/rgb_alpha2 the bottom color,
    /// all in percent. zoom is a percentage, as in SprReqSub.
    /// </summary>
    private void SprReqSubGrad (int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int alpha2, int rgb_alpha, int rgb_alpha2) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth (no);
                sizey = tex_getHeight (no);
            }
            if (draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            float alpha_top = 1f;
            float alpha_bottom = 1f;
            float red_top = 1f;
            float green_top = 1f;
            float blue_top = 1f;
            float red_bottom = 1f;
            float green_bottom = 1f;
            float blue_bottom = 1f;
            if (rgb_alpha != 100) {
                float rgb_f = rgb_alpha / 100f;
                red_top = rgb_f;
                green_top = rgb_f;
                blue_top = rgb_f;
            }
            if (rgb_alpha2 != 100) {
                float rgb_f2 = rgb_alpha2 / 100f;
                red_bottom = rgb_f2;
                green_bottom = rgb_f2;
                blue_bottom = rgb_f2;
            }
            // alpha2 is used only when alpha is not 100. With alpha at 100 both ends stay opaque
            // whatever alpha2 is.
            if (alpha != 100) {
                alpha_top = alpha / 100f;
                alpha_bottom = alpha2 / 100f;
            } else {
                if (flg == 4096) {
                    flg = 16;
                } else {
                    // The 8192 darkening overwrites both ends, so any brightness gradient is lost
                    // for that flag.
                    if (flg == 8192) {
                        float dark = 0.3f;
                        red_top = dark;
                        green_top = dark;
                        blue_top = dark;
                        red_bottom = dark;
                        green_bottom = dark;
                        blue_bottom = dark;
                    } else {
                        flg = 0;
                    }
                }
            }
            UnityEngine.Color color_top = new UnityEngine.Color (red_top, green_top, blue_top, alpha_top);
            UnityEngine.Color color_bottom = new UnityEngine.Color (red_bottom, green_bottom, blue_bottom, alpha_bottom);
            // The first two color arguments get the top color and the last two the bottom color,
            // which forms the vertical gradient.
            drawImage (no, x, y, cutx, cuty, sizex, sizey, zoomx / 100f, zoomy / 100f, turn, sizex / 2, sizey / 2, color_top, color_top, color_bottom, color_bottom, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Draws part of the image in slot num. Unlike SprReq, num indexes all_img rather than being a
    /// texture id. Rotation comes from the shared trans_mode, and scale from the shared half-scale
    /// flag.
    /// </summary>
    private void IdrawImageNumCut (int num, int x, int y, int px, int py, int sx, int sy) {
        float scale = 1f;
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0) {
            px *= 2;
            py *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        int cen_x = 0;
        int cen_y = 0;
        // The low two bits of trans_mode pick a quarter turn. For example, trans_mode 6 gives 6 &
        // 3 = 2, which is 180 degrees around the cut's center. With 0 the pivot stays at the
        // corner.
        int ang = gameLibWork.trans_mode & 3;
        if (ang != 0) {
            ang *= 90;
            cen_x = sx / 2;
            cen_y = sy / 2;
        }
        if (shared_data.all_img[num] != -1) {
            UnityEngine.Color color = new UnityEngine.Color (1f, 1f, 1f, 1f);
            if (chr_draw_scale_half_flg != 0) {
                scale = 0.5f;
            }
            drawImage (shared_data.all_img[num], x, y, px, py, sx, sy, scale, scale, ang, cen_x, cen_y, color, color, color, color, 0, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Loads an image file into slot imgIdx and registers its cut patterns from ptnTbl, starting at
    /// pattern index ptnIdx. Any exception is swallowed, so a failed load leaves the slot freed or
    /// -1 with no error reported.
    /// </summary>
    private void java_image_ptn_set_file (gameSystem.GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg) {
        int i;
        int count;
        int idx_pos;
        int ptn_pos;
        int size;
        // Center values are written from cut_cen_idx onward. This is a local copy, so the shared
        // index itself is not advanced here.
        int cen_pos = shared_data.cut_cen_idx;
        try {
            Iimage_free (imgIdx);
            byte[] data = sysFile.fread_buff (file, out size, gameSystem.japan);
            if (size > 0) {
                // Any pal other than 120 loads a second file and copies all of its bytes into the
                // image data from offset 41 onward. The name is built as set_ plus 9999+pal padded
                // to at least three digits, so pal 1 reads "set_10000".
                if (pal != 120) {
                    string pal_name = string.Format ("set_{0:D3}", 9999 + pal);
                    byte[] pal_data = sysFile.fread_buff (pal_name, out size, gameSystem.japan);
                    if (size > 0) {
                        i = 0;
                        for (; i < size; i++) {
                            data[41 + i] = pal_data[i];
                        }
                    }
                }
                shared_data.all_img[imgIdx] = makeTexture (imgIdx, data, 1);
                // Patterns are registered only if the texture was created and ptnIdx is set and
                // below 1356.
                if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1 && ptnIdx < 1356) {
                    idx_pos = ptnIdx;
                    ptn_pos = ptnIdx * 4;
                    count = ptnTbl.Length;
                    i = 0;
                    // With cen_flg set, each pattern takes six shorts: four cut values go to
                    // all_ptn and two center values, halved, go to efe_tex_center. Otherwise each
                    // pattern takes four shorts. Every pattern records imgIdx in all_idx. For
                    // example, ptnIdx 10 with an eight-entry table and no centers fills
                    // all_idx[10..11] and all_ptn[40..47].
                    for (; i < count; i++) {
                        if (cen_flg != 0) {
                            if (i % 6 == 0) {
                                app.all_idx[idx_pos++] = (sbyte) imgIdx;
                            }
                            if (i % 6 < 4) {
                                app.all_ptn[ptn_pos++] = ptnTbl[i];
                            } else {
                                shared_data.efe_tex_center[cen_pos++] = (short) (ptnTbl[i] / 2);
                            }
                        } else {
                            if (i % 4 == 0) {
                                app.all_idx[idx_pos++] = (sbyte) imgIdx;
                            }
                            app.all_ptn[ptn_pos++] = ptnTbl[i];
                        }
                    }
                }
            }
        } catch (System.Exception) {}
    }
    /// <summary>
    /// PNG counterpart of java_image_ptn_set_file with the same pattern registration. It has no
    /// palette step, and it marks the slot as PNG-loaded so Iimage_free later uses deleteTexture2.
    /// </summary>
    private void java_image_ptn_set_file_png (gameSystem.GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg) {
        int i;
        int count;
        int idx_pos;
        int ptn_pos;
        int cen_pos = shared_data.cut_cen_idx;
        try {
            Iimage_free (imgIdx);
            // Outside the Japanese build, names starting with "set" first try an "e"-prefixed
            // file, then fall back to the plain name if that fails, so a missing localized file
            // still loads the default one.
            if (!gameSystem.japan) {
                if (file.IndexOf ("set") == 0) {
                    shared_data.all_img[imgIdx] = makeTexture_png (imgIdx, "e" + file, 1);
                    if (shared_data.all_img[imgIdx] == -1) {
                        shared_data.all_img[imgIdx] = makeTexture_png (imgIdx, file, 1);
                    }
                } else {
                    shared_data.all_img[imgIdx] = makeTexture_png (imgIdx, file, 1);
                }
            } else {
                shared_data.all_img[imgIdx] = makeTexture_png (imgIdx, file, 1);
            }
            // The load type is set even when makeTexture_png returned -1. Iimage_free ignores it
            // in that case because the slot is -1.
            img_load_type[imgIdx] = 1;
            if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1 && ptnIdx < 1356) {
                idx_pos = ptnIdx;
                ptn_pos = ptnIdx * 4;
                count = ptnTbl.Length;
                i = 0;
                for (; i < count; i++) {
                    if (cen_flg != 0) {
                        if (i % 6 == 0) {
                            app.all_idx[idx_pos++] = (sbyte) imgIdx;
                        }
                        if (i % 6 < 4) {
                            app.all_ptn[ptn_pos++] = ptnTbl[i];
                        } else {
                            shared_data.efe_tex_center[cen_pos++] = (short) (ptnTbl[i] / 2);
                        }
                    } else {
                        if (i % 4 == 0) {
                            app.all_idx[idx_pos++] = (sbyte) imgIdx;
                        }
                        app.all_ptn[ptn_pos++] = ptnTbl[i];
                    }
                }
            }
        } catch (System.Exception) {}
    }
    /// <summary>
    /// Maps a data file name to the bundle that holds it. Row i of data_in_bundle_tbl stands for
    /// bundle "data" plus i+1 in two digits under the active storage path, so a match in row 2
    /// gives "data03.bin". Returns null when no row matches.
    /// </summary>
    public string get_data_bundle_name (string fname) {
        string path;
        if (storage_mode == 1) {
            path = sdcard_path;
        } else {
            path = mem_path;
        }
        int i = 0;
        for (; i < data_in_bundle_tbl.Length; i++) {
            int j = 0;
            for (; j < data_in_bundle_tbl[i].Length; j++) {
                // An exact match wins immediately. Rows are searched in order, so a name listed
                // twice resolves to the first row.
                if (data_in_bundle_tbl[i][j] == fname) {
                    return string.Format ("{0}{1}{2:D2}.bin", path, "data", 1 + i);
                }
                // An entry starting with '@' is a substring pattern. It matches any name that
                // contains the rest of the entry, but never a name containing "png".
                if (data_in_bundle_tbl[i][j][0] == '@' && fname.IndexOf ("png") < 0 && fname.IndexOf (data_in_bundle_tbl[i][j].Substring (1)) >= 0) {
                    return string.Format ("{0}{1}{2:D2}.bin", path, "data", 1 + i);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Background music always comes from bundle 00 under the active storage path, for example path
    /// + "data00.bin".
    /// </summary>
    public string get_bgm_bundle_name () {
        string path;
        string name = string.Format ("{0}{1:D2}.bin", "data", 0);
        if (storage_mode == 1) {
            path = sdcard_path;
        } else {
            path = mem_path;
        }
        return path + name;
    }
    public string get_bvoice_bundle_name () {
        string path;
        // Voice data is always bundle 08, "data08.bin".
        string name = string.Format ("{0}{1:D2}.bin", "data", 8);
        if (storage_mode == 1) {
            path = sdcard_path;
        } else {
            path = mem_path;
        }
        return path + name;
    }
    private void vib_set () {
        gameLibWork.vib_cnt = 1;
    }
    private bool drawAtPointMapBuff_Write_id_init () {
        return true;
    }
    private void drawAtPointMapBuff_Write_id_end () {}
    private void SprReqSort (int st, int ed) {}
    private void SprReqTrans (int st, int ed, int mode) {}
    /// <summary>
    /// Pads str with spaces to a width of keta. A keta of 10 or more means left-aligned with width
    /// keta % 10. For example, "ab" with 4 gives "  ab" and with 14 gives "ab  ". Longer strings
    /// are returned unchanged.
    /// </summary>
    private string StrKeta (gameSystem.GameLib app, string str, int keta) {
        int i = str.Length;
        int left_flg = 0;
        if (keta >= 10) {
            left_flg = 1;
            keta %= 10;
        }
        for (; i < keta; i++) {
            if (left_flg != 0) {
                str += " ";
            } else {
                str = " " + str;
            }
        }
        return str;
    }
    /// <summary>
    /// Formats num into keta characters. A keta of 10 or more selects the zero-padded branch with
    /// width keta % 10. For a negative number the width is reduced by one to leave room for the
    /// minus sign.
    /// </summary>
    private string NumKeta (gameSystem.GameLib app, int num, int keta) {
        int zero_flg = 0;
        if (keta >= 10) {
            zero_flg = 1;
            keta %= 10;
        }
        string text;
        if (zero_flg == 0) {
            if (num < 0) {
                num *= -1;
                keta--;
                // The absolute value is added to the num_keta_tbl entry for the reduced width, and
                // the first character of that sum's text is replaced with "-".
                text = string.Empty + (num + gameSystem.num_keta_tbl[keta]);
                text = "-" + text.Substring (1);
            } else {
                // A non-negative number drops the sum's first character unless keta is 0, in which
                // case the full sum text is kept.
                text = string.Empty + (num + gameSystem.num_keta_tbl[keta]);
                if (keta != 0) {
                    text = text.Substring (1);
                }
            }
        } else {
            if (num < 0) {
                keta--;
            }
            // The number is appended to nums and the text is cut from position 9 - keta to the
            // end. A larger keta therefore keeps more leading characters.
            text = nums + num;
            text = text.Substring (9 - keta);
        }
        return text;
    }
    private void key_make (gameSystem.GameLib app) {}
    /// <summary>
    /// Applies the position doubling and 2D offset, then draws through the three-argument
    /// drawString overload. pri and buff_mode are not used.
    /// </summary>
    private void drawString (string str, int x, int y, int pri, int buff_mode) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawString (str, x, y);
    }
    /// <summary>
    /// Loads font or system texture idx from the table for the current language into texture slot
    /// 58 + idx. Index 14 gets "1" appended to its name.
    /// </summary>
    public void image_set_tbl (int idx) {
        string str;
        if (gameSystem.japan) {
            str = this.texture_tbl[idx];
        } else {
            str = this.e_texture_tbl[idx];
        }
        if (idx == 14) {
            str += "1";
        }
        shared_data.sys_tex_font[idx] = makeTexture_png (58 + idx, str, 1);
    }
    /// <summary>
    /// Loads entries 0 to 13 only, so the idx 14 case in image_set_tbl is not reached from here.
    /// </summary>
    private void app_image_load () {
        int i = 0;
        for (; i < 14; i++) {
            image_set_tbl (i);
        }
    }
    private void app_image_delate (gameSystem.GameLib app) {
        int i = 0;
        for (; i < 14; i++) {
            // System textures are freed with deleteTexture2, the same call Iimage_free uses for
            // PNG loads, and each slot is reset to -1.
            deleteTexture2 (shared_data.sys_tex_font[i]);
            shared_data.sys_tex_font[i] = -1;
            GSYS.res_unload_req_flg = 1;
        }
    }
    /// <summary>
    /// Finds the first empty texture slot from 58 up to 196 and builds the requested texture there.
    /// Returns -1 if every slot in that range is taken.
    /// </summary>
    private int FontReq (int idx) {
        int result = -1;
        int slot = 58;
        for (; slot < 197; slot++) {
            if (tex_tbl[slot] == null) {
                break;
            }
        }
        if (slot < 197) {
            if (gameSystem.japan) {
                result = makeTexture (slot, texture_tbl[idx], 1);
            } else {
                result = makeTexture (slot, e_texture_tbl[idx], 1);
            }
        }
        return result;
    }
    private void FontFree (int no) {
        deleteTexture (no);
    }
    /// <summary>
    /// Maps alpha_flg to the sprite draw. 1 draws at 50% alpha, and 2 sends flag 4096, which
    /// SprReqSub turns into 16. size is used as the zoom percentage on both axes.
    /// </summary>
    private void drawTex3D_old (gameSystem.GameLib _p_app, int img_idx, int x, int y, int z, int alpha_flg, int size, int ang, int hanten, int pri) {
        int alpha = 100;
        int flg = 0;
        if (alpha_flg == 1) {
            alpha = 50;
        }
        if (alpha_flg == 2) {
            flg = 4096;
        }
        // Mirroring is switched on through the shared flag only for this draw. Afterwards it is
        // set to 0, not restored to its earlier value.
        if (hanten != 0) {
            shared_data.sprite_hanten_flg = 1;
        }
        draw_ptn_sub2 (_p_app, img_idx, x, y, size, size, flg, alpha, 100, 0, 0, 0, 0, ang, pri);
        if (hanten != 0) {
            shared_data.sprite_hanten_flg = 0;
        }
    }
    /// <summary>
    /// Draws pattern ptn from the tables filled by java_image_ptn_set_file. all_idx gives the image
    /// slot, and all_ptn holds x, y, w, h at ptn*4. For example, ptn 3 reads all_ptn[12..15]. ofx
    /// to ofh are added to those values before the call.
    /// </summary>
    private void draw_ptn_sub2 (gameSystem.GameLib _p_app, int ptn, int x, int y, int zoomx, int zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri) {
        int img = _p_app.all_idx[ptn];
        // Nothing is drawn if the pattern's image slot is not loaded.
        if (shared_data.all_img[img] != -1) {
            int pos = ptn * 4;
            int scale = 1;
            int cut_x = _p_app.all_ptn[pos] + ofx;
            int cut_y = _p_app.all_ptn[pos + 1] + ofy;
            int cut_w = _p_app.all_ptn[pos + 2] + ofw;
            int cut_h = _p_app.all_ptn[pos + 3] + ofh;
            SprReqSub (shared_data.all_img[img], x, y, cut_x, cut_y, cut_w, cut_h, 0, 0, zoomx * scale, zoomy * scale, deg, pri, flg, alpha, rgb_alpha);
        }
    }
    /// <summary>
    /// Same lookup as draw_ptn_sub2, but the zoom values are float factors passed straight to
    /// SprReqSubF.
    /// </summary>
    private void draw_ptn_sub2f (gameSystem.GameLib _p_app, int ptn, int x, int y, float zoomx, float zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri) {
        int img = _p_app.all_idx[ptn];
        if (shared_data.all_img[img] != -1) {
            int pos = ptn * 4;
            int cut_x = _p_app.all_ptn[pos] + ofx;
            int cut_y = _p_app.all_ptn[pos + 1] + ofy;
            int cut_w = _p_app.all_ptn[pos + 2] + ofw;
            int cut_h = _p_app.all_ptn[pos + 3] + ofh;
            SprReqSubF (shared_data.all_img[img], x, y, cut_x, cut_y, cut_w, cut_h, 0, 0, zoomx, zoomy, deg, pri, flg, alpha, rgb_alpha);
        }
    }
    /// <summary>
    /// alpha_mode selects the polygon flag: 0 gives 1, 1 gives 2, and any other value gives 3.
    /// </summary>
    private void fillRectHalfAng (int x, int y, int z, int wh, int ht, int color, int ang) {
        if (shared_data.alpha_mode == 0) {
            fillRectPolyAng (x, y, z, wh, ht, color, 1, ang);
        } else {
            if (shared_data.alpha_mode == 1) {
                fillRectPolyAng (x, y, z, wh, ht, color, 2, ang);
            } else {
                fillRectPolyAng (x, y, z, wh, ht, color, 3, ang);
            }
        }
    }
    private void drawRectHalf (int x, int y, int z, int w, int h, int color, int ang) {
        drawRectPolyAng (x, y, z, w, h, color, 1, ang);
    }
    /// <summary>
    /// Outlines a rectangle, rotated by ang degrees around its center when ang is non-zero. Corners
    /// are listed clockwise in screen order so the four edges join up.
    /// </summary>
    private void drawRectPolyAng (int x, int y, int z, int w, int h, int color, int flg, int ang) {
        int[] pts = new int[] {x, y, x + w, y, x + w, y + h, x, y + h};
        if (ang != 0) {
            // Brings the angle into 0 to 359. For example, -90 becomes 270 and 450 becomes 90.
            while (ang >= 360) {
                ang -= 360;
            }
            while (ang < 0) {
                ang += 360;
            }
            // Each corner is rotated in turn through the shared e_pos buffer, always around the
            // unrotated center (x + w/2, y + h/2).
            e_pos[0] = pts[0];
            e_pos[1] = pts[1];
            spr_rotate2 (ang, x + (w >> 1), y + (h >> 1), e_pos);
            pts[0] = e_pos[0];
            pts[1] = e_pos[1];
            e_pos[0] = pts[2];
            e_pos[1] = pts[3];
            spr_rotate2 (ang, x + (w >> 1), y + (h >> 1), e_pos);
            pts[2] = e_pos[0];
            pts[3] = e_pos[1];
            e_pos[0] = pts[4];
            e_pos[1] = pts[5];
            spr_rotate2 (ang, x + (w >> 1), y + (h >> 1), e_pos);
            pts[4] = e_pos[0];
            pts[5] = e_pos[1];
            e_pos[0] = pts[6];
            e_pos[1] = pts[7];
            spr_rotate2 (ang, x + (w >> 1), y + (h >> 1), e_pos);
            pts[6] = e_pos[0];
            pts[7] = e_pos[1];
        }
        drawLinePoly (pts[0], pts[1], pts[2], pts[3], z, color, flg);
        drawLinePoly (pts[2], pts[3], pts[4], pts[5], z, color, flg);
        drawLinePoly (pts[4], pts[5], pts[6], pts[7], z, color, flg);
        drawLinePoly (pts[6], pts[7], pts[0], pts[1], z, color, flg);
    }
    /// <summary>
    /// Fills an arc with the polygon flag taken from alpha_mode, 1 or 2. Any other alpha_mode draws
    /// nothing here.
    /// </summary>
    private void fillCircleHalf (int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
        if (shared_data.alpha_mode == 0) {
            fillCirclePoly (rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        } else {
            if (shared_data.alpha_mode == 1) {
                fillCirclePoly (rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
            }
        }
    }
    /// <summary>
    /// Fills an ellipse by drawing a round rect whose corner size equals the whole box. For
    /// example, center (50, 40) with radii 10 and 5 gives the box (40, 35, 20, 10).
    /// </summary>
    private void _fillCircle (int x, int y, int rx, int ry) {
        fillRoundRect (x - rx, y - ry, rx * 2, ry * 2, rx * 2, ry * 2);
    }
    private void drawCircleHalf (int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
        if (shared_data.alpha_mode == 0) {
            drawCirclePoly (rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        } else {
            if (shared_data.alpha_mode == 1) {
                drawCirclePoly (rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
            }
        }
    }
    /// <summary>
    /// Outline version of _fillCircle, using the same bounding-box conversion.
    /// </summary>
    private void _drawCircle (int x, int y, int rx, int ry) {
        drawRoundRect (x - rx, y - ry, rx * 2, ry * 2, rx * 2, ry * 2);
    }
    private void fillRoundRectHalf (int w, int h, int rw, int rh, int x, int y, int z, int color) {
        fillRoundRectPoly (w, h, rw, rh, x, y, z, color, 1);
    }
    /// <summary>
    /// Fills a rounded rectangle from three strips and four quarter ellipses. Corner sizes larger
    /// than the box are clamped to it. For example, w 100, h 40 and rw = rh = 20 give a top strip
    /// at x+10 of width 80 and height 10, a full-width middle band of height 20 at y+10, and a
    /// bottom strip at y+30.
    /// </summary>
    private void fillRoundRectPoly (int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
        if (rw > w) {
            rw = w;
        }
        if (rh > h) {
            rh = h;
        }
        int half_w = rw / 2;
        int half_h = rh / 2;
        fillRectPoly (x + half_w, y, z, w - rw, half_h, color, flg);
        fillRectPoly (x, y + half_h, z, w, h - rh, color, flg);
        fillRectPoly (x + half_w, y + h - half_h, z, w - rw, half_h, color, flg);
        // The angle ranges pick the quadrant for each corner: 180 to 269 top-left, 270 to 359
        // top-right, 0 to 89 bottom-right and 90 to 179 bottom-left. The bottom centers sit one
        // pixel higher.
        fillCirclePoly (half_w, half_h, x + half_w, y + half_h, z, color, 180, 269, flg);
        fillCirclePoly (half_w, half_h, x + w - half_w, y + half_h, z, color, 270, 359, flg);
        fillCirclePoly (half_w, half_h, x + w - half_w, y + h - half_h - 1, z, color, 0, 89, flg);
        fillCirclePoly (half_w, half_h, x + half_w, y + h - half_h - 1, z, color, 90, 179, flg);
    }
    private void drawRoundRectHalf (int w, int h, int rw, int rh, int x, int y, int z, int color) {
        drawRoundRectPoly (w, h, rw, rh, x, y, z, color, 1);
    }
    /// <summary>
    /// Outline version of fillRoundRectPoly. It draws four straight edges between the corner arcs,
    /// using the same clamping and quadrant angles.
    /// </summary>
    private void drawRoundRectPoly (int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
        if (rw > w) {
            rw = w;
        }
        if (rh > h) {
            rh = h;
        }
        int half_w = rw / 2;
        int half_h = rh / 2;
        drawLinePoly (x + half_w, y, x + w - half_w, y, z, color, flg);
        drawLinePoly (x + w, y + half_h, x + w, y + h - half_h, z, color, flg);
        drawLinePoly (x + w - half_w, y + h, x + half_w, y + h, z, color, flg);
        drawLinePoly (x, y + h - half_h, x, y + half_h, z, color, flg);
        drawCirclePoly (half_w, half_h, x + half_w, y + half_h, z, color, 180, 269, flg);
        drawCirclePoly (half_w, half_h, x + w - half_w, y + half_h, z, color, 270, 359, flg);
        drawCirclePoly (half_w, half_h, x + w - half_w, y + h - half_h - 1, z, color, 0, 89, flg);
        drawCirclePoly (half_w, half_h, x + half_w, y + h - half_h - 1, z, color, 90, 179, flg);
    }
    /// <summary>
    /// In alpha_mode 0 the line is drawn at half alpha with normal blending. Any other mode draws
    /// it fully opaque with additive blending. color is packed as 0xRRGGBB.
    /// </summary>
    private void drawLineHalf (int x, int y, int x2, int y2, int z, int color) {
        if (shared_data.alpha_mode == 0) {
            drawLine ((float) x, (float) y, (float) x2, (float) y2, new UnityEngine.Color ((color >> 16 & 255) / 255f, (color >> 8 & 255) / 255f, (color & 255) / 255f, 0.5f), 1f, Glb.Def.SPR_BLEND_NORMAL);
        } else {
            drawLine ((float) x, (float) y, (float) x2, (float) y2, new UnityEngine.Color ((color >> 16 & 255) / 255f, (color >> 8 & 255) / 255f, (color & 255) / 255f, 1f), 1f, Glb.Def.SPR_BLEND_ADD);
        }
    }
    private void drawRect (float x, float y, float w, float h) {
        if (draw_pos_bai_flg != 0) {
            x *= 2f;
            y *= 2f;
            w *= 2f;
            h *= 2f;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawRoundRect ((int) x, (int) y, (int) w, (int) h, 0, 0);
    }
    /// <summary>
    /// Reads a little-endian 16-bit value: the low byte comes first, and the high byte's top bit
    /// sets the sign of the short.
    /// </summary>
    private short get_s_data_buff (byte[] buff, int pos) {
        return (short) ((buff[pos] & 255) + (buff[pos + 1] << 8));
    }
    /// <summary>
    /// Writes the low two bytes of data, low byte first, the reverse of get_s_data_buff.
    /// </summary>
    private void set_s_data_buff (int data, byte[] buff, int pos) {
        int i = 0;
        for (; i < 2; i++) {
            buff[pos + i] = (byte) (data >> i * 8 & 255);
        }
    }
    /// <summary>
    /// Reads a little-endian 32-bit value from four bytes starting at pos.
    /// </summary>
    private int get_i_data_buff (byte[] buff, int pos) {
        return (buff[pos] & 255) + ((buff[pos + 1] & 255) << 8) | (buff[pos + 2] & 255) << 16 | buff[pos + 3] << 24;
    }
    /// <summary>
    /// Writes data as four bytes, low byte first.
    /// </summary>
    private void set_i_data_buff (int data, byte[] buff, int pos) {
        int i = 0;
        for (; i < 4; i++) {
            buff[pos + i] = (byte) (data >> i * 8 & 255);
        }
    }
    /// <summary>
    /// Converts degrees to radians in double precision, then narrows the result to float.
    /// </summary>
    private float toRadians (float f) {
        return (float) (System.Convert.ToDouble (f) * 3.141592653589793 / 180);
    }
    private int j_abs (int num) {
        if (num < 0) {
            num *= -1;
        }
        return num;
    }
    /// <summary>
    /// Builds the Shift-JIS to Unicode map from the "sjis" file. Tokens are separated by tab, CR or
    /// LF and read as hex, in alternating pairs: a Shift-JIS code, then its Unicode character.
    /// </summary>
    public void sjis_tbl_set () {
        int i;
        int state = 0;
        int size;
        byte[] buff = sysFile.fread_buff ("sjis", out size, true);
        System.Text.StringBuilder sb = new System.Text.StringBuilder ();
        int code = 0;
        char ch = '\0';
        for (i = 0; i < size; i++) {
            if (buff[i] != 9 && buff[i] != 13 && buff[i] != 10) {
                sb.Append ((char) buff[i]);
            } else if (sb.Length > 0) {
                // Runs of separators are skipped because empty tokens are ignored, so a CRLF line
                // end counts as one break.
                if (state == 0) {
                    code = System.Convert.ToInt32 (sb.ToString (), 16);
                    state = 1;
                } else {
                    ch = (char) System.Convert.ToInt32 (sb.ToString (), 16);
                    uni.Add (code, ch);
                    state = 0;
                }
                sb.Length = 0;
            }
        }
        // A last character with no separator after it is still added, paired with the most recent
        // code.
        if (sb.Length > 0) {
            ch = (char) System.Convert.ToInt32 (sb.ToString (), 16);
            uni.Add (code, ch);
        }
    }
    /// <summary>
    /// Decodes length bytes of Shift-JIS from start through the uni map. It stops early at the end
    /// of the buffer. Bytes with no mapping are dropped from the output.
    /// </summary>
    private string sjis_to_unicode (sbyte[] buff, int start, int length) {
        int i;
        int code;
        System.Text.StringBuilder sb = new System.Text.StringBuilder ();
        for (i = 0; i < length && start + i < buff.Length; i++) {
            byte lead = (byte) buff[start + i];
            // A lead byte in 0x80 to 0x9F or 0xE0 to 0xFF starts a two-byte character. The next
            // byte is consumed with it and both count toward length. For example, 0x82 followed by
            // 0xA0 is looked up as 0x82A0.
            if (lead >= 128 && (lead < 160 || lead >= 224)) {
                byte trail = (byte) buff[start + i + 1];
                i++;
                code = lead << 8 | trail;
                if (uni.ContainsKey (code)) {
                    char ch = (char) uni[code];
                    sb.Append (ch);
                }
            } else {
                // Any other byte, including ASCII and the single-byte range 0xA0 to 0xDF, is
                // looked up on its own.
                code = lead;
                if (uni.ContainsKey (code)) {
                    sb.Append (uni[code]);
                }
            }
        }
        return sb.ToString ();
    }
}
