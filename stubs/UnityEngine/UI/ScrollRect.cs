// Stand-in for UnityEngine.UI.ScrollRect (Unity UI).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps its scroll position, clamped to 0..1 (vertical 1 = top shown, the start; horizontal
    /// 0 = left edge shown, the start), and invokes onValueChanged when it changes. A change moves
    /// content by the change times the part the viewport (the scroll rect itself when none) hides:
    /// up as the vertical position falls, left as the horizontal one grows.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        Vector2 m_Position = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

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

        RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        void SetPosition(Vector2 value)
        {
            value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (value == m_Position)
                return;
            if (content != null && viewRect != null)
            {
                var hidden = content.rect.size - viewRect.rect.size;
                var pos = content.anchoredPosition;
                if (hidden.x > 0)
                    pos.x -= (value.x - m_Position.x) * hidden.x;
                if (hidden.y > 0)
                    pos.y -= (value.y - m_Position.y) * hidden.y;
                content.anchoredPosition = pos;
            }
            m_Position = value;
            onValueChanged.Invoke(value);
        }
    }
}
