/*
 * Manages three image slots (0 to 2) kept in parallel arrays on the GameLib app: each slot's image
 * goes into image index 4+pos, gets a screen position and may become the active slot. bup_set
 * fills or empties slots, and bup_clr empties one slot and clears SYS_KEY_BUTTON_OFF from cptDrw
 * once every slot is empty. bup_init resets all slot state, ctl_img_free also deletes images 3 to
 * 6, and bup_disp_chk reports whether any slot is filled while the screen is locked or waiting on
 * a message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class gameSystem{

	// ***********************************************************************
	// 関数	:画像系を開放する
	// 引数	:なし
	// 返値	:なし
	// ***********************************************************************
	private void ctl_img_free(GameLib app){
		// Slot state is reset before images 4 to 6 (one per slot) and then image 3 are deleted.
		bup_init(app);

		//壁紙物色用
		for (int cnti = 0; cnti < 3; cnti++)
		{
			image_delete(app, (4+cnti));
		}
		image_delete(app, 3);

	}
	private void bup_init(GameLib app){
		int cnti;
		for (cnti = 0; cnti < 3; cnti++)
		{
			app.bupNum[cnti] = 0;
			app.bupOldNum[cnti] = app.bupImg[cnti] = 0;
			app.bupChr[cnti] = KEY_DIR_16;
			app.face_type[cnti] = 0;
			app.mouth_type[cnti] = 0;
			app.tere_type[cnti] = 0;
			app.face_sub_type[cnti] = 0;
			app.mouth_sub_type[cnti] = 0;
		}
		app.bup_active_num = 99;
		// A value of -1 means no slot is active, as bup_clr and bup_set also use.
		app.bup_active_pos = -1;
	}
	private void bup_set(GameLib app, int num, int pos){
		int cnti;
		int nexti;

		int base_ofs = 255;
		int pty = 0;
		int move_num;

		app.map_rewrite_flg = 1;

		// A num of 0 empties slots, and pos 3 empties all three.
		if (num != 0){
			nexti = num - 1;
			move_num = app.bupNum[pos];
			// Numbers 1 to 10 read row num-1 of bup_num_tbl (num 3 reads row 2); any larger number
			// reads row 10 and leaves no slot active.
			if (num < 11){
				app.bupNum[pos] = bup_num_tbl[nexti][0];
				app.bupChr[pos] = bup_num_tbl[nexti][2];
				pty = bup_num_tbl[nexti][3];
				app.bup_active_pos = (short)pos;
			}
			else{
				app.bupNum[pos] = bup_num_tbl[10][0];
				app.bupChr[pos] = bup_num_tbl[10][2];
				pty = bup_num_tbl[10][3];
				app.bup_active_pos = -1;
			}

			// The image is reloaded only when the slot's recorded number changes, and for 1 to 10
			// only when the table's image number also differs.
			if (app.bupImg[pos] != (sbyte)num){
				//アイコン１用
				if (num <= 10){
					if (move_num != app.bupNum[pos]){
						image_delete(app, (4+pos));

						if (num <= 1){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup00_ptn, 731, 0, KEY_ALL_WORK_IDX);
								}
						else if (num <= 2){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup01_ptn, 778, 1, KEY_ALL_WORK_IDX);
								}
						else if (num <= 3){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup02_ptn, 825, 2, KEY_ALL_WORK_IDX);
								}
						else if (num <= 4){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup03_ptn, 872, 3, KEY_ALL_WORK_IDX);
							}
						else if (num <= 5){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup04_ptn, 919, 4, KEY_ALL_WORK_IDX);
							}
						else if (num <= 6){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup05_ptn, 966, 5, KEY_ALL_WORK_IDX);
							}
						else if (num <= 7){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup06_ptn, 1013, 6, KEY_ALL_WORK_IDX);
							}
						else if (num <= 8){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup07_ptn, 1060, 7, KEY_ALL_WORK_IDX);
							}
						else if (num <= 9){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup08_ptn, 1107, 8, KEY_ALL_WORK_IDX);
							}
						else if (num <= 10){
								image_ptn_set_name_png(app, "set1", (4 + pos), bup09_ptn, 1154, 9, KEY_ALL_WORK_IDX);
							}
						}
					}
				//補助画像用
				else
					{
					// Numbers 11 and up always load into index 4, whatever pos is.
					image_ptn_set_name_png(app, "set1", (4), null, -1, KEY_DIR_14 + (num - 11), KEY_ALL_WORK_IDX);
					}
				app.bupImg[pos] = (sbyte)num;
				app.bupCnt[pos] = 0;
			}
			app.bupOldNum[pos] = (sbyte)num;

			if (num < 11){
				if (num <= 10){
					// all_ptn holds four values per pattern, with width at +2 and height at +3; X
					// centres the image on bup_pos_tbl[pos] plus the row offset, and Y puts its
					// bottom edge at 640 + screen_ofy.
					app.bupPosX[pos] = ((short)((bup_pos_tbl[pos] - ((app.all_ptn[app.bupNum[pos] * 4 + 2] / 2)&0xffff)) + pty));
					app.bupPosY[pos] = ((short)(640 + screen_ofy - (app.all_ptn[app.bupNum[pos] * 4 + 3] & 0xffff)));
					}
				else{
					app.bupPosY[pos] = (short)USER_KEY_BUTTON_MAX;
					}
				}
			else{
				// Centres image 4 horizontally around x = 480.
				app.bupPosX[pos] = (short)(480 - Iget_image_width(4)/2);
				app.bupPosY[pos] = 0;
				}
			app.cptDrw |= SYS_KEY_BUTTON_OFF;
			}
		else{
			if (pos == 3){
				for (cnti = 0; cnti < 3; cnti++){
					bup_clr(app, cnti);
					}
				}
			else{
				bup_clr(app, pos);
				}
			}
		}
	private void bup_clr(GameLib app, int pos){
		app.bupNum[pos] = 0;
		app.bupChr[pos] = KEY_DIR_16;
		app.bupOldNum[pos] = app.bupImg[pos] = 0;

		if (app.bup_active_pos == pos){
			app.bup_active_pos = -1;
			}

		// The draw flag stays set while any slot still holds a number.
		for (int cnti = 0; cnti < 3; cnti++){
			if (app.bupNum[cnti] != 0){
				return;
				}
			}
		app.cptDrw &= ~SYS_KEY_BUTTON_OFF;
		}
	private int bup_disp_chk(GameLib app){
		int tmp_ret = 0;
		// Returns 1 only when the screen is locked or waiting and at least one slot is filled.
		if ((Scr_lock_chk(app)) || app.scr_msg_wait != 0)	// ﾛｯｸ状態 
		{
			for (int cnti = 0; cnti < 3; cnti++){
				if (app.bupNum[cnti] != 0){
					tmp_ret = 1;
					break;
					}
				}
			}
		return tmp_ret;
		}
}
