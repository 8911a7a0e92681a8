/*
 * Tuning for a boss entry animation: tween ease and duration, start and end delays in seconds, a
 * sound effect name, shake gains, shake start delay and length, and an effect prefab reference.
 */
using DG.Tweening;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IBossEntryAnimationSetting
    {
        Ease Ease { get; }

        float Duration { get; }

        float StartDelaySeconds { get; }

        float EndDelaySeconds { get; }

        string SoundEffectName { get; }

        float ShakeAmplitudeGain { get; }

        float ShakeFrequencyGain { get; }

        float ShakeStartDeleySconds { get; }

        float ShakeDuration { get; }

        AssetReferenceGameObject EffectPrefabReference { get; }
    }
}
