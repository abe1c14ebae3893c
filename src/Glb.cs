/*
 * The game's globals: the running gameSystem and the scene objects that the battle effect
 * components and the drawing code reach without a reference of their own (Wk), and the constants
 * that the drawing and loading code shares (Def).
 */
using UnityEngine;

public static class Glb
{
	public static class Wk
	{
		public static gameSystem game_system;
		public static Camera main_camear;
		public static ParticleScript2 touch_particle;
		/// <summary>Set when a movie is asked for; 0 again once it has been played.</summary>
		public static int mv_req_flg;
		/// <summary>0 plays movies filling the screen with the aspect kept, otherwise stretched.</summary>
		public static int mv_nexus_flg;
	}

	public static class Def
	{
		public const int SPR_BLEND_NORMAL = 0;
		public const int SPR_BLEND_ADD = 1;
		// The stages of map_img_set, counted by map_img_set_cnt; 0 loads nothing.
		public const int IMG_MAP_SET_FONT = 1;
		public const int IMG_MAP_SET_JYOU = 2;
		public const int IMG_MAP_SET_HIJYOU = 3;
	}
}
