/*
 * Draws an image as a rectangular frame with a hole and ignores clicks inside the hole. SetHollow
 * sets the hole's inner corners and marks the mesh dirty; OnPopulateMesh then rebuilds the outer
 * corners from the current rect and emits eight triangles forming four bands around the hole.
 * Nothing is drawn until SetHollow has been called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    // 镂空图片的实现
    public class HollowImage : Image
    {
        private bool hasInit;

        private Vector3[] arrPos;

        private Vector2[] arrUv;

        private int[] arrTriangle;

        private Rect hollowRect;

        private void InitData()
        {
            if (hasInit)
            {
                return;
            }

            hasInit = true;

            // Vertices 0 to 3 are the outer corners and 4 to 7 the hole corners, both ordered
            // top-left, top-right, bottom-right, bottom-left.
            arrPos = new Vector3[8];
            arrPos[0] = new Vector3(-1, 1);
            arrPos[1] = Vector3.one;
            arrPos[2] = new Vector3(1, -1);
            arrPos[3] = -Vector3.one;
            arrPos[4] = arrPos[5] = arrPos[6] = arrPos[7] = Vector3.zero;


            // The outer and inner rings both use the full 0 to 1 UV corners.
            arrUv = new Vector2[8];
            arrUv[0] = new Vector2(0, 1);
            arrUv[1] = new Vector2(1, 1);
            arrUv[2] = new Vector2(1, 0);
            arrUv[3] = new Vector2(0, 0);
            arrUv[4] = new Vector2(0, 1);
            arrUv[5] = new Vector2(1, 1);
            arrUv[6] = new Vector2(1, 0);
            arrUv[7] = new Vector2(0, 0);

            // Pairs of triangles build the top, right, bottom and left bands between the rings;
            // the hole has no triangles.
            arrTriangle = new[]
            {
                0, 5, 4, 0, 1, 5, 1, 6, 5, 1, 2, 6, 2, 7, 6, 2, 3, 7, 3, 4, 7, 3, 0, 4
            };
        }

        public void SetHollow(Rect rect)
        {
            InitData();
            hollowRect = rect;
            // The rect is in the same local space as the vertices and as Raycast's hit point.
            arrPos[4] = new Vector3(rect.xMin, rect.yMax);
            arrPos[5] = new Vector3(rect.xMax, rect.yMax);
            arrPos[6] = new Vector3(rect.xMax, rect.yMin);
            arrPos[7] = new Vector3(rect.xMin, rect.yMin);
            SetVerticesDirty();
        }

        public override bool Raycast(Vector2 screenPoint, Camera eventCamera)
        {
            if (!base.Raycast(screenPoint, eventCamera))
            {
                return false;
            }

            // Reached only when the base Image hit test passes.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out var pos);
            //点击位置不在镂空区域内时才响应
            return !hollowRect.Contains(pos);
        }

        private void FillSizeData()
        {
            // The outer corners sit at plus or minus half the rect size around the local origin.
            float width = rectTransform.rect.width * 0.5f;
            float height = rectTransform.rect.height * 0.5f;
            arrPos[0] = new Vector3(-width, height);
            arrPos[1] = new Vector3(width, height);
            arrPos[2] = new Vector3(width, -height);
            arrPos[3] = new Vector3(-width, -height);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            // Before SetHollow the mesh stays empty.
            if (!hasInit)
            {
                return;
            }

            FillSizeData();
            Color32 color32 = color;
            for (int i = 0; i < arrPos.Length; i++)
            {
                toFill.AddVert(arrPos[i], color32, arrUv[i]);
            }

            for (int i = 0; i < arrTriangle.Length; i += 3)
            {
                toFill.AddTriangle(arrTriangle[i], arrTriangle[i + 1], arrTriangle[i + 2]);
            }
        }
    }
}
