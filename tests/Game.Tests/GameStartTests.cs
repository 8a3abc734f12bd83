using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The start as the Player runs it: logo scene, Launcher, GameMain, the Login state.
[Collection("Engine")]
public class GameStartTests : GameTests
{
    readonly string previousLanguage = Environment.GetEnvironmentVariable("GAME_LANGUAGE");

    public GameStartTests()
    {
        // A first launch (nothing saved) on an English store account, outside the user's folders.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "en");
    }

    protected override void AfterGame()
    {
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", previousLanguage);
    }

    [Fact]
    public void TheStartReachesTheTitleScreenShowingTheMenuTextsOfTheDataFiles()
    {
        TestGame.Launch();
        EngineHost.RunSeconds(6);

        TestGame.AssertNoErrors();
        Assert.Equal(StateType.Login, Singleton<StateManager>.Instance.currStateType);

        // A first launch: once the buttons settle, the language panel opens over the menu.
        GameObject root = GameObject.Find("[UIRoot]");
        Transform title = root.transform.Find("[Groups]/MAIN/login_ui.prefab(Clone)");
        Assert.True(title.gameObject.activeInHierarchy);
        Assert.True(title.GetComponent<UICache>().listGameObject[4].activeSelf);
        List<string> texts = new List<string>();
        CollectTexts(root.transform, texts);
        Assert.Equal(new[] { "v1.2.0" }, texts);

        // Escape closes it. The texts shown under the UI root, in hierarchy order: the menu
        // (data/language/en.tsv), the fourth entry being exit while the final event is not finished
        // (the fifth is hidden then), the version, then the language button's key.
        TestGame.Press(Key.Escape);
        texts.Clear();
        CollectTexts(root.transform, texts);
        Assert.Equal(new[] { "Start Game", "Load Game", "Settings", "Exit Game", "v1.2.0", "R" }, texts);
    }

    [Fact]
    public void AssetsComeFromTheirBundlesUnlistedOnesAreMissingAndDefaultOnesComeFromResources()
    {
        // A started player reads the bundle list anew.
        TestGame.Launch();
        // data/bundles.txt lists the flags; each is a bundle of its own.
        Sprite flag = ResCenter.Instance.Load<Sprite>("ui/atlas/login/flag/icon_de.png");
        Assert.NotNull(flag);
        Assert.Same(flag, ResCenter.Instance.Load<Sprite>("ui/atlas/login/flag/icon_de.png"));
        Assert.Null(ResCenter.Instance.Load<Sprite>("ui/atlas/login/flag/icon_xx.png"));
        Assert.NotNull(ResCenter.Instance.Load<VideoClip>("Default/Logo/lilogo"));
    }

    static void CollectTexts(Transform node, List<string> texts)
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
            CollectTexts(node.GetChild(i), texts);
        }
    }
}
