/*
 * Loads one configuration table from a binary buffer and decodes each row into an object only when
 * it is first needed. FillBinary must run first: it reads the row count, an index of ids and byte
 * offsets, and the packed row bytes. Get and CacheAll call ReadRow, which decodes one row and
 * stores it both by row position and by id. After the last row is decoded, the packed row buffer
 * is released.
 */
using System.Collections.Generic;

///<summary>
///光环 aura.xlsx
///</summary>
public class Cfgaura
{
    public const string fileName = "aura";
    /// <summary>
    /// Row objects indexed by position in arrID; a null slot means that row has not been decoded
    /// yet.
    /// </summary>
    private static Cfgaura[] arrData;
    /// <summary>
    /// Holds only decoded rows, so a miss here does not mean the id is missing from the table.
    /// </summary>
    private static Dictionary<int, Cfgaura> dictData;
    private static int readedRowCount = 0;

    private static int _rowCount = 0;
    private static bool hasKeyColumn = false;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    //==========================================================
    private int m_id;
    private int m_duration;
    private int m_radius;
    private int[] m_buff1;
    private int m_buff1_num;
    private int[] m_buff1_role;
    private int m_skill1;
    private int[] m_buff2;
    private int m_buff2_num;
    private int[] m_buff2_role;

    /// <summary>
    /// 主键
    /// </summary>
    public int id { get { return m_id; } }

    /// <summary>
    /// 持续时间
    /// </summary>
    public int duration { get { return m_duration; } }

    /// <summary>
    /// 作用范围
    /// </summary>
    public int radius { get { return m_radius; } }

    /// <summary>
    /// 主效果buff
    /// </summary>
    public int[] buff1 { get { return m_buff1; } }

    /// <summary>
    /// 主效果刷新限制
    /// </summary>
    public int buff1_num { get { return m_buff1_num; } }

    /// <summary>
    /// 主效果族群
    /// </summary>
    public int[] buff1_role { get { return m_buff1_role; } }

    /// <summary>
    /// 主效果替换技能
    /// </summary>
    public int skill1 { get { return m_skill1; } }

    /// <summary>
    /// 子效果buff
    /// </summary>
    public int[] buff2 { get { return m_buff2; } }

    /// <summary>
    /// 子效果刷新限制
    /// </summary>
    public int buff2_num { get { return m_buff2_num; } }

    /// <summary>
    /// 子效果族群
    /// </summary>
    public int[] buff2_role { get { return m_buff2_role; } }

    /// <summary>
    /// 获取(行策划自用)
    /// </summary>
    public static Cfgaura Get(int v)
    {
        Cfgaura o;
        // On a miss this falls back to a linear scan of arrID, so each lookup of an id that is not
        // in the table scans every row and returns null.
        if (dictData.TryGetValue(v, out o))
            return o;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                // Decodes on demand. For example, if v sits at row 3, this reads from
                // arrRowDataPosition[3] and also adds the row to dictData, so the next Get(v) is
                // answered by the dictionary.
                if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// 获取全部数据(行策划自用)
    /// </summary>
    public static Cfgaura[] GetAll()
    {
        CacheAll();

        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    /// <summary>
    /// 读表数据全部加载到内存
    /// </summary>
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount) return true;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }
    internal static void Clear()
    {
        // After this, arrData and dictData are null, so FillBinary must run again before Get,
        // GetAll or CacheAll, which index them directly.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // Read only to move past this header value, so that the id/offset pairs start at the right
        // place.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgaura[_rowCount];
        dictData = new Dictionary<int, Cfgaura>(_rowCount);

        int v;
        for (int i = 0; i < _rowCount; i++)
        {
            v = ba.Read_int();
            arrID[i] = v;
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
        if (baTableData == null) return;

        readedRowCount++;

        baTableData.position = dataPosition;
        var o = new Cfgaura();
        // Dictionary.Add throws on a repeated key, so ids must be unique and a row may be decoded
        // only once; callers check its arrData slot for null first.
        arrData[rowIndex] = o; dictData.Add(id, o);

        o.m_id = id;

        

        // Columns are read back in the order they were written, starting at dataPosition; adding,
        // removing or reordering a read shifts every later field.
        o.m_duration = baTableData.Read_int();

        o.m_radius = baTableData.Read_int();

        o.m_buff1 = baTableData.Read_int_array();

        o.m_buff1_num = baTableData.Read_int();

        o.m_buff1_role = baTableData.Read_int_array();

        o.m_skill1 = baTableData.Read_int();

        o.m_buff2 = baTableData.Read_int_array();

        o.m_buff2_num = baTableData.Read_int();

        o.m_buff2_role = baTableData.Read_int_array();

        // With five rows, the fifth decode brings readedRowCount to 5 and drops the packed buffer,
        // so any later ReadRow returns at its first check.
        if (readedRowCount >= _rowCount)   
            baTableData = null;
    }

}
