/*
 * Returns Unity's SystemInfo.deviceUniqueIdentifier as the device vendor ID.
 */
using UnityEngine;

namespace PlatformHelper
{
    public class DevicesInfo
    {

        public static string GetVendorID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
