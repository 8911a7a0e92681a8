/*
 * Describes the difficulty menu items. Each Data entry ties a difficulty type to the text entry
 * keys for its name and description and to an addressable coin icon reference.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "DifficultyMenuItemData", menuName = "Gardador/SBW/DifficultyMenuItemData")]
    public class DifficultyMenuItemData : ScriptableObject, IDifficultyMenuItemData
    {
        /// <summary>
        /// Returns the serialized array itself rather than a copy, so callers see the items in the
        /// order stored in the asset.
        /// </summary>
        public Data[] ItemData => itemData;

        [SerializeField]
        private Data[] itemData;

        [System.Serializable]
        public class Data
        {
            public DifficultyType DifficultyType => difficultyType;
            public string TypeTextEntryKey => typeTextEntryKey;
            public string DescriptionTextEntryKey => descriptionTextEntryKey;
            public AssetReferenceSprite CoinIcon => coinIcon;

            [SerializeField]
            private DifficultyType difficultyType;
            [SerializeField]
            private string typeTextEntryKey;
            [SerializeField]
            private string descriptionTextEntryKey;
            [SerializeField]
            private AssetReferenceSprite coinIcon;
        }
    }
}
