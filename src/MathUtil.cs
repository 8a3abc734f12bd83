/*
 * Stateless geometry and array helpers: angles between 2D points and 3D vectors, integer rectangle
 * overlap, point-in-rectangle and point-in-polygon tests on the XZ plane, 2D segment intersection,
 * packing two ints into a long, and sampling quadratic Bézier curves. The polygon tests delegate
 * to InTriangle. HasIntersection and Intersection share one exact line solution, while
 * CrossLinePoint solves its own and allows a tolerance.
 */
using System.Collections.Generic;
using UnityEngine;

class MathUtil
{
    public static bool Contain<T>(T[] ts, T t)
    {
        // A null array is treated as empty; items compare with EqualityComparer<T>.Default, so
        // IEquatable<T> and Equals overrides apply.
        if (ts == null)
            return false;
        var cp = EqualityComparer<T>.Default;
        foreach (var item in ts)
        {
            if (cp.Equals(item, t))
                return true;
        }
        return false;
    }

    public static float CalculateAngle(Vector2 pos1, Vector2 pos2)
    {
        // Degrees of the direction from pos1 to pos2, measured from +x, in -180 to 180; (0,0) to
        // (0,1) gives 90.
        return Mathf.Atan2(pos2.y - pos1.y, pos2.x - pos1.x) * Mathf.Rad2Deg;
    }

    public static void ArrayAdd<T>(ref T[] array, T obj)
    {
        // Array.Resize allocates a new array one longer and copies the old items, replacing the
        // caller's variable through ref; array must not be null, as its Length is read first.
        System.Array.Resize(ref array, array.Length + 1);
        array[array.Length - 1] = obj;
    }

