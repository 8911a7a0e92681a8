/*
 * Extends the model preview with async creation for a player ID and an equipment slot.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public interface ILifeGaugePreviewSetter : IModelPreview
    {
        UniTask CreateAsync(int playerID, EquipmentSlot slot);
    }
}
