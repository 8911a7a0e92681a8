/*
 * Behaviour tree service that turns the enemy toward the detected player within a limited range.
 * It configures its rotator from the base position getter's stage object reference and the
 * player's transform, then runs it on the rotate executer until the node ends. With no detected
 * player nothing starts, though OnEnd still stops rotation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyRotateToPlayerOnBaseAngleLimitNode")]
    public class EnemyRotateToPlayerOnBaseAngleLimitNode : Service
    {
        [Inject] IEnemyRotateExecuter rotateExecuter;
        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] IEnemyBasePositionGetter basePositionGetter; 
        
        EnemyLookRotatorLimitAngle rotator = new EnemyLookRotatorLimitAngle();
        
        protected override void OnStart()
        {
            var player = detectedPlayer.DetectedPlayer;
            if (player == null)
            {
                return;
            }
            
            //自分を中心とした基準点から受け取ったTransformを使って、受け取ったプレイヤーの方向に向く際に稼働制限をかけるRotatorを設定
            rotator.Setup(basePositionGetter.StageObjectReference,player.Transform);
            rotateExecuter.StartRotate(rotator);
        }

        protected override void OnEnd()
        {
            rotateExecuter.StopRotate();
        }
    }
}
