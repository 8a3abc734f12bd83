// Stand-in for UnityEngine.MeshFilter (Unity engine).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
