/*
 * Stores which player index is the leader and can move leadership back to player 0 when the
 * leader's controller input is not assigned.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのリーダー条件(割り当て先)
    /// </summary>
    public class PlayerLeaderCondition : IPlayerLeaderConditionSetter, IPlayerLeaderCondition
    {
        /// <summary>
        /// プレイヤーのコントローラー管理
        /// </summary>
        [Inject]
        private IPlayerInputAssigner inputAssigner;

        /// <summary>
        /// 現在のリーダーの番号
        /// </summary>
        public int LeaderIndex { get; private set; }

        /// <summary>
        /// リーダープレイヤーの番号を指定する
        /// </summary>
        public void SetLeaderIndex(int index)
        {
            LeaderIndex = index;
        }

        /// <summary>
        /// 条件にリーダーのプレイヤーが上がっているか
        /// </summary>
        public void ValidateLeaderPlayer()
        {
            // 未割り当てならプレイヤー0をリーダーに変更（スプリットスクリーン時）
            if(!this.inputAssigner.GetInputAssign(LeaderIndex).IsAssigned)
            {
                // Example: with leader index 1 and player 1's input unassigned, the leader becomes
                // 0; an assigned leader is kept.
                SetLeaderIndex(0);
            }
        }
    }
}
