/*
 * Rotates the acting character through a table of timed steps. A step with axis (0,0,0) eases back
 * to the rotation saved when the first axis step ran. Any other axis turns the character by angle,
 * either spread over time or, for a negative time, applied in full on each of -time frames.
 */
using UnityEngine;
using System;

[Serializable]
public class RotData
{
	public float	x = 0.0f;
	public float	y = 0.0f;
	public float	z = 0.0f;
	public float	angle = 0.0f;
	public float	time = 0.0f;
	public float	wait = 0.0f;
}

[Serializable]
public class chr_rot : MonoBehaviour
{
	public RotData[]	r_dat;

	private GameObject	kp_act_obj;
	private Quaternion	kp_qua;
	private Quaternion	now_qua;
	private Vector3		kp_pos;
	private Vector3		now_pos;
	/// <summary>
	/// World position of the child named "body", refreshed on each frame an axis step runs; it
	/// keeps its previous value, initially the origin, if no such child is found.
	/// </summary>
	private Vector3		body_pos = new Vector3(0.0f,0.0f,0.0f);
    private float		act_time;
	private	int			tbl_len;
	private bool[]		fset_flg;
	private bool[]		end_flg;
	private byte[]		plus_cnt;
	private bool		body_pos_get_flg;
	private Transform[]	trans;
	

	void Awake()
	{
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		tbl_len = r_dat.Length;
		for( int i=0; i<tbl_len; i++ ) {
			r_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	void Start()
	{
		act_time = 0.0f;
		body_pos_get_flg = false;
		trans = kp_act_obj.GetComponentsInChildren<Transform>();
		fset_flg = new bool[tbl_len];
		end_flg = new bool[tbl_len];
		plus_cnt = new byte[tbl_len];
	}

	void Update()
	{
		for( int i=0; i<tbl_len; i++ ) {
			if( r_dat[i].wait <= act_time && end_flg[i] == false ) {
				if( r_dat[i].x == 0  &&  r_dat[i].y == 0  &&  r_dat[i].z == 0 ) {
					if( fset_flg[i] == false ) {
						if( r_dat[i].wait == 0.0f ) {
							now_qua = kp_qua;
						} else {
							now_qua = kp_act_obj.transform.rotation;
						}
						fset_flg[i] = true;
					}
					float	liwm = (act_time - r_dat[i].wait) / r_dat[i].time;
					if( liwm >= 1.0f ) {
						liwm = 1.0f;
						kp_act_obj.transform.rotation = kp_qua;
						end_flg[i] = true;
					} else {
						kp_act_obj.transform.rotation = Quaternion.Lerp( now_qua, kp_qua, liwm );
					}
				} else {
					trans = kp_act_obj.GetComponentsInChildren<Transform>();
					int	num = trans.Length;
					for( int j=0; j<num; j++ ) {
						if( String.Compare(trans[j].gameObject.name,"body") == 0 ) {
							body_pos = trans[j].position;
							break;
						}
					}
					if( body_pos_get_flg == false ) {
						body_pos_get_flg = true;
						kp_qua = kp_act_obj.transform.rotation;
					}
					float	langle = r_dat[i].angle;
					if( r_dat[i].time > 0.0f ) {
						float	liwm = (act_time - r_dat[i].wait) / r_dat[i].time;
						if( liwm >= 1.0f ) {
							liwm = 1.0f;
							kp_act_obj.transform.rotation = kp_qua;
							end_flg[i] = true;
						} else {
							langle = r_dat[i].angle * liwm;
						}
						// Timed steps reset to the saved rotation each frame before turning by
						// angle * liwm, so the turn is measured from that base and does not
						// accumulate.
						kp_act_obj.transform.rotation = kp_qua;
					}
					// A pure Y axis turns the character about its own pivot in local space; any
					// other axis orbits the body position about a world axis.
					if( r_dat[i].x == 0  &&  r_dat[i].y != 0  &&  r_dat[i].z == 0 ) {
						kp_act_obj.transform.Rotate( new Vector3(r_dat[i].x, r_dat[i].y, r_dat[i].z), langle );
					} else {
						kp_act_obj.transform.RotateAround( body_pos, new Vector3(r_dat[i].x, r_dat[i].y, r_dat[i].z), langle );
					}
					if( r_dat[i].time > 0.0f ) {
						if( r_dat[i].wait + r_dat[i].time < act_time ) {
							end_flg[i] = true;
						}
					} else {
						// Untimed steps add the full angle on every frame: time -3 with angle 10
						// runs three frames and ends 30 degrees turned; time 0 runs once.
						plus_cnt[i]++;
						if( (r_dat[i].time * -1) <= plus_cnt[i] ) {
							end_flg[i] = true;
						}
					}
				}
			}
		}
        act_time += Time.deltaTime;
	}
}
