// Working replacement for the Input System's small collections (ReadOnlyArray, InputControlList), InputState.Change and the InputControl attribute.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] array;

        public ReadOnlyArray(TValue[] array)
        {
            this.array = array;
        }

        public int Count
        {
            get
            {
                return array == null ? 0 : array.Length;
            }
        }

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return array[index];
            }
        }

        public TValue[] ToArray()
        {
            return array == null ? Array.Empty<TValue>() : (TValue[])array.Clone();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return ((IEnumerable<TValue>)(array ?? Array.Empty<TValue>())).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static implicit operator ReadOnlyArray<TValue>(TValue[] array)
        {
            return new ReadOnlyArray<TValue>(array);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public struct InputControlList<TControl> : IReadOnlyList<TControl>, IDisposable where TControl : InputControl
    {
        List<TControl> items;

        public InputControlList(IEnumerable<TControl> values)
        {
            items = new List<TControl>(values);
        }

        List<TControl> Items => items ??= new List<TControl>();

        public int Count => items == null ? 0 : items.Count;

        public TControl this[int index] => Items[index];

        public void Add(TControl item)
        {
            Items.Add(item);
        }

        public bool Remove(TControl item)
        {
            return items != null && items.Remove(item);
        }

        public TControl[] ToArray()
        {
            return Items.ToArray();
        }

        public void Dispose()
        {
        }

        public IEnumerator<TControl> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        /// <summary>
        /// Only a Vector2 written to a Vector2Control or a float written to an AxisControl is
        /// accepted, and any other pairing throws. The Input System's InputState.Change writes a
        /// value of any matching type into the control's state in its device's memory.
        /// </summary>
        public static void Change<TValue>(InputControl control, TValue state) where TValue : struct
        {
            switch (control, (object)state)
            {
                case (Vector2Control vector, Vector2 value):
                    vector.StandInSet(value);
                    break;
                case (AxisControl axis, float value):
                    axis.StandInSet(value);
                    break;
                default:
                    throw new ArgumentException("Cannot write a " + typeof(TValue).Name + " to control " + control);
            }
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class InputControlAttribute : Attribute
    {
        public string layout { get; set; }
        public string name { get; set; }
        public string usage { get; set; }
        public string displayName { get; set; }
    }
}
