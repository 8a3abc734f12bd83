using System;
using System.IO;
using Google.Protobuf;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// Death and revival as the game runs them: giving up from the player-info screen, the death
/// flow, the way home.
/// </summary>
[Collection("Engine")]
public class DeathTests : GameTests
{
    // Esc opens the player-info screen, Q gives up, up selects yes.
    static void GiveUp()
    {
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Q);
        TestGame.Press(Key.UpArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(4);
    }

    [Fact]
    public void GivingUpOnTheStartMapEndsAliveAtHomeWhereGivingUpIsRefused()
    {
        TestGame.LaunchAndStart();
        GiveUp();
        Assert.IsType<BhvDead>(LogicScene.Instance.self.currBehavior);
        // Dying on the start map plays its movie, then goes home.
        Assert.NotNull(UI.UIManager.Instance.FindScene<MovieUI>());
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(6);

        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        Assert.Equal(Cfgglobal.HOME_MAP_ID, dpl.mapId);
        LgcPlayer player = LogicScene.Instance.self;
        Assert.Equal(player.GetFinalAttr(AttrType.MAX_HP), player.GetAttr(AttrType.HP));
        TestGame.AssertNoErrors();

        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Q);
        Assert.Null(UI.UIManager.Instance.FindScene<YesNoUI>());
    }

    [Fact]
    public void GivingUpWithAKeptAchievementTheTablesNoLongerHoldStillGoesHomeWithoutAnError()
    {
        // The account's achievements keep an id that the tables of this version do not have.
        playerAchieve kept = new playerAchieve();
        kept.Achieves.Add(999, new achieve { AchieveID = 999, AchieveCount = 1, AchieveLimit = 1 });
        Directory.CreateDirectory(Path.GetDirectoryName(Singleton<AccountAchievement>.Instance.getPath()));
        File.WriteAllBytes(Singleton<AccountAchievement>.Instance.getPath(), kept.ToByteArray());
        TestGame.LaunchAndStart();
        GiveUp();
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(6);

        Assert.Equal(Cfgglobal.HOME_MAP_ID, SingletonDataPool<DplPlayer>.Instance.mapId);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void KilledByAMonsterTheAccountNamesItAndThePlayerWakesAtHomeWithTheRunLost()
    {
        TestGame.LaunchAndStart();
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        // Into the slime den (a normal map), as a portal's behaviour enters a map.
        dpl.EnterMap(1101, 0, 0);
        StateManager.Instance.Change(StateType.Loading);
        EngineHost.RunSeconds(6);
        Assert.Contains(1101, dpl.listMapRoute);
        // Up to the sleeping slime, then its bites until the player falls.
        TestGame.Hold(Key.D, 2.6f);
        EngineHost.RunSeconds(25);

        Assert.Equal(ElementType.Monster, dpl.lastKillMeType);
        Assert.Equal(100, dpl.lastKillMeSid);
        DeathAnalysUI account = UI.UIManager.Instance.FindScene<DeathAnalysUI>();
        Assert.NotNull(account);
        // The first Space finishes the typing, the second goes home; the loading screen tells of
        // the death.
        TestGame.Press(Key.Space);
        TestGame.Press(Key.Space);
        Assert.True(LoadingUI.isForDead);
        EngineHost.RunSeconds(8);

        Assert.Equal(Cfgglobal.HOME_MAP_ID, dpl.mapId);
        Assert.Empty(dpl.listMapRoute);
        LgcPlayer player = LogicScene.Instance.self;
        Assert.Equal(player.GetFinalAttr(AttrType.MAX_HP), player.GetAttr(AttrType.HP));
        TestGame.AssertNoErrors();
    }
}
