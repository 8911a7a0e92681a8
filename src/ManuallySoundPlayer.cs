/*
 * Plays a MasterAudio sound by name and keeps its playing variation so it can be queried, faded
 * out or stopped later. If MasterAudio has not finished loading, playback waits until loading
 * completes and the BGMPlayer singleton exists. Null or empty names are ignored. FadeOut and Stop
 * forget the variation, so later calls do nothing until the next play.
 */
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class ManuallySoundPlayer
    {
        /// <summary> フェードアウトさせる時間 </summary>
        private static readonly float FadeTime = 0.5f;

        /// <summary>
        /// Holds only the variation from the latest successful play. A new play replaces it without
        /// stopping the earlier sound.
        /// </summary>
        private SoundGroupVariation soundGroup;

        public void Play(string soundName)
        {
            if (string.IsNullOrEmpty(soundName))
            {
                return;
            }

            if (!MasterAudioLoader.IsLoadCompleted())
            {
                WaitLoadingAndPlay(soundName);
                return;
            }

            PlayInternal(soundName);
        }

        private async void WaitLoadingAndPlay(string soundName)
        {
            //MasterAudioのロードを待つ
            await UniTask.WaitUntil(() => MasterAudioLoader.IsLoadCompleted());

            //MasterAudioのロード後にBGMPlayerが生成されるのでそれを待つ
            await UniTask.WaitUntil(() => SingletonMonoBehaviour<BGMPlayer>.Instance != null);

            PlayInternal(soundName);
        }

        private void PlayInternal(string soundName)
        {
            var result = MasterAudio.PlaySound(soundName);

            //nullは呼べない
            if (result != null)
            {
                soundGroup = result.ActingVariation;
            }
        }

        public bool IsPlaying => soundGroup != null && soundGroup.IsPlaying;

        public void FadeOut()
        {
            if (soundGroup != null)
            {
                soundGroup.FadeOutNowAndStop(FadeTime, null);
                soundGroup = null;
            }
        }

        public void Stop()
        {
            if (soundGroup != null)
            {
                soundGroup.Stop(false, false);
                soundGroup = null;
            }
        }
    }
}
