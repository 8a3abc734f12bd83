/*
 * Loads the "interact" table lazily from a binary blob. FillBinary stores each row's id and
 * offset, and ReadRow decodes a row only when Get or CacheAll first needs it. Each row holds two
 * string offsets and a menu int array. The strings are read from the shared string block on first
 * access.
 */
using System.Collections.Generic;

public class Cfginteract
{
	public const string fileName = "interact";

	/// <summary>
	/// Null slots mark rows not yet decoded.
	/// </summary>
	private static Cfginteract[] arrData;

	private static Dictionary<int, Cfginteract> dictData;

	private static int readedRowCount = 0;

	private static int _rowCount = 0;

	private static bool hasKeyColumn = false;

	private static int[] arrID;

	private static int[] arrRowDataPosition;

	private static ByteArray baTableData;

	private static ByteArray baStringData;

	private int m_id;

	private string m_text;

	/// <summary>
	/// -1 means empty text, and -2 means the text has already been read into m_text.
	/// </summary>
	private int m_text_ba_pos;

	private string m_interact_text;

	private int m_interact_text_ba_pos;

	private int[] m_menu;

	public int id => m_id;

	public string text
	{
		get
		{
			// One-time read: seek, read (or use "" for -1), then mark -2 so the cached text is
			// returned afterwards.
			if (m_text_ba_pos != -2)
			{
				baStringData.position = m_text_ba_pos;
				if (m_text_ba_pos == -1)
				{
					m_text = "";
				}
				else
				{
					m_text = baStringData.Read_string();
				}
				m_text_ba_pos = -2;
			}
			return m_text;
		}
	}

	public string interact_text
	{
		get
		{
			if (m_interact_text_ba_pos != -2)
			{
				baStringData.position = m_interact_text_ba_pos;
				if (m_interact_text_ba_pos == -1)
				{
					m_interact_text = "";
				}
				else
				{
					m_interact_text = baStringData.Read_string();
				}
				m_interact_text_ba_pos = -2;
			}
			return m_interact_text;
		}
	}

	public int[] menu => m_menu;

	/// <summary>
	/// Returns a decoded row from dictData, or scans the ids and decodes the match. Returns null
	/// when no id matches.
	/// </summary>
	public static Cfginteract Get(int v)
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

	public static Cfginteract[] GetAll()
	{
		CacheAll();
		return arrData;
	}

	public static int rowCount => _rowCount;

	/// <summary>
	/// Skips the work when every row is already read; otherwise decodes each null slot. Always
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
	/// Layout: row count, string block, key-column flag, one skipped int, an id and offset for each
	/// row, then the table block.
	/// </summary>
	internal static void FillBinary(ByteArray ba)
	{
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		arrData = new Cfginteract[_rowCount];
		dictData = new Dictionary<int, Cfginteract>(_rowCount);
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
	/// Reads the text offset, then the interact_text offset, then the menu array, in that stored
	/// order. A duplicate id makes dictData.Add throw.
	/// </summary>
	private static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData != null)
		{
			readedRowCount++;
			baTableData.position = dataPosition;
			Cfginteract cfginteract = new Cfginteract();
			arrData[rowIndex] = cfginteract;
			dictData.Add(id, cfginteract);
			cfginteract.m_id = id;
			cfginteract.m_text_ba_pos = baTableData.Read_int();
			cfginteract.m_interact_text_ba_pos = baTableData.Read_int();
			cfginteract.m_menu = baTableData.Read_int_array();
			// The last decoded row releases the table block.
			if (readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
