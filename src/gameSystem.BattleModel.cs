public partial class gameSystem {
/// <summary>
/// Starts the chart popup for table row chk_no when the script flag named in column 0 equals the
/// value in column 1, and returns 1 in that case, otherwise 0. The flag is then set to 1, so the
/// row matches again only if its expected value is 1. The current phase is parked in kepp_btl_pha
/// so btl_chart_draw can restore it on close, and the image from column 2 goes into slot
/// KEY_DIR_16, which btl_chart_draw draws and later deletes.
/// </summary>
private int btl_chart_draw_chk ( gameSystem.GameLib app, int chk_no ) {
int same_chart ;
same_chart = 0 ;
if ( app.scr_flg [ chart_chk_tbl [ chk_no] [0]] == chart_chk_tbl [ chk_no] [1]) {
{
app.soft_label[0] = string.Empty;
app.c_menu_return[0] = 0;
app.kepp_btl_pha = app.btl_pha;
app.btl_pha = KEY_DIR_24;
// Five frames of zoom-in; btl_chart_draw counts this down to 0.
app.btl_chart_draw_cnt = 5;
app.scr_flg [ chart_chk_tbl [ chk_no] [0]] = 1;
image_ptn_set_name_png ( app , "set1" , KEY_DIR_16 , null , -1 , chart_chk_tbl [ chk_no] [2] , KEY_ALL_WORK_IDX );
same_chart = 1;
}
 }
return same_chart;
 }
/// <summary>
/// Draws the chart image that btl_chart_draw_chk loaded into slot KEY_DIR_16, growing it while
/// btl_chart_draw_cnt counts down and then waiting for a close input.
/// </summary>
private void btl_chart_draw ( gameSystem.GameLib app ) {
int tex_move;
int tex_tate;
int stride;
// Scale percent: with the counter at 5 it is 100 - 5*KEY_DIR_6, rising by KEY_DIR_6 per frame
// until it is 100 when the counter reaches 0.
stride = 100- KEY_DIR_6 * app.btl_chart_draw_cnt;
tex_move = SYS_KEY_BUTTON_MOVE_END* stride/ 100;
tex_tate = SYS_KEY_BUTTON_OFF* stride/ 100;
// Subtracting half the scaled width and height keeps the image centred on (480, 320) at every
// scale.
SprReq ( shared_data.all_img [ KEY_DIR_16], 480- tex_move/ 2, 320- tex_tate/ 2, - 1, - 1, - 1, - 1, 0, 0, stride, stride, 0, - 1, 0);
// The counter is decremented after drawing, so the close prompt and input check below only start
// on the frame after it reaches 0.
if ( app.btl_chart_draw_cnt != 0) {
{
app.btl_chart_draw_cnt --;
}
 }
 else {
{
sys_key_req ( 14, - screen_ofx, - screen_ofy, screen_width, screen_height, 1, 2);
// The prompt sits near the lower right corner of the scaled image and bobs by (sysTim/4)%5, a 0 to
// 4 pixel offset that changes every fourth tick.
draw_ptn ( app , 281, 480+ tex_move/ 2- 88, 320+ tex_tate/ 2- 70+ (app.sysTim)/ 4% 5);
// On a matching trigger the soft key state, the image slot and the saved phase are all put back,
// closing the popup.
if ( ( app.joyTrg& 17408L)!= 0L) {
{
app.sftKeyChg = app.sftKeyNum;
app.sftKeyNum = 0;
image_delete ( app , KEY_DIR_16);
app.btl_pha = app.kepp_btl_pha;
app.not_flip_cnt = 1;
snd_req_sub ( app , KEY_DIR_8, 1);
}
 }
}
 }
 }
/// <summary>
/// Recounts the battle roster and returns 1 when the living enemy count or the flagged count in
/// takara_num changed, otherwise 0. emy_revive_max ends up holding the dead count of every
/// character, players included, since its loop starts at 0. tmp_mst_max counts living enemies, and
/// tmp_attack counts living enemies whose data has the SYS_KEY_BUTTON_ON bit.
/// </summary>
private int emy_zenmetu_chk ( gameSystem.GameLib app ) {
int chg_flg;
chg_flg = 0;
int i;
short tmp_mst_max;
short emy_revive_max;
short tmp_attack;
short tmp_takara_num;
// All four counters start at zero through the chained assignments.
tmp_takara_num = (short)( 0);
tmp_attack = tmp_takara_num;
emy_revive_max = tmp_attack;
tmp_mst_max = emy_revive_max;
i = 0;
while ( i<app.btl_chr_max) {
{
if ( app.btl_chr_hp[i]<= 0)
emy_revive_max ++;
 }
i ++;
}
i = app.btl_ply_max;
while ( i<app.btl_chr_max) {
{
if ( app.btl_chr_hp[i]> 0) {
{
tmp_mst_max ++;
if ( ( app.monster_dat_tbl [ i- app.btl_ply_max][KEY_DIR_7]&SYS_KEY_BUTTON_ON)!= 0) {
// && binds tighter than ||, so this counts any flagged enemy whose number is below 269 or at least
// 275, and one numbered 269 to 274 only when its btl_chr_agl is 0.
if ( app.btl_emy_no[i-app.btl_ply_max]<269||app.btl_emy_no[i-app.btl_ply_max]>= 275||(app.btl_emy_no[i-app.btl_ply_max]>= 269&&app.btl_emy_no[i-app.btl_ply_max]< 275)&&app.btl_chr_agl[i]== 0) {
{
tmp_attack ++;
}
 }
}
 }
}
 }
i ++;
}
if ( app.btl_mst_max!=tmp_mst_max) {
{
app.btl_mst_max = tmp_mst_max;
// btl_chr_death is refreshed only when the living count changed.
if ( app.btl_chr_death!=emy_revive_max) {
{
app.btl_chr_death = emy_revive_max;
}
 }
chg_flg = 1;
}
 }
if ( app.takara_num!=tmp_attack) {
{
app.takara_num = (sbyte)( tmp_attack);
chg_flg = 1;
}
 }
// No change is reported when every living enemy is counted in takara_num. For example, 2 living
// and both flagged gives 2 - 2 = 0 and a result of 0, while 3 living with 1 flagged after a change
// gives 1.
if ( chg_flg!= 0&&app.btl_mst_max- app.takara_num<= 0)
chg_flg = 0;
return chg_flg;
 }
/// <summary>
/// Finds a character index from area slots. idx_mode 0 scans areas 0 to 3, and any other value
/// scans areas 4 to KEY_DIR_4 - 1. Returns -1 when no slot qualifies.
/// </summary>
private int get_fast_chr_idx ( gameSystem.GameLib app, int idx_mode, int chk_mode ) {
int i;
int thin_num;
int max_num;
int c_idx;
c_idx = - 1;
thin_num = 0;
max_num = 4;
if ( idx_mode!= 0) {
{
thin_num = 4;
max_num = KEY_DIR_4;
}
 }
// chk_mode 0 takes the first occupied area from the low end with no further test.
if ( chk_mode== 0) {
for ( i = thin_num;
i<max_num; i ++) {
{
c_idx = area_chr_idx_get ( app , i);
if ( c_idx!= - 1)
break;
}
 }
 }
 else {
// Other modes scan from the high end and drop candidates that fail the command and skill checks
// below; when btl_com_dat is 3, any occupied area is accepted.
for ( i = max_num- 1;
i>= thin_num; i --) {
{
c_idx = area_chr_idx_get ( app , i);
if ( c_idx!= - 1&&app.btl_com_dat!= 3) {
{
// Command 1 or skill type 5 needs btl_atk_chk to pass. Otherwise, skill types 4 and 6 only accept
// a character of size 2 or one at position 0.
if ( app.btl_com_dat== 1||skill_data_tbl [ app.skillIdxSta] [3]== 5) {
if ( btl_atk_chk ( app , c_idx)== 0)
c_idx = - 1;
 }
 else {
if ( app.btl_com_dat!= 1&&app.btl_chr_size[c_idx]!= 2&&(skill_data_tbl[app.skillIdxSta][3]== 4||skill_data_tbl[app.skillIdxSta][3]== 6)&&app.btl_chr_pos[c_idx]!= 0)
c_idx = - 1;
 }
}
 }
if ( c_idx!= - 1)
break;
}
 }
 }
return c_idx;
 }
private int btl_default_cam_type_get ( gameSystem.GameLib app, int mode ) {
// mode is ignored; the result is always 0.
return 0;
 }
/// <summary>
/// Frees battle models and textures. In battle, unless non_tex_load_flg is set, it unloads enemy
/// textures (tex_tbl 108 to 123), destroys enemy objects and, without shadows, slots KEY_DIR_22 to
/// KEY_DIR_27. It then sets btl_release_tex_flg so btl_fbx_tex_reset rebuilds them; with
/// non_tex_load_flg set, nothing is freed and no flag changes. Outside battle it destroys the party
/// models counted by sys_save[KEY_DIR_29] instead.
/// </summary>
public void btl_fbx_tex_release ( gameSystem.GameLib app ) {
int i;
if ( GSYS.game_btl_flg) {
{
if ( ! app.non_tex_load_flg) {
{
for ( i = 108;
i<= 113; i ++) {
{
if ( tex_tbl [ i] != null) {
{
UnityEngine.Resources.UnloadAsset ( tex_tbl [ i]);
tex_tbl[i] = null;
}
 }
}
 }
// Each enemy slot drops its gobj3d_tbl entry, destroys its cobj_data_obj object and clears its
// model and motion names.
for ( i = KEY_DIR_SC_DN;
i<= KEY_DIR_4; i ++) {
{
if ( GSYS.gobj3d_tbl [ i] != null) {
{
GSYS.gobj3d_tbl[i] = null;
}
 }
if ( GSYS.cobj_data_obj [ i] != null) {
{
UnityEngine.Object.Destroy ( GSYS.cobj_data_obj [ i]);
GSYS.cobj_data_obj[i] = null;
}
 }
GSYS.keep_read_fbx_name[i] = "\0";
GSYS.cobj_ply_motion_name[i] = string.Empty;
}
 }
for ( i = 114;
i< 124; i ++) {
{
if ( tex_tbl [ i] != null) {
{
UnityEngine.Resources.UnloadAsset ( tex_tbl [ i]);
tex_tbl[i] = null;
}
 }
}
 }
if ( ! app.shadow_use_flg) {
{
for ( i = KEY_DIR_22;
i<= KEY_DIR_27; i ++) {
{
if ( GSYS.gobj3d_tbl [ i] != null) {
{
GSYS.gobj3d_tbl[i] = null;
}
 }
if ( GSYS.cobj_data_obj [ i] != null) {
{
UnityEngine.Object.Destroy ( GSYS.cobj_data_obj [ i]);
GSYS.cobj_data_obj[i] = null;
}
 }
GSYS.keep_read_fbx_name[i] = "\0";
}
 }
}
 }
}
 }
keep_read_tex_name_reset ( );
GSYS.btl_release_tex_flg = true;
GSYS.btl_release_tex_flg2 = false;
GSYS.emy_tex_png_flg = false;
// Unloading unused assets and then collecting twice, with pending finalizers run in between, lets
// objects released by finalizers in the first pass be reclaimed in the second.
UnityEngine.Resources.UnloadUnusedAssets ( );
System.GC.Collect ( );
System.GC.WaitForPendingFinalizers ( );
System.GC.Collect ( );
}
 }
 else {
{
// Party member slots 0 to sys_save[KEY_DIR_29]-1, plus their shadow name entries at KEY_DIR_14+i
// when shadows are off.
for ( i = 0;
i<app.sys_save[KEY_DIR_29]; i ++) {
{
if ( GSYS.gobj3d_tbl [ 0+ i] != null) {
{
btl_animation_gobj_clear ( i);
GSYS.gobj3d_tbl[0+i] = null;
}
 }
if ( GSYS.cobj_data_obj [ 0+ i] != null) {
{
UnityEngine.Object.Destroy ( GSYS.cobj_data_obj [ 0+ i]);
GSYS.cobj_data_obj[0+i] = null;
}
 }
GSYS.keep_read_fbx_name[0+i] = "\0";
GSYS.cobj_ply_motion_name[0+i] = string.Empty;
if ( ! app.shadow_use_flg) {
{
GSYS.keep_read_fbx_name[KEY_DIR_14+i] = "\0";
}
 }
}
 }
image_delete ( app , KEY_DIR_18);
UnityEngine.Resources.UnloadUnusedAssets ( );
System.GC.Collect ( );
System.GC.WaitForPendingFinalizers ( );
System.GC.Collect ( );
}
 }
 }
/// <summary>
/// Rebuilds what btl_fbx_tex_release freed. With btl_release_tex_flg set, it reloads the party
/// through btl_chr_fbx_road mode 1, rebuilds each enemy from its stored area, colour, scale and
/// facing, restores the field texture and clears the flag. Otherwise it reloads each party model
/// and, without shadows, its shadow.
/// </summary>
public void btl_fbx_tex_reset ( gameSystem.GameLib app ) {
int i;
if ( GSYS.btl_release_tex_flg) {
{
System.GC.Collect ( );
System.GC.WaitForPendingFinalizers ( );
System.GC.Collect ( );
btl_chr_fbx_road ( app , 1);
for ( i = 0;
i<app.btl_ply_max; i ++) {
{
g3d_col_set_chr ( app , i, app.btl_chr_col[i,0], app.btl_chr_col[i,1], app.btl_chr_col[i,2], app.btl_chr_alpha_now[i], 0);
}
 }
for ( i = app.btl_ply_max;
i<app.btl_chr_max; i ++) {
{
btl_emy_model_set ( app , i, app.btl_chr_area[i], app.monster_dat_tbl[i-app.btl_ply_max][KEY_DIR_7]);
// Enemies with bit 0x4000 set resume on animation 2, with emy_anime_name_tbl[0] passed to
// obj_ani_end_set and their type recorded as 2.
if ( ( app.monster_dat_tbl [ i- app.btl_ply_max][KEY_DIR_7]&0x4000)!= 0) {
{
btl_obj_animation_req ( KEY_DIR_SC_DN+ i- app.btl_ply_max, emy_anime_name_tbl[2], 0f, 0);
obj_ani_end_set ( app , KEY_DIR_SC_DN+ i- app.btl_ply_max, emy_anime_name_tbl[0]);
cobj_ani_type[KEY_DIR_SC_DN+i-app.btl_ply_max] = 2;
}
 }
// emy_pos_get takes the area minus 4, and btl_chr_pos_ofsz is added to the z component.
M_postTranslate2 ( KEY_DIR_SC_DN+ i- app.btl_ply_max, emy_pos_get ( app , i, app.btl_chr_area[i]- 4, 0), emy_pos_get ( app , i, app.btl_chr_area[i]- 4, 1), emy_pos_get ( app , i, app.btl_chr_area[i]- 4, 2)+ app.btl_chr_pos_ofsz[i]);
// A nonzero btl_chr_vector mirrors the model by negating its x scale.
if ( app.btl_chr_vector[i]== 0) {
{
M_postScale ( KEY_DIR_SC_DN+ i- app.btl_ply_max, app.btl_chr_scale[i,0], app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
}
 }
 else {
{
M_postScale ( KEY_DIR_SC_DN+ i- app.btl_ply_max, app.btl_chr_scale[i,0]* (- 1f), app.btl_chr_scale[i,1], app.btl_chr_scale[i,2]);
}
 }
g3d_col_set_chr ( app , i, app.btl_chr_col[i,0], app.btl_chr_col[i,1], app.btl_chr_col[i,2], app.btl_chr_alpha_now[i], 0);
}
 }
btl_map_png_set ( app , app.keep_btl_field);
btl_alpha_pos_rreset ( app );
GSYS.btl_release_tex_flg = false;
}
 }
 else {
{
for ( i = 0;
i<app.sys_save[KEY_DIR_29]; i ++) {
{
GSYS.fbx_data_read ( 0+ i, "cha/cha0"+ i);
btl_animation_gobj_set ( i);
if ( ! app.shadow_use_flg) {
{
GSYS.fbx_data_read ( KEY_DIR_14+ i, "cha/S");
GSYS.obj_parent_set ( 0+ i, KEY_DIR_14+ i, "shadow");
}
 }
}
 }
}
 }
 }
/// <summary>
/// Sets up the party slots in scr_hensu[269..274], skipping entries of -1; the slot's value is the
/// character number and its object slot. mode 0 is a full setup: on a first attempt the model is
/// loaded, then placed, tinted and layered; slots 4 and 5 are passed to g3d_del_req, and slots 0 to
/// 3 start their motion. Any other mode only reapplies the stored colour and alpha and resumes the
/// recorded motion, as btl_fbx_tex_reset uses it.
/// </summary>
private void btl_chr_fbx_road ( gameSystem.GameLib app, int mode ) {
{
int i;
i = 0;
while ( i< 6) {
{
if ( app.scr_hensu [ 269+ i] != - 1) {
{
short chara_0;
int x;
int chr_no;
chara_0 = app.scr_hensu[269+i];
chr_no = chara_0;
// On a retry the model is not loaded again; only its rotation is reset, in either mode.
if ( app.btl_retry_flg== 0) {
if ( mode== 0) {
GSYS.fbx_data_read ( 0+ chr_no, "cha/cha0"+ chr_no);
btl_animation_gobj_set ( chr_no);
}
 }
 else {
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].transform.rotation = new UnityEngine.Quaternion ( 0f, 0f, 0f, 0f);
}
 }
}
if ( mode== 0) {
// Slots 0 to 3 get -0.5 times their btl_chr_pos as x; for example, pos 2 gives -1.
if ( i< 4) {
{
btl_chr_pos_reset ( app , i, 0, app.btl_chr_pos[i]* 0.5f* (- 1f), 1.5f, 1.5f, 1.5f);
}
 }
 else {
{
btl_chr_pos_reset ( app , i, 0, 0, 1.5f, 1.5f, 1.5f);
}
 }
}
if ( mode== 0) {
g3d_col_set_chr ( app , i, 1, 1, 1, 1, 6);
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].animation.playAutomatically = false;
for ( x = 0;
x<KEY_DIR_8; x ++) {
{
// The layer table is indexed by x alone, as in the other loaders.
GSYS.cobj_data_obj[0+chr_no].animation[anime_name_tbl[x]].layer = (int)( anime_layer_tbl[x]);
}
 }
}
 }
if ( i>= 4) {
{
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
g3d_del_req ( GSYS.cobj_data_obj [ 0+ chr_no]);
GSYS.cobj_data_obj[0+chr_no].animation.cullingType = UnityEngine.AnimationCullingType.BasedOnRenderers;
}
 }
}
 }
 else {
{
app.btl_chr_alpha_now[i] = 1f;
// On a retry the motion chosen by motion_chg_chk is also played on the object at once, and clip 8
// is stopped.
if ( app.btl_retry_flg!= 0) {
{
btl_animation_req ( chr_no, motion_chg_chk ( app , i, 0), 0, 3);
cobj_ani_type[0+chr_no] = (byte)( motion_chg_chk ( app , i, 0));
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].animation.Play ( anime_name_tbl[motion_chg_chk(app,i,0)]);
GSYS.cobj_data_obj[0+chr_no].animation.Stop ( anime_name_tbl[8]);
}
 }
}
 }
 else {
{
btl_animation_req ( chr_no, motion_chg_chk ( app , i, 0), 0, 3);
}
 }
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
}
 }
}
 }
 }
 else {
{
g3d_col_set_chr ( app , i, app.btl_chr_col[i,0], app.btl_chr_col[i,1], app.btl_chr_col[i,2], app.btl_chr_alpha_now[i], 2);
btl_animation_req ( chr_no, cobj_ani_type[0+chr_no], 0, 3);
}
 }
}
 }
}
i ++;
}
 }
 }
