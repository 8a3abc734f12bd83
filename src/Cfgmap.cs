/// <summary>
/// 地图配置表
/// </summary>
public class Cfgmap
{
	//表名
	public const string fileName = "map";

	//myDatarary表数据
	private static Cfgmap[] arrData;
	//myData字典表数据
	private static System.Collections.Generic.Dictionary<int, Cfgmap> dictData;

	//已经读取过的行数
	private static int readedRowCount = 0;

	/// <summary>
	/// Row count taken from the stream header. It sizes every per-row array created in FillBinary.
	/// </summary>
	private static int _rowCount;

	private static bool hasKeyColumn;

	/// <summary>
	/// Entry i is the id of row i. Get scans this array for ids that are not yet in dictData, and
	/// the first matching slot wins.
	/// </summary>
	private static int[] arrID;
	private static int[] arrRowDataPosition; //该行数据，在表数据字节流的位置
	private static ByteArray baTableData;   //表数据字节流

	/// <summary>
	/// One string stream is shared by every instance. Each string getter sets its position before
	/// reading, so no getter depends on where another one left it.
	/// </summary>
	private static ByteArray baStringData;
	//--------配置字段 [begin] ---------

	private int m_id;
	public int id
	{
		get { return m_id; }
	}

	private string m_name;
	/// <summary>
	/// Holds an offset into baStringData until the first read of name. -1 means empty, and -2 means
	/// the value is already in m_name.
	/// </summary>
	private int m_name_ba_pos = -2;

	public string name
	{
		get
		{
			if (m_name_ba_pos != -2)
			{
				baStringData.position = m_name_ba_pos;
				// A -1 offset yields "" without reading the stream.
				if (m_name_ba_pos == -1)
                {
					m_name = "";
				}
				else
                {
					m_name = baStringData.Read_string();
				}
				// Setting -2 here turns later calls into a plain return of the cached string.
				m_name_ba_pos = -2;
			}
			return m_name; 
		}
	}

