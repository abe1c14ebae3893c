/*
 * Holds the game's working state as public instance fields of GameLib. Every array is allocated by
 * a field initializer, so constructing a GameLib allocates all of them at once. Most tables are
 * groups of parallel arrays with the same length, so one slot index selects the same entry across
 * the whole group: 12 for battle units, 180 for gchr characters, 120 for worp entries, 16 movement
 * slots with 20-entry wk_ buffers, and 400 for top objects. Jagged arrays get only their outer
 * level here, and their inner arrays start null. The fields are public and not readonly, so the
 * lengths shown are only their starting capacities.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
public partial class gameSystem : MonoBehaviour
{
    public partial class GameLib
    {
        /// <summary>
        /// Elements are sbyte and hold -128 to 127. A raw byte above 127 stored here reads back
        /// negative, so mask with 0xFF when treating it as unsigned. For example, 200 is stored as
        /// -56, and -56 &amp; 0xFF gives 200 again.
        /// </summary>
        public sbyte[] local_buff = new sbyte[1024];
        /// <summary>
        /// The two-element string arrays in this group start with null entries, not empty strings.
        /// Check for null before calling string members on them.
        /// </summary>
        public string[] soft_label = new string[2];
        public sbyte[] menu_return = new sbyte[2];
        public sbyte[] menu_end = new sbyte[2];
        public sbyte[] c_menu_return = new sbyte[2];
        public long[] _joyCnterOld = new long[6];
        /// <summary>
        /// All 200 flags start false. Valid indexes are 0 to 199.
        /// </summary>
        public bool[] texture_load_flg = new bool[200];
        /// <summary>
        /// All five entries start as string.Empty, unlike most string arrays here. Concatenating or
        /// measuring them works before any assignment.
        /// </summary>
        public string[] dia_sub_str = new string[5]
        {
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
        };
        /// <summary>
        /// now_scr_msg and save_now_scr_msg are both four strings long, so Array.Copy can move one
        /// whole set into the other. Strings are immutable, so copying their references is enough
        /// for a snapshot.
        /// </summary>
        public string[] now_scr_msg = new string[4];
        public string[] save_now_scr_msg = new string[4];
        /// <summary>
        /// scr_keep_msg and scr_keep_name_idx both hold 50 entries, so one index addresses a
        /// message together with its short companion value.
        /// </summary>
        public string[] scr_keep_msg = new string[50];
        public int[] scr_keep_msg_line = new int[4];
        public short[] scr_keep_name_idx = new short[50];
        public int[] scr_msg_draw_flg = new int[4];
        /// <summary>
        /// The 256 entries are sbyte, so the same sign rule as local_buff applies to anything
        /// stored here as raw bytes.
        /// </summary>
        public sbyte[] sys_save = new sbyte[256];
        /// <summary>
        /// Each battle-unit table in this group has 12 entries. Index 0 to 11 picks the same unit
        /// in every btl_chr_ array declared below that also has length 12.
        /// </summary>
        public short[] btl_act_que_tbl = new short[12];
        public short[] btl_chr_pos = new short[12];
        public short[] btl_chr_area = new short[12];
        public short[] btl_chr_down_x = new short[12];
        public short[] btl_chr_down_y = new short[12];
        public short[] btl_chr_top_y = new short[12];
        public short[] btl_chr_cen_x = new short[12];
        public short[] btl_chr_cen_y = new short[12];
        /// <summary>
        /// Only the 256 outer references are created, and each starts null. Indexing
        /// map_emy_data[i][j] throws NullReferenceException until row i is assigned. The same holds
        /// for the other 256-entry map tables.
        /// </summary>
        public sbyte[][] map_emy_data = new sbyte[256][];
        public sbyte[][] map_ex_data = new sbyte[256][];
        public sbyte[][] map_ex2_data = new sbyte[256][];
        public short[][] map_ex_data_hit = new short[256][];
        /// <summary>
        /// Every v2_ field is a two-element array. Index 0 or 1 selects the matching entry across
        /// all of them, including the mini variants and the now, add and old arrays declared later.
        /// </summary>
        public int[] v2_scr_x = new int[2];
        public int[] v2_scr_y = new int[2];
        public int[] v2_scr_min_x = new int[2];
        public int[] v2_scr_min_y = new int[2];
        public int[] v2_scr_max_x = new int[2];
        public int[] v2_scr_max_y = new int[2];
        public int[] v2_scr_put_size_x = new int[2];
        public int[] v2_scr_put_size_y = new int[2];
        public int[] v2_scr_ofs_x = new int[2];
        public int[] v2_scr_ofs_y = new int[2];
        public int[] v2_scr_put_dot_size_x = new int[2];
        public int[] v2_scr_put_dot_size_y = new int[2];
        public int[] v2_mini_scr_x = new int[2];
        public int[] v2_mini_scr_y = new int[2];
        public int[] v2_mini_scr_put_size_x = new int[2];
        public int[] v2_mini_scr_put_size_y = new int[2];
        public int[] v2_mini_scr_put_dot_size_x = new int[2];
        public int[] v2_mini_scr_put_dot_size_y = new int[2];
        /// <summary>
        /// Only the outer 50 references exist, and each starts null.
        /// </summary>
        public short[][] scr_stop = new short[50][];
        public string[] any_str = new string[4];
        public string diaStr = string.Empty;
        public string diaSubStr = string.Empty;
        /// <summary>
        /// all_ptn holds 5424 shorts, exactly four times the 1356 entries of all_idx.
        /// </summary>
        public short[] all_ptn = new short[5424];
        public short[] all_idx = new short[1356];
        public sbyte[] img_type_tbl = new sbyte[58];
        public sbyte[] resDat = new sbyte[1200];
        public short[] efe_draw_slide_x = new short[32];
        public short[] efe_draw_slide_spd = new short[32];
        public short[] mov_yuka_x = new short[2];
        public short[] mov_yuka_y = new short[2];
        public short[] mov_yuka_chk_chr = new short[2];
        public sbyte[] trwWlk = new sbyte[2];
        /// <summary>
        /// 524288 sbytes is 512 KiB, allocated for every GameLib instance whether it is used or
        /// not.
        /// </summary>
        public sbyte[] any_buff = new sbyte[524288];
        /// <summary>
        /// The three shop tables share the length 450. have_item_list and menu_one_page_data use
        /// the same length, so one index from 0 to 449 is valid in all five. Prices are int, so
        /// they can exceed the short range of 32767 that limits the item numbers.
        /// </summary>
        public short[] shop_item_list = new short[450];
        public int[] shop_price_list = new int[450];
        public short[] shop_buy_num_list = new short[450];
        /// <summary>
        /// chr_ani_end_req, obj_ani_end_req_dat, obj_ani_end_req_name and btl_obj_ani_req all have
        /// 22 rows. The two rectangular arrays are single blocks with no null rows, read as [row,
        /// column].
        /// </summary>
        public sbyte[,] chr_ani_end_req = new sbyte[22, 3];
        public int[,] obj_ani_end_req_dat = new int[22, 2];
        public string[] obj_ani_end_req_name = new string[22];
        public gameSystem.ObjAniReq[] btl_obj_ani_req = new gameSystem.ObjAniReq[22];
        public short[] have_item_list = new short[450];
        /// <summary>
        /// The outer length is 102, which matches none of the other worp tables. Only outer
        /// references are created.
        /// </summary>
        public sbyte[][] map_worp = new sbyte[102][];
        public short[] tmp_hensu = new short[605];
        public short[][] sav_tmp_dat = new short[5][];
        public string[][] sav_tmp_dat_name = new string[5][];
        public short[] bh_item_list = new short[233];
        public sbyte[] auto_brain_hosei_chk = new sbyte[4];
        public sbyte[] brain_action_time = new sbyte[4];
        public short[] btbg_act_koma = new short[20];
        public string[] ply_name_tbl = new string[8];
        public sbyte[,] job_brain_tbl = new sbyte[6, 14];
        public sbyte[] sort_chr_tbl = new sbyte[4];
        public short[] input_name = new short[18];
        public sbyte[][] map_item_max_keep_tbl = new sbyte[4][];
        public sbyte[] tbox_map_idx_tbl = new sbyte[32];
        public short[][] map_mon_put_dat = new short[6][];
        public short[] map_mon_use_img = new short[3];
        public short[][] map_mon_pat_tbl = new short[3][];
        public short[] btl_emy_lv = new short[6];
        public int[][] monster_dat_tbl = new int[6][];
        public int[] monster_dat_tbl_uni = new int[22];
        public short[] now_monster_group_tbl = new short[6];
        public int[] efe_para_fix = new int[4];
        public int[] e_pos = new int[2];
        /// <summary>
        /// There are 300 outer entries, each null until a size array is assigned. That is more than
        /// the 200 entries of texture_load_flg, so an index valid here may be out of range there.
        /// </summary>
        public short[][] _tex_size = new short[300][];
        /// <summary>
        /// These are four state arrays of two 64-bit elements each. C# arithmetic is unchecked by
        /// default, so shifts and multiplies on them wrap silently instead of throwing.
        /// </summary>
        public long[] srnd_x = new long[2];
        public long[] srnd_y = new long[2];
        public long[] srnd_z = new long[2];
        public long[] srnd_w = new long[2];
        /// <summary>
        /// The 256 entries cover exactly the index range 0 to 255. Indexing with a negative sbyte
        /// throws IndexOutOfRangeException, so mask it first; for example, -1 &amp; 0xFF gives 255.
        /// </summary>
        public long[] crc_table = new long[256];
        /// <summary>
        /// getItem, getItemEmyLv, getItemRareLv and getWepSetIdx share the length 14, so one index
        /// covers all four.
        /// </summary>
        public short[] getItem = new short[14];
        public short[] getItemEmyLv = new short[14];
        public short[] getItemRareLv = new short[14];
        public short[] getWepSetIdx = new short[14];
        public short[] image_ptn = new short[104];
        public short[] keep_wep_tbl = new short[6];
        public short[] keep_amr_tbl = new short[6];
        public short[] keep_ace_tbl = new short[6];
        public int[] ret_btl_pha = new int[5];
        public int[] keep_death_hp = new int[6];
        public int[][] draw_2d_req_efe_tbl = new int[10][];
        /// <summary>
        /// steal_item_no, steal_msg and steal_wep_set_idx share the length 24. The strings in
        /// steal_msg start null.
        /// </summary>
        public short[] steal_item_no = new short[24];
        public short[] btl_emy_no = new short[6];
        /// <summary>
        /// Each takara_ table has a _kp twin of the same length 6. Array.Copy can snapshot one into
        /// the other and restore it.
        /// </summary>
        public short[] takara_spd = new short[6];
        public short[] takara_item_idx = new short[6];
        public short[] takara_item_idx_kp = new short[6];
        public bool[] takara_kara_flg = new bool[6];
        public bool[] takara_kara_flg_kp = new bool[6];
        /// <summary>
        /// btl_get_skill, lvup_cnt and lvup_ani each create only four null inner references.
        /// </summary>
        public short[][] btl_get_skill = new short[4][];
        public short[] mon_set_area_tbl = new short[6];
        public sbyte[] req_sound = new sbyte[2];
        public sbyte[][] lvup_cnt = new sbyte[4][];
        public sbyte[][] lvup_ani = new sbyte[4][];
        public sbyte[] get_skill_tbl_idx = new sbyte[4];
        public sbyte[][] btl_mon_ev_cnt = new sbyte[6][];
        /// <summary>
        /// This is a three-level jagged array. Only the 4000 top-level references are allocated
        /// here, and each starts null. Both inner levels must be created before any element is
        /// written.
        /// </summary>
        public sbyte[][][] btl_dam_moji = new sbyte[4000][][];
        public sbyte[] btl_emy_atk_tag = new sbyte[6];
        public sbyte[] keep_chr_narabi = new sbyte[4];
        public sbyte[] stat_icon_draw_time = new sbyte[6];
        public bool[][] steal_end_chk = new bool[6][];
        public bool[][] btl_mon_ev_chk = new bool[6][];
        public bool[] death_dam_req_flg = new bool[4];
        public bool[] action_two_flg = new bool[12];
        public bool[] buki_kouka_chk_flg = new bool[12];
        public bool[] dam_bar_write_flg = new bool[6];
        public bool[] dam_tenmetu_flg = new bool[6];
        public sbyte[] tag_lock_idx = new sbyte[6];
        public string[] steal_msg = new string[24];
        public short[] steal_wep_set_idx = new short[24];
        public short[] mst_img_tbl = new short[6];
        /// <summary>
        /// HP, SP and the flag words are int, unlike the short stat tables below. Values above
        /// 32767 therefore fit in them without truncation.
        /// </summary>
        public int[] btl_chr_ptn = new int[12];
        public int[] btl_chr_hp = new int[12];
        public int[] btl_chr_hp_write = new int[12];
        public int[] btl_chr_hp_max = new int[12];
        public int[] btl_chr_sp = new int[12];
        public int[] btl_chr_sp_max = new int[12];
        public int[] btl_chr_sp_write = new int[12];
        public int[] btl_chr_bp_write = new int[12];
        public int[] btl_chr_flg = new int[12];
        public int[] btl_chr_flg2 = new int[12];
        public int[] btl_chr_flg3 = new int[12];
        public int[] dam_keep_tbl = new int[12];
        /// <summary>
        /// The stat tables are short. In C#, short + short evaluates as int, and casting the result
        /// back truncates. For example, 30000 + 5000 = 35000 becomes -30536 as a short.
        /// </summary>
        public short[] btl_chr_str = new short[12];
        public short[] btl_chr_str2 = new short[12];
        public short[] btl_chr_atk2 = new short[12];
        public short[] btl_chr_def = new short[12];
        public short[] btl_chr_def2 = new short[12];
        public short[] btl_chr_vit = new short[12];
        public short[] btl_chr_mnd = new short[12];
        public short[] btl_chr_mnd2 = new short[12];
        public short[] btl_chr_mdef = new short[12];
        public short[] btl_chr_mdef2 = new short[12];
        public short[] btl_chr_agl = new short[12];
        public short[] btl_chr_agl2 = new short[12];
        public int[] btl_chr_stat = new int[12];
        public short[] btl_chr_size = new short[12];
        public short[] btl_chr_turn = new short[12];
        public short[] btl_chr_skill = new short[12];
        public short[] btl_chr_img_no = new short[12];
        public short[] btl_chr_col_no = new short[12];
        public short[] btl_chr_img_idx = new short[12];
        public short[] btl_chr_add_str = new short[12];
        public short[] btl_chr_add_def = new short[12];
        public short[] btl_chr_add_agl = new short[12];
        public short[] btl_chr_add_mnd = new short[12];
        public short[] btl_chr_add_mdef = new short[12];
        public short[] btl_chr_add_str2 = new short[12];
        public short[] btl_chr_add_def2 = new short[12];
        public short[] btl_chr_add_agl2 = new short[12];
        public short[] btl_chr_add_mnd2 = new short[12];
        public short[] btl_chr_add_mdef2 = new short[12];
        /// <summary>
        /// The _keep arrays have the same length 12 as their source stat tables, so a whole-table
        /// Array.Copy fits exactly in either direction.
        /// </summary>
        public short[] btl_chr_str_keep = new short[12];
        public short[] btl_chr_def_keep = new short[12];
        public short[] btl_chr_mnd_keep = new short[12];
        public short[] btl_chr_mdef_keep = new short[12];
        public short[] btl_chr_agl_keep = new short[12];
        public short[] btl_chr_width = new short[12];
        public short[] btl_chr_height = new short[12];
        public float[] btl_chr_pos_ofsz = new float[12];
        public short[] btl_chr_alpha = new short[12];
        public float[] btl_chr_alpha_now = new float[12];
        /// <summary>
        /// These are rectangular 12 by 3 arrays of 36 floats, addressed as [unit, component]. They
        /// start at 0f, so a scale component reads 0, not 1, until it is written. btl_chr_scale_kp
        /// has the same shape, so Array.Copy can move all 36 values at once.
        /// </summary>
        public float[,] btl_chr_col = new float[12, 3];
        public float[,] btl_chr_scale = new float[12, 3];
        public float[,] btl_chr_scale_kp = new float[12, 3];
        public short[] emy_req_use_item = new short[6];
        public short[] btl_chr_ptn_chg = new short[12];
        /// <summary>
        /// The GameObject slots start null, and their lengths differ (8, 6, 10 and 8). An index
        /// valid in one array is not necessarily valid in another.
        /// </summary>
        public GameObject[] btl_efe_obj_id = new GameObject[8];
        public GameObject[] btl_efe_obj_id_emy = new GameObject[6];
        public GameObject[] btl_efe_obj_id_tag = new GameObject[10];
        public GameObject[] btl_efe_obj_id_ijou = new GameObject[8];
        /// <summary>
        /// btl_chr_stat_counter, btl_stat_chk_start_cnt and btl_stat_chk_max_cnt have one null
        /// inner reference per unit until they are assigned.
        /// </summary>
        public sbyte[][] btl_chr_stat_counter = new sbyte[12][];
        public sbyte[][] btl_stat_chk_start_cnt = new sbyte[12][];
        public sbyte[][] btl_stat_chk_max_cnt = new sbyte[12][];
        public sbyte[] btl_chr_skill_tag = new sbyte[12];
        public short[] btl_up_damage = new short[12];
        public sbyte[] btl_chr_lv = new sbyte[12];
        public sbyte[] btl_mst_tag_thk = new sbyte[6];
        public sbyte[] btl_mst_zoku = new sbyte[6];
        public sbyte[] btl_mst_skl_tbl_no = new sbyte[6];
        public sbyte[] btl_ref_draw_time = new sbyte[12];
        public sbyte[] skill_fore_use_flg = new sbyte[6];
        public sbyte[] btl_chr_vector = new sbyte[12];
        public short[] over_kill_num = new short[12];
        public sbyte[] btl_chr_ptn_chg_req = new sbyte[12];
        public sbyte[] renkei_atk_chr_idx = new sbyte[12];
        public sbyte[] skl_count = new sbyte[12];
        public bool[] nor_atk_hit_flg = new bool[12];
        public bool[] nor_atk_cri_flg = new bool[12];
        public bool[] renkei_atk_hit_flg = new bool[12];
        public bool[] renkei_atk_clr_flg = new bool[12];
        public float[] kp_add_mini_ofs_x = new float[12];
        public float[] kp_add_fuyuu_ofs_y = new float[12];
        public short[] use_zoku_tbl = new short[5];
        /// <summary>
        /// Each _req table has 30 rows, with 5, 7, 6, 4, 6 and 4 short columns respectively. The
        /// same row index is valid in all of them and in the Vector3 and Quaternion companions,
        /// which have two columns each.
        /// </summary>
        public short[,] btl_chr_alpha_req = new short[30, 5];
        public short[,] btl_chr_color_req = new short[30, 7];
        public short[,] btl_chr_trans_req = new short[30, 6];
        public Vector3[,] btl_chr_trans_reqf = new Vector3[30, 2];
        public short[,] btl_chr_rotate_req = new short[30, 4];
        /// <summary>
        /// Entries start as default(Quaternion), which is (0,0,0,0) and not the identity rotation.
        /// A row must be written before it is used as a rotation.
        /// </summary>
        public Quaternion[,] btl_chr_rotate_reqf = new Quaternion[30, 2];
        public short[,] btl_chr_scale_req = new short[30, 6];
        public short[,] btl_chr_scale_req2 = new short[30, 4];
        public Vector3[,] btl_chr_scale_req2f = new Vector3[30, 2];
        /// <summary>
        /// This is a 6 by 6 float block with no null rows. Every value starts at 0f.
        /// </summary>
        public float[,] btl_chr_pos_dat = new float[6, 6];
        public short[] btl_chr_senjyutu_set = new short[4];
        /// <summary>
        /// req_dam_tbl_num, req_dam_tbl, btl_tag_set_tbl and btl_dam_moji all have 4000 entries.
        /// Only req_dam_tbl needs its inner arrays created before use.
        /// </summary>
        public int[] req_dam_tbl_num = new int[4000];
        public short[][] req_dam_tbl = new short[4000][];
        public short[] btl_tag_set_tbl = new short[4000];
        public short[][] btl_emy_skill = new short[6][];
        public sbyte[] btl_chr_death_turn = new sbyte[6];
        public string[] btl_mon_name = new string[6];
        public int[] btl_chr_drain_damage = new int[12];
        public short[] btl_mst_thk = new short[6];
        public int[] btl_act_que_time_cnt = new int[12];
        /// <summary>
        /// This is a 12 by 2 table, one row for each entry of btl_act_que_tbl and its back-up copy
        /// of the same length.
        /// </summary>
        public short[,] keep_act_que_tbl = new short[12, 2];
        public short[] btl_act_que_tbl_back = new short[12];
        /// <summary>
        /// The four kp_ enemy flag arrays have six entries each. They start false, as the bool
        /// default.
        /// </summary>
        public bool[] kp_leader_emy_flg = new bool[6];
        public bool[] kp_kachin_emy_flg = new bool[6];
        public bool[] kp_big_emy_flg = new bool[6];
        public bool[] kp_small_emy_flg = new bool[6];
        /// <summary>
        /// MoveChr and the move_ tables declared up to move_blend_add_spd are indexed by a movement
        /// slot from 0 to 15. Their jagged members have one inner reference per slot, and each
        /// starts null.
        /// </summary>
        public int[] MoveChr = new int[16];
        public int[] move_pos_idx = new int[16];
        public int[] move_pos_cnt = new int[16];
        public int[] move_lop_flg = new int[16];
        public int[] move_wait_time = new int[16];
        public short[] move_chr_spd_mem = new short[16];
        /// <summary>
        /// For each slot s, move_pos_x[s] is null until a per-slot array is assigned. Reading it
        /// earlier throws NullReferenceException.
        /// </summary>
        public short[][] move_pos_x = new short[16][];
        public short[][] move_pos_y = new short[16][];
        public short[][] move_spd = new short[16][];
        public short[][] move_wait = new short[16][];
        public sbyte[][] move_muki = new sbyte[16][];
        public sbyte[][] move_jmp = new sbyte[16][];
        public sbyte[][] move_pyon_cnt = new sbyte[16][];
        public int[][] move_flg_set = new int[16][];
        public int[][] move_flg_clr = new int[16][];
        public sbyte[][] move_pyon_rot = new sbyte[16][];
        public sbyte[][] move_ang = new sbyte[16][];
        public sbyte[][] move_ang_cnt = new sbyte[16][];
        public sbyte[][] move_alpha = new sbyte[16][];
        public sbyte[][] move_alpha_time = new sbyte[16][];
        public sbyte[][] move_pyon_rot_frame = new sbyte[16][];
        public sbyte[][] move_draw_ofx = new sbyte[16][];
        public sbyte[][] move_draw_ofy = new sbyte[16][];
        public sbyte[][] move_blend_add = new sbyte[16][];
        public sbyte[][] move_blend_add_cnt = new sbyte[16][];
        public sbyte[][] move_blend_add_time = new sbyte[16][];
        public int[][] move_pos_z = new int[16][];
        public int[][] move_zspd = new int[16][];
        public int[] move_alpha_obj = new int[16];
        public int[] move_alpha_now = new int[16];
        public int[] move_alpha_spd = new int[16];
        public sbyte[] move_blend_add_base = new sbyte[16];
        public int[] move_blend_add_cnt_max = new int[16];
        public int[] move_blend_add_cnt_now = new int[16];
        public int[] move_blend_add_spd = new int[16];
        /// <summary>
        /// Most wk_move_ buffers have 20 entries, four more than the 16 movement slots. Their
        /// length is a separate limit from the slot count.
        /// </summary>
        public short[] wk_move_pos_x = new short[20];
        public short[] wk_move_pos_y = new short[20];
        public short[] wk_move_spd = new short[20];
        public short[] wk_move_wait = new short[20];
        public sbyte[] wk_move_muki = new sbyte[20];
        public sbyte[] wk_move_jmp = new sbyte[20];
        public sbyte[] wk_move_pyon_cnt = new sbyte[20];
        public int[] wk_move_flg_set = new int[20];
        public int[] wk_move_flg_clr = new int[20];
        public sbyte[] wk_move_pyon_rot = new sbyte[20];
        public sbyte[][] move_pru_cnt = new sbyte[16][];
        public sbyte[] wk_move_pru_cnt = new sbyte[20];
        public sbyte[] wk_move_ang = new sbyte[20];
        public sbyte[] wk_move_ang_cnt = new sbyte[20];
        public sbyte[] wk_move_alpha = new sbyte[20];
        public sbyte[] wk_move_alpha_time = new sbyte[20];
        public sbyte[] wk_move_pyon_rot_frame = new sbyte[20];
        public sbyte[] wk_move_draw_ofx = new sbyte[20];
        public sbyte[] wk_move_draw_ofy = new sbyte[20];
        public sbyte[] wk_move_blend_add = new sbyte[20];
        public sbyte[] wk_move_blend_add_cnt = new sbyte[16];
        public sbyte[] wk_move_blend_add_time = new sbyte[16];
        public int[] wk_move_pos_z = new int[20];
        public int[] wk_move_zspd = new int[20];
        /// <summary>
        /// move_efe_para is one level deeper than wk_move_efe_para, so a whole wk_move_efe_para
        /// array fits as a single element of move_efe_para. Assigning it stores a reference, so
        /// later writes to the work buffer also show through that slot.
        /// </summary>
        public sbyte[][][] move_efe_para = new sbyte[16][][];
        public sbyte[][] wk_move_efe_para = new sbyte[20][];
        public sbyte[][][] move_snd_para = new sbyte[16][][];
        public sbyte[][] wk_move_snd_para = new sbyte[20][];
        /// <summary>
        /// These are four-level arrays. Only 16 outer references exist, and the three inner levels
        /// have to be created before any element is written.
        /// </summary>
        public short[][][][] move_fset_para = new short[16][][][];
        public short[][][] wk_move_fset_para = new short[20][][];
        public short[][][][] move_hset_para = new short[16][][][];
        public short[][][] wk_move_hset_para = new short[20][][];
        public short[][][][] move_cmd_para = new short[16][][][];
        public short[][][] wk_move_cmd_para = new short[20][][];
        public short[][] move_ptn_num = new short[16][];
        public short[] wk_move_ptn_num = new short[20];
        public short[] scr_btl_wait = new short[4];
        public short[] scr_btl_wait_chr = new short[4];
        public int[] scr_btl_wait_dat = new int[4];
        public int[] scr_btl_wait_label = new int[4];
        public int[] btl_que_chr_pos_ini = new int[12];
        public short[] toki_btl_skl_use_select = new short[12];
        /// <summary>
        /// The gchr_ tables are parallel arrays of 180 entries, one slot per character. The group
        /// continues through gchr_height, and makFlgIdx has the same 180 length. The z coordinates
        /// are int while x and y are short, so only z can go past plus or minus 32767.
        /// </summary>
        public int[] gchr_atr_size_x = new int[180];
        public int[] gchr_atr_size_y = new int[180];
        public int[] gchr_flg = new int[180];
        public int[] gchr_flg2 = new int[180];
        public short[] gchr_x = new short[180];
        public short[] gchr_y = new short[180];
        public int[] gchr_z = new int[180];
        public short[] gchr_old_x = new short[180];
        public short[] gchr_old_y = new short[180];
        public int[] gchr_old_z = new int[180];
        public short[] gchr_object_x = new short[180];
        public short[] gchr_object_y = new short[180];
        public int[] gchr_object_z = new int[180];
        public short[] gchr_bef_x = new short[180];
        public short[] gchr_bef_y = new short[180];
        public int[] gchr_bef_z = new int[180];
        public short[] gchr_add_pru = new short[180];
        public sbyte[] gchr_add_pru_cnt = new sbyte[180];
        public sbyte[] gchr_rot_add = new sbyte[180];
        public sbyte[] gchr_rot_muki = new sbyte[180];
        public sbyte[] gchr_image_num = new sbyte[180];
        public sbyte[] gchr_char_type = new sbyte[180];
        public sbyte[] gchr_muki = new sbyte[180];
        public sbyte[] gchr_move_muki = new sbyte[180];
        public sbyte[] gchr_move_type = new sbyte[180];
        public sbyte[] gchr_atr_type = new sbyte[180];
        public sbyte[] gchr_ofs_x = new sbyte[180];
        public sbyte[] gchr_ofs_y = new sbyte[180];
        public short[] gchr_make_x = new short[180];
        public short[] gchr_make_y = new short[180];
        public int[] gchr_make_z = new int[180];
        public short[] gchr_spd = new short[180];
        public sbyte[] gchr_ptn_cnt = new sbyte[180];
        public sbyte[] gchr_make_muki = new sbyte[180];
        public sbyte[] gchr_old_move = new sbyte[180];
        public sbyte[] gchr_think_cnt = new sbyte[180];
        public sbyte[] gchr_act_cnt = new sbyte[180];
        public sbyte[] gchr_muki_chg = new sbyte[180];
        public sbyte[] gchr_eve = new sbyte[180];
        public sbyte[] gchr_fuk = new sbyte[180];
        public sbyte[] gchr_fuk_mode = new sbyte[180];
        public sbyte[] gchr_fuk_move_cnt = new sbyte[180];
        public sbyte[] gchr_ang_cnt = new sbyte[180];
        public sbyte[] gchr_ang_idx = new sbyte[180];
        public sbyte[] gchr_ang = new sbyte[180];
        public sbyte[] gchr_make_ang = new sbyte[180];
        public short[] gchr_hp_max = new short[180];
        public short[] gchr_bas_spd = new short[180];
        public sbyte[] gchr_rot_add_frame = new sbyte[180];
        public sbyte[] gchr_rot_add_frame_add = new sbyte[180];
        public int[] gchr_add_z = new int[180];
        public int[] gchr_add_zspd = new int[180];
        public sbyte[] gchr_stp_cnt = new sbyte[180];
        public short[] gchr_hp = new short[180];
        public sbyte[] gchr_blend_add_cnt = new sbyte[180];
        public sbyte[] gchr_blend_add_num = new sbyte[180];
        /// <summary>
        /// The bup arrays and the face, mouth and tere type arrays share the length 3, so one index
        /// from 0 to 2 covers the whole group.
        /// </summary>
        public short[] bupNum = new short[3];
        public short[] bupPosX = new short[3];
        public short[] bupPosY = new short[3];
        public sbyte[] bupOldNum = new sbyte[3];
        public sbyte[] bupImg = new sbyte[3];
        public short[] bupCnt = new short[3];
        public short[] bupChr = new short[3];
        public sbyte[] face_type = new sbyte[3];
        public sbyte[] mouth_type = new sbyte[3];
        public sbyte[] face_sub_type = new sbyte[3];
        public sbyte[] mouth_sub_type = new sbyte[3];
        public sbyte[] tere_type = new sbyte[3];
        public short[] mimic_idx_tbl = new short[8];
        /// <summary>
        /// The worp_ tables hold 120 parallel entries. worp_x_ofs, worp_y_ofs and makWorpIdx use
        /// the same length, so one index from 0 to 119 reaches all of them.
        /// </summary>
        public sbyte[] worp_flg = new sbyte[120];
        public short[] worp_x = new short[120];
        public short[] worp_y = new short[120];
        public int[] worp_atr_size_x = new int[120];
        public int[] worp_atr_size_y = new int[120];
        public sbyte[] worp_image_num = new sbyte[120];
        public sbyte[] worp_muki = new sbyte[120];
        public sbyte[] worp_height = new sbyte[120];
        public sbyte[] worp_para_cnt = new sbyte[120];
        /// <summary>
        /// Each worp_para row starts null. worp_para_cnt is a separate sbyte, capped at 127, and
        /// nothing ties it to the length of the inner array.
        /// </summary>
        public int[][] worp_para = new int[120][];
        public sbyte[] worp_map_name = new sbyte[120];
        public sbyte[] worp_bit_num = new sbyte[120];
        public int[] worp_target_atr_size_x = new int[120];
        public int[] worp_target_atr_size_y = new int[120];
        public bool[] kibako_open_chr_flg = new bool[6];
        public sbyte[] btl_req_wait_time = new sbyte[12];
        public sbyte[] stan_chk_flg = new sbyte[12];
        public int[] disp_pri_tbl = new int[12];
        public bool[] btl_req_wait_time_chk = new bool[12];
        public string menu_title = string.Empty;
        /// <summary>
        /// makFlgIdx matches the 180 gchr slots and makWorpIdx the 120 worp slots. makMedalIdx
        /// holds only index 0.
        /// </summary>
        public int[] makFlgIdx = new int[180];
        public int[] makWorpIdx = new int[120];
        public int[] makMstIdx = new int[10];
        public int[] makObjIdx = new int[60];
        public int[] makMedalIdx = new int[1];
        public int[] makParDat = new int[64];
        /// <summary>
        /// 262144 sbytes is 256 KiB, with 200 int entries alongside in scr_label. Bytes stored here
        /// follow the same negative-above-127 rule as local_buff.
        /// </summary>
        public sbyte[] scr_data = new sbyte[262144];
        public int[] scr_label = new int[200];
        /// <summary>
        /// scr_hensu and the mem_hensu, mem_hensu_q and mem_hensu_btl arrays are all 4000 shorts
        /// long. A whole-table Array.Copy between any two of them fits exactly, and every value is
        /// limited to -32768 to 32767.
        /// </summary>
        public short[] scr_hensu = new short[4000];
        public short[] mem_hensu = new short[4000];
        /// <summary>
        /// The four flag tables share the length 2000, half the length of the hensu tables. An
        /// index valid for a hensu table can therefore be out of range here.
        /// </summary>
        public sbyte[] scr_flg = new sbyte[2000];
        public sbyte[] mem_flg = new sbyte[2000];
        public short[] mem_hensu_q = new short[4000];
        public sbyte[] mem_flg_q = new sbyte[2000];
        public short[] mem_hensu_btl = new short[4000];
        public sbyte[] mem_flg_btl = new sbyte[2000];
        /// <summary>
        /// scr_msg, bk_scr_msg and bk_a_msg hold three strings each and start null. They line up
        /// with the three StringBuilders in a_msg.
        /// </summary>
        public string[] scr_msg = new string[3];
        public string[] bk_scr_msg = new string[3];
        public string[] bk_a_msg = new string[3];
        public int[] ret_idx = new int[8];
        public short[][] uin_posi = new short[4][];
        public string[] rnd_msg_tmp = new string[4];
        public short[] tefe_lock_tbl = new short[100];
        /// <summary>
        /// top_msg_tbl rows start null, and top_msg shares its 30 length.
        /// </summary>
        public short[][] top_msg_tbl = new short[30][];
        public string[] top_msg = new string[30];
        public int[] msg_num = new int[10];
        /// <summary>
        /// Each msg_if_jmp_ field holds two entries, so index 0 or 1 selects a matching set of map,
        /// label, position and muki values.
        /// </summary>
        public int[] msg_if_jmp_map = new int[2];
        public int[] msg_if_jmp_lavel = new int[2];
        public int[] msg_if_jmp_x = new int[2];
        public int[] msg_if_jmp_y = new int[2];
        public int[] msg_if_jmp_muki = new int[2];
        public short[] msg_if_jmp_lavel_adr = new short[2];
        public int[] scr_msg_cnt = new int[3];
        public int[] code_put_work = new int[10];
        public string[] code_put_work_str = new string[10];
        public string[] menu_one_page_data = new string[450];
        /// <summary>
        /// The efe_buff_ tables share 100 slots. The two Vector3 arrays start at the zero vector.
        /// </summary>
        public short[] efe_buff_data_efe_no = new short[100];
        public short[] efe_buff_data_efe_file_no = new short[100];
        public sbyte[] efe_buff_data_wait_cnt = new sbyte[100];
        public sbyte[] efe_buff_data_end_flg = new sbyte[100];
        public sbyte[] efe_buff_data_efe_ani_end_idx = new sbyte[100];
        public sbyte[] efe_buff_data_mode = new sbyte[100];
        public sbyte[] efe_buff_data_act_mode = new sbyte[100];
        public short[] efe_buff_data_mk_wait = new short[100];
        public Vector3[] efe_buff_hatudou_pos = new Vector3[100];
        public Vector3[] efe_buff_target_pos = new Vector3[100];
        public sbyte[] area_emy_idx_tbl = new sbyte[9];
        /// <summary>
        /// Unlike the string arrays, all three builders are created here. Append and Clear work on
        /// them without a null check.
        /// </summary>
        public System.Text.StringBuilder[] a_msg = new System.Text.StringBuilder[3]
        {
        new System.Text.StringBuilder(),
        new System.Text.StringBuilder(),
        new System.Text.StringBuilder()
        };
        public sbyte[] opt_sound_chg_flg = new sbyte[3];
        /// <summary>
        /// The map_top_obj_ tables are parallel arrays of 400 entries indexed together. Positions,
        /// speeds and times are int, while alpha and work values are short.
        /// </summary>
        public sbyte[] map_top_obj_use = new sbyte[400];
        public int[] map_top_obj_x = new int[400];
        public int[] map_top_obj_y = new int[400];
        public int[] map_top_obj_ptn = new int[400];
        public int[] map_top_obj_spdx = new int[400];
        public int[] map_top_obj_spdy = new int[400];
        public int[] map_top_obj_time = new int[400];
        public short[] map_top_obj_alpha = new short[400];
        public short[] map_top_obj_work = new short[400];
        /// <summary>
        /// The title_bg_ arrays share 10 entries.
        /// </summary>
        public int[] title_bg_x = new int[10];
        public int[] title_bg_y = new int[10];
        public sbyte[] title_bg_use = new sbyte[10];
        public int[] title_bg_spd = new int[10];
        public int[] kakoi_num = new int[5];
        /// <summary>
        /// The kotei_flo_ arrays are 16 parallel shorts.
        /// </summary>
        public short[] kotei_flo_num = new short[16];
        public short[] kotei_flo_x = new short[16];
        public short[] kotei_flo_y = new short[16];
        public short[] kotei_flo_sx = new short[16];
        public short[] kotei_flo_sy = new short[16];
        /// <summary>
        /// Every top_draw_ field is a two-element array, selected with the same index 0 or 1.
        /// </summary>
        public int[] top_draw_idx = new int[2];
        public int[] top_draw_x = new int[2];
        public int[] top_draw_y = new int[2];
        public short[] top_draw_pat = new short[2];
        public int[] top_draw_alpha = new int[2];
        public int[] top_draw_rgb_alpha = new int[2];
        public int[] top_draw_kage = new int[2];
        public short[] top_draw_mode = new short[2];
        public short[] top_draw_img_mode = new short[2];
        public short[] kakin_hensu = new short[20];
        public short[] keep_msg_game = new short[3];
        public int[] menu_move_time = new int[12];
        /// <summary>
        /// This is a 6 by 2 rectangular table of 12 ints. Read it as [row, column], since there are
        /// no separate row arrays.
        /// </summary>
        public int[,] eat_keep_data = new int[6, 2];
        public short[] custom_idx_list = new short[5];
        public short[] slot_param_mode = new short[4];
        public short[] slot_param_lv = new short[4];
        public int[] custom_exp_list = new int[150];
        public short[] tbox_wep_param = new short[10];
        public int[] efe_pos = new int[3];
        public short[] mst_no_keep_tbl = new short[6];
        public int[] sel_window_enable_tbl = new int[5];
        public short[] skill_gousei = new short[2];
        public short[] generate_data = new short[21];
        public short[] renzoku_wep_rare_save = new short[11];
        public int[] renzoku_wep_idx_save = new int[11];
        /// <summary>
        /// All six names start as string.Empty rather than null.
        /// </summary>
        public string[] bcombo_name_tbl = new string[6]
        {
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
        };
        public short[] bcombo_skl_keep_tbl = new short[5];
        public int[] bcombo_work_bk = new int[9];
        public short[] zukan_emy_skill = new short[9];
        /// <summary>
        /// map_data and the other 256-entry map tables that follow start with null rows, like
        /// map_emy_data.
        /// </summary>
        public int[][] map_data = new int[256][];
        public int[][] map_data_put = new int[256][];
        public sbyte[][] map_atr_cnt = new sbyte[256][];
        public sbyte[][] map_dat_height = new sbyte[256][];
        /// <summary>
        /// Copying ply_pos_buf into bk_ply_pos_buf with Array.Copy copies only the 12 row
        /// references, so both tables would then share the same inner arrays. A separate snapshot
        /// needs each row copied as well.
        /// </summary>
        public short[][] ply_pos_buf = new short[12][];
        public short[][] bk_ply_pos_buf = new short[12][];
        public short[] ply_sub_jmp_pos = new short[6];
        /// <summary>
        /// These continue the 180-entry gchr_ slot tables, plus the mst_ arrays of the same length,
        /// so a slot index is valid here too.
        /// </summary>
        public int[] gchr_spd_x = new int[180];
        public int[] gchr_spd_y = new int[180];
        public short[] gchr_stat_idx = new short[180];
        public short[] gchr_dmg = new short[180];
        public short[] gchr_dam_acm = new short[180];
        public short[] gchr_str = new short[180];
        public short[] gchr_def = new short[180];
        public short[] gchr_change = new short[180];
        public short[] gchr_wait_cnt = new short[180];
        public short[] mst_mov_par1 = new short[180];
        public short[] mst_mov_par2 = new short[180];
        public short[] gchr_think_val = new short[180];
        public sbyte[] gchr_bur_chr = new sbyte[180];
        public sbyte[] gchr_talk_flg = new sbyte[180];
        public sbyte[] gchr_spc = new sbyte[180];
        public sbyte[] gchr_alpha = new sbyte[180];
        public sbyte[] gchr_think_dat = new sbyte[180];
        public sbyte[] gchr_dam_cnt = new sbyte[180];
        public sbyte[] gchr_mtk_cnt = new sbyte[180];
        public sbyte[] gchr_atk_cnt = new sbyte[180];
        public sbyte[] gchr_out_cnt = new sbyte[180];
        public sbyte[] gchr_dam_sub = new sbyte[180];
        public sbyte[] gchr_weight = new sbyte[180];
        public sbyte[] gchr_dam_atb = new sbyte[180];
        public sbyte[] mst_nxt_stp = new sbyte[180];
        public sbyte[] mst_mov_typ = new sbyte[180];
        public sbyte[] mst_mov_tim = new sbyte[180];
        public sbyte[] gchr_rot_cnt = new sbyte[180];
        /// <summary>
        /// One null inner reference exists per gchr slot until assigned.
        /// </summary>
        public sbyte[][] gchr_height = new sbyte[180][];
        public int[] ply_fmov_x = new int[2];
        public int[] ply_fmov_y = new int[2];
        public int[] ply_fmov_spd = new int[2];
        public int[] ply_fmov_spd_x = new int[2];
        public int[] ply_fmov_spd_y = new int[2];
        public sbyte[] ply_fmov_muki = new sbyte[2];
        /// <summary>
        /// Each of these holds two 64-bit entries. Bit operations on them wrap silently, like all
        /// unchecked long arithmetic.
        /// </summary>
        public long[] suberi_key = new long[2];
        public long[] chr_ptn_lock = new long[2];
        public short[] chr_ptn_lock_wait = new short[2];
        public short[] ply_spd_chg = new short[2];
        public short[] ply_dam = new short[2];
        public int[] v2_scr_now_x = new int[2];
        public int[] v2_scr_now_y = new int[2];
        public int[] v2_add_scr_x = new int[2];
        public int[] v2_add_scr_y = new int[2];
        public int[] v2_old_scr_x = new int[2];
        public int[] v2_old_scr_y = new int[2];
        /// <summary>
        /// These match the 120 worp_ slots, so the same index applies.
        /// </summary>
        public int[] worp_x_ofs = new int[120];
        public int[] worp_y_ofs = new int[120];
        /// <summary>
        /// lift_chr_num and lift_chr_flg are parallel 10-entry int arrays.
        /// </summary>
        public int[] lift_chr_num = new int[10];
        public int[] lift_chr_flg = new int[10];
        /// <summary>
        /// The gchr_up_disp_ arrays are eight parallel entries, separate from the 180 gchr slots.
        /// </summary>
        public short[] gchr_up_disp_img = new short[8];
        public short[] gchr_up_disp_pat = new short[8];
        public short[] gchr_up_disp_x = new short[8];
        public short[] gchr_up_disp_y = new short[8];
        public short[] gchr_up_disp_pri = new short[8];
        public short[] gchr_up_disp_alp = new short[8];
        public short[] gchr_up_disp_zom = new short[8];
        public short[] bom_act_mov_pos = new short[2];
        public short[] bom_act_mov_sub = new short[2];
        public short[] throw_chk_pos = new short[2];
        public short[] ply_efe_zan_x = new short[2];
        public short[] ply_efe_zan_y = new short[2];
        public sbyte[] ply_efe_zan_vec = new sbyte[2];
        public short[] ply_rec_hp = new short[2];
        public short[] ply_rec_mp = new short[2];
        public short[] ply_rec_hpDec = new short[2];
        public short[] ply_rec_mpDec = new short[2];
        public sbyte[] ply_rec_hpCnt = new sbyte[2];
        public sbyte[] ply_rec_mpCnt = new sbyte[2];
        public sbyte[] ply_fsh_hpCnt = new sbyte[2];
        public sbyte[] ply_fsh_mpCnt = new sbyte[2];
        public short[] chr_eve_pos_fall_x = new short[2];
        public short[] chr_eve_pos_fall_y = new short[2];
        public short[] ply_act_mov_pos = new short[6];
        public short[] ply_act_mov_sub = new short[6];
        public int[] oldMapX = new int[2];
        public int[] oldMapY = new int[2];
        public sbyte[] mst_eve_thk = new sbyte[20];
        public int[] mst_eve_num = new int[20];
        public int[] mst_eve_pat = new int[20];
        /// <summary>
        /// The brk_ arrays share 10 entries.
        /// </summary>
        public sbyte[] brk_hit_atr = new sbyte[10];
        public sbyte[] brk_hit_cnt = new sbyte[10];
        public short[] brk_chr_x = new short[10];
        public short[] brk_chr_y = new short[10];
        public sbyte[] ply_slw_efe_cnt = new sbyte[2];
        public int[] ply_slw_cnt = new int[2];
        public short[] ply_rep_pos_flg = new short[2];
        public sbyte[] sikake_num = new sbyte[2];
        public short[] sikake_chk_y = new short[2];
        /// <summary>
        /// Two outer references are created, and each starts null.
        /// </summary>
        public sbyte[][] hako_nose_chr = new sbyte[2][];
        /// <summary>
        /// The itemDsp arrays are eight parallel entries. Positions are int while speeds are short.
        /// </summary>
        public sbyte[] itemDspTch = new sbyte[8];
        public short[] itemDspCnt = new short[8];
        public short[] itemDspEfe = new short[8];
        public short[] itemDspIdx = new short[8];
        public int[] itemDspPosX = new int[8];
        public int[] itemDspPosY = new int[8];
        public int[] itemDspBseX = new int[8];
        public int[] itemDspBseY = new int[8];
        public short[] itemDspSpdX = new short[8];
        public short[] itemDspSpdY = new short[8];
        /// <summary>
        /// atrWlk, atrWlkCnt and chgWlk share 600 entries.
        /// </summary>
        public short[] atrWlk = new short[600];
        public short[] atrWlkCnt = new short[600];
        public short[] chgWlk = new short[600];
        public int[] draw_chr_line_fall = new int[2];
        public int[] draw_chr_zoom_fall = new int[2];
        public int[] draw_chr_zoom_idx_fall = new int[2];
        public int[] draw_fall_line_fall = new int[2];
        /// <summary>
        /// Every tama_ field is declared with a single element, so index 0 is the only valid index
        /// until an array is replaced.
        /// </summary>
        public int[] tama_sch = new int[1];
        public int[] tama_ofs_chr = new int[1];
        public int[] tama_flg = new int[1];
        public int[] tama_x = new int[1];
        public int[] tama_y = new int[1];
        public int[] tama_spd = new int[1];
        public int[] tama_spd_x = new int[1];
        public int[] tama_spd_y = new int[1];
        public int[] tama_spd_add = new int[1];
        public int[] tama_han = new int[1];
        public int[] tama_han_add = new int[1];
        public int[] tama_zan_x = new int[1];
        public int[] tama_zan_y = new int[1];
        public int[] tama_zan2_x = new int[1];
        public int[] tama_zan2_y = new int[1];
        public int[] tama_bef_zan_x = new int[1];
        public int[] tama_bef_zan_y = new int[1];
        public int[] tama_bef_zan2_x = new int[1];
        public int[] tama_bef_zan2_y = new int[1];
        public short[] tama_zof_x = new short[1];
        public short[] tama_zof_y = new short[1];
        public short[] tama_size_x = new short[1];
        public short[] tama_size_y = new short[1];
        public short[] tama_str = new short[1];
        public short[] tama_tim = new short[1];
        public short[] tama_deg = new short[1];
        public short[] tama_deg_add = new short[1];
        public short[] tama_near_search_deg = new short[1];
        public short[] tama_img = new short[1];
        public short[] tama_img_pat = new short[1];
        public short[] tama_img_pat_base = new short[1];
        public short[] tama_zan_pat = new short[1];
        public short[] tama_zan_pat2 = new short[1];
        public short[] tama_next_spd = new short[1];
        public short[] tama_next_deg = new short[1];
        public short[] tama_wait = new short[1];
        public short[] tama_life_cnt = new short[1];
        public short[] tama_make_chr = new short[1];
        public short[] tama_alpha = new short[1];
        public short[] tama_zoom = new short[1];
        public short[] tama_search_wait = new short[1];
        public short[] tama_search_dis = new short[1];
        public short[] tama_think_wait = new short[1];
        public short[] tama_data = new short[1];
        /// <summary>
        /// These sbyte counters are capped at 127. Incrementing past that wraps to -128 under
        /// unchecked arithmetic.
        /// </summary>
        public sbyte[] tama_map_not_hit_cnt = new sbyte[1];
        public sbyte[] tama_cnt = new sbyte[1];
        public sbyte[] tama_near_search_cnt = new sbyte[1];
        public sbyte[] tama_lv = new sbyte[1];
        public sbyte[] tama_efe = new sbyte[1];
        public sbyte[] tama_blink = new sbyte[1];
        public sbyte[] tama_height = new sbyte[1];
        public sbyte[] tama_ani_cnt = new sbyte[1];
        public sbyte[] tama_next = new sbyte[1];
        public sbyte[] tama_next_cnt = new sbyte[1];
        public sbyte[] tama_next_fre = new sbyte[1];
    }
}
