using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PlayerAbilitySlotView : MonoBehaviour
    {
        [SerializeField]
        private Image[] iconImages;

        /// <summary>
        /// Icon i goes to slot i; a slot with no icon (null or past the end) is hidden.
        /// </summary>
        public void SetIcons(Sprite[] sprites)
        {
            for (int i = 0; i < iconImages.Length; i++)
            {
                var sprite = i < sprites.Length ? sprites[i] : null;
                iconImages[i].sprite = sprite;
                iconImages[i].enabled = sprite != null;
            }
        }
    }
}
