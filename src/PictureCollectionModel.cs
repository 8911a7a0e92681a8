/*
 * Exposes the container and page keys, the player input and the preview generator to the picture
 * presenters, taking them from injected data and services. It also owns a reactive Transform that
 * holds the preview's current parent. Presenters write it through SetModelPreviewTransform and
 * subscribe to it to reparent the preview image.
 */
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// ピクチャーコレクションモデル
	/// </summary>
	public class PictureCollectionModel : IPictureCollectionModelSetter, IPictureCollectionModel
	{
		#region フィールド

		[Inject]
		private IMainContainerKeyData mainContainerKeyData = default;
		[Inject]
		private IPictureCollectionMasterData PictureCollectionMasterData = default;
		[Inject]
		private IModelPreviewGenerator previewGenerator = default;
		[Inject]
		private IPlayerInputAssigner inputAssigner = default;
		[Inject]
		private ITitleSubMenuModelSetter titleSubMenuModel = default;

		/// <summary>
		/// Starts with a null value. Subscribers that use Skip(1) ignore this initial value.
		/// </summary>
		private readonly ReactiveProperty<Transform> modelPreviewParent = new ReactiveProperty<Transform>();

		#endregion

		#region インターフェース実装

		public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
		public string PictureCollectionContainerKey => PictureCollectionMasterData.PictureCollectionContainerKey;
		public string PictureCollectionListPageKey => PictureCollectionMasterData.PictureCollectionListPageKey;
		/// <summary>
		/// Resolved again on every access from the first assigned player input, not cached.
		/// </summary>
		public PlayerInput PlayerInput => inputAssigner.GetFirstAssignedInput().Input;
		public IModelPreviewGenerator PreviewGenerator => previewGenerator;
		public IReactiveProperty<Transform> ModelPreviewTransform => modelPreviewParent;

		public void SetModelPreviewTransform(Transform transform)
		{
			// Assigning Value notifies the ModelPreviewTransform subscribers.
			modelPreviewParent.Value = transform;
		}

		public void ResetTitleMenuButtonList()
		{
			titleSubMenuModel.ResetTitleMenuButtonList();
		}

		#endregion
	}
}
