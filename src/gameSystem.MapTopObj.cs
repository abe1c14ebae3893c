/*
 * Handles the premium shop and the effects drawn over the map, all as partial methods sharing
 * state through the GameLib object. The review handler and the shop menu setup save selection,
 * player and flag state, and the premium point balance is read from and written to kakin_hensu,
 * then saved and pushed out through Binding. A paid draw calls gatya_item_generate to roll
 * weighted tables into a fixed generate_data layout, and gatya_play turns that layout into owned
 * weapons or granted items, deducts the price, queues a result banner and saves. The map effects
 * share a pool of 400 slots with positions scaled by 65535; map_top_obj_make fills a slot,
 * map_top_obj_draw spawns, moves, culls and draws them each frame, and map_top_obj_draw2 and
 * top_half_draw lay colour tints over the screen.
 */
using UnityEngine;

public partial class gameSystem{
    /// <summary>
    /// Opens the store page for pack_name and records that the review prompt was answered:
    /// review_flg is cleared, sys_save[KEY_DIR_18] is set and saved, the premium block is saved and
    /// the balance is pushed out. The steps guarded by title_jump == 0 run only when this is
    /// reached from inside the game, and the analytics key sent differs between the two paths.
    /// </summary>
    private void review_jump_set(gameSystem.GameLib app) {
        Application.OpenURL("market://details?id=" + pack_name);
        app.review_flg = 0;
        back_draw_cnt = 3;
        if (app.title_jump == 0) {
          app.scr_flg[185] = 1;
        }
        // The flag is written out at once through data_idx_save, together with the premium block
        // saved on the next line.
        app.sys_save[KEY_DIR_18] = 1;
        data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
        // Saves kakin_hensu from index 0 for its full length under 6; every balance change in this
        // code is stored with this same call.
        data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
        kakin_point_update(app);
        if (app.title_jump == 0) {
          // Only the value 9 in scr_hensu[277] resets the pair 276/277 to 1 and 0; any other value
          // leaves both unchanged.
          if (app.scr_hensu[277] == 9) {
            app.scr_hensu[276] = 1;
            app.scr_hensu[277] = 0;
          }
          // ANDs cptDrw with a fixed mask, so the bits that are zero in the mask are cleared and
          // all others are kept.
          app.cptDrw &= -67108865;
        }
        if (app.title_jump != 0) {
          analytics_send_idx(app, KEY_DIR_ANA_ALL3, 1L);
        }
        else {
          analytics_send_idx(app, KEY_SENSOR_INIT, 1L);
        }
      }

      /// <summary>
      /// The three copies into selOpt, selUse and selSubMnu must come first, because selSys and
      /// selGrp are zeroed further down and their values would otherwise be lost. Mode 0 marks the
      /// review path; any other mode is kept in kakin_jump_flg, and mode 3 also sets
      /// kakin_point_henkou.
      /// </summary>
      private void kakin_menu_save_init(gameSystem.GameLib app, short mode) {
        app.selOpt = app.selSys;
        app.selUse = app.selGrp;
        app.selSubMnu = app.selAsk;
        if (mode == 0) {
          app.review_flg = 1;
        }
        else {
          app.kakin_jump_flg = mode;
          if (mode == 3) {
            kakin_point_henkou = true;
          }
        }
        // With kakin_shop_flg at 0 the player's position and facing and three script variables are
        // copied into scr_hensu 294, 295, 1110 and keep_msg_game before the menu cursor and
        // item-use state are reset; otherwise only menu_save_init runs and the flag becomes 2.
        if (app.kakin_shop_flg == 0) {
          app.selMnu = 8;
          app.selSys = 0;
          app.not_flip_cnt = 2;
          app.scr_hensu[294] = app.gchr_object_x[app.plyIdx];
          app.scr_hensu[295] = app.gchr_object_y[app.plyIdx];
          app.scr_hensu[1110] = app.gchr_muki[app.plyIdx];
          app.keep_msg_game[0] = app.scr_hensu[276];
          app.keep_msg_game[1] = app.scr_hensu[277];
          app.keep_msg_game[2] = app.scr_hensu[7];
          app.mnuFlg = KEY_DIR_SHARP;
          app.player_max = (sbyte) player_num_get(app);
          app.map_name_pha = 0;
          app.itemIdxSta = 0;
          app.itemIdx = 0;
          app.show_stat_sel = 0;
          app.show_chr = 0;
          app.selGrp = 0;
          // Cursor positions and item-use targets start at -1 rather than 0.
          app.selCurPos = -1;
          app.selCurSubPos = -1;
          app.item_use_mode = 0;
          app.use_item_num = -1;
          app.use_item_chr = -1;
          app.sub_cock_draw_cancel_flg = 0;
          menu_save_init(app);
          app.sftKeyChg = 0;
        }
        else {
          menu_save_init(app);
          app.kakin_shop_flg = 2;
        }
      }

/// <summary>
/// Only a positive amount reaches kakin_point_add, so zero or a negative setPoint leaves the
/// balance untouched.
/// </summary>
private void kakin_point_set(gameSystem.GameLib app, int setPoint) {
    if (setPoint > 0) {
      kakin_point_add(app, setPoint);
    }
  }

  /// <summary>
  /// Reads the int balance stored in kakin_hensu at offset 0, adds, caps the sum at 99999, writes
  /// it back, saves the block and syncs it. Example: 99950 plus 100 gives 100050, stored as 99999.
  /// Only the upper bound is enforced here.
  /// </summary>
  private void kakin_point_add(gameSystem.GameLib app, int addPoint) {
    int point = sint_get(app, app.kakin_hensu, 0);
    point += addPoint;
    if (point > 99999) {
      point = 99999;
    }
    sint_set(app, app.kakin_hensu, 0, point);
    data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
    kakin_point_update(app);
  }

