/*
 * Collect-items mission built from a stage mission row. The constructor turns each Target
 * parameter into an item ID with a count and reads an optional time limit. It then builds the
 * description from the first target's ID and sets the contents type. Each target's count is raised
 * one step at a time by AddCount.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションデータ
    /// </summary>
    [System.Serializable]
    public class MissionCollectItems : MissionData
    {
        /// <summary>収集アイテムの対象情報データ</summary>
        [System.Serializable]
        public class Target
        {
            public ItemID ID => id;
            public int Count => count;
            [SerializeField]
            private ItemID id;
            [SerializeField]
            private int count;

            public Target(ItemID id, int count)
            {
                this.id = id;
                this.count = count;
            }

            public void AddCount()
            {
                count += 1;
            }
        }

        /// <summary>ノルマの情報配列</summary>
        public Target[] Targets => targets;
        [SerializeField]
        private Target[] targets;

        /// <summary>
        /// ミッションデータ
        /// </summary>
        /// <param name="excelData"></param>
        public MissionCollectItems(StageMissionExcelRow excelData) : base(excelData)
        {
            var targetList = new List<Target>();
            foreach (var pair in excelData.ParametersToKeyValuePairs())
            {
                var key = pair.Key;
                var value = pair.Value;
                switch (key)
                {
                    case "Target":
                        // Names that do not parse as an ItemID are skipped, and the match is
                        // case-sensitive. Enum.TryParse also accepts numeric text.
                        if (!Enum.TryParse<ItemID>(value, out var targetName))
                        {
                            continue;
                        }
                        // Target keys may repeat, giving one Target each, in row order, with the
                        // count carried by the pair.
                        targetList.Add(new Target(targetName, pair.Count));
                        break;
                    case "Time":
                        // The parse result is ignored. A bad value sets limitTime to 0, and a
                        // missing Time key leaves it unchanged.
                        float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.limitTime);
                        break;
                }
            }

            this.targets = targetList.ToArray();

            // At least one Target must parse, because an empty array makes targets[0] throw
            // IndexOutOfRangeException. Only the first target's ID reaches the description, as
            // argument "0".
            var valueDit = new Dictionary<string, object>()
            {
                {"0", this.targets[0].ID }
            };

            this.missionDescriptionData = new MissionDescriptionData(
                "Ingame_MissionCollectItems",
                valueDit);

            this.contentsType = MissionContents.CollectItems;
        }
    }
}
