/*
 * Fades the colour of every material under this object toward timed table colours, given as 0–255
 * integers.
 */
using UnityEngine;
using System;

[Serializable]
public class ColSet
{
	public int		r = 0;
	public int		g = 0;
	public int		b = 0;
	public int		a = 0;
	public float	time = 0.0f;
	public float	wait = 0.0f;
}

[Serializable]
public class col_set : MonoBehaviour
{
	public ColSet[]	c_set;

	private Renderer[]	ren;
	private bool[]		fset_flg;
	private bool[]		end_flg;
	/// <summary>
	/// Start colour per step, renderer and material, recorded on the step's first active frame.
	/// </summary>
	private Color[][][]	kp_col;
    private float		act_time;
	private	int			tbl_len;
	private	int			r_len;

	void Start()
	{
		act_time = 0.0f;
		ren = gameObject.GetComponentsInChildren<Renderer>();
		r_len = ren.Length;
		tbl_len = c_set.Length;
		kp_col = new Color[tbl_len][][];
		for( int i=0; i<tbl_len; i++ ) {
			kp_col[i] = new Color[r_len][];
			for( int j=0; j<r_len; j++ ) {
				kp_col[i][j] = new Color[ren[j].materials.Length];
			}
		}
		
		fset_flg = new bool[tbl_len];
		end_flg = new bool[tbl_len];
	}

	void Update()
	{
		Color	lcol = new Color(0.0f,0.0f,0.0f,0.0f);
		for( int i=0; i<tbl_len; i++ ) {
			if( c_set[i].wait <= act_time  &&  end_flg[i] == false ) {
				// Example: wait 1, time 2 and act_time 2 give liwm 0.5, a colour halfway between
				// the recorded and table values.
				float	liwm = (act_time - c_set[i].wait) / c_set[i].time;
				if( liwm >= 1.0f ) {
					liwm = 1.0f;
					end_flg[i] = true;
				}
				for( int j=0; j<r_len; j++ ) {
					int	len = ren[j].materials.Length;
					for( int k=0; k<len; k++ ) {
						bool	loo_flg = true;
						string	pname = "_TintColor";
						// Reads _TintColor, falling back to _Color; materials with neither are
						// skipped. The blend is written back to the property that was read.
						if(ren[j].materials[k].HasProperty("_TintColor")) {
							lcol = ren[j].materials[k].GetColor ("_TintColor");
						} else if(ren[j].materials[k].HasProperty("_Color")) {
							pname = "_Color";
							lcol = ren[j].materials[k].GetColor ("_Color");
						} else {
							loo_flg = false;
						}
						if( loo_flg ) {
							if( fset_flg[i] == false ) {
								kp_col[i][j][k] = lcol;
							}
							// Dividing by 255 maps 255 to 1.0 and 128 to about 0.5.
							ren[j].materials[k].SetColor (pname, Color.Lerp( kp_col[i][j][k], new Color(c_set[i].r/255.0f,c_set[i].g/255.0f,c_set[i].b/255.0f,c_set[i].a/255.0f), liwm ));
						}
					}
				}
				// Set only after every material has been visited, so all start colours come from
				// the same frame.
				fset_flg[i] = true;
			}
		}
        act_time += Time.deltaTime;
	}
}