  /// <summary>
  /// Sends the balance as stored in kakin_hensu, so callers run this after writing and saving so
  /// that the value sent is the saved one.
  /// </summary>
  private void kakin_point_update(gameSystem.GameLib app) {
    int point = sint_get(app, app.kakin_hensu, 0);
    Binding.user_priritec_point_update(point);
  }

  /// <summary>
  /// Rolls rnd once, then picks a tier kind by cumulative weights: each weight is subtracted from
  /// rnd until rnd falls below one. Example with weights {60, 30, 10} and rnd 75: 75 is not below
  /// 60, so rnd becomes 15, which is below 30, giving kind 1. kakin_gatya_mode 0 builds a weapon
  /// with random options, any other mode builds a seed item entry, and kind is returned in both
  /// cases.
  /// </summary>
  private int gatya_item_generate(gameSystem.GameLib app, int wep_type, int rank, short[] wep_data) {
    int kind;
    int i;
    int j;
    int k;
    int l;
    short item_type;
    short item_pow;
    // opList keeps up to four (option id, level) pairs; opParamTmp copies the rank's three option
    // groups, padded with -1 up to KEY_DIR_6 entries, and opParamLimit counts the real entries in
    // each group.
    short[, ] opList = new short[4, 2];
    short[, ] opParamTmp = new short[3, KEY_DIR_6];
    int[] opParamLimit = {
      0,
      0,
      0
    };
    int opType;
    int opTypeTmp;
    int rnd;
    short sTmp;
    rnd = srnd_i(app, 1, 100L);
    if (app.kakin_gatya_mode == 0) {
      kind = 0;
      for (; kind < gatya_rare_tbl[0][rank].Length; kind++) {
        if (rnd < gatya_rare_tbl[0][rank][kind]) {
          break;
        }
        rnd -= gatya_rare_tbl[0][rank][kind];
      }
      // During an event the tier roll is thrown away and kind is always 0.
      if (app.gatya_event_flg != 0) {
        kind = 0;
      }
      k = gatya_item_tbl[rank][wep_type][kind].Length;
      rnd = srnd_i(app, 1, k);
      item_type = gatya_item_tbl[rank][wep_type][kind][rnd];
      // Attack power is fixed by rank and tier, not rolled.
      item_pow = gatya_atk_tbl[rank][kind];
      for (i = 0; i < 3; i++) {
        k = gatya_op_tbl[rank][i].Length;
        opParamLimit[i] = 0;
        for (j = 0; j < KEY_DIR_6; j++) {
          if (j < k) {
            opParamTmp[i, j] = gatya_op_tbl[rank][i][j];
            opParamLimit[i]++;
          } else {
            opParamTmp[i, j] = -1;
          }
        }
      }
      opType = 0;
      // Each pass picks an option group by the gatya_rare_tbl[1] weights and then an entry of that
      // group; if rnd passes every weight, no option is added, so opType can end below
      // gatya_op_num_tbl[rank].
      for (i = 0; i < gatya_op_num_tbl[rank]; i++) {
        rnd = srnd_i(app, 1, 100);
        for (j = 0; j < gatya_rare_tbl[1][rank].Length; j++) {
          if (rnd < gatya_rare_tbl[1][rank][j]) {
            k = srnd_i(app, 1, opParamLimit[j]);
            opList[opType, 0] = opParamTmp[j, k];
            sTmp = opParamTmp[j, k];
            // Removes the chosen id from every group so it cannot be drawn twice: the match
            // becomes -1, is swapped to the end of the live entries, and that group's limit drops
            // by one. Example: {5, 7, 9} with 7 chosen becomes {5, 9, -1} with limit 2.
            for (l = 0; l < 3; l++) {
              for (k = 0; k < opParamLimit[l]; k++) {
                if (opParamTmp[l, k] == sTmp) {
                  break;
                }
              }
              if (k < opParamLimit[l]) {
                opParamTmp[l, k] = -1;
                for (; k < (opParamLimit[l] - 1); k++) {
                  opTypeTmp = opParamTmp[l, k];
                  opParamTmp[l, k] = opParamTmp[l, k + 1];
                  opParamTmp[l, k + 1] = (short) opTypeTmp;
                }
                opParamLimit[l]--;
              }
            }
            // The level is picked from gatya_op_lv_tbl by the gatya_rare_tbl[2] weights; if none
            // matches, the slot keeps the 0 it was created with.
            rnd = srnd_i(app, 1, 100);
            for (l = 0; l < gatya_rare_tbl[2][rank].Length; l++) {
              if (rnd < gatya_rare_tbl[2][rank][l]) {
                opList[opType, 1] = gatya_op_lv_tbl[rank][l];
                break;
              }
              rnd -= gatya_rare_tbl[2][rank][l];
            }
            // Options with id KEY_DIR_8 get a quarter of the level, rounded down but never below
            // 1: level 6 gives 1, level 2 gives 0 and then 1.
            if (opList[opType, 0] == KEY_DIR_8) {
              opList[opType, 1] = (short)(opList[opType, 1] / 4);
              if (opList[opType, 1] == 0) {
                opList[opType, 1] = 1;
              }
            }
            opType++;
            break;
          }
          rnd -= gatya_rare_tbl[1][rank][j];
        }
      }
      // Weapon layout: [0] item type, [1] power, [2] option count, then (id, level) pairs from
      // index 3, with unused pairs set to -1; gatya_play reads exactly this layout.
      wep_data[0] = item_type;
      wep_data[1] = item_pow;
      wep_data[2] = (short)opType;
      k = 0;
      j = 3;
      for (; j < wep_data.Length; j += 2) {
        if (k < opType) {
          wep_data[j] = opList[k, 0];
          wep_data[j + 1] = opList[k, 1];
          k += 1;
        } else {
          wep_data[j] = -1;
          wep_data[j + 1] = -1;
        }
      }
    } else {
      // Seed layout: wep_data is zeroed, [0] holds the entry length / 2 as a number of (item,
      // count) pairs, [1] holds a running index equal to the lengths of all earlier tiers plus
      // item_type, and the raw entry is copied from [2]. Example: tiers of lengths 4 and 3, kind
      // 1, item 2 gives index 6.
      kind = 0;
      for (; kind < gatya_rare_tbl[3][rank].Length; kind++) {
        if (rnd < gatya_rare_tbl[3][rank][kind]) {
          break;
        }
        rnd -= gatya_rare_tbl[3][rank][kind];
      }
      k = gatya_seed_item_tbl[kind].Length;
      item_type = (short) srnd_i(app, 1, k);
      j = 0;
      for (; j < wep_data.Length; j++) {
        wep_data[j] = 0;
      }
      wep_data[0] = (short) (gatya_seed_item_tbl[kind][(int) item_type].Length / 2);
      k = 0;
      j = 0;
      for (; j < kind; j++) {
        k += gatya_seed_item_tbl[j].Length;
      }
      wep_data[1] = (short) (k + item_type);
      j = 0;
      for (; j < gatya_seed_item_tbl[kind][(int) item_type].Length; j++) {
        wep_data[2 + j] = gatya_seed_item_tbl[kind][(int) item_type][j];
      }
    }
    // Callers use this tier as the banner pattern offset and, in a series, to count rare results.
    return kind;
  }

