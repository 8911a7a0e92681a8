// Stand-in for Arbor's output slots and calculator condition list: a slot holds the value its calculator set; a reader recalculates first when the calculator is dirty.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Arbor
{
    [Serializable]
    public abstract class OutputSlotBase : INodeSlot
    {
        internal Calculator calculator;
        internal object boxedValue;
        internal int version;
        private Type slotType;

        public Type dataType => slotType ?? DefaultType;

        internal abstract Type DefaultType { get; }

        internal T Read<T>()
        {
            calculator?.Calculate();
            return boxedValue is T typed ? typed : default;
        }

        protected void Store(object value)
        {
            boxedValue = value;
            version++;
        }

        void INodeSlot.Bind(NodeBehaviour owner, FieldInfo field)
        {
            calculator = owner as Calculator;
            slotType = field.GetCustomAttribute<SlotTypeAttribute>()?.connectableType;
        }
    }

    [Serializable]
    public class OutputSlot<T> : OutputSlotBase
    {
        internal override Type DefaultType => typeof(T);

        public void SetValue(T value) => Store(value);
    }

    [Serializable]
    public class OutputSlotBool : OutputSlot<bool>
    {
    }

    [Serializable]
    public class OutputSlotInt : OutputSlot<int>
    {
    }

    [Serializable]
    public class OutputSlotFloat : OutputSlot<float>
    {
    }

    [Serializable]
    public class OutputSlotVector3 : OutputSlot<Vector3>
    {
    }

    [Serializable]
    public class OutputSlotQuaternion : OutputSlot<Quaternion>
    {
    }

    [Serializable]
    public class OutputSlotTransform : OutputSlot<Transform>
    {
    }

    [Serializable]
    public class OutputSlotGameObject : OutputSlot<GameObject>
    {
    }

    [Serializable]
    public class OutputSlotComponent : OutputSlot<Component>
    {
    }

    [Serializable]
    public class OutputSlotUnityObject : OutputSlot<UnityEngine.Object>
    {
    }

    [Serializable]
    public class CalculatorConditionList
    {
        private readonly List<Func<bool>> conditions = new List<Func<bool>>();

        // Stand-in only: the graph's comparisons are not rebuilt, so a test adds each condition.
        public void Add(Func<bool> condition) => conditions.Add(condition);

        public bool CheckCondition()
        {
            foreach (Func<bool> condition in conditions)
            {
                if (!condition())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
