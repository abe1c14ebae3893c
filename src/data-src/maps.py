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
# leader drifts)
kind0(0,['.'*40 for _ in range(30)])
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
# strong group) east of it, area 2 (the poisonous group) in the west's south corner (y 14 on)
open(D+'map5_002','wb').write(bytes([30,20])+bytes((((0 if y<14 else 2) if x<5 else 1) if not (2<=x<=4 and 9<=y<=11) else 255) if 0<x<29 and 0<y<19 else 255
    for y in range(20) for x in range(30)))
