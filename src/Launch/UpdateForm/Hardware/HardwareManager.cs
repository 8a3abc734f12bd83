/*
 * Chooses memory, disk and device info providers for the running platform and exposes them through
 * static read-only properties. Init must run before the properties are read, or they return null,
 * and calling it again replaces the providers. Every platform other than iPhone and Android,
 * editors included, gets the default implementations.
 */
using UnityEngine;

namespace Launch.UpdateForm.Hardware
{
    public static class HardwareManager
    {
        private static IMemoryInfo _memoryInfo;

        private static IDiskInfo _diskInfo;

        private static IDeviceInfo _deviceInfo;

        public static IMemoryInfo MemoryInfo => _memoryInfo;

        public static IDiskInfo DiskInfo => _diskInfo;

        public static IDeviceInfo DeviceInfo => _deviceInfo;

        public static void Init()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    _memoryInfo = new IPhoneMemoryInfo();
                    _diskInfo = new IPhoneDiskInfo();
                    _deviceInfo = new IPhoneDeviceInfo();
                    break;
                case RuntimePlatform.Android:
                    _memoryInfo = new AndroidMemoryInfo();
                    _diskInfo = new AndroidDiskInfo();
                    _deviceInfo = new AndroidDeviceInfo();
                    break;
                default:
                    _memoryInfo = new DefaultMemoryInfo();
                    _diskInfo = new DefaultDiskInfo();
                    _deviceInfo = new DefaultDeviceInfo();
                    break;
            }
            // Logs total, app-used and free memory from the chosen provider; with the default
            // provider free memory prints as double.MaxValue.
            Debug.Log($"手机内存：{_memoryInfo.GetSumMemory()}  已用内存：{_memoryInfo.GetAppUsedMemory()}  可用内存：{_memoryInfo.GetFreeMemory()}");
        }
    }
}
