using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using Xunit;

// The title screen's jobs, played with keys on the game started as the Player starts it.
[Collection("Engine")]
public class TitleScreenTests : GameTests
{
    public TitleScreenTests()
    {
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "en");
    }

    protected override void AfterGame()
    {
        Gamepad.Disconnect();
        Screen.SetResolution(1920, 1080, true);
        EngineHost.Step();
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
    }

    // A new start of the program: of the last one only its files are left, then the title menu.
    static void Launch()
    {
        TestGame.Launch();
        EngineHost.RunSeconds(6);
    }

    // Each key pressed on one frame, released on the next, then a moment for the screen.
    static void Press(params Key[] keys)
    {
        foreach (Key key in keys)
        {
            Keyboard.current.SetPressed(key, true);
            EngineHost.Step();
            Keyboard.current.SetPressed(key, false);
            EngineHost.RunSeconds(0.3f);
        }
    }

    static void PressOnPad(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            Gamepad.current.SetPressed(button, true);
            EngineHost.Step();
            Gamepad.current.SetPressed(button, false);
            EngineHost.RunSeconds(0.3f);
        }
    }

    // The texts shown under a screen, in hierarchy order.
    static List<string> Shown(string screen)
    {
        List<string> texts = new List<string>();
        Collect(GameObject.Find("[UIRoot]").transform.Find("[Groups]/" + screen), texts);
        return texts;
    }

    static void Collect(Transform node, List<string> texts)
    {
        if (!node.gameObject.activeInHierarchy)
        {
            return;
        }
        if (node.TryGetComponent(out Text text) && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            texts.Add(text.text);
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Collect(node.GetChild(i), texts);
        }
    }

    [Fact]
    public void ASavedSlotIsListedAndThenDeleted()
    {
        Launch();
        // A game saved as the world saves it, its timer started an hour and a half before.
        GameSaveMgr saves = GameSaveMgr.Instance;
        saves.gameData.saveData.markTime = DateTime.Now.AddHours(-1.5);
        saves.curDisplayData = new slotDisplayData { LEVEL = 2, HP = 80, MAX_HP = 100, EXP = 150, MAX_EXP = 300, ATK = 12, DEF = 7, COIN = 40, SOUL = 3 };
        saves.setSavedObj("DplPlayer", SingletonDataPool<DplPlayer>.Instance.SerializeProto(), false);
        saves.save(null);

        UI.UIManager.Instance.FindOrOpenScene<SaveUI>();
        EngineHost.Step();
        List<string> shown = Shown("FIRST/save_ui.prefab(Clone)");
        // The middle row is the current slot; around it the slots before and after, all empty.
        Assert.Equal(new[] { "Slot 23", "Empty", "Slot 24", "Empty", "Slot 25", "Empty", "Slot 1", "Played 1.5 h" }, shown.GetRange(0, 8));
        Assert.Equal(saves.gameData.saveData.markTime.ToString(), shown[8]);
        Assert.Equal(new[] { "Level 2", "80/100", "150/300", "Attack", "12", "Defence", "7" }, shown.GetRange(15, 7));
        Assert.Contains("40", shown);

        Press(Key.F);
        shown = Shown("FIRST/save_ui.prefab(Clone)");
        Assert.Equal(new[] { "Slot 1", "Empty", "Slot 2", "Empty" }, shown.GetRange(6, 4));
        Assert.DoesNotContain("Level 2", shown);
        Assert.Empty(saves.readSavedSlot(0).saveData.data);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AChangedSettingIsKeptAfterANewStart()
    {
        Launch();
        UI.UIManager.Instance.FindOrOpenScene<SettingUI>();
        // Into the game page: the music one step up, the window mode off, the resolution one step down; keep them.
        Press(Key.Space, Key.DownArrow, Key.RightArrow, Key.DownArrow, Key.DownArrow, Key.LeftArrow, Key.DownArrow, Key.RightArrow, Key.Space);
        Assert.Equal("Keep the changed settings?", Shown("POP/yesno_ui.prefab(Clone)")[2]);
        Press(Key.Space);
        Assert.Equal(1f, AudioUtil.Instance.musicVolume);
        Assert.True(Screen.fullScreen);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));

        Launch();
        Assert.Equal(1f, Singleton<SystemSettingMgr>.Instance.musicVolume);
        Assert.Equal(1f, AudioUtil.Instance.musicVolume);
        UI.UIManager.Instance.FindOrOpenScene<SettingUI>();
        EngineHost.Step();
        List<string> shown = Shown("FIRST/setting_ui.prefab(Clone)/Pages/setting_base.prefab(Clone)");
        Assert.Equal(new[] { "Music", "High", "Sound Effects", "Medium", "Window Mode", "Off", "Resolution", "1600*900" }, shown.GetRange(2, 8));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheTitleMusicPlaysOnAtTheMusicVolumeChangedInTheSettings()
    {
        Launch();
        AudioSource music = GameObject.Find("BgMusic").GetComponent<AudioSource>();
        UI.UIManager.Instance.FindOrOpenScene<SettingUI>();
        // Into the game page, the music one step up.
        Press(Key.Space, Key.DownArrow, Key.RightArrow);
        Assert.Equal(1f, AudioUtil.Instance.musicVolume);
        Assert.Equal(1f, music.volume);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AReboundKeyAndButtonAreStoredAndReadBackAtTheNextStart()
    {
        Launch();
        Gamepad.Connect();
        UI.UIManager.Instance.FindOrOpenScene<SettingUI>();
        // Down to the hotkeys, into the page (on jump), wait for a key, then the dash's key: the two swap.
        Press(Key.DownArrow, Key.Space, Key.Space, Key.LeftShift);
        Assert.Equal(new[] { "Jump", "Left Shift", "Dash", "Space" }, Shown("FIRST/setting_ui.prefab(Clone)/Pages/setting_hotkey.prefab(Clone)").GetRange(1, 4));
        // The pad's A waits for a button; Y was the heavy attack's.
        PressOnPad("buttonSouth", "buttonNorth");
        // Every key the page takes has its label (one without would show its text key, kb_j ...).
        foreach (ButtonControl key in (ButtonControl[])typeof(InputManager).GetField("arrayCanUseKeyControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(InputManager.Instance))
        {
            Assert.NotEqual("kb_" + key.name, T.t("kb_" + key.name));
        }

        Launch();
        InputManager input = InputManager.Instance;
        Assert.Same(Keyboard.current.leftShiftKey, input.arrKB[InputManager.I_JUMP]);
        Assert.Same(Keyboard.current.spaceKey, input.arrKB[InputManager.I_SPRINT]);
        Assert.Same(Gamepad.current.yButton, input.arrGP[InputManager.I_JUMP]);
        Assert.Same(Gamepad.current.aButton, input.arrGP[InputManager.I_ATTACK2]);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheMenuTextsSwitchToGermanAndBackAndTheNextStartKeepsThem()
    {
        Launch();
        // The first launch opens the language panel by itself; right is the next language.
        Press(Key.RightArrow, Key.Escape);
        Assert.Equal(new[] { "Spiel starten", "Spielstand laden", "Einstellungen", "Spiel beenden" }, Shown("MAIN/login_ui.prefab(Clone)").GetRange(0, 4));

        Launch();
        Assert.Equal("Spiel starten", Shown("MAIN/login_ui.prefab(Clone)")[0]);
        Press(Key.R, Key.LeftArrow, Key.Escape);
        Assert.Equal("Start Game", Shown("MAIN/login_ui.prefab(Clone)")[0]);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void InTheWorldEscapeOnTheLastHelpTopicGivesTheMenuBackItsKeys()
    {
        TestGame.LaunchAndStart();
        SettingUI settings = UI.UIManager.Instance.FindOrOpenScene<SettingUI>();
        EngineHost.RunSeconds(1);
        // Into the help page, down to its last topic, out again; down then goes to the game page.
        Press(Key.Space, Key.DownArrow, Key.Escape);
        EngineHost.RunSeconds(1);
        Press(Key.DownArrow);
        Assert.False(settings.isSetMode);
        Assert.True(settings.subBaseUI.isShow);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void OnceTheEndingIsReachedTheFourthEntryPlaysItsVideoAndTheFifthQuits()
    {
        playerAchieve reached = new playerAchieve();
        reached.Achieves.Add(67, new achieve { AchieveID = 67, HasReached = true });
        Directory.CreateDirectory(Path.GetDirectoryName(Singleton<AccountAchievement>.Instance.getPath()));
        File.WriteAllBytes(Singleton<AccountAchievement>.Instance.getPath(), reached.ToByteArray());
        Launch();
        Press(Key.Escape);
        Assert.Equal(new[] { "Start Game", "Load Game", "Settings", "Credits", "Exit Game" }, Shown("MAIN/login_ui.prefab(Clone)").GetRange(0, 5));

        Press(Key.DownArrow, Key.DownArrow, Key.DownArrow, Key.Space);
        EngineHost.RunSeconds(1);
        Assert.NotNull(UI.UIManager.Instance.FindScene<MovieUI>());
        Assert.EndsWith("/OriginalFile/Video/Ending1.mp4", GameObject.Find("[UIRoot]").GetComponentInChildren<UnityEngine.Video.VideoPlayer>().url);
        // Escape skips it, then the fifth entry quits.
        Press(Key.Escape, Key.DownArrow, Key.Space);
        Assert.True(EngineHost.QuitRequested);
        TestGame.AssertNoErrors();
    }
}
