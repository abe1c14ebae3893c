/*
 * Drives a one-column scrolling button list for several drag areas at once, keeping all of its
 * state in arrays indexed by drag_id. dram_roll_init fills those arrays and pads the list.
 * dram_area_set then registers the touch area using the stored sizes. drag_button_ctrl runs once
 * per frame and turns the result of drag_ctrl into a first visible index, a partial pixel offset
 * and a one-frame index shift. Flicks set a speed that decays each frame; when a flick ends or a
 * drag is released, the leftover offset becomes whole items plus a snap offset that is stepped
 * back to zero. drag_button_draw_ctrl reads the same arrays to place the drawn list.
 */
using UnityEngine;

public partial class gameSystem
{
    //--------------------------------------------------
    // スワイプ塗りつぶし表示 開始
    //--------------------------------------------------
    // ドラッグ（グリッドロール）
    //

    // drag_id： ボタンコントロールエリアＮｏ
    // mode： 0:横方向　1:縦方向
    // dram_width,dram_height: リストの行幅,列高
    // dram_list: リスト
    // dram_str_list: 文字列テーブル　リスト（インデックスなしのテーブル）
    // dram_icon_list: 文字列テーブル　リスト（インデックスなしのテーブル）
    // width,height: ボタン枠サイズ(dram_list[]は横width, 縦height)
    // list_all_num: ボタン総数
    // dsp_max: 表示領域の行数
    // idx: 表示ボタン番号のはじめ
    // select_idx -1: 選択機能なし >=0: 選択ボタン（見た目位置基準）
    private void dram_roll_init(
        int drag_id,
        int mode,
        int dram_width,
        int dram_height,
        short[] dram_list,
        string[] dram_str_list,
		short[] dram_icon_list,
        int width,
        int height,
        int list_all_num,
        int dsp_max,
        int idx,
        int select_idx
        )
    {
        int i, m;

        // Keeps the caller's entry count before padding; it is used at the end to flag a list that
        // had exactly one entry.
        int bf_retu = list_all_num;

        // The list is repeated until it holds dsp_max entries more than the caller's count, so that
        // the first visible row can stay within the last start (count - dsp_max) that
        // drag_button_ctrl keeps it to while any entry stands under the selected row. For example,
        // 3 entries with dsp_max 5 become 9 after two passes, and 30 entries become 60. dram_list,
        // and the string and icon arrays when they are not null, must have room for the grown
        // count.
        m = list_all_num;

        while (list_all_num < m + dsp_max)
        {
            for (i = 0; i < m; ++i)
            {
                // The target index i + list_all_num appends after the current end on every
                // pass, while i only walks the original m entries.
                dram_list[i + list_all_num] = dram_list[i];
                if (dram_str_list != null) dram_str_list[i + list_all_num] = dram_str_list[i];
			    if (dram_icon_list != null) dram_icon_list[i + list_all_num] = dram_icon_list[i];
            }
            list_all_num += (short)m;
        }

        drag_btn_mode[drag_id] = mode;
        drag_btn_width[drag_id] = width;
        drag_btn_height[drag_id] = height;
        // The padded count is stored, so every later clamp in drag_button_ctrl works on the
        // repeated list.
        drag_btn_list_all_num[drag_id] = list_all_num;
        // The column count is fixed at 1 here, but the row arithmetic in drag_button_ctrl still
        // multiplies by it.
        drag_btn_retu[drag_id] = 1;	// 表示列数
        drag_btn_gyo[drag_id] = dsp_max;	// 表示行数
        // A negative start counts back from the end of the caller's list, so -2 with 30 entries
        // becomes 28 (the selected row, 2 below it, shows the first entry).
        while (idx < 0) idx += m;
        drag_btn_stat[drag_id] = 0; // 動作ステート 0:停止中　1:スライド中
        drag_btn_idx[drag_id] = idx;
        // All speeds, offsets and snap steps start at zero, so the first drag_button_ctrl call
        // sees a list at rest.
        drag_btn_add_idx[drag_id] = 0;
        drag_btn_spdx[drag_id] = 0;		// 速度指定
        drag_btn_spdy[drag_id] = 0;
        drag_btn_addx[drag_id] = 0;		// 座標指定
        drag_btn_addy[drag_id] = 0;
        drag_btn_hoseix[drag_id] = 0; // 移動結果補正
        drag_btn_hoseiy[drag_id] = 0;
        drag_btn_hosei_addx[drag_id] = 0; // 移動結果補正
        drag_btn_hosei_addy[drag_id] = 0;
        drag_btn_add_posx[drag_id] = 0;
        drag_btn_add_posy[drag_id] = 0;
        drag_btn_select_idx[drag_id] = select_idx;
        drag_btn_select_roll_cnt[drag_id] = 0;

        // The arrays are stored by reference, so the padding copies made above are what later
        // readers of dram_roll_list see.
        dram_roll_list[drag_id] = dram_list;
        dram_roll_str_list[drag_id] = dram_str_list;
        dram_roll_icon_list[drag_id] = dram_icon_list;
        
        dram_roll_width[drag_id] = dram_width;
        dram_roll_height[drag_id] = dram_height;
        dram_roll_move_flg[drag_id] = 0;

        // The flag is set only when the caller passed exactly one entry, judged on the count
        // before padding.
        if (bf_retu == 1) dram_roll_move_flg[drag_id] = 1;
    }
    
