/// <summary>
/// 随机事件-组
/// </summary>
public class Cfgevent_group
{
    public const string fileName = "event_group";
    /// <summary>
    /// Decoded rows in file order; a slot is null until that row is read.
    /// </summary>
    private static Cfgevent_group[] arrData;
    private static System.Collections.Generic.Dictionary<int, Cfgevent_group> dictData;
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Row bytes, released after the last row is decoded.
    /// </summary>
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    private int m_theme;
    private int[] m_events;
    private int m_equip_skill;
    private string m_desc;
    /// <summary>
    /// -1 means empty, -2 means already read into m_desc, and any other value is the text's offset
    /// in baStringData.
    /// </summary>
    private int m_desc_ba_pos;

    public int id
    {
        get { return m_id; }
    }

    public int theme
    {
        get { return m_theme; }
    }

    public int[] events
    {
        get { return m_events; }
    }

    public int equip_skill
    {
        get { return m_equip_skill; }
    }

    public string desc
    {
        get
        {
            // The first access seeks baStringData to the stored offset, reads the text and marks
            // the offset -2, so the text is read only once.
            if (m_desc_ba_pos != -2)
            {
                baStringData.position = m_desc_ba_pos;
                if (m_desc_ba_pos == -1) m_desc = ""; else m_desc = baStringData.Read_string();
                m_desc_ba_pos = -2;
            }
            return m_desc;
        }
    }

    public static Cfgevent_group Get(int v)
    {
        Cfgevent_group temp;
        // Returns a decoded row from the dictionary; otherwise scans the index, decodes the first
        // row with this id, or returns null if none has it.
        if (dictData.TryGetValue(v, out temp)) return temp;
        
        for (int i = 0; i < _rowCount; ++i)
        {
            if (arrID[i] != v) continue;
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return arrData[i];
        }
        
        return null;
    }
    
    public static Cfgevent_group[] GetAll()
    {
        CacheAll();
        return arrData;
    }
    
    public static int rowCount
    {
        get { return _rowCount; }
    }

    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount) 
            return true;
        
        for (int i = 0; i < _rowCount; ++i)
        {
            // Skips decoded rows, so dictData.Add never receives the same row twice.
            if (arrData[i] != null) continue;
            ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }

        return true;
    }

    #region 二进制加载
    /// <summary>
    /// Clears only the decoded cache; FillBinary must run again before any lookup.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    
    internal static void FillBinary(ByteArray ba)
    {
        // Header order: row count, string block, key flag, row size (discarded), id/offset pairs,
        // then the row data block.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = (ba.Read_int() == 1);
        ba.Read_int(); // 一行数据的Size
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgevent_group[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgevent_group>(_rowCount);
        for (int i = 0; i < _rowCount; ++i)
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
        if (baTableData == null) return;
        readedRowCount++;

        // Seeks to the row's own offset, so rows can be decoded in any order.
        baTableData.position = dataPosition;
        Cfgevent_group data = new Cfgevent_group();
        arrData[rowIndex] = data;
        dictData.Add(id, data);

        data.m_id = id;
        // Reads stay in binary column order: theme, events array, equip_skill, desc offset.
        data.m_theme = baTableData.Read_int();
        data.m_events = baTableData.Read_int_array();
        data.m_equip_skill = baTableData.Read_int();
        data.m_desc_ba_pos = baTableData.Read_int();
        if (readedRowCount >= _rowCount) baTableData = null;
    }
    #endregion

    /// <summary>
    /// Returns a new list, in file order, of every row with a matching theme, or an empty list if
    /// none match. All rows are decoded first because the loop reads arrData directly.
    /// </summary>
    public static System.Collections.Generic.List<Cfgevent_group> GetByTheme(int theme)
    {
        CacheAll();
        var idList = new System.Collections.Generic.List<Cfgevent_group>();
        for (int i = 0; i < _rowCount; i++)
        {
            var q = arrData[i];
            if (q.theme == theme)
            {
                idList.Add(q);
            }
        }
        return idList;
    }
}
