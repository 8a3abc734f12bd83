/// <summary>
/// Decodes the rows of a binary table only when they are first asked for, and keeps each decoded
/// row so it can be found again by id or by row index. FillBinary has to run first. It reads the
/// row count, the string block, a flag and one discarded int, then an id and a byte offset for each
/// row, then the row bytes. Get and CacheAll hand rows to ReadRow, which stores each new instance
/// in arrData and dictData. Clear nulls both caches, so FillBinary must run again before the next
/// lookup.
/// </summary>
public class Cfgscene_trigger {
    public const string fileName = "scene_trigger";
    private static Cfgscene_trigger[] arrData;
    private static System.Collections.Generic.Dictionary<int, Cfgscene_trigger> dictData;
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    private int[] m_size;
    private int m_trigger_dead;
    private int m_type;
    private int m_param;
    private int m_param2;
    private int m_event_;
    private int m_trigger_active;
    public int id{
        get { return m_id; }
    }
    public int[] size{
        get { return m_size; }
    }
    public int trigger_dead{
        get { return m_trigger_dead; }
    }
    public int type{
        get { return m_type; }
    }
    public int param{
        get { return m_param; }
    }
    public int param2{
        get { return m_param2; }
    }
    public int event_{
        get { return m_event_; }
    }
    public int trigger_active{
        get { return m_trigger_active; }
    }
    public static Cfgscene_trigger Get(int v) {
        Cfgscene_trigger ret;
        // dictData holds only rows that are already decoded, so a miss scans arrID in row order.
        // With arrID {3, 7}, the first Get(7) stops at index 1 and decodes that row; the next
        // Get(7) is answered by the dictionary. An id that is not in the header gives null.
        if (dictData.TryGetValue(v, out ret)) {
            return ret;
        }
        for(int i = 0; i < _rowCount; i++)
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
    public static Cfgscene_trigger[] GetAll() {
        CacheAll();
    	return arrData;
    }
    public static int rowCount {
        get { return _rowCount; }
    }
	public static bool CacheAll()
	{
        // readedRowCount reaches _rowCount only when every slot is filled, so the loop is skipped.
        // The method returns true on every path.
        if (readedRowCount >= _rowCount) {
            return true;
        }
	    for(int i = 0; i < _rowCount; i++)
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
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgscene_trigger[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgscene_trigger>(_rowCount);
        for(int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
    }
    
    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }

    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null) { return; }
        readedRowCount ++;
        baTableData.position = dataPosition;
        Cfgscene_trigger data = new Cfgscene_trigger();
        arrData[rowIndex] = data;
        // Add throws if the id is already there, so the header's ids must be distinct for CacheAll
        // to get through every row.
        dictData.Add(id,data);
        data.m_id = id;
        data.m_size=  baTableData.Read_int_array();
        data.m_trigger_dead=  baTableData.Read_int();
        data.m_type=  baTableData.Read_int();
        data.m_param=  baTableData.Read_int();
        data.m_param2=  baTableData.Read_int();
        data.m_event_=  baTableData.Read_int();
        data.m_trigger_active=  baTableData.Read_int();
        // Once the last row is decoded, the row bytes are no longer needed. Any later ReadRow call
        // stops at the null check at the top.
        if (readedRowCount >= _rowCount) { baTableData = null; }
    }

}
