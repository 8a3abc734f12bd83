// Stand-in for the controls of the Unity Input System (UnityEngine.InputSystem.Controls).
namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// A button whose per-frame states are fed from outside: Feed() records the wanted state at
    /// once, and Latch(), run at the start of each frame, makes it the state the frame reads.
    /// A press and release fed between two frames still shows as pressed and released in the next.
    /// </summary>
    public class ButtonControl : InputControl
    {
        bool pendingDown;
        bool pressedSinceLatch;
        bool releasedSinceLatch;
        bool down;
        bool pressed;
        bool released;

        internal ButtonControl(string name, InputControl parent, InputDevice device) : base(name, parent, device)
        {
        }

        public bool isPressed => down;

        public bool wasPressedThisFrame => pressed;

        public bool wasReleasedThisFrame => released;

        /// <summary>1 while pressed, else 0.</summary>
        public float value => down ? 1f : 0f;

        internal bool pendingIsDown => pendingDown;

        internal bool pendingWasPressed => pressedSinceLatch;

        internal void Feed(bool isDown)
        {
            if (isDown && !pendingDown)
                pressedSinceLatch = true;
            if (!isDown && pendingDown)
                releasedSinceLatch = true;
            pendingDown = isDown;
        }

        internal virtual void Latch()
        {
            pressed = pressedSinceLatch;
            released = releasedSinceLatch;
            down = pendingDown;
            pressedSinceLatch = releasedSinceLatch = false;
        }

        internal void SetLatched(bool isDown, bool wasPressed, bool wasReleased)
        {
            down = isDown;
            pressed = wasPressed;
            released = wasReleased;
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(string name, Key key, InputDevice device) : base(name, null, device)
        {
            keyCode = key;
        }

        public Key keyCode { get; }
    }

    /// <summary>The four directions of a d-pad or stick, each a button named up/down/left/right
    /// whose parent is the d-pad or stick.</summary>
    public class DpadControl : InputControl
    {
        internal DpadControl(string name, InputDevice device) : base(name, null, device)
        {
            up = new ButtonControl("up", this, device);
            down = new ButtonControl("down", this, device);
            left = new ButtonControl("left", this, device);
            right = new ButtonControl("right", this, device);
        }

        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }
    }

    public class StickControl : DpadControl
    {
        internal StickControl(string name, InputDevice device) : base(name, device)
        {
        }
    }

    public class Vector2Control : InputControl
    {
        Vector2 pending;
        Vector2 current;

        internal Vector2Control(string name, InputDevice device) : base(name, null, device)
        {
        }

        public Vector2 value => current;

        public Vector2 ReadValue() => current;

        internal void Feed(Vector2 v) { pending = v; }

        /// <summary>Returns whether the value changed.</summary>
        internal bool Latch()
        {
            bool changed = current != pending;
            current = pending;
            return changed;
        }
    }
}
