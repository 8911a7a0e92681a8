/*
 * Creates a player model from an equipment slot and player index, under a parent transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerModelGenerator
    {
        PlayerModel Generate(EquipmentSlot slot, int playerIndex, Transform parent);
    }
}
