/*
 * A yes/no dialog view type that adds nothing to its base.
 */
namespace Gardador.SBW
{
    public class FileSelectDialogModalView : YesNoDialogModalView
    {
    }
}
