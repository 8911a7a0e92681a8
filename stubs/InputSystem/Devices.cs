// Stand-in for the Input System's devices: a keyboard, a mouse and gamepads whose controls the host or a test presses; haptics are held values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange
    {
        Added,
        Removed,
        Disconnected,
        Reconnected,
        Enabled,
        Disabled,
        UsageChanged,
        ConfigurationChanged,
        SoftReset,
        HardReset
    }

    public class InputDevice : InputControl
    {
        public InputDevice()
        {
            owner = this;
        }

        public int deviceId { get; internal set; }

        public bool added { get; internal set; }

        public bool enabled
        {
            get
            {
                // Enabled only mirrors added here, so an added device is never reported as
                // disabled. In the Input System, an added device can be disabled through
                // InputSystem.DisableDevice.
                return added;
            }
        }

        public override string layout
        {
            get
            {
                return GetType().Name;
            }
        }

        public override object ReadValueAsObject()
        {
            return null;
        }

        public virtual void MakeCurrent()
        {
        }

        internal virtual void OnRemoved()
        {
        }
    }

    public class Gamepad : InputDevice
    {
        static readonly List<Gamepad> gamepads = new List<Gamepad>();
        static Gamepad currentGamepad;

        public Gamepad()
        {
            buttonSouth = AddChild(new ButtonControl(), "buttonSouth", "PrimaryAction", "Submit");
            buttonEast = AddChild(new ButtonControl(), "buttonEast", "Back", "Cancel");
            buttonWest = AddChild(new ButtonControl(), "buttonWest", "SecondaryAction");
            buttonNorth = AddChild(new ButtonControl(), "buttonNorth");
            leftShoulder = AddChild(new ButtonControl(), "leftShoulder");
            rightShoulder = AddChild(new ButtonControl(), "rightShoulder");
            leftTrigger = AddChild(new ButtonControl(), "leftTrigger");
            rightTrigger = AddChild(new ButtonControl(), "rightTrigger");
            startButton = AddChild(new ButtonControl(), "start", "Menu");
            selectButton = AddChild(new ButtonControl(), "select");
            leftStickButton = AddChild(new ButtonControl(), "leftStickPress");
            rightStickButton = AddChild(new ButtonControl(), "rightStickPress");
            leftStick = AddChild(new StickControl(), "leftStick", "Primary2DMotion");
            rightStick = AddChild(new StickControl(), "rightStick", "Secondary2DMotion");
            dpad = AddChild(new DpadControl(), "dpad", "Hatswitch");
        }

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
        public DpadControl dpad { get; }

        public float lowFrequencyMotorSpeed { get; private set; }

        public float highFrequencyMotorSpeed { get; private set; }

        public static Gamepad current
        {
            get
            {
                InputSystem.EnsureDefaultDevices();
                return currentGamepad;
            }
        }

        public static ReadOnlyArray<Gamepad> all
        {
            get
            {
                InputSystem.EnsureDefaultDevices();
                return new ReadOnlyArray<Gamepad>(gamepads.ToArray());
            }
        }

        /// <summary>
        /// In this stub a gamepad joins the list behind all only through MakeCurrent, while the
        /// Input System lists each gamepad as soon as it is added, whether or not it is current.
        /// </summary>
        public override void MakeCurrent()
        {
            currentGamepad = this;
            if (!gamepads.Contains(this))
            {
                gamepads.Add(this);
            }
        }

        internal override void OnRemoved()
        {
            gamepads.Remove(this);
            if (currentGamepad == this)
            {
                // When the current gamepad is removed, current falls back to the last gamepad left
                // in the list here, while the Input System sets current to null.
                currentGamepad = gamepads.LastOrDefault();
            }
        }

        internal static void ClearAll()
        {
            gamepads.Clear();
            currentGamepad = null;
        }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            // The two speeds are only stored for reading back, while the Input System's
            // SetMotorSpeeds sends a rumble command to the device.
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }

        public void ResetHaptics()
        {
            // Only zeroes the stored speeds, while the Input System sends a haptics reset command
            // to the device.
            SetMotorSpeeds(0f, 0f);
        }
    }

    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public class Keyboard : InputDevice
    {
        static Keyboard currentKeyboard;
        readonly Dictionary<Key, KeyControl> keys = new Dictionary<Key, KeyControl>();

        public Keyboard()
        {
            anyKey = AddChild(new AnyKeyControl(), "anyKey");
            anyKey.synthetic = true;
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key == Key.None)
                {
                    continue;
                }
                string keyName = key.ToString();
                keyName = keyName.StartsWith("Digit") ? keyName.Substring(5) : char.ToLowerInvariant(keyName[0]) + keyName.Substring(1);
                string[] usages = key == Key.Enter ? new[] { "Submit" } : key == Key.Escape ? new[] { "Back", "Cancel" } : Array.Empty<string>();
                KeyControl control = AddChild(new KeyControl(), keyName, usages);
                control.keyCode = key;
                keys[key] = control;
            }
            anyKey.source = () => keys.Values.Any(control => control.isPressed) ? 1f : 0f;
        }

        public static Keyboard current
        {
            get
            {
                InputSystem.EnsureDefaultDevices();
                return currentKeyboard;
            }
        }

        public AnyKeyControl anyKey { get; }

        public KeyControl this[Key key]
        {
            get
            {
                return keys[key];
            }
        }

        public KeyControl spaceKey => keys[Key.Space];
        public KeyControl enterKey => keys[Key.Enter];
        public KeyControl tabKey => keys[Key.Tab];
        public KeyControl escapeKey => keys[Key.Escape];
        public KeyControl upArrowKey => keys[Key.UpArrow];
        public KeyControl downArrowKey => keys[Key.DownArrow];
        public KeyControl leftArrowKey => keys[Key.LeftArrow];
        public KeyControl rightArrowKey => keys[Key.RightArrow];
        public KeyControl xKey => keys[Key.X];
        public KeyControl zKey => keys[Key.Z];

        public override void MakeCurrent()
        {
            currentKeyboard = this;
        }

        internal override void OnRemoved()
        {
            if (currentKeyboard == this)
            {
                // As with Gamepad, the last other keyboard becomes current here, while the Input
                // System clears current to null.
                currentKeyboard = InputSystem.devices.OfType<Keyboard>().LastOrDefault(keyboard => keyboard != this);
            }
        }

        internal static void ClearAll()
        {
            currentKeyboard = null;
        }
    }

    public class Mouse : InputDevice
    {
        static Mouse currentMouse;

        public Mouse()
        {
            position = AddChild(new Vector2Control(), "position", "Point");
            scroll = AddChild(new Vector2Control(), "scroll", "ScrollHorizontal");
            leftButton = AddChild(new ButtonControl(), "leftButton", "PrimaryAction");
            rightButton = AddChild(new ButtonControl(), "rightButton", "SecondaryAction");
        }

        public static Mouse current
        {
            get
            {
                InputSystem.EnsureDefaultDevices();
                return currentMouse;
            }
        }

        public Vector2Control position { get; }
        public Vector2Control scroll { get; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }

        public override void MakeCurrent()
        {
            currentMouse = this;
        }

        internal override void OnRemoved()
        {
            if (currentMouse == this)
            {
                // As with Gamepad, the last other mouse becomes current here, while the Input
                // System clears current to null.
                currentMouse = InputSystem.devices.OfType<Mouse>().LastOrDefault(mouse => mouse != this);
            }
        }

        internal static void ClearAll()
        {
            currentMouse = null;
        }
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        public DualShockGamepad()
        {
            touchpadButton = AddChild(new ButtonControl(), "touchpadButton");
        }

        public ButtonControl touchpadButton { get; }
    }
}

namespace UnityEngine.InputSystem.XInput
{
    public class XInputController : Gamepad
    {
    }
}
