/*
 * Configures a yes/no dialog button's type, selection frame, label entry, enabled state and
 * selected colour.
 */
using Arbor;

namespace Gardador.SBW
{
    public interface IYesNoDialogButtonSetter : IYesNoDialogButton
    {
        void SetType(YesNoDialogButtonType type);
        void SetEnableSelectionFrame(bool isEnable);
        void SetLabelTextEntry(string entryName);
        void SetEnableButton(bool isEnable);
        void SetColor(bool isSelected);
    }
}
