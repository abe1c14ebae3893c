/*
 * Moves the acting character through a table of timed world positions; each step interpolates from
 * where the character was when the step began to the step's x, y, z.
 */
using UnityEngine;
using System;

[Serializable]
public class MoveData
{
	public int		mode = 0;
	public float	x = 0.0f;
	public float	y = 0.0f;
	public float	z = 0.0f;
	public float	wait = 0.0f;
	public float	time = 0.0f;
}

[Serializable]
public class chr_mov : MonoBehaviour
{
	public MoveData[]	mv_dat;

	private GameObject	kp_act_obj;
	private Vector3		kp_pos;
	private Vector3		now_pos;
    private float		act_time;
	private	int			tbl_len;
	private bool[]		fset_flg;
	private bool[]		end_flg;

	void Awake()
	{
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		// Position recorded at Awake; steps with zero wait start from it instead of the live
		// position.
		kp_pos = Glb.Wk.game_system.now_act_ply_pos;
		tbl_len = mv_dat.Length;
		for( int i=0; i<tbl_len; i++ ) {
			mv_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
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
			if( mv_dat[i].wait <= act_time ) {
				if( fset_flg[i] == false ) {
					if( mv_dat[i].wait == 0.0f ) {
						now_pos = kp_pos;
					} else {
						if( kp_act_obj != null ) {
							now_pos = kp_act_obj.transform.position;
						}
					}
					fset_flg[i] = true;
				}
				float	lwa = act_time - mv_dat[i].wait;
				float	liwm = 1;
				if( end_flg[i] == false ) {
					if( mv_dat[i].time != 0.0f ) {
						liwm = (act_time - mv_dat[i].wait) / mv_dat[i].time;
					}
					// A zero time, or elapsed time past it, snaps to the target and ends the step;
					// ended steps leave the position alone.
					if( liwm >= 1.0f  ||  mv_dat[i].time == 0.0f ) {
						liwm = 1.0f;
						end_flg[i] = true;
					}
					if( kp_act_obj != null ) {
						// Example: start (0,0,0), target (4,0,0) and liwm 0.25 put the character
						// at (1,0,0).
						kp_act_obj.transform.position = Vector3.Lerp( now_pos, new Vector3(mv_dat[i].x,mv_dat[i].y,mv_dat[i].z), liwm );
					}
				}
			}
		}
        act_time += Time.deltaTime;
	}
}
