# Assembles the event scripts of the shipped maps into src/data/mstr_NNN (format: the shared notes,
# script-format.md): run it after a change here.
import struct
import os
D=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'data') + '/'
def L(n): return bytes([0xFF,0xFC,n])
def R(n): return bytes([0xFC,n])
def V(v): return struct.pack('<H', v & 0xffff)
def T(s): return s.encode('cp932')
def line(s): return T(s)+b'\x00'
def op(code,*args): return bytes([code])+b''.join(args)
JMP=lambda n: op(0x01,R(n))
MSG=lambda n: op(0x02,R(n))
SETH=lambda h,v: op(0x18,V(h),V(v))
SETF=lambda f,v: op(0x17,V(f),V(v))
IFH=lambda m,h,v,n: op(0x1A,V(m),V(h),V(v),R(n))   # m: 247 ==, 246 !=
IFF=lambda f,v,n: op(0x19,V(f),V(v),R(n))
ADDR=lambda w,n: op(0x20,R(w),R(n))
SETHW=lambda h,w: op(0x18,V(h),R(w))
def chr_rec(lead,image,facing,typemove,x,y,hp=1,w=1,h=1):
    return bytes([lead,image,facing,typemove,x,y,hp,w,h,0,0,0,0,0,0,0])
def warp_rec(x,y,dx,dy,dface,dmap,name,bit=0):
    return bytes([0xE6,0,0,0xD0,x,y,1,1,dx,dy,dface,dmap,0,0,name+1,bit])

# mstr_000: the loop that every map shares.
common = (
  L(0) + IFH(247,0,3,1) + IFH(247,0,2,2) + IFH(246,0,0,3) + b'\x00' + JMP(0) +
  L(1) + JMP(110) +                       # map loaded: the map's own start
  L(2) + JMP(102) +                       # an event: the map's dispatcher
  L(3) + IFH(247,3,25,6) +                # an engine request
  IFH(247,3,27,111) + IFH(247,3,29,111) + IFH(247,3,40,111) +   # a vehicle left (the world's own)
  L(4) + SETF(22,0) + SETF(36,0) + SETH(3,0) + SETH(0,0) + JMP(0) +   # end of an event
  L(6) + SETH(301,0) + JMP(4) +
  L(5) + b'\x00\x00')
open(D+'mstr_000','wb').write(common)

def map_init(extra=b''):
    return (L(110) + ADDR(5,100) + SETHW(1,5) + ADDR(5,101) + SETHW(15,5) + SETH(0,0) + extra + JMP(0))

