// Stand-in for Com.LuisPedroFonseca.ProCamera2D.CinematicTarget (ProCamera2D): one stop of a cinematic: where to go, how fast, how long to stay, how much to zoom.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CinematicTarget
    {
        public Transform TargetTransform;
        public Vector3 TargetOffset;
        public float EaseInDuration = 1f;
        public float HoldDuration = 1f;
        public float Zoom = 1f;
        public EaseType EaseType = EaseType.EaseOut;
    }
}
