/*
 * Configures a title menu button's type, label entry key, selection image, enabled state and
 * selected colour.
 */
using Arbor;

namespace Gardador.SBW
{
    public interface ITitleMenuButtonSetter : ITitleMenuButton
    {
        void SetType(TitleMenuButtonType type);
        void SetSelectionImageEnable(bool isEnable);
        void SetLabelEntryKey(string entryKey);
        void SetColor(bool isSelect);
        void SetEnableButton(bool isEnable);
    }
}
