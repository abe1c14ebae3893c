/*
 * Tints, hides and animates battle models, places the 3D camera with shake and letterboxing, and
 * turns each frame's touch, mouse and key input into queued events. onTouchEvent runs once per
 * frame. It maps up to three contacts into game coordinates and gives each one a slot from 0 to 2.
 * It then sends press (0), release (1) and move (2) events through onTouchEventSub, which writes
 * them into the sys_touch_on_buff ring under sys_touch_swap. The old_mv_x and old_mv_y arrays are
 * shared state across frames: -1 marks a slot that is not held. Pinch state carries between frames
 * through pinch_old_dist, with 9999 meaning no previous distance.
 */
using UnityEngine;
using System;

public partial class gameSystem 
{
	/// <summary>
	/// Colour is the ambient-table row for app.keep_btl_field multiplied component-wise by r, g, b
	/// and a. For example, a row of (0.8, 0.8, 0.8, 1) with r = g = b = 1 and a = 0.5 gives (0.8,
	/// 0.8, 0.8, 0.5). An empty ren_name tints every renderer; any other value tints only renderers
	/// with that exact name.
	/// </summary>
	private void g3d_col_set_chr_sub( gameSystem.GameLib app, int chr_idx, float r, float g, float b, float a, int max_ofs, int hako_idx, string ren_name )
	{
		int pobj_idx;
		int shadow_pobj_idx;
		// The requested alpha, compared later against app.btl_chr_alpha_now to find hide and show
		// transitions.
		float keep_a = a;
		
		// Indices below btl_ply_max + max_ofs resolve their object through app.scr_hensu. Other
		// indices are offset from KEY_DIR_SC_DN by how far they lie past btl_ply_max.
		if( chr_idx < app.btl_ply_max + max_ofs )
		{
			pobj_idx = app.scr_hensu[ 269 + chr_idx ];
			
			if( ren_name == string.Empty )
			{
				g3d_col_set( pobj_idx, new Color( btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ] * r, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ] * g, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ] * b, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ] * a ) );
			}
			else
			{
				g3d_col_set2( pobj_idx, new Color( btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ] * r, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ] * g, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ] * b, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ] * a ), ren_name );
			}
		}
		else
		{
			pobj_idx = KEY_DIR_SC_DN + chr_idx - app.btl_ply_max;
			
			if( ren_name == string.Empty )
			{
				g3d_col_set( pobj_idx, new Color( btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ] * r, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ] * g, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ] * b, 
												  btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ] * a ) );
			}
			else
			{
				g3d_col_set2( pobj_idx, new Color( btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ] * r, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ] * g, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ] * b, 
												   btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ] * a ), ren_name );
			}
		}
		// Shadows are tinted only when max_ofs is 0 and shadow_use_flg is false. The shadow is
		// white at 70% of the requested alpha, so a = 1 gives 0.7.
		if( max_ofs == 0 && app.shadow_use_flg == false )
		{
			if( chr_idx < app.btl_ply_max + max_ofs )
			{
				shadow_pobj_idx = KEY_DIR_14 + app.scr_hensu[ 269 + chr_idx ];
			}
			else
			{
				shadow_pobj_idx = KEY_DIR_22 + chr_idx - app.btl_ply_max;
			}
			g3d_col_set( shadow_pobj_idx, new Color( 1f, 1f, 1f, a * 0.7f ) );
		}
		
		// The character at btl_ply_max + 5 takes a separate path: its reappearance height comes
		// from hako_idx's stored alpha and area, not its own.
		if( chr_idx - app.btl_ply_max != 5 )
		{
			if( max_ofs == 0 )
			{
				// Alpha 0 parks the model at y = -7.
				if( keep_a == 0f )
				{
					if( GSYS.cobj_data_obj[ pobj_idx ] != null )
					{
						Vector3 pos = GSYS.cobj_data_obj[ pobj_idx ].transform.position;
						pos.y = -7f;
						GSYS.cobj_data_obj[ pobj_idx ].transform.position = pos;
					}
				}
				else if( app.btl_chr_alpha_now[ chr_idx  ] == 0f && keep_a != 0f )
				{
					if( GSYS.cobj_data_obj[ pobj_idx ] != null )
					{
						Vector3 pos = GSYS.cobj_data_obj[ pobj_idx ].transform.position;
						if( chr_idx < app.btl_ply_max )
						{
							pos.y = 0;
						}
						else 
						{
							pos.y = emy_pos_get( app, chr_idx, app.btl_chr_area[ chr_idx ] - 4, 1 );
						}
						GSYS.cobj_data_obj[ pobj_idx ].transform.position = pos;
					}
				}
				
				// The stored alpha must be written after the comparison above; writing it first
				// would hide the 0-to-nonzero transition.
				app.btl_chr_alpha_now[ chr_idx ] = keep_a;
			}
		}
		else 
		{
			if( hako_idx != -1 && max_ofs == 0 )
			{
				if( keep_a == 0f )
				{
					if( GSYS.cobj_data_obj[ pobj_idx ] != null )
					{
						Vector3 pos = GSYS.cobj_data_obj[ pobj_idx ].transform.position;
						pos.y = -7f;
						GSYS.cobj_data_obj[ pobj_idx ].transform.position = pos;
					}
				}
				else if( app.btl_chr_alpha_now[ hako_idx  ] == 0f && keep_a != 0f )
				{
					if( GSYS.cobj_data_obj[ pobj_idx ] != null )
					{
						Vector3 pos = GSYS.cobj_data_obj[ pobj_idx ].transform.position;
						pos.y = emy_pos_get( app, hako_idx, app.btl_chr_area[ hako_idx ] - 4, 1 );
						GSYS.cobj_data_obj[ pobj_idx ].transform.position = pos;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Null entries in GSYS.cobj_data_obj are ignored by the sub method.
	/// </summary>
	private void g3d_col_set( int gobj_idx, Color col )
	{
		g3d_col_set_sub( GSYS.cobj_data_obj[ gobj_idx ], col);
	}
	private void g3d_col_set_sub( GameObject obj, Color col )
	{
		if( obj != null )
		{
			// Reading Renderer.materials gives this renderer its own material instances, so the
			// colour does not change shared material assets.
			Renderer[] renderer_list = obj.GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < renderer_list.Length; i++) 
			{
				for( int j = 0; j < renderer_list[i].materials.Length; j++ ) 
				{
					renderer_list[i].materials[j].color = col;
				}
			}
		}
	}
	private void g3d_col_set2( int gobj_idx, Color col, string ren_name )
	{
		g3d_col_set_sub2( GSYS.cobj_data_obj[ gobj_idx ], col, ren_name);
	}
	private void g3d_col_set_sub2( GameObject obj, Color col, string ren_name )
	{
		if( obj != null )
		{
			Renderer[] renderer_list = obj.GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < renderer_list.Length; i++) 
			{
				if( ren_name == renderer_list[i].name )
				{
					for( int j = 0; j < renderer_list[i].materials.Length; j++ ) 
					{
						renderer_list[i].materials[j].color = col;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the playback time, in seconds, of the object's default clip. With loop set, time wraps
	/// by clip length, so 2.5 s on a 1 s clip becomes 0.5 s; otherwise the time is used as given.
	/// </summary>
	private void g3d_animation( GameObject gobj, float time, bool loop )
	{
		if( gobj != null )
		{
			if( loop ) 
			{
				time = time % gobj.animation[ gobj.animation.clip.name ].length;
			}
			gobj.animation[ gobj.animation.clip.name ].time = time;	
		}
	}
	
	private void M_animate2( int cobj_num )
	{
		// The frame is start plus elapsed. With the stop flag set it clamps at the end: st 10, tim
		// 25, ed 30 gives 30.
		int time = cobj_ani_tim[cobj_num] + cobj_ani_st[cobj_num];
		if( cobj_ani_st[cobj_num] + cobj_ani_tim[cobj_num] >= cobj_ani_ed[cobj_num] && cobj_ani_stop[cobj_num] != 0 )
		{
			time = cobj_ani_ed[cobj_num];
		}
		M_animate2_sub( cobj_num, time, cobj_ani_loop_flg[cobj_num] );
	}
	
	private void M_animate2_sub( int cobj_num, int time, bool loop )
	{
		// Frames become seconds at 30 per second, so 45 becomes 1.5 s.
		float ftime = time / 30f;
		
		g3d_animation( GSYS.cobj_data_obj[ cobj_num ], ftime, loop );
	}
	
	private void draw3d_start_sub( int x, int y, int w, int h, float c_near, float c_far )
	{
		// Pending requests are flushed before switching to 3D setup.
		req_flush(1);
		if( _disp_turn_flg )
		{
		}
        g3d_req_init( x, y, w, h, c_near, c_far );
	}
	private void draw3d_start( int x, int y, int w, int h )
	{
        draw3d_start_sub( x, y, w, h, -50f, 1000f );
	}
	private void draw3d_end()
	{
		// Pending 3D requests are flushed before returning to 2D at scale 1.
		req_flush(1);
		g2d_req_init( 1f );
	}
	
	private Vector3 draw3d_camera_pos_get()
	{
		return gcam.camera.transform.position;
	}
    private Quaternion draw3d_camera_rot_get()
    {
        return gcam.camera.transform.rotation;
    }
    /// <summary>
    /// While cam_shake_flg is set, (cam_shake_time / 2) &amp; 3 steps through four phases of two
    /// frames each. Phase 0 lifts the camera by 0.1, phase 2 moves it 0.2 right and 0.1 down, and
    /// phases 1 and 3 leave it unmoved. For example, a time of 4 gives phase 2.
    /// </summary>
    private Vector3 shake_cam_chk( Vector3 cam_vec )
	{
		if( cam_shake_flg )
		{
			int flg = ( cam_shake_time / 2 ) & 3;
			
			if( flg == 0 )
			{
				cam_vec.y += 0.1f;
			}
			else if( flg == 2 )
			{
				cam_vec.x += 0.2f;
				cam_vec.y -= 0.1f;
			}
			
			cam_shake_time++;
		}
		else
		{
			// With no main shake, a nonzero cam_shake_time2 counts down by one per call. Values
			// with bit 1 clear, such as 4 or 5, nudge x and y by 0.01, and the others by -0.01.
			if( cam_shake_time2 != 0 )
			{
				int flg = cam_shake_time2 & 2;
				
				if( flg == 0 )
				{
					cam_vec.y += 0.01f;
					cam_vec.x += 0.01f;
				}
				else if( flg == 2 )
				{
					cam_vec.x -= 0.01f;
					cam_vec.y -= 0.01f;
				}
				
				cam_shake_time2--;
			}
		}
		
		return cam_vec;
	}
	
	/// <summary>
	/// Letterboxes or pillarboxes the camera so the game's height/width ratio is kept. The view is
	/// shrunk and centred along the axis with spare room: v = 0.75 gives a rect starting at 0.125
	/// with width 0.75.
	/// </summary>
	private void cam_aspect_chk()
	{
        {
			float aspect = (float)screen_height / (float)screen_width;
			// The rect is reset to full screen first so the pixel sizes measure the whole display,
			// not the previous viewport.
			gcam.camera.rect = new Rect( 0f, 0f, 1f, 1f );	
			float scale_height = gcam.camera.pixelHeight / gcam.camera.pixelWidth;
			
			if( aspect > scale_height )
			{
				float v = scale_height / aspect;
				gcam.camera.rect = new Rect( (1 - v) * 0.5f, 0, v, 1);
			}
			else
			{
				float v = aspect / scale_height;
				gcam.camera.rect = new Rect( 0f, (1 - v) * 0.5f, 1, v);
			}
		}
	}
	
	private void draw3d_camera2( Vector3 cam, Quaternion rot, Vector3 up, float fov )
	{
		// Shake is applied to the position. The rotation is set after up, so rot decides the final
		// orientation.
		gcam.camera.transform.position = shake_cam_chk( cam );
		gcam.camera.transform.up = up;
        gcam.camera.transform.rotation = rot;
		gcam.camera.fieldOfView = fov;
		
		cam_aspect_chk();
	}
	/// <summary>
	/// Aims the camera by LookAt, with no shake and no aspect correction.
	/// </summary>
	private void draw3d_camera( Vector3 cam, Vector3 look, Vector3 up )
	{
		gcam.camera.transform.position = cam;
		gcam.camera.transform.up = up;
		gcam.camera.transform.LookAt(look);
	}
	private void draw3d_camera( Matrix4x4 mat )
	{
		// Unity keeps using this matrix instead of the transform until the world-to-camera matrix
		// is reset.
		gcam.camera.worldToCameraMatrix = mat;
	}
	
	private void M_postTranslate2( int cobj_num, float x, float y, float z )
	{
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// This is an absolute world position; null objects are skipped.
			GSYS.cobj_data_obj[ cobj_num ].transform.position = new Vector3( x, y, z );
		}
	}
	private void M_postRotate2( int cobj_num, float x, float y, float z )
	{
		Vector3 vec = new Vector3( x, y, z );
		
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Rotate adds to the current orientation on every call, whereas M_postRotate sets an
			// absolute Euler rotation.
			GSYS.cobj_data_obj[ cobj_num ].transform.Rotate( vec );
		}
	}
	private void M_postRotate( int cobj_num, float x, float y, float z )
	{
		Vector3 vec = new Vector3( x, y, z );
		
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			GSYS.cobj_data_obj[ cobj_num ].transform.rotation = Quaternion.Euler( vec );
		}
	}
	private void M_postScale( int cobj_num, float x, float y, float z )
	{
		Vector3 vec = new Vector3( x, y, z );
		
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// The scale is relative to the parent.
			GSYS.cobj_data_obj[ cobj_num ].transform.localScale = vec;
		}
	}
	
    //keep_read_tex_nameの初期化用
    private void keep_read_tex_name_reset()
	{
        // Clears all 200 entries to empty.
        for (int i = 0; i<200; ++i) {
            keep_read_tex_name[i] = string.Empty;
        }
    }
	
	private int hard_shadow_chk( int mode )
	{
		string name;
		int use = 0;
		
		// Only mode 0 checks the OS name and the graphics device name. Each matching substring
		// sets use to 0, and use is returned as it stands.
		if( mode == 0 )
		{
			name = SystemInfo.operatingSystem;
			if( name.Contains( "OS 2" ) )
			{
				use = 0;
			}
			
			name = SystemInfo.graphicsDeviceName;
			if( name.Contains( "Tegra" ) )
			{
				use = 0;
			}
			if( name.Contains( "Adreno (TM) 205" ) || name.Contains( "Adreno (TM) 220" ) )
			{
				use = 0;
			}
			if( name.Contains( "PowerVR" ) )
			{
				use = 0;
			}
		}
		else 
		{
			
		}
		
		return use;
	}
	
    public void onTouchEvent() 
    {
		int tx = 0;
		int ty = 0;
		int x = 0;
		int y = 0;
        int touch_num = 1;
		int touch_cnt = 0;
		int old_idx = -1;
		int input_mode = 0;
		
		// Positions and flick_end_flg are cleared every frame, so they only ever reflect the
		// current frame's input.
		touch_pos_clr();
		flick_end_flg = 0;
		
		// Only one key path runs per frame: back, then menu, otherwise the icade key check.
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			onKeyEventBack( 0 );
		}
		else if( Input.GetKeyDown( KeyCode.Menu ) )
		{
			onKeyEventMenu();
		}
		else 
		{
			icade_key_event_chk();
		}
		
        //タッチコードをここに持ってくる
			tx = ty = 0;
			
			//android独自マルチタッチ
			if( input_mode == 0 )
			{
				touch_num = Input.touchCount;
				// No more than three contacts are handled, matching the three-slot arrays; the
				// loop below also stops at 3.
				if( touch_num > 3 )
				{
					touch_num = 3;
				}
				
				for( int i = 0; i < Input.touchCount; i++ )
				{
					if( i >= 3 )
					{
						break;
					}
					
					Touch t = Input.GetTouch(i);
					
					touch_cnt = i;
					tx = (int)t.position.x;
					ty = (int)t.position.y;
					// Unity's touch origin is bottom-left, so y is flipped to top-left. A 180°
					// screen_rotate then flips both axes.
					ty = (int)( camera.pixelHeight - ty );
					
					if( screen_rotate != 0 )
					{
            	        tx = (int)(camera.pixelWidth - tx);
        	            ty = (int)(camera.pixelHeight - ty);
					}
					
        	        // Game coordinates are (screen − view offset) / view_scale, so tx 500, view_x
        	        // 20 and view_scale 2 give 240.
        	        key_newx[i] = (int)((tx - view_x) / view_scale);
					key_newy[i] = (int)((ty - view_y) / view_scale);
					
					int ofs       = 0;
					int first_ofs = 80;
					
					// Stationary, began and ended touches pass KEY_DIR_12 offsets to getPointerId;
					// moving touches pass 0 and 80.
					if( t.phase != TouchPhase.Moved )
					{
						ofs       = KEY_DIR_12;
						first_ofs = KEY_DIR_12;
					}
					
						// With sys_save[KEY_DIR_4] at 0, the fingerId is used directly as the
						// slot. IDs of 3 or more are looked up again with offsets scaled by 1,
						// then 2, and fall back to slot 2 if nothing is found.
						if( gameLibWork.sys_save[KEY_DIR_4] == 0 )
						{
							key_newidx[i] = t.fingerId;
							if( key_newidx[i] >= 3 )
							{
								//ずらす
								int idx;
								for( idx = 1; idx < 3; idx++ )
								{
									key_newidx[i] = getPointerId( key_newx[i], key_newy[i], ofs * idx, first_ofs * idx );
									if( key_newidx[i] != -1 )
									{
										break;
									}
								}
							}
							if( key_newidx[i] == -1 )
							{
								key_newidx[i] = 2;
							}
						}
						else
						{
							key_newidx[i] = getPointerId( key_newx[i], key_newy[i], ofs, first_ofs );
						}
				}
				
				for( int i = 0; i < touch_num; i++ )
				{
					old_idx = i;
					Touch t = Input.GetTouch(i);
					
					
					switch (t.phase)
					{
						case TouchPhase.Began:
						case TouchPhase.Stationary:
						{
							for( int j = 0; j < 3; j++ )
							{
								key_flgp[j] = 0;
							}
							
							for( int j = 0; j < touch_num; j++ )
							{
								//タッチ座標・インデックス取得
								tx = key_newx[j];
								ty = key_newy[j];
								int st     = key_newidx[j];
								
								if( st != -1 )
								{
									key_flgp[j] = 1;
								}
							}
							
							if( sys_key_old_cnt < (long)0 )
							{
								sys_key_old_cnt = (long)0;
							}
						
							for( int j = 0; j < 3; j++ )
							{
								// A press is sent only for slots whose old_mv_x is -1, so a held
								// finger does not press again every frame. sys_key_old_cnt counts
								// the presses.
								if( key_flgp[j] != 0 && old_mv_x[key_newidx[j]] == -1 )
								{
									onTouchEventSub( key_newidx[j], key_newx[j], key_newy[j], 0 );
									sys_key_old_cnt++;
								}
							}

							// Only the first two touches spawn particles and update touch_pos. The
							// first-touch position is recorded only on Began.
							if( i < 2 )
							{
								if( gameLibWork.sys_save[KEY_DIR_MENU] != 0 && admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0 )
								{
									Glb.Wk.touch_particle.make_particle( tx, ty );
								}
								set_touch_pos( key_newidx[i], key_newx[i], key_newy[i] );
								
								if( t.phase == TouchPhase.Began )
								{
									set_first_touch_pos( key_newidx[i], key_newx[i], key_newy[i] );
								}
							}
						}
						break;
						
						case TouchPhase.Ended:
						case TouchPhase.Canceled:
						{
							int keep_num = touch_num;
							
							// When counted presses reach the touch count, all slots are flagged
							// and then unflagged for contacts present this frame. The ending
							// contact's slot is flagged again, and each flagged, held slot is
							// released at its last position. Each release lowers touch_num, and
							// the result becomes sys_key_old_cnt.
							if( sys_key_old_cnt >= touch_num )
							{
								for( int j = 0; j < 3; j++ )
								{
									key_flgp[j] = 1;
								}
								
								for( int j = 0; j < touch_num; j++ )
								{
									//タッチ座標・インデックス取得
									tx = key_newx[j];
									ty = key_newy[j];
									int st     = key_newidx[j];
									
									if( st != -1 )
									{
										key_flgp[j] = 0;
									}
								}
								
								if( key_newidx[old_idx] != -1 )
								{
									key_flgp[key_newidx[old_idx]] = 1;
								}
							
							
								for( int j = 0; j < 3; j++ )
								{
									if( key_flgp[j] != 0 && key_newidx[j] != -1 && old_mv_x[key_newidx[j]] != -1 )
									{
										onTouchEventSub( key_newidx[j], old_mv_x[key_newidx[j]], old_mv_y[key_newidx[j]], 1 );
										touch_num--;
									}
								}
							}
							else 
							{
								int st = key_newidx[old_idx];
								
								if( st != -1 && old_mv_x[st] != -1 )
								{
									onTouchEventSub( st, old_mv_x[st], old_mv_y[st], 1 );
								}
							}
							
							set_last_touch_pos( key_newidx[i], key_newx[i], key_newy[i] );
							
							sys_key_old_cnt = touch_num;
							// touch_num is restored so the move loop in this frame still covers
							// every contact.
							touch_num = keep_num;
						}
						break;
					}
					
					if( t.phase == TouchPhase.Moved )
					{
						// A moving touch clears old_idx, so no entry is left out of the move loop;
						// otherwise the touch just handled is skipped.
						old_idx = -1;
					}
					
					for(int k=0; k < touch_num; k++) 
					{
						if( key_newidx[k] != -1 )
						{
							tx = key_newx[k];
							ty = key_newy[k];
							int st     = key_newidx[k];
							
							if( k != old_idx && old_mv_x[st] != -1 )
							{
								// Moves are sent for held slots whose position changed, or every
								// held slot when this touch moved. onTouchEventSub still drops
								// small steps.
								if( old_mv_x[st] != tx || old_mv_y[st] != ty || t.phase == TouchPhase.Moved )
								{
									onTouchEventSub( key_newidx[k], tx, ty, 2 );
									
									if( k < 2 )
									{
										if( gameLibWork.sys_save[KEY_DIR_MENU] != 0 && admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0 )
										{
											Glb.Wk.touch_particle.make_particle( tx, ty );
										}
										
										set_touch_pos( key_newidx[k], key_newx[k], key_newy[k] );
									}
								}
							}
						}
					}
				}

				
				if( Input.touchCount >= 2 )
				{
					//2点
					Touch t1 = Input.GetTouch(0);
					Touch t2 = Input.GetTouch(1);
				
					pinch_dist = Vector2.Distance( t1.position, t2.position );
					
					// While pinch_flg is 0, a change of more than 50 pixels starts a pinch. Touch
					// positions are cleared so the gesture does not also count as a tap.
					if( pinch_old_dist != 9999f )
					{
						float dist = pinch_dist - pinch_old_dist;
						
						
						if( pinch_flg == 0 )
						{
							//2点目のタッチ
							if( dist < 0 )
							{
								dist *= -1f;
							}
							if( dist > 50f )
							{
								pinch_flg = 1;
								touch_pos_clr();
							}
						}
						else 
						{
							//2点目タッチ終了してない場合は処理をしつづける
							
							if( dist > 3 )
							{
								pinch_flg = 3;
							}
							else if( dist < -3 )
							{
								pinch_flg = 2;
							}
							else 
							{
								pinch_flg = 1;
							}
						}
					}    
					
					
					// 離した直後は何もしない
					if( pinch_flg != 0 || pinch_old_dist == 9999f ) 
					{
						pinch_old_dist = pinch_dist;
					}
					
				}
				else
				{
					// With fewer than two touches, pinch state and the 9999 baseline are reset.
					if( pinch_flg != 0 )
					{
						touch_pos_clr();
					}
					pinch_flg = 0;
					pinch_old_dist = 9999f;
				}
			}
			else if( Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButton(0)) 
			{
				old_idx = touch_cnt = 0;
				touch_num = 1;
				int ofs = 0;
				int first_ofs = 80;
				
				//マウスは一本なので
				if( !Input.GetMouseButton(0) )
				{
					ofs = KEY_DIR_12;
					first_ofs = KEY_DIR_12;
				}
				
				x = (int)Input.mousePosition.x;
				y = (int)Input.mousePosition.y;
				y = (int)( camera.pixelHeight - y );
				
				if( screen_rotate != 0 )
				{
	                x = (int)(camera.pixelWidth - x);
	                y = (int)(camera.pixelHeight - y);
				}
				
				key_newx[touch_cnt] = (int)((x - view_x) / view_scale);
				key_newy[touch_cnt] = (int)((y - view_y) / view_scale);
				
				if( gameLibWork.sys_save[KEY_DIR_4] == 0 )
				{
					key_newidx[touch_cnt] = 0;
					if( key_newidx[touch_cnt] >= 3 )
					{
						key_newidx[touch_cnt] = getPointerId( key_newx[touch_cnt], key_newy[touch_cnt], ofs, first_ofs );
					}
				}
				else
				{
					key_newidx[touch_cnt] = getPointerId( key_newx[touch_cnt], key_newy[touch_cnt], ofs, first_ofs );
				}
        	    
			    
				if( Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) ) 
				{
					for( int j = 0; j < 3; j++ )
					{
						key_flgp[j] = 0;
					}
					
					for( int j = 0; j < touch_num; j++ )
					{
						//タッチ座標・インデックス取得
						tx = key_newx[j];
						ty = key_newy[j];
						int st     = key_newidx[j];
						
						if( st != -1 )
						{
							key_flgp[st] = 1;
						}
					}
					
					if( sys_key_old_cnt < (long)0 )
					{
						sys_key_old_cnt = (long)0;
					}
				
					for( int j = 0; j < 3; j++ )
					{
						if( key_flgp[j] != 0 && old_mv_x[j] == -1 )
						{
							onTouchEventSub( j, key_newx[j], key_newy[j], 0 );
							sys_key_old_cnt++;
						}
					}
					
					if( gameLibWork.sys_save[KEY_DIR_MENU] != 0 && admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0 )
					{
						Glb.Wk.touch_particle.make_particle( tx, ty );
					}
					set_touch_pos( key_newidx[0], key_newx[0], key_newy[0] );
					if( Input.GetMouseButtonDown(0) )
					{
						set_first_touch_pos( key_newidx[0], key_newx[0], key_newy[0] );
					}
				} 
				else if( Input.GetMouseButtonUp(0) ) 
				{
					int keep_num = touch_num;
					
					if( sys_key_old_cnt >= touch_num )
					{
						for( int j = 0; j < 3; j++ )
						{
							key_flgp[j] = 1;
						}
						
						for( int j = 0; j < touch_num; j++ )
						{
							//タッチ座標・インデックス取得
							tx = key_newx[j];
							ty = key_newy[j];
							int st     = key_newidx[j];
							
							if( st != -1 )
							{
								key_flgp[st] = 0;
							}
						}
						
						if( key_newidx[old_idx] != -1 )
						{
							key_flgp[key_newidx[old_idx]] = 1;
						}
						
						for( int j = 0; j < 3; j++ )
						{
							if( key_flgp[j] != 0 && old_mv_x[j] != -1 )
							{
								onTouchEventSub( j, old_mv_x[j], old_mv_y[j], 1 );
								touch_num--;
							}
						}
					}
					else 
					{
						int st = key_newidx[old_idx];
						
						if( st != -1 && old_mv_x[st] != -1 )
						{
							onTouchEventSub( st, old_mv_x[st], old_mv_y[st], 1 );
						}
					}
					
					set_last_touch_pos( key_newidx[0], key_newx[0], key_newy[0] );
					
					sys_key_old_cnt = touch_num;
					touch_num = keep_num;
				}

				//これのいないIDは飛ばす
				if( Input.GetMouseButton( 0 ) )
				{
					old_idx = -1;
				}
				
				for(int i=0; i < touch_num; i++) 
				{
					if( key_newidx[i] != -1 )
					{
						//タッチ座標・インデックス取得
						tx = key_newx[i];
						ty = key_newy[i];
						int st     = key_newidx[i];
						if( i != old_idx && old_mv_x[st] != -1 )
						{
							if( old_mv_x[st] != tx || old_mv_y[st] != ty )
							{
								onTouchEventSub( (int)key_newidx[i], tx, ty, 2 );
							}
						}
						
						if( i == 0 )
						{
							
							if( gameLibWork.sys_save[KEY_DIR_MENU] != 0 && admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0 )
							{
								Glb.Wk.touch_particle.make_particle( tx, ty );
							}
							set_touch_pos( key_newidx[i], key_newx[i], key_newy[i] );
						}
					}
				} 
			}
    }
	
    /// <summary>
    /// Takes ev 0 for press, 1 for release and 2 for move, and converts the point to canvas
    /// coordinates before queuing it.
    /// </summary>
    public void onTouchEventSub( int idx, int x, int y, int ev )
    {
        if( ev == 2 )
        {
            int sa_x = old_mv_x[idx] - x;
            int sa_y = old_mv_y[idx] - y;
            
            if( sa_x < 0 )
            {
                sa_x *= -1;
            }
            if( sa_y < 0 )
            {
                sa_y *= -1;
            }
            
            //移動量が小さい場合は処理を飛ばす
            if( sa_x < 3 && sa_y < 3 )
            {
                return;
            }
        }
        
        // Untransformed coordinates are kept here; releases reuse them and pass through the same
        // transform again.
        old_mv_x[idx] = x;
        old_mv_y[idx] = y;
        
        //Androidの場合は横持ちが180度回転している場合、タッチ処理をずらす
        if( canvas_rotate == 180f )
        {
			// calac_key_x and calac_key_y are computed once, with -9999 meaning not yet set, and
			// the point is then mirrored within the touch screen. With sys_width 1000,
			// touch_offwidth 50 and touch_screen_width 900, calac is 50, so x 150 becomes 100 and
			// then 800.
			if( calac_key_x == -9999 )
			{
				calac_key_x = sys_width - ( touch_offwidth + touch_screen_width  );
			    calac_key_y = sys_height - ( touch_offheight + touch_screen_height  );
			}
            x -= calac_key_x;
            y -= calac_key_y;
            
            x = touch_screen_width - x;
            y = touch_screen_height - y;
        }
        else
        {
            //タッチ座標をキャンバスの移動量分ずらす
            x -= touch_offwidth;
            y -= touch_offheight;
        }
        
        //キャンバスの拡大率修正
        x = (int)(x / canvas_scale);
        y = (int)(y / canvas_scale);
        
        old_mv_x2[idx] = x;
        old_mv_y2[idx] = y;
        
		
		// t_cnt is the write slot. The counter wraps at SYS_TOUCH_MAX, so a full ring overwrites
		// its oldest records.
		int t_cnt = sys_touch_on_cnt[sys_touch_swap];
		sys_touch_on_cnt[sys_touch_swap] = (sys_touch_on_cnt[sys_touch_swap] + 1) % SYS_TOUCH_MAX;
        // Each record is [type, x, y] with type 0 for press, 1 for move and 2 for release. Release
        // and move swap codes compared with ev.
        switch (ev)
        {
			//タッチ
			case 0:
				shared_data.touch_sensor_flg = 1;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 0] = 0;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 1] = x;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 2] = y;
			break;
			//アップ
			case 1:
				sys_touch_on_buff[sys_touch_swap, t_cnt, 0] = 2;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 1] = x;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 2] = y;
				
				//アップした場合はタッチ座標を初期化する
				old_mv_x[idx] = -1;
				old_mv_y[idx] = -1;
				
				old_mv_x2[idx] = -1;
				old_mv_y2[idx] = -1;
			break;
			//ムーブ
			case 2:
				sys_touch_on_buff[sys_touch_swap, t_cnt, 0] = 1;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 1] = x;
				sys_touch_on_buff[sys_touch_swap, t_cnt, 2] = y;
			break;
        }
    }
    
    /// <summary>
    /// Clamps the point to 0..disp_width and 0..disp_height, so x = -5 is stored as 0.
    /// </summary>
    public void set_touch_pos( int idx, int x, int y )
    {
        touch_pos_x[idx] = x;
        touch_pos_y[idx] = y;
        
        if( touch_pos_x[idx] < 0 )
        {
            touch_pos_x[idx] = 0;
        }
        else if( touch_pos_x[idx] > disp_width )
        {
            touch_pos_x[idx] = disp_width;
        }
        
        if( touch_pos_y[idx] < 0 )
        {
            touch_pos_y[idx] = 0;
        }
        else if( touch_pos_y[idx] > disp_height )
        {
            touch_pos_y[idx] = disp_height;
        }
    }
    /// <summary>
    /// Clamps the same way as set_touch_pos.
    /// </summary>
    public void set_last_touch_pos( int idx, int x, int y )
    {
        last_touch_pos_x[idx] = x;
        last_touch_pos_y[idx] = y;
        
        if( last_touch_pos_x[idx] < 0 )
        {
            last_touch_pos_x[idx] = 0;
        }
        else if( last_touch_pos_x[idx] > disp_width )
        {
            last_touch_pos_x[idx] = disp_width;
        }
        
        if( last_touch_pos_y[idx] < 0 )
        {
            last_touch_pos_y[idx] = 0;
        }
        else if( last_touch_pos_y[idx] > disp_height )
        {
            last_touch_pos_y[idx] = disp_height;
        }
    }
    /// <summary>
    /// Clamps the same way as set_touch_pos.
    /// </summary>
    public void set_first_touch_pos( int idx, int x, int y )
    {
        first_touch_pos_x[idx] = x;
        first_touch_pos_y[idx] = y;
        
        if( first_touch_pos_x[idx] < 0 )
        {
            first_touch_pos_x[idx] = 0;
        }
        else if( first_touch_pos_x[idx] > disp_width )
        {
            first_touch_pos_x[idx] = disp_width;
        }
        
        if( first_touch_pos_y[idx] < 0 )
        {
            first_touch_pos_y[idx] = 0;
        }
        else if( first_touch_pos_y[idx] > disp_height )
        {
            first_touch_pos_y[idx] = disp_height;
        }
    }
    
    public void touch_pos_clr()
    {
        // Indices 0 to 2 are cleared to -1, meaning no touch.
        for( int i = 0; i < 3; i++ )
        {
            touch_pos_x[i] = -1;
            touch_pos_y[i] = -1;
            
            last_touch_pos_x[i] = -1;
            last_touch_pos_y[i] = -1;
            
            first_touch_pos_x[i] = -1;
            first_touch_pos_y[i] = -1;
        }
    }
    public void priritec_kakin_init()
    {
        // Passes 13000 to Binding.priritec_point_max_set.
        Binding.priritec_point_max_set( 13000 );
    }
}
