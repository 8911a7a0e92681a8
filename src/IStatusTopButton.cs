/*
 * A status menu top button, exposed only through its UI button setter.
 */
namespace Gardador.SBW
{
    public interface IStatusTopButton
    {
        IUIButtonSetter Button {  get; }
    }
}
