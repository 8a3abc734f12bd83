/*
 * Holds one row of the role table per Cfgrole instance and decodes rows on demand from a binary
 * blob. FillBinary must run first. It reads the row count, a string pool and a per-row index of id
 * and byte offset, then keeps the packed row bytes. Get, GetAll and CacheAll call ReadRow only for
 * rows not yet decoded, and ReadRow stores each new row both in its array slot and in the id
 * dictionary. String columns keep only an offset into the shared pool until their getter first
 * runs. Once every row is decoded, the packed row bytes are released.
 */
using System.Collections.Generic;

/// <summary>
/// Each instance is one decoded row. Its fields are set only inside ReadRow and are exposed through
/// read-only properties.
/// </summary>
public class Cfgrole{
	public const string fileName = "role";
	/// <summary>
	/// Parallel to arrID by row index. A null slot means that row has not been decoded yet.
	/// </summary>
	private static Cfgrole[] arrData;//所有的数据
	/// <summary>
	/// Filled only as rows are decoded, so a miss here does not mean the id is absent from the
	/// table.
	/// </summary>
	private static Dictionary<int, Cfgrole> dictData;//key id
	/// <summary>
	/// Counts decoded rows. Reaching _rowCount lets CacheAll return at once and makes ReadRow
	/// release baTableData.
	/// </summary>
	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn = false;
	/// <summary>
	/// arrID[i] and arrRowDataPosition[i] describe the same row: its id and its starting byte
	/// offset inside baTableData.
	/// </summary>
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	/// <summary>
	/// Packed row bytes. Set to null after the last row is decoded; after that, ReadRow returns
	/// without doing anything.
	/// </summary>
	private static ByteArray baTableData;
	/// <summary>
	/// String pool shared by every instance. Each string getter sets its position before reading,
	/// so the position carries no meaning between calls.
	/// </summary>
	private static ByteArray baStringData;

	private int m_id;
	private string m_name;
	/// <summary>
	/// Each string column is stored as an int: -1 means an empty string, -2 means the text is
	/// already decoded into the paired string field, and any other value is an offset into
	/// baStringData.
	/// </summary>
	private int m_name_ba_pos;
	private string m_desc;
	private int m_desc_ba_pos;
	private string m_res;
	private int m_res_ba_pos;
	private int m_type;
	private int m_state;
	private int[] m_show_task;
	private int[] m_show_event;
	private int m_dead_to_npc;
	private string m_mount;
	private int m_mount_ba_pos;
	private int m_talk;
	private int m_face;
	private int m_face_talk;
	private int m_interact;
	private int[] m_ghost;
	private int m_rigor;
	private int m_drop;
	private int m_gold;
	private int m_soul;
	private int m_ai;
	private int m_behavior;
	private int m_dead_cinema;
	private int m_dead_summon;
	private int m_awake_summon;
	private int[] m_shader;
	private int[] m_bloom;
	private int m_outline;
	private int m_shadow;
	private int m_aura;
	private int[] m_skill;
	private int[] m_air_skill;
	private int[] m_squat_skill;
	private int m_passive_skill;
	private int m_gravity;
	private int m_move_speed;
	private int m_jump_speed;
	private int m_jump_keep;
	private string m_head;
	private int m_head_ba_pos;
	private int m_hurt_back;
	private string m_hurt_audio;
	private int m_hurt_audio_ba_pos;
	private string m_hurt_vfx;
	private int m_hurt_vfx_ba_pos;
	private int m_shield_type;
	private int m_shield_damage;
	private int m_scale;
	private int m_att_max_hp_factor;
	private int m_att_atk_factor;
	private int m_att_def_factor;
	private int m_att_matk_factor;
	private int m_att_mdef_factor;
	private int m_att_crit_damage_factor;
	private int m_att_crit_factor;
	private int m_att_nimble_factor;
	private int m_att_lucky_factor;
	private int m_att_reduce_damage_factor;
	private int m_att_atk_speed_factor;
	private int m_att_hp_recover_factor;
	private int m_att_bloodsucking_factor;
	private int m_att_ice_factor;
	private int m_att_fire_factor;
	private int m_att_poison_factor;
	private int m_att_thunder_factor;
	private int m_att_light_factor;
	private int m_att_dark_factor;
	private int[] m_att_other_factor;

