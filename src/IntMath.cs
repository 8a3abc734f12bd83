/// <summary>
/// 定点数学：开方、插值、碰撞盒判断，全部用整数运算。
/// A collide rect (VInt2 size) belongs to a position at its bottom centre: it spans
/// pos.x - size.x / 2 .. pos.x + size.x / 2 and pos.y .. pos.y + size.y. A VInt2Rect holds four
/// corners of a convex area, relative to the position it is tested at.
/// </summary>
public static class IntMath
{
    /// <summary>
    /// Integer square root rounded down: Sqrt(99) is 9, Sqrt(100) is 10; 0 for a negative value.
    /// </summary>
    public static int Sqrt(long a)
    {
        if (a <= 0)
        {
            return 0;
        }
        long r = (long)System.Math.Sqrt(a);
        // The double result can be one off for large values, so it is corrected in integers.
        while (r * r > a)
        {
            r--;
        }
        while ((r + 1) * (r + 1) <= a)
        {
            r++;
        }
        return (int)r;
    }

    /// <summary>
    /// The direction of v scaled to the given length; a zero vector stays zero.
    /// </summary>
    public static VInt2 Normalize(VInt2 v, int magnitude)
    {
        return v.NormalizeTo(magnitude);
    }

    /// <summary>
    /// a + (b - a) * t / total, with t clamped to 0..total; a total of 0 or less gives b.
    /// </summary>
    public static VInt2 Lerp(VInt2 a, VInt2 b, int t, int total)
    {
        if (total <= 0 || t >= total)
        {
            return b;
        }
        if (t <= 0)
        {
            return a;
        }
        return new VInt2(a.x + (int)((long)(b.x - a.x) * t / total), a.y + (int)((long)(b.y - a.y) * t / total));
    }

    /// <summary>
    /// Whether two collide rects overlap. Rects that only touch along an edge do not, so an actor
    /// pushed back to the contact point can move away again.
    /// </summary>
    public static bool IsRectIntersect(VInt2 pos1, VInt2 rect1, VInt2 pos2, VInt2 rect2)
    {
        return pos1.x - rect1.x / 2 < pos2.x + rect2.x / 2 && pos2.x - rect2.x / 2 < pos1.x + rect1.x / 2
            && pos1.y < pos2.y + rect2.y && pos2.y < pos1.y + rect1.y;
    }

    /// <summary>
    /// Whether a rect moving from oldPos to newPos may hit a still one: the box around both of
    /// its places overlaps it. GetCollidePos then finds where it really stops.
    /// </summary>
    public static bool IsRectIntersect(VInt2 oldPos, VInt2 rect, VInt2 newPos, VInt2 pos2, VInt2 rect2)
    {
        int minX = System.Math.Min(oldPos.x, newPos.x) - rect.x / 2;
        int maxX = System.Math.Max(oldPos.x, newPos.x) + rect.x / 2;
        int minY = System.Math.Min(oldPos.y, newPos.y);
        int maxY = System.Math.Max(oldPos.y, newPos.y) + rect.y;
        return minX < pos2.x + rect2.x / 2 && pos2.x - rect2.x / 2 < maxX
            && minY < pos2.y + rect2.y && pos2.y < maxY;
    }

    /// <summary>
    /// Whether the convex area (corners relative to pos) and a collide rect share any point;
    /// touching counts as a hit. Tested by separating axes: the two box axes and each edge's
    /// normal.
    /// </summary>
    public static bool IsRectIntersect(VInt2 pos, VInt2Rect area, VInt2 pos2, VInt2 rect2)
    {
        long[] px = { (long)pos.x + area.A.x, (long)pos.x + area.B.x, (long)pos.x + area.C.x, (long)pos.x + area.D.x };
        long[] py = { (long)pos.y + area.A.y, (long)pos.y + area.B.y, (long)pos.y + area.C.y, (long)pos.y + area.D.y };
        return IsPolygonTouchRect(px, py, pos2, rect2);
    }

    /// <summary>
    /// Whether the segment from start to end touches a collide rect.
    /// </summary>
    public static bool IsLineIntersectRect(VInt2 start, VInt2 end, VInt2 pos, VInt2 rect)
    {
        long[] px = { start.x, end.x };
        long[] py = { start.y, end.y };
        return IsPolygonTouchRect(px, py, pos, rect);
    }

    static bool IsPolygonTouchRect(long[] px, long[] py, VInt2 pos, VInt2 rect)
    {
        long[] bx = { pos.x - rect.x / 2, pos.x + rect.x / 2, pos.x + rect.x / 2, pos.x - rect.x / 2 };
        long[] by = { pos.y, pos.y, (long)pos.y + rect.y, (long)pos.y + rect.y };
        if (IsSeparated(px, py, bx, by, 1, 0) || IsSeparated(px, py, bx, by, 0, 1))
        {
            return false;
        }
        int count = px.Length;
        for (int i = 0; i < count; i++)
        {
            int next = (i + 1) % count;
            // The normal of edge i; a zero-length edge gives a zero axis, which separates nothing.
            long nx = py[i] - py[next];
            long ny = px[next] - px[i];
            if (IsSeparated(px, py, bx, by, nx, ny))
            {
                return false;
            }
        }
        return true;
    }

