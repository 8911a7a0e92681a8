/*
 * Reactive counter of caught giftbugs, starting at zero; Increment and Decrement change it by one,
 * and Count subscribers see each change.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ギフトバグの捕獲数を加算・減算していく
    /// </summary>
    public class GiftbugCounter : IGiftbugCountSetter, IGiftbugCounter
    {
        public IReadOnlyReactiveProperty<int> Count => count;
        private readonly ReactiveProperty<int> count = new ReactiveProperty<int>();

        public void Increment()
        {
            count.Value++;
        }

        public void Decrement()
        {
            // No lower bound is checked, so the count can go below zero.
            count.Value--;
        }
    }
}
