using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// The player's equipped model rendered for the life gauge portrait.
    /// </summary>
    public class LifeGaugePreview : EquipmentPreview, ILifeGaugePreviewSetter
    {
        public UniTask CreateAsync(int playerID, EquipmentSlot slot)
        {
            ApplyEquipment(playerID, slot);
            return UniTask.CompletedTask;
        }
    }
}
