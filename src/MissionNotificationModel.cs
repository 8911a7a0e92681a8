/*
 * Queues mission notifications for display: succeeded missions go into one priority queue, and
 * every other type goes into a queue per mission area. Dequeue, Peek and AnyShowNotifications all
 * take the current area and apply the same choice. A Peek followed by a Dequeue therefore returns
 * the same item when nothing is enqueued in between.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class MissionNotificationModel : IMissionNotificationModelSetter, IMissionNotificationModel
    {
        [Inject]
        private IItemIconSpriteMasterData itemIconSpriteMasterData;
        [Inject]
        private IItemConditionRepository itemConditionRepository;

        /// <summary>
        /// Created lazily per area on the first non-success notification; queues that empty out
        /// stay in the dictionary.
        /// </summary>
        private readonly Dictionary<int, Queue<IMissionNotificationData>> areaQueueDictionary = new Dictionary<int, Queue<IMissionNotificationData>>();
        private readonly Queue<IMissionNotificationData> succeedNotificationQueue = new Queue<IMissionNotificationData>();

        public void Enqueue(IMissionNotificationData notificationData)
        {
            // ミッションのクリアは問答無用で優先
            if (notificationData.Type == MissionNotificationType.Succeed)
            {
                succeedNotificationQueue.Enqueue(notificationData);
            }
            else
            {
                // The area comes from the notification's mission, so progress notes show only
                // while that area is current.
                int area = notificationData.MissionData.Area;

                if (areaQueueDictionary.ContainsKey(area) == false)
                    areaQueueDictionary.Add(area, new Queue<IMissionNotificationData>());

                areaQueueDictionary[area].Enqueue(notificationData);
            }
        }

        public IMissionNotificationData Dequeue(int currentArea)
        {
            /// 取得するデータがあるキューの参照
            Queue<IMissionNotificationData> queue = null;

            // クリア 
            if (succeedNotificationQueue.Count > 0)
            {
                queue = succeedNotificationQueue;

                //　これから表示するデータ
                var tempData = queue.Peek();
                var id = tempData.ID;

                // 同じミッションが進捗リストにあった場合は上書きする
                if (areaQueueDictionary.TryGetValue(currentArea, out var indicatorQueue))
                {
                    // When the current area still holds a notification for the same mission, the
                    // area queue's head is taken and the success waits. A success for M1 with area
                    // queue [M3, M1] makes Dequeue return M3, then M1, then the M1 success.
                    if (indicatorQueue.Any(x => x.ID == id))
                    {
                        queue = indicatorQueue;
                    }
                }
            }
            else
            {
                if (areaQueueDictionary.TryGetValue(currentArea, out var indicatorQueue) && indicatorQueue.Count > 0)
                {
                    queue = indicatorQueue;
                }
            }

            // Null when neither queue has anything to show for the current area.
            return queue?.Dequeue();
        }

        public IMissionNotificationData Peek(int currentArea)
        {
            // Stays null, and is returned as null, when nothing can be shown.
            IMissionNotificationData tempData = default;

            // クリア 
            if (succeedNotificationQueue.Count > 0)
            {
                tempData = succeedNotificationQueue.Peek();
                var id = tempData.ID;

                // 同じミッションが進捗リストにあった場合は上書きする
                if (areaQueueDictionary.TryGetValue(currentArea, out var indicatorQueue))
                {
                    if (indicatorQueue.Any(x => x.ID == id))
                    {
                        tempData = indicatorQueue.Peek();
                    }
                }
            }
            else
            {
                if (areaQueueDictionary.TryGetValue(currentArea, out var indicatorQueue) && indicatorQueue.Count > 0)
                {
                    tempData = indicatorQueue.Peek();
                }
            }

            return tempData;
        }

        /// <summary>
        /// True exactly when Dequeue for the same area would return an item.
        /// </summary>
        public bool AnyShowNotifications(int currentArea)
        {
            // クリア通知はいつでも表示可能
            if (succeedNotificationQueue.Count > 0)
                return true;

            // 進捗通知は進捗ノードの表示タイミングでのみ表示可能
            return areaQueueDictionary.TryGetValue(currentArea, out var indicatorQueue) && indicatorQueue.Count > 0;
        }

        public bool TryGetIconSprite(MissionData missionData, out Sprite sprite)
        {
            sprite = null;

            // Same selection as the mission model: no icon once every reward is owned; otherwise
            // the first key item's icon, else the gold present box if any gold presents exist.
            // Returns false whenever no sprite results.
            if (HasAllMissionRewardItems(missionData))
                return false;

            var keyItems = missionData.RewardKeyItems;
            var gold = missionData.RewardGoldPresentItems;

            if (keyItems.Length > 0)
                sprite = GetIconSprite(keyItems[0]);
            else if (gold.Length > 0)
                sprite = GetIconSprite(ItemID.PresentBox_Gold);

            return sprite != null;
        }

        /// <summary>
        /// アイコンスプライトの取得
        /// </summary>
        /// <param name="fieldItemID"></param>
        /// <returns></returns>
        private Sprite GetIconSprite(ItemID fieldItemID)
        {
            return itemIconSpriteMasterData.GetIconSprite(fieldItemID);
        }
        /// <summary>
        /// ミッションの報酬アイテムを入手済みかどうか
        /// </summary>
        /// <param name="missionData"></param>
        /// <returns></returns>
        private bool HasAllMissionRewardItems(MissionData missionData)
        {
            return itemConditionRepository.HasAllMissionRewardItems(missionData);
        }
    }
}
