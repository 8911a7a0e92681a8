/*
 * Instantiates prefabs through a DI container taken from a binding on the enemy object's parent,
 * so spawned components get injection without a per-enemy context. InitializeEnemy must run before
 * any instantiate call, and Dispose drops the container.
 */
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    /// <summary>
    /// ザコ敵用のプレハブ生成クラス
    /// ZenjectのGameObjectContextを使わないことで、とにかくシーンをスリムにして重さ対策
    /// EnemyRootの子階層にContainerを。EnemyRootに直で挿入はIEnemyInitializableが使えない。
    /// </summary>
    public class EnemyPrefabInstantiator : IEnemyInitializable, IEnemyPrefabInstantiator, System.IDisposable
    {
        DiContainer diContainer;

        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // 親階層から子階層に注入
            ZenjectBinding binding = enemyObject.transform.parent.GetComponent<ZenjectBinding>();
            // The enemy object must have a parent carrying a ZenjectBinding, or this line throws.
            diContainer = binding.Context.Container;
        }

        object IEnemyPrefabInstantiator.InstantiatePrefabForComponent(
            System.Type concreteType, 
            Object prefab, 
            Vector3 position,
            Quaternion rotation,
            Transform parentTransform)
        {
            GameObjectCreationParameters param = new GameObjectCreationParameters();
            param.ParentTransform = parentTransform;
            param.Position = position;
            param.Rotation = rotation;
            // Placement goes through the creation parameters; no extra injection arguments are
            // passed.
            return diContainer.InstantiatePrefabForComponent(concreteType, prefab, new object[0], param);
        }

        public void Dispose()
        {
            diContainer = null;
        }
    }
}
