/// <summary>
/// Decodes the ai config table lazily from a binary blob and serves rows by id. FillBinary records
/// the row count, each row's id and data offset, and both blobs. Get decodes one row on request,
/// using the dictionary for rows already decoded and a scan of arrID otherwise. GetAll decodes all
/// remaining rows before returning the array. The table has only number and number-array columns,
/// yet its header still carries a string blob that FillBinary reads.
/// </summary>
public class Cfgai
{
    public const string fileName = "ai";

    static Cfgai[] arrData;
    static System.Collections.Generic.Dictionary<int, Cfgai> dictData;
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
    private int[] m_buff_priority_skill;
    public int[] buff_priority_skill
    {
        get
        {
            return m_buff_priority_skill;
        }
    }
    private int[] m_buff;
    public int[] buff
    {
        get
        {
            return m_buff;
        }
    }
    private int[] m_high_priority_skill;
    public int[] high_priority_skill
    {
        get
        {
            return m_high_priority_skill;
        }
    }
    private int[] m_weight_priority_skill;
    public int[] weight_priority_skill
    {
        get
        {
            return m_weight_priority_skill;
        }
    }
    private int[] m_weight;
    public int[] weight
    {
        get
        {
            return m_weight;
        }
    }
    private int[] m_low_priority_skill;
    public int[] low_priority_skill
    {
        get
        {
            return m_low_priority_skill;
        }
    }
    private int m_default_behavior;
    public int default_behavior
    {
        get
        {
            return m_default_behavior;
        }
    }
    private int m_perceive_type;
    public int perceive_type
    {
        get
        {
            return m_perceive_type;
        }
    }
    private int m_perceive_dis;
    public int perceive_dis
    {
        get
        {
            return m_perceive_dis;
        }
    }
    private int m_awaken_dis;
    public int awaken_dis
    {
        get
        {
            return m_awaken_dis;
        }
    }
    private int[] m_track_dis;
    public int[] track_dis
    {
        get
        {
            return m_track_dis;
        }
    }
    private int m_patrol_dis;
    public int patrol_dis
    {
        get
        {
            return m_patrol_dis;
        }
    }
    private int m_patrol_delta;
    public int patrol_delta
    {
        get
        {
            return m_patrol_delta;
        }
    }



    /// <summary>
    /// A dictionary hit returns a row that is already decoded. A miss scans arrID, decodes the
    /// matching row and returns it, or returns null after checking every row. After Clear, dictData
    /// is null and this throws until FillBinary runs again.
    /// </summary>
    public static Cfgai Get(int v)
    {
        Cfgai cfgdata;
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

    /// <summary>
    /// Decodes every row first, so no entry of the returned array is null while the row blob is
    /// loaded.
    /// </summary>
    public static Cfgai[] GetAll()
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
    /// Skips the loop once readedRowCount reaches _rowCount. Example: with 4 rows, two already
    /// fetched by Get, this decodes the other two.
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
    /// Drops decoded rows and the dictionary but keeps the row count and the id and offset arrays,
    /// so FillBinary must run again before any lookup.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    /// <summary>
    /// The header is read in the same order as in the other config tables: row count, string blob,
    /// key flag, one int skipped, id and offset pairs, then the row blob.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1 ? true : false;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgai[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgai>(_rowCount);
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
    /// The order of reads defines the row layout: six int arrays, four ints, one int array, then
    /// two ints. Reordering any read misreads every later column. A duplicate id makes dictData.Add
    /// throw.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null)
            return;
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgai cfgdata = new Cfgai();
        arrData[rowIndex] = cfgdata;
        dictData.Add(id, cfgdata);
        cfgdata.m_id = id;
        cfgdata.m_buff_priority_skill = baTableData.Read_int_array();
        cfgdata.m_buff = baTableData.Read_int_array();
        cfgdata.m_high_priority_skill = baTableData.Read_int_array();
        cfgdata.m_weight_priority_skill = baTableData.Read_int_array();
        cfgdata.m_weight = baTableData.Read_int_array();
        cfgdata.m_low_priority_skill = baTableData.Read_int_array();
        cfgdata.m_default_behavior = baTableData.Read_int();
        cfgdata.m_perceive_type = baTableData.Read_int();
        cfgdata.m_perceive_dis = baTableData.Read_int();
        cfgdata.m_awaken_dis = baTableData.Read_int();
        cfgdata.m_track_dis = baTableData.Read_int_array();
        cfgdata.m_patrol_dis = baTableData.Read_int();
        cfgdata.m_patrol_delta = baTableData.Read_int();
        // Once every row is decoded, the row blob is released, and later calls return before
        // decoding anything.
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
}
