/*
 * Behaviour tree service that, when started, teleports the enemy's locomotion agent to the given
 * position and rotation in a single call.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTeleportToPosition")]
    public class EnemyTeleportToPosition : Service
    {
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleQuaternion rotation;
        
        [Inject] private ILocomotorAgent agent;

        protected override void OnStart()
        {
            agent.TeleportPositionAndRotation(position.value, rotation.value);
        }
    }
}
