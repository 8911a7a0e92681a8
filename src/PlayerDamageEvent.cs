/*
 * Relays damage notifications: Notify pushes the damaged player's ID to the current OnDamaged
 * subscribers. The Subject keeps no history, so a later subscriber misses earlier hits.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerDamageEvent : IPlayerDamageEventTrigger, IPlayerDamageEvent
    {
        public IObservable<IPlayerID> OnDamaged => onDamaged;

        private readonly Subject<IPlayerID> onDamaged = new Subject<IPlayerID>();

        public void Notify(IPlayerID id)
        {
            onDamaged.OnNext(id);
        }
    }
}
