/*
 * Behaviour tree action that points the boss camera target at the enemy supplied by its flexible
 * field, then finishes successfully in the same execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyCameraTargetSet : ActionBehaviour
    {
        [SerializeField] private FlexibleField<EnemyBehaviour> target;
        
        [Inject] IBossEnemyCameraTargetSetter cameraTargetSetter;
        
        protected override void OnExecute()
        {
            
            cameraTargetSetter.SetCameraTarget(target.value);
            FinishExecute(true);
        }
    }
}
