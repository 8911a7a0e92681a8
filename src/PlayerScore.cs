/*
 * Holds a player's score, kept between 0 and 99999999 whether it is set outright or changed by a
 * delta.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerScore
    {
        public int Score { get; private set; }

        /// <summary>
        /// 絶対値でスコアをセット
        /// </summary>
        public void SetScore(int value)
        {
            Score = Mathf.Clamp(value, 0, 99999999);
        }

        /// <summary>
        /// 加算方式でスコアをセット。マイナスを渡すことで、減算も可能。
        /// </summary>
        public void AddScore(int value)
        {
            // Clamping applies to the sum: a score of 10 plus -25 stores 0.
            SetScore(Score + value);
        }
    }
}
