/*
 * Show and hide streams carrying a bool, plus the reactive world ID and the world master data.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IWorldSymbollModel
    {
        IObservable<bool> OnShow { get; }
        IObservable<bool> OnHide { get; }
        IReadOnlyReactiveProperty<int> WorldID { get; }
        IWorldMasterData WorldMasterData { get; }
    }
}
