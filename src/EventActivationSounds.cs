/*
 * Starts a MasterAudio playlist through BGMPlayer when this object is enabled. This happens only
 * if playlist controllers exist, a BGMPlayer instance is present, the named playlist is not
 * already playing, and the injected demo movie reports that it is playing. On disable it stops BGM
 * only when isSoundStopDisabled is true.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Zenject;

namespace Gardador.SBW
{
    public class EventActivationSounds
        : MonoBehaviour
    {
        [PlaylistAttribute]
        [SerializeField]
        public string playlistName;

        [SerializeField]
        bool isSoundStopDisabled = false;

        [Inject]
        IDemoMovie demoMovie;

        void OnEnable()
        {
            // Both handlers return at once when no PlaylistController instance exists.
            if(PlaylistController.Instances.Count <= 0){
                return;
            }

            var bgmPlayer = BGMPlayer.Instance;

            if(bgmPlayer == null || bgmPlayer.IsPlaying(playlistName)) {
                return;
            }

            if(!demoMovie.IsPlaying()){
                return;
            }

            BGMPlayer.Instance.Play(playlistName);
        }

        void OnDisable()
        {
            if(PlaylistController.Instances.Count <= 0){
                return;
            }

            if(!isSoundStopDisabled){
                return;
            }

            BGMPlayer.Instance.Stop();
        }
    }
}
