/*
 * Declares the per-element change flags, element kinds and input kinds of the scene layer; all
 * three are internal to the assembly.
 */
namespace Scene
{
    /// <summary>
    /// Flags are plain indices 0 to 19, not bit values: PosChange is 0, so OR-ing raw flags
    /// together cannot record it.
    /// </summary>
    static class ElementChangeFlag
    {
        public const int PosChange = 0;
        public const int AliveChange = 1;
        public const int BloomChange = 2;
        public const int ActionChange = 3;
        public const int FaceChange = 4;
        public const int ColorChange = 5;
        public const int DissolveChange = 6;
        public const int TransferPos = 7;
        public const int WeaponActionChange = 8;
        public const int StateChange = 9;
        public const int ScaleChange = 10;
        public const int Teleport = 11;
        public const int ShadowChange = 12;
        public const int AlphaChange = 13;
        public const int BuffListChange = 14;
        public const int ActionVfxClear = 15;
        public const int FrozenChange = 16;
        public const int LightChange = 17;
        public const int ShowChange = 18;
        public const int InteractionChange = 19;
    }

    /// <summary>
    /// Twenty kinds, 0 to 19; Unknown is 0, so an unset field reads Unknown.
    /// </summary>
    enum ElementType
    {
        Unknown,
        Player,
        Pet,
        Monster,
        Bullet,
        Item,
        Portal,
        Elevator,
        ElevatorSwitch,
        Trap,
        Teleporter,
        Door,
        CinemaTrigger,
        Transfer,
        SoulTree,
        MovePlatform,
        Box,
        DoorSwitch,
        SupplyPlatform,
        TrapSwitch,
    }

    /// <summary>
    /// Thirty-six inputs numbered 0 to 35; NONE is 0, the default, and declared order fixes every
    /// other number.
    /// </summary>
    enum InputType
    {
        NONE,
        MOVE_DIR,
        JUMP_START,
        JUMP_END,
        M_MOVE_START,
        USE_SKILL,
        USE_ITEM,
        RELEASE_SKILL,
        REVIVE,
        INTERACTION,
        LOSE_INTERACTION,
        ENTER_PORTAL,
        ENTER_TELEPORTER,
        ENTER_TRANSFER,
        FLY,
        OPEN_UI,
        PLAY_ANIM,
        STOP_MOVE,
        GO_PLAYER_SIDE,
        SACRED,
        FLUSH_ATTR,
        REMOVE_ELEMENT,
        SOUL_ABILITY_CHANGE,
        AWAKE,
        SOMMON,
        PICK,
        FLUSH_ROGUELIKE_BUFF,
        FLUSH_UPGRADE_ATTR,
        ADD_EXP,
        TO_MONSTER_STATE,
        SET_CINEMA_STATE,
        AUTO_SKILL,
        TALENT,
        SUICIDE,
        GAME_FOCUS_CHANGE,
        MARK_EQUIP,
    }
}
