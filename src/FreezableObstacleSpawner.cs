/*
 * Creates the obstacle prefab through the Zenject container at Start, so its injected fields are
 * filled, then parents it here and moves it to the spawn point. When canRespawn is set, each
 * instance's destruction schedules a new Spawn and a respawn effect one second later, so the cycle
 * repeats for every instance. Otherwise only the first instance is ever created.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 氷漬け障害物の再生成
    /// </summary>
    public class FreezableObstacleSpawner : MonoBehaviour
    {
        [SerializeField] private FreezableObstacle prefab;
        [SerializeField] private Transform spawnPoint;
        [SerializeField] private GameObject respawnEffectPrefab;
        [SerializeField] private bool canRespawn;
        
        [Inject] private DiContainer container;

        private void Start()
        {
            Spawn();
        }

        private void Spawn()
        {
            var instance = container.InstantiatePrefabForComponent<FreezableObstacle>(prefab, transform);
            instance.transform.position = spawnPoint.position;

            if (canRespawn)
            {
                instance.gameObject.OnDestroyAsObservable()
                    //前のインスタンスのSubscribeを終了させるためOnDestroyよりも先に遅延させたストリームを作る
                    .Delay(TimeSpan.FromSeconds(1.0))
                    .TakeUntilDestroy(this)
                    .Subscribe(_ => {
                        Spawn();
                        Instantiate(respawnEffectPrefab, spawnPoint.position, transform.rotation);
                    });
            }

        }

        private void OnDestroy()
        {
            container = null;
        }
    }
}
