using System;
using System.Linq;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home hall's villagers the Player's way: F at the merchant, the smith and the keeper, their
/// menus into the shop and the sale, the enhancement, break-down, fuse and baptism, pet care and
/// world select; each job's result and its refusal when gold, souls or materials are lacking, the
/// help page a screen shows the first time, and what the save keeps of it.
/// </summary>
[Collection("Engine")]
public class NpcTests : GameTests
{
    public NpcTests()
    {
        TestGame.LaunchAndStart();
        // The way the game sends the player home (as its death flow ends).
        Data.EnterHome(true);
        EngineHost.RunSeconds(6);
    }

    static DplPlayer Data => DplPlayer.Instance;

    // Walks east from the hall's anchor to a villager and opens its menu with F.
    static void TalkTo(float walk)
    {
        TestGame.Hold(Key.D, walk);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(1);
        Assert.NotNull(UIManager.Instance.FindScene<InteractUI>());
    }

    static void Keys(float wait, params Key[] keys)
    {
        foreach (Key key in keys)
        {
            TestGame.Press(key);
            EngineHost.RunSeconds(wait);
        }
    }

    static void Give(int sid, int count)
    {
        AbsItem item = AbsItem.Create<Prop>(sid, 1);
        item.count = count;
        Data.AddItem(item);
    }

    static Equipment GiveEquip(int sid, int level)
    {
        Equipment equip = AbsItem.Create<Equipment>(sid, 1);
        equip.SetLevel(level);
        Data.AddItem(equip);
        return equip;
    }

    // The last floating message's text.
    static string Said()
    {
        return UIManager.Instance.FindScene<SysInfoUI>()._rootTransform.GetComponentsInChildren<Text>().Last(t => t.text.Length > 0).text;
    }

    static bool Shows<TScene>(string text) where TScene : UIScene
    {
        TScene scene = UIManager.Instance.FindScene<TScene>();
        return scene != null && scene._rootTransform.GetComponentsInChildren<Text>().Any(t => t.text == text);
    }

    // What a later launch reads back: the player's data through the save's own message.
    static DplPlayer Saved()
    {
        DplPlayer saved = new DplPlayer();
        saved.DeserializeProto(Data.SerializeProto());
        return saved;
    }

