/*
 * Exposes the UI button behind a collection list button.
 */
namespace Gardador.SBW
{
    public interface ICollectionListButton
    {
        IUIButtonSetter Button { get; }
    }
}
