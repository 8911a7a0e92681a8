/*
 * Builds a CollectionListItemContent from item data and a display index.
 */
using Zenject;

namespace Gardador.SBW
{
    public interface ICollectionListItemContentBuilder
    {
        CollectionListItemContent Build(ItemData data, int showIndex);
    }
}
