/*
 * Calculator that instantiates the prefab and outputs the instance. With cached on, the first
 * instance is reused on later calculations until it is destroyed; with cached off, every
 * calculation makes a new one. When a parent is given, position and rotation are offsets in the
 * parent's frame.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>プレファブをインスタンシエイトするクラス</summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyPrefabInstantiate")]
    public class EnemyPrefabInstantiate : Calculator
    {
        [SerializeField] private FlexibleGameObject prefab;
        [SerializeField] private FlexibleTransform parent;
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleQuaternion rotation;
        [SerializeField] private OutputSlotGameObject output;
        [SerializeField] private bool cached = true;

        private GameObject cachedGameObject;

        /// <summary>計算</summary>
        public override void OnCalculate()
        {
            // Unity's overloaded null check also treats a destroyed cached object as missing, so a
            // new instance is made.
            if (cachedGameObject == null)
            {
                var parentTransform = parent.value;
                Vector3 GetPosition()
                {
                    if (parentTransform != null)
                    {
                        // Example: a parent at the origin turned 90 degrees about Y, with offset
                        // (0,0,1), places the instance at (1,0,0).
                        Vector3 localPosition = parentTransform.rotation * position.value;
                        return parentTransform.position + localPosition;
                    }
                    return position.value;
                }

                Quaternion GetRotation()
                {
                    if (parentTransform != null)
                    {
                        return parentTransform.rotation * rotation.value;
                    }
                    return rotation.value;
                }
                // Position and rotation are already world values at this point; the parent
                // argument only attaches the instance.
                cachedGameObject = Object.Instantiate(prefab.value, GetPosition(), GetRotation(), parentTransform);
            }
            
            output.SetValue(cachedGameObject);
            if (!cached)
            {
                cachedGameObject = null;
            }
        }
    }
}
