/*
 * Configures an option button: its type, label text, selected or unselected color, and whether it
 * is enabled.
 */
namespace Gardador.SBW
{
    public interface IOptionButtonSetter : IOptionButton
    {
        void SetType(OptionButtonType type);
        void SetLabelText(string text);
        void SetColor(bool isSelect);
        void SetEnableButton(bool isEnable);
    }
}
