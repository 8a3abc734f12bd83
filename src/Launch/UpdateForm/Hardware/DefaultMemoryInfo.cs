/*
 * Memory figures for platforms other than iPhone and Android: free memory is reported as
 * unbounded.
 */
using System.Diagnostics;
using UnityEngine;

namespace Launch.UpdateForm.Hardware
{
    public class DefaultMemoryInfo : IMemoryInfo
    {
        public double GetFreeMemory()
        {
            return double.MaxValue;
        }

        public double GetSumMemory()
        {
            return SystemInfo.systemMemorySize;
        }

        public double GetAppUsedMemory()
        {
            // Shifting right by 20 turns bytes into megabytes, matching systemMemorySize; e.g.
            // 52428800 >> 20 = 50.
            return Process.GetCurrentProcess().PrivateMemorySize64 >> 20;
        }
    }
}
