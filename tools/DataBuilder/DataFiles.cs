using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SimpleJSON;

/// <summary>
/// Builds the game's binary data files from readable text with the game's own ByteArray writers.
/// Each layout is the one the game's readers take apart: ConfigManager.LoadCfgBinary and each
/// table's FillBinary/ReadRow for config.bt, ForbiddenWordUtil.Init for forbiddenword.bt,
/// T.SetLanguage for language/*.bt and LevelFactory.readLevelJson for MapDsc/*.gd.
/// </summary>
public static class DataFiles
{
    /// <summary>
    /// config.bt: one section per table file, in file name order.
    /// </summary>
    public static byte[] BuildConfig(string configDir)
    {
        List<byte[]> sections = new List<byte[]>();
        string[] files = Directory.GetFiles(configDir, "*.tsv");
        Array.Sort(files, StringComparer.Ordinal);
        int total = 0;
        foreach (string file in files)
        {
            byte[] section = BuildSection(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file), file);
            sections.Add(section);
            total += section.Length;
        }
        byte[] result = new byte[total];
        int pos = 0;
        foreach (byte[] section in sections)
        {
            Array.Copy(section, 0, result, pos, section.Length);
            pos += section.Length;
        }
        return result;
    }

    /// <summary>
    /// One section: a 4-byte slot holding the section's length (which counts the slot itself),
    /// the table name, then the table. The header row of the text names each column as
    /// name:type, the first being id:int; the types are int, string, int[] and int[][], in the
    /// order the table's ReadRow reads them.
    /// </summary>
    public static byte[] BuildSection(string tableName, string tsv, string source = null)
    {
        source = source ?? tableName;
        List<string[]> rows = ReadRows(tsv);
        if (rows.Count == 0)
        {
            throw new InvalidDataException(source + ": no header row");
        }
        string[] header = rows[0];
        rows.RemoveAt(0);
        string[] types = new string[header.Length];
        for (int i = 0; i < header.Length; i++)
        {
            int colon = header[i].LastIndexOf(':');
            types[i] = colon < 0 ? "" : header[i].Substring(colon + 1).Trim();
            if (types[i] != "int" && types[i] != "string" && types[i] != "int[]" && types[i] != "int[][]")
            {
                throw new InvalidDataException(source + ": column '" + header[i] + "' needs a type: int, string, int[] or int[][]");
            }
        }
        if (types[0] != "int")
        {
            throw new InvalidDataException(source + ": the first column is the id and must be int");
        }

        int capacity = 1024 + Encoding.UTF8.GetByteCount(tsv) * 8 + rows.Count * header.Length * 8;
        ByteArray strings = new ByteArray(capacity);
        Dictionary<string, int> stringPos = new Dictionary<string, int>();
        ByteArray rowData = new ByteArray(capacity);
        int[] ids = new int[rows.Count];
        int[] rowPos = new int[rows.Count];
        HashSet<int> seen = new HashSet<int>();
        for (int r = 0; r < rows.Count; r++)
        {
            string[] cells = rows[r];
            ids[r] = ParseInt(cells[0], source, r, header[0]);
            if (!seen.Add(ids[r]))
            {
                throw new InvalidDataException(source + ": id " + ids[r] + " appears twice");
            }
            rowPos[r] = rowData.position;
            for (int c = 1; c < types.Length; c++)
            {
                string cell = c < cells.Length ? cells[c].Trim() : "";
                switch (types[c])
                {
                    case "int":
                        rowData.Write(cell.Length == 0 ? 0 : ParseInt(cell, source, r, header[c]));
                        break;
                    case "string":
                        // Text sits once in the string block; the row holds its offset, or -1 for
                        // an empty cell.
                        int pos = -1;
                        if (cell.Length > 0)
                        {
                            string text = Unescape(cell);
                            if (!stringPos.TryGetValue(text, out pos))
                            {
                                pos = strings.position;
                                strings.Write(text);
                                stringPos.Add(text, pos);
                            }
                        }
                        rowData.Write(pos);
                        break;
                    case "int[]":
                        CheckInts(cell, source, r, header[c]);
                        rowData.WriteAsIntArray(cell);
                        break;
                    default:
                        CheckInts(cell, source, r, header[c]);
                        rowData.WriteAsIntArray2d(cell);
                        break;
                }
            }
        }

        ByteArray ba = new ByteArray(capacity * 3);
        for (int i = 0; i < 4; i++)
        {
            ba.Write((byte)0);
        }
        ba.Write(tableName);
        ba.Write(rows.Count);
        ba.Write(strings);
        // Key column flag, then the index of the id column.
        ba.Write(1);
        ba.Write(0);
        for (int r = 0; r < rows.Count; r++)
        {
            ba.Write(ids[r]);
            ba.Write(rowPos[r]);
        }
        ba.Write(rowData);
        int end = ba.position;
        ba.position = 0;
        ba.Write(end);
        ba.position = end;
        ba.Resize();
        return ba.bt;
    }

    /// <summary>
    /// forbiddenword.bt: a first-char table (count, then each first char and the offset of its
    /// tree), then the trees, each node written as its char, its child count and its children.
    /// Letters are stored in lower case, as the search lowers A-Z before comparing. A word ends
    /// where a node has no children, so a word that begins a longer listed word is only found
    /// inside the longer one.
    /// </summary>
    public static byte[] BuildForbiddenWords(IEnumerable<string> words)
    {
        List<TrieNode> roots = new List<TrieNode>();
        int charCount = 0;
        foreach (string raw in words)
        {
            string word = LowerAscii(raw.Trim());
            if (word.Length == 0)
            {
                continue;
            }
            List<TrieNode> level = roots;
            for (int i = 0; i < word.Length; i++)
            {
                TrieNode node = level.Find(n => n.c == word[i]);
                if (node == null)
                {
                    node = new TrieNode { c = word[i] };
                    level.Add(node);
                    charCount++;
                }
                level = node.children;
            }
        }
        ByteArray tree = new ByteArray(64 + charCount * 12);
        ByteArray first = new ByteArray(64 + roots.Count * 12);
        first.Write(roots.Count);
        foreach (TrieNode root in roots)
        {
            first.Write((int)root.c);
            first.Write(tree.position);
            WriteNode(tree, root);
        }
        ByteArray ba = new ByteArray(first.length + tree.length + 16);
        ba.Write(first);
        ba.Write(tree);
        ba.Resize();
        return ba.bt;
    }

    class TrieNode
    {
        public char c;
        public List<TrieNode> children = new List<TrieNode>();
    }

    static void WriteNode(ByteArray tree, TrieNode node)
    {
        tree.Write((int)node.c);
        tree.Write(node.children.Count);
        foreach (TrieNode child in node.children)
        {
            WriteNode(tree, child);
        }
    }

    static string LowerAscii(string s)
    {
        char[] chars = s.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] >= 'A' && chars[i] <= 'Z')
            {
                chars[i] = (char)(chars[i] + ('a' - 'A'));
            }
        }
        return new string(chars);
    }

    /// <summary>
    /// language/*.bt: the (hash, offset) pairs of keys found by OtherUtil.GetCustomHash, then the
    /// (key, offset) pairs of keys whose hash another key shares, then the texts; offsets count
    /// from the first text. Lines are key, tab, text.
    /// </summary>
    public static byte[] BuildLanguage(string tsv, string source = "language")
    {
        List<string[]> rows = ReadRows(tsv);
        Dictionary<string, string> texts = new Dictionary<string, string>();
        List<string> keys = new List<string>();
        Dictionary<int, int> hashCount = new Dictionary<int, int>();
        foreach (string[] row in rows)
        {
            string key = row[0].Trim();
            if (texts.ContainsKey(key))
            {
                throw new InvalidDataException(source + ": key '" + key + "' appears twice");
            }
            texts.Add(key, row.Length > 1 ? Unescape(row[1]) : "");
            keys.Add(key);
            int hash = OtherUtil.GetCustomHash(key);
            hashCount[hash] = hashCount.TryGetValue(hash, out int n) ? n + 1 : 1;
        }

        int capacity = 1024 + Encoding.UTF8.GetByteCount(tsv) * 4;
        ByteArray values = new ByteArray(capacity);
        Dictionary<string, int> valuePos = new Dictionary<string, int>();
        List<string> byHash = new List<string>();
        List<string> byText = new List<string>();
        foreach (string key in keys)
        {
            if (!valuePos.ContainsKey(texts[key]))
            {
                valuePos.Add(texts[key], values.position);
                values.Write(texts[key]);
            }
            (hashCount[OtherUtil.GetCustomHash(key)] == 1 ? byHash : byText).Add(key);
        }
        ByteArray ba = new ByteArray(capacity * 2);
        ba.Write(byHash.Count);
        foreach (string key in byHash)
        {
            ba.Write(OtherUtil.GetCustomHash(key));
            ba.Write(valuePos[texts[key]]);
        }
        ba.Write(byText.Count);
        foreach (string key in byText)
        {
            ba.Write(key);
            ba.Write(valuePos[texts[key]]);
        }
        ba.Write(values.bt, 0, values.length);
        ba.Resize();
        return ba.bt;
    }

    /// <summary>
    /// MapDsc/STYLE-IDX.gd (LevelFactory.readLevelJson): a room's level file, the JSON of
    /// maps/STYLE-IDX.json in the binary form JSONNode.DeserializeBinary reads: per value its
    /// JSONNodeType as a byte, then an array's count and items, an object's count and each key
    /// and value, a string, a double or a bool. "_groundInfo" is written as one number per cell,
    /// as LevelFactory.createSingleLevel takes it apart (Tools.setGroundInfo: ground type in the
    /// high nibble, ladder flag in the low one); the source gives it as rows of characters from
    /// the top: '.' empty, '#' wall, '=' one-way platform, '~' water, 'H' ladder.
    /// </summary>
    public static byte[] BuildLevel(string json, string source = "level")
    {
        JSONNode level = JSON.Parse(json);
        JSONArray cells = new JSONArray();
        foreach (KeyValuePair<string, JSONNode> row in level["_groundInfo"])
        {
            foreach (char c in row.Value.Value)
            {
                bool ladder = c == 'H';
                int ground = ladder ? 0 : ".#=~".IndexOf(c);
                if (ground < 0)
                {
                    throw new InvalidDataException(source + ": '" + c + "' is no ground cell (. # = ~ H)");
                }
                cells.Add(new JSONNumber(LdtkMap.Tools.setGroundInfo((byte)ground, (byte)(ladder ? 1 : 0))));
            }
        }
        level["_groundInfo"] = cells;
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            WriteJson(writer, level);
        }
        return stream.ToArray();
    }

    static void WriteJson(BinaryWriter writer, JSONNode node)
    {
        writer.Write((byte)node.Tag);
        switch (node.Tag)
        {
            case JSONNodeType.Array:
            case JSONNodeType.Object:
                writer.Write(node.Count);
                foreach (KeyValuePair<string, JSONNode> item in node)
                {
                    if (node.Tag == JSONNodeType.Object)
                    {
                        writer.Write(item.Key);
                    }
                    WriteJson(writer, item.Value);
                }
                break;
            case JSONNodeType.String:
                writer.Write(node.Value);
                break;
            case JSONNodeType.Number:
                writer.Write(node.AsDouble);
                break;
            case JSONNodeType.Boolean:
                writer.Write(node.AsBool);
                break;
        }
    }

    /// <summary>
    /// The bundles' asset paths as ResCenter keys them ("Assets/Resources/" and the listed path),
    /// one a line; blank lines and lines starting with # are skipped.
    /// </summary>
    public static string[] BundlePaths(IEnumerable<string> lines)
    {
        List<string> paths = new List<string>();
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                paths.Add("Assets/Resources/" + line);
            }
        }
        return paths.ToArray();
    }

    /// <summary>
    /// _bundle_info.bt (ResCenter): the count, then per bundle its asset path, its reference count
    /// (1: the bundle itself, no dependencies) and its index.
    /// </summary>
    public static byte[] BuildBundleInfo(string[] paths)
    {
        int capacity = 64;
        foreach (string path in paths)
        {
            capacity += Encoding.UTF8.GetByteCount(path) + 16;
        }
        ByteArray ba = new ByteArray(capacity);
        ba.Write(paths.Length);
        for (int i = 0; i < paths.Length; i++)
        {
            ba.Write(paths[i]);
            ba.Write(1);
            ba.Write(i);
        }
        ba.Resize();
        return ba.bt;
    }

    /// <summary>
    /// Tab-separated rows; blank lines and lines starting with # are skipped.
    /// </summary>
    static List<string[]> ReadRows(string text)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            if (line.Trim().Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            rows.Add(line.Split('\t'));
        }
        return rows;
    }

    /// <summary>
    /// \n, \t and \\ in a text cell stand for a line break, a tab and a backslash.
    /// </summary>
    static string Unescape(string s)
    {
        if (s.IndexOf('\\') < 0)
        {
            return s;
        }
        StringBuilder sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '\\' && i + 1 < s.Length)
            {
                char next = s[i + 1];
                if (next == 'n' || next == 't' || next == '\\')
                {
                    sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : '\\');
                    i++;
                    continue;
                }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }

    static int ParseInt(string cell, string source, int row, string column)
    {
        if (!int.TryParse(cell.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
        {
            throw new InvalidDataException(source + ": row " + (row + 1) + ", column " + column + ": '" + cell + "' is not an int");
        }
        return value;
    }

    /// <summary>
    /// The game's array writers turn anything unreadable into 0; the sources must not rely on it.
    /// </summary>
    static void CheckInts(string cell, string source, int row, string column)
    {
        string stripped = cell.Replace("[", "").Replace("]", "").Replace("{", "").Replace("}", "").Trim();
        if (stripped.Length == 0)
        {
            return;
        }
        foreach (string part in stripped.Split(',', ';'))
        {
            ParseInt(part, source, row, column);
        }
    }
}
