/*
 * Box trigger zone that reports players staying inside it and picks random points on the top face
 * of its box collider.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class LightningStrikeArea : MonoBehaviour
    {
        [SerializeField]
        private BoxCollider boxCollider;
        [SerializeField]
        private TriggerEventObserver triggerEventObserver;
        
        public IObservable<Collider> OnPlayerStay => triggerEventObserver.OnStay.Where(other => other.gameObject.CompareTag("Player"));
        public Vector3 Extents => boxCollider.size / 2;
        public Vector3 Center => boxCollider.center;

        /// <summary>
        /// 範囲内の任意の座標を地面に接地して返す
        /// </summary>
        public Vector3 GetRandomPointOnBounds()
        {
            // X and Z are random within the box and Y is fixed at the top face, all in local
            // space, before TransformPoint converts the point to world space.
            Vector3 randomPoint = Center + new Vector3(
                UnityEngine.Random.Range(-Extents.x, Extents.x),
                Extents.y,
                UnityEngine.Random.Range(-Extents.z, Extents.z)
            );
            return transform.TransformPoint(randomPoint);
        }
    }
}
