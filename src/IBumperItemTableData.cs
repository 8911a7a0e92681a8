/*
 * Bumper item table data; it declares no members.
 */
namespace Gardador.SBW
{
    public interface IBumperItemTableData
    {
    }
}
