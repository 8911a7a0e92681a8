/*
 * Action that moves the agent to the position and rotation of a referenced stage object in a
 * single execute and finishes with success.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTeleportToStageLocation")]
    public class EnemyTeleportToStageLocation : ActionBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs makes data saved under the name "label" load into this field.
        /// </summary>
        [FormerlySerializedAs("label"), SerializeField]
        private EnemyStageObjectReference reference;

        [Inject]
        private ILocomotorAgent agent;

        protected override void OnStart()
        {
        }

        protected override void OnExecute()
        {
            var t = reference.StageObject.transform;
            agent.TeleportPositionAndRotation(t.position, t.rotation);

            FinishExecute(true);
        }
    }
}
