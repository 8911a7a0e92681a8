/*
 * Page view for tutorial messages that passes text keys and speaker sprites on to its message
 * window, and exposes the string table and key guide parent to the presenter.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class TutorialMessageView : Page
    {
        [SerializeField]
        private MessageWindow messageWindow;

        [SerializeField]
        private LocalizedStringTable stringTable;

        public LocalizedStringTable StringTable => stringTable;

        public KeyGuideParent keyGuideParent;

        public void UpdateText(string key)
        {
            messageWindow.UpdateText(key);
        }

        public void UpdateSpeakerIcon(Sprite sprite)
        {
            messageWindow.UpdateSpeakerIcon(sprite);
        }
    }
}
