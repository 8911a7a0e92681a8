/*
 * Holds one portal's state as four boolean reactive properties, all starting false. Readers get
 * read-only views; the Set methods write them, so subscribers see each change. IsOpened is not
 * reactive: it is worked out from the current unlocked and booted values each time it is read.
 */
using UniRx;

namespace Gardador.SBW
{
    public class PortalCondition : IPortalConditionSetter, IPortalCondition
    {
        private readonly ReactiveProperty<bool> isUnlocked = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> isBooted = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> isRunning = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> isReady = new ReactiveProperty<bool>(false);


        public IReadOnlyReactiveProperty<bool> IsUnlocked => isUnlocked;
        public IReadOnlyReactiveProperty<bool> IsBooted => isBooted;
        public IReadOnlyReactiveProperty<bool> IsRunning => isRunning;
        public IReadOnlyReactiveProperty<bool> IsReady => isReady;
        /// <summary>
        /// True only when the portal is both unlocked and booted; running and ready play no part.
        /// </summary>
        public bool IsOpened => IsUnlocked.Value && IsBooted.Value;


        public void SetIsUnlocked(bool value)
        {
            // Assigning the value the property already holds raises no notification, because a
            // ReactiveProperty skips values equal to its current one.
            isUnlocked.Value = value;
        }

        public void SetIsBooted(bool value)
        {
            isBooted.Value = value;
        }

        public void SetIsRunning(bool value)
        {
            isRunning.Value = value;
        }

        public void SetIsReady(bool value)
        {
            isReady.Value = value;
        }
    }
}
