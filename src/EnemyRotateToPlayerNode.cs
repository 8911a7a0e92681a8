/*
 * Behaviour tree service that makes the enemy turn toward the detected player while the node runs.
 * It hands a look rotator to the injected rotate executer on start and stops rotation on end.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyRotateToPlayerNode")]
    public class EnemyRotateToPlayerNode : Service
    {
        [Inject] IEnemyRotateExecuter rotateExecuter;
        [Inject] IDetectedPlayer detectedPlayer;
        
        EnemyLookRotator enemyLookRotator = new EnemyLookRotator();

        protected override void OnStart()
        {
            var player = detectedPlayer.DetectedPlayer;
            // With no detected player it only logs, and OnEnd still calls StopRotate.
            if (player == null)
            {
                Debug.Log("RotateStartPlayer Player Not Detected");
                return;
            }
            
            enemyLookRotator.SetLookTarget(player.Transform);
            rotateExecuter.StartRotate(enemyLookRotator);
        }

        protected override void OnEnd()
        {
            rotateExecuter.StopRotate();
        }
    }
}
