/// <summary>
/// 加载小贴士配置
/// </summary>
public class Cfgloading_tips
{
	//表名
	public const string fileName = "loading_tips";

	//myDatarary表数据
	private static Cfgloading_tips[] arrData;
	//myData字典表数据
	private static System.Collections.Generic.Dictionary<int, Cfgloading_tips> dictData;

	//已经读取过的行数
	private static int readedRowCount = 0;

	/// <summary>
	/// Set by FillBinary from the first int of the stream. Get, CacheAll and ReadRow all bound
	/// their loops by it.
	/// </summary>
	private static int _rowCount;

	private static bool hasKeyColumn;

	/// <summary>
	/// arrID and arrRowDataPosition are parallel arrays: slot i holds the id of row i and where
	/// that row starts in baTableData. arrData[i] is filled from that pair.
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

	private string m_desc;
	/// <summary>
	/// -2 means there is nothing left to decode. ReadRow overwrites it with an offset into
	/// baStringData, where -1 stands for an empty string.
	/// </summary>
	private int m_desc_ba_pos = -2;

	public string desc
	{
		get
		{
			if (m_desc_ba_pos != -2)
			{
				baStringData.position = m_desc_ba_pos;
				if (m_desc_ba_pos == -1)
                {
					m_desc = "";
				}
				else
                {
					m_desc = baStringData.Read_string();
				}
				// Resetting the marker makes later calls return the cached m_desc without reading
				// again.
				m_desc_ba_pos = -2;
			}
			return m_desc; 
		}
	}


	//--------配置字段 [end] ---------

	/// <summary>
	/// 获取table
	/// </summary>
	/// <param name="v">对应表myData的id的值，也是该记录唯一id</param>
	public static Cfgloading_tips Get(int v)
	{
		Cfgloading_tips ret;
		if (dictData.TryGetValue(v, out ret))
		{
			return ret;
		}

		// A dictionary miss falls through to this scan, which is how unread rows get built on
		// demand. If no row has the id, the method returns null.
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
	public static Cfgloading_tips[] GetAll()
	{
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
		// With all rows read, or with zero rows, this returns at once. The result is always true.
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
		// FillBinary leaves readedRowCount alone, so this reset is what lets a reload count rows
		// from zero.
		readedRowCount = 0;
	}

	//从字节数组加载表内容
	internal static void FillBinary(ByteArray ba)
	{
		// The reads must follow the stream layout in order: row count, string block, key-column
		// flag, field-name count, one id/offset pair per row, then the row data block.
		_rowCount = ba.Read_int();

		//读取字符串表
		baStringData = ba.ReadByteArray();

		hasKeyColumn = ba.Read_int() == 1;

		int fieldNameCount = ba.Read_int();
		
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgloading_tips[_rowCount];
		dictData = new System.Collections.Generic.Dictionary<int, Cfgloading_tips>(_rowCount);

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
		if (baTableData == null) return;

		readedRowCount++;

		baTableData.position = dataPosition;

		Cfgloading_tips table = new Cfgloading_tips();
		arrData[rowIndex] = table;

		// Dictionary.Add throws if this id is already present, so ids must be unique across rows.
		dictData.Add(id, table);

		//读取类型
		table.m_id = id;
		table.m_desc_ba_pos = baTableData.Read_int();
		// With 3 rows, the third call brings readedRowCount to 3 and the row stream is dropped.
		// After that, ReadRow returns early and CacheAll exits at its first check.
		if (readedRowCount >= _rowCount)
        {
			baTableData = null;
		}
	}
}
