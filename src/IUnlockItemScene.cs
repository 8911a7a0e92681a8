/*
 * A game flow scene that also signals when its item unlock completes.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IUnlockItemScene : IGameFlowScene
    {
        IObservable<Unit> OnCompleted { get; }
    }
}
