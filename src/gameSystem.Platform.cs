/*
 * Runs the per-frame pieces of the loop that sit outside normal play: the quit or return-to-title
 * dialog, screen capture with camera rescaling, movie playback, banner and interstitial ads, a
 * news window, an embedded web page, batched analytics and achievement reporting. Most methods
 * keep their state in fields shared across frames, such as game_end_flg, web_view_ctrl_pha and
 * game_center_access, so each call advances a small state machine by one step. Native work goes
 * through Binding and GSYS, and several calls are bracketed by priritec_plugin_reset and
 * priritec_plugin_end. Analytics always pass through analytics_send, which sends only while a
 * saved setting is on.
 */
using UnityEngine;
using System;

using UnityEngine.UI;



/// <summary>
/// ゲームメインシステムクラス
/// </summary>
public partial class  gameSystem : MonoBehaviour {
	/// <summary>
	/// Drives the confirmation by the value of game_end_flg. At 2 it only prepares, then falls to
	/// the else branch and writes 3, so drawing starts on the next frame. At 3 it draws the dialog
	/// and reads input. At 5 it plays the fade started by choosing yes on a return-to-title.
	/// Choosing no, or finishing the fade, writes 4.
	/// </summary>
	private void draw_end_dialog(GameLib app){

		int a,b,c,d,e;
    
		int none_snd_flg = 0;

		// The news window is native and would stay over the dialog, so it is released here.
		// end_idx 1 puts the cursor on the second choice, since index 0 is the yes choice below.
		if(gameLibWork.game_end_flg==2){	/* 終了確認開始 */
			news_window_release();
			gameLibWork.end_idx=1;//
			icade_key_csr_init();
		}

		/* 終了確認開始移行中に描画される画面 */
		if(gameLibWork.game_end_flg>=2){
			// curTim cycles 0, 1, 2 across frames.
			app.sysTim+=1;
			app.curTim=(int)(app.sysTim%3);


			if(gameLibWork.game_end_flg>2){
		
	 		setFont(0, KEY_DIR_10);

			/* 背景 */
			__setColor( app, 0 );
			// Covers the whole 960x640 logical screen so the dialog is drawn on black.
			_fillRect( 0, 0, 960, 640 );

			
			b = 150;
			c = 90;
			window_draw(app,8, 205, 944, 230, 8, 5, 100);
			// Line pitch for the red notice, which puts its three lines at y 450, 478 and 506.
			e=28;//


			/* 項目メニューの選択入力 */
			app.end_idx=(byte)icade_key_csr_get((int)app.end_idx);
        
			__setColor( app, 0xffffff);
			
			// Phases 5, 6 and 7 ask about quitting the application. Every other phase asks about
			// returning to the title and adds the red notice about freezes.
			if(app.gamPha==5 || app.gamPha==6 || app.gamPha==7 ){
				if(japan){
					drawStringCenter("ゲームを終了しますか？", 
		    		480,227);
				}else{
					drawStringCenter("End game?", 
		    		480,227);
				}
			}else{
				if(japan){
					drawStringCenter("タイトルに戻りますか？", 
						480,227);

				}else{
					drawStringCenter("Return to title?", 
						480,227);

				}
				
				__setColor( app, 0xff0000 );
				if(japan){
				drawStringCenter("ご利用端末や端末内環境によって、アプリの動作が一時的に止まるケースがあります。", 
					480,450);
				drawStringCenter("その場合はお手数ですが、アプリを一旦終了し、コンティニューから", 
					480,450+e);
				drawStringCenter("ゲームの再開をお願い致します。", 
					480,450+e*2);
					
				}else{
				drawStringCenter("Depending on mobile device type and applications in use, the", 
					480,450);
				drawStringCenter("game may freeze. If this happens, please quit the application,", 
					480,450+e);
				drawStringCenter("and then resume the adventure by tapping ”Continue.”", 
					480,450+e*2);
					
				}
				

			}



			/* はい、いいえ */
			for(a=0;a<2;a++){
				b=0;

				c=8;//

				__setColor( app, 0xffffff);
				// A button is highlighted only when it is under the cursor and
				// sys_save[KEY_DIR_17] is nonzero. Highlighting uses frame style 4, sets bit
				// 0x4000 in the window flags and draws yellow text.
				if( a == app.end_idx && app.sys_save[KEY_DIR_17]!=0 )
				{
				    b=4;
				    c|=0x4000;
				    
				    __setColor( app, 0xffff00 );
				}


				
					// Registers choice a with the key request system before its touch region is
					// added below.
					sys_key_req_num_tag(a,1);

					// Choice 0 is pushed one step of sel_btn_pos_tbl[0,2] to the right and choice
					// 1 sits at the base x. For example, a base of 100 and a step of 300 give x
					// 408 for choice 0 and 108 for choice 1.
					d=8+sel_btn_pos_tbl[0,0]+(1-a)*sel_btn_pos_tbl[0,2];	//x座標

					window_draw(app,
					d,
					328,
					sel_btn_pos_tbl[0,1],70,//大きさ
					c,
					b,
					100
					);
					
					
				if(japan){
					// Text is centred on the button by adding half the button width from
					// sel_btn_pos_tbl[0,1].
					drawString_sub(app,ask_str[1-a],d+sel_btn_pos_tbl[0,1]/2,352,9);
	    		}else{
	    			drawString_sub(app,e_ask_str[1-a],d+sel_btn_pos_tbl[0,1]/2,352,9);
	    		}
	    	
		    	
	    	
	   	   	/* 項目選択用フリック処理 */
			sys_key_req(  14+a*1  ,d ,328 , sel_btn_pos_tbl[0,1],70,1,2);
			}



			/* ゲーム終了の実行 */
			if(app.game_end_flg!=5 ){
				// 49152 is 0xC000, bits 14 and 15, matching the two touch keys registered in the
				// loop.
				if( (app.joyTrg & 49152L) != 0 ){
			
					int d2=get_sc_key_idx(app.joyTrg & 49152L);
					// Pressing the choice that is not selected only moves the cursor. Outside
					// touch mode it also plays the cursor sound and sets none_snd_flg, which
					// blocks confirmation on this frame. In touch mode the flag stays 0, so one
					// tap both selects and confirms.
					if(app.end_idx!=d2 ){
						app.end_idx=(byte)d2;
						icade_key_csr_set((int)app.end_idx);
						if(touch_mode ==0){
		    		        snd_req_sub(app,KEY_DIR_7 , 1 );
		    		        none_snd_flg=1;
		    	        }
		    	
					}



					if(app.end_idx== d2 && none_snd_flg==0){
			    		snd_req_sub(app,KEY_DIR_8 , 1 );
  		    			      		
						if(d2==0)
						{	/* はい */
							// When leaving during a battle with btl_shouhi_agp_num pending, that
							// amount is added back into kakin_hensu, saved and refreshed, then
							// cleared so a second pass cannot add it again.
							if(app.battle_flg && (app.btl_shouhi_agp_num != 0))
							{
								
								sint_add(app,app.kakin_hensu,0,app.btl_shouhi_agp_num);
								data_idx_save_short( app , app.kakin_hensu , 6 , 0 , app.kakin_hensu.Length ); 
								kakin_point_update(app);
								app.btl_shouhi_agp_num = 0;
							}
							if(app.gamPha==5 || app.gamPha==6 || app.gamPha==7 ){
								UnityEngine.Application.Quit();
							}else{
								// Return to title does not switch phases at once: effect 14 starts
								// and state 5 waits for it to finish.
								efe_set(app,14,5,0, 0,0);
								app.game_end_flg=5;
							}
						}else{
							app.game_end_flg=4;//
							// In phase 7 the key work and the cursor position are rebuilt on
							// cancel.
							if(app.gamPha==7){
								sys_key_work_init();
								check_dem_key_csr_pos_set(app.selNum,-1);
							}
						}
					}
				}
			}else{
				disp_efe_ctrl(app);	

							
					// Bit 7 of efe_draw_flg marks the effect as done. The screen is then cleared,
					// any open menu is reset, the game moves to phase 5 and the dialog state goes
					// to 4. Until then the effect keeps being drawn.
					if( (app.efe_draw_flg&(1<<7))!=0)
					{
						
							__setColor(app,0);
							_fillRect(0,0,960,640);
						
						if(app.mnuFlg!=0){
							menu_work_init();
						}
					    app.gamPha=5;
					    app.game_end_flg=4;
					    app.efe_draw_flg=0;
				    	}
				    	else
				    	{
					    efe_draw(app);
				    	}

			}

			}else{
			/* ゲーム終了の処理を開始 */
			gameLibWork.game_end_flg=3;
			}
		}



    }
	/*
	 * ゲーム画面スクロールの設定
	 * @param   _pofs	ずらす量
	 */
        void set_draw_pofs( float _pofs ){ draw_pofs=_pofs; }
    /* 
     * 起動時の画面を描画する
     */
        public void init_start_draw(){
		// The start image is drawn scaled to 1136x768 at -88,-64, which centres it on the 960x640
		// screen with 88 and 64 pixels spilling off each side. Clipping is turned off around the
		// draw so the overflow is not cut. For example, a 568x384 image is drawn at scale 2, 2.
		__setColor(gameLibWork,0);	//clsのなかであったが、とりあえずここに
		_fillRect(0, 0, 960, 640 );
		clip_enable_flg=false;
		SprReqSubF( shared_data.sys_tex_font[14],-88 ,-64,-1, -1,-1,-1,0,  0, 1136f/Iget_image_width(shared_data.sys_tex_font[14]), 768f/Iget_image_height(shared_data.sys_tex_font[14]),  0,-1, 0, 100 ,100);
		clip_enable_flg=true;
        }
        public void init_start_end(){
		// Frees the start image. The slot is then set to -1 so the slot no longer refers to the
		// freed texture, and a resource unload is requested.
		deleteTexture2(shared_data.sys_tex_font[14]);
			shared_data.sys_tex_font[14]=-1;
		GSYS.res_unload_req_flg=1;
	    }

