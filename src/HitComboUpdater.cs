/*
 * Keeps a hit combo alive with a countdown. Each AddCombo raises the count through the injected
 * setter, plays sounds and restarts the timer; when the timer runs out, the count returns to zero
 * and OnComboTimerFinished fires. Tick must run every frame, because it advances the timer and
 * pushes the remaining seconds to the setter. Initialize wires the timer-finished and area-started
 * reactions and zeroes the count, and Dispose ends those subscriptions.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class HitComboUpdater : IHitComboUpdater, IInitializable, ITickable, IDisposable
    {
        private readonly CompositeDisposable disposables = new();

        private readonly Subject<Unit> onComboTimerStarted = new();
        private readonly Subject<Unit> onComboTimerFinished = new();

        private readonly InternalTimer timer = new();

        public IObservable<Unit> OnComboTimerStarted => onComboTimerStarted;
        public IObservable<Unit> OnComboTimerFinished => onComboTimerFinished;

        [Inject] private IHitComboSetter hitComboSetter;
        [Inject] private IHitComboSettings hitComboSettings;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IStageContinueEvent stageContinueEvent;

        private static readonly string ComboSE = "SE_System_Combo_Disp_A_01";
        private static readonly string ReachSpecificComboSE = "JIN_Combo_Count_Clear_A_01";

        public void Dispose() => disposables.Dispose();

        public void Initialize()
        {
            // 最初のエリアのイントロでコンテニューした場合のために
            areaSequenceEvent.OnAreaStarted
                .Where(_ => stageContinueEvent.IsContinue)
                .Subscribe(_ =>
                {
                    hitComboSetter.SetCount(0);
                    timer.Stop();
                })
                .AddTo(disposables);

            // タイマー終了でコンボ終了
            timer.OnFinished
                .Subscribe(_ =>
                {
                    hitComboSetter.SetCount(0);
                    timer.Stop();

                    onComboTimerFinished.OnNext(Unit.Default);
                })
                .AddTo(disposables);

            hitComboSetter.SetCount(0);
        }

        public void Tick()
        {
            timer.Update();

            // Pushed every frame, even while the timer is idle.
            hitComboSetter.SetRemainingDuration(timer.SecondsRemaining.Value);
        }

        /// <summary>
        /// コンボを継続させる 
        /// </summary>
        public void AddCombo()
        {
            hitComboSetter.AddCount();
            MasterAudio.PlaySoundAndForget(ComboSE);

            int count = hitComboSetter.Count.Value;
            // The count read here already includes the increment above, so the check sees the new
            // value.
            if (hitComboSettings.IsMultipleOfSpecificCombo(count))
            {
                MasterAudio.PlaySoundAndForget(ReachSpecificComboSE);
            }

            RestartComboTime();
        }

        /// <summary>
        /// コンボ時間をリスタートさせる 
        /// </summary>
        public void RestartComboTime()
        {
            timer.Start(hitComboSettings.Duration);
            onComboTimerStarted.OnNext(Unit.Default);
        }
    }
}
