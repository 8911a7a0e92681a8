/*
 * Adds setters for the label entry name, the check mark image and enabling the button.
 */
namespace Gardador.SBW
{
    public interface ICheckButtonSetter : ICheckButton
    {
        void SetLabelText(string entryName);

        void SetEnableCheckImage(bool isEnabled);

        void SetEnableButton(bool isEnable);
    }
}
