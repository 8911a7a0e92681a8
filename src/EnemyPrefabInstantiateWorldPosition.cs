/*
 * Behaviour tree service that, when started, instantiates the prefab at the given world position
 * and rotation; the instance is not kept or output, and a null prefab does nothing.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyPrefabInstantiateWorldPosition")]
    public class EnemyPrefabInstantiateWorldPosition : Service
    {
        [SerializeField] private FlexibleGameObject prefab;
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleQuaternion rotation;

        protected override void OnStart()
        {
            if (prefab.value == null)
            {
                return;
            }

            Object.Instantiate(prefab.value, position.value, rotation.value);
        }
    }
}
