// Stand-in for Arbor's graphs: a BehaviourTree holds its play state, parameter container and playOnStart; it runs no nodes (Arbor.StandIn.NodeRunner runs one node).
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

        public void Play()
        {
            state = Arbor.PlayState.Playing;
        }

        public void Stop()
        {
            state = Arbor.PlayState.Stopping;
        }

        private void Awake()
        {
            // A copy made by Instantiate starts stopped, whatever its original was doing.
            state = Arbor.PlayState.Stopping;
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
    public class BehaviourTree : NodeGraph
    {
    }
}
