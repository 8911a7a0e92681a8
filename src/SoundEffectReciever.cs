/*
 * Notification receiver that plays the sound group named by a SoundEffectMarker, fire-and-forget,
 * and ignores every other notification type.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class SoundEffectReciever
        : MonoBehaviour
        , INotificationReceiver
    {
        public void OnNotify(Playable origin, INotification notification, object context)
        {
            var marker = notification as SoundEffectMarker;

            if(marker == null){
                return;
            }

            MasterAudio.PlaySoundAndForget(marker.soundName);
        }
    }
}
