// Stand-in for Spine.AnimationState (Spine runtime): tracks of playing and queued animations, advanced by its component each frame, firing event and complete callbacks.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        /// <summary>With no skeleton data here, an animation is known by name alone and lasts this long.</summary>
        internal const float DefaultDuration = 1f;

        private readonly Func<string, Animation> findAnimation;

        public AnimationState()
            : this(null)
        {
        }

        internal AnimationState(Func<string, Animation> findAnimation)
        {
            if (findAnimation == null)
            {
                Dictionary<string, Animation> own = new Dictionary<string, Animation>();
                findAnimation = name => FindOrAdd(own, name);
            }
            this.findAnimation = findAnimation;
        }

        internal static Animation FindOrAdd(Dictionary<string, Animation> animations, string name)
        {
            Animation a;
            if (!animations.TryGetValue(name, out a))
            {
                a = new Animation(name, new ExposedList<Timeline>(), DefaultDuration);
                animations.Add(name, a);
            }
            return a;
        }

        /// <summary>Items[i] is the entry playing on track i, or null.</summary>
        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        /// <summary>Raised each time an entry reaches the end of its animation (every loop when looping).</summary>
        public event TrackEntryDelegate Complete;

        /// <summary>Raised when a playing animation passes a frame of one of its event timelines.</summary>
        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null;
        }

        /// <summary>Plays the animation on the track at once, dropping what played or was queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, findAnimation(animationName), loop);
            Tracks.EnsureSize(trackIndex + 1);
            Tracks.Items[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last entry of the track. A delay above 0 counts from that
        /// entry's start; 0 or less counts back from its end. On an empty track it plays after delay seconds.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(trackIndex, findAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                Tracks.EnsureSize(trackIndex + 1);
                Tracks.Items[trackIndex] = entry;
                entry.Delay = Math.Max(0f, delay);
                entry.TrackTime = -entry.Delay;
                return entry;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            if (delay <= 0f)
            {
                delay += last.AnimationEnd - last.AnimationStart;
            }
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= 0 && trackIndex < Tracks.Count)
            {
                Tracks.Items[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                Tracks.Items[i] = null;
            }
        }

        /// <summary>Advances every track by delta seconds, firing the events and completes passed on the way, in time order.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                TrackEntry entry = Tracks.Items[i];
                if (entry == null)
                {
                    continue;
                }
                entry.TrackTime += delta;
                while (entry != null && Tracks.Items[i] == entry)
                {
                    if (entry.TrackTime < 0f)
                    {
                        break;
                    }
                    if (!Play(entry))
                    {
                        break;
                    }
                    TrackEntry next = entry.Next;
                    if (next == null || entry.TrackTime < next.Delay)
                    {
                        break;
                    }
                    next.TrackTime = entry.TrackTime - next.Delay;
                    Tracks.Items[i] = next;
                    entry = next;
                }
            }
        }

        /// <summary>Fires what the entry passed since it was last played; false when a callback replaced it.</summary>
        private bool Play(TrackEntry entry)
        {
            float from = entry.played;
            float to = entry.TrackTime;
            bool first = !entry.applied;
            entry.applied = true;
            entry.played = to;
            float length = entry.AnimationEnd - entry.AnimationStart;

            List<KeyValuePair<float, Spine.Event>> due = new List<KeyValuePair<float, Spine.Event>>();
            if (length <= 0f)
            {
                if (first)
                {
                    due.Add(new KeyValuePair<float, Spine.Event>(0f, null));
                }
            }
            else
            {
                int lastCycle = entry.Loop ? (int)Math.Floor(to / length) : 0;
                for (int cycle = entry.Loop ? (int)Math.Floor(from / length) : 0; cycle <= lastCycle; cycle++)
                {
                    ExposedList<Timeline> timelines = entry.Animation.Timelines;
                    for (int t = 0; t < timelines.Count; t++)
                    {
                        EventTimeline et = timelines.Items[t] as EventTimeline;
                        if (et == null)
                        {
                            continue;
                        }
                        foreach (Spine.Event e in et.Events)
                        {
                            if (e == null || e.Time < entry.AnimationStart || e.Time > entry.AnimationEnd)
                            {
                                continue;
                            }
                            float at = cycle * length + e.Time - entry.AnimationStart;
                            if ((at > from || (first && at >= from)) && at <= to)
                            {
                                due.Add(new KeyValuePair<float, Spine.Event>(at, e));
                            }
                        }
                    }
                    float end = (cycle + 1) * length;
                    if (end > from && end <= to)
                    {
                        due.Add(new KeyValuePair<float, Spine.Event>(end, null));
                    }
                }
            }
            // By time, and at the same time events before the complete, otherwise in the order found.
            int[] order = new int[due.Count];
            for (int k = 0; k < order.Length; k++)
            {
                order[k] = k;
            }
            Array.Sort(order, (a, b) =>
            {
                int c = due[a].Key.CompareTo(due[b].Key);
                if (c == 0 && (due[a].Value == null) != (due[b].Value == null))
                {
                    c = due[a].Value == null ? 1 : -1;
                }
                return c != 0 ? c : a.CompareTo(b);
            });
            foreach (int k in order)
            {
                KeyValuePair<float, Spine.Event> item = due[k];
                if (Tracks.Items[entry.TrackIndex] != entry)
                {
                    return false;
                }
                if (item.Value == null)
                {
                    Complete?.Invoke(entry);
                }
                else
                {
                    Event?.Invoke(entry, item.Value);
                }
            }
            return Tracks.Items[entry.TrackIndex] == entry;
        }
    }
}
