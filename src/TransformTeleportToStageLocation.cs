/*
 * Behaviour tree service that, when started, moves the target transform straight to the position
 * and rotation of a referenced stage object, without going through any locomotion agent. Nothing
 * happens when either the reference or the target is null.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemyのステージロケーションのポジションに位置をセットします
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/TransformTeleportToStageLocation")]
    public class TransformTeleportToStageLocation : Service
    {
        [SerializeField] private FlexibleTransform target;
        [SerializeField] private FlexibleField<EnemyStageObjectReference> teleportPosition;
        
        protected override void OnStart()
        {
            var stageObjectReference = teleportPosition.value;
            if (stageObjectReference==null)
            {
                return;
            }

            if (target.value==null)
            {
                return;
            }
            
            var targetTransform = stageObjectReference.StageObject.transform;
            // Both values are copied once, so the target does not keep following the stage object.
            target.value.SetPositionAndRotation(targetTransform.position, targetTransform.rotation);
        }
    }
}
