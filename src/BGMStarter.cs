/*
 * Starts a configured playlist through the BGMPlayer singleton, either automatically on Start when
 * isPlayOnStart is set or whenever Play is called.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// BGM再生オブジェクト
    /// </summary>
    public class BGMStarter : MonoBehaviour
    {
        [SerializeField] private bool isPlayOnStart = true;
        [DarkTonic.MasterAudio.Playlist] [SerializeField] private string playlistName;

        /// <summary>
        /// 開始時にBGM再生
        /// </summary>
        void Start()
        {
            if (isPlayOnStart)
            {
                PlayInternal();
            }
        }

        public void Play()
        {
            PlayInternal();
        }

        /// <summary>
        /// 再生
        /// </summary>
        private async void PlayInternal()
        {
            // Waits for both the MasterAudio scene and the BGMPlayer instance, since either may
            // still be coming up when this object starts.
            await UniTask.WaitUntil(() => MasterAudioLoader.IsLoadCompleted());
            await UniTask.WaitUntil(() => BGMPlayer.Instance != null);
            BGMPlayer.Instance.Play(playlistName);
        }
    }
}
