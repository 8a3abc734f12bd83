/*
 * Static helpers that treat plain arrays as growable lists by resizing them with Array.Resize,
 * plus fill, copy, a parallel block copy into a flat row-major grid and an int lookup. The ref
 * overloads replace the caller's variable with the resized array, and the value overloads wrap
 * them, so callers must keep the returned array rather than the one they passed.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class ArrayUtil{
    /// <summary>
    /// Grows by exactly one, so appending n items one at a time resizes n times.
    /// </summary>
    public static void Add<T>(ref T[] array, T obj)
    {
        Array.Resize<T>(ref array, array.Length + 1);
        array[array.Length - 1] = obj;
    }
    /// <summary>
    /// Appends every item of c after the existing ones; an empty c leaves the length unchanged.
    /// </summary>
    public static void Add<T>(ref T[] array, T[] c)
    {
        int idx = array.Length;
        Array.Resize<T>(ref array, array.Length + c.Length);
        for (int i = 0; i < c.Length; i++)
        {
            array[idx + i] = c[i];
        }
    }
    public static T[] Add<T>(T[] array, T obj)
    {
        Add<T>(ref array, obj);
        return array;
    }
    /// <summary>
    /// Only the first match found by Array.IndexOf is removed; an absent obj gives index -1 and
    /// leaves the array untouched.
    /// </summary>
    public static void Remove<T>(ref T[] array, T obj, bool noResize = false)
    {
        int idx = Array.IndexOf(array, obj);
        Remove<T>(ref array, idx, noResize);
    }
    /// <summary>
    /// Shifts later items down one slot. With noResize the length is kept and the last slot keeps
    /// its old value, so that value appears twice.
    /// </summary>
    public static void Remove<T>(ref T[] array, int index, bool noResize = false)
    {
        if (index == -1)
        {
            return;
        }
        for (int i = index; i < array.Length - 1; i++)
        {
            array[i] = array[i + 1];
        }
        if (!noResize)
            Array.Resize<T>(ref array, array.Length - 1);
    }
    public static T[] Remove<T>(T[] array, T obj)
    {
        Remove<T>(ref array, obj);
        return array;
    }
    public static void Clear<T>(ref T[] array)
    {
        Array.Resize<T>(ref array, 0);
    }
    public static T[] Clear<T>(T[] array)
    {
        Clear<T>(ref array);
        return array;
    }
    public static void Repeat<T>(ref T[] array, T obj)
    {
        Array.Fill(array, obj);
    }
    public static T[] Repeat<T>(T[] array, T obj)
    {
        Array.Fill(array, obj);
        return array;
    }
    public static void Copy<T>(T[] source, ref T[] target)
    {
        Array.Resize(ref target, source.Length);
        Array.Copy(source, target, source.Length);
    }
    /// <summary>
    /// Writes sourceArray, read as rows of sourceWidth, into dstArray (rows of dstWidth) with its
    /// top-left corner at pos. Example: dstWidth 10, pos (2,3), sourceWidth 4: source item 5 has dy
    /// 1, dx 1 and lands at 32 + 10 + 1 = 43. Items run on parallel workers, and match is called
    /// once per item.
    /// </summary>
    public static void SetMatrix<T>(T[] dstArray, T[] sourceArray, Vector2Int pos, int dstWidth, int sourceWidth, Func<bool> match = null)
    {
        match = match == null ? () => true : match;
        int x = pos.x, y = pos.y;
        // Rows are offset by y. dy gets the same rule.
        int baseIndex = dstWidth * y + x;
        Parallel.For(0, sourceArray.Length, (v) =>
        {
            int dy = v / sourceWidth;
            int dx = v - dy * sourceWidth;
            int index = baseIndex + dstWidth * dy + dx;
            if (match())
            {
                dstArray[index] = sourceArray[v];
            }
        });
    }

    public static bool Contains(int[] arr, int v)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == v)
            {
                return true;
            }
        }
        return false;
    }
}
