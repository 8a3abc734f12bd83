using System;
using UnityEngine;

/// <summary>
/// 定点二维向量：逻辑层的位置、尺寸、速度都用它，1000 个单位等于渲染层的 1 个单位（1.5 存为 1500）。
/// The unit vectors (up, right, one ...) have length 1, not 1000; a normalised direction has
/// length 1000, so callers scale by it and divide by 1000.
/// </summary>
[Serializable]
public struct VInt2
{
    private const int PRECISION = 1000;

    public int x;
    public int y;

    public static readonly VInt2 zero = new VInt2(0, 0);
    public static readonly VInt2 one = new VInt2(1, 1);
    public static readonly VInt2 up = new VInt2(0, 1);
    public static readonly VInt2 down = new VInt2(0, -1);
    public static readonly VInt2 left = new VInt2(-1, 0);
    public static readonly VInt2 right = new VInt2(1, 0);

    public VInt2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// From render units, rounded to the nearest unit rather than truncated, so 0.3f (stored as
    /// 0.29999998) gives 300.
    /// </summary>
    public VInt2(Vector2 v)
    {
        x = Mathf.RoundToInt(v.x * PRECISION);
        y = Mathf.RoundToInt(v.y * PRECISION);
    }

    public VInt2(Vector3 v)
    {
        x = Mathf.RoundToInt(v.x * PRECISION);
        y = Mathf.RoundToInt(v.y * PRECISION);
    }

    /// <summary>
    /// Render-space position (z is 0): 1500 becomes 1.5.
    /// </summary>
    public Vector3 vec3
    {
        get
        {
            return new Vector3(x / 1000f, y / 1000f, 0f);
        }
    }

    public Vector2 vec2
    {
        get
        {
            return new Vector2(x / 1000f, y / 1000f);
        }
    }

    /// <summary>
    /// The value as the editor shows it, in render units.
    /// </summary>
    public Vector2 GetEditorValue()
    {
        return vec2;
    }

    public bool isZero
    {
        get
        {
            return x == 0 && y == 0;
        }
    }

    public VInt2 abs
    {
        get
        {
            return new VInt2(Math.Abs(x), Math.Abs(y));
        }
    }

    /// <summary>
    /// Stops at int.MaxValue rather than wrapping negative once the length passes about 46340,
    /// so "farther than" tests stay true for far points; sqrMagnitudeLong has the exact value.
    /// </summary>
    public int sqrMagnitude
    {
        get
        {
            long sqr = sqrMagnitudeLong;
            return sqr > int.MaxValue ? int.MaxValue : (int)sqr;
        }
    }

    public long sqrMagnitudeLong
    {
        get
        {
            long lx = x;
            long ly = y;
            return lx * lx + ly * ly;
        }
    }

    /// <summary>
    /// Length rounded down to a whole unit.
    /// </summary>
    public int magnitude
    {
        get
        {
            return IntMath.Sqrt(sqrMagnitudeLong);
        }
    }

    /// <summary>
    /// Scales this vector to length 1000 (see NormalizeTo); a zero vector stays zero.
    /// </summary>
    public void Normalize()
    {
        NormalizeTo(PRECISION);
    }

    /// <summary>
    /// Scales this vector in place to the given length, rounding each axis to the nearest unit,
    /// and also returns it: (3, 4).NormalizeTo(1000) is (600, 800). A zero vector stays zero.
    /// </summary>
    public VInt2 NormalizeTo(int newMagn)
    {
        long sqr = sqrMagnitudeLong;
        if (sqr == 0)
        {
            return this;
        }
        long numX;
        long numY;
        long den;
        // Below 2^42 the length is taken in thousandths, so short vectors keep their direction.
        if (sqr < 1L << 42)
        {
            den = IntMath.Sqrt(sqr * 1000000L);
            numX = (long)x * newMagn * 1000L;
            numY = (long)y * newMagn * 1000L;
        }
        else
        {
            den = IntMath.Sqrt(sqr);
            numX = (long)x * newMagn;
            numY = (long)y * newMagn;
        }
        x = (int)RoundDiv(numX, den);
        y = (int)RoundDiv(numY, den);
        return this;
    }