	public int id{get{ return m_id; }}
	/// <summary>
	/// Decodes on first access. For example, with m_name_ba_pos = 40 the pool is read from byte 40,
	/// the text is cached in m_name, and the offset becomes -2 so later calls return the cached
	/// string without touching the pool. The other string getters below repeat this pattern.
	/// </summary>
	public string name{get{
	if (m_name_ba_pos != -2){
		baStringData.position = m_name_ba_pos;
		if (m_name_ba_pos == -1){
			m_name = "";
		}else{
			m_name = baStringData.Read_string();
		}
		m_name_ba_pos = -2;
	}
	return m_name; }}
	public string desc{get{
	if (m_desc_ba_pos != -2){
		baStringData.position = m_desc_ba_pos;
		if (m_desc_ba_pos == -1){
			m_desc = "";
		}else{
			m_desc = baStringData.Read_string();
		}
		m_desc_ba_pos = -2;
	}
	return m_desc; }}
	public string res{get{
	if (m_res_ba_pos != -2){
		baStringData.position = m_res_ba_pos;
		if (m_res_ba_pos == -1){
			m_res = "";
		}else{
			m_res = baStringData.Read_string();
		}
		m_res_ba_pos = -2;
	}
	return m_res; }}
	public int type{get{ return m_type; }}
	public int state{get{ return m_state; }}
	/// <summary>
	/// Array columns return the stored array reference, so a caller that changes its elements
	/// changes the shared row.
	/// </summary>
	public int[] show_task{get{ return m_show_task; }}
	public int[] show_event{get{ return m_show_event; }}
	public int dead_to_npc{get{ return m_dead_to_npc; }}
	public string mount{get{
	if (m_mount_ba_pos != -2){
		baStringData.position = m_mount_ba_pos;
		if (m_mount_ba_pos == -1){
			m_mount = "";
		}else{
			m_mount = baStringData.Read_string();
		}
		m_mount_ba_pos = -2;
	}
	return m_mount; }}
	public int talk{get{ return m_talk; }}
	public int face{get{ return m_face; }}
	public int face_talk{get{ return m_face_talk; }}
	public int interact{get{ return m_interact; }}
	public int[] ghost{get{ return m_ghost; }}
	public int rigor{get{ return m_rigor; }}
	public int drop{get{ return m_drop; }}
	public int gold{get{ return m_gold; }}
	public int soul{get{ return m_soul; }}
	public int ai{get{ return m_ai; }}
	public int behavior{get{ return m_behavior; }}
	public int dead_cinema{get{ return m_dead_cinema; }}
	public int dead_summon{get{ return m_dead_summon; }}
	public int awake_summon{get{ return m_awake_summon; }}
	public int[] shader{get{ return m_shader; }}
	public int[] bloom{get{ return m_bloom; }}
	public int outline{get{ return m_outline; }}
	public int shadow{get{ return m_shadow; }}
	public int aura{get{ return m_aura; }}
	public int[] skill{get{ return m_skill; }}
	public int[] air_skill{get{ return m_air_skill; }}
	public int[] squat_skill{get{ return m_squat_skill; }}
	public int passive_skill{get{ return m_passive_skill; }}
	public int gravity{get{ return m_gravity; }}
	public int move_speed{get{ return m_move_speed; }}
	public int jump_speed{get{ return m_jump_speed; }}
	public int jump_keep{get{ return m_jump_keep; }}
	public string head{get{
	if (m_head_ba_pos != -2){
		baStringData.position = m_head_ba_pos;
		if (m_head_ba_pos == -1){
			m_head = "";
		}else{
			m_head = baStringData.Read_string();
		}
		m_head_ba_pos = -2;
	}
	return m_head; }}
	public int hurt_back{get{ return m_hurt_back; }}
	public string hurt_audio{get{
	if (m_hurt_audio_ba_pos != -2){
		baStringData.position = m_hurt_audio_ba_pos;
		if (m_hurt_audio_ba_pos == -1){
			m_hurt_audio = "";
		}else{
			m_hurt_audio = baStringData.Read_string();
		}
		m_hurt_audio_ba_pos = -2;
	}
	return m_hurt_audio; }}
	public string hurt_vfx{get{
	if (m_hurt_vfx_ba_pos != -2){
		baStringData.position = m_hurt_vfx_ba_pos;
		if (m_hurt_vfx_ba_pos == -1){
			m_hurt_vfx = "";
		}else{
			m_hurt_vfx = baStringData.Read_string();
		}
		m_hurt_vfx_ba_pos = -2;
	}
	return m_hurt_vfx; }}
	public int shield_type{get{ return m_shield_type; }}
	public int shield_damage{get{ return m_shield_damage; }}
	public int scale{get{ return m_scale; }}
	public int att_max_hp_factor{get{ return m_att_max_hp_factor; }}
	public int att_atk_factor{get{ return m_att_atk_factor; }}
	public int att_def_factor{get{ return m_att_def_factor; }}
	public int att_matk_factor{get{ return m_att_matk_factor; }}
	public int att_mdef_factor{get{ return m_att_mdef_factor; }}
	public int att_crit_damage_factor{get{ return m_att_crit_damage_factor; }}
	public int att_crit_factor{get{ return m_att_crit_factor; }}
	public int att_nimble_factor{get{ return m_att_nimble_factor; }}
	public int att_lucky_factor{get{ return m_att_lucky_factor; }}
	public int att_reduce_damage_factor{get{ return m_att_reduce_damage_factor; }}
	public int att_atk_speed_factor{get{ return m_att_atk_speed_factor; }}
	public int att_hp_recover_factor{get{ return m_att_hp_recover_factor; }}
	public int att_bloodsucking_factor{get{ return m_att_bloodsucking_factor; }}
	public int att_ice_factor{get{ return m_att_ice_factor; }}
	public int att_fire_factor{get{ return m_att_fire_factor; }}
	public int att_poison_factor{get{ return m_att_poison_factor; }}
	public int att_thunder_factor{get{ return m_att_thunder_factor; }}
	public int att_light_factor{get{ return m_att_light_factor; }}
	public int att_dark_factor{get{ return m_att_dark_factor; }}
	public int[] att_other_factor{get{ return m_att_other_factor; }}

