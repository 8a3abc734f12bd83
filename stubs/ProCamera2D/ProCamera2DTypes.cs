/*
 * Type declarations under the ProCamera2D namespace: enums, plain structs and six interfaces, each
 * pairing a method that takes deltaTime with an integer order property; nothing here has behavior
 * of its own.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum AutoScaleMode
    {
        None,
        Floor,
        Ceil,
        Round,
    }

    public struct CameraCollisionState
    {
        public bool VTopLeft;
        public bool HTopLeft;
        public bool VTopRight;
        public bool HTopRight;
        public bool VBottomLeft;
        public bool HBottomLeft;
        public bool VBottomRight;
        public bool HBottomRight;
    }

    [System.Serializable]
    public struct ConstantShakeLayer
    {
        [MinMaxSlider(0.001f, 10f)]
        public Vector2 Frequency;
        [Range(0f, 100f)]
        public float AmplitudeHorizontal;
        [Range(0f, 100f)]
        public float AmplitudeVertical;
        [Range(0f, 100f)]
        public float AmplitudeDepth;
    }

    public enum ContentFitterMode
    {
        AspectRatio,
        FixedWidth,
        FixedHeight,
    }

    public enum EaseType : byte
    {
        EaseInOut,
        EaseOut,
        EaseIn,
        Linear,
    }

    public enum FollowMode
    {
        BothAxis,
        HorizontalAxis,
        VerticalAxis,
    }

    public interface IPositionDeltaChanger
    {
        Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);
        int PDCOrder { get; set; }
    }

    public interface IPositionOverrider
    {
        Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);
        int POOrder { get; set; }
    }

    public interface IPostMover
    {
        void PostMove(float deltaTime);
        int PMOrder { get; set; }
    }

    public interface IPreMover
    {
        void PreMove(float deltaTime);
        int PrMOrder { get; set; }
    }

    public interface ISizeDeltaChanger
    {
        float AdjustSize(float deltaTime, float originalDelta);
        int SDCOrder { get; set; }
    }

    public interface ISizeOverrider
    {
        float OverrideSize(float deltaTime, float originalSize);
        int SOOrder { get; set; }
    }

    public enum MovementAxis
    {
        XY,
        XZ,
        YZ,
    }

    public struct NumericBoundariesSettings
    {
        public bool UseNumericBoundaries;
        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;
        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;
    }

    public struct RaycastOrigins
    {
        public Vector3 TopRight;
        public Vector3 TopLeft;
        public Vector3 BottomRight;
        public Vector3 BottomLeft;
    }

    public enum TransitionFXDirection
    {
        Horizontal,
        Vertical,
    }

    public enum TransitionFXSide
    {
        Left,
        Right,
        Up,
        Down,
    }

    public enum TransitionsFXShaders
    {
        Fade,
        Circle,
        Shutters,
        Wipe,
        Blinds,
        Texture,
    }

    public enum TriggerRailsMode
    {
        Disable,
        Enable,
    }

    public enum TriggerShape : byte
    {
        CIRCLE,
        RECTANGLE,
    }

    public enum UpdateType
    {
        LateUpdate,
        FixedUpdate,
        ManualUpdate,
    }
}
