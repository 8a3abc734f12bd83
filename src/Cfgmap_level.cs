
/// <summary>
/// Holds the map_level table and builds its rows from binary data only when they are needed.
/// FillBinary must run first: it reads the row count, the string blob, a key-column flag, one
/// ignored int, an id and offset for each row, and then the table blob. Get and CacheAll call
/// ReadRow, which seeks the table blob to a row's offset, fills the fields in order and registers
/// the row in both arrData and dictData. When every row has been built the table blob is dropped.
/// The string blob is kept because substyle and script decode their text on first access.
/// </summary>
public class Cfgmap_level
{
    public const string fileName = "map_level";
    /// <summary>
    /// Indexed by row position. A slot stays null until ReadRow has built that row.
    /// </summary>
    static Cfgmap_level[] arrData;
    /// <summary>
    /// Holds only rows already built. Rows not yet read are found by Get's scan of arrID.
    /// </summary>
    static System.Collections.Generic.Dictionary<int, Cfgmap_level> dictData;
    /// <summary>
    /// Counts ReadRow calls that got past the null check. When it reaches _rowCount, the table blob
    /// is released and CacheAll returns early.
    /// </summary>
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    /// <summary>
    /// Offset of each row inside baTableData, parallel to arrID.
    /// </summary>
    static int[] arrRowDataPosition;
    static ByteArray baTableData;
    static ByteArray baStringData;

    int m_id;
    string m_substyle;
    /// <summary>
    /// Offset into baStringData. -1 means an empty string, and -2 means m_substyle already holds
    /// the decoded value.
    /// </summary>
    int m_substyle_ba_pos;
    string m_script;
    int m_script_ba_pos;
    int[] m_start;
    int[] m_battle1;
    int[] m_battle2;
    int[] m_battle3;
    int[] m_battle4;
    int[] m_battle5;
    int[] m_battle6;
    int[] m_battle7;
    int[] m_battle8;
    int[] m_end;
    int m_maindir;

    public int id
    {
        get
        {
            return m_id;
        }
    }
    public string substyle
    {
        get
        {
            // Decodes only once: with a stored offset of 40, the getter seeks baStringData to 40,
            // reads the string, caches it and sets the offset to -2, so later calls return the
            // cached string.
            if(m_substyle_ba_pos != -2)
            {
                baStringData.position = m_substyle_ba_pos;
                if(m_substyle_ba_pos == -1)
                    m_substyle = "";
                else
                    m_substyle = baStringData.Read_string();
                m_substyle_ba_pos = -2;
            }
            return m_substyle;
        }
    }
    public string script
    {
        get
        {
            if(m_script_ba_pos != -2)
            {
                baStringData.position = m_script_ba_pos;
                if(m_script_ba_pos == -1)
                    m_script = "";
                else
                    m_script = baStringData.Read_string();
                m_script_ba_pos = -2;
            }
            return m_script;
        }
    }
    public int[] start
    {
        get
        {
            return m_start;
        }
    }
    public int[] battle1
    {
        get
        {
            return m_battle1;
        }
    }
    public int[] battle2
    {
        get
        {
            return m_battle2;
        }
    }
    public int[] battle3
    {
        get
        {
            return m_battle3;
        }
    }
    public int[] battle4
    {
        get
        {
            return m_battle4;
        }
    }
    public int[] battle5
    {
        get
        {
            return m_battle5;
        }
    }
    public int[] battle6
    {
        get
        {
            return m_battle6;
        }
    }
    public int[] battle7
    {
        get
        {
            return m_battle7;
        }
    }
    public int[] battle8
    {
        get
        {
            return m_battle8;
        }
    }
    public int[] end
    {
        get
        {
            return m_end;
        }
    }
    public int maindir
    {
        get
        {
            return m_maindir;
        }
    }

    /// <summary>
    /// Returns the row with id v, or null when no row has it. Example: with arrID {10,20,30},
    /// Get(20) misses the dictionary, matches at index 1 and builds that row. Throws if dictData is
    /// null, either before FillBinary or after Clear.
    /// </summary>
    public static Cfgmap_level Get(int v)
    {
        Cfgmap_level r;
        if(dictData.TryGetValue(v, out r))
        {
            return r;
        }
        for(int i = 0; i < _rowCount; i++)
        {
            if(arrID[i] == v)
            {
                // ReadRow leaves the slot null when baTableData is null, so this can still return
                // null.
                if(arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the internal array itself, so writing into it changes the cached rows.
    /// </summary>
    public static Cfgmap_level[] GetAll()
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
    /// Always returns true. It returns at once when every row is built; otherwise it reads only the
    /// slots that are still null.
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
    /// Keeps _rowCount, the index arrays and the blobs. FillBinary must run again before Get,
    /// GetAll or CacheAll, because they dereference dictData or arrData.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    /// <summary>
    /// The reads must follow the blob's layout in order, or every later read lands at the wrong
    /// offset.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgmap_level[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgmap_level>(_rowCount);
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
        // Counted before the fields are read, so the release check below includes this row.
        readedRowCount++;
        
        baTableData.position = dataPosition;
        Cfgmap_level data = new Cfgmap_level();
        arrData[rowIndex] = data;
        // Dictionary.Add throws on a duplicate key, so ids in the index must be unique.
        dictData.Add(id, data);
        
        // Field order must match the written layout; reading one field out of place shifts every
        // later field.
        data.m_id = id;
        data.m_substyle_ba_pos = baTableData.Read_int();
        data.m_script_ba_pos = baTableData.Read_int();
        data.m_start = baTableData.Read_int_array();
        data.m_battle1 = baTableData.Read_int_array();
        data.m_battle2 = baTableData.Read_int_array();
        data.m_battle3 = baTableData.Read_int_array();
        data.m_battle4 = baTableData.Read_int_array();
        data.m_battle5 = baTableData.Read_int_array();
        data.m_battle6 = baTableData.Read_int_array();
        data.m_battle7 = baTableData.Read_int_array();
        data.m_battle8 = baTableData.Read_int_array();
        data.m_end = baTableData.Read_int_array();
        data.m_maindir = baTableData.Read_int();

        // After the last unread row is built, the table blob is released, and any later ReadRow
        // stops at the null check.
        if(readedRowCount >= _rowCount)
        {
            
            baTableData = null;
        }
    }

}
