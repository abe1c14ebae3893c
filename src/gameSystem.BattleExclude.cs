/*
 * Battle routines on the shared app state: one takes a combatant out of battle, one reads who is
 * acting, and one applies a stat change or status to a target. Indices below btl_ply_max are the
 * player side and the rest are monsters; every routine uses this split to choose counters,
 * messages or offsets. Stat changes (flg 4 to 7) go through para_chg_dat_set. Statuses go through
 * btl_status_set, and only when it reports a hit does the code set counters and request an effect
 * placed by efe_pos_set.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Knocks combatant idx out of battle: zeroes both HP values, removes it from the action queue
	/// and updates the death counts. A monster also leaves the area data, and btl_mst_max drops by
	/// one.
	/// </summary>
	private void jyogai_set(gameSystem.GameLib app, int idx)
	{
		app.btl_chr_hp [idx] = (app.btl_chr_hp_write [idx] = 0);
		btl_que_chr_del (app, idx);
		app.btl_chr_death++;
		if (idx < app.btl_ply_max) {
			app.btl_ply_death++;
		} else {
			area_data_del (app, idx);
			app.btl_mst_max--;
		}
		// These three masks clear flag bits before the out-of-battle bit is set on the next line,
		// so no earlier state survives the removal.
		app.btl_chr_flg [idx] &= 802844672;
		app.btl_chr_flg [idx] &= -1111515137;
		app.btl_chr_flg2 [idx] &= -1067265;
		app.btl_chr_flg [idx] |= 524288;
		app.bcombo_ply_flg = false;
		if (japan) {
			// The message wording depends on the acting character at the head of the queue, not on
			// idx.
			if (app.btl_act_que_tbl [0] < app.btl_ply_max) {
				btl_msg_log_set2 (app, "弾き飛ばした！", KEY_DIR_16);
			} else {
				btl_msg_log_set2 (app, "弾き飛ばされた！", KEY_DIR_16);
			}
		} else if (app.btl_act_que_tbl [0] < app.btl_ply_max) {
			btl_msg_log_set2 (app, "Deflected!", KEY_DIR_16);
		} else {
			btl_msg_log_set2 (app, "Deflected!", KEY_DIR_16);
		}
		// The scale slot is counted from the first monster. For example, idx = btl_ply_max + 2
		// uses KEY_DIR_SC_DN + 2, and its first scale value is set to 0.
		M_postScale (KEY_DIR_SC_DN + idx - app.btl_ply_max, 0f, app.btl_chr_scale [idx, 1], app.btl_chr_scale [idx, 2]);
	}

	/// <summary>
	/// Returns the character at the head of the action queue, which is the current actor.
	/// </summary>
	private int btl_skl_act_cha_get(gameSystem.GameLib app)
	{
		int chrIdx = app.btl_act_que_tbl [0];
		return chrIdx;
	}

	/// <summary>
	/// Dispatches on flg. Values 4 to 7 change a stat through para_chg_dat_set and mark the status
	/// display for redraw. Every other handled value is a status; its counter and effect are
	/// applied only on a hit.
	/// </summary>
	private void kyoutuu_stat_set(gameSystem.GameLib app, int tag, int flg, int num, int rnd, int wait, int miss_flg)
	{
		int ofs = 0;
		// Cleared on entry so that a hit left over from an earlier call cannot trigger a status
		// branch.
		app.attack_hit_flg = false;
		if (flg == 4) {
			ofs = -50;
			// A monster target gets a smaller offset unless btl_esc_flg is set. For example, with
			// flg 4 on tag = btl_ply_max and no escape, ofs is -25.
			if (!app.btl_esc_flg && tag >= app.btl_ply_max) {
				ofs = -25;
			}
			// When btl_com_dat is 8, the second counter value passed is 5 instead of 8.
			if (app.btl_com_dat == 8) {
				para_chg_dat_set (app, tag, num, wait, 4, 5, 5, KEY_DIR_1, ofs, miss_flg);
			} else {
				para_chg_dat_set (app, tag, num, wait, 4, 5, 8, KEY_DIR_1, ofs, miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		} else if (flg == 7) {
			ofs = -50;
			if (!app.btl_esc_flg && tag >= app.btl_ply_max) {
				ofs = -25;
			}
			if (app.btl_com_dat == 8) {
				para_chg_dat_set (app, tag, num, wait, 7, 5, 5, KEY_DIR_4, ofs, miss_flg);
			} else {
				para_chg_dat_set (app, tag, num, wait, 7, 5, 8, KEY_DIR_4, ofs, miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		} else if (flg == 6) {
			ofs = -50;
			if (!app.btl_esc_flg && tag >= app.btl_ply_max) {
				ofs = -25;
			}
			if (app.btl_com_dat == 8) {
				para_chg_dat_set (app, tag, num, wait, 6, 5, 5, KEY_DIR_3, ofs, miss_flg);
			} else {
				para_chg_dat_set (app, tag, num, wait, 6, 5, 8, KEY_DIR_3, ofs, miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		} else if (flg == 5) {
			ofs = -50;
			if (!app.btl_esc_flg && tag >= app.btl_ply_max) {
				ofs = -25;
			}
			if (app.btl_com_dat == 8) {
				para_chg_dat_set (app, tag, num, wait, 5, 5, 5, KEY_DIR_2, ofs, miss_flg);
			} else {
				para_chg_dat_set (app, tag, num, wait, 5, 5, 8, KEY_DIR_2, ofs, miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		} else if (flg == 11) {
			btl_status_set (app, tag, flg, rnd);
			// btl_status_set, given rnd, decides whether the status lands. Without a hit, nothing
			// else happens.
			if (app.attack_hit_flg) {
				app.btl_chr_flg [tag] |= 262144;
				stat_counter_set (app, tag, 4, 5, 8);
				// In the status branches ofs is still 0, so the effect is placed with no offset.
				efe_pos_set (app, tag, ofs);
				effect_request (293, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == KEY_DIR_1) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				app.btl_chr_flg [tag] |= 65536;
				stat_counter_set (app, tag, 5, 5, 8);
				efe_pos_set (app, tag, ofs);
				effect_request (295, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == KEY_DIR_SC_DN) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				stat_counter_set (app, tag, KEY_DIR_18, 5, 8);
				efe_pos_set (app, tag, ofs);
				effect_request (294, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == 10) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				if (app.btl_com_dat == 8) {
					stat_counter_set (app, tag, 2, 4, 4);
				} else {
					stat_counter_set (app, tag, 2, 5, 8);
				}
				efe_pos_set (app, tag, ofs);
				effect_request (278, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == KEY_DIR_SC_UP) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				stat_counter_set (app, tag, 6, 5, 8);
				efe_pos_set (app, tag, ofs);
				effect_request (300, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == 9) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				stat_counter_set (app, tag, 1, 5, 8);
				efe_pos_set (app, tag, ofs);
				effect_request (277, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
			}
		} else if (flg == KEY_DIR_2) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				// If the target already has bit 256, the mask clears it together with bit 65536,
				// and no counter or effect is applied.
				if ((app.btl_chr_stat [tag] & 256) != 0) {
					app.btl_chr_stat [tag] &= -65793;
				} else {
					if (app.btl_com_dat == 8) {
						stat_counter_set (app, tag, 0, 4, 4);
					} else {
						stat_counter_set (app, tag, 0, 5, 8);
					}
					efe_pos_set (app, tag, ofs);
					effect_request (301, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
				}
			}
		} else if (flg == 8) {
			btl_status_set (app, tag, flg, rnd);
			if (app.attack_hit_flg) {
				// Mirrors the KEY_DIR_2 branch but tests bit 65536. The same mask clears both
				// bits.
				if ((app.btl_chr_stat [tag] & 65536) != 0) {
					app.btl_chr_stat [tag] &= -65793;
				} else {
					stat_counter_set (app, tag, 3, 5, 8);
					efe_pos_set (app, tag, ofs);
					effect_request (296, app.efe_pos [0], app.efe_pos [1], app.efe_pos [2], tag + 1, wait, btl_efe_size_get (app, tag), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f));
				}
			}
		}
	}
}
