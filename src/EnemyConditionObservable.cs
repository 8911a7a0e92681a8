/*
 * Base for conditions that push notifications instead of being polled; subclasses call
 * ConditionSatisfied, which emits one event to every current subscriber.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyConditionObservable : MonoBehaviour
    {
        protected Subject<Unit> onConditionSatisfied = new Subject<Unit>();

        public IObservable<Unit> OnConditionSatisfied()
        {
            return onConditionSatisfied;
        }

        protected void ConditionSatisfied()
        {
            onConditionSatisfied.OnNext(Unit.Default);
        }
    }
}
