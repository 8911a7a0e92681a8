/*
 * Heal notifications: the trigger takes a HealEvent, while subscribers receive a HealEventResult.
 */
using System;

namespace Gardador.SBW
{
    public interface IPlayerHealEvent
    {
        IObservable<HealEventResult> OnTriggered { get; }
    }

    public interface IPlayerHealEventTrigger : IPlayerHealEvent
    {
        void Notify(HealEvent healEvent);
    }
}
