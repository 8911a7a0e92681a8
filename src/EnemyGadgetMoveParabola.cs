using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    /// <summary>
    /// Arcs the object to the destination input using the parabola asset picked in the inspector.
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetMoveParabola")]
    public class EnemyGadgetMoveParabola : ActionBehaviour
    {
        [SerializeField]
        private FlexibleField<BallisticParabola> parabola;
        [SerializeField]
        private FlexibleVector3 destination;

        [Inject]
        private IBallisticMotor motor;
        private BallisticParabola.Context context;

        protected override void OnStart()
        {
            base.OnStart();
            // The context is bound to the asset that was set on the first run; changing the
            // parabola input later has no effect.
            if (context == null)
            {
                context = parabola.value.CreateContext();
            }
            // This must come before Execute, because the context's Start reads the destination.
            context.SetDestination(destination.value);
            motor.Execute(context);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }
    }
}