	/**
     * 指定したムービーを再生する
     */
	public void play_movie(string fname)
	{
        // The flag is raised before playback begins, not when it ends.
        Glb.Wk.mv_req_flg=1;	//実際は再生終了後

        // mv_nexus_flg chooses the scaling: AspectFill keeps the aspect ratio and crops, while
        // Fill stretches to the screen.
        if(Glb.Wk.mv_nexus_flg==0){
        	//フルスクリーン
			Handheld.PlayFullScreenMovie(fname,Color.black, FullScreenMovieControlMode.CancelOnInput ,FullScreenMovieScalingMode.AspectFill);
		}else{
			//フルは黒になるので一応代用
			Handheld.PlayFullScreenMovie(fname,Color.black, FullScreenMovieControlMode.CancelOnInput ,FullScreenMovieScalingMode.Fill);
		}

		
	}
	

	/*
	 * 画面キャプチャ
	 */
	public void screen_capture(){

		Texture2D tex;
		// Captures at the camera's real pixel size, not the 960x640 logical size.
		int width=(int)camera.pixelWidth;
		int height=(int)camera.pixelHeight;

		tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
	
        // ReadPixels copies from the render target active at the time of the call, starting at its
        // bottom-left. Apply uploads the copy so it can be drawn.
        tex.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
        tex.Apply();

		// Slot 197 of tex_tbl holds the capture until screen_capture_delete clears it.
		tex_tbl[197]=tex;
	}
	
	/**
	 * 画面キャプチャを画面にスケーリング付きで表示開始
	 */
	public void capture_draw_start( ){
		
			// Switches gcam to a full-window, pixel-for-pixel view for drawing the capture. Half
			// the pixel height as orthographic size makes one world unit one pixel. For example,
			// at 1920x1080 the size is 540 and the camera sits at 960, 540. capture_draw_end must
			// follow to restore the letterboxed view.
			gcam.camera.rect = new Rect(0, 0, 1, 1);

			gcam.camera.orthographicSize = (float)camera.pixelHeight / 2;
		//
		// スクリーンを平行投影で描画する座標を設定
		// (画面の真ん中に少し引いた位置から奥を見る)
		gcam.camera.transform.position = new UnityEngine.Vector3((float)camera.pixelWidth/2, (float)camera.pixelHeight/2, 5000f);
		
		//独自クリップと整合をとる
		setClip2(0,0,(int)camera.pixelWidth, (int)camera.pixelHeight);
		
	}
	
	public void capture_draw_end(){
		float x,y;
		float w;
		float h;
		int ofx=0;
		
		
		// Pending draw commands are dropped first, so nothing queued in pixel space is drawn with
		// the logical camera.
		req_flush(1);	//まだ有効にしてない描画コマンドを削除し、カメラの位置を戻しておく
		
		g2d_req_init(layer_zoom[cam_layer]);
		// Rebuilds the centred letterbox viewport. Example: a 1136x640 window, 960x640 screen and
		// view_scale 1 give w 960 and x 88, so the viewport starts at 88/1136 (about 0.077) and is
		// about 0.845 wide.
		w = screen_width * view_scale;
		h = screen_height * view_scale;
		x = (camera.pixelWidth - w) / 2;
		y = (camera.pixelHeight - h) / 2;


		gcam.camera.rect = new Rect(x / camera.pixelWidth,
		  	y / camera.pixelHeight,
		   	w / camera.pixelWidth, h / camera.pixelHeight);
	
		// Half the logical height, 320 for a 640 screen, maps one unit to one logical pixel inside
		// that viewport.
		gcam.camera.orthographicSize = (float)(screen_height / 2);

		//ここで(0,0,0)の場所を中央にする
		gcam.camera.transform.position = new UnityEngine.Vector3((float)(screen_width/2)  ,  (float)(screen_height/2)  ,  5000    );

		// Clipping returns to logical coordinates to match the camera.
		setClip( ofx,0,screen_width,screen_height);
		
	}
	
