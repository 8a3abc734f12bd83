/*
 * Checks the banned-word filter and the language text table against the data files the build
 * writes. One test masks words inside sentences. Another switches languages and reads texts back.
 * The last gathers every key from the English table and from T.t literals in the source, and
 * requires each loaded language to hold them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The banned-word list and the text table are static and read the data files the build writes.
[Collection("GameData")]
public class TextDataTests
{
    /// <summary>
    /// Both the banned-word list and the text tables are read from under StreamingAssets.
    /// </summary>
    static readonly string originalFile = Path.Combine(Application.streamingAssetsPath, "OriginalFile");

    /// <summary>
    /// The folder is set only when unset, so one chosen earlier in the process stays.
    /// </summary>
    public TextDataTests()
    {
        // T saves the chosen language to PlayerPrefs; keep that out of the user's folders.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }
    }

    [Fact]
    public void BannedWordsAreMaskedInsideASentenceAndTheRestIsKept()
    {
        ForbiddenWordUtil.Init(Path.Combine(originalFile, "forbiddenword.bt"));

        // Each banned word becomes one asterisk per character, whatever its case: FuCk gives four,
        // the two-character word gives two.
        Assert.Equal("What the ****, you ** and ****!", ForbiddenWordUtil.ReplaceKeyWords("What the FuCk, you 混蛋 and shit!"));
        // Words that only share letters with listed ones, such as shifty, come back unchanged.
        Assert.Equal("shifty fun, no fault", ForbiddenWordUtil.ReplaceKeyWords("shifty fun, no fault"));
        Assert.True(ForbiddenWordUtil.ContainsSensitiveWord("傻逼"));
        Assert.False(ForbiddenWordUtil.ContainsSensitiveWord("a hello world"));
    }

    [Fact]
    public void TextsComeInTheChosenLanguageAndUnknownKeysComeBackAsThemselves()
    {
        // SetLanguage also stores the choice in PlayerPrefs under currLanguage, which the next
        // assertion reads back.
        T.SetLanguage(LanguageType.DE);
        Assert.Equal("Spiel starten", T.t("start_game"));
        Assert.Equal("Einstellungen", T.t("setting"));
        Assert.Equal(LanguageType.DE, (LanguageType)PlayerPrefs.GetInt("currLanguage"));

        T.SetLanguage(LanguageType.CN);
        Assert.Equal("开始游戏", T.t("start_game"));
        Assert.Equal("退出游戏", T.t("btn_exit_game"));
        // An unknown key comes back as itself, and null comes back as null.
        Assert.Equal("no_such_text_key", T.t("no_such_text_key"));
        Assert.Null(T.t(null));

        // Choosing the language already in use returns false.
        Assert.False(T.SetLanguage(LanguageType.CN));
    }

    [Fact]
    public void EveryLanguageTheGameLoadsHoldsEveryKeyOfTheEnglishTableAndEveryKeyTheCodeNames()
    {
        // Two levels above StreamingAssets, where the data and src folders are read.
        string root = Path.Combine(Application.streamingAssetsPath, "..", "..");
        string[] lines = File.ReadAllLines(Path.Combine(root, "data", "language", "en.tsv"));
        // A key is the first tab-separated column of each non-empty line of en.tsv that does not
        // start with #.
        HashSet<string> keys = new HashSet<string>(Array.ConvertAll(Array.FindAll(lines, line => line.Length > 0 && !line.StartsWith("#")), line => line.Split('\t')[0]));
        foreach (string file in Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories))
        {
            // Only T.t calls with a single string literal match; keys built at run time are not
            // gathered.
            foreach (Match literal in Regex.Matches(File.ReadAllText(file), "\\bT\\.t\\(\"([^\"]*)\"\\)"))
                keys.Add(literal.Groups[1].Value);
        }
        foreach (LanguageType language in new[] { LanguageType.EN, LanguageType.CN, LanguageType.DE, LanguageType.JP, LanguageType.TW })
        {
            T.SetLanguage(language);
            // Unknown keys return as themselves, so a key that comes back unchanged is missing
            // from that language.
            Assert.Empty(keys.Where(key => T.t(key) == key));
        }
    }
}