# Map 0: where a new game opens, and the world. The first time, the prologue (scr_hensu[90] set takes it straight
# back to the map, and is cleared there: it marks cleared games); then the hero's name and the road
# to town.
m0 = (map_init(IFF(100,1,112) + SETF(100,1) + SETH(90,1) + SETH(6,10)) +
  L(112) + IFF(105,1,114) + SETH(90,0) + SETF(177,0) + b'\x00' + MSG(113) + JMP(0) +
  # Come from the field's world exit (flag 105): the map is the world (scr_hensu[299] 0, where
  # the return item works) and the prologue stays away; scr_flg[139] keeps the world's clouds
  # (map_top_obj_draw, top_obj_make_tbl without values) off.
  L(114) + SETF(139,1) + IFF(106,1,0) +
  # The first time on the world (flag 106) the vehicles are shown (flags 54, 58, 65: ship,
  # airship, rikka) and parked: the ship at (22,15) in the strait (scr_hensu 253/254 in pixels,
  # facing scr_flg[39]), the airship at (14,15) (93/94, scr_flg[40]); the rikka stands at its
  # record's cell (27,15) on the far shore. (An operand's low byte FC-FE reads as a label: scr_hensu
  # 253 and 254 are named through the words at labels 140 and 141.)
  SETF(106,1) + op(0x18,R(140),V(22*60)) + op(0x18,R(141),V(15*60)) + SETF(39,2) + SETH(93,14*60) + SETH(94,15*60) + SETF(40,2) +
     SETH(95,27*60) + SETH(96,15*60) + SETF(54,1) + SETF(58,1) + SETF(65,1) + JMP(0) +
  # Slot 0 the hero, 1 the ship (image 101), 2 the airship (image 102), 3 the rikka, each there
  # while its flag is on; slot 4 the warp slot. The world's two entrances: the town's at (12,11)
  # (to map 1, cell 5,8; its point bit 1), the field's at (11,15) (to map 2, cell 4,8; bit 2).
  L(100) + chr_rec(0xFF,1,3,0x00,10,7) + chr_rec(0xFF,101,2,0x00,22,15) + bytes([0xFD,54]) +
     chr_rec(0xFF,102,2,0x20,14,15) + bytes([0xFD,58]) + chr_rec(0xFF,103,2,0x20,27,15) + bytes([0xFD,65]) +
     chr_rec(0xFF,0,0,0xD0,0,0) + warp_rec(12,11,5,8,3,1*4,1,1) + warp_rec(11,15,4,8,1,2*4,2,2) + b'\xFE' +
  # The select key on the faced ship boards it (kind 10); the airship and the rikka (type 2) are
  # boarded by walking onto them (kinds 11, 12).
  L(101) + bytes([0xFF,3,0xED,4]) + bytes([0xFF,10,0xED,1]) + bytes([0xFF,11,0xED,2]) + bytes([0xFF,12,0xED,3]) + b'\xFE' +
  L(102) + IFH(247,3,3,106) + IFH(247,3,10,120) + IFH(247,3,11,121) + IFH(247,3,12,122) + JMP(4) +
  L(106) + SETF(22,0) + SETF(36,0) + SETH(3,0) + SETH(0,0) + op(0x21,V(0)) + JMP(0) +
  # The ship: movement code 85 (op 22) takes the leader onto it (character 1); then it is hidden
  # (flag 54 off) and ridden (scr_flg[37] 1). When it is left (request 27), the same code takes
  # the leader one cell on along the facing, which it keeps for the ship (scr_flg[39]).
  L(120) + op(0x22,R(142)) + SETF(54,0) + SETF(37,1) + MSG(130) + JMP(4) +
  # The airship: %F(62,2)% takes it up (air_ship_ofy 96, ride 2, flag 58 off).
  L(121) + MSG(131) + JMP(4) +
  # The rikka: hidden (flag 65 off) and ridden (ride 5); the landing moves slot 3 to its place.
  L(122) + SETF(65,0) + SETF(37,5) + MSG(132) + JMP(4) +
  # The engine's requests when a vehicle is left: 27 the ship (parked where the leader is, scr_hensu
  # 253/254), 29 the airship landed (93/94), 40 the rikka landed (95/96). Its flag set while still
  # ridden keeps its facing (op 17), then the leader is on foot.
  L(111) + IFH(247,3,27,123) + IFH(247,3,29,124) + IFH(247,3,40,125) + JMP(4) +
  L(123) + op(0x22,R(142)) + SETF(54,1) + SETF(37,0) + MSG(133) + JMP(4) +
  L(124) + SETF(58,1) + SETF(37,0) + MSG(134) + JMP(4) +
  L(125) + SETF(65,1) + SETF(37,0) + MSG(135) + JMP(4) +
  L(140) + V(253) + L(141) + V(254) + L(142) + bytes([0x85,0x80]) +
  L(130) + line('船に乗った。') + T('\\E') +
  L(131) + line('飛空艇に乗った。%F(62,2)%') + T('\\E') +
  L(132) + line('リッカに乗った。') + T('\\E') +
  L(133) + line('船を降りた。') + T('\\E') +
  L(134) + line('飛空艇を降りた。') + T('\\E') +
  L(135) + line('リッカを降りた。') + T('\\E') +
  L(113) + line('……気がつくと、見知らぬ草原に立っていた。') + line('自分の名前は……') + T('\\K') +
  T('\\G(G=4,P=0)\\K') + line('%n0A%。そうだ、それが自分の名前だ。') + line('東に町が見える。行ってみよう。') +
  T('%H(260,1)%%F(71,1)%%t(0x04,X5,Y8,R)%') + T('\\E') +
  L(199))
open(D+'mstr_001','wb').write(m0)

