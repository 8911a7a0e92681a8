/*
 * Runtime description of one stage: its world and stage numbers plus portal and mission arrays,
 * which the two setters fill after construction. Validate cross-checks references. It indexes
 * portals by address and missions by ID, then asserts that every positive warp target and every
 * mission named in a portal's trigger lists exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージのポータル情報とミッション情報
    /// </summary>
    [Serializable]
    public class StageStructure
    {
        public int World => world;

        /// <summary> ステージ </summary>
        public int Stage => stage;
        /// <summary> ポータル情報一覧 </summary>
        public PortalData[] PortalDatas => portalDatas;
        /// <summary> ミッション情報一覧 </summary>
        public MissionData[] MissionDatas => missionDatas;

        public StageStructure(int world, int stage)
        {
            this.world = world;
            this.stage = stage;
        }

        /// <summary>
        /// ポータルデータを設定
        /// </summary>
        public void SetPortalDatas(PortalData[] portalDatas)
        {
            // For an instance built with the constructor, both setters must run before Validate,
            // because Validate enumerates both arrays.
            this.portalDatas = portalDatas;
        }

        /// <summary>
        /// ミッションデータを設定
        /// </summary>
        public void SetMissionDatas(MissionData[] missionDatas)
        {
            this.missionDatas = missionDatas;
        }

        /// <summary>
        /// 設定の整合性を確認
        /// </summary>
        public void Validate()
        {
            Debug.Log($"[Stage]{world}-{stage} : Start Validate");

            // ポータルアドレスで検索できるように辞書を用意
            var portalDictionary = new Dictionary<PortalAddress, PortalData>();
            // ミッションIDで検索できるように辞書を用意
            var missionDictionary = new Dictionary<string, MissionData>();
            // Both dictionaries are complete before any check runs, so a portal may refer to a
            // portal or mission listed after it. Duplicate addresses or IDs keep only their first
            // entry and are not reported.
            foreach (var portalData in portalDatas)
            {
                if (!portalDictionary.ContainsKey(portalData.Address))
                {
                    portalDictionary.Add(portalData.Address, portalData);
                }
            }
            foreach (var missionData in missionDatas)
            {
                if (!missionDictionary.ContainsKey(missionData.ID))
                {
                    missionDictionary.Add(missionData.ID, missionData);
                }
            }

            // ポータル先に指示されている参照が存在するか探索
            foreach (var portalData in portalDatas)
            {
                var warpAddress = portalData.WarpAddress;
                // A warp area of 0 or below means there is no destination, so the check is
                // skipped; a positive area must match an existing portal address.
                if (warpAddress.Area > 0)
                {
                    var isExistWarpPortal = portalDictionary.ContainsKey(warpAddress);
                    Assert.IsTrue(isExistWarpPortal, $"ポータル先のポータル参照 {warpAddress} が見つかりません。\n[ID] {portalData.Address}");
                }

                // Trigger lists are checked only for existence; a missing ID fails its assertion
                // with a message naming the portal's address.
                foreach (var id in portalData.SleepTriggerMissionsOnStarted)
                {
                    var isExistMission = missionDictionary.ContainsKey(id);
                    Assert.IsTrue(isExistMission, $"呼び起こし条件の達成で起動状態にするミッション参照 {id} が見つかりません。\n[Portal] {portalData.Address}");
                }

                foreach (var id in portalData.BootTriggerMissionsOnSucceeded)
                {
                    var isExistMission = missionDictionary.ContainsKey(id);
                    Assert.IsTrue(isExistMission, $"ミッション成功で起動状態にするミッション参照 {id} が見つかりません。\n[Portal] {portalData.Address}");
                }

                foreach (var id in portalData.BootTriggerMissionsOnFailed)
                {
                    var isExistMission = missionDictionary.ContainsKey(id);
                    Assert.IsTrue(isExistMission, $"ミッション失敗で起動状態にするミッション参照 {id} が見つかりません。\n[Portal] {portalData.Address}");
                }
            }
        }

        [SerializeField]
        private int world;
        [SerializeField]
        private int stage;
        [SerializeField]
        private PortalData[] portalDatas;
        /// <summary>
        /// SerializeReference lets this array store the concrete MissionData subclasses chosen
        /// during conversion and restore them with their own fields, rather than only the base
        /// class.
        /// </summary>
        [SerializeReference]
        private MissionData[] missionDatas;
    }
}
