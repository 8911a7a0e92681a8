/*
 * Holds one equipment slot per possible local player and keeps player 0's equipment in step with
 * save data. Initialize subscribes to three save events. A load rebuilds every slot, gives each
 * slot the default accessories, then replaces player 0's with the saved costume and accessories. A
 * save writes player 0's costume and filled accessory parts. A new game clears player 0 and
 * reapplies the defaults. The other players keep only default accessories.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備データリスト
    /// </summary>
    public class PlayerEquipmentSlotList : IPlayerEquipmentSlotList, IInitializable, IDisposable
    {
        /// <summary>
        /// 複数ローカルプレイヤーは2人までデータを持つ
        /// </summary>
        [SerializeField]
        private EquipmentSlot[] slotList;

        /// <summary>
        /// 装備表の参照
        /// </summary>
        [Inject]
        private IItemConditionSettings itemConditionSettings;

        /// <summary>
        /// アイテムデータ取得先
        /// </summary>
        [Inject]
        private IItemDataRepository itemDataRepository;

        /// <summary>
        /// セーブデータ読込・作成通知
        /// </summary>
        [Inject]
        private ISaveLoadEvent saveLoadEvent;

        /// <summary>
        /// 通知解除用
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// 装備データリスト
        /// </summary>
        public PlayerEquipmentSlotList()
        {
            // One slot per player index, sized by the input assigner's maximum player count and
            // filled with empty slots straight away.
            slotList = new EquipmentSlot[PlayerInputAssigner.MaxPlayerCount];
            InitAllSlots();
        }

        /// <summary>
        /// 装備スロットを取得
        /// </summary>
        /// <param name="index">装備を分ける番号
        /// 通常時はプレイヤー番号0が1番号扱い
        /// です装備番号は1~2人分ある</param>
        /// <returns></returns>
        public EquipmentSlot GetEquipmentSlot(int index)
        {
            // Not range-checked; valid indexes run from 0 to the player count minus one.
            return slotList[index];
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // セーブデータロードイベント通知処理登録
            this.saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => {
                    Load(result.GameSave.EquipmentSlot);
                })
                .AddTo(this.disposables);

            // ゲームデータセーブ直前イベント処理登録
            this.saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData => {
                    Save(gameSaveData);
                })
                .AddTo(this.disposables);

            // ニューゲームイベント処理登録
            this.saveLoadEvent.OnNewGameStarted
                .Subscribe(_ => {
                    var slot = this.slotList[0];
                    slot.Clear();
                    // ApplyDefaultEquipments sets accessories only, so a new game sets no costume
                    // here.
                    ApplyDefaultEquipments(slot);
                })
                .AddTo(this.disposables);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            this.disposables.Dispose();
        }

        /// <summary>
        /// セーブ処理
        /// </summary>
        private void Save(GameSaveData gameSaveData)
        {
            var equipmentSlotItems = gameSaveData.EquipmentSlot;
            equipmentSlotItems.Clear();

            var slot = slotList[0];
            // A missing costume is stored as ItemID.None.
            equipmentSlotItems.SetCostume(slot.Costume?.ID ?? ItemID.None);

            // アクセサリー
            var partsTypes = Enum.GetValues(typeof(AccessoryParts));
            foreach (AccessoryParts type in partsTypes)
            {
                // AccessoryParts.None is skipped, and so are empty parts, so the save lists only
                // filled parts.
                if (type == AccessoryParts.None)
                {
                    continue;
                }

                var item = slot.GetAccessory(type);
                if (item == null)
                {
                    continue;
                }
                equipmentSlotItems.SetAccessory(type, item.ID);
            }
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        private void Load(EquipmentSlotItems equipmentSlotItems)
        {
            InitAllSlots();

            foreach(var slot in slotList)
            {
                ApplyDefaultEquipments(slot);
            }

            var slot1 = slotList[0];
            // Player 0's defaults are cleared again before the saved items go in, so only what the
            // save lists ends up in this slot; the other players keep the defaults applied above.
            slot1.Clear();

            // 装備
            var costumeData = this.itemDataRepository.GetItemData(equipmentSlotItems.CostumeItem) as EquipmentCostumeItemData;
            // A looked-up item that is not EquipmentCostumeItemData reaches SetCostume as null.
            slot1.SetCostume(costumeData);

            var accessories = equipmentSlotItems.Accessories;
            foreach (var pair in accessories)
            {
                AccessoryParts key = pair.Key;
                ItemID itemID = pair.Value;
                // Each saved ID is looked up; a result that is not EquipmentAccessoryItemData is
                // passed to SetAccessory as null.
                var itemData = this.itemDataRepository.GetItemData(itemID) as EquipmentAccessoryItemData;
                slot1.SetAccessory(key, itemData);
            }
        }

        /// <summary>
        /// スロットの初期化
        /// </summary>
        private void InitAllSlots()
        {
            for (int i = 0; i < slotList.Length; i++)
            {
                slotList[i] = new EquipmentSlot();
            }
        }

        /// <summary>
        /// 初期装備適用
        /// </summary>
        private void ApplyDefaultEquipments(EquipmentSlot slot)
        {
            // アクセサリー
            var partsTypes = Enum.GetValues(typeof(AccessoryParts));
            foreach (AccessoryParts type in partsTypes)
            {
                // A part for which TryGetDefaultEquipment returns false keeps its current
                // accessory.
                if(!itemConditionSettings.TryGetDefaultEquipment(type, out var itemID))
                {
                    continue;
                }

                var itemData = this.itemDataRepository.GetItemData(itemID) as EquipmentAccessoryItemData;
                slot.SetAccessory(type, itemData);
            }
        }
    }
}