	private string m_desc;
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
				m_desc_ba_pos = -2;
			}
			return m_desc; 
		}
	}
		//地图类型
	private int m_type;
	public int type
	{
		get { return m_type; }
	}
		//环境主题
	private int m_theme;
	public int theme
	{
		get { return m_theme; }
	}
		//地图天气
	private int m_weather;
	public int weather
	{
		get { return m_weather; }
	}
		//光影参数
	private int [] m_light;
	/// <summary>
	/// The array held by the row is returned itself, so changes a caller makes to it are seen by
	/// every later caller.
	/// </summary>
	public int [] light
	{
		get { return m_light; }
	}
		//光影特效描述（功能预留）
	private string m_shadow_desc;
	private int m_shadow_desc_ba_pos = -2;

	public string shadow_desc
	{
		get
		{
			if (m_shadow_desc_ba_pos != -2)
			{
				baStringData.position = m_shadow_desc_ba_pos;
				if (m_shadow_desc_ba_pos == -1)
                {
					m_shadow_desc = "";
				}
				else
                {
					m_shadow_desc = baStringData.Read_string();
				}
				m_shadow_desc_ba_pos = -2;
			}
			return m_shadow_desc; 
		}
	}
		//链接地图
	private int [] m_link;
	public int [] link
	{
		get { return m_link; }
	}
		//地图音效
	private string m_music;
	private int m_music_ba_pos = -2;

	public string music
	{
		get
		{
			if (m_music_ba_pos != -2)
			{
				baStringData.position = m_music_ba_pos;
				if (m_music_ba_pos == -1)
                {
					m_music = "";
				}
				else
                {
					m_music = baStringData.Read_string();
				}
				m_music_ba_pos = -2;
			}
			return m_music; 
		}
	}
		//坐骑预制体路径
	private string [] m_player_mount;
	/// <summary>
	/// One string offset per element, with -1 for an empty entry. The array is set to null once
	/// player_mount has been decoded.
	/// </summary>
	private int [] m_player_mount_pos_arr;
	public string [] player_mount
	{
		get 
		{
			// A null m_player_mount is this property's "not decoded" signal, in place of the -2
			// marker the single-string properties use.
			if (m_player_mount == null)
			{
				int arrLen = m_player_mount_pos_arr.Length;
				m_player_mount = new string[arrLen];
				for (int i = 0; i < arrLen; ++i)
				{
					baStringData.position = m_player_mount_pos_arr[i];
					// For example, offsets {40, -1} give a two-element array: the string read at
					// position 40, then "".
					m_player_mount[i] = m_player_mount_pos_arr[i] == -1 ? "" : baStringData.Read_string();
				}
				// After this, m_player_mount is non-null, so the offset array is never consulted
				// again.
				m_player_mount_pos_arr = null;
			}
			return m_player_mount; 
		}
	}
		//场景环境颜色
	private int [] m_skybox_color;
	public int [] skybox_color
	{
		get { return m_skybox_color; }
	}
		//loading贴图路径
	private string m_loading_img;
	private int m_loading_img_ba_pos = -2;

	public string loading_img
	{
		get
		{
			if (m_loading_img_ba_pos != -2)
			{
				baStringData.position = m_loading_img_ba_pos;
				if (m_loading_img_ba_pos == -1)
                {
					m_loading_img = "";
				}
				else
                {
					m_loading_img = baStringData.Read_string();
				}
				m_loading_img_ba_pos = -2;
			}
			return m_loading_img; 
		}
	}
		//绘制层级
	private string m_style;
	private int m_style_ba_pos = -2;

	public string style
	{
		get
		{
			if (m_style_ba_pos != -2)
			{
				baStringData.position = m_style_ba_pos;
				if (m_style_ba_pos == -1)
                {
					m_style = "";
				}
				else
                {
					m_style = baStringData.Read_string();
				}
				m_style_ba_pos = -2;
			}
			return m_style; 
		}
	}
		//背景图相对路径
	private string m_bgidx;
	private int m_bgidx_ba_pos = -2;

	public string bgidx
	{
		get
		{
			if (m_bgidx_ba_pos != -2)
			{
				baStringData.position = m_bgidx_ba_pos;
				if (m_bgidx_ba_pos == -1)
                {
					m_bgidx = "";
				}
				else
                {
					m_bgidx = baStringData.Read_string();
				}
				m_bgidx_ba_pos = -2;
			}
			return m_bgidx; 
		}
	}
		//背景图锚点方式
	private int m_bg_anchor_point;
	public int bg_anchor_point
	{
		get { return m_bg_anchor_point; }
	}
		//配置背景空白补充颜色
	private int [] m_fillcolor;
	public int [] fillcolor
	{
		get { return m_fillcolor; }
	}
		//默认镜头位置偏移修正
	private int [] m_decaultoffset;
	public int [] decaultoffset
	{
		get { return m_decaultoffset; }
	}
		//默认镜头尺寸
	private int m_camerasize;
	public int camerasize
	{
		get { return m_camerasize; }
	}
		//地图滤镜配置
	private string m_shaderparams;
	private int m_shaderparams_ba_pos = -2;

	public string shaderparams
	{
		get
		{
			if (m_shaderparams_ba_pos != -2)
			{
				baStringData.position = m_shaderparams_ba_pos;
				if (m_shaderparams_ba_pos == -1)
                {
					m_shaderparams = "";
				}
				else
                {
					m_shaderparams = baStringData.Read_string();
				}
				m_shaderparams_ba_pos = -2;
			}
			return m_shaderparams; 
		}
	}
		//触发的引导
	private int m_mission;
	public int mission
	{
		get { return m_mission; }
	}
		//引导自设参数
	private int m_mission_param;
	public int mission_param
	{
		get { return m_mission_param; }
	}
		//引导重置目标（点位id替换）
	private int [] m_mission_replace;
	public int [] mission_replace
	{
		get { return m_mission_replace; }
	}
		//场景动画
	private int m_cinema;
	public int cinema
	{
		get { return m_cinema; }
	}
		//官职技能组
	private int [] m_skill_group;
	public int [] skill_group
	{
		get { return m_skill_group; }
	}
		//技能替换
	private int [] m_skill_group_fix;
	public int [] skill_group_fix
	{
		get { return m_skill_group_fix; }
	}
		//官职对应副本等级
	private int [] m_map_level;
	public int [] map_level
	{
		get { return m_map_level; }
	}
		//地图线索描述
	private string m_clue_desc;
	private int m_clue_desc_ba_pos = -2;

	public string clue_desc
	{
		get
		{
			if (m_clue_desc_ba_pos != -2)
			{
				baStringData.position = m_clue_desc_ba_pos;
				if (m_clue_desc_ba_pos == -1)
                {
					m_clue_desc = "";
				}
				else
                {
					m_clue_desc = baStringData.Read_string();
				}
				m_clue_desc_ba_pos = -2;
			}
			return m_clue_desc; 
		}
	}
		//请示道具描述
	private string m_choose_desc;
	private int m_choose_desc_ba_pos = -2;

	public string choose_desc
	{
		get
		{
			if (m_choose_desc_ba_pos != -2)
			{
				baStringData.position = m_choose_desc_ba_pos;
				if (m_choose_desc_ba_pos == -1)
                {
					m_choose_desc = "";
				}
				else
                {
					m_choose_desc = baStringData.Read_string();
				}
				m_choose_desc_ba_pos = -2;
			}
			return m_choose_desc; 
		}
	}
		//地图事件入口
	private int m_enter_event;
	public int enter_event
	{
		get { return m_enter_event; }
	}
		//地图事件池
	private int [] m_events;
	public int [] events
	{
		get { return m_events; }
	}
	//地图探索点列表
	private string m_map_exploring_points;
	private int m_map_exploring_points_ba_pos = -2;

	public string map_exploring_points
	{
		get
		{
			if (m_map_exploring_points_ba_pos != -2)
			{
				baStringData.position = m_map_exploring_points_ba_pos;
				if (m_map_exploring_points_ba_pos == -1)
                {
					m_map_exploring_points = "";
				}
				else
                {
					m_map_exploring_points = baStringData.Read_string();
				}
				m_map_exploring_points_ba_pos = -2;
			}
			return m_map_exploring_points; 
		}
	}


	//--------配置字段 [end] ---------

	/// <summary>
	/// 获取table
	/// </summary>
	/// <param name="v">对应表myData的id的值，也是该记录唯一id</param>
	public static Cfgmap Get(int v)
	{
		Cfgmap ret;
		// Rows that are already built are found here without scanning.
		if (dictData.TryGetValue(v, out ret))
		{
			return ret;
		}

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
	public static Cfgmap[] GetAll()
	{
		// The internal array itself is returned after every row is built, so callers share the
		// table's storage.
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
		// Short-circuits once readedRowCount has reached the row count, which also covers a table
		// with zero rows.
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
		// Until FillBinary runs again, arrData and dictData stay null.
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	//从字节数组加载表内容
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();

		//读取字符串表
		baStringData = ba.ReadByteArray();

		// A stored 1 sets the flag. Any other value clears it.
		hasKeyColumn = ba.Read_int() == 1;

		// Read so the stream advances past this header int. The value is not kept.
		int fieldNameCount = ba.Read_int();
		
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgmap[_rowCount];
		// Pre-sized to the row count. ReadRow adds entries lazily as rows are built.
		dictData = new System.Collections.Generic.Dictionary<int, Cfgmap>(_rowCount);

		// Each row contributes two ints to the header: its id, then its start position in the row
		// data block.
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

		// Fields are read one after another from this position. dataPosition must point at the
		// start of this row's record.
		baTableData.position = dataPosition;

		Cfgmap table = new Cfgmap();
		arrData[rowIndex] = table;

		// Add throws on a repeated id, so duplicate ids in the data make the second row fail to
		// load.
		dictData.Add(id, table);

		//读取类型
		table.m_id = id;
		// The read order below must match the column order in the data. A string column is one int
		// offset, an array column uses Read_int_array, and a plain int uses Read_int. Inserting or
		// moving a read shifts every later field.
		table.m_name_ba_pos = baTableData.Read_int();
		table.m_desc_ba_pos = baTableData.Read_int();
		table.m_type = baTableData.Read_int();
		table.m_theme = baTableData.Read_int();
		table.m_weather = baTableData.Read_int();
		table.m_light = baTableData.Read_int_array();
		table.m_shadow_desc_ba_pos = baTableData.Read_int();
		table.m_link = baTableData.Read_int_array();
		table.m_music_ba_pos = baTableData.Read_int();
		// Only string offsets are stored here. player_mount turns them into text on first access.
		table.m_player_mount_pos_arr = baTableData.Read_int_array();
		table.m_skybox_color = baTableData.Read_int_array();
		table.m_loading_img_ba_pos = baTableData.Read_int();
		table.m_style_ba_pos = baTableData.Read_int();
		table.m_bgidx_ba_pos = baTableData.Read_int();
		table.m_bg_anchor_point = baTableData.Read_int();
		table.m_fillcolor = baTableData.Read_int_array();
		table.m_decaultoffset = baTableData.Read_int_array();
		table.m_camerasize = baTableData.Read_int();
		table.m_shaderparams_ba_pos = baTableData.Read_int();
		table.m_mission = baTableData.Read_int();
		table.m_mission_param = baTableData.Read_int();
		table.m_mission_replace = baTableData.Read_int_array();
		table.m_cinema = baTableData.Read_int();
		table.m_skill_group = baTableData.Read_int_array();
		table.m_skill_group_fix = baTableData.Read_int_array();
		table.m_map_level = baTableData.Read_int_array();
		table.m_clue_desc_ba_pos = baTableData.Read_int();
		table.m_choose_desc_ba_pos = baTableData.Read_int();
		table.m_enter_event = baTableData.Read_int();
		table.m_events = baTableData.Read_int_array();
		// Last column of the record. The next row is found through arrRowDataPosition, not by
		// continuing from here.
		table.m_map_exploring_points_ba_pos = baTableData.Read_int();
		if (readedRowCount >= _rowCount)
        {
			// Once every row is built, the row stream is released. Any later ReadRow call returns
			// without building anything.
			baTableData = null;
		}
	}
}
