/*
 * Master data holding the picture collection's container key and the keys of its list and expand
 * pages.
 */
namespace Gardador.SBW
{
    public interface IPictureCollectionMasterData
    {
        string PictureCollectionContainerKey { get; }
        string PictureCollectionListPageKey { get; }
        string PictureCollectionExpandPageKey { get; }
    }
}
