/*
 * Collects checkpoint spawn points and spawns every point of a wave when a ReachCheckPoint mission
 * starts. Spawn points add and remove themselves. Initialize must subscribe before missions start
 * for any wave to spawn. Dispose ends the subscription and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class CheckPointWaveSpawner : ICheckPointWaveSpawner,
        IInitializable,
        IDisposable
    {
        [Inject] private IMissionEvent missionEvent;

        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// 32 is only the initial capacity; the list grows beyond it.
        /// </summary>
        private List<ICheckPointSpawnPoint> spawnPointList = new List<ICheckPointSpawnPoint>(32);

        public void Initialize()
        {
            missionEvent.OnStarted
                .Where(mission => mission.Contents == MissionContents.ReachCheckPoint)
                .Select(mission => mission as MissionReachCheckPoint)
                .Where(mission => mission.CheckPointWave >= 0)
                .Subscribe(mission => SpawnWave(mission.CheckPointWave))
                .AddTo(disposables);
        }

        /// <inheritdoc/>
        public int GetCheckPointCount(int wave)
        {
            // Counts registered spawn points of the wave, not checkpoints currently in the scene;
            // an unknown wave gives 0.
            return spawnPointList
                .Where(x => x.Wave == wave)
                .Count();
        }

        /// <inheritdoc/>
        public void Add(ICheckPointSpawnPoint spawnPoint)
        {
            // Duplicate registrations are ignored, so a point is spawned at most once per wave
            // start.
            if (!spawnPointList.Contains(spawnPoint))
            {
                spawnPointList.Add(spawnPoint);
            }
        }

        /// <inheritdoc/>
        public void Remove(ICheckPointSpawnPoint spawnPoint)
        {
            if (spawnPointList.Contains(spawnPoint))
            {
                spawnPointList.Remove(spawnPoint);
            }
        }

        public void Dispose()
        {
            disposables.Dispose();

            missionEvent = null;
            spawnPointList.Clear();
        }

        private void SpawnWave(int wave)
        {
            // Spawns every registered point whose wave matches; points of other waves are left
            // untouched.
            foreach (var point in spawnPointList)
            {
                if (point.Wave == wave)
                {
                    point.Spawn();
                }
            }
        }
    }
}
