/*
 * Page keys for the collection menu and its container, and the key for each category.
 */
namespace Gardador.SBW
{
    public interface ICollectionKeyData
    {
        string CollectionSelectMenuKey { get; }

        string CollectionSelectMenuPageContainerKey { get; }

        string Find(CollectionCategoryType type);
    }
}
