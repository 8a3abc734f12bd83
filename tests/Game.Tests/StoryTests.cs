using System;
using System.Collections.Generic;
using System.IO;
using Scene;
using Steamworks;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story and progress the Player's way: the keeper's tasks up to the ending, the story and
/// theme screens and the guides, the warden's level pass and the endless road; then the rules the
/// tasks, events and achievements keep.
/// </summary>
[Collection("Engine")]
public class StoryTests : GameTests
{
    static DplPlayer Dpl => SingletonDataPool<DplPlayer>.Instance;

    static T Screen<T>() where T : UI.UIScene => UI.UIManager.Instance.FindScene<T>();

    // F held for a logic frame, then the given time.
    static void Interact(float seconds)
    {
        TestGame.Hold(Key.F, 0.1f);
        EngineHost.RunSeconds(seconds);
    }

    // The texts shown under a screen's root, in hierarchy order.
    static List<string> Shown(string screen)
    {
        List<string> texts = new List<string>();
        foreach (Text text in GameObject.Find(screen).GetComponentsInChildren<Text>())
        {
            if (text.enabled && !string.IsNullOrEmpty(text.text))
            {
                texts.Add(text.text);
            }
        }
        return texts;
    }

    // From the start map to the home hall, as the death flow sends the player.
    static void LaunchToHome()
    {
        TestGame.LaunchAndStart();
        Dpl.EnterHome();
        EngineHost.RunSeconds(7);
    }

    [Fact]
    public void TheKeepersTasksAreTakenFinishedWithTheirRewardAndEndTheStory()
    {
        LaunchToHome();
        // Up to the keeper; F plays his talk, Escape skips it, and the task is taken; the talk's
        // full-screen event opens the story screen.
        TestGame.Hold(Key.D, 3.4f);
        Interact(1);
        Assert.Contains("The den beneath us has woken. Put its slime to rest, will you?", Shown("cinema_ui.prefab(Clone)"));
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1.5f);
        Assert.Null(Screen<CinemaUI>());
        Assert.True(Dpl.IsTaskDoing(1));
        Assert.Contains("The keeper of the Lantern Hall asked for the den below to be quieted.", Shown("story_ui.prefab(Clone)"));
        TestGame.Press(Key.Escape);

        // Not yet finishable: the keeper's menu lists the task, whose row plays its talk.
        Interact(1);
        Assert.Contains("[Task] Quiet the Den", Shown("interact_ui.prefab(Clone)"));
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(1);
        Assert.Contains("The den still stirs. Come back once its slime is gone.", Shown("cinema_ui.prefab(Clone)"));
        EngineHost.RunSeconds(3);
        Assert.True(Dpl.IsTaskDoing(1));

        // The den's slime falls (the event its death raises): the task waits for the keeper, who
        // gives its coins and the next task, told on the tips.
        EventCenter.Dispatch_onMonsterDead(100);
        Assert.Contains(1, Dpl.listWaitCommitTask);
        Interact(4);
        Assert.Contains("Coins", Shown("get_reward_ui.prefab(Clone)"));
        Assert.Equal(30, Dpl.gold);
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        Assert.Equal(new[] { "Task updated", "Relight the Lanterns" }, Shown("tips_ui.prefab(Clone)").GetRange(0, 2));

        // The last task ends the story: its talk reaches the final event, the ending rolls and the
        // store keeps the achievement.
        EngineHost.RunSeconds(2);
        Interact(2);
        // Escape speeds the typed line up, as this talk can't be skipped.
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(5);
        Assert.Contains("Thank you for playing.", Shown("ending_ui.prefab(Clone)"));
        Assert.Contains(9, Dpl.listEvent);
        Assert.True(SteamUserStats.GetAchievement("ACH_LANTERNS", out bool earned) && earned);
        Assert.Contains(ThinkingAnalyticsAPI.Tracked, e => e.Name == "Map_creating_success" && (int)e.Properties["createdMap"] == 1100);

