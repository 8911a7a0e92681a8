/*
 * Tracks how many leader enemies remain, as an observable count that callers raise by one, lower
 * by one or reset to zero.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// リーダーエネミーの数を管理する
    /// 個数をセットするのも、実際にカウントするのもここで行う
    /// </summary>
    public class LeaderEnemyCounter : ILeaderEnemyCountSetter, ILeaderEnemyCounter
    {
        private readonly ReactiveProperty<int> leftLeaderCount = new(0);

        public IReadOnlyReactiveProperty<int> LeftLeaderCount => leftLeaderCount;

        /// <summary>
        /// 残っているリーダーエネミーの数を１つ増やす
        /// </summary>
        public void IncrementLeftLeaderCount()
        {
            SetLeftLeaderCount(leftLeaderCount.Value + 1);
        }

        /// <summary>
        /// 残っているリーダーエネミーの数を1つ減らす
        /// </summary>
        public void DecrementLeftLeaderCount()
        {
            SetLeftLeaderCount(leftLeaderCount.Value - 1);
        }

        public void Reset()
        {
            SetLeftLeaderCount(0);
        }

        /// <summary>
        /// 残っているリーダーエネミーの数をセット
        /// </summary>
        private void SetLeftLeaderCount(int count)
        {
            // Clamped at zero, so decrementing at 0 leaves 0. Because ReactiveProperty skips equal
            // values, that case also sends no notification.
            leftLeaderCount.Value = Mathf.Max(0, count);
        }
    }
}
