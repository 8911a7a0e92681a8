/*
 * Puts an enemy into a knockdown behaviour tree when a condition object reports that it is
 * satisfied. InitializeEnemy builds the tree and instantiates the condition prefab as a child of
 * this transform. On each satisfaction it enables the knockdown status, switches to the tree, and
 * disables the status again in the callback given to the switch. IsKnockdown is derived from the
 * tree's Arbor play state, and the duration and snowball multiplier are exposed for other code to
 * read.
 */
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     被ダメージ処理を管理クラス
    /// </summary>
    public class EnemyKnockdown : MonoBehaviour, IEnemyKnockdown, IEnemyKnockdownController, IEnemyInitializable
    {
        // スタン停止時間
        [SerializeField] private float duration = 6f;

        // スノウボールダメージ倍率
        [SerializeField] private float snowBallDamageMultiply = 2f;

        // 移動用ビヘイビアツリー
        [SerializeField] private BehaviourTreeInstantiator behaviourTree;
        [SerializeField] private EnemyStatusId knockdownStatusId;

        [Inject]
        private IEnemyBehaviour enemyBehaviour;

        [Inject]
        private IEnemyStatusSetter eventSender;

        // ステータスリセット条件
        [SerializeField] private EnemyConditionObservable knockdownConditionPrefab;
        private EnemyConditionObservable knockdownCondition;

        // ノックダウンを無効にするかどうか
        private bool ignoreKnockdown;

        /// <summary>
        /// This is false when Tree is null, and otherwise true unless the tree is in the Stopping
        /// play state.
        /// </summary>
        bool IEnemyKnockdown.IsKnockdown => behaviourTree.Tree != null && behaviourTree.Tree.playState != Arbor.PlayState.Stopping;
        float IEnemyKnockdown.KnockdownDuration => duration;
        float IEnemyKnockdown.KnockdownSnowBallDamageMultiply => snowBallDamageMultiply;

        /// <summary>
        /// The flag is only stored and exposed here. The condition subscription in InitializeEnemy
        /// does not read it.
        /// </summary>
        void IEnemyKnockdownController.SetIgnoreKnockdown(bool ignoreKnockdown)
        {
            this.ignoreKnockdown = ignoreKnockdown;
        }

        bool IEnemyKnockdown.IsIgnoreKnockdown => ignoreKnockdown;

        #region IEnemyInitializable 実装メソッド
        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // ビヘイビアツリーの初期化
            behaviourTree.InstantiateBehaviourTree(transform, false);
            
            // ステータスリセット条件のインスタンス化
            knockdownCondition = GameObject.Instantiate(knockdownConditionPrefab, transform);
            // The subscription is tied to this component's lifetime, not to the condition child's.
            // Each satisfaction pairs a status enable with a status disable in the switch
            // callback.
            knockdownCondition.OnConditionSatisfied()
                .TakeUntilDestroy(this) // 破棄された場合は強制的に購読停止させる
                .Subscribe(_ =>
                {
                    // ステータス変更イベント投げる
                    eventSender.SetEnable(knockdownStatusId, true);

                    // ビヘイビアツリー遷移
                    enemyBehaviour.SwitchBehaviourTree(behaviourTree.Tree, () =>
                    {
                        // ステータス解除
                        eventSender.SetEnable(knockdownStatusId, false);

                    }, null);
                });
        }
        #endregion IEnemyInitializable 実装メソッド

        /// <summary>
        /// The condition object is a child of this transform, so it is destroyed with the enemy.
        /// Clearing the field only drops the reference.
        /// </summary>
        private void OnDestroy()
        {
            #region 依存オブジェクトの解放
            enemyBehaviour = null;
            eventSender = null;
            knockdownCondition = null;
            #endregion 依存オブジェクトの解放

            behaviourTree.Dispose();
        }
    }
}
