/*
 * Behaviour tree service that, when started, teleports the enemy's locomotion agent to the
 * position and rotation of the stage object behind the given reference.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTeleportToStageLocationFlexible")]
    public class EnemyTeleportToStageLocationFlexible : Service
    {
        [SerializeField] private FlexibleField<EnemyStageObjectReference> reference;

        [Inject] private ILocomotorAgent agent;

        protected override void OnStart()
        {
            var stageObjectReference = reference.value;
            // A null reference leaves the agent where it is.
            if (stageObjectReference == null)
            {
                return;
            }

            var targetTransform = stageObjectReference.StageObject.transform;

            agent.TeleportPositionAndRotation(targetTransform.position, targetTransform.rotation);
        }
    }
}
