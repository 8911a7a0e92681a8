using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーに装着する装備のプレファブをロードし提供するリポジトリ
    /// </summary>
    public interface IEquipmentPrefabRepository
    {
        /// <summary>
        /// 装備IDから装備のプレファブを返却する
        /// </summary>
        /// <param name="id">装備ID</param>
        /// <param name="playerIndex">プレイヤー番号</param>
        /// <returns>装備のプレファブ</returns>
        GameObject LoadPrefab(ItemID id, int playerIndex);
    }
}
