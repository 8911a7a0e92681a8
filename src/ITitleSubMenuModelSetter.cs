/*
 * Fires the reset signals for the title menu button list and cursor.
 */
namespace Gardador.SBW
{
    public interface ITitleSubMenuModelSetter : ITitleSubMenuModel
    {
        void ResetTitleMenuButtonList();
        void ResetTitleMenuCursor();
    }
}
