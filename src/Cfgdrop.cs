/*
 * Serves the drop table as static, lazily built row objects read from a ByteArray, with each row
 * exposing counts, odds and int-array columns. FillBinary loads the row count, the string blob and
 * the per-row id/offset index ahead of the row blob. Get, GetAll and CacheAll then decode rows
 * through ReadRow, which files each row in arrData by index and in dictData by id. When the last
 * row is decoded the row blob is released.
 */
using System.Collections.Generic;

// Auto Generated Code
/// <summary>表名,用于代码引用  drop(怪物掉落)</summary>
public class Cfgdrop
{
    public const string fileName = "drop";
    static Cfgdrop[] arrData = null;
    /// <summary>
    /// Holds only rows already decoded, so a miss here does not mean the id is absent from the
    /// table.
    /// </summary>
    static Dictionary<int, Cfgdrop>dictData = null;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData = null;
    static ByteArray baStringData = null;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_type;
    public int type { get { return m_type; } }
    private int[] m_step_condition;
    public int[] step_condition { get { return m_step_condition; } }
    private int m_step_count;
    public int step_count { get { return m_step_count; } }
    private int m_step_odds;
    public int step_odds { get { return m_step_odds; } }
    private int[] m_step;
    public int[] step { get { return m_step; } }
    private int m_fixed_count;
    public int fixed_count { get { return m_fixed_count; } }
    private int[] m_fixed_;
    public int[] fixed_ { get { return m_fixed_; } }
    private int m_normal_count;
    public int normal_count { get { return m_normal_count; } }
    private int[] m_normal;
    public int[] normal { get { return m_normal; } }
    private int m_special_count;
    public int special_count { get { return m_special_count; } }
    private int[] m_special;
    public int[] special { get { return m_special; } }
    private int[] m_equip_level;
    public int[] equip_level { get { return m_equip_level; } }
    private int m_elements_odds;
    public int elements_odds { get { return m_elements_odds; } }
    private int m_elements;
    public int elements { get { return m_elements; } }
    public static Cfgdrop Get(int v)
    {
        // A miss falls back to scanning arrID. With four rows where id 12 sits at index 3, Get(12)
        // decodes row 3 and returns it. An id not in arrID returns null without decoding anything.
        if(dictData.TryGetValue(v, out Cfgdrop result))
        {
            return result;
        }
        for(int i = 0; i < _rowCount; ++i)
        {
            if (arrID[i] == v)
            {
                if (arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    public static Cfgdrop[] GetAll()
    {
        // Returns the cached array itself after CacheAll has filled every entry.
        CacheAll();
        return arrData;
    }
    public static int rowCount { get { return _rowCount; } }
    public static bool CacheAll()
    {
        // Once readedRowCount equals _rowCount every entry is filled, so the scan is skipped.
        if (readedRowCount >= _rowCount)
        {
            return true;
        }
        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]); // 没读取的数据，现在读取出来
            }
        }
        return true;
    }
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    internal static void FillBinary(ByteArray ba)
    {
        // Reads follow the stream layout in order: count, string blob, key flag, an extra int, id
        // and offset pairs, then the row blob.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int position = ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgdrop[_rowCount];
        dictData = new Dictionary<int, Cfgdrop>(_rowCount);
        for (int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
    }
    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null) // 已经全部读取完毕
        {
            return;
        }
        // With _rowCount 2, the first decode raises the count to 1 and keeps the blob. The second
        // raises it to 2, and the check at the end releases baTableData.
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgdrop tempData = new Cfgdrop();
        arrData[rowIndex] = tempData;
        dictData.Add(id, tempData);
        tempData.m_id = id;
        tempData.m_type = baTableData.Read_int(); // 1
        // Array columns 2, 5, 7, 9, 11 and 12 carry no trailing number but still take their slot
        // in the read order.
        tempData.m_step_condition = baTableData.Read_int_array();
        tempData.m_step_count = baTableData.Read_int(); // 3
        tempData.m_step_odds = baTableData.Read_int(); // 4
        tempData.m_step = baTableData.Read_int_array();
        tempData.m_fixed_count = baTableData.Read_int(); // 6
        tempData.m_fixed_ = baTableData.Read_int_array();
        tempData.m_normal_count = baTableData.Read_int(); // 8
        tempData.m_normal = baTableData.Read_int_array();
        tempData.m_special_count = baTableData.Read_int(); // 10
        tempData.m_special = baTableData.Read_int_array();
        tempData.m_equip_level = baTableData.Read_int_array();
        tempData.m_elements_odds = baTableData.Read_int(); // 13
        tempData.m_elements = baTableData.Read_int(); // 14
        // The row blob is no longer needed once every row object is cached.
        if (readedRowCount >= _rowCount)
        {
            baTableData = null;
        }
    }
}
