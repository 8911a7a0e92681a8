/*
 * Pools ParticlePlayer instances through the UniRx object pool. When the pool needs a new
 * instance, it instantiates the prefab under the given parent.
 */
using UniRx.Toolkit;
using UnityEngine;

namespace Gardador.SBW
{
    public class ParticleEffectPool : ObjectPool<ParticlePlayer>
    {
        private ParticlePlayer prefab;
        private Transform parent;
 
        public ParticleEffectPool(ParticlePlayer prefab, Transform parent)
        {
            this.prefab = prefab;
            this.parent = parent;
        }
 
        protected override ParticlePlayer CreateInstance()
        {
            return GameObject.Instantiate(prefab, parent);
        }
    }
}
