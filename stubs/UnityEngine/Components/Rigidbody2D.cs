// Stand-in for UnityEngine.Rigidbody2D (Unity engine).
namespace UnityEngine
{
    // Simulates nothing.
    public class Rigidbody2D : Component
    {
    }
}
