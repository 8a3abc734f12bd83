/*
 * Draws a filled polygon as a triangle fan from the local origin through a list of at least three
 * outer points. SetVertex stores the caller's list itself, so later changes to it show after the
 * next mesh rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class RadarImage : Image
    {
        private List<Vector3> listPos;
        
        public void SetVertex(List<Vector3> _listPos)
        {
            if (_listPos == null || _listPos.Count < 3)
            {
                return;
            }
            listPos = _listPos;
            this.SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (listPos == null)
            {
                vh.Clear();
                return;
            }
            var color32 = (Color32)color;
            vh.Clear();
            // Vertex 0 is the centre; outer point i becomes vertex i + 1, and its V coordinate
            // alternates between 0 and 0.9.
            vh.AddVert(Vector3.zero, color32, new Vector2(0.1f, 0.5f));
            for (int i = 0; i < listPos.Count; i++)
            {
                vh.AddVert(listPos[i], color32, new Vector2(0.9f, (i % 2)*0.9f));
            }

            for (int i = 1; i <= listPos.Count; i++)
            {
                if (i == 1)
                {
                    // Closes the fan from the last point back to the first. With three points the
                    // triangles are (0,3,1), (0,1,2) and (0,2,3).
                    vh.AddTriangle(0, listPos.Count, i);
                    continue;
                }

                vh.AddTriangle(0, i - 1, i);
            }
        }
    }
}
