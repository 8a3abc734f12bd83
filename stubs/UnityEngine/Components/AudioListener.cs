// Stand-in for UnityEngine.AudioListener (Unity engine).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
