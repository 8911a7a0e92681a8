/*
 * Countdown until the death-penalty enemy spawns, advanced by Zenject calling Tick once per frame.
 * The timer only advances while the game is Playing, no tutorial is running, and the current area
 * is neither stand-alone nor a boss area; otherwise it pauses without resetting. SetRemainingTime
 * restarts the countdown, and Rewind can only lengthen it.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class DeathPenaltySpawnTimer : IDeathPenaltySpawnTimer, ITickable
    {
        public IReadOnlyReactiveProperty<float> RemainTime => this.timer.SecondsRemaining;
        public IObservable<Unit> OnFinished => this.timer.OnFinished;
        public bool IsIgnore
        {
            get
            {
                // 単独で起動したエリアではスポーンしない
                if (this.currentArea.IsStandAlone)
                {
                    return true;
                }

                // ボスエリアではスポーンしない
                return this.currentAreaObject.Current?.IsBossArea ?? false;
            }
        }

        [Inject] private ICurrentArea currentArea;
        [Inject] private ICurrentAreaObject currentAreaObject;
        [Inject] private IGameState gameState;
        [Inject] private ITutorialModel tutorialModel;

        private readonly InternalTimer timer = new InternalTimer();

        public void SetRemainingTime(float value)
        {
            this.timer.Start(value);
        }

        /// <summary>
        /// Only raises the remaining time: with 3 s left, Rewind(10) restarts at 10 s, while with
        /// 15 s left nothing changes.
        /// </summary>
        public void Rewind(float seconds)
        {
            if (this.timer.SecondsRemaining.Value < seconds)
            {
                this.SetRemainingTime(seconds);
            }
        }

        public void Tick()
        {
            if (this.gameState.Current.Value != GameState.Playing)
            {
                return;
            }
            if (this.tutorialModel.IsOnTutorial)
            {
                return;
            }
            if (this.IsIgnore)
            {
                return;
            }
            this.timer.Update();
        }
    }
}
