/*
 * Service that replaces the locomotor's collidable layer mask while its node is active, saving the
 * previous mask in OnStart and writing it back in OnEnd.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyCollidableLayerOverwriteNode")]
    public class EnemyCollidableLayerOverwriteNode : Service
    {
        [SerializeField]
        private LayerMask collidableLayers;

        [Inject] private ILocomotorAgent locomotor;

        private LayerMask collidableLayersBackup;

        protected override void OnStart()
        {
            // The backup is taken on every start, so OnEnd restores the mask that was current at
            // the start of this run.
            collidableLayersBackup = locomotor.CollidableLayers;
            locomotor.CollidableLayers = collidableLayers;
        }

        protected override void OnEnd()
        {
            locomotor.CollidableLayers = collidableLayersBackup;
        }
    }
}
