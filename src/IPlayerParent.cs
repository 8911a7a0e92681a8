/*
 * Exposes a parent Transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerParent
    {
        Transform Parent { get; }
    }
}
