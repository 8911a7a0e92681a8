/*
 * A message box whose text is set by localization entry key and whose speaker icon sprite is
 * swapped directly; it keeps no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class MessageWindow : MonoBehaviour
    {
        [SerializeField] private LocalizeString messageText;
        [SerializeField] private Image speakerIcon;

        public void UpdateText(string key)
        {
            messageText.SetEntry(key);
        }

        public void UpdateSpeakerIcon(Sprite sprite)
        {
            speakerIcon.sprite = sprite;
        }
    }
}
