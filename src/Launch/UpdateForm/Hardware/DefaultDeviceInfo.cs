/*
 * Supplies fixed device values instead of reading hardware: battery and brightness read 1, the
 * brand is "Editor", the core count is 1, the version code is -1, and every other text field is
 * empty. Setting brightness has no effect, so callers get the same answers on every call.
 */
using UnityEngine;

namespace Launch.UpdateForm.Hardware
{
    /// <summary>
    /// 默认设备类
    /// </summary>
    public class DefaultDeviceInfo : IDeviceInfo
    {
        private GetDeviceInfoDelegate _getDeviceInfoEvent;

        public float GetBatteryPower()
        {
            return 1f;
        }

        public float GetScreenBrightness()
        {
            return 1f;
        }

        public string GetPhoneBrand()
        {
            return "Editor";
        }

        public string GetPhoneModel()
        {
            return string.Empty;
        }

        public string GetPhoneImei()
        {
            return string.Empty;
        }

        public string GetPhoneImsi()
        {
            return string.Empty;
        }

        public string GetPhoneNumber()
        {
            return string.Empty;
        }

        public string GetSimOperator()
        {
            return string.Empty;
        }

        public string GetPhoneCPUName()
        {
            return string.Empty;
        }

        public string GetPhoneCPUFrequency()
        {
            return string.Empty;
        }

        public string GetMacAddress()
        {
            return string.Empty;
        }

        public string GetIDFA()
        {
            return string.Empty;
        }
        public int GetPhoneCores()
        {
            return 1;
        }

        /// <summary>
        /// Accepts any value and changes nothing.
        /// </summary>
        public void SetScreenBrightness(float value)
        {
        }

        public int GetVersionCode()
        {
            // Returns -1, which falls outside the positive range of real Android version codes.
            return -1;
        }

        public string GetPackageName()
        {
            return string.Empty;
        }

        public string GetOBBPath()
        {
            return string.Empty;
        }
    }
}
