/*
 * Awake overwrites the tag of each active collider on this object and its children with
 * "IceFloor".
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 氷床ギミック
    /// </summary>
    public class IceFloor : MonoBehaviour
    {
        void Awake()
        {
            var colliders = GetComponentsInChildren<Collider>();

            foreach (var collider in colliders)
            {
                collider.gameObject.tag = "IceFloor";
            }
        }
    }
}
