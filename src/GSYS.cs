/*
 * The game's link to the scene: the 3D model slots (cobj_data_obj) that the field and the battle
 * fill from the character resources, the route that a tap on the field walks along, the web view
 * and the sign-in service. gameSystem keeps one in its GSYS field.
 */
using System;
using UnityEngine;

public class GSYS
{
	public const int OBJ_MAX = 200;
	public const int ANI_PARTS_MAX = 12;

	public GameObject[] cobj_data_obj = new GameObject[OBJ_MAX];
	public GameObject[] gobj3d_tbl = new GameObject[OBJ_MAX];
	public GameObject[,] btl_ani_gobj = new GameObject[OBJ_MAX, ANI_PARTS_MAX];
	public string[] keep_read_fbx_name = new string[OBJ_MAX];
	public string[] cobj_ply_motion_name = new string[OBJ_MAX];

	/// <summary>Set when resources were released; the next frame unloads what is no longer used.</summary>
	public int res_unload_req_flg;
	public bool game_btl_flg;
	public bool btl_release_tex_flg;
	public bool btl_release_tex_flg2;
	public bool emy_tex_png_flg;
	public bool rupi_active_lock;
	public int next_pause_wait;
	public int next_pause_on;
	public int route_key_wait;

	/// <summary>The page the web view shows, null while it is closed, and its scrolled page.</summary>
	public string web_view_url;
	public int web_view_page;

	readonly gameSystem sys;

	public GSYS(gameSystem sys)
	{
		this.sys = sys;
		for (int i = 0; i < OBJ_MAX; i++) {
			keep_read_fbx_name[i] = "\0";
			cobj_ply_motion_name[i] = string.Empty;
		}
	}

	/// <summary>
	/// Puts the model resource name into slot no. A model that the resources lack is an empty
	/// object of that name, with the animation component that the code plays its motions on.
	/// </summary>
	public void fbx_data_read(int no, string name)
	{
		if (cobj_data_obj[no] != null) {
			UnityEngine.Object.Destroy(cobj_data_obj[no]);
		}
		GameObject obj = Resources.Load(name) as GameObject;
		if (obj == null) {
			obj = new GameObject(name);
		}
		if (obj.GetComponent<Animation>() == null) {
			obj.AddComponent<Animation>();
		}
		cobj_data_obj[no] = obj;
		gobj3d_tbl[no] = obj;
		keep_read_fbx_name[no] = name;
	}

	/// <summary>Hangs the model of slot child under the model of slot parent, named name (the shadow under a character).</summary>
	public void obj_parent_set(int parent, int child, string name)
	{
		if (cobj_data_obj[parent] == null || cobj_data_obj[child] == null) {
			return;
		}
		cobj_data_obj[child].name = name;
		cobj_data_obj[child].transform.parent = cobj_data_obj[parent].transform;
	}

	/// <summary>Gives every renderer of slot obj_idx a material that shows texture tex_idx.</summary>
	public void set_material(int obj_idx, int tex_idx, int dblend, int flg, int reset_mode)
	{
		if (cobj_data_obj[obj_idx] == null) {
			return;
		}
		foreach (Renderer ren in cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>()) {
			Material mat = new Material((Shader)null);
			mat.mainTexture = sys.tex_tbl[tex_idx];
			ren.material = mat;
		}
	}

	// The web view: one page at a time over the game screen.
	public void webViewReq(string url, int ml, int mt, int mr, int md)
	{
		web_view_url = url;
		web_view_page = 0;
	}

	public void webViewExit()
	{
		web_view_url = null;
	}

	public void webViewPageUp()
	{
		if (web_view_url != null && web_view_page > 0) {
			web_view_page--;
		}
	}

	public void webViewPageDown()
	{
		if (web_view_url != null) {
			web_view_page++;
		}
	}

	// The sign-in and achievements service.
	public bool gpg_stat_chk()
	{
		return PlayGames.signed_in;
	}

	public void gpg_sign_in()
	{
		PlayGames.SignIn();
	}

	public void gpg_sign_out()
	{
		PlayGames.SignOut();
	}

	public void gpg_achievement_set(string identifier, float percent)
	{
		PlayGames.ReportProgress(identifier, percent);
	}

	public void gpg_achievement_show()
	{
		PlayGames.ShowAchievements();
	}

	// The route that a tap on the field walks along.
	public int route_ctrl_init(int mode)
	{
		throw new NotImplementedException("GSYS.route_ctrl_init");
	}

	public void route_ctrl_exec()
	{
		throw new NotImplementedException("GSYS.route_ctrl_exec");
	}

	public Pnt.Point2D next_map_posi_ctrl(int x, int y)
	{
		throw new NotImplementedException("GSYS.next_map_posi_ctrl");
	}

	public Pnt.Point2D next_map_posi_get(int x, int y, int tx, int ty, int chr_num)
	{
		throw new NotImplementedException("GSYS.next_map_posi_get");
	}

	public void next_map_posi_set_old(int x, int y)
	{
		throw new NotImplementedException("GSYS.next_map_posi_set_old");
	}

	public void next_map_old_set(int x, int y)
	{
		throw new NotImplementedException("GSYS.next_map_old_set");
	}

	public int easy_map_chk(int x, int y, int dx, int dy)
	{
		throw new NotImplementedException("GSYS.easy_map_chk");
	}
}
