/*
 * Supplies IceBullet instances to the UniRx object pool, building each new one from a single
 * prefab through a Zenject container so its injected fields are filled, and placing it under a
 * shared parent transform. The container reference is dropped on dispose.
 */
using Cysharp.Threading.Tasks;
using UniRx.Toolkit;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 氷の弾を生成するプール
    /// </summary>
    public class IceBulletPool : ObjectPool<IceBullet>
    {
        private DiContainer container;
        private IceBullet prefab;
        private Transform parent;

        public IceBulletPool(DiContainer container, IceBullet prefab, Transform parent)
        {
            this.container = container;
            this.prefab = prefab;
            this.parent = parent;
        }
        
        protected override IceBullet CreateInstance()
        {
            return container.InstantiatePrefabForComponent<IceBullet>(prefab, parent);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            container = null;
        }
    }
}
