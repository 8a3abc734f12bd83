// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerZoom (ProCamera2D): while the main camera's followed point is inside this object's area, eases the camera's size to its size on entry over TargetZoom, and back on exit when asked.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        /// <summary>Kept as set; the area is checked every frame here.</summary>
        public float UpdateInterval = 0.1f;

        /// <summary>The area: a circle as wide as the object's scale, or a rectangle of its scale, around its position.</summary>
        public TriggerShape TriggerShape;

        public float TargetZoom = 1.5f;
        public float ZoomSmoothness = 1f;

        /// <summary>Kept as set; the zoom is whole anywhere inside the area here.</summary>
        public float ExclusiveInfluencePercentage = 0.25f;

        public bool ResetSizeOnExit;
        public float ResetSizeSmoothness = 1f;

        public bool isEnable = true;

        private bool inside;
        private bool resetting;
        private float sizeOnEnter;

        private void Update()
        {
            Camera cam = Camera.main;
            ProCamera2D core = cam != null ? cam.GetComponent<ProCamera2D>() : null;
            if (!isEnable || core == null)
            {
                return;
            }
            Vector3 goal;
            bool nowInside = core.TryGetGoal(out goal) && Contains(goal);
            float dt = Time.deltaTime;
            if (nowInside)
            {
                if (!inside)
                {
                    sizeOnEnter = resetting ? sizeOnEnter : cam.orthographicSize;
                    resetting = false;
                }
                float target = TargetZoom > 0f ? sizeOnEnter / TargetZoom : sizeOnEnter;
                cam.orthographicSize = Approach(cam.orthographicSize, target, dt, ZoomSmoothness);
            }
            else
            {
                if (inside && ResetSizeOnExit)
                {
                    resetting = true;
                }
                if (resetting)
                {
                    cam.orthographicSize = Approach(cam.orthographicSize, sizeOnEnter, dt, ResetSizeSmoothness);
                    if (Mathf.Abs(cam.orthographicSize - sizeOnEnter) < 0.001f)
                    {
                        cam.orthographicSize = sizeOnEnter;
                        resetting = false;
                    }
                }
            }
            inside = nowInside;
        }

        private static float Approach(float from, float to, float dt, float smoothness)
        {
            float k = smoothness <= 0f ? 1f : 1f - MathF.Exp(-dt / smoothness);
            return from + (to - from) * k;
        }

        private bool Contains(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector3 s = transform.localScale;
            float dx = p.x - c.x;
            float dy = p.y - c.y;
            if (TriggerShape == TriggerShape.CIRCLE)
            {
                float r = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) * 0.5f;
                return dx * dx + dy * dy <= r * r;
            }
            return Mathf.Abs(dx) <= Mathf.Abs(s.x) * 0.5f && Mathf.Abs(dy) <= Mathf.Abs(s.y) * 0.5f;
        }
    }
}
