/*
 * A tips scroll list item, exposed through its UI button setter.
 */
namespace Gardador.SBW
{
    public interface ITipsOptionScrollItem
    {
        IUIButtonSetter Button { get; }
    }
}
