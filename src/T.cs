/*
 * Looks up translated strings in a binary language file and formats numbers with short magnitude
 * suffixes. Init picks a language once, from the saved preference or else the system language, and
 * hands it to SetLanguage. SetLanguage loads the file's two key indexes into dictionaries and
 * records where the string values begin. t(string) then finds a key's value offset through either
 * index, reads the string from the byte buffer on first use and caches it by offset. Until a file
 * has loaded, both indexes are empty and every key comes back unchanged.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class T
{
    /// <summary>
    /// Starts as UN_SET so Init can tell that nothing has been chosen yet; only SetLanguage changes
    /// it.
    /// </summary>
    public static LanguageType currLanguage {get; private set;} = LanguageType.UN_SET;

    private static ByteArray data;
    /// <summary>
    /// Position in data just past both indexes. The offsets stored in the indexes are relative to
    /// it.
    /// </summary>
    private static int valueStartPos;
    /// <summary>
    /// Maps a key's custom hash to its value offset.
    /// </summary>
    private static Dictionary<int, int> dictHashKey;
    /// <summary>
    /// Maps whole key strings to value offsets. It is consulted only when the hash index has no
    /// entry.
    /// </summary>
    private static Dictionary<string, int> dictOriginalKey;
    /// <summary>
    /// Strings already read, keyed by value offset, so each one is decoded from the buffer once per
    /// loaded language.
    /// </summary>
    private static Dictionary<int, string> dictResult;
    private static Dictionary<LanguageType, string> dictLanguagePath = new Dictionary<LanguageType, string>();
    static T()
    {
        dictHashKey = new Dictionary<int, int>(19997);
        dictOriginalKey = new Dictionary<string, int>(17);
        dictResult = new Dictionary<int, string>(2003);
        dictLanguagePath.Add(LanguageType.CN, "/OriginalFile/language/cn.bt");
        dictLanguagePath.Add(LanguageType.EN, "/OriginalFile/language/en.bt");
        dictLanguagePath.Add(LanguageType.DE, "/OriginalFile/language/de.bt");
        dictLanguagePath.Add(LanguageType.JP, "/OriginalFile/language/jp.bt");
        dictLanguagePath.Add(LanguageType.TW, "/OriginalFile/language/tw.bt");
    }

    public static void Init() {
        // Runs once. After any language has been set, later calls return at once.
        if (currLanguage != LanguageType.UN_SET) return;
        LanguageType type = (LanguageType)PlayerPrefs.GetInt("currLanguage");
        // The saved choice wins. Only when it equals UN_SET does the system language decide.
        if (type == LanguageType.UN_SET)
        {
            // For example, a German system maps to DE, and any language not listed here, such as
            // French, falls back to EN.
            switch (Application.systemLanguage) {
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.Chinese:
                    type = LanguageType.CN;
                    break;
                case SystemLanguage.ChineseTraditional:
                    type = LanguageType.TW;
                    break;
                case SystemLanguage.German:
                    type = LanguageType.DE;
                    break;
                case SystemLanguage.Japanese:
                    type = LanguageType.JP;
                    break;
                default:
                    type = LanguageType.EN;
                    break;
            }
        }
        SetLanguage(type);
    }

    public static bool SetLanguage(LanguageType type) {
        // Returns false without reloading when this language is already current.
        if (currLanguage == type) return false;
        currLanguage = type;
        // The choice is saved before the file is read, so it persists even when the path check
        // below returns false.
        PlayerPrefs.SetInt("currLanguage", (int)currLanguage);
        PlayerPrefs.Save();
        // The dictionary indexer throws KeyNotFoundException for a type with no path entry here,
        // such as UN_SET.
        string filePath = GetFiltePath(dictLanguagePath[currLanguage]);
        if (filePath == null) return false;
        // Old entries are dropped so that offsets from the previous file cannot resolve against
        // the new buffer.
        dictResult.Clear();
        dictHashKey.Clear();
        dictOriginalKey.Clear();
        data = new ByteArray(File.ReadAllBytes(filePath));
        // The file is read in this order: a count and that many (hash, offset) int pairs, then a
        // count and that many (string, offset) pairs, then the value strings. Add throws on a
        // duplicate hash or key.
        int num = data.Read_int();
        for (int i = 0; i < num; i++)
        {
            dictHashKey.Add(data.Read_int(), data.Read_int());
        }
        num = data.Read_int();
        for (int i = 0; i < num; i++)
        {
            dictOriginalKey.Add(data.Read_string(), data.Read_int());
        }
        valueStartPos = data.position;
        return true;
    }

    static string GetFiltePath(string fileName)
    {
        string path = FileUtils.GetAssetRoot() + fileName;
        if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(path))
        {
            path = Application.streamingAssetsPath + fileName;
        }
        return path;
    }

    public static string t(string key)
    {
        // Null in gives null out.
        if (key == null) return null;
        int hash = OtherUtil.GetCustomHash(key);
        int valueStartIndex;
        // The hash index is tried first. The string index is tried only on a hash miss.
        if (dictHashKey.TryGetValue(hash, out valueStartIndex) || dictOriginalKey.TryGetValue(key, out valueStartIndex))
        {
            string result;
            if (dictResult.TryGetValue(valueStartIndex, out result))
            {
                return result;
            }
            // The buffer is moved to an absolute position. For example, a valueStartPos of 500 and
            // an offset of 40 read the string starting at byte 540.
            data.position = valueStartPos + valueStartIndex;
            result = data.Read_string();
            dictResult.Add(valueStartIndex, result);
            return result;
        }
        // Unknown keys are returned as they are.
        return key;
    }

    public static string t(int number) {
        string money = string.Empty;
        // Integer division truncates. In CN, 12,345,678 gives "1kw" and 5,600 gives "5k". In other
        // languages, 2,500,000 gives "2m". Negative numbers fall through to plain digits.
        if (currLanguage == LanguageType.CN)
        {
            if (number >= 10000000)
            {
                money = string.Format("{0}kw", number / 10000000);
            }
            else if (number >= 1000)
            {
                money = string.Format("{0}k", number / 1000);
            }
            else
            {
                money = $"{number}";
            }
        }
        else
        {
            if (number >= 1000000000)
            {
                money = string.Format("{0}b", number / 1000000000);
            }
            else if (number >= 1000000)
            {
                money = string.Format("{0}m", number / 1000000);
            }
            else if (number >= 1000)
            {
                money = string.Format("{0}k", number / 1000);
            }
            else
            {
                money = $"{number}";
            }
        }
        return money;
    }
}
