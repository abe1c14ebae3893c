public partial class gameSystem {

    /// <summary>
    /// Draws a 27x27 pattern icon followed by the gauge. The gauge is 100x100 by default, 148x150
    /// when btl_chr_size is 4, and 200x200 when it is 8 or 2. Each larger size also shifts x left
    /// by a constant before x is clamped to 0.
    /// </summary>
    private void stat_emy_hp_draw(GameLib app, int num, int num_max, int zoku, int x, int y, int idx) {
        int wk;
        int size_x = 100;
        int size_y = 100;
        wk = KEY_DIR_4;
        if (app.btl_chr_size[idx] == 4) {
            size_x = 148;
            size_y = 150;
            x-= KEY_DIR_9;
        } else if (app.btl_chr_size[idx] == 8 || app.btl_chr_size[idx] == 2) {
            size_x = 200;
            size_y = 200;
            x-= KEY_DIR_MENU;
        }

        if (x < 0) {
            x = 0;
        }

        // A nonzero zoku picks pattern 146 + zoku, and 0 picks 149. The icon sits 4 pixels above
        // y, and the gauge starts wk pixels to its right.
        if (zoku != 0) {
            draw_ptn_sub(app, 147 + (zoku - 1), x, y - 4, 27, 27, 0);
            stat_gage_draw_sub(app, num, num_max, x + wk, y, 0, size_x, size_y);
        } else {
            draw_ptn_sub(app, 149, x, y - 4, 27, 27, 0);
            stat_gage_draw_sub(app, num, num_max, x + wk, y, 0, size_x, size_y);
        }
    }

    private void emy_hp_bar_draw(GameLib app, int idx, int x, int y) {
        //強制的下に表示
        int w = 10;
        // The bar starts 53 pixels left of the given point.
        x -= 53;
        int h = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][2];
        int ch = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][3];
        //スケール変動なし
        if (app.btl_chr_scale[idx,0] <= 1f) {
            y -= (int)(app.btl_chr_pos_ofsz[idx] * 90f);
            if((app.btl_chr_flg2[idx] & 0x2000000) != 0){
                y+=KEY_DIR_26;
            }
        //スケール変動あり
        } else {
            // Raises y by half the extra scaled height. For example, with scale 1.5, height 100
            // and table column 3 at 20, (0.5 * 120) / 2 gives 30, and the depth term and the
            // 10-pixel margin w are subtracted on top.
            y = y-(int)((app.btl_chr_scale[idx,1] - 1f)*(app.btl_chr_height[idx] + ch))/2-(int)(app.btl_chr_pos_ofsz[idx] * 90f)-w;
            if((app.btl_chr_flg2[idx] & 0x400000) != 0){ 
                y+=btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][4];
            }
        }
        //上にはみ出ないよに
        if (y < 163) {
            // The top of the bar is never placed above row 163.
            y = 163;
        }

        //邪神炎上中かチェックなしの場合の保険
        if (app.btl_emy_no[idx - app.btl_ply_max] == 0 || app.btl_emy_no[idx - app.btl_ply_max] == 1 || app.btl_emy_no[idx - app.btl_ply_max] == 355) {
            x += 92;
        } else if (app.btl_emy_no[idx - app.btl_ply_max] == 2) {    //カザリンとイガ
            x += 95;
        }

        // While either flag bit is set and bcombo_ply_flg is false, the gauge shows 0 as the
        // current value.
        if((app.btl_chr_flg2[idx] & 0x200000) != 0 || (app.btl_chr_flg[idx] & 0x20000) != 0){
            if (!app.bcombo_ply_flg) {
                stat_emy_hp_draw(app, 0, app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
            } else {
                stat_emy_hp_draw(app, app.btl_chr_hp_write[idx], app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
            }
        } else {
            stat_emy_hp_draw(app, app.btl_chr_hp_write[idx], app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
        }
        // The status pattern is placed 65 right and 13 below the gauge origin.
        btl_stat_ptn_draw(app, idx, x + 65, y + 13, app.btl_chr_stat[idx]);
        
    }

    private void btl_skl_motion_reset(GameLib app){
        // Runs only when the queue head is a player and other_flg bit 0x10 is clear. Any status
        // bit in mask 40704, or HP below max / 5 (under 20 of 100, by integer division), selects
        // motion 7; otherwise motion_chg_chk chooses.
        if (app.btl_act_que_tbl[0] < app.btl_ply_max && (app.other_flg & 0x10) == 0){
            if (skl_hatudou_motion_type[app.skillIdxSta] == 0) {
                if ((app.btl_chr_stat[app.btl_act_que_tbl[0]] & 40704) != 0 || app.btl_chr_hp_write[app.btl_act_que_tbl[0]] < app.btl_chr_hp_max[app.btl_act_que_tbl[0]] / 5) {
                btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 7, 0f, 0);
                } else {
                btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], this.motion_chg_chk(app, app.btl_act_que_tbl[0], 0), 0f, 0);
                }
            } else if ((app.btl_chr_stat[app.btl_act_que_tbl[0]] & 40704) != 0 || app.btl_chr_hp_write[app.btl_act_que_tbl[0]] < app.btl_chr_hp_max[app.btl_act_que_tbl[0]] / 5) {
                btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 7, 0f, 0);
            } else {
                btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], this.motion_chg_chk(app, app.btl_act_que_tbl[0], 0), 0f, 0);
            }
        }
    }

    private void cha_btl_trans_obj_reset(GameLib app, int chr) {
    }

    private int berserker_chk(GameLib app, int idx) {
        int flg = 0;
        // Returns 1 when a bit of mask 0x900 is set or soubi_kouka_chk reports KEY_DIR_8, and 0
        // otherwise.
        if ((app.btl_chr_flg2[idx] & 0x900) != 0 || soubi_kouka_chk(app, idx, KEY_DIR_8) != 0){
                flg = 1; //狂戦士HP25%以下
        }
        return flg;
    }

    private void ran_critical_flash_req(GameLib app, int wait) {
        // The countdown is stored as a byte, so values above 255 wrap.
        app.ran_critical_flash_wait = (byte)wait;
    }

    private void ran_critical_flash_chk(GameLib app) {
        // Each call counts down by one. Reaching zero sets SYS_KEY_BUTTON_OFF and vibrates for 3,
        // once per request.
        if (app.ran_critical_flash_wait != 0){
            app.ran_critical_flash_wait--;
            if (app.ran_critical_flash_wait == 0){
                app.other_flg |= SYS_KEY_BUTTON_OFF;
                vib_time_set(app, 3);
            }
        }
     }

    private void moshasu_reset(GameLib app, int act_idx, int mode) {
        // This flag is cleared on the queue head, while the rest of this method works on act_idx.
        app.btl_chr_flg2[app.btl_act_que_tbl[0]] &= ~0x800000; //邪神炎上中フラグを降ろす
        GSYS.cobj_data_obj[0 + app.scr_hensu[269 + act_idx]].active = false;
        // The spare objects in slots 10 and 44 replace the actor's pair. The animation is then
        // copied out of slot 10 before that slot is cleared and nulled, so this order must be
        // kept.
        GSYS.cobj_data_obj[0 + app.scr_hensu[269 + act_idx]] = GSYS.cobj_data_obj[10];
        GSYS.cobj_data_obj[0x1c + app.scr_hensu[269 + act_idx]] = GSYS.cobj_data_obj[44];
        btl_animation_gobj_copy(app.scr_hensu[269 + act_idx],10);
        btl_animation_gobj_clear(10);
        GSYS.cobj_data_obj[10] = GSYS.cobj_data_obj[44] = null;
        GSYS.cobj_data_obj[0 + app.scr_hensu[269 + act_idx]].active = true;
        GSYS.rupi_active_lock = false;
        // Mode 0 plays motion 13 or 5 depending on the skill's motion type; other modes let
        // motion_chg_chk choose.
        if (mode == 0) {
            if (skl_hatudou_motion_type[app.skillIdxSta] == 0) {
                btl_animation_req(app.scr_hensu[269 + act_idx], 13, 0f, 0);
            } else {
                btl_animation_req(app.scr_hensu[269 + act_idx], 5, 0f, 0);
            }
        } else {
            btl_animation_req(app.scr_hensu[269 + act_idx], motion_chg_chk(app, act_idx, 0), 0f, 0);
        }
        app.moshasu_chr_idx = -1;
        efe_pos_set(app, act_idx, 0);
        effect_request(513, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], act_idx + 1, 0, 1f, new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector3(0f, 0f, 0f));
        // The effect index is decremented right after effect 513 is requested at the actor's
        // position.
        this.req_efe_idx--;
    }

    //ルピアの攻撃前に後ろを向くキャラに対してのチェック
    private int rupi_emy_model_chg_skl_chk(GameLib app, int skl_no) {
        int i, max, chk = -1;

        // The table holds flat (skill, model) pairs, and a trailing odd element is ignored. For
        // example, {5, 2, 9, 3} with skl_no 9 returns 3, and an unmatched skill returns -1.
        max = this.emy_skill_chg_model.Length / 2;

        for( i = 0; i < max ; i++ ) {
            if (this.emy_skill_chg_model[i * 2] == skl_no) {
                chk = this.emy_skill_chg_model[i * 2 + 1];
                break;
            }
        }
        return chk;
    }
}
