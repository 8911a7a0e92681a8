/*
 * Signals that sub-menus use to reset the title menu's button list and cursor.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface ITitleSubMenuModel
    {
        IObservable<Unit> OnResetTitleMenuButtonList { get; }
        IObservable<Unit> OnResetTitleMenuCursor { get; }
    }
}
