// Stand-in for UnityEngine.EventSystems.EventSystem, BaseRaycaster and BaseInputModule (Unity UI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// Asks every active raycaster what lies under eventData.position and lists the hits,
        /// topmost first (higher sorting order, then later drawn).
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            BaseRaycaster.active.RemoveAll(r => r == null);
            foreach (var r in BaseRaycaster.active.ToArray())
            {
                if (r.IsActive())
                    r.Raycast(eventData, raycastResults);
            }
            // Orders hits only by sortingOrder, then depth; Unity's comparer also weighs camera,
            // sorting layer, distance and index.
            raycastResults.Sort((a, b) =>
            {
                if (a.sortingOrder != b.sortingOrder)
                    return b.sortingOrder.CompareTo(a.sortingOrder);
                return b.depth.CompareTo(a.depth);
            });
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> active = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            active.Add(this);
        }

        protected override void OnDisable()
        {
            active.Remove(this);
            base.OnDisable();
        }
    }

    /// <summary>
    /// Empty here; Unity's BaseInputModule holds the input processing and event-sending helpers.
    /// </summary>
    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
