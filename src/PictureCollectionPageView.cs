/*
 * View for the picture collection page: a RawImage shows the render texture of the model preview,
 * and it can be moved under another parent Transform. The view keeps the preview so that it can be
 * destroyed later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
	/// <summary>
	/// ピクチャーコレクションページのビュー
	/// </summary>
	public class PictureCollectionPageView : Page
	{
		#region フィールド

		[SerializeField]
		private RawImage rawImage = default;

		private IModelPreviewSetter modelPreview;

		#endregion

		#region public

		/// <summary>
		/// モデルプレビューを設定する
		/// </summary>
		/// <param name="modelPreview"></param>
		public void SetModelPreview(IModelPreviewSetter modelPreview)
		{
			this.modelPreview = modelPreview;
			// The image displays whatever the preview renders into its render texture.
			rawImage.texture = modelPreview.RenderTexture;
		}

		/// <summary>
		/// モデルプレビューを破棄する
		/// </summary>
		public void DestroyModelPreview()
		{
			// SetModelPreview must have been called first; otherwise the field is still null.
			modelPreview.Destroy();
		}

		/// <summary>
		/// RawImageの親を設定する
		/// </summary>
		/// <param name="parent"></param>
		public void SetParentRawImage(Transform parent)
		{
			// With worldPositionStays false, the image keeps its local layout relative to the new
			// parent.
			rawImage.transform.SetParent(parent, false);
		}

		#endregion
	}
}
