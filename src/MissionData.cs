/*
 * Holds the shared, serializable definition of one mission, built from a spreadsheet row. The base
 * constructor copies and parses the common columns. Each subclass constructor then reads its own
 * parameters and sets the time limit, the description data and the contents type. Callers read
 * everything through read-only properties. IsExecutableArea decides per area whether the mission
 * can be shown, and IsHideNotification combines the secret flag with the four reward fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public abstract class MissionData
    {
        /// <summary> ミッションID </summary>
        [SerializeField] private string id;
        public string ID => id;

        /// <summary> 表示するエリア。0は汎用 </summary>
        [SerializeField] private int area;
        /// <summary>
        /// An Area of 0 or below means "any area" only for a StageMission; an AreaMission with Area
        /// 0 matches only when asked for area 0.
        /// </summary>
        public int Area => area;

        /// <summary> ミッションの種類 </summary>
        [SerializeField] private MissionType missionType;
        public MissionType Type => missionType;

        /// <summary> ミッションタイプ </summary>
        [SerializeField] protected MissionContents contentsType;
        /// <summary>
        /// The base constructor leaves contentsType and missionDescriptionData at their defaults;
        /// each subclass constructor assigns both after parsing its own parameters.
        /// </summary>
        public MissionContents Contents => contentsType;

        /// <summary> ミッション詳細データ </summary>
        [SerializeField] protected MissionDescriptionData missionDescriptionData;
        public MissionDescriptionData DescriptionData => missionDescriptionData;

        /// <summary> 初めから達成可能か </summary>
        [SerializeField] private bool isActiveOnStart = true;
        public bool IsActiveOnStart => isActiveOnStart;

        /// <summary> 失敗したら無効になり再挑戦できないか </summary>
        [SerializeField] private bool isOneChance;
        public bool IsOneChange => isOneChance;

        /// <summary> ドロップアイテムを習得しているか </summary>
        [SerializeField] private bool isFreeMission;
        public bool IsFreeMission => isFreeMission;

        /// <summary> 秘密のステージミッションか？ </summary>
        [SerializeField] private bool isSecretMission;
        public bool IsSecretMission => isSecretMission;

        /// <summary> ノーダメージのイベントを受け取るか？ </summary>
        [SerializeField] private bool isNoDamageMission;
        public bool IsNoDamageMission => isNoDamageMission;

        /// <summary> 解放ミッションID </summary>
        [SerializeField] private string[] unlockMissions;
        /// <summary>
        /// The stored array itself is returned, so a caller that changes its elements changes this
        /// mission's data.
        /// </summary>
        public string[] UnlockMissions => unlockMissions;

        /// <summary> アイテム獲得後報酬アイテム </summary>
        [SerializeField] private ItemID[] rewardGoldPresentItems;
        public ItemID[] RewardGoldPresentItems => rewardGoldPresentItems;

        /// <summary> 報酬差し替えボックスリストのテーブル名 </summary>
        [SerializeField] private string rewardAlternativeBoxTable;
        public string RewardAlternativeBoxTable => rewardAlternativeBoxTable;

        /// <summary> 魔法の鍵報酬有無 </summary>
        [SerializeField] private ItemID[] rewardKeyItems;
        public ItemID[] RewardKeyItems => rewardKeyItems;

        /// <summary> 固定報酬アイテム </summary>
        [SerializeField] private string rewardPresentBoxTable;
        public string RewardPresentBoxTable => rewardPresentBoxTable;

        /// <summary> 制限時間、0は無制限 </summary>
        [SerializeField] protected float limitTime;
        /// <summary>
        /// Only subclass constructors fill limitTime, from a "Time" parameter; without one it stays
        /// 0.
        /// </summary>
        public float LimitTime => limitTime;
        /// <summary>
        /// Any value at or below zero counts as no limit, e.g. 0 or -5 gives false and 30 gives
        /// true.
        /// </summary>
        public bool HasTimeLimit => 0 < limitTime;

        /// <summary> mission 時間経過後に敵が沸くか </summary>
        [SerializeField] private int enemySpawnWave = default;
        /// <summary> 何回数spawnするか </summary>
        public int EnemySpawnWave => enemySpawnWave;
        /// <summary> enemy spawnするためのフラグ </summary>
        public bool IsSpawnEnemy => enemySpawnWave > 0;

        /// <summary>
        /// Wave更新で出現させる通知を隠すか
        /// </summary>
        public bool IsHideNotification
        {
            get
            {
                // True only for a secret mission with no reward at all: both item arrays empty and
                // both table names null or empty. The constructor always assigns the arrays,
                // possibly empty, so Length can be read.
                return isSecretMission &&
                    rewardGoldPresentItems.Length == 0 &&
                    rewardKeyItems.Length == 0 &&
                    string.IsNullOrEmpty(rewardAlternativeBoxTable) &&
                    string.IsNullOrEmpty(rewardPresentBoxTable);
            }
        }

        /// <summary>
        /// Copies and parses the common columns; an unknown missionType throws before any later
        /// column is read.
        /// </summary>
        public MissionData(StageMissionExcelRow excelData)
        {
            //共通ミッションデータを保存
            id = excelData.id;
            area = excelData.area;
            // The match is exact and case-sensitive; any other string, null included, falls to the
            // default branch and throws with the cell text appended.
            switch (excelData.missionType)
            {
                case "StageMission":
                    missionType = MissionType.StageMission;
                    break;
                case "AreaMission":
                    missionType = MissionType.AreaMission;
                    break;
                default:
                    throw new Exception("mission type not found. [Cell]:" + excelData.missionType);
            }

            enemySpawnWave = excelData.spawnWave;
            isActiveOnStart = excelData.isActiveOnStart;
            isOneChance = excelData.isOneChance;
            isFreeMission = excelData.isFreeMission;
            isSecretMission = excelData.isSecretMission;
            isNoDamageMission = excelData.isNoDamageMission;
            // 改行区切りでそのまま格納
            unlockMissions = excelData.unlockMissions?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            // 改行区切りでパースし格納
            var goldPresent = excelData.rewardGoldPresentBox?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            // The split above drops empty lines and turns a null cell into an empty array, so
            // "A\n\nB" gives two names and this loop runs twice, in cell order.
            var goldItems = new List<ItemID>();
            foreach (var item in goldPresent)
            {
                Enum.TryParse(item, out ItemID itemId);
                goldItems.Add(itemId);
            }
            rewardGoldPresentItems = goldItems.ToArray();
            // 改行区切りでパースし格納
            var keyItems = excelData.rewardKeyItems?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var keyItemList = new List<ItemID>();
            foreach (var item in keyItems)
            {
                Enum.TryParse(item, out ItemID itemId);
                keyItemList.Add(itemId);
            }
            rewardKeyItems = keyItemList.ToArray();
            // そのまま格納
            rewardAlternativeBoxTable = excelData.rewardAlternativeBoxTable;
            // Both table names are stored unparsed and may stay null; IsHideNotification treats
            // null and empty the same.
            rewardPresentBoxTable = excelData.rewardPresentBoxTable;
        }

        /// <summary>
        /// ミッションを可視化できるか
        /// </summary>
        /// <param name="area">エリア</param>
        /// <returns>true:出来る, false:出来ない</returns>
        public bool IsExecutableArea(int area)
        {
            // 共通の場合
            if (missionType == MissionType.StageMission)
            {
                // エリアが設定されていない場合、もしくは合致する場合
                return Area <= 0 || Area == area;
            }
            // 固定の場合
            return Area == area;
        }
    }
}
