/*
 * Each call walks the damage request slots in req_dam_tbl. Each slot holds a target index (column
 * 0), a type (2), a display timer (3), a start delay (4), an offset-pair selector (5) and a frame
 * count (7). dam_draw draws a number or status icon for every live slot and changes the displayed
 * HP, SP or BP once per request. It also plays voices, updates combo and damage records and counts
 * the timer down until the slot is retired. hako_break_chk starts an enemy's opening animation
 * once, and atk_hani_chg_soubi_chk maps equipment effects to a code.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
		/// <summary>
		/// A slot is live while both its target (column 0) and its timer (column 3) are not -1.
		/// Column 7 counts processed frames, so stat changes, voices and counters that check it run
		/// only on the first frame after the delay.
		/// </summary>
		private void dam_draw(gameSystem.GameLib app)
		{
			int		lp;
			int		yo, dam_num_yo;
			int		pos_x;
			int		pos_y , pos_add_y;
			int		m, all_num;
			int		i;
			yo=0;
			pos_x=0;pos_y=0;
			all_num=0;pos_add_y=0;
			// This is reset on every call, so it ends true only if at least one slot was live this
			// pass.
			app.draw_dam_num_chk=false;
			for(lp=0 ; lp<app.dam_req_idx_max ; lp++){
				if(app.req_dam_tbl[lp][(0)]!=-1&&app.req_dam_tbl[lp][(3)]!=-1){
					app.draw_dam_num_chk=true;
					if(app.btl_chr_hp[(int)app.req_dam_tbl[lp][(0)]]>0){
						// While the delay in column 4 is above zero it is only decremented, and
						// the timer is left as it is.
						if(app.req_dam_tbl[lp][(4)]==0){
							// Type 9 draws nothing. It sets the button-off bit and clears the
							// target, amount and type, but still reaches the timer countdown
							// below.
							if(app.req_dam_tbl[lp][(2)]==9){
							app.other_flg|=SYS_KEY_BUTTON_OFF;
								app.req_dam_tbl[lp][(0)]=-1;
								app.req_dam_tbl_num[lp]=0;
								app.req_dam_tbl[lp][(2)]=0;
							}else{
								// x is the target's centre x plus the battle scroll offset minus
								// screen_ofx. y is its down y raised by half its height scaled by
								// btl_chr_scale[...,1]. When bit 0x2000000 of btl_chr_flg2 is set,
								// the unscaled height is used instead.
								pos_x=pos_x_get(app,(int)app.req_dam_tbl[lp][(0)],(int)app.btl_chr_cen_x[(int)app.req_dam_tbl[lp][(0)]])+shared_data.btl_scr_ofs_x-screen_ofx;
								pos_y=pos_y_get(app,(int)app.req_dam_tbl[lp][(0)],(int)app.btl_chr_down_y[(int)app.req_dam_tbl[lp][(0)]])-(((int)(app.btl_chr_height[(int)app.req_dam_tbl[lp][(0)]]*app.btl_chr_scale[(int)app.req_dam_tbl[lp][(0)],(1)])>>1));
								if((app.btl_chr_flg2[(int)app.req_dam_tbl[lp][(0)]]&0x2000000)!=(0)){
									pos_y=pos_y_get(app,(int)app.req_dam_tbl[lp][(0)],(int)app.btl_chr_down_y[(int)app.req_dam_tbl[lp][(0)]])-(((int)(app.btl_chr_height[(int)app.req_dam_tbl[lp][(0)]]))>>1);
								}
								// For enemies whose btl_emy_no is 0, 1 or 355, the numbers move
								// 0x8a right and 200 up.
								if(app.req_dam_tbl[lp][(0)]>=app.btl_ply_max){
									if(app.btl_emy_no[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]==(0)||app.btl_emy_no[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]==(1)||app.btl_emy_no[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]==(355)){
										pos_x+=(0x008a);
										pos_y-=200;
									}
								}
								// dam_num_yo always holds the absolute amount. The sign picks the
								// branch: negative lowers a value, positive raises it, and zero
								// only shows a status icon.
								dam_num_yo=app.req_dam_tbl_num[lp];
								if(dam_num_yo<0){
									dam_num_yo*=-1;
								}
								if(app.req_dam_tbl_num[lp]<0){
									// This block does not check column 7, so it runs on every
									// frame the slot is shown.
									if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_11&&app.req_dam_tbl[lp][(0)]>=app.btl_ply_max){	
										app.dam_bar_write_flg[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]=true;
										Update_Counter(app , 1103 , dam_num_yo);
										if(app.btl_damage_max<dam_num_yo){
											app.btl_damage_max=dam_num_yo;
										}
									}
									// yo is kazu_keta_get's value for the amount. It scales the x
									// offset, and at 4 or more it switches to the animated draw
									// unless auto battle is on.
									yo=kazu_keta_get(app,dam_num_yo);
									// Despite its name this is an x offset, and 4 divides first.
									// An entry of 6 with yo 3 gives 6/4=1, times 3 = 3, while an
									// entry of 8 gives 6. The pair's second entry shifts y.
									pos_add_y=multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)]/(4)*yo;
									pos_y+=multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)+1];
									i=0;
									// i is the digit style passed to the draw calls: 1 for type 6
									// and 0 for other damage.
									if(app.req_dam_tbl[lp][(2)]==6){
										i=1;
									}
									// Types KEY_DIR_11, KEY_DIR_15 and KEY_DIR_14 are applied
									// without drawing a number.
									if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_11&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_15&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_14){
										if((yo<4||app.btl_auto_flg)||app.btl_auto_flg_chg_chk_flg){
											// Clamping the timer to 14 keeps dam_move[14-timer] in
											// index 0 to 14. Column 6 is set to 14 as well.
											if(app.req_dam_tbl[lp][(3)]>14){
												app.req_dam_tbl[lp][(3)]=14;
												app.req_dam_tbl[lp][(6)]=app.req_dam_tbl[lp][(3)];
											}
											draw_btl_kazu_img(app,dam_num_yo,1,pos_x+pos_add_y,pos_y-KEY_DIR_16-dam_move[14-app.req_dam_tbl[lp][(3)]] , i ,(0),(0));
										}else{
											btl_kazu_ani_draw(app,lp,pos_x+pos_add_y,pos_y+(5),yo,i,(0));
										}
									}
									// In auto battle a timer of 2 jumps to 0, so the countdown
									// below retires the slot without the frames at timers 1 and 0.
									if(app.btl_auto_flg){
										if(app.req_dam_tbl[lp][(3)]==2){
											app.req_dam_tbl[lp][(3)]=0;
										}
									}
									if(app.req_dam_tbl[lp][(7)]==0){
										if(app.req_dam_tbl[lp][(0)]<app.btl_ply_max){
												if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_11&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_15&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_14){
													// A hit on a party member feeds both gauges by
													// KEY_DIR_16 and adds the amount to counter 1010.
													bpw_gauge_add(app,app.req_dam_tbl[lp][(0)],KEY_DIR_16);
													chr_bskill_gauge_add(app,app.scr_hensu[269+app.req_dam_tbl[lp][(0)]],KEY_DIR_16);
													Update_Counter(app , 1010 , dam_num_yo);
												}
												// The first translation request moves the member to
												// 0.2 below its base x plus btl_chr_pos times -0.5.
												// The second returns it to that base. Types
												// KEY_DIR_10 and 7 skip both the animation and the
												// move.
												if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_10&&app.req_dam_tbl[lp][(2)]!=7){
													btl_animation_req(app.scr_hensu[269+app.req_dam_tbl[lp][(0)]],(2),0.0f,(0));
													btl_animation_req2(app,app.scr_hensu[269+(app.req_dam_tbl[lp][(0)])],cobj_ani_type[0+app.scr_hensu[269+app.req_dam_tbl[lp][(0)]]],
														0.0f,(0),(KEY_DIR_1));

													btl_chr_trans_req_set(app,app.req_dam_tbl[lp][(0)],new Vector3((app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(0)]-0.2f)+app.btl_chr_pos[(int)app.req_dam_tbl[lp][(0)]]*-0.5f,app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(1)],app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(2)]),btl_cam_dat[11,6],(1),(0));
													btl_chr_trans_req_set(app,app.req_dam_tbl[lp][(0)],new Vector3((app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(0)])+app.btl_chr_pos[(int)app.req_dam_tbl[lp][(0)]]*-0.5f,app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(1)],app.btl_chr_pos_dat[(int)app.req_dam_tbl[lp][(0)],(2)]),btl_cam_dat[11,6],(3),(5));
												}
												all_num=app.scr_hensu[269+app.req_dam_tbl[lp][(0)]];
												// m is the size of the amount as a percentage of
												// maximum HP. It picks one
												// of four consecutive voices starting at
												// btl_voi_start_tbl[6, all_num*2], where all_num is
												// the member's scr_hensu[269+index] value.
												m=dam_num_yo*100/app.btl_chr_hp_max[(int)app.req_dam_tbl[lp][(0)]];
												if(m<KEY_DIR_11){
													voice_req(KEY_DIR_27+btl_voi_start_tbl[6,all_num*2]);
												}
												else if(m<KEY_DIR_ANA_ALL){
													voice_req(KEY_DIR_27+btl_voi_start_tbl[6,all_num*2]+1);
												}
												else if(m<75){
													voice_req(KEY_DIR_27+btl_voi_start_tbl[6,all_num*2]+2);
												}else{
													voice_req(KEY_DIR_27+btl_voi_start_tbl[6,all_num*2]+3);
												}
										}else{//btl_ply_max
											// An enemy voice plays only when boss_voi_tbl_idx_get
											// gives an entry with a nonzero count, which also
											// keeps the modulo from dividing by zero. srnd then
											// picks one of that many voices from the base.
											app.btl_voi_boss_idx=(sbyte)boss_voi_tbl_idx_get(app.btl_emy_no[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]);
											if(app.btl_voi_boss_idx!=-1&&app.btl_voi_boss_idx!=-1&&btl_voi_start_tbl[6,app.btl_voi_boss_idx*2+1]!=0){
												voice_req(KEY_DIR_27+btl_voi_start_tbl[6,(app.btl_voi_boss_idx)*2]+srnd(app)%btl_voi_start_tbl[6,app.btl_voi_boss_idx*2+1]);

											}
										}
										// Types other than KEY_DIR_10, 7, 8 and KEY_DIR_6 add to
										// the combo, which stops at 999. The best combo is
										// recorded only while the head of btl_act_que_tbl is a
										// party member.
										if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_10&&app.req_dam_tbl[lp][(2)]!=7&&app.req_dam_tbl[lp][(2)]!=8&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_6){
											app.skl_combo_draw_num_sub++;
											
											if(app.skl_combo_draw_num_sub>999){
												app.skl_combo_draw_num_sub=999;
											}
											
											app.skl_combo_num_flg=true;
											app.dam_draw_num++;
											if(app.btl_act_que_tbl[0]<app.btl_ply_max&&app.skl_combo_draw_num_max<app.skl_combo_draw_num_sub){
												app.skl_combo_draw_num_max=app.skl_combo_draw_num_sub;
												Update_Counter(app , 1012 , app.skl_combo_draw_num_max);
											}
										}
										// These types lower displayed HP. The SP types 1,
										// KEY_DIR_6, 10 and KEY_DIR_15 go to the SP branch below, and
										// the rest go to the BP branch.
										if(app.req_dam_tbl[lp][(2)]!=1&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_13&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_6&&app.req_dam_tbl[lp][(2)]!=10&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_14&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_15){
											// HP already at 0 is not lowered. When a hit takes it
											// to 0 or below, type 8 or a nonzero non_death_chk
											// leaves 1. Otherwise, if the target is the acting
											// unit during bcombo, bcombo_num_idx jumps to
											// bcombo_num_max.
											if(app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]>0){
												app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]+=app.req_dam_tbl_num[lp];
												if(app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]<=0){
													if(app.req_dam_tbl[lp][(2)]==8||non_death_chk(app,app.req_dam_tbl[lp][(0)])!=0){
														app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]=1;
													}else if(app.req_dam_tbl[lp][(0)]==app.btl_act_que_tbl[0]&&app.bcombo_ply_flg){
														app.bcombo_num_idx=app.bcombo_num_max;
													}
												}
											}
											if(app.req_dam_tbl[lp][(0)]>=app.btl_ply_max){
												// When scr_hensu[317] is 194, enemy damage is summed
												// into btl_total_dam and the enemy's displayed HP is
												// refilled to maximum afterwards. A total above the
												// long stored at 1079 is saved, sets flag 204 (and
												// flag 203 from 100,000,000) and runs
												// trophy_data_chk.
												if(app.scr_hensu[317]==194){
													app.btl_total_dam+=app.req_dam_tbl_num[lp]*-1;
													if(slong_get(app,app.scr_hensu,1079)<app.btl_total_dam){
														slong_set(app,app.scr_hensu,1079 ,app.btl_total_dam);
														if(app.btl_total_dam>=100000000L){
															app.scr_flg[203]=1;

														}
														app.scr_flg[204]=1;
														trophy_data_chk(app,1079);
													}
													// Once btl_tw_flg_set is true, no milestone is
													// raised here. Otherwise the chain raises the lowest
													// of 10, 50, 100 and 200 million whose scr_flg and
													// sys_save entries are both 0. For example, a total
													// of 60,000,000 with none raised sets flag 223 only.
													if(!app.btl_tw_flg_set) {
														if(app.scr_flg[223] == 0 && app.sys_save[77] == 0 && app.btl_total_dam >= 10000000L) {
															app.scr_flg[223] = 1;
															app.btl_tw_flg_set = true;
														}else if(app.scr_flg[224] == 0 && app.sys_save[78] == 0 && app.btl_total_dam >= 50000000L) {
															app.scr_flg[224] = 1;
															app.btl_tw_flg_set = true;
														}else if(app.scr_flg[225] == 0 && app.sys_save[79] == 0 && app.btl_total_dam >= 100000000L) {
															app.scr_flg[225] = 1;
															app.btl_tw_flg_set = true;
														}else if(app.scr_flg[226] == 0 && app.sys_save[80] == 0 && app.btl_total_dam>=200000000L) {
															app.scr_flg[226] = 1;
															app.btl_tw_flg_set = true;
														}
													}
													app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]=app.btl_chr_hp_max[(int)app.req_dam_tbl[lp][(0)]];
												}
											}
											// This sums all damage except type 8 and stops at
											// 999,999,999.
											if(app.req_dam_tbl[lp][(2)]!=8){
												app.btl_total_dam2+=app.req_dam_tbl_num[lp]*-1;
												if(app.btl_total_dam2>999999999L){
													app.btl_total_dam2=999999999L;
												}
											}

										}else if(app.req_dam_tbl[lp][(2)]==1||app.req_dam_tbl[lp][(2)]==KEY_DIR_6||app.req_dam_tbl[lp][(2)]==10||app.req_dam_tbl[lp][(2)]==KEY_DIR_15){
											// SP lowered by a negative amount never goes below 0.
											app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]+=app.req_dam_tbl_num[lp];
											if(app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]<0){
												app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]=0;
											}
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_13||app.req_dam_tbl[lp][(2)]==KEY_DIR_14){	//BP
											// BP is floored at 0 the same way.
											app.btl_chr_bp_write[(int)app.req_dam_tbl[lp][(0)]]+=app.req_dam_tbl_num[lp];
											if(app.btl_chr_bp_write[(int)app.req_dam_tbl[lp][(0)]]<0){
												app.btl_chr_bp_write[(int)app.req_dam_tbl[lp][(0)]]=0;
											}
										}
									}
								}else{
									// For positive amounts, the BP type only feeds the gauge. The
									// SP types draw style 3 and raise SP up to its maximum.
									// Everything else is healing, drawn with style 2.
									if(app.req_dam_tbl_num[lp]>0){
										if(app.req_dam_tbl[lp][(2)]==KEY_DIR_13){	//bp
											if(app.req_dam_tbl[lp][(7)]==(0)){
												bpw_gauge_add(app,app.req_dam_tbl[lp][(0)],app.req_dam_tbl_num[lp]);
											}
										}else if(app.req_dam_tbl[lp][(2)]==1||app.req_dam_tbl[lp][(2)]==10||app.req_dam_tbl[lp][(2)]==KEY_DIR_15){ //sp
											// Shift binds looser than minus, so this is
											// (10-timer)<<1, an offset of 2 per frame: timer 10
											// gives 0 and timer 4 gives 12.
											draw_btl_kazu_img(app,dam_num_yo,1,pos_x,pos_y-(10-app.req_dam_tbl[lp][(3)]<<1),3,(0),(0));
											if(app.req_dam_tbl[lp][(7)]==(0)){
												app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]+=app.req_dam_tbl_num[lp];
												if(app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]>app.btl_chr_sp_max[(int)app.req_dam_tbl[lp][(0)]]){
													app.btl_chr_sp_write[(int)app.req_dam_tbl[lp][(0)]]=app.btl_chr_sp_max[(int)app.req_dam_tbl[lp][(0)]];
												}
											}
										}else{	//hp
											if(app.req_dam_tbl[lp][(2)]!=KEY_DIR_11&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_15&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_14){
												draw_btl_kazu_img(app,dam_num_yo,1,pos_x,pos_y-(10-app.req_dam_tbl[lp][(3)]<<1),2,(0),(0));
											}
											if(app.req_dam_tbl[lp][(0)]>=app.btl_ply_max && app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]>(0)){
												app.dam_bar_write_flg[app.req_dam_tbl[lp][(0)]-app.btl_ply_max]=true;
											}
											if(app.req_dam_tbl[lp][(7)]==(0)){
												if(app.req_dam_tbl[lp][(2)]!=1&&app.req_dam_tbl[lp][(2)]!=10&&app.req_dam_tbl[lp][(2)]!=KEY_DIR_15){
													// Healing does not raise HP that is already 0.
													if(app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]>(0)){
														app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]+=app.req_dam_tbl_num[lp];
													}
												}
											}
										}
									}else{
										// Zero amounts draw status icons whose position moves with
										// the timer.
										if(app.req_dam_tbl[lp][(2)]==KEY_DIR_7){	//mp
											draw_ptn_sub(app,208,pos_x-85+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)],pos_y+8-(10-app.req_dam_tbl[lp][(3)])*3+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)+1],(100),(100),(0));
											// At timer 0, the acting party member gains its SP
											// maximum divided by KEY_DIR_6, capped at the maximum.
											// m keeps the old value, so only the gain actually
											// made goes to btl_chr_sp and scr_hensu[410+slot]. For
											// example, 80 of 100 plus a share of 30 caps at 100
											// and adds 20.
											if(app.req_dam_tbl[lp][(3)]==(0)){
												if(app.btl_act_que_tbl[0]<app.btl_ply_max){
													m=app.btl_chr_sp_write[(int)app.btl_act_que_tbl[0]];
													app.btl_chr_sp_write[(int)app.btl_act_que_tbl[0]]+=app.btl_chr_sp_max[(int)app.btl_act_que_tbl[0]]/KEY_DIR_6;
													if(app.btl_chr_sp_write[(int)app.btl_act_que_tbl[0]]>app.btl_chr_sp_max[(int)app.btl_act_que_tbl[0]]){
														app.btl_chr_sp_write[(int)app.btl_act_que_tbl[0]]=app.btl_chr_sp_max[(int)app.btl_act_que_tbl[0]];
													}
													app.btl_chr_sp[(int)app.btl_act_que_tbl[0]]+=app.btl_chr_sp_write[(int)app.btl_act_que_tbl[0]]-m;
													app.scr_hensu[410+app.scr_hensu[269+app.btl_act_que_tbl[0]]]=(short)app.btl_chr_sp[(int)app.btl_act_que_tbl[0]];
													bpw_gauge_add(app,app.btl_act_que_tbl[0],KEY_DIR_ANA_ALL);
									    			chr_bskill_gauge_add(app,app.scr_hensu[269+app.btl_act_que_tbl[0]] ,KEY_DIR_ANA_ALL);
												}
											}
										}else if(app.req_dam_tbl[lp][(2)]==3){	//spd.sta,
											draw_ptn_sub(app,207,pos_x-110+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)],pos_y+8-(10-app.req_dam_tbl[lp][(3)])*4+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)+1],(100),(100),(0));
											// At timer 0, the button-off bit is set if a skill is
											// acting.
											if(app.req_dam_tbl[lp][(3)]==(0)){
												if(app.skill_act_flg){
													app.other_flg|=SYS_KEY_BUTTON_OFF;
												}
											}
										}else if(app.req_dam_tbl[lp][(2)]==4){	//sta-dwn
										}else if(app.req_dam_tbl[lp][(2)]==11){	//sta-dwn
											// Types 11, KEY_DIR_SC_UP, KEY_DIR_SC_DN and 14 draw
											// pattern 282 plus a second icon KEY_DIR_14 to the
											// left, offset by up_move[10-timer]. This index needs
											// a timer of 10 or less.
											draw_ptn_sub(app,282,pos_x,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
											draw_ptn_sub(app,247,pos_x-KEY_DIR_14,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_SC_UP){	//sta-dwn
											draw_ptn_sub(app,282,pos_x,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
											draw_ptn_sub(app,245,pos_x-KEY_DIR_14,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_SC_DN){	//sta-dwn
											draw_ptn_sub(app,282,pos_x,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
											draw_ptn_sub(app,246,pos_x-KEY_DIR_14,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==14){
											draw_ptn_sub(app,282,pos_x,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
											draw_ptn_sub(app,248,pos_x-KEY_DIR_14,pos_y-up_move[10-app.req_dam_tbl[lp][(3)]],(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==5){	//sta-up
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_1){	//arc-dwn
											// Types KEY_DIR_1 to KEY_DIR_4 use pattern 283, moving
											// 3 per frame the opposite way.
											draw_ptn_sub(app,283,pos_x,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
											draw_ptn_sub(app,247,pos_x-KEY_DIR_14,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_2){	//arc-dwn
											draw_ptn_sub(app,283,pos_x,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
											draw_ptn_sub(app,245,pos_x-KEY_DIR_14,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_3){	//arc-dwn
											draw_ptn_sub(app,283,pos_x,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
											draw_ptn_sub(app,246,pos_x-KEY_DIR_14,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
										}else if(app.req_dam_tbl[lp][(2)]==KEY_DIR_4){	//arc-dwn
											draw_ptn_sub(app,283,pos_x,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
											draw_ptn_sub(app,248,pos_x-KEY_DIR_14,pos_y-KEY_DIR_16+(10-app.req_dam_tbl[lp][(3)])*3,(100),(100),(0));
										
										}else{	//bp-down etc.
											// Every other zero-amount type draws pattern 209 at
											// the column-5 offset pair.
											draw_ptn_sub(app,209,pos_x-90+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)],pos_y-(10-app.req_dam_tbl[lp][(3)])*2+multi_dam_pos[app.req_dam_tbl[lp][(5)]*(2)+1],(100),(100),(0));
										}
									}
								}
								// After any branch, displayed HP is clamped to 0 (or 1 where
								// non_death_chk applies) and to its maximum.
								if(app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]<=0){
									app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]=0;
									if(non_death_chk(app,app.req_dam_tbl[lp][(0)])!=0){
										app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]=1;
									}
								}
								if(app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]>app.btl_chr_hp_max[(int)app.req_dam_tbl[lp][(0)]]){
									app.btl_chr_hp_write[(int)app.req_dam_tbl[lp][(0)]]=app.btl_chr_hp_max[(int)app.req_dam_tbl[lp][(0)]];
								}
							}
							// When the timer passes below 0, the slot is retired. The -1 timer
							// makes it inactive on the next pass, column 7 and the delay reset,
							// and its six btl_dam_moji entries are cleared. Column 0 keeps its
							// target.
							app.req_dam_tbl[lp][(3)]--;
							app.req_dam_tbl[lp][(7)]++;
							if(app.req_dam_tbl[lp][(3)]<(0)){
								app.req_dam_tbl[lp][(3)]=-1;
								app.req_dam_tbl[lp][(7)]=0;
								app.req_dam_tbl[lp][(4)]=0;
								for(i=0 ; i<6 ; i++){
									app.btl_dam_moji[lp][i][(0)]=-1;
									app.btl_dam_moji[lp][i][(1)]=-1;
									app.btl_dam_moji[lp][i][(2)]=0;
								}
							}
						}else{
							app.req_dam_tbl[lp][(4)]--;
						}
				
					}else{
						// A target whose HP is 0 ends its slot at once without drawing, and column
						// 6 is reset as well.
						app.req_dam_tbl[lp][(3)]=-1;
						app.req_dam_tbl[lp][(6)]=-1;
						app.req_dam_tbl[lp][(4)]=0;
					}
				}
			}
		}
		/// <summary>
		/// This acts only on enemy slots with the SYS_KEY_BUTTON_ON bit in monster_dat_tbl column
		/// KEY_DIR_7, btl_emy_no from 269 to 274 and btl_chr_agl at 0. kibako_open_chr_flg stops a
		/// repeat, so takara_num drops once per enemy. btl_chr_agl takes takara_spd and
		/// takara_op_ani_wait is set to KEY_DIR_16.
		/// </summary>
		private void hako_break_chk(gameSystem.GameLib app,int idx)
		{
			if(idx>=app.btl_ply_max){
				if((app.monster_dat_tbl[idx-app.btl_ply_max][KEY_DIR_7]&SYS_KEY_BUTTON_ON)!=0){
					if(!app.kibako_open_chr_flg[idx-app.btl_ply_max]){
						if(app.btl_emy_no[idx-app.btl_ply_max]>=269&&app.btl_emy_no[idx-app.btl_ply_max]<275){
							if(app.btl_chr_agl[idx]==0){
								btl_obj_animation_req(KEY_DIR_SC_DN+(idx-app.btl_ply_max),emy_anime_name_tbl[2],0.0f,(0));
								app.btl_chr_agl[idx]=app.takara_spd[idx-app.btl_ply_max];
								app.takara_num--;
								app.takara_op_ani_wait=KEY_DIR_16;
								app.kibako_open_chr_flg[idx-app.btl_ply_max]=true;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Mode 0 checks effect 5 (returns 1), mode 1 checks effect 4 (returns 2) and mode 2 checks
		/// effect 6 (returns 3); no match returns 0. Mode -1 checks all three in that order and the
		/// last match wins, so effects 5 and 6 together give 3.
		/// </summary>
		private int atk_hani_chg_soubi_chk(gameSystem.GameLib app,int idx,int mode)
		{
			int flg=0;
			if(mode==-1||mode==(0)){
				if(soubi_kouka_chk(app,idx,5)!=0){
					flg=1;
				}
			}
			if(mode==-1||mode==(1)){
				if(soubi_kouka_chk(app,idx,4)!=0){
					flg=2;
				}
			}
			if(mode==-1||mode==(2)){
				if(soubi_kouka_chk(app,idx,6)!=0){
					flg=3;
				}
			}
			return flg;
		}
}
