/*
 * Holds one bool reactive property for each status-id asset and creates it the first time it is
 * either read or set, so readers and writers can come in either order. For example, Find before
 * SetEnable(X, true) creates X as false, and subscribers then see it change to true. SetEnable
 * first creates X already true. Dispose first signals OnDestroy and then disposes every property.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UniRx;
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ステータスを管理する
    /// </summary>
    public class EnemyStatusSetter : IEnemyStatusSetter, IEnemyStatusObserver, IEnemyStatusObservable, IDisposable
    {
        private readonly Dictionary<EnemyStatusId, ReactiveProperty<bool>> dictionary = new Dictionary<EnemyStatusId, ReactiveProperty<bool>>();

        public IReadOnlyReactiveProperty<bool> FindOrCreate(EnemyStatusId statusId)
        {
            if (statusId == null)
            {
                // A null id logs an error and returns null instead of creating an entry.
                Debug.LogError("eventId is null");
                return null;
            }

            ReactiveProperty<bool> reactive;

            if (dictionary.TryGetValue(statusId, out reactive))
            {
                return reactive;
            }

            reactive = new ReactiveProperty<bool>();
            dictionary.Add(statusId, reactive);

            return reactive;
        }

        public IReadOnlyReactiveProperty<bool> Find(EnemyStatusId statusId)
        {
            return FindOrCreate(statusId);
        }

        public void SetEnable(EnemyStatusId statusId, bool enable)
        {
            ReactiveProperty<bool> reactive;
            if (dictionary.TryGetValue(statusId, out reactive))
            {
                reactive.Value = enable;
            }
            else
            {
                // A missing entry is created with the given value rather than false, so a later
                // reader gets that value right away.
                reactive = new ReactiveProperty<bool>(enable);
                dictionary.Add(statusId, reactive);
            }
        }

        /// <summary>
        /// Always false here; gadgets that forward to this observer track its destruction through
        /// OnDestroy instead.
        /// </summary>
        public bool IsObservedTargetDestroyed => false;

        public IObservable<Unit> OnDestroy() => onDestroy;

        public void Dispose()
        {
            // The signal goes out before the properties are disposed, so subscribers can drop
            // their references while the properties still exist.
            onDestroy.OnNext(Unit.Default);
            foreach (KeyValuePair<EnemyStatusId, ReactiveProperty<bool>> item in dictionary)
            {
                item.Value.Dispose();
            }

            dictionary.Clear();
            onDestroy.Dispose();
        }

        private Subject<Unit> onDestroy = new Subject<Unit>();
    }
}
