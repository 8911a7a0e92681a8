/*
 * On a hit, pauses the ball's rigidbody for a configured time and marks the condition so the
 * freezer stops melting meanwhile.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SnowBallHitStop : MonoBehaviour
    {
        [SerializeField] private RigidbodyPauser rigidbodyPauser;
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        [Inject] private ISnowBallParameters parameters;

        private SnowBallCondition Conditon => conditionContainer.Condition;

        public void HitStop()
        {
            // HitStopの設定がオフならヒットストップをしない
            if (!parameters.IsHitStopEnable)
                return;

            rigidbodyPauser.Pause();
            Conditon.SetIsOnHitStop(true);

            //一定の秒数が経過したら止まった時間を再開させる処理
            Observable.Timer(TimeSpan.FromSeconds(parameters.HitStopDuration))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    rigidbodyPauser.Resume();
                    Conditon.SetIsOnHitStop(false);
                });
        }
    }
}
