using System.Collections.Generic;
using LDtkUnity;
using LdtkMap;
using UnityEngine;
using Xunit;
using Grid = LdtkMap.Grid;

/// <summary>
/// The map collision rules the movement code rests on, asked the way the scene asks them (through
/// Scene.MapManager), over one room built the way the level loader builds it.
/// </summary>
[Collection("Engine")]
public class MapDetectorTests
{
    // One room of 12 x 6 cells at the origin; rows as the level file stores them, top row first.
    // '#' wall, '-' platform, '~' water, 'H' ladder, '.' empty. The floor has a pit at x 6-8.
    static readonly string[] Rows =
    {
        "############",
        "#..........#",
        "#.--.....H.#",
        "#........H.#",
        "#.~~.....H.#",
        "######...###",
    };

    static Scene.MapManager BuildMap()
    {
        EngineHost.Reset();
        MapMgr.Instance.resetMapParams();
        GameObject level = new GameObject("Level_0");
        level.AddComponent<LDtkFields>().SetValue("RoomType", "Battle");
        level.AddComponent<LDtkComponentLevel>().BorderRect = new Rect(0f, 0f, Rows[0].Length, Rows.Length);
        Room room = level.AddComponent<Room>();
        room._PathDic = new Dictionary<string, string>();
        // The room's materials load from Resources, the game's mode without asset bundles (none
        // are here).
        Global.USE_BUNDLE_RES = false;
        room.init();
        Global.USE_BUNDLE_RES = true;
        // As LevelFactory.createSingleLevel fills it: ground type in the high nibble, ladder flag
        // in the low one, row by row from the top.
        room._groundIntGrids = new byte[Rows.Length * Rows[0].Length];
        for (int i = 0; i < room._groundIntGrids.Length; i++)
        {
            char c = Rows[i / Rows[0].Length][i % Rows[0].Length];
            byte ground = (byte)(c == '#' ? 1 : c == '-' ? 2 : c == '~' ? 3 : 0);
            room._groundIntGrids[i] = Tools.setGroundInfo(ground, (byte)(c == 'H' ? 1 : 0));
        }
        room.onCreatingFinish();
        MapMgr.Instance.addNewRoom(room);
        return Scene.MapManager.Instance;
    }

    [Fact]
    public void MovesStopAtTheFirstSolidCellAndOnlyAFallLandsOnAPlatform()
    {
        Scene.MapManager map = BuildMap();
        VInt2 rect = new VInt2(600, 500);
        VInt2 end;

        // Falling onto the platform row (top at 4000), or through it to the floor when filtered.
        Assert.True(map.CheckCollide(new VInt2(2500, 4400), rect, new VInt2(2500, 0), out end));
        Assert.Equal(new VInt2(2500, 4000), end);
        Assert.True(map.CheckCollide(new VInt2(2500, 4400), rect, new VInt2(2500, 0), out end, true));
        Assert.Equal(new VInt2(2500, 1000), end);

        // Rising passes the platform and stops under the ceiling (bottom at 5000).
        Assert.True(map.CheckCollide(new VInt2(2500, 1000), rect, new VInt2(2500, 4800), out end));
        Assert.Equal(new VInt2(2500, 4500), end);

        // Sideways the ladder does not block, the side walls do; the rect ends touching them.
        Assert.True(map.CheckCollide(new VInt2(3500, 2000), rect, new VInt2(11800, 2000), out end));
        Assert.Equal(new VInt2(10700, 2000), end);
        Assert.True(map.CheckCollide(new VInt2(3500, 2000), rect, new VInt2(0, 2000), out end));
        Assert.Equal(new VInt2(1300, 2000), end);

        // A free move reports no hit and ends where it was going.
        Assert.False(map.CheckCollide(new VInt2(3500, 2000), rect, new VInt2(5500, 2000), out end));
        Assert.Equal(new VInt2(5500, 2000), end);
    }

    [Fact]
    public void AGrownRectSunkInGroundIsLiftedOutNotShovedIntoThePitOrThroughTheCeiling()
    {
        Scene.MapManager map = BuildMap();

        // 10 below the floor top at the pit's edge: lifting by 10 beats sliding over the pit.
        Assert.Equal(new VInt2(5500, 1000),
            map.AmendPosition(new VInt2(5500, 990), new VInt2(600, 500), new VInt2(1400, 1000)));

        // Grown into the ceiling while standing on the floor: nothing frees it, it stays.
        Assert.Equal(new VInt2(5500, 1000),
            map.AmendPosition(new VInt2(5500, 1000), new VInt2(600, 500), new VInt2(600, 4500)));
    }

    [Fact]
    public void WaterLadderAndPlatformAreToldApart()
    {
        Scene.MapManager map = BuildMap();
        VInt2 rect = new VInt2(600, 500);

        VInt2 surface;
        Assert.True(map.isWater(new VInt2(2500, 1000), rect, out surface));
        Assert.Equal(new VInt2(2500, 2000), surface);
        Assert.False(map.isWater(new VInt2(2500, 2100), rect, out surface));

        Grid ladder = map.detectingArea(new VInt2(9500, 1000), new VInt2(600, 1000), GroundType.Ladder);
        Assert.Equal(new VInt2(9000, 1000), ladder.pos);
        Assert.True(map.onlyLadder(new VInt2(9500, 1000), rect));
        Assert.True(map.detectingArea(new VInt2(7500, 1000), rect, GroundType.Ladder).isNull());

        // IsLandingOnCross probes a 20-high strip 30 below the feet.
        VInt2 strip = new VInt2(600, 20);
        Assert.True(map.onlyPlatform(new VInt2(2500, 4000 - 30), strip));
        Assert.False(map.onlyPlatform(new VInt2(2500, 1000 - 30), strip));
    }
}
