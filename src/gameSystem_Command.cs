/*
 * Implements gameSystem's script commands that read and change the shared GameLib state: random
 * flag and variable values, sound requests, parsing of numbers in message commands, and text
 * drawing with colour and outline modes. It also rebuilds map characters, monsters, objects and
 * warp points from script byte-code offset tables, where a zero offset removes a slot and a
 * non-zero offset builds one. Scr_event_go_chk_sub decides whether an event may start and, when it
 * does, sets scr_flg[22] and scr_hensu[3], which then block further starts and make Scr_lock_chk
 * report a lock. Scripted movement runs as a three-state machine in chr_mov_flg: chr_mov_ctrl
 * reads commands while chr_mov_code_get hands control back after each step.
 */
using System;
using System.Text;

public partial class gameSystem
{
    /// <summary>
    /// Stores a random value in scr_flg[ridx] when typ is 0 (index 0..1999), or in scr_hensu[ridx]
    /// otherwise (index 0..3999); an index out of range does nothing. The value is srnd(app) %
    /// rmax, drawn again while it equals rnot, so rnot names a value to exclude. A rnot of -2
    /// excludes the current value. Example: rmax 4, rnot -2 and a current flag of 2 redraws until
    /// the result is not 2.
    /// </summary>
    void flg_hen_rnd_set(GameLib app, int typ, int ridx, int rmax, int rnot)
    {
        int w;
        int err = 0;

        if (typ == 0)
        {
            if (ridx < 0 || ridx >= 2000)
            {
                err = 1;
            }
        }
        else
        {
            if (ridx < 0 || ridx >= 4000)
            {
                err = 1;
            }
        }

        if (err == 0)
        {
            // A non-positive range is treated as 1 to avoid a modulo by zero. With a range of 1
            // the only value is 0, hence the adjustment below.
            if (rmax <= 0)
            {
                rmax = 1;
            }
            if (rmax == 1 && rnot == 0)
            {
                rnot = -1;  // 値直値以外だと無限ループ。
            }
            // The current value is masked (255 for sbyte flags, 65535 for short variables) before
            // it is compared with the draw.
            if (rnot == -2)
            {
                if (typ == 0)
                {
                    rnot = (int)(app.scr_flg[ridx] & 255);
                }
                else
                {
                    rnot = (int)(app.scr_hensu[ridx] & 65535);
                }
                if (rmax == 1 && rnot == 0)
                {
                    rnot = -1;
                }
            }
            do
            {
                w = (srnd(app) % rmax);
            } while (w == rnot);
            if (typ == 0)
            {
                app.scr_flg[ridx] = (sbyte)w;
            }
            else
            {
                app.scr_hensu[ridx] = (short)w;
            }
        }
    }

    /// <summary>
    /// Track 0 is music and uses two reserved numbers: 99 saves the playing bgm_no in bk_bgm and
    /// stops the music, and 98 plays bk_bgm again. Any other number plays that track directly.
    /// Track 1 forwards to snd_req_sub with mode 1, and every other track forwards with mode 3.
    /// </summary>
    void scr_snd_req(GameLib app, int track, int num)
    {
        if (track == 0)
        {                              // BGM
            if (num == 99)
            {
                app.bk_bgm = shared_data.bgm_no;
                bgm_stop(app);
            }
            else if (num == 98)
            {
                bgm_req(app, app.bk_bgm);
            }
            else
            {
                bgm_req(app, num);
                // During game phase 10, a direct music request also writes 99 into scr_hensu[259].
                if (app.gamPha == 10)
                {
                    app.scr_hensu[259] = 99;
                }
            }
        }
        else if (track == 1)
        {
            snd_req_sub(app, num, 1);
        }
        else
        {
            snd_req_sub(app, num, 3);
        }
    }

    /// <summary>
    /// Runs after a script variable is calculated. For index 289, a non-zero scr_hensu[257] acts as
    /// a one-shot range: scr_hensu[289] gets srnd(app) % range and the range is reset to 0.
    /// Example: 257 = 6 gives srnd % 6, and a later calculation of 289 leaves it unchanged until
    /// 257 is set again.
    /// </summary>
    void hen_calc_chk(GameLib app, int idx)
    {
        switch	(idx) {
        case 289:
            if (app.scr_hensu[257] != 0)
            {
                app.scr_hensu[289] = (short)(srnd(app) % app.scr_hensu[257]);
                app.scr_hensu[257] = 0;
            }
            break;
        }
    }

