/*
 * Gives out-of-stage debug actions to the SRDebugger panel: unlocking or locking items by category
 * or one selected item, tutorial tip flags, coin count, stage progress, hidden tom flags and a
 * pause toggle. When SRDebugEx.IsEnabled, Awake binds an input action that shows or hides the
 * panel, and Start registers this instance with SROptions so the panel can call it. The progress
 * and hidden tom setters only store numbers that ApplyDebugProgress, UnlockHiddenTom and
 * LockHiddenTom read later.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Debugging.
    /// 毎シーンで起動できるコンポーネント
    /// 隠しコマンドみたいな設定はここに用意する
    /// </summary>
    public class OutgameDebugCommand : MonoBehaviour
    {
        /// <summary>
        /// Input action that toggles the debug panel; it is bound only when SRDebugEx.IsEnabled.
        /// </summary>
        [SerializeField] InputActionProperty                debugMenuActionProperty;

        [Inject] private IStageListSettings                 stageListSettings;
        [Inject] private IItemListData                      itemListData;
        [Inject] private IItemConditionRepository           itemConditionRepository;
        [Inject] private ISushiCoinSetter                   sushiCoinSetter;
        [Inject] private IGameProgressSetter                gameProgressSetter;
        [Inject] private IStageSelectMapUnlockConditionRepository mapUnlockConditionRepository;
        [Inject] private ISaveDataHolder                    saveDataHolder;
        [Inject] private ISaveLoadEventSetter               saveLoadEvent;
        [Inject] private ITutorialSettings                  tutorialSettings;
        [Inject] private IStageConditionRepository          stageConditionRepository;
        [Inject] private IHiddenTomConditionRepositorySetter hiddenTomConditionRepository;
        [Inject] private IPauseEventSetter                  pauseEventSetter;
        
        /// <summary>
        /// These six settable selections are what the UnlockSelected methods unlock, one item per
        /// call.
        /// </summary>
        public ItemID UnlockAbilityItem { get; set; } = ItemID.Ability_LifeUp_01;
        public ItemID UnlockEquipmentItem { get; set; } = ItemID.Accessory_UsualBucket;
        public ItemID UnlockTreasureItem { get; set; } = ItemID.Treasure_Nick_Figure;
        public ItemID UnlockPictureItem { get; set; } = ItemID.Picture_HeroPortrait;
        public ItemID UnlockSoundItem { get; set; } = ItemID.BGM_Tittle_A_01;
        public ItemID UnlockMovieItem { get; set; } = ItemID.Movie_Opening;

        public int SushiCoinAmount => sushiCoinSetter.Count.Value;
        /// <summary>
        /// These start at 1. ApplyDebugProgress clamps the world and stage values into range, but
        /// the hidden tom world value is passed on unclamped.
        /// </summary>
        public int DebugWorldProgressValue { get; private set; } = 1;
        public int DebugStageProgressValue { get; private set; } = 1;
        public int DebugHiddenTomUnlockWorldValue { get; private set; } = 1;

        /// <summary>
        /// Each category is unlocked with one batch call over the IDs of that list.
        /// </summary>
        public void UnlockAllAbilityItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.AbilityItems.Select(x => x.ID), true);
            Debug.Log($"All abilities unlocked.");
        }
        
        public void UnlockAllEquipmentItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.EquipmentItems.Select(x => x.ID), true);
            Debug.Log($"All equipments unlocked.");
        }
        
        public void UnlockAllTreasureItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.TreasureItems.Select(x => x.ID), true);
            Debug.Log($"All treasures unlocked.");
        }
        
        public void UnlockAllPictureItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.PictureItems.Select(x => x.ID), true);
            Debug.Log($"All pictures unlocked.");
        }
        
        public void UnlockAllSoundItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.SoundItems.Select(x => x.ID), true);
            Debug.Log($"All sounds unlocked.");
        }
        
        public void UnlockAllMovieItems()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.MovieItems.Select(x => x.ID), true);
            Debug.Log($"All movies unlocked.");
        }

        /// <summary>
        /// Names already stored in the save are skipped, so each tutorial name is set once.
        /// </summary>
        public void UnlockAllTutorialTips()
        {
            foreach (var data in tutorialSettings.TutorialDataSet)
            {
                if (saveDataHolder.GameSave.ExistsTutorialName(data.TutorialName)) { continue; }
                saveDataHolder.GameSave.SetTutorialName(data.TutorialName);
            }
            Debug.Log($"All tutorial tips unlocked.");
        }

        public void SetAllTutorialTipsLocked()
        {
            saveDataHolder.GameSave.ClearTutorials();
            Debug.Log($"All tutorials locked.");
        }

        /// <summary>
        /// Locks all six item categories; tutorial flags are left as they are.
        /// </summary>
        public void SetAllItemsLocked()
        {
            itemConditionRepository.SetIsItemsObtained(itemListData.AbilityItems.Select(x => x.ID), false);
            itemConditionRepository.SetIsItemsObtained(itemListData.EquipmentItems.Select(x => x.ID), false);
            itemConditionRepository.SetIsItemsObtained(itemListData.TreasureItems.Select(x => x.ID), false);
            itemConditionRepository.SetIsItemsObtained(itemListData.PictureItems.Select(x => x.ID), false);
            itemConditionRepository.SetIsItemsObtained(itemListData.SoundItems.Select(x => x.ID), false);
            itemConditionRepository.SetIsItemsObtained(itemListData.MovieItems.Select(x => x.ID), false);
            Debug.Log($"All items locked.");
        }

        public void SetSushiCoinAmount(int value)
        {
            sushiCoinSetter.Set(value);
        }

        /// <summary>
        /// 指定したワールド・ステージまでをクリア済み・解放済みにして進行度を保存する
        /// </summary>
        /// <param name="isWindaClear"></param>
        public void ApplyDebugProgress(bool isWindaClear = false)
        {
            var lastWorldNumber = stageListSettings.GetLastWorld();
            // Clamping maps out-of-range input to the ends: with 5 worlds, 9 becomes 5 and 0
            // becomes 1.
            var worldNumber = Mathf.Clamp(DebugWorldProgressValue, 1, lastWorldNumber);
            // The stage count of the clamped world is used as the stage range for every world in
            // the loop below.
            var lastStageNumber = stageListSettings.GetLastStage(worldNumber);
            var stageNumber = Mathf.Clamp(DebugStageProgressValue, 1, lastStageNumber);
            for (var world = 1; world <= lastWorldNumber; world++)
            {
                // Earlier worlds count as done up to the last stage, and the target world only up
                // to stageNumber.
                var lastStageIndex = (world == worldNumber) ? stageNumber : lastStageNumber;
                for (var stage = 1; stage <= lastStageNumber; stage++) 
                {
                    // Example with target 2-3 and 5 stages: world 1 stages 1-5 get 1, world 2
                    // stages 1-3 get 1 and 4-5 get 0, and all later worlds get 0.
                    var value = (world <= worldNumber && (stage <= lastStageIndex)) ? 1 : 0;
                    var stageCondition = stageConditionRepository.GetCondition(world, stage);
                    stageCondition.SetClearCount(value);
                    var mapUnlockCondition = mapUnlockConditionRepository.GetUnlockCondition(world, stage);
                    var value2 = (world <= worldNumber && (stage <= lastStageIndex));
                    mapUnlockCondition.SetIsUnlocked(value2);
                    // The Winda flag is set only on stages marked unlocked, and only when
                    // isWindaClear is true; every other stage gets false.
                    stageCondition.SetIsSucceededWithWinda(value2 && isWindaClear);
                }
            }
            // The progress pointer is set to the clamped values before the save call writes
            // everything.
            gameProgressSetter.SetProgress(worldNumber, stageNumber);
            saveLoadEvent.Save(false);
        }

        public void SetDebugWorldProgressValue(int value)
        {
            DebugWorldProgressValue = value;
        }

        public void SetDebugStageProgressValue(int value)
        {
            DebugStageProgressValue = value;
        }

        public void UnlockHiddenTom()
        {
            // Sets the found flag for the world number held in DebugHiddenTomUnlockWorldValue.
            hiddenTomConditionRepository.SetIsFind(DebugHiddenTomUnlockWorldValue, true);
        }

        public void LockHiddenTom()
        {
            hiddenTomConditionRepository.SetIsFind(DebugHiddenTomUnlockWorldValue, false);
        }

        public void SetDebugHiddenTomUnlockWorldValue(int value)
        {
            DebugHiddenTomUnlockWorldValue = value;
        }

        public void UnlockSelectedAbility()
        {
            itemConditionRepository.SetIsItemObtained(UnlockAbilityItem, true);
            Debug.Log($"{UnlockAbilityItem} unlocked.");
        }

        public void UnlockSelectedEquipment()
        {
            itemConditionRepository.SetIsItemObtained(UnlockEquipmentItem, true);
            Debug.Log($"{UnlockEquipmentItem} unlocked.");
        }

        public void UnlockSelectetTreasure()
        {
            itemConditionRepository.SetIsItemObtained(UnlockTreasureItem, true);
            Debug.Log($"{UnlockTreasureItem} unlocked.");
        }

        public void UnlockSelectedPicture()
        {
            itemConditionRepository.SetIsItemObtained(UnlockPictureItem, true);
            Debug.Log($"{UnlockPictureItem} unlocked.");
        }

        public void UnlockSelectedSound()
        {
            itemConditionRepository.SetIsItemObtained(UnlockSoundItem, true);
            Debug.Log($"{UnlockSoundItem} unlocked.");
        }

        public void UnlockSelectedMovie()
        {
            itemConditionRepository.SetIsItemObtained(UnlockMovieItem, true);
            Debug.Log($"{UnlockMovieItem} unlocked.");
        }

        public void Pause()
        {
            // Toggles: exits pause when paused, otherwise enters it.
            if (pauseEventSetter.IsPause) { pauseEventSetter.PauseExit(); }
            else { pauseEventSetter.PauseEnter(); }
        }

        private void Awake()
        {
            // With SRDebugEx disabled, no panel hotkey is bound.
            if (SRDebugEx.IsEnabled)
            {
                SubscribeDebugMenuCommand();
            }
        }

        private void SubscribeDebugMenuCommand()
        {
            var action                                      = debugMenuActionProperty.action;
            // An unassigned action property leaves the hotkey unbound.
            if (action == null) { return; }

            action.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Each performed input flips the panel between visible and hidden.
                    if (SRDebug.Instance.IsDebugPanelVisible)
                    {
                        SRDebug.Instance.HideDebugPanel();
                    }
                    else
                    {
                        SRDebug.Instance.ShowDebugPanel(true);
                    }
                });

            // The Input System raises performed callbacks only for enabled actions, so this call
            // is needed for the subscription to fire.
            action.Enable();
        }

        private void Start()
        {
            if (SRDebugEx.IsEnabled)
            {
                // Registration happens only when SRDebugEx is enabled, matching the hotkey
                // condition in Awake.
                SROptions.Current.SetOutgameDebugCommandInstance(this);
            }
        }
    }
}
