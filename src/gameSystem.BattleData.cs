/*
 * Resolves and stages one battle action. nor_atk_tag_set picks a normal attack's targets, queues
 * the attacker's walk-in and return moves and its animation sequence, then rolls a hit and an
 * effect for each target. tag_req_wait_set then spaces those targets' hit waits in field order.
 * btl_data_ini must run at the start of each action: it advances turn counters and gauges for the
 * entry at btl_act_que_tbl[0] and clears the per-action flags the other routines read.
 * dam_draw_req_sub queues damage display and adds damage into dam_keep_tbl and over_kill_num,
 * which btl_data_ini clears only outside a brave combo. The remaining routines apply grouped
 * ailments and stat changes, decide whether a chosen command allows a target switch, and report
 * dodge states.
 */
using UnityEngine;

public partial class gameSystem {

    //通常攻撃のターゲット決め
    private int nor_atk_tag_set(GameLib app, int act_chr_idx, int tag_idx)
    {
        int i;

        // Entry 0 is the first animation of the long sequence. The pairs at indices (2,3), (4,5),
        // (6,7) and (8,9) give the animation and the last argument to btl_animation_req2 for the
        // four follow-up requests queued by the loop further down.
        int[] atk_ani_info = new int [] {
        KEY_DIR_SC_DN, 0, 10,
        10, 11, KEY_DIR_1,
        KEY_DIR_SC_UP, KEY_DIR_4, 0,
        KEY_DIR_16};        //通常攻撃会心時のアニメーション用

        int atk_to_sta_idx;

        // This must come first, because skl_target_set below fills btl_tag_set_tbl and
        // tag_set_idx_max, and the loops at the end treat every filled slot as a target of this
        // action.
        btl_target_reset(app); //ターゲット情報すべてリセット
        if ((app.btl_chr_stat[act_chr_idx] & (int)btl_stat_flag.BSTAT_KONRAN) != 0) //攻撃者が混乱中のときターゲットを決め直す。
        {
            // The re-picked index replaces tag_idx and is what this method returns, so the caller
            // gets back the target actually used, not the one it passed in.
            tag_idx = (short)konran_skl_tag_chk(app, act_chr_idx, tag_idx, 0);
        }

        // atk_to_sta_idx stays 0 unless an equipment check passes. The checks run in the order 1,
        // 0, 2 and the first nonzero result wins (KEY_DIR_SC_UP, then 7, then 10). All three test
        // the queue head btl_act_que_tbl[0], not act_chr_idx.
        atk_to_sta_idx = 0;

        if (atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 1) != 0)
        {
            atk_to_sta_idx = KEY_DIR_SC_UP;
        }
        else if (atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 0) != 0)
        {
            atk_to_sta_idx = 7;
        }
        else if (atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 2) != 0)
        {
            atk_to_sta_idx = 10;
        }
        skl_target_set(app, tag_idx, atk_to_sta_idx);

        // With zero or several targets the attack wait is zeroed and no movement is queued. Only a
        // single-target attack can walk the attacker over.
        if (app.tag_set_idx_max != 1) //ターゲットが複数いるとき
        {
            app.atk_btl_wait = 0;
        }
        else
        {
            // Movement is queued only when a player-side attacker (index below btl_ply_max) hits
            // an enemy-side target. Enemy-side index i maps to cobj_data_obj slot KEY_DIR_SC_DN +
            // i - btl_ply_max.
            if ((app.btl_tag_set_tbl[0] >= app.btl_ply_max) && (act_chr_idx < app.btl_ply_max))
            {
                //移動requestセットを入れる
                Vector3 enemy_pos = GSYS.cobj_data_obj[KEY_DIR_SC_DN + app.btl_tag_set_tbl[0] - app.btl_ply_max].transform.position;
                // The stop point is 8 units further along z and to the left of the target, so the
                // attacker does not overlap it.
                enemy_pos.z += 8.0f;
                // The return point is the actor's current object position, read before any move is
                // queued, so the second request brings it back to where it started.
                Vector3 ply_pos = GSYS.cobj_data_obj[0 + app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + app.btl_act_que_tbl[0]]].transform.position;
                // The x offset is 1 plus a width term. For btl_chr_width 200: 200*105/100 = 210 in
                // integer math, 210/200.0f = 1.05, so x moves back by 2.05.
                enemy_pos.x -= 1.0f + (app.btl_chr_width[app.btl_tag_set_tbl[0]] * 105 / 100) / 200.0f;

                // Both requests share the same wait and speed 10. They differ only in destination
                // and last argument (0, then KEY_DIR_16).
                btl_chr_trans_req_set(app, app.btl_act_que_tbl[0], enemy_pos, 10.0f, app.atk_btl_wait, 0);
                btl_chr_trans_req_set(app, app.btl_act_que_tbl[0], ply_pos, 10.0f, app.atk_btl_wait, KEY_DIR_16);
            }
        }


        // The long sequence plays only when three things hold: no auto-to-manual change happened
        // this action, the saved sys_btl_mov_flg equals 1, and auto battle is off.
        // tag_req_wait_set uses the same three-way test, so the two must change together.
        if ((app.btl_auto_flg_chg_chk_flg == false) &&
                (app.sys_save[(int)GameScript.eScriptSaveTable.sys_btl_mov_flg] == 1) &&
                (app.btl_auto_flg == false))
        { //会心演出あり。
            for (i = 0; i < 5;i++){
                if (i == 0) {
                    btl_animation_req(app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + act_chr_idx],
                                      atk_ani_info[i], 0.0f, 0);
                } else {
                    btl_animation_req2(app, app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + act_chr_idx],
                                       atk_ani_info[i * 2], 0.0f, 0, atk_ani_info[i * 2 + 1]);
                }
            }
        }
        else
        {
            // Otherwise a fixed three-step sequence is queued: animation 11 at once, then
            // KEY_DIR_SC_UP and 0 with last arguments 3 and 10.
            btl_animation_req(app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + act_chr_idx], 11, 0.0f, 0); //アニメーションリクエスト
            btl_animation_req2(app, app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + act_chr_idx], KEY_DIR_SC_UP, 0.0f, 0, 3);
            btl_animation_req2(app, app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + act_chr_idx], 0, 0.0f, 0, 10);
        }

        // Slots holding -1 are skipped. atk_hit_chk leaves its result in attack_hit_flg, so that
        // result is copied into nor_atk_hit_flg for this target before the next roll overwrites
        // it.
        for (i = 0; i < app.tag_set_idx_max; i++)
        { //攻撃をくらうほうのひと
            if (app.btl_tag_set_tbl[i] != -1)
            {
                atk_hit_chk(app, act_chr_idx, app.btl_tag_set_tbl[i], 0);
                app.nor_atk_hit_flg[app.btl_tag_set_tbl[i]] = app.attack_hit_flg ;
                // The target is passed 1-based. battle_efe_idx is overwritten on each pass, so
                // after the loop it holds the effect for the last valid target.
                app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, act_chr_idx, app.btl_tag_set_tbl[i] + 1, 0);
                // srnd is called only for its effect here; its return value is ignored.
                srnd(app);
            }
        }

        return tag_idx;
    }

    //タグのひとたちのリクエストを0にする
    private void tag_req_wait_reset(GameLib app)
    {
        // Clears waits for indices 0 to KEY_DIR_SC_UP - 1 only. btl_data_ini clears the first 12
        // instead.
        for (int i = 0; i < KEY_DIR_SC_UP; i++)
            app.btl_req_wait_time[i] = 0;
    }

    //tagのひとたちのヒット時のウェイトを順番にずらして設定
    private void tag_req_wait_set(GameLib app, int tag)
    {
        int i, j, k, cnt, num;
        cnt = 0;

        // Outside the long-sequence mode nothing is written, so the waits keep whatever values
        // they already had.
        if ((app.btl_auto_flg_chg_chk_flg == false) &&
                (app.sys_save[(int)GameScript.eScriptSaveTable.sys_btl_mov_flg] == 1) &&
                (app.btl_auto_flg == false))
        { //会心演出あり。
            for (i = 0; i < KEY_DIR_SC_UP; i++)
            {
                // These check flags make sure a character gets only one wait, even if it is found
                // more than once.
                app.btl_req_wait_time_chk[i] = false;
            }

            // The scan covers player positions 0 to btl_ply_max - 1. When tag is enemy-side, it
            // covers positions 4 to 9 instead.
            j = 0;
            k = 0 + app.btl_ply_max;

            if (tag >= app.btl_ply_max)
            {
                j = 4;
                k = 10;
            }
            for (i = j; i < k; i++)
            {
                // area_emy_idx_get maps a position to a character index, or -1 for an empty one.
                // Waits are therefore handed out in position order, not in btl_tag_set_tbl order.
                num = area_emy_idx_get(app, i);
                if (num != -1)
                {
                    // j is reused here. The outer loop already took its start value, so
                    // overwriting j does not disturb the scan.
                    for (j = 0; j < app.tag_set_idx_max; j++)
                    {
                        if ((app.btl_tag_set_tbl[j] == num) && (app.btl_req_wait_time_chk[num] == false))
                        {
                            // Each matched target gets the running count, which then grows by 6.
                            // Example: three targets found in scan order get waits 0, 6 and 12.
                            app.btl_req_wait_time[num] = (sbyte)cnt;
                            app.btl_req_wait_time_chk[num] = true;
                            cnt += 6;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 when the selected command allows the target to be changed and 0 when it doesn't.
    /// Any selBtl other than the item menu or the three skill menus returns 1.
    /// </summary>
    private int tag_emy_chr_chg_chk(GameLib app)
    {
        int ret;

        ret = 1;

        if (app.selBtl == (int)selBtl_proc_no.BTL_ADMNU_ITEM_NO)
        {
            // For items, column 2 of item_effect_no_tbl for the held item is bit-tested. Any bit
            // of 0x401B0200 being set blocks the switch.
            if ((item_effect_no_tbl[(int)app.have_item_list[(int)app.itemIdx]][2] & 0x401B0200) != 0)
            {
                ret = 0;
            }
        }
        else
        {
            if ((app.selBtl == (int)selBtl_proc_no.BTL_ADMNU_SKILL_NO) ||
               (app.selBtl == (int)selBtl_proc_no.BTL_ADMNU_AS_SKILL_NO) ||
               (app.selBtl == (int)selBtl_proc_no.BTL_ADMNU_FRIEND_SKILL_NO))
            {
                // Skill IDs 97 to 100 always block the switch.
                if ((app.skillIdxSta >= 97) && (app.skillIdxSta < 101))
                {
                    ret = 0;
                }
                else if (((skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_STA_SUB_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_STA_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_FIELD) ||
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_SKILL_CHR_SRND_CNT_2) ||
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_SRND_CNT_2) ||
                       ((skill_data_tbl[app.skillIdxSta][2] == (int)skl_atk_kind.SKL_ATK_RES) &&
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_STA_TARGET) ||
                       (skill_data_tbl[app.skillIdxSta][2] == (int)skl_atk_kind.SKL_ATK_REV) &&
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_STA_TARGET))) &&
                       (living_chr_get(app, 0) <= 1) &&
                       (app.skillIdxSta >= 61) && (app.skillIdxSta < 97))//スキル使用を死者復活でナイスハートをのぞく
                {
                    // This branch needs three things together: a target type from the listed group
                    // (or a single target for the RES and REV kinds), living_chr_get(app, 0) of at
                    // most 1, and a skill ID from 61 to 96.
                    ret = 0;
                }
                else if ((skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_ROT_SUB_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_VANISH_SUB_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_VANISH_ALL) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_VANISH_FAST) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_VANISH_NORMAL) ||
                       (skill_data_tbl[app.skillIdxSta][8] == (int)skl_pre_disp_kind.SKL_SCR_DSP_VANISH_SLOW) ||
                       (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_ALL_TGT_DEAD_CHK) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 224) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 166) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 94) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 37) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 36) ||
                       (skill_data_tbl[app.skillIdxSta][8] == 151))
                {
                    // Also blocked: column-8 display kinds that are all-target or vanish kinds,
                    // the six listed raw values, and target type SKL_TAG_ALL_TGT_DEAD_CHK.
                    ret = 0;
                }
                else if ((skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_LINE) ||
                        (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_TRI) ||
                        (skill_data_tbl[app.skillIdxSta][3] == (int)skl_tag_type.SKL_TAG_PLUS_MARK))
                {
                    // Line, triangle and plus-mark skills block the switch unless some player-side
                    // entry at position 0 has HP above 0. The first such entry allows it again.
                    ret = 0;
                    {
                        for(int i=0; i<app.btl_ply_max; i++) {
                            if((app.btl_chr_pos[i]==0) && (app.btl_chr_hp[i]>0)) {
                                ret = 1;
                                break;
                            }
                        }
                    }
                }
            }
        }
        return ret;
    }
    
    /// <summary>
    /// Runs at the start of every action. Turn counts and gauges advance only for a fresh action of
    /// the queue head. Many damage buffers survive while bcombo_ply_flg is set, so brave combo hits
    /// keep accumulating.
    /// </summary>
    private void btl_data_ini(GameLib app)
    {
	    int i;
        // Auto mode is restored from btl_auto_flg_keep at every action start.
        app.btl_auto_flg = app.btl_auto_flg_keep;

	    app.trans_action_time = 0;
	    app.trans_chg_flg = false;
        app.ret_btl_pha_idx = 0;
	    app.skillIdxSta = 0; //使われるスキルのID。アイテムで使われるスキルを使うとき
	    app.moji_time = 0;//attackという気合メッセージ
	    app.btl_moji_flg = (int)btl_moji_flag.BTL_MOJI_NONE;
	    app.selBtl = 0; //選ばれた数
	    app.selBtlBk = 0; //選ばれた数の一時保管
	    app.other_flg = 0; //使われた変数
	    app.btlemyTime = 0; //敵の名前の不安アニメーション用
	    app.itemIdx = 0; //思考中にアイテムを引数としておくときにつかう
	    app.itemIdxSta = 0; //item_exeのときに入る変数。
	    app.nor_atk_num = 1;	//通常攻撃の回数

	    {
		    //一人目のこうどうの時ちゃんとリストに入っているひとが動くとき
		    if ((app.btl_chr_flg[app.btl_act_que_tbl[0]] & (int)btl_chr_flag.BDAT_DONE)==0) {
			    //最初の一人だけ
			    if(!app.bcombo_ply_flg) {
				    // Counting happens only when the head lacks BDAT_DONE and no brave combo is
				    // under way, so combo follow-ups add no turns.
				    app.btl_chr_turn[app.btl_act_que_tbl[0]]++;
				    if(app.btl_act_que_tbl[0] >= app.btl_ply_max) { //敵の行動回数をみる

					    // Downed enemies' death turns advance only when the entry at index
					    // btl_ply_max + 2 acts, not on every enemy action.
					    if(app.btl_act_que_tbl[0]==(app.btl_ply_max+2)) {
							    for(i=app.btl_ply_max; i<app.btl_chr_max; i++) {
								    if(app.btl_chr_hp[i]<=0) {
									    app.btl_chr_death_turn[i-app.btl_ply_max]++;
								    }
							    }
					    }
				    } else { //プレイヤーのみ
					    {
						    int bskill_gauge_add_val;
						    // The gain is 10 plus (value + 1) / 3 in integer math, where value is
						    // the scr_save_chr_table entry for the actor's character. The cap is
						    // 100. A value of 20 gives 10 + 21/3 = 17; from 269 up the gain is
						    // 100.
						    bskill_gauge_add_val = 10 + ((app.scr_hensu[(int)GameScript.eScriptVarTable.scr_save_chr_table + app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + app.btl_act_que_tbl[0]]]+1)/3);
						    if (bskill_gauge_add_val > 100) {
							    bskill_gauge_add_val = 100;
						    }
						    chr_bskill_gauge_add(app, app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + app.btl_act_que_tbl[0]], bskill_gauge_add_val); // 得意技ゲージ増やす
						    // The same amount feeds both the skill gauge and the BPW gauge, while
						    // the TR gauge grows by a flat 1.
						    bpw_gauge_add(app, app.btl_act_que_tbl[0], bskill_gauge_add_val); // BPＷゲージ増やす
						    tr_gauge_add(app, 1, app.btl_act_que_tbl[0]); //TRゲージ増やす
					    }
				    }

				    app.btl_all_trun++;

				    //ここで前にいた味方のダメージをトータルと比べる
				    if ((app.keep_act_chr_idx < app.btl_ply_max) && (app.btl_high_total_dam2 < app.btl_total_dam2))
				    {
					    app.btl_high_total_dam2 = app.btl_total_dam2;
				    }

				    app.btl_total_dam2 = 0;

			    } //一人目に行動が入りタグの行動でないとき

			    // Combo counters are cleared unless a skill combo or a brave combo is continuing.
			    if((!app.skl_combo_num_flg) && (!app.bcombo_ply_flg)) {
				    app.skl_combo_draw_num_sub = app.skl_combo_draw_num = app.skl_combo_num = 0;
			    }

		    } else { //タグのひとのとき
			    // For a BDAT_DONE head, the counters are cleared only when the head differs from
			    // the previous action's actor.
			    if((app.keep_act_chr_idx!=app.btl_act_que_tbl[0]) && (!app.skl_combo_num_flg) && (!app.bcombo_ply_flg)) {
				    app.skl_combo_draw_num_sub = app.skl_combo_draw_num = app.skl_combo_num = 0;
			    }
		    }
		    {
			    if(app.btl_code_msg_draw_flg) {
				    btl_msg_log_clear(app); //メッセージログ初期化
			    }
			    // Recorded after the comparisons above, so the next call compares against this
			    // action's actor.
			    app.keep_act_chr_idx = (sbyte)app.btl_act_que_tbl[0];
		    }
	    }

	    for(i = 0; i < 4; i++)
		app.renkei_atk_clr_flg[i] = false;

	    // The per-character tables hold 12 entries each.
	    for(i = 0; i < 12; i++) {
		    app.btl_chr_drain_damage[i] = 0;
		    app.btl_req_wait_time[i] = 0; //通常攻撃で使われるヒット時のウェイトを格納（初期化）
	        app.buki_kouka_chk_flg[i] = false;//武器効果を確認したかのフラグ
	    }
	    // dam_keep_tbl and over_kill_num are kept through brave combo hits, so dam_draw_req_sub
	    // keeps counting overkill across the whole combo.
	    if (app.bcombo_ply_flg==false){
		    for(i=0; i<12; i++) {
			    app.dam_keep_tbl[i] = 0; //ダメージを記録するバッファ
			    app.over_kill_num[i] = 0;
		    }
		    app.btl_auto_flg_chg_chk_flg = false; //自動から手動への変更が行われたかどうかのフラグ
		    app.subsuteyu_flg = false;              //身代わりとターゲット変更のまだやられていないフラグ
		    app.skill_act_flg = false;			//スキルを使ったことを記録する。
		    app.skl_death_set_flg = false;
		    app.bcombo_num_idx = 0;                //ブレイブコンボの順番を記録する
		    app.stan_chk_dam_idx = -1; //スタン計算に使われるダメージが入っているインデックスを入れる。
	    } else {
		    // In a combo both timers are set to 30 instead of being cleared.
		    app.moji_time = 30; //コンボ攻撃時の名前を表示したままにしておく。
		    app.btlaniTime = 30; //ブレイブコンボ攻撃時のアニメーション
	    }

	    app.emy_attack_flg = false;
	    app.btl_damage_point = 0; //ダメージを表示する。

	    app.battle_efe_idx = -1;
	    app.selUse = 0;

	    app.damage_wait = 0;	//ダメージ演出が入った時の行動終わりに追加される時間

	    shared_data.effect_data_num = 0;

	    app.reflect_cnt = 0; //反射カウント
	    app.reflect_cnt_keep = 0;

	    app.double_atk_death_time = -1;
	    app.mov_chk_cnt = 0;            //移動演出用のカウンタ
	    app.efe_chk_cnt = 0;
	    app.btlaniTime2 = -1;

	    app.btl_shouhi_hp = app.btl_shouhi_ep = 0; //スキルによるＨＰ消費量を入れておく

	    // All 24 steal slots are reset to no item and an empty message.
	    for(i=0; i<24; i++)
	    {
		    app.steal_item_no[i] = -1;
		    app.steal_msg[i] = "";
	    } //盗んだもの初期化

	    app.kibako_idx = 0;
	    app.top_tag_idx = -1;
	    app.get_bskill_num = -1;
	    app.dam_req_num = 0;
        app.dam_req_idx = -1;
        app.steal_msg_draw_idx = app.steal_msg_idx = 0;
	    shared_data.wait_ofs = 0;
	    app.ref_dam_pt = 0;
	    app.btl_keep_sp = app.btl_keep_bp = 0;

	    app.stan_button_draw_time = 0;

	    app.btl_menu_flg = false;
	    app.atk_auto_flg = false;
	    app.kaiwa_flg = false;
	    app.inferno_flg = false;
	    app.d_dnt_chk = false;
	    app.esc_win_flg = false;
	    app.death_set_flg = false;
	    app.non_act_flg = false;
	    app.mahi_sleep_flg = false;
	    app.rand_dam_req_flg = false;
	    app.dam_limit_flg = false;
	    app.dam_ref_flg = false;
	    app.non_pos_reset_flg = false;
	    app.ran_dam_flg = false;
	    app.nor_atk_heel_flg = false;
	    app.tag_set_flg = false;
	    app.nakama_kougeki_flg = false;
	    app.steal_msg_flg = false;
	    app.semi_auto_flg = false;
	    app.trust_skill_flg = false;
	    app.she_hit_flg = false;
	    app.jyogai_flg = false;
	    app.atk_tuigeki_flg = false;
	    shared_data.efe_chr_draw_flg = 0;

	    app.now_turn_chr = app.btl_act_que_tbl[0];
	    app.item_show_mode = 0;
	    if(!app.bcombo_ply_flg) {
		    app.skl_combo_num_flg = false;
	    }
	    app.skill_miss_flg = false;
	    // The selection cursor is set up only when the queue head is on the player side.
	    if(app.btl_act_que_tbl[0]<app.btl_ply_max) {
		    sel_ctrl_sub_init(app, 2, (int)app.selBtl, 8, 4, 1);
	    }
	    // A negative log timer clears the log here, except during a brave combo.
	    if((app.btl_msg_log_time < 0) && !app.bcombo_ply_flg){ //ログメッセージカウンタが負だったらログをクリアにしておく。
		    btl_msg_log_clear(app);
	    }

	    for(i=0; i<10; i++) {
		    shared_data.one_draw_efe_idx[i] = -1; //単発で演出を入れる効果番号初期化
	    }
	    app.ply_stat_draw_flg = 1;
	    app.dam_ref_cnt = 0;

	    app.skill_dam_up_flg = false;
	    app.atk_critical_flg = false;
	    app.hoshoku_flg = false;
	    app.ncall_idx = 0;
	    app.btl_counter_use_idx = -1; //カウンターに使われたスキル番号をいれておく。
	    app.btl_emy_sum_damage = 0;
	    app.btl_skill_idx_bak = -1;              //演出のために毎回クリアしておく
	    app.btl_acm_mov_wait = 0;
	    app.death_voi_wait = 0;                             //死亡ボイスが再生されるまでの間
	    app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false;

	    app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg_chk2 = false;

	    app.dam_draw_num = 0;
	    app.btl_efe_cam_roll_flg = false;                //btl_efe_cam_roll_flgを初期化
	    app.tag_chg_flg = false;                    //ターゲット変更の初期化フラグ

	    app.atk_rot_req_flg = false;                //通常攻撃一人アニメーション用フラグ
	    app.tag_area_draw_wait = 0;
	    app.drop_item_msg_idx = 0;
	    app.keep_snd_wait = app.keep_atk_wait = 0;
	    app.btl_com_pha = 0; //バトルコード実行の全体フェイズを記録しておく

            app.btl_over_kill_max = 0; //攻撃でオーバーキルをした最高値のダメージ
            app.btl_damage_max = 0; //敵に与えた最高ダメージ
            app.btl_item_use_cnt = 0; //この戦闘中に使用したアイテムの数
            app.kp_tag_lock_idx = -1;
            app.btl_menu_move_set_time = 0;
            app.voice_req_dat = -1;
            app.voice_req_wait = 0;

            app.ran_critical_flash_wait = 0;

            app.learning_skill_no = -1;
            app.learning_msg_wait = 0;
            app.btl_menu_move_set_flg = false;
            app.dcounter_end_flg = false;
            app.dcounter_chk_flg = false;
            app.hinshi_hit_flg = false;
            now_act_ply_obj = now_tag_obj = null;
            del_motion_name = "";
            now_act_ply_pos = now_tag_pos = now_act_ply_scale = Vector3.zero;
            now_ply_motion_name = "";

            //ここから下はメモリのごみを掃除する処理
            if (app.btl_all_trun > 1)
            {
                // From the second action on (btl_all_trun above 1), voices are released and a full
                // collection runs. Collecting twice around WaitForPendingFinalizers also reclaims
                // objects freed by finalizers in the same pass.
                btl_voi_all_release(); //使ったvoiをすべてクリア

                //メモリ掃除
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }
            app.atk_spd_up_flg = false;
            app.efe_req_wait_chk = false;
            app.two_active_flg = false;
            app.kiri_kouka_set_flg = false;

            app.stat_wep_kouka_chk = false;
    }
    //キャラが生きているかどうか確認 0 生 1 死
    private int chr_death_get(GameLib app, int chr)
{
	// The default of 1 also covers a character absent from the player side. Only a player slot
	// mapped to chr with HP above 0 returns 0.
	int ret = 1;
	{
	    for(int i=0; i<app.btl_ply_max; i++) {
            if((app.btl_chr_hp[i]>0) && (app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_cchr_chr_idx_0 + i] == chr)) {
			    ret = 0;
			    break;
		    }
	    }
    }
	return ret;
}
private int dam_draw_req_sub(GameLib app, int idx, int dam, int wait, int dam_flg)
{
	// A nonzero dam_flg overrides the default motion BTL_DAM_AT.
	int dam_motion_no = (int)btl_dam_type.BTL_DAM_AT;
	int div;

	if(dam_flg!=0) {
		dam_motion_no = dam_flg;
	}

	// Damage is negative here. The overkill display path is taken only for damage to a target
	// whose over_kill_num is already nonzero.
	if ((app.over_kill_num[idx] != 0) && (dam < 0))
    {
	    //施設戦だとBOSS敵だとやられた表示が出ないように
	    if(
	                ((idx >= app.btl_ply_max) && //敵のとき
	                 (app.scr_hensu[(int)GameScript.eScriptVarTable.scr_btl_no] != 194) &&
	                 (app.btl_emy_no[idx - app.btl_ply_max] != 999) &&
	                 (app.btl_emy_no[idx - app.btl_ply_max] != 999) &&
	                 (app.btl_emy_no[idx - app.btl_ply_max] != 999) &&
	                 (app.btl_emy_no[idx - app.btl_ply_max] != 330)) ||
	                (idx < app.btl_ply_max)) //またはプレイヤーのとき
	    {
		    // The overkill marker is shown first, and the damage number follows 4 later.
		    dam_draw_req(app, idx, 0, (int)btl_dam_type.BTL_DAM_OV, 10, wait);
		    if (idx < app.btl_ply_max) {
			    // Player-side damage is divided with integer division toward zero. A zero result
			    // becomes -1, so at least one point shows. For a divisor of 4, -3 / 4 is 0 and is
			    // shown as -1.
			    div = (int)btl_ov_div_val.BTL_OVER_KILL_GUARD_DIV;
			    dam = dam / div;

			    if (dam == 0)
				    dam = -1;

			    dam_draw_req(app, idx, dam, 20, ((int)btl_command_color_road.BTL_COMMAND_COLOR), wait + 4);
		    }
            else
            {
			    // The enemy side keeps its motion, and dam takes the value dam_draw_req returns.
			    dam = dam_draw_req(app, idx, dam, dam_motion_no, ((int)btl_command_color_road.BTL_COMMAND_COLOR), wait + 4);
		    }
	    }
        else
        {
		    dam = dam_draw_req(app, idx, dam, dam_motion_no, ((int)btl_command_color_road.BTL_COMMAND_COLOR), wait);
	    }
    }
	else {
		dam = dam_draw_req(app, idx, dam, dam_motion_no, ((int)btl_command_color_road.BTL_COMMAND_COLOR), wait);
	}

	//ここからここまで過剰防御チェック
	if (((dam != 0) && (non_death_chk(app, idx) == 0)) &&
	    ((dam_motion_no != (int)btl_dam_type.BTL_DAM_CO) && (dam_motion_no != (int)btl_dam_type.BTL_DAM_KE) && (dam_motion_no != (int)btl_dam_type.BTL_DAM_HE) && (dam_motion_no != 14)))
	{
	    // Accumulation needs nonzero dam, non_death_chk equal to 0, and a motion other than CO,
	    // KE, HE or 14. Damage always adds. A positive dam subtracts, but only before the first
	    // overkill. Example: dam -300 adds 300.
	    if ((app.over_kill_num[idx] == 0) || (dam < 0))
        {
	        app.dam_keep_tbl[idx] += (dam * -1);	//ダメージを蓄えておく
	        // Caps the accumulated total at 99999999.
	        if(app.dam_keep_tbl[idx] > 99999999)
                app.dam_keep_tbl[idx] = 99999999;
		    // A BTL_DAM_CH hit before any overkill can't push the total to HP. With HP 500 and a
		    // total of 620, the total becomes 499.
		    if(((dam_motion_no == (int)btl_dam_type.BTL_DAM_CH) && (app.over_kill_num[idx] == 0)) && (app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx]))
                app.dam_keep_tbl[idx] = app.btl_chr_hp[idx] - 1;
	        // Once the total reaches HP, each further counting hit raises over_kill_num by one,
	        // except for UP and CH motions.
	        if((app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx]) && (dam_motion_no != (int)btl_dam_type.BTL_DAM_UP) && (dam_motion_no != (int)btl_dam_type.BTL_DAM_CH))
	            app.over_kill_num[idx]++;
	    }
	}

	return dam;
}

