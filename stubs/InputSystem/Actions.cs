// Working replacement for the Input System's actions: bindings resolved against the devices, phases and started/performed/canceled driven by each input update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public struct InputBinding
    {
        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this = default;
            this.path = path;
            this.action = action;
            this.groups = groups;
            this.processors = processors;
            this.interactions = interactions;
            this.name = name;
        }

        public string name { get; set; }
        public Guid id { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string interactions { get; set; }
        public string overrideInteractions { get; set; }
        public string processors { get; set; }
        public string overrideProcessors { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }

        public string effectivePath => overridePath ?? path;

        public string effectiveInteractions => overrideInteractions ?? interactions;

        public string effectiveProcessors => overrideProcessors ?? processors;

        public bool hasOverrides => overridePath != null || overrideProcessors != null || overrideInteractions != null;

        public static InputBinding MaskByGroup(string group)
        {
            return new InputBinding { groups = group };
        }

        internal bool PassesMask(InputBinding? mask)
        {
            if (mask == null || string.IsNullOrEmpty(mask.Value.groups))
            {
                return true;
            }
            string[] own = (groups ?? string.Empty).Split(';');
            return mask.Value.groups.Split(';').Any(group => own.Contains(group, StringComparer.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(action) ? string.Empty : action + ":") + effectivePath + (string.IsNullOrEmpty(groups) ? string.Empty : "[" + groups + "]");
        }
    }

    public struct InputControlScheme
    {
        /// <summary>
        /// No device requirements are kept in this stub, unlike the Input System, whose constructor
        /// takes a list of required devices as its second parameter and the binding group as its
        /// third.
        /// </summary>
        public InputControlScheme(string name, string bindingGroup = null)
        {
            this.name = name;
            this.bindingGroup = string.IsNullOrEmpty(bindingGroup) ? name : bindingGroup;
        }

        public string name { get; }

        public string bindingGroup { get; }
    }

    public sealed class InputAction
    {
        internal InputActionMap map;
        internal readonly List<InputBinding> bindingList = new List<InputBinding>();
        InputActionPhase currentPhase;
        object currentValue;
        InputControl currentControl;
        bool actuated;
        int pressedUpdate = -1;
        int releasedUpdate = -1;
        int performedUpdate = -1;
        int resolvedVersion = -1;
        List<Bound> resolved;

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            this.expectedControlType = expectedControlType;
            id = Guid.NewGuid();
            if (!string.IsNullOrEmpty(binding))
            {
                bindingList.Add(new InputBinding(binding, name, null, processors, interactions));
            }
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public string name { get; internal set; }
        public InputActionType type { get; internal set; }
        public string expectedControlType { get; set; }
        public Guid id { get; internal set; }

        public InputActionMap actionMap => map;

        public ReadOnlyArray<InputBinding> bindings => bindingList.ToArray();

        public ReadOnlyArray<InputControl> controls => Resolve().SelectMany(bound => bound.Controls).Distinct().ToArray();

        public InputControl activeControl => currentPhase == InputActionPhase.Started || currentPhase == InputActionPhase.Performed ? currentControl : null;

        public bool enabled => currentPhase != InputActionPhase.Disabled;

        public InputActionPhase phase => currentPhase;

        public bool triggered => WasPerformedThisFrame();

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            currentPhase = InputActionPhase.Waiting;
            // A pass-through starts from the value held now, so only a later change performs it.
            currentValue = type == InputActionType.PassThrough ? Compute().value : null;
            currentControl = null;
            // A button already held when the action is enabled does not trigger it; values are checked on the next update.
            actuated = type != InputActionType.Value && Compute().magnitude >= ButtonControl.DefaultPressPoint;
            InputSystem.enabledActions.Add(this);
            InputSystem.EnsureRunning();
        }

        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            if (currentPhase == InputActionPhase.Started || currentPhase == InputActionPhase.Performed)
            {
                Fire(InputActionPhase.Canceled);
            }
            ResetSilently();
        }

        internal void ResetSilently()
        {
            InputSystem.enabledActions.Remove(this);
            currentPhase = InputActionPhase.Disabled;
            currentValue = null;
            currentControl = null;
            actuated = false;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return InputValues.Convert<TValue>(enabled ? currentValue : null, this, currentControl);
        }

        public object ReadValueAsObject()
        {
            return enabled ? currentValue : null;
        }

        public bool IsPressed()
        {
            return enabled && actuated;
        }

        public bool IsInProgress()
        {
            return currentPhase == InputActionPhase.Started || currentPhase == InputActionPhase.Performed;
        }

        public bool WasPressedThisFrame()
        {
            return enabled && pressedUpdate == InputSystem.updateCount;
        }

        public bool WasReleasedThisFrame()
        {
            return enabled && releasedUpdate == InputSystem.updateCount;
        }

        public bool WasPerformedThisFrame()
        {
            return enabled && performedUpdate == InputSystem.updateCount;
        }

        public override string ToString()
        {
            return (map != null ? map.name + "/" : string.Empty) + name;
        }

        internal InputBinding[] AllowedDevicesAndMask(out InputDevice[] devices, out InputBinding? mask, out InputBinding? secondMask)
        {
            devices = map?.deviceOverride ?? map?.asset?.deviceOverride ?? InputSystem.AddedDevices.ToArray();
            mask = map?.bindingMask;
            secondMask = map?.asset?.bindingMask;
            return bindingList.ToArray();
        }

        List<Bound> Resolve()
        {
            if (resolved != null && resolvedVersion == InputSystem.bindingVersion)
            {
                return resolved;
            }
            InputBinding[] all = AllowedDevicesAndMask(out InputDevice[] devices, out InputBinding? mask, out InputBinding? secondMask);
            resolved = new List<Bound>();
            for (int index = 0; index < all.Length; index++)
            {
                InputBinding binding = all[index];
                if (binding.isPartOfComposite)
                {
                    continue;
                }
                if (!binding.isComposite)
                {
                    if (binding.PassesMask(mask) && binding.PassesMask(secondMask))
                    {
                        InputControl[] found = InputControlPath.Resolve(binding.effectivePath, devices).ToArray();
                        if (found.Length > 0)
                        {
                            resolved.Add(new Bound(index, found));
                        }
                    }
                    continue;
                }
                List<(string part, InputControl[] controls)> parts = new List<(string, InputControl[])>();
                for (int partIndex = index + 1; partIndex < all.Length && all[partIndex].isPartOfComposite; partIndex++)
                {
                    InputBinding part = all[partIndex];
                    if (part.PassesMask(mask) && part.PassesMask(secondMask))
                    {
                        parts.Add((part.name ?? string.Empty, InputControlPath.Resolve(part.effectivePath, devices).ToArray()));
                    }
                }
                if (parts.Any(part => part.controls.Length > 0))
                {
                    Bound composite = Bound.Composite(index, binding.effectivePath ?? string.Empty, parts);
                    if (composite != null)
                    {
                        resolved.Add(composite);
                    }
                }
            }
            resolvedVersion = InputSystem.bindingVersion;
            return resolved;
        }

        (object value, float magnitude, InputControl control) Compute()
        {
            (object value, float magnitude, InputControl control) best = (null, -1f, null);
            foreach (Bound bound in Resolve())
            {
                (object value, float magnitude, InputControl control) candidate = bound.Read();
                if (candidate.magnitude > best.magnitude)
                {
                    best = candidate;
                }
            }
            return best.magnitude < 0f ? (null, 0f, null) : best;
        }

        /// <summary>
        /// Binding interactions and processors are never applied in this stub: a press goes
        /// straight to started and performed, and values are read raw. The Input System instead
        /// runs interactions such as Hold or Tap before performing, and applies processors such as
        /// invert or normalize to values.
        /// </summary>
        internal void Evaluate()
        {
            (object value, float magnitude, InputControl control) = Compute();
            bool nowActuated = magnitude >= ButtonControl.DefaultPressPoint;
            bool pressedNow = nowActuated && !actuated;
            if (pressedNow)
            {
                pressedUpdate = InputSystem.updateCount;
            }
            else if (!nowActuated && actuated)
            {
                releasedUpdate = InputSystem.updateCount;
            }
            actuated = nowActuated;
            bool changed = !Equals(value, currentValue);
            currentValue = value;
            if (magnitude > 0f)
            {
                currentControl = control;
            }
            bool inProgress = IsInProgress();
            switch (type)
            {
                case InputActionType.Button:
                    if (pressedNow && currentPhase == InputActionPhase.Waiting)
                    {
                        Fire(InputActionPhase.Started);
                        Fire(InputActionPhase.Performed);
                    }
                    else if (!nowActuated && inProgress)
                    {
                        Fire(InputActionPhase.Canceled);
                    }
                    break;
                case InputActionType.Value:
                    if (magnitude > 0f && currentPhase == InputActionPhase.Waiting)
                    {
                        Fire(InputActionPhase.Started);
                        Fire(InputActionPhase.Performed);
                    }
                    else if (magnitude > 0f && changed)
                    {
                        Fire(InputActionPhase.Performed);
                    }
                    else if (magnitude <= 0f && inProgress)
                    {
                        Fire(InputActionPhase.Canceled);
                    }
                    break;
                default:
                    // In this stub a pass-through performs only when the value of the strongest
                    // binding changes to a non-null value. The Input System performs a
                    // pass-through on every change of any bound control, without picking the
                    // strongest one.
                    if (changed && currentValue != null)
                    {
                        Fire(InputActionPhase.Performed);
                    }
                    break;
            }
        }

        void Fire(InputActionPhase firedPhase)
        {
            if (!enabled)
            {
                return;
            }
            currentPhase = firedPhase;
            if (firedPhase == InputActionPhase.Performed)
            {
                performedUpdate = InputSystem.updateCount;
            }
            CallbackContext context = new CallbackContext(this, firedPhase, currentValue, currentControl);
            Action<CallbackContext> handlers = firedPhase == InputActionPhase.Started ? started : firedPhase == InputActionPhase.Performed ? performed : canceled;
            Invoke(handlers, context);
            Invoke(map?.TriggeredHandlers, context);
            if (firedPhase == InputActionPhase.Canceled && enabled)
            {
                currentPhase = InputActionPhase.Waiting;
            }
        }

        static void Invoke(Action<CallbackContext> handlers, CallbackContext context)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
            {
                InputSystem.Guard(() => handler(context));
            }
        }

        public struct CallbackContext
        {
            readonly object value;

            internal CallbackContext(InputAction action, InputActionPhase phase, object value, InputControl control)
            {
                this.action = action;
                this.phase = phase;
                this.value = value;
                this.control = control;
                time = Time.realtimeSinceStartup;
            }

            public InputAction action { get; }
            public InputControl control { get; }
            public InputActionPhase phase { get; }
            public double time { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return InputValues.Convert<TValue>(value, action, control);
            }

            public bool ReadValueAsButton()
            {
                return InputValues.Magnitude(value) >= ButtonControl.DefaultPressPoint;
            }

            public override string ToString()
            {
                return "{ action=" + action + " phase=" + phase + " value=" + value + " }";
            }
        }

        // One binding resolved to controls: a plain binding, or a composite with its parts.
        sealed class Bound
        {
            readonly int index;
            readonly InputControl[] controls;
            readonly string kind;
            readonly List<(string part, InputControl[] controls)> parts;
            readonly InputBindingComposite composite;
            readonly Dictionary<int, InputControl[]> numberedParts;

            internal Bound(int index, InputControl[] controls)
            {
                this.index = index;
                this.controls = controls;
            }

            Bound(int index, string kind, List<(string, InputControl[])> parts, InputBindingComposite composite, Dictionary<int, InputControl[]> numberedParts)
            {
                this.index = index;
                this.kind = kind;
                this.parts = parts;
                this.composite = composite;
                this.numberedParts = numberedParts;
                controls = parts.SelectMany(part => part.Item2).ToArray();
            }

            internal IEnumerable<InputControl> Controls => controls;

            internal static Bound Composite(int index, string path, List<(string part, InputControl[] controls)> parts)
            {
                int parameters = path.IndexOf('(');
                string name = (parameters < 0 ? path : path.Substring(0, parameters)).Trim();
                string kind = name.ToLowerInvariant();
                switch (kind)
                {
                    case "2dvector":
                    case "dpad":
                        // Only mode=2 gives an analog vector in this stub, and every other mode
                        // normalizes the digital vector. In the Input System, mode 1 (Digital)
                        // leaves the vector unnormalized, so left plus up gives (-1, 1) there but
                        // about (-0.71, 0.71) here.
                        kind = path.Replace(" ", string.Empty).Contains("mode=2") ? "analog" : "digital";
                        return new Bound(index, kind, parts, null, null);
                    case "1daxis":
                    case "axis":
                    case "onemodifier":
                    case "buttonwithonemodifier":
                        return new Bound(index, kind, parts, null, null);
                }
                Type type = InputSystem.FindComposite(name);
                if (type == null)
                {
                    Debug.LogError("No binding composite named '" + name + "' is registered");
                    return null;
                }
                InputBindingComposite instance = (InputBindingComposite)Activator.CreateInstance(type);
                Dictionary<int, InputControl[]> numbered = new Dictionary<int, InputControl[]>();
                int number = 0;
                // Parameters written in the path's parentheses are not set on the composite in
                // this stub, and every public int field becomes a part, numbered in reflection
                // order. The Input System sets parameter fields from the path and treats only
                // fields marked with an InputControl attribute as parts.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(field => field.FieldType == typeof(int)))
                {
                    number++;
                    field.SetValue(instance, number);
                    numbered[number] = parts.Where(part => string.Equals(part.part, field.Name, StringComparison.OrdinalIgnoreCase)).SelectMany(part => part.controls).ToArray();
                }
                return new Bound(index, "custom", parts, instance, numbered);
            }

            static (object value, float magnitude, InputControl control) Best(IEnumerable<InputControl> candidates)
            {
                (object value, float magnitude, InputControl control) best = (null, -1f, null);
                foreach (InputControl control in candidates)
                {
                    float magnitude = control.EvaluateMagnitude();
                    if (magnitude > best.magnitude)
                    {
                        best = (control.ReadValueAsObject(), magnitude, control);
                    }
                }
                return best;
            }

            float Part(string name, bool digital)
            {
                (object value, float magnitude, InputControl control) best = Best(parts.Where(part => part.part.Equals(name, StringComparison.OrdinalIgnoreCase)).SelectMany(part => part.controls));
                float magnitude = Math.Max(0f, best.magnitude);
                return digital ? (magnitude >= ButtonControl.DefaultPressPoint ? 1f : 0f) : magnitude;
            }

            internal (object value, float magnitude, InputControl control) Read()
            {
                (object value, float magnitude, InputControl control) strongest = Best(controls);
                switch (kind)
                {
                    case null:
                        return strongest;
                    case "digital":
                    case "analog":
                        bool digital = kind == "digital";
                        Vector2 vector = new Vector2(Part("right", digital) - Part("left", digital), Part("up", digital) - Part("down", digital));
                        if (digital && vector != Vector2.zero)
                        {
                            vector = vector.normalized;
                        }
                        return (vector, vector.magnitude, strongest.control);
                    case "1daxis":
                    case "axis":
                        // The minValue, maxValue and whichSideWins parameters are ignored in this
                        // stub, and when both sides are held it returns their difference: positive
                        // 0.8 and negative 0.3 give 0.5. The Input System by default returns the
                        // midpoint 0 whenever both sides are actuated.
                        float axis = Part("positive", false) - Part("negative", false);
                        return (axis, Math.Abs(axis), strongest.control);
                    case "onemodifier":
                    case "buttonwithonemodifier":
                        (object value, float magnitude, InputControl control) target = Best(parts.Where(part => part.part.Equals("binding", StringComparison.OrdinalIgnoreCase) || part.part.Equals("button", StringComparison.OrdinalIgnoreCase)).SelectMany(part => part.controls));
                        bool modified = Part("modifier", true) > 0f;
                        object zero = target.value is Vector2 ? (object)Vector2.zero : 0f;
                        return modified && target.control != null ? (target.value, target.magnitude, target.control) : (zero, 0f, strongest.control);
                    default:
                        InputBindingCompositeContext context = new InputBindingCompositeContext(numberedParts);
                        object value = composite.ReadValueAsObject(ref context);
                        float magnitude = composite.EvaluateMagnitude(ref context);
                        return (value, magnitude < 0f ? InputValues.Magnitude(value) : magnitude, strongest.control);
                }
            }
        }
    }

    static class InputValues
    {
        internal static float Magnitude(object value)
        {
            return value switch
            {
                float number => Math.Abs(number),
                Vector2 vector => vector.magnitude,
                bool flag => flag ? 1f : 0f,
                _ => 0f
            };
        }

        internal static TValue Convert<TValue>(object value, InputAction action, InputControl control) where TValue : struct
        {
            switch (value)
            {
                case null:
                    return default;
                case TValue typed:
                    return typed;
                // This stub converts a float value to double or int, where the Input System throws
                // InvalidOperationException whenever TValue differs from the control's value type.
                case float number when typeof(TValue) == typeof(double):
                    return (TValue)(object)(double)number;
                case float number when typeof(TValue) == typeof(int):
                    return (TValue)(object)(int)number;
            }
            throw new InvalidOperationException("Cannot read value of type '" + typeof(TValue).Name + "' from control '" + control?.path + "' bound to action '" + action + "' (value is of type '" + value.GetType().Name + "')");
        }
    }

    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        internal InputActionAsset owner;
        internal readonly List<InputAction> actionList = new List<InputAction>();
        internal InputDevice[] deviceOverride;
        InputBinding? mask;

        public InputActionMap(string name = null)
        {
            this.name = name;
            id = Guid.NewGuid();
        }

        public event Action<InputAction.CallbackContext> actionTriggered;

        internal Action<InputAction.CallbackContext> TriggeredHandlers => actionTriggered;

        public string name { get; internal set; }

        public Guid id { get; internal set; }

        public InputActionAsset asset => owner;

        public ReadOnlyArray<InputAction> actions => actionList.ToArray();

        public ReadOnlyArray<InputBinding> bindings => actionList.SelectMany(action => action.bindingList).ToArray();

        public bool enabled => actionList.Any(action => action.enabled);

        public ReadOnlyArray<InputDevice>? devices
        {
            get
            {
                return deviceOverride;
            }
            set
            {
                deviceOverride = value?.ToArray();
                InputSystem.bindingVersion++;
            }
        }

        public InputBinding? bindingMask
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
                InputSystem.bindingVersion++;
            }
        }

        public InputAction this[string actionNameOrId]
        {
            get
            {
                return FindAction(actionNameOrId) ?? throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "' in map '" + name + "'");
            }
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = actionList.FirstOrDefault(action => string.Equals(action.name, actionNameOrId, StringComparison.OrdinalIgnoreCase) || action.id.ToString() == actionNameOrId?.Trim('{', '}'));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'", nameof(actionNameOrId));
            }
            return found;
        }

        public void Enable()
        {
            foreach (InputAction action in actionList)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in actionList)
            {
                action.Disable();
            }
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return actionList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return (owner != null ? owner.name + ":" : string.Empty) + name;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [SerializeField] InputActionAsset m_Asset;
        [SerializeField] string m_ActionId;
        InputAction cached;

        public InputActionAsset asset => m_Asset;

        public InputAction action => cached ??= m_Asset != null ? m_Asset.FindAction(m_ActionId) : null;

        public void Set(InputAction action)
        {
            cached = action;
            // This stub accepts an action that has no map or asset, leaving m_Asset null so that
            // the action is reachable only through the cache. The Input System throws
            // InvalidOperationException for an action that is not part of an asset.
            m_Asset = action?.actionMap?.asset;
            m_ActionId = action?.id.ToString();
            name = action?.ToString();
        }

        public static InputActionReference Create(InputAction action)
        {
            InputActionReference reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public InputAction ToInputAction()
        {
            return action;
        }

        public static implicit operator InputAction(InputActionReference reference)
        {
            return reference?.action;
        }
    }

    [Serializable]
    public struct InputActionProperty
    {
        [SerializeField] bool m_UseReference;
        [SerializeField] InputAction m_Action;
        [SerializeField] InputActionReference m_Reference;

        public InputActionProperty(InputAction action)
        {
            m_UseReference = false;
            m_Action = action;
            m_Reference = null;
        }

        public InputActionProperty(InputActionReference reference)
        {
            m_UseReference = true;
            m_Action = null;
            m_Reference = reference;
        }

        public InputAction action => m_UseReference ? (m_Reference != null ? m_Reference.action : null) : m_Action;

        public InputActionReference reference => m_UseReference ? m_Reference : null;
    }
}
