/*
 * Returns the portal data for one address, or all of it as an array.
 */
namespace Gardador.SBW
{
    public interface IPortalDataRepository
    {
        PortalData GetData(PortalAddress address);
        PortalData[] GetDatas();
    }
}
