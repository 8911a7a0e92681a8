/*
 * Keeps the sub page's name panels in step with the player list. The panels are refreshed and
 * replayed when the page finishes its push, and again after each player update reported by the map
 * state.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class SubStageSelectPresenter : BasePagePresenter
    {
        [SerializeField] private SubStageSelectPageView pageView = null;
        [Inject] private ISubStageSelectMapModel model = null;
        [Inject] private IStageSelectMapState stageSelectMapState = null;

        public override IEnumerator Initialize()
        {
            // AddTo ties this subscription to the component, so it ends when the component is
            // destroyed.
            stageSelectMapState.OnPostUpdatePlayers
                .Subscribe(_ =>
                {
                    PlayEnterAnimationNamePanels();
                }).AddTo(this);
            yield break;
        }

        public override void DidPushEnter()
        {
            PlayEnterAnimationNamePanels();
        }

        private void PlayEnterAnimationNamePanels()
        {
            // The highest joined index is the player count minus one: 3 players give 2, and an
            // empty list gives -1, so no panel gets a player color.
            int maxJoinPlayerNo = model.StageSelectMapPlayerList.Players.Count - 1;
            pageView.PlayAnimationControllerConnectionTab(
                model.UserNameGetter, maxJoinPlayerNo).Forget();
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
