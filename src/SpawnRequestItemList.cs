/*
 * Collects spawn requests in four lists: plain items, key items, white box lottery table IDs and
 * gold boxes. The spawn helper reads them in that order, and GetSpawnCountSum gives the total it
 * uses to lay them out on a circle.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gardador.SBW
{
    /// <summary>
    /// 生成予約するアイテムのリスト
    /// </summary>
    public class SpawnRequestItemList
    {
        #region Property
        /// <summary>
        /// 直接生成するアイテム
        /// </summary>
        public List<ItemID> DirectSpawnItemList { get; private set; } = new List<ItemID>();

        /// <summary>
        /// キーアイテム
        /// </summary>
        public List<ItemID> KeyItemList { get; private set; } = new List<ItemID>();

        /// <summary>
        /// 抽選白箱のテーブルID
        /// </summary>
        public List<string> LotteryPresentBoxWhiteList { get; private set; } = new List<string>();

        /// <summary>
        /// 特定アイテム金箱
        /// </summary>
        public List<PresentBoxContainer> PresentBoxGoldList { get; private set; } = new List<PresentBoxContainer>();
        #endregion

        #region Public
        /// <summary>
        /// 直接生成するアイテムをまとめて追加
        /// </summary>
        /// <param name="ids"></param>
        public void AddDirectSpawnItemList(IEnumerable<ItemID> ids)
        {
            // Null or empty input adds nothing; each ID then goes through AddDirectSpawnItem, so
            // default IDs are dropped.
            if (ids == null || !ids.Any()) return;

            foreach (var id in ids)
            {
                AddDirectSpawnItem(id);
            }
        }

        /// <summary>
        /// 直接生成するアイテムを追加
        /// </summary>
        /// <param name="id"></param>
        public void AddDirectSpawnItem(ItemID id)
        {
            // The default ItemID counts as no item and is skipped; duplicates are kept.
            if (id == default(ItemID)) return;

            DirectSpawnItemList.Add(id);
        }

        /// <summary>
        /// キーアイテムを追加
        /// </summary>
        /// <param name="ids"></param>
        public void AddKeyItems(IEnumerable<ItemID> ids)
        {
            if (ids == null || !ids.Any()) return;

            // Unlike direct items, key items are added without the default-ID check.
            foreach (var id in ids)
            {
                KeyItemList.Add(id);
            }
        }

        /// <summary>
        /// 抽選白箱を追加
        /// </summary>
        /// <param name="tableID"></param>
        public void AddLotteryWhitePresentBox(string tableID)
        {
            if (string.IsNullOrEmpty(tableID)) return;

            // Duplicate table IDs are kept, each giving its own box.
            LotteryPresentBoxWhiteList.Add(tableID);
        }

        /// <summary>
        /// 特定アイテム金箱を追加
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="alternativeBoxTableID"></param>
        public void AddGoldPresentBoxItems(IEnumerable<ItemID> ids, string alternativeBoxTableID)
        {
            if (ids == null || !ids.Any()) return;

            // The container keeps a reference to the caller's enumerable as given, and the
            // alternative table ID is stored even when null or empty.
            var container = new PresentBoxContainer(ids);
            container.SetAlternativeBoxTableID(alternativeBoxTableID);
            PresentBoxGoldList.Add(container);
        }

        /// <summary>
        /// 全てのリストを空にする
        /// </summary>
        public void Clear()
        {
            // The lists are emptied in place; the list objects themselves stay the same.
            DirectSpawnItemList.Clear();
            KeyItemList.Clear();
            LotteryPresentBoxWhiteList.Clear();
            PresentBoxGoldList.Clear();
        }

        /// <summary>
        /// 生成数の合計
        /// </summary>
        /// <returns></returns>
        public int GetSpawnCountSum()
        {
            // The total is counted before any lottery, so it can exceed the number of objects
            // actually spawned.
            return DirectSpawnItemList.Count + KeyItemList.Count + LotteryPresentBoxWhiteList.Count + PresentBoxGoldList.Count;
        }
        #endregion
    }
}
