/*
 * UniRx ObjectPool of KeyGuideFollowTarget; when a rent finds the pool empty, CreateInstance
 * instantiates the stored prefab under the stored parent.
 */
using UnityEngine;
using UniRx.Toolkit;

namespace Gardador.SBW {

    /// <summary>
    /// オブジェクトプール(キーガイド)
    /// </summary>
    public class KeyGuidePool : ObjectPool<KeyGuideFollowTarget> {
        private KeyGuideFollowTarget prefab;
        private Transform parent;

        public KeyGuidePool(KeyGuideFollowTarget prefab, Transform parent ) {
            this.prefab = prefab;
            this.parent = parent;
        }

        protected override KeyGuideFollowTarget CreateInstance() {
            // New instances are parented immediately, so they appear in the given hierarchy.
            return GameObject.Instantiate(prefab, parent);
        }
    }
}
