/*
 * Timeline marker that names a MasterAudio sound group. As an INotification, it reaches
 * notification receivers such as SoundEffectReciever.
 */
using System.ComponentModel;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Gardador.SBW
{
    [System.Serializable]
    [DisplayName("SE再生マーカー")]
    public class SoundEffectMarker : Marker, INotification
    {
        /// <summary>
        /// The id is fixed, so every marker of this type carries the same id.
        /// </summary>
        public PropertyName id => new PropertyName("method");

        [SoundGroupAttribute]
        [SerializeField]
        public string soundName = "";
    }
}
