/*
 * Instantiates the serialized behaviour tree under this enemy's transform when the component
 * starts. It disposes the tree in OnDestroy, so the tree lives exactly as long as the GameObject.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     敵の拡張ビヘイビアツリーを管理します。
    /// </summary>
    public class EnemyExtendBehaviourTree : MonoBehaviour
    {
        // 拡張ビヘイビアツリー
        [SerializeField] private BehaviourTreeInstantiator behaviourTree = default;

        private void Start()
        {
            behaviourTree.InstantiateBehaviourTree(transform, true);
        }

        private void OnDestroy()
        {
            behaviourTree.Dispose();
        }
    }
}
