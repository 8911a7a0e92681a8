/*
 * Tracks whether this object's position lies inside the current area's bounds and signals entering
 * and leaving. The check runs every Update and on enable and disable, and is skipped while no
 * current area exists, which keeps the last value. Start turns changes of the flag into OnEnter or
 * OnExit.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class WithinAreaObserver : MonoBehaviour
    {
        [Inject]
        private ICurrentAreaObject currentAreaObj;

        private readonly Subject<Unit> onEnter = new Subject<Unit>();
        private readonly Subject<Unit> onExit = new Subject<Unit>();
        /// <summary>
        /// Starts as true before the first check. ReactiveProperty also sends its current value
        /// when Start subscribes, so Start raises OnEnter or OnExit once for the state at that
        /// moment.
        /// </summary>
        private readonly ReactiveProperty<bool> isWithinArea = new ReactiveProperty<bool>(true);

        public IObservable<Unit> OnEnter => onEnter;
        public IObservable<Unit> OnExit => onExit;
        public IReadOnlyReactiveProperty<bool> IsWithinArea => isWithinArea;

        private void Start()
        {
            isWithinArea
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    if (value)
                    {
                        onEnter.OnNext(Unit.Default);
                    }
                    else
                    {
                        onExit.OnNext(Unit.Default);
                    }
                });
        }

        private void OnEnable()
        {
            UpdateIsWithinArea();
        }

        /// <summary>
        /// Checking on disable records the position at the moment the object stops updating.
        /// </summary>
        private void OnDisable()
        {
            UpdateIsWithinArea();
        }

        private void Update()
        {
            UpdateIsWithinArea();
        }

        private void UpdateIsWithinArea()
        {
            if (currentAreaObj != null && currentAreaObj.Current != null)
            {
                isWithinArea.Value = GetIsWithinArea();
            }
        }

        private bool GetIsWithinArea()
        {
            // Only the pivot position is tested, so an object straddling the edge flips state when
            // its pivot crosses.
            return currentAreaObj.Current.AreaBounds.Contains(transform.position);
        }
    }
}
