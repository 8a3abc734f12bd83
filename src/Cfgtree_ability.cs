/// <summary>
/// 技能树特性表
/// </summary>
class Cfgtree_ability {
	public const string fileName = "tree_ability";

	//Fields

	private static Cfgtree_ability[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtree_ability> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// 特性名称
	/// </summary>
	private string m_func_desc;
	/// <summary>
	/// Offset of the text in the string segment; -1 maps to an empty string, -2 marks m_func_desc
	/// as already read.
	/// </summary>
	private int m_func_desc_ba_pos;
	/// <summary>
	/// 特性图标
	/// </summary>
	private string m_icon;
	private int m_icon_ba_pos;
	/// <summary>
	/// 特征类型（触发、被动）
	/// </summary>
	private int m_type;
	/// <summary>
	/// 特征Buff
	/// </summary>
	private int m_buff_id;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// 特性名称
	/// </summary>
	public string func_desc {
		get {
			if (m_func_desc_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_func_desc_ba_pos;
				if (m_func_desc_ba_pos == -1) {///-1表示原始值为空
					m_func_desc = "";
				} else {
					m_func_desc = baStringData.Read_string();
				}
				// After the first read the -2 marker makes later calls return m_func_desc
				// directly.
				m_func_desc_ba_pos = -2;
			}
			return m_func_desc;
		}
	}

	/// <summary>
	/// 特性图标
	/// </summary>
	public string icon {
		get {
			if (m_icon_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_icon_ba_pos;
				if (m_icon_ba_pos == -1) {///-1表示原始值为空
					m_icon = "";
				} else {
					m_icon = baStringData.Read_string();
				}
				m_icon_ba_pos = -2;
			}
			return m_icon;
		}
	}

	/// <summary>
	/// 特征类型（触发、被动）
	/// </summary>
	public int type {
		get {
			return m_type;
		}
	}

	/// <summary>
	/// 特征Buff
	/// </summary>
	public int buff_id {
		get {
			return m_buff_id;
		}
	}

	/// <summary>
	/// Returns the row with id v, or null when the table has no such id; a row not yet decoded is
	/// decoded here.
	/// </summary>
	public static Cfgtree_ability Get(int v) {
	    Cfgtree_ability tmp = null;
	    //用dict快速查询已加载的行数据
	    if(dictData.TryGetValue(v, out tmp))
	    {
		    return tmp;
	    }
		
	    for (int i = 0; i < _rowCount; i++) {
		    if (arrID[i] == v) {
			    if (arrData[i] == null) {
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			    }
			    return arrData[i];
		    }
	    }
	    return null;
    }

    /// <summary>
    /// Decodes all rows, then returns the internal array, not a copy.
    /// </summary>
    public static Cfgtree_ability[] GetAll() {
	    CacheAll();
	    return arrData;
    }

    public static int rowCount {
	    get {
		    return _rowCount;
	    }
    }

    public static bool CacheAll() {
	    // Returns at once when every row is decoded, for example 7 of 7, or when the table has 0
	    // rows.
	    if (readedRowCount >= _rowCount) { return true; }
	    for (int i = 0; i < _rowCount; i++) {
		    if (arrData[i] == null) {
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
		    }
	    }
	    return true;
    }

    /// <summary>
    /// FillBinary must run again after this before Get, GetAll or CacheAll.
    /// </summary>
    internal static void Clear() {
	    arrData = null;
	    dictData = null;
	    readedRowCount = 0;
    }
	
	internal static void FillBinary(ByteArray ba) {

		//读取行数
		_rowCount = ba.Read_int();
		
		//读取字符串数据
		baStringData = ba.ReadByteArray();
		
		//是否有主键列
		hasKeyColumn = ba.Read_int() == 1;
		
		//读取定义列位置
		int idPos = ba.Read_int();

		//生成数组
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgtree_ability[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtree_ability>(_rowCount);
		
		//读取每行的偏移地址
		for (int i = 0; i < _rowCount; i++) {
			// Reads one id and one data offset per row; the same index links them.
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}

		//读取数据段
		baTableData = ba.ReadByteArray();

	}

	private static void ReadRow(int rowIndex) {
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}

	private static void ReadRow(int id, int rowIndex, int dataPosition) {
		// Without a data segment the call decodes nothing and leaves the slot null.
		if (baTableData == null) { return; }//如果数据段为空就返回
		readedRowCount++;

		baTableData.position = dataPosition;
		Cfgtree_ability ins = new Cfgtree_ability();
		arrData[rowIndex] = ins;
		// A duplicate id makes Dictionary.Add throw.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		// Four columns, read in this exact order from the row's offset: two string offsets, then
		// type and buff id.
		ins.m_func_desc_ba_pos = baTableData.Read_int();
		ins.m_icon_ba_pos = baTableData.Read_int();
		ins.m_type = baTableData.Read_int();
		ins.m_buff_id = baTableData.Read_int();

		// The data segment is released after the last row is decoded; strings are still read from
		// baStringData.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
}
