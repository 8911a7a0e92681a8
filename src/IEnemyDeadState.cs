using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Exposes the dead flag, two death-state streams (OnDeadAlways and OnDeadOnceLifeTime) and a
    /// revive stream.
    /// </summary>
    public interface IEnemyDeadState
    {
        bool IsDead { get; }

        IObservable<EnemyDeadState> OnDeadAlways();
        IObservable<EnemyDeadState> OnDeadOnceLifeTime();
        IObservable<Unit> OnRevive();
    }
}
