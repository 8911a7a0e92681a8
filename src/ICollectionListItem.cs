/*
 * Exposes a collection list item's content and its select and deselect hooks.
 */
namespace Gardador.SBW
{
    public interface ICollectionListItem
    {
        CollectionListItemContent Content { get; }

        void OnSelect();
        void OnDeselect();
    }
}
