/*
 * Wraps a StageListData asset to answer progression questions: the last world, the last stage, the
 * next world, and whether a stage or world is the final one. Each answer is read fresh from the
 * asset on every call.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム上のステージ一覧とステージのレイアウト情報。<see cref="StageListData"/>から値を取得する処理を挟んだ。
    /// </summary>
    public class StageListSettings : IStageListSettings
    {
        /// <summary>
        /// ステージデータ一覧。
        /// </summary>
        public StageStructure[] StageStructures => stageListData.StageStructures;

        public StageListSettings(StageListData stageListData)
        {
            this.stageListData = stageListData;
        }
        /// <summary>
        /// 最終ステージを取得
        /// </summary>
        public int GetLastStage(int world)
        {
            // Every world shares StageCountPerWorld, so the world argument does not change the
            // result.
            return stageListData.StageCountPerWorld;
        }
        /// <summary>
        /// 最終ワールドを取得
        /// </summary>
        public int GetLastWorld()
        {
            return stageListData.LastWorld;
        }

        /// <summary>
        /// 次のワールドを取得
        /// </summary>
        public int GetNextWorld(int world)
        {
            // The result is clamped into 1..LastWorld; with LastWorld 3, world 1 gives 2 and world
            // 3 stays 3.
            return Mathf.Clamp(world + 1, 1, GetLastWorld());
        }

        /// <summary>
        /// ボスステージか
        /// </summary>
        public bool IsBossStage(int world, int stage)
        {
            return IsLastStage(world, stage);
        }

        /// <summary>
        /// 最終ステージか
        /// </summary>
        public bool IsLastStage(int world, int stage)
        {
            // Because the test uses <=, stages beyond the count also count as last; with 5 stages
            // per world, stages 5 and 6 both return true.
            return GetLastStage(world) <= stage;
        }

        /// <summary>
        /// 最終ワールドか
        /// </summary>
        public bool IsLastWorld(int world)
        {
            return GetLastWorld() <= world;
        }

        private StageListData stageListData;
    }
}
