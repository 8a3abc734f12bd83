/*
 * Exposes the equip table as static, lazily built row objects decoded from a ByteArray, plus a
 * derived isBothHand flag per row. FillBinary must run first to load the row count, the string
 * blob, the per-row id and offset index, and the row blob. Get decodes a single row on first
 * request, while GetAll and CacheAll decode every remaining row. ReadRow files each row in arrData
 * by row index and in dictData by id, and it releases the row blob after the last row.
 */
using System.Collections.Generic;

// Auto Generated Code
/// <summary>表名,用于代码引用  equip(装备)</summary>
public class Cfgequip
{
    public const string fileName = "equip";
    static Cfgequip[] arrData = null;
    static Dictionary<int, Cfgequip>dictData = null;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData = null;
    static ByteArray baStringData = null;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_sub_type;
    public int sub_type { get { return m_sub_type; } }
    private int m_slot;
    public int slot { get { return m_slot; } }
    private int[] m_shader;
    public int[] shader { get { return m_shader; } }
    private int[] m_bloom;
    public int[] bloom { get { return m_bloom; } }
    private int[] m_att_dmg_rnd;
    public int[] att_dmg_rnd { get { return m_att_dmg_rnd; } }
    private int[] m_att_rnd_type;
    public int[] att_rnd_type { get { return m_att_rnd_type; } }
    private int[] m_att_rnd_count;
    public int[] att_rnd_count { get { return m_att_rnd_count; } }
    private int m_reinforce;
    public int reinforce { get { return m_reinforce; } }
    private int m_skill;
    public int skill { get { return m_skill; } }
    private int m_air_skill;
    public int air_skill { get { return m_air_skill; } }
    private int m_squat_skill;
    public int squat_skill { get { return m_squat_skill; } }
    private int[] m_equip_skill;
    public int[] equip_skill { get { return m_equip_skill; } }
    private int m_equip_skill_rnd_count;
    public int equip_skill_rnd_count { get { return m_equip_skill_rnd_count; } }
    private int m_soul;
    public int soul { get { return m_soul; } }
    private int[] m_enhancement_count;
    public int[] enhancement_count { get { return m_enhancement_count; } }
    private int[][] m_extractor_items;
    public int[][] extractor_items { get { return m_extractor_items; } }
    /// <summary>
    /// A dictionary hit returns the cached row. Otherwise arrID is scanned for the id and that row
    /// is decoded on the spot, and an unknown id returns null.
    /// </summary>
    public static Cfgequip Get(int v)
    {
        if(dictData.TryGetValue(v, out Cfgequip result))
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
    public static Cfgequip[] GetAll()
    {
        CacheAll();
        // The same arrays used by Get are returned, with every entry filled.
        return arrData;
    }
    public static int rowCount { get { return _rowCount; } }
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount)
        {
            return true;
        }
        // Only rows still null are decoded, so rows already fetched through Get are neither reread
        // nor counted twice.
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
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int position = ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgequip[_rowCount];
        dictData = new Dictionary<int, Cfgequip>(_rowCount);
        // Each row contributes an id followed by its byte offset, in row order, so entry i of both
        // arrays describes the same row.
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
        readedRowCount++;
        baTableData.position = dataPosition;
        // The object is stored in arrData and dictData before its columns are filled. If a read
        // throws partway, the partly filled row stays cached and is counted.
        Cfgequip tempData = new Cfgequip();
        arrData[rowIndex] = tempData;
        dictData.Add(id, tempData);
        tempData.m_id = id;
        tempData.m_sub_type = baTableData.Read_int(); // 1
        tempData.m_slot = baTableData.Read_int(); // 2
        // Columns 3 to 7, 12 and 15 are int arrays. Column 16, extractor_items, is a nested array
        // read with Read_int_array_2d, giving one inner array per entry.
        tempData.m_shader = baTableData.Read_int_array();
        tempData.m_bloom = baTableData.Read_int_array();
        tempData.m_att_dmg_rnd = baTableData.Read_int_array();
        tempData.m_att_rnd_type = baTableData.Read_int_array();
        tempData.m_att_rnd_count = baTableData.Read_int_array();
        tempData.m_reinforce = baTableData.Read_int(); // 8
        tempData.m_skill = baTableData.Read_int(); // 9
        tempData.m_air_skill = baTableData.Read_int(); // 10
        tempData.m_squat_skill = baTableData.Read_int(); // 11
        tempData.m_equip_skill = baTableData.Read_int_array();
        tempData.m_equip_skill_rnd_count = baTableData.Read_int(); // 13
        tempData.m_soul = baTableData.Read_int(); // 14
        tempData.m_enhancement_count = baTableData.Read_int_array();
        tempData.m_extractor_items = baTableData.Read_int_array_2d();
        // Dropping the blob after the final row leaves later lookups to the caches.
        if (readedRowCount >= _rowCount)
        {
            baTableData = null;
        }
    }
    /// <summary>
    /// True only when sub_type is 2, 3 or 6. For example, sub_type 3 gives true and 4 gives false.
    /// </summary>
    public bool isBothHand { get { return sub_type == 2 || sub_type == 3 || sub_type == 6; } }
}
