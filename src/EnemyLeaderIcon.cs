/*
 * Shows a pooled leader icon above an enemy. AssignPool stores the callback that returns the icon
 * to its pool and hides the icon. AssignTargetEnemy then polls every frame until the enemy reports
 * Started, and Attach binds the PositionConstraint to the transform labelled headLabel, or returns
 * the icon to the pool if that transform is missing. While attached, Update hides the icon while
 * the enemy is frozen. Once the enemy is dead, Update clears the constraint, hides the icon and
 * hands it back to the pool.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Animations;

namespace Gardador.SBW
{
    /// <summary>
    ///　リーダーアイコンの実装
    /// </summary>
    public class EnemyLeaderIcon : MonoBehaviour
    {
        // 表示対象のオブジェクト
        [SerializeField] private GameObject icon = default;

        // リーダーアイコンが付く出位置
        // 主に2足歩行であれば頭の位置、機械系であれば設置位置となる
        // モデルの中央部からとかは、主にカプセルの位置ごとの差異なので、
        // モデルの指定した位置から調査して設置する方を優先し、
        // なかった場合に設置位置で調整していく方針をとる
        [SerializeField] private EnemyTransformId headLabel = default;

        [SerializeField] private PositionConstraint positionConstraint;

        private System.IDisposable startDisposer;
        private System.Action releaseToPoolAction;
        private EnemyBehaviour enemyBehaviour;

        /// <summary>
        /// 凍っていたか
        /// </summary>
        private bool isFrozen;

        public void AssignPool(System.Action releaseToPool)
        {
            releaseToPoolAction = releaseToPool;
            icon.SetActive(false);
        }

        /// <summary>
        /// AssignPool must have run first, because Attach may call releaseToPoolAction straight
        /// away. Polling uses this component's Update stream, so it only advances while this
        /// component is active and enabled.
        /// </summary>
        public void AssignTargetEnemy(EnemyBehaviour enemyBehaviour)
        {
            // プールから出された時は、まだEnemyInstantiatorの初期化前而して
            // EnemyBehaviourの初期化が行われていない可能性がある為、
            // Startを監視する
            startDisposer = this.UpdateAsObservable()
                .Where(_ => enemyBehaviour.Started)
                .Subscribe(_ =>
                {
                    Attach(enemyBehaviour);
                    // Disposing inside its own callback stops the polling after the first frame on
                    // which Started is true.
                    startDisposer.Dispose();
                    startDisposer = null;
                });
        }

        private void Attach(EnemyBehaviour enemyBehaviour)
        {
            // 指定したTransformを探す
            // 見つからない場合は返却
            Transform attach = enemyBehaviour.TransformFinder.FindTransform(headLabel);
            if(attach == null)
            {
                releaseToPoolAction();
                return;
            }

            this.enemyBehaviour = enemyBehaviour;

            // 指定したTransformに追従する
            var constraint = new ConstraintSource();
            constraint.sourceTransform = attach;
            constraint.weight = 1f;
            // Writing source 0 with weight 1 makes the icon follow the found transform, replacing
            // whatever target the pooled icon followed before.
            positionConstraint.SetSource(0, constraint);

            // 凍っていたかどうかを記録しておく
            isFrozen = enemyBehaviour.Freezable.IsFrozen;

            icon.SetActive(true);
        }

        private void Update()
        {
            if(enemyBehaviour == null)
            {
                //なにもしない
                return;
            }

            // (死んだ|読み込み済みゲームオブジェクトを再利用した)
            // 死んだら返却する
            if(enemyBehaviour.Dead.IsDead)
            {
                // Source 0 is cleared with zero weight so the pooled icon no longer follows the
                // dead enemy. Nulling enemyBehaviour keeps Update idle until the next Attach.
                var constraint = new ConstraintSource();
                constraint.sourceTransform = null;
                constraint.weight = 0;
                positionConstraint.SetSource(0, constraint);

                enemyBehaviour = null;
                icon.SetActive(false);
                releaseToPoolAction();
                return;
            }

            if (enemyBehaviour.Freezable.IsFrozen != isFrozen)
            {
                isFrozen = enemyBehaviour.Freezable.IsFrozen;
                icon.SetActive(!isFrozen);
            }
        }

        /// <summary>
        /// The polling subscription is still alive here only if the target never reported Started.
        /// </summary>
        private void OnDestroy()
        {
            if(startDisposer != null)
            {
                startDisposer.Dispose();
                startDisposer = null;
            }
        }
    }
}
