/*
 * Splits a collection list model into a read side that looks up a table reference per item type
 * and a setter side that adds purchase handling.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface ICollectionListModel
    {
        string GetTableReference(ItemType type);
    }

    public interface ICollectionListModelSetter : ICollectionListModel
    {
        void OnPurchase(CollectionListItemContent content);
    }
}
