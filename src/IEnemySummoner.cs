/*
 * Summons enemies from a spawn object at a pose, and exposes the maximum and live counts, the
 * summoned list and a stream of each summoned enemy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemySummoner
    {
        int MaxEnemy { get; }
        int LiveEnemiesCount { get; }

        IObservable<EnemyBehaviour> OnSummonEnemy();

        IReadOnlyList<EnemyBehaviour> SummonEnemies { get; }

        EnemyBehaviour Summon(EnemySpawnObject spawnObject, Vector3 position, Quaternion rotation);
    }
}
