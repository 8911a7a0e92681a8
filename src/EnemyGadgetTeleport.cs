/*
 * Moves the gadget instantly to the given position and rotation through the injected motor and
 * reports success in the same execution.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetTeleport")]
    public class EnemyGadgetTeleport : ActionBehaviour
    {
        [SerializeField]
        private FlexibleVector3 position;
        [SerializeField]
        private FlexibleQuaternion rotation;

        [Inject]
        private IBallisticMotor motor;

        protected override void OnExecute()
        {
            motor.Teleport(position.value, rotation.value);
            FinishExecute(true);
        }
    }
}
