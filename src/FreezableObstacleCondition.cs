/*
 * Holds the shared state of one freezable obstacle and broadcasts its changes. Components call
 * Break, Freeze, Melt or Wrap, and others subscribe to IsFrozen, OnFrozen and OnBroken. Freeze
 * sets the flag before publishing the snowball, so OnFrozen subscribers already see IsFrozen as
 * true.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     <see cref="FreezableObstacle"/> の状態<br/>
    ///     ここから条件を取得して大元のコードの処理を開始する<br/>
    ///     大元のコードからメソッドを使用して条件を変更する
    /// </summary>
    public class FreezableObstacleCondition : MonoBehaviour, IFreezableObstacleConditionSetter, IFreezableObstacleCondition
    {
        /// <summary>凍っているかどうか</summary>
        public IReadOnlyReactiveProperty<bool> IsFrozen => isFrozen;

        /// <summary>凍ったタイミング</summary>
        public System.IObservable<SnowBall> OnFrozen => onFrozen;

        /// <summary>壊れたタイミング</summary>
        public System.IObservable<Unit> OnBroken => onBroken;

        /// <summary>
        /// Starts false; a new subscriber first receives the current value, and assigning the same
        /// value again raises no notification, so Freeze after Wrap signals IsFrozen only once.
        /// </summary>
        private readonly ReactiveProperty<bool> isFrozen = new ReactiveProperty<bool>(false);
        private readonly Subject<SnowBall> onFrozen = new Subject<SnowBall>();
        private readonly Subject<Unit> onBroken = new Subject<Unit>();

        /// <summary> 壊れた時の処理 </summary>
        public void Break()
        {
            // Changes no state; every call notifies subscribers again.
            onBroken.OnNext(Unit.Default);
        }

        /// <summary> 凍ったときの処理 </summary>
        /// <param name="ball"> 凍らせた雪だるま </param>
        public void Freeze(SnowBall ball)
        {
            isFrozen.Value = true;
            onFrozen.OnNext(ball);
        }

        /// <summary> 溶けたとき（雪だるまから出た）の処理 </summary>
        public void Melt()
        {
            isFrozen.Value = false;
        }

        /// <summary> 雪だるまに巻きついたときの処理 </summary>
        public void Wrap()
        {
            isFrozen.Value = true;
        }
    }
}
