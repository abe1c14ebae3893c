/*
 * Runs the three-choice prompt: revive for 100 points, retry the battle, or give up. While no
 * effect plays, it reads input and moves the cursor or confirms a choice into q_active2. Once
 * effect flag 0x80 is set, it carries out the choice, settles pending point changes, and on retry
 * or give-up clears rewards and enemy effects. The menu is drawn while q_active2 is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;


public partial class gameSystem
{
	//-------------------------------------------------
	void q_select(GameLib app)
	{
		int request_se = 0;
		int i_t, j;
		if (app.efe_draw_flg == 0)
		{
			// A direct pick selects a row through get_sc_key_idx. Picking the current row, or any
			// row in touch mode, confirms at once (request_se 1). A new row picked by key only
			// moves the cursor with a sound (request_se 2) and skips the rest of this frame's
			// input.
			if (((app.joyCnt & 1225L) == 0) && ((app.joyTrg & 114688L) != 0))
			{
				i_t = app.selAsk;
				app.selAsk = get_sc_key_idx(app.joyTrg & 114688L);
				if (i_t == app.selAsk)
				{
					request_se = 1;
				}
				else
				{
					if (touch_mode == 0)
					{
						snd_req_sub(app, 21, 1);
						request_se = 2;
					}
					else
					{
						request_se = 1;
					}
				}
			}
			if (request_se != 2)
			{
				if (((app.joyTrg & 1024L) != 0) || (request_se != 0))
				{
					// Revive needs 100 points, counting the saved balance plus pending
					// btl_shouhi_agp_num. The other rows always confirm.
					if (app.selAsk != 0 || sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num >= 100)
					{
						snd_req_sub(app, 22, 1);
						app.q_active2 = (short)(1 + app.selAsk);
						app.q_selAsk = 1;
						app.joyTrg &= (~0xc400L);

					}
				}
				else if ((app.joyCnt & 1L) != 0)
				{
					snd_req_sub(app, 21, 1);
					app.selAsk -= 1; if (app.selAsk < 0) app.selAsk = 2;
				}
				else if ((app.joyCnt & 8L) != 0)
				{
					snd_req_sub(app, 21, 1);
					app.selAsk += 1; if (app.selAsk > 2) app.selAsk = 0;
				}
			}
		}
		else
		{

			if ((app.efe_draw_flg & 0x80) != 0)
			{
				if (app.selAsk == 1)
				{    //リトライ
					btl_end_fbx_mov_reset(app);
					// btl_shouhi_agp_num is a pending change to the balance, and each revive
					// lowers it by 100. On retry or give-up it is added to the saved balance and
					// written out, so one revive costs 100.
					if (app.btl_shouhi_agp_num != 0)
					{
						sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
						data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length); //課金データセーブ
						kakin_point_update(app);
						app.btl_shouhi_agp_num = 0;
					}
					btl_retry(app);
				}
				else if (app.selAsk == 0)
				{ //復活
					// Revive checks the balance again, re-enters battle phase 5 with flag bit 128
					// on every member, turns auto battle off and restarts the kept music.
					if (sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num >= 100)
					{
						app.gamPha = 34;
						app.btl_pha = 5;
						btl_end_fbx_mov_reset(app);
						for (i_t = 0; i_t < app.btl_ply_max; i_t++)
						{
							app.btl_chr_flg3[i_t] |= 128;
						}
						tr_gauge_add(app, app.scr_hensu[762], 0);
						app.zenmetu_flg = false;
						app.battle_flg = true;
						app.battle_end_flg = false;
						app.scr_flg[38] = 0;
						if (japan == true)
						{
							btl_msg_log_set(app, "全回復で復活！！", string.Empty, 30);
						}
						else
						{
							btl_msg_log_set(app, "Revived with full HP!", string.Empty, 30);
						}
						app.btl_auto_flg = app.btl_auto_flg_keep = false;
						app.btl_shouhi_agp_num += -100;
						bgm_stop(app);
						bgm_req(app, app.keep_bgm_no);
						analytics_send_idx_label_num(app, 59, 1L, app.scr_hensu[317]);
					}
				}
				else
				{  //あきらめる
					app.gamPha = 5;
					app.fade_cnt = 5;
					// Reloads the field images freed at battle start if map_op_del_flg shows they
					// were removed.
					if (app.map_op_del_flg == true)
					{
						image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
						image_ptn_set_name_png(app, "set", 44, sys01_ptn, 400, 5, 120);
						menu_bup_img_reset(app);
						app_image_load();
						app.map_op_del_flg = false;
					}
					if (app.btl_shouhi_agp_num != 0)
					{
						sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
						data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length); //課金データセーブ
						kakin_point_update(app);
						app.btl_shouhi_agp_num = 0;
					}
				}
				// Rewards, combo counts and enemy effect objects are cleared on retry or give-up,
				// while revive keeps them.
				if (app.selAsk != 0)
				{
					app.skl_combo_num = app.skl_combo_draw_num = app.skl_combo_draw_num_sub = 0;
					app.btl_get_exp_bonus = app.btl_get_gold_bonus = app.btl_get_skill_point_bonus = 0;
					app.btl_get_exp = 0;
					app.btl_get_gold = 0;
					app.get_item_cnt = 0;
					for (i_t = 0; i_t < app.btl_chr_max; i_t++)
					{
						if (i_t >= app.btl_ply_max)
						{
							if (app.btl_efe_obj_id_emy[i_t - app.btl_ply_max] != null)
							{
								UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy[i_t - app.btl_ply_max]);
								app.btl_efe_obj_id_emy[i_t - app.btl_ply_max] = null;
								GSYS.res_unload_req_flg = 1;
							}
						}
					}
					efe_all_reset(0, 0);
				}
				app.efe_draw_flg = 0;

			}
		}
		if (app.q_active2 == 0)
		{
			setFont(0, 26);
			for (i_t = 0; i_t < 3; i_t++)
			{
				j = 0;
				int window_hutiColor = 8;
				int hakobove_col;
				hakobove_col = 1;
				__setColor(app, 0xffffff);
				if (i_t == app.selAsk)
				{
					j = 4;
					window_hutiColor |= 0x4000;	//選択中
					__setColor(app, 0xffff00);
					setHutiColor(app, 0);
					hakobove_col |= 4;
				}
				// The revive row is greyed and loses its highlight bit when points are short.
				if (i_t == 0 && sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num < 100)
				{
					if (i_t == app.selAsk)
					{
						hakobove_col &= (~4);
					}
					__setColor(app, 0x808080);
				}

				app.sys_key_req_hosei_flg = 0;
				window_draw(app, 82, 250 + i_t * 62 - 7, 800, 45, window_hutiColor, j, 100);
				sys_key_req(0xe + i_t, 80, 250 + i_t * 62 - 9, 0x320, 0x31, 1, 2);
				app.sys_key_req_hosei_flg = 1;
				if (japan == true)
				{
					drawString_sub(app, retry_str[i_t], 480, 252 + i_t * 62, hakobove_col);
				}
				else
				{
					drawString_sub(app, e_retry_str[i_t], 480, 252 + i_t * 62, hakobove_col);
				}
			}
			setFont(0, 24);
		}
	}

}
