/*
 * Clears four members' gained-skill lists and their get_skill_tbl_idx values.
 */
using UnityEngine;

public partial class gameSystem
{
	//36_01
	//スキル取得
	private void get_skill_tbl_clear(GameLib app)
	{
		for (int i = 0; i < 4; i++)
		{
			app.get_skill_tbl_idx[i] = 0;
			for (int j = 0; j < 30; j++)
			{
				app.btl_get_skill[i][j] = 0;
			}
		}
	}
}
