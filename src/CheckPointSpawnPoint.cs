/*
 * Marks where a checkpoint appears for one wave. It registers with the wave spawner in Awake and
 * unregisters in OnDestroy, so only live points are spawned or counted.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Represent pointer that check point object spawns for each waves
    /// </summary>
    public class CheckPointSpawnPoint : MonoBehaviour, ICheckPointSpawnPoint
    {
        [SerializeField] private int wave;
        [SerializeField] private CheckPointObject prefab;

        [Inject] private ICheckPointWaveSpawner waveSpawner;

        public int Wave => wave;

        public void Spawn()
        {
            // Parented to this point, so the checkpoint is placed at this transform.
            Instantiate(prefab, transform);
        }

        private void Awake()
        {
            waveSpawner.Add(this);
        }

        private void OnDestroy()
        {
            waveSpawner.Remove(this);
        }
    }
}
