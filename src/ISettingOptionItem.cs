/*
 * Exposes the button behind one settings option item.
 */
namespace Gardador.SBW
{

    public interface ISettingOptionItem
    {
        IUIButtonSetter Button { get; }
    }

}
