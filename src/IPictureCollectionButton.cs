/*
 * Exposes the UI button behind a picture collection entry.
 */
namespace Gardador.SBW
{
    public interface IPictureCollectionButton
    {
        IUIButtonSetter Button { get; }
    }
}
