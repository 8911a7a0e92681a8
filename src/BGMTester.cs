/*
 * Sends the playlist name chosen in the inspector to the BGMPlayer singleton's Play, which itself
 * waits for MasterAudio to load.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// BGMテスタ
    /// インスペクターで指定した名前でBGMを鳴らす
    /// </summary>
    public class BGMTester : MonoBehaviour
    {
        [DarkTonic.MasterAudio.Playlist] [SerializeField] private string bgm;
        
        /// <summary>
        /// BGM再生
        /// </summary>
        private void PlayBGM()
        {
            BGMPlayer.Instance.Play(bgm);
        }
    }
}
