/*
 * Switches the acting character's animation at timed steps. When a step's wait passes, it starts
 * the step's clip once, by Play, CrossFade, Blend or Rewind, and sets the clip speed. Once
 * fade_time has elapsed, it stops the clip named by game_system.del_motion_name, or the Awake clip
 * when that name is empty, then clears the step's name so the step no longer runs. "end" requests
 * the motion that was playing at Awake.
 */
using UnityEngine;
using System;

[Serializable]
public class MotionData
{
	public string	mo_name;
	public float	fade_time = 0.0f;
	public float	wait = 0.0f;
	public float	ply_spd = 1.0f;
}

[Serializable]
public class motion : MonoBehaviour
{
	public MotionData[]	mo_dat;

	private GameObject	kp_act_obj;
	private string		kp_motion_name;
	private byte		kp_act_obj_idx;
    private float		act_time;
	private	int			tbl_len;
	private bool[]		req_flg;

	void Awake()
	{
		kp_act_obj_idx = Glb.Wk.game_system.now_act_ply_obj_idx;
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		kp_motion_name = Glb.Wk.game_system.now_ply_motion_name;
		tbl_len = mo_dat.Length;
		for( int i=0; i<tbl_len; i++ ) {
			mo_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	void Start()
	{
		act_time = 0.0f;
		req_flg = new bool[tbl_len];
	}

	void Update()
	{
		for( int i=0; i<tbl_len; i++ ) {
			if( mo_dat[i].mo_name != string.Empty  &&  mo_dat[i].wait <= act_time ) {
				if( act_time - mo_dat[i].wait >= mo_dat[i].fade_time  &&  kp_act_obj != null ) {
					if( Glb.Wk.game_system.del_motion_name == string.Empty ) {
						kp_act_obj.animation[kp_motion_name].speed = 1.0f;
						kp_act_obj.animation.Stop(kp_motion_name);
					} else {
						kp_act_obj.animation[Glb.Wk.game_system.del_motion_name].speed = 1.0f;
						kp_act_obj.animation.Stop(Glb.Wk.game_system.del_motion_name);
					}
				}
				if( req_flg[i] == false ) {
					string	lstr;
					if( mo_dat[i].mo_name == "end" ) {
						lstr = kp_motion_name;
					} else {
						lstr = mo_dat[i].mo_name;
					}
					if( kp_act_obj != null ) {
						Glb.Wk.game_system.btl_animation_obj_chg_sub(kp_act_obj_idx,lstr);
						if( mo_dat[i].fade_time == 0.0f ) {
							kp_act_obj.animation.Play(lstr);
						} else {
							// A negative speed rewinds the clip instead of fading, and the speed
							// is then set to its absolute value; a zero speed leaves the clip's
							// speed unchanged.
							if( mo_dat[i].ply_spd < 0.0f ) {
								kp_act_obj.animation.Rewind(lstr);
							} else {
								// Returning to the Awake clip blends it in to full weight; any
								// other clip cross-fades.
								if( lstr == kp_motion_name ) {
									kp_act_obj.animation.Blend(lstr, 1.0f, mo_dat[i].fade_time);
								} else {
									kp_act_obj.animation.CrossFade(lstr, mo_dat[i].fade_time);
								}
							}
						}
						if( mo_dat[i].ply_spd != 0.0f ) {
							if( mo_dat[i].ply_spd < 0.0f ) {
								kp_act_obj.animation[lstr].speed = mo_dat[i].ply_spd * -1;
							} else {
								kp_act_obj.animation[lstr].speed = mo_dat[i].ply_spd;
							}
						}
					}
					req_flg[i] = true;
				}
				if( act_time - mo_dat[i].wait >= mo_dat[i].fade_time ) {
					// Records the newest non-"end" clip in game_system once its fade has
					// completed; the stop check reads this name.
					if( mo_dat[i].mo_name != "end" ) {
						Glb.Wk.game_system.del_motion_name = mo_dat[i].mo_name;
					}
					mo_dat[i].mo_name = string.Empty;
				}
			}
		}
        act_time += Time.deltaTime;
	}
}
