/*
 * Tracks bullets as a float so recharging can add fractions. The whole-bullet count is read by
 * flooring, and the stored value is kept between zero and the maximum.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerBulletRemaining
    {
        public int MaxCount { get; private set; }
        /// <summary>
        /// E.g. a stored 2.7 reads as 2, so IsFull turns true only once the stored value reaches
        /// MaxCount.
        /// </summary>
        public int Remaining => Mathf.FloorToInt(RemainingInternal);
        public float RemainingInternal { get; private set; }
        public bool IsFull => Remaining >= MaxCount;

        /// <summary>
        /// Changing the maximum does not reclamp the stored value; the next add or fill does.
        /// </summary>
        public void SetMaxCount(int value)
        {
            MaxCount = value;
        }

        public void FillMax()
        {
            SetRemaining(MaxCount);
        }

        public void AddRemaining(float value)
        {
            SetRemaining(RemainingInternal + value);
        }

        private void SetRemaining(float value)
        {
            RemainingInternal = Mathf.Clamp(value, 0f, MaxCount);
        }
    }
}
