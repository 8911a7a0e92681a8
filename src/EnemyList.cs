/*
 * Keeps the set of live enemies without duplicates and publishes its size as a reactive count that
 * is updated on every add, remove and clear. The read-only view behind List is created in
 * Initialize, so List is null until then. Because that view wraps the same list, it reflects later
 * changes.
 */
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW {

    /// <summary>
    /// 初期化、設定、取得を可能にする
    /// </summary>
    public class EnemyList : IEnemyListSetter, IEnemyList, IInitializable, System.IDisposable {

        private readonly List<EnemyBehaviour> list = new List<EnemyBehaviour> ( 64 );
        private readonly ReactiveProperty<int> enemyCount = new ReactiveProperty<int>(0);

        private IReadOnlyList<EnemyBehaviour> readOnlyList;

        public IReadOnlyList<EnemyBehaviour> List => readOnlyList;
        public IReadOnlyReactiveProperty<int> EnemyCount => enemyCount;

        public void Initialize() {
            readOnlyList = this.list.AsReadOnly();
        }

        public void Add(EnemyBehaviour enemy) {
            // Contains is a linear scan. A duplicate add leaves both the list and the count
            // untouched.
            if (list.Contains(enemy)) {
                return;
            }

            this.list.Add(enemy);
            enemyCount.Value = this.list.Count;
        }

        public void Remove(EnemyBehaviour enemy) {
            if (!list.Contains(enemy)) {
                return;
            }

            this.list.Remove(enemy);
            enemyCount.Value = this.list.Count;
        }

        public void Clear() {
            list.Clear();
            enemyCount.Value = 0;
        }

        public void Dispose() {
            this.Clear();
            // Clear sets the count to 0 before the property is disposed, so subscribers see that
            // final 0 first.
            enemyCount.Dispose();
        }
    }

}
