using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace Gardador.SBW
{
    /// <summary>
    /// MonoBehaviour to handle localizing Image's sprite property.
    /// This can be added to a GameObject in the Scene to automatically update the Image with a localized Sprite.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(Image))]
    public class LocalizeSprite : LocalizedMonoBehaviour
    {
        [UnityEngine.SerializeField]
        LocalizedSprite spriteReference;

        Image image;

        /// <summary>
        /// The new entry is loaded through the AssetChanged handler while it is registered.
        /// </summary>
        public void SetEntry(string entryName)
        {
            spriteReference.TableEntryReference = entryName;
        }

        /// <summary>
        /// The image is cached before registering, since registering can call OnUpdateSprite at
        /// once.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            RegisterChangeHandler();
        }

        protected void OnDisable()
        {
            ClearChangeHandler();
        }

        void OnDestroy()
        {
            ClearChangeHandler();
        }

        void RegisterChangeHandler()
        {
            spriteReference.AssetChanged += OnUpdateSprite;
        }

        void ClearChangeHandler()
        {
            spriteReference.AssetChanged -= OnUpdateSprite;
        }

        void OnUpdateSprite(UnityEngine.Sprite value)
        {
            if (image != null)
            {
                image.sprite = value;
            }
        }
    }
}
