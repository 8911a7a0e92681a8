/*
 * Keeps a single item's stack count clamped between 0 and 99 on every change.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテムの所持数を管理する
    /// </summary>
    public class ItemCounter
    {
        private static readonly int MaxStackCount = 99;

        public int Count { get; private set; }

        public void Add(int value)
        {
            SetCount(Count + value);
        }

        public void Sub(int value)
        {
            SetCount(Count - value);
        }

        /// <summary>
        /// Example: at a count of 95, Add(10) gives 99, and Sub(200) from any count gives 0.
        /// </summary>
        private void SetCount(int value)
        {
            Count = Mathf.Clamp(value, 0, MaxStackCount);
        }
    }
}
