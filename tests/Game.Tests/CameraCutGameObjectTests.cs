/*
 * Checks that the cull manager disables a registered skeleton far from the main camera's view and
 * enables it near, that Pause freezes that state and Resume lets culling act again. ClearCull and
 * Resume first reset the shared singleton, and 0.2 s of frames run after each camera move before
 * checking.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CameraCutGameObjectTests
{
    [Fact]
    public void SkeletonsAnimateOnlyNearTheViewAndPauseFreezesThem()
    {
        EngineHost.Reset();
        Screen.SetResolution(1920, 1080, true);
        GameObject camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographicSize = 5;
        camGo.transform.position = new Vector3(0, 0, -10);

        GameObject decorate = new GameObject("decorate");
        SkeletonAnimation skeleton = decorate.AddComponent<SkeletonAnimation>();
        decorate.transform.position = new Vector3(30, 0, 0);

        CameraCutGameObject cut = CameraCutGameObject.Instance;
        cut.ClearCull();
        cut.Resume();
        cut.Init();
        cut.AddCullSpine(decorate);

        // The view is about 8.9 units to each side, plus the 4 kept around it.
        EngineHost.RunSeconds(0.2f);
        Assert.False(skeleton.enabled);

        // At x 18 the skeleton is 12 units away, within the roughly 12.9 covered, so culling
        // enables it.
        camGo.transform.position = new Vector3(18, 0, -10);
        EngineHost.RunSeconds(0.2f);
        Assert.True(skeleton.enabled);

        cut.Pause();
        camGo.transform.position = new Vector3(0, 0, -10);
        EngineHost.RunSeconds(0.2f);
        Assert.True(skeleton.enabled);

        cut.Resume();
        EngineHost.RunSeconds(0.2f);
        Assert.False(skeleton.enabled);
        cut.ClearCull();
    }
}
