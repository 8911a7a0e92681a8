/*
 * Counts pause requests: the first Pause asks TimeScaleManager to add a time scale of 0, and the
 * last UnPause, bringing the count back to zero, removes it again. SetupParam resets the count
 * without touching the time scale.
 */
using UnityEngine;

namespace Gardador
{
    /// <summary>
    /// ポーズ機能挿入する共通コード
    /// </summary>
    public class PauseManager : SingletonMonoBehaviour<PauseManager>
    {
        int pauseCount = 0;

        public void SetupParam()
        {
            this.pauseCount = 0;
        }

        /// <summary>
        /// ポーズを開始
        /// </summary>
        public void Pause()
        {
            if (pauseCount == 0)
            {
                TimeScaleManager.Instance.AddTimeScale(0f);
            }
            ++pauseCount;
        }

        /// <summary>
        /// ポーズを解除
        /// </summary>
        public void UnPause(bool isForce = false)
        {
            // Extra UnPause calls are ignored, so the count never goes negative.
            if (pauseCount == 0)
            {
                return;
            }

            --pauseCount;
            // Force releases the pause at once, however many Pause calls are outstanding. Example:
            // after three Pause calls, UnPause(true) removes the 0 scale and sets the count to 0.
            if (isForce || pauseCount <= 0)
            {
                TimeScaleManager.Instance.RemoveTimeScale(0f);
                pauseCount = 0;
            }
        }

        /// <summary>
        /// ポーズ中かどうか
        /// </summary>
        public bool IsPause()
        {
            return (pauseCount > 0);
        }

        public bool PauseCheck()
        {
            // True only for a count of 2 or more; after a single Pause it returns false.
            if (pauseCount > 1)
            {
                // ポーズを解除できる状態か確認する
                // １回からpauseCountを引くと、0になるのでポーズを解除できる状態
                return true;
            }
            return false;
        }

    }
}
