/*
 * An asset holding a locale code and a list of key-to-voice pairs, created from the asset menu
 * path above. TalkVoiceRepository reads Voices into its lookup, and Voices exposes the list
 * through a read-only interface.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 会話ボイスの翻訳テンプレート
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/Localizations/TalkVoiceTable")]
    public class TalkVoiceTable : ScriptableObject
    {
        [Serializable]
        public class TalkVoice
        {
            public string key;
            public string voice;

            public TalkVoice(string key, string voice)
            {
                this.key = key;
                this.voice = voice;
            }
        }
        
        [SerializeField] private string localeCode;
        [SerializeField] private List<TalkVoice> voices;

        public string LocaleCode => localeCode;
        public IReadOnlyList<TalkVoice> Voices => voices;
    }
}