/// <summary>
/// Single-slot version of btl_chr_fbx_road for slot idx. read_mode 0 only loads the model and,
/// without shadows, the shadow parented under "shadow"; 1 skips loading and only does the setup;
/// any other value does both. Character 2 also loads the extra models of btl_rupi_fbx_road.
/// res_unload_req_flg is set on every call, even for an empty slot.
/// </summary>
private void btl_chr_fbx_road_idx ( gameSystem.GameLib app, int mode, int idx, int read_mode ) {
int k;
k = idx;
{
if ( app.scr_hensu [ 269+ k] != - 1) {
{
short chara_0;
int x;
int chr_no;
chara_0 = app.scr_hensu[269+k];
chr_no = chara_0;
if ( app.btl_retry_flg== 0) {
if ( read_mode!= 1) {
if ( mode== 0) {
GSYS.fbx_data_read ( 0+ chr_no, "cha/cha0"+ chr_no);
}
btl_animation_gobj_set ( chr_no);
if ( ! app.shadow_use_flg) {
if ( mode== 0) {
GSYS.fbx_data_read ( KEY_DIR_14+ chr_no, "cha/S");
}
if ( mode== 0) {
GSYS.obj_parent_set ( 0+ chr_no, KEY_DIR_14+ chr_no, "shadow");
}
 }
 }
 else {
btl_animation_gobj_set ( chr_no);
}
}
 else {
btl_animation_req ( chr_no, motion_chg_chk ( app , k, 0), 0, 3);
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].transform.rotation = new UnityEngine.Quaternion ( 0f, 0f, 0f, 0f);
}
 }
}
if ( chr_no== 2) {
btl_rupi_fbx_road ( app , k);
}
if ( read_mode!= 0) {
if ( mode== 0) {
if ( k< 4) {
{
btl_chr_pos_reset ( app , k, 0, app.btl_chr_pos[k]* 0.5f* (- 1f), 1.5f, 1.5f, 1.5f);
}
 }
 else {
{
btl_chr_pos_reset ( app , k, 0, 0, 1.5f, 1.5f, 1.5f);
}
 }
g3d_col_set_chr ( app , k, 1, 1, 1, 1, 6);
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].animation.playAutomatically = false;
for ( x = 0;
x<KEY_DIR_8; x ++) {
{
GSYS.cobj_data_obj[0+chr_no].animation[anime_name_tbl[x]].layer = (int)( anime_layer_tbl[x]);
}
 }
}
 }
