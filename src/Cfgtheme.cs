/// <summary>
/// 这张表配置游戏里所有的主题（第一层）
/// </summary>
public class Cfgtheme {
	public const string fileName = "theme";

	//Fields

	private static Cfgtheme[] arrData;
	private static System.Collections.Generic.Dictionary <int, Cfgtheme> dictData;

	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn;

	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	/// <summary>
	/// 主题名称
	/// </summary>
	private string m_name;
	/// <summary>
	/// Offset of name in the string segment: -1 means the text is empty, -2 means m_name already
	/// holds it.
	/// </summary>
	private int m_name_ba_pos;
	/// <summary>
	/// 主题图标
	/// </summary>
	private string m_img;
	private int m_img_ba_pos;
	/// <summary>
	/// 1个死法
	/// </summary>
	private int[] m_death1;
	/// <summary>
	/// 2个死法
	/// </summary>
	private int[] m_death2;
	/// <summary>
	/// 3个死法
	/// </summary>
	private int[] m_death3;
	/// <summary>
	/// 4个死法
	/// </summary>
	private int[] m_death4;
	/// <summary>
	/// 5个死法    
		
	/// </summary>
	private int[] m_death5;
	/// <summary>
	/// 6个死法   
		
		
	/// </summary>
	private int[] m_death6;
	/// <summary>
	/// 7个死法   
		
		
		
	/// </summary>
	private int[] m_death7;
	/// <summary>
	/// 8个死法   
		
		
		
		
	/// </summary>
	private int[] m_death8;
	/// <summary>
	/// 波数顺序
	/// </summary>
	private string m_deathsequence;
	/// <summary>
	/// Same scheme for the wave order text: an offset while pending, -1 for empty, -2 once read.
	/// </summary>
	private int m_deathsequence_ba_pos;
	/// <summary>
	/// Boss预警
	/// </summary>
	private string m_bossname;
	private int m_bossname_ba_pos;
	/// <summary>
	/// 最后一个主题设置不显示和查看主题按钮
	/// </summary>
	private int m_display_or_not;

