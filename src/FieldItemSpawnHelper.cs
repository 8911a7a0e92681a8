/*
 * Spawns a batch of requested items around a center point, either in placed form or dropped form.
 * Both spawn methods walk the request's four lists in a fixed order: plain items, key items, white
 * lottery boxes, then gold boxes. Each spawned object gets a slot on a circle around the center
 * from a running index. The spawned-object list is shared: every spawn call clears it, refills it
 * and returns a copy, and it is also cleared when an area finishes and on Dispose. Initialize has
 * to run before Dispose, since Dispose ends the subscription Initialize creates.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using UniRx;
using System;
using System.Collections.Generic;
using Gardador;

namespace Gardador.SBW
{
    /// <summary>
    /// 生成予約された特定アイテムを一括生成する
    /// </summary>
    public class FieldItemSpawnHelper : IFieldItemSpawnHelper, IInitializable, IDisposable
    {
        #region Inject
        /// <summary>
        /// アイテムスポーナー
        /// </summary>
        private readonly IFieldItemSpawner spawner;

        /// <summary>
        /// プレゼントボックス情報リポジトリ
        /// </summary>
        private readonly IPresentBoxTableRepository presentBoxTableRepository;

        /// <summary>
        /// アイテム条件リポジトリ
        /// </summary>
        private readonly IItemConditionRepository itemConditionRepository;

        /// <summary>
        /// エリアシーケンス通知
        /// </summary>
        private readonly IAreaSequenceEvent areaSequenceEvent;

        /// <summary>
        /// エリアシーケンス通知後のdispose
        /// </summary>
        private IDisposable onAreaFinishedDisposer;

        /// <summary>
        /// 生成したアイテムのリスト
        /// </summary>
        private readonly List<IFieldItemObject> spawnedObjectList = new List<IFieldItemObject>();

        /// <summary>
        /// Dependencies come from Zenject constructor injection; the area subscription is made
        /// later, in Initialize.
        /// </summary>
        [Inject]
        public FieldItemSpawnHelper(
            IFieldItemSpawner spawner,
            IPresentBoxTableRepository presentBoxTableRepository,
            IItemConditionRepository itemConditionRepository,
            IAreaSequenceEvent areaSequenceEvent)
        {
            this.spawner = spawner;
            this.itemConditionRepository = itemConditionRepository;
            this.presentBoxTableRepository = presentBoxTableRepository;
            this.areaSequenceEvent = areaSequenceEvent;
        }
        #endregion

        #region Public / IInitializable
        /// <summary>
        /// エリア終了通知の購読
        /// バインド完了後に呼ばれる
        /// </summary>
        public void Initialize()
        {
            // The subscription is kept so Dispose can end it; each area end drops the references
            // to objects spawned so far.
            onAreaFinishedDisposer = areaSequenceEvent.OnAreaFinished.Subscribe(_ =>
            {
                spawnedObjectList.Clear();
            });
        }
        #endregion

        #region Public / IDisposable
        public void Dispose()
        {
            spawnedObjectList.Clear();

            onAreaFinishedDisposer.Dispose();
            onAreaFinishedDisposer = null;


        }
        #endregion

        #region Public

        /// <summary>
        /// Places items by setting their transform positions directly, and sends key items to the
        /// forced-acquisition drop with 0 as the last argument; returns only the objects spawned by
        /// this call.
        /// </summary>
        public IFieldItemObject[] SpawnAsPlacedItems(SpawnRequestItemList requestItemList, Vector3 spawnCenter, float spawnRadius = 2f)
        {
            spawnedObjectList.Clear();

            // The slot count is the sum of all four list lengths, taken before any lottery runs,
            // so a box later skipped still widens the spacing of the circle.
            int spawnCount = requestItemList.GetSpawnCountSum();
            int subIndex = 0;

            // 直接ドロップするアイテムを生成
            if (requestItemList.DirectSpawnItemList.Any())
            {
                foreach (var item in requestItemList.DirectSpawnItemList)
                {
                    // With 4 requested items and radius 2, index 0 gets offset x=2, z=0, and index
                    // 3 gets x=0, z=2.
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    var itemObj = spawner.SpawnItem(item);
                    itemObj.gameObject.transform.position = spawnPos;

                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }
            }

            // キーアイテムを生成
            if (requestItemList.KeyItemList.Any())
            {
                foreach (var item in requestItemList.KeyItemList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    var itemObj = spawner.DropItemForcedAcquisition(item, spawnPos, 0f);
                    itemObj.gameObject.transform.position = spawnPos;
                    // Key items and gold boxes are marked as staying on the field; direct items
                    // and white boxes are not.
                    itemObj.SetIsStayOnField(true);

                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }
            }

            // 抽選白箱
            if (requestItemList.LotteryPresentBoxWhiteList.Any())
            {
                foreach (var tableID in requestItemList.LotteryPresentBoxWhiteList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    var items = presentBoxTableRepository.Lottery(tableID);
                    // An empty lottery result skips the box without advancing subIndex, so the
                    // next object takes this unused slot.
                    if (items.Length == 0) continue;

                    // The second argument is false for white boxes and true for gold boxes.
                    var itemObj = spawner.SpawnPresentBox(items, false);
                    itemObj.gameObject.transform.position = spawnPos;

                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }
            }

            // 特定アイテム金箱
            if (requestItemList.PresentBoxGoldList.Any())
            {
                foreach (var itemContainer in requestItemList.PresentBoxGoldList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    // 未所持のアイテムが存在する場合
                    if (!itemConditionRepository.HasAllItems(itemContainer.Items))
                    {
                        // A gold box is spawned with its items only when the player lacks at least
                        // one of them; otherwise a white box is drawn from the alternative table
                        // instead.
                        var itemObj = spawner.SpawnPresentBox(itemContainer.Items, true);
                        itemObj.gameObject.transform.position = spawnPos;
                        itemObj.SetIsStayOnField(true);

                        spawnedObjectList.Add(itemObj);
                    }
                    // プレイヤーが全て所持している場合
                    else
                    {
                        // 代替白箱の中身を抽選
                        var tableID = itemContainer.AlternativeBoxTableID;
                        var items = presentBoxTableRepository.Lottery(tableID);
                        // As with white boxes, an empty draw skips the entry without using up its
                        // slot.
                        if (items.Length == 0) continue;

                        var itemObj = spawner.SpawnPresentBox(items, false);
                        itemObj.gameObject.transform.position = spawnPos;

                        spawnedObjectList.Add(itemObj);
                    }

                    // Reached only when an object was spawned, so subIndex always equals the
                    // number of objects added to the list so far.
                    subIndex++;
                }
            }

            // Returning a copy lets callers keep the result after a later call or an area end
            // clears the shared list.
            return spawnedObjectList.ToArray();
        }

        /// <summary>
        /// Uses the same order and slot layout as SpawnAsPlacedItems, but the spawner positions
        /// each object from spawnPos, and key items get 1.5 as the last argument instead of 0.
        /// </summary>
        public IFieldItemObject[] SpawnAsDropItems(SpawnRequestItemList requestItemList, Vector3 spawnCenter, float spawnRadius = 2f)
        {
            spawnedObjectList.Clear();

            int spawnCount = requestItemList.GetSpawnCountSum();
            int subIndex = 0;

            // 直接ドロップするアイテムを生成
            if (requestItemList.DirectSpawnItemList.Any())
            {
                foreach (var item in requestItemList.DirectSpawnItemList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);
                    var itemObj = spawner.SpawnDropItem(item, spawnPos);

                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }
            }

            // キーアイテムを生成
            if (requestItemList.KeyItemList.Any())
            {
                foreach (var item in requestItemList.KeyItemList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    var itemObj = spawner.DropItemForcedAcquisition(item, spawnPos, 1.5f);
                    itemObj.SetIsStayOnField(true);
                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }
            }

            // 抽選白箱
            if (requestItemList.LotteryPresentBoxWhiteList.Any())
            {
                foreach (var tableID in requestItemList.LotteryPresentBoxWhiteList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    var items = presentBoxTableRepository.Lottery(tableID);
                    if (items.Length == 0) continue;

                    var itemObj = spawner.SpawnDropPresentBox(items, spawnPos, false);

                    spawnedObjectList.Add(itemObj);

                    subIndex++;
                }

            }

            // 特定アイテム金箱
            if (requestItemList.PresentBoxGoldList.Any())
            {
                foreach (var itemContainer in requestItemList.PresentBoxGoldList)
                {
                    Vector3 spawnPos = spawnCenter + GetSpawnOffset(subIndex, spawnCount, spawnRadius);

                    // 未所持のアイテムが存在する場合
                    if (!itemConditionRepository.HasAllItems(itemContainer.Items))
                    {
                        var itemObj = spawner.SpawnDropPresentBox(itemContainer.Items, spawnPos, true);
                        itemObj.SetIsStayOnField(true);

                        spawnedObjectList.Add(itemObj);
                    }
                    // プレイヤーが全て所持している場合
                    else
                    {
                        // 代替白箱の中身を抽選
                        var tableID = itemContainer.AlternativeBoxTableID;
                        var items = presentBoxTableRepository.Lottery(tableID);
                        if (items.Length == 0) continue;

                        var itemObj = spawner.SpawnDropPresentBox(items, spawnPos, false);

                        spawnedObjectList.Add(itemObj);
                    }

                    subIndex++;
                }
            }

            return spawnedObjectList.ToArray();
        }
        #endregion

        #region Private
        /// <summary>
        /// 生成位置のオフセット値を求める
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Vector3 GetSpawnOffset(int index, int spawnCount, float radius = 2f)
        {
            Vector3 offset = Vector3.zero;

            // With one item, the offset stays zero and the item sits on the center; with zero
            // items this method is never reached, because every loop is empty.
            float phase = Mathf.PI * 2 / spawnCount;

            if (1 < spawnCount)
            {
                // Angles start one step past zero. For 3 items with radius 2, index 0 sits at 120°
                // from +z toward +x (x≈1.73, z=-1), and index 2 at 360°, straight along +z.
                offset.z = Mathf.Cos(phase * (index + 1)) * radius;
                offset.x = Mathf.Sin(phase * (index + 1)) * radius;
            }

            return offset;
        }
        #endregion
    }
}
