using System;
using System.IO;
using UnityEngine;
using Xunit;

// The banned-word list and the text table are static and read the data files the build writes.
[Collection("GameData")]
public class TextDataTests
{
    static readonly string originalFile = Path.Combine(Application.streamingAssetsPath, "OriginalFile");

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

        Assert.Equal("What the ****, you ** and ****!", ForbiddenWordUtil.ReplaceKeyWords("What the FuCk, you 混蛋 and shit!"));
        Assert.Equal("shifty fun, no fault", ForbiddenWordUtil.ReplaceKeyWords("shifty fun, no fault"));
        Assert.True(ForbiddenWordUtil.ContainsSensitiveWord("傻逼"));
        Assert.False(ForbiddenWordUtil.ContainsSensitiveWord("a hello world"));
    }

    [Fact]
    public void TextsComeInTheChosenLanguageAndUnknownKeysComeBackAsThemselves()
    {
        T.SetLanguage(LanguageType.DE);
        Assert.Equal("Spiel starten", T.t("start_game"));
        Assert.Equal("Einstellungen", T.t("setting"));
        Assert.Equal(LanguageType.DE, (LanguageType)PlayerPrefs.GetInt("currLanguage"));

        T.SetLanguage(LanguageType.CN);
        Assert.Equal("开始游戏", T.t("start_game"));
        Assert.Equal("退出游戏", T.t("btn_exit_game"));
        Assert.Equal("no_such_text_key", T.t("no_such_text_key"));
        Assert.Null(T.t(null));

        Assert.False(T.SetLanguage(LanguageType.CN));
    }

    [Fact]
    public void EveryLanguageTheGameLoadsHoldsEveryKeyTheEnglishTableHolds()
    {
        string source = Path.Combine(Application.streamingAssetsPath, "..", "..", "data", "language", "en.tsv");
        string[] keys = Array.ConvertAll(Array.FindAll(File.ReadAllLines(source), line => line.Length > 0 && !line.StartsWith("#")), line => line.Split('\t')[0]);
        foreach (LanguageType language in new[] { LanguageType.CN, LanguageType.DE, LanguageType.JP, LanguageType.TW })
        {
            T.SetLanguage(language);
            Assert.Empty(Array.FindAll(keys, key => T.t(key) == key));
        }
    }
}
