// Stand-in for UnityEngine.Grid (Unity engine).
namespace UnityEngine
{
    // The layout a tilemap's cells sit on; the game only asks whether an object has one.
    public class Grid : Behaviour
    {
    }
}
