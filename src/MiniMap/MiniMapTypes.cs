/*
 * Declares icon size, pixel kinds and a sync state for a minimap.
 */
namespace MiniMap
{
    public struct IconSize
    {
        public int width;
        public int height;
    }

    /// <summary>
    /// Twenty-four kinds numbered 0 (None) to 23 (TrapSwitch); a new kind added at the end leaves
    /// existing numbers unchanged.
    /// </summary>
    public enum MapPixelType
    {
        None,
        Block,
        Ladder,
        Player,
        NPC,
        Props,
        Door,
        Platform,
        Image,
        TransDoor,
        Test,
        Monster,
        Monster_Boos,
        Monster_Elite,
        Chest,
        InterBlock,
        Chest_Open,
        BlackTree,
        WhiteTree,
        Altar,
        Altar_None,
        ExploreItem,
        TransDoor_1,
        TrapSwitch,
    }

    public enum SyncState
    {
        Wait,
        NeedUpdate,
        Update,
        Rendering,
        Loading,
    }
}
