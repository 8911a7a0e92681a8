using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Observes statuses, creating missing ones on demand.
    /// </summary>
    public interface IEnemyStatusObserver
    {
        /// <summary>
        /// 探して見つからなかった場合、
        /// 登録し新規生成された <see cref="EnemyStatusProperty"/> を返す
        /// </summary>
        IReadOnlyReactiveProperty<bool> FindOrCreate(EnemyStatusId id);

        /// <summary>
        /// Emits when the observed target is destroyed.
        /// </summary>
        IObservable<Unit> OnDestroy();
    }
}
