/*
 * Base state for one mission run: reactive flags for unlocked, done and succeeded, plus an
 * elapsed-time counter, all observable by listeners. Subclasses fill Data and their own progress
 * in GenerateContents. Time limits and the retry rule are derived from Data.
 */
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの条件
    /// </summary>
    public abstract class MissionCondition
    {
        protected readonly ReactiveProperty<bool> isUnlocked = new(false);
        protected readonly ReactiveProperty<bool> isDone = new(false);
        protected readonly ReactiveProperty<bool> isSucceed = new(false);
        protected readonly ReactiveProperty<float> elapsedTime = new(0f);

        // 通知表示に表示するため
        protected bool isChallenged;

        protected bool isShowedNotification;

        public abstract void GenerateContents(MissionData data);

        public MissionData Data { get; protected set; }

        /// <summary>
        /// True unless Data.IsOneChange is set and the mission has already been challenged. Nothing
        /// shown here clears the challenged flag.
        /// </summary>
        public bool IsTryable => !Data.IsOneChange || !isChallenged;

        public IReadOnlyReactiveProperty<bool> IsUnlocked => isUnlocked;

        public IReadOnlyReactiveProperty<bool> IsDone => isDone;

        public IReadOnlyReactiveProperty<bool> IsSucceed => isSucceed;

        public IReadOnlyReactiveProperty<float> ElapsedTime => elapsedTime;

        public float LimitTime => Data.LimitTime;

        public bool HasLimitTime => Data.HasTimeLimit;

        /// <summary>
        /// Example: with a 30-second limit, an elapsed time of 30 or more counts as timed out.
        /// Missions without a limit never time out.
        /// </summary>
        public bool IsTimeUp => HasLimitTime && LimitTime <= ElapsedTime.Value;

        public bool IsShowedNotification => isShowedNotification;

        public void SetIsUnlocked(bool isUnlocked)
        {
            this.isUnlocked.Value = isUnlocked;
        }

        public void SetIsDone(bool isDone)
        {
            this.isDone.Value = isDone;
        }

        public void SetIsSucceed(bool isSucceed)
        {
            this.isSucceed.Value = isSucceed;
        }

        public void AddElapsedTime(float value)
        {
            elapsedTime.Value += value;
        }

        public void SetMissionChallenged()
        {
            this.isChallenged = true;
        }

        public void SetShowedNotification()
        {
            this.isShowedNotification = true;
        }

        /// <summary>
        /// Clears only per-run state. The unlocked, challenged and notification flags survive, so a
        /// retry keeps them.
        /// </summary>
        public virtual void Reset()
        {
            isDone.Value = false;
            isSucceed.Value = false;
            elapsedTime.Value = 0f;
        }
    }
}
