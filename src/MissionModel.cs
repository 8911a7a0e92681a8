/*
 * Holds the missions registered for play and a queue of those still waiting to be shown. It passes
 * reads through to injected services for conditions, icons, reward state, combo count, area and
 * game events. AddMission puts each new mission in both collections; callers then take missions
 * out of the display queue one by one with DequeueShowMissionData.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 各ミッションを管理するクラス
    /// </summary>
    public class MissionModel : IMissionModelSetter, IMissionModel
    {
        private readonly List<MissionData> missionDataList = new List<MissionData>();
        private readonly Queue<MissionData> showMissionDataQueue = new Queue<MissionData>();

        public int ShowMissionDataQueueCount { get { return showMissionDataQueue.Count; } }
        public int CurrentArea { get { return currentArea.Area; } }

        /// <summary>
        /// Fields marked [Inject] are filled by Zenject after construction, so members that read
        /// them work only once injection is done.
        /// </summary>
        [Inject] private IMissionKeyData keyData;
        public IMissionKeyData KeyData { get { return keyData; } }
        [Inject] private ICurrentArea currentArea;
        [Inject] private IMissionEvent missionEvent;
        public IMissionEvent MissionEvent { get { return missionEvent; } }
        [Inject] private IMissionConditionGetter missionConditionGetter;
        [Inject] private IItemConditionRepository itemConditionRepository;
        [Inject] private IHitCombo comboCounter;
        public IReadOnlyReactiveProperty<int> CurrentComboCount { get { return comboCounter.Count; } }
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        public System.IObservable<Unit> OnAreaFinished { get { return areaSequenceEvent.OnAreaFinished; } }
        [Inject] private IInGameTutorialEvent inGameTutorialEvent;
        public IInGameTutorialEvent InGameTutorialEvent { get { return inGameTutorialEvent; } }
        [Inject] private IGameState gameState;
        public IGameState GameState { get { return gameState; } }
        [Inject] private IItemIconSpriteMasterData itemIconSpriteMasterData;

		public MissionData DequeueShowMissionData()
		{
            // Queue.Dequeue throws InvalidOperationException when the queue is empty, so callers
            // check ShowMissionDataQueueCount first.
            return showMissionDataQueue.Dequeue();
		}

        /// <summary>
        /// ミッションの追加
        /// </summary>
        /// <param name="missionData"></param>
        /// <returns>ミッション追加失敗した場合は false を返します</returns>
        public bool AddMission(MissionData missionData)
        {
            // すでに同じミッションが登録されているか
            if (missionDataList.Find(x => x == missionData) != null)
                return false;

            // The list keeps every mission ever added and compares with ==. A mission stays
            // rejected as a duplicate even after it has left the display queue.
            showMissionDataQueue.Enqueue(missionData);
            missionDataList.Add(missionData);

            return true;
        }

        /// <summary>
        /// 条件の取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MissionCondition GetCondition(string id)
        {
            return missionConditionGetter.GetCondition(id);
        }

        /// <summary>
        /// アイコンスプライトの取得
        /// </summary>
        /// <returns></returns>
        public Sprite GetIconSprite(ItemID fieldItemID)
        {
            return itemIconSpriteMasterData.GetIconSprite(fieldItemID);
        }

        /// <summary>
        /// アイコンのスプライトを用意できるかどうかを返す
        /// </summary>
        /// <param name="missionData"></param>
        /// <param name="sprite"></param>
        /// <returns></returns>
        public bool TryGetIconSprite(MissionData missionData, out Sprite sprite)
        {
            sprite = null;

            // No icon is given once every reward is already owned. Otherwise the first key item's
            // icon wins, then the gold present box when there are gold presents. With no key items
            // and two gold presents, the box icon is returned.
            if (HasAllMissionRewardItems(missionData))
                return false;

            var keyItems = missionData.RewardKeyItems;
            var gold = missionData.RewardGoldPresentItems;

            if (keyItems.Length > 0)
                sprite = GetIconSprite(keyItems[0]);
            else if (gold.Length > 0)
                sprite = GetIconSprite(ItemID.PresentBox_Gold);

            // Also false when both reward arrays are empty or the icon lookup yields null; sprite
            // is null whenever false is returned.
            return sprite != null;
        }

        /// <summary>
        /// ミッションの報酬アイテムを入手済みかどうか
        /// </summary>
        /// <param name="missionData"></param>
        /// <returns></returns>
        public bool HasAllMissionRewardItems(MissionData missionData)
        {
            return itemConditionRepository.HasAllMissionRewardItems(missionData);
        }
    }
}
