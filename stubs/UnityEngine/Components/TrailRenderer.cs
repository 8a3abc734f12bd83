// Stand-in for UnityEngine.TrailRenderer (Unity engine).
namespace UnityEngine
{
    // Keeps no trail points, so Clear has nothing to drop.
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }
}
