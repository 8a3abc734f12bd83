// Stand-in for UnityEngine.Analytics.Analytics and PerformanceReporting (Unity engine): they keep their switches and send nothing.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static bool enabled { get; set; }
        public static bool deviceStatsEnabled { get; set; }
        public static bool initializeOnStartup { get; set; }
        public static bool limitUserTracking { get; set; }
    }

    public static class PerformanceReporting
    {
        public static bool enabled { get; set; }
    }
}
