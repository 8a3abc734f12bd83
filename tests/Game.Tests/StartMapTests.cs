using System;
using System.IO;
using System.Reflection;
using LdtkMap;
using UnityEngine;
using Xunit;

/// <summary>
/// The start map (map 1001) built as the loading state builds it, from the data files: two rooms
/// joined at a side connector, the player's anchor in the first, its ground as the level file has it.
/// </summary>
[Collection("Engine")]
public class StartMapTests
{
    [Fact]
    public void TheStartMapIsTwoRoomsJoinedSideBySide()
    {
        // The save folder the tests share (see JsonSaveTests), holding no map route.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }
        EngineHost.Reset();
        typeof(ResCenter).GetField("hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ConfigManager.GetInstance().Uninitialize();
        ConfigManager.GetInstance().Initialize(Path.Combine(Application.streamingAssetsPath, "OriginalFile", "config.bt"));
        // The Launcher's camera, kept across scenes: the background hangs under it.
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        EngineHost.Log.Clear();

        bool built = false;
        Scene.MapManager.Instance.Init(Cfgmap.Get(1001), 0, () => built = true);

        Assert.True(built);
        TestGame.AssertNoErrors();
        Room[] rooms = Scene.MapManager.Instance.getAllRooms();
        Assert.Equal(2, rooms.Length);
        // The second room lies against the first one's east side, the two openings joined.
        Assert.Equal(Vector3.zero, rooms[0].transform.position);
        Assert.Equal(new Vector3(40, 0, 0), rooms[1].transform.position);
        Assert.Equal(connectorUser.Lchild, rooms[0]._dirConnectors["e"][0]._user);
        Assert.Equal(connectorUser.Parent, rooms[1]._dirConnectors["w"][0]._user);
        EntityInfo anchor = Assert.Single(Scene.MapManager.Instance.getEntitiesByType(PointType.Anchor));
        Assert.Equal(new Vector3(4, 1, 0), anchor.worldPos);

        // Cells of the start room (local thousandths): floor, the east opening, the platform, the
        // ladder and the end of the ledge it leads to, which the ledge's drop makes a corner.
        Assert.Equal(1, rooms[0].getGroundValueByPos(new VInt2(4500, 500)));
        Assert.Equal(0, rooms[0].getGroundValueByPos(new VInt2(39500, 4500)));
        Assert.Equal(1, rooms[0].getGroundValueByPos(new VInt2(39500, 5500)));
        Assert.Equal(2, rooms[0].getGroundValueByPos(new VInt2(12500, 4500)));
        Assert.Equal(new byte[] { 0, 1 }, rooms[0].getLevelGridValueByPos(new VInt2(30500, 8500)));
        Assert.Equal((byte)GroundType.LeftPlatformCorner, rooms[0].getGroundValueByPos(new VInt2(27500, 9500)));
        // Walking along the floor from the first room into the second meets nothing.
        Assert.False(Scene.MapManager.Instance.CheckCollide(new VInt2(36000, 1000), new VInt2(600, 1800), new VInt2(44000, 1000), out VInt2 end));
        Assert.Equal(new VInt2(44000, 1000), end);
    }
}
