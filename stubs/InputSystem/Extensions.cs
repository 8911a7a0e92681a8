// Working replacement for the Input System's binding overrides, binding edits and composites; interactive rebinding completes when the host or a test presses a control.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputBindingComposite
    {
        public abstract Type valueType { get; }

        public abstract object ReadValueAsObject(ref InputBindingCompositeContext context);

        public virtual float EvaluateMagnitude(ref InputBindingCompositeContext context)
        {
            return -1f;
        }
    }

    public abstract class InputBindingComposite<TValue> : InputBindingComposite where TValue : struct
    {
        public override Type valueType => typeof(TValue);

        public abstract TValue ReadValue(ref InputBindingCompositeContext context);

        public override object ReadValueAsObject(ref InputBindingCompositeContext context)
        {
            return ReadValue(ref context);
        }
    }

    public struct InputBindingCompositeContext
    {
        readonly Dictionary<int, InputControl[]> parts;

        internal InputBindingCompositeContext(Dictionary<int, InputControl[]> parts)
        {
            this.parts = parts;
        }

        InputControl[] Part(int partNumber)
        {
            return parts != null && parts.TryGetValue(partNumber, out InputControl[] controls) ? controls : Array.Empty<InputControl>();
        }

        public TValue ReadValue<TValue>(int partNumber) where TValue : struct
        {
            InputControl strongest = Part(partNumber).OrderByDescending(control => control.EvaluateMagnitude()).FirstOrDefault();
            return strongest == null ? default : InputValues.Convert<TValue>(strongest.ReadValueAsObject(), null, strongest);
        }

        public bool ReadValueAsButton(int partNumber)
        {
            // Each control's magnitude is compared against the fixed 0.5, so a pressPoint set on a
            // ButtonControl part is ignored, unlike the Input System, which uses each button's own
            // press threshold.
            return Part(partNumber).Any(control => control.EvaluateMagnitude() >= ButtonControl.DefaultPressPoint);
        }
    }

    public static class InputActionSetupExtensions
    {
        public static BindingSyntax ChangeBinding(this InputAction action, int index)
        {
            if (index < 0 || index >= action.bindingList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Binding index " + index + " is out of range for action '" + action + "'");
            }
            return new BindingSyntax(action, index);
        }

        public struct BindingSyntax
        {
            readonly InputAction action;
            readonly int index;

            internal BindingSyntax(InputAction action, int index)
            {
                this.action = action;
                this.index = index;
            }

            public bool valid => action != null && index >= 0 && index < action.bindingList.Count;

            public InputBinding binding => action.bindingList[index];

            public BindingSyntax To(InputBinding binding)
            {
                if (string.IsNullOrEmpty(binding.action))
                {
                    binding.action = action.name;
                }
                action.bindingList[index] = binding;
                InputSystem.bindingVersion++;
                return this;
            }
        }
    }

    public static class InputActionRebindingExtensions
    {
        public static int GetBindingIndex(this InputAction action, string group = null, string path = null)
        {
            for (int index = 0; index < action.bindingList.Count; index++)
            {
                InputBinding binding = action.bindingList[index];
                if ((group == null || binding.PassesMask(InputBinding.MaskByGroup(group))) && (path == null || string.Equals(binding.path, path, StringComparison.OrdinalIgnoreCase)))
                {
                    return index;
                }
            }
            return -1;
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            InputBinding binding = action.bindingList[bindingIndex];
            binding.overridePath = path;
            action.ChangeBinding(bindingIndex).To(binding);
        }

        public static void RemoveBindingOverride(this InputAction action, int bindingIndex)
        {
            InputBinding binding = action.bindingList[bindingIndex];
            binding.overridePath = null;
            binding.overrideInteractions = null;
            binding.overrideProcessors = null;
            action.ChangeBinding(bindingIndex).To(binding);
        }

        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int index = 0; index < action.bindingList.Count; index++)
            {
                action.RemoveBindingOverride(index);
            }
        }

        public static void RemoveAllBindingOverrides(this InputActionAsset asset)
        {
            foreach (InputAction action in asset)
            {
                action.RemoveAllBindingOverrides();
            }
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation().WithAction(action).WithTargetBinding(bindingIndex);
        }

        public sealed class RebindingOperation : IDisposable
        {
            readonly List<string> excludedPaths = new List<string>();
            readonly List<string> cancelPaths = new List<string>();
            InputControlList<InputControl> candidateList;
            Action<RebindingOperation> onPotentialMatch;
            Action<RebindingOperation> onComplete;
            Action<RebindingOperation> onCancel;
            int targetBinding = -1;

            public InputAction action { get; private set; }

            public InputControlList<InputControl> candidates => candidateList;

            public InputControl selectedControl { get; private set; }

            public bool started { get; private set; }

            public bool completed { get; private set; }

            public bool canceled { get; private set; }

            public RebindingOperation WithAction(InputAction action)
            {
                this.action = action;
                return this;
            }

            public RebindingOperation WithTargetBinding(int bindingIndex)
            {
                targetBinding = bindingIndex;
                return this;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                excludedPaths.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string binding)
            {
                cancelPaths.Add(binding);
                return this;
            }

            public RebindingOperation WithBindingGroup(string group)
            {
                // The group is ignored here, so candidates are not filtered by binding group as
                // they are in the Input System.
                return this;
            }

            public RebindingOperation WithExpectedControlType(string layoutName)
            {
                // The layout name is ignored here, so any pressed control can be picked, unlike
                // the Input System, which keeps only controls of the expected type.
                return this;
            }

            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                // The seconds are ignored here: the first match completes at once instead of
                // waiting for a better candidate as in the Input System.
                return this;
            }

            public RebindingOperation OnPotentialMatch(Action<RebindingOperation> callback)
            {
                onPotentialMatch = callback;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                onCancel = callback;
                return this;
            }

            public void RemoveCandidate(InputControl control)
            {
                candidateList.Remove(control);
            }

            public RebindingOperation Start()
            {
                if (action == null)
                {
                    throw new InvalidOperationException("Must set an action to rebind");
                }
                if (action.enabled)
                {
                    throw new InvalidOperationException("Cannot rebind action '" + action + "' while it is enabled");
                }
                started = true;
                completed = false;
                canceled = false;
                if (!InputSystem.rebinds.Contains(this))
                {
                    InputSystem.rebinds.Add(this);
                }
                InputSystem.EnsureRunning();
                return this;
            }

            public void Cancel()
            {
                if (!started || completed || canceled)
                {
                    return;
                }
                canceled = true;
                InputSystem.rebinds.Remove(this);
                onCancel?.Invoke(this);
            }

            public void Dispose()
            {
                InputSystem.rebinds.Remove(this);
            }

            internal void OnControlPressed(InputControl control)
            {
                if (!InputSystem.rebinds.Contains(this))
                {
                    return;
                }
                if (cancelPaths.Any(path => InputControlPath.Matches(path, control)))
                {
                    Cancel();
                    return;
                }
                if (excludedPaths.Any(path => InputControlPath.Matches(path, control)))
                {
                    return;
                }
                // Each press replaces the candidates with that one control alone, rather than
                // building the scored list of several candidates that the Input System keeps.
                candidateList = new InputControlList<InputControl>(new[] { control });
                if (onPotentialMatch != null)
                {
                    // With a potential-match callback the operation waits for the callback to call Complete or Cancel.
                    InputSystem.Guard(() => onPotentialMatch(this));
                    return;
                }
                Complete();
            }

            public void Complete()
            {
                if (!InputSystem.rebinds.Contains(this) || candidateList.Count == 0)
                {
                    return;
                }
                selectedControl = candidateList[0];
                int index = targetBinding >= 0 ? targetBinding : 0;
                if (index < action.bindingList.Count)
                {
                    string relative = selectedControl.path.Substring(selectedControl.device.name.Length + 1);
                    action.ApplyBindingOverride(index, "<" + selectedControl.device.layout + ">" + relative);
                }
                completed = true;
                InputSystem.rebinds.Remove(this);
                InputSystem.Guard(() => onComplete?.Invoke(this));
            }
        }
    }
}
