/*
 * Runs one frame of the game and holds the input layer under it. game_exec reads touch and pad
 * input, moves the purchase request in kakin_req_flg through its states, paints, and steps
 * gameWork.gameMode through its start-up stages before placing the select button and direction pad
 * on each frame. On-screen buttons are rows of sys_button_key written by sys_key_req_sub, and
 * touch hit tests read those rows. Key state passes through two-slot on, off and up buffers that
 * sys_key_ctrl merges and sys_key_ctrl_end trims. Each frame marks every button for release with
 * sys_key_req(-2,...), re-requests the buttons it needs, and then releases the rest with
 * sys_key_req(-3,...).
 */
using UnityEngine;

public partial class gameSystem {

  /// <summary>
  /// Order matters here: input is read and all buttons are marked for release before the purchase
  /// state and mode code run, and the unused buttons are released only at the end.
  /// </summary>
  public void game_exec() {
    // Set to 1 only when the direction pad is placed this frame; otherwise shared_data.key_deg is
    // reset to -1 near the end.
    int posi_ans_flg=0;

    // not_render_flg is set by not_flip_cnt_ctrl, so touch and double-touch handling are skipped
    // while that countdown runs.
    if( not_render_flg==0) {
      onTouchEvent();
      double_touch_ctrl();
    }

    Slb.SndDrv.snd_drv_ctrl();

    sys_touch_ctrl();
    key_ctrl();
    icade_key_ctrl();
    // Marks every button for release; any button not re-requested by sys_key_req later in this
    // frame is removed at the -3 call below.
    sys_key_req(-2,-1,-1,-1,-1, 0,0);
    drag_area_reset();

    // State 8 waits for the purchase plugin, and every path through it either returns early or
    // resets to 0. While a pause is pending, the frame only fills the screen and returns, so
    // paint, vibration and mode code do not run.
    if( kakin_req_flg == 8) {

      if(GSYS.next_pause_wait == 0 && GSYS.next_pause_on == 0) {

        // Any result other than -1 ends the frame here; only -1 lets the code add the bought
        // points and close the plugin.
        if( Binding.priritec_point_dialog() != -1) {
          return;
        }

        int buy_pt=Binding.user_priritec_point_add_get();
        kakin_point_set(gameLibWork, buy_pt);

        // The flag is 1 only for a buy that began while ads were still on, so the analytics event
        // is sent only when this purchase turned ads off.
        if( admob_cancel_item_buy_chk == 1) {
          if( ad_disable_chk()) {
            analytics_send_idx( gameLibWork, KEY_DIR_ANA_ALL, 1);
          }
          admob_cancel_item_buy_chk=0;
        }

        if( ad_disable_chk()) {
          ad_banner_hide( gameLibWork);
        }

        first_exec_flg=2;
        Binding.priritec_plugin_end();
        kakin_req_flg = 0;
      }
      else {
        fillRectRGB(0,0, screen_width, screen_height, -16777216, -1, 1);
        return;
      }
    }

    // paint runs when no request is pending or an answer or cancel flag is set; otherwise states 6
    // and 7 start the plugin and move to 8, and any other nonzero value closes the plugin and
    // resets to 0.
    if( kakin_req_flg == 0 || kakin_ans_flg != 0 || kakin_cancel_flg != 0) {
      paint(gameLibWork);
    }
    else if( kakin_req_flg == 6) {      //chk_buyPost
      kakin_req_flg = 8;
      // Cleared at once if ads are already off, so the check at the end of state 8 only fires for
      // a buy that changes the ad state.
      admob_cancel_item_buy_chk=1;
      if( ad_disable_chk()) {
        admob_cancel_item_buy_chk=0;
      }
      Binding.priritec_plugin_init();
      Binding.priritec_point_buy();
    }
    else if( kakin_req_flg == 7) {      //chk_point
      kakin_req_flg = 8;              //chk_pointPost
      admob_cancel_item_buy_chk=0;
      Binding.priritec_plugin_init();
      Binding.priritec_point_chk();
    }
    else if( kakin_req_flg != 0) {
      Binding.priritec_plugin_end();
      kakin_req_flg = 0;
    }

    vib_ctrl();
    jingle_play_chk();

    // Start-up runs 0 to 1 to 3 to 4, one step per frame, with 1 and 2 both going to 3; from 4 on,
    // the default branch lays out buttons on every frame.
    switch( gameWork.gameMode) {
    // Main Initialize
    case 0:

      shared_data.sys_window_flg = KEY_DIR_18;
      shared_data.syswindow_key_on_wait=0;
      shared_data.crack_flg = crack_chk();
      model_name = Binding.model_name_get();
      xplay_ctrl_init();
      notify_ctrl_init();
      priritec_kakin_init();
      gameWork.gameMode = 1;
      break;
    case 1:
    case 2:
      gameWork.gameMode = 3;
      break;
    case 3:
      // not_flip_cnt_ctrl turns this 2 into a countdown of 3, so touch is skipped for three calls
      // after start-up.
      gameLibWork.not_flip_cnt = 2;
      gameWork.gameMode = 4;
      break;
    default:      
      posi_ans_flg = 0;
      xplay_ctrl();

      int menu_key_on = -1;
      int menu_not_work_handle = -1;

      if( shared_data.key_spr_not_draw == 0) {
        // Any bit of this mask set clears the delay counter, so the test below then depends only
        // on the window flags.
        if( (shared_data.sys_window_flg & 545) != 0) {
          shared_data.syswindow_key_on_wait = 0;
        }

        // The buttons are placed only when heal_auto_pha is 0 and either the delay counter is
        // still running or the window flag test passes; the else branch covers the whole screen
        // with button 10 instead.
        if( gameLibWork.heal_auto_pha == 0 && (shared_data.syswindow_key_on_wait > 0 || ( shared_data.sys_window_flg & 257) == 0 && ((shared_data.sys_window_flg & KEY_DIR_18) == 0 && shared_data.precious_menu_flg==0 && shared_data.result_menu_flg==0 && (shared_data.sys_window_flg & KEY_DIR_2) != 0 || (shared_data.sys_window_flg& KEY_DIR_ASTER) == 0))) {
          int selType = select_btn_typ_get(gameLibWork);
          int scale_per;
          if( selType != 0) { //selectなどのボタン表示
            scale_per = 100;
            // The select button sits at 726,448 moved by the side and top offsets; with scale_per
            // at 100 its size is the image size plus KEY_DIR_26, unchanged by the scaling.
            int maxA = 726 + disp_size_ofs;
            int maxB = 448+ screen_ofy;
            sys_key_req(10, maxA, maxB, ((get_sys_image_size(0,0)+KEY_DIR_26)*scale_per)/100, ((get_sys_image_size(0,1)+KEY_DIR_26)*scale_per)/100, 1,2);
          }

          // xplay_ctrl sets sys_save[KEY_DIR_17] to 1 while a controller key is seen, so the pad
          // is hidden during that time.
          if( gameLibWork.sys_save[KEY_DIR_14] > 1 && gameLibWork.sys_save[KEY_DIR_17] == 0) { //方向キーの表示をするか
            // Keeps the delay counter at least KEY_DIR_SC_DN while bit KEY_DIR_2 is set, so the
            // pad stays for that many frames after the bit clears; the counter drops by one at the
            // end of each frame.
            if((shared_data.sys_window_flg & KEY_DIR_2) != 0 && shared_data.syswindow_key_on_wait < KEY_DIR_SC_DN) {
              shared_data.syswindow_key_on_wait = KEY_DIR_SC_DN;
            }
            scale_per=100;
            int maxA=172;                                         //方向キーマースの表示位置
            int maxB=127;

            if( (gameLibWork.joy & DEF_KEY_MOVE) == 0) {
              shared_data.key_deg = -1;
            }

            // This position replaces the values set just above; the user offset key_disp_ofs[0] is
            // added and disp_size_ofs is taken off x.
            maxA = KEY_DIR_30 + shared_data.key_disp_ofs[0].ofsX - disp_size_ofs;
            maxB = 340 + shared_data.key_disp_ofs[0].ofsY + screen_ofy;

            int temp_y=60;
            int temp_x=get_sys_image_size(2,0);

            int temp_w=get_sys_image_size(2,1);

            // Setting 3 scales the pad image by KEY_ALL_WORK_IDX percent.
            if( gameLibWork.sys_save[KEY_DIR_14] == 3) {
              temp_x=(temp_x*KEY_ALL_WORK_IDX)/100;
              temp_w=(temp_w*KEY_ALL_WORK_IDX)/100;
            }

            posi_ans_flg = 1;
            // The tag holds only for the next request, since sys_key_req_sub resets it to (-1, 0)
            // after each call.
            sys_key_req_num_tag(0, 6);

            int maxA2 = temp_x + temp_y;

            // The hit area is 30 larger on each side than the pad image. For a 200 by 200 image at
            // 40,340 the area is 10,310 with size 260 by 260.
            sys_key_req(KEY_DIR_MOVE, maxA - temp_y/2, maxB - temp_y/2, maxA2, temp_w + temp_y, 1, 3);

            if( shared_data.key_deg != -1) {
              long[] keyTbl = {64L, 65L, 1L, 129L, 128L, 136L, 8L, 72L};
              for( temp_x=0; temp_x<8; temp_x++) {
                if( shared_data.analog_key_dir_flg == keyTbl[temp_x]) {
                  break;
                }
              }
            }

            if(gameLibWork.menu_return[0]==0) {
              menu_key_on=KEY_DIR_2;
              menu_not_work_handle=8;
              shared_data.menuKeyChk = _KEY_DIR_SOFT1;
            }
          }
        }
        else if(( shared_data.sys_window_flg & 1) != 0) {
          // Button 10 spans from -screen_ofx,-screen_ofy across the full screen size, so any touch
          // hits it.
          sys_key_req(10,-screen_ofx,-screen_ofy,screen_width,screen_height,2,2);
        }

        if(gameLibWork.menu_return[0]==1) {
          menu_key_on=KEY_DIR_1;
          menu_not_work_handle=8;
          shared_data.menuKeyChk = _KEY_DIR_SOFT1;
        }
      }
      else {
        // With key sprites off no buttons are placed, but menuKeyChk is still set as in the other
        // menu branches.
        menu_not_work_handle=8;
        shared_data.menuKeyChk = _KEY_DIR_SOFT1;
      }

      // Clears part of the window flag bits on every frame, so a flag in those bits lasts for the
      // next frame only if it is set again.
      shared_data.sys_window_flg = shared_data.sys_window_flg & -914;
      if( shared_data.syswindow_key_on_wait > 0) {
        shared_data.syswindow_key_on_wait += -1;
      }
      break;
    }

    notify_ctrl();

    if( posi_ans_flg==0) {
      shared_data.key_deg=-1;
    }

    // While key_off_stop_cnt is above 0, buttons marked at the -2 call are kept instead of being
    // released.
    if(shared_data.key_off_stop_cnt > 0) {
      shared_data.key_off_stop_cnt += -1;
    }
    else {
      sys_key_req(-3,-1,-1,-1,-1, 0,0);
    }

    // Must follow all readers of the key buffers this frame; it removes keys that were pressed and
    // released within one frame.
    sys_key_ctrl_end();
    drag_area_clr();
  }

