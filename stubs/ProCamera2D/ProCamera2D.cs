// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2D (ProCamera2D): moves its camera toward the weighted middle of its targets each frame, within the numeric boundaries, and plays cinematics and shakes on the same camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>Jump straight to the targets on the first frame instead of easing there.</summary>
        public bool CenterTargetOnStart;

        /// <summary>Seconds-like lag of the follow on each axis; 0 follows at once.</summary>
        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;

        /// <summary>Offset of the followed point, as a fraction of half the view's width and height.</summary>
        public float OffsetX;
        public float OffsetY;

        /// <summary>While set, the camera stays where it is.</summary>
        public bool isLock;

        private Vector3 appliedShake;

        /// <summary>
        /// In this stub duration is ignored and the target counts at its full influence at once,
        /// unlike ProCamera2D, which eases the influence in from zero over duration.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            CameraTarget target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset,
            };
            CameraTargets.Add(target);
            return target;
        }

        public CameraTarget GetCameraTarget(Transform targetTransform)
        {
            return CameraTargets.Find(t => t.TargetTransform == targetTransform);
        }

        /// <summary>
        /// In this stub duration is ignored and matching targets are removed at once, unlike
        /// ProCamera2D, which fades their influence out over duration before removing them.
        /// </summary>
        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        /// <summary>
        /// In this stub duration is ignored and the list is emptied at once, unlike ProCamera2D,
        /// which fades every target's influence out over duration first.
        /// </summary>
        public void RemoveAllCameraTargets(float duration = 0f)
        {
            CameraTargets.Clear();
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            Vector3 pos = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
            transform.position = ClampToBoundaries(pos, true);
            appliedShake = Vector3.zero;
        }

        private void Start()
        {
            Vector3 goal;
            if (CenterTargetOnStart && TryGetGoal(out goal))
            {
                MoveCameraInstantlyToPosition(goal);
            }
        }

        private void LateUpdate()
        {
            Vector3 pos = transform.position - appliedShake;
            ProCamera2DCinematics cinematics = GetComponent<ProCamera2DCinematics>();
            if (cinematics != null && cinematics.IsPlaying)
            {
                pos = cinematics.Advance(Time.deltaTime, pos);
            }
            else if (!isLock)
            {
                Vector3 goal;
                if (TryGetGoal(out goal))
                {
                    float dt = Time.deltaTime;
                    pos.x += (goal.x - pos.x) * Follow(dt, HorizontalFollowSmoothness);
                    pos.y += (goal.y - pos.y) * Follow(dt, VerticalFollowSmoothness);
                }
                pos = ClampToBoundaries(pos, true);
            }
            ProCamera2DShake shake = GetComponent<ProCamera2DShake>();
            appliedShake = shake != null ? shake.CurrentOffset : Vector3.zero;
            transform.position = pos + appliedShake;
        }

        private static float Follow(float dt, float smoothness)
        {
            return smoothness <= 0f ? 1f : 1f - MathF.Exp(-dt / smoothness);
        }

        /// <summary>Where the follow heads: the weighted middle of the live targets plus their offsets and the view offset.</summary>
        internal bool TryGetGoal(out Vector3 goal)
        {
            goal = transform.position;
            float sumX = 0f, sumY = 0f, wx = 0f, wy = 0f;
            foreach (CameraTarget t in CameraTargets)
            {
                if (t.TargetTransform == null)
                {
                    continue;
                }
                Vector3 p = t.TargetTransform.position;
                sumX += (p.x + t.TargetOffset.x) * t.TargetInfluenceH;
                sumY += (p.y + t.TargetOffset.y) * t.TargetInfluenceV;
                wx += t.TargetInfluenceH;
                wy += t.TargetInfluenceV;
            }
            if (wx <= 0f && wy <= 0f)
            {
                return false;
            }
            float halfH = HalfHeight();
            float halfW = halfH * Aspect();
            if (wx > 0f)
            {
                goal.x = sumX / wx + OffsetX * halfW;
            }
            if (wy > 0f)
            {
                goal.y = sumY / wy + OffsetY * halfH;
            }
            return true;
        }

        internal float HalfHeight()
        {
            Camera cam = GetComponent<Camera>();
            return cam != null ? cam.orthographicSize : 5f;
        }

        internal static float Aspect()
        {
            return Mathf.Max(1, Screen.width) / (float)Mathf.Max(1, Screen.height);
        }

        /// <summary>Keeps the view inside the numeric boundaries on this camera; a view wider than its bounds is centred between them.</summary>
        internal Vector3 ClampToBoundaries(Vector3 pos, bool apply)
        {
            ProCamera2DNumericBoundaries b = GetComponent<ProCamera2DNumericBoundaries>();
            if (!apply || b == null || !b.UseNumericBoundaries)
            {
                return pos;
            }
            float halfH = HalfHeight();
            float halfW = halfH * Aspect();
            pos.x = ClampAxis(pos.x, halfW, b.UseLeftBoundary, b.LeftBoundary, b.UseRightBoundary, b.RightBoundary);
            pos.y = ClampAxis(pos.y, halfH, b.UseBottomBoundary, b.BottomBoundary, b.UseTopBoundary, b.TopBoundary);
            return pos;
        }

        private static float ClampAxis(float v, float half, bool useMin, float min, bool useMax, float max)
        {
            if (useMin && useMax && max - min < 2f * half)
            {
                return (min + max) * 0.5f;
            }
            if (useMin && v - half < min)
            {
                v = min + half;
            }
            if (useMax && v + half > max)
            {
                v = max - half;
            }
            return v;
        }
    }
}
