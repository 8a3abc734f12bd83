/*
 * Loads the "global" key/value table from a binary blob and hands its rows out lazily. FillBinary
 * reads the row count, the shared string block, and an id plus byte offset for each row. ReadRow
 * decodes a row from the table block only when Get, CacheAll or a typed lookup first needs it, and
 * passes each decoded row to ParseEx, which fills the public static fields. Row strings are read
 * from the string block on first access and then cached. The typed getters (GetInt, GetIntArray,
 * GetFloatArray2d and the rest) first load every row, then scan for a matching key and parse its
 * value text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class Cfgglobal
{
	public const string fileName = "global";

	/// <summary>
	/// Decoded rows by row index; a null slot means that row has not been read yet.
	/// </summary>
	private static Cfgglobal[] arrData;

	/// <summary>
	/// Decoded rows by id. It holds only rows already read, so Get can skip the linear scan for
	/// them.
	/// </summary>
	private static Dictionary<int, Cfgglobal> dictData;

	/// <summary>
	/// Rows decoded so far. Once it reaches _rowCount the table bytes are released and CacheAll
	/// returns at once.
	/// </summary>
	private static int readedRowCount = 0;

	private static int _rowCount = 0;

	private static bool hasKeyColumn = false;

	private static int[] arrID;

	/// <summary>
	/// Byte offset of each row inside baTableData, in the same order as arrID.
	/// </summary>
	private static int[] arrRowDataPosition;

	/// <summary>
	/// Encoded row columns. It is set to null after the last row is decoded, and from then on
	/// ReadRow does nothing.
	/// </summary>
	private static ByteArray baTableData;

	/// <summary>
	/// Shared string block that the *_ba_pos offsets point into.
	/// </summary>
	private static ByteArray baStringData;

	private int m_id;

	private string m_key;

	/// <summary>
	/// Offset of the key in baStringData. -1 means an empty string, and -2 means the key has
	/// already been read into m_key.
	/// </summary>
	private int m_key_ba_pos;

	private string m_value;

	private int m_value_ba_pos;

	/// <summary>
	/// -1 means "not read yet"; the getter fills this from GetInt on first use.
	/// </summary>
	private static int _HURT_COLOR_DELTA = -1;

	private static int[] _SACRED_COST;

	private static int _EQUIP_PRICE_FACTOR = -1;

	private static int _ENABLE_ALL_SACRED = -1;

	/// <summary>
	/// Unlike the other int caches, this one treats 0 as "not read yet".
	/// </summary>
	private static int _SOUL_TREE_STATES_MAX = 0;

	private static int[] _ENDLESS_MAP_POOL;

	private static int[] _ENDLESS_BOSS_MAP_POOL;

	private static int[] _ENDLESS_MAP_TYPE;

	private static int[] _ENDLESS_MAP_LEVEL;

	private static int[] _ENDLESS_MAP_TIME;

	private static int[] _ENDLESS2_MAP_POOL;

	private static int[] _ENDLESS2_MAP_LEVEL;

	private static int[] _FUSE_COST;

	private static int[] _BAPTIZE_COST;

	private static int[] _PET_POS_UNLCOK;

	public static int RESISTING_X = -1;

	public static int ACCELERATED_X = -1;

	public static int CLIMB_ROPE_SPEED = 0;

	public static int MAX_FALL_SPEED = 0;

	public static int NMFR = 0;

	public static int SMFR = 0;

	public static int ITEM_PUBLIC_CD = 0;

	public static int INIT_MAP_ID = 0;

	public static int HOME_MAP_ID = 0;

	public static int SACRED_COST_MAX = 0;

	/// <summary>
	/// Holds the square of the AUTO_TALK_DISTANCE entry, set by ParseEx.
	/// </summary>
	public static long sqrAUTO_TALK_DISTANCE = 0L;

	public static long sqrHide_AUTO_TALK_DISTANCE;

	public static int COMBO_HIT_TIME = 0;

	public static int RESET_TALENT_COST = 0;

	/// <summary>
	/// Separators between inner lists for the 2d getters: "},{" or "],[".
	/// </summary>
	private static string[] arr2DArraySplit = new string[2] { "},{", "],[" };

	public static string[] DROP_SFX;

	public static int ENDLESS2_UNLOCK_EVENT = 0;

	/// <summary>
	/// Copies known keys into the public static fields as each row is decoded. Rows with other keys
	/// are reached only through the Get* helpers. int.Parse throws FormatException if one of these
	/// values is not a plain integer.
	/// </summary>
	private static void ParseEx(Cfgglobal data)
	{
		if (data.key == "RESISTING_X")
		{
			RESISTING_X = int.Parse(data.value);
			return;
		}
		if (data.key == "INIT_MAP_ID")
		{
			INIT_MAP_ID = int.Parse(data.value);
			return;
		}
		if (data.key == "HOME_MAP_ID")
		{
			HOME_MAP_ID = int.Parse(data.value);
			return;
		}
		if (data.key == "ACCELERATED_X")
		{
			ACCELERATED_X = int.Parse(data.value);
			return;
		}
		if (data.key == "CLIMB_ROPE_SPEED")
		{
			CLIMB_ROPE_SPEED = int.Parse(data.value);
			return;
		}
		if (data.key == "MAX_FALL_SPEED")
		{
			// Stored negated, so a value of "12" gives -12.
			MAX_FALL_SPEED = -int.Parse(data.value);
			return;
		}
		if (data.key == "NMFR")
		{
			NMFR = int.Parse(data.value);
			return;
		}
		if (data.key == "SMFR")
		{
			SMFR = int.Parse(data.value);
			return;
		}
		if (data.key == "ITEM_PUBLIC_CD")
		{
			ITEM_PUBLIC_CD = int.Parse(data.value);
			return;
		}
		if (data.key == "SACRED_COST_MAX")
		{
			SACRED_COST_MAX = int.Parse(data.value);
			return;
		}
		if (data.key == "COMBO_HIT_TIME")
		{
			// Scaled by 1000, so "3" gives 3000.
			COMBO_HIT_TIME = int.Parse(data.value) * 1000;
			return;
		}
		if (data.key == "RESET_TALENT_COST")
		{
			RESET_TALENT_COST = int.Parse(data.value);
			return;
		}
		if (data.key == "ENDLESS2_UNLOCK_EVENT")
		{
			ENDLESS2_UNLOCK_EVENT = int.Parse(data.value);
			return;
		}
		if (data.key == "AUTO_TALK_DISTANCE")
		{
			// Stores the square of the distance, and the hide distance as that square plus
			// 1000000: "50" gives 2500 and 1002500.
			sqrAUTO_TALK_DISTANCE = int.Parse(data.value);
			sqrAUTO_TALK_DISTANCE *= sqrAUTO_TALK_DISTANCE;
			sqrHide_AUTO_TALK_DISTANCE = sqrAUTO_TALK_DISTANCE + 1000000;
		}
		else if (data.key == "DROP_SFX")
		{
			// Splits the text on either ';' or ','.
			DROP_SFX = data.value.Split(';', ',');
		}
	}

	public int id => m_id;

	public string key
	{
		get
		{
			// Reads the string only once. It seeks baStringData to the stored offset, reads the
			// text (or uses "" for -1), then sets the offset to -2 so later calls return the
			// cached m_key.
			if (m_key_ba_pos != -2)
			{
				baStringData.position = m_key_ba_pos;
				if (m_key_ba_pos == -1)
				{
					m_key = "";
				}
				else
				{
					m_key = baStringData.Read_string();
				}
				m_key_ba_pos = -2;
			}
			return m_key;
		}
	}

	public string value
	{
		get
		{
			// Same one-time lazy read as key, applied to the value column.
			if (m_value_ba_pos != -2)
			{
				baStringData.position = m_value_ba_pos;
				if (m_value_ba_pos == -1)
				{
					m_value = "";
				}
				else
				{
					m_value = baStringData.Read_string();
				}
				m_value_ba_pos = -2;
			}
			return m_value;
		}
	}

	public static int HURT_COLOR_DELTA
	{
		get
		{
			// GetInt returns -1 for a missing or non-integer entry, so in that case the lookup
			// runs again on every access.
			if (_HURT_COLOR_DELTA == -1)
			{
				_HURT_COLOR_DELTA = GetInt("HURT_COLOR_DELTA");
			}
			return _HURT_COLOR_DELTA;
		}
	}

	public static int[] SACRED_COST
	{
		get
		{
			// The array caches use null as "not read". GetIntArray returns null when the key is
			// absent, so an absent key is looked up again on each access.
			if (_SACRED_COST == null)
			{
				_SACRED_COST = GetIntArray("SACRED_COST");
			}
			return _SACRED_COST;
		}
	}

	public static int EQUIP_PRICE_FACTOR
	{
		get
		{
			if (_EQUIP_PRICE_FACTOR == -1)
			{
				_EQUIP_PRICE_FACTOR = GetInt("EQUIP_PRICE_FACTOR");
			}
			return _EQUIP_PRICE_FACTOR;
		}
	}

	public static int ENABLE_ALL_SACRED
	{
		get
		{
			if (_ENABLE_ALL_SACRED == -1)
			{
				_ENABLE_ALL_SACRED = GetInt("ENABLE_ALL_SACRED");
			}
			return _ENABLE_ALL_SACRED;
		}
	}

	public static int SOUL_TREE_STATES_MAX
	{
		get
		{
			if (_SOUL_TREE_STATES_MAX == 0)
			{
				_SOUL_TREE_STATES_MAX = GetInt("SOUL_TREE_STATES_MAX");
			}
			return _SOUL_TREE_STATES_MAX;
		}
	}

	public static int[] ENDLESS_MAP_POOL
	{
		get
		{
			if (_ENDLESS_MAP_POOL == null)
			{
				_ENDLESS_MAP_POOL = GetIntArray("ENDLESS_MAP_POOL");
			}
			return _ENDLESS_MAP_POOL;
		}
	}

	public static int[] ENDLESS_BOSS_MAP_POOL
	{
		get
		{
			if (_ENDLESS_BOSS_MAP_POOL == null)
			{
				_ENDLESS_BOSS_MAP_POOL = GetIntArray("ENDLESS_BOSS_MAP_POOL");
			}
			return _ENDLESS_BOSS_MAP_POOL;
		}
	}

	public static int[] ENDLESS_MAP_TYPE
	{
		get
		{
			if (_ENDLESS_MAP_TYPE == null)
			{
				_ENDLESS_MAP_TYPE = GetIntArray("ENDLESS_MAP_TYPE");
			}
			return _ENDLESS_MAP_TYPE;
		}
	}

	public static int[] ENDLESS_MAP_LEVEL
	{
		get
		{
			if (_ENDLESS_MAP_LEVEL == null)
			{
				_ENDLESS_MAP_LEVEL = GetIntArray("ENDLESS_MAP_LEVEL");
			}
			return _ENDLESS_MAP_LEVEL;
		}
	}

	public static int[] ENDLESS_MAP_TIME
	{
		get
		{
			if (_ENDLESS_MAP_TIME == null)
			{
				_ENDLESS_MAP_TIME = GetIntArray("ENDLESS_MAP_TIME");
			}
			return _ENDLESS_MAP_TIME;
		}
	}

	public static int[] ENDLESS2_MAP_POOL
	{
		get
		{
			if (_ENDLESS2_MAP_POOL == null)
			{
				_ENDLESS2_MAP_POOL = GetIntArray("ENDLESS2_MAP_POOL");
			}
			return _ENDLESS2_MAP_POOL;
		}
	}

	public static int[] ENDLESS2_MAP_LEVEL
	{
		get
		{
			if (_ENDLESS2_MAP_LEVEL == null)
			{
				_ENDLESS2_MAP_LEVEL = GetIntArray("ENDLESS2_MAP_LEVEL");
			}
			return _ENDLESS2_MAP_LEVEL;
		}
	}

	public static int[] FUSE_COST
	{
		get
		{
			if (_FUSE_COST == null)
			{
				_FUSE_COST = GetIntArray("FUSE_COST");
			}
			return _FUSE_COST;
		}
	}

	public static int[] BAPTIZE_COST
	{
		get
		{
			if (_BAPTIZE_COST == null)
			{
				_BAPTIZE_COST = GetIntArray("BAPTIZE_COST");
			}
			return _BAPTIZE_COST;
		}
	}

	public static int[] PET_POS_UNLCOK
	{
		get
		{
			if (_PET_POS_UNLCOK == null)
			{
				_PET_POS_UNLCOK = GetIntArray("PET_POS_UNLCOK");
			}
			return _PET_POS_UNLCOK;
		}
	}

	/// <summary>
	/// Checks rows already decoded through dictData first. If none matches, it scans arrID, decodes
	/// the matching row on demand and returns it. Returns null for an unknown id. FillBinary must
	/// have run first, because dictData is created there.
	/// </summary>
	public static Cfgglobal Get(int v)
	{
		if (dictData.TryGetValue(v, out var value))
		{
			return value;
		}
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrID[i] == v)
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

	public static Cfgglobal[] GetAll()
	{
		// Decodes every remaining row, so the returned array has no null slots.
		CacheAll();
		return arrData;
	}

	public static int rowCount => _rowCount;

	/// <summary>
	/// Returns at once when all rows are read; otherwise decodes each row still missing. Always
	/// returns true.
	/// </summary>
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount)
		{
			return true;
		}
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
	/// Drops the decoded rows and resets the read count. arrID, the offsets and the byte blocks are
	/// left as they were.
	/// </summary>
	internal static void Clear()
	{
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	/// <summary>
	/// Reads the binary layout in this order: row count, string block, key-column flag (1 means
	/// true), one int that is skipped, then an id and a table offset for each row, then the table
	/// block. No rows are decoded here.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgglobal[_rowCount];
		dictData = new Dictionary<int, Cfgglobal>(_rowCount);
		for (int i = 0; i < _rowCount; i++)
		{
			arrID[i] = ba.Read_int();
			arrRowDataPosition[i] = ba.Read_int();
		}
		baTableData = ba.ReadByteArray();
	}

	private static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}

	/// <summary>
	/// Decodes one row at dataPosition and registers it in both arrData and dictData. It then reads
	/// the columns in their stored order (key offset, then value offset) and runs ParseEx.
	/// dictData.Add throws ArgumentException if the id is already present.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData != null)
		{
			readedRowCount++;
			baTableData.position = dataPosition;
			Cfgglobal cfgglobal = new Cfgglobal();
			arrData[rowIndex] = cfgglobal;
			dictData.Add(id, cfgglobal);
			cfgglobal.m_id = id;
			cfgglobal.m_key_ba_pos = baTableData.Read_int();
			cfgglobal.m_value_ba_pos = baTableData.Read_int();
			ParseEx(cfgglobal);
			// After the last row is decoded, the table block is no longer needed and is dropped.
			if (readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}

	/// <summary>
	/// Returns the value text of the first row whose key equals v, or null if none matches. All
	/// rows are loaded first, so the inner check for an unread row never finds one.
	/// </summary>
	public static string Get(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key == v)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				return arrData[i].value;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns -1 both when the key is absent and when its value is not an integer. A stored -1
	/// therefore cannot be told apart from those cases.
	/// </summary>
	public static int GetInt(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key == v)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				if (int.TryParse(arrData[i].value, out var result))
				{
					return result;
				}
				return -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Parses with invariant culture and allows thousands separators, so "1,234.5" gives 1234.5.
	/// Returns -1 when the key is absent or the value cannot be parsed.
	/// </summary>
	public static float GetFloat(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key == v)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
				if (float.TryParse(arrData[i].value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result))
				{
					return result;
				}
				return -1f;
			}
		}
		return -1f;
	}

	/// <summary>
	/// Splits the value on ',' and ';', strips braces from each piece and parses it: "{1,2};{3}"
	/// gives [1,2,3]. An empty piece stays 0, so "1,,2" gives [1,0,2]; any other non-integer piece
	/// makes int.Parse throw. Returns null when the key is absent.
	/// </summary>
	public static int[] GetIntArray(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key != v)
			{
				continue;
			}
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			string[] array = arrData[i].value.Split(',', ';');
			int[] array2 = new int[array.Length];
			for (int j = 0; j < array2.Length; j++)
			{
				string s = array[j].Replace("{", "");
				s = s.Replace("}", "");
				if (!string.IsNullOrEmpty(s))
				{
					array2[j] = int.Parse(s);
				}
			}
			return array2;
		}
		return null;
	}

	/// <summary>
	/// Splits the same way as GetIntArray but uses invariant-culture float.Parse with no empty
	/// check, so an empty piece throws FormatException.
	/// </summary>
	public static float[] GetFloatArray(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key != v)
			{
				continue;
			}
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			string[] array = arrData[i].value.Split(',', ';');
			float[] array2 = new float[array.Length];
			for (int j = 0; j < array2.Length; j++)
			{
				string s = array[j].Replace("{", "");
				s = s.Replace("}", "");
				array2[j] = float.Parse(s, CultureInfo.InvariantCulture);
			}
			return array2;
		}
		return null;
	}

	/// <summary>
	/// Splits the value into inner lists at "},{" or "],[" and drops empty parts. It then strips
	/// brackets and braces and splits each list on ',': "{1,2},{3,4}" gives [[1,2],[3,4]]. Pieces
	/// that fail int.TryParse become 0.
	/// </summary>
	public static int[][] GetIntArray2d(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key != v)
			{
				continue;
			}
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			string[] array = arrData[i].value.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
			int[][] array2 = new int[array.Length][];
			for (int j = 0; j < array2.Length; j++)
			{
				string[] array3 = array[j].Replace("[", "").Replace("]", "").Replace("{", "")
					.Replace("}", "")
					.Split(',');
				int[] array4 = new int[array3.Length];
				for (int k = 0; k < array4.Length; k++)
				{
					int.TryParse(array3[k], out array4[k]);
				}
				array2[j] = array4;
			}
			return array2;
		}
		return null;
	}

	/// <summary>
	/// Same shape as GetIntArray2d but parses invariant-culture floats; pieces that cannot be
	/// parsed become 0.
	/// </summary>
	public static float[][] GetFloatArray2d(string v)
	{
		CacheAll();
		for (int i = 0; i < _rowCount; i++)
		{
			if (arrData[i].key != v)
			{
				continue;
			}
			if (arrData[i] == null)
			{
				ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			string[] array = arrData[i].value.Split(arr2DArraySplit, StringSplitOptions.RemoveEmptyEntries);
			float[][] array2 = new float[array.Length][];
			for (int j = 0; j < array2.Length; j++)
			{
				string[] array3 = array[j].Replace("[", "").Replace("]", "").Replace("{", "")
					.Replace("}", "")
					.Split(',');
				float[] array4 = new float[array3.Length];
				for (int k = 0; k < array4.Length; k++)
				{
					float.TryParse(array3[k], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out array4[k]);
				}
				array2[j] = array4;
			}
			return array2;
		}
		return null;
	}
}
