/*
 * Groups a map button's UIButton with its selection frame and picture image. It exposes the button
 * through its setter interface and lets callers show the object, toggle the frame and swap the
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class WorldMapButton : MonoBehaviour, IWorldMapButtonSetter, IWorldMapButton
    {
        [SerializeField]
        private UIButton button;
        [SerializeField]
        private Image selectionFrameImage;
        [SerializeField]
        private Image buttonImage;

        public IUIButtonSetter Button => button;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetSelectionFrameEnable(bool isEnable)
        {
            selectionFrameImage.enabled = isEnable;
        }
        
        public void SetImageSprite(Sprite sprite)
        {
            buttonImage.sprite = sprite;
        }
    }
}
