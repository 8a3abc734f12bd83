/*
 * Reports memory on Android: total memory comes from Unity's SystemInfo in megabytes, while the
 * free and app-used figures are returned as fixed numbers.
 */
using UnityEngine;

namespace Launch.UpdateForm.Hardware
{
    public class AndroidMemoryInfo : IMemoryInfo
    {
        public const string CN_PLUGIN_MEMORY_CLASS_NAME = "com.zero.plugin.utils.MemoryUtils";

        private IAndroidPlayer _player;

        public AndroidMemoryInfo()
        {
            _player = AndroidPlayer.ShareInstance;
        }

        public double GetFreeMemory()
        {
            return 500;
        }

        public double GetSumMemory()
        {
            return SystemInfo.systemMemorySize;
        }

        public double GetAppUsedMemory()
        {
            return 222;
        }
    }
}
