using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// 适配设备像素：按屏幕像素算出像素对齐的相机大小
/// </summary>
public class CameraFix : Singleton<CameraFix>
{
    /// <summary>
    /// The orthographic size at which the main camera shows its pixel-perfect target viewport at a
    /// whole-number zoom, or 0 when the main camera has no ProCamera2DPixelPerfect (the caller
    /// then uses the map's camera size). The zoom is the screen over the target viewport, the
    /// smaller of width and height, rounded and at least 1. Example: 16 pixels per unit and a
    /// 480x320 target on a 1920x1080 screen zoom 3 times, giving 1080 / 2 / (16 * 3) = 11.25.
    /// </summary>
    public float countScreenPixel()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return 0;
        }
        ProCamera2DPixelPerfect pixel = camera.GetComponent<ProCamera2DPixelPerfect>();
        if (pixel == null || pixel.PixelsPerUnit <= 0)
        {
            return 0;
        }

        Vector2 target = pixel.TargetViewportSizeInPixels;
        float zoom = Mathf.Min(Screen.width / target.x, Screen.height / target.y);
        zoom = Mathf.Max(1, Mathf.Round(zoom));
        return Screen.height * 0.5f / (pixel.PixelsPerUnit * zoom);
    }
}
