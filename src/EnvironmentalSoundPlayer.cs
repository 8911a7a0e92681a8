/*
 * Plays the serialized environmental sound group when the object starts and fades it out on
 * destroy. One ManuallySoundPlayer is kept for the component's whole life.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnvironmentalSoundPlayer : MonoBehaviour
    {
        [SerializeField]
        [SoundGroup]
        string environmentalSE = "";

        ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        private void Start()
        {
            this.soundPlayer.Play(this.environmentalSE);
        }
        private void OnDestroy()
        {
            soundPlayer.FadeOut();
        }
    }
}
