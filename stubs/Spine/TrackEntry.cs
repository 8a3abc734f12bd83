// Stand-in for Spine.TrackEntry (Spine runtime): one animation played or queued on a track, with its time.
namespace Spine
{
    public class TrackEntry
    {
        internal float played;
        internal bool applied;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationEnd = animation.Duration;
        }

        public int TrackIndex { get; }

        public Animation Animation { get; }

        public bool Loop { get; set; }

        /// <summary>Seconds after the previous entry's start (or, on an empty track, after queuing) before this entry plays.</summary>
        public float Delay { get; set; }

        /// <summary>Seconds this entry has played; negative while it waits for its delay on an empty track.</summary>
        public float TrackTime { get; set; }

        public float AnimationStart { get; set; }

        public float AnimationEnd { get; set; }

        /// <summary>The entry queued to play after this one on the same track.</summary>
        public TrackEntry Next { get; internal set; }

        /// <summary>Where in the animation this entry is: wrapped while looping, held at the end otherwise.</summary>
        public float AnimationTime
        {
            get
            {
                float length = AnimationEnd - AnimationStart;
                float t = System.Math.Max(0f, TrackTime);
                if (length <= 0f)
                {
                    return AnimationStart;
                }
                if (Loop)
                {
                    return AnimationStart + t % length;
                }
                return System.Math.Min(AnimationStart + t, AnimationEnd);
            }
        }
    }
}
