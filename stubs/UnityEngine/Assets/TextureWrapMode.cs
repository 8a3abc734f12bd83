// Stand-in for UnityEngine.TextureWrapMode (Unity engine).
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }
}
