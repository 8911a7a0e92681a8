/*
 * Button row that shows a name either by a localized entry key through SetEntry or as literal text
 * through SetNameText, and exposes its button through the setter interface.
 */
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    public class SoundEffectNameButton : MonoBehaviour, ISoundEffectNameButtonSetter
    {
        public IUIButtonSetter Button => button;

        [SerializeField]
        UIButton button = default;

        [SerializeField]
        private TMP_Text nameText = default;

        [SerializeField]
        LocalizeString localizeString = default;

        public void SetEntry(string key)
        {
            localizeString?.SetEntry(key);
        }

        public void SetNameText(string text)
        {
            nameText.SetText(text);
        }
    }
}
