/*
 * Calls DieImmediately on the injected dead controller and succeeds in the same execution, without
 * waiting for anything after it.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDieImmediately")]
    public class EnemyDieImmediately : ActionBehaviour
    {
        [Inject] IEnemyDeadController deadController;

        protected override void OnExecute()
        {
            deadController.DieImmediately();
            FinishExecute(true);
        }
    }
}