  /// <summary>
  /// Turns a request in not_flip_cnt into a countdown one longer than asked. For a request of 2 the
  /// countdown is 3, and not_render_flg stays 1 for the next three calls.
  /// </summary>
  public void not_flip_cnt_ctrl() {
    not_render_flg = 0;

    if( gameLibWork.not_flip_cnt > 0) {
      gameLibWork.not_flip_cnt_w = (short) (gameLibWork.not_flip_cnt+1);   //戻った時にすぐ描画しない状態にする為に+1
      gameLibWork.not_flip_cnt=0;
    }

    if( gameLibWork.not_flip_cnt_w > 0) {
      gameLibWork.not_flip_cnt_w--;
      not_render_flg=1;
    }
  }

  /// <summary>
  /// -1 marks each stored move position as empty, and sys_key_old_cnt at -1 differs from the 0 that
  /// touch_posi_ctrl treats as no touch.
  /// </summary>
  void key_old_posi_work_init() {
    for( int idx=0; idx<3; idx++) {
      old_mv_x[idx]=old_mv_y[idx]=-1;
    }
    old_ev_time = 0;
    sys_key_old_cnt = -1;
    last_mv_y = last_mv_x = -1;
    last_mv_timer=0;
  }

  void obj_del_flg_ini() {
    for( int idx=0; idx < KEY_DIR_21; idx++) {
      cobj_data_del_flg[idx]=false;
    }
    for( int idx=0; idx < 200; idx++) {
      cobj_tex_del_flg[idx]=false;
    }
    GSYS.btl_release_tex_flg=false;
    GSYS.btl_release_tex_flg2=false;
    GSYS.game_btl_flg=false;
  }

