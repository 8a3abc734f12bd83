/*
 * Provides Android, default and iPhone IDiskInfo implementations; each GetFreeDiskspace returns 0,
 * and the Android one also stores AndroidPlayer.ShareInstance when constructed.
 */
namespace Launch.UpdateForm.Hardware
{
    public class AndroidDiskInfo : IDiskInfo
    {
        private IAndroidPlayer _player;

        public AndroidDiskInfo()
        {
            _player = AndroidPlayer.ShareInstance;
        }

        public double GetFreeDiskspace()
        {
            return 0;
        }
    }

    public class DefaultDiskInfo : IDiskInfo
    {
        public double GetFreeDiskspace()
        {
            return 0;
        }
    }

    public class IPhoneDiskInfo : IDiskInfo
    {
        public double GetFreeDiskspace()
        {
            return 0;
        }
    }
}
