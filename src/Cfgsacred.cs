/*
 * Decodes the sacred table lazily from binary, like Cfgrole. FillBinary reads the header and
 * per-row index, and Get, GetAll and CacheAll decode missing rows into arrData and dictData. Four
 * text columns (icon, func_desc, role_vfx, role_sfx) hold offsets into the shared string pool, and
 * their getters turn them into strings on first access. GetByRole searches by the role column
 * after decoding all rows.
 */
using System.Collections.Generic;

public class Cfgsacred{
	public const string fileName = "sacred";
	private static Cfgsacred[] arrData;//所有的数据
	private static Dictionary<int, Cfgsacred> dictData;//key id
	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn = false;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	private string m_icon;
	private int m_icon_ba_pos;
	private int m_cost;
	private int m_function;
	private string m_func_desc;
	private int m_func_desc_ba_pos;
	private int m_common_param;
	private int m_hide;
	private int m_equip_type;
	private int m_equip_param;
	private int m_role;
	private int[] m_role_pos;
	private string m_role_vfx;
	private int m_role_vfx_ba_pos;
	private string m_role_sfx;
	private int m_role_sfx_ba_pos;
	private int[] m_consume;

	public int id{get{ return m_id; }}
	/// <summary>
	/// A stored -1 yields an empty string, and -2 means m_icon already holds the decoded text. Any
	/// other value is a byte offset read once from baStringData. The other string getters repeat
	/// this pattern.
	/// </summary>
	public string icon{get{
	if (m_icon_ba_pos != -2){
		baStringData.position = m_icon_ba_pos;
		if (m_icon_ba_pos == -1){
			m_icon = "";
		}else{
			m_icon = baStringData.Read_string();
		}
		m_icon_ba_pos = -2;
	}
	return m_icon; }}
	public int cost{get{ return m_cost; }}
	public int function{get{ return m_function; }}
	public string func_desc{get{
	if (m_func_desc_ba_pos != -2){
		baStringData.position = m_func_desc_ba_pos;
		if (m_func_desc_ba_pos == -1){
			m_func_desc = "";
		}else{
			m_func_desc = baStringData.Read_string();
		}
		m_func_desc_ba_pos = -2;
	}
	return m_func_desc; }}
	public int common_param{get{ return m_common_param; }}
	public int hide{get{ return m_hide; }}
	public int equip_type{get{ return m_equip_type; }}
	public int equip_param{get{ return m_equip_param; }}
	public int role{get{ return m_role; }}
	public int[] role_pos{get{ return m_role_pos; }}
	public string role_vfx{get{
	if (m_role_vfx_ba_pos != -2){
		baStringData.position = m_role_vfx_ba_pos;
		if (m_role_vfx_ba_pos == -1){
			m_role_vfx = "";
		}else{
			m_role_vfx = baStringData.Read_string();
		}
		m_role_vfx_ba_pos = -2;
	}
	return m_role_vfx; }}
	public string role_sfx{get{
	if (m_role_sfx_ba_pos != -2){
		baStringData.position = m_role_sfx_ba_pos;
		if (m_role_sfx_ba_pos == -1){
			m_role_sfx = "";
		}else{
			m_role_sfx = baStringData.Read_string();
		}
		m_role_sfx_ba_pos = -2;
	}
	return m_role_sfx; }}
	public int[] consume{get{ return m_consume; }}

	/// <summary>
	/// Checks the dictionary first, then runs a linear scan of arrID that decodes the first
	/// matching row. Returns null if no row has the id.
	/// </summary>
	public static Cfgsacred Get(int v){
		Cfgsacred ret = null;
		if (dictData.TryGetValue(v, out ret)){
			return ret;
		}
		for (int i = 0; i < _rowCount; i++){
			if (arrID[i] == v){
				if (arrData[i] == null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData[i];
			}
		}
		return null;
	}

	public static Cfgsacred[] GetAll(){
		CacheAll();
		return arrData;
	}

	public static int rowCount { get { return _rowCount; } }

	/// <summary>
	/// Skips all work once readedRowCount reaches the row count; otherwise it decodes each null
	/// slot.
	/// </summary>
	public static bool CacheAll(){
		if (readedRowCount >= _rowCount){
			return true;
		}
		for (int i = 0; i < _rowCount; i++){
			if (arrData[i] == null){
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
	/// Must run before any lookup. It reallocates arrData and dictData and reads the header in
	/// binary layout order.
	/// </summary>
	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();// 区分每行id和第一列数据
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgsacred[_rowCount];
		dictData = new Dictionary<int, Cfgsacred>(_rowCount);
		for (int i = 0; i < _rowCount; i++) {
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}
		baTableData = ba.ReadByteArray();
	}
	private static void ReadRow(int rowIndex){
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	/// <summary>
	/// Reads the columns in stored order starting at dataPosition. role_pos and consume are int
	/// arrays; every other column is a single int, including the string columns, since they hold
	/// pool offsets.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition){
		if (baTableData == null) {
			return;
		}
		readedRowCount++;
		baTableData.position = dataPosition;

		Cfgsacred cfg = new Cfgsacred();
		arrData[rowIndex] = cfg;
		dictData.Add(id, cfg);

		cfg.m_id = id;
		cfg.m_icon_ba_pos = baTableData.Read_int();
		cfg.m_cost = baTableData.Read_int();
		cfg.m_function = baTableData.Read_int();
		cfg.m_func_desc_ba_pos = baTableData.Read_int();
		cfg.m_common_param = baTableData.Read_int();
		cfg.m_hide = baTableData.Read_int();
		cfg.m_equip_type = baTableData.Read_int();
		cfg.m_equip_param = baTableData.Read_int();
		cfg.m_role = baTableData.Read_int();
		cfg.m_role_pos = baTableData.Read_int_array();
		cfg.m_role_vfx_ba_pos = baTableData.Read_int();
		cfg.m_role_sfx_ba_pos = baTableData.Read_int();
		cfg.m_consume = baTableData.Read_int_array();

		// Once all rows are decoded, the row bytes are dropped; the string pool is kept for the
		// getters.
		if (readedRowCount >= _rowCount) {
			baTableData = null;
		}
	}
	/// <summary>
	/// Decodes all rows, then returns the first row in table order whose role equals roleSid, or
	/// null. If two rows share a role value, only the earlier one is reachable here. Each call
	/// scans every row.
	/// </summary>
	public static Cfgsacred GetByRole(int roleSid)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			var t = arrData[i];
			if (t.role == roleSid)
			{
				return t;
			}
		}
		return null;
	}
}
