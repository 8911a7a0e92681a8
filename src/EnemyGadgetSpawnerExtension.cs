/*
 * Resolves Arbor flexible inputs for an action and calls the spawner. The position and rotation
 * count as local to the parent: they are rotated by the parent's rotation and moved by its
 * position, without scaling. With no parent, they are world values. The parent is also passed on
 * to the spawner.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class EnemyGadgetSpawnerExtension
    {
        /// <summary>
        /// Action用にFlexibleFieldを受け付ける
        /// </summary>
        public static EnemyGadget SpawnGadget(this IEnemyGadgetSpawner spawner, Arbor.FlexibleField<EnemyGadget> prefab, Arbor.FlexibleTransform parent, Arbor.FlexibleVector3 position, Arbor.FlexibleQuaternion rotation)
        {
            var parentTransform = parent.value;

            Vector3 GetPosition()
            {
                if (parentTransform != null)
                {
                    // For example, with a parent at (0,0,10) turned 90 degrees about Y, a local
                    // position of (1,0,0) becomes (0,0,-1) and then (0,0,9).
                    var norm = parentTransform.rotation * position.value;
                    return parentTransform.position! + norm;
                }
                else
                {
                    return position.value;
                }
            }

            Quaternion GetRotation()
            {
                if (parentTransform != null)
                {
                    return parentTransform.rotation * rotation.value;
                }
                return rotation.value;
            }

            return spawner.SpawnGadget(prefab.value, GetPosition(), GetRotation(), parentTransform);
        }
    }
}
