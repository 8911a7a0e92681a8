/*
 * Serializable base for panel data: the localization entry key for the panel's name and an
 * Addressables sprite reference for its icon. Both are set in the Inspector and read-only at
 * runtime.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public abstract class EquipmentPanelDataBase
    {
        [SerializeField]
        string nameEntryKey;

        [SerializeField]
        AssetReferenceSprite iconReferenceSprite;

        public string NameEntryKey => nameEntryKey;

        public AssetReferenceSprite IconReferenceSprite => iconReferenceSprite;
    }
}
