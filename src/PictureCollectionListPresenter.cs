/*
 * Drives the picture collection list page: Initialize builds one button per picture item and wires
 * each button's select, deselect and submit events. A select event refreshes the 3D model preview
 * and the decide-key guide, and a submit event opens the expanded view or a purchase dialog
 * depending on the item's state. The list model's prefab stream swaps the preview model, and the
 * preview-transform property moves the preview image. A shared availability check gates every
 * input stream: it blocks input while any container is transitioning, a modal or dialog is open,
 * or the object is inactive. Cancel pops both page containers and destroys the preview.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// ピクチャーコレクションリストのプレゼンター
	/// </summary>
	public class PictureCollectionListPresenter : BasePagePresenter
	{
		#region フィールド

		[SerializeField]
		private PictureCollectionListPageView pageView = default;
		[SerializeField]
		private CollectionListPresenter collectionListPresenter = default;
		[SerializeField]
		private ModelPreview modelPreview = default;

		[Inject]
		private IPictureCollectionModelSetter pictureCollectionModelSetter = default;
		[Inject]
		private IPictureCollectionListModelSetter pictureCollectionListModelSetter = default;
		[Inject]
		private ICollectionModelSetter collectionModelSetter = default;

		#endregion

		#region public

		/// <summary>
		/// 初期化を行います
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Initialize()
		{
			// The three containers are looked up once here and captured by the handlers and the
			// availability check below, so they must already exist when this page initializes.
			var collectionContainer = PageContainer.Find(collectionModelSetter.CollectionSelectMenuContainerKey);
			var optionPageContainer = PageContainer.Find("OptionPageContainer");
			var modalContainer = ModalContainer.Find(collectionModelSetter.MainModalContainerKey);
			// The generated preview is captured by the prefab subscription further down, which
			// swaps its model on each selection.
			var preview = pictureCollectionModelSetter.PreviewGenerator.Generate(modelPreview);

			pageView.SetModelPreview(preview);
			pictureCollectionModelSetter.SetModelPreviewTransform(pageView.ModelPreviewTransform);

			// CollectionListItem作成
			collectionListPresenter.Initialize(ItemType.Picture);
			// Holds the first non-null list item, which the final RefreshItem call uses to set the
			// initial preview and key guide.
			ICollectionListItemSetter firstSelectItem = null;
			CollectionList collectionList = collectionListPresenter.CollectionList;
			ICollectionListButton[] buttons = collectionList.CreateButtonsByViewCount(pictureCollectionListModelSetter.PictureItems);

			for (var i = 0; i < buttons.Length; i++)
			{
				ItemData data = pictureCollectionListModelSetter.PictureItems[i];
				ICollectionListButton b = buttons[i];
				// Copies the loop counter, because a C# for-loop variable is shared across
				// iterations and every closure would otherwise see the final value.
				var index = i;
				// GetItem can return null for an item that has not been created yet. Each
				// iteration declares its own `item`, and the select and submit closures share it,
				// so a reassignment in the select handler is visible to submit.
				var item = collectionListPresenter.CollectionList.GetItem(i);

				if (firstSelectItem == null)
				{
					firstSelectItem = item;
				}

				#region イベント登録

				b.Button.OnSelectCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(
						_ =>
						{
							// スクロールビューにアクティブなボタンを渡す
							collectionListPresenter.CollectionList.CreateVisibleRangeItems(index);

							// CreateVisibleRangeItems has just run for this index, so a missing
							// item can now be fetched. Storing it also makes it available to the
							// submit handler.
							if (item == null)
							{
								item = collectionListPresenter.CollectionList.GetItem(index);
							}

							RefreshItem(index, item);
							collectionListPresenter.OnSelect(index, item.Content);
						});

				b.Button.OnDeselectCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(
						_ =>
						{
							SE.CursorB();

							collectionListPresenter.CollectionList.OnDeselect(index);
						});

				b.Button.OnSubmitCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(_ =>
					{
						// Receives `item` as last stored by the select handler.
						OnSubmit(item, modalContainer);
					});

				#endregion
			}

			// Pauses the coroutine for one frame, so the subscriptions below are registered only
			// after that frame.
			yield return null;

			#region ショーケース変更する

			// ショーケースの入力が有効になった時に現在ショーケースになっているモデルのデータを流す
			collectionModelSetter.OnShowContents
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					pictureCollectionModelSetter.SetModelPreviewTransform(pageView.ModelPreviewTransform);
					collectionModelSetter.SetInputChangeCategory(true);
				});

			#endregion

			#region プレビューの変更

			// スクロールビューの選択状態が変わった時にモデルの生成
			pictureCollectionListModelSetter.OnSelectPicturePrefab
				.TakeUntilDestroy(this)
				.Subscribe(prefab =>
				{
					preview.ChangeModel(prefab);
				});

			// プレビューの親Transformが更新された時RawImageを移動させる
			pictureCollectionModelSetter.ModelPreviewTransform
				.TakeUntilDestroy(this)
				.Skip(1)
				.Subscribe(transform =>
				{
					pageView.SetParentRawImage(transform);
				});

			#endregion

			#region キャンセルキー


			collectionModelSetter.UIActions.Cancel
				.PerformedAsObservable()
				.TakeUntilDestroy(this)
				.Where(_ => ButtonButtonAvailable())
				.Subscribe(_ =>
				{
					SE.CancelA();
					collectionModelSetter.SetInputChangeCategory(false);
					// Pops both the collection-select container and the option container. The
					// preview is then destroyed because leaving this page abandons it.
					collectionContainer.Pop(true);
					optionPageContainer.Pop(true);
					pageView.DestroyModelPreview();
				});

			#endregion

			// Index 0 is passed regardless of which position supplied firstSelectItem.
			RefreshItem(0, firstSelectItem);
			collectionListPresenter.CollectionList.UpdateCollectedCount();

			// All conditions must hold for any button or cancel event to pass: no transition in
			// the option, collection or modal container, zero open modals, no dialog shown, and
			// the GameObject active in the hierarchy.
			bool ButtonButtonAvailable()
			{
				return !optionPageContainer.IsInTransition
					   && !collectionContainer.IsInTransition
					   && !modalContainer.IsInTransition
					   && modalContainer.Modals.Count == 0
					   && !collectionModelSetter.IsShowDialog()
					   && gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// CollectionMenuから離れる時の処理
		/// </summary>
		/// <returns></returns>
		public override IEnumerator WillPushExit()
		{
			// Destroys the preview when another page is pushed over this one.
			pageView.DestroyModelPreview();

			yield break;
		}

		/// <summary>
		/// 再度ページに入った時の処理
		/// </summary>
		public override void DidPushEnter()
		{
			SetPlayableNearlyEndTime();
		}

		#endregion

		#region private

		private void Awake()
		{
			// Registers this presenter with the view so that it receives the page lifecycle
			// callbacks. It is unregistered in OnDestroy.
			pageView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			pageView.RemoveLifecycleEvent(this);
			pictureCollectionListModelSetter.OnDestroy();
		}

		/// <summary>
		/// Checks conditions in order: an obtained item opens the expanded page modal, otherwise a
		/// purchasable item opens a purchase dialog, and anything else only plays a cancel sound.
		/// An obtained item therefore never reaches the dialog.
		/// </summary>
		private void OnSubmit(ICollectionListItem item, ModalContainer modalContainer)
		{
			if (item.Content.IsObtained)
			{
				SE.DecidedB();

				UpdateDecideKeyGuide(item);

				// Category input is switched off before the modal is pushed. The OnShowContents
				// subscription switches it back on.
				collectionModelSetter.SetInputChangeCategory(false);
				modalContainer.Push(pictureCollectionListModelSetter.PictureCollectionExpandPageKey);

				return;
			}

			if (item.Content.IsPurchasable)
			{
				// The first callback runs on purchase confirmation and the second on cancel;
				// cancelling reselects the list button so that focus returns to the list.
				collectionModelSetter.PushDialog(item.Content, () =>
				{
					OnPurchase(item);
				}, () =>
				{
					collectionListPresenter.CollectionList.ReselectButton();
				});

				return;
			}

			SE.CancelB();
		}

		private void OnPurchase(ICollectionListItem item)
		{
			// After the purchase, the guide is updated again because the item's cover type may
			// have changed.
			collectionListPresenter.OnPurchase(item.Content);
			UpdateDecideKeyGuide(item);
		}

		/// <summary>
		/// アイテムの更新時に呼ぶ処理
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		private void RefreshItem(int index, ICollectionListItem item)
		{
			// Passes the index to the list model before the guide is updated from the item's cover
			// type.
			pictureCollectionListModelSetter.NotifySelectPicturePrefab(index);

			UpdateDecideKeyGuide(item);
		}

		private void UpdateDecideKeyGuide(ICollectionListItem item)
		{
			// The same cover type drives both the guide's visibility and its picture-specific
			// text.
			CollectionListItem.CoverType type = item.Content.CoverType;

			collectionListPresenter.DecideKeyGuide.UpdateActive(type);
			collectionListPresenter.DecideKeyGuide.UpdateTextPicture(type);
		}
		
		#endregion
	}
}
