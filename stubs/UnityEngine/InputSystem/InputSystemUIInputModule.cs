// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (Unity Input System).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Turns the mouse into pointer events each frame, as the engine's UI module does: the topmost
    /// graphic under Mouse.current's position (EventSystem.RaycastAll) is pointerEnter; a left press
    /// sends OnPointerDown, a release OnPointerUp, and OnPointerClick when released over the object
    /// that took the press; moving 10 pixels while pressed starts a drag (OnBeginDrag, OnDrag each
    /// move, OnEndDrag on release); leaving an object sends it OnPointerExit. Each event goes to the
    /// first object up the hierarchy from the hit that handles it.
    /// </summary>
    public class InputSystemUIInputModule : BaseInputModule
    {
        const float DragThreshold = 10f;

        /// <summary>The host's side: while set, the pointer is over this object, whatever lies under its position.</summary>
        public static GameObject PointerTarget;

        readonly List<RaycastResult> hits = new List<RaycastResult>();
        PointerEventData pointer;
        Vector2 lastPosition;

        void Update()
        {
            var system = EventSystem.current;
            var mouse = Mouse.current;
            if (system == null || !TryGetComponent(out EventSystem own) || own != system)
                return;
            var button = mouse.leftButton;
            var position = mouse.position.ReadValue();
            // The pointer is looked for only when it moves or its button changes: a pointer that
            // stays still keeps what it is over.
            if (pointer != null && position == lastPosition && !button.wasPressedThisFrame && !button.wasReleasedThisFrame && PointerTarget == null)
                return;
            pointer ??= new PointerEventData(system);
            pointer.delta = position - lastPosition;
            lastPosition = position;
            pointer.position = position;
            pointer.button = PointerEventData.InputButton.Left;

            system.RaycastAll(pointer, hits);
            var raycast = hits.Count > 0 ? hits[0] : new RaycastResult();
            if (PointerTarget != null)
                raycast = new RaycastResult { gameObject = PointerTarget, module = raycast.module, screenPosition = position };
            pointer.pointerCurrentRaycast = raycast;
            var current = raycast.gameObject;
            if (pointer.pointerEnter != current)
            {
                if (pointer.pointerEnter != null)
                    Send<IPointerExitHandler>(pointer.pointerEnter, h => h.OnPointerExit(pointer));
                pointer.pointerEnter = current;
            }

            if (button.wasPressedThisFrame)
                Press(current, raycast);
            if (pointer.pointerDrag != null && button.isPressed && !button.wasPressedThisFrame)
                Drag();
            if (button.wasReleasedThisFrame)
                Release(current);
        }

        void Press(GameObject current, RaycastResult raycast)
        {
            pointer.eligibleForClick = true;
            pointer.delta = Vector2.zero;
            pointer.dragging = false;
            pointer.pressPosition = pointer.position;
            pointer.pointerPressRaycast = raycast;
            pointer.pointerPress = Send<IPointerDownHandler>(current, h => h.OnPointerDown(pointer))
                ?? Handler<IPointerClickHandler>(current);
            pointer.pointerDrag = Handler<IDragHandler>(current);
        }

        void Drag()
        {
            if (!pointer.dragging && (pointer.position - pointer.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Send<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
                pointer.dragging = true;
                pointer.eligibleForClick = false;
            }
            if (pointer.dragging && pointer.delta.sqrMagnitude > 0f)
                Send<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
        }

        void Release(GameObject current)
        {
            if (pointer.pointerPress != null)
                Send<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
            var clickHandler = Handler<IPointerClickHandler>(current);
            if (pointer.eligibleForClick && clickHandler != null && clickHandler == pointer.pointerPress)
                Send<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(pointer));
            if (pointer.dragging && pointer.pointerDrag != null)
                Send<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
            pointer.eligibleForClick = false;
            pointer.dragging = false;
            pointer.pointerPress = null;
            pointer.pointerDrag = null;
        }

        /// <summary>The first object at or above go with an enabled handler of T.</summary>
        static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (t.TryGetComponent(out T h) && (!(h is Behaviour b) || b.isActiveAndEnabled))
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>Sends the event to the first handler at or above go; returns the object that took it.</summary>
        static GameObject Send<T>(GameObject go, System.Action<T> send) where T : class, IEventSystemHandler
        {
            var target = Handler<T>(go);
            if (target == null || !target.TryGetComponent(out T h))
                return null;
            try
            {
                send(h);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            return target;
        }
    }
}
