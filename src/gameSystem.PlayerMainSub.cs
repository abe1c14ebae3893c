public partial class gameSystem
{
	/// <summary>
	/// Returns 0 whatever its arguments are.
	/// </summary>
	private int player_main_sub(gameSystem.GameLib app, int num)
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// Returns 1 when any one of three sources grants top speed: the sys_save[9] setting, active
	/// boots per boots_chk, or a positive value in column 2 of the held boss-battle item. Calling
	/// boots_chk here can also reload app.boots_time as a side effect.
	/// </summary>
	private int speed_max_chk(gameSystem.GameLib app)
	{
		int result = 0;
		if (app.sys_save[9] != 0 || this.boots_chk(app) || this.bos_war_item_spc_chk(app, 2) > 0)
		{
			result = 1;
		}
		return result;
	}

	private void boots_ctrl(gameSystem.GameLib app)
	{
		// scr_hensu[269 + plyIdx] selects the character slot, and scr_hensu[3722 + slot] is the
		// counter the boots draw on. While that counter is zero, the timer is left as it is.
		int num = (int)app.scr_hensu[269 + app.plyIdx];
		if (app.scr_hensu[3722 + num] > 0)
		{
			int num2 = app.boots_time;
			// A running timer ticks down once per call. Reaching zero costs one counter unit,
			// except while the held boss item's column 2 is nonzero, which makes the boots free.
			// Removing the equipment zeroes the timer at once.
			if (num2 > 0)
			{
				if (this.soubi_status_chk(app, app.plyIdx, 61440) == 0)
				{
					num2 = 0;
				}
				else
				{
					num2--;
					if (num2 <= 0 && this.bos_war_item_spc_chk(app, 2) == 0)
					{
						app.scr_hensu[3722 + num]--;
						if ((int)app.scr_hensu[3722 + num] < 0)
						{
							app.scr_hensu[3722 + num] = 0;
						}
					}
				}
			}
			else
			{
				// A new period is loaded as the equipment status times 6. For example, status 5
				// gives 30 calls per counter unit. Nothing is spent on the call that reloads.
				num2 = this.soubi_status_chk(app, app.plyIdx, 61440);
				num2 *= 6;
			}
			app.boots_time = num2;
		}
	}

	/// <summary>
	/// Uses the same counter and reload rule as boots_ctrl but never decrements, so it may reload
	/// app.boots_time itself. It reports true when the timer is running or chk_ply_spc flag 8 is
	/// set. Message wait state 3 and a script lock always force false.
	/// </summary>
	private bool boots_chk(gameSystem.GameLib app)
	{
		bool result = false;
		int num = (int)app.scr_hensu[269 + app.plyIdx];
		if (app.scr_hensu[3722 + num] > 0)
		{
			int num2 = app.boots_time;
			if (num2 > 0)
			{
				if (this.soubi_status_chk(app, app.plyIdx, 61440) == 0)
				{
					num2 = 0;
				}
			}
			else
			{
				num2 = this.soubi_status_chk(app, app.plyIdx, 61440);
				num2 *= 6;
			}
			app.boots_time = num2;
			if (num2 > 0 || this.chk_ply_spc(app, app.plyIdx, 8) != 0)
			{
				result = true;
			}
		}
		if (result && (app.scr_msg_wait == 3 || this.Scr_lock_chk(app)))
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Spike time is bought in blocks. When spike_time is zero, status times 5 units are taken from
	/// the character's counter, and that becomes the new spike_time. If the counter holds less than
	/// the cost, nothing is taken and spike_time stays 0. For example, status 2 and counter 25
	/// leave the counter at 15 and spike_time at 10.
	/// </summary>
	private bool spike_chk(gameSystem.GameLib app)
	{
		bool result = false;
		int num = (int)app.scr_hensu[269 + app.plyIdx];
		if (app.spike_time == 0)
		{
			int num2 = this.soubi_status_chk(app, app.plyIdx, 53248);
			if (num2 > 0)
			{
				num2 *= 5;
				if ((int)app.scr_hensu[3722 + num] < num2)
				{
					num2 = 0;
				}
				app.scr_hensu[3722 + num] -= (short)num2;
				if ((int)app.scr_hensu[3722 + num] < 0)
				{
					app.scr_hensu[3722 + num] = 0;
				}
			}
			app.spike_time = num2;
		}
		else
		{
			// A nonzero spike_time on entry already counts as active for this call.
			result = true;
		}
		// Ticks the running spike time down by one. If the equipment is gone, the local value is
		// cleared so this call's result falls back to chk_ply_spc flag 6.
		int num4 = app.spike_time;
		if (num4 > 0)
		{
			if (this.soubi_status_chk(app, app.plyIdx, 53248) == 0)
			{
				num4 = 0;
			}
			else
			{
				num4--;
				app.spike_time = num4;
			}
		}
		if (num4 > 0 || this.chk_ply_spc(app, app.plyIdx, 6) != 0)
		{
			result = true;
		}
		return result;
	}

	private void srip_spc_key_set(gameSystem.GameLib app)
	{
		// Maps the move direction to an input mask. Codes 0 to 3 give single bits (64, 1, 128, 8).
		// Codes 4 to 7 give the OR of the two axis bits they combine (65, 129, 136, 72), which
		// matches the diagonal codes move_muki_get2 returns. Nothing runs while worpWalkOld is
		// positive.
		app.not_srip_cnt = 0;
		if (app.worpWalkOld <= 0)
		{
			long num = 0L;
			switch (app.gchr_move_muki[app.plyIdx])
			{
			case 0:
				num = 64L;
				break;
			case 1:
				num = 1L;
				break;
			case 2:
				num = 128L;
				break;
			case 3:
				num = 8L;
				break;
			case 4:
				num = 65L;
				break;
			case 5:
				num = 129L;
				break;
			case 6:
				num = 136L;
				break;
			case 7:
				num = 72L;
				break;
			}
			// A joy_memo of -1 disables injection. Only bits inside mask 201 (1|8|64|128) are
			// forwarded. The sources are tried in order: joy_memo, then joy_chk, then the
			// facing-derived mask. joySripKey only triggers the last one and is cleared each time
			// a key is set.
			if (app.joy_memo != -1L)
			{
				if ((app.joy_memo & 201L) != 0L)
				{
					// The hold length is 120 / (60 / cel_move_cnt). For example, with cel_move_cnt
					// 4: 60/4 = 15, then 120/15 = 8.
					this.spc_key_set(app, app.joy_memo & 201L, 120 / (60 / (int)gameSystem.cel_move_cnt), 1);
					app.joySripKey = 0L;
				}
				else if (num != 0L && ((app.joy_chk & 201L) != 0L || (app.joySripKey & 201L) != 0L))
				{
					if ((app.joy_chk & 201L) != 0L)
					{
						this.spc_key_set(app, app.joy_chk & 201L, 120 / (60 / (int)gameSystem.cel_move_cnt), 1);
						app.joy = app.joy_chk;
						app.joySripKey = 0L;
					}
					else
					{
						this.spc_key_set(app, num & 201L, 120 / (60 / (int)gameSystem.cel_move_cnt), 1);
						app.joy = num;
						app.joySripKey = 0L;
					}
				}
			}
		}
	}

	private void ply_pos_correct(gameSystem.GameLib app, int num, int spd)
	{
		// The step is capped at one cell move, 60 / cel_move_cnt.
		if (spd > 60 / (int)gameSystem.cel_move_cnt)
		{
			spd = 60 / (int)gameSystem.cel_move_cnt;
		}
		// Snaps the character down to a multiple of spd on each axis. For example, x 130 with spd
		// 15 has remainder 10 and becomes 120. The remainder is taken from gchr_x but subtracted
		// from gchr_object_x, and both fields then take that result. ply_fmov holds the same
		// position times 65536.
		int num2 = (int)(app.gchr_x[num] % (short)spd);
		int num3 = (int)(app.gchr_y[num] % (short)spd);
		if (num2 != 0)
		{
			app.gchr_x[num] = (app.gchr_object_x[num] -= (short)num2);
			app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
		}
		if (num3 != 0)
		{
			app.gchr_y[num] = (app.gchr_object_y[num] -= (short)num3);
			app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
		}
	}

	private sbyte line_hit_chk(gameSystem.GameLib app, int num, int chkNum)
	{
		// Sizes minus one give the far edge inclusively. Each probe uses chkNum's centre point.
		int num2 = (int)(app.gchr_atr_size_x[num] - 1);
		int num3 = (int)(app.gchr_atr_size_y[num] - 1);
		int num4 = (int)app.gchr_object_x[chkNum] + (int)app.gchr_atr_size_x[chkNum] / 2;
		int num5 = (int)app.gchr_object_y[chkNum] + (int)app.gchr_atr_size_y[chkNum] / 2;
		// When chkNum's centre x lies within num's width, the result is decided vertically. Num
		// below chkNum gives 1, and num above it gives 3. These are the move_muki_get codes for
		// heading from num toward chkNum.
		if ((int)app.gchr_x[num] <= num4 && (int)app.gchr_x[num] + num2 >= num4)
		{
			if ((int)app.gchr_y[num] >= (int)app.gchr_object_y[chkNum] + ((int)app.gchr_atr_size_y[chkNum] - 1))
			{
				return 1;
			}
			if ((int)app.gchr_y[num] + num3 <= (int)app.gchr_object_y[chkNum])
			{
				return 3;
			}
		}
		else if ((int)app.gchr_y[num] <= num5 && (int)app.gchr_y[num] + num3 >= num5)
		{
			if ((int)app.gchr_x[num] >= (int)app.gchr_object_x[chkNum] + ((int)app.gchr_atr_size_x[chkNum] - 1))
			{
				return 2;
			}
			if ((int)app.gchr_x[num] + num2 <= (int)app.gchr_object_x[chkNum])
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns a four-way code by the dominant axis: 0 for x rising, 2 for x falling, 3 for y
	/// rising, 1 for y falling. Equal distances count as horizontal, so identical points give 0.
	/// For example, from (0,0) to (3,-5), |dx| 3 is less than |dy| 5 and y falls, so the result is
	/// 1.
	/// </summary>
	private sbyte move_muki_get(gameSystem.GameLib app, short srcX, short srcY, short dstX, short dstY)
	{
		short num = (short)(dstX - srcX);
		short num2 = (short)(dstY - srcY);
		if (num < 0)
		{
			num *= -1;
		}
		if (num2 < 0)
		{
			num2 *= -1;
		}
		sbyte result;
		if (num < num2)
		{
			if (dstY > srcY)
			{
				result = 3;
			}
			else
			{
				result = 1;
			}
		}
		else if (dstX < srcX)
		{
			result = 2;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Like move_muki_get, but whenever both deltas are nonzero it returns a diagonal. The codes
	/// are 7 for x and y rising, 6 for x falling and y rising, 5 for both falling, and 4 for x
	/// rising and y falling. For example, (0,0) to (1,9) gives 7, even though y dominates.
	/// </summary>
	private sbyte move_muki_get2(gameSystem.GameLib app, short srcX, short srcY, short dstX, short dstY)
	{
		short num = (short)(dstX - srcX);
		short num2 = (short)(dstY - srcY);
		if (num < 0)
		{
			num *= -1;
		}
		if (num2 < 0)
		{
			num2 *= -1;
		}
		sbyte result;
		if (num != 0 && num2 != 0)
		{
			if (dstY > srcY)
			{
				if (dstX < srcX)
				{
					result = 6;
				}
				else
				{
					result = 7;
				}
			}
			else if (dstX < srcX)
			{
				result = 5;
			}
			else
			{
				result = 4;
			}
		}
		else if (num < num2)
		{
			if (dstY > srcY)
			{
				result = 3;
			}
			else
			{
				result = 1;
			}
		}
		else if (dstX < srcX)
		{
			result = 2;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	private void worp_pos_para_set(gameSystem.GameLib app, int num)
	{
		// Indices 0 and 1 are party slots. A negative character slot in scr_hensu[269 + num] means
		// there is nothing to warp.
		if (num < 2)
		{
			int num2 = (int)app.scr_hensu[269 + num];
			if (num2 < 0)
			{
				return;
			}
		}
		if (num == app.old_ply_act_num)
		{
			app.old_ply_act_num = -1;
		}
		// Converts pixels to cells of 60. For example, x 125 becomes chip 2.
		int num3 = (int)app.gchr_x[num] / 60;
		int num4 = (int)app.gchr_y[num] / 60;
		// Packs the map key as (scr_hensu[299] & 63) << 2 | scr_hensu[300]. Column 4 of
		// fall_area_tbl is compared against this key.
		int num5 = ((int)app.scr_hensu[299] & 63) << 2 | (int)app.scr_hensu[300];
		int result = 0;
		// fall_area_tbl ends at a row whose first column is -1, so this counts the real rows.
		while (this.fall_area_tbl[result][0] != -1)
		{
			result++;
		}
		int num6 = 0;
		// Finds the first row with a matching map key, the cell inside the inclusive rectangle of
		// columns 0 to 3, and column 5 equal to zero. With no match, num6 stops at the sentinel
		// index, so fall_worp_tbl must have a row at that same index.
		while (num6 < result && (num5 != this.fall_area_tbl[num6][4] || num3 < this.fall_area_tbl[num6][0] || num4 < this.fall_area_tbl[num6][1] || num3 > this.fall_area_tbl[num6][2] || num4 > this.fall_area_tbl[num6][3] || this.fall_area_tbl[num6][5] != 0))
		{
			num6++;
		}
		app.makParCnt = this.fall_worp_tbl[num6][0];
		int num7 = 0;
		// A pending scr_hensu[3703] request is consumed here. It clears bit 2 of scr_hensu[3700]
		// unless bit 64 is set. Later it marks mst_lok_fall when a scripted warp follows.
		if (app.scr_hensu[3703] != 0)
		{
			app.scr_hensu[3703] = 0;
			if ((app.scr_hensu[3700] & 64) == 0)
			{
				app.scr_hensu[3700] &= -3;
			}
			num7 = 1;
		}
		if (app.makParCnt > 0)
		{
			for (int i = 0; i < 3; i++)
			{
				app.makParDat[i] = this.fall_worp_tbl[num6][i + 1];
			}
			if (app.makParCnt > 3)
			{
				// The fifth table value uses the same packing as the map key. For example, 74
				// splits into 74 >> 2 & 63 = 18 and 74 & 3 = 2. The parameter count is then forced
				// to 5 for the unpacked pair.
				int num9 = this.fall_worp_tbl[num6][3 + 1];
				int num10 = num9 & 3;
				int num11 = num9 >> 2 & 63;
				app.makParDat[3] = num11;
				app.makParDat[3 + 1] = num10;
				app.makParCnt = 5;
			}
			if (app.gchr_char_type[num] == 0)
			{
				// A party member hands the warp to the script system through the same scr_hensu[3]
				// and [0] request pair that ply_getItem_chk writes. Any carried character is
				// released first.
				if ((app.scr_hensu[3700] & 8) != 0)
				{
					app.gchr_flg[app.ply_act_num] |= 16;
					this.lift_chr_flg_set(app, app.old_ply_act_num);
					app.old_ply_act_num = -1;
				}
				app.scr_hensu[11] = (short)num;
				app.scr_hensu[3] = 46;
				app.scr_hensu[0] = 1;
				if (num7 != 0)
				{
					app.mst_lok_fall = 1;
				}
			}
			else
			{
				app.gchr_flg[num] |= 16;
				this.lift_chr_flg_set(app, num);
			}
		}
		else
		{
			// With no fall entry, the character returns to a stored point instead. Party members
			// go to their saved position in scr_hensu[3732]/[3734] and lose 5% of the value in
			// scr_hensu[3720 + slot], never dropping below 1 HP. For example, 240 * 5 / 100 = 12
			// lost. Other characters go back to their make position.
			app.ply_ent_flg = 0;
			num3 = (int)app.gchr_make_x[num];
			num4 = (int)app.gchr_make_y[num];
			if (app.gchr_char_type[num] == 0)
			{
				// ply_ent_flg 3 is read by gctrl_chara_worp, which saves the landing spot and then
				// clears the flag.
				app.ply_ent_flg = 3;
				num3 = (int)((short)((int)app.scr_hensu[3732 + num]));
				num4 = (int)((short)((int)app.scr_hensu[3734 + num]));
				int num12 = 0;
				int num13 = (int)app.scr_hensu[269 + num];
				if (num13 >= 0 && num13 < 2)
				{
					num12 = (int)app.scr_hensu[3720 + num13] * 5 / 100;
				}
				app.gchr_hp[num] -= (short)num12;
				if ((int)app.gchr_hp[num] <= 0)
				{
					app.gchr_hp[num] = 1;
				}
				if ((app.scr_hensu[3700] & 128) != 0)
				{
					// num + 1 & 1 swaps 0 and 1, giving the partner. Flag 128 makes the partner
					// pay the same 5% of its own value.
					int num15 = num + 1 & 1;
					int num16 = (int)app.scr_hensu[269 + num15];
					if (num16 >= 0 && num16 < 2)
					{
						num12 = (int)app.scr_hensu[3720 + num16] * 5 / 100;
						app.gchr_hp[num15] -= (short)num12;
						if ((int)app.gchr_hp[num15] <= 0)
						{
							app.gchr_hp[num15] = 1;
						}
					}
				}
				app.cptDrw |= 2;
				if (num == app.plyIdx)
				{
					app.worpPosX = (short)num3;
					app.worpPosY = (short)num4;
					app.worpMuki = app.gchr_muki[num];
					app.worpMap = app.scr_hensu[3730 + app.plyIdx];
					app.scr_hensu[6] = 6;
					app.local_map_jmp = -1;
				}
				else
				{
					this.gctrl_chara_worp(app, num, (short)num3, (short)num4, (short)app.gchr_muki[num]);
				}
			}
			else
			{
				this.gctrl_chara_worp(app, num, (short)num3, (short)num4, (short)app.gchr_muki[num]);
			}
			this.sp_chr_hensu_set(app, num);
		}
	}

	private void gctrl_chara_worp(gameSystem.GameLib app, int num, short chipx, short chipy, short muki)
	{
		// Resets motion, damage and scroll state so nothing from before the warp carries over.
		// Both gchr and object positions are set, so no movement stays pending.
		if (num == app.plyIdx)
		{
			app.ms_lock_cnt = 0;
			this.fukidasi_ctrl(app, -1);
		}
		if (num < 2)
		{
			app.ply_dam[num] = 0;
			app.old_speed = -1;
			if (num == app.plyIdx)
			{
				app.first_suberi_flg = 0;
			}
			app.chr_ptn_lock_wait[num] = 0;
		}
		app.scr_hensu[3700] &= -33;
		app.next_sroll_init = 2;
		app.scr_x = (app.scr_y = -9999);
		app.add_scr_x = (app.add_scr_y = 0);
		// Facing is kept to its low byte. That byte is what gets packed into scr_hensu[3873], with
		// the low byte for slot 0 and the high byte for slot 1. For example, facing 3 for slot 1
		// with a low byte of 2 gives 0x0302.
		muki &= 255;
		if (num == app.plyIdx)
		{
			this.spc_key_init(app);
		}
		app.gchr_x[num] = (app.gchr_object_x[num] = chipx);
		app.gchr_y[num] = (app.gchr_object_y[num] = chipy);
		if (num < 2)
		{
			app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
			app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
			// While bit 2048 of scr_hensu[3700] is clear, an entry flag of 2 or more saves this
			// landing spot and facing as the slot's return point. For the player, when bit 2 is
			// clear, the partner's slot is saved too, using the one-shot worp*Sub overrides if
			// they are set. num is toggled to the partner and back.
			if ((app.scr_hensu[3700] & 2048) == 0)
			{
				if (app.ply_ent_flg >= 2)
				{
					app.scr_hensu[3732 + num] = chipx;
					app.scr_hensu[3734 + num] = chipy;
					if (num == 0)
					{
						app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 65280) | (int)((ushort)muki & 255));
					}
					else
					{
						app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 255) | ((int)((ushort)muki & 255) << 8));
					}
					if (app.plyIdx == num && (app.scr_hensu[3700] & 2) == 0)
					{
						short num4 = muki;
						short num5 = chipx;
						short num6 = chipy;
						if (app.worpMukiSub != -1)
						{
							num4 = (short)app.worpMukiSub;
							app.worpMukiSub = -1;
						}
						if (app.worpPosXSub != -1)
						{
							num5 = (short)app.worpPosXSub;
							num6 = (short)app.worpPosYSub;
							app.worpPosXSub = (app.worpPosYSub = -1);
						}
						num = (num + 1 & 1);
						app.scr_hensu[3732 + num] = num5;
						app.scr_hensu[3734 + num] = num6;
						if (num == 0)
						{
							app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 65280) | (int)((ushort)num4 & 255));
						}
						else
						{
							app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 255) | ((int)((ushort)num4 & 255) << 8));
						}
						app.gchr_muki[num] = (app.gchr_move_muki[num] = (sbyte)num4);
						num = (num + 1 & 1);
					}
				}
			}
			else if (num != app.ply_sub_num || (app.scr_hensu[3700] & 2) == 0)
			{
				// While bit 2048 is set, position and facing are instead restored from the saved
				// slot. The exception is the sub character when bit 2 is set.
				app.gchr_x[num] = (app.gchr_object_x[num] = (chipx = app.scr_hensu[3732 + num]));
				app.gchr_y[num] = (app.gchr_object_y[num] = (chipy = app.scr_hensu[3734 + num]));
				if (num == 0)
				{
					muki = (short)(app.scr_hensu[3873] & 255);
				}
				else
				{
					muki = (short)(app.scr_hensu[3873] >> 8 & 255);
				}
			}
		}
		if (app.ply_ent_flg > 0)
		{
			if (num == app.plyIdx)
			{
				// Entry flags 1 and 2 start the four-step walk-in unless scr_hensu[3700] bits
				// 2048|128 are set. Flags below 2 save the return point here, as above, and then
				// rebuild the player buffer.
				if (app.ply_ent_flg <= 2 && (app.scr_hensu[3700] & 2176) == 0)
				{
					int num3 = (app.worpWalkOld = 4);
					app.worpWalk = (sbyte)num3;
				}
				if (app.ply_ent_flg < 2)
				{
					if ((app.scr_hensu[3700] & 2048) == 0)
					{
						app.scr_hensu[3732 + num] = chipx;
						app.scr_hensu[3734 + num] = chipy;
						if (num == 0)
						{
							app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 65280) | (int)((ushort)muki & 255));
						}
						else
						{
							app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 255) | ((int)((ushort)muki & 255) << 8));
						}
						if ((app.scr_hensu[3700] & 2) == 0)
						{
							short num4 = muki;
							short num5 = chipx;
							short num6 = chipy;
							if (app.worpMukiSub != -1)
							{
								num4 = (short)app.worpMukiSub;
								app.worpMukiSub = -1;
							}
							if (app.worpPosXSub != -1)
							{
								num5 = (short)app.worpPosXSub;
								num6 = (short)app.worpPosYSub;
								app.worpPosXSub = (app.worpPosYSub = -1);
							}
							num = (num + 1 & 1);
							app.scr_hensu[3732 + num] = num5;
							app.scr_hensu[3734 + num] = num6;
							if (num == 0)
							{
								app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 65280) | (int)((ushort)num4 & 255));
							}
							else
							{
								app.scr_hensu[3873] = (short)((int)(app.scr_hensu[3873] & 255) | ((int)((ushort)num4 & 255) << 8));
							}
							app.gchr_muki[num] = (app.gchr_move_muki[num] = (sbyte)num4);
							num = (num + 1 & 1);
						}
					}
					this.ply_buf_chg(app, (int)chipx, (int)chipy, 0);
				}
			}
			// The entry flag is always cleared, so a value set by worp_pos_para_set applies to one
			// warp only.
			app.ply_ent_flg = 0;
		}
		app.gchr_muki[num] = (app.gchr_move_muki[num] = (sbyte)muki);
		this.chr_height_set(app, num);
		// The view change for the partner is done first when scr_hensu[290] is set, so the view
		// ends on num.
		if (num == (int)app.scr_hensu[3701])
		{
			if (app.scr_hensu[290] != 0)
			{
				app.scr_now_x = (int)app.gchr_x[num + 1 & 1];
				app.scr_now_y = (int)app.gchr_y[num + 1 & 1];
				this.gctrl_char_view_change(app, num + 1 & 1);
			}
			app.scr_now_x = (int)app.gchr_x[num];
			app.scr_now_y = (int)app.gchr_y[num];
			this.gctrl_char_view_change(app, num);
			app.player_walk_end_flg = app.player_walk_end_flg_bk;
			app.player_walk_end_flg_bk = 0;
			app.map_rewrite_flg = 1;
			app.view_char = -1;
			app.scr_flg[13] = 0;
			app.flo_ply_sub_flg = 0;
			app.ply_slw_cnt[0] = (app.ply_slw_cnt[1] = 0);
			if (app.mag_atk_cnt > 0)
			{
				app.mag_atk_cnt = 0;
			}
			app.cptDrw |= 2;
			if (app.ply_efe_num == 5)
			{
				int num3 = (app.worpWalkOld = 0);
				app.worpWalk = (sbyte)num3;
			}
			if (app.scr_flg[17] != 0)
			{
				app.scr_flg[17] = 0;
			}
			// Event characters of type 1 with flag bit 1 go back to their make positions unless
			// scr_flg[15] is set.
			for (int i = app.eveChrCnt - 1; i >= 0; i--)
			{
				if (app.gchr_char_type[i] == 1 && app.scr_flg[15] == 0 && (app.gchr_flg[i] & 1) != 0)
				{
					app.gchr_x[i] = (app.gchr_object_x[i] = app.gchr_make_x[i]);
					app.gchr_y[i] = (app.gchr_object_y[i] = app.gchr_make_y[i]);
					this.chr_height_set(app, i);
				}
			}
			for (int i = 0; i < 1; i++)
			{
				app.tama_flg[i] = 0;
			}
		}
		// After slot 0 warps, a remembered carried character (old_ply_act_num) is restored as
		// ply_act_num with flag 8. A carried character, under flags 4|8, is placed at the player's
		// x with its bottom 8 pixels below the player's y. For example, y 300 and size 33 give 300
		// + 8 - 32 = 276. Otherwise flags 4, 8 and 1024 are cleared.
		if (num == 0)
		{
			if (app.scr_hensu[3701] == 0)
			{
				app.ply_efe_num = (app.ply_efe_cnt = -1);
				// -524289 is the complement of 0x80000 and clears only that flag bit.
				app.gchr_flg[num] &= -524289;
			}
			if (app.old_ply_act_num != -1)
			{
				app.scr_hensu[3700] |= 8;
				app.ply_act_num = app.old_ply_act_num;
				app.old_ply_act_num = -1;
			}
			if ((app.scr_hensu[3700] & 12) != 0)
			{
				if (app.ply_act_num > 0)
				{
					chipy = (short)((int)app.gchr_y[num] + 8 - (int)(app.gchr_atr_size_y[app.ply_act_num] - 1));
					app.gchr_x[app.ply_act_num] = (app.gchr_object_x[app.ply_act_num] = chipx);
					app.gchr_y[app.ply_act_num] = (app.gchr_object_y[app.ply_act_num] = chipy);
					if (app.ply_act_num != 1)
					{
						muki = 3;
					}
					app.gchr_muki[app.ply_act_num] = (app.gchr_move_muki[app.ply_act_num] = (sbyte)muki);
					if (app.ply_act_num < 2)
					{
						app.ply_fmov_x[app.ply_act_num] = (int)app.gchr_x[app.ply_act_num] * 65536;
						app.ply_fmov_y[app.ply_act_num] = (int)app.gchr_y[app.ply_act_num] * 65536;
						app.ply_fmov_muki[app.ply_act_num] = app.gchr_muki[app.ply_act_num];
					}
				}
				else if (app.old_ply_act_num == -1)
				{
					app.scr_hensu[3700] &= -1037;
				}
				else
				{
					app.scr_hensu[3700] |= 8;
					app.ply_act_num = app.old_ply_act_num;
					app.old_ply_act_num = -1;
				}
			}
		}
		// Undoes any fall animation state: line off, zoom back to 100, fall event ids at -1.
		if (app.draw_fall_line != 0)
		{
			app.draw_fall_line = 0;
			app.draw_chr_zoom = 100;
			app.chr_eve_num = (app.chr_eve_num_sub = (app.chr_eve_fal_siz = -1));
			if (num < 2)
			{
				app.draw_fall_line_fall[num] = 0;
				app.draw_chr_zoom_fall[num] = 100;
			}
		}
		app.now_chr_worp_flg = 1;
		if (num == app.plyIdx)
		{
			this.map_top_obj_chk(app);
		}
	}

	private int chr_touch_chk(gameSystem.GameLib app, int num, short x, short y)
	{
		// Scans from the highest index down and returns the first visible, living character, other
		// than num and without flag 32, whose distance from (x, y) is under num's width minus 16.
		// For example, a width of 48 needs a distance under 32. Returns -1 when nothing is close
		// enough.
		int num2;
		for (num2 = app.eveChrCnt - 1; num2 >= 0; num2--)
		{
			if (num2 != num && this.chk_scr_area(app, num2, (int)app.gchr_x[num2], (int)app.gchr_y[num2], 0, 0) && this.gchr_chk_life(app, num2) && (app.gchr_flg[num2] & 32) == 0)
			{
				int num3 = this.sub_dis_get_light(app, x, y, app.gchr_x[num2], app.gchr_y[num2]);
				if (num3 < (int)(app.gchr_atr_size_x[num] - 16))
				{
					break;
				}
			}
		}
		return num2;
	}

	private void move_lop_end_set(gameSystem.GameLib app, int num)
	{
		// Only acts if move_chr_chk finds a movement slot for num. Setting the index to the count
		// ends the route, and the object position is pinned to the current one so no further step
		// is taken.
		int num2 = this.move_chr_chk(app, num);
		if (num2 >= 0)
		{
			app.move_pos_idx[num2] = app.move_pos_cnt[num2];
			app.gchr_object_x[num] = app.gchr_x[num];
			app.gchr_object_y[num] = app.gchr_y[num];
			app.move_lop_flg[num2] = 0;
			app.move_lop_chr = -1;
			if (num < 2)
			{
				app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
				app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
			}
		}
	}

	private bool gctrl_Scr_event_go_chk(gameSystem.GameLib app, short ev_num)
	{
		return this.gctrl_Scr_event_go_chk_sub(app, ev_num, 0);
	}

	private bool gctrl_Scr_event_go_chk_sub(gameSystem.GameLib app, short ev_num, sbyte mode)
	{
		bool result = false;
		// scr_move_flg is set to 4 even when no event starts.
		app.scr_move_flg = 4;
		// Blocked by character flag 0x20000000, a running event (scr_flg[36]), a pending request
		// in scr_hensu[3], or a type-1 character.
		if ((app.gchr_flg[(int)ev_num] & 536870912) == 0 && app.scr_flg[36] == 0 && app.scr_hensu[3] == 0 && app.gchr_char_type[(int)ev_num] != 1)
		{
			app.scr_hensu[2] = app.scr_hensu[15];
			app.scr_hensu[10] = ev_num;
			// Saves the player's object position before the action lookup.
			app.scr_hensu[3714 + app.plyIdx] = app.gchr_object_x[app.plyIdx];
			app.scr_hensu[3716 + app.plyIdx] = app.gchr_object_y[app.plyIdx];
			int num = this.scr_action_chk_sub(app, app.scr_label[(int)app.scr_hensu[15]], this.tbl_make_base[1], this.tbl_make_makFlg[1], mode);
			if (num >= 0)
			{
				// The byte after the matched action gives the event code, and 0 means no event.
				// Code 22 also needs eve_msg_go_chk to pass.
				int num2 = this.get_byte_code(app, num + 1);
				if (num2 != 0)
				{
					int num3 = 1;
					if (num2 == 22 && !this.eve_msg_go_chk(app))
					{
						num3 = 0;
					}
					if (num3 == 1)
					{
						if (num2 == 4 && app.set_par_flg == 0)
						{
							app.makParCnt = 0;
						}
						// Mode 0 starts the event. It sets scr_flg[36], so later checks fail until
						// that flag clears. Other modes only report whether an event would start.
						if (mode == 0)
						{
							app.movKey = 0;
							app.eve_chr_num = ev_num;
							app.scr_hensu[3] = (short)num2;
							app.scr_hensu[0] = 2;
							app.scr_flg[36] = 1;
							app.scr_hensu[3704] = (short)app.plyIdx;
							this.scr_eve_move_suikomi_init(app);
							app.scr_msg_next_cnt = 0;
						}
						result = true;
					}
				}
			}
		}
		return result;
	}

	private void ply_getItem_chk(gameSystem.GameLib app, int num, int x, int y, int item)
	{
		// Moves the item's point 12 pixels in, then tests it against the player's box with
		// inclusive edges.
		x += 12;
		y += 12;
		if (x < (int)app.gchr_x[app.plyIdx] || x > (int)app.gchr_x[app.plyIdx] + (int)app.gchr_atr_size_x[app.plyIdx] || y < (int)app.gchr_y[app.plyIdx] || y > (int)app.gchr_y[app.plyIdx] + (int)app.gchr_atr_size_y[app.plyIdx])
		{
			return;
		}
		// Bit 16384 marks a boss-battle item whose index is in the low 12 bits. For example, 16386
		// gives index 2.
		if ((item & 16384) != 0)
		{
			item &= 4095;
			this.bos_war_item_get(app, item);
			this.snd_req_sub(app, 10, 1);
			app.itemDspCnt[num] = 0;
			return;
		}
		int num2 = (int)this.item_dat_tbl[item][0];
		// Items with bit 16 in column 0 of item_dat_tbl only reset selUse. Others are registered
		// and request script code 59.
		if ((num2 & 16) != 0)
		{
			app.selUse = 0;
		}
		else
		{
			this.item_chk(app, item, 1);
			app.scr_hensu[3] = 59;
			app.scr_hensu[0] = 1;
		}
		this.snd_req_sub(app, 10, 1);
		app.itemDspCnt[num] = 0;
	}

	private void bos_war_item_init(gameSystem.GameLib app)
	{
		app.bosWarItemGetNum = -1;
		app.bosWarItemGetTim = 0;
		app.bosWarItemGetTimMax = 0;
	}

	/// <summary>
	/// Column 9 of the stat table is the bonus duration. A zero or negative duration clears the
	/// held item, though the instant effects below still apply.
	/// </summary>
	private void bos_war_item_get(gameSystem.GameLib app, int item)
	{
		int num = (int)this.bos_war_item_stat_tbl[item][9];
		if (num > 0)
		{
			app.bosWarItemGetNum = (short)item;
			app.bosWarItemGetTim = (app.bosWarItemGetTimMax = (short)num);
		}
		else
		{
			this.bos_war_item_init(app);
		}
		// Column 7 heals a percentage of the maximum HP kept in scr_hensu[3720 + slot], capped at
		// that maximum. It only applies while below it. For example, max 200 at rate 25 gives 50,
		// but HP 180 only gains 20. The new HP is also copied to scr_hensu[3718 + slot].
		num = (int)this.bos_war_item_stat_tbl[item][7];
		if (num != 0)
		{
			if (num > 0)
			{
				int rate = num;
				int plyIdx = app.plyIdx;
				int num2 = (int)app.scr_hensu[269 + plyIdx];
				if (num2 >= 0 && num2 < 2)
				{
					short num3 = app.scr_hensu[3720 + num2];
					int num4 = (int)num3;
					num = (int)num3;
					if (app.gchr_hp[plyIdx] < num4)
					{
						num = num * rate / 100;
						int num5 = app.gchr_hp[plyIdx];
						if (num5 + num > num4)
						{
							num = num4 - num5;
						}
						num5 += num;
						app.gchr_hp[plyIdx] = (short)num5;
						app.scr_hensu[3718 + num2] = app.gchr_hp[plyIdx];
						this.snd_req_sub(app, 22, 1);
					}
				}
			}
		}
		// Column 8 moves the counter in scr_hensu[3722 + slot], the one the boots and spikes
		// spend, relative to its maximum in scr_hensu[3724 + slot]. A positive value refills by
		// that percentage, capped at the maximum. A negative value drains that percentage of the
		// maximum, floored at 0. For example, -10 against a maximum of 150 removes 15.
		num = (int)this.bos_war_item_stat_tbl[item][8];
		if (num != 0)
		{
			if (num > 0)
			{
				int rate = num;
				int plyIdx = app.plyIdx;
				int num2 = (int)app.scr_hensu[269 + plyIdx];
				if (num2 >= 0 && num2 < 2)
				{
					short num7 = app.scr_hensu[3724 + num2];
					int num8 = (int)num7;
					num = (int)num7;
					if (app.scr_hensu[3722 + num2] < num8)
					{
						num = num * rate / 100;
						int num9 = (int)app.scr_hensu[3722 + num2];
						if (num9 + num > num8)
						{
							num = num8 - num9;
						}
						num9 += num;
						app.scr_hensu[3722 + num2] = (short)num9;
						this.snd_req_sub(app, 22, 1);
					}
				}
			}
			else
			{
				int num10 = num * -1;
				int plyIdx = app.plyIdx;
				int num2 = (int)app.scr_hensu[269 + plyIdx];
				if (num2 >= 0 && num2 < 2 && app.scr_hensu[3722 + num2] > 0)
				{
					num = (int)app.scr_hensu[3724 + num2];
					num = num * num10 / 100;
					int num11 = (int)app.scr_hensu[3722 + num2];
					num11 -= num;
					if (num11 < 0)
					{
						num11 = 0;
					}
					app.scr_hensu[3722 + num2] = (short)num11;
					this.snd_req_sub(app, 22, 1);
				}
			}
		}
	}

	private int bos_war_item_ctrl_now(gameSystem.GameLib app)
	{
		int result = 0;
		// The timer is paused during message wait state 3 and script locks, so no time is lost
		// while play is held.
		if (app.bosWarItemGetTim > 0 && app.scr_msg_wait != 3 && !this.Scr_lock_chk(app))
		{
			result = 1;
		}
		return result;
	}

	private void bos_war_item_ctrl(gameSystem.GameLib app)
	{
		if (this.bos_war_item_ctrl_now(app) != 0)
		{
			app.bosWarItemGetTim--;
			if (app.bosWarItemGetTim <= 0)
			{
				this.bos_war_item_init(app);
			}
		}
	}

	private void bos_war_item_ckpt_draw(gameSystem.GameLib app)
	{
		if (this.bos_war_item_ctrl_now(app) != 0)
		{
			int num = this.screen_width;
			int num2 = this.screen_height;
			int num3 = 75;
			int num4 = 36;
			int num5 = 24;
			// With scale 75 and 36-pixel cells, the icon is drawn at 150 pixels (72 * 75 / 36).
			// The icon offset is 36 * 75 / 100 + 4 = 31, and the lift is 27 - 8 = 19.
			int num6 = 72 * num3 / num4;
			int num7 = 72 * num3 / num4;
			int num9 = num4 * num3 / 100 + 4;
			int num10 = num4 * num3 / 100 - 8;
			int num11 = 64;
			int num12 = 4;
			int num13 = (num - num11 + num9) / 2;
			int num14 = num2 - num5;
			// Fill width is remaining / (max * 256 / 64) in 8.8 fixed point. For example, max 600
			// gives a divisor of 2400, so 300 remaining fills 32 of 64 pixels. Any time left shows
			// at least 1 pixel.
			int num15 = app.bosWarItemGetTim * 256 / (app.bosWarItemGetTimMax * 256 / num11);
			if (app.bosWarItemGetTim > 0 && num15 == 0)
			{
				num15 = 1;
			}
			this.__setColor(app, 16777215);
			this._fillRect(num13 - 2, num14 - 2, num11 + 4, num12 + 4);
			this.__setColor(app, 65535);
			this._fillRect(num13, num14, num15, num12);
			this.__setColor(app, 0);
			this._fillRect(num13 + num15, num14, num11 - num15, num12);
			int num16 = (int)app.bosWarItemGetNum;
			int num17 = 2;
			int num18 = 7;
			// Column 10 indexes a grid 7 cells wide on font texture 2. For example, index 9 is at
			// cell (2, 1), or pixel (72, 36).
			int num19 = (int)this.bos_war_item_stat_tbl[num16][10];
			int num20 = num19 % num18 * num4;
			int num21 = num19 / num18 * num4;
			int num22 = num13 - num9;
			int x2 = num14 - num10 + num12;
			this.SprReq(this.shared_data.sys_tex_font[num17], num22, x2, num20, num21, num4, num4, 0, 0, num6, num7, 0, -1, 0);
			this.__setColor(app, 16777215);
			// Column 12 selects the name string. A negative value draws no name.
			num19 = (int)this.bos_war_item_stat_tbl[num16][12];
			if (num19 >= 0)
			{
				num22 = num13;
				x2 = num14 - 32;
				this._drawString(this.bos_war_item_name_tbl[num19], num22, x2);
			}
		}
	}

	private int bos_war_item_spc_chk(gameSystem.GameLib app, int chk_item_work)
	{
		int num = 0;
		// Only indices 0 to 4 are read. After bos_war_item_init sets the index to -1, every column
		// reads as 0, so the effects last only while the item is held.
		int num2 = (int)app.bosWarItemGetNum;
		if (num2 >= 0 && num2 < 5)
		{
			num = (int)this.bos_war_item_stat_tbl[num2][chk_item_work];
		}
		return num;
	}

	private int bos_war_item_spc_calc(gameSystem.GameLib app, int dmg, int chk_item_work)
	{
		// Scales dmg by the column's signed percentage, floored at 0. For example, 80 at -25
		// becomes 60, and 80 at -150 becomes 0.
		int num = this.bos_war_item_spc_chk(app, chk_item_work);
		if (num != 0)
		{
			dmg += dmg * num / 100;
			if (dmg < 0)
			{
				dmg = 0;
			}
		}
		return dmg;
	}
}
