/*
 * An Animator state behaviour that announces entry into and exit from an attack state through two
 * observables. Every entry also writes a log line naming the animator and the state's short name
 * hash. On exit the Attack trigger is reset before the exit event fires.
 */
using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW {

    /// <summary>
    /// 敵の攻撃アニメーション制御を行うスクリプト<br/>
    /// 使用時のステートとおなじ棚にアタッチして使用する<br/>
    /// 攻撃範囲情報を<see cref="EnemyAttackController"/> 渡す処理も行う<br/>
    /// <br/>
    /// 互換性の保持のために残しているスクリプト<br/>
    /// 今後新規Animatorステート作成時は分割する<br/>
    /// <see cref="SMBEnemyAttackEnter"/><br/>
    /// <see cref="SMBEnemyAttackExit"/><br/>
    /// <br/>
    /// 移行理由<br/>
    /// 当たり判定の効果時間はトリガーイベント作成し、イベントタイムで制御する<br/>
    /// </summary>
    public class SMBEnemyAttack : UnityEngine.StateMachineBehaviour {

        private Subject<Unit> onAttackEnter = new Subject<Unit>();
        private Subject<Unit> onAttackExit = new Subject<Unit>();

        /// <summary>
        /// Hash of the Attack trigger, computed once per instance and exposed through
        /// AttackTriggerID.
        /// </summary>
        private readonly int attackTriggerID = Animator.StringToHash("Attack");

        /// <summary>
        /// 攻撃モーション開始時のイベント
        /// </summary>
        public IObservable<Unit> OnAttackEnter => onAttackEnter;

        /// <summary>
        /// 攻撃モーション終了時のイベント
        /// </summary>
        public IObservable<Unit> OnAttackExit => onAttackExit;

        /// <summary>
        /// 攻撃トリガーのID
        /// </summary>
        public int AttackTriggerID => attackTriggerID;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            onAttackEnter.OnNext(Unit.Default);


            Debug.Log($"{animator.name} {stateInfo.shortNameHash}SMBEnemyAttackは廃止");
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Resetting first clears a trigger still pending from this state. A subscriber that
            // sets the trigger while handling the exit event therefore keeps it set.
            animator.ResetTrigger(attackTriggerID);
            onAttackExit.OnNext(Unit.Default);
        }
    }
}
