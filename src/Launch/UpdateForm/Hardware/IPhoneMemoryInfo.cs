/*
 * iPhone memory provider whose total, free and app-used figures all return zero, so startup logs
 * zeros there.
 */
namespace Launch.UpdateForm.Hardware
{
    public class IPhoneMemoryInfo : IMemoryInfo
    {
        public double GetFreeMemory()
        {
            return 0;
        }

        public double GetSumMemory()
        {
            return 0;
        }

        public double GetAppUsedMemory()
        {
            return 0;
        }
    }
}
