// Stand-in for UnityEngine.SpriteMaskInteraction (Unity engine).
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleOutsideMask = 2,
    }
}
