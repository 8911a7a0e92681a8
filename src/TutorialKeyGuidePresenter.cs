/*
 * Page presenter for one key-guide step of a tutorial. Initialize reads the tutorial data as
 * key-guide data and shows its message. If the step has an action, DidPushEnter waits for that
 * in-game action and then pops the tutorial sub-container. DidPopExit reports the sub-tutorial
 * finished only when the step ended that way. The isTerminate flag makes later actions ignored and
 * decides whether a pop counts as completion.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{

    /// <summary>
    /// 操作説明に表示させるキーガイドのPresenter
    /// </summary>
    public class TutorialKeyGuidePresenter : BasePagePresenter
    {
        [SerializeField] private TutorialKeyGuideView pageView;
        [Inject] private ITutorialModel model;

        private bool isTerminate;
        private KeyGuideTutorialData tutorialData;

        public override IEnumerator Initialize()
        {
            // The cast uses as, so tutorial data of another type gives null here.
            tutorialData = model.GetTutorialData() as KeyGuideTutorialData;
            
            pageView.UpdateText(tutorialData.MessageKey);

            yield break;
        }

        public override void DidPushEnter()
        {
            if (tutorialData.ActionType == TutorialActionType.None)
            {
                return;
            }

            PageContainer tutorialSubContainer = PageContainer.Find(model.TutorialSubContainerKey);
            
            // 特定のアクションが起きた際、自身の画面を消して次のチュートリアルに進む処理を登録
            model.IngameTutorialActionEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Where(_ => !isTerminate)
                .Where(action => action == tutorialData.ActionType)
                .Subscribe(_ =>
                {
                    if (tutorialSubContainer.Pages.Count > 0)
                    {
                        tutorialSubContainer.Pop();
                    }

                    isTerminate = true;
                });
        }

        public override void DidPopExit()
        {
            if (isTerminate)
            {
                model.SubTutorialFinished();
            }

            isTerminate = true;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            tutorialData = default;
            pageView.RemoveLifecycleEvent(this);
        }
        

    }
}
