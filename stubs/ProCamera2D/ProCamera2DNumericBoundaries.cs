// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries (ProCamera2D): the world edges the camera's view keeps within; ProCamera2D on the same camera applies them.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseNumericBoundaries = true;

        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;
        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;

        /// <summary>Kept as set; the boundaries act as hard edges here.</summary>
        public bool UseSoftBoundaries;
        public float SoftAreaSize;
        public float Softness;
    }
}
