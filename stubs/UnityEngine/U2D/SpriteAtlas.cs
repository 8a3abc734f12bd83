// Stand-in for UnityEngine.U2D.SpriteAtlas (Unity 2D); the namespace is named by the game's usings.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}
