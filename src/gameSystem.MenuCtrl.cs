/*
 * Runs one frame of the in-game menu and picks a single branch by priority. A pending open or
 * close timer comes first, then item targeting, skill targeting, an open submenu, and finally the
 * top-level menu's cancel, confirm and cursor input. Item and skill targeting read an id from
 * have_item_list at itemIdx and apply its effect to party members stored in scr_hensu. They show a
 * localized dialog for a refusal or a result, and pass consumption to item_chk and item_reset.
 * Closing the menu is spread over several frames through the menu_act_time and use_item_wait_cnt
 * countdowns, so the method must be called every frame until mnuFlg clears. Every path except the
 * immediate-exit skill ORs mnuFlg into cptDrw at the end.
 */
using System;

public partial class gameSystem
{
    /// <summary>
    /// Works only through fields on app, fields on this and static tables. The locals are shared by
    /// all branches, so each branch resets the counters it uses, such as idx and hitCnt at the
    /// start of every pass.
    /// </summary>
    private void menu_ctrl(gameSystem.GameLib app)
    {
        // chr and member hold character numbers read from the party slots at scr_hensu[269 +
        // slot], while slot and idx are positions; boxMax and boxBits serve only the
        // treasure-count effect.
        int idx, chr, slot, rep, member, boxMax, boxBits;
        // keyAct records what a touch shortcut resolved to, and its meaning depends on the branch.
        // In item and skill targeting, 1 acts as a confirm on the picked slot, and 2 or 3 choose
        // max_use_mode. At the top level, 1 means the cursor only moved, which blocks opening an
        // entry, and 2 means the share shortcut.
        int keyAct = 0;
        // While bit 1048576 of mnuFlg is clear, soft-key layout 3 is chosen unless kakin_shop_flg
        // is something other than 0 or 2. Layout 0 is used instead while selMnu 8 has an effect
        // drawing or the menu is sliding (menu_pos_spd_x nonzero). Later branches may overwrite
        // sftKeyChg again in the same frame.
        if ((app.mnuFlg & 1048576) == 0)
        {
            if (app.kakin_shop_flg == 0 || app.kakin_shop_flg == 2)
            {
                app.sftKeyChg = 3;
                if ((app.selMnu == 8 && app.efe_draw_flg != 0) || app.menu_pos_spd_x != 0)
                {
                    app.sftKeyChg = 0;
                }
            }
        }
        // menu_stat_img_set_flg packs a frame delay above bit 4 and an image number in the low
        // bits, each masked with KEY_DIR_1. Each frame the delay drops by one. When it reaches
        // zero the matching portrait set is loaded and the flag is cleared; otherwise the smaller
        // delay is packed back. With delay 2 and image 1, this frame stores delay 1, and the next
        // frame loads bup01_ptn and clears the flag.
        if (this.menu_stat_img_set_flg != 0)
        {
            int imgWait = this.menu_stat_img_set_flg >> 4 & KEY_DIR_1;
            int imgNo = this.menu_stat_img_set_flg & KEY_DIR_1;
            imgWait--;
            if (imgWait == 0)
            {
                // Only image numbers 0 to 3 load a set; any other number still clears the flag
                // without loading anything.
                if (imgNo == 0)
                {
                    this.image_ptn_set_name_png(app, "set1", 4, this.bup00_ptn, 731, 0, KEY_ALL_WORK_IDX);
                }
                else if (imgNo == 1)
                {
                    this.image_ptn_set_name_png(app, "set1", 4, this.bup01_ptn, 778, 1, KEY_ALL_WORK_IDX);
                }
                else if (imgNo == 2)
                {
                    this.image_ptn_set_name_png(app, "set1", 4, this.bup02_ptn, 825, 2, KEY_ALL_WORK_IDX);
                }
                else if (imgNo == 3)
                {
                    this.image_ptn_set_name_png(app, "set1", 4, this.bup03_ptn, 872, 3, KEY_ALL_WORK_IDX);
                }
                this.menu_stat_img_set_flg = 0;
            }
            else
            {
                // Writes the reduced delay back above bit 4 with the image number unchanged, so
                // the load happens on a later frame.
                this.menu_stat_img_set_flg = (sbyte)((imgWait & KEY_DIR_1) << 4 | imgNo & KEY_DIR_1);
            }
        }
        // A nonzero menu_act_time suspends all menu input for the frame. Negative values count up
        // toward zero and do nothing else. Positive values count down, and the step that reaches
        // zero shuts the menu. Storing 1 therefore closes the menu on the very next frame, while
        // the cancel path stores 10 so ten frames pass first.
        if (app.menu_act_time != 0)
        {
            app.sftKeyChg = 0;
            if (app.menu_act_time < 0)
            {
                app.menu_act_time++;
            }
            else if (app.menu_act_time > 0)
            {
                app.menu_act_time--;
                if (app.menu_act_time == 0)
                {
                    // Leaving the menu forces a map redraw and clears every menu flag. It also
                    // clears redraw bit 32 and joyTrg bit 256 (the complement -257 clears only
                    // that bit), so nothing later in this frame reacts to that input bit.
                    app.map_rewrite_flg = 1;
                    app.mnuFlg = 0;
                    shared_data.key_spr_not_draw = 0;
                    app.cptDrw &= -33;
                    app.scr_hensu[7] = 0;
                    app.joyTrg &= -257L;
                    app.sftKeyChg = 2;
                    // In phase KEY_DIR_SC_DN all menu layers are killed. sftKeyChg2 becomes 5 only
                    // when world_flg_ride_map_get returns nonzero for 0, and ply_next_pos_wait is
                    // set to 5 so the player's next position update waits.
                    if (app.gamPha == KEY_DIR_SC_DN)
                    {
                        kill_menu_ret_all(app);
                        app.sftKeyChg2 = 0;
                        if (this.world_flg_ride_map_get(app, 0) != 0)
                        {
                            app.sftKeyChg2 = 5;
                        }
                        app.ply_next_pos_wait = 5;
                    }
                    else if (app.btl_jump != 0)
                    {
                        kill_menu_ret_all(app);
                        app.btl_jump = 0;
                        app.sftKeyChg = 0;
                        app.sftKeyChg2 = 0;
                        this.sel_ctrl_sub_init(app, 2, app.selBtlBk, 8, 4, 1);
                        app.ply_stat_draw_flg = 1;
                        app.sync_time = 80;
                        app.ply_stat_draw_flg = 2;
                        shared_data.key_spr_not_draw = 1;
                        shared_data.sys_window_flg |= KEY_DIR_18;
                        this.menu_bup_sub_img_del(app);
                    }
                }
            }
        }
        else if ((app.mnuFlg & 268435584) != 0)
        {
            // use_item_wait_cnt is the close-out wait that starts once the last unit of an item is
            // used. It counts down only as far as KEY_DIR_1, so the branch stays active until a
            // key in mask 34048 arrives. Then targeting ends and the item list is selected again.
            if (app.use_item_wait_cnt != 0)
            {
                // Stops decrementing at KEY_DIR_1, so the wait never reaches zero on its own and
                // always needs a key to finish.
                if (app.use_item_wait_cnt > KEY_DIR_1)
                {
                    app.use_item_wait_cnt--;
                }
                if (app.use_item_wait_cnt <= KEY_DIR_1 && (app.joyTrg & 34048L) != 0L)
                {
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    else
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    // Clears the chosen item and character (-1 means none), drops only bit 128 of
                    // mnuFlg and resets all effects.
                    app.use_item_wait_cnt = 0;
                    app.use_item_num = -1;
                    app.use_item_chr = -1;
                    app.item_use_mode = 0;
                    app.mnuFlg &= -129;
                    this.efe_all_reset(0, 0);
                    // An empty owned list (have_item_list_max zero or less) puts selSys back to 0
                    // before the list selection is rebuilt on selGrp with 5 entries.
                    if (app.have_item_list_max <= 0)
                    {
                        app.selSys = 0;
                    }
                    this.sel_ctrl_init(app, 1, app.selGrp, 5);
                    app.sub_cock_draw_cancel_flg = 0;
                    app.sftKeyChg2 = 0;
                }
            }
            else if ((app.mnuFlg & 268435456) != 0 && app.genFlg != 0)
            {
                // 9999 is excluded from the countdown because it marks the finished count rather
                // than a delay.
                if (app.selEqu != 9999 && app.selEqu > 0)
                {
                    app.selEqu--;
                }
                if (app.selEqu == 0)
                {
                    if (app.genCnt != app.selOpt)
                    {
                        if (app.selOpt < 0)
                        {
                            app.genCnt--;
                        }
                        else if (app.selOpt > 0)
                        {
                            app.genCnt++;
                        }
                    }
                    else
                    {
                        app.selEqu = 9999;
                    }
                }
                else if (app.selEqu == 9999 && app.genCnt == app.selOpt && (app.joyTrg & 34048L) != 0L)
                {
                    this.snd_req_sub(app, KEY_DIR_8, 1);
                    // Adds the counted change to scr_hensu[KEY_DIR_25 + genFlg - 1] and clamps the
                    // result to 0..100. Character 0 is refused when the stage is set up, so genFlg
                    // is at least 1 and the -1 makes character 1 use the first slot. A stored 95
                    // plus 8 gives 103, clamped to 100; 4 plus -6 gives -2, which becomes 0.
                    app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] += (short)app.genCnt;
                    if (app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] < 0)
                    {
                        app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] = 0;
                    }
                    else if (app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] > 100)
                    {
                        app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] = 100;
                    }
                    // Clearing genFlg ends the stage. item_chk and item_reset already ran when the
                    // item was confirmed, so targeting only closes here when none of that item
                    // remain.
                    app.genFlg = 0;
                    if (this.get_have_item_num(app, app.use_item_num, 0) == 0)
                    {
                        app.use_item_num = -1;
                        app.use_item_chr = -1;
                        app.item_use_mode = 0;
                        app.mnuFlg &= -268435457;
                        this.efe_all_reset(0, 0);
                        app.sub_cock_draw_cancel_flg = 0;
                        if (app.have_item_list_max <= 0)
                        {
                            app.selSys = 0;
                        }
                    }
                }
            }
            else
            {
                // Touch shortcuts, used only when no bit of mask 1280 is pressed. Keys in 3145728
                // become keyAct 2 or 3 (a shortcut index of 6 gives 2, and 7 gives 3). Keys in
                // 1032192 pick a target slot directly and then confirm it as keyAct 1.
                keyAct = 0;
                if ((app.joyTrg & 1280L) == 0L && (app.joyTrg & 4177920L) != 0L)
                {
                    if ((app.joyTrg & 3145728L) != 0L)
                    {
                        keyAct = 2 + this.get_sc_key_idx(app.joyTrg & 3145728L) - 6;
                    }
                    else
                    {
                        idx = this.get_sc_key_idx(app.joyTrg & 1032192L);
                        if (app.selUse != idx)
                        {
                            app.selUse = idx;
                            // In item_use_mode 2 the selection is left as it is. In other modes
                            // sel_ctrl_init rebuilds it on the new slot over player_max entries
                            // before the confirm.
                            if (app.item_use_mode == 2)
                            {
                                keyAct = 1;
                            }
                            else
                            {
                                this.sel_ctrl_init(app, 1, app.selUse, app.player_max);
                                keyAct = 1;
                            }
                        }
                        else
                        {
                            keyAct = 1;
                        }
                    }
                }
                // Confirm and cancel path, entered on any bit of 1280 or on a resolved shortcut.
                // useCount is the most units one confirm may use. sndDone limits the success sound
                // to one play per confirm across all members and passes.
                if ((app.joyTrg & 1280L) != 0L || keyAct != 0)
                {
                    string message;
                    int noRedraw = 0;
                    int useCount = 1;
                    int sndDone = 0;
                    bool itemUsed = false;
                    // The select key is ignored while max_use_flg is 2, but a touch pick (keyAct
                    // 1) still confirms. Mode 1 uses on the current target, and mode 2 needs a
                    // slot other than 0. Slot 0 in mode 2 falls through to the back-out path
                    // below, and mode 4 skips the effect code.
                    if (((app.joyTrg & _KEY_DIR_SELECT) != 0L && app.max_use_flg != 2) || keyAct == 1)
                    {
                        if (app.item_use_mode == 1 || (app.selUse != 0 && app.item_use_mode == 2))
                        {
                            itemUsed = true;
                            // Any nonzero max_use_flg is set back to 1 after a use, so the toggle
                            // between 1 and 2 always starts again from 1.
                            if (app.max_use_flg != 0)
                            {
                                app.max_use_flg = 1;
                            }
                            // In max-use mode the pass count is read from scr_flg at 660 plus the
                            // item id. The effect loops stop early once a pass changes nothing, so
                            // this value is only an upper bound.
                            if (app.max_use_mode != 0)
                            {
                                useCount = app.scr_flg[660 + app.have_item_list[app.itemIdx]];
                            }
                            // Result trackers. useOk stays 1 unless an effect refuses the use, and
                            // hitCnt counts members changed in the current pass. useCnt counts
                            // passes that changed anything, and noWait suppresses the close-out
                            // wait. sndPlayed marks that a success sound played, so the failure
                            // sound is skipped.
                            int useOk = 1;
                            int hitCnt = 0;
                            int noWait = 0;
                            int sndPlayed = 0;
                            int useCnt = 0;
                            app.joy_wait = 3L;
                            // Column 0 of item_dat_tbl is an attribute byte. Bit KEY_DIR_2 must be
                            // set for use from the menu, otherwise the item is refused with
                            // "Cannot use". Bits KEY_DIR_18 and USER_KEY_BUTTON_MAX decide later
                            // whether the item may be consumed.
                            sbyte itemAttr = (sbyte)item_dat_tbl[(int)app.have_item_list[app.itemIdx]][0];
                            if (app.item_use_mode != 4)
                            {
                                if ((itemAttr & KEY_DIR_2) != 0)
                                {
                                    // Column 2 is the effect code that the chain below dispatches
                                    // on.
                                    int effect = item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2];
                                    int maxVal, addVal;
                                    short addNum;
                                    int baseVal = 100;
                                    int nowVal = 0;
                                    int maxedCnt;
                                    short targetMax = 1;
                                    // chr starts as the character in the selected slot, which
                                    // every single-target effect uses directly.
                                    chr = app.scr_hensu[269 + app.selUse];
                                    // HP items. Effects up to 8 index item_heal_hp_add_tbl at
                                    // effect - 1, and from 6 upward they cover every party slot.
                                    // Each pass adds the table amount to each living member below
                                    // max HP and clamps at max. A member at zero HP or already
                                    // full sets useOk to 0 but does not stop the others. HP is
                                    // always read and written through the sint_*2 helpers on slots
                                    // 394+chr and 1115+chr.
                                    if (effect <= 8)
                                    {
                                        if (effect >= 6)
                                        {
                                            targetMax = app.player_max;
                                        }
                                        rep = 0;
                                        // Pass loop. A pass that helps nobody ends the loop when
                                        // useCount is above 1, so only useful passes are counted.
                                        // Healing 100 on a member at 750 of 1000 with useCount 5:
                                        // passes 1 to 3 give 850, 950 and 1000 (clamped), pass 4
                                        // changes nothing and breaks, leaving useCnt 3.
                                        while (rep < useCount)
                                        {
                                            hitCnt = 0;
                                            idx = 0;
                                            while (idx < targetMax)
                                            {
                                                // With several targets the loop walks slots 0 to
                                                // targetMax - 1; with one target it always uses
                                                // selUse.
                                                if (targetMax > 1)
                                                {
                                                    slot = idx;
                                                }
                                                else
                                                {
                                                    slot = app.selUse;
                                                }
                                                chr = app.scr_hensu[269 + slot];
                                                // Slots holding a negative character number are
                                                // skipped entirely.
                                                if (chr >= 0)
                                                {
                                                    maxVal = this.chr_para_get(app, chr, 8);
                                                    // max HP comes from chr_para_get with parameter 8,
                                                    // the same source the skill heal uses.
                                                    if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) < maxVal)
                                                    {
                                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                                        {
                                                            addNum = gameSystem.item_heal_hp_add_tbl[effect - 1];
                                                            this.sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, (int)addNum);
                                                            if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > maxVal)
                                                            {
                                                                this.sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, maxVal);
                                                            }
                                                            // cptDrw bit 2 requests a redraw of the changed
                                                            // status.
                                                            app.cptDrw |= 2;
                                                            if (sndDone == 0)
                                                            {
                                                                this.snd_req_sub(app, KEY_DIR_2, 1);
                                                                sndDone = 1;
                                                            }
                                                            sndPlayed = 1;
                                                            hitCnt++;
                                                        }
                                                        else
                                                        {
                                                            useOk = 0;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        useOk = 0;
                                                    }
                                                }
                                                idx++;
                                            }
                                            // A pass counts as used when at least one member was
                                            // healed, even if others were full or at zero HP.
                                            if (hitCnt != 0)
                                            {
                                                useCnt++;
                                            }
                                            else if (useCount > 1)
                                            {
                                                break;
                                            }
                                            rep++;
                                        }
                                        // The "already at max" dialog appears only when no pass
                                        // succeeded; a partial success shows no dialog here.
                                        if (useCnt == 0)
                                        {
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "すでに最大値なので使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Already at max!");
                                            }
                                        }
                                    }
                                    else if (effect <= KEY_DIR_SC_DN)
                                    {
                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                        {
                                            rep = 0;
                                            while (rep < useCount)
                                            {
                                                hitCnt = 0;
                                                maxVal = (short)(app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] + app.scr_hensu[730 + chr]);
                                                if (app.scr_hensu[410 + chr] < maxVal)
                                                {
                                                    addNum = gameSystem.item_heal_mp_add_tbl[effect - 9];
                                                    // The addition is done on the short slot first and
                                                    // clamped afterwards, so the cap check relies on the
                                                    // sum staying within the slot's range.
                                                    app.scr_hensu[410 + chr] += addNum;
                                                    if (app.scr_hensu[410 + chr] > maxVal)
                                                    {
                                                        app.scr_hensu[410 + chr] = (short)maxVal;
                                                    }
                                                    app.cptDrw |= 2;
                                                    if (sndDone == 0)
                                                    {
                                                        this.snd_req_sub(app, KEY_DIR_2, 1);
                                                        sndDone = 1;
                                                    }
                                                    sndPlayed = 1;
                                                    hitCnt++;
                                                }
                                                else
                                                {
                                                    useOk = 0;
                                                }
                                                if (hitCnt != 0)
                                                {
                                                    useCnt++;
                                                }
                                                else if (useCount > 1)
                                                {
                                                    break;
                                                }
                                                rep++;
                                            }
                                            if (useCnt == 0)
                                            {
                                                app.dialogFlg = 2;
                                                if (gameSystem.japan)
                                                {
                                                    this.dialog(app, "すでに最大値なので使用できません！");
                                                }
                                                else
                                                {
                                                    this.dialog(app, "Already at max!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect <= KEY_DIR_5)
                                    {
                                        if (effect >= KEY_DIR_4)
                                        {
                                            targetMax = app.player_max;
                                        }
                                        rep = 0;
                                        while (rep < useCount)
                                        {
                                            hitCnt = 0;
                                            idx = 0;
                                            while (idx < targetMax)
                                            {
                                                if (targetMax > 1)
                                                {
                                                    slot = idx;
                                                }
                                                else
                                                {
                                                    slot = app.selUse;
                                                }
                                                chr = app.scr_hensu[269 + slot];
                                                if (chr >= 0)
                                                {
                                                    if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                                    {
                                                        // For each living member useOk starts at 2 and drops
                                                        // by one for each of HP and MP already full. A
                                                        // member therefore counts as helped when either
                                                        // value rises. If both are full, useOk is left at 0
                                                        // for that member.
                                                        useOk = 2;
                                                        maxVal = this.chr_para_get(app, chr, 8);
                                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) < maxVal)
                                                        {
                                                            addVal = gameSystem.item_heal_hmp_add_tbl[0][effect - 14];
                                                            this.sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, addVal);
                                                            if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > maxVal)
                                                            {
                                                                this.sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, maxVal);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            useOk--;
                                                        }
                                                        maxVal = (short)(app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] + app.scr_hensu[730 + chr]);
                                                        if (app.scr_hensu[410 + chr] < maxVal)
                                                        {
                                                            addNum = (short)gameSystem.item_heal_hmp_add_tbl[1][effect - 14];
                                                            app.scr_hensu[410 + chr] += addNum;
                                                            if (app.scr_hensu[410 + chr] > maxVal)
                                                            {
                                                                app.scr_hensu[410 + chr] = (short)maxVal;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            useOk--;
                                                        }
                                                        // Resets useOk to a plain 1 after a success, so the
                                                        // consumption check sees a simple flag.
                                                        if (useOk != 0)
                                                        {
                                                            useOk = 1;
                                                            app.cptDrw |= 2;
                                                            if (sndDone == 0)
                                                            {
                                                                this.snd_req_sub(app, KEY_DIR_2, 1);
                                                                sndDone = 1;
                                                            }
                                                            sndPlayed = 1;
                                                            hitCnt++;
                                                        }
                                                    }
                                                }
                                                idx++;
                                            }
                                            if (hitCnt != 0)
                                            {
                                                useCnt++;
                                            }
                                            else if (useCount > 1)
                                            {
                                                break;
                                            }
                                            rep++;
                                        }
                                        if (useCnt == 0)
                                        {
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "すでに最大値なので使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Already at max!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_7)
                                    {
                                        // Single-status cure on the status word
                                        // scr_hensu[864+chr]. It tests SYS_KEY_BUTTON_OFF and
                                        // clears the bit with value 512 (mask -513). Without that
                                        // status the item is refused with "Cannot use".
                                        if ((app.scr_hensu[864 + chr] & SYS_KEY_BUTTON_OFF) != 0)
                                        {
                                            app.scr_hensu[864 + chr] &= -513;
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_8)
                                    {
                                        // Same pattern, testing SYS_KEY_BUTTON_MOVE_END and
                                        // clearing the bit with value 1024 (mask -1025).
                                        if ((app.scr_hensu[864 + chr] & SYS_KEY_BUTTON_MOVE_END) != 0)
                                        {
                                            app.scr_hensu[864 + chr] &= -1025;
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_6)
                                    {
                                        // Broad cure: any bit of mask 40448 lets the item work,
                                        // after which the status word is ANDed with keepBits. On
                                        // success the dialog reports the cure and adds a used-up
                                        // line when one unit or fewer remained before consumption.
                                        if ((app.scr_hensu[864 + chr] & 40448) != 0)
                                        {
                                            int keepBits = 16384;
                                            app.scr_hensu[864 + chr] &= (short)keepBits;
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                // The count is read before item_chk runs, so 1 still
                                                // means this was the last unit.
                                                if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                {
                                                    app.diaSubStr = string.Format("{0}を使い切りました｡", gameSystem.item_nam_tbl[(int)app.use_item_num]);
                                                }
                                                this.dialog(app, "状態異常が回復しました。");
                                            }
                                            else
                                            {
                                                if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                {
                                                    app.diaSubStr = string.Format("{0} used up.", gameSystem.e_item_nam_tbl[(int)app.use_item_num]);
                                                }
                                                this.dialog(app, "Abnormal status cured!");
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_MAX)
                                    {
                                        // Same as the broad cure above, but the mask 24576 keeps
                                        // only the bits with values 8192 and 16384 and clears
                                        // every other status bit.
                                        if ((app.scr_hensu[864 + chr] & 40448) != 0)
                                        {
                                            app.scr_hensu[864 + chr] &= 24576;
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                {
                                                    app.diaSubStr = string.Format("{0}を使い切りました｡", gameSystem.item_nam_tbl[(int)app.use_item_num]);
                                                }
                                                this.dialog(app, "状態異常が回復しました。");
                                            }
                                            else
                                            {
                                                if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                {
                                                    app.diaSubStr = string.Format("{0} used up.", gameSystem.e_item_nam_tbl[(int)app.use_item_num]);
                                                }
                                                this.dialog(app, "Abnormal status cured!");
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == 72)
                                    {
                                        // Effect 72 clears only the bit with value 8192 and is
                                        // refused when that bit is already clear.
                                        if ((app.scr_hensu[864 + chr] & 8192) != 0)
                                        {
                                            app.scr_hensu[864 + chr] &= -8193;
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == 61)
                                    {
                                        // Effect 61 works on a living member and toggles bit
                                        // 16384. A clear bit is set. A set bit is cleared only
                                        // when fly_down_chk allows it for the index
                                        // btl_narabi_idx_get returns for chr. Either change resets
                                        // scr_hensu[1029+chr] to 0. A set bit that fly_down_chk
                                        // rejects gives "No effect", and zero HP gives "Cannot
                                        // use".
                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                        {
                                            if ((app.scr_hensu[864 + chr] & 16384) == 0)
                                            {
                                                app.scr_hensu[864 + chr] |= 16384;
                                                app.scr_hensu[1029 + chr] = 0;
                                                app.cptDrw |= 2;
                                                this.snd_req_sub(app, KEY_DIR_16, 1);
                                            }
                                            else if (this.fly_down_chk(app, this.btl_narabi_idx_get(app, chr)) != 0)
                                            {
                                                app.scr_hensu[864 + chr] &= -16385;
                                                app.scr_hensu[1029 + chr] = 0;
                                                app.cptDrw |= 2;
                                                this.snd_req_sub(app, KEY_DIR_16, 1);
                                            }
                                            else
                                            {
                                                useOk = 0;
                                                app.dialogFlg = 2;
                                                if (gameSystem.japan)
                                                {
                                                    this.dialog(app, "効果がありませんでした!");
                                                }
                                                else
                                                {
                                                    this.dialog(app, "No effect!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません!");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_24)
                                    {
                                        // Effect KEY_DIR_24 leaves the menu at once.
                                        // scr_hensu[1094] becomes 200 times cel_move_cnt with 1095
                                        // cleared, scr_hensu[3] takes KEY_DIR_23 with [0] set to
                                        // 1, and every menu layer is killed. useOk stays 1, so the
                                        // item is still consumed. Because mnuFlg is now 0, the
                                        // close-out wait never starts.
                                        app.scr_hensu[1095] = 0;
                                        app.scr_hensu[1094] = 200;
                                        app.scr_hensu[1094] *= gameSystem.cel_move_cnt;
                                        this.snd_req_sub(app, KEY_DIR_16, 1);
                                        sndPlayed = 1;
                                        app.scr_hensu[3] = KEY_DIR_23;
                                        app.scr_hensu[0] = 1;
                                        app.map_rewrite_flg = 1;
                                        app.mnuFlg = 0;
                                        app.scr_hensu[7] = 0;
                                        app.sftKeyChg = 0;
                                        app.sftKeyChg2 = 0;
                                        app.not_flip_cnt = 2;
                                        app.encount_off_mode = 0;
                                        kill_menu_ret_all(app);
                                        this.menu_bup_img_delete(app);
                                        shared_data.key_spr_not_draw = 0;
                                    }
                                    else if ((effect >= KEY_DIR_17 && effect < KEY_DIR_24) || effect == 71)
                                    {
                                        // Stat-raising items, allowed only for a member with HP
                                        // above zero. Effect KEY_DIR_17 caps at 99999 and the
                                        // others at 9999. KEY_DIR_23 and 71 raise a group of
                                        // stats; the rest raise the single stat at index effect -
                                        // KEY_DIR_17.
                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                        {
                                            maxVal = 9999;
                                            if (effect == KEY_DIR_17)
                                            {
                                                maxVal = 99999;
                                            }
                                            else if (effect == KEY_DIR_18)
                                            {
                                                maxVal = 9999;
                                            }
                                            maxedCnt = 0;
                                            // Group raises: KEY_DIR_23 adds 5 to each of stats 2
                                            // to 5, and 71 adds 10 to stats 0 and 1 with caps
                                            // 99999 and 9999. totalAdd grows by the per-stat
                                            // amount for each successful pass, so three passes of
                                            // KEY_DIR_23 report 15.
                                            if (effect == KEY_DIR_23 || effect == 71)
                                            {
                                                int totalAdd = 0;
                                                int canAdd = 0;
                                                addNum = 5;
                                                rep = 0;
                                                while (rep < useCount)
                                                {
                                                    hitCnt = 0;
                                                    if (effect == KEY_DIR_23)
                                                    {
                                                        canAdd = 0;
                                                        idx = 0;
                                                        while (idx < 4)
                                                        {
                                                            // A pass runs only if at least one stat is below the
                                                            // cap in both get_stat modes 0 and 2. It then raises
                                                            // every stat whose mode-2 value is still below the
                                                            // cap. maxedCnt counts stats whose mode-2 value has
                                                            // reached the cap.
                                                            if (this.get_stat(app, chr, 2 + idx, 0) < maxVal && this.get_stat(app, chr, 2 + idx, 2) < maxVal)
                                                            {
                                                                canAdd = 1;
                                                            }
                                                            else if (this.get_stat(app, chr, 2 + idx, 2) >= maxVal)
                                                            {
                                                                maxedCnt++;
                                                            }
                                                            idx++;
                                                        }
                                                        if (canAdd != 0)
                                                        {
                                                            idx = 0;
                                                            while (idx < 4)
                                                            {
                                                                nowVal = this.get_stat(app, chr, 2 + idx, 2);
                                                                if (nowVal < maxVal)
                                                                {
                                                                    this.stat_add_set(app, chr, 2 + idx, addNum, 1);
                                                                    hitCnt++;
                                                                }
                                                                idx++;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // addNum becomes 10 here so totalAdd reflects effect
                                                        // 71's larger step rather than the initial 5.
                                                        addNum = 10;
                                                        canAdd = 0;
                                                        if (this.get_stat(app, chr, 0, 0) < 99999 && this.get_stat(app, chr, 0, 2) < 99999)
                                                        {
                                                            canAdd = 1;
                                                        }
                                                        else if (this.get_stat(app, chr, 0, 2) >= 99999)
                                                        {
                                                            maxedCnt++;
                                                        }
                                                        if (this.get_stat(app, chr, 1, 0) < 9999 && this.get_stat(app, chr, 1, 2) < 9999)
                                                        {
                                                            canAdd = 1;
                                                        }
                                                        else if (this.get_stat(app, chr, 1, 2) >= 9999)
                                                        {
                                                            maxedCnt++;
                                                        }
                                                        if (canAdd != 0)
                                                        {
                                                            if (this.get_stat(app, chr, 0, 2) < 99999)
                                                            {
                                                                this.stat_add_set(app, chr, 0, 10, 1);
                                                                hitCnt++;
                                                            }
                                                            if (this.get_stat(app, chr, 1, 2) < 9999)
                                                            {
                                                                this.stat_add_set(app, chr, 1, 10, 1);
                                                                hitCnt++;
                                                            }
                                                        }
                                                    }
                                                    if (hitCnt != 0)
                                                    {
                                                        useCnt++;
                                                        totalAdd += addNum;
                                                    }
                                                    else if (useCount > 1)
                                                    {
                                                        break;
                                                    }
                                                    rep++;
                                                }
                                                // The dialog is always shown for group raises,
                                                // either as a refusal or as the amount gained.
                                                app.dialogFlg = 2;
                                                if (useCnt == 0)
                                                {
                                                    useOk = 0;
                                                    if (gameSystem.japan)
                                                    {
                                                        // When no pass succeeds, the short "already at max"
                                                        // text appears if fewer stats than the group size (4
                                                        // or 2) were counted as capped. When all were
                                                        // capped, the group is named and diaSubStr carries
                                                        // the "cannot use" text.
                                                        if ((effect == KEY_DIR_23 && maxedCnt < 4) || (effect == 71 && maxedCnt < 2))
                                                        {
                                                            this.dialog(app, "すでに最大値なので使用できません！");
                                                        }
                                                        else
                                                        {
                                                            app.diaSubStr = "使用できません！";
                                                            if (effect == KEY_DIR_23)
                                                            {
                                                                this.dialog(app, "全ステータスの基本値が最大値なので");
                                                            }
                                                            else
                                                            {
                                                                this.dialog(app, "ＨＰ、ＭＰの基本値が最大値なので");
                                                            }
                                                        }
                                                    }
                                                    else if ((effect == KEY_DIR_23 && maxedCnt < 4) || (effect == 71 && maxedCnt < 2))
                                                    {
                                                        this.dialog(app, "Already at max!");
                                                    }
                                                    else
                                                    {
                                                        app.diaSubStr = "Cannot use!";
                                                        if (effect == KEY_DIR_23)
                                                        {
                                                            this.dialog(app, "All base parameters are at max.");
                                                        }
                                                        else
                                                        {
                                                            this.dialog(app, "HP, MP & base parameters are at max.");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    this.snd_req_sub(app, KEY_DIR_16, 1);
                                                    sndPlayed = 1;
                                                    app.cptDrw |= 2;
                                                    if (gameSystem.japan)
                                                    {
                                                        if (effect == KEY_DIR_23)
                                                        {
                                                            // get_str_large_num formats totalAdd for the
                                                            // message; the used-up note checks for one unit or
                                                            // fewer before consumption.
                                                            message = string.Format("ＳＴＲ、ＶＩＴ、ＩＮＴ、ＳＰＤが{0}増加しました。", this.get_str_large_num(app, totalAdd, 1));
                                                        }
                                                        else
                                                        {
                                                            message = string.Format("ＨＰ、ＭＰが{0}増加しました。", this.get_str_large_num(app, totalAdd, 1));
                                                        }
                                                        if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                        {
                                                            app.diaSubStr = string.Format("{0}を使い切りました｡", gameSystem.item_nam_tbl[(int)app.use_item_num]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (effect == KEY_DIR_23)
                                                        {
                                                            message = string.Format("STR , VIT, INT & SPD increased by {0}!", this.get_str_large_num(app, totalAdd, 1));
                                                        }
                                                        else
                                                        {
                                                            message = string.Format("HP & MP increased by {0}!", this.get_str_large_num(app, totalAdd, 1));
                                                        }
                                                        if (this.get_have_item_num(app, app.use_item_num, 0) <= 1)
                                                        {
                                                            app.diaSubStr = string.Format("{0} used up.", gameSystem.e_item_nam_tbl[(int)app.use_item_num]);
                                                        }
                                                    }
                                                    this.dialog(app, message);
                                                }
                                            }
                                            else
                                            {
                                                // Single-stat raise. The name arrays are indexed by
                                                // effect - KEY_DIR_17 in the same order as the stat
                                                // indices, so that offset must stay below six.
                                                string[] statNames = new string[] { "最大ＨＰ", "最大ＭＰ", "ＳＴＲ", "ＶＩＴ", "ＩＮＴ", "ＳＰＤ" };
                                                string[] eStatNames = new string[] { "Max HP", "Max MP", "STR", "VIT", "INT", "SPD" };
                                                int statAdd = 0;
                                                rep = 0;
                                                while (rep < useCount)
                                                {
                                                    hitCnt = 0;
                                                    baseVal = this.get_stat(app, chr, 0 + effect - KEY_DIR_17, 0);
                                                    nowVal = this.get_stat(app, chr, 0 + effect - KEY_DIR_17, 2);
                                                    // Each pass needs both the mode-0 and mode-2 values
                                                    // below the cap. It then adds a random amount from
                                                    // srnd: 1 to 3 by default, 10 to 14 for KEY_DIR_17,
                                                    // and 5 to 8 for KEY_DIR_18. statAdd sums what was
                                                    // actually added across passes.
                                                    if (baseVal < maxVal && nowVal < maxVal)
                                                    {
                                                        addNum = (short)(this.srnd(app) % 3 + 1);
                                                        if (effect == KEY_DIR_17)
                                                        {
                                                            addNum = (short)(this.srnd(app) % 5 + 10);
                                                        }
                                                        else if (effect == KEY_DIR_18)
                                                        {
                                                            addNum = (short)(this.srnd(app) % 4 + 5);
                                                        }
                                                        this.stat_add_set(app, chr, effect - KEY_DIR_17, addNum, 1);
                                                        app.cptDrw |= 2;
                                                        if (sndDone == 0)
                                                        {
                                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                                            sndDone = 1;
                                                        }
                                                        sndPlayed = 1;
                                                        hitCnt++;
                                                        statAdd += addNum;
                                                    }
                                                    else
                                                    {
                                                        useOk = 0;
                                                        // maxedCnt becomes 1 only when the mode-0 value is
                                                        // under the cap while the mode-2 value is at or
                                                        // above it. When no pass succeeds, 0 selects the
                                                        // short message and 1 the message naming the stat.
                                                        if (baseVal < maxVal && nowVal >= maxVal)
                                                        {
                                                            maxedCnt = 1;
                                                        }
                                                    }
                                                    if (hitCnt != 0)
                                                    {
                                                        useCnt++;
                                                    }
                                                    else if (useCount > 1)
                                                    {
                                                        break;
                                                    }
                                                    rep++;
                                                }
                                                app.dialogFlg = 2;
                                                if (useCnt == 0)
                                                {
                                                    if (gameSystem.japan)
                                                    {
                                                        if (maxedCnt == 0)
                                                        {
                                                            this.dialog(app, "すでに最大値なので使用できません！");
                                                        }
                                                        else
                                                        {
                                                            app.diaSubStr = "使用できません！";
                                                            this.dialog(app, string.Format("{0}の基本値が最大値なので", statNames[effect - KEY_DIR_17]));
                                                        }
                                                    }
                                                    else if (maxedCnt == 0)
                                                    {
                                                        this.dialog(app, "Already at max!");
                                                    }
                                                    else
                                                    {
                                                        app.diaSubStr = "Cannot use!";
                                                        this.dialog(app, string.Format("The {0} base parameter is at the maximum.", eStatNames[effect - KEY_DIR_17]));
                                                    }
                                                }
                                                else
                                                {
                                                    if (gameSystem.japan)
                                                    {
                                                        message = string.Format("{0}が{1}増加しました。", statNames[effect - KEY_DIR_17], this.get_str_large_num(app, statAdd, 1));
                                                        // This used-up note subtracts the passes actually
                                                        // used. Holding 3 and succeeding 3 times leaves 0
                                                        // and shows the note; holding 5 leaves 2 and shows
                                                        // nothing.
                                                        if (this.get_have_item_num(app, app.use_item_num, 0) - useCnt <= 0)
                                                        {
                                                            app.diaSubStr = string.Format("{0}を使い切りました｡", gameSystem.item_nam_tbl[(int)app.use_item_num]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        message = string.Format("{0} increased by {1}!", eStatNames[effect - KEY_DIR_17], this.get_str_large_num(app, statAdd, 1));
                                                        if (this.get_have_item_num(app, app.use_item_num, 0) - useCnt <= 0)
                                                        {
                                                            app.diaSubStr = string.Format("{0} used up.", gameSystem.e_item_nam_tbl[(int)app.use_item_num]);
                                                        }
                                                    }
                                                    this.dialog(app, message);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_26)
                                    {
                                        // Effect KEY_DIR_26 leaves the menu like KEY_DIR_24 but
                                        // sets scr_hensu[3] to KEY_DIR_19 and keeps the current
                                        // encount_off_mode.
                                        app.scr_hensu[3] = KEY_DIR_19;
                                        app.scr_hensu[0] = 1;
                                        app.map_rewrite_flg = 1;
                                        app.mnuFlg = 0;
                                        app.scr_hensu[7] = 0;
                                        app.sftKeyChg = 0;
                                        app.sftKeyChg2 = 0;
                                        app.not_flip_cnt = 2;
                                        // The current map index is scr_hensu[260]. When its
                                        // map_escape_tbl entry starts with a negative value, the
                                        // item is kept (useOk 0) and scr_hensu[264] becomes 2 if
                                        // it was 0. Any nonzero scr_hensu[264] also keeps the
                                        // item. Only when it is 0 are ply_atr_now_eve and
                                        // bk_talk_id reset to -1.
                                        if (gameSystem.map_escape_tbl[(int)app.scr_hensu[260]][0] < 0)
                                        {
                                            if (app.scr_hensu[264] == 0)
                                            {
                                                app.scr_hensu[264] = 2;
                                            }
                                            useOk = 0;
                                        }
                                        app.item_use_mode = 0;
                                        if (app.scr_hensu[264] == 0)
                                        {
                                            app.ply_atr_now_eve = -1;
                                            app.bk_talk_id = -1;
                                        }
                                        else
                                        {
                                            useOk = 0;
                                        }
                                        kill_menu_ret_all(app);
                                        this.menu_bup_img_delete(app);
                                        shared_data.key_spr_not_draw = 0;
                                    }
                                    else if (effect == 65)
                                    {
                                        // Effect 65 only checks that scr_hensu[800+chr] is above
                                        // zero, then plays the sound and lets the common path
                                        // consume the item. At zero the item is refused with the
                                        // "cannot be lowered" text.
                                        if (app.scr_hensu[800 + chr] > 0)
                                        {
                                            app.cptDrw |= 2;
                                            this.snd_req_sub(app, KEY_DIR_16, 1);
                                            sndPlayed = 1;
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "これ以上下げられません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot be lowered any further!");
                                            }
                                        }
                                    }
                                    else if (effect >= 66 && effect <= 69)
                                    {
                                        // Effects 66 to 69 raise scr_hensu[800+chr] by
                                        // item_skill_gage_add_tbl[effect - 66] per pass, capped at
                                        // scr_hensu[792+chr], with the same early-stop loop as the
                                        // HP items. With cap 100, value 90 and add 25, the sum 115
                                        // is clamped to 100 and a second pass breaks.
                                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                                        {
                                            rep = 0;
                                            while (rep < useCount)
                                            {
                                                hitCnt = 0;
                                                maxVal = app.scr_hensu[792 + chr];
                                                if (app.scr_hensu[800 + chr] < maxVal)
                                                {
                                                    addNum = gameSystem.item_skill_gage_add_tbl[effect - 66];
                                                    app.scr_hensu[800 + chr] += addNum;
                                                    if (app.scr_hensu[800 + chr] > maxVal)
                                                    {
                                                        app.scr_hensu[800 + chr] = (short)maxVal;
                                                    }
                                                    app.cptDrw |= 2;
                                                    if (sndDone == 0)
                                                    {
                                                        this.snd_req_sub(app, KEY_DIR_2, 1);
                                                        sndDone = 1;
                                                    }
                                                    sndPlayed = 1;
                                                    hitCnt++;
                                                }
                                                else
                                                {
                                                    useOk = 0;
                                                }
                                                if (hitCnt != 0)
                                                {
                                                    useCnt++;
                                                }
                                                else if (useCount > 1)
                                                {
                                                    break;
                                                }
                                                rep++;
                                            }
                                            if (useCnt == 0)
                                            {
                                                app.dialogFlg = 2;
                                                if (gameSystem.japan)
                                                {
                                                    this.dialog(app, "すでに最大値なので使用できません！");
                                                }
                                                else
                                                {
                                                    this.dialog(app, "Already at max!");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use!");
                                            }
                                        }
                                    }
                                    else if (effect == KEY_DIR_27)
                                    {
                                        // Effect KEY_DIR_27 reports chests on the current map.
                                        // map_item_max_get gives the total for map scr_hensu[260].
                                        // A result code goes to scr_hensu[1093]: 10 when the map
                                        // has none, KEY_DIR_16 with the remaining count in
                                        // code_put_work[0], or KEY_DIR_6 when none remain.
                                        int openCnt = 0;
                                        boxMax = this.map_item_max_get(app, app.scr_hensu[260]);
                                        if (boxMax == 0)
                                        {
                                            app.scr_hensu[1093] = 10;
                                        }
                                        else
                                        {
                                            boxBits = this.tbx_bit_data_get(app, app.scr_hensu[299]);
                                            idx = 0;
                                            // Counts entries of tbox_map_idx_tbl that belong to
                                            // this map and whose bit at the same position is set
                                            // in the tbx_bit_data_get field. Positions run up to
                                            // KEY_DIR_18, and the shift is on an int, so only
                                            // positions below 32 map to distinct bits.
                                            while (idx < KEY_DIR_18)
                                            {
                                                if (app.tbox_map_idx_tbl[idx] == app.scr_hensu[260] && (boxBits & 1 << idx) != 0)
                                                {
                                                    openCnt++;
                                                }
                                                idx++;
                                            }
                                            // With a total of 5 and 2 set bits, 3 is stored and
                                            // the dialog reports 3 unopened chests.
                                            if (boxMax - openCnt > 0)
                                            {
                                                app.code_put_work[0] = boxMax - openCnt;
                                                app.scr_hensu[1093] = KEY_DIR_16;
                                            }
                                            else
                                            {
                                                app.scr_hensu[1093] = KEY_DIR_6;
                                            }
                                        }
                                        app.dialogFlg = 2;
                                        // msgType 0 is the default text, used for the no-chest
                                        // code; KEY_DIR_6 and KEY_DIR_16 select texts 3 and 4. The
                                        // item is consumed unless the code equals KEY_DIR_26.
                                        int msgType = 0;
                                        if (app.scr_hensu[1093] == KEY_DIR_26)
                                        {
                                            useOk = 0;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "ここでは使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use here!");
                                            }
                                        }
                                        else
                                        {
                                            if (app.scr_hensu[1093] == KEY_DIR_6)
                                            {
                                                msgType = 3;
                                            }
                                            else if (app.scr_hensu[1093] == KEY_DIR_16)
                                            {
                                                msgType = 4;
                                            }
                                            if (gameSystem.japan)
                                            {
                                                if (msgType == 0)
                                                {
                                                    this.dialog(app, "ここには､宝箱はありません･･");
                                                }
                                                else if (msgType == 3)
                                                {
                                                    this.dialog(app, "ここの宝箱は全て収集済みです！");
                                                }
                                                else if (msgType == 4)
                                                {
                                                    this.dialog(app, string.Format("ここには､開けていない宝箱が{0}個あります！", app.code_put_work[0]));
                                                }
                                            }
                                            else if (msgType == 0)
                                            {
                                                this.dialog(app, "There are no treasure chests in the area...");
                                            }
                                            else if (msgType == 3)
                                            {
                                                this.dialog(app, "All treasure chests in the area have been opened!");
                                            }
                                            else if (msgType == 4)
                                            {
                                                this.dialog(app, string.Format("There are {0} unopened treasure chests in the area!", app.code_put_work[0]));
                                            }
                                        }
                                    }
                                    else if (effect == 70)
                                    {
                                        // Effect 70 starts a second stage instead of changing
                                        // anything now. noWait blocks the close-out wait, and
                                        // character 0 is refused. Otherwise genFlg, genCnt and
                                        // selEqu = 10 start the count handled in the genFlg branch
                                        // above.
                                        noWait = 1;
                                        if (chr == 0)
                                        {
                                            useOk = 0;
                                            app.dialogFlg = 2;
                                            if (gameSystem.japan)
                                            {
                                                this.dialog(app, "主人公には使用できません！");
                                            }
                                            else
                                            {
                                                this.dialog(app, "Cannot use on main character!");
                                            }
                                        }
                                        else
                                        {
                                            app.selEqu = 10;
                                            app.selOpt = 0;
                                            app.selOptSta = 0;
                                            app.genFlg = (sbyte)chr;
                                            app.genCnt = 0;
                                            idx = 0;
                                            // selOpt is read from the row of pre_item_para_chg_tbl
                                            // whose column 0 equals the item id, in the column
                                            // matching the character number, and selOptSta keeps
                                            // that row. With no matching row both stay 0, so the
                                            // count finishes at once with no change.
                                            while (idx < gameSystem.pre_item_para_chg_tbl.GetLength(0))
                                            {
                                                if (gameSystem.pre_item_para_chg_tbl[idx, 0] == app.have_item_list[app.itemIdx])
                                                {
                                                    app.selOpt = gameSystem.pre_item_para_chg_tbl[idx, chr];
                                                    app.selOptSta = idx;
                                                    break;
                                                }
                                                idx++;
                                            }
                                        }
                                    }
                                    else if (effect == 62)
                                    {
                                        // Effect 62 leaves the menu like KEY_DIR_24. It stores 200
                                        // times cel_move_cnt in scr_hensu[1096] instead of 1094,
                                        // sets scr_hensu[3] to KEY_DIR_28 and keeps the current
                                        // encount_off_mode.
                                        app.scr_hensu[1095] = 0;
                                        app.scr_hensu[1096] = 200;
                                        app.scr_hensu[1096] *= gameSystem.cel_move_cnt;
                                        this.snd_req_sub(app, KEY_DIR_16, 1);
                                        sndPlayed = 1;
                                        app.scr_hensu[3] = KEY_DIR_28;
                                        app.scr_hensu[0] = 1;
                                        app.map_rewrite_flg = 1;
                                        app.mnuFlg = 0;
                                        app.scr_hensu[7] = 0;
                                        app.sftKeyChg = 0;
                                        app.sftKeyChg2 = 0;
                                        app.not_flip_cnt = 2;
                                        kill_menu_ret_all(app);
                                        this.menu_bup_img_delete(app);
                                        shared_data.key_spr_not_draw = 0;
                                    }
                                }
                                else
                                {
                                    useOk = 0;
                                    app.dialogFlg = 2;
                                    if (gameSystem.japan)
                                    {
                                        this.dialog(app, "使用できません！");
                                    }
                                    else
                                    {
                                        this.dialog(app, "Cannot use!");
                                    }
                                }
                            }
                            else if (app.selUse != 0)
                            {
                                // In mode 4 no effect is applied; any slot but 0 marks the use as
                                // refused, while slot 0 leaves useOk at 1.
                                useOk = 0;
                            }
                            // Exactly one sound per confirm: KEY_DIR_8 plays only when no effect
                            // played its success sound.
                            if (sndPlayed == 0)
                            {
                                this.snd_req_sub(app, KEY_DIR_8, 1);
                            }
                            // The item is consumed when the effect was not refused, or when any
                            // member or pass succeeded. Attribute bit KEY_DIR_18 blocks
                            // consumption unless USER_KEY_BUTTON_MAX is also set; in that case
                            // "Cannot discard" is shown instead.
                            if (useOk != 0 || hitCnt > 0 || useCnt > 0)
                            {
                                if ((itemAttr & KEY_DIR_18) == 0 || (itemAttr & USER_KEY_BUTTON_MAX) != 0)
                                {
                                    // item_chk_cnt carries the number of successful passes to
                                    // item_chk, and is set only when that number is positive.
                                    if (useCnt > 0)
                                    {
                                        app.item_chk_cnt = useCnt;
                                    }
                                    this.item_chk(app, app.have_item_list[app.itemIdx], 0);
                                    this.item_reset(app, 4, 2, 1);
                                    // After the last unit is gone, the close-out wait starts only
                                    // while a menu is still open, no dialog is showing and the
                                    // effect did not set noWait. sftKeyChg2 is reset in every such
                                    // case.
                                    if (this.get_have_item_num(app, app.use_item_num, 0) == 0)
                                    {
                                        if (noWait == 0 && app.mnuFlg != 0 && app.dialogFlg == 0)
                                        {
                                            app.use_item_wait_cnt = KEY_DIR_6;
                                        }
                                        app.sftKeyChg2 = 0;
                                    }
                                }
                                else
                                {
                                    app.dialogFlg = 2;
                                    if (gameSystem.japan)
                                    {
                                        this.dialog(app, "捨てられません！");
                                    }
                                    else
                                    {
                                        this.dialog(app, "Cannot discard!");
                                    }
                                }
                            }
                            // Whenever a dialog is showing, not_flip_cnt is set to 1.
                            if (app.dialogFlg != 0)
                            {
                                app.not_flip_cnt = 1;
                            }
                        }
                    }
                    // No use happened. Shortcut values 2 and 3 set max_use_mode to 0 or 1 and keep
                    // targeting open. With max_use_flg 2 and no cancel bit, a select press does
                    // nothing. Every other case backs out of targeting.
                    if (!itemUsed)
                    {
                        if (keyAct >= 2 || (app.max_use_flg == 2 && (app.joyTrg & _KEY_DIR_SOFT1) == 0L))
                        {
                            if (keyAct == 2)
                            {
                                this.snd_req_sub(app, KEY_DIR_8, 1);
                                app.max_use_mode = 0;
                            }
                            else if (keyAct == 3)
                            {
                                this.snd_req_sub(app, KEY_DIR_8, 1);
                                app.max_use_mode = 1;
                            }
                        }
                        else
                        {
                            this.snd_req_sub(app, KEY_DIR_8, 1);
                            app.use_item_num = -1;
                            app.use_item_chr = -1;
                            app.item_use_mode = 0;
                            // Clears bit 128 when bit 268435456 is not set; otherwise it clears
                            // only 268435456, leaving bit 128 so the item list stays active
                            // underneath.
                            if ((app.mnuFlg & 268435456) == 0)
                            {
                                app.mnuFlg &= -129;
                                app.sftKeyChg2 = 0;
                            }
                            else
                            {
                                app.mnuFlg &= -268435457;
                            }
                            this.efe_all_reset(0, 0);
                            this.sel_ctrl_init(app, 1, app.selGrp, 5);
                            app.sub_cock_draw_cancel_flg = 0;
                        }
                    }
                    if (noRedraw == 0)
                    {
                        app.cptDrw |= 2;
                    }
                }
                else if (app.max_use_flg == 2 && (app.joyTrg & 192L) != 0L)
                {
                    this.snd_req_sub(app, KEY_DIR_7, 1);
                    app.max_use_mode = (sbyte)(app.max_use_mode + 1 & 1);
                }
                else
                {
                    // The cursor moves through sel_ctrl unless max_use_flg is 2.
                    idx = app.selUse;
                    if (app.max_use_flg != 2)
                    {
                        app.selUse = this.sel_ctrl(app);
                    }
                    // If the cursor did not move, max_use_flg is at least 1 and a key in mask 9 is
                    // pressed, ~flag & 3 swaps the flag between 1 and 2: ~1 & 3 is 2 and ~2 & 3 is
                    // 1.
                    if (idx == app.selUse && app.max_use_flg >= 1 && (app.joyTrg & 9L) != 0L)
                    {
                        this.snd_req_sub(app, KEY_DIR_7, 1);
                        app.max_use_flg = (sbyte)(~app.max_use_flg & 3);
                    }
                }
            }
        }
        else if ((app.mnuFlg & 8192) != 0)
        {
            if (app.use_item_wait_cnt != 0)
            {
                if (app.use_item_wait_cnt > KEY_DIR_1)
                {
                    app.use_item_wait_cnt--;
                }
                if (app.use_item_wait_cnt <= KEY_DIR_1 && (app.joyTrg & 34048L) != 0L)
                {
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    else
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    app.use_item_wait_cnt = 0;
                    app.use_item_chr = -1;
                    app.use_item_num = -1;
                    app.item_use_mode = 0;
                    app.mnuFlg &= -8193;
                    this.efe_all_reset(0, 0);
                    // The skill list is rebuilt with use_zoku_max entries. Outside selMnu 2,
                    // control also returns to character selection and sub-drawing is re-enabled.
                    this.sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
                    if (app.selMnu != 2)
                    {
                        app.show_chr_sel = 1;
                        app.sub_cock_draw_cancel_flg = 0;
                    }
                }
            }
            else
            {
                // Touch keys in mask 1032192 pick a target slot and confirm it; only mode 5
                // rebuilds the selection around the new slot.
                keyAct = 0;
                if ((app.joyTrg & 1280L) == 0L && (app.joyTrg & 1032192L) != 0L)
                {
                    idx = this.get_sc_key_idx(app.joyTrg & 1032192L);
                    if (app.selUse != idx)
                    {
                        app.selUse = idx;
                        if (app.item_use_mode == 5)
                        {
                            this.sel_ctrl_sub_init(app, 1, app.selUse, app.player_max, 1, 1);
                            keyAct = 1;
                        }
                        else
                        {
                            keyAct = 1;
                        }
                    }
                    else
                    {
                        keyAct = 1;
                    }
                }
                if ((app.joyTrg & 1280L) != 0L || keyAct != 0)
                {
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || keyAct != 0)
                    {
                        // Mode 5 casts on the current target. Mode 6 needs a slot other than 0,
                        // because slot 0 is the back-out handled after this block.
                        if (app.item_use_mode == 5 || (app.selUse != 0 && app.item_use_mode == 6))
                        {
                            int spCost = 0;
                            int skillNo, skillType, effect1, effect2, healVal, endIdx, maxHp, hitCnt;
                            app.joy_wait = 3L;
                            // have_item_list holds skill numbers in this mode. skill_data_tbl
                            // column 0 goes to the SP cost, 2 is the type and 3 chooses single or
                            // party targeting. Column 7 is a percentage for effect 59, and 8 and 9
                            // are the two effect codes.
                            skillNo = app.have_item_list[app.itemIdx];
                            skillType = skill_data_tbl[skillNo][2];
                            effect1 = skill_data_tbl[skillNo][8];
                            effect2 = skill_data_tbl[skillNo][9];
                            // The SP cost and base heal are computed for use_item_chr.
                            // ace_shouhi_sp_get receives its btl_narabi_idx_get index, and
                            // heel_hp_damage_get receives the sum of its slots 498, 586 and 960
                            // with the same index.
                            spCost = this.ace_shouhi_sp_get(app, this.btl_narabi_idx_get(app, app.use_item_chr), skill_data_tbl[skillNo][0], skillNo);
                            healVal = this.heel_hp_damage_get(app, app.scr_hensu[498 + app.use_item_chr] + app.scr_hensu[586 + app.use_item_chr] + app.scr_hensu[960 + app.use_item_chr], skillNo, this.btl_narabi_idx_get(app, app.use_item_chr));
                            // Type 10 skills and the cure or effect 133 skills use the selected
                            // slot when column 3 is 0, or every party slot otherwise. Any other
                            // skill runs the loop once, on slot 0 only.
                            if (skillType == 10 || effect1 == KEY_DIR_6 || effect2 == KEY_DIR_6 || effect1 == 133 || effect2 == 133)
                            {
                                if (skill_data_tbl[skillNo][3] == 0)
                                {
                                    chr = app.selUse;
                                    endIdx = chr + 1;
                                }
                                else
                                {
                                    chr = 0;
                                    endIdx = app.player_max;
                                }
                            }
                            else
                            {
                                chr = 0;
                                endIdx = 1;
                            }
                            hitCnt = 0;
                            member = 0;
                            idx = chr;
                            while (idx < endIdx)
                            {
                                member = app.scr_hensu[269 + idx];
                                // Cures one of two single statuses per member: the MOVE_END-tested
                                // bit (1024) first, and the OFF-tested bit (512) only when the
                                // first was not set.
                                if (effect1 == KEY_DIR_6 || effect2 == KEY_DIR_6)
                                {
                                    if ((app.scr_hensu[864 + member] & SYS_KEY_BUTTON_MOVE_END) != 0)
                                    {
                                        app.scr_hensu[864 + member] &= -1025;
                                        hitCnt++;
                                    }
                                    else if ((app.scr_hensu[864 + member] & SYS_KEY_BUTTON_OFF) != 0)
                                    {
                                        app.scr_hensu[864 + member] &= -513;
                                        hitCnt++;
                                    }
                                }
                                else if (effect1 == KEY_DIR_5 || effect2 == KEY_DIR_5)
                                {
                                    // Broad cure: any bit in 48640 qualifies, and the AND with
                                    // 16384 keeps only that one bit.
                                    if ((app.scr_hensu[864 + member] & 48640) != 0)
                                    {
                                        app.scr_hensu[864 + member] &= 16384;
                                        hitCnt++;
                                    }
                                }
                                else if (effect1 == 133)
                                {
                                    // Effect 133 toggles bit 16384 as item effect 61 does, but
                                    // setting the bit stores 5 in scr_hensu[1029+member] instead
                                    // of 0.
                                    if ((app.scr_hensu[864 + member] & 16384) == 0)
                                    {
                                        app.scr_hensu[864 + member] |= 16384;
                                        app.scr_hensu[1029 + member] = 5;
                                        hitCnt++;
                                    }
                                    else if (this.fly_down_chk(app, this.btl_narabi_idx_get(app, member)) != 0)
                                    {
                                        app.scr_hensu[864 + member] &= -16385;
                                        app.scr_hensu[1029 + member] = 0;
                                        hitCnt++;
                                    }
                                }
                                else if (effect1 == 250 || effect2 == 250)
                                {
                                    // Effect 250 leaves the menu at once like item effect
                                    // KEY_DIR_24, but with encount_off_mode 1. It pays the SP
                                    // cost, adds 1 to counter 1101 and returns before the final
                                    // redraw lines, so this frame adds nothing to cptDrw.
                                    app.scr_hensu[1095] = 0;
                                    app.scr_hensu[1094] = 200;
                                    app.scr_hensu[1094] *= gameSystem.cel_move_cnt;
                                    this.snd_req_sub(app, KEY_DIR_16, 1);
                                    app.scr_hensu[3] = KEY_DIR_23;
                                    app.scr_hensu[0] = 1;
                                    app.map_rewrite_flg = 1;
                                    app.mnuFlg = 0;
                                    app.scr_hensu[7] = 0;
                                    app.sftKeyChg = 0;
                                    app.sftKeyChg2 = 0;
                                    app.not_flip_cnt = 2;
                                    app.encount_off_mode = 1;
                                    app.scr_hensu[410 + app.scr_hensu[269 + app.show_chr]] -= (short)spCost;
                                    this.Update_Counter(app, 1101, 1);
                                    kill_menu_ret_all(app);
                                    this.menu_bup_img_delete(app);
                                    shared_data.key_spr_not_draw = 0;
                                    return;
                                }
                                // Healing needs a type 10 skill with a positive heal, no KEY_DIR_5
                                // effect and a living member below max HP. Max HP is capped at
                                // 99999 before use.
                                if (skillType == 10 && healVal > 0 && effect1 != KEY_DIR_5 && effect2 != KEY_DIR_5 && this.sint_get2(app, app.scr_hensu, 394 + member, 1115 + member) > 0)
                                {
                                    maxHp = this.chr_para_get(app, member, 8);
                                    if (maxHp > 99999)
                                    {
                                        maxHp = 99999;
                                    }
                                    if (skill_data_tbl[skillNo][8] == 59)
                                    {
                                        // For effect 59 in column 8, the heal becomes a percentage
                                        // of each member's max HP from column 7. A max of 1200 at
                                        // 25 gives 300. The value is recomputed for every member,
                                        // so each is healed by its own share.
                                        healVal = maxHp * skill_data_tbl[skillNo][7] / 100;
                                    }
                                    if (this.sint_get2(app, app.scr_hensu, 394 + member, 1115 + member) < maxHp)
                                    {
                                        this.sint_add2(app, app.scr_hensu, 394 + member, 1115 + member, healVal);
                                        if (this.sint_get2(app, app.scr_hensu, 394 + member, 1115 + member) > maxHp)
                                        {
                                            this.sint_set2(app, app.scr_hensu, 394 + member, 1115 + member, maxHp);
                                        }
                                        hitCnt++;
                                    }
                                }
                                idx++;
                            }
                            app.cptDrw |= 2;
                            // No member changed, so no SP is spent. The text is "Cannot use" when
                            // effect 1 is 133, KEY_DIR_5 or KEY_DIR_6 and healVal is 0; otherwise
                            // it is "already at max".
                            if (hitCnt == 0)
                            {
                                bool cannotUse = (effect1 == 133 || effect1 == KEY_DIR_5 || effect1 == KEY_DIR_6) && healVal == 0;
                                app.dialogFlg = 2;
                                if (gameSystem.japan)
                                {
                                    if (cannotUse)
                                    {
                                        this.dialog(app, "使用できません！");
                                    }
                                    else
                                    {
                                        this.dialog(app, "すでに最大値なので使用できません！");
                                    }
                                }
                                else
                                {
                                    if (cannotUse)
                                    {
                                        this.dialog(app, "Cannot use!");
                                    }
                                    else
                                    {
                                        this.dialog(app, "Already at max!");
                                    }
                                }
                                this.snd_req_sub(app, KEY_DIR_8, 1);
                            }
                            else
                            {
                                // Success adds 1 to counter 1101 and takes the cost from MP slot
                                // 410 of the character in party slot show_chr.
                                this.snd_req_sub(app, KEY_DIR_2, 1);
                                this.Update_Counter(app, 1101, 1);
                                app.use_item_wait_cnt = 0;
                                app.scr_hensu[410 + app.scr_hensu[269 + app.show_chr]] -= (short)spCost;
                                // If the remaining MP is below the cost while a menu is open and
                                // no dialog shows, the close-out wait starts. MP 12 at cost 5
                                // leaves 7 and stays open; a second cast leaves 2 and starts the
                                // wait.
                                if (app.scr_hensu[410 + app.scr_hensu[269 + app.show_chr]] < spCost && app.mnuFlg != 0 && app.dialogFlg == 0)
                                {
                                    app.use_item_wait_cnt = KEY_DIR_6;
                                }
                            }
                            if (app.dialogFlg != 0)
                            {
                                app.not_flip_cnt = 1;
                            }
                        }
                    }
                    // Backs out of skill targeting on the cancel key, or on slot 0 in mode 6. It
                    // then rebuilds the skill list and restores character selection outside selMnu
                    // 2.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L || (app.selUse == 0 && app.item_use_mode == 6))
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                        app.mnuFlg &= -8193;
                        app.item_use_mode = 0;
                        this.efe_all_reset(0, 0);
                        this.sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
                        if (app.selMnu != 2)
                        {
                            app.show_chr_sel = 1;
                            app.sub_cock_draw_cancel_flg = 0;
                        }
                    }
                    app.cptDrw |= 2;
                }
                else
                {
                    app.selUse = this.sel_ctrl(app);
                }
            }
        }
        else if ((app.mnuFlg & KEY_DIR_2) != 0)
        {
            app.cptDrw |= 2;
            if (((app.joyTrg & _KEY_DIR_SOFT1) != 0L || this.menu_ret_req_flg != 0) && this.menu_ret_cancel_flg == 0 && app.menu_pos_spd_x == 0)
            {
                // The request flag is consumed, so a single request causes only one return.
                this.menu_ret_req_flg = 0;
                // With bit USER_KEY_BUTTON_MAX set, a return only clears the bit with value 64 and
                // stays in the submenu; in phase KEY_DIR_20 battle_flg is also raised.
                if ((app.mnuFlg & USER_KEY_BUTTON_MAX) != 0)
                {
                    this.snd_req_sub(app, KEY_DIR_8, 1);
                    app.mnuFlg &= -65;
                    if (app.gamPha == KEY_DIR_20)
                    {
                        app.battle_flg = true;
                    }
                }
                else
                {
                    if (app.gamPha == 10)
                    {
                        app.cptDrw |= 8;
                    }
                    // menu_exec(app, 2) handles the submenu's own return. menu_ret_snd_cancel_flg
                    // suppresses one return sound and is cleared after use. The exits below run
                    // only when delegate_idx is 0 after that call.
                    this.menu_exec(app, 2);
                    if (this.menu_ret_snd_cancel_flg == 0)
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                    }
                    else
                    {
                        this.menu_ret_snd_cancel_flg = 0;
                    }
                    if (this.delegate_idx == 0)
                    {
                        // In phase KEY_DIR_20 the whole menu closes at once and the battle
                        // selection is rebuilt, as on the btl_jump path but without hiding key
                        // sprites or raising the window bit.
                        if (app.gamPha == KEY_DIR_20)
                        {
                            app.mnuFlg = 0;
                            app.map_rewrite_flg = 1;
                            app.scr_hensu[7] = 0;
                            app.joyTrg &= -257L;
                            app.not_flip_cnt = 2;
                            app.btl_jump = 0;
                            app.sftKeyChg = 0;
                            app.sftKeyChg2 = 0;
                            this.sel_ctrl_sub_init(app, 2, app.selBtlBk, 8, 4, 1);
                            app.ply_stat_draw_flg = 1;
                            app.sync_time = 80;
                            app.ply_stat_draw_flg = 2;
                            this.menu_bup_sub_img_del(app);
                        }
                        else if (app.kakin_jump_flg != 0 || app.review_flg != 0)
                        {
                            app.sftKeyChg = 3;
                            app.sftKeyChg2 = 0;
                            app.review_flg = 0;
                            app.kakin_jump_flg = 0;
                            app.map_rewrite_flg = 1;
                            app.mnuFlg = 0;
                            app.cptDrw &= -33;
                            app.scr_hensu[7] = 0;
                            app.joyTrg &= -257L;
                            app.selSys = app.selEqu;
                            app.selGrp = app.selUse;
                            app.selAsk = app.selSubMnu;
                            this.kakin_sel_ctrl_init(app, app.selGrp);
                        }
                        else if (app.scut_save_flg != 0)
                        {
                            app.scut_save_flg = 0;
                            app.menu_act_time = 1;
                            app.not_flip_cnt = 1;
                        }
                        else if (app.scut_kakin_flg != 0)
                        {
                            app.scut_kakin_flg = 0;
                            app.menu_act_time = 1;
                            app.not_flip_cnt = 1;
                        }
                        else
                        {
                            app.mnuFlg &= -17;
                            app.map_rewrite_flg = 1;
                            app.sftKeyChg2 = 0;
                        }
                    }
                }
            }
            else
            {
                this.menu_exec(app, 0);
            }
        }
        else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
        {
            this.snd_req_sub(app, KEY_DIR_8, 1);
            if (app.show_chr_sel != 0)
            {
                app.show_chr_sel = 0;
                this.sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
                app.sftKeyChg2 = 0;
            }
            else
            {
                // The four loops give entries 0 to 11 the values 1, 3, 5, 7, 5, 3, 5, 3, 1, 1, 3,
                // 5.
                app.menu_act_time = 10;
                idx = 0;
                while (idx <= 2)
                {
                    app.menu_move_time[idx] = 5 - (2 - idx) * 2;
                    idx++;
                }
                idx = 5;
                while (idx > 2)
                {
                    app.menu_move_time[idx] = 5 - (idx - 3 - 1) * 2;
                    idx--;
                }
                idx = 8;
                while (idx > 5)
                {
                    app.menu_move_time[idx] = 5 - (idx - 5 - 1) * 2;
                    idx--;
                }
                idx = 9;
                while (idx <= 11)
                {
                    app.menu_move_time[idx] = 5 - (11 - idx) * 2;
                    idx++;
                }
            }
        }
        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || ((app.joyTrg & 18253594624L) != 0L && app.menu_act_time == 0))
        {
            int locked = 0;
            // Without the select key and outside character selection, _KEY_DIR_20 is the share
            // shortcut (keyAct 2). Other keys in _KEY_DIR_NUM move the cursor to that entry, drop
            // share focus and open the entry.
            if (app.show_chr_sel == 0 && (app.joyTrg & _KEY_DIR_SELECT) == 0L)
            {
                if ((app.joyTrg & _KEY_DIR_20) != 0L)
                {
                    keyAct = 2;
                }
                else
                {
                    idx = this.get_sc_key_idx(app.joyTrg & _KEY_DIR_NUM);
                    this.twitter_button_flg = 0;
                    if (app.selMnu != idx)
                    {
                        app.selMnu = idx;
                        this.sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
                    }
                }
            }
            else if (app.show_chr_sel != 0 && (app.joyTrg & _KEY_DIR_SELECT) == 0L)
            {
                // In character selection, keys in 1032192 pick show_chr. With touch_mode 0 a
                // changed pick only moves the cursor, because keyAct 1 blocks the open below;
                // otherwise the pick opens the entry at once.
                if ((app.joyTrg & 1032192L) != 0L)
                {
                    idx = this.get_sc_key_idx(app.joyTrg & 1032192L);
                    if (app.show_chr != idx)
                    {
                        app.show_chr = (sbyte)idx;
                        if (touch_mode == 0)
                        {
                            this.snd_req_sub(app, KEY_DIR_7, 1);
                            keyAct = 1;
                        }
                    }
                }
                else if ((app.joyTrg & 1072693248L) != 0L)
                {
                    // Keys in 1072693248 jump to entry index - 6 and leave character selection.
                    // Re-picking the current entry, or touch_mode 0, only sets keyAct 1, so
                    // nothing opens.
                    idx = this.get_sc_key_idx(app.joyTrg & 1072693248L) - 6;
                    if (app.selMnu != idx)
                    {
                        app.selMnu = idx;
                        this.sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 5, 1);
                        app.show_chr_sel = 0;
                        if (touch_mode == 0)
                        {
                            keyAct = 1;
                            this.snd_req_sub(app, KEY_DIR_7, 1);
                        }
                    }
                    else
                    {
                        keyAct = 1;
                    }
                }
            }
            if (keyAct == 0 || keyAct == 2)
            {
                // Init routines in main-menu order. selMnu must be 0 to 11 because it indexes this
                // array directly.
                gameSystem.Delegate[] menuInits = new gameSystem.Delegate[]
                {
                    new gameSystem.Delegate(this.menu_item_init),
                    new gameSystem.Delegate(this.menu_soubi_init),
                    new gameSystem.Delegate(this.menu_stat_init),
                    new gameSystem.Delegate(this.menu_zukan_init),
                    new gameSystem.Delegate(this.menu_memo_init),
                    new gameSystem.Delegate(this.menu_custom_init),
                    new gameSystem.Delegate(this.menu_skill_init),
                    new gameSystem.Delegate(this.menu_senryaku_init),
                    new gameSystem.Delegate(this.menu_sys_init),
                    new gameSystem.Delegate(this.menu_help_init),
                    new gameSystem.Delegate(this.menu_bcombo_init),
                    new gameSystem.Delegate(this.menu_kakin_init)
                };
                if (app.show_chr_sel == 0 && app.menu_act_time == 0)
                {
                    // A confirm while share focus is on, or the share shortcut, calls twitter_req
                    // and sends analytics index 97 instead of opening an entry.
                    if ((this.twitter_button_flg != 0 && keyAct == 0) || keyAct == 2)
                    {
                        this.snd_req_sub(app, KEY_DIR_8, 1);
                        this.twitter_req(app, 0);
                        this.analytics_send_idx(app, 97, 1L);
                    }
                    else
                    {
                        // Entry 11 is locked while crack_flg is set, and any entry for which
                        // main_menu_lock_chk returns 0 is locked. A locked entry opens nothing and
                        // plays no sound.
                        if ((app.selMnu == 11 && shared_data.crack_flg != 0) || this.main_menu_lock_chk(app, app.selMnu) == 0)
                        {
                            locked = 1;
                        }
                        if (locked == 0)
                        {
                            // Opening an entry sets bit KEY_DIR_2, so later frames go to the
                            // submenu branch. It also resets the shared cursors and item-use state
                            // before the entry's init runs, which may set its own values.
                            this.snd_req_sub(app, KEY_DIR_8, 1);
                            app.cptDrw &= -9;
                            app.mnuFlg |= KEY_DIR_2;
                            app.itemIdxSta = 0;
                            app.itemIdx = 0;
                            app.show_stat_sel = 0;
                            app.show_chr = 0;
                            app.selGrp = 0;
                            app.selSys = 0;
                            app.selCurPos = -1;
                            app.selCurSubPos = -1;
                            app.item_use_mode = 0;
                            app.use_item_num = -1;
                            app.use_item_chr = -1;
                            app.selEqu = 0;
                            app.selUse = 0;
                            app.selSubMnu = 0;
                            app.sftKeyChg2 = 0;
                            if (app.gamPha == 10)
                            {
                                app.cptDrw |= 2;
                            }
                            menuInits[app.selMnu](app);
                        }
                    }
                }
                else if (app.show_chr_sel != 0)
                {
                    this.snd_req_sub(app, KEY_DIR_8, 1);
                    app.mnuFlg |= KEY_DIR_2;
                    menuInits[app.selMnu](app);
                }
            }
        }
        else if (app.show_chr_sel == 0 && app.menu_act_time == 0)
        {
            if (this.twitter_button_flg != 0)
            {
                if ((app.joyCnt & 1L) != 0L)
                {
                    this.snd_req_sub(app, KEY_DIR_7, 1);
                    app.selMnu = 2;
                    this.sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
                    this.twitter_button_flg = 0;
                }
                else if ((app.joyCnt & 8L) != 0L)
                {
                    this.snd_req_sub(app, KEY_DIR_7, 1);
                    app.selMnu = 0;
                    this.sel_ctrl_sub_init(app, 2, app.selMnu, KEY_DIR_SC_UP, 6, 1);
                    this.twitter_button_flg = 0;
                }
            }
            else
            {
                // Otherwise sel_ctrl moves the cursor. When sys_save[72] is nonzero, bit 1 pressed
                // from the first row (entries 0 to 5) or bit 8 from the second row (6 to 11) gives
                // share focus. A previous entry of 4 gives 4 / 6 = 0, so bit 1 sets the focus.
                idx = app.selMnu;
                app.selMnu = this.sel_ctrl(app);
                if (app.sys_save[72] != 0)
                {
                    if ((idx / 6 == 0 && (app.joyCnt & 1L) != 0L) || (idx / 6 == 1 && (app.joyCnt & 8L) != 0L))
                    {
                        this.twitter_button_flg = 1;
                    }
                }
            }
        }
        else if (app.show_chr_sel != 0 && (app.joyCnt & 192L) != 0L)
        {
            app.show_chr = (sbyte)this.sel_ctrl(app);
        }
        // cptDrw bit 1 is added in phase 10 only when mnuFlg equals KEY_DIR_18 exactly.
        if (app.gamPha == 10 && app.mnuFlg == KEY_DIR_18)
        {
            app.cptDrw |= 1;
        }
        // After this call cptDrw always contains every set bit of mnuFlg, except on the
        // immediate-exit skill path, which returns before reaching here.
        app.cptDrw |= app.mnuFlg;
    }
}
