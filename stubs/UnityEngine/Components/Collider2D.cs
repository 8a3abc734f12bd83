// Stand-in for UnityEngine.Collider2D (Unity engine).
namespace UnityEngine
{
    // Collides with nothing; keeps what is set on it.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }
}
