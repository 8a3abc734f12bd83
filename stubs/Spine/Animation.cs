// Stand-in for Spine.Animation (Spine runtime): a named animation with a duration and its timelines; only event timelines act here.
namespace Spine
{
    public class Animation
    {
        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            Name = name;
            Timelines = timelines ?? new ExposedList<Timeline>();
            Duration = duration;
        }

        public string Name { get; }

        public ExposedList<Timeline> Timelines { get; }

        public float Duration { get; set; }
    }

    /// <summary>A keyed property of an animation over time.</summary>
    public abstract class Timeline
    {
    }

    /// <summary>Fires an event at each frame's time as the animation plays past it.</summary>
    public class EventTimeline : Timeline
    {
        public EventTimeline(int frameCount)
        {
            Events = new Event[frameCount];
        }

        public Event[] Events { get; }

        public void SetFrame(int frameIndex, Event e)
        {
            Events[frameIndex] = e;
        }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public float Time { get; }

        public EventData Data { get; }
    }
}
