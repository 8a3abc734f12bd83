/*
 * Serialises values into a fixed-size byte buffer and reads them back in the same order, so each
 * Read_ call must mirror the Write call that produced the data. Integers use a variable-length
 * sign-and-continuation encoding, and floats, longs, strings, vectors and arrays are all built on
 * top of it. The WriteAs methods parse text cells into these layouts, writing any unparsable field
 * as zero. position is the one cursor shared by reading and writing, and length records the
 * furthest byte written.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 字节流读写，整数使用变长编码，浮点数按千分之一精度存为整数
/// </summary>
public class ByteArray
{
    /// <summary>
    /// Divisor that splits a long into two ints for Write(long) and joins them again in Read_long.
    /// </summary>
    private const int MAX_EXCEL_INT = 2147483647;

    /// <summary>
    /// Shared UTF-8 encoder created without a byte order mark, so each encoded string carries only
    /// its own bytes.
    /// </summary>
    private static UTF8Encoding coding = new UTF8Encoding(false);
    /// <summary>
    /// Row separators for the 2D parsers, so a row boundary may use either bracket or brace style.
    /// </summary>
    private static string[] arr2DArraySplit = new string[] { "],[", "},{" };

    /// <summary>
    /// Backing store whose size is fixed by the constructor. Writes index it directly, so callers
    /// must allocate room for everything they will write.
    /// </summary>
    private byte[] _bt;
    public int position;
    /// <summary>
    /// Highest position ever written, or the full file or array size for the read constructors.
    /// Moving position back and rewriting never lowers it.
    /// </summary>
    private int _length;

    public ByteArray(int len)
    {
        _bt = new byte[len];
        position = 0;
        _length = 0;
    }

    public ByteArray(string filePath)
    {
        _bt = System.IO.File.ReadAllBytes(filePath);
        position = 0;
        _length = _bt.Length;
    }

    public ByteArray(byte[] bt)
    {
        _bt = bt;
        position = 0;
        // Length covers the whole supplied buffer; reads do not check it, and only
        // ReadByteArray compares against it.
        _length = _bt.Length;
    }

    /// <summary>
    /// Rewinds the buffer for reuse without clearing or shrinking it, so old bytes stay until they
    /// are overwritten.
    /// </summary>
    public void Reset()
    {
        position = 0;
        _length = 0;
    }

    /// <summary>
    /// Trims the buffer to exactly length bytes, so bt then holds only written data and capacity
    /// drops to that size.
    /// </summary>
    public void Resize()
    {
        Array.Resize<byte>(ref _bt, _length);
    }

    public byte[] bt
    {
        get
        {
            return _bt;
        }
    }

    public int length
    {
        get
        {
            return _length;
        }
    }

    // 首字节：低6位为数值，第7位为符号，最高位表示是否还有后续字节
    // 后续字节：低7位为数值，最高位表示是否还有后续字节
    public void Write(int v)
    {
        // Worked example: 100 gives a first byte of 36|128=164 (low 6 bits 36, more to follow) and
        // a second byte of 1. -5 gives the single byte 5|64=69.
        bool negative = v < 0;
        if (negative)
        {
            v = -v;
        }
        int byteCount = 1;
        int bits = v & 63;
        if (negative)
        {
            bits |= 64;
        }
        v >>= 6;
        _bt[position] = (byte)(v > 0 ? bits | 128 : bits);
        position++;
        if (position > _length)
        {
            _length = position;
        }
        while (v > 0)
        {
            bits = v & 127;
            v >>= 7;
            _bt[position] = (byte)(v > 0 ? bits | 128 : bits);
            position++;
            if (position > _length)
            {
                _length = position;
            }
            byteCount++;
            // Caps output at five bytes, which holds 6+7*4=34 bits of magnitude. Read_int applies
            // the same cap.
            if (byteCount >= 5)
            {
                break;
            }
        }
    }

    public void Write(byte v)
    {
        _bt[position] = v;
        position++;
        if (position > _length)
        {
            _length = position;
        }
    }

    public void Write(bool v)
    {
        _bt[position] = (byte)(v ? 1 : 0);
        position++;
        if (position > _length)
        {
            _length = position;
        }
    }

    public void Write(float v)
    {
        // Stores the value times 1000 truncated toward zero, so 1.2345 becomes 1234 and reads back
        // as 1.234. The scaled value must fit an int, which limits magnitude to about 2147483.
        v *= 1000f;
        Write((int)v);
    }

    public void Write(long v)
    {
        // Example: 5000000000 splits into high 2 and low 705032706, and Read_long rebuilds
        // 2*2147483647+705032706. A negative long gives both parts negative, and it rebuilds the
        // same way.
        int high = (int)(v / MAX_EXCEL_INT);
        int low = (int)(v % MAX_EXCEL_INT);
        Write(high);
        Write(low);
    }

    public void Write(VInt2 v)
    {
        Write(v.x);
        Write(v.y);
    }

    public void Write(string v)
    {
        // Writes the UTF-8 byte count as a varint and then the bytes, the same pair that
        // Read_string reads back.
        byte[] bytes = coding.GetBytes(v);
        Write(bytes.Length);
        Array.Copy(bytes, 0, _bt, position, bytes.Length);
        position += bytes.Length;
        if (position > _length)
        {
            _length = position;
        }
    }

    public void Write(byte[] sourceData, int sourceIndex, int length)
    {
        // Raw copy with no length prefix, so the reader must already know how many bytes follow.
        Array.Copy(sourceData, sourceIndex, _bt, position, length);
        position += length;
        if (position > _length)
        {
            _length = position;
        }
    }

    // 写入含大量0的数组：每段非0数据以“起始下标+1”开头，以0结尾，整体再以0结尾
    public void WriteMuchZeroArray(int[] arr)
    {
        // Example: [0,5,7,0,0,3] writes 6, then 2,5,7,0, then 6,3,0, and a final 0. Each run start
        // is stored as index+1 so that a run at index 0 cannot be mistaken for a terminator.
        Write(arr.Length);
        // Starts as true so that the first non-zero value opens a run and emits its start index.
        bool inZeroRun = true;
        for (int i = 0; i < arr.Length; i++)
        {
            int value = arr[i];
            if (value == 0)
            {
                if (!inZeroRun)
                {
                    inZeroRun = true;
                    Write(0);
                }
            }
            else
            {
                if (inZeroRun)
                {
                    inZeroRun = false;
                    Write(i + 1);
                }
                Write(value);
            }
        }
        if (!inZeroRun)
        {
            Write(0);
        }
        Write(0);
    }

    public void ReadMuchZeroArray(ref int[] arr)
    {
        // arr must already hold at least the stored count of elements. The first count are
        // cleared, and then each run fills from its start index onward.
        int count = Read_int();
        Array.Clear(arr, 0, count);
        int index = -1;
        while (true)
        {
            int value = Read_int();
            // A zero closes the current run, or ends the whole array when no run is open.
            if (value == 0)
            {
                if (index == -1)
                {
                    break;
                }
                index = -1;
                continue;
            }
            if (index == -1)
            {
                index = value - 1;
            }
            else
            {
                arr[index] = value;
                index++;
            }
        }
    }

    public void WriteAsInt(string v)
    {
        int value = 0;
        // Empty or unparsable text writes 0, because TryParse leaves the out value at 0 on
        // failure.
        int.TryParse(v, out value);
        Write(value);
    }

    public void WriteAsFloat(string v)
    {
        float value = 0f;
        float.TryParse(v, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
        Write(value);
    }

    public void WriteAsLong(string v)
    {
        long value = 0L;
        long.TryParse(v, out value);
        Write(value);
    }

    public void WriteAsVector3(string v)
    {
        // Brackets are stripped, and fewer than three comma-separated parts write three zeros.
        // Each part is scaled by 1000 like any float.
        v = v.Replace("[", "");
        v = v.Replace("]", "");
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            Write(0);
            Write(0);
            return;
        }
        string[] parts = v.Split(',');
        if (parts.Length < 3)
        {
            Write(0);
            Write(0);
            Write(0);
            return;
        }
        float x;
        float.TryParse(parts[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x);
        float y;
        float.TryParse(parts[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y);
        float z;
        float.TryParse(parts[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z);
        Write(x);
        Write(y);
        Write(z);
    }

    public void WriteAsIntArray(string v)
    {
        // Strips all brackets and braces, then splits on commas or semicolons. Empty parts are
        // kept and written as 0, so "[1,,2]" writes count 3 and then 1, 0, 2.
        v = v.Replace("[", "");
        v = v.Replace("]", "");
        v = v.Replace("}", "");
        v = v.Replace("{", "");
        v = v.Trim(' ');
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        string[] parts = v.Split(new char[] { ',', ';' });
        int count = parts.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            int value;
            int.TryParse(parts[i], out value);
            Write(value);
        }
    }

    public void WriteAsFloatArray(string v)
    {
        v = v.Replace("[", "");
        v = v.Replace("]", "");
        v = v.Replace("}", "");
        v = v.Replace("{", "");
        v = v.Trim(' ');
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        string[] parts = v.Split(new char[] { ',', ';' });
        int count = parts.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            float value;
            float.TryParse(parts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            Write(value);
        }
    }

    public void WriteAsLongArray(string v)
    {
        v = v.Replace("[", "");
        v = v.Replace("]", "");
        v = v.Replace("}", "");
        v = v.Replace("{", "");
        v = v.Trim(' ');
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        string[] parts = v.Split(new char[] { ',', ';' });
        int count = parts.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            long value;
            long.TryParse(parts[i], out value);
            Write(value);
        }
    }

    public void WriteAsStringArray(string v)
    {
        v = v.Replace("[", "");
        v = v.Replace("]", "");
        v = v.Replace("}", "");
        v = v.Replace("{", "");
        v = v.Trim(' ');
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        // Parts are written as they are, including any spaces around them, because only the ends
        // of the whole string are trimmed.
        string[] parts = v.Split(new char[] { ',', ';' });
        Write(parts.Length);
        for (int i = 0; i < parts.Length; i++)
        {
            Write(parts[i]);
        }
    }

    public void WriteAsFloatArray2d(string v)
    {
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        // Example: "[1.5,2],[3]" splits into "[1.5,2" and "3]". Each row goes to
        // WriteAsFloatArray, which strips the leftover brackets, so this writes count 2 and then
        // rows of 2 and 1 values.
        string[] rows = v.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
        int count = rows.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            WriteAsFloatArray(rows[i]);
        }
    }

    public void WriteAsIntArray2d(string v)
    {
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        string[] rows = v.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
        int count = rows.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            WriteAsIntArray(rows[i]);
        }
    }

    public void WriteAsLongArray2d(string v)
    {
        if (string.IsNullOrEmpty(v))
        {
            Write(0);
            return;
        }
        string[] rows = v.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
        int count = rows.Length;
        Write(count);
        for (int i = 0; i < count; i++)
        {
            WriteAsLongArray(rows[i]);
        }
    }

    public void Write(ByteArray v)
    {
        // Writes a length-prefixed copy of another buffer's written bytes, which ReadByteArray
        // reads back.
        Write(v.length);
        Write(v.bt, 0, v.length);
    }

    /// <summary>
    /// Mirrors Write(int): bit 64 of the first byte is the sign and its low 6 bits start the
    /// magnitude. Each further byte adds 7 bits shifted by 6, 13, 20 and 27, so bytes 164,1 give
    /// 36|(1&lt;&lt;6)=100.
    /// </summary>
    public int Read_int()
    {
        int byteCount = 1;
        int current = _bt[position];
        position++;
        bool negative = (current & 64) > 0;
        int result = current & 63;
        bool hasMore = (current & 128) > 0;
        while (hasMore)
        {
            current = _bt[position];
            position++;
            hasMore = (current & 128) > 0;
            result |= (current & 127) << (7 * (byteCount - 1) + 6);
            byteCount++;
            if (byteCount >= 5)
            {
                break;
            }
        }
        if (negative)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Returns the byte widened to int, in the range 0 to 255.
    /// </summary>
    public int Read_byte()
    {
        byte value = _bt[position];
        position++;
        return value;
    }

    public bool Read_bool()
    {
        byte value = _bt[position];
        position++;
        return value > 0;
    }

    public float Read_float()
    {
        return Read_int() * 0.001f;
    }

    public long Read_long()
    {
        long high = Read_int();
        long low = Read_int();
        return high * MAX_EXCEL_INT + low;
    }

    public VInt2 Read_vint2()
    {
        VInt2 result = VInt2.zero;
        result.x = Read_int();
        result.y = Read_int();
        return result;
    }

    public string Read_string()
    {
        int count = Read_int();
        // A zero or negative count yields an empty string and leaves position unmoved.
        if (count <= 0)
        {
            return "";
        }
        string result = coding.GetString(_bt, position, count);
        position += count;
        return result;
    }

    public string Read_localize()
    {
        // Reads an int id and returns it as decimal text. Negative ids give an empty string.
        int id = Read_int();
        if (id < 0)
        {
            return "";
        }
        return id.ToString();
    }

    public Vector3 Read_vector3()
    {
        // C# evaluates arguments left to right, so x, y and z are read in the order WriteAsVector3
        // wrote them.
        return new Vector3(Read_float(), Read_float(), Read_float());
    }

    public int[] Read_int_array()
    {
        int count = Read_int();
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = Read_int();
        }
        return result;
    }

    public float[] Read_float_array()
    {
        int count = Read_int();
        float[] result = new float[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = Read_float();
        }
        return result;
    }

    public long[] Read_long_array()
    {
        int count = Read_int();
        long[] result = new long[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = Read_long();
        }
        return result;
    }

    public string[] Read_string_array()
    {
        int count = Read_int();
        string[] result = new string[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = Read_string();
        }
        return result;
    }

    public float[][] Read_float_array_2d()
    {
        // The layout matches the 2D writers: a row count, then each row's own length followed by
        // its values.
        int count = Read_int();
        float[][] result = new float[count][];
        for (int i = 0; i < count; i++)
        {
            int rowCount = Read_int();
            result[i] = new float[rowCount];
            for (int j = 0; j < rowCount; j++)
            {
                result[i][j] = Read_float();
            }
        }
        return result;
    }

    public int[][] Read_int_array_2d()
    {
        int count = Read_int();
        int[][] result = new int[count][];
        for (int i = 0; i < count; i++)
        {
            int rowCount = Read_int();
            result[i] = new int[rowCount];
            for (int j = 0; j < rowCount; j++)
            {
                result[i][j] = Read_int();
            }
        }
        return result;
    }

    public long[][] Read_long_array_2d()
    {
        int count = Read_int();
        long[][] result = new long[count][];
        for (int i = 0; i < count; i++)
        {
            int rowCount = Read_int();
            result[i] = new long[rowCount];
            for (int j = 0; j < rowCount; j++)
            {
                result[i][j] = Read_long();
            }
        }
        return result;
    }

    public ByteArray ReadByteArray()
    {
        int count = Read_int();
        // Rejects a count that is negative or runs past length, logging it and returning null.
        // Otherwise the new ByteArray gets its own copy of the bytes, with length set to count.
        if (count < 0 || position + count > length)
        {
            Debug.LogError("ReadByteArray数据异常：count=" + count.ToString() + ",pos=" + position.ToString() + ",len=" + length.ToString());
            return null;
        }
        ByteArray result = new ByteArray(count);
        Array.Copy(_bt, position, result._bt, 0, count);
        position += count;
        result._length = count;
        return result;
    }
}
