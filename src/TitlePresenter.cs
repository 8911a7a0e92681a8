/*
 * Presenter for the title page. It registers for the page's lifecycle events while it exists, and
 * when the page is pushed it pushes the title logo page into the title page container.
 */
using System.Collections;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary> イベント管理のみ </summary>
    public class TitlePresenter : BasePagePresenter
    {
        [SerializeField] private TitlePageView pageView;
        [Inject] private ITitleModelSetter model;

        public void Awake()
        {
            // Registering in Awake and removing in OnDestroy ties the lifecycle callbacks to this
            // object's lifetime.
            pageView.AddLifecycleEvent(this, 0);
        }

        public void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        //- presenterは初回起動のみWillPushEnterなのでTitleMenuは手動でPushする。
        public override IEnumerator WillPushEnter()
        {
            PageContainer.Find(model.TitlePageContainerKey)
                         .Push(model.TitleLogoKey, true, true, null, true);
            yield break;
        }
    }
}