if ( k>= 4) {
{
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
g3d_del_req ( GSYS.cobj_data_obj [ 0+ chr_no]);
GSYS.cobj_data_obj[0+chr_no].animation.cullingType = UnityEngine.AnimationCullingType.BasedOnRenderers;
}
 }
}
 }
 else {
{
app.btl_chr_alpha_now[k] = 1f;
if ( app.btl_retry_flg!= 0) {
{
cobj_ani_type[0+chr_no] = (byte)( motion_chg_chk ( app , k, 0));
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
GSYS.cobj_data_obj[0+chr_no].animation.Play ( anime_name_tbl[motion_chg_chk(app,k,0)]);
GSYS.cobj_data_obj[0+chr_no].animation.Stop ( anime_name_tbl[8]);
}
 }
}
 }
 else {
{
btl_animation_req ( chr_no, motion_chg_chk ( app , k, 0), 0, 3);
}
 }
if ( GSYS.cobj_data_obj [ 0+ chr_no] != null) {
{
int chk;
int i;
// Shadows are turned off on every renderer of slots 0 to 3, whether or not shadow_use_flg is set.
GSYS.cobj_data_obj[0+chr_no].animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
UnityEngine.Renderer[] renderer = GSYS.cobj_data_obj [ 0+ chr_no].GetComponentsInChildren<UnityEngine.Renderer> ( );
for ( chk = renderer.Length, i = 0;
i<chk; i ++) {
{
renderer[i].castShadows = false;
renderer[i].receiveShadows = false;
}
}
}
 }
}
 }
 }
 else {
{
g3d_col_set_chr ( app , k, app.btl_chr_col[k,0], app.btl_chr_col[k,1], app.btl_chr_col[k,2], app.btl_chr_alpha_now[k], 2);
btl_animation_req ( chr_no, motion_chg_chk ( app , k, 0), 0, 3);
}
 }
}
 }
}
 }
