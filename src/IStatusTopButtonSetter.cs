/*
 * Configures a status top button: its type, label entry, selection frame, badge image, enabled
 * state and selected colour.
 */
using Arbor;

namespace Gardador.SBW
{
    public interface IStatusTopButtonSetter : IStatusTopButton
    {
        void SetType(StatusTopButtonType type);
        void SetEnableSelectionFrame(bool isEnable);
        void SetEnableBadgeImage(bool isEnable);
        void SetLabelTextEntry(string entryName);
        void SetEnableButton(bool isEnable);
        void SetColor(bool isSelected);
    }
}
