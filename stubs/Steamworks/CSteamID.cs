// Stand-in for Steamworks.CSteamID (Steamworks.NET): a store account id; nil when no one is signed in.
namespace Steamworks
{
    public struct CSteamID
    {
        private readonly ulong id;

        public CSteamID(ulong id)
        {
            this.id = id;
        }

        /// <summary>The id as text, or null for the nil id (no account signed in).</summary>
        public override string ToString() => id == 0 ? null : id.ToString();
    }
}
