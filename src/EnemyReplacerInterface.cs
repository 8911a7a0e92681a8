/*
 * Declares replacing an enemy from a spawn object, and observing the outcome as a result that
 * pairs the new enemy with the old one.
 */
using System;

namespace Gardador.SBW
{
    public interface IEnemyReplaceObservable
    {
        IObservable<IEnemyReplaceResult> OnReplaced();
    }

    public interface IEnemyReplaceResult
    {
        EnemyBehaviour NewEnemy { get; }
        EnemyBehaviour OldEnemy { get; }
    }

    public interface IEnemyReplacer
    {
        void Replace(EnemySpawnObject spawnObject);
    }
}
