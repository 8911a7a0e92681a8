/*
 * Looks up transforms by EnemyTransformId; the dictionary variant registers a transform under an
 * id and returns an IDisposable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyTransformFinder
    {
        IReadOnlyList<Transform> FindTransformList(EnemyTransformId id);
    }

    public interface IEnemyTransformDictionary : IEnemyTransformFinder
    {
        IDisposable AddTransform(EnemyTransformId id, Transform transform);
    }
}
