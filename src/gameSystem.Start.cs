/*
 * The start of the game: the engine runs Awake, Start and Update on the gameSystem that the scene
 * carries. Awake creates the state that the other parts read, Start sizes the screen and runs
 * game_sys_init once, and Update runs one frame (not_flip_cnt_ctrl, then game_exec, between the
 * opening and the flush of the draw layers) and starts the coroutine that the frame asked for
 * through coroutine_make_flg.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
	void Awake()
	{
		Glb.Wk.game_system = this;
		camera = GetComponent<Camera>();
		Glb.Wk.main_camear = camera;
		GameObject particle = GameObject.Find("Particle2");
		if (particle != null) {
			Glb.Wk.touch_particle = particle.GetComponent<ParticleScript2>();
		}

		gameLibWork = new GameLib();
		shared_data = new SHARED_DATA();
		gameWork = new GameWork();
		_katamuki_key_work = new KATAMUKI_KEY();
		_sys_katamuki = new KATAMUKI();
		_sys_now_katamuki = new KATAMUKI();
		GSYS = new GSYS(this);
		font_str_req_dict = new Dictionary<int, FontStrReqPos>();
		dynamic_font_tex_dict = new Dictionary<int, string>();
		// Touches arrive in screen pixels, which are the canvas's own.
		canvas_scale = 1f;
		mem_path = Binding.mem_path;
		sdcard_path = Binding.sdcard_path;
	}

	void Start()
	{
		set_screen_size();
		game_sys_init();
	}

	void Update()
	{
		// A frame draws into the layers from 1 up: req_init switches them all off, each
		// g2d_req_init opens the next one, and req_flush turns its requests into its mesh.
		req_init();
		g2d_req_init(layer_zoom[cam_layer]);
		not_flip_cnt_ctrl();
		game_exec();
		req_flush(1);
		req_end();

		// Requests 1 and 2 load the map (2 keeps the images of the same map), 3 downloads the
		// queued data files and 4 checks the version file of the external data.
		switch (coroutine_make_flg) {
		case 1:
		case 2:
			coroutine_pha = coroutine_make_flg;
			StartCoroutine(coroutine_map_res_read(gameLibWork));
			break;
		case 3:
			StartCoroutine(coroutine_data_download(gameLibWork));
			break;
		case 4:
			StartCoroutine(coroutine_data_chk(gameLibWork));
			break;
		}
		coroutine_make_flg = 0;

		if (GSYS.res_unload_req_flg != 0) {
			GSYS.res_unload_req_flg = 0;
			Resources.UnloadUnusedAssets();
		}
	}
}
