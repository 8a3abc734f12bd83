// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPixelPerfect (ProCamera2D): sizes the camera so a world unit covers a whole number of screen pixels.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DPixelPerfect : MonoBehaviour
    {
        public float PixelsPerUnit = 100f;
        public AutoScaleMode ViewportAutoScale = AutoScaleMode.Round;
        public Vector2 TargetViewportSizeInPixels = new Vector2(80f, 50f);

        /// <summary>
        /// The zoom is the screen over the target viewport (the smaller of width and height), rounded
        /// as ViewportAutoScale says (at least 1 when rounded); the camera's orthographic size becomes
        /// half the screen height over pixels per unit times that zoom.
        /// </summary>
        public void ResizeCameraToPixelPerfect()
        {
            Camera cam = GetComponent<Camera>();
            if (cam == null || PixelsPerUnit <= 0f)
            {
                return;
            }
            float zoom = 1f;
            if (TargetViewportSizeInPixels.x > 0f && TargetViewportSizeInPixels.y > 0f)
            {
                zoom = Mathf.Min(Screen.width / TargetViewportSizeInPixels.x, Screen.height / TargetViewportSizeInPixels.y);
            }
            switch (ViewportAutoScale)
            {
                case AutoScaleMode.Floor:
                    zoom = Mathf.Max(1f, Mathf.Floor(zoom));
                    break;
                case AutoScaleMode.Ceil:
                    zoom = Mathf.Max(1f, Mathf.Ceil(zoom));
                    break;
                case AutoScaleMode.Round:
                    zoom = Mathf.Max(1f, Mathf.Round(zoom));
                    break;
                default:
                    zoom = 1f;
                    break;
            }
            cam.orthographicSize = Screen.height * 0.5f / (PixelsPerUnit * zoom);
        }
    }
}