  /// <summary>
  /// Resets back key, camera shake and flash state, then builds the button tables through
  /// sys_key_init with a 640 by 960 size before the menu is set up.
  /// </summary>
  public void game_sys_init() {
    backKeyTrg=backKeyChk=0;
    int clear_val=0;
  
    backKeyPadFlg=(byte)clear_val;
    backKeyOnFlg=(byte)clear_val;
    touch_time = 0;
    req_efe_idx = 0;
    cam_shake_time = 0;
    cam_shake_time2 = 0;
    cam_shake_set_id = -1;
    cam_shake_flg = false;
    cam_flush_flg[0] = false;
    cam_flush_flg[1] = false;
    cam_flush_flg[2] = false;
    menuKeyTrg=0;
    shared_data.menuKeyChk = 0;
    key_old_posi_work_init();
    sys_key_init(640, 960);
    sys_key_req_init();
    obj_del_flg_ini();
    gameLibWork.vib_cnt = 0;
    sjis_tbl_set();
    appCanvas(gameLibWork);
    menu_init();
    pinch_flg = 0;
  }

  /// <summary>
  /// Fires one vibration per frame while vib_cnt is above 0, so a count of 3 gives vibrations on
  /// three frames in a row.
  /// </summary>
  public void vib_ctrl() {
    if( gameLibWork.vib_cnt > 0) {
      UnityEngine.Handheld.Vibrate();
      gameLibWork.vib_cnt--;
    }
  }

  //画面サイズを取得するメソッド
  void set_screen_size() {
    // The logical area is 960 by 640. A display narrower than 3:2 grows the height, and a wider
    // one grows the width, with the offset centering the 960 by 640 area. A 4:3 camera gives
    // disp_w 853.3, so the height is 720 and screen_ofy is 40. A 2436 by 1125 camera gives width
    // 1385 and screen_ofx 212.
    screen_width = 960;
    screen_height = 640;
    screen_ofx = 0;
    screen_ofy = 0;
    screen_rotate = 0;
    disp_size_ofs = 0;
    set_draw_ofs(0,0);

    float cam_w = Glb.Wk.main_camear.pixelWidth;
    float cam_h = Glb.Wk.main_camear.pixelHeight;
    float aspect = cam_w / cam_h;
    float disp_w = 640 * aspect;
    if( disp_w < 960) {
      float disp_h = 960 / aspect;

      screen_width = 960;
      screen_height = (int)disp_h;
      screen_ofy = (screen_height-640)/2;
      set_draw_ofs(0, screen_ofy);
    }
    else {
      screen_width = (int)disp_w;
      screen_height = 640;
      screen_ofx = (screen_width-960)/2;
      disp_size_ofs = screen_ofx;
      set_draw_ofs(screen_ofx, 0);
    }
  }

  //オートサインインのチェック
  public int auto_sign_in_chk() {
    // Returns byte 66 of the loaded block when data_idx_load reports more than 0, and 0 when the
    // load gives nothing.
    int sign_in = 0;

    if( data_idx_load( gameLibWork, gameLibWork.any_buff, 0, SYS_KEY_BUTTON_ON) > 0) {
      sign_in = gameLibWork.any_buff[66];
    }

    return sign_in;
  }

