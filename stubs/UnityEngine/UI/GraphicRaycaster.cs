// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Finds the graphics of its canvas under a screen point: active, raycastTarget on, the point
    /// inside the rect (RectTransformUtility) and the graphic's own Raycast agreeing. Later graphics
    /// in the hierarchy lie on top (higher depth). A blank placeholder's place on screen is not
    /// known, so it takes no hits.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas canvas
        {
            get
            {
                return TryGetComponent(out Canvas found) ? found : null;
            }
        }

        /// <summary>None for an overlay canvas, else the canvas's camera.</summary>
        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay)
                    return null;
                return c.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null)
                return;
            var cam = eventCamera;
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null || g.gameObject.placeholder)
                    continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam))
                    continue;
                if (!g.Raycast(eventData.position, cam))
                    continue;
                var own = g.canvas;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    depth = i,
                    index = resultAppendList.Count,
                    sortingLayer = own != null ? own.sortingLayerID : c.sortingLayerID,
                    sortingOrder = own != null ? own.sortingOrder : c.sortingOrder,
                    screenPosition = eventData.position,
                    worldPosition = g.rectTransform.position,
                });
            }
        }
    }
}
