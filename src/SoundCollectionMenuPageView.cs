/*
 * View for the sound collection menu page: it initializes its collection list when the page
 * initializes and registers itself for that list's lifecycle events. It also moves a single
 * selected-sound marker between list items and sets the preview sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
	/// <summary>
	/// サウンドコレクションメニューページのビュー
	/// </summary>
	public class SoundCollectionMenuPageView : Page
	{
		#region フィールド

		[SerializeField]
		private CollectionList collectionList = default;
		[SerializeField]
		private Transform selectedIcon = default;
		[SerializeField]
		private Image previewImage = default;

		#endregion


		#region インターフェース実装
		
		public override IEnumerator Initialize()
		{
			// The list is prepared here, before the presenter builds buttons into it.
			collectionList.Initialize();

			yield break;
		}

		#endregion

		#region public

		/// <summary>
		/// 選択中のサウンドアイコンを表示する
		/// </summary>
		/// <param name="parent"></param>
		public void ShowSelectedIcon(Transform parent)
		{
			// A single marker object is shared, so showing it under a new parent removes it from
			// the previous item.
			selectedIcon.gameObject.SetActive(true);
			selectedIcon.SetParent(parent, false);
		}

		/// <summary>
		/// 選択中のサウンドアイコンを非表示にする
		/// </summary>
		public void HideSelectedIcon()
		{
			// Only deactivates the marker; it stays under its last parent until shown again.
			selectedIcon.gameObject.SetActive(false);
		}

		/// <summary>
		/// スプライトをプレビュー画像にセットする
		/// </summary>
		/// <param name="sprite"></param>
		public void SetSpritePreviewImage(Sprite sprite)
		{
			previewImage.sprite = sprite;
		}

		#endregion

		#region private

		private void Awake()
		{
			// Registers the page view with the list for lifecycle callbacks, and OnDestroy
			// unregisters it.
			collectionList.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			collectionList.RemoveLifecycleEvent(this);
		}

		#endregion
	}

}
