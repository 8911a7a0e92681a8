/*
 * Arbor calculator that writes the base position from the injected base getter to its Vector3
 * output slot each time the node is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBasePositionGet")]
    public class EnemyBasePositionGet : Calculator
    {
        [SerializeField]
        private OutputSlotVector3 position;

        [Inject]
        private IEnemyBasePositionGetter getter;

        public override void OnCalculate()
        {
            position.SetValue(getter.BasePosition);
        }
    }
}
