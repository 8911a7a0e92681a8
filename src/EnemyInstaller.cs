/*
 * Registers the enemy services with this Zenject container so that components resolved from it can
 * receive them through [Inject].
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     敵管理クラスをインンストールします。
    /// </summary>
    public class EnemyInstaller : MonoInstaller<EnemyInstaller>
    {
        /// <summary>
        /// BindInterfacesTo binds each class under all of its interfaces, and AsSingle makes one
        /// shared instance per container. For example, the single EnemyDead serves
        /// IEnemyDeadController, IEnemyDeadState, IEnemyInitializable and IDisposable.
        /// </summary>
        public override void InstallBindings()
        {
            // 敵ダメージ計算クラスをインストール
            Container.BindInterfacesTo<EnemyDamageCalculator>().AsSingle();

            // 敵ダメージフィルター評価クラスをインストール
            Container.BindInterfacesTo<EnemyDamageFilterEvaluator>().AsSingle();

            // 敵ダメージ判定グループ群クラスをインストール
            Container.BindInterfacesTo<EnemyDamageTriggerGroupDictionary>().AsSingle();

            // 敵参照用Transform群クラスをインストール
            Container.BindInterfacesTo<EnemyTransformListDictionary>().AsSingle();

            // 敵攻撃ダメージ判定グループ群クラスをインストール
            Container.BindInterfacesTo<EnemyAttackTriggerGroupDictionary>().AsSingle();

            // 敵死亡状態クラスをインストール
            Container.BindInterfacesTo<EnemyDead>().AsSingle();

            // 敵プレハブインスタンスクラスをインストール
            Container.BindInterfacesTo<EnemyPrefabInstantiator>().AsSingle();

            // ガジェット発射クラスをインストール
            Container.BindInterfacesTo<EnemyGadgetSpawner>().AsSingle();

            // 敵ステータス設定クラスをインストール
            Container.BindInterfacesTo<EnemyStatusSetter>().AsSingle();

            // 自身のオブジェクトクラスをインストール
            Container.BindInterfacesTo<EnemyGameObjectSelf>().AsSingle();

            // 敵アニメーションイベントをインストール
            Container.BindInterfacesTo<EnemyAnimationEventDictionary>().AsSingle();
        }
    }
}
