/*
 * Raises or restores Unity's background loading priority, tracking the state in a static flag so
 * repeated calls do nothing.
 */
#nullable enable
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     ロード高速化機能
    /// </summary>
    public static class LoadingFaster
    {
        /// <summary>
        ///     有効状態か？
        /// </summary>
        public static bool IsEnabled { get; private set; }

        /// <summary>
        ///     有効にします
        /// </summary>
        public static void Enable()
        {
            if (IsEnabled)
            {
                return;
            }

            // High lets asynchronous loading take more time per frame, at some cost to frame rate.
            Application.backgroundLoadingPriority = ThreadPriority.High;

            IsEnabled = true;
        }

        /// <summary>
        ///     無効にします
        /// </summary>
        public static void Disable()
        {
            if (IsEnabled == false)
            {
                return;
            }

            // Disable sets BelowNormal whatever the priority was before Enable.
            Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;

            IsEnabled = false;
        }
    }
}
