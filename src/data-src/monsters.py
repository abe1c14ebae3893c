# Writes the monster file set1_022 (format: shared notes, map-and-data-formats §4): u16 count, u16
# blocks per monster (16), then 16 s32 blocks a monster: HP, SP, STR, DEF, MND, MDEF, AGL, element,
# EXP, gold, three drop/steal items (-1 none), think row, skill+1, flags.
import struct
import os
D=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'data') + '/'
B=16
none=[0]*B
mons={30:[200,0,9,3,2,2,4,0,40,5,16,-1,-1,0,0,0],
      31:[999,0,90,90,2,90,40,0,500,50,-1,-1,-1,0,0,0],
      32:[600,0,8,3,2,2,4,0,30,8,16,-1,-1,1,0,0]}
n=max(mons)+1
b=struct.pack('<HH',n,B)+b''.join(struct.pack('<'+'i'*B,*mons.get(i,none)) for i in range(n))
open(D+'set1_022','wb').write(b)
