
/// <summary>
/// Holds the minimap table and decodes it lazily from the binary data given to FillBinary. The
/// index of row ids and offsets is read at once. A row object is built only when Get finds its id
/// or CacheAll walks the table, and each built row is registered in arrData and dictData. When the
/// last row is built, the table blob is dropped. The string blob stays because name and icon decode
/// their text on first access from stored offsets.
/// </summary>
public class Cfgminimap
{
    public const string fileName = "minimap";
    static Cfgminimap[] arrData;
    static System.Collections.Generic.Dictionary<int, Cfgminimap> dictData;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData;
    static ByteArray baStringData;

    int m_id;
    string m_name;
    /// <summary>
    /// Offset of the name in baStringData. -1 means empty, and -2 means m_name already holds the
    /// result.
    /// </summary>
    int m_name_ba_pos;
    string m_icon;
    int m_icon_ba_pos;
    int m_type;
    int m_state;
    int m_layer;

    public int id
    {
        get
        {
            return m_id;
        }
    }
    public string name
    {
        get
        {
            // The -2 sentinel makes decoding happen once per row. For example, offset 12 seeks to
            // 12, reads the string, then marks the field as decoded.
            if(m_name_ba_pos != -2)
            {
                baStringData.position = m_name_ba_pos;
                // An offset of -1 yields an empty string without reading.
                if(m_name_ba_pos == -1)
                    m_name = "";
                else
                    m_name = baStringData.Read_string();
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }
    public string icon
    {
        get
        {
            if(m_icon_ba_pos != -2)
            {
                baStringData.position = m_icon_ba_pos;
                if(m_icon_ba_pos == -1)
                    m_icon = "";
                else
                    m_icon = baStringData.Read_string();
                m_icon_ba_pos = -2;
            }
            return m_icon;
        }
    }
    public int type
    {
        get
        {
            return m_type;
        }
    }
    public int state
    {
        get
        {
            return m_state;
        }
    }
    public int layer
    {
        get
        {
            return m_layer;
        }
    }

    /// <summary>
    /// Cached rows come from dictData. Otherwise a scan of arrID finds the index, and an id absent
    /// from arrID gives null.
    /// </summary>
    public static Cfgminimap Get(int v)
    {
        Cfgminimap r;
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
    /// <summary>
    /// The array returned is the internal one, not a copy.
    /// </summary>
    public static Cfgminimap[] GetAll()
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
    /// Always returns true. It skips the loop once every row has been built.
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
    /// Nulls arrData and dictData, so FillBinary must run again before Get or CacheAll.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    /// <summary>
    /// Must run before any lookup, since Get and CacheAll use the arrays and dictionary created
    /// here.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // Read only to advance past it.
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgminimap[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgminimap>(_rowCount);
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
        // Once all rows are read, the table blob is null and no further rows can be built.
        if (baTableData == null)
        {
            return;
        }
        readedRowCount++;
        
        baTableData.position = dataPosition;
        Cfgminimap data = new Cfgminimap();
        arrData[rowIndex] = data;
        // Add throws if the id was already added.
        dictData.Add(id, data);
        
        data.m_id = id;
        // Fields are read in the written order: name offset, icon offset, type, state, layer.
        data.m_name_ba_pos = baTableData.Read_int();
        data.m_icon_ba_pos = baTableData.Read_int();
        data.m_type = baTableData.Read_int();
        data.m_state = baTableData.Read_int();
        data.m_layer = baTableData.Read_int();

        // Releases the table blob after the last unread row.
        if(readedRowCount >= _rowCount)
        {
            
            baTableData = null;
        }
    }

}
