/*
 * Builds character skill lists, replaces name codes in text with player names, stores player names
 * as two-byte codes, draws the minimap and answers small equipment and status questions, all
 * through state held on the shared GameLib object. use_skill_list_set fills app.have_item_list and
 * app.have_item_list_max, which have_item_list_idx_get then searches. name_str_set rebuilds
 * app.ply_name_tbl from the bytes that name_data_set writes into app.scr_flg, and the text
 * substitution methods read from that table. mini_map_draw works out the area and size to show,
 * then calls mini_map_write, which draws the map image and calls mini_map_parts_set to overlay
 * markers before drawing the player marker.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public partial class gameSystem
{

	/// <summary>
	/// Rebuilds app.have_item_list from scratch for character chr, choosing skill indices by mode.
	/// A skill j counts as learned when bit j + 1 is set in that character's bit block, which
	/// starts at scr_hensu index 602 + chr * KEY_DIR_1. Some modes write -1 for unlearned entries
	/// so that each list position stays tied to a fixed skill index.
	/// </summary>
	private void use_skill_list_set(gameSystem.GameLib app, int zoku, int chr, int mode)
    {
        int all_skill_MAX = 97;//スキルの数
        int i, j, max, skl_up;
        // Base scr_hensu index of each school's stored level, read at base + chr; for example
        // school 1 and chr 2 read scr_hensu[0x38a].
        int[] SKILL_VAL_MAX = { 0x380, 0x388, 0x390, 0x398, 0x3a0 };
        // One level per school; a school left at -1 admits no skill whose required level is 0 or
        // more, unless mode 2 skips the level test.
        int[] skill_lv = { -1, -1, -1, -1, -1 };
        // Resetting the count here means a negative chr, or a mode that adds nothing, leaves an
        // empty list.
        app.have_item_list_max = 0;

        if (chr >= 0)
        {
            if (mode <= 2)
            {
                // Each character has three school slots at 0x368, 0x369 and 0x36a + chr * 3; -1
                // marks an empty slot. The level is the stored value plus one, capped by
                // scr_hensu[0x350 + chr]; for example, stored 3 with cap 2 gives 4, then 2.
                if (app.scr_hensu[0x369 + chr * 3] != -1)
                {
                    skill_lv[app.scr_hensu[0x369 + chr * 3]] = app.scr_hensu[SKILL_VAL_MAX[app.scr_hensu[0x369 + chr * 3]] + chr];
                    skill_lv[app.scr_hensu[0x369 + chr * 3]]++;//skill_lv(使用可能魔法系統)+1
                    if (skill_lv[app.scr_hensu[0x369 + chr * 3]] > app.scr_hensu[0x350 + chr])  //使用可能最大魔法数をオーバー出来ないように
                        skill_lv[app.scr_hensu[0x369 + chr * 3]] = app.scr_hensu[0x350 + chr];
                }

                // The third slot uses the same rule but is capped by scr_hensu[0x358 + chr].
                if (app.scr_hensu[0x36a + chr * 3] != -1)
                {
                    skill_lv[app.scr_hensu[0x36a + chr * 3]] = app.scr_hensu[SKILL_VAL_MAX[app.scr_hensu[0x36a + chr * 3]] + chr];
                    skill_lv[app.scr_hensu[0x36a + chr * 3]]++;
                    if (skill_lv[app.scr_hensu[0x36a + chr * 3]] > app.scr_hensu[0x358 + chr])
                        skill_lv[app.scr_hensu[0x36a + chr * 3]] = app.scr_hensu[0x358 + chr];
                }
                // The first slot has no -1 test and no cap, so its stored value is used directly
                // as a school index and its level is stored plus one.
                skill_lv[app.scr_hensu[0x368 + chr * 3]] = app.scr_hensu[SKILL_VAL_MAX[app.scr_hensu[0x368 + chr * 3]] + chr] + 1;

                // Having item 0xea equipped, or being character 2, opens schools 0 to 2 at level
                // 99.
                if (chr_soubi_chk(app, get_party_idx(app, chr), 0xea) != 0 || chr == 2)
                {
                    skill_lv[0] = 99;
                    skill_lv[1] = 99;
                    skill_lv[2] = 99;
                }
                // School 3 is opened at level 99 in every mode that reaches here.
                skill_lv[3] = 99;
                // Bits 0 to 3 of zoku pick the schools to scan; zoku 5, for example, scans schools
                // 0 and 2.
                for (i = 0; i < 4; i++)
                {
                    if ((zoku & (0x1 << i)) != 0)
                    {
                        // Each school's skills form one contiguous range: skl_max_tbl[i] entries
                        // starting at skl_start_tbl[i].
                        max = skl_start_tbl[i] + skl_max_tbl[i];
                        for (j = skl_start_tbl[i]; j < max; j++)
                        {
                            if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, j + 1) != 0)
                            {
                                // Column 6 of skill_data_tbl holds the required level.
                                if (skill_lv[i] >= skill_data_tbl[j][6] || mode == 2)
                                {
                                    // Mode 2 takes every learned skill, and mode 1 takes those
                                    // whose column 2 is below KEY_DIR_SC_UP. Because && binds
                                    // tighter than ||, the final group (column 2 neither 10 nor
                                    // KEY_DIR_SC_UP, and column 8 or 9 equal to 250 or 133) admits
                                    // a skill in any mode that reaches this line, not only in mode
                                    // 0.
                                    if (mode == 2 || (mode == 1 && skill_data_tbl[j][2] < KEY_DIR_SC_UP) || (mode == 0 && (skill_data_tbl[j][2] == 10 || skill_data_tbl[j][2] == KEY_DIR_SC_UP) || (skill_data_tbl[j][2] != 10 && skill_data_tbl[j][2] != KEY_DIR_SC_UP && (skill_data_tbl[j][8] == 250 || skill_data_tbl[j][9] == 250 || skill_data_tbl[j][8] == 133 || skill_data_tbl[j][9] == 133))))
                                        app.have_item_list[app.have_item_list_max++] = (short)j;
                                }
                            }
                        }
                    }
                }
            }
            else if (mode == 4)
            {

                // Mode 4 ignores schools and levels, listing learned skills 0 to 96 whose column 2
                // is below KEY_DIR_SC_UP.
                for (i = 0; i < all_skill_MAX; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                    {
                        if (skill_data_tbl[i][2] < KEY_DIR_SC_UP)
                            app.have_item_list[app.have_item_list_max++] = (short)i;
                    }
                }
                // Character 2 also gets learned skills 101 to 232 that pass the same column 2
                // test.
                if (chr == 2)
                {
                    for (i = 101; i < 233; i++)
                    {
                        if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        {
                            if (skill_data_tbl[i][2] < KEY_DIR_SC_UP)
                                app.have_item_list[app.have_item_list_max++] = (short)i;
                        }
                    }
                }
            }
            else if (mode == 5)
            {
                // Mode 5 uses the mode 4 test but starts at index 61.
                for (i = 61; i < all_skill_MAX; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                    {
                        if (skill_data_tbl[i][2] < KEY_DIR_SC_UP)
                            app.have_item_list[app.have_item_list_max++] = (short)i;
                    }
                }
            }
            else if ((mode >= 9) && (mode <= KEY_DIR_SC_UP))
            {
                // Mode m lists learned skills from start_list[m - 9] up to, but not including,
                // start_list[m - 8]; mode 9 gives 61 to 70 and mode 12 gives 87 to 100.
                int[] start_list = { 61, 71, 81, 87, 101 };

                for (i = start_list[mode - (9)]; i < start_list[(mode - 9) + 1]; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        app.have_item_list[app.have_item_list_max++] = (short)i;
                }
            }
            else if (mode == KEY_DIR_SC_DN)
            {
                // Lists 101 to 150 and 187 to 232, leaving out 151 to 186, which mode 14 lists on
                // its own.
                for (i = 101; i < 151; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        app.have_item_list[app.have_item_list_max++] = (short)i;
                }
                for (i = 187; i < 233; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        app.have_item_list[app.have_item_list_max++] = (short)i;
                }
            }
            else if (mode == 14)
            {
                for (i = 151; i < 187; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        app.have_item_list[app.have_item_list_max++] = (short)i;
                }
            }
            else if (mode == KEY_DIR_1)
            {
                // This mode adds nothing to have_item_list. It refreshes combo data instead:
                // bcom_name_set runs for six slots, and the result of bcom_set_max_get is stored
                // as an sbyte.
                bskill_data_chk(app);

                for (i = 0; i < 6; i++)
                {
                    bcom_name_set(app, chr, i);
                }
                app.bcombo_save_max = (sbyte)bcom_set_max_get(app, chr);
            }
            else if (mode == KEY_DIR_2)
            {
                // Lists every skill of the schools chosen by zoku bits 0 to 3, learned or not.
                // Unlearned skills take -1, so the position of each entry is fixed.
                if ((zoku & KEY_DIR_1) != 0)
                {
                    for (i = 0; i < 4; i++)
                    {
                        if ((zoku & (0x1 << i)) != 0)
                        {
                            max = skl_start_tbl[i] + skl_max_tbl[i];
                            for (j = skl_start_tbl[i]; j < max; j++)
                            {
                                if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, j + 1) != 0)
                                    app.have_item_list[app.have_item_list_max++] = (short)j;
                                else
                                    app.have_item_list[app.have_item_list_max++] = -1;
                            }
                        }
                    }
                }
                else
                {
                    // Skills for which un_learning_chk returns non-zero get no entry at all, not
                    // even -1.
                    for (i = 151; i < 187; i++)
                    {
                        if (un_learning_chk(i) == 0)
                        {
                            if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                                app.have_item_list[app.have_item_list_max++] = (short)i;
                            else
                                app.have_item_list[app.have_item_list_max++] = -1;
                        }
                    }
                }
            }
            else if (mode == KEY_DIR_3)
            {
                // zoku 0 to 3 picks one of four adjoining ranges between 61 and 96; each end_list
                // value equals the next start_list value.
                if (zoku < 4)
                {
                    int[] start_list = { 61, 71, 81, 87 };
                    int[] end_list = { 71, 81, 87, 97 };

                    for (i = start_list[zoku]; i < end_list[zoku]; i++)
                    {
                        if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                            app.have_item_list[app.have_item_list_max++] = (short)i;
                        else
                            app.have_item_list[app.have_item_list_max++] = -1;
                    }
                }
                else
                {

                    // The same two ranges as mode KEY_DIR_SC_DN, here with -1 for unlearned skills
                    // and with un_learning_chk filtering.
                    for (i = 101; i < 151; i++)
                    {
                        if (un_learning_chk(i) == 0)
                        {
                            if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                                app.have_item_list[app.have_item_list_max++] = (short)i;
                            else
                                app.have_item_list[app.have_item_list_max++] = -1;
                        }
                    }
                    for (i = 187; i < 233; i++)
                    {
                        if (un_learning_chk(i) == 0)
                        {
                            if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                                app.have_item_list[app.have_item_list_max++] = (short)i;
                            else
                                app.have_item_list[app.have_item_list_max++] = -1;
                        }
                    }

                }
            }
            else
            {
                // Every other mode lists learned skills 61 to 96, adding no -1 entries.
                for (i = 61; i < 97; i++)
                {
                    if (sint_bit_get(app, app.scr_hensu, 602 + chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
                        app.have_item_list[app.have_item_list_max++] = (short)i;
                }
            }

        }



    }


	/*---プレイヤー名変換処理(%付きコードを名前に変換)---*/
	private string get_pname_chg(gameSystem.GameLib app, string name)
	{
		/*文字列の結合などを簡略する為にSystem名前空間のStringBuilderを使用する。*/
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		/*変更後の文字列を格納する為の変数。*/
		string ret = string.Empty;
		/*返還区切りのちゅーど文字列を保持しておく為の変数*/
		string chg_name;
		/*変換中途文字列のスキャンに使用する為の汎用変数*/
		int num = -1;
		// An empty input returns string.Empty. Otherwise "%Pn" becomes ply_name_tbl[n] for n below
		// 4, and "%In" becomes the name of the character at party position n. For example, "Hi
		// %P1!" becomes "Hi " + ply_name_tbl[1] + "!".
		if (name != string.Empty)
		{
			for (int i = 0, max = name.Length; i < max; i++)
			{
				/*変換中途文字列を取得する。*/
				chg_name = (string)name.Substring(i, 1);
				// chg_name still holds "%" here, so when a code is not replaced the "%" itself is
				// what gets appended.
				if (chg_name == "%")
				{
					i++;
					switch (name[i])
					{
						case 'P'://パーティメンバー
							{
								i++;
								try
								{
									// A non-digit throws and is caught. So does Substring when the
									// string ends after "%P".
									num = int.Parse(name.Substring(i, 1));
								}
								catch (System.Exception e_e)
								{
									num = -1;
									// Moving back two puts the loop at the "%", so the next pass
									// copies the letter, then the character after it; "%Px" comes
									// out unchanged.
									i -= 2;
								}
								// A digit of 4 or more is consumed without replacement, so "%P7"
								// leaves only "%".
								if (num != -1 && num < 4)
								{
									chg_name = app.ply_name_tbl[num];
								}
								break;
							}
						case 'I'://イベントキャラクター
							{
								i++;
								try
								{
									num = int.Parse(name.Substring(i, 1));
								}
								catch (System.Exception e_e)
								{
									num = -1;
									i -= 2;
								}
								if (num != -1 && num < app.player_max)
								{
									// scr_hensu[269 + num] maps the party position to the
									// character number that indexes ply_name_tbl.
									num = (short)app.scr_hensu[269 + num];
									chg_name = app.ply_name_tbl[num];
								}
								break;
							}
						default:
							// An unknown letter is stepped back over, so it is copied on the next
							// pass and the "%" is kept.
							i--;
							break;
					}
				}
				/*結合を行う*/
				str.Append(chg_name);
			}
			/*変更後文字列を格納*/
			ret = System.Convert.ToString(str);
		}
		/*変換後の文字列を返す。*/
		return (ret);
	}

	/*---キャラ名称表示用の文字列(chr_name内)のみ文字変数の変更を処理---*/
	private string get_chr_name(gameSystem.GameLib app, int chr_no)
	{
		// Numbers 0 to 5 return the stored name as is. Higher numbers read the Japanese or English
		// table and pass through get_pname_chg, so those names can embed % codes.
		if (chr_no < 6)
		{
			return (app.ply_name_tbl[chr_no]);
		}
		string ret;

		if (japan)
		{
			ret = get_pname_chg(app, chr_name_tbl[chr_no]);
		}
		else
		{
			ret = get_pname_chg(app, e_chr_name_tbl[chr_no]);
		}
		return (ret);
	}

	/*---プレーヤー名称復元処理---*/
	private void name_str_set(gameSystem.GameLib app, int chr_no)
	{
		// Each character has ten two-byte slots in scr_flg starting at 0x458 + chr_no * 20. The
		// two bytes are combined low-first and masked with 0xff, so a slot whose stored values are
		// -1 and -1 gives 0xffff, which becomes -1 as a short and marks the slot empty.
		app.ply_name_tbl[chr_no] = string.Empty;

		int i;
		int base_p = 0x458 + chr_no * 10 * 2;
		for (i = 0; i < 10; i++)
		{
			short code = (short)((app.scr_flg[(int)(base_p + i * 2)] & 0xff) | ((app.scr_flg[(int)(base_p + i * 2 + 1)] & 0xff) << 8));
			if (code != -1)
			{
				app.ply_name_tbl[chr_no] += name_str_tbl[code];
				// Codes of 67 or more occupy two slots, so the next slot is skipped; name_data_set
				// leaves that slot as -1 filler.
				if (code >= 67)
				{
					i++;
				}
			}
		}
	}

	/*---プレーヤー名称保存処理---*/
	private void name_data_set(gameSystem.GameLib app, string name, int chr_no)
	{
		int i = 0;
		int j;
		int code = 0;
		int base_p = 0x458 + chr_no * (10) * 2;
		for (i = 0; i < 10; i++)
		{
			// All twenty bytes are set to -1 first, so unused slots and the filler slots after
			// wide codes read back as empty.
			app.scr_flg[(int)(base_p + i * 2)] = -1;
			app.scr_flg[(int)(base_p + i * 2 + 1)] = -1;
		}
		int len = name.Length;
		// Characters not found in name_str_tbl are dropped. Writing stops at ten slots, so longer
		// names are cut short.
		for (i = 0, j = 0; i < len && j < 10; i++)
		{
			/*文字テーブル内の位置を求め、下位・上位バイトに分けて保存する*/
			code = name_str_tbl.IndexOf(name[i].ToString());
			if (code >= 0)
			{
				// The table position is split into a low byte and a high byte; for example, 300
				// (0x12c) is stored as 0x2c and 0x01.
				app.scr_flg[(int)(base_p + j * 2)] = (sbyte)((code) & 0xff);
				app.scr_flg[(int)(base_p + j * 2 + 1)] = (sbyte)((code >> 8) & 0xff);
				j++;
				if (code >= 67)
				{
					// A code of 67 or more advances j by two, matching the extra skip in
					// name_str_set; a wide code at slot 9 still fits because only one slot is
					// written.
					j++;
				}
			}
		}
	}


	/*---%制御略記文の処理---*/
	private string get_quest_setumei_chg(gameSystem.GameLib app, string name)
	{
		/*文字列の結合などを簡略する為にSystem名前空間のStringBuilderを使用する。*/
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		/*変更後の文字列を格納する為の変数。*/
		string ret = string.Empty;
		/*返還区切りのちゅーど文字列を保持しておく為の変数*/
		string chg_name;
		/*変換中途文字列のスキャンに使用する為の汎用変数*/
		int num = 0;
		// Only "%P" is handled. An empty input returns string.Empty.
		if (name != string.Empty)
		{
			for (int i = 0, max = name.Length; i < max; i++)
			{
				/*変換中途文字列を取得する。*/
				chg_name = name.Substring(i, 1);
				if (chg_name == "%")
				{
					i++;
					// A "%" at the very end is appended on its own.
					if (i < max)
					{
						switch (name[i])
						{
							case 'P'://パーティメンバー
								{
									i++;
									num = int.Parse(name.Substring(i, 1));
									// A digit of 4 or more is dropped and only the "%" is
									// appended.
									if (num < 4)
									{
										chg_name = app.ply_name_tbl[num];
									}
									break;
								}
							default:
								// Any other letter after "%" is stepped back over and copied,
								// keeping both characters.
								i--;
								break;
						}
					}
				}
				/*結合を行う*/
				str.Append(chg_name);
			}
			/*変更後文字列を格納*/
			ret = System.Convert.ToString(str);
		}
		/*変換後の文字列を返す。*/
		return (ret);
	}

	/*---&制御説明文の処理---*/
	private string get_tut_pname_chg(gameSystem.GameLib app, string name)
	{
		/*文字列の結合などを簡略する為にSystem名前空間のStringBuilderを使用する。*/
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		/*変更後の文字列を格納する為の変数。*/
		string ret = string.Empty;
		/*返還区切りのちゅーど文字列を保持しておく為の変数*/
		string chg_name;
		/*変換中途文字列のスキャンに使用する為の汎用変数*/
		int num = 0;
		if (name != string.Empty)
		{
			for (int i = 0, max = name.Length; i < max; i++)
			{
				/*変換中途文字列を取得する。*/
				chg_name = name.Substring(i, 1);
				// Only "&" directly followed by "P" starts a code; any other "&" is copied
				// unchanged.
				if (chg_name == "&" && i + 1 < max && name[i + 1] == 'P')
				{
					i++;
					if (name[i] == 'P')//パーティメンバー
					{
						i++;
						num = int.Parse(name.Substring(i, 1));
					}
					// The name is shown only when title_jump is 0 and the digit is no more than
					// scr_hensu[KEY_DIR_17]. For example, "&P2" with that value at 1 becomes "？？？"
					// in Japanese and "???" otherwise.
					if (app.title_jump == 0 && num <= app.scr_hensu[KEY_DIR_17])
					{
						// A digit of 4 or more also gives the placeholder even when the reveal
						// test passes.
						if (num < 4)
						{
							chg_name = app.ply_name_tbl[num];
						}
						else if (japan)
						{
							chg_name = "？？？";
						}
						else
						{
							chg_name = "???";
						}
					}
					else if (japan)
					{
						chg_name = "？？？";
					}
					else
					{
						chg_name = "???";
					}
				}
				/*結合を行う*/
				str.Append(chg_name);
			}
			/*変更後文字列を格納*/
			ret = System.Convert.ToString(str);
		}
		/*変換後の文字列を返す。*/
		return (ret);
	}
	

	/*---ミニマップ表示---*/
	private void mini_map_draw(gameSystem.GameLib app)
    {
        int i, j, ox, oy, size_x, size_y, map_ofx, map_ofy;
        int[][] limit_size = { new int[] { KEY_DIR_SC_UP, 148 }, new int[]{ KEY_DIR_SC_UP, 148 }, new int[]{ KEY_DIR_SC_UP, 148 }, new int[]{ KEY_DIR_SC_UP, 148 } };
        int[][] ng_map = new int[][]{ new int[]{ -1, 0, 3, -1 }, new int[]{ 3, 2, -1, -1 }, new int[]{ 1, -1, -1, 2 }, new int[]{ -1, -1, 1, 0 } };

        // These screen-based values are replaced just below by the scroll limits, so the area
        // shown is the whole scrollable region and a cell count is its pixel span divided by 60.
        int mini_map_px = app.scr_x - (short)((screen_width + 59) / 60) / 2 * 60;
        int mini_map_py = app.scr_y - (short)((screen_height + 59) / 60) / 2 * 60;
        int mini_map_w = (short)((screen_width + 59) / 60) / 2 * 4 * 60;
        int mini_map_h = (short)((screen_height + 59) / 60) / 2 * 4 * 60;
        int mini_cel_w = (short)((screen_width + 59) / 60) / 2 * 4;
        int mini_cel_h = (short)((screen_height + 59) / 60) / 2 * 4;
        mini_map_px = app.scr_min_x;   //最大最小の更新
        mini_map_py = app.scr_min_y;
        mini_map_w = app.scr_max_x - mini_map_px;
        mini_map_h = app.scr_max_y - mini_map_py;
        mini_cel_w = mini_map_w / 60;
        mini_cel_h = mini_map_h / 60;  //この時点では画面外にはみ出ている可能性がある

        // These branches keep the area's left edge between scr_min_x and scr_max_x minus the
        // width, falling back to scr_min_x when that difference is negative or below the minimum.
        if (mini_map_px < app.scr_min_x)    //マップ画面見切れ防止(横)
        {
            mini_map_px = app.scr_min_x;
        }
        else if (mini_map_px > app.scr_max_x - mini_map_w)
        {
            if (app.scr_max_x - mini_map_w < 0)
            {
                mini_map_px = app.scr_min_x;
            }
            else if(app.scr_max_x - mini_map_w < app.scr_min_x)
            {
                mini_map_px = app.scr_min_x;
            }
            else
            {
                mini_map_px = app.scr_max_x - mini_map_w;
            }
        }

        if (mini_map_py < app.scr_min_y)    //マップ画面見切れ防止(縦)
        {
            mini_map_py = app.scr_min_y;
        }
        else if (mini_map_py > app.scr_max_y - mini_map_h)
        {
            if (app.scr_max_y - mini_map_h < 0)
            {
                mini_map_py = app.scr_min_y;
            }
            else if (app.scr_max_y - mini_map_h < app.scr_min_y)
            {
                mini_map_py = app.scr_min_y;
            }
            else
            {
                mini_map_py = app.scr_max_y - mini_map_h;
            }
        }

        /*出力起点*/
        ox = oy = 0;

        /*出力サイズは大きくしすぎない*/
        size_x = mini_cel_w;
        size_y = mini_cel_h;

        // The cell count is capped at the span divided by map_cel_size; for example, a span of
        // 1200 with 60-pixel cells allows 20.
        if ((app.scr_max_x - app.scr_min_x) / app.map_cel_size < size_x)
        {
            size_x = (app.scr_max_x - app.scr_min_x) / app.map_cel_size;
        }
        if ((app.scr_max_y - app.scr_min_y) / app.map_cel_size < size_y)
        {
            size_y = (app.scr_max_y - app.scr_min_y) / app.map_cel_size;
        }

        // The wait counter runs down on every call, even when drawing is turned off below, and
        // stops at 0.
        if (app.mini_map_wait > 0)
        {
            app.mini_map_wait--;
        }

        // sys_save[65] at 0 turns the minimap off, and it is also not drawn while efe_draw_flg is
        // set. The value 2 picks the whole-map view in mini_map_write; any other non-zero value
        // picks the view centred on the player.
        if (app.sys_save[65] == 0 || app.efe_draw_flg != 0)    //ミニマップが無効設定なら無視
        {
            return;
        }

        // The screen offset is negated so that the view centred on the player, which adds
        // screen_ofx back, ends up at the player's own minimap position.
        map_ofx = -screen_ofx;
        map_ofy = -screen_ofy;

        /*MAP全体図表示*/
        mini_map_write(app, app.map_rewrite_flg, mini_map_px, mini_map_py, size_x, size_y, map_ofx, map_ofy, ox, oy);
    }

	/*---ミニマップの作成---*/
	private void mini_map_parts_set(gameSystem.GameLib app, int sx, int sy, int size_x, int size_y, int map_px, int map_py, int ofx, int ofy)
    {
        // Draws one filled rectangle for each active warp zone and for each event character of
        // type KEY_DIR_SC_UP, in minimap pixels where one map cell is 3 pixels. Callers pass 0 for
        // map_px and map_py and the screen origin as ofx and ofy, which is what places the
        // rectangles.
        int i, win_x, win_y, win_sx, win_sy, wk;

        for (i = 0; i < app.worp_chr_cnt; i++)
        {
            if (app.worp_flg[i] != 0)
            {
                // World pixels become minimap pixels; for example, worp_x 600 with 60-pixel cells
                // gives cell 10, or 30 pixels.
                win_x = app.worp_x[i] / app.map_cel_size * 3;
                win_y = app.worp_y[i] / app.map_cel_size * 3;
                win_sx = app.worp_atr_size_x[i] / app.map_cel_size * 3;
                win_sy = app.worp_atr_size_y[i] / app.map_cel_size * 3;

                // A rectangle lying wholly outside the window that starts at sx and spans size_x
                // is skipped.
                if (((win_x + win_sx) < sx) || (win_x >= (sx + size_x)) || ((win_y + win_sy) < sy) || (win_y >= (sy + size_y)))
                {
                    continue;
                }

                // A rectangle that crosses the window's left or right edge is trimmed to the part
                // inside it.
                if (win_x < sx)
                {
                    wk = (sx - win_x);
                    win_x += wk;
                    win_sx -= wk;
                }
                else if ((win_x + win_sx) > (sx + size_x))
                {
                    wk = ((win_x + win_sx) - (sx + size_x));
                    win_sx -= wk;
                }

                if (win_y < sy)
                {
                    wk = (sy - win_y);
                    win_y += wk;
                    win_sy -= wk;
                }
                else if ((win_y + win_sy) > (sy + size_y))
                {
                    wk = ((win_y + win_sy) - (sy + size_y));
                    win_sy -= wk;
                }

                // The position is moved from map space into screen space by removing the window
                // origin and adding the draw origin.
                win_x = win_x - sx + ofx;
                win_y = win_y - sy + ofy;

                // Warp zones and event characters use this colour value, and the player marker
                // uses 0xff << 16.
                wk = (0xff << 8);
                __setColor(app, wk);
                _fillRect(win_x, win_y, win_sx, win_sy);
            }
        }

        for (i = 0; i < app.eveChrCnt; i++)
        {
            // Only event characters with their flag set and a char_type of KEY_DIR_SC_UP get a
            // marker.
            if (app.gchr_flg[i] != 0 && app.gchr_char_type[i] == KEY_DIR_SC_UP)
            {
                win_x = app.gchr_x[i] / app.map_cel_size * 3;
                win_y = app.gchr_y[i] / app.map_cel_size * 3;
                win_sx = app.gchr_atr_size_x[i] / app.map_cel_size * 3;
                win_sy = app.gchr_atr_size_y[i] / app.map_cel_size * 3;

                if (((win_x + win_sx) < sx) || (win_x >= (sx + size_x)) || ((win_y + win_sy) < sy) || (win_y >= (sy + size_y)))
                {
                    continue;
                }

                if (win_x < sx)
                {
                    wk = (sx - win_x);
                    win_x += wk;
                    win_sx -= wk;
                }
                else if ((win_x + win_sx) > (sx + size_x))
                {
                    wk = ((win_x + win_sx) - (sx + size_x));
                    win_sx -= wk;
                }

                if (win_y < sy)
                {
                    wk = (sy - win_y);
                    win_y += wk;
                    win_sy -= wk;
                }
                else if ((win_y + win_sy) > (sy + size_y))
                {
                    wk = ((win_y + win_sy) - (sy + size_y));
                    win_sy -= wk;
                }

                win_x = win_x - sx + ofx;
                win_y = win_y - sy + ofy;

                wk = (0xff << 8);
                __setColor(app, wk);
                _fillRect(win_x, win_y, win_sx, win_sy);
            }
        }
    }

	/*---ミニマップ本体---*/
	private void mini_map_write(gameSystem.GameLib app, int mode, int sx_base, int sy_base, int sizex, int sizey, int map_px, int map_py, int ofx, int ofy)
    {
        int i, j, gx, gy, sx, sy;
        int pn0 = 57;
        int pn1 = 498;
        int pn3 = KEY_DIR_8;
        int ck, ck2;
        int[] pos = new int[2];

        int w = app.scr_hensu[90];

        // Nothing is drawn when the map has no width or when image slot 57 holds -1.
        if ((app.map_size_x == 0) || shared_data.all_img[pn0] == -1)
        {
            return;
        }

        // The area's origin is split into a whole-cell part and a remainder. The remainder,
        // divided by KEY_DIR_6, is added as a sub-cell offset in minimap pixels.
        int map_x = sx_base / app.map_cel_size;
        int map_y = sy_base / app.map_cel_size;
        int ofs_x = sx_base % app.map_cel_size;
        int ofs_y = sy_base % app.map_cel_size;

        int px = (short)((screen_width + 59) / 60) / 2 * 4;
        int py = (short)((screen_height + 59) / 60) / 2 * 4;

        // These overwrite the screen-based values with the number of 60-pixel cells in the scroll
        // range.
        px = (app.scr_max_x - app.scr_min_x) / 60;
        py = (app.scr_max_y - app.scr_min_y) / 60;
        int sw = px;
        int sh = py;

        if (app.sys_save[65] == 2)
        {
            // Whole-map view: the width is trimmed so the source rectangle does not pass the right
            // and bottom scroll limits.
            if ((map_x + sw) > (app.scr_max_x / app.map_cel_size))
            {
                sw = (app.scr_max_x / app.map_cel_size) - map_x;
            }
            if ((map_y + sh) > (app.scr_max_y / app.map_cel_size))
            {
                sh = (app.scr_max_y / app.map_cel_size) - map_y;
            }

            // Draws the part of the map image that starts at the area origin, at three pixels per
            // cell, then overlays the markers.
            SprReqSub(shared_data.all_img[pn0], map_px + (ofx * 3), map_py + (ofy * 3), (map_x * 3) + (ofs_x / KEY_DIR_6), (map_y * 3) + (ofs_y / KEY_DIR_6), sw * 3, sh * 3, 0, 0, 100, 100, 0, -1, 0, 65, 100);
            mini_map_parts_set(app, (map_x * 3) + (ofs_x / KEY_DIR_6), (map_y * 3) + (ofs_y / KEY_DIR_6), sw * 3, sh * 3, 0, 0, map_px + (ofx * 3), map_py + (ofy * 3));

            {
                int col = (0xff << 16);
                __setColor(app, col);
            }
            // The player marker is a 3 by 3 rectangle at the player's offset from the area origin,
            // converted the same way as the map image.
            _fillRect(map_px + ((ofx * 3)) + ((app.gchr_x[app.v2_scr_chr] - sx_base) / app.map_cel_size * 3) + (((app.gchr_x[app.v2_scr_chr] - sx_base) % app.map_cel_size) / KEY_DIR_6),
                map_py + ((ofy * 3)) + ((app.gchr_y[app.v2_scr_chr] - sy_base) / app.map_cel_size * 3) + (((app.gchr_y[app.v2_scr_chr] - sy_base) % app.map_cel_size) / KEY_DIR_6),
                3, 3);
        }
        else
        { //プレイヤーキャラ補正

            // Centred view: the window is twice the screen's cell count, at three pixels per cell.
            // A screen width of 1280 gives (1280 + 59) / 60 = 22 cells, so 132 pixels.
            sw = (short)((screen_width + 59) / 60) * 2 * 3;
            sh = (short)((screen_height + 59) / 60) * 2 * 3;

            // With mini_map_draw's arguments, map_px is -screen_ofx and ofx is 0, so the first
            // terms cancel and sx starts as the player's minimap position.
            sx = map_px + screen_ofx + ofx * 3 + (app.gchr_x[app.v2_scr_chr] - sx_base) / app.map_cel_size * 3 + (app.gchr_x[app.v2_scr_chr] - sx_base) % app.map_cel_size / KEY_DIR_6;
            sy = map_py + screen_ofy + ofy * 3 + (app.gchr_y[app.v2_scr_chr] - sy_base) / app.map_cel_size * 3 + (app.gchr_y[app.v2_scr_chr] - sy_base) % app.map_cel_size / KEY_DIR_6;
            // Moving back by half the window width centres the window on the player.
            sx -= (short)((screen_width + 59) / 60) * 3;
            sy -= (short)((screen_height + 59) / 60) * 3;

            // The window is pushed back from the right and bottom map edges, and then held at 0 so
            // it does not start before the map.
            if (sx + (short)((screen_width + 59) / 60) * 2 * 3 > (app.scr_max_x - sx_base) / app.map_cel_size * 3)
            {
                sx = (app.scr_max_x - sx_base) / app.map_cel_size * 3 - (short)((screen_width + 59) / 60) * 2 * 3;
            }
            if (sy + (short)((screen_height + 59) / 60) * 2 * 3 > (app.scr_max_y - sy_base) / app.map_cel_size * 3)
            {
                sy = (app.scr_max_y - sy_base) / app.map_cel_size * 3 - (short)((screen_height + 59) / 60) * 2 * 3;
            }

            if (sx < 0)
                sx = 0;
            if (sy < 0)
                sy = 0;

            //サイズを一回ミニマップ幅に収める
            if (sw > (app.scr_max_x - app.scr_min_x) / app.map_cel_size * 3)
            {
                sw = (app.scr_max_x - app.scr_min_x) / app.map_cel_size * 3;
            }
            if (sh > (app.scr_max_y - app.scr_min_y) / app.map_cel_size * 3)
            {
                sh = (app.scr_max_y - app.scr_min_y) / app.map_cel_size * 3;
            }

            // The source rectangle starts at the area origin plus the window offset, so only the
            // part around the player is drawn at map_px, map_py.
            SprReqSub(shared_data.all_img[pn0], map_px, map_py, map_x * 3 + ofs_x / KEY_DIR_6 + (sx), map_y * 3 + ofs_y / KEY_DIR_6 + (sy), sw, sh, 0, 0, 100, 100, 0, -1, 0, 75, 100);
            mini_map_parts_set(app, map_x * 3 + ofs_x / KEY_DIR_6 + (sx), map_y * 3 + ofs_y / KEY_DIR_6 + (sy), sw, sh, 0, 0, map_px, map_py);

            ck = (0xff << 16);
            __setColor(app, ck);
            // Subtracting sx gives the player marker's position inside the cropped window.
            _fillRect(map_px - (sx) + (((app.gchr_x[app.v2_scr_chr] - sx_base) / app.map_cel_size) * 3) + ((app.gchr_x[app.v2_scr_chr] - sx_base) % app.map_cel_size / KEY_DIR_6),
                map_py - (sy) + (((app.gchr_y[app.v2_scr_chr] - sy_base) / app.map_cel_size) * 3) + ((app.gchr_y[app.v2_scr_chr] - sy_base) % app.map_cel_size / KEY_DIR_6),
                3, 3);
        }
    }//ミニマップ制作終了

	/*---ミニマップポインタ設定？---*/
	private void mini_map_point_set(gameSystem.GameLib app, int x, int y, int size_x, int size_y, int mode)
    {
    }

	/*---マイナス記号の描画---*/
	private void minus_draw_str(gameSystem.GameLib app, int x, int y, int num, int mode, int type, int ofs)
	{
		// Draws num copies of the minus sign moving left by ofs; num 3 at x 100 with ofs 8 draws
		// at 100, 92 and 84. mode 0 uses the ASCII sign and mode 1 the full-width sign. A num of
		// zero or less draws nothing.
		int i, max = num;
		string[] str_buf = new string[] { "-", "－" };

		for (i = 0; i < max; i++)
		{
			drawString_sub(app, str_buf[mode], x - i * ofs, y, type);
		}
	}

	/*---ステータスアイコン数を取得する---*/
	private int st_icon_draw_num_get(gameSystem.GameLib app, int stat, int mode)
	{
		int size = 0;
		int i;
		// Mode 0 tests four bit masks and counts each mask once, however many of its bits are set;
		// 68 is 0x44 and 136 is 0x88. Other modes count each stat_darw_list entry that shares a
		// bit with stat.
		if (mode == 0)
		{
			if ((stat & KEY_DIR_3) != 0) size++;
			if ((stat & KEY_DIR_20) != 0) size++;
			if ((stat & 68) != 0) size++;
			if ((stat & 136) != 0) size++;
		}
		else
		{
			int max = stat_darw_list.Length;
			for (i = 0; i < max; i++)
			{
				if ((stat & stat_darw_list[i]) != 0)
				{
					size++;
				}
			}
		}
		return (size);
	}

	/*---アイテムリストidxの取得処理---*/
	private int have_item_list_idx_get(gameSystem.GameLib app, int item_idx, int mode)
	{
		int i;
		int ret = -1;
		// Returns the first position holding item_idx, or -1. Because some modes of
		// use_skill_list_set store -1 as a placeholder, searching for -1 finds the first empty
		// slot.
		for (i = 0; i < app.have_item_list_max; i++)
		{
			if (app.have_item_list[i] == item_idx)
			{
				ret = i;
				break;
			}
		}
		return (ret);
	}

	/*---キャラクター装備中のアイテムを全てチェック---*/
	private int all_chr_soubi_chk(gameSystem.GameLib app, int item_no, int mode)
	{
		int i, max;
		int cnt = 0;
		// Mode 0 covers party members counted by player_num_get, and other modes cover btl_ply_max
		// battle members. The result is the sum of chr_soubi_chk over them.
		if (mode == 0)
		{
			max = player_num_get(app);
		}
		else
		{
			max = app.btl_ply_max;
		}
		for (i = 0; i < max; i++)
		{
			cnt += chr_soubi_chk(app, i, item_no);
		}
		return (cnt);
	}

	/*---ace装備中のアイテムをチェック---*/
	int ace_soubi_chk(gameSystem.GameLib app, int idx, int item_no)
	{
		int cnt = 0;
		// In battle, only indices below btl_ply_max are checked. Outside battle, any index is
		// checked. The result is 0, 1 or 2, one for each slot holding item_no.
		if (!app.battle_flg || idx < app.btl_ply_max)
		{
			// scr_hensu[269 + idx] turns the party position into a character number, which selects
			// that character's two slots at 530 and 466.
			if (app.scr_hensu[530 + app.scr_hensu[269 + idx]] == item_no)
			{
				cnt++;
			}
			if (app.scr_hensu[466 + app.scr_hensu[269 + idx]] == item_no)
			{
				cnt++;
			}
		}
		return (cnt);
	}

	/*---指輪を２つ付ける場合のチェック---*/
	int ring_soubi_ok_chk(gameSystem.GameLib app, int chr_idx, int soubi_idx, int soubi_item)
	{
		// Builds the pair of items that would be equipped if soubi_item went into slot soubi_idx,
		// where 0 is the slot at 530 and 1 the slot at 466. It returns 0 when either slot holds
		// 268 or 272 while the other holds any item from 265 to 272, or item 234.
		int ok_flg = 1;
		short[] soubi_item_no = new short[2];
		int chr_populid = app.scr_hensu[269 + chr_idx];

		soubi_item_no[0] = app.scr_hensu[530 + chr_populid];
		soubi_item_no[1] = app.scr_hensu[466 + chr_populid];
		soubi_item_no[soubi_idx] = (short)soubi_item;

		// For example, putting 268 into slot 0 while slot 1 holds 270 gives 0, and so does a
		// second 268.
		if (soubi_item_no[0] == 268 || soubi_item_no[0] == 272)
		{
			if (soubi_item_no[1] >= 265 && soubi_item_no[1] <= 272 || soubi_item_no[1] == 234)
			{
				ok_flg = 0;
			}
		}
		if (soubi_item_no[1] == 268 || soubi_item_no[1] == 272)
		{
			if (soubi_item_no[0] >= 265 && soubi_item_no[0] <= 272 || soubi_item_no[0] == 234)
			{
				ok_flg = 0;
			}
		}
		return (ok_flg);
	}
}
