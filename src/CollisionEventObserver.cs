/*
 * Republishes this object's collision enter, stay and exit callbacks as UniRx streams, so other
 * code can subscribe to them instead of adding its own MonoBehaviour callbacks.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class CollisionEventObserver : MonoBehaviour
    {
        public IObservable<Collision> OnEnter { get { return onEnter; } }
        public IObservable<Collision> OnStay { get { return onStay; } }
        public IObservable<Collision> OnExit { get { return onExit; } }

        /// <summary>
        /// No OnCompleted is sent here, so each subscriber stays attached until it disposes its own
        /// subscription.
        /// </summary>
        private readonly Subject<Collision> onEnter = new Subject<Collision>();
        private readonly Subject<Collision> onStay = new Subject<Collision>();
        private readonly Subject<Collision> onExit = new Subject<Collision>();

        private void OnCollisionEnter(Collision other) => onEnter.OnNext(other);
        private void OnCollisionStay(Collision other) => onStay.OnNext(other);
        private void OnCollisionExit(Collision other) => onExit.OnNext(other);
    }
}
