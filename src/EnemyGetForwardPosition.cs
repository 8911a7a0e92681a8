/*
 * Outputs the point that lies a given distance ahead of the agent along its forward direction. The
 * default distance is 4 units; a negative distance gives a point behind the agent.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetForwardPosition")]
    public class EnemyGetForwardPosition : Calculator
    {
        [SerializeField]
        private FlexibleFloat distance = new FlexibleFloat(4f);

        [SerializeField]
        private OutputSlotVector3 positionSlot;

        [Inject]
        private ILocomotorAgent agent;

        public override void OnCalculate()
        {
            var pos = agent.Position + agent.Forward() * distance.value;
            positionSlot.SetValue(pos);
        }
    }
}
