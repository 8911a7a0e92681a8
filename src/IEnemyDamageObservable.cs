/*
 * Exposes a stream of enemy damage messages.
 */
using System;
using Gardador.SBW;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyDamageObservable
    {
        IObservable<IEnemyDamageMessage> OnDamage();
    }
}
