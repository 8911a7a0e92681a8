/*
 * Supplies the key string for the combo counter view.
 */
namespace Gardador.SBW
{
    public interface IComboCounterKeyData
    {
        string ComboCounterViewKey { get; }
    }
}
