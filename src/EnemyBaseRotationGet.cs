/*
 * Arbor calculator that writes the base rotation from the injected base getter to its Quaternion
 * output slot each time the node is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBaseRotationGet")]
    public class EnemyBaseRotationGet : Calculator
    {
        [SerializeField]
        private OutputSlotQuaternion rotation;

        [Inject]
        private IEnemyBasePositionGetter getter;

        public override void OnCalculate()
        {
            rotation.SetValue(getter.BaseRotation);
        }
    }
}
