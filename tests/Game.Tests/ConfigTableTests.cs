/*
 * Round-trips config data through the binary form the game loads. DataFiles.BuildSection turns
 * tab-separated text into a section. OpenSection skips that section's length slot and name so a
 * table's FillBinary can read the rows. The tests then query rows, secondary lookups and the
 * statics derived from them. The static tables are cleared before and after each test, so rows
 * from one load never carry into the next.
 */
using System;
using UnityEngine;
using Xunit;

// Config tables are static; these tests share one collection so they never run side by side.
[Collection("GameData")]
public class ConfigTableTests : IDisposable
{
    // FillBinary keeps the count of rows already read; ConfigManager.Uninitialize clears it
    // between loads, and so do these tests, before and after.
    public ConfigTableTests()
    {
        // Clearing here as well as in Dispose means a test starts empty even if an earlier test in
        // the collection loaded these tables.
        Dispose();
    }

    public void Dispose()
    {
        Cfgglobal.Clear();
        Cfgtalent_skill.Clear();
        Cfgequip_enhancement.Clear();
    }

    // A section as the builder writes it, handed to the table's own FillBinary the way
    // ConfigManager.LoadCfgBinary does: past the 4-byte length slot and the table name.
    static ByteArray OpenSection(string table, string tsv)
    {
        byte[] section = DataFiles.BuildSection(table, tsv);
        ByteArray ba = new ByteArray(section.Length);
        ba.Write(section, 0, section.Length);
        // Position 4 skips the length slot; the name assert then checks the section layout before
        // the table reads its rows.
        ba.position = 4;
        Assert.Equal(table, ba.Read_string());
        return ba;
    }

    [Fact]
    public void RowsReadBackWithEveryColumnKind()
    {
        // Row 7 covers an escaped newline in text, a negative int, a value above 65535, a braced
        // int array and an empty array cell. Row 8 covers an empty string and a
        // semicolon-separated array.
        Cfgtalent_skill.FillBinary(OpenSection("talent_skill",
            "id:int\tdesc:string\tgroup:int\tlevel:int\tequip_type:int\tskill:int\tair_skill:int\tsquat_skill:int\tre_cost:int\tre_cd:int\tre_rigor:int[]\tre_self_buff:int\tre_aim_buff:int\tre_aim_buff_odds:int\tre_damage_ratio:int[]\n" +
            "7\tBurst\\nof light\t3\t2\t1\t-40\t0\t0\t100000\t2500\t{10,20,30}\t0\t0\t0\t\n" +
            "8\t\t3\t1\t3\t41\t42\t43\t0\t0\t\t5\t6\t7\t1;2\n"));
        Cfgequip_enhancement.FillBinary(OpenSection("equip_enhancement",
            "id:int\tlevel:int\tequation:int\titems:int[][]\textractors_back_percent:int\n" +
            "1\t4\t2\t{50001,3},{50002,10}\t60\n"));

        Cfgtalent_skill row = Cfgtalent_skill.Get(7);
        Assert.Equal("Burst\nof light", row.desc);
        Assert.Equal(-40, row.skill);
        Assert.Equal(100000, row.re_cost);
        Assert.Equal(new[] { 10, 20, 30 }, row.re_rigor);
        Assert.Empty(row.re_damage_ratio);
        // Assert.Same shows the group-and-level lookup hands back the very row object that Get
        // returns.
        Assert.Same(row, Cfgtalent_skill.GetByGroupAndLevel(3, 2));
        Cfgtalent_skill other = Cfgtalent_skill.GetByGroupAndLevel(3, 1);
        Assert.Equal("", other.desc);
        Assert.Equal(new[] { 41, 42, 43 }, new[] { other.skill, other.air_skill, other.squat_skill });
        Assert.Equal(new[] { 5, 6, 7 }, new[] { other.re_self_buff, other.re_aim_buff, other.re_aim_buff_odds });
        Assert.Equal(new[] { 1, 2 }, other.re_damage_ratio);
        // An id absent from the data yields null rather than throwing.
        Assert.Null(Cfgtalent_skill.Get(9));

        int[][] items = Cfgequip_enhancement.Get(1).items;
        Assert.Equal(new[] { 50001, 3 }, items[0]);
        Assert.Equal(new[] { 50002, 10 }, items[1]);
        Assert.Equal(60, Cfgequip_enhancement.Get(1).extractors_back_percent);
    }

