/*
 * Caches the camera from GraphicRaycaster's eventCamera the first time it is non-null and returns
 * that camera afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GraphicRaycasterEx : GraphicRaycaster
    {
        private Camera targetCamera;

        public override Camera eventCamera
        {
            get
            {
                if (targetCamera == null)
                {
                    targetCamera = base.eventCamera;
                }

                return targetCamera;
            }
        }
    }
}
