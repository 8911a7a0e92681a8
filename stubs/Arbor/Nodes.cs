// Stand-in for Arbor's node behaviours: the virtual callbacks src overrides, FinishExecute and the calculator's dirty check; Arbor.StandIn.NodeRunner calls them as a graph would.
using System;
using System.Collections.Generic;
using System.Reflection;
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
                if (slot is FlexibleFieldBase input && input.source != null)
                {
                    input.source.calculator?.Calculate();
                    inputsChanged |= input.seenVersion != input.source.version;
                    input.seenVersion = input.source.version;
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
        public BehaviourTree behaviourTree => GetComponent<BehaviourTree>();

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnEnd()
        {
        }

        internal void CallAwake() => OnAwake();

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
        // True while the node under the decorator runs and its condition is checked again each frame.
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
