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
		// A model without art still has its default clip, as every model of the game has.
		if (obj.GetComponent<Animation>().clip == null) {
			obj.GetComponent<Animation>().clip = new AnimationClip { name = name };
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

	// The route that a tap on the field walks along. next_map_posi_get searches it from the
	// leader's cell to the tapped cell, breadth first over the map cells (60 px), entering a cell
	// when the game's walk test passes (map_hit_get below atrWlk[1]) and no character stands on it.
	// next_map_posi_ctrl hands its points out one cell at a time; the touch code (gameSystem.MenuTouch.cs)
	// makes each one the walking target ply_next_pos_x/y, which ply_next_pos_key_get turns into the
	// direction bits that gctrl_player_main walks by, as if the pad were held.
	public const int ROUTE_KEY_WAIT = 8;

	/// <summary>
	/// Frames for which next_map_posi_get refuses a tap (the touch code then drops it), so that the
	/// touch which closed a message or a menu does not also walk. route_ctrl_init(1) sets it and
	/// route_ctrl_exec counts it down; the touch code clears it to replay a zoomed tap at once, and
	/// the slide code when a slide stops.
	/// </summary>
	public int route_key_wait;

	// The route's points in cells, route_cnt of them from the start cell; route_idx is the point
	// handed out last (the walking target). route_talk is 1 when the goal is the character to talk
	// to: the leader only turns to face it.
	short[] route_x = new short[gameSystem.MAP_SIZE_X * gameSystem.MAP_SIZE_Y];
	short[] route_y = new short[gameSystem.MAP_SIZE_X * gameSystem.MAP_SIZE_Y];
	int route_cnt;
	int route_idx;
	int route_talk;
	int route_goal_x;
	int route_goal_y;
	// The search: the cell each cell was entered from (-1 not yet), and the queue of cells to expand.
	int[] route_from = new int[gameSystem.MAP_SIZE_X * gameSystem.MAP_SIZE_Y];
	int[] route_que = new int[gameSystem.MAP_SIZE_X * gameSystem.MAP_SIZE_Y];

	/// <summary>
	/// 0 forgets the route. 1 forgets it and holds taps back for ROUTE_KEY_WAIT frames (a map load, a
	/// battle, a menu or locked script, a slide, a key). 3 changes nothing and answers 1 while a
	/// route is being walked, so that another key cancels it; the other modes answer 0.
	/// </summary>
	public int route_ctrl_init(int mode)
	{
		if (mode == 3) {
			return (route_cnt != 0) ? 1 : 0;
		}
		route_cnt = 0;
		route_idx = 0;
		route_talk = 0;
		if (mode == 1) {
			route_key_wait = ROUTE_KEY_WAIT;
		}
		return 0;
	}

	/// <summary>
	/// Runs once a map frame while the field is free (no script lock, message, effect or menu),
	/// before the leader moves. It counts route_key_wait down. When the leader stands on the point it
	/// reached last and a character has stepped onto the next one, it searches again from there and
	/// makes the new next point the walking target (ply_next_pos_x/y), so the walk goes round.
	/// </summary>
	public void route_ctrl_exec()
	{
		if (route_key_wait > 0) {
			route_key_wait--;
		}
		if (route_idx <= 0 || route_idx >= route_cnt) {
			return;
		}
		// The talk target is the character itself: it is meant to block the last step.
		if (route_talk != 0 && route_idx == route_cnt - 1
			&& route_x[route_idx] == route_goal_x && route_y[route_idx] == route_goal_y) {
			return;
		}
		gameSystem.GameLib app = sys.gameLibWork;
		int num = app.plyIdx;
		int cx = route_x[route_idx - 1];
		int cy = route_y[route_idx - 1];
		if (app.gchr_x[num] != cx * 60 || app.gchr_y[num] != cy * 60
			|| app.ply_next_pos_x != route_x[route_idx] * 60 || app.ply_next_pos_y != route_y[route_idx] * 60) {
			return;
		}
		if (sys.chr_hit_chk(app, num, (short)(route_x[route_idx] * 60), (short)(route_y[route_idx] * 60), 0) < 0) {
			return;
		}
		// Without a way round the walk stays blocked and its own stuck check drops the target.
		route_search(app, cx, cy, route_goal_x, route_goal_y, route_talk);
		if (route_cnt > 1) {
			route_idx = 1;
			app.ply_next_pos_x = (short)(route_x[1] * 60);
			app.ply_next_pos_y = (short)(route_y[1] * 60);
		}
	}

	/// <summary>
	/// The next point of the route, in pixels, for the leader at (x, y): the point after the one the
	/// leader stands on, or the first point while it stands on none (so a leader between two cells
	/// lines up first), skipping the start when the leader is already on its way to the second
	/// point. At the last point the route ends: (-1, -1), which the touch code takes as arrival.
	/// </summary>
	public Pnt.Point2D next_map_posi_ctrl(int x, int y)
	{
		int i;
		for (i = route_idx; i < route_cnt; i++) {
			if (route_x[i] * 60 == x && route_y[i] * 60 == y) {
				route_idx = i + 1;
				break;
			}
		}
		if (route_idx == 0 && route_cnt > 1) {
			int x0 = route_x[0] * 60, y0 = route_y[0] * 60;
			int x1 = route_x[1] * 60, y1 = route_y[1] * 60;
			if (x >= Math.Min(x0, x1) && x <= Math.Max(x0, x1) && y >= Math.Min(y0, y1) && y <= Math.Max(y0, y1)) {
				route_idx = 1;
			}
		}
		if (route_idx >= route_cnt) {
			route_ctrl_init(0);
			return new Pnt.Point2D(-1, -1);
		}
		return new Pnt.Point2D(route_x[route_idx] * 60, route_y[route_idx] * 60);
	}

	/// <summary>
	/// Searches the route from the leader at (x, y) to the tapped cell at (tx, ty) (pixels) and
	/// answers the target to show: the tapped cell when the route reaches it; otherwise the reached
	/// cell nearest to it, negated, which the touch code walks to without showing. chr_num is what
	/// the tap hit: a character or box (below 1000) is the goal itself, and the route ends by facing
	/// it; a warp (1000 + index), nothing (-1) or a blocked cell on a ride (9999) is a cell to walk
	/// to. (-1, -1) refuses the tap: taps held back by route_key_wait, or no step to take. A target
	/// of -1 (route_search_loop after the leader crossed the loop edge, when no target was shown)
	/// answers the leader's own position negated: the walk ends where it is.
	/// </summary>
	public Pnt.Point2D next_map_posi_get(int x, int y, int tx, int ty, int chr_num)
	{
		gameSystem.GameLib app = sys.gameLibWork;
		if (tx == -1 || ty == -1) {
			route_ctrl_init(0);
			return new Pnt.Point2D(-x, -y);
		}
		if (route_key_wait > 0) {
			return new Pnt.Point2D(-1, -1);
		}
		int gx = (tx >= 0) ? tx / 60 : (tx - 59) / 60;
		int gy = (ty >= 0) ? ty / 60 : (ty - 59) / 60;
		int talk = (chr_num >= 0 && chr_num < 1000) ? 1 : 0;
		int reached = route_search(app, (x + 30) / 60, (y + 30) / 60, gx, gy, talk);
		if (route_cnt < 2) {
			route_ctrl_init(0);
			return new Pnt.Point2D(-1, -1);
		}
		if (reached != 0) {
			return new Pnt.Point2D(gx * 60, gy * 60);
		}
		return new Pnt.Point2D(-route_x[route_cnt - 1] * 60, -route_y[route_cnt - 1] * 60);
	}

	/// <summary>
	/// Breadth-first search from cell (sx, sy) to cell (gx, gy) on the map (map_size_x/y cells; off
	/// the map blocks). The route, start included, goes into route_x/y; it ends at the goal when the
	/// goal is reached (answer 1), otherwise at the reached cell nearest to the goal (answer 0). With
	/// talk set the goal is entered whatever stands there, and only as the last step.
	/// </summary>
	int route_search(gameSystem.GameLib app, int sx, int sy, int gx, int gy, int talk)
	{
		int w = app.map_size_x;
		int h = app.map_size_y;
		route_cnt = 0;
		route_idx = 0;
		route_talk = talk;
		route_goal_x = gx;
		route_goal_y = gy;
		if (sx < 0 || sy < 0 || sx >= w || sy >= h) {
			return 0;
		}
		for (int i = 0; i < w * h; i++) {
			route_from[i] = -1;
		}
		int start = sy * w + sx;
		int best = start;
		int best_d = (sx - gx) * (sx - gx) + (sy - gy) * (sy - gy);
		int head = 0;
		int tail = 0;
		int found = 0;
		route_from[start] = start;
		route_que[tail++] = start;
		while (head < tail) {
			int c = route_que[head++];
			int cx = c % w;
			int cy = c / w;
			if (cx == gx && cy == gy) {
				best = c;
				found = 1;
				break;
			}
			int d = (cx - gx) * (cx - gx) + (cy - gy) * (cy - gy);
			if (d < best_d) {
				best = c;
				best_d = d;
			}
			// Right, up, left, down: the facing codes 0 to 3.
			for (int k = 0; k < 4; k++) {
				int nx = cx + ((k == 0) ? 1 : (k == 2) ? -1 : 0);
				int ny = cy + ((k == 3) ? 1 : (k == 1) ? -1 : 0);
				if (nx < 0 || ny < 0 || nx >= w || ny >= h || route_from[ny * w + nx] != -1) {
					continue;
				}
				if ((talk != 0 && nx == gx && ny == gy) || route_cel_chk(app, nx, ny)) {
					route_from[ny * w + nx] = c;
					route_que[tail++] = ny * w + nx;
				}
			}
		}
		// Back from the end to the start, then turned round.
		for (int c = best; ; c = route_from[c]) {
			route_x[route_cnt] = (short)(c % w);
			route_y[route_cnt] = (short)(c / w);
			route_cnt++;
			if (c == start) {
				break;
			}
		}
		Array.Reverse(route_x, 0, route_cnt);
		Array.Reverse(route_y, 0, route_cnt);
		return found;
	}

	// A cell the leader may enter: the walk test passes and no character stands on it (the same
	// probe at the cell's corner as the touch code's).
	bool route_cel_chk(gameSystem.GameLib app, int cx, int cy)
	{
		if (sys.map_hit_get(app, app.plyIdx, cx, cy) >= app.atrWlk[1]) {
			return false;
		}
		return sys.chr_hit_chk(app, app.plyIdx, (short)(cx * 60), (short)(cy * 60), 0) < 0;
	}

	// The touch code records the leader's positions for the route; the route reads the leader's
	// position from its arguments instead, so these keep nothing.
	public void next_map_posi_set_old(int x, int y)
	{
	}

	public void next_map_old_set(int x, int y)
	{
	}

	/// <summary>
	/// 1 when the leader at (x, y), a multiple of 30 px, may take the next half cell in direction
	/// (dx, dy): every cell under its 60 px square there passes the walk test. Characters are left to
	/// the walk itself, so a step towards the character to talk to turns the leader to face it.
	/// </summary>
	public int easy_map_chk(int x, int y, int dx, int dy)
	{
		gameSystem.GameLib app = sys.gameLibWork;
		x += dx * 30;
		y += dy * 30;
		if (x < 0 || y < 0) {
			return 0;
		}
		for (int cx = x / 60; cx <= (x + 59) / 60; cx++) {
			for (int cy = y / 60; cy <= (y + 59) / 60; cy++) {
				if (cx >= app.map_size_x || cy >= app.map_size_y || sys.map_hit_get(app, app.plyIdx, cx, cy) >= app.atrWlk[1]) {
					return 0;
				}
			}
		}
		return 1;
	}
}
