/*
 * Declares a non-generic prefab instantiation call and a generic wrapper that passes typeof(T) and
 * casts the returned object back.
 */
using System;
using UnityEngine;
namespace Gardador.SBW
{
    public interface IEnemyPrefabInstantiator
    {
        object InstantiatePrefabForComponent(Type concreteType, UnityEngine.Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform);
    }
    /// <summary>
    /// IEnemyPrefabInstantiator拡張はこっちで。
    /// </summary>
    public static class EnemyPrefabInstantiatorExtension
    {
        public static T InstantiatePrefabForComponent<T>(this IEnemyPrefabInstantiator instantiator, UnityEngine.Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
        {
            // The cast throws InvalidCastException when the instantiated object is not a T.
            return (T)instantiator.InstantiatePrefabForComponent(typeof(T), prefab, position, rotation, parentTransform);
        }
    }
}
