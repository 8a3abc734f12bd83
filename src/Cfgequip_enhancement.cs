/*
 * Loads the equip_enhancement table from a ByteArray and builds row objects lazily, with each row
 * holding a level, an equation value, a nested item array and a percentage column. FillBinary
 * reads the row count, the string blob, the id and offset index, and the row blob. Get decodes one
 * row on demand, while GetAll and CacheAll decode the rest. ReadRow caches each row by index and
 * by id, and it releases the blob after the last row.
 */
using System.Collections.Generic;

// Auto Generated Code
/// <summary>表名,用于代码引用  equip_enhancement(装备强化)</summary>
public class Cfgequip_enhancement
{
    public const string fileName = "equip_enhancement";
    static Cfgequip_enhancement[] arrData = null;
    static Dictionary<int, Cfgequip_enhancement>dictData = null;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData = null;
    static ByteArray baStringData = null;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_level;
    public int level { get { return m_level; } }
    private int m_equation;
    public int equation { get { return m_equation; } }
    /// <summary>
    /// Jagged array read in one call with Read_int_array_2d, so inner arrays may differ in length.
    /// </summary>
    private int[][] m_items;
    public int[][] items { get { return m_items; } }
    private int m_extractors_back_percent;
    public int extractors_back_percent { get { return m_extractors_back_percent; } }
    public static Cfgequip_enhancement Get(int v)
    {
        // Cached rows come from the dictionary. Otherwise the index is found by scanning arrID and
        // the row is decoded, and null is returned when no row has the id.
        if(dictData.TryGetValue(v, out Cfgequip_enhancement result))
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
    public static Cfgequip_enhancement[] GetAll()
    {
        CacheAll();
        return arrData;
    }
    public static int rowCount { get { return _rowCount; } }
    public static bool CacheAll()
    {
        // Returns true whether or not work was needed. Only rows still null are decoded.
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
        // After this, Get and CacheAll dereference null fields until FillBinary runs again.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    internal static void FillBinary(ByteArray ba)
    {
        // The read order must match the stream layout: count, string blob, key flag, an extra int,
        // then id and offset pairs, then the row blob.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int position = ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgequip_enhancement[_rowCount];
        dictData = new Dictionary<int, Cfgequip_enhancement>(_rowCount);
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
        // With three rows, decoding them in any order brings this count to 3 on the third decode,
        // and that decode releases the blob.
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgequip_enhancement tempData = new Cfgequip_enhancement();
        arrData[rowIndex] = tempData;
        dictData.Add(id, tempData);
        tempData.m_id = id;
        tempData.m_level = baTableData.Read_int(); // 1
        tempData.m_equation = baTableData.Read_int(); // 2
        // Column 3 is the nested items array, which is why the trailing column count skips from 2
        // to 4.
        tempData.m_items = baTableData.Read_int_array_2d();
        tempData.m_extractors_back_percent = baTableData.Read_int(); // 4
        if (readedRowCount >= _rowCount)
        {
            baTableData = null;
        }
    }
}
