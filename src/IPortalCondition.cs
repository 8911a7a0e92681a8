/*
 * Per-portal state: reactive unlocked, booted, running and ready flags, plus a plain opened flag.
 * The repository returns the setter side for a PortalAddress.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IPortalCondition
    {
        IReadOnlyReactiveProperty<bool> IsUnlocked { get; }
        
        IReadOnlyReactiveProperty<bool> IsBooted { get; }
        
        IReadOnlyReactiveProperty<bool> IsRunning { get; }
        
        IReadOnlyReactiveProperty<bool> IsReady { get; }

        /// <summary>
        /// A plain bool, not reactive, and IPortalConditionSetter has no setter for it; its setters
        /// cover only the four reactive flags.
        /// </summary>
        bool IsOpened { get; }
    }

    public interface IPortalConditionRepository
    {
        IPortalConditionSetter GetCondition(PortalAddress address);
    }
    
    public interface IPortalConditionSetter : IPortalCondition
    {
        void SetIsUnlocked(bool value);
        void SetIsBooted(bool value);
        void SetIsRunning(bool value);
        void SetIsReady(bool value);
    }
}
