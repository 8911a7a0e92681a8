/*
 * Plays the chosen sound group at this object's position each time the object is enabled,
 * including its first activation, without keeping a handle to the sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    /// <summary>
    /// オブジェクトがアクティブになったときにSEを鳴らす
    /// </summary>
    public class OnActivePlaySE : MonoBehaviour
    {
        [SerializeField] [SoundGroupAttribute] private string soundGroupName;

        private void OnEnable()
        {
            MasterAudio.PlaySound3DAtVector3AndForget(soundGroupName, transform.position);
        }
    }
}
