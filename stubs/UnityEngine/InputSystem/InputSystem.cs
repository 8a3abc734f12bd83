// Stand-in for UnityEngine.InputSystem.InputSystem, InputAction and InputActionChange (Unity Input System).
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionChange
    {
        ActionStarted,
        ActionPerformed,
        ActionCanceled,
    }

    public class InputAction
    {
        internal InputAction(string name, InputControl control)
        {
            this.name = name;
            activeControl = control;
        }

        public string name { get; }

        /// <summary>The control that drove the action.</summary>
        public InputControl activeControl { get; }
    }

    public static class InputSystem
    {
        /// <summary>
        /// Raised at a frame start, once per device that has a control pressed that frame (the
        /// mouse also when it moved), with an InputAction whose activeControl is that control,
        /// as the engine's UI actions report ActionPerformed.
        /// </summary>
        public static event Action<object, InputActionChange> onActionChange;

        internal static void RaiseActionPerformed(InputControl control)
        {
            var handler = onActionChange;
            if (handler == null)
                return;
            try
            {
                handler(new InputAction(control is Controls.Vector2Control ? "Point" : "Press", control), InputActionChange.ActionPerformed);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
