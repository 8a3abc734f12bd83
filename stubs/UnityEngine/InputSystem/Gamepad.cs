// Stand-in for UnityEngine.InputSystem.Gamepad (Unity Input System).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// A gamepad. None is connected until Gamepad.Connect() (Gamepad.current is null till then,
    /// as on a machine without a pad). Feed it with SetPressed(buttonName, down); what is fed
    /// shows from the next frame start on.
    /// </summary>
    public class Gamepad : InputDevice
    {
        static Gamepad s_current;

        public static Gamepad current => s_current;

        /// <summary>Connects a pad (an XInput pad unless named otherwise) and makes it current.</summary>
        public static Gamepad Connect(string deviceName = "XInputControllerWindows")
        {
            if (s_current != null && s_current.name == deviceName)
                return s_current;
            Disconnect();
            s_current = new Gamepad(deviceName);
            return s_current;
        }

        /// <summary>Takes the current pad away; Gamepad.current is null again.</summary>
        public static void Disconnect()
        {
            if (s_current != null)
                s_current.connected = false;
            s_current = null;
        }

        readonly Dictionary<string, ButtonControl> byName = new Dictionary<string, ButtonControl>(StringComparer.OrdinalIgnoreCase);
        readonly List<ButtonControl> buttons = new List<ButtonControl>();
        float lowSpeed, highSpeed;
        bool hapticsPaused;

        Gamepad(string deviceName) : base(deviceName)
        {
            buttonSouth = Button("buttonSouth", "aButton", "a", "crossButton", "cross");
            buttonEast = Button("buttonEast", "bButton", "b", "circleButton", "circle");
            buttonWest = Button("buttonWest", "xButton", "x", "squareButton", "square");
            buttonNorth = Button("buttonNorth", "yButton", "y", "triangleButton", "triangle");
            leftShoulder = Button("leftShoulder", "lb");
            rightShoulder = Button("rightShoulder", "rb");
            leftTrigger = Button("leftTrigger", "lt");
            rightTrigger = Button("rightTrigger", "rt");
            startButton = Button("start", "startButton", "menu");
            selectButton = Button("select", "selectButton", "view");
            leftStickButton = Button("leftStickPress", "leftStickButton", "ls");
            rightStickButton = Button("rightStickPress", "rightStickButton", "rs");
            dpad = new DpadControl("dpad", this);
            leftStick = new StickControl("leftStick", this);
            rightStick = new StickControl("rightStick", this);
            Directions(dpad, "dpad");
            Directions(leftStick, "leftStick", "ls");
            Directions(rightStick, "rightStick", "rs");
        }

        ButtonControl Button(string name, params string[] aliases)
        {
            var b = new ButtonControl(name, null, this);
            buttons.Add(b);
            byName[name] = b;
            foreach (var a in aliases)
                byName[a] = b;
            return b;
        }

        void Directions(DpadControl c, params string[] prefixes)
        {
            foreach (var d in new[] { c.up, c.down, c.left, c.right })
            {
                buttons.Add(d);
                foreach (var p in prefixes)
                {
                    byName[p + "/" + d.name] = d;
                    byName[p + "_" + d.name] = d;
                }
            }
        }

        /// <summary>
        /// Feed by name, case ignored: a control name ("buttonSouth", "start", "select",
        /// "leftShoulder", "leftTrigger", "leftStickPress"), a property name ("aButton",
        /// "startButton", "crossButton" ...), or a direction "dpad/up", "leftStick/left",
        /// "rightStick/down" (also "dpad_up", "ls_up", "rs_up"). False for an unknown name.
        /// </summary>
        public bool SetPressed(string buttonName, bool down)
        {
            if (buttonName == null || !byName.TryGetValue(buttonName, out var b))
                return false;
            b.Feed(down);
            return true;
        }

        internal override InputControl Latch() => LatchButtons(buttons);

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl aButton => buttonSouth;
        public ButtonControl bButton => buttonEast;
        public ButtonControl xButton => buttonWest;
        public ButtonControl yButton => buttonNorth;
        public ButtonControl crossButton => buttonSouth;
        public ButtonControl circleButton => buttonEast;
        public ButtonControl squareButton => buttonWest;
        public ButtonControl triangleButton => buttonNorth;
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public DpadControl dpad { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }

        /// <summary>Rumble does nothing here; the speeds are kept.</summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowSpeed = lowFrequency;
            highSpeed = highFrequency;
        }

        public void PauseHaptics() { hapticsPaused = true; }

        public void ResumeHaptics() { hapticsPaused = false; }
    }
}