    [Fact]
    public void TheMerchantSellsTheRelicAndASwordForGoldRestocksAndBuysTheBagsFinds()
    {
        TalkTo(1.1f);
        // Buy, with its help page the first time; with no gold the relic is refused.
        Keys(1, Key.Space);
        Assert.True(Shows<HelpUI>("Buying and selling"));
        Keys(0.5f, Key.Escape, Key.Space);
        Assert.Equal("Not enough gold.", Said());
        Assert.False(Data.IsPetUnlock(2));

        Give(1100, 40);
        Keys(1, Key.Space);
        Assert.Equal(30, Data.gold);
        Assert.True(Data.IsPetUnlock(2));
        Assert.NotNull(UIManager.Instance.FindScene<GetSacredUI>());
        Keys(1, Key.Escape, Key.Space);
        Assert.Equal(19, Data.gold);
        Assert.Contains(Data.listEquipment, e => e.sid == 1500);
        // F restocks the wares for 3 gold once the question is answered.
        Keys(1, Key.F, Key.Space);
        Assert.Equal(16, Data.gold);
        Assert.Equal(4, Data.GetShopItem(500).Count);

        // Sell: Space sells the chosen find (the best first) after its question; F sells by the
        // filter's qualities, here the common ones, which the marked ore escapes.
        Give(1201, 1);
        Give(1202, 1);
        Give(1502, 2);
        Keys(1, Key.Escape, Key.DownArrow, Key.Space);
        Keys(1, Key.Space, Key.Space);
        Assert.Equal(21, Data.gold);
        Assert.Equal(0, Data.GetSackItemCount(1202));
        Keys(0.5f, Key.C, Key.F, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.RightArrow, Key.Space, Key.Space);
        Assert.Equal(24, Data.gold);
        Assert.Equal(0, Data.GetSackItemCount(1201));
        Assert.Equal(2, Data.GetSackItemCount(1502));
        Assert.Equal(1, Data.GetSellScreeAuthority(6));

        DplPlayer saved = Saved();
        Assert.Equal(24, saved.gold);
        Assert.True(saved.IsPetUnlock(2));
        Assert.Contains(saved.listEquipment, e => e.sid == 1500);
        Assert.Equal(1, saved.GetSellScreeAuthority(6));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheSmithEnhancesBreaksDownFusesAndBaptizesForItsCosts()
    {
        Equipment blade = GiveEquip(1200, 2);
        GiveEquip(1500, 1);
        Give(1100, 10);
        Equipment sword = (Equipment)Data.GetSackItem(Data.arrEquiped[0]);
        TalkTo(2.2f);

        // Enhance (the worn sword first): refused without ore, then gold 3 and ore 1 for +1.
        Keys(1, Key.Space);
        Assert.True(Shows<HelpUI>("Enhancing"));
        Keys(0.5f, Key.Escape, Key.Space);
        Assert.Equal("Not enough gold or materials.", Said());
        Give(1502, 1);
        Keys(3, Key.Space);
        Assert.Equal(1, sword.enhancementLevel);
        Assert.Equal(7, Data.gold);
        Assert.Equal(0, Data.GetSackItemCount(1502));

        // Fuse without souls: the third step's Space is refused.
        Keys(1, Key.Escape, Key.DownArrow, Key.DownArrow, Key.Space);
        Keys(0.5f, Key.Space, Key.Space, Key.Space);
        Assert.Equal("Not enough souls: 3 needed, you have 0.", Said());
        Keys(0.5f, Key.Escape, Key.Escape, Key.Escape);

        // Break down (R picks the hall sword, the last of the list): souls and both stones.
        Keys(1, Key.UpArrow, Key.Space);
        Keys(0.5f, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.R, Key.Space);
        Assert.NotNull(UIManager.Instance.FindScene<GetRewardUI>());
        Assert.DoesNotContain(Data.listEquipment, e => e.sid == 1500);
        Assert.Equal(10, Data.soul);
        Assert.Equal(1, Data.GetPropCount(50000));

        // Fuse the blade into the sword with the binding stone: quality 7, the blade's level.
        Keys(1, Key.Escape, Key.Escape, Key.DownArrow, Key.Space);
        Keys(0.5f, Key.Space, Key.Space, Key.Space, Key.Space);
        Assert.NotNull(UIManager.Instance.FindScene<EquipFuseOkUI>());
        Assert.Equal(7, sword.quality);
        Assert.Equal(2, sword.level);
        Assert.DoesNotContain(Data.listEquipment, e => e == blade);
        Assert.Equal(7, Data.soul);
        Assert.Equal(0, Data.GetPropCount(50000));

        // Baptize: 2 souls and the clearing stone; the next one lacks the stone.
        Keys(1, Key.Escape, Key.Escape, Key.DownArrow, Key.Space);
        Keys(0.5f, Key.Space, Key.Space);
        Assert.NotNull(UIManager.Instance.FindScene<EquipBaptizeOkUI>());
        Assert.Equal(1, sword.baptizeCount);
        Assert.Equal(5, Data.soul);
        Keys(0.5f, Key.Escape, Key.Space);
        Assert.Equal("You have no stone for this.", Said());
        Assert.Equal(1, sword.baptizeCount);

        Equipment kept = (Equipment)Saved().GetSackItem(sword.id);
        Assert.Equal(1, kept.enhancementLevel);
        Assert.Equal(7, kept.quality);
        Assert.Equal(1, kept.baptizeCount);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AnItemPickedForBreakDownIsBrokenDownFromAnotherTypeTab()
    {
        Equipment hall = GiveEquip(1500, 1);
        TalkTo(2.2f);
        // Break down (its help page first): R picks the hall sword, the last of the list; E twice
        // to a tab without it.
        Keys(1, Key.DownArrow, Key.Space);
        Keys(0.5f, Key.Escape, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.R);
        Assert.Equal(new[] { hall.id }, UIManager.Instance.FindScene<BlacksmithUI>().selectEquips);
        Keys(0.5f, Key.E, Key.E, Key.Space);
        Assert.DoesNotContain(Data.listEquipment, e => e == hall);
        Assert.Equal(10, Data.soul);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheKeeperStrengthensThePetAndChangesTheWorld()
    {
        Give(2, 1);
        Give(1501, 3);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Escape);
        // The keeper first gives his task: its talk, then the story screen, which Escape closes.
        TestGame.Hold(Key.D, 3.4f);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(6);
        TestGame.Press(Key.Escape);
        TalkTo(0);

        // Pet care: refused without ore, then 3 souls and an ore for one roll; then no souls.
        Keys(1, Key.DownArrow, Key.Space);
        Keys(0.5f, Key.Space);
        Assert.Equal("Not enough Ember Ore.", Said());
        Give(1502, 1);
        Keys(3, Key.Space);
        PetEnhance enhance = Data.GetEnhance(2);
        Assert.Equal(1, enhance.Count);
        Assert.NotEqual(0, enhance.AllValue);
        Assert.Equal(0, Data.soul);
        Keys(0.5f, Key.Space);
        Assert.Equal(1, Data.GetEnhance(2).Count);

        // World select: the world one is in is refused; right and Space go to world II.
        Keys(1, Key.Escape, Key.UpArrow, Key.Space);
        Keys(0.5f, Key.Space);
        Assert.Equal("You are in this world already.", Said());
        Keys(0.5f, Key.RightArrow, Key.Space);
        Assert.Equal(2, Data.bt_world_level);
        Assert.NotNull(UIManager.Instance.FindScene<WorldSelectTipsUI>());

        DplPlayer saved = Saved();
        Assert.Equal(enhance.AllValue, saved.GetEnhance(2).AllValue);
        Assert.Equal(2, saved.bt_world_level);
        TestGame.AssertNoErrors();
    }
}
