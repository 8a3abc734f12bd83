// Stand-in for UnityEngine.EventSystems.BaseEventData, PointerEventData and RaycastResult (Unity UI).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Lacks Unity's currentInputModule and selectedObject.
    /// </summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; }

        public bool used { get; private set; }

        public void Use() { used = true; }
    }

    /// <summary>
    /// Holds only part of Unity's PointerEventData members; clickCount, clickTime, scrollDelta and
    /// hovered, for instance, do not exist here.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
        }

        /// <summary>Screen position in pixels.</summary>
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public InputButton button { get; set; }

        /// <summary>The object under the pointer.</summary>
        public GameObject pointerEnter { get; set; }

        /// <summary>The object that took the press.</summary>
        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public bool eligibleForClick { get; set; }

        public bool dragging { get; set; }

        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid => module != null && gameObject != null;
    }
}
