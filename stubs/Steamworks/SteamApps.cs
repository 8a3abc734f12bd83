// Stand-in for Steamworks.SteamApps (Steamworks.NET): the game language is this machine's GAME_LANGUAGE setting, "en" unless set.
using System;

namespace Steamworks
{
    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            string lan = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
            return string.IsNullOrEmpty(lan) ? "en" : lan;
        }
    }
}
