/*
 * A yes/no dialog button, exposed through its UI button setter.
 */
namespace Gardador.SBW
{
    public interface IYesNoDialogButton
    {
        IUIButtonSetter Button { get; }
    }
}
