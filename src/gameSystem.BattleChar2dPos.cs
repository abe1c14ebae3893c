/*
 * Finds a battle character's screen position from its 3D model's viewport point, or else from the
 * viewport table, then stores a foot point and a center point half its height above.
 */
using UnityEngine;

public partial class gameSystem
{
    void btl_chr_2d_pos_set(GameLib app, int idx, int obj_idx)
    {
        Vector3 vp = new Vector3(0.0f, 0.0f, 0.0f);
        if (GSYS.cobj_data_obj[obj_idx] != null)
        {
            // 3Dモデルの座標を使用していたら
            vp = gcam.camera.WorldToViewportPoint(GSYS.cobj_data_obj[obj_idx].transform.position);
        }
        else 
        {            
            if (idx < app.btl_ply_max)
            {
                vp.x = cpos_tbl[idx * 2];
                vp.y = cpos_tbl[idx * 2 + 1];
            }
            else
            {
                // Area numbers are offset by 4, so area 5 reads slots 2 and 3.
                vp.x = cpos_tbl[(app.btl_chr_area[idx] - 4) * 2];
                vp.y = cpos_tbl[(app.btl_chr_area[idx] - 4) * 2 + 1];
            }
        }        
        
        
        
        app.btl_chr_down_x[idx] = (short)(vp.x * screen_width);
        // Viewport y grows upward but screen rows grow downward, so y is flipped.
        app.btl_chr_down_y[idx] = (short)((1 - vp.y) * screen_height);

        app.btl_chr_cen_x[idx] = app.btl_chr_down_x[idx];
        app.btl_chr_cen_y[idx] = (short)(app.btl_chr_down_y[idx] - (app.btl_chr_height[idx] >> 1));
    }
}
