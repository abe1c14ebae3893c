/*
 * Names of the battle's codes that the battle routines cast to int: status bits and their counter
 * slots, damage kinds, skill target kinds and the command windows.
 */
public partial class gameSystem
{
	enum btl_moji_flag { BTL_MOJI_NONE = 0 }
	enum bad_stat_type { BTL_ACT_EXE_NON = 5 }
	enum btl_command_color_road { BTL_COMMAND_COLOR = 20 }
	enum btl_ov_div_val { BTL_OVER_KILL_GUARD_DIV = 2 }
	enum selBtl_proc_no { BTL_ADMNU_ITEM_NO = 1, BTL_ADMNU_SKILL_NO = 2, BTL_ADMNU_AS_SKILL_NO = 4, BTL_ADMNU_FRIEND_SKILL_NO = 5 }
	/// <summary>
	/// Each value is a single bit, so several of these flags can be ORed into one int and tested
	/// with a mask.
	/// </summary>
	enum btl_chr_flag { BDAT_DONE = 4, BDAT_ACE_MUTEKI = 0x4000, BDAT_TRICK_MUTEKI = 0x400000, BDAT_YUKEMURI_MUTEKI = 0x40000000, BDAT_CLOSE_ATK = 0x40 }
	enum btl_bad_status { BTL_BAD_ALL_CHG_SKL_CHR = 8, BTL_BAD_ALL_POISON = 9, BTL_BAD_ALL_DARK = 10, BTL_BAD_ALL_SLEEP = 11, BTL_BAD_ALL_DP = 12, BTL_BAD_ALL_BLOOD_DARK = 13, BTL_BAD_ALL_CHG_GRD_CHR = 16 }
	/// <summary>
	/// Values are listed out of numeric order. CHR_COND_CHG_GRD is 0, which is also the default of
	/// an unset chr_cond.
	/// </summary>
	enum chr_cond { CHR_COND_CHG_SKL = 3, CHR_COND_POISON = 1, CHR_COND_DARK = 2, CHR_COND_SLEEP = 4, CHR_COND_DP = 6, CHR_COND_BD = 32, CHR_COND_CHG_GRD = 0 }
	/// <summary>
	/// Each entry is one bit shift, bits 9 to 15, so entries combine in one status word without
	/// overlap.
	/// </summary>
	enum btl_stat_flag { BSTAT_POISON_2 = 1 << 9, BSTAT_DARK = 1 << 10, BSTAT_DARK_BLOOD = 1 << 13, BSTAT_KONRAN = 1 << 15, BSTAT_SMAHO = 1 << 12 }
	enum btl_dam_type { BTL_DAM_AT = 2, BTL_DAM_CH = 8, BTL_DAM_HE = 7, BTL_DAM_CO = 25, BTL_DAM_KE = 28, BTL_DAM_UP = 11, BTL_DAM_OV = 9 }
	enum skl_tag_type { SKL_TAG_STA_TARGET = 0, SKL_TAG_LINE = 7, SKL_TAG_TRI = 4, SKL_TAG_PLUS_MARK = 10, SKL_TAG_STA_ALL = 12, SKL_TAG_STA_SUB_ALL = 13, SKL_TAG_FIELD = 14, SKL_TAG_SRND_CNT_2 = 16, SKL_TAG_SKILL_CHR_SRND_CNT_2 = 17, SKL_TAG_ALL_TGT_DEAD_CHK = 18 }
	enum skl_atk_kind { SKL_ATK_RES = 12, SKL_ATK_REV = 13 }
	/// <summary>
	/// The values run from 1 to 7 with no zero member, so default(skl_pre_disp_kind) is an unnamed
	/// 0.
	/// </summary>
	enum skl_pre_disp_kind { SKL_SCR_DSP_ALL = 1, SKL_SCR_DSP_ROT_SUB_ALL = 2, SKL_SCR_DSP_VANISH_ALL = 3, SKL_SCR_DSP_VANISH_SUB_ALL = 4, SKL_SCR_DSP_VANISH_FAST = 5, SKL_SCR_DSP_VANISH_NORMAL = 6, SKL_SCR_DSP_VANISH_SLOW = 7 }
	/// <summary>
	/// Only one name is declared, but C# still lets any int be cast to this type.
	/// </summary>
	enum SOUBI_TYPE { TYPE_YOKUSEI = 1 }
}
