/*
 * Tracks the current hit combo, its highest value so far and a remaining duration as reactive
 * properties that observers can subscribe to. Every count change also passes the new count to the
 * achievement unlocker.
 */
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class HitCombo : IHitComboSetter, IHitCombo
    {
        [Inject]
        private IAchievementContentsUnlocker achievementUnlocker;

        private static readonly int ComboMax = 999;
        private ReactiveProperty<int> count = new ReactiveProperty<int>(0);
        private ReactiveProperty<int> maxCount = new ReactiveProperty<int>(0);
        private ReactiveProperty<float> remainingDuration = new ReactiveProperty<float>(0);

        public IReadOnlyReactiveProperty<int> Count
        {
            get
            {
                return count;
            }
        }

        public IReadOnlyReactiveProperty<int> MaxCount
        {
            get
            {
                return maxCount;
            }
        }

        public IReadOnlyReactiveProperty<float> RemainingDuration
        {
            get
            {
                return remainingDuration;
            }
        }

        public void AddCount()
        {
            SetCount(count.Value + 1);
        }

        /// <summary>
        /// Clamps to 0..999 before storing, so AddCount at 999 stays at 999 and negative input
        /// becomes 0. The max only rises, so resetting to 0 keeps MaxCount, and achievements are
        /// checked even when the count drops.
        /// </summary>
        public void SetCount(int value)
        {
            count.Value = UnityEngine.Mathf.Clamp(value, 0, ComboMax);
            if( count.Value > maxCount.Value )
            {
                maxCount.Value = count.Value;
            }

            achievementUnlocker.UnlockComboAchievements(count.Value);
        }

        /// <summary>
        /// Stored exactly as given, with no clamping and no countdown logic in this class.
        /// </summary>
        public void SetRemainingDuration(float duration)
        {
            remainingDuration.Value = duration;
        }
    }
}
