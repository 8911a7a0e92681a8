/*
 * Action that waits until the enemy's movement hits a collider on the chosen layers at a steep
 * enough angle, then finishes with success. The hit subscription is made once at awake and tied to
 * this component's lifetime. It records hits only while inExecute is set, from OnStart until the
 * hit is handled or the node ends.
 */
using UnityEngine;
using Arbor.BehaviourTree;
using Zenject;
using Arbor;
using UniRx;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/BehaviourTree/EnemyWaitCollideEnter")]
    public class EnemyWaitCollideEnter : ActionBehaviour
    {
        [SerializeField]
        private FlexibleFloat hitWallAngle = new(60f);

        [SerializeField]
        private LayerMask layerMask;

        [Inject]
        private IEnemyMovementHitObservable hitObservable;

        private bool isHit;
        private bool inExecute;

        protected override void OnAwake()
        {
            base.OnAwake();

            hitObservable
                .OnMovementHit()
                .Where(_ => inExecute)
                .Subscribe(report =>
                {
                    // Skips colliders whose layer bit is not in layerMask.
                    if (((1 << report.HitCollider.gameObject.layer) & layerMask) == 0)
                    {
                        return;
                    }
                    var angle = Vector3.Angle(transform.up, report.HitNormal);

                    // The angle is measured between this object's up and the hit normal, so a
                    // floor gives about 0 and a vertical wall 90. Example with the default 60: a
                    // 70 degree slope counts and a 45 degree one does not, while Approximately
                    // lets values right at 60 count.
                    if (hitWallAngle.value <= angle || Mathf.Approximately(hitWallAngle.value, angle))
                    {
                        isHit = true;
                    }
                })
                .AddTo(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            isHit = false;

            inExecute = true;
        }

        protected override void OnExecute()
        {
            if (isHit)
            {
                inExecute = false;
                FinishExecute(true);
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            inExecute = false;
        }
    }
}
