// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot, size and anchored position.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        private Vector2 anchoredPos = Vector2.zero;

        internal RectTransform() { }

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        /// <summary>
        /// These setters only store the value, while Unity also sends
        /// OnRectTransformDimensionsChange and marks layouts for rebuild when the rect changes.
        /// </summary>
        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return anchoredPos; }
            set { anchoredPos = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPos.x, anchoredPos.y, localPos.z); }
            set { anchoredPos = new Vector2(value.x, value.y); localPos.z = value.z; }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPos.x - sizeDeltaValue.x * pivotValue.x, anchoredPos.y - sizeDeltaValue.y * pivotValue.y); }
            set
            {
                Vector2 max = offsetMax;
                SetOffsets(value, max);
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPos.x + sizeDeltaValue.x * (1f - pivotValue.x), anchoredPos.y + sizeDeltaValue.y * (1f - pivotValue.y)); }
            set
            {
                Vector2 min = offsetMin;
                SetOffsets(min, value);
            }
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDeltaValue = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPos = new Vector2(min.x + sizeDeltaValue.x * pivotValue.x, min.y + sizeDeltaValue.y * pivotValue.y);
        }

        // The parent's rect, in the parent's local space; a parent without one counts as a point.
        private Rect ParentRect
        {
            get
            {
                RectTransform p = parentTrans as RectTransform;
                return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
                float h = pr.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
                float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 a = AnchorReference;
                return new Vector3(a.x + anchoredPos.x, a.y + anchoredPos.y, localPos.z);
            }
            set
            {
                Vector2 a = AnchorReference;
                anchoredPos = new Vector2(value.x - a.x, value.y - a.y);
                localPos.z = value.z;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            if (axis == Axis.Horizontal)
                sizeDeltaValue = new Vector2(size - pr.width * (anchorMaxValue.x - anchorMinValue.x), sizeDeltaValue.y);
            else
                sizeDeltaValue = new Vector2(sizeDeltaValue.x, size - pr.height * (anchorMaxValue.y - anchorMinValue.y));
        }

        /// <summary>
        /// A null or short array throws here, while Unity logs an error and returns.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform r = other as RectTransform;
            if (r == null) return;
            anchorMinValue = r.anchorMinValue;
            anchorMaxValue = r.anchorMaxValue;
            pivotValue = r.pivotValue;
            sizeDeltaValue = r.sizeDeltaValue;
            anchoredPos = r.anchoredPos;
        }
    }
}
