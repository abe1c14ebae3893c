/*
 * Two loading phases pick the battle backdrop and then reset battle state. pha_btl_ini_map chooses
 * a field number from one of three sources: a forced scr_btl_field, a script entry in
 * scr_hensu[299], or the tile under the player. It takes a random layout from that field's table
 * row, loads the map art unless retrying, and moves to phase 52. pha_btl_ini_map2 clears battle
 * counters, fills formation positions from a table sized by party count, and moves on to phase 75.
 */
using UnityEngine;

public partial class gameSystem
{
	private void pha_btl_ini_map(GameLib app)
	{
		app.sftKeyChg2 = 0;
		if (app.btl_retry_flg != 0)
		{
			app.sftKeyChg2 = 0;
		}

		int num = 1;
		if (app.scr_btl_field < 0)
		{
			if (app.scr_hensu[299] < 1)
			{
				int gx = app.gchr_x[app.plyIdx] / 60;
				int gy = app.gchr_y[app.plyIdx] / 60;
				// Tile coordinates are pixel positions divided by 60. The low 16 bits of the map
				// cell give the tile index that decides the field type below, unless script flag
				// 37 forces field 4.
				int idx = app.map_data_put[gx][gy] & 0xffff;
				int wall_flag = app.scr_flg[37];
				if (wall_flag == 1)
				{
					num = 4;
				}
				else if (idx <= 21)
				{
					num = 3;
				}
				else if (idx >= 33 && idx <= 56)
				{
					num = 2;
				}
				else
				{
					num = 1;
				}
				app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[num][srnd(app) % bt_map_kousei_dat_sub[num].Length];
			}
			else
			{
				num = btl_map_num_set(app, app.scr_hensu[299] - 1);
				if (num != btl_btbg_tbl[app.scr_hensu[299] - 1])
				{
					app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[num][srnd(app) % bt_map_kousei_dat_sub[num].Length];
				}
				else
				{
					app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub2[app.scr_hensu[299] - 1][srnd(app) % bt_map_kousei_dat_sub2[app.scr_hensu[299] - 1].Length];
				}
			}
		}
		else
		{
			// A forced field is used only once: scr_btl_field goes back to -1, and the row's first
			// layout is taken instead of a random one.
			num = 0 + app.scr_btl_field;
			app.scr_btl_field = -1;
			app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[num][0];
		}

		app.keep_btl_field = (short)num;
		if (app.btl_retry_flg == 0)
		{
			btl_chr_img_init(app);
			btl_voi_all_release();
			btl_map_png_set(app, num);
		}
		app.gamPha = 52;

		draw_now_loading(app, app.sysTim, icade_col_par_get());
	}

	private void pha_btl_ini_map2(GameLib app)
	{
		req_efe_idx = 0;
		req_efe_speed = 1.0f;
		req_efe_delay = 0.0f;
		req_efe_size = 1.0f;
		cam_shake_flg = false;
		app.now_def_cam_type = 0;
		app.mnuFlg = 0;
		app.selMnu = 0;
		app.selBtl = 0;
		app.map_rewrite_flg = 1;
		app.gamPha = 34;
		app.btl_pha = 0;
		app.joy_wait = 2;
		app.btl_mst_max = 0;
		app.efe_draw_flg = 0;
		app.worpWalk = 0;
		app.player_max = (sbyte)player_num_get(app);
		app.btl_jinkei_type = (short)(app.scr_hensu[269] + 1);
		btl_init(app);
		app.btl_esc_flg = false;
		if (app.scr_hensu[276] == 0 || (app.scr_hensu[277] != 0 && app.scr_hensu[277] != 2))
		{
			app.btl_esc_flg = true;
		}
		for (int i = 0; i < app.player_max; i++)
		{
			if (app.scr_hensu[269 + i] >= 0)
			{
				for (int j = 0; j < 6; j++)
				{
					app.btl_chr_pos_dat[i, j] = btl_chr_pos_dat_sub[app.player_max - 1][i][j];
				}
			}
		}
		app.btl_short_cut_num = 0;
		app.btl_chr_lv_ave = 0;
		app.btl_emy_max_lv = 0;
		app.emy_iwa_num = 0;
		app.emy_takara_num = 0;
		app.gamPha = 75;
		app.ply_fbx_load_idx = 0;

		draw_now_loading(app, app.sysTim, icade_col_par_get());
	}
}
