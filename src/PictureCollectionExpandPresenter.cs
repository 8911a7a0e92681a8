/*
 * Shows the stored expand sprite in the modal and closes the modal on any button press. On
 * initialize it tells the collection to hide its contents. The first press made outside a modal
 * transition plays a sound, pops the main modal container and tells the collection to show its
 * contents again.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using Zenject;

namespace Gardador.SBW
{
    public class PictureCollectionExpandPresenter : BaseModalPresenter
    {
        [SerializeField]
        private PictureCollectionExpandModalView modalView;

        [Inject] private IPictureCollectionExpandModel pictureCollectionExpandModel;
        [Inject] private ICollectionModelSetter collectionModelSetter;

        public override IEnumerator Initialize()
        {
            var modalContainer = ModalContainer.Find(collectionModelSetter.MainModalContainerKey);
            collectionModelSetter.NotifyHideContents();

            this.modalView.SetSpriteExpandImage(pictureCollectionExpandModel.ExpandImageSprite);

            // いずれかのボタンを押せばpopする
            InputSystem.onAnyButtonPress
                .TakeUntilDestroy(this)
                .Where(_ => !modalContainer.IsInTransition && gameObject.activeInHierarchy)
                .Subscribe(button =>
                 {
                     // Reached only when the modal container is not transitioning and this object
                     // is active, so presses during the close do not pop again.
                     SE.CancelA();
                     modalContainer.Pop(true);
                     collectionModelSetter.NotifyShowContents();
                 });

            yield break;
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
