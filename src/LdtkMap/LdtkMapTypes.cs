/*
 * Declares the shared vocabulary for map generation and map physics: directions, ground and room
 * kinds, room placement errors, tree node roles, small position structs in VInt2, and the settings
 * a camera zoom trigger needs. Several enums use byte or short as base type to keep fields that
 * hold them small.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace LdtkMap
{
    public delegate void CallBackWithMapTreeNode(MapTreeNode nd);

    /// <summary>
    /// Backed by byte, so each value occupies one byte; Top is 0, the default.
    /// </summary>
    public enum DirEnum : byte
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    public enum E_Node_Type
    {
        Block,
        Pass,
    }

    /// <summary>
    /// Backed by short rather than int.
    /// </summary>
    public enum FallStep : short
    {
        InLevel,
        OutRange,
        Fall,
        FallInjured,
    }

    public enum GroundType : byte
    {
        Default,
        Wall,
        Platform,
        Water,
        AirWall,
        Trap,
        Ladder,
        LeftCorner,
        RightCorner,
        LeftPlatformCorner,
        RightPlatformCorner,
    }

    public delegate bool IniGridGetRule(byte aa);

    public enum MAP_LOGIC_MODE
    {
        DEFAULT,
        WEIGHT,
        CERTAIN,
    }

    public enum PointType
    {
        Anchor,
        Enemy,
        Trans,
        Elite,
        Mission_Award_Door,
    }

    public enum ROOM_CREATE_ERROR
    {
        ROOM_OVERSIZE,
        CONFLICT_MAIN_DIR,
        NO_UNUSED_CONNECTOR,
        NO_CONNECTOR_TYPE,
        NO_MATCH_CONNECTOR,
        CAN_NOT_CONNECT_NEXT,
        ROOM_COLLISION,
        ALREADY_USED,
    }

    public enum RoomType
    {
        Start,
        Exit,
        Battle,
        Boss,
        Connect,
        Event,
        Trans,
        Block,
    }

    public enum TreeNodeType
    {
        Start,
        LChild,
        RChild,
    }

    /// <summary>
    /// Like CallBackWithMapTreeNode but returning bool, letting the callee give an answer per node.
    /// </summary>
    public delegate bool boolCallBackWithMapTreeNode(MapTreeNode nd);

    public enum connectorUser : byte
    {
        None,
        Parent,
        Lchild,
        Rchild,
        Block,
    }

    public struct detector
    {
        public VInt2 collidePos;
        public VInt2 calcStayPos;
    }

    public delegate void doSthToMono<T>(T target);

    /// <summary>
    /// Takes two VInt2 values and returns a third.
    /// </summary>
    public delegate VInt2 fixedPos(VInt2 aa, VInt2 bb);

    public struct roomCollider
    {
        public Vector3 p;
        public Vector2 r;
    }

    public struct zoomTriggerParams
    {
        public Vector3 localScale;
        public float UpdateInterval;
        /// <summary>
        /// The enum from the ProCamera2D namespace imported above, CIRCLE or RECTANGLE.
        /// </summary>
        public TriggerShape TriggerShape;
        public float TargetZoom;
        public float ZoomSmoothness;
        public float ExclusiveInfluencePercentage;
        public bool ResetSizeOnExit;
        public float ResetSizeSmoothness;
        public bool justZoom;
        public Vector3 anchorPos;
    }
}
