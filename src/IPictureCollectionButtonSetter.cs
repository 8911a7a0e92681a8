/*
 * Gives a picture collection button its list index and an entry key.
 */
namespace Gardador.SBW
{
    public interface IPictureCollectionButtonSetter : IPictureCollectionButton
    {
        void SetIndex(int index);

        void SetEntry(string key);
    }
}
