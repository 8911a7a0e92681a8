/*
 * An Animator state behaviour that emits an event each time its state is left. The event carries
 * no payload and no record of which animator or layer raised it. Subscribers run synchronously
 * inside the state-exit call.
 */
using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW {

    /// <summary>
    /// 敵の攻撃アニメーション制御を行うスクリプト<br/>
    /// 使用時のAttackExitステートにアタッチして使用する<br/>
    /// 攻撃終了情報を<see cref="EnemyAttackController"/> 渡す処理も行う<br/>
    /// </summary>
    public class SMBEnemyAttackExit : StateMachineBehaviour {

        private Subject<Unit> onAttackExit = new Subject<Unit>();

        /// <summary>
        /// 攻撃モーション終了時のイベント
        /// </summary>
        public IObservable<Unit> OnAttackExit => onAttackExit;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            onAttackExit.OnNext(Unit.Default);
        }
    }
}
