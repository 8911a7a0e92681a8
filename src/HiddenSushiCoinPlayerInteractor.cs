/*
 * Relays a player's interact input as a player id to subscribers of the observer interface.
 * Interact pushes the id at once, and Dispose releases the subject.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class HiddenSushiCoinPlayerInteractor : IHiddenSushiCoinPlayerInteractObserver, IHiddenSushiCoinPlayerInteractSender, IDisposable
    {
        private Subject<int> onPlayerInteract = new Subject<int>();

        IObservable<int> IHiddenSushiCoinPlayerInteractObserver.OnPlayerInteract() => onPlayerInteract;
        public void Interact(int playerId)
        {
            onPlayerInteract.OnNext(playerId);
        }

        public void Dispose()
        {
            onPlayerInteract.Dispose();
        }
    }
}
