// Stand-in for UnityEngine.RectTransformUtility (Unity UI).
namespace UnityEngine
{
    /// <summary>
    /// Maps between screen pixels and UI space: without a camera the world is in screen pixels (an
    /// overlay canvas); with one, through the camera's orthographic view (centred on the camera,
    /// 2 * orthographicSize high over Screen.height pixels).
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            var ct = cam.transform;
            var local = Quaternion.Inverse(ct.rotation) * (worldPoint - ct.position);
            float unitsPerPixel = 2f * cam.orthographicSize / Screen.height;
            return new Vector2(local.x / unitsPerPixel + Screen.width * 0.5f, local.y / unitsPerPixel + Screen.height * 0.5f);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            var ct = cam.transform;
            float unitsPerPixel = 2f * cam.orthographicSize / Screen.height;
            var onCamera = new Vector3((screenPoint.x - Screen.width * 0.5f) * unitsPerPixel, (screenPoint.y - Screen.height * 0.5f) * unitsPerPixel, 0f);
            var planeDepth = (Quaternion.Inverse(ct.rotation) * (rect.position - ct.position)).z;
            onCamera.z = planeDepth;
            worldPoint = ct.position + ct.rotation * onCamera;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world))
                return false;
            var local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
        }
    }
}
