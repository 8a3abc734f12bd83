/*
 * Round-trips values through the JSON and binary save classes on disk. One instance writes, then a
 * second with the same file name reads back after init, and each test deletes its file. The tests
 * also check what a missing key, an unsupported value type, a cleaned save and a corrupt binary
 * file lead to.
 */
using System;
using System.IO;
using ThinkingAnalytics;
using UnityEngine;
using Xunit;

// Saves go to the signed-in account's folder; with no store account signed in, that is "defaultUser".
[Collection("Engine")]
public class JsonSaveTests
{
    public JsonSaveTests()
    {
        // Points the persistent data path at a temp folder for this test process when none is set.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }
    }

    /// <summary>
    /// A fresh GUID per file keeps tests from reading one another's saves.
    /// </summary>
    static string NewName(string ext) => "test-" + Guid.NewGuid().ToString("N") + ext;

    [Fact]
    public void ARecordWrittenIsReadBackByANewSave()
    {
        string name = NewName(".json");
        BaseJSONSave save = new BaseJSONSave { fileName = name };
        save.init();
        // The embedded quotes check that the string survives being written as JSON and read back.
        save.setValue("name", "Mira \"the bold\"", false);
        save.setValue("level", 12, false);
        save.setValue("rate", 0.25f, false);
        save.setValue("gold", 1234567.5, false);
        save.setValue("slot", (byte)3, false);
        // Only this last call passes true, yet the new save below reads all six keys, so the
        // earlier values reach disk with this write.
        save.setValue("tutorial", true, true);

        BaseJSONSave back = new BaseJSONSave { fileName = name };
        back.init();

        Assert.True(File.Exists(BaseSave.getBasePath() + name));
        Assert.StartsWith(FileUtils.WritablePath + "defaultUser", BaseSave.getBasePath());
        Assert.True(back.getValue("name", out string s));
        Assert.Equal("Mira \"the bold\"", s);
        Assert.True(back.getValue("level", out int level));
        Assert.Equal(12, level);
        Assert.True(back.getValue("rate", out float rate));
        Assert.Equal(0.25f, rate);
        Assert.True(back.getValue("gold", out double gold));
        Assert.Equal(1234567.5, gold);
        Assert.True(back.getValue("slot", out byte slot));
        Assert.Equal(3, slot);
        Assert.True(back.getValue("tutorial", out bool tutorial));
        Assert.True(tutorial);
        File.Delete(BaseSave.getBasePath() + name);
    }

    [Fact]
    public void AMissingKeyOrAnUnsupportedTypeReadsNothing()
    {
        EngineHost.Log.Clear();
        string name = NewName(".json");
        BaseJSONSave save = new BaseJSONSave { fileName = name };
        save.init();
        save.setValue("when", new DateTime(2020, 1, 1), true);

        // A missing key returns false and leaves the out value at its default.
        Assert.False(save.getValue("nothing", out int nothing));
        Assert.Equal(0, nothing);
        // The DateTime write is refused with an error logged, not an exception thrown.
        Assert.Contains(EngineHost.Log, line => line.StartsWith("Error") && line.Contains("Saving type is not supported"));
        File.Delete(BaseSave.getBasePath() + name);
    }

    [Fact]
    public void ACleanedSaveForgetsItsValues()
    {
        string name = NewName(".json");
        BaseJSONSave save = new BaseJSONSave { fileName = name };
        save.init();
        save.setValue("level", 4, true);

        // save() writes the emptied record, so a fresh instance finds no level.
        save.cleanData();
        save.save();

        BaseJSONSave back = new BaseJSONSave { fileName = name };
        back.init();
        Assert.False(back.getValue("level", out int level));
        File.Delete(BaseSave.getBasePath() + name);
    }

    [Fact]
    public void ABinarySaveIsReadBackByANewSave()
    {
        string name = NewName(".sg");
        BaseBinarySave save = new BaseBinarySave();
        save.init(name);
        save.setSavedObj("options", new byte[] { 1, 2, 3 }, true);

        BaseBinarySave back = new BaseBinarySave();
        back.init(name);

        Assert.True(back.getSavedObj("options", out byte[] bytes));
        Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
        File.Delete(BaseSave.getBasePath() + name);
    }

    [Fact]
    public void ABrokenBinarySaveIsDeletedAndReported()
    {
        string name = NewName(".sg");
        string path = BaseSave.getBasePath() + name;
        // Plain text where a binary save is expected.
        File.WriteAllText(path, "not a save");

        BinaryData data = BaseSave.tryGetSaveData(name);

        // A broken file still yields a data object, while the file itself is deleted and a
        // BASE_SAVE_ERROR event carrying its path is tracked.
        Assert.NotNull(data);
        Assert.False(File.Exists(path));
        Assert.Contains(ThinkingAnalyticsAPI.Tracked, e => e.Name == "BASE_SAVE_ERROR" && (string)e.Properties["path"] == path);
    }
}
