/// <summary>
/// Keeps a table of rows read from a binary block and decodes each row when it is first asked for.
/// FillBinary records the row count, the string segment, every row's id and data offset, and the
/// data segment in static state. ReadRow seeks to a row's offset, reads its fifteen columns, and
/// files the instance in arrData by index and in dictData by id. The model and audio strings stay
/// as offsets until their properties are first read.
/// </summary>
public class Cfgtrap {
	public const string fileName = "trap";

	//Fields

	private static Cfgtrap[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtrap> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// 生命
	/// </summary>
	private int m_life_time;
	/// <summary>
	/// 待机状态
	/// </summary>
	private int m_trigger_die;
	/// <summary>
	/// 作用目标
	/// </summary>
	private int m_target;
	/// <summary>
	/// 动作模式
	/// </summary>
	private int m_motion;
	/// <summary>
	/// 动作参数
	/// </summary>
	private int[] m_motion_param;
	/// <summary>
	/// 范围类型
	/// </summary>
	private int m_range_type;
	/// <summary>
	/// 范围大小
	/// </summary>
	private int[] m_range;
	/// <summary>
	/// 陷阱模型
	/// </summary>
	private string m_model;
	/// <summary>
	/// Offset of the model text in the string segment; -1 gives an empty string and -2 signals that
	/// m_model is already filled.
	/// </summary>
	private int m_model_ba_pos;
	/// <summary>
	/// 触发音效
	/// </summary>
	private string m_audio;
	private int m_audio_ba_pos;
	/// <summary>
	/// 音效半径
	/// </summary>
	private int m_audio_radius;
	/// <summary>
	/// 陷阱BUFF
	/// </summary>
	private int m_buff;
	/// <summary>
	/// 延时BUFF
	/// </summary>
	private int m_defer_buff;
	/// <summary>
	/// 持续技能
	/// </summary>
	private int m_skill;
	/// <summary>
	/// 技能时间
	/// </summary>
	private int[] m_skill_time;
	/// <summary>
	/// 是否可落地
	/// </summary>
	private int m_land;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// 生命
	/// </summary>
	public int life_time {
		get {
			return m_life_time;
		}
	}

	/// <summary>
	/// 待机状态
	/// </summary>
	public int trigger_die {
		get {
			return m_trigger_die;
		}
	}

	/// <summary>
	/// 作用目标
	/// </summary>
	public int target {
		get {
			return m_target;
		}
	}

	/// <summary>
	/// 动作模式
	/// </summary>
	public int motion {
		get {
			return m_motion;
		}
	}

	/// <summary>
	/// 动作参数
	/// </summary>
	public int[] motion_param {
		get {
			return m_motion_param;
		}
	}

	/// <summary>
	/// 范围类型
	/// </summary>
	public int range_type {
		get {
			return m_range_type;
		}
	}

	/// <summary>
	/// 范围大小
	/// </summary>
	public int[] range {
		get {
			return m_range;
		}
	}

	/// <summary>
	/// 陷阱模型
	/// </summary>
	public string model {
		get {
			if (m_model_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_model_ba_pos;
				if (m_model_ba_pos == -1) {///-1表示原始值为空
					m_model = "";
				} else {
					m_model = baStringData.Read_string();
				}
				// Marking -2 means the string segment is read at most once for this property.
				m_model_ba_pos = -2;
			}
			return m_model;
		}
	}

	/// <summary>
	/// 触发音效
	/// </summary>
	public string audio {
		get {
			if (m_audio_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_audio_ba_pos;
				if (m_audio_ba_pos == -1) {///-1表示原始值为空
					m_audio = "";
				} else {
					m_audio = baStringData.Read_string();
				}
				m_audio_ba_pos = -2;
			}
			return m_audio;
		}
	}

	/// <summary>
	/// 音效半径
	/// </summary>
	public int audio_radius {
		get {
			return m_audio_radius;
		}
	}

	/// <summary>
	/// 陷阱BUFF
	/// </summary>
	public int buff {
		get {
			return m_buff;
		}
	}

	/// <summary>
	/// 延时BUFF
	/// </summary>
	public int defer_buff {
		get {
			return m_defer_buff;
		}
	}

	/// <summary>
	/// 持续技能
	/// </summary>
	public int skill {
		get {
			return m_skill;
		}
	}

	/// <summary>
	/// 技能时间
	/// </summary>
	public int[] skill_time {
		get {
			return m_skill_time;
		}
	}

	/// <summary>
	/// 是否可落地
	/// </summary>
	public int land {
		get {
			return m_land;
		}
	}

	/// <summary>
	/// Returns the row with id v, decoding it on first request; rows already decoded are served
	/// from dictData. Null when v is not among the ids.
	/// </summary>
	public static Cfgtrap Get(int v) {
	    Cfgtrap tmp;
	    //用dict快速查询已加载的行数据
	    if(dictData.TryGetValue(v, out tmp))
	    {
		    return tmp;
	    }
		
	    // Linear scan over arrID in file order; only the first index holding v is considered.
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
    /// Returns the shared array after CacheAll has filled every slot; the same array object comes
    /// back on each call.
    /// </summary>
    public static Cfgtrap[] GetAll() {
	    CacheAll();
	    return arrData;
    }

    public static int rowCount {
	    get {
		    return _rowCount;
	    }
    }

    /// <summary>
    /// Skips the loop once readedRowCount reaches _rowCount; otherwise only null slots are decoded,
    /// so rows already loaded keep their instances.
    /// </summary>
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
	/// Must be called before any lookup, because it creates the arrays and dictionary that Get,
	/// CacheAll and GetAll use.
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
		arrData = new Cfgtrap[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtrap>(_rowCount);
		
		//读取每行的偏移地址
		for (int i = 0; i < _rowCount; i++) {
			// The id and data offset for row i are read back to back, so both arrays share one
			// index.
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
		// No data segment means nothing is decoded and readedRowCount stays as it was.
		if (baTableData == null) { return; }//如果数据段为空就返回
		readedRowCount++;

		baTableData.position = dataPosition;
		Cfgtrap ins = new Cfgtrap();
		arrData[rowIndex] = ins;
		// Dictionary.Add throws if the id already exists, so ids must be distinct.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		ins.m_life_time = baTableData.Read_int();
		ins.m_trigger_die = baTableData.Read_int();
		ins.m_target = baTableData.Read_int();
		ins.m_motion = baTableData.Read_int();
		// Array columns sit in the same stream as the int columns; this read order must mirror the
		// data layout.
		ins.m_motion_param = baTableData.Read_int_array();
		ins.m_range_type = baTableData.Read_int();
		ins.m_range = baTableData.Read_int_array();
		// Only offsets are stored for model and audio; the properties decode the text later.
		ins.m_model_ba_pos = baTableData.Read_int();
		ins.m_audio_ba_pos = baTableData.Read_int();
		ins.m_audio_radius = baTableData.Read_int();
		ins.m_buff = baTableData.Read_int();
		ins.m_defer_buff = baTableData.Read_int();
		ins.m_skill = baTableData.Read_int();
		ins.m_skill_time = baTableData.Read_int_array();
		ins.m_land = baTableData.Read_int();

		// With _rowCount 4, the fourth decoded row releases the data segment; every slot is filled
		// by then.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
}
