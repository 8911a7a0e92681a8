/*
 * Publishes movement hits as a stream of reports, each carrying the hit collider, the surface
 * normal and the contact point.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyMovementHitObservable
    {
        IObservable<IEnemyMovementHitReport> OnMovementHit();
    }

    public interface IEnemyMovementHitReport
    {
        public Collider HitCollider { get; }
        public Vector3 HitNormal { get;  }
        public Vector3 HitPoint { get;  }
    }
}
