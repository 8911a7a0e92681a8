/*
 * Exposes the sound effect group names entered in the inspector as a read-only list, in the order
 * they were entered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "SoundEffectGroupNamesMasterData", menuName = "Gardador/SBW/SoundEffectGroupNamesMasterData")]
    public class SoundEffectGroupNamesMasterData : ScriptableObject, ISoundEffectGroupNamesMasterData
    {
        [SerializeField] private Object soundEffectFolder;

        [SerializeField] private List<string> soundGroupNames;

        public IReadOnlyList<string> SoundGroupNames => soundGroupNames;
    }
}
