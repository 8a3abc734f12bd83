using System;
using System.IO;
using Xunit;

// On the first launch the game takes its language from the store client, which reports this
// machine's GAME_LANGUAGE setting ("en" unless set).
[Collection("GameData")]
public class StoreLanguageTests
{
    public StoreLanguageTests()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }
    }

    [Fact]
    public void TheFirstLaunchTakesTheStoreLanguageAndLaterLaunchesKeepTheirs()
    {
        // The started game has read its saves before the title opens.
        GameSaveMgr.Instance.init();
        SystemSettingMgr settings = Singleton<SystemSettingMgr>.Instance;
        settings.initSettingParams();
        // The save manager is up before the title screen shows, as GameMain starts it.
        GameSaveMgr.Instance.getSystemOption();
        try
        {
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", "de");
            settings.needSetLan = true;
            new LoginUI().getUserLanguage();
            Assert.Equal("de", settings.getLanguage());
            // Saved, so the game that Start Game begins (GameSaveMgr.init) keeps it.
            GameSaveMgr.Instance.init();
            Assert.Equal("de", settings.getLanguage());

            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
            new LoginUI().getUserLanguage();
            Assert.Equal("en", settings.getLanguage());

            // Not the first launch: the saved choice stays.
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", "ja");
            settings.needSetLan = false;
            new LoginUI().getUserLanguage();
            Assert.Equal("en", settings.getLanguage());
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        }
    }
}
