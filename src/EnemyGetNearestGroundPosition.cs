/*
 * Outputs the ground point that the injected agent reports as nearest to the given position,
 * recomputed on every calculation.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetNearestGroundPosition")]
    public class EnemyGetNearestGroundPosition : Calculator
    {
        [SerializeField]
        private FlexibleVector3 position = new FlexibleVector3();

        [SerializeField]
        private OutputSlotVector3 groundPosition;

        [Inject]
        private ILocomotorAgent agent;

        public override void OnCalculate()
        {
            groundPosition.SetValue(agent.GetNearestGround(position.value));
        }
    }
}
