/// <summary>
/// 随机事件
/// </summary>
public class Cfgevent
{
    public const string fileName = "event";
    /// <summary>
    /// Rows in file order; a slot stays null until ReadRow decodes that row.
    /// </summary>
    private static Cfgevent[] arrData;
    private static System.Collections.Generic.Dictionary<int, Cfgevent> dictData;
    /// <summary>
    /// Rows decoded so far; when this reaches _rowCount, baTableData is released.
    /// </summary>
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    /// <summary>
    /// A single string block shared by all rows; the string getters move its position to read their
    /// text.
    /// </summary>
    private static ByteArray baStringData;
    private int m_id;
    private int m_text_title_type;
    private int m_show_type;
    private int m_type;
    private int m_pos;
    private int m_theme;
    private string m_icon;
    /// <summary>
    /// Offset of the icon text in baStringData: -1 means empty, -2 means the text is already in
    /// m_icon, and any other value has not been read yet.
    /// </summary>
    private int m_icon_ba_pos;
    private int m_talk_bg;
    private int m_talk_width;
    private int m_talk_height;
    private string m_name;
    private int m_name_ba_pos;
    private string m_desc;
    private int m_desc_ba_pos;
    private int m_att_max_hp;
    private int m_att_max_mp;
    private int m_att_atk;
    private int m_att_def;
    private int m_att_matk;
    private int m_att_mdef;
    private int m_att_crit_damage;
    private int m_att_crit;
    private int m_att_nimble;
    private int m_att_lucky;

    public int id
    {
        get { return m_id; }
    }

    public int text_title_type
    {
        get { return m_text_title_type; }
    }

    public int show_type
    {
        get { return m_show_type; }
    }

    public int type
    {
        get { return m_type; }
    }

    public int pos
    {
        get { return m_pos; }
    }

    public int theme
    {
        get { return m_theme; }
    }

    public string icon
    {
        get
        {
            // The first call resolves the text. For example, offset 40 sets baStringData.position
            // to 40, reads the text and stores -2, so later calls return m_icon without touching
            // baStringData. Until then m_icon is null.
            if (m_icon_ba_pos != -2)
            {
                baStringData.position = m_icon_ba_pos;
                if (m_icon_ba_pos == -1) m_icon = ""; else m_icon = baStringData.Read_string();
                m_icon_ba_pos = -2;
            }
            return m_icon;
        }
    }

    public int talk_bg
    {
        get { return m_talk_bg; }
    }

    public int talk_width
    {
        get { return m_talk_width; }
    }

    public int talk_height
    {
        get { return m_talk_height; }
    }

    public string name
    {
        get
        {
            // Same lazy scheme as icon, driven by m_name_ba_pos.
            if (m_name_ba_pos != -2)
            {
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1) m_name = ""; else m_name = baStringData.Read_string();
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }

    public string desc
    {
        get
        {
            // Same lazy scheme as icon, driven by m_desc_ba_pos.
            if (m_desc_ba_pos != -2)
            {
                baStringData.position = m_desc_ba_pos;
                if (m_desc_ba_pos == -1) m_desc = ""; else m_desc = baStringData.Read_string();
                m_desc_ba_pos = -2;
            }
            return m_desc;
        }
    }

    public int att_max_hp
    {
        get { return m_att_max_hp; }
    }

    public int att_max_mp
    {
        get { return m_att_max_mp; }
    }

    public int att_atk
    {
        get { return m_att_atk; }
    }

    public int att_def
    {
        get { return m_att_def; }
    }

    public int att_matk
    {
        get { return m_att_matk; }
    }

    public int att_mdef
    {
        get { return m_att_mdef; }
    }

    public int att_crit_damage
    {
        get { return m_att_crit_damage; }
    }

    public int att_crit
    {
        get { return m_att_crit; }
    }

    public int att_nimble
    {
        get { return m_att_nimble; }
    }

    public int att_lucky
    {
        get { return m_att_lucky; }
    }

    public static Cfgevent Get(int v)
    {
        Cfgevent temp;
        // Decoded rows come from the dictionary. Otherwise the id index is scanned, the first
        // matching row is decoded, and null is returned if no row has id v.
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
    
    public static Cfgevent[] GetAll()
    {
        // Returns the internal array itself, after every row has been decoded.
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
            // Reads only undecoded slots, because ReadRow adds the id to dictData and a second Add
            // of the same id throws.
            if (arrData[i] != null) continue;
            ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }

        return true;
    }

    #region 二进制加载
    /// <summary>
    /// Resets only the decoded cache; _rowCount, arrID and the offsets remain, and FillBinary must
    /// run again before any lookup.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    
    /// <summary>
    /// Reads, in order: row count, string block, key-column flag, row size (discarded), one id and
    /// byte offset per row, then the row data block, which is kept undecoded.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = (ba.Read_int() == 1);
        ba.Read_int(); // 一行数据的Size
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgevent[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgevent>(_rowCount);
        for (int i = 0; i < _rowCount; ++i)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }

        baTableData = ba.ReadByteArray();
    }
    
    /// <summary>
    /// Looks up a row's id and offset by its index, then decodes it.
    /// </summary>
    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        // Once all rows are decoded the row bytes are gone, so nothing further is read.
        if (baTableData == null) return;
        readedRowCount++;

        // Each row is read from its own offset, so rows can be decoded in any order; for example,
        // Get can decode the last row before the first.
        baTableData.position = dataPosition;
        Cfgevent data = new Cfgevent();
        arrData[rowIndex] = data;
        dictData.Add(id, data);

        data.m_id = id;
        // These reads must follow the column order of the binary row layout.
        data.m_text_title_type = baTableData.Read_int();
        data.m_show_type = baTableData.Read_int();
        data.m_type = baTableData.Read_int();
        data.m_pos = baTableData.Read_int();
        data.m_theme = baTableData.Read_int();
        // Only string offsets are stored here; the text itself is read later by the icon, name and
        // desc getters.
        data.m_icon_ba_pos = baTableData.Read_int();
        data.m_talk_bg = baTableData.Read_int();
        data.m_talk_width = baTableData.Read_int();
        data.m_talk_height = baTableData.Read_int();
        data.m_name_ba_pos = baTableData.Read_int();
        data.m_desc_ba_pos = baTableData.Read_int();
        data.m_att_max_hp = baTableData.Read_int();
        data.m_att_max_mp = baTableData.Read_int();
        data.m_att_atk = baTableData.Read_int();
        data.m_att_def = baTableData.Read_int();
        data.m_att_matk = baTableData.Read_int();
        data.m_att_mdef = baTableData.Read_int();
        data.m_att_crit_damage = baTableData.Read_int();
        data.m_att_crit = baTableData.Read_int();
        data.m_att_nimble = baTableData.Read_int();
        data.m_att_lucky = baTableData.Read_int();
        // Once readedRowCount reaches _rowCount (for example, 3 of 3), the row bytes are released.
        if (readedRowCount >= _rowCount) baTableData = null;
    }
    #endregion
        
}
