using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

[Collection("Engine")]
public class LogoSceneTests
{
    readonly List<string> builtScenes = new List<string>();
    readonly LogoScene logo;
    readonly VideoPlayer player;
    readonly RawImage image;

    public LogoSceneTests()
    {
        EngineHost.Reset();
        EngineHost.SceneBuilder = name => builtScenes.Add(name);

        // The logo scene as the Player builds it: a RawImage under a parent, and the VideoPlayer
        // with LogoScene on one object.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        GameObject raw = new GameObject("RawImage", typeof(RectTransform));
        raw.transform.SetParent(canvas.transform, false);
        image = raw.AddComponent<RawImage>();
        GameObject video = new GameObject("Video");
        player = video.AddComponent<VideoPlayer>();
        logo = video.AddComponent<LogoScene>();
        logo.ri = image;
    }

    [Fact]
    public void PlaysBothClipsInOrderThenAsksForTheLauncher()
    {
        EngineHost.Step();
        Assert.Equal("bdlogo", player.clip.name);
        Assert.Equal(new Vector2(1920, 1080), image.rectTransform.sizeDelta);

        image.rectTransform.sizeDelta = Vector2.zero;
        EngineHost.Step();
        Assert.Equal("lilogo", player.clip.name);
        Assert.Equal(new Vector2(1920, 1080), image.rectTransform.sizeDelta);
        Assert.Empty(builtScenes);

        EngineHost.RunSeconds(0.1f);
        Assert.Equal(new[] { "Launcher" }, builtScenes);
        Assert.True(logo == null);
        Assert.True(image == null);
    }

    [Fact]
    public void TimersKeptAcrossTheSceneLoadStillFire()
    {
        // TimerUtil's object is kept by DontDestroyOnLoad, so a timeout set in the logo scene
        // fires in the Launcher scene.
        bool fired = false;
        TimerUtil.SetTimeOut(0.5f, () => fired = true);

        EngineHost.RunSeconds(0.2f);
        Assert.Equal(new[] { "Launcher" }, builtScenes);
        Assert.False(fired);
        EngineHost.RunSeconds(0.4f);
        Assert.True(fired);
    }
}
