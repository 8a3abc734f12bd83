// Stand-in for UnityEngine.AudioClip (Unity engine).
namespace UnityEngine
{
    // Silent, zero seconds long.
    public class AudioClip : Object
    {
        AudioClip() { }

        public float length => 0f;
    }
}
