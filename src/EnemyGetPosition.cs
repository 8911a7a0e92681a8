/*
 * Writes the injected agent's current position to a Vector3 output slot each time the node is
 * calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetPosition")]
    public class EnemyGetPosition : Calculator
    {
        [SerializeField]
        private OutputSlotVector3 position;

        [Inject]
        private ILocomotorAgent agent;

        public override void OnCalculate()
        {
            position.SetValue(agent.Position);
        }
    }
}
