public partial class gameSystem
{
  /// <summary>
  /// Sums the width of each character taken from the first entry of tex_font_res that has it, then
  /// scales by font_size/31 and rounds to nearest. For example, glyph widths totalling 62 with
  /// font_size 15 give 62*15/31 = 30. Characters found in neither font add nothing to the width.
  /// </summary>
  private int str_getWidth(string str)
  {
    int index;
    float num1 = (float) this.font_size / 31f;
    float num2 = 0.0f;
    for (index = 0; index < str.Length; ++index)
    {
      // While font_render_flg is 0, each character is first requested into font 0's texture so
      // that GetCharacterInfo can find it. The second font never gets this request.
      if ((int) this.font_render_flg == 0)
        this.tex_font_res[0].RequestCharactersInTexture(str.Substring(index, 1));
      for (int index1 = 0; index1 < 2; ++index1)
      {
        UnityEngine.CharacterInfo ch;
        if (this.tex_font_res[index1].GetCharacterInfo(str[index], out ch))
        {
          num2 += (float) ch.width;
          break;
        }
      }
    }
    return (int) (num2 * num1 + 0.5f);
  }

  /// <summary>
  /// Scales the base height 31 by font_size/31, so the result equals font_size after rounding. For
  /// example, font_size 20 gives 20.
  /// </summary>
  private int str_getHeight()
  {
    float num = (float) this.font_size / 31f;
    return (int) (31f * num + 0.5f);
  }

  /// <summary>
  /// Writes four corners shifted by the current draw offset. Every corner gets z = req_cnt, so
  /// callers must call this before incrementing req_cnt, and each request's depth is its queue
  /// index. Triangles pass (0,0) as the unused fourth corner, which is shifted like the rest.
  /// </summary>
  private void set_vert(
    UnityEngine.Vector3[] vert,
    float x0,
    float y0,
    float x1,
    float y1,
    float x2,
    float y2,
    float x3,
    float y3)
  {
    vert[0] = new UnityEngine.Vector3(x0 + this.draw_ofx, y0 + this.draw_ofy, (float) this.req_cnt);
    vert[1] = new UnityEngine.Vector3(x1 + this.draw_ofx, y1 + this.draw_ofy, (float) this.req_cnt);
    vert[2] = new UnityEngine.Vector3(x2 + this.draw_ofx, y2 + this.draw_ofy, (float) this.req_cnt);
    vert[3] = new UnityEngine.Vector3(x3 + this.draw_ofx, y3 + this.draw_ofy, (float) this.req_cnt);
  }

  /// <summary>
  /// Rotates the four vertices in place by roll degrees about (rcx, rcy) and keeps their z. The
  /// pivot is given in unshifted coordinates, so the draw offset is added to it to match vertices
  /// already shifted by set_vert.
  /// </summary>
  private void roll_vert(UnityEngine.Vector3[] vert, float roll, float rcx, float rcy)
  {
    rcx += this.draw_ofx;
    rcy += this.draw_ofy;
    for (int index = 0; index < 4; ++index)
    {
      double num1 = (double) vert[index].x - (double) rcx;
      double num2 = (double) vert[index].y - (double) rcy;
      // With y growing downward, roll 90 maps a point one unit right of the pivot to one unit
      // above it (dx=1, dy=0 gives x'=rcx, y'=rcy-1). A positive roll therefore turns the quad
      // counter-clockwise on screen.
      float x = (float) ((double) rcx + (num1 * System.Math.Cos((double) this.toRadians(roll)) + num2 * System.Math.Sin((double) this.toRadians(roll))));
      float y = (float) ((double) rcy - (num1 * System.Math.Sin((double) this.toRadians(roll)) - num2 * System.Math.Cos((double) this.toRadians(roll))));
      vert[index] = new UnityEngine.Vector3(x, y, vert[index].z);
    }
  }

  /// <summary>
  /// Converts a pixel source rectangle on texture tno to normalised UVs, inset by pofs on every
  /// edge. V is taken as 1 minus the pixel ratio because Unity's UV origin is bottom-left. For
  /// example, x=0, w=32 on a 64-wide texture with pofs 0 gives u from 0 to 0.5.
  /// </summary>
  private void set_uv(
    UnityEngine.Vector2[] uv,
    int tno,
    float x,
    float y,
    float w,
    float h,
    int hanten)
  {
    float x1 = (x + this.pofs) / (float) this.tex_tbl[tno].width;
    float num1 = 1f - (y + this.pofs) / (float) this.tex_tbl[tno].height;
    float x2 = (x + w - this.pofs) / (float) this.tex_tbl[tno].width;
    float num2 = 1f - (y + h - this.pofs) / (float) this.tex_tbl[tno].height;
    // Any nonzero hanten swaps the left and right u values, which mirrors the sprite horizontally.
    if (hanten == 0)
    {
      uv[0] = new UnityEngine.Vector2(x1, num1);
      uv[1] = new UnityEngine.Vector2(x2, num1);
      uv[2] = new UnityEngine.Vector2(x2, num2);
      uv[3] = new UnityEngine.Vector2(x1, num2);
    }
    else
    {
      uv[0] = new UnityEngine.Vector2(x2, num1);
      uv[1] = new UnityEngine.Vector2(x1, num1);
      uv[2] = new UnityEngine.Vector2(x1, num2);
      uv[3] = new UnityEngine.Vector2(x2, num2);
    }
  }

