/*
 * Spawns a requested item list either as placed items or as drop items around a center, within a
 * radius that defaults to 2, and returns the created objects as an array; the two methods share
 * one parameter list.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldItemSpawnHelper
    {
        /// <summary>
        /// 配置アイテムを生成し、生成したアイテムを管理クラスに追加する
        /// </summary>
        /// <returns>生成したアイテムの配列</returns>
        public IFieldItemObject[] SpawnAsPlacedItems(SpawnRequestItemList requestItemList, Vector3 spawnCenter,
            float spawnRadius = 2.0f);

        /// <summary>
        /// ドロップアイテムを生成し、生成したアイテムを管理クラスに追加する
        /// </summary>
        /// <returns>生成したアイテムの配列</returns>
        public IFieldItemObject[] SpawnAsDropItems(SpawnRequestItemList requestItemList, Vector3 spawnCenter,
            float spawnRadius = 2.0f);
    }
}
