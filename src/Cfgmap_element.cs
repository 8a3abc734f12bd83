/// <summary>
/// 地图元器件类型配置表
/// </summary>
public class Cfgmap_element
{
	//表名
	public const string fileName = "map_element";

	//myDatarary表数据
	private static Cfgmap_element[] arrData;
	//myData字典表数据
	private static System.Collections.Generic.Dictionary<int, Cfgmap_element> dictData;

	//已经读取过的行数
	private static int readedRowCount = 0;

	/// <summary>
	/// Header row count. It bounds the id scan in Get and the loop in CacheAll.
	/// </summary>
	private static int _rowCount;

	private static bool hasKeyColumn;

	/// <summary>
	/// Entry i is the start of row i's record inside baTableData, as read from the header by
	/// FillBinary.
	/// </summary>
	private static int[] arrID;
	private static int[] arrRowDataPosition; //该行数据，在表数据字节流的位置
	private static ByteArray baTableData;   //表数据字节流

	private static ByteArray baStringData;
	//--------配置字段 [begin] ---------

	private int m_id;
	public int id
	{
		get { return m_id; }
	}
		//元器件类型枚举
	private int m_type;
	public int type
	{
		get { return m_type; }
	}
		//播放相关动画对应的元器件id
	private int [] m_ele_id;
	public int [] ele_id
	{
		get { return m_ele_id; }
	}
		//触发引导项
	private int m_item_check;
	public int item_check
	{
		get { return m_item_check; }
	}
		//显示引导项
	private int m_item_hide;
	public int item_hide
	{
		get { return m_item_hide; }
	}
		//相机相对动画播放时的参数
	private string m_camera_param;
	/// <summary>
	/// -2 means camera_param holds no pending offset. Any other value, set by ReadRow, is decoded
	/// on first access, with -1 giving "".
	/// </summary>
	private int m_camera_param_ba_pos = -2;

	public string camera_param
	{
		get
		{
			if (m_camera_param_ba_pos != -2)
			{
				// The shared string stream is repositioned on each decode, because other instances
				// move it too.
				baStringData.position = m_camera_param_ba_pos;
				if (m_camera_param_ba_pos == -1)
                {
					m_camera_param = "";
				}
				else
                {
					m_camera_param = baStringData.Read_string();
				}
				m_camera_param_ba_pos = -2;
			}
			return m_camera_param; 
		}
	}


	//--------配置字段 [end] ---------

	/// <summary>
	/// 获取table
	/// </summary>
	/// <param name="v">对应表myData的id的值，也是该记录唯一id</param>
	public static Cfgmap_element Get(int v)
	{
		Cfgmap_element ret;
		if (dictData.TryGetValue(v, out ret))
		{
			return ret;
		}

		// Fallback for ids that are not yet cached. It builds the row on demand, or returns null
		// when no row has the id.
		for (int i = 0; i < _rowCount; i++)
		{
			if(arrID[i] == v)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取表数据数组
	/// </summary>
	public static Cfgmap_element[] GetAll()
	{
		// Forces every row to be built, then hands back the internal array rather than a copy.
		CacheAll();
		return arrData;
	}

	//数据行数
	public static int rowCount
	{
		get { return _rowCount; }
	}

	/// <summary>
	/// 缓存所有表数据（用于全局遍历和管理的业务）
	/// </summary>
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount) return true;

		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
		}

		return true;
	}

	/// <summary>
	/// 释放内存
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	//从字节数组加载表内容
	internal static void FillBinary(ByteArray ba)
	{
		// Header fields are read in a fixed order, and that order must match the writer.
		_rowCount = ba.Read_int();

		//读取字符串表
		baStringData = ba.ReadByteArray();

		hasKeyColumn = ba.Read_int() == 1;

		int fieldNameCount = ba.Read_int();
		
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgmap_element[_rowCount];
		dictData = new System.Collections.Generic.Dictionary<int, Cfgmap_element>(_rowCount);

		for (int i = 0; i < _rowCount; ++i)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}

		//读取数据表
		baTableData = ba.ReadByteArray();
		return;

	}

	/// <summary>
	/// 按行读取
	/// </summary>
	private static void ReadRow(int rowIndex)
    {
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}

	/// <summary>
	/// 按行读取
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		// After the final row is built, the stream is gone and further calls do nothing.
		if (baTableData == null) return;

		readedRowCount++;

		baTableData.position = dataPosition;

		Cfgmap_element table = new Cfgmap_element();
		arrData[rowIndex] = table;

		// Registering here lets later Get calls for this id skip the linear scan. A repeated id
		// makes Add throw.
		dictData.Add(id, table);

		//读取类型
		table.m_id = id;
		// Columns are read in stored order: type, ele_id, item_check, item_hide, then the
		// camera_param offset. Reordering these reads misassigns every field after the change.
		table.m_type = baTableData.Read_int();
		table.m_ele_id = baTableData.Read_int_array();
		table.m_item_check = baTableData.Read_int();
		table.m_item_hide = baTableData.Read_int();
		table.m_camera_param_ba_pos = baTableData.Read_int();
		// When readedRowCount reaches the row count (for example, the 5th read of a 5-row table),
		// the row data is released.
		if (readedRowCount >= _rowCount)
        {
			baTableData = null;
		}
	}
}
