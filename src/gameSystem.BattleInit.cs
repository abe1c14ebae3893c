/*
 * Moves play from the field into a battle. It resets routing and walk positions and snapshots
 * script state for a retry. It frees map images, shows the loading screen and forces a garbage
 * collection. It then resizes the pool of character model objects to the party count in
 * sys_save[43] before phase 49 runs.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


public partial class gameSystem
{
	private void pha_btl_ini(GameLib app)
	{
		btl_chr_obj_layer_reset();

		//経路処理初期化 KLD000
		GSYS.route_ctrl_init(1);

		//キャラ歩行位置リセット
		ply_next_pos_init(app);
		shared_data.sys_window_flg |= 32; //戦闘ウィンドウ表示

		shared_data.key_spr_not_draw = 1;
		btl_retry_data_init(app);

		ctl_img_free(app);
		map_chr_img_free(app);
		keep_read_tex_name_reset();
		image_delete(app, 11);
		image_delete(app, 49);
		image_delete(app, 39);
		image_delete(app, 44);
		menu_bup_sub_img_del(app);
        app_image_delate(app);
		app.map_op_del_flg = true;
		GSYS.res_unload_req_flg = 1;
		// A non-default zoom on layer 1 is kept in bk_layer_zoom and reset to 1, so the battle
		// draws unzoomed and the field zoom can be restored later.
		if (layer_zoom[1] != 1.0f)
		{
			app.bk_layer_zoom = layer_zoom[1];
			layer_zoom[1] = 1.0f;
		}
		draw_now_loading(app, app.sysTim, icade_col_par_get());
		app.gamPha = 49;
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();

		// Slot i holds a member model and slot 28+i its round shadow. For example, going from 4 to
		// 2 members deletes slots 2 and 3, and going from 2 to 4 loads cha/cha02 and cha/cha03.
		if (app.def_chr_obj_num > app.sys_save[43])
		{
			for (int i = app.sys_save[43]; i < app.def_chr_obj_num; i++)
			{
				btl_animation_gobj_clear(i);
				deleteGameObjectRec(0 + i);
				if (app.shadow_use_flg == false)
				{
					deleteGameObjectRec(28 + i);   //影
				}
			}
		}
		else if (app.def_chr_obj_num < app.sys_save[43])
		{
			for (int i = app.def_chr_obj_num; i < app.sys_save[43]; i++)
			{
				GSYS.fbx_data_read(0 + i, "cha/cha0" + i);
				btl_animation_gobj_set(i);
				if (app.shadow_use_flg == false)
				{
					GSYS.fbx_data_read(28 + i, "cha/S");  //丸影
					GSYS.obj_parent_set(0 + i, 28 + i, "shadow");
				}
			}
		}
		app.def_chr_obj_num = app.sys_save[43];

	}

}
