/*
 * Waits while the detected-player service reports Within and succeeds once it no longer does. If
 * no player is detected, the node fails at once.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddBehaviourMenu("SBW/Enemy/EnemyDetectPlayerWaitWithout")]
    public class EnemyDetectPlayerWaitWithout : ActionBehaviour
    {
        [Inject] IDetectedPlayer detectedPlayer;

        Vector3 lastTargetPosition;
        bool hasMoved;

        protected override void OnExecute()
        {
            if (detectedPlayer.DetectedPlayer == null) { FinishExecute(false); return; }

            if (!detectedPlayer.Within()) { FinishExecute(true); }
        }
    }
}
