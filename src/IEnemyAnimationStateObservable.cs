/*
 * Streams integer ids when an animation state is entered or exited.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyAnimationStateObservable
    {
        IObservable<int> OnStateEnter();
        IObservable<int> OnStateExit();
    }
}