    /// <summary>
    /// Parses "name=n1,n2,...x" from idx. The text before the first '=' goes to msg_cmd_str, and
    /// each number that ends in a character of end is appended to msg_num. A ',' continues with the
    /// next number; any other end character stops the parse. Trace of "X=1,0x10;" with end ",;":
    /// msg_cmd_str "X", msg_num {1, 16}, msg_num_cnt 2, str_end_cod ';', and str_num_idx just past
    /// the ';'. A second '=' stops the scan at once.
    /// </summary>
    void msg_cmd_get(GameLib app, String str, int idx, String end)
    {
        String wStr;
        int wNum, wRet = idx, wIdx, wI, wE, wC, wB, wSlen;
        char c, wC2;
        char wSta = '\0';

        // Reset first, so a string with no end character leaves str_end_cod at '\0' and the count
        // at 0.
        app.str_end_cod = '\0';
        app.msg_num_cnt = 0;

        wSlen = str.Length;

        for (wIdx = idx; wIdx < wSlen; wIdx++) {
            c = str[wIdx];
            if (c == '=') {
                // wSta records that the name has been taken, so only the first '=' splits off a
                // name.
                if (wSta == 0) {
                    app.msg_cmd_str = str.Substring(wRet, wIdx - wRet);
                    wRet = wIdx + 1;
                    wSta = (char)1;
                }
                else {
                    return;
                }
            }
            for (wE = end.Length, wI = 0; wI < wE; wI++) {
                if (c == end[wI]) {
                    wStr = (wRet + 2 <= wSlen) ? str.Substring(wRet, 2) : String.Empty;
                    // The hex loop also walks over the "0x" prefix; '0' and 'x' both add 0, so
                    // "0x1F" still yields 31.
                    if (wStr.Equals("0x")) {
                        wNum = 0;
                        for (wC = wRet; wC < wIdx; wC++) {
                            wC2 = str[wC];
                            wB = 0;
                            if (wC2 >= '0' && wC2 <= '9') {
                                wB = wC2 - '0';
                            }
                            else if (wC2 >= 'A' && wC2 <= 'F') {
                                wB = wC2 - 'A' + 10;
                            }
                            else if (wC2 >= 'a' && wC2 <= 'f') {
                                wB = wC2 - 'a' + 10;
                            }
                            wNum *= 16;
                            wNum += wB;
                        }
                    }
                    else {
                        try {
                            // Text that is not a valid integer becomes 0 instead of stopping the
                            // parse.
                            wNum = Int32.Parse(str.Substring(wRet, wIdx - wRet));
                        }
                        catch	(Exception ee) {
                            wNum = 0;
                        }
                    }
                    // str_num_idx always points just past the last end character consumed, so the
                    // caller can resume reading there.
                    app.str_num_idx = wIdx + 1;
                    app.str_end_cod = c;
                    app.msg_num[app.msg_num_cnt] = wNum;
                    app.msg_num_cnt++;
                    if (c == ',') {
                        wRet = wIdx + 1;
                    }
                    else {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads one number from idx up to the first character of end or a '.', and returns it (0 if no
    /// end character is found). An optional leading '+' is skipped. A leading apostrophe or a "0x"
    /// prefix makes the number hexadecimal. After the call, str_num_car holds the base, str_num_idx
    /// points past the end character, and str_end_cod holds that character, or '\0' if none was
    /// found.
    /// </summary>
    int str_num_get(GameLib app, String str, int idx, String end)
    {
        String wStr;
        int ret, wI, wB, wC, wD, wE, wF, wG, wI2;
        char c, c2;

        String wS = String.Empty;
        wG = str.Length;
        wI2 = end.Length;

        // wC is set after the '+' but before the apostrophe. The hex loop then reads the
        // apostrophe as a digit worth 0, which leaves the value unchanged.
        if (idx < wG && str[idx] == '+') {
            idx++;
        }
        wC = idx;
        app.str_end_cod = '\0';
        wF = 0;
        // 16進数ならメモリに進数記録　for scrMacroTrans
        app.str_num_dec = 0;
        app.str_num_car = 10;
        if (idx < wG && str[idx] == '\'') {
            app.str_num_car = 16;
            idx++;
        }
        wS = str;
        // The '.' test sits inside the loop over end, so with an empty end string nothing ends the
        // number and the method returns 0.
        for (; idx < wG; idx++) {
            c = wS[idx];
            for (wD = 0; wD < wI2; wD++) {
                if (c == end[wD] || c == '.') {
                    wStr = (wC + 2 <= wG) ? str.Substring(wC, 2) : String.Empty;
                    if (wStr.Equals("0x") || app.str_num_car == 16) {
                        app.str_num_car = 16;
                        ret = 0;
                        for (wE = wC; wE < idx; wE++) {
                            c2 = wS[wE];
                            wB = 0;
                            if (c2 >= '0' && c2 <= '9') {
                                wB = c2 - '0';
                            }
                            else if (c2 >= 'A' && c2 <= 'F') {
                                wB = c2 - 'A' + 10;
                            }
                            else if (c2 >= 'a' && c2 <= 'f') {
                                wB = c2 - 'a' + 10;
                            }
                            ret *= 16;
                            ret += wB;
                        }
                    }
                    else {
                        try {
                            ret = Int32.Parse(str.Substring(wC, idx - wC));
                        }
                        catch	(Exception ee) {
                            ret = 0;
                        }
                    }
                    // The integer part is kept in wF, and scanning goes on from after the '.' to
                    // read the fraction digits with the same base.
                    if (c == '.') {
                        wF = ret;
                        wC = idx + 1;
                        app.str_num_dec = 1;
                        break;
                    }
                    // For a fraction, str_num_dec gets the fraction digits as an integer and
                    // str_num_car gets the base raised to the digit count, so the value is ret +
                    // str_num_dec / str_num_car. Trace of "12.05;": wF = 12, then "05" gives
                    // str_num_dec 5, and str_num_car goes 10 to 100; the method returns 12.
                    if (app.str_num_dec != 0) {
                        app.str_num_dec = ret;
                        ret = wF;
                        wF = app.str_num_car;
                        for (wE = wC + 1; wE < idx; wE++) {
                            wF *= app.str_num_car;
                        }
                        app.str_num_car = wF;
                    }
                    app.str_num_idx = idx + 1;
                    app.str_end_cod = c;
                    return ret;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Draws one string with colour index col. A non-zero cen centres it, and bold selects a plain
    /// or outlined style. When scr_msg_wait is 4, nothing is drawn or recorded.
    /// </summary>
    void code_string_draw(GameLib app, String str, int x, int y, int col, int cen, int bold)
    {
        int sh = 4;

        if (app.scr_msg_wait == 4) {
            return;
        }

        // Records the drawn text in the message log line scr_keep_msg_idx2. scr_keep_msg_line
        // counts the characters drawn into that line. The string is appended only once that count
        // has reached the stored length, so text already held there is not added again. The count
        // always advances by str.Length.
        if (app.scr_msg_shop_msg_flg == 0 && app.scr_msg_wait != 2 && app.scr_keep_msg_idx2 < app.now_scr_msg.Length) {
            if (app.scr_keep_msg_line[app.scr_keep_msg_idx2] >= app.now_scr_msg[app.scr_keep_msg_idx2].Length) {
                app.now_scr_msg[app.scr_keep_msg_idx2] += str;
            }
            app.scr_keep_msg_line[app.scr_keep_msg_idx2] += str.Length;
        }
        // While a voice request is active, the default colour 0 is drawn with table index 15.
        if (app.scr_voice_req_flg != 0 && col == 0) {
            col = 15;
        }

        // With message wait 2, colour 0 bypasses col_tbl and uses the value 16777215 directly.
        if (app.scr_msg_wait == 2 && col == 0) {
            __setColor(app, 16777215);
        }
        else {
            __setColor(app, col_tbl[col]);
        }
        if (bold == 0) {
            if (cen != 0) {
                drawStringCenter(str, x, y);
            }
            else {
                _drawString(str, x, y);
            }
        }
        else {
            // Styles 2 to 6 pass drawString_sub a mode of 4 (8 for style 2), with the low bit set
            // for centred text. Style 2 also sets its own fill colour and a shadow colour. Style 5
            // sets the same fill colour. The outline colour is 0 for styles 3 to 6 and 16738052
            // for style 2.
            if (bold == 2 || bold == 3 || bold == 4 || bold == 5 || bold == 6) {
                if (bold == 2) {
                    __setColor(app, 16776960);
                    setShadowColor(app, 0);
                    sh = 8;
                }
                else if (bold == 5) {
                    __setColor(app, 16776960);
                }

                if (bold == 3) {
                    setHutiColor(app, 0);
                }
                else if (bold == 4 || bold == 5 || bold == 6) {
                    setHutiColor(app, 0);
                }
                else {
                    setHutiColor(app, 16738052);
                }
                if (cen != 0) {
                    drawString_sub(app, str, x, y, sh | 1);
                }
                else {
                    drawString_sub(app, str, x, y, sh);
                }
            }
            else {
                // Every other non-zero style uses mode 2, or 3 when centred, which matches the
                // low-bit centring used above.
                if (cen != 0) {
                    drawString_sub(app, str, x, y, 3);
                }
                else {
                    drawString_sub(app, str, x, y, 2);
                }
            }
        }
    }

    /// <summary>
    /// Matches character slots 0..makFlgCnt-1 to makFlgIdx, where each entry is a byte-code offset
    /// of a character definition or 0. A slot whose bit 1 is set with offset 0 is removed. A slot
    /// whose bit 1 is clear with a non-zero offset is built from the bytes after the offset. Slots
    /// that already match their entry are left alone. Warps, monsters and objects are rebuilt only
    /// if there is at least one character entry.
    /// </summary>
    void char_make_ctrl(GameLib app)
    {
        int wC, wI, idx;
        short wK;

        app.eveChrCnt = app.makFlgCnt;
        for (wC = 0; wC < app.eveChrCnt; wC++) {
            idx = app.makFlgIdx[wC];
            wK = (short)wC;
            if ((app.gchr_flg[wK] & 1) != 0) {
                if (idx == 0) {
                    app.gchr_flg[wK] = 0;
                    // On removal, the hit attributes are cleared at the old position and size.
                    // Type 12 characters also clear their mini-map point (mode 1), and move type 5
                    // releases its kotei_flo state.
                    set_hit_atr(app, app.gchr_old_x[wK], app.gchr_old_y[wK], app.gchr_atr_size_x[wK], app.gchr_atr_size_y[wK], false);
                    app.map_rewrite_flg = 1;
                    if (app.gchr_char_type[wK] == 12) {
                        mini_map_point_set(app, app.gchr_x[wK], app.gchr_y[wK], app.gchr_atr_size_x[wK], app.gchr_atr_size_y[wK], 1);
                    }
                    if (app.gchr_move_type[wK] == 5) {
                        kotei_flo_free(app, wK);
                    }
                }
            }
            else {
                if (idx != 0) {
                    // The byte at offset+3 holds two 4-bit fields: the high nibble and the low
                    // nibble go to separate parameters. The arguments read offset+14 before
                    // offset+13.
                    int s = (sbyte)get_byte_code(app, idx + 3);
                    gchr_Chara(app, wC, (short)get_byte_code(app, idx + 4), (short)get_byte_code(app, idx + 5), (sbyte)get_byte_code(app, idx + 1), (sbyte)get_byte_code(app, idx + 2), (sbyte)((s >> 4 & 15)), (sbyte)((s & 15)), (short)get_byte_code(app, idx + 6), (short)get_byte_code(app, idx + 7), (short)get_byte_code(app, idx + 8), (short)get_byte_code(app, idx + 9), (short)get_byte_code(app, idx + 10), (sbyte)get_byte_code(app, idx + 11), (sbyte)get_byte_code(app, idx + 12), (sbyte)get_byte_code(app, idx + 14), (short)get_byte_code(app, idx + 13), (sbyte)get_byte_code(app, idx + 15));
                }
            }
        }
        app.con_mst_flg = 0;
        if (app.eveChrCnt > 0) {
            worp_make_ctrl(app);
            sub_mst_make_ctrl(app);
            sub_obj_make_ctrl(app);
        }
    }

    /// <summary>
    /// Syncs script warps 0..makWorpCnt-1 with makWorpIdx in the same way as characters: a zero
    /// offset removes an active warp and a non-zero offset builds an empty slot. Positions and
    /// sizes are in map cells of 60 units. Map-defined warps are placed once after the script
    /// warps. worp_chr_cnt ends as script warps plus map warps.
    /// </summary>
    void worp_make_ctrl(GameLib app)
    {
        app.worp_chr_cnt = app.makWorpCnt;
        int wI = 0;

        for (; wI < app.worp_chr_cnt; wI++) {
            int ii = app.makWorpIdx[wI];
            if (app.worp_flg[wI] != 0) {
                if (ii == 0) {
                    app.worp_flg[wI] = 0;
                    // On removal, the mini-map point is cleared, and the map is redrawn only if
                    // the warp had an image.
                    mini_map_point_set(app, app.worp_x[wI], app.worp_y[wI], app.worp_atr_size_x[wI], app.worp_atr_size_y[wI], 1);
                    if (app.worp_image_num[wI] != 0) {
                        app.map_rewrite_flg = 1;
                    }
                }
            }
            else {
                if (ii != 0) {
                    int i1, i2;
                    i1 = get_byte_code(app, ii + 4);
                    i2 = get_byte_code(app, ii + 5);

                    app.worp_flg[wI] = 1;
                    app.worp_x[wI] = (short)(i1 * 60);
                    app.worp_y[wI] = (short)(i2 * 60);
                    app.worp_image_num[wI] = (sbyte)get_byte_code(app, ii + 1);				//　種類
                    app.worp_muki[wI] = (sbyte)get_byte_code(app, ii + 2);						//　向き
                    // The warp height is the low 4 bits of the map height data at the warp's cell.
                    app.worp_height[wI] = (sbyte)(app.map_dat_height[i1][i2] & 15);				//	高さ
                    app.worp_atr_size_x[wI] = (short)(get_byte_code(app, ii + 6) * 60);		// 判定サイズ
                    app.worp_atr_size_y[wI] = (short)(get_byte_code(app, ii + 7) * 60);
                    // Integer division rounds the extra display offset down to a multiple of 16,
                    // and negative results are clamped to 0. Example: a byte of 37 gives 32, so
                    // the display X is cell*60 + 32.
                    int f = get_byte_code(app, ii + 12) / 16 * 16;
                    int f2 = get_byte_code(app, ii + 13) / 16 * 16;
                    if (f < 0) {
                        f = 0;
                    }
                    if (f2 < 0) {
                        f2 = 0;
                    }
                    app.worp_para[wI][0] = get_byte_code(app, ii + 8) * 60 + f;		//　表示座標X
                    app.worp_para[wI][1] = get_byte_code(app, ii + 9) * 60 + f2;		//　表示座標Y
                    app.worp_para[wI][2] = (sbyte)get_byte_code(app, ii + 10);			//　パラメータ
                    app.worp_para[wI][3] = (sbyte)get_byte_code(app, ii + 11);				//　パラメータ
                    // A fourth parameter of -49 limits the parameter count to 3; otherwise all 4
                    // are used.
                    if (app.worp_para[wI][3] == -49) {
                        app.worp_para_cnt[wI] = 3;
                    }
                    else {
                        app.worp_para_cnt[wI] = 4;
                    }
                    app.worp_map_name[wI] = (sbyte)get_byte_code(app, ii + 14);
                    app.worp_bit_num[wI] = (sbyte)get_byte_code(app, ii + 15);
                    if (app.worp_bit_num[wI] != 0) {
                        mini_map_point_set(app, app.worp_x[wI], app.worp_y[wI], app.worp_atr_size_x[wI], app.worp_atr_size_y[wI], 2);
                    }
                    app.worp_target_atr_size_x[wI] = 60;
                    app.worp_target_atr_size_y[wI] = 60;
                }
            }
        }

        // map_worp_make_flg makes sure the map's own warps are written only once. They are given
        // flag 8 and occupy the slots right after the script warps.
        if (app.map_worp_make_flg == 0) {
            int wwh = app.worp_chr_cnt;

            for (wI = 0; wI < app.map_worp_cnt; wI++) {
                app.worp_flg[wwh] = 8;
                // Map warp bytes are masked with 0xff so cell numbers run 0..255, and they are
                // scaled by map_cel_size rather than 60.
                app.worp_x[wwh] = (short)((app.map_worp[wI][0] & 0xff) * app.map_cel_size);										//　座標X
                app.worp_y[wwh] = (short)((app.map_worp[wI][1] & 0xff) * app.map_cel_size);										//　座標Y
                app.worp_image_num[wwh] = 0;																			//　種類
                app.worp_muki[wwh] = app.map_worp[wI][2];																		//　向き
                app.worp_height[wwh] = app.map_worp[wI][5];																	//	高さ
                app.worp_atr_size_x[wwh] = (short)(app.map_worp[wI][3] * 60);				//　判定サイズ
                app.worp_atr_size_y[wwh] = (short)(app.map_worp[wI][4] * 60);
                // Centres the destination within a target area of N cells by adding (N-1)*60/2.
                // Example: N = 3 adds 60, and N = 0 would give -30, which is clamped to 0.
                int wxw = (app.map_worp[wI][9] - 1) * 60 / 2;			// 座標を中心にもってくるため
                int wyw = (app.map_worp[wI][10] - 1) * 60 / 2;
                if (wxw < 0) {
                    wxw = 0;
                }
                if (wyw < 0) {
                    wyw = 0;
                }

                app.worp_para[wwh][0] = (app.map_worp[wI][6] & 0xff) * app.map_cel_size + wxw;							//　飛び先X
                app.worp_para[wwh][1] = (app.map_worp[wI][7] & 0xff) * app.map_cel_size + wyw;							//　飛び先Y
                app.worp_para[wwh][2] = app.map_worp[wI][2];																	//　飛び先の向き
                app.worp_para_cnt[wwh] = 3;
                app.worp_map_name[wwh] = 0;
                app.worp_bit_num[wwh] = 0;
                app.worp_target_atr_size_x[wwh] = (short)(app.map_worp[wI][9] * 60);
                app.worp_target_atr_size_y[wwh] = (short)(app.map_worp[wI][10] * 60);

                mini_map_point_set(app, app.worp_x[wwh], app.worp_y[wwh], app.worp_atr_size_x[wwh], app.worp_atr_size_y[wwh], 2);
                wwh++;
            }
            app.map_worp_make_flg = 1;
        }
        // This runs even when the map warps were already built earlier, so the count always
        // includes them.
        app.worp_chr_cnt += app.map_worp_cnt;
    }

    /// <summary>
    /// Syncs monster slots, which start at mst_chr_idx, with makMstIdx. A zero offset does not free
    /// an active slot. Instead the slot is marked with flag 17, flg2 bit 2 and char type 2. A slot
    /// is rebuilt only when it carries that mark and its offset is non-zero; the flags are cleared
    /// first and the last three gchr_Chara arguments are fixed to 0, -1, 0.
    /// </summary>
    void sub_mst_make_ctrl(GameLib app)
    {
        int wII;

        app.mst_chr_cnt = app.makMstCnt;
        for (int wI = 0; wI < app.mst_chr_cnt; wI++) {
            int idx = app.makMstIdx[wI];
            wII = wI + app.mst_chr_idx;
            // The flg2 bit 2 test sends a marked slot to the else branch even though flag 17 keeps
            // bit 1 set.
            if ((app.gchr_flg[wII] & 1) != 0 && (app.gchr_flg2[wII] & 2) == 0) {
                if (idx == 0) {
                    app.gchr_flg[wII] = 17;
                    app.gchr_flg2[wII] = 2;
                    app.gchr_char_type[wII] = 2;
                    app.map_rewrite_flg = 1;
                }
            }
            else {
                if (idx != 0 && (app.gchr_flg2[wII] & 2) != 0) {
                    app.gchr_flg[wII] = 0;
                    app.gchr_flg2[wII] = 0;
                    int s = (sbyte)get_byte_code(app, idx + 3);
                    gchr_Chara(app, wII, (short)get_byte_code(app, idx + 4), (short)get_byte_code(app, idx + 5), (sbyte)get_byte_code(app, idx + 1), (sbyte)get_byte_code(app, idx + 2), (sbyte)((s >> 4 & 15)), (sbyte)((s & 15)), (short)get_byte_code(app, idx + 6), (short)get_byte_code(app, idx + 7), (short)get_byte_code(app, idx + 8), (short)get_byte_code(app, idx + 9), (short)get_byte_code(app, idx + 10), (sbyte)get_byte_code(app, idx + 11), (sbyte)get_byte_code(app, idx + 12), 0, -1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Same procedure as sub_mst_make_ctrl, applied to object slots starting at obj_chr_idx with
    /// the makObj tables.
    /// </summary>
    void sub_obj_make_ctrl(GameLib app)
    {
        int wII;

        app.obj_chr_cnt = app.makObjCnt;
        for (int wI = 0; wI < app.obj_chr_cnt; wI++) {
            int idx = app.makObjIdx[wI];
            wII = wI + app.obj_chr_idx;
            if ((app.gchr_flg[wII] & 1) != 0 && (app.gchr_flg2[wII] & 2) == 0) {
                if (idx == 0) {
                    app.gchr_flg[wII] = 17;
                    app.gchr_flg2[wII] = 2;
                    app.gchr_char_type[wII] = 2;
                    app.map_rewrite_flg = 1;
                }
            }
            else {
                if (idx != 0 && (app.gchr_flg2[wII] & 2) != 0) {
                    app.gchr_flg[wII] = 0;
                    app.gchr_flg2[wII] = 0;
                    int s = (sbyte)get_byte_code(app, idx + 3);
                    gchr_Chara(app, wII, (short)get_byte_code(app, idx + 4), (short)get_byte_code(app, idx + 5), (sbyte)get_byte_code(app, idx + 1), (sbyte)get_byte_code(app, idx + 2), (sbyte)((s >> 4 & 15)), (sbyte)((s & 15)), (short)get_byte_code(app, idx + 6), (short)get_byte_code(app, idx + 7), (short)get_byte_code(app, idx + 8), (short)get_byte_code(app, idx + 9), (short)get_byte_code(app, idx + 10), (sbyte)get_byte_code(app, idx + 11), (sbyte)get_byte_code(app, idx + 12), 0, -1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Checks character ev_num and, on success, also starts its event (mode 0).
    /// </summary>
    bool Scr_event_go_chk(GameLib app, short ev_num)
    {
        return Scr_event_go_chk_sub(app, ev_num, 0);
    }

    /// <summary>
    /// Returns true if character ev_num has an event that may run, and starts it only when mode is
    /// 0. There is no check unless flag bit 536870912 is clear, no event is running (scr_flg[22]
    /// and scr_hensu[3] both 0), and the character type is not 1. Even with a non-zero mode, the
    /// script variables written before the lookup, makParCnt and the message-event variables still
    /// change.
    /// </summary>
    bool Scr_event_go_chk_sub(GameLib app, short ev_num, sbyte mode)
    {
        int sn;
        int w;
        int c;
        bool ret = false;

        if ((app.gchr_flg[ev_num] & 536870912) == 0 && app.scr_flg[22] == 0 && app.scr_hensu[3] == 0 && app.gchr_char_type[ev_num] != 1) {
            // These variables are the inputs to scr_action_chk_sub: the current value from
            // scr_hensu[15], the low byte of the character number, and the player's target
            // position.
            app.scr_hensu[2] = app.scr_hensu[15];
            app.scr_hensu[10] = (short)(ev_num & 0xff);
            app.scr_hensu[294] = app.gchr_object_x[app.plyIdx];
            app.scr_hensu[295] = app.gchr_object_y[app.plyIdx];
            sn = scr_action_chk_sub(app, app.scr_hensu[2], tbl_make_base[1], tbl_make_makFlg[1], mode);
            if (sn >= 0) {
                // The byte after the matched entry is the event kind, and 0 means no event.
                w = get_byte_code(app, sn + 1);
                if (w != 0) {
                    c = 1;
                    if (w == 22) {
                        // MSG_GO
                        if (!eve_msg_go_chk(app)) {
                            c = 0;
                        }
                    }
                    if (c == 1) {
                        if (w == 4) {
                            // STOP_GO
                            if (app.set_par_flg == 0) {
                                app.makParCnt = 0;
                            }
                        }
                        // Committing the event sets scr_hensu[3] and scr_flg[22], which block
                        // further starts through the guard above until they are cleared.
                        if (mode == 0) {
                            app.movKey = 0;
                            app.eve_chr_num = ev_num;
                            app.scr_hensu[3] = (short)w;
                            app.scr_hensu[0] = 2;
                            app.scr_flg[22] = 1;
                        }
                        ret = true; // 実行してもOK
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns true while input must wait: while an NPC event request is pending and the player's
    /// walk has not ended with 7, or while an event, a scripted move, a message or a message wait
    /// is active. In both cases it ORs SYS_KEY_BUTTON_ON into sys_window_flg. Message wait 3
    /// without mov_next_chk returns false straight away.
    /// </summary>
    bool Scr_lock_chk(GameLib app)
    {
        int bw;

        if (app.npc_eve_req != -1 && app.player_walk_end_flg != 7) {
            shared_data.sys_window_flg |= SYS_KEY_BUTTON_ON;
            return true;
        }

        if (app.scr_msg_wait == 3 && app.mov_next_chk == false) {
            return false;
        }
        bw = 0;
        if (app.scr_flg[22] != 0 || app.scr_hensu[3] != 0 || app.chr_mov_flg != 0 || app.scr_msg_idx != -1 || app.scr_msg_wait != 0) {
            shared_data.sys_window_flg |= SYS_KEY_BUTTON_ON;
            if (app.scr_msg_wait == 2) {
                // -257 is the complement of 256, so message wait 2 keeps every window flag except
                // bit 256.
                shared_data.sys_window_flg &= -257;
            }
            bw = 1;
        }
        if (bw != 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the movement script at byte-code offset idx and returns true only when the end command
    /// completes. chr_mov_flg is 0 when idle, 2 when reading commands, and 1 while a step runs.
    /// chr_mov_code_get sets the flag back to 2 when a step ends. Commands 0 and above are
    /// direction codes that start a step. The negative codes -121 to -128 switch the mover, change
    /// flags, face or jump, or end.
    /// </summary>
    bool chr_mov_ctrl(GameLib app, int idx)
    {
        bool ret = false;
        bool wFg;
        sbyte c;
        int ii, ib;

        if (app.chr_mov_flg == 0) {
            app.chr_mov_ply = 0;
            app.chr_mov_idx = 0;
            app.chr_mov_flg = 2;
            app.chr_mov_num = (sbyte)(app.plyIdx);
            // Step speed is 60 / cel_move_cnt in integer units, e.g. 10 when cel_move_cnt is 6.
            app.chr_mov_spd = (sbyte)((60 / cel_move_cnt));
            app.chr_mov_dis = 60;
            app.gchr_flg[app.chr_mov_num] |= 262144;
            app.chr_mov_y = app.chr_mov_x = -1;
        }
        if (app.chr_mov_flg == 2) {
            wFg = true;
            while (wFg) {
                c = (sbyte)get_byte_code(app, idx + app.chr_mov_idx);
                switch (c) {
                case -128:
                    // The end command finishes only once the mover has reached its target
                    // position. Until then chr_mov_idx is not advanced, so the next call reads the
                    // same end command again.
                    if (app.gchr_x[app.chr_mov_num] == app.gchr_object_x[app.chr_mov_num] && app.gchr_y[app.chr_mov_num] == app.gchr_object_y[app.chr_mov_num]) {
                        if (app.chr_mov_ply != 0) {
                            app.player_walk_end_flg = 7;
                        }
                        // -262337 is the complement of 262144 | 192, so both the mover bit and the
                        // bits set by command -126 are cleared.
                        app.gchr_flg[app.chr_mov_num] &= -262337;
                        app.chr_mov_flg = 0;
                        ret = true;
                    }
                    else {
                        app.map_rewrite_flg = 1;
                    }
                    wFg = false;
                    break;
                case -127:
                    // Switches the mover to the character number in the next byte. The bit 262144
                    // moves with it, and two bytes are consumed before the loop reads the next
                    // command.
                    app.gchr_flg[app.chr_mov_num] &= -262337;
                    app.chr_mov_idx++;
                    app.chr_mov_num = (sbyte)get_byte_code(app, idx + app.chr_mov_idx);
                    app.gchr_flg[app.chr_mov_num] |= 262144;
                    app.chr_mov_idx++;
                    break;
                case -126:
                    app.gchr_flg[app.chr_mov_num] |= 192;
                    app.chr_mov_idx++;
                    break;
                case -125:
                    app.gchr_flg[app.chr_mov_num] &= -193;
                    app.chr_mov_idx++;
                    break;
                case -123:
                    // The behaviour depends on the running event kind. Kind 27 stores the mover's
                    // facing in scr_flg[39] and slot 1 and sets the ride position. Kind 41 faces
                    // direction 2, doubles the speed when the low nibble of sys_save[24] is
                    // non-zero, and saves the player's position. Any other kind turns toward
                    // character 1 and targets its destination.
                    if (app.scr_hensu[3] == 27) {
                        app.scr_flg[39] = app.gchr_muki[app.chr_mov_num];
                        app.gchr_muki[1] = app.gchr_muki[app.chr_mov_num] = app.scr_flg[39];
                        world_ride_pos_set(app, 0, 2, app.scr_flg[39]);
                    }
                    else {
                        if (app.scr_hensu[3] == 41) {
                            app.gchr_muki[app.chr_mov_num] = 2;
                            // ２倍速
                            if ((app.sys_save[24] & 15) != 0) {
                                app.chr_mov_spd = (sbyte)((60 / cel_move_cnt * 2));
                            }
                            app.ply_old_x = app.gchr_x[app.plyIdx];
                            app.ply_old_y = app.gchr_y[app.plyIdx];
                        }
                        else {
                            ii = 1;
                            if (app.gchr_move_muki[app.chr_mov_num] != app.gchr_muki[app.chr_mov_num]) {
                                app.gchr_muki[app.chr_mov_num] = move_muki_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[ii], app.gchr_y[ii]);
                            }
                            app.chr_mov_x = app.gchr_object_x[ii];
                            app.chr_mov_y = app.gchr_object_y[ii];
                        }
                    }
                    app.chr_mov_dis = 60;
                    app.chr_mov_cod = app.gchr_muki[app.chr_mov_num];
                    app.map_rewrite_flg = 1;
                    app.chr_mov_ply = 1;
                    app.chr_mov_flg = 1;
                    app.chr_mov_idx++;
                    wFg = false;
                    break;
                case -122:
                case -121:
                    // Kinds 29 and 40 copy the mover's facing to slot 2 or 3 and set the matching
                    // ride position. Otherwise talk_chk finds the character in front of the mover,
                    // the mover turns toward it, and its destination becomes the step target.
                    if (app.scr_hensu[3] == 29 || app.scr_hensu[3] == 40) {
                        if (app.scr_hensu[3] == 40) {
                            app.scr_flg[31] = app.gchr_muki[app.chr_mov_num];
                            app.gchr_muki[3] = app.gchr_muki[app.chr_mov_num] = app.scr_flg[31];
                            world_ride_pos_set(app, 2, 2, app.scr_flg[31]);
                        }
                        else {
                            app.scr_flg[40] = app.gchr_muki[app.chr_mov_num];
                            app.gchr_muki[2] = app.gchr_muki[app.chr_mov_num] = app.scr_flg[40];
                            world_ride_pos_set(app, 1, 2, app.scr_flg[40]);
                        }
                    }
                    else {
                        ib = talk_chk(app, app.plyIdx, app.gchr_x[app.chr_mov_num], app.gchr_y[app.chr_mov_num], app.gchr_move_muki[app.chr_mov_num], 256);
                        if (app.gchr_move_muki[app.chr_mov_num] != app.gchr_muki[app.chr_mov_num]) {
                            app.gchr_muki[app.chr_mov_num] = move_muki_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[ib], app.gchr_y[ib]);
                        }
                        app.chr_mov_x = app.gchr_object_x[ib];
                        app.chr_mov_y = app.gchr_object_y[ib];
                    }
                    app.chr_mov_dis = 60;
                    app.chr_mov_cod = app.gchr_muki[app.chr_mov_num];
                    app.map_rewrite_flg = 1;
                    app.chr_mov_ply = 1;
                    app.chr_mov_flg = 1;
                    app.chr_mov_idx++;
                    wFg = false;
                    break;
                // Sets scr_flg[13], fixes the view at the scroll position, doubles the speed, and
                // sets the distance so the mover passes the screen edge in its current direction.
                // The width is rounded up to whole cells, e.g. a width of 1000 gives 1020. The
                // step then continues as the default case with the unchanged direction.
                case -124:
                    app.scr_flg[13] = 1;
                    app.view_x = app.view_object_x = app.scr_x;
                    app.view_y = app.view_object_y = app.scr_y;
                    app.chr_mov_spd = (sbyte)((60 / cel_move_cnt * 2));
                    switch (app.chr_mov_cod) {
                    case 0:
                        app.chr_mov_dis = (short)(app.scr_x + ((screen_width + 59) / 60 * 60) - app.gchr_x[app.chr_mov_num]);
                        break;
                    case 1:
                        app.chr_mov_dis = (short)(app.gchr_y[app.chr_mov_num] - app.scr_y + 60);
                        break;
                    case 2:
                        app.chr_mov_dis = (short)(app.gchr_x[app.chr_mov_num] - app.scr_x + 60);
                        break;
                    case 3:
                        app.chr_mov_dis = (short)(app.scr_y + ((screen_height + 59) / 60 * 60) - app.gchr_y[app.chr_mov_num]);
                        break;
                    }
                    c = (sbyte)(app.chr_mov_cod);
                    goto default;
                default:
                    // Any other byte is a direction code for one step of chr_mov_dis units.
                    // chr_mov_ply records that the player moved, so the end command can set
                    // player_walk_end_flg.
                    app.map_rewrite_flg = 1;
                    if (app.chr_mov_num == app.plyIdx) {
                        // プレイヤー
                        app.chr_mov_ply = 1;
                    }
                    app.chr_mov_cod = c;
                    app.chr_mov_flg = 1;
                    app.chr_mov_idx++;
                    wFg = false;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns true if num is the character currently running a step. When the step has no target
    /// (-1) or the character stands on it, chr_mov_flg goes back to 2 so the next chr_mov_ctrl call
    /// reads the next command.
    /// </summary>
    bool chr_mov_code_get(GameLib app, int num)
    {
        bool ret = false;
        if (app.chr_mov_flg == 1 && app.chr_mov_num == num) {
            if (app.chr_mov_x == -1 || app.chr_mov_y == -1 || (app.chr_mov_x == app.gchr_x[num] && app.chr_mov_y == app.gchr_y[num])) {
                app.chr_mov_flg = 2;
            }
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Looks up a type-4 event for scr_hensu[299], stores it in both map_msg_eve and
    /// scr_hensu[275], and reports whether a message exists for it.
    /// </summary>
    bool eve_msg_go_chk(GameLib app)
    {
        app.map_msg_eve = app.scr_hensu[275] = chk_event(app, 4, app.scr_hensu[299]);
        if (eve_msg_go_chk_sub(app, app.scr_hensu[275])) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 9999 means no event. Otherwise the message key is 10000 + ev_num, e.g. 10012 for event 12.
    /// When chk_scr_msg finds that key for scr_hensu[306], the key goes to scr_hensu[278] and
    /// pending messages are cleared. On failure scr_hensu[278] is set to 9999.
    /// </summary>
    bool eve_msg_go_chk_sub(GameLib app, short ev_num)
    {
        int msg_num, msg_idx;

        if (ev_num != 9999) {
            msg_num = map_eve_msg_key_get(app, ev_num);
            msg_idx = chk_scr_msg(app, app.scr_hensu[306], msg_num);
            if (msg_idx != -1) {
                app.scr_hensu[278] = (short)msg_num;
                scr_msg_clr(app);
                return true;
            }
        }
        app.scr_hensu[278] = 9999;
        return false;
    }

    int map_eve_msg_key_get(GameLib app, int ev_num)
    {
        int ret;
        ret = (10000 + ev_num);
        return ret;
    }

    /// <summary>
    /// Runs at most once per set of chrMakChk. If scr_hensu[1] is non-zero and scr_action_chk finds
    /// a match in table 0, characters are rebuilt. chrMakChk is cleared whatever the result.
    /// </summary>
    void mes_chr_make_chk(GameLib app)
    {
        if (app.chrMakChk && app.scr_hensu[1] != 0) {
            if (scr_action_chk(app, app.scr_hensu[1], tbl_make_base[0], tbl_make_makFlg[0]) >= 0) {
                char_make_ctrl(app);
            }
            app.chrMakChk = false;
        }
    }

    /// <summary>
    /// Carries out a warp requested by a message. If the target map is 207 or the current map, and
    /// scr_flg[1330] is 0, the character is moved directly, with an optional effect when
    /// scr_flg[53] is 2. Otherwise the position goes to scr_hensu[260], scr_hensu[6] becomes 6, and
    /// the saved warp name and bit are reset to -1. The request flag is always cleared.
    /// </summary>
    void mes_worp_chk(GameLib app)
    {
        if (app.mes_worp_flg != 0) {
            if ((app.worpMap == 207 || app.worpMap == app.mapNum) && app.scr_flg[1330] == 0) {
                chara_worp(app, (short)app.worpPosX, (short)app.worpPosY, app.worpMuki);
                if (app.scr_flg[53] == 2) {
                    efe_set(app, 11, 4, 480, 320, 0); // ワープフラッシュエフェクト発生
                    app.scr_flg[53] = 0;
                }
            } else {	// 戻れないワープが使われた場合SPに飛ばしてゲームオーバー
                set_map_pos(app, app.scr_hensu[260]);
                app.scr_hensu[6] = 6;
                if (app.scr_flg[71] == 0) {
                    app.map_name_cancel = 1; // map名表示消す　ゲームオーバーで一瞬表示する為
                }
                app.worp_name_bk = -1;
                app.worp_bit_bk = -1;
            }
            app.mes_worp_flg = 0;
        }
    }

    /// <summary>
    /// Only events 0..169 qualify, and any event listed in flg_eve_sys_set_cancel_tbl is refused.
    /// </summary>
    bool flg_eve_sys_set_chk(GameLib app, int eve)
    {
        int i;
        bool ret = true;

        if (eve >= 0 && eve < 170) {
            // 中に入っていれば、成立しない
            for (i = 0; i < flg_eve_sys_set_cancel_tbl.Length; i++) {
                if (eve == flg_eve_sys_set_cancel_tbl[i]) {
                    ret = false;
                    break;
                }
            }
        }
        else {
            ret = false;
        }
        return ret;
    }

    void flg_eve_sys_set(GameLib app, int eve)
    {
        if (flg_eve_sys_set_chk(app, eve)) {
            // The accepted range maps events onto flags 230..399.
            app.scr_flg[230 + eve] = 1;
        }
    }

    /// <summary>
    /// Sets the message speed step from sys_save[6]: 1 gives 10 and 0 gives 5. Any other value
    /// leaves the current step unchanged.
    /// </summary>
    void txt_spd_chg(GameLib app)
    {
        if (app.sys_save[6] == 1) {
            app.scr_msg_cnt_add = 10; // 遅い
        }
        else if (app.sys_save[6] == 0) {
            app.scr_msg_cnt_add = 5; // 普通
        }
    }

    /// <summary>
    /// Returns the first of the 30 rows whose first column is 9999, or -1 if there is none.
    /// </summary>
    int get_top_msg_idx(GameLib app)
    {
        int i;
        int ret = -1;
        int chk = 9999;
        for (i = 0; i < 30; i++) {
            if (app.top_msg_tbl[i][0] == chk) {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the first of the 30 top_msg entries that holds an empty string, or -1 if all are in
    /// use.
    /// </summary>
    int get_top_msg_idx2(GameLib app)
    {
        int i;
        int ret = -1;
        for (i = 0; i < 30; i++) {
            if (app.top_msg[i].Length <= 0) {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Finds the first "T(" and stores everything after the next ')' in the first free top_msg
    /// slot. If there is no free slot the text is dropped. If there is no "T(", nothing happens.
    /// Example: "abT(3)Hello" stores "Hello". chk makes sure only the first ')' is used.
    /// </summary>
    void del_msg_com(GameLib app, String msg)
    {
        int i, ti;
        int ret;
        int j;
        int len;
        int chk = 0;
        String str;
        str = msg;
        len = msg.Length;
        for (i = 0; i < len; i++) {
            if (str[i] == 'T' && i + 1 < len && str[i+1] == '(') {
                break;
            }
        }
        for (; i < len; i++) {
            if (chk == 0 && str[i] == ')') {
                if (i < len) {
                    ret = get_top_msg_idx2(app);
                    if (ret >= 0) {
                        app.top_msg[ret] = msg.Substring(i+1);
                    }
                }
                chk = 1;
            }
        }
    }

    /// <summary>
    /// Appends to ret_msg only the spans that start at '%' and run through the next ')' inclusive,
    /// and drops all other text. Example: "a%c(1)b%d(2)" appends "%c(1)%d(2)". A '%' with no ')'
    /// after it appends the rest of the string.
    /// </summary>
    void del_msg_str(GameLib app, StringBuilder ret_msg, String msg)
    {
        int i,j;
        int len;
        len = msg.Length;
        for (i = 0; i < len; i++) {
            if (msg[i] == '%') {
                for (; i < len; i++) {
                    ret_msg.Append(msg.Substring(i,1));
                    if (msg[i] == ')') {
                        break;
                    }
                }
            }
        }
    }
}
