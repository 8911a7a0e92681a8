/*
 * Scene-level particle pool. Start initializes the pool repository with this transform and clears
 * it whenever an area finishes, OnDestroy disposes it, and Spawn forwards requests to it.
 */
using Zenject;
using UnityEngine;
using DG.Tweening;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// インゲーム上で使用するパーティクルのプール
    /// </summary>
    public class InGameParticlePool : MonoBehaviour, IInGameParticlePool
    {
        [Inject] private AreaSequenceEvent sequenceEvent;

        // パーティクルのプールの操作クラス
        private ParticlePlayerPoolRepository repository = new ParticlePlayerPoolRepository();

        public void Spawn(ParticlePlayerSpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            // プールからパーティクルを生成
            repository.Spawn(spawnObject, position, rotation);
        }

        private void Start()
        {
            repository.Initialize(transform);

            // TakeUntilDestroy ends the subscription with this GameObject, so no separate
            // disposable is kept.
            sequenceEvent.OnAreaFinished
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ => repository.Clear());
        }

        private void OnDestroy()
        {
            repository.Dispose();
            // Nulled after disposal, so Spawn must not be called once this object is destroyed.
            repository = null;
        }
    }
}
