/*
 * Maps a string table ID to an array of ItemID results through one Lottery call.
 */
namespace Gardador.SBW
{
    public interface IPresentBoxTableRepository
    {
        ItemID[] Lottery(string tableID);
    }

}
