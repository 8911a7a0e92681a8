/*
 * Modal view that shows an enlarged picture and sets the aspect ratio fitter to the sprite's width
 * over its height, so the image keeps its proportions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;

namespace Gardador.SBW
{
    public class PictureCollectionExpandModalView : Modal
    {
        [SerializeField] private Image expandImage;
        [SerializeField] private AspectRatioFitter aspectRatioFitter;

        public void SetSpriteExpandImage(Sprite sprite)
        {
            this.expandImage.sprite = sprite;
            var vector = sprite.bounds.size;
            aspectRatioFitter.aspectRatio = vector.x / vector.y;
        }
    }
}
