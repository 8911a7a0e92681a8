/*
 * Switches between two particle emitters by resuming one and pausing the other: sign wind alone,
 * blast wind alone, or neither.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class WindEffect : MonoBehaviour
    {
        //予兆風パーティクル
        [SerializeField]
        ParticleEmmisionController signWind;

        //本物の風
        [SerializeField]
        ParticleEmmisionController blastWind;

        public void PlayBlastWind()
        {
            signWind.Pause();
            blastWind.Resume();
        }

        public void PlaySignWind()
        {
            signWind.Resume();
            blastWind.Pause();
        }

        public void Stop()
        {
            signWind.Pause();
            blastWind.Pause();
        }
    }
}
