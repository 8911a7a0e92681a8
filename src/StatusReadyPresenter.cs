/*
 * Keeps a shared count of ready players and lets cancel leave the ready page. Entering the page by
 * push or pop adds one to the count, and leaving it by push or pop subtracts one, so the count
 * follows whether the page is showing. Initialize waits for SetModel and then wires the cancel
 * action to pop the panel's own page container.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class StatusReadyPresenter:BasePagePresenter
    {
        [SerializeField] private StatusReadyPageView pageView;
        [Inject] private IStatusModelSetter statusModel;
        private IStatusPanelModelSetter statusPanelModel;

        public void SetModel(IStatusPanelModelSetter model)
        {
            statusPanelModel = model;
        }
        
        public override void DidPushEnter()
        {
            statusModel.AddReadyOkPlayerCount();
        }
        
        public override void DidPopEnter()
        {
            statusModel.AddReadyOkPlayerCount();
        }
        
        public override System.Collections.IEnumerator WillPushExit()
        {
            statusModel.SubReadyOkPlayerCount();

            yield break;
        }

        public override System.Collections.IEnumerator WillPopExit()
        {
            statusModel.SubReadyOkPlayerCount();

            yield break;
        }
        
        public override System.Collections.IEnumerator Initialize()
        {
            // Waits until the pusher's callback calls SetModel, because the sub page container
            // below is read from that model.
            yield return new WaitWhile(()=>statusPanelModel == null);

            PageContainer mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);
            ModalContainer statusPageContainer = ModalContainer.Find(statusModel.StatusMenuKeyData.StatusModalContainerKey);
            PageContainer subPageContainer = statusPanelModel.StatusPageContainer;
            
            // Cancel is ignored while any of the three containers is in transition, while a modal
            // is open in the status modal container, or while this object is inactive in the
            // hierarchy.
            statusPanelModel.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(a => !subPageContainer.IsInTransition && !mainPageContainer.IsInTransition && 
                               !statusPageContainer.IsInTransition && statusPageContainer.Modals.Count == 0 && 
                               gameObject.activeInHierarchy)
                .Subscribe(a =>
                {
                    Sound.SE.CancelA();

                    subPageContainer.Pop(true);
                });
        }
        
        private void Awake()
        {
            // Registers this presenter for the page's lifecycle callbacks, so that the enter and
            // exit overrides above are called.
            pageView.AddLifecycleEvent(this);
        }
        
        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }        
}
