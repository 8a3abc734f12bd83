// Stand-in for UnityEngine.SpriteDrawMode (Unity engine).
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Tiled = 2,
    }
}
