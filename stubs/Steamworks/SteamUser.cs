// Stand-in for Steamworks.SteamUser (Steamworks.NET): the signed-in account; here no one is signed in.
namespace Steamworks
{
    public static class SteamUser
    {
        /// <summary>The nil id: this machine is not signed in to any store.</summary>
        public static CSteamID GetSteamID() => new CSteamID(0);
    }
}
