/*
 * Checks how a CameraTargetSet registers its own transform with the main ProCamera2D: once however
 * often it is asked, removed on request, and not at all while inactive. Also checks how CameraFix
 * sizes the view for the pixel-perfect extension. Each test resets the engine host and builds a
 * fresh, tagged, orthographic main camera.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CameraTargetTests
{
    static ProCamera2D MakeMainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        return cam.AddComponent<ProCamera2D>();
    }

    [Fact]
    public void AnAnchorIsFollowedOnceAndDroppedOnRemove()
    {
        EngineHost.Reset();
        ProCamera2D core = MakeMainCamera();
        GameObject zone = new GameObject("zone");
        zone.transform.position = new Vector3(10f, 4f, 0f);
        CameraTargetSet set = zone.AddComponent<CameraTargetSet>();

        set.addSelfOnCamera();
        // The repeated call must not add a second target: exactly one is expected, the zone's
        // transform.
        set.addSelfOnCamera();

        Assert.Single(core.CameraTargets);
        Assert.Same(zone.transform, core.CameraTargets[0].TargetTransform);

        set.removeSelfOnCamera();
        Assert.Empty(core.CameraTargets);
    }

    [Fact]
    public void AnInactiveSetLeavesTheCameraAlone()
    {
        EngineHost.Reset();
        ProCamera2D core = MakeMainCamera();
        CameraTargetSet set = new GameObject("zone").AddComponent<CameraTargetSet>();
        // With isActived false, addSelfOnCamera must leave both the camera's targets and
        // anchorTrans untouched.
        set.isActived = false;

        set.addSelfOnCamera();

        Assert.Empty(core.CameraTargets);
        Assert.Null(set.anchorTrans);
    }

    [Fact]
    public void PixelPerfectSizeUsesAWholeZoom()
    {
        EngineHost.Reset();
        Screen.SetResolution(1920, 1080, true);
        ProCamera2D core = MakeMainCamera();
        // Without a ProCamera2DPixelPerfect on the camera, countScreenPixel gives 0 even at
        // 1920x1080.
        Assert.Equal(0f, Singleton<CameraFix>.Instance.countScreenPixel());

        ProCamera2DPixelPerfect pixel = core.gameObject.AddComponent<ProCamera2DPixelPerfect>();
        pixel.PixelsPerUnit = 16f;
        pixel.TargetViewportSizeInPixels = new Vector2(480, 320);

        // 1920/480 = 4 and 1080/320 = 3.375: the smaller rounds to 3, so 1080 / 2 / (16 * 3).
        Assert.Equal(11.25f, Singleton<CameraFix>.Instance.countScreenPixel());
    }
}
