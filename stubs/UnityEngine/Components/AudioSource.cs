// Stand-in for UnityEngine.AudioSource (Unity engine).
namespace UnityEngine
{
    // Plays nothing aloud. It counts as playing from Play (or the end of a PlayDelayed delay's
    // start) until its clip's length has passed on the unscaled clock, or until Stop; a looping
    // source plays until stopped. A disabled or inactive source does not play.
    public class AudioSource : Behaviour
    {
        bool playing;
        float endTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        public bool isPlaying =>
            playing && clip != null && isActiveAndEnabled && (loop || Time.unscaledTime < endTime);

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            endTime = Time.unscaledTime + delay + (clip != null ? clip.length : 0f);
        }

        public void Stop() { playing = false; }
    }
}
