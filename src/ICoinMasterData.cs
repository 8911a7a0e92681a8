/*
 * Coin prices by world number and item type, and whether a type is listed.
 */
namespace Gardador.SBW
{
    public interface ICoinMasterData
    {
        bool ExistsItem(ItemType type);

        int GetPrice(int worldNumber, ItemType type);
    }
}