	public int id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// 主题名称
	/// </summary>
	public string name {
		get {
			// Each string property decodes on first access only; the shared string buffer's
			// position is moved to this row's offset before the read.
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
	/// 主题图标
	/// </summary>
	public string img {
		get {
			if (m_img_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_img_ba_pos;
				if (m_img_ba_pos == -1) {///-1表示原始值为空
					m_img = "";
				} else {
					m_img = baStringData.Read_string();
				}
				m_img_ba_pos = -2;
			}
			return m_img;
		}
	}

	/// <summary>
	/// 1个死法
	/// </summary>
	public int[] death1 {
		get {
			return m_death1;
		}
	}

	/// <summary>
	/// 2个死法
	/// </summary>
	public int[] death2 {
		get {
			return m_death2;
		}
	}

	/// <summary>
	/// 3个死法
	/// </summary>
	public int[] death3 {
		get {
			return m_death3;
		}
	}

	/// <summary>
	/// 4个死法
	/// </summary>
	public int[] death4 {
		get {
			return m_death4;
		}
	}

	/// <summary>
	/// 5个死法    
		
	/// </summary>
	public int[] death5 {
		get {
			return m_death5;
		}
	}

	/// <summary>
	/// 6个死法   
		
		
	/// </summary>
	public int[] death6 {
		get {
			return m_death6;
		}
	}

	/// <summary>
	/// 7个死法   
		
		
		
	/// </summary>
	public int[] death7 {
		get {
			return m_death7;
		}
	}

	/// <summary>
	/// 8个死法   
		
		
		
		
	/// </summary>
	public int[] death8 {
		get {
			return m_death8;
		}
	}

	/// <summary>
	/// 波数顺序
	/// </summary>
	public string deathsequence {
		get {
			if (m_deathsequence_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_deathsequence_ba_pos;
				if (m_deathsequence_ba_pos == -1) {///-1表示原始值为空
					m_deathsequence = "";
				} else {
					m_deathsequence = baStringData.Read_string();
				}
				// Once set to -2, the branch above is skipped and the stored text is returned as
				// is.
				m_deathsequence_ba_pos = -2;
			}
			return m_deathsequence;
		}
	}

	/// <summary>
	/// Boss预警
	/// </summary>
	public string bossname {
		get {
			if (m_bossname_ba_pos != -2) { //-2表示未读取过
				baStringData.position = m_bossname_ba_pos;
				if (m_bossname_ba_pos == -1) {///-1表示原始值为空
					m_bossname = "";
				} else {
					m_bossname = baStringData.Read_string();
				}
				m_bossname_ba_pos = -2;
			}
			return m_bossname;
		}
	}

	/// <summary>
	/// 最后一个主题设置不显示和查看主题按钮
	/// </summary>
	public int display_or_not {
		get {
			return m_display_or_not;
		}
	}

	/// <summary>
	/// Returns the row whose id is v. Rows already decoded come from dictData; otherwise the first
	/// index in arrID holding v is decoded on demand. Null when no row has that id.
	/// </summary>
	public static Cfgtheme Get(int v) {
	    Cfgtheme tmp;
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
    /// Forces every row to be decoded, then hands back the internal array itself.
    /// </summary>
    public static Cfgtheme[] GetAll() {
	    CacheAll();
	    return arrData;
    }

    public static int rowCount {
	    get {
		    return _rowCount;
	    }
    }

    /// <summary>
    /// Decodes any row whose slot is still null; the early return avoids the scan once
    /// readedRowCount has reached the row count. Both paths return true.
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

    /// <summary>
    /// After this, dictData and arrData are null, so FillBinary has to run again before Get, GetAll
    /// or CacheAll.
    /// </summary>
    internal static void Clear() {
	    arrData = null;
	    dictData = null;
	    readedRowCount = 0;
    }
	
	/// <summary>
	/// Layout of the block, in read order: row count, string segment, key flag, id column position,
	/// one id and data offset pair per row, and the data segment.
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
		arrData = new Cfgtheme[_rowCount];
		dictData = new System.Collections.Generic.Dictionary <int, Cfgtheme>(_rowCount);
		
		//读取每行的偏移地址
		for (int i = 0; i < _rowCount; i++) {
			// For a table of 2 rows this loop reads four ints: id0, offset0, id1, offset1.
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
		// Without a data segment no row is decoded and the count is not advanced.
		if (baTableData == null) { return; }//如果数据段为空就返回
		readedRowCount++;

		baTableData.position = dataPosition;
		Cfgtheme ins = new Cfgtheme();
		arrData[rowIndex] = ins;
		// The row is stored under both its index and its id; a repeated id makes Dictionary.Add
		// throw.
		dictData.Add(id, ins);
		

		ins.m_id = id;
		ins.m_name_ba_pos = baTableData.Read_int();
		ins.m_img_ba_pos = baTableData.Read_int();
		// The eight death columns are arrays read in sequence; their order here must match the
		// data layout, or every later column is misread.
		ins.m_death1 = baTableData.Read_int_array();
		ins.m_death2 = baTableData.Read_int_array();
		ins.m_death3 = baTableData.Read_int_array();
		ins.m_death4 = baTableData.Read_int_array();
		ins.m_death5 = baTableData.Read_int_array();
		ins.m_death6 = baTableData.Read_int_array();
		ins.m_death7 = baTableData.Read_int_array();
		ins.m_death8 = baTableData.Read_int_array();
		// Offsets for the last two string columns; the text itself is read by deathsequence and
		// bossname.
		ins.m_deathsequence_ba_pos = baTableData.Read_int();
		ins.m_bossname_ba_pos = baTableData.Read_int();
		ins.m_display_or_not = baTableData.Read_int();

		// Releases the data segment after the last row, for example the 6th decode in a 6-row
		// table; string lookups keep working through baStringData.
		if (readedRowCount >= _rowCount) {baTableData = null;}//数据全部读取后释放数据段 
	}
}
