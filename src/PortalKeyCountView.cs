/*
 * Shows a portal key count as an icon and a number, and shows or hides its whole game object; each
 * setter changes only its own part, as the IPortalKeyCountView calls arrive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PortalKeyCountView : MonoBehaviour, IPortalKeyCountView
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private TMP_Text countText;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetSprite(Sprite sprite)
        {
            iconImage.sprite = sprite;
        }

        public void SetText(int value)
        {
            countText.SetText($"{value}");
        }
    }
}