  void xplay_ctrl_init() {
    // xplay_flg is read once here, and xplay_ctrl only polls xplay_key_chk when it is nonzero.
    xplay_flg = xplay_chk();
    xplay_chk_cnt = 0;
  }

  /// <summary>
  /// With xplay_flg set, xplay_key_chk runs once every KEY_DIR_16 plus 1 frames, and the result
  /// drives sys_save[KEY_DIR_17] and icade_btn_on_cnt. Without it, sys_save[KEY_DIR_17] follows
  /// whether icade_btn_on_cnt is above 0.
  /// </summary>
  void xplay_ctrl() {

    if( xplay_flg != 0) {
      if(xplay_chk_cnt == 0) {
        int key_res = xplay_key_chk();

        if( key_res != 0) {
          if( gameLibWork.sys_save[KEY_DIR_17] == 0) {
            gameLibWork.sys_save[KEY_DIR_17]=1;
          }
          // 99999 keeps icade_btn_on_cnt above 0 until the next poll resets it to 0.
          icade_btn_on_cnt = 99999;
        }
        else {
          if(gameLibWork.sys_save[KEY_DIR_17] != 0) {
            gameLibWork.sys_save[KEY_DIR_17]=0;
          }
          icade_btn_on_cnt = 0;
        }
        xplay_chk_cnt = KEY_DIR_16;
      }
      else {
        xplay_chk_cnt -= 1;
      }
    }
    else if(icade_btn_on_cnt > 0) {
      if(gameLibWork.sys_save[KEY_DIR_17] == 0) {
        gameLibWork.sys_save[KEY_DIR_17]=1;
      }
    }
    else if(gameLibWork.sys_save[KEY_DIR_17] != 0) {
      gameLibWork.sys_save[KEY_DIR_17]=0;
    }
  }

  private bool xplay_key_down_chk( KeyCode keycode) {
    bool ret = false;
    ret = Input.GetKeyDown(keycode);
    return ret;
  }

  int iphone_game_controller_ctrl() {
    int res_idx=-1;
    return res_idx;
  }

  /// <summary>
  /// Returns "Android" only on Android and null elsewhere, and a null result sends the Input_
  /// wrappers to the fixed keyboard mapping.
  /// </summary>
  string GetPlatformPrefix()
  {
    switch (Application.platform) {
    case RuntimePlatform.Android:
      return "Android";
    case RuntimePlatform.OSXEditor:
    case RuntimePlatform.WindowsPlayer:
    case RuntimePlatform.WindowsWebPlayer:
    case RuntimePlatform.WindowsEditor:
      return null;
    default:
      if(ama_key_str_back == null) {
        ama_key_str_back=string.Concat(string.Empty, Application.platform);
      }
      return null;
    }
  }

  //ボタンが押されているかのチェック
  bool Input_GetButton(int no) {

    if( ama_key_str == null) {
      ama_key_str = GetPlatformPrefix();
    }

    if( ama_key_str == null) {
      switch(no) {
      case 0:
        if( Input.GetKey(KeyCode.UpArrow)) { 
          return true;
        }
        return false;
      case 1:
        if( Input.GetKey(KeyCode.DownArrow)) { 
          return true;
        }
        return false;
      case 2:
        if( Input.GetKey(KeyCode.RightArrow)) { 
          return true;
        }
        return false;
      case 3:
        if( Input.GetKey(KeyCode.LeftArrow)) { 
          return true;
        }
        return false;
      case 4:
        if( Input.GetKey(KeyCode.A)) {
          return true;
        }
        return false;
      case 5:
        if( Input.GetKey(KeyCode.B)) { 
          return true;
        }
        return false;
      case 6:
        if( Input.GetKey(KeyCode.X)) { 
          return true;
        }
        return false;
      case 7:
        if( Input.GetKey(KeyCode.Y)) {
          return true;
        }
        return false;
      case 8:
        if( Input.GetKey(KeyCode.R)) { 
          return true;
        }
        return false;
      case 9:
        if( Input.GetKey(KeyCode.L)) { 
          return true;
        }
        return false;
      case 10:
        if( Input.GetKey(KeyCode.P)) { 
          return true;
        }
        return false;
      case 11:
        if( Input.GetKey(KeyCode.M)) { 
          return true;
        }
        return false;
      case 12:
        if( Input.GetKey(KeyCode.H)) { 
          return true;
        }
        return false;
      default:
        return false;
      }
    }
    else {
      // While sys_key_clr_time is above 0, every pad button reads as not held.
      if( sys_key_clr_time > 0) {
        return false;
      }

      // From 4 up, the button name is the prefix plus ama_key[no]. Button 10 is an axis held when
      // its size is at least 0.2, so -0.35 gives 35 and counts. Button 11 always reads false here.
      if( no >= 4) {
        if( no != 11 && no != 10) {
          if(Input.GetButton(ama_key_str + ama_key[no])) {
            return true;
          }
        }
        else if( no == 10) {
          float axis = Input.GetAxisRaw(ama_key_str + ama_key[no]);

          if(axis < 0) {
            axis *= -1;
          }
          axis *= 100;
          if( axis >= 20) {
            return true;
          }
        }
        return false;
      }

      // Any nonzero pad axis counts, with positive Y as up and positive X as right.
      float dpad_x = Input.GetAxisRaw(ama_key_str + "DpadX");
      float dpad_y = Input.GetAxisRaw(ama_key_str + "DpadY");

      switch(no) {
      case 0:
        if(dpad_y > 0) { 
          return true;
        }
        return false;
      case 1:
        if(dpad_y < 0) { 
          return true;
        }
        return false;
      case 2:
        if(dpad_x > 0) { 
          return true;
        }
        return false;
      case 3:
        if(dpad_x < 0) { 
          return true;
        }
        return false;
      default:
        return false;
      }
    }
  }

