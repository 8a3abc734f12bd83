using System;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// A new game started the Player's way: the title's keys, the loading state, the start map, the
/// world; the player moved by the keyboard through InputManager, and a saved game continued.
/// </summary>
[Collection("Engine")]
public class NewGameTests : GameTests
{
    static void Hold(Key key, float seconds)
    {
        TestGame.Hold(key, seconds);
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void ANewGameReachesTheWorldWithThePlayerAtTheStartRoomsAnchor()
    {
        TestGame.LaunchAndStart();

        TestGame.AssertNoErrors();
        Assert.Equal(StateType.World, Singleton<StateManager>.Instance.currStateType);
        LgcPlayer player = LogicScene.Instance.self;
        Assert.Equal(new VInt2(4000, 1000), player.pos);
        Assert.IsType<BhvIdle>(player.currBehavior);
        Assert.NotNull(UI.UIManager.Instance.FindScene<UI.ShortcutUI>());
        Assert.NotNull(UI.UIManager.Instance.FindScene<SceneGuideUI>());
    }

    [Fact]
    public void AHeldMoveKeyMovesThePlayerUntilAWallStopsIt()
    {
        TestGame.LaunchAndStart();
        LgcPlayer player = LogicScene.Instance.self;

        Hold(Key.D, 0.5f);
        Assert.True(player.pos.x > 6000);
        // The start room's west wall is the column x 0..1; the player is 1000 wide, as wide as the
        // rect standing needs free, so beside the wall he stands and walks away from it.
        Hold(Key.A, 3f);
        Assert.Equal(new VInt2(1500, 1000), player.pos);
        Assert.IsType<BhvIdle>(player.currBehavior);
        Hold(Key.D, 0.5f);
        Assert.True(player.pos.x > 3000);
    }

    [Fact]
    public void AGameSavedOnQuitContinuesWhereItWasLeft()
    {
        TestGame.LaunchAndStart();
        Hold(Key.D, 6f);
        VInt2 left = LogicScene.Instance.self.pos;
        // Into the second room, through the opening in the first one's east wall.
        Assert.True(left.x > 40000);
        Application.Quit();

        TestGame.LaunchAndStart(false);

        Assert.Equal(StateType.World, Singleton<StateManager>.Instance.currStateType);
        Assert.Equal(left, LogicScene.Instance.self.pos);
    }

    [Fact]
    public void AReboundJumpKeyJumpsInTheWorldAndTheOldOneNoLonger()
    {
        TestGame.LaunchAndStart();
        LgcPlayer player = LogicScene.Instance.self;
        // As the hotkeys page stores a new key for the jump.
        InputManager.Instance.SetKeyboardInput(InputManager.I_JUMP, Keyboard.current.kKey);

        TestGame.Press(Key.Space);
        EngineHost.RunSeconds(0.2f);
        Assert.IsType<BhvIdle>(player.currBehavior);
        TestGame.Press(Key.K);
        EngineHost.RunSeconds(0.2f);
        Assert.IsType<BhvJump>(player.currBehavior);
    }
}
