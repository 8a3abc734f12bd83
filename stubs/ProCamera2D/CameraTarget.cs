// Stand-in for Com.LuisPedroFonseca.ProCamera2D.CameraTarget (ProCamera2D): a transform the camera follows, with its weight and offset.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }
}