  /// <summary>
  /// Queues one textured quad. It expands the rectangle by draw_pofs, clips it, places the scaled
  /// corners, optionally rotates them, then fills UVs, per-corner colours and flags in the next
  /// request slot. Nothing is queued when the texture slot is empty or when clipping leaves no
  /// area.
  /// </summary>
  private void drawImage(
    int tno,
    float x,
    float y,
    float u,
    float v,
    float w,
    float h,
    float sx,
    float sy,
    float roll,
    int rcx,
    int rcy,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    UnityEngine.Color col2,
    UnityEngine.Color col3,
    int flg,
    int hanten)
  {
    if ((UnityEngine.Object) this.tex_tbl[tno] == (UnityEngine.Object) null)
      return;
    x -= this.draw_pofs;
    y -= this.draw_pofs;
    w += this.draw_pofs;
    h += this.draw_pofs;
    // Clipping runs only for unrotated sprites; rotated ones are queued whole. Overhang is
    // measured in screen pixels and divided by the scale to get source texels. For example, x=10,
    // clip_x=20, sx=2 trims 5 texels, advances u by 5 and moves x to 20.
    if (this.clip_enable_flg && (double) roll == 0.0)
    {
      if ((double) x < (double) this.clip_x)
      {
        w -= ((float) this.clip_x - x) / sx;
        // When mirrored, the screen's left edge shows the source's right end. Shrinking w with u
        // unchanged drops texels from that end.
        if (hanten == 0)
          u += ((float) this.clip_x - x) / sx;
        x = (float) this.clip_x;
      }
      if ((double) y < (double) this.clip_y)
      {
        h -= ((float) this.clip_y - y) / sy;
        v += ((float) this.clip_y - y) / sy;
        y = (float) this.clip_y;
      }
      if ((double) x + (double) w * (double) sx > (double) this.clip_x + (double) this.clip_w)
      {
        // When mirrored, the screen's right edge shows the source's left end, so u advances by the
        // texels trimmed there.
        if (hanten != 0)
          u += w - ((float) (this.clip_x + this.clip_w) - x) / sx;
        w = ((float) (this.clip_x + this.clip_w) - x) / sx;
      }
      if ((double) y + (double) h * (double) sy > (double) this.clip_y + (double) this.clip_h)
        h = ((float) (this.clip_y + this.clip_h) - y) / sy;
      // A sprite wholly outside the clip rectangle ends up here with no positive width or height
      // and is dropped.
      if ((double) w <= 0.0 || (double) h <= 0.0)
        return;
    }
    float x1 = x + w * sx;
    float y1 = y + h * sy;
    this.req_tno[this.req_cnt] = tno;
    this.set_vert(this.req_vert[this.req_cnt], x, y, x1, y, x1, y1, x, y1);
    // The angle is reversed as 360 - roll before rotating. The pivot (rcx, rcy) is in source
    // pixels from the sprite's top-left, so it is scaled by sx and sy.
    if ((double) roll != 0.0)
    {
      roll = 360f - roll;
      this.roll_vert(this.req_vert[this.req_cnt], roll, x + (float) rcx * sx, y + (float) rcy * sy);
    }
    this.set_uv(this.req_uv[this.req_cnt], tno, u, v, w, h, hanten);
    this.req_col[this.req_cnt][0] = col0;
    this.req_col[this.req_cnt][1] = col1;
    this.req_col[this.req_cnt][2] = col2;
    this.req_col[this.req_cnt][3] = col3;
    this.req_vcnt[this.req_cnt] = 4;
    // Bit 0 is set on every textured request. Colour-only requests keep the caller's flg as given.
    this.req_flg[this.req_cnt] = flg | 1;
    ++this.req_cnt;
  }

  /// <summary>
  /// Queues an untextured quad after clipping it to the clip rectangle, with no scaling involved.
  /// Colours go to corners in set_vert order: top-left, top-right, bottom-right, bottom-left. For
  /// example, x=5, w=20 with clip_x=10 becomes x=10, w=15.
  /// </summary>
  private void fillRect(
    float x,
    float y,
    float w,
    float h,
    int flg,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    UnityEngine.Color col2,
    UnityEngine.Color col3)
  {
    if (this.clip_enable_flg)
    {
      if ((double) x < (double) this.clip_x)
      {
        w -= (float) this.clip_x - x;
        x = (float) this.clip_x;
      }
      if ((double) y < (double) this.clip_y)
      {
        h -= (float) this.clip_y - y;
        y = (float) this.clip_y;
      }
      if ((double) x + (double) w > (double) this.clip_x + (double) this.clip_w)
        w = (float) (this.clip_x + this.clip_w) - x;
      if ((double) y + (double) h > (double) this.clip_y + (double) this.clip_h)
        h = (float) (this.clip_y + this.clip_h) - y;
      if ((double) w <= 0.0 || (double) h <= 0.0)
        return;
    }
    float x1 = x + w;
    float y1 = y + h;
    this.set_vert(this.req_vert[this.req_cnt], x, y, x1, y, x1, y1, x, y1);
    this.req_col[this.req_cnt][0] = col0;
    this.req_col[this.req_cnt][1] = col1;
    this.req_col[this.req_cnt][2] = col2;
    this.req_col[this.req_cnt][3] = col3;
    this.req_vcnt[this.req_cnt] = 4;
    this.req_flg[this.req_cnt] = flg | 0;
    ++this.req_cnt;
  }

  /// <summary>
  /// Builds the outline from four 1-pixel lines, so each corner is covered by two lines.
  /// </summary>
  private void drawRect(float x, float y, float w, float h, UnityEngine.Color col)
  {
    this.drawLine(x, y, x + w, y, col);
    this.drawLine(x, y + h, x + w, y + h, col);
    this.drawLine(x, y, x, y + h, col);
    this.drawLine(x + w, y, x + w, y + h, col);
  }