	/**
	 * 画面キャプチャ解除
	 */
	public void screen_capture_delete(){
		tex_tbl[197]=null;
	}
    /// <summary>
    /// Prepares at most one interstitial until interstitial_request_end_flg is cleared. Every path
    /// that passes the first check resets the show flags and the wait count.
    /// </summary>
    private void interstitial_req(GameLib app,int interstitial_type)  
    {
        if (interstitial_request_end_flg != 0)
        {	/* リクエスト済みは再リクエストしない */
            return;
        }
        admob_show_interstitial_flg = 0;
        cb_show_interstitial_flg = 0;
        show_interstitial_end_flg = 0;
        interstitial_request_wait = 0;

        // A pending cancel wins over a request: both flags are cleared and nothing is chosen.
        if (interstitial_request_cancel_flg != 0)
        {	/* インターステーシャル広告リクエストキャンセル */
            interstitial_request_flg = 0;
            interstitial_request_cancel_flg = 0;
            return;
        }

        // Ads are considered when sys_save[70] is nonzero or a request is pending, and only if the
        // ad-removal purchase is absent.
        if (app.sys_save[70] != 0 || interstitial_request_flg != 0)
        {
            if (!ad_disable_chk())
            {
                // Random choice of network: a roll below 80 stores type 0, anything else stores
                // type 1. A type passed in other than -1 overrides the roll.
                if (srnd_i(app, 100) < 80)
                {
                    app.sys_save[71] = 0;
                }
                else
                {
                    app.sys_save[71] = 1;
                }

               

                /* タイプ指定がある場合は、そちらを優先する */
                if (interstitial_type != -1)
                {
                    app.sys_save[71] = (sbyte)interstitial_type;
                }


                	/* 広告有り */
	                if (app.sys_save[71] == 0)
	                    admob_show_interstitial_flg = 1;          /* admob広告 */
	                else
	                    cb_show_interstitial_flg = 1;             /* cboost広告 */




                // Showing is delayed five frames after the choice.
                interstitial_request_wait = 5;  /* 5フレーム以上待たないと安定しないらしい？ */

                // Saves sys_save so the chosen type in slot 71 is kept.
                data_idx_save(app,app.sys_save,0,0,SYS_KEY_BUTTON_ON);

            }
        }
        // Both paths end here, so the request counts as handled even when no ad was chosen.
        interstitial_request_flg = 0;
        interstitial_request_end_flg = 1; 
    }
    /* 広告無効フラグのチェック
     */
    private bool ad_disable_chk()
    {
        bool ad_disable_flg;
	    // True means the ad-removal item has been bought, and every ad path is then skipped.
	    ad_disable_flg=Binding.priritec_buy_item_chk("kemcoit00990005");
	    return ad_disable_flg;
    }
 
