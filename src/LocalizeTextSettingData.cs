/*
 * Inspector-edited asset that returns the per-locale text settings for a given locale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "LocalizeTextSettingData", menuName = "Gardador/SBW/LocalizeTextSettingData")]
    public class LocalizeTextSettingData : ScriptableObject, ILocalizeTextSettingData
    {
        [SerializeField] private List<LocalizeTextSetting> settings = new();
        
        public ILocalizeTextSetting Find(Locale locale)
        {
            // List.Find scans in order and returns the first entry whose Locale equals the
            // argument, so a duplicated locale only yields its first entry; with no match it
            // returns null.
            return settings.Find(x => x.Locale == locale);
        }
    }    
}
