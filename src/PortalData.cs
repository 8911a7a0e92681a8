/*
 * Turns one StagePortalExcelRow into a serializable portal record. The constructor copies two area
 * and number pairs into PortalAddress values, splits three newline-separated mission cells into
 * arrays, and parses the unlock key cell into an ItemID and a count. IsUnlockedOnStart follows
 * from requiredKeyCount being 0 or less, and IsGoal from the warp address being area 0 with number
 * 0.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータル情報
    /// </summary>
    [Serializable]
    public class PortalData
    {
        /// <summary>エリアおよび番号</summary>
        [SerializeField]
        private PortalAddress address;

        /// <summary>ワープ先アドレス</summary>
        [SerializeField]
        private PortalAddress warpAddress;

        /// <summary>エリア開始時ブート判定</summary>
        [SerializeField]
        private bool isBootedFromTheBeginning;
        
        /// <summary>起動開始ミッション</summary>
        [SerializeField]
        private string[] sleepTriggerMissionsOnStarted;

        /// <summary>起動成功ミッション</summary>
        [SerializeField]
        private string[] bootTriggerMissionsOnSucceeded;

        /// <summary>起動失敗ミッション</summary>
        [SerializeField]
        private string[] bootTriggerMissionsOnFailed;

        /// <summary>解禁キー種別ID</summary>
        [SerializeField]
        private ItemID unlockKey;

        /// <summary>必要解禁要求数</summary>
        [SerializeField]
        private int requiredKeyCount;

        /// <summary>アドレス</summary>
        public PortalAddress Address => address;

        /// <summary>ワープ先アドレス</summary>
        public PortalAddress WarpAddress => warpAddress;
        
        /// <summary>解禁状態か</summary>
        public bool IsUnlockedOnStart => requiredKeyCount <= 0;
        
        /// <summary>起動開始フラグ</summary>
        public bool IsBootedFromTheBeginning => isBootedFromTheBeginning;

        /// <summary>起動開始トリガー（にミッション数）</summary>
        public string[] SleepTriggerMissionsOnStarted => sleepTriggerMissionsOnStarted;

        /// <summary>起動成功トリガー（にミッション数）</summary>
        public string[] BootTriggerMissionsOnSucceeded => bootTriggerMissionsOnSucceeded;

        /// <summary>起動失敗トリガー（にミッション数）</summary>
        public string[] BootTriggerMissionsOnFailed => bootTriggerMissionsOnFailed;

        /// <summary>解禁キー種別ID</summary>
        public ItemID UnlockKey => unlockKey;

        /// <summary>必要解禁要求数</summary>
        public int RequiredKeyCount => requiredKeyCount;

        /// <summary>ゴールポータルかどうか</summary>
        public bool IsGoal => warpAddress.Area == 0 && warpAddress.Number == 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PortalData(StagePortalExcelRow excelData)
        {
            address = new PortalAddress(excelData.area, excelData.number);
            warpAddress = new PortalAddress(excelData.warpArea, excelData.warpNumber);
            isBootedFromTheBeginning = excelData.isBootedFromTheBeginning;
            
            // Each mission cell is split on line feeds with empty pieces dropped, so "A\n\nB\n"
            // gives ["A", "B"]; a null cell becomes an empty array, never null, so these getters
            // can be iterated without a null check.
            sleepTriggerMissionsOnStarted =
                excelData.sleepTriggerMissionsOnStarted?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ??
                Array.Empty<string>();

            bootTriggerMissionsOnSucceeded =
                excelData.bootTriggerMissionsOnSucceeded?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ??
                Array.Empty<string>();
            
            bootTriggerMissionsOnFailed =
                excelData.bootTriggerMissionsOnFailed?.Split('\n', StringSplitOptions.RemoveEmptyEntries) ??
                Array.Empty<string>();
            
            // With a null or empty cell, unlockKey keeps its default and requiredKeyCount stays 0,
            // which makes IsUnlockedOnStart true.
            if (!string.IsNullOrEmpty(excelData.unlockKey))
            {
                var value = excelData.unlockKey;
                string itemName = value;
                // A cell without '@' means one key: "Key" gives a count of 1.
                int count = 1;
                if (value.Contains('@'))
                {
                    // A cell "Key@3" splits into ["Key", "3"] and gives a count of 3; pieces after
                    // the second are ignored. If nothing follows '@', only one piece remains, so
                    // temp[1] throws, and int.Parse throws if the second piece is not a whole
                    // number.
                    string[] temp = value.Split('@', StringSplitOptions.RemoveEmptyEntries);
                    itemName = temp[0];
                    count = int.Parse(temp[1]);
                }
                
                // The TryParse result is not checked: a name that matches no ItemID member leaves
                // id at the enum's default value, and the count is still stored, so the portal
                // still needs keys.
                Enum.TryParse<ItemID>(itemName, out var id);
                unlockKey = id;
                requiredKeyCount = count;
            }
        }
    }
}
