/*
 * Arbor calculator that writes the injected base getter's stage object reference to its output
 * slot each time the node is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBaseLocationGet")]
    public class EnemyBaseLocationGet : Calculator
    {
        [SerializeField]
        private OutputSlot<EnemyStageObjectReference> stageObject;

        [Inject]
        private IEnemyBasePositionGetter getter;

        public override void OnCalculate()
        {
            stageObject.SetValue(getter.StageObjectReference);
        }
    }
}
