/*
 * Controls the treasure collection page. Initialize pushes the model-name list page into the model
 * viewer container and shows the preview. It also wires right-stick rotation, prefab selection
 * into CreateModel, and hide events into the preview's Destroy. The exit hooks remove the preview
 * when another page is pushed, reset the title menu on pop and reset the cursor after a push exit.
 * OnDestroy clears the model's loaded assets and the preview.
 */
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class TreasureCollectionPresenter : BasePagePresenter
    {
        [SerializeField]
        private TreasureCollectionPageView pageView = default!;

        [Inject]
        private ITreasurePreview preview = default!;

        [Inject]
        private ITreasureCollectionModelSetter model = default!;

        /// <summary>
        /// Assigned in Initialize; WillPopExit needs it, so it must not run before Initialize.
        /// </summary>
        private PageContainer modelViewerContainer = default!;

        public override IEnumerator WillPushExit()
        {
            preview.Destroy();

            yield return null;
        }

        public override IEnumerator WillPopExit()
        {
            model.ResetTitleMenuButtonList();

            // The pop exit does not finish until the model viewer container has ended its own
            // transition.
            yield return new WaitWhile(() => modelViewerContainer.IsInTransition);
        }

        public override void DidPushExit()
        {
            model.ResetTitleMenuCursor();
        }

        public override IEnumerator Initialize()
        {
            // Its result is not used.
            PageContainer.Find(model.MainPageContainerKey);
            modelViewerContainer = PageContainer.Find(model.ModelViewerContainerKey);

            // The name list page is pushed before the preview is activated.
            modelViewerContainer.Push(model.ModelNameListPageKey, true);
            preview.Initialize();

            // 3D画面の回転設定
            this.UpdateAsObservable()
                .Select(_ => model.UIActions.RightStick)
                .Select(context => context.ReadValue<Vector2>())
                .Where(axis => axis.x != 0)
                .TakeUntilDestroy(this)
                .Subscribe(axis =>
                {
                    // Negated axis, the same as in the zoomed modal.
                    preview.UpdateRotateY(-axis.x);
                });

            // 選択したアイテムを3D画面に表示
            model.OnSelectModelPrefab
                .TakeUntilDestroy(this)
                .Subscribe(prefab =>
                {
                    preview.CreateModel(prefab);
                });

            // 3D画面を破壊
            model.OnHideScreen
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    preview.Destroy();
                });

            yield break;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);

            model.OnDestroy();
            preview.Destroy();
        }
    }
}
