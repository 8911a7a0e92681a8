/*
 * A check button entry, exposing only its button.
 */
namespace Gardador.SBW
{
    public interface ICheckButton
    {
        IUIButtonSetter Button { get; }
    }
}
