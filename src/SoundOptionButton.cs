/*
 * One volume row: a Slider and a text show an integer volume, a localized label names it, and its
 * button component can be switched off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class SoundOptionButton :
        MonoBehaviour,
        ISoundOptionButtonSetter,
        ISoundOptionButton
    {
        [SerializeField]
        private SoundOptionButtonType type = default;
        public SoundOptionButtonType Type => type;

        [SerializeField]
        private LocalizeString nameLocalizeString = default;

        [SerializeField]
        private TMP_Text valueText = default;

        [SerializeField]
        private UIButton button = default;

        public IUIButtonSetter Button => button;

        [SerializeField]
        private Slider slider = default;

        public void SelectSlider()
        {
            slider.Select();
        }

        public void SetType(SoundOptionButtonType type)
        {
            this.type = type;
        }

        public void SetLabelText(string entryName)
        {
            nameLocalizeString.RefreshString(entryName);
        }

        public void SetVolume(int value)
        {
            // The slider clamps to its range while the text shows the raw value: with a range of
            // 0–10, SetVolume(15) leaves the slider at 10 and the text at 15, so set the range
            // first.
            slider.value = value;
            valueText.SetText($"{value}");
        }

        public void SetVolumeDefaultAndMax(int minValue, int maxValue)
        {
            slider.minValue = minValue;
            slider.maxValue = maxValue;
        }

        public void SetEnableButton(bool isEnable)
        {
            // Toggles only the UIButton component; the row stays visible.
            button.enabled = isEnable;
        }
    }
}
