/*
 * The particle spawner of the scene object "Particle2": each request becomes a child object named
 * after its effect, placed where the game asks, and removed once its time has run out. An effect
 * below 5000, which efe_req counts in req_efe_idx, takes itself off that count as it ends, so that
 * efe_control frees the slots once none is left.
 */
using UnityEngine;

public class ParticleScript2 : MonoBehaviour
{
	/// <summary>How many frames a particle object stays.</summary>
	public const int LIFE = 30;

	class Life : MonoBehaviour
	{
		public int frames = LIFE;
		public bool counted;
		void Update()
		{
			if (--frames > 0) return;
			if (counted && Glb.Wk.game_system.req_efe_idx > 0) Glb.Wk.game_system.req_efe_idx--;
			Object.Destroy(gameObject);
		}
	}

	Life spawn(string name, Vector3 pos)
	{
		var obj = new GameObject(name);
		obj.transform.parent = transform;
		obj.transform.position = pos;
		return obj.AddComponent<Life>();
	}

	/// <summary>The small burst under a finger: screen pixels.</summary>
	public void make_particle(int x, int y)
	{
		spawn("touch", new Vector3(x, y, 0));
	}

	public void make_particle2(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec, Vector3 tag, Vector3 tag2, float vol, string par_name, int mode, bool mo_flg)
	{
		var life = spawn(name, new Vector3(x, y, z));
		life.counted = int.Parse(name.Substring(name.LastIndexOf('f') + 1)) < 5000;
		var obj = life.gameObject;
		obj.transform.localScale = new Vector3(sx, sy, sz);
		obj.transform.rotation = Quaternion.Euler(0, rot_y, 0);
	}
}