  private int dpad_frame = -1;
  private float dpad_old_x, dpad_old_y, dpad_now_x, dpad_now_y;

  // Samples the pad axes once per frame and keeps the previous sample.
  private void dpad_state_update() {
    if( dpad_frame == Time.frameCount) {
      return;
    }
    dpad_old_x = dpad_now_x;
    dpad_old_y = dpad_now_y;
    dpad_now_x = Input.GetAxisRaw(ama_key_str + "DpadX");
    dpad_now_y = Input.GetAxisRaw(ama_key_str + "DpadY");
    dpad_frame = Time.frameCount;
  }

  // Gives the direction only on the frame it becomes held, and 0 otherwise.
  private float dpad_edge(float now, float old) {
    if( now > 0 && old <= 0) {
      return 1;
    }
    if( now < 0 && old >= 0) {
      return -1;
    }
    return 0;
  }

  /// <summary>
  /// Same mapping as Input_GetButton but for the frame of the press.
  /// </summary>
  bool Input_GetButtonDown(int no) {
    if( ama_key_str == null) {
      ama_key_str = GetPlatformPrefix();
    }

    if( ama_key_str == null) {
      switch(no) {
      case 0:
        if( Input.GetKeyDown(KeyCode.UpArrow)) { 
          return true;
        }
        return false;
      case 1:
        if( Input.GetKeyDown(KeyCode.DownArrow)) {
          return true;
        }
        return false;
      case 2:
        if( Input.GetKeyDown(KeyCode.RightArrow)) {
          return true;
        }
        return false;
      case 3:
        if( Input.GetKeyDown(KeyCode.LeftArrow)) { 
          return true;
        }
        return false;
      case 4:
        if( Input.GetKeyDown(KeyCode.A)) {
          return true;
        }
        return false;
      case 5:
        if( Input.GetKeyDown(KeyCode.B)) { 
          return true;
        }
        return false;
      case 6:
        if( Input.GetKeyDown(KeyCode.X)) { 
          return true;
        }
        return false;
      case 7:
        if( Input.GetKeyDown(KeyCode.Y)) {
          return true;
        }
        return false;
      case 8:
        if( Input.GetKeyDown(KeyCode.R)) { 
          return true;
        }
        return false;
      case 9:
        if( Input.GetKeyDown(KeyCode.L)) { 
          return true;
        }
        return false;
      case 10:
        if(Input.GetKeyDown(KeyCode.P)) { 
          return true;
        }
        return false;
      case 11:
        if(Input.GetKeyDown(KeyCode.M)) { 
          return true;
        }
        return false;
      case 12:
        if(Input.GetKeyDown(KeyCode.H)) { 
          return true;
        }
        return false;
      default:
        return false;
      }
    }
    else {
      if( sys_key_clr_time > 0) {
        return false;
      }
      if( no >= 4) {
        if( no != 11 && no != 10) {
          if( Input.GetButtonDown(ama_key_str + ama_key[no])) {
            return true;
          }
        }
        else if( no == 10) {
          float axis = Input.GetAxisRaw(ama_key_str + ama_key[no]);

          if(axis < 0) {
            axis *= -1;
          }
          axis *= 100;

          // The axis press for button 10 counts only while bit 10 (1024) of l2r2_flg is clear.
          if( axis >= 20 && (l2r2_flg & 1 << no) == 0) {
            return true;
          }
        }
        return false;
      }
      dpad_state_update();
      float dpad_x = dpad_edge(dpad_now_x, dpad_old_x);
      float dpad_y = dpad_edge(dpad_now_y, dpad_old_y);

      switch(no) {
      case 0:
        if(dpad_y > 0) { 
          return true;
        }
        return false;
      case 1:
        if(dpad_y < 0) { 
          return true;
        }
        return false;
      case 2:
        if(dpad_x > 0) { 
          return true;
        }
        return false;
      case 3:
        if(dpad_x < 0) {
          return true;
        }
        return false;
      default:
        return false;
      }
    }
  }