GIVE=lambda item,n: op(0x24,V(item),V(1),V(n))
# Map 1: the town. Slot 0 the hero, slot 1 the shared warp slot, slot 2 the girl, slot 3 the shopkeeper,
# slot 4 the carter, slot 5 the moving floor (move type 5: flo_thk_tbl's row for the town), slot 6
# the arena keeper, slot 7 the shop clerk; the east gate leads to the field, and so does the warp at (8,11) where the yard's
# conveyor ends.
m1 = (map_init() +
  L(100) + chr_rec(0xFF,1,3,0x00,5,8) + chr_rec(0xFF,0,0,0xD0,0,0) + chr_rec(0xFF,2,3,0x20,8,5) +
     chr_rec(0xFF,2,3,0x20,3,5) + warp_rec(25,11,1,10,0,2*4,2) + chr_rec(0xFF,2,0,0x20,4,9) + chr_rec(0xFF,3,0,0x15,6,4) +
     chr_rec(0xFF,2,3,0x20,1,12) + warp_rec(8,11,1,10,0,2*4,2) + chr_rec(0xFF,2,2,0x20,10,7) + b'\xFE' +
  L(101) + bytes([0xFF,5,0xED,2,0xFD,102,0xEC,1,1,1,1,1,30]) + bytes([0xFF,6,0xED,2,0xFD,103]) +
     bytes([0xFF,1,0xED,2]) + bytes([0xFF,3,0xED,1]) + bytes([0xFF,7,0xED,3]) + bytes([0xFF,10,0xED,4]) +
     bytes([0xFF,11,0xED,6]) + bytes([0xFF,12,0xED,7]) + b'\xFE' +
  L(102) + IFH(247,3,1,103) + IFH(247,3,5,104) + IFH(247,3,6,105) + IFH(247,3,3,106) + IFH(247,3,7,114) + IFH(247,3,10,127) +
     IFH(247,3,11,130) + IFH(247,3,12,150) + JMP(4) +
  # The carter west of the yard (slot 4, walked into): his message's %t jump takes the leader to
  # the field (map 2, mapNum 8) at cell 1,10, facing right. The jump reloads the script, so the event
  # ends before his message, as a warp's does (label 4 is never reached).
  L(127) + SETF(22,0) + SETH(3,0) + MSG(128) + JMP(4) +
  L(128) + line('西の草原まで乗せていこう。') + T('%t(0x08,X1,Y10,R)%') + T('\\E') +
  # The arena keeper (slot 6): the tournament's menu (\G(G=5)); left (scr_hensu[18] 99) nothing more,
  # paid: the rounds that its page lists, in turn (scr_hensu[48] the round, which names its opponent,
  # %n9A%, from the cup and level): スライム (group 0) twice, then 毒ヘビ (group 2); a lost round is
  # the game over. After the last, the prize and the tournament's rules off (scr_flg[142]).
  L(130) + MSG(131) + IFH(247,18,99,4) + SETH(48,0) + MSG(132) + SETH(48,1) + MSG(134) + SETH(48,2) + MSG(135) +
     GIVE(17,3) + SETF(142,0) + MSG(133) + JMP(4) +
  L(131) + line('ようこそ、闘技場へ！') + line('腕試しをしていくかい？') + T('\\K') + T('\\G(G=5)\\E') +
  L(132) + line('１回戦の相手は%n9A%だ！') + T('\\K') + T('\\G(G=0,P=0)\\E') +
  L(134) + line('２回戦の相手は%n9A%だ！') + T('\\K') + T('\\G(G=0,P=0)\\E') +
  L(135) + line('最終戦の相手は%n9A%だ！') + T('\\K') + T('\\G(G=0,P=2)\\E') +
  L(133) + line('優勝おめでとう！') + line('景品の大ドーナッツだよ。') + T('\\E') +
  # The shop clerk (slot 7): the paid shop (\G(G=8)), the review (G=9) or the event draw (G=10).
  # The first time (flag 107) a ticket for the draw (item 304).
  L(150) + IFF(107,1,152) + SETF(107,1) + GIVE(304,1) + MSG(153) +
  L(152) + MSG(151) + JMP(4) +
  L(153) + line('はじめてのお客様には、') + line('はこもふチケットを差し上げています。') + T('\\E') +
  L(151) + line('いらっしゃいませ。') + line('ご用件は？') + T('\\K') +
           T('\\P') + T('ショップ') + T('\\P') + b'\x00' + T('\\P') + T('評価する') + T('\\P') + b'\x00' +
           T('\\P') + T('ガチャ') + T('\\P') + b'\x00' + T('\\U') +
           T('\\4000') + b'\x00' + line('ごゆっくりどうぞ。') + T('\\K') + T('\\G(G=8)\\E') +
           T('\\4001') + b'\x00' + line('ありがとうございます。') + T('\\K') + T('\\G(G=9)\\E') +
           T('\\4002') + b'\x00' + line('運試しをどうぞ。') + T('\\K') + T('\\G(G=10)\\E') +
  # The shopkeeper. The first time (flag 104) a welcome: the menus of items and equipment open
  # (scr_hensu[20] 35), a few goods and two weapons as a gift, and the road's weariness (HP 12); the
  # sub-quest 98 (flag 498, ドーナッツの味見) opens in the Memo.
  L(114) + IFF(104,1,115) + SETF(104,1) + SETH(20,35) + GIVE(16,2) + GIVE(17,1) + GIVE(15,1) +
     GIVE(60,1) + GIVE(61,1) + GIVE(60,1) + SETH(394,12) + SETF(498,1) + MSG(116) +
  # Buy, sell goods (scr_hensu[287] 2) or sell weapons (1): the answer (scr_hensu[4]) picks the shop.
  L(115) + IFF(400,2,123) +
  L(124) + MSG(117) + IFH(247,4,0,118) + IFH(247,4,1,119) + SETH(287,1) + JMP(120) +
  L(118) + MSG(121) + JMP(4) +
  L(119) + SETH(287,2) +
  L(120) + MSG(122) + JMP(4) +
  # Once the girl has joined (the story quest 0 solved), the next visit solves the sub-quest 98
  # (flag 498 2, 解決済み) and pays its reward, one 小ドーナッツ.
  L(123) + IFF(498,1,125) + JMP(124) +
  L(125) + SETF(498,2) + GIVE(16,1) + MSG(126) + JMP(4) +
  L(103) + MSG(107) + JMP(4) +
  # Her joining ends the story quest 0 (flag 400 2, solved), gives item 319,
  # which deletes a weapon's slot effect, and through op 27 her record's weapon (kind 1, item 61,
  # one, its level 1 and slot 1 of type 1 at 30 %), which op 24 gives.
  L(104) + SETF(400,2) + GIVE(319,1) + MSG(108) + op(0x27,R(5)) + op(0x24,R(5),V(1),V(1)) + JMP(4) +
  L(105) + MSG(109) + JMP(4) +
  L(106) + SETF(22,0) + SETF(36,0) + SETH(3,0) + SETH(0,0) + op(0x21,V(0)) + JMP(0) +
  # Her yes sets flag 102 and opens the story quest 0 (flag 400, 西の草原へ) in the Memo, which a top
  # message tells (%T(1,120,...): 120 frames at the top of the map while the leader walks; the code
  # after its page, the quest's flag, ends the top mode).
  L(107) + T('%N007%%h002%') + line('ようこそ、ミナトの町へ！') + line('見かけない顔ね。旅の人？') + T('\\K') +
           line('西の草原には魔物が出るの。') + line('気をつけて行ってくれる？') + T('\\K') +
           T('\\P') + T('はい') + T('\\P') + b'\x00' + T('\\P') + T('いいえ') + T('\\P') + b'\x00' + T('\\U') +
           T('\\4000') + b'\x00' + T('%U(102)%') + line('ありがとう！　気をつけてね。') + T('\\K') +
           T('%T(1,120,0,0,0,0,0)%新しいクエスト「西の草原へ」を受けた！\\K%U(400)%\\E') +
           T('\\4001') + b'\x00' + T('%U(103)%') + line('そう……。無理はしないでね。') + T('\\E') +
  # Talked to again after her yes, she joins the party (%c(CON=1)%: character 1 in the first free place);
  # the story moves on to 55 (scr_hensu[21], %H%): the combos menu opens from 50, and the code turns the
  # ads on at 55 (sys_save[70]).
  L(108) + T('%N007%%h002%') + line('また会えたね。') + line('草原はどうだった？') + T('\\K') +
           line('……やっぱり、わたしも一緒に行く！') + T('%c(CON=1)%%H(21,55)%') + T('\\E') +
  L(109) + T('%N007%%h002%') + line('気が変わったら、また声をかけてね。') + T('\\E') +
  L(116) + line('いらっしゃい！　初めてのお客さんだね。') + line('旅は疲れたろう、これはおまけだよ。') + T('\\E') +
  L(117) + line('何にする？') + T('\\K') +
           T('\\P') + T('買う') + T('\\P') + b'\x00' + T('\\P') + T('道具を売る') + T('\\P') + b'\x00' +
           T('\\P') + T('武器を売る') + T('\\P') + b'\x00' + T('\\U') +
           T('\\4000') + b'\x00' + line('ゆっくり見ていってね。') + T('\\E') +
           T('\\4001') + b'\x00' + line('道具の買い取りだね。') + T('\\E') +
           T('\\4002') + b'\x00' + line('武器の買い取りだね。') + T('\\E') +
  L(126) + line('ドーナッツの味はどうだった？') + line('そうかい、ありがとう！　これはお礼だよ。') + T('\\E') +
  L(121) + T('\\G(G=1,P=1)\\E') +
  L(122) + T('\\G(G=1,P=2)\\E') +
  L(199))
