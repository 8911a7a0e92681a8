/*
 * A title menu button, exposed through its UI button setter.
 */
namespace Gardador.SBW
{
    public interface ITitleMenuButton
    {
        IUIButtonSetter Button { get; }
    }
}
