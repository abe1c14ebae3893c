/*
 * Plays a timed table of camera steps in which the view direction is given as Euler angles and
 * interpolated as a rotation. Awake shifts waits by the global effect delay and records the
 * default position, rotation and field of view. Start offsets only positions by act_ver or
 * tag_ver. Update captures each step's start state on its first active frame and moves the camera
 * toward the step's target, or back to the defaults for an "end" step, writing to game_system and
 * the camera object.
 */
using UnityEngine;
using System;

[Serializable]
public class CamData2
{
	public string	PosMode;
	public float	camPosX = 0.0f;
	public float	camPosY = 0.0f;
	public float	camPosZ = 0.0f;
	public string	LookMode;
	/// <summary>
	/// Euler angles in degrees for the final camera rotation; never offset by act_ver or tag_ver.
	/// </summary>
	public float	LookAngX = 0.0f;
	public float	LookAngY = 0.0f;
	public float	LookAngZ = 0.0f;
	public float	wait = 0.0f;
	public float	camFov = 20.0f;
	public float	moveTime = 1.0f;
}

[Serializable]
public class cam_set2 : MonoBehaviour
{
	public	CamData2[]	c_dat;
	public	GameObject	now_cam_obj;
	public	Vector3		act_ver;
	public	Vector3		tag_ver;

	private	Vector3			kp_pos;
	private	Vector3			now_pos;
	private	Quaternion		kp_rot;
	private	Quaternion		now_rot;
	private	float			kp_fov;
	private	float			now_fov;
    private float			act_time;
	private	int				tbl_len;
	private bool[]			end_flg;
	private bool[]			fset_flg;

	void Awake()
	{
		kp_pos = Glb.Wk.game_system.def_cam_pos;
		kp_rot = Glb.Wk.game_system.def_cam_rot;
		kp_fov = Glb.Wk.game_system.field_of_view;

		tbl_len = c_dat.Length;
		for( int i=0; i<tbl_len; i++ ) {
			c_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	void Start()
	{
		for( int i=0; i<tbl_len; i++ ) {
			if( c_dat[i].PosMode == "act" ) {
				c_dat[i].camPosX += act_ver.x;
				c_dat[i].camPosY += act_ver.y;
				c_dat[i].camPosZ += act_ver.z;
			} else if( c_dat[i].PosMode == "tag" ) {
				c_dat[i].camPosX += tag_ver.x;
				c_dat[i].camPosY += tag_ver.y;
				c_dat[i].camPosZ += tag_ver.z;
			}
		}
		act_time = 0.0f;
		end_flg = new bool[tbl_len];
		fset_flg = new bool[tbl_len];
	}

	void Update()
	{
		Ray	lray = now_cam_obj.camera.ViewportPointToRay(new Vector3(0.5f,0.5f,0));
		for( int i=0; i<tbl_len; i++ ) {
			if( c_dat[i].wait <= act_time  &&  end_flg[i] == false ) {
				if( fset_flg[i] == false ) {
					// A zero wait starts from the defaults captured in Awake; otherwise the step
					// starts from the current game_system camera values.
					if( c_dat[i].wait == 0.0f ) {
						now_pos = kp_pos;
						now_rot = kp_rot;
						now_fov = kp_fov;
					} else {
						now_pos = Glb.Wk.game_system._cam;
						now_rot = Glb.Wk.game_system._rot;
						now_fov = Glb.Wk.game_system.field_of_view;
					}
					fset_flg[i] = true;
				}
				// An "end" step eases back to the defaults. It writes only to game_system, not to
				// the camera object, and ignores camFov.
				if( c_dat[i].PosMode == "end" || c_dat[i].LookMode == "end" ) {
					float	liwm;
					if( c_dat[i].moveTime != 0.0f ) {
						// Example: wait 1, moveTime 0.5 and act_time 1.25 give liwm 0.5; once liwm
						// reaches 1 the step snaps to its target and ends.
						liwm = (act_time - c_dat[i].wait) / c_dat[i].moveTime;
					} else {
						liwm = 1;
					}
					if( liwm >= 1.0f ) {
						liwm = 1.0f;
						if( c_dat[i].LookMode != "off" ) {
							Glb.Wk.game_system._rot = kp_rot;
						}
						if( c_dat[i].PosMode != "off" ) {
							Glb.Wk.game_system._cam = kp_pos;
						}
						if( kp_fov != now_fov ) {
							Glb.Wk.game_system.field_of_view = kp_fov;
						}
						end_flg[i] = true;
					} else {
						if( c_dat[i].LookMode != "off" ) {
							Glb.Wk.game_system._rot = Quaternion.Lerp( now_rot, kp_rot, liwm );
						}
						if( c_dat[i].PosMode != "off" ) {
							Glb.Wk.game_system._cam = Vector3.Lerp( now_pos, kp_pos, liwm );
						}
						if( kp_fov != now_fov ) {
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, kp_fov, liwm );
						}
					}
				} else {
					float	liwm;
					if( c_dat[i].moveTime != 0.0f ) {
						liwm = (act_time - c_dat[i].wait) / c_dat[i].moveTime;
					} else {
						liwm = 1;
					}
					if( liwm >= 1.0f ) {
						if( c_dat[i].PosMode != "off" ) {
							Glb.Wk.game_system._cam = new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ );
							// Mathf.Lerp clamps its factor, so with liwm at or above 1 this yields
							// exactly camFov.
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, liwm );
							now_cam_obj.camera.transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ) {
							Glb.Wk.game_system._rot = Quaternion.Euler(new Vector3( c_dat[i].LookAngX, c_dat[i].LookAngY, c_dat[i].LookAngZ ));
							now_cam_obj.camera.transform.rotation = Glb.Wk.game_system._rot;
						}
						liwm = 1.0f;
						end_flg[i] = true;
					} else {
						if( c_dat[i].PosMode != "off" ) {
							Glb.Wk.game_system._cam = Vector3.Lerp( now_pos, new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ ), liwm );
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, liwm );
							now_cam_obj.camera.transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ) {
							// Rotation blends from the captured start rotation to the Euler
							// target, so the view turns rather than tracking a point.
							Glb.Wk.game_system._rot = Quaternion.Lerp( now_rot, 
									Quaternion.Euler(new Vector3(c_dat[i].LookAngX,c_dat[i].LookAngY,c_dat[i].LookAngZ)), liwm );
							now_cam_obj.camera.transform.rotation = Glb.Wk.game_system._rot;
						}
					}
				}
			}
		}
        // The timer advances after the steps run, so steps with zero wait act on the very first
        // Update.
        act_time += Time.deltaTime;
	}
}
