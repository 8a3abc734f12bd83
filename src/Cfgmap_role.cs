
/// <summary>
/// Holds the map_role table. FillBinary reads the row count, the string blob, a key-column flag,
/// one ignored int, an id and offset for each row, and the table blob. Get and CacheAll then build
/// rows on demand through ReadRow, which places each row in both arrData and dictData. The table
/// blob is released once every row has been read.
/// </summary>
class Cfgmap_role
{
    public const string fileName = "map_role";
    static Cfgmap_role[] arrData;
    static System.Collections.Generic.Dictionary<int, Cfgmap_role> dictData;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData;
    static ByteArray baStringData;

    int m_id;
    int[] m_level;
    int m_add_player_lv;
    int[] m_role;

    public int id
    {
        get
        {
            return m_id;
        }
    }
    public int[] level
    {
        get
        {
            return m_level;
        }
    }
    public int add_player_lv
    {
        get
        {
            return m_add_player_lv;
        }
    }
    public int[] role
    {
        get
        {
            return m_role;
        }
    }

    /// <summary>
    /// Returns null for an unknown id. On a dictionary miss, it scans arrID and builds the matching
    /// row.
    /// </summary>
    public static Cfgmap_role Get(int v)
    {
        Cfgmap_role r = null;
        if(dictData.TryGetValue(v, out r))
        {
            return r;
        }
        for(int i = 0; i < _rowCount; i++)
        {
            if(arrID[i] == v)
            {
                if(arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    public static Cfgmap_role[] GetAll()
    {
        CacheAll();
        // The internal array is returned, not a copy.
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
    /// Always returns true, and returns at once after all rows are built.
    /// </summary>
    public static bool CacheAll()
    {
        if(readedRowCount >= _rowCount)
        {
            return true;
        }
        
        for(int i = 0; i < _rowCount; i++)
        {
            if(arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        
        return true;
    }

    /// <summary>
    /// Sets dictData and arrData to null but leaves _rowCount, arrID and the blobs, so FillBinary
    /// must run again before Get or CacheAll.
    /// </summary>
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
        // Read only to move past this value.
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgmap_role[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgmap_role>(_rowCount);
        for(int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
        
    }
    static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }
    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null)
        {
            return;
        }
        // Incremented before the fields are read. With 4 rows, the fourth build brings it to 4 and
        // releases baTableData.
        readedRowCount++;
        
        baTableData.position = dataPosition;
        Cfgmap_role data = new Cfgmap_role();
        arrData[rowIndex] = data;
        // Add throws on a repeated id.
        dictData.Add(id, data);
        
        data.m_id = id;
        // Reading order must match the written layout: level array, add_player_lv, then role
        // array.
        data.m_level = baTableData.Read_int_array();
        data.m_add_player_lv = baTableData.Read_int();
        data.m_role = baTableData.Read_int_array();

        if(readedRowCount >= _rowCount)
        {
            
            baTableData = null;
        }
    }

}
