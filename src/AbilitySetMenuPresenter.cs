/*
 * Builds the ability-slot page for one player and wires each slot button to the shared status
 * data. Initialize waits until SetModel has supplied the per-instance panel model, then creates
 * pageView.SlotNum buttons. Each button is redrawn from the status model whenever the player's
 * slot sets or removes an ability. Selecting a button records its index in the panel model, and
 * submitting pushes the ability list page with that same model. Input handlers run only while
 * IsActive holds, and every button is disabled while a status modal is open.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class AbilitySetMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        AbilitySetMenuPageView pageView;

        /// <summary>
        /// Injected by Zenject; this supplies the container keys, slot lists, item IDs and icons
        /// for every player.
        /// </summary>
        [Inject]
        IStatusModelSetter statusModel;

        // インスタンス生成時に渡されるモデル
        IStatusPanelModelSetter statusPanelModel;

        /// <summary>
        /// Initialize does not continue past its first wait until this has been called.
        /// </summary>
        public void SetModel(IStatusPanelModelSetter model) { statusPanelModel = model; }


        public override IEnumerator Initialize()
        {
            // The check runs each frame until SetModel has run. If SetModel is never called, the
            // coroutine never finishes and no buttons are created.
            yield return new WaitWhile(() => statusPanelModel == null);

            // The scroll view takes its selection from the panel model's MultiplayerEventSystem.
            pageView.ScrollView.SetMultiplayerEventSystem(statusPanelModel.MultiplayerEventSystem);

            

            // IsActive uses both containers to check for transitions. The modal container is also
            // watched below for its modal count.
            var mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);
            var statusModalContainer = ModalContainer.Find(statusModel.StatusMenuKeyData.StatusModalContainerKey);

            var subPageContainer = statusPanelModel.StatusPageContainer;

            //キャンセル操作
            statusPanelModel.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => IsActive())
                .Subscribe(_ =>
                {
                    Sound.SE.CancelA();
                    // Cancel leaves this page by popping it off the panel's own sub page
                    // container.
                    subPageContainer.Pop(true);
                });

            // Captured once, so every slot lookup and item lookup below uses this player.
            int playerID = statusPanelModel.PlayerID;

            var abilitySlot = statusModel.PlayerAbilitySlotList.GetAbilitySlot(playerID);

            // The remembered selection starts at the first slot; the modal handler later reselects
            // whatever index is stored here.
            pageView.ScrollView.SetSelectIndex(0);

            var buttons = pageView.CreateButtons(pageView.SlotNum);

            for (int i = 0; i < pageView.SlotNum; i++)
            {
                // The value is copied because C# shares a for-loop variable across iterations.
                // Without the copy, every closure would read i after the loop ends, which equals
                // SlotNum.
                int index = i;
                var button = buttons[index].GameObject.GetComponent<IAbilitySlotButtonSetter>();

                // Draws the slot's current contents once before any events arrive.
                UpdateAbilityView(index, button);

                // Every button subscribes to the same slot events. One set event therefore runs
                // this handler once per button, achievement call included.
                abilitySlot.OnSetAbility
                    .TakeUntilDestroy(this)
                    .Subscribe(x =>
                    {
                        UpdateAbilityView(index, button);

                        statusModel.AchievementUnlocker.UnlockEquipAbilityAchievements();
                    });

                abilitySlot.OnRemoveAbility
                    .TakeUntilDestroy(this)
                    .Subscribe(x =>
                    {
                        UpdateAbilityView(index, button);
                    });

                //選択したらパネルを更新
                button.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => IsActive())
                    .Subscribe(_ =>
                    {
                        pageView.ScrollView.Scroll(index);
                        pageView.ScrollView.SetSelectIndex(index);
                        // The panel model keeps the selected slot index so the pushed list page
                        // can read it.
                        statusPanelModel.SetSelectAbilitySlotIndex(index);
                    });

                button.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => IsActive())
                    .Subscribe(_ =>
                    {
                        // Deselection plays the cursor sound when focus moves away from a button.
                        Sound.SE.CursorB();
                    });

                //ボタンを決定したらアビリティリストへ
                button.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => IsActive())
                    .Subscribe(_ =>
                    {
                        // For an empty slot this is ItemID.None, which UpdateAbilityView also
                        // treats as empty.
                        ItemID itemID = statusModel.GetAbilityItemID(playerID, index);

                        statusPanelModel.SetSelectAbilityItemID(itemID);

                        Sound.SE.DecidedB();

                        // The callback hands the same panel model to AbilityListMenuPresenter, so
                        // the list page sees the slot index and item ID set above.
                        subPageContainer.Push(statusModel.StatusMenuKeyData.AbilityListViewKey, true, true, page => 
                        {
                            var presenter = page.GetComponent<AbilityListMenuPresenter>();

                            presenter.SetModel(statusPanelModel);
                        }, true);
                    });

                // These per-button values live in the closure below, so each button keeps its own
                // saved state.
                bool prevEnable = button.Button.IsEnable;
                bool disabledByModal = false;

                // ObserveEveryValueChanged emits the current count first, and Skip(1) drops that
                // value. Because Where comes first, only frames where the object is active are
                // counted. For counts 0→1→2→0: at 1 the button's state is saved and it is
                // disabled; at 2 it is only disabled again; at 0 the saved state is restored and
                // the remembered button is reselected.
                statusModalContainer.ObserveEveryValueChanged(x => x.Modals.Count)
                    .TakeUntilDestroy(this)
                    .Where(_ => gameObject.activeInHierarchy)
                    .Skip(1)
                    .Subscribe(count =>
                    {
                        //モーダルの数が1以上では決定ボタンを押せなくする
                        if (count > 0)
                        {
                            // Saved only when the first modal opens; later openings keep the
                            // state from before any modal was shown.
                            if (!disabledByModal)
                            {
                                prevEnable = button.Button.IsEnable;
                                disabledByModal = true;
                            }
                            button.Button.SetEnable(false);
                        }
                        //モーダルの数が0以下で決定ボタンを押せるようにする
                        else
                        {
                            button.Button.SetEnable(prevEnable);
                            disabledByModal = false;
                            // This runs once per button, so SelectButton is called SlotNum times
                            // with the same stored index.
                            pageView.ScrollView.SelectButton(pageView.ScrollView.SelectButtonIndex.Value);
                        }
                    });
            }

            // A local function, so it reads playerID from the closure. The name text is shown only
            // when the slot holds an item other than ItemID.None.
            void UpdateAbilityView(int index, IAbilitySlotButtonSetter button)
            {
                var itemID = statusModel.GetAbilityItemID(playerID, index);

                button.SetIconSprite(statusModel.GetIconSprite(itemID));
                button.SetEntryAbilityName(GetAbilityNameEntryKey(itemID));
                button.SetActiveAbilityName(itemID != ItemID.None);
            }

            // Handlers run only when no page or modal container is in transition, no status modal
            // is open, and the object is active.
            bool IsActive()
            {
                return !subPageContainer.IsInTransition
                    && !mainPageContainer.IsInTransition
                    && !statusModalContainer.IsInTransition
                    && statusModalContainer.Modals.Count == 0
                    && gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// The key is built from ItemID's ToString, so ItemID.None gives "None_Name".
        /// </summary>
        internal static string GetAbilityNameEntryKey(ItemID itemID) => $"{itemID}_Name";

        private void Awake()
        {
            // Registers this presenter for the page's lifecycle events; OnDestroy removes it
            // again.
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
