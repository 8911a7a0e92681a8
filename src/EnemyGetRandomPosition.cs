/*
 * Picks a random point between the minimum and maximum distance from the agent and snaps it to the
 * nearest position on the active pathfinding graph.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;
using Pathfinding;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetRandomPosition")]
    public class EnemyGetRandomPosition : Calculator
    {
        [SerializeField]
        private FlexibleFloat minDistance = new FlexibleFloat(4f);
        [SerializeField]
        private FlexibleFloat maxDistance = new FlexibleFloat(6f);

        [SerializeField]
        private OutputSlotVector3 positionSlot;

        [Inject]
        private ILocomotorAgent agent;

        public override void OnCalculate()
        {
            var random = Random.insideUnitSphere * 2f;
            // Normalising the sphere sample keeps only its direction, so the factor of 2 does not
            // change the distance. The direction can point up or down as well as sideways.
            var pos = agent.Position + random.normalized * Random.Range(minDistance.value, maxDistance.value);
            positionSlot.SetValue(SamplePosition(pos));
        }

        protected Vector3 SamplePosition(Vector3 position)
        {
            // The nearest query on the active graph moves the raw point onto a position the graph
            // knows, so the output can differ from the sampled distance.
            var minfo = AstarPath.active.GetNearest(position);
            return minfo.position;
        }
    }
}