  /// <summary>
  /// Queues a three-vertex request with no clipping. An additive blend request is turned into the
  /// flag value KEY_DIR_2 before storing.
  /// </summary>
  private void fillTriangle(
    float x0,
    float y0,
    float x1,
    float y1,
    float x2,
    float y2,
    int flg,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    UnityEngine.Color col2)
  {
    if ((double) flg == (double) Glb.Def.SPR_BLEND_ADD)
      flg = gameSystem.KEY_DIR_2;
    this.set_vert(this.req_vert[this.req_cnt], x0, y0, x1, y1, x2, y2, 0.0f, 0.0f);
    this.req_col[this.req_cnt][0] = col0;
    this.req_col[this.req_cnt][1] = col1;
    this.req_col[this.req_cnt][2] = col2;
    this.req_vcnt[this.req_cnt] = 3;
    this.req_flg[this.req_cnt] = flg | 0;
    ++this.req_cnt;
  }

  /// <summary>
  /// Draws the outline as three separate lines, applying the same additive-blend flag mapping as
  /// fillTriangle.
  /// </summary>
  private void drawTriangle(
    float x0,
    float y0,
    float x1,
    float y1,
    float x2,
    float y2,
    int flg,
    UnityEngine.Color col)
  {
    if ((double) flg == (double) Glb.Def.SPR_BLEND_ADD)
      flg = gameSystem.KEY_DIR_2;
    this.drawLine(x0, y0, x1, y1, col, 1f, flg);
    this.drawLine(x1, y1, x2, y2, col, 1f, flg);
    this.drawLine(x0, y0, x2, y2, col, 1f, flg);
  }

  /// <summary>
  /// Builds the line as a horizontal quad h pixels thick, 1.4 pixels longer than the endpoint
  /// distance, then rotates it to the endpoints' angle. For example, (0,0) to (3,4) with h=1 gives
  /// length 6.4 and roll ≈ -53.13°, and the far end moves along (0.6, 0.8).
  /// </summary>
  private void drawLine(
    float x0,
    float y0,
    float x1,
    float y1,
    UnityEngine.Color col,
    float h,
    int flg)
  {
    float x2 = x0;
    float x3 = x1;
    float y2 = y0 - h / 2f + 0.5f;
    float y3 = y1 - h / 2f + 0.5f;
    float x4 = (float) System.Math.Sqrt((double) (((float) ((double) x3 - (double) x2) * ((float) ((double) x3 - (double) x2)) + (float) ((double) y3 - (double) y2) * ((float) ((double) y3 - (double) y2))))) + 1.4f;
    float x5 = x2 + x4;
    float y4 = y2 + h;
    // Atan2 uses y0 - y1 because screen y grows downward. A horizontal line gets roll 0 and skips
    // the rotation.
    float roll = (float) (System.Math.Atan2((double) y2 - (double) y3, (double) x3 - (double) x2) / (System.Math.PI / 180.0));
    this.set_vert(this.req_vert[this.req_cnt], x2, y2, x5, y2, x5, y4, x2, y4);
    if ((double) roll != 0.0)
      this.roll_vert(this.req_vert[this.req_cnt], roll, x2 + 0.5f, y2 + h / 2f);
    for (int index = 0; index < 4; ++index)
      this.req_col[this.req_cnt][index] = col;
    this.req_vcnt[this.req_cnt] = 4;
    this.req_flg[this.req_cnt] = flg | 0;
    ++this.req_cnt;
  }

  /// <summary>
  /// Defaults to a 1-pixel-thick line with flag 0.
  /// </summary>
  private void drawLine(float x0, float y0, float x1, float y1, UnityEngine.Color col)
  {
    this.drawLine(x0, y0, x1, y1, col, 1f, 0);
  }

  /// <summary>
  /// Clamps the rectangle to the visible area before storing it. That area runs from (-screen_ofx,
  /// -screen_ofy) to (screen_width, screen_height). For example, x=-10 with screen_ofx 4 cuts sx by
  /// 6 and sets x=-4. A result with width or height of zero or less makes the clipped draw calls
  /// drop everything.
  /// </summary>
  private void setClip(int x, int y, int sx, int sy)
  {
    if (x < -this.screen_ofx)
    {
      sx += x - -this.screen_ofx;
      x = -this.screen_ofx;
    }
    if (y < -this.screen_ofy)
    {
      sy += y - -this.screen_ofy;
      y = -this.screen_ofy;
    }
    if (x + sx > this.screen_width)
      sx = this.screen_width - x;
    if (y + sy > this.screen_height)
      sy = this.screen_height - y;
    this.clip_x = x;
    this.clip_y = y;
    this.clip_w = sx;
    this.clip_h = sy;
  }

  /// <summary>
  /// Stores the rectangle exactly as given, without clamping to the screen.
  /// </summary>
  private void setClip2(int x, int y, int sx, int sy)
  {
    this.clip_x = x;
    this.clip_y = y;
    this.clip_w = sx;
    this.clip_h = sy;
  }

  /// <summary>
  /// Saves the current clip rectangle on save_clip; each push needs one matching setClipPop.
  /// </summary>
  private void setClipPush()
  {
    this.save_clip[this.save_clip_idx][0] = this.clip_x;
    this.save_clip[this.save_clip_idx][1] = this.clip_y;
    this.save_clip[this.save_clip_idx][2] = this.clip_w;
    this.save_clip[this.save_clip_idx][3] = this.clip_h;
    ++this.save_clip_idx;
  }

  /// <summary>
  /// Restores through setClip, so a rectangle first set with setClip2 comes back clamped to the
  /// screen.
  /// </summary>
  private void setClipPop()
  {
    --this.save_clip_idx;
    this.setClip(this.save_clip[this.save_clip_idx][0], this.save_clip[this.save_clip_idx][1], this.save_clip[this.save_clip_idx][2], this.save_clip[this.save_clip_idx][3]);
  }

  /// <summary>
  /// Records the layer below the current one as end_cam_layer when cam_layer is above 1. For
  /// example, 3 gives 2, while 1 and 0 stay as they are.
  /// </summary>
  public void req_end()
  {
    int camLayer = this.cam_layer;
    if (camLayer > 1)
      --camLayer;
    this.end_cam_layer = camLayer;
  }

