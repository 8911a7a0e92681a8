/*
 * Stores the default BGM volume for the sound collection; the Range attribute keeps the inspector
 * value between 0 and 1.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "SoundCollectionMasterData", menuName = "Gardador/SBW/SoundCollectionMasterData")]
    public class SoundCollectionMasterData : ScriptableObject, ISoundCollectionMasterData
    {
        [SerializeField, Range(0f, 1f)] private float defaultBGMVolume;
        public float DefaultBGMVolume => defaultBGMVolume;
    }
}
