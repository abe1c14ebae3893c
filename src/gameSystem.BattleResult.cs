/*
 * Drives the end of a battle on the shared GameLib state. btl_escape_set runs an escape in two
 * stages: a first call decides success or a cut-off, and later calls count btlaniTime down until
 * they choose the next btl_pha. After a win, btl_pha_result_ini_set scales experience, gold and
 * skill points by rates, equipment and held items in long arithmetic, capping after each stage,
 * and writes status back into scr_hensu. It then hands out loot, using btl_wep_get to roll weapon
 * bonuses and slots from srnd, and advances the reward-point counters. The other helpers time
 * skill effects, split damage into hits, resolve battle indices, and fill enemy names and skills
 * according to the japan flag.
 */
using System.Text;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Called repeatedly for the acting character btl_act_que_tbl[0]. Bits 8 and 16 of its
    /// btl_chr_flg record an earlier outcome: 8 after a successful escape and 16 after a cut-off.
    /// The first call with neither bit set decides the outcome, and later calls only count down. A
    /// nonzero mode always escapes, shows no message and moves no one.
    /// </summary>
    private void btl_escape_set(gameSystem.GameLib app, int mode)
    {
        // 24 is bits 8 and 16 together, so this branch is the deciding call.
        if ((app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 24) == 0)
        {
            // The escape succeeds when btl_esc_flg is already set or mode is nonzero; otherwise
            // the party is cut off.
            if (app.btl_esc_flg || mode != 0)
            {
                // Escaping forfeits every reward, so the counts and bonuses that
                // btl_pha_result_ini_set would total are cleared here.
                app.btl_mst_max = 0;
                app.btl_get_exp = 0;
                app.btl_get_gold = 0;
                app.get_item_cnt = 0;
                app.btl_get_exp_bonus = 0;
                app.btl_get_gold_bonus = 0;
                app.btl_get_skill_point_bonus = 0;
                for (int j = 0; j < app.btl_chr_max; j++)
                {
                    // Flags are cleared in action-queue order, which also wipes the actor's own
                    // flags; bit 8 is set again after the loop.
                    app.btl_chr_flg[(int)app.btl_act_que_tbl[j]] = 0;
                    // Only the bits in this mask survive in btl_chr_flg2.
                    app.btl_chr_flg2[(int)app.btl_act_que_tbl[j]] &= 0xD400404;
                    if (j < app.btl_ply_max)
                    {
                        // scr_hensu[269 + j] holds the character number in party slot j, which
                        // indexes the per-character blocks of scr_hensu.
                        int chr_no = app.scr_hensu[269 + j];
                        // Copies the status bits in mask 26112 back to the character. For each of
                        // the bits 512, 1024, 16384 and 8192 that is set, its counter is copied
                        // too. btl_pha_result_ini_set repeats the same write-back.
                        app.scr_hensu[864 + chr_no] = (short)(app.btl_chr_stat[j] & 26112);
                        if ((app.btl_chr_stat[j] & 512) != 0)
                        {
                            app.scr_hensu[840 + chr_no] = app.btl_chr_stat_counter[j][1];
                        }
                        if ((app.btl_chr_stat[j] & 1024) != 0)
                        {
                            app.scr_hensu[824 + chr_no] = app.btl_chr_stat_counter[j][2];
                        }
                        if ((app.btl_chr_stat[j] & 16384) != 0)
                        {
                            app.scr_hensu[1029 + chr_no] = app.btl_chr_stat_counter[j][31];
                        }
                        if ((app.btl_chr_stat[j] & 8192) != 0)
                        {
                            app.scr_hensu[1021 + chr_no] = app.btl_chr_stat_counter[j][32];
                        }
                        // Only living party members whose scene object exists are walked off, and
                        // only in a normal escape (mode 0).
                        if (app.btl_chr_hp[j] > 0 && GSYS.cobj_data_obj[0 + app.scr_hensu[269 + j]] != null && mode == 0)
                        {
                            // transform.position returns a copy, so shifting x 5 to the left only
                            // builds the target point; btl_chr_trans_req_set is the call that
                            // moves the object.
                            Vector3 position = GSYS.cobj_data_obj[0 + app.scr_hensu[269 + j]].transform.position;
                            position.x = position.x - 5f;
                            // A character with btl_chr_vector 0 is turned by negating its x scale,
                            // then marked so it is not flipped a second time.
                            if (app.btl_chr_hp[j] > 0 && app.btl_chr_vector[j] == 0)
                            {
                                app.btl_chr_vector[j] = 1;
                                this.M_postScale(0 + app.scr_hensu[269 + j], app.btl_chr_scale[j, 0] * -1f, app.btl_chr_scale[j, 1], app.btl_chr_scale[j, 2]);
                            }
                            this.btl_chr_trans_req_set(app, j, position, 20f, 10, 0);
                        }
                    }
                }
                // Bit 8 on the actor marks the escape as done, so later calls take the countdown
                // branch.
                app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] |= 8;
                if (mode == 0)
                {
                    if (!gameSystem.japan)
                    {
                        // With more than one party member, the message names the actor and adds
                        // the party; the name comes from the actor's character number.
                        string msg = (app.btl_ply_max != 1 ? string.Format("{0} and party", this.get_chr_name(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]])) : string.Format("{0}", this.get_chr_name(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]])));
                        this.btl_msg_log_set(app, msg, " fled!", 30);
                    }
                    else
                    {
                        string msg = (app.btl_ply_max != 1 ? string.Format("{0}たちは", this.get_chr_name(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]])) : string.Format("{0}は", this.get_chr_name(app, app.scr_hensu[269 + app.btl_act_que_tbl[0]])));
                        this.btl_msg_log_set(app, msg, "逃げ出した", 30);
                    }
                }
                // battle_flg is set false here, before the countdown has run.
                this.efe_all_reset(0, 0);
                app.sftKeyChg = 0;
                app.sftKeyChg2 = 0;
                app.battle_flg = false;
            }
            else
            {
                // Bit 16 marks the cut-off, so the countdown branch sends the battle to phase 5
                // instead of phase 16.
                app.btlaniTime = 0;
                app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] |= 16;
                if (!gameSystem.japan)
                {
                    this.btl_msg_log_set(app, "", "Cut off in escape!", 30);
                }
                else
                {
                    this.btl_msg_log_set(app, "", "まわりこまれた！", 30);
                }
            }
            // A normal escape waits 24 ticks for the fade, and a cut-off waits one less than
            // moji_time. A nonzero mode goes to phase 16 at once, with no countdown.
            if (mode == 0)
            {
                if ((app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 8) != 0)
                {
                    app.btlaniTime = 24;
                }
                else
                {
                    app.btlaniTime = (sbyte)(app.moji_time - 1);
                }
            }
            else
            {
                app.btl_pha = 16;
            }
            app.moji_time = app.btlaniTime;
        }
        else
        {
            // Counts down one tick per call. At zero the phase becomes 16, or 5 after a cut-off;
            // in that case bits 16 and 4 are cleared so the next call decides again.
            app.btlaniTime = (sbyte)(app.btlaniTime - 1);
            if (app.btlaniTime <= 0)
            {
                app.btlaniTime = 0;
                app.btl_pha = 16;
                if ((app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 16) != 0)
                {
                    app.btl_pha = 5;
                    app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] &= -17;
                    app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] &= -5;
                }
            }
            if ((app.btl_chr_flg[(int)app.btl_act_que_tbl[0]] & 8) != 0 && mode == 0)
            {
                // Alpha falls by 2/24 per tick: btlaniTime 23 gives about 0.92, 18 gives 0.5 and
                // 12 gives 0. The party has faded out halfway through the 24-tick wait, and alpha
                // stays clamped at 0 after that.
                float alpha = 1f - 0.0416666679f * (float)((24 - app.btlaniTime) * 2);
                if (alpha < 0f)
                {
                    alpha = 0f;
                }
                for (int i = 0; i < app.btl_ply_max; i++)
                {
                    this.g3d_col_set_chr(app, i, app.btl_chr_col[i, 0], app.btl_chr_col[i, 1], app.btl_chr_col[i, 2], alpha, 0);
                }
            }
        }
    }

    /// <summary>
    /// Prepares the battle results. It totals the rewards, stores them back as int, applies them to
    /// party and inventory, and sets btl_pha 19 and btl_result_flg.
    /// </summary>
    private void btl_pha_result_ini_set(gameSystem.GameLib app)
    {
        // Totals are held in long so the products below cannot overflow int before the caps bring
        // them under 9,999,999 (0x98967f), or 9999 for skill points.
        long exp = (long)app.btl_get_exp;
        long exp_bonus = (long)app.btl_get_exp_bonus;
        long gold = (long)app.btl_get_gold;
        long gold_bonus = (long)app.btl_get_gold_bonus;
        long skill_point = (long)app.btl_get_skill_point;
        long skill_point_bonus = (long)app.btl_get_skill_point_bonus;
        app.sftKeyChg = 0;
        app.sftKeyChg2 = 0;
        app.btl_pha = 19;
        this.btl_eve_work_init(app);
        // The two rate fields combine as their sum minus one: 1 and 1 give x1, 2 and 1 give x2,
        // and 2 and 2 give x3.
        exp = exp * (long)(app.get_exp_late + app.get_exp_late2 - 1);
        gold = gold * (long)(app.get_gold_late + app.get_gold_late2 - 1);
        // Each of these fields adds one to form a multiplier, so 0 leaves the value unchanged and
        // 1 doubles it.
        exp = exp * (long)(app.debExpFlg + 1);
        skill_point = skill_point * (long)(app.debSklExpFlg + 1);
        gold = gold * (long)(app.debGldNum + 1);
        if (exp > 0x98967fL)
        {
            exp = (long)0x98967f;
        }
        if (gold > 0x98967fL)
        {
            gold = (long)0x98967f;
        }
        if (skill_point > (long)9999)
        {
            skill_point = (long)9999;
        }
        // With btl_exp_up_flg, the bonus gains a full copy of the base; gold does the same with
        // btl_gold_up_flg.
        if (app.btl_exp_up_flg)
        {
            exp_bonus = exp_bonus + exp;
        }
        if (app.btl_gold_up_flg)
        {
            gold_bonus = gold_bonus + gold;
        }
        // Each living member's weapon, found through scr_hensu[1694 + character number], may add a
        // percentage of the base; get_wep_param_chk returns -1 when the parameter is absent. For
        // example, 200 exp with a rate of 10 adds 20 to exp_bonus.
        for (int i = 0; i < app.btl_ply_max; i++)
        {
            if (app.btl_chr_hp[i] > 0)
            {
                long exp_rate = this.get_wep_param_chk(app, app.scr_hensu[1694 + app.scr_hensu[269 + i]], 9);
                if (exp_rate != (long)-1)
                {
                    exp_bonus = exp_bonus + exp * exp_rate / (long)100;
                }
                long skill_rate = this.get_wep_param_chk(app, app.scr_hensu[1694 + app.scr_hensu[269 + i]], 10);
                if (skill_rate != (long)-1)
                {
                    skill_point_bonus = skill_point_bonus + skill_point * skill_rate / (long)100;
                }
                long gold_rate = this.get_wep_param_chk(app, app.scr_hensu[1694 + app.scr_hensu[269 + i]], 11);
                if (gold_rate != (long)-1)
                {
                    gold_bonus = gold_bonus + gold * gold_rate / (long)100;
                }
            }
        }
        // The caps are reapplied after every stage so each later step starts from values within
        // range.
        if (exp > 0x98967fL)
        {
            exp = (long)0x98967f;
        }
        if (gold > 0x98967fL)
        {
            gold = (long)0x98967f;
        }
        if (exp_bonus > 0x98967fL)
        {
            exp_bonus = (long)0x98967f;
        }
        if (skill_point_bonus > (long)9999)
        {
            skill_point_bonus = (long)9999;
        }
        if (gold_bonus > 0x98967fL)
        {
            gold_bonus = (long)0x98967f;
        }
        // Equipment effects 42, 44 and 43 add percentages of the base to the exp, skill point and
        // gold bonuses. For 42 only a nonzero result counts; for the other two, any result except
        // -1 counts.
        long rate = this.soubi_kouka_chk(app, -1, 42);
        if (rate != (long)0)
        {
            exp_bonus = exp_bonus + exp * rate / (long)100;
        }
        rate = (long)this.soubi_kouka_chk(app, -1, 44);
        if (rate != (long)-1)
        {
            skill_point_bonus = skill_point_bonus + skill_point * rate / (long)100;
        }
        rate = this.soubi_kouka_chk(app, -1, 43);
        if (rate != (long)-1)
        {
            gold_bonus = gold_bonus + gold * rate / (long)100;
        }
        if (exp > 0x98967fL)
        {
            exp = (long)0x98967f;
        }
        if (gold > 0x98967fL)
        {
            gold = (long)0x98967f;
        }
        if (exp_bonus > 0x98967fL)
        {
            exp_bonus = (long)0x98967f;
        }
        if (skill_point_bonus > (long)9999)
        {
            skill_point_bonus = (long)9999;
        }
        if (gold_bonus > 0x98967fL)
        {
            gold_bonus = (long)0x98967f;
        }
        // Holding item 324, 325 or 326 doubles the matching bonus and then adds the base: exp 100
        // with bonus 20 becomes a bonus of 140.
        if (this.get_have_item_num(app, 324, 1) > 0)
        {
            exp_bonus = exp_bonus + exp_bonus;
            exp_bonus = exp_bonus + exp;
        }
        if (this.get_have_item_num(app, 325, 1) > 0)
        {
            skill_point_bonus = skill_point_bonus + skill_point_bonus;
            skill_point_bonus = skill_point_bonus + skill_point;
        }
        if (this.get_have_item_num(app, 326, 1) > 0)
        {
            gold_bonus = gold_bonus + gold_bonus;
            gold_bonus = gold_bonus + gold;
        }
        if (exp > 0x98967fL)
        {
            exp = (long)0x98967f;
        }
        if (gold > 0x98967fL)
        {
            gold = (long)0x98967f;
        }
        if (skill_point >= (long)9999)
        {
            skill_point = (long)9999;
        }
        if (exp_bonus > 0x98967fL)
        {
            exp_bonus = (long)0x98967f;
        }
        if (gold_bonus > 0x98967fL)
        {
            gold_bonus = (long)0x98967f;
        }
        if (skill_point_bonus >= (long)9999)
        {
            skill_point_bonus = (long)9999;
        }
        // After the final caps every value fits in an int, so the casts back into the GameLib
        // fields keep their values.
        app.btl_get_exp = (int)exp;
        app.btl_get_exp_bonus = (int)exp_bonus;
        app.btl_get_gold = (int)gold;
        app.btl_get_gold_bonus = (int)gold_bonus;
        app.btl_get_skill_point = (int)skill_point;
        app.btl_get_skill_point_bonus = (int)skill_point_bonus;
        // Counts how many times exp reaches twice the divisor (20, 200, 2000, 20000), at most 4,
        // and turns the count into loop_exp_point. Exp 15 gives a count of 0 and a result of 6;
        // exp 500 gives 2 and 8*1*2+6 = 22; the maximum count of 4 gives 102.
        int digits = 0;
        long divisor = (long)10;
        while (digits < 4)
        {
            if (exp / ((long)(divisor << 1)) == (long)0)
            {
                break;
            }
            digits++;
            divisor = divisor * (long)10;
        }
        app.loop_exp_point = (short)((8 * (digits - 1) * digits) + 6);
        // Walks all six party slots, where -1 marks an empty slot. Only the first btl_ply_max
        // slots took part in the battle, so only they get status written back.
        for (int j = 0; j < 6; j++)
        {
            int chr_no = app.scr_hensu[269 + j];
            if (chr_no != -1)
            {
                if (j < app.btl_ply_max)
                {
                    app.scr_hensu[864 + chr_no] = (short)(app.btl_chr_stat[j] & 26112);
                    if ((app.btl_chr_stat[j] & 512) != 0)
                    {
                        app.scr_hensu[840 + chr_no] = app.btl_chr_stat_counter[j][1];
                    }
                    if ((app.btl_chr_stat[j] & 1024) != 0)
                    {
                        app.scr_hensu[824 + chr_no] = app.btl_chr_stat_counter[j][2];
                    }
                    if ((app.btl_chr_stat[j] & 16384) != 0)
                    {
                        app.scr_hensu[1029 + chr_no] = app.btl_chr_stat_counter[j][31];
                    }
                    if ((app.btl_chr_stat[j] & 8192) != 0)
                    {
                        app.scr_hensu[1021 + chr_no] = app.btl_chr_stat_counter[j][32];
                    }
                }
                // When the value read by sint_get2 at 394 and 1115 plus the character number is
                // positive, a negative value at 746 + character number * 2 is raised to 0.
                if (this.sint_get2(app, app.scr_hensu, 394 + chr_no, 1115 + chr_no) > 0)
                {
                    if (this.sint_get(app, app.scr_hensu, 746 + chr_no * 2) < 0)
                    {
                        this.sint_set(app, app.scr_hensu, 746 + chr_no * 2, 0);
                    }
                }
            }
        }
        // Hands out the loot collected in getItem; negative entries are skipped.
        for (int k = 0; k < (int)app.get_item_cnt; k++)
        {
            if (app.getItem[k] >= 0)
            {
                // Items 60 to 171 are weapons. Each gets rolled bonuses from btl_wep_get unless
                // the weapon store is full; then getWepSetIdx is -1 and nothing is added. Counter
                // 1073 advances for every weapon drop, whether it is kept or not.
                if (app.getItem[k] >= 60 && app.getItem[k] < 172)
                {
                    if (this.get_have_wep_num(app) >= this.get_now_wep_have_max(app))
                    {
                        app.getWepSetIdx[k] = -1;
                    }
                    else
                    {
                        app.getWepSetIdx[k] = (short)this.btl_wep_get(app, app.getItem[k], app.getItemEmyLv[k], app.getItemRareLv[k]);
                    }
                    this.Update_Counter(app, 1073, 1);
                }
                else
                {
                    // Other items are added only while fewer than 99 are held.
                    if (this.get_have_item_num(app, app.getItem[k], 0) < 99)
                    {
                        this.item_chk(app, app.getItem[k], 1);
                    }
                }
            }
        }
        // Base gold and bonus gold are added in two separate calls.
        this.hen_gold_add(app, app.btl_get_gold);
        this.hen_gold_add(app, app.btl_get_gold_bonus);
        app.genCnt = 0;
        app.result_phase = 0;
        app.btl_result_flg = true;
        app.btlaniTime2 = 0;
        if (!gameSystem.japan)
        {
            // The table holds two entries per index, so the random index is taken modulo half the
            // length of the current language's table.
            app.mamechisiki_idx = (short)(this.srnd(app) % (this.e_result_mame_chishiki.Length / 2));
        }
        else
        {
            app.mamechisiki_idx = (short)(this.srnd(app) % (this.result_mame_chishiki.Length / 2));
        }
        // The reward counters only advance when btl_short_cut_num is below 16.
        if (app.btl_short_cut_num < 16)
        {
            // sys_save[52] counts these results. Every third one adds 1 to kakin_hensu[0], or 2
            // while item 338 is held, caps it at 99999 and saves the array.
            app.sys_save[52]++;
            if (app.sys_save[52] >= 3)
            {
                app.sys_save[52] = 0;
                if (this.get_have_item_num(app, 338, 1) <= 0)
                {
                    this.sint_add(app, app.kakin_hensu, 0, 1);
                }
                else
                {
                    this.sint_add(app, app.kakin_hensu, 0, 2);
                }
                if (this.sint_get(app, app.kakin_hensu, 0) >= 99999)
                {
                    this.sint_set(app, app.kakin_hensu, 0, 99999);
                }
                this.data_idx_save_short(app, app.kakin_hensu, 6, 0, (int)app.kakin_hensu.Length);
                this.kakin_point_update(app);
                // The reward item, 323 or 334 depending on item 338, is appended to getItem only
                // after the loot loop has run, so it is listed without going through item_chk.
                if (this.get_have_item_num(app, 338, 1) <= 0)
                {
                    app.getItem[app.get_item_cnt] = 323;
                    app.get_item_cnt++;
                }
                else
                {
                    app.getItem[app.get_item_cnt] = 334;
                    app.get_item_cnt++;
                }
            }
            // Every sixth counted result grants item 304. It goes through item_chk while fewer
            // than 99 are held and is appended to getItem; get_item_cnt advances only after the
            // index has been used.
            app.sys_save[69]++;
            if (app.sys_save[69] >= 6)
            {
                app.getItem[app.get_item_cnt] = 304;
                app.sys_save[69] = 0;
                if (this.get_have_item_num(app, app.getItem[app.get_item_cnt], 0) < 99)
                {
                    this.item_chk(app, app.getItem[app.get_item_cnt], 1);
                }
                app.get_item_cnt++;
            }
        }
    }

    /// <summary>
    /// Has an empty body, and rank is never read.
    /// </summary>
    private void btl_rank_achivement_chk(gameSystem.GameLib app, int rank)
    {
    }

    /// <summary>
    /// Rolls a dropped weapon's bonus and up to four slot parameters from srnd, using half the
    /// enemy level and the rarity. It adds the weapon through add_have_wep_item and returns that
    /// call's result. slot_param_mode and slot_param_lv in app are scratch space rewritten on every
    /// call.
    /// </summary>
    private int btl_wep_get(gameSystem.GameLib app, int item_no, int emy_lv, int rare)
    {
        int level = emy_lv / 2;
        int bonus = 0;
        int slot_lv = 10;
        int slot_num = 0;
        int empty_num = 0;
        int result = -1;
        for (int i = 0; i < 4; i++)
        {
            app.slot_param_mode[i] = 0;
            app.slot_param_lv[i] = 0;
        }
        int last_mode = -1;
        // Enemy levels 0 and 1 both give level 1, which keeps the srnd() % level rolls below from
        // dividing by zero.
        if (level > 100)
        {
            level = 100;
        }
        else if (level == 0)
        {
            level = 1;
        }
        // 20% of drops roll a bonus. A candidate from 1 to level is kept with chance 1/candidate
        // and otherwise rerolled from 0, so high bonuses are rare: with level 50, a roll of 30 is
        // kept one time in 30. Rarity then adds 5 per step.
        if (this.srnd(app) % 100 < 20)
        {
            while (true)
            {
                bonus = bonus + this.srnd(app) % level + 1;
                if (this.srnd(app) % bonus <= 0)
                {
                    break;
                }
                bonus = 0;
            }
        }
        bonus = bonus + rare * 5;
        // Each entry of slot_rnd_tbl gets its own roll. The first entry whose threshold is above
        // the roll gives the slot count; if none is, the count stays 0.
        int length = (int)this.slot_rnd_tbl.Length;
        int n = 0;
        while (n < length)
        {
            if (this.srnd(app) % 100 >= this.slot_rnd_tbl[n])
            {
                n++;
            }
            else
            {
                slot_num = n;
                break;
            }
        }
        // empty_num is the number of unfilled slots out of four. slot_num is then fixed at 4, so
        // the loop fills 4 - empty_num slots, raised to at least rare.
        if (slot_num > 0)
        {
            empty_num = 4 - slot_num;
        }
        else
        {
            empty_num = 4;
        }
        slot_num = 4;
        if (4 - empty_num < rare)
        {
            empty_num = 4 - rare;
        }
        // slot_param_mode_rnd_tbl holds pairs of a threshold and a used flag. Clearing the flags
        // here lets each mode appear at most once per weapon.
        int mode_count = (int)this.slot_param_mode_rnd_tbl.Length / 2;
        for (int j = 0; j < mode_count; j++)
        {
            this.slot_param_mode_rnd_tbl[j * 2 + 1] = 0;
        }
        last_mode = -1;
        for (int k = 0; k < slot_num - empty_num; k++)
        {
            // A roll from 0 to 139 selects the first mode whose threshold is above it. A mode that
            // is already used, or has threshold -1, makes k step back so the slot is rolled again.
            // If no threshold is above the roll, the slot keeps mode 0 and level 0.
            int rnd = this.srnd(app) % 140;
            for (int l = 0; l < mode_count; l++)
            {
                if (rnd < this.slot_param_mode_rnd_tbl[l * 2] || last_mode == l)
                {
                    last_mode = -1;
                    if (this.slot_param_mode_rnd_tbl[l * 2] != -1 && this.slot_param_mode_rnd_tbl[l * 2 + 1] == 0)
                    {
                        // Modes are stored one-based, so table entry l becomes mode l + 1.
                        app.slot_param_mode[k] = (short)(1 + l);
                        // The level roll is 10 + (1 to level) + 4 per rarity step, kept with
                        // chance 1/(slot_lv - 10); with level 50 and rare 1, a value of 40 is kept
                        // one time in 30. Mode 22 uses a quarter of the value, kept with chance
                        // 1/(quarter - 1), so 40 becomes 10 and is kept one time in 9.
                        while (true)
                        {
                            slot_lv = 10;
                            slot_lv = slot_lv + this.srnd(app) % level + 1;
                            slot_lv = slot_lv + rare * 4;
                            if (app.slot_param_mode[k] == 22)
                            {
                                slot_lv = slot_lv / 4;
                                if (this.srnd(app) % (slot_lv - 1) <= 0)
                                {
                                    break;
                                }
                            }
                            else if (this.srnd(app) % (slot_lv - 10) <= 0)
                            {
                                break;
                            }
                        }
                        // Mode 22 levels are capped at 25, all other modes at 100.
                        if (app.slot_param_mode[k] == 22)
                        {
                            if (slot_lv > 25)
                            {
                                slot_lv = 25;
                            }
                        }
                        else if (slot_lv > 100)
                        {
                            slot_lv = 100;
                        }
                        app.slot_param_lv[k] = (short)slot_lv;
                        this.slot_param_mode_rnd_tbl[l * 2 + 1] = 1;
                    }
                    else
                    {
                        k--;
                    }
                    break;
                }
            }
        }
        if (slot_num == 0)
        {
            result = this.add_have_wep_item(app, item_no, 0, new short[] { (short)bonus });
            return result;
        }
        if (slot_num == 1)
        {
            result = this.add_have_wep_item(app, item_no, 0, new short[] { (short)bonus, app.slot_param_mode[0], app.slot_param_lv[0] });
            return result;
        }
        if (slot_num == 2)
        {
            result = this.add_have_wep_item(app, item_no, 0, new short[] { (short)bonus, app.slot_param_mode[0], app.slot_param_lv[0], app.slot_param_mode[1], app.slot_param_lv[1] });
            return result;
        }
        if (slot_num == 3)
        {
            result = this.add_have_wep_item(app, item_no, 0, new short[] { (short)bonus, app.slot_param_mode[0], app.slot_param_lv[0], app.slot_param_mode[1], app.slot_param_lv[1], app.slot_param_mode[2], app.slot_param_lv[2] });
            return result;
        }
        if (slot_num == 4)
        {
            // slot_num is always 4 here, so the bonus is followed by four mode and level pairs;
            // unfilled slots pass the zeroes set at the start.
            result = this.add_have_wep_item(app, item_no, 0, new short[] { (short)bonus, app.slot_param_mode[0], app.slot_param_lv[0], app.slot_param_mode[1], app.slot_param_lv[1], app.slot_param_mode[2], app.slot_param_lv[2], app.slot_param_mode[3], app.slot_param_lv[3] });
        }
        return result;
    }

    /// <summary>
    /// Clears battle-event locks and flags and resets queue positions through
    /// btl_que_chr_pos_ini_init; btl_pha_result_ini_set calls it as results begin.
    /// </summary>
    private void btl_eve_work_init(gameSystem.GameLib app)
    {
        app.btl_tut_flg = 0;
        app.btl_last_flg = 0;
        app.scr_btl_sakusen_lock = 0;
        app.unipar_tenmetu_cnt = 0;
        app.unipar_tenmetu_flg = 0;
        app.gpst_disp_flg = 0;
        this.btl_que_chr_pos_ini_init(app);
        app.efe_tame_lock = 0;
        app.que_irekae_lock = 0;
    }

    /// <summary>
    /// Returns the four wait-condition slots and the event targets to idle: labels and selections
    /// become -1, counters and flags become 0.
    /// </summary>
    private void btl_wait_jyoken_reset(gameSystem.GameLib app)
    {
        app.scr_btl_wait_idx = -1;
        for (int i = 0; i < 4; i++)
        {
            app.scr_btl_wait[i] = 0;
            app.scr_btl_wait_chr[i] = 0;
            app.scr_btl_wait_dat[i] = 0;
            app.scr_btl_wait_label[i] = -1;
        }
        app.btl_skl_use_select = -1;
        app.btl_chr_no_death = 0;
        app.btl_chr_one_death = 0;
        app.btl_end_chr = -1;
        app.btl_eve_target = -1;
        app.btl_menu_sel_chr = 0;
        for (int j = 0; j < 12; j++)
        {
            app.toki_btl_skl_use_select[j] = -1;
        }
    }

    /// <summary>
    /// Maps num to a battle index. Codes from 220 up count on from the first empty slot: with slots
    /// 3, 5, -1, code 221 gives 2 + 1 = 3. Codes 210 to 219 find the slot holding character num -
    /// 210, so 215 with 5 in slot 1 gives 1, and an absent character gives 0. Lower codes give 0.
    /// </summary>
    private int btl_chr_idx_get(gameSystem.GameLib app, int num)
    {
        int i = 0;
        if (num >= 220)
        {
            // Counts filled slots from the front, stopping at the first negative slot or after
            // four.
            for (i = 0; i < 4 && app.scr_hensu[269 + i] >= 0; i++)
            {
            }
            i = i + (num - 220);
        }
        else if (num >= 210)
        {
            int chr_no = num - 210;
            int j = 0;
            while (j < 4)
            {
                if (app.scr_hensu[269 + j] != chr_no)
                {
                    j++;
                }
                else
                {
                    i = j;
                    break;
                }
            }
            if (i >= 4)
            {
                i = 0;
            }
        }
        return i;
    }

    /// <summary>
    /// Returns 1 only for an enemy (idx at or past btl_ply_max) whose monster number, read from
    /// btl_emy_no at idx - btl_ply_max, is listed in non_jaaku_mon_tbl. Party members always give
    /// 0.
    /// </summary>
    private int non_jaaku_mon_chk(gameSystem.GameLib app, int idx)
    {
        int length;
        int result = 0;
        if (idx >= (int)app.btl_ply_max)
        {
            length = (int)this.non_jaaku_mon_tbl.Length;
            for (int i = 0; i < length; i++)
            {
                if (this.non_jaaku_mon_tbl[i] == app.btl_emy_no[idx - app.btl_ply_max])
                {
                    result = 1;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Requests the per-hit effect for skill skillIdxSta on target tag, plus the closing effect on
    /// the last hit. This happens only when btl_auto_flg is off and sys_save[22] is 1.
    /// effect_set_flg is raised around the requests, and battle_efe_idx ends up holding the last
    /// request's index.
    /// </summary>
    private void skl_ran_efe_req(gameSystem.GameLib app, int wait, int tag, int atk_num, int max_atk_num)
    {
        if (!app.btl_auto_flg && app.sys_save[22] == 1)
        {
            float size = 1f;
            int actor = app.btl_act_que_tbl[0];
            app.effect_set_flg = true;
            this.efe_pos_set(app, tag, 0);
            int length = (int)this.ran_efe_draw_tbl.Length;
            int i = 0;
            while (i < length)
            {
                // Only the first matching row is used. Column 1 is the effect passed to
                // effect_request, column 2 a delay offset and column 3 a mode. Skills 61 to 100
                // keep size 1 instead of taking btl_efe_size_get.
                if (this.ran_efe_draw_tbl[i][0] == app.skillIdxSta)
                {
                    if ((int)app.skillIdxSta < 61 || (int)app.skillIdxSta >= 101)
                    {
                        size = this.btl_efe_size_get(app, tag);
                    }
                    // Mode 1 passes wait minus the offset unchanged. Any other mode scales it by
                    // 100/30 and negates it, so wait 20 with offset 5 gives -50.
                    if (this.ran_efe_draw_tbl[i][3] != 1)
                    {
                        app.battle_efe_idx = (short)this.effect_request((int)this.ran_efe_draw_tbl[i][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, (int)((wait - this.ran_efe_draw_tbl[i][2]) * 100 / 30) * -1, size, this.tag_pos_vec_get(app, actor), this.tag_pos_vec_get(app, tag));
                    }
                    else
                    {
                        app.battle_efe_idx = (short)this.effect_request((int)this.ran_efe_draw_tbl[i][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait - this.ran_efe_draw_tbl[i][2], size, this.tag_pos_vec_get(app, actor), this.tag_pos_vec_get(app, tag));
                    }
                    break;
                }
                else
                {
                    i++;
                }
            }
            // On the last hit (atk_num == max_atk_num - 1), the closing effect adds its offset
            // instead of subtracting it: wait 20 with offset 5 gives 25*100/30 = 83, passed as
            // -83.
            if (max_atk_num - 1 == atk_num)
            {
                int end_length = (int)this.ran_end_efe_draw_tbl.Length;
                int j = 0;
                while (j < end_length)
                {
                    if (this.ran_end_efe_draw_tbl[j][0] != app.skillIdxSta)
                    {
                        j++;
                    }
                    else
                    {
                        if (this.ran_end_efe_draw_tbl[j][3] != 1)
                        {
                            app.battle_efe_idx = (short)this.effect_request((int)this.ran_end_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, (int)((wait + this.ran_end_efe_draw_tbl[j][2]) * 100 / 30) * -1, this.btl_efe_size_get(app, tag), this.tag_pos_vec_get(app, actor), this.tag_pos_vec_get(app, tag));
                        }
                        else
                        {
                            app.battle_efe_idx = (short)this.effect_request((int)this.ran_end_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait + this.ran_end_efe_draw_tbl[j][2], this.btl_efe_size_get(app, tag), this.tag_pos_vec_get(app, actor), this.tag_pos_vec_get(app, tag));
                        }
                        break;
                    }
                }
            }
            app.effect_set_flg = false;
        }
    }

    /// <summary>
    /// Returns the wait for hit wait_idx of skill skl_idx, or 0 when the skill has no row or the
    /// row has no entry for that hit. A row with -1 in column 1 is linear: start 10 and step 4 give
    /// 10 + 4 * 3 = 22 for wait_idx 3. Otherwise column 1 + wait_idx is read directly. Both found
    /// cases add shared_data.wait_ofs.
    /// </summary>
    private int skill_draw_dam_wait_get(gameSystem.GameLib app, int skl_idx, int wait_idx, int max)
    {
        int length;
        length = (int)this.ran_dam_draw_wait.Length;
        for (int i = 0; i < length; i++)
        {
            if (this.ran_dam_draw_wait[i][0] == skl_idx)
            {
                if (this.ran_dam_draw_wait[i][1] == -1)
                {
                    return this.ran_dam_draw_wait[i][2] + this.ran_dam_draw_wait[i][3] * wait_idx + (int)this.shared_data.wait_ofs;
                }
                if ((int)this.ran_dam_draw_wait[i].Length <= 1 + wait_idx)
                {
                    return 0;
                }
                return (int)this.ran_dam_draw_wait[i][1 + wait_idx] + (int)this.shared_data.wait_ofs;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 when equipment effect 94 gives a nonzero result for idx, and 0 otherwise.
    /// </summary>
    private int non_death_chk(gameSystem.GameLib app, int idx)
    {
        int result = 0;
        if (this.soubi_kouka_chk(app, idx, 94) != 0)
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Splits dam into max hits on idx, each requested one wait step after the last. It totals the
    /// drawn damage in all_damage_point and stores the wait after the last hit. With flg 99 no hits
    /// are dealt; only keep_snd_wait is set.
    /// </summary>
    private void plu_hit_dam_set(gameSystem.GameLib app, int idx, int dam, int wait, int max, int mode, int use_idx, int flg)
    {
        int base_dam = dam;
        if (flg != 99)
        {
            app.all_damage_point = 0;
        }
        int i;
        for (i = 0; i < max; i++)
        {
            if (flg != 99)
            {
                dam = base_dam;
                // Each hit deals a share of the base: a nonzero mode divides by max, mode 0 halves
                // it, and the share is never below 1. Base 100 over 4 hits gives 25 each with a
                // nonzero mode and 50 each in mode 0. A base of 0, or dam_non_hendou, keeps the
                // base for every hit.
                if (base_dam != 0 && !app.dam_non_hendou)
                {
                    if (mode != 0)
                    {
                        dam = dam / max;
                    }
                    else
                    {
                        dam = dam >> 1;
                    }
                    if (dam <= 0)
                    {
                        dam = 1;
                    }
                }
                // When btl_chr_def[idx] is -1, each hit has a 50% chance of becoming 0, unless flg
                // is 6.
                if (app.btl_chr_def[idx] == -1 && flg != 6 && this.srnd(app) % 100 < 50)
                {
                    dam = 0;
                }
                // Damage is passed negated and comes back negated. The returned value, not dam,
                // feeds the total and decides whether the combo count rises.
                dam = this.dam_draw_req_sub(app, idx, dam * -1, wait + i, flg);
                app.all_damage_point = app.all_damage_point + dam * -1;
                if (dam != 0)
                {
                    this.skl_combo_num_add(app, use_idx);
                }
                // dam_draw_position cycles from 0 to 6.
                app.dam_draw_position++;
                if (app.dam_draw_position >= 7)
                {
                    app.dam_draw_position = 0;
                }
            }
        }
        if (flg != 99)
        {
            // i - 1 << 1 is (i - 1) * 2, so three hits from wait 10 give 14. The same formula sets
            // keep_snd_wait when flg is 99, where i equals max.
            app.keep_atk_wait = (sbyte)(wait + (i - 1 << 1));
            return;
        }
        else
        {
            app.keep_snd_wait = (sbyte)(wait + (i - 1 << 1));
            return;
        }
    }

    /// <summary>
    /// Has an empty body, so calling it changes nothing.
    /// </summary>
    private void chr_non_draw_req(gameSystem.GameLib app, int skl_no, int chr_no)
    {
    }

    /// <summary>
    /// Has an empty body, so calling it changes nothing.
    /// </summary>
    private void dam_sound_req(gameSystem.GameLib app, int skl_idx, int num, int wait)
    {
    }

    /// <summary>
    /// Appends the name for tbl_idx from e_monster_name_tbl when japan is false, or from
    /// monster_name_tbl otherwise. The builder is not cleared here, so the caller resets it.
    /// </summary>
    private void one_btl_mon_name_get(gameSystem.GameLib app, int tbl_idx, System.Text.StringBuilder name)
    {
        if (!gameSystem.japan)
        {
            name.Append(e_monster_name_tbl[tbl_idx]);
        }
        else
        {
            name.Append(monster_name_tbl[tbl_idx]);
        }
    }

    /// <summary>
    /// Fills btl_mon_name from the six entries of now_monster_group_tbl, skipping negatives so
    /// names are packed from index 0: a group of 4, -1, 7 puts the names for 4 and 7 at indices 0
    /// and 1. One builder is reused by setting its length to 0 before each name.
    /// </summary>
    private void btl_mon_name_get(gameSystem.GameLib app, int tbl_idx)
    {
        int count;
        int mon_no;
        StringBuilder stringBuilder = new StringBuilder();
        count = 0;
        for (int i = 0; i < 6; i++)
        {
            if (i < 6)
            {
                mon_no = app.now_monster_group_tbl[i];
                if (mon_no >= 0)
                {
                    stringBuilder.Length = 0;
                    this.one_btl_mon_name_get(app, mon_no, stringBuilder);
                    app.btl_mon_name[count] = stringBuilder.ToString();
                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Copies the first max skill numbers from row tbl_idx of monster_skill_tbl into btl_emy_skill
    /// for chr_idx. Any number at or beyond the length of the current language's skill name table
    /// is replaced with 101.
    /// </summary>
    private void monster_skill_tbl_set(gameSystem.GameLib app, int chr_idx, int tbl_idx, int max)
    {
        int length;
        if (!gameSystem.japan)
        {
            length = (int)e_skill_name_tbl.Length;
            for (int i = 0; i < max; i++)
            {
                app.btl_emy_skill[chr_idx][i] = this.monster_skill_tbl[tbl_idx][i];
                if ((int)app.btl_emy_skill[chr_idx][i] >= length)
                {
                    app.btl_emy_skill[chr_idx][i] = 101;
                }
            }
        }
        else
        {
            length = (int)skill_name_tbl.Length;
            for (int j = 0; j < max; j++)
            {
                app.btl_emy_skill[chr_idx][j] = this.monster_skill_tbl[tbl_idx][j];
                if ((int)app.btl_emy_skill[chr_idx][j] >= length)
                {
                    app.btl_emy_skill[chr_idx][j] = 101;
                }
            }
        }
    }
}
