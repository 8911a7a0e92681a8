/*
 * Starts a motion defined by a Ballistic asset by handing a context to the injected motor. The
 * action then reports success at once without waiting for the motion to end.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetMoveBallistic")]
    public class EnemyGadgetMoveBallistic : ActionBehaviour
    {
        [SerializeField]
        private Ballistic ballistic;

        [Inject]
        private IBallisticMotor motor;
        private IBallisticContext context;

        protected override void OnStart()
        {
            base.OnStart();
            if (context == null)
            {
                // The context is created on the first start only and then reused, so later starts
                // hand the motor the same object again.
                context = ballistic.Create();
            }
            motor.Execute(context);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }
    }
}
