/*
 * Handles the map screen: tile and character collision queries, warp-point detection, the
 * per-frame script and character update, the player's walking, talking, vehicle and menu input,
 * and depth-sorted character drawing. run_scr is the frame entry point. It runs the script, then
 * either hands input to the menu, an effect or a shop, or lets gctrl_player_main drive
 * player_main, before moving every active character. Characters are found through chr_idx_search,
 * which talk_chk and the warp checks build on, and muki_pos_get turns a facing code into a
 * one-step coordinate offset. Flag bits 16 and 32 in gchr_flg take a slot out of updates and
 * searches, and set_hit_atr footprints follow each character from its old to its object position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public partial class gameSystem {
/// <summary>
/// Converts pixel coordinates to map cells using map_cel_size, steps chrDis pixels' worth of cells
/// in direction muki, and records that cell's pixel origin in hitX/hitY. It returns the low byte of
/// map_data, or 255 off the map. Example with a cell size of 60: x=130, y=70, muki=0, chrDis=60
/// gives cell (3,1), hitX=180, hitY=60.
/// </summary>
private int hit_chk2(GameLib app, short x, short y, sbyte muki, short chrDis)
{
x = muki_pos_get(app, 0, (short)(x / app.map_cel_size), muki, (short)(chrDis / app.map_cel_size));
y = muki_pos_get(app, 1, (short)(y / app.map_cel_size), muki, (short)(chrDis / app.map_cel_size));
app.hitX = (short)((int)x * app.map_cel_size);
app.hitY = (short)((int)y * app.map_cel_size);
if (x < 0 || x >= app.map_size_x || y < 0 || y >= app.map_size_y) {
return 255;
}
return app.map_data[x][y] & 255;
}
/// <summary>
/// Fixed 60-pixel variant whose bounds are twice map_size on each axis; it returns 256 off the map,
/// else the get_atr_data value for the cell's pixel origin, which talk_chk masks with 170.
/// </summary>
private int hit_chk(GameLib app, short x, short y, sbyte muki, short chrDis)
{
x = muki_pos_get(app, 0, (short)(x / 60), muki, (short)(chrDis / 60));
y = muki_pos_get(app, 1, (short)(y / 60), muki, (short)(chrDis / 60));
app.hitX = (short)((int)x * 60);
app.hitY = (short)((int)y * 60);
if (x < 0 || x >= app.map_size_x * 2 || y < 0 || y >= app.map_size_y * 2) {
return 256;
}
{
int atr = (int)get_atr_data(app, (int)x * 60, (int)y * 60);
return atr;
}
}
/// <summary>
/// The attribute that the facing checks read for the 60-pixel cell at pixel (x,y): 128 (a bit of
/// talk_chk's mask 170) while a live character other than the leader stands there, else 0. Reading
/// chosen: nothing else in the code writes such a layer, and without a bit here no faced character
/// (a block to push, a rock to lift) is ever found by the select key's check (talk_chk modes 1, 2).
/// </summary>
private short get_atr_data(GameLib app, int x, int y)
{
if (chr_idx_search(app, app.plyIdx, (short)x, (short)y, 1) != -1) {
return 128;
}
return 0;
}
/// <summary>
/// Returns 1 if any scanned cell's low byte equals ptn. Columns advance two cells at a time over
/// size_x*2 cells; rows advance one cell in mode 0 and two otherwise.
/// </summary>
private int map_ptn_chk(GameLib app, int x, int y, int size_x, int size_y, int ptn, int mode)
{
x /= (int)app.map_cel_size;
y /= (int)app.map_cel_size;
if (mode == 0) {
for (int a = 0; a < (int)size_x * 2; a += 2) {
for (int b = 0; b < (int)size_y * 2; b++) {
if ((app.map_data[(int)x + a][(int)y + b] & 255) == (int)ptn) {
return 1;
}
}
}
}
else {
for (int a = 0; a < (int)size_x * 2; a += 2) {
for (int b = 0; b < (int)size_y * 2; b += 2) {
if ((app.map_data[(int)x + a][(int)y + b] & 255) == (int)ptn) {
return 1;
}
}
}
}
return 0;
}
/// <summary>
/// Modes other than 0 and 3 probe the cell one 60-pixel step ahead in the facing direction. Modes
/// 0, 3 and 5 search unconditionally; other modes search only when the probed attribute has a bit
/// of mask 170 set. Modes 0 and 3 accept only character types 2, 9, 11 and 12, and every other mode
/// rejects exactly those types. The result is a character index or -1.
/// </summary>
private int talk_chk(GameLib app, short x, short y, sbyte muki, int mode)
{
return talk_chk(app, app.plyIdx, x, y, muki, mode);
}
private int talk_chk(GameLib app, int chr_idx, int x0, int y0, int muki0, int mode)
{
short x = (short)x0, y = (short)y0; sbyte muki = (sbyte)muki0;
if (mode != 0 && mode != 3) {
x = muki_pos_get(app, 0, x, muki, 60);
y = muki_pos_get(app, 1, y, muki, 60);
}
int st = hit_chk(app, x, y, 0, 0);
if (mode == 0 || mode == 3 || mode == 5 || (st & 170) != 0) {
int idx = chr_idx_search(app, chr_idx, x, y, mode);
if (idx != -1) {
if ((mode != 0 && mode != 3 && app.gchr_char_type[idx] != 2 && app.gchr_char_type[idx] != 11 && (app.gchr_char_type[idx] != 9 && app.gchr_char_type[idx] != 12) || (mode == 0 || mode == 3) && (app.gchr_char_type[idx] == 2 || app.gchr_char_type[idx] == 11 || (app.gchr_char_type[idx] == 9 || app.gchr_char_type[idx] == 12)))) {
return idx;
}
}
}
return -1;
}
/// <summary>
/// True when warp i's origin lies within 23 pixels of (x,y) on both axes; the bounds are strict, so
/// a distance of 24 misses.
/// </summary>
private bool worp_hani_chk(GameLib app, int x, int y, int i)
{
int dx = (int)app.worp_x[i] - x;
int dy = (int)app.worp_y[i] - y;
if (dx > -24 && dx < 24 && dy > -24 && dy < 24) {
return true;
}
return false;
}
/// <summary>
/// A non-player that is not type 1, or the player while scr_flg[KEY_DIR_23] is nonzero, cannot use
/// warps. That case sets the warp slot's flag to 17 and reports no hit.
/// </summary>
private int worp_hit_chk(GameLib app, int num, short x, short y, int mode) {
if ((num != app.plyIdx && app.gchr_char_type[num] != 1) || (num == app.plyIdx && app.scr_flg[KEY_DIR_23] != (int)(0)))
{
app.gchr_flg[app.worp_chr_idx] = 17;
return -1;
}
for (int a = 0; a < (int)app.worp_chr_cnt; a++) {
if (app.worp_flg[a] != (int)(0)) {
// A hit needs the character's box fully inside the warp box; mode 1 also accepts a near miss
// through worp_hani_chk.
if (((((int)x >= app.worp_x[a] && (int)x + app.gchr_atr_size_x[num] <= (int)app.worp_x[a] + app.worp_atr_size_x[a] && (int)y >= app.worp_y[a] && (int)y + app.gchr_atr_size_y[num] <= (int)app.worp_y[a] + app.worp_atr_size_y[a]) || (mode == 1 && worp_hani_chk(app, x, y, a) != false)))) {
// Type-1 characters get the warp index itself. Everyone else gets the shared warp character slot,
// with the warp remembered in worp_hit_idx for worp_hit_para_set.
if (app.gchr_char_type[num] == 1) {
return a;
}
app.worp_hit_idx = a;
return app.worp_chr_idx;
}
}
}
return -1;
}
/// <summary>
/// Loads warp worp_hit_idx into the shared warp character slot: position (current, old, object and
/// spawn), facing and box size. Flag 1 reactivates the slot after worp_hit_chk set it to 17. It
/// also copies the warp's parameter list into makParDat.
/// </summary>
private void worp_hit_para_set(GameLib app) {
int worp_idx = app.worp_hit_idx;
app.gchr_flg[app.worp_chr_idx] = 1;
app.gchr_make_x[app.worp_chr_idx] = app.gchr_old_x[app.worp_chr_idx] = app.gchr_object_x[app.worp_chr_idx] = app.gchr_x[app.worp_chr_idx] = app.worp_x[worp_idx];
app.gchr_make_y[app.worp_chr_idx] = app.gchr_old_y[app.worp_chr_idx] = app.gchr_object_y[app.worp_chr_idx] = app.gchr_y[app.worp_chr_idx] = app.worp_y[worp_idx];
app.gchr_muki[app.worp_chr_idx] = app.worp_muki[worp_idx];
app.gchr_atr_size_x[app.worp_chr_idx] = app.worp_atr_size_x[worp_idx];
app.gchr_atr_size_y[app.worp_chr_idx] = app.worp_atr_size_y[worp_idx];
app.worp_snd_flg = 1;
app.makParCnt = app.worp_para_cnt[worp_idx];
for (int a = 0; a < app.makParCnt; a++) {
app.makParDat[a] = app.worp_para[worp_idx][a];
}
// A stored map name of 0 means none, so values are kept offset by one; a resulting 1..15 is also
// copied to scr_hensu[1114].
if ((int)app.worp_map_name[worp_idx] > 0) {
app.scr_hensu[260] = (short)((int)app.worp_map_name[worp_idx] - 1);
if ((int)app.scr_hensu[260] <= 15 && (int)app.scr_hensu[260] > 0) {
app.scr_hensu[1114] = app.scr_hensu[260];
}
}
if ((int)app.worp_bit_num[worp_idx] > 0) {
app.scr_hensu[268] = app.worp_bit_num[worp_idx];
// Marks the warp's bit in the 3-word bit field at scr_hensu[312], setting it only when it is not
// already set.
if (sint_bit_get(app, app.scr_hensu, 312, 3, (int)app.worp_bit_num[worp_idx]) == 0) { sint_bit_set(app, app.scr_hensu, 312, 3, (int)app.worp_bit_num[worp_idx], 1); ;
}
}
}
/// <summary>
/// Bit 16 makes run_scr skip the slot (mask 48) without clearing its other flags; only slots 1..179
/// are touched.
/// </summary>
private void worp_chr_clr(GameLib app)
{
if (app.worp_chr_idx > 0 && app.worp_chr_idx < 180) {
app.gchr_flg[app.worp_chr_idx] |= 16;
}
}
/// <summary>
/// Returns the index of a live character, other than my, at the given spot; 256 is returned when a
/// type-1 searcher stands on a warp, and -1 when nothing matches. Modes 0 and 4 check warps first.
/// Modes 0, 3 and 4 scan from the last slot down, and the others scan upward.
/// </summary>
private int chr_idx_search(GameLib app, int my, short x, short y, int mode)
{
int worp_hit_idx = -1;
int idx;
int ed;
int inc;
int dx;
bool kekka;
if (mode == 0 || mode == 4) {
worp_hit_idx = worp_hit_chk(app, my, x, y, 0);
if (worp_hit_idx >= 0 && app.gchr_char_type[my] == 1) {
return 256;
}
}
if (mode != 0 && mode != 3 && mode != 4) {
idx = 0;
inc = 1;
ed = app.eveChrCnt;
}
else {
idx = app.eveChrCnt - 1;
inc = -1;
ed = -1;
}
for (; ; ) {
kekka = false;
if (mode <= 1 || mode == 3 || mode == 4) {
// On reaching the warp character slot, it returns that slot. Warp parameters are loaded only
// outside mode 4 and only if the player is not already standing on this event, so standing still
// does not reload them every frame.
if (worp_hit_idx >= 0 && idx == worp_hit_idx) {
if (mode != 4 && worp_hit_idx != app.ply_atr_now_eve) {
worp_hit_para_set(app);
}
return worp_hit_idx;
}
// Containment test: the searcher's box must lie entirely inside the candidate's box.
if ((int)x >= app.gchr_object_x[idx] && (int)x + app.gchr_atr_size_x[my] <= (int)app.gchr_object_x[idx] + app.gchr_atr_size_x[idx] && (int)y >= app.gchr_object_y[idx] && (int)y + app.gchr_atr_size_y[my] <= (int)app.gchr_object_y[idx] + app.gchr_atr_size_y[idx]) {
kekka = true;
}
}
else {
// The other modes compare cell centres, offset by half of 60 pixels, and accept a distance under
// one cell.
dx = sub_dis_get(app, (int)x + 30, (int)y + 30, app.gchr_x[idx] + 30, app.gchr_y[idx] + 30);
if (dx < 60) {
kekka = true;
}
}
if (idx != my && gchr_chk_life(app, idx) != false && (app.gchr_flg[idx] & 32)== 0 && kekka == true)
{
return idx;
}
idx += inc;
if (idx == ed) return -1;
}
}
/// <summary>
/// Facing codes: even muki moves x and odd muki moves y. (muki+1)&amp;2 is 0 for 0 and 3, so 0 adds
/// to x, 2 subtracts from x, 1 subtracts from y and 3 adds to y. Example: muki=1, cod=1, pos=120,
/// size=60 gives 60.
/// </summary>
private short muki_pos_get(GameLib app, int cod, short pos, sbyte muki, int size)
{
if ((muki & 1)== cod) {
if ((muki + 1 & 2)== 0) {
pos += (short)size;
}
else {
pos -= (short)size;
}
}
return pos;
}
private void run_scr(GameLib app)
{
run_scr_work_clr(app);
scr_go(app, 0);
if (app.eveChrCnt == 0) {
return;
}
// While an effect wait phase is active, only the effect runs this frame; phase 2 is advanced to 3
// first.
if (app.efe_wait_pha != 0) {
if (app.efe_wait_pha == 2) {
efe_wait_set(app, 3);
}
disp_efe_ctrl(app);
app.map_rewrite_flg = 1;
return;
}
if (app.scr_msg_idx == -1 && app.scr_msg_wait == 0 && app.mnuFlg== 0) {
jidou_yuka_mov_chk(app);
ice_yuka_mov_chk(app);
}
// A queued NPC event starts only when no script is running and the player sits exactly on its
// target position, so it never interrupts a step in progress. It loads script slot 200 with the
// requester in scr_hensu[11].
if (app.npc_eve_req != -1 && app.scr_hensu[0] == 0 && app.player_walk_end_flg != 7 && (int)app.gchr_x[app.plyIdx] == (int)app.gchr_object_x[app.plyIdx] && (int)app.gchr_y[app.plyIdx] == (int)app.gchr_object_y[app.plyIdx]) {
app.scr_hensu[3] = (short)(0);
app.scr_hensu[10] = (short)(200);
app.scr_hensu[11] = (short)(app.npc_eve_req);
app.scr_hensu[0] = (short)(4);
app.scr_flg[36] = (sbyte)(1);
app.npc_eve_req = -1;
}
fukidasi_ctrl(app, 100);
// While scripts lock input or the menu is open, routing, zoom targets and the queued next position
// are reset, so no stale move resumes afterwards.
if (Scr_lock_chk(app) || app.mnuFlg != 0) {
GSYS.route_ctrl_init(1);
zoom_tx = zoom_ty = -1;
ply_next_pos_init(app);
}
if (!Scr_lock_chk(app)) {
if (app.encounter_init_flg != 0) {
if (app.map_emy_flg != 0) {
encounter_init(app);
}
app.encounter_init_flg = 0;
}
// With the menu open, active slots not flagged 16 or 32 still advance their counters, but nobody
// thinks or moves; menu_ctrl then owns the frame.
if (app.mnuFlg != 0) {
for (int a = 0; a < app.eveChrCnt; a++) {
if (app.gchr_flg[a] != 0 && (app.gchr_flg[a] & 48)== 0) {
gchr_cnt_ctrl(app, a);
}
}
if (app.mnuFlg == 32) {
app.map_rewrite_flg = 1;
}
menu_ctrl(app);
return;
}
// A running map effect takes the frame until it sets bit 128. On completion, effect mode 1
// switches gamPha to 32, and both effect fields are cleared.
if (app.scr_msg_wait == 0 && app.efe_draw_flg != 0 && (app.efe_draw_flg & 128)== 0) {
disp_efe_ctrl(app);
app.map_rewrite_flg = 1;
app.cptDrw &= -9;
if ((app.efe_draw_flg & 128)!= (int)(0)) {
switch (app.map_effect_mode) {
case 1 : app.gamPha = 32;
break;
case 2 :
break;
}
app.map_effect_mode = 0;
app.efe_draw_flg = 0;
}
return;
}
// A nonzero scr_hensu[301] selects a shop, and shop handling replaces player control for the
// frame.
if (app.scr_hensu[301] != 0) {
if (app.shop_sel_flg < 21) {
app.sftKeyChg = 3;
}
select_shop_item(app, (int)app.scr_hensu[301]);
return;
}
gctrl_player_main(app);
if (app.scr_msg_wait != 0) {
ply_next_pos_init(app);
}
}
else {
ply_next_pos_init(app);
}
if (app.mnuFlg != 0) {
return;
}
app.map_rewrite_flg = 1;
bool locked = Scr_lock_chk(app);
view_scrl_ctrl(app);
for (int i = 0; i < app.eveChrCnt; i++) {
if (app.gchr_flg[i]!= 0) {
int sel = (int)(0);
// The player thinks here only when locked or under a scripted move; otherwise gctrl_player_main
// has already moved it. A sel of 0 lets a move code from chr_mov_code_get apply instead.
if (i != app.plyIdx || locked == true || move_play_chk(app, i)) {
sel = 1;
if (move_char_chk(app, i) || (app.scr_msg_idx == -1 && app.scr_msg_wait == 0)) {
sel = gchr_think(app, i, 0);
if (i == app.plyIdx) {
app.map_rewrite_flg = 1;
}
}
}
if (sel == (int)(0) && chr_mov_code_get(app, i)) {
// A move code with both coordinates set is an absolute target; otherwise it is a relative
// gchr_move.
if (app.chr_mov_x != -1 && app.chr_mov_y != -1) {
app.gchr_object_x[i] = app.chr_mov_x;
app.gchr_object_y[i] = app.chr_mov_y;
app.gchr_spd[i] = app.chr_mov_spd;
}
else {
gchr_move(app, i, app.chr_mov_cod, (short)app.chr_mov_dis, 2, app.chr_mov_spd, 1);
}
}
if ((app.gchr_flg[i] & 48)== 0) {


// The old footprint is cleared before counters move the character and stamped at the new object
// position afterwards. A slot with flag bit 8 and no HP leaves no footprint unless scr_flg[15] is
// set. Types 2, 11 and 12 never get one.
if (app.gchr_char_type[i] != 2 && app.gchr_char_type[i] != 11 && (app.gchr_char_type[i] != 12 && (app.gchr_flg[i] & 48)== 0))
{set_hit_atr(app, app.gchr_old_x[i], app.gchr_old_y[i], (int)app.gchr_atr_size_x[i], (int)app.gchr_atr_size_y[i], (bool)false);
}
gchr_cnt_ctrl(app, i);
if (app.gchr_char_type[i] != 2 && app.gchr_char_type[i] != 11 && app.gchr_char_type[i] != 12 && (app.gchr_flg[i] & 48)== 0)
{if (app.scr_flg[15] != 0 || (app.gchr_flg[i] & 8)== 0 || app.gchr_hp[i] > 0)
{set_hit_atr(app, app.gchr_object_x[i], app.gchr_object_y[i], (int)app.gchr_atr_size_x[i], (int)app.gchr_atr_size_y[i], (bool)true); ;
}
}
}
// Saving old = object here is what lets next frame's clear remove exactly the footprint stamped
// above.
app.gchr_old_x[i] = app.gchr_object_x[i];
app.gchr_old_y[i] = app.gchr_object_y[i];
}
}
}
/// <summary>
/// Runs the player's input for one frame. In order, it handles the air_ship height animation,
/// events under the player once a step ends, the menu and action buttons, and finally direction
/// input and the quick save.
/// </summary>
private void player_main(GameLib app)
{int worp_up_flg = 0;
int pc_ret;
int cod, up, dis;
int hit_idx = -1;
int gofs = 0;
app.map_rewrite_flg = 1;
if (move_play_chk(app, app.plyIdx)) {
return;
}
if (app.move_aft_eve != -1 && app.move_chr_cnt == 1) {
if (app.scr_msg_wait == 3 || app.mov_next_flg != false) {
return;
}
}
// Mode 4 records the event under the player without loading warp parameters, so that event is not
// retriggered.
if (app.ply_atr_now_eve_set_flg != false) {
app.ply_atr_now_eve = chr_idx_search(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 4);
app.ply_atr_now_eve_set_flg = false;
}
// While air_ship_addy is nonzero, the player is rising or descending and nothing else runs. Rising
// stops at 96. At 0 a landing is allowed only on a free spot whose tile code is at least 12, below
// the table limit and not 37 or 38. A refused landing bounces back upward with +12. An allowed one
// starts script 29 and stores the landing point in scr_hensu[93]/[94] and slot 2.
if (app.air_ship_addy != 0) {
app.air_ship_ofy += app.air_ship_addy;
app.sftKeyChg = 0;
app.sftKeyChg2 = 0;
if (app.air_ship_ofy <= 0) {
hit_idx = chr_idx_search(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0);
pc_ret = 0;
if (hit_idx < 0) {
up = hit_chk2(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0, 0);
if (up < (int)map_hit_tbl[(int)map_png_tbl[0][0]][0] && up >= 12) {
if (up < 37 || up > 38) {
pc_ret = 1;
}
}
}
if (pc_ret == 0) {
app.air_ship_ofy = 0;
app.air_ship_addy = 12;
}
else {
app.air_ship_addy = 0;
app.air_ship_ofy = 0;
app.scr_hensu[3] = 29;
app.scr_hensu[0] = 1;
app.scr_hensu[93] = app.gchr_x[2] = app.gchr_x[app.plyIdx];
app.scr_hensu[94] = app.gchr_y[2] = app.gchr_y[app.plyIdx];
bgm_req(app, 0);
}
}
else if (app.air_ship_ofy >= 96) {
app.air_ship_ofy = 96;
app.air_ship_addy = 0;
}
return;
}
if ((app.gchr_flg[app.plyIdx] & 3072)== 0) {
app.sftKeyChg = 2;
app.sftKeyChg2 = 0;
if (app.scr_flg[138] != 0) {
app.sftKeyChg2 = 5;
}
}
// A think result of 0 means the player is idle and may take new input this frame.
if (gchr_think(app, app.plyIdx, 1) == 0) {
if (app.scr_hensu[299] <= 0) {
app.scr_hensu[251] = app.gchr_x[app.plyIdx];
app.scr_hensu[252] = app.gchr_y[app.plyIdx];
}
app.gchr_flg[app.plyIdx] &= ~128;
app.scr_flg[10] = (int)(0);
// A pending opening message starts script 4 or script 22 exactly once, then the frame ends.
if (app.iniMesFlg != 0) {
if (app.iniMesFlg == 1) {
app.scr_hensu[3] = 4;
}
else {
app.scr_hensu[3] = 22;
eve_msg_go_chk(app);
}
app.scr_hensu[0] = 1;
app.iniMesFlg = 0;
return;
}
if (app.quick_save_flg != 0) {
app.quick_save_flg = 0;
app.quick_save_cansel = 0;
}
// Bit 4 of player_walk_end_flg marks a finished step. Forced warp walking counts down here, and
// its last step arms quick_save_flg.
if (app.pshChr == -1 && (app.player_walk_end_flg & 4)!= 0) {
if (app.worpWalk!= (int)(0)) {
app.worpWalk--;
if (app.worpWalk == 0) {
app.quick_save_flg = 1;
}
}
app.player_walk_end_flg=0;
if (app.gchr_hp[app.plyIdx] <= 0) {
return;
}
if (app.worpWalk == 0) {
hit_idx = talk_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 0);
if (hit_idx != -1) {
// A type-11 event responds only when scr_flg[KEY_DIR_23] is 2, and other types respond only when
// it is not.
if (app.scr_flg[KEY_DIR_23] != 2 && app.gchr_char_type[hit_idx] == 11)
{hit_idx = -1;
}
else if (app.scr_flg[KEY_DIR_23] == 2 && app.gchr_char_type[hit_idx] != 11)
{hit_idx = -1;
}
}
}
if (hit_idx != -1) {
app.scr_hensu[11] = (short)app.plyIdx;
// An event fires once per arrival because ply_atr_now_eve must change first. scr_flg[34] records
// that the player faces the same way as the event, and a pending quick save moves to state 2.
if (app.ply_atr_now_eve != hit_idx && Scr_event_go_chk(app, (short)hit_idx))
{app.scr_flg[34] = 0;
if (app.gchr_muki[app.plyIdx] == app.gchr_muki[hit_idx]) {
app.scr_flg[34] = 1;
}
if (app.quick_save_flg != 0) {
app.quick_save_flg = 2;
}
app.mini_map_wait = (int)(0);
app.ply_atr_now_eve = hit_idx;
app.jidou_muki = -1;
}
else {
// A type-9 hit keeps hit_idx set even when it does not start, so movement input below is skipped
// for that frame.
if (app.gchr_char_type[hit_idx] != 9) {
if (app.ply_atr_now_eve != hit_idx) {
app.ply_atr_now_eve = -1;
}
hit_idx = -1;
}
}
app.worp_snd_flg = 0;
}
else {
app.ply_atr_now_eve = -1;
}
}
if (hit_idx == -1) {
if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128)!= (int)(0)) {
if (app.gchr_think_cnt[app.plyIdx] == (int)(0) || tnk_act_chk(app, app.plyIdx) && app.pshChr == -1) {
app.genFlg = (int)(1);
if (worp_up_flg == 0 && app.worpWalk == 0) {
app.genFlg =(sbyte) (0);
app.delFlg =(sbyte) (0);
// The menu opens only when no held move is active. The player's object position and facing are
// saved in scr_hensu[294], [295] and [1110], and all menu selections are reset.
if (app.movKey == 0 && (app.joyTrg & 256) != 0L)
{snd_req_sub(app, 22, 1);
app.mnuFlg = 32;
app.sftKeyChg = 3;
app.sftKeyChg2 = 0;
app.scr_hensu[7] = 1;
app.selMnu = 0;
sel_ctrl_sub_init(app, 2, app.selMnu, 12, 5, 1);
app.scr_hensu[294] = app.gchr_object_x[app.plyIdx];
app.scr_hensu[295] = app.gchr_object_y[app.plyIdx];
app.scr_hensu[1110] = app.gchr_muki[app.plyIdx];
app.cur_col = 0;
app.show_stat_sel = 0;
app.show_chr = 0;
app.show_skill_flg=0;
app.show_chr_sel = 0;
app.sub_menu_flg = 0;
app.item_chg_flg = 0;
app.player_max =(sbyte) player_num_get(app);
app.map_name_pha = 0;
app.show_item_sel = 0;
app.show_quest_sel = 0;
app.menu_act_time =-10;
}
else if (app.movKey == 0 && ((app.joyTrg & 1024) != 0L || app.magTrg != 0 || app.mag_atk_cnt != 0))
{hit_idx = -1;
if ((app.joyTrg & 1024) != 0L)
{hit_idx = talk_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 1);
}
app.mini_map_wait = (int)(0);
bool er = false;
// On foot, the action button starts a type-8 event. The NPC is turned to face the player with
// (muki+2)&3, but only for image numbers 0..41 whose flags 192 are clear. Flag bit 536870912
// silences the sound.
if (app.scr_flg[KEY_DIR_23] == 0 && hit_idx != (int)(-1) && app.gchr_char_type[hit_idx] == 8) {
er = Scr_event_go_chk(app, (short)hit_idx);
if (er && (app.gchr_flg[hit_idx] & 192)== 0 && app.gchr_image_num[hit_idx] >= 0 && app.gchr_image_num[hit_idx] <= 41)
{app.gchr_muki[hit_idx] =(sbyte) (app.gchr_muki[app.plyIdx] + 2 & 3);
}
if ((app.gchr_flg[hit_idx] & 536870912)== 0) {
snd_req_sub(app, 22, 1);
}
}
else if (app.scr_hensu[299] <= 0)
{if (app.scr_flg[KEY_DIR_23] == (int)(0)) {
int mi_flg = 0;
// Without an action hit, the player's own cell is searched, then the cell 60 pixels to the left.
// Finding character 2 while scr_flg[58] is set starts script 28 and the rise.
hit_idx = talk_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 3);
if (hit_idx < 0 && app.gchr_x[app.plyIdx] >= 60)
{hit_idx = talk_chk(app, (short)(app.gchr_x[app.plyIdx] - 60), app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 3);
mi_flg = 1;
}
if (hit_idx == 2 && app.scr_flg[58] != 0)
{app.scr_hensu[3] = 28;
app.scr_hensu[0] = 1;
app.air_ship_ofy = 0;
app.air_ship_addy = 12;
}
}
else if (app.scr_flg[KEY_DIR_23] == 1)
{short sx = muki_pos_get(app, 0, app.gchr_x[app.plyIdx], app.gchr_muki[app.plyIdx], 60);
short sy = muki_pos_get(app, 1, app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 60);
pc_ret = hit_chk2(app, sx, sy, 0, 0);
if (pc_ret < (int)map_hit_tbl[0][0])
{hit_idx = chr_idx_search(app, app.plyIdx, sx, sy, 1);
if (hit_idx < 0 || app.gchr_char_type[hit_idx] == 11 || app.gchr_image_num[hit_idx] == 102)
{app.scr_hensu[3] = 27;
app.scr_hensu[0] = 1;
app.scr_hensu[253] = app.gchr_x[1] = app.gchr_x[app.plyIdx];
app.scr_hensu[254] = app.gchr_y[1] = app.gchr_y[app.plyIdx];
}
}
}
else if (app.scr_flg[KEY_DIR_23] == 2)
{app.air_ship_addy =(sbyte) (-12);
} }
}
else if ((app.gchr_flg[app.plyIdx] & 3072)== 0)
{app.genFlg = 1;
if (app.q_save_flg != false)
{q_save(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (sbyte)app.gchr_muki[app.plyIdx]);
app.q_save_flg = false;
} }
}
if (app.genFlg == 1) {
app.gchr_think_cnt[app.plyIdx] = (int)(0);
cod = -1;
// The step size is 60/cel_move_cnt pixels per frame, but a fixed 6 when scr_hensu[299] is not
// positive.
dis =(sbyte) (60 / cel_move_cnt);
if (app.scr_hensu[299] <= 0) {
dis =(sbyte) (6);
}
if (app.worpWalk != (int)(0)) {
cod = app.gchr_muki[app.plyIdx];
}
else if (worp_up_flg == 0 && app.movKey == 0)
{int lmov = (int)((app.joy ^ app.mov_joy_old) & app.joy & 201);
if ((lmov & 201) == (int)(0) && ((app.joy & 201) != 0) && (app.mov_joy_old & 201) == (app.joy & 201))
{cod = app.mov_vec;
}
else
{if ((lmov & 128) != 0L)
{cod =(sbyte) (2);
}
else if ((lmov & 64) != 0L)
{cod =(sbyte) (0);
}
else if ((lmov & 1) != 0L)
{cod =(sbyte) (1);
}
else if ((lmov & 8) != 0L)
{cod =(sbyte) (3);
}
// Each frame with a direction increments game_q_save_flg and sets the wait to 1. After the player
// stops, the first idle frame clears the wait and the second writes save slot 3, provided
// scr_hensu[261] is 0.
if (cod == -1)
{if (game_q_save_wait > 0L)
{game_q_save_wait--;
}
else if (game_q_save_flg > 0L && app.scr_hensu[261] == (int)(0))
{game_q_save_flg = (int)(0);
game_save(app, (int)now_get_game_time(app), 3);
}}
else
{game_q_save_flg++;
game_q_save_wait = (int)(1);
}}
if (cod == -1)
{if ((app.joy & 128) != 0L)
{cod =(sbyte) (2);
}
else if ((app.joy & 64) != 0)
{cod =(sbyte) (0);
}
else if ((app.joy & 1) != 0)
{cod =(sbyte) (1);
}
else if ((app.joy & 8) != 0L)
{cod =(sbyte) (3);
}
} app.mov_joy_old =(int) app.joy;
app.mov_vec =(sbyte) cod;
}
if (cod >= 0) {
if (app.scr_flg[16] != (int)(0)) {
app.movKey = (int)(1);
}
}
else if (app.movKey == 1 || worp_up_flg != (int)(0)) {
app.gchr_flg[app.plyIdx] |= 192;
cod = app.gchr_muki[app.plyIdx];
dis *= 2;
}
if (cod >= 0) {
app.debComIdx = (sbyte)(0);
gofs = 60;
// When any of the low 4 bits of sys_save[24] are set, speed doubles. scr_flg[17] then halves
// walking, and being in a vehicle resets the speed to double.
if ((app.sys_save[24] & 15)!= 0) {
dis =(sbyte) (60 / cel_move_cnt * 2);
}
app.mini_map_wait = 8;
if (app.mag_atk_cnt == 0) {
if (app.scr_flg[17] != (int)(0)) {
dis /= 2;
}
app.player_walk_end_flg = (sbyte)(1);
app.ply_old_x = app.gchr_x[app.plyIdx];
app.ply_old_y = app.gchr_y[app.plyIdx];
if (app.scr_flg[KEY_DIR_23] != (int)(0)) {
dis =(sbyte) (60 / cel_move_cnt * 2);
if ((app.sys_save[24] & 15)!= 0) {
dis =(sbyte) (60 / cel_move_cnt * 2);
}
gofs = 60;
}
gchr_move(app, app.plyIdx,(sbyte) cod,(short) (gofs), 0, (short)dis, 1);
pc_ret = (int)(0);
if (pc_ret == (int)(0)) {
app.scr_hensu[92] = app.gchr_muki[app.plyIdx];
}
}
else {
// Codes above 3 fold to 0 (for 4 and 7) or 2, and bit 16 selects the magic-attack move.
if (cod > 3) {
if (cod == 4 || cod == 7) {
cod = (int)(0);
}
else {
cod = 2;
}
}
gchr_move(app, app.plyIdx,(sbyte) (cod | 16),(short) (gofs), 0, (short)dis, 1);
} }
}
}
}
}
app.magTrg = 0;
}
}
/// <summary>
/// The action counter is decremented first, so a counter of 1 allows an action on this call. Flag
/// 16384 with zero HP always refuses. Flag 8192 always allows, and otherwise a zero counter allows
/// unless scripts are locked.
/// </summary>
private bool tnk_act_chk(GameLib app, int num) {
bool res = false;
if (app.gchr_act_cnt[num] != (int)(0)) {
app.gchr_act_cnt[num]--;
}
if ((app.gchr_flg[num] & 16384)!= 0) {
if (app.gchr_hp[num] == (int)(0)) {
return res;
}
}
if ((app.gchr_flg[num] & 8192)!= 0 || (app.gchr_act_cnt[num] == 0 && Scr_lock_chk(app) == false)) {
res = true;
}
return res;
}
private void paint_scr(GameLib app)
{ int i;
int[] mode = {1,0};
// With no characters loaded, the 960x640 screen is cleared to white when scr_flg[101] is 2, else
// to black.
if (app.eveChrCnt == 0) {
if (app.scr_flg[101] == 2) {
__setColor(app, 16777215);
}
else {
__setColor(app, 0);
}
_fillRect(0, 0, 960, 640);
return;
}
gctrl_v2_ctrl_draw(app);
// Effects are drawn before cock_disp, except with the menu open, when cock_disp is drawn first.
if (msg_game_ctrl(app) != (int)(0)) {
if (app.mnuFlg != (int)(0)) {
mode[0] = 0;
mode[1] = 1;
}
for (i = 0; i < 2; i++) {
if (mode[i] == 0) {
cock_disp(app);
}
else {
efe_control();
shared_data.draw_3d_flg = 0;
draw_req_effect(0, 500);
draw_req_effect(3, 500);
i3d_flush(app);
shared_data.draw_counter = 0;
}
}
}
else {
cock_disp(app);
}
}
/// <summary>
/// Draws on-screen live characters, skipping image 85 and the player when scr_flg[KEY_DIR_23] is 2.
/// Wide characters and types 2, 11 and 12 are drawn immediately, so they end up underneath.
/// One-cell-wide characters are collected in sw.
/// </summary>
private void char_disp(GameLib app)
{int cnt;int i, j;
short[] sw = new short[180];
cnt = 0;
for (int i2 = app.eveChrCnt - 1; i2 >= 0; i2--) {
if (gchr_chk_life(app, i2) != false && chk_scr_area(app, i2, (int)app.gchr_x[i2], (int)app.gchr_y[i2], 0) && app.gchr_image_num[i2] != 85)
{if (i2 == app.plyIdx && app.scr_flg[KEY_DIR_23] == 2)
{continue;
}
if (app.gchr_atr_size_x[i2]/60 == 1 && app.gchr_char_type[i2] != 2 && app.gchr_char_type[i2] != 12 && app.gchr_char_type[i2] != 11)
{sw[cnt++] =(short) (i2);
}
else
{gchr_disp(app, i2);
} }
}
// Bubble sort by ascending y, so characters lower on screen draw later and overlap those above.
// Example: y values 300, 120, 240 draw in the order 120, 240, 300.
for (i = 0; i < cnt - 1; i++) {
for (j = cnt - 1; j > i; j--) {
int m = app.gchr_y[sw[j]];
int n = app.gchr_y[sw[j-1]];
if (m < n || app.gchr_image_num[sw[j-1]] == 85) {
int wk = sw[j];
sw[j] = sw[j-1];
sw[j-1] = (short)wk;
}
}
}
for (i = 0; i < cnt; i++) {
gchr_disp(app, sw[i]);
}
}
}
