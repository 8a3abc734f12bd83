using System;
using System.Linq;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Growth the Player's way: talents learnt, reset, set on a key and cast; a relic picked up and its
/// effect; a pet set out, following and fighting; a black-tree card chosen at the card portal; a
/// memory-tree ability bought at the soul tree; a roguelike ability chosen on entering a map and
/// acting on the player. Then the refusals the code has.
/// </summary>
[Collection("Engine")]
public class GrowthTests : GameTests
{
    public GrowthTests()
    {
        TestGame.LaunchAndStart();
    }

    static LgcPlayer Player => LogicScene.Instance.self;

    static DplPlayer Dpl => SingletonDataPool<DplPlayer>.Instance;

    static void Keys(params Key[] keys)
    {
        foreach (Key key in keys)
        {
            TestGame.Press(key);
            EngineHost.RunSeconds(0.3f);
        }
    }

    // A floating message the game showed (a formatted one by its text up to the first value).
    static bool Said(string key)
    {
        SysInfoUI info = UIManager.Instance.FindScene<SysInfoUI>();
        return info != null && info._rootTransform.GetComponentsInChildren<Text>(true).Any(t => t.text.StartsWith(T.t(key).Split('{')[0]));
    }

    static void Click(GameObject target)
    {
        UnityEngine.InputSystem.UI.InputSystemUIInputModule.PointerTarget = target;
        Mouse.current.SetPressed("leftButton", true);
        EngineHost.Step();
        Mouse.current.SetPressed("leftButton", false);
        EngineHost.Step();
        UnityEngine.InputSystem.UI.InputSystemUIInputModule.PointerTarget = null;
        EngineHost.RunSeconds(0.3f);
    }

    // A part of the save as written to its file and read back.
    static T Saved<T>(T part) where T : Google.Protobuf.IMessage<T>, new()
    {
        return new Google.Protobuf.MessageParser<T>(() => new T()).ParseFrom(Google.Protobuf.MessageExtensions.ToByteArray(part));
    }

    [Fact]
    public void ATalentIsLearntRefusedResetAndASkillTalentSetOnAKeyIsCast()
    {
        // The player-info screen's talents tab; Escape closes the help page.
        Keys(Key.Escape, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.Space, Key.Escape);
        Assert.NotNull(UIManager.Instance.FindScene<TalentUI>());
        // Vigor (above the root) for the one point of level 1, confirmed on the pop-up's yes.
        Keys(Key.Space, Key.UpArrow, Key.UpArrow, Key.Space);
        Assert.Equal(1, Dpl.GetTalentUpgradeLevel()[2]);
        Assert.Equal(0, Dpl.GetTalentPoint());
        // A second level is refused for want of points; a reset for want of souls (10 a point).
        Keys(Key.Space);
        Assert.True(Said("lack_of_talent_point"));
        Keys(Key.C);
        Assert.True(Said("lack_of_soul"));
        Assert.Equal(1, Dpl.GetTalentUpgradeLevel()[2]);
        // Closed, the talent's buff raises the health.
        Keys(Key.Escape, Key.Escape);
        Assert.Equal(550, Player.GetFinalAttr(AttrType.MAX_HP));

        // With souls the reset gives the point back for 10 of them (the menu keeps its tab).
        Dpl.soul = 15;
        Keys(Key.Escape, Key.Space, Key.C, Key.UpArrow, Key.Space);
        Assert.Equal(0, Dpl.GetTalentUpgradeLevel()[2]);
        Assert.Equal(1, Dpl.GetTalentPoint());
        Assert.Equal(5, Dpl.soul);

        // Ember Ward (right of the root): learnt, and set on the first key from the pop-up.
        Keys(Key.RightArrow, Key.Space, Key.UpArrow, Key.UpArrow, Key.Space, Key.UpArrow, Key.Space, Key.Escape, Key.Space, Key.Space);
        Assert.Equal(200, Dpl.GetEquipedTalent()[0]);
        Keys(Key.Escape, Key.Escape, Key.Escape);
        int def = Player.GetFinalAttr(AttrType.DEF);
        TestGame.Hold(Key.Digit1, 0.1f);
        Assert.Equal(3000, Assert.IsType<BhvUseSkill>(Player.currBehavior).cfgskill.id);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(def + 30, Player.GetFinalAttr(AttrType.DEF));
        // Kept in the save: the levels and the keys.
        playerTalent talents = Saved(Dpl.SerializeTalentProto());
        Dpl.GetEquipedTalent()[0] = 0;
        Dpl.GetTalentUpgradeLevel()[200] = 0;
        Dpl.DeserializeTalentProto(talents);
        Assert.Equal(200, Dpl.GetEquipedTalent()[0]);
        Assert.Equal(1, Dpl.GetTalentUpgradeLevel()[200]);
        TestGame.AssertNoErrors();
    }

