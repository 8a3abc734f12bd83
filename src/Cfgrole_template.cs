/*
 * Decodes the role_template table from binary with the same lazy scheme as Cfgrole. FillBinary
 * loads the header and the id and offset index, Get and CacheAll decode rows into arrData and
 * dictData on demand, and the packed row bytes are released after the last row. Rows here have
 * only int and int-array columns, so baStringData is loaded but never read by this class.
 * GetByTypeAndLevel adds a search on two columns that first forces every row to decode.
 */
using System.Collections.Generic;

public class Cfgrole_template{
	public const string fileName = "role_template";
	private static Cfgrole_template[] arrData;//所有的数据
	private static Dictionary<int, Cfgrole_template> dictData;//key id
	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn = false;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	private int m_type;
	private int m_level;
	private int m_exp;
	private int m_att_max_hp;
	private int m_att_atk;
	private int m_att_def;
	private int m_att_matk;
	private int m_att_mdef;
	private int m_att_crit_damage;
	private int m_att_crit;
	private int m_att_nimble;
	private int m_att_lucky;
	private int m_att_reduce_damage;
	private int m_att_atk_speed;
	private int m_att_hp_recover;
	private int m_att_bloodsucking;
	private int m_att_ice;
	private int m_att_fire;
	private int m_att_poison;
	private int m_att_thunder;
	private int m_att_light;
	private int m_att_dark;
	private int[] m_att_other;

	public int id{get{ return m_id; }}
	public int type{get{ return m_type; }}
	public int level{get{ return m_level; }}
	public int exp{get{ return m_exp; }}
	public int att_max_hp{get{ return m_att_max_hp; }}
	public int att_atk{get{ return m_att_atk; }}
	public int att_def{get{ return m_att_def; }}
	public int att_matk{get{ return m_att_matk; }}
	public int att_mdef{get{ return m_att_mdef; }}
	public int att_crit_damage{get{ return m_att_crit_damage; }}
	public int att_crit{get{ return m_att_crit; }}
	public int att_nimble{get{ return m_att_nimble; }}
	public int att_lucky{get{ return m_att_lucky; }}
	public int att_reduce_damage{get{ return m_att_reduce_damage; }}
	public int att_atk_speed{get{ return m_att_atk_speed; }}
	public int att_hp_recover{get{ return m_att_hp_recover; }}
	public int att_bloodsucking{get{ return m_att_bloodsucking; }}
	public int att_ice{get{ return m_att_ice; }}
	public int att_fire{get{ return m_att_fire; }}
	public int att_poison{get{ return m_att_poison; }}
	public int att_thunder{get{ return m_att_thunder; }}
	public int att_light{get{ return m_att_light; }}
	public int att_dark{get{ return m_att_dark; }}
	public int[] att_other{get{ return m_att_other; }}

	/// <summary>
	/// The dictionary answers for decoded rows. Otherwise a linear scan over arrID finds the first
	/// matching id and decodes that row. Returns null when the id is not in the table.
	/// </summary>
	public static Cfgrole_template Get(int v){
		Cfgrole_template ret = null;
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

	public static Cfgrole_template[] GetAll(){
		CacheAll();
		return arrData;
	}

	public static int rowCount { get { return _rowCount; } }

	/// <summary>
	/// Returns true in every path. It decodes only null slots, so instances handed out earlier
	/// remain the same objects.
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

	/// <summary>
	/// Resets only the decoded state. dictData is null afterwards, so FillBinary must run again
	/// before Get.
	/// </summary>
	internal static void Clear() {
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	/// <summary>
	/// The header order must match the binary layout: count, string pool, key-column flag, a
	/// skipped int, the id and offset pairs, then the row bytes.
	/// </summary>
	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();// 区分每行id和第一列数据
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgrole_template[_rowCount];
		dictData = new Dictionary<int, Cfgrole_template>(_rowCount);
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
	/// Reads type, level, exp, the stat columns and the trailing int array in the exact order
	/// stored at dataPosition. Reordering these lines misreads every later column.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition){
		if (baTableData == null) {
			return;
		}
		readedRowCount++;
		baTableData.position = dataPosition;

		Cfgrole_template cfg = new Cfgrole_template();
		arrData[rowIndex] = cfg;
		// Add throws if the id was already decoded from another row, so table ids must be unique.
		dictData.Add(id, cfg);

		cfg.m_id = id;
		cfg.m_type = baTableData.Read_int();
		cfg.m_level = baTableData.Read_int();
		cfg.m_exp = baTableData.Read_int();
		cfg.m_att_max_hp = baTableData.Read_int();
		cfg.m_att_atk = baTableData.Read_int();
		cfg.m_att_def = baTableData.Read_int();
		cfg.m_att_matk = baTableData.Read_int();
		cfg.m_att_mdef = baTableData.Read_int();
		cfg.m_att_crit_damage = baTableData.Read_int();
		cfg.m_att_crit = baTableData.Read_int();
		cfg.m_att_nimble = baTableData.Read_int();
		cfg.m_att_lucky = baTableData.Read_int();
		cfg.m_att_reduce_damage = baTableData.Read_int();
		cfg.m_att_atk_speed = baTableData.Read_int();
		cfg.m_att_hp_recover = baTableData.Read_int();
		cfg.m_att_bloodsucking = baTableData.Read_int();
		cfg.m_att_ice = baTableData.Read_int();
		cfg.m_att_fire = baTableData.Read_int();
		cfg.m_att_poison = baTableData.Read_int();
		cfg.m_att_thunder = baTableData.Read_int();
		cfg.m_att_light = baTableData.Read_int();
		cfg.m_att_dark = baTableData.Read_int();
		cfg.m_att_other = baTableData.Read_int_array();

		if (readedRowCount >= _rowCount) {
			baTableData = null;
		}
	}
	/// <summary>
	/// Forces all rows to decode, then returns the first row in table order whose type and level
	/// both match, or null. Example: with rows (type 1, level 1), (type 1, level 2) and (type 2,
	/// level 1), the call (1, 2) returns the second row and (3, 1) returns null. Each call scans
	/// linearly over rowCount.
	/// </summary>
	public static Cfgrole_template GetByTypeAndLevel(int type, int level)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			var t = arrData[i];
			if (t.type == type && t.level == level)
			{
				return t;
			}
		}
		return null;
	}
}
