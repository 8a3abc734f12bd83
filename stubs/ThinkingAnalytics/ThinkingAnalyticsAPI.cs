// Stand-in for ThinkingAnalytics.ThinkingAnalyticsAPI (ThinkingData analytics SDK): events are recorded in memory and sent nowhere.
using System;
using System.Collections.Generic;

namespace ThinkingAnalytics
{
    public static class ThinkingAnalyticsAPI
    {
        public sealed class TrackedEvent
        {
            public string Name;
            public Dictionary<string, object> Properties;
            public DateTime Time;
            public TimeZoneInfo TimeZone;
            public string AppId;
        }

        private static readonly List<TrackedEvent> tracked = new List<TrackedEvent>();

        /// <summary>A copy of every event tracked so far, oldest first.</summary>
        public static List<TrackedEvent> Tracked
        {
            get
            {
                lock (tracked)
                {
                    return new List<TrackedEvent>(tracked);
                }
            }
        }

        /// <summary>Nothing to connect to: events are only recorded.</summary>
        public static void StartThinkingAnalytics()
        {
        }

        public static void Track(string eventName, Dictionary<string, object> properties)
        {
            Track(eventName, properties, DateTime.Now, TimeZoneInfo.Local, "");
        }

        public static void Track(string eventName, Dictionary<string, object> properties, DateTime date)
        {
            Track(eventName, properties, date, TimeZoneInfo.Local, "");
        }

        public static void Track(string eventName, Dictionary<string, object> properties, DateTime date, TimeZoneInfo timeZone)
        {
            Track(eventName, properties, date, timeZone, "");
        }

        public static void Track(string eventName, Dictionary<string, object> properties, DateTime date, TimeZoneInfo timeZone, string appId)
        {
            TrackedEvent e = new TrackedEvent
            {
                Name = eventName,
                Properties = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties),
                Time = date,
                TimeZone = timeZone,
                AppId = appId,
            };
            lock (tracked)
            {
                tracked.Add(e);
            }
        }
    }
}
