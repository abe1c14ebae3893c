/*
 * Turns keyboard keys, analog-stick bits and pad buttons into twelve virtual buttons that move the
 * menu cursor and make selections, and lets an option grid swap saved button assignments. Each
 * frame icade_key_event_chk picks the first table row whose key fired, using icade_key_idx_get and
 * the key_code_event_*_chk switches. It resolves that row's virtual button, sometimes through
 * sys_save, and calls icade_setState, which records held state and per-source type bits and sets
 * sys_key_flg and cursor deltas. When nothing fired, icade_key_err_release_chk instead releases
 * buttons whose keys are all up. icade_opt_chk consumes one-shot triggers for an option grid and
 * applies the reassignment swap, and small helpers derive pulsing values from gameLibWork.sysTim.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

using HashTable = System.Collections.Hashtable;



public partial class gameSystem
{
	/// <summary>
	/// Handles one option grid whose rows are indexed by check_dim_key_csr_y. idx_cnt_tbl gives
	/// each row's option count and syssave_idx_tbl its sys_save slot, with a 0 entry ending that
	/// table. typ_tbl, when present, gives each row's kind, and kind 1 marks rows whose values are
	/// swapped. The method first consumes icade_btn_num_trg, then applies any pending request in
	/// icade_opt_chg_btn.
	/// </summary>
	private void icade_opt_chk(sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl, sbyte[] typ_tbl)
	{
		int i;
		GameLib temp_Game_Lib;
		int b;
		int ofs_cnt;
		int idx_cnt;
		int csr_save_idx;
		int cx;
		int j;
		int syssave_idx;
		int syssave_val;
		if (icade_btn_num_trg != -1) {
			// Virtual button 1 is the one icade_setState maps to x+1. When the cursor sits on
			// column 0 it jumps to the row's last column, otherwise icade_csr_move_num_set gets
			// the current position. With 3 options, x=0 becomes 2.
			if (icade_btn_num_trg == 1) {
				if (check_dim_key_csr_x == 0) {
					check_dim_key_csr_x = idx_cnt_tbl[check_dim_key_csr_y] - 1;
				}
				else {
					icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
				}
			}
			else if (icade_btn_num_trg == 3) {
				if (check_dim_key_csr_x == idx_cnt_tbl[check_dim_key_csr_y] - 1) {
					check_dim_key_csr_x = 0;
				}
				else {
					icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
				}
			}
			// Buttons 0 and 2 change row, so the column is reset for the new row: kind-1 rows
			// start at 0, and other rows start at their value in sys_save.
			if (icade_btn_num_trg == 0 || icade_btn_num_trg == 2) {
				temp_Game_Lib = gameLibWork;
				b = 0;
				// A null typ_tbl treats every row as kind 0.
				if (typ_tbl != null) {
					b= (int)typ_tbl[check_dim_key_csr_y];
				}
				csr_save_idx = syssave_idx_tbl[check_dim_key_csr_y];
				switch (b)
				{
				case 1: check_dim_key_csr_x = 0;
					break;
				default: check_dim_key_csr_x = gameLibWork.sys_save[csr_save_idx];
					break;
				}
				icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
			}
			// Resetting to -1 means the trigger is acted on only once.
			icade_btn_num_trg = -1;
		}
		// Reassignment needs typ_tbl; without it, a pending icade_opt_chg_btn is left as it is.
		if (icade_opt_chg_btn != -1 && typ_tbl != null) {
			temp_Game_Lib = gameLibWork;
			i = 0;
			ofs_cnt = idx_cnt = 0;
			// Converts the flat option number icade_opt_chg_num into a row by summing row counts.
			// With counts {3,4,2} and number 5, row 0 covers 0-2, 5 is not below 3, so ofs becomes
			// 3 and row 1 (3-6) is chosen. The loop has no bound, so the number must be below the
			// total count.
			while (true) {
				idx_cnt = idx_cnt_tbl[i];
				if (icade_opt_chg_num < ofs_cnt + idx_cnt) {
					break;
				}
				ofs_cnt += idx_cnt;
				i++;
			}
			cx = i;
			csr_save_idx = syssave_idx_tbl[cx];
			syssave_val = gameLibWork.sys_save[csr_save_idx];
			// Nothing changes when the row already holds the requested value.
			if (syssave_val != icade_opt_chg_btn) {
				i = 0;
				// Scans the other kind-1 rows for one already holding the requested value and
				// swaps the two, so each value stays on one row. After a swap, snd_req_sub is
				// called, the table is saved under SYS_KEY_BUTTON_ON and icade_joy_data_work_set
				// is run.
				while (syssave_idx_tbl[i] != 0) {
					if (cx != i) {
						if (typ_tbl[i] == 1) {
							j = syssave_idx_tbl[i];
							syssave_idx = gameLibWork.sys_save[j];
							if (syssave_idx == icade_opt_chg_btn) {
								// Both writes come before data_idx_save, so the saved table holds
								// the finished swap.
								gameLibWork.sys_save[j] = (sbyte)syssave_val;
								gameLibWork.sys_save[csr_save_idx] = (sbyte)icade_opt_chg_btn;
								snd_req_sub(temp_Game_Lib, KEY_DIR_8, 1);
								data_idx_save(temp_Game_Lib, gameLibWork.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
								icade_joy_data_work_set();
							}
						}
					}
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Returns a zoom value that rises from 100 to 105 and falls back over twelve ticks of
	/// gameLibWork.sysTim, one entry per tick.
	/// </summary>
	private int icade_csr_zoom_get()
	{
		int i;
		int[] zoom_tbl = new int[]
		{
			100,
			101,
			102,
			103,
			104,
			105,
			105,
			104,
			103,
			102,
			101,
			100,
			-1
		}
		;
		GameLib temp_Game_Lib = gameLibWork;
		// Counts entries up to the -1 sentinel, giving a cycle length of 12. For example, sysTim
		// 14 gives 14 % 12 = 2, which returns 102.
		i = 0;
		while (zoom_tbl[i] != -1)
		{
			i++;
		}
		return zoom_tbl[gameLibWork.sysTim % i];
	}

	/// <summary>
	/// Uses a wait of 2, so each table entry lasts two ticks.
	/// </summary>
	private int icade_col_par_get()
	{
		return icade_col_par_get_sub(2, gameLibWork.sysTim);
	}

	/// <summary>
	/// Returns a value from a ten-entry table that falls from 100 to 50 and back, moving one entry
	/// every wait ticks. With wait 2 and time 9: 9 / 2 = 4 and 4 % 10 = 4, which returns 50. wait
	/// must not be 0.
	/// </summary>
	private int icade_col_par_get_sub(int wait, int time)
	{
		int i;
		int[] col_par = new int[]
		{
			100,
			87,
			75,
			62,
			50,
			50,
			62,
			75,
			87,
			100,
			-1
		}
		;
		GameLib temp_Game_Lib = gameLibWork;
		i = 0;
		while (col_par[i] != -1)
		{
			i++;
		}
		return col_par[time / wait % i];
	}

	/// <summary>
	/// Cycles through ten table entries, one per sysTim tick. The table is mirrored, so the
	/// sequence runs out to its middle and back, and each middle entry is held for two ticks.
	/// </summary>
	private int icade_fnt_col_get()
	{
		int i;
		int[] col_tbl = new int[]
		{
			16777215,
			14737632,
			12632256,
			10526880,
			8421504,
			8421504,
			10526880,
			12632256,
			14737632,
			16777215,
			-1
		}
		;
		GameLib temp_Game_Lib = gameLibWork;
		i = 0;
		while (col_tbl[i] != -1)
		{
			i++;
		}
		return col_tbl[gameLibWork.sysTim % i];
	}

	/// <summary>
	/// True when any of virtual buttons 0 to 3, the ones icade_setState turns into cursor moves, is
	/// held.
	/// </summary>
	private bool icade_move_key_on()
	{
		bool on2;
		int i;
		on2 = false;
		i = 0;
		while (i <= 3)
		{
			if (!icade_button_selected[i])
			{
			}
			else
			{
				on2 = true;
				break;
			}
			i++;
		}
		return on2;
	}

	/// <summary>
	/// -1 marks the selection as unset, so icade_key_csr_get takes the caller's value on its next
	/// call.
	/// </summary>
	private void icade_key_csr_init()
	{
		shared_data._selNum = -1;
	}

	/// <summary>
	/// Seeds the selection lazily: only the first call after icade_key_csr_init applies csr, and
	/// later calls return the stored value and ignore csr.
	/// </summary>
	private int icade_key_csr_get(int csr)
	{
		if (shared_data._selNum == -1)
		{
			icade_key_csr_set(csr);
		}
		return shared_data._selNum;
	}

	/// <summary>
	/// Stores the selection and positions the cursor through check_dem_key_csr_pos_set, passing -1
	/// as the second argument.
	/// </summary>
	private void icade_key_csr_set(int csr)
	{
		shared_data._selNum = csr;
		check_dem_key_csr_pos_set(csr, -1);
	}

	/// <summary>
	/// Clears held state and source bits for indices below KEY_DIR_SC_UP, and resets the current
	/// source, the on-count and the joy memory. icade_active is left unchanged.
	/// </summary>
	private void icade_init()
	{
		int i;
		for (i = 0; i < KEY_DIR_SC_UP; i += 1)
		{
			icade_button_selected[i] = false;
			icade_button_type[i] = 0;
		}
		dim_key_reset();
		code_escape_on = code_menu_on = false;
		icade_button_type_now = -1;
		icade_btn_on_cnt = 0;
		icade_joy_mem = 0;
	}
	/// <summary>
	/// button must be a single bit from 1 to 2048, and it becomes index 0-11 (16 gives 4). Any
	/// other value, including 0 or several bits, is ignored.
	/// </summary>
	private void icade_setState(bool state, int button)
	{
		int temp_int;
		temp_int = -1;
		switch (button)
		{
		case 1:
			temp_int = 0;
			break;
		case 2:
			temp_int = 1;
			break;
		case 4:
			temp_int = 2;
			break;
		case 8:
			temp_int = 3;
			break;
		case 16:
			temp_int = 4;
			break;
		case 32:
			temp_int = 5;
			break;
		case 64:
			temp_int = 6;
			break;
		case 128:
			temp_int = 7;
			break;
		case 256:
			temp_int = 8;
			break;
		case 512:
			temp_int = 9;
			break;
		case 1024:
			temp_int = 10;
			break;
		case 2048:
			temp_int = 11;
			break;
		}
		if (temp_int >= 0)
		{
			// While icade_active is false, every event is dropped.
			if (icade_active)
			{
				// icade_button_type keeps one bit per input source (icade_button_type_now) for
				// each button. A press adds the current source's bit, while a release clears all
				// bits at once.
				if (icade_button_type_now != -1)
				{
					if (state)
					{
						icade_button_type[temp_int] |= (short)(1 << icade_button_type_now);
					}
					else
					{
						icade_button_type[temp_int] = 0;
					}
				}
				// Only a change of held state reaches the cursor logic, so a repeated press of a
				// held button does nothing further.
				if (icade_button_selected[temp_int] != state)
				{
					icade_button_selected[temp_int] = state;
					// A new press is taken only when sys_key_flg is 0; it sets the flag to 1, a
					// wait of 8 and icade_btn_num. Indices 4 and up set sys_menu_csr_select to 1
					// when they equal the value in sys_save[102]. Indices 0-3 set a one-step
					// cursor delta.
					if (state && sys_key_flg == 0)
					{
						sys_key_flg = 1;
						sys_key_wait = 8;
						icade_btn_num = temp_int;
						if (temp_int >= 4)
						{
							if (temp_int == gameLibWork.sys_save[102])
							{
								sys_menu_csr_select = 1;
							}
						}
						else
						{
							switch (temp_int)
							{
							case 0:
								sys_menu_csr_add_x = 0;
								sys_menu_csr_add_y = -1;
								break;
							case 2:
								sys_menu_csr_add_x = 0;
								sys_menu_csr_add_y = 1;
								break;
							case 3:
								sys_menu_csr_add_x = -1;
								sys_menu_csr_add_y = 0;
								break;
							case 1:
								sys_menu_csr_add_x = 1;
								sys_menu_csr_add_y = 0;
								break;
							}
						}
					}
					else
					{
						// A release, or a press while sys_key_flg is already nonzero, moves a
						// nonzero flag to 3. For indices 4 and up, a selection state of 2 becomes
						// -1 and any other state becomes 0.
						if (sys_key_flg != 0)
						{
							sys_key_flg = 3;
						}
						if (temp_int >= 4)
						{
							if (sys_menu_csr_select == 2)
							{
								sys_menu_csr_select = -1;
							}
							else
							{
								sys_menu_csr_select = 0;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Both wrappers take the bit mask, not the index.
	/// </summary>
	private void icade_buttonDown(int button)
	{
		icade_setState(true, button);
	}

	private void icade_buttonUp(int button)
	{
		icade_setState(false, button);
	}

	/// <summary>
	/// Searches column 0 for keyCode row by row, stopping at the row whose column 0 is -1. Returns
	/// the row, or -1 when the code is absent.
	/// </summary>
	private int icade_key_code_tbl_idx_get(int keyCode)
	{
		int i;
		int idx;
		idx = -1;
		i = 0;
		while (icade_key_code_tbl[i][0] != -1)
		{
			if (icade_key_code_tbl[i][0] == keyCode)
			{
				idx = i;
				break;
			}
			i++;
		}
		return idx;
	}

	/// <summary>
	/// Reports whether the input behind a table code went down this frame. Codes 4-23 and 34-40 are
	/// keyboard keys, and 24-27 are bits 1, 64, 8 and 128 of chk_real_ana_key_trg. Codes 28-33 are
	/// Input_GetButtonDown indices in non-sequential order (28→4, 31→5, 29→6, 30→7, 32→9, 33→8).
	/// Unlisted codes give false.
	/// </summary>
	private bool key_code_event_down_chk(int code)
	{
		bool on2 = false;
		switch (code)
		{
		case 4:
			on2 = (Input.GetKeyDown(KeyCode.Y) ? true : false);
			break;
		case 5:
			on2 = (Input.GetKeyDown(KeyCode.H) ? true : false);
			break;
		case 6:
			on2 = (Input.GetKeyDown(KeyCode.U) ? true : false);
			break;
		case 7:
			on2 = (Input.GetKeyDown(KeyCode.J) ? true : false);
			break;
		case 8:
			on2 = (Input.GetKeyDown(KeyCode.I) ? true : false);
			break;
		case 9:
			on2 = (Input.GetKeyDown(KeyCode.K) ? true : false);
			break;
		case 10:
			on2 = (Input.GetKeyDown(KeyCode.O) ? true : false);
			break;
		case 11:
			on2 = (Input.GetKeyDown(KeyCode.L) ? true : false);
			break;
		case 16:
			on2 = (Input.GetKeyDown(KeyCode.T) ? true : false);
			break;
		case 17:
			on2 = (Input.GetKeyDown(KeyCode.R) ? true : false);
			break;
		case 18:
			on2 = (Input.GetKeyDown(KeyCode.F) ? true : false);
			break;
		case 19:
			on2 = (Input.GetKeyDown(KeyCode.N) ? true : false);
			break;
		case 20:
			on2 = (Input.GetKeyDown(KeyCode.M) ? true : false);
			break;
		case 21:
			on2 = (Input.GetKeyDown(KeyCode.P) ? true : false);
			break;
		case 22:
			on2 = (Input.GetKeyDown(KeyCode.G) ? true : false);
			break;
		case 23:
			on2 = (Input.GetKeyDown(KeyCode.V) ? true : false);
			break;
		case 24:
			if ((chk_real_ana_key_trg & 1) != 0)
			{
				on2 = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key_trg & 64) != 0)
			{
				on2 = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key_trg & 8) != 0)
			{
				on2 = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key_trg & 128) != 0)
			{
				on2 = true;
			}
			break;
		case 28:
			on2 = (Input_GetButtonDown(4) ? true : false);
			break;
		case 31:
			on2 = (Input_GetButtonDown(5) ? true : false);
			break;
		case 29:
			on2 = (Input_GetButtonDown(6) ? true : false);
			break;
		case 30:
			on2 = (Input_GetButtonDown(7) ? true : false);
			break;
		case 32:
			on2 = (Input_GetButtonDown(9) ? true : false);
			break;
		case 33:
			on2 = (Input_GetButtonDown(8) ? true : false);
			break;
		case 34:
			on2 = (Input.GetKeyDown(KeyCode.Return) ? true : false);
			break;
		case 35:
			on2 = (Input.GetKeyDown(KeyCode.F1) ? true : false);
			break;
		case 36:
			on2 = (Input.GetKeyDown(KeyCode.F2) ? true : false);
			break;
		case 37:
			on2 = (Input.GetKeyDown(KeyCode.F3) ? true : false);
			break;
		case 38:
			on2 = (Input.GetKeyDown(KeyCode.F4) ? true : false);
			break;
		case 39:
			on2 = (Input.GetKeyDown(KeyCode.F5) ? true : false);
			break;
		case 40:
			on2 = (Input.GetKeyDown(KeyCode.F6) ? true : false);
			break;
		}
		return on2;
	}

	/// <summary>
	/// The release counterpart, using the same code map. For analog codes, a release means a bit
	/// that was set in chk_real_ana_key_old is now clear in chk_real_ana_key.
	/// </summary>
	private bool key_code_event_up_chk(int code)
	{
		bool on2;
		on2 = false;
		switch (code)
		{
		case 4:
			on2 = (Input.GetKeyUp(KeyCode.Y) ? true : false);
			break;
		case 5:
			on2 = (Input.GetKeyUp(KeyCode.H) ? true : false);
			break;
		case 6:
			on2 = (Input.GetKeyUp(KeyCode.U) ? true : false);
			break;
		case 7:
			on2 = (Input.GetKeyUp(KeyCode.J) ? true : false);
			break;
		case 8:
			on2 = (Input.GetKeyUp(KeyCode.I) ? true : false);
			break;
		case 9:
			on2 = (Input.GetKeyUp(KeyCode.K) ? true : false);
			break;
		case 10:
			on2 = (Input.GetKeyUp(KeyCode.O) ? true : false);
			break;
		case 11:
			on2 = (Input.GetKeyUp(KeyCode.L) ? true : false);
			break;
		case 16:
			on2 = (Input.GetKeyUp(KeyCode.T) ? true : false);
			break;
		case 17:
			on2 = (Input.GetKeyUp(KeyCode.R) ? true : false);
			break;
		case 18:
			on2 = (Input.GetKeyUp(KeyCode.F) ? true : false);
			break;
		case 19:
			on2 = (Input.GetKeyUp(KeyCode.N) ? true : false);
			break;
		case 20:
			on2 = (Input.GetKeyUp(KeyCode.M) ? true : false);
			break;
		case 21:
			on2 = (Input.GetKeyUp(KeyCode.P) ? true : false);
			break;
		case 22:
			on2 = (Input.GetKeyUp(KeyCode.G) ? true : false);
			break;
		case 23:
			on2 = (Input.GetKeyUp(KeyCode.V) ? true : false);
			break;
		case 24:
			if ((chk_real_ana_key_old & 1) != 0 && (chk_real_ana_key & 1) == 0)
			{
				on2 = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key_old & 64) != 0 && (chk_real_ana_key & 64) == 0)
			{
				on2 = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key_old & 8) != 0 && (chk_real_ana_key & 8) == 0)
			{
				on2 = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key_old & 128) != 0 && (chk_real_ana_key & 128) == 0)
			{
				on2 = true;
			}
			break;
		case 28:
			on2 = (Input_GetButtonUp(4) ? true : false);
			break;
		case 31:
			on2 = (Input_GetButtonUp(5) ? true : false);
			break;
		case 29:
			on2 = (Input_GetButtonUp(6) ? true : false);
			break;
		case 30:
			on2 = (Input_GetButtonUp(7) ? true : false);
			break;
		case 32:
			on2 = (Input_GetButtonUp(9) ? true : false);
			break;
		case 33:
			on2 = (Input_GetButtonUp(8) ? true : false);
			break;
		case 34:
			on2 = (Input.GetKeyUp(KeyCode.Return) ? true : false);
			break;
		case 35:
			on2 = (Input.GetKeyUp(KeyCode.F1) ? true : false);
			break;
		case 36:
			on2 = (Input.GetKeyUp(KeyCode.F2) ? true : false);
			break;
		case 37:
			on2 = (Input.GetKeyUp(KeyCode.F3) ? true : false);
			break;
		case 38:
			on2 = (Input.GetKeyUp(KeyCode.F4) ? true : false);
			break;
		case 39:
			on2 = (Input.GetKeyUp(KeyCode.F5) ? true : false);
			break;
		case 40:
			on2 = (Input.GetKeyUp(KeyCode.F6) ? true : false);
			break;
		}
		return on2;
	}

	/// <summary>
	/// Gives the current held state for the same code map, which the stuck-key check uses to
	/// confirm a key is still down.
	/// </summary>
	private bool key_code_event_now_chk(int code)
	{
		bool on2;
		on2 = false;
		switch (code)
		{
		case 4:
			on2 = (Input.GetKey(KeyCode.Y) ? true : false);
			break;
		case 5:
			on2 = (Input.GetKey(KeyCode.H) ? true : false);
			break;
		case 6:
			on2 = (Input.GetKey(KeyCode.U) ? true : false);
			break;
		case 7:
			on2 = (Input.GetKey(KeyCode.J) ? true : false);
			break;
		case 8:
			on2 = (Input.GetKey(KeyCode.I) ? true : false);
			break;
		case 9:
			on2 = (Input.GetKey(KeyCode.K) ? true : false);
			break;
		case 10:
			on2 = (Input.GetKey(KeyCode.O) ? true : false);
			break;
		case 11:
			on2 = (Input.GetKey(KeyCode.L) ? true : false);
			break;
		case 16:
			on2 = (Input.GetKey(KeyCode.T) ? true : false);
			break;
		case 17:
			on2 = (Input.GetKey(KeyCode.R) ? true : false);
			break;
		case 18:
			on2 = (Input.GetKey(KeyCode.F) ? true : false);
			break;
		case 19:
			on2 = (Input.GetKey(KeyCode.N) ? true : false);
			break;
		case 20:
			on2 = (Input.GetKey(KeyCode.M) ? true : false);
			break;
		case 21:
			on2 = (Input.GetKey(KeyCode.P) ? true : false);
			break;
		case 22:
			on2 = (Input.GetKey(KeyCode.G) ? true : false);
			break;
		case 23:
			on2 = (Input.GetKey(KeyCode.V) ? true : false);
			break;
		case 24:
			if ((chk_real_ana_key & 1) != 0)
			{
				on2 = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key & 64) != 0)
			{
				on2 = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key & 8) != 0)
			{
				on2 = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key & 128) != 0)
			{
				on2 = true;
			}
			break;
		case 28:
			on2 = (Input_GetButton(4) ? true : false);
			break;
		case 31:
			on2 = (Input_GetButton(5) ? true : false);
			break;
		case 29:
			on2 = (Input_GetButton(6) ? true : false);
			break;
		case 30:
			on2 = (Input_GetButton(7) ? true : false);
			break;
		case 32:
			on2 = (Input_GetButton(9) ? true : false);
			break;
		case 33:
			on2 = (Input_GetButton(8) ? true : false);
			break;
		case 34:
			on2 = (Input.GetKey(KeyCode.Return) ? true : false);
			break;
		case 35:
			on2 = (Input.GetKey(KeyCode.F1) ? true : false);
			break;
		case 36:
			on2 = (Input.GetKey(KeyCode.F2) ? true : false);
			break;
		case 37:
			on2 = (Input.GetKey(KeyCode.F3) ? true : false);
			break;
		case 38:
			on2 = (Input.GetKey(KeyCode.F4) ? true : false);
			break;
		case 39:
			on2 = (Input.GetKey(KeyCode.F5) ? true : false);
			break;
		case 40:
			on2 = (Input.GetKey(KeyCode.F6) ? true : false);
			break;
		}
		return on2;
	}

	/// <summary>
	/// Returns the first table row whose event fired this frame, or -1. A column 3 of 0 watches the
	/// press edge, and any other value watches the release edge. Only one row is reported per call,
	/// so table order decides which of several simultaneous events is handled first.
	/// </summary>
	private int icade_key_idx_get()
	{
		int i;
		int idx;
		idx = -1;
		i = 0;
		while (icade_key_code_tbl[i][0] != -1)
		{
			if (icade_key_code_tbl[i][3] == 0)
			{
				if (key_code_event_down_chk(icade_key_code_tbl[i][0]))
				{
					idx = i;
					break;
				}
			}
			else if (key_code_event_up_chk(icade_key_code_tbl[i][0]))
			{
				idx = i;
				break;
			}
			i++;
		}
		return idx;
	}

	/// <summary>
	/// Column 2 holds the virtual button index directly. If bit 4096 is set, its low 12 bits are
	/// instead a sys_save slot whose value is used: 4198 &amp; 4095 = 102, so the button is
	/// sys_save[102]. This lookup is how swapped assignments take effect.
	/// </summary>
	private int icade_key_code_idx_get(int id)
	{
		int idx;
		idx = icade_key_code_tbl[id][2];
		if ((idx & 4096) != 0)
		{
			idx &= 4095;
			idx = gameLibWork.sys_save[idx];
		}
		return idx;
	}

	/// <summary>
	/// Releases virtual buttons that are held for a source whose keys all read as up. Only rows
	/// with column 1 and column 3 both equal to 1 are examined, and only when the button's type
	/// bits include the row's source from column 4.
	/// </summary>
	private void icade_key_err_release_chk()
	{
		int i;
		int j;
		int bit;
		int on_bak;
		int btn_num;
		on_bak = 0;
		btn_num = 0;
		i = 0;
		while (icade_key_code_tbl[i][0] != -1)
		{
			if (icade_key_code_tbl[i][1] == 1 && icade_key_code_tbl[i][3] == 1)
			{
				j = icade_key_code_idx_get(i);
				if (icade_button_selected[j] && (icade_button_type[j] & 1 << icade_key_code_tbl[i][4]) != 0)
				{
					// on_bak records buttons that some row still reports as held. Once it is set,
					// later rows cannot mark that button, and a held row also clears an earlier
					// mark. A button is therefore released only when every matching row reads its
					// key as up. Bits are 1 << j, so indices must stay below 31.
					bit = 1 << j;
					if ((on_bak & bit) == 0 && !key_code_event_now_chk(icade_key_code_tbl[i][0]))
					{
						// The source of the last marked row is left in icade_button_type_now for
						// the releases below.
						icade_button_type_now = icade_key_code_tbl[i][4];
						btn_num |= bit;
					}
					else
					{
						on_bak |= bit;
						btn_num &= ~bit;
					}
				}
			}
			i++;
		}
		if (btn_num != 0)
		{
			i = 0;
			// Releases are sent as bit masks through icade_buttonUp, and only for indices below
			// KEY_DIR_SC_UP.
			while (i < KEY_DIR_SC_UP)
			{
				if ((btn_num & 1 << i) != 0)
				{
					icade_buttonUp(1 << i);
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Per-frame entry point. A fired row is sent as a press when column 1 is 0 and as a release
	/// otherwise. Its source is set first, so icade_setState records the right type bit. When no
	/// row fired, stuck buttons are released instead.
	/// </summary>
	public void icade_key_event_chk()
	{
		int i;
		int j;
		if ((i = icade_key_idx_get()) >= 0)
		{
			j = icade_key_code_idx_get(i);
			icade_button_type_now =icade_key_code_tbl[i][4];
			if (icade_key_code_tbl[i][1] == 0)
			{
				icade_buttonDown(1 << j);
			}
			else
			{
				icade_buttonUp(1 << j);
			}
		}
		else
		{
			icade_key_err_release_chk();
		}
		// icade_setState ignores events until this flag is set, so an event found on the call that
		// first sets it has no effect.
		if (!icade_active)
		{
			icade_active = true;
		}
	}

	private class PTN_DRAW
	{
		public short cnt;

		public short[] ptn;//An array of size 2

		public PTN_DRAW(int _cnt, int ptn1, int ptn2)
		{

			// Unchecked casts narrow the int arguments, so values outside the short range wrap.
			cnt = (short)_cnt;
			ptn = new short[2];
			ptn[0] = (short)ptn1;
			ptn[1] = (short)ptn2;
		}
	}

	private class GCHR_PTN_CTRL
	{
		/// <summary>
		/// tbl and cut stay null, and the shorts stay 0, until a caller assigns them.
		/// </summary>
		public gameSystem.PTN_DRAW[] tbl;
		public short[] cut;
		public short num;
		public short img;
		public short ptn_idx;
		public short ptn_cnt;
	}

	private class COBWEB_DAT
	{
		public sbyte typ;

		public sbyte ini;

		public short posX;

		public short posY;

		public short sizX;

		public short sizY;

		public short ptntyp;

		/// <summary>
		/// Narrows each int to its field type. typ and ini must fit in -128 to 127, and the rest in
		/// the short range, or they wrap.
		/// </summary>
		public COBWEB_DAT(int _typ, int _ini, int _posX, int _posY, int _sizX, int _sizY, int _ptntyp)
		{

			typ = (sbyte)_typ;
			ini = (sbyte)_ini;
			posX = (short)_posX;
			posY = (short)_posY;
			sizX = (short)_sizX;
			sizY = (short)_sizY;
			ptntyp = (short)_ptntyp;
		}
	}

	private class COBWEB_TBL
	{
		public gameSystem.COBWEB_DAT[] adr;

		public short mapNum;

		public COBWEB_TBL(gameSystem.COBWEB_DAT[] _adr, int _mapNum)
		{

			// Keeps a reference to the given array rather than copying it.
			adr = _adr;
			mapNum = (short)_mapNum;
		}
	}

	private class COBWEB_TCB
	{
		public sbyte act;

		public sbyte ptn;

		public sbyte ptn_mem;

		public sbyte par;

		public short timer;
	}

	private class COBWEB_CTRL
	{
		/// <summary>
		/// tcb starts null, since nothing here allocates it.
		/// </summary>
		public gameSystem.COBWEB_TCB[] tcb;

		public sbyte typ;

		public sbyte ini;

		public short ptntyp;

		public short posX;

		public short posY;

		public short sizX;

		public short sizY;

		public short mapX;

		public short mapY;

		public short cntX;

		public short cntY;
	}

	private class SHARED_DATA
	{


		public long menuKeyChk;

		public long analog_key_dir_flg;

		public long analog_key_dir_flg_old;

		public float sound_main_vol;

		public int[] all_img = new int[256];

		public int sound_init_flg;

		public int se_not_req;

		public int sound_all_stop_flg;

		public int _soundFlg;

		public int bgm_no;

		public int bgm_wait;

		public int offwidth;

		public int offheight;

		public int err_code;

		public int enable_vol;

		public int dialog_put_flg;

		public int crack_flg;

		public int spc_record_flg;

		public int touch_sensor_flg;

		public int sys_key_req_wait;

		public int analog_gage_y;

		public int analog_key_dir_idx_old;

		public int spr_req_cnt;

		public int[] analog_gage_x_w = new int[4];

		public int[] analog_gage_y_w = new int[4];

		public int frate_high;

		public int system_nor_font;

		public int system_small_font;

		public int system_font;

		public int[] sys_tex_font = new int[15];

		public int sys_window_flg;

		public int syswindow_key_on_wait;

		public int chr_key_icon_flg;

		public int key_spr_not_draw;

		public int not_chg_bgm;

		public int menu_select_flg;

		public int StringEdgeFlg;

		public int texture_spr_zoom;

		public int main_menu_flg;

		public int menu_str_num;

		public int menu_spr_start_no;

		public int sys_spc_col_flg;

		public int sys_2d_ofs_x;

		public int sys_2d_ofs_y;

		public int fill_tex_no;

		public int map_write_texture;

		public int old_color_r;

		public int old_color_g;

		public int old_color_b;

		public int old_color_a;

		public int now_col;

		public int draw_string_add_x;

		public int code_string_add_x_w;

		public int sys_flag_3gs;

		public int dl_file_per;

		public int dl_file_mode;

		public int chg_bgm;

		public int scr_bgm_stop;

		public short menu_ply_idx;

		public short[,] menu_spr_ptn = new short[4, 4];

		public int menu_one_select;

		public int _cur_sel_wait;

		/// <summary>
		/// -1 means no selection is set; icade_key_csr_get fills it on its next call.
		/// </summary>
		public int _selNum;

		public int _cur_next;

		public int _cur;

		public int not_sel_cnt;

		public int key_off_stop_cnt;

		public int menu_timer;

		public int key_deg;

		/// <summary>
		/// The array starts with 11 null references, and each KeyOfs must be created before use.
		/// </summary>
		public gameSystem.KeyOfs[] key_disp_ofs = new gameSystem.KeyOfs[11];

		public short cut_cen_idx;

		public short draw_counter;

		public int efe_pri;

		/// <summary>
		/// Every array here has a fixed length set at construction, so indices must stay below it.
		/// </summary>
		public short[] efe_tex_center = new short[436];

		public short[] one_draw_efe_idx = new short[10];

		public int eve_skip_adr;

		public int kyu_timer;

		public int btl_scr_ofs_x;

		public int btl_scr_ofs_x_sub;

		public int btl_scr_ofs_spd;

		public short[] efe_buff_data_x = new short[100];

		public short[] efe_buff_data_y = new short[100];

		public short[] efe_buff_data_z = new short[100];

		public short[] efe_buff_data_flg = new short[100];

		public short[] efe_buff_data_efe_no = new short[100];

		public sbyte alpha_mode;

		public sbyte back_shake;

		public sbyte precious_menu_flg;

		public sbyte result_menu_flg;

		public sbyte pause_flg;

		public sbyte scr_bgm_set_flg;

		public sbyte system_key_wait;

		public bool gamIniFlg;

		public sbyte sprite_hanten_flg;

		public sbyte effect_data_num;

		public sbyte now_effect_draw_flg;

		public sbyte efe_chr_draw_flg;

		public sbyte wait_ofs;

		public sbyte draw_3d_flg;

		public sbyte effect_req_cnt;

		public short efe_req_idx_start;
	}

	private class KeyOfs
	{

		public short ofsX;

		public short ofsY;
	}

	private class KeyPos
	{

		public short posX;

		public short posY;

		public short sizX;

		public short sizY;

		public short ofsX;

		public short ofsY;

		public short hitX;

		public short hitY;

		public short minX;

		public short minY;

		public short maxX;

		public short maxY;

		public short areaL;

		public short areaR;

		public short areaU;

		public short areaD;

		public short[] rendou;

		/// <summary>
		/// Copies each int into a short, wrapping out-of-range values, and keeps rendou by
		/// reference.
		/// </summary>
		public KeyPos(int posX, int posY, int sizX, int sizY, int ofsX, int ofsY, int hitX, int hitY, int minX, int minY, int maxX, int maxY, int areaL, int areaR, int areaU, int areaD, short[] rendou)
		{

			this.posX = (short)posX;
			this.posY = (short)posY;
			this.sizX = (short)sizX;
			this.sizY = (short)sizY;
			this.ofsX = (short)ofsX;
			this.ofsY = (short)ofsY;
			this.hitX = (short)hitX;
			this.hitY = (short)hitY;
			this.minX = (short)minX;
			this.minY = (short)minY;
			this.maxX = (short)maxX;
			this.maxY = (short)maxY;
			this.areaL = (short)areaL;
			this.areaR = (short)areaR;
			this.areaU = (short)areaU;
			this.areaD = (short)areaD;
			this.rendou = rendou;
		}
	}

	private class FontStrReqPos
	{

		public float x;

		public float y;

		public float r;

		public float b;

		public UnityEngine.Color col;

		public int flg;

		public string str;

		public int cx;

		public int cy;

		public int cw;

		public int ch;

		public int font_idx;
	}

	public class KATAMUKI
	{

		public float x;

		public float y;

		public float z;

		public int init_wait;

		public KATAMUKI()
		{
			// The chained assignment sets z, then y, then x to 0.
			this.x = (this.y = this.z = 0);
			this.init_wait = 0;
		}
	}

	public class GameWork
	{


		public long analog_key_dir_flg = 0;

		public long analog_key_dir_flg_old = 0;

		public int analog_key_dir_idx = 0;

		public int analog_key_dir_idx_old = 0;

		public int key_deg;

		public int key_dis;

		public int analog_gage_x = 0;

		public int analog_gage_y = 0;

		public int analog_gage_x_w = 0;

		public int analog_gage_y_w = 0;

		public string msg;

		public long key_buff;

		public long key;

		public long key_trg;

		public long key_cnter;

		public long key_cnt;

		public int gameMode;

		public long up_key;
	}

	public class ObjAniReq
	{
		
		public int obj_idx;

		public int mode;

		public int wait;

		public float fade_time;

		public string ani_name;
	}
}
