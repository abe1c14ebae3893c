/*
 * Scales the acting character through a table of timed target scales, interpolating from its scale
 * when each step began.
 */
using UnityEngine;
using System;

[Serializable]
public class ScaleData
{
	public float	x = 0.0f;
	public float	y = 0.0f;
	public float	z = 0.0f;
	public float	wait = 0.0f;
	public float	time = 0.0f;
}

[Serializable]
public class chr_scale : MonoBehaviour
{
	public ScaleData[]	sc_dat;

	private GameObject	kp_act_obj;
	private Vector3		kp_scale;
	private Vector3		now_scale;
    private float		act_time;
	private	int			tbl_len;
	private bool[]		fset_flg;
	private bool[]		end_flg;

	void Awake()
	{
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		kp_scale = Glb.Wk.game_system.now_act_ply_scale;
		tbl_len = sc_dat.Length;
		for( int i=0; i<tbl_len; i++ ) {
			sc_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
			// Table values are factors of the scale recorded at Awake: x of 2 with a base x of 0.5
			// gives a target of 1.
			sc_dat[i].x *= kp_scale.x;
			sc_dat[i].y *= kp_scale.y;
			sc_dat[i].z *= kp_scale.z;
		}
	}

	void Start()
	{
		act_time = 0.0f;
		fset_flg = new bool[tbl_len];
		end_flg = new bool[tbl_len];
	}

	void Update()
	{
		for( int i=0; i<tbl_len; i++ ) {
			if( sc_dat[i].wait <= act_time ) {
				if( fset_flg[i] == false ) {
					// A zero wait starts from the Awake scale; otherwise the step starts from the
					// live localScale.
					if( sc_dat[i].wait == 0.0f ) {
						now_scale = kp_scale;
					} else {
						if( kp_act_obj != null ) {
							now_scale = kp_act_obj.transform.localScale;
						}
					}
					fset_flg[i] = true;
				}
				float	lwa = act_time - sc_dat[i].wait;
				float	liwm = 1;
				if( end_flg[i] == false ) {
					if( sc_dat[i].time != 0.0f ) {
						liwm = (act_time - sc_dat[i].wait) / sc_dat[i].time;
					}
					// A zero time snaps straight to the target; either way the step ends once liwm
					// reaches 1.
					if( liwm >= 1.0f || sc_dat[i].time == 0.0f ) {
						liwm = 1.0f;
						end_flg[i] = true;
					}
					if( kp_act_obj != null ) {
						// Example: start 1, target 3 and liwm 0.5 give a scale of 2 on that axis.
						kp_act_obj.transform.localScale = Vector3.Lerp( now_scale, new Vector3(sc_dat[i].x,sc_dat[i].y,sc_dat[i].z), liwm );
					}
				}
			}
		}
        act_time += Time.deltaTime;
	}
}