    /// <summary>
    /// Shows the banner only when every condition in the nested checks holds: the script phase with
    /// no lock or message wait, no menu or menu KEY_DIR_18, no dialog, end confirmation, auto-heal
    /// or Twitter, no effect or a finished one, and the ad tag off with no cancel. Any failing
    /// check falls through to HideBanner. When sys_save[70] is zero or ads were bought, nothing is
    /// called at all.
    /// </summary>
    private void ad_banner_show(GameLib app)
    {
        if (app.sys_save[70] != 0)
        {
            if(!ad_disable_chk()){
	            if (app.gamPha == KEY_DIR_SC_DN && !Scr_lock_chk(app) && app.scr_msg_wait == 0)
	            {		/* スクリプト、選択肢では広告を表示しない */
		            if (app.mnuFlg == 0||app.mnuFlg==KEY_DIR_18)
		            {	/* メニュー表示中では広告を表示しない */
			            if (app.dialogFlg == 0 && app.game_end_flg == 0 && app.heal_auto_pha == 0 && twitter_req_stat == 0)
			            {	/* ゲーム終了確認中やTwitter表示中は表示しない */
				            // Bit 7 of efe_draw_flg is the same finished-effect bit tested in
				            // draw_end_dialog.
				            if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0)
				            {	/* 演出中では広告を表示しない */
                                if(app.scr_hensu[301]==0 && ad_banner_request_cancel==0)
					            {	/* open広告タグ有効でなければタグON時でも表示しない またはキャンセル時 */
				                    // A pending position is stored as pos+1. It is decoded back
				                    // and kept in ad_banner_request_dat for later re-requests.
				                    if (ad_banner_request_flg != 0)
				                    {  
				                        ad_banner_request_dat = ad_banner_request_flg - 1;
				                        ChartboostMain.GetInstance().RequestBanner(ad_banner_request_dat);
				                        ad_banner_request_flg = 0;
				                    }
				                    else
				                    {
				                        // Banner state 2 is treated as an error. The banner is
				                        // then requested again each frame while the refreshed
				                        // network check reports a connection.
				                        if (ChartboostMain.GetInstance().get_ad_banner_stat() != 2)
				                        {
				                            ChartboostMain.GetInstance().ShowBanner();
				                        }
				                    else
				                    {	/* エラー発生時はエラーから復帰するまで再呼び出し */
				                        if (network_act_chk(0) == true)
				                        {
				                            ChartboostMain.GetInstance().RequestBanner(ad_banner_request_dat);
				                        }
				                    }
				                    }

				                    // Returning here skips the HideBanner call below.
				                    return;
				                }
				            }
				        }
			        }
		        }
                ChartboostMain.GetInstance().HideBanner();
            }
        }
    }
    
    private void ad_banner_request(GameLib app ,int pos)
    {
        // Cleared first, so a call with ads off or bought also drops any earlier pending position.
        // Storing pos+1 keeps 0 free to mean no request; for example, pos 0 is stored as 1.
        ad_banner_request_flg = 0;
        if (app.sys_save[70] != 0)
        {
            if(!ad_disable_chk()){
            	ad_banner_request_flg = pos + 1;
            }
        }
    }

    private void ad_banner_hide(GameLib app)
    {
        ChartboostMain.GetInstance().HideBanner();
    }


    private int crack_chk()
    {
        int ret;
        // The native check is run between the plugin reset and end calls, as with the other
        // one-shot plugin calls in this file.
        Binding.priritec_plugin_reset();
        ret = Binding.crack_chk();
        Binding.priritec_plugin_end();
        return ret;
    }

    private int xplay_chk()
    {
        int ret=0;
        ret = Binding.xplay_chk();
        return ret;
    }

    private int xplay_key_chk()
    {
        int ret;
        ret = Binding.xplay_key_chk();
        return ret;
    }

    /* ネットワーク稼働状態取得
     * mode 0 のときは稼働状態を更新してから返す
     */
    private bool network_act_chk(int mode)
    {

        // Mode 0 queries the platform and caches the result. Any other mode returns the last
        // cached value without a new check.
        if (mode == 0)
        {	/* 更新 */
            network_act = Binding.netWorkCheck();
        }

        return network_act;
    }

    private int jump_web_page2(string url , string err_url)
    {
        int ret = 0;
        // Opens the page inside the plugin bracket and returns the plugin's result code.
        Binding.priritec_plugin_reset();
        ret = Binding.jump_web_page2(url, err_url);
        Binding.priritec_plugin_end();
        return ret;
    }
    private void otoiawase_req()
    {	/* お問い合わせフォーム表示リクエスト */
        Binding.priritec_plugin_reset();
        Binding.otoiawase_req("AD00990000");	/* 広告タグID */
        Binding.priritec_plugin_end();
    }

    /* ニュース受信 */
    private void news_window_init()
    {	/* ニュースウィンドウ初期化 */
        news_flg = 0;
    }
    /// <summary>
    /// news_flg allows only one open request until news_window_release. The window is anchored 4
    /// pixels right of view_x and 100 pixels above the bottom of the camera's pixel area.
    /// </summary>
    private void news_window_ctrl()
    {	/* ニュースウィンドウ表示要求 */
        int root_pos_x;
        int root_pos_y;

        if (news_flg == 0)
        {
            root_pos_x = (int)(view_x+4);
            root_pos_y = (int)(camera.pixelHeight -100);

            news_flg = 1;

            // The plugin reset made here is paired with the plugin end in news_window_release, so
            // the bracket spans the window's lifetime.
            Binding.priritec_plugin_reset();
            Binding.news_req(root_pos_x, root_pos_y);
        }

    }
    private void news_window_release()
    {	/* ニュース受信解放 */
        // Does nothing when no window is open, so it can be called freely, as draw_end_dialog
        // does.
        if (news_flg != 0)
        {
            Binding.news_release();
            Binding.priritec_plugin_end();
            news_flg = 0;
        }
    }


    /* webView */
	private int web_view_ctrl(GameLib app)
	{
		long pushcol_Soft1=_KEY_DIR_SOFT1;
	    int web_view_end_flg = 0;

    	/* web view制御 */
	    switch (web_view_ctrl_pha)
	    {
	    case 1:
	        if (network_act_chk(0) == true)
	        {
	            GSYS.webViewReq( web_view_url , web_view_ml , web_view_mt ,web_view_mr , web_view_md  );
	            web_view_ctrl_pha = 2;
	        }
	        else
	        {
	            web_view_ctrl_pha = 3;
	        }
	        break;
	    case 2:
	        // Soft key 1 closes the view and takes priority over the scroll keys checked after it.
	        if ((app.joyTrg & pushcol_Soft1) !=0 )
	        {	/* SOFT KEY1 */
	            GSYS.webViewExit();
	            web_view_end_flg = 1;
	            web_view_ctrl_pha = 0;
	        }else
	        if (Input.GetKeyDown(KeyCode.PageUp ) || Input.GetKeyDown(KeyCode.UpArrow) )
	        {
				GSYS.webViewPageUp();
	        }else
	        if (Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.DownArrow) )
	        {
				GSYS.webViewPageDown();
	        }


	        break;
	    case 3:
	        if ((app.joyTrg &pushcol_Soft1) !=0 )
	        {	/* SOFT KEY1 */
	            GSYS.webViewExit();
	            web_view_end_flg = 1;
	            web_view_ctrl_pha = 0;
	        }
	        break;
	    }

	    return web_view_end_flg;
	}
	private void web_view_ctrl_draw( GameLib app)
	{
	    int fx, fy, fw, fh;
	    int bw = 10;	/* 白枠の外枠と、外枠 */

	    // The translucent backing, black at alpha 0x99, extends bw (10) pixels past each edge of
	    // the web view window.
	    fw = web_view_window_w + (bw * 2);  /* ホワイトウィンドウサイズ拡張 */
	    fh = web_view_window_h + (bw * 2);
	    fx = web_view_window_x - bw;        /* ホワイトウィンドウ最初の位置 */
	    fy = web_view_window_y - bw;        /* ホワイトウィンドウ最初の位置 */

	    /* 外枠 */
	    fillRectRGB(fx, fy, fw, fh, unchecked((int)0x99000000), 0, 0x01);

	    switch (web_view_ctrl_pha)
	    {
	    case 3:	/* 繋がりませんでした */
	        // In the error phase the window is filled white and bw is reused as the upward text
	        // offset from the window's vertical centre. The text is centred on x 480, the middle
	        // of the 960-wide screen.
	        bw = KEY_DIR_SC_UP;
	        fw = web_view_window_w ;
	        fh = web_view_window_h ;
	        fx = web_view_window_x;
	        fy = web_view_window_y ;
	       
			__setColor( app ,0xffffff);
			fillRect(fx,fy,fw,fh);
	       
	       	__setColor( app ,0);

		    if(japan){
			    drawStringCenter("通信できませんでした。通信状況をご確認ください。",
			    		480,(fy+ fh / 2 - bw ));
			}else{
			    drawStringCenter("Transmission failed. Please check reception.",
			    		480,(fy+ fh / 2 - bw ));
			}

	        break;
	    }

	}

	/// <summary>
	/// Turns a logical rectangle into pixel margins from each edge of the camera view for the
	/// native web view, then sets phase 1 so the next web_view_ctrl call opens it.
	/// </summary>
	private void web_view_req(string url , int mx , int my , int mw , int mh)
	{
	    int ml, mt, mr, md;
	    float fx, fy;
	    float cx, cy;
		float sx;
		float sy;
	    float offset_x, offset_y;	/* view_init関数依存 */
	    float view_scale_Android;//
	    view_scale_Android=view_scale;
	   	sx=screen_width;
	   	sy=screen_height;

	    cx = Glb.Wk.main_camear.pixelWidth;//
	    cy = Glb.Wk.main_camear.pixelHeight;//

		// Size of the scaled logical screen, used to find the letterbox offset. Each offset is
		// clamped at 0 when the scaled screen is larger than the camera.
		fx=(float)(System.Math.Round( (double)(sx * view_scale_Android) ));
		fy=(float)(System.Math.Round( (double)(sy *view_scale_Android) ));


	    offset_x = (cx-fx)/2;   /* サーバのview_init()関数をソースから見て計算 */
	    if(offset_x<0.0f)offset_x=0.0f;//
	    offset_y = (cy-fy)/2;
	    if(offset_y<0.0f)offset_y=0.0f;
	   
		// Example: camera 1600x960, screen 960x640, view_scale 1.5, so the offsets are 80 and 0. A
		// window at 100, 50 sized 400x300 with screen_ofy 0 gives ml 230, mt 75, mr
		// 1600-(750+80)=770 and md 960-525=435.
		fx=(float)(System.Math.Round( (double)(mx * view_scale_Android) ));
		fy=(float)(System.Math.Round( (double)((my+screen_ofy) *view_scale_Android) ));

		ml = (int)(fx + offset_x);
	    mt = (int)(fy + offset_y);
		fx=(float)(System.Math.Round( (double)((mx +mw )* view_scale_Android) ));
		fy=(float)(System.Math.Round( (double)((my +mh+screen_ofy)*view_scale_Android) ));

	    mr = (int)(cx - ( fx + offset_x ));
	    md = (int)(cy - ( fy + offset_y ));

	    // The stored window, used by web_view_ctrl_draw, stays in logical units. Only x is
	    // shifted, by -screen_ofx.
	    web_view_window_x = mx + (-screen_ofx);
	    web_view_window_y = my;
	    web_view_window_w = mw;
	    web_view_window_h = mh;

	    web_view_url = url;
	
	    web_view_ml = ml;
	    web_view_mt = mt;
	    web_view_mr = mr;
	    web_view_md = md;
	    web_view_ctrl_pha = 1;

	}
	private void web_view_exit()
	{
	    GSYS.webViewExit();
	}
	
	private void web_view_pageUp()
	{
		GSYS.webViewPageUp();
	}
	
	private void web_view_pageDown()
	{
		GSYS.webViewPageDown();
	}


	/*
	■アナリティクスリクエスト
	それぞれのタイミングでリクエストをだすと
	googleプロジェクトにサーバが対応できない(パフォーマンスも?)ので、
	1フレームないの蓄積したデータを送る形式
	*/
	private void analytics_item_init(){
		for(int i=0;i<103;i++){
			analytics_item_req_idx[i]=-1;
			analytics_item_req_val[i]=0;
		}
		analytics_item_cnt=0;
	}
	/*指定データのデータ番号を見つける
	 *見つからないときは-1
	 */
	private int analytics_item_send_idx_tbl_idx_get(int num, int base_cnt)
	{
	    int i;
	    int ret = -1;

	    // The table ends at a row whose first entry is -1. Columns are data number, base count and
	    // target analytics index, and -1 is returned when no row matches both keys.
	    for (i = 0; analytics_item_send_idx_tbl[i][0] != -1; i++)
	    {

	        if (analytics_item_send_idx_tbl[i][0] == num && analytics_item_send_idx_tbl[i][1] == base_cnt)
	        {	/* データ番号、基礎リクエスト回数が一致したらから、データ番号を返す */
	            ret = i;
	            break;
	        }
	    }
	    return ret;
	}
	private void analytics_item_req(int num, int cnt, int base_cnt)
	{
	    int i;
	    // Requests are summed per target index within one batch instead of being sent one by one.
	    // A target of -1 means the row is known but nothing is recorded.
	    int analytics_item_send_idx = analytics_item_send_idx_tbl_idx_get(num, base_cnt);	/* アナリティクスリクエスト番号 */
	    if (analytics_item_send_idx != -1)
	    {	/* 登録されているアナリティクスデータのみ送る */
	        int to_num = analytics_item_send_idx_tbl[analytics_item_send_idx][2];	/* 指定データ番号を指定 */
	        int b = analytics_item_send_idx_tbl[analytics_item_send_idx][1];      /* 基礎リクエスト回数 */
	        if (to_num != -1)
	        {
	            /* 指定データ番号でのアナリティクスリクエストを取得する */
	            analytics_item_send_idx = -1;
	            for (i = 0; i < analytics_item_cnt; i++)
	            {
	                if (analytics_item_req_idx[i] == to_num)
	                {
	                    analytics_item_send_idx = i;
	                    break;
	                }
	            }

	            // New targets take the next free slot. Once all 103 are used, requests for a new
	            // target are dropped.
	            if (analytics_item_send_idx == -1)
	            {	/* 新規エントリ */
	                analytics_item_send_idx = analytics_item_cnt;
	                if (analytics_item_send_idx < 103)
	                {
	                    analytics_item_req_idx[analytics_item_send_idx] = to_num;
	                    analytics_item_req_val[analytics_item_send_idx] = 0;
	                    analytics_item_cnt++;
	                }
	            }

	            if (analytics_item_send_idx < 103)
	            {	/* リクエストを登録する */
	                // Integer division by the base count: cnt 7 with base 3 adds 2, and base 0 or
	                // 1 leaves cnt unchanged.
	                if (b > 1)
	                {	/* 基礎回数で除算して送る */
	                    cnt /= b;
	                }
	                analytics_item_req_val[analytics_item_send_idx] += cnt;
	            }
	        }
	    }
	}
	private void analytics_item_send(GameLib app)
	{
	    int i;
	    int idx;
	    int val;

	    // Sends every accumulated slot as one value per target, then resets the batch.
	    for (i = 0; i < analytics_item_cnt; i++)
	    {
	        idx = analytics_item_req_idx[i];
	        val = analytics_item_req_val[i];
	        analytics_send_idx(app, idx, val);
	    }

	    analytics_item_init();
	}
   
    /*
    * チェックポイントのアナリティクス送信
    * @param idx 遷移チェックのインデックス
    */
   private void analytics_check_point(GameLib app, int idx)
	{
	    // Checkpoint 0 reports the value of sys_save[KEY_DIR_14]: 2, 3 and 0 map to indexes 74, 75
	    // and 76, and any other value to 77. Other checkpoints send nothing.
	    switch (idx)
	    {
	    case 0:
	        if (app.sys_save[KEY_DIR_14] == 2)
	        {
	            analytics_send_idx(app, 74, 1);
	        }
	        else if (app.sys_save[KEY_DIR_14] == 3)
	        {
	            analytics_send_idx(app, 75, 1);
	        }
	        else if (app.sys_save[KEY_DIR_14] == 0)
	        {
	            analytics_send_idx(app, 76, 1);
	        }
	        else
	        {
	            analytics_send_idx(app, 77, 1);
	        }
	        break;
	    default:
	        break;
	    }

	    return;
	}
   
  
    private int get_story_quest_num(GameLib app)
    {	/* 攻略本用データ作成で使用します */
        int ret;
        int no,n,i;
	    ret = 0;
	    // The quest list is rebuilt first so get_top_quest_no sees current prerequisites.
	    set_quest_list(app, 0);    	/* 前提クエストのチェック実施 */
	    no = get_top_quest_no(app);
	    if(no >= 0)
	    {
	      // Returns the 1-based position of the top quest's item in quest_narabi_tbl. It returns 0
	      // when there is no top quest or the item is not in the table.
	      n = app.have_item_list[no];

	      for(i = 0;i < quest_narabi_tbl.Length;i++)
	      {
	        if(quest_narabi_tbl[i] == n)
	        {
	            ret = i + 1;
	            break;
	        }
	      }
	    }
	    return ret;
    }
   
    /* ゲーム内のLV変更のアナリティクス
     * mode と lv から送るデータのインデックスを決める
     */
    private void analytics_gameLV_change(GameLib app, int lv, int num, int mode){
        int idx;
        int[][] data_chg_tbl= new int[][] {
		    new int[]{
			    89,
			    90,
			    91,
			    92,
		    },
		    new int[]{
		    	93,
		    	94,
		    	95,
		    	96,
		    }};

	/* データ番号から、送るデータのインデックスを求める */
	idx = -1;
	// mode picks the row and lv the column. For example, mode 1 with lv 2 sends index 95, and
	// out-of-range values send nothing.
	if (mode >= 0 && mode < data_chg_tbl.Length)
	{
	    if (lv >= 0 && lv < data_chg_tbl[mode].Length)
	    {
	        idx = data_chg_tbl[mode][lv];
	    }
	}
	if (idx >= 0 && idx < 103)
	{
	    analytics_send_idx(app, idx, 1);
	}
    }
    
    /* 変更検知 */
    private void analytics_option_change_chk_init()
	{
	    // Gives each row of opt_chg_chk_tbl, including its end row, a two-slot store for the
	    // values captured by analytics_option_change_chk_start.
	    for (int i = 0; i < opt_chg_chk_tbl.Length; i++)
	    {
	       analytics_option_mem[i]=new sbyte[2];
	    }

	}
    /* 複数の組み合わせた値を持つ場合、片方のスイッチを書換えた時予期しないタイミングで0になるため回避策として実装した
	 *
	 * 処理
	 * 1 フレーム移動開始時に実行 チェックテーブルの値を控える
	 * 2 フレーム移動終了時に実行 チェックテーブルの値と控えた値をみて、送るデータを決める
	 */
    private void analytics_option_change_chk_start(GameLib app)
    {
	    int i, j, k;

	    /* 現在の値を控えておく */
	    for (i = 0; opt_chg_chk_tbl[i][0] != -1; i++)
	    {
	        for (j = 0; j < 2; j++)
	        {
	            k = opt_chg_chk_tbl[i][j];
	            if (k != -1)
	            {
	                analytics_option_mem[i][j] = app.sys_save[k];
	            }
	        }
	    }
	    return;
    }

   
    /// <summary>
    /// Compares the current values with the stored copy. Mode 1 counts a change only when the new
    /// value is nonzero, mode 2 only when it is zero, and any other mode counts every change. A row
    /// sends once even when both of its switches changed.
    /// </summary>
    private void analytics_option_change_chk_exec(GameLib app)
    {
	    int i, k, m, n;
	    bool _is_change;

	    /* 控えた値が変わっているかチェック */
	    for (i = 0; opt_chg_chk_tbl[i][0] != -1; i++)
	    {
	        _is_change = false;
	        m = opt_chg_chk_tbl[i][2];
	        for (n = 0; n < 2; n++)
	        {
	            k = opt_chg_chk_tbl[i][n];
	            if (k != -1 && analytics_option_mem[i][n] != app.sys_save[k])
	            {	/* 最初の値と一致しなかったから、アナリティクスリクエスト */
	                switch (m)
	                {
	                case 1:	// ONになった時だけ
	                    if (app.sys_save[k] != 0)
	                    {
	                        _is_change = true;
	                    }
	                    break;
	                case 2:	// OFFになった時だけ
	                    if (app.sys_save[k] == 0)
	                    {
	                        _is_change = true;
	                    }
	                    break;
	                default:// 制約なし そのまま送る
	                    _is_change = true;
	                    break;
	                }
	            }
	        }

	        if (_is_change == true)
	        {
	            k = opt_chg_chk_tbl[i][3];	/* 送るデータのインデックス */
	            analytics_send_idx(app, k, 1);
	        }
	    }

	    return;
    }
   
    private void analytics_init(){
	    analytics_option_change_chk_init(); 

    }
    
    /**
     * 解析開始.
     */
    private void analytics_on(){
	    Binding.analytics_create();
    }
    
    /**
     * 解析解除.
     */
    private void analytics_off(){
    	
	    Binding.analytics_destroy();
    }
    
    /**
     * 解析設定.
     */
    private void analytics_setting(GameLib app){

        // sys_save[KEY_DIR_SHARP] is the same switch that analytics_send checks before each send.
        if (app.sys_save[KEY_DIR_SHARP]!=0){
            analytics_on();
        }else{
            analytics_off();
        }

    }
    
    private void analytics_send_idx(GameLib app,int idx,long value)
	{
	    // Indexes outside 0..102 are ignored. Each analytics_send_str row holds category, action
	    // and label in that order.
	    if (idx >= 0 && idx < 103)
	    {
	        analytics_send(app,analytics_send_str[idx][0], analytics_send_str[idx][1], analytics_send_str[idx][2], value);
	    }
	}

	private void analytics_send_idx(GameLib app,int idx, string  label , long value)
	{
	    if (idx >= 0 && idx < 103)
	    {
	        analytics_send(app,analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
	    }
	}
	
	private void analytics_send_idx_label_num(GameLib app,int idx, long  value ,int num)
	{
	    if (idx >= 0 && idx < 103)
	    {
	    	// The row's label is used as a format string with num as its argument, so one row can
	    	// report many numbered items.
	    	string num_tag=String.Format(analytics_send_str[idx][2], num);
	        analytics_send(app,analytics_send_str[idx][0], analytics_send_str[idx][1], num_tag, value);
	    }
	}
	/**
	 * 解析項目送信.
	 * @param category
	 * @param action
	 * @param label
	 * @param value
	 */
    private void analytics_send(GameLib app,
            string category, string action, string label, long value){
        if (app.sys_save[KEY_DIR_SHARP]!=0){
	Binding.analytics_send(category,action,label,value);
        }
    }
   
    private void game_center_ctrl_init(GameLib app)
    {	/* GCステータス初期化 */
        // Clears both save arrays, 8 bytes each, only when loading fails or returns nothing. The
        // backups are then copied from them so later comparisons start equal.
        game_center_access = 0;
        game_center_chk_timer = 0;
        gc_authenticateLocalPlayer_result = 0;
        code_trophy_num = 0;
        if(game_center_data_load() <= 0 )
        {
            int i;
            for(i = 0;i < 8;i++)
            {
                game_center_save[i] = 0;
                game_center_save_trans[i] = 0;
            }
        }
        System.Buffer.BlockCopy(game_center_save, 0, game_center_save_back, 0, game_center_save.Length);
        System.Buffer.BlockCopy(game_center_save_trans, 0, game_center_save_back_trans, 0, game_center_save_trans.Length);

        gc_signin_chk_flg = 0;
    }
    /// <summary>
    /// Advances the achievement service flow one step per call. It returns 1 while busy and 0 when
    /// idle. While busy it sets not_flip_cnt to 2 each call. Most states return at once. Only a
    /// successful send in state 12 loops within the same call, so every trophy can be sent in one
    /// frame.
    /// </summary>
    private int game_center_ctrl(GameLib app)
    {	/* ゲームセンター制御 */
        int ret = 0;
        do
        {
            ret = 0;
            if (game_center_access != 0)
            {
                app.not_flip_cnt = 2;	/* フリップ処理抑止 */

                switch (game_center_access)
                {
                // State 1 only spends one frame before the availability check.
                case 1:
                    game_center_access = 2;
                    return 1;
                /* 状態チェック開始   */
                case 2:
                    /* 汎用的に認証処理を済ませておく */
                    game_center_chk_timer = 0;
                    game_center_access = 3;
                    bool gc_chk = gc_isGameCenterAvailable();
                    if( gc_chk == false )
                    {
                        game_center_access = 6;	/* GC異常 */
                    }
                    else
                    {
                        gc_authenticateLocalPlayer_result = 1;
                    }
                    return 1;
                /* ゲームセンター認証完了チェック */
                case 3:
                    game_center_chk_timer++;
                      // Within the first two timer ticks a result of -1 keeps waiting. Any other
                      // nonzero result continues to sending, and 0 or a late -1 goes to the error
                      // state 6.
                      if(game_center_chk_timer < 2 && gc_authenticateLocalPlayer_result == -1)
                    {
                        return 1;
                    }
                    if( gc_authenticateLocalPlayer_result != -1 && gc_authenticateLocalPlayer_result != 0)
                    {
                        game_center_access = 4;
                    }
                    else
                    {
                        game_center_access = 6;	/* GC異常 || タイムアウト */
                    }
                    return 1;
                /* トロフィーを送信 */
                case 4:
                    // The loop works on backup copies. The live arrays are overwritten from them
                    // and saved only after a full pass succeeds.
                    System.Buffer.BlockCopy(game_center_save, 0, game_center_save_back, 0, game_center_save.Length);
                    System.Buffer.BlockCopy(game_center_save_trans, 0, game_center_save_back_trans, 0, game_center_save_trans.Length);
                    loop_trophy = 0;
                    idx_trophy = 0;
                    game_center_access =11;//
                    return 1;
                case 11:
                case 12:
                    if(game_center_access == 11)
		    {
                        // Mode 2 gives the service ID for trophy idx_trophy. A null ID skips that
                        // trophy by marking the step as successful.
                        string trophy_id = trophy_id_chk_trans(game_center_save_back,game_center_save_back_trans, loop_trophy, idx_trophy, 2);
                               
                        if( trophy_id != null)
                        {
                            string trophy_id2 = trophy_id;
                            
                               if( trophy_id2 != null)
                            {
                                gc_reportAchievement(100.0f, trophy_id2);
                            }
                            else
                            {
                                game_center_access = 6;
                            }
                        }
                        else
                        {
                            gc_authenticateLocalPlayer_result = 1;
                        }
                     
                        game_center_access=12;
                     }
                           
                    if(gc_authenticateLocalPlayer_result == -1)
                    {
                        /* 送信中は、待つ */
                        return 1;
                    }
                    // After a success the next trophy is taken within the same call. Once
                    // idx_trophy reaches KEY_DIR_3, the backups are written back, saved, and the
                    // flow moves to state 8.
                    if(gc_authenticateLocalPlayer_result == 1)
                    {
                        ret = 1;
                        game_center_access = 11;
                        idx_trophy++;
                        if(idx_trophy >= KEY_DIR_3)
                        {
                            {
                                System.Buffer.BlockCopy(game_center_save_back, 0, game_center_save, 0, game_center_save.Length);
                                System.Buffer.BlockCopy(game_center_save_back_trans, 0, game_center_save_trans, 0, game_center_save_trans.Length);
                                game_center_data_save();
                            }
                             game_center_access = 8;
                            gc_authenticateLocalPlayer_result = 1;
                        }
                    }
                    else
                    {
                        game_center_access = 6;	/* GC異常 || タイムアウト */
                    }
                    break;

                case 8:
                    if(gc_authenticateLocalPlayer_result == -1)
                    {
                        /* 送信中は、待つ */
                        return 1;
                    }
                    game_center_access = 10;
                    return 1;
		case 10:
                case 9:
				  // Both 10 and 9 are handled as 9. On success, game_center_access_mode picks the
				  // leaderboard (1) or the achievement list (2), and then the flow ends through
				  // state 5.
				  game_center_access=9;
                    if(gc_authenticateLocalPlayer_result == 1)
                    {
                        if(game_center_access_mode == 1)
                        {	/* リーダーボード */
                            gc_showLeaderboard();
                        }
                        else if(game_center_access_mode == 2)
                        {	/* トロフィー */
                            gc_showTrophyboard();
                        }
                        game_center_access = 5;
                    }
                    else
                    {		/* GC異常 || タイムアウト */
                        game_center_access = 6;
                    }
                    return 1;
                // Errors pass through 6, 7 and 5 one frame each before returning to idle.
                case 6:/* ネットワーク異常 */
                    game_center_access = 7;
                    return 1;
                case 7:
                    game_center_access = 5;

                    return 1;
                case 5:
                    game_center_access = 0;
                    return 1;
                }
            }
        } while(ret == 1);
        return 0;
    }

	

    /* game center共通command */
    private bool gc_isGameCenterAvailable()
    {
        var answer = GSYS.gpg_stat_chk();
        return answer;
    }
    /* game centerへの再サインイン */
    private void gc_resign_in_chk(GameLib app)
    {
        // Sign-in is tried at most once per game_center_ctrl_init, and only when the service
        // reports unavailable.
        if(gc_signin_chk_flg == 0)
        {
            gc_signin_chk_flg = 1;
            bool chk = gc_isGameCenterAvailable();
            if(chk == false)
            {
            gc_SignIn();
        }
    }
    }
    private void gc_SignIn() 
    {
        GSYS.gpg_sign_in();
    }
    private void gc_SignOut() 
    {
       GSYS.gpg_sign_out();
    }

   
    /* ゲームセンター　リーダーボード送信 */
    private void gc_reportScore(long score, string category)
    {
        
    }
    /*
     * 実績を送信する
     * percent 送信値
     * identifier 送信先アチーブメント
     */
    private void gc_reportAchievement(float percent , string identifier)
    {
	    // Leaves the result in gc_authenticateLocalPlayer_result, which game_center_ctrl reads: 0
	    // if the service is unavailable, 1 once the value is passed on.
	    if( gc_isGameCenterAvailable() == false )
	    {
		gc_authenticateLocalPlayer_result=0;
		return;
	    }
	        GSYS.gpg_achievement_set(identifier,percent);
	gc_authenticateLocalPlayer_result=1;

    }
    /* 実績を0にリセットするための処理 */
    private void gc_resetAchievement()
    {



    }
   
    /* アチーブメントの通知 */
    private void gc_notifyAchievement(string title, string message) 
    {
        notify_req(title, message);
    }
   
    /* Game Center　リーダーボード表示 */
    private void gc_showLeaderboard()
    {

    }
    /* Game Center  アチーブメント表示 */
    private void gc_showTrophyboard()
    {
            GSYS.gpg_achievement_show();
    }



    /// <summary>
    /// Bits are packed eight per byte, lowest bit first. num 10 reads byte 1 with mask 0x04, and
    /// any num not below len reads as 0.
    /// </summary>
    private int bit_data_get(sbyte[] bdat , int num , int len)
    {
        int ret = 0;
        int idx;
        int dat;
        if(num < len)
        {
            idx = (int)num / 8;
            dat = 0x01 << ((int)num & 0x07);

            if((bdat[idx] & dat ) != 0)
            {
                ret = 1;
            }
        }
        return ret;
    }
    /// <summary>
    /// Same packing as bit_data_get. A nonzero setDat sets the bit and 0 clears it. Indexes not
    /// below len change nothing.
    /// </summary>
    private void bit_data_set(sbyte[] bdat , int num , int len , int setDat)
    {
        if(num < len)
        {
            int idx = (int)num / 8;
            int dat = 0x01 << ((int)num & 0x07);

            if(setDat != 0)
            {
                bdat[idx] |= (sbyte)(dat & 0xff);
            }
            else
            {
                bdat[idx] &= (sbyte)(~dat & 0xff);
            }
        }
    }
    /// <summary>
    /// Counts set bits when chk is nonzero, or clear bits otherwise, across the first len bits.
    /// </summary>
    private int bit_data_cnt_get(sbyte[] bdat , int chk , int len)
    {
        int ret;
	int i;
	int n;
	int m;
        ret = 0;
        for(i = 0;i < len;i++)
        {
            n = (int)i / 8;
            m = 0x01 << ((int)i & 0x07);

            if(chk != 0)
            {
                if((bdat[n] & m) != 0)
                {
                    ret++;
                }
            }
            else
            {
                if((bdat[n] & m) == 0)
                {
                    ret++;
                }
            }
        }
        return ret;
    }
    
    /* 共通トロフィー達成確認処理 */
    private void scr_trophy_set(GameLib app, int mode, int num)
    {
    // The local flag is set to 1 here, so trophy_set is called.
    int scr_gpoint_trophy_disable = 1;

        if(scr_gpoint_trophy_disable != 0)
        {
            trophy_set(app, mode, num);
        }
    }
    private void trophy_set(GameLib app, int mode, int num)
    {
        if(trophy_set_sub(app, mode, num, 0) != 0)
        {

        }
    }
    /// <summary>
    /// Records one trophy bit and returns 1 when anything was recorded. Only mode 0 is accepted,
    /// with num as the bit index. Mode 3 of trophy_id_chk_trans must find the trophy, or nothing
    /// happens. With reset, a set bit is cleared. Otherwise the bit is set, and the sound and
    /// notice play only when it was clear before.
    /// </summary>
    private int trophy_set_sub(GameLib app, int mode, int num, int reset)
    {
        int ret = 0;
        int idx = -1;
        int cnt = -1;

        /* リクエストされたコードから、アクセス先を判定する */
	if (mode >= 0 && mode < 1)
	{
	    idx = mode;
	    cnt = num;
	}
        if(idx != -1)
        {
            /* アクセス先が正しい場合だけ、達成確認を行う */
            if (trophy_id_chk_trans(game_center_save,null, mode, cnt, 3) == null)
            {
                return ret;
            }

            int bck = bit_data_get(game_center_save , cnt , KEY_DIR_3);



            if(reset != 0)
            {
                /* リセットなら削除確認 */
                if(bck != 0)
                {
                    ret = 1;
                    bck = 0;
                }
            }
            else 
            {
                /* 通常処理なら追加処理 */
                ret = 1;
                // Mode 0 of trophy_id_chk_trans returning null marks the trophies excluded from
                // notices. Their bit is still set below.
                if(trophy_id_chk_trans(game_center_save,null,mode, cnt, 0)!=null)
                {	/* お詫び用のトロフィーは除外 */


                    if(bck == 0)
                    {	/* bitがたっていないなら通知する */
                            snd_req_sub(app , KEY_DIR_8 ,1);

				string[] _title=new string[1];
				string[] _message=new string[1];
				
				// The title and message come back through one-element arrays.
				notify_achievement_msg_get(mode, cnt, _title, _message); 

				gc_notifyAchievement(_title[0],_message[0]);// アチーブメント通知
                    }
                } 
                bck = 1;
            }
            bit_data_set(game_center_save , cnt , KEY_DIR_3 , bck);
        // In the normal path ret is always 1, so the save runs even when the bit was already set.
        if(ret != 0)
        {	/* 達成以外も記録しておく */
            game_center_data_save();

        }
        }
        return ret;
    }
    /* 指定データに一致するトロフィー番号を取得 */
   private int trophy_tbl_idx_get(int id , int num)
    {
        int i;
        int ret = -1;

        // Scans trophy_tbl up to the row whose first entry is -1 and returns the first row
        // matching both id and num, or -1.
        for(i = 0;trophy_tbl[i][0] != -1;i++)
        {
            if((trophy_tbl[i][0] == id) && (trophy_tbl[i][1] == num))
            {
                ret = i;
                break;
            }
        }

        return ret;
    }
    /* notify_achievementメッセージ取得 */
    private void notify_achievement_msg_get(int id , int num, string[] title,string[] message)
    {
        int idx;
        idx = trophy_tbl_idx_get(id , num);
        // An unknown trophy gets ns_msg_null for both texts. Otherwise the japan flag picks the
        // Japanese or English table row.
        if(idx < 0)
        {
            title[0] = ns_msg_null;
            message[0] = ns_msg_null;
        }
        else
        {
          if(japan){
            title[0] = notify_achievement_tbl[idx][0];
            message[0] = notify_achievement_tbl[idx][1];
          }else{
            title[0] = e_notify_achievement_tbl[idx][0];
            message[0] = e_notify_achievement_tbl[idx][1];

          }

        }
    }
}
