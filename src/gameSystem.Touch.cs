/*
 * Per-frame input handling on the shared gameSystem state. sys_touch_ctrl replays the touch events
 * buffered since the last frame, and key_ctrl then merges soft-key labels, the analog direction
 * and button state into the gameWork and gameLibWork key words, using _key_set and _key_make to
 * find the edges. onKeyEventBack and onKeyEventMenu only OR bits into backKeyTrg and menuKeyTrg.
 * _key_make merges those bits into joyTrg and then clears them, so each press lasts for one pass.
 * Drag slots 0 to 2 are registered with drag_area_set, polled every frame by drag_ctrl for a drag,
 * a cell tap or a flick, and dropped through drag_area_reset followed by drag_area_clr.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem 
{	
	void sys_touch_ctrl() 
	{	
		old_ev_time++;
		key_up_down_flg=0;
		key_ctrl_move_flg=1;
		// The two touch buffers alternate. now_idx takes the buffer that was being filled, and
		// swap flips between 0 and 1 through the &=1 mask, so later events go to the other buffer.
		sys_touch_now_idx=sys_touch_swap;
		sys_touch_swap++;
		sys_touch_swap&=1;
		
		// The counts of the buffer about to be filled are zeroed, and the buffer being replayed is
		// left as it is.
		sys_touch_on_cnt[sys_touch_swap]=0;
		sys_touch_off_cnt[sys_touch_swap]=0;

		in_key_work = out_key_work = 0;
		key_reset_buff_idx=0;
		
		// Entry 0 of each event selects on (0), move (1) or off (2), and any other value is
		// skipped. The next two entries are passed through unchanged.
		for(int i=0;i<sys_touch_on_cnt[sys_touch_now_idx];i++)
		{
			if( sys_touch_on_buff[sys_touch_now_idx,i,0] == 0 )
			{
				sys_key_button_on( sys_touch_on_buff[sys_touch_now_idx,i,1], sys_touch_on_buff[sys_touch_now_idx,i,2], 1 );
			}
			else if( sys_touch_on_buff[sys_touch_now_idx,i,0] == 1 )
			{
				sys_key_button_move( sys_touch_on_buff[sys_touch_now_idx,i,1], sys_touch_on_buff[sys_touch_now_idx,i,2], 1 );
			}
			else if( sys_touch_on_buff[sys_touch_now_idx,i,0] == 2 )
			{
				sys_key_button_off( sys_touch_on_buff[sys_touch_now_idx,i,1], sys_touch_on_buff[sys_touch_now_idx,i,2], 1 );
			}
		}
		
		// A -1 in column 4 means no direction-move box is set. Columns 4 to 7 hold left, top,
		// width and height. For example 10,20,100,50 gives a box from 10 to 110 across and 20 to
		// 70 down.
		if(sys_button_key[KEY_DIR_MOVE,4] != -1)
		{
			int lx = (int)(sys_button_key[KEY_DIR_MOVE,4]);
			int ly = (int)(sys_button_key[KEY_DIR_MOVE,5]);
			int rbx = lx + (int)(sys_button_key[KEY_DIR_MOVE,6]);
			int rby = ly + (int)(sys_button_key[KEY_DIR_MOVE,7]);
			
			int now_on = last_move_chk(lx,ly,rbx,rby);
			
			// The direction buffers are wiped when last_move_chk returns -1, or when it returns 0
			// while an analog direction is still set.
			if(now_on == -1 || (now_on == 0 && shared_data.analog_key_dir_flg != 0))
			{//必ずバッファ全部をクリアする
				shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old = 0;
				shared_data.analog_key_dir_idx_old=0;
				for(int rue_cnt = 0;rue_cnt < 2;rue_cnt++)
					sys_on_key_buff[rue_cnt]=0;
			}
		}
		// key_ctrl_move_flg is 1 only while the buffered events are being replayed.
		key_ctrl_move_flg=0;
	}
	
	void key_ctrl()
	{
		shared_data.analog_gage_y=shared_data.analog_gage_y_w[0];
		gameLibWork.menu_return[0]=0;
		gameLibWork.menu_return[1]=0;
		gameLibWork.menu_end[0]=0;
		gameLibWork.menu_end[1]=0;
		
		// A null label is skipped. Slot 0 accepts one more return label than slot 1, and both
		// slots accept the Japanese and the English forms.
		if(gameLibWork.soft_label[0] != null )
		{
			if(gameLibWork.soft_label[0] == "戻る" || gameLibWork.soft_label[0] == "やめる")
				gameLibWork.menu_return[0]=1;
			if(gameLibWork.soft_label[0] == "終了")
				gameLibWork.menu_end[0]=1;
			
			if(gameLibWork.soft_label[0] == "BACK")
				gameLibWork.menu_return[0]=1;
			if(gameLibWork.soft_label[0] == "EXIT")
				gameLibWork.menu_end[0]=1;
		}

		if(gameLibWork.soft_label[1] != null )
		{
			if(gameLibWork.soft_label[1] == "戻る")
				gameLibWork.menu_return[1]=1;
			if(gameLibWork.soft_label[1] == "終了")
				gameLibWork.menu_end[1]=1;
			
			if(gameLibWork.soft_label[1] == "BACK")
				gameLibWork.menu_return[1]=1;
			if(gameLibWork.soft_label[1] == "EXIT")
				gameLibWork.menu_end[1]=1;
		}
		
		int now_idx = sys_key_buff_idx_chg();
		
		if(chk_key_req_ana() == 0)
		{
			shared_data.analog_key_dir_flg = 0;
		}
		
		sys_katamui_sensor_ctrl();
		
		gameWork.key=shared_data.analog_key_dir_flg;
		long now_key,up_key;
		
		// A -1 from sys_key_ctrl wipes the analog, current and trigger keys for this frame.
		if( (now_key=sys_key_ctrl(now_idx,out up_key)) == -1 )
		{
			shared_data.analog_key_dir_flg = 0;
			gameWork.key = 0;
			gameWork.key_trg = 0;
			gameLibWork.joyTrg=0;
			gameLibWork.joyNowTrg=0;//←パッドトリガ記録用
			now_key=up_key=0;
		}
		
		// The result is ORed, so the analog direction bits set above stay next to the button bits.
		gameWork.key |= now_key;
		gameWork.up_key=up_key;
		
		// _key_set must run first, because _key_make reads the joy value it stores.
		_key_set(gameLibWork,gameWork.key,gameWork.up_key);
		_key_make(gameLibWork);
		gameWork.key_trg = gameLibWork.joyTrg;
		
		// Counts down by one each frame and stops at 0.
		if(shared_data.not_sel_cnt > 0)
		  shared_data.not_sel_cnt--;
			
		//（キーボードを１回離して押し直すとＯＫの処理）
		if((gameLibWork.joy & DEF_KEY_MOVE) != 0)
			old_key=0;
		
		if(pinch_flg != 0)
		{
		}
	}
	
	/// <summary>
	/// Shifts the previous joy into joyKeyOld before storing the new key and release words.
	/// </summary>
	public void _key_set(GameLib app,long now_key,long up_key)
	{
		app.joyKeyOld = app.joy;
		app.joy = now_key;
		app.joyOffTrg = up_key;
	}
	
	public void _key_make(GameLib app)
	{
		long b;
		long temp_key = app.joy;
			
		// Press edge is the bits set now that were not set last frame. Old 0110 and new 0011 give
		// XOR 0101, and AND with new gives 0001.
		app.joyTrg=(temp_key ^ app.joyOld) & temp_key;
			
		b = app.joyTrg;
			
		// joyAdd is the union of this frame and the previous one, and joyAddTrg is the rising edge
		// of that union.
		app.joyAdd=(temp_key | app.joyOld);
		app.joyAddTrg=(app.joyAdd ^ app.joyAddOld) & app.joyAdd;
		
		backKeyOnFlg=0;
		// backKeyPadFlg is set only by onKeyEventBack, so this flag is 1 only when the back bits
		// came from that handler.
		if(backKeyTrg != 0 && backKeyPadFlg != 0)
			backKeyOnFlg=1;
		backKeyPadFlg=0;
			
		// Keeps the press edge before joyTrg is overwritten below.
		app.joyNowTrg=app.joyTrg;//←パッドトリガ記録用
		
		// From here joyTrg no longer holds the press edge. It holds the joyOffTrg bits that are
		// still set in joy, plus the back and menu bits, and each of those is cleared at once so
		// it fires only once.
		app.joyTrg=(app.joyOffTrg & app.joy);			//離したやつ
		app.joyTrg=(app.joyTrg | backKeyTrg);		//戻るキー変換
		backKeyTrg=0;
		app.joyTrg=(app.joyTrg | menuKeyTrg);		//メニュー(カメラ)キー変換
		menuKeyTrg=0;
			
		app.joyJustTrg=app.joyTrg;	//キートリガ、ON、OFF全部入り

		// While either not_flip counter is non-zero, every output is zeroed and joy_wait is set to
		// 2. On the next free frame it drops to 1 and input stays blocked. On the frame after, it
		// drops to 0 and input passes.
		if(gameLibWork.not_flip_cnt != 0 || gameLibWork.not_flip_cnt_w != 0)
		{
			app.joyTrg = app.joy = 0;
			app.joy_wait=2;
			app.joyAdd = app.joyAddTrg = app.joyNowTrg = 0;
		}
		else if(app.joy_wait > 0)
		{
			app.joy_wait--;
			if(app.joy_wait > 0)
			{
				app.joyTrg = app.joy = 0;
				app.joyAdd = app.joyAddTrg = app.joyNowTrg = 0;
			}
		}
			
		app.joyAddOld=app.joyAdd;
		// joyOld takes temp_key from before the blocking, so a key held through the blocked frames
		// gives no new press edge when they end.
		app.joyOld=temp_key;
	}
	
	/// <summary>
	/// Only the first matching branch runs, in order: soft 1 return, soft 2 return, dialog or
	/// select, a pending backKeyChk, and then the mode 0 handling. backKeyPadFlg is set on every
	/// path.
	/// </summary>
	public void onKeyEventBack(int mode)
	{
		int dialog_flg=0;
		
		if(gameLibWork.menu_return[0] == 1)
		{
			backKeyTrg |= _KEY_DIR_SOFT1;
			dialog_flg=1;
		}
		else if(gameLibWork.menu_return[1] == 1)
		{
			// The soft 2 bit is the soft 1 bit shifted left by one.
			backKeyTrg |= _KEY_DIR_SOFT1<<1;
			dialog_flg=1;
		}
		else if(gameLibWork.dialogFlg != 0 || gameLibWork.ret_sel_flg != 0)
		{
			backKeyTrg |= gameSystem._KEY_DIR_SELECT;
			dialog_flg=1;
		}
		else if(backKeyChk != 0)
		{
			backKeyTrg |= backKeyChk;
			backKeyChk=0;
			dialog_flg=1;
		}
		else if(mode == 0)
		{
			// Either pending state turns back into soft 1 and skips the game-end steps.
			int chk_dialog=0;
			if(twitter_req_stat != 0)
			{
				backKeyTrg |= _KEY_DIR_SOFT1;
				chk_dialog=1;
			}
			if(admob_show_interstitial_flg != 0 || cb_show_interstitial_flg != 0)
			{
				backKeyTrg |= _KEY_DIR_SOFT1;
				chk_dialog=1;
			}
			
			if(chk_dialog == 0)
			{
				// game_end_flg moves from 0 to 1 only when back_enable_flg is set, and joy_wait 3
				// then blocks keys for two frames in _key_make. Values above 2, other than 5,
				// become 4. Values 1, 2 and 5 are left as they are.
				if(gameLibWork.game_end_flg == 0 && back_enable_flg != 0)
				{
					gameLibWork.game_end_flg = 1;
					gameLibWork.joy_wait = 3;
				}
				else if(gameLibWork.game_end_flg > 2 && gameLibWork.game_end_flg != 5)
				{
					gameLibWork.game_end_flg = 4;
					if(gameLibWork.gamPha == 7)
					{
						sys_key_work_init();
						check_dem_key_csr_pos_set(gameLibWork.selNum,-1);
					}
				}
			}
		}
		backKeyPadFlg=1;
	}
	
	public void onKeyEventMenu()
	{
		// The pending menu bits are moved into menuKeyTrg once and then cleared, and _key_make
		// consumes them.
		if(shared_data.menuKeyChk != 0)
		{
			menuKeyTrg |= shared_data.menuKeyChk;
			shared_data.menuKeyChk = 0;
		}
	}
	
	/// <summary>
	/// Resets all three slots. A wait of 5 makes drag_ctrl ignore its first five calls for each
	/// slot.
	/// </summary>
	public void drag_area_init()
	{
		for(int i=0;i<3;i++)
		{
			drag_set_flg[i]=0;
			drag_reset_flg[i]=0;
			drag_start_x[i]=-1;
			drag_start_y[i]=-1;
			drag_end_x[i]=-1;
			drag_end_y[i]=-1;
			drag_idx[i]=-1;
			drag_mode[i]=0;
			drag_time[i]=0;
			drag_key_area_max[i]=0;
			drag_wait[i]=5;
			drag_sub_dist_x[i]=0;
			drag_sub_dist_y[i]=0;
		}
	}
	
	/// <summary>
	/// Only marks the slots. drag_area_clr clears set slots that are still marked, and drag_ctrl
	/// unmarks any slot it polls, so slots polled in between are kept.
	/// </summary>
	public void drag_area_reset()
	{
		for(int i=0;i<3;i++)
		{
			drag_reset_flg[i]=1;
		}
	}
	
	public void drag_area_clr()
	{
		for(int i=0;i<3;i++)
		{
			if(drag_set_flg[i] == 1 && drag_reset_flg[i] == 1)
			{
				drag_set_flg[i]=0;
				drag_start_x[i]=-1;
				drag_start_y[i]=-1;
				drag_end_x[i]=-1;
				drag_end_y[i]=-1;
				drag_idx[i]=-1;
				drag_mode[i]=0;
				drag_time[i]=0;
				drag_key_area_max[i]=0;
				drag_wait[i]=5;
				drag_sub_dist_x[i]=0;
				drag_sub_dist_y[i]=0;
			}
		}
	}
	
	public void drag_ctrl_wait_set(int drag_id,int wait)
	{
		// The number of drag_ctrl calls that return 0 before the slot is read.
		drag_wait[drag_id]=wait;
	}
	
	/// <summary>
	/// Acts only while a drag has a start point. It looks for the touch index this slot already
	/// tracks that lies strictly inside the first rectangle, and moves the start point by the
	/// offset.
	/// </summary>
	public void drag_ctrl_start_pos_set(int drag_id,int ofx,int ofy)
	{
		if(drag_start_x[drag_id] != -1)
		{
			int i,ix,iy,iwh,iht;
			ix=drag_area_x[drag_id];
			iy=drag_area_y[drag_id];
			iwh=drag_area_wh[drag_id];
			iht=drag_area_ht[drag_id];
			for(i=0;i<3;i++)
			{
				if(touch_pos_x[i] != -1 && last_touch_pos_x[i] == -1 && 
					(drag_idx[drag_id] == -1 || drag_idx[drag_id] == i) &&
						(drag_idx[drag_id] != -1 && touch_pos_x[i] > ix && touch_pos_x[i] < ix+iwh && touch_pos_y[i] > iy && touch_pos_y[i] < iy+iht)
					)
					break;
			}
			if(i < 3)
			{
				drag_start_x[drag_id]=touch_pos_x[i]+ofx;
				drag_start_y[drag_id]=touch_pos_y[i]+ofy;
				
				drag_sub_dist_x[drag_id]=0;
				drag_sub_dist_y[drag_id]=0;
				
				// If the offset moves the start 5 or more away, the drag counts as moving at once.
				// The absolute offsets are kept so the flick check can subtract them: ofx -8 and
				// ofy 3 store 8 and 3.
				if(ofx != 0 || ofy != 0)
				{
					if(get_distance(drag_start_x[drag_id],drag_start_y[drag_id],touch_pos_x[i],touch_pos_y[i]) >= 5)
					{
						drag_mode[drag_id]=1;
						
						drag_sub_dist_x[drag_id] = ofx;
						if(drag_sub_dist_x[drag_id] < 0)
							drag_sub_dist_x[drag_id] *= -1;
						drag_sub_dist_y[drag_id] = ofy;
						if(drag_sub_dist_y[drag_id] < 0)
							drag_sub_dist_y[drag_id] *= -1;
					}
				}
			}
		}
	}
	
	public void drag_area_set(int drag_id,int x,int y,int wh,int ht,
		int key_area_ofx,int key_area_ofy,int key_area_max,
		int key_area_xlen,int key_area_width,int key_area_height,int key_area_addx,int key_area_addy)
	{
		// Uses one rectangle both for the first touch and for the follow-up bounds.
		drag_area_set_sub(drag_id,x,y,wh,ht,x,y,wh,ht,
			key_area_ofx,key_area_ofy,key_area_max,
			key_area_xlen,key_area_width,key_area_height,key_area_addx,key_area_addy);
	}
			
	public void drag_area_set_sub(int drag_id,int x,int y,int wh,int ht,
		int x2,int y2,int wh2,int ht2,
		int key_area_ofx,int key_area_ofy,int key_area_max,
		int key_area_xlen,int key_area_width,int key_area_height,int key_area_addx,int key_area_addy)
	{
		drag_set_flg[drag_id]=1;
		drag_reset_flg[drag_id]=0;
		// screen_ofx and screen_ofy are added to both rectangle origins only. The key-area offsets
		// are added relative to the area later, in drag_ctrl.
		drag_area_x[drag_id]=x+screen_ofx;
		drag_area_y[drag_id]=y+screen_ofy;
		drag_area_wh[drag_id]=wh;
		drag_area_ht[drag_id]=ht;
		
		drag_area_x2[drag_id]=x2+screen_ofx;
		drag_area_y2[drag_id]=y2+screen_ofy;
		drag_area_wh2[drag_id]=wh2;
		drag_area_ht2[drag_id]=ht2;
		
		drag_key_area_max[drag_id]=key_area_max;
		drag_key_area_xlen[drag_id]=key_area_xlen;
		drag_key_area_addx[drag_id]=key_area_addx;
		drag_key_area_addy[drag_id]=key_area_addy;
		drag_key_area_width[drag_id]=key_area_width;
		drag_key_area_height[drag_id]=key_area_height;
		drag_key_area_ofx[drag_id]=key_area_ofx;
		drag_key_area_ofy[drag_id]=key_area_ofy;
	}
	
	/// <summary>
	/// Returns 0 when idle, waiting or not set, drag_mode (0 or 1) while touched, KEY_DIR_5 while
	/// move keys are held, KEY_DIR_4 for a tap on a grid cell, or a flick code. The out values
	/// default to 0, -1 and -1.
	/// </summary>
	public int drag_ctrl(int drag_id,out int move_add_pos_x,out int move_add_pos_y,out int key_on_area,
		out int move_ofs_x,out int move_ofs_y,
		bool flick_on,int flick_time,int dist)
	{
		int i,ix,iy,iwh,iht,ix2,iy2,iwh2,iht2,j,a,x,y;
		int ret=0;
		
		move_add_pos_x=move_add_pos_y=0;
		key_on_area=-1;
		move_ofs_x=move_ofs_y=-1;
		
		if(admob_show_interstitial_flg != 0 || cb_show_interstitial_flg != 0)
			return(0);
		
		if(drag_set_flg[drag_id] == 0)
			return(0);
		
		if(drag_wait[drag_id] > 0)
		{
			drag_wait[drag_id]--;
			return(0);
		}
		
		ix=drag_area_x[drag_id];
		iy=drag_area_y[drag_id];
		iwh=drag_area_wh[drag_id];
		iht=drag_area_ht[drag_id];
		
		ix2=drag_area_x2[drag_id];
		iy2=drag_area_y2[drag_id];
		iwh2=drag_area_wh2[drag_id];
		iht2=drag_area_ht2[drag_id];
				
		drag_reset_flg[drag_id]=0;
		
		// Holding move keys drops any drag in progress.
		if(((gameLibWork.joy & DEF_KEY_MOVE) != 0))//すげー情けないけど、入力停止中はダメ
		{
			drag_start_x[drag_id]=-1;
			drag_start_y[drag_id]=-1;
			drag_idx[drag_id]=-1;
			drag_mode[drag_id]=0;
			drag_time[drag_id]=0;
			return(KEY_DIR_5);
		}
		
		// A touch matches if its first position was strictly inside the main rectangle. Once a
		// touch is tracked, it also matches if its current position is inside the second
		// rectangle, and the first match wins.
		for(i=0;i<3;i++)
		{
			if(touch_pos_x[i] != -1 && last_touch_pos_x[i] == -1)
			{
				if(drag_idx[drag_id] == -1 || drag_idx[drag_id] == i)
				{
					if(first_touch_pos_x[i] > ix && first_touch_pos_x[i] < ix+iwh && first_touch_pos_y[i] > iy && first_touch_pos_y[i] < iy+iht)
						break;
					else if(drag_idx[drag_id] != -1 && touch_pos_x[i] > ix2 && touch_pos_x[i] < ix2+iwh2 && touch_pos_y[i] > iy2 && touch_pos_y[i] < iy2+iht2)
						break;
				}
			}
		}
		if(i < 3)
		{
			drag_idx[drag_id] = i;
			// drag_time stops at 100.
			if(drag_time[drag_id] < 100)
				drag_time[drag_id]++;
			x=touch_pos_x[i];
			y=touch_pos_y[i];
			drag_end_x[drag_id]=x;
			drag_end_y[drag_id]=y;
			move_ofs_x = x - ix;
			move_ofs_y = y - iy;
			if(drag_start_x[drag_id] == -1)
			{
				drag_start_x[drag_id]=x;
				drag_start_y[drag_id]=y;
			}
			else
			{
				move_add_pos_x=x-drag_start_x[drag_id];
				move_add_pos_y=y-drag_start_y[drag_id];
				
				// Below dist the movement is reported as 0. Once mode 1 is reached it stays until
				// release.
				if(drag_mode[drag_id] == 0)
				{
					if(get_distance(drag_start_x[drag_id],drag_start_y[drag_id],x,y) >= dist)
					{
						drag_mode[drag_id]=1;
					}
					else
					{
						move_add_pos_x=move_add_pos_y=0;
					}
				}
			}
			ret = drag_mode[drag_id];
		}
		else
		{
			// A release that never moved is tested against the grid. Cell j is in column j%xlen
			// and row j/xlen. With xlen 3, addx 40 and addy 30, cell 4 is column 1, row 1,
			// starting 40 right and 30 down of the offset origin. Borders are excluded.
			if(drag_mode[drag_id] == 0 && drag_start_x[drag_id] != -1)
			{
				move_ofs_x = drag_end_x[drag_id] - ix;
				move_ofs_y = drag_end_y[drag_id] - iy;
				
				if(drag_key_area_max[drag_id] > 0)
				{
					ix += drag_key_area_ofx[drag_id];
					iy += drag_key_area_ofy[drag_id];
					for(j=0,a=drag_key_area_max[drag_id];j<a;j++)
					{
						if(drag_end_x[drag_id]>ix+(j%drag_key_area_xlen[drag_id])*drag_key_area_addx[drag_id] && 
							drag_end_x[drag_id]<ix+(j%drag_key_area_xlen[drag_id])*drag_key_area_addx[drag_id]+drag_key_area_width[drag_id] && 
							drag_end_y[drag_id]>iy+(j/drag_key_area_xlen[drag_id])*drag_key_area_addy[drag_id] && 
							drag_end_y[drag_id]<iy+(j/drag_key_area_xlen[drag_id])*drag_key_area_addy[drag_id]+drag_key_area_height[drag_id])
						{
							key_on_area=j;
							break;
						}
					}
					if(key_on_area >= 0)
						ret = KEY_DIR_4;
				}
			}
			else if(flick_on && drag_time[drag_id] < flick_time && 
				drag_mode[drag_id] == 1)
			{
				for(i = 0;i < 3;i++)
				{
					if(last_touch_pos_x[i] != -1 && 
						drag_idx[drag_id] == i)
						break;
				}
				if(i < 3)
				{
					int sa,sb;
					sa = drag_start_x[drag_id]-last_touch_pos_x[i];
					if(sa < 0)
						sa *= -1;
						
					sb = drag_start_y[drag_id]-last_touch_pos_y[i];
					if(sb < 0)
						sb *= -1;
									
					if(drag_sub_dist_x[drag_id] != 0)
						sa -= drag_sub_dist_x[drag_id];
					
					if(drag_sub_dist_y[drag_id] != 0)
						sb -= drag_sub_dist_y[drag_id];
					
					// The larger axis wins, and ties go horizontal. The base is 10 or 2 across and
					// 6 or 14 down, with 1 to 3 added by length. For example, sa 80 with the start
					// right of the end gives 10+2=12, if sa passes the KEY_DIR_6 check.
					if(sa > KEY_DIR_6 || sb > KEY_DIR_6)
					{
						if(sa >= sb)
						{
							ret = 10;		//デフォルト右向ってる
							if(drag_start_x[drag_id]-last_touch_pos_x[i] < 0)
								ret = 2;	//左向ってる
								
							if(sa > 100)
								ret+=3;
							else if(sa > 70)
								ret+=2;
							else if(sa > KEY_DIR_16)
								ret+=1;
						}
						else
						{
							ret = 6;		//デフォルト下向ってる
							if(drag_start_y[drag_id]-last_touch_pos_y[i] < 0)
								ret = 14;	//上向ってる
								
							if(sb > 100)
								ret+=3;
							else if(sb > 70)
								ret+=2;
							else if(sb > KEY_DIR_16)
								ret+=1;
						}
					}
				}
				
				move_add_pos_x=drag_end_x[drag_id]-drag_start_x[drag_id];
				move_add_pos_y=drag_end_y[drag_id]-drag_start_y[drag_id];
			}
			else if(drag_mode[drag_id] == 1)
			{
				move_add_pos_x=drag_end_x[drag_id]-drag_start_x[drag_id];
				move_add_pos_y=drag_end_y[drag_id]-drag_start_y[drag_id];
				move_ofs_x = drag_end_x[drag_id] - ix;
				move_ofs_y = drag_end_y[drag_id] - iy;
			}
			// Any release clears the tracking, so the next touch starts a new drag.
			drag_idx[drag_id]=-1;
			drag_time[drag_id]=0;
			drag_start_x[drag_id]=-1;
			drag_start_y[drag_id]=-1;
			drag_sub_dist_x[drag_id]=0;
			drag_sub_dist_y[drag_id]=0;
			drag_mode[drag_id]=0;
		}
		return(ret);
	}
	
	void drag_button_init(int drag_id,int mode,int width,int height,int list_all_num,int dsp_max,int retu,int idx)
	{
		drag_btn_mode[drag_id]=mode;
		drag_btn_width[drag_id]=width;
		drag_btn_height[drag_id]=height;
		drag_btn_list_all_num[drag_id]=list_all_num;
		drag_btn_retu[drag_id]=retu;
		// dsp_max is stored in the gyo array.
		drag_btn_gyo[drag_id]=dsp_max;
		drag_btn_stat[drag_id]=0;
		drag_btn_idx[drag_id]=idx;
		drag_btn_add_idx[drag_id]=0;
		drag_btn_spdx[drag_id]=0;
		drag_btn_spdy[drag_id]=0;
		drag_btn_addx[drag_id]=0;
		drag_btn_addy[drag_id]=0;
		drag_btn_hoseix[drag_id]=0;
		drag_btn_hoseiy[drag_id]=0;
		drag_btn_hosei_addx[drag_id]=0;
		drag_btn_hosei_addy[drag_id]=0;
		drag_btn_add_posx[drag_id]=0;
		drag_btn_add_posy[drag_id]=0;
	}
	
	void drag_button_idx_chk(int drag_id,int list_start)
	{
		if(drag_set_flg[drag_id] == 0)
			return;
		// The index follows list_start only while the list is at rest, with no state, speed or
		// correction.
		if(drag_btn_stat[drag_id] == 0 && 
			drag_btn_spdx[drag_id] == 0 &&
			drag_btn_spdy[drag_id] == 0 &&
			drag_btn_hoseix[drag_id] == 0 &&
			drag_btn_hoseiy[drag_id] == 0 &&
			list_start != drag_btn_idx[drag_id])
			drag_btn_idx[drag_id] = list_start;
	}
	
	int drag_button_stat_chk(int drag_id)
	{
		int x=0;
		if(drag_set_flg[drag_id] == 0)
			return(x);
		
		// Returns 1 while the list is moving or correcting. A state of KEY_DIR_4 counts as at
		// rest.
		if((drag_btn_stat[drag_id] != 0 && drag_btn_stat[drag_id] != KEY_DIR_4) ||
			drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0 ||
			drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
			x=1;
		return(x);
	}
}
