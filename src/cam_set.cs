/*
 * Plays a timed table of camera steps. Awake shifts each step's wait by the global effect delay
 * and records the default camera position, rotation and field of view. Start adds the actor or
 * target offset to positions and look points. Update runs every step whose wait has passed,
 * captures its start state once, and interpolates toward the step's targets, or back to the
 * recorded defaults for an "end" step. Results go into Glb.Wk.game_system._cam, _rot and
 * field_of_view, and for ordinary steps also straight onto now_cam_obj's camera.
 */
using UnityEngine;
using System;

[Serializable]
public class CamData
{
	/// <summary>
	/// "act" or "tag" adds act_ver or tag_ver to the position, "end" returns to the defaults, "off"
	/// leaves position untouched, and any other value is an absolute position; LookMode works the
	/// same way for the look point.
	/// </summary>
	public string	PosMode;
	public float	camPosX = 0.0f;
	public float	camPosY = 0.0f;
	public float	camPosZ = 0.0f;
	public string	LookMode;
	public float	LookPosX = 0.0f;
	public float	LookPosY = 0.0f;
	public float	LookPosZ = 0.0f;
	public float	wait = 0.0f;
	public float	camFov = 20.0f;	//0:変化なし
	/// <summary>
	/// Seconds to reach the target; zero makes the step jump on its first active frame.
	/// </summary>
	public float	moveTime = 1.0f;
}

[Serializable]
public class cam_set : MonoBehaviour
{
	public	CamData[]	c_dat;
	public	GameObject	now_cam_obj;
	public	Vector3		act_ver;
	public	Vector3		tag_ver;

	private	Vector3			kp_pos;
	/// <summary>
	/// Start state shared by all steps: each step overwrites it on its first active frame, so
	/// overlapping steps interpolate from the latest starter's values.
	/// </summary>
	private	Vector3			now_pos;
	private	Vector3			now_look_pos;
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
			// Awake runs once per instance, so the delay is added to the table in place a single
			// time.
			c_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	void Start()
	{
		for( int i=0; i<tbl_len; i++ ) {
			// act_ver and tag_ver must be set before Start, because the offsets are baked into the
			// table here.
			if( c_dat[i].PosMode == "act" ) {
				c_dat[i].camPosX += act_ver.x;
				c_dat[i].camPosY += act_ver.y;
				c_dat[i].camPosZ += act_ver.z;
			} else if( c_dat[i].PosMode == "tag" ) {
				c_dat[i].camPosX += tag_ver.x;
				c_dat[i].camPosY += tag_ver.y;
				c_dat[i].camPosZ += tag_ver.z;
			}
			if( c_dat[i].LookMode == "act" ) {
				c_dat[i].LookPosX += act_ver.x;
				c_dat[i].LookPosY += act_ver.y;
				c_dat[i].LookPosZ += act_ver.z;
			} else if( c_dat[i].LookMode == "tag" ) {
				c_dat[i].LookPosX += tag_ver.x;
				c_dat[i].LookPosY += tag_ver.y;
				c_dat[i].LookPosZ += tag_ver.z;
			}
		}
		act_time = 0.0f;
		end_flg = new bool[tbl_len];
		fset_flg = new bool[tbl_len];
	}

	void Update()
	{
		// Ray through the screen centre; the point 10 units along it becomes the starting look
		// point.
		Ray	lray = now_cam_obj.camera.ViewportPointToRay(new Vector3(0.5f,0.5f,0));
		for( int i=0; i<tbl_len; i++ ) {
			if( c_dat[i].wait <= act_time  &&  end_flg[i] == false ) {
				if( fset_flg[i] == false ) {
					// A zero wait starts from the defaults captured in Awake; otherwise the step
					// starts from the live game_system camera values.
					if( c_dat[i].wait == 0.0f ) {
						now_pos = kp_pos;
						now_rot = kp_rot;
						now_fov = kp_fov;
					} else {
						now_pos = Glb.Wk.game_system._cam;
						now_rot = Glb.Wk.game_system._rot;
						now_fov = Glb.Wk.game_system.field_of_view;
					}
					now_look_pos = lray.GetPoint(10.0f);
					fset_flg[i] = true;
				}
				if( c_dat[i].PosMode == "end" || c_dat[i].LookMode == "end" ) {
					float	liwm;
					if( c_dat[i].moveTime != 0.0f ) {
						// Example: wait 0.5, moveTime 2 and act_time 1.5 give liwm 0.5, halfway
						// between start and target.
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
						// A camFov of 0 or 20 counts as no change.
						if( c_dat[i].camFov != 0.0f  &&  c_dat[i].camFov != 20.0f ) {
							Glb.Wk.game_system.field_of_view = c_dat[i].camFov;
							now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
						} else if( kp_fov != now_fov ) {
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
						if( c_dat[i].camFov != 0.0f  &&  c_dat[i].camFov != 20.0f ) {
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, liwm );
							now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
						} else if( kp_fov != now_fov ) {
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
							now_cam_obj.camera.transform.position = Glb.Wk.game_system._cam;
							if( c_dat[i].camFov != 0.0f ) {
								Glb.Wk.game_system.field_of_view = c_dat[i].camFov;
								now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
							}
						}
						if( c_dat[i].LookMode != "off" ) {
							now_cam_obj.camera.transform.LookAt(new Vector3(c_dat[i].LookPosX,c_dat[i].LookPosY,c_dat[i].LookPosZ));
							Glb.Wk.game_system._rot = now_cam_obj.camera.transform.rotation;
						}
						liwm = 1.0f;
						end_flg[i] = true;
					} else {
						if( c_dat[i].PosMode != "off" ) {
							Glb.Wk.game_system._cam = Vector3.Lerp( now_pos, new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ ), liwm );
							now_cam_obj.camera.transform.position = Glb.Wk.game_system._cam;
							if( c_dat[i].camFov != 0.0f ) {
								Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, liwm );
								now_cam_obj.camera.fieldOfView = Glb.Wk.game_system.field_of_view;
							}
						}
						if( c_dat[i].LookMode != "off" ) {
							Vector3	lvec = Vector3.Lerp( now_look_pos, new Vector3(c_dat[i].LookPosX,c_dat[i].LookPosY,c_dat[i].LookPosZ), liwm );
							now_cam_obj.camera.transform.LookAt(lvec);
							Glb.Wk.game_system._rot = now_cam_obj.camera.transform.rotation;
						}
					}
				}
			}
		}
        act_time += Time.deltaTime;
	}
}