GSYS.res_unload_req_flg = 1;
 }
/// <summary>
/// Loads characters 0, 1, 3 and 4 into object slots 8 + number, with shadows at KEY_DIR_28 +
/// number, skipping 2. All are placed at the position of party slot c_idx and tinted with the
/// ambient colour of keep_btl_field. Each is started on animation 0 and then deactivated.
/// </summary>
private void btl_rupi_fbx_road ( gameSystem.GameLib app, int c_idx ) {
int i;
{
int ch0;
for ( ch0 = 0;
ch0< 5; ch0 ++) {
{
int chr_no;
// i only serves later as the renderer loop counter; the outer loop runs on ch0.
i = chr_no = ch0;
if ( chr_no!= 2) {
{
if ( app.btl_retry_flg== 0) {
{
GSYS.fbx_data_read ( 8+ chr_no, "cha/cha0"+ chr_no);
btl_animation_gobj_set2 ( chr_no+ 8, chr_no);
if ( ! app.shadow_use_flg) {
{
GSYS.fbx_data_read ( KEY_DIR_28+ chr_no, "cha/S");
GSYS.obj_parent_set ( 8+ chr_no, KEY_DIR_28+ chr_no, "shadow");
}
 }
}
 }
 else {
{
btl_obj_animation_req ( 8+ chr_no, anime_name_tbl[0], 0, 3);
if ( GSYS.cobj_data_obj [ 8+ chr_no] != null) {
{
GSYS.cobj_data_obj[8+chr_no].transform.rotation = new UnityEngine.Quaternion ( 0f, 0f, 0f, 0f);
}
 }
}
 }
M_postTranslate2 ( 8+ chr_no, app.btl_chr_pos_dat[c_idx,0]+ app.btl_chr_pos[c_idx]* 0.5f* (- 1f), app.btl_chr_pos_dat[c_idx,1], app.btl_chr_pos_dat[c_idx,2]);
g3d_col_set ( 8+ chr_no, new UnityEngine.Color ( btl_chr_amb_light_col_tbl[(int)(app.keep_btl_field)][0], btl_chr_amb_light_col_tbl[(int)(app.keep_btl_field)][1], btl_chr_amb_light_col_tbl[(int)(app.keep_btl_field)][2], btl_chr_amb_light_col_tbl[(int)(app.keep_btl_field)][3]));
if ( GSYS.cobj_data_obj [ 8+ chr_no] != null) {
{
int x;
GSYS.cobj_data_obj[8+chr_no].animation.playAutomatically = false;
for ( x = 0;
x<KEY_DIR_8; x ++) {
{
GSYS.cobj_data_obj[8+chr_no].animation[anime_name_tbl[x]].layer = (int)( anime_layer_tbl[x]);
}
 }
}
 }
if ( app.btl_retry_flg!= 0) {
{
if ( GSYS.cobj_data_obj [ 8+ chr_no] != null) {
{
GSYS.cobj_data_obj[8+chr_no].animation.Play ( anime_name_tbl[0]);
GSYS.cobj_data_obj[8+chr_no].animation.Stop ( anime_name_tbl[8]);
}
 }
}
 }
 else {
{
btl_obj_animation_req ( 8+ chr_no, anime_name_tbl[0], 0, 3);
}
 }
if ( GSYS.cobj_data_obj [ 8+ chr_no] != null) {
{
int chk;
GSYS.cobj_data_obj[8+chr_no].animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
UnityEngine.Renderer[] renderer = GSYS.cobj_data_obj [ 8+ chr_no].GetComponentsInChildren<UnityEngine.Renderer> ( );
for ( chk = renderer.Length, i = 0;
i<chk; i ++) {
{
renderer[i].castShadows = false;
renderer[i].receiveShadows = false;
}
}
GSYS.cobj_data_obj[8+chr_no].SetActive ( false);
}
 }
}
 }
}
 }
}
GSYS.res_unload_req_flg = 1;
 }
