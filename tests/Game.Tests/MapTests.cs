using System;
using System.IO;
using System.Reflection;
using LdtkMap;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using Xunit;

/// <summary>
/// The map of many rooms (map 1002, style mine), reached the Player's way through the start map's
/// portal: built from its map_level script, walked room to room, its elements used, its map screens
/// opened, its render helpers read back, its elements' states kept by the save.
/// </summary>
[Collection("Engine")]
public class MapTests : GameTests
{
    static void Hold(Key key, float seconds)
    {
        TestGame.Hold(key, seconds);
        EngineHost.RunSeconds(0.3f);
    }

    // The interaction key, held over a logic frame (50 ms), then what it starts played out.
    static void Use(float seconds)
    {
        Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(seconds);
    }

    static T Element<T>(int mapElementId) where T : BaseLgcElement
    {
        return (T)LogicScene.Instance.GetByMapElementId(mapElementId);
    }

    // A new game on a first launch, then along the start map to the portal in its second room, and
    // through it.
    static LgcPlayer EnterTheMine()
    {
        TestGame.Launch();
        EngineHost.RunSeconds(8);
        TestGame.Press(Key.Escape);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(6);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        Hold(Key.D, 7.9f);
        Use(1.5f);
        Assert.Equal(1002, LogicScene.Instance.mapId);
        return LogicScene.Instance.self;
    }

