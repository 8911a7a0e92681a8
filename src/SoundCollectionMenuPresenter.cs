/*
 * Presenter for the sound collection menu: Initialize builds a button for every sound item and
 * marks the one currently playing. It wires select events to the preview image and key guide, and
 * submit events to playback or a purchase dialog. The shared availability check gates all button
 * and cancel input. On submit, an obtained sound either plays and gets the selected marker, or the
 * default sound plays and the marker is hidden. The guide text reflects whether the item is the
 * sound now playing, which it checks after any playback change.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
	/// <summary>
	/// サウンドコレクションメニューのプレゼンター
	/// </summary>
	public class SoundCollectionMenuPresenter : BasePagePresenter
	{
		#region フィールド

		[SerializeField]
		private SoundCollectionMenuPageView pageView = default;
		[SerializeField]
		private CollectionListPresenter collectionListPresenter = default;

		[Inject]
		private ISoundCollectionModelSetter soundModel = default;
		[Inject]
		private ICollectionModelSetter collectionModelSetter = default;

		#endregion

		#region LifecycleEvent

		/// <summary>
		/// SoundCollectionMenuに入場した時に呼ぶ処理
		/// </summary>
		public override void DidPushEnter()
		{
			SetPlayableNearlyEndTime();
		}

		#endregion

		#region 初期化処理

		/// <summary>
		/// 初期化を行います
		/// </summary>
		public override IEnumerator Initialize()
		{
			PageContainer collectionContainer = PageContainer.Find(collectionModelSetter.CollectionSelectMenuContainerKey);
			PageContainer mainPageContainer = PageContainer.Find(soundModel.MainPageContainerKey);
			ModalContainer modalContainer = ModalContainer.Find(collectionModelSetter.MainModalContainerKey);
			PageContainer optionPageContainer = PageContainer.Find("OptionPageContainer");

			// CollectionList作成
			collectionListPresenter.Initialize(ItemType.Sound);
			// The sound model is initialized after the list presenter and before its SoundItems
			// are read below.
			soundModel.Initialize();

			// デフォルトの選択状態で生成
			collectionListPresenter.CollectionList.ScrollView.SetSelectIndex(0);

			CollectionList collectionList = collectionListPresenter.CollectionList;
			ICollectionListButton[] buttons = collectionList.CreateButtons(soundModel.SoundItems);
			for (var i = 0; i < buttons.Length; i++)
			{
				var index = i;
				SoundItemData data = soundModel.SoundItems[index];
				ItemID id = data.ID;
				ICollectionListButton b = buttons[index];
				var item = collectionListPresenter.CollectionList.GetItem(index);
				// The select handler updates soundItem so that the submit closure sees the current
				// item.
				var soundItem = item as SoundCollectionListItem;
				
				// Only the first item sets the initial guide.
				if (index == 0)
				{
					UpdateDecideKeyGuide(item.Content.CoverType, data);
				}
				
				// Marks the item that is already playing when the menu opens, using the same
				// comparison the guide uses.
				if (IsPlayingSound(data))
				{
					pageView.ShowSelectedIcon(soundItem.SelectedIconShowPoint);
				}

				b.Button.OnSelectCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(_ =>
					{
						// スクロールビューにアクティブなボタンを渡す
						collectionListPresenter.CollectionList.CreateVisibleRangeItems(index);

						if (item == null)
						{
							item = collectionListPresenter.CollectionList.GetItem(index);
						}

						// Recast after `item` may have been fetched, because the submit handler
						// reads this shared variable.
						soundItem = item as SoundCollectionListItem;
						pageView.SetSpritePreviewImage(data.PreviewImage);
						UpdateDecideKeyGuide(item.Content.CoverType, data);
						collectionListPresenter.OnSelect(index, item.Content);
					});

				b.Button.OnDeselectCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(_ =>
					{
						SE.CursorB();

						collectionListPresenter.CollectionList.OnDeselect(index);
					});

				b.Button.OnSubmitCallback
					.TakeUntilDestroy(this)
					.Where(_ => ButtonButtonAvailable())
					.Subscribe(_ =>
					{
						// Passes soundItem as last assigned by the select handler, together with
						// this iteration's data.
						OnSubmit(soundItem, data);
					});
			}

			// Pauses the coroutine for one frame before the cancel subscription is registered.
			yield return null;

			// キャンセルキー
			collectionModelSetter.UIActions.Cancel
				.PerformedAsObservable()
				.TakeUntilDestroy(this)
				.Where(_ => ButtonButtonAvailable())
				.Subscribe(_ =>
				{
					SE.CancelA();
					collectionModelSetter.SetInputChangeCategory(false);
					collectionContainer.Pop(true);
					// Pops both containers. Unlike the picture list, there is no preview to
					// destroy.
					optionPageContainer.Pop(true);
				});

			collectionListPresenter.CollectionList.UpdateCollectedCount();

			// Like the picture list's check, except that the modal container's transition state is
			// not tested here; it only requires zero open modals.
			bool ButtonButtonAvailable()
			{
				return !optionPageContainer.IsInTransition
					   && !collectionContainer.IsInTransition
					   && !collectionModelSetter.IsShowDialog()
					   && modalContainer.Modals.Count == 0
					   && gameObject.activeInHierarchy;
			}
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

		private void OnSubmit(SoundCollectionListItem soundItem, SoundItemData data)
		{
			if (soundItem.Content.IsObtained)
			{
				SE.DecidedB();
				
				// IsPlaySelectedSound decides between playing this item with the marker on it and
				// falling back to the default sound with the marker hidden.
				if (soundModel.IsPlaySelectedSound(soundItem.Content.ItemData.ID))
				{
					soundModel.PlaySelectedSound(data);
					pageView.ShowSelectedIcon(soundItem.SelectedIconShowPoint);
				}
				else
				{
					soundModel.PlayDefaultSound();
					pageView.HideSelectedIcon();
				}

				// Runs after the playback change, so IsPlayingSound reflects the new state. For
				// example, after switching to the default sound this item no longer compares
				// equal.
				UpdateDecideKeyGuide(soundItem.Content.CoverType, data);


				return;
			}

			if (soundItem.Content.IsPurchasable)
			{
				// Confirmation runs OnPurchase, and cancel reselects the list button.
				collectionModelSetter.PushDialog(soundItem.Content, () =>
				{
					OnPurchase(soundItem, data);
				},
				() =>
				{
					collectionListPresenter.CollectionList.ReselectButton();
				});

				return;
			}

			SE.CancelB();
		}

		private void OnPurchase(ICollectionListItem item, SoundItemData data)
		{
			collectionListPresenter.OnPurchase(item.Content);
			UpdateDecideKeyGuide(item.Content.CoverType, data);
		}

		/// <summary>
		/// 決定キーガイドを更新する
		/// </summary>
		private void UpdateDecideKeyGuide(CollectionListItem.CoverType type, SoundItemData data)
		{
			collectionListPresenter.DecideKeyGuide.UpdateActive(type);
			collectionListPresenter.DecideKeyGuide.UpdateTextSound(type, IsPlayingSound(data));
		}

		/// <summary>
		/// 現在プレイヤーに流れている音楽と選択中のサウンド音楽を比較する
		/// </summary>
		/// <returns></returns>
		private bool IsPlayingSound(SoundItemData data)
		{
			// Both sides are cast to ItemData, so the == that applies is the one resolved for
			// ItemData: its own operator if it defines one, otherwise reference equality.
			return (ItemData)data == (ItemData)soundModel.PlayingSoundItemData;
		}

		#endregion
	}

}
