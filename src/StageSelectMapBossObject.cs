/*
 * Plays the boss's entry on the stage select map, and shows or hides the boss. The entry enables a
 * virtual camera, waits, loads an effect and attaches it to the camera's follow target. It starts
 * a camera shake without awaiting it, scales the boss up from zero, waits again, and then disables
 * the camera, destroys the effect and releases the loaded asset. All timings come from
 * BossEntryAnimationSetting, and the camera is disabled in Awake so it takes over only during the
 * entry.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.AddressableAssets;
using DG.Tweening;
using System.Threading;
using Cysharp.Threading.Tasks.Linq;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// StageSelectのマップにあるボスゴジラオブジェクト。
    /// 登場演出の再生やプレハブの表示、非表示を行う。
    /// </summary>
    public class StageSelectMapBossObject : MonoBehaviour, IStageSelectMapBossObject
    {
        [SerializeField] private CinemachineVirtualCamera virtualCamera;

        [Inject] private IStageSelectMapSettingData stageSelectMapSettingData;

        private readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();

        /// <summary>
        /// アクティブ状態の切り替え
        /// </summary>
        /// <param name="isActive">アクティブ状態にするかどうか</param>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// ボスゴジラオブジェクトの登場演出を再生
        /// </summary>
        public async UniTask PlayEntryAnimationAsync(CancellationToken token = default)
        {
            var setting = stageSelectMapSettingData.BossEntryAnimationSetting;

            virtualCamera.gameObject.SetActive(true);
            await UniTask.Delay(System.TimeSpan.FromSeconds(setting.StartDelaySeconds), false, PlayerLoopTiming.Update, token);

            var effectPrefab = await assetLoader.LoadAsync<GameObject>(setting.EffectPrefabReference);
            if (effectPrefab == null)
            {
                Debug.LogError("エフェクトのPrefabが見つかりませんでした");
                // If the load fails, the method returns with the virtual camera still active and
                // the boss not yet shown.
                return;
            }
            // The effect is parented to the camera's follow target at local zero, so it moves with
            // that target.
            var effect = Instantiate(effectPrefab, virtualCamera.m_Follow);
            effect.transform.localPosition = Vector3.zero;

            // The shake waits its start delay, plays the sound, applies the noise gains for
            // ShakeDuration and then sets them back to zero. It shares the entry's cancellation
            // token.
            async UniTask Shake()
            {
                var basicMultiChannelPerlin = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                var shakeSetting = stageSelectMapSettingData.BossEntryAnimationSetting;

                await UniTask.Delay(System.TimeSpan.FromSeconds(shakeSetting.ShakeStartDeleySconds), false, PlayerLoopTiming.Update, token);

                MasterAudio.PlaySound(shakeSetting.SoundEffectName);

                basicMultiChannelPerlin.m_AmplitudeGain = shakeSetting.ShakeAmplitudeGain;
                basicMultiChannelPerlin.m_FrequencyGain = shakeSetting.ShakeFrequencyGain;

                await UniTask.Delay(System.TimeSpan.FromSeconds(shakeSetting.ShakeDuration), false, PlayerLoopTiming.Update, token);

                basicMultiChannelPerlin.m_AmplitudeGain = 0;
                basicMultiChannelPerlin.m_FrequencyGain = 0;
            }

            Shake().Forget();

            SetActive(true);
            // The object is activated first so the tween is visible. From() animates the scale
            // from 0 up to its current scale.
            await transform.DOScale(0, setting.Duration).SetEase(setting.Ease).From().WithCancellation(token);
            await UniTask.Delay(System.TimeSpan.FromSeconds(setting.EndDelaySeconds), false, PlayerLoopTiming.Update, token);

            virtualCamera.gameObject.SetActive(false);
            Destroy(effect);
            // The asset is released only after its instance has been destroyed.
            assetLoader.Release(setting.EffectPrefabReference);
        }

        private void Awake()
        {
            virtualCamera.gameObject.SetActive(false);
        }
    }
}
