/*
 * Reuses ItemInventory unchanged under the ISharedPlayerFieldItemInventory interface, adding no
 * members.
 */
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class SharedPlayerFieldItemInventory : ItemInventory, ISharedPlayerFieldItemInventory
    {
    }
}
