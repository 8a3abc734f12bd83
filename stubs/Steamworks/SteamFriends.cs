// Stand-in for Steamworks.SteamFriends (Steamworks.NET): there is no store overlay here, so opening a page in it does nothing.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string url)
        {
        }
    }
}
