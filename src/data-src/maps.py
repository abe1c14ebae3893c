# Writes the map records of the shipped maps (src/data/map0_NNN chips, map6_NNN heights; format:
# shared notes, map-and-data-formats): "#" a wall (chip 1), "." floor (chip 0).
import struct
import os
D=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'data') + '/'
def kind0(idx,grid):
    H=len(grid); W=len(grid[0])
    b=bytes([W,0,H,0])+b''.join(struct.pack('<H',1 if c=='#' else 0) for row in grid for c in row)
    open(D+'map0_%03d'%idx,'wb').write(b)
    n=W*H
    open(D+'map6_%03d'%idx,'wb').write(bytes([W,H])+bytes([0x11]*((n+1)//2)))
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
kind0(1,[''.join(r) for r in g])
# map 2: the field
g=[list(r) for r in box(30,20)]
g[10][0]='.'   # the way back west to the town
kind0(2,[''.join(r) for r in g])
# map 2's encounter areas (map5_002): width, height, then a signed byte a cell, -1 none; area 0
# over the field's inner cells west of column 5 but the chest's nook (x 2-4, y 9-11), area 1 (the
# strong group) east of it
open(D+'map5_002','wb').write(bytes([30,20])+bytes(((0 if x<5 else 1) if not (2<=x<=4 and 9<=y<=11) else 255) if 0<x<29 and 0<y<19 else 255
    for y in range(20) for x in range(30)))
