/*
 * Keeps the weapon inventory in the shared app.scr_hensu short array and draws it. Stored weapons
 * form a packed list at 1700..1849: each entry holds the weapon kind minus 60 in its low byte and
 * a 1-based stat-block index in its high byte. Equipped weapons are read per character from 514 +
 * chr (item number) and 1694 + chr (stat-block index), and any list index of 150 or more means the
 * equipped weapon of character index − 150. Stat blocks are eight shorts at 1850 + (index − 1) *
 * 8, read and written through get_wep_param and set_wep_param. Adding takes the first free list
 * position, and deleting compacts the list, so the counting and searching loops can stop at the
 * first -1; names, menus, attack and experience figures are all derived from these decoded
 * entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public partial class gameSystem {

/// <summary>
/// Builds a name string with inline %C colour codes: the colour index comes from col_idx_tbl by
/// slot count, and %C0 resets it afterwards. Mode 0 wraps the name in extra % markers and any other
/// mode does not. The Japanese text uses a full-width plus with no spaces, the English text ' + '.
/// An atk_lv of 0 or below drops the level suffix; any other value appends get_str_large_num's
/// text for it.
/// </summary>
string get_wep_name_code( GameLib app, int item_no, int atk_lv, int slot_num, int mode ) {
	string buf;
	// アイテムの名前作成
	if(atk_lv <= 0) {
		if(japan){
			if(mode == 0) {
				buf = string.Format("%C{0}%{1}%C0%", col_idx_tbl[slot_num], item_nam_tbl[item_no] );
			} else {
				buf = string.Format("%C{0}{1}%C0", col_idx_tbl[slot_num], item_nam_tbl[item_no] );
			}
		} else {
			if(mode == 0) {
				buf = string.Format("%C{0}%{1}%C0%", col_idx_tbl[slot_num], e_item_nam_tbl[item_no] );
			} else {
				buf = string.Format("%C{0}{1}%C0", col_idx_tbl[slot_num], e_item_nam_tbl[item_no] );
			}
		}
	} else {
		if(japan){
			if(mode == 0) {
				buf = string.Format("%C{0}%{1}＋{2}%C0%", col_idx_tbl[slot_num], item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
			} else {
				buf = string.Format("%C{0}{1}＋{2}%C0", col_idx_tbl[slot_num], item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
			}
		} else {
			if(mode == 0) {
				buf = string.Format("%C{0}%{1} + {2}%C0%", col_idx_tbl[slot_num], e_item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
			} else {
				buf = string.Format("%C{0}{1} + {2}%C0", col_idx_tbl[slot_num], e_item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
			}
		}
	}
	return buf;
}


/// <summary>
/// Decodes a list index into an item number and a stat-block index, then delegates to
/// get_wep_name_code. Indices of 150 or more read the equipped weapon of character list_idx − 150.
/// An equipped item outside 60..171 is treated as empty, giving item 0 and block index -1. Smaller
/// indices unpack a stored entry: the low byte + 60 is the item and the high byte is the block.
/// </summary>
string get_have_wep_name_code( GameLib app, int list_idx, int mode ) {
	int item_no, chr;
	// 装備している武器
	if(list_idx >= 150) {
		chr = list_idx - 150;
		item_no = app.scr_hensu[514 + chr];
		if(app.scr_hensu[514 + chr] >= 60 && app.scr_hensu[514 + chr] < 172 ) {
			// 武器
			list_idx = app.scr_hensu[1694 + chr];
		} else {
			// 空
			item_no = 0;
			list_idx = -1;
		}
	} else {
		item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
		list_idx = (short)((app.scr_hensu[1700 + list_idx] >> 8)  & 0xff);
	}
	int atk_lv = get_wep_param( app, list_idx, 1 );
	string buf = get_wep_name_code( app, item_no, atk_lv, get_wep_slot_num( app, list_idx ), mode );
	return buf;
}

/// <summary>
/// Takes a 1-based stat-block index, not a list index, and maps its slot count through col_idx_tbl.
/// </summary>
int get_have_wep_col_num( GameLib app, int param_idx ) {
	return col_idx_tbl[get_wep_slot_num( app, param_idx )];
}

/// <summary>
/// Draws the plain weapon name, without % codes, through drawString_sub, decoding list_idx the same
/// way as get_have_wep_name_code. Here any level of 0 or below omits the + suffix.
/// </summary>
void wep_name_draw( GameLib app, int list_idx, int x, int y, int col_mode, int mode ) {
	// 装備している武器
	int item_no, chr, old_fcol, huti_col;
	string buf;

	// Both colours are saved first because, with col_mode 0, the slot-count colour is set before
	// drawing and both are restored afterwards. Other col_mode values draw in whatever colour the
	// caller set and restore nothing.
	old_fcol = shared_data.now_col;
	huti_col = app.huti_col;
	if(list_idx >= 150) {
		chr = list_idx - 150;
		item_no = app.scr_hensu[514 + chr];
		if((app.scr_hensu[514 + chr] >= 60 && app.scr_hensu[514 + chr] < 172)) {
			// 武器
			list_idx = app.scr_hensu[1694 + chr];
		} else {
			// 空
			item_no = 0;
			list_idx = -1;
		}
	} else {
		item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
		list_idx = (short)((app.scr_hensu[1700 + list_idx] >> 8)  & 0xff);
	}
	if(col_mode == 0) {
		__setColor( app, col_tbl[get_have_wep_col_num( app, list_idx )] );
	} 

	int atk_lv = get_wep_param( app, list_idx, 1 );
	if(atk_lv <= 0) {
		if(japan){
			buf = item_nam_tbl[item_no];
		} else {
			buf = e_item_nam_tbl[item_no];
		}
	} else {
		if(japan){
			buf = string.Format("{0}＋{1}",item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
		} else {
			buf = string.Format("{0} + {1}",e_item_nam_tbl[item_no], get_str_large_num( app, atk_lv, 1 ) );
		}
	}
	drawString_sub( app, buf, x, y, mode );
	if(col_mode == 0) {
		__setColor( app, old_fcol );
		setHutiColor( app, huti_col );
	}
}


/// <summary>
/// Checks slots 1 to 4 in order for the first slot whose attribute equals mode and returns that
/// slot's ability value. The first two checks use attribute modes 10 and 11; the last two use the
/// mode numbers held in KEY_DIR_SC_UP and KEY_DIR_SC_DN. Returns -1 when no slot matches, which
/// cannot be told apart from a stored value of -1.
/// </summary>
int get_wep_param_chk( GameLib app, int param_idx, int mode ) {
	int ret = -1;
	if(get_wep_param( app, param_idx, 10 ) == mode) {
		ret = get_wep_param( app, param_idx, 2 );
	} else if(get_wep_param( app, param_idx, 11 ) == mode) {
		ret = get_wep_param( app, param_idx, 3 );
	} else if(get_wep_param( app, param_idx, KEY_DIR_SC_UP ) == mode) {
		ret = get_wep_param( app, param_idx, 4 );
	} else if(get_wep_param( app, param_idx, KEY_DIR_SC_DN ) == mode) {
		ret = get_wep_param( app, param_idx, 5 );
	} 
	return ret;
}

/// <summary>
/// Reads one field of a stat block. param_idx is 1-based and is decremented first, so indices of 0
/// or less, indices above 150 and unknown modes all return -1. Word 0 is the slot kind. Word 1
/// packs the level in its low 12 bits and the weight in its top 4. Words 2-5 hold each slot's
/// ability value in the high byte and its correction in the low byte. Words 6-7 hold the four
/// attributes. Bytes are cast to sbyte, so word 2 = 0x0AF0 gives 10 in mode 2 and -16 in mode 6.
/// </summary>
int get_wep_param( GameLib app, int param_idx, int mode ) {
	int adr;
	int ret = -1;
	
	param_idx--;

	if(param_idx >= 0 && param_idx < 150) {
		// 武器の属性
		adr = 1850 + param_idx * 8;
		switch(mode) {
		case 0:		// スロット種類
			ret = app.scr_hensu[adr];
			break;
		case 1:		// 武器LV
			ret = app.scr_hensu[adr + 1] & 0xfff;
			break;
		case 14:		// 武器の重さ
			// The weight nibble is masked from the top four bits and shifted down by
			// KEY_DIR_SC_UP; set_wep_param shifts it back up by the same amount.
			ret = (app.scr_hensu[adr + 1] & 0xf000) >> KEY_DIR_SC_UP;
			break;
		case 2:		// スロット１の能力値
			ret = (sbyte)((app.scr_hensu[adr + 2] >> 8) & 0xff);
			break;
		case 6:		// スロット１の数値の補正値
			ret = (sbyte)(app.scr_hensu[adr + 2] & 0xff);
			break;
		case 3:		// スロット２の能力値
			ret = (sbyte)((app.scr_hensu[adr + 3] >> 8) & 0xff);
			break;
		case 7:		// スロット２の数値の補正値
			ret = (sbyte)(app.scr_hensu[adr + 3] & 0xff);
			break;
		case 4:		// スロット３の能力値
			ret = (sbyte)((app.scr_hensu[adr + 4] >> 8) & 0xff);
			break;
		case 8:		// スロット３の数値の補正値
			ret = (sbyte)(app.scr_hensu[adr + 4] & 0xff);
			break;
		case 5:		// スロット４の能力値
			ret = (sbyte)((app.scr_hensu[adr + 5] >> 8) & 0xff);
			break;
		case 9:		// スロット４の数値の補正値
			ret = (sbyte)(app.scr_hensu[adr + 5] & 0xff);
			break;
		case 10:		// スロット１の属性
			ret = (sbyte)((app.scr_hensu[adr + 6] >> 8) & 0xff);
			break;
		case 11:		// スロット２の属性
			ret = (sbyte)(app.scr_hensu[adr + 6] & 0xff);
			break;
		case 12:		// スロット３の属性
			ret = (sbyte)((app.scr_hensu[adr + 7] >> 8) & 0xff);
			break;
		case 13:		// スロット４の属性
			ret = (sbyte)(app.scr_hensu[adr + 7] & 0xff);
			break;
		}
	}
	return ret;
}

/// <summary>
/// Writes one field into the layout get_wep_param reads, keeping the other half of each shared
/// word: the neighbouring byte is read into work and merged back. Values are truncated to the field
/// width, so a level of 5000 (0x1388) is stored as 904, and an ability value of 200 is read back as
/// -56. Nothing happens for an index of 0 or below.
/// </summary>
void set_wep_param( GameLib app, int param_idx, int mode, int value ) {
	int adr;
	int work;		// 数値調整用
	param_idx--;

	if(param_idx >= 0) {
		// 武器の属性
		adr = 1850 + param_idx * 8;
		switch(mode) {
		case 0:		// スロット種類
			app.scr_hensu[adr] = (short)(value);
			break;
		case 1:		// 武器LV
			app.scr_hensu[adr + 1] = (short)((value & 0xfff) | (app.scr_hensu[adr + 1] & 0xf000));
			break;
		case 14:		// 武器の重さ
			app.scr_hensu[adr + 1] = (short)(((value & 0xf) << KEY_DIR_SC_UP) | (app.scr_hensu[adr + 1] & 0xfff));
			break;
		case 2:		// スロット１の能力値
			work = (sbyte)(app.scr_hensu[adr + 2] & 0xff);
			app.scr_hensu[adr + 2] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 6:		// スロット１の数値の補正価値
			work = (sbyte)((app.scr_hensu[adr + 2] >> 8) & 0xff);
			app.scr_hensu[adr + 2] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		case 3:		// スロット２の能力値
			work = (sbyte)(app.scr_hensu[adr + 3] & 0xff);
			app.scr_hensu[adr + 3] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 7:		// スロット２の数値の補正価値
			work = (sbyte)((app.scr_hensu[adr + 3] >> 8) & 0xff);
			app.scr_hensu[adr + 3] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		case 4:		// スロット３の能力値
			work = (sbyte)(app.scr_hensu[adr + 4] & 0xff);
			app.scr_hensu[adr + 4] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 8:		// スロット３の数値の補正価値
			work = (sbyte)((app.scr_hensu[adr + 4] >> 8) & 0xff);
			app.scr_hensu[adr + 4] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		case 5:		// スロット４の能力値
			work = (sbyte)(app.scr_hensu[adr + 5] & 0xff);
			app.scr_hensu[adr + 5] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 9:		// スロット４の数値の補正価値
			work = (sbyte)((app.scr_hensu[adr + 5] >> 8) & 0xff);
			app.scr_hensu[adr + 5] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		case 10:		// スロット１の属性
			work = (sbyte)(app.scr_hensu[adr + 6] & 0xff);
			app.scr_hensu[adr + 6] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 11:		// スロット２の属性
			work = (sbyte)((app.scr_hensu[adr + 6] >> 8) & 0xff);
			app.scr_hensu[adr + 6] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		case 12:		// スロット３の属性
			work = (sbyte)(app.scr_hensu[adr + 7] & 0xff);
			app.scr_hensu[adr + 7] = (short)((((sbyte)value & 0xff) << 8) | (work & 0xff));
			break;
		case 13:		// スロット４の属性
			work = (sbyte)((app.scr_hensu[adr + 7] >> 8) & 0xff);
			app.scr_hensu[adr + 7] = (short)(((work & 0xff) << 8) | ((sbyte)value & 0xff));
			break;
		}
	}
}

/// <summary>
/// Attack of the weapon character chr has equipped. For items 60..171, every mode except 2 adds the
/// base strength from wep_str_tbl. Every mode except 1 adds the weapon level when a stat block is
/// attached, and mode 2 returns the level alone. Mode 0 also adds four per-character values from
/// scr_hensu, even with no weapon. E.g. base 30 and level 5 give 30 in mode 1, 5 in mode 2 and 35
/// in mode 3.
/// </summary>
int get_equ_wep_atk( GameLib app, int chr, int mode ) {
	int item_no;
	int atk = 0;
	item_no = app.scr_hensu[514 + chr];
	if( item_no >= 60 && item_no < 172) {
		if(mode != 2) {
			atk += wep_str_tbl[item_no - 60];
		}
		if(app.scr_hensu[1694 + chr] > 0 && mode != 1) {
			item_no = get_wep_param( app, app.scr_hensu[1694 + chr], 1 );
			if(mode == 2) {
				atk = item_no;
			} else {
				atk += item_no;
			}
		}
	}
	if(mode == 0) {
		atk += app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr] + app.scr_hensu[968 + chr];
	}
	return atk;
}

// 装備した武器の攻撃力
int get_equ_wep_atk( GameLib app, int chr, int mode, int add_lv ) {
	// Works like the three-argument overload, but add_lv is added to the stored level before use,
	// so a higher level can be evaluated without writing it: base 30, level 5 and add_lv 2 give 37
	// in mode 3 and 7 in mode 2.
	int item_no;
	int atk = 0;
	item_no = app.scr_hensu[514 + chr];
	if( item_no >= 60 && item_no < 172) {
		if(mode != 2) {
			atk += wep_str_tbl[item_no - 60];
		}
		if(app.scr_hensu[1694 + chr] > 0 && mode != 1) {
			item_no = get_wep_param( app, app.scr_hensu[1694 + chr], 1 );
			item_no += add_lv;
				
			if(mode == 2) {
				atk = item_no;
			} else {
				atk += item_no;
			}
		}
	}
	if(mode == 0) {
		atk += app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr] + app.scr_hensu[968 + chr];
	}
	return atk;
}

/// <summary>
/// Attack for any weapon given its item number and 1-based stat-block index, using the mode rules
/// of get_equ_wep_atk without the per-character additions of mode 0. Items outside 60..171 give 0,
/// and in mode 2 a param of 0 or below also gives 0.
/// </summary>
int get_wep_atk( GameLib app, int wep, int param, int mode, int add_lv ) {
	int atk = 0;
	int item_no = wep;
	if( item_no >= 60 && item_no < 172) {
		if(mode != 2) {
			atk += wep_str_tbl[item_no - 60];
		}
		if(param > 0 && mode != 1) {
			item_no = get_wep_param( app, param, 1 );
			item_no += add_lv;
				
			if(mode == 2) {
				atk = item_no;
			} else {
				atk += item_no;
			}
		}
	}
	return atk;
}

/// <summary>
/// Decodes an equipped (150 + chr) or stored list index into item and block index and hands both to
/// get_wep_atk with no level bonus.
/// </summary>
int get_have_wep_atk( GameLib app, int list_idx, int mode ) {
	int item_no;
	int atk = 0;
	if(list_idx >= 150) {
		item_no = app.scr_hensu[514 + (list_idx - 150)];
		list_idx = app.scr_hensu[1694 + (list_idx - 150)];
	} else {
		item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
		list_idx = (short)((app.scr_hensu[1700 + list_idx] >> 8)  & 0xff);
	}
	atk = get_wep_atk( app, item_no, list_idx, mode, 0 );
	return atk;
}

// 装備している武器の攻撃力
int get_have_wep_atk( GameLib app, int list_idx, int mode, int add_lv ) {
	// Decodes the index in the same way, passing add_lv through to get_wep_atk.
	int item_no;
	int atk = 0;
	if(list_idx >= 150) {
		item_no = app.scr_hensu[514 + (list_idx - 150)];
		list_idx = app.scr_hensu[1694 + (list_idx - 150)];
	} else {
		item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
		list_idx = (short)((app.scr_hensu[1700 + list_idx] >> 8)  & 0xff);
	}
	atk = get_wep_atk( app, item_no, list_idx, mode, add_lv );
	return atk;
}

/// <summary>
/// Counts all owned weapons: equipped ones in the four character slots that have an item and an
/// attached stat block, plus stored entries up to the first -1. The storage count relies on the
/// list having no gaps, which del_have_wep_item keeps by compacting.
/// </summary>
int get_have_wep_num( GameLib app ) {
	int buf_list_idx;
	int cnt = 0;
	// 装備
	for(buf_list_idx = 0; buf_list_idx < 4; buf_list_idx++) {
		if(app.scr_hensu[514 + buf_list_idx] != -1) {
			if(app.scr_hensu[1694 + buf_list_idx] > 0) {
				cnt++;
			}
		}
	}
	// 倉庫
	for(buf_list_idx = 0; buf_list_idx < 150; buf_list_idx++) {
		if(app.scr_hensu[1700 + buf_list_idx] == -1) {
			break;
		}
		cnt++;
	}
	return cnt;
}

/// <summary>
/// Counts weapons of one item number. Mode 0 includes equipped copies, and any other mode counts
/// storage only. Stored entries are matched on their low byte, so item_no is shifted down by 60
/// before comparing, and the scan ends at the first -1.
/// </summary>
int get_have_wep_num( GameLib app, int item_no, int mode ) {
	int buf_list_idx;
	int cnt = 0;
	// 装備
	if(mode == 0) {
		for(buf_list_idx = 0; buf_list_idx < 4; buf_list_idx++) {
			if(app.scr_hensu[514 + buf_list_idx] == item_no) {
				if(app.scr_hensu[1694 + buf_list_idx] > 0) {
					cnt++;
				}
			}
		}
	}
	// 倉庫
	for(buf_list_idx = 0; buf_list_idx < 150; buf_list_idx++) {
		if(app.scr_hensu[1700 + buf_list_idx] == -1) {
			break;
		}
		if((short)(app.scr_hensu[1700 + buf_list_idx] & 0xff) == item_no - 60) {
			cnt++;
		}
	}
	return cnt;
}

// 武器のスロット合わせ
bool chk_have_wep_slot( GameLib app, int idx, int slot_type ) {
	// Tells whether the weapon at an occupied storage position (below get_have_wep_list_top) or at
	// an equipped index (150 + chr) has a slot whose attribute equals slot_type. Other indices
	// return false without reading anything. Only attributes above 0 and below KEY_DIR_12 are
	// compared.
	int buf_list_idx, i, s_no = -1;
	bool res = false;
	if(idx < get_have_wep_list_top( app ) || idx >= 150) {
		// 武器のみ
		if(idx >= 150) {
			buf_list_idx = app.scr_hensu[1694 + (idx - 150)];
		} else {
			buf_list_idx = (short)((app.scr_hensu[1700 + idx] >> 8)  & 0xff);
		}
		for( i=0; i<4; i++) {
			s_no = get_wep_param( app, buf_list_idx, 10 + i );
			if(s_no > 0 && s_no < KEY_DIR_12) {
				if(s_no == slot_type) {
					res = true;
					break;
				}
			}
		}
	}
	return res;
}

/// <summary>
/// Same lookup as chk_have_wep_slot, but returns the 0-based position of the first matching slot,
/// or -1. It also accepts attribute 0, so a slot_type of 0 finds the first slot whose attribute is
/// 0.
/// </summary>
int chk_have_wep_slot_pos( GameLib app, int idx, int slot_type ) {
	int buf_list_idx, i, s_no = -1, res = -1;
	if(idx < get_have_wep_list_top( app ) || idx >= 150) {
		// 武器のみ
		if(idx >= 150) {
			buf_list_idx = app.scr_hensu[1694 + (idx - 150)];
		} else {
			buf_list_idx = (short)((app.scr_hensu[1700 + idx] >> 8)  & 0xff);
		}
		for( i=0; i<4; i++) {
			s_no = get_wep_param( app, buf_list_idx, 10 + i );
			if(s_no >= 0 && s_no < KEY_DIR_12) {
				if(s_no == slot_type) {
					res = i;
					break;
				}
			}
		}
	}
	return res;
}



/// <summary>
/// Returns the first free storage position. While the list stays compacted this is also the number
/// of stored weapons, and 150 means storage is full.
/// </summary>
int get_have_wep_list_top( GameLib app ) {
	int buf_list_idx, res = 150;
	for(buf_list_idx = 0; buf_list_idx < 150; buf_list_idx++) {
		if(app.scr_hensu[1700 + buf_list_idx] == -1) {
			res = buf_list_idx;
			break;
		}
	}
	return res;
}

/// <summary>
/// Finds the storage position whose whole packed entry (block index and kind) equals item, or
/// returns -1; empty -1 entries are skipped.
/// </summary>
int get_have_wep_list_idx( GameLib app, int item ) {
	int buf_list_idx, res = -1;
	for(buf_list_idx = 0; buf_list_idx < 150; buf_list_idx++) {
		if((app.scr_hensu[1700 + buf_list_idx] != -1) && ((app.scr_hensu[1700 + buf_list_idx] & 0xffff) == item) ) {
			res = buf_list_idx;
			break;
		}
	}
	return res;
}

/// <summary>
/// Stores a weapon and returns its storage position, or -1 when the total would exceed
/// get_now_wep_have_max or no free stat block is found. Mode 0 creates a new stat block. Any other
/// mode only adds a list entry pointing at an existing block, taken from item shifted right by
/// KEY_DIR_2. In both cases the item number is item's low 16 bits.
/// </summary>
int add_have_wep_item( GameLib app, int item, int mode, params short[] para ) {
	int item_no, param_idx, list_idx, i = -1;
	short[] wep_para = new short[8];
	// wep_work_err_chk runs only in mode 0, before the capacity check.
	if(mode == 0) {
		wep_work_err_chk( app );
	}
	if(get_have_wep_num( app ) + 1 <= get_now_wep_have_max( app)) {
		list_idx = get_have_wep_list_top( app );
		if(mode == 0) {
			item_no = item & 0xffff;
			// 倉庫に追加
			param_idx = get_empty_wep_work( app );
			if( param_idx >= 0 && list_idx >= 0) {
				wep_para[0] = 0;
				wep_para[1] = 0;
				wep_para[2] = 0;
				wep_para[3] = 0;
				wep_para[4] = 0;
				wep_para[5] = 0;
				wep_para[6] = 0;
				wep_para[7] = 0;
				// Optional para values fill the block. para[0] is the level (12 bits), then each
				// slot takes an attribute and an ability value: para[1] goes to the high byte of
				// word 6 as slot 1's attribute, and para[2] to the high byte of word 2 as slot 1's
				// value. Slot kind, weight and all correction bytes stay 0.
				if(para.Length > 0) {
					wep_para[1] = (short)(para[0] & 0xfff);
					if(para.Length > 1) {
						wep_para[2] = (short)((para[2] & 0xff) << 8);
						wep_para[6] |= (short)((para[1] & 0xff) << 8);
					}
					if(para.Length > 3) {
						wep_para[3] = (short)((para[4] & 0xff) << 8);
						wep_para[6] |= (sbyte)(para[3] & 0xff);
					}
					if(para.Length > 5) {
						wep_para[4] = (short)((para[6] & 0xff) << 8);
						wep_para[7] |= (short)((para[5] & 0xff) << 8);
					}
					if(para.Length > 7) {
						wep_para[5] = (short)((para[8] & 0xff) << 8);
						wep_para[7] |= (sbyte)(para[7] & 0xff);
					}
				}
				// All eight shorts are written, so nothing from an earlier use of the block
				// survives.
				Array.Copy( wep_para, 0, app.scr_hensu, 1850 + param_idx * 8, wep_para.Length);
				param_idx++;
				// E.g. block 4 for item 65 packs to (4 << 8) | 5 = 0x0405.
				app.scr_hensu[1700 + list_idx] = (short)(((param_idx & 0xff) << 8) | ((int)(item_no - 60) & 0xff));
				i = list_idx;
			}
		} else {
			item_no = item & 0xffff;
			param_idx = (item >> KEY_DIR_2) & 0xffff;
			app.scr_hensu[1700 + list_idx] = (short)(((param_idx & 0xff) << 8) | ((int)(item_no - 60) & 0xff));					
			i = list_idx;
		}
	}
	return i;
}

/// <summary>
/// Removes the stored entry at list_idx. Mode 0 also frees its stat block: word 0 becomes -1 and
/// the other seven words become 0. Any other mode leaves the block intact. Empty or negative
/// positions are ignored.
/// </summary>
void del_have_wep_item( GameLib app, int list_idx, int mode ) {
	if(list_idx >= 0 && (app.scr_hensu[1700 + list_idx] != -1)) {
		if(mode == 0) {
			// 武器パラメータ削除
			int work = (((int)((app.scr_hensu[1700 + list_idx]  >> 8) & 0xff)- 1) * 8);
			if(work >= 0 && work < 150*8) {
				app.scr_hensu[1850 + work    ] = -1;
				for(int i=1; i<8; i++) {
					app.scr_hensu[1850 + work + i] = 0;
				}
			}
			// 削除
			app.scr_hensu[1700 + list_idx] = -1;
		} else {
			app.scr_hensu[1700 + list_idx] = -1;
		}
		// 空きを詰める
		for(int i=list_idx; i<150; i++) {
			if(app.scr_hensu[1700 + i] == -1) {
				for(int j=i+1; j<150; j++) {
					if(app.scr_hensu[1700 + j] != -1) {
						int swap = app.scr_hensu[1700 + i];
						app.scr_hensu[1700 + i] = app.scr_hensu[1700 + j];
						app.scr_hensu[1700 + j] = (short)swap;
						break;
					}
				}
			}
		}
	}
}

/// <summary>
/// Two-step removal. Mode 0 clears an entry and its block but leaves the hole, so other storage
/// positions keep their meaning and several entries can be removed by index. Any other mode then
/// compacts the whole list once.
/// </summary>
void del_have_wep_item_list( GameLib app, int list_idx, int mode ) {
	if(mode == 0) {
		if(list_idx >= 0 && (app.scr_hensu[1700 + list_idx] != -1)) {
			// 武器パラメータ削除
			int work = (((int)((app.scr_hensu[1700 + list_idx]  >> 8) & 0xff)- 1) * 8);
			if(work >= 0 && work < 150*8) {
				app.scr_hensu[1850 + work    ] = -1;
				for(int i=1; i<8; i++) {
					app.scr_hensu[1850 + work + i] = 0;
				}
			}
			// 削除
			app.scr_hensu[1700 + list_idx] = -1;
		}
	} else {
		// 空きを詰める
		for(int i=0; i<150; i++) {
			if(app.scr_hensu[1700 + i] == -1) {
				for(int j=i+1; j<150; j++) {
					if(app.scr_hensu[1700 + j] != -1) {
						int swap = app.scr_hensu[1700 + i];
						app.scr_hensu[1700 + i] = app.scr_hensu[1700 + j];
						app.scr_hensu[1700 + j] = (short)swap;
						break;
					}
				}
			}
		}
	}
}

/// <summary>
/// Draws the slot icons and ability values of the weapon with 1-based block index param_idx. Mode 0
/// draws small icons with values only, mode 1 adds slot captions and a bonus figure, mode 2 shows
/// empty slots too, and mode 3 uses the storage layout. draw_pitch gives the horizontal step per
/// slot for each mode. Drawing stops at the first slot whose attribute is KEY_DIR_12, or is 0 or
/// below outside mode 2.
/// </summary>
void wep_option_draw( GameLib app, int x, int y, int param_idx, int mode ) {
	int i, slot_type, value;
	int pitch = 0;
	string str;
	int slot;
	int[] draw_pitch = new int[]{78, 175, 175, KEY_ALL_WORK_IDX, 78};

	for( i=0; i<4; i++ ) {
		slot_type = get_wep_param( app, param_idx, 10 + i ); 
		if(mode == 2 || slot_type > 0) {
			if(slot_type != KEY_DIR_12) {
				if(mode == 1) {
					__setColor( app, 0x00ffffff );
					setShadowColor( app, 0 );
					// The shown bonus is limited by a cap of 100, or KEY_DIR_11 for slot type
					// KEY_DIR_8.
					slot = 100;
					if(slot_type == KEY_DIR_8) {
						slot = KEY_DIR_11;
					}
					if(japan){
						str = string.Format("スロット{0}",get_str_large_num( app, i+1, 1 ));
					} else {
						str = string.Format("Slot {0}",get_str_large_num( app, i+1, 1 ));
					}
					drawString_sub( app, str, x + 60 + (i * draw_pitch[mode]), y + KEY_DIR_SC_DN, 9);
					// Attribute types are 1-based, hence the -1 when picking the icon from
					// para_icon_tbl.
					draw_ptn_sub( app,
								  para_icon_tbl[slot_type - 1],
								  x + (i * draw_pitch[mode]), y + KEY_DIR_27,
								  (int)(100), 100, 0 );
					value = get_wep_param( app, param_idx, 2 + i );
					draw_kazu_str_sub( app, value,
									   1, x + 138 - 65 - pitch + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 1, 8, KEY_DIR_2 );
					drawString_sub( app, "％", x + 138 - KEY_DIR_ASTER + 2 - pitch + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 8);

					__setColor( app, 0x00ffff );
					// 随時化
					if(app.slot_param_lv[i] > 0 && value < slot ) {
						if(app.slot_param_lv[i] + value > slot) {
							value = slot - value;
						} else {
							value = app.slot_param_lv[i];
						}
						if(japan){
							drawString_sub( app, "＋", x + 138 - KEY_DIR_ASTER + KEY_DIR_7 - pitch + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 8);
						} else {
							drawString_sub( app, "+", x + 138 - KEY_DIR_ASTER + KEY_DIR_7 - pitch + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 8);
						}
						
						draw_kazu_str_sub( app, value,
										   1, x + 138 - KEY_DIR_ASTER + KEY_DIR_ANA_ALL4 - pitch + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 1, 8, KEY_DIR_2 );
					 }

				} else if(mode == 2) {
					// カスタム
					__setColor( app, 0x00ffffff );
					setShadowColor( app, 0 );
					if(japan){
						str = string.Format("スロット{0}",get_str_large_num( app, i+1, 1 ));
					} else {
						str = string.Format("Slot {0}",get_str_large_num( app, i+1, 1 ));
					}
					drawString_sub( app, str, x + 111 + (i * draw_pitch[mode]), y + KEY_DIR_SC_DN, 9);
					// In mode 2, a slot with no attribute still gets its caption and is labelled
					// empty instead of ending the loop.
					if(slot_type > 0) {
						draw_ptn_sub( app,
									  para_icon_tbl[slot_type - 1],
									  x + KEY_DIR_23 + (i * draw_pitch[mode]), y + KEY_DIR_27,
									  (int)(100), 100, 0 );
						value = get_wep_param( app, param_idx, 2 + i );
						draw_kazu_str_sub( app, value,
										   1, x + 110 + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 1, 8, KEY_DIR_2 );
						drawString_sub( app, "％", x + 110 + KEY_DIR_6 + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 8);
					} else {
						if(japan){
							drawString_sub( app, "空き", x + 111 + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 9);
						} else {
							drawString_sub( app, "Empty", x + 111 + (i * draw_pitch[mode]), y + KEY_DIR_ANA_ALL3, 9);
						}
					}
				} else if(mode == 3) {	// 倉庫
					__setColor( app, 0x00ffffff );
					setShadowColor( app, 0 );
					draw_ptn_sub( app,
								  para_icon_tbl[slot_type - 1],
								  x - KEY_DIR_ALL + (i * draw_pitch[mode]), y,
								  (int)(100), 100, 0 );
					value = get_wep_param( app, param_idx, 2 + i );
					draw_kazu_str_sub( app, value, 
									   1, x + KEY_DIR_4 + (i * draw_pitch[mode]), y + 11, 1, 8, KEY_DIR_2 );
					drawString_sub( app, "％", x + KEY_DIR_4 + KEY_DIR_6 + (i * draw_pitch[mode]), y + 11, 8);

				} else {
					// 装備
					draw_ptn_sub( app,
								  para_icon_tbl[slot_type - 1],
								  x + (i * draw_pitch[mode]), y,
								  (int)(80), 80, 0 );
					draw_kazu_str_sub( app, get_wep_param( app, param_idx, 2 + i ),
									   1, x + (70 - 9) - (9 - 5) + (i * draw_pitch[mode]), y + 9 - (9 - 5), 1, 8, KEY_DIR_2 );
				}
			} else {
				break;
			}
		} else {
			break;
		}
	}
}

/// <summary>
/// Builds shop_item_list for picking a weapon for character chr, with every price 0. A 9999 entry
/// comes first when mode is 0 or above and item 319 is held. The equipped weapon follows as 150 +
/// chr when it passes chk_wep_slot_lv. Then come stored weapons, except the one at sel_list_idx,
/// that pass chk_wep_slot_lv and whose item_dat_tbl column 3 has bit chr set. A negative mode skips
/// the chk_wep_slot_lv tests.
/// </summary>
void wep_list_set2( GameLib app, int chr, int sel_list_idx, int mode ) {
	int item_no, list_idx;
	int start, end;
	app.mnuMax = 0;


	if(mode >= 0) {
		// 種類がある場合はスロットはずし
		if(get_have_item_num( app, 319, 0 ) > 0) {
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = 9999;
		}
	}

	start = app.mnuMax;

	// 装備
	if(sel_list_idx < 150 && app.scr_hensu[514 + chr] >= 60 && app.scr_hensu[514 + chr] < 172) {
		if(mode < 0 || chk_wep_slot_lv( app, 150 + chr, mode, KEY_DIR_16, sel_list_idx )) {
			// 文字列を変更する為、装備中の番号をいれる、特殊処理
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = (short)(150 + chr);
			// start moves past the leading special entries, so only storage positions reach
			// wep_sort_list, which reads every value as a storage index.
			start = app.mnuMax;
		}
	}
	// 倉庫
	for(list_idx = 0;list_idx < 150; list_idx++) {
		if(sel_list_idx >= 150 || sel_list_idx != list_idx) {
			if((app.scr_hensu[1700 + list_idx] != -1) ) {
				if(mode < 0 || chk_wep_slot_lv( app, list_idx, mode, KEY_DIR_16, sel_list_idx )){
					item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
					if((item_dat_tbl[item_no][3] & (1 << chr)) != 0) {
						app.shop_price_list[app.mnuMax] = 0;
						app.shop_item_list[app.mnuMax++] = (short)list_idx;
					}
				}
			}
		}
	}

	end = app.mnuMax;
	wep_sort_list( app, app.shop_item_list, start, end );	

}

/// <summary>
/// Builds the same kind of list in have_item_list, without slot tests: the equipped weapon first
/// when there is one, then every stored weapon character chr can use. Only the stored part is
/// sorted.
/// </summary>
void wep_list_set( GameLib app, int chr ) {
	int item_no, list_idx;
	int start, end;
	app.have_item_list_max = 0;
	start = 0;

	// 装備
	if(app.scr_hensu[514 + chr] >= 60 && app.scr_hensu[514 + chr] < 172) {
		app.have_item_list[app.have_item_list_max++] = (short)(150 + chr);
		start = 1;
	}
	// 倉庫
	for(list_idx = 0;list_idx < 150; list_idx++) {
		if((app.scr_hensu[1700 + list_idx] != -1) ) {
			item_no = (short)(app.scr_hensu[1700 + list_idx] & 0xff) + 60;
			if((item_dat_tbl[item_no][3] & (1 << chr)) != 0) {
				app.have_item_list[app.have_item_list_max++] = (short)list_idx;
			}
		}
	}

	end = app.have_item_list_max;
	wep_sort_list( app, app.have_item_list, start, end );	
}

/// <summary>
/// Sorts list[start_idx..sort_max) in place, each value being a storage position. Kinds come out in
/// ascending order of their low-byte number. Within a kind, entries go from fewer slots to more,
/// and on equal slot counts from lower level to higher. E.g. kinds 5, 2, 5, with 1 and 3 slots on
/// the two 5s, come out as the 2, then the 5 with 1 slot, then the 5 with 3.
/// </summary>
void wep_sort_list( GameLib app, short[] list, int start_idx, int sort_max ) {
	int item;
	int cnt;
	int item_list_max = 0, item_list_idx;
	int i, j;
	int work, work2;
	int[] item_no_tbl = new int[150];
	
	// 装備中アイテムを前へ
	for(i=start_idx; i<sort_max; i++) {
		for(j=0; j<150; j++) {
			if(j == item_list_max || item_no_tbl[j] == (short)(app.scr_hensu[1700 + list[i]] & 0xff)) {
				if(j == item_list_max) {
					item_no_tbl[j] = (short)(app.scr_hensu[1700 + list[i]] & 0xff);
					item_list_max++;
				}
				break;
			}
		}
	}
	List<short> list_tmp = new List<short>(150);

	// アイテムNＯ等				
	for(i=0; i<item_list_max; i++) {
		for(j=i+1; j<item_list_max; j++) {
			if(item_no_tbl[i] > item_no_tbl[j]) {
				work = item_no_tbl[i];
				item_no_tbl[i] = item_no_tbl[j];
				item_no_tbl[j] = work;
			}
		}
	}
	// アイテムNｏごとに並び変え
	for(i=start_idx; i<sort_max; i++) {
		item = (short)(app.scr_hensu[1700 + list[i]] & 0xff);
		cnt	= list_tmp.FindLastIndex( delegate(short list_idx) {
			return ((short)(app.scr_hensu[1700 + list_idx] & 0xff) == item);
		} );
		if(cnt == -1) {
			list_tmp.Add( list[i] );
		} else {
			// 比較してスロット数の多い物を並び替え後へ
			work = get_wep_slot_num( app, (short)((app.scr_hensu[1700 + list[i]] >> 8) & 0xff) );
			// 力を比較
			work2 = get_wep_param( app, (short)((app.scr_hensu[1700 + list[i]] >> 8) & 0xff), 1 );
			
			item_list_idx = list_tmp.FindIndex( delegate(short list_idx) {
				return ((short)(app.scr_hensu[1700 + list_idx] & 0xff) == item);
			} );

			// Scans the group from its last member back to its first and inserts just after the
			// first member the new entry outranks. If it outranks none, including on a full tie,
			// it goes to the front of the group. && binds tighter than ||, so the test reads: more
			// slots, or equal slots and higher level.
			for(j = cnt; j >= item_list_idx; j--) {
				if((work > get_wep_slot_num( app, (short)((app.scr_hensu[1700 + list_tmp[j]] >> 8) & 0xff) )) ||
					(work == get_wep_slot_num( app, (short)((app.scr_hensu[1700 + list_tmp[j]] >> 8) & 0xff) )) &&
					(work2 > get_wep_param( app, (short)((app.scr_hensu[1700 + list_tmp[j]] >> 8) & 0xff), 1 ))) {
					list_tmp.Insert( j + 1, list[i] );
					break;
				}
			}
			if(j < item_list_idx) {
				list_tmp.Insert( item_list_idx, list[i] );
			}
		}
	}

	// カウンタリセット
	cnt = 0;
	// The final pass copies the groups back into list from start_idx in sorted kind order; the
	// while loop stops at the end of each contiguous group.
	for(i=0; i<item_list_max; i++) {
		item_list_idx = list_tmp.FindIndex(delegate(short list_idx) {
			return ((short)(app.scr_hensu[1700 + list_idx] & 0xff) == item_no_tbl[i]);
		});
		if(item_list_idx >= 0) {
			while(list_tmp.Count > item_list_idx && (short)(app.scr_hensu[1700 + list_tmp[item_list_idx]] & 0xff) == item_no_tbl[i]) {
				list[start_idx + cnt] = list_tmp[item_list_idx];
				item_list_idx++;
				cnt++;
			}
		}
	}
}

void custom_item_list_set( GameLib app, int mode ) {
	app.mnuMax = 0;

	if(mode == 0) {
		
	} else if(mode == 1) {
		
	}
}

// 次のレベルアップに必要な経験値
int get_wep_next_exp( int atk ) {
	// The rate rises from 0.5 by 0.5 per 100 attack, so the result is atk × (0.5 + atk / 200),
	// truncated: atk 50 gives rate 0.75 and 37, and atk 100 gives 100.
	float wep_next_rate = 0.5f + ((float)atk / 100.0f) * 0.5f;
	int exp = (int)((float)atk * wep_next_rate);

	// E.g. atk 400 gives 1000 and is cut to 999.
	if(exp > 999) {
		exp = 999;
	}
	
	return exp;
}

// 装備した武器の次のレベルアップに必要な経験値
int get_equ_wep_next_exp( GameLib app, int chr ) {
	// Mode 3 gives base strength plus weapon level without the per-character additions, so the
	// figure depends only on the weapon.
	int atk = get_equ_wep_atk( app, chr, 3 );
	return get_wep_next_exp( atk );
}

// 装備した武器の次のレベルアップに必要な経験値
int get_equ_wep_next_exp( GameLib app, int chr, int add_lv ) {
	// Computes the requirement as if the level were add_lv higher, without changing the stored
	// level.
	int atk = get_equ_wep_atk( app, chr, 3, add_lv );
	return get_wep_next_exp( atk );
}

// 武器の次のレベルアップに必要な経験値
int get_have_wep_next_exp( GameLib app, int list_idx ) {
	// Same calculation for an equipped (150 + chr) or stored list index.
	int atk = get_have_wep_atk( app, list_idx, 3 );
	return get_wep_next_exp( atk );
}

// 武器の次のレベルアップに必要な経験値
int get_have_wep_next_exp( GameLib app, int list_idx, int add_lv ) {
	// As above, with the level raised by add_lv.
	int atk = get_have_wep_atk( app, list_idx, 3, add_lv );
	return get_wep_next_exp( atk );
}

/// <summary>
/// Resolves list_idx to a stat-block index the same way as the attack helpers. In mode 1 it returns
/// true once the stored level is 999 or more; every other mode returns false.
/// </summary>
bool chk_wep_lv_max( GameLib app, int list_idx, int mode ) {
	int buf_list_idx;
	bool res = false;
	if(list_idx >= 150) {
		buf_list_idx = app.scr_hensu[1694 + (list_idx - 150)];
	} else {
		buf_list_idx = (short)((app.scr_hensu[1700 + list_idx] >> 8)  & 0xff);
	}
	if(mode == 1) {
		if(get_wep_param( app, buf_list_idx, 1 ) >= 999) {
			res = true;
		}
	} else if(mode >= 2 && mode <= 5) {
		
	}
	return res;
}
}
