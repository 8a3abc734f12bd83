// Stand-in for UnityEngine.InputSystem.Pointer and Mouse (Unity Input System).
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class Pointer : InputDevice
    {
        protected Pointer(string name) : base(name)
        {
            position = new Vector2Control("position", this);
        }

        public static Pointer current => Mouse.current;

        /// <summary>Screen position in pixels, origin bottom-left.</summary>
        public Vector2Control position { get; }

        public abstract ButtonControl press { get; }
    }

    /// <summary>
    /// The mouse, always present. Feed it with SetPressed("leftButton"/"rightButton"/"middleButton")
    /// and SetPosition; what is fed shows from the next frame start on.
    /// </summary>
    public class Mouse : Pointer
    {
        static Mouse s_current;

        public static new Mouse current => s_current ??= new Mouse();

        Mouse() : base("Mouse")
        {
            leftButton = new ButtonControl("leftButton", null, this);
            rightButton = new ButtonControl("rightButton", null, this);
            middleButton = new ButtonControl("middleButton", null, this);
        }

        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }

        public override ButtonControl press => leftButton;

        /// <summary>Feed by name: "leftButton", "rightButton", "middleButton" (or "left", "right",
        /// "middle", "press"), case ignored. False for an unknown name.</summary>
        public bool SetPressed(string buttonName, bool down)
        {
            ButtonControl b = null;
            switch (buttonName?.ToLowerInvariant())
            {
                case "leftbutton": case "left": case "press": b = leftButton; break;
                case "rightbutton": case "right": b = rightButton; break;
                case "middlebutton": case "middle": b = middleButton; break;
            }
            if (b == null)
                return false;
            b.Feed(down);
            return true;
        }

        /// <summary>Feed: the pointer is at this screen position from the next frame on.</summary>
        public void SetPosition(Vector2 screenPosition)
        {
            position.Feed(screenPosition);
        }

        internal override InputControl Latch()
        {
            bool moved = position.Latch();
            var first = LatchButtons(new[] { leftButton, rightButton, middleButton });
            return first ?? (moved ? position : null);
        }
    }
}
