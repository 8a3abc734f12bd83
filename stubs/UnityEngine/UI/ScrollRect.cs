// Stand-in for UnityEngine.UI.ScrollRect (Unity UI).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps its scroll position (0..1, 1 = top or left edge shown) and invokes onValueChanged when
    /// it changes. Setting a position moves content within the viewport, taking the content's
    /// pivot at its top-left: anchoredPosition.y = (1 - v) * hidden height,
    /// anchoredPosition.x = -h * hidden width.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        Vector2 m_Position = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => m_Position;
            set => SetPosition(value);
        }

        public float horizontalNormalizedPosition
        {
            get => m_Position.x;
            set => SetPosition(new Vector2(value, m_Position.y));
        }

        public float verticalNormalizedPosition
        {
            get => m_Position.y;
            set => SetPosition(new Vector2(m_Position.x, value));
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        void SetPosition(Vector2 value)
        {
            value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (value == m_Position)
                return;
            m_Position = value;
            if (content != null && viewRect != null)
            {
                var hidden = content.rect.size - viewRect.rect.size;
                var pos = content.anchoredPosition;
                if (hidden.x > 0)
                    pos.x = -value.x * hidden.x;
                if (hidden.y > 0)
                    pos.y = (1f - value.y) * hidden.y;
                content.anchoredPosition = pos;
            }
            onValueChanged.Invoke(value);
        }
    }
}
