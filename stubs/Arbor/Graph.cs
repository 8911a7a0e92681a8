// Working replacement for Arbor's graphs: a BehaviourTree holds its nodes as its prefab does (a root node; sequencer and selector composites; action nodes with their ActionBehaviour; each node's decorators and services) and runs them each frame from its Update while playing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Arbor
{
    public enum PlayState
    {
        Stopping,
        Playing
    }

    public class NodeGraph : MonoBehaviour
    {
        [SerializeField] private ParameterContainerInternal parameterContainerReference;
        private Arbor.PlayState state;

        public bool playOnStart = true;

        public Arbor.PlayState playState => state;

        // Found on the graph's object when no container was assigned.
        public ParameterContainerInternal parameterContainer
        {
            get => parameterContainerReference != null ? parameterContainerReference : GetComponent<ParameterContainerInternal>();
            set => parameterContainerReference = value;
        }

        // A playing graph goes on; a stopped one starts anew from its root on its next Update.
        public void Play()
        {
            if (state == Arbor.PlayState.Playing)
            {
                return;
            }
            state = Arbor.PlayState.Playing;
            OnGraphPlay();
        }

        // Leaves Playing first, then ends what runs.
        public void Stop()
        {
            if (state != Arbor.PlayState.Playing)
            {
                return;
            }
            state = Arbor.PlayState.Stopping;
            OnGraphStop();
        }

        internal virtual void OnGraphPlay()
        {
        }

        internal virtual void OnGraphStop()
        {
        }

        // The graph ended by itself (its root finished).
        internal void Finish()
        {
            state = Arbor.PlayState.Stopping;
        }

        private void Awake()
        {
            // A copy made by Instantiate starts stopped, whatever its original was doing.
            state = Arbor.PlayState.Stopping;
            OnGraphAwake();
        }

        internal virtual void OnGraphAwake()
        {
        }

        private void Start()
        {
            if (playOnStart)
            {
                Play();
            }
        }

        // src writes NodeGraph.PlayState.Stop for the stopped state.
        public static class PlayState
        {
            public const Arbor.PlayState Stop = Arbor.PlayState.Stopping;
        }
    }
}

namespace Arbor.BehaviourTree
{
    // A node of a tree: the decorators checked before it runs and the services that run with it.
    [Serializable]
    public abstract class TreeNode
    {
        public List<Decorator> decorators = new List<Decorator>();
        public List<Service> services = new List<Service>();
    }

    [Serializable]
    public class ActionNode : TreeNode
    {
        public ActionBehaviour behaviour;
    }

    public enum CompositeType
    {
        Sequencer,
        Selector
    }

    // A sequencer runs its children in order until one fails; a selector until one succeeds.
    [Serializable]
    public class CompositeNode : TreeNode
    {
        public CompositeType type;
        public List<TreeNode> children = new List<TreeNode>();
        internal int next;
    }

    public class BehaviourTree : NodeGraph
    {
        public TreeNode rootNode;

        // The running path, from the root to the running action.
        private List<TreeNode> active = new List<TreeNode>();
        private bool begun;
        private int generation;

        internal override void OnGraphPlay()
        {
            generation++;
            begun = false;
        }

        internal override void OnGraphStop()
        {
            generation++;
            begun = false;
            EndFrom(0);
        }

        internal override void OnGraphAwake()
        {
            active = new List<TreeNode>();
        }

        private void Update()
        {
            if (playState != Arbor.PlayState.Playing)
            {
                return;
            }
            int run = generation;
            if (!begun)
            {
                begun = true;
                Begin(rootNode, run);
                return;
            }
            // Decorators set to revaluate check their node again each frame, from the root down.
            for (int index = 0; index < active.Count; index++)
            {
                foreach (Decorator decorator in active[index].decorators)
                {
                    if (decorator.revaluation && !decorator.CallConditionCheck())
                    {
                        if (Live(run))
                        {
                            EndFrom(index);
                            Advance(false, run);
                        }
                        return;
                    }
                    if (!Live(run))
                    {
                        return;
                    }
                }
            }
            foreach (TreeNode node in active.ToArray())
            {
                foreach (Service service in node.services)
                {
                    service.CallUpdate();
                    if (!Live(run))
                    {
                        return;
                    }
                }
            }
            if (active.Count == 0 || !(active[active.Count - 1] is ActionNode action))
            {
                return;
            }
            if (!action.behaviour.finished)
            {
                action.behaviour.CallExecute();
            }
            if (Live(run) && action.behaviour.finished)
            {
                EndFrom(active.Count - 1);
                Advance(action.behaviour.result, run);
            }
        }

        private bool Live(int run) => run == generation && playState == Arbor.PlayState.Playing && this != null;

        // Enters a node: a false decorator fails it; a composite goes on to its first child; an action starts.
        private void Begin(TreeNode node, int run)
        {
            if (!Enter(node, run))
            {
                Advance(false, run);
            }
            else if (node is CompositeNode composite)
            {
                composite.next = -1;
                Advance(composite.type == CompositeType.Sequencer, run);
            }
        }

        // Hands a result to the node on top of the path: its composite begins its next child or ends in turn; the root's end ends the tree.
        private void Advance(bool result, int run)
        {
            while (Live(run))
            {
                if (active.Count == 0)
                {
                    generation++;
                    begun = false;
                    Finish();
                    return;
                }
                if (!(active[active.Count - 1] is CompositeNode parent))
                {
                    return;
                }
                parent.next++;
                bool goOn = parent.type == CompositeType.Sequencer ? result : !result;
                if (goOn && parent.next < parent.children.Count)
                {
                    Begin(parent.children[parent.next], run);
                    return;
                }
                EndFrom(active.Count - 1);
            }
        }

        private bool Enter(TreeNode node, int run)
        {
            if (node == null)
            {
                return false;
            }
            foreach (Decorator decorator in node.decorators)
            {
                decorator.Wake();
                decorator.CallStart();
            }
            foreach (Decorator decorator in node.decorators)
            {
                if (!Live(run) || !decorator.CallConditionCheck())
                {
                    node.decorators.ForEach(each => each.CallEnd());
                    return false;
                }
            }
            foreach (Service service in node.services)
            {
                service.Wake();
                service.CallStart();
            }
            active.Add(node);
            node.decorators.ForEach(decorator => decorator.isRevaluation = decorator.revaluation);
            if (node is ActionNode action)
            {
                action.behaviour.Wake();
                action.behaviour.finished = false;
                action.behaviour.CallStart();
            }
            return true;
        }

        // Ends the path's nodes from its leaf up to the given depth: the action's OnEnd, then each node's services and decorators.
        private void EndFrom(int depth)
        {
            while (active.Count > depth)
            {
                TreeNode node = active[active.Count - 1];
                active.RemoveAt(active.Count - 1);
                if (node is ActionNode action && action.behaviour != null)
                {
                    action.behaviour.CallEnd();
                }
                node.services.ForEach(service => service.CallEnd());
                node.decorators.ForEach(decorator =>
                {
                    decorator.isRevaluation = false;
                    decorator.CallEnd();
                });
            }
        }
    }
}