  /// <summary>
  /// Unlike the other two wrappers, the pad path reports every button as released while
  /// sys_key_clr_time is above 0. Directions 0 to 3 never report a release here.
  /// </summary>
  bool Input_GetButtonUp(int no) {
    if( ama_key_str == null) {
      ama_key_str = GetPlatformPrefix();
    }

    if( ama_key_str == null) {
      switch(no) {
      case 0:
        if( Input.GetKeyUp(KeyCode.UpArrow)) {
          return true;
        }
        return false;
      case 1:
        if(Input.GetKeyUp(KeyCode.DownArrow)) {
          return true;
        }
        return false;
      case 2:
        if(Input.GetKeyUp(KeyCode.RightArrow)) {
          return true;
        }
        return false;
      case 3:
        if( Input.GetKeyUp(KeyCode.LeftArrow)) {
          return true;
        }
        return false;
      case 4:
        if(Input.GetKeyUp(KeyCode.A)) { 
          return true;
        }
        return false;
      case 5:
        if(Input.GetKeyUp(KeyCode.B)) {
          return true;
        }
        return false;
      case 6:
        if( Input.GetKeyUp(KeyCode.X)) {
          return true;
        }
        return false;
      case 7:
        if(Input.GetKeyUp(KeyCode.Y)) {
          return true;
        }
        return false;
      case 8:
        if(Input.GetKeyUp(KeyCode.R)) {
          return true;
        }
        return false;
      case 9:
        if(Input.GetKeyUp(KeyCode.L)) {
          return true;
        }
        return false;
      case 10:
        if(Input.GetKeyUp(KeyCode.P)) {
          return true;
        }
        return false;
      case 11:
        if(Input.GetKeyUp(KeyCode.M)) {
          return true;
        }
        return false;
      case 12:
        if(Input.GetKeyUp(KeyCode.H)) {
          return true;
        }
        return false;
      default:
        return false;
      }
    }
    else {

      if( sys_key_clr_time > 0) {
        return true;
      }

      if( no >= 4) {
        if( no != 11 && no != 10) {
          if( Input.GetButtonUp(ama_key_str + ama_key[no])) {
            return true;
          }
        }
        else if( no == 10) {
          float axis = Input.GetAxisRaw(ama_key_str + ama_key[no]);

          if( axis < 0) {
            axis *= -1;
          }
          axis *= 100;
          // The axis release for button 10 needs the size under 0.2 with bit 10 set, and it clears
          // that bit.
          if( axis < 20 && (l2r2_flg & 1 << no) != 0) {
            l2r2_flg = l2r2_flg & ~(1 << (no & 0x3f));
            return true;
          }
        }
        return false;
      }
      return false;
    }
  }

  /// <summary>
  /// Raw left stick X, or 0 when there is no platform prefix.
  /// </summary>
  float get_ana_key_x() {
    if(ama_key_str == null) {
      ama_key_str = GetPlatformPrefix();
    }

    if( ama_key_str == null) {
      return 0;
    }
    else {
      float stick_x = Input.GetAxisRaw(ama_key_str + "LeftStickX");
      return stick_x;
    }
  }

  float get_ana_key_y() {
    if( ama_key_str == null) {
      ama_key_str = GetPlatformPrefix();
    }

    if( ama_key_str == null) {
      return 0;
    }
    else {
      float stick_y = Input.GetAxisRaw(ama_key_str + "LeftStickY");
      return stick_y;
    }
  }

  /// <summary>
  /// -1 in column 0 marks a touch slot as free, and all four flick slots are cleared.
  /// </summary>
  public void touch_ctrl_init() {
    int idx;
    for(idx = 0; idx < TOUCH_CTRL_MAX ; idx++) {
      touch_posi_work[idx,0]=-1;
    }
    touch_time = 0;
    end_off_key=0;
    gameLibWork.next_key_trg = 0;
    idx = 0;
    do {
      flick_start_x[idx] = -1;
      flick_start_y[idx] = -1;
      flick_time[idx] = 0;
      idx = idx + 1;
    }
    while (idx < 4);

    double_touch_init(false);
  }

  //引数に渡したxw,ywが当たっているキーのidxを返す(無ければ-1)
  public int touch_posi_key_chk(int xw, int yw) {
    int idx=0;
    while(true) {
      if( KEY_ALL_WORK_IDX <= idx) {
        return -1;
      }
  
      if( sys_button_key[idx,0] != -1 && sys_button_key[idx,0] <= xw && xw <= sys_button_key[idx,0] + sys_button_key[idx,2] && sys_button_key[idx,1] <= yw && yw <= sys_button_key[idx,1] + sys_button_key[idx,3]) {
        break;
      }
      idx = idx + 1;
    }
    return idx;
  } 

  public int touch_posi_idx_chk(int x, int y, int mode) {
    int res=1;
    int key_idx = touch_posi_key_chk(x,y);
    // Only a hit on the direction pad button returns 0; anything else, including no hit, returns
    // 1.
    if( key_idx == KEY_DIR_MOVE) {
      return 0;
    }
    return res;
  }

  public void touch_posi_idx_free(int idx) {
    touch_posi_work[idx,0]=-1;
    touch_posi_work[idx,1]=-1;
    touch_posi_work[idx,2]=-1;
    touch_posi_work[idx,3]=-1;
    touch_posi_work[idx,4]=-1;
  }

  /// <summary>
  /// Returns 0 only when sys_key_old_cnt was 0 on this call and the last one, and it stores the
  /// value for the next call. touch_time counts the calls.
  /// </summary>
  public int touch_posi_ctrl() {
    int res=1;
  
    if(sys_key_old_cnt_w == 0 && sys_key_old_cnt == 0) {
      res=0;
    }
    sys_key_old_cnt_w = sys_key_old_cnt;
    touch_time += 1L;
    return res;
  }

  /// <summary>
  /// Returns the current slot and flips the index between 0 and 1, so writers alternate between the
  /// two buffers.
  /// </summary>
  public int sys_key_buff_idx_chg() {
    int l_key_idx = (int)sys_key_buff_idx;
    sys_key_buff_idx += 1L;
    sys_key_buff_idx &= 1L;
    return l_key_idx;
  }

  public int chk_key_req_ana() {
    if(sys_button_key[KEY_DIR_MOVE,0] != -1) {
      return 1;
    }
    return 0;
  }

