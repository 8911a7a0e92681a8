// Stand-in-only runner (not an Arbor API): runs one action node with its decorators and services as a behaviour tree would, on the engine loop; connects and reads calculator slots.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Arbor.BehaviourTree;
using UnityEngine.StandIn;

namespace Arbor.StandIn
{
    public sealed class NodeRun
    {
        private readonly ActionBehaviour action;
        private readonly List<Decorator> decorators = new List<Decorator>();
        private readonly List<Service> services = new List<Service>();

        internal NodeRun(ActionBehaviour action, TreeNodeBehaviour[] attached)
        {
            this.action = action;
            foreach (TreeNodeBehaviour node in attached)
            {
                if (node is Decorator decorator)
                {
                    decorators.Add(decorator);
                }
                else if (node is Service service)
                {
                    services.Add(service);
                }
            }
        }

        public bool IsRunning { get; private set; }

        public bool IsFinished { get; private set; }

        public bool Result { get; private set; }

        // Ends a running node without a result, as a parent's abort would: OnEnd runs, Result stays false.
        public void Abort()
        {
            if (IsRunning)
            {
                End(false, false);
            }
        }

        internal void Begin()
        {
            IsRunning = true;
            foreach (Decorator decorator in decorators)
            {
                NodeRunner.Awake(decorator);
                decorator.CallStart();
            }
            foreach (Decorator decorator in decorators)
            {
                if (!decorator.CallConditionCheck())
                {
                    IsRunning = false;
                    IsFinished = true;
                    decorators.ForEach(each => each.CallEnd());
                    return;
                }
            }
            foreach (Service service in services)
            {
                NodeRunner.Awake(service);
                service.CallStart();
            }
            decorators.ForEach(decorator => decorator.isRevaluation = true);
            NodeRunner.Awake(action);
            action.finished = false;
            action.CallStart();
            if (action.finished)
            {
                End(action.result, true);
                return;
            }
            EngineLoop.Schedule(LoopStage.Update, Step);
        }

        private bool Step()
        {
            if (!IsRunning)
            {
                return false;
            }
            if (action == null)
            {
                IsRunning = false;
                return false;
            }
            if (!decorators.TrueForAll(decorator => decorator.CallConditionCheck()))
            {
                End(false, true);
                return false;
            }
            services.ForEach(service => service.CallUpdate());
            action.CallExecute();
            if (action.finished)
            {
                End(action.result, true);
            }
            return IsRunning;
        }

        private void End(bool result, bool finished)
        {
            IsRunning = false;
            IsFinished = finished;
            Result = result;
            decorators.ForEach(decorator => decorator.isRevaluation = false);
            action.CallEnd();
            services.ForEach(service => service.CallEnd());
            decorators.ForEach(decorator => decorator.CallEnd());
        }
    }

    public static class NodeRunner
    {
        private static readonly ConditionalWeakTable<TreeNodeBehaviour, object> awakened = new ConditionalWeakTable<TreeNodeBehaviour, object>();

        // OnAwake once per node (a copy made by Instantiate is a new node); then decorators' OnStart and OnConditionCheck (a false one fails the node), services' OnStart, the node's OnStart, and OnExecute each frame at the Update stage until FinishExecute.
        public static NodeRun Run(ActionBehaviour action, params TreeNodeBehaviour[] attached)
        {
            NodeRun run = new NodeRun(action, attached);
            run.Begin();
            return run;
        }

        // Connects a node's flexible field (by field name) to a calculator's output slot (by field name).
        public static void Connect(NodeBehaviour target, string fieldName, Calculator source, string slotFieldName)
        {
            FlexibleFieldBase field = (FlexibleFieldBase)Find(target, fieldName);
            field.source = (OutputSlotBase)Find(source, slotFieldName);
            field.seenVersion = -1;
        }

        // What a reader of the slot gets: the calculator recalculates first when dirty.
        public static T Read<T>(Calculator calculator, string slotFieldName)
        {
            return ((OutputSlotBase)Find(calculator, slotFieldName)).Read<T>();
        }

        internal static void Awake(TreeNodeBehaviour node)
        {
            node.BindSlots();
            if (!awakened.TryGetValue(node, out _))
            {
                awakened.Add(node, null);
                node.CallAwake();
            }
        }

        private static object Find(NodeBehaviour node, string fieldName)
        {
            node.BindSlots();
            for (Type type = node.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field.GetValue(node);
                }
            }
            throw new MissingFieldException(node.GetType().FullName, fieldName);
        }
    }
}