/// <summary>
/// Loads an enemy model into slot KEY_DIR_SC_DN + no. An img_no below KEY_DIR_16 is a regular
/// monster: model "mon/monNN" and texture "mon/monNNp&lt;col&gt;" into tex_tbl[108 + no]; for
/// example, img_no 7 with col 2 gives "mon/mon07" and "mon/mon07p2". Higher numbers load
/// "mon/bossNN" from img_no - KEY_DIR_16, with no separate texture. pos -1 skips the model and only
/// redoes the texture.
/// </summary>
private void btl_mon_fbx_road ( gameSystem.GameLib app, int img_no, int col, int no, int pos ) {
int i;
int read_flg;
read_flg = 0;
// read_flg is 1 for texture-only calls or when btl_release_tex_flg2 is set; it is passed through
// to makeTexture_png_sub.
if ( pos== - 1|| GSYS.btl_release_tex_flg2)
read_flg = 1;
if ( img_no< KEY_DIR_16) {
{
if ( pos!= - 1)
GSYS.fbx_data_read ( KEY_DIR_SC_DN+ no, "mon/mon"+ string.Format ( "{0:D2}" , img_no));
// Image KEY_DIR_14 reuses the texture of the image numbered one below it.
if ( img_no== KEY_DIR_14)
makeTexture_png_sub ( KEY_DIR_SC_DN+ no, 108+ no, "mon/mon"+ string.Format ( "{0:D2}" , img_no- 1)+ "p"+ col, 0, 1, read_flg);
 else
makeTexture_png_sub ( KEY_DIR_SC_DN+ no, 108+ no, "mon/mon"+ string.Format ( "{0:D2}" , img_no)+ "p"+ col, 0, 1, read_flg);
}
 }
 else {
{
if ( pos!= - 1)
GSYS.fbx_data_read ( KEY_DIR_SC_DN+ no, "mon/boss"+ string.Format ( "{0:D2}" , img_no- KEY_DIR_16));
}
 }
// A placed enemy is passed srnd % KEY_DIR_16 for its animation, then gets translation from
// emy_pos_get components 0 to 2, rotation from 3 to 5 and its stored scale.
if ( pos>= 0) {
{
M_animate2_sub ( KEY_DIR_SC_DN+ no, srnd ( app )% KEY_DIR_16, true);
cobj_ani_type[KEY_DIR_SC_DN+no] = 0;
M_postTranslate2 ( KEY_DIR_SC_DN+ no, emy_pos_get ( app , no+ app.btl_ply_max, pos, 0), emy_pos_get ( app , no+ app.btl_ply_max, pos, 1), emy_pos_get ( app , no+ app.btl_ply_max, pos, 2));
M_postRotate2 ( KEY_DIR_SC_DN+ no, emy_pos_get ( app , no+ app.btl_ply_max, pos, 3), emy_pos_get ( app , no+ app.btl_ply_max, pos, 4), emy_pos_get ( app , no+ app.btl_ply_max, pos, 5));
M_postScale ( KEY_DIR_SC_DN+ no, app.btl_chr_scale[no+app.btl_ply_max,0], app.btl_chr_scale[no+app.btl_ply_max,1], app.btl_chr_scale[no+app.btl_ply_max,2]);
if ( GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ no] != null) {
{
int chk;
GSYS.cobj_data_obj[KEY_DIR_SC_DN+no].animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
UnityEngine.Renderer[] renderer = GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ no].GetComponentsInChildren<UnityEngine.Renderer> ( );
for ( chk = renderer.Length, i = 0;
i<chk; i ++) {
{
renderer[i].castShadows = false;
renderer[i].receiveShadows = false;
}
}
}
 }
}
 }
 }
