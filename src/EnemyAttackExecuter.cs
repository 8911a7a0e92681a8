/*
 * Runs enemy attacks set up as serialized entries, each pairing an attack ID, an animation number,
 * a behaviour tree and an optional condition prefab. InitializeEnemy must run first so each entry
 * builds its tree and condition under the enemy's transform. An attack starts either by ID or,
 * while a player is detected, as the first entry whose condition passes. Both paths record the
 * current entry, stop locomotion and play its tree. FinalizeAttack stops that tree, clears the
 * current entry and resets attack animation and hit triggers.
 */
using System;
using System.Collections.Generic;
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [Serializable]
    public class EnemyAttackEntry : IDisposable
    {
        /// <summary>
        /// 攻撃ID
        /// </summary>
        [SerializeField]
        private EnemyAttackId attackId = null;

        public EnemyAttackId AttackId => attackId;

        /// <summary>
        /// 再生するアニメーション番号
        /// </summary>
        [SerializeField]
        private int animationNo = 0;

        /// <summary>
        /// アニメーション番号
        /// </summary>
        public int AnimationNo => animationNo;

        /// <summary>
        /// 攻撃ビヘイビア
        /// </summary>
        [SerializeField]
        private BehaviourTreeInstantiator attackBehaviour = null;

        /// <summary>
        /// 攻撃を実行する条件
        /// </summary>
        [SerializeField]
        private EnemyCondition conditionPrefab = null;
        /// <summary>
        /// The scene instance made from conditionPrefab. Without a prefab it stays null and the
        /// entry can be started only by ID.
        /// </summary>
        private EnemyCondition condition = null;

        /// <summary>
        /// Must run before StartAttack, which plays the Tree built here.
        /// </summary>
        public void Init(Transform tr)
        {
            attackBehaviour.InstantiateBehaviourTree(tr, false);
            if (conditionPrefab != null)
            {
                condition = UnityEngine.Object.Instantiate(conditionPrefab, tr);
            }
        }

        /// <summary>
        /// The playing tree is returned so the caller can follow or control it.
        /// </summary>
        public BehaviourTree StartAttack()
        {
            attackBehaviour.Tree.Play();
            return attackBehaviour.Tree;
        }

        public bool EvaluateCondition()
        {
            if (condition == null) return false;
            return condition.Evaluate();
        }

        /// <summary>
        /// Counts as attacking whenever the tree exists and is not in the Stopping state.
        /// </summary>
        public bool IsAttacking()
        {
            if (attackBehaviour == null) return false;
            if (attackBehaviour.Tree == null) return false;

            return attackBehaviour.Tree.playState != PlayState.Stopping;
        }

        public void FinalizeAttack()
        {
            if (attackBehaviour == null) return;
            if (attackBehaviour.Tree == null) return;

            attackBehaviour.Tree.Stop();
        }

        public void Dispose()
        {
            attackBehaviour.Dispose();
        }
    }

    /// <summary>
    /// 敵キャラクタの攻撃を実行する
    /// </summary>
    public class EnemyAttackExecuter : MonoBehaviour, IEnemyAttackExecuter, IEnemyAttackState, IEnemyInitializable
    {
        /// <summary>
        /// 攻撃種類リスト
        /// </summary>
        [SerializeField]
        private List<EnemyAttackEntry> attackList = null;

        /// <summary>
        /// プレイヤーの検知情報
        /// </summary>
        [Inject]
        private IDetectedPlayer detectedPlayer = null;

        /// <summary>
        /// エージェント
        /// </summary>
        [Inject]
        private ILocomotorAgent agent = null;

        /// <summary>
        /// エネミー攻撃アニメーション
        /// </summary>
        [Inject]
        private IEnemyAttackAnimation attackAnimation = null;

        /// <summary>
        /// エネミー攻撃のトリガーコンポーネント管理
        /// </summary>
        [Inject]
        private IEnemyAttackTriggerGroupController attackTriggerGroupController = null;

        /// <summary>
        /// 現在の攻撃の情報
        /// </summary>
        private EnemyAttackEntry current = null;

        /// <summary>
        /// Every entry is initialized against the same enemy transform.
        /// </summary>
        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            var tr = enemyObject.transform;
            foreach (var attackEntry in attackList)
            {
                attackEntry.Init(tr);
            }
        }

        /// <summary>
        /// Logs and returns null if an attack is still current or no entry matches. Otherwise the
        /// first entry whose AttackId equals id is started.
        /// </summary>
        BehaviourTree IEnemyAttackExecuter.ExecuteAttack(EnemyAttackId id)
        {
            if (current != null)
            {
                Debug.LogError("ExecuteAttack 攻撃中に他の攻撃を実行しようとした。" + id.name);
                return null;
            }

            foreach (var entry in attackList)
            {
                if (entry.AttackId == id)
                {
                    return Execute(entry);
                }
            }

            Debug.LogError("ExecuteAttack AttackIdに対応した攻撃がみつかりません。" + id.name);
            return null;
        }

        /// <summary>
        /// List order sets priority: the first entry whose condition passes is started, and later
        /// ones are not evaluated.
        /// </summary>
        bool IEnemyAttackExecuter.TryStartAttack()
        {
            if (detectedPlayer.DetectedPlayer == null) return false;

            foreach (var attack in attackList)
            {
                if (attack.EvaluateCondition())
                {
                    Execute(attack);
                    return true;
                }
            }

            return false;
        }

        private BehaviourTree Execute(EnemyAttackEntry attack)
        {
            // current is set before the tree plays, so IEnemyAttackState sees the attack right
            // away.
            current = attack;
            agent.StopAllLocomotionBehavior();
            return current.StartAttack();
        }

        /// <summary>
        /// current stays set after its tree stops until FinalizeAttack runs; in that gap
        /// IsAttacking is false and Id is null.
        /// </summary>
        bool IEnemyAttackState.IsAttacking() => current != null && current.IsAttacking();
        EnemyAttackId IEnemyAttackState.Id => (current != null && current.IsAttacking()) ? current.AttackId : null;

        /// <summary>
        /// Animation and hit triggers are reset even when no attack is current.
        /// </summary>
        void IEnemyAttackExecuter.FinalizeAttack()
        {
            if (current != null)
            {
                current.FinalizeAttack();
                current = null;
            }

            attackAnimation.ResetAttackAnimation();
            attackTriggerGroupController.DisableAllTrigger();
        }

        /// <summary>
        /// Returns 0 when no attack is current.
        /// </summary>
        int IEnemyAttackExecuter.GetCurrentAttackAnimationNo()
        {
            if (current == null) return 0;
            return current.AnimationNo;
        }

        /// <summary>
        /// Releases each entry's behaviour tree when the executer goes away.
        /// </summary>
        public void OnDestroy()
        {
            foreach (var entry in attackList)
            {
                entry.Dispose();
            }
        }
    }
}
