/*
 * Loads the "help" table lazily from a binary blob. FillBinary records each row's id and offset.
 * ReadRow decodes a row's theme, order and string offsets only when Get, CacheAll or GetByTheme
 * first needs it. The string columns are read from the shared string block on first access and
 * then cached. GetByTheme loads every row and filters by theme.
 */
using System.Collections.Generic;

public class Cfghelp
{
	public const string fileName = "help";

	/// <summary>
	/// Null slots mark rows not yet decoded.
	/// </summary>
	private static Cfghelp[] arrData;

	/// <summary>
	/// Holds only decoded rows, keyed by id.
	/// </summary>
	private static Dictionary<int, Cfghelp> dictData;

	private static int readedRowCount = 0;

	private static int _rowCount = 0;

	private static bool hasKeyColumn = false;

	private static int[] arrID;

	private static int[] arrRowDataPosition;

	private static ByteArray baTableData;

	private static ByteArray baStringData;

	private int m_id;

	private int m_theme;

	private string m_img;

	/// <summary>
	/// -1 means empty image text, and -2 means the text has already been read into m_img.
	/// </summary>
	private int m_img_ba_pos;

	private int m_order;

	private string m_title;

	private int m_title_ba_pos;

	private string m_desc;

	private int m_desc_ba_pos;

	private string m_name;

	private int m_name_ba_pos;

	public int id => m_id;

	public int theme => m_theme;

	public string img
	{
		get
		{
			// Seeks the shared string block to the offset and reads the text once, then marks the
			// offset -2 so later calls use the cached string. title, desc and name below work the
			// same way.
			if (m_img_ba_pos != -2)
			{
				baStringData.position = m_img_ba_pos;
				if (m_img_ba_pos == -1)
				{
					m_img = "";
				}
				else
				{
					m_img = baStringData.Read_string();
				}
				m_img_ba_pos = -2;
			}
			return m_img;
		}
	}

	public int order => m_order;

	public string title
	{
		get
		{
			if (m_title_ba_pos != -2)
			{
				baStringData.position = m_title_ba_pos;
				if (m_title_ba_pos == -1)
				{
					m_title = "";
				}
				else
				{
					m_title = baStringData.Read_string();
				}
				m_title_ba_pos = -2;
			}
			return m_title;
		}
	}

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

	public string name
	{
		get
		{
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

	/// <summary>
	/// Looks among decoded rows first, then scans the ids and decodes the match. Returns null for
	/// an unknown id.
	/// </summary>
	public static Cfghelp Get(int v)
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

	public static Cfghelp[] GetAll()
	{
		CacheAll();
		return arrData;
	}

	public static int rowCount => _rowCount;

	/// <summary>
	/// Returns at once when every row is decoded; otherwise decodes the missing ones. Always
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
	/// Reads in order: row count, string block, key-column flag, one skipped int, an id and offset
	/// for each row, then the table block.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfghelp[_rowCount];
		dictData = new Dictionary<int, Cfghelp>(_rowCount);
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
	/// Reads the columns in stored order: theme, img offset, order, then title, desc and name
	/// offsets. Changing this order misreads every later column. A duplicate id makes dictData.Add
	/// throw. The table block is dropped after the last row.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData != null)
		{
			readedRowCount++;
			baTableData.position = dataPosition;
			Cfghelp cfghelp = new Cfghelp();
			arrData[rowIndex] = cfghelp;
			dictData.Add(id, cfghelp);
			cfghelp.m_id = id;
			cfghelp.m_theme = baTableData.Read_int();
			cfghelp.m_img_ba_pos = baTableData.Read_int();
			cfghelp.m_order = baTableData.Read_int();
			cfghelp.m_title_ba_pos = baTableData.Read_int();
			cfghelp.m_desc_ba_pos = baTableData.Read_int();
			cfghelp.m_name_ba_pos = baTableData.Read_int();
			if (readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}

	/// <summary>
	/// Loads all rows and returns those with the given theme, in row order. A theme with no rows
	/// gives an empty list, not null.
	/// </summary>
	public static List<Cfghelp> GetByTheme(int theme)
	{
		CacheAll();
		List<Cfghelp> list = new List<Cfghelp>();
		for (int i = 0; i < _rowCount; i++)
		{
			Cfghelp cfghelp = arrData[i];
			if (cfghelp.theme == theme)
			{
				list.Add(cfghelp);
			}
		}
		return list;
	}
}
