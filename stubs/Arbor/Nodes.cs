// Working replacement for Arbor's node behaviours: the virtual callbacks src overrides (called by their BehaviourTree), OnAwake once per behaviour, FinishExecute and the calculator's dirty check.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Arbor
{
    internal interface INodeSlot
    {
        void Bind(NodeBehaviour owner, FieldInfo field);
    }

    public class NodeBehaviour : MonoBehaviour
    {
        protected virtual void OnPreDestroy()
        {
        }

        private void OnDestroy()
        {
            OnPreDestroy();
        }

        // Gives each flexible field and slot its owner; a missing one is created, as Unity's deserialiser would.
        internal List<INodeSlot> BindSlots()
        {
            List<INodeSlot> slots = new List<INodeSlot>();
            for (Type type = GetType(); type != typeof(NodeBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(INodeSlot).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract)
                    {
                        continue;
                    }
                    INodeSlot slot = (INodeSlot)field.GetValue(this);
                    if (slot == null)
                    {
                        slot = (INodeSlot)Activator.CreateInstance(field.FieldType);
                        field.SetValue(this, slot);
                    }
                    slot.Bind(this, field);
                    slots.Add(slot);
                }
            }
            return slots;
        }
    }

    public class Calculator : NodeBehaviour
    {
        private bool calculated;

        public virtual void OnCalculate()
        {
        }

        public virtual bool OnCheckDirty()
        {
            return false;
        }

        // Calculates when never calculated, when OnCheckDirty says so, or when a connected input's calculator gave a new value.
        internal void Calculate()
        {
            bool inputsChanged = false;
            foreach (INodeSlot slot in BindSlots())
            {
                OutputSlotBase source = (slot as FlexibleFieldBase)?.source;
                if (source != null)
                {
                    FlexibleFieldBase input = (FlexibleFieldBase)slot;
                    source.calculator?.Calculate();
                    inputsChanged |= input.seenVersion != source.version;
                    input.seenVersion = source.version;
                }
            }
            if (calculated && !inputsChanged && !OnCheckDirty())
            {
                return;
            }
            calculated = true;
            OnCalculate();
        }
    }
}

namespace Arbor.BehaviourTree
{
    public class TreeNodeBehaviour : NodeBehaviour
    {
        // Kept outside the component, so a copy made by Instantiate is a new behaviour that wakes again.
        private static readonly ConditionalWeakTable<TreeNodeBehaviour, object> awakened = new ConditionalWeakTable<TreeNodeBehaviour, object>();

        public BehaviourTree behaviourTree => GetComponent<BehaviourTree>();

        // Binds the slots and, the first time, calls OnAwake.
        internal void Wake()
        {
            BindSlots();
            if (!awakened.TryGetValue(this, out _))
            {
                awakened.Add(this, null);
                OnAwake();
            }
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnEnd()
        {
        }

        internal void CallStart() => OnStart();

        internal void CallEnd() => OnEnd();
    }

    public class ActionBehaviour : TreeNodeBehaviour
    {
        internal bool finished;
        internal bool result;

        protected virtual void OnExecute()
        {
        }

        protected void FinishExecute(bool result)
        {
            finished = true;
            this.result = result;
        }

        internal void CallExecute() => OnExecute();
    }

    public class Decorator : TreeNodeBehaviour
    {
        // Set in the tree: the condition is checked again each frame while the node under the decorator runs.
        [SerializeField] internal bool revaluation;

        // True while the node runs and the condition is so checked again.
        public bool isRevaluation { get; internal set; }

        protected virtual bool OnConditionCheck()
        {
            return true;
        }

        internal bool CallConditionCheck() => OnConditionCheck();
    }

    public class Service : TreeNodeBehaviour
    {
        protected virtual void OnUpdate()
        {
        }

        internal void CallUpdate() => OnUpdate();
    }
}
