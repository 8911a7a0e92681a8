/*
 * File select dialog button kinds; no named values are declared here.
 */
namespace Gardador.SBW
{
    public enum FileSelectDialogButtonType
    {
    }
}
