/*
 * Drives the status top menu. It creates one button per configured type, keeps the buttons'
 * badges, sounds and enable state in sync, and routes submit and cancel to other pages. Initialize
 * first waits for SetModel and then builds and wires every button. It then waits for the panel
 * model's input setup before it calls the view's Setup and starts listening for cancel. Pages
 * pushed from here receive the same panel model through their push callback.
 */
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using UnityEngine;
using Zenject;
using System.Collections;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityScreenNavigator.Runtime.Core.Modal;

namespace Gardador.SBW
{
    public class StatusTopMenuPresenter : BasePagePresenter
    {
        [SerializeField] private StatusTopMenuPageView pageView;
        [Inject] private IStatusModelSetter statusModel;
        [Inject] private IStageSelectMapPlayerList playerList;
        /// <summary>
        /// Supplied through SetModel by the pusher's callback, and Initialize does nothing until it
        /// is set.
        /// </summary>
        private IStatusPanelModelSetter statusPanelModel;

        public void SetModel(IStatusPanelModelSetter model)
        {
            statusPanelModel = model;
        }
        
        public override IEnumerator Initialize()
        {
            yield return new WaitWhile(()=>statusPanelModel == null);
            
            pageView.ScrollView.SetMultiplayerEventSystem(statusPanelModel.MultiplayerEventSystem);

            PageContainer mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);
            ModalContainer statusModalContainer = ModalContainer.Find(statusModel.StatusMenuKeyData.StatusModalContainerKey);
            PageContainer subPageContainer = statusPanelModel.StatusPageContainer;

            statusModel.ResetCachedItems();

            var showStatusTopButtonTypeList = statusModel.StatusTopButtonsData.ShowStatusTopButtonTypeList;
            for (int i = 0; i < showStatusTopButtonTypeList.Count; i++)
            {
                int index = i;
                var type = showStatusTopButtonTypeList[index];
                IStatusTopButtonSetter button = pageView.CreateButton(type);
                // Starts every button unhighlighted, and the view's Setup later highlights the one
                // at the stored index.
                button.SetEnableSelectionFrame(false);
                button.SetLabelTextEntry(statusModel.StatusTopButtonsData.FindLabelTextKey(type));
                button.SetColor(false);

                // ObserveEveryValueChanged runs this check every frame and emits when the result
                // changes. The badge is shown whenever the check returns false.
                statusModel.ItemConditionRepository
                    .ObserveEveryValueChanged(x => x.IsAllItemsConfirmed(WrappedGetItemIDS(type)))
                    .TakeUntilDestroy(this)
                    .Subscribe(value =>
                    {
                        button.SetEnableBadgeImage(!value);
                    });
                
                button.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanInput())
                    .Subscribe(_ =>
                    {
                        // Selecting a button stores its index in the scroll view and scrolls to
                        // it, and the view's highlight subscriptions follow that index.
                        pageView.ScrollView.SetSelectIndex(index);
                        pageView.ScrollView.Scroll(index, true);
                    });
                
                button.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanInput())
                    .Subscribe(_ =>
                    {
                        Sound.SE.CursorB();
                    });
                
                button.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanInput())
                    .Subscribe(_ =>
                    {
                        OnSubmitButton(type, subPageContainer);
                    });
                
                // メッセージウィンドウ表示時はフォーカス外す
                bool prevEnable = button.Button.IsEnable;
                // Only the changes between no modal and at least one modal get past
                // DistinctUntilChanged. When a modal opens, the button's current enable state is
                // saved before the button is disabled. When the modals close, that saved state is
                // restored, so a button that was already disabled stays disabled.
                statusModalContainer
                    .ObserveEveryValueChanged(x=>x.Modals.Count)
                    .TakeUntilDestroy(this)
                    .Select(x=>x > 0)
                    .DistinctUntilChanged()
                    .Subscribe(isShow =>
                    {
                        if (isShow)
                        {
                            prevEnable = button.Button.IsEnable;
                            button.Button.SetEnable(false);
                        }
                        else
                        {
                            button.Button.SetEnable(prevEnable);
                        }
                    });
            }
            
            // Setup and the cancel subscription wait for the panel model's input setup. By then
            // every button has been created, which Setup requires.
            yield return new WaitWhile(()=>!statusPanelModel.IsSetupInput);
            
            pageView.Setup();
            
            statusPanelModel.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(a => CanInput())
                .Subscribe(a =>
                {
                    Sound.SE.CancelA();
                    
                    // With a single player, cancel pops the main container and leaves the status
                    // screen. With more players, it pushes the ready page, which counts this
                    // player as ready until that page is left.
                    if(playerList.Players.Count == 1)
                    {
                        mainPageContainer.Pop(true);
                        
                        return;
                    }
                    
                    subPageContainer.Push(statusModel.StatusMenuKeyData.StatusReadyViewKey, true, true, (page)=>
                    {
                        page.GetComponent<StatusReadyPresenter>().SetModel(statusPanelModel);
                    });
                });
            
            System.Collections.Generic.IEnumerable<ItemID> WrappedGetItemIDS(StatusTopButtonType type)
            {
                // Returns the IDs of items of the button's kind that the repository has: equipment
                // for Costume and abilities for Ability. Any other type yields null.
                switch (type)
                {
                    case StatusTopButtonType.Costume:
                        return statusModel.EquipmentItems.Where(x => statusModel.ItemConditionRepository.HasItem(x.ID)).Select(x=>x.ID);
                        
                    case StatusTopButtonType.Ability:
                        return statusModel.AbilityItems.Where(x => statusModel.ItemConditionRepository.HasItem(x.ID)).Select(x=>x.ID);
                    
                    default:
                        break;
                }

                return null;
            }

            bool CanInput()
            {
                // Shared gate for select, deselect, submit and cancel. Input passes only when no
                // container is in transition, the status modal container holds no modals and this
                // object is active in the hierarchy.
                return !subPageContainer.IsInTransition && !mainPageContainer.IsInTransition &&
                       !statusModalContainer.IsInTransition && statusModalContainer.Modals.Count == 0 &&
                       gameObject.activeInHierarchy;
            }
        }
        
        public override IEnumerator WillPopEnter()
        {
            // Returning to this page by pop enables every button again.
            pageView.SetEnableAllButton(true);

            yield break;
        }

        private void OnSubmitButton(StatusTopButtonType type, PageContainer subPageContainer)
        {
            Sound.SE.DecidedB();
            
            // Costume and Ability push their pages with the panel model attached, and other types
            // only play the decide sound.
            switch (type)
            {
                case StatusTopButtonType.Costume:
                    subPageContainer.Push(statusModel.StatusMenuKeyData.CostumeViewKey, true, true, 
                        page=>
                        {
                            page.GetComponent<EquipmentListPresenter>().SetModel(statusPanelModel);
                        });
                    break;
                
                case StatusTopButtonType.Ability:
                    subPageContainer.Push(statusModel.StatusMenuKeyData.AbilitySetViewKey, true, true, 
                        page=>
                        {
                            page.GetComponent<AbilitySetMenuPresenter>().SetModel(statusPanelModel);
                        });
                    break;
                
                default:
                    break;
            }
        }
        
        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }
        
        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