    // Giving up on the start map as the Player does; home is reached after the death movie.
    static void GoHome()
    {
        Keys(Key.Escape, Key.Q, Key.UpArrow, Key.Space);
        EngineHost.RunSeconds(4);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(6);
        Assert.Equal(Cfgglobal.HOME_MAP_ID, Dpl.mapId);
    }

    [Fact]
    public void ARelicPickedUpAtHomeGivesAThirdJumpAndAWornRelicItsWeaponBonus()
    {
        GoHome();
        Assert.Equal(2, Player.fullJumpEnergy);
        // The feather lying in the hall, picked up with F: its screen, then its effect.
        TestGame.Hold(Key.D, 0.5f);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(3);
        Assert.NotNull(UIManager.Instance.FindScene<GetSacredUI>());
        Assert.True(Dpl.dictSacred.ContainsKey(10));
        Assert.Equal(3, Player.fullJumpEnergy);
        Keys(Key.Escape);
        // The Lantern Shard (weight 4) lies west of the anchor.
        TestGame.Hold(Key.A, 0.8f);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(3);
        Assert.True(Dpl.dictSacred.ContainsKey(13));
        Keys(Key.Escape);

        // The sacred tab lists the feather among the kept relics; a worn relic not owned is
        // refused, an owned one is worn and adds its bonus to the sword's hits, the shard is then
        // too heavy.
        Dpl.dictSacred[11] = true;
        Keys(Key.Escape, Key.DownArrow, Key.DownArrow, Key.Space);
        EngineHost.RunSeconds(2);
        SacredUI sacred = UIManager.Instance.FindScene<SacredUI>();
        // E turns one tab on: the worn relics, without the pets' cards left over them, then the kept.
        Keys(Key.E);
        Assert.True(sacred._rootTransform.Find("Worn").gameObject.activeSelf);
        Assert.DoesNotContain(sacred._rootTransform.Find("Items/Cards").Cast<Transform>(), t => t.name == "PetCard(Clone)" && t.gameObject.activeSelf);
        Keys(Key.E);
        Assert.Equal("Updraft Feather", sacred._rootTransform.Find("Items/Cards/Card").GetComponent<UICache>().listText[0].text);
        Click(sacred._rootTransform.Find("TabWorn").gameObject);
        Keys(Key.Space);
        Assert.Equal(11, Dpl.arrEquipedSacred[0]);
        Assert.Equal(200, Dpl.arrSacredWeapon[1]);
        Keys(Key.DownArrow, Key.Space);
        Assert.True(Said("sacred_cost_out"));
        Keys(Key.DownArrow, Key.Space);
        Assert.True(Said("tips_lock"));
        // Kept in the save: the relics held and worn, the third jump, the weapon bonus.
        playerSacred relics = Saved(Dpl.SerializeSacredProto());
        Dpl.dictSacred.Clear();
        Dpl.arrFuncUnlock[SacredFunc.ThreeJump] = false;
        Dpl.arrEquipedSacred[0] = 0;
        Dpl.DeserializeSacredProto(relics);
        Assert.True(Dpl.dictSacred.ContainsKey(10));
        Assert.Equal(3, Player.fullJumpEnergy);
        Assert.Equal(11, Dpl.arrEquipedSacred[0]);
        Assert.Equal(200, Dpl.arrSacredWeapon[1]);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void APetSetOutOnTheSacredTabFollowsThePlayerAndSingesTheMonsterItFights()
    {
        // The Lantern Moth, as the merchant sells it: the Sacred tab opens on the pets page, where
        // Space sets it out; it comes beside the player at its place.
        Dpl.dictSacred[2] = true;
        Keys(Key.Escape, Key.DownArrow, Key.DownArrow, Key.Space);
        EngineHost.RunSeconds(2);
        Keys(Key.Space);
        Assert.Equal(2, Dpl.equipedPet1);
        Keys(Key.Escape, Key.Escape);
        LgcPet pet = LogicScene.Instance.selfPet[0];
        Assert.Equal(400, pet.sid);
        Assert.Equal(new VInt2(-1500, 1500), pet.bornOffset);
        // It follows the player into the next room and singes the slime that wakes there; what
        // pet care adds (here +100%) doubles its hits.
        TestGame.Hold(Key.D, 8.5f);
        Assert.True(pet.pos.x > 40000);
        LgcMonster slime = LogicScene.Instance.GetElement<LgcMonster>().Find(m => m.sid == 100);
        int hp = slime.GetAttr(AttrType.HP);
        Assert.True(TestGame.RunUntil(() => slime.GetAttr(AttrType.HP) < hp, 6));
        int singe = hp - slime.GetAttr(AttrType.HP);
        Dpl.GetEnhance(2).AllValue = 100;
        hp = slime.GetAttr(AttrType.HP);
        Assert.True(TestGame.RunUntil(() => slime.GetAttr(AttrType.HP) < hp, 6));
        Assert.True(hp - slime.GetAttr(AttrType.HP) > singe * 3 / 2);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ACardChosenAtTheGateLeadsToItsMapWhereItIsGainedAndWakesTheSoulTree()
    {
        GoHome();
        // The soul tree answers only once the first card is held.
        Assert.False(LogicScene.Instance.GetElement<LgcSoulTree>()[0].canInteract);
        // The card gate (a portal of param 0): the help page, the card, its details, through.
        TestGame.Hold(Key.D, 4.1f);
        EngineHost.RunSeconds(0.5f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(2);
        BlackTreeCardSelectUI gate = UIManager.Instance.FindScene<BlackTreeCardSelectUI>();
        Keys(Key.Escape);
        EngineHost.RunSeconds(2);
        // Right passes the one card offered to the custom slot, whose Space opens the cards
        // screen; its themes (no gap in their ids) turn both ways, wrapping; Left is back.
        Keys(Key.RightArrow);
        Assert.Equal("Look through your cards.", gate._rootTransform.GetComponent<UICache>().listText[1].text);
        Keys(Key.Space);
        Text theme = UIManager.Instance.FindScene<BlackTreeCardsUI>()._rootTransform.Find("Theme").GetComponent<Text>();
        Assert.Equal("Damp Depths", theme.text);
        Keys(Key.E);
        Assert.Equal("Ember Grove", theme.text);
        Keys(Key.Q, Key.Q);
        Assert.Equal("Ember Grove", theme.text);
        Keys(Key.Escape, Key.LeftArrow);
        Assert.Equal("This card leads to Ember Grove.", gate._rootTransform.GetComponent<UICache>().listText[1].text);
        Keys(Key.Space);
        EngineHost.RunSeconds(2);
        Keys(Key.Space);
        EngineHost.RunSeconds(8);
        Assert.Equal(1300, Dpl.mapId);
        // The gate's first use unlocks the map it stands in, beside the gate, for the soul tree's
        // transport.
        Assert.True(LgcSoulTree.CheckUnLockMap(Cfgglobal.HOME_MAP_ID));
        Assert.Equal(1301, Dpl.unLockPortal[Array.IndexOf(Dpl.unLockMap, Cfgglobal.HOME_MAP_ID)]);
        // Its map's entry event gives the card, and its screen.
        Assert.Contains(1, Dpl.GetBTCards());
        Assert.NotNull(UIManager.Instance.FindScene<BlackTreeGetCardUI>());
        Assert.True(Dpl.IsUnlockWorldSelect());
        // The player-info Cards tab opens on its first theme.
        Keys(Key.Space, Key.Escape, Key.Escape, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.Space);
        Assert.NotNull(UIManager.Instance.FindScene<BlackTreeCardsUI>());
        // With no card set in the craft's places there is nothing to craft (the refusal's rule).
        Assert.False(Dpl.CanCraft());
        // Kept in the save, with the soul tree it wakes.
        blackTree cards = Saved(Dpl.SerializeBlackTreeProto());
        Dpl.ClearBTCard();
        Dpl.DeserializeBlackTreeProto(cards);
        Assert.Contains(1, Dpl.GetBTCards());
        Assert.True(Dpl.IsUnlockWorldSelect());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheSoulTreeOpensTheMemoriesWhereATreeAbilityActsOnThePlayer()
    {
        GoHome();
        Dpl.AddBTCard(1);
        EngineHost.RunSeconds(3.5f);
        Keys(Key.Space, Key.Escape);
        // The ember slime's fall finishes the ability task (a tree ability comes only as such a
        // task's reward): its pop-up, the buff on the player, the memories list it with its tips.
        EventCenter.Dispatch_onMonsterDead(4500);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Rooted Strength", UIManager.Instance.FindScene<GetAbilityUI>()._rootTransform.GetComponent<UICache>().listText[0].text);
        Keys(Key.Escape);
        Assert.Contains(50, Dpl.dictFinishTask.Keys);
        Assert.NotNull(Player.GetBuff(370));
        TestGame.Hold(Key.D, 1.65f);
        EngineHost.RunSeconds(0.3f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(1);
        Assert.NotNull(UIManager.Instance.FindScene<InteractUI>());
        Keys(Key.Space);
        EngineHost.RunSeconds(1);
        Assert.NotNull(UIManager.Instance.FindScene<MemoryAbilityUI>());
        Keys(Key.DownArrow);
        Assert.Equal("Health +40, remembered by the tree.", UIManager.Instance.FindScene<BuffTipsUI>()._rootTransform.GetComponent<UICache>().listText[2].text);
        TestGame.AssertNoErrors();
    }

    // At home, the tree's seedlings opened with the maps whose card gates were used: the hall's
    // and the grove's, as the gates keep them.
    static Transform OpenTheSeedlingsWithTheHallAndTheGroveUnlocked()
    {
        GoHome();
        Dpl.AddBTCard(1);
        EngineHost.RunSeconds(3.5f);
        Keys(Key.Space, Key.Escape);
        Dpl.UnlockPortal(1301);
        Dpl.UnlockMap(Cfgglobal.HOME_MAP_ID);
        Dpl.UnlockPortal(1301);
        Dpl.UnlockMap(1300);
        TestGame.Hold(Key.D, 1.65f);
        EngineHost.RunSeconds(0.3f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(1);
        Keys(Key.DownArrow, Key.Space);
        return UIManager.Instance.FindScene<MemoryTreeSeedlingsUI>()._rootTransform;
    }

    [Fact]
    public void TheSeedlingsOfferEachUnlockedMapAndSpaceTravelsToItsGate()
    {
        Transform seedlings = OpenTheSeedlingsWithTheHallAndTheGroveUnlocked();
        Assert.Equal(new[] { "The Lantern Hall", "Ember Grove" }, seedlings.GetComponentsInChildren<UICache>().Skip(1).Select(icon => icon.listText[0].text));
        // Right moves the selector to the grove's icon; Space goes there, to its gate.
        Keys(Key.RightArrow, Key.Space);
        EngineHost.RunSeconds(8);
        Assert.Equal(1300, Dpl.mapId);
        Assert.Equal(20000, Player.pos.x);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheSeedlingsTravelToTheMapWhoseIconTheSelectorIsOn()
    {
        UICache seedlings = OpenTheSeedlingsWithTheHallAndTheGroveUnlocked().GetComponent<UICache>();
        // Right past the grove's icon, the last, brings the selector back to the hall's; Space
        // there goes nowhere, the hall being the map one is in.
        Keys(Key.RightArrow, Key.RightArrow);
        UICache hall = seedlings.GetComponentsInChildren<UICache>().Skip(1).First();
        Assert.Equal((hall.transform as RectTransform).anchoredPosition, seedlings.listImage[0].rectTransform.anchoredPosition);
        Keys(Key.Space);
        EngineHost.RunSeconds(8);
        Assert.Equal(Cfgglobal.HOME_MAP_ID, Dpl.mapId);
    }

    [Fact]
    public void ASupplyPlatformOffersRoguelikeAbilitiesAndTheChosenOneActsOnThePlayer()
    {
        Dpl.EnterMap(1300, 0, 0);
        StateManager.Instance.Change(StateType.Loading);
        EngineHost.RunSeconds(8);
        Keys(Key.Space, Key.Escape);
        Assert.NotNull(UIManager.Instance.FindScene<GroupInfoUI>());
        // F at the supply platform: three abilities from the map's pool; Space takes the first.
        TestGame.Hold(Key.D, 1.35f);
        EngineHost.RunSeconds(0.3f);
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(2);
        Assert.NotNull(UIManager.Instance.FindScene<ChooseRoguelikeUI>());
        int chosen = Dpl.arrCurrPlayerPool[0];
        Keys(Key.Space);
        for (int i = 0; i < 600 && UIManager.Instance.FindScene<ChooseRoguelikeUI>() != null; i++)
        {
            EngineHost.Step();
        }
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(chosen, Assert.Single(Dpl.listPlayerAbility));
        int buff = Cfgroguelike_pool.Get(chosen).ability_param;
        Assert.Contains(buff, Dpl.dictRogueBuff[RoleType.PLAYER]);
        Assert.NotNull(Player.GetBuff(buff));
        // Its attribute counts from the player's next reckoning, as the player-info screen shows.
        Keys(Key.Escape);
        Cfgbuff cfg = Cfgbuff.Get(buff);
        Assert.Equal(cfg.attr_change[1], Player.GetFinalAttr(cfg.attr_change[0]) - Player.GetAttr(cfg.attr_change[0]));
        // Kept in the save: the ability, whose buff is given again on loading.
        playerRoguelike run = Saved(Dpl.SerializeRoguelikeProto());
        Dpl.ClearRoguelike();
        Dpl.DeserializeRoguelikeProto(run);
        Assert.Equal(chosen, Assert.Single(Dpl.listPlayerAbility));
        Assert.Contains(buff, Dpl.dictRogueBuff[RoleType.PLAYER]);
        TestGame.AssertNoErrors();
    }
}
