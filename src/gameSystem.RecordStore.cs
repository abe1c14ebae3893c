public partial class gameSystem
{
    /// <summary>
    /// Carries a chosen set of flags and variables across a call to game_data_init. Every value is
    /// first copied into local buffers, then the reset runs, then each value is written back to the
    /// index it came from. Anything not listed here comes back in its initialized state. The
    /// capture half and the restore half mirror each other index for index, so adding a field means
    /// adding it to both halves in the same order. The method ends by setting scr_hensu[260] and
    /// scr_hensu[90] to fixed values.
    /// </summary>
    private void clear_save_make(GameLib app)
    {
        int lp, lp2;
        // 344 slots: 0..285 hold scr_flg[660..945] and 286..343 hold scr_flg[600..657].
        sbyte[] clr_sub_buff = new sbyte[344];
        // Each row is filled with 39 values per character: 14 from ins_pos plus 25 named fields.
        // KEY_DIR_ANA_ALL2 must therefore be at least 39.
        short[,] new2_buff = new short[4, KEY_DIR_ANA_ALL2];
        // Holds 15 values per character, taken from a contiguous block of scr_hensu that starts at
        // index 602.
        short[,] inv_buff = new short[4, 10 + 5];
        int size;
        int buff_no = 0;
        int tbl_no = 0;
        short[] loy = new short[4];
        sbyte[] item_flg = new sbyte[100];
        sbyte kouho_flg;
        sbyte[] look_flg = new sbyte[80];
        sbyte[] effect_flg = new sbyte[10];
        // Indices 0 through 32 are used, so KEY_DIR_19 must be at least 33.
        short[] sys_buff = new short[KEY_DIR_19];
        short[] save_item = new short[344];
        // Filled with 5 values for each of 4 × 6 groups, so KEY_ALL_WORK_IDX must be at least 120.
        short[] save_item2 = new short[KEY_ALL_WORK_IDX];
        // 4 × 6 × 18 = 432 values, an exact mirror of scr_hensu[3098..3529].
        short[] cdat = new short[432];
        short[] cdat2 = new short[150];
        // 150 rows of 8 give 1200 values, copied from scr_hensu[1850..3049].
        short[] scr_sav = new short[1200];
        short reward;
        int work_no;

        // Each number is a base index, and character lp (0..3) uses base + lp. For character 2,
        // the first pair reads scr_hensu[404] and scr_hensu[1125]. The 14 entries fill the first
        // 14 slots of each new2_buff row, in table order.
        int[][] ins_pos = new int[][] {
            new int[] { 402, 1123 },
            new int[] { 546, 1131 },
            new int[] { 418, 554 },
            new int[] { 474, 562 },
            new int[] { 490, 570 },
            new int[] { 498, 586 },
            new int[] { 506, 578 }
        };

        // Runs item_soubi for all 16 combinations of lp and lp2 (0..3 each), with the fixed
        // arguments 9999, -1 and 0. This happens before anything is captured, so the buffers below
        // record the state left by those calls.
        lp = 0;
        while (lp != 4)
        {
            lp2 = 0;
            while (lp2 != 4)
            {
                item_soubi(app, lp2, 9999, lp, -1, 0);
                lp2++;
            }
            lp++;
        }
        // Clearing these before the capture matters. 693 falls in the 660..945 range and all the
        // others fall in 600..657, so each is saved into clr_sub_buff and restored as zero.
        app.scr_flg[693] = 0;
        app.scr_flg[605] = 0;
        app.scr_flg[611] = 0;
        app.scr_flg[613] = 0;
        app.scr_flg[614] = 0;
        app.scr_flg[615] = 0;
        app.scr_flg[616] = 0;
        app.scr_flg[619] = 0;
        app.scr_flg[620] = 0;
        app.scr_flg[621] = 0;
        app.scr_flg[622] = 0;
        app.scr_flg[623] = 0;
        app.scr_flg[624] = 0;
        app.scr_flg[626] = 0;

        // A flag above 99 is lowered to 99 in scr_flg itself before it is copied. Values of 99 or
        // less, negatives included, are copied unchanged.
        lp = 0;
        while (lp != 286)
        {
            if (app.scr_flg[660 + lp] > 99)
            {
                app.scr_flg[660 + lp] = 99;
            }
            clr_sub_buff[lp] = app.scr_flg[660 + lp];
            lp++;
        }
        // lp keeps counting from 286, so the second range packs directly after the first: lp 286
        // reads scr_flg[600] and lp 343 reads scr_flg[657].
        lp = 286;
        while (lp != 344)
        {
            if (app.scr_flg[600 + lp - 286] > 99)
            {
                app.scr_flg[600 + lp - 286] = 99;
            }
            clr_sub_buff[lp] = app.scr_flg[600 + lp - 286];
            lp++;
        }

        // Slot 0 is filled here; slots 1..32 are filled further down from scattered indices.
        sys_buff[0] = app.scr_hensu[1237];

        // Copies scr_hensu[1238..1581].
        lp = 0;
        while (lp != 344)
        {
            save_item[lp] = app.scr_hensu[1238 + lp];
            lp++;
        }

        // buff_no restarts at 0 for every character, so all four rows share one slot layout, which
        // the restore loop relies on.
        lp = 0;
        while (lp != 4)
        {
            buff_no = 0;
            tbl_no = 0;
            while (tbl_no != ins_pos.Length)
            {
                lp2 = 0;
                while (lp2 != ins_pos[tbl_no].Length)
                {
                    new2_buff[lp, buff_no++] = app.scr_hensu[ins_pos[tbl_no][lp2] + lp];
                    lp2++;
                }
                tbl_no++;
            }

            // レベル
            sint_set2(app, app.scr_hensu, 394 + lp, 1115 + lp, chr_para_get(app, lp, 8));
            // Just before this, sint_set2 stores chr_para_get(app, lp, 8) into 394 + lp and 1115 +
            // lp. This line then recomputes 410 + lp as the sum of three per-character entries,
            // cast to short. 418 + lp and 554 + lp are also read through ins_pos above.
            app.scr_hensu[410 + lp] = (short)(app.scr_hensu[418 + lp]
                + app.scr_hensu[554 + lp]
                + app.scr_hensu[730 + lp]);
            // Slots 14..16 take the values just written by sint_set2 and the sum above.
            new2_buff[lp, buff_no++] = app.scr_hensu[394 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[1115 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[410 + lp];

            // もり
            new2_buff[lp, buff_no++] = app.scr_hensu[738 + lp];

            // スキル、コンボ
            new2_buff[lp, buff_no++] = app.scr_hensu[746 + lp * 2];
            // Skill and combo fields use a stride of 2 per character, so character 3 reads 752,
            // 753, 814 and 815.
            new2_buff[lp, buff_no++] = app.scr_hensu[747 + lp * 2];
            new2_buff[lp, buff_no++] = app.scr_hensu[808 + lp * 2];
            new2_buff[lp, buff_no++] = app.scr_hensu[809 + lp * 2];

            // エンゲージリング
            new2_buff[lp, buff_no++] = app.scr_hensu[1147 + lp];

            // 経験値
            new2_buff[lp, buff_no++] = app.scr_hensu[426 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[434 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[442 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[538 + lp];

            // チビキャラの兵器
            new2_buff[lp, buff_no++] = app.scr_hensu[896 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[904 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[912 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[1013 + lp];

            // みかわし
            new2_buff[lp, buff_no++] = app.scr_hensu[848 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[856 + lp];
            // SYS_KEY_BUTTON_MOVE is used here as a base index into scr_hensu.
            new2_buff[lp, buff_no++] = app.scr_hensu[SYS_KEY_BUTTON_MOVE + lp];

            // 行動
            new2_buff[lp, buff_no++] = app.scr_hensu[776 + lp];
            new2_buff[lp, buff_no++] = app.scr_hensu[784 + lp];

            // 基本能力値
            new2_buff[lp, buff_no++] = app.scr_hensu[872 + lp * 3];
            // These fields use a stride of 3 per character, so character 1 reads 875, 876 and 877.
            new2_buff[lp, buff_no++] = app.scr_hensu[873 + lp * 3];
            new2_buff[lp, buff_no++] = app.scr_hensu[874 + lp * 3];
            lp++;
        }

        // Copies 80 flags from scr_flg[1112..1191].
        lp = 0;
        while (lp != look_flg.Length)
        {
            look_flg[lp] = app.scr_flg[1112 + lp];
            lp++;
        }
        // Character lp owns scr_hensu[602 + 15·lp .. 616 + 15·lp], so character 3 covers 647..661.
        lp = 0;
        while (lp != 4)
        {
            lp2 = 0;
            while (lp2 != (10 + 5))
            {
                inv_buff[lp, lp2] = app.scr_hensu[602 + lp2 + lp * (10 + 5)];
                lp2++;
            }
            lp++;
        }

        // For each of 4 × 6 groups, 18 values come from the 3098 block and 5 from the 3530 block.
        // buff_no and work_no advance by the same strides as the source offsets. As a result,
        // cdat[i] equals scr_hensu[3098 + i] and save_item2[i] equals scr_hensu[3530 + i].
        buff_no = 0;
        work_no = 0;
        lp = 0;
        while (lp != 4)
        {
            lp2 = 0;
            while (lp2 != 6)
            {
                int lp3 = 0;
                while (lp3 != 18)
                {
                    cdat[buff_no++] = app.scr_hensu[3098 + lp * 6 * 18 + lp2 * 18 + lp3];
                    lp3++;
                }
                lp3 = 0;
                while (lp3 != 5)
                {
                    save_item2[work_no++] = app.scr_hensu[3530 + lp * 6 * 5 + lp2 * 5 + lp3];
                    lp3++;
                }
                lp2++;
            }
            lp++;
        }

        // scr_sav[n] mirrors scr_hensu[1850 + n]. This range starts right after the 1700..1849
        // range copied next.
        lp = 0;
        while (lp != 150)
        {
            lp2 = 0;
            while (lp2 != 8)
            {
                scr_sav[lp * 8 + lp2] = app.scr_hensu[1850 + 8 * lp + lp2];
                lp2++;
            }
            lp++;
        }
        lp = 0;
        while (lp != 150)
        {
            cdat2[lp] = app.scr_hensu[1700 + lp];
            lp++;
        }

        // Read as an int through sint_get at index 308 and written back later with sint_set, so
        // whatever encoding those two share is kept.
        size = sint_get(app, app.scr_hensu, 308);
        reward = app.scr_hensu[255];

        lp = 0;
        while (lp != 4)
        {
            loy[lp] = app.scr_hensu[280 + lp];
            lp++;
        }
        lp = 0;
        while (lp != 100)
        {
            item_flg[lp] = app.scr_flg[1331 + lp];
            lp++;
        }
        // A single flag, restored near the end of the method.
        kouho_flg = app.scr_flg[140];
        // Slots 1..32 map to scattered scr_hensu indices. The restore block uses the same
        // slot-to-index pairs, so any change here needs the matching change there.
        sys_buff[1] = app.scr_hensu[1097];
        sys_buff[2] = app.scr_hensu[1098];
        sys_buff[3] = app.scr_hensu[1099];
        sys_buff[4] = app.scr_hensu[1100];
        sys_buff[5] = app.scr_hensu[1085];
        sys_buff[6] = app.scr_hensu[1086];
        sys_buff[7] = app.scr_hensu[1101];
        sys_buff[8] = app.scr_hensu[1102];
        sys_buff[9] = app.scr_hensu[1075];
        sys_buff[10] = app.scr_hensu[1076];
        sys_buff[11] = app.scr_hensu[1103];
        sys_buff[12] = app.scr_hensu[1104];
        sys_buff[13] = app.scr_hensu[1010];
        sys_buff[14] = app.scr_hensu[1011];
        sys_buff[15] = app.scr_hensu[1012];
        sys_buff[16] = app.scr_hensu[1009];
        sys_buff[17] = app.scr_hensu[1005];
        sys_buff[18] = app.scr_hensu[1006];
        sys_buff[19] = app.scr_hensu[1007];
        sys_buff[20] = app.scr_hensu[1008];
        sys_buff[21] = app.scr_hensu[1078];
        sys_buff[22] = app.scr_hensu[1073];
        sys_buff[23] = app.scr_hensu[1074];
        sys_buff[24] = app.scr_hensu[1079];
        sys_buff[25] = app.scr_hensu[1080];
        sys_buff[26] = app.scr_hensu[1081];
        sys_buff[27] = app.scr_hensu[1003];
        sys_buff[28] = app.scr_hensu[1004];
        sys_buff[29] = app.scr_hensu[764];
        sys_buff[30] = app.scr_hensu[1037];
        sys_buff[31] = app.scr_hensu[1038];
        sys_buff[32] = app.scr_hensu[1039];

        // Ten scattered scr_flg entries; their slot order must match the restore at the end.
        effect_flg[0] = app.scr_flg[105];
        effect_flg[1] = app.scr_flg[187];
        effect_flg[2] = app.scr_flg[189];
        effect_flg[3] = app.scr_flg[190];
        effect_flg[4] = app.scr_flg[114];
        effect_flg[5] = app.scr_flg[115];
        effect_flg[6] = app.scr_flg[116];
        effect_flg[7] = app.scr_flg[117];
        effect_flg[8] = app.scr_flg[118];
        effect_flg[9] = app.scr_flg[218];

        // Everything captured above survives this reset only because the code below writes it
        // back.
        game_data_init(app);
        lp = 0;
        // The buffered values were already clamped when captured. This check is different: after
        // each restore it asks get_have_item_num about the index and forces 99 when it reports
        // more than 99.
        while (lp != 286)
        {
            app.scr_flg[660 + lp] = clr_sub_buff[lp];
            if (get_have_item_num(app, lp, 0) > 99)
            {
                app.scr_flg[660 + lp] = 99;
            }
            lp++;
        }
        // The second range is restored without that check.
        lp = 286;
        while (lp != 344)
        {
            app.scr_flg[600 + lp - 286] = clr_sub_buff[lp];
            lp++;
        }

        app.scr_hensu[1237] = sys_buff[0];

        lp = 0;
        while (lp != 344)
        {
            app.scr_hensu[1238 + lp] = save_item[lp];
            lp++;
        }
        // Replays the capture order exactly, with buff_no reset for each character, so slot n in
        // each row goes back to the index it came from.
        lp = 0;
        while (lp != 4)
        {
            buff_no = 0;
            lp2 = 0;
            while (lp2 != ins_pos.Length)
            {
                int lp3 = 0;
                while (lp3 != ins_pos[lp2].Length)
                {
                    app.scr_hensu[ins_pos[lp2][lp3] + lp] = new2_buff[lp, buff_no++];
                    lp3++;
                }
                lp2++;
            }
            app.scr_hensu[394 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[1115 + lp] = new2_buff[lp, buff_no++];
            // レベル
            app.scr_hensu[410 + lp] = new2_buff[lp, buff_no++];

            // もり
            app.scr_hensu[738 + lp] = new2_buff[lp, buff_no++];

            // スキル、コンボ
            app.scr_hensu[746 + lp * 2] = new2_buff[lp, buff_no++];
            app.scr_hensu[747 + lp * 2] = new2_buff[lp, buff_no++];
            app.scr_hensu[808 + lp * 2] = new2_buff[lp, buff_no++];
            app.scr_hensu[809 + lp * 2] = new2_buff[lp, buff_no++];

            // エンゲージリング
            app.scr_hensu[1147 + lp] = new2_buff[lp, buff_no++];

            // 経験値
            app.scr_hensu[426 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[434 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[442 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[538 + lp] = new2_buff[lp, buff_no++];

            // チビキャラの兵器
            app.scr_hensu[896 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[904 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[912 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[1013 + lp] = new2_buff[lp, buff_no++];

            // みかわし
            app.scr_hensu[848 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[856 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[SYS_KEY_BUTTON_MOVE + lp] = new2_buff[lp, buff_no++];

            // 行動
            app.scr_hensu[776 + lp] = new2_buff[lp, buff_no++];
            app.scr_hensu[784 + lp] = new2_buff[lp, buff_no++];

            // 基本能力値
            app.scr_hensu[872 + lp * 3] = new2_buff[lp, buff_no++];
            app.scr_hensu[873 + lp * 3] = new2_buff[lp, buff_no++];
            app.scr_hensu[874 + lp * 3] = new2_buff[lp, buff_no++];

            // Once the restore is done, these three level fields are computed again from the
            // restored state. This overwrites the values just copied back into 394 + lp, 1115 + lp
            // and 410 + lp.
            sint_set2(app, app.scr_hensu, 394 + lp, 1115 + lp, chr_para_get(app, lp, 8));
            app.scr_hensu[410 + lp] = (short)(app.scr_hensu[418 + lp]
                + app.scr_hensu[554 + lp]
                + app.scr_hensu[730 + lp]);
            lp++;
        }
        lp = 0;
        while (lp != look_flg.Length)
        {
            app.scr_flg[1112 + lp] = look_flg[lp];
            lp++;
        }
        lp = 0;
        while (lp != 4)
        {
            lp2 = 0;
            while (lp2 != (10 + 5))
            {
                app.scr_hensu[602 + lp2 + lp * (10 + 5)] = inv_buff[lp, lp2];
                lp2++;
            }
            lp++;
        }

        // Uses the same strides as the capture, so each value returns to its own offset.
        buff_no = 0;
        work_no = 0;
        lp = 0;
        while (lp != 4)
        {
            lp2 = 0;
            while (lp2 != 6)
            {
                int lp3 = 0;
                while (lp3 != 18)
                {
                    app.scr_hensu[3098 + lp * 6 * 18 + lp2 * 18 + lp3] = cdat[buff_no++];
                    lp3++;
                }
                lp3 = 0;
                while (lp3 != 5)
                {
                    app.scr_hensu[3530 + lp * 6 * 5 + lp2 * 5 + lp3] = save_item2[work_no++];
                    lp3++;
                }
                lp2++;
            }
            lp++;
        }
        lp = 0;
        while (lp != 150)
        {
            lp2 = 0;
            while (lp2 != 8)
            {
                app.scr_hensu[1850 + 8 * lp + lp2] = scr_sav[lp * 8 + lp2];
                lp2++;
            }
            lp++;
        }
        lp = 0;
        while (lp != 150)
        {
            app.scr_hensu[1700 + lp] = cdat2[lp];
            lp++;
        }
        // size goes back through sint_set at 308, the counterpart of the earlier sint_get.
        sint_set(app, app.scr_hensu, 308, size);
        app.scr_hensu[255] = reward;
        lp = 0;
        while (lp != 4)
        {
            app.scr_hensu[280 + lp] = loy[lp];
            lp++;
        }
        lp = 0;
        while (lp != 100)
        {
            app.scr_flg[1331 + lp] = item_flg[lp];
            lp++;
        }
        app.scr_flg[140] = kouho_flg;

        // Uses the same slot-to-index pairs as the capture of sys_buff[1..32].
        app.scr_hensu[1097] = sys_buff[1];
        app.scr_hensu[1098] = sys_buff[2];
        app.scr_hensu[1099] = sys_buff[3];
        app.scr_hensu[1100] = sys_buff[4];
        app.scr_hensu[1085] = sys_buff[5];
        app.scr_hensu[1086] = sys_buff[6];
        app.scr_hensu[1101] = sys_buff[7];
        app.scr_hensu[1102] = sys_buff[8];
        app.scr_hensu[1075] = sys_buff[9];
        app.scr_hensu[1076] = sys_buff[10];
        app.scr_hensu[1103] = sys_buff[11];
        app.scr_hensu[1104] = sys_buff[12];
        app.scr_hensu[1010] = sys_buff[13];
        app.scr_hensu[1011] = sys_buff[14];
        app.scr_hensu[1012] = sys_buff[15];
        app.scr_hensu[1009] = sys_buff[16];
        app.scr_hensu[1005] = sys_buff[17];
        app.scr_hensu[1006] = sys_buff[18];
        app.scr_hensu[1007] = sys_buff[19];
        app.scr_hensu[1008] = sys_buff[20];
        app.scr_hensu[1078] = sys_buff[21];
        app.scr_hensu[1073] = sys_buff[22];
        app.scr_hensu[1074] = sys_buff[23];
        app.scr_hensu[1079] = sys_buff[24];
        app.scr_hensu[1080] = sys_buff[25];
        app.scr_hensu[1081] = sys_buff[26];
        app.scr_hensu[1003] = sys_buff[27];
        app.scr_hensu[1004] = sys_buff[28];
        app.scr_hensu[764] = sys_buff[29];
        app.scr_hensu[1037] = sys_buff[30];
        app.scr_hensu[1038] = sys_buff[31];
        app.scr_hensu[1039] = sys_buff[32];

        app.scr_flg[105] = effect_flg[0];
        app.scr_flg[187] = effect_flg[1];
        app.scr_flg[189] = effect_flg[2];
        app.scr_flg[190] = effect_flg[3];
        app.scr_flg[114] = effect_flg[4];
        app.scr_flg[115] = effect_flg[5];
        app.scr_flg[116] = effect_flg[6];
        app.scr_flg[117] = effect_flg[7];
        app.scr_flg[118] = effect_flg[8];
        app.scr_flg[218] = effect_flg[9];
        // These two are set to fixed values rather than carried over.
        app.scr_hensu[260] = KEY_DIR_28;
        app.scr_hensu[90] = 1;
    }

    /// <summary>
    /// Acts on the request code in scr_hensu[6] and does nothing while efe_wait_pha is 1. Code 0
    /// does nothing, and code 8 is only rewritten to 3, so its work happens on a later call. Any
    /// other code clears both soft-key labels, fills the screen, frees images and then picks the
    /// next phase. The method never clears scr_hensu[6] itself.
    /// </summary>
    private void game_end_chk(GameLib app)
    {
        if (app.efe_wait_pha == 1)
        {
            return;
        }
        if (app.scr_hensu[6] == 8)
        {
            app.scr_hensu[6] = 3;
        }
        else if (app.scr_hensu[6] != 0)
        {
            _setSoftLabel(app, 1, string.Empty);
            app.sftKeyChg2 = -1;
            app.sftKeyNum2 = 0;
            _setSoftLabel(app, 0, string.Empty);
            app.sftKeyChg = -1;
            app.sftKeyNum = 0;
            // && binds tighter than ||. Together with the inner test, sound 0 is stopped for every
            // code except 6, and except code 10 while gamPha is KEY_DIR_SC_DN.
            if (app.gamPha != KEY_DIR_SC_DN || app.scr_hensu[6] != 10 && app.scr_hensu[6] != 6)
            {
                if (app.scr_hensu[6] != 6)
                {
                    snd_stop(app, 0);
                }
            }
            // The clear colour is white when scr_flg[101] is 2, and black otherwise.
            if (app.scr_flg[101] == 2)
            {
                __setColor(app, 0xffffff);
            }
            else
            {
                __setColor(app, 0);
            }
            // Covers the whole 960×640 screen.
            _fillRect(0, 0, 960, 640);
            ctl_img_free(app);
            // Leaving phase KEY_DIR_SC_DN drops the current field and plane numbers, except on a
            // warp (code 6).
            if (app.gamPha == KEY_DIR_SC_DN && app.scr_hensu[6] != 6)
            {
                app.fldNum = -1;
                app.plaNum = (sbyte)(-1);
                app.scr_flg[KEY_DIR_1] = 0;
            }
            if (app.scr_hensu[6] == 7)
            {
                // Code 7 switches to phase KEY_DIR_30, resets credit_idx and sets the KEY_DIR_18
                // bit in sys_window_flg.
                app.gamPha = KEY_DIR_30;
                app.sftKeyChg = KEY_DIR_4;
                app.sftKeyChg2 = 0;
                app.credit_idx = 0;
                shared_data.sys_window_flg |= KEY_DIR_18;
                app.genCnt = KEY_DIR_16;
            }
            else if (app.scr_hensu[6] == 10)
            {
                // Code 10 switches to phase KEY_DIR_29, resets proPha, hides key sprites and loads
                // the "set1" image set.
                app.gamPha = KEY_DIR_29;
                app.proPha = 0;
                shared_data.key_spr_not_draw = 1;
                image_ptn_set_name_png(app, "set1", 1, null, -1, KEY_DIR_13, KEY_ALL_WORK_IDX);
            }
            else if (app.scr_hensu[6] == 1)
            {
                app.gamPha = 5; // タイトル
            }
            else if (app.scr_hensu[6] == 2) // ゲームオーバー
            {
                // Game over resets route control and the zoom target, sets worpWalk to 4 and moves
                // to phase 11, the same phase used by a warp that needs a map load.
                GSYS.route_ctrl_init(1);
                zoom_tx = zoom_ty = -1;
                app.worpWalk = 4;
                app.gamPha = 11;
            }
            // 次の目的地へ
            else if (app.scr_hensu[6] == 6)
            {
                // worpMap packs the entry index in bits 0-1 and the map number in bits 2-7. For
                // example, worpMap 45 gives worp_idx 1 and worp_map 11.
                short worp_idx = (short)(app.worpMap & 3);
                short worp_map = (short)((app.worpMap >> 2) & 63);
                worp_char_make_set(app);
                GSYS.route_ctrl_init(1);
                zoom_tx = zoom_ty = -1;
                // When the map, the entry index and the reload flag all match, the loaded map is
                // kept and the phase goes to KEY_DIR_SC_UP. An interstitial is requested only when
                // scr_flg[178] is 0.
                if (app.scr_hensu[299] == worp_map
                    && app.scr_hensu[300] == worp_idx
                    && app.map_reload_flg == 0)
                {
                    app.gamPha = KEY_DIR_SC_UP;
                    app.niku_reset_cancel_flg = 1;
                    coroutine_make_flg = 2;
                    if (app.scr_flg[178] == 0)
                    {
                        interstitial_req(app, -1);
                    }
                }
                else
                {
                    // set_map_pos runs only when leaving map KEY_DIR_26, and it runs before 299 is
                    // overwritten with the destination.
                    if (app.scr_hensu[299] == KEY_DIR_26)
                    {
                        set_map_pos(app, worp_map);
                    }
                    app.scr_flg[KEY_DIR_1] = 0;
                    app.scr_hensu[299] = worp_map;
                    app.scr_hensu[300] = worp_idx;
                    app.gamPha = 11;
                    app.map_reload_flg = 0;
                    // A value of -1 means no saved name. A saved name goes into scr_hensu[260],
                    // and is also copied into 1114 when it lies in 1..KEY_DIR_1.
                    if (app.worp_name_bk != -1)
                    {
                        app.scr_hensu[260] = (short)app.worp_name_bk;
                        if (app.scr_hensu[260] <= KEY_DIR_1 && app.scr_hensu[260] > 0)
                        {
                            app.scr_hensu[1114] = app.scr_hensu[260];
                        }
                    }
                    // A positive saved bit is stored in 268. It is also set to 1 in the bit field
                    // at 312 (width 3) if sint_bit_get reports it unset.
                    if (app.worp_bit_bk > 0)
                    {
                        app.scr_hensu[268] = (short)app.worp_bit_bk;
                        if (sint_bit_get(app, app.scr_hensu, 312, 3, app.worp_bit_bk) == 0)
                        {
							sint_bit_set(app, app.scr_hensu, 312, 3, app.worp_bit_bk, 1);
                        }
                    }
                }
                // Both backups are reset after either branch, so each is applied at most once.
                app.worp_name_bk = -1;
                app.worp_bit_bk = -1;
                app.scr_flg[59] = 0;
                app.scr_flg[KEY_DIR_MAX] = 0;
                app.worpWalk = 4;
            }
            else
            {
                // Any other code gets only the common clear plus a not_flip_cnt reset; gamPha is
                // left as it was.
                app.not_flip_cnt = 0;
            }
        }
    }

    /// <summary>
    /// Runs the message-driven sub-mode held in scr_hensu[277]. When scr_hensu[276] is 2, it does
    /// one-time setup, switches to state 3 and jumps into the state 3 handler in the same call.
    /// State 3 runs the per-frame handler, and any other state does nothing. The method returns 1,
    /// except during setup of sub-mode 7, which returns 0.
    /// </summary>
    private int msg_game_ctrl(GameLib app)
    {
        int ret_flg = 1;
        switch (app.scr_hensu[276])
        {
            case 2:
                switch (app.scr_hensu[277])
                {
                    // Sub-modes 0 and 2 start an effect and save the sub-mode in bk_HenMsgGamNum;
                    // this method sets no other value there.
                    case 0:
                    case 2:
                        app.map_rewrite_flg = 1;
                        efe_set(app, KEY_DIR_8, KEY_DIR_SC_UP, 0, 0, 0);
                        app.cptDrw &= ~0x8;
                        snd_req_sub(app, KEY_DIR_14, 1);
                        app.bk_HenMsgGamNum = (short)(app.scr_hensu[277]);
                        break;
                    case 7:
                        app.map_rewrite_flg = 1;
                        app.cptDrw &= ~8;
                        // The jump into state 3 then switches on this restored value. With a
                        // backup of 0 or 2, the effect handler runs in the same call.
                        app.scr_hensu[277] = (short)app.bk_HenMsgGamNum;
                        ret_flg = 0;
                        break;
                    case 1: //　店メニュー
                        shop_menu_make(app, (int)app.scr_hensu[317], 0);
                        break;
                    case 5:
                        app.selGrp = 0;
                        app.selMnu = 0;
                        app.selEqu = 0;
                        // The arena offers three choices, or four once scr_flg[128] is nonzero.
                        // The selection starts at 0 because selEqu was just cleared.
                        int sel_max = 0;
                        if (app.scr_flg[128] == 0)
                        {
                            sel_max = 3;
                        }
                        else
                        {
                            sel_max = 4;
                        }
                        sel_ctrl_init(app, 0, app.selEqu, sel_max);
                        if (japan)
                        {
                            app.menu_title = "闘技場";
                        }
                        else
                        {
                            app.menu_title = "Battle Arena";
                        }

                        app.sftKeyChg = 3;
                        break;
                    case 8:
                        app.selGrp = 0;
                        app.selSys = 0;
                        app.itemIdx = 0;
                        app.itemIdxSta = 0;
                        app.sftKeyChg = 4;
                        app.sftKeyChg2 = 0;
                        app.player_max = (sbyte)player_num_get(app);
                        kakin_sel_ctrl_init(app, 0);
                        break;
                    case 9:
                        analytics_send_idx(app, KEY_DIR_ANA_ALL4, 1L); // 評価誘導
                        break;
                    // Name input is set up only in Japanese mode, and 317 is reset to -1 in either
                    // mode. In other languages, the state 3 handler ends this sub-mode at once.
                    case 4: // 名前入力
                        if (japan)
                        {
                            name_input_init(app, (int)app.scr_hensu[317]);
                        }
                        app.scr_hensu[317] = (short)(-1);
                        break;
                    // Opens the shop at a fixed position (system tab 1, group 1, item 7) and sets
                    // bit 0x4000000 in cptDrw.
                    case 10:
                        app.selSys = 1;
                        app.selGrp = 1;
                        app.selItm = 7;
                        app.selOpt = 0;
                        app.selOdr = 0;
                        app.genFlg = 0;
                        app.kakin_gatya_mode = 0;
                        app.kakin_gatya_flg = 2;
                        app.sftKeyChg = app.sftKeyChg2 = 0;
                        app.kakin_shop_flg = 1;
                        app.gatya_event_flg = 1;
                        app.cptDrw |= 0x4000000;
                        if (japan)
                        {
                            app.menu_title = "ＳＨＯＰ";
                        }
                        else
                        {
                            app.menu_title = "Shop";
                        }
                        app.sub_cock_draw_cancel_flg = 1; // ココガガチャ表示を遅らせる
                        break;
                }
                // Marks setup as done; without this, setup would run again on the next call.
                app.scr_hensu[276] = 3;
                goto case 3;
            case 3:
                switch (app.scr_hensu[277])
                {
                    case 0:
                    case 2:
                        disp_efe_ctrl(app);
                        // Bit 128 of efe_draw_flg ends the effect wait and moves to phase
                        // KEY_DIR_18.
                        if ((app.efe_draw_flg & 128) != 0)
                        {
                            app.gamPha = KEY_DIR_18;
                            app.sftKeyChg = app.sftKeyChg2 = 0;
                        }
                        app.cptDrw &= ~(0x8);
                        break;
                    case 1:
                        app.sftKeyChg = 3;
                        select_shop_item(app, app.scr_hensu[301]);
                        break;
                    case 5:
                        tougijyou_ctrl(app);
                        break;
                    case 8:
                        kakin_chk_ctrl(app);
                        break;
                    case 9:
                        review_jump_set(app);
                        break;
                    case 4:
                        if (japan)
                        {
                            name_input_ctrl(app, 0);
                        }
                        else
                        {
                            // Outside Japanese mode, the name-input sub-mode closes immediately:
                            // state 1, sub-mode 0, not_flip_cnt 2.
                            app.scr_hensu[276] = 1;
                            app.scr_hensu[277] = 0;
                            app.not_flip_cnt = 2;
                            shared_data.key_spr_not_draw = 0;
                        }
                        break;
                    case 10:
                        app.sftKeyChg = 0;
                        // && binds tighter than ||. Soft key 3 is shown on system tab 1 when the
                        // item is neither 1 nor 7, or when genFlg is nonzero.
                        if (app.selSys == 1 && (app.selItm != 1 && app.selItm != 7 || app.genFlg != 0))
                        {
                            app.sftKeyChg = 3;
                        }
                        kakin_chk_ctrl(app);
                        break;
                }
                break;
        }
        return ret_flg;
    }

    /// <summary>
    /// Builds the per-frame key state. key_make fills the masks, then joyCnt gets auto-repeat, drag
    /// buttons can remove bit 1024, and an active interstitial wipes all input.
    /// </summary>
    private void key_proc(GameLib app)
    {
        // key_stat is 1 only while key_make runs.
        app.key_stat = 1;
        key_make(app);
        app.key_stat = 0;
        app.joyCnt = app.joyNowTrg;
        // While the same nonzero mask stays held, joyCnt_cnt counts frames. With the select bit,
        // the first repeat comes at KEY_DIR_19 and the counter drops back to KEY_DIR_16. Otherwise
        // the first repeat comes at count 8, then every 4 frames, since the counter drops to 4.
        if (app.joy != 0L && app.joy == app.joy_mem)
        {
            ++app.joyCnt_cnt;
            if ((app.joy & _KEY_DIR_SELECT) != 0L)
            {
                if (app.joyCnt_cnt >= KEY_DIR_19)
                {
                    app.joyCnt_cnt = KEY_DIR_16;
                    app.joyCnt = app.joy;
                }
            }
            else if (app.joyCnt_cnt >= 8)
            {
                app.joyCnt_cnt = 4;
                app.joyCnt = app.joy;
            }
        }
        else if (app.not_flip_cnt == 0 && app.joy_wait == 0L)
        {
            app.joy_mem = app.joy;
            app.joyCnt_cnt = 0;
        }

        // タッチ用
        for (int dbtNum = (0); dbtNum != 3; dbtNum++)
        {
            // While the select bit is down, the first of drag buttons 0..2 to report a nonzero
            // state removes bit 1024 from all four key masks and ends the loop.
            if ((app.joy & _KEY_DIR_SELECT) != 0L)
            {
                if (drag_button_stat_chk(dbtNum) != 0)
                {
                    app.joy &= ~1024L;
                    app.joyCnt &= ~1024L;
                    app.joyTrg &= ~1024L;
                    app.joyNowTrg &= ~1024L;
                    break;
                }
            }
        }

        // While either interstitial flag is nonzero, all key masks and touch positions are cleared
        // every frame. When a flag is 9999, a nonzero trigger with no DEF_KEY_MOVE bits first sets
        // show_interstitial_end_flg.
        if (admob_show_interstitial_flg != 0 || cb_show_interstitial_flg != 0)
        {
            if (admob_show_interstitial_flg == 9999 || cb_show_interstitial_flg == 9999)
            {
                if ((app.joyTrg & DEF_KEY_MOVE) == 0 && app.joyTrg != 0)
                {
                    show_interstitial_end_flg = 1;
                }
            }
            app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyCnt = app.joyNowTrg = app.joyPad = 0L;
            touch_pos_clr();
        }
    }

    /// <summary>
    /// Draws a progress bar at y 280. When dialogFlg is 0, it first clears the screen to black and
    /// centres a wait message; both language branches show English text.
    /// </summary>
    private void draw_gage(GameLib app, int len)
    {
        int ty = 280;
        if (app.dialogFlg == 0)
        {
            __setColor(app, 0);
            _fillRect(0, 0, 960, 640);
            __setColor(app, 0xffffff);
            if (japan)
            {
                drawStringCenter("Wait a minute.", 960 / 2, 640 / 2);
            }
            else
            {
                drawStringCenter("Please wait...", 960 / 2, 640 / 2);
            }
        }
        __setColor(app, 0xffffff);
        // Draws a white 366×14 frame at x 296, a black 362×10 interior, then a blue fill 8 pixels
        // high from x 300. len is capped at 360, so len 180 fills half the bar.
        _fillRect(416 - 120, (int)ty, 366, 14);
        __setColor(app, 0);
        _fillRect(416 - 118, (int)(ty + 2), 362, 10);
        __setColor(app, 0x0000ff);
        if (len > 360)
        {
            len = 360;
        }
        _fillRect(418 - 118, (int)(ty + 4), (int)len, 8);
    }

    /// <summary>
    /// Fixed-point multiply. Both arguments are scaled by 8, and szw2 divided by SYS_KEY_BUTTON_ON
    /// gives a whole part that multiplies szw1. The low 8 bits of szw2 add a fraction in 256ths.
    /// The total is divided by 8 and truncated to short, so it wraps outside -32768..32767.
    /// </summary>
    private int mulFX(GameLib app, int a1w, int a2w)
    {
        int tmp;
        int szw1 = a1w * 8;
        int szw2 = a2w * 8;
        tmp = szw1 * ((szw2 / SYS_KEY_BUTTON_ON));
        // When the whole part is 0 and szw2 is negative, -szw1 is used instead.
        if (tmp == 0 && szw2 < 0)
        {
            tmp = szw1 * -1;
        }
        // Example with szw1 800 and a low byte of 128: 800/16 = 50, 50·128 = 6400, 6400/16 = 400,
        // which is half of szw1. Each division truncates.
        tmp += szw1 / 16 * ((szw2 & 255)) / 16;
        return (short)(tmp / 8);
    }

    /// <summary>
    /// Returns the angle, in whole degrees from 0 to 359, of the direction from (x1, y1) to (x2,
    /// y2), with y growing downward. A target above and to the right lands in 0..90, and equal
    /// points return 0.
    /// </summary>
    private short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
    {
        // The squared distance is computed in long so large coordinate differences do not overflow
        // int.
        long slen = ((long)x1 - (long)x2) * ((long)x1 - (long)x2);
        slen += ((long)y1 - (long)y2) * ((long)y1 - (long)y2);
        if (slen == 0)
        {
            return 0;
        }
        long lenv = get_sqrt(app, slen);
        // The sine of the angle, scaled to 0..65535, is |dy| divided by the get_sqrt length.
        int sin_val = (int)(System.Math.Abs((long)y2 - (long)y1) * 65535L / lenv);

        int sin_idx = 0;
        // Finds the first pair of neighbouring sin90_tbl entries that bracket sin_val and takes
        // the nearer index. If no pair brackets it, the loop ends at 90. Entries up to index 90
        // are read, so the table needs at least 91 entries.
        for (; sin_idx < 90; sin_idx++)
        {
            if (sin_val >= sin90_tbl[sin_idx] && sin_val <= sin90_tbl[sin_idx + 1])
            {
                if (sin_val - sin90_tbl[sin_idx] > sin90_tbl[sin_idx + 1] - sin_val)
                {
                    sin_idx++;
                }
                break;
            }
        }

        int deg = 0;
        // Quadrants give the following results. Up-right gives sin_idx. Up-left or straight up
        // gives 180 − sin_idx. Down-left or level left gives 180 + sin_idx. Down-right, level
        // right or straight down gives 360 − sin_idx, where 360 wraps to 0.
        if (y1 > y2)
        {
            if (x1 < x2)
            {
                deg = sin_idx;
            }
            else
            {
                deg = 90 - sin_idx + 90;
            }
        }
        else if (x1 > x2)
        {
            deg = sin_idx + 180;
        }
        else
        {
            deg = 90 - sin_idx + 270;
        }
        if (deg >= 360)
        {
            deg -= 360;
        }
        return (short)deg;
    }

    /// <summary>
    /// A cheap distance estimate: the mean of |dx| and |dy|, not the straight-line distance. From
    /// (0,0) to (6,−4) it gives (6 + 4) / 2 = 5; integer division drops an odd half.
    /// </summary>
    private int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
    {
        int width = (int)(x2 - x1);
        if (width < (0))
        {
            width *= (int)(-1);
        }
        int height = (int)(y2 - y1);
        if (height < (0))
        {
            height *= (int)(-1);
        }
        return (width + height) / 2;
    }

    // 重いので、距離取得のみ
    private int sub_dis_get_light(GameLib app, int x1, int y1, int x2, int y2)
    {
        // Same calculation as sub_dis_get.
        int width = (int)(x2 - x1);
        if (width < 0)
        {
            width *= (int)(-1);
        }
        int height = (int)(y2 - y1);
        if (height < 0)
        {
            height *= (int)(-1);
        }
        return (width + height) / 2;
    }

    /// <summary>
    /// Uses loop_mode 0 and a row width of 1.
    /// </summary>
    private void sel_ctrl_init(GameLib app, int vec, int sel, int max)
    {
        sel_ctrl_sub_init(app, vec, sel, max, 1, 0);
    }

    private void sel_ctrl_sub_init(GameLib app, int vec, int sel, int max, int x_len, int loop_mode)
    {
        // A start index at or past max falls back to 0, including when max is 0.
        if (sel >= max)
        {
            sel = 0;
        }
        app.selVec = vec;
        app.selNum = (int)(sel);
        app.selMax = max;
        app.selXlen = x_len;
        app.selLoopMode = loop_mode; // 近似値で上下できるか
    }

    /// <summary>
    /// Moves selNum by one step according to the repeated key mask joyCnt, and returns it; a selMax
    /// of 0 leaves it unchanged. selVec 2 is a grid with selXlen columns, 3 uses masks 65 and 136,
    /// 0 uses bits 1 and 8, and any other value uses bits 128 and 64. A sound is requested whenever
    /// the index changes.
    /// </summary>
    private int sel_ctrl(GameLib app)
    {
        int rp = app.selNum;
        if (app.selMax != 0)
        {
            if (app.selVec == 2)
            {
                // Bits 128 and 64 step back and forward through the whole list with wraparound.
                // Bits 8 and 1 jump a row, wrapping to 0 or to the last item. With 10 items in 4
                // columns, bit 8 from index 7 gives 11, which wraps to 0.
                if (app.selLoopMode == 0)
                {
                    if ((app.joyCnt & 128L) != 0L)
                    {
                        if (--app.selNum < 0)
                        {
                            app.selNum = (int)(app.selMax - 1);
                        }
                    }
                    else if ((app.joyCnt & 64L) != 0L)
                    {
                        if (++app.selNum >= app.selMax)
                        {
                            app.selNum = (int)(0);
                        }
                    }
                    else if ((app.joyCnt & 8L) != 0L)
                    {
                        app.selNum += app.selXlen;
                        if (app.selNum >= app.selMax)
                        {
                            app.selNum = (int)(0);
                        }
                    }
                    else if ((app.joyCnt & 1L) != 0L)
                    {
                        app.selNum -= app.selXlen;
                        if (app.selNum < 0)
                        {
                            app.selNum = (int)(app.selMax - 1);
                        }
                    }
                }
                else
                {
                    // This mode wraps within a row or column and needs a nonzero selXlen. max_w is
                    // selMax rounded up to whole rows, so 10 items in 4 columns give 12.
                    int max_w = ((app.selMax + (app.selXlen - 1)) / app.selXlen) * app.selXlen;
                    if ((app.joyCnt & 128L) != 0L)
                    {
                        int row_bk = app.selNum / app.selXlen;
                        --app.selNum;
                        // Stepping back out of a row wraps to the end of that row, clamped to the
                        // last item. From 8 (row 2) the index goes to 7, then 11, then down to 9.
                        if (app.selNum < 0 || (app.selNum / app.selXlen) != row_bk)
                        {
                            app.selNum += (int)(app.selXlen);
                            while (app.selNum >= app.selMax)
                            {
                                --app.selNum;
                            }
                        }
                    }
                    else if ((app.joyCnt & 64L) != 0L)
                    {
                        int row_bk = app.selNum / app.selXlen;
                        ++app.selNum;
                        // Stepping forward out of a row returns to its start, so 3 becomes 4 and
                        // then 0. In a short last row, 9 becomes 10, which is still row 2 but past
                        // the end, so it goes to 8.
                        if ((app.selNum / app.selXlen) != row_bk)
                        {
                            app.selNum -= (int)(app.selXlen);
                        }
                        else if (app.selNum >= app.selMax)
                        {
                            app.selNum = (int)(row_bk * app.selXlen);
                        }
                    }
                    else if ((app.joyCnt & 8L) != 0L)
                    {
                        app.selNum += (int)(app.selXlen);
                        if (app.selNum >= app.selMax)
                        {
                            // Moving past the bottom keeps the column: 7 + 4 = 11, and 11 % 4 = 3.
                            app.selNum %= (int)(app.selXlen);
                        }
                    }
                    else if ((app.joyCnt & 1L) != 0L)
                    {
                        app.selNum -= (int)(app.selXlen);
                        if (app.selNum < 0)
                        {
                            // Moving above the top wraps to the same column in the last row, or in
                            // the row before it if that cell is missing. So 1 becomes −3 then 9,
                            // and 3 becomes −1, then 11, then 7.
                            app.selNum += max_w;
                            if (app.selNum >= app.selMax)
                            {
                                app.selNum -= (int)(app.selXlen);
                            }
                        }
                    }
                }
            }
            else if (app.selVec == 3)
            {
                // 65 is bits 64 and 1, and 136 is bits 128 and 8. When both groups are set, the
                // step back wins.
                if ((app.joyCnt & 65L) != 0L)
                {
                    if (--app.selNum < 0)
                    {
                        app.selNum = (int)(app.selMax - 1);
                    }
                }
                else if ((app.joyCnt & 136L) != 0L)
                {
                    if (++app.selNum >= app.selMax)
                    {
                        app.selNum = (int)(0);
                    }
                }
            }
            else if ((app.joyCnt & (app.selVec == 0 ? 1L : 128L)) != 0L)
            {
                if (--app.selNum < 0)
                {
                    app.selNum = (int)(app.selMax - 1);
                }
            }
            else if ((app.joyCnt & (app.selVec == 0 ? 8L : 64L)) != 0L)
            {
                if (++app.selNum >= app.selMax)
                {
                    app.selNum = (int)(0);
                }
            }
            // rp holds the index from before the move.
            if (rp != app.selNum)
            {
                snd_req_sub(app, KEY_DIR_7, 1);
            }
        }
        return (int)(app.selNum);
    }

    private void snd_on_off_chk(GameLib app)
    {
    }

    /// <summary>
    /// Returns 1 when data_idx_load reports more than 0 for a load of sys_save.Length into any_buff
    /// from offset 0, and 0 otherwise.
    /// </summary>
    private int initRecordStore(GameLib app)
    {
        int ret = 0;
        if (data_idx_load(app, app.any_buff, 0, app.sys_save.Length) > 0)
        {
            ret = 1;
        }
        return ret;
    }

    private void _initRecordStore(GameLib app)
    {
        // All three flags are set only when initRecordStore returns 0; otherwise they stay
        // cleared.
        app.datLodFlg = 0;
        app.gamIniFlg = (bool)false;
        app.gamIniFlg2 = false;
        if (initRecordStore(app) == 0)
        {
            app.datLodFlg = 1;
            app.gamIniFlg = (bool)true;
            app.gamIniFlg2 = true;
        }
    }

    // short -> sbyte
    private int data_idx_save_short(GameLib app, short[] datap, int id, int pos, int size)
    {
        int lp;
        // Each short becomes two bytes, low then high, starting at byte offset pos·2; for example,
        // 0x1234 is stored as 0x34 then 0x12. A byte above 127 becomes a negative sbyte with its
        // bits kept. any_buff must hold at least (pos + size)·2 bytes.
        int buff_no = (int)(pos * 2);

        for (lp = pos; lp != pos + size; lp++)
        {
            app.any_buff[buff_no++] = (sbyte)(datap[lp] & 255);
            app.any_buff[buff_no++] = (sbyte)((datap[lp] >> 8) & 255);
        }
        // Passes the byte offset and byte count on to data_idx_save.
        return data_idx_save(app, (sbyte[])app.any_buff, id, (int)(pos * 2), (int)(size * 2));
    }

    private int data_idx_save(GameLib app, sbyte[] datap, int id, int pos, int size)
    {
        // Forwards id, the whole buffer and size to setRecord and returns its result; pos is not
        // passed on.
        return setRecord(app, id, datap, (int)size);
    }
}
