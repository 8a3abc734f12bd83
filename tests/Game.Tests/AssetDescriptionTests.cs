using System.Collections.Generic;
using System.Reflection;
using System.Text;
using LDtkUnity;
using LdtkMap;
using UnityEngine;
using Xunit;

/// <summary>
/// Prefab content from the readable descriptions the data builder puts in the bundles (data/assets),
/// as the game's code reads it.
/// </summary>
[Collection("Engine")]
public class AssetDescriptionTests
{
    // A room's level prefab as LevelFactory instantiates it and Room reads it.
    const string RoomDescription =
        "ID_1.ldtkl\n" +
        "    + LDtkComponentLevel BorderRect=0,0,30,12\n" +
        "    + LDtkFields RoomType=Battle\n" +
        "    Connectors\n" +
        "        Exit position=30,4\n" +
        "            + LDtkFields Dir=e2\n" +
        "    LogicPosition\n" +
        "        Start position=3,2\n" +
        "            + LDtkFields PointType=Anchor\n";

    [Fact]
    public void ADescribedViewsHiddenPanelStartsHiddenAndTheRestIsBlank()
    {
        EngineHost.Reset();
        typeof(ResCenter).GetField("hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

        GameObject view = ResCenter.Instance.LoadUI("ui/panel/login/login_ui.prefab");
        UICache cache = view.GetComponent<UICache>();

        // The language panel and the sign-up panel start hidden, the menu buttons shown.
        Assert.False(cache.listGameObject[4].activeSelf);
        Assert.False(cache.listGameObject[0].activeSelf);
        Assert.True(cache.listButton[0].gameObject.activeSelf);
        Assert.Same(cache.listButton[0].transform, cache.listText[0].transform.parent);
        // What the description leaves out is blank, as on a placeholder view.
        Assert.NotNull(cache.listText[5]);
        Assert.NotNull(cache.listGameObject[4].GetComponent<UICache>().listButton[4]);
    }

    [Fact]
    public void ADescribedRoomKeepsItsFieldsThroughInstantiate()
    {
        EngineHost.Reset();
        MapMgr.Instance.resetMapParams();
        // The style's layer sortings are not asked for here.
        typeof(MapMgr).GetProperty("mapStyle").SetValue(MapMgr.Instance, "base");
        AssetBundle bundle = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(RoomDescription));
        GameObject level = Object.Instantiate(bundle.LoadAsset<GameObject>("ID_1.ldtkl"));

        Room room = level.AddComponent<Room>();
        room._PathDic = new Dictionary<string, string>();
        Global.USE_BUNDLE_RES = false;
        room.init();
        Global.USE_BUNDLE_RES = true;
        room.onCreatingFinish();

        Assert.Equal("Battle", room._roomType);
        Assert.Equal(new Vector2(30, 12), room._borderSize);
        sideConnector exit = Assert.Single(room._dirConnectors["e"]);
        Assert.Equal(2, exit._count);
        Assert.Equal(new Vector2(30, 4), exit._position);
        EntityInfo anchor = Assert.Single(MapMgr.Instance.anchorEntities);
        Assert.Equal(new Vector3(3, 2, 0), anchor.localPos);
        // The prefab itself is an asset: not in the scene.
        Assert.False(bundle.LoadAsset<GameObject>("ID_1.ldtkl").activeInHierarchy);
    }
}
