// Stand-in for UnityEngine.CameraClearFlags (Unity engine).
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3,
    }
}
