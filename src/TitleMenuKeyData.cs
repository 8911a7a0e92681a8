/*
 * An asset holding the title screen's page container, logo and view keys and a BGM playlist name
 * as inspector-set strings, each exposed read-only through ITitleMenuKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "TitleMenuKeyData", menuName = "Gardador/SBW/TitleMenuKeyData")]
    public class TitleMenuKeyData : ScriptableObject, ITitleMenuKeyData
    {
        [SerializeField] private string titlePageContainerKey;
        [SerializeField] private string titleLogoKey;
        [SerializeField] private string titleMenuViewKey;
        [SerializeField] private string difficultyMenuViewKey;
        /// <summary>
        /// A playlist name rather than a view key, but stored the same way as plain text.
        /// </summary>
        [SerializeField] private string bgmPlaylistName;

        public string TitlePageContainerKey => titlePageContainerKey;
        public string TitleLogoKey => titleLogoKey;
        public string TitleMenuViewKey => titleMenuViewKey;
        public string DifficultyMenuViewKey => difficultyMenuViewKey;
        public string BGMPlaylistName => bgmPlaylistName;
    }
}
