/*
 * Exposes coin gains as a stream of (current, add) pairs for subscribers.
 */
using System;

namespace Gardador.SBW
{
    public interface IStageSelectSushiCoinCounterObserver
    {
        IObservable<(int current, int add)> OnAddCoin();
    }
}
