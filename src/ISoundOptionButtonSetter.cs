/*
 * Configures a sound option button: its type, label entry, volume range and value, enabled state,
 * and selection of its slider.
 */
namespace Gardador.SBW
{

    public interface ISoundOptionButtonSetter : ISoundOptionButton
    {
        void SelectSlider();
        void SetType(SoundOptionButtonType type);
        void SetLabelText(string entryName);
        void SetVolumeDefaultAndMax(int minValue, int maxValue);
        void SetVolume(int value);
        void SetEnableButton(bool isEnable);
    }

}
