// The host's part for the battle effect components, and no more: the game is started with the
// given script (as the README starts it), the hero's model in slot 0 of GSYS is the acting
// character, and each component is put on an effect object with a table of steps, as an effect's
// asset fills it. Frames run until its steps are over; it prints what the component changed.
//
//   dotnet run --project example -- effects example/title.txt
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Effects
{
	/// <summary>A line for each component's values every tenth of a second that they changed in.</summary>
	public static IEnumerable<string> Run(IEnumerable<string> start)
	{
		foreach (var _ in Host.Run(400, start)) { }
		var gs = Glb.Wk.game_system;
		var cam = Glb.Wk.main_camear;
		gs.GSYS.fbx_data_read(0, "cha/cha00");
		var actor = gs.GSYS.cobj_data_obj[0];
		actor.transform.position = new Vector3(1.5f, 0, 0);
		actor.animation.wrapMode = WrapMode.Loop;
		actor.animation.Play("motion00");
		gs.now_act_ply_obj_idx = 0;
		gs.now_act_ply_obj = actor;
		gs.now_act_ply_pos = actor.transform.position;
		gs.now_act_ply_scale = actor.transform.localScale;
		gs.now_ply_motion_name = "motion00";
		gs.del_motion_name = "";
		// The battle's default camera.
		gs.def_cam_pos = gs._cam = cam.transform.position = new Vector3(0, 3, -8);
		cam.transform.LookAt(Vector3.zero);
		gs.def_cam_rot = gs._rot = cam.transform.rotation;
		gs.field_of_view = cam.fieldOfView = 40;

		string camera() => $"cam {gs._cam} rot {Angles(gs._rot)} fov {gs.field_of_view:F1}";
		gs.req_efe_delay = 0.2f;
		yield return $"cam_set req_efe_delay {gs.req_efe_delay:F1}";
		var c1 = Effect<cam_set>();
		c1.now_cam_obj = cam.gameObject;
		c1.act_ver = actor.transform.position;
		c1.c_dat = new[] {
			new CamData { PosMode = "act", camPosX = 0, camPosY = 1.5f, camPosZ = -3, LookMode = "act", LookPosY = 1, camFov = 30, moveTime = 0.4f },
			new CamData { PosMode = "end", LookMode = "end", wait = 0.8f, moveTime = 0.4f } };
		foreach (var l in Frames(c1, 1.6f, camera)) yield return l;
		gs.req_efe_delay = 0;
		var c2 = Effect<cam_set2>();
		c2.now_cam_obj = cam.gameObject;
		c2.c_dat = new[] {
			new CamData2 { PosMode = "pos", camPosX = 4, camPosY = 2, camPosZ = -4, LookMode = "ang", LookAngX = 15, LookAngY = -45, camFov = 35, moveTime = 0.4f },
			new CamData2 { PosMode = "end", LookMode = "end", wait = 0.8f, moveTime = 0.4f } };
		foreach (var l in Frames(c2, 1.4f, camera)) yield return l;

		var m = Effect<chr_mov>();
		m.mv_dat = new[] { new MoveData { x = 0.5f, time = 0.4f }, new MoveData { x = 1.5f, wait = 0.8f, time = 0.4f } };
		foreach (var l in Frames(m, 1.4f, () => $"pos {actor.transform.position}")) yield return l;
		var r = Effect<chr_rot>();
		r.r_dat = new[] { new RotData { y = 1, angle = 90, time = 0.4f }, new RotData { wait = 0.8f, time = 0.4f } };
		foreach (var l in Frames(r, 1.4f, () => $"rot {Angles(actor.transform.rotation)}")) yield return l;
		var s = Effect<chr_scale>();
		s.sc_dat = new[] { new ScaleData { x = 1.5f, y = 1.5f, z = 1.5f, time = 0.4f }, new ScaleData { x = 1, y = 1, z = 1, wait = 0.8f, time = 0.4f } };
		foreach (var l in Frames(s, 1.4f, () => $"scale {actor.transform.localScale}")) yield return l;

		// The effect's own mesh, whose particle material has the grey tint.
		var col = Effect<col_set>();
		var mat = new Material("Particles/Additive");
		mat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		col.gameObject.AddComponent<MeshRenderer>().material = mat;
		col.c_set = new[] { new ColSet { r = 255, g = 64, b = 0, a = 255, time = 0.4f }, new ColSet { r = 128, g = 128, b = 128, a = 0, wait = 0.8f, time = 0.4f } };
		foreach (var l in Frames(col, 1.4f, () => $"tint {mat.GetColor("_TintColor")}")) yield return l;

		var mo = Effect<motion>();
		mo.mo_dat = new[] { new MotionData { mo_name = "motion05", ply_spd = 2, fade_time = 0.2f }, new MotionData { mo_name = "end", fade_time = 0.4f, wait = 0.8f } };
		foreach (var l in Frames(mo, 1.4f, () => string.Join(", ", actor.animation.Cast<AnimationState>().Where(a => a.enabled)
			.Select(a => $"{a.name} weight {a.weight:F2} speed {a.speed:F1}")))) yield return l;

		// An effect's own camera, drawing over the game's as its layer cameras do.
		var cl = Effect<clear>();
		cl.gameObject.AddComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		foreach (var l in Frames(cl, 0.1f, () => string.Join(", ", GL.clears.Select(c => $"{c.camera.name} ({c.camera.clearFlags}) colour {c.color} depth {c.depth}")))) yield return l;
	}

	/// <summary>Euler angles in tenths of a degree, 360 read as 0.</summary>
	static string Angles(Quaternion q)
	{
		var e = q.eulerAngles;
		float a(float v) => (float)Math.Round(v, 1) % 360;
		return new Vector3(a(e.x), a(e.y), a(e.z)).ToString();
	}

	static T Effect<T>() where T : MonoBehaviour => new GameObject("ef_" + typeof(T).Name).AddComponent<T>();

	/// <summary>Runs the effect's frames and removes it; the values every tenth of a second that changed them.</summary>
	static IEnumerable<string> Frames(MonoBehaviour c, float seconds, Func<string> values)
	{
		string last = null;
		int n = (int)Math.Round(seconds / Time.deltaTime);
		for (int f = 0; f <= n; f++)
		{
			Engine.Frame();
			var v = values();
			if (f % 3 == 0 && v != last) yield return $"{c.GetType().Name} t={f * Time.deltaTime:F1} {v}";
			if (f % 3 == 0) last = v;
		}
		UnityEngine.Object.Destroy(c.gameObject);
	}
}
