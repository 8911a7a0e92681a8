/*
 * Extends a collection list item with a way to set its content.
 */
namespace Gardador.SBW
{
    public interface ICollectionListItemSetter : ICollectionListItem
    {
        void SetContent(CollectionListItemContent content);
    }
}
