/*
 * An Animator state behaviour that emits an event each time its state is entered. The event
 * carries no payload and no record of which animator or layer raised it. Subscribers run
 * synchronously inside the state-enter call.
 */
using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW {

    /// <summary>
    /// 敵の攻撃アニメーション制御を行うスクリプト<br/>
    /// 使用時のAttackEnterステートにアタッチして使用する<br/>
    /// 攻撃開始情報を<see cref="EnemyAttackController"/> 渡す処理も行う<br/>
    /// </summary>
    public class SMBEnemyAttackEnter : StateMachineBehaviour {

        private Subject<Unit> onAttackEnter = new Subject<Unit>();

        /// <summary>
        /// 攻撃モーション開始時のイベント
        /// </summary>
        public IObservable<Unit> OnAttackEnter => onAttackEnter;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            onAttackEnter.OnNext(Unit.Default);
        }
    }
}
