/*
 * From Update, sends the inspector volume to the chosen AudioMixer parameter, but only when it
 * differs from the last value applied.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Gardador.SBW
{
    /// <summary>
    /// 音量設定テスター
    /// 現在の値よりも設定値が異なった場合のみ更新
    /// </summary>
    public class VolumeSettingTester : MonoBehaviour
    {
        [SerializeField] private AudioMixer audioMixer;
        [SerializeField]  private string volumeParamName = AudioMixerExtension.SE_MasterVolume;
        [SerializeField] [Range(0, 1)]      private float  volume = 1;
        /// <summary>
        /// -1 lies outside the 0 to 1 range, so the first Update always applies the volume.
        /// </summary>
        private float currentVolume = -1; // 初期値はあえて変な値

        private void Update()
        {
            if (audioMixer == null)
            {
                return;
            }

            // Approximately compares with a small tolerance, so changes within float precision are
            // not sent again.
            if (Mathf.Approximately(currentVolume, volume))
            {
                return;
            }
            
            audioMixer.SetVolume(volumeParamName, volume);
            currentVolume = volume;
        }
    }
}
