/*
 * Inspector-edited timing, easing, sound and shake values for the stage select map animations,
 * gathered into one asset. Two serializable classes group the world symbol timings and the boss
 * entry animation. The asset holds one boss setting and two symbol settings, one of which is kept
 * separately for the first world. Every value is read back through interface properties, and
 * nothing here computes or checks them.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// Three display and wait times, in seconds, for a world symbol animation; no range is
    /// enforced.
    /// </summary>
    [Serializable]
    public class WorldSymbolAnimationSetting : IWorldSymbolAnimationSetting
    {
        [SerializeField] private float symbolShowedTimeSeconds;
        [SerializeField] private float showWaitTimeSeconds;
        [SerializeField] private float hideWaitTimeSeconds;

        public float SymbolShowedTimeSeconds => symbolShowedTimeSeconds;
        public float ShowWaitTimeSeconds => showWaitTimeSeconds;
        public float HideWaitTimeSeconds => hideWaitTimeSeconds;
    }

    [Serializable]
    public class BossEntryAnimationSetting : IBossEntryAnimationSetting
    {
        [SerializeField] private Ease ease;
        [SerializeField] private float duration;
        [SerializeField] private float startDelaySeconds;
        [SerializeField] private float endDelaySeconds;
        /// <summary>
        /// SoundGroup makes the inspector offer Master Audio sound group names for this string.
        /// </summary>
        [SoundGroup]
        [SerializeField] private string soundEffectName;
        [SerializeField] private float shakeAmplitudeGain;
        [SerializeField] private float shakeFrequencyGain;
        [SerializeField] private float shakeStartDeleySconds;
        [SerializeField] private float shakeDuration;
        /// <summary>
        /// Only the Addressables reference is stored; nothing in this class loads it.
        /// </summary>
        [SerializeField] private AssetReferenceGameObject effectPrefabReference;

        public Ease Ease => ease;
        public float Duration => duration;
        public float StartDelaySeconds => startDelaySeconds;
        public float EndDelaySeconds => endDelaySeconds;
        public string SoundEffectName => soundEffectName;
        public float ShakeAmplitudeGain => shakeAmplitudeGain;
        public float ShakeFrequencyGain => shakeFrequencyGain;
        public float ShakeStartDeleySconds => shakeStartDeleySconds;
        public float ShakeDuration => shakeDuration;
        public AssetReferenceGameObject EffectPrefabReference => effectPrefabReference;
    }

    [CreateAssetMenu(fileName = "StageSelectMapSettingData", menuName = "Gardador/SBW/StageSelectMapSettingData")]
    public class StageSelectMapSettingData : ScriptableObject, IStageSelectMapSettingData
    {
        [SerializeField] private WorldSymbolAnimationSetting worldSymbolAnimationSetting;
        /// <summary>
        /// A separate symbol setting for the first world, used alongside its own fade-in wait in
        /// firstWorldSymbolAnimationFadeInWaitTimeSeconds.
        /// </summary>
        [SerializeField] private WorldSymbolAnimationSetting firstWorldSymbolAnimationSetting;
        [SerializeField] private BossEntryAnimationSetting bossEntryAnimationSetting;
        [SerializeField] private float firstWorldSymbolAnimationFadeInWaitTimeSeconds;
        [SerializeField] private float playerShowWaitTimeSeconds;
        /// <summary>
        /// The sound group name for the player show animation, chosen from the Master Audio groups
        /// in the inspector.
        /// </summary>
        [SoundGroup] [SerializeField] private string playerShowAnimationSoundName;

        public IWorldSymbolAnimationSetting WorldSymbolAnimationSetting =>
            worldSymbolAnimationSetting;

        public IWorldSymbolAnimationSetting FirstWorldSymbolAnimationSetting =>
            firstWorldSymbolAnimationSetting;

        public IBossEntryAnimationSetting BossEntryAnimationSetting => bossEntryAnimationSetting;
        public float FirstWorldSymbolAnimationFadeInWaitTimeSeconds =>
            firstWorldSymbolAnimationFadeInWaitTimeSeconds;

        public float PlayerShowWaitTimeSeconds => playerShowWaitTimeSeconds;
        public string PlayerShowAnimationSoundName => playerShowAnimationSoundName;
    }
}
