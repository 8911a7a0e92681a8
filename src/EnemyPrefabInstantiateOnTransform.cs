/*
 * Behaviour tree service that, when started, instantiates the prefab at a target transform, either
 * as its child or at its world position and rotation, and sends the new object to the output slot.
 * A null prefab does nothing and leaves the output slot unset.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyPrefabInstantiateOnTransform")]
    public class EnemyPrefabInstantiateOnTransform : Service
    {
        [SerializeField] private FlexibleGameObject prefab;
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("parentTransform")] private FlexibleTransform target;
        [SerializeField] private bool toTargetChild;
        [SerializeField] private OutputSlotGameObject outputInstance;
        
        protected override void OnStart()
        {
            if (prefab.value == null)
            {
                return;
            }

            var targetValue = target.value;
            // Without a target, the service's own transform is used.
            if (targetValue == null)
            {
                targetValue = transform;
            }

            if (toTargetChild)
            {
                outputInstance.SetValue(Object.Instantiate(prefab.value,targetValue));
            }
            else
            {
                outputInstance.SetValue(Object.Instantiate(prefab.value, targetValue.position,targetValue.rotation));
            }
        }
    }
}
