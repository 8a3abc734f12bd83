using System;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Items the Player's way: the start room's box drops a blade and two finds, F picks them up, the
/// blade is worn from the pick-up screen and shows on the player-info screen; then the rules the
/// job rests on (the bag's order and its sort pop-up, the equipment filter's ways with a drop).
/// </summary>
[Collection("Engine")]
public class ItemsTests : GameTests
{
    public ItemsTests()
    {
        TestGame.LaunchAndStart();
    }

    static LgcPlayer Player => LogicScene.Instance.self;

    static string Shown<TScene>(string path) where TScene : UIScene
    {
        return UIManager.Instance.FindScene<TScene>()._rootTransform.Find(path).GetComponent<Text>().text;
    }

    // The blade (equip 1200, level 2 from drop 150), or another piece, lying beside the player, as
    // a drop lies.
    static LgcItem DropBlade(int sid = 1200)
    {
        LgcItem item = BaseLgcElement.Create<LgcItem>();
        item.InitFromCfg(sid, 2);
        item.pos = Player.pos + VInt2.right * 1000;
        item.id = DplPlayer.uniqueIdGen;
        LogicScene.Instance.AddElement(item);
        return item;
    }

    [Fact]
    public void TheBoxsBladeWornFromThePickUpScreenRaisesAttackAndShowsOnThePlayerInfoScreen()
    {
        int atk = Player.GetFinalAttr(AttrType.ATK);
        TestGame.Hold(Key.D, 1.2f);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        Assert.True(TestGame.RunUntil(() => LogicScene.Instance.GetElement<LgcItem>().Exists(i => i.sid == 1200 && !i.isDroping), 3));
        // F takes the nearest first: the two finds go into the bag with a notice, the blade opens
        // the pick-up screen, which compares it with the worn sword.
        for (int i = 0; i < 5 && UIManager.Instance.FindScene<PickEquipUI>() == null; i++)
        {
            EngineHost.RunSeconds(1);
            TestGame.Hold(Key.F, 0.1f);
        }
        Assert.NotNull(UIManager.Instance.FindScene<GetItemTipsUI>());
        Assert.Equal(2, DplPlayer.Instance.listProp.Count);
        Assert.Equal("Cave Sword", Shown<PickEquipUI>("Worn1/tips_component.prefab(Clone)/Name"));
        EngineHost.RunSeconds(0.5f);
        TestGame.Press(Key.UpArrow);
        TestGame.Press(Key.Space);
        // Closing it shows the help of a first pick-up, which pauses the game until Escape.
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(0.5f);

        DplPlayer data = DplPlayer.Instance;
        Assert.Equal(1200, data.GetSackItem(data.arrEquiped[0]).sid);
        Assert.Equal(atk + 12, Player.GetFinalAttr(AttrType.ATK));
        // Escape opens the player-info screen, Space its equipment page (the worn blade, its attack
        // shown as a part of the whole), Space again the slot's pieces: the worn blade first, the
        // old sword in the bag.
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(2);
        Assert.Equal("Ember Blade", Shown<PlayerInfoUI>("Pages/pi_equip.prefab(Clone)/List/Row/Body/Name"));
        Assert.Equal(atk + "+12", Shown<PlayerInfoUI>("Attributes/Atk/Value"));
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(2);
        Assert.Equal("Ember Blade", Shown<PlayerInfoUI>("Pages/pi_equip.prefab(Clone)/List/Row/Body/Name"));
        Assert.Equal("Cave Sword", Shown<PlayerInfoUI>("Pages/pi_equip.prefab(Clone)/List/Row(Clone)/Body/Name"));
        Assert.Equal((atk + 12).ToString(), Shown<PlayerInfoUI>("Attributes/Atk/Value"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheBagListsBestQualityFirstUntilTheSortPopUpTurnsIt()
    {
        DplPlayer.Instance.AddItem(AbsItem.Create<Prop>(1201, 1));
        DplPlayer.Instance.AddItem(AbsItem.Create<Prop>(1202, 1));
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(2);
        Assert.Equal("Glow Cap", Shown<PlayerInfoUI>("Pages/pi_bag.prefab(Clone)/Scroll/List/Row/Body/Name"));
        Assert.Equal("Moss Tonic", Shown<PlayerInfoUI>("Pages/pi_bag.prefab(Clone)/Scroll/List/Row(Clone)/Body/Name"));
        // Tab opens the sort pop-up; right picks the plainest quality first; Escape keeps it.
        TestGame.Press(Key.Tab);
        Assert.NotNull(UIManager.Instance.FindScene<EquipSortUI>());
        TestGame.Press(Key.RightArrow);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        Assert.Equal("Moss Tonic", Shown<PlayerInfoUI>("Pages/pi_bag.prefab(Clone)/Scroll/List/Row/Body/Name"));
        Assert.Equal("Glow Cap", Shown<PlayerInfoUI>("Pages/pi_bag.prefab(Clone)/Scroll/List/Row(Clone)/Body/Name"));
    }

    [Fact]
    public void TheEquipmentFilterLeavesADropForFOrTakesItAtOnce()
    {
        DplPlayer data = DplPlayer.Instance;
        // Show tips (the default): the blade waits for F, and its tips show.
        LgcItem blade = DropBlade();
        EngineHost.RunSeconds(1);
        Assert.NotNull(LogicScene.Instance.GetElement(blade.id));
        Assert.Equal(blade.id, LogicScene.Instance.interactionEle);
        Assert.Equal("Ember Blade", Shown<SceneTipsUI>("tips_component.prefab(Clone)/Name"));

        // On the settings' equipment page: common drops (the last row) are picked up; the row of
        // the tips' place takes only its two values.
        UIManager.Instance.FindOrOpenScene<SettingUI>();
        EngineHost.RunSeconds(1);
        for (int i = 0; i < 3; i++)
        {
            TestGame.Press(Key.DownArrow);
        }
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.RightArrow);
        TestGame.Press(Key.RightArrow);
        for (int i = 0; i < 6; i++)
        {
            TestGame.Press(Key.DownArrow);
        }
        TestGame.Press(Key.RightArrow);
        Assert.Equal("Pick up", Shown<SettingUI>("Pages/setting_equip.prefab(Clone)/Rows/Quality1/Value"));
        TestGame.Press(Key.Space);
        TestGame.Press(Key.Space);
        Assert.Equal(DEEL_EQUIP.QUICKLY_PICK_UP, data.getDeelWayByEquipQuality(0));
        Assert.Equal(DEEL_EQUIP.QUICKLY_PICK_UP, data.getDeelWayByEquipQuality(1));
        UIManager.Instance.CloseScene<SettingUI>();
        UIManager.Instance.CloseScene<PlayerInfoUI>();

        // Picked up: into the bag at once, not worn.
        EngineHost.RunSeconds(0.5f);
        Assert.Null(LogicScene.Instance.GetElement(blade.id));
        Assert.Equal(2, data.listEquipment.FindAll(e => e.sid == 1000 || e.sid == 1200).Count);
        Assert.Equal(1000, data.GetSackItem(data.arrEquiped[0]).sid);
        // Kept: into the bag, marked.
        data.setDeelByQua(1, DEEL_EQUIP.QUICKLY_MARK);
        blade = DropBlade();
        EngineHost.RunSeconds(0.5f);
        Assert.Null(LogicScene.Instance.GetElement(blade.id));
        Assert.Equal(1200, Assert.Single(data.listEquipment, e => e.mark).sid);
        // Sold: only what may be discarded; the blade may, for its price in coins (item 1, gold);
        // the cave sword may not, so it stays.
        data.setDeelByQua(1, DEEL_EQUIP.QUICKLY_SELL);
        blade = DropBlade();
        int gold = data.gold + blade.item.SellPrice;
        EngineHost.RunSeconds(0.5f);
        Assert.Null(LogicScene.Instance.GetElement(blade.id));
        Assert.Equal(gold, data.gold);
        LgcItem sword = DropBlade(1000);
        EngineHost.RunSeconds(0.5f);
        Assert.NotNull(LogicScene.Instance.GetElement(sword.id));
        // Broken down: gone, the blade's extract (a tonic) in the bag.
        data.setDeelByQua(1, DEEL_EQUIP.QUICKLY_DESTROY);
        blade = DropBlade();
        EngineHost.RunSeconds(0.5f);
        Assert.Null(LogicScene.Instance.GetElement(sword.id));
        Assert.Null(LogicScene.Instance.GetElement(blade.id));
        Assert.Equal(4, data.listEquipment.Count);
        Assert.Equal(1201, Assert.Single(data.listProp).sid);
    }

    [Fact]
    public void VOnTheBagsTonicUsesOneAndItsBuffActsOnThePlayer()
    {
        AbsItem tonic = AbsItem.Create<Prop>(1201, 1);
        tonic.count = 2;
        DplPlayer.Instance.AddItem(tonic);
        int def = Player.GetFinalAttr(AttrType.DEF);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(2);
        TestGame.Press(Key.V);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("1", Shown<PlayerInfoUI>("Pages/pi_bag.prefab(Clone)/Scroll/List/Row/Body/Count"));
        Assert.Equal("Defence +10.", Shown<PlayerInfoUI>("Buffs/List/Buff/Desc"));
        Assert.NotNull(Player.GetBuff(400));
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(0.5f);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(def + 10, Player.GetFinalAttr(AttrType.DEF));
        TestGame.AssertNoErrors();
    }
}
