/*
 * Asks the player detector to refresh its detection within a single execution. The node succeeds
 * if a player is returned and fails otherwise.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDetectPlayerRefresh")]
    public class EnemyDetectPlayerRefresh : ActionBehaviour
    {
        [Inject] IEnemyPlayerDetector playerDetector;

        protected override void OnExecute()
        {
            if (playerDetector.RefreshDetectPlayer() != null)
            {
                FinishExecute(true);
            }
            else
            {
                FinishExecute(false);
            }
        }
    }
}