    /// <summary>
    /// Returns this vector with new values; being a struct, the caller's copy is what changes.
    /// </summary>
    public VInt2 Copy(VInt2 v)
    {
        x = v.x;
        y = v.y;
        return this;
    }

    public VInt2 Copy(int x, int y)
    {
        this.x = x;
        this.y = y;
        return this;
    }

    /// <summary>
    /// Division rounded to the nearest whole number, halves away from zero; den is positive.
    /// </summary>
    private static long RoundDiv(long num, long den)
    {
        return num >= 0 ? (num + den / 2) / den : -((-num + den / 2) / den);
    }

    public void Save(ByteArray ba)
    {
        ba.Write(x);
        ba.Write(y);
    }

    public void Load(ByteArray ba)
    {
        x = ba.Read_int();
        y = ba.Read_int();
    }

    public static long Dot(VInt2 a, VInt2 b)
    {
        return (long)a.x * b.x + (long)a.y * b.y;
    }

    /// <summary>
    /// Unsigned angle between two vectors in whole degrees, 0..180; which side b lies on is left
    /// to the caller (e.g. with Dot against VInt2.right). A zero vector gives 0.
    /// </summary>
    public static int Angle360(VInt2 a, VInt2 b)
    {
        long cross = (long)a.x * b.y - (long)a.y * b.x;
        long dot = Dot(a, b);
        if (cross == 0 && dot == 0)
        {
            return 0;
        }
        double rad = Math.Atan2(Math.Abs((double)cross), (double)dot);
        return (int)Math.Round(rad * 180.0 / Math.PI);
    }

    /// <summary>
    /// Straight-line distance rounded down.
    /// </summary>
    public static int Distance(VInt2 a, VInt2 b)
    {
        return (a - b).magnitude;
    }

    /// <summary>
    /// Distance without a square root: the longer axis gap plus 3/8 of the shorter. Exact along
    /// an axis and at most about 7% long on a slant, e.g. (300, 400) gives 512 for a true 500.
    /// </summary>
    public static int DistanceSimple(VInt2 a, VInt2 b)
    {
        int dx = Math.Abs(a.x - b.x);
        int dy = Math.Abs(a.y - b.y);
        int max = dx > dy ? dx : dy;
        int min = dx > dy ? dy : dx;
        return max + min * 3 / 8;
    }

    /// <summary>
    /// Moves from a toward b by t out of total, clamped to the two ends.
    /// </summary>
    public static VInt2 Lerp(VInt2 a, VInt2 b, int t, int total)
    {
        return IntMath.Lerp(a, b, t, total);
    }

    public static VInt2 operator +(VInt2 a, VInt2 b)
    {
        return new VInt2(a.x + b.x, a.y + b.y);
    }

    public static VInt2 operator -(VInt2 a, VInt2 b)
    {
        return new VInt2(a.x - b.x, a.y - b.y);
    }

    public static VInt2 operator -(VInt2 a)
    {
        return new VInt2(-a.x, -a.y);
    }

    public static VInt2 operator *(VInt2 a, int d)
    {
        return new VInt2(a.x * d, a.y * d);
    }

    /// <summary>
    /// Scaling by a float leaves fixed point: pos * 0.001f is the render position.
    /// </summary>
    public static Vector2 operator *(VInt2 a, float d)
    {
        return new Vector2(a.x * d, a.y * d);
    }

    /// <summary>
    /// Integer division truncating toward zero on each axis: (-1500, 1500) / 1000 is (-1, 1).
    /// </summary>
    public static VInt2 operator /(VInt2 a, int d)
    {
        return new VInt2(a.x / d, a.y / d);
    }

    /// <summary>
    /// The raw values as floats, not scaled: callers multiply by 0.001f themselves.
    /// </summary>
    public static explicit operator Vector2(VInt2 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static bool operator ==(VInt2 a, VInt2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(VInt2 a, VInt2 b)
    {
        return a.x != b.x || a.y != b.y;
    }

    public override bool Equals(object obj)
    {
        return obj is VInt2 && this == (VInt2)obj;
    }

    public override int GetHashCode()
    {
        return x * 73856093 ^ y * 19349663;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
