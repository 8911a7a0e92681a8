/*
 * Builds a per-enemy map from transform-id assets to lists of transforms. It reads EnemyTransform
 * components, one target each, and EnemyTransformList components, several each, from the whole
 * enemy hierarchy, inactive objects included. AddTransform registers one more transform at runtime
 * and returns a handle whose Dispose removes it. Lookups return the map's own list, so callers see
 * later additions, removals and the clearing done by Dispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyTransformListDictionary : IEnemyTransformFinder, IEnemyInitializable, IEnemyTransformDictionary, IDisposable
    {
        private readonly Dictionary<EnemyTransformId, List<Transform>> dictionary = new Dictionary<EnemyTransformId, List<Transform>>();

        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // A null enemy leaves the map empty, so every later lookup logs an error and returns
            // null.
            if (enemyObject == null)
            {
                return;
            }

            // リストの結合
            static void JoinList(List<Transform> list, IReadOnlyList<Transform> addList)
            {
                foreach (Transform transform in addList)
                {
                    list.Add(transform);
                }
            }

            // EnemyTransform
            foreach (EnemyTransform enemyTransform in enemyObject.GetComponentsInChildren<EnemyTransform>(true))
            {
                // Entries without an id are logged and skipped rather than stopping the scan.
                if (enemyTransform.Id == null)
                {
                    Debug.LogError("Id が null " + enemyTransform.gameObject.name);
                    continue;
                }

                // Single targets are added first, so for a shared id the entries from lists come
                // after them in the order their components are found.
                Add(enemyTransform.Id, enemyTransform.Target);
            }

            // EnemyTransformList
            foreach (EnemyTransformList list in enemyObject.GetComponentsInChildren<EnemyTransformList>(true))
            {
                if (list.Id == null)
                {
                    Debug.LogError("Id が null " + list.gameObject.name);
                    continue;
                }

                // Duplicates are not filtered; a transform named twice under one id appears twice
                // in its list.
                if (dictionary.TryGetValue(list.Id, out List<Transform> mainList))
                {
                    JoinList(mainList, list.Transforms);
                }
                else
                {
                    mainList = new List<Transform>();
                    JoinList(mainList, list.Transforms);
                    dictionary.Add(list.Id, mainList);
                }
            }
        }

        IReadOnlyList<Transform> IEnemyTransformFinder.FindTransformList(EnemyTransformId id)
        {
            if (id == null)
            {
                Debug.LogError("id is null");
                return null;
            }

            // The list itself is returned, not a copy.
            if (dictionary.TryGetValue(id, out List<Transform> list))
            {
                return list;
            }

            // An id with no entries logs an error and yields null rather than an empty list.
            Debug.LogError("対応リストが見つからない " + id.name);
            return null;
        }

        /// <summary>
        /// The handle removes only this registration, leaving any other registration of the same
        /// transform in place.
        /// </summary>
        public IDisposable AddTransform(EnemyTransformId id, Transform transform)
        {
            Add(id, transform);
            return new ObjectRegistration(id, transform, this);
        }

        /// <summary>
        /// An unknown id is ignored. List.Remove drops only the first matching entry.
        /// </summary>
        private void Remove(EnemyTransformId id, Transform transform)
        {
            if (dictionary.TryGetValue(id, out List<Transform> list))
            {
                list.Remove(transform);
            }
        }

        private void Add(EnemyTransformId id, Transform transform)
        {
            if (dictionary.TryGetValue(id, out List<Transform> list))
            {
                list.Add(transform);
                return;
            }

            list = new List<Transform>();
            list.Add(transform);
            dictionary.Add(id, list);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<EnemyTransformId, List<Transform>> item in dictionary)
            {
                // Lists are emptied before the map is cleared, so any list handed out earlier is
                // left empty rather than stale.
                item.Value.Clear();
            }

            dictionary.Clear();
        }

        /// <summary>
        /// Disposable handle returned by AddTransform; it holds the id, the transform and the
        /// owning dictionary until Dispose removes the entry.
        /// </summary>
        private class ObjectRegistration : IDisposable
        {
            private EnemyTransformListDictionary dictionary;
            private EnemyTransformId id;
            private Transform transform;

            public ObjectRegistration(EnemyTransformId id, Transform transform, EnemyTransformListDictionary dictionary)
            {
                this.id = id;
                this.transform = transform;
                this.dictionary = dictionary;
            }

            public void Dispose()
            {
                dictionary.Remove(id, transform);
            }
        }
    }
}
