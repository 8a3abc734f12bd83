// Stand-in for UnityEngine.InputSystem.InputControl and InputDevice (Unity Input System).
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal InputControl(string name, InputControl parent, InputDevice device)
        {
            this.name = name;
            this.parent = parent;
            this.device = device ?? this as InputDevice;
        }

        /// <summary>The Input System's control name, e.g. "space", "1", "buttonSouth", "up".</summary>
        public string name { get; }

        /// <summary>The d-pad or stick a direction belongs to; the device for other controls.</summary>
        public InputControl parent { get; }

        public InputDevice device { get; }

        public override string ToString() => parent != null ? parent.name + "/" + name : name;
    }

    /// <summary>
    /// A device latches the states fed to its buttons at the start of each frame
    /// (EngineHost.FrameStarting), before any script runs.
    /// </summary>
    public abstract class InputDevice : InputControl
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();

        static InputDevice()
        {
            EngineHost.FrameStarting += LatchAll;
        }

        protected InputDevice(string name) : base(name, null, null)
        {
            lock (devices)
                devices.Add(this);
        }

        internal bool connected = true;

        /// <summary>Latches this frame's states; returns the first control pressed this frame, if any.</summary>
        internal abstract InputControl Latch();

        static void LatchAll()
        {
            InputDevice[] all;
            lock (devices)
                all = devices.ToArray();
            foreach (var d in all)
            {
                if (!d.connected)
                    continue;
                var performed = d.Latch();
                if (performed != null)
                    InputSystem.RaiseActionPerformed(performed);
            }
        }

        /// <summary>Latches every button, so a button's fed state shows from this frame on.</summary>
        internal static InputControl LatchButtons(IEnumerable<ButtonControl> buttons)
        {
            InputControl first = null;
            foreach (var b in buttons)
            {
                b.Latch();
                if (first == null && b.wasPressedThisFrame)
                    first = b;
            }
            return first;
        }
    }
}
