// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics (ProCamera2D): moves the camera through its targets in turn (ease in, hold, zoom), then back to the followed targets; ProCamera2D on the same camera drives it each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DCinematics : MonoBehaviour
    {
        public List<CinematicTarget> CinematicTargets = new List<CinematicTarget>();

        public float EndDuration = 1f;
        public EaseType EndEaseType = EaseType.EaseOut;

        /// <summary>Kept as set; no letterbox is drawn here.</summary>
        public bool UseLetterbox = true;

        /// <summary>Whether the numeric boundaries hold during the cinematic.</summary>
        public bool UseNumericBoundaries;

        public UnityEvent OnCinematicFinished = new UnityEvent();

        public bool IsPlaying { get; private set; }

        private int step;
        private float phaseTime;
        private bool ending;
        private Vector3 fromPos;
        private float fromSize;
        private float startSize;

        /// <summary>Adds a stop; index -1 appends. The message name and parameter are kept by the caller only: no message is sent here.</summary>
        public void AddCinematicTarget(Transform targetTransform, Vector3 targetOffset, float easeInDuration = 1f, float holdDuration = 1f, float zoom = 1f, EaseType easeType = EaseType.EaseOut, string sendMessageName = "", string sendMessageParam = "", int index = -1)
        {
            CinematicTarget target = new CinematicTarget
            {
                TargetTransform = targetTransform,
                TargetOffset = targetOffset,
                EaseInDuration = easeInDuration,
                HoldDuration = holdDuration,
                Zoom = zoom,
                EaseType = easeType,
            };
            if (index < 0 || index >= CinematicTargets.Count)
            {
                CinematicTargets.Add(target);
            }
            else
            {
                CinematicTargets.Insert(index, target);
            }
        }

        public void clear()
        {
            CinematicTargets.Clear();
        }

        /// <summary>Drops every finish listener.</summary>
        public void deleteCallback()
        {
            OnCinematicFinished.RemoveAllListeners();
        }

        public void Play()
        {
            if (IsPlaying)
            {
                return;
            }
            IsPlaying = true;
            step = 0;
            phaseTime = 0f;
            ending = CinematicTargets.Count == 0;
            fromPos = transform.position;
            startSize = fromSize = Size();
        }

        /// <summary>Ends the cinematic at once: the zoom goes back and the finish listeners run.</summary>
        public void Stop()
        {
            if (!IsPlaying)
            {
                return;
            }
            SetSize(startSize);
            Finish();
        }

        /// <summary>Moves the cinematic on by dt from the camera position pos and returns where the camera goes.</summary>
        internal Vector3 Advance(float dt, Vector3 pos)
        {
            ProCamera2D core = GetComponent<ProCamera2D>();
            phaseTime += dt;
            while (!ending)
            {
                CinematicTarget ct = CinematicTargets[step];
                float zoom = ct.Zoom != 0f ? ct.Zoom : 1f;
                Vector3 to = StopPosition(ct, pos.z);
                float t = ct.EaseInDuration > 0f ? Mathf.Clamp01(phaseTime / ct.EaseInDuration) : 1f;
                float e = Ease(ct.EaseType, t);
                pos = Vector3.Lerp(fromPos, to, e);
                SetSize(Mathf.Lerp(fromSize, fromSize / zoom, e));
                float stepTime = ct.EaseInDuration + ct.HoldDuration;
                if (phaseTime < stepTime)
                {
                    return Bound(core, pos);
                }
                phaseTime -= stepTime;
                fromPos = pos;
                fromSize = fromSize / zoom;
                step++;
                ending = step >= CinematicTargets.Count;
            }
            Vector3 goal = fromPos;
            if (core != null && !core.TryGetGoal(out goal))
            {
                goal = fromPos;
            }
            goal.z = pos.z;
            float te = EndDuration > 0f ? Mathf.Clamp01(phaseTime / EndDuration) : 1f;
            float ee = Ease(EndEaseType, te);
            pos = Vector3.Lerp(fromPos, goal, ee);
            SetSize(Mathf.Lerp(fromSize, startSize, ee));
            if (te >= 1f)
            {
                Finish();
            }
            return Bound(core, pos);
        }

        private Vector3 Bound(ProCamera2D core, Vector3 pos)
        {
            return core != null ? core.ClampToBoundaries(pos, UseNumericBoundaries) : pos;
        }

        private static Vector3 StopPosition(CinematicTarget ct, float z)
        {
            Vector3 p = ct.TargetTransform != null ? ct.TargetTransform.position : Vector3.zero;
            return new Vector3(p.x + ct.TargetOffset.x, p.y + ct.TargetOffset.y, z);
        }

        private void Finish()
        {
            IsPlaying = false;
            OnCinematicFinished.Invoke();
        }

        private float Size()
        {
            Camera cam = GetComponent<Camera>();
            return cam != null ? cam.orthographicSize : 5f;
        }

        private void SetSize(float size)
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null)
            {
                cam.orthographicSize = size;
            }
        }

        internal static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.EaseIn:
                    return t * t;
                case EaseType.EaseOut:
                    return 1f - (1f - t) * (1f - t);
                case EaseType.EaseInOut:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t;
            }
        }
    }
}