    [Fact]
    public void GlobalValuesParseAsTheKeysAskAndFillTheirStatics()
    {
        Cfgglobal.FillBinary(OpenSection("global",
            "id:int\tkey:string\tvalue:string\n" +
            "1\tMAX_FALL_SPEED\t25\n" +
            "2\tCOMBO_HIT_TIME\t2\n" +
            "3\tAUTO_TALK_DISTANCE\t50000\n" +
            "4\tSACRED_COST\t{1,2};3\n" +
            "5\tSOME_RATIO\t0.75\n" +
            "6\tWORLD_TABLE\t{1,2},{3,4}\n" +
            "7\tDROP_SFX\ta;b,c\n"));
        // CacheAll must follow FillBinary to fill the named statics. The asserts trace its
        // conversions: 25 becomes -25, 2 becomes 2000, and 50000 is squared to 2500000000, which
        // needs a long.
        Cfgglobal.CacheAll();

        Assert.Equal(-25, Cfgglobal.MAX_FALL_SPEED);
        Assert.Equal(2000, Cfgglobal.COMBO_HIT_TIME);
        Assert.Equal(2500000000L, Cfgglobal.sqrAUTO_TALK_DISTANCE);
        Assert.Equal(new[] { "a", "b", "c" }, Cfgglobal.DROP_SFX);
        Assert.Equal(new[] { 1, 2, 3 }, Cfgglobal.GetIntArray("SACRED_COST"));
        Assert.Equal(0.75f, Cfgglobal.GetFloat("SOME_RATIO"));
        Assert.Equal(new[] { 3, 4 }, Cfgglobal.GetIntArray2d("WORLD_TABLE")[1]);
        // GetInt gives -1 both for a value that is not an integer and for a key that is absent.
        Assert.Equal(-1, Cfgglobal.GetInt("SOME_RATIO"));
        Assert.Equal(-1, Cfgglobal.GetInt("NO_SUCH_KEY"));
        Assert.Null(Cfgglobal.Get("NO_SUCH_KEY"));
    }

    [Fact]
    public void OtherValueKindsKeepTheirStoredForm()
    {
        // The kinds no table column uses yet but the game's data stores: floats as truncated
        // thousandths, longs split by 2147483647, text ids, vectors, nested blocks.
        ByteArray ba = new ByteArray(256);
        // Read back as 1.234: the stored form keeps whole thousandths and drops the rest.
        ba.Write(1.2345f);
        ba.Write(-0.5f);
        ba.Write(5000000000L);
        ba.Write(-123456789);
        // These ints are read as text ids: 42 comes back as "42" and -1 as an empty string.
        ba.Write(42);
        ba.Write(-1);
        ba.WriteAsVector3("[1.5,-2,0.25]");
        // Only two components are given, and the value reads back as Vector3.zero.
        ba.WriteAsVector3("1,2");
        ba.Write(new VInt2(-1500, 70000));
        ba.Write("文字");
        ByteArray inner = new ByteArray(8);
        inner.Write(300);
        // The nested block carries its own size, so ReadByteArray returns it as a separate buffer.
        ba.Write(inner);
        // This trailing -5 is what the final ReadByteArray takes as a block size.
        ba.Write(-5);

        // Copying exactly length bytes into a fresh buffer lets reading start at 0 over only what
        // was written.
        ByteArray read = new ByteArray(ba.length);
        read.Write(ba.bt, 0, ba.length);
        read.position = 0;
        Assert.Equal(1.234, read.Read_float(), 5);
        Assert.Equal(-0.5f, read.Read_float());
        Assert.Equal(5000000000L, read.Read_long());
        Assert.Equal(-123456789, read.Read_int());
        Assert.Equal("42", read.Read_localize());
        Assert.Equal("", read.Read_localize());
        Vector3 v = read.Read_vector3();
        Assert.Equal(new[] { 1.5, -2.0, 0.25 }, new[] { Math.Round(v.x, 5), Math.Round(v.y, 5), Math.Round(v.z, 5) });
        Assert.Equal(Vector3.zero, read.Read_vector3());
        Assert.Equal(new VInt2(-1500, 70000), read.Read_vint2());
        Assert.Equal("文字", read.Read_string());
        Assert.Equal(300, read.ReadByteArray().Read_int());
        // A block whose stated size runs past the end is refused, not read.
        Assert.Null(read.ReadByteArray());
    }
}
