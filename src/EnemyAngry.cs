/*
 * Lets an enemy switch once into an angry mode when its HP falls to or below a set fraction of its
 * maximum and an outside controller has allowed the switch. One subscription on HP keeps a
 * condition flag current. A per-frame check combines that flag with the allowed flag. On the first
 * frame both hold, it raises OnAngry and hands the angry behaviour tree to the behaviour
 * controller.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵キャラクタの怒りモードを管理する
    /// </summary>
    public class EnemyAngry : MonoBehaviour, IEnemyAngryController, IEnemyAngry
    {
        /// <summary>
        /// 怒りモードに移行する体力の割合
        /// </summary>
        [SerializeField]
        private float angryHPRate = 0.5f;

        /// <summary>
        /// 怒りモードの行動ビヘイビアツリー
        /// </summary>
        [SerializeField]
        private BehaviourTreeInstantiator angryBehavior = null;

        /// <summary>
        /// 体力
        /// </summary>
        [Inject]
        private IEnemyHealth enemyHealth = null;

        /// <summary>
        /// エネミーアニメータ
        /// </summary>
        [Inject]
        private IEnemyAnimator animator = null;

        /// <summary>
        /// 敵キャラクタの行動制御
        /// </summary>
        [Inject]
        private IEnemyBehaviour enemyBehaviour = null;

        /// <summary>
        /// 怒りフラグ
        /// </summary>
        private bool isAngry = false;

        /// <summary>
        /// 怒りモードに遷移できる条件
        /// </summary>
        private bool isConditionMet = false;

        /// <summary>
        /// 怒りモードに遷移できるか
        /// </summary>
        private bool transitionable = false;

        /// <summary>
        /// 怒りモードになったときに発火するイベント
        /// </summary>
        private Subject<Unit> onAngry = new Subject<Unit>();

        bool IEnemyAngry.IsAngry => isAngry;
        IObservable<Unit> IEnemyAngry.OnAngry() => onAngry;
        bool IEnemyAngry.AngryTransitionable => transitionable;

        /// <summary>
        /// The HP condition alone never triggers anger; this flag must also be true on some frame,
        /// and the controller can turn it on or off at any time.
        /// </summary>
        void IEnemyAngryController.SetAngryTransitionable(bool transitionable) => this.transitionable = transitionable;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            // The angry tree is built before the per-frame check can pass its Tree on. Example:
            // with angryHPRate 0.5 and HpMax 200, the condition flag is true only while hp ≤ 100
            // and turns back off if HP rises above that. A rate of 0 or below filters out every HP
            // value, so anger never triggers.
            angryBehavior.InstantiateBehaviourTree(transform, false);

            //HPの割合を監視して条件を満たせば怒りモードに遷移できるフラグをオンにする
            enemyHealth.Hp
                .TakeUntilDisable(this)
                .Where(_ => angryHPRate > 0)
                .Subscribe(hp => isConditionMet = hp <= enemyHealth.HpMax * angryHPRate);

            //条件を満たし、怒りモードに遷移できるとき、怒りモードに遷移する
            this.UpdateAsObservable()
                .Where(_ => isConditionMet && transitionable && !isAngry)
                .Subscribe(_ =>
                {
                    // The flag is set before anything else so the Where filter rejects later
                    // frames; nothing shown clears it, so the switch happens only once.
                    isAngry = true;
                    onAngry.OnNext(Unit.Default);
                    enemyBehaviour.SwitchBehaviourTree(angryBehavior.Tree, null, null);
                })
                .AddTo(this);
        }

        /// <summary>
        /// Ends the OnAngry stream for its subscribers and releases the angry tree along with this
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            onAngry.Dispose();
            angryBehavior.Dispose();
        }
    }
}