    // ドラッグを開始座標を入れる
    // 目標エリア座標入力(x,y):x+="X位置", y+="Y位置", x2=list_width-横数, y2=list_height-縦数, wh2=横幅, ht2=縦幅
    public void dram_area_set(int drag_id, int x, int y, int x2, int y2, int wh2, int ht2)
    {
        // The horizontal offset centres one button inside dram_roll_width. The vertical offset is
        // dram_height/2 - btn_height/2 - btn_height*(gyo/2); for example, 500, 100 and 5 rows give
        // 250 - 50 - 200 = 0. Button size and row count come from dram_roll_init, so that method
        // must run first.
        drag_area_set_sub(
            drag_id,
            x,
            y,
            dram_roll_width[drag_id],
            dram_roll_height[drag_id],
            x2,
            y2,
            wh2,
            ht2,
            (dram_roll_width[drag_id] - drag_btn_width[drag_id]) / 2,
            dram_roll_height[drag_id] / 2 - drag_btn_height[drag_id] / 2 - drag_btn_height[drag_id] * (drag_btn_gyo[drag_id] / 2),
            drag_btn_gyo[drag_id],
            1,
            drag_btn_width[drag_id],
            drag_btn_height[drag_id],
            0,
            drag_btn_height[drag_id]
            );
    }