  /// <summary>
  /// Unpacks a packed colour into req_col2. Red is shifted by KEY_DIR_2, green by KEY_DIR_SC_DN -
  /// 5, and blue is the low byte; each channel is divided by 255. The three-argument Color
  /// constructor leaves alpha at 1. The int-coordinate fill, line and text helpers draw with
  /// req_col2.
  /// </summary>
  private void setColor(int rgb)
  {
    this.req_col2 = new UnityEngine.Color((float) (rgb >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb & (int) byte.MaxValue) / (float) byte.MaxValue);
  }

  /// <summary>
  /// Alpha here is on a 0–255 scale, unlike fillRect_half and fill_gradation, which take 0–100.
  /// </summary>
  private void setColor(int rgb, int a)
  {
    this.req_col2 = new UnityEngine.Color((float) (rgb >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb & (int) byte.MaxValue) / (float) byte.MaxValue, (float) a / (float) byte.MaxValue);
  }

  /// <summary>
  /// Numbers 200 and up select a pattern stored as four ints (u, v, w, h) in all_ptn. For example,
  /// 203 reads all_ptn[14]. Lower numbers return the whole texture's width.
  /// </summary>
  private int ptn_getWidth(int num)
  {
    if (num >= 200)
    {
      num -= 200;
      return this.gameLibWork.all_ptn[num * 4 + 2];
    }
    return this.tex_getWidth(num);
  }

  private int ptn_getHeight(int num)
  {
    if (num >= 200)
    {
      num -= 200;
      return this.gameLibWork.all_ptn[num * 4 + 3];
    }
    return this.tex_getHeight(num);
  }

  /// <summary>
  /// Resolves num to a texture slot and source rectangle. A pattern finds its texture through
  /// all_idx and then shared_data.all_img. A number under 200 uses texture num whole from (0,0).
  /// The result is drawn unrotated, unmirrored and with flag 0.
  /// </summary>
  private void _drawImage_f(int num, int x, int y, float perx, float pery, float alpha, float rgb_alpha)
  {
    int tno;
    float w;
    float h;
    float u;
    float v;
    if (num >= 200)
    {
      num -= 200;
      tno = (int) this.shared_data.all_img[(int) this.gameLibWork.all_idx[num]];
      w = (float) this.gameLibWork.all_ptn[num * 4 + 2];
      h = (float) this.gameLibWork.all_ptn[num * 4 + 3];
      u = (float) this.gameLibWork.all_ptn[num * 4];
      v = (float) this.gameLibWork.all_ptn[num * 4 + 1];
    }
    else
    {
      tno = num;
      w = (float) this.ptn_getWidth(num);
      h = (float) this.ptn_getHeight(num);
      u = 0.0f;
      v = 0.0f;
    }
    // All three colour channels equal rgb_alpha, while alpha sets opacity.
    UnityEngine.Color col = new UnityEngine.Color(rgb_alpha, rgb_alpha, rgb_alpha, alpha);
    this.drawImage(tno, (float) x, (float) y, u, v, w, h, perx, pery, 0.0f, 0, 0, col, col, col, col, 0, 0);
  }

  private void _drawImage(
    int num,
    int x,
    int y,
    int perx,
    int pery,
    int alpha,
    int rgb_alpha)
  {
    // Converts percentages to fractions. For example, perx 200 gives scale 2.0 and alpha 50 gives
    // 0.5.
    this._drawImage_f(num, x, y, (float) perx / 100f, (float) pery / 100f, (float) alpha / 100f, (float) rgb_alpha / 100f);
  }

  private void _drawImage(int num, int x, int y, int perx, int pery)
  {
    this._drawImage(num, x, y, perx, pery, 100, 100);
  }

  private void _drawImage(int num, int x, int y)
  {
    this._drawImage(num, x, y, 100, 100);
  }

  /// <summary>
  /// Centres horizontally only, using integer division. A width of 33 shifts x left by 16.
  /// </summary>
  private void _drawImageCenter(int num, int x, int y)
  {
    x -= this.ptn_getWidth(num) / 2;
    this._drawImage(num, x, y);
  }

  private void fillRect(int x, int y, int w, int h, int flg)
  {
    this.fillRect((float) x, (float) y, (float) w, (float) h, flg, this.req_col2, this.req_col2, this.req_col2, this.req_col2);
  }

  private void __fillRect(int x, int y, int w, int h)
  {
    this.fillRect(x, y, w, h, 0);
  }

  /// <summary>
  /// Keeps the RGB of req_col2 and takes alpha as a 0–100 percentage.
  /// </summary>
  private void fillRect_half(int x, int y, int w, int h, int alpha)
  {
    UnityEngine.Color col = new UnityEngine.Color(this.req_col2.r, this.req_col2.g, this.req_col2.b, (float) alpha / 100f);
    this.fillRect((float) x, (float) y, (float) w, (float) h, 0, col, col, col, col);
  }

