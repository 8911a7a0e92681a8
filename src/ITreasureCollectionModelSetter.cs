/*
 * Sets the previewed treasure from a list item, fires the reset and hide signals, and tears down
 * in OnDestroy.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ITreasureCollectionModelSetter : ITreasureCollectionModel
    {
        void SetTreasurePreview(ICollectionListItem item);
        void ResetTitleMenuButtonList();
        void ResetTitleMenuCursor();
        void NotifyHideScreen();
        void OnDestroy();
    }
}
