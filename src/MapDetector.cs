using System.Collections.Generic;
using LdtkMap;
using Grid = LdtkMap.Grid;

/// <summary>
/// 地图碰撞检测: answers the scene's collision questions from the rooms' ground grids.
/// Positions are world thousandths and one grid cell is 1000 x 1000, with cell (cx, cy) covering
/// x in [cx*1000, cx*1000+1000) and y likewise. A rect belongs to a position at its bottom centre
/// and covers [x - w/2, x - w/2 + w) by [y, y + h); a rect of size 0 covers the cell of the point.
/// Rects that only touch a cell do not overlap it. Cells outside every room are empty.
/// Walls (1, 4, 7, 8) block every way; platforms (2, 9, 10) block only a fall onto their top, and
/// not at all when the caller filters platforms out.
/// </summary>
public class MapDetector : Singleton<MapDetector>
{
    const int CELL = 1000;

    static int FloorDiv(int v, int d)
    {
        int q = v / d;
        if ((v % d != 0) && ((v < 0) != (d < 0)))
            q--;
        return q;
    }

    // 矩形在一个轴上覆盖的格子范围
    static void CellRange(int lo, int size, out int c0, out int c1)
    {
        c0 = FloorDiv(lo, CELL);
        c1 = size > 0 ? FloorDiv(lo + size - 1, CELL) : c0;
    }

    static int Left(VInt2 pos, VInt2 rect)
    {
        return pos.x - rect.x / 2;
    }

    /// <summary>
    /// Ground type and ladder flag of a cell; false when no room holds it.
    /// </summary>
    bool GetCell(int cx, int cy, out byte ground, out byte ladder)
    {
        ground = 0;
        ladder = 0;
        VInt2 p = new VInt2(cx * CELL + CELL / 2, cy * CELL + CELL / 2);
        Room room = Singleton<MapMgr>.Instance.getPointRoom(p);
        if (room == null)
            return false;
        byte[] val = room.getLevelGridValueByWorldPos(p);
        if (val == null)
            return false;
        ground = val[0];
        ladder = val[1];
        return true;
    }

    static bool IsWall(byte ground)
    {
        return Tools.isOnlyWallBlock(ground);
    }

    static bool IsPlatform(byte ground)
    {
        return ground == 2 || ground == 9 || ground == 10;
    }

    static bool MatchType(byte ground, byte ladder, GroundType type)
    {
        switch (type)
        {
            case GroundType.Ladder:
                return ladder > 0;
            case GroundType.Platform:
                return IsPlatform(ground);
            case GroundType.LeftCorner:
                return ground == 7 || ground == 9;
            case GroundType.RightCorner:
                return ground == 8 || ground == 10;
            default:
                return ground == (byte)type;
        }
    }

    Grid MakeGrid(int cx, int cy, byte ground, byte ladder)
    {
        Grid g = new Grid();
        g.pos = new VInt2(cx * CELL, cy * CELL);
        g.wpos = g.pos;
        g.val = new byte[] { ground, ladder };
        g.groundinfo = Tools.setGroundInfo(ground, ladder);
        return g;
    }

    /// <summary>
    /// The cell under a world position, or null outside every room.
    /// </summary>
    public Grid? getGroundInfoByWorldPos(VInt2 pos)
    {
        int cx = FloorDiv(pos.x, CELL);
        int cy = FloorDiv(pos.y, CELL);
        byte ground, ladder;
        if (!GetCell(cx, cy, out ground, out ladder))
            return null;
        return MakeGrid(cx, cy, ground, ladder);
    }

