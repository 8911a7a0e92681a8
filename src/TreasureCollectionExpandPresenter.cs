/*
 * Runs the zoomed treasure modal. Initialize hides the parent screen's contents, switches the
 * shared treasure preview to the zoom layout, and feeds the right stick's horizontal axis into
 * preview rotation every frame. On cancel it restores the default layout, pops this modal and
 * shows the parent contents again. Both subscriptions end when this object is destroyed.
 */
#nullable enable
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using Zenject;

namespace Gardador.SBW
{
    public class TreasureCollectionExpandPresenter : BaseModalPresenter
    {
        [SerializeField]
        private TreasureCollectionExpandModalView modalView = default!;

        [Inject]
        private ITreasurePreview preview = default!;

        [Inject]
        private ITreasureCollectionModelSetter model = default!;

        [Inject]
        private ICollectionModelSetter collectionModel = default!;

        public override IEnumerator Initialize()
        {
            // Looked up once and captured by the cancel handler and CanPerformAction.
            var modalContainer = ModalContainer.Find(collectionModel.MainModalContainerKey);

            //上位Presenter非表示設定
            collectionModel.NotifyHideContents();

            // ズーム画面に入るとき、3D画面を強調
            model.TreasurePreview.ChangeLayout(TreasurePreview.LayoutMode.Zoom);

            // 3D画面の回転設定
            this.UpdateAsObservable()
                .Select(_ => model.UIActions.RightStick)
                .Select(context => context.ReadValue<Vector2>())
                .Where(axis => axis.x != 0)
                .TakeUntilDestroy(this)
                .Subscribe(axis =>
                {
                    // The stick's x value is negated before it reaches the preview rotation.
                    preview.UpdateRotateY(-axis.x);
                });

            // 画面から抜けたいとき　Presenterから抜けてほしい
            collectionModel.UIActions.Cancel
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanPerformAction())
                .Subscribe(_ =>
                {
                    SE.CancelA();

                    // ズーム解除
                    model.TreasurePreview.ChangeLayout(TreasurePreview.LayoutMode.Default);

                    // The layout is reset before popping, so the parent screen gets the default
                    // view back.
                    modalContainer.Pop(true);

                    //上位Presenter表示設定
                    collectionModel.NotifyShowContents();
                });

            yield break;

            bool CanPerformAction()
            {
                // Ignores cancel when the container is null or in a transition, or when this
                // object is inactive in the hierarchy.
                return modalContainer is { IsInTransition: false } && gameObject.activeInHierarchy;
            }
        }

        private void Awake()
        {
            modalView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            modalView.RemoveLifecycleEvent(this);
        }
    }
}