    [Fact]
    public void TheMapIsBuiltFromItsScriptWithItsBranchAndItsUnusedOpeningBlocked()
    {
        EngineHost.Reset();
        typeof(ResCenter).GetField("hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ConfigManager.GetInstance().Uninitialize();
        ConfigManager.GetInstance().Initialize(Path.Combine(Application.streamingAssetsPath, "OriginalFile", "config.bt"));
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        MapManager.Instance.Init(Cfgmap.Get(1002), 0, () => { });

        // Start:1:1|Battle:1:2|---1003|Exit:1:3, level 1003 being Event:1:4: the battle room's left
        // child is the end room, its right child (the branch) the event room; each node's room is
        // the one of its type and index.
        Assert.Equal("Start:1:1|Battle:2:2|Exit:3:4|Event:4:3", MapTree.Instance.getMapTreeStringPreorder());
        // (A type's count repeats it; its index may be a range, a number above 100 is an index.)
        Assert.Equal("Battle:2-3|Battle:2-3|Exit:102|---1003", Tools.spreadLevelDescription("Battle:2:2-3|Exit:102|---1003"));
        Room[] rooms = MapManager.Instance.getAllRooms();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Array.ConvertAll(rooms, r => r._roomName));
        // Each room set against its parent's connector, the openings lined up: east, east (two
        // cells lower, as the end room's floor is thicker), north; the block against the end room's
        // east opening, which no room uses.
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(40, 0, 0), new Vector3(80, -2, 0), new Vector3(60, 30, 0), new Vector3(120, -2, 0) },
            Array.ConvertAll(rooms, r => r.transform.position));
        Assert.Equal(connectorUser.Lchild, rooms[1]._dirConnectors["e"][0]._user);
        Assert.Equal(connectorUser.Rchild, rooms[1]._dirConnectors["n"][0]._user);
        Assert.Equal(connectorUser.Parent, rooms[3]._dirConnectors["s"][0]._user);
        Assert.Equal(connectorUser.Block, rooms[2]._dirConnectors["e"][0]._user);
        Assert.Equal("Block", rooms[4]._roomType);
        // Elements from the rooms' logic positions and from the start room's _entTiles (the box).
        Assert.Contains(MapMgr.Instance.lstEntities, e => e.logicID == 2011 && e.worldPos == new Vector3(18, 1, 0));
        Assert.Equal(2, MapMgr.Instance.lstEntities.FindAll(e => e.logicID == 2008).Count);
        // The end room holds water; its floor has a pool of it.
        Assert.True(rooms[2].hasWater);
        Assert.True(MapManager.Instance.isWater(new VInt2(105000, 0), new VInt2(700, 1800), out VInt2 surface));
        Assert.Equal(1000, surface.y);
    }

    [Fact]
    public void APlayerWalksTheMineThroughItsDoorTrapLiftAndTeleporterAndOpensItsMaps()
    {
        LgcPlayer player = EnterTheMine();
        Assert.Equal(new VInt2(4000, 1000), player.pos);

        // The lever opens the door: it rises out of the way.
        Hold(Key.D, 2.4f);
        Use(2);
        LgcDoor door = Element<LgcDoor>(2004);
        Assert.Equal(new VInt2(30000, 5000), door.pos);
        // Through it into the battle room, whose trigger shows a line and shuts the door behind.
        Hold(Key.D, 4f);
        Assert.True(player.pos.x > 40000);
        Assert.NotNull(UI.UIManager.Instance.FindScene<CinemaUI>());
        EngineHost.RunSeconds(3.5f);
        Assert.Null(UI.UIManager.Instance.FindScene<CinemaUI>());
        // Across the spikes that are up, to the lift's switch, which calls the lift down.
        Hold(Key.D, 3.1f);
        Assert.Equal(new VInt2(30000, 1000), door.pos);
        Assert.Equal(450, player.GetAttr(AttrType.HP));
        Use(3);
        LgcElevator lift = Element<LgcElevator>(2008);
        Assert.Equal(new VInt2(72000, 1000), lift.pos);
        // On it, the lift carries the player up into the room above.
        Hold(Key.D, 1.1f);
        Use(4);
        Assert.Equal(31000, player.pos.y);
        Assert.Equal(new VInt2(72000, 31000), lift.pos);
        // The teleporter there opens the map to choose the other one found, by the start.
        Hold(Key.D, 2.8f);
        Use(1);
        Assert.NotNull(UI.UIManager.Instance.FindScene<MapUI>());
        TestGame.Press(Key.LeftArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(5);
        Assert.Equal(new VInt2(9000, 1000), player.pos);

        // The map screen by Tab shows the map seen so far, moved by the arrows and scaled by C.
        TestGame.Press(Key.Tab);
        EngineHost.RunSeconds(0.5f);
        RectTransform content = (RectTransform)GameObject.Find("map_ui.prefab(Clone)").transform.Find("View/Content");
        Vector2 shown = content.anchoredPosition;
        Hold(Key.UpArrow, 0.5f);
        Assert.True(content.anchoredPosition.y > shown.y);
        Hold(Key.C, 0.5f);
        Assert.True(content.localScale.x > 1);
        TestGame.Press(Key.Tab);
        Assert.Null(UI.UIManager.Instance.FindScene<MapUI>());
        // The minimap's map button opens it too.
        InputSystemUIInputModule.PointerTarget = GameObject.Find("mini_map_ui.prefab(Clone)").transform.Find("Panel/MapButton").gameObject;
        Mouse.current.SetPressed("leftButton", true);
        EngineHost.Step();
        Mouse.current.SetPressed("leftButton", false);
        EngineHost.Step();
        InputSystemUIInputModule.PointerTarget = null;
        Assert.NotNull(UI.UIManager.Instance.FindScene<MapUI>());
        Assert.NotEmpty(SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskData);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheMapScreenPansRightUntilTheMapMeetsTheViewsRightSide()
    {
        EnterTheMine();
        TestGame.Press(Key.Tab);
        EngineHost.RunSeconds(0.5f);
        RectTransform view = (RectTransform)GameObject.Find("map_ui.prefab(Clone)").transform.Find("View");
        RectTransform content = (RectTransform)view.Find("Content");
        int mapWidth = content.Find("Map").GetComponent<UnityEngine.UI.RawImage>().texture.width;
        // Held right, the map moves right, step by step (16 UI units), as far as the view's right side.
        Hold(Key.RightArrow, 3f);
        Assert.InRange(content.anchoredPosition.x + mapWidth, view.rect.width - 16, view.rect.width);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheOtherElementsAndTheRenderHelpersDoTheirPartAndTheSaveKeepsTheElementsStates()
    {
        LgcPlayer player = EnterTheMine();

        // The render helpers as the map set them up: the fog under the camera, the back layer on the
        // style's normal map, the player's light from the map's row, the background's layers.
        Assert.Contains(MapMgr.Instance.cameraStuff, go => go != null && go.name.StartsWith("fog") && go.transform.parent == Camera.main.transform);
        Renderer back = MapMgr.Instance.curRooms[0].transform.Find("Behind").GetComponent<Renderer>();
        Assert.Equal(NormalMapCreator.Instance.bgModuleShader, back.material.shader);
        Assert.Equal("background", back.sortingLayerName);
        UnityEngine.Rendering.Universal.Light2D light = RenderScene.Instance.self.root.GetComponentInChildren<UnityEngine.Rendering.Universal.Light2D>();
        Assert.Equal(9f, light.pointLightOuterRadius);
        Transform far = MapMgr.Instance.curParallaxBg.transform.Find("Far"), near = MapMgr.Instance.curParallaxBg.transform.Find("Near");
        float farX = far.position.x, nearX = near.position.x, cameraX = Camera.main.transform.position.x;

        // The box opens; walking on, the background's layers (under the camera) move less than the
        // camera, the far one more than the near one.
        Hold(Key.D, 1.8f);
        Use(2);
        Assert.Equal(2, Element<LgcBox>(2011).state);
        Assert.IsType<BhvIdle>(player.currBehavior);
        float cameraMoved = Camera.main.transform.position.x - cameraX;
        Assert.True(cameraMoved > 0.5f);
        Assert.Equal(0.8f * cameraMoved, far.position.x - farX, 2);
        Assert.Equal(0.4f * cameraMoved, near.position.x - nearX, 2);

        // The trap switch swaps the spikes: the first ones go down, the second ones come up.
        player.Transfer(new VInt2(49000, 1000));
        EngineHost.RunSeconds(0.5f);
        Use(1);
        Assert.Equal(1, Element<LgcTrap>(2006).idleState);
        Assert.Equal(0, Element<LgcTrap>(2007).idleState);
        // The moving platform carries who stands on it.
        LgcMovePlatform platform = Element<LgcMovePlatform>(2010);
        player.Transfer(platform.pos);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(platform.pos, player.pos);
        // The lift carries who rides it down too; the plate by its upper stop, stepped on, calls it
        // back up.
        LgcElevator lift = Element<LgcElevator>(2008);
        player.Transfer(lift.pos);
        EngineHost.RunSeconds(0.5f);
        Use(4);
        Assert.Equal(new VInt2(72000, 1000), player.pos);
        player.Transfer(new VInt2(77000, 31000));
        EngineHost.RunSeconds(4);
        Assert.Equal(new VInt2(72000, 31000), lift.pos);
        // The transfer in the branch room takes the player to the one in the end room; the supply
        // platform there heals, once.
        player.Transfer(new VInt2(83000, 31000));
        player.ReplaceAttr(AttrType.HP, 400);
        EngineHost.RunSeconds(0.5f);
        Use(4);
        Assert.Equal(new VInt2(88000, 1000), player.pos);
        Hold(Key.D, 1f);
        Use(1);
        Assert.Equal(2, Element<LgcSupplyPlatform>(2014).state);
        Assert.Equal(500, player.GetAttr(AttrType.HP));
        // Falling into the pool splashes over the water's surface
        player.Transfer(new VInt2(103000, 1000));
        Hold(Key.D, 0.5f);
        EngineHost.RunSeconds(1);
        Assert.True(player.isInWater);
        // (a cell above it, where the pool's surface, world y 1, is).
        Vector3 splash = GameObject.Find("[WaterRoot]").transform.GetChild(0).position;
        Assert.Equal(2, splash.y);
        Assert.InRange(splash.x, 104, 110);

        // Quit and continue: the map comes back as it was left (its rooms, what was seen of it), its
        // elements as they were.
        int seen = SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskData.Count;
        Application.Quit();
        TestGame.Launch();
        EngineHost.RunSeconds(8);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(2);
        Assert.Equal(1002, LogicScene.Instance.mapId);
        Assert.Equal(new Vector3(60, 30, 0), MapManager.Instance.getAllRooms()[3].transform.position);
        Assert.True(SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskData.Count >= seen);
        Assert.Equal(2, Element<LgcBox>(2011).state);
        Assert.Equal(2, Element<LgcTrapSwitch>(2005).state);
        Assert.Equal(2, Element<LgcSupplyPlatform>(2014).state);
        Assert.Equal(0, Element<LgcTrap>(2007).idleState);
        TestGame.AssertNoErrors();
    }
}
