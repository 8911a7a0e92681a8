/*
 * Service that, when its node starts, hands a stage object reference to the injected base position
 * setter.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBasePositionSetFromStageLocation")]
    public class EnemyBasePositionSetFromStageLocation : Service
    {
        [SerializeField]
        private FlexibleField<EnemyStageObjectReference> reference;

        [Inject]
        private IEnemyBasePositionSetter setter;

        protected override void OnStart()
        {
            // A missing reference, or a reference without a StageObject, only logs a message and
            // skips the setter call; the node itself still runs.
            if (reference.value == null)
            {
                Debug.Log("Error reference is Null");
                return;
            }

            var value = reference.value;
            if (value.StageObject == null)
            {
                Debug.Log("Error StageObject is Null");
                return;
            }

            setter.SetStageLocation(value);
        }
    }
}
