/*
 * Adds to the partial gameSystem a holder for tilt-key input state (position vectors, key bits,
 * play margins, and base, normal, current, move and acceleration angles per axis) and a private
 * delegate type over GameLib.
 */
using UnityEngine;

public partial class gameSystem : MonoBehaviour
{
	public class KATAMUKI_KEY
	{
		public KATAMUKI	_katamuki_key_pos;		/// 傾きキーのベクトル値
		public KATAMUKI _katamuki_key_pos_old;	/// 傾きキーのベクトル値（前回値）
		public KATAMUKI _katamuki_key_move_spd;	/// 傾きキーの動くスピード
		public long	_katamuki_key;				/// 傾きキー入力内容
		public int _key_asobix;					/// 傾きキー可動値
		public int _key_asobiy;					/// 傾きキー可動値

		public short base_degx;					/// 基準角度X
		public short base_degy;					/// 基準角度Y
		public short base_degz;					/// 基準角度Z
		public short nor_degx;					/// 通常基準角度X
		public short nor_degy;					/// 通常基準角度Y
		public short nor_degz;					/// 通常基準角度Z
		public short now_degx;					/// 現在角度X
		public short now_degy;					/// 現在角度Y
		public short now_degz;					/// 現在角度Z
		public short mv_degx;					/// 移動角度X
		public short mv_degy;					/// 移動角度Y
		public short mv_degz;					/// 移動角度Z
		public short spd_degx;					/// 移動加速角度X
		public short spd_degy;					/// 移動加速角度Y
		public short spd_degz;					/// 移動加速角度Z
		public short _katamuki_power_right_left;/// 左右の傾き具合（-128〜+128）
		public short _katamuki_power_up_down;	/// 上下の傾き具合（-128〜+128）

		/// <summary>
		/// Allocates the three KATAMUKI members so they are never null after construction; all
		/// numeric fields start at zero.
		/// </summary>
		public KATAMUKI_KEY() {
			_katamuki_key_pos = new KATAMUKI();
			_katamuki_key_pos_old = new KATAMUKI();
			_katamuki_key_move_spd = new KATAMUKI();
		}
	};

	/// <summary>
	/// Signature for callbacks that take a GameLib and return nothing.
	/// </summary>
	private delegate void Delegate(GameLib app);
}
