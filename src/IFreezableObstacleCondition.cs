using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 凍結される障害物の状態を参照するインターフェース
    /// </summary>
    public interface IFreezableObstacleCondition
    {
        /// <summary>
        /// 凍結状態か
        /// </summary>
        IReadOnlyReactiveProperty<bool> IsFrozen { get; }

        /// <summary>
        /// 凍結時に発行するイベント
        /// </summary>
        IObservable<SnowBall> OnFrozen { get; }

        /// <summary>
        /// 壊されたときに発行するイベント
        /// </summary>
        IObservable<Unit> OnBroken { get; }
    }
}
