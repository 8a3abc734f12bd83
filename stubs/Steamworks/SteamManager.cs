// Stand-in for SteamManager (the Steamworks.NET host script): the store client is never initialised here.
public static class SteamManager
{
    public static bool Initialized => false;
}
