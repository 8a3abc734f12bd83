/*
 * Declares UI fade steps and layer groups.
 */
namespace UI
{
    public enum FadeState
    {
        None,
        Open,
        Close,
        ShowNavigation,
        ShowEquip,
        ShowBag,
        Slot2Equip,
        Equip2Slot,
        EquipChangeType,
        BagChangeType,
        EquipFuse1to2,
        EquipFuse2to3,
        EquipFuse3to2,
        EquipFuse2to1,
    }

    public enum SceneGroup
    {
        HUD,
        MAIN,
        FIRST,
        SECOND,
        POP,
        TUTORIAL,
        FLOAT,
        /// <summary>
        /// COUNT is 7, the number of groups before it, so it can size an array indexed by group.
        /// </summary>
        COUNT,
    }
}
