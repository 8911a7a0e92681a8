/*
 * Maps locale codes to voice prefab references and option label entries, with a fallback entry for
 * codes that have no match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "VoiceLocaleTable", menuName = "Gardador/SBW/Sounds/VoiceLocaleTable")]
    public class VoiceLocaleTable : ScriptableObject
    {
        [SerializeField] private List<VoiceLocale> voiceLocales;

        [SerializeField] private VoiceLocale fallbackLocale;
        
        /// <summary>
        /// AsReadOnly wraps the list in a new read-only view on each access.
        /// </summary>
        public IReadOnlyList<VoiceLocale> VoiceLocales => voiceLocales.AsReadOnly();

        /// <summary>
        /// Searches the list in order, and the first exact match wins. Any unmatched code returns
        /// fallbackLocale, including null unless some entry has a null code.
        /// </summary>
        public VoiceLocale FindLocale(string localeCode)
        {
            foreach (var voiceLocale in voiceLocales)
            {
                if (voiceLocale.LocaleCode == localeCode)
                {
                    return voiceLocale;
                }
            }
            
            return fallbackLocale;
        }
    }

    /// <summary>
    /// One locale's voice data: its code, an Addressables reference to the prefab that carries its
    /// voice lookup, and the entry name of its option label text.
    /// </summary>
    [System.Serializable]
    public class VoiceLocale
    {
        [SerializeField] private string localeCode;
        public string LocaleCode => localeCode;

        [SerializeField] private AssetReferenceGameObject voiceReference;
        public AssetReferenceGameObject VoiceReference => voiceReference;

        [SerializeField] private string labelTextEntryName;
        /// <summary>
        /// オプションテキストのエントリ名
        /// </summary>
        public string LabelTextEntryName => labelTextEntryName;
    }
}