open(D+'mstr_002','wb').write(m1)

# Map 2: the field. Slot 0 the hero, slot 1 the warp slot; the west edge leads back to the town gate.
# Slot 2 a treasure chest (image 56, type 2: walked into) two cells east of the way in: its
# record pays two of good 16 (kind 0, 小ドーナッツ) through op 27 once; its bit (scr_hensu[323] bit 1) shows
# it open, and the open chest (gchr_flg 0x20000000, tbx_open_set) is not talked to again.
# Slot 3 a block (type 4, facing down: a block faced 0 is not pushed) below the cell before the chest.
# Its start turns the world map button on (scr_flg[138], world_flg_ride_map_get(0)) and marks the
# world map's two points, the town and the field (bits 1 and 2 of scr_hensu[312]).
m2 = (map_init(SETF(138,1) + SETH(312,3)) +
  L(100) + chr_rec(0xFF,1,0,0x00,1,10) + chr_rec(0xFF,0,0,0xD0,0,0) + chr_rec(0xFF,56,3,0x20,3,10) +
     chr_rec(0xFF,0,3,0x40,2,11) +
     warp_rec(0,10,24,11,2,1*4,1) + warp_rec(4,9,12,15,0,0,0) + b'\xFE' +
  L(101) + bytes([0xFF,9,0xED,1,0xE7,0,4,9]) + bytes([0xFF,3,0xED,1]) + bytes([0xFF,8,0xED,2,0xEC,0,16,2]) + b'\xFE' +
  L(102) + IFH(247,3,3,106) + IFH(247,3,8,107) + IFH(247,3,9,115) + JMP(4) +
  # The world exit (cell 4,9, kind 9): the way to map 0 as the world, the menus of items opened
  # (scr_hensu[20] 35) and good 18 given, the return item (item_dat_tbl kind 43).
  L(115) + SETF(105,1) + SETH(20,35) + GIVE(18,1) + SETF(22,0) + SETF(36,0) + SETH(3,0) + SETH(0,0) +
     op(0x21,V(0)) + JMP(0) +
  L(106) + SETF(22,0) + SETF(36,0) + SETH(3,0) + SETH(0,0) + op(0x21,V(0)) + JMP(0) +
  # op 27 only tests the goods (item_chk mode 3) and leaves their number in work 5: op 24 gives them.
  # The message names them by the stored string %b0% (drawn where the line starts; %w0 would centre it there).
  L(107) + op(0x27,R(5)) + op(0x24,R(5),V(1),V(2)) + MSG(109) + JMP(4) +
  L(109) + line('宝箱を開けた！') + line('%b0%を手に入れた！') + T('\\E') +
  L(199))
open(D+'mstr_003','wb').write(m2)
for n in ['mstr_000','mstr_001','mstr_002','mstr_003']:
    b=open(D+n,'rb').read()
    # no accidental label marker other than the real ones
    print(n,len(b))
