/*
 * Drives a coin counter display: set the text directly, or animate between two values with
 * optional per-step and completion callbacks.
 */
using System;

namespace Gardador.SBW
{
    public interface ISushiCoinCounterViewSetter
    {
        void SetText(int value);
        void PlayCoinTextAnimation(int from, int to, float duration, Action<int> onUpdate = null, Action onComplete = null);
        void PlayCoinTextAnimation();
        void StopCoinTextAnimation();
    }
}
