/*
 * Loads the "item" table lazily from a binary blob. FillBinary stores each row's id and offset,
 * and ReadRow decodes the full set of item columns only when Get or CacheAll first asks for that
 * row. The name, icon, desc and pick_sfx columns are stored as offsets into a shared string block.
 * They are read on first access and then cached. The effect and pick_event columns are int arrays
 * decoded with the row.
 */
using System.Collections.Generic;

public class Cfgitem
{
	public const string fileName = "item";

	/// <summary>
	/// Null slots mark rows not yet decoded.
	/// </summary>
	private static Cfgitem[] arrData;

	/// <summary>
	/// Decoded rows keyed by id, used by Get before it falls back to scanning.
	/// </summary>
	private static Dictionary<int, Cfgitem> dictData;

	private static int readedRowCount = 0;

	private static int _rowCount = 0;

	private static bool hasKeyColumn = false;

	private static int[] arrID;

	private static int[] arrRowDataPosition;

	private static ByteArray baTableData;

	private static ByteArray baStringData;

	private int m_id;

	private string m_name;

	/// <summary>
	/// -1 means an empty name, and -2 means the name has already been read into m_name.
	/// </summary>
	private int m_name_ba_pos;

	private int m_level;

	private string m_icon;

	private int m_icon_ba_pos;

	private int m_quality;

	private int m_type;

	private int m_overlay;

	private int[] m_effect;

	private string m_desc;

	private int m_desc_ba_pos;

	private int m_buy_price;

	private int m_sell_price;

	private int m_discard;

	private int m_cd;

	private int m_shortcut_group;

	private int m_pick;

	private int m_pick_cinema;

	private string m_pick_sfx;

	private int m_pick_sfx_ba_pos;

	private int[] m_pick_event;

	public int id => m_id;

	public string name
	{
		get
		{
			// Seeks baStringData to the offset and reads the text once, then sets the offset to
			// -2. icon, desc and pick_sfx follow the same pattern.
			if (m_name_ba_pos != -2)
			{
				baStringData.position = m_name_ba_pos;
				if (m_name_ba_pos == -1)
				{
					m_name = "";
				}
				else
				{
					m_name = baStringData.Read_string();
				}
				m_name_ba_pos = -2;
			}
			return m_name;
		}
	}

	public int level => m_level;

	public string icon
	{
		get
		{
			if (m_icon_ba_pos != -2)
			{
				baStringData.position = m_icon_ba_pos;
				if (m_icon_ba_pos == -1)
				{
					m_icon = "";
				}
				else
				{
					m_icon = baStringData.Read_string();
				}
				m_icon_ba_pos = -2;
			}
			return m_icon;
		}
	}

	public int quality => m_quality;

	public int type => m_type;

	public int overlay => m_overlay;

	public int[] effect => m_effect;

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

	public int buy_price => m_buy_price;

	public int sell_price => m_sell_price;

	public int discard => m_discard;

	public int cd => m_cd;

	public int shortcut_group => m_shortcut_group;

	public int pick => m_pick;

	public int pick_cinema => m_pick_cinema;

	public string pick_sfx
	{
		get
		{
			if (m_pick_sfx_ba_pos != -2)
			{
				baStringData.position = m_pick_sfx_ba_pos;
				if (m_pick_sfx_ba_pos == -1)
				{
					m_pick_sfx = "";
				}
				else
				{
					m_pick_sfx = baStringData.Read_string();
				}
				m_pick_sfx_ba_pos = -2;
			}
			return m_pick_sfx;
		}
	}

	public int[] pick_event => m_pick_event;

	/// <summary>
	/// Checks decoded rows first, then scans arrID and decodes the matching row on demand. Returns
	/// null for an id that is not in the table.
	/// </summary>
	public static Cfgitem Get(int v)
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

	public static Cfgitem[] GetAll()
	{
		CacheAll();
		return arrData;
	}

	public static int rowCount => _rowCount;

	/// <summary>
	/// Returns immediately once every row has been read; otherwise fills each null slot. Always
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

	internal static void Clear()
	{
		arrData = null;
		dictData = null;
		readedRowCount = 0;
	}

	/// <summary>
	/// Reads in order: row count, string block, key-column flag, one skipped int, an id and table
	/// offset for each row, then the table block. No rows are decoded here.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfgitem[_rowCount];
		dictData = new Dictionary<int, Cfgitem>(_rowCount);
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
	/// Reads the columns in their fixed stored order, with effect and pick_event read as int
	/// arrays. Any change to this sequence shifts every later column. A duplicate id makes
	/// dictData.Add throw.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData != null)
		{
			readedRowCount++;
			baTableData.position = dataPosition;
			Cfgitem cfgitem = new Cfgitem();
			arrData[rowIndex] = cfgitem;
			dictData.Add(id, cfgitem);
			cfgitem.m_id = id;
			cfgitem.m_name_ba_pos = baTableData.Read_int();
			cfgitem.m_level = baTableData.Read_int();
			cfgitem.m_icon_ba_pos = baTableData.Read_int();
			cfgitem.m_quality = baTableData.Read_int();
			cfgitem.m_type = baTableData.Read_int();
			cfgitem.m_overlay = baTableData.Read_int();
			cfgitem.m_effect = baTableData.Read_int_array();
			cfgitem.m_desc_ba_pos = baTableData.Read_int();
			cfgitem.m_buy_price = baTableData.Read_int();
			cfgitem.m_sell_price = baTableData.Read_int();
			cfgitem.m_discard = baTableData.Read_int();
			cfgitem.m_cd = baTableData.Read_int();
			cfgitem.m_shortcut_group = baTableData.Read_int();
			cfgitem.m_pick = baTableData.Read_int();
			cfgitem.m_pick_cinema = baTableData.Read_int();
			cfgitem.m_pick_sfx_ba_pos = baTableData.Read_int();
			cfgitem.m_pick_event = baTableData.Read_int_array();
			// Once all rows are decoded, the table block is dropped and later ReadRow calls do
			// nothing.
			if (readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
