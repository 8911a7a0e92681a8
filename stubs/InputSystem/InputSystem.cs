// Stand-in for the Input System's update: devices, control paths, and one input update per frame (EarlyUpdate) that applies written control values and drives the enabled actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.StandIn;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        static readonly List<InputDevice> deviceList = new List<InputDevice>();
        static readonly List<(AxisControl control, float value)> pendingWrites = new List<(AxisControl, float)>();
        static readonly Dictionary<string, Type> composites = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly AnyButtonPress anyButtonPress = new AnyButtonPress();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        internal static int updateCount;
        internal static int bindingVersion;
        static bool scheduled;
        static int generation;
        static bool defaultsCreated;
        static int nextDeviceId;

        static InputSystem()
        {
            EngineLoop.Resetting += OnResetting;
        }

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static ReadOnlyArray<InputDevice> devices
        {
            get
            {
                EnsureDefaultDevices();
                return new ReadOnlyArray<InputDevice>(deviceList.ToArray());
            }
        }

        public static IObservable<InputControl> onAnyButtonPress
        {
            get
            {
                return anyButtonPress;
            }
        }

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            TDevice device = new TDevice();
            device.name = name;
            AddDevice(device);
            return device;
        }

        public static void AddDevice(InputDevice device)
        {
            EnsureDefaultDevices();
            Register(device);
            RaiseDeviceChange(device, InputDeviceChange.Added);
            InputUser.OnDeviceAdded(device);
        }

        static void Register(InputDevice device)
        {
            if (device.added)
            {
                return;
            }
            if (string.IsNullOrEmpty(device.name))
            {
                string baseName = device.layout;
                string candidate = baseName;
                for (int index = 1; deviceList.Any(other => other.name == candidate); index++)
                {
                    candidate = baseName + index;
                }
                device.name = candidate;
            }
            device.displayName ??= device.name;
            device.deviceId = ++nextDeviceId;
            device.added = true;
            deviceList.Add(device);
            device.MakeCurrent();
            bindingVersion++;
            EnsureRunning();
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (device == null || !device.added)
            {
                return;
            }
            device.added = false;
            deviceList.Remove(device);
            pendingWrites.RemoveAll(write => write.control.device == device);
            foreach (InputControl control in device.Descendants())
            {
                if (control is AxisControl axis)
                {
                    axis.current = 0f;
                }
                if (control is ButtonControl button)
                {
                    button.pressedState = false;
                }
            }
            device.OnRemoved();
            bindingVersion++;
            InputUser.OnDeviceRemoved(device);
            RaiseDeviceChange(device, InputDeviceChange.Removed);
        }

        static void RaiseDeviceChange(InputDevice device, InputDeviceChange change)
        {
            Action<InputDevice, InputDeviceChange> handlers = onDeviceChange;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<InputDevice, InputDeviceChange> handler in handlers.GetInvocationList())
            {
                Guard(() => handler(device, change));
            }
        }

        public static InputControlList<InputControl> FindControls(string path)
        {
            EnsureDefaultDevices();
            return new InputControlList<InputControl>(InputControlPath.Resolve(path, deviceList));
        }

        public static void RegisterBindingComposite(Type type, string name)
        {
            // With no name the type name is used unchanged, unlike Unity, which also drops a
            // trailing "Composite", so a type named AxisComposite registers as AxisComposite here
            // but as Axis in Unity.
            composites[string.IsNullOrEmpty(name) ? type.Name : name] = type;
        }

        public static void RegisterBindingComposite<T>(string name = null)
        {
            RegisterBindingComposite(typeof(T), name);
        }

        internal static Type FindComposite(string name)
        {
            return composites.TryGetValue(name, out Type type) ? type : null;
        }

        internal static IReadOnlyList<InputDevice> AddedDevices
        {
            get
            {
                EnsureDefaultDevices();
                return deviceList;
            }
        }

        internal static void QueueWrite(AxisControl control, float value)
        {
            pendingWrites.Add((control, value));
            EnsureRunning();
        }

        /// <summary>
        /// On first use this stub always registers one Keyboard, one Mouse and one Gamepad, and
        /// does so again after each reset; Unity adds only the devices the platform reports or that
        /// code adds.
        /// </summary>
        internal static void EnsureDefaultDevices()
        {
            if (defaultsCreated)
            {
                return;
            }
            defaultsCreated = true;
            Register(new Keyboard());
            Register(new Mouse());
            Register(new Gamepad());
        }

        internal static void EnsureRunning()
        {
            if (scheduled)
            {
                return;
            }
            scheduled = true;
            int scheduledGeneration = ++generation;
            EngineLoop.Schedule(LoopStage.EarlyUpdate, () => scheduledGeneration == generation && Step());
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        static bool Step()
        {
            updateCount++;
            (AxisControl control, float value)[] writes = pendingWrites.ToArray();
            pendingWrites.Clear();
            HashSet<InputDevice> touched = new HashSet<InputDevice>();
            foreach ((AxisControl control, float value) in writes)
            {
                if (control.device != null && control.device.added)
                {
                    control.current = value;
                    touched.Add(control.device);
                }
            }
            List<ButtonControl> pressed = new List<ButtonControl>();
            foreach (InputDevice device in touched)
            {
                device.MakeCurrent();
                foreach (ButtonControl button in device.Descendants().OfType<ButtonControl>())
                {
                    bool now = button.isPressed;
                    if (now == button.pressedState)
                    {
                        continue;
                    }
                    button.pressedState = now;
                    if (now)
                    {
                        button.pressedUpdate = updateCount;
                        pressed.Add(button);
                    }
                    else
                    {
                        button.releasedUpdate = updateCount;
                    }
                }
            }
            InputActionRebindingExtensions.RebindingOperation[] waitingRebinds = rebinds.ToArray();
            foreach (InputAction action in enabledActions.ToArray())
            {
                if (action.enabled)
                {
                    action.Evaluate();
                }
            }
            foreach (ButtonControl button in pressed.Where(button => !button.synthetic))
            {
                anyButtonPress.Publish(button);
            }
            foreach (InputActionRebindingExtensions.RebindingOperation operation in waitingRebinds)
            {
                foreach (ButtonControl button in pressed)
                {
                    operation.OnControlPressed(button);
                }
            }
            return true;
        }

        static void OnResetting()
        {
            scheduled = false;
            generation++;
            foreach (InputAction action in enabledActions.ToArray())
            {
                action.ResetSilently();
            }
            enabledActions.Clear();
            rebinds.Clear();
            pendingWrites.Clear();
            foreach (InputDevice device in deviceList)
            {
                device.added = false;
            }
            deviceList.Clear();
            Gamepad.ClearAll();
            Keyboard.ClearAll();
            Mouse.ClearAll();
            defaultsCreated = false;
            onDeviceChange = null;
            anyButtonPress.Clear();
            InputUser.ClearAll();
            PlayerInput.ClearAll();
            bindingVersion++;
        }

        sealed class AnyButtonPress : IObservable<InputControl>
        {
            readonly List<IObserver<InputControl>> observers = new List<IObserver<InputControl>>();

            public IDisposable Subscribe(IObserver<InputControl> observer)
            {
                observers.Add(observer);
                return new Subscription(this, observer);
            }

            internal void Publish(InputControl control)
            {
                foreach (IObserver<InputControl> observer in observers.ToArray())
                {
                    if (observers.Contains(observer))
                    {
                        Guard(() => observer.OnNext(control));
                    }
                }
            }

            internal void Clear()
            {
                observers.Clear();
            }

            sealed class Subscription : IDisposable
            {
                AnyButtonPress owner;
                readonly IObserver<InputControl> observer;

                internal Subscription(AnyButtonPress owner, IObserver<InputControl> observer)
                {
                    this.owner = owner;
                    this.observer = observer;
                }

                public void Dispose()
                {
                    owner?.observers.Remove(observer);
                    owner = null;
                }
            }
        }
    }

    public static class InputControlPath
    {
        /// <summary>
        /// indexInPath is ignored in this stub; Unity starts matching at that character offset in
        /// path.
        /// </summary>
        public static InputControl TryFindControl(InputControl control, string path, int indexInPath = 0)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (control is InputDevice device)
            {
                return Resolve(path, new[] { device }).FirstOrDefault();
            }
            return TryFindChild(control, path);
        }

        public static TControl TryFindControl<TControl>(InputControl control, string path, int indexInPath = 0) where TControl : InputControl
        {
            return TryFindControl(control, path, indexInPath) as TControl;
        }

        /// <summary>
        /// A null control gives false here, and a null or empty expected path finds no controls and
        /// so also gives false, whereas Unity throws ArgumentNullException for either.
        /// </summary>
        public static bool Matches(string expected, InputControl control)
        {
            return control?.device != null && Resolve(expected, new[] { control.device }).Contains(control);
        }

        internal static InputControl TryFindChild(InputControl parent, string path)
        {
            return string.IsNullOrEmpty(path) ? null : Walk(parent, path.Trim('/').Split('/'), 0).FirstOrDefault();
        }

        internal static IEnumerable<InputControl> Resolve(string path, IEnumerable<InputDevice> devices)
        {
            if (string.IsNullOrEmpty(path))
            {
                yield break;
            }
            string[] segments = path.TrimStart('/').Split('/');
            foreach (InputDevice device in devices)
            {
                if (!MatchesNode(device, segments[0]))
                {
                    continue;
                }
                foreach (InputControl control in Walk(device, segments, 1))
                {
                    yield return control;
                }
            }
        }

        static IEnumerable<InputControl> Walk(InputControl control, string[] segments, int index)
        {
            if (index == segments.Length)
            {
                yield return control;
                yield break;
            }
            string segment = segments[index];
            IEnumerable<InputControl> candidates = segment.StartsWith("{") ? control.Descendants() : control.childList;
            foreach (InputControl child in candidates.ToArray())
            {
                if (!MatchesNode(child, segment))
                {
                    continue;
                }
                foreach (InputControl found in Walk(child, segments, index + 1))
                {
                    yield return found;
                }
            }
        }

        /// <summary>
        /// A layout segment is matched against the C# type names of the control and its base
        /// classes, with or without a Control suffix, and a plain segment only against the
        /// control's name; Unity matches registered layout names and also control aliases.
        /// </summary>
        static bool MatchesNode(InputControl control, string segment)
        {
            if (segment == "*")
            {
                return true;
            }
            if (segment.StartsWith("<") && segment.EndsWith(">"))
            {
                string layout = segment.Substring(1, segment.Length - 2);
                for (Type type = control.GetType(); type != null && type != typeof(InputControl); type = type.BaseType)
                {
                    if (string.Equals(type.Name, layout, StringComparison.OrdinalIgnoreCase) || string.Equals(type.Name, layout + "Control", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            if (segment.StartsWith("{") && segment.EndsWith("}"))
            {
                string usage = segment.Substring(1, segment.Length - 2);
                return control.usageList.Any(candidate => string.Equals(candidate, usage, StringComparison.OrdinalIgnoreCase));
            }
            return string.Equals(control.name, segment, StringComparison.OrdinalIgnoreCase);
        }
    }
}
