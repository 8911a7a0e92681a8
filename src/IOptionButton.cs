/*
 * Exposes the UI button that sits behind an option menu button.
 */
namespace Gardador.SBW
{
    public interface IOptionButton
    {
        IUIButtonSetter Button { get; }
    }
}
