/// <summary>
/// Decodes lazily a table whose rows hold only an id and one string column, served by id.
/// FillBinary loads the header, each row's id and offset, and both blobs. Get and GetAll decode
/// rows on request, and the name string is read from the string blob only on first access.
/// </summary>
public class Cfgatt_combine
{
    public const string fileName = "att_combine";

    static Cfgatt_combine[] arrData;
    static System.Collections.Generic.Dictionary<int, Cfgatt_combine> dictData;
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
    /// -2 means the name is already read or was never set, -1 means an empty string, and any other
    /// value is a position in baStringData.
    /// </summary>
    private int m_name_ba_pos = -2;
    public string name
    {
        get
        {
            if (m_name_ba_pos != -2)
            {
                // Moves the shared string blob to this name's position before reading. The getter
                // then resets the position to -2, so the blob is read at most once per row.
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1)
                    m_name = "";
                else
                    m_name = baStringData.Read_string();
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }


    /// <summary>
    /// Uses the dictionary for decoded rows and otherwise scans arrID, decoding the match. An
    /// unknown id returns null after a full scan, and after Clear this throws until FillBinary runs
    /// again.
    /// </summary>
    public static Cfgatt_combine Get(int v)
    {
        Cfgatt_combine cfgdata;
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

    public static Cfgatt_combine[] GetAll()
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
    /// Skips the loop when every row is already decoded. Otherwise it decodes only the rows that
    /// are still null in arrData.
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
      
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    /// <summary>
    /// Reads the header in the same layout as the other config tables: row count, string blob, key
    /// flag, one int skipped, id and offset pairs, row blob.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1 ? true : false;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgatt_combine[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgatt_combine>(_rowCount);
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
    /// Each row holds a single int, the name's string position. Duplicate ids make dictData.Add
    /// throw, and the row blob is released after the last row is decoded.
    /// </summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null)
            return;
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgatt_combine cfgdata = new Cfgatt_combine();
        arrData[rowIndex] = cfgdata;
        dictData.Add(id, cfgdata);
        cfgdata.m_id = id;
        cfgdata.m_name_ba_pos = baTableData.Read_int();
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
}