    public static float AngleY(Vector3 a, Vector3 b)
    {
        var angle = Vector3.Angle(a, b);
        // Vector3.Angle is unsigned, 0 to 180; the sign comes from whether a×b points along +Y, so
        // forward to right gives 90 and forward to left gives -90, mapped below to 270. Mathf.Sign
        // returns 1 for 0, so parallel vectors stay positive.
        float dirn = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(a, b)));
        float signAngle = angle * dirn;
        return signAngle >= 0 ? signAngle : 360 + signAngle;
    }

    public static float AngleZ(Vector3 a, Vector3 b)
    {
        var angle = Vector3.Angle(a, b);
        // Same as AngleY with the sign taken from +Z, giving 0 to 360 for turns in the XY plane.
        float dirn = Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(a, b)));
        float signAngle = angle * dirn;
        return signAngle >= 0 ? signAngle : 360 + signAngle;
    }

    public static bool IsRectMix(int[] rect, int minX, int minZ, int maxX, int maxZ)
    {
        // rect is read as [minX, minZ, maxX, maxZ]; the overlap box takes the larger mins and
        // smaller maxes, and strict < means rectangles that only share an edge do not count.
        int cMinX = Mathf.Max(rect[0], minX);
        int cMinZ = Mathf.Max(rect[1], minZ);
        int cMaxX = Mathf.Min(rect[2], maxX);
        int cMaxZ = Mathf.Min(rect[3], maxZ);
        return cMinX < cMaxX && cMinZ < cMaxZ;
    }

    public static long CombineLong(int high, int low)
    {
        // The cast to uint stops low from sign-extending; high 1 and low -1 give 0x1FFFFFFFF
        // rather than -1.
        return ((long)high << 32) | (uint)low;
    }

    public static bool InRect(float[] bounds, Vector3 pos)
    {
        // bounds has the same [minX, minZ, maxX, maxZ] order as IsRectMix; pos.y is ignored and
        // edges count as inside.
        if (pos.x < bounds[0] || pos.x > bounds[2] || pos.z < bounds[1] || pos.z > bounds[3])
            return false;
        return true;
    }


    public static bool InTriangles(float[] points, Vector3 pos)
    {
        // points holds x,z pairs of a polygon fanned from its first vertex; eight values (four
        // vertices) test triangles (v0,v1,v2) and (v0,v2,v3) at i = 2 and 4. Fewer than six values
        // test nothing and return false.
        for (int i = 2; i <= points.Length - 4; i += 2)
        {
            if (InTriangle(pos.x, pos.z, points[0], points[1], points[i], points[i + 1], points[i + 2], points[i + 3]))
                return true;
        }
        return false;
    }

    public static bool InTriangles(int[] points, Vector3 pos)
    {
        for (int i = 2; i <= points.Length - 4; i += 2)
        {
            if (InTriangle(pos.x, pos.z, points[0], points[1], points[i], points[i + 1], points[i + 2], points[i + 3]))
                return true;
        }
        return false;
    }

    public static bool InTriangles(int[] points, float x, float z)
    {
        for (int i = 2; i <= points.Length - 4; i += 2)
        {
            if (InTriangle(x, z, points[0], points[1], points[i], points[i + 1], points[i + 2], points[i + 3]))
                return true;
        }
        return false;
    }

    public static bool InTriangle(float x, float y, float x1, float y1, float x2, float y2, float x3, float y3)
    {
        float x_min = Mathf.Min(x1, Mathf.Min(x2, x3));
        float x_max = Mathf.Max(x1, Mathf.Max(x2, x3));
        float y_min = Mathf.Min(y1, Mathf.Min(y2, y3));
        float y_max = Mathf.Max(y1, Mathf.Max(y2, y3));
        if (x < x_min || x > x_max || y < y_min || y > y_max)
        {
            return false;
        }

        bool b1, b2, b3;
        // The sign of this cross product is the triangle's winding, which picks whether inside
        // means left of every edge (>=) or right of every edge (<=); points on an edge count as
        // inside.
        if ((x2 - x1) * (y3 - y1) >= (x3 - x1) * (y2 - y1))
        {
            b1 = (x2 - x1) * (y - y1) >= (x - x1) * (y2 - y1);
            b2 = (x3 - x2) * (y - y2) >= (x - x2) * (y3 - y2);
            b3 = (x1 - x3) * (y - y3) >= (x - x3) * (y1 - y3);
        }
        else
        {
            b1 = (x2 - x1) * (y - y1) <= (x - x1) * (y2 - y1);
            b2 = (x3 - x2) * (y - y2) <= (x - x2) * (y3 - y2);
            b3 = (x1 - x3) * (y - y3) <= (x - x3) * (y1 - y3);
        }
        return b1 == b2 && b2 == b3;
    }

    public static bool CrossLinePoint(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 cross)
    {
        cross = Vector2.zero;
        float b1 = (p2.y - p1.y) * p1.x + (p1.x - p2.x) * p1.y;
        float b2 = (p4.y - p3.y) * p3.x + (p3.x - p4.x) * p3.y;
        // Each segment is written as a line a·x + c·y = b and the pair is solved by Cramer's rule;
        // D is the determinant, near zero for parallel or collinear segments.
        float D = (p2.x - p1.x) * (p4.y - p3.y) - (p4.x - p3.x) * (p2.y - p1.y);
        float D1 = b2 * (p2.x - p1.x) - b1 * (p4.x - p3.x);
        float D2 = b2 * (p2.y - p1.y) - b1 * (p4.y - p3.y);
        if (Mathf.Abs(D) < 0.000001f)
            return false;
        //取得交点
        cross = new Vector2(D1 / D, D2 / D);

        // The solved point is accepted if it lies in both segments' bounding boxes widened by this
        // much, so points up to 0.1 outside a box still pass.
        float AccuracyLimit = 0.1f;

        if (cross.x < Mathf.Min(p1.x, p2.x) - AccuracyLimit)
            return false;
        if (cross.x > Mathf.Max(p1.x, p2.x) + AccuracyLimit)
            return false;

        if (cross.y < Mathf.Min(p1.y, p2.y) - AccuracyLimit)
            return false;
        if (cross.y > Mathf.Max(p1.y, p2.y) + AccuracyLimit)
            return false;

        if (cross.x < Mathf.Min(p3.x, p4.x) - AccuracyLimit)
            return false;
        if (cross.x > Mathf.Max(p3.x, p4.x) + AccuracyLimit)
            return false;

        if (cross.y < Mathf.Min(p3.y, p4.y) - AccuracyLimit)
            return false;
        if (cross.y > Mathf.Max(p3.y, p4.y) + AccuracyLimit)
            return false;
        return true;
    }

    public static bool HasIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        // A zero denominator means parallel or collinear lines, reported as no intersection; the
        // comparison is exact.
        if ((b.y - a.y) * (c.x - d.x) - (b.x - a.x) * (c.y - d.y) == 0)
        {
            return false;
        }
        Vector2 intersection = Vector2.zero;
        intersection.x = ((b.x - a.x) * (c.x - d.x) * (c.y - a.y)
                     - c.x * (b.x - a.x) * (c.y - d.y)
                     + a.x * (b.y - a.y) * (c.x - d.x))
                     / ((b.y - a.y) * (c.x - d.x) - (b.x - a.x) * (c.y - d.y));
        intersection.y = ((b.y - a.y) * (c.y - d.y) * (c.x - a.x)
                      - c.y * (b.y - a.y) * (c.x - d.x)
                      + a.y * (b.x - a.x) * (c.y - d.y))
                      / ((b.x - a.x) * (c.y - d.y) - (b.y - a.y) * (c.x - d.x));

        // Each product is at most zero only when the value lies between the two endpoints, so the
        // point must fall in both segments' x and y ranges, endpoints included.
        if ((intersection.x - a.x) * (intersection.x - b.x) <= 0
            && (intersection.x - c.x) * (intersection.x - d.x) <= 0
            && (intersection.y - a.y) * (intersection.y - b.y) <= 0
            && (intersection.y - c.y) * (intersection.y - d.y) <= 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static Vector2 Intersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        if ((b.y - a.y) * (c.x - d.x) - (b.x - a.x) * (c.y - d.y) == 0)
        {
            // For parallel lines, and below for lines crossing outside either segment, b is
            // returned, so a miss and a crossing exactly at b give the same result.
            return b;
        }
        Vector2 intersection = Vector2.zero;
        intersection.x = ((b.x - a.x) * (c.x - d.x) * (c.y - a.y)
                     - c.x * (b.x - a.x) * (c.y - d.y)
                     + a.x * (b.y - a.y) * (c.x - d.x))
                     / ((b.y - a.y) * (c.x - d.x) - (b.x - a.x) * (c.y - d.y));
        intersection.y = ((b.y - a.y) * (c.y - d.y) * (c.x - a.x)
                      - c.y * (b.y - a.y) * (c.x - d.x)
                      + a.y * (b.x - a.x) * (c.y - d.y))
                      / ((b.x - a.x) * (c.y - d.y) - (b.y - a.y) * (c.x - d.x));

        if ((intersection.x - a.x) * (intersection.x - b.x) <= 0
            && (intersection.x - c.x) * (intersection.x - d.x) <= 0
            && (intersection.y - a.y) * (intersection.y - b.y) <= 0
            && (intersection.y - c.y) * (intersection.y - d.y) <= 0)
        {
            return intersection;
        }
        else
        {
            return b;
        }
    }

    public static Vector3[] Bezier(Vector3 p0, Vector3 p1, Vector3 control, int count)
    {
        // Samples count points at evenly spaced t from 0 to 1, both ends included; count 3 gives
        // step 0.5 and a middle point of 0.25·p0 + 0.5·control + 0.25·p1. Counts of 2 or less
        // return just the endpoints.
        if (count <= 2)
        {
            return new Vector3[] { p0, p1 };
        }
        int _count = count - 2;
        float step = 1.0f / (count - 1);
        Vector3[] result = new Vector3[count];
        result[0] = p0;
        result[((count - 1))] = p1;
        for (int i = 1; i <= _count; i++)
        {
            float t = i * step;
            Vector3 poi = Mathf.Pow(1 - t, 2) * p0 + 2 * t * (1 - t) * control + Mathf.Pow(t, 2) * p1;
            result[i] = poi;
        }
        return result;
    }

    public static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 control, float t)
    {
        // t is not clamped, so values outside 0 to 1 extrapolate along the same parabola.
        Vector3 poi = Mathf.Pow(1 - t, 2) * p0 + 2 * t * (1 - t) * control + Mathf.Pow(t, 2) * p1;
        return poi;
    }
}
