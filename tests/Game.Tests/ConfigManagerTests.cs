/*
 * Checks ConfigManager's loading of a binary config file made of sections, each built by
 * DataFiles.BuildSection from tab-separated text with a name:type header. Load writes sections to
 * a temporary file, reloads the manager with a cleared log, deletes the file and caches global and
 * talent_skill. The tests cover the shipped config, typed read-back, and skipping of a section
 * with a bad length or an unknown table.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("GameData")]
public class ConfigManagerTests
{
    /// <summary>
    /// SACRED_COST is stored as the string 5,10. The tests read it back both raw and split by
    /// GetIntArray into 5 and 10.
    /// </summary>
    const string GLOBAL = "id:int\tkey:string\tvalue:string\n1\tHOME_MAP_ID\t1001\n2\tSACRED_COST\t5,10\n";
    /// <summary>
    /// The int[] columns accept both 1,2 and the braced {150,200}, as the read-back of re_rigor and
    /// re_damage_ratio shows.
    /// </summary>
    const string TALENT = "id:int\tdesc:string\tgroup:int\tlevel:int\tequip_type:int\tskill:int\tair_skill:int\tsquat_skill:int\tre_cost:int\tre_cd:int\tre_rigor:int[]\tre_self_buff:int\tre_aim_buff:int\tre_aim_buff_odds:int\tre_damage_ratio:int[]\n" +
        "31\tSpin\t4\t1\t1\t900\t901\t902\t10\t20\t1,2\t0\t0\t0\t{150,200}\n";

    static void Load(params byte[][] sections)
    {
        string path = Path.Combine(Path.GetTempPath(), "config-" + Guid.NewGuid().ToString("N") + ".bt");
        using (FileStream fs = File.Create(path))
        {
            foreach (byte[] section in sections)
            {
                fs.Write(section, 0, section.Length);
            }
        }
        // Uninitialize drops what an earlier load held, and clearing the log lets a test count
        // only this load's messages.
        ConfigManager.GetInstance().Uninitialize();
        EngineHost.Log.Clear();
        ConfigManager.GetInstance().Initialize(path);
        File.Delete(path);
        // As GameMain does after loading.
        Cfgglobal.CacheAll();
        Cfgtalent_skill.CacheAll();
    }

    [Fact]
    public void TheBuiltConfigLoadsEveryTable()
    {
        ConfigManager.GetInstance().Uninitialize();
        EngineHost.Log.Clear();
        ConfigManager.GetInstance().Initialize(Path.Combine(Application.streamingAssetsPath, "OriginalFile", "config.bt"));

        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error"));
        Assert.True(Cfgglobal.CacheAll());
        Assert.True(Cfgtalent_skill.CacheAll());
        // A table with no rows yet is still there, empty rather than missing.
        Assert.NotNull(Cfgtask.GetAll());
        Assert.NotNull(Cfgskill.GetAll());
    }

    [Fact]
    public void RowsReadBackThroughInitialize()
    {
        Load(DataFiles.BuildSection("global", GLOBAL), DataFiles.BuildSection("talent_skill", TALENT));

        Assert.Equal(1001, Cfgglobal.HOME_MAP_ID);
        Assert.Equal(new[] { 5, 10 }, Cfgglobal.GetIntArray("SACRED_COST"));
        Cfgtalent_skill row = Cfgtalent_skill.GetByGroupAndLevel(4, 1);
        Assert.Equal("Spin", row.desc);
        Assert.Equal(902, row.squat_skill);
        Assert.Equal(new[] { 150, 200 }, row.re_damage_ratio);
    }

    [Fact]
    public void ASectionWhoseLengthDisagreesIsSkippedToItsStatedEnd()
    {
        // The global section claims three more bytes than its table reads, and a section of an
        // unknown table follows; both are logged and jumped over, and the next table still loads.
        byte[] global = DataFiles.BuildSection("global", GLOBAL);
        ByteArray padded = new ByteArray(global.Length + 3);
        padded.Write(global, 0, global.Length);
        padded.Write((byte)0x7F);
        padded.Write((byte)0x7F);
        padded.Write((byte)0x7F);
        // Rewinding to 0 and writing the int replaces the section's leading length with
        // global.Length + 3, so its stated end lies past the three 0x7F bytes.
        padded.position = 0;
        padded.Write(global.Length + 3);
        byte[] unknown = DataFiles.BuildSection("no_such_table", GLOBAL);

        Load(padded.bt, unknown, DataFiles.BuildSection("talent_skill", TALENT));

        // Exactly two lines carry the message: one for the overlong global section and one for the
        // unknown table.
        Assert.Equal(2, EngineHost.Log.FindAll(line => line.Contains("解析配置错误")).Count);
        Assert.Equal("5,10", Cfgglobal.Get("SACRED_COST"));
        Assert.Equal(new[] { 1, 2 }, Cfgtalent_skill.Get(31).re_rigor);
    }
}
