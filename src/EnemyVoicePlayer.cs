/*
 * Plays one voice at a time through MasterAudio. Each PlayVoice stops the previous voice first, so
 * a null or empty name only stops playback.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyVoicePlayer : MonoBehaviour, IEnemyVoicePlayer
    {
        private PlaySoundResult playSoundResult;
        private string voice;

        public void PlayVoice(string voice)
        {
            StopVoice();

            this.voice = voice;
            if (string.IsNullOrEmpty(this.voice))
            {
                return;
            }

            playSoundResult = MasterAudio.PlaySound(voice);
        }

        private void StopVoice()
        {
            if (playSoundResult != null)
            {
                // Stops the variation that was playing the last voice, then forgets the result so
                // it is not stopped twice.
                playSoundResult.ActingVariation.Stop(false, false);
                playSoundResult = null;
            }
        }

        private void OnDestroy()
        {
            // Only drops the reference; the sound is not stopped here.
            playSoundResult = null;
        }
    }
}
