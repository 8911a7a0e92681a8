/*
 * Raises the list model's two streams, with selection given as an integer index, and has a
 * teardown hook.
 */
namespace Gardador.SBW
{
    public interface IPictureCollectionListModelSetter : IPictureCollectionListModel
    {
        void NotifySelectPicturePrefab(int index);
        void NotifyMainPagePop();

        void OnDestroy();
    }
}
