/*
 * Behaviour tree service that, when started, sets the target transform to the given world position
 * and rotation in one call, and skips when no target is set.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/TransformSetPositionAndRotation")]
    public class TransformSetPositionAndRotation : Service
    {
        [SerializeField] private FlexibleTransform target;
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleQuaternion rotation;
        
        protected override void OnStart()
        {
            if (target.value==null)
            {
                return;
            }
            
            target.value.SetPositionAndRotation(position.value, rotation.value);
        }
    }
}
