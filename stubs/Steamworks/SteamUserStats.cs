// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): achievements the game sets are kept in this process's memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> earned = new HashSet<string>();

        public static bool GetAchievement(string name, out bool achieved)
        {
            lock (earned)
            {
                achieved = earned.Contains(name);
            }
            return true;
        }

        public static bool SetAchievement(string name)
        {
            lock (earned)
            {
                earned.Add(name);
            }
            return true;
        }

        /// <summary>Nothing to upload: the values stay in memory.</summary>
        public static bool StoreStats() => true;
    }
}
