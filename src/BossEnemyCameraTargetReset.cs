/*
 * Behaviour tree action that resets the boss camera target to its default through the injected
 * setter and finishes successfully in the same execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyCameraTargetReset : ActionBehaviour
    {
        [Inject] IBossEnemyCameraTargetSetter cameraTargetSetter;
        
        protected override void OnExecute()
        {
            
            cameraTargetSetter.ResetCameraTarget();
            FinishExecute(true);
        }
    }
}
