/*
 * Outputs a rotation with yaw only, facing from the given position toward the detected player.
 * When no player is detected, it logs an error and leaves the slot unchanged.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDetectPlayerLookRotation")]
    public class EnemyDetectPlayerLookRotation : Calculator
    {
        [SerializeField]
        private OutputSlotQuaternion rotation;

        [SerializeField]
        private FlexibleVector3 position = new FlexibleVector3();

        [Inject]
        private IDetectedPlayer detectedPlayer;

        public override void OnCalculate()
        {
            if (detectedPlayer.DetectedPlayer == null)
            {
                Debug.LogError("detectedPlayer not find.");
                return;
            }

            var playerPosition = detectedPlayer.DetectedPlayer.Position;
            var agentPosition = position.value;
            // Both heights are set to zero so the direction stays horizontal and the rotation gets
            // no pitch.
            playerPosition.y = 0;
            agentPosition.y = 0;
            var direction = playerPosition - agentPosition;

            //プレイヤーに重なっているときに起きるバグ対策
            if (direction.sqrMagnitude < 0.001)
            {
                // A squared length under 0.001 means the two points are within about 0.03 units of
                // each other. LookRotation has no defined facing for a near-zero vector, so world
                // forward is used instead.
                direction = Vector3.forward;
            }

            rotation.SetValue(Quaternion.LookRotation(direction, Vector3.up));
        }
    }
}