private void obj_size_set ( gameSystem.GameLib app ) {
}
/// <summary>
/// Returns eani_idx unchanged, so the index passed in is used directly in emy_anime_name_tbl.
/// </summary>
private int btl_emy_ani_idx_chk ( gameSystem.GameLib app, int eidx, int eani_idx ) {
int ani_type;
ani_type = eani_idx;
return ani_type;
 }
/// <summary>
/// Per-frame idle control for enemy emy_idx. Unflagged enemies loop clip 0 and flagged ones clip 2.
/// When that clip is current and has reached its end, it is rewound; unless the variant (1 or 3) is
/// playing, a roll of srnd % 100 below KEY_DIR_1 requests that variant.
/// </summary>
private void btl_emy_ani_ctrl ( gameSystem.GameLib app, int emy_idx, int type ) {
if ( GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ emy_idx] != null) {
{
UnityEngine.AnimationState anim_st = GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ emy_idx].animation[emy_anime_name_tbl[btl_emy_ani_idx_chk(app,emy_idx+app.btl_ply_max,0)]];
// monster_dat_tbl is indexed by the enemy index here, while the helper calls take emy_idx +
// btl_ply_max.
if ( cobj_ani_type[KEY_DIR_SC_DN+emy_idx]== btl_emy_ani_idx_chk ( app , emy_idx+ app.btl_ply_max, 0)&&anim_st.time>=anim_st.length&&(app.monster_dat_tbl[emy_idx][KEY_DIR_7]&SYS_KEY_BUTTON_ON)== 0) {
{
anim_st.time = 0;
if ( GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ emy_idx].animation.IsPlaying ( emy_anime_name_tbl[btl_emy_ani_idx_chk(app,emy_idx+app.btl_ply_max,1)])== false) {
if ( srnd ( app )% 100< KEY_DIR_1) {
{
btl_emy_animation_req ( emy_idx, btl_emy_ani_idx_chk ( app , emy_idx+ app.btl_ply_max, 1), 0.1f, 1);
}
}
}
}
 }
 else {
if ( ( app.monster_dat_tbl [ emy_idx] [KEY_DIR_7]&SYS_KEY_BUTTON_ON)!= 0) {
{
anim_st = GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ emy_idx].animation[emy_anime_name_tbl[btl_emy_ani_idx_chk(app,emy_idx+app.btl_ply_max,2)]];
if ( cobj_ani_type[KEY_DIR_SC_DN+emy_idx]== btl_emy_ani_idx_chk ( app , emy_idx+ app.btl_ply_max, 2)&&anim_st.time>=anim_st.length) {
{
anim_st.time = 0;
if ( GSYS.cobj_data_obj [ KEY_DIR_SC_DN+ emy_idx].animation.IsPlaying ( emy_anime_name_tbl[btl_emy_ani_idx_chk(app,emy_idx+app.btl_ply_max,3)])== false) {
if ( srnd ( app )% 100< KEY_DIR_1) {
{
btl_emy_animation_req ( emy_idx, btl_emy_ani_idx_chk ( app , emy_idx+ app.btl_ply_max, 3), 0.1f, 1);
}
}
}
}
}
 }
}
}
}
 }
 }
