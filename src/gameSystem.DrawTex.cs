/*
 * Provides 2D drawing helpers plus the start-up and per-frame entry points of the game system. The
 * *Half wrappers turn shared_data.alpha_mode into a flag of 1 to 3 and pass it to *Poly routines.
 * Outlines are built from drawLinePoly segments, filled circles and rounded rectangles from
 * fillTrianglePoly fans and fillRectPoly strips, and gradients from batched _fillRect bands; all
 * colour goes through __setColor, so shared_data.now_col tracks the last colour set. appCanvas
 * must run once before paint, because it resets input, random, save and rendering state and sets
 * _init_flg, which paint checks before calling paint_sub each frame. paint also handles the resume
 * timing fix-up, the pause and end screens, black screen borders and two interstitial ad state
 * machines that share one countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    private void drawTex(GameLib app, int tex_idx, int x, int y, int alpha_flg, int center_flg, int clip_flg)
    {
        // Nothing is drawn for a negative index or a texture whose load flag is false. When
        // centering, half the texture size is subtracted: a 64x32 texture at (100,100) is drawn
        // from (68,84). The scale is the global app.draw_tex_scale.
        if ((tex_idx >= 0) && (app.texture_load_flg[tex_idx]))
        {
            int wid = app._tex_size[tex_idx][0];
            int ht = app._tex_size[tex_idx][1];
            if (center_flg != 0)
            {
                x -= wid / 2;
                y -= ht / 2;
            }
            this.drawTex_base(app, tex_idx, x, y, 0, alpha_flg, 0, 0, wid, ht, app.draw_tex_scale);
            // A clip_flg of 2 skips the flush so several draws can be batched; every other value
            // flushes right after this draw.
            if (clip_flg != 2)
            {
                this.i3d_flush(app);
            }
        }
    }

    private void drawTex_cut(GameLib app, int tex_idx, int x, int y, int alpha_flg, int center_flg, int clip_flg, int[] cut_tbl)
    {
        // cut_tbl holds the source rectangle as {x, y, width, height}. Centering uses the cut size
        // rather than the whole texture, the scale is fixed at 100, and the draw is always
        // flushed.
        if ((tex_idx >= 0) && (app.texture_load_flg[tex_idx]))
        {
            if (center_flg != 0)
            {
                x -= cut_tbl[2] / 2;
                y -= cut_tbl[3] / 2;
            }
            this.drawTex_base(app, tex_idx, x, y, 0, alpha_flg, cut_tbl[0], cut_tbl[1], cut_tbl[2], cut_tbl[3], 100);
            this.i3d_flush(app);
        }
    }

    private void drawTex_base(GameLib app, int tex_idx, int x, int y, int z, int alpha_flg, int cut_x, int cut_y, int cut_wh, int cut_ht, int size)
    {
    }

    private void drawTexHalf(GameLib app, int tex, int x, int y, int z, int w, int h, int tx, int ty, int tw, int th, int ang, int hanten)
    {
        // Maps alpha_mode 0, 1 and any other value to flag 1, 2 and 3. The rotating variant is
        // used whenever either an angle or hanten is nonzero. The other *Half wrappers below use
        // the same mapping.
        if ((ang == 0) && (hanten == 0))
        {
            if (this.shared_data.alpha_mode == 0)
            {
                this.drawTexPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 1);
            }
            else if (this.shared_data.alpha_mode == 1)
            {
                this.drawTexPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 2);
            }
            else
            {
                this.drawTexPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 3);
            }
        }
        else if (this.shared_data.alpha_mode == 0)
        {
            this.drawTexPolyAng(app, tex, x, y, z, w, h, tx, ty, tw, th, 1, ang, hanten);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.drawTexPolyAng(app, tex, x, y, z, w, h, tx, ty, tw, th, 2, ang, hanten);
        }
        else
        {
            this.drawTexPolyAng(app, tex, x, y, z, w, h, tx, ty, tw, th, 3, ang, hanten);
        }
    }

    private void drawTexNorHalf(GameLib app, int tex, int x, int y, int z, int w, int h, int tx, int ty, int tw, int th)
    {
        if (this.shared_data.alpha_mode == 0)
        {
            this.drawTexNorPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 1);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.drawTexNorPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 2);
        }
        else
        {
            this.drawTexNorPoly(app, tex, x, y, z, w, h, tx, ty, tw, th, 3);
        }
    }

    private void drawTexPoly(GameLib app, int tex, int x, int y, int z, int w, int h, int tx, int ty, int tw, int th, int flg)
    {
    }

    private void drawTexPolyAng(GameLib app, int tex, int x, int y, int z, int w, int h, int tx, int ty, int tw, int th, int flg, int ang, int hanten)
    {
    }

    private void drawTexNorPoly(GameLib app, int tex, int x, int y, int z, int w, int h, int tx, int ty, int tw, int th, int flg)
    {
    }

    private void drawRectHalf(GameLib app, int x, int y, int z, int w, int h, int color, int ang)
    {
        if (ang == 0)
        {
            if (this.shared_data.alpha_mode == 0)
            {
                this.drawRectPoly(app, x, y, z, w, h, color, 1);
            }
            else if (this.shared_data.alpha_mode == 1)
            {
                this.drawRectPoly(app, x, y, z, w, h, color, 2);
            }
            else
            {
                this.drawRectPoly(app, x, y, z, w, h, color, 3);
            }
        }
        else if (this.shared_data.alpha_mode == 0)
        {
            this.drawRectPolyAng(app, x, y, z, w, h, color, 1, ang);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.drawRectPolyAng(app, x, y, z, w, h, color, 2, ang);
        }
        else
        {
            this.drawRectPolyAng(app, x, y, z, w, h, color, 3, ang);
        }
    }

    private void drawRectPoly(GameLib app, int x, int y, int z, int w, int h, int color, int flg)
    {
        // Traces the outline clockwise from (x, y) to (x+w, y+h) with four line segments that
        // share their end points.
        this.drawLinePoly(x, y, x + w, y, z, color, flg);
        this.drawLinePoly(x + w, y, x + w, y + h, z, color, flg);
        this.drawLinePoly(x + w, y + h, x, y + h, z, color, flg);
        this.drawLinePoly(x, y + h, x, y, z, color, flg);
    }

    private void drawRectPolyAng(GameLib app, int x, int y, int z, int w, int h, int color, int flg, int ang)
    {
        // Corners in order, with the rectangle extending to y - h. The rotation pivot is the
        // centre (x + w/2, y - h/2), using shifts for the halving.
        int[] pos = new int[] { x, y, x + w, y, x + w, y - h, x, y - h };
        if (ang != 0)
        {
            // The angle is negated and then wrapped into 0..359. For example, 30 becomes 330, and
            // 725 becomes -725, then -365, -5 and finally 355.
            ang *= -1;
            while (ang >= 360)
            {
                ang -= 360;
            }
            while (ang < 0)
            {
                ang += 360;
            }
            // app.e_pos is used as a shared two-slot scratch buffer. Each corner is copied in,
            // rotated by spr_rotate2, and read back before the next corner overwrites it.
            app.e_pos[0] = pos[0];
            app.e_pos[1] = pos[1];
            this.spr_rotate2(ang, x + (w >> 1), y - (h >> 1), app.e_pos);
            pos[0] = app.e_pos[0];
            pos[1] = app.e_pos[1];
            app.e_pos[0] = pos[2];
            app.e_pos[1] = pos[3];
            this.spr_rotate2(ang, x + (w >> 1), y - (h >> 1), app.e_pos);
            pos[2] = app.e_pos[0];
            pos[3] = app.e_pos[1];
            app.e_pos[0] = pos[4];
            app.e_pos[1] = pos[5];
            this.spr_rotate2(ang, x + (w >> 1), y - (h >> 1), app.e_pos);
            pos[4] = app.e_pos[0];
            pos[5] = app.e_pos[1];
            app.e_pos[0] = pos[6];
            app.e_pos[1] = pos[7];
            this.spr_rotate2(ang, x + (w >> 1), y - (h >> 1), app.e_pos);
            pos[6] = app.e_pos[0];
            pos[7] = app.e_pos[1];
        }
        this.drawLinePoly(pos[0], pos[1], pos[2], pos[3], z, color, flg);
        this.drawLinePoly(pos[2], pos[3], pos[4], pos[5], z, color, flg);
        this.drawLinePoly(pos[4], pos[5], pos[6], pos[7], z, color, flg);
        this.drawLinePoly(pos[6], pos[7], pos[0], pos[1], z, color, flg);
    }

    private void drawLineHalf(GameLib app, int x, int y, int x2, int y2, int z, int color)
    {
        if (this.shared_data.alpha_mode == 0)
        {
            this.drawLinePoly(x, y, x2, y2, z, color, 1);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.drawLinePoly(x, y, x2, y2, z, color, 2);
        }
        else
        {
            this.drawLinePoly(x, y, x2, y2, z, color, 3);
        }
    }

    private void drawLinePoly(int x, int y, int x2, int y2, int z, int color, int flg)
    {
        // Splits a packed 0xRRGGBB colour into its three byte components. For example, 0xFF8000
        // gives 255, 128 and 0.
        this.setColor((color >> 16) & 0xff, (color >> 8) & 0xff, color & 0xff, 0);
        this._drawLine(x, y, x2, y2);
    }

    private void drawCircleHalf(GameLib app, int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max)
    {
        if (this.shared_data.alpha_mode == 0)
        {
            this.drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
        }
        else
        {
            this.drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 3);
        }
    }

    private void drawCirclePoly(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
    {
        // The loop includes angle_max, and each segment runs to angle + KEY_DIR_4, so the last
        // segment can reach past angle_max by one step. If fast_angle is greater than angle_max,
        // nothing is drawn. The cos_get and sin_get results are scaled by the radius and divided
        // by 65536, which treats them as 16.16 fixed-point values.
        for (int angle = fast_angle; angle <= angle_max; angle += KEY_DIR_4)
        {
            int angle_next = angle + KEY_DIR_4;
            int oposx_p = (int)((this.cos_get(angle) * rx) / 65536L);
            int oposy_p = (int)((this.sin_get(angle) * ry) / 65536L);
            int oposx_p2 = (int)((this.cos_get(angle_next) * rx) / 65536L);
            int oposy_p2 = (int)((this.sin_get(angle_next) * ry) / 65536L);
            this.drawLinePoly(oposx_p + cen_x, oposy_p + cen_y, oposx_p2 + cen_x, oposy_p2 + cen_y, z, color, flg);
        }
    }

    private void fillCircleHalf(GameLib app, int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max)
    {
        if (this.shared_data.alpha_mode == 0)
        {
            this.fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        }
        else if (this.shared_data.alpha_mode == 1)
        {
            this.fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
        }
        else
        {
            this.fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 3);
        }
    }

    private void fillCirclePoly(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
    {
        for (int angle = fast_angle; angle <= angle_max; angle += KEY_DIR_4)
        {
            int angle_next = angle + KEY_DIR_4;
            int oposx_p = (int)((this.cos_get(angle) * rx) / 65536L);
            int oposy_p = (int)((this.sin_get(angle) * ry) / 65536L);
            int oposx_p2 = (int)((this.cos_get(angle_next) * rx) / 65536L);
            int oposy_p2 = (int)((this.sin_get(angle_next) * ry) / 65536L);
            // Each step fills the triangle (point at angle, point at next angle, centre), so the
            // slices form a fan that covers the sector.
            this.fillTrianglePoly(oposx_p + cen_x, oposy_p + cen_y, oposx_p2 + cen_x, oposy_p2 + cen_y, cen_x, cen_y, z, color, flg);
        }
    }

    private void fillCirclePoly2(int rx, int ry, int cen_x, int cen_y, int z, int col, int col2, float fast_angle, float angle_max, int flg)
    {
        float stp;
        int oposx_p;
        int oposy_p;
        int oposx_p2;
        int oposy_p2;
        int red = (col >> 0x10) & 0xff;
        int grn = (col >> 8) & 0xff;
        int blu = col & 0xff;
        int red2 = (col2 >> 0x10) & 0xff;
        int grn2 = (col2 >> 8) & 0xff;
        int blu2 = col2 & 0xff;
        // Both ends of the range are shifted back by 90 before use. The span is then cut into 20
        // equal float steps. The angles are truncated to int only when they are passed to cos_get
        // and sin_get.
        fast_angle -= 90f;
        angle_max -= 90f;
        stp = (angle_max - fast_angle) / 20f;
        int s = 0;
        for (float angle = fast_angle; (angle <= angle_max) && (stp > 0f); angle += stp)
        {
            int red_b;
            int grn_b;
            int blu_b;
            float angle_next = angle + stp;
            // Clamps the last slice so it ends exactly at angle_max and does not overshoot like
            // the integer version does.
            if (angle_next > angle_max)
            {
                angle_next = angle_max;
            }
            // Each slice's colour moves from col toward col2 by s / KEY_DIR_6, where s counts the
            // slices drawn so far. Each channel is interpolated separately and then packed again
            // as 0xRRGGBB.
            red_b = red + (((red2 - red) * s) / KEY_DIR_6);
            grn_b = grn + (((grn2 - grn) * s) / KEY_DIR_6);
            blu_b = blu + (((blu2 - blu) * s) / KEY_DIR_6);
            oposx_p = (int)((this.cos_get((int)angle) * rx) / 65536L);
            oposy_p = (int)((this.sin_get((int)angle) * ry) / 65536L);
            oposx_p2 = (int)((this.cos_get((int)angle_next) * rx) / 65536L);
            oposy_p2 = (int)((this.sin_get((int)angle_next) * ry) / 65536L);
            this.fillTrianglePoly(oposx_p + cen_x, oposy_p + cen_y, oposx_p2 + cen_x, oposy_p2 + cen_y, cen_x, cen_y, z, (((red_b << 0x10) + (grn_b << 8)) + blu_b), flg);
            s += 1;
        }
    }

    private void fillRoundRectPoly(GameLib app, int w, int h, int rw, int rh, int x, int y, int z, int color, int flg)
    {
        // Clamps the corner size to the rectangle size, so the straight spans w - rw and h - rh
        // can never be negative.
        if (rw > w)
        {
            rw = w;
        }
        if (rh > h)
        {
            rh = h;
        }
        // For example, w=100, h=40 and rw=rh=20 give rw2=rh2=10. That produces a top strip 80x10
        // at (x+10, y), a full-width middle 100x20 at y+10, and a bottom strip 80x10 at y+30.
        int rw2 = rw / 2;
        int rh2 = rh / 2;
        this.fillRectPoly(x + rw2, y, z, w - rw, rh2, color, flg);
        this.fillRectPoly(x, y + rh2, z, w, h - rh, color, flg);
        this.fillRectPoly(x + rw2, (y + h) - rh2, z, w - rw, rh2, color, flg);
        // Each corner is a quarter-ellipse fan with radii rw2 and rh2, covering 90-degree ranges
        // that start at 180, 270, 0 and 90. The two bottom centres sit one pixel higher than the
        // strip edge.
        this.fillCirclePoly(rw2, rh2, x + rw2, y + rh2, z, color, 180, 0x10d, flg);
        this.fillCirclePoly(rw2, rh2, (x + w) - rw2, y + rh2, z, color, 270, 0x167, flg);
        this.fillCirclePoly(rw2, rh2, (x + w) - rw2, ((y + h) - rh2) - 1, z, color, 0, 0x59, flg);
        this.fillCirclePoly(rw2, rh2, x + rw2, ((y + h) - rh2) - 1, z, color, 90, 0xb3, flg);
    }

    private void i3d_flush(GameLib app)
    {
    }

    private void __setColor(GameLib app, int col)
    {
        _setColor(col);
        // Records the colour so other code can read back the current drawing colour from
        // shared_data.
        this.shared_data.now_col = col;
    }

    private void setHutiColor(GameLib app, int col)
    {
        app.huti_col = col;
    }

    private void setShadowColor(GameLib app, int col)
    {
        app.shadow_col = col;
    }

    private void gradation(GameLib app, int x, int y, int w, int h, int col, int col2)
    {
        // Draws a gradient from top to bottom, computing the colour of each row with integer
        // interpolation over h - 1 steps, so the first row is col and the last row is col2.
        int red = (col >> 0x10) & 0xff;
        int grn = (col >> 8) & 0xff;
        int blu = col & 0xff;
        int red2 = (col2 >> 0x10) & 0xff;
        int grn2 = (col2 >> 8) & 0xff;
        int blu2 = col2 & 0xff;
        int c = -1;
        int drw_y = 0;
        int drw_h = 0;
        int step_cnt = 0;
        int b3 = 0;
        int b2 = 0;
        int b = 0;
        for (int i = 0; i < h; i++)
        {
            b = red + (((red2 - red) * i) / (h - 1));
            b2 = grn + (((grn2 - grn) * i) / (h - 1));
            b3 = blu + (((blu2 - blu) * i) / (h - 1));
            drw_h++;
            // Rows are batched to save fill calls. The first colour change only bumps step_cnt,
            // and the next change flushes the run in the colour held just before it. For example,
            // with h=5 and red going 0 to 4, rows 0..1 get red 0, rows 2..3 get red 2, and row 4
            // gets red 4.
            if (c != (((b << 0x10) + (b2 << 8)) + b3))
            {
                if (step_cnt >= 1)
                {
                    if (c != -1)
                    {
                        this.__setColor(app, c);
                        this._fillRect(x, y + drw_y, w, drw_h);
                    }
                    else
                    {
                        this.__setColor(app, ((b << 0x10) + (b2 << 8)) + b3);
                        this._drawLine(x, y, (x + w) - 1, y);
                    }
                    // The row that caused the flush is already included in drw_h, so the next band
                    // starts on the row after it.
                    drw_y = i + 1;
                    drw_h = 0;
                    step_cnt = 0;
                }
                else
                {
                    step_cnt++;
                }
            }
            c = ((b << 0x10) + (b2 << 8)) + b3;
        }
        // Fills any rows left after the last flush with the colour of the final row.
        if (drw_h != 0)
        {
            this.__setColor(app, ((b << 0x10) + (b2 << 8)) + b3);
            this._fillRect(x, y + drw_y, w, drw_h);
        }
    }

    private void gradationV(GameLib app, int x, int y, int w, int h, int col, int col2)
    {
        // Mirrors gradation but steps across columns, so colours change from left to right over w
        // - 1 steps and each band spans the full height h.
        int red = (col >> 0x10) & 0xff;
        int grn = (col >> 8) & 0xff;
        int blu = col & 0xff;
        int red2 = (col2 >> 0x10) & 0xff;
        int grn2 = (col2 >> 8) & 0xff;
        int blu2 = col2 & 0xff;
        int c = -1;
        int drw_x = 0;
        int drw_w = 0;
        int step_cnt = 0;
        int b3 = 0;
        int b2 = 0;
        int b = 0;
        for (int i = 0; i < w; i++)
        {
            b = red + (((red2 - red) * i) / (w - 1));
            b2 = grn + (((grn2 - grn) * i) / (w - 1));
            b3 = blu + (((blu2 - blu) * i) / (w - 1));
            drw_w++;
            if (c != (((b << 0x10) + (b2 << 8)) + b3))
            {
                if (step_cnt >= 1)
                {
                    if (c != -1)
                    {
                        this.__setColor(app, c);
                        this._fillRect(x + drw_x, y, drw_w, h);
                    }
                    else
                    {
                        this.__setColor(app, ((b << 0x10) + (b2 << 8)) + b3);
                        this._drawLine(x, y, x, (y + h) - 1);
                    }
                    drw_x = i + 1;
                    drw_w = 0;
                    step_cnt = 0;
                }
                else
                {
                    step_cnt++;
                }
            }
            c = ((b << 0x10) + (b2 << 8)) + b3;
        }
        if (drw_w != 0)
        {
            this.__setColor(app, ((b << 0x10) + (b2 << 8)) + b3);
            this._fillRect(x + drw_x, y, drw_w, h);
        }
    }

    private void draw_ptn_key2(GameLib app, string str, int x, int y, int key, int idx, int csr, int sel)
    {
        // Both variants draw a fixed 248x78 panel. draw_ptn_key always passes sel as 0, so it
        // never shows the selected style.
        this.draw_ptn_key_sub(app, str, x, y, 248, 0x4e, key, idx, csr, sel);
    }

    private void draw_ptn_key(GameLib app, string str, int x, int y, int key, int idx, int csr)
    {
        this.draw_ptn_key_sub(app, str, x, y, 248, 0x4e, key, idx, csr, 0);
    }

    private void draw_ptn_key_sub(GameLib app, string str, int x, int y, int w, int h, int key, int idx, int csr, int sel)
    {
        int wnd_type;
        int wnd_col;
        int alp = 100;
        this.__setColor(app, 0xffffff);
        this.setShadowColor(app, 0);
        if (this.icade_active && ((this.icade_active && (csr == idx)) && (app.sys_save[KEY_DIR_17] != 0)))
        {
            alp = this.icade_col_par_get();
        }
        // Default window style. The highlighted style (0x4008, colour 4, yellow text) is used only
        // when the cursor is on this entry and sys_save[KEY_DIR_17] is nonzero.
        wnd_type = 8;
        wnd_col = 0;
        if ((csr == idx) && (app.sys_save[KEY_DIR_17] != 0))
        {
            wnd_type = 0x4008;
            wnd_col = 4;
            this.__setColor(app, 0xffff00);
        }
        // A nonzero sel ORs 0x8000 into the style. Its grey text overrides the yellow because the
        // colour is set later.
        if (sel != 0)
        {
            wnd_type |= 0x8000;
            this.__setColor(app, 0xb4b4b4);
        }
        this.window_draw(app, x, y, w, h, wnd_type, wnd_col, alp);
        // The label uses font KEY_DIR_18, centred horizontally at x + w/2, and font KEY_DIR_10 is
        // restored afterwards so later text is not affected.
        this.setFont(0, KEY_DIR_18);
        this.drawString_sub(app, str, x + (w / 2), ((y + KEY_DIR_2) + 2) + 4, 9, KEY_DIR_12);
        this.setFont(0, KEY_DIR_10);
        // Tags the request with idx just before registering key over the whole panel rectangle, so
        // the touch area matches the drawn window.
        this.sys_key_req_num_tag(idx, 1);
        this.sys_key_req(key, x, y, w, h, 1, 2);
    }

    public void appCanvas(GameLib app)
    {
        // Clears the init flag before resetting memory; _init_flg is only set to 1 further down.
        // Until then, paint draws nothing when there is no error.
        app.init_flg = 0;
        this.app_mem_init(app);
        this.gctrl_mem_init(app);
        app.offWidth = app._offwidth;
        app.offHeight = app._offheight;
        app.sftKeyChg = -1;
        app.sftKeyNum = 0;
        this._setSoftLabel(app, 0, string.Empty);
        app.sftKeyChg2 = -1;
        app.sftKeyNum2 = 0;
        this._setSoftLabel(app, 1, string.Empty);
        // Clears every joystick and pad state field in one chained assignment, so no input from
        // before start-up survives.
        app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyPad = 0L;
        app.key_stat = 0;
        app.srnd_num = 13L;

        // Random slot 0 gets a fixed starting state. Slot 1 is seeded from the current millisecond
        // plus one, which gives 1..1000 and so is never zero.
        app.srnd_x[0] = 123456789L;
        app.srnd_y[0] = 362436069L;
        app.srnd_z[0] = 521288629L;
        app.srnd_w[0] = 88675123L;
        this.set_seed(app, 1, ((int)DateTime.Now.Millisecond) + 1);

        app.sysTim = 0;
        app.gamPha = 0;
        app.gamMod = 0;
        app.errNum = 0;
        app.datIni = 0;
        app.fonty = 0;
        app.fontHeight = KEY_DIR_1;
        app.get_res_mode = 0;
        app.get_res_mode_idx = 0;
        this.setHutiColor(app, 0);
        this.setFont(0, KEY_DIR_10);
        app.scrn_width = app.width;
        app.scrn_height = app.height;
        app.trans_mode = 0;
        app.nearest_mode = 0;
        app.color_kye_mode = 1;
        app.sync_time = 90;
        app.cut_cancel_flg = 0;
        for (int i = 0; i < 0x3a; i++)
        {
            app.img_type_tbl[i] = 0;
        }
        app.intFlg = app._intEve = false;
        // Zeroes the save slots below SYS_KEY_BUTTON_ON before writing the default values, so any
        // slot not listed here starts at 0.
        for (int i = 0; i < SYS_KEY_BUTTON_ON; i++)
        {
            app.sys_save[i] = 0;
        }
        app.sys_save[2] = KEY_DIR_26;
        app.sys_save[KEY_DIR_12] = 60;
        app.sys_save[KEY_DIR_13] = 0;
        app.sys_save[4] = 0;
        app.sys_save[3] = 1;
        app.sys_save[6] = 1;
        app.sys_save[KEY_DIR_5] = 0;
        app.sys_save[KEY_DIR_6] = 0;
        app.sys_save[KEY_DIR_7] = 1;
        app.sys_save[KEY_DIR_8] = 1;
        app.sys_save[KEY_DIR_9] = 0;
        app.sys_save[KEY_DIR_10] = 0;
        app.sys_save[KEY_DIR_11] = 1;
        app.sys_save[KEY_DIR_15] = 1;
        app.sys_save[KEY_DIR_30] = 100;
        app.sys_save[KEY_DIR_MENU] = 1;
        app.sys_save[KEY_DIR_23] = 1;
        app.sys_save[KEY_DIR_ANA_ALL4] = 0;
        app.sys_save[KEY_SENSOR_INIT] = 2;
        app.sys_save[KEY_DIR_ALL] = 1;
        app.sys_save[KEY_DIR_MAX] = 1;
        app.sys_save[0x3d] = 1;
        app.sys_save[0x41] = 1;
        // Stores slot 1 of the random state as four 4-byte values at offsets 110, 114, 118 and
        // 122. This only works after set_seed has run, and the int cast keeps the low 32 bits of
        // each long.
        this.bdat_set(app, app.sys_save, 110, (int)(app.srnd_x[1] & -1), 4);
        this.bdat_set(app, app.sys_save, 0x72, (int)(app.srnd_y[1] & -1), 4);
        this.bdat_set(app, app.sys_save, 0x76, (int)(app.srnd_z[1] & -1), 4);
        this.bdat_set(app, app.sys_save, 0x7a, (int)(app.srnd_w[1] & -1), 4);
        app.sys_save[0x48] = 1;
        this.icade_btn_data_init();
        app._init_flg = 1;
        app.item_chk_cnt = 1;
        app.map_reload_flg = 0;
        app.draw_tex_scale = 100;
        app.enco_chk_flg = 0;
				app.keep_data_chk_start = 0;
				app.gage_disp_flg = 0;
				app.map_op_del_flg = false;
        app.gamPhaMem = 0;
        app.draw_req_alpha = 100;
        this.kakin_point_henkou = false;
        // Marks every image slot as unloaded (-1) with a load type of 0.
        for (int i = 0; i < SYS_KEY_BUTTON_ON; i++)
        {
            this.shared_data.all_img[i] = -1;
            this.img_load_type[i] = 0;
        }
        this.font_init();
        app.shadow_use_flg = false;
        // Requires a scene object named exactly "Directional light" that has a Light component.
        // When hard_shadow_chk(0) returns 0, that light's shadows are turned off and its intensity
        // is set to zero.
        app.light_obj = GameObject.Find("Directional light");
        app.d_light = app.light_obj.GetComponent<Light>();
        if (this.hard_shadow_chk(0) == 0)
        {
            app.d_light.shadows = LightShadows.None;
            app.d_light.intensity = 0f;
            app.shadow_use_flg = false;
        }
        app.efe_end_next_pha = 0;
        // Fills the seven player names from the Japanese or the other name table, depending on the
        // japan flag.
        for (int j = 0; j < 7; j++)
        {
            if (japan)
            {
                app.ply_name_tbl[j] = chr_name_tbl[j];
            }
            else
            {
                app.ply_name_tbl[j] = e_chr_name_tbl[j];
            }
        }
        this.movie_loop_cnt = 0f;
        this.back_draw_cnt = 0;
        this.menu_stat_img_set_flg = 0;
        // The sdcard path, memory path and package name are read between exe_plugin_init and
        // exe_plugin_end.
        Binding.exe_plugin_init();
        this.sdcard_path = Binding.sdcard_path;
        this.mem_path = Binding.mem_path;
        this.pack_name = Binding.package_name;
        Binding.exe_plugin_end();
        this.g2d_init(this.screen_width, this.screen_height);
        this.ios_flg = 0;
        this.otoiawase_wait = 0;
        this.news_window_init();
        this.game_center_ctrl_init(app);
        this.analytics_init();
				// Caches and requests an interstitial up front. The banner is requested and then
				// hidden straight away, so it is loaded but not shown at start-up.
				ChartboostMain.GetInstance().cb_cache_interstitial();
				ChartboostMain.GetInstance().RequestInterstitial();
        ChartboostMain.GetInstance().RequestBanner(0);
        ChartboostMain.GetInstance().HideBanner();
    }

    public void paint(GameLib app)
    {
        // On the first frame after a suspend, startGameTime is moved forward by the length of the
        // suspension. For example, start 200, suspended at 1000 and resumed at 1500 gives 700. A
        // negative gap counts as 0, and if the sum overflows it falls back to the old start or the
        // current time. Buffered keys and all joystick state are cleared so no input from before
        // the suspend is acted on.
        if ((app.startGameTime != 0L) && (app.suspendTime != 0L))
        {
            long a = this.currentTimeMillis();
            a -= app.suspendTime;
            if (a < 0L)
            {
                a = 0L;
            }
            a += app.startGameTime;
            if (a < 0L)
            {
                a = app.startGameTime;
                if (a < 0L)
                {
                    a = this.currentTimeMillis();
                }
            }
            app.startGameTime = a;
            app.suspendTime = 0L;
            this.key_buf_clear();
            app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = 0L;
        }
        // When game_end_flg is above 1, each frame only blacks out the 960x640 area and draws the
        // end dialog. The value 1 is turned into 2 further down, so the frame after that takes
        // this path.
        if (app.game_end_flg > 1)
        {
            this.__setColor(app, 0);
            this._fillRect(0, 0, 960, 640);
            this.req_flush(1);
            this.g2d_req_init(this.layer_zoom[this.cam_layer]);
            this.draw_end_dialog(app);
            return;
        }
        // Handles the first frame after a pause, when there is no error: the map is marked for
        // redraw, input waits 5 frames, and pause BGM is flagged if gamPha is 10. If a return to
        // title, a gauge or a dialog is pending, the frame draws nothing; ret_title is then set to
        // 2. Otherwise the screen is blacked out.
        if ((this.shared_data.err_code == 0) && (app.Pause_flg != 0))
        {
            app.map_rewrite_flg = 1;
            app.joy_wait = 5L;
            app.Pause_flg = 0;
            if (app.gamPha == 10)
            {
                app.pause_bgm_flg = 1;
            }
            this.vib_time_set(app, 99);
            if ((app.ret_title != 0) || (app.draw_gage_flg != 0) || (app.dialogFlg != 0))
            {
                if (app.ret_title != 0)
                {
                    app.ret_title = 2;
                }
                return;
            }
            this.__setColor(app, 0);
            this._fillRect(0, 0, 960, 640);
            return;
        }
        if ((this.shared_data.err_code == 0) && (app._init_flg == 0))
        {
            return;
        }
        if (this.shared_data.err_code == 0)
        {
            // The loading gauge takes precedence only when no dialog is open. paint_sub_flg stays
            // at 1 while paint_sub runs, so a nested paint call cannot enter it again.
            if ((app.dialogFlg == 0) && (app.draw_gage_flg != 0))
            {
                this.draw_gage(app, app.draw_gage_len);
            }
            else if (app.paint_sub_flg == 0)
            {
                app.paint_sub_flg = 1;
                this.paint_sub(app);
                app.paint_sub_flg = 0;
            }
        }
        else
        {
            app.not_flip_cnt = 0;
            this._paint_err(app);
        }
        if (app.game_end_flg == 1)
        {
            this.fillRectRGB(0, 0, 960, 640, -2147483648, 0, 1);
            app.game_end_flg = 2;
        }
        // Clipping is turned off so the four black strips, each about 10 pixels thick, can be
        // drawn just outside the 960x640 area to cover the screen_ofx and screen_ofy margins.
        // Clipping is turned back on afterwards.
        this.clip_enable_flg = false;
        this.__setColor(app, 0);
        this._fillRect(-this.screen_ofx - 10, -this.screen_ofy - 10, this.screen_width + KEY_DIR_6, 10);
        this._fillRect(-this.screen_ofx - 10, 640 + this.screen_ofy, this.screen_width + KEY_DIR_6, 10);
        this._fillRect(-this.screen_ofx - 10, -this.screen_ofy, 11, this.screen_height);
        this._fillRect(960 + this.screen_ofx, -this.screen_ofy, 10, this.screen_height);
        this.clip_enable_flg = true;
        // Interstitial state machine. State 1 waits for the shared countdown and then either
        // requests the ad (moving to 2) or, with no network, moves to 9999. State 2 keeps calling
        // ShowInterstitial while the ad status is 1 and returns to 0 otherwise. State 9999 draws a
        // full-screen fallback image and touch area until show_interstitial_end_flg is set.
        if (this.admob_show_interstitial_flg != 0)
        {
            if (this.interstitial_request_wait > 0)
            {
                this.interstitial_request_wait--;
            }
            else if (this.admob_show_interstitial_flg == 1)
            {
                if (this.network_act_chk(0))
                {
                    ChartboostMain.GetInstance().ShowReqInterstitial();
                    this.admob_show_interstitial_flg = 2;
                }
                else
                {
                    this.admob_show_interstitial_flg = 9999;
                }
            }
            else if (this.admob_show_interstitial_flg == 2)
            {
                if (ChartboostMain.GetInstance().get_ad_interstitial_stat() != 1)
                {
                    this.admob_show_interstitial_flg = 0;
                }
                else
                {
                    ChartboostMain.GetInstance().ShowInterstitial();
                }
            }
            else if (this.admob_show_interstitial_flg == 9999)
            {
                this.SprReqSubF(this.shared_data.all_img[KEY_DIR_24], -88, -64, -1, -1, -1, -1, 0, 0, 1.109375f, 1.5f, 0, -1, 0, 100, 100);
                this.sys_key_req(KEY_DIR_31, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
                if (this.show_interstitial_end_flg != 0)
                {
                    this.admob_show_interstitial_flg = 0;
                    this.show_interstitial_end_flg = 0;
                }
            }
        }
        // Chartboost version of the same machine, decrementing the same interstitial_request_wait
        // counter. In state 2 it only waits until get_cb_interstitial_stat is no longer 1 and then
        // returns to 0.
        if (this.cb_show_interstitial_flg != 0)
        {
            if (this.interstitial_request_wait > 0)
            {
                this.interstitial_request_wait--;
            }
            else if (this.cb_show_interstitial_flg == 1)
            {
                if (this.network_act_chk(0))
                {
                    ChartboostMain.GetInstance().cb_show_interstitial();
                    this.cb_show_interstitial_flg = 2;
                }
                else
                {
                    this.cb_show_interstitial_flg = 9999;
                }
            }
            else if (this.cb_show_interstitial_flg == 9999)
            {
                this.SprReqSubF(this.shared_data.all_img[KEY_DIR_24], -88, -64, -1, -1, -1, -1, 0, 0, 1.109375f, 1.5f, 0, -1, 0, 100, 100);
                this.sys_key_req(KEY_DIR_31, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
                if (this.show_interstitial_end_flg != 0)
                {
                    this.cb_show_interstitial_flg = 0;
                    this.show_interstitial_end_flg = 0;
                }
            }
            else if (ChartboostMain.GetInstance().get_cb_interstitial_stat() != 1)
            {
                this.cb_show_interstitial_flg = 0;
            }
        }
        this.ad_banner_show(app);
    }
}