  /// <summary>
  /// Alpha here is 0–255. Only an additive blend sets the flag to KEY_DIR_2; any other blend value
  /// gives flag 0.
  /// </summary>
  private void fillRect_halfRGB(int x, int y, int w, int h, int rgb, int alpha, int blend)
  {
    float num1 = (float) (rgb >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue;
    float num2 = (float) (rgb >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue;
    float num3 = (float) (rgb & (int) byte.MaxValue) / (float) byte.MaxValue;
    UnityEngine.Color col = new UnityEngine.Color(num1, num2, num3, (float) alpha / (float) byte.MaxValue);
    int flg = 0;
    if (blend == Glb.Def.SPR_BLEND_ADD)
      flg = gameSystem.KEY_DIR_2;
    this.fillRect((float) x, (float) y, (float) w, (float) h, flg, col, col, col, col);
  }

  /// <summary>
  /// With vec 0, the top corners get col0 and the bottom corners col1, giving a vertical gradient.
  /// Any other vec puts col0 on the left and col1 on the right. Both alphas are 0–100 percentages.
  /// </summary>
  private void fill_gradation(
    int x,
    int y,
    int w,
    int h,
    int rgb0,
    int rgb1,
    int alpha0,
    int alpha1,
    int blend,
    int vec)
  {
    UnityEngine.Color col0 = new UnityEngine.Color((float) (rgb0 >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb0 >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb0 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) alpha0 / 100f);
    UnityEngine.Color col1 = new UnityEngine.Color((float) (rgb1 >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb1 >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (rgb1 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) alpha1 / 100f);
    int flg = 0;
    if (blend == Glb.Def.SPR_BLEND_ADD)
      flg = gameSystem.KEY_DIR_2;
    if (vec == 0)
      this.fillRect((float) x, (float) y, (float) w, (float) h, flg, col0, col0, col1, col1);
    else
      this.fillRect((float) x, (float) y, (float) w, (float) h, flg, col0, col1, col1, col0);
  }

  private void drawRect(int x, int y, int w, int h)
  {
    this.drawRect((float) x, (float) y, (float) w, (float) h, this.req_col2);
  }

  private void drawLine(int x0, int y0, int x1, int y1)
  {
    this.drawLine((float) x0, (float) y0, (float) x1, (float) y1, this.req_col2);
  }

  /// <summary>
  /// The end point is inclusive, so w=10 from x=5 ends at 14.
  /// </summary>
  private void drawLineWidth(int x, int y, int w)
  {
    this.drawLine(x, y, x + w - 1, y);
  }

  private void drawLineHeight(int x, int y, int h)
  {
    this.drawLine(x, y, x, y + h - 1);
  }

  private void font_init()
  {
    this.set_font_type(0);
  }

  /// <summary>
  /// Types other than 0 and 1 leave font_size unchanged.
  /// </summary>
  private void set_font_type(int type)
  {
    switch (type)
    {
      case 0:
        if (gameSystem.japan)
        {
          this.font_size = gameSystem.KEY_DIR_6;
          break;
        }
        this.font_size = gameSystem.KEY_DIR_4;
        break;
      case 1:
        if (gameSystem.japan)
        {
          this.font_size = 14;
          break;
        }
        this.font_size = gameSystem.KEY_DIR_SC_DN;
        break;
    }
  }

  /// <summary>
  /// Only applies when gameSystem.japan is false.
  /// </summary>
  private void set_font_type_eng(int size)
  {
    if (gameSystem.japan)
      return;
    this.font_size = size;
  }

  /// <summary>
  /// When gameSystem.japan is false, the size is reduced by 4.
  /// </summary>
  private void set_font_type2(int size)
  {
    if (gameSystem.japan)
      this.font_size = size;
    else
      this.font_size = size - 4;
  }

  /// <summary>
  /// Draws, or only measures when write_flg is false, the first moji_max characters. It returns x
  /// advanced by their width. A null string returns 0 rather than x. A moji_max of 0 or less yields
  /// an empty string and returns x unchanged. req_col2 is restored afterwards, so colour changes
  /// made while drawing do not leak out.
  /// </summary>
  private int drawString_sub(string str, int x, int y, bool write_flg, int moji_max)
  {
    string str1 = string.Empty;
    int num1 = 0;
    UnityEngine.Color req_col2 = this.req_col2;
    if (str == null)
      return 0;
    for (int index = 0; index < str.Length; ++index)
    {
      char ch = str[index];
      if (num1 < moji_max)
      {
        str1 += ch.ToString();
        ++num1;
      }
      if (num1 >= moji_max)
        break;
    }
    if (str1 != string.Empty)
    {
      if (write_flg)
        this.drawString_wt(str1, x, y);
      x += this.str_getWidth(str1);
    }
    this.req_col2 = req_col2;
    return x;
  }

  private void drawString(string str, int x, int y)
  {
    this.drawString_sub(str, x, y, true, (int) byte.MaxValue);
  }

  /// <summary>
  /// With bold_type 1, four copies in bold_col (alpha 1) are requested one pixel left, right, above
  /// and below before the main text. This order puts the main text on the last request.
  /// </summary>
  private void drawString_wt(string str, int x, int y)
  {
    if (this.bold_flg && this.bold_type == 1)
    {
      UnityEngine.Color color = new UnityEngine.Color((float) (this.bold_col >> gameSystem.KEY_DIR_2 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (this.bold_col >> gameSystem.KEY_DIR_SC_DN - 5 & (int) byte.MaxValue) / (float) byte.MaxValue, (float) (this.bold_col & (int) byte.MaxValue) / (float) byte.MaxValue);
      this.tex_font_req(str, x - 1, y, color);
      this.tex_font_req(str, x + 1, y, color);
      this.tex_font_req(str, x, y - 1, color);
      this.tex_font_req(str, x, y + 1, color);
    }
    this.tex_font_req(str, x, y, this.req_col2);
  }

  /// <summary>
  /// Shifts left by half the measured width, using integer division.
  /// </summary>
  private void _drawStringCenter(string str, int x, int y)
  {
    x -= this.str_getWidth(str) / 2;
    this.drawString(str, x, y);
  }

  private void drawStringRight(string str, int x, int y)
  {
    x -= this.str_getWidth(str);
    this.drawString(str, x, y);
  }

  /// <summary>
  /// Reserves the next request slot for one glyph and records its screen rectangle, colour, flags,
  /// character and the current clip rectangle in font_str_req_dict. Vertices, UVs and colours for
  /// that slot stay unwritten until dynamic_font_pos_recalc fills them.
  /// </summary>
  private void draw_dynamic_str_tex(
    int tno,
    float x,
    float y,
    float sx,
    float sy,
    UnityEngine.Color col,
    int flg,
    UnityEngine.CharacterInfo cinfo,
    int font_idx)
  {
    float num4 = x - this.draw_pofs;
    float num5 = y - this.draw_pofs;
    UnityEngine.Rect vert = cinfo.vert;
    float x2 = num4 + vert.x * sx;
    float num6 = num5 - vert.y * sy;
    float num7 = x2 + vert.width * sx;
    float num8 = num6 - vert.height * sy;
    gameSystem.FontStrReqPos fontStrReqPos = new gameSystem.FontStrReqPos();
    fontStrReqPos.x = x2;
    fontStrReqPos.y = num6;
    fontStrReqPos.r = num7;
    fontStrReqPos.b = num8;
    fontStrReqPos.col = col;
    fontStrReqPos.flg = flg;
    fontStrReqPos.str = ((char) cinfo.index).ToString();
    fontStrReqPos.cx = this.clip_x;
    fontStrReqPos.cy = this.clip_y;
    fontStrReqPos.cw = this.clip_w;
    fontStrReqPos.ch = this.clip_h;
    fontStrReqPos.font_idx = font_idx;
    this.font_str_req_dict.Add(this.req_cnt, fontStrReqPos);
    ++this.req_cnt;
  }

  /// <summary>
  /// Fills every glyph slot reserved by draw_dynamic_str_tex, then empties the dictionary. All
  /// characters are requested into their font textures before any lookup, because Unity may rebuild
  /// a font texture on request and invalidate UVs read earlier. A glyph the font cannot find leaves
  /// its slot unfilled.
  /// </summary>
  private void dynamic_font_pos_recalc()
  {
    if ((int) this.font_render_flg == 0)
    {
      foreach (gameSystem.FontStrReqPos fontStrReqPos in this.font_str_req_dict.Values)
        this.tex_font_res[fontStrReqPos.font_idx].RequestCharactersInTexture(fontStrReqPos.str);
    }
    foreach (int key in this.font_str_req_dict.Keys)
    {
      gameSystem.FontStrReqPos fontStrReqPos = this.font_str_req_dict[key];
      UnityEngine.CharacterInfo ch;
      if (this.tex_font_res[fontStrReqPos.font_idx].GetCharacterInfo(fontStrReqPos.str[0], out ch))
      {
        UnityEngine.Rect uv = ch.uv;
        float num1 = 0.5f;
        float num2 = 0.0f;
        float num3 = 0.0f;
        float num4 = 0.0f;
        float num5 = 0.0f;
        // Each edge is clamped to the clip rectangle saved with the glyph. The pixels trimmed from
        // each side are kept to adjust the UVs below.
        if ((double) fontStrReqPos.x < (double) fontStrReqPos.cx)
        {
          num5 = (float) fontStrReqPos.cx - fontStrReqPos.x;
          fontStrReqPos.x = (float) fontStrReqPos.cx;
        }
        if ((double) fontStrReqPos.y < (double) fontStrReqPos.cy)
        {
          num4 = (float) fontStrReqPos.cy - fontStrReqPos.y;
          fontStrReqPos.y = (float) fontStrReqPos.cy;
        }
        if ((double) fontStrReqPos.r > (double) fontStrReqPos.cx + (double) fontStrReqPos.cw)
        {
          num3 = fontStrReqPos.r - (float) (fontStrReqPos.cx + fontStrReqPos.cw);
          fontStrReqPos.r = (float) (fontStrReqPos.cx + fontStrReqPos.cw);
        }
        if ((double) fontStrReqPos.b > (double) fontStrReqPos.cy + (double) fontStrReqPos.ch)
        {
          num2 = fontStrReqPos.b - (float) (fontStrReqPos.cy + fontStrReqPos.ch);
          fontStrReqPos.b = (float) (fontStrReqPos.cy + fontStrReqPos.ch);
        }
        // Font textures sit in tex_tbl from slot 198 upward, one per font index.
        int num6 = 198 + fontStrReqPos.font_idx;
        this.req_tno[key] = num6;
        // The bottom edge is pushed down by num1 pixels, and num7 below moves the UV edge by the
        // same amount in texture units.
        this.set_vert(this.req_vert[key], fontStrReqPos.x, fontStrReqPos.y, fontStrReqPos.r, fontStrReqPos.y, fontStrReqPos.r, fontStrReqPos.b + num1, fontStrReqPos.x, fontStrReqPos.b + num1);
        // Flipped glyphs are stored rotated in the font texture, so screen-x trims move along v
        // and screen-y trims along u. Each trim is divided by the texture size along the axis it
        // moves on.
        if (ch.flipped)
        {
          float num7 = num1 / (float) this.tex_tbl[num6].width;
          if ((double) num5 != 0.0)
            num5 /= (float) this.tex_tbl[num6].height;
          if ((double) num4 != 0.0)
            num4 /= (float) this.tex_tbl[num6].width;
          if ((double) num3 != 0.0)
            num3 /= (float) this.tex_tbl[num6].height;
          if ((double) num2 != 0.0)
            num2 /= (float) this.tex_tbl[num6].width;
          this.req_uv[key][0] = new UnityEngine.Vector2(uv.x + uv.width - num4, uv.y - num5);
          this.req_uv[key][1] = new UnityEngine.Vector2(uv.x + uv.width - num4, uv.y + uv.height + num3);
          this.req_uv[key][2] = new UnityEngine.Vector2(uv.x - num7 + num2, uv.y + uv.height + num3);
          this.req_uv[key][3] = new UnityEngine.Vector2(uv.x - num7 + num2, uv.y - num5);
        }
        else
        {
          float num7 = num1 / (float) this.tex_tbl[num6].height;
          if ((double) num5 != 0.0)
            num5 /= (float) this.tex_tbl[num6].width;
          if ((double) num4 != 0.0)
            num4 /= (float) this.tex_tbl[num6].height;
          if ((double) num3 != 0.0)
            num3 /= (float) this.tex_tbl[num6].width;
          if ((double) num2 != 0.0)
            num2 /= (float) this.tex_tbl[num6].height;
          this.req_uv[key][0] = new UnityEngine.Vector2(uv.x + num5, uv.y + uv.height + num4);
          this.req_uv[key][1] = new UnityEngine.Vector2(uv.x + uv.width - num3, uv.y + uv.height + num4);
          this.req_uv[key][2] = new UnityEngine.Vector2(uv.x + uv.width - num3, uv.y + num7 - num2);
          this.req_uv[key][3] = new UnityEngine.Vector2(uv.x + num5, uv.y + num7 - num2);
        }
        for (int index = 0; index < 4; ++index)
          this.req_col[key][index] = fontStrReqPos.col;
        this.req_vcnt[key] = 4;
        this.req_flg[key] = fontStrReqPos.flg | 1;
      }
    }
    this.font_str_req_dict.Clear();
  }

  private void g3d_init()
  {
  }

  /// <summary>
  /// Configures the current layer's camera. Its depth and culling mask come from cam_layer, so it
  /// renders only objects that g3d_req moved to that layer, and it draws after cameras with lower
  /// depth. The pixel viewport is divided by the main camera's pixel size to get Unity's normalised
  /// rect.
  /// </summary>
  private void g3d_camera_init(float x, float y, float w, float h, float near, float far)
  {
    this.gcam.camera.depth = (float) this.cam_layer;
    this.gcam.camera.cullingMask = 1 << this.cam_layer;
    this.gcam.camera.rect = new UnityEngine.Rect(x / (float) this.camera.pixelWidth, y / (float) this.camera.pixelHeight, w / (float) this.camera.pixelWidth, h / (float) this.camera.pixelHeight);
    this.gcam.camera.orthographic = true;
    this.gcam.camera.orthographicSize = 3f;
    this.gcam.camera.near = near;
    this.gcam.camera.far = far;
    this.gcam.camera.transform.position = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
    this.gcam.camera.transform.rotation = new UnityEngine.Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
  }

  /// <summary>
  /// Selects the camera and 2D object for the current cam_layer. It converts the top-left-origin y
  /// to a bottom-up viewport y, for example screen_height 480, y=40, h=100 gives 340. It then maps
  /// through view_x, view_y and view_scale and activates both objects.
  /// </summary>
  private void g3d_req_init(float x, float y, float w, float h, float near, float far)
  {
    this.gcam = this.gcam_tbl[this.cam_layer];
    this.gobj2d = this.gobj2d_tbl[this.cam_layer];
    y = (float) this.screen_height - (y + h);
    this.g3d_camera_init(this.view_x + x * this.view_scale, this.view_y + y * this.view_scale, w * this.view_scale, h * this.view_scale, near, far);
    this.gcam.SetActiveRecursively(true);
    this.gobj2d.SetActiveRecursively(true);
  }

  /// <summary>
  /// Takes z directly and applies no draw offset, so these corners are in the 3D camera's world
  /// space.
  /// </summary>
  private void set_vert(
    UnityEngine.Vector3[] vert,
    float x0,
    float y0,
    float z0,
    float x1,
    float y1,
    float z1,
    float x2,
    float y2,
    float z2,
    float x3,
    float y3,
    float z3)
  {
    vert[0] = new UnityEngine.Vector3(x0, y0, z0);
    vert[1] = new UnityEngine.Vector3(x1, y1, z1);
    vert[2] = new UnityEngine.Vector3(x2, y2, z2);
    vert[3] = new UnityEngine.Vector3(x3, y3, z3);
  }

  /// <summary>
  /// Queues a world-space quad with no clipping and no offset.
  /// </summary>
  private void fillRect(
    UnityEngine.Vector3 ver0,
    UnityEngine.Vector3 ver1,
    UnityEngine.Vector3 ver2,
    UnityEngine.Vector3 ver3,
    int flg,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    UnityEngine.Color col2,
    UnityEngine.Color col3)
  {
    this.set_vert(this.req_vert[this.req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z, ver3.x, ver3.y, ver3.z);
    this.req_col[this.req_cnt][0] = col0;
    this.req_col[this.req_cnt][1] = col1;
    this.req_col[this.req_cnt][2] = col2;
    this.req_col[this.req_cnt][3] = col3;
    this.req_vcnt[this.req_cnt] = 4;
    this.req_flg[this.req_cnt] = flg | 0;
    ++this.req_cnt;
  }

  private void fillTriangle(
    UnityEngine.Vector3 ver0,
    UnityEngine.Vector3 ver1,
    UnityEngine.Vector3 ver2,
    int flg,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    UnityEngine.Color col2)
  {
    this.set_vert(this.req_vert[this.req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z, 0.0f, 0.0f, 0.0f);
    this.req_col[this.req_cnt][0] = col0;
    this.req_col[this.req_cnt][1] = col1;
    this.req_col[this.req_cnt][2] = col2;
    this.req_vcnt[this.req_cnt] = 3;
    this.req_flg[this.req_cnt] = flg | 0;
    ++this.req_cnt;
  }

  /// <summary>
  /// Projects both ends through the layer camera to screen pixels and builds the same rotated quad
  /// as the 2D drawLine, with length +1 and x shifted by -0.5. It then unprojects each corner to
  /// world space. Corners 0 and 3 take the start depth, corners 1 and 2 the end depth, and colours
  /// blend from col0 to col1.
  /// </summary>
  private void drawLine(
    UnityEngine.Vector3 ver0,
    UnityEngine.Vector3 ver1,
    UnityEngine.Color col0,
    UnityEngine.Color col1,
    float h)
  {
    ver0 = this.gcam.camera.WorldToViewportPoint(ver0);
    ver1 = this.gcam.camera.WorldToViewportPoint(ver1);
    float num1 = ver0.x * (float) this.screen_width;
    float num2 = (float) ((1.0 - (double) ver0.y) * (double) this.screen_height);
    float num3 = ver1.x * (float) this.screen_width;
    float num4 = (float) ((1.0 - (double) ver1.y) * (double) this.screen_height);
    float x0 = num1 - 0.5f;
    float x1 = num3 - 0.5f;
    float y0 = num2 - h / 2f;
    float y1 = num4 - h / 2f;
    float x2 = (float) System.Math.Sqrt((double) (((float) ((double) x1 - (double) x0) * ((float) ((double) x1 - (double) x0)) + (float) ((double) y1 - (double) y0) * ((float) ((double) y1 - (double) y0))))) + 1f;
    float x3 = x0 + x2;
    float y2 = y0 + h;
    float roll = (float) (System.Math.Atan2((double) y0 - (double) y1, (double) x1 - (double) x0) / (System.Math.PI / 180.0));
    // set_vert and roll_vert add draw_ofx and draw_ofy, so the draw offset shifts the line on
    // screen before unprojection. The queue-index z they write is replaced by the endpoint depths
    // below.
    this.set_vert(this.req_vert[this.req_cnt], x0, y0, x3, y0, x3, y2, x0, y2);
    if ((double) roll != 0.0)
      this.roll_vert(this.req_vert[this.req_cnt], roll, x0 + 0.5f, y0 + h / 2f);
    this.req_vert[this.req_cnt][0] = this.gcam.camera.ViewportToWorldPoint(new UnityEngine.Vector3(this.req_vert[this.req_cnt][0].x / (float) this.screen_width, 1f - this.req_vert[this.req_cnt][0].y / (float) this.screen_height, ver0.z));
    this.req_vert[this.req_cnt][1] = this.gcam.camera.ViewportToWorldPoint(new UnityEngine.Vector3(this.req_vert[this.req_cnt][1].x / (float) this.screen_width, 1f - this.req_vert[this.req_cnt][1].y / (float) this.screen_height, ver1.z));
    this.req_vert[this.req_cnt][2] = this.gcam.camera.ViewportToWorldPoint(new UnityEngine.Vector3(this.req_vert[this.req_cnt][2].x / (float) this.screen_width, 1f - this.req_vert[this.req_cnt][2].y / (float) this.screen_height, ver1.z));
    this.req_vert[this.req_cnt][3] = this.gcam.camera.ViewportToWorldPoint(new UnityEngine.Vector3(this.req_vert[this.req_cnt][3].x / (float) this.screen_width, 1f - this.req_vert[this.req_cnt][3].y / (float) this.screen_height, ver0.z));
    this.req_col[this.req_cnt][0] = this.req_col[this.req_cnt][3] = col0;
    this.req_col[this.req_cnt][1] = this.req_col[this.req_cnt][2] = col1;
    this.req_vcnt[this.req_cnt] = 4;
    this.req_flg[this.req_cnt] = 0;
    ++this.req_cnt;
  }

  /// <summary>
  /// Moves the object and its active descendants onto cam_layer so that only that layer's camera
  /// draws them. Every material gets renderQueue g3d_req_cnt, and the counter then rises, so
  /// objects requested later draw later. The reverse loop order does not matter because every
  /// renderer gets the same value.
  /// </summary>
  private void g3d_req(UnityEngine.GameObject gobj)
  {
    if (!((UnityEngine.Object) gobj != (UnityEngine.Object) null))
      return;
    gobj.layer = this.cam_layer;
    UnityEngine.Transform[] componentsInChildren = gobj.GetComponentsInChildren<UnityEngine.Transform>();
    int length = componentsInChildren.Length;
    for (int index = 0; index < length; ++index)
      componentsInChildren[index].gameObject.layer = this.cam_layer;
    UnityEngine.Renderer[] componentsInChildren1 = gobj.GetComponentsInChildren<UnityEngine.Renderer>();
    int num;
    for (num = componentsInChildren1.Length; num > 0; --num)
    {
      for (int index = 0; index < componentsInChildren1[num - 1].materials.Length; ++index)
        componentsInChildren1[num - 1].materials[index].renderQueue = this.g3d_req_cnt;
    }
    ++this.g3d_req_cnt;
  }

  /// <summary>
  /// Moves the object and its active descendants to layer KEY_DIR_6 and sets all material queues to
  /// 200. It does not lower g3d_req_cnt.
  /// </summary>
  private void g3d_del_req(UnityEngine.GameObject gobj)
  {
    if (!((UnityEngine.Object) gobj != (UnityEngine.Object) null))
      return;
    gobj.layer = gameSystem.KEY_DIR_6;
    UnityEngine.Transform[] componentsInChildren = gobj.GetComponentsInChildren<UnityEngine.Transform>();
    int length = componentsInChildren.Length;
    for (int index = 0; index < length; ++index)
      componentsInChildren[index].gameObject.layer = gameSystem.KEY_DIR_6;
    UnityEngine.Renderer[] componentsInChildren1 = gobj.GetComponentsInChildren<UnityEngine.Renderer>();
    int num;
    for (num = componentsInChildren1.Length; num > 0; --num)
    {
      for (int index = 0; index < componentsInChildren1[num - 1].materials.Length; ++index)
        componentsInChildren1[num - 1].materials[index].renderQueue = 200;
    }
  }

  private void g3d_col_set_chr(
    gameSystem.GameLib app,
    int chr_idx,
    float r,
    float g,
    float b,
    float a,
    int max_ofs)
  {
    this.g3d_col_set_chr_sub(app, chr_idx, r, g, b, a, max_ofs, -1, string.Empty);
  }
}