private void btl_chr_obj_layer_reset ( ) {
int i;
for ( i = 0;
i< 4; i ++) {
{
if ( GSYS.cobj_data_obj [ 0+ i] != null) {
{
g3d_del_req ( GSYS.cobj_data_obj [ 0+ i]);
}
 }
}
 }
 }
/// <summary>
/// Returns the current time of clip ani_name, or 0 when the slot is empty, so an unloaded object
/// reads like a clip at its start.
/// </summary>
private float obj_ani_time_get ( int obj_idx, string ani_name ) {
if ( GSYS.cobj_data_obj [ obj_idx] != null) {
{
UnityEngine.AnimationState anim_st = GSYS.cobj_data_obj [ obj_idx].animation[ani_name];
return anim_st.time;
}
 }
return 0;
 }
/// <summary>
/// Party counterpart of btl_emy_ani_ctrl. c_ani_name holds pairs, mode*2 being the looping clip and
/// mode*2+1 its variant; for example, mode 1 uses entries 2 and 3. The motion check uses the index
/// from btl_narabi_idx_get, and no variant starts while learning_msg_wait is nonzero.
/// </summary>
private void btl_chr_ani_ctrl ( gameSystem.GameLib app, int cha, int mode ) {
if ( GSYS.cobj_data_obj [ 0+ cha] != null) {
{
UnityEngine.AnimationState anim_st = GSYS.cobj_data_obj [ 0+ cha].animation[c_ani_name[mode*2]];
int ofs_idx;
ofs_idx = btl_narabi_idx_get ( app , cha);
if ( cobj_ani_type[0+cha]== motion_chg_chk ( app , ofs_idx, 0)&&anim_st.time>=anim_st.length) {
{
anim_st.time = 0;
if ( GSYS.cobj_data_obj [ 0+ cha].animation.IsPlaying ( c_ani_name[mode*2+1])== false) {
if ( srnd ( app )% 100< KEY_DIR_1&&app.learning_msg_wait== 0) {
{
btl_animation_req ( cha, motion_chg_chk ( app , ofs_idx, 1), 0, 0);
}
}
}
}
}
 }
}
 }
