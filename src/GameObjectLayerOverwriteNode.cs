/*
 * Behaviour tree service that moves the target object to the named layer while the node runs and
 * restores the earlier layer when it ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    public class GameObjectLayerOverwriteNode : Service
    {
        [SerializeField] private FlexibleString layerName;
        [SerializeField] private FlexibleGameObject target;

        private int prev;

        protected override void OnStart()
        {
            // Saved before the name check, so an unknown layer name leaves the layer unchanged and
            // OnEnd rewrites the same value.
            prev = target.value.layer;

            if (LayerMask.NameToLayer(layerName.value) < 0)
            {
                return;
            }
            
            target.value.layer = LayerMask.NameToLayer(layerName.value);
        }

        protected override void OnEnd()
        {
            target.value.layer = prev;
        }
    }
}