    /// <summary>
    /// Every non-empty cell the rect overlaps, bottom row first.
    /// </summary>
    public List<Grid> detectingArea(VInt2 pos, VInt2 rect)
    {
        List<Grid> list = new List<Grid>();
        int x0, x1, y0, y1;
        CellRange(Left(pos, rect), rect.x, out x0, out x1);
        CellRange(pos.y, rect.y, out y0, out y1);
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder) && (ground != 0 || ladder != 0))
                    list.Add(MakeGrid(cx, cy, ground, ladder));
            }
        }
        return list;
    }

    /// <summary>
    /// The first overlapped cell of the given type, bottom row first and left to right; a cleared
    /// Grid (isNull) when there is none. Ladder means the ladder flag, Platform any platform cell,
    /// and the corner types take their platform corners too.
    /// </summary>
    public Grid detectingArea(VInt2 pos, VInt2 rect, GroundType type)
    {
        int x0, x1, y0, y1;
        CellRange(Left(pos, rect), rect.x, out x0, out x1);
        CellRange(pos.y, rect.y, out y0, out y1);
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder) && MatchType(ground, ladder, type))
                    return MakeGrid(cx, cy, ground, ladder);
            }
        }
        Grid none = new Grid();
        none.clear();
        return none;
    }

    /// <summary>
    /// True when the rect overlaps at least one cell of the type and every other overlapped cell is
    /// empty.
    /// </summary>
    public bool oneTypeDetectingArea(VInt2 pos, VInt2 rect, GroundType type)
    {
        int x0, x1, y0, y1;
        CellRange(Left(pos, rect), rect.x, out x0, out x1);
        CellRange(pos.y, rect.y, out y0, out y1);
        bool found = false;
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (!GetCell(cx, cy, out ground, out ladder))
                    continue;
                if (MatchType(ground, ladder, type))
                    found = true;
                else if (ground != 0)
                    return false;
            }
        }
        return found;
    }

    /// <summary>
    /// True when the rect overlaps a wall or a platform cell.
    /// </summary>
    public bool isBlock(VInt2 pos, VInt2 rect)
    {
        return Overlaps(pos, rect, true);
    }

    bool Overlaps(VInt2 pos, VInt2 rect, bool withPlatform)
    {
        int x0, x1, y0, y1;
        CellRange(Left(pos, rect), rect.x, out x0, out x1);
        CellRange(pos.y, rect.y, out y0, out y1);
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder)
                    && (IsWall(ground) || (withPlatform && IsPlatform(ground))))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the rect overlaps water; waterSurfacePos is at pos.x on the top of the highest
    /// water cell overlapped.
    /// </summary>
    public bool isWater(VInt2 pos, VInt2 rect, out VInt2 waterSurfacePos)
    {
        waterSurfacePos = pos;
        int x0, x1, y0, y1;
        CellRange(Left(pos, rect), rect.x, out x0, out x1);
        CellRange(pos.y, rect.y, out y0, out y1);
        bool found = false;
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder) && ground == (byte)GroundType.Water)
                {
                    found = true;
                    waterSurfacePos = new VInt2(pos.x, (cy + 1) * CELL);
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Keeps the rect out of walls: when newRect at oldPos overlaps none, oldPos comes back.
    /// Otherwise the smallest push to the right, to the left or upward that frees it is used, and
    /// oldPos comes back when none does. The upward push only lifts the rect out of the wall rows
    /// its bottom is sunk in, never through a ceiling above it.
    /// </summary>
    public VInt2 amendPosition(VInt2 oldPos, VInt2 oldRect, VInt2 newRect)
    {
        if (!Overlaps(oldPos, newRect, false))
            return oldPos;
        int x0, x1, y0, y1;
        int left = Left(oldPos, newRect);
        CellRange(left, newRect.x, out x0, out x1);
        CellRange(oldPos.y, newRect.y, out y0, out y1);
        // sunkTop: the highest of the wall rows that run unbroken up from the rect's bottom row
        int minWallX = int.MaxValue, maxWallX = int.MinValue, sunkTop = y0 - 1;
        for (int cy = y0; cy <= y1; cy++)
        {
            for (int cx = x0; cx <= x1; cx++)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder) && IsWall(ground))
                {
                    if (cx < minWallX) minWallX = cx;
                    if (cx > maxWallX) maxWallX = cx;
                    if (cy == sunkTop + 1) sunkTop = cy;
                }
            }
        }
        int right = newRect.x > 0 ? left + newRect.x : left + 1;
        int[] push = { (maxWallX + 1) * CELL - left, right - minWallX * CELL,
            sunkTop >= y0 ? (sunkTop + 1) * CELL - oldPos.y : int.MaxValue };
        VInt2[] dirs = { VInt2.right, VInt2.left, VInt2.up };
        // the pushes from the smallest up; the first that frees the rect wins
        for (int n = 0; n < push.Length; n++)
        {
            int best = 0;
            for (int i = 1; i < push.Length; i++)
            {
                if (push[i] < push[best])
                    best = i;
            }
            if (push[best] == int.MaxValue)
                break;
            VInt2 p = oldPos + dirs[best] * push[best];
            if (!Overlaps(p, newRect, false))
                return p;
            push[best] = int.MaxValue;
        }
        return oldPos;
    }

    /// <summary>
    /// Moves the rect from pos toward newpos along one axis (the one dir moves on) and stops it
    /// touching the first cell that blocks it. hit.position is where it stops (newpos when nothing
    /// blocks), hit.point the blocking cell's corner and longType its ground type.
    /// </summary>
    public bool rayHit(VInt2 pos, VInt2 newpos, VInt2 dir, VInt2 rect, bool platformFilter, out HitInfo hit)
    {
        hit = new HitInfo();
        hit.position = newpos;
        if (dir.x != 0)
        {
            int y0, y1;
            CellRange(pos.y, rect.y, out y0, out y1);
            int half = rect.x / 2;
            int lo0 = pos.x - half, lo1 = newpos.x - half;
            if (dir.x > 0)
            {
                int edge0 = rect.x > 0 ? lo0 + rect.x - 1 : lo0;
                int edge1 = rect.x > 0 ? lo1 + rect.x - 1 : lo1;
                for (int cx = FloorDiv(edge0, CELL) + 1; cx <= FloorDiv(edge1, CELL); cx++)
                {
                    if (ColumnBlocks(cx, y0, y1, ref hit))
                    {
                        int edge = cx * CELL - 1;
                        hit.position = new VInt2((rect.x > 0 ? edge - rect.x + 1 : edge) + half, newpos.y);
                        return true;
                    }
                }
            }
            else
            {
                for (int cx = FloorDiv(lo0, CELL) - 1; cx >= FloorDiv(lo1, CELL); cx--)
                {
                    if (ColumnBlocks(cx, y0, y1, ref hit))
                    {
                        hit.position = new VInt2((cx + 1) * CELL + half, newpos.y);
                        return true;
                    }
                }
            }
            return false;
        }
        if (dir.y != 0)
        {
            int x0, x1;
            CellRange(Left(pos, rect), rect.x, out x0, out x1);
            if (dir.y > 0)
            {
                int edge0 = rect.y > 0 ? pos.y + rect.y - 1 : pos.y;
                int edge1 = rect.y > 0 ? newpos.y + rect.y - 1 : newpos.y;
                for (int cy = FloorDiv(edge0, CELL) + 1; cy <= FloorDiv(edge1, CELL); cy++)
                {
                    if (RowBlocks(cy, x0, x1, false, ref hit))
                    {
                        int edge = cy * CELL - 1;
                        hit.position = new VInt2(newpos.x, rect.y > 0 ? edge - rect.y + 1 : edge);
                        return true;
                    }
                }
            }
            else
            {
                for (int cy = FloorDiv(pos.y, CELL) - 1; cy >= FloorDiv(newpos.y, CELL); cy--)
                {
                    if (RowBlocks(cy, x0, x1, !platformFilter, ref hit))
                    {
                        hit.position = new VInt2(newpos.x, (cy + 1) * CELL);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    bool ColumnBlocks(int cx, int y0, int y1, ref HitInfo hit)
    {
        for (int cy = y0; cy <= y1; cy++)
        {
            byte ground, ladder;
            if (GetCell(cx, cy, out ground, out ladder) && IsWall(ground))
            {
                hit.point = new VInt2(cx * CELL, cy * CELL);
                hit.longType = ground;
                hit.ladder = ladder;
                return true;
            }
        }
        return false;
    }

    bool RowBlocks(int cy, int x0, int x1, bool withPlatform, ref HitInfo hit)
    {
        for (int cx = x0; cx <= x1; cx++)
        {
            byte ground, ladder;
            if (GetCell(cx, cy, out ground, out ladder) && (IsWall(ground) || (withPlatform && IsPlatform(ground))))
            {
                hit.point = new VInt2(cx * CELL, cy * CELL);
                hit.longType = ground;
                hit.ladder = ladder;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A move on both axes: first along x, then along y from where that stopped. prePos is the
    /// end; true when either leg was blocked.
    /// </summary>
    public bool orderedRayHit(VInt2 pos, VInt2 newpos, VInt2 dir, VInt2 rect, bool platformFilter, out VInt2 prePos)
    {
        HitInfo hit;
        VInt2 mid = new VInt2(newpos.x, pos.y);
        bool hitX = rayHit(pos, mid, new VInt2(dir.x, 0), rect, platformFilter, out hit);
        mid = hit.position;
        VInt2 end = new VInt2(mid.x, newpos.y);
        bool hitY = rayHit(mid, end, new VInt2(0, dir.y), rect, platformFilter, out hit);
        prePos = hit.position;
        return hitX || hitY;
    }

    /// <summary>
    /// Line of sight between two points: walks the segment in steps of at most a tenth of a cell
    /// and stops before the first wall (or platform, unless filtered out) it enters. prePos is the
    /// last free point, newpos when nothing is in the way.
    /// </summary>
    public bool straightRayhit(VInt2 pos, VInt2 newpos, bool platformFilter, out VInt2 prePos)
    {
        prePos = newpos;
        long dx = newpos.x - pos.x;
        long dy = newpos.y - pos.y;
        long len = System.Math.Max(System.Math.Abs(dx), System.Math.Abs(dy));
        int steps = (int)(len / (CELL / 10)) + 1;
        int lastCx = FloorDiv(pos.x, CELL), lastCy = FloorDiv(pos.y, CELL);
        VInt2 last = pos;
        for (int i = 1; i <= steps; i++)
        {
            VInt2 p = new VInt2((int)(pos.x + dx * i / steps), (int)(pos.y + dy * i / steps));
            int cx = FloorDiv(p.x, CELL), cy = FloorDiv(p.y, CELL);
            if (cx != lastCx || cy != lastCy)
            {
                byte ground, ladder;
                if (GetCell(cx, cy, out ground, out ladder)
                    && (IsWall(ground) || (!platformFilter && IsPlatform(ground))))
                {
                    prePos = last;
                    return true;
                }
                lastCx = cx;
                lastCy = cy;
            }
            last = p;
        }
        return false;
    }
}
