/*
 * Pre-fills the enemy spawner's pool with count instances of one enemy type at Start. It does
 * nothing when no spawn object is assigned.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Add enemy pool cache for startup
    /// </summary>
    public class EnemyPoolCacheAdder : MonoBehaviour
    {
        [SerializeField] private EnemySpawnObject enemySpawnObject;
        [SerializeField] private int count = 1;

        [Inject] private IEnemySpawner enemySpawner;

        private void Start()
        {
            if (enemySpawnObject == null) return;
            enemySpawner.AddPoolCache(enemySpawnObject, count);
        }

        private void OnDestroy()
        {
            // Drops the injected spawner reference when this object is destroyed.
            enemySpawner = null;
        }
    }
}
