/*
 * Pairs an Addressables sprite reference for an item icon with the field item ID linked to it.
 */
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IItemIconSpriteData
    {
        AssetReference IconReferenceSprite { get; }

        /// <summary>
        /// フィールドアイテムのID
        /// 紐づいているフィールドアイテムがあるか
        /// </summary>
        ItemID FieldItemID { get; }
    }
}
