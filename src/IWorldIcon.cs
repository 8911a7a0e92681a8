/*
 * A world icon with an ID, a look-at point, an offset and a visibility toggle.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IWorldIcon
    {
        int Id { get; }
        Transform LookAtPoint { get; }
        Vector2 Offset { get; }
        void SetActive(bool isActive);
    }
}
