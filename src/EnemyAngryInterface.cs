/*
 * Exposes an enemy's anger flag, an anger event stream and whether anger transition is allowed;
 * the controller interface adds the setter for that permission.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 怒る機能
    /// </summary>
    public interface IEnemyAngry
    {
        bool IsAngry { get; }

        IObservable<Unit> OnAngry();

        bool AngryTransitionable { get; }
    }

    public interface IEnemyAngryController : IEnemyAngry
    {
        void SetAngryTransitionable(bool transitionable);
    }
}
