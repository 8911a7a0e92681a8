/*
 * Manages voice locales: startup from a root transform and a locale table reference, an async
 * response to option changes, storing the save-data locale, releasing and loading voices, and take
 * lookup by key.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IVoiceLocalizeSettings
    {
        string CurrentLocaleCode { get; }

        public IReadOnlyList<VoiceLocale> VoiceLocales { get; }
        public void BootStartMasterAudio(Transform voiceObjectRoot, AssetReferenceT<VoiceLocaleTable> voiceLocaleTableReference);
        UniTask OptionSettingChanged(string localeCode);
        void SetSaveDataLocale(string localeCode);
        void ReleaseOldVoices();
        UniTask LoadVoices();
        string FindTakeVoice(string key);
    }
}
