/*
 * Holds a CSV text asset, a DynamicSoundGroupCreator and column settings for voice import; no code
 * here reads them. columnGroup defaults to 6.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Gardador.SBW;

namespace Gardador.SBW
{
    /// <summary>
    /// ボイスインポーター
    /// </summary>
    public class VoiceImporter : MonoBehaviour
    {
        public TextAsset csv;
        public DynamicSoundGroupCreator dynamicSoundGroupCreator;
        public int columnGroup = 6;

        /// <summary>
        /// カラムオーディオクリップ
        /// 1なら新ファイル名
        /// 2なら旧ファイル名
        /// </summary>
        public int columnAudioClip;
    }
}
