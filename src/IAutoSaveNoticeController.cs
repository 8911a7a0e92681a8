/*
 * Shows or hides the auto-save notice; Hide takes a force flag, false by default.
 */
namespace Gardador.SBW
{
    public interface IAutoSaveNoticeController
    {
        void Show();

        void Hide(bool force = false);
    }
}
