using System;
using System.IO;
using System.Linq;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Growth the Player's way: talents learnt, reset, set on a key and cast; a relic picked up and its
/// effect; a black-tree card chosen at the card portal; a memory-tree ability bought at the soul
/// tree; a roguelike ability chosen on entering a map and acting on the player. Then the refusals
/// the code has.
/// </summary>
[Collection("Engine")]
public class GrowthTests : IDisposable
{
    readonly string previousPersistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
    readonly string persistent = Path.Combine(Path.GetTempPath(), "growth-" + Guid.NewGuid().ToString("N"));

    public GrowthTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
        TestGame.LaunchAndStart();
    }

    public void Dispose()
    {
        TestGame.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", previousPersistent);
        if (Directory.Exists(persistent))
        {
            Directory.Delete(persistent, true);
        }
    }

    static LgcPlayer Player => LogicScene.Instance.self;

    static DplPlayer Dpl => SingletonDataPool<DplPlayer>.Instance;

    static void Hold(Key key, float seconds)
    {
        Keyboard.current.SetPressed(key, true);
        EngineHost.RunSeconds(seconds);
        Keyboard.current.SetPressed(key, false);
    }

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

    static void NoErrors()
    {
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error") || line.StartsWith("Exception"));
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
        Hold(Key.Digit1, 0.1f);
        Assert.Equal(3000, Assert.IsType<BhvUseSkill>(Player.currBehavior).cfgskill.id);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(def + 30, Player.GetFinalAttr(AttrType.DEF));
        NoErrors();
    }
}
