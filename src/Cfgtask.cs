/// <summary>
/// Stores rows of a table decoded from a binary block, with two lazily read strings and five
/// integer-array columns per row. FillBinary loads the row count, string segment, per-row id and
/// data offset pairs and the data segment into static fields. Rows are decoded one at a time by
/// ReadRow when Get, CacheAll or GetAll first needs them, and each decoded row is kept in both
/// arrData and dictData. The string properties read from the string segment on first access and
/// keep the result.
/// </summary>
public class Cfgtask {
	public const string fileName = "task";

	//Fields

	private static Cfgtask[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtask> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// 任务名
	/// </summary>
	private string m_name;
	/// <summary>
	/// Offset of name in the string segment; -1 stands for an empty name and -2 for a value already
	/// copied into m_name.
	/// </summary>
	private int m_name_ba_pos;
	/// <summary>
	/// 描述
	/// </summary>
	private string m_desc;
	private int m_desc_ba_pos;
	/// <summary>
	/// 任务类型
	/// </summary>
	private int m_type;
	/// <summary>
	/// 目标类型
	/// </summary>
	private int m_aim_type;
	/// <summary>
	/// 目标参数
	/// </summary>
	private int[] m_aim_param;
	/// <summary>
	/// 目标NPC
	/// </summary>
	private int m_receive_npc;
	/// <summary>
	/// 接收对话
	/// </summary>
	private int[] m_receive_talk;
	/// <summary>
	/// 目标NPC
	/// </summary>
	private int m_finish_npc;
	/// <summary>
	/// 完成后对话
	/// 
	/// </summary>
	private int[] m_finish_talk;
	/// <summary>
	/// 完成后过场动画
	/// </summary>
	private int m_finish_cinema;
	/// <summary>
	/// 做任务中对话
	/// </summary>
	private int m_doing_talk;
	/// <summary>
	/// 任务完成前置任务
	/// </summary>
	private int[] m_task_limit;
	/// <summary>
	/// 玩家属性限制
	/// </summary>
	private int m_lv_limit;
	/// <summary>
	/// 完成后接受的任务
	/// </summary>
	private int m_next_id;
	/// <summary>
	/// 任务奖励
	/// </summary>
	private int[] m_reward;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// 任务名
	/// </summary>
	public string name {
		get {
			// First access decodes the text or substitutes the empty string, then sets the
			// position to -2; later calls go straight to returning m_name.
			if (m_name_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_name_ba_pos;
				if (m_name_ba_pos == -1) {///-1表示原始值为空
					m_name = "";
				} else {
					m_name = baStringData.Read_string();
				}
				m_name_ba_pos = -2;
			}
			return m_name;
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
				m_desc_ba_pos = -2;
			}
			return m_desc;
		}
	}

	/// <summary>
	/// 任务类型
	/// </summary>
	public int type {
		get {
			return m_type;
		}
	}

	/// <summary>
	/// 目标类型
	/// </summary>
	public int aim_type {
		get {
			return m_aim_type;
		}
	}

	/// <summary>
	/// 目标参数
	/// </summary>
	public int[] aim_param {
		get {
			return m_aim_param;
		}
	}

	/// <summary>
	/// 目标NPC
	/// </summary>
	public int receive_npc {
		get {
			return m_receive_npc;
		}
	}

	/// <summary>
	/// 接收对话
	/// </summary>
	public int[] receive_talk {
		get {
			return m_receive_talk;
		}
	}

	/// <summary>
	/// 目标NPC
	/// </summary>
	public int finish_npc {
		get {
			return m_finish_npc;
		}
	}

	/// <summary>
	/// 完成后对话
	/// 
	/// </summary>
	public int[] finish_talk {
		get {
			return m_finish_talk;
		}
	}

	/// <summary>
	/// 完成后过场动画
	/// </summary>
	public int finish_cinema {
		get {
			return m_finish_cinema;
		}
	}

	/// <summary>
	/// 做任务中对话
	/// </summary>
	public int doing_talk {
		get {
			return m_doing_talk;
		}
	}

	/// <summary>
	/// 任务完成前置任务
	/// </summary>
	public int[] task_limit {
		get {
			return m_task_limit;
		}
	}

	/// <summary>
	/// 玩家属性限制
	/// </summary>
	public int lv_limit {
		get {
			return m_lv_limit;
		}
	}

	/// <summary>
	/// 完成后接受的任务
	/// </summary>
	public int next_id {
		get {
			return m_next_id;
		}
	}

	/// <summary>
	/// 任务奖励
	/// </summary>
	public int[] reward {
		get {
			return m_reward;
		}
	}

	/// <summary>
	/// Looks up a row by id: the dictionary answers for rows already decoded; otherwise arrID is
	/// searched in file order and the matching row is decoded and returned. An unknown id returns
	/// null.
	/// </summary>
	public static Cfgtask Get(int v) {
	    Cfgtask tmp;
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
    /// Returns the class's own arrData array after every row is decoded, not a copy, so changes to
    /// its slots affect later lookups.
    /// </summary>
    public static Cfgtask[] GetAll() {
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
	
	/// <summary>
	/// Must run before any lookup, since Get, CacheAll and GetAll use the arrays and dictionary
	/// created here; the block is read strictly in sequence.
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
		arrData = new Cfgtask[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtask>(_rowCount);
		
		//读取每行的偏移地址
		for (int i = 0; i < _rowCount; i++) {
			// Each row contributes an id followed by its data offset; keeping them at the same
			// index is what lets ReadRow find a row from its index.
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
		Cfgtask ins = new Cfgtask();
		arrData[rowIndex] = ins;
		// Ids must be unique: Dictionary.Add throws on a second row with the same id.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		// The two string columns hold only offsets here; the text is read later by the name and
		// desc properties.
		ins.m_name_ba_pos = baTableData.Read_int();
		ins.m_desc_ba_pos = baTableData.Read_int();
		ins.m_type = baTableData.Read_int();
		ins.m_aim_type = baTableData.Read_int();
		// Scalars and arrays are read alternately from one cursor, so this sequence must follow
		// the column order of the data exactly; one misplaced read shifts every later column.
		ins.m_aim_param = baTableData.Read_int_array();
		ins.m_receive_npc = baTableData.Read_int();
		ins.m_receive_talk = baTableData.Read_int_array();
		ins.m_finish_npc = baTableData.Read_int();
		ins.m_finish_talk = baTableData.Read_int_array();
		ins.m_finish_cinema = baTableData.Read_int();
		ins.m_doing_talk = baTableData.Read_int();
		ins.m_task_limit = baTableData.Read_int_array();
		ins.m_lv_limit = baTableData.Read_int();
		ins.m_next_id = baTableData.Read_int();
		ins.m_reward = baTableData.Read_int_array();

		// After the last undecoded row, for example the 4th of 4, the data segment is released;
		// the string segment stays for the lazy string properties.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
}
