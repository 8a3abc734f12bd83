/// <summary>
/// Decodes one table of rows from a binary block and builds each row object only when it is first
/// needed. FillBinary stores the row count, the string segment, an id and data offset for every
/// row, and the data segment in static fields shared by the whole table. Get, CacheAll and GetAll
/// call ReadRow to decode a row at its offset and record it in both the index-ordered array and the
/// id dictionary. FillBinary must run before any lookup, and GetByGroupAndLevel loads every row
/// before searching by group and level.
/// </summary>
public class Cfgtalent_equip {
	public const string fileName = "talent_equip";

	//Fields

	private static Cfgtalent_equip[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtalent_equip> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// desc
	/// </summary>
	private string m_desc;
	private int m_desc_ba_pos;
	/// <summary>
	/// 组
	/// </summary>
	private int m_group;
	/// <summary>
	/// 等级
	/// </summary>
	private int m_level;
	/// <summary>
	/// 装备类型
	/// 1：伊丽莎白
	/// 3：希尔德
	/// </summary>
	private int m_equip_type;
	/// <summary>
	/// 伤害系数
	/// </summary>
	private int m_damage_ratio;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// desc
	/// </summary>
	public string desc {
		get {
			// Values other than -2 are still pending: -1 yields an empty string, any other value
			// is an offset into the string segment, and the field is then set to -2 so later calls
			// return the stored text.
			if (m_desc_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_desc_ba_pos;
				if (m_desc_ba_pos == -1) {///-1表示原始值为空
					m_desc = "";
				} else {
					m_desc = baStringData.Read_string();
				}
				m_desc_ba_pos = -2;
			}
			return m_desc;
		}
	}

	/// <summary>
	/// 组
	/// </summary>
	public int group {
		get {
			return m_group;
		}
	}

	/// <summary>
	/// 等级
	/// </summary>
	public int level {
		get {
			return m_level;
		}
	}

	/// <summary>
	/// 装备类型
	/// 1：伊丽莎白
	/// 3：希尔德
	/// </summary>
	public int equip_type {
		get {
			return m_equip_type;
		}
	}

	/// <summary>
	/// 伤害系数
	/// </summary>
	public int damage_ratio {
		get {
			return m_damage_ratio;
		}
	}

	public static Cfgtalent_equip Get(int v) {
	    Cfgtalent_equip tmp;
	    //用dict快速查询已加载的行数据
	    if(dictData.TryGetValue(v, out tmp))
	    {
		    return tmp;
	    }
		
	    // On a dictionary miss the ids are scanned in file order and the first match is decoded;
	    // an id not in the table returns null.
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

    public static Cfgtalent_equip[] GetAll() {
	    CacheAll();
	    return arrData;
    }

    public static int rowCount {
	    get {
		    return _rowCount;
	    }
    }

    public static bool CacheAll() {
	    if (readedRowCount >= _rowCount) { return true; }
	    for (int i = 0; i < _rowCount; i++) {
		    if (arrData[i] == null) {
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
		    }
	    }
	    return true;
    }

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
		arrData = new Cfgtalent_equip[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtalent_equip>(_rowCount);
		
		//读取每行的偏移地址
		for (int i = 0; i < _rowCount; i++) {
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
		if (baTableData == null) { return; }//如果数据段为空就返回
		readedRowCount++;

		baTableData.position = dataPosition;
		Cfgtalent_equip ins = new Cfgtalent_equip();
		arrData[rowIndex] = ins;
		// Dictionary.Add throws on a repeated key, so every id in the table must be unique.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		// Columns are read one after another from dataPosition, so this order must match the
		// column order in the data segment.
		ins.m_desc_ba_pos = baTableData.Read_int();
		ins.m_group = baTableData.Read_int();
		ins.m_level = baTableData.Read_int();
		ins.m_equip_type = baTableData.Read_int();
		ins.m_damage_ratio = baTableData.Read_int();

		// With _rowCount 3, the third decoded row brings readedRowCount to 3 and the data segment
		// is dropped; baStringData is kept, so string properties still work.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
	
	/// <summary>
	/// 根据组名+等级查找天赋配置
	/// </summary>
	public static Cfgtalent_equip GetByGroupAndLevel(int group,int level)
	{
		// Loading every row first means no slot of arrData is unloaded during the scan; the first
		// row in file order matching both values is returned.
		CacheAll();
		for (int i = 0; i < rowCount; i++)
		{
			Cfgtalent_equip ins = arrData[i];
			if (ins.group == group && ins.level == level)
			{
				return ins;
			}
		}

		return null;
	}
}
