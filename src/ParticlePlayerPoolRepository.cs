/*
 * Keeps one object pool of particle effects per spawn asset and plays an effect from the matching
 * pool at a given position and rotation. A pool is created on the first Spawn for its asset and
 * instantiates under the transform given to Initialize, so Initialize must come first. Each pooled
 * instance returns itself to its pool when its OnFinished fires, which only effects without
 * looping systems do. Clear asks every pool to clear while keeping the pools; Dispose disposes
 * them and forgets both the pools and the parent.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    public class ParticlePlayerPoolRepository : IDisposable
    {
        private Transform parentTransform = default;
        /// <summary>
        /// Keyed by the asset reference, so two assets that share a prefab still get separate
        /// pools.
        /// </summary>
        private readonly Dictionary<ParticlePlayerSpawnObject, ParticlePlayerPool> dictionary = new Dictionary<ParticlePlayerSpawnObject, ParticlePlayerPool>();

        public void Initialize(Transform parentTransform)
        {
            this.parentTransform = parentTransform;
        }

        public void Spawn(ParticlePlayerSpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            if (!dictionary.TryGetValue(spawnObject, out var pool))
            {
                pool = CreatePool(spawnObject);
                dictionary.Add(spawnObject, pool);
            }

            // Play(false) adds no auto stop; the pool's Return handles the finished instance
            // instead.
            var particle = pool.Rent();
            particle.transform.SetPositionAndRotation(position, rotation);
            particle.Play(false);
        }

        private ParticlePlayerPool CreatePool(ParticlePlayerSpawnObject spawnObject)
        {
            // The parent is copied into the pool when the pool is made, so a later Initialize does
            // not affect pools that already exist.
            return new ParticlePlayerPool(spawnObject.ParticlePlayerPrefab, parentTransform);
        }

        public void Clear()
        {
            foreach (var keyValue in dictionary)
            {
                keyValue.Value.Clear();
            }
        }

        public void Dispose()
        {
            foreach (var keyValue in dictionary)
            {
                keyValue.Value.Dispose();
            }

            dictionary.Clear();
            parentTransform = null;
        }

        private class ParticlePlayerPool : ObjectPool<ParticlePlayer>
        {
            private ParticlePlayer prefab;
            private Transform parent;
            public ParticlePlayerPool(ParticlePlayer prefab, Transform parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }

            protected override ParticlePlayer CreateInstance()
            {
                var player = Object.Instantiate(prefab, parent);
                // This subscription is made once per instance and ends when that instance is
                // destroyed, so a reused instance returns to the same pool every time it finishes.
                player.OnFinished
                    .TakeUntilDestroy(player)
                    .Subscribe(_ =>
                    {
                        Return(player);
                    });
                return player;
            }
        }
    }
}
