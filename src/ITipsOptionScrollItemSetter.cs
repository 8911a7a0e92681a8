/*
 * Fills a tips scroll item with content and reacts to selection and deselection.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ITipsOptionScrollItemSetter : ITipsOptionScrollItem
    {
        void SetContent(TipsOptionScrollItemContent content);
        void OnSelect();
        void OnDeselect();
    }
}
