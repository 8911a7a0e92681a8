/*
 * Republishes this object's trigger enter and exit events, and optionally its stay events, as
 * observables filtered by a layer mask. When isObserveOnObjectDeactive is set, it also tracks
 * colliders that have entered. On each fixed update it emits an exit for any tracked collider
 * whose GameObject is no longer active in the hierarchy.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador.SBW
{
    public class TriggerEventObserver : MonoBehaviour
    {
        readonly Subject<Collider> onEnter = new();
        readonly Subject<Collider> onStay = new();
        readonly Subject<Collider> onExit = new();

        /// <summary>
        /// Colliders on layers outside this mask produce no events at all; the default is every
        /// layer.
        /// </summary>
        [SerializeField] private LayerMask targetLayer = Physics.AllLayers;

        [SerializeField] private bool isTriggerStayObservable;

        public IObservable<Collider> OnEnter => onEnter;

        public IObservable<Collider> OnStay => onStay;

        public IObservable<Collider> OnExit => onExit;

        [SerializeField] private bool isObserveOnObjectDeactive;

        /// <summary>
        /// Stays null unless deactivation tracking is enabled at Start, so the null-conditional
        /// calls in the trigger handlers then skip tracking.
        /// </summary>
        private HashSet<Collider> enterColliders = null;


        private void OnTriggerEnter(Collider other)
        {
            if (!targetLayer.Includes(other.gameObject.layer)) return;

            onEnter.OnNext(other);

            enterColliders?.Add(other);
        }


        private void OnTriggerExit(Collider other)
        {
            if (!targetLayer.Includes(other.gameObject.layer)) return;

            onExit.OnNext(other);

            enterColliders?.Remove(other);
        }

        /// <summary>
        /// Reused scratch list, cleared before and after each scan.
        /// </summary>
        List<Collider> removeList = new List<Collider>(32);

        private void Start()
        {
            if (isTriggerStayObservable)
            {
                // Stay events are published only if isTriggerStayObservable is set when Start
                // runs; changing it later has no effect.
                this.OnTriggerStayAsObservable()
                    .TakeUntilDestroy(this)
                    .Where(other => targetLayer.Includes(other.gameObject.layer))
                    .Subscribe(other =>
                    {
                        onStay.OnNext(other);
                    });
            }


            if (isObserveOnObjectDeactive)
            {
                enterColliders = new HashSet<Collider>();

                // The Count check skips the scan on steps with nothing tracked. Entries for which
                // IsNull holds are dropped without an exit event.
                this.FixedUpdateAsObservable()
                    .TakeUntilDestroy(this)
                    .Where(_ => enterColliders.Count > 0)
                    .Subscribe(_ =>
                    {
                        // nullなやつを消す
                        enterColliders.RemoveWhere(x => x.IsNull());

                        // 非アクティブになったやつを列挙
                        removeList.Clear();
                        // Inactive colliders are collected first because OnTriggerExit removes
                        // them from enterColliders, and changing a HashSet while enumerating it
                        // throws.
                        foreach (var c in enterColliders)
                        {
                            if (!c.gameObject.activeInHierarchy)
                            {
                                removeList.Add(c);
                            }
                        }

                        // 非アクティブになったやつに対してforで消す
                        if (removeList.Count > 0)
                        {
                            // Each call emits onExit and untracks the collider; e.g. two colliders
                            // deactivated in one step yield two exit events in that step.
                            foreach (var c in removeList)
                            {
                                // trigger exitに伝えてやる 
                                OnTriggerExit(c);
                            }

                            removeList.Clear();
                        }
                    });
            }
        }
    }
}
