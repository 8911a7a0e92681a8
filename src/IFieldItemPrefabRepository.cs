using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Maps an item ID to its field prefab.
    /// </summary>
    public interface IFieldItemPrefabRepository
    {
        /// <summary>
        /// ロードしたフィールドアイテムのプレハブを返す
        /// </summary>
        /// <param name="id">生成するアイテムプレハブのアイテムID</param>
        /// <returns>フィールドアイテムプレハブ</returns>
        GameObject LoadPrefab(ItemID id);
    }
}
