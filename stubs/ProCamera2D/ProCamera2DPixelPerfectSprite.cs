// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPixelPerfectSprite (ProCamera2D): marks a sprite to snap to screen pixels; nothing is drawn here, so it only keeps its setting.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DPixelPerfectSprite : MonoBehaviour
    {
        public bool IsAMovingObject;
    }
}