	// ドラッグコントロール
    //
    // 上ボタン（非押下時＝-1）データ番号
    // drag_id 0,1,2
    private int drag_button_ctrl(
    		int drag_id,
    		ref int list_start,
    		ref int list_idx,
    		bool flick_on,
    		int dist)
    {
    	int ret2, drag_x, drag_y, x, y, move_advance;
    	int flg = 0;
    	int hosei, hosei_add, btn_width, btn_height, w, retu, gyo, up, add_idx;
    	// Stays -1 unless drag_ctrl reports a selection, which makes it the return value.
    	int data_idx = -1;
   	    // These hold the offset carried over when a new drag interrupts motion. bf_mode is 1 when
   	    // the carried value came from flick speed and 2 when it came from a snap.
   	    int bf_add_x = 0;
   	    int bf_add_y = 0;
   	    int bf_mode = 0;

    	// Until the area is set, the method returns -1 and leaves list_start and list_idx
    	// untouched.
    	if (drag_set_flg[drag_id] == 0) return -1;

   	    btn_width = drag_btn_width[drag_id];
    	btn_height = drag_btn_height[drag_id];
    	w = drag_btn_list_all_num[drag_id];
    	retu = drag_btn_retu[drag_id];
    	gyo = drag_btn_gyo[drag_id];
    	drag_btn_stat[drag_id] = 0;		// 停止中

		// ret2 receives the gesture code, drag_x and drag_y the current displacement, and
		// move_advance the data number on a selection.
		ret2 = drag_ctrl(drag_id, out drag_x, out drag_y, out move_advance, out x, out y, flick_on, 7, dist);	// ドラッグコントロール

		/* 最終データ内にいる時に横何マス移動などはしない */ 
		/* 通常移動時と戻り処理時の動き判定 */
		if ((ret2 == KEY_DIR_5 && (drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0))
				|| ((w <= gyo * retu) && ret2 != KEY_DIR_4)
				|| ((ret2 == KEY_DIR_4) && (drag_btn_idx[drag_id] + move_advance >= w))) return -1;
	    
	    // The test above returns -1 early in three cases: KEY_DIR_5 with no snap pending, a list
	    // that fits the view (unless the event is a selection), and a selection at or past w.
	    // After that test, KEY_DIR_5 is handled like code 0.
	    if(ret2 == KEY_DIR_5)
	    {
	    	ret2 = 0;
	    }
	    
    	// drag_button_draw_ctrl treats a stat of 1 as an active drag.
    	drag_btn_stat[drag_id] = ret2;
    	add_idx = 0;
        // 移動中か
    	if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
    	{
    		// ドラッグ操作で再スタートできるように
    		if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
    		{
    		    // A touch during flick motion drops the speed and the accumulated offset. The
    		    // offset is saved in bf_add_* so it can be folded into the index further down.
    		    flg = 1;
    		    bf_mode = 1;	// ドラッグ操作で
    		    bf_add_x = drag_btn_addx[drag_id];
    		    bf_add_y = drag_btn_addy[drag_id];
    		    drag_btn_spdx[drag_id] = 0;
    		    drag_btn_spdy[drag_id] = 0;
    		    drag_btn_addx[drag_id] = 0;
    		    drag_btn_addy[drag_id] = 0;
    		}
    		// Ｘ軸移動中のスピード計算
    		else if (drag_btn_spdx[drag_id] != 0)
    		{
                // スピード計算とスピードのＸ座標への加算
    			drag_btn_addx[drag_id] += (drag_btn_spdx[drag_id] / 65535);
    			// Speed is fixed point, 65535 units per pixel per frame, and keeps 85% each frame.
    			// A flick of 50 adds 50, then 42, then 36 pixels, and so on.
    			drag_btn_spdx[drag_id] = drag_btn_spdx[drag_id] * 85 / 100;
    			// drag_x becomes the whole offset built up since the flick started, which the
    			// normalisation block below splits into items.
    			drag_x = drag_btn_addx[drag_id];
    			
    			// スピードが限界まで落ちたとき停止する
    			if (drag_btn_spdx[drag_id] / 65535 < 5 && drag_btn_spdx[drag_id] / 65535 > -5)
    			{
                    // スピード初期化
    				drag_btn_addx[drag_id] = 0;
    				// Once the speed falls under 5 pixels per frame in either direction, motion
    				// stops and the built-up offset is turned into whole items plus a snap offset.
    				drag_btn_spdx[drag_id] = 0;
    				
    				hosei = drag_x;
    				drag_x = 0;
    				// マイナス方向か
    				if (hosei < 0)
    				{
    					// The offset is converted only when the list is not already at the last
    					// start w - gyo. Otherwise flg stays 0 and the offset is dropped.
    					if (drag_btn_idx[drag_id] < (w - gyo))
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_width));
    						
    	    				// Clamped at the last start, the leftover offset is discarded with no
    	    				// snap.
    	    				if (drag_btn_idx[drag_id] > (w - gyo))
    	    				{
    	    					drag_btn_idx[drag_id] = w - gyo;
    	    				}
    	    				else
    	    				{
                                // This rounds to the nearest item. With width 100 and hosei -170,
                                // the index rises by 1 above; the remainder 70 exceeds 50, so the
                                // index rises again and the snap offset is 30, stepped by -10.
                                // With -130 the snap is -30, stepped by +10.
                                if ((hosei * (-1) % (btn_width)) > (btn_width / 2))
                                {
                                    ++drag_btn_idx[drag_id];
                                    hosei = btn_width + hosei % (btn_width);
    	    					    drag_btn_hosei_addx[drag_id] = -10;
                                }
                                else
                                {
    	    					    drag_btn_hosei_addx[drag_id] = 10;
                                }

                                // The remainder becomes both the snap offset and the offset drawn
                                // this frame.
                                drag_btn_hoseix[drag_id] = hosei % (btn_width);
                                drag_x = drag_btn_hoseix[drag_id];
                                
                                flg = 1;
    	    				}
    					}
    				}
    				// プラス方向か
    				else if (hosei > 0)
    				{
    					// Moving toward lower indexes is converted only when the list is not at
    					// index 0.
    					if (drag_btn_idx[drag_id] > 0)
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_width)) - 1;
    						
    	    				// With width 100 and hosei 130, the index drops by 2 and hosei becomes
    	    				// -70. Because 70 exceeds 50, the index comes back up by 1 and the
    	    				// snap is 30, so the net move is one item. A hosei of 170 nets two
    	    				// items with a snap of -30.
    	    				hosei = hosei % (btn_width) - btn_width;
    	    				
