/*
 * Turns force-carrying damage into knockback for an enemy. InitializeEnemy builds the knockback
 * behaviour tree and subscribes to the injected damage stream. Each message that passes
 * CanTransition and IsKnockbackDamage is converted to a force, scaled by the vertical and
 * horizontal resistances, and handed to StartKnockback. StartKnockback records the force and wait
 * time, which the tree can read through IEnemyStateKnockback, then switches the enemy onto the
 * tree with a callback that clears the knockback flag.
 */
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     被ダメージ処理を管理クラス
    /// </summary>
    public class EnemyKnockback : MonoBehaviour, IEnemyKnockbackController, IEnemyStateKnockback, IEnemyInitializable
    {
        //　ノックバック停止時間
        [SerializeField] private float duration = 3f;

        //　ノックバックを無効にするかどうか
        [SerializeField] private bool ignoreKnockback;

        // 移動用ビヘイビアツリー
        [SerializeField] private BehaviourTreeInstantiator behaviourTree;

        // 浮かせ抵抗（Y軸）
        [Range(0.0f, 1.0f), Header("吹っ飛び抵抗（Y軸）")][SerializeField]
        private float verticalKnockBackResist = 0f;

        // 浮かせ抵抗（XZ軸）
        [Range(0.0f, 1.0f), Header("吹っ飛び抵抗（XZ軸）")][SerializeField]
        private float horizontalKnockBackResist = 0f;

        [Inject] private IEnemyBehaviour enemyBehaviour;

        [Inject] private IEnemyDamageObservable enemyStatusObservable;

        [Inject] private IEnemyDeadState enemyStatus;

        [Inject] private ILocomotorAgent locomotor;

        [Inject] private IEnemyFreezable enemyFreezable;

        // ドリルキック専用の吹き飛ばし設定(ドリルキックのショックウェーブ以外で吹き飛ばないように制限する)
        [SerializeField] private bool drillKickShockWaveOnly = false;

        // ノックバック中かどうか
        private bool isOnKnockBack;

        // ノックバックベクトル
        private Vector3 knockbackForce;

        // ノックバックを行うベクトルの起動待機時間
        private float knockbackWaitDuration;


        /// <summary>
        /// These expose the values written by StartKnockback, together with the two switches, to
        /// readers of IEnemyStateKnockback.
        /// </summary>
        float IEnemyStateKnockback.KnockbackWaitDuration => knockbackWaitDuration;
        Vector3 IEnemyStateKnockback.KnockbackForce => knockbackForce;
        bool IEnemyStateKnockback.IsOnKnockBack => isOnKnockBack;
        bool IEnemyStateKnockback.IsIgnoreKnockback => ignoreKnockback;
        bool IEnemyStateKnockback.DrillKickShockWaveOnly => drillKickShockWaveOnly;


        /// <summary>
        /// This overrides the Inspector value at runtime, and CanTransition reads it on every
        /// damage message.
        /// </summary>
        void IEnemyKnockbackController.SetIgnoreKnockback(bool ignoreKnockback)
        {
            this.ignoreKnockback = ignoreKnockback;
        }

        void IEnemyKnockbackController.SetDrillKickShockWaveOnly(bool drillKickShockWaveOnly)
        {
            this.drillKickShockWaveOnly = drillKickShockWaveOnly;
        }

        void IEnemyKnockbackController.StartKnockback(Vector3 force, float waitDuration)
        {
            isOnKnockBack = true;
            knockbackForce = force;
            locomotor.ResetRotation();
            knockbackWaitDuration = waitDuration;

            // StartKnockback has no guard, so a new hit during a knockback overwrites the force
            // and wait time and switches again. isOnKnockBack is cleared only by this callback.
            enemyBehaviour.SwitchBehaviourTree(behaviourTree.Tree, () =>
            {
                isOnKnockBack = false;
            }, null);
        }

        #region IEnemyInitializable 実装メソッド

        /// <summary>
        /// This must run before damage arrives so the tree exists when a switch happens. The
        /// subscription ends when this component is destroyed.
        /// </summary>
        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // ビヘイビアツリーの初期化
            behaviourTree.InstantiateBehaviourTree(transform, false);

            // OnDamageを購読受付
            enemyStatusObservable.OnDamage()
                .TakeUntilDestroy(this)
                .Where(damageMessage => CanTransition() &&
                            IsKnockbackDamage(damageMessage)
                        )
                .Subscribe(damageMessage =>
                {
                    // The serialized duration becomes the wait time here. Other callers of
                    // StartKnockback pass their own.
                    var force = DamageToKnockbackForce(damageMessage);
                    ((IEnemyKnockbackController)this).StartKnockback(ApplyResistKnockBackForce(force), duration);
                });
        }

        /// <summary>
        ///     ビヘイビアツリーを遷移しても良いかどうか
        /// </summary>
        /// <returns></returns>
        private bool CanTransition()
        {
            // ノックバック無視状態であれば遷移しない
            if (ignoreKnockback) return false;

            // 死んでいたら遷移しない
            if (enemyStatus.IsDead) return false;

            // 凍っていたら遷移しない
            if (enemyFreezable.IsFrozen) return false;

            // Reached only when knockback is not ignored and the enemy is alive and not frozen. A
            // knockback already in progress does not block a new one.
            return true;
        }

        /// <summary>
        ///     ノックバック判定
        /// </summary>
        /// <returns></returns>
        private bool IsKnockbackDamage(IEnemyDamageMessage damageMessage)
        {
            // With drillKickShockWaveOnly set, only DrillKickShockWaveDamage passes, and
            // AddForceDamage and ExplosionForceDamage are ignored.
            if (drillKickShockWaveOnly)
            {
                // 1. ドリルキックのショックウェーブ
                if (damageMessage.Damage is DrillKickShockWaveDamage) return true;
                return false;
            }

            // 2. 力を加える
            if (damageMessage.Damage is AddForceDamage) return true;

            // 3. 爆発的力を加える
            if (damageMessage.Damage is ExplosionForceDamage) return true;

            return false;
        }

        /// <summary>
        ///     ダメージからノックバックベクトルを算出する
        /// </summary>
        private Vector3 DamageToKnockbackForce(IEnemyDamageMessage damageMessage)
        {
            // 1. 力を加える
            if (damageMessage.Damage is AddForceDamage) return ((AddForceDamage)damageMessage.Damage).Force;

            // 2. 爆発的力を走行方向に変換
            if (damageMessage.Damage is ExplosionForceDamage)
            {
                var explosionForce = (ExplosionForceDamage)damageMessage.Damage;
                var forward = this.transform.position - explosionForce.Force.Center;
                // The direction runs from the explosion centre to this enemy on the XZ plane and
                // is scaled by HorizontalForce. Y is then replaced by UpwardModifier rather than
                // scaled. For example, centre (0,0,0), enemy (3,5,4), HorizontalForce 10 and
                // UpwardModifier 2 give (6,2,8). An enemy exactly at the centre gets
                // (0,UpwardModifier,0).
                forward.y = 0;
                var horizontalVec = forward.normalized * explosionForce.Force.HorizontalForce;
                horizontalVec.y = explosionForce.Force.UpwardModifier;

                return horizontalVec;
            }

            // Any other damage type gives zero force. A drill-kick shockwave lands here unless its
            // type derives from one of the two types above.
            return Vector3.zero;
        }

        /// <summary>
        ///     ベクトルをノックバック抵抗値と計算する
        /// </summary>
        /// <param name="force"></param>
        /// <returns></returns>
        private Vector3 ApplyResistKnockBackForce(Vector3 force)
        {
            // Y軸力
            var forceY = Vector3.Scale(Vector3.up, force) * (1 - verticalKnockBackResist);

            // XZ軸力
            var forceXZ = Vector3.Scale(new Vector3(1, 0, 1), force) * (1 - horizontalKnockBackResist);

            // Each axis is scaled by 1 minus its resist. For example, force (6,2,8) with vertical
            // 0.5 and horizontal 0.25 becomes (4.5,1,6). A resist of 1 removes that axis entirely.
            return forceY + forceXZ;
        }
        #endregion IEnemyInitializable 実装メソッド


        private void OnDestroy()
        {
            behaviourTree.Dispose();
        }
    }
}
