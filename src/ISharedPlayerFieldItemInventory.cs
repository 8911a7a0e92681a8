/*
 * An item inventory type with no members of its own.
 */
namespace Gardador.SBW
{
    public interface ISharedPlayerFieldItemInventory : IItemInventory
    {
    }
}
