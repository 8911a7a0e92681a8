/*
 * Supplies the PresentBoxLotTable entries as a single read-only array property.
 */
namespace Gardador.SBW
{
    public interface IPresentBoxLotTableData
    {
        PresentBoxLotTable[] Tables { get; }
    }

}
