/*
 * An asset-based entry point for one-shot sounds: a null or empty name is ignored, and any other
 * name goes straight to MasterAudio.PlaySoundAndForget.
 */
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/PlaySoundMediator")]
    public class PlaySoundMediator : ScriptableObject
    {
        public void PlaySoundAndForget(string soundName)
        {
            if (string.IsNullOrEmpty(soundName)) return;
            MasterAudio.PlaySoundAndForget(soundName);
        }
    }
}
