using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Drives the combo timer: each hit adds a combo and the timer start and finish are published
    /// as events.
    /// </summary>
    public interface IHitComboUpdater
    {
        /// <summary>
        /// コンボ追加
        /// </summary>
        void AddCombo();

        /// <summary>
        /// コンボ時間を再開
        /// </summary>
        void RestartComboTime();

        /// <summary>
        /// コンボタイマーが開始した時に発行するイベント
        /// </summary>
        IObservable<Unit> OnComboTimerStarted { get; }

        /// <summary>
        /// コンボタイマーが完了した時に発行するイベント
        /// </summary>
        IObservable<Unit> OnComboTimerFinished { get; }
    }
}
