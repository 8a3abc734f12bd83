using System;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// Combat on the start map the Player's way: the second room's slime wakes, walks up and bites,
/// the first weapon's attacks kill it; then the rules the fight rests on (damage, buffs, the
/// monster's choice between walking up and biting).
/// </summary>
[Collection("Engine")]
public class CombatTests : GameTests
{
    public CombatTests()
    {
        TestGame.LaunchAndStart();
    }

    static LgcPlayer Player => LogicScene.Instance.self;

    static LgcMonster Slime => LogicScene.Instance.GetElement<LgcMonster>().Find(m => m.sid == 100);

    static void Click(string button)
    {
        Mouse.current.SetPressed(button, true);
        EngineHost.RunSeconds(0.1f);
        Mouse.current.SetPressed(button, false);
        EngineHost.RunSeconds(0.3f);
    }

    [Fact]
    public void TheSlimeBitesAndTheSwordKillsItForItsExpGoldAndCoins()
    {
        LgcMonster slime = Slime;
        Assert.IsType<BhvSleep_M>(slime.currBehavior);

        // Into the second room, near enough to wake it; it walks up and bites.
        TestGame.Hold(Key.D, 8.5f);
        Assert.True(TestGame.RunUntil(() => Player.GetAttr(AttrType.HP) < 500, 5));
        // A sword hit's weapon bonus is in thousandths: the worn Whetstone Charm's and Keen Edge
        // I's (sacred 11, talent_equip 1) add 20% and 10%. The logic frames' rolls held at one value.
        for (int i = 0; i < 20; i++)
        {
            LgcRandomNumber.Add(50);
        }
        Cfgskill slash = Cfgskill.Get(1000);
        int hp = slime.GetAttr(AttrType.HP);
        slime.ApplySkill(Player, slash, null, 0, 100, 0);
        int plain = hp - slime.GetAttr(AttrType.HP);
        hp = slime.GetAttr(AttrType.HP);
        slime.ApplySkill(Player, slash, null, Cfgsacred.Get(11).equip_param + Cfgtalent_equip.Get(1).damage_ratio, 100, 0);
        Assert.Equal(plain + plain * 3 / 10, hp - slime.GetAttr(AttrType.HP));
        // The sword's trait teaches Spark; set on the first skill key (as the talents screen sets
        // it), the key throws its bullet, which hits the slime.
        Assert.True(DplPlayer.Instance.EquipTalent(0, 100));
        TestGame.Hold(Key.Digit1, 0.1f);
        Assert.Equal(1003, Assert.IsType<BhvUseSkill>(Player.currBehavior).cfgskill.id);
        Assert.True(TestGame.RunUntil(() => slime.GetAttr(AttrType.HP) < 300, 1));
        for (int i = 0; i < 20 && slime.GetAttr(AttrType.HP) > 0; i++)
        {
            Click("leftButton");
        }

        Assert.IsType<BhvDead>(slime.currBehavior);
        // The slime's template exp; its gold (20) at the 100% GOLD_UP of the sword's trait.
        Assert.Equal(60, Player.GetAttr(AttrType.EXP));
        Assert.Equal(20, DplPlayer.Instance.gold);
        // The two slimelets it leaves; five hits or more in a row show the combo count.
        Click("leftButton");
        Click("leftButton");
        Assert.Equal(2, LogicScene.Instance.GetElement<LgcMonster>().FindAll(m => m.sid == 101).Count);
        Assert.True(DplPlayer.Instance.comboHit >= 5);
        Assert.NotNull(UI.UIManager.Instance.FindScene<ComboHitUI>());
        LgcItem coins = Assert.Single(LogicScene.Instance.GetElement<LgcItem>());
        // Drop 100's fixed 10 to 20 coins, doubled by GOLD_UP; picked up with the interaction key.
        Assert.InRange(coins.item.count, 20, 40);
        int count = coins.item.count;
        Assert.True(TestGame.RunUntil(() => LogicScene.Instance.interactionEle == coins.id && Player.currBehavior is BhvIdle, 3));
        TestGame.Press(Key.F);
        EngineHost.RunSeconds(1);
        Assert.Equal(20 + count, DplPlayer.Instance.gold);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DamageFollowsAttackAndDefenceAndACritOrARaisedShieldScaleIt()
    {
        // Near enough that the sleeping slime ticks (its last frame's place is its own).
        TestGame.Hold(Key.D, 1.5f);
        EngineHost.RunSeconds(0.5f);
        LgcMonster slime = Slime;
        // Attack 60 against defence 20: 60 * 60 / 80; a crit at 127% (crit damage 150, nimble 0).
        Assert.Equal(45, FightMath.CalculateBaseDamage(slime, Player, false, false));
        Assert.Equal(57, FightMath.CalculateBaseDamage(slime, Player, true, false));
        // An absolute crit of 100 makes every frontal hit a crit.
        Assert.False(FightMath.JudgeCrit(slime, false));
        slime.AddAttr(AttrType.ABS_CRIT, 100, 0, 0, 0);
        Assert.True(FightMath.JudgeCrit(slime, false));
        slime.AddAttr(AttrType.ABS_CRIT, -100, 0, 0, 0);

        // The bite at 150%; on the buckler's raised shield 30% of that.
        Cfgskill bite = Cfgskill.Get(1010);
        int hp = Player.GetAttr(AttrType.HP);
        Player.ApplySkill(slime, bite, null, 0, 100, 0);
        Assert.Equal(67, hp - Player.GetAttr(AttrType.HP));
        EngineHost.RunSeconds(0.5f);
        Mouse.current.SetPressed("rightButton", true);
        EngineHost.RunSeconds(0.3f);
        Assert.IsType<BhvShield>(Player.currBehavior);
        hp = Player.GetAttr(AttrType.HP);
        Player.ApplySkill(slime, bite, null, 0, 100, 0);
        Assert.Equal(20, hp - Player.GetAttr(AttrType.HP));
        Mouse.current.SetPressed("rightButton", false);

        // More defence, less damage: 60 * 60 / 120.
        Player.AddAttr(AttrType.DEF, 40, 0, 0, 0);
        Assert.Equal(30, FightMath.CalculateBaseDamage(slime, Player, false, false));

        // Health brought to a quarter or less flashes the warning.
        Assert.Null(UI.UIManager.Instance.FindScene<HitWarningUI>());
        Player.AddAttr(AttrType.HP, 125 - Player.GetAttr(AttrType.HP), slime.id, 1010, 0);
        Assert.NotNull(UI.UIManager.Instance.FindScene<HitWarningUI>());
    }

    [Fact]
    public void AnAbsoluteCritOf100CritsOnlyAFrontalHit()
    {
        // The slime awake, to the standing player's right: facing left, the slash meets its front.
        TestGame.Hold(Key.D, 8.5f);
        Assert.True(TestGame.RunUntil(() => Player.GetAttr(AttrType.HP) < 500, 5));
        Assert.True(TestGame.RunUntil(() => Player.currBehavior is BhvIdle && Player.GetLastFramePos() == Player.pos, 3));
        LgcMonster slime = Slime;
        // The rolls held at 99: no miss and no rolled crit.
        for (int i = 0; i < 20; i++)
        {
            LgcRandomNumber.Add(99);
        }
        Player.AddAttr(AttrType.ABS_CRIT, 100, 0, 0, 0);
        Cfgskill slash = Cfgskill.Get(1000);
        int hp = slime.GetAttr(AttrType.HP);
        slime.faceRight = false;
        slime.ApplySkill(Player, slash, null, 0, 100, 0);
        int front = hp - slime.GetAttr(AttrType.HP);
        hp = slime.GetAttr(AttrType.HP);
        // Facing away, the same slash meets its back and is a plain hit.
        slime.faceRight = true;
        slime.ApplySkill(Player, slash, null, 0, 100, 0);
        Assert.True(front > hp - slime.GetAttr(AttrType.HP));
    }

    [Fact]
    public void ABuffChangesAttributesUntilItRunsOut()
    {
        LgcPlayer player = Player;
        int atk = player.GetFinalAttr(AttrType.ATK);
        int hp = player.GetAttr(AttrType.HP) - 100;
        player.AddAttr(AttrType.HP, -100, 0, 0, 0);

        // Fury: attack +20 for 4 s; Second Wind: 15 health a second for 4 s.
        player.AddBuff(100, player.id);
        player.AddBuff(102, player.id);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(atk + 20, player.GetFinalAttr(AttrType.ATK));
        EngineHost.RunSeconds(4.2f);
        Assert.Equal(atk, player.GetFinalAttr(AttrType.ATK));
        Assert.Null(player.GetBuff(100));
        Assert.Equal(hp + 4 * 15, player.GetAttr(AttrType.HP));
    }

    [Fact]
    public void TheSlimeWalksUpWhileOutOfReachAndBitesWithinIt()
    {
        TestGame.Hold(Key.D, 8.5f);
        LgcMonster slime = Slime;
        Assert.True(TestGame.RunUntil(() => slime.currBehavior is BhvMove_M, 5));
        // Out of reach it is walking towards the player.
        Assert.True(slime.pos.x - Player.pos.x > (slime.collideRect.x + Player.collideRect.x) / 2 + Cfgskill.Get(1010).release_max_x);
        Assert.True(TestGame.RunUntil(() => slime.currBehavior is BhvUseSkill_M, 5));
        // It bites from within the bite's reach.
        Assert.True(slime.pos.x - Player.pos.x <= (slime.collideRect.x + Player.collideRect.x) / 2 + Cfgskill.Get(1010).release_max_x);
    }

    [Fact]
    public void TheHudsCooldownRingEmptiesAsTheSkillCoolsAndTheLevelBannerSlidesBackAfterAScreen()
    {
        // Spark on the first skill key cools for 800 ms: the key's ring shows the part left.
        Assert.True(DplPlayer.Instance.EquipTalent(0, 100));
        TestGame.Hold(Key.Digit1, 0.1f);
        EngineHost.RunSeconds(0.3f);
        UICache shortcut = GameObject.Find("shortcut_ui.prefab(Clone)").GetComponent<UICache>();
        Assert.InRange(shortcut.listImage[6].fillAmount, 0.1f, 0.9f);
        EngineHost.RunSeconds(1);
        Assert.Equal(0, shortcut.listImage[6].fillAmount);

        // A full-screen screen closed, the top left slides back in with its level banner.
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(2);
        UICache topLeft = GameObject.Find("top_left_ui.prefab(Clone)").GetComponent<UICache>();
        Assert.Equal(new Vector2(0, -160), topLeft.listImage[4].rectTransform.anchoredPosition);
    }
}
