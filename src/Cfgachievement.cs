/// <summary>
/// Decodes the achievement config table lazily from a binary blob and serves rows by id. FillBinary
/// reads the header and the id and data offset of each row, and keeps the string blob and the row
/// blob. A row becomes an object only when Get asks for its id or GetAll asks for every row. It is
/// then stored both in arrData at its row index and in dictData by id. String columns hold
/// positions into the string blob and are read on first access, and FillBinary must run before Get,
/// GetAll or CacheAll because they use the arrays it allocates.
/// </summary>
public class Cfgachievement
{
    public const string fileName = "achievement";

    static Cfgachievement[] arrData;
    static System.Collections.Generic.Dictionary<int, Cfgachievement> dictData;
    static int readedRowCount = 0;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData;
    static ByteArray baStringData;


    private int m_id;
    public int id
    {
        get
        {
            return m_id;
        }
    }
    private string m_name;
    /// <summary>
    /// -2 means the string has already been read or was never set, -1 means an empty string, and
    /// any other value is a position in baStringData.
    /// </summary>
    private int m_name_ba_pos = -2;
    public string name
    {
        get
        {
            if (m_name_ba_pos != -2)
            {
                // The shared string blob is moved to this position first so Read_string starts at
                // this value. Every lazy getter moves it the same way.
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1)
                    m_name = "";
                else
                    m_name = baStringData.Read_string();
                // Resetting to -2 stops later calls from reading the blob again.
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }
    private string m_desc;
    private int m_desc_ba_pos = -2;
    public string desc
    {
        get
        {
            if (m_desc_ba_pos != -2)
            {
                baStringData.position = m_desc_ba_pos;
                if (m_desc_ba_pos == -1)
                    m_desc = "";
                else
                    m_desc = baStringData.Read_string();
                m_desc_ba_pos = -2;
            }
            return m_desc;
        }
    }
    private int m_open;
    public int open
    {
        get
        {
            return m_open;
        }
    }
    private int m_visible;
    public int visible
    {
        get
        {
            return m_visible;
        }
    }
    private int m_maintype;
    public int maintype
    {
        get
        {
            return m_maintype;
        }
    }
    private int m_subtype;
    public int subtype
    {
        get
        {
            return m_subtype;
        }
    }
    private int[] m_targetid;
    public int[] targetid
    {
        get
        {
            return m_targetid;
        }
    }
    private int[] m_pc;
    public int[] pc
    {
        get
        {
            return m_pc;
        }
    }
    private int[] m_pcval;
    public int[] pcval
    {
        get
        {
            return m_pcval;
        }
    }
    private int m_targetlimit;
    public int targetlimit
    {
        get
        {
            return m_targetlimit;
        }
    }
    private string m_targeticon;
    private int m_targeticon_ba_pos = -2;
    public string targeticon
    {
        get
        {
            if (m_targeticon_ba_pos != -2)
            {
                baStringData.position = m_targeticon_ba_pos;
                if (m_targeticon_ba_pos == -1)
                    m_targeticon = "";
                else
                    m_targeticon = baStringData.Read_string();
                m_targeticon_ba_pos = -2;
            }
            return m_targeticon;
        }
    }
    private string m_steamachieveid;
    private int m_steamachieveid_ba_pos = -2;
    public string steamachieveid
    {
        get
        {
            if (m_steamachieveid_ba_pos != -2)
            {
                baStringData.position = m_steamachieveid_ba_pos;
                if (m_steamachieveid_ba_pos == -1)
                    m_steamachieveid = "";
                else
                    m_steamachieveid = baStringData.Read_string();
                m_steamachieveid_ba_pos = -2;
            }
            return m_steamachieveid;
        }
    }



    /// <summary>
    /// The dictionary holds only decoded rows, so a miss falls back to a linear scan of arrID that
    /// decodes the matching row. An id that is not in arrID costs a full scan on every call and
    /// returns null. After Clear, dictData is null and this throws until FillBinary runs again.
    /// </summary>
    public static Cfgachievement Get(int v)
    {
        Cfgachievement cfgdata;
        if (dictData.TryGetValue(v, out cfgdata))
            return cfgdata;
        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        return null;
    }

    public static Cfgachievement[] GetAll()
    {
        CacheAll();
        return arrData;
    }

    public static int rowCount
    {
        get
        {
            return _rowCount;
        }
    }

    /// <summary>
    /// readedRowCount reaching _rowCount means every row is decoded, so the loop is skipped.
    /// Example: with 3 rows, one already fetched by Get, this decodes the other two.
    /// </summary>
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount)
            return true;
        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }
      
    /// <summary>
    /// Discards decoded rows while the header arrays and the row count stay. FillBinary must run
    /// again before any lookup.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    /// <summary>
    /// Header order: row count, string blob, a key flag where 1 means true, one more int read only
    /// to move past it, one id and data-offset pair per row, then the row blob.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1 ? true : false;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgachievement[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgachievement>(_rowCount);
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

    /// <summary>
    /// Columns are read in a fixed order that defines the row layout, and reordering one read
    /// shifts every later column. Adding to dictData throws if the id is already there, so ids in
    /// arrID must be unique.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null)
            return;
        // Counted before the row is decoded. Once the count reaches _rowCount, the row blob is
        // released and later calls return at once.
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgachievement cfgdata = new Cfgachievement();
        arrData[rowIndex] = cfgdata;
        dictData.Add(id, cfgdata);
        cfgdata.m_id = id;
        cfgdata.m_name_ba_pos = baTableData.Read_int();
        cfgdata.m_desc_ba_pos = baTableData.Read_int();
        cfgdata.m_open = baTableData.Read_int();
        cfgdata.m_visible = baTableData.Read_int();
        cfgdata.m_maintype = baTableData.Read_int();
        cfgdata.m_subtype = baTableData.Read_int();
        cfgdata.m_targetid = baTableData.Read_int_array();
        cfgdata.m_pc = baTableData.Read_int_array();
        cfgdata.m_pcval = baTableData.Read_int_array();
        cfgdata.m_targetlimit = baTableData.Read_int();
        cfgdata.m_targeticon_ba_pos = baTableData.Read_int();
        cfgdata.m_steamachieveid_ba_pos = baTableData.Read_int();
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
}
