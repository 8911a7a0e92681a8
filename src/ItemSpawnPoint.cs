/*
 * Spawns a configured set of items when an area starts and, if respawn is enabled, again a set
 * time after every spawned item has been picked up. OnAreaStarted drives the first spawn. A
 * per-frame watch on spawnedObjectList.Count starts respawnTimer when the list empties, and the
 * timer's finish calls SpawnItems again. Save and Load persist only isSpanwed, keyed by
 * uniqueObjectID, so a non-respawning point that has already spawned does not spawn again after a
 * reload.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Kogane;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテムを任意のタイミングで出現させる
    /// </summary>
    public class ItemSpawnPoint : MonoBehaviour, IAreaConditionSave
    {
        [SerializeField]
        [SearchableEnum]
        private ItemID directSpawnItem;
        [SerializeField]
        [SearchableEnum]
        private ItemID[] goldPresentItems;
        [SerializeField]
        private string alternativeBoxTableID;
        [SerializeField]
        private string presentBoxTableID;
        [SerializeField]
        private bool canRespawn = default;
        // リスポーン待機時間
        [SerializeField]
        private float respawnTime = 1;
        [SerializeField]
        private UniqueObjectID uniqueObjectID;
        [SerializeField]
        private PlacementData[] placements = default;

        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;
        [Inject]
        private IFieldItemSpawnHelper itemSpawnHelper;
        [Inject]
        private IPlayerList playerList;

        /// <summary>
        /// Set once a non-respawning point has spawned, and restored by Load; while it is true,
        /// area starts no longer spawn anything.
        /// </summary>
        private bool isSpanwed = false;
        /// <summary>
        /// Items from this point still on the field; an entry is removed when its IsGot turns true,
        /// and the count reaching zero is what starts a respawn.
        /// </summary>
        private List<IFieldItemObject> spawnedObjectList = new List<IFieldItemObject>();
        private InternalTimer respawnTimer = default;

        public ItemID[] GoldPresentItems => goldPresentItems;

        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            // The first save creates and registers the condition; later saves only overwrite the
            // flag on the existing entry.
            if (!areaCondition.TryGetGimmickCondition(id, out var result))
            {
                result = new ItemSpawnPointCondition();
                areaCondition.TryAddGimmickCondition(id, result);
            }

            (result as ItemSpawnPointCondition).SetIsSpawned(isSpanwed);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            // With no saved entry for this ID, isSpanwed keeps its current value.
            if (areaCondition.TryGetGimmickCondition(id, out var result))
            {
                var data = result as ItemSpawnPointCondition;
                isSpanwed = data.IsSpawned;
            }
        }

        private void Awake()
        {
            respawnTimer = new InternalTimer(this);
        }

        private void Start()
        {
            // ステージ開始時にアイテムが出現してない場合は出現する
            areaSequenceEvent.OnAreaStarted.TakeUntilDestroy(this).Where(_ => !isSpanwed).Subscribe(_ =>
            {
                // With canRespawn true, isSpanwed is never set, so every area start spawns a fresh
                // set.
                SpawnItems();
                // リスポーンしない場合は1度のみ出現
                if (!canRespawn)
                {
                    isSpanwed = true;
                }
            });

            // リスポーン可能なら出現するアイテムのインスタンスが0になり、
            // 必要な待機時間が経過したらもう一度出現させる
            this.ObserveEveryValueChanged(x => x.spawnedObjectList.Count)
                .TakeUntilDestroy(this)
                .Where(_ => canRespawn)
                .Pairwise()
                .Where(pair => pair.Previous > 0 && !(pair.Current > 0))
                .Where(_ => !respawnTimer.IsActive)
                .Subscribe(_ => respawnTimer.Start(respawnTime));

            // The count watch above is checked each frame, and Pairwise skips its first value. The
            // timer therefore starts only on an observed drop from above zero to zero, for example
            // 2 to 0, and never while it is already running. When the timer finishes, SpawnItems
            // adds new items and the count rises again.
            respawnTimer.OnFinished.TakeUntilDestroy(this).Subscribe(_ => SpawnItems());
        }

        /// <summary>
        /// アイテムを出現させる
        /// </summary>
        private void SpawnItems()
        {
            // アイテム生成指示を発行する
            void Spawn(SpawnRequestItemList requestItemList, Vector3 spawnPos, bool isStayOnField)
            {
                // One request can yield several objects, and every one is tracked so that picking
                // up the last one can start the respawn timer.
                var spawnedList = itemSpawnHelper.SpawnAsPlacedItems(requestItemList, spawnPos);
                // 指示したアイテムのインスタンスを回収して、インスタンスでもアイテムが取得された場合はリストから削除する
                foreach (var spawnedObj in spawnedList)
                {
                    spawnedObj.SetIsStayOnField(isStayOnField);

                    spawnedObjectList.Add(spawnedObj);
                    // DistinctUntilChanged ignores repeated true values in a row, and the
                    // subscription ends when this component is destroyed.
                    spawnedObj.IsGot.TakeUntilDestroy(this).DistinctUntilChanged().Where(isGot => isGot)
                    .Subscribe(_ => spawnedObjectList.Remove(spawnedObj));
                }
            }

            var itemList = new SpawnRequestItemList();
            itemList.AddDirectSpawnItem(directSpawnItem);
            itemList.AddGoldPresentBoxItems(goldPresentItems, alternativeBoxTableID);
            itemList.AddLotteryWhitePresentBox(presentBoxTableID);

            bool isStayOnField = !canRespawn;
            int numberOfPlayers = playerList.Players.Count;

            // マルチプレイ
            if (playerList.IsMultiPlayerExsists() && TryGetMultiplayPlacement(numberOfPlayers, out var data))
            {
                // The whole request list is spawned once per placement object, so a layout with
                // three positions yields three full sets. With no layout for the current player
                // count, the single-play path below is used.
                for (int i = 0; i < data.PlacementCount; i++)
                {
                    Spawn(itemList, data.GetPosition(i), isStayOnField);
                }
                return;
            }

            // シングルプレイ
            Spawn(itemList, transform.position, isStayOnField);
        }

        /// <summary>
        /// プレイヤー人数に指定している配置情報を取得する
        /// </summary>
        private bool TryGetMultiplayPlacement(int numberOfPlayers, out PlacementData data)
        {
            // Returns the first entry whose NumberOfPlayers matches, so later duplicates are
            // ignored. With no match, data stays null and false is returned.
            data = null;
            foreach (var element in placements)
            {
                if (element.NumberOfPlayers != numberOfPlayers) continue;

                data = element;
                return true;
            }
            return false;
        }

        [Serializable]
        public class PlacementData
        {
            [SerializeField] 
            [Header("参加人数")]
            private int numberOfPlayers;
            [SerializeField] 
            [Header("配置場所")]
            private GameObject[] placementObj;
            
            public int NumberOfPlayers
            {
                get { return numberOfPlayers; }
            }
            
            public int PlacementCount
            {
                get { return placementObj.Length; }
            }

            public Vector3 GetPosition(int index)
            {
                // Reads the placement object's position at call time, so moving it in the scene
                // moves later spawns.
                return placementObj[index].transform.position;
            }
        }
    }
}
