# Writes the tileset's attribute file (src/data/atr_000) and the map records of the shipped maps
# (src/data/map0_NNN chips, map6_NNN heights; format: shared notes, map-and-data-formats).
import struct
import os
D=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'data') + '/'
# The chips, their letter in the grids below and their walk kind: "." floor (kind 0), "#" a wall
# (kind 1); the conveyors ">", "^", "<", "v" (kind 0: MyukaTbl's first chip 2 carries right, +1 up,
# +2 left, +3 down) and ice "*" (chip 6, KyukaTbl); chip 7 of kind 22, on no map (the kind
# that the partial kinds follow: land_hit_chk tests them above atrWlk[22]); "a".."l" the partial
# kinds 8-19 (chips 8-19): 8-11 half a cell blocked (top, bottom, left, right half), 12+c an L
# round corner c (all but the quarter at corner 3-c; corners 0 top left, 1 top right, 2 bottom
# left, 3 bottom right), 16+c the quarter at corner c.
CHIPS='.#>' + chr(0x5e) + '<v*~abcdefghijkl'
KINDS=[0,1,0,0,0,0,0,22]+list(range(8,20))
open(D+'atr_000','wb').write(bytes(123)+bytes(KINDS))
def kind0(idx,grid,heights=None):
    H=len(grid); W=len(grid[0])
    b=bytes([W,0,H,0])+b''.join(struct.pack('<H',CHIPS.index(c)) for row in grid for c in row)
    open(D+'map0_%03d'%idx,'wb').write(b)
    # heights: one digit a cell (default 1), two cells a byte, high nibble first
    n=[int(c) for row in (heights or ['1'*W]*H) for c in row]+[0]
    open(D+'map6_%03d'%idx,'wb').write(bytes([W,H])+bytes(n[i]<<4|n[i+1] for i in range(0,W*H,2)))
def box(W,H):
    return ['#'*W]+['#'+'.'*(W-2)+'#' for _ in range(H-2)]+['#'*W]
# map 0: the opening and the world (a looping map: larger than the screen and its wrap margin, or the
# leader drifts). Its own tileset (atr_010): chips 0-21 unused (255), chip 22 grass (kind 0; chips
# 22-47 are where the airship may land), 23 shallows (kind 21), 24 sea (kind 3), 25 mountains (kind 4). With no kind-1 chip the
# walk bound atrWlk[1] falls to the shallows' class: on foot only the grass walks; the ship sails
# the classes from atrWlk[21] to atrWlk[3] (shallows and sea); the airship flies over everything;
# the rikka crosses grass and sea but not the mountains.
open(D+'atr_010','wb').write(bytes(123)+bytes([255]*22+[0,21,3,4]))
def kind0c(idx,grid,chips):
    H=len(grid); W=len(grid[0])
    b=bytes([W,0,H,0])+b''.join(struct.pack('<H',chips[c]) for row in grid for c in row)
    open(D+'map0_%03d'%idx,'wb').write(b)
    open(D+'map6_%03d'%idx,'wb').write(bytes([W,H])+bytes([0x11]*((W*H+1)//2)))
# The world. A looping map wraps the leader 600 pixels in from each edge: the world proper is
# cells x 10-29, y 10-19, and the margins repeat it (period 20 by 10). A mountain at (15,15) on
# the way east from the field's exit, the sea in columns 22-24 (the strait the ship crosses), the
# far shore east of it.
def world(x,y):
    x=(x-10)%20+10; y=(y-10)%10+10
    return '^' if (x,y)==(15,15) else '~' if 22<=x<=24 else '.'
kind0c(0,[''.join(world(x,y) for x in range(40)) for y in range(30)],{'.':22,'^':25,'~':24})
# (No encounter area on the world: the new game's opening is on map 0 too, and an area there makes
# its load draw an encounter count, which moves every later random draw of the shipped scripts.)
# map 1: the town, larger than the screen, with a wall inside
g=[list(r) for r in box(26,16)]
for y in range(3,12): g[y][12]='#'
g[11][25]='.'   # the gate east to the field
# The yard south of the leader's start (5,8): from (6,10) two conveyors carry right and one
# down, to (8,11) (a warp to the field: scripts.py); a wall across the bottom half of (4,11) (kind 9); ice at (5,12) and (5,13), down
# to the floor at (5,14); the town stands at height 2 but for a pit at height 1 at (6,14), a
# ledge to jump down from (5,14).
for x,c in ((6,'>'),(7,'>'),(8,'v')): g[10][x]=c
g[11][4]='b'
g[12][5]=g[13][5]='*'
h=[['2']*26 for _ in range(16)]
h[14][6]='1'
kind0(1,[''.join(r) for r in g],[''.join(r) for r in h])
# map 2: the field
g=[list(r) for r in box(30,20)]
g[10][0]='.'   # the way back west to the town
kind0(2,[''.join(r) for r in g])
# map 2's encounter areas (map5_002): width, height, then a signed byte a cell, -1 none; area 0
# over the field's inner cells west of column 5 but the chest's nook (x 2-4, y 9-11), area 1 (the
# strong group) east of it, area 2 (the poisonous group) in the west's south corner (y 14 on)
open(D+'map5_002','wb').write(bytes([30,20])+bytes((((0 if y<14 else 2) if x<5 else 1) if not (2<=x<=4 and 9<=y<=11) else 255) if 0<x<29 and 0<y<19 else 255
    for y in range(20) for x in range(30)))
