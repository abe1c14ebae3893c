/*
 * Walks a message string character by character, gathering plain characters into a pending run
 * that is drawn with code_string_draw, and treating each '%' plus a letter as an embedded command.
 * put_cnt selects the kind of pass: 65534 runs commands without drawing, 65535 runs commands and
 * draws all text, and lower values draw only the first put_cnt plain characters while skipping
 * most commands. One message is walked on many passes, so commands that change state are guarded
 * by one-shot flags, or by bit sets with running counters on app, and apply once each. The
 * argument readers advance app.str_num_idx and leave their delimiter in app.str_end_cod, and each
 * case copies that index back into j.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public partial class gameSystem
{
    /// <summary>
    /// Scans menustr from start for at most len loop steps, drawing from pixel x,y. put_flg packs
    /// msg_col in its low byte, sel_type in bits 8 to 11, align under mask 0x7000 and a
    /// draw-as-you-go bit 0x8000. In the comments below, a command pass has put_cnt of 65534 or
    /// more, a drawing pass has put_cnt other than 65534, and a typewriter pass has put_cnt below
    /// 65534. Returns go (1) when an E, e or T command was met. Otherwise it returns -1 when the
    /// scan passed the last character, and 0 when it stopped early at the len cap or the put_cnt
    /// limit.
    /// </summary>
    private int _code_drawString(GameLib app, string menustr, int start, int len, int x, int y, int put_flg, int put_cnt)
    {
        int j;
        int ct;
        int z;
        int align;
        int go;
        string tmp1;
        char c;
        int f;
        int wk;
        int menu_y = 0;
        int btl_dead_bit = 16384;
        string menustrtmp = "";
        // Scratch builder for appending to tmp1. Its Length is reset to 0 after every use, so no
        // text carries into the next append.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // A len of 0 is replaced by SYS_KEY_BUTTON_OFF, which then caps the number of loop steps.
        if (len == 0) len = SYS_KEY_BUTTON_OFF;
        z = 0;
        go = 0;

        // Counts only the plain characters added to the pending run; newlines and commands do not
        // count. It is compared with put_cnt to cut the text off partway on typewriter passes.
        int voice_loop = 0;
        // Taken before the centring shift below, so every line after a newline restarts at the
        // caller's x, not at the shifted start.
        int save_x = x;

        // The alignment bits are shifted down by KEY_DIR_SC_UP. align goes to code_string_draw
        // with every run; %B and a selected '@' row replace it later.
        align = (put_flg & 0x7000) >> KEY_DIR_SC_UP;

        // While msg_col is nonzero, the per-step flush after the switch is skipped. Text then
        // gathers in tmp1 until a newline, %C, %B or the end of the string. A nonzero msg_col
        // together with the 0x8000 bit also triggers the whole-string shift below.
        int msg_col = put_flg & 0xff;
        // sel_type is handed to code_string_draw with each run; %C and %w change it partway
        // through the string.
        int sel_type = (put_flg >> 8) & 0xf;

        // 表示位置揃え
        put_flg = put_flg & 0x8000;
        // tmp1 is the pending run. Plain characters collect here and are drawn and cleared at
        // newlines, %C, %B, the per-step flush and the end. put_flg has just been reduced to its
        // 0x8000 bit, so every later put_flg > 0 test checks that bit alone.
        tmp1 = string.Empty;

        // With the 0x8000 bit and a nonzero msg_col, the start x moves left by half of what
        // get_str_width reports for the whole string. For example, a reported width of 300 moves x
        // from 480 to 330.
        if ((put_flg > 0) && (msg_col != 0))
        {
            x -= get_str_width(menustr) >> 1;
        }

        // 文字列
        ct = menustr.Length;
        // menustrtmp refers to the same string as menustr. Single characters are read through
        // menustrtmp, and numbers are read from menustr.
        menustrtmp = menustr;

        // f advances once per iteration, so a whole control code counts as one step against len
        // while j may jump many characters. Cases move j themselves, and the loop's j++ then steps
        // past the last character they consumed.
        for (j = start, f = 0; (j < ct) && (f < len); j++, f++)
        {
            c = menustrtmp[j];

            switch (c)
            {
                // A newline draws the pending run at the current x unless the pass never draws. It
                // then moves down one fontHeight and returns to save_x. Newlines do not add to
                // voice_loop.
                case '\n':
                    {
                        // 改行
                        if (put_cnt != 65534)
                        {
                            if (tmp1.Length > 0) code_string_draw(app, tmp1, x, y, sel_type, msg_col, align);
                        }

                        y += app.fontHeight;
                        x = save_x;
                        tmp1 = string.Empty;
                        break;
                    }
                case '%':  // 特殊機能文字
                    {
                        // The letter after '%' selects the command. A '%' as the last character
                        // would index past the end, so every '%' must be followed by a letter.
                        c = menustrtmp[(j = j + 1)];
                        int nc;
                        // nc is an optional one-character parameter. When the character after the
                        // letter is '0' to '9', nc is that character minus KEY_DIR_SHARP;
                        // otherwise nc is 0. Codes that use nc (W, w, C, G, B) leave j on that
                        // character, so the loop increment consumes it.
                        if ((menustrtmp.Length > (j + 1)) && (menustrtmp[j + 1] >= '0' && menustrtmp[j + 1] <= '9'))
                        {
                            nc = menustrtmp[j + 1] - KEY_DIR_SHARP;
                        }
                        else
                        {
                            nc = 0;
                        }
                        // j now indexes the first character after the letter, where any arguments
                        // begin. Each case leaves j on the last character it used.
                        j++;

                        switch (c)
                        {
                            // '@' records a selection anchor: the pixel x just past the pending
                            // run, and the current y. Anchors fill uin_posi in pairs, so each row
                            // holds a start point in columns 0 and 1 and an end point in columns 2
                            // and 3. For example, uin_cnt 3 writes row 1, columns 2 and 3. Nothing
                            // is recorded when the pass never draws.
                            case '@':   // 選択用位置情報保存
                                if (put_cnt != 65534)
                                {
                                    menu_y = 0;
                                    int uout = (app.uin_cnt & 1) * 2;
                                    app.uin_posi[app.uin_cnt / 2][uout + 0] = (short)(get_str_width(tmp1) + x);
                                    app.uin_posi[app.uin_cnt / 2][uout + 1] = (short)y;

                                    // On a row's first anchor, if that row is the chosen entry
                                    // sel_idx, align becomes 2 for the text that follows.
                                    if ((app.uin_cnt % 2) == 0)
                                    {
                                        if ((app.sel_idx != -1) && (app.sel_idx == (app.uin_cnt / 2)))
                                        {
                                            align = 2;
                                        }
                                    }
                                    app.uin_cnt++;
                                    // Only typewriter passes get here, because 65534 was excluded
                                    // above. A selection list lifts the cut-off: scr_msg_put_cnt
                                    // is set to its maximum, and the local limit becomes 60 * 33 =
                                    // 1980 characters for the rest of this pass.
                                    if (put_cnt < 65535)
                                    {
                                        app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                        put_cnt = 60 * 33;
                                    }
                                }
                                // '@' takes no argument. Stepping back onto the letter makes the
                                // loop increment land on the next character, which would otherwise
                                // be skipped.
                                j--;
                                break;

                            // '~' skips the three characters that follow it: j moves two past the
                            // first, and the loop increment passes the third. Nothing else
                            // happens.
                            case '~':
                                j += 2;
                                break;

                            case 'D':	// 文字列の値を表示・設定
                            case 'U':
                            case 'F':
                            case 'f':
                                // Flag commands take (index) for D and U, or (index,value) for F
                                // and f; the character right after the letter is skipped. D writes
                                // 0, U writes 1, F writes value and f adds value to
                                // scr_flg[index]. For example, f(40,2) with scr_flg[40] at 3
                                // writes 5.
                                app.str_num_idx = j + 1;
                                int dst = 0;
                                int mth = dst;
                                int cmp;
                                if (c != 'F' && c != 'f')
                                {
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ")");
                                }
                                else
                                {
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                }
                                // str_num_get leaves str_num_idx just past the delimiter it
                                // stopped on. j therefore becomes that delimiter, and the loop
                                // continues after it; every bracketed command below ends the same
                                // way.
                                j = app.str_num_idx - 1;
                                // Applies only on command passes, and only while bit mes_flg_cnt
                                // of mes_flg_bit is clear. After applying, the bit for the count
                                // masked by KEY_DIR_17 is set and the count advances, so a pass
                                // that arrives with the same count does not apply the change
                                // again.
                                if (put_cnt >= 65534 && (app.mes_flg_bit & (0x1 << app.mes_flg_cnt)) == 0x0)
                                {
                                    if (c == 'U')
                                    {
                                        mth = 1;
                                    }
                                    else if (c == 'f')
                                    {
                                        mth += app.scr_flg[cmp];
                                    }
                                    scr_flg_set(app, cmp, mth);
                                    // chrMakChk is raised after every applied change, as it is for
                                    // variables, B_OFF and FRND/HRND with a nonzero fourth number.
                                    app.chrMakChk = true;
                                    app.mes_flg_bit |= (int)(0x1 << (app.mes_flg_cnt & KEY_DIR_17));
                                    app.mes_flg_cnt++;
                                }
                                break;

                            // Variable commands take (index,value). H writes value through
                            // scr_hensu_set, and A adds the current scr_hensu[index] first; for
                            // example, A(50,-3) with scr_hensu[50] at 10 writes 7. They use their
                            // own guard, mes_hen_bit with mes_hen_cnt, separate from the flag
                            // commands.
                            case 'A':   // Hensu値に加算
                            case 'H':   // へんすうの設定
                                app.str_num_idx = j + 1;
                                cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                j = app.str_num_idx - 1;
                                if (put_cnt >= 65534 && (app.mes_hen_bit & (0x1 << app.mes_hen_cnt)) == 0x0)
                                {
                                    if (c == 'A')
                                    {
                                        mth += app.scr_hensu[cmp];
                                    }
                                    scr_hensu_set(app, cmp, mth);
                                    app.chrMakChk = true;
                                    app.mes_hen_bit |= (int)(0x1 << (app.mes_hen_cnt & KEY_DIR_17));
                                    app.mes_hen_cnt++;
                                }
                                break;

                            // Appends code_put_work[nc], formatted by NumKeta with z (which stays
                            // 0), to the pending run; for example, W2 inserts code_put_work[2]. If
                            // no digit follows, slot 0 is used and the following character is
                            // still swallowed by the loop increment.
                            case 'W':      // へんすう
                                sb.Append(tmp1);
                                sb.Append(NumKeta(app, app.code_put_work[nc], z));
                                tmp1 = sb.ToString();
                                sb.Length = 0;
                                break;

                            // Appends the string slot code_put_work_str[nc] through StrKeta.
                            case 'w':
                                dst = 0;
                                // Digits 0 and 1 read slots 0 and 1 and then shift x left by half
                                // the width of the whole pending run to centre it. Digits 2 and 3
                                // read the same slots without the shift; for example, w3 reads
                                // slot 1 uncentred.
                                if (nc >= 2)
                                {
                                    nc -= 2;
                                    dst = 1;
                                }
                                sb.Append(tmp1);
                                sb.Append(StrKeta(app, app.code_put_work_str[nc], z));
                                tmp1 = sb.ToString();
                                sb.Length = 0;
                                if (dst == 0)
                                {
                                    x -= get_str_width(tmp1) >> 1;
                                }

                                // When scr_hensu[318] is nonzero on a drawing pass, the icon
                                // item_col_idx2 is drawn next to the text, and the text takes
                                // item_col_idx as its sel_type. The two layouts use different icon
                                // offsets and sizes, and the non-japan layout also pulls x back 14
                                // pixels.
                                if ((app.scr_hensu[318] != 0) && (put_cnt != 65534))
                                {
                                    if (japan)
                                    {
                                        draw_ptn_sub(app, app.item_col_idx2, x - KEY_DIR_31, y + menu_y - 6 - 8, 60, 60, 0);
                                    }
                                    else
                                    {
                                        draw_ptn_sub(app, app.item_col_idx2, x - KEY_DIR_MOVE - 8, y + menu_y - KEY_DIR_10 + 10, 62, 62, 0);
                                        x -= 14;
                                    }
                                    sel_type = app.item_col_idx;
                                    // tbox_wep_idx counts from 1, so 0 means none. The weapon id
                                    // is the high byte of scr_hensu[1700 + tbox_wep_idx - 1], and
                                    // its option slots are drawn ending at x 480. For example, 3
                                    // slots start at x 480 - 120 = 360, y 316.
                                    if (app.tbox_wep_idx > 0)
                                    {
                                        int num = get_wep_slot_num(app, (short)((app.scr_hensu[1700 + app.tbox_wep_idx - 1] >> 8) & 0x00ff));
                                        if (num > 0)
                                        {
                                            wep_option_draw(app, 480 - (60 * (num - 1)), 16 + 300, (short)((app.scr_hensu[1700 + app.tbox_wep_idx - 1] >> 8) & 0x00ff), 3);
                                        }
                                    }
                                }
                                break;

                            case 'C':      // msg_col
                                // Before the style changes, pending text is drawn with the old
                                // settings, so a %C splits the run. This happens only while the
                                // 0x8000 bit is clear, because with the bit set the run has
                                // already been drawn step by step.
                                if ((put_cnt != 65534) && (put_flg == 0) && (tmp1.Length > 0))
                                {
                                    // If a %G run is open, its text is centred on x 480 using
                                    // cur_msg_len; for example, a cur_msg_len of 200 draws from
                                    // 380. cur_msg_len and msg_col are then reset, so the text
                                    // after it flows on from the end of the centred run.
                                    if (msg_col != 0)
                                    {
                                        x = (480) - app.cur_msg_len / 2;
                                        if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                        {
                                            x = (480) - app.cur_msg_len / 2;
                                        }
                                        app.cur_msg_len = 0;
                                        msg_col = 0;
                                    }
                                    code_string_draw(app, tmp1, x, y + menu_y, sel_type, msg_col, align);
                                    x += get_str_width(tmp1);
                                    tmp1 = string.Empty;
                                }
                                else if (msg_col != 0)
                                {
                                    // With nothing to draw, closing a %G run still moves x to the
                                    // centred start. cur_msg_len is read here and then reset to 0.
                                    msg_col = 0;
                                    x = (480) - app.cur_msg_len / 2;
                                    if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                    {
                                        // In a selection layout (scr_msg_disp_up_flg 0 with
                                        // scr_msg_wait 2), row uin_cnt_max - 2 of sel_btn_pos_tbl
                                        // is used: column 0 is added, column 1 is halved, column 2
                                        // is multiplied by uin_cnt / 2, and cur_msg_len is
                                        // subtracted in two halves.
                                        dst = app.uin_cnt_max - 2;
                                        if (dst >= 0)
                                        {
                                            // For example, a row 100, 200, 250 with uin_cnt 2 and
                                            // cur_msg_len 80 gives 100 + 250 + 100 - 40 - 40 =
                                            // 370. A negative row index keeps x at 480 -
                                            // cur_msg_len / 2.
                                            x = 0 + sel_btn_pos_tbl[dst, 0] + (app.uin_cnt / 2) * sel_btn_pos_tbl[dst, 2] + (sel_btn_pos_tbl[dst, 1] / 2) - (app.cur_msg_len / 2) - (app.cur_msg_len / 2);
                                        }
                                    }
                                    app.cur_msg_len = 0;
                                }
                                // Digit 7 selects the item style, and sel_type becomes
                                // item_col_idx. On a drawing pass with scr_hensu[318] at 0 and an
                                // icon index set, the icon is drawn at x, and the non-japan layout
                                // then advances x by KEY_DIR_29.
                                if (nc == 7)
                                {
                                    if (((app.scr_hensu[318] == 0) && (put_cnt != 65534)) && (app.item_col_idx2 != -1))
                                    {
                                        if (japan)
                                        {
                                            draw_ptn_sub(app, app.item_col_idx2, x - KEY_DIR_31, y + menu_y - 8, 60, 60, 0);
                                        }
                                        else
                                        {
                                            draw_ptn_sub(app, app.item_col_idx2, x - 8, y + menu_y - 7, 62, 62, 0);
                                            x += KEY_DIR_29;
                                        }
                                    }
                                    sel_type = app.item_col_idx;
                                }
                                else
                                {
                                    // Any other digit becomes sel_type directly.
                                    sel_type = nc;
                                }
                                // Setting the 0x8000 bit afterwards makes following characters
                                // draw as they arrive, as long as msg_col stays 0.
                                put_flg = 0x8000;
                                break;

                            // %G opens a centred run. x is reset to 480, msg_col becomes 1, the
                            // 0x8000 bit is cleared and cur_center_flg is set, so characters
                            // gather in tmp1 until %C centres and draws them.
                            case 'G':
                                x = (480);
                                if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
                                {
                                    x = (480);
                                }
                                put_flg = 0;
                                msg_col = 1;
                                app.cur_center_flg = 1;
                                // On a typewriter pass, a %G with no digit (or with 0) also sets
                                // scr_msg_put_cnt to scr_msg_cnt_max.
                                if ((put_cnt < 65534) && (nc == 0))
                                {
                                    app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                }
                                break;

                            // %B first draws pending text with the old alignment, but only while
                            // the 0x8000 bit is clear and the pass draws.
                            case 'B':
                                if ((put_cnt != 65534) && (put_flg == 0) && (tmp1.Length > 0))
                                {
                                    code_string_draw(app, tmp1, x, y + menu_y, sel_type, msg_col, align);
                                    x += get_str_width(tmp1);
                                    tmp1 = string.Empty;
                                }
                                // The digit becomes align for what follows, and the 0x8000 bit is
                                // set as it is for %C.
                                align = nc;
                                put_flg = 0x8000;
                                break;

                            // Only the bracket form K(n) does anything. Without '(', the loop
                            // increment just consumes the next character.
                            case 'K':
                                char mac = menustrtmp[j];
                                if (mac == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    j = app.str_num_idx - 1;
                                    // Applied on command passes once per message, guarded by
                                    // mes_medal_flg. n is narrowed to short before it is added to
                                    // scr_hensu[255].
                                    if (put_cnt >= 65534 && app.mes_medal_flg == 0)
                                    {
                                        app.scr_hensu[255] += (short)cmp;
                                        // A positive n is added a second time while item 327 is
                                        // held; for example, n 5 then adds 10.
                                        if (cmp > 0)
                                        {
                                            if (get_have_item_num(app, 327, 1) > 0)
                                            {
                                                app.scr_hensu[255] += (short)cmp;
                                            }
                                        }
                                        // The total is clamped to 0..9999 after both additions.
                                        // For example, 9995 plus a doubled 5 becomes 9999.
                                        if (app.scr_hensu[255] >= 9999)
                                        {
                                            app.scr_hensu[255] = 9999;
                                        }
                                        else if (app.scr_hensu[255] < 0)
                                        {
                                            app.scr_hensu[255] = 0;
                                        }

                                        // A negative n also adds its size to the 32-bit value read
                                        // and written at scr_hensu 1007 with sint_*, capped at
                                        // 99999999; for example, n -30 adds 30.
                                        if (cmp < 0)
                                        {
                                            sint_add(app, app.scr_hensu, 1007, (-1) * cmp);
                                            if (sint_get(app, app.scr_hensu, 1007) > 99999999)
                                            {
                                                sint_set(app, app.scr_hensu, 1007, 99999999);
                                            }
                                        }
                                        app.mes_medal_flg = 1;
                                    }
                                }

                                break;

                            // %h<slot><two-digit number> sets a portrait, and is read only on
                            // command passes. j moves 2 so the loop increment consumes the third
                            // digit; int.Parse needs all three to be digits.
                            case 'h':       // 表情
                                if (put_cnt >= 65534)
                                {
                                    cmp = int.Parse(menustr.Substring(j, 1));
                                    mth = int.Parse(menustr.Substring(j + 1, 2));

                                    // Slot 3 clears face_type, mouth_type and tere_type for all
                                    // three positions. bup_all_clr_flg then makes later slot-3
                                    // requests do nothing.
                                    if (cmp != 3 || app.bup_all_clr_flg == 0)
                                    {
                                        if (cmp == 3)
                                        {
                                            for (dst = 0; dst < 3; dst++)
                                            {
                                                app.face_type[dst] = 0;
                                                app.mouth_type[dst] = 0;
                                                app.tere_type[dst] = 0;
                                            }
                                            app.bup_all_clr_flg = 1;
                                        }
                                        else
                                        {
                                            // A single slot is cleared at cmp, folded as
                                            // (cmp - 4) % 3 when cmp is above 3.
                                            dst = cmp;
                                            if (dst > 3)
                                            {
                                                dst -= 4;
                                                dst %= 3;
                                            }
                                            app.face_type[dst] = 0;
                                            app.mouth_type[dst] = 0;
                                            app.tere_type[dst] = 0;
                                        }

                                        // Slots above 3 set tere_type[cmp - 4] to 1, and cmp then
                                        // refers to that position for the comparison below.
                                        if (cmp > 3)
                                        {
                                            cmp -= 4;
                                            app.tere_type[cmp] = 1;
                                        }
                                        // bup_set runs when the number differs from bupOldNum for
                                        // the slot, and always for slot 3. Otherwise the same
                                        // picture is only redrawn by setting bits 1 and 512 of
                                        // cptDrw, and the slot becomes bup_active_pos if its old
                                        // number is 1..10.
                                        if (cmp == 3 || app.bupOldNum[cmp] != mth)
                                        {
                                            bup_set(app, mth, cmp);
                                        }
                                        else
                                        {
                                            app.cptDrw |= 1 | 512;
                                            if (app.bupOldNum[cmp] != 0 && app.bupOldNum[cmp] < 11) app.bup_active_pos = (short)cmp;
                                        }
                                    }
                                }
                                j = j + 2;
                                break;

                            // %l takes seven digits: slot (one), number (two), face (two) and
                            // mouth (two). j moves 6 and the loop increment consumes the seventh.
                            // The digits are parsed only on command passes.
                            case 'l':       // 口パク
                                if (put_cnt >= 65534)
                                {
                                    cmp = int.Parse(menustr.Substring(j, 1));
                                    mth = int.Parse(menustr.Substring(j + 1, 2));

                                    if (cmp != 3 || app.bup_all_clr_flg == 0)
                                    {
                                        if (cmp == 3)
                                        {
                                            for (dst = 0; dst < 3; dst++)
                                            {
                                                app.face_type[dst] = 0;
                                                app.mouth_type[dst] = 0;
                                                app.tere_type[dst] = 0;
                                                app.face_sub_type[dst] = 0;
                                                app.mouth_sub_type[dst] = 0;
                                            }
                                            app.bup_all_clr_flg = 1;
                                        }
                                        else
                                        {
                                            // Slot digits 4 to 9 fold onto positions 0 to 2 as
                                            // (cmp - 4) % 3; for example, 8 gives position 1.
                                            // Unlike %h, a single slot also receives the face and
                                            // mouth values.
                                            dst = cmp;
                                            if (dst > 3)
                                            {
                                                dst -= 4;
                                                dst %= 3;
                                            }

                                            app.face_type[dst] = 0;
                                            app.mouth_type[dst] = 0;
                                            app.tere_type[dst] = 0;

                                            app.face_sub_type[dst] = 0;
                                            app.mouth_sub_type[dst] = 0;

                                            app.face_type[dst] = (sbyte)(int.Parse(menustr.Substring(j + 3, 2)));
                                            app.mouth_type[dst] = (sbyte)(int.Parse(menustr.Substring(j + 5, 2)));
                                        }

                                        if (cmp > 3)
                                        {
                                            // Slots 7 to 9 set tere_type 2 and split each
                                            // two-digit value into tens (the sub type) and units.
                                            // For example, l7012345 gives position 0 number 1,
                                            // face_sub_type 2, face_type 3, mouth_sub_type 4 and
                                            // mouth_type 5. Slots 4 to 6 set tere_type 1 and keep
                                            // the values whole.
                                            if (cmp >= 7)
                                            {
                                                // 表情テレ顔
                                                cmp -= 7;
                                                app.tere_type[cmp] = 2;
                                                app.face_sub_type[cmp] = (sbyte)(app.face_type[cmp] / 10);
                                                app.mouth_sub_type[cmp] = (sbyte)(app.mouth_type[cmp] / 10);
                                                app.face_type[cmp] %= 10;    // 1桁
                                                app.mouth_type[cmp] %= 10;     // 1桁
                                            }
                                            else
                                            {
                                                cmp -= 4;
                                                app.tere_type[cmp] = 1;
                                            }
                                        }
                                        if (cmp == 3 || app.bupOldNum[cmp] != mth)
                                        {
                                            bup_set(app, mth, cmp);
                                        }
                                        else
                                        {
                                            app.cptDrw |= 1 | 512;
                                            if (app.bupOldNum[cmp] != 0 && app.bupOldNum[cmp] < 11) app.bup_active_pos = (short)cmp;
                                        }
                                    }
                                }
                                j = j + 6;
                                break;


                            // %E always makes the method return 1, whether or not an effect
                            // starts. There are two forms: a bracketed list of five numbers, or
                            // nine fixed digits (one digit, then four pairs).
                            case 'E':       // エフェクト
                                go = 1;
                                char efc = menustrtmp[j];

                                // A new effect is set only when efe_draw_flg is 0. The bracket
                                // arguments are parsed either way, so j always moves past them.
                                if (app.efe_draw_flg == 0)
                                {
                                    if (efc == '(')
                                    {   // 次に文字列あり
                                        // The five numbers go to efe_set in the order written.
                                        // They are applied only on command passes.
                                        app.str_num_idx = j + 1;
                                        mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        int no1 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        int no2 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        int no3 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        j = app.str_num_idx - 1;
                                        if (put_cnt >= 65534)
                                        {
                                            efe_set(app, mth, cmp, no1, no2, no3);
                                        }
                                    }
                                    else
                                    {
                                        if (put_cnt >= 65534)
                                        {
                                            cmp = int.Parse(menustr.Substring(j, 1));
                                            efe_set(app, cmp, int.Parse(menustr.Substring(j + 1, 2)),
                                                int.Parse(menustr.Substring(j + 3, 2)), int.Parse(menustr.Substring(j + 5, 2)), int.Parse(menustr.Substring(j + 7, 2)));
                                        }
                                        // The fixed form spans nine digits: j moves 8 and the loop
                                        // increment passes the ninth. Its digits are parsed only
                                        // on command passes.
                                        j = j + 8;
                                    }

                                    // After an effect is set on a command pass, an
                                    // efe_draw_next_bg of 99 becomes 0 and one of 9 becomes
                                    // scr_hensu[1090]; other values are left alone.
                                    if (put_cnt >= 65534)
                                    {
                                        // エフェクト終了時に背景を戻す
                                        if (app.efe_draw_next_bg == 99)
                                        {
                                            app.efe_draw_next_bg = 0;
                                        }
                                        else if (app.efe_draw_next_bg == 9)
                                        {
                                            app.efe_draw_next_bg = app.scr_hensu[1090];
                                        }
                                    }
                                }
                                else
                                {
                                    // While an effect is running, each command pass advances it
                                    // with disp_efe_ctrl until bit 128 of efe_draw_flg appears.
                                    // When that bit first shows up and efe_draw_key_wait is
                                    // nonzero, the wait is set to 2.
                                    if (put_cnt >= 65534)
                                    {
                                        if ((app.efe_draw_flg & 128) == 0)
                                        {
                                            disp_efe_ctrl(app);
                                            if ((app.efe_draw_flg & 128) != 0)
                                            {
                                                if (app.efe_draw_key_wait != 0)
                                                {
                                                    app.efe_draw_key_wait = 2;
                                                }
                                            }
                                        }
                                    }
                                    // The running-effect branch skips the arguments in the same
                                    // way: up to ')' for the bracket form, or nine digits for the
                                    // fixed form.
                                    if (efc == '(')
                                    {   // 次に文字列あり
                                        app.str_num_idx = j + 1;
                                        str_num_get(app, menustr, app.str_num_idx, ")");
                                        j = app.str_num_idx - 1;
                                    }
                                    else
                                    {
                                        j = j + 8;
                                    }
                                }
                                break;

                            // %M<kind><two digits>: kind 0 goes through the scr_bgm_req_flg guard
                            // and any other kind through scr_snd_req_flg, so each is requested at
                            // most once. The digits are parsed only on command passes.
                            case 'M':       // BGM
                                if (put_cnt >= 65534)
                                {
                                    cmp = int.Parse(menustr.Substring(j, 1));
                                    mth = int.Parse(menustr.Substring(j + 1, 2));

                                    if (cmp == 0)
                                    {
                                        // BGM
                                        if (app.scr_bgm_req_flg == 0)
                                        {
                                            scr_snd_req(app, cmp, mth);
                                            app.scr_bgm_req_flg = 1;
                                        }
                                    }
                                    else
                                    {
                                        // SE
                                        if (app.scr_snd_req_flg == 0)
                                        {
                                            scr_snd_req(app, cmp, mth);
                                            app.scr_snd_req_flg = 1;
                                        }
                                    }
                                }
                                // Moving j by 2 lets the loop increment consume the third digit.
                                j = j + 2;
                                break;

                            // %N<three digits> changes the name window, and acts only when the
                            // code differs from name_win_cod. j moves 2 so the loop increment
                            // consumes the third digit.
                            case 'N':       // 名前
                                if (put_cnt >= 65534)
                                {
                                    cmp = int.Parse(menustr.Substring(j, 3));
                                    if (app.name_win_cod != cmp)
                                    {
                                        app.name_win_cod = (short)cmp;
                                        // 999 sets bup_active_num to -1 and leaves name_win_idx
                                        // unchanged. Codes below 10 become bup_active_num
                                        // directly, and larger codes set it to KEY_DIR_SC_DN.
                                        if (app.name_win_cod != 999)
                                        {
                                            app.name_win_idx = app.name_win_cod;
                                            if (app.name_win_cod < 10)
                                            {
                                                app.bup_active_num = app.name_win_cod;
                                            }
                                            else
                                            {
                                                app.bup_active_num = KEY_DIR_SC_DN;
                                            }
                                        }
                                        else
                                        {
                                            app.bup_active_num = -1;
                                        }
                                    }
                                }
                                j = j + 2;
                                break;

                            // The bracket form i(set,offset[,count]) uses item item_base_tbl[set]
                            // + offset; for example, i(2,5) uses item_base_tbl[2] + 5.
                            case 'i':       // 持ってるアイテム1
                                c = menustrtmp[j];
                                if (c == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");

                                    wk = 1;
                                    // A third number is read only when the second ended on a
                                    // delimiter other than ')'; otherwise the count stays 1.
                                    if (app.str_end_cod != ')') wk = str_num_get(app, menustr, app.str_num_idx, ",)");

                                    j = app.str_num_idx - 1;
                                    // Applied on command passes once per occurrence, guarded by
                                    // item_set_flg with item_set_cnt.
                                    if (put_cnt >= 65534 && (app.item_set_flg & (0x1 << app.item_set_cnt)) == 0x0)
                                    {
                                        // Stores the item's icon and a style of 10 + set; %C7 and
                                        // %w use these to draw the icon. The count goes to
                                        // item_chk_cnt, and item_chk(..., 1) is written to
                                        // scr_flg[1].
                                        app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[mth] + cmp);
                                        app.item_col_idx = 10 + mth;
                                        app.item_chk_cnt = wk;
                                        app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[mth] + cmp, 1);
                                        app.item_set_flg |= (int)(0x1 << (app.item_set_cnt & KEY_DIR_17));
                                        app.item_set_cnt++;
                                    }
                                }
                                else
                                {
                                    // The short form i<two digits> passes a raw item id to
                                    // item_chk, and leaves the icon, style and count untouched. j
                                    // moves 1 so both digits are consumed.
                                    if (put_cnt >= 65534 && (app.item_set_flg & (0x1 << app.item_set_cnt)) == 0x0)
                                    {
                                        cmp = int.Parse(menustr.Substring(j, 2));
                                        app.scr_flg[1] = (sbyte)item_chk(app, cmp, 1);
                                        app.item_set_flg |= (int)(0x1 << (app.item_set_cnt & KEY_DIR_17));
                                        app.item_set_cnt++;
                                    }
                                    j = j + 1;
                                }
                                break;


                            case 'I':       // 持ってるアイテム2
                                c = menustrtmp[j];
                                if (c == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    wk = 1;
                                    if (app.str_end_cod != ')') wk = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    j = app.str_num_idx - 1;
                                    if (put_cnt >= 65534 && (app.item_clr_flg & (0x1 << app.item_clr_cnt)) == 0x0)
                                    {
                                        app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[mth] + cmp);
                                        app.item_col_idx = 10 + mth;
                                        app.item_chk_cnt = wk;
                                        app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[mth] + cmp, 0);
                                        app.item_clr_flg |= (int)(0x1 << (app.item_clr_cnt & KEY_DIR_17));
                                        app.item_clr_cnt++;
                                    }
                                }
                                else
                                {
                                    // In the short form the two digits are parsed on every command
                                    // pass, even when the guard bit is already set.
                                    if (put_cnt >= 65534)
                                    {
                                        cmp = int.Parse(menustr.Substring(j, 2));
                                        if ((app.item_clr_flg & (0x1 << app.item_clr_cnt)) == 0x0)
                                        {
                                            app.scr_flg[1] = (sbyte)item_chk(app, cmp, 0);
                                            app.item_clr_flg |= (int)(0x1 << (app.item_clr_cnt & KEY_DIR_17));
                                            app.item_clr_cnt++;
                                        }
                                    }
                                    j = j + 1;
                                }
                                break;

                            // %j(...) evaluates a branch on command passes while msg_if_jyoken is
                            // -1. Each failing condition sets cmp to 1, so cmp stays 0 only if
                            // every condition joined by '&' holds. After ':' come targets
                            // separated by ':', stored in order; cmp then picks target 0 (all
                            // held) or target 1.
                            case 'j':       // If文
                                app.str_num_idx = j + 1;
                                app.str_end_cod = (char)0;
                                cmp = 0;
                                mth = 0;
                                dst = 0;
                                wk = 0;
                                // On other passes, or once a branch has been chosen, the whole
                                // argument list is skipped up to ')'.
                                if (put_cnt >= 65534 && app.msg_if_jyoken == -1)
                                {
                                    app.msg_if_jmp_cnt = 0;
                                    while (app.str_end_cod != ')')
                                    {
                                        // wk 0 means a condition is being read, and wk 1 means a
                                        // target is being read.
                                        if (wk == 0)
                                        {
                                            // msg_cmd_get reads a command name into msg_cmd_str
                                            // and its numbers into msg_num, with msg_num_cnt
                                            // numbers. A condition with no numbers is ignored.
                                            msg_cmd_get(app, menustr, app.str_num_idx, "&:,)");
                                            if (app.msg_num_cnt > 0)
                                            {
                                                // FON fails when bit 0 of scr_flg[n] is clear, and
                                                // FOF fails when it is set. FEQ fails unless the
                                                // flag equals the value, FDE fails when the flag is
                                                // below it, and FSE fails when it is above.
                                                if (app.msg_cmd_str == "FON")
                                                {
                                                    if ((app.scr_flg[app.msg_num[0]] & 0x1) == 0x0)
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "FOF")
                                                {
                                                    if ((app.scr_flg[app.msg_num[0]] & 0x1) != 0x0)
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "FEQ")
                                                {
                                                    if (app.scr_flg[app.msg_num[0]] != app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "FDE")
                                                {
                                                    if (app.scr_flg[app.msg_num[0]] < app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "FSE")
                                                {
                                                    if (app.scr_flg[app.msg_num[0]] > app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "HEQ")
                                                {
                                                    // H conditions call hen_calc_chk on the variable
                                                    // first, then compare hensu_chk_data_get's result
                                                    // with the value. HEQ needs equal, HNE not equal,
                                                    // HDE at least and HSE at most.
                                                    hen_calc_chk(app, app.msg_num[0]);
                                                    if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) != app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "HNE")
                                                {
                                                    hen_calc_chk(app, app.msg_num[0]);
                                                    if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) == app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "HDE")
                                                {
                                                    hen_calc_chk(app, app.msg_num[0]);
                                                    if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) < app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "HSE")
                                                {
                                                    hen_calc_chk(app, app.msg_num[0]);
                                                    if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) > app.msg_num[1])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "HBIT")
                                                {
                                                    hen_calc_chk(app, app.msg_num[0]);
                                                    // HBIT fails when sint_bit_get(scr_hensu,
                                                    // msg_num[0], msg_num[1], msg_num[2] + 1) returns 0.
                                                    if (sint_bit_get(app, app.scr_hensu, app.msg_num[0], app.msg_num[1], (app.msg_num[2] + 1)) == 0)
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "IEQ2")
                                                {
                                                    // Item conditions borrow j as scratch; j is restored
                                                    // from str_num_idx after the case, so the loop index
                                                    // is not disturbed. IEQ2, IDE2 and ISE2 compare the
                                                    // count from get_have_item_num with msg_num[2].
                                                    j = app.msg_num[0];
                                                    mth = item_base_tbl[j] + app.msg_num[1];

                                                    if (get_have_item_num(app, (short)mth, 0) != app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "IDE2")
                                                {
                                                    j = app.msg_num[0];
                                                    mth = item_base_tbl[j] + app.msg_num[1];

                                                    if (get_have_item_num(app, (short)mth, 0) < app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "ISE2")
                                                {
                                                    j = app.msg_num[0];
                                                    mth = item_base_tbl[j] + app.msg_num[1];

                                                    if (get_have_item_num(app, (short)mth, 0) > app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "IEQ")
                                                {
                                                    j = app.msg_num[0];
                                                    // IEQ, IDE and ISE compare the low byte of a flag
                                                    // instead. Item ids below 286 map to scr_flg[660 +
                                                    // id], and higher ids to scr_flg[600 + id - 286].
                                                    // For example, id 10 reads scr_flg[670] and id 290
                                                    // reads scr_flg[604].
                                                    if (item_base_tbl[j] + app.msg_num[1] < 286)
                                                    {
                                                        mth = 660 + item_base_tbl[j] + app.msg_num[1];
                                                    }
                                                    else
                                                    {
                                                        mth = 600 + item_base_tbl[j] + app.msg_num[1] - 286;
                                                    }
                                                    if ((app.scr_flg[mth] & 0xff) != app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "IDE")
                                                {
                                                    j = app.msg_num[0];
                                                    if (item_base_tbl[j] + app.msg_num[1] < 286)
                                                    {
                                                        mth = 660 + item_base_tbl[j] + app.msg_num[1];
                                                    }
                                                    else
                                                    {
                                                        mth = 600 + item_base_tbl[j] + app.msg_num[1] - 286;
                                                    }
                                                    if ((app.scr_flg[mth] & 0xff) < app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "ISE")
                                                {
                                                    j = app.msg_num[0];
                                                    if (item_base_tbl[j] + app.msg_num[1] < 286)
                                                    {
                                                        mth = 660 + item_base_tbl[j] + app.msg_num[1];
                                                    }
                                                    else
                                                    {
                                                        mth = 600 + item_base_tbl[j] + app.msg_num[1] - 286;
                                                    }
                                                    if ((app.scr_flg[mth] & 0xff) > app.msg_num[2])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "GEQ")
                                                {
                                                    // G conditions compare the 32-bit value at scr_hensu
                                                    // 308, read through sint_get, with msg_num[0].
                                                    if (sint_get(app, app.scr_hensu, 308) != app.msg_num[0])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "GDE")
                                                {
                                                    if (sint_get(app, app.scr_hensu, 308) < app.msg_num[0])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "GSE")
                                                {
                                                    if (sint_get(app, app.scr_hensu, 308) > app.msg_num[0])
                                                    {
                                                        cmp = 1;
                                                    }
                                                }
                                                else if (app.msg_cmd_str == "SKLCHK")
                                                {
                                                    // SKLCHK fails when bit msg_num[1] + 1 is clear in
                                                    // the block starting at 602 + msg_num[0] *
                                                    // KEY_DIR_1. These are the same bits that SKLSET
                                                    // sets.
                                                    if (sint_bit_get(app, app.scr_hensu, 602 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, (app.msg_num[1] + 1)) == 0)
                                                    {
                                                        cmp = 1;
                                                    }
                                                }

                                                // A ':' after a condition switches to reading
                                                // targets; any other delimiter keeps reading
                                                // conditions.
                                                if (app.str_end_cod == ':')   // 次まではコマンドが有効
                                                {
                                                    wk = 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A target that starts with a quote marks
                                            // msg_if_jmp_lavel_adr for that entry.
                                            app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 0;
                                            if (menustrtmp[app.str_num_idx] == '\'')
                                            {
                                                app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 1;
                                            }
                                            // A plain target is a label on map scr_hensu[299]. A
                                            // target whose first number ends in ',' is read as
                                            // map,x,y,direction,label instead. x, y and direction
                                            // stay -1 when they are not given.
                                            mth = app.scr_hensu[299];
                                            dst = str_num_get(app, menustr, app.str_num_idx, "#:,)");
                                            int chk = -1;

                                            int jmp_x = chk;
                                            int jmp_y = chk;
                                            int jmp_muki = chk;

                                            if (app.str_end_cod == ',')
                                            {
                                                mth = dst;
                                                jmp_x = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                jmp_y = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                jmp_muki = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                dst = str_num_get(app, menustr, app.str_num_idx, "#:,)");
                                            }

                                            app.msg_if_jmp_map[app.msg_if_jmp_cnt] = mth;       // Jump先のマップ番号
                                            app.msg_if_jmp_lavel[app.msg_if_jmp_cnt] = dst;     // Jump先のラベル名
                                            app.msg_if_jmp_x[app.msg_if_jmp_cnt] = jmp_x;       // Jump先のX座標
                                            app.msg_if_jmp_y[app.msg_if_jmp_cnt] = jmp_y;       // Jump先のY座標
                                            app.msg_if_jmp_muki[app.msg_if_jmp_cnt] = jmp_muki; // Jump先の向き
                                            app.msg_if_jmp_cnt++;
                                            // '#' closes a group. If the group's conditions held
                                            // and its first label is nonzero, the rest up to ')'
                                            // is skipped and exactly that target is kept.
                                            // Otherwise all working values are reset and the next
                                            // group's conditions are read, like an else-if chain.
                                            if (app.str_end_cod == '#')
                                            {
                                                if (cmp == 0)
                                                {
                                                    if (app.msg_if_jmp_lavel[cmp] != 0)
                                                    {
                                                        str_num_get(app, menustr, app.str_num_idx, ")");
                                                        app.msg_if_jmp_cnt = 1;
                                                    }
                                                    else
                                                    {
                                                        dst = mth = cmp = wk = 0;
                                                        app.msg_if_jmp_cnt = 0;
                                                    }
                                                }
                                                else
                                                {
                                                    dst = mth = cmp = wk = 0;
                                                    app.msg_if_jmp_cnt = 0;
                                                }
                                            }
                                        }
                                    }
                                    // After ')', cmp picks a stored target. A nonzero label
                                    // records cmp in msg_if_jyoken, and a zero label clears the
                                    // target count. A missing target, such as a failed condition
                                    // with only one target, leaves msg_if_jyoken at -1.
                                    if (cmp < app.msg_if_jmp_cnt)
                                    {
                                        if (app.msg_if_jmp_lavel[cmp] != 0)
                                        {
                                            app.msg_if_jyoken = cmp;
                                        }
                                        else
                                        {
                                            app.msg_if_jmp_cnt = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    str_num_get(app, menustr, app.str_num_idx, ")");
                                }
                                // Restoring j here also undoes the scratch use of j by the item
                                // conditions.
                                j = app.str_num_idx - 1;
                                break;

                            // J(...) and R(...) fill the msg_jmp_* fields. msg_jmp_flg is 1 for J
                            // and 2 for R, and 3 for either letter when the argument starts with a
                            // quote. Without '(', only the next character is consumed.
                            case 'J':       // Jump文
                            case 'R':       // RJump文
                                char jc = menustrtmp[j];
                                if (jc == '(')
                                {   // 次に番号あり
                                    int isrt = 0;
                                    app.str_num_idx = j + 1;

                                    cmp = app.scr_hensu[299];
                                    if (menustr[app.str_num_idx] == '\'')
                                    {
                                        isrt = 1;
                                    }
                                    // The argument is either a label or map,x,y,direction,label.
                                    // The map defaults to scr_hensu[299], and x, y and direction
                                    // default to -1.
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int chk = -1;

                                    int jmp_x = chk;
                                    int jmp_y = chk;
                                    int jmp_muki = chk;
                                    if (app.str_end_cod == ',')
                                    {
                                        cmp = mth;  // Jump先のマップ番号
                                        jmp_x = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        jmp_y = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        jmp_muki = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    }
                                    j = app.str_num_idx - 1;
                                    // A jump is stored on command passes only while msg_jmp_flg is
                                    // 0, so the first jump met in a message is the one kept.
                                    if (put_cnt >= 65534 && app.msg_jmp_flg == 0)
                                    {
                                        if (isrt != 0)
                                        {
                                            app.msg_jmp_flg = 3;
                                        }
                                        else if (c == 'R')
                                        {
                                            app.msg_jmp_flg = 2;
                                        }
                                        else
                                        {
                                            app.msg_jmp_flg = 1;
                                        }
                                        app.msg_jmp_lavel = mth;
                                        app.msg_jmp_map = cmp;
                                        app.msg_jmp_x = jmp_x;
                                        app.msg_jmp_y = jmp_y;
                                        app.msg_jmp_muki = jmp_muki;
                                    }
                                }
                                break;


                            // %c(...) runs a comma-separated list of named commands, each read by
                            // msg_cmd_get. A command runs only on command passes, and only when it
                            // carries at least one number. Most of them have no per-occurrence
                            // guard and compare before they write, so repeating them changes
                            // nothing.
                            case 'c':   // COMMAND
                                app.str_num_idx = j + 1;
                                app.str_end_cod = (char)0;
                                while (app.str_end_cod != ')')
                                {
                                    msg_cmd_get(app, menustr, app.str_num_idx, ",)");
                                    if (put_cnt >= 65534 && app.msg_num_cnt > 0)
                                    {
                                        if ((app.msg_cmd_str == "YAD"))
                                        {
                                            // YAD runs once while scr_yad_flg is 0. The six party
                                            // slots are scr_hensu[269..274], and negative entries
                                            // are empty.
                                            if (app.scr_yad_flg == 0)
                                            {
                                                // With one number, every present member is
                                                // processed. With more numbers, only members whose
                                                // ids appear in msg_num[1] onward are processed.
                                                if (app.msg_num_cnt == 1)
                                                {
                                                    for (j = 0; j < 6; j++)
                                                    {
                                                        // cmp is the member id held in the slot. Its 32-bit
                                                        // pair at 394/1115 + id takes chr_para_get(id, 8),
                                                        // scr_hensu[410 + id] becomes the sum of entries
                                                        // 418, 554 and 730 + id, and entry 800 + id copies
                                                        // 792 + id.
                                                        cmp = app.scr_hensu[269 + j];
                                                        if (cmp >= 0)
                                                        {
                                                            sint_set2(app, app.scr_hensu, 394 + cmp, 1115 + cmp, chr_para_get(app, cmp, 8));
                                                            app.scr_hensu[410 + cmp] = (short)(app.scr_hensu[418 + cmp] + app.scr_hensu[554 + cmp] + app.scr_hensu[730 + cmp]);
                                                            app.scr_hensu[864 + cmp] &= (short)btl_dead_bit;
                                                            app.scr_hensu[800 + cmp] = app.scr_hensu[792 + cmp];
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (wk = 1; wk < app.msg_num_cnt; wk++)
                                                    {
                                                        for (j = 0; j < 6; j++)
                                                        {
                                                            cmp = app.scr_hensu[269 + j];
                                                            if (cmp >= 0 && cmp == app.msg_num[wk])
                                                            {
                                                                sint_set2(app, app.scr_hensu, 394 + cmp, 1115 + cmp, chr_para_get(app, cmp, 8));
                                                                app.scr_hensu[410 + cmp] = (short)(app.scr_hensu[418 + cmp] + app.scr_hensu[554 + cmp] + app.scr_hensu[730 + cmp]);
                                                                app.scr_hensu[864 + cmp] &= (short)btl_dead_bit;
                                                                app.scr_hensu[800 + cmp] = app.scr_hensu[792 + cmp];
                                                            }
                                                        }
                                                    }
                                                }
                                                app.scr_yad_flg = 1;
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "CSTC"))
                                        {
                                            // CSTC finds the slot that holds member msg_num[0] and
                                            // zeroes scr_hensu[864 + slot]; this entry is indexed
                                            // by slot position.
                                            for (j = 0; j < 6; j++)
                                            {
                                                if (app.scr_hensu[269 + j] == app.msg_num[0])
                                                {
                                                    app.scr_hensu[864 + j] = 0;
                                                    break;
                                                }
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "COF"))
                                        {
                                            // COF finds the slot holding member msg_num[0]; if the
                                            // member is absent, j ends at 6 and nothing changes.
                                            for (j = 0; j < 6; j++)
                                            {
                                                if (app.scr_hensu[269 + j] == app.msg_num[0])
                                                {
                                                    break;
                                                }
                                            }
                                            if (j < 6)
                                            {
                                                // Later slots shift up one place and the last slot
                                                // becomes -1. For example, removing 1 from
                                                // [3,1,4,-1,-1,-1] gives [3,4,-1,-1,-1,-1].
                                                for (dst = j; dst < 0x6 - 1; dst++)
                                                {
                                                    app.scr_hensu[269 + dst] = app.scr_hensu[269 + dst + 1];
                                                }
                                                app.scr_hensu[269 + dst] = (short)(-1);
                                                dst = 0;
                                                // Counts how many of the first four remaining
                                                // members have a 32-bit value at 394/1115 + id of 0
                                                // or less, stopping at the first empty slot.
                                                for (j = 0; j < 4; j++)
                                                {
                                                    if (app.scr_hensu[269 + j] < 0) break;
                                                    if (sint_get2(app, app.scr_hensu, 394 + app.scr_hensu[269 + j], 1115 + app.scr_hensu[269 + j]) <= 0)
                                                    {
                                                        dst++;
                                                    }
                                                }
                                                // When every counted member qualifies (j equals
                                                // dst), the first slot's member gets the value 1.
                                                if (j == dst)
                                                {	// 全員が戦闘不能な場合
                                                    sint_set2(app, app.scr_hensu, 394 + app.scr_hensu[269 + 0], 1115 + app.scr_hensu[269 + 0], 1);
                                                }
                                            }
                                        }


                                        else if ((app.msg_cmd_str == "CON"))
                                        {
                                            // CON scans for member msg_num[0]. Finding the member
                                            // already present, or no empty slot among the six,
                                            // leaves j at 6, so nothing is added.
                                            for (j = 0; j < 6; j++)
                                            {
                                                if (app.scr_hensu[269 + j] == app.msg_num[0])
                                                {
                                                    j = 6;
                                                    break;
                                                }
                                                else if (app.scr_hensu[269 + j] < 0)
                                                {
                                                    break;
                                                }
                                            }
                                            if (j < 6)
                                            {
                                                // After the member is placed in the first empty
                                                // slot, the three ids stored at scr_hensu[514, 522
                                                // and 530 + member] are checked. Any id that is not
                                                // negative and is held more than 99 times is passed
                                                // to item_chk with 0.
                                                int[] checkItem = new int[]{
                                                514,
                                                522,
                                                530};
                                                app.scr_hensu[269 + j] = (short)(app.msg_num[0]);
                                                j = 0;
                                                for (; j < 3; j++)
                                                {
                                                    if (app.scr_hensu[checkItem[j] + app.msg_num[0]] >= 0 && get_have_item_num(app, app.scr_hensu[checkItem[j] + app.msg_num[0]], 0) > 99)
                                                    {
                                                        item_chk(app, app.scr_hensu[checkItem[j] + app.msg_num[0]], 0);
                                                    }
                                                }
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "PSAV"))
                                        {
                                            // PSAV 0 copies the six slots into scr_flg[KEY_DIR_27
                                            // + slot], each present member's scr_hensu[538 + id]
                                            // into scr_flg[KEY_DIR_ASTER + slot], and
                                            // scr_hensu[1000] into entry 1072. The flag copies go
                                            // through sbyte, so only values from -128 to 127 come
                                            // back intact.
                                            if (app.msg_num[0] == 0)
                                            {
                                                for (j = 0; j < 6; j++)
                                                {
                                                    app.scr_flg[KEY_DIR_27 + j] = (sbyte)app.scr_hensu[269 + j];
                                                    if (app.scr_hensu[269 + j] >= 0)
                                                    {
                                                        app.scr_flg[KEY_DIR_ASTER + j] = (sbyte)app.scr_hensu[538 + app.scr_hensu[269 + j]];
                                                    }
                                                }
                                                app.scr_hensu[1072] = app.scr_hensu[1000];
                                            }
                                            else if (app.msg_num[0] == 1)
                                            {
                                                // PSAV 1 copies the saved slots, member values and
                                                // entry 1072 back in the same layout.
                                                for (j = 0; j < 6; j++)
                                                {
                                                    app.scr_hensu[269 + j] = app.scr_flg[KEY_DIR_27 + j];
                                                    if (app.scr_hensu[269 + j] >= 0)
                                                    {
                                                        app.scr_hensu[538 + app.scr_hensu[269 + j]] = app.scr_flg[KEY_DIR_ASTER + j];
                                                    }
                                                }
                                                app.scr_hensu[1000] = app.scr_hensu[1072];
                                            }
                                        }


                                        else if ((app.msg_cmd_str == "CSET"))
                                        {
                                            // CSET sets image_ptn[1] from get_ply_ptn for member
                                            // msg_num[0], or for the member in slot 269 when the
                                            // number is 8 or more.
                                            if (app.msg_num[0] < 8)
                                            {
                                                app.image_ptn[1] = get_ply_ptn(app, app.msg_num[0]);
                                            }
                                            else
                                            {
                                                app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "VLOCK"))
                                        {
                                            // VLOCK acts only when scr_flg[KEY_DIR_SC_DN] differs
                                            // from the argument, and then toggles it. 0 becomes 1,
                                            // with view_x/view_y and their object values snapped
                                            // to scr_x/scr_y; any other value becomes 0, so VLOCK
                                            // 2 while the flag is 1 turns it off.
                                            if (app.scr_flg[KEY_DIR_SC_DN] != (sbyte)app.msg_num[0])
                                            {
                                                if (app.scr_flg[KEY_DIR_SC_DN] == 0)
                                                {
                                                    app.scr_flg[KEY_DIR_SC_DN] = 1;
                                                    app.view_x = app.view_object_x = app.scr_x;
                                                    app.view_y = app.view_object_y = app.scr_y;
                                                }
                                                else
                                                {
                                                    app.scr_flg[KEY_DIR_SC_DN] = 0;
                                                }
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "VCHAR"))
                                        {
                                            // VCHAR aims screen cmp (msg_num[1], default 0) at
                                            // character msg_num[0], but only when scr_hensu[291 +
                                            // cmp] names a different character.
                                            cmp = 0;
                                            if (app.msg_num_cnt >= 2)
                                            {
                                                cmp = app.msg_num[1];
                                            }
                                            if (app.scr_hensu[291 + cmp] != (short)app.msg_num[0])
                                            {
                                                mth = app.msg_num[0];
                                                // map_stop_set and scroll_base_pos_get run first.
                                                // The v2 positions then copy scr_x, scr_y and the
                                                // mini values as those calls leave them, so this
                                                // order must be kept.
                                                gctrl_map_stop_set(app, app.gchr_x[mth], app.gchr_y[mth]);
                                                scroll_base_pos_get(app, (int)app.gchr_x[mth], (int)app.gchr_y[mth]);
                                                app.v2_scr_x[cmp] = app.scr_x;
                                                app.v2_scr_y[cmp] = app.scr_y;
                                                app.v2_mini_scr_x[cmp] = app.mini_scr_x;
                                                app.v2_mini_scr_y[cmp] = app.mini_scr_y;
                                                app.scr_hensu[291 + cmp] = (short)mth;
                                                // v2_scr_stop_set is always called for screen 0 with
                                                // the current scroll limits, whichever screen was
                                                // changed.
                                                v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
                                            }
                                        }


                                        else if ((app.msg_cmd_str == "LSET"))
                                        {
                                            // LSET changes the level kept at scr_hensu[738 +
                                            // member], for members below 8, according to mode
                                            // msg_num[1]. j holds the new value, and -1 means no
                                            // change.
                                            if (app.msg_num[0] < 8)
                                            {
                                                j = app.msg_num[2];
                                                if (app.msg_num[1] == 0)
                                                {	// 加算
                                                    // Mode 0 starts from the member's own level and
                                                    // takes the highest level among the party members.
                                                    cmp = app.scr_hensu[738 + app.msg_num[0]];
                                                    for (wk = 0; wk < 6; wk++)
                                                    {
                                                        if (app.scr_hensu[269 + wk] >= 0)
                                                        {
                                                            if (cmp < app.scr_hensu[738 + app.scr_hensu[269 + wk]])
                                                            {
                                                                cmp = app.scr_hensu[738 + app.scr_hensu[269 + wk]];
                                                            }
                                                        }
                                                    }
                                                    // If someone is above the member, the new level is
                                                    // that best level plus msg_num[2], capped at 998.
                                                    // For example, own 10, party best 15 and an addition
                                                    // of 3 give 18. If no one is above, nothing changes.
                                                    if (cmp > app.scr_hensu[738 + app.msg_num[0]])
                                                    {
                                                        cmp += j;
                                                        // A sum that is not above the current level, as a
                                                        // negative addition can give, is dropped.
                                                        if (cmp <= app.scr_hensu[738 + app.msg_num[0]])
                                                        {
                                                            cmp = -1;
                                                        }
                                                        else if (cmp >= 998)
                                                        {
                                                            cmp = 998;
                                                        }
                                                        j = cmp;
                                                    }
                                                    else
                                                    {
                                                        j = -1;
                                                    }
                                                }
                                                else if (app.msg_num[1] == 1)
                                                {	// Lv
                                                    // Mode 1 copies the level of member msg_num[2], but
                                                    // only if it is not lower than the current level.
                                                    j = app.scr_hensu[738 + j];
                                                    if (j < app.scr_hensu[738 + app.msg_num[0]])
                                                    {
                                                        j = -1;
                                                    }
                                                }
                                                else
                                                {	// 転職
                                                    // Any other mode uses msg_num[2] - 1 as the level,
                                                    // again only if it is not lower; for example, 20
                                                    // sets 19.
                                                    j -= 1;
                                                    if (j < app.scr_hensu[738 + app.msg_num[0]])
                                                    {
                                                        j = -1;
                                                    }
                                                }
                                                // A kept value is stored, and lvup_dat_set(member,
                                                // 2) runs.
                                                if (j >= 0)
                                                {
                                                    app.scr_hensu[738 + app.msg_num[0]] = (short)j;
                                                    lvup_dat_set(app, app.msg_num[0], 2);
                                                }
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "YDPLT"))
                                        {
                                            app.yad_plate_flg = (sbyte)app.msg_num[0];
                                        }

                                        else if ((app.msg_cmd_str == "MWIN"))
                                        {
                                            if (app.scr_msg_disp_up_flg != app.msg_num[0])
                                            {
                                                app.scr_msg_disp_up_flg = (sbyte)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "MBIT"))
                                        {
                                            // MBIT sets, and MBITCLR clears, bit msg_num[0]
                                            // through sint_bit_set on scr_hensu at 312, with 3 as
                                            // its third argument.
                                            sint_bit_set(app, app.scr_hensu, 312, 3, app.msg_num[0], 1);
                                        }

                                        else if ((app.msg_cmd_str == "CLRSAV"))
                                        {
                                            // CLRSAV builds a save image in mem_flg and mem_hensu,
                                            // once while mes_clear_save_flg is 0; TKSAV shares
                                            // that flag. Every later change applies to the copy
                                            // only, and scr_flg and scr_hensu are only read.
                                            if (app.mes_clear_save_flg == 0)
                                            {
                                                // All 2000 flags and 4000 variables are copied
                                                // first, so the edits that follow start from the
                                                // live state.
                                                for (j = 0; j < 2000; j++)
                                                {
                                                    app.mem_flg[j] = app.scr_flg[j];
                                                }
                                                for (j = 0; j < 4000; j++)
                                                {
                                                    app.mem_hensu[j] = app.scr_hensu[j];
                                                }
                                                // For member ids 0 to 3 (not party slots), the
                                                // copy's 32-bit pair at 394/1115 + id becomes the
                                                // sum of the pairs at 402/1123, 546/1131 and
                                                // 722/1139 + id. Entry 410 + id becomes the sum of
                                                // entries 418, 554 and 730 + id.
                                                for (j = 0; j < 4; j++)
                                                {
                                                    sint_set2(app, app.mem_hensu, 394 + j, 1115 + j, sint_get2(app, app.mem_hensu, 402 + j, 1123 + j) + sint_get2(app, app.mem_hensu, 546 + j, 1131 + j) + sint_get2(app, app.mem_hensu, 722 + j, 1139 + j));
                                                    app.mem_hensu[410 + j] = (short)(app.mem_hensu[418 + j] + app.mem_hensu[554 + j] + app.mem_hensu[730 + j]);
                                                    app.mem_hensu[864 + j] &= (short)btl_dead_bit;
                                                }
                                                app.mem_hensu[3] = 0;
                                                app.mem_hensu[0] = 0;
                                                app.mem_hensu[2] = 0;
                                                app.mem_flg[KEY_DIR_22] = 0;
                                                app.mem_hensu[10] = 200;
                                                app.mem_hensu[11] = 200;
                                                app.mem_hensu[7] = 1;

                                                // Argument 0 writes 67 * 60 = 4020 and 20 * 60 =
                                                // 1200 to entries 294 and 295, and sets entry 90 to
                                                // 1 when the live scr_hensu[90] is 0, otherwise to
                                                // 3. Any other argument writes 138 * 60 = 8280 to
                                                // both entries and sets 90 to 3.
                                                if (app.msg_num[0] == 0)
                                                {
                                                    app.mem_hensu[294] = 67 * 60;
                                                    app.mem_hensu[295] = 20 * 60;
                                                    if (app.scr_hensu[90] == 0)
                                                    {
                                                        app.mem_hensu[90] = 1;
                                                    }
                                                    else
                                                    {
                                                        app.mem_hensu[90] = 3;
                                                    }
                                                }
                                                else
                                                {
                                                    app.mem_hensu[294] = 138 * 60;
                                                    app.mem_hensu[295] = 138 * 60;
                                                    app.mem_hensu[90] = 3;
                                                }
                                                app.mem_hensu[1110] = 1;
                                                app.mes_clear_save_flg = 1;
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "TKSAV"))
                                        {
                                            // TKSAV makes the same copy without the member sums.
                                            // It writes 27 * 60 = 1620 and 23 * 60 = 1380 to
                                            // entries 294 and 295, and 0 to entry 1110.
                                            if (app.mes_clear_save_flg == 0)
                                            {
                                                for (j = 0; j < 2000; j++)
                                                {
                                                    app.mem_flg[j] = app.scr_flg[j];
                                                }
                                                for (j = 0; j < 4000; j++)
                                                {
                                                    app.mem_hensu[j] = app.scr_hensu[j];
                                                }
                                                app.mem_hensu[3] = 0;
                                                app.mem_hensu[0] = 0;
                                                app.mem_hensu[2] = 0;
                                                app.mem_flg[KEY_DIR_22] = 0;
                                                app.mem_hensu[10] = 200;
                                                app.mem_hensu[11] = 200;
                                                app.mem_hensu[7] = 1;
                                                app.mem_hensu[294] = 27 * 60;
                                                app.mem_hensu[295] = 23 * 60;
                                                app.mem_hensu[1110] = 0;
                                                app.mes_clear_save_flg = 1;
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "SKLSET"))
                                        {
                                            // SKLSET sets the bit that SKLCHK tests.
                                            // Update_Counter(1039, 0) runs only when group 2 gains
                                            // a bit that was clear, so a repeat does not count
                                            // again.
                                            if (sint_bit_get(app, app.scr_hensu, 602 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, (app.msg_num[1] + 1)) == 0)
                                            {
                                                sint_bit_set(app, app.scr_hensu, 602 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, (app.msg_num[1] + 1), 1);
                                                if (app.msg_num[0] == 2)
                                                {
                                                    Update_Counter(app, 1039, 0);
                                                }
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "EQU_SET"))
                                        {
                                            // EQU_SET acts for members below 8. Kinds msg_num[1]
                                            // of 1, 2, 3 and 8 map to saf 0 to 3, and kind 8 looks
                                            // its item up in table row 3; any other kind does
                                            // nothing.
                                            cmp = app.msg_num[0];
                                            if (cmp < 8)
                                            {
                                                j = app.msg_num[2];
                                                int chr = app.msg_num[1];
                                                int saf = -1;
                                                if (chr == 1)
                                                {
                                                    saf = 0;
                                                }
                                                else if (chr == 2)
                                                {
                                                    saf = 1;
                                                }
                                                else if (chr == 3)
                                                {
                                                    saf = 2;
                                                }
                                                else if (chr == 8)
                                                {
                                                    saf = 3;
                                                    chr = 3;
                                                }
                                                if (saf != -1)
                                                {
                                                    // Number 9999 calls item_soubi with 9999 and item
                                                    // -1. Otherwise the item is item_base_tbl[row] +
                                                    // number; for example, kind 8 with number 4 gives
                                                    // saf 3 and item_base_tbl[3] + 4.
                                                    if (j != 9999)
                                                    {
                                                        j = item_base_tbl[chr] + app.msg_num[2];
                                                        item_soubi(app, saf, -1, cmp, j, 0);
                                                    }
                                                    else
                                                    {
                                                        item_soubi(app, saf, j, cmp, -1, 0);
                                                    }
                                                }
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "MSG_UP"))
                                        {
                                            app.scr_msg_up_flg = 1;
                                        }

                                        else if ((app.msg_cmd_str == "JIN_SET"))
                                        {	// 陣形
                                            jinkei_set(app, app.msg_num[0]);
                                        }
                                        else if ((app.msg_cmd_str == "HALF"))
                                        {	// 半透明
                                            // HALF acts when the mode in scr_flg[KEY_DIR_MAX]
                                            // differs from msg_num[0]. For modes of 1 or more it
                                            // also acts when the 32-bit value at scr_hensu 262
                                            // differs from msg_num[1], or, given two or more
                                            // numbers, when scr_flg[USER_KEY_BUTTON_MAX] differs
                                            // from msg_num[2]. Repeating the same HALF does
                                            // nothing.
                                            if (
                                      app.scr_flg[KEY_DIR_MAX] != app.msg_num[0] || ((app.msg_num_cnt >= 2 && app.msg_num[0] >= 1) && (sint_cmp(app, app.scr_hensu, 262, app.msg_num[1]) != 0 || app.scr_flg[USER_KEY_BUTTON_MAX] != app.msg_num[2])) ||
                                      ((app.msg_num[0] >= 1) && (sint_cmp(app, app.scr_hensu, 262, app.msg_num[1]) != 0)))
                                            {
                                                // Any change first cancels a fade in progress by
                                                // zeroing its wait.
                                                app.data_FlgHalfDrawAlphaWait = 0;
                                                app.scr_flg[KEY_DIR_MAX] = (sbyte)app.msg_num[0];
                                                if (app.scr_flg[KEY_DIR_MAX] != 0)
                                                {	// ON
                                                    // Turning on stores msg_num[1] at entry 262. With
                                                    // three or more numbers, the alpha is msg_num[2]
                                                    // clamped to 0..100.
                                                    sint_set(app, app.scr_hensu, 262, app.msg_num[1]);
                                                    if (app.msg_num_cnt > 2)
                                                    {
                                                        app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)app.msg_num[2];
                                                        if (app.scr_flg[USER_KEY_BUTTON_MAX] < 0)
                                                        {
                                                            app.scr_flg[USER_KEY_BUTTON_MAX] = 0;
                                                        }
                                                        else if (app.scr_flg[USER_KEY_BUTTON_MAX] > 100)
                                                        {
                                                            app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
                                                        }
                                                        app.data_FlgHalfDrawAlphaObj = app.scr_flg[USER_KEY_BUTTON_MAX];
                                                        if (app.msg_num_cnt > 4)
                                                        {	// 徐々に半透明で切り替え
                                                            // With five or more numbers, the alpha fades from
                                                            // that value to msg_num[3], clamped to 0..100, over
                                                            // msg_num[4] steps. The fade uses fixed point
                                                            // shifted by KEY_DIR_SC_UP.
                                                            app.data_FlgHalfDrawAlphaWork = app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP;
                                                            app.data_FlgHalfDrawAlphaObj = app.msg_num[3];
                                                            if (app.data_FlgHalfDrawAlphaObj < 0)
                                                            {
                                                                app.data_FlgHalfDrawAlphaObj = 0;
                                                            }
                                                            else if (app.data_FlgHalfDrawAlphaObj > 100)
                                                            {
                                                                app.data_FlgHalfDrawAlphaObj = 100;
                                                            }
                                                            // For example, fading from 100 to 40 over 30 steps
                                                            // gives Add = -(60 << KEY_DIR_SC_UP) / 30, which is
                                                            // -(2 << KEY_DIR_SC_UP) per step.
                                                            app.data_FlgHalfDrawAlphaAdd = (app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP) - app.data_FlgHalfDrawAlphaWork;
                                                            app.data_FlgHalfDrawAlphaWait = app.msg_num[4];
                                                            if (app.data_FlgHalfDrawAlphaWait > 0)
                                                            {
                                                                app.data_FlgHalfDrawAlphaAdd /= app.data_FlgHalfDrawAlphaWait;
                                                            }
                                                            else
                                                            {
                                                                // A step count of 0 or less leaves Wait at 0 and Add
                                                                // as the undivided difference.
                                                                app.data_FlgHalfDrawAlphaWait = 0;
                                                            }
                                                        }
                                                    }
                                                    else if (app.scr_flg[KEY_DIR_MAX] == 1)
                                                    {
                                                        // With fewer than three numbers, mode 1 uses
                                                        // KEY_DIR_ANA_ALL as its alpha and any other mode
                                                        // uses 100.
                                                        app.scr_flg[USER_KEY_BUTTON_MAX] = KEY_DIR_ANA_ALL;
                                                    }
                                                    else
                                                    {
                                                        app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
                                                    }
                                                }
                                                else
                                                {	// OFF
                                                    // Turning off with a positive step count fades from
                                                    // the current alpha (its low byte) down to 0. The
                                                    // mode is put back to 1 while the fade runs. Without
                                                    // a count, or with a count of 0, the mode simply
                                                    // stays 0.
                                                    if (app.msg_num_cnt > 1)
                                                    {
                                                        app.data_FlgHalfDrawAlphaWait = app.msg_num[1];
                                                        if (app.data_FlgHalfDrawAlphaWait > 0)
                                                        {
                                                            app.data_FlgHalfDrawAlphaWork = ((app.scr_flg[USER_KEY_BUTTON_MAX] & 0xff) << KEY_DIR_SC_UP);
                                                            app.data_FlgHalfDrawAlphaObj = 0;
                                                            app.data_FlgHalfDrawAlphaAdd = (0 - app.data_FlgHalfDrawAlphaWork) / app.data_FlgHalfDrawAlphaWait;
                                                            app.scr_flg[KEY_DIR_MAX] = 1;
                                                        }
                                                        else
                                                        {
                                                            app.data_FlgHalfDrawAlphaWait = 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }


                                        else if ((app.msg_cmd_str == "WIN_PUT"))
                                        {
                                            if (app.scr_msg_win_put_flg != app.msg_num[0])
                                            {
                                                app.scr_msg_win_put_flg = (sbyte)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "SH_MSG"))
                                        {
                                            // SH_MSG stores its flag, and sets not_flip_cnt to 2
                                            // when the flag changes to nonzero.
                                            if (app.scr_msg_shop_msg_flg != (sbyte)app.msg_num[0])
                                            {
                                                app.scr_msg_shop_msg_flg = (sbyte)app.msg_num[0];
                                                if (app.scr_msg_shop_msg_flg != 0)
                                                {
                                                    app.not_flip_cnt = 2;
                                                }
                                            }
                                            // While the flag is nonzero, every run of SH_MSG sets
                                            // scr_msg_put_cnt to scr_msg_cnt_max.
                                            if (app.scr_msg_shop_msg_flg != 0)
                                            {
                                                app.scr_msg_put_cnt = app.scr_msg_cnt_max;
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "ENC_LOK"))
                                        {
                                            // ENC_LOK, TRE_LOK and ESCNUM store their number in
                                            // scr_hensu 1088, 1089 and 268. The %t escape lookup
                                            // matches against the ESCNUM value.
                                            if (app.scr_hensu[1088] != app.msg_num[0])
                                            {
                                                app.scr_hensu[1088] = (short)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "TRE_LOK"))
                                        {
                                            if (app.scr_hensu[1089] != app.msg_num[0])
                                            {
                                                app.scr_hensu[1089] = (short)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "ESCNUM"))
                                        {
                                            if (app.scr_hensu[268] != app.msg_num[0])
                                            {
                                                app.scr_hensu[268] = (short)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "B_OFF"))
                                        {
                                            // B_OFF acts only when scr_flg[KEY_DIR_23] is nonzero.
                                            // The player's x, y and facing are stored for that
                                            // mode through world_flg_ride_map_set and
                                            // world_ride_pos_set. Then the mode is cleared, the
                                            // player image is reset to slot 269's member, and
                                            // chrMakChk is raised.
                                            if (app.scr_flg[KEY_DIR_23] != 0)
                                            {
                                                switch (app.scr_flg[KEY_DIR_23])
                                                {
                                                    case 1:    // ボートON
                                                        {
                                                            // Mode 1 uses character 1, scr_hensu 253 and 254,
                                                            // scr_flg[KEY_DIR_25], ride map 1 and ride slot 0.
                                                            app.scr_flg[KEY_SENSOR_INIT] = 1;
                                                            app.scr_flg[KEY_DIR_25] = app.gchr_muki[app.plyIdx];

                                                            app.scr_hensu[253] = app.gchr_x[1] = app.gchr_x[app.plyIdx];
                                                            app.scr_hensu[254] = app.gchr_y[1] = app.gchr_y[app.plyIdx];

                                                            world_flg_ride_map_set(app, 1, 1);
                                                            world_ride_pos_set(app, 0, 0, app.scr_hensu[253]);
                                                            world_ride_pos_set(app, 0, 1, app.scr_hensu[254]);
                                                            world_ride_pos_set(app, 0, 2, app.scr_flg[KEY_DIR_25]);
                                                            break;
                                                        }
                                                    case 2:    // 飛空ON
                                                        {
                                                            // Mode 2 uses character 2, scr_hensu 93 and 94,
                                                            // scr_flg[KEY_DIR_26], ride map 2 and ride slot 1,
                                                            // and also zeroes air_ship_ofy.
                                                            app.air_ship_ofy = 0;
                                                            app.scr_flg[58] = 1;
                                                            app.scr_flg[KEY_DIR_26] = app.gchr_muki[app.plyIdx];

                                                            app.scr_hensu[93] = app.gchr_x[2] = app.gchr_x[app.plyIdx];
                                                            app.scr_hensu[94] = app.gchr_y[2] = app.gchr_y[app.plyIdx];

                                                            world_flg_ride_map_set(app, 2, 1);
                                                            world_ride_pos_set(app, 1, 0, app.scr_hensu[93]);
                                                            world_ride_pos_set(app, 1, 1, app.scr_hensu[94]);
                                                            world_ride_pos_set(app, 1, 2, app.scr_flg[KEY_DIR_26]);
                                                            break;
                                                        }
                                                    default:    // ルーラON
                                                        {
                                                            // Any other mode uses scr_hensu 95 and 96 with
                                                            // direction value 2, ride map 3 and ride slot 2.
                                                            app.scr_flg[65] = 1;
                                                            app.scr_flg[KEY_DIR_17] = 2;

                                                            app.scr_hensu[95] = app.gchr_x[app.plyIdx];
                                                            app.scr_hensu[96] = app.gchr_y[app.plyIdx];

                                                            world_flg_ride_map_set(app, 3, 1);
                                                            world_ride_pos_set(app, 2, 0, app.scr_hensu[95]);
                                                            world_ride_pos_set(app, 2, 1, app.scr_hensu[96]);
                                                            world_ride_pos_set(app, 2, 2, app.scr_flg[KEY_DIR_17]);
                                                            break;
                                                        }
                                                }
                                                app.scr_flg[KEY_DIR_23] = 0;
                                                app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[269]);
                                                app.chrMakChk = true;
                                            }
                                        }


                                        else if ((app.msg_cmd_str == "FUKI"))
                                        {
                                            // FUKI sets gchr_fuk, gchr_fuk_mode and the move count
                                            // for character msg_num[0], once per occurrence
                                            // through the mes_fuki bits.
                                            if ((app.mes_fuki_bit & (0x1 << app.mes_fuki_cnt)) == 0x0)
                                            {
                                                j = app.msg_num[0];
                                                // Ids of 180 or more are skipped, but they still use
                                                // up their occurrence.
                                                if (j < 180)
                                                {
                                                    app.gchr_fuk[j] = (sbyte)app.msg_num[1];
                                                    app.gchr_fuk_mode[j] = (sbyte)app.msg_num[2];
                                                    app.gchr_fuk_move_cnt[j] = KEY_DIR_SC_UP;
                                                }
                                                app.mes_fuki_bit |= (int)(0x1 << (app.mes_fuki_cnt & KEY_DIR_17));
                                                app.mes_fuki_cnt++;
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "MCKL"))
                                        {
                                            // MCKL acts only while moves exist and character
                                            // msg_num[0] has one. If move_aft_eve points at this
                                            // character it is cleared, and then the move is
                                            // killed.
                                            if (app.move_chr_cnt > 0)
                                            {
                                                if (move_chr_chk(app, app.msg_num[0]) != -1)
                                                {
                                                    if (app.move_aft_eve == app.msg_num[0])
                                                    {
                                                        app.move_aft_eve = -1;
                                                    }
                                                    move_chr_kill(app, app.msg_num[0]);
                                                    // The target x and y are set to where the character
                                                    // stands. A nonzero old height resets z to 0 and the
                                                    // target height to gchr_make_z.
                                                    if (app.gchr_object_x[app.msg_num[0]] != app.gchr_x[app.msg_num[0]])
                                                    {
                                                        app.gchr_object_x[app.msg_num[0]] = app.gchr_x[app.msg_num[0]];
                                                    }
                                                    if (app.gchr_object_y[app.msg_num[0]] != app.gchr_y[app.msg_num[0]])
                                                    {
                                                        app.gchr_object_y[app.msg_num[0]] = app.gchr_y[app.msg_num[0]];
                                                    }
                                                    if (app.gchr_old_z[app.msg_num[0]] != 0)
                                                    {
                                                        app.gchr_old_z[app.msg_num[0]] = 0;
                                                        app.gchr_z[app.msg_num[0]] = 0;
                                                        app.gchr_object_z[app.msg_num[0]] = app.gchr_make_z[app.msg_num[0]];
                                                    }
                                                }
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "MYCS"))
                                        {
                                            // MYCS registers character msg_num[0] with
                                            // mov_yuka_ctrl only if it is not yet registered; MYCC
                                            // removes it only if it is.
                                            if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) == -1)
                                            {
                                                mov_yuka_ctrl_chr_set(app, app.msg_num[0]);
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "MYCC"))
                                        {
                                            if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) != -1)
                                            {
                                                mov_yuka_ctrl_chr_clr(app, app.msg_num[0]);
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "MSG_F_POS"))
                                        {
                                            // MSG_F_POS above 240 sets scr_msg_fuki_cancel_flg. A
                                            // value of 240 or less clears that flag and stores the
                                            // value as scr_msg_fuki_pos_x.
                                            if (app.msg_num[0] > 240)
                                            {
                                                app.scr_msg_fuki_cancel_flg = 1;
                                            }
                                            else
                                            {
                                                app.scr_msg_fuki_cancel_flg = 0;
                                                app.scr_msg_fuki_pos_x = (short)app.msg_num[0];
                                            }
                                        }

                                        else if ((app.msg_cmd_str == "PTRST"))
                                        {
                                            // PTRST copies character msg_num[1]'s pattern counter
                                            // to character msg_num[0].
                                            app.gchr_ptn_cnt[app.msg_num[0]] = app.gchr_ptn_cnt[app.msg_num[1]];
                                        }

                                        else if ((app.msg_cmd_str == "ICH"))
                                        {
                                            cmp = app.msg_num[0];
                                            mth = app.msg_num[1];
                                            if (app.gchr_image_num[cmp] != mth)
                                            {
                                                app.gchr_image_num[cmp] = (sbyte)mth;
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "KP_ADD"))
                                        {	// 課金ポイント付与
                                            // KP_ADD adds msg_num[0] to the 32-bit value at
                                            // kakin_hensu 0, once while mes_kakin_point_flg is 0.
                                            if (app.mes_kakin_point_flg == 0)
                                            {
                                                // The amount is doubled while item 338 is held; for
                                                // example, 600 adds 1200.
                                                if (get_have_item_num(app, 338, 0) > 0)
                                                {	// ポイント２倍
                                                    sint_add(app, app.kakin_hensu, 0, app.msg_num[0] * 2);
                                                }
                                                else
                                                {	// 通常
                                                    sint_add(app, app.kakin_hensu, 0, app.msg_num[0]);
                                                }
                                                // The total is capped at 99999 before the whole
                                                // kakin_hensu array is written with
                                                // data_idx_save_short and kakin_point_update runs.
                                                if (sint_get(app, app.kakin_hensu, 0) >= 99999)
                                                {
                                                    sint_set(app, app.kakin_hensu, 0, 99999);
                                                }
                                                data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
                                                kakin_point_update(app);
                                                app.mes_kakin_point_flg = 1;
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "FRND") || (app.msg_cmd_str == "HRND"))
                                        {	// 値ランダム
                                            // FRND and HRND run once per occurrence through the
                                            // mes_flg_hen_rnd bits.
                                            if ((app.mes_flg_hen_rnd_bit & (0x1 << app.mes_flg_hen_rnd_cnt)) == 0x0)
                                            {
                                                // flg_hen_rnd_set gets 0 for FRND or -1 for HRND,
                                                // then the first three numbers. A nonzero fourth
                                                // number also raises chrMakChk.
                                                flg_hen_rnd_set(app, app.msg_cmd_str == "FRND" ? 0 : (-1), app.msg_num[0], app.msg_num[1], app.msg_num[2]);
                                                if (app.msg_num[3] != 0)
                                                {
                                                    app.chrMakChk = true;
                                                }
                                                app.mes_flg_hen_rnd_bit |= (int)(0x1 << (app.mes_flg_hen_rnd_cnt & KEY_DIR_17));
                                                app.mes_flg_hen_rnd_cnt++;
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "ENC_RESET"))
                                        {
                                            // ENC_RESET only moves encounter_init_flg from 0 to 1.
                                            if (app.encounter_init_flg == 0)
                                            {
                                                app.encounter_init_flg = 1;
                                            }
                                        }
                                        else if ((app.msg_cmd_str == "MBITCLR"))
                                        {
                                            sint_bit_set(app, app.scr_hensu, 312, 3, app.msg_num[0], 0);
                                        }
                                        else if ((app.msg_cmd_str == "SAVPOS"))
                                        {	// セーブ位置をパーティ先頭キャラのXY・向きから決める
                                            // SAVPOS stores the player's x, y and facing in
                                            // scr_hensu 265 to 267. %t uses these when scr_flg[62]
                                            // or scr_flg[KEY_DIR_13] is set.
                                            app.scr_hensu[265] = app.gchr_x[app.plyIdx];
                                            app.scr_hensu[266] = app.gchr_y[app.plyIdx];
                                            app.scr_hensu[267] = app.gchr_muki[app.plyIdx];
                                        }
                                        else if ((app.msg_cmd_str == "MAPOBJCLR"))
                                        {	// マップオブジェクト情報初期化
                                            // MAPOBJCLR hands the work to map_top_obj_init.
                                            map_top_obj_init(app);
                                        }

                                        // ace_soubi_hensu_chk runs after every executed command in
                                        // the list, whatever its name.
                                        ace_soubi_hensu_chk(app);

                                    }
                                }
                                // Restores j, which the command loops above borrowed as a counter.
                                j = app.str_num_idx - 1;
                                break;

                            // %V<two digits> calls vib_time_set with the number, once per message
                            // through mes_vib_flg. The digits are parsed only on command passes.
                            case 'V':	// バイブ制御
                                if (put_cnt >= 65534)
                                {
                                    cmp = int.Parse(menustr.Substring(j, 2));
                                    if (app.mes_vib_flg == 0)
                                    {
                                        vib_time_set(app, cmp);
                                        app.mes_vib_flg = 1;
                                    }
                                }
                                // j moves 1, so the loop increment consumes the second digit.
                                j = j + 1;
                                break;

                            // %X<digit> sets the map view split. It runs on every pass, drawing
                            // passes included, and relies on its comparisons so that it acts only
                            // on a change.
                            case 'X':       // スクロール座標制御
                                cmp = int.Parse(menustr.Substring(j, 1));
                                // The character after the digit is only peeked at. Without '(',
                                // just the digit is consumed.
                                c = menustrtmp[j + 1];
                                // Digit 0 shows two views, of characters a and b (defaults 0 and
                                // 1).
                                if (cmp == 0)
                                {	// 2画面
                                    int[] v2c2 = new int[2];
                                    v2c2[0] = 0;
                                    v2c2[1] = 1;
                                    if (c == '(')
                                    {
                                        app.str_num_idx = j + 2;
                                        v2c2[0] = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        v2c2[1] = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        j = app.str_num_idx - 1;
                                    }
                                    // The views are rebuilt when split mode (scr_hensu[290]) is
                                    // off or either character differs. Each view gets half the
                                    // tile width: for example, screen_width 960 gives (1019 / 60 +
                                    // 1) / 2 = 8 tiles and screen_height 540 gives 9 rows. The
                                    // second view is placed at 140.
                                    if (app.scr_hensu[290] == 0 || app.scr_hensu[291] != v2c2[0] || app.scr_hensu[292] != v2c2[1])
                                    {
                                        v2_scr_cnt_set(app, 1);
                                        v2_scr_data_set(app, 0, v2c2[0], 0, 0, ((screen_width + 59) / 60 + 1) / 2, (screen_height + 59) / 60);
                                        v2_scr_data_set(app, 1, v2c2[1], 140, 0, ((screen_width + 59) / 60 + 1) / 2, (screen_height + 59) / 60);
                                        char_view_change(app, v2c2[0]); // キャラの表示を切り替える
                                        char_view_change(app, v2c2[1]);
                                        // Splitting also clears scr_flg[KEY_DIR_SC_DN], the flag
                                        // that VLOCK toggles, and sets map_rewrite_flg.
                                        app.scr_flg[KEY_DIR_SC_DN] = 0;
                                        app.map_rewrite_flg = 1;
                                    }
                                }
                                else
                                {	// 1画面
                                    // Any other digit shows a single view of one character
                                    // (default 0), at the full (screen_width + 59) / 60 tile
                                    // width.
                                    int v2c1 = 0;
                                    if (c == '(')
                                    {
                                        app.str_num_idx = j + 2;
                                        v2c1 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                        j = app.str_num_idx - 1;
                                    }
                                    // The single view is rebuilt when split mode is on or the
                                    // character differs.
                                    if (app.scr_hensu[290] != 0 || app.scr_hensu[291] != v2c1)
                                    {
                                        v2_scr_cnt_set(app, 0);
                                        v2_scr_data_set(app, 0, v2c1, 0, 0, (screen_width + 59) / 60, (screen_height + 59) / 60);
                                        char_view_change(app, v2c1); // キャラの表示を切り替える
                                        app.map_rewrite_flg = 1;
                                    }
                                }
                                break;

                            // %e always makes the method return 1.
                            case 'e':   // エフェクト管理
                                go = 1;
                                char labChr = menustrtmp[j];

                                if (labChr == '(')
                                {   // 次に文字列あり
                                    // The fifth number is a lock slot that counts from 1.
                                    app.str_num_idx = j + 1;
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no1 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no2 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no3 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    j = app.str_num_idx - 1;
                                    // Applied on command passes once per occurrence, guarded by
                                    // tefe_set_flg with tefe_set_cnt.
                                    if (put_cnt >= 65534 && (app.tefe_set_flg & (0x1 << app.tefe_set_cnt)) == 0x0)
                                    {
                                        // A first number of 9999 kills the effect held in the lock
                                        // slot, if any, clears back_shake, frees the slot and
                                        // lowers tefe_lock_cnt. The slot must be at least 1.
                                        if (mth == 9999)
                                        {	// エフェクトの削除
                                            if (app.tefe_lock_tbl[no3 - 1] >= 0)
                                            {
                                                efe_kill(app.tefe_lock_tbl[no3 - 1]);
                                                shared_data.back_shake = 0;
                                                app.tefe_lock_tbl[no3 - 1] = -1;
                                                app.tefe_lock_cnt--;
                                            }
                                        }
                                        else
                                        {
                                            // Any other first number records battle_efe_idx in the
                                            // slot when the slot is above 0.
                                            if (no3 > 0)
                                            {
                                                app.tefe_lock_tbl[no3 - 1] = app.battle_efe_idx;
                                                app.tefe_lock_cnt++;
                                            }
                                        }
                                        app.tefe_set_flg |= (int)(0x1 << (app.tefe_set_cnt & KEY_DIR_17));
                                        app.tefe_set_cnt++;
                                    }
                                }
                                break;

                            // %t(...) sets up a warp. The tokens up to ')' set its parts, and
                            // unset parts keep the defaults below.
                            case 't':   // ワープ
                                app.str_num_idx = j + 1;
                                // The map defaults to 207, the tile to the player's current tile,
                                // and the facing to the player's facing.
                                cmp = 207;	// ジャンプ先
                                mth = app.gchr_x[app.plyIdx] / 60;
                                dst = app.gchr_y[app.plyIdx] / 60;
                                int ofs_x = 0;
                                int ofs_y = 0;
                                int nuf = app.gchr_muki[app.plyIdx];
                                app.str_end_cod = (char)0;
                                // The list must close with ')' before the string ends, because
                                // this loop stops only on that delimiter.
                                while (app.str_end_cod != ')')
                                {
                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                    app.str_num_idx++;
                                    switch (app.str_end_cod)
                                    {
                                        case '0':   // マップ番号
                                            c = menustrtmp[app.str_num_idx];
                                            // A '0' token is read as a number starting at the '0'.
                                            // It is taken as the map only when the next character
                                            // is 'x'; otherwise it is discarded.
                                            int ret = str_num_get(app, menustr, app.str_num_idx - 1, ",)");
                                            if (c == 'x')
                                            {
                                                cmp = ret;
                                            }
                                            break;
                                        case 'X':   // X座標
                                            mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                            // X and Y add a fraction offset of str_num_dec * 60 /
                                            // str_num_car. For example, str_num_dec 5 and
                                            // str_num_car 10 with X5 give 5 * 60 + 30 = 330.
                                            ofs_x = app.str_num_dec * 60 / app.str_num_car;
                                            break;
                                        case 'Y':   // Y座標
                                            dst = str_num_get(app, menustr, app.str_num_idx, ",)");
                                            ofs_y = app.str_num_dec * 60 / app.str_num_car;
                                            break;
                                        case 'R':   // 右向き
                                            // Direction letters take no number, so the next
                                            // character is consumed here as the delimiter.
                                            nuf = 0;
                                            app.str_end_cod = menustrtmp[app.str_num_idx];
                                            app.str_num_idx++;
                                            break;
                                        case 'U':   // 上向き
                                            nuf = 1;
                                            app.str_end_cod = menustrtmp[app.str_num_idx];
                                            app.str_num_idx++;
                                            break;
                                        case 'L':   // 左向き
                                            nuf = 2;
                                            app.str_end_cod = menustrtmp[app.str_num_idx];
                                            app.str_num_idx++;
                                            break;
                                        case 'D':   // 下向き
                                            nuf = 3;
                                            app.str_end_cod = menustrtmp[app.str_num_idx];
                                            app.str_num_idx++;
                                            break;
                                    }
                                }
                                j = app.str_num_idx - 1;
                                // Applied once per message (mes_worp_flg) on command passes. The
                                // warp position is tile * 60 plus the offset, and worpFlg becomes
                                // 2.
                                if (put_cnt >= 65534 && app.mes_worp_flg == 0)
                                {
                                    app.worpPosX = mth * 60 + ofs_x;
                                    app.worpPosY = dst * 60 + ofs_y;
                                    app.worpMuki = (sbyte)nuf;
                                    app.worpMap = cmp;
                                    app.worpFlg = 2;
                                    app.mes_worp_flg = 1;
                                    // When scr_flg[KEY_DIR_ANA_ALL4] is 1, the destination is
                                    // replaced from row scr_hensu[260] of map_escape_tbl, with map
                                    // numbers stored shifted left by 2. The flag then becomes 2.
                                    if (app.scr_flg[KEY_DIR_ANA_ALL4] == 1)
                                    {
                                        // A row whose first entry is 9999 holds a list instead.
                                        // Entries row[1] to row[1] + row[2] - 1 of
                                        // map_escape_ex_idx_tbl are searched for one whose value
                                        // plus 1 equals scr_hensu[268], the value set by ESCNUM.
                                        if (map_escape_tbl[app.scr_hensu[260]][0] == 9999)
                                        {
                                            nuf = map_escape_tbl[app.scr_hensu[260]][1];
                                            for (cmp = 0; cmp < map_escape_tbl[app.scr_hensu[260]][2]; cmp++)
                                            {
                                                if (map_escape_ex_idx_tbl[nuf + cmp] + 1 == app.scr_hensu[268])
                                                {
                                                    break;
                                                }
                                            }
                                            if (cmp < map_escape_tbl[app.scr_hensu[260]][2])
                                            {
                                                // A match takes the map, x and y from
                                                // map_escape_ex_tbl. A non-negative fourth entry
                                                // becomes the new scr_hensu[260], and is copied to
                                                // entry 1114 when it lies from 1 to KEY_DIR_1.
                                                app.worpMap = map_escape_ex_tbl[nuf + cmp][0] << 2;
                                                app.worpPosX = map_escape_ex_tbl[nuf + cmp][1] * 60;
                                                app.worpPosY = map_escape_ex_tbl[nuf + cmp][2] * 60;
                                                if (map_escape_ex_tbl[nuf + cmp][3] >= 0)
                                                {
                                                    app.scr_hensu[260] = map_escape_ex_tbl[nuf + cmp][3];
                                                    if (app.scr_hensu[260] <= KEY_DIR_1 && app.scr_hensu[260] > 0)
                                                    {
                                                        app.scr_hensu[1114] = app.scr_hensu[260];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With no match, the warp keeps the player where
                                                // they stand, facing the same way, on map
                                                // scr_hensu[299].
                                                app.worpPosX = app.gchr_x[app.plyIdx];
                                                app.worpPosY = app.gchr_y[app.plyIdx];
                                                app.worpMuki = app.gchr_muki[app.plyIdx];
                                                app.worpMap = app.scr_hensu[299] << 2;
                                            }
                                        }
                                        else
                                        {
                                            // An ordinary row supplies the map, tile x and y, and
                                            // an optional next row directly.
                                            app.worpMap = map_escape_tbl[app.scr_hensu[260]][0] << 2;
                                            app.worpPosX = map_escape_tbl[app.scr_hensu[260]][1] * 60;
                                            app.worpPosY = map_escape_tbl[app.scr_hensu[260]][2] * 60;
                                            if (map_escape_tbl[app.scr_hensu[260]][3] >= 0)
                                            {
                                                app.scr_hensu[260] = map_escape_tbl[app.scr_hensu[260]][3];
                                                if (app.scr_hensu[260] <= KEY_DIR_1 && app.scr_hensu[260] > 0)
                                                {
                                                    app.scr_hensu[1114] = app.scr_hensu[260];
                                                }
                                            }
                                        }
                                        app.scr_flg[KEY_DIR_ANA_ALL4] = 2;
                                    }
                                    else if (app.scr_flg[62] != 0)
                                    {
                                        // Otherwise, scr_flg[62] sends the warp to the SAVPOS
                                        // position and sets scr_flg[KEY_DIR_ANA_ALL4] to 3. Both
                                        // save-position branches keep the map taken from the
                                        // tokens.
                                        app.worpPosX = app.scr_hensu[265];	// セーブポイント
                                        app.worpPosY = app.scr_hensu[266];	// セーブポイント
                                        app.worpMuki = (sbyte)app.scr_hensu[267];	// セーブポイント
                                        app.scr_flg[KEY_DIR_ANA_ALL4] = 3;
                                    }
                                    else if (app.scr_flg[KEY_DIR_13] != 0)
                                    {
                                        // The scr_flg[KEY_DIR_13] branch does the same, but clears
                                        // that flag instead of setting the other one.
                                        app.worpPosX = app.scr_hensu[265];	// セーブポイント
                                        app.worpPosY = app.scr_hensu[266];	// セーブポイント
                                        app.worpMuki = (sbyte)app.scr_hensu[267];	// セーブポイント
                                        app.scr_flg[KEY_DIR_13] = 0;
                                    }
                                    // Unless scr_hensu[275] is 9999, its value goes to
                                    // flg_eve_sys_set.
                                    if (app.scr_hensu[275] != 9999)
                                    {
                                        flg_eve_sys_set(app, app.scr_hensu[275]);
                                    }
                                }
                                break;

                            // %m<id>(steps)+(steps)... builds a movement script for mover cmp in
                            // the wk_move_* scratch arrays, one step per id. On command passes the
                            // script is copied into a move_* slot. Parsing runs on every pass, so
                            // j always moves past the script.
                            case 'm':   // 指定キャラの移動
                                int nmt = 0;
                                int[] pnc = new int[2];
                                int aft = 0;
                                int pcf = 0;
                                int cmd_cnt = 0;
                                int ist = 0;
                                int eny = 0;
                                int id = 0;
                                int set;
                                int mvx;
                                int mvy;
                                char mc;
                                app.str_num_idx = j;
                                // The mover number is read from just after 'm' up to '('.
                                cmp = str_num_get(app, menustr, app.str_num_idx, "(");
                                bool ch = true;
                                bool ch2;

                                while (ch)
                                {
                                    if (id == 0)
                                    {
                                        // The first step starts from the mover's current state.
                                        // Ids 210 to 223 are battle characters: 210 to 219 go
                                        // through btl_narabi_idx_get and 220 to 223 index
                                        // directly, starting at their centre with speed 8.
                                        if (cmp >= 210 && cmp <= 223)
                                        {	// 敵グラ番号
                                            if (cmp < 220)
                                            {
                                                nmt = btl_narabi_idx_get(app, cmp - 210);
                                            }
                                            else
                                            {
                                                nmt = cmp - 220;
                                            }
                                            app.wk_move_pos_x[id] = app.btl_chr_cen_x[nmt];
                                            app.wk_move_pos_y[id] = app.btl_chr_cen_y[nmt];
                                            app.wk_move_spd[id] = 8;
                                        }
                                        else if (cmp == 200 || cmp == 201)
                                        {	// 視点制御
                                            // Ids 200 and 201 move the view from v2_scr_x/y[0] at
                                            // 60 / cel_move_cnt. Because the view values are
                                            // written during parsing, this happens on drawing
                                            // passes too.
                                            app.view_x = app.view_object_x = app.wk_move_pos_x[id] = (short)app.v2_scr_x[0];
                                            app.view_y = app.view_object_y = app.wk_move_pos_y[id] = (short)app.v2_scr_y[0];
                                            app.wk_move_spd[id] = (short)(60 / cel_move_cnt);
                                        }
                                        else
                                        {
                                            // Any other id is a map character, starting at its
                                            // position and base speed.
                                            app.wk_move_pos_x[id] = app.gchr_x[cmp];
                                            app.wk_move_pos_y[id] = app.gchr_y[cmp];
                                            app.wk_move_spd[id] = app.gchr_bas_spd[cmp];
                                        }
                                    }
                                    else
                                    {	// １つ前を引き継ぐ
                                        // Later steps start from the previous step's position and
                                        // speed.
                                        app.wk_move_pos_x[id] = app.wk_move_pos_x[id - 1];
                                        app.wk_move_pos_y[id] = app.wk_move_pos_y[id - 1];
                                        app.wk_move_spd[id] = app.wk_move_spd[id - 1];
                                    }
                                    app.wk_move_muki[id] = 127;    // 向き無指定の場合は移動量により自動で補正
                                    // Every other step field is reset here, so no value is carried
                                    // over from an earlier script left in the scratch arrays.
                                    app.wk_move_ang[id] = 0;
                                    app.wk_move_wait[id] = 0;
                                    app.wk_move_jmp[id] = 0;

                                    app.wk_move_flg_set[id] = app.wk_move_flg_clr[id] = 0;
                                    app.wk_move_pyon_cnt[id] = 0;
                                    app.wk_move_pyon_rot[id] = 0;
                                    app.wk_move_pyon_rot_frame[id] = 0;
                                    app.wk_move_draw_ofx[id] = 0;
                                    app.wk_move_draw_ofy[id] = 0;
                                    app.wk_move_ang_cnt[id] = 0;
                                    app.wk_move_pru_cnt[id] = 0;
                                    app.wk_move_efe_para[id][0] = 0;
                                    app.wk_move_snd_para[id][0] = 99;
                                    app.wk_move_alpha[id] = -1;    // 半透明用
                                    app.wk_move_alpha_time[id] = 0;
                                    app.wk_move_blend_add[id] = -1;
                                    app.wk_move_blend_add_cnt[id] = 0;
                                    app.wk_move_blend_add_time[id] = 0;
                                    app.wk_move_pos_z[id] = 0;    // 高さ初期化
                                    app.wk_move_zspd[id] = 1;

                                    for (set = 0; set < 1; set++)
                                    {
                                        app.wk_move_fset_para[id][set][0] = -1;
                                        app.wk_move_hset_para[id][set][0] = -1;
                                    }
                                    for (set = 0; set < 2; set++)
                                    {
                                        pnc[set] = 0;
                                    }
                                    for (set = 0; set < 1; set++)
                                    {   // 追加コマンド用
                                        app.wk_move_cmd_para[id][set][0] = 0;
                                    }
                                    cmd_cnt = 0;
                                    app.wk_move_ptn_num[id] = -1;
                                    // A PC in the previous step inserts this extra step, which
                                    // jumps to 0,0. It keeps the delimiter already read, so when
                                    // that delimiter was ')', no tokens are parsed for it.
                                    if (pcf != 0)
                                    {
                                        pcf = 0;
                                        app.wk_move_pos_x[id] = 0;
                                        app.wk_move_pos_y[id] = 0;
                                        app.wk_move_jmp[id] = 1;
                                    }
                                    else
                                    {
                                        app.str_end_cod = (char)0;
                                    }

                                    // Letters without a case are skipped, so each step must close
                                    // with ')' before the string ends.
                                    while (app.str_end_cod != ')')
                                    {
                                        mc = menustrtmp[app.str_num_idx];
                                        app.str_num_idx++;
                                        switch (mc)
                                        {
                                            // V<dir>n places the step n tiles plus a fraction
                                            // beyond a screen edge. R counts from scr_x +
                                            // scr_put_dot_size_x and D from scr_y +
                                            // scr_put_dot_size_y; L and U count from one tile
                                            // before scr_x or scr_y.
                                            case 'V':   // 画面端基準
                                                mc = menustrtmp[app.str_num_idx];
                                                app.str_num_idx++;
                                                mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                switch (mc)
                                                {
                                                    case 'R':
                                                        app.wk_move_pos_x[id] = (short)(app.scr_x + app.scr_put_dot_size_x);
                                                        app.wk_move_pos_x[id] += (short)(mth * 60);
                                                        app.wk_move_pos_x[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                        break;
                                                    case 'U':
                                                        app.wk_move_pos_y[id] = (short)(app.scr_y - 60);
                                                        app.wk_move_pos_y[id] -= (short)(mth * 60);
                                                        app.wk_move_pos_y[id] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                        break;
                                                    case 'L':
                                                        app.wk_move_pos_x[id] = (short)(app.scr_x - 60);
                                                        app.wk_move_pos_x[id] -= (short)(mth * 60);
                                                        app.wk_move_pos_x[id] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                        break;
                                                    case 'D':
                                                        app.wk_move_pos_y[id] = (short)(app.scr_y + app.scr_put_dot_size_y);
                                                        app.wk_move_pos_y[id] += (short)(mth * 60);
                                                        app.wk_move_pos_y[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                        break;
                                                }
                                                break;

                                            // G sets wk_move_ang to 0, 1, 2 or 3 for U, R, D or L,
                                            // and GM sets 4 to 7 in the same order.
                                            case 'G':   // 移動方向
                                                mc = menustrtmp[app.str_num_idx];
                                                app.str_num_idx++;
                                                switch (mc)
                                                {
                                                    case 'R':
                                                        app.wk_move_ang[id] = 1;
                                                        break;
                                                    case 'U':
                                                        app.wk_move_ang[id] = 0;
                                                        break;
                                                    case 'L':
                                                        app.wk_move_ang[id] = 3;
                                                        break;
                                                    case 'D':
                                                        app.wk_move_ang[id] = 2;
                                                        break;
                                                    case 'M':
                                                        mc = menustrtmp[app.str_num_idx];
                                                        app.str_num_idx++;
                                                        switch (mc)
                                                        {
                                                            case 'R':
                                                                app.wk_move_ang[id] = 5;
                                                                break;
                                                            case 'U':
                                                                app.wk_move_ang[id] = 4;
                                                                break;
                                                            case 'L':
                                                                app.wk_move_ang[id] = 7;
                                                                break;
                                                            case 'D':
                                                                app.wk_move_ang[id] = 6;
                                                                break;
                                                        }
                                                        break;
                                                }
                                                // An optional number after the direction becomes
                                                // wk_move_ang_cnt; otherwise the delimiter is
                                                // consumed here.
                                                if (menustrtmp[app.str_num_idx] != ',' && menustrtmp[app.str_num_idx] != ')')
                                                {
                                                    app.wk_move_ang_cnt[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                }
                                                else
                                                {
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                break;

                                            case 'X':   // X座標
                                                mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                // For battle characters, X and Y are raw pixels, and
                                                // 255 means the character's own centre.
                                                if (cmp >= 210 && cmp <= 223)
                                                {
                                                    if (mvx != 255)
                                                    {
                                                        app.wk_move_pos_x[id] = (short)mvx;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pos_x[id] = app.btl_chr_cen_x[nmt];
                                                    }
                                                }
                                                else if (mvx != 255)
                                                {
                                                    // For other movers, X and Y are tiles times 60 plus
                                                    // the fraction, and 255 means the player's position.
                                                    app.wk_move_pos_x[id] = (short)(mvx * 60);
                                                    app.wk_move_pos_x[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    app.wk_move_pos_x[id] = app.gchr_x[app.plyIdx];
                                                }
                                                break;

                                            case 'Y':   // Y座標
                                                mvy = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                if (cmp >= 210 && cmp <= 223)
                                                {
                                                    if (mvy != 255)
                                                    {
                                                        app.wk_move_pos_y[id] = (short)mvy;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pos_y[id] = app.btl_chr_cen_y[nmt];
                                                    }
                                                }
                                                else if (mvy != 255)
                                                {
                                                    app.wk_move_pos_y[id] = (short)(mvy * 60);
                                                    app.wk_move_pos_y[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    app.wk_move_pos_y[id] = app.gchr_y[app.plyIdx];
                                                }
                                                break;

                                            case 'S':   // 速さ
                                                app.wk_move_spd[id] = (short)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            case 'W':   // ウェイト
                                                app.wk_move_wait[id] = (short)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            // R, U, L and D with a number move from the step's
                                            // position by n tiles plus a fraction, after adding
                                            // view_in_hosei_get's correction for that direction (0
                                            // to 3).
                                            case 'R':   // 右
                                                if (menustrtmp[app.str_num_idx] != ',' && menustrtmp[app.str_num_idx] != ')')
                                                {
                                                    app.wk_move_pos_x[id] += view_in_hosei_get(app, app.wk_move_pos_x[id], 0);
                                                    mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    app.wk_move_pos_x[id] += (short)(mvx * 60);
                                                    app.wk_move_pos_x[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    // Without a number, the letter only sets facing 0 to
                                                    // 3 and consumes the delimiter.
                                                    app.wk_move_muki[id] = 0;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                break;

                                            case 'U':   // 上
                                                if (menustrtmp[app.str_num_idx] != ',' && menustrtmp[app.str_num_idx] != ')')
                                                {
                                                    app.wk_move_pos_y[id] -= view_in_hosei_get(app, app.wk_move_pos_y[id], 1);
                                                    mvy = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    app.wk_move_pos_y[id] -= (short)(mvy * 60);
                                                    app.wk_move_pos_y[id] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    app.wk_move_muki[id] = 1;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                break;

                                            case 'L':   // 左
                                                if (menustrtmp[app.str_num_idx] != ',' && menustrtmp[app.str_num_idx] != ')')
                                                {
                                                    app.wk_move_pos_x[id] -= view_in_hosei_get(app, app.wk_move_pos_x[id], 2);
                                                    mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    app.wk_move_pos_x[id] -= (short)(mvx * 60);
                                                    app.wk_move_pos_x[id] -= (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    app.wk_move_muki[id] = 2;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                break;

                                            case 'D':   // 下
                                                if (menustrtmp[app.str_num_idx] != ',' && menustrtmp[app.str_num_idx] != ')')
                                                {
                                                    app.wk_move_pos_y[id] += view_in_hosei_get(app, app.wk_move_pos_y[id], 3);
                                                    mvy = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    app.wk_move_pos_y[id] += (short)(mvy * 60);
                                                    app.wk_move_pos_y[id] += (short)(app.str_num_dec * 60 / app.str_num_car);
                                                }
                                                else
                                                {
                                                    app.wk_move_muki[id] = 3;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                break;

                                            case 'F':
                                            case 'J':   // 瞬間移動
                                                // F and J make the step instant (wk_move_jmp 1) and
                                                // set quick_save_flg to 2. F also takes the position
                                                // from scr_hensu 1111 and 1112, and the facing from
                                                // entry 316.
                                                if (mc == 'F')
                                                {
                                                    app.wk_move_pos_x[id] = app.scr_hensu[1111];
                                                    app.wk_move_pos_y[id] = app.scr_hensu[1112];
                                                    app.wk_move_muki[id] = (sbyte)app.scr_hensu[316];
                                                }
                                                app.wk_move_jmp[id] = 1;
                                                app.str_end_cod = menustrtmp[app.str_num_idx];
                                                app.str_num_idx++;
                                                app.quick_save_flg = 2;
                                                break;

                                            // T, Q, C and H each set or clear one bit for the
                                            // step: 1 marks it in wk_move_flg_set, and any other
                                            // value marks it in wk_move_flg_clr. The bits are
                                            // SYS_KEY_BUTTON_ON, USER_KEY_BUTTON_MAX, KEY_DIR_18
                                            // and 1073741824.
                                            case 'T':
                                                mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                if (mvx == 1)
                                                {
                                                    app.wk_move_flg_set[id] |= SYS_KEY_BUTTON_ON;
                                                }
                                                else
                                                {
                                                    app.wk_move_flg_clr[id] |= SYS_KEY_BUTTON_ON;
                                                }
                                                break;

                                            // PT n sets the pattern number, PR n sets
                                            // wk_move_pru_cnt, and P followed directly by n sets
                                            // wk_move_pyon_cnt.
                                            case 'P':
                                                mc = menustrtmp[app.str_num_idx];
                                                if (mc == 'T')
                                                {
                                                    app.str_num_idx++;
                                                    app.wk_move_ptn_num[id] = (short)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                }
                                                else if (mc == 'C')
                                                {
                                                    // PC ends the step on the player, or at its current
                                                    // position with PCN, and forces an extra 0,0 jump
                                                    // step after it. No number follows, so the next
                                                    // character is read as the delimiter.
                                                    pcf = 1;
                                                    if (menustrtmp[app.str_num_idx + 1] == 'N')
                                                    {
                                                        app.str_num_idx++;
                                                    }
                                                    else
                                                    {
                                                        app.wk_move_pos_x[id] = app.gchr_x[app.plyIdx];
                                                        app.wk_move_pos_y[id] = app.gchr_y[app.plyIdx];
                                                    }
                                                    app.str_num_idx++;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                else if (mc == 'O')
                                                {
                                                    // PO jumps the step straight to the player's
                                                    // position and then reads the delimiter.
                                                    app.wk_move_pos_x[id] = app.gchr_x[app.plyIdx];
                                                    app.wk_move_pos_y[id] = app.gchr_y[app.plyIdx];
                                                    app.wk_move_jmp[id] = 1;
                                                    app.str_num_idx++;
                                                    app.str_end_cod = menustrtmp[app.str_num_idx];
                                                    app.str_num_idx++;
                                                }
                                                else if (mc == 'R')
                                                {
                                                    app.str_num_idx++;
                                                    app.wk_move_pru_cnt[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                }
                                                else
                                                {
                                                    app.wk_move_pyon_cnt[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                }
                                                break;

                                            case 'K':
                                                app.wk_move_pyon_rot[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            case 'k':
                                                app.wk_move_pyon_rot_frame[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            case 'Q':
                                                mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                if (mvx == 1)
                                                {
                                                    app.wk_move_flg_set[id] |= USER_KEY_BUTTON_MAX;
                                                }
                                                else
                                                {
                                                    app.wk_move_flg_clr[id] |= USER_KEY_BUTTON_MAX;
                                                }
                                                break;

                                            case 'C':
                                                mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                if (mvx == 1)
                                                {
                                                    app.wk_move_flg_set[id] |= KEY_DIR_18;
                                                }
                                                else
                                                {
                                                    app.wk_move_flg_clr[id] |= KEY_DIR_18;
                                                }
                                                break;

                                            case 'A':   // 半透明・加算
                                                mc = menustrtmp[app.str_num_idx];
                                                // AL alpha and AAN blend values are clamped to
                                                // 0..100, and AS, AAC and AAS values to 0 or more.
                                                if (mc == 'L')
                                                {
                                                    app.str_num_idx++;
                                                    mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    if (mvx > 100)
                                                    {
                                                        mvx = 100;
                                                    }
                                                    else if (mvx < 0)
                                                    {
                                                        mvx = 0;
                                                    }
                                                    app.wk_move_alpha[id] = (sbyte)mvx;
                                                }
                                                else if (mc == 'S')
                                                {
                                                    app.str_num_idx++;
                                                    mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                    if (mvx < 0)
                                                    {
                                                        mvx = 0;
                                                    }
                                                    app.wk_move_alpha_time[id] = (sbyte)mvx;
                                                }
                                                else if (mc == 'A')
                                                {
                                                    app.str_num_idx++;
                                                    mc = menustrtmp[app.str_num_idx];
                                                    if (mc == 'N')
                                                    {
                                                        app.str_num_idx++;
                                                        mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                        if (mvx > 100)
                                                        {
                                                            mvx = 100;
                                                        }
                                                        else if (mvx < 0)
                                                        {
                                                            mvx = 0;
                                                        }
                                                        app.wk_move_blend_add[id] = (sbyte)mvx;
                                                    }
                                                    else if (mc == 'C')
                                                    {
                                                        app.str_num_idx++;
                                                        mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                        if (mvx < 0)
                                                        {
                                                            mvx = 0;
                                                        }
                                                        app.wk_move_blend_add_cnt[id] = (sbyte)mvx;
                                                    }
                                                    else if (mc == 'S')
                                                    {
                                                        app.str_num_idx++;
                                                        mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                        if (mvx < 0)
                                                        {
                                                            mvx = 0;
                                                        }
                                                        app.wk_move_blend_add_time[id] = (sbyte)mvx;
                                                    }
                                                }
                                                break;

                                            case 'H':
                                                mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                if (mvx == 1)
                                                {
                                                    app.wk_move_flg_set[id] |= 1073741824;
                                                }
                                                else
                                                {
                                                    app.wk_move_flg_clr[id] |= 1073741824;
                                                }
                                                break;

                                            // '*' adds extra parameters. *E, *D, *U, *F and *H go
                                            // through scr_eve_move_para_set; pnc counts D/U/F
                                            // entries and H entries separately.
                                            case '*':   // 追加パラメータ
                                                mc = menustrtmp[app.str_num_idx];
                                                app.str_num_idx++;
                                                switch (mc)
                                                {
                                                    case 'E':
                                                        scr_eve_move_para_set(app, menustr, menustrtmp, mc, id, 0, 5);
                                                        break;
                                                    case 'M':
                                                        mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                        // *M n splits n into n / 100 and n % 100, each
                                                        // masked to a byte; for example, 1203 gives 12 and
                                                        // 3. Otherwise the first value stays at the 99 set
                                                        // at step start.
                                                        app.wk_move_snd_para[id][0] = (sbyte)(mvx / 100 & 255);
                                                        app.wk_move_snd_para[id][1] = (sbyte)(mvx % 100 & 255);
                                                        break;
                                                    case 'D':
                                                    case 'U':
                                                        scr_eve_move_para_set(app, menustr, menustrtmp, mc, id, pnc[0], 1);
                                                        pnc[0] += 1;
                                                        break;
                                                    case 'F':
                                                        scr_eve_move_para_set(app, menustr, menustrtmp, mc, id, pnc[0], 2);
                                                        pnc[0] += 1;
                                                        break;
                                                    case 'H':
                                                        scr_eve_move_para_set(app, menustr, menustrtmp, mc, id, pnc[1], 2);
                                                        pnc[1]++;
                                                        break;
                                                    case 'V':
                                                        mvx = str_num_get(app, menustr, app.str_num_idx, ",)");
                                                        // *V appends the letter and a number to
                                                        // wk_move_cmd_para and advances cmd_cnt.
                                                        app.wk_move_cmd_para[id][cmd_cnt][0] = (short)mc;
                                                        app.wk_move_cmd_para[id][cmd_cnt][1] = (short)mvx;
                                                        cmd_cnt++;
                                                        break;
                                                }
                                                break;

                                            case 'O':   // 表示位置補正x
                                                app.wk_move_draw_ofx[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            case 'o':   // 表示位置補正y
                                                app.wk_move_draw_ofy[id] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)");
                                                break;

                                            // za sets the start height and zs the height speed.
                                            // Both are fixed point shifted by KEY_DIR_SC_UP, with
                                            // the fraction added the same way.
                                            case 'z':   // 高さ
                                                mc = menustrtmp[app.str_num_idx];
                                                app.str_num_idx++;
                                                if (mc == 'a')
                                                {
                                                    app.wk_move_pos_z[id] = str_num_get(app, menustr, app.str_num_idx, ",)") << KEY_DIR_SC_UP;
                                                    app.wk_move_pos_z[id] += (app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car;
                                                }
                                                else if (mc == 's')
                                                {
                                                    app.wk_move_zspd[id] = str_num_get(app, menustr, app.str_num_idx, ",)") << KEY_DIR_SC_UP;
                                                    app.wk_move_zspd[id] += (app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car;
                                                }
                                                break;
                                        }
                                    }

                                    // A map character that must move, because the target differs
                                    // from where it stands now, and has speed 0 gets speed
                                    // KEY_DIR_SC_UP.
                                    if (cmp < 180)
                                    {
                                        if ((app.wk_move_pos_x[id] != app.gchr_x[cmp]) || (app.wk_move_pos_y[id] != app.gchr_y[cmp]))
                                        {	// 移動する場合
                                            if (app.wk_move_spd[id] == 0)
                                            {	// 速さ未設定
                                                app.wk_move_spd[id] = KEY_DIR_SC_UP;
                                            }
                                        }
                                    }

                                    id = id + 1;
                                    ch2 = true;

                                    // Between steps: after a PC the next step is built at once,
                                    // and at the end of the string, or on anything other than '+',
                                    // parsing stops.
                                    while (ch2)
                                    {
                                        if (pcf != 0)
                                        {
                                            ch2 = false;
                                        }
                                        else if (app.str_num_idx >= ct)
                                        {
                                            ch = ch2 = false;
                                        }
                                        else
                                        {
                                            mc = menustrtmp[app.str_num_idx];
                                            if (mc == '+')
                                            {
                                                mc = menustrtmp[app.str_num_idx + 1];

                                                switch (mc)
                                                {
                                                    // '+(' begins the next step.
                                                    case '(':
                                                        app.str_num_idx += 2;
                                                        ch2 = false;
                                                        break;
                                                    // '+E' and '+A' skip four characters and set ist;
                                                    // '+E' also sets aft, so move_aft_eve will record
                                                    // the mover.
                                                    case 'E':
                                                    case 'A':       // +addmove
                                                        if (mc == 'E')
                                                        {
                                                            aft = 1;
                                                        }
                                                        app.str_num_idx += 4;
                                                        ist = 1;
                                                        break;
                                                    // '+L' skips four characters and sets eny, which
                                                    // makes the move loop. '+' followed by any other
                                                    // character is not handled, so it must be one of
                                                    // these.
                                                    case 'L':       // +addloop
                                                        app.str_num_idx += 4;
                                                        eny = 1;
                                                        break;
                                                }

                                            }
                                            else
                                            {
                                                ch = ch2 = false;
                                            }
                                        }
                                    }
                                }
                                // This is the same as j = str_num_idx - 1.
                                j += app.str_num_idx - j - 1;
                                // The script is copied only on command passes, and only if
                                // move_chr_make_idx_get returns a slot of 0 or more.
                                if (put_cnt >= 65534)
                                {
                                    wk = move_chr_make_idx_get(app, cmp);
                                    if (wk >= 0)
                                    {
                                        if (aft != 0)
                                        {	// 移動終了後戻す
                                            app.move_aft_eve = cmp;
                                        }
                                        // move_act_flg is ORed with ist, the slot's loop flag
                                        // takes eny, and move_pos_cnt gets the number of steps
                                        // built.
                                        app.move_act_flg |= ist;    // 加算移動可能
                                        app.move_lop_flg[wk] = eny;    // ループ移動可能
                                        if (eny != 0)
                                        {
                                            app.move_lop_chr = cmp;
                                        }
                                        app.move_wait_time[wk] = 0;
                                        app.move_pos_idx[wk] = 0;
                                        app.move_pos_cnt[wk] = id;
                                        if (cmp < 180)
                                        {
                                            // Map characters keep their current gchr_spd in
                                            // move_chr_spd_mem. A view script instead sets
                                            // scr_flg[KEY_DIR_SC_DN], the flag VLOCK toggles.
                                            app.move_chr_spd_mem[wk] = app.gchr_spd[cmp];
                                        }
                                        else if (cmp == 200 || cmp == 201)
                                        {
                                            app.scr_flg[KEY_DIR_SC_DN] = 1;    // 視点移動禁止
                                        }
                                        // Every step's fields are copied, including the 7 effect
                                        // values, the 2 sound values and the single fset, hset and
                                        // command entries.
                                        for (int i = 0; i < id; i++)
                                        {	// 情報をセット
                                            app.move_pos_x[wk][i] = app.wk_move_pos_x[i];
                                            app.move_pos_y[wk][i] = app.wk_move_pos_y[i];
                                            app.move_spd[wk][i] = app.wk_move_spd[i];
                                            app.move_ang[wk][i] = app.wk_move_ang[i];
                                            app.move_ang_cnt[wk][i] = app.wk_move_ang_cnt[i];
                                            app.move_muki[wk][i] = app.wk_move_muki[i];
                                            app.move_wait[wk][i] = app.wk_move_wait[i];
                                            app.move_jmp[wk][i] = app.wk_move_jmp[i];
                                            app.move_flg_set[wk][i] = app.wk_move_flg_set[i];
                                            app.move_flg_clr[wk][i] = app.wk_move_flg_clr[i];
                                            app.move_pyon_cnt[wk][i] = app.wk_move_pyon_cnt[i];
                                            app.move_pyon_rot[wk][i] = app.wk_move_pyon_rot[i];
                                            app.move_pyon_rot_frame[wk][i] = app.wk_move_pyon_rot_frame[i];
                                            app.move_draw_ofx[wk][i] = app.wk_move_draw_ofx[i];
                                            app.move_draw_ofy[wk][i] = app.wk_move_draw_ofy[i];
                                            app.move_pru_cnt[wk][i] = app.wk_move_pru_cnt[i];
                                            app.move_ptn_num[wk][i] = app.wk_move_ptn_num[i];
                                            app.move_alpha[wk][i] = app.wk_move_alpha[i];
                                            app.move_alpha_time[wk][i] = app.wk_move_alpha_time[i];
                                            app.move_blend_add[wk][i] = app.wk_move_blend_add[i];
                                            app.move_blend_add_cnt[wk][i] = app.wk_move_blend_add_cnt[i];
                                            app.move_blend_add_time[wk][i] = app.wk_move_blend_add_time[i];
                                            app.move_pos_z[wk][i] = app.wk_move_pos_z[i];
                                            app.move_zspd[wk][i] = app.wk_move_zspd[i];
                                            for (nmt = 0; nmt < 7; nmt++)
                                            {
                                                app.move_efe_para[wk][i][nmt] = app.wk_move_efe_para[i][nmt];
                                            }
                                            for (nmt = 0; nmt < 2; nmt++)
                                            {
                                                app.move_snd_para[wk][i][nmt] = app.wk_move_snd_para[i][nmt];
                                            }
                                            for (set = 0; set < 1; set++)
                                            {
                                                for (nmt = 0; nmt < 2; nmt++)
                                                {
                                                    app.move_fset_para[wk][i][set][nmt] = app.wk_move_fset_para[i][set][nmt];
                                                }
                                                for (nmt = 0; nmt < 2; nmt++)
                                                {
                                                    app.move_hset_para[wk][i][set][nmt] = app.wk_move_hset_para[i][set][nmt];
                                                }
                                            }
                                            for (set = 0; set < 1; set++)
                                            {
                                                for (nmt = 0; nmt < 2; nmt++)
                                                {
                                                    app.move_cmd_para[wk][i][set][nmt] = app.wk_move_cmd_para[i][set][nmt];
                                                }
                                            }
                                        }
                                    }
                                }
                                break;


                            // Only the bracket form y(n) does anything: it passes n to
                            // hen_gold_add on command passes, once per message through
                            // mes_gold_flg.
                            case 'y':   // Gold変更
                                c = menustrtmp[j];
                                if (c == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    j = app.str_num_idx - 1;
                                    if (put_cnt >= 65534 && app.mes_gold_flg == 0)
                                    {
                                        hen_gold_add(app, cmp);
                                        app.mes_gold_flg = 1;
                                    }
                                }
                                break;

                            // %T always makes the method return 1.
                            case 'T':  // メッセージ表示
                                go = 1;
                                char topC = menustrtmp[j];
                                if (topC == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    mth = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no1 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no2 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no3 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no4 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no5 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    j = app.str_num_idx - 1;
                                    // Applied on command passes once per occurrence, guarded by
                                    // top_msg_set_flg with top_msg_set_cnt.
                                    if (put_cnt >= 65534 && (app.top_msg_set_flg & (0x1 << app.top_msg_set_cnt)) == 0x0)
                                    {
                                        // If get_top_msg_idx finds no free row (a negative index),
                                        // nothing is stored and the guard bit stays clear.
                                        wk = get_top_msg_idx(app);
                                        if (wk >= 0)
                                        {
                                            app.top_msg_tbl[wk][0] = (short)(mth);	// msg_no
                                            app.top_msg_tbl[wk][1] = (short)cmp;	// 表示時間
                                            app.top_msg_tbl[wk][2] = (short)wk;	// 表示順位
                                            app.top_msg_tbl[wk][3] = (short)no2;
                                            app.top_msg_tbl[wk][4] = (short)no3;
                                            app.top_msg_tbl[wk][5] = (short)no4;
                                            // The row holds the first and second numbers, the
                                            // row's own index, and then the fourth to seventh
                                            // numbers, with the seventh written to two columns.
                                            app.top_msg_tbl[wk][6] = app.top_msg_tbl[wk][7] = (short)no5;
                                            app.top_msg_tbl_cnt++;
                                            app.top_msg_set_flg |= (int)(0x1 << (app.top_msg_set_cnt & KEY_DIR_17));
                                            app.top_msg_set_cnt++;
                                            app.key_zero_cnt_time = 0;
                                            app.not_key_zero_cnt_time = 200;
                                        }
                                    }
                                }
                                break;

                            // %d sets gamPha to 5 on every pass, drawing passes included. The loop
                            // increment also swallows the character after 'd'.
                            case 'd':
                                app.gamPha = 5;
                                break;

                            case 'O':   // Font変更
                                char fontC = menustrtmp[j];
                                if (fontC == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    // %O applies setFont(0, n) on drawing passes only, the reverse
                                    // of most commands, so the font takes effect for the text
                                    // drawn in the same pass.
                                    if (put_cnt != 65534)
                                    {
                                        setFont(0, cmp);
                                    }
                                    j = app.str_num_idx - 1;
                                }
                                break;

                            // %p(x,y) applies only on command passes, so typewriter passes do not
                            // move the text here.
                            case 'p':   // 表示位置
                                char posC = menustrtmp[j];
                                if (posC == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    int no1 = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    if (put_cnt >= 65534)
                                    {
                                        app.scr_msg_user_x = cmp;
                                        app.scr_msg_user_y = no1;
                                        // Drawing continues at x = first number and y = 480 +
                                        // screen_ofy + second number; for example, (40,-100) with
                                        // screen_ofy 0 gives x 40, y 380.
                                        x = (0) + cmp;
                                        y = (480) + screen_ofy + no1;
                                    }
                                    j = app.str_num_idx - 1;
                                }
                                break;

                            case 'o':   // Voice再生
                                char voiC = menustrtmp[j];
                                if (voiC == '(')
                                {   // 次に文字列あり
                                    app.str_num_idx = j + 1;
                                    cmp = str_num_get(app, menustr, app.str_num_idx, ",)");
                                    // On command passes the voice goes to voice_req_trans under
                                    // the key "evoi", once per message through scr_voice_req_flg.
                                    if (put_cnt >= 65534 && app.scr_voice_req_flg == 0)
                                    {
                                        voice_req_trans("evoi", cmp);
                                        app.scr_voice_req_flg = 1;
                                    }
                                    j = app.str_num_idx - 1;
                                }
                                break;

                        }            // end of 特殊命令 switch
                        break;
                    }                // end of case '%'

                // Any character that is not a newline or '%' joins the pending run.
                default:
                    {
                        sb.Append(tmp1);
                        sb.Append(c);
                        tmp1 = sb.ToString();
                        sb.Length = 0;
                        // Each such character counts as one visible character for the put_cnt
                        // cut-off.
                        voice_loop++;
                        break;
                    }


            }

            // Draw as you go: when the 0x8000 bit is set or this is a typewriter pass, and no %G
            // run is open, the pending run is drawn after every step.
            if (((put_flg > 0) && (msg_col == 0)) || ((put_cnt < 65534) && (msg_col == 0)))
            {
                if (put_cnt != 65534 && tmp1.Length > 0)
                {
                    // On a typewriter pass the run is drawn while voice_loop has not passed
                    // put_cnt, and reaching exactly put_cnt stops the scan after drawing. For
                    // example, put_cnt 3 on "abcd" draws a, b and c and returns 0; even on "abc"
                    // it returns 0, because j stays on the last character.
                    if ((put_cnt == 65535) || (voice_loop <= put_cnt))
                    {
                        code_string_draw(app, tmp1, x, y + menu_y, sel_type, msg_col, align);
                        x += get_str_width(tmp1);
                        tmp1 = string.Empty;
                        // パスワード用の制御追加
                        if ((put_cnt != 65535) && (voice_loop == put_cnt))
                        {
                            break;
                        }

                    }
                    else if (voice_loop > put_cnt)
                    {
                        // Going past put_cnt discards the run and stops without drawing; for
                        // example, put_cnt 0 draws nothing at the first character.
                        tmp1 = string.Empty;
                        break;
                    }
                }
            }
        }


        // 終了
        if (put_cnt != 65534 && tmp1.Length > 0)
        {
            // Whatever is still pending is drawn at the current x, unless the pass never draws.
            // This covers runs gathered while the 0x8000 bit was clear and an unclosed %G run.
            code_string_draw(app, tmp1, x, y + menu_y, sel_type, msg_col, align);
        }

        // go takes precedence, so a message with an E, e or T command returns 1 even after its end
        // has been reached.
        if (go != 0)
        {
            return go;
        }
        else if (j >= ct)
        {
            return -1;     // 最終の文字
        }
        else
        {
            return 0;      // 最終ではない
        }

    }// end of _code_drawString

}