    static bool IsSeparated(long[] ax, long[] ay, long[] bx, long[] by, long nx, long ny)
    {
        long minA = long.MaxValue;
        long maxA = long.MinValue;
        for (int i = 0; i < ax.Length; i++)
        {
            long d = ax[i] * nx + ay[i] * ny;
            minA = d < minA ? d : minA;
            maxA = d > maxA ? d : maxA;
        }
        long minB = long.MaxValue;
        long maxB = long.MinValue;
        for (int i = 0; i < bx.Length; i++)
        {
            long d = bx[i] * nx + by[i] * ny;
            minB = d < minB ? d : minB;
            maxB = d > maxB ? d : maxB;
        }
        return maxA < minB || maxB < minA;
    }

    /// <summary>
    /// Where a rect moving from oldPos to newPos stops against a still one. On the side it runs
    /// into, it stops touching it; along the other axis it keeps its move, so it slides along a
    /// wall or lands on a top. A rect that already overlaps at oldPos stays there, and one whose
    /// path misses goes on to newPos.
    /// </summary>
    public static VInt2 GetCollidePos(VInt2 oldPos, VInt2 rect, VInt2 newPos, VInt2 pos2, VInt2 rect2)
    {
        // The still rect grown by the mover's size, so the mover is taken as its anchor point.
        long minX = (long)pos2.x - rect2.x / 2 - rect.x / 2;
        long maxX = (long)pos2.x + rect2.x / 2 + rect.x / 2;
        long minY = (long)pos2.y - rect.y;
        long maxY = (long)pos2.y + rect2.y;
        long enterX, exitX, denX, enterY, exitY, denY;
        if (!GetAxisTimes(oldPos.x, newPos.x, minX, maxX, out enterX, out exitX, out denX)
            || !GetAxisTimes(oldPos.y, newPos.y, minY, maxY, out enterY, out exitY, out denY))
        {
            return newPos;
        }
        // Times are fractions num / den of the move, compared by cross-multiplying.
        bool xLater = enterX * denY >= enterY * denX;
        long enterNum = xLater ? enterX : enterY;
        long enterDen = xLater ? denX : denY;
        bool exitXFirst = exitX * denY <= exitY * denX;
        long exitNum = exitXFirst ? exitX : exitY;
        long exitDen = exitXFirst ? denX : denY;
        if (enterNum * exitDen >= exitNum * enterDen)
        {
            return newPos;
        }
        if (enterX < 0 && enterY < 0)
        {
            return oldPos;
        }
        VInt2 ret = newPos;
        if (xLater)
        {
            ret.x = (int)(newPos.x > oldPos.x ? minX : maxX);
        }
        else
        {
            ret.y = (int)(newPos.y > oldPos.y ? minY : maxY);
        }
        return ret;
    }

    /// <summary>
    /// When a point moving from a to b is strictly inside lo..hi, as fractions of the move:
    /// enter / den up to exit / den. False when it never is during the move.
    /// </summary>
    static bool GetAxisTimes(int a, int b, long lo, long hi, out long enter, out long exit, out long den)
    {
        long d = (long)b - a;
        if (d == 0)
        {
            enter = -1;
            exit = 2;
            den = 1;
            return lo < a && a < hi;
        }
        if (d > 0)
        {
            enter = lo - a;
            exit = hi - a;
            den = d;
        }
        else
        {
            enter = a - hi;
            exit = a - lo;
            den = -d;
        }
        return exit > 0 && enter < den;
    }

    /// <summary>
    /// The area a rect sweeps moving from oldPos to newPos, as the box around both places, with
    /// corners relative to whichever of the two is further left (the position callers test it
    /// at).
    /// </summary>
    public static VInt2Rect GetVInt2Rect(VInt2 oldPos, VInt2 newPos, VInt2 rect)
    {
        VInt2 from = oldPos.x <= newPos.x ? oldPos : newPos;
        VInt2 diff = (oldPos.x <= newPos.x ? newPos : oldPos) - from;
        int minY = diff.y < 0 ? diff.y : 0;
        int maxY = (diff.y > 0 ? diff.y : 0) + rect.y;
        VInt2Rect ret;
        ret.A = new VInt2(-rect.x / 2, minY);
        ret.B = new VInt2(diff.x + rect.x / 2, minY);
        ret.C = new VInt2(diff.x + rect.x / 2, maxY);
        ret.D = new VInt2(-rect.x / 2, maxY);
        return ret;
    }

    /// <summary>
    /// Whether a point lies in the box of the given half size around center, edges included.
    /// </summary>
    public static bool IsPointInRect(VInt2 point, VInt2 center, VInt2 half)
    {
        return System.Math.Abs((long)point.x - center.x) <= half.x && System.Math.Abs((long)point.y - center.y) <= half.y;
    }
}
