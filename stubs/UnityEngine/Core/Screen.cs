// Stand-in for UnityEngine.Screen (Unity engine): a fixed-size window that remembers what is set on it.
namespace UnityEngine
{
    public static class Screen
    {
        private static int w = 1920;
        private static int h = 1080;

        public static int width { get { return w; } }

        public static int height { get { return h; } }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }
    }

    // Stand-in for UnityEngine.SleepTimeout.
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // Stand-in for UnityEngine.SystemInfo: a fixed machine.
    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 16384; } }

        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
    }
}
