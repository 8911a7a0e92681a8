/*
 * Plays one sound group, either as a 2D sound at volume 1 or in 3D at this object's position. Both
 * methods take the name from GetSound, so a subclass that overrides it changes what both play; by
 * default it returns defaultSE.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// サウンドを扱うモノ
    /// </summary>
    public class SoundEffectUnit : MonoBehaviour
    {
        [SoundGroup][SerializeField] protected string defaultSE = "";

        /// <summary>
        /// サウンド再生
        /// </summary>
        public void PlaySoundAndForget()
        {
            MasterAudio.PlaySoundAndForget(GetSound(), 1f);
        }

        /// <summary>
        /// 3D空間で再生
        /// </summary>
        public void PlaySound3DAtVector3AndForget()
        {
            MasterAudio.PlaySound3DAtVector3AndForget(GetSound(), transform.position);
        }
        
        // 継受けて使う時はこちら
        public virtual string GetSound()
        {
            return defaultSE;
        }
    }
}
