/*
 * Asset that lists tip pages per dialog key. Each Data entry keeps its tips sorted by page as they
 * are added, and FindTipsData returns the list for a key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     ゲーム内でのヒント（チュートリアル、操作説明）のデータ
    /// </summary>
    [CreateAssetMenu(fileName = "TipsDialogData", menuName = "Gardador/SBW/TipsDialogData")]
    public class TipsDialogData : ScriptableObject, ITipsDialogData
    {
        [SerializeField] private List<Data> dataList = new List<Data>();
        [SerializeField] private TipsDialogTutorialContentsExcelTable excelTable;
        
        public IReadOnlyList<Data> DataList => dataList;
    
        [System.Serializable]
        public class Data
        {
            [SerializeField] private string dialogKey;
            [SerializeField] private List<TipsData> tipsDataList = new List<TipsData>();
            
            public string DialogKey => dialogKey;
            public IReadOnlyList<ITipsData> TipsDataList => tipsDataList;

            public Data(string dialogKey)
            {
                this.dialogKey = dialogKey;
            }

            public void AddTipsData(TipsData data)
            {
                tipsDataList.Add(data);
                // Re-sorting after every add keeps pages ascending, so adding 3, 1, 2 yields 1, 2,
                // 3. List.Sort gives tips with equal pages no fixed order.
                tipsDataList.Sort((a, b) => a.Page - b.Page);
            }
        }

        public IReadOnlyList<ITipsData> FindTipsData(string dialogKey)
        {
            // Only the first entry with the exact key is used. The key must be present, because no
            // match leaves Find with null.
            return dataList.Find(x => x.DialogKey == dialogKey).TipsDataList;
        }
    }
}
