/*
 * The particle spawner of the scene object "Particle2": each request becomes a child object named
 * after its effect, placed where the game asks, and removed once its time has run out.
 */
using UnityEngine;

public class ParticleScript2 : MonoBehaviour
{
	/// <summary>How many frames a particle object stays.</summary>
	public const int LIFE = 30;

	class Life : MonoBehaviour
	{
		public int frames = LIFE;
		void Update()
		{
			if (--frames <= 0) Object.Destroy(gameObject);
		}
	}

	GameObject spawn(string name, Vector3 pos)
	{
		var obj = new GameObject(name);
		obj.transform.parent = transform;
		obj.transform.position = pos;
		obj.AddComponent<Life>();
		return obj;
	}

	/// <summary>The small burst under a finger: screen pixels.</summary>
	public void make_particle(int x, int y)
	{
		spawn("touch", new Vector3(x, y, 0));
	}

	public void make_particle2(string name, float x, float y, float z, float sx, float sy, float sz, float rot_y, float x_vec, Vector3 tag, Vector3 tag2, float vol, string par_name, int mode, bool mo_flg)
	{
		var obj = spawn(name, new Vector3(x, y, z));
		obj.transform.localScale = new Vector3(sx, sy, sz);
		obj.transform.rotation = Quaternion.Euler(0, rot_y, 0);
	}
}