  /// <summary>
  /// After two calls with no touch, the on buffers and the pad direction state are cleared. Both
  /// slots are merged. A key both pressed and released is kept on for this frame and recorded in
  /// end_off_key, while a key only released is dropped. For on 0110 and off 0011, end_off is 0010
  /// and on stays 0110, and bit 0010 is removed later by sys_key_ctrl_end.
  /// </summary>
  public long sys_key_ctrl(int idx, out long up_key) {
    if(touch_posi_ctrl() == 0) {
      shared_data.analog_key_dir_flg = 0;
      shared_data.analog_key_dir_flg_old = 0;
      shared_data.analog_key_dir_idx_old=0;
      for(int buf_idx = 0; buf_idx < 2 ; buf_idx++) {
        sys_on_key_buff[buf_idx]=0;
      }
    }

    long on_key = 0;
    long off_key = 0;
    long up_key_local = 0;
    for(int buf_idx = 0; buf_idx < 2 ; buf_idx++) {
      on_key |= sys_on_key_buff[buf_idx];
      off_key |= sys_off_key_buff[buf_idx];
      up_key_local |= up_sys_key_buff[buf_idx];
    }

    end_off_key = on_key & off_key;
    off_key &= ~end_off_key;
    on_key &= ~off_key;
    up_key = on_key & up_key_local;

    for(int buf_idx = 0; buf_idx < 2 ; buf_idx++) {
      sys_on_key_buff[buf_idx] &= ~off_key;
      sys_off_key_buff[buf_idx] = 0;
      up_sys_key_buff[buf_idx] = 0;
    }

    // The off and up buffers are already cleared above, so a -1 return still uses up this frame's
    // releases.
    if(shared_data.sys_key_req_wait > 0) {
      //突入して早々リターン
      shared_data.sys_key_req_wait += -1;
      return -1;
    }

    return on_key;
  }

  public void sys_key_ctrl_end() {
    for( int buf_idx=0; buf_idx<2; buf_idx++) {
      sys_on_key_buff[buf_idx] &= ~end_off_key;
    }
  }

  //キーの情報を覚える
  //全変数初期化
  public void sys_key_work_init() {
    touch_ctrl_init();
    sys_on_key_buff[0]=0L;
    sys_on_key_buff[1]=0L;
    sys_off_key_buff[0]=-1L;
    sys_off_key_buff[1]=-1L;
    last_sys_key_buff[0]=0L;
    last_sys_key_buff[1]=0L;
    up_sys_key_buff[0]=0L;
    up_sys_key_buff[1]=0L;
    sys_key_buff_idx=0L;

    for( int key_idx=0; key_idx<KEY_ALL_WORK_IDX; key_idx++) {
      for( int col=0; col<8; col++) {
        sys_button_key[key_idx,col]=-1;
      }

      sys_key_ana[key_idx,0]=0;
      sys_key_ana[key_idx,1]=0;

      for( int move_idx=0; move_idx<3; move_idx++) {
        for( int axis=0; axis<2; axis++) {
          sys_button_set_move[key_idx,move_idx,axis]=-1;
        }
      }
      sys_key_proc[key_idx]=0;
      sys_key_draw_proc[key_idx]=0;
      sys_button_set_idx[key_idx]=-1;
      sys_button_key[key_idx,KEY_DIR_SC_UP] = -1;
    }

    sys_key_req_num_tag(-1, 0);
    check_dim_key_init();
    check_dim_key_csr_init();
  }

  /// <summary>
  /// Resets the dim, icade and touch state first, stores the screen size, and then clears the key
  /// tables and drag areas.
  /// </summary>
  public void sys_key_init(int sx, int sy) {
    dim_key_work_init();
    icade_init();
    touch_ctrl_init();
    SysScreenSizeX = sx;
    SysScreenSizeY = sy;
    sys_key_work_init();
    drag_area_init();
    sys_key_spd_x = sys_key_spd_y = 0;
    sys_katamuki_init(11, 9);
  }

  public void sys_key_all_draw_proc() {
    for( int key_idx=0; key_idx<KEY_ALL_WORK_IDX; key_idx++) {
      switch(sys_key_draw_proc[key_idx]) {
      case 0:
        break;
      case 1:
        break;
      case 2:
        break;
      }
    }
  }
  
  /// <summary>
  /// When the hosei flag is set, any side smaller than USER_KEY_BUTTON_MAX grows to it around the
  /// same center. With width 40 and a minimum of 88, x moves left 24 and width becomes 88. Sizes of
  /// -1 fail the greater-than-0 test, so releases pass through unchanged.
  /// </summary>
  public void sys_key_req(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog) {
    if( gameLibWork.sys_key_req_hosei_flg != 0) {
      int min_size=USER_KEY_BUTTON_MAX;

      if(szx > 0 && szx < min_size) {
        x-=(min_size-szx)/2;
        szx=min_size;
      }
      if(szy > 0 && szy < min_size) {
        y-=(min_size-szy)/2;
        szy=min_size;
      }
    }
    sys_key_req_sub(key_dir,x,y,szx,szy,0,0,draw_prog,proc_prog);
  }

  /// <summary>
  /// Takes half-scale values and doubles all four before the request.
  /// </summary>
  public void sys_key_reqS(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog) {
    sys_key_req(key_dir,x*2,y*2,szx*2,szy*2,draw_prog,proc_prog);
  }

