/*
 * Top-level picture collection model: navigation keys, the player input used for model previews, a
 * preview generator and a reactive transform for the model preview. The setter side sets that
 * transform and resets the title menu button list.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IPictureCollectionModel
    {
        string MainPageContainerKey { get; }
        string PictureCollectionContainerKey { get; }
        string PictureCollectionListPageKey { get; }

        /// <summary>
        /// モデルプレビュー用の入力
        /// </summary>
        PlayerInput PlayerInput { get; }

        IModelPreviewGenerator PreviewGenerator { get; }

        /// <summary>
        /// Typed as a writable IReactiveProperty, so holders of the read interface can assign it
        /// too, not only SetModelPreviewTransform.
        /// </summary>
        IReactiveProperty<Transform> ModelPreviewTransform { get; }
    }

    public interface IPictureCollectionModelSetter : IPictureCollectionModel
    {
        void SetModelPreviewTransform(Transform parent);
        void ResetTitleMenuButtonList();
    }
}
