// Stand-in for the Input System's controls: hold the values the host or a test writes (applied on the next input update) and report presses.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal readonly List<InputControl> childList = new List<InputControl>();
        internal string[] usageList = Array.Empty<string>();
        internal InputControl parentControl;
        internal InputDevice owner;
        internal bool synthetic;

        public string name { get; internal set; }

        public string displayName { get; internal set; }

        public InputDevice device
        {
            get
            {
                return owner;
            }
        }

        public InputControl parent
        {
            get
            {
                return parentControl;
            }
        }

        public string path
        {
            get
            {
                return (parentControl == null ? string.Empty : parentControl.path) + "/" + name;
            }
        }

        public virtual string layout
        {
            get
            {
                return GetType().Name.Replace("Control", string.Empty);
            }
        }

        public abstract object ReadValueAsObject();

        public virtual float EvaluateMagnitude()
        {
            return -1f;
        }

        internal T AddChild<T>(T control, string controlName, params string[] usages) where T : InputControl
        {
            control.name = controlName;
            control.displayName = controlName;
            control.parentControl = this;
            control.usageList = usages;
            childList.Add(control);
            control.SetOwner(this as InputDevice ?? owner);
            return control;
        }

        internal void SetOwner(InputDevice device)
        {
            owner = device;
            foreach (InputControl child in childList)
            {
                child.SetOwner(device);
            }
        }

        internal IEnumerable<InputControl> Descendants()
        {
            foreach (InputControl child in childList)
            {
                yield return child;
                foreach (InputControl grandChild in child.Descendants())
                {
                    yield return grandChild;
                }
            }
        }

        public override string ToString()
        {
            return layout + ":" + path;
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();

        public override object ReadValueAsObject()
        {
            return ReadValue();
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal float current;
        internal Func<float> source;

        public override float ReadValue()
        {
            // The held or derived value is returned as it is: no clamp, normalize, scale or invert
            // parameters are applied here, whereas an Input System axis applies any that are
            // configured when it is read.
            return source != null ? source() : current;
        }

        public override float EvaluateMagnitude()
        {
            return Math.Abs(ReadValue());
        }

        public void StandInSet(float value)
        {
            InputSystem.QueueWrite(this, value);
        }
    }

    public class ButtonControl : AxisControl
    {
        internal const float DefaultPressPoint = 0.5f;
        internal bool pressedState;
        internal int pressedUpdate = -1;
        internal int releasedUpdate = -1;

        public float pressPoint { get; set; } = -1f;

        public bool isPressed
        {
            get
            {
                // A press point of zero or less falls back to a fixed 0.5 here, while the Input
                // System falls back to the default button press point in its settings. With
                // pressPoint -1 and a value of 0.4, the button reads as not pressed.
                return ReadValue() >= (pressPoint > 0f ? pressPoint : DefaultPressPoint);
            }
        }

        public bool wasPressedThisFrame
        {
            get
            {
                return pressedUpdate == InputSystem.updateCount;
            }
        }

        public bool wasReleasedThisFrame
        {
            get
            {
                return releasedUpdate == InputSystem.updateCount;
            }
        }

        public void StandInPress()
        {
            StandInSet(1f);
        }

        public void StandInRelease()
        {
            StandInSet(0f);
        }
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }

    public class AnyKeyControl : ButtonControl
    {
    }

    public class Vector2Control : InputControl<Vector2>
    {
        public AxisControl x { get; }
        public AxisControl y { get; }

        public Vector2Control()
        {
            x = AddChild(new AxisControl(), "x");
            y = AddChild(new AxisControl(), "y");
        }

        public override Vector2 ReadValue()
        {
            return new Vector2(x.ReadValue(), y.ReadValue());
        }

        public override float EvaluateMagnitude()
        {
            return ReadValue().magnitude;
        }

        public virtual void StandInSet(Vector2 value)
        {
            x.StandInSet(value.x);
            y.StandInSet(value.y);
        }
    }

    public class StickControl : Vector2Control
    {
        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }

        public StickControl()
        {
            // The direction buttons read the raw x and y, and no stick dead zone is applied,
            // unlike Input System gamepad sticks. A stick set to (0.1, 0) here reports right at
            // 0.1.
            up = Direction("up", () => Math.Max(0f, y.ReadValue()));
            down = Direction("down", () => Math.Max(0f, -y.ReadValue()));
            left = Direction("left", () => Math.Max(0f, -x.ReadValue()));
            right = Direction("right", () => Math.Max(0f, x.ReadValue()));
        }

        ButtonControl Direction(string direction, Func<float> read)
        {
            ButtonControl button = AddChild(new ButtonControl(), direction);
            button.source = read;
            button.synthetic = true;
            return button;
        }
    }

    public class DpadControl : Vector2Control
    {
        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }

        public DpadControl()
        {
            up = AddChild(new ButtonControl(), "up");
            down = AddChild(new ButtonControl(), "down");
            left = AddChild(new ButtonControl(), "left");
            right = AddChild(new ButtonControl(), "right");
            x.source = () => right.ReadValue() - left.ReadValue();
            y.source = () => up.ReadValue() - down.ReadValue();
            x.synthetic = true;
            y.synthetic = true;
        }

        public override void StandInSet(Vector2 value)
        {
            up.StandInSet(Math.Max(0f, value.y));
            down.StandInSet(Math.Max(0f, -value.y));
            left.StandInSet(Math.Max(0f, -value.x));
            right.StandInSet(Math.Max(0f, value.x));
        }
    }
}
