/*
 * Exposes the Transform that picks items up and the picker's player ID.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IItemPickUpper
    {
        Transform PickUpper { get; }
        IPlayerID ID { get; }
    }
}
