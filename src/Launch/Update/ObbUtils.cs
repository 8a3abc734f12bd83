/*
 * Builds the paths of the Android main and patch expansion files from the device OBB directory,
 * the app version code and the package name. It checks a file against an expected MD5 string.
 * Package and version are fetched from device info on first use and kept in static fields that
 * both path builders share.
 */
using UnityEngine;

namespace Launch.Update
{
    public static class ObbUtils
    {
        private static string obb_package;
        private static int obb_version;

        public static bool checkObbFileMD5(string mainPath, string md5)
        {
            if (string.IsNullOrEmpty(mainPath)) return false;

            string obbMd5 = Data.MD5.MD5File(mainPath);

            // The comparison is exact and case-sensitive, so the expected hash must match the
            // format that Data.MD5.MD5File produces.
            return md5 == obbMd5;
        }
        
        public static string GetMainOBBPath()
        {
            populateOBBData();

            string path = Launch.UpdateForm.Hardware.HardwareManager.DeviceInfo.GetOBBPath();
            if (path == null) return null;

            // Example: directory "/obb", version 12 and package "a.b" give "/obb/main.12.a.b.obb".
            return string.Format("{0}/main.{1}.{2}.obb", path, obb_version, obb_package);
        }

        public static string GetPatchOBBPath()
        {
            populateOBBData();

            string path = Launch.UpdateForm.Hardware.HardwareManager.DeviceInfo.GetOBBPath();
            if (path == null) return null;

            return string.Format("{0}/patch.{1}.{2}.obb", path, obb_version, obb_package);
        }

        private static void populateOBBData()
        {
            // The cache counts as filled only once the version is non-zero, so a version code of 0
            // is queried again on every call.
            if (obb_version != 0) return;

            obb_package = Launch.UpdateForm.Hardware.HardwareManager.DeviceInfo.GetPackageName();
            obb_version = Launch.UpdateForm.Hardware.HardwareManager.DeviceInfo.GetVersionCode();
        }
    }
}
