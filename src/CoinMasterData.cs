/*
 * Answers coin price lookups for an item type in a given world, using a flat serialized list of
 * PriceData entries. UpdatePriceData rebuilds that list by expanding each row of the coin table
 * into one entry per world, from 1 to the stage list's last world, so both referenced assets must
 * be assigned before it runs. ExistsItem and GetPrice only search the list and never rebuild it.
 */
using Kogane;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// コイン表定義のスクリプタブルオブジェクト
    /// </summary>
    [CreateAssetMenu(fileName = "CoinMasterData", menuName = "Gardador/SBW/CoinMasterData")]
    public class CoinMasterData:ScriptableObject,ICoinMasterData
    {
        /// <summary>コイン毎の価格</summary>
        [System.Serializable]
        private class PriceData
        {
            public int WorldNumber => worldNumber;
            public ItemType ItemType => itemType;
            public int Price => price;

            [SerializeField]
            private int worldNumber;
            [SerializeField]
            private ItemType itemType;
            [SerializeField]
            private int price;


            public PriceData(int worldNumber,ItemType itemType,int price)
            {
                this.worldNumber = worldNumber;
                this.itemType = itemType;
                this.price = price;
            }
        }

        /// <summary>エクセルデータ</summary>
        [SerializeField]
        private CoinExcelTable tables;
        /// <summary>ステージマスターデータ</summary>
        [SerializeField]
        private StageListData stageListData;

        /// <summary>コイン毎の価格の情報リスト</summary>        
        [SerializeField]
        private List<PriceData> priceData;

        /// <summary>
        /// 指定したアイテムの価格が存在するか
        /// </summary>
        /// <param name="type">アイテムタイプ</param>
        /// <returns>存在可否</returns>
        public bool ExistsItem(ItemType type)
        {
            // Matches on item type alone, so an item priced in any one world counts as existing.
            return priceData.Exists((PriceData data) =>
            {
                return data.ItemType == type;
            });
        }

        /// <summary>
        /// 指定したワールドと指定したアイテムの価格を取得
        /// </summary>
        /// <param name="worldNumber">ワールド番号</param>
        /// <param name="type">アイテムタイプ</param>
        /// <returns>コイン価格</returns>
        public int GetPrice(int worldNumber,ItemType type)
        {
            // Find returns the first match, so when two table rows share an item type, the entries
            // from the earlier row win.
            PriceData data = priceData.Find((PriceData data) =>
            {
                return data.WorldNumber == worldNumber &&
                       data.ItemType == type;
            });
            // A missing world or item yields 0, which a caller cannot tell apart from an entry
            // whose price is 0.
            if (data == null)
            {
                return 0;
            }
            return data.Price;
        }

        /// <summary>
        /// コインデータを更新する
        /// </summary>
        private void UpdatePriceData()
        {
            // Clearing first makes a rebuild replace the list instead of appending a second copy
            // of every entry.
            priceData.Clear();

            for (int i = 0; i < tables.CoinPriceTable.Count; i++)
            {
                var row = tables.CoinPriceTable[i];
                // Entries are added row by row, then world by world: with 2 rows and LastWorld 3,
                // the list ends with 6 entries, row 0 for worlds 1 to 3 and then row 1 for worlds
                // 1 to 3.
                for (int worldNumber = 1; worldNumber <= stageListData.LastWorld; worldNumber++)
                {
                    // Only worlds 1 to 6 have price columns. A LastWorld above 6 throws
                    // ArgumentOutOfRangeException after the list has already been cleared and
                    // partly refilled.
                    int price = worldNumber switch
                    {
                        1 => row.worldMap1,
                        2 => row.worldMap2,
                        3 => row.worldMap3,
                        4 => row.worldMap4,
                        5 => row.worldMap5,
                        6 => row.worldMap6,
                        _ => throw new ArgumentOutOfRangeException("number",
                        string.Format("worldNumber:{0} not found in worldMasterData.WorldDataList"
                        ,worldNumber)),
                    };
                    priceData.Add(new PriceData(worldNumber, row.ItemType, price));
                }
            }

            Debug.Log("コインデータの更新完了しました");
        }
    }
}
