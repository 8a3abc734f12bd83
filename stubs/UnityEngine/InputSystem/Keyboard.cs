// Stand-in for UnityEngine.InputSystem.Keyboard and Key (Unity Input System).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>Keys by the Input System's names; the aliases name the same key.</summary>
    public enum Key
    {
        None = 0,
        Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash,
        LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta,
        /// <summary>
        /// The numbers match Unity's Key only up to RightMeta. Unity puts ContextMenu before Escape
        /// and has keys not listed here, such as Home, End, PageUp and the numpad keys, so the
        /// integer values differ from Escape on.
        /// </summary>
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, Delete,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftWindows = LeftMeta, RightWindows = RightMeta, LeftApple = LeftMeta, RightApple = RightMeta,
        LeftCommand = LeftMeta, RightCommand = RightMeta, AltGr = RightAlt,
    }

    /// <summary>
    /// The keyboard, always present. Feed it with SetPressed; what is fed shows from the next
    /// frame start on (isPressed, wasPressedThisFrame, wasReleasedThisFrame).
    /// </summary>
    public class Keyboard : InputDevice
    {
        static Keyboard s_current;

        /// <summary>
        /// This always gives a keyboard, made on first use. In Unity, current is null until a
        /// keyboard device exists.
        /// </summary>
        public static Keyboard current => s_current ??= new Keyboard();

        readonly KeyControl[] keys = new KeyControl[(int)Key.F12 + 1];
        readonly Dictionary<string, Key> byName = new Dictionary<string, Key>(StringComparer.OrdinalIgnoreCase);
        readonly ButtonControl any;

        Keyboard() : base("Keyboard")
        {
            var aliases = new HashSet<string> { "LeftWindows", "RightWindows", "LeftApple", "RightApple", "LeftCommand", "RightCommand", "AltGr" };
            foreach (string keyName in Enum.GetNames(typeof(Key)))
            {
                var k = (Key)Enum.Parse(typeof(Key), keyName);
                // Enum names, aliases included: "Digit1", "LeftWindows", "Escape" ...
                byName[keyName] = k;
                if (k == Key.None || aliases.Contains(keyName))
                    continue;
                keys[(int)k] = new KeyControl(ControlName(keyName), k, this);
                byName[ControlName(keyName)] = k;
                if (keyName.StartsWith("Digit"))
                    byName["digit" + ControlName(keyName)] = k;
            }
            byName["esc"] = Key.Escape;
            any = new ButtonControl("anyKey", null, this);
        }

        /// <summary>"space", "a", "1" for Digit1, "leftShift", "escape" ...</summary>
        static string ControlName(string keyName)
        {
            if (keyName.StartsWith("Digit"))
                return keyName.Substring(5);
            return char.ToLowerInvariant(keyName[0]) + keyName.Substring(1);
        }

        public KeyControl this[Key key] => keys[(int)key];

        /// <summary>Feed: the key is held (true) or let go (false) from the next frame on.</summary>
        public void SetPressed(Key key, bool down)
        {
            keys[(int)key].Feed(down);
        }

        /// <summary>
        /// Feed by name: a control name ("space", "a", "1", "leftArrow", "escape"), a Key name
        /// ("Space", "Digit1", "LeftWindows") or "digit1"/"esc", case ignored. False for an unknown name.
        /// </summary>
        public bool SetPressed(string keyName, bool down)
        {
            if (keyName == null || !byName.TryGetValue(keyName, out var key))
                return false;
            SetPressed(key, down);
            return true;
        }

        internal override InputControl Latch()
        {
            bool anyWasDown = any.isPressed;
            bool anyDown = false;
            bool anyPressed = false;
            InputControl first = null;
            foreach (var k in keys)
            {
                if (k == null)
                    continue;
                anyPressed |= k.pendingWasPressed;
                k.Latch();
                anyDown |= k.isPressed;
                if (first == null && k.wasPressedThisFrame)
                    first = k;
            }
            // Like the engine's anyKey: a button that reads pressed while any key is down.
            bool nowDown = anyDown || anyPressed;
            any.SetLatched(anyDown, !anyWasDown && nowDown, anyWasDown && !anyDown);
            return first;
        }

        public ButtonControl anyKey => any;

        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl tabKey => this[Key.Tab];
        public KeyControl backquoteKey => this[Key.Backquote];
        public KeyControl quoteKey => this[Key.Quote];
        public KeyControl semicolonKey => this[Key.Semicolon];
        public KeyControl commaKey => this[Key.Comma];
        public KeyControl periodKey => this[Key.Period];
        public KeyControl slashKey => this[Key.Slash];
        public KeyControl backslashKey => this[Key.Backslash];
        public KeyControl leftBracketKey => this[Key.LeftBracket];
        public KeyControl rightBracketKey => this[Key.RightBracket];
        public KeyControl minusKey => this[Key.Minus];
        public KeyControl equalsKey => this[Key.Equals];
        public KeyControl aKey => this[Key.A];
        public KeyControl bKey => this[Key.B];
        public KeyControl cKey => this[Key.C];
        public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E];
        public KeyControl fKey => this[Key.F];
        public KeyControl gKey => this[Key.G];
        public KeyControl hKey => this[Key.H];
        public KeyControl iKey => this[Key.I];
        public KeyControl jKey => this[Key.J];
        public KeyControl kKey => this[Key.K];
        public KeyControl lKey => this[Key.L];
        public KeyControl mKey => this[Key.M];
        public KeyControl nKey => this[Key.N];
        public KeyControl oKey => this[Key.O];
        public KeyControl pKey => this[Key.P];
        public KeyControl qKey => this[Key.Q];
        public KeyControl rKey => this[Key.R];
        public KeyControl sKey => this[Key.S];
        public KeyControl tKey => this[Key.T];
        public KeyControl uKey => this[Key.U];
        public KeyControl vKey => this[Key.V];
        public KeyControl wKey => this[Key.W];
        public KeyControl xKey => this[Key.X];
        public KeyControl yKey => this[Key.Y];
        public KeyControl zKey => this[Key.Z];
        public KeyControl digit1Key => this[Key.Digit1];
        public KeyControl digit2Key => this[Key.Digit2];
        public KeyControl digit3Key => this[Key.Digit3];
        public KeyControl digit4Key => this[Key.Digit4];
        public KeyControl digit5Key => this[Key.Digit5];
        public KeyControl digit6Key => this[Key.Digit6];
        public KeyControl digit7Key => this[Key.Digit7];
        public KeyControl digit8Key => this[Key.Digit8];
        public KeyControl digit9Key => this[Key.Digit9];
        public KeyControl digit0Key => this[Key.Digit0];
        public KeyControl leftShiftKey => this[Key.LeftShift];
        public KeyControl rightShiftKey => this[Key.RightShift];
        public KeyControl leftAltKey => this[Key.LeftAlt];
        public KeyControl rightAltKey => this[Key.RightAlt];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];
        public KeyControl rightCtrlKey => this[Key.RightCtrl];
        public KeyControl leftWindowsKey => this[Key.LeftMeta];
        public KeyControl rightWindowsKey => this[Key.RightMeta];
        public KeyControl leftAppleKey => this[Key.LeftMeta];
        public KeyControl rightAppleKey => this[Key.RightMeta];
        public KeyControl leftCommandKey => this[Key.LeftMeta];
        public KeyControl rightCommandKey => this[Key.RightMeta];
        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl backspaceKey => this[Key.Backspace];
        public KeyControl deleteKey => this[Key.Delete];
        public KeyControl f1Key => this[Key.F1];
        public KeyControl f2Key => this[Key.F2];
        public KeyControl f3Key => this[Key.F3];
        public KeyControl f4Key => this[Key.F4];
        public KeyControl f5Key => this[Key.F5];
        public KeyControl f6Key => this[Key.F6];
        public KeyControl f7Key => this[Key.F7];
        /// <summary>
        /// Unlike Unity, this stub has no f9Key to f12Key properties, though the F9 to F12 keys
        /// exist in the enum and are reachable through this[Key.F9] and so on.
        /// </summary>
        public KeyControl f8Key => this[Key.F8];
    }
}
