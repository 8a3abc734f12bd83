// Stand-in for UnityEngine.Screen (Unity engine): a window that remembers what is set on it; as in Unity, a new resolution shows from the next frame on.
namespace UnityEngine
{
    public static class Screen
    {
        private static int w = 1920;
        private static int h = 1080;
        private static int[] pending;

        public static int width { get { return w; } }

        public static int height { get { return h; } }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            pending = new[] { width, height, fullscreen ? 1 : 0 };
        }

        // At the start of a frame: the resolution set during the last one.
        internal static void ApplyResolution()
        {
            if (pending == null) return;
            w = pending[0];
            h = pending[1];
            fullScreen = pending[2] == 1;
            pending = null;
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
