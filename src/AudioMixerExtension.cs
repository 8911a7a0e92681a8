/*
 * Sets exposed AudioMixer parameters from a linear volume of 0 to 1 by converting it to decibels
 * through SoundUtility. The three strings name the BGM, SE and voice master parameters.
 */
using UnityEngine.Audio;

namespace Gardador.SBW
{
    /// <summary>
    /// オーディオミキサー拡張
    /// </summary>
    public static class AudioMixerExtension
    {
        public static readonly string BGM_MasterVolume = "BGMMasterVolume";
        public static readonly string SE_MasterVolume = "SEMasterVolume";
        public static readonly string Voice_MasterVolume = "VoiceMasterVolume";
        
        /// <summary>
        /// 音量を変更
        /// </summary>
        /// <param name="volume">0～1で指定</param>
        public static void SetVolume(this AudioMixer audioMixer, string volumeParamName, float volume)
        {
            // Example: 1 becomes 0 dB and 0.5 becomes about -6 dB. A volume of 0 or below is
            // clamped to -80 dB.
            audioMixer.SetFloat(volumeParamName, SoundUtility.VolumeToDecibel(volume));
        }
    }
}
