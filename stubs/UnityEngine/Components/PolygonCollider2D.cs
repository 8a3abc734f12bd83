// Stand-in for UnityEngine.PolygonCollider2D (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();

        // Setting a path past the last one adds empty paths up to it.
        public void SetPath(int index, List<Vector2> points)
        {
            while (paths.Count <= index)
                paths.Add(new Vector2[0]);
            paths[index] = points.ToArray();
        }
    }
}
