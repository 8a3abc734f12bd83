/*
 * Checks that a hollow image lets pointer raycasts through its hole to the image below, while its
 * frame still catches them. Each test builds a fresh overlay canvas. TopAt then casts through the
 * event system at one screen point and reports the topmost object hit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class HollowImageTests
{
    // An overlay canvas on the 1920x1080 screen: UI space is screen pixels, centred at (960, 540).
    // Under it a full-screen image, above it a 400x400 hollow image with a 100x100 hole.
    static (GameObject under, GameObject hollow) BuildScreen()
    {
        EngineHost.Reset();
        var root = new GameObject("Canvas");
        root.AddComponent<EventSystem>();
        root.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        root.AddComponent<GraphicRaycaster>();
        var under = new GameObject("Under");
        under.transform.SetParent(root.transform, false);
        under.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(1920, 1080);
        var hollow = new GameObject("Hollow");
        // Parented after Under, so it comes later in sibling order and is drawn, and hit, above
        // it.
        hollow.transform.SetParent(root.transform, false);
        var hi = hollow.AddComponent<UI.HollowImage>();
        hi.rectTransform.sizeDelta = new Vector2(400, 400);
        // The hole is centred on the image: screen x 910 to 1010, y 490 to 590, inside a frame
        // that spans x 760 to 1160.
        hi.SetHollow(new Rect(-50, -50, 100, 100));
        EngineHost.Step();
        return (under, hollow);
    }

    static GameObject TopAt(float x, float y)
    {
        var data = new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
        var hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, hits);
        // RaycastAll sorts its results, so the first is the topmost object; the result is null
        // when nothing lies under the point.
        return hits.Count > 0 ? hits[0].gameObject : null;
    }

    [Fact]
    public void ClicksInsideTheHolePassThroughToWhatLiesBeneath()
    {
        var (under, _) = BuildScreen();

        Assert.Same(under, TopAt(960, 540));
        Assert.Same(under, TopAt(960 + 40, 540 - 40));
    }

    [Fact]
    public void TheFrameAroundTheHoleTakesTheClick()
    {
        var (under, hollow) = BuildScreen();

        Assert.Same(hollow, TopAt(960 + 150, 540));
        // x 900 is 10 left of the hole, so the point falls on the frame.
        Assert.Same(hollow, TopAt(960 - 60, 540 + 60));
        Assert.Same(under, TopAt(960 + 250, 540));
    }
}
