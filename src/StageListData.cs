/*
 * Answers stage lookups from two serialized arrays: area scene entries keyed by world, stage and
 * area, and stage structures keyed by world and stage. GetScene and GetStructure search linearly
 * and return the first match. When nothing matches, they log a warning and return null, so callers
 * must handle null. The static ConvertTableToData builds a StageStructure from an imported
 * spreadsheet table, turning portal rows and mission rows into runtime objects in row order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム上のステージ一覧とステージのレイアウト情報を保持するデータ
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/StageList")]
    public class StageListData : ScriptableObject, IStageListData
    {
        /// <inheritdoc/>
        public int LastWorld => lastWorld;

        /// <inheritdoc/>
        public int StageCountPerWorld => stageCountPerWorld;

        /// <inheritdoc/>
        public StageStructure[] StageStructures => stageStructureDatas;

        /// <inheritdoc/>
        public AssetReferenceScene GetScene(int world, int stage, int area)
        {
            // Entries are checked in array order, so if two entries share the same world, stage
            // and area, the earlier one wins and the later one is never returned.
            foreach (var areaScene in areaSceneDatas)
            {
                if (areaScene.World == world && areaScene.Stage == stage && areaScene.Area == area)
                {
                    return areaScene.Scene;
                }
            }

            Debug.LogWarning($"対象のシーンが見つかりませんでした\n[World]{world}, [Stage]{stage}, [Area]{area}");
            return null;
        }

        /// <inheritdoc/>
        public StageStructure GetStructure(int world, int stage)
        {
            // The first entry with a matching world and stage wins; a duplicate later in the array
            // is never reached.
            foreach (var structure in stageStructureDatas)
            {
                if (structure.World == world && structure.Stage == stage)
                {
                    return structure;
                }
            }

            Debug.LogWarning($"対象のステージ構成データが見つかりませんでした\n[World]{world}, [Stage]{stage}");

            return null;
        }

        /// <inheritdoc/>
        public int GetAreaCount(int world, int stage)
        {
            // The count comes from the matching entries, not from a stored value. For example,
            // entries for areas 1, 2 and 3 of world 1 stage 2 give 3, and a duplicated area adds
            // one more. An unknown world or stage gives 0 without a warning.
            return
                areaSceneDatas
                .Where(x => x.World == world && x.Stage == stage)
                .Count();
        }

        /// <summary>
        /// Excelで取得した<see cref="StageStructureExcelTable"/>を<see cref="StageStructure"/>に変換する
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public static StageStructure ConvertTableToData(StageStructureExcelTable table)
        {
            // ステージ番地を設定する
            var world = table.World;
            // World and Stage on the table both read Header[0], so the table needs at least one
            // header row; an empty header list makes these reads throw
            // ArgumentOutOfRangeException.
            var stage = table.Stage;
            var data = new StageStructure(world, stage);

            // ポータル情報を変換する
            var portals = new System.Collections.Generic.List<PortalData>();
            // Portals and missions keep the spreadsheet's row order in the resulting arrays.
            foreach (var portalRow in table.PortalList)
            {
                portals.Add(new PortalData(portalRow));
            }
            data.SetPortalDatas(portals.ToArray());

            // ミッション情報を変換する
            var missions = new System.Collections.Generic.List<MissionData>();
            foreach (var missionRow in table.MissionList)
            {
                missions.Add(CovertMissionExcelToData(missionRow));
            }
            data.SetMissionDatas(missions.ToArray());

            // 構成データを返す
            return data;
        }
        /// <summary>
        /// ミッション情報表の行データをミッションデータに変換する
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        private static MissionData CovertMissionExcelToData(StageMissionExcelRow excelData)
        {
            MissionData mission;
            // The contents cell is matched by exact, case-sensitive string comparison, so
            // "collectitems" or a trailing space falls to the default branch. Each supported text
            // selects one MissionData subclass, which is built from the whole row.
            switch (excelData.contents)
            {
                case "CollectItems":
                    mission = new MissionCollectItems(excelData);
                    break;
                case "DefeatAllEnemy":
                    mission = new MissionDefeatAllEnemy(excelData);
                    break;
                case "DefeatSpecificEnemy":
                    mission = new MissionDefeatSpecificEnemy(excelData);
                    break;
                case "SurviveFixedTime":
                    mission = new MissionSurviveFixedTime(excelData);
                    break;
                case "DestroyObject":
                    mission = new MissionDestroyObject(excelData);
                    break;
                case "ReachCheckPoint":
                    mission = new MissionReachCheckPoint(excelData);
                    break;
                case "GetFixedScore":
                    mission = new MissionGetFixedScore(excelData);
                    break;
                case "GetFixedCombo":
                    mission = new MissionGetFixedCombo(excelData);
                    break;
                default:
                    // Any unrecognised text, including an empty or null cell, aborts the whole
                    // table conversion; the message names the row id and the offending cell.
                    throw new Exception("不正な値がミッション内容に設定されています\n[ID]:" + excelData.id + ", [Cell]:" + excelData.contents);
            }
            return mission;
        }

        [SerializeField, Header("最終ワールド")]
        private int lastWorld;
        [SerializeField, Header("1ワールド内のステージの数")]
        private int stageCountPerWorld;
        [SerializeField]
        private AreaSceneData[] areaSceneDatas;
        [SerializeField]
        private StageStructure[] stageStructureDatas;
        [SerializeField]
        private AreaSceneExcelTable sceneListTable;
    }
}
