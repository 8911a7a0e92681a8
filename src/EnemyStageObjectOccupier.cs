/*
 * Keeps at most one EnemyOccupiable claimed by this enemy, linking both sides on SetOccupy and
 * unlinking them on ClearOccupy, death or destroy.
 */
using UniRx;
using UnityEngine;
namespace Gardador.SBW
{
    public class EnemyStageObjectOccupier : MonoBehaviour, IEnemyStageObjectOccupier
    {
        EnemyOccupiable occupiable = null;

        public void SetOccupy(EnemyOccupiable occupiableTarget)
        {
            if (occupiable != null)
            {
                ClearOccupy();
            }

            // An already occupied target is refused with an error log, and since the old claim was
            // released above, the enemy then holds nothing.
            if (occupiableTarget.IsOccupied())
            {
                Debug.LogError(" " + gameObject.name + " occupiable " + occupiableTarget.gameObject.name);
                return;
            }

            occupiable = occupiableTarget;
            occupiableTarget.SetOccupy(this);
        }

        public void ClearOccupy()
        {
            if (occupiable == null)
            {
                return;
            }

            // The occupiable is told which occupier is leaving before the reference is dropped.
            occupiable.ClearOccupy(this);
            occupiable = null;
        }

        public void OnDestroy()
        {
            ClearOccupy();
        }

        /// <summary>
        /// Without a claim this logs an error and falls back to the enemy's own transform.
        /// </summary>
        public Transform GetOccupiedTransform()
        {
            if (occupiable == null)
            {
                Debug.LogError("占領してない。" + gameObject.name);
                return transform;
            }

            return occupiable.transform;
        }

        private void Start()
        {
            if(TryGetComponent(out EnemyBehaviour enemy))
            {
                enemy.Dead.OnDeadAlways()
                    .Subscribe(_ =>
                    {
                        ClearOccupy();
                    })
                    .AddTo(this);
            }
        }
    }
}
