/*
 * Keys for the yes/no dialog view and the unlock dialog view.
 */
namespace Gardador.SBW
{
    public interface IYesNoDialogUIKeyData
    {
        string YesNoDialogViewKey { get; }
        string UnlockDialogViewKey { get; }
    }
}