/// <summary>
/// Raises the hit flags once the attack clip anime_name_tbl[10] of party slot idx passes the times
/// in btl_atk_snd_req_tbl. Column 0 is the first hit, and column 1 is an optional second one
/// disabled by -1.
/// </summary>
private void btl_atk_snd_flg_set ( gameSystem.GameLib app, int idx ) {
int btl_chr;
float anime_speed;
anime_speed = 1f;
// In auto battle both thresholds are halved; for example, 0.6 becomes 0.3.
if ( app.btl_auto_flg)
anime_speed = 2.0f;
btl_chr = app.scr_hensu[269+idx];
float keep_atk_t;
keep_atk_t = obj_ani_time_get ( 0+ btl_chr, anime_name_tbl[10]);
// Each _chk flag latches, so its hit flag is raised at most once; this method never clears them.
if ( btl_atk_snd_req_tbl [ btl_chr , 1]!= - 1&&! app.atk_hit_draw_flg_chk2&&keep_atk_t>= btl_atk_snd_req_tbl[btl_chr,1]/ anime_speed) {
{
app.atk_hit_draw_flg_chk2 = app.atk_hit_draw_flg2 = true;
}
 }
if ( ! app.atk_hit_draw_flg_chk&&keep_atk_t>= btl_atk_snd_req_tbl[btl_chr,0]/ anime_speed) {
{
app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
}
 }
 }
/// <summary>
/// Adds num to the gauge of party slot idx, and indices from btl_ply_max up are ignored. Gains are
/// raised by the percentage soubi_kouka_chk returns for 58; losses are not.
/// </summary>
private void bpw_gauge_add ( gameSystem.GameLib app, int idx, int num ) {
if ( idx< app.btl_ply_max) {
{
int bp_work;
bp_work = app.scr_hensu[269+idx];
if ( num> 0) {
{
int keisyo;
keisyo = soubi_kouka_chk ( app , idx, 58);
// Integer maths truncates: num 20 with 50 gives 30, and num 7 with 15 gives 7 + 105/100 = 8.
if ( keisyo!= 0)
num = num+ num* keisyo/ 100;
}
 }
app.btl_chr_bp_write[idx] = app.btl_chr_bp_write[idx]+ num;
// The result is clamped between 0 and scr_hensu[792 + character number].
if ( app.btl_chr_bp_write[idx]> app.scr_hensu[792+bp_work])
app.btl_chr_bp_write[idx] = app.scr_hensu[792+bp_work];
 else if ( app.btl_chr_bp_write[idx]< 0)
app.btl_chr_bp_write[idx] = 0;
}
 }
}
}
