/*
 * Exposes a read-only list of EnemyBehaviour instances with a reactive count, and a setter
 * interface that adds, removes and clears entries.
 */
using System.Collections.Generic;
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyList
    {
        IReadOnlyList<EnemyBehaviour> List { get; }
        IReadOnlyReactiveProperty<int> EnemyCount { get; }
    }

    public interface IEnemyListSetter : IEnemyList
    {
        void Add(EnemyBehaviour enemy);
        void Remove(EnemyBehaviour enemy);

        void Clear();
    }
}