  /// <summary>
  /// With test_flg set, results are only generated into generate_data: nothing is added, paid,
  /// drawn or saved, and ret_wep_idx is -1. Otherwise either an eleven-draw series or a single draw
  /// runs; mode 1 uses weapon type 0 at rank 0 and pays through item_chk(304) instead of the point
  /// balance.
  /// </summary>
  private short gatya_play(gameSystem.GameLib app, byte mode, out int ret_wep_idx, bool test_flg) {
    short ptn;
    if (!test_flg) {
      long time;
      int j;
      // The series keeps each tier in renzoku_wep_rare_save and each new weapon index in
      // renzoku_wep_idx_save, counting tiers of 2 or more in gatya_rare_cnt; only the first result
      // sets the banner and the return values.
      if (app.gatya_renzoku_flg != 0) {
        app.gatya_renzoku_idx = 1;
        app.gatya_rare_cnt = 0;
        j = 0;
        for (; j < 11; j++) {
          if (mode == 1) {
            app.renzoku_wep_rare_save[j] = (short) gatya_item_generate(app, 0, 0, app.generate_data);
          } else {
            app.renzoku_wep_rare_save[j] = (short) gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
          }
          // The option count in generate_data[2] decides how many values go to add_have_wep_item:
          // the power, then that many (id, level) pairs. Example: count 2 passes {power, id1, lv1,
          // id2, lv2}. Any other count, 0 included, passes all four pairs, with -1 in the unused
          // ones.
          if (app.generate_data[2] == 1) {
            app.renzoku_wep_idx_save[j] = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4]
            });
          } else if (app.generate_data[2] == 2) {
            app.renzoku_wep_idx_save[j] = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6]
            });
          } else if (app.generate_data[2] == 3) {
            app.renzoku_wep_idx_save[j] = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6],
              app.generate_data[7],
              app.generate_data[8]
            });
          } else {
            app.renzoku_wep_idx_save[j] = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6],
              app.generate_data[7],
              app.generate_data[8],
              app.generate_data[9],
              app.generate_data[10]
            });
          }
          if (app.renzoku_wep_rare_save[j] >= 2) {
            app.gatya_rare_cnt++;
          }
        }
        ptn = app.renzoku_wep_rare_save[0];
        ret_wep_idx = app.renzoku_wep_idx_save[0];
        // The series price is taken once, not per draw: mode 1 sets item_chk_cnt from
        // gatya_10_price_tbl[0] and calls item_chk, and other modes add the negated
        // gatya_10_price_tbl[1] to the balance.
        if (mode == 1) {
          app.item_chk_cnt = gatya_10_price_tbl[0];
          item_chk(app, 304, 0);
        } else {
          sint_add(app, app.kakin_hensu, 0, gatya_10_price_tbl[1] * -1);
          analytics_send_idx(app, 69 + app.selOdr, 1L);
        }
        draw_2d_req_init(app);
        // The banner index is a base plus the tier, with a different base when gameSystem.japan is
        // set, drawn at 480, 320 shifted by the screen offsets.
        if (gameSystem.japan) {
          draw_2d_req(app, 5175 + ptn, 480 + screen_ofx, 320 + screen_ofy);
        } else {
          draw_2d_req(app, 5188 + ptn, 480 + screen_ofx, 320 + screen_ofy);
        }
        // The game time is taken before startGameTime is reset. The first save goes to slot
        // sys_save[4], moved up by one when that is 3 or more, so slot 3 is only written by the
        // second call. Example: sys_save[4] of 3 saves to 4 and then to 3. The premium block is
        // saved last.
        time = now_get_game_time(app);
        app.startGameTime = currentTimeMillis();
        if (app.sys_save[4] < 3) {
          game_save(app, time, app.sys_save[4]);
        } else {
          game_save(app, time, app.sys_save[4] + 1);
        }
        game_save(app, time, 3);
        data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
      } else {
        draw_2d_req_init(app);
        if (app.kakin_gatya_mode == 0) {
          if (mode == 1) {
            ptn = (short) gatya_item_generate(app, 0, 0, app.generate_data);
            item_chk(app, 304, 0);
            analytics_send_idx(app, USER_KEY_BUTTON_MAX, 1L);
          } else {
            ptn = (short) gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
            // Event draws deduct nothing, send no analytics and skip the save below.
            if (app.gatya_event_flg == 0) {
              sint_add(app, app.kakin_hensu, 0, gatya_price_tbl[app.selOpt] * -1);
              analytics_send_idx(app, 65 + app.selOdr, 1L);
            }
          }
          if (gameSystem.japan) {
            draw_2d_req(app, 5175 + ptn, 480 + screen_ofx, 320 + screen_ofy);
          } else {
            draw_2d_req(app, 5188 + ptn, 480 + screen_ofx, 320 + screen_ofy);
          }
          if (app.generate_data[2] == 1) {
            ret_wep_idx = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4]
            });
          } else if (app.generate_data[2] == 2) {
            ret_wep_idx = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6]
            });
          } else if (app.generate_data[2] == 3) {
            ret_wep_idx = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6],
              app.generate_data[7],
              app.generate_data[8]
            });
          } else {
            ret_wep_idx = add_have_wep_item(app, app.generate_data[0], 0, new short[] {
              app.generate_data[1],
              app.generate_data[3],
              app.generate_data[4],
              app.generate_data[5],
              app.generate_data[6],
              app.generate_data[7],
              app.generate_data[8],
              app.generate_data[9],
              app.generate_data[10]
            });
          }
        } else {
          // Seed draws pay gatya_price_tbl[3]; each (item, count) pair from index 2 is granted by
          // item_chk with item_chk_cnt set to the count, for generate_data[0] pairs. ret_wep_idx
          // is 0 because no weapon is created.
          ptn = (short) gatya_item_generate(app, 0, 0, app.generate_data);
          sint_add(app, app.kakin_hensu, 0, gatya_price_tbl[3] * -1);
          analytics_send_idx(app, 73, 1L);
          if (gameSystem.japan) {
            draw_2d_req(app, 5167 + ptn, 480 + screen_ofx, 320 + screen_ofy);
          } else {
            draw_2d_req(app, 5184 + ptn, 480 + screen_ofx, 320 + screen_ofy);
          }
          j = 0;
          for (; j < app.generate_data[0]; j++) {
            app.item_chk_cnt = app.generate_data[3 + (j * 2)];
            item_chk(app, app.generate_data[2 + (j * 2)], 1);
          }
          ret_wep_idx = 0;
        }
        if (app.gatya_event_flg == 0) {
          time = now_get_game_time(app);
          app.startGameTime = currentTimeMillis();
          if (app.sys_save[4] < 3) {
            game_save(app, time, app.sys_save[4]);
          } else {
            game_save(app, time, app.sys_save[4] + 1);
          }
          game_save(app, time, 3);
          data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
        }
      }
    } else {
      // Test draws follow the same mode choice as real ones, so the results show what a paid draw
      // would roll.
      if (app.kakin_gatya_mode == 0) {
        if (mode == 1) {
          ptn = (short) gatya_item_generate(app, 0, 0, app.generate_data);
        } else {
          ptn = (short) gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
        }
      } else {
        ptn = (short) gatya_item_generate(app, 0, 0, app.generate_data);
      }
      ret_wep_idx = -1;
    }
    return ptn;
  }

  /// <summary>
  /// Only vec 0 and 2 produce wind. The strength is 4, or 8 when scr_flg[KEY_DIR_23] is set, if
  /// scr_hensu[299] is 0 or less; otherwise it is 5. vec 0 makes it negative: for example vec 0
  /// with a positive area gives -5.
  /// </summary>
  private void map_top_obj_wind_set(gameSystem.GameLib app, int vec) {
    app.map_top_obj_wind = 0;
    if (((vec == 0) || (vec == 2))) {
      if (app.scr_hensu[299] <= 0) {
        if (app.scr_flg[KEY_DIR_23] == 0) {
          app.map_top_obj_wind = 4;
        } else {
          app.map_top_obj_wind = 8;
        }
      } else {
        app.map_top_obj_wind = 5;
      }
      if (vec == 0) {
        app.map_top_obj_wind = (sbyte) (app.map_top_obj_wind * -1);
      }
    }
  }

  /// <summary>
  /// Returns 1 if (x, y) lies in any rectangle of world_snow_area_tbl, given by columns left, top,
  /// right, bottom, with right and bottom excluded. Example: for (0, 0, 100, 50) the point (99, 49)
  /// is inside and (100, 0) is not.
  /// </summary>
  private int snow_area_chk(gameSystem.GameLib app, int x, int y) {
    int tmp;
    int len;
    int result = 0;
    len = world_snow_area_tbl.GetLength(0);
    tmp = 0;
    for (; tmp < len; tmp++) {
      if ((((x >= world_snow_area_tbl[tmp, 0]) && (x < world_snow_area_tbl[tmp, 2])) && (y >= world_snow_area_tbl[tmp, 1])) && (y < world_snow_area_tbl[tmp, 3])) {
        result = 1;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Returns the index of the first of scr_stop_cnt rectangles that holds the point, and 0 when
  /// none does, the same value as a hit on rectangle 0.
  /// </summary>
  private int map_stop_area_chk(gameSystem.GameLib app, int x, int y) {
    int tmp;
    int result = 0;
    tmp = 0;
    for (; tmp < app.scr_stop_cnt; tmp++) {
      if ((((x >= app.scr_stop[tmp][0]) && (x < app.scr_stop[tmp][2])) && (y >= app.scr_stop[tmp][1])) && (y < app.scr_stop[tmp][3])) {
        result = tmp;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Frees all 400 slots by setting use and pattern to -1 and clears the spawn and tint timers,
  /// then lets map_top_obj_chk decide whether effects run in this area.
  /// </summary>
  private void map_top_obj_init(gameSystem.GameLib app) {
    int i;
    app.map_top_obj_on = 0;
    app.map_top_obj_make_time = 0;
    app.map_top_obj_make_time_max = 0;
    app.map_top_obj_type = 0;
    app.map_top_obj_mode = 0;
    app.map_top_obj_sub_time = 0;
    i = 0;
    for (; i < 400; i++) {
      app.map_top_obj_use[i] = -1;
      app.map_top_obj_x[i] = 0;
      app.map_top_obj_y[i] = 0;
      app.map_top_obj_ptn[i] = -1;
    }
    map_top_obj_chk(app);
  }

  /// <summary>
  /// Takes the first free slot. Positions and speeds are already scaled by 65535, alpha starts at
  /// 100, and time and work start at 0. Returns the slot, or -1 when all 400 are in use, in which
  /// case the object is dropped.
  /// </summary>
  private int map_top_obj_make(gameSystem.GameLib app, int type, int x, int y, int ptn, int spdx, int spdy) {
    int i = 0;
    for (; i < 400; i++) {
      if (app.map_top_obj_use[i] == -1) {
        break;
      }
    }
    if (i < 400) {
      app.map_top_obj_use[i] = (sbyte) type;
      app.map_top_obj_x[i] = x;
      app.map_top_obj_y[i] = y;
      app.map_top_obj_ptn[i] = ptn;
      app.map_top_obj_spdx[i] = spdx;
      app.map_top_obj_spdy[i] = spdy;
      app.map_top_obj_time[i] = 0;
      app.map_top_obj_alpha[i] = 100;
      app.map_top_obj_work[i] = 0;
      return i;
    }
    return -1;
  }

  /// <summary>
  /// With scr_hensu[299] at 0 or less effects are always on with type 0. Otherwise row
  /// scr_hensu[299] - 1 of top_obj_make_area_tbl holds the type in element 0 and stop-area indices
  /// after it. Example: row {2, 4, 7} with the player in area 7 turns effects on with type 2.
  /// </summary>
  private void map_top_obj_chk(gameSystem.GameLib app) {
    int i;
    int tmp;
    sbyte on = 0;
    if (app.scr_hensu[299] <= 0) {
      app.map_top_obj_on = 1;
      app.map_top_obj_type = 0;
    } else {
      tmp = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
      i = 1;
      for (; i < top_obj_make_area_tbl[app.scr_hensu[299] - 1].Length; i++) {
        if (top_obj_make_area_tbl[app.scr_hensu[299] - 1][i] == tmp) {
          on = 1;
          app.map_top_obj_type = top_obj_make_area_tbl[app.scr_hensu[299] - 1][0];
          break;
        }
      }
      app.map_top_obj_on = on;
    }
  }

  /// <summary>
  /// Runs each frame while effects are on and scr_flg[139] is 0: it spawns objects unless
  /// rireki_disp_flg is set, then moves, culls and draws every used slot. wind_x holds the three
  /// horizontal jitter steps for type 1.
  /// </summary>
  private void map_top_obj_draw(gameSystem.GameLib app) {
    int i;
    int j;
    int tmp = 0;
    int tmp2 = 0;
    int tmp3 = 0;
    int gaft_type = -1;
    int[] wind_x = {
      -32767,
      0,
      32767
    };
    int wind_y = 0;
    int k;
    int l;
    int n;
    int o;
    int[] kumo2_rot = new int[3];
    if ((app.map_top_obj_on != 0) && (app.scr_flg[139] == 0)) {
      if (app.rireki_disp_flg == 0) {
        // Counts frames; spawn and weather checks test it modulo 600, 300 and 5.
        app.map_top_obj_make_time++;
        if (((app.map_top_obj_type == 0) || (app.map_top_obj_type == 3))) {
          if (((app.map_top_obj_make_time % 600) == 0) && (app.scr_flg[182] == 0)) {
            // For type 3, every 600 ticks there is a chance below KEY_DIR_16 percent, only with no
            // script lock and no message wait, of starting the sequence mode 1 (10 ticks), mode 2
            // (rain), mode 3 (KEY_DIR_6 ticks), then back to 0.
            if ((((app.map_top_obj_type == 3) && (app.map_top_obj_mode == 0)) && (((srnd(app) % 100) < KEY_DIR_16) && (!Scr_lock_chk(app)))) && (app.scr_msg_wait == 0)) {
              app.map_top_obj_mode = 1;
            }
            // Clouds pick one of rows 0 to 7 of top_obj_make_tbl, and the pattern is column 1 plus
            // srnd % 3. They start above the view by twice the pattern height, at the row's x plus
            // jitter; when zoomed, x is taken from half a screen left of scr_x with the table x
            // doubled, and y from 320 higher.
            if (((app.map_top_obj_type == 0) || (app.map_top_obj_mode == 0))) {
              tmp3 = (srnd(app) & 7);
              gaft_type = (top_obj_make_tbl[tmp3, 1] + (srnd(app) % 3));
              if (((layer_zoom[1] != 1f) || (zoom_normal_flg != 0))) {
                tmp = (((app.scr_x - (screen_width / 2)) + (top_obj_make_tbl[tmp3, 0] * 2)) + ((srnd(app) % KEY_ALL_WORK_IDX) - 60));
                tmp2 = ((app.scr_y - 320) - (get_ptn_height(app, gaft_type) * 2));
              } else {
                tmp = ((app.scr_x + top_obj_make_tbl[tmp3, 0]) + ((srnd(app) % KEY_ALL_WORK_IDX) - 60));
                tmp2 = (app.scr_y - (get_ptn_height(app, gaft_type) * 2));
              }
              // Pixel positions are multiplied by 65535 into the pool's fixed-point units.
              map_top_obj_make(app, 0, tmp * 65535, tmp2 * 65535, gaft_type, top_obj_make_tbl[tmp3, 2], top_obj_make_tbl[tmp3, 3]);
            }
          }
          if (((app.map_top_obj_type == 3) && (app.map_top_obj_mode >= 1))) {
            if (app.map_top_obj_mode == 3) {
              app.map_top_obj_sub_time++;
              if (app.map_top_obj_sub_time >= KEY_DIR_6) {
                app.map_top_obj_mode = 0;
                app.map_top_obj_sub_time = 0;
              }
            } else if (app.map_top_obj_mode == 1) {
              app.map_top_obj_sub_time++;
              if (app.map_top_obj_sub_time >= 10) {
                app.map_top_obj_mode = 2;
                app.map_top_obj_sub_time = 0;
              }
            } else if (app.map_top_obj_mode == 2) {
              // A script lock or message wait ends the rain at once; otherwise there is a
              // KEY_DIR_26 percent chance every 300 ticks.
              if ((Scr_lock_chk(app) || (app.scr_msg_wait != 0))) {
                app.map_top_obj_mode = 3;
                app.map_top_obj_sub_time = 0;
              } else if (((app.map_top_obj_make_time % 300) == 0) && ((srnd(app) % 100) < KEY_DIR_26)) {
                app.map_top_obj_mode = 3;
                app.map_top_obj_sub_time = 0;
              }
              // Every 5 ticks a row of KEY_DIR_10 drops is spawned across one and a half screen
              // widths, starting half a screen left. Because this runs only when make_time % 5 is
              // 0, make_time % 10 is either 0 or 5, so rows alternate between no shift and a shift
              // of half a tenth of the spacing.
              if ((app.map_top_obj_make_time % 5) == 0) {
                gaft_type = (app.map_top_obj_make_time % 10);
                n = KEY_DIR_10;
                i = 0;
                for (; i < n; i++) {
                  tmp = ((-screen_ofx - (screen_width / 2)) + (((screen_width + (screen_width / 2)) / n) * i) + ((srnd(app) % KEY_DIR_6) - 10) - ((((screen_width + (screen_width / 2)) / n) / 10) * gaft_type));
                  tmp2 = ((-screen_ofy - KEY_DIR_ANA_ALL) + (srnd(app) % KEY_DIR_16));
                  tmp3 = map_top_obj_make(app, 3, tmp * 65535, tmp2 * 65535, -1, ((KEY_DIR_6 - ((srnd(app) % KEY_DIR_6) - 10)) * 65535), ((KEY_DIR_26 - ((srnd(app) % KEY_DIR_6) - 10)) * 65535));
                  if (tmp3 >= 0) {
                    app.map_top_obj_work[tmp3] = 330;
                  }
                }
              }
            }
          }
        } else if (app.map_top_obj_type == 2) {
          if ((app.map_top_obj_make_time % 600) == 0) {
            // Type 2 uses rows 8 to 15 and packs a 0 to 7 control row, shifted by KEY_DIR_10,
            // above the base pattern; the draw loop takes it apart with the same shift and mask.
            tmp3 = ((srnd(app) & 7) + 8);
            gaft_type = (top_obj_make_tbl[tmp3, 1] | ((srnd(app) & 7) << KEY_DIR_10));
            if (((layer_zoom[1] != 1f) || (zoom_normal_flg != 0))) {
              tmp = ((((app.scr_x) - (screen_width / 2)) + (((int) top_obj_make_tbl[tmp3, 0]) * 2)) + ((srnd(app) % KEY_ALL_WORK_IDX) - 60));
              tmp2 = ((app.scr_y - 320) - get_ptn_height(app, gaft_type & 16777215));
            } else {
              tmp = ((app.scr_x + ((int) top_obj_make_tbl[tmp3, 0])) + ((srnd(app) % KEY_ALL_WORK_IDX) - 60));
              tmp2 = (app.scr_y - get_ptn_height(app, gaft_type & 16777215));
            }
            map_top_obj_make(app, 2, tmp * 65535, tmp2 * 65535, gaft_type, (int) top_obj_make_tbl[tmp3, 2], (int) top_obj_make_tbl[tmp3, 3]);
          }
        }
      }
      // The wind moves type 1 objects in the same fixed-point units.
      wind_y = (app.map_top_obj_wind * 65535);
      // Clipping is off while the pool draws and is turned back on after the loop.
      clip_enable_flg = false;
      i = 0;
      for (; i < 400; i++) {
        if (app.map_top_obj_use[i] >= 0) {
          if (app.map_top_obj_use[i] == 0) {
            // Type 0 moves relative to the scroll position; while a rain sequence runs it fades by
            // 10 per frame, from 100 to 0 in ten frames, and is culled once at 0.
            app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
            app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            tmp = ((int) app.map_top_obj_x[i] / 65535) - app.scr_x;
            tmp2 = ((int) app.map_top_obj_y[i] / 65535) - app.scr_y;
            if (app.map_top_obj_mode >= 1) {
              app.map_top_obj_alpha[i] -= 10;
              if (app.map_top_obj_alpha[i] <= 0) {
                app.map_top_obj_alpha[i] = 0;
              }
            }
          } else if (app.map_top_obj_use[i] == 1) {
            // Type 1 uses screen coordinates: horizontal jitter, a fall of its speed plus srnd % 3
            // pixels, and wind only while it is within the screen's width. With wind, an object
            // just past an edge, within 10 pixels, wraps to the opposite edge.
            if (app.rireki_disp_flg == 0) {
              app.map_top_obj_x[i] += wind_x[srnd(app) % 3];
              app.map_top_obj_y[i] += ((srnd(app) % 3) * 65535) + ((int) app.map_top_obj_spdy[i]);
              if ((((int) app.map_top_obj_x[i] / 65535) >= -screen_ofx) && (((int) app.map_top_obj_x[i] / 65535) < 960 + screen_ofx)) {
                app.map_top_obj_x[i] += wind_y;
              }
            }
            tmp = (int) app.map_top_obj_x[i] / 65535;
            tmp2 = (int) app.map_top_obj_y[i] / 65535;
            if (app.map_top_obj_wind != 0) {
              if ((((int) app.map_top_obj_x[i] / 65535) >= 960 + screen_ofx) && (((int) app.map_top_obj_x[i] / 65535) < 960 + screen_ofx + 10)) {
                app.map_top_obj_x[i] = -screen_ofx * 65535;
              } else if ((((int) app.map_top_obj_x[i] / 65535) < -screen_ofx) && (((int) app.map_top_obj_x[i] / 65535) > -screen_ofx - 10)) {
                app.map_top_obj_x[i] = ((960 + screen_ofx) - 1) * 65535;
              }
            }
          } else if (app.map_top_obj_use[i] == 2) {
            // Type 2 freezes while rireki_disp_flg is set, but it is still drawn.
            if (app.rireki_disp_flg == 0) {
              app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
              app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            }
            tmp = ((int) app.map_top_obj_x[i] / 65535) - app.scr_x;
            tmp2 = ((int) app.map_top_obj_y[i] / 65535) - app.scr_y;
          } else if (app.map_top_obj_use[i] == 3) {
            // Type 3 uses screen coordinates and keeps moving even while rireki_disp_flg is set.
            app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
            app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            tmp = ((int) app.map_top_obj_x[i] / 65535);
            tmp2 = ((int) app.map_top_obj_y[i] / 65535);
          }
          if (app.rireki_disp_flg == 0) {
            app.map_top_obj_time[i]++;
          }
          // A slot is freed when a type 3 object passes the bottom at 640 or the right edge at 960
          // (plus offsets), when any object drops below one and a half screen heights, or when its
          // alpha reaches 0.
          if ((((app.map_top_obj_use[i] == 3) && (((tmp2 >= 640 + screen_ofy) || (tmp >= 960 + screen_ofx)))) || ((tmp2 >= screen_height + (screen_height / 2)) || (((int) app.map_top_obj_alpha[i]) == 0)))) {
            app.map_top_obj_use[i] = -1;
          } else {
            if (app.map_top_obj_ptn[i] >= 0) {
              if (app.map_top_obj_use[i] == 2) {
                // Three channels follow a triangle wave between table values 0 and 1 over a period
                // set in column 2. Example: 80 and 120 with period 40 give 100 at k = 10, and also
                // at k = 30, which becomes 10 on the way back.
                o = ((app.map_top_obj_ptn[i] >> KEY_DIR_10) & 255);
                gaft_type = (app.map_top_obj_ptn[i] & 16777215);
                j = 0;
                for (; j < 3; j++) {
                  k = ((int) app.map_top_obj_time[i] % kumo2_ctrl_tbl[o, j, 2]);
                  n = kumo2_ctrl_tbl[o, j, 2];
                  if (k < n / 2) {
                    kumo2_rot[j] = (kumo2_ctrl_tbl[o, j, 0] + (((kumo2_ctrl_tbl[o, j, 1] - kumo2_ctrl_tbl[o, j, 0]) * k) / (n / 2)));
                  } else {
                    k -= n / 2;
                    kumo2_rot[j] = (kumo2_ctrl_tbl[o, j, 1] + (((kumo2_ctrl_tbl[o, j, 0] - kumo2_ctrl_tbl[o, j, 1]) * k) / (n / 2)));
                  }
                }
                l = app.all_idx[gaft_type];
                tmp3 = gaft_type * 4;
                n = kumo2_col_tbl[app.scr_hensu[299] - 1];
                // Channels 2 and 1 scale width and height in percent, and half the scaled size is
                // subtracted so the sprite stays centred on its position; channel 0 and the area
                // colour from kumo2_col_tbl are also passed.
                SprReqSubRGB(shared_data.all_img[l], tmp - app.all_ptn[tmp3 + 2] * kumo2_rot[2] / 100 / 2, tmp2 - app.all_ptn[tmp3 + 3] * kumo2_rot[1] / 100 / 2, app.all_ptn[tmp3], app.all_ptn[tmp3 + 1], app.all_ptn[tmp3 + 2], app.all_ptn[tmp3 + 3], 0, 0, kumo2_rot[2] / 100f, kumo2_rot[1] / 100f, 0, 0, 0, kumo2_rot[0], n);
              } else if (app.map_top_obj_use[i] == 0) {
                // Type 0 is drawn with its current alpha, so the rain fade shows.
                draw_ptn_sub2(app, app.map_top_obj_ptn[i], tmp, tmp2, 200, 200, 0, (int) app.map_top_obj_alpha[i], 100, 0, 0, 0, 0, 0, 0);
              } else {
                draw_ptn(app, app.map_top_obj_ptn[i], tmp, tmp2);
              }
            }
          }
        }
      }
      clip_enable_flg = true;
    }
  }

  /// <summary>
  /// Tints the screen for the rain sequence. In mode 1 the strength rises as (sub_time / 2) * 10 *
  /// 255 / 100, so sub_time 9 gives 102; mode 2 uses a fixed colour. In mode 3 it starts at 127 and
  /// only begins to fall once sub_time passes 10.
  /// </summary>
  private void map_top_obj_draw2(gameSystem.GameLib app) {
    int i;
    int tmp2 = 0;
    int tmp3 = 0;
    if ((app.map_top_obj_on != 0) && (app.scr_flg[139] == 0)) {
      if (app.map_top_obj_mode == 1) {
        i = (app.map_top_obj_sub_time / 2);
        fillRectRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, 0 | (((i * 10) * 255) / 100) << KEY_DIR_10, 0, 1);
      } else if (app.map_top_obj_mode == 3) {
        i = 0;
        if (app.map_top_obj_sub_time >= 10) {
          i = ((app.map_top_obj_sub_time - 10) / 2);
        }
        fillRectRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, 0 | (((((5 - i) * 10) * 255) / 100) << KEY_DIR_10), 0, 1);
      } else if (app.map_top_obj_mode == 2) {
        fillRectRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, 2130706432, 0, 1);
      }
      clip_enable_flg = false;
      i = 0;
      for (; i < 400; i++) {
        if (((app.map_top_obj_use[i] >= 0) && (app.map_top_obj_use[i] == 3))) {
          tmp2 = ((int) app.map_top_obj_x[i] / 65535);
          tmp3 = ((int) app.map_top_obj_y[i] / 65535);
        }
      }
      clip_enable_flg = true;
    }
  }

  private void map_top_obj_ofs_add(gameSystem.GameLib app, int ofx, int ofy) {
    int i;
    // Applies only to type 0 clouds in areas with scr_hensu[299] of 0 or less, so they move with a
    // map offset. A pixel offset of 2 adds 131070.
    if (((app.scr_hensu[299] <= 0) && (app.map_top_obj_on != 0)) && (app.scr_flg[139] == 0)) {
      i = 0;
      for (; i < 400; i++) {
        if (((app.map_top_obj_use[i] >= 0) && (app.map_top_obj_use[i] == 0))) {
          app.map_top_obj_x[i] += ofx * 65535;
          app.map_top_obj_y[i] += ofy * 65535;
        }
      }
    }
  }

  /// <summary>
  /// Uses the first row of top_half_area_tbl whose column 1 matches the area, whose column 0 is
  /// negative or names a set scr_flg, and whose columns from 5 on list the player's stop area. It
  /// fills the screen with the colour in column 2, at the percentage in column 3 scaled to 255 (50
  /// gives 127), using the alpha mode in column 4.
  /// </summary>
  private void top_half_draw(gameSystem.GameLib app) {
    int i;
    int len;
    int len2;
    int len3;
    int tmp3 = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
    len = top_half_area_tbl.Length;
    i = 0;
    for (; i < len; i++) {
      if (top_half_area_tbl[i][1] == app.scr_hensu[299]) {
        if (((top_half_area_tbl[i][0] < 0) || (app.scr_flg[top_half_area_tbl[i][0]] != 0))) {
          len2 = top_half_area_tbl[i].Length;
          len3 = 5;
          for (; len3 < len2; len3++) {
            if (top_half_area_tbl[i][len3] == tmp3) {
              break;
            }
          }
          if (len3 < len2) {
            shared_data.alpha_mode = (sbyte) top_half_area_tbl[i][4];
            fillRectRGB(-screen_ofx, -screen_ofy, screen_width, screen_height, top_half_area_tbl[i][2] | (((((int) top_half_area_tbl[i][3]) * 255) / 100) << KEY_DIR_10), 0, 1);
            // alpha_mode is reset to 0 so that later drawing is not blended.
            shared_data.alpha_mode = 0;
            break;
          }
        }
      }
    }
  }

  private short get_ply_ptn(gameSystem.GameLib app, int chr) {
    short ret;
    // Player patterns follow each other from KEY_DIR_ANA_ALL, one for each character index.
    ret = (short) (KEY_DIR_ANA_ALL + chr);
    return ret;
  }

  private int item_icon_ptn_get(gameSystem.GameLib app, int item_no) {
    int ret;
    // Passes item_no straight to get_item_icon; app is not used.
    ret = get_item_icon(item_no);
    return ret;
  }
}