//全状態異常
private void all_stat_set(GameLib app, int idx, int mode, int rnd, int wait)
{
	// flg records whether the first ailment landed, because each btl_status_set call below
	// overwrites attack_hit_flg.
	int flg = 0;
	int k = 5, l = 5;

	// Cleared here so that only the first roll's outcome decides whether the chain runs.
	app.attack_hit_flg = false;
	if(mode==0) {
		// Only the first ailment rolls with rnd. The rest use 200 and are applied only after the
		// first one lands. Each gets counters k = 5 and l = 5.
		btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_DARK, rnd); //暗闇１
		if(app.attack_hit_flg) {
			flg = 1;
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_DARK, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_SLEEP, 200); //睡眠２
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_SLEEP, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_POISON, 200); //毒１
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_POISON, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_DP, 200); //毒２
            stat_counter_set(app, idx, (int)chr_cond.CHR_COND_DP, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_BLOOD_DARK, 200); //暗血
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_BD, k, l);

			// Clears bits 0x10100 of btl_chr_stat before the last two ailments are set.
			app.btl_chr_stat[idx] &= ~0x10100;

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_SKL_CHR, 200);
            stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_SKL, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_GRD_CHR, 200);
            stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_GRD, k, l);

			app.btl_chr_flg[idx] |= (int)btl_chr_flag.BDAT_CLOSE_ATK;
			//効果
            efe_pos_set(app, idx, 0);
            effect_request(5183, app.efe_pos[0], app.efe_pos[1],app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx),
	                       tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
		}
	}
	else if (mode==1) {
		// Mode 1 is mode 0 without the BTL_BAD_ALL_DP and blood-dark ailments.
		btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_DARK, rnd); //暗闇１
		if(app.attack_hit_flg) {
			flg = 1;
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_DARK, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_SLEEP, 200); //睡眠２
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_SLEEP, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_POISON, 200); //毒１
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_POISON, k, l);

			app.btl_chr_stat[idx] &= ~0x10100;

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_SKL_CHR, 200);
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_SKL, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_GRD_CHR, 200);
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_GRD, k, l);

			app.btl_chr_flg[idx] |= (int)btl_chr_flag.BDAT_CLOSE_ATK;
			//効果
			efe_pos_set(app, idx, 0);
			effect_request(5183, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx),
									  tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
		}
	}
	else if (mode==2) {
		// Mode 2 is mode 0 plus a stat drop of KEY_DIR_ANA_ALL, 24 after the effect's wait.
		btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_DARK, rnd); //暗闇１
		if(app.attack_hit_flg) {
			flg = 1;
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_DARK, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_SLEEP, 200); //睡眠２
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_SLEEP, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_POISON, 200); //毒１
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_POISON, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_DP, 200); //毒２
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_DP, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_BLOOD_DARK, 200); //暗血
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_BD, k, l);

			app.btl_chr_stat[idx] &= ~0x10100;

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_SKL_CHR, 200);
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_SKL, k, l);

			btl_status_set(app, idx, (int)btl_bad_status.BTL_BAD_ALL_CHG_GRD_CHR, 200);
			stat_counter_set(app, idx, (int)chr_cond.CHR_COND_CHG_GRD, k, l);

			app.btl_chr_flg[idx] |= (int)btl_chr_flag.BDAT_CLOSE_ATK;
			//効果
			efe_pos_set(app, idx, 0);
			effect_request(5183, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx),
						  tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
			para_all_down_set(app, idx, KEY_DIR_ANA_ALL, 200, wait + 24, 0);
		}
	}
	// Restores true, because the later btl_status_set calls may have left attack_hit_flg false
	// after the first one landed.
	if(flg == 1)
		app.attack_hit_flg = true;
}

