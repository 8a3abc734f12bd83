// Stand-in for UnityEngine.Canvas and RenderMode (Unity UI).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Canvases are kept in a static list as they are constructed, and the static constructor hooks
    /// LayoutRoots to each frame start. That pass drops listed canvases that compare equal to null,
    /// then lays out only those that are active and enabled, not in world space, and have no canvas
    /// above them; a canvas nested under another canvas is not laid out here.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    /// <summary>
    /// Draws nothing. At each frame start a root screen-space canvas lays out its RectTransform as
    /// the engine drives it: sized to the screen divided by the scale factor (which a CanvasScaler
    /// on it sets), pivot in the middle; an overlay canvas sits in screen pixels, a camera canvas
    /// planeDistance in front of its camera, scaled to fill the view there.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        static readonly List<Canvas> canvases = new List<Canvas>();

        static Canvas()
        {
            EngineHost.FrameStarting += LayoutRoots;
        }

        public Canvas()
        {
            canvases.Add(this);
        }

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        public int sortingLayerID { get; set; }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(sortingLayerID);
            set => sortingLayerID = SortingLayer.NameToID(value);
        }

        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas => ParentCanvas() == null;

        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var p = ParentCanvas(); p != null; p = p.ParentCanvas())
                    c = p;
                return c;
            }
        }

        Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                if (t.TryGetComponent(out Canvas found))
                    return found;
            }
            return null;
        }

        static void LayoutRoots()
        {
            foreach (var c in canvases.ToArray())
            {
                if (c == null)
                {
                    canvases.Remove(c);
                    continue;
                }
                if (c.isActiveAndEnabled && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas)
                    c.LayoutRoot();
            }
        }

        void LayoutRoot()
        {
            if (TryGetComponent(out CanvasScaler scaler) && scaler.enabled)
                scaleFactor = scaler.ScaleFor(Screen.width, Screen.height);
            var rt = transform as RectTransform;
            if (rt == null)
                return;
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
            var cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            if (cam != null)
            {
                var ct = cam.transform;
                rt.position = ct.position + ct.rotation * new Vector3(0f, 0f, planeDistance);
                rt.rotation = ct.rotation;
                float viewHeight = (cam.ViewportToWorldPoint(new Vector3(0.5f, 1f, planeDistance)) - cam.ViewportToWorldPoint(new Vector3(0.5f, 0f, planeDistance))).magnitude;
                rt.localScale = Vector3.one * (viewHeight * scaleFactor / Screen.height);
            }
            else
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = Vector3.one * scaleFactor;
            }
        }
    }
}
