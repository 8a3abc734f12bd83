/// <summary>
/// Gives access by id and by index to the rows of a binary table with int and int-array columns,
/// and decodes each row only when it is first needed. FillBinary reads the header, an id and offset
/// for each row, and the row bytes; it must run before Get, GetAll or CacheAll. ReadRow seeks to a
/// row's offset, builds the instance and registers it in arrData and dictData. The row bytes are
/// dropped once the last row is decoded.
/// </summary>
public class Cfgshop {
    public const string fileName = "shop";
    private static Cfgshop[] arrData;
    private static System.Collections.Generic.Dictionary<int, Cfgshop> dictData;
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    private int m_group;
    private int m_level_limit;
    private int[] m_item;
    private int m_weight;
    private int m_min_cell;
    private int m_max_cell;
    private int[] m_equip_level;
    public int id{
        get { return m_id; }
    }
    public int group{
        get { return m_group; }
    }
    public int level_limit{
        get { return m_level_limit; }
    }
    public int[] item{
        get { return m_item; }
    }
    public int weight{
        get { return m_weight; }
    }
    public int min_cell{
        get { return m_min_cell; }
    }
    public int max_cell{
        get { return m_max_cell; }
    }
    public int[] equip_level{
        get { return m_equip_level; }
    }
    public static Cfgshop Get(int v) {
        Cfgshop ret;
        // A hit means the row is already decoded. Otherwise the first header index whose id is v
        // is decoded and returned, and null comes back when no index matches.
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
    public static Cfgshop[] GetAll() {
        // The array returned is arrData itself, so writes into it change what later GetAll calls
        // and index lookups see.
        CacheAll();
    	return arrData;
    }
    public static int rowCount {
        get { return _rowCount; }
    }
	public static bool CacheAll()
	{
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
        arrData = new Cfgshop[_rowCount];
        // The capacity is set to the row count because each row adds at most one entry, and a
        // repeated id throws in ReadRow.
        dictData = new System.Collections.Generic.Dictionary<int, Cfgshop>(_rowCount);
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
        // The counter goes up before the row is decoded. When it reaches _rowCount, CacheAll
        // returns early and this method frees the row bytes at its end.
        readedRowCount ++;
        baTableData.position = dataPosition;
        Cfgshop data = new Cfgshop();
        arrData[rowIndex] = data;
        dictData.Add(id,data);
        data.m_id = id;
        data.m_group=  baTableData.Read_int();
        data.m_level_limit=  baTableData.Read_int();
        // The array columns sit between the int columns in one pass, so the read order here has to
        // match the row bytes exactly.
        data.m_item=  baTableData.Read_int_array();
        data.m_weight=  baTableData.Read_int();
        data.m_min_cell=  baTableData.Read_int();
        data.m_max_cell=  baTableData.Read_int();
        data.m_equip_level=  baTableData.Read_int_array();
        if (readedRowCount >= _rowCount) { baTableData = null; }
    }

}
