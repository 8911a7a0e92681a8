/*
 * Looks up take names by key from a TalkVoiceTable, which is copied into a dictionary on Start.
 * Find returns an empty string for an unknown key and before Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 会話ボイスリポジトリ
    /// </summary>
    public class TalkVoiceRepository : MonoBehaviour
    {
        [SerializeField]
        public TalkVoiceTable talkVoiceTable;
        /// <summary>
        /// キーからTakeナンバーを検索する辞書
        /// </summary>
        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        /// <summary>
        /// キーからTakeナンバー検索
        /// 見つからなかった場合は空文字列
        /// </summary>
        public string Find(string key)
        {
            if (dictionary.TryGetValue(key, out var voice))
            {
                return voice;
            }

            return string.Empty;
        }

        private void Start()
        {
            foreach (var talkVoice in talkVoiceTable.Voices)
            {
                // Dictionary.Add throws on a repeated key, which stops filling at that entry, so
                // keys in the table must be unique.
                dictionary.Add(talkVoice.key, talkVoice.voice);
            }
        }
    }
}
