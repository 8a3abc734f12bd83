/*
 * Decodes the scene_guide table on demand from binary, using the same index-then-lazy-row scheme
 * as the other config classes. FillBinary loads the header and the id and offset pairs, Get and
 * CacheAll decode rows, and the row bytes are freed after the last one. Each row has two int-array
 * columns, two int columns and one text column that is resolved from the string pool on first
 * read.
 */
using System.Collections.Generic;

public class Cfgscene_guide{
	public const string fileName = "scene_guide";
	private static Cfgscene_guide[] arrData;//所有的数据
	private static Dictionary<int, Cfgscene_guide> dictData;//key id
	private static int readedRowCount;
	private static int _rowCount;
	private static bool hasKeyColumn = false;
	private static int[] arrID;
	private static int[] arrRowDataPosition;
	private static ByteArray baTableData;
	private static ByteArray baStringData;

	private int m_id;
	private int[] m_pos;
	private int[] m_rect;
	private int m_repeat;
	private int m_behavior;
	private string m_tips;
	private int m_tips_ba_pos;

	public int id{get{ return m_id; }}
	public int[] pos{get{ return m_pos; }}
	public int[] rect{get{ return m_rect; }}
	public int repeat{get{ return m_repeat; }}
	public int behavior{get{ return m_behavior; }}
	/// <summary>
	/// tips is read from baStringData only on first access. A stored -1 gives an empty string, and
	/// -2 marks the text as cached.
	/// </summary>
	public string tips{get{
	if (m_tips_ba_pos != -2){
		baStringData.position = m_tips_ba_pos;
		if (m_tips_ba_pos == -1){
			m_tips = "";
		}else{
			m_tips = baStringData.Read_string();
		}
		m_tips_ba_pos = -2;
	}
	return m_tips; }}

	/// <summary>
	/// Returns null when no row has the id; otherwise it decodes the first matching row if needed.
	/// </summary>
	public static Cfgscene_guide Get(int v){
		Cfgscene_guide ret = null;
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

	public static Cfgscene_guide[] GetAll(){
		CacheAll();
		return arrData;
	}

	public static int rowCount { get { return _rowCount; } }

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

	internal static void FillBinary(ByteArray ba){
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();// 区分每行id和第一列数据
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgscene_guide[_rowCount];
		dictData = new Dictionary<int, Cfgscene_guide>(_rowCount);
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
	/// The five reads must follow the column order of the binary row. tips gets only its pool
	/// offset here, not its text.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition){
		if (baTableData == null) {
			return;
		}
		readedRowCount++;
		baTableData.position = dataPosition;

		Cfgscene_guide cfg = new Cfgscene_guide();
		arrData[rowIndex] = cfg;
		dictData.Add(id, cfg);

		cfg.m_id = id;
		cfg.m_pos = baTableData.Read_int_array();
		cfg.m_rect = baTableData.Read_int_array();
		cfg.m_repeat = baTableData.Read_int();
		cfg.m_behavior = baTableData.Read_int();
		cfg.m_tips_ba_pos = baTableData.Read_int();

		// Releasing the row bytes after the final row makes any later ReadRow call return
		// immediately.
		if (readedRowCount >= _rowCount) {
			baTableData = null;
		}
	}
}