//パラメータ減少セット
private void para_all_down_set(GameLib app, int idx, int dat, int rnd, int wait, int mode)
{
	// cnt2 is passed to every para_chg_dat_set call; it starts at -50.
	int cnt2 = -50;
	int stat1 = 4;
	int stat2 = 5;
	int stat3 = 6;
	int stat4 = 7;

	// Any value % 100 lies between -99 and 99, so rnd 200 always succeeds. For example, rnd 30
	// passes when the roll is below 30.
	if((srnd(app))%100 < rnd)
    {
		// An enemy-side target gets -25 instead, but only when btl_esc_flg is false and rnd isn't
		// 200.
		if((!app.btl_esc_flg) && (idx >= app.btl_ply_max) && (rnd != 200))
			cnt2 = -25;

		
		// The amount is negated so that a positive dat lowers the stats.
		var dat2 = dat * -1;
		// Mode 2 lowers stats 4, 5 and 6. The other modes lower 4, 5 and 7, plus stat 6 unless
		// mode is 1. Each change is 6 later than the one before.
		if(mode==2) {
			para_chg_dat_set(app, idx, dat2, wait, stat1, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 15, cnt2, 1);
			para_chg_dat_set(app, idx, dat2, wait + 6, stat2, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 16, cnt2, 1);
			para_chg_dat_set(app, idx, dat2, wait + 12, stat3, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 17, cnt2, 1);
		}
		else {
			para_chg_dat_set(app, idx, dat2, wait, stat1, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 15, cnt2, 1);
			para_chg_dat_set(app, idx, dat2, wait + 6, stat2, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 16, cnt2, 1);
			para_chg_dat_set(app, idx, dat2, wait + 12, stat4, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 18, cnt2, 1);

			if(mode!=1) {
				para_chg_dat_set(app, idx, dat2, wait + 18, stat3, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
							 17, cnt2, 1);
			}
		}

		// Set only on success. A failed roll leaves attack_hit_flg as it was.
		app.attack_hit_flg = true;
	}
}

