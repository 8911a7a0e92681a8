/*
 * Page view for the movie collection menu. It initializes its collection list when the page
 * initializes, shows the selected movie's thumbnail at the sprite's native size, and exposes a
 * root object that the presenter hides while a movie plays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class MovieCollectionMenuPageView : Page
    {
        [SerializeField] private GameObject root;
        [SerializeField] private CollectionList collectionList;
        [SerializeField] private Image thumbnailImage;

        public GameObject Root => root;

        public override IEnumerator Initialize()
        {
            collectionList.Initialize();
            yield break;
        }

        public void SetSpriteThumbnailImage(Sprite sprite)
        {
            this.thumbnailImage.sprite = sprite;
            this.thumbnailImage.SetNativeSize();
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