  public void sys_key_req_ana(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog) {
    sys_key_req_sub(key_dir, x, y, szx, szy, ana_x,ana_y,draw_prog,proc_prog);
  }

  /// <summary>
  /// Negative key_dir acts on every index below KEY_DIR_MAX. -2 marks all for release, -3 releases
  /// the marked ones, and -1 or -5 rewrite each row with the given values. Placement adds the draw
  /// offset and clips at the left and top edge.
  /// </summary>
  public void sys_key_req_sub(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog) {
    int new_flg,ana_idx,key_idx,end_idx;

    int param_x = x;
    int param_y = y;
    int param_szx = szx;
    int param_szy = szy;
    int param_ana_x = ana_x;
    int param_ana_y = ana_y;

    if(key_dir < 0) {
      key_idx=0;
      end_idx=KEY_DIR_MAX;

      switch(key_dir) {
      case -5:
      case -1:
        break;
      case -2:
        for(;key_idx<end_idx;key_idx++) {
          sys_req_release_req[key_idx]=1;
        }
        return;
      case -3:
        for(;key_idx<end_idx;key_idx++) {
          if( sys_req_release_req[key_idx] != 0) {
            // A release is a request with all four values at -1, which takes the else path below.
            sys_key_req(key_idx,-1,-1,-1,-1, 0,0);
            sys_req_release_req[key_idx]=0;
          }
        }
        return;
      }
    }
    else {
      x += (int)draw_ofx;
      y += (int)draw_ofy;

      param_x=x;
      param_y=y;

      key_idx=key_dir;
      end_idx=key_dir+1;
    }

    for(;key_idx<end_idx;key_idx++) {
      int cut_x,cut_y;
      cut_x=cut_y=0;

      x = param_x;
      y = param_y;
      szx = param_szx;
      szy = param_szy;
      ana_x = param_ana_x;
      ana_y = param_ana_y;
      // Any request clears the pending release, which is how buttons re-requested during the frame
      // outlive the -3 call.
      sys_req_release_req[key_idx]=0;

      new_flg=0;
      // A row with x at -1 before this request counts as new, and only new rows have
      // sys_button_set_idx reset.
      if( sys_button_key[key_idx,0] == -1) {
        new_flg=1;
      }

      if( x != -1 || y != -1 || szx != -1 || szy != -1) {
        // Clips at -screen_ofx and shrinks the width by the overrun. With x at -50 and offset 0,
        // width drops by 50, x becomes 0, and column 8 holds 50.
        if( x < -screen_ofx) {
          szx += x -  -screen_ofx;
          cut_x = x -  -screen_ofx;
          x = -screen_ofx;
        }
        if( y < -screen_ofy) {
          szy += y - -screen_ofy;
          cut_y = y - -screen_ofy;
          y = -screen_ofy;
        }
      }
      else {
        if(key_idx >= KEY_DIR_ANA_ALL && key_idx <= KEY_DIR_ANA_ALL4) {
          ana_idx=key_idx - KEY_DIR_ANA_ALL;
          gameWork.analog_gage_x=0;
          shared_data.analog_gage_y=0;
          shared_data.analog_gage_x_w[ana_idx]=0;
          shared_data.analog_gage_y_w[ana_idx]=0;
          sys_button_set_move[key_idx,2,0]=-1;
          sys_button_set_move[key_idx,2,1]=-1;
        }
        else if( key_idx == KEY_DIR_MOVE) {
          shared_data.analog_key_dir_flg=0;
          shared_data.analog_key_dir_flg_old=0;
          shared_data.analog_key_dir_idx_old=0;
        }

        // Except for -5, a released key is forced off in both slots, so sys_key_ctrl reports it
        // released on the next frame.
        if( key_dir != -5) {
          sys_off_key_buff[0] |= key_idx_flg_tbl[key_idx];
          sys_off_key_buff[1] |= key_idx_flg_tbl[key_idx];
          sys_on_key_buff[0] &= ~key_idx_flg_tbl[key_idx];
          sys_on_key_buff[1] &= ~key_idx_flg_tbl[key_idx];
        }
      }
      sys_button_key[key_idx,4] = x;
      sys_button_key[key_idx,5] = y;
      sys_button_key[key_idx,6] = szx;
      sys_button_key[key_idx,7] = szy;
      sys_button_key[key_idx,8] = -cut_x;
      sys_button_key[key_idx,9] = -cut_y;
      sys_button_key[key_idx,0] = x;
      sys_button_key[key_idx,1] = y;
      sys_key_ana[key_idx,0]=ana_x;
      sys_key_ana[key_idx,1]=ana_y;
      sys_button_key[key_idx,2] = szx;
      sys_button_key[key_idx,3] = szy;
      if(new_flg != 0) {
        sys_button_set_idx[key_idx]=-1;
      }
      sys_key_proc[key_idx]=proc_prog;
      sys_key_draw_proc[key_idx]=draw_prog;
      sys_button_key[key_idx,11] = key_dir;
      sys_button_key[key_idx,KEY_DIR_SC_UP]=sys_key_req_num;
      sys_button_key[key_idx,KEY_DIR_SC_DN]=sys_key_req_tag;
      sys_button_key[key_idx,14]=2;
    }
    // Resets the number and tag after every request, so a tag set by sys_key_req_num_tag applies
    // to one request only.
    sys_key_req_num_tag(-1, 0);
  }
}