//パラメータ増加セット
private void para_all_up_set(GameLib app, int idx, int dat, int wait)
{
	int stat1 = 0;
	int stat2 = 1;
	int stat3 = 2;
	int stat4 = 3;

	// Raises stats 0 to 3 by dat at waits 0, 6, 12 and 18 after wait, each with KEY_DIR_ANA_ALL.
	para_chg_dat_set(app, idx, dat, wait, stat1, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
					 11, KEY_DIR_ANA_ALL, 1);
	para_chg_dat_set(app, idx, dat, wait + 6, stat2, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
					 12, KEY_DIR_ANA_ALL, 1);
	para_chg_dat_set(app, idx, dat, wait + 12, stat3, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
					 13, KEY_DIR_ANA_ALL, 1);
	para_chg_dat_set(app, idx, dat, wait + 18, stat4, (int)bad_stat_type.BTL_ACT_EXE_NON, 8, 
					 14, KEY_DIR_ANA_ALL, 1);
}

//飛び状態なのか
private int fly_down_chk(GameLib app, int idx)
{
	// Returns 0 when equipment effect 69 is present, and 1 otherwise.
	int ret = 1;

	if (soubi_kouka_chk(app, idx, 69) != 0)
		ret = 0;

	return ret;
}

//分身状態なのか
private int ace_shade_chk(GameLib app, int idx)
{
	int ret = 0;

	// Only checked when btl_com_dat is 2; any other value returns 0.
	if (app.btl_com_dat == 2) {
		if(((app.btl_chr_flg[idx] & ((int)btl_chr_flag.BDAT_ACE_MUTEKI | (int)btl_chr_flag.BDAT_TRICK_MUTEKI | (int)btl_chr_flag.BDAT_YUKEMURI_MUTEKI)) != 0) ||
			   (soubi_kouka_chk(app, idx, 65) != 0)) {
					// A dodge result also requests its effect right away: 534 for the player side
					// and 537 for the enemy side.
					ret = 1; //分身状態

					efe_pos_set(app, idx, 0);
					if(idx < app.btl_ply_max) {
						effect_request(534, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), 
									   tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
						
					} else { //敵側
						effect_request(537, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), 
									   tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
					}
			}
	}
	
	return ret;
}

private void bad_stat_del(GameLib app, int idx)
{
	// Only debuffs are removed. Negative agl, str, def and mnd bonuses become 0, and positive ones
	// stay.
	if(app.btl_chr_add_agl[idx] < 0)
		app.btl_chr_add_agl[idx] = 0;
	if(app.btl_chr_add_str[idx] < 0)
		app.btl_chr_add_str[idx] = 0;
	if(app.btl_chr_add_def[idx] < 0)
		app.btl_chr_add_def[idx] = 0;
	if(app.btl_chr_add_mnd[idx] < 0)
		app.btl_chr_add_mnd[idx] = 0;

	btl_stat_flg_set(app, idx, (int)btl_stat_flag.BSTAT_POISON_2, 1); //ずっと状態異常をOFFにしつづける
	btl_stat_flg_set(app, idx, (int)btl_stat_flag.BSTAT_DARK_BLOOD, 1); 
	btl_stat_flg_set(app, idx, (int)btl_stat_flag.BSTAT_DARK, 1); 
	btl_stat_flg_set(app, idx, (int)btl_stat_flag.BSTAT_SMAHO, 1); 
}
}
