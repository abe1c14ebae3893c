/*
 * Supplies the battle and 2D drawing helpers that the rest of gameSystem calls. ani_link_req and
 * ani_link_req2 walk an animation's effect list, let pos_mov_efe_chk override each effect's
 * position, and pass each effect on to efe_req. Most 2D routines share one coordinate step: they
 * double the values when draw_pos_bai_flg is set, then add shared_data.sys_2d_ofs_x/y before the
 * lower drawing call. Sound routines check switches in sys_save before playing. The srnd family
 * runs xorshift streams whose state lives in the GameLib arrays srnd_x to srnd_w. Save files are
 * written and read whole through FileStream, with up to five attempts before returning -1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public partial class gameSystem
{
    /// <summary>
    /// Overrides the effect position in epos when mov_efe_tbl lists efe_idx. tag is a 1-based
    /// character number: after the decrement, indexes below btl_ply_max are allies and the rest are
    /// enemies. A tag of 0 leaves epos untouched. Only the first matching row is used, and if no
    /// row matches, the caller's position stays as given.
    /// </summary>
    void pos_mov_efe_chk(int efe_idx, int tag, int[] epos)
    {
        if (tag > 0) {
            tag--;

            for (int i = 0, len0 = mov_efe_tbl.Length; i < len0; i++) {
                if (mov_efe_tbl[i][0] == efe_idx) {
                    if (mov_efe_tbl[i][1] == 0) {        // 味方と敵が通常位置であるべきエフェクト
                        if (tag >= gameLibWork.btl_ply_max) {
                            // Mode 0 moves only enemies. The integer division rounds the area down
                            // to the first index of its group of three; for example, area 9 gives
                            // (9 - 4) / 3 * 3 = 3. Positions are multiplied by 100 into the int
                            // units that epos carries.
                            int n0 = (gameLibWork.btl_chr_area[tag] - 4) / 3 * 3;
                            epos[0] = (int)(btl_mon_pos_dat[n0, 0] * 100);
                            epos[1] = (int)(btl_mon_pos_dat[n0, 1] * 100);
                            epos[2] = (int)(btl_mon_pos_dat[n0, 2] * 100);
                        }
                    } else if (mov_efe_tbl[i][1] == 1) { // 敵が列位置あるべきエフェクト
                        if (tag >= gameLibWork.btl_ply_max) {
                            // Mode 1 takes the remainder instead; for example, area 9 gives (9 -
                            // 4) % 3 = 2, so areas 4, 7 and 10 share index 0. Allies in this mode
                            // use their own row of btl_chr_pos_dat.
                            int n0 = (gameLibWork.btl_chr_area[tag] - 4) % 3;
                            epos[0] = (int)(btl_mon_pos_dat[n0, 0] * 100);
                            epos[1] = (int)(btl_mon_pos_dat[n0, 1] * 100);
                            epos[2] = (int)(btl_mon_pos_dat[n0, 2] * 100);
                        } else {
                            epos[0] = (int)(gameLibWork.btl_chr_pos_dat[tag, 0] * 100);
                            epos[1] = (int)(gameLibWork.btl_chr_pos_dat[tag, 1] * 100);
                            epos[2] = (int)(gameLibWork.btl_chr_pos_dat[tag, 2] * 100);
                        }
                    } else if (mov_efe_tbl[i][1] == 2) { // キャンセラの定位置
                        // Mode 2 is one fixed point with y and z at zero, whichever side tag is
                        // on.
                        epos[0] = -530;
                        epos[1] = 0;
                        epos[2] = 0;
                    } else if (mov_efe_tbl[i][1] == 3) { // 味方定位置に対し の
                        if (tag < gameLibWork.btl_ply_max) {
							// Modes 3 and 4 mirror each other. Mode 3 gives -770 to allies and
							// -350 to enemies, and mode 4 gives the reverse.
							epos[0] = -770;
							epos[1] = 0;
							epos[2] = 0;
						} else {
							epos[0] = -350;
							epos[1] = 0;
							epos[2] = 0;
						}
                    } else if (mov_efe_tbl[i][1] == 4) { // 敵定位置に対し の
						if (tag >= gameLibWork.btl_ply_max) {
							epos[0] = -770;
							epos[1] = 0;
							epos[2] = 0;
						} else {
							epos[0] = -350;
							epos[1] = 0;
							epos[2] = 0;
						}
					}
                    // Stops at the first matching row, so any later rows for the same effect are
                    // never read.
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Requests every effect linked to animation ani_no, which is rebased by 5100 to index
    /// anime_link_tbl. Each row holds (effect, wait) pairs and ends with -1 in an effect slot. A
    /// negative effect number marks a single-instance effect, and one at or above 8192 marks magic
    /// or limit. mode is a 1-based actor number, used as the tag for pos_mov_efe_chk and as
    /// btl_req_wait_time[mode - 1], so single-instance entries need a mode of at least 1. Returns
    /// the result of the last efe_req made, or -1 if none was made.
    /// </summary>
    int ani_link_req(int ani_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        int i;
        int ret = -1;
        int efe_no, old_no;
        int[] epos = new int[3];

        int out_mode = mode;

        ani_no -= 5100; // = 0

        // The start index is saved here and put back after every entry, so each efe_req begins
        // from the same index. It is cleared to 0 once the row is done.
        old_no = shared_data.efe_req_idx_start;

        for (i = 0; anime_link_tbl[ani_no][0 + i * 2] != -1; i++)
        {
            efe_no = anime_link_tbl[ani_no][0 + i * 2];    // Effect number
            if (efe_no < 0)
            {
                // The sign only marks a single-instance effect. The absolute value is the number
                // used for the check, the position lookup and the request.
                efe_no *= -1;
            }

            // An entry is processed only when one_draw_efe_chk returns 0. A skipped entry is still
            // counted in effect_data_num.
            if (one_draw_efe_chk(efe_no, anime_link_tbl[ani_no][0 + i * 2 + 1]) == 0)
            {     // Wait setting table
                  // Only one effect can be set
                if (anime_link_tbl[ani_no][0 + i * 2] < 0)
                {
                    // Registering a single-instance effect also clears the actor's request wait.
                    one_draw_efe_no_set(efe_no, anime_link_tbl[ani_no][0 + i * 2 + 1]);
                    gameLibWork.btl_req_wait_time[mode - 1] = 0;
                }

                mode = out_mode;

                // effect position
                epos[0] = x;
                epos[1] = y;
                epos[2] = z;

                // move effect position check
                pos_mov_efe_chk(efe_no, mode, epos);

                // Effect setting
                if (anime_link_tbl[ani_no][0 + i * 2] >= 8192)
                {
                    efe_no = anime_link_tbl[ani_no][0 + i * 2] - 8192;

                    // Magic and limit effects are requested only when the actor is not the first
                    // entry of btl_act_que_tbl.
                    if (mode - 1 != gameLibWork.btl_act_que_tbl[0])
                    {      // Magic / limit when it is not the character who is about to act on the flow strip
                        // A delayed wait is the table wait plus wait * 100 / KEY_DIR_16, negated
                        // before it is passed on.
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, ((anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / KEY_DIR_16) * -1), 0, size, tag, tag2);  // Effect without wait
                    }
                }
                else
                {
                    if (anime_link_tbl[ani_no][1 + i * 2] < 0)
                    {      // WAIT 0 effect
                        // A negative table wait is flipped to positive and the raw wait is added;
                        // for example, a table value of -5 with wait 3 gives 8.
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, anime_link_tbl[ani_no][1 + i * 2] * -1 + wait, 0, size, tag, tag2);
                    }
                    else
                    {// equal to or more than 0
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, ((anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / KEY_DIR_16) * -1), 0, size, tag, tag2);
                    }
                }
            }

            shared_data.efe_req_idx_start = (short)old_no;
            // This counter grows once per table entry, whether or not a request was made.
            shared_data.effect_data_num++;
        }

        shared_data.efe_req_idx_start = 0;

        return (ret);
    }

    /// <summary>
    /// Works like ani_link_req but reads anime_link_tbl2, where entries start at slot 2: the effect
    /// is at 2 + 2i, its wait is at 3 + 2i, and the loop ends at -1 in an effect slot. The delayed
    /// cases pass 1 instead of 0 as the eighth efe_req argument, while the negative-wait case still
    /// passes 0. Returns the last efe_req result, or -1 if none was made.
    /// </summary>
    int ani_link_req2(int ani_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        int i;
        int ret = -1;
        int efe_no, old_no;
        int[] epos = new int[3];

        int out_mode = mode;

        ani_no -= 5100;     // = 0

        old_no = shared_data.efe_req_idx_start;

        for (i = 0; anime_link_tbl2[ani_no][0 + i * 2 + 2] != -1; i++)
        {
            efe_no = anime_link_tbl2[ani_no][0 + i * 2 + 2];     // Effect number

            if (efe_no < 0)
            {
                efe_no *= -1;
            }

            if (one_draw_efe_chk(efe_no, anime_link_tbl2[ani_no][1 + i * 2 + 2]) == 0)
            {     // Wait setting table
                  // Only one effect can be set
                if (anime_link_tbl2[ani_no][0 + i * 2 + 2] < 0)
                {
                    one_draw_efe_no_set(efe_no, anime_link_tbl2[ani_no][1 + i * 2 + 2]);
                    gameLibWork.btl_req_wait_time[mode - 1] = 0;
                }

                mode = out_mode;

                epos[0] = x;
                epos[1] = y;
                epos[2] = z;

                // move effect position check
                pos_mov_efe_chk(efe_no, mode, epos);

                // EFFECT SETTING
                if (anime_link_tbl2[ani_no][0 + i * 2 + 2] >= 8192)
                {
                    efe_no = anime_link_tbl2[ani_no][0 + i * 2 + 2] - 8192;

                    if (mode - 1 != gameLibWork.btl_act_que_tbl[0])
                    { // Skip Magic / Limit Effect on the way
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, ((anime_link_tbl2[ani_no][1 + i * 2 + 2] + wait * 100 / KEY_DIR_16) * -1), 1, size, tag, tag2);
                    } // END IF
                } else {
                    if (anime_link_tbl2[ani_no][1 + i * 2 + 2] < 0)
                    {// WAIT 0 effect
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, anime_link_tbl2[ani_no][1 + i * 2 + 2] * -1 + wait, 0, size, tag, tag2);
                    } else {// equal to or more than 0
                        ret = efe_req(0, efe_no, epos[0], epos[1], epos[2], mode, ((anime_link_tbl2[ani_no][1 + i * 2 + 2] + wait * 100 / KEY_DIR_16) * -1), 1, size, tag, tag2);
                    }
                }
            }

            shared_data.efe_req_idx_start = (short)old_no;

            shared_data.effect_data_num++;
        }

        shared_data.efe_req_idx_start = 0;

        return (ret);
    }


    /// <summary>
    /// Calls efe_particle_set_sub with mode 0 and mo_flg true, so no target character is looked up.
    /// </summary>
    void efe_particle_set(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name)
    {
        efe_particle_set_sub(no, x, y, z, rot_y, x_vec, size, wait, tag, tag2, par_name, 0, true);
    }

    /// <summary>
    /// Spawns particle effect no through the ParticleScript2 component of the scene object named
    /// Particle2. First it stores speed 1, delay wait and the given size in the req_efe_* fields.
    /// When mode is above 0 (a 1-based actor), it also records that actor's position in now_tag_pos
    /// and its object in now_tag_obj.
    /// </summary>
    void efe_particle_set_sub(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name, int mode, bool mo_flg)
    {
        req_efe_speed = 1.0f;      // init
        req_efe_delay = wait;
        req_efe_size  = 1.0f * size;

        if (mode > 0)
        {
            Glb.Wk.game_system.efe_pos_set(gameLibWork, mode - 1, 0);

            // Divides the efe_pos values filled by efe_pos_set by 100; for example, 350 becomes
            // 3.5f.
            now_tag_pos = new Vector3((float)gameLibWork.efe_pos[0] / 100, (float)gameLibWork.efe_pos[1] / 100, (float)gameLibWork.efe_pos[2] / 100);

            if ((mode - 1) < (gameLibWork.btl_ply_max))
            {
                // An ally finds its object through scr_hensu entry 269 + actor index. An enemy
                // counts from KEY_DIR_SC_DN, so the first enemy (mode - 1 == btl_ply_max) uses
                // KEY_DIR_SC_DN itself.
                now_tag_obj = GSYS.cobj_data_obj[0 + gameLibWork.scr_hensu[269 + (mode - 1)]];
            } else {
                now_tag_obj = GSYS.cobj_data_obj[KEY_DIR_SC_DN + (mode - 1) - gameLibWork.btl_ply_max];
            }
        }

        // GameObject.Find searches the scene on every call. If no object is named Particle2, the
        // GetComponent call on null throws.
        var ps_script = (ParticleScript2)GameObject.Find("Particle2").GetComponent("ParticleScript2");

        tag.x = tag.x;
        tag.y = tag.y;
        tag.z = tag.z;
        tag2.x = tag2.x;
        tag2.y = tag2.y;
        tag2.z = tag2.z;

        // D3 pads the number to at least three digits: 7 gives "efe/ef007" and 1234 gives
        // "efe/ef1234". sys_save[KEY_DIR_12] is passed as a float divided by 100.
        ps_script.make_particle2("efe/ef" + string.Format("{0:D3}", no), x, y, z, 1 * size, 1 * size, 1 * size, rot_y, x_vec, tag, tag2, (gameLibWork.sys_save[KEY_DIR_12] / 100.0f), par_name, mode, mo_flg);
    }

    void _setColor(int col)
    {
        setColor(col);
    }

    /// <summary>
    /// Draws the whole texture stored at shared_data.all_img[idx] at (x, y), with a white tint on
    /// all four corners and sprite_hanten_flg passed through. A slot holding -1 draws nothing.
    /// Doubling comes before the offset is added, so the offset is never doubled.
    /// </summary>
    void java__drawImageNum(int idx, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        if (shared_data.all_img[idx] != -1)
        {
            Color color_lu = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            drawImage(shared_data.all_img[idx], x, y, 0, 0, tex_getWidth(shared_data.all_img[idx]), tex_getHeight(shared_data.all_img[idx]), 1f, 1f, 0f, 0, 0, color_lu, color_lu, color_lu, color_lu, 0, shared_data.sprite_hanten_flg);
        }
    }

    void fillRoundRect(int x,int y,int sx,int sy,int aw,int ah) {
    }

    void fillRect(int x1,int y1,int sx,int dankai_sz) {
        __fillRect(x1, y1, sx, dankai_sz);
    }



        /// <summary>
        /// Gets the cosine as sin(90 - ang); for example, 120 becomes -30, then 330, which sin_get
        /// turns into -sin90_tbl[30]. The result is in the same units as sin90_tbl.
        /// </summary>
        int cos_get(int ang)
    {
        ang = 90 - ang;
        if (ang < 0)
        {
            ang += 360;
        }

        return (sin_get(ang));
    }

    /// <summary>
    /// Looks up the sine in sin90_tbl, which covers 0 to 90 degrees. Only one 360 wrap is applied,
    /// so inputs should be within -360 to 719. For example, 270 becomes 90 with sign -1, giving
    /// -sin90_tbl[90], and 150 gives sin90_tbl[30].
    /// </summary>
    int sin_get(int ang)
    {
        int flg = 1;

        if (ang < 0)
        {
            ang += 360;
        } else if (ang >= 360) {
            ang -= 360;
        }

        // The second half of the circle mirrors the first half with the sign flipped.
        if (ang > 180)
        {
            ang -= 180;
            flg = -1;
        }

        if (ang <= 90)
        {
            flg *= sin90_tbl[ang];
        } else if (ang <= 180) {
            // Angles from 91 to 180 are mirrored around 90.
            flg *= sin90_tbl[180 - ang];
        }

        return (flg);
    }

    /// <summary>
    /// A fill of exactly (0, 0, 960, 640) is stretched to the whole screen when a screen offset is
    /// set; for example, screen_ofx 40 moves x to -40 and sets the width to screen_width. Each axis
    /// is handled on its own. The stretching happens before doubling, so stretched sizes are
    /// doubled as well.
    /// </summary>
    void _fillRect(int x,int y,int sx,int sy) {
        if (x==0 && y==0 && sx == 960 && sy == 640) {
            if (screen_ofx != 0) {
                x= -screen_ofx;
                sx = screen_width;
            }
            if (screen_ofy != 0) {
                y = -screen_ofy;
                sy = screen_height;
            }
        }
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
            sx *= 2;
            sy *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        __fillRect(x,y,sx,sy);
    }

    void _drawLine(int sx,int sy,int ex,int ey) {
        drawLine(sx,sy,ex,ey);
    }

    /// <summary>
    /// Reads fname through sysFile.fread_buff and copies at most data_size bytes into data,
    /// starting at sta_idx. Returns the number of bytes copied, or -1 when the read size is 0. For
    /// example, a 100-byte file with data_size 256 copies 100 bytes and returns 100.
    /// </summary>
    int file_read(string fname, sbyte[] data, int sta_idx, int data_size)
    {
		int read_size;
        byte[] file_data_buff = sysFile.fread_buff (fname, out read_size, japan);
        if (read_size == 0)
        {
            return (-1);
        } else {
            if (data_size > read_size)
            {
                data_size = read_size;
            }

            // Buffer.BlockCopy counts in bytes, and an sbyte is one byte, so sta_idx works as an
            // element index. data must have room for sta_idx plus the copied size.
            System.Buffer.BlockCopy((System.Array)file_data_buff, 0, (System.Array)data, (int)sta_idx, (int)data_size);
            file_data_buff = null;

            return (data_size);
        }
    }

    /// <summary>
    /// Draws centered text with the same doubling and offset as drawStringCenter, and always
    /// returns 0.
    /// </summary>
    int _drawStringWidthCenter(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        _drawStringCenter(str, x, y);
        return (0);
    }

    void _drawStringWidth(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawString(str, x, y);
    }


    /// <summary>
    /// Draws the (wx, wy, szx, szy) region of texture tex_idx at (x, y) at scale 1. The destination
    /// is doubled by draw_pos_bai_flg and the source region by draw_cut_bai_flg, independently of
    /// each other. sys_2d_ofs plus offwidth/offheight is added only when mode is nonzero; mode 0
    /// draws at the given coordinates.
    /// </summary>
    void drawAtPointMapBuff_Write(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode) {

        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0)
        {
            wx *= 2;
            wy *= 2;
            szx *= 2;
            szy *= 2;
        }

        if (mode != 0) {
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }

        if (tex_idx != -1)
        {
            Color color_lu = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, 1.0f, 1.0f, 0.0f, 0, 0, color_lu, color_lu, color_lu, color_lu, 0, 0);
        }
    }

    /// <summary>
    /// Works like drawAtPointMapBuff_Write but scales the region to dsx by dsy. The scale is taken
    /// after the source region is doubled, while dsx and dsy are not doubled; for example, szx 16
    /// with draw_cut_bai_flg set becomes 32, and a dsx of 48 gives a scale of 1.5.
    /// </summary>
    void drawAtPointMapBuff_WriteScale(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int dsx, int dsy, int mode) {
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
            float scaleX, scaleY;
            scaleX = scaleY = 1.0f;

            if (szx != dsx || szy != dsy)
            {
                scaleX = (float)dsx / (float)szx;
                scaleY = (float)dsy / (float)szy;
            }

            Color color_lu = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, scaleX, scaleY, 0.0f, 0, 0, color_lu, color_lu, color_lu, color_lu, 0, 0);
        }
    }

    void drawRoundRect(int x, int y, int sx, int sy, int aw, int ah)
    {
        // Outlines the rectangle in shared_data.now_col. drawRoundRectPoly takes the size before
        // the position.
        drawRoundRectPoly(sx, sy, aw, ah, x, y, 0, shared_data.now_col, 1);
    }

    /// <summary>
    /// Fills a flat rectangle through fillRectRGB. flg 1 keeps the three low color bytes and sets
    /// the top byte to 0x80. flg 2 sets the top byte to 0xFF and switches alpha_mode to 1 for the
    /// call, so the fill is additive. Any other flg value draws nothing.
    /// </summary>
    void fillRectPolyAng(int x, int y, int z, int wh, int ht, int color, int flg, int ang)
    {
        if (flg == 1)
        {
            fillRectRGB(x, y, wh, ht, color & 255 & 255 | (color >> 8 & 255 & 255) << 8 | (color >> KEY_DIR_2 & 255 & 255) << KEY_DIR_2 | unchecked((int)0x80000000), 0, 1);
        } else if (flg == 2) {
            // alpha_mode is a shared flag read by fillRectRGB and fillRectGradationRGB, so it must
            // go back to 0 afterwards, or later fills would also blend additively.
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, wh, ht, color & 255 & 255 | (color >> 8 & 255 & 255) << 8 | (color >> KEY_DIR_2 & 255 & 255) << KEY_DIR_2 | unchecked((int)0xFF000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }

    /// <summary>
    /// Uses the same color packing as fillRectPolyAng, with col[0] as the only flat color and
    /// blend_mode in place of flg.
    /// </summary>
    void drawPoly_col(int x, int y, int szx, int szy, int deg, int[] col, int col_cnt, int blend_mode)
    {
        if (blend_mode == 1)
        {
            fillRectRGB(x, y, szx, szy, col[0] & 255 & 255 | (col[0] >> 8 & 255 & 255) << 8 | (col[0] >> KEY_DIR_2 & 255 & 255) << KEY_DIR_2 | unchecked((int)0x80000000), 0, 1);
        } else if (blend_mode == 2) {
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, szx, szy, col[0] & 255 & 255 | (col[0] >> 8 & 255 & 255) << 8 | (col[0] >> KEY_DIR_2 & 255 & 255) << KEY_DIR_2 | unchecked((int)0xFF000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }

    /// <summary>
    /// Fills a triangle from the first six entries of point, read as x, y pairs. No sys_2d_ofs is
    /// added here. blend_mode 1 sets the alpha to KEY_DIR_ANA_ALL / 100, and blend_mode 2 uses
    /// additive blending.
    /// </summary>
    void drawTriangle_col(int[] point, int point_cnt, int deg, int[] col, int col_cnt, int blend_mode)
    {
        int i;
        int alpha_value = 100;
        int blend_value = Glb.Def.SPR_BLEND_NORMAL;

        if (draw_pos_bai_flg != 0)
        {
            // Doubling rewrites the caller's array in place, so passing the same array again
            // doubles it again.
            for (i = 0; i < point_cnt; i++)
            {
                point[i] *= 2;
            }
        }

        if (blend_mode == 1)
        {
            alpha_value = KEY_DIR_ANA_ALL;
        }
        else if (blend_mode == 2)
        {
            blend_value = Glb.Def.SPR_BLEND_ADD;
        }

        // Unpacks col[0] with red taken by shifting KEY_DIR_2, green by shifting 8, and blue from
        // the lowest byte.
        Color color_lt = new Color(((col[0] >> KEY_DIR_2) & 255) / 255.0f, ((col[0] >> 8) & 255) / 255.0f, ((col[0]) & 255) / 255.0f, alpha_value / 100.0f);

        fillTriangle((float)point[0], (float)point[1], (float)point[2], (float)point[3], (float)point[4], (float)point[5], blend_value, color_lt, color_lt, color_lt);
    }

    // Drawing color Basic setting is RGB
    void setColor(int r, int g, int b, int a)
    {
        // Packs the low bytes with b in the lowest byte, g shifted by 8 and r shifted by
        // KEY_DIR_2, the same layout drawTriangle_col unpacks. a is not included.
        setColor((r & 255) << KEY_DIR_2 | (g & 255) << 8 | (b & 255));
    }

    /// <summary>
    /// Counts milliseconds since the app started, not calendar time, so only differences between
    /// two calls mean anything.
    /// </summary>
    public long currentTimeMillis()
    {
        return (long)(Time.realtimeSinceStartup * 1000);
    }

    /// <summary>
    /// Sets the font size and returns the previous one. 999 applies the current size again, and a
    /// negative size is relative; for example, a current size of 24 with size -4 sets 20 and
    /// returns 24, which the caller can pass back to restore it.
    /// </summary>
    int setFont(int fno, int size)
    {
        if (size == 999)
        {
            size = old_font_size;
        } else if (size < 0) {
            size = old_font_size + size;
        }

        int ret = old_font_size;

        old_font_size = size;  // size

        set_font_type2(size);

        return (ret);
    }

    /// <summary>
    /// Mode 0 sets slot 0 and any other mode sets slot 1. The label text is stored, and
    /// c_menu_return gets the index of the first of the KEY_DIR_28 entries that equals msg, using
    /// sftKeyTbl when japan is set and e_sftKeyTbl otherwise. The == operator compares string
    /// contents. If nothing matches, the previous index stays.
    /// </summary>
    void _setSoftLabel(GameLib app, int mode, string msg) {
        if (mode == 0) {
            app.soft_label[0] = msg;

            if (japan) {
                for (int i = 0; i < KEY_DIR_28; i++) {
                    if (msg == sftKeyTbl[i]) {
                        app.c_menu_return[0] = (sbyte)(i);
                        break;
                    }
                }
            } else {
                for (int i = 0; i < KEY_DIR_28; i++) {
                    if (msg == e_sftKeyTbl[i]) {
                        app.c_menu_return[0] = (sbyte)(i);
                        break;
                    }
                }
            }
        } else {
            app.soft_label[1] = msg;

            if (japan) {
                for (int i = 0; i < KEY_DIR_28; i++) {
                    if (msg == sftKeyTbl[i]) {
                        app.c_menu_return[1] = (sbyte)(i);
                        break;
                    }
                }
            } else {
                for (int i = 0; i < KEY_DIR_28; i++) {
                    if ((msg == e_sftKeyTbl[i])) {
                        app.c_menu_return[1] = (sbyte)(i);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays sound no on channel ch only when that channel's switch in sys_save is on and
    /// sys_save[KEY_DIR_6] is zero. The BGM channel uses switch 2, and any other channel uses
    /// KEY_DIR_12.
    /// </summary>
    void snd_req_sub(GameLib app, int no, int ch)
    {
        int m = 2;    // se

        if (ch != Slb.AudioTable.CH_BGM)
        {
            m = KEY_DIR_12; // jngl
        }

        if (((app.sys_save[m] != 0) && (app.sys_save[KEY_DIR_6] == 0)))
        {     // @@Audio Onoff (se)
            Slb.SndDrv.se_req(no, ch);
        }
    }

    /// <summary>
    /// Fills a rectangle with the low 24 bits of col as the color, and passes the byte found by
    /// shifting col by KEY_DIR_10 as the second value. It uses the same full-screen stretch,
    /// doubling and offset as _fillRect. alpha_mode 1 selects additive blending.
    /// </summary>
    public void fillRectRGB(int sx, int sy, int szx, int szy, int col, int pri, int buff_mode)
    {
        if (sx == 0 && sy == 0 && szx == 960 && szy == 640)
        {
            if (screen_ofx != 0)
            {
                sx = -screen_ofx;
                szx = screen_width;
            }
            if (screen_ofy != 0)
            {
                sy = -screen_ofy;
                szy = screen_height;
            }
        }

        if (draw_pos_bai_flg != 0)
        {
            sx *= 2;
            sy *= 2;
            szx *= 2;
            szy *= 2;
        }

        sx += shared_data.sys_2d_ofs_x;
        sy += shared_data.sys_2d_ofs_y;

        if (shared_data.alpha_mode == 1)
        {
            fillRect_halfRGB(sx, sy, szx, szy, (col & 16777215), (col >> KEY_DIR_10 & 255), Glb.Def.SPR_BLEND_ADD);
        }
        else
        {
            fillRect_halfRGB(sx, sy, szx, szy, (col & 16777215), (col >> KEY_DIR_10 & 255), Glb.Def.SPR_BLEND_NORMAL);
        }
    }

    /// <summary>
    /// Fills a gradient from rgb0/alpha0 to rgb1/alpha1 in direction vec. It doubles and offsets
    /// like fillRectRGB but has no full-screen stretch.
    /// </summary>
    void fillRectGradationRGB(int sx, int sy, int szx, int szy, int rgb0, int rgb1, int alpha0, int alpha1, int vec)
    {
        if (draw_pos_bai_flg != 0)
        {
            sx *= 2;
            sy *= 2;
            szx *= 2;
            szy *= 2;
        }

        sx += shared_data.sys_2d_ofs_x;
        sy += shared_data.sys_2d_ofs_y;

        if (shared_data.alpha_mode == 1)
        {
            fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_ADD, vec);
        } else {
            fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_NORMAL, vec);
        }
    }

    void java_string_field_get(string field_name, int static_flg, string data)
    {
	}

    void	snd_stop(GameLib app, int ch)
	{
		// Stops channel ch whatever the audio switches are set to.
		Slb.SndDrv.se_stop(ch);
	}

	// bgm play (app=gameLib, no=Music number)
	void	bgm_req(GameLib app, int no)
	{
		// Music plays only when sys_save[2] is on and the all-audio switch sys_save[KEY_DIR_6] is
		// zero.
		if ((app.sys_save[2] != 0) && (app.sys_save[KEY_DIR_6] == 0)) {		// @@Audio Onoff (bgm)
			Slb.SndDrv.bgm_req(no);
		}
		// bgm_no is recorded even when the music was not played. bgm_stop sets it back to -1.
		shared_data.bgm_no = no;
	}

	void	jingle_play_chk()
	{
		// Forwards to the sound driver's jingle check only when the jingle switch is on and the
		// all-audio switch is zero.
		if ((gameLibWork.sys_save[KEY_DIR_12] != 0)           // @@Audio Onoff (jgl)
			&&
			(gameLibWork.sys_save[KEY_DIR_6] == 0))            // @@Audio Onoff (all)
		{
			Slb.SndDrv.jingle_play_chk();
		}
	}

	void	voi_stop(GameLib app)
	{
    }

    void	voice_req_trans(string name, int no)
    {
    }

    int		boss_voi_tbl_idx_get(int boss_idx)
    {
        return(-1);
    }

    void	voice_req(int no)
    {
    }

    void	btl_voi_all_release()
    {
    }

    void	btl_voi_data_set(GameLib app, int btl_no)
    {
    }

    void _drawString(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        this.drawString(str, x, y);
    }

    void drawStringCenter(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        _drawStringCenter(str, x, y);
    }

    void _drawStringRight(string str, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }

        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        this.drawStringRight(str, x, y);
    }

    /// <summary>
    /// Bit 8 of type turns on a shadow. The text is drawn first in shadow_col, one pixel right and
    /// down, then now_col is restored through __setColor and the text is drawn again. Both passes
    /// are lowered by fonty, which the unshadowed path does not do. The one-pixel offset is added
    /// before _drawStringRight doubles the position, so it becomes two pixels when draw_pos_bai_flg
    /// is set.
    /// </summary>
    void drawStringRight_sub(GameLib app, string str, int x, int y, int type)
    {
        if ((type & 8) != 0) {
            _setColor(app.shadow_col);
            _drawStringRight(str, x + 1, y + 1 + app.fonty);
            __setColor(app, shared_data.now_col);
            _drawStringRight(str, x, y + app.fonty);
        } else {
            _drawStringRight(str, x, y);
        }
    }

    void str_canvas_flush()
    {
    }

    // [SRND]------------------------------------------------------


    int srnd(GameLib app) { // (app=gameLib)
        // Runs one xorshift step on stream 0. t mixes x with x shifted left 11, the words move
        // down (x takes y, y takes z, z takes w), and the new w combines w, shifted w and t. The
        // masks drop the bits that a 32-bit unsigned shift would drop, so the long fields behave
        // as 32-bit state. Returns the low 31 bits, so the result is never negative.
        long t = app.srnd_x[0] ^ (((long)app.srnd_x[0]) << 11 & 0xffffffffL);
        app.srnd_x[0] = app.srnd_y[0];
        app.srnd_y[0] = app.srnd_z[0];
        app.srnd_z[0] = app.srnd_w[0];
        app.srnd_w[0] = app.srnd_w[0] ^ (((long)(app.srnd_w[0])) >> KEY_DIR_5 & 0x1fff) ^ (t ^ (((long)(t)) >> 8 & 0xffffff));
        return (int)(app.srnd_w[0] & 0x7fffffff);
    }

    /// <summary>
    /// Takes the same step as srnd on stream 0 and returns w % max. A max of 0 throws
    /// DivideByZeroException. For example, w 1000 with max 6 gives 4.
    /// </summary>
    int srnd_i(GameLib app, long max)
    {		// (app=gameLib)
        long t = app.srnd_x[0] ^ (((long)app.srnd_x[0]) << 11 & 0xffffffffL);
        app.srnd_x[0] = app.srnd_y[0];
        app.srnd_y[0] = app.srnd_z[0];
        app.srnd_z[0] = app.srnd_w[0];
        app.srnd_w[0] = app.srnd_w[0] ^ (((long)app.srnd_w[0]) >> KEY_DIR_5 & 0x1fff) ^ (t ^ (((long)(t)) >> 8 & 0xffffff));
        return (int)(app.srnd_w[0] % max);
    }

    // Seed setting (app=gameLib,idx=0-9,seed=seed)
    void set_seed(GameLib app, int idx, int seed)
    {
        // An idx beyond the array is ignored and the stream is left unchanged.
        if (idx >= app.srnd_x.Length) {
            return;
        }
        // Derives the four words as a chain: x from seed, y from x, z from y and w from z. Each is
        // multiplied, kept to 32 bits, then offset by 1, 2 or 3. A seed of 0 gives x = 0 and y =
        // 1, because 0 ^ (0 >> n) is 0.
        app.srnd_x[idx] = (1812433253L * (seed ^ (seed >> KEY_DIR_16)) & 0xffffffffL);
        app.srnd_y[idx] = (1812433253L * (app.srnd_x[idx] ^ (app.srnd_x[idx] >> KEY_DIR_16)) & 0xffffffffL) + 1;
        app.srnd_z[idx] = (1812433253L * (app.srnd_y[idx] ^ (app.srnd_y[idx] >> KEY_DIR_16)) & 0xffffffffL) + 2;
        app.srnd_w[idx] = (1812433253L * (app.srnd_z[idx] ^ (app.srnd_z[idx] >> KEY_DIR_16)) & 0xffffffffL) + 3;
    }

    // Seed setting (app=gameLib,idx=0-9,seed=seed)
    void set_seed(GameLib app, int idx, long seed_x, long seed_y, long seed_z, long seed_w)
    {
        // Sets the exact stream state from four words, such as the ones srnd_i writes into
        // sys_save for stream 1.
        if (idx >= app.srnd_x.Length) {
            return;
        }
        app.srnd_x[idx] = seed_x;
        app.srnd_y[idx] = seed_y;
        app.srnd_z[idx] = seed_z;
        app.srnd_w[idx] = seed_w;
    }

    /// <summary>
    /// Advances stream idx by one xorshift step and returns w % max. An idx beyond the array
    /// returns 0 without advancing the stream.
    /// </summary>
    int srnd_i(GameLib app, int idx, long max)
    {     // (app=gameLib, idx = 0-9, max=upper limit value)
        if (idx >= app.srnd_x.Length) {
            return (0);
        }
        long t = app.srnd_x[idx] ^ (((long)app.srnd_x[idx]) << 11 & 0xffffffffL);
        app.srnd_x[idx] = app.srnd_y[idx];
        app.srnd_y[idx] = app.srnd_z[idx];
        app.srnd_z[idx] = app.srnd_w[idx];
        app.srnd_w[idx] = app.srnd_w[idx] ^ (((long)app.srnd_w[idx]) >> KEY_DIR_5 & 0x1fff) ^ (t ^ (((long)(t)) >> 8 & 0xffffff));

        if (idx == 1) {
            // Every draw on stream 1 passes its four state words to bdat_set at sys_save offsets
            // 110, 114, 118 and 122. This keeps sys_save in step with the stream's current state,
            // in the four-word form that the second set_seed takes.
            bdat_set(app, app.sys_save, 110, (int)(app.srnd_x[1] & 0xffffffffL), 4);

            bdat_set(app, app.sys_save, 114, (int)(app.srnd_y[1] & 0xffffffffL), 4);
            bdat_set(app, app.sys_save, 118, (int)(app.srnd_z[1] & 0xffffffffL), 4);
            bdat_set(app, app.sys_save, 122, (int)(app.srnd_w[1] & 0xffffffffL), 4);
        }

        return (int)(app.srnd_w[idx] % max);
    }

    void bgm_stop(GameLib app)
    {
        // Stops the BGM channel and marks that no music is playing.
        Slb.SndDrv.se_stop(Slb.AudioTable.CH_BGM);		// @@Audio
        shared_data.bgm_no = -1;
    }

    int get_str_width(string str)
    {
        return (str_getWidth(str));
    }

    int get_sqrt(GameLib app, long r)
    {     // (app=gameLib,r=long)
        return (get_sqrt(r));
    }

    /// <summary>
    /// Copies size sbytes from sbuf at sofs to dbuf at dofs, front to back. If both are the same
    /// array and the ranges overlap with dofs above sofs, later reads see bytes that were already
    /// overwritten.
    /// </summary>
    void data_move_byte2byte(sbyte[] dbuf, sbyte[] sbuf, int dofs, int sofs, int size)
    {
        int d = dofs;

        for (int s = sofs; s < sofs + size; s++)
        {
            dbuf[d++] = sbuf[s];
        }
    }

    /// <summary>
    /// size counts shorts, and 2 * size bytes are written, low byte first; for example, 0x1234
    /// becomes 0x34, 0x12.
    /// </summary>
    void data_move_short2byte(sbyte[] bbuf, short[] sbuf, int bofs, int sofs, int size)
    {
        int d = bofs;

        for (int s = sofs; s < sofs + size; s++)
        {
            bbuf[d++] = (sbyte)(sbuf[s] & 255);
            bbuf[d++] = (sbyte)((sbuf[s] >> 8) & 255);
        }
    }

    /// <summary>
    /// Reverses data_move_short2byte, but here sofs indexes sbuf and bofs indexes bbuf. C#
    /// evaluates left to right, so the first d++ reads the low byte and the second is multiplied by
    /// SYS_KEY_BUTTON_ON. The &amp; 255 first turns each sbyte into 0 to 255.
    /// </summary>
    void data_move_byte2short(short[] sbuf, sbyte[] bbuf, int sofs, int bofs, int size)
    {
        int d = bofs;

        for (int s = sofs; s < sofs + size; s++)
        {
            sbuf[s] = (short)((bbuf[d++] & 255) + ((bbuf[d++] & 255) * SYS_KEY_BUTTON_ON));
        }
    }

    /// <summary>
    /// Writes the first len bytes of data to mem_path + name, joined with no separator added. A
    /// failure in Write or in Close counts as a failed attempt, and up to five attempts are made.
    /// Returns len, or -1 if every attempt failed. FileMode.OpenOrCreate does not truncate, so if
    /// an existing file is longer, its bytes past len remain.
    /// </summary>
    public int setRecordName(GameLib app, string name, sbyte[] data, int len)
    {
        // Save Data Saved in System Folder
        byte[] buf = new byte[len];
        int ret, flg;

        string file_path = name;

        System.Buffer.BlockCopy((System.Array)data, 0, (System.Array)buf, 0, len);

        for (ret = 0; ret < 5; ret++)
        {
            flg = 0;
            FileStream r_fs = null;

            try {
                r_fs = new FileStream (mem_path + file_path, FileMode.OpenOrCreate, FileAccess.Write);
                r_fs.Write (buf, 0, len);
            }
            catch (Exception e) {
                flg = 1;
            }
            finally {
                try {
                    if (r_fs != null) {
                        r_fs.Close ();
                        r_fs.Dispose ();
                    }
                }
                catch (Exception e) {
                    flg = 1;
                }
            }
            if (flg == 0) {
                break;
            }
        }

        // ret reaches 5 only when all five attempts failed, because a success breaks out earlier.
        if (ret >= 5) {
            return -1;
        }
        return len;
    }

    /// <summary>
    /// Reads the whole file at mem_path + name, with up to five attempts, then copies min(len, file
    /// length) bytes into data. Returns the number copied, or -1 after five failures, for example
    /// when the file does not exist.
    /// </summary>
    public int getRecordName(GameLib app, string name, sbyte[] data, int len)
    {
        byte[] save_data = null;
        int i, ret;
        int read_size, size, readsize;

        string file_path = name;
        FileStream r_fs = null;

        for (i = 0; i < 5; i++)
        {
            readsize = 0;

            try {
                r_fs = new FileStream (mem_path + file_path, FileMode.Open, FileAccess.Read);

                read_size = (int)r_fs.Length;
                if (save_data != null) {
					save_data = null;
                }
                save_data = new byte[read_size];
                size = 0;

                // Read may return fewer bytes than asked for, so the loop keeps advancing size
                // until the whole file length is read.
                while (read_size > 0) {
                    ret = r_fs.Read(save_data, size, read_size);

                    size += ret;
                    read_size -= ret;
                }
            }
            catch (Exception e) {
                readsize = 1;
            }
            finally {
                if (r_fs != null) {
                    r_fs.Close();
                    r_fs.Dispose();
                }
            }
            if (readsize == 0) {
                break;
            }
        }
        if (i >= 5) {
            return -1;
        }
        if (len > save_data.Length) {
            len = save_data.Length;
        }
        System.Buffer.BlockCopy((System.Array)save_data, 0, (System.Array)data, 0, len);

        return len;
    }

    /// <summary>
    /// Works like setRecordName with a fixed name of "savedata" followed by num; for example, num 2
    /// writes mem_path + "savedata2".
    /// </summary>
    int setRecord(GameLib app, int num, sbyte[] data, int len)
    {
        FileStream fs = null;
        byte[] save_data = new byte[len];
        int flg, w_ret;
        string saveFileName = string.Format("savedata{0}", num);

        System.Buffer.BlockCopy((System.Array)data, 0, (System.Array)save_data, 0, len);

        for (flg = 0; flg < 5; flg++) {
            w_ret = 0;

            try {
                fs = new FileStream(mem_path + saveFileName, FileMode.OpenOrCreate, FileAccess.Write);
                fs.Write(save_data, 0, len);
            }
            catch (Exception e) {
                w_ret = 1;
            }
            finally {
                try {
                    if (fs != null) {
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception e) {
                    w_ret = 1;
                }
            }
            if (w_ret == 0) {
                break;
            }
        }
        if (flg >= 5) {
            return -1;
        }
        return len;
    }

    /// <summary>
    /// Works like getRecordName for "savedata" followed by num; for example, a 300-byte file read
    /// with len 512 fills 300 bytes and returns 300.
    /// </summary>
    int getRecord(GameLib app, int num, sbyte[] data, int len)
    {
        FileStream fs = null;
        byte[] save_data = null;
        int flg, r_ret, read_size, size, r_flg;
        string saveFileName = string.Format("savedata{0}", num);

        for (flg = 0; flg < 5; flg++)
        {
            r_flg = 0;

            try {
                fs = new FileStream(mem_path + saveFileName, FileMode.Open, FileAccess.Read);
                read_size = (int)fs.Length;
                if (save_data != null) {
                    save_data = null;
                }
                save_data = new byte[read_size];
                size = 0;

                while (read_size > 0)
                {
                    r_ret = fs.Read(save_data, size, read_size);
                    size += r_ret;
                    read_size -= r_ret;
                }
            }
            catch (Exception e) {
                r_flg = 1;
            }
            finally {
                if (fs != null) {
                    fs.Close();
                    fs.Dispose();
                }
            }
            if (r_flg == 0) {
                break;
            }
        }
        if (flg >= 5) {
            return -1;
        }

        if (len > save_data.Length) {
            len = save_data.Length;
        }
        System.Buffer.BlockCopy((System.Array)save_data, 0, (System.Array)data, 0, (int)len);

        return len;
    }

    int java_get_bar_data(GameLib app, int name, sbyte[] buff, int pack, int ofs)
    {
        return 0;
    }
}
