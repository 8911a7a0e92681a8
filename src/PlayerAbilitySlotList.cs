/*
 * Keeps one ability slot set per possible local player and combines their ability parameters for
 * gameplay queries. The constructor creates empty slots for every player. After Initialize, each
 * save-data load rebuilds the slots and fills player 0's from stored item IDs, and each game save
 * writes player 0's item IDs back. Only player 0's abilities are persisted; other players' slots
 * start empty after each load.
 */
using UnityEngine;
using UniRx;
using System;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのアビリティスロットリスト
    /// </summary>
    public class PlayerAbilitySlotList : IPlayerAbilitySlotList, IInitializable, IDisposable
    {
        /// <summary>
        /// スロットのリスト
        /// プレイヤー人数分だけスロットリストを持つ
        /// </summary>
        [SerializeField]
        private AbilitySlot[] slotsList;

        /// <summary>
        /// アイテムデータリポジトリ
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
        /// コンストラクタ
        /// </summary>
        public PlayerAbilitySlotList()
        {
            // One slot set per player index, sized by the input assigner's maximum player count.
            slotsList = new AbilitySlot[PlayerInputAssigner.MaxPlayerCount];
            InitSlots();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // セーブデータロードイベント通知処理登録
            this.saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => {
                    Load(result.GameSave.AbilitySlot);
                })
                .AddTo(this.disposables);

            // ゲームデータセーブ直前イベント処理登録
            this.saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData => {
                    Save(gameSaveData);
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
        /// アビリティスロットの取得
        /// </summary>
        /// <param name="index">スロットの番号(being1,2=0,1)</param>
        /// <returns>プレイヤーのアビリティスロット</returns>
        public AbilitySlot GetAbilitySlot(int index)
        {
            // No range check; index must be from 0 to the player count minus one.
            return slotsList[index];
        }

        /// <summary>
        /// 別スロットまたぎのアビリティパラメータを返す
        /// </summary>
        /// <returns></returns>
        public CommonAbilityParameters GetCommonAbilityParameters()
        {
            return GetAbillityParameters().CommonParameters;
        }

        /// <summary>
        /// 全スロットの雪だま用のアビリティパラメータを返す
        /// </summary>
        /// <returns>アビリティパラメータ(各スロットの合算)</returns>
        public SnowBallAbilityParameters GetSnowBallAbilityParameters()
        {
            return GetAbillityParameters().SnowBallParameters;
        }

        /// <summary>
        /// 全スロットのアビリティパラメータを返す
        /// </summary>
        /// <returns>アビリティパラメータ(各スロットの合算)</returns>
        private AbilityParameters GetAbillityParameters()
        {
            AbilityParameters abilityParameters = new AbilityParameters();
            foreach(var slot in slotsList)
            {
                // Parameters are summed with the AbilityParameters addition operator over every
                // player's slots, starting from a default-constructed value, so both the common
                // and snow-ball queries see the total of all slot sets.
                abilityParameters += slot.Parameters;
            }
            return abilityParameters;
        }

        /// <summary>
        /// セーブ処理
        /// </summary>
        private void Save(GameSaveData gameSaveData)
        {
            var abilitySaveItems = gameSaveData.AbilitySlot;
            // The save record is cleared first, then rewritten entry by entry.
            abilitySaveItems.Clear();

            var slots = slotsList[0];

            for (int i = 0; i < abilitySaveItems.Slots.Length; i++)
            {
                // The loop follows the save record's slot count; an empty ability slot is written
                // as ItemID.None.
                ItemID itemID = slots.Slots[i]?.ID ?? ItemID.None;
                abilitySaveItems.SetItem(i, itemID);
            }
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        private void Load(AbilitySlotItems abilitySlotItems)
        {
            // Loading replaces every AbilitySlot object, so slot references taken earlier through
            // GetAbilitySlot no longer reflect the loaded state.
            InitSlots();

            var slots = slotsList[0];

            for (int i = 0; i < abilitySlotItems.Slots.Length; i++)
            {
                var abilityID = abilitySlotItems.Slots[i];
                // Each stored ID is looked up in the item repository; a result that is not
                // AbilityItemData comes through the cast as null.
                var abilityObject = this.itemDataRepository.GetItemData(abilityID) as AbilityItemData;
                slots.SetAbility(i, abilityObject);
            }
        }

        /// <summary>
        /// スロットの初期化
        /// </summary>
        private void InitSlots()
        {
            // Creates a fresh AbilitySlot for every player index, discarding any previous
            // contents.
            for (int i = 0; i < slotsList.Length; i++)
            {
                slotsList[i] = new AbilitySlot();
            }
        }
    }
}
