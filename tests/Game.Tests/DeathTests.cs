using System;
using System.IO;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// Death and revival as the game runs them: giving up from the player-info screen, the death
/// flow, the way home.
/// </summary>
[Collection("Engine")]
public class DeathTests : IDisposable
{
    readonly string previousPersistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
    readonly string persistent = Path.Combine(Path.GetTempPath(), "death-" + Guid.NewGuid().ToString("N"));

    public DeathTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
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

    [Fact]
    public void GivingUpOnTheStartMapEndsAliveAtHomeWhereGivingUpIsRefused()
    {
        TestGame.LaunchAndStart();
        // Esc opens the player-info screen, Q gives up, up selects yes.
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Q);
        TestGame.Press(Key.UpArrow);
        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(4);
        Assert.IsType<BhvDead>(LogicScene.Instance.self.currBehavior);
        // Dying on the start map plays its movie, then goes home.
        Assert.NotNull(UI.UIManager.Instance.FindScene<MovieUI>());
        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(6);

        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        Assert.Equal(Cfgglobal.HOME_MAP_ID, dpl.mapId);
        LgcPlayer player = LogicScene.Instance.self;
        Assert.Equal(player.GetFinalAttr(AttrType.MAX_HP), player.GetAttr(AttrType.HP));
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error") || line.StartsWith("Exception"));

        TestGame.Press(Key.Escape);
        EngineHost.RunSeconds(1);
        TestGame.Press(Key.Q);
        Assert.Null(UI.UIManager.Instance.FindScene<YesNoUI>());
    }
}
