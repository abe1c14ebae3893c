/*
 * Names of slots in the script variables (scr_hensu) and the system save (sys_save).
 */
public static class GameScript
{
	public enum eScriptVarTable
	{
		/// <summary>The character id in each battle slot: scr_hensu[269 + slot].</summary>
		scr_btl_cchr_chr_idx_0 = 269,
		/// <summary>The encounter's monster group.</summary>
		scr_btl_no = 317,
		/// <summary>Each character's level: scr_hensu[738 + character].</summary>
		scr_save_chr_table = 738,
	}

	public enum eScriptSaveTable
	{
		/// <summary>1 when the battle animations are on.</summary>
		sys_btl_mov_flg = 22,
	}
}
