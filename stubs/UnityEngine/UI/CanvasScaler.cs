// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Gives its canvas the scale factor for the screen size (the canvas applies it each frame start).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize,
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink,
        }

        public ScaleMode uiScaleMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);

        public ScreenMatchMode screenMatchMode { get; set; }

        /// <summary>ScaleWithScreenSize: Expand takes the smaller of the width and height ratios to
        /// the reference, Shrink the larger, MatchWidthOrHeight the width ratio; otherwise 1.</summary>
        internal float ScaleFor(float screenWidth, float screenHeight)
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0 || referenceResolution.y <= 0)
                return 1f;
            float w = screenWidth / referenceResolution.x;
            float h = screenHeight / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default: return w;
            }
        }
    }
}
