/*
 * Exposes an enemy's frozen flag and streams for freezing, unfreezing and each added freeze
 * amount.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyFreezable
    {
        bool IsFrozen { get; }
        IObservable<Unit> OnFreeze();
        IObservable<Unit> OnUnfreeze();
        IObservable<Unit> OnAddFreezeAmount();
    }
}
