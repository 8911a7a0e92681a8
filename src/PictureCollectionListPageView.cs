/*
 * Page view for the picture list. It shows the model preview through a RawImage fed by the
 * preview's RenderTexture. SetModelPreview must run before DestroyModelPreview, which disables the
 * image and destroys the stored preview. SetParentRawImage moves the image under another
 * transform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using System.Collections;

namespace Gardador.SBW
{
    public class PictureCollectionListPageView : Page
    {
        [SerializeField] private Transform modelPreviewTransform;
        [SerializeField] private CollectionList collectionList;
        [SerializeField] private RawImage rawImage;

        public Transform ModelPreviewTransform => modelPreviewTransform;
        IModelPreviewSetter modelPreview;

        public override IEnumerator Initialize()
        {
            collectionList.Initialize();
            yield break;
        }
        /// <summary>
        /// 立ち絵表示にRenderTextureを使用するため、
        /// RenderTextureとプレビューオブジェクトをここで設定する
        /// </summary>
        /// <param name="modelPreview"></param>
        public void SetModelPreview(IModelPreviewSetter modelPreview)
        {
            this.modelPreview = modelPreview;
            this.rawImage.texture = modelPreview.RenderTexture;
            // The image is shown only once a texture has been assigned, and DestroyModelPreview
            // hides it again.
            this.rawImage.enabled = true;
        }

        /// <summary>
        /// 表示切り替え毎にこのRawImageが親のレイアウトの影響を受けないようにParentを切り替え
        /// それに伴う挙動の調整。
        /// </summary>
        public void DestroyModelPreview()
        {
            this.rawImage.enabled = false;
            modelPreview.Destroy();
        }
        
        public void SetParentRawImage(Transform parent)
        {
            // Passing false keeps the image's local position, rotation and scale, so it is placed
            // relative to the new parent rather than keeping its world placement.
            this.rawImage.transform.SetParent(parent,false);
        }
        
        private void Awake()
        {
            collectionList.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            collectionList.DestroyCursor();
            collectionList.RemoveLifecycleEvent(this);
        }
    }
}
