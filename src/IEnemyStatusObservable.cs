/*
 * Finds reactive boolean status properties by EnemyStatusId and reports whether the observed
 * target has been destroyed.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyStatusObservable
    {
        /// <summary>
        /// 探して返す
        /// </summary>
        IReadOnlyReactiveProperty<bool> Find(EnemyStatusId id);

        /// <summary>
        /// 監視対象が破壊されていた場合にtrueになるプロパティ
        /// </summary>
        bool IsObservedTargetDestroyed { get; }
    }
}
