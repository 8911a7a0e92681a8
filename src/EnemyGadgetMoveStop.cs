/*
 * Tells the injected motor to stop and reports success in the same execution.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetMoveStop")]
    public class EnemyGadgetMoveStop : ActionBehaviour
    {
        [Inject]
        private IBallisticMotor motor;

        protected override void OnExecute()
        {
            motor.Stop();
            FinishExecute(true);
        }
    }
}
