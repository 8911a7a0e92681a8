/*
 * File select world kinds; no named values are declared here either.
 */
namespace Gardador.SBW
{
    public enum FileSelectWorldType
    {
    }
}
