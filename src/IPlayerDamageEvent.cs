/*
 * Damage notification stream that carries the damaged player's ID and is raised through the
 * trigger's Notify.
 */
using System;

namespace Gardador.SBW
{
    public interface IPlayerDamageEvent
    {
        IObservable<IPlayerID> OnDamaged { get; }
    }

    public interface IPlayerDamageEventTrigger : IPlayerDamageEvent
    {
        void Notify(IPlayerID id);
    }
}