        // Closed, the title shows the producer's entry, as it does after a new launch reads the
        // kept achievements back.
        Screen<EndingUI>().Close();
        EngineHost.RunSeconds(5);
        Assert.Equal(new[] { "Start Game", "Load Game", "Settings", "Credits", "Exit Game" }, Shown("login_ui.prefab(Clone)").GetRange(0, 5));
        // Once they have slid in, it takes keys: past the language panel this first launch opens
        // again, the fourth entry plays the producer's video.
        EngineHost.RunSeconds(2);
        foreach (Key key in new[] { Key.Escape, Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.Space })
            TestGame.Press(key);
        EngineHost.RunSeconds(1);
        Assert.NotNull(UI.UIManager.Instance.FindScene<MovieUI>());
        Singleton<AccountAchievement>.Instance.init();
        Assert.Equal(1, Singleton<AchievementCustom>.Instance.getFinalEventFinished());
    }

    [Fact]
    public void TheStoryAndThemeScreensShowWhatWasFoundAndTheGuidesShowOnce()
    {
        TestGame.LaunchAndStart();
        // The first map's guide shows until its move is made.
        Assert.Equal(new[] { "Left/Right", " Move   ", "Space", " Jump" }, Shown("scene_guide_ui.prefab(Clone)"));
        TestGame.Hold(Key.Space, 0.2f);
        EngineHost.RunSeconds(0.5f);
        Assert.Contains(1, Dpl.listSceneGuide);
        Assert.Empty(Shown("scene_guide_ui.prefab(Clone)"));

        // A full-screen event opens the story under its theme; T opens it again.
        Dpl.AddEvent(1);
        EngineHost.RunSeconds(0.5f);
        List<string> story = Shown("story_ui.prefab(Clone)");
        Assert.Contains("Damp Depths", story);
        Assert.Contains("The keeper of the Lantern Hall asked for the den below to be quieted.", story);
        TestGame.Press(Key.Escape);
        TestGame.Press(Key.T);
        Assert.NotNull(Screen<StoryUI>());
        TestGame.Press(Key.Escape);

        // The themes tab: the theme's progress and its event group (then the grove's theme, none of
        // whose events is listed); the help shows the first time.
        UI.UIManager.Instance.FindOrOpenScene<ThemeUI>();
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(new[] { "Damp Depths", "The way down 1/2", "1/4", "0/0", "Found 1/4" }, Shown("theme_ui.prefab(Clone)").FindAll(t => t.Contains("/") || t == "Damp Depths"));
        Assert.Equal(new[] { "Themes and Events", "Each theme gathers the events you have found on your journeys.", "1/2" }, Shown("help_ui.prefab(Clone)").GetRange(0, 3));
        TestGame.Press(Key.RightArrow);
        Assert.Equal("2/2", Shown("help_ui.prefab(Clone)")[2]);
        TestGame.Press(Key.Escape);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(0.5f);
        List<string> events = Shown("theme_event_ui.prefab(Clone)");
        Assert.Equal(new[] { "The Keeper's Worry", "Damp Depths", "1/4" }, events.GetRange(0, 3));
        Assert.Contains("+50", events);
        TestGame.Press(Key.Escape);
        TestGame.Press(Key.Escape);
        UI.UIManager.Instance.FindOrOpenScene<ThemeUI>();
        EngineHost.RunSeconds(0.5f);
        Assert.Null(Screen<HelpUI>());

        // At a fork the story offers the two maps; the one chosen is the portal's way.
        TestGame.Press(Key.Escape);
        StoryUI.OpenWith(0, 1002, 1101);
        EngineHost.RunSeconds(0.5f);
        List<string> fork = Shown("story_ui.prefab(Clone)");
        Assert.Contains("Old rails and a lift that still runs.", fork);
        Assert.Contains("Go down into the den.", fork);
        TestGame.Press(Key.RightArrow);
        TestGame.Press(Key.Space);
        Assert.Equal(1101, LogicScene.Instance.willLinkMap);
    }

    [Fact]
    public void TheKeepersEndlessRoadRunsToItsEndPastTheWardensLevelPass()
    {
        LaunchToHome();
        // The keeper's task talk comes first (its event opens the road's map), then his menu.
        TestGame.Hold(Key.D, 3.4f);
        Interact(6);
        TestGame.Press(Key.Escape);
        Interact(1);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.DownArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(1);
        Assert.Contains("Opens with: Lanterns Relit", Shown("endless_enter_ui.prefab(Clone)"));
        // The second road is locked, the first leads to the layer list.
        TestGame.Press(Key.RightArrow);
        TestGame.Press(Key.Space);
        Assert.NotNull(Screen<SysInfoUI>());
        Assert.Null(Screen<EndlessSelectUI>());
        TestGame.Press(Key.LeftArrow);
        TestGame.Press(Key.Space);
        Assert.Contains("From the first layer", Shown("endless_select_ui.prefab(Clone)"));
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(7);
        Assert.Equal(1200, Dpl.mapId);
        Assert.Contains("Defeat all monsters (1 left)", Shown("endless_info_ui.prefab(Clone)"));

        // The warden's talk, then the level pass; Escape goes on.
        TestGame.Hold(Key.D, 0.85f);
        Interact(3);
        Assert.Equal(new[] { "The Endless Road", "0", "0", "0" }, Shown("level_pass_ui.prefab(Clone)").FindAll(t => t.Length < 2 || t == "The Endless Road"));
        TestGame.Press(Key.Escape);
        Assert.Null(Screen<LevelPassUI>());
        Assert.Contains(3, Dpl.listEvent);

        // The slime falls: the map's goal is met, which adds time and plays the map's cinema.
        LgcMonster slime = LogicScene.Instance.GetElement<LgcMonster>().Find(m => m.sid == 100);
        int remain = Dpl.endlessRemainTime;
        slime.AddAttr(AttrType.HP, -slime.GetAttr(AttrType.HP), LogicScene.Instance.self.id, 1000, 0);
        EngineHost.RunSeconds(1.5f);
        Assert.True(LogicScene.Instance.hasPassGroup);
        Assert.True(Dpl.endlessRemainTime > remain);
        Assert.Equal(7, Dpl.currCinema);

        // Out of time the player falls; the road's end shows the run and leads home.
        Dpl.endlessRemainTime = 1000;
        EngineHost.RunSeconds(6);
        Assert.Equal(new[] { "Road's End", "Layer 1" }, Shown("endless_final_ui.prefab(Clone)").GetRange(0, 2));
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(7);
        Assert.Equal(Cfgglobal.HOME_MAP_ID, Dpl.mapId);
    }

    // The rules without a launch: the built tables, and the player's data as the game starts it.
    static DplPlayer Rules()
    {
        TestGame.Reset();
        ConfigManager.GetInstance().Initialize(Path.Combine(Application.streamingAssetsPath, "OriginalFile", "config.bt"));
        Cfgglobal.CacheAll();
        Dpl.Init();
        return Dpl;
    }

    [Fact]
    public void AKillTaskIsNotFinishableUntilItsOwnMonsterFalls()
    {
        DplPlayer dpl = Rules();
        dpl.listDoingTask.Add(TaskState.Create(1));
        // Another monster counts for nothing; the task stays in progress.
        EventCenter.Dispatch_onMonsterDead(101);
        Assert.True(dpl.IsTaskDoing(1));
        Assert.Equal(0, dpl.GetTaskState(1).arrAimNum[0]);
        EventCenter.Dispatch_onMonsterDead(100);
        Assert.False(dpl.IsTaskDoing(1));
        Assert.Equal(new[] { 1 }, dpl.listWaitCommitTask);
        Assert.True(dpl.IsTaskProceed(1));
    }

    [Fact]
    public void AnEventAlreadyDoneIsNeitherAddedNorToldAgain()
    {
        DplPlayer dpl = Rules();
        int told = 0;
        EventCenter.onEventFinish += _ => told++;
        dpl.AddEvent(9);
        dpl.AddEvent(9);
        Assert.Equal(new[] { 9 }, dpl.listEvent);
        Assert.Equal(1, told);
        Assert.False(dpl.HaveAllEvent(new[] { 1, 9 }));
        Assert.Equal(1, dpl.HaveEventCount(new[] { 1, 9 }));
        Assert.Equal(1, dpl.GetStoryFinishedCountByTheme(1));
        Assert.Equal(0, dpl.GetEventGetCount(Cfgevent_group.Get(1)));
    }

    [Fact]
    public void AnAchievementCountsOnlyItsTargetAndIsReachedOnlyInPlay()
    {
        Rules();
        Singleton<AccountAchievement>.Instance.init();
        AchievementCustom achievements = Singleton<AchievementCustom>.Instance;
        achievements.checkAchievementAnalysisReplace(10, 2, 1, 1);
        Assert.Equal(0, achievements.playerAchievement[67].achieveCount);
        // The final event met outside the world counts, but reaches nothing.
        achievements.checkAchievementAnalysisReplace(10, 2, 9, 1);
        Assert.Equal(1, achievements.playerAchievement[67].achieveCount);
        Assert.False(achievements.getAchievementFinishedById(67));
        Assert.Equal(0, achievements.getFinalEventFinished());
    }
}
