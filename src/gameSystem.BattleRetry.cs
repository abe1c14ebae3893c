/*
 * Lets a battle be replayed. btl_retry_data_init copies 2000 script flags, 4000 script variables
 * and the forced field into the mem_* buffers when the battle starts. btl_retry restores them,
 * stops music, sets btl_retry_flg, deletes the battle model and texture slots and returns to phase
 * 49. Later setup sees the flag and skips reloading images and voices.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	//リトライ用データ保存
	private void btl_retry_data_init(GameLib app)
	{
		int i;
		for (i = 0; i < 2000; i++)
		{
			app.mem_flg_btl[i] = app.scr_flg[i];
		}
		for (i = 0; i < 4000; i++)
		{
			app.mem_hensu_btl[i] = app.scr_hensu[i];
		}
		app.mem_scr_btl_field = app.scr_btl_field;
		app.btl_retry_flg = 0;
	}

	//リトライ
	private void btl_retry(GameLib app)
	{
		int i;
		for (i = 0; i < 2000; i++)
		{
			app.scr_flg[i] = app.mem_flg_btl[i];
		}
		for (i = 0; i < 4000; i++)
		{
			app.scr_hensu[i] = app.mem_hensu_btl[i];
		}
		app.gamPha = 49;
		app.scr_btl_field = app.mem_scr_btl_field;
		bgm_stop(app);
		app.btl_retry_flg = 1;
		for (i = 0; i < 6; i++)
		{
			deleteGameObjectRec(13 + i);
			if (app.shadow_use_flg == false)
			{
				deleteGameObjectRec(36 + i);
			}
			deleteTexRec(108 + i);
		}
		gobj2d_tbl[1].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	private void pha_btl_retry_ini(GameLib app)
	{
		app.jidou_muki = -1;
		if (app.scr_hensu[261] == 0)
		{
			app.scr_hensu[261] = 2;
		}
		app.scr_flg[59] = 0;
		app.snow_btl_map_flg = false;
		app.btl_pause_flg = 0;
		app.gamPha = 33;
		app.sftKeyChg = 0;
		app.ply_stat_draw_flg = 1;
		if (app.btl_retry_flg == 0)
		{
			btl_chr_img_init(app);
			btl_voi_all_release();
		}

		draw_now_loading(app, app.sysTim, icade_col_par_get());

		for (int i = 0; i < 6; i++)
		{
			// Only slots below the party count with a loaded object are stopped, placed at the
			// origin with no rotation, and queued for deletion.
			if (i < app.sys_save[43] && GSYS.cobj_data_obj[0 + i] != null)
			{
				chr_btl_animation_all_stop(app, i, -1);
				GSYS.cobj_data_obj[0 + i].transform.rotation = Quaternion.identity;
				GSYS.cobj_data_obj[0 + i].transform.position = Vector3.zero;
				g3d_del_req(GSYS.cobj_data_obj[0 + i]);
				GSYS.cobj_data_obj[0 + i].animation.cullingType = AnimationCullingType.BasedOnRenderers;
			}
		}
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}

}