    	    				if (drag_btn_idx[drag_id] < 0)
    	    				{
    	    					drag_btn_idx[drag_id] = 0;
    	    				}
    	    				else
    	    				{
                                if ((hosei * (-1) % (btn_width)) > (btn_width / 2))
                                {
                                    ++drag_btn_idx[drag_id];
                                    hosei = btn_width + hosei % (btn_width);
    	    					    drag_btn_hosei_addx[drag_id] = -10;
                                }
                                else
                                {
    	    					    drag_btn_hosei_addx[drag_id] = 10;
                                }

                                drag_btn_hoseix[drag_id] = hosei % (btn_width);
                                drag_x = drag_btn_hoseix[drag_id];
                                
                                flg = 1;
    	    				}
    					}
    				}
    			}
    			else
    			{
    				// While the speed is still high, the offset is only displayed this frame
    				// through the normalisation block.
    				flg = 1;
    			}
    		}
            // Ｙ軸移動中のスピード計算
    		else
    		{
                // スピード計算とスピードのＹ座標への加算
    			drag_btn_addy[drag_id] += (drag_btn_spdy[drag_id] / 65535);
    			drag_btn_spdy[drag_id] = drag_btn_spdy[drag_id] * 85 / 100;
    			drag_y = drag_btn_addy[drag_id];
    			
    			// スピードが限界まで落ちたとき停止する
    			if (drag_btn_spdy[drag_id] / 65535 < 5 && drag_btn_spdy[drag_id] / 65535 > -5)
    			{
    				int _tmp;
    				
    				// The snap step along Y is the remaining speed in pixels, made positive, with
    				// 0 raised to 1 so the snap always moves.
    				_tmp = (drag_btn_spdy[drag_id] / 65535);
    				if (_tmp < 0) _tmp = (_tmp * (-1));
    				else if (_tmp == 0) _tmp = 1;
    				
                    // スピード初期化
    				drag_btn_addy[drag_id] = 0;
    				drag_btn_spdy[drag_id] = 0;
    				
    				hosei = drag_y;
    				drag_y = 0;
    				// マイナス方向か
    				if (hosei < 0)
    				{
    					// Unlike X, Y always rounds to the farther item. With height 100 and hosei
    					// -130, the index rises by 2 and a snap of 70 shrinks by _tmp each frame.
    					if (drag_btn_idx[drag_id] < (w - (gyo * retu)))
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_height) * retu);
    						
    	    				if (drag_btn_idx[drag_id] > (w - (gyo * retu)))
    	    				{
    	    					drag_btn_idx[drag_id] = w - (gyo * retu);
    	    				}
    	    				else
    	    				{
    	    					// より多く動いた分を座標調整に利用
    	    					drag_btn_idx[drag_id] += retu;
    	    					hosei = btn_height + hosei % (btn_height);
    	    					drag_btn_hosei_addy[drag_id] = -_tmp;
    	    					drag_btn_hoseiy[drag_id] = hosei % (btn_height);
    	    					drag_y = drag_btn_hoseiy[drag_id];
    	    				}
    	    				
    					    // Along Y, flg is set even when the index was clamped; drag_y is then
    					    // 0.
    					    flg = 1;
    					}
    				}
    				// プラス方向か
    				else if (hosei > 0)
    				{
    					if (drag_btn_idx[drag_id] > 0)
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_height) * retu) - retu;
    						
    	    				// With hosei 130, the index drops by 2 and the snap offset -70 climbs
    	    				// toward zero by _tmp.
    	    				hosei = hosei % (btn_height) - btn_height;
    	    				
    	    				if (drag_btn_idx[drag_id] < 0)
    	    				{
    	    					drag_btn_idx[drag_id] = 0;
    	    				}
    	    				else
    	    				{
    	    					drag_btn_hosei_addy[drag_id] = _tmp;
    	    					drag_btn_hoseiy[drag_id] = hosei % (btn_height);
    	    					drag_y = drag_btn_hoseiy[drag_id];
    	    				}
    	    				
    					    flg = 1;
    					}
    				}
    			}
    			else
    			{
    				flg = 1;
    			}
    		}
    	}
        // 移動中止中だがスピード「以外」の補正中か
    	else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
    	{
    		// 補正中（止めかけて補正中）にはドラッグ操作で再スタートできるように
    		if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
    		{
    		    // A touch during a snap keeps the remaining snap offset in bf_add_* and cancels
    		    // the snap.
    		    flg = 1;
    		    bf_mode = 2;	// ドラッグ操作で
    		    bf_add_x = drag_btn_hoseix[drag_id];
    		    bf_add_y = drag_btn_hoseiy[drag_id];
    		    drag_btn_hoseix[drag_id] = 0;
    		    drag_btn_hoseiy[drag_id] = 0;
    		    drag_btn_hosei_addx[drag_id] = 0;
    		    drag_btn_hosei_addy[drag_id] = 0;
    		}
    		else
    		{
    		    // Ｘ軸方向補正調整
                if (drag_btn_hoseix[drag_id] != 0)
    		    {
    		        // Each frame adds the step and ends the snap once the offset is under 10 or
    		        // reaches a full item. For example, 30 with step -10 goes 20, 10, then 0 and
    		        // stops.
    		        drag_btn_hoseix[drag_id] += drag_btn_hosei_addx[drag_id];
    		        hosei = drag_btn_hoseix[drag_id];
    		        // 補正値とマイナスだったらチェック時にプラスへ
    		        if (hosei < 0) hosei *= -1;
    		        // 一定以上の補正をかけていたらドラッグ開始地点を補正する
    		        if (hosei < 10 || hosei >= btn_width)
    		        {
    		            drag_btn_hoseix[drag_id] = 0;
    		            drag_btn_hosei_addx[drag_id] = 0;
    		        }
    		        drag_x = drag_btn_hoseix[drag_id];
    		        
    		        
    				flg = 1;
    			}

                // Ｙ軸方向補正調整
    			if (drag_btn_hoseiy[drag_id] != 0)
    		    {
    				int _tmp;
    				
        		    drag_btn_hoseiy[drag_id] += drag_btn_hosei_addy[drag_id];
    		        hosei = drag_btn_hoseiy[drag_id];
    		        // 補正値とマイナスだったらチェック時にプラスへ
    		        if (hosei < 0) hosei *= -1;
    		        
    				// Along Y, the stopping threshold is the step size itself rather than 10.
    				_tmp = drag_btn_hosei_addy[drag_id];
    				if (_tmp < 0) _tmp *= (-1);
    		        // 一定以上の補正をかけていたらドラッグ開始地点を補正する
    		        if (hosei < _tmp || hosei >= btn_height)
    		        {
    		            drag_btn_hoseiy[drag_id] = 0;
    		            drag_btn_hosei_addy[drag_id] = 0;
    		        }
    		        drag_y = drag_btn_hoseiy[drag_id];
    		        
    				flg = 1;
    			}
    		}
    	}
        // 通常時の操作処理
    	else if (ret2 == 0)
    	{
    	    // 移動中止中は他のの操作を無視して座標位置セット
    		if (drag_x != 0 || drag_y != 0)
    		{
    		    // When drag_ctrl reports no gesture but still gives a displacement, it goes
    		    // through the same whole-item-plus-snap conversion as a flick stop. The Y step
    		    // here is a fixed 10.
    		    hosei = drag_x;
    		    hosei_add = drag_y;
    		    
    		    drag_x = 0;
    		    drag_y = 0;
    	        // Ｘ軸方向調整
    		    if (drag_btn_mode[drag_id] == 0)
    		    {
    				// マイナス方向か
    				if (hosei < 0)
    				{
    					if (drag_btn_idx[drag_id] < (w - gyo))
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_width));
    						
    	    				if (drag_btn_idx[drag_id] > (w - gyo))
    	    				{
    	    					drag_btn_idx[drag_id] = w - gyo;
    	    				}
    	    				else
    	    				{
                                if ((hosei * (-1) % (btn_width)) > (btn_width / 2))
                                {
                                    ++drag_btn_idx[drag_id];
                                    hosei = btn_width + hosei % (btn_width);
    	    					    drag_btn_hosei_addx[drag_id] = -10;
                                }
                                else
                                {
    	    					    drag_btn_hosei_addx[drag_id] = 10;
                                }

                                drag_btn_hoseix[drag_id] = hosei % (btn_width);
                                drag_x = drag_btn_hoseix[drag_id];
                                
                                flg = 1;
    	    				}
    					}
    				}
    				// プラス方向か
    				else if (hosei > 0)
    				{
    					if (drag_btn_idx[drag_id] > 0)
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei * (-1) / (btn_width)) - 1;
    						
    	    				hosei = hosei % (btn_width) - btn_width;
    	    				
    	    				if (drag_btn_idx[drag_id] < 0)
    	    				{
    	    					drag_btn_idx[drag_id] = 0;
    	    				}
    	    				else
    	    				{
                                if ((hosei * (-1) % (btn_width)) > (btn_width / 2))
                                {
                                    ++drag_btn_idx[drag_id];
                                    hosei = btn_width + hosei % (btn_width);
    	    					    drag_btn_hosei_addx[drag_id] = -10;
                                }
                                else
                                {
    	    					    drag_btn_hosei_addx[drag_id] = 10;
                                }

                                drag_btn_hoseix[drag_id] = hosei % (btn_width);
                                drag_x = drag_btn_hoseix[drag_id];
                                
                                flg = 1;
    	    				}
    					}
    				}
    		    }
    		    else
    		    {
    				// マイナス方向か
    		    	if (hosei_add < 0)
    		    	{
    					if (drag_btn_idx[drag_id] < (w - (gyo * retu)))
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei_add * (-1) / (btn_height) * retu);
    						
    	    				if (drag_btn_idx[drag_id] > (w - (gyo * retu)))
    	    				{
    	    					drag_btn_idx[drag_id] = w - (gyo * retu);
    	    				}
    	    				else
    	    				{
    	    					// より多く動いた分を座標調整に利用
    	    					drag_btn_idx[drag_id] += retu;
    	    					hosei_add = btn_height + hosei_add % (btn_height);
    	    					drag_btn_hosei_addy[drag_id] = -10;
    	    					drag_btn_hoseiy[drag_id] = hosei_add % (btn_height);
    	    					drag_y = drag_btn_hoseiy[drag_id];
    	    					
    						    // In this Y path, flg is set only when the index was not clamped.
    						    flg = 1;
    	    				}
    					}
    		    	}
    				// プラス方向か
    		    	else if (hosei_add > 0)
    		    	{
    					if (drag_btn_idx[drag_id] > 0)
    					{
    					    // ドラッグ開始を考慮した座標補正計算
    						drag_btn_idx[drag_id] += (hosei_add * (-1) / (btn_height) * retu) - retu;
    						
    	    				hosei_add = hosei_add % (btn_height) - btn_height;
    	    				
    	    				if (drag_btn_idx[drag_id] < 0)
    	    				{
    	    					drag_btn_idx[drag_id] = 0;
    	    				}
    	    				else
    	    				{
    	    					drag_btn_hosei_addy[drag_id] = 10;
    	    					drag_btn_hoseiy[drag_id] = hosei_add % (btn_height);
    	    					drag_y = drag_btn_hoseiy[drag_id];
    	    					
    						    flg = 1;
    	    				}
    					}
    		    	}
    		    }
    		}
    	}
    	else if (ret2 >= 2 && ret2 <= 17)	// フリック
    	{
    		// Flick: flg 3 makes the block below both normalise the offset and set a new speed.
    		flg = 3;
    	}
    	else if (ret2 == 1)	// 毎回ここか　ドラッグ開始
    	{
    		// A drag in progress: flg 2 lets the end clamps below move the stored drag start
    		// point.
    		flg = 2;
    	}
        else if (ret2 == KEY_DIR_4)	// データ選択
    	{
    		// On a selection, the data number is returned; list_start and the cursor are still
    		// updated below.
    		data_idx = move_advance;
    	}
    	
    	if (bf_mode != 0)
    	{
    		hosei = bf_add_x;
    		hosei_add = bf_add_y;
		    flg = 1;

            // Ｘ軸方向調整
		    if (drag_btn_mode[drag_id] == 0)
		    {
			    // The carried offset is folded into the index, and its remainder is passed to
			    // drag_ctrl_start_pos_set as the new drag's starting displacement. For example,
			    // width 100 and -130 give index +1 and a displacement of -30.
			    drag_btn_idx[drag_id] += (hosei * (-1) / (btn_width));
				drag_x = hosei % (btn_width); 
				drag_ctrl_start_pos_set(drag_id, -drag_x, 0);	// 補正分だけドラッグポイントの座標計算をごまかす
    		}
    		else
    		{
			    drag_btn_idx[drag_id] += (hosei_add * (-1) / (btn_height) * retu);
			    drag_y = hosei_add % (btn_height);
			    drag_ctrl_start_pos_set(drag_id, 0, -drag_y);	// 補正分だけドラッグポイントの座標計算をごまかす
    		}
    		
    		// The state becomes drag_mode[drag_id] in place of the gesture code, so
    		// drag_button_draw_ctrl keeps drawing with the offset.
    		drag_btn_stat[drag_id] = drag_mode[drag_id];	// 停止中じゃない時
    	}
    	if (flg != 0)
    	{
    	    // The raw displacement is kept here for the flick start position and for shifting
    	    // drag_start at the ends.
    	    hosei = drag_x;
    	    hosei_add = drag_y;
		    // Ｘ軸方向補正調整
		    if (drag_btn_mode[drag_id] == 0)
		    {
				// マイナス方向か
				if (drag_x < 0)
				{
					// Whole items go to add_idx and drag_x stays in (-btn_width, 0]. For example,
					// -230 gives add_idx 2 and drag_x -30.
					add_idx = drag_x * (-1) / (btn_width);
					drag_x %= (btn_width);
					
					// At or past the last start, the list is pinned there and motion is cleared.
					// During a drag, the stored start point is moved by this frame's displacement.
					if ((drag_btn_idx[drag_id] + add_idx) >= (w - gyo))	// 移動した分
					{
						drag_x = 0;
						drag_btn_idx[drag_id] = w - gyo;
						add_idx = 0;
						
						drag_btn_addx[drag_id] = 0;
						drag_btn_spdx[drag_id] = 0;
                        if (flg == 2)
                        {
						    drag_start_x[drag_id] = hosei + drag_start_x[drag_id];
						    drag_start_y[drag_id] = hosei_add + drag_start_y[drag_id];
                        }
					}
				}
				// プラス方向か
				else if (drag_x > 0)
				{
					// A positive offset is shown as an earlier start with a negative offset. For
					// example, 30 gives add_idx -1 and drag_x -70, and 130 gives -2 and -70.
					add_idx = drag_x * (-1) / (btn_width) - 1;
					drag_x = drag_x % (btn_width) - btn_width;
					
					if ((drag_btn_idx[drag_id] + add_idx) < 0)
					{
						drag_x = 0;
						drag_btn_idx[drag_id] = 0;
						add_idx = 0;
						
						drag_btn_addx[drag_id] = 0;
						drag_btn_spdx[drag_id] = 0;
						if (flg == 2)
                        {
						    drag_start_x[drag_id] = hosei + drag_start_x[drag_id];
						    drag_start_y[drag_id] = hosei_add + drag_start_y[drag_id];
                        }
					}
				}
                // フリックでの再行動スピード設定
				if (ret2 >= 10 && ret2 <= 13)
				{
					// Flick codes 10 to 13 give speeds of -20, -30, -40 and -50 pixels per frame,
					// and codes 2 to 5 the positive ones. Motion starts from the release
					// displacement.
					drag_btn_spdx[drag_id] = ((20 + ((ret2 - 10) * (10))) * (-1)) * 65535;
					drag_btn_addx[drag_id] = hosei;
				}
				else if (ret2 >= 2 && ret2 <= 5)
				{
					drag_btn_spdx[drag_id] = (20 + ((ret2 - 2) * (10))) * 65535;
					drag_btn_addx[drag_id] = hosei;
				}
		    }
		    // Ｙ軸方向補正調整
		    else
		    {
				// マイナス方向か
				if (drag_y < 0)
				{
					add_idx = drag_y * (-1) / (btn_height) * retu;
					drag_y %= (btn_height);
					
					// up rounds w up to a whole row; for example, w 7 with retu 3 gives 9. The
					// last start is up - gyo*retu.
					up = (w + (retu - 1)) / retu * retu;
					if ((drag_btn_idx[drag_id] + add_idx) >= (up - (gyo * retu)))	// 移動した分 
					{
						drag_y = 0;
						drag_btn_idx[drag_id] = up - (gyo * retu);
						add_idx = 0;
						
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
                        if (flg == 2)
                        {
							drag_start_x[drag_id] = hosei + drag_start_x[drag_id];
							drag_start_y[drag_id] = hosei_add + drag_start_y[drag_id];
                        }
					}
				}
				// プラス方向か
				else if (drag_y > 0)
				{
					add_idx = drag_y * (-1) / (btn_height) * retu - retu;
					drag_y = drag_y % (btn_height) - btn_height;
					if ((drag_btn_idx[drag_id] + add_idx) < 0)
					{
						drag_y = 0;
						drag_btn_idx[drag_id] = 0;
						add_idx = 0;
						
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
                        if (flg == 2)
                        {
						    drag_start_x[drag_id] = hosei + drag_start_x[drag_id];
						    drag_start_y[drag_id] = hosei_add + drag_start_y[drag_id];
                        }
					}
				}
                // フリックでの再行動スピード設定
				if (ret2 >= 6 && ret2 <= 9)
				{
					// Along Y, codes 6 to 9 give negative speeds and 14 to 17 positive ones, in
					// the same 20 to 50 range.
					drag_btn_spdy[drag_id] = ((20 + ((ret2 - 6) * (10))) * (-1)) * 65535;
					drag_btn_addy[drag_id] = hosei_add;
				}
				else if (ret2 >= 14 && ret2 <= 17)
				{
					drag_btn_spdy[drag_id] = (20 + ((ret2 - 14) * (10))) * 65535;
					drag_btn_addy[drag_id] = hosei_add;
				}
            }
			
		}
		// 現在座標データ返答
    	list_start = drag_btn_idx[drag_id];
		
		// 止まっている状態でのカーソル動作
    	if (drag_x == 0 && drag_y == 0)
    	{
			// The cursor is kept inside the visible window only when there is no partial offset.
			// The window starts at list_start + add_idx and holds gyo*retu entries. A cursor above
			// it moves to the first row and keeps its column.
			if (list_idx < (list_start + add_idx))
			{
				list_idx = (list_start + add_idx) + list_idx % (retu);
			}
			else if (list_idx >= (list_start + add_idx + (gyo * retu)))
			{
				// A cursor past the window is pulled back by whole rows. For example, start 4, 5
				// rows and list_idx 12 give (12 - 9)/1 + 1 = 4 rows, so the cursor lands on 8.
				list_idx = list_idx - (((list_idx - ((list_start + add_idx) + (gyo * retu))) / (retu) + 1) * retu);
			} 
    	}
    	
    	// 移動直前／現在の加算データ番号
    	drag_btn_add_idx[drag_id] = add_idx;
    	// Ｘ位置増減（加算文字単位）
    	drag_btn_add_posx[drag_id] = drag_x;
    	// Ｙ位置増減（加算文字単位）
    	drag_btn_add_posy[drag_id] = drag_y;
    	// The stored add_idx and positions are what drag_button_draw_ctrl reads. The return value
    	// is -1 except on a selection.
    	return data_idx;
    }

    // スクロールバー補正出力
    private int drag_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
    {
    	int up, o_x, o_y, flg;
    	int hosei;
    	int w, retu, gyo;
    	GameLib gw = gameLibWork;
    	// Returns 0 and leaves x, y and list_start untouched while the area is not set.
    	if (drag_set_flg[drag_id] == 0) return 0;

    	w = drag_btn_list_all_num[drag_id];
    	retu = drag_btn_retu[drag_id];
    	gyo = drag_btn_gyo[drag_id];
    	// The drawn start is the stored index plus this frame's whole-item shift.
    	hosei = drag_btn_idx[drag_id];
    	hosei += drag_btn_add_idx[drag_id];

    	// 座標位置・表示位置の差の計算
    	if (drag_btn_mode[drag_id] == 0)
    	{
    		up = gyo;
    		if (drag_btn_add_posx[drag_id] != 0
    			|| drag_btn_add_posy[drag_id] != 0
    			|| drag_btn_hoseix[drag_id] != 0
    			|| drag_btn_hoseiy[drag_id] != 0
    			|| drag_btn_spdx[drag_id] != 0
    			|| drag_btn_spdy[drag_id] != 0)
    		{
    			up++;		// ドラッグ中は隙間表示用に計算を１つ多く取る
    		}
    	}
    	else
    	{
    		up = gyo * retu;
    		if (drag_btn_add_posx[drag_id] != 0
    			|| drag_btn_add_posy[drag_id] != 0
    			|| drag_btn_hoseix[drag_id] != 0
    			|| drag_btn_hoseiy[drag_id] != 0
    			|| drag_btn_spdx[drag_id] != 0
    			|| drag_btn_spdy[drag_id] != 0)
    		{
    			up += retu;		// ドラッグ中は隙間表示用に計算を１つ多く取る
    		}
    	}
    	o_x = o_y = 0;
    	flg = 0;
    	// スライド中は座標位置への補正情報加算を行う
    	if (drag_btn_stat[drag_id] == 1
			|| drag_btn_spdx[drag_id] != 0
			|| drag_btn_spdy[drag_id] != 0
			|| drag_btn_hoseix[drag_id] != 0
			|| drag_btn_hoseiy[drag_id] != 0
    		)
    	{
    		// The offset is applied only along the list's axis, X for mode 0 and Y otherwise.
    		if (drag_btn_mode[drag_id] == 0)
    		{
				o_x = drag_btn_add_posx[drag_id];
    		}
    		else
    		{
				o_y = drag_btn_add_posy[drag_id];
    		}
    		flg = 1;
    	}
    	
    	// While dragging, flicking or snapping, the method adds the offset to x or y, overwrites
    	// list_start and returns 1. At rest it returns 0 with all refs unchanged, so the caller
    	// keeps the list_start from drag_button_ctrl.
    	if (flg != 0 || drag_btn_stat[drag_id] == 1)
    	{
    		x += o_x;
    		y += o_y;
    		list_start = hosei;
    		return 1;
    	}
    	return 0;
    }

    //
    // スワイプ塗りつぶし表示 終了
    //--------------------------------------------------
}