	/// <summary>
	/// A dictionary hit returns an already decoded row. Otherwise arrID is scanned linearly, and
	/// the first row with a matching id is decoded if needed and returned. Returns null when no row
	/// has the id. Example: in a 3-row table, a first Get for the id at index 2 decodes only that
	/// row, leaving readedRowCount at 1.
	/// </summary>
	public static Cfgrole Get(int v){
		Cfgrole ret = null;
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

	/// <summary>
	/// Decodes every remaining row first, then returns arrData itself rather than a copy, ordered
	/// as rows appear in the binary index.
	/// </summary>
	public static Cfgrole[] GetAll(){
		CacheAll();
		return arrData;
	}

	public static int rowCount { get { return _rowCount; } }

	/// <summary>
	/// Always returns true. The counter check skips the loop once all rows are decoded; otherwise
	/// only null slots are decoded, so rows already fetched by Get keep their instances.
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
	/// Drops the decoded rows and resets the counter, but keeps the index, row bytes and string
	/// pool. dictData is null afterwards, so Get must not be called until FillBinary has rebuilt
	/// the structures.
	/// </summary>
	internal static void Clear() {
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	/// <summary>
	/// Reads the header in a fixed order: row count, string pool, key-column flag, one further int,
	/// then one id and offset pair per row, then the row bytes. Every read advances ba, so this
	/// order must match the binary layout exactly. arrData and dictData are reallocated here.
	/// </summary>
	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		// Read only to advance ba past it; the value is not kept.
		ba.Read_int();// 区分每行id和第一列数据
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgrole[_rowCount];
		dictData = new Dictionary<int, Cfgrole>(_rowCount);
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
	/// Seeks baTableData to the row's offset and reads the columns sequentially. The read order
	/// below must match the column order of the binary row, because a mismatch shifts every later
	/// field.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition){
		if (baTableData == null) {
			return;
		}
		readedRowCount++;
		baTableData.position = dataPosition;

		Cfgrole cfg = new Cfgrole();
		arrData[rowIndex] = cfg;
		// Dictionary.Add throws if the id is already present, so two rows sharing an id cannot
		// both be decoded. Get and CacheAll call ReadRow only for null slots, so a single row is
		// never added twice.
		dictData.Add(id, cfg);

		cfg.m_id = id;
		// String columns read only their pool offset here; the property getter decodes the text
		// later.
		cfg.m_name_ba_pos = baTableData.Read_int();
		cfg.m_desc_ba_pos = baTableData.Read_int();
		cfg.m_res_ba_pos = baTableData.Read_int();
		cfg.m_type = baTableData.Read_int();
		cfg.m_state = baTableData.Read_int();
		// List columns are read with Read_int_array at their place in the same sequence as the
		// scalar columns.
		cfg.m_show_task = baTableData.Read_int_array();
		cfg.m_show_event = baTableData.Read_int_array();
		cfg.m_dead_to_npc = baTableData.Read_int();
		cfg.m_mount_ba_pos = baTableData.Read_int();
		cfg.m_talk = baTableData.Read_int();
		cfg.m_face = baTableData.Read_int();
		cfg.m_face_talk = baTableData.Read_int();
		cfg.m_interact = baTableData.Read_int();
		cfg.m_ghost = baTableData.Read_int_array();
		cfg.m_rigor = baTableData.Read_int();
		cfg.m_drop = baTableData.Read_int();
		cfg.m_gold = baTableData.Read_int();
		cfg.m_soul = baTableData.Read_int();
		cfg.m_ai = baTableData.Read_int();
		cfg.m_behavior = baTableData.Read_int();
		cfg.m_dead_cinema = baTableData.Read_int();
		cfg.m_dead_summon = baTableData.Read_int();
		cfg.m_awake_summon = baTableData.Read_int();
		cfg.m_shader = baTableData.Read_int_array();
		cfg.m_bloom = baTableData.Read_int_array();
		cfg.m_outline = baTableData.Read_int();
		cfg.m_shadow = baTableData.Read_int();
		cfg.m_aura = baTableData.Read_int();
		cfg.m_skill = baTableData.Read_int_array();
		cfg.m_air_skill = baTableData.Read_int_array();
		cfg.m_squat_skill = baTableData.Read_int_array();
		cfg.m_passive_skill = baTableData.Read_int();
		cfg.m_gravity = baTableData.Read_int();
		cfg.m_move_speed = baTableData.Read_int();
		cfg.m_jump_speed = baTableData.Read_int();
		cfg.m_jump_keep = baTableData.Read_int();
		cfg.m_head_ba_pos = baTableData.Read_int();
		cfg.m_hurt_back = baTableData.Read_int();
		cfg.m_hurt_audio_ba_pos = baTableData.Read_int();
		cfg.m_hurt_vfx_ba_pos = baTableData.Read_int();
		cfg.m_shield_type = baTableData.Read_int();
		cfg.m_shield_damage = baTableData.Read_int();
		cfg.m_scale = baTableData.Read_int();
		cfg.m_att_max_hp_factor = baTableData.Read_int();
		cfg.m_att_atk_factor = baTableData.Read_int();
		cfg.m_att_def_factor = baTableData.Read_int();
		cfg.m_att_matk_factor = baTableData.Read_int();
		cfg.m_att_mdef_factor = baTableData.Read_int();
		cfg.m_att_crit_damage_factor = baTableData.Read_int();
		cfg.m_att_crit_factor = baTableData.Read_int();
		cfg.m_att_nimble_factor = baTableData.Read_int();
		cfg.m_att_lucky_factor = baTableData.Read_int();
		cfg.m_att_reduce_damage_factor = baTableData.Read_int();
		cfg.m_att_atk_speed_factor = baTableData.Read_int();
		cfg.m_att_hp_recover_factor = baTableData.Read_int();
		cfg.m_att_bloodsucking_factor = baTableData.Read_int();
		cfg.m_att_ice_factor = baTableData.Read_int();
		cfg.m_att_fire_factor = baTableData.Read_int();
		cfg.m_att_poison_factor = baTableData.Read_int();
		cfg.m_att_thunder_factor = baTableData.Read_int();
		cfg.m_att_light_factor = baTableData.Read_int();
		cfg.m_att_dark_factor = baTableData.Read_int();
		cfg.m_att_other_factor = baTableData.Read_int_array();

		// After the last row is decoded, the packed row bytes are released. baStringData stays,
		// because the string getters still read from it.
		if (readedRowCount >= _rowCount) {
			baTableData = null;
		}
	}
}
