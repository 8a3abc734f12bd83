/// <summary>
/// Holds a table of rows read from a binary block, decoding each row lazily. FillBinary fills the
/// shared static state: row count, string segment, per-row id and offset, and the data segment.
/// ReadRow moves the data cursor to a row's offset, reads its fourteen values, two of them integer
/// arrays, and registers the new instance in arrData and dictData. Get, CacheAll, GetAll and
/// GetByGroupAndLevel all route through ReadRow, and readedRowCount tells CacheAll when nothing is
/// left to decode.
/// </summary>
public class Cfgtalent_skill {
	public const string fileName = "talent_skill";

	//Fields

	private static Cfgtalent_skill[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtalent_skill> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// 描述
	/// </summary>
	private string m_desc;
	/// <summary>
	/// Position of desc in the string segment: -1 means empty text, -2 means m_desc has already
	/// been filled in by the getter.
	/// </summary>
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
	/// 技能
	/// </summary>
	private int m_skill;
	/// <summary>
	/// 空中技能
	/// </summary>
	private int m_air_skill;
	/// <summary>
	/// 蹲下技能
	/// </summary>
	private int m_squat_skill;
	/// <summary>
	/// 重引爆消耗
	/// </summary>
	private int m_re_cost;
	/// <summary>
	/// 最大引爆时间
	/// </summary>
	private int m_re_cd;
	/// <summary>
	/// 重引爆加成
	/// </summary>
	private int[] m_re_rigor;
	/// <summary>
	/// 重引爆自身buff
	/// </summary>
	private int m_re_self_buff;
	/// <summary>
	/// 重引爆怪物buff
	/// </summary>
	private int m_re_aim_buff;
	/// <summary>
	/// 重引爆怪物buff触发几率
	/// </summary>
	private int m_re_aim_buff_odds;
	/// <summary>
	/// 重引爆伤害百分比
	/// </summary>
	private int[] m_re_damage_ratio;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// 描述
	/// </summary>
	public string desc {
		get {
			if (m_desc_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_desc_ba_pos;
				if (m_desc_ba_pos == -1) {///-1表示原始值为空
					m_desc = "";
				} else {
					m_desc = baStringData.Read_string();
				}
				// Marking the position -2 makes this a one-time read; the text stays in m_desc for
				// the life of the instance.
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
	/// 技能
	/// </summary>
	public int skill {
		get {
			return m_skill;
		}
	}

	/// <summary>
	/// 空中技能
	/// </summary>
	public int air_skill {
		get {
			return m_air_skill;
		}
	}

	/// <summary>
	/// 蹲下技能
	/// </summary>
	public int squat_skill {
		get {
			return m_squat_skill;
		}
	}

	/// <summary>
	/// 重引爆消耗
	/// </summary>
	public int re_cost {
		get {
			return m_re_cost;
		}
	}

	/// <summary>
	/// 最大引爆时间
	/// </summary>
	public int re_cd {
		get {
			return m_re_cd;
		}
	}

	/// <summary>
	/// 重引爆加成
	/// </summary>
	public int[] re_rigor {
		get {
			return m_re_rigor;
		}
	}

	/// <summary>
	/// 重引爆自身buff
	/// </summary>
	public int re_self_buff {
		get {
			return m_re_self_buff;
		}
	}

	/// <summary>
	/// 重引爆怪物buff
	/// </summary>
	public int re_aim_buff {
		get {
			return m_re_aim_buff;
		}
	}

	/// <summary>
	/// 重引爆怪物buff触发几率
	/// </summary>
	public int re_aim_buff_odds {
		get {
			return m_re_aim_buff_odds;
		}
	}

	/// <summary>
	/// 重引爆伤害百分比
	/// </summary>
	public int[] re_damage_ratio {
		get {
			return m_re_damage_ratio;
		}
	}

	/// <summary>
	/// Returns the row with id v, or null if no row has that id. A decoded row comes from dictData;
	/// otherwise a linear search of arrID finds the row index and decodes it once.
	/// </summary>
	public static Cfgtalent_skill Get(int v) {
	    Cfgtalent_skill tmp;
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

    public static Cfgtalent_skill[] GetAll() {
	    CacheAll();
	    return arrData;
    }

    public static int rowCount {
	    get {
		    return _rowCount;
	    }
    }

    public static bool CacheAll() {
	    // readedRowCount counts decoded rows, so once it reaches _rowCount every slot is filled
	    // and the loop is skipped; a table of 0 rows returns true at once.
	    if (readedRowCount >= _rowCount) { return true; }
	    for (int i = 0; i < _rowCount; i++) {
		    if (arrData[i] == null) {
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
		    }
	    }
	    return true;
    }

    /// <summary>
    /// Drops the decoded rows and the id lookup; Get and GetAll dereference both, so FillBinary
    /// must run again before the next lookup.
    /// </summary>
    internal static void Clear() {
	    arrData = null;
	    dictData = null;
	    readedRowCount = 0;
    }
	
	/// <summary>
	/// Reads the block in a fixed order: row count, string segment, key flag, id column position,
	/// then one id and one data offset per row, then the data segment. Because each id and offset
	/// are read as a pair, arrID[i] and arrRowDataPosition[i] describe the same row.
	/// </summary>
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
		arrData = new Cfgtalent_skill[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtalent_skill>(_rowCount);
		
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
		// When the segment is absent, readedRowCount is left unchanged and the slot stays null, so
		// Get returns null for that row.
		if (baTableData == null) { return; }//如果数据段为空就返回
		readedRowCount++;

		baTableData.position = dataPosition;
		Cfgtalent_skill ins = new Cfgtalent_skill();
		arrData[rowIndex] = ins;
		// A repeated id makes Dictionary.Add throw, so ids must be unique.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		ins.m_desc_ba_pos = baTableData.Read_int();
		ins.m_group = baTableData.Read_int();
		ins.m_level = baTableData.Read_int();
		ins.m_equip_type = baTableData.Read_int();
		ins.m_skill = baTableData.Read_int();
		ins.m_air_skill = baTableData.Read_int();
		ins.m_squat_skill = baTableData.Read_int();
		ins.m_re_cost = baTableData.Read_int();
		ins.m_re_cd = baTableData.Read_int();
		// Array columns are read from the same stream as the scalar columns, so their place
		// between re_cd and re_self_buff must match the data layout.
		ins.m_re_rigor = baTableData.Read_int_array();
		ins.m_re_self_buff = baTableData.Read_int();
		ins.m_re_aim_buff = baTableData.Read_int();
		ins.m_re_aim_buff_odds = baTableData.Read_int();
		ins.m_re_damage_ratio = baTableData.Read_int_array();

		// For a 5-row table, the fifth ReadRow call sets readedRowCount to 5 and releases the data
		// segment; every slot is filled by then.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
	
	/// <summary>
	/// 根据组名+等级查找天赋配置
	/// </summary>
	public static Cfgtalent_skill GetByGroupAndLevel(int group,int level)
	{
		// Searches after a full load; for group 2 and level 3, the first row in file order with
		// both values is returned, or null when none matches.
		CacheAll();
		for (int i = 0; i < rowCount; i++)
		{
			Cfgtalent_skill ins = arrData[i];
			if (ins.group == group && ins.level == level)
			{
				return ins;
			}
		}

		return null;
	}
}
