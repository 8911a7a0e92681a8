/*
 * Presenter for the outer picture collection page. Initialize finds the list container, pushes the
 * list page into it, and creates this page's own model preview. It then subscribes to the list
 * model's prefab selection, preview-parent changes and main-page pop events. The preview is
 * destroyed when another page is pushed over this one or when the main page pops, and on pop-exit
 * the title submenu buttons are reset.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// ピクチャーコレクションのプレゼンター
	/// </summary>
	public class PictureCollectionPresenter : BasePagePresenter
	{
		#region フィールド

		[SerializeField]
		private PictureCollectionPageView pageView = default;
		[SerializeField]
		private ModelPreview modelPreview = default;

		[Inject]
		private IPictureCollectionModelSetter pictureCollectionModel = default;
		[Inject]
		private IPictureCollectionListModel pictureCollectionListModel = default;

		/// <summary>
		/// Assigned in Initialize and read in WillPopExit, so WillPopExit relies on Initialize
		/// having run.
		/// </summary>
		private PageContainer collectionContainer;

		#endregion

		#region public

		/// <summary>
		/// CollectionMenuから離れる時の処理
		/// </summary>
		/// <returns></returns>
		public override IEnumerator WillPushExit()
		{
			pageView.DestroyModelPreview();

			yield return null;
		}

		/// <summary>
		/// CollectionMenuページから戻る時の処理
		/// </summary>
		/// <returns></returns>
		public override IEnumerator WillPopExit()
		{
			// CollectionMenuページの背景ボタンのリストを初期化する
			// これをしないと前の背景ボタンが選択状態として記憶されている
			pictureCollectionModel.ResetTitleMenuButtonList();

			// Holds the exit until the inner list container has finished its transition.
			yield return new WaitWhile(() => collectionContainer.IsInTransition);
		}

		/// <summary>
		/// 初期化を行います
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Initialize()
		{
			collectionContainer = PageContainer.Find(pictureCollectionModel.PictureCollectionContainerKey);

			collectionContainer.Push(pictureCollectionModel.PictureCollectionListPageKey, true, true);

			// Creates a second preview, separate from the one the list page generates, and shows
			// it in this page's view.
			IModelPreviewSetter preview = pictureCollectionModel.PreviewGenerator.Generate(modelPreview);
			pageView.SetModelPreview(preview);

			// アイコンが変わったらモデル変更
			pictureCollectionListModel.OnSelectPicturePrefab
				.TakeUntilDestroy(this)
				.Subscribe(prefab =>
				{
					preview.ChangeModel(prefab);
				});

			// プレビューの親Transformが更新された時RawImageを移動させる
			pictureCollectionModel.ModelPreviewTransform
				.TakeUntilDestroy(this)
				.Skip(1)
				.Subscribe(transform =>
				{
					pageView.SetParentRawImage(transform);
				});

			// メインページからポップするイベントを受け取る
			pictureCollectionListModel.OnMainPagePop
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					pageView.DestroyModelPreview();
				});

			yield break;
		}
		
		#endregion

		#region private

		private void Awake()
		{
			pageView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			pageView.RemoveLifecycleEvent(this);
		}

		#endregion
	}
}
