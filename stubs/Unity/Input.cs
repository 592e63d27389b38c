// Stand-in for Unity's input: the Input System's one Mouse and one Keyboard, which the host sets, an InputAction bound
// to <Mouse>/scroll, and the legacy Input class that reads the same state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public enum KeyCode { Escape, Alpha1, UpArrow, DownArrow }

    public static class Input
    {
        public static Vector3 mousePosition => new(Mouse.current.position.ReadValue().x, Mouse.current.position.ReadValue().y, 0);
        public static bool GetKey(KeyCode key) => Keyboard.current[key].isPressed;
        public static bool GetKeyDown(KeyCode key) => Keyboard.current[key].wasPressedThisFrame;

        // at the end of each frame the buttons roll over and the scroll resets
        internal static void EndFrame()
        {
            foreach (var button in Keyboard.current.keys.Values.Append(Mouse.current.leftButton).Append(Mouse.current.rightButton))
                button.wasPressed = button.isPressed;
            Mouse.current.scroll.Set(Vector2.zero);
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal bool wasPressed;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => isPressed && !wasPressed;
        public bool wasReleasedThisFrame => !isPressed && wasPressed;

        public void Press(bool down) => isPressed = down;
    }

    public class Vector2Control
    {
        Vector2 value;

        public Vector2 ReadValue() => value;
        public void Set(Vector2 newValue) => value = newValue;
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; internal set; } = new();
        public ButtonControl leftButton { get; } = new();
        public ButtonControl rightButton { get; } = new();
        public Vector2Control position { get; } = new();
        public Vector2Control scroll { get; } = new();
    }

    public class Keyboard
    {
        internal readonly Dictionary<KeyCode, ButtonControl> keys = Enum.GetValues<KeyCode>().ToDictionary(k => k, k => new ButtonControl());

        public static Keyboard current { get; internal set; } = new();
        public ButtonControl this[KeyCode key] => keys[key];
        public ButtonControl escapeKey => keys[KeyCode.Escape];
    }

    public class InputAction
    {
        readonly string binding;
        bool enabled;

        public InputAction(string name = null, string binding = null) => this.binding = binding;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        /// <summary>
        /// Only a "&lt;Mouse&gt;/scroll" binding is read; any other binding gives default in this
        /// stub, whereas Unity resolves the binding to its control.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct =>
            enabled && binding == "<Mouse>/scroll" ? (TValue)(object)Mouse.current.scroll.ReadValue() : default;
    }
}
