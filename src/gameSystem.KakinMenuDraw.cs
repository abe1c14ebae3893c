/*
 * Draws one frame of the paid-content shop menu by reading the current selection and mode fields
 * on `app` and making only drawing and touch-region calls, with no return value. The frame goes
 * background, then the header window and ACP balance, then either the top-level list (`selSys` 0)
 * or one sub-screen picked by `selGrp` and `selItm` (`selSys` 1). The sub-screens are the item
 * shop, the two prize games, buying ACP, refreshing ACP data, the web view and the review prompt.
 * Every text block has a Japanese and an English branch chosen by `japan`, so a layout change must
 * be made in both. Menu rows share one selection style: flags 8, colour index 4 and the 0x4000 bit
 * in yellow for the selected row, plain white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class gameSystem {
	
	/// <summary>
	/// `flg` is only tested for bit 0x1000; every other input comes from `app` fields and from
	/// class tables such as the gatya string and price tables. `i`, `j` and `tmp` are reused as
	/// scratch values by many branches, so each branch must set them before use.
	/// </summary>
	private void kakin_menu_draw( GameLib app, int flg ) {
		// `i` and `j` mean different things in different branches, from loop counter and row count
		// to style flags and grid cell index. Never assume one holds a value left over from an
		// earlier branch.
		int i, j;
		j = 0;
		int stepY=0;
		int tmp;
				
		// Two icon pattern numbers per top-level row, left icon then right icon, read at `j*2` and
		// `j*2+1`. A -1 pair (the fourth row) means that row draws no icons. It must keep five
		// pairs, one for each row `selMax` can ask for.
		int[] item_icon_tbl = new int[]{
			371,371,
			157,372,
			123,123,
			-1,-1,
			156,156,	//レビュー
		};
		string str2;
		// Row labels indexed by `j` in the top-level list. It must stay parallel to
		// `e_menu_str_tbl` and `item_icon_tbl`, because all three are read with the same row
		// index.
		string[] menu_str_tbl = new string[]{
			"アイテムを購入する",
			"はこもふ危機一髪／はこもふの種もみに挑戦！",
			"広告の消去、ＡＣＰを購入する",//消す
			"「広告消去」購入の復元/ＡＣＰ情報の更新",//戻す
			"レビューを投稿する"//レビュー
		};
		// English labels read by the same row index as `menu_str_tbl`, so the two must keep the
		// same count and order.
		string[] e_menu_str_tbl = new string[]{
			"Buy item",
			"Play Box Busters/Seed Surprise",
			"Buy Ad Eliminator/Buy points",
			"Activate Ad Eliminator/Update point data",
			"Submit review"
		};
		
		//購入项目额外说明
		string[] help_str_tbl = new string[]{
//-----
			"ＡＣＰ（アスディバインクロスポイント）を",	//買い物
			"使用してアイテムを購入します。",
			"セーブすると情報が保存されます。",
			"はこもふチケットやＡＣＰを使用して",	//挑戦する
			"便利な武器を手に入れることができます。",
			"",
			"データ保存後、購入画面へ移行します。",//広告消去
			"ＡＣＰの購入は有料コンテンツです。",
			"",
			"データ保存後､情報取得の通信を実行します。",	//復元
			"未反映分のＡＣＰをアプリへ反映させます。",
			"",
			"Google Playにアクセスします。",		//レビュー
			"",
			"",
		};
		// The help tables hold exactly three lines per top-level row, read at `selGrp*3`, `+1` and
		// `+2`. For example `selGrp` 3 shows entries 9, 10 and 11. Fifteen entries cover five
		// rows; adding a row means adding three lines to both languages.
		string[] e_help_str_tbl = new string[]{
//-----
			"Use ACP (Asdivine Cross Points) to purchase an item.",	//買い物
			"Saving after making a purchase will carry it over to the game. ",
			"",
			"The party can obtain various weapons through the use of",//挑戦する
			"Buster Tickets or ACP.",
			"",
			"After saving, the purchase screen will be transferred to.",//広告消去
			"Point purchases are paid download content.",
			"",
			"An information acquisition will occur once saved.",	//復元
			"ACP purchased on the site will be listed here.",
			"",
			"Accesses Google Play.",				//レビュー
			"",
			"",
		};
//-----
		string[] item_more_tbl = new string[]{
			"レビューを書く",	//はい
			"戻る",		//いいえ
		};
		// Button labels for the review screen, indexed by row `j` where `selAsk` marks the
		// highlighted row.
		string[] e_item_more_tbl = new string[]{
			"Write a review",
			"Return",
		};
//-----
		
		if( (flg & 0x1000) != 0 ) {
			// With bit 0x1000 set the method draws nothing, not even the menu background.
			return;
		}
//-----
		draw_menu_back( app );
		// The header window, the ACP balance and the early return below are handled only when
		// `title_jump` is 0. When the menu is opened some other way, control goes straight to the
		// `selSys` dispatch.
		if( app.title_jump == 0 ) {
			if( app.selSys == 0 ) {
				// The header window is skipped until the first-visit notice has been accepted,
				// since that notice (drawn when `sys_save[KEY_DIR_ASTER]` is 0) fills the screen
				// on its own.
				if( app.sys_save[KEY_DIR_ASTER] != 0 ) {
					// The header frame is drawn on the shop top level with no sub-menu open
					// (`kakin_shop_flg` 0 and `mnuFlg` 0), or in shop mode 1 while no prize game
					// is active.
					if( ( app.kakin_shop_flg == 0 && app.mnuFlg == 0 ) ||
						  ( app.kakin_shop_flg == 1 && app.kakin_gatya_flg == 0 ) ) {
						window_draw( app, 6,8,948,102, 4,1,100 );
					}
				}
			}
//-----
if( app.scr_hensu[ 277 ] != 9 ) {
	// By operator precedence this reads: (shop mode 1 and either no prize game or a `selGrp` 1
	// screen other than items 3 and 4 inside a sub-screen) or (shop mode 0 with no menu open). The
	// balance is also hidden while `scr_hensu[277]` is 9.
	if( app.kakin_shop_flg == 1 && ( app.kakin_gatya_flg == 0 ||
		  ( app.selGrp == 1 && app.selItm != 4 && app.selItm != 3 && app.selSys != 0 ) ) || (  app.kakin_shop_flg == 0 && app.mnuFlg == 0 ) ) {
		// Label and unit are orange (0xffba00) and the number is white. The colour must be
		// switched before each of the three draws.
		__setColor( app, 0xffba00 );
		if( japan ) {
			setShadowColor( app, 0 );
			drawString_sub( app, "所持ＡＣＰ", 566,597, 8 );
			__setColor( app, 0xffffff );
			// The balance comes from `sint_get` on `kakin_hensu` with index 0 and is drawn at x
			// 770, between the label at 566 and the unit at 791.
			draw_kazu_str_sub( app, sint_get(app,app.kakin_hensu,0), 1,770,597, 1,8, KEY_DIR_2 );
			__setColor( app, 0xffba00 );
			drawString_sub( app, "ＡＣＰ", 791,597, 8, KEY_DIR_4 );
		} else {
			setShadowColor( app, 0 );
			drawString_sub( app, "ACP: ", 566,597, 8 );
			__setColor( app, 0xffffff );
			draw_kazu_str_sub( app, sint_get(app,app.kakin_hensu,0), 1,770,597, 1,8, KEY_DIR_2 );
			__setColor( app, 0xffba00 );
			// The English branch draws a blank in the unit slot, so both languages make the same
			// sequence of calls at the same positions.
			drawString_sub( app, " ", 791,597, 8, KEY_DIR_4 );
		}
	}
}
//-----
			if( ( app.kakin_shop_flg == 0 && app.mnuFlg != 0 ) ||
					app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 ||
					( app.selGrp == 1 && app.selItm == 0 && app.kakin_gatya_flg > 0 ) ) {
				// These states stop drawing after the header and balance: shop mode 0 with a menu
				// open, shop modes 2 and 3, and the prize-game start screen (`selGrp` 1, `selItm`
				// 0) once a game flag is set. Other screens draw the content in those states.
				return;
			}
		}
//-----
		if( app.selSys == 0 ) {
			// On first visit (`sys_save[KEY_DIR_ASTER]` is 0) a notice with a single OK button
			// replaces the top-level list. The list itself only appears once that value is
			// non-zero.
			if( app.sys_save[KEY_DIR_ASTER] == 0 ) {
				if( japan ) {
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					drawString_sub( app, "ここでは、ゲームをより楽しんでいただくためのアイテムを入手できます。", 480,106, 9 );
					// The currency name is inserted through `string.Format` with the literal
					// "ACP", so every sentence of the notice keeps the same wording for it.
					str2 = string.Format("アイテム入手には「{0}」を消費します。", "ACP");
					drawString_sub( app, str2, 480,132, 9 );
					str2 = string.Format("「{0}」はゲーム内で入手されるほか、追加でご購入いただくこともできます。", "ACP");
					drawString_sub( app, str2, 480,158, 9 );
					
					// Only the caution heading is red (0xff0000); the colour goes back to white
					// for the lines that follow.
					__setColor( app, 0xff0000 );
					drawString_sub( app, "【ご注意】", 480,210, 9 );
					__setColor( app, 0xffffff );
					str2 = string.Format("{0}ご購入時には通信が発生しますが、通信トラブルなどの原因により、", "ACP");
					drawString_sub( app, str2, 480,262, 9 );
					str2 = string.Format("まれに{0}の購入が失敗することがあります。", "ACP");
					drawString_sub( app, str2, 480,288, 9 );				
					drawString_sub( app, "この場合はお手数ですが、タイトル画面の「攻略／お問い合わせ」などから", 480,314, 9 );
					drawString_sub( app, "KEMCOユーザサポートにご連絡下さい。トラブル解決のご案内を致します。", 480,340, 9 );
				}
				else {
					__setColor( app,0xffffff );
					setShadowColor( app, 0 );
					drawString_sub( app,"Items may be acquired here for further enjoyment of",480,106,9 );
					str2 = string.Format("the game, but each cost a certain number of {0}.", "ACP");
					drawString_sub( app,str2,480,132,9 );
					str2 = string.Format("{0} may be obtained in-game or through transactions.", "ACP");
					drawString_sub( app,str2,480,158,9 );
					__setColor( app,0xff0000 );
					drawString_sub( app,"Caution:",480,210,9 );
					__setColor( app,0xffffff );
					str2 = string.Format("When purchasing {0}, a transmission will occur. In the", "ACP");
					drawString_sub( app,str2,480,262,9 );
					str2 = string.Format("event of poor reception, this process may fail.", "ACP");
					drawString_sub( app,str2,480,288,9 );
					drawString_sub( app,"If this occurs, please contact Priritec's support team using",480,314,9 );
					drawString_sub( app,"the ”Contact” button on the title screen to resolve the issue.",480,340,9 );
				}
				// 16392 is 0x4008, the plain row flag 8 with the 0x4000 highlight bit already set,
				// so the lone OK button always shows as selected. Its last argument is 14, the
				// same value given to the first row of the normal list.
				draw_win_cur_area( app, 138,420,684,80,	16392,4,100,	14 );
				__setColor( app, 0xffff00 );
				if( japan ) {
					drawString_sub( app, "ＯＫ", 480,448, 9 );
				} else {
					drawString_sub( app, "OK", 480,448, 9 );
				}
			}
			else {
				// `selMax` sets how many rows are drawn. Five rows are spaced 90 pixels apart; any
				// other count uses `KEY_ALL_WORK_IDX` as the spacing.
				i = app.selMax;
				if( i == 5 ) {
					stepY = 90;
				}
				else {
					stepY = KEY_ALL_WORK_IDX;
				}
				// Rows start at y 135, so with five rows row `j` sits at 135 + 90*j; row 2, for
				// example, is at y 315.
				tmp = 135;
				for( j=0;j < i;j++ ) {
					int y = tmp + j*stepY;
					int attr = 8,col = 0;
					int delay = 100;
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					// The row matching `selGrp` gets the 0x4000 bit, colour index 4 and yellow
					// text, the same selection style used by every list in this method.
					if( j == app.selGrp ) {
						attr |= 0x4000;
						__setColor( app, 0xffff00 );
						col = 4;
					}
					// Row 2 is greyed once the balance reaches 13000. `attr` is rebuilt as 8 plus
					// only the 0x4000 bit, so a selected grey row keeps its highlight, and `delay`
					// changes from 100 to `KEY_DIR_ANA_ALL`.
					if( j == 2 && sint_get(app,app.kakin_hensu,0) >= 13000 ) {
						__setColor( app, 0x949494 );
						attr = 8| ( attr & 0x4000 );
						delay = KEY_DIR_ANA_ALL;
					}
					// The last argument is 14+j per row, but 0 while `dialogFlg` is set, so every
					// row passes 0 while a dialog is open.
					draw_win_cur_area( app, 138,y,684,80,attr,col,delay,app.dialogFlg == 0 ? 14+j : 0 );
					if( japan ) {
						// The label's vertical position is the row top plus `KEY_DIR_14`. `str2`
						// keeps the label so its width can place the icons.
						drawString_sub( app, menu_str_tbl[j], 480,y+KEY_DIR_14, 9 );
						str2 = menu_str_tbl[j];
					}
					else {
						drawString_sub( app,e_menu_str_tbl[j],480,y+KEY_DIR_14,9 );
						str2 = e_menu_str_tbl[j];
					}
					// The icons flank the centred label. The right icon's x is 480 + width/2 + 10,
					// so a 200-pixel label puts it at x 590. The left icon's x is 480 - width/2 -
					// 10 - `KEY_SENSOR_INIT`.
					if( item_icon_tbl[j*2] != -1 ) {
		draw_ptn_sub( app, item_icon_tbl[j*2] ,480-str_getWidth(str2)/2-KEY_SENSOR_INIT-10,y+10,80,80,0 );
		draw_ptn_sub( app, item_icon_tbl[j*2+1] ,480+str_getWidth(str2)/2+10,y+10  ,80,80,0 );
					}
				}
				__setColor( app, 0xffffff );
				setShadowColor( app, 0 );
				// Uses the same 13000 threshold as the grey row above, so the over-limit message
				// appears only when the greyed row is selected. If the two values differ, the
				// message and the greyed row no longer match.
				if( app.selGrp == 2 && sint_get(app,app.kakin_hensu,0) >= 13000 ) {
					if( japan ) {
						drawString_sub( app, "ＡＣＰ（アスディバインメナスポイント）の",480,KEY_DIR_1, 9 );
						drawString_sub( app, "所持制限を超えています。ＡＣＰを消費した後、",480,KEY_DIR_ASTER, 9 );
						drawString_sub( app, "新たにＡＣＰをご購入ください。",480,79, 9 );
					} else {
						drawString_sub( app,"You have too many ACP (Asdivine Cross Points)!",480,KEY_DIR_1,9 );
						drawString_sub( app,"Please use some before trying to purchase more.",480,KEY_DIR_ASTER,9 );
						drawString_sub( app,"",480,79,9 );
					}
				}
				else {
					if( japan ) {
						// The first help line keeps the current colour (white). `selGrp` must be
						// below 5 or the index passes the end of the 15-entry table.
						drawString_sub( app, help_str_tbl[app.selGrp*3], 480,KEY_DIR_1, 9 );
					} else {
						drawString_sub( app,e_help_str_tbl[app.selGrp*3],480,KEY_DIR_1,9 );
					}
					// For rows after the first two, the second and third help lines switch to pale
					// yellow (0xfff787); rows 0 and 1 keep all three lines white.
					if( app.selGrp > 1 ) {
						__setColor( app, 0xfff787 );
					}
					if( japan ) {
						drawString_sub( app, help_str_tbl[app.selGrp*3+1], 480,KEY_DIR_ASTER, 9 );
						drawString_sub( app, help_str_tbl[app.selGrp*3+2], 480,79, 9 );
					} else {
						drawString_sub( app,e_help_str_tbl[app.selGrp*3+1],480,KEY_DIR_ASTER,9 );
						drawString_sub( app,e_help_str_tbl[app.selGrp*3+2],480,79,9 );
					}
				}
			}
		}
		//-----
		else if( app.selSys == 1 ) {
			// `selSys` 1 is a sub-screen chosen by `selGrp`. `x`, `y` and `delay` are declared
			// here for the prize-game branches below.
			int x,y,delay;
//-----

			if( app.selGrp == 0 ) {
				// The item shop (`selGrp` 0) steps through `selItm`: 0 is a notice before
				// shopping, 1 is the buy-or-quit choice, 2 to 4 draw nothing here, 5 asks to save
				// and 6 reports the cancelled save.
				if( app.selItm == 0 ) {
					__setColor( app,0xffffff );
					if( japan ) {
						// `drawStringCenter` takes no `app` argument and uses the current colour,
						// which is set to white just above.
						drawStringCenter( "ＡＣＰでの買い物終了後",480,200 );
						drawStringCenter( "データのセーブが必要となります｡",480,224 );
					} else {
						drawStringCenter( "Point purchases will be confirmed once saved.",480,200 );
						drawStringCenter("",480,224);
					}
					// 0x4008 again, so the single "proceed" button is always drawn as selected,
					// with colour index 4 and value 14.
					tmp = 16392;
					draw_win_cur_area( app, 138,320,684,80,	tmp,4,100, 14 );
					__setColor( app,0xffff00 );
					setShadowColor( app, 0 );
					if( japan ) {
						drawString_sub( app, "買い物画面へ進む", 480,348, 9 );
					} else {
						drawString_sub( app,"Proceed to purchase screen",480,348,9 );
					}
				}
				else if( app.selItm == 1 ) {
					// The two local choices are drawn as rows at y 270 and 360, with `selAsk`
					// picking which is highlighted.
					string[] ask_str = new string[]{
						"アイテム購入",
						"買い物終了",
					};
					string[] e_ask_str = new string[] {
						"Buy items",
						"Quit shopping"
					};
					// Row `j` is at y 270 + 90*j, and its text sits 28 pixels lower at 298 + 90*j.
					for( j=0;j < 2;j++ ) {
						tmp = 0;
						i = 8;
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
						if( app.selAsk == j ) {
							__setColor( app, 0xffff00 );
							i |= 0x4000;
							tmp = 4;
						}
						draw_win_cur_area( app, 138,270+j*90,684,80,	i,tmp,100,14+j );
						if( japan )
							drawString_sub( app, ask_str[j], 480,298+j*90, 9 );
						else
							drawString_sub( app,e_ask_str[j],480,298+j*90,9 );
					}
				}
				else if( app.selItm >= 2 && app.selItm <= 4 ) {
				}
				else if( app.selItm == 5 ) {
					// The save prompt puts its question near the top and the warning about
					// cancelling lower down, leaving room for the two choice rows that start at y
					// 370.
					__setColor( app, 0xffffff );
					if( japan ) {
						drawStringCenter( "現在のデータをセーブします｡",480,150 );
						drawStringCenter( "｢いいえ｣を選ぶと購入結果は",480,280 );
						drawStringCenter( "全てキャンセルされます。　",480,304 );
					} else {
						drawStringCenter( "Save the current game data?",480,150 );
						drawStringCenter( "Selecting ”No” will cancel the current purchase.",480,280 );
						drawStringCenter("",480,304);
					}
					for( j=0;j < 2;j++ ) {
						tmp = 0;
						i = 8;
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
						if( app.selAsk == j ) {
							__setColor( app, 0xffff00 );
							i |= 0x4000;
							tmp = 4;
						}
						draw_win_cur_area( app, 138,370+j*90,684,80,	i,tmp,100,14+j );
						// Index `1-j` flips the order of the two `ask_str` entries, so row 0 shows
						// the second entry and row 1 the first, while `selAsk` still counts rows
						// from the top.
						if( japan )
							drawString_sub( app, ask_str[1-j], 480,398+j*90, 9 );
						else
							drawString_sub( app,e_ask_str[1-j],480,398+j*90,9 );
					}
				}
				else if( app.selItm == 6 ) {
					// The cancellation screen draws its second message with `setHutiColor` and
					// text style 5 instead of the shadowed style 9 used elsewhere. The return
					// button below repeats that style.
					__setColor( app, 0xffffff );
					if( japan ) {
						drawStringCenter( "データのセーブを",480,150 );
						drawStringCenter( "キャンセルしました｡",480,174 );
						__setColor( app, 0xffff00 );
						setHutiColor( app, 0 );
						tmp = 5;
						drawString_sub( app, "アイテムの購入は",480,250,tmp );
						drawString_sub( app, "キャンセルされました｡",480,274,tmp );
					} else {
						__setColor( app, 0xffffff );
						drawStringCenter( "Data save canceled.",480,150 );
						drawStringCenter("",480,174);
						__setColor( app, 0xffff00 );
						setHutiColor( app, 0 );
						tmp = 5;
						drawString_sub( app, "Item purchase canceled.",480,250,tmp );
						drawString_sub( app, "",480,274,tmp );
					}
					// One always-highlighted button (0x4008) at y 420, the same spot as the
					// first-visit OK button.
					draw_win_cur_area( app, 138,420,684,80,	16392,4,100, 14 );
					__setColor( app, 0xffff00 );
					setHutiColor( app, 0 );
					if( japan ) {
						drawString_sub( app, "購入選択画面に戻る", 480,448, 5 );
					} else {
						drawString_sub( app,"Return to selection screen",480,448,5 );
					}
				}
			}
//-----
			else if( app.selGrp == 1 ) {
				// `selGrp` 1 is the prize-game screen. `selItm` 8 chooses between the two games.
				// Every other `selItm` is read against `kakin_gatya_mode`: 0 is the weapon game
				// and any other value is the seed game.
				if( app.selItm == 8 ) {
					// Both rows always have icons, so the -1 test below never skips here. It
					// matches the pattern used for the other icon tables.
					int[] addPtn = new int[]{
						157,157,
			372,372,
					};
					// The header frame is drawn here directly, because the general header test at
					// the top does not cover this state.
					window_draw( app, 6,8,948,102, 4,1,100 );
					__setColor( app, 0xffffff );
					if( japan ) {
						drawString_sub( app, "はこもふ危機一髪は武器が、", 480,KEY_DIR_1, 9 );
						drawString_sub( app, "はこもふの種もみはステータスアップシードが",480,KEY_DIR_ASTER, 9 );
						drawString_sub( app, "手に入ります。",480,79, 9 );
					} else {
						drawString_sub( app,"Playing Box Busters/Seed Surprise can not only net the",480,KEY_DIR_1,9 );
						drawString_sub( app,"party weapons, but also parameter increasing seeds.",480,KEY_DIR_ASTER,9 );
						drawString_sub( app,"",480,79,9 );
					}
					for( j=0;j < 2;j++ ) {
						x = 138;
						// Two rows spaced `KEY_ALL_WORK_IDX` apart from y 255; the label is drawn
						// 28 pixels lower, at 283 plus the same step.
						y = 255 +j*KEY_ALL_WORK_IDX;
						tmp = 0;
						i = 8;
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
						// Highlight follows `kakin_gatya_mode` rather than `selAsk`, so this list
						// reuses the mode field as its cursor.
						if( app.kakin_gatya_mode == j ) {
							__setColor( app, 0xffff00 );
							i |= 0x4000;
							tmp = 4;
						}
						draw_win_cur_area( app, x,y,684,80,	i,tmp,100,app.dialogFlg == 0 ? 14+j : 0 );
						if( japan ) {
							drawString_sub( app, gatya_mode_str_tbl[j],480,283+j*KEY_ALL_WORK_IDX, 9 );
						} else {
							drawString_sub( app,e_gatya_mode_str_tbl[j],480,283+j*KEY_ALL_WORK_IDX,9 );
						}
						if( addPtn[j*2] != -1 ) {
							if( japan ) {
								// Icons are raised by `KEY_DIR_4` from the text line and spaced
								// from the label using the same width rule as the top-level list.
								draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(gatya_mode_str_tbl[j])/2-KEY_SENSOR_INIT-10,283+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
								draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(gatya_mode_str_tbl[j])/2+10,283+j*KEY_ALL_WORK_IDX	- KEY_DIR_4,80,80,0 );
							}
							else {
								draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(e_gatya_mode_str_tbl[j])/2-KEY_SENSOR_INIT-10,283+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
								draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(e_gatya_mode_str_tbl[j])/2+10,283+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
							}
						}
					}
				}
//-----
				else if( app.kakin_gatya_mode == 0 ) {
					// Help and rate-table pages (`selItm` 3 and 4) get a tall window from y 66 to
					// 546; the other states get the short header strip.
					if( app.selItm == 4 || app.selItm == 3 ) {
						window_draw( app, 6,66,948,480, 4,1,100 );
					}
					else {
						window_draw( app, 6,8,948,102, 4,1,100 );
					}
//-----
					if( app.selItm != 3 && app.selItm != 4 ) {
						// The ticket count comes from `get_have_item_num` for item 304 and is
						// shown on every weapon-game screen except the help and rate pages.
						if( japan ) {
							__setColor( app, 0xffba00 );
							drawString_sub( app, "はこもふチケット", 566,565, 8 );
							__setColor( app, 0xffffff );
							draw_kazu_str_sub( app, get_have_item_num(app,304,0), 1,770,565, 1,8,KEY_DIR_2 );
							__setColor( app, 0xffba00 );
							drawString_sub( app, "枚", 791,565, 8 );
						} else {
							__setColor( app, 0xffba00 );
							drawString_sub( app, "Buster Tickets:", 566,565, 8 );
							__setColor( app, 0xffffff );
							draw_kazu_str_sub( app, get_have_item_num(app,304,0), 1,770,565, 1,8,KEY_DIR_2 );
							__setColor( app, 0xffba00 );
							drawString_sub( app, "", 791,565, 8 );
						}
					}
//-----
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					// `selItm` 0 lists four level buttons (`gatya_str_tbl`) below a five-line
					// explanation, with `selAsk` as the cursor.
					if( app.selItm == 0 ) {
						// One icon pair per level button. The third pair is -1, so that button is
						// drawn without icons.
						int[] addPtn = new int[]{
			200,200,
			157,157,
			-1,-1,
			156,156,
						};
						__setColor( app, 0xffffff );
						if( japan ) {
							drawString_sub( app, "はこもふ危機一髪は武器ランクと１つ以上の効果が",480,KEY_DIR_1, 9 );
							drawString_sub( app, "ランダムに付与された様々な武器がもらえます。",480,KEY_DIR_ASTER, 9 );
							drawString_sub( app, "【武器選抜】で挑戦すると、より良いものが当たります。",480,79, 9 );
							drawString_sub( app, "はこもふの種類を選んだ後、セーブ画面に移行します。",480,KEY_ALL_WORK_IDX, 9 );
							drawString_sub( app, "セーブをした後にはこもふ危機一髪の画面に移行します。",480,152, 9 );
						} else {
							drawString_sub( app,"Playing Box Busters allows the party to obtain weapons",480,KEY_DIR_1,9 );
							drawString_sub( app,"with random ranks and effects. The higher the level",480,KEY_DIR_ASTER,9 );
							drawString_sub( app,"challenged, the better the weapons." ,480,79,9 );
							drawString_sub( app,"After selecting a level, the game will move to the save screen.",480,KEY_ALL_WORK_IDX,9 );
							drawString_sub( app,"Once the game is saved, Box Busters can be played.",480,152,9 );
						}
						for( j=0;j < 4;j++ ) {
							tmp = 0;
							i = 8;
							__setColor( app, 0xffffff );
							setShadowColor( app, 0 );
							if( app.selAsk == j ) {
								__setColor( app, 0xffff00 );
								i |= 0x4000;
								tmp = 4;
							}
							// Buttons are 90 pixels apart from y 200, with text 28 pixels lower;
							// the values passed are 14 to 17.
							draw_win_cur_area( app, 138,200+j*90,684,80,	i,tmp,100,14+j );
							if( japan ) {
								drawString_sub( app, gatya_str_tbl[j],480,228+j*90, 9 );
							} else {
								drawString_sub( app,e_gatya_str_tbl[j],480,228+j*90,9 );
							}
							if( addPtn[j*2] != -1 ) {
								if( japan ) {
									draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(gatya_str_tbl[j])/2-KEY_SENSOR_INIT-10,228+j*90 - KEY_DIR_4,80,80,0 );
									draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(gatya_str_tbl[j])/2+10,228+j*90 - KEY_DIR_4,80,80,0 );
								} else {
									draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(e_gatya_str_tbl[j])/2-KEY_SENSOR_INIT-10,228+j*90 - KEY_DIR_4,80,80,0 );
									draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(e_gatya_str_tbl[j])/2+10,228+j*90 - KEY_DIR_4,80,80,0 );
								}
							}
						}
					}
					else if( app.selItm == 1 || app.selItm == 9 ) {
						// `selItm` 1 is the game list and `selItm` 9 is the same list under a
						// confirmation overlay, so both share the drawing below.
						__setColor( app, 0xffffff );
							// Ticket mode (`kakin_gatya_flg` 1) shows a single always-highlighted
							// button costing one ticket instead of the four ACP rows.
							if( app.kakin_gatya_flg == 1 ) {
								if( japan ) {
									drawString_sub( app, "ゲーム中で手に入るはこもふチケット一枚で", 480,KEY_DIR_1, 9 );
									drawString_sub( app, "１回はこもふ危機一髪【雑草】を試すことができます。",480,KEY_DIR_ASTER, 9 );
									drawString_sub( app, "",480,79, 9 );
								} else {
									drawString_sub( app,"Normal boxes can be busted for 1 Buster Ticket.",480,KEY_DIR_1,9 );
									drawString_sub( app,"",480,KEY_DIR_ASTER,9 );
									drawString_sub( app,"",480,79,9 );
								}
								tmp = 4;
								i = 16392;
								__setColor( app, 0xffff00 );
								setShadowColor( app, 0 );
								// The button gets 14 only when neither `genFlg` nor `dialogFlg` is
								// set, so it receives 0 while a confirmation is showing.
								draw_win_cur_area( app, 138,290,684,80,	i,tmp,100,app.genFlg == 0 && app.dialogFlg == 0 ? 14 : 0 );
								if( japan ) {
									drawString_sub( app, "はこもふ危機一髪【雑草】を試す！", 480,304, 9 );
									__setColor( app, 0xfff787 );
									drawString_sub( app, "はこもふチケット１枚消費", 480,336, 9 );
								} else {
									drawString_sub( app,"Try a normal box!",480,304,9 );
									__setColor( app,0xfff787 );
									drawString_sub( app,"Costs 1 Buster Ticket",480,336,9 );
								}
							}
							else {
								// ACP mode draws four rows, each with its own icon pattern pair
								// from 152 to 155.
								int[] addPtn = new int[]{
			152,152,
			153,153,
			154,154,
			155,155,
								};
								if( japan ) {
									drawString_sub( app, "ＡＣＰを消費して挑戦します。", 480,KEY_DIR_1, 9 );
									drawString_sub( app, "ストーリーを進めるとより強いものに変更されます。", 480,KEY_DIR_ASTER, 9 );
								} else {
									drawString_sub( app,"Uses ACP to play.",480,KEY_DIR_1, 9 );
									drawString_sub( app,"As the story progresses, better weapons can be obatined.",480,KEY_DIR_ASTER, 9 );
								}
								for( j=0;j < 4;j++ ) {
									tmp = 0;
									i = 8;
									delay = 100;
									__setColor( app, 0xffffff );
									setShadowColor( app, 0 );
									// In this list the cursor is `selOdr`, not `selAsk`.
									if( app.selOdr == j ) {
										__setColor( app, 0xffff00 );
										i |= 0x4000;
										tmp = 4;
									}
									// While `gatya_event_flg` is set, rows 2 and 3 are greyed and
									// given `KEY_DIR_ANA_ALL` as delay. That delay value is
									// checked again below to colour their price line dark red
									// (0x7f0000).
									if( app.gatya_event_flg != 0 && j >= 2 ) {
										delay = KEY_DIR_ANA_ALL;
		__setColor( app, 0x949494 );
									}
									// The value is 0 if a dialog is up, a confirmation is pending,
									// or the list is shown as `selItm` 9 under its overlay.
									draw_win_cur_area( app, 138,170+j*90,684,80,	i,tmp,delay,app.dialogFlg == 0 && app.genFlg == 0 && app.selItm != 9 ? 14+j : 0 );
									if( japan ) {
										// Row `j` shows `gatya_type_tbl[j+1]`. Entry 0 of that
										// table is the first tab on the rate-table page, so the
										// four rows here use entries 1 to 4.
										drawString_sub( app, "はこもふ危機一髪　" + gatya_type_tbl[j+1],480,184+j*90, 9 );
									} else {
										drawString_sub( app,"Box Busters　" + e_gatya_type_tbl[j+1],480,184+j*90, 9 );
									}
		__setColor( app, 0xfff787 );
		if( delay==KEY_DIR_ANA_ALL )
			__setColor( app, 0x7f0000 );
		if( japan ) {
			if( app.gatya_event_flg == 0) {
									// The single-play price is read at `selOpt`, not at the row
									// index, so all four rows show the same pair of prices. The
									// 11-play price is always `gatya_10_price_tbl[1]`.
									str2 = string.Format("１回{0}ＡＣＰ消費　１１回{1}ＡＣＰ消費", get_str_large_num(app,gatya_price_tbl[app.selOpt],1), get_str_large_num(app,gatya_10_price_tbl[1],1));
			} else {
									str2 = string.Format("今回に限りサービス", get_str_large_num(app,gatya_price_tbl[app.selOpt],1));
			}
									drawString_sub( app, str2,480,216+j*90, 9 );
			}
			else {
			if( app.gatya_event_flg == 0) {
			str2 = string.Format("Cost: 1 turn - {0} ACP/11 turns - {1} ACP", get_str_large_num(app,gatya_price_tbl[app.selOpt],1), get_str_large_num(app,gatya_10_price_tbl[1],1));
			} else {
			str2 = string.Format("Bonus: ", get_str_large_num(app,gatya_price_tbl[app.selOpt],1));
									}
									drawString_sub( app,str2,480,216+j*90,9 );						
			}		if( japan ) {
						if( addPtn[j*2] != -1 ) {
						// Icon position uses the width of the full composed row label; icon size
						// is `KEY_DIR_ANA_ALL` on both axes and the icons sit 5 pixels above the
						// text line.
						draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth("はこもふ危機一髪　" + gatya_type_tbl[j+1])/2-KEY_DIR_13-KEY_DIR_SC_UP,184+j*90-5,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL,0 );
						draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth("はこもふ危機一髪　" + gatya_type_tbl[j+1])/2+KEY_DIR_SC_UP,184+j*90-5,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL,0 );
						}
					} else {
						if( addPtn[j*2] != -1 ) {
						draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth("Box Busters　" + e_gatya_type_tbl[j+1])/2-KEY_DIR_13-KEY_DIR_SC_UP,184+j*90-5,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL,0 );
						draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth("Box Busters　" + e_gatya_type_tbl[j+1])/2+KEY_DIR_SC_UP,184+j*90-5,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL,0 );
						}
					}
							}
						}
						// Overlays are drawn after the list so they cover it, and only while no
						// dialog is open. `genFlg` non-zero shows the start confirmation;
						// otherwise `selItm` 9 shows the confirmation for the chosen row.
						if( app.dialogFlg == 0 ) {
							if( app.genFlg != 0 ) {
								// 0x7f000000 is a black fill with alpha 0x7f over the whole
								// 960x640 screen, dimming everything drawn so far.
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								if( app.kakin_gatya_flg == 1 ) {
									if( japan ) {
										// Ticket confirmation uses the `KEY_DIR_ASTER` entries of
										// the selection tables with two choices, and `selEqu` is
										// the cursor.
										sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_ASTER],menu_sel_ans_str_tbl[KEY_DIR_ASTER],2,	app.selEqu,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "はこもふチケットを消費して挑戦しますか？", 480,227, 9 );
										__setColor( app, 0xff0000 );
										drawString_sub( app, "（挑戦するを選択するとチケットを消費します）", 480,259, 9 );
									} else {
										sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_ASTER],e_menu_sel_ans_str_tbl[KEY_DIR_ASTER],2,app.selEqu,14,0 );
										__setColor( app,0xffffff );
										drawString_sub( app,"Use a ticket and do some box busting?",480,227,9 );
										__setColor( app,0xff0000 );
										drawString_sub( app,"(Selecting ”Play” uses a Buster Ticket.)",480,259,9 );
									}
								}
								else {
									if( app.gatya_event_flg == 0) {
									if( japan ) {
										// ACP mode outside an event offers three choices from the
										// `KEY_DIR_25` entries. The two price lines below show the
										// single and 11-play costs.
										sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_25],menu_sel_ans_str_tbl[KEY_DIR_25],3,	app.selEqu,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "ＡＣＰを消費して挑戦しますか？", 480,227, 9 );

										__setColor( app, 0xfff787 );
										drawString_sub( app, "１回：" + get_str_large_num(app,gatya_price_tbl[app.selOpt],1) +"消費",480,259, 9 );
										drawString_sub( app, "１１回：" + get_str_large_num(app,gatya_10_price_tbl[1],1) +"消費",480,291, 9 );
									}
									else {
										sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_25],e_menu_sel_ans_str_tbl[KEY_DIR_25],3,	app.selEqu,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app,"Use ACP to play Box Busters?",480,227,9 );
										__setColor( app, 0xfff787 );
										drawString_sub( app, "1x:" + get_str_large_num(app,gatya_price_tbl[app.selOpt],1) +"",480,259, 9 );
										drawString_sub( app, "11x:" + get_str_large_num(app,gatya_10_price_tbl[1],1) +"",480,291, 9 );
									}
									}
									else {
									if( japan ) {
										// During an event the confirmation drops to two choices
										// (`KEY_DIR_SHARP` entries) and shows no price.
										sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_SHARP],menu_sel_ans_str_tbl[KEY_DIR_SHARP],2,	app.selEqu,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "挑戦しますか？", 480,243, 9 );
									}
									else {
										sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_SHARP],e_menu_sel_ans_str_tbl[KEY_DIR_SHARP],2,app.selEqu,14,0 );
										__setColor( app,0xffffff );
										drawString_sub( app,"Play Box Busters?",480,243,9 );
									}
									}
								}
							}
							else if( app.selItm == 9 ) {
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								if( japan ) {
									sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_SHARP],menu_sel_ans_str_tbl[KEY_DIR_SHARP],2,	app.selEqu,14,0 );
									if( app.kakin_gatya_flg == 1 ) {
										__setColor( app, 0xffffff );
										drawString_sub( app, "はこもふチケットを消費して挑戦しますか？", 480,227, 9 );
										__setColor( app, 0xff0000 );
										drawString_sub( app, "（挑戦するを選択するとチケットを消費します）", 480,259, 9 );
									} else {
										__setColor( app, 0xffffff );
										// `gatya_renzoku_flg` chooses between the single-play
										// price (at `selOpt`) and the 11-play price for the
										// question text.
										if( app.gatya_renzoku_flg == 0) {
											str2 = string.Format("{0}ＡＣＰを消費して１回挑戦しますか？", get_str_large_num(app,gatya_price_tbl[app.selOpt],1));
											drawString_sub( app, str2,480,227, 9 );
										}
										else {
											str2 = string.Format("{0}ＡＣＰを消費して１１回挑戦しますか？", get_str_large_num(app,gatya_10_price_tbl[1],1));
											drawString_sub( app, str2,480,227, 9 );
										}
										__setColor( app, 0xff0000 );
										drawString_sub( app, "（挑戦するを選択するとＡＣＰを消費します）", 480,259, 9 );
									}
								} else {
									sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_SHARP],e_menu_sel_ans_str_tbl[KEY_DIR_SHARP],2,	app.selEqu,14,0 );

									if( app.kakin_gatya_flg == 1 ) {
										__setColor( app, 0xffffff );
										drawString_sub( app, "Use a ticket and do some box busting?",480,227,9 );
										__setColor( app, 0xff0000 );
										drawString_sub( app, "(Selecting ”Play” uses a Buster Ticket.)",480,259,9 );
									}
									else {
										__setColor( app, 0xffffff );
										if( app.gatya_renzoku_flg == 0) {
											str2 = string.Format("Use {0} ACP and play Box Busters once?", get_str_large_num(app,gatya_price_tbl[app.selOpt],1));
										}
										else {
											str2 = string.Format("Use {0} ACP and play Box Busters 11 times?", get_str_large_num(app,gatya_10_price_tbl[1],1));
										}
										drawString_sub( app,str2, 480,227,9 );
										__setColor( app, 0xff0000 );
										drawString_sub( app,"(Selecting ”Play” uses ACP.)", 480,259,9 );
									}
								}
							}
						}
					}
					else if( app.selItm == 3 ) {
						// Help page: each line of `gatya_help` goes on its own row from y 76,
						// `KEY_DIR_16` apart, so the number of lines is limited by the tall
						// window.
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
						if( japan ) {
							for( j=0;j < gatya_help.Length;j++ ) {
								drawString_sub( app, gatya_help[j],480,76+j*KEY_DIR_16, 9 );
							}
						} else {
							for( j=0;j < e_gatya_help.Length;j++ ) {
								drawString_sub( app, e_gatya_help[j], 480,76+j*KEY_DIR_16, 9 );
							}
						}
					}
					else if( app.selItm == 4 ) {
						// Page count for the rate tables. With tab 0 (`selOdr` 0) there are six
						// pages: four weapon pages, one effect page and one strength page. Any
						// other tab has three: weapons, effects and strength.
						i = 6;
						if( app.selOdr != 0 ) {
							i = 3;
						}
						// A pending flick jump (`menu_flick_jump_idx` >= 0) draws the indicator at
						// the jump target with no drag offset; otherwise it follows the current
						// page and drag offset.
						if( app.menu_flick_jump_idx >= 0 ) {
							page_window_draw( app, 480,KEY_DIR_4,KEY_DIR_14,KEY_DIR_22,i,app.menu_flick_jump_idx,0,960 );
						} else {
							page_window_draw( app, 480,KEY_DIR_4,KEY_DIR_14,KEY_DIR_22,i,app.itemIdxSta,app.menu_pos_add_x,960 );
						}
						// Five tab buttons down the left edge, 90 pixels apart from y 86. `selOdr`
						// marks the chosen one and they get values 14 to 18.
						for( j=0;j < 5;j++ ) {
							tmp = 0;
							i = 8;
							__setColor( app, 0xffffff );
							setShadowColor( app, 0 );
							if( app.selOdr == j ) {
								__setColor( app, 0xffff00 );
								i |= 0x4000;
								tmp = 4;
							}
							draw_win_cur_area( app, 62,86+j*90,142,80,	i,tmp,100,14+j );
							if( japan ) {
								drawString_sub( app, gatya_type_tbl[j], 133,113+j*90, 9 );
							} else {
								drawString_sub( app,e_gatya_type_tbl[j], 133,113+j*90,9 );
							}
						}
//-----
						int itemIdxSta = app.itemIdxSta,x0 = 0,y0 = 0,addX = 0,addY = 0,pages = 1;
						// The whole screen is set as the drag area every frame, so page swipes
						// work anywhere on this screen.
						drag_area_set( 0,-screen_ofx,-screen_ofy,screen_width,screen_height,	0,0,0,0,	0,0,0,0 );
						// While a swipe is in progress (`menu_pos_add_x` non-zero), queued drawing
						// is flushed and a 2D region from x 230 is set up. Both the current page
						// and its neighbour are drawn into it, and `addX`/`addY` move page
						// coordinates into that region's origin.
						if( app.menu_pos_add_x != 0 ) {
							req_flush( 1 );
							g2d_req_init( layer_zoom[cam_layer],230+screen_ofx,y0-screen_ofy,730,640,365,320 );
							clip_enable_flg = false;
							addX -= 230+screen_ofx;
							addY -= 0+screen_ofy;
							// Two pages are drawn while dragging, one page at rest. The restore
							// step after the loop must run whenever this branch ran.
							pages = 2;
						} else {
							pages = 1;
						}
//-----
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
itemIdxSta = app.itemIdxSta;
int ptnNo = itemIdxSta*KEY_DIR_6;
int dir = 1;
						// Page 0 is the current page and page 1 its neighbour. With a positive
						// drag offset `dir` becomes -1, so the previous page is drawn 960 pixels
						// to the left. For example, on page 2 dragged +100, page 1 is drawn at
						// `addX` + 100 - 960.
						for( int p=0;p < pages;p++ ) {
							x0 = addX+app.menu_pos_add_x;
							if( p != 0 && app.menu_pos_add_x > 0 ) {
								dir = -1;
							}
							// During a flick jump the neighbour slot shows the jump target instead
							// of the adjacent page.
							if( app.menu_flick_jump_idx >= 0 && p > 0 ) {
								itemIdxSta = app.menu_flick_jump_idx;
							} else {
								itemIdxSta += p*dir;
							}
							ptnNo = itemIdxSta*KEY_DIR_6;
							x0 += 960*(p*dir);
							y0 = addY;
							// Weapon pages are 0 to 3 on tab 0, or page 0 on the other tabs. The
							// next branch is the effect page and the final branch is the strength
							// page.
							if( ( app.selOdr == 0 && itemIdxSta < 4 ) || ( app.selOdr != 0 && itemIdxSta == 0 ) ) {
								__setColor( app, 0xffff00 );
								if( japan ) {
									drawString_sub( app, "出現する武器", x0+536,y0+76, 9 );
								} else {
									drawString_sub( app,"Weapon: ",x0+536,y0+76,9 );
								}
								int gatya = itemIdxSta;
								int ptn = ptnNo;
								// On tabs 1 to 4 the weapon list is fixed to level `selOdr`-1 and
								// its pattern base, regardless of the page index.
								if( app.selOdr != 0 ) {
									gatya = app.selOdr-1;
									ptn = gatya*KEY_DIR_6;
								}
								i = 0;
								j = 0;
								// For each of four rarity tiers, `shop_price_list[gatya*4+q]`
								// holds how many weapon names to list, taken in order from
								// `have_item_list` at `ptn`. `i` is a two-column cell index:
								// column `i%2` (x 376 or 696), row `i/2`.
								for( int q=0;q < 4;q++ ) {
									if( app.shop_price_list[gatya*4+q] > 0 ) {
										__setColor( app, 0xffff00);
										if( japan ) {
											drawString_sub( app, "出現確率【" + get_str_large_num(app,gatya_rare_tbl[0][app.selOpt][q],1) +"％】", x0+536,y0+102+i/2*KEY_DIR_15+q*KEY_DIR_15, 9 );
										} else {
											drawString_sub( app,"Rate: 【" + get_str_large_num(app,gatya_rare_tbl[0][app.selOpt][q],1) +"％】",x0+536,y0+102+i/2*KEY_DIR_15+q*KEY_DIR_15,9 );
										}
										// Skipping two cells puts the first name on the row after
										// the rate header. After the names, `i` is rounded up to
										// even so the next tier starts a fresh row. For example,
										// three names take cells 2 to 4, leaving `i` at 5, which
										// rounds to 6.
										i += 2;
										__setColor( app, 0xffffff );
										for( int r=0;r < app.shop_price_list[gatya*4+q];r++ ) {
											if( japan ) {
												drawString_sub( app, item_nam_tbl[app.have_item_list[ptn+j]], x0+376+i%2*320,y0+102+i/2*KEY_DIR_15+q*KEY_DIR_15, 9 );
											} else {
												drawString_sub( app,e_item_nam_tbl[app.have_item_list[ptn+j]],x0+376+i%2*320,y0+102+i/2*KEY_DIR_15+q*KEY_DIR_15,9 );
											}
											i++;
											j++;
										}
										i = (i+1)/2*2;
									}
								}
							}
							else if( ( app.selOdr == 0 && itemIdxSta == 4 ) || ( app.selOdr != 0 && itemIdxSta == 1 ) ) {
								// Effect page: for each tier `q` of `gatya_op_tbl[selOpt]` a rate
								// header is drawn, then the effect names in three columns at x
								// 336, 536 and 736, using `i/3` as the row.
								__setColor( app, 0xffff00);
								if( japan ) {
									drawString_sub( app, "付与される効果", x0+536,y0+76, 9 );
								} else {
									drawString_sub( app,"Effects: ",x0+536,y0+76,9 );
								}
								i = 0;
								for( int q=0;q < gatya_op_tbl[app.selOpt].Length;q++ ) {
									__setColor( app, 0xffff00);
									if( japan ) {
										drawString_sub( app, "付与確率【" + get_str_large_num(app,gatya_rare_tbl[1][app.selOpt][q],1) +"％】",x0+536,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15, 9 );
									} else {
										drawString_sub( app,"Rate: 【" + get_str_large_num(app,gatya_rare_tbl[1][app.selOpt][q],1) +"％】",x0+536,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15,9 );
									}
									i += 3;
									for( int r=0;r < gatya_op_tbl[app.selOpt][q].Length;r++ ) {
										__setColor( app, 0xffffff);
										// Effect ids 9, 10 and 11 are drawn in cyan; all others
										// are white.
										if( gatya_op_tbl[app.selOpt][q][r] == 9 ||
											  gatya_op_tbl[app.selOpt][q][r] == 10 ||
												gatya_op_tbl[app.selOpt][q][r] == 11 ) {
											__setColor( app, 0x00ffff );
										}
										if( japan ) {
											// Effect ids start at 1, so the name is read at id
											// minus 1 in `add_para_name`.
											drawString_sub( app, add_para_name[gatya_op_tbl[app.selOpt][q][r]-1], x0+536-200+i%3*200,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15, 9 );
										} else {
											drawString_sub( app,e_add_para_name[gatya_op_tbl[app.selOpt][q][r]-1], x0+536-200+i%3*200,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15,9 );
										}
										i++;
									}
									i = (i+1)/3*3;
								}
							}
							else {
								// Strength page: two column pairs. The bonus and rarity name for
								// each entry of `gatya_atk_tbl[selOpt]` come first, then the
								// effect value and its rate from `gatya_op_lv_tbl` and
								// `gatya_rare_tbl[2]`, starting 174 pixels lower.
								if( japan ) {
									__setColor( app, 0xffff00);
									drawString_sub( app, "付与される強さ", x0+400,y0+76, 9 );
									drawString_sub( app, "付与されるレア度", x0+400+260,y0+76, 9 );
									__setColor( app, 0xffffff);
									for( int g=0;g < gatya_atk_tbl[app.selOpt].Length;g++ ) {
										drawString_sub( app, gatya_rare_str_tbl[g], x0+400+260,y0+76+KEY_DIR_15+g*KEY_DIR_15, 9 );
										str2 = string.Format("＋{0}", get_str_large_num(app, gatya_atk_tbl[app.selOpt][g],1));
										drawString_sub( app, str2, x0+400,y0+76+KEY_DIR_15+g*KEY_DIR_15, 9 );
									}
									__setColor( app, 0xffff00);
									drawString_sub( app, "付与される効果の数値", x0+400,y0+76+174, 9 );
									drawString_sub( app, "付与確率", x0+400+260,y0+76+174, 9 );
									__setColor( app, 0xffffff);
									for( int g=0;g < gatya_rare_tbl[2][app.selOpt].Length;g++ ) {
										drawString_sub( app, get_str_large_num(app,gatya_rare_tbl[2][app.selOpt][g],1) + "％", x0+400+260,y0+76+203+g*KEY_DIR_15, 9 );
										str2 = string.Format("{0}", get_str_large_num(app, gatya_op_lv_tbl[app.selOpt][g],1));
										drawString_sub( app, str2, x0+400,y0+76+203+g*KEY_DIR_15, 9 );
									}
								} else {
									__setColor( app,0xffff00 );
									drawString_sub( app,"Strength: ",x0+400,y0+76,9 );
									drawString_sub( app,"Rarity: ",x0+400+260,y0+76,9 );
									__setColor( app,0xffffff );
									for( int g=0;g < gatya_atk_tbl[app.selOpt].Length;g++ ) {
										drawString_sub( app, e_gatya_rare_str_tbl[g], x0+400+260,y0+76+KEY_DIR_15+g*KEY_DIR_15,9 );
										str2 = string.Format("+{0}",get_str_large_num(app, gatya_atk_tbl[app.selOpt][g],1));
										drawString_sub( app, str2, x0+400,y0+76+KEY_DIR_15+g*KEY_DIR_15,9 );
									}
									__setColor( app,0xffff00 );
									drawString_sub( app,"Effects' values: ",x0+400,y0+76+174,9 );
									drawString_sub( app,"Rate: ",x0+400+260,y0+76+174,9 );
									__setColor( app,0xffffff );
									for( int g=0;g < gatya_rare_tbl[2][app.selOpt].Length;g++ ) {
										drawString_sub( app, get_str_large_num(app, gatya_rare_tbl[2][app.selOpt][g],1) + "％", x0+400+260,y0+76+203+g*KEY_DIR_15,9 );
										str2 = string.Format("{0}",get_str_large_num(app, gatya_op_lv_tbl[app.selOpt][g],1));
										drawString_sub( app, str2, x0+400,y0+76+203+g*KEY_DIR_15,9 );
									}
								}
							}
						}
						// Flushes the two-page drawing and resets the 2D setup and clipping to
						// full screen. It must pair with the setup before the loop, or later
						// drawing stays confined to the swipe region.
						if( app.menu_pos_add_x != 0 ) {
							req_flush( 1 );
							g2d_req_init( layer_zoom[cam_layer]);
							clip_enable_flg = true;
						}
						// The Japanese note is drawn twice at the same spot: once in white with
						// blank gaps, then in red (0xff7676) with only the words that fill those
						// gaps, so those words appear highlighted within one sentence.
						if( japan ) {
							__setColor( app, 0xffffff );
							drawString_sub( app, "「　　」は「　　　　　　　　　　」が「　　　　」になります。",480,565, 9 );
							__setColor( app, 0xff7676 );
							drawString_sub( app, "　気絶　　　付与される効果の数値　　　４分の１　　　　　　　", 480,565, 9 );
						} else {
							__setColor( app,0xff7676 );
							drawString_sub( app,"Swoon effect value will be reduced to 1/4.",480,565,9 );
						}
						// Page arrows at both edges bob by `sysTim/4%4` pixels. Each is followed
						// by a touch region registered with `sys_key_req` for scrolling up or
						// down.
						draw_ptn_sub2( app, 328,10-app.sysTim/4%4,288,100,100,	0,70,100,0,0,0,0,0,0 );
						sys_key_req( KEY_DIR_SC_UP, 10,283,KEY_DIR_ANA_ALL,60,	1,2 );
						draw_ptn_sub2( app, 329,900+app.sysTim/4%4,288,100,100,	0,70,100,0,0,0,0,0,0 );
						sys_key_req( KEY_DIR_SC_DN, 895,283,KEY_DIR_ANA_ALL,60,	1,2 );
					}
					else if( app.selItm == 5 || app.selItm == 6 ) {	//ガチャ中
						// `selItm` 5 is a game in progress and 6 means the weapon limit ended it;
						// both show "playing" in the header.
						if( japan ) {
							drawString_sub( app, "はこもふ中････", 480,KEY_DIR_ASTER, 9 );
						} else {
							drawString_sub( app,"Playing...",480,KEY_DIR_ASTER,9 );
						}
						if( app.selItm == 6 ) {
							fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
							// The full-inventory message sits in a window over the dimmed screen;
							// the whole screen is registered as one touch region (key 14) to
							// dismiss it.
							window_draw( app, 8,205,944,230, 8,5,100 );
							__setColor( app, 0xffffff );
							if( japan ) {
								drawString_sub( app, "武器がいっぱいなのではこもふ危機一髪を終了します。",480,307, 9 );
							} else {
								drawString_sub( app,"Carrying too many weapons to continue playing.",480,307,9 );
							}
							draw_ptn( app, 281, 860,355+app.sysTim/4%5);
							sys_key_req( 14, -screen_ofx,-screen_ofy,screen_width,screen_height,		1,2 );
						}
						else {
							// `genCnt` is the game phase: 0 shows a Skip button, 1 shows the
							// result, and any other value asks whether to continue.
							if( app.genCnt == 0 ) {
								tmp = 0;
								i = 8;
								__setColor( app, 0xffffff );
								setShadowColor( app, 0 );
								// The Skip button is highlighted while `sys_save[KEY_DIR_17]` is
								// non-zero, so its look follows a stored setting rather than a
								// cursor.
								if( app.sys_save[KEY_DIR_17] != 0 ) {
									__setColor( app, 0xffff00 );
									i |= 0x4000;
									tmp = 4;
								}
								draw_win_cur_area( app, 750,480,200,70,	i,tmp,100,18 );
								if( japan ) {
									drawString_sub( app, "スキップ", 850,502, 9 );
								} else {
									drawString_sub( app,"Skip",850,502,9 );
								}
							}
							else if( app.genCnt == 1 ) {	//実行結果
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								window_draw( app, 8,205,944,230, 8,5,100 );
								__setColor( app, 0xffff00 );
								if( japan ) {
									// `gatya_rare` selects both the rarity name and the rarity
									// badge pattern (404 plus `gatya_rare`).
									drawString_sub( app, "【" + gatya_rare_str_tbl[app.gatya_rare] +"】", 480,227, 9 );
								} else {
									drawString_sub( app,"【"+e_gatya_rare_str_tbl[app.gatya_rare]+"】",480,227, 9 );
								}
								draw_ptn( app, 404+app.gatya_rare, 58,286);
								__setColor( app, 0xffffff );
								_code_drawString2( app, app.code_put_work_str[0],480,279, 0, 1, 0 );
								draw_ptn( app, 281, 860,355+app.sysTim/4%5);

								// `scr_hensu[1700+selUse]` is split into bytes. Bits 8 to 15 give
								// the value for the slot count and option icons; the low byte plus
								// 60 gives the description index. For example 0x0512 gives 5 for
								// the slots and 78 for the description, whose two lines are
								// entries 156 and 157.
								i = get_wep_slot_num( app,(short)((app.scr_hensu[ 1700+app.selUse ]>>8)&0xff) );
								if( i > 0 ) {
									// Option icons are centred on x 480, 60 pixels apart per slot
									// beyond the first; nothing is drawn for zero slots.
									wep_option_draw( app, 480-(i-1)*60,316,(short)((app.scr_hensu[ 1700+app.selUse ]>>8)&0xff), 3);
								}
								window_draw( app,6,123,948,74, 4,1,100);
								tmp = (short)(app.scr_hensu[ 1700+app.selUse ]&0xff)+60;
								for( j=0;j < 2;j++ ) {
									if( japan ) {
										drawString_sub( app, get_quest_setumei_chg( app, item_setumei_tbl[(tmp<<1)+j]), 480,138+j*KEY_DIR_18-6, 9 );
									} else {
										drawString_sub( app, get_quest_setumei_chg( app, e_item_setumei_tbl[(tmp<<1)+j]), 480,138+j*KEY_DIR_18-6, 9 );
									}
								}
								sys_key_req( 14, -screen_ofx,-screen_ofy,screen_width,screen_height,	1,2 );
							}
							else {//続けて、挑戦しますか？
								// The continue prompt is only drawn with no dialog open. The cost
								// line chooses between one ticket, the 11-play price and the
								// single price, in that order of priority.
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								if( app.dialogFlg == 0 ) {
									if( japan ) {
										sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_26],menu_sel_ans_str_tbl[KEY_DIR_26],2,	app.selPos,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "続けて、挑戦しますか？", 480,227, 9 );
									} else {
										sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_26],e_menu_sel_ans_str_tbl[KEY_DIR_26],2,app.selPos,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "Continue playing?",480,227, 9 );
									}
									__setColor( app, 0xfff787 );
									if( japan ) {
										if( app.kakin_gatya_flg == 1 ) {
											drawString_sub( app, "はこもふチケット１枚消費",480,259, 9 );
										}
										else if( app.gatya_renzoku_flg != 0) {
											str2 = string.Format("{0}ＡＣＰ消費", get_str_large_num(app, gatya_10_price_tbl[1],1));
											drawString_sub( app, str2,480,259, 9 );
										}
										else {
											str2 = string.Format("{0}ＡＣＰ消費", get_str_large_num(app, gatya_price_tbl[app.selOpt],1));
											drawString_sub( app, str2,480,259, 9 );
										}
									} else {
										if( app.kakin_gatya_flg == 1 ) {
											drawString_sub( app, "Cost: 1 Buster Ticket",480,259,9 );
										}
										else if( app.gatya_renzoku_flg != 0) {
											str2 = string.Format("Cost: {0} ACP", get_str_large_num(app, gatya_10_price_tbl[1],1));
											drawString_sub( app, str2,480,259, 9 );
										}
										else {
											str2 = string.Format("Cost: {0} ACP", get_str_large_num(app, gatya_price_tbl[app.selOpt],1));
											drawString_sub( app, str2,480,259, 9 );
										}
									}
								}
							}
							// Drawing requests queued for the game animation are issued after the
							// phase overlay, in every phase except the full-inventory message.
							draw_2d_req_draw( app );
						}
					}
				}
				else {
					// Seed game (`kakin_gatya_mode` non-zero): the same window rule as the weapon
					// game, tall for help and rate pages, short otherwise.
					if( app.selItm == 4 || app.selItm == 3 ) {
						window_draw( app, 6,66,948,480, 4,1,100 );
					}
					else {
						window_draw( app, 6,8,948,102, 4,1,100 );
					}
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					if( app.selItm == 0 ) {
						// Three buttons from `gatya_seed_str_tbl`. The middle one has no icons;
						// the first and last use icons 372 and 156.
						int[] addPtn = new int[]{
			372,372,
			-1,-1,
			156,156,
						};
						__setColor( app, 0xffffff );
						if( japan ) {
							drawString_sub( app, "ステータスアップのシード８種類の中から",480,KEY_DIR_1, 9 );
							drawString_sub( app, "はこもふさんが無作為に１５個取り出します。",480,KEY_DIR_ASTER, 9 );
							drawString_sub( app, "",480,79, 9 );
							drawString_sub( app, "挑戦を選んだ後、セーブ画面に移行します。",480,KEY_ALL_WORK_IDX, 9 );
							drawString_sub( app, "セーブをした後にはこもふの種もみの画面に移行します。",480,152, 9 );
						} else {
							drawString_sub( app,"Up to 15 parameter increasing seeds from the 8",480,KEY_DIR_1,9 );
							drawString_sub( app,"types will be randomly won by the participant.",480,KEY_DIR_ASTER,9 );
							drawString_sub( app,"",480,79,9 );
							drawString_sub( app,"After selecting to play, the game will move to the save screen.",480,KEY_ALL_WORK_IDX,9 );
							drawString_sub( app,"Once the game is saved, Seed Surprise can be played.",480,152,9 );
						}
						for( j=0;j < 3;j++ ) {
							tmp = 0;
							i = 8;
							__setColor( app, 0xffffff );
							setShadowColor( app, 0 );
							if( app.selAsk == j ) {
								__setColor( app, 0xffff00 );
								i |= 0x4000;
								tmp = 4;
							}
							// Seed buttons are `KEY_ALL_WORK_IDX` apart from y 200, not 90 as in
							// the weapon list.
							draw_win_cur_area( app, 138,200+j*KEY_ALL_WORK_IDX,684,80,	i,tmp,100,14+j );
							if( japan ) {
								drawString_sub( app, gatya_seed_str_tbl[j],480,	228+j*KEY_ALL_WORK_IDX, 9 );
							} else {
								drawString_sub( app,e_gatya_seed_str_tbl[j],480,228+j*KEY_ALL_WORK_IDX,9 );
							}
							if( addPtn[j*2] != -1 ) {
								if( japan ) {
									draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(gatya_seed_str_tbl[j])/2-KEY_SENSOR_INIT-10,228+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
									draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(gatya_seed_str_tbl[j])/2+10,228+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
								} else {
									draw_ptn_sub( app, addPtn[j*2], 480-str_getWidth(e_gatya_seed_str_tbl[j])/2-KEY_SENSOR_INIT-10,228+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
									draw_ptn_sub( app, addPtn[j*2+1], 480+str_getWidth(e_gatya_seed_str_tbl[j])/2+10,228+j*KEY_ALL_WORK_IDX - KEY_DIR_4,80,80,0 );
								}
							}
						}
					}
//-----
					else if( app.selItm == 1 ) {	//はこもふの種もみに挑戦！（ガチャ）
						__setColor( app, 0xffffff );
						// The single start button is drawn only when `kakin_gatya_flg` is 1, and
						// it always charges the fixed price at `gatya_price_tbl[3]`, not at
						// `selOpt`.
						if( app.kakin_gatya_flg == 1 ) {
							string ev = string.Empty;
							if( japan ) {
								ev = "はこもふの種もみに挑戦！";
								drawString_sub( app, "ＡＣＰを消費して挑戦します。", 480,KEY_DIR_1, 9 );
								drawString_sub( app, "",480,KEY_DIR_ASTER, 9 );
								drawString_sub( app, "",480,79, 9 );
							} else {
								ev = "Play Seed Surprise!";
								drawString_sub( app,"Uses ACP to play.",480,KEY_DIR_1, 9 );
								drawString_sub( app,"",480,KEY_DIR_ASTER,9 );
								drawString_sub( app,"",480,79,9 );
							}
								tmp = 4;
								i = 16392;
							__setColor( app, 0xffff00 );
							setShadowColor( app, 0 );
							draw_win_cur_area( app, 138,290,684,80,	i,tmp,100,app.genFlg == 0 && app.dialogFlg == 0 ? 14 : 0 );
							drawString_sub( app, ev, 480,304, 9 );
							__setColor( app, 0xfff787 );
							if( japan ) {
								str2 = string.Format("１回{0}ＡＣＰ消費", get_str_large_num(app,gatya_price_tbl[3],1));
								drawString_sub( app, str2,480,336, 9 );
							}
							else {
								str2 = string.Format("Cost: {0} ACP", get_str_large_num(app,gatya_price_tbl[3],1));
								drawString_sub( app,str2,480,336,9 );							
							}
							// Both icons use pattern 372 and are placed from the width of `ev`,
							// the same text drawn on the button.
							draw_ptn_sub( app, 372, 480-str_getWidth(ev)/2-KEY_DIR_13-KEY_DIR_SC_UP,299,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL, 0 );
							draw_ptn_sub( app, 372, 480+str_getWidth(ev)/2+KEY_DIR_SC_UP,299,KEY_DIR_ANA_ALL,KEY_DIR_ANA_ALL, 0 );
						}
						// The confirmation overlay shows whenever `genFlg` is set, even if the
						// start button above was not drawn.
						if( app.genFlg != 0 ) {
							fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
							if( japan ) {
								sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_25],menu_sel_ans_str_tbl[KEY_DIR_25],2,	app.selEqu,14,0 );
								__setColor( app, 0xffffff );
								drawString_sub( app, "ＡＣＰを消費して挑戦しますか？", 480,227, 9 );
								__setColor( app, 0xff0000 );
								drawString_sub( app, "（挑戦するを選択するとＡＣＰを消費します）", 480,259, 9 );
							} else {
								sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_25],e_menu_sel_ans_str_tbl[KEY_DIR_25],2,	app.selEqu,14,0 );
								__setColor( app,0xffffff );
								drawString_sub( app,"Use ACP to play Seed Surprise?",480,227,9 );
								__setColor( app,0xff0000 );
								drawString_sub( app,"(Selecting ”Play” uses ACP.)",480,259,9 );
							}
						}
					}
//-----
					else if( app.selItm == 3 ) {
						__setColor( app, 0xffffff );
						setShadowColor( app, 0 );
						if( japan ) {
							for( j=0;j < gatya_seed_help.Length;j++ ) {
								drawString_sub( app, gatya_seed_help[j],480,76+j*KEY_DIR_16, 9 );
							}
						} else {
							for( j=0;j < e_gatya_seed_help.Length;j++ ) {
								drawString_sub( app,e_gatya_seed_help[j],480,76+j*KEY_DIR_16,9 );
							}
						}
					}
//-----
					else if( app.selItm == 4 ) {
						// One summary page plus one page per five seed sets, rounded up. For
						// example 12 sets give (12+4)/5+1 = 4 pages.
						i = (app.have_item_list_max+5-1)/5+1;
						if( app.menu_flick_jump_idx >= 0 ) {
							page_window_draw( app, 480,KEY_DIR_4,KEY_DIR_14,KEY_DIR_22,i,app.menu_flick_jump_idx,0,960 );
						} else {
							page_window_draw( app, 480,KEY_DIR_4,KEY_DIR_14,KEY_DIR_22,i,app.itemIdxSta,app.menu_pos_add_x,960 );
						}
//-----
						int itemIdxSta = app.itemIdxSta,x0 = 0,y0 = 0,addX = 0,addY = 0,pages = 1;
						drag_area_set( 0,-screen_ofx,-screen_ofy,screen_width,screen_height,	0,0,0,0,	0,0,0,0 );
						if( app.menu_pos_add_x != 0 ) {
							req_flush( 1 );
							// Same two-page swipe setup as the weapon tables, but the region spans
							// the full 960-pixel width from `screen_ofx`, so `addX` only removes
							// the screen offset.
							g2d_req_init( layer_zoom[cam_layer],screen_ofx,y0-screen_ofy,960,640,480,320 );
							clip_enable_flg = false;
							addX -= 0+screen_ofx;
							addY -= 0+screen_ofy;
							pages = 2;
						} else {
							pages = 1;
						}
//-----
__setColor( app, 0xffffff );
setShadowColor( app, 0 );
itemIdxSta = app.itemIdxSta;
int ptnNo = itemIdxSta*KEY_DIR_6;
int dir = 1;
						for( int p=0;p < pages;p++ ) {
							x0 = addX+app.menu_pos_add_x;
							if( p != 0 && app.menu_pos_add_x > 0 ) {
								dir = -1;
							}
							if( app.menu_flick_jump_idx >= 0 && p > 0 ) {
								itemIdxSta = app.menu_flick_jump_idx;
							} else {
								itemIdxSta += p*dir;
							}
							ptnNo = itemIdxSta*KEY_DIR_6;
							x0 += 960*(p*dir);
							y0 = addY;
							// Page 0 is the summary; every later page lists the details of five
							// sets.
							if( itemIdxSta == 0 ) {
								__setColor( app, 0xffff00 );
								if( japan ) {
									drawString_sub( app, "出現する種セット",x0+536-KEY_DIR_MAX,y0+76, 9 );
								} else {
									drawString_sub( app,"Seed Sets: ",x0+536-KEY_DIR_MAX,y0+76,9 );
								}
								int gatya = itemIdxSta;
								int ptn = ptnNo;
								if( app.selOdr != 0 ) {
									gatya = app.selOdr-1;
									ptn = gatya*KEY_DIR_6;
								}
								i = 0;
								j = 0;
								// For each of four tiers, a rate from `gatya_rare_tbl[3][0]` is
								// followed by that tier's set names in three columns (x 240, 480,
								// 720). `j` accumulates the lengths of `gatya_seed_item_tbl`, so
								// each tier continues where the previous one stopped in
								// `gatya_seed_set_tbl`.
								for( int q=0;q < 4;q++ ) {
									__setColor( app, 0xffff00 );
									if( japan ) {
										drawString_sub( app, "出現確率【" + get_str_large_num(app,gatya_rare_tbl[3][0][q],1) +"％】",x0+536-KEY_DIR_MAX,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15, 9 );
									} else {
										drawString_sub( app,"Rate: 【" + get_str_large_num(app,gatya_rare_tbl[3][0][q],1) +"％】",x0+536-KEY_DIR_MAX,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15,9 );
									}
									i += 3;
									__setColor( app, 0xffffff );
									if( japan ) {
										for( int r=0;r < gatya_seed_item_tbl[q].Length;r++ ) {
											drawString_sub( app, gatya_seed_set_tbl[j+r] + "セット", x0+240+i%3*240,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15, 9 );
											i++;
										}
									} else {
										for( int r=0;r < gatya_seed_item_tbl[q].Length;r++ ) {
											drawString_sub( app, e_gatya_seed_set_tbl[j+r] + " Set", x0+240+i%3*240,y0+102+i/3*KEY_DIR_15+q*KEY_DIR_15,9 );
											i++;
										}
									}
									j += gatya_seed_item_tbl[q].Length;
									// Rounds `i` up to a multiple of three so each tier starts on
									// a fresh row; for example 5 becomes 6 and 6 stays 6.
									i = (i+2)/3*3;
								}
							}
							else {
								__setColor( app, 0xffff00 );
								if( japan ) {
									drawString_sub( app, "種セットの詳細",x0+480,y0+76, 9 );
								} else {
									drawString_sub( app,"Seed Set Details: ",x0+480,y0+76,9 );
								}
								i = 0;
								// Detail page `n` shows sets 5*(n-1) to 5*(n-1)+4; page 2, for
								// example, shows sets 5 to 9. The loop stops early when it passes
								// `have_item_list_max`.
								int gatya = itemIdxSta-1;
								for( int q=0;q < 5;q++ ) {
									if( gatya*5+q >= app.have_item_list_max ) {
										break;
									}
									__setColor( app, 0xffff00 );
									if( japan ) {
										drawString_sub( app, "【" + gatya_seed_set_tbl[gatya*5+q] + "セット】",x0+100,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13, 8 );
									} else {
										drawString_sub( app,"【" + e_gatya_seed_set_tbl[gatya*5+q] + "Set】",x0+100,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13,8 );
									}
									i += 3;
									__setColor( app, 0xffffff );
									// Each set owns `KEY_DIR_6` entries of `have_item_list`, read
									// as pairs of item id and count. An id of -1 ends the set's
									// list early.
									for( int r=0;r < KEY_DIR_6;r += 2) {
										if( app.have_item_list[(gatya*5+q)*KEY_DIR_6+r] == -1 ) {
											break;
										}
										if( japan ) {
											drawString_sub( app, item_nam_tbl[app.have_item_list[(gatya*5+q)*KEY_DIR_6+r]], x0+536-KEY_DIR_MAX-KEY_DIR_26-280+i%3*280,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13, 9 );
										} else {
											drawString_sub( app,e_item_nam_tbl[app.have_item_list[(gatya*5+q)*KEY_DIR_6+r]],x0+536-KEY_DIR_MAX-KEY_DIR_26-280+i%3*280,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13,9 );
										}
										if( japan ) {
											// The count is drawn 130 pixels right of the item name
											// in the same three-column cell.
											string str = string.Format("{0}個", get_str_large_num(app,app.have_item_list[(gatya*5+q)*KEY_DIR_6+r+1],1));
											drawString_sub( app, str, x0+536-KEY_DIR_MAX-KEY_DIR_26-150+i%3*280,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13, 9 );
										} else {
											string str = string.Format("x{0}",get_str_large_num(app,app.have_item_list[(gatya*5+q)*KEY_DIR_6+r+1],1));
											drawString_sub( app,str,x0+536-KEY_DIR_MAX-KEY_DIR_26-150+i%3*280,y0+102+i/3*KEY_DIR_13+q*KEY_DIR_13,9 );
										}
										i++;
									}
									i = (i+2)/3*3;
								}
							}
						}
						if( app.menu_pos_add_x != 0 ) {
							req_flush( 1 );
							g2d_req_init( layer_zoom[cam_layer]);
							clip_enable_flg = true;
						}
						draw_ptn_sub2( app, 328,10-app.sysTim/4%4,288,100,100,	0,70,100,0,0,0,0,0,0 );
						sys_key_req( KEY_DIR_SC_UP, 10,283,KEY_DIR_ANA_ALL,60,	1,2 );
						draw_ptn_sub2( app, 329,900+app.sysTim/4%4,288,100,100,	0,70,100,0,0,0,0,0,0 );
						sys_key_req( KEY_DIR_SC_DN, 895,283,KEY_DIR_ANA_ALL,60,	1,2 );
					}
					else if( app.selItm == 5 || app.selItm == 6 ) {	//ガチャ中
						if( japan ) {
							drawString_sub( app, "はこもふ中････", 480,KEY_DIR_ASTER, 9 );
						} else {
							drawString_sub( app,"Playing...",480,KEY_DIR_ASTER,9 );
						}
						if( app.selItm == 6 ) {
							fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
							window_draw( app, 8,205,944,230, 8,5,100 );
							__setColor( app, 0xffffff );
							if( japan ) {
								drawString_sub( app, "種がいっぱいなのではこもふの種もみを終了します。",480,307, 9 );
							} else {
								drawString_sub( app,"Carrying too many seeds to continue playing.",480,307,9 );
							}
							draw_ptn( app, 281, 860,355+app.sysTim/4%5);
							sys_key_req( 14, -screen_ofx,-screen_ofy,screen_width,screen_height,		1,2 );
						}
						else {
							if( app.genCnt == 0 ) {
								tmp = 0;
								i = 8;
								__setColor( app, 0xffffff );
								setShadowColor( app, 0 );
								if( app.sys_save[KEY_DIR_17] != 0 ) {
									__setColor( app, 0xffff00 );
									i |= 0x4000;
									tmp = 4;
								}
								draw_win_cur_area( app, 750,480,200,70,	i,tmp,100,18 );
								if( japan ) {
									drawString_sub( app, "スキップ", 850,502, 9 );
								} else {
									drawString_sub( app,"Skip",850,502,9 );
								}
							}
							else if( app.genCnt == 1 ) {	//実行結果
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								// The seed result window is 30 pixels taller than the weapon one
								// to fit the item lines.
								window_draw( app, 8,205,944,260, 8,5,100 );
								__setColor( app, 0xffff00 );
								if( japan ) {
									drawString_sub( app, "【" + gatya_rare_str_tbl[(int)app.gatya_rare] +"】",480,227, 9 );
								} else {
									drawString_sub( app,"【" + e_gatya_rare_str_tbl[(int)app.gatya_rare] +"】",480,227, 9 );
								}
								draw_ptn( app, 404+app.gatya_rare, 58,301);
								__setColor( app, 0x00ffff );
								if( japan ) {
									// `generate_data[1]` selects the won set name,
									// `generate_data[0]` is the number of item lines, and each
									// line's count is at `generate_data[3+q*2]`.
									string str = string.Format("{0}セット", gatya_seed_set_tbl[app.generate_data[1]]);
									drawString_sub( app, str, 480,259, 9 );
								} else {
									string str = string.Format("{0} Set", e_gatya_seed_set_tbl[app.generate_data[1]]);
									drawString_sub( app,str,480,259,9 );
								}
								__setColor( app, 0xffffff );
								for( int q=0;q < app.generate_data[0];q++ ) {
									// Lines are `KEY_DIR_18` apart and the block is shifted up by
									// `KEY_DIR_2` per extra line, keeping it roughly centred.
									// Names come from `code_put_work_str`.
									drawString_sub( app, app.code_put_work_str[q], 380,326-(app.generate_data[0]-1)*KEY_DIR_2+q*KEY_DIR_18, 9 );
									if( japan ) {
										drawString_sub( app, get_str_large_num(app,app.generate_data[3+q*2],1)+"個", 630,326-(app.generate_data[0]-1)*KEY_DIR_2+q*KEY_DIR_18, 9 );
									} else {
										drawString_sub( app,"x"+get_str_large_num(app,app.generate_data[3+q*2],1),630,326-(app.generate_data[0]-1)*KEY_DIR_2+q*KEY_DIR_18,9 );
									}
								}
								if( japan ) {
									drawString_sub( app, "を手に入れました！", 480,421, 9 );
								} else {
									drawString_sub( app," received!",480,421,9 );
								}
								draw_ptn( app, 281, 860,385+app.sysTim/4%5);
								sys_key_req( 14, -screen_ofx,-screen_ofy,screen_width,screen_height,		1,2 );
							}
							else {	//続けて、挑戦しますか？
								// The seed continue prompt always shows the fixed price at
								// `gatya_price_tbl[3]`, in red rather than the pale yellow used by
								// the weapon game.
								fillRectRGB( 0,0,960,640,0x7f000000,0,1 );
								if( japan ) {
									if( app.dialogFlg == 0 ) {
										sel_window_draw( app, 8,205,menu_sel_str_tbl[KEY_DIR_26],menu_sel_ans_str_tbl[KEY_DIR_26],2,	app.selPos,14,0 );
										__setColor( app, 0xffffff );
										drawString_sub( app, "続けて、挑戦しますか？", 480,227, 9 );
										__setColor( app, 0xff0000 );
										string str = string.Format("{0}ＡＣＰ消費", get_str_large_num(app,gatya_price_tbl[3],1));
										drawString_sub( app, str, 480,259, 9 );
									}
								} else {
									if( app.dialogFlg == 0 ) {
										sel_window_draw( app, 8,205,e_menu_sel_str_tbl[KEY_DIR_26],e_menu_sel_ans_str_tbl[KEY_DIR_26],2,app.selPos,14,0 );
										__setColor( app,0xffffff );
										drawString_sub( app,"Continue playing?",480,227,9 );
										__setColor( app, 0xff0000 );
										string str = string.Format("Cost: {0} ACP", get_str_large_num(app,gatya_price_tbl[3],1));
										drawString_sub( app,str,480,259,9 );
									}
									
								}
							}
							// Queued game drawing is issued after the phase overlay here too,
							// except in the full-seed-inventory state.
							draw_2d_req_draw( app );
						}
					}
				}
			}
//-----
			else if( app.selGrp == 2 ) {	//ＡＣＰ購入
				// Purchase screen (`selGrp` 2): the explanation of the save-then-connect flow,
				// then two choice rows at y 405 and 495.
				__setColor( app, 0xffffff );
				if( japan ) {
					drawStringCenter( "ＡＣＰを購入するには､通信を行い",480,93 );
					drawStringCenter( "購入画面で手続きを行う必要があります。",480,123 );
					drawStringCenter( "｢は　い｣を選択すると､セーブ画面に",480,153 );
					drawStringCenter( "移行し､セーブ完了後に通信を行います。",480,183 );
					drawStringCenter( "ＡＣＰ購入後に、ＡＣＰの確認の為､",480,225 );
					drawStringCenter( "再度通信を行います。",480,255 );
				} else {
					drawStringCenter("In order to purchase ACP, a transmission will be",480,93);
					drawStringCenter("required to access the main transaction site.",480,123);
					drawStringCenter("Selecting ”Yes” will open the save menu and after",480,153);
					drawStringCenter("the data has been saved the site will be accessed.",480,183);
					drawStringCenter("Once points have been purchased, another",480,225);
					drawStringCenter("transmission will occur to validate the transaction.",480,255);
				}
				if( japan ) {
					drawStringCenter( "通信後ＡＣＰが確認できない場合",480,285 );
					drawStringCenter( "は｢ＡＣＰ情報の更新｣を選択し､",480,315 );
					drawStringCenter( "手動で行って下さい｡",480,345 );
				} else {
					drawStringCenter("If the points cannot be validated after the",480,285);
					drawStringCenter("transmission, select ”Update point information”",480,315);
					drawStringCenter("to complete the process manually.",480,345);
				}
				for( j=0;j < 2;j++ ) {
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					i = 8;
					tmp = 0;
					if( app.selAsk == j ) {
						__setColor( app, 0xffff00 );
						i |= 0x4000;
						tmp = 4;
					}
					draw_win_cur_area( app, 138,405+j*90,684,80,	i,tmp,100,14+j );
					if( japan ) {
						// As on the save prompt, `1-j` draws the second `ask_str` entry on the top
						// row.
						drawString_sub( app, ask_str[1-j],480,433+j*90, 9 );
					} else {
						drawString_sub( app,e_ask_str[1-j],480,433+j*90,9 );
					}
				}
			}
			else if( app.selGrp == 3 ) {	//ＡＣＰ情報更新
				// ACP refresh screen (`selGrp` 3): the same two-row layout as the purchase screen,
				// moved up to y 320.
				__setColor( app, 0xffffff );
				if( japan ) {
					drawStringCenter( "ＡＣＰ情報の確認をするには",480,108 );
					drawStringCenter( "通信を行う必要があります｡",480,132 );
					drawStringCenter( "｢は　い｣を選択すると､セーブ画面に",480,180 );
					drawStringCenter( "移行し､セーブ完了後に通信を行います。",480,204 );
				} else {
					drawStringCenter("In order to confirm the current point information,",480,108);
					drawStringCenter("a transmission will be required.",480,132);
					drawStringCenter("Selecting ”Yes” will open the save menu and after",480,180);
					drawStringCenter("the data has been saved, the server will be accessed.",480,204);
				}
				for( j=0;j < 2;j++ ) {
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					i = 8;
					tmp = 0;
					if( app.selAsk == j ) {
						__setColor( app, 0xffff00 );
						i |= 0x4000;
						tmp = 4;
					}
					draw_win_cur_area( app, 138,320+j*90,684,80,	i,tmp,100,14+j );
					if( japan ) {
						drawString_sub( app, ask_str[1-j],480,348+j*90, 9 );
					} else {
						drawString_sub( app,e_ask_str[1-j],480,348+j*90,9 );
					}
				}
			}
//-----
			else if( app.selGrp == 4 ) {	//攻略／お問い合わせ
				// The web view screen draws entirely through `web_view_ctrl_draw`.
				web_view_ctrl_draw( app );
			}
//-----
			else if( app.selGrp == 5 ) {	//レビュー
				// Review screen (`selGrp` 5): the invitation text and two rows from
				// `item_more_tbl`, with `selAsk` as the cursor.
				__setColor( app, 0xffffff );
				if( japan ) {
					drawStringCenter( "このアプリのレビューを書いてみませんか？",480,138 );
					drawStringCenter( "あなたのご意見・ご感想はゲームの発展に役立てられます！",480,162 );
					// The note about saving before the connection is shown only when `title_jump`
					// is 0, the same condition that controls the header and balance at the top.
					if( app.title_jump == 0 ) {
						drawStringCenter( "｢レビューを書く｣を選択すると､セーブ画面に",480,234 );
						drawStringCenter( "移行し､セーブ完了後に通信を行います。",480,258 );
					}
				} else {
					drawStringCenter("Come write a review on Google Play!",480,138);
					drawStringCenter("Your ideas will help make our games even better!",480,162);
					if( app.title_jump == 0 ) {
						drawStringCenter("Selecting ”Write a review” will take you to the save",480,234);
						drawStringCenter("screen and after saving a transmission will occur.",480,258);
					}
				}
				for( j=0;j < 2;j++ ) {
					__setColor( app, 0xffffff );
					setShadowColor( app, 0 );
					i = 8;
					tmp = 0;
					if( app.selAsk == j ) {
						__setColor( app, 0xffff00 );
						i |= 0x4000;
						tmp = 4;
					}
					// Rows at y 320 and 410 with text 28 pixels lower, passing values 14 and 15
					// like the other two-choice screens.
					draw_win_cur_area( app, 138,320+j*90,684,80,	i,tmp,100,14+j );
					if( japan ) {
						drawString_sub( app, item_more_tbl[j],480,348+j*90, 9 );
					} else {
						drawString_sub( app,e_item_more_tbl[j],480,348+j*90,9 );
					}
				}
			}
		}
	}
}
