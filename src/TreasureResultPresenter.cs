/*
 * Presents an obtained item. On push it switches input to the UI map, fills the page view from the
 * item's data, and then runs an async sequence that opens the box, shows the icon with sound and
 * effects, waits, and exits. The box phase and the icon phase can each end early on Submit, when
 * the view allows it, or when a pop request sets forceCloseRequest. resultEffectPlaying stays true
 * while the sequence runs, and WillPopExit waits on it so a pop does not finish before the
 * sequence reverts input.
 */
using System;
using System.Collections;
using System.Threading;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class TreasureResultPresenter : BasePagePresenter
    {
        /// <summary>
        /// Sound group played when the box preview is removed and the icon appears.
        /// </summary>
        [SerializeField] private string obtainedSEName = "SE_System_Item_App_I_01";
        [SerializeField] private TreasureResultPageView pageView;
        [Inject] private ITreasureResultModelSetter model;

        /// <summary>
        /// Set when the push starts and cleared at both endings of WaitForExit; WillPopExit polls
        /// it.
        /// </summary>
        private bool resultEffectPlaying;
        /// <summary>
        /// Set by WillPopExit. Every wait in the sequence also ends when it is set.
        /// </summary>
        private bool forceCloseRequest;

        public override void DidPushEnter()
        {
            resultEffectPlaying = true;
            forceCloseRequest = false;
            // Reverted in WaitForExit on both the normal path and the forced path.
            model.InputActionMapSwitcher.SwitchUI();

            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var rootPageContainer = GetComponentInParent<PageContainer>();
            SetItemData();

            // Input counts only when neither page container is in transition and this object is
            // active in the hierarchy.
            bool IsInteractable() => rootPageContainer.IsInTransition == false &&
                                     mainPageContainer.IsInTransition == false && gameObject.activeInHierarchy;

            async UniTask OpenBoxAsync(CancellationToken token)
            {
                var linkedTokenSource = new CancellationTokenSource();
                // Cancelling this source stops this phase's own waits without touching the
                // caller's token, while cancellation of the caller's token still reaches them.
                var targetTokenSource = CancellationTokenSource.CreateLinkedTokenSource(linkedTokenSource.Token, token);

                bool IsSkippable() => rootPageContainer.IsInTransition == false &&
                                      mainPageContainer.IsInTransition == false && gameObject.activeInHierarchy &&
                                      pageView.IsPushButtonSkippableBoxOpenAnimation;

                // The first to finish wins: the box animation, a Submit press while skipping is
                // allowed, or a force close. The cancel that follows then stops the box animation
                // and the Submit listener if they lost.
                await UniTask.WhenAny(
                    pageView.OpenBoxAsync(targetTokenSource.Token),
                    model.UIActions.Submit.PerformedAsObservable().Where(_ => IsSkippable()).ToUniTask(true,
                        targetTokenSource.Token),
                    UniTask.WaitUntil(() => forceCloseRequest)
                );
                targetTokenSource.Cancel();
            }

            async UniTask ShowItemIconAsync(CancellationToken token)
            {
                var linkedTokenSource = new CancellationTokenSource();
                var targetTokenSource = CancellationTokenSource.CreateLinkedTokenSource(linkedTokenSource.Token, token);

                bool IsSkippable() => rootPageContainer.IsInTransition == false &&
                                      mainPageContainer.IsInTransition == false && gameObject.activeInHierarchy &&
                                      pageView.IsPushButtonSkippableShowItemIcon;

                // Same race as the box phase, but with a ShowTimeSeconds timer instead of the
                // animation.
                await UniTask.WhenAny(
                    UniTask.Delay(TimeSpan.FromSeconds(pageView.ShowTimeSeconds),
                        cancellationToken: targetTokenSource.Token),
                    model.UIActions.Submit.PerformedAsObservable().Where(_ => IsSkippable()).ToUniTask(true,
                        targetTokenSource.Token),
                    UniTask.WaitUntil(() => forceCloseRequest)
                );
                targetTokenSource.Cancel();
            }

            async UniTask WaitForExit(CancellationToken token)
            {
                await OpenBoxAsync(token);
                // Also runs after a skip, removing a preview whose animation was cut short.
                pageView.DestroyPresentBoxPreview();
                MasterAudio.PlaySoundAndForget(obtainedSEName);
                pageView.PlayItemIconAnimation();
                pageView.PlayEffect();
                // The texts start fading in after the icon animation's delay, and their fade lasts
                // the icon animation's duration.
                await UniTask.Delay(TimeSpan.FromSeconds(pageView.ItemIconAnimationDelay),
                    cancellationToken: token);
                pageView.SetTextsAlpha(1);

                await ShowItemIconAsync(token);

                // Exit waits for transitions to end, because leaving mid-transition would clash
                // with the navigator. A forced close ends the wait too, as its pop is a transition.
                await UniTask.WaitWhile(() => !IsInteractable() && !forceCloseRequest, cancellationToken: token);

                // On a forced close the pop is already under way, so input is reverted and the
                // flag cleared without calling model.Exit.
                if (forceCloseRequest)
                {
                    model.InputActionMapSwitcher.Revert();
                    resultEffectPlaying = false;
                    return;
                }

                model.InputActionMapSwitcher.Revert();

                model.Exit();
                resultEffectPlaying = false;
            }

            // The sequence runs without being awaited; destroying this object cancels its token.
            WaitForExit(gameObject.GetCancellationTokenOnDestroy()).Forget();
        }

        public override IEnumerator WillPopExit()
        {
            // Setting the flag ends any pending wait in the sequence. The coroutine then yields
            // each frame until WaitForExit clears resultEffectPlaying.
            forceCloseRequest = true;
            while (resultEffectPlaying)
            {
                yield return null;
            }
        }

        public override IEnumerator Initialize()
        {
            // The texts start fully transparent, with no animation, so they appear only when the
            // sequence fades them in.
            pageView.SetTextsAlpha(0f, false);
            yield break;
        }

        private void SetItemData()
        {
            var itemID = model.ShowResultTreasureData.ItemData.ID;
            var data = GetTreasureResultData(itemID);
            // Lookup and activation use the same type, so the icon given the sprite is the one
            // made visible.
            var icon = pageView.GetResultTreasureItemIcon(data.TreasureIconType);
            pageView.SetActiveResultTreasureItemIcon(data.TreasureIconType);
            var iconSprite = model.ItemIconSpriteMasterData.GetIconSprite(itemID);
            icon.SetIconSprite(iconSprite);
            // The description entry is always "{itemID}_Description", and whether it shows depends
            // on the type's IsActiveDescription.
            pageView.SetEntryDescription($"{itemID}_Description");
            pageView.SetActiveDescriptionText(data.IsActiveDescription);
            pageView.SetTable(data.TableNameEntryKey);
            pageView.SetEntryItemCategory(data.CategoryNameEntryKey);
        }

        private TreasureResultData GetTreasureResultData(ItemID itemID)
        {
            // The item's data is checked by type in a fixed order: ability, then accessory or
            // costume, then treasure, picture and sound. The first match sets the name entry and
            // picks the display settings. Ability and equipment items use "{itemID}_Name" as their
            // name entry and the others use the bare ID; for example, an ability item with ID X
            // gets entry "X_Name" in table "AbilityText".
            if (model.ItemDataRepository.GetItemData(itemID) as AbilityItemData != null)
            {
                pageView.SetEntryName($"{itemID}_Name");
                return GetAbilityItemData();
            }

            var equipmentAccessoryItemData = model.ItemDataRepository.GetItemData(itemID) as EquipmentAccessoryItemData;
            var equipmentCostumeItemData = model.ItemDataRepository.GetItemData(itemID) as EquipmentCostumeItemData;
            if (equipmentAccessoryItemData != null || equipmentCostumeItemData != null)
            {
                pageView.SetEntryName($"{itemID}_Name");
                return GetEquipmentItemData();
            }

            if (model.ItemDataRepository.GetItemData(itemID) as TreasureItemData != null)
            {
                pageView.SetEntryName($"{itemID}");
                return GetTreasureItemData();
            }

            if (model.ItemDataRepository.GetItemData(itemID) as PictureItemData != null)
            {
                pageView.SetEntryName($"{itemID}");
                return GetPictureItemData();
            }

            if (model.ItemDataRepository.GetItemData(itemID) as SoundItemData != null)
            {
                pageView.SetEntryName($"{itemID}");
                return GetSoundItemData();
            }

            return null;
        }

        private TreasureResultData GetAbilityItemData()
        {
            return new TreasureResultData
            {
                TableNameEntryKey = "AbilityText",
                CategoryNameEntryKey = "Result_Present_Ability",
                IsActiveDescription = true,
                TreasureIconType = TreasureIconType.Default
            };
        }

        private TreasureResultData GetEquipmentItemData()
        {
            return new TreasureResultData
            {
                TableNameEntryKey = "EquipText",
                CategoryNameEntryKey = "Result_Present_Costume",
                IsActiveDescription = false,
                TreasureIconType = TreasureIconType.Default
            };
        }

        private TreasureResultData GetTreasureItemData()
        {
            return new TreasureResultData
            {
                TableNameEntryKey = "TreasureText",
                CategoryNameEntryKey = "Result_Present_Tresure",
                IsActiveDescription = true,
                TreasureIconType = TreasureIconType.Big
            };
        }

        private TreasureResultData GetPictureItemData()
        {
            return new TreasureResultData
            {
                TableNameEntryKey = "PictureText",
                CategoryNameEntryKey = "Result_Present_Picture",
                IsActiveDescription = true,
                TreasureIconType = TreasureIconType.Big
            };
        }

        private TreasureResultData GetSoundItemData()
        {
            return new TreasureResultData
            {
                TableNameEntryKey = "SoundText",
                CategoryNameEntryKey = "Result_Present_Sound",
                IsActiveDescription = false,
                TreasureIconType = TreasureIconType.Big
            };
        }

        /// <summary>
        /// Display settings chosen per item type: the localization table for name and description,
        /// the category entry, whether the description shows, and which icon variant is used.
        /// </summary>
        public class TreasureResultData
        {
            public string TableNameEntryKey { get; set; }
            public string CategoryNameEntryKey { get; set; }
            public string DescriptionEntryKey { get; set; }
            public bool IsActiveDescription { get; set; }
            public TreasureIconType TreasureIconType { get; set; }
        }

        void Awake()
        {
            // Registers this presenter with the page view so it receives DidPushEnter, WillPopExit
            // and Initialize; OnDestroy unregisters it.
            pageView.AddLifecycleEvent(this);
        }

        void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
