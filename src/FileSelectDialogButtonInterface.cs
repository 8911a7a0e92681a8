/*
 * Describes a file select dialog button exposing its UI button, with a setter view for its dialog
 * button type, selection frame, label text entry, enabled state and selected color.
 */
namespace Gardador.SBW
{
    public interface IFileSelectDialogButton
    {
        IUIButtonSetter Button { get; }
    }

    public interface IFileSelectDialogButtonSetter : IFileSelectDialogButton
    {
        void SetType(FileSelectDialogButtonType type);

        void SetEnableSelectionFrame(bool isEnable);
        void SetLabelTextEntry(string entryName);
        void SetEnableButton(bool isEnable);
        void SetColor(bool isSelected);
    }
}
