// Stand-in for UnityEngine.CompositeCollider2D (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing here feeds it source colliders, so its geometry has no paths.
    public class CompositeCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();

        public enum GeometryType
        {
            Outlines = 0,
            Polygons = 1,
        }

        public GeometryType geometryType { get; set; }

        public int pathCount => paths.Count;

        public void GenerateGeometry() { }

        public int GetPathPointCount(int index) => paths[index].Length;

        // Copies path index into points; the number of points copied.
        public int GetPath(int index, Vector2[] points)
        {
            Vector2[] path = paths[index];
            int n = Math.Min(path.Length, points.Length);
            Array.Copy(path, points, n);
            return n;
        }
    }
}
